using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Dashboard.Factory
{
    /// <summary>
    /// The site's extra dashboard filters on custom study columns, from the setting
    /// "DashboardExtendedFilters": entries "Identifier|ParentTable|PrimaryKeyColumn|CustomColumn"
    /// separated by ';'.
    /// </summary>
    public static class WidgetExtendedFilterFactory
    {
        private static IEnumerable<string[]> Definitions()
        {
            string wSetting = GUIConfiguration.getInstance().getString("DashboardExtendedFilters", string.Empty) ?? string.Empty;
            return wSetting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Split('|').Select(p => p.Trim()).ToArray())
                .Where(p => p.Length == 4 && p.All(x => x.Length > 0));
        }

        /// <summary>
        /// The identifiers of the extended filters.
        /// </summary>
        public static List<string> getExtendedWidgetFilters()
        {
            return Definitions().Select(p => p[0]).ToList();
        }

        /// <summary>
        /// New extended filters for a widget, restricting nothing until values are chosen.
        /// </summary>
        public static List<WidgetFilterData> CreateExtendedFilters()
        {
            return Definitions().Select(p => new WidgetFilterData(p[0], WidgetFilterType.StringEqualTo, new List<object>(), false, null)
            {
                CustomColumnParentTable = p[1],
                PrimaryKeyColumnName = p[2],
                CustomColumnName = p[3]
            }).ToList();
        }
    }
}
