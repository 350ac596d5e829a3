using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Dashboard.Filters;

namespace Velneto.LandeTor.r2Dashboard
{
    /// <summary>
    /// The studies a KPI counts: every page of the dashboard's source worklist (setting
    /// "DashboardSourceWorklist"), less the ones its filters exclude.
    /// </summary>
    public static class DashboardDataSource
    {
        public static string SourceWorklistName
        {
            get { return GUIConfiguration.getInstance().getString("DashboardSourceWorklist", "Dashboard WL"); }
        }

        public static DataRow[] GetStudies(IWidget aWidget)
        {
            List<DataRow> wRows = new List<DataRow>();
            string wWorklist = SourceWorklistName;
            for (int wPage = 1; ; wPage++)
            {
                WorklistContainer wContainer = RISDataStore.getInstance().getSiteWorklist(wWorklist, -1, null, wPage);
                DataTable wTable = wContainer == null || wContainer.Worklist == null || wContainer.Worklist.Tables.Count == 0 ? null : wContainer.Worklist.Tables[0];
                if (wTable == null || wTable.Rows.Count == 0)
                {
                    break;
                }
                wRows.AddRange(wTable.Rows.Cast<DataRow>());
                if (wRows.Count >= wContainer.TotalCount)
                {
                    break;
                }
            }
            return wRows.Where(r => aWidget.FilterData.All(f => Passes(r, f))).ToArray();
        }

        private static bool Passes(DataRow aRow, WidgetFilterData aFilter)
        {
            DataColumnCollection wColumns = aRow.Table.Columns;
            if (aFilter.FilterType == WidgetFilterType.Date)
            {
                DateTime wFrom, wTo;
                if (!wColumns.Contains(DashboardFilterSource.DateColumn) || !DashboardHelper.TryGetDateRange(aFilter.Values, out wFrom, out wTo))
                {
                    return true;
                }
                if (aRow.IsNull(DashboardFilterSource.DateColumn))
                {
                    return false;
                }
                DateTime wDate = Convert.ToDateTime(aRow[DashboardFilterSource.DateColumn]);
                return wDate >= wFrom && wDate < wTo.AddDays(1);
            }
            if (!aFilter.IncludeFilter)
            {
                return true;
            }
            DashboardFilterSource wSource = DashboardFilterSource.Find(aFilter.Identifier);
            string wColumn = wSource != null ? wSource.WorklistColumn : aFilter.CustomColumnName;
            if (string.IsNullOrEmpty(wColumn) || !wColumns.Contains(wColumn))
            {
                // The source worklist does not carry the column, so the filter cannot apply.
                return true;
            }
            string wValue = DashboardFilterSource.NormalizeKey(aRow[wColumn]);
            IEnumerable<string> wKeys = aFilter.Values.Select(DashboardFilterSource.NormalizeKey);
            return aFilter.FilterType == WidgetFilterType.StringStartsWith
                ? wKeys.Any(k => wValue.StartsWith(k, StringComparison.OrdinalIgnoreCase))
                : wKeys.Contains(wValue);
        }
    }
}
