namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the DocumentArchive DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class DocumentArchive
    {
        private static readonly WebReference.DocumentArchive mSchema = new WebReference.DocumentArchive();

        public static WebReference.DocumentArchive.DOCUMENT_ARCHIVEDataTable DOCUMENT_ARCHIVE
        {
            get { return mSchema.DOCUMENT_ARCHIVE; }
        }

        public static WebReference.DocumentArchive.DOC_ARCHIVE_DISTRIBUTIONDataTable DOC_ARCHIVE_DISTRIBUTION
        {
            get { return mSchema.DOC_ARCHIVE_DISTRIBUTION; }
        }
    }
}
