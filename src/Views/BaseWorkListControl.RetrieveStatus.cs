/*
 * Takes the outcome of a worklist retrieval and shows it in the grid, along with the busy, error
 * and no-results indicators. ShowRetrieveStatus is called with aBusy true to switch the retrieving
 * indicators on, and with aBusy false to put the retrieved BindingSource on screen. On the first
 * binding it clones the incoming DataSet's schema into WorklistBindingSource. On that first load
 * it also applies the user's or group's saved grid view. Later retrievals clear that owned DataSet
 * and merge the new rows into it, so the grid stays bound to the same object. Around the rebind,
 * grid layout, row synchronization, binding and the InitializeRow handler are suspended and then
 * restored in a finally block. AfterSelectChange is unhooked while the earlier selection position
 * is restored, and its handler is called explicitly instead. ShowNoRows and makeUltraGrid1Visible
 * are small helpers that show the no-results panel and the grid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Utils;
using Infragistics.Win;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Threading;

using System.Linq;
using log4net;

using Velneto.LandeTor.UI.Permissions;

using Infragistics.Documents.Excel;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using System.Drawing;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, r2Common.Controls.IComponents
    {
        /// <summary>
        /// Runs either while a retrieve is busy or after it completes, possibly on different
        /// threads, which is why the thread id is logged. The outer try/finally makes sure the
        /// timing entry is written on every exit, including the early returns below.
        /// </summary>
        public void ShowRetrieveStatus(bool aBusy, BindingSource aBindingWorklist, Exception e)
        {
            Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " BaseWorkListControl: " + Parent + " ShowRetrieveStatus started");
            if (Parent is Main_Components.PatientHistory.PatientHistory)
            {
                Velneto.LandeTor.Lib.PerformanceLogger.Log("PatientHistory", $"Thread ID:\t{Thread.CurrentThread.ManagedThreadId}\tShowRetrieveStatus Started");
            }
            // Times the whole call; it is stopped and reported in the outer finally, so the figure
            // includes calls that return early.
            Stopwatch st = new Stopwatch();
            st.Start();

            try
            {
                #region Logging
                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus() started for mController = {0}", mController.ToString()));
                try
                {
                    // Reports the row count by casting DataSource to DataSet and indexing the
                    // table by DataMember; if any part of that fails, the catch below logs only
                    // NULL/NOT NULL instead.
                    if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus() started with aBusy = {0}, aBindingWorklist is null = {1}, e is null = {2}", aBusy.ToString(), (aBindingWorklist == null ? (Object)"NULL" : ((DataSet)aBindingWorklist.DataSource).Tables[aBindingWorklist.DataMember].Rows.Count), e == null));
                }
                catch
                {
                    if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus() started with aBusy = {0}, aBindingWorklist is null = {1}, e is null = {2}", aBusy.ToString(), (aBindingWorklist == null ? (Object)"NULL" : (Object)"NOT NULL"), e == null));
                }
                #endregion Logging

                // Patient-history guard: results are discarded when there is no controller, when
                // the controller's patient differs from the parent form's current patient, or when
                // a non-null binding has no data source.
                if (this.Parent is Main_Components.PatientHistory.PatientHistory)
                {
                    if ((WorklistViewControllerForPatientHistory)this.Controller == null)
                    {
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), this.Controller) == null"));
                        return;
                    }

                    if (((Main_Components.PatientHistory.PatientHistory)this.Parent).ParentRISForm != null && ((Main_Components.PatientHistory.PatientHistory)this.Parent).ParentRISForm.CurrentContext != null)
                    {
                        // Example: the user opens patient A's history and switches the context to
                        // patient B before A's retrieval finishes; the keys differ, so A's rows
                        // are not shown under B.
                        if (((WorklistViewControllerForPatientHistory)Controller).PatientKey != ((Main_Components.PatientHistory.PatientHistory)this.Parent).ParentRISForm.CurrentContext.PatientPK)
                        {
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), Controller.PatientKey != ParentRISForm.CurrentContext.PatientPK, Controller.PatientKey = {0}, CurrentContext.PatientPK = {1}", ((WorklistViewControllerForPatientHistory)Controller).PatientKey, ((Main_Components.PatientHistory.PatientHistory)this.Parent).ParentRISForm.CurrentContext.PatientPK));
                            return;
                        }
                    }

                    // A null aBindingWorklist passes this check; only a non-null source without
                    // data is rejected here.
                    if (aBindingWorklist != null && aBindingWorklist.DataSource == null)
                    {
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), aBindingWorklist != null && aBindingWorklist.DataSource == null"));
                        return;
                    }
                }


                // Checked after the patient-history guard and before any UI work or suspension of
                // the grid.
                if (ThisIsDisposed())
                {
                    if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), this.ThisIsDisposed()"));
                    return;
                }

                // show error
                if (e != null)
                {
                    // Showing the error does not end the call; any rows in aBindingWorklist are
                    // still bound below.
                    r2Common.Controls.MessageBoxCS.ShowException(this, e, "Error",
                            r2Common.ControlIntercept.GUIIntercept.
                            ApplyTranslation("There has been an error while retrieving the worklist. Press 'OK' to continue."));

                }

                Logging.Logger.Log(100987);
                // Layout, row synchronization and binding are suspended and InitializeRow is
                // detached for the bulk rebind; the inner finally reverses all four, even on the
                // early returns inside the try.
                ultraGrid1.SuspendLayout();
                ultraGrid1.SuspendRowSynchronization();
                WorklistBindingSource.SuspendBinding();
                ultraGrid1.InitializeRow -= new InitializeRowEventHandler(ultraGrid1_InitializeRow);
                try
                {

                    // performs on Retrieve thread if we are Busy, or on Frame thread 
                    // after retrieve has completed 
                    if (aBusy)
                    {
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), INSIDE aBusy"));
                        // Busy state: both indicator panels are hidden and the retrieving controls
                        // are switched on; nothing is bound.
                        pnl_NoResultsIndicator.Visible = false;
                        pnl_WLExceedsMaxRows.Visible = false;
                        UpdateRetrievingWorklistControls(true);

                    }
                    else
                    {
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), NOT INSIDE aBusy"));

                        #region Already Refreshed Check
                        // CR# 98183 BEGIN
                        // this ensures that if worklist is already refreshed because of an
                        // action's refresh event, that the loaded worklist is not loaded again.
                        object dsBefore = ultraGrid1.DataSource;
                        // Reference comparison: when the grid is already bound to this very
                        // DataSource object, the reload is skipped entirely.
                        if (aBindingWorklist != null && dsBefore == aBindingWorklist.DataSource)
                        {
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), NOT INSIDE aBusy and aBindingWorklist != null && dsBefore == aBindingWorklist.DataSource"));
                            return;
                        }
                        // CR# 98183 END
                        #endregion Already Refreshed Check

                        bool firstTimeOpenWorklist = false;

                        // RetrieveDisposeLock is held across the whole rebind, so the disposal
                        // check and the data swap happen as one step with respect to other holders
                        // of the lock.
                        lock (RetrieveDisposeLock)
                        {
                            // save selected worklist keys
                            if (ultraGrid1 != null && ultraGrid1.Selected.Rows.Count >= 1)
                            {
                                // Both key lists are cleared and refilled only when at least one
                                // row is selected; with no selection the previously saved keys are
                                // kept. Group-by rows are handed to
                                // addWorklistKeysFromUltraGridGroupByRow. Data rows convert
                                // SITE_WORKLIST_KEY through ToString to decimal, so a cell holding
                                // 1234 adds 1234m to each list.
                                mSelectedSiteWorklistKeys.Clear();
                                newSelectedWorklistKeys.Clear();
                                foreach (UltraGridRow rw in ultraGrid1.Rows.All)
                                {
                                    if (rw.IsGroupByRow)
                                    {
                                        addWorklistKeysFromUltraGridGroupByRow((UltraGridGroupByRow)rw);
                                    }
                                    else
                                    {
                                        if (rw.Selected)
                                        {
                                            mSelectedSiteWorklistKeys.Add(
                                                decimal.Parse(rw.Cells["SITE_WORKLIST_KEY"].Value.ToString()));

                                            newSelectedWorklistKeys.Add(
                                                decimal.Parse(rw.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                                        }
                                    }
                                }
                            }
                            // Disposal is checked again inside the lock, after the keys are
                            // captured and before the cursor, bindings and layout are changed.
                            if (Disposing || this.IsDisposed)
                            {
                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), this.Disposing || this.IsDisposed"));
                                return;
                            }

                            // CR# 100239 BEGIN - Changes to make the cuing immediately update and match the first row selected as per # 99309 and 100223
                            if (this.ParentForm != null)
                                this.ParentForm.Cursor = Cursors.WaitCursor;

                            // Force this event to occur first so it does not mess up what we are doing here.
                            // for old code.
                            GroupBoxesExpandedChanged(null, null);

                            // show results
                            if (aBindingWorklist != null) // CR# 98183 BEGIN ( == null ) causes this to skip setting data binding even though should be executed
                            {
                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), aBindingWorklist != null branch"));
                                bool showFirstRow = false;

                                // A null DataSource on WorklistBindingSource marks the first
                                // binding. The grid is hidden until its saved layout is applied,
                                // the reselect-by-index step is skipped, and firstTimeOpenWorklist
                                // triggers the layout load below.
                                if (WorklistBindingSource.DataSource == null)
                                {
                                    showFirstRow = true;
                                    ultraGrid1.Visible = false;
                                    firstTimeOpenWorklist = true;
                                }

                                // Visible index of the first selected row, or 0 when nothing is
                                // selected; after the rebind the row at this position is selected
                                // again.
                                int prevIndex = (ultraGrid1.Selected.Rows.Count == 0) ? 0 :
                                    ultraGrid1.Selected.Rows[0].VisibleIndex;

                                // Unhooked so that selecting rows during the rebind does not raise
                                // AfterSelectChange; each reselect below calls the handler once
                                // itself, and the event is re-registered further down.
                                EventHelper.UnRegisterEvent(ultraGrid1, "AfterSelectChange", new AfterSelectChangeEventHandler(ultraGrid1_AfterSelectChange_1));

                                // The rank column is removed from the caller's DataSet before any
                                // clone is made, so neither the owned copy nor the grid ever
                                // receive it.
                                if (((DataSet)aBindingWorklist.DataSource).Tables[0].Columns.Contains("SITE_WORKLIST_RNK"))
                                {
                                    ((DataSet)aBindingWorklist.DataSource).Tables[0].Columns.Remove("SITE_WORKLIST_RNK");
                                }

                                // need to set the metadata ahead of time, if it has not been set, because if it has not been set ahead of time,
                                // the first attempt to set the merge will fail because the truth is that 0
                                // rows of data cannot be merged. Use this approach to clean, because setting the
                                // metadata calls clear as well.

                                if (WorklistBindingSource.DataSource == null)
                                {
                                    // DataSet.Clone copies only the schema, so the binding source
                                    // owns a separate, empty DataSet; every later retrieval is
                                    // copied into it by Clear and Merge.
                                    WorklistBindingSource.DataSource = ((DataSet)aBindingWorklist.DataSource).Clone();
                                    WorklistBindingSource.DataMember = aBindingWorklist.DataMember;
                                }

                                // Sorts the bound view by SITE_WORKLIST_KEY.
                                WorklistBindingSource.Sort = "SITE_WORKLIST_KEY";

                                ((DataSet)WorklistBindingSource.DataSource).Clear();

                                // Fills the owned DataSet with the incoming rows; a schema
                                // conflict raises DataException, which is handled by swapping in a
                                // fresh copy.
                                try
                                {
                                    ((DataSet)WorklistBindingSource.DataSource).Merge((DataSet)aBindingWorklist.DataSource);
                                }
                                catch (DataException de)
                                {
                                    if (wlLogger.IsErrorEnabled) wlLogger.Error("BaseWorklistControl.ShowRetrieveStatus(), DataException has occured.", de);

                                    // Fallback path: a new DataSet is built from the incoming one
                                    // by clone and merge, and it replaces both the binding
                                    // source's and the grid's data source. The conditions on the
                                    // "flags" column filter are copied out, cleared, and added
                                    // back after the swap, so the user's flag filter survives.
                                    DataSet ds = ((DataSet)aBindingWorklist.DataSource).Clone();
                                    ds.Merge((DataSet)aBindingWorklist.DataSource);
                                    // Preserve filter state, swap the underlying datasource.
                                    List<FilterCondition> FilterConditions = new List<FilterCondition>();

                                    foreach (FilterCondition filterCondition in ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].FilterConditions)
                                    {
                                        FilterConditions.Add(filterCondition);
                                    }

                                    ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].ClearFilterConditions();

                                    WorklistBindingSource.DataSource = ds;
                                    ultraGrid1.DataSource = WorklistBindingSource.DataSource;
                                    foreach (FilterCondition filterCondition in FilterConditions)
                                    {
                                        ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].FilterConditions.Add(filterCondition);
                                    }

                                }

                                // Counts rebinds on the owned DataSet: the key is added with 0
                                // when it is absent and incremented otherwise, so the first bind
                                // stores 0, the next stores 1, and so on.
                                if (!((DataSet)WorklistBindingSource.DataSource).ExtendedProperties.Contains("count"))
                                {
                                    ((DataSet)WorklistBindingSource.DataSource).ExtendedProperties.Add("count", 0);
                                }
                                else
                                {
                                    int currCount = (int)((DataSet)WorklistBindingSource.DataSource).ExtendedProperties["count"];
                                    ((DataSet)WorklistBindingSource.DataSource).ExtendedProperties["count"] = currCount + 1;
                                }

                                // Can actually happen only on the first retrieval in the Form
                                if (WorklistBindingSource.DataMember != aBindingWorklist.DataMember)
                                {
                                    // Keeps the binding source's member in step with the incoming
                                    // one before the grid is bound to it.
                                    WorklistBindingSource.DataMember = aBindingWorklist.DataMember;
                                }


                                if (FirstTimeWorklistRetrieve)
                                {
                                    // First retrieval only: the incoming table must carry
                                    // BeforeEnhanceTableWithEvaluationsCount as an int. Every
                                    // column from that index up to the main table's column count
                                    // is hidden and removed from the column chooser. For example,
                                    // with a value of 40 and 45 columns, columns 40 to 44 are
                                    // hidden. RNUM is hidden too when present, and the flag is
                                    // cleared so this runs once.
                                    BeforeEnhanceTableWithEvaluationsCount = (int)((DataSet)aBindingWorklist.DataSource).Tables[aBindingWorklist.DataMember].ExtendedProperties["BeforeEnhanceTableWithEvaluationsCount"];
                                    for (var ind = BeforeEnhanceTableWithEvaluationsCount; ind < getMainTable().Columns.Count; ind++)
                                    {
                                        ultraGrid1.DisplayLayout.Bands[0].Columns[ind].Hidden = true;
                                        ultraGrid1.DisplayLayout.Bands[0].Columns[ind].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                    }

                                    if (ultraGrid1.DisplayLayout.Bands[0].Columns.Exists("RNUM"))
                                    {
                                        ultraGrid1.DisplayLayout.Bands[0].Columns["RNUM"].Hidden = true;
                                        ultraGrid1.DisplayLayout.Bands[0].Columns["RNUM"].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                    }
                                }

                                FirstTimeWorklistRetrieve = false;


                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), Before ultraGrid1.SetDataBinding"));
                                // Binds the grid to the owned DataSet. InitializeRow is detached
                                // at this point, so the flag image for each top-level row is set
                                // by the loop that follows instead.
                                ultraGrid1.SetDataBinding(WorklistBindingSource.DataSource, WorklistBindingSource.DataMember);
                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus(), After ultraGrid1.SetDataBinding"));

                                foreach (UltraGridRow row in ultraGrid1.Rows)
                                {
                                    ComparePatientKeysAndGetFlagImage(row);

                                }

                                // Refreshes the row count display from the newly bound rows.
                                showRowCount();

                                // Reselection on later loads. If the old position still exists it
                                // is selected; otherwise the row one above it is taken, clamped to
                                // 0. Example: the selection was at visible index 5 and the new
                                // data has 5 visible rows, so 5 > 5 is false and index 4 is
                                // selected. If no row exists at the chosen index, nothing is
                                // selected.
                                if (!showFirstRow)
                                {
                                    if (ultraGrid1.Rows.VisibleRowCount > prevIndex)
                                    {
                                        // make sure there is a sort order for rows brought in
                                        // after re-sorting
                                        if (ultraGrid1.Rows.Band.SortedColumns.Count == 0)
                                        {
                                            // A base sort order is applied when none exists, so
                                            // prevIndex refers to sorted positions.
                                            SetBaseSortOrder();
                                        }

                                        UltraGridRow aRow = ultraGrid1.Rows.GetRowAtVisibleIndex(prevIndex);

                                        // While the active row is the filter row, row selection is
                                        // left alone and the user's previous filter cell is
                                        // re-entered instead.
                                        if (aRow != null && !(ultraGrid1.ActiveRow is UltraGridFilterRow))
                                        {
                                            aRow.Selected = true;
                                            aRow.Activate();
                                            // explict fire the event handler,
                                            // because it is unregistered above
                                            ultraGrid1_AfterSelectChange_1(this, null);
                                        }
                                        else if (ultraGrid1.ActiveRow is UltraGridFilterRow)
                                        {
                                            SelectPrevFilterCel();
                                        }
                                    }
                                    else
                                    {
                                        if (ultraGrid1.Rows.VisibleRowCount > 0)
                                        {
                                            int ind = prevIndex - 1;

                                            if (ind < 0) ind = 0;

                                            UltraGridRow aRow = ultraGrid1.Rows.GetRowAtVisibleIndex(ind);
                                            if (aRow != null)
                                            {
                                                aRow.Selected = true;
                                                aRow.Activate();
                                                // explict fire the event handler,
                                                // because it is unregistered above
                                                ultraGrid1_AfterSelectChange_1(this, null);
                                            }
                                        }
                                    }

                                }



                                EventHelper.RegisterEvent(ultraGrid1, "AfterSelectChange", new AfterSelectChangeEventHandler(ultraGrid1_AfterSelectChange_1));

                                // First open only: the original layout is captured if it has not
                                // been yet, then a saved view is chosen and loaded for the
                                // controller's WLSpecKey.
                                if (firstTimeOpenWorklist) // if data binding was done, then reload the grid
                                {

                                    if (mPrevDisplayLayoutOfGrid == null) // CR# 98183 BEGIN this check prevents loading of grid more than once each refresh
                                                                          // note that each refresh sets the presentation layout to null
                                                                          // CR# 98604
                                    {
                                        captureOriginalGridLayout();
                                    }

                                    // View precedence: the user's default view, then the role
                                    // group's default, then the system "my view" description.
                                    // Example: the user has no default but the group has one, so
                                    // the group view is loaded with the second argument false.
                                    string defaultView = r2Common.Utils.UserPreferenceContainer.getInstance()
                                                     .getDefaultWorklistView(UserContext.getInstance().userPersonKey,
                                                                             getControllerNameBasedOnType(), null);

                                    string defaultGroupView = r2Common.Utils.UserPreferenceContainer.getInstance()
                                        .getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());

                                    if ((defaultView == null) && (defaultGroupView == null))
                                    {
                                        defaultView = mSYSTEM_DEFAULT_MY_VIEW_DESCR;
                                        loadGridLayout(defaultView, true, mController.WLSpecKey);
                                    }
                                    else if ((defaultView == null) && (defaultGroupView != null))
                                    {
                                        defaultView = defaultGroupView;
                                        loadGridLayout(defaultView, false, mController.WLSpecKey);
                                    }
                                    else if (defaultView != null)
                                    {
                                        loadGridLayout(defaultView, true, mController.WLSpecKey);
                                    }

                                    // toggle my view buttons
                                    toggleMyViewButtonsVisualFeatures(defaultView);


                                    // For a pageable site worklist, retrievalTimeHash is replaced
                                    // with an empty table under retrievalLock whenever
                                    // setPagedWLFilterAndSort returns true.
                                    if (Controller is WorklistViewControllerForSiteWorklist)
                                    {
                                        if (((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                                        {

                                            if (setPagedWLFilterAndSort())
                                            {
                                                lock (retrievalLock)
                                                {
                                                    retrievalTimeHash = new System.Collections.Hashtable();
                                                }
                                            }
                                        }
                                    }

                                    // Calls the filter-changed handler with "MyView" as the
                                    // sender, so that state depending on filters is refreshed
                                    // after the layout load.
                                    ultraGrid1_AfterRowFilterChanged("MyView", null);

                                    // make sure row is selected after re-load of grid
                                    // in first load
                                    if ((ultraGrid1.Rows.Count > 0) &&
                                        ((ultraGrid1.Selected.Rows.Count == 0) ||
                                         (ultraGrid1.Selected.Rows[0].VisibleIndex == -1))
                                        )
                                    {
                                        if (ultraGrid1.Rows.Band.SortedColumns.Count == 0)
                                        {
                                            SetBaseSortOrder();
                                        }

                                        UltraGridRow aRow = ultraGrid1.Rows.GetRowAtVisibleIndex(1);
                                        if (aRow != null)
                                        {
                                            aRow.Selected = true;
                                            aRow.Activate();
                                        }
                                        ultraGrid1_AfterSelectChange_1(this, null);
                                    }



                                    // CR# 98183 END
                                    ultraGrid1.Visible = true;
                                }


                                // The retrieving indicators are switched off once binding and any
                                // first-load layout work are done.
                                UpdateRetrievingWorklistControls(false);

                            }
                            else  // if data binding was not done
                            {
                                // No data source supplied: nothing is rebound, but paging state,
                                // view buttons and the row selection are refreshed in the same way
                                // as in the data branch.
                                if (Controller is WorklistViewControllerForSiteWorklist)
                                {
                                    if (((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                                    {
                                        if (setPagedWLFilterAndSort())
                                        {
                                            lock (retrievalLock)
                                            {
                                                retrievalTimeHash = new System.Collections.Hashtable();
                                            }
                                        }
                                    }
                                }

                                // toggle my view buttons
                                toggleMyViewButtonsVisualFeatures(currentWorklistKey);

                                // retain index of row selected, so next time users are not bounced
                                // around rows.
                                int prevIndex = (ultraGrid1.Selected.Rows.Count == 0) ? 0 :
                                    ultraGrid1.Selected.Rows[0].VisibleIndex;

                                EventHelper.UnRegisterEvent(ultraGrid1, "AfterSelectChange", new AfterSelectChangeEventHandler(ultraGrid1_AfterSelectChange_1));

                                // Same reselect rules as the data branch: keep prevIndex if it
                                // still exists, re-enter the filter cell when the filter row is
                                // active, otherwise step back one row, clamped to 0.
                                if (ultraGrid1.Rows.VisibleRowCount > prevIndex && !(ultraGrid1.ActiveRow is UltraGridFilterRow))
                                {
                                    UltraGridRow aRow = ultraGrid1.Rows.GetRowAtVisibleIndex(prevIndex);
                                    if (aRow != null)
                                    {
                                        aRow.Selected = true;
                                        aRow.Activate();
                                        // explict fire the event handler,
                                        // because it is unregistered above
                                        ultraGrid1_AfterSelectChange_1(this, null);
                                    }
                                }
                                else if (ultraGrid1.ActiveRow is UltraGridFilterRow)
                                {
                                    SelectPrevFilterCel();
                                }
                                else if (ultraGrid1.Rows.VisibleRowCount > 0)
                                {
                                    int nextInd = prevIndex - 1;
                                    if (nextInd < 0) nextInd = 0;

                                    UltraGridRow aRow = ultraGrid1.Rows.GetRowAtVisibleIndex(nextInd);
                                    if (aRow != null)
                                    {
                                        aRow.Selected = true;
                                        aRow.Activate();
                                        // explict fire the event handler,
                                        // because it is unregistered above
                                        ultraGrid1_AfterSelectChange_1(this, null);
                                    }
                                }


                                // AfterSelectChange is re-registered before the retrieving
                                // indicators are switched off and the application-loaded signal is
                                // written.
                                EventHelper.RegisterEvent(ultraGrid1, "AfterSelectChange", new AfterSelectChangeEventHandler(ultraGrid1_AfterSelectChange_1));
                                UpdateRetrievingWorklistControls(false);
                                // This signals the end of the load.
                                // Only valid for Worklist View
                                Velneto.LandeTor.UI.main.ConsoleWriteAppLoaded();

                            }
                        }

                        // Focus is moved to the grid only on the first open, and only when the
                        // hosting form is a BaseWorkListForm.
                        if (firstTimeOpenWorklist)
                        {
                            // since this grid can load either on the frame or 
                            // on a thread, we force the focus to this grid only if 
                            // it is loaded from the frame
                            if (ParentForm is BaseWorkListForm)
                            {
                                ultraGrid1.Select();
                            }
                        }


                    }
                }
                catch (Exception ex)
                {
                    // Errors from the rebind are logged and shown, not rethrown; the finally below
                    // still restores the grid, and the Flags column formatting after it still
                    // runs.
                    if (wlLogger.IsErrorEnabled) wlLogger.Error("Exception in ShowRerieveStatus()", ex);

                    Logging.Logger.Log(123829, ex);
                    r2Common.Controls.MessageBoxCS.ShowException(ex);
                }
                finally
                {
                    // attempt to restore resource usage. 
                    ultraGrid1.InitializeRow += new InitializeRowEventHandler(ultraGrid1_InitializeRow);
                    // Reverses the suspensions made before the try. InitializeRow is re-attached
                    // here on every exit from the try, including its early returns.
                    ultraGrid1.ResumeLayout();
                    ultraGrid1.ResumeRowSynchronization();
                    WorklistBindingSource.ResumeBinding();

                    // Clears the wait cursor set during the rebind, plus any other non-default
                    // cursor on the form, the grid or this control.
                    if (this.ParentForm != null)
                        if (this.ParentForm.Cursor != Cursors.Default)
                            this.ParentForm.Cursor = Cursors.Default;

                    if (ultraGrid1.Cursor != Cursors.Default)
                        ultraGrid1.Cursor = Cursors.Default;

                    if (this.Cursor != Cursors.Default)
                        this.Cursor = Cursors.Default;

                    ultraGrid1.UseWaitCursor = false;

                    /* This code is here because I don't want to disturb the code path
                     * in ShowRetrieve that was supposed to fix this in the first place.
                     * (This was not fixed in that same way... It is actually not that reliable
                     * when a row is double clicked, for example)
                     * This is the right spot to force it, based on a couple of changes in behavior. */
                    SetSortComparer();
                }
                // Runs only when the inner try ends without returning, busy calls included: the
                // Flags column gets a 60-pixel minimum width, is sized to the visible rows and
                // moved to the first position.
                if (ultraGrid1.DisplayLayout.Bands[0].Columns.Exists("Flags"))
                {
                    ultraGrid1.DisplayLayout.Bands[0].Columns["Flags"].MinWidth = 60;
                    ultraGrid1.DisplayLayout.Bands[0].Columns["Flags"].PerformAutoResize(PerformAutoSizeType.VisibleRows, true);
                    ultraGrid1.DisplayLayout.Bands[0].Columns["Flags"].Header.VisiblePosition = 0;
                }
            }
            finally
            {
                // Writes the elapsed time for every exit path, early returns included, tagged with
                // the thread id.
                st.Stop();
                Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " BaseWorkListControl: " + Parent + " ShowRetrieveStatus finished and took: " + st.ElapsedMilliseconds);
                if (Parent is Main_Components.PatientHistory.PatientHistory)
                {
                    Velneto.LandeTor.Lib.PerformanceLogger.Log("PatientHistory", $"Thread ID:\t{Thread.CurrentThread.ManagedThreadId}\tShowRetrieveStatus Finished\tTime\t{st.ElapsedMilliseconds}\tms");
                }
                st = null;
            }

            // Reached only on normal completion; the early returns above skip this end-of-call
            // entry.
            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.ShowRetrieveStatus() ended for mController = {0}", mController.ToString()));
        }

        /// <summary>
        /// Reopens the filter cell named by mPrevSelectedFilterCell in the active row, enters edit
        /// mode and puts the caret after the text; for a filter of "smi", SelectionStart becomes 3.
        /// It does nothing when the name is null or empty, and callers invoke it only when the
        /// active row is the filter row.
        /// </summary>
        void SelectPrevFilterCel()
        {
            if (mPrevSelectedFilterCell != null && mPrevSelectedFilterCell.Length > 0)
            {
                ultraGrid1.ActiveRow.Cells[mPrevSelectedFilterCell].Activate();

                ultraGrid1.PerformAction(UltraGridAction.EnterEditMode);

                if (ultraGrid1.ActiveRow.Cells[mPrevSelectedFilterCell].EditorResolved.IsInEditMode)
                {
                    if (ultraGrid1.ActiveRow.Cells[mPrevSelectedFilterCell].EditorResolved.SupportsSelectableText)
                    {
                        ultraGrid1.ActiveRow.Cells[mPrevSelectedFilterCell].EditorResolved.SelectionStart =
                            ultraGrid1.ActiveRow.Cells[mPrevSelectedFilterCell].EditorResolved.TextLength;
                    }
                }
            }
        }
        private void ultraGrid1_CursorChanged(Object sender, EventArgs e)
        { }


        /// <summary>
        /// The arguments are not used. Unless the control is disposed, the no-results panel is
        /// moved 100 pixels below the point GetScreenCenterPoint returns for it and made visible;
        /// ShowRetrieveStatus hides it again on the next busy call.
        /// </summary>
        public void ShowNoRows(bool busy, BindingSource aWorklist, Exception ex)
        {
            if (ThisIsDisposed()) return;

            Logging.Logger.Log(100986);

            Point startPoint = GetScreenCenterPoint(pnl_NoResultsIndicator);
            startPoint.Y += 100;
            pnl_NoResultsIndicator.Location = startPoint;
            pnl_NoResultsIndicator.Visible = true;
        }

        /// <summary>
        /// Make the worklist visible for a specific keyed time in the initialization sequence.
        /// </summary>
        public void makeUltraGrid1Visible()
        {
            // Shows the grid, which ShowRetrieveStatus hides during the first binding until the
            // saved layout is applied.
            ultraGrid1.Visible = true;
        }
    }
}
