using System;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Finds worklist specifications (lookup table WorklistSpec) by name or key.
    /// </summary>
    public static class WorkListLib
    {
        private static WorklistSpec Lookup()
        {
            return (WorklistSpec)RISDataStore.getInstance().getLookupTable("WorklistSpec");
        }

        public static WorklistSpec.WORKLIST_SPECRow GetWorklistSpecByKey(decimal aKey)
        {
            return Lookup().WORKLIST_SPEC.FindByWORKLIST_SPEC_KEY(aKey);
        }

        /// <summary>
        /// The specification with that WORKLIST_NAME (case ignored); null when there is none.
        /// </summary>
        public static WorklistSpec.WORKLIST_SPECRow GetWorklistSpecByName(string aName)
        {
            if (string.IsNullOrEmpty(aName))
            {
                return null;
            }
            foreach (WorklistSpec.WORKLIST_SPECRow row in Lookup().WORKLIST_SPEC)
            {
                if (!row.IsWORKLIST_NAMENull() && string.Equals(row.WORKLIST_NAME.Trim(), aName.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return row;
                }
            }
            return null;
        }
    }
}
