/*
 * Lets the user protocol several studies of one patient at once, acting on the studies ticked in
 * the protocol list grid or on all of them. Study data arrives one study at a time. Once all of it
 * has arrived, OnAllDataRetrieve runs on the UI thread, sets mbAllDSCsRetrieved once, fills the
 * protocol grid and list columns, and enables the controls. Several handlers do nothing until that
 * flag is set. Each status button's PreAction writes its protocol status to every loaded study and
 * sets bDoSaveWhenNext, while OK only sets the flag. mlsSPSIDsChanged holds the studies whose
 * existing protocol may be replaced, and the change button and the reason dialog both add to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Protocols several studies of one patient together: the studies are listed in the protocol
    /// list grid (one row per study, loaded on background threads), a protocol picked in the
    /// protocol grid is assigned to all or to the selected studies, and the status buttons save
    /// all the studies with "ProtocolUpdated".
    /// </summary>
    public partial class ContextAwareProtocolTogether : ContextAwareForm
    {
        public static readonly string FactoryIdentifier = "ProtocolTogether";

        #region Constants

        // Keys of the dock panes.
        private const string PanelIdProtocolList = "ProtocolList";
        private const string PanelIdProtocolData = "ProtocolData";

        // Columns of the protocol list grid (SITE_VW_PROTOCOL_LIST) and of the protocol grid.
        private const string CheckedColumn = "SELECTED";
        private const string ActiveStudyColumn = "ACTIVE_STUDY";
        private const string LinkedColumn = "PROTOCOL_LINK";
        private const string LoadStatusColumn = "LOAD_STATUS";
        private const string ProtocolHoldColumn = "HOLD";
        private const string ProtocolColumn = "PROTOCOL";
        private const string ProtocolStatusColumn = "PROTOCOL_STATUS";
        /// <summary>
        /// NextProtocolID reads this column only when the list table has it, while PROTOCOL_ID is
        /// read from every row without such a check.
        /// </summary>
        private const string NextProtocolIdColumn = "NEXT_PROTOCOL_ID";

        // Name and text of the patient history menu item that adds a study.
        private const string AddToProtocolList = "Add to Protocol List";

        private const string ReasonForChangeIsRemove = "Protocol information removed from the study";

        #endregion

        #region Fields

        /// <summary>
        /// SPS_ID is read by several methods here with an unboxing cast to decimal, so its values
        /// must be decimals.
        /// </summary>
        private readonly string[] mMandatoryColumnsProtocolList = new string[] { "SPS_ID", "PROTOCOL_ID", "IS_ON_HOLD", ProtocolColumn, ProtocolStatusColumn };

        /// <summary>The data of every study, by SPS ID; filled by getData and the loader threads.</summary>
        private Dictionary<decimal, DataSetContainer> dictDataSetContainer = new Dictionary<decimal, DataSetContainer>();
        /// <summary>
        /// Readonly, so every thread that locks on it locks the same object.
        /// </summary>
        private readonly object lockObj = new object();
        /// <summary>
        /// Set only by OnAllDataRetrieve, on the UI thread. btnNotRequired_Click,
        /// checkBox1_CheckedChanged and ugProtocolList_BeforeCellActivate check it so that nothing
        /// acts on studies before their data has arrived. Nothing in this part clears it.
        /// </summary>
        private bool mbAllDSCsRetrieved = false;

        /// <summary>Raised (sender: the RISContext) when the data of one study has arrived.</summary>
        private event EventHandler OnDSCRetrieve;

        /// <summary>Raised once the data of every study has arrived.</summary>
        private event EventHandler OnAllDataRetrieve;

        /// <summary>
        /// Set by the PreAction of each status button and of OK, unless the action was already
        /// aborted.
        /// </summary>
        private bool bDoSaveWhenNext = false;
        private bool mAbortSave = false;
        private ProtocolHoldAnswer mProtHoldMboxResult = ProtocolHoldAnswer.None;
        /// <summary>
        /// Any value of zero or below counts as no organisation picked, and OnAllDataRetrieve then
        /// replaces it with the default.
        /// </summary>
        private decimal mSelectedProtocolingOrgStructure = -1;
        private decimal mActiveRowSPSID = -1;
        /// <summary>
        /// Stays -1 until the constructor reads the last GUI action from NavItemLauncher.
        /// </summary>
        private decimal mInitialRISActionCalled = -1;
        /// <summary>
        /// Starts at 0, so the first NextProtocolID is at least 1, and each later call returns a
        /// higher value.
        /// </summary>
        private decimal mLastProtocolID = 0;

        /// <summary>Studies whose existing protocol the user has chosen to change.</summary>
        private List<decimal> mlsSPSIDsChanged = new List<decimal>();

        private SiteTableDetails mSiteProtocolDataTableDetail;

        /// <summary>Last VERSION handed out per column, so that new protocol rows get distinct versions.</summary>
        private readonly Dictionary<DataColumn, decimal> mInternalAutoKeyAssigner = new Dictionary<DataColumn, decimal>();

        private Color mPreviousRowColor = Color.Empty;
        private readonly Color mSelectedRowColor = Color.LightSteelBlue;
        /// <summary>
        /// Stays null until BeforeGetData calls SetCurrentRowImage, which happens only while it is
        /// still null.
        /// </summary>
        private Bitmap mCurrRowImage = null;
        private Bitmap mLinkImage = null;

        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager toolTipMgr;
        private UltraToolTipR2 toolTips;

        #endregion

        #region Controls

        /// <summary>
        /// These controls are created by InitializeComponent, and the constructor uses them right
        /// after that call.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lblProtocolOrg;
        private global::Velneto.LandeTor.r2Common.Controls.ProtocolingOrgStructurePicker.ProtocolingOrgStructurePickerButton protocolingOrgStructurePickerButton1;
        private System.Windows.Forms.CheckBox chkShowOnlyFavorites;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugProtocols;
        private System.Windows.Forms.ContextMenuStrip cmsProtocolsGridContextMenu;
        private System.Windows.Forms.ToolStripMenuItem showFavoritesByDefaultToolStripMenuItem;
        private System.Windows.Forms.Panel panel3;
        private Infragistics.Win.Misc.UltraButton btnAssignAll;
        private Infragistics.Win.Misc.UltraButton btnAssignSelected;
        private Infragistics.Win.Misc.UltraButton btnNotRequired;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer contextAwareDWContainer2;
        private Infragistics.Win.Misc.UltraButton btnChangeExistingProtocol;
        private System.Windows.Forms.Panel panel2;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugProtocolList;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea4;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow4;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea5;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow5;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.OK ok1;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnCompleteNext;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnComplete;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnNeedsVerificationNext;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnNeedsVerification;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnRequestChangeNext;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnRequestChange;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnReviewedNext;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnReviewed;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnNext;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnPrevious;
        private global::Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer contextAwareDWContainer1;
        private System.Windows.Forms.Panel panel5;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the controls first, and outside the designer attaches the button helpers and
        /// event handlers; no study data is loaded here.
        /// </summary>
        public ContextAwareProtocolTogether()
        {
            InitializeComponent();

            // The designer also runs this constructor; returning here keeps it from reaching
            // NavItemLauncher, UserPreferenceContainer and the resources.
            if (DesignTime.Check)
            {
                return;
            }

            NavBarTag = "ProtocolTogether";

            // Passing the form's components container puts the tool tip manager among the
            // components the form disposes.
            toolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(components);
            toolTips = new UltraToolTipR2(toolTipMgr);

            // The studies with the protocol data, and the protocol data entry under the
            // protocol grid.
            contextAwareDWContainer1.DataWindowName = "ProtocolTogether";
            contextAwareDWContainer2.DataWindowName = "ProtocolData";

            // The GUI action that opened the form, so that studies added from patient history
            // must allow the same action.
            mInitialRISActionCalled = NavItemLauncher.Instance.LastRISActionCalled;

            mLinkImage = Properties.Resources.protocol_link;
            showFavoritesByDefaultToolStripMenuItem.Text = GUIIntercept.ApplyTranslation("Show only favorites by default");
            // The menu item and the check box both start from the same saved preference. Later the
            // menu item changes only the saved preference, and the check box changes only the
            // current filter.
            showFavoritesByDefaultToolStripMenuItem.Checked = UserPreferenceContainer.getInstance().ShowFavoriteProtocolsByDefault;
            chkShowOnlyFavorites.Checked = UserPreferenceContainer.getInstance().ShowFavoriteProtocolsByDefault;

            // The helpers are created only for what they attach to the buttons; no reference to
            // them is kept.
            new RowLockHelper(ok1);
            new RowLockHelper(btnComplete);
            new RowLockHelper(btnNeedsVerification);
            new RowLockHelper(btnRequestChange);
            new RowLockHelper(btnReviewed);
            // Only the four status buttons without Next get CloseOnAction; the Next variants get a
            // NextHelper instead.
            new CloseOnAction(btnComplete);
            new CloseOnAction(btnNeedsVerification);
            new CloseOnAction(btnRequestChange);
            new CloseOnAction(btnReviewed);

            // The status Next buttons pass false, true as the first two flags, while btnNext and
            // btnPrevious pass true, false; the last three flags are the same for all six.
            new NextHelper(btnCompleteNext, false, true, true, false, false);
            new NextHelper(btnNeedsVerificationNext, false, true, true, false, false);
            new NextHelper(btnRequestChangeNext, false, true, true, false, false);
            new NextHelper(btnReviewedNext, false, true, true, false, false);
            new NextHelper(btnNext, true, false, true, false, false);
            new PreviousHelper(btnPrevious, true, false, true, false, false);

            // Each status button writes its protocol status to every study before the save;
            // OK saves the studies as they are.
            btnComplete.PreAction += new EventHandler(btnProtocolDone_PreAction);
            btnCompleteNext.PreAction += new EventHandler(btnProtocolDone_PreAction);
            btnReviewed.PreAction += new EventHandler(btnProtocolDone_PreAction);
            btnReviewedNext.PreAction += new EventHandler(btnProtocolDone_PreAction);
            // Needs Verification and Request Change write a status key taken from
            // GUIConfiguration, while Complete and Reviewed share a handler that clears the key.
            btnNeedsVerification.PreAction += new EventHandler(btnNeedsVerification_PreAction);
            btnNeedsVerificationNext.PreAction += new EventHandler(btnNeedsVerification_PreAction);
            btnRequestChange.PreAction += new EventHandler(btnRequestChange_PreAction);
            btnRequestChangeNext.PreAction += new EventHandler(btnRequestChange_PreAction);
            ok1.PreAction += new EventHandler(ok1_PreAction);

            btnChangeExistingProtocol.Click += new EventHandler(btnChangeExistingProtocol_Click);
            ugProtocolList.DoubleClickRow += new DoubleClickRowEventHandler(ugProtocolList_DoubleClickRow);

            OnContextChanged += new ContextChanged(ContextAwareProtocolTogether_OnContextChanged);
            // Both events are private, so only this class raises them, from a loader thread or
            // from the UI thread.
            OnDSCRetrieve += new EventHandler(ContextAwareProtocolTogether_OnDSCRetrieve);
            OnAllDataRetrieve += new EventHandler(ContextAwareProtocolTogether_OnAllDataRetrieve);
            BeforeGetData += new EventHandler(ContextAwareProtocolTogether_BeforeGetData);

            // With no patient history control, the two patient history events are not subscribed.
            if (mPatientHistoryControl != null)
            {
                mPatientHistoryControl.PatientHistoryWorklistRetriveFinishedEvent += new PatientHistoryWorklistRetriveFinished(wPH_PatientHistoryWorklistRetriveFinishedEvent);
                mPatientHistoryControl.PatientHistoryWorklistRowClickedEvent += new PatientHistoryWorklistRowClicked(wPH_PatientHistoryWorklistRowClickedEvent);
            }
        }

        #endregion

        #region Data retrieval

        /// <summary>
        /// Runs before the data is fetched. It prepares the current-row image once and gives every
        /// context a PROTOCOL_REMOVED_STUDY flag.
        /// </summary>
        private void ContextAwareProtocolTogether_BeforeGetData(object sender, EventArgs e)
        {
            if (mCurrRowImage == null)
            {
                SetCurrentRowImage();
            }
            // The studies the screen opens with are on its list (none removed yet).
            foreach (RISContext context in CurrentContexts)
            {
                // Only a missing flag is set to false; a context that already has the flag, true
                // or false, keeps its value on later loads.
                if (context.getExtraInfo("PROTOCOL_REMOVED_STUDY") == null)
                {
                    context.setInfo("PROTOCOL_REMOVED_STUDY", false);
                }
            }
        }

        /// <summary>
        /// Every study has its data: the protocols of the organisation are shown, the grid
        /// columns filled and the buttons enabled. Raised on a loader thread or on the UI thread.
        /// </summary>
        private void ContextAwareProtocolTogether_OnAllDataRetrieve(object sender, EventArgs e)
        {
            // A loader thread can finish after the form has closed, and calling BeginInvoke on a
            // disposed control throws.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke queues this same handler on the UI thread with the same arguments
                // and returns at once, so the loader thread is not blocked; the queued call then
                // checks IsDisposed again.
                BeginInvoke(new EventHandler(ContextAwareProtocolTogether_OnAllDataRetrieve), new object[] { sender, e });
                return;
            }
            // Two loader threads may both see the last container arrive.
            if (mbAllDSCsRetrieved || CurrentContext == null || CurrentContext.DSC == null)
            {
                return;
            }
            // Set before the work below, so a second queued call stops at the check above.
            mbAllDSCsRetrieved = true;

            // An organisation already picked is kept; for example, the initial -1 leads to the
            // default organisation.
            if (mSelectedProtocolingOrgStructure <= 0)
            {
                mSelectedProtocolingOrgStructure = GetDefaultProtocolOrg();
            }
            UpdateProtocolsByStructure();

            RefreshProtocolColumn();
            RefreshProtocolStatusColumn();
            RefreshLinkFlags();
            EnableControlsAfterDSCsRetrieved();
            EnableDisableChangeExistingProtocolButton();
            // Comes last so that the read-only settings override whatever the enabling calls above
            // switched on.
            if (ReadOnly)
            {
                SetReadOnlyProtocolControls();
            }
        }

        /// <summary>
        /// The next protocol ID, shared by the studies that get one protocol together: above the
        /// next free ID that the protocol list gives and above every ID already on this screen.
        /// </summary>
        private decimal NextProtocolID
        {
            get
            {
                // Starts one above the last value returned, so consecutive calls always give
                // strictly increasing IDs, even when no row has changed.
                decimal next = mLastProtocolID + 1;
                DataTable list = ugProtocolList.DataSource as DataTable;
                if (list != null)
                {
                    foreach (DataRow row in list.Rows)
                    {
                        // Reading a deleted row's current values throws, so deleted rows are
                        // skipped.
                        if (row.RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        // NEXT_PROTOCOL_ID is already a free ID and is taken as it is, while
                        // PROTOCOL_ID is in use and so counts plus one. Example: last ID 4, a row
                        // with NEXT_PROTOCOL_ID 7 and PROTOCOL_ID 9 gives max(5, 7, 10) = 10.
                        if (list.Columns.Contains(NextProtocolIdColumn) && row[NextProtocolIdColumn] != DBNull.Value)
                        {
                            next = Math.Max(next, Convert.ToDecimal(row[NextProtocolIdColumn]));
                        }
                        if (row["PROTOCOL_ID"] != DBNull.Value)
                        {
                            next = Math.Max(next, Convert.ToDecimal(row["PROTOCOL_ID"]) + 1);
                        }
                    }
                }
                // The studies' own protocol rows count too; a CURRENT_PROTOCOL_DATA row with ID 12
                // raises the result to at least 13.
                foreach (ProtocolDetail.CURRENT_PROTOCOL_DATARow protRow in GetAllProtDataRowsWIthProtID())
                {
                    next = Math.Max(next, protRow.PROTOCOL_ID + 1);
                }
                // Remembered so the next call starts at least one higher.
                mLastProtocolID = next;
                return next;
            }
        }

        #endregion

        #region Controls state

        /// <summary>
        /// Only the Next variants of the status buttons get tool tips here; the plain buttons get
        /// none.
        /// </summary>
        private void GenerateToolTips()
        {
            btnCompleteNext.SetToolTip(toolTips, "Complete Next", "Complete the protocol and open the next study on the worklist");
            btnNeedsVerificationNext.SetToolTip(toolTips, "Needs Verification Next", "Mark the protocol as needing verification and open the next study on the worklist");
            btnRequestChangeNext.SetToolTip(toolTips, "Request Change Next", "Request a change of the protocol and open the next study on the worklist");
            btnReviewedNext.SetToolTip(toolTips, "Reviewed Next", "Mark the protocol as reviewed and open the next study on the worklist");
        }

        /// <summary>
        /// In read-only mode nothing that changes the protocols can be used.
        /// </summary>
        private void SetReadOnlyProtocolControls()
        {
            // btnNext, btnPrevious and Cancel are not disabled here, so moving between studies and
            // closing still work.
            btnAssignAll.Enabled = false;
            btnAssignSelected.Enabled = false;
            btnNotRequired.Enabled = false;
            btnChangeExistingProtocol.Enabled = false;
            protocolingOrgStructurePickerButton1.Enabled = false;

            ok1.Enabled = false;
            btnComplete.Enabled = false;
            btnCompleteNext.Enabled = false;
            btnNeedsVerification.Enabled = false;
            btnNeedsVerificationNext.Enabled = false;
            btnRequestChange.Enabled = false;
            btnRequestChangeNext.Enabled = false;
            btnReviewed.Enabled = false;
            btnReviewedNext.Enabled = false;
        }

        /// <summary>
        /// The buttons of the bottom row changed size: the row is made as wide as its buttons.
        /// </summary>
        private void cancel1_SizeChanged(object sender, EventArgs e)
        {
            // Adds the width and horizontal margins of each visible button. Example: two visible
            // 80-pixel buttons with 3-pixel margins on each side give 2 × 86 = 172, plus the
            // panel's padding.
            int width = 0;
            foreach (Control button in flowLayoutPanel1.Controls)
            {
                if (button.Visible)
                {
                    width += button.Width + button.Margin.Horizontal;
                }
            }
            // When no button is visible, the panel keeps its width rather than shrinking to its
            // padding.
            if (width > 0)
            {
                flowLayoutPanel1.Width = width + flowLayoutPanel1.Padding.Horizontal;
            }
        }

        #endregion

        #region Protocol data of the studies

        /// <summary>
        /// Finds the loaded context whose SPSID equals the row's SPS_ID and returns null when none
        /// matches; the unboxing cast needs SPS_ID to hold a decimal.
        /// </summary>
        private RISContext GetContextOfRow(UltraGridRow aRow)
        {
            decimal spsId = (decimal)aRow.Cells["SPS_ID"].Value;
            return CurrentContexts.Find(context => context.SPSID.Equals(spsId));
        }

        /// <summary>
        /// True only when row 0 of CURRENT_PROTOCOL_DATA exists, is not deleted and has a
        /// PROTOCOL_KEY. A null context, DSC or detail gives false instead of throwing, and the
        /// deleted check comes before the key read because a deleted row's values cannot be read.
        /// </summary>
        private static bool HasProtocol(RISContext aContext)
        {
            return aContext != null && aContext.DSC != null && aContext.DSC.protocolDetail != null
                   && aContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0
                   && aContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].RowState != DataRowState.Deleted
                   && !aContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].IsPROTOCOL_KEYNull();
        }

        /// <summary>
        /// Whether a reason must be given before a protocol is assigned to these studies: some of
        /// them already have a protocol and the site requires a reason for a change.
        /// </summary>
        private bool AreAnyStudiesNeedProtocolChangeReason(List<decimal> aSPSIDs)
        {
            // With the site setting off, no reason is needed, whatever the studies hold.
            if (!GUIConfiguration.getInstance().ReasonRequiredOnProtocolChange)
            {
                return false;
            }
            // Only studies in aSPSIDs that HasProtocol accepts count; an empty list gives false.
            return CurrentContexts.Any(context => aSPSIDs.Contains(context.SPSID) && HasProtocol(context));
        }

        /// <summary>
        /// Asks for the reason of the protocol change and writes it to those of the studies that
        /// already have a protocol, which from then on count as changed.
        /// </summary>
        private DialogResult ReasonForProtocolChangeOnSelectedStudies(List<UltraGridRow> aSelectedStudies, string aMessage)
        {
            string reason;
            DialogResult result = AskForReason(GUIIntercept.ApplyTranslation(aMessage), out reason);
            // Cancel is returned to the caller and leaves every study and mlsSPSIDsChanged
            // untouched.
            if (result != DialogResult.OK)
            {
                return result;
            }
            foreach (UltraGridRow row in aSelectedStudies)
            {
                RISContext context = GetContextOfRow(row);
                // A study without a protocol gets no reason and is not marked as changed.
                if (HasProtocol(context))
                {
                    context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].REASON_FOR_PROTOCOL_CHANGE = reason;
                    // The check keeps each SPS ID in the list only once.
                    if (!mlsSPSIDsChanged.Contains(context.SPSID))
                    {
                        mlsSPSIDsChanged.Add(context.SPSID);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a modal dialog in code. The result is OK only when the reason is not blank,
        /// because the OK button stays disabled until the trimmed text is non-empty.
        /// </summary>
        private DialogResult AskForReason(string aMessage, out string aReason)
        {
            aReason = string.Empty;
            // A form shown with ShowDialog is not disposed when it closes, so using disposes it
            // and its child controls afterwards.
            using (Form dialog = new Form())
            {
                dialog.Text = GUIIntercept.ApplyTranslation("Reason for Protocol Change");
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.ClientSize = new Size(400, 170);

                Label message = new Label();
                message.Text = aMessage;
                message.SetBounds(10, 10, 380, 40);
                TextBox reasonBox = new TextBox();
                reasonBox.Multiline = true;
                reasonBox.MaxLength = 4000;
                reasonBox.SetBounds(10, 55, 380, 70);
                Button ok = new Button();
                ok.Text = GUIIntercept.ApplyTranslation("OK");
                ok.SetBounds(234, 135, 75, 25);
                ok.DialogResult = DialogResult.OK;
                ok.Enabled = false;
                Button cancel = new Button();
                cancel.Text = GUIIntercept.ApplyTranslation("Cancel");
                cancel.SetBounds(315, 135, 75, 25);
                cancel.DialogResult = DialogResult.Cancel;
                // Whitespace alone keeps OK disabled; for example, three spaces trim to length 0.
                reasonBox.TextChanged += delegate { ok.Enabled = reasonBox.Text.Trim().Length > 0; };

                dialog.Controls.AddRange(new Control[] { message, reasonBox, ok, cancel });
                dialog.AcceptButton = ok;
                // Escape closes the dialog with Cancel, which leaves aReason empty.
                dialog.CancelButton = cancel;

                // Passing this form as owner lets CenterParent centre the dialog over it.
                DialogResult result = dialog.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // The reason is stored trimmed; on any result other than OK, aReason stays
                    // empty.
                    aReason = reasonBox.Text.Trim();
                }
                return result;
            }
        }

        /// <summary>Whether the existing protocol of any of these studies is being changed.</summary>
        private bool AreAnyStudiesChanged(List<decimal> aSPSIDs)
        {
            // Reads only mlsSPSIDsChanged, so an empty list of IDs gives false.
            return aSPSIDs.Any(spsId => mlsSPSIDsChanged.Contains(spsId));
        }

        /// <summary>Whether every one of these studies has been protocoled before.</summary>
        private bool AreStudiesWithProtocolHistory(List<decimal> aSPSIDs)
        {
            // An empty list gives false rather than the vacuous true that the loop below would
            // give.
            if (aSPSIDs.Count == 0)
            {
                return false;
            }
            foreach (decimal spsId in aSPSIDs)
            {
                RISContext context = CurrentContexts.Find(c => c.SPSID.Equals(spsId));
                // Any single study with no context, no data or no history rows makes the whole
                // answer false.
                if (context == null || context.DSC == null || context.DSC.protocolDetail == null
                    || context.DSC.protocolDetail.HISTORY_PROTOCOL_DATA.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Row 0 of the study's current protocol data takes the new protocol; a row deleted there
        /// is brought back so that the new protocol is written on it rather than beside it.
        /// </summary>
        private void ValidateCurrentProtocolRowsData(RISContext aContext)
        {
            // Only row 0 is checked. RejectChanges restores a deleted row's original values and
            // its Unchanged state, so the table keeps a single row 0 instead of a deleted row plus
            // a new one.
            ProtocolDetail.CURRENT_PROTOCOL_DATADataTable table = aContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA;
            if (table.Rows.Count > 0 && table.Rows[0].RowState == DataRowState.Deleted)
            {
                table.Rows[0].RejectChanges();
            }
        }

        /// <summary>The study no longer carries a protocol.</summary>
        private void RemoveProtocolKey(RISContext aContext)
        {
            // A study with a PPS (PPSKEY above 0 and a PPS row) has the key cleared on PPS row 0,
            // and otherwise on SPS row 0; with neither row, nothing changes.
            if (aContext.PPSKEY > 0 && aContext.DSC.ppsDetail.PPS.Count > 0)
            {
                aContext.DSC.ppsDetail.PPS[0].SetPROTOCOL_KEYNull();
            }
            else if (aContext.DSC.spsDetail.SPS.Count > 0)
            {
                aContext.DSC.spsDetail.SPS[0].SetPROTOCOL_KEYNull();
            }
        }

        /// <summary>Writes the protocol status to every study (none: the status is cleared).</summary>
        private void SetProtocolStatusOfStudies(decimal? aProtocolStatusKey)
        {
            // Studies whose data has not arrived are skipped.
            foreach (RISContext context in CurrentContexts)
            {
                if (context.DSC == null)
                {
                    continue;
                }
                SetProtocolStatus(context, aProtocolStatusKey);
            }
            // Both containers are marked as changed whether or not any study was written, and the
            // grid's status column is then redrawn from the data.
            contextAwareDWContainer1.SetHasChanges(true);
            contextAwareDWContainer2.SetHasChanges(true);
            RefreshProtocolStatusColumn();
        }

        /// <summary>
        /// Chooses the row the same way as RemoveProtocolKey. Example: PPSKEY 0 with one SPS row
        /// writes to SPS row 0; a null key clears the status only when one is set.
        /// </summary>
        private static void SetProtocolStatus(RISContext aContext, decimal? aProtocolStatusKey)
        {
            if (aContext.PPSKEY > 0 && aContext.DSC.ppsDetail.PPS.Count > 0)
            {
                if (aProtocolStatusKey.HasValue)
                {
                    aContext.DSC.ppsDetail.PPS[0].PROTOCOL_STATUS_KEY = aProtocolStatusKey.Value;
                }
                else if (!aContext.DSC.ppsDetail.PPS[0].IsPROTOCOL_STATUS_KEYNull())
                {
                    aContext.DSC.ppsDetail.PPS[0].SetPROTOCOL_STATUS_KEYNull();
                }
            }
            else if (aContext.DSC.spsDetail.SPS.Count > 0)
            {
                if (aProtocolStatusKey.HasValue)
                {
                    aContext.DSC.spsDetail.SPS[0].PROTOCOL_STATUS_KEY = aProtocolStatusKey.Value;
                }
                else if (!aContext.DSC.spsDetail.SPS[0].IsPROTOCOL_STATUS_KEYNull())
                {
                    aContext.DSC.spsDetail.SPS[0].SetPROTOCOL_STATUS_KEYNull();
                }
            }
        }

        #endregion

        #region Button handlers

        /// <summary>
        /// Studies linked by one protocol share its hold: when some of them are held and others
        /// are not, the user is asked before the studies are saved.
        /// </summary>
        private void CheckAnyLinkedStudiesOnHold(object sender, EventArgs e)
        {
            // With no band or no HOLD column there is nothing to compare, so the action goes on
            // unasked.
            if (ugProtocolList.DisplayLayout.Bands.Count == 0 || !ugProtocolList.DisplayLayout.Bands[0].Columns.Exists(ProtocolHoldColumn))
            {
                return;
            }
            List<decimal> held = new List<decimal>();
            // GetAllNonGroupByRows also reaches rows nested under group-by rows, so grouping the
            // list hides no study.
            foreach (UltraGridRow row in ugProtocolList.Rows.GetAllNonGroupByRows())
            {
                if (Convert.ToBoolean(row.Cells[ProtocolHoldColumn].Value))
                {
                    held.Add((decimal)row.Cells["SPS_ID"].Value);
                }
            }
            bool mixed = false;
            foreach (decimal spsId in held)
            {
                RISContext context = CurrentContexts.Find(c => c.SPSID.Equals(spsId));
                // Example: studies 1 and 2 share a protocol and only 1 is held. Study 2 is linked
                // to 1 but is not in held, so mixed becomes true.
                if (context != null && context.DSC != null && GetProtLinkedContexts(context).Any(linked => !held.Contains(linked.SPSID)))
                {
                    mixed = true;
                    break;
                }
            }
            // Yes lets the action go on. Any other answer aborts it, but only when the sender is
            // an ActionButton.
            if (mixed && MessageBoxCS.Show("Some of the studies linked by protocol are on hold and others are not. Do you want to continue?",
                                           "Protocol Hold", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                ActionButton button = sender as ActionButton;
                if (button != null)
                {
                    button.AbortAction();
                }
            }
        }

        /// <summary>
        /// A sender of any other type counts as not aborted.
        /// </summary>
        private static bool IsAborted(object sender)
        {
            ActionButton button = sender as ActionButton;
            return button != null && button.mAbortAction;
        }

        /// <summary>Complete and Reviewed: the protocol is done and loses any pending status.</summary>
        private void btnProtocolDone_PreAction(object sender, EventArgs e)
        {
            // An action already aborted writes no status and asks for no save.
            if (IsAborted(sender))
            {
                return;
            }
            // null clears PROTOCOL_STATUS_KEY on every loaded study, not only on the ticked ones.
            SetProtocolStatusOfStudies(null);
            bDoSaveWhenNext = true;
        }

        private void btnNeedsVerification_PreAction(object sender, EventArgs e)
        {
            if (IsAborted(sender))
            {
                return;
            }
            // The key comes from the site configuration and is written to every loaded study.
            SetProtocolStatusOfStudies(GUIConfiguration.getInstance().NeedsVerificationStatusKey);
            bDoSaveWhenNext = true;
        }

        /// <summary>A change is requested: the studies need a protocol again.</summary>
        private void btnRequestChange_PreAction(object sender, EventArgs e)
        {
            if (IsAborted(sender))
            {
                return;
            }
            SetProtocolStatusOfStudies(GUIConfiguration.getInstance().RequiredStatusKey);
            bDoSaveWhenNext = true;
        }

        private void ok1_PreAction(object sender, EventArgs e)
        {
            // OK writes no status; it only asks for the save.
            if (!IsAborted(sender))
            {
                bDoSaveWhenNext = true;
            }
        }

        /// <summary>
        /// The selected studies (all when none is selected) need no protocol.
        /// </summary>
        private void btnNotRequired_Click(object sender, EventArgs e)
        {
            // Before all studies have loaded, or in read-only mode, the click does nothing.
            if (!mbAllDSCsRetrieved || ReadOnly)
            {
                return;
            }
            List<UltraGridRow> rows = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList();
            List<UltraGridRow> selected = rows.FindAll(row => Convert.ToBoolean(row.Cells[CheckedColumn].Value));
            // With no study ticked, every listed study gets the status; for example, three listed
            // and none ticked means all three.
            if (selected.Count == 0)
            {
                selected = rows;
            }
            // Unlike the status buttons, this status goes only to the chosen studies, though both
            // containers are still marked as changed.
            decimal notRequired = GUIConfiguration.getInstance().NotRequiredStatusKey;
            foreach (UltraGridRow row in selected)
            {
                RISContext context = GetContextOfRow(row);
                if (context != null && context.DSC != null)
                {
                    SetProtocolStatus(context, notRequired);
                }
            }
            contextAwareDWContainer1.SetHasChanges(true);
            contextAwareDWContainer2.SetHasChanges(true);
            RefreshProtocolStatusColumn();
        }

        /// <summary>
        /// The existing protocols of the selected studies may now be changed: the protocol pane
        /// opens for them.
        /// </summary>
        private void btnChangeExistingProtocol_Click(object sender, EventArgs e)
        {
            // Only ticked studies count. With none ticked, nothing is added, but the pane and the
            // button states are still refreshed.
            List<decimal> selected = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>()
                .Where(row => Convert.ToBoolean(row.Cells[CheckedColumn].Value))
                .Select(row => (decimal)row.Cells["SPS_ID"].Value).ToList();
            foreach (decimal spsId in selected)
            {
                // The check keeps each SPS ID in the list only once.
                if (!mlsSPSIDsChanged.Contains(spsId))
                {
                    mlsSPSIDsChanged.Add(spsId);
                }
            }
            EnableDisableProtocolDataPane();
            EnableDisableChangeExistingProtocolButton();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Before all the data has arrived, toggling changes only the check box and the grid is
            // not filtered.
            if (mbAllDSCsRetrieved)
            {
                FilterProtocolGridByStudiesAndLocation();
            }
        }

        /// <summary>The user's choice of showing only favourite protocols when the screen opens.</summary>
        private void showFavoritesByDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the saved preference itself rather than the menu's check state and saves it
            // at once; the current filter check box is left alone.
            bool showFavorites = !UserPreferenceContainer.getInstance().ShowFavoriteProtocolsByDefault;
            UserPreferenceContainer.getInstance().ShowFavoriteProtocolsByDefault = showFavorites;
            UserPreferenceContainer.getInstance().saveUserPreferences();
            showFavoritesByDefaultToolStripMenuItem.Checked = showFavorites;
        }

        /// <summary>
        /// A click on a protocol picks it (only one protocol is picked at a time).
        /// </summary>
        private void ugProtocols_ClickCell(object sender, ClickCellEventArgs e)
        {
            // Clicks on the tick or favourite column are left to those cells, and nothing is
            // picked when the tick column is missing or not editable.
            if (e.Cell.Column.Key == CheckedColumn || e.Cell.Column.Key == ProtocolHelper.FavoriteColumn
                || !e.Cell.Band.Columns.Exists(CheckedColumn) || e.Cell.Band.Columns[CheckedColumn].CellActivation != Activation.AllowEdit)
            {
                return;
            }
            // Every top-level row is rewritten, true on the clicked row and false elsewhere, so at
            // most one protocol is ticked; Update commits each edit to the data source.
            foreach (UltraGridRow row in ugProtocols.Rows)
            {
                row.Cells[CheckedColumn].Value = row.Index == e.Cell.Row.Index;
                row.Update();
            }
            EnableOrDisableAssignButtons();
        }

        /// <summary>
        /// The studies can be selected or held only once all of them are loaded, and not held in
        /// read-only mode.
        /// </summary>
        private void ugProtocolList_BeforeCellActivate(object sender, CancelableCellEventArgs e)
        {
            if (e.Cell.Column.Key == CheckedColumn || e.Cell.Column.Key == ProtocolHoldColumn)
            {
                // Once all studies have loaded, ticking is allowed even in read-only mode, but the
                // hold cell is not.
                if (!mbAllDSCsRetrieved || (ReadOnly && e.Cell.Column.Key == ProtocolHoldColumn))
                {
                    e.Cancel = true;
                }
            }
        }

        #endregion
    }
}
