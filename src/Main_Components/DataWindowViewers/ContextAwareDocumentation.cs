/*
 * Runs the documentation screen for one scheduled procedure step: the base form fetches its
 * details by SPS ID or PPS key, mDWC edits the performed-step data, and the patient history grid
 * lets the user associate other studies with the same documentation, lock them, and open the next
 * one. Associated studies are tracked in three places: a bit flag on history rows, the list of
 * included worklist keys, and a static map from worklist key to owning form that every open
 * instance shares. The Start, Complete, Complete-only, Discontinue and Save buttons all run
 * btnComplete_PreAction to save and write SPS_X_PPS links before their call, and
 * btnPostActionToUnlinkSPSs afterwards to unlink studies no longer kept. Paste copies a previous
 * PPS into the current one; that PPS is passed from one documentation tab to the next through a
 * static slot, and GetControls decides which tables, rows and columns are skipped.
 */
using System; 
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.Datastore.WebReference;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System.Collections;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Newtonsoft.Json;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.Misc;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDocumentation : ContextAwareForm
    {
        /// <summary>
        /// Filled by AreLateralityAndModifierValid with translated text naming what is missing
        /// ("laterality", "modifier code", or the combined phrase when both are missing), and read
        /// by btnComplete_PreAction to fill the {0} in its warning. It is reset to an empty string
        /// at the start of every check.
        /// </summary>
        string sMissingModifierTypes;

        /// <summary>
        /// Assigned to NavBarTag in the constructor.
        /// </summary>
        public static readonly string FactoryIdentifier = "Documentation";

        /// <summary>
        /// Bit 9 of the patient history row flags: Math.Pow(2, 9) gives the double 512.0, and the
        /// cast gives 512. Rows carrying this bit are the studies associated with this
        /// documentation, and the same value is passed to GetRowsWithFlag, AddFlag and RemoveFlag.
        /// </summary>
        ulong AssociatedStudyFlag = (ulong)Math.Pow(2, 9);
        /// <summary>
        /// Static so that it survives the closing of this form. SetPreviousPPSDetails fills it just
        /// before this form closes, tsbDocumentInNew_Click hands it to the newly opened
        /// documentation form through PrevPPSDetails, and both tsbDocumentInNew_Click and
        /// btnComplete_PostAction clear it in finally blocks. It is shared by all instances, so
        /// only one hand-over can be in flight at a time.
        /// </summary>
        private static PPSDetail StaticPrevPPSDetails = null;
        /// <summary>
        /// Gates every association feature: unlinking after an action, marking history rows,
        /// enabling the Associate menu item, and renewing the locks of associated studies. It
        /// starts false.
        /// </summary>
        bool blnAssocatedEnabled = false;

        /// <summary>
        /// Snapshots taken by btnComplete_PreAction and read by btnPostActionToUnlinkSPSs once the
        /// web-service call has finished. They hold the SPS detail set (by reference, not a copy),
        /// the history rows flagged as associated, and the current study's history row.
        /// </summary>
        SPSDetail mSpsOnPreAction = null;
        DataRow[] mLinkedStudiesOnPreAction = null;
        DataRow mCurStudyOnPreAction = null;
        /// <summary>
        /// Null until the first association pass in patientHistory1_AfterDataLoaded; that null is
        /// how the pass knows it is the initial load. After that it holds the worklist keys of
        /// associated studies: tsbInclude_Click adds keys and tsbExclude_Click removes them.
        /// mWereIncludedAtLoad keeps the keys already associated on that first pass, so
        /// tsbInclude_Click does not unlink their existing PPS.
        /// </summary>
        List<decimal> mIncludedSiteWorkListKeys = null;
        List<decimal> mWereIncludedAtLoad = null;
        /// <summary>
        /// Set just before the add-unscheduled dialog opens and cleared only by getData. While it
        /// is set, every activation of the form calls RenewLocks, which means one server lock
        /// request per current and associated study.
        /// </summary>
        bool RenewLocksRequired = false;

        /// <summary>
        /// Holds upper-case table names, or entries of the form "DataSet.Table.filter", that Paste
        /// must not copy wholesale. It starts with PPS_ITEM. btnPaste_Click adds four fixed names,
        /// and GetControls adds excluded grid tables and row filters. Nothing removes entries, so
        /// the list only grows over the form's life.
        /// </summary>
        List<string> dataTablesToIgnore = new List<string>(new string[] { DSDetails.PPSDetail.PPS_ITEM.TableName });

        /// <summary>
        /// Exposes the patient history control created by the base form; this class uses it for
        /// flags, the current row and refreshes.
        /// </summary>
        public Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory PatientHistoryControl
        {
            get { return mPatientHistoryControl; }
        }

        /// <summary>
        /// One GUILockManager per study associated through tsbInclude_Click, matched by
        /// WorklistKey. tsbExclude_Click releases and removes entries, RenewGUIManagerLock moves
        /// them to a new most-specific key, and HasLockByMostSigKey searches them.
        /// </summary>
        internal List<GUILockManager> guiLocks = new List<GUILockManager>();
        /// <summary>
        /// Returns the form registered in the static lock map for worklist key p, or null. It first
        /// prunes entries whose form is disposing or disposed; keys are collected first because a
        /// Dictionary cannot be changed while its Keys are enumerated. Example: entry 10 points to
        /// a disposed form and entry 11 to a live one; HasLock(10) removes 10 and returns null, and
        /// HasLock(11) returns the live form.
        /// </summary>
        internal static ContextAwareForm HasLock(decimal p)
        {
            List<decimal> forDeletion = new List<decimal>();
            foreach (decimal currSiteWorkListKey in mListOfAllLocks.Keys)
            {
                ContextAwareForm form = mListOfAllLocks[currSiteWorkListKey];
                if (form.Disposing || form.IsDisposed)
                {
                    forDeletion.Add(currSiteWorkListKey);
                }
            }

            foreach (decimal currKey in forDeletion)
            {
                mListOfAllLocks.Remove(currKey);
            }

            if (mListOfAllLocks.ContainsKey(p))
            {
                return mListOfAllLocks[p];
            }
            else return null;
        }
        /// <summary>
        /// Static map from site worklist key to the documentation form holding that study, shared
        /// by all instances. patientHistory1_AfterDataLoaded and tsbInclude_Click add entries only
        /// when the key is absent, so the first form to claim a key keeps it. tsbExclude_Click
        /// removes entries, and HasLock and FormClosed prune entries of dead forms.
        /// </summary>
        private static Dictionary<decimal, ContextAwareForm> mListOfAllLocks = new Dictionary<decimal, ContextAwareForm>();

        public ContextAwareDocumentation()
        {
            // Start and end of construction are logged with the time of day, so the gap shows how
            // long construction took.
            Logger.Log(100565m, "Loading Started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();
            // At design time everything below is skipped, because it reaches runtime services such
            // as the user preferences, the authorization manager and the patient history control.
            if (DesignTime.Check)
                return;
            NavBarTag = FactoryIdentifier;
            OnContextChanged += new ContextChanged(ContextAwareDocumentation_OnContextChanged);
            // AutoPopupScannedOrder runs only when three things hold: the action parameters
            // contain AutoPopupOrderScanRequisition, its value is "true" in any letter case (it is
            // lowered first), and the user preference for auto-popup is on.
            OnReady += (s, e) => {
                if (RisActionParams.ContainsKey("AutoPopupOrderScanRequisition"))
                {
                    if (RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == "true")
                    {
                        if (UserPreferenceContainer.getInstance().AutoPopupScannedOrderDocumentation)
                        {
                            this.AutoPopupScannedOrder();
                        }
                    }
                }
            };

            // These helper objects are created and discarded without being stored, so whatever
            // they do comes from their constructors working on the button passed in. The
            // CheckEnabler on btnStart is given StartEnabled as its test.
            new CheckEnabler(btnStart, StartEnabled);
            new ReloadAfterAction(btnStart);
            new CloseOnAction(btnStart);
            new RowLockHelper(btnComplete);
            new CloseOnAction(btnComplete);
            new RowLockHelper(btnPaste);
            new RowLockHelper(btnChangeStudy);
            new RowLockHelper(btnAddUnscheduled);
            new RowLockHelper(btnCompleteOnly);
            new CloseOnAction(btnCompleteOnly);
            new RowLockHelper(btnDiscontinue);
            new CloseOnAction(btnDiscontinue);

            btnStart.EnabledChanged += new System.EventHandler(this.btnStart_EnabledChanged);

            new RowLockHelper(ok1);

            // The same pre- and post-action handlers are attached to all five web-service buttons.
            // Each of them therefore saves the data window and writes SPS_X_PPS links before its
            // call, and unlinks dropped SPSs afterwards. btnComplete's designer handlers were
            // subscribed earlier in InitializeComponent, and events fire in subscription order, so
            // btnComplete_PreAction_1 runs before btnComplete_PreAction.
            btnComplete.PreAction += btnComplete_PreAction;
            btnCompleteOnly.PreAction += btnComplete_PreAction;
            btnDiscontinue.PreAction += btnComplete_PreAction;
            btnStart.PreAction += btnComplete_PreAction;
            ok1.PreAction += btnComplete_PreAction;

            btnComplete.PostAction += btnPostActionToUnlinkSPSs;
            btnCompleteOnly.PostAction += btnPostActionToUnlinkSPSs;
            btnDiscontinue.PostAction += btnPostActionToUnlinkSPSs;
            btnStart.PostAction += btnPostActionToUnlinkSPSs;
            ok1.PostAction += btnPostActionToUnlinkSPSs;

            // Paste starts disabled; the PrevPPSDetails setter enables it only when a previous PPS
            // is handed over.
            btnPaste.Enabled = false;

            Logger.Log(100565m, "Loading Finished:" + DateTime.Now.TimeOfDay);

            // Layout rebuilds the context menu entries; AfterDataLoaded marks associated and
            // associable rows each time the history grid reloads.
            mPatientHistoryControl.ContextMenuStrip_Layout += new EventHandler(patientHistory1_ContextMenuStrip_Layout);
            mPatientHistoryControl.AfterDataLoaded += new EventHandler(patientHistory1_AfterDataLoaded);

            // The handlers go on the button's first child control, where the mouse events arrive;
            // while the button is held down, the controls that Paste would overwrite are outlined.
            btnPaste.Controls[0].MouseDown += new MouseEventHandler(btnPaste_MouseDown);
            btnPaste.Controls[0].MouseUp += new MouseEventHandler(btnPaste_MouseUp);
            toolTip1.SetToolTip(btnPaste.Controls[0], GUIIntercept.ApplyTranslation("Paste from previous documentation"));
            this.Load += new EventHandler(ContextAwareDocumentation_Load);

            // Sizes the Start/Discontinue popup from the user's permissions before the form is
            // shown.
            SetStartContinueAppearence();

            uddbComplete.DroppingDown += uddbComplete_DroppingDown;
            Activated += new EventHandler(ContextAwareDocumentation_Activated);
        }



        /// <summary>
        /// Gives the Start/Discontinue popup panel 26 pixels of height for each of the two buttons
        /// the user may see: both visible gives 52, one gives 26, neither gives 0. At 0 the
        /// drop-down part uddbComplete is taken out of the Complete panel, leaving btnCompleteOnly
        /// on its own.
        /// </summary>
        private void SetStartContinueAppearence()
        {
            this.StartDiscontinueFlowPanel.Size = new Size(76, 0);
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.SPS.Documentation.Buttons.Start") == AuthLevelEnum.Visible)
            {
                this.StartDiscontinueFlowPanel.Size = new Size(76, 26);
            }
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.SPS.Documentation.Buttons.Discontinue") == AuthLevelEnum.Visible)
            {
                this.StartDiscontinueFlowPanel.Size = new Size(76, this.StartDiscontinueFlowPanel.Size.Height + 26);
            }
            if (this.StartDiscontinueFlowPanel.Size.Height == 0)
            {
                pnlCompleteButton.Controls.Remove(uddbComplete);
            }
        }
        /// <summary>
        /// RenewLocks runs only while RenewLocksRequired is set, that is, after the add-unscheduled
        /// dialog and until the next getData.
        /// </summary>
        void ContextAwareDocumentation_Activated(object sender, EventArgs e)
        {
            if (RenewLocksRequired)
                RenewLocks();
        }
        
        
        /// <summary>
        /// Moves the bottom button bar into the docked pnlBottomButtons pane and sets the pane
        /// height to the bar height plus one, keeping its width. Example: a bar 29 pixels high
        /// gives a pane 30 pixels high.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height + 1);
            pnlBottomButtons.Controls.Add(this.flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Runs before the Start/Discontinue popup opens. It resets both captions, lets the
        /// authorization manager apply security to the popup panel, then sets both buttons visible,
        /// and finally refreshes whether the Complete buttons are enabled for the current status.
        /// </summary>
        private void uddbComplete_DroppingDown(object sender, CancelEventArgs e)
        {
            btnStart.DisplayText = "Start";
            btnDiscontinue.DisplayText = "Discontinue";

            AuthorizationManager.ApplySecurity(btnStart.Parent);

            btnStart.Visible = true;
            btnDiscontinue.Visible = true;
            ExamDoneButtonEnabledCheck();
        }

        /// <summary>
        /// Detaches the worklist row: the dataset schema is cloned empty, only this row is merged
        /// in, and the context then points at row 0 of the copy. Edits made through the context
        /// therefore no longer touch the worklist grid's table. After that the form flips the
        /// Complete image for right-to-left users, warns once when the SPS has been rescheduled,
        /// and builds the shortcut map.
        /// </summary>
        void ContextAwareDocumentation_Load(object sender, EventArgs e)
        {
            if (CurrentContext.WorklistRow != null)
            {
                DataSet ds = CurrentContext.WorklistRow.Table.DataSet.Clone();
                ds.Merge(new DataRow[] { CurrentContext.WorklistRow });
                CurrentContext.WorklistRow = ds.Tables[CurrentContext.WorklistRow.Table.TableName].Rows[0];
            }
 
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                // RotateFlip changes the image object in place, so the mirrored image is what
                // btnComplete shows from now on.
                btnComplete.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            if (CurrentContext.DSC.spsDetail != null)
            {
                // Only a RESCHEDULED_COUNT that is present and above zero triggers the warning; a
                // null count or 0 shows nothing.
                if (!CurrentContext.DSC.spsDetail.SPS[0].IsRESCHEDULED_COUNTNull() && CurrentContext.DSC.spsDetail.SPS[0].RESCHEDULED_COUNT > 0)
                {
                    LandeTor.r2Common.Controls.MessageBoxCS.Show("This study has been rescheduled; there is already existing Performed procedure step information.");
                }
            }
            BuildShortcutsDictionary();
        }

        /// <summary>
        /// Maps shortcut actions to the control that handles them: the history control takes the
        /// four record actions, mDWC takes F2 and F3, the dock manager takes the right-click menu,
        /// and individual buttons take the Alt keys and Escape. The indexer overwrites existing
        /// entries, so calling this again does not add duplicates.
        /// </summary>
        private void BuildShortcutsDictionary()
        {
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.InsertNewRecordInPatientHistory] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.CopyRecordInPatientHistory] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.MassUpdateRecordInPatientHistory] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DeleteRecordInPatientHistory] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.RightClickContextMenuCAF] = ultraDockManager1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenF2] = mDWC;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenF3] = mDWC;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenAltV] = btnPaste;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenAltN] = btnAddUnscheduled;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenAltT] = btnStart;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenAltExclamation] = btnCompleteOnly;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenAltExclamationAndComplete] = btnComplete;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenEscape] = cancel1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DocumentationScreenAltS] = ok1;
        }

        private void btnPaste_MouseLeave(object sender, EventArgs e)
        {
        }

        private void btnPaste_MouseEnter(object sender, EventArgs e)
        {
        }

        private void infoProvider_RightToLeftChanged(object sender, EventArgs e)
        {
        }

        private void btnStart_EnabledChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs after a workflow button's call. It walks every SPS row in the snapshot from
        /// btnComplete_PreAction. For each SPS that is not the current study and not among the
        /// linked history rows, and that still has an SPS_X_PPS row with an unsaved (negative) or
        /// current PPS key, it locks the current worklist key, unlinks the SPS on the server, and
        /// then drops that SPS and its child rows from the local snapshot.
        /// </summary>
        private void btnPostActionToUnlinkSPSs(object sender, System.EventArgs e)
        {
            int callStarted = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnPostActionToUnlinkSPSs has been started in {0},0", RISName));

            try
            {
                // The return happens inside the try block, so the finally block still logs the
                // elapsed ticks.
                if (blnAssocatedEnabled == false)
                    return;

                SPSDetail spsD = mSpsOnPreAction;
                DataRow[] linkedDrs = mLinkedStudiesOnPreAction;

                DataRow curDr = mCurStudyOnPreAction;


                var spsRows = spsD.SPS.Select();

                foreach (SPSDetail.SPSRow sps in spsRows)
                {
                    // When no current study was captured, every row takes this continue, so
                    // nothing is unlinked.
                    if (curDr == null || (sps.SPS_ID.Equals(curDr[spsD.SPS.SPS_IDColumn.ColumnName])))
                        continue;

                    bool blnFoundKeeperSPS = false;
                    foreach (DataRow keeper in linkedDrs)
                    {
                        if (keeper["SPS_ID"].Equals(sps.SPS_ID))
                        {
                            blnFoundKeeperSPS = true;
                            break;
                        }
                    }

                    // Example: with SPS_ID 42 and a current PPS_KEY of 7, the filter becomes
                    // "SPS_ID = 42 and (PPS_KEY < 0 OR PPS_KEY = 7)". A DataColumn interpolated
                    // this way prints its column name.
                    var spsXppsRows = spsD.SPS_X_PPS.Select($"{spsD.SPS_X_PPS.SPS_IDColumn} = {sps.SPS_ID} and (PPS_KEY < 0 OR PPS_KEY = {curDr["PPS_KEY"]})");

                    if (blnFoundKeeperSPS == false && spsXppsRows.Length > 0)
                    {
                        decimal requestedProcId = (decimal)spsD.REQUESTED_PROCEDURE[0].REQUESTED_PROCEDURE_ID;
                        decimal spsId = sps.SPS_ID;
                        // The PPS key is read from the SPS_X_PPS rows of the SPS being unlinked,
                        // preferring a saved link over an unsaved one.
                        decimal ppsKey = spsXppsRows.Max(r => (decimal)r["PPS_KEY"]);
                        ((RISDataStore)RISDataStore.getInstance()).LockWLData((decimal)curDr["SITE_WORKLIST_KEY"], -1);
                        ((Velneto.LandeTor.Datastore.WebReference.ServiceWse)RISDataStore.getInstance()).unlinkSPSFromPPS(requestedProcId, spsId, ppsKey);
                        // Rows.Remove detaches the rows instead of marking them Deleted, so no
                        // Deleted state is left in the snapshot for links already removed on the
                        // server. Child rows go first so that none is left pointing at a removed
                        // SPS.
                        foreach (SPSDetail.SPS_ITEMRow row in sps.GetSPS_ITEMRows())
                            spsD.SPS_ITEM.Rows.Remove(row);
                        foreach (SPSDetail.SPS_PERSON_REFERENCERow row in sps.GetSPS_PERSON_REFERENCERows())
                            spsD.SPS_PERSON_REFERENCE.Rows.Remove(row);
                        foreach (SPSDetail.SPS_X_PPSRow row in sps.GetSPS_X_PPSRows())
                            spsD.SPS_X_PPS.Rows.Remove(row);

                        spsD.SPS.Rows.Remove(sps);
                    }
                }
            }
            finally
            {
                int callEnded = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnPostActionToUnlinkSPSs has been ended in {0},{1}", RISName, callEnded - callStarted));
            }
        }

        /// <summary>
        /// Shared pre-action of the five workflow buttons. It first checks required laterality and
        /// modifiers. It then keeps the SPS detail, saves the data window, and captures the
        /// associated and current history rows for btnPostActionToUnlinkSPSs. Finally it makes sure
        /// every associated study has an SPS_X_PPS row to the current PPS, alongside the current
        /// SPS's own row.
        /// </summary>
        void btnComplete_PreAction(object sender, EventArgs e)
        {
            int callStarted = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnComplete_PreAction has been started in {0},0", RISName));

            try
            {
                PPSDetail ppsD = CurrentContext.DSC.ppsDetail;
                if (((SystemConfiguration)GUIConfiguration.getInstance()).ValidateLateralityAndModifierEnteredWhenRequired)
                {
                    // AreLateralityAndModifierValid returns true when a required value is missing,
                    // so this branch is the failing case: the button's action is aborted and the
                    // message names what is missing.
                    if (AreLateralityAndModifierValid())
                    {
                        if (sender is WebServiceActionButton)
                        {
                            WebServiceActionButton abutton = (WebServiceActionButton)sender;
                            abutton.AbortAction();
                            string translatedInformation = GUIIntercept.ApplyTranslation("One or more of the procedures used in this exam require {0} to be selected.");
                            LandeTor.r2Common.Controls.MessageBoxCS.Show(string.Format(translatedInformation, sMissingModifierTypes), false);
                        }
                    }
                }


                // Kept by reference, not copied, so the post-action sees any later changes made to
                // the same SPS detail.
                mSpsOnPreAction = CurrentContext.DSC.spsDetail;

                mDWC.SaveNoValidation(CurrentContext.DSC);
                // Associated and current studies are read from the history flags at this moment;
                // later changes to the flags do not affect this action.
                mLinkedStudiesOnPreAction = mPatientHistoryControl.GetRowsWithFlag(AssociatedStudyFlag);

                DataRow[] drs = mPatientHistoryControl.GetRowsWithFlag(((SystemConfiguration)GUIConfiguration.getInstance()).CurrentStudyFlag);
                if (drs.Length > 0)
                {
                    mCurStudyOnPreAction = drs[0];
                }


                bool blnAdded = false;
                mDWC.SaveNoValidation(CurrentContext.DSC);
                // Example: current SPS 100, current PPS 7, one associated row with SPS 101. Rows
                // (100, 7) and (101, 7) are created if missing. An existing (101, 7) row that is
                // Unchanged is marked Modified so that it is sent again. Only a newly added
                // associated link sets blnAdded; the current SPS's own row does not.
                foreach (DataRow dr in mLinkedStudiesOnPreAction)
                {
                    // The current study is skipped even if it also carries the associated flag.
                    if (mCurStudyOnPreAction != null && dr["SITE_WORKLIST_KEY"].Equals(mCurStudyOnPreAction["SITE_WORKLIST_KEY"]))
                        continue;

                    PPSDetail.SPS_X_PPSRow keeper = ppsD.SPS_X_PPS.FindBySPS_IDPPS_KEY(CurrentContext.SPSID, GetPPSKey());
                    if (keeper == null)
                    {
                        keeper = (PPSDetail.SPS_X_PPSRow)ppsD.SPS_X_PPS.NewRow();
                        keeper.SPS_ID = CurrentContext.SPSID;
                        keeper.PPS_KEY = GetPPSKey();
                        ppsD.SPS_X_PPS.AddSPS_X_PPSRow(keeper);
                    }

                    keeper = ppsD.SPS_X_PPS.FindBySPS_IDPPS_KEY((decimal)dr["SPS_ID"], GetPPSKey());
                    if (keeper == null)
                    {
                        keeper = (PPSDetail.SPS_X_PPSRow)ppsD.SPS_X_PPS.NewRow();
                        keeper.SPS_ID = (decimal)dr["SPS_ID"];
                        keeper.PPS_KEY = GetPPSKey();
                        ppsD.SPS_X_PPS.AddSPS_X_PPSRow(keeper);
                        blnAdded = true;
                    }
                    else
                    {
                        // SetModified is allowed only on an Unchanged row, hence the state check.
                        if (keeper.RowState == DataRowState.Unchanged)
                            keeper.SetModified();
                    }
                }

                // Loading null and then the container again makes mDWC rebind from scratch, so the
                // new link rows show up; the form is then flagged as changed so that they get
                // saved.
                if (blnAdded)
                {
                    mDWC.LoadData(null);
                    mDWC.LoadData(CurrentContext.DSC);
                    mDWC.SetHasChanges(true);
                }
            }
            finally
            {
                int callEnded = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnComplete_PreAction has been ended in {0},{1}", RISName, callEnded - callStarted));
            }
        }

        /// <summary>
        /// Returns true when a non-deleted PPS_ITEM that has a procedure code lacks a laterality
        /// while its procedure requires one ("Y"), or lacks a modifier while one is required. Each
        /// loop stops at its first hit. Example: one item without a laterality that is required and
        /// another without a modifier that is required give "laterality or modifier code"; the
        /// modifier case alone gives "modifier code".
        /// </summary>
        private bool AreLateralityAndModifierValid()
        {
            PPSDetail ppsD = CurrentContext.DSC.ppsDetail;
            sMissingModifierTypes = string.Empty;
            bool modifierOrLateralityMissing = false;

            ProcedureCodes procedureCodes = new ProcedureCodes();
            // The new instance is used only for its DataSetName; the table actually read comes
            // from the datastore's lookup.
            procedureCodes = (ProcedureCodes)RISDataStore.getInstance().getLookupTable(procedureCodes.DataSetName);

            // Both queries are deferred: Count() and the foreach loop each run them over the
            // current PPS_ITEM rows.
            var lateralityEnabledProcCodesQuery = ppsD.PPS_ITEM
                .AsEnumerable()
                .Where(datarow => datarow.RowState != DataRowState.Deleted)
                .Where(myRow => myRow[ppsD.PPS_ITEM.LATERALITY_KEYColumn.ColumnName] is DBNull && !(myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName] is DBNull))
                .Select(myRow => myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName]);

            var modifierEnabledProcCodesQuery = ppsD.PPS_ITEM
                .AsEnumerable()
                .Where(datarow => datarow.RowState != DataRowState.Deleted)
                .Where(myRow => myRow[ppsD.PPS_ITEM.MODIFIER_CODE_KEYColumn.ColumnName] is DBNull && !(myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName] is DBNull))
                .Select(myRow => myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName]);

            if (lateralityEnabledProcCodesQuery.Count() > 0)
            {
                foreach (decimal itemProcCode in lateralityEnabledProcCodesQuery)
                {                   
                    if (((ProcedureCodes.PROCEDURE_CODERow)procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(itemProcCode))[procedureCodes.PROCEDURE_CODE.REQUIRED_LATERALITYColumn.ColumnName].Equals("Y"))
                    {
                        modifierOrLateralityMissing = true;
                        sMissingModifierTypes = GUIIntercept.ApplyTranslation("laterality");
                        break;
                    }
                }
            }

            if (modifierEnabledProcCodesQuery.Count() > 0)
            {
                foreach (decimal itemProcCode in modifierEnabledProcCodesQuery)
                {
                    if (((ProcedureCodes.PROCEDURE_CODERow)procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(itemProcCode))[procedureCodes.PROCEDURE_CODE.REQUIRED_MODIFIERColumn.ColumnName].Equals("Y"))
                    {
                        modifierOrLateralityMissing = true;
                        if (sMissingModifierTypes.Equals(string.Empty))
                        {
                            sMissingModifierTypes = GUIIntercept.ApplyTranslation("modifier code"); ;
                        }
                        else
                        {
                            sMissingModifierTypes = GUIIntercept.ApplyTranslation("laterality or modifier code"); ;
                        }
                        break;
                    }
                }
            }

            return modifierOrLateralityMissing;
        }


        /// <summary>
        /// Returns the first PPS row's key, or -1 once the form is disposing or disposed, because
        /// the context data may no longer be usable then. tsbInclude_Click compares against it, and
        /// paste uses it to put this form's key into copied rows.
        /// </summary>
        private decimal GetPPSKey()
        {
            if (Disposing || IsDisposed)
            {
                return -1;
            }
            return CurrentContext.DSC.ppsDetail.PPS[0].PPS_KEY;
        }

        void patientHistory1_AfterDataLoaded(object sender, EventArgs e)
        {
            // The patient history may have no context menu, so one is created here.
            // The Opened handler is removed and re-added so that it is hooked up exactly once.
            if (mPatientHistoryControl.ContextMenuStrip == null)
            {
                mPatientHistoryControl.ContextMenuStrip = new ContextMenuStrip();
                patientHistory1_ContextMenuStrip_Layout(mPatientHistoryControl.ContextMenuStrip, null);
            }
            mPatientHistoryControl.ContextMenuStrip.Opened -= patientHistory1_ContextMenuStrip_Layout;
            mPatientHistoryControl.ContextMenuStrip.Opened += patientHistory1_ContextMenuStrip_Layout;

            // The sender is the freshly loaded history table when the grid itself raises this
            // event. tsbInclude_Click and tsbExclude_Click pass null to re-run the marking, and
            // then the table cached in infoProvider.Tag is reused.
            if (blnAssocatedEnabled)
            {
                DataTable dt = null;
                if (sender == null)
                {
                    dt = (DataTable)infoProvider.Tag;
                }
                else
                {
                    dt = (DataTable)sender;
                    infoProvider.Tag = dt;
                }

                DataRow[] mCurDrs = mPatientHistoryControl.GetRowsWithFlag(((SystemConfiguration)GUIConfiguration.getInstance()).CurrentStudyFlag);

                List<DataRow> mCurDrKeepers = new List<DataRow>();
                DataRow mCurStudyDr = null;
                if (mCurDrs.Length > 0)
                {
                    mCurStudyDr = mCurDrs[0];
                    mCurDrKeepers.Add(mCurStudyDr);
                }

                DataRow[] mLinkedDrs = mPatientHistoryControl.GetRowsWithFlag(AssociatedStudyFlag);

                mCurDrKeepers.AddRange(mLinkedDrs);

                // The note on btnCompleteOnly is cleared on every pass; MarkDrAsCanBeLinked sets
                // it again if any row qualifies, so it shows only while something is left to
                // associate.
                infoProvider.SetErrorLongDuration(btnCompleteOnly, "");
                bool blnInitialLoad = false;
                // First pass only: the current study's worklist key is claimed in the static map,
                // and both key lists are created.
                if (mIncludedSiteWorkListKeys == null)
                {
                    mWereIncludedAtLoad = new List<decimal>();
                    mIncludedSiteWorkListKeys = new List<decimal>();
                    blnInitialLoad = true;
                    if (mCurStudyDr != null && mListOfAllLocks.ContainsKey((decimal)mCurStudyDr["SITE_WORKLIST_KEY"]) == false)
                        mListOfAllLocks.Add((decimal)mCurStudyDr["SITE_WORKLIST_KEY"], this);
                }

                foreach (DataRow dr in dt.Rows)
                {
                    // A row counts as associated if its key is already included or, on the first
                    // pass, if it shares the current study's PPS_KEY. Example: the current PPS_KEY
                    // is 7, so another row with PPS_KEY 7 is linked at load. The IsNull check
                    // matters because DBNull.Value.Equals(DBNull.Value) is true; without it, every
                    // undocumented row would match an undocumented current study.
                    if (mIncludedSiteWorkListKeys.Contains((decimal)dr["SITE_WORKLIST_KEY"]) || ((!(mCurStudyDr == null)) && blnInitialLoad && dr["PPS_KEY"].Equals(mCurStudyDr["PPS_KEY"]) && !mCurStudyDr.IsNull("PPS_KEY") && (dr != mCurStudyDr)))
                    {
                        MarkDrAsLinked(dr);

                        if (blnInitialLoad)
                        {
                            mIncludedSiteWorkListKeys.Add((decimal)dr["SITE_WORKLIST_KEY"]);
                            mWereIncludedAtLoad.Add((decimal)dr["SITE_WORKLIST_KEY"]);

                            if (mListOfAllLocks.ContainsKey((decimal)dr["SITE_WORKLIST_KEY"]) == false)
                                mListOfAllLocks.Add((decimal)dr["SITE_WORKLIST_KEY"], this);
                        }
                    }
                    else if (MatchRelatedSPSCriteria(dr, mCurStudyDr) && !mCurDrKeepers.Contains(dr))
                    {
                        MarkDrAsCanBeLinked(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the hint on btnCompleteOnly only when no hint is shown yet, and appends the
        /// translated " (can be associated)" to the row's STATUS. The suffix is built on the
        /// Original row version, so a row marked " (is associated)" earlier loses that suffix
        /// rather than carrying both. Example: Original "Scheduled" becomes "Scheduled (can be
        /// associated)". The Contains check stops the suffix being added twice.
        /// </summary>
        private void MarkDrAsCanBeLinked(DataRow dr)
        {
            string strNote = GUIIntercept.ApplyTranslation("Additional studies can be associated. To add them right click on the study in patient history grid.");
            if (infoProvider.GetError(btnCompleteOnly).Length == 0)
            {
                infoProvider.SetErrorLongDuration(btnCompleteOnly, strNote);
            }

            string strAddKeyword = " (" + GUIIntercept.ApplyTranslation("can be associated") + ")";
            if (!dr["STATUS"].ToString().Contains(strAddKeyword))
            {
                dr["STATUS"] = dr["STATUS", DataRowVersion.Original].ToString() + strAddKeyword;
            }
        }

        /// <summary>
        /// Sets the associated bit on the row, then rebuilds STATUS from the Original row version
        /// with the translated " (is associated)" suffix, replacing any " (can be associated)"
        /// suffix.
        /// </summary>
        private void MarkDrAsLinked(DataRow dr)
        {
            mPatientHistoryControl.AddFlag(dr, AssociatedStudyFlag);

            string strAddKeyword = " (" + GUIIntercept.ApplyTranslation("is associated") + ")";
            if (!dr["STATUS"].ToString().Contains(strAddKeyword))
            {
                dr["STATUS"] = dr["STATUS", DataRowVersion.Original].ToString() + strAddKeyword;
            }
        }

        /// <summary>
        /// curr is the candidate row and dr the reference row. They match when the candidate can be
        /// documented and both rows have the same requested procedure ID and modality type,
        /// compared as strings. When dr is null, CanWeDocument already returns false because it
        /// finds no current study either, so &amp;&amp; stops before dr is indexed.
        /// </summary>
        bool MatchRelatedSPSCriteria(DataRow curr, DataRow dr)
        {
            if (CanWeDocument(curr)
             &&
                    dr["REQUESTED_PROCEDURE_ID"].ToString() == curr["REQUESTED_PROCEDURE_ID"].ToString()
             && dr["MODALITY_TYPE"].ToString() == curr["MODALITY_TYPE"].ToString())
                return true;
            return false;
        }
        /// <summary>
        /// Same test as the overload above, but the reference is given as a modality type and a
        /// requested procedure ID in string form; this overload is used when the context has no
        /// worklist row.
        /// </summary>
        bool MatchRelatedSPSCriteria(DataRow curr, string aModalityType, string aRequestedProcedureId)
        {
            if (CanWeDocument(curr)
             &&
                    aRequestedProcedureId == curr["REQUESTED_PROCEDURE_ID"].ToString()
             && aModalityType== curr["MODALITY_TYPE"].ToString())
                return true;
            return false;
        }

        /// <summary>
        /// Adds six items once, at positions 0 to 5: Associate, Unassociate, a separator, Document,
        /// Document in new tab, and a separator. The translated Associate text serves as its name
        /// and as the check for whether the items exist. Everything after that reaches the items by
        /// index, so the insert order must stay as it is.
        /// </summary>
        void patientHistory1_ContextMenuStrip_Layout(object sender, EventArgs e)
        {
            if (Disposing || IsDisposed)
                return;

            ContextMenuStrip cms = (ContextMenuStrip)sender;

            if (!cms.Items.ContainsKey(GUIIntercept.ApplyTranslation("Associate current documentation to this study")))
            {
                ToolStripMenuItem tsi = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Associate current documentation to this study"));
                tsi.Name = GUIIntercept.ApplyTranslation("Associate current documentation to this study");

                ToolStripMenuItem dsi = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Unassociate"));

                ToolStripMenuItem dsic = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Document"));
                ToolStripMenuItem dsic2 = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Document in new tab"));
                dsic2.Click += new EventHandler(tsbDocumentInNew_Click);
                dsic.Click += new EventHandler(tsbDocument_Click);
                ToolStripSeparator dsic3 = new ToolStripSeparator();
                dsic3.Tag = Name;

                tsi.Click += tsbInclude_Click;
                dsi.Click += tsbExclude_Click;

                cms.Items.Insert(0, tsi);
                cms.Items.Insert(1, dsi);
                cms.Items.Insert(2, dsic3);
                cms.Items.Insert(3, dsic);
                cms.Items.Insert(4, dsic2);
                cms.Items.Insert(5, new ToolStripSeparator());
            }

            int recordCount = 0;

            // For a related row with association on, Associate is shown and enabled. If the
            // selected row is already associated, Unassociate is shown in its place.
            if (CurrentHistoryRowIsRelated() && blnAssocatedEnabled)
            {
                cms.Items[0].Visible = true;
                cms.Items[0].Enabled = true;
                cms.Items[1].Visible = false;
                cms.Items[2].Visible = true;

                DataRow[] associatedStudyRows = mPatientHistoryControl.GetRowsWithFlag(AssociatedStudyFlag);
                DataRow pppthRow = mPatientHistoryControl.GetCurrentRow();
                // With no selected row the method stops here, before the Document items are
                // updated.
                if (pppthRow == null)
                {
                    return;
                }
                foreach (DataRow dr in associatedStudyRows)
                {
                    if (dr == pppthRow)
                    {
                        cms.Items[0].Visible = false;
                        cms.Items[1].Visible = true;
                    }
                }
            }
            else
            {
                // Otherwise Associate is shown greyed out only while the "can be associated" hint
                // is set, and Unassociate stays hidden.
                if (IsDisposed)
                {
                    return;
                }
                if (infoProvider.GetError(btnCompleteOnly) == "")
                {
                    cms.Items[0].Visible = false;
                }
                else
                {
                    cms.Items[0].Visible = true;
                }
                cms.Items[0].Enabled = false; //show grayed out
                cms.Items[1].Visible = false;
            }

            // The separator and both Document items are always visible but enabled only when
            // CanWeDocument accepts the selected row.
            DataRow drSelected = mPatientHistoryControl.GetCurrentRow();
            bool blnCanDoc = false;
            if (CanWeDocument(drSelected))
            {
                blnCanDoc = true;
            }

            cms.Items[2].Visible = true;
            cms.Items[3].Visible = true;
            cms.Items[4].Visible = true;
            cms.Items[2].Enabled = blnCanDoc;
            cms.Items[3].Enabled = blnCanDoc;
            cms.Items[4].Enabled = blnCanDoc;


            if (recordCount > 2)
            {
                cms.Items[5].Visible = true;
            }
            else
            {
                cms.Items[5].Visible = false;
            }
        }

        /// <summary>
        /// Returns false for a null row, when no current study is flagged, for the current study
        /// itself, and for a row sharing the current study's PPS_KEY, since that row is already in
        /// this documentation. Otherwise the row's STATUS_KEY must be in the allowed list. The
        /// STATUS_KEY cast runs before these checks, so the value must be a decimal for every row
        /// passed in. Example: the current PPS is 7, so a row with PPS 7 gives false.
        /// </summary>
        private bool CanWeDocument(DataRow drSelected)
        {
            if (drSelected == null)
            {
                return false;
            }
            DataRow[] drs = mPatientHistoryControl.GetRowsWithFlag(((SystemConfiguration)GUIConfiguration.getInstance()).CurrentStudyFlag);
            decimal ppcik=(decimal)drSelected["STATUS_KEY"];
            if (drs.Length > 0 && drs[0] != drSelected)
            {
                if (!drSelected.IsNull("PPS_KEY"))
                {
                    if (drSelected["PPS_KEY"].Equals(drs[0]["PPS_KEY"]))
                        return false;
                }

                List<decimal> ppcs = GetListOfDocumentationAllowedStatusKeys();
                if (ppcs.Contains(ppcik))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects status keys from which documentation may be opened. It takes active GUI actions
        /// whose ACTION_PARAMS start with "Tab=Documentation;PullContextFromShell=true" (the LIKE
        /// ends in *, and the match ignores case because CaseSensitive is turned off), then each
        /// action's active study actions, and maps each of those to its STATUS_X_STUDY status key.
        /// The list is rebuilt on every call and may contain duplicates; callers only use Contains
        /// or filter it.
        /// </summary>
        private List<decimal> GetListOfDocumentationAllowedStatusKeys()
        {
            List<decimal> keepers = new List<decimal>();
            StatusRule statusRuleDs = new StatusRule();
            GuiScreenDetail ds = new GuiScreenDetail();
            ds = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(ds.DataSetName);
            ds.CaseSensitive = false;
            DataRow[] dr1 = ds.GUI_ACTION.Select(string.Concat(ds.GUI_ACTION.ACTIVEColumn.ColumnName, " = 'Y' and ", ds.GUI_ACTION.ACTION_PARAMSColumn.ColumnName, " like 'Tab=Documentation;PullContextFromShell=true*'"));
            foreach (DataRow dr in dr1)
            {
                GuiScreenDetail.GUI_ACTIONRow actionsK = (GuiScreenDetail.GUI_ACTIONRow)dr;
                statusRuleDs = (StatusRule)RISDataStore.getInstance().getLookupTable(statusRuleDs.DataSetName);
                DataRow[] dr2 = statusRuleDs.STATUS_STUDY_ACTION.Select(string.Concat(statusRuleDs.STATUS_STUDY_ACTION.ACTIVEColumn.ColumnName, " = 'Y' and ", statusRuleDs.STATUS_STUDY_ACTION.GUI_ACTION_KEYColumn.ColumnName, " = ", actionsK.GUI_ACTION_KEY));
                foreach (DataRow dr2i in dr2)
                {
                    StatusRule.STATUS_STUDY_ACTIONRow studyActionsK = (StatusRule.STATUS_STUDY_ACTIONRow)dr2i;
                    keepers.Add(statusRuleDs.STATUS_X_STUDY.FindBySTATUS_X_STUDY_KEY(studyActionsK.STATUS_X_STUDY_KEY).STATUS_KEY);
                }
            }

            return keepers;
        }

        void cms_VisibleChanged(object sender, EventArgs e)
        {
            ContextMenuStrip cms = (ContextMenuStrip)sender;
            var v = cms.Visible;
        }

        /// <summary>
        /// Decides whether the selected history row may join this documentation. There is no match
        /// for an empty selection, a missing SPS_ID, or the current SPS itself. A row already on
        /// the current PPS matches at once. Otherwise the modality key is taken from the PPS when
        /// PPSKEY is above 0, or else from the SPS, converted to a modality type code, and compared
        /// through MatchRelatedSPSCriteria.
        /// </summary>
        private bool CurrentHistoryRowIsRelated()
        {
            DataRow drSelected = mPatientHistoryControl.GetCurrentRow();
            if (drSelected == null)
                return false;
            if (drSelected.IsNull("SPS_ID"))
                return false;
            if ((decimal)drSelected["SPS_ID"] == CurrentContext.SPSID)
                return false;

            if (!drSelected.IsNull("PPS_KEY"))
            {
                if (drSelected["PPS_KEY"].Equals(CurrentContext.DSC.ppsDetail.PPS[0].PPS_KEY))
                    return true;
            }

            decimal modalityKey = new Decimal();
            try
            {
                if (CurrentContext.PPSKEY > 0)
                {
                    PPSDetail.PPSRow rowPPS = CurrentContext.DSC.ppsDetail.PPS.FindByPPS_KEY(CurrentContext.PPSKEY);
                    modalityKey=rowPPS.MODALITY_KEY;
                }
                else
                {
                    SPSDetail.SPSRow rowSPS = CurrentContext.DSC.spsDetail.SPS.FindBySPS_ID(CurrentContext.SPSID);                    
                    modalityKey=rowSPS.MODALITY_KEY;
                }
            }
            catch 
            {
                throw;
            }

            Modality md=new Modality();
            md=(Modality)RISDataStore.getInstance().getLookupTable(md.DataSetName);

            string modalityType = md.MODALITY.FindByMODALITY_KEY(modalityKey).MODALITY_TYPE_CODE;
            if (CurrentContext.WorklistRow == null)
                return MatchRelatedSPSCriteria(drSelected, modalityType, CurrentContext.RequestedProcID.ToString());
            else  
            return MatchRelatedSPSCriteria(drSelected,CurrentContext.WorklistRow);
        }

        /// <summary>
        /// Undoes an association for the selected row. It releases and drops the matching
        /// GUILockManager, sets OwnsDataLock, removes the key from the static map and from the
        /// included list, and marks the row as associable again. RemoveFlag is given only the flag,
        /// not the row; the AfterDataLoaded pass that follows re-marks every key still in
        /// mIncludedSiteWorkListKeys.
        /// </summary>
        void tsbExclude_Click(object sender, EventArgs e)
        {
            DataRow dr = mPatientHistoryControl.GetCurrentRow();
            if (dr == null)
                return;

            decimal intSiteWorkListKey = (decimal)dr["SITE_WORKLIST_KEY"];

            GUILockManager guiLockManager = null;

            foreach (GUILockManager lockManager in guiLocks)
            {
                if (lockManager.WorklistKey == intSiteWorkListKey)
                {
                    lockManager.ReleaseLock();
                    OwnsDataLock = true;
                    guiLockManager = lockManager;
                    break;
                }
            }
            // The manager is removed after the loop rather than inside it, because a List cannot
            // be changed while a foreach is running over it.
            if (guiLockManager != null)
            {
                guiLocks.Remove(guiLockManager);
            }

            if (mListOfAllLocks.ContainsKey(intSiteWorkListKey))
            {
                mListOfAllLocks.Remove(intSiteWorkListKey);
            }

            mIncludedSiteWorkListKeys.Remove((decimal)dr["SITE_WORKLIST_KEY"]);
            MarkDrAsCanBeLinked(dr);
            mPatientHistoryControl.RemoveFlag(AssociatedStudyFlag);

            patientHistory1_AfterDataLoaded(null, null);
        }

        /// <summary>
        /// Associates the selected history row with this documentation. A row that already has a
        /// PPS is first locked with its status key; unless it was associated at load, it is
        /// unlinked from its old PPS on the server and its PPS_KEY is cleared. The row is then
        /// locked and, if no form holds it, gets a GUILockManager, a map entry, the associated flag
        /// and a re-marking pass. Every path that does not return early ends by refreshing the
        /// history worklist.
        /// </summary>
        void tsbInclude_Click(object sender, EventArgs e)
        {
            DataRow dr = mPatientHistoryControl.GetCurrentRow();
            decimal intSiteWorkListKey = (decimal)dr["SITE_WORKLIST_KEY"];
            decimal intStatusKey = (decimal)dr["STATUS_KEY"];
            // The form is marked changed before any check, so the mark stays even if the user
            // cancels.
            mDWC.SetHasChanges(true);


            if (!dr.IsNull("PPS_KEY"))
            {
                // Both sides are decimals, so Equals compares values. A row already documented
                // under another PPS needs confirmation, because its documentation will be
                // replaced.
                if (!dr["PPS_KEY"].Equals(GetPPSKey()))
                {
                    if (LandeTor.r2Common.Controls.MessageBoxCS.Show("This item has previous documentation data. Continuing will replace its documentation data.", "Vue RIS", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        return;
                }

                Velneto.LandeTor.Datastore.WebReference.LockResult lr = (RISDataStore.getInstance()).LockWLData(intSiteWorkListKey, intStatusKey);

                // Succeeds only if the server grants the lock and no open documentation form has
                // this key registered.
                if (lr.WasLockObtained && HasLock(intSiteWorkListKey) == null)
                {
                    if (mWereIncludedAtLoad.Contains(intSiteWorkListKey))
                    {
                        //dont need to do anything
                    }
                    else
                    {
                        try
                        {
                            (((Velneto.LandeTor.Datastore.WebReference.ServiceWse)RISDataStore.getInstance())).unlinkSPSFromPPS(
                                                                       (decimal)dr[DSDetails.SPSDetail.SPS.REQUESTED_PROCEDURE_IDColumn.ColumnName],
                                                                       (decimal)dr[DSDetails.SPSDetail.SPS.SPS_IDColumn.ColumnName],
                                                                       (decimal)dr[DSDetails.SPSDetail.SPS_X_PPS.PPS_KEYColumn.ColumnName]);

                            // After the server-side unlink the form's own locks are renewed, and
                            // the row is locked again with -1 before its local SPS_X_PPS link is
                            // removed.
                            RenewLocks();

                            RISDataStore.getInstance().LockWLData(intSiteWorkListKey, -1);
                            DataRow row = CurrentContext.DSC.spsDetail.SPS_X_PPS.FindBySPS_IDPPS_KEY((decimal)dr[DSDetails.SPSDetail.SPS.SPS_IDColumn.ColumnName], (decimal)dr[DSDetails.SPSDetail.SPS_X_PPS.PPS_KEYColumn.ColumnName]);
                            if (row != null)
                            {
                                row.Table.Rows.Remove(row);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The server's refusal is recognised by a marker in the exception
                            // message; in that case the lock taken above is released and nothing
                            // is associated. Any other error is rethrown.
                            if (ex.Message.Contains("CannotUnlinkSPSFromPPSCreatedByMPPS"))
                            {
                                LandeTor.r2Common.Controls.MessageBoxCS.Show("Documentation data for this item was created on the modality can can not be deleted");
                                RISDataStore.getInstance().UnlockWLData(intSiteWorkListKey);
                                return;
                            }
                            else
                            {
                                throw;
                            }
                        }

                        // Clearing PPS_KEY makes the row no longer point at the PPS it was just
                        // unlinked from.
                        dr[DSDetails.SPSDetail.SPS_X_PPS.PPS_KEYColumn.ColumnName] = System.DBNull.Value;
                    }
                }
                else
                {
                    string strMsg = "Cannot associate study because you are already working on it.";
                    LandeTor.r2Common.Controls.MessageBoxCS.Show(strMsg, "Vue RIS");
                    return;
                }
            }

            // Second lock request, made with -1 for every row, including rows that had no PPS. Its
            // MostSpecificKey becomes the key of the new GUILockManager.
            LockResult rslt = (RISDataStore.getInstance()).LockWLData(intSiteWorkListKey, -1);
            if (rslt.WasLockObtained && HasLock(intSiteWorkListKey) == null)
            {
                GUILockManager guiLockManager = new GUILockManager(intSiteWorkListKey, this, rslt.MostSpecificKey);
                guiLocks.Add(guiLockManager);
                if (mListOfAllLocks.ContainsKey(intSiteWorkListKey) == false)
                    mListOfAllLocks.Add(intSiteWorkListKey, this);

                mIncludedSiteWorkListKeys.Add((decimal)dr["SITE_WORKLIST_KEY"]);
                MarkDrAsLinked(dr);    // This is changing the STATUS field to include a translated " (is associated)"
                patientHistory1_AfterDataLoaded(null, null);
            }
            else
            {
                // On failure the message says either that this user already holds the study or,
                // through the person lookup, who holds it.
                if (HasLock(intSiteWorkListKey)!=null)
                {
                    
                    string strMsg = "Cannot associate study because you are already working on it.";
                    LandeTor.r2Common.Controls.MessageBoxCS.Show(strMsg, "Vue RIS");

                }
                else
                {
                    PersonResource ds = new PersonResource();
                    ds = (PersonResource)RISDataStore.getInstance().getLookupTable(ds.DataSetName);
                    PersonResource.PERSONRow pr = ds.PERSON.FindByPERSON_KEY(rslt.LockedByPersonKey);

                    string strMsg = GUIIntercept.ApplyTranslation("Cannot associate study because {0} {1} is working on it");
                    strMsg = String.Format(strMsg, pr.FIRST_NAME,pr.LAST_NAME);
                    LandeTor.r2Common.Controls.MessageBoxCS.Show(strMsg, "Vue RIS",false);

            }

            }
            //update the screen we are associating with
            mPatientHistoryControl.baseWorkListControl.startWorklistRetrieve(mPatientHistoryControl, null);
        }

        /// <summary>
        /// When the context carries a PPS key, the form fetches by PPS key with getPPSDetailsAsDSC
        /// instead of the designer's getSPSDetails by SPS ID. The OnDataRetrieved handler removes
        /// itself when it fires, so each call leaves at most one pending subscription.
        /// RenewLocksRequired is cleared after the base fetch.
        /// </summary>
        public override void getData()
        {
            Logger.Log(100568m);
            if (CurrentContext.PPSKEY > 0)
            {
                this.ContextMember = "PPSKEY";
                WebServiceMethod = "getPPSDetailsAsDSC";
            }
            List<string> tablesToEnable = new List<string>();
            tablesToEnable.Add(DSDetails.SPSDetail.DataSetName);

            mDWC.SetReadonly(tablesToEnable); //this makes it so we can still get patient history.
            OnDataRetrieved += new EventHandler(ContextAwareDocumentation_OnDataRetrieved);

            base.getData();

            this.RenewLocksRequired = false;
        }

        void ContextAwareDocumentation_OnDataRetrieved(object sender, EventArgs e)
        {
            OnDataRetrieved -= ContextAwareDocumentation_OnDataRetrieved;
        }

        /// <summary>
        /// Prunes map entries whose form is disposing or disposed, the same way HasLock does.
        /// Entries of this form leave now only if it already counts as disposing; otherwise a later
        /// HasLock call or another form's close removes them.
        /// </summary>
        void ContextAwareDocumentation_FormClosed(object sender, FormClosedEventArgs e)
        {
            List<decimal> forDeletion = new List<decimal>();
            foreach (decimal currSiteWorkListKey in mListOfAllLocks.Keys)
            {
                ContextAwareForm form = mListOfAllLocks[currSiteWorkListKey];
                if (form.Disposing || form.IsDisposed)
                {
                    forDeletion.Add(currSiteWorkListKey);
                }
            }

            foreach (decimal currKey in forDeletion)
            {
                mListOfAllLocks.Remove(currKey);
            }
        }

        /// <summary>
        /// Test given to the CheckEnabler for btnStart. Start is allowed when there is no PPS
        /// detail or the PPS has no status yet. Otherwise the configured in-progress status must be
        /// reachable from the PPS status for the requested procedure and PPS codes.
        /// </summary>
        public bool StartEnabled()
        {
            Logger.Log(100569m);
            bool retVal = false;
            if(CurrentContext.DSC.ppsDetail == null || CurrentContext.DSC.ppsDetail.PPS[0].IsSTATUS_KEYNull())
            {
                retVal = true;
            }
            else {
                decimal status = CurrentContext.DSC.ppsDetail.PPS[0].STATUS_KEY;
                decimal rpCodeKey = CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY;
                decimal ppsCodeKey = CurrentContext.DSC.ppsDetail.PPS[0].PPS_CODE_KEY;
                Dictionary<decimal, StatusInfo> availableStatuses = GUIStatusTransitionManager.Instance.GetAllowedStatusesButIgnoreContextMenuCheck(status, rpCodeKey, ppsCodeKey);
                if (availableStatuses.ContainsKey((decimal)((SystemConfiguration)GUIConfiguration.getInstance()).InProgressStatusKey))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sets the title from the translated template with the patient identifier, e.g.
        /// "Documentation: {0}" with identifier X gives "Documentation: X", then refreshes the
        /// Complete buttons for the new context.
        /// </summary>
        void ContextAwareDocumentation_OnContextChanged(RISContext aContext)
        {
            Logger.Log(100567m);
            string temp = GUIIntercept.ApplyTranslation("Documentation: {0}");

            this.Text = String.Format(temp, CurrentContext.PatientIdentifier);

            ExamDoneButtonEnabledCheck();

        }

        /// <summary>
        /// Enables both Complete buttons only when the exam-done or read-required status is
        /// reachable from the context's status key. Unlike StartEnabled, this reads
        /// CurrentContext.StatusKey rather than the PPS status. Any exception, such as missing
        /// detail rows, leaves both buttons disabled.
        /// </summary>
        private void ExamDoneButtonEnabledCheck()
        {
            try
            {
                decimal status = CurrentContext.StatusKey;
                decimal rpCodeKey = CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY;
                decimal ppsCodeKey = CurrentContext.DSC.ppsDetail.PPS[0].PPS_CODE_KEY;
                Dictionary<decimal, StatusInfo> availableStatuses = GUIStatusTransitionManager.Instance.GetAllowedStatusesButIgnoreContextMenuCheck(status, rpCodeKey, ppsCodeKey);

                if (availableStatuses.ContainsKey((decimal)((SystemConfiguration)GUIConfiguration.getInstance()).ExamDoneStatusKey) || availableStatuses.ContainsKey((decimal)((SystemConfiguration)GUIConfiguration.getInstance()).ReadRequiredStatusKey))
                {
                    btnComplete.Enabled = true;
                    btnCompleteOnly.Enabled = true;
                }
                else
                {
                    btnComplete.Enabled = false;
                    btnCompleteOnly.Enabled = false;
                }
            }
            catch
            {
                btnComplete.Enabled = false;
                btnCompleteOnly.Enabled = false;
            }
        }

        private void ultraDropDownButton1_Click(object sender, EventArgs e)
        {
            Logger.Log(100570m);
            bool retVal = false;

            try
            {
                System.Reflection.MethodInfo method = typeof(RISDataStore).GetMethod("PPSCompleted");
                if (method != null)
                {
                    retVal = Save(null, method, false, false);
                }
                else
                {
                    retVal = false;
                }

            }
            catch (System.Reflection.AmbiguousMatchException exception)
            {
                Logger.Log(100528m, "R2UI - ContextAwareDocumentation: ultraDropDownButton1_Click - Message:" + exception.Message);
                Logger.Log(101566m, "R2UI - ContextAwareDocumentation: ultraDropDownButton1_Click - Stack Trace:" + exception.StackTrace);

                MessageBox.Show(new Form { TopMost = true }, "RISDataStore has more than one method called " + WebServiceMethod);
                retVal = false;
            }

            if (retVal == true)
            {
                Velneto.LandeTor.UI.Main_Components.StatusPublisher.FireOrderStatusChanged("", "");
            }

                
        }

        /// <summary>
        /// Opens the add-unscheduled dialog pre-filled from this study. It copies the parent form's
        /// scheduling settings, takes the modality from the SPS and then overrides it with the PPS
        /// modality when one is set, and defaults the requested and scheduled procedure codes.
        /// After the dialog it refreshes the history, reloads the SPS details to pick up a changed
        /// LINKED_ID, renews locks, and disposes the dialog.
        /// </summary>
        private void btnAddUnscheduled_Click(object sender, EventArgs e)
        {
            int callStarted = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnAddUnscheduled_Click has been started in {0},0", RISName));

            try
            {
                // Moving focus first lets the focused editor hand over its pending value before
                // the save reads the controls.
                mDWC.SelectNextControl(mDWC, true, true, true, true);
                mDWC.SaveNoValidation(CurrentContext.DSC);
                AddUnscheduled addUnscheduled = new AddUnscheduled();
                var targetState = (addUnscheduled as ISchedulingSettingsStateContainer);
                var sourceState = (ControlHelper.FindParentForm(this) as ISchedulingSettingsStateContainer);
                SchedulingSettingsState.CopyOrCreateSchedulingSettingsState(sourceState, targetState);
                addUnscheduled.SchedulingSettingsState.HideModalityOrganizationFilterTree = true;

                addUnscheduled.SpsId = CurrentContext.SPSID;
                if (!CurrentContext.DSC.spsDetail.SPS[0].IsMODALITY_KEYNull())
                {
                    addUnscheduled.modalityKey = CurrentContext.DSC.spsDetail.SPS[0].MODALITY_KEY;
                }
                if (!CurrentContext.DSC.ppsDetail.PPS[0].IsMODALITY_KEYNull())
                {
                    addUnscheduled.modalityKey = CurrentContext.DSC.ppsDetail.PPS[0].MODALITY_KEY;
                }
                addUnscheduled.DefaultRP = CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY;
                addUnscheduled.DefaultSP = CurrentContext.DSC.ppsDetail.PPS[0].PPS_CODE_KEY;
                addUnscheduled.NewStudyActionParams = mActionParams;

                // Set before the modal dialog, so that activations from then on renew locks; it
                // stays set until the next getData.
                this.RenewLocksRequired = true;
                addUnscheduled.ShowDialog(this);

                //update screen
                mPatientHistoryControl.baseWorkListControl.startWorklistRetrieve(mPatientHistoryControl, null);

                // And the new link if any
                Velneto.LandeTor.Datastore.WebReference.DataSetContainer dscChanged = RISDataStore.getInstance().getSPSDetails(CurrentContext.SPSID);
                if (dscChanged.ppsDetail != null && dscChanged.ppsDetail.PPS.Count > 0)
                {
                    // LINKED_ID is updated only when the local PPS already has one and the
                    // server's value is null or different.
                    if (!CurrentContext.DSC.ppsDetail.PPS[0].IsLINKED_IDNull())
                    {
                        if (dscChanged.ppsDetail.PPS[0].IsLINKED_IDNull() ||
                            dscChanged.ppsDetail.PPS[0].LINKED_ID != CurrentContext.DSC.ppsDetail.PPS[0].LINKED_ID)
                        {
                            CurrentContext.DSC.ppsDetail.PPS[0].LINKED_ID = dscChanged.ppsDetail.PPS[0].LINKED_ID;
                        }
                    }
                }
                RenewLocks();
                if (addUnscheduled != null)
                    addUnscheduled.Dispose();
            }
            finally
            {
                int callEnded = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnAddUnscheduled_Click ended in {0},{1}", RISName, (callEnded - callStarted)));
            }
        }

        /// <summary>
        /// Base settings first, then documentation's own: every filter is excluded and the modality
        /// scheduling group dropdown is hidden.
        /// </summary>
        public override void InitSchedulingSettingsState(DataSetContainer dsc = null)
        {
            base.InitSchedulingSettingsState(dsc);
            SchedulingSettingsState.FilterMode = FilterModeEnum.ExcludeAll;
            SchedulingSettingsState.HideModalitySchedulingGroupDropdown = true;
        }

        /// <summary>
        /// Re-requests the lock on each current-study worklist key and moves mGuiLockManager when
        /// the server returns a different most-specific key. With association on, it does the same
        /// for every associated row through RenewGUIManagerLock. Each row costs one server call.
        /// </summary>
        private void RenewLocks()
        {
            //renewal of locks
            DataRow[] mCurDrs = mPatientHistoryControl.GetRowsWithFlag(((SystemConfiguration)GUIConfiguration.getInstance()).CurrentStudyFlag);
            foreach (DataRow drCurr in mCurDrs)
            {
                decimal siteWorkListKey = (decimal)drCurr["SITE_WORKLIST_KEY"];
                Velneto.LandeTor.Datastore.WebReference.LockResult lr = (Velneto.LandeTor.Datastore.RISDataStore.getInstance()).LockWLData(siteWorkListKey, -1);
                if (mGuiLockManager.MostSpecificKey != lr.MostSpecificKey)
                    mGuiLockManager.ChangeLock(lr.MostSpecificKey,  siteWorkListKey);
            }

            if (blnAssocatedEnabled)
            {
                DataRow[] mLinkedDrs = mPatientHistoryControl.GetRowsWithFlag(AssociatedStudyFlag);

                foreach (DataRow dr in mLinkedDrs)
                {
                    decimal siteWorkListKey = (decimal)dr["SITE_WORKLIST_KEY"];
                    Velneto.LandeTor.Datastore.WebReference.LockResult lr = ((RISDataStore)RISDataStore.getInstance()).LockWLData((decimal)dr["SITE_WORKLIST_KEY"], -1);
                    RenewGUIManagerLock(siteWorkListKey, lr.MostSpecificKey);
                }
            }
        }

        /// <summary>
        /// Updates every manager with this worklist key whose most-specific key differs; when no
        /// manager matches, nothing happens.
        /// </summary>
        private void RenewGUIManagerLock(decimal siteWorkListKey, decimal mostSpecificKey)
        {
            foreach (GUILockManager guiManager in guiLocks)
            {
                if (guiManager.WorklistKey == siteWorkListKey)
                {
                    if (guiManager.MostSpecificKey != mostSpecificKey)
                    {
                        guiManager.ChangeLock(mostSpecificKey, siteWorkListKey);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the static hand-over before another study is opened. It is cleared first, and
        /// filled only when the study to open has the same modality type as the current study. The
        /// data window is saved, then merged into a new PPSDetail, which holds its own copy of the
        /// rows. Example: current CT and next CT give a copy; next MR gives null, so Paste stays
        /// disabled in the next form.
        /// </summary>
        void SetPreviousPPSDetails(DataRow toOpen)
        {
            StaticPrevPPSDetails = null;
            DataRow[] mCurDrs = mPatientHistoryControl.GetRowsWithFlag(((SystemConfiguration)GUIConfiguration.getInstance()).CurrentStudyFlag);
            if (mCurDrs.Length > 0)
            {
                if (toOpen["MODALITY_TYPE"].ToString() == mCurDrs[0]["MODALITY_TYPE"].ToString())
                {
                    mDWC.SaveNoValidation(CurrentContext.DSC);
                    StaticPrevPPSDetails = new PPSDetail();
                    StaticPrevPPSDetails.Merge(CurrentContext.DSC.ppsDetail);
                }
            }
        }

        /// <summary>
        /// Write-only; setting it also enables Paste when a value is given and disables it for
        /// null.
        /// </summary>
        PPSDetail PrevPPSDetails
        {
            set
            {
                mPrevPPSDetails = value;

                if (value == null)
                    btnPaste.Enabled = false;
                else
                    btnPaste.Enabled = true;
            }
        }

        PPSDetail mPrevPPSDetails = null;

        /// <summary>
        /// prevTabIndex is this form's tab position, recorded before it closes so that
        /// tsbDocumentInNew_Click can put the next documentation back at that position;
        /// btnComplete_PostAction resets it to -1. nextToOpen is chosen by btnComplete_PreAction_1
        /// and opened by btnComplete_PostAction.
        /// </summary>
        int prevTabIndex = -1;
        DataRow nextToOpen = null;

        /// <summary>
        /// Documents the selected study in this tab. It stores the previous PPS, records the tab
        /// position and runs the Close button. The new documentation opens only if the form ended
        /// up disposed; if the close did not complete, nothing else happens.
        /// </summary>
        void tsbDocument_Click(object sender, EventArgs e)
        {
            DataRow drSelected = mPatientHistoryControl.GetCurrentRow();
            SetPreviousPPSDetails(drSelected);

            prevTabIndex = RISShellView.getInstance().GetTabIndex(this);
            cancel1.DoAction(this, null);

            if (IsDisposed)
            {
                tsbDocumentInNew_Click(drSelected, null);
            }
        }

        /// <summary>
        /// The sender is a DataRow when called from tsbDocument_Click or btnComplete_PostAction,
        /// and a menu item otherwise, in which case the selected history row is used. The method
        /// gives the shell a fresh context for that row and runs a shell action with this form's
        /// action parameters. If the form at prevTabIndex turns out to be a documentation form, the
        /// method passes it the signature control and the previous PPS. The static slot is cleared
        /// in every case.
        /// </summary>
        void tsbDocumentInNew_Click(object sender, EventArgs e)
        {

            try
            {
                
                DataRow drSelected = null;
                if (sender is DataRow)
                {
                    drSelected = (DataRow)sender;
                }
                else
                {
                    drSelected = mPatientHistoryControl.GetCurrentRow();
                }

                RISShellView.getInstance().CurrentContext = new RISContext();
                RISShellView.getInstance().CurrentContext.SPSID = (decimal)drSelected[DSDetails.SPSDetail.SPS.SPS_IDColumn.ColumnName];
                RISShellView.getInstance().CurrentContext.StatusKey = (decimal)drSelected[DSDetails.SPSDetail.SPS.STATUS_KEYColumn.ColumnName];
                RISShellView.getInstance().CurrentContext.SiteWorklistKey = (decimal)drSelected["SITE_WORKLIST_KEY"];
                RISShellView.getInstance().CurrentContext.WorklistRow = drSelected;
                string ApplySignatureOnNext = string.Empty;
                if (SigningEnabled())
                {
                    // Example of the appended text:
                    // ";ApplySignatureOnNext=True;UserName=<user>;Password=<token as JSON>". true
                    // formats as "True".
                    ApplySignatureOnNext = string.Format(";ApplySignatureOnNext={0};UserName={1};Password={2}", (object)true, (object)aSignatureControl.SignatureUser, (object)JsonConvert.SerializeObject(aSignatureControl.SignatureToken));
                }
                string actionParams = mActionParams;
                actionParams += ApplySignatureOnNext;

                ShellActionFactory.getAction(actionParams).DoAction();
                ContextAwareDocumentation cad = RISShellView.getInstance().SetTabIndex(prevTabIndex, null) as ContextAwareDocumentation;

                if (cad != null)
                {
                    cad.aSignatureControl = aSignatureControl;
                    cad.PrevPPSDetails = StaticPrevPPSDetails;
                }
            }
            finally
            {
                StaticPrevPPSDetails = null;
            }
        }


        /// <summary>
        /// btnComplete's designer pre-action picks the next study to open after completing. It
        /// keeps only allowed documentation statuses from which exam-done or read-required can be
        /// reached, then asks the history control for a matching row. Rows already open in any MDI
        /// child are skipped by stepping an index.
        /// </summary>
        void btnComplete_PreAction_1(object sender, EventArgs e)
        {
            int callStarted = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnComplete_PreAction_1 has been started in {0},0", RISName));

            try
            {
                List<decimal> ppcs = GetListOfDocumentationAllowedStatusKeys();

                // Runs backwards so that RemoveAt does not shift entries still to be checked.
                // Example: [3, 5, 8] where status 5 cannot reach either target becomes [3, 8].
                for (int intCurrentIndex = ppcs.Count - 1; intCurrentIndex >= 0; intCurrentIndex--)
                {
                    decimal ppc = ppcs[intCurrentIndex];
                    Dictionary<decimal, StatusInfo> allowedStatuses = GUIStatusTransitionManager.Instance.GetAllowedStatusesButIgnoreContextMenuCheck(ppc, null, null);
                    if (!allowedStatuses.ContainsKey((decimal)((SystemConfiguration)GUIConfiguration.getInstance()).ExamDoneStatusKey) && !allowedStatuses.ContainsKey((decimal)((SystemConfiguration)GUIConfiguration.getInstance()).ReadRequiredStatusKey))
                        ppcs.RemoveAt(intCurrentIndex);
                }

                DataRow[] mCurDrs = mPatientHistoryControl.GetRowsWithFlag(((SystemConfiguration)GUIConfiguration.getInstance()).CurrentStudyFlag);

                DataRow drCur = null;
                if (mCurDrs.Length > 0)
                {
                    drCur = mCurDrs[0];
                }

                string modalityType = "";

                // Without a flagged current study the history has not finished loading; the
                // exception stops the action.
                if (drCur == null)
                {
                    throw new Exception("Patient History is loading, Please Try Again.");
                }

                // Missing columns or nulls leave the defaults in place: an empty modality type and
                // a requested procedure ID of -1.
                if (drCur.Table.Columns.Contains("MODALITY_TYPE"))
                {
                    if (!(drCur["MODALITY_TYPE"] == System.DBNull.Value))
                        modalityType = (string)drCur["MODALITY_TYPE"];
                }



                decimal requestedProcedureId = -1;
                if (mCurDrs[0].Table.Columns.Contains(DSDetails.SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName))
                {
                    requestedProcedureId = (decimal)mCurDrs[0][DSDetails.SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName];
                }
                nextToOpen = mPatientHistoryControl.GetRowWithStatus(ppcs, requestedProcedureId, modalityType, drCur, mIncludedSiteWorkListKeys);
                int currentIndex = 0;
                // Each step asks for the next candidate at a higher index; the loop ends when no
                // row is left or the row found is not yet open.
                while (nextToOpen != null && IsAlreadyOpen(nextToOpen))
                {
                    currentIndex++;
                    nextToOpen = mPatientHistoryControl.GetRowWithStatus(ppcs, requestedProcedureId, modalityType, drCur, mIncludedSiteWorkListKeys, currentIndex);
                }

                // The tab position and the previous PPS are stored only when a next study exists.
                if (nextToOpen != null)
                {
                    prevTabIndex = RISShellView.getInstance().GetTabIndex(this);
                    SetPreviousPPSDetails(nextToOpen);
                }
            }
            finally
            {
                int callEnded = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnComplete_PreAction_1 ended in {0},{1}", RISName, (callEnded - callStarted)));
            }

        }

        /// <summary>
        /// True when any MDI child that is a ContextAwareForm has a context with this row's site
        /// worklist key.
        /// </summary>
        private bool IsAlreadyOpen(DataRow nextToOpen)
        {
            foreach (Form form in RISShellView.getInstance().MdiChildren)
            {
                if (form is ContextAwareForm)
                {
                    if (((ContextAwareForm)form).CurrentContext.SiteWorklistKey == ((decimal)nextToOpen["SITE_WORKLIST_KEY"]))
                        return true;
                }
            }


            return false;
        }

        /// <summary>
        /// btnComplete's designer post-action opens the study chosen beforehand, but only once this
        /// form is disposed, that is, closed by the action. A study not in the included list is
        /// locked with its status key first and opened in a new tab; if opening throws, that lock
        /// is released and the error is passed on. The tab position and the static hand-over are
        /// reset either way.
        /// </summary>
        void btnComplete_PostAction(object sender, EventArgs e)
        {
            int callStarted = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnComplete_PostAction has been started in {0},0", RISName));

            try
            {
                if (IsDisposed)
                {
                    if (nextToOpen != null)
                    {
                        string siteWorklistKey = "SITE_WORKLIST_KEY";
                        if (nextToOpen.Table.Columns.Contains(siteWorklistKey))
                        {
                            if (mIncludedSiteWorkListKeys == null)
                            {
                                mIncludedSiteWorkListKeys = new List<decimal>();
                            }
                            if (mIncludedSiteWorkListKeys.Contains((decimal)nextToOpen[siteWorklistKey]) == false)
                            {
                                //since the cancel button got hit the newly added doc in patient history dosent have a lock
                                Velneto.LandeTor.Datastore.WebReference.LockResult lres = Velneto.LandeTor.Datastore.RISDataStore.getInstance().LockWLData((decimal)nextToOpen[siteWorklistKey], (decimal)nextToOpen["STATUS_KEY"]);

                                if (lres != null && lres.WasLockObtained)
                                {
                                    try
                                    {
                                        tsbDocumentInNew_Click(nextToOpen, null);
                                    }
                                    catch
                                    {
                                        Velneto.LandeTor.Datastore.RISDataStore.getInstance().UnlockWLData((decimal)nextToOpen[siteWorklistKey]);
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                }

                prevTabIndex = -1;
            }
            finally
            {
                int callEnded = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnComplete_PostAction ended in {0},{1}", RISName, (callEnded - callStarted)));

                StaticPrevPPSDetails = null;
            }
        }

        /// <summary>
        /// Pastes the procedures and modifiers from a previous study into the current one.
        /// </summary>
        void btnPaste_Click(object sender, EventArgs e)
        {
            int callStarted = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnPaste_Click has been started in {0},0", RISName));

            try
            {
                // With extended auditing on, every press of Paste is audited, even when nothing is
                // pasted.
                if (((SystemConfiguration)GUIConfiguration.getInstance()).ExtendAuditingForMU)
                {
                    string message = "Paste button has been hit on documentation window";
                    ((Velneto.LandeTor.Datastore.WebReference.ServiceWse)RISDataStore.getInstance()).pasteDocumentationAudit(CurrentContext.PatientPK, message, new string[0]);
                }
                // Before pasting, the method looks for unsaved edits in the current PPS detail
                // (links excluded) and asks whether to overwrite them.
                if (mPrevPPSDetails != null)
                {
                    bool anyChanges = false;
                    if (CurrentContext.DSC.ppsDetail != null)
                    {
                        foreach (DataTable dt in CurrentContext.DSC.ppsDetail.Tables)
                        {
                            if (dt is Velneto.LandeTor.Datastore.WebReference.PPSDetail.SPS_X_PPSDataTable)
                            {
                                continue;
                            }
                            // Tested before each table is scanned: once a change has been found,
                            // the remaining tables are skipped.
                            if (anyChanges == true)
                            {
                                break;
                            }

                            foreach (DataRow dr in dt.Rows)
                            {
                                if (dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Deleted)
                                {
                                    anyChanges = true;
                                }
                                else if (dr.RowState == DataRowState.Added)
                                {
                                    //need to check if its something like _blank != _blank
                                    foreach (DataColumn dc in dt.Columns)
                                    {
                                        DataRowVersion version = DataRowVersion.Current;
                                        if (dr.HasVersion(DataRowVersion.Original))
                                        {
                                            version = DataRowVersion.Original;
                                        }
                                        else if (dr.HasVersion(DataRowVersion.Proposed))
                                        {
                                            version = DataRowVersion.Proposed;
                                        }

                                        if (!dr[dc, version].Equals(dr[dc, version]))
                                        {
                                            anyChanges = true;
                                        }
                                    }

                                    // Only the first Added row of a table is examined before
                                    // moving on to the next table.
                                    break;
                                }
                            }
                        }
                    }

                    if (anyChanges)
                    {
                        DialogResult result = LandeTor.r2Common.Controls.MessageBoxCS.Show("Changes Exist, do you want to paste previous documentation data?", "Changes Exist", MessageBoxButtons.YesNo);
                        if (result == DialogResult.No)
                        {
                            return;
                        }
                    }

                    // These link and item tables are never copied wholesale; PPS_ITEM is already
                    // in the list from the start, and the checks keep them from being added twice.
                    if (!dataTablesToIgnore.Contains("RP_X_PPS"))
                        dataTablesToIgnore.Add("RP_X_PPS");

                    if (!dataTablesToIgnore.Contains("SPS_X_PPS"))
                        dataTablesToIgnore.Add("SPS_X_PPS");


                    if (!dataTablesToIgnore.Contains("PPS_ITEM_EXTRA"))
                        dataTablesToIgnore.Add("PPS_ITEM_EXTRA");
                    if (!dataTablesToIgnore.Contains("PPS_ITEM"))
                        dataTablesToIgnore.Add("PPS_ITEM");

                    if (mPrevPPSDetails != null)
                    {
                        // AcceptChanges makes every remaining row Unchanged and drops rows marked
                        // Deleted, so the later Select sees only surviving rows.
                        mPrevPPSDetails.AcceptChanges();

                        foreach (DataTable dt in mPrevPPSDetails.Tables)
                        {
                            if (dt.TableName.Equals(DSDetails.PPSDetail.LINKED_REPORT.TableName)) // No need to paste LINKED REPORTS
                                continue;

                            // The PPS table has one row on each side and is copied field by field
                            // onto the current PPS row instead of replacing it.
                            if (dt == mPrevPPSDetails.PPS)
                            {
                                CopyValuesForRow(CurrentContext.DSC.ppsDetail.PPS[0], dt.Rows[0]);
                            }
                            else
                            {
                                // Table names are compared upper-case, matching how the ignore
                                // list stores them.
                                if (!dataTablesToIgnore.Contains(dt.TableName.ToUpper()))
                                {
                                    if (!CurrentContext.DSC.ppsDetail.Tables.Contains(dt.TableName))
                                    {
                                        CurrentContext.DSC.ppsDetail.Tables.Add(dt.Clone());
                                    }

                                    bool blnFlag = false;
                                    foreach (string toEliminate in dataTablesToIgnore)
                                    {
                                        // Entries added by GetControls have the form
                                        // "DataSet.Table.filter". Example: with a dataset named
                                        // DS, the entry "DS.T.ITEM_KEY = 12" deletes the current
                                        // rows of T selected by "ITEM_KEY = 12", and that table is
                                        // then not cleared wholesale.
                                        string toCompare = dt.DataSet.DataSetName + "." + dt.TableName + ".";

                                        if (toEliminate.StartsWith(toCompare))
                                        {
                                            blnFlag = true;
                                            //remove rows with key those values
                                            string toRemove = toEliminate.Substring(toCompare.Length);
                                            DataRow[] rowsToRemove = CurrentContext.DSC.ppsDetail.Tables[dt.TableName].Select(toRemove);
                                            foreach (DataRow toRemoveRow in rowsToRemove)
                                            {
                                                toRemoveRow.Delete();
                                            }
                                        }
                                    }

                                    if (blnFlag == false)
                                    {
                                        // Clears the current table before copying. Rows with a
                                        // positive key are marked Deleted, so the deletion can be
                                        // saved. Rows with a zero or negative key are made Added
                                        // and then deleted, which detaches them at once; that
                                        // detaching is why the loop runs backwards. Example: key
                                        // 15 stays as a Deleted row, key -3 disappears.
                                        for (int intRow = CurrentContext.DSC.ppsDetail.Tables[dt.TableName].Rows.Count - 1; intRow >= 0; intRow--)
                                        {
                                            DataRow row = CurrentContext.DSC.ppsDetail.Tables[dt.TableName].Rows[intRow];
                                            if (row.RowState == DataRowState.Deleted)
                                                continue;

                                            // The first primary key column is read through its
                                            // text form, so any numeric key type parses.
                                            decimal tableKeyValue = Decimal.Parse(row[CurrentContext.DSC.ppsDetail.Tables[dt.TableName].PrimaryKey[0].ColumnName].ToString());
                                            if (tableKeyValue > 0)
                                            {
                                                row.Delete();
                                            }
                                            else
                                            {
                                                //deleting something that doesnt match the databse wont do much, don't need deletion markers for stuff not in the database
                                                //therefor leave it as "added"
                                                //and subsiquently delete it
                                                if (row.RowState == DataRowState.Unchanged)
                                                {
                                                    row.SetAdded();
                                                }

                                                row.Delete();
                                            }
                                        }
                                    }

                                    // Only rows of the previous PPS are copied; an empty filter
                                    // makes Select return every row.
                                    string filter = "";
                                    if (dt.Columns.Contains("PPS_KEY"))
                                    {
                                        filter = "PPS_KEY = " + mPrevPPSDetails.PPS[0].PPS_KEY;
                                    }

                                    foreach (DataRow dr in dt.Select(filter))
                                    {
                                        DataRow drNew = CurrentContext.DSC.ppsDetail.Tables[dt.TableName].NewRow();

                                        CopyValuesForRow(drNew, dr);

                                        // A row that cannot be added, for example one whose key
                                        // already exists, is dropped and the paste continues.
                                        try
                                        {
                                            CurrentContext.DSC.ppsDetail.Tables[dt.TableName].Rows.Add(drNew);
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }

                    //when paste is hit procedure colour indicators need to be switched back to there original colours
                    btnPaste_MouseUp(null, null);

                    // The flag is reset in finally so that an exception during the reload cannot
                    // leave tab activation suppressed.
                    DWContainer.SupressDefaultTabActivation = true;
                    try
                    {
                        mDWC.LoadData(CurrentContext.DSC);
                        mDWC.SetHasChanges(true);
                    }
                    finally
                    {
                        DWContainer.SupressDefaultTabActivation = false;
                    }
                }
            }
            finally
            {
                int callEnded = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnPaste_Click ended in {0},{1}", RISName, (callEnded - callStarted)));
            }
        }

        /// <summary>
        /// Copies src onto dest column by column, matching by name. LINKED_ID, REPORT_KEY and
        /// STUDY_INSTANCE_UID are skipped, and PPS_CODE_KEY falls into an empty branch, so it is
        /// not copied either. Writable columns are copied, with each changed value audited when
        /// extended auditing is on. A read-only PPS_KEY gets this form's key, unlocked briefly in
        /// try/finally. Other read-only columns, including those that GetControls locks, keep
        /// dest's value.
        /// </summary>
        private void CopyValuesForRow(DataRow dest, DataRow src)
        {
            foreach (DataColumn dc in src.Table.Columns)
            {
                if (dc.ColumnName == DSDetails.PPSDetail.PPS.PPS_CODE_KEYColumn.ColumnName)
                {
                }
                else if (dc.ColumnName == DSDetails.PPSDetail.PPS.LINKED_IDColumn.ColumnName)
                {
                    continue;
                }
                else if (dc.ColumnName == DSDetails.PPSDetail.PPS.REPORT_KEYColumn.ColumnName)
                {
                    continue;
                }
                else if (dc.ColumnName == DSDetails.PPSDetail.PPS.STUDY_INSTANCE_UIDColumn.ColumnName)
                {
                    continue;
                }
                else if (!dc.ReadOnly)
                {
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).ExtendAuditingForMU)
                    {
                        if (!dest[dc.ColumnName].Equals(src[dc]))
                        {
                            // Nulls and empty strings are both logged as "[empty string]". Example
                            // message: "Changing T.C from [empty string] to abc".
                            string stringValue = dest[dc.ColumnName] == null ? "[empty string]" : dest[dc.ColumnName].ToString();
                            string newValue = src[dc.ColumnName] == null ? "[empty string]" : src[dc.ColumnName].ToString();
                            if (stringValue == string.Empty)
                            {
                                stringValue = "[empty string]";
                            }
                            if (newValue == string.Empty)
                            {
                                newValue = "[empty string]";
                            }
                            string message = "Changing " + dc.Table.TableName + "." + dc.ColumnName + " from " + stringValue + " to " + newValue;
                            ((Velneto.LandeTor.Datastore.WebReference.ServiceWse)RISDataStore.getInstance()).pasteDocumentationAudit(CurrentContext.PatientPK, message, new string[0]);
                        }
                    }
                    dest[dc.ColumnName] = src[dc];
                }
                else if (dc.ColumnName == DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName)
                {
                    // ReadOnly is restored in finally so that a failed assignment still leaves the
                    // column locked.
                    dest.Table.Columns[dc.ColumnName].ReadOnly = false;
                    try
                    {
                        dest[dc.ColumnName] = GetPPSKey();
                    }
                    finally
                    {
                        dest.Table.Columns[dc.ColumnName].ReadOnly = true;
                    }
                }
            }
        }

        /// <summary>
        /// Outline colour of each control before Paste was pressed, saved on mouse-down and put
        /// back on mouse-up, after which the dictionary is replaced with an empty one.
        /// </summary>
        Dictionary<Control, Color> prevColoursByControl = new Dictionary<Control, Color>();

        /// <summary>
        /// Gets a list of controls which will be pasted from previous study
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        protected List<Control> GetControls(string p)
        {
            // Works in two passes. The first walks every control in mDWC bound to data set p.
            // Controls excluded from paste either add their grid table to the ignore list, make
            // the matching previous column read-only, or remove the matching previous rows. Other
            // controls are kept, and their row filter is added to the ignore list. The second pass
            // drops kept controls whose table is ignored or missing, or whose field is missing or
            // read-only. Both passes change mPrevPPSDetails and dataTablesToIgnore, so every call
            // shapes what Paste later copies.
            List<Control> toReturn = new List<Control>();

            foreach (Control control in ControlHelper.GetControls(mDWC))
            {
                Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw = ControlHelper.FindParentDataWindow(control);
                if (dw != null)
                {
                    string table = dw.fieldInfoProvider.GetDataSet(control);
                    string datatable = dw.fieldInfoProvider.GetDataTable(control);
                    string field = dw.fieldInfoProvider.GetField(control);

                    if (control is DataGrid)
                    {
                        // A grid has no single field; the placeholder only lets it pass the empty
                        // check below.
                        field = "whatever";
                    }

                    if (!TypeHelper.IsNullOrEmpty(table, datatable, field))
                    {
                        string linkedToDataGridRow = dw.fieldInfoProvider.GetLinkedToDataGridRow(control);
                        string whereToIgnore = "";
                        if (linkedToDataGridRow == null || linkedToDataGridRow.Length == 0)
                        {
                            // For a control not tied to a grid row, the filter string returned
                            // here identifies the row its value lives in; it stays empty for
                            // grid-linked controls.
                            whereToIgnore = dw.SaveControlToDataset(control, true);
                        }

                        if (table.ToUpper().Trim().Equals(p.ToUpper().Trim()))
                        {
                            if (dw.fieldInfoProvider.GetExcludeFromPaste(control))
                            {
                                //if it's a datagrid that is set to not copy over - then it's the sps items grid - instead of compicating life
                                //we will just not copy over any of the Sps items (note that adding removed, changed items works fine)
                                if (control is DataGrid)
                                {
                                    if (!dataTablesToIgnore.Contains(datatable))
                                        dataTablesToIgnore.Add(datatable.ToUpper());
                                }
                                else
                                {
                                    if (whereToIgnore == null || whereToIgnore.Length == 0)
                                    {
                                        mPrevPPSDetails.Tables[datatable].Columns[field].ReadOnly = true;
                                    }
                                    else
                                    {
                                        if (whereToIgnore != ("PPS_KEY = " + GetPPSKey()))
                                        {
                                            // The filter is turned toward the previous PPS by
                                            // replacing this form's key text with the previous
                                            // key. Example: "ITEM_KEY = 12 AND PPS_KEY = 7", with
                                            // this key 7 and previous key 3, becomes "ITEM_KEY =
                                            // 12 AND PPS_KEY = 3".
                                            string newWhereToIgnore = whereToIgnore.Replace(GetPPSKey().ToString(), mPrevPPSDetails.PPS[0].PPS_KEY.ToString());

                                            foreach (DataRow dr in mPrevPPSDetails.Tables[datatable].Select(newWhereToIgnore))
                                            {
                                                mPrevPPSDetails.Tables[datatable].Rows.Remove(dr);
                                            }
                                        }

                                    }
                                }
                            }
                            else
                            {
                                if (whereToIgnore != null && whereToIgnore.Length > 0)
                                {
                                    string toExclude = table + "." + datatable + "." + whereToIgnore;
                                    if (!dataTablesToIgnore.Contains(toExclude))
                                        dataTablesToIgnore.Add(toExclude);
                                }

                                toReturn.Add(control);
                            }
                        }
                    }
                }
            }

            // Runs backwards so that RemoveAt does not skip the control after each removal.
            for (int intControlIndex = toReturn.Count - 1; intControlIndex >= 0; intControlIndex--)
            {
                Control control = toReturn[intControlIndex];

                Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw = ControlHelper.FindParentDataWindow(control);
                string table = dw.fieldInfoProvider.GetDataSet(control);
                string datatable = dw.fieldInfoProvider.GetDataTable(control);
                string field = dw.fieldInfoProvider.GetField(control);

                //if the data table was in the list of tables do to ignore
                if (dataTablesToIgnore.Contains(datatable))
                {
                    toReturn.RemoveAt(intControlIndex);
                }
                //if the datatable is not present next remove it
                else if (!mPrevPPSDetails.Tables.Contains(datatable))
                {
                    toReturn.RemoveAt(intControlIndex);
                }
                //if the field is not present remove it
                else if (!(control is DataGrid) && !mPrevPPSDetails.Tables[datatable].Columns.Contains(field))
                {
                    toReturn.RemoveAt(intControlIndex);
                }
                else if (!(control is DataGrid) && mPrevPPSDetails.Tables[datatable].Columns[field].ReadOnly)
                {
                    toReturn.RemoveAt(intControlIndex);
                }
            }
            return toReturn;
        }


        /// <summary>
        /// While Paste is held down, every control it would overwrite gets the active outline
        /// colour. The value SetOutline returns is kept and handed back to it on mouse-up.
        /// </summary>
        void btnPaste_MouseDown(object sender, MouseEventArgs e)
        {
            if (mPrevPPSDetails != null)
            {
                List<Control> documentedControls = GetControls(DSDetails.PPSDetail.DataSetName);

                foreach (Control cont in documentedControls)
                {
                    prevColoursByControl[cont] = ControlHelper.SetOutline(cont, StyleManager.ActiveBackColor);
                }
            }
        }

        /// <summary>
        /// Also called by btnPaste_Click with null arguments; outlines are restored only for
        /// controls that were recorded on mouse-down.
        /// </summary>
        void btnPaste_MouseUp(object sender, MouseEventArgs e)
        {
            if (mPrevPPSDetails != null)
            {
                List<Control> documentedControls = GetControls(DSDetails.PPSDetail.DataSetName);

                foreach (Control cont in documentedControls)
                {
                    if (prevColoursByControl.ContainsKey(cont))
                    {
                        ControlHelper.SetOutline(cont, prevColoursByControl[cont]);
                    }
                }
                prevColoursByControl = new Dictionary<Control, Color>();
            }
        }

        private void btnCompleteNext_Load(object sender, EventArgs e)
        {
            btnComplete.PerformClick();
        }

        private void btnComplete_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Signing on documentation comes from system configuration; when on,
        /// tsbDocumentInNew_Click passes the signature on to the next form.
        /// </summary>
        public override bool SigningEnabled()
        {
            return ((SystemConfiguration)GUIConfiguration.getInstance()).SignatureOnDocumentation;
        }

        private void ContextAwareDocumentation_OnDataClosed(object sender, EventArgs e)
        {
            
        }

        private void btnChangeStudy_OnActionOld(object sender, EventArgs e)
        {
            mDWC.SelectNextControl(mDWC, true, true, true, true);
            mDWC.SaveNoValidation(CurrentContext.DSC);
            ChangeStudy cs = new ChangeStudy();
            cs.SpsId = CurrentContext.SPSID;
            if (!CurrentContext.DSC.spsDetail.SPS[0].IsMODALITY_KEYNull())
            {
                cs.modalityKey = CurrentContext.DSC.spsDetail.SPS[0].MODALITY_KEY;
            }
            if (!CurrentContext.DSC.ppsDetail.PPS[0].IsMODALITY_KEYNull())
            {
                cs.modalityKey = CurrentContext.DSC.ppsDetail.PPS[0].MODALITY_KEY;
            }
            cs.DefaultRP = CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY;
            cs.DefaultSP = CurrentContext.DSC.ppsDetail.PPS[0].PPS_CODE_KEY;

            cs.ShowDialogWithLocking(this, CurrentContext.DSC);
            if (cs != null)
                cs.Dispose();
        }

        /// <summary>
        /// True when the key equals the context's site worklist key, or when any associated-study
        /// lock manager has that most-specific key.
        /// </summary>
        public bool HasLockByMostSigKey(decimal mostSigKey)
        {
            bool isInList = false;
            if (mostSigKey == CurrentContext.SiteWorklistKey)
            {
                isInList = true;
            }
            else
            {
                foreach (GUILockManager manager in guiLocks)
                {
                    if (manager.MostSpecificKey == mostSigKey)
                    {
                        isInList = true;
                        break;
                    }
                }
            }
            return isInList;
        }

        /// <summary>
        /// Opens the change-study dialog pre-filled from the current PPS. The modality is the PPS
        /// value; when it is null it comes from the SPS for a newly added PPS, or else from the
        /// Original PPS value if that is a decimal, and otherwise stays 0. On OK, this PPS's items
        /// and their extras are replaced by the dialog's items, optionally the SPS items too, the
        /// procedure code is updated if it changed, and the data window is reloaded.
        /// </summary>
        private void btnChangeStudy_OnAction(object sender, EventArgs e)
        {
            int callStarted = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnChangeStudy_OnAction has been started in {0},0", RISName));

            try
            {
                ChangeStudy cs = new ChangeStudy();
                cs.SpsId = CurrentContext.SPSID;
                Decimal modalityKey = new Decimal();
                if (CurrentContext.DSC.ppsDetail.PPS[0].IsMODALITY_KEYNull())
                {
                    if (CurrentContext.DSC.ppsDetail.PPS[0].RowState == DataRowState.Added)
                    {
                        modalityKey = CurrentContext.DSC.spsDetail.SPS[0].MODALITY_KEY;
                    }
                    else
                    {
                        object obj = CurrentContext.DSC.ppsDetail.PPS[0][CurrentContext.DSC.ppsDetail.PPS.MODALITY_KEYColumn, System.Data.DataRowVersion.Original];
                        if (obj is decimal)
                            modalityKey = (decimal)obj;
                    }
                }
                else
                {
                    modalityKey = CurrentContext.DSC.ppsDetail.PPS[0].MODALITY_KEY;
                }

                cs.modalityKey = modalityKey;
                PPSDetail.PPSRow ppsRow = CurrentContext.DSC.ppsDetail.PPS.FindByPPS_KEY(CurrentContext.PPSKEY);
                cs.DefaultRP = CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE.FindByREQUESTED_PROCEDURE_ID(CurrentContext.RequestedProcID).RP_CODE_KEY;
                cs.DefaultSP = ppsRow.PPS_CODE_KEY;

                cs.InitalSelection = new OrderDetail();
                // One ordered item is built per PPS item of this PPS that has a procedure code,
                // carrying its laterality. Example: items (10, lateral 1) and (11, none) give two
                // rows, and the dialog's Procedure_code_key becomes 10. With no items, one
                // placeholder with key -1 carries only the default codes.
                List<Tuple<decimal, decimal?>> procLatTuples = new List<Tuple<decimal, decimal?>>();

                foreach (PPSDetail.PPS_ITEMRow row in CurrentContext.DSC.ppsDetail.PPS_ITEM.Select(DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName + " = " + CurrentContext.PPSKEY))
                {
                    if (!row.IsNull(DSDetails.PPSDetail.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName))
                    {
                        decimal? lateralityKey = null;
                        if (!row.IsLATERALITY_KEYNull())
                        {
                            lateralityKey = row.LATERALITY_KEY;
                        }
                        procLatTuples.Add(new Tuple<decimal, decimal?>(row.PROCEDURE_CODE_KEY, lateralityKey));
                    }

                }
                decimal orgSP = cs.DefaultSP;
                if (procLatTuples.Count == 0)
                {
                    procLatTuples.Add(new Tuple<decimal, decimal?>(-1, null));
                }

                foreach (Tuple<decimal, decimal?> tupli in procLatTuples)
                {
                    OrderDetail.ORDERED_PROCEDURE_ITEMRow newlyAssigned = cs.InitalSelection.ORDERED_PROCEDURE_ITEM.NewORDERED_PROCEDURE_ITEMRow();
                    newlyAssigned.RP_CODE_KEY = cs.DefaultRP;
                    newlyAssigned.SPS_CODE_KEY = cs.DefaultSP;
                    if (tupli.Item1 != -1)
                    {
                        if (cs.Procedure_code_key == -1)
                        {
                            cs.Procedure_code_key = tupli.Item1;
                        }
                        newlyAssigned.PROCEDURE_CODE_KEY = tupli.Item1;
                        if (tupli.Item2.HasValue)
                            newlyAssigned.LATERALITY_KEY = tupli.Item2.Value;
                    }

                    cs.InitalSelection.ORDERED_PROCEDURE_ITEM.AddORDERED_PROCEDURE_ITEMRow(newlyAssigned);
                }

                var targetState = (cs as ISchedulingSettingsStateContainer);
                var sourceState = (ControlHelper.FindParentForm(this) as ISchedulingSettingsStateContainer);
                SchedulingSettingsState.CopyOrCreateSchedulingSettingsState(sourceState, targetState);
                cs.SchedulingSettingsState.HideModalityOrganizationFilterTree = true;

                DialogResult drr = cs.ShowDialogWithLocking(this, CurrentContext.DSC);
                if (drr == DialogResult.OK)
                {
                    // Suppression is turned on while items are deleted and re-added, and lifted by
                    // unSuppressAndLoadCtrs once the PPS items are in place.
                    Suppressor.getInstance().suppress();

                    foreach (PPSDetail.PPS_ITEMRow row in CurrentContext.DSC.ppsDetail.PPS_ITEM.Select())
                    {
                        if (!row.RowState.Equals(DataRowState.Deleted) && row.PPS_KEY == CurrentContext.PPSKEY)
                        {
                            foreach (PPSDetail.PPS_ITEM_EXTRARow procExtraRow in row.GetPPS_ITEM_EXTRARows())
                            {
                                procExtraRow.Delete();
                            }
                            row.Delete();
                        }
                    }

                    PPSDetail.PPS_ITEMRow[] lateralityRow;
                    // Numbering continues after the highest sequence among the rows left. Example:
                    // other PPS items with sequences 1 and 2 give 3 and 4 to two new items; an
                    // empty table starts at 1.
                    lateralityRow = (PPSDetail.PPS_ITEMRow[])CurrentContext.DSC.ppsDetail.PPS_ITEM.Select("", "SEQUENCE_ID desc", DataViewRowState.CurrentRows);
                    decimal nextSeqId = lateralityRow.Length > 0 ? lateralityRow[0].SEQUENCE_ID + 1 : 1;

                    for (int i = 0; i < cs.NewSPS_ItemData.Count; i++)
                    {
                        if (!cs.NewSPS_ItemData[i].RowState.Equals(DataRowState.Deleted))
                        {
                            PPSDetail.PPS_ITEMRow newRow = CurrentContext.DSC.ppsDetail.PPS_ITEM.NewPPS_ITEMRow();
                            newRow.PPS_KEY = CurrentContext.DSC.ppsDetail.PPS[0].PPS_KEY;
                            // The new PPS item takes the dialog row's SPS_ITEM_KEY as its own key.
                            newRow.PPS_ITEM_KEY = cs.NewSPS_ItemData[i].SPS_ITEM_KEY;
                            newRow.SEQUENCE_ID = nextSeqId++;
                            newRow.PROCEDURE_CODE_KEY = cs.NewSPS_ItemData[i].PROCEDURE_CODE_KEY;
                            if (!cs.NewSPS_ItemData[i].IsLATERALITY_KEYNull())
                            {
                                newRow.LATERALITY_KEY = cs.NewSPS_ItemData[i].LATERALITY_KEY;
                            }

                            CurrentContext.DSC.ppsDetail.PPS_ITEM.AddPPS_ITEMRow(newRow);
                        }
                    }
                    Suppressor.getInstance().unSuppressAndLoadCtrs();
                    // With UpdateSPSOnChangeStudy on, the same replacement and numbering are
                    // applied to this SPS's items.
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).UpdateSPSOnChangeStudy == true)
                    {
                        foreach (SPSDetail.SPS_ITEMRow row in CurrentContext.DSC.spsDetail.SPS_ITEM.Select())
                        {
                            if (!row.RowState.Equals(DataRowState.Deleted) && row.SPS_ID == CurrentContext.SPSID)
                            {
                                foreach (SPSDetail.SPS_ITEM_EXTRARow procExtraRow in row.GetSPS_ITEM_EXTRARows())
                                {
                                    procExtraRow.Delete();
                                }
                                row.Delete();
                            }
                        }

                        SPSDetail.SPS_ITEMRow[] spslateralityRow;
                        spslateralityRow = (SPSDetail.SPS_ITEMRow[])CurrentContext.DSC.spsDetail.SPS_ITEM.Select("", "SEQUENCE_ID desc", DataViewRowState.CurrentRows);
                        decimal spsnextSeqId = spslateralityRow.Length > 0 ? spslateralityRow[0].SEQUENCE_ID + 1 : 1;

                        for (int i = 0; i < cs.NewSPS_ItemData.Count; i++)
                        {
                            if (!cs.NewSPS_ItemData[i].RowState.Equals(DataRowState.Deleted))
                            {
                                SPSDetail.SPS_ITEMRow newRow = CurrentContext.DSC.spsDetail.SPS_ITEM.NewSPS_ITEMRow();
                                newRow.SPS_ID = CurrentContext.DSC.spsDetail.SPS[0].SPS_ID;
                                newRow.SPS_ITEM_KEY = cs.NewSPS_ItemData[i].SPS_ITEM_KEY;
                                newRow.SEQUENCE_ID = spsnextSeqId++;
                                newRow.PROCEDURE_CODE_KEY = cs.NewSPS_ItemData[i].PROCEDURE_CODE_KEY;
                                if (!cs.NewSPS_ItemData[i].IsLATERALITY_KEYNull())
                                {
                                    newRow.LATERALITY_KEY = cs.NewSPS_ItemData[i].LATERALITY_KEY;
                                }
                                CurrentContext.DSC.spsDetail.SPS_ITEM.AddSPS_ITEMRow(newRow);
                            }
                        }
                    }

                    // Only a changed procedure code updates the PPS row, and it takes the
                    // description from the procedure-code picker's table.
                    if (orgSP != cs.DefaultSP)
                    {
                        ppsRow.PPS_CODE_KEY = cs.DefaultSP;
                        SPSCodes.SPS_CODERow spCode = ProcedureCodePickerCtr.mSpCodes.SPS_CODE.FindBySPS_CODE_KEY(cs.DefaultSP);
                        ppsRow.DESCRIPTION = spCode.DESCRIPTION;
                    }

                    mDWC.LoadData(CurrentContext.DSC);
                    mDWC.SetHasChanges(true);
                }
                if (cs != null)
                    cs.Dispose();
            }
            finally
            {
                int callEnded = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnChangeStudy_OnAction ended in {0},{1}", RISName, (callEnded - callStarted)));
            }
        }

        /// <summary>
        /// Runs the change-study flow and then the "ChangeStudyInDocumentation" rule sets; while
        /// they report a next step, the whole flow repeats through recursion, reopening the dialog
        /// each time.
        /// </summary>
        private void btnChangeStudy_OnAction_ExecuteRuleSets(object sender, EventArgs e)
        {
            this.btnChangeStudy_OnAction(sender,e);
            bool hasNext = this.ContextAwareExecuteRuleSets("ChangeStudyInDocumentation");
            if (hasNext)
            {
                this.btnChangeStudy_OnAction_ExecuteRuleSets(sender, e);
            }
        }


        private void MergeProcedures(SPSDetail.SPS_ITEMDataTable sPS_ITEMDataTable)
        {
            List<decimal> procedures = new List<decimal>();
            foreach (SPSDetail.SPS_ITEMRow row in sPS_ITEMDataTable.Select())
            {
                procedures.Add(row.PROCEDURE_CODE_KEY);
            }
            List<decimal> existingPros = new List<decimal>();
            foreach (PPSDetail.PPS_ITEMRow row in CurrentContext.DSC.ppsDetail.PPS_ITEM.Select())
            {
                existingPros.Add(row.PROCEDURE_CODE_KEY);
            }

            foreach (decimal change in procedures)
            {
                if (!existingPros.Contains(change))
                {
                    AddProcedure(change);
                }
            }

            foreach (decimal old in existingPros)
            {
                if (!procedures.Contains(old))
                {
                    DelProcedure(old);
                }
            }
        }

        private void AddProcedure(decimal p)
        {
            PPSDetail.PPS_ITEMRow newRow = CurrentContext.DSC.ppsDetail.PPS_ITEM.NewPPS_ITEMRow();
            newRow.PPS_KEY = CurrentContext.PPSKEY;
            newRow.PROCEDURE_CODE_KEY = p;
            CurrentContext.DSC.ppsDetail.PPS_ITEM.AddPPS_ITEMRow(newRow);
        }

        private void DelProcedure(decimal p)
        {
            List<PPSDetail.PPS_ITEMRow> rr = new List<PPSDetail.PPS_ITEMRow>();
            foreach (PPSDetail.PPS_ITEMRow row in CurrentContext.DSC.ppsDetail.PPS_ITEM.Select(DSDetails.PPSDetail.PPS_ITEM.PPS_KEYColumn.ColumnName + " = " + CurrentContext.PPSKEY + " AND " + DSDetails.PPSDetail.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName + " = " + p))
            {
                rr.Add(row);
            }

            foreach (PPSDetail.PPS_ITEMRow row in rr)
            {
                foreach (DataRow childRow in row.GetPPS_ITEM_EXTRARows())
                {
                    //negative primary key - delete directly
                    if ((decimal)childRow[childRow.Table.PrimaryKey[0]] < 0)
                    {
                        childRow.Table.Rows.Remove(childRow);
                    }
                    else
                    {
                        childRow.Delete();
                    }
                }

                if (row.PPS_ITEM_KEY < 0)
                {
                    CurrentContext.DSC.ppsDetail.PPS_ITEM.Rows.Remove(row);
                }
                else
                {
                    row.Delete();
                }
            }
        }

        /// <summary>
        /// Visibility changes of Start, Discontinue and Complete-only all lead to CheckLayout.
        /// </summary>
        private void btnDiscontinue_VisibleChanged(object sender, EventArgs e)
        {
            this.CheckLayout();
        }


        /// <summary>
        /// Fits the Complete drop-down to the buttons the user may see. When Complete-only is
        /// permitted, the drop-down is shown. With neither Start nor Discontinue permitted, its
        /// width is recorded once and it shrinks to btnCompleteOnly's width, and it is hidden if
        /// Complete-only is not permitted either. Otherwise the recorded width is restored.
        /// Example: with the designer sizes, 102 shrinks to 83 and later returns to 102.
        /// </summary>
        private void CheckLayout()
        {
            bool v1 = AuthorizationManager.IsVisiblePermission(btnStart);
            bool v2 = AuthorizationManager.IsVisiblePermission(btnDiscontinue);
            bool v3 = AuthorizationManager.IsVisiblePermission(btnCompleteOnly);
            if (v3)
            {
                uddbComplete.Visible = true;
            }
            if (!v1 && !v2)
            {
                if (prevWidthOfUltra == 0)
                {
                    prevWidthOfUltra = uddbComplete.Size.Width;
                }
                if (!(uddbComplete.Size.Width == btnCompleteOnly.Size.Width))
                    uddbComplete.Size = new Size(btnCompleteOnly.Size.Width, uddbComplete.Size.Height);
                if (!v3)
                    uddbComplete.Visible = false;
            }
            else
            {
                if (prevWidthOfUltra != 0)
                {
                    if(!(uddbComplete.Size.Width == prevWidthOfUltra))
                        uddbComplete.Size = new Size(prevWidthOfUltra, uddbComplete.Size.Height);
                }
            }
        }

        private void btnStart_VisibleChanged(object sender, EventArgs e)
        {
            this.CheckLayout();
        }

        /// <summary>
        /// 0 means no width has been recorded yet; CheckLayout records the drop-down width before
        /// its first shrink.
        /// </summary>
        private int prevWidthOfUltra = 0;

        private void btnCompleteOnly_VisibleChanged(object sender, EventArgs e)
        {
            this.CheckLayout();
        }
    }
}
