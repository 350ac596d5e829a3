/*
 * Drives a "next case" button on a context-aware form. A press may first offer a STAT case; if
 * none is taken, it steps the worklist forward until ValidateCase accepts a row, then hands that
 * row to the form or, at the end of the list, closes the form. The constructor attaches hold and
 * enable-check helpers and records the form name in a shared static list. NextEnabled sets the
 * button's enabled state and, on first use, subscribes to the worklist's retrieve events so the
 * button is disabled during a reload. When the form saves asynchronously, the rest of the work
 * runs in a PostAction handler that joins the save thread and then rolls back or finishes the
 * move. Instance fields such as mNextCaseIsValid and mNextLockAquired carry results from the press
 * to that handler, and the static mSTATWarningIgnored flag is shared by every instance.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Threading;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using log4net;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
	/// <summary>
	/// Extends CancelActionHelper; mForm and mControl, used throughout but not declared here, come
	/// from that base and give the owning form and the button control.
	/// </summary>
	internal class NextHelper : CancelActionHelper
	{
        /// <summary>
        /// Debug tracing of each decision in a press; perfLogger below writes one start line and
        /// one end line per action, the end line carrying elapsed ticks.
        /// </summary>
        public static readonly ILog nextHelperLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.NextHelper");
        public static readonly ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");
        /// <summary>
        /// Static, so once a user picks Ignore in the STAT dialog, every NextHelper instance skips
        /// the warning until a later OK resets it.
        /// </summary>
        protected static bool mSTATWarningIgnored = false;
        //this keeps track of the forms the NextHelper is monitoring so we can update their movenext states
        private static List<string> mListOfSubscribingForms = new List<string>();
        /// <summary>
        /// When false, NextEnabled never starts STAT worklist refreshing; only the seven-argument
        /// constructor can set it to false.
        /// </summary>
        protected bool mStatEnabled;
        public static List<string> ListOfSubscribingForms { get { return mListOfSubscribingForms; } }
        /// <summary>
        /// Passed to ValidateCase and MoveNextStat; when true, and the form is editable or semi
        /// view-only, a row counts as valid only if a worklist lock is obtained.
        /// </summary>
        protected bool mRequireLock = false;
        /// <summary>
        /// Action key read from NavItemLauncher at construction, -1 until then; ValidateCase
        /// compares it with the actions allowed for each candidate row's status.
        /// </summary>
        protected decimal mInitialRISActionCalled = -1;
        /// <summary>
        /// Set when the STAT warning path runs, and cleared after a worklist move if the user has
        /// chosen Ignore.
        /// </summary>
        protected bool bReloadWorklist = false;
        /// <summary>
        /// When true, reaching the end of the worklist shows a message before the form is closed.
        /// </summary>
        protected bool bNoFurtherItemsWarning = true;

        /// <summary>
        /// True once the chosen next case, STAT or worklist, passed validation;
        /// NextHelperAsyncSave_PostAction reads it after the save to decide whether to close the
        /// form.
        /// </summary>
        private bool mNextCaseIsValid = false;
        /// <summary>
        /// Whether a lock on the next row was obtained; if the async save then fails, the handler
        /// returns to the previous lock.
        /// </summary>
        private bool mNextLockAquired = false;
        /// <summary>
        /// Guards NextEnabled so the worklist and form events are registered once per instance.
        /// </summary>
        private bool mSubscribedToWorkListRetrieved = false;

        /// <summary>
        /// Removed from the form after an async save; while set, mForm_ControlAdded keeps it in
        /// front of other controls.
        /// </summary>
        private Panel HidePanel = null;

        /// <summary>
        /// Matches the retrieve handlers' signature so they can re-post themselves to the control's
        /// thread through BeginInvoke.
        /// </summary>
        private delegate void EventHandlerDelegate(object sender, EventArgs e);

        /// <summary>
        /// The HoldHelper and CheckEnabler are created without keeping a reference; the
        /// CheckEnabler uses NextEnabled as its enable test. The form name is added only if absent,
        /// so several helpers on the same form leave one entry.
        /// </summary>
        public NextHelper(ActionButton aButton, 
                          bool aPromptForSave,
                          bool aDisableOnRowLock, 
                          bool aRequireLock,
                          bool aPromptForHold,
                          bool aPlaceHoldByDefault)
            : base(aButton, aPromptForSave)
        {
            mRequireLock = aRequireLock;
            new HoldHelper(aButton, aPromptForHold, aPlaceHoldByDefault);
            new CheckEnabler(aButton, new CheckEnabler.CheckFunction(NextEnabled), aDisableOnRowLock);
            //storing the lastaction called so we can use it again later for peek
            mInitialRISActionCalled = NavItemLauncher.Instance.LastRISActionCalled;
            if (!ListOfSubscribingForms.Contains(mForm.Name))
            {
                ListOfSubscribingForms.Add(mForm.Name);
            }
            //if we're going to be calling NextHelper, it will be enabled
            mStatEnabled = true;
        }

        /// <summary>
        /// Chains to the six-argument constructor, which sets mStatEnabled to true, and then
        /// overrides it with the caller's value.
        /// </summary>
        public NextHelper(ActionButton aButton, 
                          bool aPromptForSave,
                          bool aDisableOnRowLock, 
                          bool aRequireLock,
                          bool aPromptForHold,
                          bool aPlaceHoldByDefault,
                          bool aStatEnabled)
            : this(aButton, aPromptForSave, aDisableOnRowLock, aRequireLock, aPromptForHold, aPlaceHoldByDefault)
        {
            mStatEnabled = aStatEnabled;
        }

        /// <summary>
        /// Runs once the button's parent is known; the base handling goes first, then the action
        /// and disposal handlers are registered on mControl.
        /// </summary>
        protected override void Button_OnParentFound(object sender, EventArgs e)
		{
			base.Button_OnParentFound(sender, e);
			
			EventHelper.RegisterEvent(mControl, "OnAction", new EventHandler(mButton_OnAction));
			EventHelper.RegisterEvent(mControl, "Disposed", new EventHandler(aControl_Disposed));
		}

        /// <summary>
        /// Returns false when the form, its worklist form or the worklist control is missing;
        /// otherwise it asks the worklist control whether a next row exists. It may also start STAT
        /// refreshing, and the first call with a worklist subscribes to retrieve start, retrieve
        /// finish and worklist form closing.
        /// </summary>
        public bool NextEnabled()
		{
			bool aNextEnabled = false;
            bool canContinue = (this.mForm != null) && (this.mForm.WorklistForm != null) && (this.mForm.WorklistForm.WorkListControl != null);

            if (canContinue)
            {
                //see if we need to refresh
                if (mStatEnabled && ((SystemConfiguration)GUIConfiguration.getInstance()).STATCaseWarningEnabled && UserPreferenceContainer.getInstance().STATCaseWarningEnabled)
                {
                    this.mForm.StatNextWorklistHelper.StartStatWorklistRefreshing();
                }

                aNextEnabled = mForm.WorklistForm.WorkListControl.isNextAvailable();

                // The flag is set only after all three registrations, so repeated enable checks
                // never add duplicate handlers.
                if (!mSubscribedToWorkListRetrieved)
                {
                    EventHelper.RegisterEvent(mForm.WorklistForm.WorkListControl, "OnRetrieveFinished", new EventHandler(WorkListControl_OnRetrieveFinished));
                    EventHelper.RegisterEvent(mForm.WorklistForm.WorkListControl, "OnRetrieveStarted", new EventHandler(WorkListControl_OnRetrieveStarted));
                    EventHelper.RegisterEvent(mForm.WorklistForm, "FormClosing", new FormClosingEventHandler(WorklistForm_FormClosing));

                    mSubscribedToWorkListRetrieved = true;
                }
            }
            return aNextEnabled;
		}

        /// <summary>
        /// Disables the button while the worklist reloads. Called off the UI thread, it re-posts
        /// itself with BeginInvoke and returns, so the Enabled change always happens on the
        /// control's own thread.
        /// </summary>
        void WorkListControl_OnRetrieveStarted(object sender, EventArgs e)
        {
            if (mControl != null)
            {
                if (mControl.InvokeRequired)
                {
                    mControl.BeginInvoke(new EventHandlerDelegate(WorkListControl_OnRetrieveStarted), new object[] { sender, e });
                }
                else
                {
                    mControl.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Treats the worklist form closing like a finished retrieve, so the button's state is
        /// re-evaluated through NextEnabled.
        /// </summary>
        void WorklistForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.WorkListControl_OnRetrieveFinished(sender, e);
        }

        /// <summary>
        /// Restores the button from NextEnabled once a retrieve ends. Only a worklist control that
        /// is disposed or disposing is ignored; any other sender, such as the closing worklist
        /// form, falls through. Thread marshalling works as in OnRetrieveStarted.
        /// </summary>
        protected void WorkListControl_OnRetrieveFinished(object sender, EventArgs e)
        {
            // if the work list control object is already disposed of, or in the process of being disposed, bail out.
            BaseWorkListControl control = sender as BaseWorkListControl;
            if (control != null)
            {
                if (control.IsDisposed || control.Disposing)
                {
                    return;
                }
            }

            if (mControl != null)
            {
                if (mControl.InvokeRequired)
                {
                    mControl.BeginInvoke(new EventHandlerDelegate(WorkListControl_OnRetrieveFinished), new object[] { sender, e });
                }
                else
                {
                    mControl.Enabled = NextEnabled();
                }
            }
        }


        /// <summary>
        /// Order of a press: show the loading screen, close the form's data, maybe offer a STAT
        /// case, try to move to it, otherwise step the worklist until a row validates, then load
        /// it. The finally block removes the loading screen on every path, including the early
        /// returns.
        /// </summary>
        protected override void mButton_OnAction(object sender, EventArgs e)
		{
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper mButton_OnAction started");
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            Int32 startTicks = Environment.TickCount;

            if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug("NextHelper mButton_OnAction started");
            WebServiceActionButton abutton = sender as WebServiceActionButton;
            // A WebServiceActionButton whose action was aborted without success ends the press
            // here, before the loading screen is shown or any timing is logged.
            if (abutton != null)
            {
                if (abutton.mAbortAction)
                {
                    if (!abutton.ActionSucceeded)
                        return;
                }
            }
            if (this != null && mControl != null && perfLogger.IsInfoEnabled)
            {
                perfLogger.Info(String.Format("NextHelper OnAction started for {0},0", mControl.Name));
            }
			
            try
            {
                // Read first so that both the end-of-list branch and the final step register the
                // PostAction handler that matches the save mode.
                bool asyncSave = ((ActionButton)mControl).AsyncSave;

                //Hide this Window with the message "Loading..."
                GuiHelper.HideWithLoadingScreen(mControl.ParentContextForm);

                //close all data adapters
                mForm.CloseData();

                bool siteStatCaseWarningEnabled = ((SystemConfiguration)GUIConfiguration.getInstance()).STATCaseWarningEnabled;
                bool userStatCaseWarningEnabled = UserPreferenceContainer.getInstance().STATCaseWarningEnabled;
                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("siteStatCaseWarningEnabled = {0}", siteStatCaseWarningEnabled));
                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("userStatCaseWarningEnabled = {0}", userStatCaseWarningEnabled));

                // Example: site on and user on gives true; either one off gives false, and the
                // STAT dialog is skipped entirely.
                bool showWarning = false;
                if (siteStatCaseWarningEnabled && userStatCaseWarningEnabled)
                    showWarning = true;

                bool userAutoOpenSTATCase = UserPreferenceContainer.getInstance().AutoOpenSTATCase;
                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("showWarning = {0}", showWarning));
                if (nextHelperLogger.IsDebugEnabled)
                    nextHelperLogger.Debug(string.Format("userAutoOpenSTATCase = {0}", userAutoOpenSTATCase));

                // Becomes true only if at least one STAT case exists and the user picks OK or has
                // auto-open turned on.
                bool goToStatCase = false;
                // Skipped after an earlier Ignore in any helper, since mSTATWarningIgnored is
                // static.
                if (
                    !mSTATWarningIgnored
                    && (mForm.WorklistForm != null)
                    && showWarning
                    )
                {
                    StatCaseWarning statWarning = new StatCaseWarning();
                    statWarning.Text = GUIIntercept.ApplyTranslation("Stat Case");

                    bReloadWorklist = true;

                    //cycle through Stat Cases, setting the current context as when we found each case
                    if (mForm.StatNextWorklistHelper.STATCasesUltraGrid != null)
                    {
                        // The grid object is locked here while it is rebound and counted, and
                        // locked again around MoveNextStat below.
                        lock (mForm.StatNextWorklistHelper.STATCasesUltraGrid)
                        {
                            mForm.StatNextWorklistHelper.BindStatGridAndApplyFilters();

                            // With no STAT cases neither the dialog nor auto-open applies, and
                            // goToStatCase stays false.
                            if (mForm.StatNextWorklistHelper.STATCasesCount > 0)
                            {
                                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("mForm.StatNextWorklistHelper.STATCasesCount = {0}", mForm.StatNextWorklistHelper.STATCasesCount));
                                DialogResult dr;
                                // Auto-open skips the dialog and takes the same path as choosing
                                // OK.
                                if (userAutoOpenSTATCase)
                                {
                                    dr = DialogResult.OK;
                                }
                                else
                                {

                                    // Picks singular or plural text; with 3 cases, the second
                                    // format fills {0} with the worklist tab name and {1} with 3.
                                    string message = mForm.StatNextWorklistHelper.STATCasesCount == 1 ? string.Format(GUIIntercept.ApplyTranslation("There is a STAT case available in {0}. Would you like to review the STAT case now?"), mForm.WorklistForm.WorkListControl.Controller.TabName)
                                                        : string.Format(GUIIntercept.ApplyTranslation("There are {1} STAT cases available in {0}. Would you like to review a STAT case now?"), mForm.WorklistForm.WorkListControl.Controller.TabName, mForm.StatNextWorklistHelper.STATCasesCount);

                                    statWarning.SetMessage(message);
                                    dr = statWarning.ShowDialog(RISShellView.getInstance());
                                }
                                // OK accepts the STAT case and clears the ignore flag; Ignore sets
                                // the flag so later presses skip the warning. Any other result
                                // leaves both unchanged, and the plain worklist move follows.
                                switch (dr)
                                {
                                    case DialogResult.OK:
                                        goToStatCase = true;
                                        mSTATWarningIgnored = false;
                                        break;
                                    case DialogResult.Ignore:
                                        mSTATWarningIgnored = true;
                                        break;
                                }

                                statWarning.Dispose();
                            }
                        }
                    }
                }

                //reset the valid case flag
                mNextLockAquired = false;
                bool movedToStat = false;
                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("goToStatCase = {0}", goToStatCase));
                if (goToStatCase)
                {
                    lock (mForm.StatNextWorklistHelper.STATCasesUltraGrid)
                    {
                        DateTime dt1 = DateTime.Now;
                        // The out parameter reports whether a lock on the STAT row was taken;
                        // timings are logged only when the move succeeded.
                        movedToStat = mForm.StatNextWorklistHelper.MoveNextStat(mRequireLock, mInitialRISActionCalled, out mNextLockAquired);
                        if (movedToStat)
                        {
                            DateTime dt2 = DateTime.Now;
                            LogPerformanceTimings(dt1, dt2);
                        }
                    }
                }

                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("movedToStat = {0}", movedToStat));
                // A successful STAT move counts as a valid next case; otherwise the worklist loop
                // below decides.
                mNextCaseIsValid = movedToStat;

                //if we can't load the stat
                if (!movedToStat)
                {
                    //let the user know why it's going to the other case
                    if (goToStatCase)
                        MessageBoxCS.Show("All STAT cases are locked by other users, advancing to next case in worklist.",
                                                    "Stat Case",
                                                    System.Windows.Forms.MessageBoxButtons.OK,
                                                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                    // Without a worklist form nothing is loaded, and only the async PostAction
                    // registration at the end applies.
                    if (mForm.WorklistForm != null)
                    {
                        List<RISContext> newContexts;
                        // Steps forward until ValidateCase accepts a row; each rejected row is
                        // passed over. When moveNext fails, the end of the list is reached: a
                        // PostAction handler is registered to show the message and close the form,
                        // and the method returns.
                        do
                        {
                            if (mForm.WorklistForm.WorkListControl.moveNext())
                            {
                                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug("mButton_OnAction mForm.WorklistForm.WorkListControl.moveNext()");
                                // True when the shell already has a tab with this form's name;
                                // ValidateCase rejects every row while this is true.
                                bool tabExists = (RISShellView.getInstance().tabExists(mControl.ParentContextForm.RISName) != null);
                                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("mButton_OnAction no stat case - going to validateCase with SITE_WL_KEY = {0}", mForm.WorklistForm.WorkListControl.CurrentContext.SiteWorklistKey));
                                mNextCaseIsValid = ValidateCase(mForm.WorklistForm.WorkListControl.CurrentContext, mInitialRISActionCalled, mRequireLock, tabExists, mForm, out mNextLockAquired);
                                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("mButton_OnAction mNextCaseIsValid = {0}, mNextLockAquired = {1}, SITE_WL_KEY = {2}", mNextCaseIsValid, mNextLockAquired, mForm.WorklistForm.WorkListControl.CurrentContext.SiteWorklistKey));
                            }
                            else
                            {
                                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug("mButton_OnAction mForm.WorklistForm.WorkListControl.moveNext() else");
                                Logger.Log(101103m, "NextHelper OnAction - end of WL is reached");
                                // Same choice as the final step: the async variant first waits for
                                // the save thread before the end-of-list close.
                                if (asyncSave)
                                {
                                    EventHelper.RegisterEvent(mControl, "PostAction", new EventHandler(NextHelperAsyncSave_PostAction));
                                }
                                else
                                {
                                    EventHelper.RegisterEvent(mControl, "PostAction", new EventHandler(NextHelper_PostAction));
                                }
                                return;
                            }
                        } while (!mNextCaseIsValid);

                        // After an Ignore the reload flag is dropped, even though the STAT warning
                        // path set it.
                        if (bReloadWorklist && showWarning)
                        {
                            if (mSTATWarningIgnored)
                            {
                                bReloadWorklist = false;
                            }
                        }
                        // The form's data-window controls are cleared before the single new
                        // context is built and assigned.
                        mForm.ClearDWControls();
                        newContexts = new List<RISContext>();

                        if (nextHelperLogger.IsDebugEnabled)
                        {
                            nextHelperLogger.DebugFormat("Adding to form context from worklistControl context, WL context is SITE_WL_KEY = {0}", mForm.WorklistForm.WorkListControl.CurrentContext.SiteWorklistKey);
                        }

                        newContexts.Add(mForm.WorklistForm.WorkListControl.CurrentContext);

                        //handle ProtocolTogether differently here b/c the new form isn't going to open until
                        //we call CloseData, so call CurrentContexts and let ProtocolTogether handle creating the new form
                        if (mForm is ContextAwareProtocolTogether)
                        {
                            // The form is closed without keeping its data lock, the shell receives
                            // the new contexts, and a shell action then opens the ProtocolTogether
                            // form again.
                            mForm.IgnoreDataLockOnFormClose = true;
                            mForm.Close();
                            RISShellView.getInstance().CurrentContexts = newContexts;

                            // The action key depends on whether the form is semi view-only. If no
                            // GUI_ACTION row matches the key, an error is logged, the user is
                            // told, and the move stops with the form already closed.
                            decimal protocolingTogetherActionKey = -1;
                            if (((ContextAwareProtocolTogether)mForm).SemiViewOnly)
                                protocolingTogetherActionKey = ((SystemConfiguration)GUIConfiguration.getInstance()).ProtocolingTogetherReadOnlyModeKey;
                            else
                                protocolingTogetherActionKey = ((SystemConfiguration)GUIConfiguration.getInstance()).ProtocolingTogetherActionKey;
                            GuiScreenDetail guiScreenDetail = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable("GuiScreenDetail");
                            GuiScreenDetail.GUI_ACTIONRow guiActionDetail = guiScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(protocolingTogetherActionKey);
                            if (guiActionDetail == null)
                            {
                                if (nextHelperLogger.IsErrorEnabled) nextHelperLogger.Error(string.Format("Trying to move next on ProtocolTogether form. The given protocolTogetheActionKey = {0} doesn't exist in the GUI_ACTION table.", protocolingTogetherActionKey));
                                MessageBoxCS.Show("There is a problem with the Next button configuration. Please contact your system administrator.");
                                return;
                            }

                            // Recorded before launching, so a NextHelper built for the reopened
                            // form reads this key in its constructor as its initial action.
                            NavItemLauncher.Instance.LastRISActionCalled = protocolingTogetherActionKey;
                            string nextPTactionString = string.Empty;
                            nextPTactionString = string.Format("Action={0};{1};", guiActionDetail.SHELL_ACTION, (!guiActionDetail.IsACTION_PARAMSNull() ? guiActionDetail.ACTION_PARAMS : null), (!guiActionDetail.IsACTION_PARAMS_OVERRIDENull() ? guiActionDetail.ACTION_PARAMS_OVERRIDE : null), guiActionDetail.SYSTEM);
                            RISShell.ShellActions.ShellActionFactory.getAction(nextPTactionString).DoAction();

                        }
                        else
                        {
                            // Debug logging only; writes the count and each context's worklist
                            // key.
                            if (newContexts != null)
                            {
                                if (nextHelperLogger.IsDebugEnabled)
                                {
                                    nextHelperLogger.DebugFormat("Setting form contexts, contexts list has {0} items:", newContexts.Count);
                                }
                                foreach (RISContext context in newContexts)
                                {
                                    if (nextHelperLogger.IsDebugEnabled)
                                    {
                                        nextHelperLogger.DebugFormat("context list item, SITE_WL_KEY = {0}", context.SiteWorklistKey);
                                    }
                                }
                            }

                            DateTime dt1 = DateTime.Now;
                            // The time taken by assigning the contexts is logged as a Load Next
                            // timing.
                            mForm.CurrentContexts = newContexts;
                            DateTime dt2 = DateTime.Now;
                            LogPerformanceTimings(dt1, dt2);

                        }

                    }
                }
                // In async mode the follow-up always runs through NextHelperAsyncSave_PostAction,
                // after a successful move as well.
                if (asyncSave)
                {
                    EventHelper.RegisterEvent(mControl, "PostAction", new EventHandler(NextHelperAsyncSave_PostAction));
                }
            }
            finally
            {
                // Enable this control.
                GuiHelper.RemoveLoadingScreen(mControl.ParentContextForm);

                // Two timers are kept: the tick difference goes into perfLogger's end line, and
                // the stopwatch value goes into the PerformanceLogger line.
                Int32 endTicks = Environment.TickCount;
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper mButton_OnAction finished and took: " + stopWatch.ElapsedMilliseconds);
                stopWatch.Stop();
                stopWatch = null;
                if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug("NextHelper mButton_OnAction finished");
                if (this != null && mControl != null && perfLogger.IsInfoEnabled)
                    perfLogger.Info(String.Format("NextHelper OnAction ended for {0},{1}", mControl.Name, endTicks - startTicks));
            }
            
        }

        /// <summary>
        /// Logs a Load Next timing for the form. A negative worklist key is reported as -1; without
        /// a form the name is empty and the key is -1.
        /// </summary>
        private void LogPerformanceTimings(DateTime startDt, DateTime endDt)
        {
            string risName = string.Empty;
            long wlKey = -1;
            ContextAwareForm form = mForm;
            if (form != null)
            {
                risName = form.RISName;
                wlKey = (form.CurrentContext.SiteWorklistKey < 0) ? -1 : (long)form.CurrentContext.SiteWorklistKey;
            }
            RISPerformanceLogManager.Log("Load Next", risName, wlKey, startDt, endDt);
        }

        // ValidateCase
        // This function is shared by NextHelper and Stat Next Worklist Helper.
        internal static bool ValidateCase(RISContext context, decimal mInitialRISActionCalled, bool mRequireLock, bool tabExists, ContextAwareForm form, out bool wNextLockAquired)
        {
            // Shared with the STAT next helper. Returns whether a worklist row can be the next
            // case, and reports through the out parameter whether a lock on it was obtained.
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper ValidateCase started");
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            bool results = false;

            try
            {
                // isValidCase starts true, and only the reporting-system check can clear it;
                // beyond that, validity comes from either a confirmed status on the no-lock path
                // or an obtained lock.
                bool isValidCase = true;
                bool wStatusIsValid = false;
                wNextLockAquired = false;
                decimal wStatus = context.StatusKey;
                decimal wRProcedureKey = context.RequestedProcID;
                decimal wProcedureKey = context.SPSID;
                // Actions that the row's status and procedures allow; the row is checked if the
                // initial action is among them or that action is not status-dependent.
                List<decimal> validPeekActions = GUIStatusTransitionManager.Instance.GetAllowedActions(wStatus, wRProcedureKey, wProcedureKey);

                // determine if next helper is even relevant
                bool statusRequiresNoMoveNext = GUIStatusTransitionManager.Instance.IsStatusDependant(mInitialRISActionCalled);

                // Example: with no tab open and an initial action that is absent from the allowed
                // list and not status-dependent, the row is checked. With a tab open, the block is
                // skipped, no lock is taken, and the result is false.
                if (!tabExists && (validPeekActions.Contains(mInitialRISActionCalled) || !statusRequiresNoMoveNext))
                {
                    //Check if ReportingSystem is matching
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).UseExternalReporting == "P")
                    {
                        isValidCase = validateReportingSystem(form, context);
                    }

                    if (isValidCase)
                    {
                        bool peekValid = false;
                        // peekValid stays false without a form.
                        if (form != null)
                        {
                            peekValid = form.ValidatePeek(form.WorklistForm.WorkListControl.CurrentContext.SiteWorklistKey);
                        }
                        if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("mButton_OnAction ValidateCase peekValid = {0}", peekValid));
                        // Editable or semi view-only forms that require a lock try to lock the
                        // row, and the result becomes wNextLockAquired. All other forms confirm
                        // the row's status against the data store instead, with no lock.
                        if ((!form.ViewOnly || form.SemiViewOnly) && mRequireLock)
                        {
                            //Check current valid case
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper ValidateCase LockWLData started");
                            Stopwatch stopWatchWLData = new Stopwatch();
                            stopWatchWLData.Start();
                            if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("mButton_OnAction ValidateCase before LockWLData. SITE_WL_KEY = {0}", context.SiteWorklistKey));
                            LockResult wLockResult = form.mGuiLockManager.LockWLData(context.SiteWorklistKey, wStatus);
                            if (nextHelperLogger.IsDebugEnabled) nextHelperLogger.Debug(string.Format("mButton_OnAction ValidateCase after LockWLData. SITE_WL_KEY = {0}, wLockResult.WasLockObtained = {1}", context.SiteWorklistKey, wLockResult.WasLockObtained));
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper ValidateCase LockWLData finished and took: " + stopWatchWLData.ElapsedMilliseconds);
                            stopWatchWLData.Stop();
                            stopWatchWLData = null;
                            wNextLockAquired = wLockResult.WasLockObtained;
                            if (peekValid)
                                form.SetPeekValidateWithLock();
                        }
                        else
                        {
                            wStatusIsValid = ((ServiceWse)RISDataStore.getInstance()).confirmWLItemInStatus(context.SiteWorklistKey, wStatus);
                            if (peekValid)
                            {
                                form.SetPeekValidateWithLock();
                                form.SetReadOnlyOrNoLockRequired();
                            }
                        }
                    }
                }

                // Example: on the lock path an obtained lock gives true and a refused lock gives
                // false, since wStatusIsValid stays false there; on the no-lock path the result is
                // true only if the status was confirmed.
                results = (isValidCase && (((!tabExists && wStatusIsValid) || wNextLockAquired)));
                return results;
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper ValidateCase finished and took: " + stopWatch.ElapsedMilliseconds);
                stopWatch.Stop();
                stopWatch = null;
            }
        }

        /// <summary>
        /// Returns true when the row has no AVAILABLE_FOR_REP_SYSTEM column, or when the form
        /// matches none of the cases. With side-by-side reporting the helper decides; otherwise
        /// ContextAwareExternalReportingForm rejects rows marked "R", and ContextAwareDiagnose,
        /// ContextAwareCreateEditReport and ContextAwarePresentation reject rows marked "V".
        /// </summary>
        private static bool validateReportingSystem(ContextAwareForm aCAF, RISContext context)
        {
            //AVAILABLE_FOR_REP_SYSTEM
            if (context.WorklistRow.Table.Columns.Contains("AVAILABLE_FOR_REP_SYSTEM"))
            {
                if (ReportingModeHelper.IsSideBySideReportingAvailableForUser())
                {
                    return RisPacsSideBySideHelper.GetInstance().IsReortingSystemValid(aCAF.Name, context, false, "NextHelper");
                }
                else if (aCAF is ContextAwareExternalReportingForm)
                {
                    return (context.WorklistRow["AVAILABLE_FOR_REP_SYSTEM"].ToString() != "R");
                }
                else if (aCAF is ContextAwareDiagnose || aCAF is ContextAwareCreateEditReport || aCAF is ContextAwarePresentation)
                {
                    return (context.WorklistRow["AVAILABLE_FOR_REP_SYSTEM"].ToString() != "V");
                }
            }

            return true;
        }
        /// <summary>
        /// Brings HidePanel back to the front whenever a control is added, so later controls do not
        /// cover it; it is unsubscribed in the async PostAction's finally block.
        /// </summary>
        void mForm_ControlAdded(object sender, ControlEventArgs e)
        {
            if (HidePanel != null)
            {
                HidePanel.BringToFront();
            }
        }


        /// <summary>
        /// Unregisters itself first so it runs once per press. If the form has an async save
        /// thread, it waits for it to finish. A failed save restores the previous row and context,
        /// releases any lock on the next row and shows the error. A successful save raises the
        /// committed event, then closes the form if the load was aborted or no valid next case was
        /// found.
        /// </summary>
        protected void NextHelperAsyncSave_PostAction(object sender, EventArgs e)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper NextHelperAsyncSave_PostAction started");
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                EventHelper.UnRegisterEvent(mControl, "PostAction", new EventHandler(NextHelperAsyncSave_PostAction));
                // Without an async thread, only the cleanup in finally runs.
                if (mForm.AsyncThread != null)
                {
                    //wait for the previous save to complete.
                    PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper NextHelperAsyncSave_PostAction join started");
                    Stopwatch stopWatchJoin = new Stopwatch();
                    stopWatchJoin.Start();
                    // Blocks the calling thread until the previous save finishes; AsyncThread is
                    // cleared afterwards.
                    mForm.AsyncThread.Join();
                    PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper NextHelperAsyncSave_PostAction join finished and took: " + stopWatchJoin.ElapsedMilliseconds);
                    stopWatchJoin.Stop();
                    stopWatchJoin = null;
                    mForm.AsyncThread = null;
                    // A non-null result together with a saved context is treated as a failed save.
                    if ((mForm.AsyncThreadResult != null) && (mForm.AsyncThreadContext != null))
                    {
                        //async save failed, reload the original row
                        Logger.Log(101103m, "NextHelper AsyncSavePostAction - async save failed.");

                        // Fix the selected row and Current context.
                        mForm.WorklistForm.WorkListControl.ultraGrid1.Selected.Rows.Clear();

                        // Selects and activates every grid row whose SITE_WORKLIST_KEY equals the
                        // failed save's key; the cast expects that column to hold decimals.
                        foreach (UltraGridRow worklistGridRow in mForm.WorklistForm.WorkListControl.ultraGrid1.Rows)
                        {
                            DataRowView aWorklistRowView = (DataRowView)worklistGridRow.ListObject;
                            if (((decimal)aWorklistRowView.Row["SITE_WORKLIST_KEY"]) == mForm.AsyncThreadContext.SiteWorklistKey)
                            {
                                worklistGridRow.Selected = true;
                                worklistGridRow.Activate();
                            }
                        }


                        ContextAwareRecoverableForm recoverableForm = null;
                        if (mForm is ContextAwareRecoverableForm)
                        {
                            recoverableForm = mForm as ContextAwareRecoverableForm;
                            // Set on recoverable forms before the context is switched back to the
                            // failed row.
                            recoverableForm.BypassRecovery = true;
                        }

                        if (mNextLockAquired)
                        {
                            //release the seconary lock now that the save failed
                            Logger.Log(101103m, "NextHelper AsyncSavePostAction - releasing lock of the next study.");
                            // Only a lock actually taken on the next row is released, by returning
                            // to the lock held before the move.
                            mForm.mGuiLockManager.ReturnToPreviousLock();
                        }

                        // AbortLoad is cleared and the context is set back to the failed row
                        // before the failure event fires.
                        mForm.AbortLoad = false;
                        mForm.CurrentContext = mForm.AsyncThreadContext;
                        if (HidePanel != null)
                        {
                            mForm.Controls.Remove(HidePanel);
                            HidePanel = null;
                        }
                        mForm.FireDataCommitFailed("Async", mForm.AsyncThreadContext);

                        ValidationRulesHandle.ValidationRulesHandler handler = new ValidationRulesHandle.ValidationRulesHandler();
                        // A validation-rule failure re-enables the save buttons on recoverable
                        // forms and shows the rule message; any other exception is shown as is.
                        ValidationRulesHandle.ValidationRuleHandlerResponse response = handler.HandleValidationRulesException(mForm.AsyncThreadResult, false);
                        if(response.HadValidationRule)
                        {
                            if(recoverableForm != null)
                                recoverableForm.EnableSaveButtons(true);

                            handler.ShowValidationRulesMessage(response.MesasageBoxRepose);
                        }
                        else
                        {
                            MessageBoxCS.ShowException(mForm.AsyncThreadResult);
                        }
                        
                    }
                    else
                    {
                        mForm.FireDataCommited("Async", mForm.AsyncThreadContext);

                        // AbortLoad true means the form was closed while the next row loaded
                        // during the save; its controls are released and the form is closed.
                        if (mForm.AbortLoad == true)
                        {
                            //User closed window while the next patient was loading, but async save was ongoing.
                            //release the lock and close the window
                            Logger.Log(101103m, "NextHelper AsyncSavePostAction - loading of the next study was aborted.");
                            mForm.ReleaseControls();
                            mForm.Close();
                        }
                        else
                        {
                            // False here means no valid next case was found during the press, so
                            // the end-of-list message and close run now that the save is done.
                            if (mNextCaseIsValid == false)
                            {
                                PerformLastRowInWLAction();
                            }
                        }
                    }
                    // Cleared so a later press does not mistake the old context for a new failed
                    // save.
                    mForm.AsyncThreadContext = null;
                }
            }
            finally
            {
                // Runs whether or not a thread existed: detaches the ControlAdded handler and
                // removes HidePanel if it is still set.
                mForm.ControlAdded -= new ControlEventHandler(mForm_ControlAdded);

                if (HidePanel != null)
                {
                    mForm.Controls.Remove(HidePanel);
                    HidePanel = null;
                }

                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " NextHelper NextHelperAsyncSave_PostAction finished and took: " + stopWatch.ElapsedMilliseconds);
                stopWatch.Stop(); 
                stopWatch = null;
            }
        }

        /// <summary>
        /// End-of-list path for synchronous saves: unregisters itself so it runs once, then shows
        /// the message and closes the form.
        /// </summary>
        protected void NextHelper_PostAction(object sender, EventArgs e)
        {
            EventHelper.UnRegisterEvent(mControl, "PostAction", new EventHandler(NextHelper_PostAction));
            PerformLastRowInWLAction();
        }

        /// <summary>
        /// Shows the no-further-items message when bNoFurtherItemsWarning is set, then releases the
        /// parent form's controls and closes it.
        /// </summary>
        private void PerformLastRowInWLAction()
        {
            if (bNoFurtherItemsWarning)
            {
                MessageBoxCS.Show("There are no further items on the worklist available to you at this time");
            }
            mControl.ParentContextForm.ReleaseControls();
            mControl.ParentContextForm.Close();
        }


        /// <summary>
        /// When the button is disposed, STAT refreshing stops and every event registered for this
        /// helper through EventHelper is removed.
        /// </summary>
        private void aControl_Disposed(object sender, EventArgs e)
        {
            this.mForm.StatNextWorklistHelper.StopStatWorklistRefreshing();
            ActionButton aButton = (ActionButton)sender;
            EventHelper.UnRegisterAllEvents(this);
        }
	}

}
