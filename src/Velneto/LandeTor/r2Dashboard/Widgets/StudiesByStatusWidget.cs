using System.Data;
using Velneto.LandeTor.r2Dashboard.BaseWidgets;
using Velneto.LandeTor.r2Dashboard.Filters;

namespace Velneto.LandeTor.r2Dashboard.Widgets
{
    /// <summary>
    /// Studies per status, in the order of the status table; drilling into a status narrows the
    /// next KPI to it.
    /// </summary>
    public class StudiesByStatusWidget : ClusteredColumnChartBase
    {
        public StudiesByStatusWidget() : base(true)
        {
        }

        public override string WidgetName
        {
            get { return "Studies by status"; }
        }

        public override string LocationInTree
        {
            get { return "Studies.Studies by status"; }
        }

        public override string GroupByRelevantFilter
        {
            get { return DashboardFilterSource.StatusFilterIdentifier; }
        }

        protected override DataTable BuildChartData(DataRow[] aStudies)
        {
            return WithoutEmptyCategories(CountBy(aStudies, DashboardFilterSource.Find(DashboardFilterSource.StatusFilterIdentifier).GetValuesAndNames().Values,
                NameIn(DashboardFilterSource.StatusFilterIdentifier), r => "Studies"));
        }
    }
}
