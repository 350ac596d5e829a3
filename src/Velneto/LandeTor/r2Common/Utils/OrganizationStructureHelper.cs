using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Walks the organisation structure (lookup table OrganizationStructure, ORG_STRUCTURE with
    /// PARENT_ORG_STRUCTURE_KEY): the keys below or above an organisation, as a list for an
    /// "in (...)" filter, and its path from the root.
    /// </summary>
    public static class OrganizationStructureHelper
    {
        private static OrganizationStructure Lookup()
        {
            return (OrganizationStructure)RISDataStore.getInstance().getLookupTable("OrganizationStructure");
        }

        private static decimal? ParentOf(OrganizationStructure.ORG_STRUCTURERow aRow)
        {
            return aRow.IsPARENT_ORG_STRUCTURE_KEYNull() ? (decimal?)null : aRow.PARENT_ORG_STRUCTURE_KEY;
        }

        private static string KeyList(IEnumerable<decimal> aKeys)
        {
            return string.Join(",", aKeys.Select(k => k.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        /// <summary>
        /// The organisation and all organisations under it, comma separated.
        /// </summary>
        public static string GetOrgHeirarchyFromParent(decimal aParentKey)
        {
            OrganizationStructure orgs = Lookup();
            List<decimal> keys = new List<decimal> { aParentKey };
            for (int i = 0; i < keys.Count; i++)
            {
                foreach (OrganizationStructure.ORG_STRUCTURERow row in orgs.ORG_STRUCTURE)
                {
                    if (ParentOf(row) == keys[i] && !keys.Contains(row.ORG_STRUCTURE_KEY))
                    {
                        keys.Add(row.ORG_STRUCTURE_KEY);
                    }
                }
            }
            return KeyList(keys);
        }

        /// <summary>
        /// The organisation and all organisations above it up to the root, comma separated.
        /// </summary>
        public static string GetOrgHeirarchyFromSon(decimal aSonKey)
        {
            return KeyList(PathFromRoot(Lookup(), aSonKey).Select(r => r.ORG_STRUCTURE_KEY).Reverse());
        }

        /// <summary>
        /// The key of the organisation that has no parent (-1 when there is none).
        /// </summary>
        public static decimal GetRootOrganization()
        {
            foreach (OrganizationStructure.ORG_STRUCTURERow row in Lookup().ORG_STRUCTURE)
            {
                if (ParentOf(row) == null)
                {
                    return row.ORG_STRUCTURE_KEY;
                }
            }
            return -1;
        }

        /// <summary>
        /// The codes from the root down to the organisation, each preceded by the separator
        /// (".ROOT.SITE.DEPT").
        /// </summary>
        public static string GetLocationString(decimal aOrgKey, string aSeparator)
        {
            return string.Concat(PathFromRoot(Lookup(), aOrgKey).Select(r => aSeparator + (r.IsCODENull() ? string.Empty : r.CODE)).ToArray());
        }

        /// <summary>
        /// As GetLocationString, with the descriptions.
        /// </summary>
        public static string GetDescriptionLocationString(decimal aOrgKey, string aSeparator)
        {
            return string.Concat(PathFromRoot(Lookup(), aOrgKey).Select(r => aSeparator + (r.IsDESCRIPTIONNull() ? string.Empty : r.DESCRIPTION)).ToArray());
        }

        private static List<OrganizationStructure.ORG_STRUCTURERow> PathFromRoot(OrganizationStructure aOrgs, decimal aOrgKey)
        {
            List<OrganizationStructure.ORG_STRUCTURERow> path = new List<OrganizationStructure.ORG_STRUCTURERow>();
            OrganizationStructure.ORG_STRUCTURERow row = aOrgs.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(aOrgKey);
            while (row != null && !path.Contains(row))
            {
                path.Insert(0, row);
                decimal? parent = ParentOf(row);
                row = parent.HasValue ? aOrgs.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(parent.Value) : null;
            }
            return path;
        }
    }
}
