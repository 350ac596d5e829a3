namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the OrderDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class OrderDetail
    {
        private static readonly WebReference.OrderDetail mSchema = new WebReference.OrderDetail();

        public static WebReference.OrderDetail.ORDERSDataTable ORDERS
        {
            get { return mSchema.ORDERS; }
        }

        public static WebReference.OrderDetail.ORDER_JUSTIFICATION_HISTORYDataTable ORDER_JUSTIFICATION_HISTORY
        {
            get { return mSchema.ORDER_JUSTIFICATION_HISTORY; }
        }

        public static WebReference.OrderDetail.PATIENT_LOG_COMMENTDataTable PATIENT_LOG_COMMENT
        {
            get { return mSchema.PATIENT_LOG_COMMENT; }
        }
    }
}
