namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the PatientDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class PatientDetail
    {
        private static readonly WebReference.PatientDetail mSchema = new WebReference.PatientDetail();

        public static WebReference.PatientDetail.PATIENTDataTable PATIENT
        {
            get { return mSchema.PATIENT; }
        }

        public static WebReference.PatientDetail.PATIENT_ID_LISTDataTable PATIENT_ID_LIST
        {
            get { return mSchema.PATIENT_ID_LIST; }
        }

        public static WebReference.PatientDetail.PERSONDataTable PERSON
        {
            get { return mSchema.PERSON; }
        }
    }
}
