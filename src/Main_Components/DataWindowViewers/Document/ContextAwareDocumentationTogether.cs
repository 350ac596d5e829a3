/*
 * A window for documenting several scheduled procedure steps (SPS) together and saving their
 * performed steps (PPS) at the same time. getData runs a protocol-hold check, then the base load,
 * and OnDataRetrieved runs StudiesEligibilityCheck, which can close the form. DataChanged drops
 * studies that fall outside the window's document-together group. Before any save button acts,
 * btnComplete_PreAction validates laterality and modifiers and then DocumentTogetherCopy copies
 * the primary study's PPSDetail rows onto every other PPS key. Complete finds the next study in
 * patient history and opens it in a new window, passing on the signature and a PPS snapshot that
 * the Paste button can apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTabbedMdi;

using Newtonsoft.Json;

using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Forms.DocumentTogether;

using WebDSC = Velneto.LandeTor.Datastore.WebReference;
using DSDetail = Velneto.LandeTor.Datastore.DSDetails;
using ShellActions = Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using ValidationRulesHandle = Velneto.LandeTor.UI.ValidationRulesHandle;
using WorkItems = Velneto.LandeTor.UI.Main_Components.WorkItems;
using DataWindowBase = Velneto.LandeTor.DataWindow.DataWindowBase;
using DataControllerTransformations = Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Velneto.LandeTor.r2Common.ControlIntercept;

using ErrorProviderFixedControl = Velneto.LandeTor.r2Common.Controls.ErrorProviderFixed;
using MessageBoxCS = Velneto.LandeTor.r2Common.Controls.MessageBoxCS;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document {
    /// <summary>
    /// The first context (mContext) is the primary study. Its PPS row is the one other studies copy
    /// from on save, and its Multi_SPS_PPS row is row 0.
    /// </summary>
    public class ContextAwareDocumentationTogether : ContextAwareForm {
        public static readonly string FactoryIdentifier = "DocumentationTogether";
        /// <summary>
        /// Stays null until StudiesEligibilityCheck or DataChanged finds a common group. Add Study
        /// compares new studies' groups with it to decide whether they may join this window.
        /// </summary>
        private decimal?    mCurrentDocumentTogetherGroupKey = null;
        /// <summary>
        /// Set only when every loaded context has the same order ID. OpenCAFForNewStudies uses it
        /// as the OrderID of the contexts it creates.
        /// </summary>
        private decimal     mCurrentOrderKey;
        /// <summary>
        /// AreLateralityAndModifierValid fills this with the translated name of the missing
        /// attribute, and btnComplete_PreAction puts it into its warning message.
        /// </summary>
        private string      sMissingModifierTypes       = null;
        /// <summary>
        /// Static, so the snapshot outlives this form. SetPreviousPPSDetails fills it before
        /// Complete closes the form, and tsbDocumentTogetherInNew_Click hands it to the next window
        /// through PrevPPSDetails.
        /// </summary>
        private static WebDSC.PPSDetail StaticPrevPPSDetails = null;
        /// <summary>
        /// When true, SetPrimaryStudy does not show the primary-study selection dialog even when
        /// several contexts are loaded.
        /// </summary>
        private bool mHidePrimaryStudyForm = false;
        /// <summary>
        /// The tab count of the last MDI tab group, taken just before Add Study opens new windows.
        /// tmrSmallWait_Tick searches from this index so that it only looks at tabs added
        /// afterwards.
        /// </summary>
        private int mnTabCountBeforeAdd;
        /// <summary>
        /// PPS columns that CopyRowsFieldByField never copies from the primary PPS row. Keys,
        /// identifiers, audit, report links, dose and status therefore stay separate for each
        /// study.
        /// </summary>
        private readonly string[] PPSTableAlwaysSkipCopyFields = { "PPS_KEY", "PATIENT_PERSON_KEY", "PERFORMED_PROCEDURE_STEP_ID",
                "PPS_INSTANCE_UID", "STUDY_INSTANCE_UID", "PPS_CODE_KEY", "DESCRIPTION", "PATIENT_FOLDER_KEY", "REPORT_KEY",
                "DICTATION_KEY", "CREATED_BY_PERSON_KEY", "CREATED_DATE", "WORKLIST_FLAGSET", "LINKED_ID", "BIRADS_KEY",
                "CREATED_BY_MPPS", "DEMONSTRATION_NOTES", "CONSIDERED_FOR_REVIEW", "RADIATION_DOSE", "RADIATION_DOSE_UNITS",
                "INV_AUTO_POPULATE_FLAG", "EXTERNAL_REPORTING_ACTION", "CR_MESSAGE_KEY", "STATUS_KEY"};
        /// <summary>
        /// PPSDetail tables that DocumentTogetherCopy leaves alone. The list is an instance field
        /// and DocumentTogetherCopy appends grid tables marked skip-copy to it, so those additions
        /// last for the life of the form.
        /// </summary>
        private List<string> alwaysSkipCopyTables = new List<string>(new string[] {"PPS_ACR_CODES", "PPS_ITEM", "PPS_ITEM_EXTRA", "RADIATION_DOSE", "RP_X_PPS", "SPS_X_PPS",
                  "LINKED_REPORT", "PPS_ITEM_MODIFIERS", "INTERPRETATION", "INTERPRETATION_RESOLUTION", "Multi_SPS_PPS",
                  "QA_STUDY_GENERAL_AUDIT", "QA_STUDY_INDIVIDUAL_AUDIT", "INVENTORY_ITEMS"});
        /// <summary>
        /// DocumentTogetherCopy picks one value per table. SkipCopySingle carries a list of column
        /// names to skip. SkipCopyFilter carries FilteredFieldToSkipCopy entries that select rows.
        /// CopyAll is the default when no control marks the table.
        /// </summary>
        private enum DocumentTogetherRowAction {
            SkipCopySingle,
            SkipCopyFilter,
            CopyAll,
        }
        /// <summary>
        /// The worklist row that btnComplete_PreAction_1 chose to document next.
        /// btnComplete_PostAction opens it only after this form has been disposed.
        /// </summary>
        private DataRow nextToOpen = null;
        /// <summary>
        /// The user's answer from the protocol-hold check in getData. It is reset to None on every
        /// load, and OpenReadOnly later makes every context's DSC read-only.
        /// </summary>
        private ProtocolHoldAnswer mProtHoldMboxResult = ProtocolHoldAnswer.None;
        /// <summary>
        /// decimal.MinValue means unset. The Activated handler then locks the current context's
        /// site worklist key instead.
        /// </summary>
        public decimal dPrimaryLockingSiteWorklistKey = decimal.MinValue;
        private WorkItems.ContextAwareDWContainer mDWC;
        private WorkItems.WebServiceActionButton btnComplete;
        private WorkItems.WebServiceActionButton btnStart;
        private WorkItems.OK ok1;
        private WorkItems.Cancel cancel1;
        private WorkItems.WebServiceActionButton btnDiscontinue;
        private Panel ContextAwareForm_Fill_Panel;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel StartDiscontinueFlowPanel;
        private Panel pnlCompleteButton;
        private ErrorProviderFixedControl infoProvider;
        private WorkItems.ActionButton btnAddUnscheduled;
        private UltraPopupControlContainer upccStartCompleteDisc;
        private UltraDropDownButton uddbComplete;
        private ToolTip toolTip1;
        private WorkItems.WebServiceActionButton btnCompleteOnly;
        private WorkItems.ActionButton btnPaste;
        private DataWindowBase.CustomControls.AppointmentCalendar.SchedulingSettings.OpenSchedulingSettingsButton schedulingSettingsBtn;

        public object IllegalDcoumentTogetherCopy { get; private set; }

        /// <summary>
        /// The snapshot that Paste applies. Setting it through PrevPPSDetails toggles the Paste
        /// button. GetControls changes it in place by marking skip-copy columns read-only and
        /// removing filtered rows.
        /// </summary>
        private WebDSC.PPSDetail mPrevPPSDetails = null;

        /// <summary>
        /// Holds each control's outline colour, recorded when Paste is pressed so the mouse-up
        /// handler can restore it.
        /// </summary>
        private Dictionary<Control, System.Drawing.Color> prevColoursByControl = new Dictionary<Control, System.Drawing.Color>();
        /// <summary>
        /// Holds two kinds of entry. Plain table names make Paste skip the table entirely.
        /// "DataSet.Table.filter" strings, added by GetControls, make Paste delete only the current
        /// rows that match the filter.
        /// </summary>
        private List<string> dataTablesToIgnore = new List<string>(new string[] { DSDetail.PPSDetail.PPS_ITEM.TableName });
        private Panel panel1;
        private System.ComponentModel.IContainer components = null;

        public PatientHistory.PatientHistory PatientHistoryControl {
            get {
                return mPatientHistoryControl;
            }
        }
        public bool HidePrimaryStudyForm {
            get {
                return mHidePrimaryStudyForm;
            }
            set {
                mHidePrimaryStudyForm = value;
            }
        }

        /// <summary>
        /// Write-only. A non-null snapshot enables Paste and null disables it, so the button
        /// reflects whether there is anything to paste.
        /// </summary>
        WebDSC.PPSDetail PrevPPSDetails {
            set {
                mPrevPPSDetails = value;
                if (value == null) {
                    btnPaste.Enabled = false;
                }
                else {
                    btnPaste.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The GUI configuration switch. When it is on, both hand-offs to a new window (next study,
        /// new studies) append the signer's name and serialized token to the shell action
        /// parameters.
        /// </summary>
        public override bool SigningEnabled() {
            return Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().SignatureOnDocumentation;
        }

        /// <summary>
        /// Wires every handler after InitializeComponent. In the designer it returns right after
        /// layout, so no data or authorization calls run there.
        /// </summary>
        public ContextAwareDocumentationTogether()
            : base() {
            

            InitializeComponent();

            if (Velneto.LandeTor.r2Common.Utils.DesignTime.Check) { return; }

            this.NavBarTag = "DocumentationTogether";
            mLayoutName = "DocumentTogether";

            this.OnContextChanged += new ContextChanged(ContextAwareDocumentationTogether_OnContextChanged);
            this.OnReady += new EventHandler(ContextAwareDocumentationTogether_OnReady);
            this.OnRISFormActivated += (ContextAwareDocumentationTogether_OnRISFormActivated);

            // Start, Complete, Complete Only and Discontinue each get a close-on-action helper and
            // a row-lock helper. Add Study and Save get only the row-lock helper.
            new WorkItems.ButtonHelpers.CloseOnAction(btnStart);
            new UI.Main_Components.Base.ButtonHelpers.RowLockHelper(btnComplete);
            new WorkItems.ButtonHelpers.CloseOnAction(btnComplete);
            new UI.Main_Components.Base.ButtonHelpers.RowLockHelper(btnAddUnscheduled);
            new UI.Main_Components.Base.ButtonHelpers.RowLockHelper(btnCompleteOnly);
            new WorkItems.ButtonHelpers.CloseOnAction(btnCompleteOnly);
            new UI.Main_Components.Base.ButtonHelpers.RowLockHelper(btnStart);
            new UI.Main_Components.Base.ButtonHelpers.RowLockHelper(btnDiscontinue);
            new WorkItems.ButtonHelpers.CloseOnAction(btnDiscontinue);
            new UI.Main_Components.Base.ButtonHelpers.RowLockHelper(ok1);

            // Signature checks on save are attached to the five saving buttons only when the
            // configuration asks for a signature on documentation save.
            if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().SignatureOnDocumentationSave) {
                new UI.Main_Components.Base.ButtonHelpers.SignatureVerificationOnDataSaveHelper(btnComplete);
                new UI.Main_Components.Base.ButtonHelpers.SignatureVerificationOnDataSaveHelper(btnCompleteOnly);
                new UI.Main_Components.Base.ButtonHelpers.SignatureVerificationOnDataSaveHelper(btnStart);
                new UI.Main_Components.Base.ButtonHelpers.SignatureVerificationOnDataSaveHelper(btnDiscontinue);
                new UI.Main_Components.Base.ButtonHelpers.SignatureVerificationOnDataSaveHelper(ok1);
            }

            // All five saving buttons share one pre-action that validates laterality and modifiers
            // and then copies the primary study's data to the other studies. btnComplete also has
            // btnComplete_PreAction_1, subscribed in InitializeComponent.
            btnComplete.PreAction += new EventHandler(btnComplete_PreAction);
            btnCompleteOnly.PreAction += new EventHandler(btnComplete_PreAction);
            btnDiscontinue.PreAction += new EventHandler(btnComplete_PreAction);
            btnStart.PreAction += new EventHandler(btnComplete_PreAction);
            ok1.PreAction += new EventHandler(btnComplete_PreAction);

            btnComplete.PostAction += new EventHandler(btnPostActionToUnlinkSPSs);
            btnCompleteOnly.PostAction += new EventHandler(btnPostActionToUnlinkSPSs);
            btnDiscontinue.PostAction += new EventHandler(btnPostActionToUnlinkSPSs);
            btnStart.PostAction += new EventHandler(btnPostActionToUnlinkSPSs);
            ok1.PostAction += new EventHandler(btnPostActionToUnlinkSPSs);

            // The primary study has to be chosen before data is requested, because the base load
            // and the copy logic treat the first context as primary.
            this.BeforeGetData += new EventHandler(SetPrimaryStudy);

            // Paste stays disabled until a previous-documentation snapshot arrives through
            // PrevPPSDetails.
            btnPaste.Enabled = false;

            mPatientHistoryControl.Caption = "Patient History:     ";
            mPatientHistoryControl.ContextMenuStrip_Layout += new EventHandler(patientHistory1_ContextMenuStrip_Layout);
            mPatientHistoryControl.AfterDataLoaded += new EventHandler(patientHistory1_AfterDataLoaded);

            // The events are hooked on the button's inner control, so the paste targets are
            // outlined only while the mouse button is held down.
            btnPaste.Controls[0].MouseDown += new MouseEventHandler(btnPaste_MouseDown);
            btnPaste.Controls[0].MouseUp += new MouseEventHandler(btnPaste_MouseUp);

            toolTip1.SetToolTip(btnPaste.Controls[0], GUIIntercept.ApplyTranslation("Paste from previous documentation"));
            toolTip1.SetToolTip(btnComplete.Controls[0], GUIIntercept.ApplyTranslation("Complete the study and move to the next study for this patient"));
            Load += new EventHandler(ContextAwareDocumentationTogether_Load);

            // Opening the drop-down shows the Start and Discontinue buttons and rechecks whether
            // Complete is allowed.
            uddbComplete.DroppingDown += new System.ComponentModel.CancelEventHandler(uddbComplete_DroppingDown);
            SetStartContinueAppearence();
            Activated += new EventHandler(ContextAwareDocumentationTogether_Activated);
            DataChanged += new EventHandler(ContextAwareDocumentationTogether_DataChanged);
        }

        /// <summary>
        /// The scanned order pops up only when the action parameters carry
        /// AutoPopupOrderScanRequisition=true (any letter case) and the user's preference also
        /// allows it.
        /// </summary>
        void ContextAwareDocumentationTogether_OnReady(object sender, EventArgs e) {
            if (RisActionParams.ContainsKey("AutoPopupOrderScanRequisition")) {
                if (RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == "true") {
                    if (Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().AutoPopupScannedOrderDocumentation) {
                        AutoPopupScannedOrder();
                    }
                }
            }
        }

        /// <summary>
        /// Height grows by 26 for each of Start and Discontinue the user is allowed, so both allowed
        /// give 52. When both are denied the height stays 0 and the drop-down button is removed
        /// from the Complete panel.
        /// </summary>
        private void SetStartContinueAppearence() {
            // The width stays 76 throughout. Only the height changes, and it starts at 0 for a
            // user who may use neither button.
            StartDiscontinueFlowPanel.Size = new Size(76, 0);

            if (Velneto.LandeTor.r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser("UI.SPS.Documentation.Buttons.Start") != Velneto.LandeTor.r2Common.Login.AuthLevelEnum.AccessDenied) {
                StartDiscontinueFlowPanel.Size = new Size(76, 26);
            }

            if (Velneto.LandeTor.r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser("UI.SPS.Documentation.Buttons.Discontinue") != Velneto.LandeTor.r2Common.Login.AuthLevelEnum.AccessDenied) {
                StartDiscontinueFlowPanel.Size = new Size(76, StartDiscontinueFlowPanel.Size.Height + 26);
            }

            if (StartDiscontinueFlowPanel.Size.Height == 0) {
                pnlCompleteButton.Controls.Remove(uddbComplete);
            }
        }

        // DockingArea does not immediately reflect size, so this is just until
        // that is fixed
        public override void AdjustButtonsLocationForPH() {
            // The bottom dock pane is made one pixel taller than the button row before the row is
            // moved into pnlBottomButtons and set to fill it.
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height + 1);
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The lock is taken again each time the window is activated. It prefers the primary
        /// locking key when one was set, otherwise the current context's key, together with its
        /// status.
        /// </summary>
        void ContextAwareDocumentationTogether_Activated(object sender, EventArgs e) {
            decimal SiteWorklistKey = dPrimaryLockingSiteWorklistKey != decimal.MinValue ? dPrimaryLockingSiteWorklistKey : this.CurrentContext.SiteWorklistKey;
            RISDataStore.getInstance().LockWLData(SiteWorklistKey, this.CurrentContext.StatusKey);
            ReloadApplicatinUser();
        }

        void ContextAwareDocumentationTogether_DataChanged(object sender, EventArgs e) {
            // The value that DocumentTogetherHelper returns when the given PPS codes do not share
            // a single group.
            const decimal Invalid_Document_Together_Value = -1; //no group set
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("ContextAwareDocumentationTogether_DataChanged has been started in {0},0", RISName));
            }
            try {
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("ContextAwareDocumentationTogether_DataChanged started");
                // Every PPS row is present for each PPS key, so the distinct PPS_CODE_KEY values
                // describe all studies loaded into this window.
                WebDSC.DataSetContainer dsc = mContext.DSC;
                //all ppsDetail was copied for each ppsKey so we can pick just the first row
                List<decimal> lsSpsCodes = dsc.ppsDetail.PPS
                    .AsEnumerable()
                    .Select(s => s.Field<decimal>(dsc.ppsDetail.PPS.PPS_CODE_KEYColumn.ColumnName))
                    .Distinct()
                    .ToList<decimal>();

                decimal? currentDocumentTogetherGroupKeyInDsc = Velneto.LandeTor.r2Common.Utils.DocumentTogetherHelper.HaveTheSameDocumentTogetherGroup(lsSpsCodes);
                // Narrowing happens only when the loaded studies span more than one group. If they
                // share a group, nothing is removed.
                if (currentDocumentTogetherGroupKeyInDsc == Invalid_Document_Together_Value) {
                    //all ppsDetail was copied for each ppsKey, we need to find the row that contains the group
                    //after that we need to find the group to open for "this" form window
                    decimal ppsKeyToLimitCAF = decimal.MinValue;
                    // If no PPS row qualifies in the loop below, these keep their MinValue
                    // defaults.
                    decimal? docTogetherGroupToLimitCaf = new decimal?(decimal.MinValue);
                    // Picks the first PPS row whose SPS code maps to exactly one group that
                    // differs from the current group key. The loop looks the SPS code lookup table
                    // up again for every row.
                    foreach (WebDSC.PPSDetail.PPSRow ppsRow in dsc.ppsDetail.PPS) {
                        WebDSC.SPSCodes spsCodesLookup = new WebDSC.SPSCodes();
                        spsCodesLookup = (WebDSC.SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodesLookup.DataSetName);
                        List<DataRow> lsRowsWithPPSKey = spsCodesLookup.SPS_CODE.AsEnumerable().Where(x => ppsRow.PPS_CODE_KEY == x.Field<decimal>(spsCodesLookup.SPS_CODE.SPS_CODE_KEYColumn)).ToList<DataRow>();
                        //big assumption here, all spsRow with the same pps_key are going to have the same group
                        List<decimal?> lsGroupsKeys = lsRowsWithPPSKey.Select(s => s.Field<decimal?>(spsCodesLookup.SPS_CODE.DOCUMENT_TOGETHER_GROUP_KEYColumn.ColumnName)).Distinct().ToList<decimal?>();
                        if (lsGroupsKeys.Count == 1 && lsGroupsKeys[0] != mCurrentDocumentTogetherGroupKey) {
                            ppsKeyToLimitCAF = ppsRow.PPS_KEY;
                            docTogetherGroupToLimitCaf = lsGroupsKeys[0];
                            break;
                        }
                    }

                    // The primary study is the first Multi_SPS_PPS row. Whether the picked study
                    // is primary decides which side is removed.
                    decimal ppsKeyToShowInCAF = CurrentContext.DSC.ppsDetail.Multi_SPS_PPS[0].PPS_KEY;
                    // Example: primary A in group 5 and B in group 7, current key null. A is
                    // picked as the first row whose group differs from null, and since A is
                    // primary the key becomes 5 and B is removed. With the current key already 5,
                    // A is skipped, B is picked, and only B is removed.
                    if (ppsKeyToLimitCAF == ppsKeyToShowInCAF) {
                        mCurrentDocumentTogetherGroupKey = docTogetherGroupToLimitCaf;
                        //its time to remove studies that do not belong to the group
                        List<decimal> ppsKeyList = dsc.ppsDetail.PPS.AsEnumerable().Select(s => s.Field<decimal>(dsc.ppsDetail.PPS.PPS_KEYColumn.ColumnName)).Distinct().ToList<decimal>();
                        foreach (decimal ppsKey in ppsKeyList) {
                            if (ppsKey != ppsKeyToLimitCAF) {
                                RemoveStudyFromDS(ppsKey);
                            }
                        }
                    }
                    else {
                        // The picked study is not the primary one, so only that study leaves this
                        // window.
                        RemoveStudyFromDS(ppsKeyToLimitCAF);
                    }
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("ContextAwareDocumentationTogether_DataChanged ended in {0},{1}", RISName, end - perfCounter));
                }
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("ContextAwareDocumentationTogether_DataChanged finished");
            }
        }

        /// <summary>
        /// Removes one study from the in-memory DSC. Rows.Remove detaches rows rather than marking
        /// them Deleted, so a later save sends no delete for them.
        /// </summary>
        void RemoveStudyFromDS(decimal ppsKeyToRemove) {
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("RemoveStudyFromDS started for ppsKeyToRemove : " + ppsKeyToRemove.ToString());
            // Finds the study's SPS through Multi_SPS_PPS. If no row has this PPS key, indexing
            // [0] throws.
            WebDSC.PPSDetail.Multi_SPS_PPSRow multiSpsRowToRemove = (WebDSC.PPSDetail.Multi_SPS_PPSRow)CurrentContext.DSC.ppsDetail.Multi_SPS_PPS.Select(CurrentContext.DSC.ppsDetail.Multi_SPS_PPS.PPS_KEYColumn.ColumnName + " = " + ppsKeyToRemove.ToString())[0];
            decimal spsId = multiSpsRowToRemove.SPS_ID;
            string ppsDSFilter = CurrentContext.DSC.ppsDetail.Multi_SPS_PPS.PPS_KEYColumn.ColumnName;
            DataRow[] rowsMatchFilter;
            // Child tables are cleared first, then the PPS table itself. The same order is used
            // below for the SPS side.
            foreach (DataTable dt in CurrentContext.DSC.ppsDetail.Tables) {
                if (!(dt is WebDSC.PPSDetail.PPSDataTable)) {
                    if (dt.Columns.Contains(ppsDSFilter)) {
                        rowsMatchFilter = dt.Select(ppsDSFilter + " = " + ppsKeyToRemove);
                        foreach (DataRow dr in rowsMatchFilter) {
                            dt.Rows.Remove(dr);
                        }
                    }
                }
            }
            rowsMatchFilter = CurrentContext.DSC.ppsDetail.PPS.Select(ppsDSFilter + " = " + ppsKeyToRemove);
            foreach (DataRow dr in rowsMatchFilter) {
                CurrentContext.DSC.ppsDetail.PPS.Rows.Remove(dr);
            }

            string spsDSFilter = CurrentContext.DSC.ppsDetail.Multi_SPS_PPS.SPS_IDColumn.ColumnName;
            //only one table should have the column
            foreach (DataTable dt in CurrentContext.DSC.spsDetail.Tables) {
                // The SPS table and the SPS summary table are excluded here. The SPS rows are
                // removed separately afterwards.
                if (!(dt is WebDSC.SPSDetail.SPSDataTable || dt.TableName == DataControllerTransformations.TableSPSSummary.TableName)) {
                    if (dt.Columns.Contains(spsDSFilter)) {
                        rowsMatchFilter = dt.Select(spsDSFilter + " = " + spsId);
                        foreach (DataRow dr in rowsMatchFilter) {
                            dt.Rows.Remove(dr);
                        }
                    }
                }
            }
            rowsMatchFilter = CurrentContext.DSC.spsDetail.SPS.Select(spsDSFilter + " = " + spsId);
            foreach (DataRow dr in rowsMatchFilter) {
                CurrentContext.DSC.spsDetail.SPS.Rows.Remove(dr);
            }

            // Reloads the PPS_ITEM and SPS_ITEM bound controls so that the grids stop showing the
            // rows removed above.
            DataWindowBase.DWContainer tab = DataWindowBase.CachableDWContainer.FindDWContainer(mDWC.mDWCC);
            tab.LoadControls(new List<DataWindowBase.FieldMapping> { new DataWindowBase.FieldMapping("PPSDetail", "PPS_ITEM", "") });
            tab.LoadControls(new List<DataWindowBase.FieldMapping> { new DataWindowBase.FieldMapping("SPSDetail", "SPS_ITEM", "") });
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("RemoveStudyFromDS finished");
        }

        void ContextAwareDocumentationTogether_OnRISFormActivated(object sender, EventArgs e) {
            this.LoadPatientHistory();
        }

        /// <summary>
        /// Also subscribes to OnDataRetrieved. That handler unsubscribes itself, so each call to
        /// getData gets exactly one eligibility check.
        /// </summary>
        public override void getData() {
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("ContextAwareDocumentationTogether.getData started");
            this.WebServiceMethod = "getMultipleSPSDetails";

            this.OnDataRetrieved += new EventHandler(ContextAwareDocumentationTogether_OnDataRetrieved);

            mProtHoldMboxResult = ProtocolHoldAnswer.None;

            if (!this.AbortLoad) {
                // The hold check covers the current context plus protocol-linked contexts of every
                // loaded SPS. When the answer is OpenWithoutAll, mContext is narrowed to the first
                // context so the base load fills only that one.
                List<RISContext> contextsToCheckForProtocolHold = GetProtocolLinkedContextsFromCurrentContexts(CurrentContexts);
                mProtHoldMboxResult = Velneto.LandeTor.r2Common.Utils.ProtocolHelper.CheckForProtocolHold(contextsToCheckForProtocolHold, false);
                // When the user removes the hold, it is overridden for every checked site worklist
                // key. If that call fails, the load is aborted and the form closed.
                if (mProtHoldMboxResult == ProtocolHoldAnswer.RemoveProtocolHold) {
                    decimal[] relatives = contextsToCheckForProtocolHold.Select(context => context.SiteWorklistKey).ToArray();
                    try {
                        RISDataStore.getInstance().OverrideProtocolHoldBySiteWorklistKeys(relatives);
                    }
                    catch (Exception) {
                        AbortLoad = true;
                        AbortLoadData();
                        this.Close();
                    }
                }
                else if (mProtHoldMboxResult == ProtocolHoldAnswer.OpenWithoutAll) {
                    // Let base class' getData populate only current context
                    mContext = CurrentContexts[0];
                }
                else if (mProtHoldMboxResult == ProtocolHoldAnswer.Cancel) {
                    // Cancel on the hold dialog aborts the load and closes the form.
                    AbortLoad = true;
                    AbortLoadData();
                    this.Close();
                }
            }
            base.getData();
            // After the base load, a failed status validation of the loaded DSC also aborts the
            // load and closes the form.
            if (mContext != null && !Utils.ProtocolUIHelper.StatusValidation(mContext.DSC)) {
                AbortLoad = true;
                AbortLoadData();
                this.Close();
            }

            if (cafLogger.IsDebugEnabled) cafLogger.Debug("ContextAwareDocumentationTogether.getData finished");
        }

        private List<RISContext> GetProtocolLinkedContextsFromCurrentContexts(List<RISContext> CurrContexts) {
            // The current context goes first so that its lock is resolved along with the others.
            // Protocol contexts are added only when the lookup returns exactly one table.
            List<RISContext> contextList = new List<RISContext>();
            //adding the current context to resolve the lock
            contextList.Add(CurrentContext);
            List<decimal> spsIDs = new List<decimal>();
            foreach (RISContext curContext in CurrentContexts) {
                spsIDs.Add(curContext.SPSID);
            }
            DataSet rDs = RISDataStore.getInstance().getRelatedProtocolsBySpsIDs(spsIDs.ToArray());
            if (rDs.Tables.Count == 1) {
                foreach (DataRow dr in rDs.Tables[0].Rows) {
                    RISContext protocolContext = RISContext.CreateContextFromWLRow(dr);
                    contextList.Add(protocolContext);
                }
            }

            return contextList;
        }

        /// <summary>
        /// Runs once after data arrives: it detaches itself, checks eligibility, and applies a
        /// read-only answer from the protocol-hold dialog to every context.
        /// </summary>
        void ContextAwareDocumentationTogether_OnDataRetrieved(object sender, EventArgs e) {
            int start = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("ContextAwareDocumentationTogether_OnDataRetrieved started in {0},0", RISName));
            }
            try {
                this.OnDataRetrieved -= new EventHandler(ContextAwareDocumentationTogether_OnDataRetrieved);
                this.StudiesEligibilityCheck();

                if (mProtHoldMboxResult == ProtocolHoldAnswer.OpenReadOnly) {
                    foreach (RISContext context in CurrentContexts) {
                        if (context.DSC != null) {
                            context.DSC.ReadOnly = true;
                        }
                    }
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("ContextAwareDocumentationTogether_OnDataRetrieved ended in {0},{1}", RISName, end - start));
                }
            }
        }

        /// <summary>
        /// Gathers three kinds of problem and reports only one. An organisation message (codes with
        /// no group) wins over scheduling-rule failures, which win over the time-span warning. The
        /// first two close the form; the warning lets the user choose.
        /// </summary>
        private void StudiesEligibilityCheck() {
            // The int that HaveTheSameDocumentTogetherGroup returns when the codes have no single
            // common group.
            int noDocumentTogetherGroup = -1; //API only supports for int
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("StudiesEligibilityCheck started");
            bool showSchedulingRuleMssg = false;
            bool showtimeSpanWarning = false;
            bool showOrgValidationMssg = false;

            // Checks whether contexts can be "Document together"
            // Get title
            string schedulingRuleMssg = GUIIntercept.ApplyTranslation("Studies cannot be documented together due the following rules:") + Environment.NewLine;

            // Messages build up across the checks below and are shown at most once, at the end.
            string timeSpanWarningMssg = string.Empty;
            string orgValidationMssg = string.Empty;

            WebDSC.DataSetContainer dsc = mContext.DSC;
            WebDSC.OrderDetail orderDetail = new WebDSC.OrderDetail();
            WebDSC.SPSDetail spsDetail = new WebDSC.SPSDetail();

            // The order key is stored only when exactly one distinct order ID is found among the
            // contexts.
            List<decimal> lsOrderKeys = mContexts.Select(s => s.OrderID).Distinct().ToList<decimal>();
            if (lsOrderKeys.Count() > 1) {
                schedulingRuleMssg += GUIIntercept.ApplyTranslation("All studies must belong to the same order.") + Environment.NewLine;
                showSchedulingRuleMssg = true;
            }
            else {
                mCurrentOrderKey = lsOrderKeys[0];
            }

            // 3. Studies must have the same status
            List<decimal> lsStatusKeys = new List<decimal>();
            // For each SPS, the status and code come from its performed step when exactly one
            // SPS_X_PPS link and one matching PPS row exist. Otherwise they come from the SPS row.
            // Example: SPS code 10 linked to a PPS with code 12 counts as 12.
            List<decimal> lsSpsCodes = new List<decimal>();
            foreach (WebDSC.SPSDetail.SPSRow spsRow in dsc.spsDetail.SPS) {
                WebDSC.SPSDetail.SPS_X_PPSRow[] rowsMatchFilter = (WebDSC.SPSDetail.SPS_X_PPSRow[])(dsc.spsDetail.SPS_X_PPS
                    .Select(dsc.spsDetail.SPS_X_PPS.SPS_IDColumn.ColumnName + " = " + spsRow.SPS_ID));
                if (rowsMatchFilter.Count() == 1) {
                    WebDSC.PPSDetail.PPSRow[] ppsMatchFilter = (WebDSC.PPSDetail.PPSRow[])(dsc.ppsDetail.PPS
                        .Select(dsc.ppsDetail.PPS.PPS_KEYColumn.ColumnName + " = " + rowsMatchFilter[0].PPS_KEY));
                    if (ppsMatchFilter.Count() == 1) {
                        lsStatusKeys.Add(ppsMatchFilter[0].STATUS_KEY);
                        lsSpsCodes.Add(ppsMatchFilter[0].PPS_CODE_KEY);
                    }
                }
                else {
                    lsStatusKeys.Add(spsRow.STATUS_KEY);
                    lsSpsCodes.Add(spsRow.SPS_CODE_KEY);
                }
            }
            lsStatusKeys = lsStatusKeys.Distinct().ToList<decimal>();
            lsSpsCodes = lsSpsCodes.Distinct().ToList<decimal>();

            // After Distinct, more than one status key means the studies are in different
            // statuses.
            if (lsStatusKeys.Count() > 1) {
                schedulingRuleMssg += GUIIntercept.ApplyTranslation("All studies must be the same Status.") + Environment.NewLine;
                showSchedulingRuleMssg = true;
            }

            decimal? currentDocumentTogetherGroupKeyInDsc = Velneto.LandeTor.r2Common.Utils.DocumentTogetherHelper.HaveTheSameDocumentTogetherGroup(lsSpsCodes);

            // With no common group, codes that have no group produce the organisation message, one
            // study or a list. If every code has a group and the groups still differ, the
            // scheduling-rule line is added instead.
            if (currentDocumentTogetherGroupKeyInDsc == noDocumentTogetherGroup) {
                WebDSC.SPSCodes spsCodesLookup = new WebDSC.SPSCodes();
                spsCodesLookup = (WebDSC.SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodesLookup.DataSetName);
                List<DataRow> lstRowsNeedingAGroup = spsCodesLookup.SPS_CODE.AsEnumerable().Where(x => lsSpsCodes.Contains(x.Field<decimal>(spsCodesLookup.SPS_CODE.SPS_CODE_KEYColumn)) && !x.Field<decimal?>(spsCodesLookup.SPS_CODE.DOCUMENT_TOGETHER_GROUP_KEYColumn).HasValue).ToList<DataRow>();
                if (lstRowsNeedingAGroup.Count == 1) {
                    // The {0} placeholder is filled with the one study description through
                    // string.Format on the next line.
                    orgValidationMssg += GUIIntercept.ApplyTranslation("The following study is not part of a Document Together group:\n{0}\nIt cannot be documented together.") + Environment.NewLine;
                    orgValidationMssg = string.Format(orgValidationMssg, lstRowsNeedingAGroup[0][spsCodesLookup.SPS_CODE.DESCRIPTIONColumn.ColumnName]);
                    showOrgValidationMssg = true;
                }
                else if (lstRowsNeedingAGroup.Count > 1) {
                    string descriptions = string.Empty;
                    foreach (DataRow dr in lstRowsNeedingAGroup) {
                        descriptions += Environment.NewLine + dr[spsCodesLookup.SPS_CODE.DESCRIPTIONColumn.ColumnName];
                    }
                    orgValidationMssg = GUIIntercept.ApplyTranslation("The following studies are not part of a Document Together group:{0}\nThey cannot be documented together.") + Environment.NewLine;
                    orgValidationMssg = string.Format(orgValidationMssg, descriptions);
                    showOrgValidationMssg = true;
                }
                else {
                    schedulingRuleMssg += GUIIntercept.ApplyTranslation("All studies must belong to the same Document Together Group.") + Environment.NewLine;
                    showSchedulingRuleMssg = true;
                }
            }
            else {
                // All the codes share one group, which becomes the group of this window.
                mCurrentDocumentTogetherGroupKey = currentDocumentTogetherGroupKeyInDsc;
            }

            // 1. Studies must be scheduled on the same modality
            // DocumentTogetherSameModality
            // 2. Studies must be of the same modality type
            // DocumentTogetherSameModalityType
            List<decimal> lsModalityKeys = dsc.spsDetail.SPS.AsEnumerable().Select(s => s.Field<decimal>(spsDetail.SPS.MODALITY_KEYColumn.ColumnName)).Distinct().ToList<decimal>();
            // The modality keys come from the SPS table. The same-modality rule takes precedence,
            // and the modality-type rule is checked only when same-modality is off.
            if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().DocumentTogetherSameModality) {
                if (lsModalityKeys.Count() > 1) {
                    schedulingRuleMssg += GUIIntercept.ApplyTranslation("All studies must be scheduled on the same modality.") + Environment.NewLine;
                    showSchedulingRuleMssg = true;
                }
            }
            else if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().DocumentTogetherSameModalityType) {
                WebDSC.Modality modalityLookup = new WebDSC.Modality();
                modalityLookup = (WebDSC.Modality)RISDataStore.getInstance().getLookupTable(modalityLookup.DataSetName);
                // Maps each modality key to its modality type through the modality lookup. More
                // than one distinct type breaks the rule.
                List<DataRow> lsModalitiesMatchFilter = modalityLookup.MODALITY.AsEnumerable().Where(x => lsModalityKeys.Contains(x.Field<decimal>(modalityLookup.MODALITY.MODALITY_KEYColumn))).ToList<DataRow>();
                List<decimal> lsTypeKeys = lsModalitiesMatchFilter.Select(s => s.Field<decimal>(modalityLookup.MODALITY.MODALITY_TYPE_KEYColumn.ColumnName)).Distinct().ToList<decimal>();

                if (lsTypeKeys.Count() > 1) {
                    schedulingRuleMssg += GUIIntercept.ApplyTranslation("All modalities must be of the same modality type.") + Environment.NewLine;
                    showSchedulingRuleMssg = true;
                }
            }

            // 4. Starting time check
            DateTime min = dsc.spsDetail.SPS.AsEnumerable().Min(x => x.Field<DateTime>(spsDetail.SPS.START_DATETIMEColumn.ColumnName));
            DateTime max = dsc.spsDetail.SPS.AsEnumerable().Max(x => x.Field<DateTime>(spsDetail.SPS.START_DATETIMEColumn.ColumnName));

            // Compares the span between the earliest and latest SPS start time. Example: starts at
            // 09:00 and 09:45 with a 30-minute limit gives 45 > 30, so a warning. A span equal to
            // the limit passes.
            if ((max.Subtract(min)).TotalMinutes > Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().DocumentTogetherSpanWarningMinutes) {
                timeSpanWarningMssg += String.Format(GUIIntercept.ApplyTranslation("Start times for studies exceed the suggested time span of {0} minutes."), Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().DocumentTogetherSpanWarningMinutes) + Environment.NewLine;
                showtimeSpanWarning = true;
            }
            // The organisation message closes the form without a choice. Scheduling-rule failures
            // do the same.
            if (showOrgValidationMssg) {
                MessageBoxCS.Show(orgValidationMssg, GUIIntercept.ApplyTranslation("Studies Eligible Check"), false);
                this.AbortLoadData();
                this.Close();
            }
            else if (showSchedulingRuleMssg) {
                MessageBoxCS.Show(schedulingRuleMssg, GUIIntercept.ApplyTranslation("Studies Eligible Check"), false);
                this.AbortLoadData();
                this.Close();
            }
            else if (showtimeSpanWarning) {
                // Only the time-span warning asks the user. No aborts the load, and Yes records
                // how long the dialog stayed open.
                timeSpanWarningMssg += GUIIntercept.ApplyTranslation("Do you want to continue?");
                DateTime start = DateTime.Now;
                DialogResult dr = MessageBoxCS.Show(timeSpanWarningMssg, GUIIntercept.ApplyTranslation("Studies Eligible Check"), MessageBoxButtons.YesNo, false);
                DateTime end = DateTime.Now;

                if (dr == DialogResult.No) {
                    this.AbortLoadData();
                    this.Close();
                }
                else {
                    Velneto.LandeTor.r2Common.Logging.RISPerformanceLogManager.Log("Dialog - EligibilityCheck", RISName, null, start, end);
                }
            }

            if (cafLogger.IsDebugEnabled) cafLogger.Debug("StudiesEligibilityCheck finished");
        }

        /// <summary>
        /// Mirrors the Complete arrow for right-to-left users, warns when the first SPS has been
        /// rescheduled before, and then registers the keyboard shortcuts.
        /// </summary>
        void ContextAwareDocumentationTogether_Load(object sender, EventArgs e) {
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("ContextAwareDocumentationTogether_Load started");
            if (Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().RightToLeftSetting) {
                btnComplete.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }

            if (CurrentContext.DSC != null && CurrentContext.DSC.spsDetail != null) {
                // Only the first SPS row is checked, and a null RESCHEDULED_COUNT counts as not
                // rescheduled.
                if (!CurrentContext.DSC.spsDetail.SPS[0].IsRESCHEDULED_COUNTNull() && CurrentContext.DSC.spsDetail.SPS[0].RESCHEDULED_COUNT > 0) {
                    MessageBoxCS.Show("This study has been rescheduled; there is already existing " +
                            "Performed procedure step information.");
                }
            }
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("ContextAwareDocumentationTogether_Load finished");
            BuildShortcutsDictionary();
        }

        private void BuildShortcutsDictionary() {
            // Maps each shortcut action to the control that handles it. Patient history takes the
            // navigation keys, the container takes OK and Cancel, and each documentation shortcut
            // goes to its button.
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_PH_Previous] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_PH_Up] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_PH_Down] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_PH_Done] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Navigate] = this.ultraDockManager1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_OK] = this.mDWC;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Cancel] = this.mDWC;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Documentation_TogetherPateFromPrevious] = this.btnPaste;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Documentation_TogetherNewStudy] = this.btnAddUnscheduled;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Documentation_TogetherStart] = this.btnStart;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Documentation_TogetherCompleteOnly] = this.btnCompleteOnly;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Documentation_TogetherComplete] = this.btnComplete;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Documentation_TogetherCancel] = this.cancel1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_Documentation_TogetherOK] = this.ok1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ShortCut_General_SchedulingSettings] = this.schedulingSettingsBtn;
        }

        /// <summary>
        /// Runs on every context change: the title is rebuilt from the patient identifier and
        /// Complete is re-enabled or disabled for the new context.
        /// </summary>
        void ContextAwareDocumentationTogether_OnContextChanged(RISContext aContext) {
            String sTemplate = GUIIntercept.ApplyTranslation("Documentation: {0}");
            this.Text = String.Format(sTemplate, this.CurrentContext.PatientIdentifier);
            ExamDoneButtonEnabledCheck();
        }

        #region Buttons
        /// <summary>
        /// Shared pre-action of the five saving buttons. It aborts the action when a required
        /// laterality or modifier is missing, and otherwise copies the primary study's data to the
        /// others before the save.
        /// </summary>
        private void btnComplete_PreAction(object sender, EventArgs e) {
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("btnComplete_PreAction started in {0},0", RISName));
            }
            // Validates the modifier and laterality when it is required.
            if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ValidateLateralityAndModifierEnteredWhenRequired) {
                // AreLateralityAndModifierValid returns true when something required is missing,
                // so true here means the action is aborted and the warning is shown.
                if (AreLateralityAndModifierValid() && sender is WorkItems.WebServiceActionButton) {
                    WorkItems.WebServiceActionButton btn = (WorkItems.WebServiceActionButton)sender;
                    btn.AbortAction();

                    String message = GUIIntercept.ApplyTranslation("One or more of the procedures used in this exam require {0} to be selected.");
                    MessageBoxCS.Show(String.Format(message, sMissingModifierTypes), false);
                }
            }
            try {
                // The copy runs only for an action that was not aborted, so it works on the data
                // that is about to be saved.
                if (!(sender as WorkItems.WebServiceActionButton).mAbortAction) {
                    DocumentTogetherCopy();
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("btnComplete_PreAction ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        private void btnComplete_Load(object sender, EventArgs e) {
        }

        /// <summary>
        /// Runs after the Complete web call. A disposed form means the save succeeded, and only
        /// then is the next study opened.
        /// </summary>
        private void btnComplete_PostAction(object sender, EventArgs e) {
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("btnComplete_PostAction started in {0},0", RISName));
            }
            try {
                // Continue to next worklist item if this Context Aware Form is disposed (i.e., it saved succesfully).
                if (this.IsDisposed) {
                    // nextToOpen is set by btnComplete_PreAction_1, and only rows with a
                    // SITE_WORKLIST_KEY column can be locked and opened.
                    if (nextToOpen != null) {
                        String colSiteKey = "SITE_WORKLIST_KEY";
                        if (nextToOpen.Table.Columns.Contains(colSiteKey)) {
                            // When signing, the signature control's credentials are applied before
                            // the next study is locked.
                            if (SigningEnabled()) {
                                aSignatureControl.changeNetworkCredentials(aSignatureControl.SignatureUser, aSignatureControl.SignaturePassword);
                            }
                            // The lock uses the row's site worklist key and status key. The new
                            // window opens only when the lock was granted.
                            WebDSC.LockResult lockResult = RISDataStore.getInstance().LockWLData((decimal)nextToOpen[colSiteKey], (decimal)nextToOpen["STATUS_KEY"]);
                            if (lockResult != null && lockResult.WasLockObtained) {
                                try {
                                    tsbDocumentTogetherInNew_Click((DataRow)nextToOpen, null);
                                }
                                catch {
                                    // If opening the window fails, the lock just taken is released
                                    // and the exception is passed on.
                                    RISDataStore.getInstance().UnlockWLData((decimal)nextToOpen[colSiteKey]);
                                    throw;
                                }
                            }
                        }
                    }
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("btnComplete_PostAction ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        /// <summary>
        /// Opens the given row in a new documentation window. From Complete, sender is the DataRow
        /// chosen earlier; otherwise the currently selected patient history row is used.
        /// </summary>
        private void tsbDocumentTogetherInNew_Click(object sender, EventArgs e) {
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("tsbDocumentTogetherInNew_Click started in {0},0", RISName));
            }
            try {
                DataRow rToOpen = null;
                if (sender is DataRow) {
                    rToOpen = (DataRow)sender;
                }
                else {
                    rToOpen = mPatientHistoryControl.GetCurrentRow();
                }

                // Builds a single context from the row's SPS_ID, STATUS_KEY and SITE_WORKLIST_KEY,
                // and keeps the row itself as WorklistRow.
                RISContext newContext = new RISContext();
                newContext.SPSID = (decimal)rToOpen[DSDetail.SPSDetail.SPS.SPS_IDColumn.ColumnName];
                newContext.StatusKey = (decimal)rToOpen[DSDetail.SPSDetail.SPS.STATUS_KEYColumn.ColumnName];
                newContext.SiteWorklistKey = (decimal)rToOpen["SITE_WORKLIST_KEY"];
                newContext.WorklistRow = rToOpen;
                // The shell action reads its contexts from the shell, so the shell's context list
                // is replaced with just the new context before the action runs.
                UI.Views.RISShellView.getInstance().CurrentContexts = new List<RISContext>();
                UI.Views.RISShellView.getInstance().CurrentContexts.Add(newContext);
                UI.Views.RISShellView.getInstance().CurrentContext = newContext;

                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("DocumentTogether in new window. SiteWorklistKey: {0}", newContext.SiteWorklistKey.ToString()));

                // When signing is on, the user name and the token serialized as JSON are appended
                // to this form's own action parameters, so the new window can sign on the next
                // save.
                string additionalArg = string.Empty;
                if (this.SigningEnabled()) {
                    additionalArg = string.Format(";ApplySignatureOnNext={0};UserName={1};Password={2}", true, aSignatureControl.SignatureUser, JsonConvert.SerializeObject(aSignatureControl.SignatureToken));
                }

                string actionParams = mActionParams;
                actionParams += additionalArg;
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("actionParameters for signOnNext: " + mActionParams);
                // The shell action is built from a parameter string; the one used here is this
                // form's own parameters plus any signature arguments.
                ShellActions.ShellActionFactory.getAction(actionParams).DoAction();

                // SetTabIndex returns the window that is now active. When it is a documentation
                // window, it gets this form's signature control and the static snapshot, which
                // enables its Paste button.
                ContextAwareDocumentationTogether caf = UI.Views.RISShellView.getInstance().SetTabIndex() as ContextAwareDocumentationTogether;
                if (caf != null) {
                    caf.aSignatureControl = this.aSignatureControl;
                    caf.PrevPPSDetails = StaticPrevPPSDetails;
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("tsbDocumentTogetherInNew_Click ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }
        #endregion

        /// <summary>
        /// Pre-action of Complete that picks the next study to document. It takes the next eligible
        /// worklist row from patient history that is not already open, and snapshots the current
        /// documentation for pasting.
        /// </summary>
        private void btnComplete_PreAction_1(object sender, EventArgs e) {
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("btnComplete_PreAction_1 started in {0},0", RISName));
            }
            try {
                // Starts from every status in which documentation can be opened, then keeps only
                // statuses that can move to exam-done or read-required. The loop runs backwards so
                // that RemoveAt does not skip entries.
                List<decimal> statusKeysToSearch = GetListOfDocumentationAllowedStatusKeys();
                for (int indx = statusKeysToSearch.Count - 1; indx >= 0; indx--) {
                    Dictionary<decimal, Velneto.LandeTor.Lib.StatusInfo> nextStatusInfos = UI.Main_Components.RISShell.GUIStatusTransitionManager.Instance.GetAllowedStatusesButIgnoreContextMenuCheck(statusKeysToSearch[indx]);
                    if (!nextStatusInfos.ContainsKey((decimal)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ExamDoneStatusKey) &&
                        !nextStatusInfos.ContainsKey((decimal)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ReadRequiredStatusKey)) {
                        statusKeysToSearch.RemoveAt(indx);
                    }
                }
                // Finds the patient history rows flagged as the current study. Array.Clone copies
                // only the array, so the rows themselves are shared.
                DataRow[] rToFind = mPatientHistoryControl.GetRowsWithFlag(Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().CurrentStudyFlag);
                DataRow[] rToFindClone = null;
                if (rToFind.Length > 0) {
                    rToFindClone = (DataRow[])rToFind.Clone(); //this way we are able to dispose the caf without removing the worklistrow
                }
                string modality = "";
                // Patient history has not loaded yet if no current-study row is flagged, so the
                // action fails with a retry message.
                if (rToFindClone == null || rToFindClone.Length == 0) {
                    throw new Exception("Patient History is loading, Please Try Again.");
                }
                // The modality type and requested procedure of the current study narrow the
                // search. MODALITY_TYPE is left empty when the column is missing or null.
                if (rToFindClone[0].Table.Columns.Contains("MODALITY_TYPE")) {
                    if (rToFindClone[0]["MODALITY_TYPE"] != System.DBNull.Value) {
                        modality = (string)rToFindClone[0]["MODALITY_TYPE"];
                    }
                }
                decimal rpKey = decimal.MinValue;
                if (rToFind[0].Table.Columns.Contains(DSDetail.SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName)) {
                    rpKey = ((decimal)rToFind[0][DSDetail.SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName]);
                }
                List<decimal> rpListExclude;
                // Every current-study row's site worklist key is excluded, so the studies in this
                // window are never chosen as the next one.
                if (rToFindClone[0].Table.Columns.Contains("SITE_WORKLIST_KEY")) {
                    rpListExclude = rToFindClone.Select(exdr => (decimal)exdr["SITE_WORKLIST_KEY"]).ToList();
                }
                else {
                    rpListExclude = new List<decimal>();
                }
                // GetRowWithStatus is given the allowed statuses, the procedure, the modality
                // type, the current row and the exclusions.
                nextToOpen = mPatientHistoryControl.GetRowWithStatus(statusKeysToSearch, rpKey, modality, rToFindClone[0], rpListExclude);
                int desideredNumberOfContects = 0;
                // this is just making sure we are not going to load two windows for the same context
                while (nextToOpen != null && IsAlreadyOpen(nextToOpen)) {
                    // The extra argument asks for the next candidate each time a candidate is
                    // already open in some window, until one is free or none is left.
                    desideredNumberOfContects++;
                    nextToOpen = mPatientHistoryControl.GetRowWithStatus(statusKeysToSearch, rpKey, modality, rToFindClone[0], rpListExclude, desideredNumberOfContects);
                }
                // A snapshot is taken only when there is a next study to open.
                if (nextToOpen != null) {
                    SetPreviousPPSDetails(nextToOpen);
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("tsbDocumentTogetherInNew_Click ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        /// <summary>
        /// Checks every MDI child. Documentation windows are matched on all their contexts, other
        /// context-aware forms only on their current context, and the comparison uses the row's
        /// site worklist key.
        /// </summary>
        private bool IsAlreadyOpen(DataRow nextToOpen) {
            foreach (Form f in UI.Views.RISShellView.getInstance().MdiChildren) {
                if (f is ContextAwareDocumentationTogether) {
                    foreach (RISContext context in ((ContextAwareDocumentationTogether)f).CurrentContexts) {
                        if (context.SiteWorklistKey == (decimal)nextToOpen["SITE_WORKLIST_KEY"]) {
                            if (cafLogger.IsDebugEnabled) cafLogger.Debug("DocumentTogether cannot be opened for one of the context is already opened");
                            return true;
                        }
                    }
                }
                else if (f is ContextAwareForm) {
                    if (((ContextAwareForm)f).CurrentContext.SiteWorklistKey == (decimal)nextToOpen["SITE_WORKLIST_KEY"]) {
                        if (cafLogger.IsDebugEnabled) cafLogger.Debug("DocumentTogether cannot be opened for one of the context is already opened");
                        return true;
                    }
                }
            }
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("DocumentTogether cant be opened. None contexts is open right now");
            return false;
        }

        /// <summary>
        /// Collects the status keys attached to active GUI actions whose parameters begin with the
        /// documentation tab. A status can appear more than once when several such actions map to
        /// it.
        /// </summary>
        private List<decimal> GetListOfDocumentationAllowedStatusKeys() {
            List<decimal> lstAux = new List<decimal>();
            WebDSC.StatusRule dsRules = new WebDSC.StatusRule();
            WebDSC.GuiScreenDetail dsSecurity = new WebDSC.GuiScreenDetail();
            dsSecurity = (WebDSC.GuiScreenDetail)RISDataStore.getInstance().getLookupTable(dsSecurity.DataSetName);
            // Turning case sensitivity off makes the 'Y' test and the LIKE prefix below match in
            // any letter case.
            dsSecurity.CaseSensitive = false;
            // In this filter syntax the trailing * is a wildcard, so parameters that begin with
            // "Tab=Documentation;PullContextFromShell=true" match.
            DataRow[] rowsMatchFilter = (DataRow[])(dsSecurity.GUI_ACTION
                .Select(dsSecurity.GUI_ACTION.ACTIVEColumn.ColumnName + " = 'Y' and " + dsSecurity.GUI_ACTION.ACTION_PARAMSColumn.ColumnName + " like 'Tab=Documentation;PullContextFromShell=true*'"));
            foreach (DataRow dr in rowsMatchFilter) {
                WebDSC.GuiScreenDetail.GUI_ACTIONRow gaRow = (WebDSC.GuiScreenDetail.GUI_ACTIONRow)dr;
                // Each active STATUS_STUDY_ACTION row of the action leads to a STATUS_X_STUDY row
                // through its key, and that row supplies the status key.
                dsRules = (WebDSC.StatusRule)RISDataStore.getInstance().getLookupTable(dsRules.DataSetName);
                DataRow[] rowsMatchFilter2 = (DataRow[])(dsRules.STATUS_STUDY_ACTION
                    .Select(dsRules.STATUS_STUDY_ACTION.ACTIVEColumn.ColumnName + " = 'Y' and " + dsRules.STATUS_STUDY_ACTION.GUI_ACTION_KEYColumn.ColumnName + " = " + gaRow.GUI_ACTION_KEY));
                foreach (DataRow dr2 in rowsMatchFilter2) {
                    WebDSC.StatusRule.STATUS_STUDY_ACTIONRow ssaRow = (WebDSC.StatusRule.STATUS_STUDY_ACTIONRow)dr2;
                    lstAux.Add(dsRules.STATUS_X_STUDY.FindBySTATUS_X_STUDY_KEY(ssaRow.STATUS_X_STUDY_KEY).STATUS_KEY);
                }
            }
            return lstAux;
        }

        private void btnStart_VisibleChanged(object sender, EventArgs e) {

        }

        private bool AreLateralityAndModifierValid() {
            // Returns true when a required value is missing, which is the opposite of what the
            // name suggests. Deleted PPS_ITEM rows and rows without a procedure code are ignored.
            WebDSC.PPSDetail ppsD = CurrentContext.DSC.ppsDetail;
            bool modifierOrLateralityMissing = false;
            sMissingModifierTypes = String.Empty;
            WebDSC.ProcedureCodes procedureCodes = new WebDSC.ProcedureCodes();
            // The procedure code lookup supplies the REQUIRED_LATERALITY and REQUIRED_MODIFIER
            // flags for each procedure.
            procedureCodes = (WebDSC.ProcedureCodes)RISDataStore.getInstance().getLookupTable(procedureCodes.DataSetName);

            //Checking for Laterality.
            var missingLateralityList = ppsD.PPS_ITEM.AsEnumerable().Where(datarow => datarow.RowState != DataRowState.Deleted)
                                                                    .Where(myRow => myRow[ppsD.PPS_ITEM.LATERALITY_KEYColumn.ColumnName] is DBNull && !(myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName] is DBNull))
                                                                    .Select(myRow => myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName]);
            //Checking for Modifier.
            var missingModifierList = ppsD.PPS_ITEM.AsEnumerable().Where(datarow => datarow.RowState != DataRowState.Deleted)
                                                                    .Where(myRow => myRow[ppsD.PPS_ITEM.MODIFIER_CODE_KEYColumn.ColumnName] is DBNull && !(myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName] is DBNull))
                                                                    .Select(myRow => myRow[ppsD.PPS_ITEM.PROCEDURE_CODE_KEYColumn.ColumnName]);
            // The queries above are deferred, so they run once for Count and again in the loop.
            // The first procedure whose lookup row marks laterality required ("Y") is enough.
            if (missingLateralityList.Count() > 0) {
                foreach (decimal procedureCode in missingLateralityList) {
                    if (((DataRow)procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(procedureCode))[procedureCodes.PROCEDURE_CODE.REQUIRED_LATERALITYColumn.ColumnName].Equals("Y")) {
                        modifierOrLateralityMissing = true;
                        sMissingModifierTypes = GUIIntercept.ApplyTranslation("laterality");
                        break;
                    }
                }
            }
            // The message word depends on what is missing. Only laterality gives "laterality",
            // only a modifier gives "modifier code", and both give "laterality or modifier code".
            if (missingModifierList.Count() > 0) {
                foreach (decimal procedureCode in missingModifierList) {
                    if (((DataRow)procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(procedureCode))[procedureCodes.PROCEDURE_CODE.REQUIRED_MODIFIERColumn.ColumnName].Equals("Y")) {
                        modifierOrLateralityMissing = true;
                        if (sMissingModifierTypes.Equals(string.Empty)) {
                            sMissingModifierTypes = GUIIntercept.ApplyTranslation("modifier code");
                        }
                        else {
                            sMissingModifierTypes = GUIIntercept.ApplyTranslation("laterality or modifier code");
                        }
                        break;
                    }
                }
            }
            return modifierOrLateralityMissing;
        }

        /// <summary>
        /// Add Study. It collects new studies from a dialog, creates them on the server by sending
        /// them as arrived, then adds them to this window or opens new windows for them, and
        /// finally refreshes patient history.
        /// </summary>
        private void btnAddUnscheduled_Click(object sender, EventArgs e) {
            // Not read in this method. It is the starting value for fakeKeyOfTheNextGroup, which
            // starts at -1.
            const decimal Invalid_Document_Together_Value = -1;
            UI.Main_Components.UniqueLayout.UniqueLayoutManager.getInstance().SaveLayout(this);
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("btnAddUnscheduled_Click (Add Study) started in {0},0", RISName));
            }
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("btnAddUnscheduled_Click started");
            try {
                WebDSC.DataSetContainer dsc = null;
                bool openContextWithNewDsc = false;
                // Focus moves off the current control, and then the controls are written into the
                // current DSC without validation, before the dialog reads that DSC.
                mDWC.SelectNextControl(mDWC, true, true, true, true);
                mDWC.SaveNoValidation(CurrentContext.DSC);
                // The dialog is seeded from the primary study: this window's scheduling settings,
                // its protocol detail, its SPS ID and its default requested and scheduled
                // procedures.
                AddUnscheduledDocumentationTogether frmAddUnsc = new AddUnscheduledDocumentationTogether(false);
                DataWindowBase.CustomControls.AppointmentCalendar.SchedulingSettingsState.CopyOrCreateSchedulingSettingsState(this, frmAddUnsc);
                var schedulingSettingsState = frmAddUnsc.SchedulingSettingsState;
                schedulingSettingsState.HideModalityOrganizationFilterTree = true;
                frmAddUnsc.ProtocolDetail = CurrentContext.DSC.protocolDetail;
                frmAddUnsc.SpsId = CurrentContext.SPSID;
                if (!CurrentContext.DSC.spsDetail.SPS[0].IsMODALITY_KEYNull()) {
                    frmAddUnsc.modalityKey = CurrentContext.DSC.spsDetail.SPS[0].MODALITY_KEY;
                }
                // The PPS modality is assigned after the SPS modality, so it wins whenever both
                // are set.
                if (!CurrentContext.DSC.ppsDetail.PPS[0].IsMODALITY_KEYNull()) {
                    frmAddUnsc.modalityKey = CurrentContext.DSC.ppsDetail.PPS[0].MODALITY_KEY;
                }
                frmAddUnsc.DefaultRP = CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY;
                frmAddUnsc.DefaultSP = CurrentContext.DSC.ppsDetail.PPS[0].PPS_CODE_KEY;
                frmAddUnsc.ShowDialog(this);
                if (frmAddUnsc.DialogResult == DialogResult.OK) {
                    WebDSC.SPSDetail spsDetailNew = frmAddUnsc.spsDetails;
                    // Each new SPS code is grouped by its document-together group. A code with no
                    // group gets its own negative key, so it is never merged with another.
                    List<decimal> lsSpsCodes = spsDetailNew.SPS.AsEnumerable().Select(s => s.Field<decimal>(spsDetailNew.SPS.SPS_CODE_KEYColumn.ColumnName)).Distinct().ToList<decimal>();
                    WebDSC.SPSCodes spsCodesLookup = new WebDSC.SPSCodes();
                    spsCodesLookup = (WebDSC.SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodesLookup.DataSetName);
                    List<DataRow> lsRowsNeedingGroup = spsCodesLookup.SPS_CODE.AsEnumerable().Where(x => lsSpsCodes.Contains(x.Field<decimal>(spsCodesLookup.SPS_CODE.SPS_CODE_KEYColumn))).ToList<DataRow>();
                    Dictionary<decimal?, List<decimal>> dGroupToAdd = new Dictionary<decimal?, List<decimal>>();
                    // Example: codes 10 and 11 in group 5, and 12 and 13 with no group, give
                    // {5:[10,11], -1:[12], -2:[13]}.
                    decimal? fakeKeyOfTheNextGroup = Invalid_Document_Together_Value;
                    foreach (DataRow dr in lsRowsNeedingGroup) {
                        if (dr[spsCodesLookup.SPS_CODE.DOCUMENT_TOGETHER_GROUP_KEYColumn.ColumnName] == DBNull.Value) {
                            dGroupToAdd.Add(fakeKeyOfTheNextGroup, new List<decimal>());
                            dGroupToAdd[fakeKeyOfTheNextGroup].Add((decimal)dr[spsCodesLookup.SPS_CODE.SPS_CODE_KEYColumn.ColumnName]);
                            fakeKeyOfTheNextGroup -= 1; /*make sure we add the study to the right group*/
                        }
                        else {
                            // Codes that share a real group key go into one list.
                            if (!dGroupToAdd.ContainsKey((decimal)dr[spsCodesLookup.SPS_CODE.DOCUMENT_TOGETHER_GROUP_KEYColumn.ColumnName])) {
                                dGroupToAdd.Add((decimal)dr[spsCodesLookup.SPS_CODE.DOCUMENT_TOGETHER_GROUP_KEYColumn.ColumnName], new List<decimal>());
                            }
                            dGroupToAdd[(decimal)dr[spsCodesLookup.SPS_CODE.DOCUMENT_TOGETHER_GROUP_KEYColumn.ColumnName]].Add((decimal)dr[spsCodesLookup.SPS_CODE.SPS_CODE_KEYColumn.ColumnName]);
                        }
                    }

                    // The creation step and everything after it run only when the dialog returned
                    // at least one code found in the SPS code lookup.
                    if (dGroupToAdd.Count > 0) {
                        Cursor.Current = Cursors.WaitCursor;
                        try {
                            string confirmationMessage = GUIIntercept.ApplyTranslation("Adding the following study to your worklist: {0}");
                            if (spsDetailNew.SPS.Rows.Count > 1) {
                                confirmationMessage = GUIIntercept.ApplyTranslation("Adding the following studies to your worklist: {0}");
                            }
                            string studyDescriptions = Environment.NewLine;
                            foreach (WebDSC.SPSDetail.SPSRow newSpsRow in spsDetailNew.SPS) {
                                studyDescriptions += Environment.NewLine + ProcedureCodePickerCtr.mSpCodes.SPS_CODE.FindBySPS_CODE_KEY(newSpsRow.SPS_CODE_KEY).DESCRIPTION;
                            }
                            confirmationMessage = string.Format(confirmationMessage, studyDescriptions);
                            confirmationMessage += "\r\n\r\n" + GUIIntercept.ApplyTranslation("Would you like to document it now?");
                            NewStudyDialogResult newStudyDialogResult;
                            // The new-study message box is used only when some new study belongs
                            // to this window's group. Otherwise a Yes/No/Cancel box is shown and
                            // its answer mapped to the same result values.
                            if (mCurrentDocumentTogetherGroupKey != null && dGroupToAdd.ContainsKey(mCurrentDocumentTogetherGroupKey)) {
                                NewStudyMessageBox msgBox = new NewStudyMessageBox(spsDetailNew.SPS.Rows.Count);
                                newStudyDialogResult = msgBox.Show(confirmationMessage);
                            }
                            else {
                                DialogResult tmpDlgReult = MessageBoxCS.Show(UI.Views.RISShellView.getInstance(), confirmationMessage, "Vue RIS", MessageBoxButtons.YesNoCancel);
                                newStudyDialogResult = tmpDlgReult == DialogResult.Yes ? NewStudyDialogResult.YES : tmpDlgReult == DialogResult.No ? NewStudyDialogResult.NO : NewStudyDialogResult.CANCEL;
                            }
                            // Any answer but Cancel creates the studies. No creates them without
                            // opening them for documentation.
                            if (newStudyDialogResult != NewStudyDialogResult.CANCEL) {
                                // Clone the Main DSC, as AddUnscheduledDocumentationTogether also has access to it, and may make changes
                                dsc = new WebDSC.DataSetContainer();
                                // Visit, order and patient are copied from the current DSC. The
                                // protocol detail starts empty, and the PPS detail is left null.
                                dsc.visitDetail = (WebDSC.VisitDetail)CurrentContext.DSC.visitDetail.Copy();
                                dsc.orderDetail = (WebDSC.OrderDetail)CurrentContext.DSC.orderDetail.Copy();
                                dsc.patientDetail = (WebDSC.PatientDetail)CurrentContext.DSC.patientDetail.Copy();
                                dsc.protocolDetail = new WebDSC.ProtocolDetail();
                                dsc.ppsDetail = null;
                                WebDSC.SPSDetail.SPSRow prevSPSRow = CurrentContext.DSC.spsDetail.SPS[0];
                                dsc.spsDetail = new WebDSC.SPSDetail();
                                // Every new SPS gets this start time. It is used later to tell the
                                // rows created now apart from any others in the server result.
                                DateTime start = DateTime.Now;
                                // FixNewSpsDetail copies scheduling details from the current study
                                // and reattaches SPS rows to requested procedures already in the
                                // current DSC. Protocol rows are then built for the org structure
                                // chosen in the dialog.
                                FixNewSpsDetail(spsDetailNew, prevSPSRow, start);
                                dsc.spsDetail.Merge(spsDetailNew);
                                UpdateProtocolData(dsc.protocolDetail, dsc.spsDetail, frmAddUnsc.SelectedProtocolingOrgStructure);
                                WebDSC.DataSetContainer result = new WebDSC.DataSetContainer();
                                // Insert the SPSs
                                ValidationRulesHandle.ValidationRulesHandler vrHandler = new ValidationRulesHandle.ValidationRulesHandler();

                                // The server call runs first without overrides. If validation
                                // rules stop it, the second lambda retries with warnings accepted.
                                // Windows open only when the rules were handled and the user did
                                // not answer No.
                                if (vrHandler.HandleValidationRulesInvokation(
                                        () => result = RISDataStore.getInstance().studyArrivedForMultipleStudies(dsc),
                                        () => {
                                            dsc.ValidationRulesOverrideType = WebDSC.RulesValidationOverride.AcceptWarnings;
                                            result = RISDataStore.getInstance().studyArrivedForMultipleStudies(dsc);
                                        }).HandledValidationRule && newStudyDialogResult != NewStudyDialogResult.NO) {
                                    // DOCUMENT_WITH_CURRENT means the new studies of this window's
                                    // group join this window instead of opening a new one.
                                    if (newStudyDialogResult == NewStudyDialogResult.DOCUMENT_WITH_CURRENT) {
                                        openContextWithNewDsc = true;
                                    }
                                    // Records how many tabs the last tab group has, so
                                    // tmrSmallWait_Tick can later find the tabs opened here.
                                    UltraTabbedMdiManager tabbedMdiManager = UI.Views.RISShellView.getInstance().ultraMdiManager;
                                    MdiTabGroup grp = tabbedMdiManager.TabGroups[tabbedMdiManager.TabGroups.Count - 1];
                                    mnTabCountBeforeAdd = grp.Tabs.Count;
                                    // Maps each group to the result SPS rows whose code is in that
                                    // group and whose start equals the saved start time to the
                                    // second.
                                    Dictionary<decimal, List<WebDSC.SPSDetail.SPSRow>> newSpssPerGroup = new Dictionary<decimal, List<WebDSC.SPSDetail.SPSRow>>();
                                    foreach (KeyValuePair<decimal?, List<decimal>> kvp in dGroupToAdd) {
                                        List<WebDSC.SPSDetail.SPSRow> rowsToDisplay = new List<WebDSC.SPSDetail.SPSRow>();
                                        foreach (WebDSC.SPSDetail.SPSRow spsRow in result.spsDetail.SPS.Rows) {
                                            if (kvp.Value.Contains(spsRow.SPS_CODE_KEY)) {
                                                DateTime spsStart = spsRow.START_DATETIME;
                                                if (spsStart.Year == start.Year
                                                    && spsStart.Month == start.Month
                                                    && spsStart.Day == start.Day
                                                    && spsStart.Hour == start.Hour
                                                    && spsStart.Minute == start.Minute
                                                    && spsStart.Second == start.Second) {
                                                    rowsToDisplay.Add(spsRow);
                                                }
                                            }
                                        }
                                        // A group with no matching new SPS row in the result stops
                                        // the whole step with an exception.
                                        if (rowsToDisplay.Count == 0) {
                                            throw new Exception(string.Format("No row Copied for the group: {0}.", kvp.Key.ToString()));
                                        }
                                        newSpssPerGroup.Add((decimal)kvp.Key, rowsToDisplay);
                                    }

                                    // This window's own group is left out of the selection dialog
                                    // when its studies are joining this window. The dialog appears
                                    // only when some other group has more than one study, because
                                    // that is when a primary study must be chosen.
                                    if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().DocumentTogetherOpenPrimaryStudyForm && newSpssPerGroup.Keys.Count > 0) {
                                        //open the DocumentTogetherStudySelectionForm only when we have multiple spsCodes to open (could be more than one group)
                                        Dictionary<decimal, List<WebDSC.SPSDetail.SPSRow>> mGroupedSpsPerGroup = new Dictionary<decimal, List<WebDSC.SPSDetail.SPSRow>>();
                                        List<WebDSC.SPSDetail.SPSRow> currentGroupSPSRows = null;
                                        bool mustAskForWindow = false;
                                        foreach (KeyValuePair<decimal, List<WebDSC.SPSDetail.SPSRow>> kvp in newSpssPerGroup) {
                                            if (kvp.Key == mCurrentDocumentTogetherGroupKey && openContextWithNewDsc) {
                                                //we need this group to not appear in this kind of dialog box.
                                                currentGroupSPSRows = kvp.Value;
                                            }
                                            else {
                                                mGroupedSpsPerGroup.Add(kvp.Key, kvp.Value);
                                            }
                                            if (kvp.Value.Count > 1 && (kvp.Key != mCurrentDocumentTogetherGroupKey || !openContextWithNewDsc)) {
                                                mustAskForWindow = true;
                                            }
                                        }
                                        if (mustAskForWindow) {
                                            if (cafLogger.IsDebugEnabled) cafLogger.Debug("Opening DocumentTogetherNewStudyPrimaryStudySelectionForm.");
                                            DocumentTogetherNewStudyPrimaryStudySelectionForm frmCntxSelector = new DocumentTogetherNewStudyPrimaryStudySelectionForm(mGroupedSpsPerGroup);
                                            // After a selection, the reordered map replaces the
                                            // groups, and this window's group is added back with
                                            // its rows. Cancel stops before any window opens.
                                            if (frmCntxSelector.PrimaryStudySelected()) {
                                                newSpssPerGroup = frmCntxSelector.ReOrderedSpssPerGrpup;
                                                if (currentGroupSPSRows != null && mCurrentDocumentTogetherGroupKey != null) {
                                                    newSpssPerGroup.Add((decimal)mCurrentDocumentTogetherGroupKey, currentGroupSPSRows);
                                                }
                                                if (cafLogger.IsDebugEnabled) cafLogger.Debug("DocumentTogeth primary studdies were selected.");
                                            }
                                            else {
                                                if (cafLogger.IsDebugEnabled) cafLogger.Debug("User clicked on Cancle. Skipping documentation of new studies");
                                                return;
                                            }
                                        }
                                    }
                                    // Only the first new window fetches its data; later calls pass
                                    // false to DoAction. The current group's studies are merged
                                    // into this window instead.
                                    bool bDoGetData = true;
                                    foreach (KeyValuePair<decimal, List<WebDSC.SPSDetail.SPSRow>> kvp in newSpssPerGroup) {
                                        if (kvp.Value.Count > 0) {
                                            if (kvp.Key == mCurrentDocumentTogetherGroupKey && openContextWithNewDsc) {
                                                AddStudiesToCurrentContext(kvp.Value, result);
                                            }
                                            else {
                                                OpenCAFForNewStudies(kvp.Value, bDoGetData);
                                                bDoGetData = false;
                                            }
                                        }
                                    }

                                    // This is a Windows Forms timer, so Tick runs on the UI thread
                                    // about 50 ms later. By then the new windows exist and
                                    // tmrSmallWait_Tick can select one.
                                    Timer smallWaitTimer = new Timer();
                                    smallWaitTimer.Interval = 50;
                                    smallWaitTimer.Enabled = true;
                                    smallWaitTimer.Start();
                                    smallWaitTimer.Tick += new EventHandler(tmrSmallWait_Tick);
                                }
                                // Patient history is refreshed so that it lists the new studies.
                                mPatientHistoryControl.baseWorkListControl.startWorklistRetrieve(mPatientHistoryControl, null);
                                dsc = result;

                                // When the current PPS has a LINKED_ID and the first new PPS has
                                // none or a different one, the current PPS takes the new study's
                                // LINKED_ID.
                                if (dsc.ppsDetail != null && dsc.ppsDetail.PPS.Count > 0) {
                                    if (!CurrentContext.DSC.ppsDetail.PPS[0].IsLINKED_IDNull() &&
                                        (dsc.ppsDetail.PPS[0].IsLINKED_IDNull() || dsc.ppsDetail.PPS[0].LINKED_ID != CurrentContext.DSC.ppsDetail.PPS[0].LINKED_ID)) {
                                        // Link new SPS/PPS to the master worklist/visit, so that it is added to the patient history popup.
                                        CurrentContext.DSC.ppsDetail.PPS[0].LINKED_ID = dsc.ppsDetail.PPS[0].LINKED_ID;
                                    }
                                }
                            }
                            if (frmAddUnsc != null) frmAddUnsc.Dispose();
                        }
                        catch (Exception ex) {
                            if (cafLogger.IsErrorEnabled) cafLogger.Error("btnAddUnscheduled_Click throw exception", ex);
                            throw ex;
                        }
                        finally {
                            if (cafLogger.IsDebugEnabled) cafLogger.Debug("btnAddUnscheduled_Click finished");
                        }
                    }
                }
                // When the scheduling settings form in the dialog asked for a reload, the
                // application user preferences are refreshed.
                if (frmAddUnsc.SchedulingSettingsState.Form != null && frmAddUnsc.SchedulingSettingsState.Form.Reload) {
                    this.ReloadApplicatinUser();
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("btnAddUnscheduled_Click (Add Study) ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        /// <summary>
        /// Makes the dialog's new SPS rows match the study they are added from. Appointment,
        /// modality, arrival date, start time and duration are set, and each SPS is moved under a
        /// requested procedure already in the current DSC.
        /// </summary>
        private void FixNewSpsDetail(WebDSC.SPSDetail spsDetailNew, WebDSC.SPSDetail.SPSRow prevSPSRow, DateTime scheduledAt) {
            int perfCounter = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsDebugEnabled) {
                perfLogger.Debug(string.Format("FixNewSpsDetail started in {0},0", RISName));
            }
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("FixNewSpsDetail started");
            try {
                // Maps each new requested procedure ID to its RP code, so the matching existing
                // procedure can be found by code.
                Hashtable newRp2SpCode = new Hashtable();
                foreach (WebDSC.SPSDetail.REQUESTED_PROCEDURERow rpRow in spsDetailNew.REQUESTED_PROCEDURE) {
                    if (!newRp2SpCode.Contains(rpRow.REQUESTED_PROCEDURE_ID)) {
                        newRp2SpCode.Add(rpRow.REQUESTED_PROCEDURE_ID, rpRow.RP_CODE_KEY);
                    }
                }
                foreach (WebDSC.SPSDetail.SPSRow spsRow in spsDetailNew.SPS) {
                    if (!prevSPSRow.IsAPPOINTMENT_IDNull()) {
                        //Assign the Appointment ID to update the appointment calendar.
                        spsRow.APPOINTMENT_ID = prevSPSRow.APPOINTMENT_ID;
                    }
                    // Modality always comes from the previous SPS. Appointment ID and arrival date
                    // come over only when the previous SPS has them.
                    spsRow[spsDetailNew.SPS.MODALITY_KEYColumn.ColumnName] = prevSPSRow.MODALITY_KEY;
                    if (!prevSPSRow.IsPATIENT_ARRIVED_DATENull()) {
                        spsRow[spsDetailNew.SPS.PATIENT_ARRIVED_DATEColumn.ColumnName] = prevSPSRow.PATIENT_ARRIVED_DATE;
                    }
                    spsRow[spsDetailNew.SPS.START_DATETIMEColumn.ColumnName] = scheduledAt;
                    WebDSC.SPSCodes.SPS_CODERow spsCodeRow = ProcedureCodePickerCtr.mSpCodes.SPS_CODE.FindBySPS_CODE_KEY((decimal)spsRow[spsDetailNew.SPS.SPS_CODE_KEYColumn.ColumnName]);
                    // Uses the SPS code's DURATION from the lookup, or 30 when the lookup leaves
                    // it null.
                    decimal spsDuration = 30;
                    if (!spsCodeRow.IsDURATIONNull()) {
                        spsDuration = spsCodeRow.DURATION;
                    }
                    spsRow[spsDetailNew.SPS.DURATIONColumn.ColumnName] = spsDuration;
                    WebDSC.SPSDetail prevSPSDetail = (WebDSC.SPSDetail)prevSPSRow.Table.DataSet;
                    // Looks in the previous SPS's data set for a requested procedure with the same
                    // RP code. Without one, the new procedure row stays as it is.
                    DataRow[] rpPrevRows = prevSPSDetail.REQUESTED_PROCEDURE.Select(prevSPSDetail.REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName + " = " + newRp2SpCode[spsRow.REQUESTED_PROCEDURE_ID]);
                    if (rpPrevRows.Length > 0) {
                        // Example: a new RP with ID -1 and code 400, and an existing RP with ID 88
                        // and code 400. RP 88 is merged in, the SPS is reparented to 88, and RP -1
                        // is deleted.
                        spsDetailNew.Merge(new DataRow[] { rpPrevRows[0] });
                        decimal newRowRpid = spsRow.REQUESTED_PROCEDURE_ID;
                        // REQUESTED_PROCEDURE_ID is made writable so that SetParentRow can change
                        // the SPS row's foreign key.
                        spsDetailNew.SPS.REQUESTED_PROCEDURE_IDColumn.ReadOnly = false;
                        spsRow.SetParentRow(spsDetailNew.REQUESTED_PROCEDURE.FindByREQUESTED_PROCEDURE_ID((decimal)rpPrevRows[0][prevSPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName]));
                        var rowToDelete = spsDetailNew.REQUESTED_PROCEDURE.FindByREQUESTED_PROCEDURE_ID(newRowRpid);
                        if (rowToDelete != null) { rowToDelete.Delete(); }
                    }

                }
            }
            finally {
                int end = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsDebugEnabled) {
                    perfLogger.Debug(string.Format("FixNewSpsDetail ended in {0},{1}", RISName, end - perfCounter));
                }
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("FixNewSpsDetail finished");
            }
        }

        /// <summary>
        /// Opens one documentation window for a group of new SPS rows. Each row becomes a context
        /// with PPSKEY 0, the stored order key, this patient's name and an empty DSC, and the shell
        /// loads the data for it.
        /// </summary>
        private void OpenCAFForNewStudies(List<WebDSC.SPSDetail.SPSRow> spsToDisplay, bool bDoGetData) {
            int perfCounter = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsDebugEnabled) {
                perfLogger.Debug(string.Format("OpenCAFForNewStudies started in {0},0", RISName));
            }
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("OpenCAFForNewStudies started");
            try {
                List<RISContext> ctxToLock = new List<RISContext>();
                foreach (WebDSC.SPSDetail.SPSRow spsRow in spsToDisplay) {
                    RISContext newContext = new RISContext();
                    newContext.SPSID = spsRow.SPS_ID;
                    newContext.StatusKey = spsRow.STATUS_KEY;
                    newContext.PPSKEY = 0;
                    newContext.OrderID = mCurrentOrderKey;
                    newContext.PatientFullName = CurrentContext.PatientFullName;
                    // The site worklist key of each new SPS comes from a server call, one call per
                    // row.
                    newContext.SiteWorklistKey = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(spsRow.SPS_ID);
                    newContext.DSC = new WebDSC.DataSetContainer();
                    ctxToLock.Add(newContext);
                }
                UI.Views.RISShellView RISShell = UI.Views.RISShellView.getInstance();

                RISShell.CurrentContexts = ctxToLock;

                String actionParams = mActionParams;
                String additionalArg = string.Empty;
                if (this.SigningEnabled()) {
                    additionalArg = string.Format(";ApplySignatureOnNext={0};UserName={1};Password={2}", true, aSignatureControl.SignatureUser, JsonConvert.SerializeObject(aSignatureControl.SignatureToken));
                }
                actionParams += additionalArg;
                // bDoGetData tells the shell action whether the new window should fetch its data
                // now.
                ShellActions.ShellActionFactory.getAction(actionParams).DoAction(bDoGetData);

                // The window that is active after the action gets this window's signature control
                // when it is a documentation window.
                ContextAwareDocumentationTogether caf = RISShell.SetTabIndex() as ContextAwareDocumentationTogether;
                if (caf != null) {
                    caf.aSignatureControl = this.aSignatureControl;
                }
            }
            finally {
                int end = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsDebugEnabled) {
                    perfLogger.Debug(string.Format("OpenCAFForNewStudies ended in {0},{1}", RISName, end - perfCounter));
                }
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("OpenCAFForNewStudies finished");
            }
        }

        /// <summary>
        /// Merges new studies into this window without another server call. The creation result is
        /// filtered down to the given SPS rows, PPS rows are built for them, and the merged DSC is
        /// reloaded into the controls.
        /// </summary>
        private void AddStudiesToCurrentContext(List<WebDSC.SPSDetail.SPSRow> spsToDisplay, WebDSC.DataSetContainer dsc) {
            int perfCounter = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsDebugEnabled) {
                perfLogger.Debug(string.Format("AddStudiesToCurrentContext started in {0},0", RISName));
            }
            try {
                // Works on a copy, because the creation result may also contain studies from other
                // groups.
                WebDSC.DataSetContainer tmpDsc = dsc.Copy();
                decimal[] spsIdsToAdd = spsToDisplay.Select(x => x.SPS_ID).ToArray();
                decimal[] rpIdsToAdd = spsToDisplay.Select(x => x.REQUESTED_PROCEDURE_ID).ToArray();
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("AddStudiesToCurrentContext started for the following sps: " + spsIdsToAdd.ToString());
                // Constraints are off while rows are deleted and back on before AcceptChanges.
                // AcceptChanges then discards the deleted rows, so they never reach the merge.
                tmpDsc.spsDetail.EnforceConstraints = false;// stops exception - need to investigate how to keep foriegn keys between this sps and the pps details that link to it stop complaing
                //filter spsDetail
                foreach (DataTable dt in tmpDsc.spsDetail.Tables) {
                    // Rows in any SPS detail table whose SPS_ID is not being added are deleted.
                    // Requested procedures not referenced by those SPS rows are deleted next.
                    if (dt.Columns.Contains(tmpDsc.spsDetail.SPS.SPS_IDColumn.ColumnName)) {
                        foreach (DataRow dr in dt.Rows) {
                            if (!spsIdsToAdd.Contains((decimal)dr[tmpDsc.spsDetail.SPS.SPS_IDColumn.ColumnName])) {
                                dr.Delete();
                            }
                        }
                    }
                }
                foreach (DataRow dr in tmpDsc.spsDetail.REQUESTED_PROCEDURE.Rows) {
                    if (!rpIdsToAdd.Contains((decimal)dr[tmpDsc.spsDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName])) {
                        dr.Delete();
                    }
                }

                //filter protocolDetail
                foreach (DataTable dt in tmpDsc.protocolDetail.Tables) {
                    // Protocol detail tables are filtered on the same SPS_ID column.
                    if (dt.Columns.Contains(tmpDsc.spsDetail.SPS.SPS_IDColumn.ColumnName)) {
                        foreach (DataRow dr in dt.Rows) {
                            if (!spsIdsToAdd.Contains((decimal)dr[tmpDsc.spsDetail.SPS.SPS_IDColumn.ColumnName])) {
                                dr.Delete();
                            }
                        }
                    }
                }

                //No need to call the web service as we already have the data.
                tmpDsc.ppsDetail = new WebDSC.PPSDetail();
                // PPS and report detail start empty. populatePPSMultiContext fills the PPS detail
                // below.
                tmpDsc.reportDetail = new WebDSC.ReportDetail();

                tmpDsc.spsDetail.EnforceConstraints = true;
                tmpDsc.spsDetail.AcceptChanges();
                tmpDsc.protocolDetail.EnforceConstraints = true;
                tmpDsc.protocolDetail.AcceptChanges();

                // New PPS keys are negative and below any key already in use. Example: existing
                // minimum 1234 gives -1, -2; existing minimum -3 gives -4, -5.
                decimal newRowPpsKey = -1;
                decimal minimumPPSKey = CurrentContext.DSC.ppsDetail.PPS.AsEnumerable().Min(x => x.Field<decimal>(CurrentContext.DSC.ppsDetail.PPS.PPS_KEYColumn.ColumnName));
                if (minimumPPSKey < 0) { newRowPpsKey = minimumPPSKey - 1; }
                foreach (WebDSC.SPSDetail.SPSRow spsRow in tmpDsc.spsDetail.SPS.Rows) {
                    // One Multi_SPS_PPS row per new SPS links it to its placeholder PPS key and
                    // its requested procedure.
                    WebDSC.SPSDetail.Multi_SPS_PPSRow newMultiSpsRow = tmpDsc.spsDetail.Multi_SPS_PPS.NewMulti_SPS_PPSRow();
                    newMultiSpsRow.PPS_KEY = newRowPpsKey;
                    newMultiSpsRow.SPS_ID = spsRow.SPS_ID;
                    newMultiSpsRow.REQUESTED_PROCEDURE_ID = spsRow.REQUESTED_PROCEDURE_ID;
                    tmpDsc.spsDetail.Multi_SPS_PPS.AddMulti_SPS_PPSRow(newMultiSpsRow);
                    newRowPpsKey -= 1;
                }
                tmpDsc.spsDetail.Multi_SPS_PPS.AcceptChanges();

                populatePPSMultiContext(tmpDsc, true);
                // New PPS items continue the SEQUENCE_ID numbering after the highest non-deleted
                // item already here. Example: current maximum 3 and two new items gives 4 and 5.
                decimal maxSeqIdCurrent = 0;
                if (CurrentContext.DSC.ppsDetail.PPS_ITEM.AsEnumerable().Where(dataRow => dataRow.RowState != DataRowState.Deleted).Count() > 0) {
                    maxSeqIdCurrent = CurrentContext.DSC.ppsDetail.PPS_ITEM.AsEnumerable().Where(dataRow => dataRow.RowState != DataRowState.Deleted).Select(s => s.Field<decimal>(CurrentContext.DSC.ppsDetail.PPS_ITEM.SEQUENCE_IDColumn.ColumnName)).Max();
                }
                foreach (WebDSC.PPSDetail.PPS_ITEMRow ppsItemRow in tmpDsc.ppsDetail.PPS_ITEM.Rows) {
                    maxSeqIdCurrent++;
                    ppsItemRow.SEQUENCE_ID = maxSeqIdCurrent;
                }
                // After the merge, each new SPS is registered as a locked context of this window,
                // and the shell's context list is replaced with this window's list.
                CurrentContext.DSC.spsDetail.Merge(tmpDsc.spsDetail);
                CurrentContext.DSC.ppsDetail.Merge(tmpDsc.ppsDetail);
                CurrentContext.DSC.protocolDetail.Merge(tmpDsc.protocolDetail);
                foreach (WebDSC.SPSDetail.SPSRow spsRow in spsToDisplay) {
                    RISContext newContext = new RISContext();
                    newContext.SPSID = spsRow.SPS_ID;
                    newContext.StatusKey = spsRow.STATUS_KEY;
                    newContext.PPSKEY = 0;
                    newContext.SiteWorklistKey = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(spsRow.SPS_ID);
                    UI.Main_Components.DataLocking.LockHelper.AddContextToLock(newContext, this.mContext, this);
                    this.CurrentContexts.Add(newContext);
                }
                UI.Views.RISShellView.getInstance().CurrentContexts = this.CurrentContexts;
                DataWindowBase.DWContainer tab = DataWindowBase.CachableDWContainer.FindDWContainer(mDWC.mDWCC);
                // Clearing the working sets before LoadData makes the container rebuild its view
                // of the merged DSC. The container is then marked changed so the new studies are
                // saved.
                tab.ArrWorkingSets = null;
                mDWC.LoadData(CurrentContext.DSC);
                mDWC.SetHasChanges(true);
                IsMultiContexts = true;
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("AddStudiesToCurrentContext finished");
            }
            finally {
                int end = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsDebugEnabled) {
                    perfLogger.Debug(string.Format("AddStudiesToCurrentContext ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        private WebDSC.DataSetContainer CreateDSCBySpsRows() {
            return null;
        }

        private void ContextAwareDocumentationTogether_FormClosed(object sender, FormClosedEventArgs e) {
        }

        #region ButtonsActions
        #region Start
        private void btnDiscontinue_VisibleChanged(object sender, EventArgs e) {

        }
        #endregion
        #region Complete/CompleteOnly
        private void btnCompleteOnly_VisibleChanged(object sender, EventArgs e) {
        }
        private void btnPostActionToUnlinkSPSs(object sender, EventArgs e) {
        }

        #endregion
        #endregion

        private void patientHistory1_ContextMenuStrip_Layout(object sender, EventArgs e) {
        }

        private void patientHistory1_AfterDataLoaded(object sender, EventArgs e) {
        }

        /// <summary>
        /// Runs each time the Complete drop-down opens. The labels are reset, authorization is
        /// applied to the popup panel, both buttons are shown, and Complete enablement is checked
        /// again.
        /// </summary>
        void uddbComplete_DroppingDown(object sender, System.ComponentModel.CancelEventArgs e) {
            btnStart.DisplayText = "Start";
            btnDiscontinue.DisplayText = "Discontinue";

            Velneto.LandeTor.r2Common.Login.AuthorizationManager.ApplySecurity(btnStart.Parent);

            btnStart.Visible = true;
            btnDiscontinue.Visible = true;

            ExamDoneButtonEnabledCheck();
        }

        /// <summary>
        /// Complete and Complete Only are enabled only when the primary context's status can move
        /// to exam-done or read-required, judged with its RP code and PPS code. Any exception, such
        /// as a missing row, disables both.
        /// </summary>
        void ExamDoneButtonEnabledCheck() {
            try {
                decimal statusKey = CurrentContext.StatusKey;
                decimal specialProcedure = CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY;
                decimal ppsCodeKey = CurrentContext.DSC.ppsDetail.PPS[0].PPS_CODE_KEY;

                // NOTE: Not just RP/SP is needed here, but all attributes must match (Modality, Equipment, etc.) for correct mini-workflow rule
                Dictionary<decimal, Velneto.LandeTor.Lib.StatusInfo> nextStatusInfos = UI.Main_Components.RISShell.GUIStatusTransitionManager.Instance.GetAllowedStatusesButIgnoreContextMenuCheck(statusKey, specialProcedure, ppsCodeKey);
                decimal theKey = Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ExamDoneStatusKey;
                if (nextStatusInfos.ContainsKey((decimal)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ExamDoneStatusKey)
                     || nextStatusInfos.ContainsKey((decimal)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ReadRequiredStatusKey)
                   ) {
                    btnComplete.Enabled = true;
                    btnCompleteOnly.Enabled = true;
                }
                else {
                    btnComplete.Enabled = false;
                    btnCompleteOnly.Enabled = false;
                }
            }
            catch {
                btnComplete.Enabled = false;
                btnCompleteOnly.Enabled = false;
            }
        }

        /// <summary>
        /// Hides the base static method and adds "DocumentTogether" to the flags the base class
        /// returns.
        /// </summary>
        public static new List<String> GetListOfFlags() {
            List<String> inherited = ContextAwareForm.GetListOfFlags();
            inherited.Add("DocumentTogether");
            return inherited;
        }

        /// <summary>
        /// Builds a row filter for one skip-copy control and one PPS key. When a value and a lookup
        /// table are given, the value is swapped for the primary key of the lookup row whose CODE
        /// matches; if no such row exists, the [0] index throws.
        /// </summary>
        private string getFilterString(DataTable dt, string filterField, string filterValue, string filterLookup, decimal pps_key) {
            if (!DataWindowBase.DWHelpers.TypeHelper.IsNullOrEmpty(filterValue, filterField)) {
                if (filterLookup.Length > 0) {
                    DataSet temp = RISDataStore.getInstance().getLookupTable(filterLookup);
                    // The value is escaped before it goes into the CODE filter.
                    filterValue = temp.Tables[0].Select("CODE = '" + Utils.UtilsLib.EscapeChars(filterValue.ToString()) + "'")[0][temp.Tables[0].PrimaryKey[0]].ToString();
                }
                return DataWindowBase.DWHelpers.TypeHelper.GetFilterString(filterField, filterValue, dt, pps_key);
            }
            else {
                return DataWindowBase.DWHelpers.TypeHelper.GetFilterString(filterField, filterValue, dt, pps_key);
            }
        }

        /// <summary>
        /// Runs before data is fetched. With more than one context, when configured and not hidden,
        /// the user picks the primary study. The reordered list puts it first and it becomes
        /// mContext. Cancelling sets AbortLoad.
        /// </summary>
        void SetPrimaryStudy(object sender, EventArgs e) {
            if (mContexts.Count > 1 && Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().DocumentTogetherOpenPrimaryStudyForm && !HidePrimaryStudyForm) {
                DocumentTogetherPrimaryStudySelectionForm frm = new DocumentTogetherPrimaryStudySelectionForm(mContexts);
                DateTime start = DateTime.Now;
                if (frm.PrimaryStudySelected()) {
                    DateTime end = DateTime.Now;
                    Velneto.LandeTor.r2Common.Logging.RISPerformanceLogManager.Log("Dialog - Main Study For Documentation", start, end);
                    mContexts = frm.ReOrderedContext;
                    mContext = mContexts[0];
                    if (cafLogger.IsDebugEnabled) cafLogger.Debug("DocumentTogether primary study was selected. SiteWorklistKey: " + mContext.SiteWorklistKey.ToString());

                }
                else {
                    this.AbortLoad = true;
                }
            }
        }

        /// <summary>
        /// Passes the request straight to the data window container.
        /// </summary>
        public void UnRegisterDWTabs_Load() {
            mDWC.UnRegisterDWTabs_Load();
        }

        /// <summary>
        /// Reloads patient history; the OnRISFormActivated handler calls this.
        /// </summary>
        public void LoadPatientHistory() {
            mPatientHistoryControl.PatientHistory_Load(null, null);
        }

        #region smallWaitTimer
        private void tmrSmallWait_Tick(object sender, EventArgs e) {
            ((Timer)sender).Dispose();
            // The timer is disposed on its first tick, so this runs once. It defaults to this
            // window's tab.
            UltraTabbedMdiManager tabbedMdiManager = Velneto.LandeTor.UI.Views.RISShellView.getInstance().ultraMdiManager;
            MdiTabGroup grp = tabbedMdiManager.TabGroups[tabbedMdiManager.TabGroups.Count - 1];
            int indx = Velneto.LandeTor.UI.Views.RISShellView.getInstance().GetTabIndex(this);
            MdiTab toBeSelected;
            // Selects the first documentation window among the tabs added since Add Study began.
            // Example: 4 tabs before and 6 now means tabs 4 and 5 are checked. The selected form
            // is then focused and brought to the front.
            for (int i = mnTabCountBeforeAdd; i < grp.Tabs.Count; i++) {
                toBeSelected = grp.Tabs[i];
                if (toBeSelected.Form is ContextAwareDocumentationTogether) {
                    indx = i;
                    break;
                }
            }
            toBeSelected = grp.Tabs[indx];
            grp.SelectedTab = toBeSelected;
            toBeSelected.Form.Focus();
            toBeSelected.Form.Select();
            toBeSelected.Form.BringToFront();
        }
        #endregion

        #region DocumentTogetherCopy
        /// <summary>
        /// Copies the primary study's PPSDetail data to every other PPS key before saving. Controls
        /// bound to PPSDetail and flagged skip-copy decide, table by table, what is left out, and
        /// SetTableForCopy does the work for each table.
        /// </summary>
        private void DocumentTogetherCopy() {
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("DocumentTogetherCopy ctor() started in {0},0", RISName));
            }
            try {
                WebDSC.DataSetContainer clientDsc = mContext.DSC;
                List<string> temp;
                List<FilteredFieldToSkipCopy> temp1;
                // tableFieldToSkipCopy list will have tables where we should look from rows to copy only on primary context row
                Dictionary<string, List<string>> tableFieldToSkipCopy = new Dictionary<string, List<string>>();
                // Holds, per table, the filter-based skip rules from controls that have a filter
                // field, filter value or lookup table.
                Dictionary<string, List<FilteredFieldToSkipCopy>> tableFilteredFieldToSkipCopy = new Dictionary<string, List<FilteredFieldToSkipCopy>>();

                // With one PPS row or none there is nothing to copy to.
                if (clientDsc.ppsDetail.PPS.Rows.Count <= 1) {
                    if (cafLogger.IsInfoEnabled) cafLogger.Info("There is no non primary study to copy info. Not a real documentTogether workflow. SkipCopy all");
                    return;
                }
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("Searching control for SkipCopy");
                // Only controls inside a data window with both a data set and a data table are
                // checked. Only PPSDetail controls flagged skip-copy produce rules.
                foreach (Control c in DataWindowBase.DWHelpers.ControlHelper.GetControls(mDWC)) {
                    DataWindowBase.DataWindow dw = DataWindowBase.DWHelpers.ControlHelper.FindParentDataWindow(c);
                    if (dw != null) {
                        string dataSet = dw.fieldInfoProvider.GetDataSet(c);
                        string dataTable = dw.fieldInfoProvider.GetDataTable(c);
                        string dataField = dw.fieldInfoProvider.GetField(c);
                        string filterField = dw.fieldInfoProvider.GetFilterField(c);
                        string filterValue = dw.fieldInfoProvider.GetFilterValue(c);
                        string lookupTableSuffix = dw.fieldInfoProvider.GetFilterValueLookupTable(c);
                        if (!DataWindowBase.DWHelpers.TypeHelper.IsNullOrEmpty(dataSet, dataTable)) {
                            if (dataSet == "PPSDetail" && dw.fieldInfoProvider.GetDocumentTogetherSkipCopy(c)) {
                                if (filterField.Length > 0 || filterValue.Length > 0 || lookupTableSuffix.Length > 0) {
                                    FilteredFieldToSkipCopy tmpFieldToSkip;
                                    tmpFieldToSkip.filterField = filterField;
                                    tmpFieldToSkip.filterValue = dw.ResolveFilterValue(filterValue);
                                    tmpFieldToSkip.filterLookup = lookupTableSuffix;
                                    // A grid, filtered or not, puts its whole table on the
                                    // always-skip list. Other filtered controls add a filter rule,
                                    // and plain controls add their column to the single-field
                                    // list.
                                    if (c is DataWindowBase.CustomControls.Grid.DataGridTable) {
                                        if (!alwaysSkipCopyTables.Contains(dataTable)) {
                                            alwaysSkipCopyTables.Add(dataTable);
                                            if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Adding {0} to alwaysSkipCopyTables (filtered grid)", dataTable));
                                        }
                                    }
                                    else {
                                        if (tableFilteredFieldToSkipCopy.ContainsKey(dataTable)) {
                                            temp1 = tableFilteredFieldToSkipCopy[dataTable];
                                            temp1.Add(tmpFieldToSkip);
                                        }
                                        else {
                                            temp1 = new List<FilteredFieldToSkipCopy>();
                                            temp1.Add(tmpFieldToSkip);
                                            tableFilteredFieldToSkipCopy.Add(dataTable, temp1);
                                        }
                                        if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Adding {0}.{1} to tableFilteredFieldToSkipCopy", dataTable, tmpFieldToSkip.filterValue));
                                    }
                                }
                                else if (c is DataWindowBase.CustomControls.Grid.DataGridTable) {
                                    if (!alwaysSkipCopyTables.Contains(dataTable)) {
                                        alwaysSkipCopyTables.Add(dataTable);
                                        if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Adding {0} to alwaysSkipCopyTables (grid)", dataTable));
                                    }
                                }
                                else {
                                    if (tableFieldToSkipCopy.ContainsKey(dataTable)) {
                                        temp = tableFieldToSkipCopy[dataTable];
                                        temp.Add(dataField);
                                    }
                                    else {
                                        temp = new List<string>();
                                        temp.Add(dataField);
                                        tableFieldToSkipCopy.Add(dataTable, temp);
                                    }
                                    if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Adding {0}.{1} to nonFilteredTables", dataTable, dataField));
                                }
                            }
                        }
                    }
                }

                // A table matching neither rule is CopyAll. Filter rules take precedence over
                // single-field rules for the same table. The parameter carried over from an
                // earlier table is ignored for CopyAll.
                Object actionParameter = null;
                foreach (DataTable dt in clientDsc.ppsDetail.Tables) {
                    if (alwaysSkipCopyTables.Contains(dt.TableName)) {
                        if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Table {0} - always SkipCopy", dt.TableName));
                        continue;
                    }
                    DocumentTogetherRowAction action = DocumentTogetherRowAction.CopyAll;

                    //verify in tableFilteredFieldToSkipCopy
                    if (tableFilteredFieldToSkipCopy.ContainsKey(dt.TableName)) {
                        action = DocumentTogetherRowAction.SkipCopyFilter;
                        actionParameter = tableFilteredFieldToSkipCopy[dt.TableName];
                    }
                    else if (tableFieldToSkipCopy.ContainsKey(dt.TableName)) {
                        action = DocumentTogetherRowAction.SkipCopySingle;
                        actionParameter = tableFieldToSkipCopy[dt.TableName];
                    }
                    if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Table {0} -Action {1}", dt.TableName, action.ToString()));
                    SetTableForCopy(dt, clientDsc.ppsDetail.Multi_SPS_PPS, action, actionParameter);
                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("DocumentTogetherCopy ctor() ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        /// <summary>
        /// Handles one PPSDetail table. Tables without PPS_KEY are skipped. The primary rows are
        /// worked out first, the non-primary rows are pruned according to the action, and the
        /// remaining primary rows are copied.
        /// </summary>
        private void SetTableForCopy(DataTable dt, WebDSC.PPSDetail.Multi_SPS_PPSDataTable multi_sps_pps, DocumentTogetherRowAction action, Object actionParameter) {
            int perfCounter = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsDebugEnabled) {
                perfLogger.Debug(string.Format("SetTableForCopy started in {0},0", RISName));
            }
            try {
                if (dt.Columns.Contains("PPS_KEY")) {
                    bool isPPSTable = dt.TableName == "PPS";
                    // The primary PPS key is the first Multi_SPS_PPS row's key, the same rule
                    // RemoveStudyFromDS relies on.
                    decimal primaryPPSKey = multi_sps_pps[0].PPS_KEY;

                    // The row-state flags leave out deleted rows, so deleted primary rows are not
                    // copied.
                    DataRow[] rowsMatchFilter = dt.Select("PPS_KEY = " + primaryPPSKey.ToString(), "", DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);
                    List<DataRow> origRows = rowsMatchFilter.ToList<DataRow>();
                    DataRow[] rowsMatchFilter2;

                    List<DataRow> rowsToKeep = new List<DataRow>();
                    DataRow[] rowsToKeepArray;
                    List<String> additionalFiledsToSkipCopyAux = new List<string>();

                    bool checkBeforeAddingNewRows;
                    #region dealing with filter where we keep all the times the pri
                    // Existing PPS rows are always reused, never replaced, so each study keeps its
                    // own PPS row.
                    if (isPPSTable) {
                        checkBeforeAddingNewRows = true;
                    }
                    // Filtered skip: primary rows matching a filter are not copied. Non-primary
                    // rows matching the same filter are kept, and all other non-primary rows are
                    // deleted so that fresh copies replace them.
                    if (action == DocumentTogetherRowAction.SkipCopyFilter) {
                        List<FilteredFieldToSkipCopy> filteredFieldsList = actionParameter as List<FilteredFieldToSkipCopy>;
                        string rowsFilter;
                        foreach (FilteredFieldToSkipCopy skipCopyObj in filteredFieldsList) {
                            rowsFilter = getFilterString(dt, skipCopyObj.filterField, skipCopyObj.filterValue, skipCopyObj.filterLookup, primaryPPSKey);

                            rowsMatchFilter2 = dt.Select(rowsFilter, "", DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);

                            //removing row from primary that needs to be copied
                            if (rowsMatchFilter2 != null) {
                                // Example: a filter for one item type gives 2 matching primary
                                // rows. Those 2 leave the copy list while the primary's other rows
                                // are still copied.
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Removing {0} primary rows", rowsMatchFilter2.Length.ToString()));
                                foreach (DataRow dr in rowsMatchFilter2) {
                                    if (origRows.Contains(dr)) {
                                        origRows.Remove(dr);
                                    }
                                }
                            }

                            foreach (WebDSC.PPSDetail.Multi_SPS_PPSRow multi_sps_pps_row in multi_sps_pps.Rows) {
                                if ((decimal)multi_sps_pps_row["PPS_KEY"] == primaryPPSKey) {
                                    continue;
                                }
                                rowsFilter = getFilterString(dt, skipCopyObj.filterField, skipCopyObj.filterValue, skipCopyObj.filterLookup, (decimal)multi_sps_pps_row["PPS_KEY"]);
                                rowsMatchFilter2 = dt.Select(rowsFilter, "", DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);
                                rowsToKeep.AddRange(rowsMatchFilter2.ToList<DataRow>());
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Keeping {0} non primary rows for pps_key {1}", rowsMatchFilter2.Length.ToString(), multi_sps_pps_row["PPS_KEY"].ToString()));
                            }
                        }
                        // The PPS table is never pruned here, so non-primary PPS rows survive and
                        // get reused.
                        for (int i = 0; i < dt.Rows.Count; i++) {
                            if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Removing rows (non primary that are not to keep"));
                            if (dt.Rows[i].RowState != DataRowState.Deleted && (decimal)dt.Rows[i]["PPS_KEY"] != primaryPPSKey) {
                                if (!rowsToKeep.Contains(dt.Rows[i]) && dt.Rows[i].RowState != DataRowState.Deleted && !isPPSTable) {
                                    if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Removing a row for pps_key {0}", dt.Rows[i]["PPS_KEY"].ToString()));
                                    dt.Rows[i].Delete();
                                }
                            }
                        }
                        checkBeforeAddingNewRows = false;
                    }
                    #endregion
                    #region dealing with Copy filter where we keep all the times the primary
                    else if (action == DocumentTogetherRowAction.CopyAll) {
                        if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Removing all non primary rows"));
                        (from row in dt.AsEnumerable() where row.RowState != DataRowState.Deleted && (decimal)row["PPS_KEY"] != primaryPPSKey && !isPPSTable select row).ToList<DataRow>().ForEach(row => row.Delete());
                        checkBeforeAddingNewRows = false;
                    }
                    #endregion
                    #region dealing Copy for all irregular kind of tables.  i.e. tables with column spsid, etc.  which are already controled for what to copy or not
                    else {
                        // Single-field skip deletes nothing. Existing rows are reused, and the
                        // listed columns keep their own values.
                        additionalFiledsToSkipCopyAux = (List<string>)(actionParameter); //We need some fields to not getting copied in this specific table since we already know its irrelevant,
                                                                                         //this pps_key dependends on sps and should not get copied. Note some filters applied here as well,
                                                                                         //primary key and row with the same primary key, but pps is not included.
                        checkBeforeAddingNewRows = true;
                    }
                    #endregion

                    // The PPS table forces reuse even after a filtered action, so non-primary PPS
                    // rows are overwritten in place rather than duplicated.
                    if (origRows.Count > 0) {
                        if (isPPSTable) {
                            checkBeforeAddingNewRows = true;
                        }
                        if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("About to copy field by field {0} rows", origRows.Count.ToString()));
                        CopyRowsFieldByField(dt, origRows, multi_sps_pps, additionalFiledsToSkipCopyAux, checkBeforeAddingNewRows);
                    }
                    else {
                        if (cafLogger.IsInfoEnabled) cafLogger.Info(string.Format("No primary rows to copy"));
                    }
                }
            }
            finally {
                int end = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsDebugEnabled) {
                    perfLogger.Debug(string.Format("SetTableForCopy ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        /// <summary>
        /// Copies each primary row to every non-primary PPS key, field by field. When
        /// checkBeforeAddingNewRows is true, existing rows of the target key are filled in order
        /// before any new row is added.
        /// </summary>
        private void CopyRowsFieldByField(DataTable dt, List<DataRow> primaryRowsToCopy, WebDSC.PPSDetail.Multi_SPS_PPSDataTable multi_sps_pps, List<String> skipCopyAdditionalFields, bool checkBeforeAddingNewRows) {
            int perfCounter = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsDebugEnabled) {
                perfLogger.Debug(string.Format("CopyRowsFieldByField started in {0},0", RISName));
            }
            try {
                int indx = 0;
                int[] rowsPerAsPerDT = new int[multi_sps_pps.Rows.Count];
                decimal auxPPS_KEY;
                // The primary key comes from the first row to copy. Callers pass only rows with
                // the primary PPS key.
                decimal primaryPPS_KEY = (decimal)primaryRowsToCopy[0]["PPS_KEY"];//sore the primary key to comparation and create new datarow
                DataRow[] nonPrimaryDR;
                DataRow copyRow = dt.NewRow();
                bool newRowFlag = false;

                #region dealing with multiple rows to copy
                // Slot 0 holds the primary row count. Slots 1 and up hold the existing row count
                // of each non-primary key, in Multi_SPS_PPS order with the primary skipped. The
                // copy loop uses the same order.
                if (checkBeforeAddingNewRows) {
                    rowsPerAsPerDT[0] = primaryRowsToCopy.Count;
                    indx = 1;
                    foreach (WebDSC.PPSDetail.Multi_SPS_PPSRow multi_sps_pps_row in multi_sps_pps.Rows) {
                        auxPPS_KEY = (decimal)multi_sps_pps_row["PPS_KEY"];
                        if (auxPPS_KEY == primaryPPS_KEY) {
                            continue;
                        }
                        nonPrimaryDR = dt.Select("PPS_KEY = " + auxPPS_KEY);
                        rowsPerAsPerDT[indx] = nonPrimaryDR == null ? 0 : nonPrimaryDR.Length;
                        indx += 1;
                    }
                }
                #endregion

                string sColumnName;
                indx = 0;
                bool isReadOnlyHere = false;
                foreach (DataRow primaryDataRow in primaryRowsToCopy) {
                    if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Copying primary row # {0}", indx.ToString()));
                    int indxMultiRow = 1;
                    foreach (WebDSC.PPSDetail.Multi_SPS_PPSRow multi_sps_pps_row in multi_sps_pps.Rows) {
                        auxPPS_KEY = (decimal)multi_sps_pps_row["PPS_KEY"];
                        if (auxPPS_KEY == primaryPPS_KEY) {
                            continue;
                        }
                        #region decide is we need a new Row or the row index is already available
                        // Example: primary has 2 rows and study B has 1. Primary row 0 reuses B's
                        // row 0 and B's counter drops to 0. Primary row 1 then gets a new row for
                        // B.
                        if (checkBeforeAddingNewRows && rowsPerAsPerDT[indxMultiRow] > 0) {
                            nonPrimaryDR = dt.Select("PPS_KEY = " + auxPPS_KEY);
                            if (nonPrimaryDR == null || nonPrimaryDR.Length == 0) {
                                copyRow = dt.NewRow();
                                newRowFlag = true;
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Getting new row to copy for pps_key {0}", auxPPS_KEY.ToString()));
                            }
                            else {
                                // The n-th primary row is copied into the n-th existing row of the
                                // target key.
                                copyRow = nonPrimaryDR[indx];
                                newRowFlag = false;
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Getting existing row to copy as row {0} for pps_key {1}", indx.ToString(), auxPPS_KEY.ToString()));
                            }
                            rowsPerAsPerDT[indxMultiRow] -= 1;
                        }
                        else {
                            copyRow = dt.NewRow();
                            newRowFlag = true;
                            if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Getting new row to copy for pps_key {0}", auxPPS_KEY.ToString()));
                        }

                        #endregion
                        // A read-only column is made writable for just this assignment and made
                        // read-only again before the next column, on every path through the loop.
                        foreach (DataColumn dc in dt.Columns) {
                            if (dc.ReadOnly) {
                                dc.ReadOnly = false;
                                isReadOnlyHere = true;
                            }
                            sColumnName = dc.ColumnName;
                            // The target row always gets the target study's PPS key.
                            if (sColumnName == DSDetail.PPSDetail.PPS.PPS_KEYColumn.ColumnName) {
                                copyRow[sColumnName] = auxPPS_KEY;
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("PPS_KEY for row was set to: {0}", auxPPS_KEY.ToString()));
                                if (isReadOnlyHere) {
                                    dc.ReadOnly = true;
                                    isReadOnlyHere = false;
                                }
                                continue;
                            }
                            if (dt.TableName == "PPS" && PPSTableAlwaysSkipCopyFields.Contains(sColumnName)) {
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("SkipCopy PPS.{0}", sColumnName));
                                if (isReadOnlyHere) {
                                    dc.ReadOnly = true;
                                    isReadOnlyHere = false;
                                }
                                continue;
                            }
                            if (skipCopyAdditionalFields.Contains(sColumnName)) {
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("SkipCopy {0}.{1} (from datawindow)", dt.TableName, sColumnName));
                                if (isReadOnlyHere) {
                                    dc.ReadOnly = true;
                                    isReadOnlyHere = false;
                                }
                                continue;
                            }
                            // Primary-key columns and a column named after the table plus _KEY are
                            // never copied, so copied rows keep their own identity.
                            if (dt.PrimaryKey.Contains(dc) || sColumnName == dt.TableName + "_KEY") {
                                //We should not copy anything related to keys, primary or foreign key...
                                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("{0} is a primary key for table {1}, SkipCopy...", sColumnName, dt.TableName));
                                if (isReadOnlyHere) {
                                    dc.ReadOnly = true;
                                    isReadOnlyHere = false;
                                }
                                continue;
                            }
                            copyRow[sColumnName] = primaryDataRow[dc];

                            if (isReadOnlyHere) {
                                dc.ReadOnly = true;
                                isReadOnlyHere = false;
                            }
                        }
                        indxMultiRow += 1;
                        // Only new rows are added to the table; reused rows are already in it.
                        if (newRowFlag) {
                            dt.Rows.Add(copyRow);
                        }
                        copyRow = null;
                    }
                    indx += 1;
                }
            }
            finally {
                int end = perfLogger.IsDebugEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsDebugEnabled) {
                    perfLogger.Debug(string.Format("CopyRowsFieldByField ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }
        #endregion

        #region Paste From Previous
        /// <summary>
        /// Fills the static snapshot only when the next study has the same MODALITY_TYPE as this
        /// one. Otherwise the snapshot stays null and the next window's Paste is disabled.
        /// </summary>
        private void SetPreviousPPSDetails(DataRow toOpen) {
            StaticPrevPPSDetails = null;
            DataRow[] currentCAFPatHistorRow = mPatientHistoryControl.GetRowsWithFlag(Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().CurrentStudyFlag);
            // If the currentCAF and the one that is opennig is the same, no need to past from previous. Let's try to save some time
            if (currentCAFPatHistorRow.Length > 0 && toOpen["MODALITY_TYPE"].ToString() == currentCAFPatHistorRow[0]["MODALITY_TYPE"].ToString()) {
                mDWC.SaveNoValidation(CurrentContext.DSC);
                StaticPrevPPSDetails = new WebDSC.PPSDetail();
                StaticPrevPPSDetails.Merge(CurrentContext.DSC.ppsDetail);
            }
        }

        /// <summary>
        /// Applies the snapshot to this window's PPS data. Each table's current rows are replaced
        /// by the snapshot's rows for its PPS key; the PPS row is overwritten in place. Fields and
        /// rows marked skip-copy are left alone.
        /// </summary>
        private void btnPaste_Click(object sender, EventArgs e) {
            int perfCounter = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
            if (perfLogger.IsInfoEnabled) {
                perfLogger.Info(string.Format("btnPaste_Click has been started in {0},0", RISName));
            };
            try {
                // With the extended audit setting on, the paste is audited, and each changed field
                // is audited again in CopyValuesForRow.
                if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ExtendAuditingForMU) {
                    string message = "Paste button has been hit on documentation window";
                    RISDataStore.getInstance().pasteDocumentationAudit(CurrentContext.PatientPK, message);
                }
                if (mPrevPPSDetails != null) {
                    bool change = false;
                    if (CurrentContext.DSC.ppsDetail != null) {
                        // Looks for pending edits, skipping SPS_X_PPS. Any modified or deleted row
                        // counts as a change, and the scan stops at the start of the next table
                        // once one is found.
                        foreach (DataTable dtx in CurrentContext.DSC.ppsDetail.Tables) {
                            if (dtx is WebDSC.PPSDetail.SPS_X_PPSDataTable) {
                                continue;
                            }
                            else if (change) {
                                break;
                            }
                            else {
                                foreach (DataRow dr in dtx.Rows) {
                                    if (dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Deleted) {
                                        change = true;
                                    }
                                    else if (dr.RowState == DataRowState.Added) {
                                        foreach (DataColumn dc in dtx.Columns) {
                                            DataRowVersion version = DataRowVersion.Current;
                                            if (dr.HasVersion(DataRowVersion.Original)) {
                                                version = DataRowVersion.Original;
                                            }
                                            else if (dr.HasVersion(DataRowVersion.Proposed)) {
                                                version = DataRowVersion.Proposed;
                                            }
                                            if (!dr[dc, version].Equals(dr[dc, version])) {
                                                change = true;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // With pending edits, the user must confirm before they are overwritten.
                    if (change) {
                        DialogResult dr = MessageBoxCS.Show("Changes Exist, do you want to paste previous documentation data?", "Changes Exist", MessageBoxButtons.YesNo);
                        if (dr == DialogResult.No) {
                            return;
                        }
                    }
                    // Link and item tables are never pasted. Entries are upper case because table
                    // names are compared after ToUpper.
                    if (!dataTablesToIgnore.Contains("RP_X_PPS")) {
                        dataTablesToIgnore.Add("RP_X_PPS");
                    }
                    if (!dataTablesToIgnore.Contains("SPS_X_PPS")) {
                        dataTablesToIgnore.Add("SPS_X_PPS");
                    }
                    if (!dataTablesToIgnore.Contains("PPS_ITEM_EXTRA")) {
                        dataTablesToIgnore.Add("PPS_ITEM_EXTRA");
                    }
                    if (!dataTablesToIgnore.Contains("PPS_ITEM")) {
                        dataTablesToIgnore.Add("PPS_ITEM");
                    }
                    if (!dataTablesToIgnore.Contains("MULTI_SPS_PPS")) {
                        dataTablesToIgnore.Add("MULTI_SPS_PPS");
                    }

                    if (mPrevPPSDetails != null) {
                        // AcceptChanges clears the snapshot's row states, so its deleted rows are
                        // gone before copying.
                        mPrevPPSDetails.AcceptChanges();

                        foreach (DataTable table in mPrevPPSDetails.Tables) {
                            if (table.TableName.Equals(DSDetail.PPSDetail.LINKED_REPORT.TableName)) { continue; }

                            // The PPS row is overwritten in place rather than replaced, keeping
                            // this study's identity columns.
                            if (table == mPrevPPSDetails.PPS) {
                                this.CopyValuesForRow(CurrentContext.DSC.ppsDetail.PPS[0], table.Rows[0]);
                                continue;
                            }

                            if (!dataTablesToIgnore.Contains(table.TableName.ToUpper())) {
                                // A table missing from the current DSC is added with the
                                // snapshot's schema only.
                                if (!CurrentContext.DSC.ppsDetail.Tables.Contains(table.TableName)) {
                                    CurrentContext.DSC.ppsDetail.Tables.Add(table.Clone());
                                }
                                bool fromPreSpecificTable = false;
                                // Entries shaped "DataSet.Table.filter" delete only the current
                                // rows that match the filter. Any such entry for this table also
                                // skips the full clearing below.
                                foreach (string tableAndRow in dataTablesToIgnore) {
                                    string tablePrefix = table.DataSet.DataSetName + "." + table.TableName + ".";
                                    if (tableAndRow.StartsWith(tablePrefix)) {
                                        fromPreSpecificTable = true;
                                        DataRow[] singlePas = CurrentContext.DSC.ppsDetail.Tables[table.TableName].Select(tableAndRow.Substring(tablePrefix.Length));
                                        foreach (DataRow row in singlePas) {
                                            row.Delete();
                                        }
                                    }
                                }

                                //deleting existing rows
                                if (!fromPreSpecificTable) {
                                    // Rows with a positive key are marked Deleted so the save
                                    // removes them. Rows with a key of 0 or less are made Added,
                                    // when unchanged, and then deleted, which drops them without
                                    // recording a delete.
                                    for (int i = CurrentContext.DSC.ppsDetail.Tables[table.TableName].Rows.Count - 1; i >= 0; i--) {
                                        DataRow rowToDelete = CurrentContext.DSC.ppsDetail.Tables[table.TableName].Rows[i];
                                        if (rowToDelete.RowState != DataRowState.Deleted) {
                                            if (Decimal.Parse(rowToDelete[CurrentContext.DSC.ppsDetail.Tables[table.TableName].PrimaryKey[0].ColumnName].ToString()) > 0) {
                                                rowToDelete.Delete();
                                            }
                                            else {
                                                if (rowToDelete.RowState == DataRowState.Unchanged) {
                                                    rowToDelete.SetAdded();
                                                }
                                                rowToDelete.Delete();
                                            }
                                        }
                                    }
                                }

                                string filterPpsKey = "";
                                if (table.Columns.Contains("PPS_KEY")) {
                                    // Only the snapshot study's rows are copied. A table without
                                    // PPS_KEY has an empty filter, so all its rows are copied.
                                    filterPpsKey = "PPS_KEY = " + mPrevPPSDetails.PPS[0].PPS_KEY;
                                }

                                foreach (DataRow rowToCopy in table.Select(filterPpsKey)) {
                                    //can't do CurrentContext.DSC.ppsDetail.Tables[table.TableName].Rows.Add(rowToCopy) as the rows are parented by mPrevPPSDetails
                                    DataRow newRow = CurrentContext.DSC.ppsDetail.Tables[table.TableName].NewRow();
                                    // The new row is filled from the snapshot row. A row that
                                    // cannot be added, for example because its key conflicts, is
                                    // skipped silently.
                                    CopyValuesForRow(newRow, rowToCopy);
                                    try {
                                        CurrentContext.DSC.ppsDetail.Tables[table.TableName].Rows.Add(newRow);
                                    }
                                    catch { }
                                }
                            }
                        }
                        // The outlines are removed, then the controls reload with default tab
                        // activation suppressed, and the container is marked changed.
                        btnPaste_MouseUp(null, null);
                        DataWindowBase.DWContainer.SupressDefaultTabActivation = true;
                        try {
                            mDWC.LoadData(CurrentContext.DSC);
                            mDWC.SetHasChanges(true);
                        }
                        finally {
                            DataWindowBase.DWContainer.SupressDefaultTabActivation = false;
                        }


                    }

                }
            }
            finally {
                int end = perfLogger.IsInfoEnabled ? Environment.TickCount : 0;
                if (perfLogger.IsInfoEnabled) {
                    perfLogger.Info(string.Format("btnPaste_Click ended in {0},{1}", RISName, end - perfCounter));
                }
            }
        }

        /// <summary>
        /// Copies writable columns from src to dest. Read-only source columns are skipped, and
        /// GetControls marks skip-copy columns read-only in the snapshot, so that is how single
        /// skip-copy fields stay untouched.
        /// </summary>
        private void CopyValuesForRow(DataRow dest, DataRow src) {
            foreach (DataColumn dc in src.Table.Columns) {
                if (dc.ColumnName == DSDetail.PPSDetail.PPS.PPS_CODE_KEYColumn.ColumnName) continue;
                if (dc.ColumnName == DSDetail.PPSDetail.PPS.LINKED_IDColumn.ColumnName) continue;
                // PPS code, linked ID, report key and study instance UID are never pasted, so the
                // current study's own values survive.
                if (dc.ColumnName == DSDetail.PPSDetail.PPS.REPORT_KEYColumn.ColumnName) continue; // Only DocumentationTogether can link to a report
                if (dc.ColumnName == DSDetail.PPSDetail.PPS.STUDY_INSTANCE_UIDColumn.ColumnName) continue; // OnBase querying rquires that the most recent value is used, which can't be guaranteed otherwise
                // PPS_KEY is always set to this window's primary PPS key, with the column made
                // writable only for that assignment.
                if (dc.ColumnName == DSDetail.PPSDetail.PPS.PPS_KEYColumn.ColumnName) {
                    dest.Table.Columns[dc.ColumnName].ReadOnly = false;
                    try {
                        dest[dc.ColumnName] = GetPPSKey();
                    }
                    finally {
                        dest.Table.Columns[dc.ColumnName].ReadOnly = true;
                    }
                }
                else if (!dc.ReadOnly) {
                    if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ExtendAuditingForMU) {
                        // A changed value produces an audit line saying which field changed and
                        // its old and new values. Empty values are written as "[empty string]".
                        if (!dest[dc.ColumnName].Equals(src[dc])) {
                            string oldValue = dest[dc.ColumnName] == null ? "[empty string]" : dest[dc.ColumnName].ToString();
                            string proposedValue = src[dc.ColumnName] == null ? "[empty string]" : src[dc.ColumnName].ToString();
                            if (oldValue == string.Empty) {
                                oldValue = "[empty string]";
                            }
                            if (proposedValue == string.Empty) {
                                proposedValue = "[empty string]";
                            }
                            string message = "Changing " + dc.Table.TableName + "." + dc.ColumnName + " from " + oldValue + " to " + proposedValue;
                            RISDataStore.getInstance().pasteDocumentationAudit(CurrentContext.PatientPK, message);
                        }
                    }
                    dest[dc.ColumnName] = src[dc];
                }
            }
        }

        /// <summary>
        /// While Paste is held down, the controls that a paste would fill are outlined and their
        /// previous colours recorded.
        /// </summary>
        private void btnPaste_MouseDown(object sender, MouseEventArgs e) {
            if (mPrevPPSDetails != null) {
                List<Control> controls = GetControls(DSDetail.PPSDetail.DataSetName);
                foreach (Control ctrl in controls) {
                    prevColoursByControl[ctrl] = DataWindowBase.DWHelpers.ControlHelper.SetOutline(ctrl, DataWindowBase.DWHelpers.StyleManager.ActiveBackColor);
                }
            }
        }

        /// <summary>
        /// Returns the controls bound to data set p that a paste would fill. It also applies
        /// skip-copy rules to mPrevPPSDetails and dataTablesToIgnore, so each mouse-down, mouse-up
        /// and paste runs those side effects again.
        /// </summary>
        protected List<Control> GetControls(string p) {
            List<Control> ctrlComplexBinded = new List<Control>();
            foreach (Control ctrl in DataWindowBase.DWHelpers.ControlHelper.GetControls(mDWC)) {
                DataWindowBase.DataWindow dw = DataWindowBase.DWHelpers.ControlHelper.FindParentDataWindow(ctrl);
                if (dw != null) {
                    string dataSet = dw.fieldInfoProvider.GetDataSet(ctrl);
                    string dataTable = dw.fieldInfoProvider.GetDataTable(ctrl);
                    string dataField = dw.fieldInfoProvider.GetField(ctrl);

                    //This way we have a column name = whatever to control document Together Grids
                    if (ctrl is System.Windows.Forms.DataGrid) {
                        // Grids have no field, so a placeholder makes them pass the empty check
                        // below.
                        dataField = "whatever";
                    }
                    if (!DataWindowBase.DWHelpers.TypeHelper.IsNullOrEmpty(dataSet, dataTable, dataField)) {
                        string linkedToDataGridRow = dw.fieldInfoProvider.GetLinkedToDataGridRow(ctrl);
                        string sSaveControlToDataSet = "";
                        if (linkedToDataGridRow == null || linkedToDataGridRow.Length == 0) {
                            // For a control not linked to a grid row, SaveControlToDataset returns
                            // a row filter when the control is filtered and an empty string for a
                            // single field.
                            sSaveControlToDataSet = dw.SaveControlToDataset(ctrl, true);
                        }
                        if (dataSet.ToUpper().Trim().Equals(p.ToUpper().Trim())) {
                            //This way we are checking if we should ignore this control and not use its values during the paste operation
                            if (dw.fieldInfoProvider.GetDocumentTogetherSkipCopy(ctrl)) {
                                // A skip-copy grid makes its table ignored by Paste. A single
                                // field becomes read-only in the snapshot, which CopyValuesForRow
                                // then skips.
                                if (ctrl is System.Windows.Forms.DataGrid) {
                                    if (!dataTablesToIgnore.Contains(dataTable)) {
                                        dataTablesToIgnore.Add(dataTable.ToUpper());
                                    }
                                }
                                else {
                                    //if the control is a single field then we ignore it by setting it as ReadOnly
                                    if (sSaveControlToDataSet == null || sSaveControlToDataSet.Length == 0) {
                                        mPrevPPSDetails.Tables[dataTable].Columns[dataField].ReadOnly = true;
                                    }
                                    //if the control is not a single field then we have a filter so we need to remove all the rows that match this sort of filter
                                    else {
                                        //this if makes sure that the passed filter is not the context related ppsKey and that we are not ignoring the context row
                                        if (sSaveControlToDataSet != "PPS_KEY = " + GetPPSKey()) {
                                            //we are replacing the filter with the right ppsKey
                                            string rowsFilter = sSaveControlToDataSet.Replace(GetPPSKey().ToString(), mPrevPPSDetails.PPS[0].PPS_KEY.ToString());
                                            // A filtered control whose filter is not just this
                                            // study's PPS_KEY has its matching snapshot rows
                                            // removed. Before that, the current PPS key in the
                                            // filter is replaced with the snapshot's key: "PPS_KEY
                                            // = 501 AND ..." becomes "PPS_KEY = 420 AND ..." when
                                            // the snapshot key is 420.
                                            DataRow[] badConditionSuccess = mPrevPPSDetails.Tables[dataTable].Select(rowsFilter);
                                            foreach (DataRow dr in badConditionSuccess) {
                                                mPrevPPSDetails.Tables[dataTable].Rows.Remove(dr);

                                            }
                                        }
                                    }
                                }
                            }
                            else {
                                // Controls not marked skip-copy are outline candidates. A filtered
                                // one also records a "DataSet.Table.filter" entry so that Paste
                                // replaces only the rows it shows.
                                if (sSaveControlToDataSet != null && sSaveControlToDataSet.Length > 0) {
                                    string sdBadCondition = dataSet + "." + dataTable + "." + sSaveControlToDataSet;
                                    if (!dataTablesToIgnore.Contains(sdBadCondition)) {
                                        dataTablesToIgnore.Add(sdBadCondition);
                                    }
                                }
                                ctrlComplexBinded.Add(ctrl);//Add to the list of controls to set the highlight
                            }
                        }
                    }
                }
            }

            // Drops candidates that Paste would not fill: ignored tables, tables missing from the
            // snapshot, and fields that are missing or read-only there. The loop runs backwards
            // for RemoveAt.
            for (int i = ctrlComplexBinded.Count - 1; i >= 0; i--) {
                Control ctrl = ctrlComplexBinded[i];
                DataWindowBase.DataWindow dw = DataWindowBase.DWHelpers.ControlHelper.FindParentDataWindow(ctrl);
                string dataSet = dw.fieldInfoProvider.GetDataSet(ctrl);
                string dataTable = dw.fieldInfoProvider.GetDataTable(ctrl);
                string dataField = dw.fieldInfoProvider.GetField(ctrl);

                if (dataTablesToIgnore.Contains(dataTable)) {
                    ctrlComplexBinded.RemoveAt(i);
                }
                //if current DataTable does not exist in prevDataTable remove from this
                else if (!mPrevPPSDetails.Tables.Contains(dataTable)) {
                    ctrlComplexBinded.RemoveAt(i);
                }
                else if (!(ctrl is System.Windows.Forms.DataGrid) && !mPrevPPSDetails.Tables[dataTable].Columns.Contains(dataField)) {
                    ctrlComplexBinded.RemoveAt(i);
                }
                else if (!(ctrl is System.Windows.Forms.DataGrid) && mPrevPPSDetails.Tables[dataTable].Columns[dataField].ReadOnly) {
                    ctrlComplexBinded.RemoveAt(i);
                }
            }
            return ctrlComplexBinded;
        }

        /// <summary>
        /// Restores the recorded outline colours, then starts a fresh colour dictionary for the
        /// next press.
        /// </summary>
        private void btnPaste_MouseUp(object sender, MouseEventArgs e) {
            if (mPrevPPSDetails != null) {
                List<Control> controls = GetControls(DSDetail.PPSDetail.DataSetName);
                foreach (Control ctrl in controls) {
                    //Turn off highighlight
                    if (prevColoursByControl.ContainsKey(ctrl)) {
                        DataWindowBase.DWHelpers.ControlHelper.SetOutline(ctrl, prevColoursByControl[ctrl]);
                    }
                }
                prevColoursByControl = new Dictionary<Control, System.Drawing.Color>(); /* we want a new dict anyway */
            }
        }

        /// <summary>
        /// Returns MinValue while the form is disposing or disposed, and otherwise the key of the
        /// first PPS row.
        /// </summary>
        private decimal GetPPSKey() {
            if (this.Disposing || this.IsDisposed) {
                return decimal.MinValue;
            }
            else {
                return CurrentContext.DSC.ppsDetail.PPS[0].PPS_KEY;
            }
        }

        /// <summary>
        /// This figure out what is the right ardivvenD and ardioN filed and data for the index tables (PPSDetail.Study_Item, PROTOCOL_ITEM)
        /// </summary>
        /// <param name="protocolDetail"></param>
        /// <param name="spsDetail"></param>
        /// <param name="orgStructure"></param>
        private void UpdateProtocolData(WebDSC.ProtocolDetail protocolDetail, WebDSC.SPSDetail spsDetail, decimal orgStructure) {
            // Deleted SPS rows are skipped, and each remaining SPS row gets protocol data for the
            // chosen org structure.
            foreach (DataRow spsDetailRow in spsDetail.SPS) {
                if (spsDetailRow.RowState != DataRowState.Deleted) {
                    Velneto.LandeTor.r2Common.Utils.ProtocolHelper.UpdateProtocolDataRow(protocolDetail, spsDetail, (WebDSC.SPSDetail.SPSRow)spsDetailRow, orgStructure);
                }
            }
        }
        #endregion

        #region Protocolling
        /// <summary>
        /// Scheduling settings always show all available facilities with the organisation tree
        /// hidden. Protocol settings come from the context's DSC when loaded, and otherwise from
        /// null.
        /// </summary>
        public override void InitSchedulingSettingsState(WebDSC.DataSetContainer dsc = null) {
            base.InitSchedulingSettingsState(dsc);
            this.SchedulingSettingsState.FilterMode = DataWindowBase.CustomControls.AppointmentCalendar.FilterModeEnum.AllAvailableFacilities;
            this.SchedulingSettingsState.HideModalityOrganizationFilterTree = true;

            if (this.CurrentContext.DSC != null) {
                SchedulingSettingsState.InitProtocoling(CurrentContext.DSC.ppsDetail, CurrentContext.DSC.spsDetail, CurrentContext.DSC.orderDetail, this);
            }
            else {
                // need to work off the orderdetaill here as the dsc from which to do this is not available
                SchedulingSettingsState.InitProtocoling(null, this);

            }
        }

        /// <summary>
        /// Returns the first order's org structure key when the current context has order rows.
        /// Otherwise it falls back to the section manager.
        /// </summary>
        private decimal GetOrgStrucutreFromOrder(WebDSC.OrderDetail orderDetail) {
            // mOrgStructure should be set from cached master service in getData, not just set to the users org in InitProtocoling()
            if (CurrentContext.DSC.orderDetail.ORDERS.Rows.Count > 0) {
                return orderDetail.ORDERS[0].ORG_STRUCTURE_KEY;
            }
            return GetOrgKeyFromSectionManager();
        }
        #endregion

        /// <summary>
        /// Opens the scheduling settings, creating the form on first use. The selected studies are
        /// the PPS codes of rows that are neither deleted nor detached. OK with a reload request
        /// refreshes the user preferences.
        /// </summary>
        private void schedulingSettingsBtn_Click(object sender, EventArgs e) {
            if (cafLogger.IsDebugEnabled) { cafLogger.Debug($"{GetType().Name}.schedulingSettingsBtn_Click started"); }

            if (SchedulingSettingsState == null) {
                if (cafLogger.IsErrorEnabled) { cafLogger.Error($"ProcedureCodePicker.schedulingSettingsBtn_Click {nameof(SchedulingSettingsState)} was null"); }
                return;
            }

            if (SchedulingSettingsState.Form == null) {
                SchedulingSettingsState.Form = new DataWindowBase.CustomControls.AppointmentCalendar.SchedulingSettingsForm();
                SchedulingSettingsState.Form.State = SchedulingSettingsState;
            }
            SchedulingSettingsState.SelectedStudies = new List<decimal>(CurrentContext.DSC.ppsDetail.PPS.Rows
                .OfType<WebDSC.PPSDetail.PPSRow>()
                .Where(row => row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                .Select(row => row.PPS_CODE_KEY));
            var result = SchedulingSettingsState.Form.ShowDialog(this.ParentForm);
            if (result == DialogResult.OK && SchedulingSettingsState.Form.Reload) {
                this.ReloadApplicatinUser();
            }

            if (cafLogger.IsDebugEnabled) { cafLogger.Debug($"{GetType().Name}.schedulingSettingsBtn_Click finished"); }
        }

        /// <summary>
        /// For each application-user data set in the container, it refreshes the custom views,
        /// announces an APPLICATION_USER lookup change and refreshes the container's data.
        /// </summary>
        private void ReloadApplicatinUser() {
            // Refresh preferences from global controls
            ICollection DSCs = mDWC.mDWCC.DataWindowGetDataSets();
            foreach (object obj in DSCs) {
                if (obj is WebDSC.ApplicationUser) {
                    DataControllerTransformations.DSCustomView.RefreshViews((DataSet)obj);
                    RISDataStore.getInstance().FireLookupTableChangedOnMainGUIThread(new List<String> { "APPLICATION_USER" });
                    DataWindowBase.DWContainer tabToRefresh = DataWindowBase.CachableDWContainer.FindDWContainer(mDWC.mDWCC);
                    tabToRefresh.RefreshData();
                }
            }
        }

        /// <summary>
        /// Disposes the designer component container, which owns the popup container, info provider
        /// and tooltip, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Start (PPSStarted) and Discontinue (PPSDiscontinued) sit in a
        /// bottom-up panel that the Complete drop-down shows as a popup. Complete and Complete Only
        /// call PPSCompleted, Save calls PPSUpdated, and the form loads through
        /// getMultipleSPSDetails with SPSID as its context member.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareDocumentationTogether));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.StartDiscontinueFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnStart = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnDiscontinue = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.mDWC = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.btnComplete = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.ContextAwareForm_Fill_Panel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlCompleteButton = new System.Windows.Forms.Panel();
            this.btnCompleteOnly = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.uddbComplete = new Infragistics.Win.Misc.UltraDropDownButton();
            this.upccStartCompleteDisc = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.btnAddUnscheduled = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.btnPaste = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.schedulingSettingsBtn = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchedulingSettings.OpenSchedulingSettingsButton();
            this.infoProvider = new Velneto.LandeTor.r2Common.Controls.ErrorProviderFixed(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.StartDiscontinueFlowPanel.SuspendLayout();
            this.ContextAwareForm_Fill_Panel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlCompleteButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 416);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(765, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(765, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(765, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 416);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 416);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(665, 61);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(765, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(665, 79);
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Size = new System.Drawing.Size(665, 28);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(765, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 316);
            this.windowDockingArea2.Size = new System.Drawing.Size(765, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(765, 95);
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(95, 416);
            // 
            // StartDiscontinueFlowPanel
            // 
            this.StartDiscontinueFlowPanel.Controls.Add(this.btnStart);
            this.StartDiscontinueFlowPanel.Controls.Add(this.btnDiscontinue);
            this.StartDiscontinueFlowPanel.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
            this.StartDiscontinueFlowPanel.Location = new System.Drawing.Point(415, 188);
            this.StartDiscontinueFlowPanel.Name = "StartDiscontinueFlowPanel";
            this.StartDiscontinueFlowPanel.Size = new System.Drawing.Size(76, 52);
            this.StartDiscontinueFlowPanel.TabIndex = 24;
            this.StartDiscontinueFlowPanel.Visible = false;
            // 
            // btnStart
            // 
            this.btnStart.AccessibleName = "UI.SPS.Documentation.Buttons.Start";
            this.btnStart.ActionSucceeded = true;
            this.btnStart.AsyncSave = false;
            this.btnStart.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnStart.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnStart.DisplayText = "Start";
            this.btnStart.FitWidthToText = false;
            this.btnStart.ForceSave = true;
            this.btnStart.Location = new System.Drawing.Point(0, 27);
            this.btnStart.Margin = new System.Windows.Forms.Padding(0);
            this.btnStart.Name = "btnStart";
            this.btnStart.ParentContextForm = this;
            this.btnStart.ParentControl = this;
            this.btnStart.Size = new System.Drawing.Size(75, 25);
            this.btnStart.TabIndex = 18;
            this.btnStart.WebServiceMethod = "PPSStarted";
            this.btnStart.VisibleChanged += new System.EventHandler(this.btnStart_VisibleChanged);
            // 
            // btnDiscontinue
            // 
            this.btnDiscontinue.AccessibleName = "UI.SPS.Documentation.Buttons.Discontinue";
            this.btnDiscontinue.ActionSucceeded = true;
            this.btnDiscontinue.AsyncSave = false;
            this.btnDiscontinue.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnDiscontinue.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnDiscontinue.DisplayText = "Discontinue";
            this.btnDiscontinue.FitWidthToText = false;
            this.btnDiscontinue.ForceSave = true;
            this.btnDiscontinue.Location = new System.Drawing.Point(0, 2);
            this.btnDiscontinue.Margin = new System.Windows.Forms.Padding(0);
            this.btnDiscontinue.Name = "btnDiscontinue";
            this.btnDiscontinue.ParentContextForm = this;
            this.btnDiscontinue.ParentControl = this;
            this.btnDiscontinue.Size = new System.Drawing.Size(75, 25);
            this.btnDiscontinue.TabIndex = 19;
            this.btnDiscontinue.WebServiceMethod = "PPSDiscontinued";
            this.btnDiscontinue.VisibleChanged += new System.EventHandler(this.btnDiscontinue_VisibleChanged);
            // 
            // mDWC
            // 
            this.mDWC.DataWindowName = "DocumentationTogether";
            this.mDWC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDWC.HasChanges = false;
            this.mDWC.Location = new System.Drawing.Point(0, 0);
            this.mDWC.Name = "mDWC";
            this.mDWC.Size = new System.Drawing.Size(765, 287);
            this.mDWC.TabIndex = 0;
            // 
            // btnComplete
            // 
            this.btnComplete.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.btnComplete.ActionSucceeded = true;
            this.btnComplete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnComplete.AsyncSave = false;
            this.btnComplete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnComplete.BackgroundImage")));
            this.btnComplete.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnComplete.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnComplete.DisplayText = "";
            this.btnComplete.FitWidthToText = false;
            this.btnComplete.ForceSave = true;
            this.btnComplete.Location = new System.Drawing.Point(577, 3);
            this.btnComplete.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.ParentContextForm = this;
            this.btnComplete.ParentControl = this;
            this.btnComplete.Size = new System.Drawing.Size(23, 25);
            this.btnComplete.TabIndex = 16;
            this.btnComplete.WebServiceMethod = "PPSCompleted";
            this.btnComplete.PreAction += new System.EventHandler(this.btnComplete_PreAction_1);
            this.btnComplete.PostAction += new System.EventHandler(this.btnComplete_PostAction);
            this.btnComplete.Load += new System.EventHandler(this.btnComplete_Load);
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.SPS.Documentation.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(687, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 23;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.SPS.Documentation.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(606, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 20;
            this.ok1.WebServiceMethod = "PPSUpdated";
            // 
            // ContextAwareForm_Fill_Panel
            // 
            this.ContextAwareForm_Fill_Panel.Controls.Add(this.panel1);
            this.ContextAwareForm_Fill_Panel.Controls.Add(this.flowLayoutPanel1);
            this.ContextAwareForm_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.ContextAwareForm_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContextAwareForm_Fill_Panel.Location = new System.Drawing.Point(0, 0);
            this.ContextAwareForm_Fill_Panel.Name = "ContextAwareForm_Fill_Panel";
            this.ContextAwareForm_Fill_Panel.Size = new System.Drawing.Size(765, 316);
            this.ContextAwareForm_Fill_Panel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.StartDiscontinueFlowPanel);
            this.panel1.Controls.Add(this.mDWC);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(765, 287);
            this.panel1.TabIndex = 26;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.btnComplete);
            this.flowLayoutPanel1.Controls.Add(this.pnlCompleteButton);
            this.flowLayoutPanel1.Controls.Add(this.btnAddUnscheduled);
            this.flowLayoutPanel1.Controls.Add(this.btnPaste);
            this.flowLayoutPanel1.Controls.Add(this.schedulingSettingsBtn);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 287);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(765, 29);
            this.flowLayoutPanel1.TabIndex = 25;
            // 
            // pnlCompleteButton
            // 
            this.pnlCompleteButton.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.pnlCompleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCompleteButton.Controls.Add(this.btnCompleteOnly);
            this.pnlCompleteButton.Controls.Add(this.uddbComplete);
            this.pnlCompleteButton.Location = new System.Drawing.Point(454, 3);
            this.pnlCompleteButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.pnlCompleteButton.Name = "pnlCompleteButton";
            this.pnlCompleteButton.Size = new System.Drawing.Size(123, 25);
            this.pnlCompleteButton.TabIndex = 24;
            // 
            // btnCompleteOnly
            // 
            this.btnCompleteOnly.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.btnCompleteOnly.ActionSucceeded = true;
            this.btnCompleteOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCompleteOnly.AsyncSave = false;
            this.btnCompleteOnly.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnCompleteOnly.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCompleteOnly.DisplayText = "Complete";
            this.btnCompleteOnly.FitWidthToText = false;
            this.btnCompleteOnly.ForceSave = true;
            this.btnCompleteOnly.Location = new System.Drawing.Point(15, 0);
            this.btnCompleteOnly.Margin = new System.Windows.Forms.Padding(0);
            this.btnCompleteOnly.Name = "btnCompleteOnly";
            this.btnCompleteOnly.ParentContextForm = this;
            this.btnCompleteOnly.ParentControl = this;
            this.btnCompleteOnly.Size = new System.Drawing.Size(83, 25);
            this.btnCompleteOnly.TabIndex = 19;
            this.btnCompleteOnly.WebServiceMethod = "PPSCompleted";
            this.btnCompleteOnly.VisibleChanged += new System.EventHandler(this.btnCompleteOnly_VisibleChanged);
            // 
            // uddbComplete
            // 
            this.uddbComplete.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.uddbComplete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(222)))), ((int)(((byte)(238)))));
            this.uddbComplete.Appearance = appearance1;
            this.uddbComplete.Location = new System.Drawing.Point(15, 0);
            this.uddbComplete.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.uddbComplete.Name = "uddbComplete";
            this.uddbComplete.PopupItemKey = "ugbStartDiscontinue";
            this.uddbComplete.PopupItemProvider = this.upccStartCompleteDisc;
            this.uddbComplete.Size = new System.Drawing.Size(102, 25);
            this.uddbComplete.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
            this.uddbComplete.TabIndex = 18;
            // 
            // upccStartCompleteDisc
            // 
            this.upccStartCompleteDisc.PopupControl = this.StartDiscontinueFlowPanel;
            // 
            // btnAddUnscheduled
            // 
            this.btnAddUnscheduled.AccessibleName = "UI.SPS.Documentation.Buttons.AddUnscheduled";
            this.btnAddUnscheduled.ActionSucceeded = true;
            this.btnAddUnscheduled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddUnscheduled.AsyncSave = false;
            this.btnAddUnscheduled.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnAddUnscheduled.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAddUnscheduled.DisplayText = "New Study";
            this.btnAddUnscheduled.FitWidthToText = false;
            this.btnAddUnscheduled.Location = new System.Drawing.Point(344, 3);
            this.btnAddUnscheduled.Name = "btnAddUnscheduled";
            this.btnAddUnscheduled.ParentContextForm = null;
            this.btnAddUnscheduled.ParentControl = null;
            this.btnAddUnscheduled.Size = new System.Drawing.Size(104, 25);
            this.btnAddUnscheduled.TabIndex = 25;
            this.btnAddUnscheduled.OnAction += new System.EventHandler(this.btnAddUnscheduled_Click);
            // 
            // btnPaste
            // 
            this.btnPaste.AccessibleName = "UI.SPS.Documentation.Buttons.PasteFromPrevious";
            this.btnPaste.ActionSucceeded = true;
            this.btnPaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPaste.AsyncSave = false;
            this.btnPaste.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnPaste.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPaste.DisplayText = "Paste";
            this.btnPaste.FitWidthToText = false;
            this.btnPaste.Location = new System.Drawing.Point(263, 4);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.ParentContextForm = null;
            this.btnPaste.ParentControl = null;
            this.btnPaste.Size = new System.Drawing.Size(75, 25);
            this.btnPaste.TabIndex = 27;
            this.toolTip1.SetToolTip(this.btnPaste, "Paste from previous documentation.");
            this.btnPaste.OnAction += new System.EventHandler(this.btnPaste_Click);
            // 
            // schedulingSettingsBtn
            // 
            this.schedulingSettingsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.schedulingSettingsBtn.Image = global::Velneto.LandeTor.UI.Properties.Resources.Cog_16;
            this.schedulingSettingsBtn.Location = new System.Drawing.Point(231, 3);
            this.schedulingSettingsBtn.Name = "schedulingSettingsBtn";
            this.schedulingSettingsBtn.Size = new System.Drawing.Size(26, 26);
            this.schedulingSettingsBtn.TabIndex = 18;
            this.schedulingSettingsBtn.UseVisualStyleBackColor = true;
            this.schedulingSettingsBtn.Click += new System.EventHandler(this.schedulingSettingsBtn_Click);
            // 
            // infoProvider
            // 
            this.infoProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.infoProvider.ContainerControl = this;
            this.infoProvider.RightToLeft = true;
            // 
            // ContextAwareDocumentationTogether
            // 
            this.AccessibleName = "UI.SPS.Documentation.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(765, 416);
            this.ContextMember = "SPSID";
            this.Controls.Add(this.ContextAwareForm_Fill_Panel);
            this.Name = "ContextAwareDocumentationTogether";
            this.PopulatePPS = true;
            this.Text = "ContextAwareDocumentationTogether";
            this.WebServiceMethod = "getMultipleSPSDetails";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ContextAwareDocumentationTogether_FormClosed);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.ContextAwareForm_Fill_Panel, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.StartDiscontinueFlowPanel.ResumeLayout(false);
            this.ContextAwareForm_Fill_Panel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.pnlCompleteButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.infoProvider)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
