using System.Data;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.Infrastructure
{
    /// <summary>
    /// The schema of the ORG_STRUCTURE table (the typed lookup's columns), for building tables
    /// with the same column names and types.
    /// </summary>
    public static class ORG_STRUCTURE
    {
        private static readonly OrganizationStructure.ORG_STRUCTUREDataTable mSchema = new OrganizationStructure().ORG_STRUCTURE;

        public static DataColumn CODEColumn
        {
            get { return mSchema.CODEColumn; }
        }

        public static DataColumn DESCRIPTIONColumn
        {
            get { return mSchema.DESCRIPTIONColumn; }
        }

        public static DataColumn DISPLAY_PATH_NAMEColumn
        {
            get { return mSchema.DISPLAY_PATH_NAMEColumn; }
        }
    }
}
