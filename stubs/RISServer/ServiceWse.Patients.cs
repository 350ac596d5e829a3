// In-process stand-in for the RIS application server: the web methods of the patient, order and
// scheduling screens that do more than store what the form changed (a new patient's rows tied
// together, an ID that another patient holds refused).
using System;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>
        /// Registers a new patient: the person, patient, patient IDs and first visit of the
        /// container become one patient under a new person key. Refused when another patient
        /// already holds one of its IDs from the same issuer.
        /// </summary>
        public void registerPatient(DataSetContainer dsc)
        {
            Call("registerPatient", new object[] { dsc }, () =>
            {
                PatientDetail pd = dsc.patientDetail;
                foreach (PatientDetail.PATIENT_ID_LISTRow id in pd.PATIENT_ID_LIST.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
                {
                    if (!id.IsPATIENT_IDNull() && PatientById(id.PATIENT_ID, id.IsISSUER_OF_PID_KEYNull() ? -1m : id.ISSUER_OF_PID_KEY) != null)
                        throw new ArgumentException("Patient ID " + id.PATIENT_ID + " already exists.");
                }
                if (pd.PERSON.Count == 0)
                    pd.PERSON.AddPERSONRow(pd.PERSON.NewPERSONRow());
                PatientDetail.PERSONRow person = pd.PERSON[0];
                if (person.IsPERSON_KEYNull() || person.PERSON_KEY <= 0)
                    person.PERSON_KEY = Db.NextKey("PERSON", "PERSON_KEY");
                if (pd.PATIENT.Count == 0)
                    pd.PATIENT.AddPATIENTRow(pd.PATIENT.NewPATIENTRow());
                foreach (PatientDetail.PATIENTRow patient in pd.PATIENT)
                    patient.PATIENT_PERSON_KEY = person.PERSON_KEY;
                foreach (PatientDetail.PATIENT_ID_LISTRow id in pd.PATIENT_ID_LIST)
                    id.PATIENT_PERSON_KEY = person.PERSON_KEY;
                if (dsc.visitDetail != null)
                {
                    foreach (VisitDetail.VISITRow visit in dsc.visitDetail.VISIT)
                    {
                        visit.PATIENT_PERSON_KEY = person.PERSON_KEY;
                        if (visit.IsCREATED_ON_DATENull())
                            visit.CREATED_ON_DATE = DateTime.Now;
                    }
                }
                SaveWithStatus(dsc, null);
            });
        }
    }
}
