namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the OrganizationStructure DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class OrgStructure
    {
        private static readonly WebReference.OrganizationStructure mSchema = new WebReference.OrganizationStructure();

        public static string DataSetName
        {
            get { return mSchema.DataSetName; }
        }
    }
}
