namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the PPSDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class PPSDetail
    {
        private static readonly WebReference.PPSDetail mSchema = new WebReference.PPSDetail();

        public static string DataSetName
        {
            get { return mSchema.DataSetName; }
        }

        public static WebReference.PPSDetail.LINKED_REPORTDataTable LINKED_REPORT
        {
            get { return mSchema.LINKED_REPORT; }
        }

        public static WebReference.PPSDetail.PPSDataTable PPS
        {
            get { return mSchema.PPS; }
        }

        public static WebReference.PPSDetail.PPS_ITEMDataTable PPS_ITEM
        {
            get { return mSchema.PPS_ITEM; }
        }
    }
}
