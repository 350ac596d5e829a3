/*
 * Lets a user assign application users to approval rules in two modes, holding every change in the
 * approval-rule dataset and writing it to the data store only on save. In rules mode the upper
 * grid lists active rules, and a dual-list picker below shows which users belong to the selected
 * rule. In users mode the upper grid lists users, and a combobox below shows the one rule each
 * user holds. Two dirty flags record edits still held by the lower controls, and the Keep methods
 * copy those edits into the association table before any selection change, mode switch, save,
 * cancel or close. A cached user table joined with rule names feeds both modes, and its rule-name
 * column is updated along with the associations so both views agree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ReportManagers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.Reporting;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.ApprovalRules
{
    /// <summary>
    /// Every path that moves away from the current selection must call the matching Keep method
    /// first, because those methods read the selection still on screen to learn which rule or user
    /// a pending edit belongs to.
    /// </summary>
    public class ApprovalRuleUserAssociation : RISForm
    {
        public static readonly string FactoryIdentifier = "ApprovalRuleUserAssociation";

        /// <summary>
        /// Holds the approval rules, their criteria and the rule-to-user association rows; edits
        /// from either mode are kept here and only sent to the data store by btnSave_Click.
        /// </summary>
        private ApprovalRule m_dsApprovalRule;
        private ApplicationUser m_dsAppUser;
        private UserGroup m_dsUserGroup;
        /// <summary>
        /// These lookup datasets start as empty instances in Load so that their DataSetName can be
        /// used to fetch the filled lookup tables when a rule summary is built.
        /// </summary>
        private SPSCodes m_dsSPS;
        private PatientClass m_dsPatientClass;
        private OrganizationStructure m_dsOrgStructure;
        private ModalityType m_dsModalityType;
        private OrderingOrganization m_dsOrderingOrg;
        private RuleSetEventContainers m_dsRulesets;

        /// <summary>
        /// Built on first use by JoinApplicationUserTable and shared by both modes; the Keep
        /// methods edit its APPROVAL_RULE column in place so the grids and picker show each user's
        /// current rule name before anything is saved.
        /// </summary>
        private DataTable m_dtJoinedAppUserTable = null;
        /// <summary>
        /// Set when the rules-mode picker reports a change and cleared by KeepRuleAssociationData
        /// and LoadLowerUsers; it guards a rule's user list, so it triggers
        /// KeepRuleAssociationData.
        /// </summary>
        private Boolean m_bUsersHasChanges = false;
        /// <summary>
        /// Set when the users-mode combobox picks a rule and cleared by KeepUserAssociationData, by
        /// LoadApprovalRulesComboBox and after code-driven combobox changes; it triggers
        /// KeepUserAssociationData.
        /// </summary>
        private Boolean m_bRulesHasChanges = false;
        /// <summary>
        /// Upper pane height captured at load; rules mode restores it and users mode adds 180 to
        /// it.
        /// </summary>
        private Int32 m_nMiddleSplitterDistance = 0;
        private Dictionary<String, List<String>> m_dctColumns = new Dictionary<String, List<String>>();

        public ApprovalRuleUserAssociation()
        {
            InitializeComponent();

            this.NavBarTag = "";
            this.mShowNavBar = false;
        }

        #region "Events"

        /// <summary>
        /// Runs once: it unsubscribes itself on the first layout pass and then registers the form
        /// with AuthorizationManager, so later layout passes do not register it again.
        /// </summary>
        private void ApprovalRuleUserAssociation_Layout(object sender, LayoutEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= ApprovalRuleUserAssociation_Layout;
                AuthorizationManager.Register(form);
            }
        }

        private void ApprovalRuleUserAssociation_Load(object sender, EventArgs e)
        {
            // Captured before any mode switch moves the splitter, so it holds the designer height
            // of the upper pane.
            m_nMiddleSplitterDistance = this.sptAll.SplitterDistance;

            // Each visible caption goes through the translation hook one by one, so a new control
            // with visible text needs its own line here.
            this.btnCancel.Text = GUIIntercept.ApplyTranslation(this.btnCancel.Text);
            this.lbRuleSummary.Text = GUIIntercept.ApplyTranslation(this.lbRuleSummary.Text);
            this.lblDescription.Text = GUIIntercept.ApplyTranslation(this.lblDescription.Text);
            this.lblRules.Text = GUIIntercept.ApplyTranslation(this.lblRules.Text);
            this.gbApprovalRules.Text = GUIIntercept.ApplyTranslation(this.gbApprovalRules.Text);
            this.gbUsersSelection.Text = GUIIntercept.ApplyTranslation(this.gbUsersSelection.Text);
            this.rbRules.Text = GUIIntercept.ApplyTranslation(this.rbRules.Text);
            this.rbUsers.Text = GUIIntercept.ApplyTranslation(this.rbUsers.Text);
            this.mpMultiPickerUsersLower.SourceGridCaption = GUIIntercept.ApplyTranslation(this.mpMultiPickerUsersLower.SourceGridCaption);
            this.mpMultiPickerUsersLower.TargetGridCaption = GUIIntercept.ApplyTranslation(this.mpMultiPickerUsersLower.TargetGridCaption);

            // These instances must exist before GetCriteriaValuesDescriptionConcat runs, because
            // that method reads their DataSetName to fetch the shared lookup tables.
            m_dsSPS = new SPSCodes();
            m_dsPatientClass = new PatientClass();
            m_dsOrgStructure = new OrganizationStructure();
            m_dsModalityType = new ModalityType();
            m_dsOrderingOrg = new OrderingOrganization();
            m_dsRulesets = new RuleSetEventContainers();
            m_dsApprovalRule = new ApprovalRule();
            m_dsAppUser = new ApplicationUser();
            m_dsUserGroup = new UserGroup();

            // The rule dataset is filled in place, while the user and group datasets are replaced
            // by the instance the store returns for that name. After this the mode handler is
            // called directly, because rbRules is checked in InitializeComponent before its
            // CheckedChanged handler is attached, so no event fired for it.
            RISDataStore.getInstance().loadLookupTable(m_dsApprovalRule);
            m_dsAppUser = (ApplicationUser)RISDataStore.getInstance().getLookupTable(m_dsAppUser.DataSetName);
            m_dsUserGroup = (UserGroup)RISDataStore.getInstance().getLookupTable(m_dsUserGroup.DataSetName);

            //default checked radiobutton on checkedchanged
            this.rbRadioButtons_CheckedChanged(rbRules, new EventArgs());
            Logger.Log(125870, "ApprovalRuleUserAssociation Loaded");

            // For right-to-left layouts the button panel is anchored to the left edge at a fixed
            // spot instead of being docked right.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                this.panelButtons.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
                this.panelButtons.Location = new Point(3, 0);
            }
            else
            {
                this.panelButtons.Dock = DockStyle.Right;
            }
        }

        /// <summary>
        /// Both radio buttons share this handler, so one mode switch runs it twice: once for the
        /// button losing its check and once for the one gaining it. Pending edits are flushed
        /// first, while the old mode's selection is still on screen. Each flag calls the Keep
        /// method for the mode that set it: m_bUsersHasChanges marks picker edits in rules mode,
        /// and m_bRulesHasChanges marks combobox edits in users mode.
        /// </summary>
        private void rbRadioButtons_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUsersHasChanges)
            {
                this.KeepRuleAssociationData();
            }

            if (m_bRulesHasChanges)
            {
                this.KeepUserAssociationData();
            }

            // Rules mode: rules grid on top, user picker below, combobox area collapsed.
            if (rbRules.Checked)
            {
                Logger.Log(125870, "ApprovalRuleUserAssociation - Rules mode selected");
                this.gbUsersSelection.Visible = true;
                this.gbApprovalRules.Visible = false;

                this.ugUsers.Visible = false;
                this.ugApprovalRules.Visible = true;
                this.spLower.Panel1Collapsed = false;
                this.spLower.Panel2Collapsed = true;

                // The grid is bound only on the first call; later calls only reselect a row.
                this.LoadApprovalRulesGrid();

                // The first rule is selected by code and its users are loaded directly. With no
                // rules, -1 is passed, the key used throughout for no rule, so the picker normally
                // shows no selected users.
                if (this.ugApprovalRules.Rows.Count > 0 && this.ugApprovalRules.Rows[0].Cells != null && this.ugApprovalRules.Rows[0].Cells.Exists("APPROVAL_RULE_KEY"))
                {
                    this.ugApprovalRules.Selected.Rows.Clear();
                    this.ugApprovalRules.Selected.Rows.Add(this.ugApprovalRules.Rows[0]);
                    this.ugApprovalRules.ActiveRow = this.ugApprovalRules.Rows[0];
                    this.LoadLowerUsers(Convert.ToDecimal(this.ugApprovalRules.ActiveRow.Cells["APPROVAL_RULE_KEY"].Value));
                }
                else
                {
                    this.LoadLowerUsers(-1);
                }

                // Restores the upper pane to the height captured at load.
                this.sptAll.SplitterDistance = m_nMiddleSplitterDistance;
            }
            else
            {
                // Users mode: users grid on top, rule combobox below, picker collapsed.
                Logger.Log(125870, "ApprovalRuleUserAssociation - Users mode selected");
                this.gbApprovalRules.Visible = true;
                this.gbUsersSelection.Visible = false;

                this.ugUsers.Visible = true;
                this.ugApprovalRules.Visible = false;
                this.spLower.Panel1Collapsed = true;
                this.spLower.Panel2Collapsed = false;

                // The combobox is rebuilt each time users mode is entered, so it reflects the
                // rules as they stand in the dataset.
                this.LoadUpperUsers();
                this.LoadApprovalRulesComboBox();

                // Selecting the first user gives KeepUserAssociationData a row to attach the next
                // combobox choice to.
                if (this.ugUsers.Rows.Count > 0)
                {
                    this.ugUsers.Selected.Rows.Clear();
                    this.ugUsers.Selected.Rows.Add(this.ugUsers.Rows[0]);
                    this.ugUsers.ActiveRow = this.ugUsers.Rows[0];
                }

                // SplitterDistance is the height of the upper panel in this horizontal splitter,
                // so users mode shows the upper area 180 pixels taller than rules mode.
                this.sptAll.SplitterDistance = m_nMiddleSplitterDistance + 180;
            }
        }

        /// <summary>
        /// Any non-null choice marks a pending edit, including choices made by code;
        /// LoadApprovalRulesComboBox and ugUsers_AfterSelectChange clear the flag after their own
        /// changes.
        /// </summary>
        private void cmbApprovalRules_SelectedIndexChanged(object sender, EventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - Rule value changed on combobox (users mode)");

            this.txtRuleCriteriaTypes.Text = string.Empty;
            this.txtRuleDescription.Text = string.Empty;

            if (this.cmbApprovalRules.SelectedValue != null)
            {
                m_bRulesHasChanges = true;
                ApprovalRule.APPROVAL_RULERow[] approvalRuleRows = null;

                // SelectedValue is the key as a Decimal once ValueMember is set. While the
                // combobox is being bound, before ValueMember is assigned, it is the DataRowView
                // item itself, so the key is read from the row view.
                if (this.cmbApprovalRules.SelectedValue is Decimal)
                {
                    // The lookup runs against the real rule table, not the combobox copy, so the
                    // blank choice with key -1 matches nothing and both text boxes stay empty.
                    approvalRuleRows = (ApprovalRule.APPROVAL_RULERow[])m_dsApprovalRule.APPROVAL_RULE.Select("APPROVAL_RULE_KEY = " + this.cmbApprovalRules.SelectedValue.ToString());
                }
                else if (this.cmbApprovalRules.SelectedValue is DataRowView)
                {
                    approvalRuleRows = (ApprovalRule.APPROVAL_RULERow[])m_dsApprovalRule.APPROVAL_RULE.Select("APPROVAL_RULE_KEY = " + ((DataRowView)this.cmbApprovalRules.SelectedValue)["APPROVAL_RULE_KEY"]);
                }

                if (approvalRuleRows != null && approvalRuleRows.Length > 0)
                {
                    Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Rule value changed on combobox to rule: {0} (users mode)", approvalRuleRows[0].NAME));
                    if (!approvalRuleRows[0].IsDESCRIPTIONNull())
                    {
                        this.txtRuleDescription.Text = approvalRuleRows[0].DESCRIPTION;
                    }

                    // Builds the criteria summary from the rule's child criterion rows.
                    this.txtRuleCriteriaTypes.Text = this.UpdateRuleSummary(approvalRuleRows[0].APPROVAL_RULE_KEY);
                }
            }
        }

        private void mpMultiPickerUsers_DataChanged(object sender, EventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - Users values changed on double grid (rules mode)");
            m_bUsersHasChanges = true;
        }

        /// <summary>
        /// Both Keep methods run first, so edits still held by the lower controls reach the dataset
        /// before HasChanges is checked. Saving needs AuthLevelEnum.Access for the same key that
        /// the Save and OK buttons carry as their AccessibleName.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - Save started");

            if (m_bRulesHasChanges)
            {
                this.KeepUserAssociationData();
            }

            if (m_bUsersHasChanges)
            {
                this.KeepRuleAssociationData();
            }

            if (m_dsApprovalRule.HasChanges())
            {
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.ApprovalRules.Association.Save") == AuthLevelEnum.Access)
                {
                    try
                    {
                        // AcceptChanges runs only after the store update returns, so a failed
                        // update leaves the dataset dirty and the closing prompt appears again.
                        RISDataStore.getInstance().updateLookupTable(m_dsApprovalRule);
                        m_dsApprovalRule.AcceptChanges();
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Saving ended successfully");
                    }
                    catch (Exception exception)
                    {
                        MessageBoxCS.ShowException(exception);
                        Logger.Log(125871, exception.ToString());
                    }
                }
                else
                {
                    Logger.Log(125870, "ApprovalRuleUserAssociation - User doesn't have permissions for edit");
                    MessageBoxCS.Show("You don't have permissions to perform this action", "Insufficient Permissions");
                }
            }
        }

        /// <summary>
        /// PerformClick runs the save handler first; Close then raises FormClosing, which prompts
        /// again if the save failed or was refused.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - OK button clicked");
            btnSave.PerformClick();
            this.Close();
        }

        /// <summary>
        /// Flushes pending edits the same way as Save, then asks what to do with them. Choosing No,
        /// or lacking save access, discards the dataset changes, so FormClosing finds nothing to
        /// ask about. Choosing Cancel returns without closing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - Cancel button clicked");

            if (m_bRulesHasChanges)
            {
                this.KeepUserAssociationData();
            }

            if (m_bUsersHasChanges)
            {
                this.KeepRuleAssociationData();
            }

            if (m_dsApprovalRule.HasChanges())
            {
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.ApprovalRules.Association.Save") == AuthLevelEnum.Access)
                {
                    Logger.Log(125870, "ApprovalRuleUserAssociation - Canceling.. form has changes");
                    DialogResult result = MessageBoxCS.Show("Do you want to save changes?", "Save changes", MessageBoxButtons.YesNoCancel);

                    if (result == DialogResult.Yes)
                    {
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Canceling.. form has changes - user selected TO SAVE changes");
                        // If the save succeeds the dataset is clean; otherwise the Close below
                        // triggers the FormClosing prompt again.
                        btnSave.PerformClick();
                    }
                    else if (result == DialogResult.No)
                    {
                        m_dsApprovalRule.RejectChanges();
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Canceling.. form has changes - user selected NOT TO SAVE changes");
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Canceling.. form has changes - user selected cancel the cancellation");
                        return;
                    }
                }
                else
                {
                    m_dsApprovalRule.RejectChanges();
                    Logger.Log(125870, "ApprovalRuleUserAssociation - Canceling.. User doesn't have permissions to edit");
                }
            }

            this.Close();
        }

        /// <summary>
        /// Shows the selected user's rule in the combobox. Only current rows are searched, so
        /// associations deleted earlier in this session are ignored, and the first remaining one
        /// wins.
        /// </summary>
        private void ugUsers_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (this.ugUsers.Selected.Rows.Count > 0 && this.ugUsers.Selected.Rows[0].Cells != null && this.ugUsers.Selected.Rows[0].Cells.Exists("PERSON_KEY"))
            {
                Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - After Selected user changed in the grid (users mode), person key: {0}", this.ugUsers.Selected.Rows[0].Cells["PERSON_KEY"].Value.ToString()));

                ApprovalRule.APRV_RULE_X_APP_USERRow[] associationsRowsArray = (ApprovalRule.APRV_RULE_X_APP_USERRow[])m_dsApprovalRule.APRV_RULE_X_APP_USER.Select("APP_USER_PERSON_KEY = " + this.ugUsers.Selected.Rows[0].Cells["PERSON_KEY"].Value.ToString(), "", DataViewRowState.CurrentRows);
                if (associationsRowsArray.Length < 1)
                {
                    // Index -1 empties the combobox; SelectedValue is then null, so the change
                    // handler does not set the dirty flag.
                    this.cmbApprovalRules.SelectedIndex = -1;
                    Logger.Log(125870, "ApprovalRuleUserAssociation - After Selected user changed in the grid (users mode) - no associated rule for user");
                }
                else
                {
                    // The combobox item is found by exact rule name; a name missing from the
                    // active-only list gives -1 and leaves the combobox empty. Setting the index
                    // raises the change handler, which sets the dirty flag, so the flag is cleared
                    // straight after.
                    this.cmbApprovalRules.SelectedIndex = this.cmbApprovalRules.FindStringExact(m_dsApprovalRule.APPROVAL_RULE.FindByAPPROVAL_RULE_KEY(associationsRowsArray[0].APPROVAL_RULE_KEY).NAME);
                    m_bRulesHasChanges = false;
                    Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - After Selected user changed in the grid (users mode) - associated to ruleKey: {0}", associationsRowsArray[0].APPROVAL_RULE_KEY));
                }
            }
        }

        /// <summary>
        /// Runs while the previous user is still selected, and that row is what
        /// KeepUserAssociationData reads to learn whose association the combobox choice belongs to.
        /// </summary>
        private void ugUsers_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - Before Selected user changed in the grid (users mode)");

            if (m_bRulesHasChanges)
            {
                this.KeepUserAssociationData();
            }
        }

        /// <summary>
        /// Runs while the previous rule is still selected, so the picker's contents are applied to
        /// that rule before the selection moves.
        /// </summary>
        private void ugApprovalRules_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - Before Selected rule changed in the grid (rules mode)");

            if (m_bUsersHasChanges)
            {
                this.KeepRuleAssociationData();
            }
        }

        /// <summary>
        /// Reloads the picker for the newly selected rule; LoadLowerUsers then clears
        /// m_bUsersHasChanges.
        /// </summary>
        private void ugApprovalRules_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (ugApprovalRules.Selected.Rows.Count > 0 && ugApprovalRules.Selected.Rows[0].Cells != null && ugApprovalRules.Selected.Rows[0].Cells.Exists("APPROVAL_RULE_KEY"))
            {
                Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - After Selected rule changed in the grid (rules mode), ruleKey: {0}", ugApprovalRules.Selected.Rows[0].Cells["APPROVAL_RULE_KEY"].Value.ToString()));
                this.LoadLowerUsers(Convert.ToDecimal(ugApprovalRules.Selected.Rows[0].Cells["APPROVAL_RULE_KEY"].Value));
            }
        }
        
        /// <summary>
        /// Every way of closing flushes pending edits and prompts here. Yes saves, and the form
        /// stays open while the dataset still has changes; No discards them; Cancel keeps the form
        /// open. Users without save access have their changes discarded without a prompt.
        /// </summary>
        private void ApprovalRuleUserAssociation_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Log(125870, "ApprovalRuleUserAssociation - Form closing");

            if (m_bRulesHasChanges)
            {
                this.KeepUserAssociationData();
            }

            if (m_bUsersHasChanges)
            {
                this.KeepRuleAssociationData();
            }

            if (m_dsApprovalRule.HasChanges())
            {
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.ApprovalRules.Association.Save") == AuthLevelEnum.Access)
                {
                    Logger.Log(125870, "ApprovalRuleUserAssociation - Closing.. form has changes");
                    var result = MessageBoxCS.Show("Do you want to save changes?", "Save changes", MessageBoxButtons.YesNoCancel);

                    if (result == DialogResult.Yes)
                    {
                        btnSave.PerformClick();
                        e.Cancel = m_dsApprovalRule.HasChanges();
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Closing.. form has changes - user selected TO SAVE changes");
                    }
                    else if (result == DialogResult.No)
                    {
                        m_dsApprovalRule.RejectChanges();
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Closing.. form has changes - user selected NOT TO SAVE changes");
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Closing.. form has changes - user selected to cancel the form closing");
                    }
                }
                else
                {
                    m_dsApprovalRule.RejectChanges();
                    Logger.Log(125870, "ApprovalRuleUserAssociation - Canceling.. User doesn't have permissions to edit");
                }
            }
        }

        /// <summary>
        /// Drops the dataset references once the form has closed.
        /// </summary>
        private void ApprovalRuleUserAssociation_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_dsApprovalRule = null;
            m_dsAppUser = null;
            m_dsModalityType = null;
            m_dsOrderingOrg = null;
            m_dsOrgStructure = null;
            m_dsPatientClass = null;
            m_dsRulesets = null;
            m_dsSPS = null;
            m_dsUserGroup = null;
        }

        #endregion

        #region "Private functions"

        /// <summary>
        /// Binds the user grid to the cached joined table only the first time, then sizes its
        /// columns to the visible rows and fits them to the grid width.
        /// </summary>
        private void LoadUpperUsers()
        {
            if (ugUsers.DataSource == null)
            {
                Logger.Log(125870, "ApprovalRuleUserAssociation - Loading users grid (users mode)");
                this.ugUsers.DataSource = this.JoinApplicationUserTable();
                UtilsLib.ModifyGridHeaders(ref ugUsers);

                ugUsers.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
                ugUsers.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            }
        }

        /// <summary>
        /// Refills the picker for one rule. The picker is set up with its five display columns only
        /// once; each call then passes the rows now linked to the rule as the selected set.
        /// </summary>
        private void LoadLowerUsers(Decimal decSelectedRuleKey)
        {
            // A throwaway DataSet wraps the cached table, and the table is removed again at the
            // end, because a DataTable can belong to only one DataSet and the next call adds the
            // same table to a new one.
            System.Data.DataSet masterDataset = new System.Data.DataSet();
            masterDataset.Tables.Add(this.JoinApplicationUserTable());

            if (this.mpMultiPickerUsersLower.SelectedItemsDS == null)
            {
                Logger.Log(125870, "ApprovalRuleUserAssociation - Loading users double grid (rules mode)");
                this.mpMultiPickerUsersLower.Initialize(masterDataset, "APPLICATION_USER", new string[] { "USERID", "FIRST_NAME", "LAST_NAME", "USER_GROUPS", "APPROVAL_RULE" }, null);
            }

            this.mpMultiPickerUsersLower.InitValues(masterDataset, "APPLICATION_USER", this.GetUsersForRule(decSelectedRuleKey), GUIIntercept.ApplyTranslation("Selected Users"), 0.00M);
            this.mpMultiPickerUsersLower.PerformAutoResizeColumns();
            this.mpMultiPickerUsersLower.PickerAutoFitStyle = AutoFitStyle.ResizeAllColumns;

            // The freshly loaded selection counts as having no edits.
            m_bUsersHasChanges = false;
            masterDataset.Tables.Remove("APPLICATION_USER");
            Logger.Log(125870, "ApprovalRuleUserAssociation - Ended Loading users double grid (rules mode)");
        }

        /// <summary>
        /// Binds the rules grid once to the table's DefaultView filtered to active rules; the
        /// filter lives on the shared DefaultView, so any other binding to that view sees it too.
        /// </summary>
        private void LoadApprovalRulesGrid()
        {
            if (ugApprovalRules.DataSource == null)
            {
                Logger.Log(125870, "ApprovalRuleUserAssociation - Loading users double grid (rules mode)");

                this.m_dsApprovalRule.APPROVAL_RULE.DefaultView.RowFilter = "ACTIVE = 'Y'";
                this.ugApprovalRules.DataSource = this.m_dsApprovalRule.APPROVAL_RULE.DefaultView;
                UtilsLib.ModifyGridHeaders(ref ugApprovalRules);

                ugApprovalRules.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
                ugApprovalRules.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            }
        }

        /// <summary>
        /// Works on a copy of the rule table so the blank choice (key -1, empty name) never enters
        /// m_dsApprovalRule and is never saved. The blank row is marked active so it passes the
        /// filter, and sorting by name puts its empty name first. Picking it means no rule and
        /// makes KeepUserAssociationData remove the user's association.
        /// </summary>
        private void LoadApprovalRulesComboBox()
        {
            ApprovalRule.APPROVAL_RULEDataTable approvalRulesCopy = (ApprovalRule.APPROVAL_RULEDataTable)(this.m_dsApprovalRule.APPROVAL_RULE.Copy());
            ApprovalRule.APPROVAL_RULERow emptyRow = approvalRulesCopy.NewAPPROVAL_RULERow();
            emptyRow.APPROVAL_RULE_KEY = -1;
            emptyRow.NAME = "";
            emptyRow.DESCRIPTION = "";
            emptyRow.ACTIVE = "Y";
            approvalRulesCopy.AddAPPROVAL_RULERow(emptyRow);
            approvalRulesCopy.DefaultView.Sort = "NAME ASC";
            approvalRulesCopy.DefaultView.RowFilter = "ACTIVE = 'Y'";

            // DataSource is set before ValueMember, so the change handler can fire in between with
            // a DataRowView as SelectedValue; the flag is reset below because binding is not a
            // user edit.
            this.cmbApprovalRules.DataSource = approvalRulesCopy.DefaultView;
            this.cmbApprovalRules.ValueMember = approvalRulesCopy.APPROVAL_RULE_KEYColumn.ColumnName;
            this.cmbApprovalRules.DisplayMember = approvalRulesCopy.NAMEColumn.ColumnName;
            m_bRulesHasChanges = false;

            Logger.Log(125870, "ApprovalRuleUserAssociation - Rules combobox loaded (users mode)"); 
        }

        /// <summary>
        /// Fetches users joined with their rule names from the service once and caches the table,
        /// with PERSON_KEY as its primary key.
        /// </summary>
        private DataTable JoinApplicationUserTable()
        {
            if (m_dtJoinedAppUserTable == null)
            {
                m_dtJoinedAppUserTable = ((ServiceWse)RISDataStore.getInstance()).GetApplicationUsersJoinedWithRules();

                m_dtJoinedAppUserTable.PrimaryKey = new DataColumn[] { m_dtJoinedAppUserTable.Columns["PERSON_KEY"] };
            }

            return m_dtJoinedAppUserTable;
        }

        /// <summary>
        /// Applies the users-mode combobox choice to the user selected in ugUsers, leaving that
        /// user with at most one association. With a rule chosen, the first existing row gets the
        /// new key and any extra rows are deleted, or a new active row is added. With the blank
        /// choice, every association of the user is deleted. Example: user 42 holding rows for
        /// rules 3 and 7, with rule 5 chosen, ends with one row keyed 5 and rule 5's name in the
        /// grid.
        /// </summary>
        private void KeepUserAssociationData()
        {
            // False means the key is read from the combobox, so the blank choice yields -1.
            Decimal decRuleKey = this.GetCurrentlySelectedRuleKey(false);

            Decimal decPersonKey = -1;
            Decimal decParserTmp = -1;
            // The person key stays -1, and nothing is changed, when no user row with a parsable
            // key is selected.
            if (this.ugUsers.Selected.Rows.Count > 0 && this.ugUsers.Selected.Rows[0].Cells != null && this.ugUsers.Selected.Rows[0].Cells.Exists("PERSON_KEY"))
            {
                if (Decimal.TryParse(this.ugUsers.Selected.Rows[0].Cells["PERSON_KEY"].Value.ToString(), out decParserTmp))
                {
                    decPersonKey = decParserTmp;
                }
            }

            if (decPersonKey != -1)
            {
                Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Keeping current data state to dataset (users mode), Person key: {0}", decPersonKey));
                ApprovalRule.APRV_RULE_X_APP_USERRow[] associationsRowsArray = (ApprovalRule.APRV_RULE_X_APP_USERRow[])m_dsApprovalRule.APRV_RULE_X_APP_USER.Select("APP_USER_PERSON_KEY = " + decPersonKey);
                
                // Uses the cached table directly; it is already built, because LoadUpperUsers runs
                // whenever users mode is shown.
                DataRow[] appUserRows = m_dtJoinedAppUserTable.Select("PERSON_KEY = " + decPersonKey);

                if (decRuleKey != -1)
                {
                    if (associationsRowsArray.Length > 0)
                    {
                        associationsRowsArray[0].APPROVAL_RULE_KEY = decRuleKey;
                        if (associationsRowsArray.Length > 1)
                        {
                            // in case person had more than 1 association, old or mistakes
                            for (Int32 u = associationsRowsArray.Length - 1; u > 0; u--)
                            {
                                // Counting down to index 1 keeps row 0, which already carries the
                                // new key.
                                associationsRowsArray[u].Delete();
                            }
                        }
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Keeping current data state to dataset (users mode), exiting association updated");
                    }
                    else
                    {
                        ApprovalRule.APRV_RULE_X_APP_USERRow newRow = m_dsApprovalRule.APRV_RULE_X_APP_USER.NewAPRV_RULE_X_APP_USERRow();
                        newRow.APP_USER_PERSON_KEY = decPersonKey;
                        newRow.APPROVAL_RULE_KEY = decRuleKey;
                        newRow.ACTIVE = "Y";

                        m_dsApprovalRule.APRV_RULE_X_APP_USER.AddAPRV_RULE_X_APP_USERRow(newRow);
                        Logger.Log(125870, "ApprovalRuleUserAssociation - Keeping current data state to dataset (users mode), new association added");
                    }

                    if (appUserRows.Length > 0)
                    {
                        // The rule name is looked up by key in the rule table, so the user grid
                        // shows the new rule before saving.
                        appUserRows[0]["APPROVAL_RULE"] = m_dsApprovalRule.APPROVAL_RULE.FindByAPPROVAL_RULE_KEY(decRuleKey).NAME;
                    }
                }
                else
                {
                    if (associationsRowsArray.Length > 0)
                    {
                        // in case person had more than 1 association, old or mistakes
                        for (Int32 u = associationsRowsArray.Length - 1; u >= 0; u--)
                        {
                            associationsRowsArray[u].Delete();
                        }

                        if (appUserRows.Length > 0)
                        {
                            appUserRows[0]["APPROVAL_RULE"] = string.Empty;
                        }

                        Logger.Log(125870, "ApprovalRuleUserAssociation - Keeping current data state to dataset (users mode), association removed");
                    }
                }

                // The flag is cleared only when a user row was selected; without one the pending
                // choice stays flagged.
                m_bRulesHasChanges = false;
            }
        }

        /// <summary>
        /// Applies the rules-mode picker contents to the rule selected in ugApprovalRules, in two
        /// passes. Each user in the picker's selected set is moved to this rule: an existing
        /// association, whatever rule it points to, is re-keyed and extra rows are deleted,
        /// otherwise a new row is added. Then each current association to this rule whose user is
        /// no longer in the set is deleted. Example: rule 5 holds users 10 and 11 and the picker
        /// now holds 11 and 12; 11 keeps key 5, 12 is added or moved from its old rule, and 10's
        /// row is deleted and its rule name cleared.
        /// </summary>
        private void KeepRuleAssociationData()
        {
            Decimal decRuleKey = this.GetCurrentlySelectedRuleKey(true);
            System.Data.DataSet selectedUsersDS = null;

            if (this.mpMultiPickerUsersLower.SelectedItemsDS != null)
            {
                selectedUsersDS = this.mpMultiPickerUsersLower.SelectedItemsDS;
            }

            // Nothing happens, and the flag stays set, when no rule is selected or the picker has
            // not been set up.
            if (decRuleKey != -1 && selectedUsersDS != null)
            {
                Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Keeping current data state to dataset (rules mode), rule key: {0}", decRuleKey));
                foreach (DataRow userRow in selectedUsersDS.Tables["APPLICATION_USER"].Rows)
                {
                    // If it's new
                    ApprovalRule.APRV_RULE_X_APP_USERRow[] aptUserRows = (ApprovalRule.APRV_RULE_X_APP_USERRow[])m_dsApprovalRule.APRV_RULE_X_APP_USER.Select(
                        string.Format("{0} = {1}", m_dsApprovalRule.APRV_RULE_X_APP_USER.APP_USER_PERSON_KEYColumn.ColumnName, userRow["PERSON_KEY"].ToString()));

                    if (aptUserRows.Length == 0)
                    {
                        ApprovalRule.APRV_RULE_X_APP_USERRow newRow = m_dsApprovalRule.APRV_RULE_X_APP_USER.NewAPRV_RULE_X_APP_USERRow();
                        newRow.APP_USER_PERSON_KEY = Convert.ToDecimal(userRow["PERSON_KEY"]);
                        newRow.APPROVAL_RULE_KEY = decRuleKey;
                        newRow.ACTIVE = "Y";

                        m_dsApprovalRule.APRV_RULE_X_APP_USER.AddAPRV_RULE_X_APP_USERRow(newRow);
                        Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Keeping current data state to dataset (rules mode), new user association added to rule, person key: {0}", newRow.APP_USER_PERSON_KEY));
                    }
                    else if (aptUserRows.Length >= 1)
                    {
                        // in case user may have more than 1 association, old or mistakes
                        aptUserRows[0].APPROVAL_RULE_KEY = decRuleKey;
                        // Extra rows for the same user are deleted from the end, keeping row 0
                        // with the new key.
                        if (aptUserRows.Length > 1)
                        {
                            for (Int32 u = aptUserRows.Length - 1; u > 0; u--)
                            {
                                aptUserRows[u].Delete();
                            }
                        }

                        Logger.Log(125870, "ApprovalRuleUserAssociation - Keeping current data state to dataset (rules mode), existing association updated");
                    }

                    // If the user was already assigned to the selected table (nothing changes), but the user table has to be refreshed, if not rest of the rules are not loaded
                    DataRow[] appUserTableRows = this.m_dtJoinedAppUserTable.Select("PERSON_KEY = " + userRow["PERSON_KEY"].ToString());
                    if (appUserTableRows.Length > 0)
                    {
                        // The name is written even when the association was already on this rule,
                        // so users moved here from another rule lose that rule's name in the
                        // cached table.
                        appUserTableRows[0]["APPROVAL_RULE"] = m_dsApprovalRule.APPROVAL_RULE.FindByAPPROVAL_RULE_KEY(decRuleKey).NAME;
                    }
                }

                // If it was deleted
                foreach (ApprovalRule.APRV_RULE_X_APP_USERRow associationRow in (ApprovalRule.APRV_RULE_X_APP_USERRow[])m_dsApprovalRule.APRV_RULE_X_APP_USER.Select("APPROVAL_RULE_KEY = " + decRuleKey.ToString(), "", DataViewRowState.CurrentRows))
                {
                    // This pass runs after the first one, so rows just added or re-keyed for
                    // selected users are found in the set and kept; CurrentRows skips rows already
                    // deleted.
                    DataRow[] userRows = selectedUsersDS.Tables["APPLICATION_USER"].Select("PERSON_KEY = " + associationRow.APP_USER_PERSON_KEY, "", DataViewRowState.CurrentRows);
                    if (userRows.Length == 0)
                    {
                        DataRow[] appUserRows = m_dtJoinedAppUserTable.Select("PERSON_KEY = " + associationRow.APP_USER_PERSON_KEY);
                        if (appUserRows.Length > 0)
                        {
                            appUserRows[0]["APPROVAL_RULE"] = string.Empty;
                        }

                        Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Keeping current data state to dataset (rules mode), association removed from person key: {0}", associationRow.APP_USER_PERSON_KEY));
                        associationRow.Delete();
                    }
                }

                // Cleared only after both passes ran for a real rule.
                m_bUsersHasChanges = false;
            }
        }

        /// <summary>
        /// Returns the selected rule key, or -1 when nothing usable is selected. True reads the
        /// rules grid; false reads the combobox, where a Decimal value parses directly and a
        /// DataRowView seen during binding supplies its APPROVAL_RULE_KEY column. The combobox's
        /// blank choice also yields -1.
        /// </summary>
        private Decimal GetCurrentlySelectedRuleKey(Boolean bRuleMode)
        {
            Decimal decRuleKey = -1;

            if (bRuleMode)
            {
                if (this.ugApprovalRules.Selected.Rows.Count > 0 && this.ugApprovalRules.Selected.Rows[0].Cells != null && this.ugApprovalRules.Selected.Rows[0].Cells.Exists("APPROVAL_RULE_KEY"))
                {
                    decRuleKey = Convert.ToDecimal(this.ugApprovalRules.Selected.Rows[0].Cells["APPROVAL_RULE_KEY"].Value);
                }
            }
            else
            {
                if (this.cmbApprovalRules.SelectedValue != null)
                {
                    Decimal decKeyParseTmp = -1;
                    if (Decimal.TryParse(this.cmbApprovalRules.SelectedValue.ToString(), out decKeyParseTmp))
                    {
                        decRuleKey = decKeyParseTmp;
                    }
                    else if (this.cmbApprovalRules.SelectedValue is DataRowView)
                    {
                        decRuleKey = Convert.ToDecimal(((DataRowView)this.cmbApprovalRules.SelectedValue)["APPROVAL_RULE_KEY"]);
                    }
                }
            }

            Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Get Selected rule returning rule key: {0}", decRuleKey));
            return decRuleKey;
        }

        /// <summary>
        /// Finds the cached user rows linked to a rule by building an IN filter from the
        /// association rows; for example, keys 10 and 11 give PERSON_KEY in (10, 11). With no
        /// associations the result is an empty array, which the picker shows as no selected users.
        /// </summary>
        private DataRow[] GetUsersForRule(Decimal decApprovalRule)
        {
            Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Getting users for rule key: {0}", decApprovalRule));
            DataRow[] userRows = new DataRow[0];
            ApprovalRule.APRV_RULE_X_APP_USERRow[] associationRows = (ApprovalRule.APRV_RULE_X_APP_USERRow[])m_dsApprovalRule.APRV_RULE_X_APP_USER.Select(string.Format("APPROVAL_RULE_KEY = {0}", decApprovalRule));

            if (associationRows.Length > 0)
            {
                System.Text.StringBuilder personsKeySB = new System.Text.StringBuilder();
                foreach (ApprovalRule.APRV_RULE_X_APP_USERRow associationRow in associationRows)
                {
                    personsKeySB.Append(associationRow.APP_USER_PERSON_KEY.ToString());
                    personsKeySB.Append(", ");
                }

                // Removes the separator left after the last key.
                if (personsKeySB.ToString().EndsWith(", "))
                {
                    personsKeySB.Remove(personsKeySB.Length - 2, 2);
                }

                userRows = this.JoinApplicationUserTable().Select(string.Format("PERSON_KEY in ({0})", personsKeySB));
            }

            Logger.Log(125870, string.Format("ApprovalRuleUserAssociation - Get users for rule returning {0} users", userRows.Length));
            return userRows;
        }

        /// <summary>
        /// Builds the multi-line summary shown under the combobox: one 'TYPE = descriptions' line
        /// per criterion, joined by lines reading AND, and criteria whose values describe to
        /// nothing are skipped. Example: a Modality criterion and a Ruleset criterion give
        /// 'Modality = A, B', then 'AND', then 'Ruleset = C', each on its own line. The caller must
        /// pass a key that exists in the rule table.
        /// </summary>
        private String UpdateRuleSummary(Decimal decRuleKey)
        {
            System.Text.StringBuilder sbRuleCriteriaType = new System.Text.StringBuilder();
            ApprovalRule.APPROVAL_RULE_CRITERIARow[] criteriaRows = m_dsApprovalRule.APPROVAL_RULE.FindByAPPROVAL_RULE_KEY(decRuleKey).GetAPPROVAL_RULE_CRITERIARows();

            String strCriteriaValueDescriptionRow = string.Empty;
            foreach (ApprovalRule.APPROVAL_RULE_CRITERIARow row in criteriaRows)
            {
                strCriteriaValueDescriptionRow = this.GetCriteriaValuesDescriptionConcat(row.CRITERIA_TYPE, row.CRITERIA_VALUE);
                if (strCriteriaValueDescriptionRow.Trim() != string.Empty)
                {
                    sbRuleCriteriaType.Append(row.CRITERIA_TYPE);
                    sbRuleCriteriaType.Append(" = ");
                    sbRuleCriteriaType.AppendLine(strCriteriaValueDescriptionRow);
                    sbRuleCriteriaType.AppendLine("AND");
                }
            }
            // AppendLine writes \r\n here, so the trailing 'AND' plus its line break is five
            // characters; the line break after the last description stays.
            if (sbRuleCriteriaType.ToString().EndsWith("AND\r\n"))
            {
                sbRuleCriteriaType.Remove(sbRuleCriteriaType.Length - 5, 5);
            }

            return sbRuleCriteriaType.ToString();
        }

        /// <summary>
        /// Turns a comma-separated list of keys into a comma-separated list of display names, using
        /// the lookup table that matches the criterion type. The key list goes straight inside an
        /// IN filter. An unknown type or an empty list gives an empty string, and keys with no
        /// lookup row are left out. Each call fetches the lookup table from the store again by
        /// DataSetName.
        /// </summary>
        private String GetCriteriaValuesDescriptionConcat(String strCriteriaType, String strCriteriaValueKeysConcat)
        {
            System.Text.StringBuilder sbResult = new System.Text.StringBuilder();

            if (strCriteriaValueKeysConcat.Trim() != string.Empty)
            {
                if (strCriteriaType == ApprovalRuleCriteria.BodyPart.ToString())
                {
                    this.m_dsSPS = (SPSCodes)RISDataStore.getInstance().getLookupTable(m_dsSPS.DataSetName);
                    SPSCodes.SPS_CODERow[] spsCodeRows = (SPSCodes.SPS_CODERow[])m_dsSPS.SPS_CODE.Select(string.Format("SPS_CODE_KEY in ({0})", strCriteriaValueKeysConcat));
                    foreach (SPSCodes.SPS_CODERow row in spsCodeRows)
                    {
                        sbResult.Append(row.DESCRIPTION);
                        sbResult.Append(", ");
                    }
                }
                else if (strCriteriaType == ApprovalRuleCriteria.PatientClass.ToString())
                {
                    this.m_dsPatientClass = (PatientClass)RISDataStore.getInstance().getLookupTable(m_dsPatientClass.DataSetName);
                    PatientClass.PATIENT_CLASSRow[] patientClassRows = (PatientClass.PATIENT_CLASSRow[])m_dsPatientClass.PATIENT_CLASS.Select(string.Format("PATIENT_CLASS_KEY in ({0})", strCriteriaValueKeysConcat));
                    foreach (PatientClass.PATIENT_CLASSRow row in patientClassRows)
                    {
                        sbResult.Append(row.DESCRIPTION);
                        sbResult.Append(", ");
                    }
                }
                else if (strCriteriaType == ApprovalRuleCriteria.Organization.ToString())
                {
                    this.m_dsOrgStructure = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(m_dsOrgStructure.DataSetName);
                    OrganizationStructure.ORG_STRUCTURERow[] orgStructureRows = (OrganizationStructure.ORG_STRUCTURERow[])m_dsOrgStructure.ORG_STRUCTURE.Select(string.Format("ORG_STRUCTURE_KEY in ({0})", strCriteriaValueKeysConcat));
                    foreach (OrganizationStructure.ORG_STRUCTURERow row in orgStructureRows)
                    {
                        sbResult.Append(row.DESCRIPTION);
                        sbResult.Append(", ");
                    }
                }
                else if (strCriteriaType == ApprovalRuleCriteria.Modality.ToString())
                {
                    this.m_dsModalityType = (ModalityType)RISDataStore.getInstance().getLookupTable(m_dsModalityType.DataSetName);
                    ModalityType.MODALITY_TYPERow[] modalityTypeRows = (ModalityType.MODALITY_TYPERow[])m_dsModalityType.MODALITY_TYPE.Select(string.Format("MODALITY_TYPE_KEY in ({0})", strCriteriaValueKeysConcat));
                    foreach (ModalityType.MODALITY_TYPERow row in modalityTypeRows)
                    {
                        sbResult.Append(row.DESCRIPTION);
                        sbResult.Append(", ");
                    }
                }
                else if (strCriteriaType == ApprovalRuleCriteria.OrderingPhysician.ToString())
                {
                    this.m_dsOrderingOrg = (OrderingOrganization)RISDataStore.getInstance().getLookupTable(m_dsOrderingOrg.DataSetName);
                    OrderingOrganization.ORDERING_ORGANIZATIONRow[] orderingOrgRows = (OrderingOrganization.ORDERING_ORGANIZATIONRow[])m_dsOrderingOrg.ORDERING_ORGANIZATION.Select(string.Format("ORDERING_ORGANIZATION_KEY in ({0})", strCriteriaValueKeysConcat));
                    foreach (OrderingOrganization.ORDERING_ORGANIZATIONRow row in orderingOrgRows)
                    {
                        // Ordering-physician criteria show the organization NAME rather than a
                        // DESCRIPTION column.
                        sbResult.Append(row.NAME);
                        sbResult.Append(", ");
                    }
                }
                else if (strCriteriaType == ApprovalRuleCriteria.Ruleset.ToString())
                {
                    this.m_dsRulesets = (RuleSetEventContainers)RISDataStore.getInstance().getLookupTable(m_dsRulesets.DataSetName);
                    RuleSetEventContainers.RULESET_DATARow[] rulesetDataRows = (RuleSetEventContainers.RULESET_DATARow[])m_dsRulesets.RULESET_DATA.Select(string.Format("RULESET_KEY in ({0})", strCriteriaValueKeysConcat));
                    foreach (RuleSetEventContainers.RULESET_DATARow row in rulesetDataRows)
                    {
                        // Ruleset criteria show RULESET_NAME.
                        sbResult.Append(row.RULESET_NAME);
                        sbResult.Append(", ");
                    }
                }

                // Removes the separator left after the last name.
                if (sbResult.ToString().EndsWith(", "))
                {
                    sbResult.Remove(sbResult.Length - 2, 2);
                }
            }

            return sbResult.ToString();
        }

        #endregion

        #region " Windows Form Designer generated code "

        /// <summary>
        /// Disposes the designer components when called from Dispose(), then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private GroupBox gbApprovalRules;
        private Label lbRuleSummary;
        private TextBox txtRuleCriteriaTypes;
        private Label lblDescription;
        private TextBox txtRuleDescription;
        private Label lblRules;
        private ComboBox cmbApprovalRules;
        private GroupBox gbUsersSelection;
        /// <summary>
        /// Dual-list picker used in rules mode, with available users on one side and the users
        /// assigned to the selected rule on the other.
        /// </summary>
        private DocumentManagerMultiSPSPicker mpMultiPickerUsersLower;
        private GroupBox gbUpper;
        private RadioButton rbUsers;
        private RadioButton rbRules;
        private Button btnSave;
        private Button btnCancel;
        /// <summary>
        /// The rules and users grids share the same upper panel; rbRadioButtons_CheckedChanged
        /// decides which one is visible.
        /// </summary>
        private UltraGrid ugApprovalRules;
        private UltraGrid ugUsers;
        private Button btnOK;
        private SplitContainer sptAll;
        private SplitContainer sptButtons;
        private SplitContainer sptUpper;
        /// <summary>
        /// Panel1 holds the user picker and Panel2 the rule combobox area; the mode switch
        /// collapses one of them.
        /// </summary>
        private SplitContainer spLower;
        private Panel panelButtons;

        /// <summary>
        /// Designer layout: sptButtons splits the form into content and a button strip, and sptAll
        /// splits the content into the upper grid area and the lower editing area. rbRules starts
        /// checked and gbApprovalRules starts hidden, matching rules mode. All event handlers are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApprovalRuleUserAssociation));
            this.sptButtons = new System.Windows.Forms.SplitContainer();
            this.sptAll = new System.Windows.Forms.SplitContainer();
            this.gbUpper = new System.Windows.Forms.GroupBox();
            this.sptUpper = new System.Windows.Forms.SplitContainer();
            this.rbUsers = new System.Windows.Forms.RadioButton();
            this.rbRules = new System.Windows.Forms.RadioButton();
            this.ugUsers = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ugApprovalRules = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.spLower = new System.Windows.Forms.SplitContainer();
            this.gbUsersSelection = new System.Windows.Forms.GroupBox();
            this.mpMultiPickerUsersLower = new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ReportManagers.DocumentManagerMultiSPSPicker();
            this.gbApprovalRules = new System.Windows.Forms.GroupBox();
            this.lbRuleSummary = new System.Windows.Forms.Label();
            this.txtRuleCriteriaTypes = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtRuleDescription = new System.Windows.Forms.TextBox();
            this.lblRules = new System.Windows.Forms.Label();
            this.cmbApprovalRules = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.sptButtons)).BeginInit();
            this.sptButtons.Panel1.SuspendLayout();
            this.sptButtons.Panel2.SuspendLayout();
            this.sptButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sptAll)).BeginInit();
            this.sptAll.Panel1.SuspendLayout();
            this.sptAll.Panel2.SuspendLayout();
            this.sptAll.SuspendLayout();
            this.gbUpper.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sptUpper)).BeginInit();
            this.sptUpper.Panel1.SuspendLayout();
            this.sptUpper.Panel2.SuspendLayout();
            this.sptUpper.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugUsers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugApprovalRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spLower)).BeginInit();
            this.spLower.Panel1.SuspendLayout();
            this.spLower.Panel2.SuspendLayout();
            this.spLower.SuspendLayout();
            this.gbUsersSelection.SuspendLayout();
            this.gbApprovalRules.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // sptButtons
            // 
            this.sptButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptButtons.IsSplitterFixed = true;
            this.sptButtons.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.sptButtons.Location = new System.Drawing.Point(0, 0);
            this.sptButtons.Name = "sptButtons";
            this.sptButtons.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.sptButtons.Panel1.Controls.Add(this.sptAll);
            this.sptButtons.Panel2.Controls.Add(this.panelButtons);
            this.sptButtons.Size = new System.Drawing.Size(1509, 942);
            this.sptButtons.SplitterDistance = 893;
            this.sptButtons.TabIndex = 0;
            // 
            // sptAll
            // 
            this.sptAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptAll.Location = new System.Drawing.Point(0, 0);
            this.sptAll.Name = "sptAll";
            this.sptAll.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.sptAll.Panel1.Controls.Add(this.gbUpper);
            this.sptAll.Panel2.Controls.Add(this.spLower);
            this.sptAll.Size = new System.Drawing.Size(1509, 893);
            this.sptAll.SplitterDistance = 285;
            this.sptAll.TabIndex = 7;
            // 
            // gbUpper
            // 
            this.gbUpper.Controls.Add(this.sptUpper);
            this.gbUpper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbUpper.Location = new System.Drawing.Point(0, 0);
            this.gbUpper.Name = "gbUpper";
            this.gbUpper.Size = new System.Drawing.Size(1509, 285);
            this.gbUpper.TabIndex = 3;
            this.gbUpper.TabStop = false;
            // 
            // sptUpper
            // 
            this.sptUpper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptUpper.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.sptUpper.IsSplitterFixed = true;
            this.sptUpper.Location = new System.Drawing.Point(3, 16);
            this.sptUpper.Name = "sptUpper";
            this.sptUpper.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.sptUpper.Panel1.Controls.Add(this.rbUsers);
            this.sptUpper.Panel1.Controls.Add(this.rbRules);
            this.sptUpper.Panel2.Controls.Add(this.ugUsers);
            this.sptUpper.Panel2.Controls.Add(this.ugApprovalRules);
            this.sptUpper.Size = new System.Drawing.Size(1503, 266);
            this.sptUpper.SplitterDistance = 25;
            this.sptUpper.TabIndex = 5;
            // 
            // rbUsers
            // 
            this.rbUsers.AutoSize = true;
            this.rbUsers.Location = new System.Drawing.Point(119, 3);
            this.rbUsers.Name = "rbUsers";
            this.rbUsers.Size = new System.Drawing.Size(52, 17);
            this.rbUsers.TabIndex = 1;
            this.rbUsers.Text = "Users";
            this.rbUsers.UseVisualStyleBackColor = true;
            this.rbUsers.CheckedChanged += new System.EventHandler(this.rbRadioButtons_CheckedChanged);
            // 
            // rbRules
            // 
            this.rbRules.AutoSize = true;
            this.rbRules.Checked = true;
            this.rbRules.Location = new System.Drawing.Point(9, 3);
            this.rbRules.Name = "rbRules";
            this.rbRules.Size = new System.Drawing.Size(97, 17);
            this.rbRules.TabIndex = 0;
            this.rbRules.TabStop = true;
            this.rbRules.Text = "Approval Rules";
            this.rbRules.UseVisualStyleBackColor = true;
            this.rbRules.CheckedChanged += new System.EventHandler(this.rbRadioButtons_CheckedChanged);
            // 
            // ugUsers
            // 
            this.ugUsers.AllowDrop = true;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugUsers.DisplayLayout.Appearance = appearance1;
            this.ugUsers.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.ugUsers.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugUsers.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugUsers.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugUsers.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugUsers.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugUsers.DisplayLayout.GroupByBox.Hidden = true;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugUsers.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugUsers.DisplayLayout.MaxColScrollRegions = 1;
            this.ugUsers.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugUsers.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugUsers.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugUsers.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugUsers.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugUsers.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugUsers.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugUsers.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugUsers.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugUsers.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugUsers.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugUsers.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugUsers.DisplayLayout.Override.CellPadding = 0;
            this.ugUsers.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.VisibleRows;
            this.ugUsers.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugUsers.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugUsers.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugUsers.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugUsers.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugUsers.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugUsers.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugUsers.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugUsers.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugUsers.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugUsers.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugUsers.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugUsers.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugUsers.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ugUsers.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ugUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugUsers.Location = new System.Drawing.Point(0, 0);
            this.ugUsers.Name = "ugUsers";
            this.ugUsers.Size = new System.Drawing.Size(1503, 237);
            this.ugUsers.TabIndex = 4;
            this.ugUsers.Text = "ultraGrid1";
            this.ugUsers.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugUsers_AfterSelectChange);
            this.ugUsers.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.ugUsers_BeforeSelectChange);
            // 
            // ugApprovalRules
            // 
            this.ugApprovalRules.AllowDrop = true;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugApprovalRules.DisplayLayout.Appearance = appearance13;
            this.ugApprovalRules.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.ugApprovalRules.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugApprovalRules.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            this.ugApprovalRules.DisplayLayout.GroupByBox.Appearance = appearance14;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugApprovalRules.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
            this.ugApprovalRules.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugApprovalRules.DisplayLayout.GroupByBox.Hidden = true;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance16.BackColor2 = System.Drawing.SystemColors.Control;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugApprovalRules.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
            this.ugApprovalRules.DisplayLayout.MaxColScrollRegions = 1;
            this.ugApprovalRules.DisplayLayout.MaxRowScrollRegions = 1;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugApprovalRules.DisplayLayout.Override.ActiveCellAppearance = appearance17;
            appearance18.BackColor = System.Drawing.SystemColors.Highlight;
            appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugApprovalRules.DisplayLayout.Override.ActiveRowAppearance = appearance18;
            this.ugApprovalRules.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugApprovalRules.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugApprovalRules.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugApprovalRules.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugApprovalRules.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugApprovalRules.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            this.ugApprovalRules.DisplayLayout.Override.CardAreaAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugApprovalRules.DisplayLayout.Override.CellAppearance = appearance20;
            this.ugApprovalRules.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugApprovalRules.DisplayLayout.Override.CellPadding = 0;
            this.ugApprovalRules.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.VisibleRows;
            this.ugApprovalRules.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance21.BackColor = System.Drawing.SystemColors.Control;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            this.ugApprovalRules.DisplayLayout.Override.GroupByRowAppearance = appearance21;
            appearance22.TextHAlignAsString = "Left";
            this.ugApprovalRules.DisplayLayout.Override.HeaderAppearance = appearance22;
            this.ugApprovalRules.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugApprovalRules.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.Color.Silver;
            this.ugApprovalRules.DisplayLayout.Override.RowAppearance = appearance23;
            this.ugApprovalRules.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugApprovalRules.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugApprovalRules.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugApprovalRules.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugApprovalRules.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.ugApprovalRules.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugApprovalRules.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugApprovalRules.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ugApprovalRules.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ugApprovalRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugApprovalRules.Location = new System.Drawing.Point(0, 0);
            this.ugApprovalRules.Name = "ugApprovalRules";
            this.ugApprovalRules.Size = new System.Drawing.Size(1503, 237);
            this.ugApprovalRules.TabIndex = 3;
            this.ugApprovalRules.Text = "ultraGrid1";
            this.ugApprovalRules.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugApprovalRules_AfterSelectChange);
            this.ugApprovalRules.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.ugApprovalRules_BeforeSelectChange);
            // 
            // spLower
            // 
            this.spLower.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spLower.IsSplitterFixed = true;
            this.spLower.Location = new System.Drawing.Point(0, 0);
            this.spLower.Name = "spLower";
            this.spLower.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.spLower.Panel1.Controls.Add(this.gbUsersSelection);
            this.spLower.Panel2.Controls.Add(this.gbApprovalRules);
            this.spLower.Size = new System.Drawing.Size(1509, 604);
            this.spLower.SplitterDistance = 337;
            this.spLower.TabIndex = 0;
            // 
            // gbUsersSelection
            // 
            this.gbUsersSelection.Controls.Add(this.mpMultiPickerUsersLower);
            this.gbUsersSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbUsersSelection.Location = new System.Drawing.Point(0, 0);
            this.gbUsersSelection.Name = "gbUsersSelection";
            this.gbUsersSelection.Size = new System.Drawing.Size(1509, 337);
            this.gbUsersSelection.TabIndex = 4;
            this.gbUsersSelection.TabStop = false;
            this.gbUsersSelection.Text = "Users selection";
            // 
            // mpMultiPickerUsersLower
            // 
            this.mpMultiPickerUsersLower.AllowRowUpdatesInTargetGrid = false;
            this.mpMultiPickerUsersLower.CallingClass = null;
            this.mpMultiPickerUsersLower.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mpMultiPickerUsersLower.DriverSourceDataSets = ((System.Collections.Generic.List<System.Data.DataSet>)(resources.GetObject("mpMultiPickerUsersLower.DriverSourceDataSets")));
            this.mpMultiPickerUsersLower.Location = new System.Drawing.Point(3, 16);
            this.mpMultiPickerUsersLower.Name = "mpMultiPickerUsersLower";
            this.mpMultiPickerUsersLower.PickerAutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.mpMultiPickerUsersLower.RPPlan = null;
            this.mpMultiPickerUsersLower.Size = new System.Drawing.Size(1503, 318);
            this.mpMultiPickerUsersLower.SourceGridCaption = "Available Users";
            this.mpMultiPickerUsersLower.TabIndex = 6;
            this.mpMultiPickerUsersLower.TargetGridCaption = "Selected Users";
            this.mpMultiPickerUsersLower.UltraGridTargetIsInEditMode = false;
            this.mpMultiPickerUsersLower.DataChanged += new System.EventHandler(this.mpMultiPickerUsers_DataChanged);
            // 
            // gbApprovalRules
            // 
            this.gbApprovalRules.Controls.Add(this.lbRuleSummary);
            this.gbApprovalRules.Controls.Add(this.txtRuleCriteriaTypes);
            this.gbApprovalRules.Controls.Add(this.lblDescription);
            this.gbApprovalRules.Controls.Add(this.txtRuleDescription);
            this.gbApprovalRules.Controls.Add(this.lblRules);
            this.gbApprovalRules.Controls.Add(this.cmbApprovalRules);
            this.gbApprovalRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbApprovalRules.Location = new System.Drawing.Point(0, 0);
            this.gbApprovalRules.Name = "gbApprovalRules";
            this.gbApprovalRules.Size = new System.Drawing.Size(1509, 263);
            this.gbApprovalRules.TabIndex = 5;
            this.gbApprovalRules.TabStop = false;
            this.gbApprovalRules.Text = "Approval Rule selection";
            this.gbApprovalRules.Visible = false;
            // 
            // lbRuleSummary
            // 
            this.lbRuleSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbRuleSummary.AutoSize = true;
            this.lbRuleSummary.Location = new System.Drawing.Point(12, 154);
            this.lbRuleSummary.Name = "lbRuleSummary";
            this.lbRuleSummary.Size = new System.Drawing.Size(120, 13);
            this.lbRuleSummary.TabIndex = 5;
            this.lbRuleSummary.Text = "Approval Rule Summary";
            // 
            // txtRuleCriteriaTypes
            // 
            this.txtRuleCriteriaTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRuleCriteriaTypes.Location = new System.Drawing.Point(12, 170);
            this.txtRuleCriteriaTypes.Multiline = true;
            this.txtRuleCriteriaTypes.Name = "txtRuleCriteriaTypes";
            this.txtRuleCriteriaTypes.ReadOnly = true;
            this.txtRuleCriteriaTypes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtRuleCriteriaTypes.Size = new System.Drawing.Size(1485, 86);
            this.txtRuleCriteriaTypes.TabIndex = 4;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(12, 67);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(60, 13);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "Description";
            // 
            // txtRuleDescription
            // 
            this.txtRuleDescription.Enabled = false;
            this.txtRuleDescription.Location = new System.Drawing.Point(12, 83);
            this.txtRuleDescription.Multiline = true;
            this.txtRuleDescription.Name = "txtRuleDescription";
            this.txtRuleDescription.Size = new System.Drawing.Size(460, 65);
            this.txtRuleDescription.TabIndex = 2;
            // 
            // lblRules
            // 
            this.lblRules.AutoSize = true;
            this.lblRules.Location = new System.Drawing.Point(12, 18);
            this.lblRules.Name = "lblRules";
            this.lblRules.Size = new System.Drawing.Size(79, 13);
            this.lblRules.TabIndex = 1;
            this.lblRules.Text = "Approval Rules";
            // 
            // cmbApprovalRules
            // 
            this.cmbApprovalRules.FormattingEnabled = true;
            this.cmbApprovalRules.Location = new System.Drawing.Point(15, 34);
            this.cmbApprovalRules.Name = "cmbApprovalRules";
            this.cmbApprovalRules.Size = new System.Drawing.Size(460, 21);
            this.cmbApprovalRules.TabIndex = 0;
            this.cmbApprovalRules.SelectedIndexChanged += new System.EventHandler(this.cmbApprovalRules_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.Location = new System.Drawing.Point(295, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI.ApprovalRules.Association.Save";
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.Location = new System.Drawing.Point(214, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnSave
            // 
            this.btnSave.AccessibleName = "UI.ApprovalRules.Association.Save";
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSave.Location = new System.Drawing.Point(133, 6);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelButtons.Controls.Add(this.btnSave);
            this.panelButtons.Controls.Add(this.btnOK);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Location = new System.Drawing.Point(1133, 3);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(373, 39);
            this.panelButtons.TabIndex = 7;
            // 
            // ApprovalRuleUserAssociation
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1509, 942);
            this.Controls.Add(this.sptButtons);
            this.Name = "ApprovalRuleUserAssociation";
            this.Text = "Approval Rule User Association";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ApprovalRuleUserAssociation_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ApprovalRuleUserAssociation_FormClosed);
            this.Load += new System.EventHandler(this.ApprovalRuleUserAssociation_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ApprovalRuleUserAssociation_Layout);
            this.sptButtons.Panel1.ResumeLayout(false);
            this.sptButtons.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sptButtons)).EndInit();
            this.sptButtons.ResumeLayout(false);
            this.sptAll.Panel1.ResumeLayout(false);
            this.sptAll.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sptAll)).EndInit();
            this.sptAll.ResumeLayout(false);
            this.gbUpper.ResumeLayout(false);
            this.sptUpper.Panel1.ResumeLayout(false);
            this.sptUpper.Panel1.PerformLayout();
            this.sptUpper.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sptUpper)).EndInit();
            this.sptUpper.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugUsers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugApprovalRules)).EndInit();
            this.spLower.Panel1.ResumeLayout(false);
            this.spLower.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spLower)).EndInit();
            this.spLower.ResumeLayout(false);
            this.gbUsersSelection.ResumeLayout(false);
            this.gbApprovalRules.ResumeLayout(false);
            this.gbApprovalRules.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
