using System.Data;
using System.Threading;

namespace Velneto.LandeTor.r2Dashboard
{
    /// <summary>
    /// The query side of a widget: which studies a drill-down opens (their keys, refreshed by
    /// every load and guarded by the semaphore).
    /// </summary>
    public class WidgetCompoundSQL
    {
        public const string StudyKeyColumn = "SITE_WORKLIST_KEY";

        public WidgetCompoundSQL(bool aDrillDownToWorklist)
        {
            DrillDownSelectAndFromClause = aDrillDownToWorklist ? "SELECT " + StudyKeyColumn + " FROM SITE_WORKLIST" : string.Empty;
            DrillDownDataLockSemaphore = new SemaphoreSlim(1, 1);
            DrillDownKeysHolder = new DataTable("DRILL_DOWN_KEYS");
            DrillDownKeysHolder.Columns.Add(StudyKeyColumn, typeof(decimal));
        }

        /// <summary>
        /// The query of the studies behind the figure; empty when the widget offers no worklist.
        /// </summary>
        public string DrillDownSelectAndFromClause { get; private set; }

        public SemaphoreSlim DrillDownDataLockSemaphore { get; private set; }

        /// <summary>
        /// One row per study behind the figure (SITE_WORKLIST_KEY).
        /// </summary>
        public DataTable DrillDownKeysHolder { get; set; }
    }
}
