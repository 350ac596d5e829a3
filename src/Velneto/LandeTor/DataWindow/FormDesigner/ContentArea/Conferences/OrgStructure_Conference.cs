/*
 * Shows the organization structure lookup as a checkable tree in a dialog with OK and Cancel, and
 * reports the nodes the user picks. The constructor lays out the form and builds the tree at once
 * from the ORG_STRUCTURE table, so the lookup is read when the dialog is created. Each node's Name
 * is KeyPrefix plus the row's ORG_STRUCTURE_KEY; the keys passed in are matched on that name and
 * SelectedOrgStructure reports it. MultipleSelection switches the result between all checked nodes
 * and the single selected node. A double click selects the node and raises OrgNodeDoubleClicked
 * for the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Conferences
{
    /// <summary>
    /// Dialog to pick one or more nodes of the organization structure tree. Nodes are keyed
    /// "ORG_STRUCTURE_&lt;key&gt;"; the nodes given to the constructor start selected.
    /// </summary>
    public class OrgStructure_Conference : Form
    {
        /// <summary>
        /// For example, the row with ORG_STRUCTURE_KEY 42 becomes the node named
        /// "ORG_STRUCTURE_42".
        /// </summary>
        public const string KeyPrefix = "ORG_STRUCTURE_";

        public event EventHandler OrgNodeDoubleClicked;

        private readonly TreeView mTree = new TreeView();
        private readonly string[] mInitialKeys;
        private bool mMultipleSelection = true;

        public OrgStructure_Conference(string[] aSelectedNodeKeys)
        {
            // A null array is treated as no preselected nodes.
            mInitialKeys = aSelectedNodeKeys ?? new string[0];
            Text = "Organization Structure";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 420);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            mTree.Dock = DockStyle.Fill;
            mTree.HideSelection = false;
            mTree.CheckBoxes = true;
            mTree.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e)
            {
                // The clicked node is selected before the event, so a handler reading
                // SelectedOrgStructure in single selection gets that node.
                mTree.SelectedNode = e.Node;
                if (OrgNodeDoubleClicked != null)
                {
                    OrgNodeDoubleClicked(this, EventArgs.Empty);
                }
            };
            // The panel flows right to left, so Cancel, added first, sits at the right edge with
            // OK to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(mTree);
            // The panel is added after the tree, so the bottom-docked panel takes its strip before
            // the fill-docked tree takes the rest.
            Controls.Add(buttons);
            BuildTree();
        }

        private void BuildTree()
        {
            DataSet orgs = RISDataStore.getInstance().getLookupTable("OrganizationStructure") as DataSet;
            if (orgs == null || !orgs.Tables.Contains("ORG_STRUCTURE"))
            {
                return;
            }
            DataTable table = orgs.Tables["ORG_STRUCTURE"];
            // Every node is created before any is attached, so a child row listed before its
            // parent still finds that parent.
            Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
            foreach (DataRow row in table.Rows)
            {
                string key = KeyPrefix + row["ORG_STRUCTURE_KEY"];
                nodes[key] = new TreeNode(Convert.ToString(row["DESCRIPTION"])) { Name = key };
            }
            foreach (DataRow row in table.Rows)
            {
                TreeNode node = nodes[KeyPrefix + row["ORG_STRUCTURE_KEY"]];
                TreeNode parent;
                // Without a parent column, every row becomes a root.
                object parentKey = table.Columns.Contains("PARENT_ORG_STRUCTURE_KEY") ? row["PARENT_ORG_STRUCTURE_KEY"] : DBNull.Value;
                // A node becomes a root when its parent key is null or unknown, or when the row
                // names itself as parent. For example, key 5 with parent 2 goes under
                // "ORG_STRUCTURE_2".
                if (parentKey != DBNull.Value && nodes.TryGetValue(KeyPrefix + parentKey, out parent) && parent != node)
                {
                    parent.Nodes.Add(node);
                }
                else
                {
                    mTree.Nodes.Add(node);
                }
            }
            // Unknown and null keys are skipped. Every matching node is checked and scrolled into
            // view, and the last match ends up as SelectedNode, which single selection returns.
            foreach (string key in mInitialKeys)
            {
                TreeNode node;
                if (key != null && nodes.TryGetValue(key, out node))
                {
                    node.Checked = true;
                    node.EnsureVisible();
                    mTree.SelectedNode = node;
                }
            }
        }

        /// <summary>
        /// With single selection the tree shows no check boxes and the selected node is the choice.
        /// </summary>
        public bool MultipleSelection
        {
            get { return mMultipleSelection; }
            set
            {
                mMultipleSelection = value;
                mTree.CheckBoxes = value;
            }
        }

        /// <summary>
        /// The chosen nodes: key ("ORG_STRUCTURE_&lt;key&gt;") and text.
        /// </summary>
        public List<KeyValuePair<string, string>> SelectedOrgStructure
        {
            get
            {
                if (!mMultipleSelection)
                {
                    TreeNode node = mTree.SelectedNode;
                    // In single selection with nothing selected, the result is an empty list.
                    return node == null ? new List<KeyValuePair<string, string>>() : new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(node.Name, node.Text) };
                }
                // The list is in depth-first order, each parent before its children, and holds
                // only the checked nodes.
                return AllNodes(mTree.Nodes).Where(n => n.Checked).Select(n => new KeyValuePair<string, string>(n.Name, n.Text)).ToList();
            }
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection aNodes)
        {
            foreach (TreeNode node in aNodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }
    }
}
