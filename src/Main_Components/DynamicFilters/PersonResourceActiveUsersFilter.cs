/*
 * Offers the person keys of application users whose ENABLED flag is "Y", read from the cached
 * ApplicationUser lookup table.
 */
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using System.Collections.Generic;
using System.Linq;

namespace Velneto.LandeTor.UI.Main_Components.DynamicFilters
{
    class PersonResourceActiveUsersFilter : DynamicFilter
    {
        public static string Identifier = "PersonResourceActiveUsersFilter";
    
        public override List<string> Relations
        {
            get
            {
                return new List<string>() { "PERSON_KEY"};
            }
        }

        protected override IEnumerable<string> GetValues()
        {
            ApplicationUser ds = new ApplicationUser();
            ds = (ApplicationUser)(RISDataStore.getInstance().getLookupTable(ds.DataSetName));

            // The query is deferred, so rows are read and filtered only when the caller enumerates
            // the result, reflecting the table at that time.
            return from row in ds.APPLICATION_USER.Rows.Cast<ApplicationUser.APPLICATION_USERRow>() where row.ENABLED == "Y" select row.PERSON_KEY.ToString();
        }
    }
}
