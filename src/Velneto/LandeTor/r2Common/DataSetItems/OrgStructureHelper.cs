using System.Collections.Generic;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.DataSetItems
{
    /// <summary>
    /// Levels of the organisation structure (lookup OrganizationStructure): level 1 is the root,
    /// 2 the organisations under it (departments), 3 theirs (sections) ...
    /// </summary>
    public static class OrgStructureHelper
    {
        /// <summary>
        /// A copy of the organisation table with only the organisations of the level.
        /// </summary>
        public static OrganizationStructure GetRowsAtLevel(int aLevel)
        {
            OrganizationStructure orgs = (OrganizationStructure)RISDataStore.getInstance().getLookupTable("OrganizationStructure");
            OrganizationStructure result = (OrganizationStructure)orgs.Clone();
            foreach (OrganizationStructure.ORG_STRUCTURERow row in orgs.ORG_STRUCTURE)
            {
                if (Level(orgs, row) == aLevel)
                {
                    result.ORG_STRUCTURE.ImportRow(row);
                }
            }
            return result;
        }

        /// <summary>
        /// The parent of the organisation; -1 for the root or an unknown key.
        /// </summary>
        public static decimal GetParentKey(decimal aOrgKey)
        {
            OrganizationStructure orgs = (OrganizationStructure)RISDataStore.getInstance().getLookupTable("OrganizationStructure");
            OrganizationStructure.ORG_STRUCTURERow row = orgs.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(aOrgKey);
            return row == null || row.IsPARENT_ORG_STRUCTURE_KEYNull() ? -1 : row.PARENT_ORG_STRUCTURE_KEY;
        }

        private static int Level(OrganizationStructure aOrgs, OrganizationStructure.ORG_STRUCTURERow aRow)
        {
            int level = 1;
            HashSet<decimal> seen = new HashSet<decimal>();
            while (!aRow.IsPARENT_ORG_STRUCTURE_KEYNull() && seen.Add(aRow.ORG_STRUCTURE_KEY))
            {
                aRow = aOrgs.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(aRow.PARENT_ORG_STRUCTURE_KEY);
                if (aRow == null)
                {
                    break;
                }
                level++;
            }
            return level;
        }
    }
}
