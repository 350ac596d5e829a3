namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the VisitDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class VisitDetail
    {
        private static readonly WebReference.VisitDetail mSchema = new WebReference.VisitDetail();

        public static WebReference.VisitDetail.VISITDataTable VISIT
        {
            get { return mSchema.VISIT; }
        }
    }
}
