/*
 * Column chart of study counts. There is one category per modality name listed by the modality
 * filter and one series per status name. Categories with no studies are removed before the table
 * is returned.
 */
using System.Data;
using Velneto.LandeTor.r2Dashboard.BaseWidgets;
using Velneto.LandeTor.r2Dashboard.Filters;

namespace Velneto.LandeTor.r2Dashboard.Widgets
{
    /// <summary>
    /// Studies per modality, a column per status; drilling into a modality narrows the next KPI
    /// to it.
    /// </summary>
    public class StudiesByModalityWidget : ClusteredColumnChartBase
    {
        public StudiesByModalityWidget() : base(true)
        {
        }

        public override string WidgetName
        {
            get { return "Studies by modality"; }
        }

        public override string LocationInTree
        {
            get { return "Studies.Studies by modality"; }
        }

        public override string GroupByRelevantFilter
        {
            get { return DashboardFilterSource.ModalityFilterIdentifier; }
        }

        protected override DataTable BuildChartData(DataRow[] aStudies)
        {
            // Categories come from the names in the modality filter's full value list, not only
            // the modalities present in the studies, so WithoutEmptyCategories is what keeps the
            // chart limited to those that occur.
            return WithoutEmptyCategories(CountBy(aStudies, DashboardFilterSource.Find(DashboardFilterSource.ModalityFilterIdentifier).GetValuesAndNames().Values,
                NameIn(DashboardFilterSource.ModalityFilterIdentifier), NameIn(DashboardFilterSource.StatusFilterIdentifier)));
        }
    }
}
