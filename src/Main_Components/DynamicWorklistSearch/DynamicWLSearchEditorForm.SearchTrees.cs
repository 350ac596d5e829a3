/*
 * Fills the editor's personal and group search trees with nodes built from the worklist
 * configuration and org structure tables, and handles closing the form, repainting the trees and
 * showing a worklist's SQL. The group tree starts at a root org taken from the user's preference,
 * or from the section code when that is 0. addChildOrgs then walks down the parent keys depth
 * first and hangs each org's worklists and categories under it. Every method sets RowFilter and
 * Sort on the shared DefaultView of these tables, replacing whatever the previous call left there.
 * Node Tag values (WORKLIST_TAB, CATEGORY_TAB, ORG_TAB) mark each node's kind, and
 * checkIfItaWLnode later uses them to reject selections that are not worklists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velneto.Mainc;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using log4net;

namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    public partial class DynamicWLSearchEditorForm : RISForm
    {

        /// <summary>
        /// Adds the current user's active personal ('P') worklists to trvPersonalSearch in two
        /// passes. Worklists without a category come first as top-level nodes sorted by display
        /// name. Then comes one node per distinct category, holding that category's worklists.
        /// </summary>
        private void addCategoryAndWLNodesInPersonalTrv()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("AddCategoryAndWLNodesInPersonalTrv start.");
            // mCurrentUser goes straight into the filter expression, so it must format as a value
            // the DataView expression parser accepts for the owner key column.
            string filterStr = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName} = 'Y' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName} = 'P' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName} is NULL and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName} = {mCurrentUser}";
            if (Logger.IsDebugEnabled) Logger.Debug($"Filter worklists without category. filter string: {filterStr}.");
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = filterStr;
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.Sort = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName} ASC";
            foreach (DataRowView row in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
            {
                TreeNodeCS node = new TreeNodeCS();
                node.ImageIndex = 2;
                node.SelectedImageIndex = node.ImageIndex;
                node.Tag = WORKLIST_TAB;
                // NodeValue keeps the config key as a decimal and NodeKey keeps the same key as a
                // string. getRecentSelectedNodeWLName converts NodeKey back to decimal to find the
                // worklist spec row.
                node.NodeValue = (decimal)row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName];
                string displayText;
                node.ToolTipText = node.Text = displayText = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName].ToString();
                node.NodeKey = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName].ToString();
                // Shared worklists get the SHARED_LABEL text in parentheses plus a trailing space
                // appended to both the label and the tooltip. For example, a name X becomes "X
                // (label) ".
                if (row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.SHAREDColumn.ColumnName].ToString() == "Y")
                {
                    node.ToolTipText = node.Text = displayText = node.Text + " (" + SHARED_LABEL + ") ";;
                }
                trvPersonalSearch.Nodes.Add(node);
            }
            filterStr = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName} = 'Y' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName} = 'P' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName} is not Null and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.OWNER_PERSON_KEYColumn.ColumnName} = {mCurrentUser}";
            if (Logger.IsDebugEnabled) Logger.Debug($"Filter categories category. filter string: {filterStr}.");
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = filterStr;
            // Sorting by category and then display name makes each category node appear in
            // category order and fills it with worklists in name order.
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.Sort = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName}, {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName}";

            // Holds category nodes already created in this pass, so a second row with the same
            // category text does not produce a second category node.
            List<TreeNodeCS> nodeList = new List<TreeNodeCS>();
            foreach (DataRowView row in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
            {
                var categoryNode = new TreeNodeCS();
                categoryNode.Tag = CATEGORY_TAB;
                // The cast to string is valid only because the filter above excludes rows whose
                // category is NULL.
                categoryNode.NodeValue = (string)row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName];
                string text;
                categoryNode.ToolTipText = categoryNode.Text = text = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName].ToString();
                categoryNode.ImageIndex = 1;
                categoryNode.SelectedImageIndex = 1;
                bool found = false;
                // Bug 125038 - Duplicate categories show up in the dynamic worklist search
                if (nodeList.Any(item => item.Text == categoryNode.Text))
                {
                    found = true;
                }
                else
                {
                    nodeList.Add(categoryNode);

                    if (Logger.IsDebugEnabled) Logger.Debug($"Add category: {categoryNode.Text}.");
                }

                // For a new category, the whole filtered view is scanned again and every row whose
                // category matches is collected. The ToUpper comparison here ignores case, while
                // the duplicate check above compares text exactly.
                if (!found)
                {
                    foreach (DataRowView categoryRow in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
                    {

                        if (categoryNode.Text.ToUpper() == categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName].ToString().ToUpper())
                        {
                            TreeNodeCS wlNode = new TreeNodeCS();
                            wlNode.ImageIndex = 2;
                            wlNode.SelectedImageIndex = 2;
                            wlNode.Tag = WORKLIST_TAB;
                            wlNode.NodeValue = (decimal)categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName];
                            string displayText;
                            wlNode.ToolTipText = wlNode.Text = displayText = categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName].ToString();
                            wlNode.NodeKey = categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName].ToString();
                            if (categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.SHAREDColumn.ColumnName].ToString() == "Y")
                            {
                                wlNode.ToolTipText = wlNode.Text = displayText = wlNode.Text + " (" + SHARED_LABEL + ") ";
                            }

                            categoryNode.Nodes.Add(wlNode);

                            if (Logger.IsDebugEnabled) Logger.Debug($"Add to category: {categoryNode.Text}, node {wlNode.Text}.");
                        }
                    }
                    // Only a category node that received at least one worklist child is attached
                    // to the tree.
                    if (0 != categoryNode.Nodes.Count)
                    {
                        trvPersonalSearch.Nodes.Add(categoryNode);
                    }
                }
            }
            if (Logger.IsDebugEnabled) Logger.Debug("AddCategoryAndWLNodesInPersonalTrv end.");
        }

        /// <summary>
        /// Builds the group tree's nodes through addGroupRootNode and switches trvGroupSearch to
        /// owner-drawn text, so selection highlighting and right-to-left layout are painted by the
        /// handler below.
        /// </summary>
        private void buildGroupSearchTrv()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("CreateGroupSearchTrv start.");
            //create root node
            addGroupRootNode();
            //assign search DrawMode property
            trvGroupSearch.HideSelection = false;
            // HideSelection false together with a null selection means nothing is highlighted at
            // first, and a later selection stays highlighted when the tree loses focus.
            trvGroupSearch.SelectedNode = null;
            // With OwnerDrawText only the label area is handed to DrawNode. Lines, expand glyphs
            // and icons are still drawn by the control.
            trvGroupSearch.DrawMode = TreeViewDrawMode.OwnerDrawText;
            trvGroupSearch.BackColor = Control.DefaultBackColor;
            // The handler is attached each time this method runs. It draws with treeFont and the
            // mirrored bounds when the layout is right-to-left.
            trvGroupSearch.DrawNode += delegate (object o, DrawTreeNodeEventArgs e) {
                // mFormClosing is set near the end of the FormClosing handler. After that, paint
                // requests draw nothing.
                if (!mFormClosing)
                {
                    Rectangle rect;
                    if (trvGroupSearch.RightToLeftLayout)
                    {
                        //Reflect the bounds around the center of the TreeView for RightToLeft layout
                        rect = ReflectRTL(trvGroupSearch, e.Bounds);
                        
                        //Substract the scroll bar width from x coordinate for RightToLeft layout
                        if (VScrollVisible(trvGroupSearch))
                        {
                            //19 is the standard width of windows form scroll bar
                            rect.X -= 19;
                        }
                    }
                    else
                    {
                        // In left-to-right layout the bounds supplied by the control are used
                        // unchanged.
                        rect = e.Bounds;
                    }

                    // DirectionRightToLeft makes DrawString lay the text out from the right edge
                    // of the mirrored rectangle.
                    StringFormat sf = trvGroupSearch.RightToLeftLayout 
                                        ? new StringFormat(StringFormatFlags.DirectionRightToLeft) 
                                        : new StringFormat();

                    //draw the background and node text for a selected node.
                    if ((e.State & TreeNodeStates.Selected) != 0)
                    {
                        // A selected node gets the system highlight background with white text.
                        // Other nodes get only black text on the existing background.
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
                        e.Graphics.DrawString(e.Node.Text, treeFont, Brushes.White, rect, sf);
                    }
                    else // draw the default
                    {
                        e.Graphics.DrawString(e.Node.Text, treeFont, Brushes.Black, rect, sf);
                    }
                }
            };
            if (Logger.IsDebugEnabled) Logger.Debug("CreateGroupSearchTrv end.");
        }

        /// <summary>
        /// Creates the group tree's root org node and then fills the whole org hierarchy below it,
        /// along with each org's worklists.
        /// </summary>
        private void addGroupRootNode()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("AddGroupRootNode start.");
            string userID = UserContext.getInstance().userID;
            UserPreferenceContainer prefContainer = UserPreferenceContainer.getInstance(userID);
            // The preference is stored as a string. decimal.Parse throws a FormatException if it
            // is not numeric, so a stored value must always parse.
            decimal defaultOrgStruct = decimal.Parse(prefContainer.DynamicWLSearchDefaultOrgStruct);
            // A value of 0 means no default org is set, and the current section code is used as
            // the root org key instead.
            if (defaultOrgStruct == 0)
            {
                defaultOrgStruct = SectionManager.Instance.SectionCode;
            }

            TreeNodeCS node = new TreeNodeCS();
            node.Tag = ORG_TAB; // use to track if it's a org. (not a worklist or category)
            node.NodeValue = defaultOrgStruct;

            string filterStr = $"{dsOrgStructure.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName} = {defaultOrgStruct}";
            dsOrgStructure.ORG_STRUCTURE.DefaultView.RowFilter = filterStr;
            if (Logger.IsDebugEnabled) Logger.Debug($"After filter root node: {filterStr}.");
            // Index 0 requires the filter to match an org row. An empty view throws here, so the
            // chosen key must exist in ORG_STRUCTURE.
            DataRowView row = dsOrgStructure.ORG_STRUCTURE.DefaultView[0];
            node.ToolTipText = node.Text = row[dsOrgStructure.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName].ToString();

            // The image list is assigned before the root is added, so image index 0 resolves
            // against imglistGroupSearches.
            trvGroupSearch.ImageList = imglistGroupSearches;
            node.ImageIndex = 0; //globalIcon
            node.SelectedImageIndex = 0;
            trvGroupSearch.Nodes.Add(node);

            if (Logger.IsDebugEnabled) Logger.Debug($"Add root node: {node.Text}.");

            // Child orgs are added before the root's own worklists and categories, so under the
            // root the org nodes come first in the node order.
            addChildOrgs(node);
            // take care of searches at the root node.
            addCategoryAndWLNodesInGroupTrv(node);
            // The root is expanded after it is filled, so its first level shows as soon as the
            // tree is displayed.
            node.Expand();

            if (Logger.IsDebugEnabled) Logger.Debug("AddGroupRootNode end.");
        }

        /// <summary>
        /// Adds an org node for every ORG_STRUCTURE row whose parent key equals leafNode.NodeValue.
        /// Each child is then filled depth first: its own child orgs, followed by its worklists and
        /// categories.
        /// </summary>
        private void addChildOrgs(TreeNodeCS leafNode)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("AddChildOrgs start.");
            // The filter compares against the parent's NodeValue formatted as text. The root and
            // every node created below hold a decimal org key there.
            string filterStr = $"{dsOrgStructure.ORG_STRUCTURE.PARENT_ORG_STRUCTURE_KEYColumn.ColumnName} = {leafNode.NodeValue}";
            dsOrgStructure.ORG_STRUCTURE.DefaultView.RowFilter = filterStr;
            if (Logger.IsDebugEnabled) Logger.Debug($"Filter org_structure. filter string: {filterStr}.");
            foreach (DataRowView row in dsOrgStructure.ORG_STRUCTURE.DefaultView)
            {
                TreeNodeCS node = new TreeNodeCS();
                node.Tag = ORG_TAB;
                node.NodeValue = (decimal)row[dsOrgStructure.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName];
                string displayText;
                // The chained assignment sets the label, the tooltip and the local variable to the
                // org description.
                node.ToolTipText = node.Text = displayText = node.Text = row[dsOrgStructure.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName].ToString();
                leafNode.Nodes.Add(node);

                if (Logger.IsDebugEnabled) Logger.Debug($"Add organization_structure node: {node.Text}.");

                // The parent is expanded once it has at least one child. Expand has no visible
                // effect on a node without children.
                leafNode.Expand(); // loop expand the nodes

                // recursively call itself.
                addChildOrgs(node);
                // The child org's worklists are added after its own sub-orgs, mirroring the order
                // used for the root.
                addCategoryAndWLNodesInGroupTrv(node);

                node.Expand();// loop expand the nodes
            }
            if (Logger.IsDebugEnabled) Logger.Debug("AddChildOrgs end.");
        }

        /// <summary>
        /// Attaches to leafNode the active group ('G') worklists whose org key equals the node's
        /// NodeValue: uncategorized worklists first in name order, then one node per category.
        /// Unlike the personal tree, there is no owner filter and no shared suffix.
        /// </summary>
        private void addCategoryAndWLNodesInGroupTrv(TreeNodeCS leafNode)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("AddCategoryAndWLNodesInGroupTrv start.");
            // NodeValue.ToString() must give the org key as a plain number for the expression to
            // compare with ORG_STRUCTURE_KEY.
            string filterStr = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName} = {leafNode.NodeValue.ToString()} and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName} = 'Y' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName} = 'G' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName} is NULL";
            if (Logger.IsDebugEnabled) Logger.Debug($"Filter WL without category. filter string: {filterStr}.");
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = filterStr;
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.Sort = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName} ASC";
            foreach (DataRowView row in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
            {
                // global search without a category belongs to the root node,
                TreeNodeCS wlNode = new TreeNodeCS();
                wlNode.ImageIndex = 2;
                wlNode.SelectedImageIndex = wlNode.ImageIndex;
                wlNode.Tag = WORKLIST_TAB;
                wlNode.NodeValue = (decimal)row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName];
                string displayText;
                wlNode.ToolTipText = wlNode.Text = displayText = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName].ToString();
                wlNode.NodeKey = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName].ToString();
                leafNode.Nodes.Add(wlNode);
                if (Logger.IsDebugEnabled) Logger.Debug($"Add worklist node {wlNode.Text}.");
            }


            // The second pass reuses the same org, type and active conditions but keeps only rows
            // that have a category.
            filterStr = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName} = {leafNode.NodeValue.ToString()} and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.ACTIVEColumn.ColumnName} = 'Y' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WORKLIST_TYPEColumn.ColumnName} = 'G' and {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName} is not Null";
            if (Logger.IsDebugEnabled) Logger.Debug($"Filter worklists with category. filter string: {filterStr}.");
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.RowFilter = filterStr;
            dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView.Sort = $"{dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName}, {dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName}";

            // Deduplicates categories per call, so the same category text can appear under several
            // org nodes but only once under each.
            List<TreeNodeCS> nodeList = new List<TreeNodeCS>();
            foreach (DataRowView row in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
            {
                var categoryNode = new TreeNodeCS();
                categoryNode.Tag = CATEGORY_TAB;
                // The cast to string relies on the filter having excluded NULL categories.
                categoryNode.NodeValue = (string)row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName];
                string text;
                categoryNode.ToolTipText = categoryNode.Text = text = row[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName].ToString();
                categoryNode.ImageIndex = 1;
                categoryNode.SelectedImageIndex = 1;
                bool found = false;
                // Bug 125038 - Duplicate categories show up in the dynamic worklist search
                if (nodeList.Any(item => item.Text == categoryNode.Text))
                {
                    found = true;
                }
                else
                {
                    nodeList.Add(categoryNode);
                }

                if (!found)
                {
                    foreach (DataRowView categoryRow in dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DefaultView)
                    {
                        // Case-insensitive match against every row of the filtered view, so rows
                        // whose category differs only in letter case join this node.
                        if (categoryNode.Text.ToUpper() == categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.CATEGORYColumn.ColumnName].ToString().ToUpper())
                        {
                            TreeNodeCS wlNode = new TreeNodeCS();

                            wlNode.ImageIndex = 2;
                            wlNode.SelectedImageIndex = 2;
                            wlNode.Tag = WORKLIST_TAB;
                            wlNode.NodeValue = (decimal)categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName];
                            string displayText;
                            wlNode.ToolTipText = wlNode.Text = displayText = categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.WL_DISPLAY_NAMEColumn.ColumnName].ToString();
                            wlNode.NodeKey = categoryRow[dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName].ToString();

                            categoryNode.Nodes.Add(wlNode);
                            if (Logger.IsDebugEnabled) Logger.Debug($"Add to category: {categoryNode.Text}, worklist node {wlNode.Text}.");
                        }
                    }
                    // A category node is attached only when it has worklist children, and the org
                    // node is then expanded so the category is visible.
                    if (0 != categoryNode.Nodes.Count)
                    {
                        leafNode.Nodes.Add(categoryNode);
                        if (Logger.IsDebugEnabled) Logger.Debug($"Add category node {categoryNode.Text}.");
                        leafNode.Expand();// loop expand the nodes
                    }
                }
            }
            if (Logger.IsDebugEnabled) Logger.Debug("AddCategoryAndWLNodesInGroupTrv end.");
        }

        /// <summary>
        /// Mirrors a node's text bounds horizontally inside the tree: X becomes width minus rect
        /// width minus X minus 3, and the width shrinks by 3. With tree width 200 and bounds X=20,
        /// width 80, the result is X=97, width 77. If the vertical scroll bar is visible, the
        /// caller moves it further to 78.
        /// </summary>
        private Rectangle ReflectRTL(TreeView trv, Rectangle rect)
        {
            return new Rectangle(((trv.Width - rect.Width) - rect.X) - 3, rect.Y, rect.Width - 3, rect.Height);
        }

        #region event handling methods

        /// <summary>
        /// After a committed selection other than the NEW_CATEGORY_CLICKED entry,
        /// comboBoxCategory_KeyPress is registered for the combo box's KeyPress event through
        /// EventHelper.
        /// </summary>
        private void comboBoxCategory_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (comboBoxCategory.Text != NEW_CATEGORY_CLICKED)
            {
                EventHelper.RegisterEvent(comboBoxCategory, "KeyPress", new KeyPressEventHandler(comboBoxCategory_KeyPress));
            }
        }


        /// <summary>
        /// When the save button's auth level for the current user is not 0, the edit flags are
        /// cleared without prompting. Otherwise the user is asked to save pending changes, and can
        /// cancel the close, or have the close stopped by failed validation.
        /// </summary>
        private void DynamicWLSearchEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (0 != (int)AuthorizationManager.GetAuthLevelCurrentUser(btnSave.AccessibleName))
            {
                mIsEdited = false;
                mDynsmicWLDefinitionsChanged = false;
                mIsNewWL = false;
                if (Logger.IsDebugEnabled) Logger.Debug("Before closed the dataset Changes saved if needed.");
            }
            else
            {
                // A prompt is needed when a selected worklist was edited, a new worklist is
                // pending, or definitions changed while Save is enabled.
                if ((mRecentSelectedNode != null && mIsEdited) || mIsNewWL || (mDynsmicWLDefinitionsChanged && btnSave.Enabled))
                {
                    System.Windows.Forms.DialogResult res = MessageBoxCS.Show(RISShellView.getInstance(), "Do you want to save the changes?", WARNING, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                    if (System.Windows.Forms.DialogResult.Yes == res)
                    {
                        // Invalid fields cancel the close, so the user can correct them rather
                        // than lose the edits.
                        if (!isFieldsValid())
                        {
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            try
                            {
                                // The loading screen is removed in finally, so it also goes away
                                // if saveDSChanges throws.
                                GuiHelper.HideWithLoadingScreen(this);
                                saveDSChanges(mRecentSelectedNode);
                            }
                            finally
                            {
                                GuiHelper.RemoveLoadingScreen(this);
                            }
                        }
                    }

                    // No falls through to the flag reset below, which discards the pending
                    // changes. Cancel keeps the form open with its flags unchanged.
                    if (System.Windows.Forms.DialogResult.Cancel == res)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                mIsEdited = false;
                mDynsmicWLDefinitionsChanged = false;
                mIsNewWL = false;
                // From here on, the DrawNode handler of the group tree stops painting.
                mFormClosing = true;
                if (Logger.IsDebugEnabled) Logger.Debug("Before closed the dataset Changes saved if needed.");
            }
        }

        /// <summary>
        /// Expanding redraws the whole tree, so the owner-drawn labels, including mirrored
        /// right-to-left positions, are repainted for the newly shown nodes.
        /// </summary>
        private void trvGroupSearch_AfterExpand(object sender, TreeViewEventArgs e)
        {
            trvGroupSearch.Invalidate();
        }

        private void trvPersonalSearch_AfterExpand(object sender, TreeViewEventArgs e)
        {
            trvPersonalSearch.Invalidate();
        }
        #endregion

        private void lblShared_TextChanged(object sender, EventArgs e)
        {

        }

        #region SQL Query
        /// <summary>
        /// Returns true only when a node is selected and its Tag marks neither a category nor an
        /// org. Otherwise it shows a message and returns false.
        /// </summary>
        private bool checkIfItaWLnode()
        {
            if (null == mRecentSelectedNode)
            {
                MessageBoxCS.Show(this, "Please select a WL");
                return false;
            }
            else if (mRecentSelectedNode.Tag.ToString() == CATEGORY_TAB || mRecentSelectedNode.Tag.ToString() == ORG_TAB)
            {
                MessageBoxCS.Show(this, "Please select a WL");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up the WORKLIST_SPEC row whose config key equals the selected node's NodeKey and
        /// returns its WORKLIST_NAME. With no match it logs an error and returns null. If several
        /// rows match, the first is used.
        /// </summary>
        private string getRecentSelectedNodeWLName()
        {
            var configNodeKey = Convert.ToDecimal(mRecentSelectedNode.NodeKey);
            DynamicWLSpec.WORKLIST_SPECRow[] rows = (DynamicWLSpec.WORKLIST_SPECRow[])dsDynamicWLSpec.WORKLIST_SPEC.Select($"{dsDynamicWLSpec.WORKLIST_SPEC.DYNAMIC_WL_CONFIG_KEYColumn}={configNodeKey}");
            if (rows.Length > 0)
            {
                return rows[0].WORKLIST_NAME;
            }
            else
            {
                Logger.Error("The dynamic search wl Display name:" + mRecentSelectedNode.Text + "was not found in the DynamicWLSpec table. configNodeKey " + configNodeKey.ToString());
                return null;
            }
        }

        /// <summary>
        /// Shows the SQL for the selected worklist in a modal dialog. Nothing happens when the
        /// selection is not a worklist or no spec name is found for it.
        /// </summary>
        private void btnSQL_Click(object sender, EventArgs e)
        {
            if (checkIfItaWLnode())
            {
                var wlName = getRecentSelectedNodeWLName();
                if (!string.IsNullOrEmpty(wlName))
                {
                    // The query text is fetched from the data store by worklist name, not by
                    // display name or config key.
                    var query = RISDataStore.getInstance().GetWorklistSQL(wlName);
                    ShowWorklistSQLForm sqlFrm = new ShowWorklistSQLForm(query);
                    sqlFrm.ShowDialog();
                }
            }
        }

        #endregion
    }
}
