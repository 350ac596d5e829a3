namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the StudySeries DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class StudySeries
    {
        private static readonly WebReference.StudySeries mSchema = new WebReference.StudySeries();

        public static WebReference.StudySeries.STUDY_SERIESDataTable STUDY_SERIES
        {
            get { return mSchema.STUDY_SERIES; }
        }
    }
}
