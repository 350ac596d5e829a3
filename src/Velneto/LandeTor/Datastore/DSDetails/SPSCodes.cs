namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the SPSCodes DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class SPSCodes
    {
        private static readonly WebReference.SPSCodes mSchema = new WebReference.SPSCodes();

        public static string DataSetName
        {
            get { return mSchema.DataSetName; }
        }
    }
}
