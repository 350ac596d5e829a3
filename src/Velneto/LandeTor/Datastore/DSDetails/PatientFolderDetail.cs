namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the PatientFolderDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class PatientFolderDetail
    {
        private static readonly WebReference.PatientFolderDetail mSchema = new WebReference.PatientFolderDetail();

        public static WebReference.PatientFolderDetail.ARCHIVED_FILMDataTable ARCHIVED_FILM
        {
            get { return mSchema.ARCHIVED_FILM; }
        }

        public static WebReference.PatientFolderDetail.LOANDataTable LOAN
        {
            get { return mSchema.LOAN; }
        }

        public static WebReference.PatientFolderDetail.PATIENT_FOLDERDataTable PATIENT_FOLDER
        {
            get { return mSchema.PATIENT_FOLDER; }
        }

        public static WebReference.PatientFolderDetail.PERSONDataTable PERSON
        {
            get { return mSchema.PERSON; }
        }

        public static WebReference.PatientFolderDetail.PPSDataTable PPS
        {
            get { return mSchema.PPS; }
        }
    }
}
