namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the DictationDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class DictationDetail
    {
        private static readonly WebReference.DictationDetail mSchema = new WebReference.DictationDetail();

        public static WebReference.DictationDetail.DICTATIONDataTable DICTATION
        {
            get { return mSchema.DICTATION; }
        }
    }
}
