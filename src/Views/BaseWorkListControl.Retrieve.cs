/*
 * Runs the worklist retrieve cycle for this control and holds the grid helpers around it.
 * Assigning Controller links the view to a controller and resolves its spec row.
 * startWorklistRetrieve, under a lock and a static per-controller table of start times, then
 * starts one below-normal-priority thread running doThreadedWorklistRetrieve. That thread fetches
 * a binding source from the controller, trims the requested columns, merges flag evaluations into
 * the data table and reports progress through synchronous Invoke calls on the shell window:
 * ShowRetrieveStatus(true) first, then either ShowRetrieveStatus(false, source) or
 * ShowRetrieveStatus(false, null, error). The remaining methods marshal grid selection, repaint,
 * lock dialogs and row styling onto the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Owf.Controls;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
    {

        #region IWorkListViewControl implementation

        /// <summary>
        /// The setter stores the value even when it is null, but only a non-null controller gets
        /// the back-link, the toolbar reload, the spec row lookup and the OnControllerChanged
        /// event.
        /// </summary>
        public IWorkListViewController Controller
        {
            get
            {
                return mController;
            }
            set
            {
                Logging.Logger.Log(123791m);
                mController = value;
                if (mController != null)
                {
                    // The back-reference is set before the toolbar and spec row are rebuilt from
                    // the new controller's data.
                    mController.View = this;
                    loadMyViewsToolbar();

                    // The flags column is hidden only for the empty-worklist controller type, and
                    // nothing in this setter shows it again when another controller is assigned
                    // later.
                    if(Controller is  WorklistViewControllerForEmptyWorklist)
                    { ultraGrid1.DisplayLayout.Bands[0].Columns["flags"].Hidden = true; }

                    // The retrieve thread reads CurrentWorklistSpecRow later to decide whether
                    // invisible columns are left out of the request.
                    CurrentWorklistSpecRow = GetSpecRow(mController.WLSpecKey, "");
                    //UXG-R2015R1 GEN_ERR_LOG - UXG-R2015R2-3.5
                    if (OnControllerChanged != null)
                    {
                        OnControllerChanged(this, null);
                    }
                }
            }
        }


        /// <summary>
        /// This is a plain stored reference. doThreadedWorklistRetrieve compares it with
        /// mController to notice that the user switched to another worklist while a fetch was
        /// running.
        /// </summary>
        public IWorkListViewController WLFormController
        {
            get
            {
                return sWLFormController;
            }
            set
            {
                sWLFormController = value;
            }

        }
        
        //UXG-R2015R1 MSS-1988
        public void addWorklistKeysFromUltraGridGroupByRow(UltraGridGroupByRow row)
        {
            // The method walks group-by rows recursively, so selected leaf rows at any nesting
            // depth add their SITE_WORKLIST_KEY to mSelectedSiteWorklistKeys. It only appends, so
            // a second call without clearing the list adds the same keys again. A null cell value
            // or non-numeric text makes the parse throw.
            UltraGridGroupByRow tRow = row;
            foreach (UltraGridRow ugr in tRow.Rows.All)
            {
                if (ugr.IsGroupByRow == true)
                {
                    addWorklistKeysFromUltraGridGroupByRow((UltraGridGroupByRow)ugr);
                }
                else
                {
                    if (ugr.Selected == true)
                    {
                        mSelectedSiteWorklistKeys.Add(decimal.Parse(ugr.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts a thread to prepare and do the work.
        /// </summary>
        public void startWorklistRetrieve(object sender, EventArgs e)
        {
            // -1 means no count yet. The value is replaced with the binding source's row count
            // once mController.Retrieve returns.
            retrieveWLCount = -1;
            // Selected.Rows.Count is never negative, so the handler is registered whenever the
            // parent is not a PatientHistory and the grid exists.
            if (!(this.Parent is PatientHistory) && ultraGrid1 != null && ultraGrid1.Selected.Rows.Count >= 0)
            {
                EventHelper.RegisterEvent(this, "OnRetrieveFinished", new EventHandler(BaseWorkListControl_OnRetrieveFinished));
            }

            // track retrieval start time
            startWLRetrieveDt = DateTime.Now;
            Logging.Logger.Log(100988m);

            // SPR 36602..Ensure only one Retrieve thread is being started when the the WL timer is ticked.
            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.startWorklistRetrieve() started, mController.ToString() = {0}", mController.ToString()));
            // The lock covers the whole check-then-start sequence, so two timer ticks can't both
            // see no live thread and each start one. tlhash maps mController.ToString() to the
            // time of the last start.
            lock (retrievalLock)
            {
                bool IsInRetrievalTimeHash = false;
                Hashtable tlhash = BaseWorkListControl.retrievalTimeHash;

                if (mController!=null &&  tlhash.Contains(mController.ToString()))
                {
                    // The previous start time for this controller goes into the static
                    // dateOfLastRefresh before it is overwritten at the end of this block.
                    BaseWorkListControl.dateOfLastRefresh = (DateTime)tlhash[mController.ToString()];
                    IsInRetrievalTimeHash = true;
                }

                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.startWorklistRetrieve(), IsInRetrievalTimeHash = {0}, WorklistRetrievalThread.IsNotNull == {1}, WorklistRetrievalThread.IsAlive = {2}, mPrevFilter = {3}",
                    IsInRetrievalTimeHash, WorklistRetrievalThread != null, 
                    WorklistRetrievalThread == null ? "Null" : WorklistRetrievalThread.IsAlive.ToString(), 
                    mPrevFilter));
                // SPR28323 when the filter is being changed we should signal the other refresh thread to abort immediatley
                if (WorklistRetrievalThread != null && WorklistRetrievalThread.IsAlive == true)
                {
                    // The filter signature is unchanged, so the running thread is already fetching
                    // the same data. Returning here also leaves the stored start time unchanged.
                    if (GetFilter() == mPrevFilter)
                    {
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.startWorklistRetrieve(), GetFilter() == mPrevFilter returning!!!"));
                        return; // we are already retrieving
                    }
                    if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.startWorklistRetrieve(), WorklistRetrievalThread.Abort() !!!"));
                    // A different filter makes the old fetch stale, so it is aborted. The aborted
                    // thread ends in the ThreadAbortException handler of
                    // doThreadedWorklistRetrieve, and its inner finally block still runs.
                    WorklistRetrievalThread.Abort();
                }

                this.Cursor = Cursors.Default;

                try
                {
                    if (OnRetrieveStarted != null)
                    {
                        OnRetrieveStarted(this, null);
                    }

                    // Any exception in this try block, including one from this active-tab lookup,
                    // is logged and reported as "The server is not responding.", and then no
                    // thread is started.
                    Form activeForm = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;
                    if (this.Parent is PatientHistory && (activeForm is ContextAwareDiagnose || activeForm is ContextAwareCreateEditReport))
                    {
                        // Pending UI messages are pumped before the new thread starts, but only
                        // when the history panel sits under one of these two active form types.
                        Application.DoEvents();
                    }

                    WorklistRetrievalThread = new Thread(new System.Threading.ThreadStart(doThreadedWorklistRetrieve));
                    // The signature is captured before Start, so the next call compares against
                    // the filter this thread was started for.
                    mPrevFilter = GetFilter();


                    if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.startWorklistRetrieve(), mPrevFilter = {0}", mPrevFilter));
                    WorklistRetrievalThread.Priority = ThreadPriority.BelowNormal;
                    // A lower priority keeps the background fetch from competing with the UI
                    // thread for CPU.
                    WorklistRetrievalThread.Start();    // SPR 36602..Ensure only one Retrieve thread is being started when the the WL timer is ticked.
                }
                catch (Exception err)
                {
                    Logging.Logger.Log(100528m,
                        "R2UI - BaseWorkListControl: startWorklistRetrieve - Message:" + err.Message);
                    Logging.Logger.Log(101566m,
                        "R2UI - BaseWorkListControl: startWorklistRetrieve - Stack Trace:" + err.StackTrace);
                    showError("The server is not responding.");
                }

                // The start time is recorded even if the try block above failed. Hashtable.Add
                // throws on an existing key, so the flag chooses between Add and the indexer.
                if (mController != null) {
                    if (!IsInRetrievalTimeHash)
                    {
                        tlhash.Add(mController.ToString(), DateTime.Now);
                    }
                    else
                    {
                        tlhash[mController.ToString()] = DateTime.Now;
                    }
                }
            }
            // This debug line runs only on the paths that reach the end of the method. The early
            // return inside the lock skips it.
            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.startWorklistRetrieve() ended,  mController.ToString() = {0}", mController.ToString()));
        }

        /// <summary>
        /// Without a controller the method returns the literal "null", so two calls made without a
        /// controller compare as the same filter and the second one returns early.
        /// </summary>
        private string GetFilter()
        {
            if (mController != null)
            {
                return mController.GetFilterSignature();
            }
            return "null";
        }
        /// <summary>
        /// private method
        /// Runs inside a thread.
        /// </summary>
        private void doThreadedWorklistRetrieve()
        {
            // This is the thread body. Each UI change goes through wWindow.Invoke, which blocks
            // this thread until the UI thread has run the delegate.
            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve() started for mController = {0}", mController.ToString()));
            
            // track  WL retrieval from db last start time
            Logging.Logger.Log(123792m);
            Form wWindow = RISShellView.getInstance() as Form;
            try
            {
                // The busy flag is set first, but the disposed check below returns before the
                // inner try, whose finally block is the only place that clears it.
                mRetrieveBusy = true;
                //If the worklist is disposed return
                if (ThisIsDisposed())
                {
                    if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve() disposed"));
                    return; 
                }

                #region Retrvieve Status Logic
                Stopwatch retrieveStatusPerformanceLogger = null;
                // The stopwatch exists only under a PatientHistory parent, and each later Stop
                // call is guarded by the same test.
                if (this.Parent is PatientHistory)
                {
                    retrieveStatusPerformanceLogger = new Stopwatch();
                    retrieveStatusPerformanceLogger.Start();
                    Lib.PerformanceLogger.Log("PatientHistory", String.Format("Thread ID:\t{0}\tdoThreadedWorklistRetrieve(1) - Invoking ShowRetrieveStatus started", System.Threading.Thread.CurrentThread.ManagedThreadId));
                    PerformanceLogger.BeginLoggingMainThread(wWindow);
                }
                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve() before invoking ShowRetrieveStatus with (true,null,null)"));
                //Show the fact that the sync retrieve has started
                wWindow.Invoke(new BooleanFunctionWithWorklistDelegate(ShowRetrieveStatus), new object[] { true, null, null });
                if (this.Parent is PatientHistory)
                {
                    retrieveStatusPerformanceLogger.Stop();
                    Lib.PerformanceLogger.Log("PatientHistory", String.Format("Thread ID:\t{0}\tdoThreadedWorklistRetrieve(1) - Invoking ShowRetrieveStatus finished\tTime\t{1}\tms", System.Threading.Thread.CurrentThread.ManagedThreadId, retrieveStatusPerformanceLogger.ElapsedMilliseconds));
                }
                #endregion

                BindingSource wWorkingBindingSource = null;
                try
                {
                    if (mController != null)
                    {
                        //Update the WL Criteria to the right pagg/filter based on the filterCell PatientLastName
                        setPagedWLFilterAndSort();
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), After setPagedWLFilterAndSort"));

                        //extract the columns of the specification that the user has selected to be visible 
                        // and then remove the non-visible ones from the web retrieval.
                        lock (RequestedColumns)
                        {
                            // RequestedColumns is locked while the choice is made. A spec row with
                            // ELIMINATE_INVISIBLE_COLUMNS of "Y" fills the list from that spec's
                            // key. Any other value, or no spec row, leaves the list empty.
                            if (CurrentWorklistSpecRow != null)
                            {
                                switch (CurrentWorklistSpecRow.ELIMINATE_INVISIBLE_COLUMNS)
                                {
                                    case "Y":
                                        SetColumnsToRetrieve(CurrentWorklistSpecRow.WORKLIST_SPEC_KEY);
                                        break;
                                    default:
                                        RequestedColumns.Clear();
                                        break;
                                }
                            }
                            else
                            {
                                RequestedColumns.Clear();
                            }
                        }
                        
                        Stopwatch loadingPerformanceLogger = new Stopwatch();

                        loadingPerformanceLogger.Start();
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), Before mController.Retrieve()"));
                        try
                        {
                            // If Retrieve returns null, the Count access throws, and since that
                            // message does not match, the exception is rethrown and reported by
                            // the outer handler.
                            wWorkingBindingSource = mController.Retrieve();
                            retrieveWLCount = wWorkingBindingSource.Count;
                            // The grid is made visible on the UI thread and only if it is hidden
                            // at that point.
                            if (!ultraGrid1.Visible)
                            {
                                wWindow.Invoke(new MethodInvoker(delegate { makeUltraGrid1Visible(); }));
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is recognised by its message text alone. On a match,
                            // the retrieving panel is hidden and the max-rows notice is shown for
                            // this spec key. wWorkingBindingSource then stays null, so the null
                            // check below ends this path. Any other exception is rethrown.
                            if (ex.Message.Contains("The worklist count exceed the maximum row count."))
                            {
                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("The worklist count exceed the maximum row count. The dynamic WL key {0}. The dynamic WL name {1}.", mController.WLSpecKey.ToString(), mController.TabName));
                                loadingPerformanceLogger.Stop();
                                // Loadables are reloaded on the max-rows path before the
                                // retrieving indicator is hidden and the notice is shown on the UI
                                // thread.
                                ReloadLoadables(this, null);
                                wWindow.Invoke(new MethodInvoker(delegate {
                                    UpdateRetrievingWorklistControls(false);
                                    ShowWLExceedsMaxRows(mController.WLSpecKey);
                                }));

                            }
                            else
                                throw;
                        }

                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), After mController.Retrieve()"));
                        loadingPerformanceLogger.Stop();

                        // If wWorkingBindingSource is null, Retrieve timed out, just quit.
                        if (wWorkingBindingSource == null)
                        {
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), wWorklistBindingSource = null"));
                            Logging.Logger.Log(123792m, "wWorklistBindingSource = null");
                            return;
                        }

                        // Check if the view has changed before locking screen
                        if (mController != null && mController.TabName != "" &&
                          sWLFormController != mController && (sWLFormController!=null && sWLFormController.WLSpecKey != mController.WLSpecKey))
                        {
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), worklist changed"));
                            Logging.Logger.Log(123792m, "worklist changed");
                            return;
                        }

                        // Rows are sorted by SITE_WORKLIST_KEY, so the data must contain that
                        // column, because BindingSource throws on an unknown sort property.
                        wWorkingBindingSource.Sort = "SITE_WORKLIST_KEY";

                        // Check if the view has been disposed before updating display
                        if (ThisIsDisposed())
                        {
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), ThisIsDisposed"));
                            Logging.Logger.Log(123792m, "ThisIsDisposed");
                            return; // not a valid item, have to destroy it.
                        }

                        // Assign the main table to the binding source.
                        int rowCount = getRowCount((DataSet)wWorkingBindingSource.DataSource);
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), RowCount = {0}", rowCount));
                        Logging.Logger.Log(123792m, "RowCount = " + rowCount);
                        // With no rows, the controller supplies a context, which replaces mContext
                        // except in PatientMode. ShowNoRows runs on the UI thread, and then
                        // execution continues into the flag merge and the finished status as
                        // usual.
                        if (rowCount == 0)
                        {
                            RISContext noRowsContext = mController.getContextForNoRows();
                            if (mController != null && mController.NavBarTag != null
                                && mController.NavBarTag == "PatientMode")
                            {
                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), mController.NavBarTag == PatientMode"));
                                Logging.Logger.Log(123792m, "mController.NavBarTag == PatientMode");
                            }
                            else
                            {
                                mContext = noRowsContext;
                            }

                            ReloadLoadables(this, null);
                            wWindow.Invoke(new BooleanFunctionWithWorklistDelegate(ShowNoRows), new object[] { false, null, null });
                        }

                        // Check if the view has been disposed before updating display
                        if (ThisIsDisposed())
                        {
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), ThisIsDisposed"));
                            return; // not a valid item, have to destroy it.
                        }

                        #region MergeFlagsWithData
                        try
                        {
                            // Add any flag columns that resulted from Flag plugin evaluations
                            // NOTE:  This MUST be done in the thread that fetches the data!!
                            string s = Controller.ToString();
                            DataTable dataTable = ((DataSet)wWorkingBindingSource.DataSource).Tables[wWorkingBindingSource.DataMember];
                            // The column count before the flag merge is stored on the table, so
                            // the number of original columns stays recorded after merged flag
                            // columns are appended. For example, 40 is stored when the fetched
                            // table has 40 columns. The key is added the first time and
                            // overwritten after that, because ExtendedProperties.Add throws on an
                            // existing key.
                            if (!dataTable.ExtendedProperties.ContainsKey("BeforeEnhanceTableWithEvaluationsCount"))
                            {
                                dataTable.ExtendedProperties.Add("BeforeEnhanceTableWithEvaluationsCount", dataTable.Columns.Count);
                            }
                            else
                            {
                                dataTable.ExtendedProperties["BeforeEnhanceTableWithEvaluationsCount"] = dataTable.Columns.Count;
                            }

                            // DataTable.Merge with default settings adds columns the target lacks,
                            // and it matches rows by primary key when one is set.
                            dataTable.Merge(FlagCreator.getInstance().EnhanceTableWithEvaluations(s, dataTable));

                            #region Retrvieve Status Logic
                            Stopwatch retrieveStatusPerformanceLogger2 = null;
                            if (this.Parent is PatientHistory)
                            {
                                retrieveStatusPerformanceLogger2 = new Stopwatch();
                                retrieveStatusPerformanceLogger2.Start();
                                Lib.PerformanceLogger.Log("PatientHistory", String.Format("Thread ID:\t{0}\tdoThreadedWorklistRetrieve(2) - Invoking ShowRetrieveStatus started", System.Threading.Thread.CurrentThread.ManagedThreadId));
                            }

                            // Show the fact that the sync retrieve has finished
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), Before calling ShowRetrieveStatus with (false, wWorkingBindingSource,null)"));
                            // The finished status receives the populated binding source. Any
                            // exception in this region, including one from this UI call, is only
                            // logged, and the method goes on to OnRetrieveFinished.
                            wWindow.Invoke(new BooleanFunctionWithWorklistDelegate(ShowRetrieveStatus),
                                new object[] { false, wWorkingBindingSource, null });
                            if (this.Parent is PatientHistory)
                            {
                                retrieveStatusPerformanceLogger2.Stop();
                                Lib.PerformanceLogger.Log("PatientHistory", String.Format("Thread ID:\t{0}\tdoThreadedWorklistRetrieve(2) - Invoking ShowRetrieveStatus started\tTime\t{1}\tms", System.Threading.Thread.CurrentThread.ManagedThreadId, retrieveStatusPerformanceLogger2.ElapsedMilliseconds));
                            }

                            #endregion
                        }
                        catch (Exception dse)
                        {
                            // non priority log
                            if (wlLogger.IsErrorEnabled) wlLogger.Error("BaseWorklistControl.doThreadedWorklistRetrieve() empty catch exception", dse);
                        }

                        #endregion

                        // The control may have been disposed on the UI thread during the Invoke
                        // calls above, so the check is repeated before the event is raised.
                        if (ThisIsDisposed())
                        {
                            return; // not a valid item, have to destroy it.
                        }

                        //UXG-R2015R1 GEN_ERR_LOG - UXG-R2015R2-3.5
                        if (OnRetrieveFinished != null)
                        {
                            // The event is raised on the UI thread only when the control is
                            // neither disposed nor being disposed and still has a parent form.
                            // Otherwise the method returns, and the inner finally block still
                            // runs.
                            if (!this.IsDisposed)
                            {
                                if (this.Disposing || this.ParentForm == null)
                                    return;

                                wWindow.Invoke(OnRetrieveFinished, new object[] { this, null });
                            }
                        }
                    }
                }
                finally
                {
                    // Invoke is synchronous, so by this point every UI call that received the
                    // binding source has returned before it is disposed here.
                    if (wWorkingBindingSource != null)
                    {
                        wWorkingBindingSource.Dispose();
                    }
                    
                    // Add back a flag to those filter cells which changed the tags. 
                    if (mFilterCells != null && mFilterCells.Count > 0)
                    {
                        Console.WriteLine("Flipping filterCell Tags.");
                        foreach (UltraGridFilterCell cell in mFilterCells)
                        {
                            cell.Tag = true;
                        }
                    }

                    //UXG-R2014-4-1 - MSS-1358
                    GlobalEventHandler.getInstance().FireEvent("RefreshWorklistCompleted");

                    mRetrieveBusy = false;
                }
            }
            catch (ThreadAbortException ta)
            {
                // Just catch here to clean the up any calls where this is thrown from the .net code
                if (wlLogger.IsErrorEnabled) wlLogger.Error("BaseWorklistControl.doThreadedWorklistRetrieve() ThreadAbortException: ", ta);
                Logging.Logger.Log(123822m);
            }
            catch (Exception ioe)
            {
                // Any other failure, including a rethrown Retrieve error, is logged here and then,
                // if the control is not disposed, passed to ShowRetrieveStatus as the third
                // argument.
                if (wlLogger.IsErrorEnabled) wlLogger.Error("BaseWorklistControl.doThreadedWorklistRetrieve() Exception", ioe);
                Logging.Logger.Log(123823m, "Error doing WorkListRetieve for " + mController.NavBarTag + ": " + ioe.Message);
                VSDebug.WriteLine("Error doing WorkListRetieve for " + mController.NavBarTag + ": " + ioe.Message);

                #region Retrvieve Status Logic
                // The PatientHistory timing is repeated for the error status. The log text reuses
                // the word "started" for the finish entry.
                Stopwatch retrieveStatusPerformanceLogger3 = null;
                if (this.Parent is PatientHistory)
                {
                    retrieveStatusPerformanceLogger3 = new Stopwatch();
                    retrieveStatusPerformanceLogger3.Start();
                    Lib.PerformanceLogger.Log("PatientHistory", String.Format("Thread ID:\t{0}\tdoThreadedWorklistRetrieve(4) - Invoking ShowRetrieveStatus started", System.Threading.Thread.CurrentThread.ManagedThreadId));
                }
                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("BaseWorklistControl.doThreadedWorklistRetrieve(), Before calling ShowRetrieveStatus with (false, null,e)"));
                if (ThisIsDisposed())
                {
                    return; // not a valid item, have to destroy it.
                }

                wWindow.Invoke(new BooleanFunctionWithWorklistDelegate(ShowRetrieveStatus), new object[] { false, null, ioe });
                if (this.Parent is PatientHistory)
                {
                    retrieveStatusPerformanceLogger3.Stop();
                    Lib.PerformanceLogger.Log("PatientHistory", String.Format("Thread ID:\t{0}\tdoThreadedWorklistRetrieve(4) - Invoking ShowRetrieveStatus started\tTime\t{1}\tms", System.Threading.Thread.CurrentThread.ManagedThreadId, retrieveStatusPerformanceLogger3.ElapsedMilliseconds));
                }
                #endregion
            }
            if (wlLogger.IsDebugEnabled) wlLogger.Debug("BaseWorklistControl.doThreadedWorklistRetrieve() Ended");
        }

        /// <summary>
        /// Builds one string of every non-null value in every table. Each row starts with '\x02'
        /// and each value is followed by '\x01'. Rows are ordered by the first primary-key column,
        /// else SITE_WORKLIST_KEY, else the first column, so each table needs at least one column.
        /// For example, a row holding 5, null and "A" becomes "\x02" + "5\x01A\x01". Null values
        /// leave no separator, so column positions can't be recovered from the text.
        /// </summary>
        private string DataSetToString(DataSet dataSet)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataTable table in dataSet.Tables)
            {
                DataColumn sortCol = table.Columns[0]; //Get the first column my default
                if (table.PrimaryKey.Length != 0) //if the primary key is set use it instead
                {
                    sortCol = table.PrimaryKey[0];
                }
                else if (table.Columns.Contains("SITE_WORKLIST_KEY")) //if the table has this column use it.
                {
                    sortCol = table.Columns["SITE_WORKLIST_KEY"];
                }
                foreach (DataRow row in table.Select("", sortCol.ColumnName))
                {
                    sb.Append('\x02');
                    foreach (DataColumn column in table.Columns)
                    {
                        if (!row.IsNull(column))
                        {
                            sb.Append(row[column].ToString());
                            sb.Append('\x01');
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// This is true while the control is being disposed as well as after disposal. The worker
        /// thread checks it between steps because the UI thread can dispose the control at any
        /// time.
        /// </summary>
        private bool ThisIsDisposed()
        {
            if (this.Disposing || this.IsDisposed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the sum of Rows.Count over all tables, so an empty DataSet or one with only
        /// empty tables gives 0.
        /// </summary>
        private int getRowCount(DataSet dataSet)
        {
            int rowCount = 0;
            foreach (DataTable table in dataSet.Tables)
            {
                rowCount += table.Rows.Count;
            }
            return rowCount;
        }

        #region Worker Methods Launched From doThreadedWorklistRetrieve

        //Below are some support delegates for this thread

        private void SelectRow(UltraGridRow aRow)
        {
            // Unlike the Invoke calls in the retrieve thread, these helpers use BeginInvoke, which
            // queues the call back into the same method on the UI thread and returns without
            // waiting.
            Logging.Logger.Log(100984m);
            if (InvokeRequired)
            {
                BeginInvoke(new UltraGridRowDelegate(SelectRow), aRow);
            }
            else
            {
                aRow.Selected = true;
                ultraGrid1.ActiveRow = aRow;
            }
        }

        private void RefreshGrid()
        {
            Logging.Logger.Log(100981m);
            if (InvokeRequired)
            {
                BeginInvoke(new RefreshGridDelegate(RefreshGrid));
            }
            else
            {
                // Invalidate only marks the grid for repainting, and the paint happens on the UI
                // thread's next message pass.
                ultraGrid1.Invalidate();
            }
        }

        private void LockGridForUpdate()
        {
            Logging.Logger.Log(100973m);
            if (InvokeRequired)
            {
                BeginInvoke(new RefreshGridDelegate(LockGridForUpdate));
            }
            else
            {
                // The dialog is created once and reused. A form shown with ShowDialog is hidden
                // rather than disposed when closed, so it can be shown again.
                if (wForm == null)
                {
                    //If the window has not been created create it..
                    wForm = new Form();
                    wForm.MaximizeBox = false;
                    wForm.MinimizeBox = false;
                    wForm.StartPosition = FormStartPosition.CenterParent;
                    wForm.ShowIcon = false;
                    wForm.ShowInTaskbar = false;
                    wForm.FormBorderStyle = FormBorderStyle.FixedDialog; //Add .ControlBox = false to turn off help and close
                    wForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                }
                // ShowDialog blocks the UI thread in a modal loop until UnlockGridForUpdate closes
                // the form. Queued BeginInvoke calls still run inside that loop.
                wForm.ShowDialog(ultraGrid1);
            }
        }

        private void UnlockGridForUpdate()
        {
            Logging.Logger.Log(101004m);
            if (InvokeRequired)
            {
                BeginInvoke(new RefreshGridDelegate(UnlockGridForUpdate));
            }
            else
            {
                // UnlockGridForUpdate relies on wForm having been created by LockGridForUpdate,
                // otherwise it throws a null reference.
                wForm.Close();
            }
        }

        #endregion
        private void UpdateRetrievingWorklistControls(bool currentlyRetrieving)
        {
            // Starting always sets the status bar text, but the centred panel and its animation
            // appear only when the refresh was not triggered by the automatic timer. Stopping
            // always clears and hides all of them.
            if (currentlyRetrieving)
            {
                RISShellView.getInstance().StatusBarUpdate(GUIIntercept.ApplyTranslation("Retrieving Worklist"), 0, false);
                if (!this.CurrentlyRefreshingWorklistByAutomaticTimer)
                {
                    // UXG-RMAC-006
                    pnlRetrievingWorklist.Location = GetScreenCenterPoint(pnlRetrievingWorklist);
                    pnlRetrievingWorklist.Visible = true;
                    retrievingWorklistCtrl.Start();
                }
            }
            else
            {
                RISShellView.getInstance().StatusBarUpdate(GUIIntercept.ApplyTranslation(string.Empty), 0, false);
                pnlRetrievingWorklist.Visible = false;
                retrievingWorklistCtrl.Stop();
            }
        }
        public DataTable getMainTable()
        {
            // Returns null when there is no binding source, data source or data member. Otherwise
            // the data source must be a DataSet, or the cast throws.
            if (WorklistBindingSource == null || WorklistBindingSource.DataSource == null || WorklistBindingSource.DataMember == null) return null;
            DataSet set = (DataSet)WorklistBindingSource.DataSource;
            DataTable returnTable = set.Tables[WorklistBindingSource.DataMember];
            return returnTable;
        }

        private void ComparePatientKeysAndGetFlagImage(UltraGridRow inRow)
        {
            // Group-by rows carry no flags, so they are only walked recursively down to their leaf
            // rows.
            if (inRow is UltraGridGroupByRow)
            {
                foreach (UltraGridRow r in ((UltraGridGroupByRow)inRow).Rows)
                {
                    ComparePatientKeysAndGetFlagImage(r);
                }
            }
            else
            {
                if (this.Parent is PatientHistory)
                {
                    // Inside patient history, rows whose PATIENT_PERSON_KEY differs from the
                    // current context's patient are shown grey, italic and not bold. Rows of the
                    // current patient are bold with the default colour. Empty or non-numeric cell
                    // text makes the parse throw.
                    if (decimal.Parse(inRow.GetCellText(ultraGrid1.DisplayLayout.Bands[0].Columns["PATIENT_PERSON_KEY"])) != (this.Parent as PatientHistory).ParentRISForm.CurrentContext.PatientPK)
                    {
                        inRow.CellAppearance.FontData.Italic = DefaultableBoolean.True;
                        inRow.CellAppearance.FontData.Bold = DefaultableBoolean.False;
                        inRow.CellAppearance.ForeColor = Color.Gray;
                    }
                    else
                    {
                        inRow.CellAppearance.FontData.Bold = DefaultableBoolean.True;
                        inRow.CellAppearance.ResetForeColor();
                    }
                }
                // get the appropriate flag image for actual rows, group by rows don't have flags.
                FlagCreator.getInstance().getImageToDisplay(inRow, mController.ToString()); // Must be done in the main thread
            }
        }

    }
}
