/*
 * Puts a search text box above an UltraTree. Each text change trims the text and runs a recursive
 * filter that sets node visibility bottom-up inside one update. AfterActivate is forwarded as
 * OnAfterNodeActivated with this control as sender. AfterCheck copies a node's check state to all
 * its descendants when CheckRecursively is set, and mChecking stops the AfterCheck events raised
 * by that copy from starting copies of their own. SelectedNodesKeys walks every node depth-first
 * through AllNodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;

namespace Velneto.LandeTor.r2Common.Controls.SearchTreeView
{
    /// <summary>
    /// A tree with a search box above it: while text is typed, only the nodes whose text holds it
    /// (and the nodes above them) stay visible. With check boxes, SelectedNodesKeys are the keys
    /// of the checked nodes; CheckRecursively checks a node's children with it.
    /// </summary>
    public class UltraSearchTree : UserControl
    {
        public delegate void AfterNodeActivatedHandler(object sender, NodeEventArgs e);

        public event AfterNodeActivatedHandler OnAfterNodeActivated;

        private readonly TextBox mSearchBox = new TextBox { Dock = DockStyle.Top };
        private readonly UltraTree mTree = new UltraTree { Dock = DockStyle.Fill };
        /// <summary>
        /// True only while CheckChildren is assigning check states.
        /// </summary>
        private bool mChecking;

        public UltraSearchTree()
        {
            // The Fill tree is added before the Top search box, so the box takes its strip and the
            // tree fills the rest.
            Controls.Add(mTree);
            Controls.Add(mSearchBox);
            mSearchBox.TextChanged += (s, e) => Filter(mSearchBox.Text.Trim());
            mTree.AfterActivate += (s, e) =>
            {
                AfterNodeActivatedHandler handlers = OnAfterNodeActivated;
                if (handlers != null)
                {
                    handlers(this, e);
                }
            };
            mTree.AfterCheck += (s, e) => CheckChildren(e.TreeNode);
            mTree.MouseMove += (s, e) =>
            {
                // A point over no node clears the tooltip.
                UltraTreeNode node = mTree.GetNodeFromPoint(e.Location);
                if (ExternamToolTipsProvider != null)
                {
                    ExternamToolTipsProvider.SetToolTip(mTree, node == null ? null : node.Text);
                }
            };
        }

        public UltraTree Tree
        {
            get { return mTree; }
        }

        public TreeNodesCollection Nodes
        {
            get { return mTree.Nodes; }
        }

        public bool SearchBoxVisible
        {
            get { return mSearchBox.Visible; }
            set { mSearchBox.Visible = value; }
        }

        public bool CheckRecursively { get; set; }

        /// <summary>Shows the text of the node under the mouse, when set.</summary>
        public ToolTip ExternamToolTipsProvider { get; set; }

        public NodeStyle NodeStyle
        {
            get { return mTree.Override.NodeStyle; }
            set { mTree.Override.NodeStyle = value; }
        }

        public string TreeStyleSetName
        {
            get { return mTree.StyleSetName; }
            set { mTree.StyleSetName = value; }
        }

        /// <summary>The keys of the checked nodes; setting it checks exactly those.</summary>
        public List<string> SelectedNodesKeys
        {
            // Includes nodes hidden by the filter, in depth-first order; Indeterminate nodes are
            // not counted.
            get { return AllNodes(mTree.Nodes).Where(n => n.CheckedState == CheckState.Checked).Select(n => n.Key).ToList(); }
            set
            {
                // Null unchecks every node. Parents are visited before their descendants, so even
                // when CheckRecursively copies a parent's state down, each descendant is then set
                // from the keys, and the result matches the keys exactly.
                List<string> keys = value ?? new List<string>();
                foreach (UltraTreeNode node in AllNodes(mTree.Nodes))
                {
                    node.CheckedState = keys.Contains(node.Key) ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        public void ExpandAll()
        {
            mTree.ExpandAll();
        }

        /// <summary>
        /// Lazy pre-order walk: each node is yielded before all of its descendants.
        /// </summary>
        private static IEnumerable<UltraTreeNode> AllNodes(TreeNodesCollection aNodes)
        {
            foreach (UltraTreeNode node in aNodes)
            {
                yield return node;
                foreach (UltraTreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        /// <summary>Shows the nodes that hold the text or have a node below that does; all when empty.</summary>
        private bool Filter(TreeNodesCollection aNodes, string aText)
        {
            bool anyShown = false;
            foreach (UltraTreeNode node in aNodes)
            {
                // Children are filtered first, so a parent can stay visible because of a match
                // below it.
                bool below = Filter(node.Nodes, aText);
                // Case-insensitive in the current culture. For "card" in Imaging > Cardiology >
                // Echo, Echo is hidden, Cardiology matches, and Imaging stays visible and
                // expanded. Empty text shows every node.
                bool shown = aText.Length == 0 || below || (node.Text ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0;
                node.Visible = shown;
                // Only nodes with a match below them are expanded; clearing the text shows all
                // nodes again but leaves them expanded.
                if (below && aText.Length > 0)
                {
                    node.Expanded = true;
                }
                anyShown |= shown;
            }
            return anyShown;
        }

        private void Filter(string aText)
        {
            // Suspends painting while many nodes change visibility.
            mTree.BeginUpdate();
            Filter(mTree.Nodes, aText);
            mTree.EndUpdate();
        }

        private void CheckChildren(UltraTreeNode aNode)
        {
            // Returns at once when recursion is off, when a copy is already running (its own
            // assignments raise AfterCheck again), or when there is no node.
            if (!CheckRecursively || mChecking || aNode == null)
            {
                return;
            }
            // AllNodes reaches every descendant directly, so the flag can safely suppress the
            // nested events.
            mChecking = true;
            foreach (UltraTreeNode child in AllNodes(aNode.Nodes))
            {
                child.CheckedState = aNode.CheckedState;
            }
            mChecking = false;
        }
    }
}
