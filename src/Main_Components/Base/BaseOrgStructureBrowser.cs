/*
 * Shows the OrganizationStructure lookup as a TreeView, built in two passes. The first pass makes
 * a node for every row and indexes it by key in mNodesByKey. The second pass attaches each node
 * under its parent's node or at the root. ReloadActiveNode rebuilds the tree, then reveals and
 * selects the given keys. GetNode answers from the index, so it reflects the last LoadTree.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// A tree of the organization structure (ORG_STRUCTURE rows of the OrganizationStructure lookup,
    /// children under their PARENT_ORG_STRUCTURE_KEY). Every node's Tag is a TreeNodeInfo.
    /// </summary>
    public class BaseOrgStructureBrowser : UserControl
    {
        private TreeView tvOrgStructure;
        /// <summary>
        /// Cleared and refilled together with the tree, so it always matches the nodes shown.
        /// </summary>
        private Dictionary<decimal, TreeNode> mNodesByKey = new Dictionary<decimal, TreeNode>();

        public BaseOrgStructureBrowser()
        {
            this.tvOrgStructure = new TreeView();
            this.tvOrgStructure.Dock = DockStyle.Fill;
            this.tvOrgStructure.HideSelection = false;
            this.tvOrgStructure.Name = "tvOrgStructure";
            this.Controls.Add(this.tvOrgStructure);
            this.Name = "BaseOrgStructureBrowser";
        }

        public TreeView getTreeView()
        {
            return tvOrgStructure;
        }

        /// <summary>The node of the organization, or null.</summary>
        public TreeNode GetNode(decimal orgKey)
        {
            TreeNode node;
            return mNodesByKey.TryGetValue(orgKey, out node) ? node : null;
        }

        /// <summary>
        /// Builds the tree again from the lookup and shows the given organizations: their
        /// ancestors are expanded and the first of them is selected.
        /// </summary>
        public void ReloadActiveNode(List<decimal> activeOrgKeys)
        {
            LoadTree();
            // A null list only reloads the tree.
            if (activeOrgKeys == null)
            {
                return;
            }
            bool selected = false;
            foreach (decimal key in activeOrgKeys)
            {
                TreeNode node = GetNode(key);
                if (node == null)
                {
                    continue;
                }
                // EnsureVisible expands the ancestors and scrolls. Every found node is revealed,
                // but only the first existing key is selected, so [7, 3] with 7 missing selects 3.
                node.EnsureVisible();
                if (!selected)
                {
                    tvOrgStructure.SelectedNode = node;
                    selected = true;
                }
            }
        }

        private void LoadTree()
        {
            tvOrgStructure.BeginUpdate();
            try
            {
                tvOrgStructure.Nodes.Clear();
                mNodesByKey.Clear();
                // The as-cast turns a missing lookup into an empty tree; the finally block still
                // ends the update.
                OrganizationStructure orgs = RISDataStore.getInstance().getLookupTable("OrganizationStructure") as OrganizationStructure;
                if (orgs == null)
                {
                    return;
                }
                // An empty filter with DESCRIPTION as the sort returns all rows by description.
                // Since children are added in this order, siblings appear alphabetically.
                DataRow[] rows = orgs.ORG_STRUCTURE.Select("", orgs.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName);
                foreach (OrganizationStructure.ORG_STRUCTURERow row in rows)
                {
                    // -1 marks a row without a parent in its TreeNodeInfo.
                    decimal parentKey = row.IsPARENT_ORG_STRUCTURE_KEYNull() ? -1 : row.PARENT_ORG_STRUCTURE_KEY;
                    string description = row.IsDESCRIPTIONNull() ? string.Empty : row.DESCRIPTION;
                    string code = row.IsCODENull() ? string.Empty : row.CODE;
                    TreeNode node = new TreeNode(description);
                    // The node name is the key as text, so Nodes.Find can locate it.
                    node.Name = row.ORG_STRUCTURE_KEY.ToString();
                    node.Tag = new TreeNodeInfo(row.ORG_STRUCTURE_KEY, parentKey, code, description);
                    mNodesByKey[row.ORG_STRUCTURE_KEY] = node;
                }
                // A child can sort before its parent, so all nodes must exist before any linking
                // happens.
                foreach (OrganizationStructure.ORG_STRUCTURERow row in rows)
                {
                    TreeNode node = mNodesByKey[row.ORG_STRUCTURE_KEY];
                    TreeNode parent;
                    // A row that points to itself, or to a parent key not in the lookup, becomes a
                    // root node.
                    if (!row.IsPARENT_ORG_STRUCTURE_KEYNull() && row.PARENT_ORG_STRUCTURE_KEY != row.ORG_STRUCTURE_KEY
                        && mNodesByKey.TryGetValue(row.PARENT_ORG_STRUCTURE_KEY, out parent))
                    {
                        parent.Nodes.Add(node);
                    }
                    else
                    {
                        tvOrgStructure.Nodes.Add(node);
                    }
                }
            }
            finally
            {
                tvOrgStructure.EndUpdate();
            }
        }
    }
}
