// Stand-in for another program on the workstation that activates the running client: it calls the
// client's external activation service with an action name, the patient it is about and options,
// and prints the outcome (a refused request comes back as a fault with the client's reason).
//   ExternalActivationCaller [--address=URL] ACTION [PATIENT_PERSON_KEY] [name=value ...]
// e.g. "Ping", or "PatientSearch 1001 PatientSearchWL=Patients".
using System;
using System.Globalization;
using System.ServiceModel;
using r2ExternalActivationService.Contract;
using SerializationTools;
using Velneto.LandeTor.Datastore.WebReference;

namespace ExternalActivationCaller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string wAddress = "net.tcp://localhost:8733/r2ExternalActivationService";
            string wAction = null;
            decimal? wPatientKey = null;
            SerializableDictionary<string, string> wOptions = new SerializableDictionary<string, string>();
            foreach (string wArg in args)
            {
                if (wArg.StartsWith("--address="))
                    wAddress = wArg.Substring("--address=".Length);
                else if (wArg.Contains("="))
                    wOptions[wArg.Substring(0, wArg.IndexOf('='))] = wArg.Substring(wArg.IndexOf('=') + 1);
                else if (wAction == null)
                    wAction = wArg;
                else
                    wPatientKey = decimal.Parse(wArg, CultureInfo.InvariantCulture);
            }
            if (wAction == null)
            {
                Console.Error.WriteLine("usage: ExternalActivationCaller [--address=URL] ACTION [PATIENT_PERSON_KEY] [name=value ...]");
                return 2;
            }

            NetTcpBinding wBinding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            ChannelFactory<IExternalActivationService> wFactory = new ChannelFactory<IExternalActivationService>(wBinding, new EndpointAddress(wAddress));
            IExternalActivationService wService = wFactory.CreateChannel();
            try
            {
                wService.ExecuteAction(wAction, wPatientKey.HasValue ? PatientData(wPatientKey.Value) : null, wOptions);
                ((ICommunicationObject)wService).Close();
                Console.WriteLine(wAction + ": done");
                return 0;
            }
            catch (FaultException ex)
            {
                Console.WriteLine(wAction + ": refused: " + ex.Message);
                return 1;
            }
            catch (CommunicationException ex)
            {
                Console.WriteLine(wAction + ": no answer: " + ex.Message);
                return 3;
            }
            finally
            {
                wFactory.Abort();
            }
        }

        /// <summary>The patient the request is about: its person and patient rows.</summary>
        private static DataSetContainer PatientData(decimal aPatientKey)
        {
            PatientDetail wPatient = new PatientDetail();
            PatientDetail.PERSONRow wPerson = wPatient.PERSON.NewPERSONRow();
            wPerson.PERSON_KEY = aPatientKey;
            wPatient.PERSON.AddPERSONRow(wPerson);
            PatientDetail.PATIENTRow wRow = wPatient.PATIENT.NewPATIENTRow();
            wRow.PATIENT_PERSON_KEY = aPatientKey;
            wPatient.PATIENT.AddPATIENTRow(wRow);
            return new DataSetContainer { patientDetail = wPatient };
        }
    }
}
