namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the PersonDetail DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class PersonDetail
    {
        private static readonly WebReference.PersonDetail mSchema = new WebReference.PersonDetail();

        public static WebReference.PersonDetail.PERSONDataTable PERSON
        {
            get { return mSchema.PERSON; }
        }
    }
}
