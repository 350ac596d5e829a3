// Part of the Infragistics stand-in: a node of an UltraTree (key, text, child nodes, check state, images), mirrored by a WinForms TreeNode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public enum NodeStyle { Default, Standard, CheckBox, CheckBoxTriState, OptionButton, Synchronized }

    public enum SortType { Default, None, Ascending, Descending }

    public class UltraTreeNode
    {
        private readonly TreeNodesCollection mNodes;
        private string mKey, mText;
        private CheckState mCheckedState = CheckState.Unchecked;
        private bool mEnabled = true, mVisible = true;
        internal TreeNodesCollection mParentCollection;
        internal TreeNode mViewNode;

        public UltraTreeNode()
        {
            mNodes = new TreeNodesCollection(null, this);
            // A node's override only refreshes that node's view, so setting Sort on a node does
            // not reorder its children in this stub, unlike Infragistics, where the node's
            // children are sorted.
            Override = new UltraTreeOverride(() => Refresh());
        }

        public UltraTreeNode(string key) : this()
        {
            mKey = key;
        }

        public UltraTreeNode(string key, string text) : this(key)
        {
            mText = text;
        }

        public string Key { get { return mKey; } set { mKey = value; } }
        public object Tag { get; set; }
        public TreeNodesCollection Nodes { get { return mNodes; } }
        public UltraTreeOverride Override { get; private set; }
        public UltraTreeNode Parent { get { return mParentCollection == null ? null : mParentCollection.ParentNode; } }
        public UltraTree Control { get { return mParentCollection == null ? null : mParentCollection.Tree; } }
        public int Index { get { return mParentCollection == null ? -1 : mParentCollection.IndexOf(this); } }
        public int Level { get { int l = 0; for (UltraTreeNode p = Parent; p != null; p = p.Parent) l++; return l; } }
        public string FullPath { get { return Parent == null ? Text : Parent.FullPath + "\\" + Text; } }

        /// <summary>Images shown left of the text (Image objects, or keys/indexes of the tree's image list).</summary>
        public LeftImagesCollection LeftImages { get; } = new LeftImagesCollection();

        public string Text
        {
            get { return mText ?? mKey ?? string.Empty; }
            set { mText = value; Refresh(); }
        }

        public bool Enabled { get { return mEnabled; } set { mEnabled = value; Refresh(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; if (Control != null) Control.RebuildView(); } }

        public CheckState CheckedState
        {
            get { return mCheckedState; }
            set
            {
                if (mCheckedState == value) return;
                UltraTree tree = Control;
                if (tree != null && !tree.OnBeforeCheck(this, value)) return;
                mCheckedState = value;
                Refresh();
                if (tree != null) tree.OnAfterCheck(this);
            }
        }

        public bool Expanded
        {
            get { return mViewNode != null && mViewNode.IsExpanded; }
            set
            {
                if (mViewNode == null) return;
                if (value) mViewNode.Expand();
                else mViewNode.Collapse();
            }
        }

        public bool Selected
        {
            get { UltraTree t = Control; return t != null && t.SelectedNodes.Contains(this); }
            set { UltraTree t = Control; if (t != null && value) t.SelectNode(this); }
        }

        public void ExpandAll()
        {
            if (mViewNode != null) mViewNode.ExpandAll();
        }

        public void CollapseAll()
        {
            if (mViewNode != null) mViewNode.Collapse(false);
        }

        public void Remove()
        {
            if (mParentCollection != null) mParentCollection.Remove(this);
        }

        /// <summary>A copy of the node and its children (not attached to a tree).</summary>
        public UltraTreeNode Clone()
        {
            UltraTreeNode copy = new UltraTreeNode(mKey, mText) { Tag = Tag };
            copy.mCheckedState = mCheckedState;
            copy.mEnabled = mEnabled;
            foreach (object img in LeftImages) copy.LeftImages.Add(img);
            copy.Override.NodeStyle = Override.NodeStyle;
            foreach (UltraTreeNode child in mNodes) copy.Nodes.Add(child.Clone());
            return copy;
        }

        internal void Refresh()
        {
            UltraTree tree = Control;
            if (tree != null && mViewNode != null) tree.UpdateViewNode(this);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class LeftImagesCollection : IEnumerable
    {
        private readonly List<object> mImages = new List<object>();

        public int Count { get { return mImages.Count; } }
        public object this[int index] { get { return mImages[index]; } }

        public int Add(object image)
        {
            mImages.Add(image);
            return mImages.Count - 1;
        }

        public void Clear()
        {
            mImages.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return mImages.GetEnumerator();
        }
    }

    /// <summary>Per-tree or per-node settings: node style (check boxes), appearance and sorting.</summary>
    public class UltraTreeOverride
    {
        private readonly Action mChanged;
        private NodeStyle mNodeStyle;
        private SortType mSort;
        private Appearance mNodeAppearance;

        internal UltraTreeOverride(Action changed)
        {
            mChanged = changed;
        }

        public NodeStyle NodeStyle { get { return mNodeStyle; } set { mNodeStyle = value; mChanged(); } }
        public SortType Sort { get { return mSort; } set { mSort = value; mChanged(); } }
        public IComparer SortComparer { get; set; }
        /// <summary>
        /// ReserveCheckBoxSpace is only stored in this stub and has no effect on the view.
        /// </summary>
        public DefaultableBoolean ReserveCheckBoxSpace { get; set; }
        /// <summary>
        /// Only stored here: the hosted TreeView keeps its own row height, whereas in Infragistics
        /// ItemHeight sets the height of node rows.
        /// </summary>
        public int ItemHeight { get; set; }
        public Appearance NodeAppearance
        {
            get
            {
                if (mNodeAppearance == null)
                {
                    mNodeAppearance = new Appearance();
                    mNodeAppearance.PropertyChanged += delegate { mChanged(); };
                }
                return mNodeAppearance;
            }
            set { mNodeAppearance = value; mChanged(); }
        }

        internal Appearance NodeAppearanceOrNull { get { return mNodeAppearance; } }
    }

    public class TreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> mNodes = new List<UltraTreeNode>();
        private readonly UltraTree mTree;
        private readonly UltraTreeNode mParentNode;

        internal TreeNodesCollection(UltraTree tree, UltraTreeNode parentNode)
        {
            mTree = tree;
            mParentNode = parentNode;
        }

        internal UltraTree Tree { get { return mTree ?? (mParentNode == null ? null : mParentNode.Control); } }
        public UltraTreeNode ParentNode { get { return mParentNode; } }
        public int Count { get { return mNodes.Count; } }
        public UltraTreeNode this[int index] { get { return mNodes[index]; } }

        public UltraTreeNode this[string key]
        {
            get { return mNodes.Find(n => n.Key == key); }
        }

        public UltraTreeNode Add()
        {
            return Add(new UltraTreeNode());
        }

        public UltraTreeNode Add(string key)
        {
            return Add(new UltraTreeNode(key));
        }

        public UltraTreeNode Add(string key, string text)
        {
            return Add(new UltraTreeNode(key, text));
        }

        public UltraTreeNode Add(UltraTreeNode node)
        {
            node.mParentCollection = this;
            mNodes.Add(node);
            UltraTree tree = Tree;
            if (tree != null) tree.OnNodeAdded(node);
            return node;
        }

        public void AddRange(UltraTreeNode[] nodes)
        {
            foreach (UltraTreeNode n in nodes) Add(n);
        }

        public void Insert(int index, UltraTreeNode node)
        {
            node.mParentCollection = this;
            mNodes.Insert(index, node);
            UltraTree tree = Tree;
            if (tree != null) tree.RebuildView();
        }

        public void Remove(UltraTreeNode node)
        {
            if (!mNodes.Remove(node)) return;
            UltraTree tree = Tree;
            if (node.mViewNode != null) node.mViewNode.Remove();
            node.mViewNode = null;
            node.mParentCollection = null;
            if (tree != null) tree.OnNodeRemoved(node);
        }

        public void RemoveAt(int index)
        {
            Remove(mNodes[index]);
        }

        public void Clear()
        {
            foreach (UltraTreeNode n in new List<UltraTreeNode>(mNodes)) Remove(n);
        }

        public bool Contains(UltraTreeNode node)
        {
            return mNodes.Contains(node);
        }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public int IndexOf(UltraTreeNode node)
        {
            return mNodes.IndexOf(node);
        }

        public int IndexOf(string key)
        {
            return mNodes.FindIndex(n => n.Key == key);
        }

        internal void SortBy(IComparer comparer, bool descending)
        {
            mNodes.Sort((a, b) => { int c = comparer != null ? comparer.Compare(a, b) : string.Compare(a.Text, b.Text, StringComparison.CurrentCulture); return descending ? -c : c; });
            foreach (UltraTreeNode n in mNodes) n.Nodes.SortBy(comparer, descending);
        }

        public IEnumerator<UltraTreeNode> GetEnumerator()
        {
            return new List<UltraTreeNode>(mNodes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
