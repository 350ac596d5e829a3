using System.Collections.Generic;
using System.Data;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.r2Dashboard.Settings;

namespace Velneto.LandeTor.r2Dashboard
{
    /// <summary>
    /// A dashboard KPI: a control that shows one figure of the studies that pass its filters.
    /// </summary>
    public interface IWidget
    {
        string WidgetName { get; }

        /// <summary>
        /// Where the KPI appears in the selection tree, "Folder.Sub folder.Name"; it is also the
        /// authorization key "UI.Dashboard.&lt;LocationInTree&gt;".
        /// </summary>
        string LocationInTree { get; }

        List<WidgetFilterData> FilterData { get; }

        List<WidgetProperty> WidgetProperties { get; }

        WidgetCompoundSQL WidgetCompoundSQL { get; }

        /// <summary>
        /// The filter a click on one of the chart's items narrows when drilling down; empty when
        /// the KPI cannot be drilled into.
        /// </summary>
        string GroupByRelevantFilter { get; }

        int DrillDownDepth { get; }

        /// <summary>
        /// Builds the KPI from the studies that passed the filters (called off the GUI thread);
        /// false when there is nothing to show.
        /// </summary>
        bool LoadData(DataRow[] aStudies);
    }
}
