namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the SPSDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class SPSDetail
    {
        private static readonly WebReference.SPSDetail mSchema = new WebReference.SPSDetail();

        public static string DataSetName
        {
            get { return mSchema.DataSetName; }
        }

        public static WebReference.SPSDetail.REQUESTED_PROCEDUREDataTable REQUESTED_PROCEDURE
        {
            get { return mSchema.REQUESTED_PROCEDURE; }
        }

        public static WebReference.SPSDetail.SPSDataTable SPS
        {
            get { return mSchema.SPS; }
        }

        public static WebReference.SPSDetail.SPS_X_PPSDataTable SPS_X_PPS
        {
            get { return mSchema.SPS_X_PPS; }
        }
    }
}
