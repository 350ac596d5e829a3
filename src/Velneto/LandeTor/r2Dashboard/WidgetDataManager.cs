/*
 * Loads one widget's data per call. The Started event is raised on the calling thread; then, on a
 * pool thread, the studies are fetched, the widget loads them, the drill-down study keys are
 * stored and the Ended event is raised. A generation counter is shared by every load of this
 * manager, not per widget. A load that finds the counter has moved on is dropped. Ended is raised
 * on the pool thread, so handlers that touch controls must marshal to the UI thread. Any exception
 * is logged and reported as EndedWithError.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace Velneto.LandeTor.r2Dashboard
{
    /// <summary>
    /// Loads a widget's data in the background: reports the start, fetches and filters the
    /// studies, lets the widget build its figure, keeps the study keys for the drill-down and
    /// reports how it ended. A load started later makes the result of an earlier one be dropped.
    /// </summary>
    public class WidgetDataManager
    {
        private static readonly log4net.ILog mLogger = LogManager.GetCachedLogger("r2ui.Dashboard");

        public delegate void DataRetrievalHandler(object sender, WidgetEventArgs e);

        public event DataRetrievalHandler OnDataRetrievalStarted;

        public event DataRetrievalHandler OnDataRetrievalEnded;

        private int mGeneration;

        public void LoadWidgetData(IWidget aWidget)
        {
            if (aWidget == null)
            {
                return;
            }
            // Interlocked gives concurrent calls distinct numbers.
            int wGeneration = Interlocked.Increment(ref mGeneration);
            Raise(OnDataRetrievalStarted, new WidgetEventArgs(aWidget, WidgetDataRetrivalState.Started, null));
            Task.Run(() =>
            {
                WidgetEventArgs wResult;
                try
                {
                    DataRow[] wStudies = DashboardDataSource.GetStudies(aWidget);
                    // Checked after the fetch, before the widget is touched. If load 1 and load 2
                    // both start, load 1 sees 2 here and returns. No Ended is raised for it,
                    // although Started was.
                    if (wGeneration != mGeneration)
                    {
                        return;
                    }
                    bool wHasData = aWidget.LoadData(wStudies);
                    StoreDrillDownKeys(aWidget.WidgetCompoundSQL, wStudies);
                    wResult = new WidgetEventArgs(aWidget, wHasData ? WidgetDataRetrivalState.EndedWithData : WidgetDataRetrivalState.EndedWithoutData, null);
                }
                catch (Exception ex)
                {
                    mLogger.Error("Loading the data of widget " + aWidget.WidgetName + " failed", ex);
                    wResult = new WidgetEventArgs(aWidget, WidgetDataRetrivalState.EndedWithError, ex);
                }
                // A load overtaken after LoadData has already changed the widget and the stored
                // keys; only its Ended report is suppressed.
                if (wGeneration == mGeneration)
                {
                    Raise(OnDataRetrievalEnded, wResult);
                }
            });
        }

        private static void StoreDrillDownKeys(WidgetCompoundSQL aSql, DataRow[] aStudies)
        {
            // Clone copies the schema without rows, so the new key set is built apart from the one
            // readers may be using.
            DataTable wKeys = aSql.DrillDownKeysHolder.Clone();
            // With no drill-down clause an empty table is still swapped in, which clears the
            // earlier keys.
            if (!string.IsNullOrEmpty(aSql.DrillDownSelectAndFromClause))
            {
                foreach (DataRow wStudy in aStudies)
                {
                    if (wStudy.Table.Columns.Contains(WidgetCompoundSQL.StudyKeyColumn) && !wStudy.IsNull(WidgetCompoundSQL.StudyKeyColumn))
                    {
                        // Rows.Add with one value fills the first column of the cloned schema.
                        wKeys.Rows.Add(Convert.ToDecimal(wStudy[WidgetCompoundSQL.StudyKeyColumn]));
                    }
                }
            }
            // Only the swap is held under the semaphore, so a reader that also takes it sees the
            // old table or the new one, never a half-built one.
            aSql.DrillDownDataLockSemaphore.Wait();
            try
            {
                aSql.DrillDownKeysHolder = wKeys;
            }
            finally
            {
                aSql.DrillDownDataLockSemaphore.Release();
            }
        }

        private void Raise(DataRetrievalHandler aHandler, WidgetEventArgs aArgs)
        {
            if (aHandler != null)
            {
                // Handlers run on whichever thread called Raise.
                aHandler(this, aArgs);
            }
        }
    }
}
