/*
 * Keeps the two worklist trees (group and personal) and the search-definition panel in step with
 * the worklist datasets. reloadFormAndRestoreTrees rebuilds both trees while keeping which nodes
 * were expanded and which tree holds the selection, using saveExpansionState and
 * setExpansionState. The update methods copy a config row's organization, category and worklist
 * type into the group boxes and radio buttons. Label click handlers forward clicks to their check
 * boxes and radio buttons. btnDelete_Click removes a worklist from both datasets, writes them
 * back, and rebuilds the trees with the selection handlers detached. beforeSelectFromTrv asks
 * whether to save pending edits before another node is selected; it shares the mIsEdited,
 * mDynsmicWLDefinitionsChanged, mIsNewWL and isBeforeSelectInProgress flags with the rest of the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using log4net;
using Velneto.Mainc;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    /// <summary>
    /// The Dynamic Worklist Search Organization UI enables the Administrator to create dynamic worklists to be shown in the
    /// navigation pane
    /// </summary>
    public partial class DynamicWLSearchEditorForm : RISForm
    {
        #region members

        #endregion

        #region methods

        /// <summary>
        /// reload the form data and tree views.
        /// </summary>
        /// <param name="currentNode">After reload, the current node</param>
        /// <param name="nodeValueStr">The node value str</param>
        private void reloadFormAndRestoreTrees(TreeNodeCS currentNode = null, string nodeValueStr = null)
        {
            // Resets the edit flags, records which nodes are expanded in both trees, clears and
            // rebuilds the trees through reloadForm, then re-applies the expansion. If
            // nodeValueStr is given, it scrolls to that node, searching the personal tree before
            // the group tree.
            if (Logger.IsDebugEnabled) Logger.Debug("ReloadFormAndRestoreTrees start.");
            mIsEdited = false;
            mDynsmicWLDefinitionsChanged = false;
            btnSave.Enabled = true;
            mIsNewWL = false;
            // The personal tree is the default when currentNode is null or no longer attached to a
            // tree. This value is only read when currentNode is non-null, so a detached node leads
            // to the group selection being cleared.
            string lastExpandState = "trvPersonalSearch";
            if (currentNode != null &&
                currentNode.TreeView != null)
            {
                lastExpandState = currentNode.TreeView.Name;
            }

            Dictionary<string, bool> dicGroupSearchExpanded = new Dictionary<string, bool>();
            Dictionary<string, bool> dicPersonalSearchExpanded = new Dictionary<string, bool>();
            // The expansion state must be captured before the Nodes.Clear calls below, because
            // clearing discards the nodes along with their IsExpanded values.
            saveExpansionState(trvGroupSearch.Nodes, dicGroupSearchExpanded);
            saveExpansionState(trvPersonalSearch.Nodes, dicPersonalSearchExpanded);
            if (Logger.IsDebugEnabled) Logger.Debug("After store the expansion state of the 2 trees.");
            // The group root is read before clearing and passed to reloadForm. This assumes the
            // group tree has at least one node; with an empty tree, Nodes[0] throws.
            var Root = (TreeNodeCS)trvGroupSearch.Nodes[0];
            this.clearControls(ugbSearchDefinition.Controls);
            tabbedControlSearchQuery.Clear();
            trvGroupSearch.Nodes.Clear();
            trvPersonalSearch.Nodes.Clear();
            if (Logger.IsDebugEnabled) Logger.Debug("Clear the form.");
            this.reloadForm(Root);
            if (Logger.IsDebugEnabled) Logger.Debug("Reload the form.");
            // The rebuilt nodes are new objects, so the saved state is matched to them by FullPath
            // text rather than by reference.
            setExpansionState(trvGroupSearch.Nodes, dicGroupSearchExpanded);
            setExpansionState(trvPersonalSearch.Nodes, dicPersonalSearchExpanded);
            // The personal tree is searched first, so if both trees contain the same node value,
            // only the personal node is scrolled to. EnsureVisible expands the node's parents and
            // scrolls the tree, but it does not select the node.
            if (!nodeValueStr.IsNullEmptyOrSpaces())
            {
                TreeNodeCS foundNode = findNodeByNodeVal(trvPersonalSearch.Nodes, nodeValueStr);
                if (foundNode != null)
                {
                    foundNode.EnsureVisible();
                }
                else
                {
                    foundNode = findNodeByNodeVal(trvGroupSearch.Nodes, nodeValueStr);
                    if (foundNode != null)
                    {
                        foundNode.EnsureVisible();
                    }
                }

            }
            if (Logger.IsDebugEnabled) Logger.Debug("Restore the 2 trees state before the upload by the save expansion state.");
            disableSearchDefGroupBox();
            btnOrgSectionPicker.Enabled = true;
            // Clears the selection in the tree the node did not come from, so only one tree shows
            // a selection. A tree name that matches neither case clears nothing.
            if (null != currentNode)
            {
                if (lastExpandState == "trvPersonalSearch")
                {
                    trvGroupSearch.SelectedNode = null;
                }
                else if (lastExpandState == "trvGroupSearch")
                {
                    trvPersonalSearch.SelectedNode = null;
                }
            }
            // Focus moves to the group tree only when no node was passed, as in the call from
            // btnDelete_Click.
            if (null == currentNode)
            {
                trvGroupSearch.Focus();
            }
            if (Logger.IsDebugEnabled) Logger.Debug("ReloadFormAndRestoreTrees end.");
        }

        /// <summary>
        /// Save the expansion state of the VM tree
        /// </summary>
        /// <param name="nodes">A tree view type nodes collection</param>
        /// <param name="dicExpanded">A dictionary to record the expansion state of the tree view</param>
        private void saveExpansionState(TreeNodeCollection nodes, Dictionary<string, bool> dicExpanded)
        {
            // Walks the tree depth first and records only expanded nodes, keyed by FullPath; the
            // stored value is always true. Children of collapsed nodes are still visited, so an
            // expanded descendant under a collapsed parent is recorded too. Sibling nodes with
            // identical text share one path, and only the first is kept.
            foreach (TreeNodeCS node in nodes)
            {
                if (node.IsExpanded)
                {
                    if (!dicExpanded.ContainsKey(node.FullPath))
                    {
                        dicExpanded.Add(node.FullPath, true);
                    }
                }
                saveExpansionState(node.Nodes, dicExpanded);
            }
        }

        /// <summary>
        /// Set the saved expansion state of the VM tree.
        /// </summary>
        /// <param name="nodes">A tree view type nodes collection</param>
        /// <param name="savedExpansionState">A dictionary to record the expansion state of the tree view</param>
        private void setExpansionState(TreeNodeCollection nodes, Dictionary<string, bool> savedExpansionState)
        {
            foreach (TreeNodeCS node in nodes)
            {
                // Matching uses string suffixes in either direction rather than equality. For
                // example, with the saved key "Root\A\B", a top-level node "B" has FullPath "B",
                // and "Root\A\B".EndsWith("B") is true, so that node expands. Every node that
                // matches nothing is collapsed explicitly. Each node scans the whole dictionary
                // twice.
                if (savedExpansionState.Any(item => item.Key.EndsWith(node.FullPath)) ||
                    savedExpansionState.Any(item => node.FullPath.EndsWith(item.Key)))
                {
                    node.Expand();
                }
                else
                {
                    node.Collapse();
                }
                // A parent is expanded or collapsed before its children are processed. Recursion
                // only happens when the node has children.
                if (node.Nodes.Count > 0)
                {
                    setExpansionState(node.Nodes, savedExpansionState);
                }
            }
        }

        /// <summary>
        /// update the general info tab org structure info.
        /// </summary>
        /// <param name="currRow">The selected worklist row in configure ds.</param>
        private void updateSelectedOrgStructure(DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow currRow)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateSelectedOrgStructure start.");
            // The current section code is the fallback used when the row has no organization
            // filter. In both cases the Tag holds the key as a string, and the radio button shows
            // which source was used.
            decimal mainChoice = SectionManager.Instance.SectionCode;
            if (!currRow.IsFILTER_BY_ORG_STRUCTURE_KEYNull())
            {
                gbOrganizationInSearchDef.Tag = currRow.FILTER_BY_ORG_STRUCTURE_KEY.ToString();
                radioBtnSelectChoice.Checked = true;
            }
            else
            {
                gbOrganizationInSearchDef.Tag = mainChoice.ToString();
                radioBtnUseMainChoice.Checked = true;
            }
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateSelectedOrgStructure end.");
        }

        /// <summary>
        /// Update the category combo box with the selected text.
        /// </summary>
        /// <param name="selectedStr">The selected string for the combobox.</param>
        private void updateSelectedCategoryCombox(string selectedStr)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateSelectedCategoryCombox start.");
            int indexOfSelectedCategory = comboBoxCategory.FindStringExact(selectedStr);
            comboBoxCategory.Text = selectedStr;
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateSelectedCategoryCombox end.");
        }

        /// <summary>
        /// update the worklist type group box
        /// </summary>
        /// <param name="currRow">The selected worklist row in ds.</param>
        private void updateWLType(DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow currRow)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateWLType start.");
            // Only the value "P" counts as personal; any other WORKLIST_TYPE value is treated as a
            // group worklist. The Tag is either "P" or "G-" followed by the organization key, so
            // key 12 gives "G-12". Both radio buttons are set explicitly.
            string WORKLIST_TYPE_value = currRow.WORKLIST_TYPE.ToString();
            if (WORKLIST_TYPE_value == "P")
            {
                gbWorklistTypeInSearchDef.Tag = "P";
                radioBtnGroupChoice.Checked = false;
                radioBtnPersonalChoice.Checked = true;
                if (Logger.IsDebugEnabled) Logger.Debug("Current worklist is Personal type.");
            }
            else
            {
                gbWorklistTypeInSearchDef.Tag =
                    "G-" + currRow.ORG_STRUCTURE_KEY.ToString();
                radioBtnGroupChoice.Checked = true;
                radioBtnPersonalChoice.Checked = false;
                if (Logger.IsDebugEnabled) Logger.Debug("Current worklist is Group type. org_structure key: " + currRow.ORG_STRUCTURE_KEY.ToString() + ".");
            }
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateWLType end.");
        }

        /// <summary>
        /// Simulates normal CheckBox behavior.
        /// </summary>
        /// <param name="checkBox">The check box to change its value.</param>
        private void simulatesNormalcheckBoxBehavior(CheckBox checkBox)
        {
            // Lets a label stand in for its check box. A disabled box ignores the click, just as
            // the box itself would.
            if (checkBox.Enabled)
            {
                checkBox.Checked = !checkBox.Checked;
            }
        }

        /// <summary>
        /// Simulates normal RadioButton behavior.
        /// </summary>
        /// <param name="radioButton">The radio button to check.</param>
        private void simulatesNormalRadioButtonBehavior(RadioButton radioButton)
        {
            // Setting Checked to true on a radio button with AutoCheck on unchecks its siblings in
            // the same container, so a label click behaves like a click on the button.
            if (radioButton.Enabled)
            {
                radioButton.Checked = true;
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Each label handler below forwards its click to the control beside it through the two
        /// simulate methods.
        /// </summary>
        private void lblShared_Click(object sender, EventArgs e)
        {
            simulatesNormalcheckBoxBehavior(chkShared);
        }

        private void lblAutomaticWorklistRefresh_Click(object sender, EventArgs e)
        {
            simulatesNormalcheckBoxBehavior(chkAutomaticWorklistRefresh);
        }

        private void lblUseMain_Click(object sender, EventArgs e)
        {
            simulatesNormalRadioButtonBehavior(radioBtnUseMainChoice);
        }

        private void lblSelect_Click(object sender, EventArgs e)
        {
            simulatesNormalRadioButtonBehavior(radioBtnSelectChoice);
        }

        private void lblPersonal_Click(object sender, EventArgs e)
        {
            simulatesNormalRadioButtonBehavior(radioBtnPersonalChoice);
        }

        private void lblGroup_Click(object sender, EventArgs e)
        {
            simulatesNormalRadioButtonBehavior(radioBtnGroupChoice);
        }

        /// <summary>
        /// Marking every keystroke as handled blocks typing, so a category can only be chosen from
        /// the list until btnNewCategory_Click unhooks this handler.
        /// </summary>
        private void comboBoxCategory_KeyPress(object sender, KeyPressEventArgs e)
        {
            //disable keyboard input 
            e.Handled = true;
        }

        /// <summary>
        /// Unhooks the keystroke blocker so the user can type a new category name. The placeholder
        /// text is selected so the first keystroke replaces it. Nothing in this handler hooks the
        /// blocker back up.
        /// </summary>
        private void btnNewCategory_Click(object sender, EventArgs e)
        {
            //Unregister the key press event
            //when user clicked the '(New Category)' item
            EventHelper.UnRegisterEvent(comboBoxCategory,
                            "KeyPress",
                            new KeyPressEventHandler(comboBoxCategory_KeyPress));
            comboBoxCategory.Text = NEW_CATEGORY_CLICKED;
            comboBoxCategory.SelectAll();
            comboBoxCategory.Focus();
        }

        /// <summary>
        /// The sender button's name decides the tree: only "btnDeleteGroup" selects the group tree
        /// and its category dictionary, and any other button is treated as the personal delete.
        /// After confirmation, the worklist is removed from the spec and config datasets, both
        /// datasets are written back and reloaded, and the trees are rebuilt.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("BtnDelete_Click start.");
            if (DialogResult.Yes == MessageBoxCS.Show(RISShellView.getInstance(), "Are you sure you want to delete this worklist?", WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                TreeView trvInUse;
                Dictionary<string, string> dicCateoriesInUse; 
                if ((sender as Button).Name == "btnDeleteGroup")
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("Deletion is from group treeView.");
                    trvInUse = trvGroupSearch;
                    dicCateoriesInUse = dicGroupCategories;
                }
                else
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("Deletion is from personal treeView.");
                    trvInUse = trvPersonalSearch;
                    dicCateoriesInUse = dicPersonalCategories;
                }
                // The node value is converted through its string form to a decimal and used in a
                // row filter. For example, a node value of 42 produces the filter "<config key
                // column name>=42".
                TreeNodeCS selectedNode = trvInUse.SelectedNode as TreeNodeCS;
                //delete the row in the worklist spec lookup
                DynamicWLSpec.WORKLIST_SPECRow[] rows = dsDynamicWLSpec.WORKLIST_SPEC.Select(
                    dsDynamicWLSpec.WORKLIST_SPEC.DYNAMIC_WL_CONFIG_KEYColumn.ColumnName + "=" +
                    Convert.ToDecimal(selectedNode.NodeValue.ToString())) as DynamicWLSpec.WORKLIST_SPECRow[];
                // Only the first matching spec row is deleted; any further matches are left in
                // place.
                if (rows.Count() > 0)
                {
                    DynamicWLSpec.WORKLIST_SPECRow aRow = rows[0];
                    aRow.Delete();
                    if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Row, row_key: {0}, deleted from DynamicWLSpec lookup.", 
                        selectedNode.NodeValue));
                }
                //delete the row in config lookup and db
                DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow configRow = this.dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.FindByDYNAMIC_WORKLIST_CONFIG_KEY(
                    Convert.ToDecimal(selectedNode.NodeValue.ToString()));
                if (null != configRow)
                {
                    if (!configRow.IsCATEGORYNull() &&
                        dicCateoriesInUse.ContainsValue(configRow.CATEGORY))
                    {
                        dicCateoriesInUse.Remove(configRow.CATEGORY);
                    }
                    // DataRow.Delete marks the row as deleted. The deletion is only persisted by
                    // the updateLookupTable call below.
                    configRow.Delete();
                    if (Logger.IsDebugEnabled) Logger.Debug(String.Format("Row, row_key: {0}, deleted from DynamicWLConfig lookup.", 
                        selectedNode.NodeValue.ToString()));
                }
                // Each dataset is written back and then reloaded before the trees are rebuilt, so
                // reloadFormAndRestoreTrees works from the data as it stands after the deletion.
                RISDataStore.getInstance().updateLookupTable(dsDynamicWLSpec);
                RISDataStore.getInstance().loadLookupTable(dsDynamicWLSpec);
                RISDataStore.getInstance().updateLookupTable(dsDynamicWLConfig);
                RISDataStore.getInstance().loadLookupTable(dsDynamicWLConfig);
                try
                {
                    GuiHelper.HideWithLoadingScreen(this);
                    // The selection handlers are detached so that clearing and refilling the trees
                    // does not run beforeSelectFromTrv's save prompt or afterSelectFromTrv. The
                    // finally block reattaches them even if the reload throws.
                    trvGroupSearch.AfterSelect -= afterSelectFromTrv;
                    trvGroupSearch.BeforeSelect -= beforeSelectFromTrv;
                    trvPersonalSearch.BeforeSelect -= beforeSelectFromTrv;
                    trvPersonalSearch.AfterSelect -= afterSelectFromTrv;
                    reloadFormAndRestoreTrees();
                }
                finally
                {
                    trvGroupSearch.AfterSelect += afterSelectFromTrv;
                    trvGroupSearch.BeforeSelect += beforeSelectFromTrv;
                    trvPersonalSearch.BeforeSelect += beforeSelectFromTrv;
                    trvPersonalSearch.AfterSelect += afterSelectFromTrv;
                    trvPersonalSearch.SelectedNode = null;
                    GuiHelper.RemoveLoadingScreen(this);
                }
                // The trees were rebuilt, so the previously remembered node no longer belongs to
                // them.
                mRecentSelectedNode = null;
                btnNewGroup.Enabled = true;
                btnNewPersonal.Enabled = true;
                if (Logger.IsDebugEnabled) Logger.Debug("Form, lookup and DB were updated after the deletion.");
            }
            if (Logger.IsDebugEnabled) Logger.Debug("BtnDelete_Click end.");
        }

        private void beforeSelectFromTrv(object sender, TreeViewCancelEventArgs e)
        {
            // This flag guards against re-entry. While the handler is running, any nested
            // selection (for example, one caused by a dialog or by a save) is cancelled instead of
            // being handled a second time.
            if (isBeforeSelectInProgress)
            {
                e.Cancel = true;
            }
            else
            {
                isBeforeSelectInProgress = true;
                try
                {
                    //Elements changed or a new worklist: ask whether to save before selecting another node.
                    if (((null != mRecentSelectedNode) && mIsEdited) || mIsNewWL == true)
                    {
                        //If the user may not edit, skip the following save logic check.
                        if (AuthorizationManager.GetAuthLevelCurrentUser(btnSave.AccessibleName) !=
                            AuthorizationLevel.Full_Access)
                        {
                            mIsEdited = false;
                            mDynsmicWLDefinitionsChanged = false;
                            mIsNewWL = false;
                            trvGroupSearch.Enabled = true;
                            trvPersonalSearch.Enabled = true;
                            btnOrgSectionPicker.Enabled = true;
                            this.clearControls(ugbSearchDefinition.Controls);
                            tabbedControlSearchQuery.Clear();
                            disableSearchDefGroupBox();
                            btnSharedPersonal.Enabled = true;
                            btnOrgSectionPicker.Enabled = true;
                        }
                        else
                        {
                            DialogResult result =
                            MessageBoxCS.Show(RISShellView.getInstance(), "Do you want to save the changes?", WARNING,
                                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                            // Cancel keeps the current node selected by cancelling the pending
                            // selection.
                            if (System.Windows.Forms.DialogResult.Cancel == result)
                            {
                                e.Cancel = true;
                                return;
                            }

                            if (System.Windows.Forms.DialogResult.Yes == result)
                            {
                                //Verify the fields are valid before saving.
                                if (!isFieldsValid())
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                try
                                {
                                    GuiHelper.HideWithLoadingScreen(this);
                                    //save the current change for current node in tree view.
                                    string resultMsg = saveDSChanges((TreeNodeCS)e.Node);
                                    //After saving, update nodes and expanded state of the tree view.
                                    e.Cancel = true;
                                    // The node is looked up again in the sender's tree by its
                                    // NodeValue and then selected directly. It must still be found
                                    // after the save, because EnsureVisible is called on the
                                    // result without a null check.
                                    TreeNodeCS foundNode = findNodeByNodeVal((sender as TreeView).Nodes, ((e.Node as TreeNodeCS).NodeValue).ToString());
                                    foundNode.EnsureVisible();
                                    // The guard is cleared first so the selection made on the next
                                    // line is not cancelled by this same handler.
                                    isBeforeSelectInProgress = false;
                                    (sender as TreeView).SelectedNode = foundNode;
                                }
                                finally
                                {
                                    GuiHelper.RemoveLoadingScreen(this);
                                }
                                mIsEdited = false;
                                mDynsmicWLDefinitionsChanged = false;
                                mIsNewWL = false;
                            }
                            else
                            {
                                // No discards the pending changes and resets the panel the same
                                // way as the no-access branch.
                                mIsEdited = false;
                                mDynsmicWLDefinitionsChanged = false;
                                mIsNewWL = false;
                                trvGroupSearch.Enabled = true;
                                trvPersonalSearch.Enabled = true;
                                btnOrgSectionPicker.Enabled = true;
                                this.clearControls(ugbSearchDefinition.Controls);
                                tabbedControlSearchQuery.Clear();
                                disableSearchDefGroupBox();
                                btnSharedPersonal.Enabled = true;
                                btnOrgSectionPicker.Enabled = true;
                            }
                        }
                    }
                    // The flags are reset on every path that reaches this point, including when no
                    // prompt was needed. The Cancel and invalid-field returns skip this reset, but
                    // the finally block still clears the re-entry guard.
                    mIsEdited = false;
                    mDynsmicWLDefinitionsChanged = false;
                    mIsNewWL = false;
                }
                finally
                {
                    isBeforeSelectInProgress = false;
                }
            }
        }
        #endregion
    }
}
