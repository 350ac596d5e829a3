/*
 * Shows an order's justification data in a data window and lets the user set its justification
 * status with Justify, On Hold, Reject and Require buttons, each paired with an icon-sized "Next"
 * twin. The constructor attaches helper objects to the buttons: row locking for the single-step
 * buttons, navigation and worklist refresh for the Next buttons, and close-after-action for the
 * single-step buttons. Every status button's PreAction reads a status key from system
 * configuration and passes it to getJustificationReason, which may show a reason dialog, appends a
 * history row to CurrentContext.DSC and refreshes one field; cancelling the dialog aborts the
 * button. Reject also saves through the orderJustificationRejected web method in its own OnAction
 * handler after running rule sets. When data arrives, the form closes if performed procedure data
 * exists, and otherwise joins locks on the order's other worklist rows.
 */
namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    using System;
    using System.Windows.Forms;

    using Base.ButtonHelpers;
    using WorkItems;
    using WorkItems.ButtonHelpers;

    using Velneto.LandeTor.DataWindow.DataWindowBase;
    using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.UI.Main_Components.RISShell;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.RISShortcuts;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.UI.Views;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.Datastore.WebReference;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;
    using Velneto.LandeTor.UI.Main_Components.DataLocking;
    using System.Drawing;
    using Velneto.LandeTor.Datastore.DSDetails;
    using Velneto.LandeTor.Configuration;

    public partial class ContextAwareJustification : ContextAwareForm
    {
        #region Controls


        /// <summary>
        /// Gets the data window container.
        /// </summary>
        /// <value>The data window container.</value>
        public DWContainer dwContainer
        {
            // Runs the ControlHelper.FindDWC lookup again on every read instead of caching it;
            // LoadDataToDWC uses the same lookup.
            get { return ControlHelper.FindDWC(this.dataWindowContainer1); }
        }

        /// <summary>
        /// Exposes the same mPatientHistoryControl that BuildShortcutsDictionary maps the four
        /// patient history shortcuts to.
        /// </summary>
        public Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory PatientHistoryControl
        {
            get { return mPatientHistoryControl; }
        }
        #endregion Controls
        /// <summary>
        /// Used as mLayoutName in the constructor, and equal to the designer's DataWindowName and
        /// the NavBarTag set there.
        /// </summary>
        public static readonly string FactoryIdentifier = "Justification";
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextAwareJustification"/> class.
        /// </summary>
        public ContextAwareJustification()
        {
            // Start and finish are logged with the time of day, so the gap between the two entries
            // is the construction time.
            Logger.Log(100586m, "Loading Started:" + DateTime.Now.TimeOfDay);
            // Must run before the lines below, because every button they wire up is created here;
            // before this call those fields are null.
            InitializeComponent();

            this.NavBarTag = "Justification";
            this.mLayoutName = FactoryIdentifier;
            // Both reject buttons share one OnAction handler, which does the save itself; in the
            // designer both have an empty WebServiceMethod, unlike the other action buttons.
            this.btnReject.OnAction += new EventHandler(btnReject_OnAction);
            this.btnRejectNext.OnAction += new EventHandler(btnReject_OnAction);

            // Row locking is attached to the single-step action buttons and to Save only, not to
            // the Next, Previous or Close buttons. None of these helper instances is stored in a
            // field.
            new RowLockHelper(this.btnOnHold);
            new RowLockHelper(this.btnJustify);
            new RowLockHelper(this.btnReject);
            new RowLockHelper(this.ok1);
            new RowLockHelper(this.btnRequireJustification);

            // All four status Next buttons get the flag pattern (false, true, true, false, false),
            // while plain btnNext and btnPrevious get (true, false, true, false, false).
            new NextHelper(this.btnOnHoldNext, false, true, true, false, false);
            new NextHelper(this.btnJustifyNext, false, true, true, false, false);
            new NextHelper(this.btnRejectNext, false, true, true, false, false);
            new NextHelper(this.btnNext, true, false, true, false, false);
            new NextHelper(this.btnRequireJustificationNext, false, true, true, false, false);
            new PreviousHelper(this.btnPrevious, true, false, true, false, false);

            // Only the four status Next buttons refresh the worklist through a helper. The
            // matching single-step buttons get CloseOnAction below, so the form closes after their
            // action.
            new WorklistResfreshHelper(this.btnOnHoldNext);
            new WorklistResfreshHelper(this.btnJustifyNext);
            new WorklistResfreshHelper(this.btnRejectNext);
            new WorklistResfreshHelper(this.btnRequireJustificationNext);
            new CloseOnAction(this.btnOnHold);
            new CloseOnAction(this.btnJustify);
            new CloseOnAction(this.btnReject);
            new CloseOnAction(this.btnRequireJustification);

            // OnReady handles the auto-popup request, and Load handles the right-to-left images,
            // tooltips and shortcuts.
            this.OnReady += new System.EventHandler(this.ContextAwareJustification_OnReady);
            this.Load += new EventHandler(ContextAwareJustification_Load);


            Logger.Log(100586m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        private void ContextAwareJustification_OnReady(object sender, EventArgs e)
        {
            // All three checks must pass: the key is present, its value equals "true" ignoring
            // case (so "True" passes), and the user preference is on. Otherwise nothing happens.
            if (this.RisActionParams.ContainsKey("AutoPopupOrderScanRequisition"))
            {
                if (RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == "true")
                {
                    // Check to make sure setting is enabled
                    if (UserPreferenceContainer.getInstance().AutoPopupScannedOrderJustificationNProtocoling)
                    {
                        this.AutoPopupScannedOrder();
                    }
                }
            }
        }


        /// <summary>
        /// Keeps the pane's width and sets its height to the flow panel height minus 4; with the
        /// designer height of 31 that is 27. Controls.Add then moves flowLayoutPanel1 out of the
        /// form and into pnlBottomButtons.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size.Width,
flowLayoutPanel1.Height - 4);
            this.pnlBottomButtons.Controls.Add(this.flowLayoutPanel1);
        }

        void ContextAwareJustification_Load(object sender, EventArgs e)
        {
            // In right-to-left mode each arrow image is mirrored. RotateFlip changes the Image
            // object in place, so running this a second time on the same images would flip them
            // back.
            if (UserPreferenceContainer.getInstance().RightToLeftSetting == true)
            {
                this.btnPrevious.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.btnOnHoldNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.btnJustifyNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.btnRejectNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.btnNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.btnRequireJustificationNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }

            // set active control to null so we do not enter edit mode until user is done scanning.
            this.ActiveControl = null;

            // Both steps run on Load, after the designer controls and the base form exist.
            GenerateToolTips();
            BuildShortcutsDictionary();
        }

        private void BuildShortcutsDictionary()
        {
            // patientHistoryControl
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistoryForward] = mPatientHistoryControl;
            // Each entry uses the indexer, which overwrites any existing value for the key, so
            // rebuilding the dictionary replaces the mappings instead of adding duplicates.
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistoryLast30Plus] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistoryLast30] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistoryBack] = mPatientHistoryControl;

            // ultraDockManager1 
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.FullWindow] = this.ultraDockManager1;

            // dataWindowContainer1
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.EditIndex] = dataWindowContainer1;
            // EditIndex and Edit both target the data window container that holds the
            // "Justification" data window.
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Edit] = this.dataWindowContainer1;

            // buttons
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonPrevious] = this.btnPrevious;
            // Each button shortcut maps straight to its button, including the Next twins and Save
            // (ok1) and Close (cancel1).
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonNext] = this.btnNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonRequireJustification] = this.btnRequireJustification;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonRequireJustificationNext] = this.btnRequireJustificationNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonHold] = this.btnOnHold;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonHoldNext] = this.btnOnHoldNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonJustify] = this.btnJustify;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonJustifyNext] = this.btnJustifyNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonReject] = this.btnReject;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonRejectNext] = this.btnRejectNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonCancel] = this.cancel1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ButtonSave] = this.ok1;
        }

        /// <summary>
        /// Generates the tool tips using the lnked resource ToolTip from each control object
        /// </summary>
        private void GenerateToolTips()
        {
            // Tooltips come from resource keys and are set only on the four 24-pixel image
            // buttons; the wider buttons show their own text.
            this.btnRejectNext.SetToolTip(toolTips, "JustificationRejectNextToolTip");
            this.btnJustifyNext.SetToolTip(toolTips, "JustificationJustifyNextToolTip");
            this.btnOnHoldNext.SetToolTip(toolTips, "JustificationHoldNextToolTip");
            this.btnRequireJustificationNext.SetToolTip(toolTips, "JustificationRequireNextToolTip");
        }

        /// <summary>
        /// Updates and fires events on the AcceptButton based on the CancelMode
        /// </summary>
        protected override void UpdateDefaultButton()
        {
        }

        /// <summary>
        /// Handles the PreAction event of the btnReject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnReject_PreAction(object sender, EventArgs e)
        {
            // Environment.TickCount is in milliseconds, and the int subtraction below still gives
            // the right elapsed time across wraparound; for example, start 1000 and stop 1250 logs
            // 250.
            int start = Environment.TickCount;

            if (perfLogger.IsInfoEnabled)
                perfLogger.Info(string.Format("btnReject_PreAction started in {0},0", this.RISName));

            try
            {
                // If Order PPS already, then show warning message
                if (RISShellView.getInstance().CurrentContext.SPSID != 0)
                {

                    // A non-zero SPSID means the order already has scheduled studies, so the user
                    // must confirm. Cancel sets mAbortAction and returns, and the finally block
                    // still logs.
                    DialogResult result = MessageBoxCS.Show("You are about to cancel an order and all scheduled studies for this order. Do you wish to continue?", "Warning", MessageBoxButtons.OKCancel, true);
                    if (result == DialogResult.Cancel)
                    {
                        ((ActionButton)sender).mAbortAction = true;
                        return;
                    }
                }

                // Uses the rejected status key. getJustificationReason can still abort the button
                // if the user cancels the reason dialog.
                int orderJustificationStatus = ((SystemConfiguration)GUIConfiguration.getInstance()).orderJustificationStatusRejected;

                getJustificationReason(sender, orderJustificationStatus);
            }
            finally
            {
                int stop = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info(string.Format("btnChangeStudy_OnAction ended in {0},{1}", this.RISName, stop - start));
            }
        }


        /// <summary>
        /// Handles the OnAction event of the reject buttons. This will call the orderJustificationRejected 
        /// method on the web service.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnReject_OnAction(object sender, EventArgs e)
        {
            int start = Environment.TickCount;

            if (perfLogger.IsInfoEnabled)
                perfLogger.Info(string.Format("btnReject_OnAction started in {0},0", this.RISName));

            try
            {
                #region Rule Set trigger: Justification Rejected

                try
                {
                    // Reflection supplies a MethodInfo whose Name is mapped to the rule-set
                    // trigger; the same MethodInfo, with an empty argument array, is what Save
                    // receives.
                    MethodInfo methodInfo = typeof(RISDataStore).GetMethod("orderJustificationRejected");
                    object[] methodARGS = new object[] { };
                    string triggerName = RuleSetConfiguration.MapWebMethodToTriggerName(methodInfo.Name);
                    // When the rule sets return true, the save is skipped and the button is marked
                    // aborted and failed, so its follow-up behaviour sees a failed action.
                    bool overrideSave = ContextAwareExecuteRuleSets(triggerName);
                    if (overrideSave)
                    {
                        WebServiceActionButton button = sender as WebServiceActionButton;
                        if (button != null)
                        {
                            button.mAbortAction = true;
                            button.ActionSucceeded = false;
                        }
                        return;
                    }

                    // Saves the whole CurrentContext.DSC, including any history row added by
                    // getJustificationReason during PreAction.
                    Save(CurrentContext.DSC, methodInfo, true, false, methodARGS);

                }
                catch (Exception ex)
                {
                    // Server errors are recognised by a substring of their message. The two known
                    // cases are shown to the user and swallowed, and any other exception is
                    // rethrown with "throw;", which keeps the original stack trace.
                    if (ex.Message.Contains("LandeTor.DB.Order.CannotCancelOrderAlreadyInProgress"))
                    {
                        MessageBoxCS.Show(
                            "This order cannot be cancelled because some procedures have already been started/completed",
                            "Vue RIS",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (ex.Message.Contains("Data must be locked"))
                    {

                        MessageBoxCS.Show(
                            "This order cannot be cancelled because a lock could not be obtained",
                            "Vue RIS",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        throw;
                    }
                }
                #endregion
            }
            finally
            {
                // The worklist refresh fires on every exit path: success, rule-set abort, a
                // handled server error or a rethrown exception.
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                int stop = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info(string.Format("btnReject_OnAction ended in {0},{1}", this.RISName, stop - start));
            }
        }


        /// <summary>
        /// Push protocol Initialization, Not using this method
        /// </summary>
        /// <param name="aContext"></param>
        private void ContextAwareJustification_OnContextChanged(RISContext aContext)
        {
            // The only action is writing a log entry.
            Logger.Log(100590m);
        }

        public override void getData()
        {
            // Subscribes before base.getData so the handler is in place when data arrives. The
            // handler removes itself first, so repeated getData calls do not stack subscriptions.
            this.OnDataRetrieved += new EventHandler(this.ContextAwareJustification_OnDataRetrieved);
            base.getData();

            // Define caption dynamic as it's supposed to have an order id at the end.
            string text = GUIIntercept.ApplyTranslation("Justify Order: {0}");
            // The translated pattern is filled with CurrentContext.PatientIdentifier; for example,
            // "Justify Order: {0}" with identifier 123 becomes "Justify Order: 123".
            this.Text = string.Format(text, this.CurrentContext.PatientIdentifier);
        }

        private void ContextAwareJustification_OnDataRetrieved(object sender, EventArgs e)
        {
            // Removing a new delegate for the same target and method unsubscribes the one added in
            // getData, so this runs once per getData call.
            this.OnDataRetrieved -= new EventHandler(this.ContextAwareJustification_OnDataRetrieved);

            // Abort load if PPSKEY is not zero, since this means a step has progressed to this stage
            if (RISShellView.getInstance().CurrentContext.PPSKEY != 0 ||
            ((ServiceWse)RISDataStore.getInstance()).isPPSExistsForOrder(RISShellView.getInstance().CurrentContext.OrderID))
            {
                // Reached when the context's PPSKEY is non-zero or the service reports PPS data
                // for the order. Because of the ||, the service is queried only when PPSKEY is 0.
                // AbortLoad is set and the form closes.
                Logger.Log(100586m, "Justification opened for PPS level order - Aborting:" + DateTime.Now.TimeOfDay);
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("This order cannot be justified because the order contains performed procedure information."), GUIIntercept.ApplyTranslation("Cannot perform justification"), MessageBoxButtons.OK);
                //Chake wheather pps exists for OrderID. if PPS exists dont justify.
                AbortLoad = true;
                this.Close();
            }
            else if (RISShellView.getInstance().CurrentContext.SPSID != 0)
            {
                // With a scheduled study in context, every worklist row of the order is checked.
                // Only rows for a different SPS with a null LINKED_ID are locked, and only when
                // the form is not read-only. For example, with current SPS 5 and unlinked rows 5,
                // 6 and 7, only rows 6 and 7 are join-locked.
                DataSet ds = ((ServiceWse)RISDataStore.getInstance()).getSiteWorklistByOrder(RISShellView.getInstance().CurrentContext.OrderID);
                decimal spsID = RISShellView.getInstance().CurrentContext.SPSID;
                foreach (DataRow dr in ds.Tables["SITE_WORKLIST"].Rows)
                {
                    if (RISShellView.getInstance().CurrentContext.SPSID != (decimal)dr["SPS_ID"] &&
                    dr.IsNull("LINKED_ID") && !ReadOnly)
                    {
                        decimal siteWorklistKey = (decimal)dr["SITE_WORKLIST_KEY"];
                        // Joins the sibling row's lock to the current site worklist key. A
                        // GUILockManager is created for each lock obtained and tied to this form;
                        // it is not stored in a field.
                        LockResult LockR = ((RISDataStore.getInstance()) as ServiceWse).JoinLock(siteWorklistKey, RISShellView.getInstance().CurrentContext.SiteWorklistKey, decimal.MinusOne, LockRowsType.QuickCheckLockByForce);
                        if (LockR.WasLockObtained)
                        {
                            GUILockManager newLock = new GUILockManager(siteWorklistKey, this, LockR.MostSpecificKey);
                        }
                        else
                        {
                            // If any sibling lock cannot be obtained, the user is told and the
                            // data load is aborted.
                            MessageBoxCS.Show("One of the studies associated with this order is locked by someone else.", true);
                            AbortLoadData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when [form closed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.FormClosedEventArgs"/> instance containing the event data.</param>
        private void ContextAwareJustification_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        /// <summary>
        /// Handles the Activated event of the ContextAwareJustification control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ContextAwareJustification_Activated(object sender, EventArgs e)
        {
            // Activation and deactivation only write log entries.
            Logger.Log(100587m);
        }

        /// <summary>
        /// Handles the Deactivate event of the ContextAwareJustification control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ContextAwareJustification_Deactivate(object sender, EventArgs e)
        {
            Logger.Log(100588m);
        }

        /// <summary>
        /// Handles the PreAction event of the btnOnHold control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOnHold_PreAction(object sender, EventArgs e)
        {
            int start = Environment.TickCount;

            if (perfLogger.IsInfoEnabled)
                perfLogger.Info(string.Format("btnOnHold_PreAction started in {0},0", this.RISName));

            try
            {
                // On hold uses the configured on-hold status key; the rest of the work is shared
                // through getJustificationReason.
                int orderJustificationStatus = ((SystemConfiguration)GUIConfiguration.getInstance()).orderJustificationStatusOnHold;

                getJustificationReason(sender, orderJustificationStatus);
            }
            finally
            {
                int stop = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info(string.Format("btnOnHold_PreAction ended in {0},{1}", this.RISName, stop - start));
            }
        }

        /// <summary>
        /// Handles the PreAction event of the btnJustify control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnJustify_PreAction(object sender, EventArgs e)
        {

            int start = Environment.TickCount;

            if (perfLogger.IsInfoEnabled)
                perfLogger.Info(string.Format("btnJustify_PreAction started in {0},0", this.RISName));

            try
            {
                // Justify uses the configured completed status key.
                int orderJustificationStatus = ((SystemConfiguration)GUIConfiguration.getInstance()).orderJustificationStatusCompleted;

                getJustificationReason(sender, orderJustificationStatus);
            }
            finally
            {
                int stop = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info(string.Format("btnJustify_PreAction ended in {0},{1}", this.RISName, stop - start));
            }
        }

        /// <summary>
        /// Handles the PreAction event of the btnRequireJustification control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnRequireJustification_PreAction(object sender, EventArgs e)
        {
            int start = Environment.TickCount;

            if (perfLogger.IsInfoEnabled)
                perfLogger.Info(string.Format("btnRequireJustification_PreAction started in {0},0", this.RISName));

            try
            {
                // Require uses OrderJustificationRequiredStatusKey, the one status for which
                // getJustificationReason also rewrites the order's own status and date.
                int orderJustificationStatus = ((SystemConfiguration)GUIConfiguration.getInstance()).OrderJustificationRequiredStatusKey;

                getJustificationReason(sender, orderJustificationStatus);
            }
            finally
            {
                int stop = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info(string.Format("btnRequireJustification_PreAction ended in {0},{1}", this.RISName, stop - start));
            }
        }


        /// <summary>
        /// Gets the status reason.
        /// </summary>
        /// <param name="orderJustificationStatus">The order justification.</param>
        /// <returns></returns>
        private void getJustificationReason(object sender, int orderJustificationStatus)
        {
            int start = Environment.TickCount;

            if (perfLogger.IsDebugEnabled)
                perfLogger.Debug(string.Format("getJustificationReason started in {0},0", this.RISName));

            try
            {
                // Orher RIS key from order detail dataset
                decimal orderKey = this.CurrentContext.DSC.orderDetail.ORDERS[0].ORDER_KEY;

                // The remarks limit passed to the dialog is the schema MaxLength of
                // JUSTIFICATION_REMARKS, so a comment cannot be longer than the history column
                // allows.
                StatusReasonDialogForJustification statusReasonDialog = new StatusReasonDialogForJustification(orderJustificationStatus, Velneto.LandeTor.Datastore.DSDetails.OrderDetail.ORDER_JUSTIFICATION_HISTORY.JUSTIFICATION_REMARKSColumn.MaxLength, this.CurrentContext, 0);
                // These defaults are written when the dialog is skipped because no reason list
                // exists: an empty comment and reason key 0.
                string reasonComment = "";
                decimal reasonKey = 0;
                // just show dialog if there is a reason list
                if (statusReasonDialog.hasReasonList)
                {
                    // If the user cancels the dialog, the button's action is aborted and the
                    // method returns before any row is added, so the dataset stays unchanged.
                    if (statusReasonDialog.ShowDialog() == DialogResult.OK)
                    {
                        reasonComment = statusReasonDialog.Comment;
                        reasonKey = statusReasonDialog.SelectedReason.Value;
                    }
                    else
                    {
                        WebServiceActionButton button = sender as WebServiceActionButton;
                        if (button != null)
                        {
                            button.AbortAction();
                        }
                        return;
                    }
                }

                // The history row records the move from the order's current justification status
                // to the new one. The from-status is set only when the current status is not null,
                // and otherwise stays null.
                Velneto.LandeTor.Datastore.WebReference.OrderDetail.ORDER_JUSTIFICATION_HISTORYRow dr = (Velneto.LandeTor.Datastore.WebReference.OrderDetail.ORDER_JUSTIFICATION_HISTORYRow)CurrentContext.DSC.orderDetail.ORDER_JUSTIFICATION_HISTORY.NewRow();
                dr.ORDER_KEY = orderKey;
                if (!this.CurrentContext.DSC.orderDetail.ORDERS[0].IsJUSTIFICATION_STATUS_KEYNull())
                {
                    dr.JUSTIFICATION_STATUS_KEY_FROM = this.CurrentContext.DSC.orderDetail.ORDERS[0].JUSTIFICATION_STATUS_KEY;
                }
                dr.JUSTIFICATION_STATUS_KEY_TO = orderJustificationStatus;
                dr.ACTION_DATETIME = DateTime.Now;
                dr.ACTION_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
                dr.JUSTIFICATION_REMARKS = reasonComment;
                dr.JUSTIFICATION_REASON_KEY = reasonKey;
                // The row joins CurrentContext.DSC, the dataset that btnReject_OnAction passes to
                // Save.
                CurrentContext.DSC.orderDetail.ORDER_JUSTIFICATION_HISTORY.Rows.Add(dr);

                // save the justification Resource ID in order detail
                this.CurrentContext.DSC.orderDetail.ORDERS[0].JUSTIFIED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;


                // require for the sole reason of re-opening an justified order
                if (orderJustificationStatus == ((SystemConfiguration)GUIConfiguration.getInstance()).OrderJustificationRequiredStatusKey)
                {
                    // Only for the required status, the ORDERS status and date columns are made
                    // writable, assigned and then locked again. Writing to a read-only DataColumn
                    // throws ReadOnlyException, so this unlock must come first. Other statuses
                    // leave the ORDERS status untouched here.
                    CurrentContext.DSC.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly = false;
                    CurrentContext.DSC.orderDetail.ORDERS.JUSTIFIED_ON_DATEColumn.ReadOnly = false;
                    CurrentContext.DSC.orderDetail.ORDERS[0].JUSTIFICATION_STATUS_KEY = orderJustificationStatus;
                    CurrentContext.DSC.orderDetail.ORDERS[0].JUSTIFIED_ON_DATE = DateTime.Now;
                    CurrentContext.DSC.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly = true;
                    CurrentContext.DSC.orderDetail.ORDERS.JUSTIFIED_ON_DATEColumn.ReadOnly = true;
                }


                // Refreshes only the JUSTIFIED_BY_RESOURCE_ID_KEY field just set on the order row,
                // not the whole data window.
                LoadDataToDWC();
            }
            finally
            {
                int stop = Environment.TickCount;
                if (perfLogger.IsDebugEnabled)
                    perfLogger.Debug(string.Format("getJustificationReason ended in {0},{1}", this.RISName, stop - start));
            }
        }

        private void LoadDataToDWC()
        {
            DWContainer myOrderDetailDWC = ControlHelper.FindDWC(this.dataWindowContainer1);
            // The mapping names dataset, table and column, so LoadControls reloads just the
            // controls bound to that one field.
            FieldMapping myFM = new FieldMapping("OrderDetail", "ORDERS", "JUSTIFIED_BY_RESOURCE_ID_KEY");
            List<FieldMapping> myFieldMappingList = new List<FieldMapping> { myFM };
            myOrderDetailDWC.LoadControls(myFieldMappingList);
        }

        /// <summary>
        /// The `new` static method hides the base one: code that calls it through
        /// ContextAwareJustification gets the base flags plus "AutoPACSSync", while a call through
        /// ContextAwareForm gets only the base list.
        /// </summary>
        public static new List<string> GetListOfFlags()
        {
            List<string> list = ContextAwareForm.GetListOfFlags();
            list.Add("AutoPACSSync");
            return list;
        }


    }
}
