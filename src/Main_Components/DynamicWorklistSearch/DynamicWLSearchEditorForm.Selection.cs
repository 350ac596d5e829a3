/*
 * Drives selection and button logic for a search-definition editor whose dynamic worklist
 * definitions sit in two trees, one personal and one group. Selecting a node first resets the
 * editor, then fills it from the matching DYNAMIC_WORKLIST_CONFIG row. If that row's saved results
 * worklist, navigation bar or filter fields no longer resolve, the editor is instead forced into
 * edit mode with a warning. The New buttons toggle between starting and cancelling a new
 * definition, and Save writes through saveDSChanges and reselects the saved node. Shared state
 * includes mRecentSelectedNode, the flags mIsNewWL, mIsEdited and mDynsmicWLDefinitionsChanged,
 * and string codes in gbWorklistTypeInSearchDef.Tag ("P" or "G-" plus an org value) and
 * gbOrganizationInSearchDef.Tag. The flags must be set before the authorization helpers run,
 * because those helpers enable controls only while a definition is new or edited.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Velneto.Mainc;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Conferences;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch;
using Infragistics.Win.UltraWinMaskedEdit;

namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{ 
    public partial class DynamicWLSearchEditorForm : RISForm
    {
        #region Events

        /// <summary>
        /// After selected a tab, enable or disable buttons.
        /// </summary>
        private void afterSelectFromTrv(object sender, TreeViewEventArgs e)
        {
            // Serves both trees, and the sender's Name decides which side is handled. The event
            // args are never read, which lets btnNew_Click replay a selection by passing the tree
            // and null.
            if (Logger.IsDebugEnabled)
                Logger.Debug("Start update the view components " + "of search definition, according to the selected node.");
           
            btnNewCategory.Enabled = false;
           

            // Every selection starts from a blank, read-only editor with default captions and
            // cleared flags, so nothing from the previously shown definition carries over. The
            // branches below fill in only what the selected node needs.
            disableSearchDefGroupBox();
            txtBoxTabDisplayName.Text = string.Empty;
            txtBoxDescription.Text = string.Empty;
            comboBoxSelectWLForResults.SelectedIndex = -1;
            comboBoxSelectNavigationBar.SelectedIndex = -1;
            tabbedControlSearchQuery.Clear();
            btnEditGroup.Text = EDIT_BTN_TEXT;
            btnEditPersonal.Text = EDIT_BTN_TEXT;
            btnNewGroup.Text = NEW_BTN_TEXT;
            btnNewPersonal.Text = NEW_BTN_TEXT;
            // Clearing mIsEdited and mIsNewWL before afterSelectEnableBtns runs means
            // changeStateWithAutho will not enable the shared check box for a node that is only
            // being viewed.
            mIsEdited = false;
            mDynsmicWLDefinitionsChanged = false;
            btnSave.Enabled = true;
            mIsNewWL = false;
            string wlType;
            TreeNodeCS selectedNode = null;
            // Any sender not named trvGroupSearch is treated as the personal tree. The as-cast
            // yields null for a sender that is not a TreeView, and the Name access would then
            // throw.
            if ((sender as TreeView).Name == "trvGroupSearch")
            {
                // wlType keeps the side as a one-letter code, "G" or "P". It later picks the
                // category handling and the forced-edit branch.
                wlType = "G";
                radioBtnGroupChoice.Checked = true;
                btnSelectGroupWLType.Enabled = false;
                selectedNode = (TreeNodeCS)trvGroupSearch.SelectedNode;
                afterSelectEnableBtns("G", btnNewGroup, btnEditGroup, btnOpenGroup, btnDeleteGroup);
                btnOrgSectionPicker.Enabled = true;
            }
            else
            {
                wlType = "P";
                radioBtnPersonalChoice.Checked = true;
                selectedNode = (TreeNodeCS)trvPersonalSearch.SelectedNode;
                afterSelectEnableBtns("P", btnNewPersonal, btnEditPersonal, btnOpenPersonal, btnDeletePersonal);
            }
            // Remembered for btnSave_Click, which passes it to saveDSChanges, and for the
            // highlight in the forced-edit branch.
            mRecentSelectedNode = selectedNode;
            if (mRecentSelectedNode == null)
            {
                // With no node selected, New buttons are re-enabled by tree population, beyond
                // what afterSelectEnableBtns already enabled. Only group New is enabled when just
                // the personal tree has nodes, and only personal New in the reverse case. Both are
                // enabled, with focus on the definition box, when both trees are empty. When both
                // trees have nodes, nothing extra is enabled.
                if (trvPersonalSearch.Nodes.Count != 0 && trvGroupSearch.Nodes.Count == 0)
                {
                    btnNewGroup.Enabled = true;
                }
                if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count != 0)
                {
                    btnNewPersonal.Enabled = true;
                }
                if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count == 0)
                {
                    ugbSearchDefinition.Focus();
                    btnNewPersonal.Enabled = true;
                    btnNewGroup.Enabled = true;
                }
            }
            else
            {
                // Only the sender tree's top-level nodes are reset to black on white. Child nodes
                // keep whatever colors they had.
                foreach (TreeNode node in ((TreeView)sender).Nodes)
                {
                    node.BackColor = System.Drawing.Color.White;
                    node.ForeColor = System.Drawing.Color.Black;
                }
                // Tag.ToString() has no null check, so every selected node must carry a Tag. This
                // ORG_TAB test is a separate if, so the CATEGORY_TAB / WORKLIST_TAB chain below is
                // still evaluated afterwards.
                if (((TreeNode)selectedNode).Tag.ToString() == ORG_TAB)
                {
                    if (Logger.IsDebugEnabled)
                        Logger.Debug("it is an ORG_STRUCTURE node.");
                    // An org node sets the type tag to "G-" plus its node value, the form
                    // btnGroupWLTypePicker_Click later parses. Edit, open and delete stay off
                    // because the node is not itself a definition.
                    gbWorklistTypeInSearchDef.Tag = "G-" + selectedNode.NodeValue;
                    btnDeleteGroup.Enabled = false;
                    btnEditGroup.Enabled = false;
                    btnOpenGroup.Enabled = false;
                    radioBtnUseMainChoice.Checked = true;
                    updateSelectedCategoryCombox("");
                    tabbedControlSearchQuery.Expanded(false);
                }
                if (((TreeNode)selectedNode).Tag.ToString() == CATEGORY_TAB)
                {
                    if (Logger.IsDebugEnabled)
                        Logger.Debug("it is a CATEGORY node.");
                    // A category node shows no definition, so the definition controls and the
                    // query tabs are emptied and collapsed.
                    clearControls(ugbSearchDefinition.Controls);
                    tabbedControlSearchQuery.Clear();
                    tabbedControlSearchQuery.Expanded(false);
                    if (wlType == "G")
                    {
                        radioBtnGroupChoice.Checked = true;
                        // A group category's parent is cast to TreeNodeCS and used as its org
                        // node. Group categories are therefore expected to sit directly under an
                        // org-structure node.
                        TreeNodeCS currentOrgNode = (TreeNodeCS)((TreeNode)selectedNode).Parent;
                        gbWorklistTypeInSearchDef.Tag = "G-" + currentOrgNode.NodeValue;
                        btnDeleteGroup.Enabled = false;
                        btnEditGroup.Enabled = false;
                        btnOpenGroup.Enabled = false;
                    }
                    else
                    {
                        radioBtnPersonalChoice.Checked = true;
                        // Personal definitions carry the bare "P" tag with no org part.
                        gbWorklistTypeInSearchDef.Tag = "P";

                        btnDeletePersonal.Enabled = false;
                        btnEditPersonal.Enabled = false;
                        btnOpenPersonal.Enabled = false;
                    }
                    // The category is identified by the node's display text, which preselects it
                    // in the category combo.
                    string category = ((TreeNode)selectedNode).Text;
                    updateSelectedCategoryCombox(category);
                    radioBtnUseMainChoice.Checked = true;
                }
                else if (((TreeNode)selectedNode).Tag.ToString() == WORKLIST_TAB)
                {
                    if (Logger.IsDebugEnabled)
                        Logger.Debug("it is a WORKLIST node.");

                    // Update UIs with the values of the selected worklist.
                    WorklistSpec worklistSpec = new WorklistSpec();
                    worklistSpec = RISDataStore.getInstance().getLookupTable(worklistSpec.DataSetName)
                        as WorklistSpec;
                    GuiScreenDetail guiScreenDetail = new GuiScreenDetail();
                    guiScreenDetail = RISDataStore.getInstance().getLookupTable(guiScreenDetail.DataSetName)
                        as GuiScreenDetail;

                    // NodeKey must convert to a decimal key present in DYNAMIC_WORKLIST_CONFIG. A
                    // key with no row gives null, and the member accesses below would throw.
                    decimal selectedDynWorklistKey = Convert.ToDecimal(selectedNode.NodeKey);
                    DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow dynamicWorklistConfigRow =
                        dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.FindByDYNAMIC_WORKLIST_CONFIG_KEY(selectedDynWorklistKey);
                    if (Logger.IsDebugEnabled)
                        Logger.Debug(string.Format("Selected dynamic worklist is:{0}-{1}.", dynamicWorklistConfigRow.DYNAMIC_WORKLIST_CONFIG_KEY,
                        dynamicWorklistConfigRow.WL_DISPLAY_NAME));
                    txtBoxTabDisplayName.Text = dynamicWorklistConfigRow.WL_DISPLAY_NAME;
                    // DESCRIPTION is nullable; a null leaves the box empty from the reset above.
                    if (!dynamicWorklistConfigRow.IsDESCRIPTIONNull())
                    {
                        txtBoxDescription.Text = dynamicWorklistConfigRow.DESCRIPTION;
                    }
                    // Flags are stored as characters and compared to "Y". Any other value,
                    // including "N", leaves the box unchecked.
                    string autoRefresh = dynamicWorklistConfigRow.AUTOMATIC_REFRESH.ToString();
                    chkAutomaticWorklistRefresh.Checked = autoRefresh.Equals("Y");
                    string shared = dynamicWorklistConfigRow.SHARED.ToString();
                    chkShared.Checked = shared.Equals("Y");
                    // Authorization is applied only to a shared definition. Since the dirty flags
                    // were cleared above, this can show, hide or disable the box but not enable
                    // it.
                    if (chkShared.Checked)
                    {
                        changeStateWithAutho(chkShared, AuthorizationManager.GetAuthLevelCurrentUser(chkShared.AccessibleName));
                    }
                    updateWLType(dynamicWorklistConfigRow);
                    updateSelectedOrgStructure(dynamicWorklistConfigRow);
                    // Group and personal rows with a category load it the same way; a null
                    // category selects the empty entry.
                    if (!dynamicWorklistConfigRow.IsCATEGORYNull() && dynamicWorklistConfigRow.WORKLIST_TYPE.ToString() == "G")
                    {
                        updateSelectedCategoryCombox(dynamicWorklistConfigRow.CATEGORY.ToString());
                    }
                    else if (!dynamicWorklistConfigRow.IsCATEGORYNull() && dynamicWorklistConfigRow.WORKLIST_TYPE.ToString() == "P")
                    {
                        updateSelectedCategoryCombox(dynamicWorklistConfigRow.CATEGORY.ToString());
                    }
                    else
                    {
                        updateSelectedCategoryCombox("");
                    }

                    // Collects one translated line for each saved reference that no longer appears
                    // in its combo box. A non-empty result forces edit mode further down.
                    string unRefedNavAndRes = string.Empty;
                    comboBoxSelectWLForResults.SelectedIndex = -1;
                    // Combo items must all be KeyValuePair<decimal, string> keyed by reference
                    // key, or the typed foreach throws. Example: if REFERENCE_WL_SPEC_KEY is 5 and
                    // no item has key 5, the combo stays unselected and the results message is
                    // added.
                    decimal preSelect = dynamicWorklistConfigRow.REFERENCE_WL_SPEC_KEY;
                    
                    bool isFind = false;
                    foreach (KeyValuePair<decimal, string> value in comboBoxSelectWLForResults.Items)
                    {
                        if (value.Key == preSelect)
                        {
                            comboBoxSelectWLForResults.SelectedItem = value;
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        unRefedNavAndRes += GUIIntercept.ApplyTranslation("The previously selected worklist for Results is no longer enabled for dynamic search, please select a new one") + " \n";
                    }

                    // isFind is reused, so it is reset before the navigation bar gets the same
                    // lookup against GUI_NAV_BAR_KEY.
                    isFind = false;
                    comboBoxSelectNavigationBar.SelectedIndex = -1;
                    decimal preSelectNav = dynamicWorklistConfigRow.GUI_NAV_BAR_KEY;
                    foreach (KeyValuePair<decimal, string> value in comboBoxSelectNavigationBar.Items)
                    {
                        if (value.Key == preSelectNav)
                        {
                            comboBoxSelectNavigationBar.SelectedItem = value;
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        unRefedNavAndRes += GUIIntercept.ApplyTranslation("The previously selected navigation bar is no longer enabled for dynamic search, please select a new one") + " \n";
                    }

                    // Filter fields are restored from the row's stored XML, with the second
                    // argument true only for personal ("P") rows. Differences the control detects
                    // are reported through ChangesNotification, which is read below.
                    tabbedControlSearchQuery.LoadFilterFieldsValuesFromXML(dynamicWorklistConfigRow.WORKLIST_CONFIG_DATA,
                        dynamicWorklistConfigRow.WORKLIST_TYPE == "P");
                    // Disabling again after loading keeps a definition read-only unless the check
                    // below finds stale content.
                    disableSearchDefGroupBox();
                    btnOrgSectionPicker.Enabled = true;
                    if (Logger.IsDebugEnabled)
                        Logger.Debug("Finish update the view components " + "of search definition, according to the selected node.");

                    // Stale references or a filter notification turn the view into a forced edit.
                    // mDynsmicWLDefinitionsChanged lets btnSave_Click save even though nothing was
                    // typed. The editor is unlocked and the tree buttons are switched off.
                    if (!this.tabbedControlSearchQuery.ChangesNotification.IsNullEmptyOrSpaces() ||
                        !string.IsNullOrEmpty(unRefedNavAndRes))
                    {
                        mDynsmicWLDefinitionsChanged = true;
                        // The {0} placeholder later receives the reference lines followed by the
                        // filter notification.
                        string messageOKButt = GUIIntercept.ApplyTranslation("{0}Please review the search definitions and save the changes.");
                        btnSharedPersonal.Enabled = false;
                        ugbSearchDefinition.Focus();

                        disableAllWLSearchBtns();
                        btnNewCategory.Enabled = true;
                        enableSearchDefGroupBox();
                        if (wlType.Equals("P"))
                        {
                            // Checking an unchecked radio button raises its CheckedChanged event,
                            // which applies the personal settings. When it is already checked no
                            // event fires, so the else branch applies the same settings directly.
                            if (!radioBtnPersonalChoice.Checked)
                            {
                                radioBtnPersonalChoice.Checked = true;
                            }
                            else
                            {
                                btnSelectGroupWLType.Enabled = false;
                                chkShared.Visible = true;
                                changeStateWithAutho(chkShared, AuthorizationManager.GetAuthLevelCurrentUser(chkShared.AccessibleName));
                                lblShared.Visible = true;
                                EventHelper.RegisterEvent(comboBoxCategory, "KeyPress",
                                    new KeyPressEventHandler(comboBoxCategory_KeyPress));
                                if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                                {
                                    comboBoxCategory.Text = string.Empty;
                                }
                            }
                            btnOrgSectionPicker.Enabled = false;
                        }
                        else
                        {
                            // The group side unlocks the editor only when the user's level for
                            // btnEditGroup is Hide, the level changeStateWithAutho treats as
                            // visible. For any other level Save is disabled, and the message
                            // points the user to an administrator instead.
                            if (wlType.Equals("G") && Velneto.LandeTor.r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnEditGroup.AccessibleName)
                                == AuthLevelEnum.Hide)
                            {
                                // As on the personal side, the else branch sets the group-side
                                // controls directly because no CheckedChanged fires for an already
                                // checked button.
                                if (!radioBtnGroupChoice.Checked)
                                {
                                    radioBtnGroupChoice.Checked = true;
                                }
                                else
                                {
                                    btnSelectGroupWLType.Enabled = true;
                                    chkShared.Checked = false;
                                    chkShared.Visible = false;
                                    lblShared.Visible = false;
                                    EventHelper.RegisterEvent(comboBoxCategory, "KeyPress",
                                        new KeyPressEventHandler(comboBoxCategory_KeyPress));
                                    if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                                    {
                                        comboBoxCategory.Text = string.Empty;
                                    }
                                }

                                EventHelper.RegisterEvent(comboBoxCategory, "KeyPress",
                                    new KeyPressEventHandler(comboBoxCategory_KeyPress));

                                if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                                {
                                    comboBoxCategory.Text = string.Empty;
                                }

                                // The node being forced into edit is highlighted so it stays
                                // recognisable while the tree buttons are off.
                                if (mRecentSelectedNode != null)
                                {
                                    mRecentSelectedNode.BackColor = System.Drawing.SystemColors.HighlightText;
                                }

                                enableSearchDefGroupBox();

                            }
                            else
                                if (wlType.Equals("G") && Velneto.LandeTor.r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnEditGroup.AccessibleName)
                                    != AuthLevelEnum.Hide)
                                {
                                    btnSave.Enabled = false;
                                    messageOKButt = GUIIntercept.ApplyTranslation("{0}Please refer to the administrator to update search definitions.");
                                }
                        }

                        // The organization picker follows the main-versus-selected choice that was
                        // loaded for the row.
                        if (radioBtnUseMainChoice.Checked)
                        {
                            btnSelectOrganization.Enabled = false;
                        }
                        else
                        {
                            btnSelectOrganization.Enabled = true;
                        }
                        // Every tree button stays off, so nothing else can be opened or deleted
                        // until the user saves or picks another node.
                        btnEditGroup.Enabled = false;
                        btnEditPersonal.Enabled = false;
                        btnNewGroup.Enabled = false;
                        btnNewPersonal.Enabled = false;
                        btnOpenGroup.Enabled = false;
                        btnOpenPersonal.Enabled = false;
                        btnDeleteGroup.Enabled = false;
                        btnDeletePersonal.Enabled = false;
                        btnSharedPersonal.Enabled = false;
                        // Example: one stale navigation bar and no filter notification shows the
                        // navigation-bar line followed by the review-and-save sentence.
                        MessageBoxCS.Show(RISShellView.getInstance(), string.Format(messageOKButt, (unRefedNavAndRes + tabbedControlSearchQuery.ChangesNotification)),
                            WARNING, MessageBoxButtons.OK, false);
                        // The early return skips the New-button checks below, keeping all tree
                        // buttons disabled while the forced edit is open.
                        return;
                    }
                }
                // Reached for org, category and up-to-date worklist nodes. The same
                // tree-population rules as the no-selection case re-enable New buttons.
                if (trvPersonalSearch.Nodes.Count != 0 && trvGroupSearch.Nodes.Count == 0)
                {
                    btnNewGroup.Enabled = true;
                }
                if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count != 0)
                {
                    btnNewPersonal.Enabled = true;
                }
                if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count == 0)
                {
                    ugbSearchDefinition.Focus();
                    btnNewPersonal.Enabled = true;
                    btnNewGroup.Enabled = true;
                }
                if (Logger.IsDebugEnabled)
                    Logger.Debug("AfterSelectFromTrv end.");
            }
        }

        /// <summary>
        /// Open the organization structure dialog.
        /// </summary>
        private void btnGroupWLTypePicker_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
                Logger.Debug("BtnGroupWLTypePicker_Click start.");
            string nodekey;
            // The type tag is either "P" (length 1) or "G-" plus an org value, so its length
            // separates the two. Personal starts the dialog at the current section code. Group
            // strips "G-" and adds "ORG_STRUCTURE_", so "G-42" gives "ORG_STRUCTURE_42".
            if (gbWorklistTypeInSearchDef.Tag.ToString().Length == "P".Length)
            {
                nodekey = SectionManager.Instance.SectionCode.ToString();
            }
            else
            {
                nodekey = "ORG_STRUCTURE_" + gbWorklistTypeInSearchDef.Tag.ToString().Substring(("G-").Length);
            }
            string[] orgNodekeys = {nodekey };
            OrgStructure_Conference orgConference = new OrgStructure_Conference(orgNodekeys);
            // A double-click on an org node sets the dialog result to OK through nodeClicked, so
            // the check after ShowDialog treats it the same as confirming.
            orgConference.OrgNodeDoubleClicked += new EventHandler(nodeClicked);
            orgConference.MultipleSelection = false;
            orgConference.ShowDialog(trvGroupSearch);
            if (orgConference.DialogResult == DialogResult.OK)
            {
                // Single selection means only entry [0] is read. Its key loses the
                // "ORG_STRUCTURE_" prefix and is stored as "G-" plus the rest, so
                // "ORG_STRUCTURE_17" becomes "G-17". Any other result leaves the tag unchanged.
                string key = orgConference.SelectedOrgStructure[0].Key.Substring("ORG_STRUCTURE_".Length);
                gbWorklistTypeInSearchDef.Tag = "G-" + key;
                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("The selected organization structure for group type " + "selection: {0}.", key));
            }

            if (Logger.IsDebugEnabled)
                Logger.Debug("BtnGroupWLTypePicker_Click end.");
        }

        /// <summary>
        /// Handles OrgNodeDoubleClicked from both org dialogs opened here. The sender must be the
        /// OrgStructure_Conference that raised it.
        /// </summary>
        private void nodeClicked(object sender, EventArgs e)
        {
            ((OrgStructure_Conference)sender).DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Open the organization structure dialog.
        /// </summary>
        private void btnSelectOrganization_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
                Logger.Debug("BtnSelectOrganization_Click start.");
            // Unlike the type tag, gbOrganizationInSearchDef.Tag holds a bare org value, so the
            // start key is just "ORG_STRUCTURE_" plus it. The two organization radio handlers keep
            // that tag filled.
            string nodekey = "ORG_STRUCTURE_" + gbOrganizationInSearchDef.Tag.ToString();
            string[] orgNodekeys = {nodekey };
            OrgStructure_Conference orgConference = new OrgStructure_Conference(orgNodekeys);
            orgConference.OrgNodeDoubleClicked += new EventHandler(nodeClicked);
            orgConference.MultipleSelection = false;
            orgConference.ShowDialog(trvGroupSearch);
            if (orgConference.DialogResult == DialogResult.OK)
            {
                // The chosen key is stored back bare, without the prefix; cancelling keeps the
                // previous value.
                string key = orgConference.SelectedOrgStructure[0].Key.Substring("ORG_STRUCTURE_".Length);
                gbOrganizationInSearchDef.Tag = key;
                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("The selected organization structure for filter " + "organization structure selection: {0}.", key));
            }

            if (Logger.IsDebugEnabled)
                Logger.Debug("BtnSelectOrganization_Click end.");
        }

        #endregion Events        

        #region New worklist tab button logic.

        /// <summary>
        /// Switches the button set to one tree. All worklist search buttons are turned off, then
        /// the four passed in are turned on. The other tree's selection is cleared so only one node
        /// is current across both trees. Only the personal side gets btnSharedPersonal and the
        /// shared controls; the group side hides them.
        /// </summary>
        private void afterSelectEnableBtns(string selectedNodType, System.Windows.Forms.Button newBtn,
            System.Windows.Forms.Button editBtn, System.Windows.Forms.Button openBtn, System.Windows.Forms.Button deleteBtn)
        {
            disableAllWLSearchBtns();
            newBtn.Enabled = true;
            editBtn.Enabled = true;
            openBtn.Enabled = true;
            deleteBtn.Enabled = true;

            if (selectedNodType == "P")
            {
                btnSharedPersonal.Enabled = true;
                chkShared.Visible = true;
                changeStateWithAutho(chkShared, AuthorizationManager.GetAuthLevelCurrentUser(chkShared.AccessibleName));
                lblShared.Visible = true;
                trvGroupSearch.SelectedNode = null;
            }
            else
            {
                chkShared.Visible = false;
                lblShared.Visible = false;
                trvPersonalSearch.SelectedNode = null;
            }
        }

        /// <summary>
        /// One handler serves both New buttons and toggles on their caption. The normal caption
        /// starts a new definition and swaps to CANCEL_NEW_BTN_TEXT; the cancel caption abandons
        /// it.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
                Logger.Debug("btnNew_Click start.");
            if ((sender as Button).Text != CANCEL_NEW_BTN_TEXT)
            {
                txtBoxTabDisplayName.Text = string.Empty;
                txtBoxDescription.Text = string.Empty;
                enableSearchDefGroupBox();
                if (radioBtnUseMainChoice.Checked)
                {
                    btnSelectOrganization.Enabled = false;
                }

                btnSharedPersonal.Enabled = false;
                radioBtnUseMainChoice.Checked = true;
                btnOrgSectionPicker.Enabled = false;
                ugbSearchDefinition.Focus();
                
                disableAllWLSearchBtns();
                chkAutomaticWorklistRefresh.Checked = false;
                chkShared.Checked = false;
                comboBoxSelectWLForResults.SelectedIndex = -1;
                comboBoxSelectNavigationBar.SelectedIndex = -1;

                // Set before the changeStateWithAutho and changeStateOfradioBtnByAutho calls
                // below, because those helpers only enable controls while mIsNewWL or mIsEdited is
                // true.
                mIsNewWL = true;
                // The radio still shows the previously selected side here, not the clicked
                // button's side. Group puts the new-category button under authorization; personal
                // always enables it.
                if (radioBtnGroupChoice.Checked)
                {
                    changeStateWithAutho(btnNewCategory, AuthorizationManager.GetAuthLevelCurrentUser(btnNewCategory.AccessibleName));
                }
                else
                {
                    btnNewCategory.Enabled = true;
                }
                tabbedControlSearchQuery.Clear();
                tabbedControlSearchQuery.Expanded(true);
                radioBtnUseMainChoice.Checked = true;
                // Personal New locks the group tree. The group radio follows the user's rights for
                // btnNewGroup, so the new definition can be switched to group only when allowed.
                if ((sender as Button).Name == "btnNewPersonal")
                {
                    btnNewPersonal.Enabled = true;
                    if (!radioBtnPersonalChoice.Checked)
                    {
                        radioBtnPersonalChoice.Checked = true;
                    }
                    else
                    {
                        btnSelectGroupWLType.Enabled = false;
                        chkShared.Visible = true;
                        changeStateWithAutho(chkShared, AuthorizationManager.GetAuthLevelCurrentUser(chkShared.AccessibleName));
                        lblShared.Visible = true;
                        EventHelper.RegisterEvent(comboBoxCategory, "KeyPress",
                            new KeyPressEventHandler(comboBoxCategory_KeyPress));
                        if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                        {
                            comboBoxCategory.Text = string.Empty;
                        }
                    }
                    trvGroupSearch.Enabled = false;
                    btnOrgSectionPicker.Enabled = false;

                    changeStateOfradioBtnByAutho(radioBtnGroupChoice, lblGroup,
                        AuthorizationManager.GetAuthLevelCurrentUser(btnNewGroup.AccessibleName));
                }
                else
                {
                    // Group New mirrors this, locking the personal tree and letting the personal
                    // radio follow btnNewPersonal's rights.
                    if (!radioBtnGroupChoice.Checked)
                    {
                        radioBtnGroupChoice.Checked = true;
                    }
                    else
                    {
                        btnSelectGroupWLType.Enabled = true;
                        chkShared.Checked = false;
                        chkShared.Visible = false;
                        lblShared.Visible = false;
                        EventHelper.RegisterEvent(comboBoxCategory, "KeyPress",
                            new KeyPressEventHandler(comboBoxCategory_KeyPress));
                        if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                        {
                            comboBoxCategory.Text = string.Empty;
                        }
                    }
                    
                    btnNewGroup.Enabled = true;
                    trvPersonalSearch.Enabled = false;
                    changeStateOfradioBtnByAutho(radioBtnPersonalChoice, lblPersonal,
                        AuthorizationManager.GetAuthLevelCurrentUser(btnNewPersonal.AccessibleName));
                }
                (sender as Button).Text = CANCEL_NEW_BTN_TEXT;
                EventHelper.RegisterEvent(comboBoxCategory, "KeyPress",
                    new KeyPressEventHandler(comboBoxCategory_KeyPress));

                if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                {
                    comboBoxCategory.Text = string.Empty;
                }
            }
            else
            {
                // Cancelling: when the user's level for btnSave is not Hide, the new definition is
                // discarded without asking. At the Hide level the user is asked whether to save
                // first.
                if (AuthorizationManager.GetAuthLevelCurrentUser(btnSave.AccessibleName) != AuthLevelEnum.Hide)
                {
                    clearControls(ugbSearchDefinition.Controls);
                    tabbedControlSearchQuery.Clear();
                    disableSearchDefGroupBox();
                    btnSharedPersonal.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    (sender as Button).Text = NEW_BTN_TEXT;
                    if ((sender as Button).Name == "btnNewPersonal")
                    {
                        if (trvPersonalSearch.SelectedNode != null)
                        {
                            // Passing the tree with null args replays its selection, so the
                            // previously selected definition is shown again. With no selection the
                            // editor stays cleared.
                            afterSelectFromTrv(trvPersonalSearch, null);
                        }
                    }
                    else
                    {
                        if (trvGroupSearch.SelectedNode != null)
                        {
                            afterSelectFromTrv(trvGroupSearch, null);
                        }
                    }
                    mIsNewWL = false;
                    trvGroupSearch.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    trvPersonalSearch.Enabled = true;
                    if (Logger.IsDebugEnabled)
                        Logger.Debug("btnNew_Click end.");
                    return;
                }
                // Cancel in this prompt leaves the new definition open and the caption unchanged.
                DialogResult dialogResult = Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(RISShellView.getInstance(), 
                    "Do you want to save the changes?",
                    WARNING, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (DialogResult.Cancel == dialogResult)
                {
                    return;
                }

                if (DialogResult.Yes == dialogResult)
                {
                    // btnSave_Click ignores its arguments and saves only when a dirty flag is set
                    // and isFieldsValid passes. This branch itself does not restore the caption,
                    // mIsNewWL or the trees.
                    btnSave_Click(null, null);
                }
                else
                {
                    // No discards the definition: validation marks are cleared, then the same
                    // restore as the silent path runs.
                    errorProvider.Clear();
                    clearControls(ugbSearchDefinition.Controls);
                    tabbedControlSearchQuery.Clear();
                    disableSearchDefGroupBox();
                    btnSharedPersonal.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    (sender as Button).Text = NEW_BTN_TEXT;
                    if ((sender as Button).Name == "btnNewPersonal")
                    {
                        if (trvPersonalSearch.SelectedNode != null)
                        {
                            afterSelectFromTrv(trvPersonalSearch, null);
                        }

                    }
                    else
                    {
                        if (trvGroupSearch.SelectedNode != null)
                        {
                            afterSelectFromTrv(trvGroupSearch, null);
                        }

                    }
                    mIsNewWL = false;
                    trvGroupSearch.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    trvPersonalSearch.Enabled = true;
                }
            }
            if (Logger.IsDebugEnabled)
                Logger.Debug("btnNew_Click end.");
        }

        #endregion New worklist tab button logic.

        #region Bottom buttons

        /// <summary>
        /// Closes the form without any save check.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
                Logger.Debug("BtnCancel_Click start.");
            Close();
            if (Logger.IsDebugEnabled)
                Logger.Debug("BtnCancel_Click end.");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Saving needs a reason, either an edit, a new definition or definitions flagged stale
            // on load, and it needs valid fields. Otherwise the click does nothing. Because &&
            // short-circuits, isFieldsValid runs only when a flag is set.
            if ((mIsEdited || mIsNewWL || mDynsmicWLDefinitionsChanged) && isFieldsValid())
            {
                try
                {
                    GuiHelper.HideWithLoadingScreen(this);
                    // The target tree follows the personal/group radio, so a definition switched
                    // to the other side is looked up where it now belongs.
                    TreeView defTrv = radioBtnPersonalChoice.Checked ? trvPersonalSearch : trvGroupSearch;
                    // saveDSChanges returns the saved node's value, which is found in the chosen
                    // tree, scrolled into view and selected. If no node matches, nodeToShow is
                    // null and the resulting exception lands in the catch.
                    string savedNodeVal = saveDSChanges(mRecentSelectedNode);
                    TreeNodeCS nodeToShow = findNodeByNodeVal(defTrv.Nodes, savedNodeVal);
                    nodeToShow.EnsureVisible();
                    defTrv.SelectedNode = nodeToShow;
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception was thrown in function btnSave_Click: {0}." + ex.ToString());
                    MessageBoxCS.Show(this, "An error happened while saving the worklist");
                    // On failure the user is told, and the tree opposite the radio choice is
                    // disabled, leaving only the current side's tree usable.
                    TreeView anotherTrv = radioBtnPersonalChoice.Checked ? trvPersonalSearch : trvGroupSearch;
                    if (trvPersonalSearch == anotherTrv)
                    {
                        trvGroupSearch.Enabled = false;
                    }
                    else
                    {
                        trvPersonalSearch.Enabled = false;
                    }
                }
                finally
                {
                    // Runs on both paths, so the loading screen never stays up after a failed
                    // save.
                    GuiHelper.RemoveLoadingScreen(this);
                }
            }
        }

        #endregion Bottom buttons

        #region radio button changed.
        /// <summary>
        /// Using the main organization always resets the organization tag to the current section
        /// code and disables the picker.
        /// </summary>
        private void radioBtnUseMainChoice_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnUseMainChoice.Checked)
            {
                btnSelectOrganization.Enabled = false;
                gbOrganizationInSearchDef.Tag = SectionManager.Instance.SectionCode.ToString();
            }
        }

        /// <summary>
        /// Choosing a specific organization enables the picker and keeps any org value already in
        /// the tag. The section code is used only when the tag is empty. The cast requires the tag
        /// to be a string.
        /// </summary>
        private void radioBtnSelectChoice_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnSelectChoice.Checked)
            {
                btnSelectOrganization.Enabled = true;
                if (((string)gbOrganizationInSearchDef.Tag).IsNullEmptyOrSpaces())
                {
                    gbOrganizationInSearchDef.Tag = SectionManager.Instance.SectionCode.ToString();
                }
            }
        }

        /// <summary>
        /// There is no Checked test, so this runs both when the personal radio is checked and when
        /// it is unchecked. It shows the new-category button and enables it only while a definition
        /// is new or edited. It also turns off the group type picker, shows the shared controls,
        /// reloads categories for "P" and sets the type tag to "P".
        /// </summary>
        private void radioBtnPersonalChoice_CheckedChanged(object sender, EventArgs e)
        {
            btnNewCategory.AccessibleName = "JustTranslate";
            btnNewCategory.Visible = true;
            if (mIsNewWL || mIsEdited)
            {
                btnNewCategory.Enabled = true;
            }
            btnSelectGroupWLType.Enabled = false;
            chkShared.Visible = true;
            lblShared.Visible = true;
            EventHelper.RegisterEvent(comboBoxCategory, "KeyPress",
                new KeyPressEventHandler(comboBoxCategory_KeyPress));
            if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
            {
                comboBoxCategory.Text = string.Empty;
            }
            updateCategoryComboBox("P");
            gbWorklistTypeInSearchDef.Tag = "P";           
        }
        #endregion
        #region Change state functions

        /// <summary>
        /// Applies one authorization level to a control. View shows it disabled, Hide shows it, and
        /// any other level hides it. For Hide and other levels the control is enabled only while
        /// mIsNewWL or mIsEdited is set; otherwise Enabled is left as it was.
        /// </summary>
        private void changeStateWithAutho(Control btn, AuthLevelEnum autho)
        {
            if (autho == AuthLevelEnum.View)
            {
                btn.Visible = true;
                btn.Enabled = false;
            }
            else if (autho == AuthLevelEnum.Hide)
            {
                btn.Visible = true;
                if (mIsNewWL || mIsEdited)
                {
                    btn.Enabled = true;
                }
            }
            else
            {
                btn.Visible = false;
                if (mIsNewWL || mIsEdited)
                {
                    btn.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Same rules for a radio button with its label. For levels other than View and Hide,
        /// hiding the group label also hides btnSelectGroupWLType, so the group type picker
        /// disappears with the group choice.
        /// </summary>
        private void changeStateOfradioBtnByAutho(Control radioBtn, Control label, AuthLevelEnum autho)
        {
            if (autho == AuthLevelEnum.View)
            {
                radioBtn.Visible = true;
                radioBtn.Enabled = false;
                label.Visible = true;
                label.Enabled = false;
            }
            else if (autho == AuthLevelEnum.Hide)
            {
                radioBtn.Visible = true;
                label.Visible = true;
                if (mIsNewWL || mIsEdited)
                {
                    radioBtn.Enabled = true;
                    label.Enabled = true;
                }
            }
            else
            {
                radioBtn.Visible = false;
                label.Visible = false;
                if (mIsNewWL || mIsEdited)
                {
                    radioBtn.Enabled = true;
                    label.Enabled = true;
                }
                if (label.Name.Equals(lblGroup.Name))
                {
                    btnSelectGroupWLType.Visible = false;
                }
            }
        }
        #endregion
    }
}
