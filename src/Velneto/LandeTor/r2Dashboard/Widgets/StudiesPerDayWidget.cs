/*
 * Line chart of study counts. The categories are every calendar day from the date filter's start
 * to its end, inclusive, as short date strings. Each study is placed by its date column and split
 * into one line per modality name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.r2Dashboard.BaseWidgets;
using Velneto.LandeTor.r2Dashboard.Filters;

namespace Velneto.LandeTor.r2Dashboard.Widgets
{
    /// <summary>
    /// Studies per day of the date range, a line per modality.
    /// </summary>
    public class StudiesPerDayWidget : LineDataChartBase
    {
        public StudiesPerDayWidget() : base(true)
        {
        }

        public override string WidgetName
        {
            get { return "Studies per day"; }
        }

        public override string LocationInTree
        {
            get { return "Studies.Studies per day"; }
        }

        protected override DataTable BuildChartData(DataRow[] aStudies)
        {
            DateTime wFrom, wTo;
            WidgetFilterData wDates = FilterData.Find(f => f.Identifier == DashboardFilterSource.DateFilterIdentifier);
            // Without a date filter, with values that do not parse, or with a reversed range, the
            // chart covers today only.
            if (wDates == null || !DashboardHelper.TryGetDateRange(wDates.Values, out wFrom, out wTo) || wTo < wFrom)
            {
                wFrom = wTo = DateTime.Today;
            }
            // TotalDays is truncated before adding 1: from the 1st to the 3rd gives 2 + 1 = 3
            // days. A span of 2.5 days also gives 3 days. Days and study dates both use
            // ToShortDateString, so they match under the current culture.
            IEnumerable<string> wDays = Enumerable.Range(0, (int)(wTo - wFrom).TotalDays + 1).Select(d => wFrom.AddDays(d).ToShortDateString());
            // A row without the date column, or with a null date, yields null and so matches no
            // day.
            return CountBy(aStudies, wDays,
                r => r.Table.Columns.Contains(DashboardFilterSource.DateColumn) && !r.IsNull(DashboardFilterSource.DateColumn) ? Convert.ToDateTime(r[DashboardFilterSource.DateColumn]).ToShortDateString() : null,
                NameIn(DashboardFilterSource.ModalityFilterIdentifier));
        }
    }
}
