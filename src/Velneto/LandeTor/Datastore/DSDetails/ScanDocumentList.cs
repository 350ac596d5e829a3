namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the ScanDocumentList DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class ScanDocumentList
    {
        private static readonly WebReference.ScanDocumentList mSchema = new WebReference.ScanDocumentList();

        public static WebReference.ScanDocumentList.SCAN_DOCUMENTDataTable SCAN_DOCUMENT
        {
            get { return mSchema.SCAN_DOCUMENT; }
        }
    }
}
