namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the ReportDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class ReportDetail
    {
        private static readonly WebReference.ReportDetail mSchema = new WebReference.ReportDetail();

        public static string DataSetName
        {
            get { return mSchema.DataSetName; }
        }

        public static WebReference.ReportDetail.REPORTDataTable REPORT
        {
            get { return mSchema.REPORT; }
        }
    }
}
