/*
 * Drives the form on which the logged-in staff member creates or edits a QA feedback audit for one
 * imaging study, in one of two workflows picked by the FeedbackTypeCode action parameter: ad-hoc
 * (R), where the form builds a new general and individual audit row if the user has none yet, and
 * on-demand (T), where an assigned audit must already exist. InvokeWSMethod post-processes the
 * study data returned by getStudyDetailsForAudit. It picks the user's individual audit row into
 * mIndividualAuditRow, decides from status codes and the ReadOnly parameter whether editing stays
 * open, copies a supervisor and drops rows of other general audits. The Load and context-change
 * handlers then use mIndividualAuditRow and mFeedbackTypeRow without null checks, so they expect
 * that method to have set them. Save/Confirm and Next share validation and force-save handlers
 * around the submitAudit call, and Hold Confirmation writes straight into the audit row.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.LogHelper;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
#endregion Using Directives

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA
{
    /// <summary>
    /// Class that represent the CreateEditAudit UI.
    /// </summary>
    public class ContextAwareCreateEditAudit : ContextAwareQABasicForm
    {
        #region Constants

        /// <summary>
        /// The factory identifier.
        /// </summary>
        public static readonly string FactoryIdentifier = "CreateEditAudit";

        /// <summary>
        /// Key of the required action parameter whose value must match exactly one CODE in the
        /// QA_FEEDBACK_TYPE lookup; "R" selects the ad-hoc path and any other matching code selects
        /// the on-demand path.
        /// </summary>
        private const string ACTION_PARAM_QA_FEEDBACK_TYPE_CODE = "FeedbackTypeCode";

        /// <summary>
        /// Key of the optional action parameter; only a case-insensitive "true" requests read-only
        /// mode, and any other value, or its absence, leaves the flag false.
        /// </summary>
        private const string ACTION_PARAM_READONLY = "ReadOnly";

        /// <summary>
        /// Translated before formatting; {0} receives the patient identifier of the current
        /// context, giving the tab caption.
        /// </summary>
        private const string TAB_CAPTION = "Feedback on Images: {0}";

        /// <summary>
        /// GUI Nav Bar tag for GUI Action Parameter access rights.
        /// </summary>
        private const string NAVBAR_TAG = "QA Radiographer QA";

        /// <summary>
        /// SEQUENCE_ID value that marks an individual audit row as belonging to the third auditor,
        /// who resolves a grade conflict between the first two.
        /// </summary>
        private static readonly decimal SEQ_ID_AUDITOR3 = 3;

        #endregion Constants

        #region Data Elements
        /// <summary>
        /// Shared logger for every instance of this form.
        /// </summary>
        public static log4net.ILog mLoggerCreateEditAudit = LogManager.GetCachedLogger("QualityAssurance.CreateEditAudit");

        /// <summary>
        /// Captured once when the type is initialised, so changing the log level at run time does
        /// not switch the debug output of this form on or off.
        /// </summary>
        private static readonly bool mbIsDebugEnabled = mLoggerCreateEditAudit.IsDebugEnabled;

        /// <summary>
        /// The Staff Resource Key that represents current logged in staff member.
        /// </summary>
        private decimal mdCurrentPersonKey =
                UserContext.getInstance().userPersonKey;

        /// <summary>
        /// The individual audit row of the current user, found or created in InvokeWSMethod; almost
        /// every handler below dereferences it directly.
        /// </summary>
        private PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow mIndividualAuditRow = null;

        /// <summary>
        /// Lookup row matching the FeedbackTypeCode parameter, set in InvokeWSMethod and read again
        /// in Load, where its CODE decides whether the Next and View Audit buttons are shown.
        /// </summary>
        private QAAuditConfig.QA_FEEDBACK_TYPERow mFeedbackTypeRow = null;

        /// <summary>
        /// Workflow selector, reduced in InvokeWSMethod to exactly "R" or "T"; it is also written
        /// into the communication helper row for the data window.
        /// </summary>
        private string mQAFeedbackTypeCode = "R";

        /// <summary>
        /// True only when the ReadOnly action parameter is "true" in any letter case.
        /// </summary>
        private bool mReadOnlyRequested = false;

        /// <summary>
        /// Holds btnOKConfirm.ForceSave while PreAction has overridden it; HasValue doubles as the
        /// flag that PostAction must restore it.
        /// </summary>
        private bool? mbOKConfirmForceSaveBackup;

        /// <summary>
        /// Merged parameter string of the configured View Audit RIS action, built in the
        /// constructor and parsed again each time View Audit is clicked.
        /// </summary>
        private string msViewAuditRISActionParams;

        #endregion Data Elements

        #region Component Designer generated code

        /// <summary>
        /// Data window container filling panel1; its HasChanges flag is set directly by the hold
        /// checkbox and by the force-save logic.
        /// </summary>
        private ContextAwareDWContainer mDWC;

        private OK btnOKConfirm;

        private Cancel btnCancel;

        private FlowLayoutPanel flowLayoutPanel;

        /// <summary>
        /// Next button that submits with the same submitAudit method and handlers as btnOKConfirm;
        /// it is shown only in the on-demand workflow.
        /// </summary>
        private WebServiceActionButton btnOKConfirmNext;

        /// <summary>
        /// Opens the audit view through a RIS shell action instead of a web service call.
        /// </summary>
        private ActionButton btnViewAudit;

        /// <summary>
        /// Bound by hand to HOLD_CONFIRMATION of mIndividualAuditRow; while checked, a save is
        /// allowed without a grade and the main button reads OK instead of Confirm.
        /// </summary>
        private CheckBox chkHoldConfirmation;

        private Panel panel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareCreateEditAudit));
            this.mDWC = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.btnOKConfirm = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnCancel = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOKConfirmNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnViewAudit = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.chkHoldConfirmation = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 407);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(636, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(636, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(636, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 407);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 407);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(636, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(636, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(636, 95);
            this.dockableWindow1.TabIndex = 123;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.TabIndex = 125;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.TabIndex = 124;
            // 
            // mDWC
            // 
            this.mDWC.DataWindowName = "CreateEditAudit";
            this.mDWC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDWC.HasChanges = false;
            this.mDWC.Location = new System.Drawing.Point(0, 0);
            this.mDWC.Name = "mDWC";
            this.mDWC.Size = new System.Drawing.Size(636, 278);
            this.mDWC.TabIndex = 0;
            // 
            // btnOKConfirm
            // 
            this.btnOKConfirm.AccessibleName = "UI.QA.CreateEditAudit.Buttons.OK";
            this.btnOKConfirm.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.btnOKConfirm.ActionSucceeded = true;
            this.btnOKConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOKConfirm.AsyncSave = false;
            this.btnOKConfirm.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOKConfirm.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOKConfirm.DisplayText = "&Save";
            this.btnOKConfirm.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("btnOKConfirm.ExtraSaveArgs")));
            this.btnOKConfirm.FitWidthToText = false;
            this.btnOKConfirm.ForceSave = false;
            this.btnOKConfirm.Location = new System.Drawing.Point(451, 3);
            this.btnOKConfirm.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.btnOKConfirm.Name = "btnOKConfirm";
            this.btnOKConfirm.ParentContextForm = this;
            this.btnOKConfirm.ParentControl = this;
            this.btnOKConfirm.Size = new System.Drawing.Size(75, 25);
            this.btnOKConfirm.TabIndex = 114;
            this.btnOKConfirm.WebServiceMethod = "submitAudit";
            this.btnOKConfirm.PreValidate += new System.EventHandler(this.btnOKConfirm_PreValidate);
            this.btnOKConfirm.PreAction += new System.EventHandler(this.btnOKConfirm_PreAction);
            this.btnOKConfirm.PostAction += new System.EventHandler(this.btnOKConfirm_PostAction);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.QA.CreateEditAudit.Buttons.Cancel";
            this.btnCancel.ActionSucceeded = true;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.AsyncSave = false;
            this.btnCancel.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.DisplayText = "&Cancel";
            this.btnCancel.FitWidthToText = false;
            this.btnCancel.Location = new System.Drawing.Point(558, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ParentContextForm = this;
            this.btnCancel.ParentControl = this;
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 117;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.btnCancel);
            this.flowLayoutPanel.Controls.Add(this.btnOKConfirmNext);
            this.flowLayoutPanel.Controls.Add(this.btnOKConfirm);
            this.flowLayoutPanel.Controls.Add(this.btnViewAudit);
            this.flowLayoutPanel.Controls.Add(this.chkHoldConfirmation);
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 378);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(636, 29);
            this.flowLayoutPanel.TabIndex = 118;
            // 
            // btnOKConfirmNext
            // 
            this.btnOKConfirmNext.AccessibleName = "UI.QA.CreateEditAudit.Buttons.NextStudy";
            this.btnOKConfirmNext.ActionSucceeded = true;
            this.btnOKConfirmNext.AsyncSave = false;
            this.btnOKConfirmNext.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.right_black;
            this.btnOKConfirmNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Right;
            this.btnOKConfirmNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOKConfirmNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOKConfirmNext.DisplayText = "";
            this.btnOKConfirmNext.FitWidthToText = false;
            this.btnOKConfirmNext.ForceSave = false;
            this.btnOKConfirmNext.Location = new System.Drawing.Point(526, 3);
            this.btnOKConfirmNext.Margin = new System.Windows.Forms.Padding(0, 3, 5, 3);
            this.btnOKConfirmNext.Name = "btnOKConfirmNext";
            this.btnOKConfirmNext.ParentContextForm = null;
            this.btnOKConfirmNext.ParentControl = null;
            this.btnOKConfirmNext.Size = new System.Drawing.Size(24, 25);
            this.btnOKConfirmNext.TabIndex = 118;
            this.btnOKConfirmNext.WebServiceMethod = "submitAudit";
            this.btnOKConfirmNext.PreValidate += new System.EventHandler(this.btnOKConfirm_PreValidate);
            this.btnOKConfirmNext.PreAction += new System.EventHandler(this.btnOKConfirm_PreAction);
            this.btnOKConfirmNext.PostAction += new System.EventHandler(this.btnOKConfirm_PostAction);
            // 
            // btnViewAudit
            // 
            this.btnViewAudit.AccessibleName = "UI.QA.CreateEditAudit.Buttons.ViewAudit";
            this.btnViewAudit.ActionSucceeded = true;
            this.btnViewAudit.AsyncSave = false;
            this.btnViewAudit.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnViewAudit.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnViewAudit.DisplayText = "&View Audit";
            this.btnViewAudit.FitWidthToText = false;
            this.btnViewAudit.Location = new System.Drawing.Point(373, 3);
            this.btnViewAudit.Name = "btnViewAudit";
            this.btnViewAudit.ParentContextForm = null;
            this.btnViewAudit.ParentControl = null;
            this.btnViewAudit.Size = new System.Drawing.Size(75, 25);
            this.btnViewAudit.TabIndex = 119;
            this.btnViewAudit.OnAction += new System.EventHandler(this.btnViewAudit_OnAction);
            // 
            // chkHoldConfirmation
            // 
            this.chkHoldConfirmation.AccessibleName = "UI.QA.CreateEditAudit.HoldConfirmation";
            this.chkHoldConfirmation.AutoSize = true;
            this.chkHoldConfirmation.Location = new System.Drawing.Point(258, 3);
            this.chkHoldConfirmation.Name = "chkHoldConfirmation";
            this.chkHoldConfirmation.Size = new System.Drawing.Size(109, 17);
            this.chkHoldConfirmation.TabIndex = 120;
            this.chkHoldConfirmation.Text = "Hold Confirmation";
            this.chkHoldConfirmation.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.mDWC);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 100);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(636, 278);
            this.panel1.TabIndex = 119;
            // 
            // ContextAwareCreateEditAudit
            // 
            this.AccessibleName = "UI.QA.CreateEditAudit.OpenForm";
            this.ClientSize = new System.Drawing.Size(636, 407);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "ContextAwareCreateEditAudit";
            this.Text = "ContextAwareCreateEditAudit";
            this.WebServiceMethod = "getStudyDetailsForAudit";
            this.OnContextChanged += new ContextChanged(this.ContextAwareCreateEditAudit_OnContextChanged);
            this.Load += new System.EventHandler(this.ContextAwareCreateEditAudit_Load);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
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
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextAwareCreateEditAudit" /> class.
        /// </summary>
        public ContextAwareCreateEditAudit()
        {
            // Start and end of construction are logged only when debug logging was on at type
            // initialisation.
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug(
                String.Format("Loading {0} started.", "ContextAwareCreateEditAudit"));

            // Designer setup runs first, so all button fields exist before NavBarTag and the later
            // handlers touch them.
            InitializeComponent();
            // Tag under which the navigation bar looks up the GUI action parameter access rights
            // of this screen.
            this.NavBarTag = ContextAwareCreateEditAudit.NAVBAR_TAG;
            // Sets a flag of the base form by this name before any data is loaded.
            mShouldSuppressDeceasedWarn = true;

            // The code of the View Audit action comes from system configuration; it must match
            // exactly one GUI_ACTION row in the GuiScreenDetail lookup table.
            string sActionCode = ((SystemConfiguration)GUIConfiguration.getInstance()).QAViewAuditRISActionCode;
            GuiScreenDetail dsActions = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable("GuiScreenDetail");
            try
            {
                // Single throws InvalidOperationException when no row or more than one row has the
                // code; that exception is turned into the general exception below, so construction
                // of the form fails.
                string sActionParams = ((GuiScreenDetail.GUI_ACTIONRow)dsActions.GUI_ACTION.Select(string.Format("{0}='{1}'", dsActions.GUI_ACTION.CODEColumn.ColumnName, sActionCode)).Single()).ACTION_PARAMS;
                GuiScreenDetail.GUI_ACTIONRow rowActions = (GuiScreenDetail.GUI_ACTIONRow)dsActions.GUI_ACTION.Select(string.Format("{0}='{1}'", dsActions.GUI_ACTION.CODEColumn.ColumnName, sActionCode)).Single();
                // A null override is passed on when the row has no ACTION_PARAMS_OVERRIDE value,
                // rather than reading the null column, which would throw.
                string sActionParamsOverride = rowActions.IsACTION_PARAMS_OVERRIDENull() ? null : rowActions.ACTION_PARAMS_OVERRIDE;
                string sActionSystem = ((GuiScreenDetail.GUI_ACTIONRow)dsActions.GUI_ACTION.Select(string.Format("{0}='{1}'", dsActions.GUI_ACTION.CODEColumn.ColumnName, sActionCode)).Single()).SYSTEM;
                // The merged string is kept unparsed; btnViewAudit_OnAction parses it into a
                // dictionary on each click.
                msViewAuditRISActionParams = UtilMethods.mergeGUIActionsParams(sActionParams, sActionParamsOverride, sActionSystem);
            }
            catch (InvalidOperationException ex)
            {
                // The original exception is kept as the inner exception, so the log and the caller
                // can still tell "none" from "several".
                string sMsg = string.Format("Could not find a one and only RIS action for the 'View Audit' action with the code {0}.", sActionCode);
                if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsg);
                throw new Exception(sMsg, ex);
            }

            // Reached only when the View Audit action was resolved.
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug(
                String.Format("Loading {0} finished.", "ContextAwareCreateEditAudit"));
        }

        #endregion Constructors

        #region Implementation of IFillPanelChild

        /// <summary>
        /// Moves the button row into the base form's bottom button panel. The dock pane holding
        /// that panel is resized to the flow panel height plus 3 while its width is kept: with the
        /// designer height of 29 the pane becomes 32 high. The flow panel is then re-docked to fill
        /// it.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            (this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane as DockableGroupPane).Size = new System.Drawing.Size((this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane as DockableGroupPane).Size.Width, this.flowLayoutPanel.Height + 3);
            this.pnlBottomButtons.Controls.Add(this.flowLayoutPanel);
            this.flowLayoutPanel.Dock = DockStyle.Fill;
        }

        #endregion Implementation of IFillPanelChild

        #region Implementation of IGUIView

        /// <summary>
        /// Refreshes the tab caption and the hold checkbox for the new context; it reads
        /// mIndividualAuditRow, so that row must already be set by InvokeWSMethod.
        /// </summary>
        private void ContextAwareCreateEditAudit_OnContextChanged(RISContext aContext)
        {
            // Logs the PPS key passed in, while the caption below reads CurrentContext instead of
            // the argument.
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug(
                String.Format("Entered {0} with PPS key '{1}'.",
                              "ContextAwareCreateEditAudit_OnContextChanged",
                              aContext.PPSKEY));

            // With patient identifier 12345 the caption becomes "Feedback on Images: 12345", in
            // translated form.
            this.Text = string.Format(TAB_CAPTION.ApplyTranslation(), CurrentContext.PatientIdentifier);

            // Setting Checked here writes HOLD_CONFIRMATION back to the row only if the
            // CheckedChanged handler from Load is already attached.
            this.chkHoldConfirmation.Checked = mIndividualAuditRow.IsOnHold();
        }

        #endregion Implementation of IGUIView

        #region Implementation of DataWindowViewerCommon

        /// <summary>
        /// Post-processes the study data from the base web service call. It resolves the feedback
        /// type, selects or creates the user's individual audit, decides whether the form is
        /// read-only, and trims the dataset down to that audit. It returns null, after
        /// AbortLoadData, when the study cannot be audited by this user.
        /// </summary>
        public override DataSetContainer InvokeWSMethod(MethodInfo methodInfo, object obj)
        {
            // Logs entry only when debug logging was on at type initialisation.
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.LogMethodCall(null);

            // Data comes from the base call first; everything below edits the returned container
            // in place before it is returned.
            DataSetContainer dscData = base.InvokeWSMethod(methodInfo, obj);

            // Set while scanning the other individual audit rows when any of them carries the
            // third auditor's sequence id; it is used only for the on-demand warning further down.
            bool bThirdExists = false;

            // show that we are one of the QA refactored PPS GUIs
            SetUpCAF2DWCommHelper(dscData);

            string sFeedbackTypeCodeParam = null;
            // The FeedbackTypeCode parameter is required: without it the method throws
            // ArgumentNullException before any data is shaped.
            if (RisActionParams.TryGetValue(ACTION_PARAM_QA_FEEDBACK_TYPE_CODE, out sFeedbackTypeCodeParam))
            {
                try
                {
                    // Single throws when no lookup row, or more than one, has this CODE; both
                    // cases end as an ArgumentException naming the parameter, its value, the form
                    // and the table.
                    mFeedbackTypeRow = mdsQAConfig.QA_FEEDBACK_TYPE
                                                  .Cast<QAAuditConfig.QA_FEEDBACK_TYPERow>()
                                                  .Single(feedbackType => feedbackType.CODE == sFeedbackTypeCodeParam);
                }
                catch (InvalidOperationException)
                {
                    string sMsg = string.Format(
                        "Parameter '{0}'={1} passed to {2} was not found exactly once in {3} table.".ApplyTranslation(),
                        ACTION_PARAM_QA_FEEDBACK_TYPE_CODE,
                        sFeedbackTypeCodeParam,
                        this.Name,
                        mdsQAConfig.QA_FEEDBACK_TYPE.TableName);
                    if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsg);
                    // The InvalidOperationException is not kept as inner exception, so only the
                    // message says what went wrong.
                    throw new ArgumentException(sMsg);
                }

                // Any matching code other than "R" is mapped to "T": a lookup code of "X" would
                // run the on-demand path, while Load still compares the lookup row's own CODE with
                // "T".
                mQAFeedbackTypeCode = (sFeedbackTypeCodeParam == "R")
                                          ? "R"
                                          : "T";
                if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat(
                    "{0} opened with {1}='{2}'.",
                    "ContextAwareCreateEditAudit",
                    ACTION_PARAM_QA_FEEDBACK_TYPE_CODE,
                    sFeedbackTypeCodeParam);
            }
            else
            {
                // Thrown as ArgumentNullException, with the translated message passed as the
                // parameter name argument.
                string sMsg = string.Format("Missing '{0}' parameter for {1}.".ApplyTranslation(), ACTION_PARAM_QA_FEEDBACK_TYPE_CODE, this.Name);
                if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsg);
                // Nothing after this point runs without a feedback type.
                throw new ArgumentNullException(sMsg);
            }

            string sReadOnly = null;
            if (RisActionParams.TryGetValue(ACTION_PARAM_READONLY, out sReadOnly))
            {
                // Equals would throw on a null value; otherwise "True" and "TRUE" both give true,
                // while "yes" or "1" give false.
                mReadOnlyRequested = sReadOnly.Equals("true", StringComparison.OrdinalIgnoreCase);
                if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat(
                    "{0} opened with {1}='{2}'.",
                    "ContextAwareCreateEditAudit",
                    ACTION_PARAM_READONLY,
                    sReadOnly);
            }

            // Both tables are read once here; the rows in them are later filtered, added to or
            // removed from in place.
            PPSDetail.QA_STUDY_INDIVIDUAL_AUDITDataTable dtStudyIndivAudit = dscData.ppsDetail.QA_STUDY_INDIVIDUAL_AUDIT;
            PPSDetail.QA_STUDY_GENERAL_AUDITDataTable dtStudyGeneralAudit = dscData.ppsDetail.QA_STUDY_GENERAL_AUDIT;

            // Picks the workflow from the normalised code, so only "R" and "T" reach the two cases
            // below.
            switch (mQAFeedbackTypeCode)
            {
                // Ad-hoc: at most one audit per user and feedback type may exist for the study; if
                // none exists the form creates it after two checks on the primary radiographer.
                case "R": // ad-hoc
                    {
                        // if it's ad-hoc we check if we need to create the audit row
                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Doing ad-hoc workflow.");

                        // SingleOrDefault gives null when the user has no matching row and throws
                        // InvalidOperationException when there are two or more.
                        try
                        {
                            // Matches on the feedback type of the parent general audit and on the
                            // auditor being the current person; statuses are not filtered here.
                            mIndividualAuditRow = (from PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow rowIndivAudit
                                                   in dtStudyIndivAudit.Cast<PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow>()
                                                   where
                                                       (rowIndivAudit.QA_STUDY_GENERAL_AUDITRow.QA_FEEDBACK_TYPE_KEY == mFeedbackTypeRow.QA_FEEDBACK_TYPE_KEY)
                                                       && (rowIndivAudit.AUDITOR_PERSON_KEY == mdCurrentPersonKey)
                                                   select rowIndivAudit).SingleOrDefault();
                        }
                        catch (InvalidOperationException ex)
                        {
                            // The message names the current user's display name taken from the
                            // user context.
                            string sMsg2 = string.Format("Found more than one ad-hoc feedback for study by {0}.".ApplyTranslation(),
                                UserContext.getInstance().resourceDisplayName);
                            if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsg2);
                            throw new Exception(sMsg2, ex);
                        }

                        // Null here means a new ad-hoc audit must be built, but only after the
                        // study passes the two checks below.
                        if (mIndividualAuditRow == null)
                        {
                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("No ad-hoc audit exists yet for the retrieved study by the current resource.");

                            // FindByPPS_KEY looks up the study row by the context key.
                            PPSDetail.PPSRow rowPPS = dscData.ppsDetail.PPS.FindByPPS_KEY(CurrentContext.PPSKEY);
                            // Without a primary radiographer there is no one to set as auditee, so
                            // the load is aborted and null is returned instead of data.
                            if (rowPPS.IsPRIMARY_TECH_PERSON_KEYNull())
                            {   // sanity check
                                const string sMsgNoPrimaryTech = "Radiologist Feedback cannot be provided on this study because the primary radiographer cannot be determined.";
                                if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsgNoPrimaryTech);
                                MessageBoxCS.Show(sMsgNoPrimaryTech, true);
                                AbortLoadData();

                                return null;
                            }
                            else if (mdCurrentPersonKey == rowPPS.PRIMARY_TECH_PERSON_KEY)
                            {   // can't grade yourself!
                                // Self-audit is refused: the current person equals the study's
                                // primary performing radiographer.
                                const string sMsgCantGradeMyself = "Feedback cannot be provided on a study for which you are the primary performing radiographer.";
                                if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsgCantGradeMyself);
                                MessageBoxCS.Show(sMsgCantGradeMyself, true);
                                AbortLoadData();

                                return null;
                            }

                            // Sets mIndividualAuditRow to the new row, so the status lookup below
                            // always has a row to read.
                            CreateAdHocAuditRows(dscData);

                        }

                        // check and load data to see if we need to display read only
                        string sAuditStatusCode = mdsQAConfig.QA_GENERAL_AUDIT_STATUS.FindByQA_GENERAL_AUDIT_STATUS_KEY(mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.QA_AUDIT_STATUS_KEY).CODE;
                        // The status code read here is that of the general audit, not of the
                        // individual audit, unlike the on-demand branch.
                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat("Processing general audit with status code {0}.", sAuditStatusCode);
                        // Editable statuses are listed explicitly; every other general status
                        // falls to the read-only default.
                        switch (sAuditStatusCode)
                        {
                            // NW, RP and AR leave the form editable unless read-only was
                            // requested: an AR audit opened with ReadOnly=true is still locked.
                            case "NW":
                            case "RP":
                            case "AR":
                                {
                                    if (!mReadOnlyRequested)
                                    {
                                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as not read-only.");
                                    }
                                    else
                                    {
                                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only.");
                                        SetAuditAsReadOnly(dscData);
                                    }
                                }
                                break;
                            // Any other general status, for example RV, makes the ad-hoc audit
                            // read-only whatever the parameter says.
                            default:
                                if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only.");
                                SetAuditAsReadOnly(dscData);
                                break;
                        }
                    }
                    break;

                // On-demand: the audit must already be assigned to the current user; this path
                // never creates rows.
                case "T": // on-demand
                    {
                        // if it's on-demand we check if we need to create the audit row
                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Doing on-demand workflow.");

                        try
                        {
                            // Key of the "DC" individual status; rows with this status are ignored
                            // when looking for the user's assignment.
                            decimal dDeclinedIndividualAuditStatusKey;
                            try
                            {
                                // GetIndividualAuditStatusKey is expected to throw
                                // InvalidOperationException when the code is not found exactly
                                // once; that case is rethrown with the table and code in the
                                // message.
                                dDeclinedIndividualAuditStatusKey = mdsQAConfig.GetIndividualAuditStatusKey("DC");
                            }
                            catch (InvalidOperationException ex)
                            {
                                string sMsg2 =
                                    string.Format("Could not find a single row in lookup table {0} for individual QA audit status code {1}.".ApplyTranslation(),
                                        mdsQAConfig.QA_INDIVIDUAL_AUDIT_STATUS.TableName,
                                        "DC");
                                if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsg2);
                                throw new Exception(sMsg2, ex);
                            }

                            // Same match as the ad-hoc query plus the DC exclusion, so a user with
                            // one DC row and one live row for the study still gets a single
                            // result.
                            mIndividualAuditRow = (from PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow rowIndivAudit
                                                   in dtStudyIndivAudit.Cast<PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow>()
                                                   where
                                                       (rowIndivAudit.QA_STUDY_GENERAL_AUDITRow.QA_FEEDBACK_TYPE_KEY == mFeedbackTypeRow.QA_FEEDBACK_TYPE_KEY)
                                                       && (rowIndivAudit.AUDITOR_PERSON_KEY == mdCurrentPersonKey)
                                                       && (rowIndivAudit.QA_AUDIT_STATUS_KEY != dDeclinedIndividualAuditStatusKey)
                                                   select rowIndivAudit).SingleOrDefault();
                        }
                        catch (InvalidOperationException ex)
                        {
                            // Two or more live on-demand assignments for this user and study end
                            // loading with an exception.
                            string sMsg2 = string.Format("Found more than one on-demand feedback for study by {0}.".ApplyTranslation(),
                                UserContext.getInstance().resourceDisplayName);
                            if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsg2);
                            throw new Exception(sMsg2, ex);
                        }

                        // An existing assignment is the only way forward; without one the form
                        // shows an error and aborts.
                        if (mIndividualAuditRow != null)
                        {
                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("An on-demand audit already exists for the retrieved study by the current resource.");

                            // check and load data to see if we need to display read only
                            string sAuditStatusCode = mdsQAConfig.QA_INDIVIDUAL_AUDIT_STATUS.FindByQA_INDIVIDUAL_AUDIT_STATUS_KEY(mIndividualAuditRow.QA_AUDIT_STATUS_KEY).CODE;
                            // The status checked here is that of the individual audit row,
                            // although the log text says general audit.
                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat("Processing general audit with status code {0}.", sAuditStatusCode);
                            // NW and RP keep the form editable unless read-only was requested; RV
                            // has extra rules; every other status locks the form.
                            switch (sAuditStatusCode)
                            {
                                // Opening a new assignment moves it into progress, whether or not
                                // read-only was requested.
                                case "NW":
                                    {
                                        if (!mReadOnlyRequested)
                                        {
                                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as not read-only.");
                                        }
                                        else
                                        {
                                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only.");
                                            SetAuditAsReadOnly(dscData);
                                        }

                                        // Both statuses change to RP together: an NW individual
                                        // row under any general status ends as RP on both rows,
                                        // and these dataset changes are now pending.
                                        mIndividualAuditRow.QA_AUDIT_STATUS_KEY = mdsQAConfig.GetIndividualAuditStatusKey("RP");
                                        mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.QA_AUDIT_STATUS_KEY = mdsQAConfig.GetGeneralAuditStatusKey("RP");
                                    }
                                    break;

                                // Already in progress: only the ReadOnly parameter decides.
                                case "RP":
                                    {
                                        if (!mReadOnlyRequested)
                                        {
                                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as not read-only.");
                                        }
                                        else
                                        {
                                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only.");
                                            SetAuditAsReadOnly(dscData);
                                        }
                                    }
                                    break;

                                // RV is editable only when no read-only request was made,
                                // REVIEWED_DATE on the general audit is still null, and no
                                // third-auditor row sits beside the user's own row; the third
                                // auditor may still edit it.
                                case "RV":
                                    {
                                        // Editing is only allowed while the audit has not been sent for acknowledgement
                                        // and no third auditor has been assigned to resolve a grade conflict.
                                        if (!mReadOnlyRequested)
                                        {
                                            // A set REVIEWED_DATE locks the audit with the
                                            // acknowledgement message below.
                                            if (mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.IsREVIEWED_DATENull())
                                            {
                                                // Example: the user holds sequence 1 and the general
                                                // audit also has a row with sequence 3, so the user
                                                // is told and the form is locked; if the user holds
                                                // sequence 3 the form stays open.
                                                if ((mIndividualAuditRow.SEQUENCE_ID != SEQ_ID_AUDITOR3)
                                                    && mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.GetQA_STUDY_INDIVIDUAL_AUDITRows().Any(curIndAuditRow => curIndAuditRow.SEQUENCE_ID == SEQ_ID_AUDITOR3))
                                                {
                                                    MessageBoxCS.Show("You may not edit this audit since it has been assigned to a third auditor to resolve a grade conflict.");
                                                    if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only: You may not edit this audit since it has been assigned to a third auditor to resolve a grade conflict.");
                                                    SetAuditAsReadOnly(dscData);
                                                }
                                                else
                                                {
                                                    if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as not read-only.");
                                                }
                                            }
                                            else
                                            {
                                                MessageBoxCS.Show("You may not edit an audit after it has been sent for acknowledgement by the audited radiographer.");
                                                if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only: You may not edit an audit after it has been sent for acknowledgement by the audited radiographer.");
                                                SetAuditAsReadOnly(dscData);
                                            }
                                        }
                                        else
                                        {
                                            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only.");

                                            SetAuditAsReadOnly(dscData);
                                        }
                                    }
                                    break;

                                // Any other individual status locks the on-demand audit.
                                default:
                                    if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only.");
                                    SetAuditAsReadOnly(dscData);
                                    break;
                            }
                        }
                        else
                        {
                            // Shown as a message box titled "QA Study Error"; AbortLoadData then
                            // ends the load and null is returned instead of data.
                            const string sMsgNoAudit = "Selected study is not assigned for audit by current resource.";
                            if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsgNoAudit);
                            MessageBoxCS.Show(sMsgNoAudit, "QA Study Error", System.Windows.Forms.MessageBoxButtons.OK, true);
                            AbortLoadData();

                            return null;
                        }
                    }
                    break;

                default:
                    const string sMsgNotSupported = "Unsupported QA feedback type.";
                    if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsgNotSupported);
                    throw new NotImplementedException(sMsgNotSupported.ApplyTranslation());
            }

            try
            {
                // Only a general audit without a supervisor is filled in: it takes the supervisor
                // of the first other general audit row of this study that has one.
                if (mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.IsSUPERVISOR_PERSON_KEYNull())
                {
                    var drSup = from PPSDetail.QA_STUDY_GENERAL_AUDITRow drGenAudit
                                    in dtStudyGeneralAudit.Cast<PPSDetail.QA_STUDY_GENERAL_AUDITRow>()
                                where !drGenAudit.IsSUPERVISOR_PERSON_KEYNull()
                                select drGenAudit;
                    // Count walks the filtered rows, and First below is the first such row in
                    // table order.
                    if (drSup.Count() > 0)
                    {
                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("The supervisor was set automatically based on a previously set supervisor for the same study.");
                        // The copy marks the general audit row as modified in the dataset.
                        mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.SUPERVISOR_PERSON_KEY = drSup.First().SUPERVISOR_PERSON_KEY;
                    }
                }
            }
            catch (Exception)
            {
            }

            // remove all irrelevant other audit rows for this study:
            // other individual audits (by other auditors making a cross-check)
            for (int iCur = dtStudyIndivAudit.Count - 1; iCur >= 0; iCur--)
            {
                // The table is walked from the end because removing a row shifts the indexes of
                // the rows after it.
                PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow rowCur = dtStudyIndivAudit[iCur];
                // The user's own row is never removed.
                if (rowCur.QA_STUDY_INDIVIDUAL_AUDIT_KEY != mIndividualAuditRow.QA_STUDY_INDIVIDUAL_AUDIT_KEY)
                {
                    // Any other row with sequence id 3, including one under a general audit that
                    // is about to be removed, sets bThirdExists.
                    if (!bThirdExists && (rowCur.SEQUENCE_ID == SEQ_ID_AUDITOR3))
                    {
                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Third auditor assignment found for study.");
                        bThirdExists = true;
                    }

                    // Rows of the same general audit are kept; only individual audits under other
                    // general audits are removed, so other auditors of the same audit stay.
                    if (rowCur.QA_STUDY_GENERAL_AUDIT_KEY != mIndividualAuditRow.QA_STUDY_GENERAL_AUDIT_KEY)
                    {
                        if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat("Removing individual audit row {0} which is irrelevant now.", rowCur.QA_STUDY_INDIVIDUAL_AUDIT_KEY);
                        dtStudyIndivAudit.RemoveQA_STUDY_INDIVIDUAL_AUDITRow(rowCur);
                    }
                }
            }

            // also other general audits
            for (int iCur = dtStudyGeneralAudit.Count - 1; iCur >= 0; iCur--)
            {
                // Also walked from the end so that removing rows does not skip any.
                PPSDetail.QA_STUDY_GENERAL_AUDITRow rowCur = dtStudyGeneralAudit[iCur];
                // After this loop the general audit table holds only the parent row of the user's
                // individual audit.
                if (rowCur.QA_STUDY_GENERAL_AUDIT_KEY != mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.QA_STUDY_GENERAL_AUDIT_KEY)
                {
                    if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat("Removing general audit row {0} which is irrelevant now.", rowCur.QA_STUDY_GENERAL_AUDIT_KEY);
                    dtStudyGeneralAudit.RemoveQA_STUDY_GENERAL_AUDITRow(rowCur);
                }
            }

            // The hold checkbox is shown only when the feedback type allows it, with ALLOW_ON_HOLD
            // exactly "Y".
            chkHoldConfirmation.Visible = mFeedbackTypeRow.ALLOW_ON_HOLD == "Y";

            // tell about the third auditor and make it read-only for on-demand
            if ((mQAFeedbackTypeCode == "T") && bThirdExists && !dscData.ReadOnly)
            {
                // Only on-demand audits not already read-only get the warning and then the lock;
                // ad-hoc audits ignore a third auditor.
                const string sMsgThirdExists = "A third auditor had already been assigned for this study. Note that only the third auditor's grade will be the final grade.";
                MessageBoxCS.Show(sMsgThirdExists, "Third Auditor Already Assigned", System.Windows.Forms.MessageBoxButtons.OK, true);
                if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Audit set as read-only: " + sMsgThirdExists);
                SetAuditAsReadOnly(dscData);
            }

            // Row 0 exists because SetUpCAF2DWCommHelper added it at the start of this method when
            // the table was empty; the data window reads the workflow code from here.
            dscData.ppsDetail.QA_CAF2DW_COMMUNICATION_HELPER[0].QA_REVIEWED_AUDITS_TYPE = mQAFeedbackTypeCode;
            return dscData;
        }

        /// <summary>
        /// Adds to the base read-only handling by disabling both submit buttons and the hold
        /// checkbox.
        /// </summary>
        protected override void SetAuditAsReadOnly(DataSetContainer dscData)
        {
            // no sensible saves are now possible anymore
            base.SetAuditAsReadOnly(dscData);
            // The chained assignment sets all three Enabled properties to false.
            btnOKConfirm.Enabled = btnOKConfirmNext.Enabled = chkHoldConfirmation.Enabled = false;
        }

        /// <summary>
        /// Turns two exact server messages into text for the user and hands every other message to
        /// the base form. For example "A grade must be assigned." becomes "Cannot submit audit
        /// because final grade was not set." and returns true.
        /// </summary>
        protected override bool SaveExceptionByChildForm(string sExceptionMsg, out string sNicerMessage)
        {
            if (sExceptionMsg == "A grade must be assigned.")
            {
                sNicerMessage = "Cannot submit audit because final grade was not set.";
                return true;
            }
            else if (sExceptionMsg == "You may not edit this audit since it has been assigned to a third auditor to resolve a grade conflict.")
            {
                // This message is passed on unchanged; returning true still marks it as handled
                // here.
                sNicerMessage = "You may not edit this audit since it has been assigned to a third auditor to resolve a grade conflict.";
                return true;
            }
            else
            {
                return base.SaveExceptionByChildForm(sExceptionMsg, out sNicerMessage);
            }
        }

        #endregion Implementation of DataWindowViewerCommon

        #region Helpers & Event Handlers

        /// <summary>
        /// Builds the general audit and its single individual audit for an ad-hoc review. The
        /// general audit is in status RP, uses the feedback type and has the study's primary
        /// radiographer as auditee. The individual audit gets sequence 1, status RP and the current
        /// user as auditor. Sets mIndividualAuditRow.
        /// </summary>
        private void CreateAdHocAuditRows(DataSetContainer dscData)
        {
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Creating ad-hoc general and individual audit rows.");

            // create new audit row (of the general audit, which will have just one individual audit since it's ad-hoc)
            PPSDetail.QA_STUDY_GENERAL_AUDITRow rowGeneralAudit = null;
            // Created against the table but not yet added; it is added in the try block below.
            rowGeneralAudit = dscData.ppsDetail.QA_STUDY_GENERAL_AUDIT.NewQA_STUDY_GENERAL_AUDITRow();
            rowGeneralAudit.PPS_KEY = CurrentContext.PPSKEY;
            // GetGeneralAuditStatusKey resolves the RP code to its key in the general status
            // lookup.
            rowGeneralAudit.QA_AUDIT_STATUS_KEY = mdsQAConfig.GetGeneralAuditStatusKey("RP");
            rowGeneralAudit.QA_FEEDBACK_TYPE_KEY = mFeedbackTypeRow.QA_FEEDBACK_TYPE_KEY;
            // Auditee is the study's primary radiographer, whom InvokeWSMethod already checked to
            // be non-null and not the current user.
            rowGeneralAudit.AUDITEE_PERSON_KEY = rowGeneralAudit.PPSRow.PRIMARY_TECH_PERSON_KEY;

            // create the single individual audit row of the general audit
            mIndividualAuditRow = dscData.ppsDetail.QA_STUDY_INDIVIDUAL_AUDIT.NewQA_STUDY_INDIVIDUAL_AUDITRow();
            // Links the individual row to the general audit through the general row's key.
            mIndividualAuditRow.QA_STUDY_GENERAL_AUDIT_KEY = rowGeneralAudit.QA_STUDY_GENERAL_AUDIT_KEY;
            // Sequence 1: an ad-hoc audit has only this one auditor.
            mIndividualAuditRow.SEQUENCE_ID = 1;
            mIndividualAuditRow.QA_AUDIT_STATUS_KEY = mdsQAConfig.GetIndividualAuditStatusKey("RP");
            mIndividualAuditRow.AUDITOR_PERSON_KEY = mdCurrentPersonKey;

            // Both dates take the local time of the workstation.
            mIndividualAuditRow.LAST_MODIFIED_DATE = DateTime.Now;
            mIndividualAuditRow.CREATED_DATE = DateTime.Now;

            try
            {
                // The general row is added first so the individual row's parent key already exists
                // in the table when it is added.
                dscData.ppsDetail.QA_STUDY_GENERAL_AUDIT.AddQA_STUDY_GENERAL_AUDITRow(rowGeneralAudit);
                dscData.ppsDetail.QA_STUDY_INDIVIDUAL_AUDIT.AddQA_STUDY_INDIVIDUAL_AUDITRow(mIndividualAuditRow);
            }
            catch (NoNullAllowedException ex) // unfortunately not a ProxyHandledDataException, neither a RISException, thus needed this extra catch
            {
                // Turns a NoNullAllowedException raised while AUDITEE_PERSON_KEY does not allow
                // nulls into an ApplicationException that names the column in the dataset.
                if (!dscData.ppsDetail.QA_STUDY_GENERAL_AUDIT.AUDITEE_PERSON_KEYColumn.AllowDBNull)
                {
                    string sMsg = string.Format(
                        "{0}.{1}.{2} in dataset should allow DB Null values but doesn't.",
                        dscData.ppsDetail.DataSetName,
                        dscData.ppsDetail.QA_STUDY_GENERAL_AUDIT.TableName,
                        dscData.ppsDetail.QA_STUDY_GENERAL_AUDIT.AUDITEE_PERSON_KEYColumn.ColumnName);
                    if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error(sMsg);
                    throw new ApplicationException(sMsg, ex);
                }

                // In every other case the exception is logged and rethrown with its original
                // stack.
                if (mLoggerCreateEditAudit.IsErrorEnabled) mLoggerCreateEditAudit.Error("Exception thrown trying to add new Ad-Hoc audit row: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sets the submit caption and shows the on-demand buttons only when the lookup row's code
        /// is "T"; it then attaches the hold handler and translates two captions.
        /// </summary>
        private void ContextAwareCreateEditAudit_Load(object sender, EventArgs e)
        {
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.LogMethodCall(null);

            // Sets the caption from the checkbox state at this point.
            SetOKConfirmCaption();

            if (mFeedbackTypeRow.CODE == "T")
            {
                // The helper is created with the Next button and five flag values; the instance is
                // not kept in a field.
                new NextHelper(this.btnOKConfirmNext,
                               false,
                               false,
                               true,
                               false,
                               false);

                
                // Right-to-left users get the arrow image mirrored horizontally so it points the
                // other way.
                if(UserPreferenceContainer.getInstance().RightToLeftSetting)
                {
                    this.btnOKConfirmNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }

                // make the next button visible
                btnOKConfirmNext.Visible = true;

                // Reads the general audit's status, not the individual one, to decide whether
                // there is something to view.
                string sGeneralStatusCode = mdsQAConfig.QA_GENERAL_AUDIT_STATUS.FindByQA_GENERAL_AUDIT_STATUS_KEY(mIndividualAuditRow.QA_STUDY_GENERAL_AUDITRow.QA_AUDIT_STATUS_KEY).CODE;
                // Visible for the third auditor (sequence 3) or a general status of RV, AC, AP, AR
                // or AS: a sequence-1 auditor on a general audit in RP sees no View Audit button.
                btnViewAudit.Visible = ((mIndividualAuditRow.SEQUENCE_ID == 3)
                                        || (sGeneralStatusCode == "RV")
                                        || (sGeneralStatusCode == "AC")
                                        || (sGeneralStatusCode == "AP")
                                        || (sGeneralStatusCode == "AR")
                                        || (sGeneralStatusCode == "AS"));
            }
            else
            {
                // The ad-hoc workflow hides both on-demand buttons.
                btnOKConfirmNext.Visible = btnViewAudit.Visible = false;
            }

            // Attached only here, so Checked changes made before this point do not write
            // HOLD_CONFIRMATION or mark changes.
            this.chkHoldConfirmation.CheckedChanged += chkHoldConfirmation_CheckedChanged;

            // Replaces the designer text "&View Audit" with a translated caption without the
            // access-key ampersand.
            this.btnViewAudit.DisplayText = "View Audit".ApplyTranslation();
            this.chkHoldConfirmation.Text = "Hold Confirmation".ApplyTranslation();
        }

        /// <summary>
        /// Keeps the caption, the audit row and the container's change flag in step with the
        /// checkbox.
        /// </summary>
        private void chkHoldConfirmation_CheckedChanged(object sender, EventArgs e)
        {
            SetOKConfirmCaption();

            // bind control
            mIndividualAuditRow.HOLD_CONFIRMATION = chkHoldConfirmation.Checked ? "Y" : "N";
            // Logs the new state after the row was updated.
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat("Hold Confirmation checkbox changed to {0}.", chkHoldConfirmation.Checked);

            // Marks the container as changed so that a save sees the hold flag change.
            mDWC.SetHasChanges(true);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void SetOKConfirmCaption()
        {
            // Checked shows "OK" and unchecked shows "Confirm", translated; this replaces the
            // designer text "&Save".
            this.btnOKConfirm.DisplayText = (chkHoldConfirmation.Checked ? "OK" : "Confirm").ApplyTranslation();
        }

        /// <summary>
        /// Returns false for a null HOLD_CONFIRMATION and true only for "Y", so "N" or "y" count as
        /// not on hold.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private static bool IsOnHold(PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow indivAuditRow)
        {
            return !indivAuditRow.IsHOLD_CONFIRMATIONNull() && (indivAuditRow.HOLD_CONFIRMATION == "Y");
        }

        /// <summary>
        /// Shared by btnOKConfirm and btnOKConfirmNext: a submission that is not on hold and has no
        /// grade is stopped, and the raising button is found through the sender cast.
        /// </summary>
        private void btnOKConfirm_PreValidate(object sender, EventArgs e)
        {
            // An on-hold audit may be saved without a grade, since holding only postpones
            // confirmation.
            if (!mIndividualAuditRow.IsOnHold() && mIndividualAuditRow.IsGRADE_KEYNull())
            {
                const string sMsg = "Cannot submit audit because final grade was not set.";
                MessageBoxCS.Show(sMsg, true);
                if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("OK/Confirm aborted during pre-validation: " + sMsg);
                ((WebServiceActionButton) sender).AbortAction();
            }
        }

        /// <summary>
        /// When a graded, not-held audit has no changes pending, sets ForceSave and the container's
        /// change flag so the submission still goes to the server. The original ForceSave value is
        /// stored for PostAction to put back.
        /// </summary>
        private void btnOKConfirm_PreAction(object sender, EventArgs e)
        {
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.LogMethodCall(null);

            // Events trigger before the confirm/next programmatically sets a new grade/sup dropdown,
            // but during their events HasChanges is not yet aware, thus manipulate and restore afterwards
            if (!mIndividualAuditRow.IsOnHold() && !mIndividualAuditRow.IsGRADE_KEYNull() && !HasChanges)
            {
                // The backup and override act on btnOKConfirm even when Next raised the event.
                mbOKConfirmForceSaveBackup = btnOKConfirm.ForceSave;
                btnOKConfirm.ForceSave = true;
                mDWC.SetHasChanges(true);

                if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("Forcing a save operation even though there are no changes because a grade was calculated.");
            }
        }

        /// <summary>
        /// Puts back the ForceSave value saved by PreAction and clears the backup, so a later click
        /// starts from the restored value.
        /// </summary>
        private void btnOKConfirm_PostAction(object sender, EventArgs e)
        {
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.LogMethodCall(null);

            // restore force save to before
            if (mbOKConfirmForceSaveBackup.HasValue)
            {
                // Restores only when PreAction took a backup; otherwise the flag is left as it is.
                btnOKConfirm.ForceSave = mbOKConfirmForceSaveBackup.Value;
                mbOKConfirmForceSaveBackup = null;
                if (mbIsDebugEnabled) mLoggerCreateEditAudit.Debug("The form's ForceSave indicator was restored to: " + btnOKConfirm.ForceSave.ToString());
            }
        }

        /// <summary>
        /// Opens or focuses the audit-view tab for the current context, using the parameters
        /// resolved in the constructor.
        /// </summary>
        private void btnViewAudit_OnAction(object sender, EventArgs e)
        {
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.LogMethodCall(null);

            // The action is built for CurrentContext, so the view opens for the same study.
            TabFocusOrCreate action = new TabFocusOrCreate(CurrentContext);
            // Parsed on each click from the string merged in the constructor.
            Dictionary<string, string> actionParams = ShellActionFactory.parseActionParameters(msViewAuditRISActionParams);

            action.Initialize(actionParams);
            action.DoAction();
        }

        /// <summary>
        /// Detaches the submit handlers from both buttons before disposing components and the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Mono disposes a closed MDI child twice (on close and again from its MDI client).
            if (IsDisposed)
            {
                // A second call returns here, so handlers and components are released once.
                return;
            }
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.LogMethodCall(null);

            // Both buttons had the same three handlers attached by the designer code, so each is
            // removed from each button.
            btnOKConfirm.PreValidate -= btnOKConfirm_PreValidate;
            btnOKConfirm.PreAction -= btnOKConfirm_PreAction;
            btnOKConfirm.PostAction -= btnOKConfirm_PostAction;

            btnOKConfirmNext.PreValidate -= btnOKConfirm_PreValidate;
            btnOKConfirmNext.PreAction -= btnOKConfirm_PreAction;
            btnOKConfirmNext.PostAction -= btnOKConfirm_PostAction;

            // Components are disposed only for an explicit Dispose call, not from a finaliser
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Base disposal runs last, after this form's own handlers and components are released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Ensures the communication helper table has at least one row; InvokeWSMethod later writes
        /// the workflow code into row 0.
        /// </summary>
        private void SetUpCAF2DWCommHelper(DataSetContainer dscData)
        {
            if (mbIsDebugEnabled) mLoggerCreateEditAudit.LogMethodCall(null);

            // An existing row is reused, so calling this twice never adds a second row.
            if (dscData.ppsDetail.QA_CAF2DW_COMMUNICATION_HELPER.Count == 0)
            {   // add a communication helper class
                if (mbIsDebugEnabled) mLoggerCreateEditAudit.DebugFormat("Adding a new row to the {0} table.", dscData.ppsDetail.QA_CAF2DW_COMMUNICATION_HELPER.TableName);
                PPSDetail.QA_CAF2DW_COMMUNICATION_HELPERRow rowNewCommHelper = dscData.ppsDetail.QA_CAF2DW_COMMUNICATION_HELPER.NewQA_CAF2DW_COMMUNICATION_HELPERRow();
                dscData.ppsDetail.QA_CAF2DW_COMMUNICATION_HELPER.AddQA_CAF2DW_COMMUNICATION_HELPERRow(rowNewCommHelper);
            }
        }
        #endregion Helpers & Event Handlers
    }
}
