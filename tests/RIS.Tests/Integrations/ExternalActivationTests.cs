/*
 * Drives the client's external activation service over net.tcp, the way another program on the
 * machine would. It sends a Ping, an unknown action, a patient search that opens a history tab,
 * and a search for a patient with no history. Call runs each request on a pool thread and pumps
 * the window thread until it ends, so window messages keep running while the service answers.
 * Patient builds the smallest patient data set that carries a key. The shell must be open and the
 * manager started before the first call.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using r2ExternalActivationService.Contract;
using r2ExternalActivationService.Manager;
using RIS.Tests.Support;
using SerializationTools;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Integrations
{
    /// <summary>
    /// Another program on this machine calls the running client's external activation service
    /// (the endpoint of the test's config file), as stubs/ExternalActivationCaller does.
    /// </summary>
    public class ExternalActivationTests
    {
        /// <summary>Calls the service off the window thread, letting the window messages run meanwhile; the fault's text, or null.</summary>
        private static string Call(string aAction, decimal? aPatientKey)
        {
            Task<string> call = Task.Run(() =>
            {
                // No transport security and no cap on the reply size. Each call gets its own
                // factory, so one call's channel state never reaches the next.
                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                ChannelFactory<IExternalActivationService> factory = new ChannelFactory<IExternalActivationService>(binding, new EndpointAddress("net.tcp://localhost:8743/r2ExternalActivationService"));
                try
                {
                    // Only the patient key is filled, and only when one is given; Ping and Open
                    // pass no data set. The extra parameters are always an empty dictionary.
                    factory.CreateChannel().ExecuteAction(aAction, aPatientKey.HasValue ? Patient(aPatientKey.Value) : null, new SerializableDictionary<string, string>());
                    return null;
                }
                catch (FaultException ex)
                {
                    // A fault is how the service refuses an action, so its message is returned for
                    // the test to compare, e.g. "Unknown action: Open". Any other exception is not
                    // caught and surfaces through call.Result.
                    return ex.Message;
                }
                finally
                {
                    // The factory is discarded after every call, whether it succeeded or faulted;
                    // Abort does not wait on the channel.
                    factory.Abort();
                }
            });
            // Pumps the window thread for up to 30 seconds. A timeout fails the assert before
            // Result could block the thread.
            Assert.True(Session.PumpUntil(() => call.IsCompleted, 30000));
            return call.Result;
        }

        /// <summary>
        /// Builds a one-row PatientDetail with only PATIENT_PERSON_KEY set, wrapped in the
        /// DataSetContainer that ExecuteAction takes.
        /// </summary>
        private static DataSetContainer Patient(decimal aPatientKey)
        {
            PatientDetail patient = new PatientDetail();
            PatientDetail.PATIENTRow row = patient.PATIENT.NewPATIENTRow();
            row.PATIENT_PERSON_KEY = aPatientKey;
            patient.PATIENT.AddPATIENTRow(row);
            return new DataSetContainer { patientDetail = patient };
        }

        [Fact]
        public void An_outside_program_pings_the_client_and_opens_a_patients_history()
        {
            RISShellView shell = Session.OpenShell(Session.Radiologist);
            // The service is started only once the shell exists, and every Call below needs it
            // listening.
            ExternalActivationManager.GetInstance().Start();

            using (Dialogs dialogs = new Dialogs())
            {
                Assert.Null(Call("Ping", null));
                // An action name the service does not know comes back as a fault with that text,
                // not as a failed call.
                Assert.Equal("Unknown action: Open", Call("Open", null));

                Assert.Null(Call("PatientSearch", 201));
                // The tab takes the patient's name once its rows are in.
                Assert.True(Session.PumpUntil(() => shell.MdiChildren.Any(f => f.Text.Contains("Andersen, Anna"))), string.Join(", ", shell.MdiChildren.Select(f => f.Text)));

                // Key 999999 has no history. The call itself still succeeds, and the refusal shows
                // up only as a dialog recorded by dialogs.
                Assert.Null(Call("PatientSearch", 999999));
                Assert.Contains(dialogs.Seen, s => s.Contains("There is no patient history for this patient"));
            }
        }
    }
}
