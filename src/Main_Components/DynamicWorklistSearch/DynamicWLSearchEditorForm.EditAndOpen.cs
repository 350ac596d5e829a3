/*
 * Runs the search-definition editor's button and radio handlers: switching a definition to group
 * scope, entering and leaving edit mode, opening a saved worklist in the shell, picking an org
 * structure for the group tree, and drawing the personal search tree. The personal tree
 * (trvPersonalSearch) and the group tree (trvGroupSearch) are the shared state most handlers read
 * and lock: edit mode disables the tree that is not being edited, and leaving edit mode enables
 * both again. The edit buttons act as toggles, with their Text switching between EDIT_BTN_TEXT and
 * CANCEL_EDIT_BTN_TEXT to select the branch on the next click. The worklist-type group box's Tag
 * carries the scope as "G-" plus a section code, and mIsEdited marks an edit in progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Views;
using Login = Velneto.LandeTor.r2Common.Login;

namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    public partial class DynamicWLSearchEditorForm : Velneto.LandeTor.UI.Main_Components.Base.RISForm
    {
        #region DynamicWLSearchEditorInterface Members





        #endregion

        /// <summary>
        /// The handler does not read radioBtnGroupChoice.Checked, so the same group-scope setup
        /// runs every time the radio's state changes.
        /// </summary>
        private void radioBtnGroupChoice_CheckedChanged(object sender, EventArgs e)
        {

            // The accessible name doubles as the key for the authorization lookup, so it is set
            // before the level is fetched for btnNewCategory.
            btnNewCategory.AccessibleName = "UI.DynamicWL.Editor.SearchDefinition.NewCategory";
            changeStateWithAutho(btnNewCategory, r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnNewCategory.AccessibleName));
            btnSelectGroupWLType.Enabled = true;

            // Group scope has no sharing, so the shared checkbox is unchecked and hidden;
            // btnEdit_Click shows it again when personal scope is being edited.
            chkShared.Checked = false;
            chkShared.Visible = false;
            lblShared.Visible = false;
            // btnEdit_Click makes the same KeyPress registration on comboBoxCategory before typing
            // in the category box is expected.
            EventHelper.RegisterEvent(comboBoxCategory, "KeyPress", new KeyPressEventHandler(comboBoxCategory_KeyPress));
            // NEW_CATEGORY_CLICKED is a marker text left in the box; replacing it with an empty
            // string lets the user type the new category name.
            if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
            {
                comboBoxCategory.Text = String.Empty; // Clear empty constraint
            }

            // Reloads the category list for the group kind, passed as "G".
            updateCategoryComboBox("G");

            string sectionCode;
            // A null Tag, or any one-character Tag (the length of "P"), means no group section is
            // stored yet, so the current section is used. Any longer Tag has its first two
            // characters dropped as the "G-" prefix. Example: Tag "G-1234" gives "1234" and is
            // written back unchanged, while Tag "P" with current section 57 becomes "G-57".
            if (gbWorklistTypeInSearchDef.Tag == null || gbWorklistTypeInSearchDef.Tag.ToString().Length == "P".Length)
            {
                sectionCode = Velneto.Mainc.SectionManager.Instance.SectionCode.ToString();
            }
            else
            {
                sectionCode = gbWorklistTypeInSearchDef.Tag.ToString().Substring("G-".Length);
            }
            // The Tag ends in the form "G-<section>" whichever branch ran.
            gbWorklistTypeInSearchDef.Tag = "G-" + sectionCode;
        }

     

        // Handles the "Shared" button of the personal searches
        private void btnSharedPersonal_Click(object sender, EventArgs e)
        {
            // Opens the shared-search dialog over the personal categories, with the current
            // category text as its default, then reloads and reselects the personal tree.
            if (Logger.IsDebugEnabled) Logger.Debug("BtnSharedPersonal_Click start.");
            string nodeValueStr = null;
            string defaultCategory = comboBoxCategory.Text;
            SharedSearchesSelection f = new SharedSearchesSelection(dicPersonalCategories, defaultCategory);
            // nodeValueStr is read only when the dialog closes with Cancel; any other result
            // leaves it null.
            if (f.ShowDialog(this) == DialogResult.Cancel)
            {
                nodeValueStr = f.nodeValueStr;
            }

            //refresh lookupTable
            Datastore.RISDataStore.getInstance().loadLookupTable(dsDynamicWLSpec);
            Datastore.RISDataStore.getInstance().loadLookupTable(dsDynamicWLConfig);

            
            // The finally block removes the loading screen even if rebuilding the form or finding
            // the node throws.
            try
            {
                reloadFormAndRestoreTrees(null, nodeValueStr);
                // With a null nodeValueStr no NodeValue string equals it, so the search returns
                // null and the tree ends with no selection.
                trvPersonalSearch.SelectedNode = findNodeByNodeVal(trvPersonalSearch.Nodes, nodeValueStr);
            }
            finally
            {
                GuiHelper.RemoveLoadingScreen(this);
            }

            if (Logger.IsDebugEnabled) Logger.Debug("BtnSharedPersonal_Click end.");
        }

        /// <summary>
        /// Pre-order depth-first search that returns the first node whose NodeValue string equals
        /// nodeVal, or null if none does. Every node must be a TreeNodeCS (the foreach casts each
        /// one) and must have a non-null NodeValue.
        /// </summary>
        private TreeNodeCS findNodeByNodeVal(TreeNodeCollection TreeViewNodes, String nodeVal)
        {
            foreach (TreeNodeCS node in TreeViewNodes)
            {
                if (node.NodeValue.ToString().Equals(nodeVal))
                {
                    return node;
                }
                else
                {
                    // Recursion only goes into nodes that have children, and a match found deeper
                    // ends the whole search at once.
                    if (node.Nodes.Count != 0)
                    {
                        TreeNodeCS temp = findNodeByNodeVal(node.Nodes, nodeVal);
                        if (temp != null)
                        {
                            return temp;
                        }
                    }
                }
            }

            return null;
        }


        // "New", "Edit" or "Cancel", "Save" button
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            // Both edit buttons share this handler. Button text other than CANCEL_EDIT_BTN_TEXT
            // enters edit mode and relabels the button as cancel. The cancel text leaves edit
            // mode, either directly or after asking the user about saving.
            if (Logger.IsDebugEnabled) Logger.Debug("BtnEdit_Click start.");
            if ((sender as Button).Text != CANCEL_EDIT_BTN_TEXT)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("BtnEdit clicked");
                // mIsEdited stays true until one of the exit branches below clears it.
                mIsEdited = true;
                enableSearchDefGroupBox();

                // With the main-choice radio checked, organization selection stays disabled during
                // editing.
                if (radioBtnUseMainChoice.Checked)
                {
                    btnSelectOrganization.Enabled = false;
                }

                // Sharing and the org picker are disabled for the whole edit and are re-enabled in
                // both exit branches.
                btnSharedPersonal.Enabled = false;
                btnOrgSectionPicker.Enabled = false;
                // Set focus on search definition panel to trigger enter events for controls within
                ugbSearchDefinition.Focus();

                disableAllWLSearchBtns();

                // In group scope the new-category button follows the user's authorization level;
                // in personal scope it is always shown and enabled.
                if (radioBtnGroupChoice.Checked)
                {
                    changeStateWithAutho(btnNewCategory, r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnNewCategory.AccessibleName));
                }
                else
                {
                    btnNewCategory.Visible = true;
                    btnNewCategory.Enabled = true;
                }

                // The sender's Name, not its text, tells a personal edit from a group edit.
                if ((sender as Button).Name == "btnEditPersonal")
                {
                    if (trvPersonalSearch.Nodes.Count != 0)
                    {
                        trvPersonalSearch.Focus();
                    }

                    // When the personal radio is already checked, assigning true raises no
                    // CheckedChanged, so the else branch applies the personal setup itself: shared
                    // checkbox shown and gated by authorization, group type selection off.
                    if (!radioBtnPersonalChoice.Checked)
                    {
                        radioBtnPersonalChoice.Checked = true;
                    }
                    else
                    {
                        btnSelectGroupWLType.Enabled = false;
                        chkShared.Visible = true;
                        lblShared.Visible = true;

                        changeStateWithAutho(chkShared, r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(chkShared.AccessibleName));

                        EventHelper.RegisterEvent(comboBoxCategory, "KeyPress", new KeyPressEventHandler(comboBoxCategory_KeyPress));
                        if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                        {
                            comboBoxCategory.Text = String.Empty; // Clear empty constraint
                        }
                    }
                    // The button that was clicked stays enabled because it now acts as cancel; the
                    // other tree is locked for the duration of the edit.
                    btnEditPersonal.Enabled = true;
                    trvGroupSearch.Enabled = false;
                    btnOrgSectionPicker.Enabled = false;

                    // The opposite radio gets the edit-group level if that is non-zero, otherwise
                    // the new-group level. Example: edit level 0 and new level 2 use 2; if both
                    // are 0 the radio is left untouched.
                    if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnEditGroup.AccessibleName) != 0)
                    {
                        changeStateOfradioBtnByAutho(radioBtnGroupChoice, lblGroup, r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnEditGroup.AccessibleName));

                    }
                    else if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnNewGroup.AccessibleName) != 0)
                    {
                        changeStateOfradioBtnByAutho(radioBtnGroupChoice, lblGroup, r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnNewGroup.AccessibleName));

                    }

                }
                else
                {
                    // Group branch, mirroring the personal one: focus the group tree, select group
                    // scope, lock the personal tree.
                    if (trvGroupSearch.Nodes.Count != 0)
                    {
                        trvGroupSearch.Focus();
                    }

                    if (!radioBtnGroupChoice.Checked)
                    {
                        radioBtnGroupChoice.Checked = true;
                    }
                    else
                    {
                        // Same steps as radioBtnGroupChoice_CheckedChanged, except the category
                        // reload and Tag update, for the case where the radio was already checked.
                        btnSelectGroupWLType.Enabled = true;
                        chkShared.Checked = false;
                        chkShared.Visible = false;
                        lblShared.Visible = false;

                        EventHelper.RegisterEvent(comboBoxCategory, "KeyPress", new KeyPressEventHandler(comboBoxCategory_KeyPress));
                        if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                        {
                            comboBoxCategory.Text = String.Empty; // Clear empty constraint
                        }
                    }
                    btnEditGroup.Enabled = true;
                    trvPersonalSearch.Enabled = false;
                    // The personal radio is gated by the edit-personal level, falling back to the
                    // new-personal level, in the same way as the group radio above.
                    if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnEditPersonal.AccessibleName) != 0)
                    {
                        changeStateOfradioBtnByAutho(radioBtnPersonalChoice, lblPersonal, r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnEditPersonal.AccessibleName));

                    }
                    else if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnNewPersonal.AccessibleName) != 0)
                    {
                        changeStateOfradioBtnByAutho(radioBtnPersonalChoice, lblPersonal, r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnNewPersonal.AccessibleName));
                    }
                }

                // Applied in both scopes after the branch, so the marker text is cleared whichever
                // button was clicked.
                EventHelper.RegisterEvent(comboBoxCategory, "KeyPress", new KeyPressEventHandler(comboBoxCategory_KeyPress));
                if (comboBoxCategory.Text.Equals(NEW_CATEGORY_CLICKED))
                {
                    comboBoxCategory.Text = String.Empty; // Clear empty constraint
                }


                (sender as Button).Text = CANCEL_EDIT_BTN_TEXT;

                // The last highlighted node loses its highlight color while editing.
                if (mRecentSelectedNode != null)
                {
                    mRecentSelectedNode.BackColor = System.Drawing.SystemColors.HighlightText;
                }
            }
            else
            {
                // Check whether user has authorization to "Save"?
                // Authorized, no need to bring the save dialog, because the "Save" means just "Cancel", so cancel directly
                if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(btnSave.AccessibleName) != 0)
                {
                    // Clearing runs before afterSelectFromTrv so the reselection fills empty
                    // controls.
                    clearControls(ugbSearchDefinition.Controls);
                    tabbedControlSearchQuery.Clear();
                    disableSearchDefGroupBox();

                    btnSharedPersonal.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    (sender as Button).Text = EDIT_BTN_TEXT;

                    if ((sender as Button).Name == "btnEditPersonal")
                    {
                        if (trvPersonalSearch.SelectedNode != null)
                        {
                            // Passing null event args re-runs the selection handling for the
                            // tree's current node to redisplay its stored definition.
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
                    // Resets the edit flag and unlocks both trees; the early return skips the
                    // prompt below.
                    mIsEdited = false;
                    trvGroupSearch.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    trvPersonalSearch.Enabled = true;
                    if (Logger.IsDebugEnabled) Logger.Debug("BtnEdit_Click end.");
                    return;
                }

                // User has no authorization to "Save", showing dialog to ask user to save changes to db
                DialogResult choice = MessageBoxCS.Show(RISShellView.getInstance(), "Do you want to save the changes?", WARNING, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                // Cancel returns with the form still in edit mode and the button still labelled
                // cancel.
                if (DialogResult.Cancel == choice)
                {
                    // Do nothing because user chooses to continue editing, while focus on the form
                    return;
                }

                // On Yes, btnSave_Click is called with null arguments; this method then resets
                // neither the button text, mIsEdited nor the trees.
                if (DialogResult.Yes == choice)
                {
                    btnSave_Click(null, null);
                }
                else
                {
                    // On No, the edit is discarded exactly as in the authorized branch above.
                    clearControls(ugbSearchDefinition.Controls);
                    tabbedControlSearchQuery.Clear();
                    disableSearchDefGroupBox();

                    btnSharedPersonal.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    (sender as Button).Text = EDIT_BTN_TEXT;

                    if ((sender as Button).Name == "btnEditPersonal")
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

                    mIsEdited = false;
                    trvGroupSearch.Enabled = true;
                    btnOrgSectionPicker.Enabled = true;
                    trvPersonalSearch.Enabled = true;
                }
            }

            if (Logger.IsDebugEnabled) Logger.Debug("BtnEdit_Click end.");
        }

        // Handle Open button. "OpenWorkList"
        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            // Nothing happens unless the tab display name has non-blank text. The selected node's
            // key finds the worklist spec row, the chosen navigation bar supplies a name, and a
            // shell action opens the worklist.
            if (Logger.IsDebugEnabled) Logger.Debug("BtnOpen_Click start.");
            //1.1 show worklist in rislogic
            if (!txtBoxTabDisplayName.Text.IsNullEmptyOrSpaces())
            {
                TreeNodeCS selectedNode = new TreeNodeCS();
                // The placeholder TreeNodeCS is replaced by the selected node of whichever tree
                // belongs to the clicked open button.
                if ((sender as Button).Name == "btnOpenPersonal")
                {
                    selectedNode = trvPersonalSearch.SelectedNode as TreeNodeCS;
                }
                else
                {
                    selectedNode = trvGroupSearch.SelectedNode as TreeNodeCS;
                }
                // NodeKey holds the dynamic config key and must be convertible to decimal.
                decimal dynConfKey = Convert.ToDecimal(selectedNode.NodeKey);

                // Builds a filter such as "DYNAMIC_WL_CONFIG_KEY=42" to find the spec row for the
                // node.
                Datastore.WebReference.DynamicWLSpec.WORKLIST_SPECRow[] specRows = (Datastore.WebReference.DynamicWLSpec.WORKLIST_SPECRow[])dsDynamicWLSpec.WORKLIST_SPEC.Select(this.dsDynamicWLSpec.WORKLIST_SPEC.DYNAMIC_WL_CONFIG_KEYColumn.ColumnName + "=" + dynConfKey);

                //the row should exist in DataView, assert
                if (specRows.Length == 0)
                {
                    // When no spec row matches, the user gets a generic message, the key is
                    // logged, and no action is created.
                    MessageBoxCS.Show(this, "An error happened while opening the worklist");

                    Logger.Error(string.Format("Dynamic WL is not found in WORKLIST_SPEC table. DYNAMIC_WL_CONFIG_KEY = {0}.", dynConfKey.ToString()));
                    return;
                }

                Datastore.WebReference.GuiScreenDetail.GUI_NAV_BARRow[] selectedNavBarRows;


                var lookupService = Datastore.RISDataStore.getInstance();

                Datastore.WebReference.GuiScreenDetail dsNavBar = new Datastore.WebReference.GuiScreenDetail();
                // The new GuiScreenDetail serves only to supply DataSetName; the lookup service's
                // cached table replaces it.
                dsNavBar = lookupService.getLookupTable(dsNavBar.DataSetName) as Datastore.WebReference.GuiScreenDetail;
                // The column object formats as its column name.
                // comboBoxSelectNavigationBar.SelectedValue must hold a decimal, because the
                // unboxing cast accepts nothing else.
                selectedNavBarRows = (Datastore.WebReference.GuiScreenDetail.GUI_NAV_BARRow[])dsNavBar.GUI_NAV_BAR.Select(string.Format("{0}={1}", dsNavBar.GUI_NAV_BAR.GUI_NAV_BAR_KEYColumn, (decimal)comboBoxSelectNavigationBar.SelectedValue));
                string navbarname = string.Empty;
                // When no navigation bar row matches, NavBar is sent with an empty value.
                if (selectedNavBarRows.Length != 0)
                {
                    navbarname = selectedNavBarRows[0].NAV_BAR_NAME;
                }

                string wlName = specRows[0].WORKLIST_NAME;


                // Example result after the join:
                // "Action=OpenWorkList;WorklistName=Daily;NavBar=Main".
                string[] arrayString = { 

                                    "Action=OpenWorkList",
                                    "WorklistName="+ wlName,
                                    "NavBar="+ navbarname
                         
                                   };
                string strPara = string.Join(";", arrayString);
                // The factory resolves the action from the parameter string, and DoAction carries
                // it out.
                Main_Components.RISShell.ShellActions.IShellAction action = Main_Components.RISShell.ShellActions.ShellActionFactory.getAction(strPara);
                if (Logger.IsDebugEnabled) Logger.Debug(string.Format("Got Action with parameters: Action = OpenWorkList, WorklistName= {0}, NavBar= {1} .", wlName, comboBoxSelectNavigationBar));
                action.DoAction();
            }

            if (Logger.IsDebugEnabled) Logger.Debug("BtnOpen_Click end.");
        }


        // Handle btnOrgSectionPicker button.
        private void btnOrgSectionPicker_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("BtnOrgSectionPicker_Click start.");

            string orgStructure;
            // An empty group tree starts the picker at the current section code; otherwise it
            // starts at "ORG_STRUCTURE_" plus the root node's value, e.g. root 12 gives
            // "ORG_STRUCTURE_12".
            if (trvGroupSearch.Nodes.Count == 0) //first time, org_structure not initialized yet in db
            {
                orgStructure = Velneto.Mainc.SectionManager.Instance.SectionCode.ToString();

            }
            else
            {
                orgStructure = "ORG_STRUCTURE_" + ((TreeNodeCS)trvGroupSearch.Nodes[0]).NodeValue.ToString();
            }
            String[] sectionCodes = new String[] { orgStructure };

            DataWindow.FormDesigner.ContentArea.Conferences.OrgStructure_Conference form = new DataWindow.FormDesigner.ContentArea.Conferences.OrgStructure_Conference(sectionCodes);
            // Double-clicking an org node is handled by nodeClicked while the dialog is open.
            form.OrgNodeDoubleClicked += nodeClicked;
            // We will have only single selection in this instance
            form.MultipleSelection = false;
            // Display the selection dialog.
            form.ShowDialog(trvGroupSearch);

            // Only an OK result changes anything; any other result leaves the tree as it was.
            if (form.DialogResult == DialogResult.OK)
            {
                // Expansion state is keyed by node FullPath, so it can be reapplied to the rebuilt
                // nodes.
                Dictionary<string, bool> dicExpanded = new Dictionary<string, bool>();
                // If we expanded some nodes on the org structure, remember that, to expand them after the tree is rebuilt
                saveExpansionState(trvGroupSearch.Nodes, dicExpanded);
                // Process the form result...
                TreeNodeCS orgNode = new TreeNodeCS();
                // ORG_TAB in Tag marks org nodes; addAllTheOrgNodesToDic relies on this marker.
                orgNode.Tag = ORG_TAB;
                if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Selected org_structure: {0} from section picker.", orgNode.Tag));

                // An OK with nothing selected rebuilds the tree from buildGroupSearchTrv and skips
                // the user preference update.
                if (form.SelectedOrgStructure.Count == 0)
                {
                    MessageBoxCS.Show(this, "No node selected");
                    trvGroupSearch.Nodes.Clear();
                    buildGroupSearchTrv(); // Only Org_Structure node with its children nodes: Category and queryDefs, this shows that WLDefs request is not sent this time.
                }
                else
                {
                    // Strips the key prefix, e.g. "ORG_STRUCTURE_12" becomes "12".
                    orgNode.NodeValue = form.SelectedOrgStructure[0].Key.Substring("ORG_STRUCTURE_".Length);
                    // We chose someone, so store the selected validation data...
                    // Save section to be used as the definition for default org struct
                    string wlOwner = UserContext.getInstance().userID;
                    // The chosen org is saved as the user's default org structure for this editor.
                    UserPreferenceContainer p = UserPreferenceContainer.getInstance(wlOwner);
                    p.DynamicWLSearchDefaultOrgStruct = orgNode.NodeValue.ToString();
                    p.saveUserPreferences(true);
                    // The filtered default view must hold at least one row, since index 0 supplies
                    // the description used as the node text.
                    String rowFilter = dsOrgStructure.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName + " = " + orgNode.NodeValue.ToString();
                    dsOrgStructure.ORG_STRUCTURE.DefaultView.RowFilter = rowFilter;
                    System.Data.DataRowView data = dsOrgStructure.ORG_STRUCTURE.DefaultView[0];
                    orgNode.Text = data[dsOrgStructure.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName].ToString();
                    orgNode.ImageIndex = 0;
                    orgNode.SelectedImageIndex = 0;

                    // Remember if last tree path was fully expanded?
                    string prevSelectedFullPath = findNodeByNodeVal(trvGroupSearch.Nodes, orgNode.NodeValue.ToString()) != null ? findNodeByNodeVal(trvGroupSearch.Nodes, orgNode.NodeValue.ToString()).FullPath : String.Empty;
                    // Order matters: the org node is added and selected first, then its child
                    // orgs, then its categories and worklist nodes.
                    trvGroupSearch.Nodes.Clear();
                    trvGroupSearch.Nodes.Add(orgNode);
                    trvGroupSearch.SelectedNode = orgNode;
                    addChildOrgs(orgNode);
                    addCategoryAndWLNodesInGroupTrv(orgNode);

                    // An org not in the old tree gives an empty previous path, so any new path is
                    // longer and all org nodes are marked expanded. Example: old path
                    // "Root\Dept\Unit" (14 characters) against new root "Unit" (4) adds nothing.
                    string curFullPath = orgNode.FullPath;
                    // If we expanded from a fully expanded org path node, go ahead insert all child nodes to the dictionary.
                    if (curFullPath.Length > prevSelectedFullPath.Length)
                    {
                        addAllTheOrgNodesToDic(trvGroupSearch.Nodes, dicExpanded);
                    }
                }

                // Keeps the selected org highlighted after the tree loses focus.
                trvGroupSearch.HideSelection = false;
                // Restore nodes to expanded state they were before showing the org structure selection popup...
                setExpansionState(trvGroupSearch.Nodes, dicExpanded);
            }

            if (Logger.IsDebugEnabled) Logger.Debug("BtnOrgSectionPicker_Click end.");
        }

        // Add all the org_structure nodes to current expandState dictionary, for retention of expanded state
        private void addAllTheOrgNodesToDic(TreeNodeCollection nodes, Dictionary<String, bool> dicExpanded)
        {
            // Each node in the given collection tagged ORG_TAB is forced to expanded unless its
            // path is already recorded; its descendants are recorded through saveExpansionState.
            // Every node needs a non-null Tag.
            foreach (TreeNodeCS node in nodes)
            {
                if (node.Tag.Equals(ORG_TAB) && !dicExpanded.ContainsKey(node.FullPath))
                {
                    dicExpanded.Add(node.FullPath, true);
                }

                saveExpansionState(node.Nodes, dicExpanded);
            }
        }

        /// <summary>
        /// Reads the tree's window style bits and tests WS_VSCROLL, which is set while Windows
        /// shows a vertical scrollbar; the Handle access requires the tree's window.
        /// </summary>
        private bool VScrollVisible(TreeView trv)
        {
            int style = GetWindowLong(trv.Handle, GWL_STYLE);
            return ((style & WS_VSCROLL) != 0);
        }

        #region Display Methods
        /// <summary>
        /// Fills the personal tree, sharing the group tree's image list, and owner-draws node text
        /// so right-to-left layout and the selection highlight are drawn by the form.
        /// </summary>
        private void buildPersonalSearchTrv()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("CreatePersonalSearchTrv start.");
            trvPersonalSearch.ImageList = imglistGroupSearches;
            addCategoryAndWLNodesInPersonalTrv();
            trvPersonalSearch.HideSelection = false; // Don`t hide selected, we can see the hilight-selected color even it is losing focus.
            trvPersonalSearch.SelectedNode = null;
            trvPersonalSearch.DrawMode = TreeViewDrawMode.OwnerDrawText;
            trvPersonalSearch.BackColor = System.Windows.Forms.Control.DefaultBackColor; // This is to remove a strange white back color, looks not feeling well.
            // Each call to this method attaches another DrawNode handler.
            trvPersonalSearch.DrawNode += (object o, DrawTreeNodeEventArgs e) =>
            {


                // Drawing is skipped once the form is closing.
                if (!mFormClosing)
                {
                    Rectangle bounds;
                    // In right-to-left layout the bounds are mirrored, then moved 19 pixels left
                    // when the vertical scrollbar takes space.
                    if (trvPersonalSearch.RightToLeftLayout)
                    {
                        bounds = ReflectRTL(trvPersonalSearch, e.Bounds);
                        if (VScrollVisible(trvPersonalSearch))
                            bounds.X -= 19; // To exclude the space of a vertial scrolling bar
                    }
                    else
                    {
                        bounds = e.Bounds;
                    }

                    StringFormat stringFormat = trvPersonalSearch.RightToLeftLayout ? new StringFormat(StringFormatFlags.DirectionRightToLeft) : new StringFormat(); // The ""new StringFormat" is needed for the condition of "RightToLeftLayout==false", in this case the new StringFormat define the text alignment

                    // Selected nodes get a highlight fill with white text; other nodes get black
                    // text with no fill of their own.
                    if ((e.State & TreeNodeStates.Selected) != 0)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
                        // *** redraw the node text to emphasize it
                        e.Graphics.DrawString(e.Node.Text, treeFont, Brushes.White, bounds, stringFormat);
                    }
                    else
                    {
                        e.Graphics.DrawString(e.Node.Text, treeFont, Brushes.Black, bounds, stringFormat);
                    }

                  
                }
            };
            // The tree starts with no selected node; selection is set by the handlers that rebuild
            // or reselect it.
            if (Logger.IsDebugEnabled) Logger.Debug("CreatePersonalSearchTrv end.");
        }
        #endregion
    }
}
