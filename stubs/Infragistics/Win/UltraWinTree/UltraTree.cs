// Part of the Infragistics stand-in: a tree control: keeps UltraTreeNodes and shows them in a hosted TreeView (check boxes, images, selection, sorting).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public class UltraTree : Control, ISupportInitialize
    {
        private readonly TreeView mView;
        private readonly TreeNodesCollection mNodes;
        private readonly SelectedNodesCollection mSelected = new SelectedNodesCollection();
        private readonly ImageList mImages = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        private readonly Dictionary<object, string> mImageKeys = new Dictionary<object, string>();
        private ImageList mUserImages;
        private UltraTreeNode mActiveNode;
        private bool mSyncing;
        private int mInit;

        public UltraTree()
        {
            mNodes = new TreeNodesCollection(this, null);
            Override = new UltraTreeOverride(ApplySort);
            mView = new TreeView { Dock = DockStyle.Fill, HideSelection = false, ImageList = mImages, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            Controls.Add(mView);
            mView.AfterSelect += View_AfterSelect;
            mView.BeforeCheck += View_BeforeCheck;
            mView.AfterCheck += View_AfterCheck;
            mView.BeforeExpand += delegate (object s, TreeViewCancelEventArgs e) { e.Cancel = !RaiseCancelable(BeforeExpand, e.Node); };
            mView.AfterExpand += delegate (object s, TreeViewEventArgs e) { Raise(AfterExpand, e.Node); };
            mView.BeforeCollapse += delegate (object s, TreeViewCancelEventArgs e) { e.Cancel = !RaiseCancelable(BeforeCollapse, e.Node); };
            mView.AfterCollapse += delegate (object s, TreeViewEventArgs e) { Raise(AfterCollapse, e.Node); };
            mView.MouseDown += delegate (object s, MouseEventArgs e) { OnMouseDown(e); };
            mView.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
            mView.MouseClick += delegate (object s, MouseEventArgs e) { OnMouseClick(e); };
            mView.MouseMove += delegate (object s, MouseEventArgs e) { OnMouseMove(e); };
            mView.Click += delegate (object s, EventArgs e) { OnClick(new MouseEventArgs(Control.MouseButtons, 1, PointToClient(Cursor.Position).X, PointToClient(Cursor.Position).Y, 0)); };
            mView.DoubleClick += delegate (object s, EventArgs e) { OnDoubleClick(e); };
            mView.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
            mView.KeyUp += delegate (object s, KeyEventArgs e) { OnKeyUp(e); };
            mView.KeyPress += delegate (object s, KeyPressEventArgs e) { OnKeyPress(e); };
        }

        public event AfterNodeSelectEventHandler AfterSelect;
        public event BeforeNodeSelectEventHandler BeforeSelect;
        public event AfterNodeChangedEventHandler AfterCheck;
        public event BeforeCheckEventHandler BeforeCheck;
        public event AfterNodeChangedEventHandler AfterActivate;
        public event AfterNodeChangedEventHandler AfterExpand;
        public event AfterNodeChangedEventHandler AfterCollapse;
        public event BeforeNodeChangedEventHandler BeforeExpand;
        public event BeforeNodeChangedEventHandler BeforeCollapse;

        public TreeNodesCollection Nodes { get { return mNodes; } }
        public SelectedNodesCollection SelectedNodes { get { return mSelected; } }
        public UltraTreeOverride Override { get; private set; }
        public bool HideSelection { get { return mView.HideSelection; } set { mView.HideSelection = value; } }
        public bool Scrollable { get { return mView.Scrollable; } set { mView.Scrollable = value; } }
        /// <summary>
        /// UseAppStyling, StyleSetName and UseOsThemes are only stored in this stub and change
        /// nothing that is drawn, unlike Infragistics, where they choose the application style and
        /// theme drawing.
        /// </summary>
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool ShowRootLines { get { return mView.ShowRootLines; } set { mView.ShowRootLines = value; } }
        /// <summary>
        /// Only stored here: the hosted TreeView always keeps its fixed single border, whereas in
        /// Infragistics this property sets the control's border.
        /// </summary>
        public Infragistics.Win.UIElementBorderStyle BorderStyle { get; set; }
        public bool FullRowSelect { get { return mView.FullRowSelect; } set { mView.FullRowSelect = value; } }

        /// <summary>The images that nodes refer to by index or key.</summary>
        public ImageList ImageList
        {
            get { return mUserImages; }
            set { mUserImages = value; RebuildView(); }
        }

        public UltraTreeNode ActiveNode
        {
            get { return mActiveNode; }
            set
            {
                mActiveNode = value;
                if (value != null && value.mViewNode != null && mView.SelectedNode != value.mViewNode) mView.SelectedNode = value.mViewNode;
                if (AfterActivate != null && value != null) AfterActivate(this, new NodeEventArgs(value));
            }
        }

        public UltraTreeNode SelectedNode { get { return mSelected.Count > 0 ? mSelected[0] : null; } }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            if (mInit == 0) RebuildView();
        }

        public void BeginUpdate()
        {
            mView.BeginUpdate();
        }

        public void EndUpdate()
        {
            mView.EndUpdate();
        }

        public void ExpandAll()
        {
            mView.ExpandAll();
        }

        public void CollapseAll()
        {
            mView.CollapseAll();
        }

        /// <summary>Finds a node by key anywhere in the tree.</summary>
        public UltraTreeNode GetNodeByKey(string key)
        {
            return Find(mNodes, n => n.Key == key);
        }

        private static UltraTreeNode Find(TreeNodesCollection nodes, Predicate<UltraTreeNode> match)
        {
            foreach (UltraTreeNode n in nodes)
            {
                if (match(n)) return n;
                UltraTreeNode found = Find(n.Nodes, match);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The node under a point of this control.</summary>
        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            TreeNode tn = mView.GetNodeAt(point);
            return tn == null ? null : tn.Tag as UltraTreeNode;
        }

        public UltraTreeNode GetNodeFromPoint(int x, int y)
        {
            return GetNodeFromPoint(new Point(x, y));
        }

        internal void SelectNode(UltraTreeNode node)
        {
            if (node.mViewNode != null) mView.SelectedNode = node.mViewNode;
            else SetSelection(node);
        }

        internal bool OnBeforeCheck(UltraTreeNode node, CheckState newValue)
        {
            if (BeforeCheck == null) return true;
            BeforeCheckEventArgs e = new BeforeCheckEventArgs(node, newValue);
            BeforeCheck(this, e);
            return !e.Cancel;
        }

        internal void OnAfterCheck(UltraTreeNode node)
        {
            if (AfterCheck != null) AfterCheck(this, new NodeEventArgs(node));
        }

        internal void OnNodeAdded(UltraTreeNode node)
        {
            if (mInit > 0) return;
            TreeNodeCollection target = node.Parent == null ? mView.Nodes : node.Parent.mViewNode == null ? null : node.Parent.mViewNode.Nodes;
            if (target == null) return;
            target.Add(MakeViewNode(node));
            ApplyCheckBoxes();
        }

        internal void OnNodeRemoved(UltraTreeNode node)
        {
            mSelected.Remove(node);
            if (mActiveNode == node) mActiveNode = null;
        }

        /// <summary>Rebuilds the whole view from the nodes.</summary>
        internal void RebuildView()
        {
            if (mInit > 0) return;
            mSyncing = true;
            mView.BeginUpdate();
            try
            {
                mView.Nodes.Clear();
                foreach (UltraTreeNode n in mNodes)
                {
                    if (n.Visible) mView.Nodes.Add(MakeViewNode(n));
                }
                ApplyCheckBoxes();
                if (mActiveNode != null && mActiveNode.mViewNode != null) mView.SelectedNode = mActiveNode.mViewNode;
            }
            finally
            {
                mView.EndUpdate();
                mSyncing = false;
            }
        }

        private TreeNode MakeViewNode(UltraTreeNode node)
        {
            TreeNode tn = new TreeNode(node.Text) { Tag = node };
            node.mViewNode = tn;
            FillViewNode(node);
            foreach (UltraTreeNode child in node.Nodes)
            {
                if (child.Visible) tn.Nodes.Add(MakeViewNode(child));
            }
            return tn;
        }

        internal void UpdateViewNode(UltraTreeNode node)
        {
            bool old = mSyncing;
            mSyncing = true;
            try
            {
                FillViewNode(node);
                ApplyCheckBoxes();
            }
            finally
            {
                mSyncing = old;
            }
        }

        private void FillViewNode(UltraTreeNode node)
        {
            TreeNode tn = node.mViewNode;
            if (tn == null) return;
            tn.Text = node.Text;
            // Only Checked gives a ticked box, so an Indeterminate node shows as unchecked in this
            // stub, while Infragistics draws a third state for CheckBoxTriState nodes.
            tn.Checked = node.CheckedState == CheckState.Checked;
            Appearance a = node.Override.NodeAppearanceOrNull ?? Override.NodeAppearanceOrNull;
            if (a != null)
            {
                if (!a.BackColor.IsEmpty) tn.BackColor = a.BackColor;
                if (!a.ForeColor.IsEmpty) tn.ForeColor = a.ForeColor;
                if (a.FontData.ShouldSerialize()) tn.NodeFont = a.FontData.CreateFont(Font);
            }
            if (!node.Enabled) tn.ForeColor = SystemColors.GrayText;
            // Only the first entry of LeftImages is shown here, unlike Infragistics, which draws
            // each of the node's left images before its text.
            string key = node.LeftImages.Count > 0 ? ImageKeyOf(node.LeftImages[0]) : null;
            tn.ImageKey = tn.SelectedImageKey = key ?? string.Empty;
        }

        private string ImageKeyOf(object image)
        {
            Image img = image as Image;
            if (img == null && mUserImages != null)
            {
                if (image is int && (int)image >= 0 && (int)image < mUserImages.Images.Count) img = mUserImages.Images[(int)image];
                else if (image is string && mUserImages.Images.ContainsKey((string)image)) img = mUserImages.Images[(string)image];
            }
            if (img == null) return null;
            string key;
            if (!mImageKeys.TryGetValue(img, out key))
            {
                key = "img" + mImageKeys.Count;
                mImageKeys[img] = key;
                mImages.Images.Add(key, img);
            }
            return key;
        }

        /// <summary>Check boxes show when any node has the CheckBox style; other nodes refuse checking.</summary>
        private void ApplyCheckBoxes()
        {
            // A WinForms TreeView draws check boxes on every node or on none, so once one node
            // asks for them all nodes get a box, unlike Infragistics, where only nodes with a
            // check box style draw one.
            bool any = Override.NodeStyle == NodeStyle.CheckBox || Find(mNodes, n => n.Override.NodeStyle == NodeStyle.CheckBox || n.Override.NodeStyle == NodeStyle.CheckBoxTriState) != null;
            if (mView.CheckBoxes != any) mView.CheckBoxes = any;
        }

        private bool HasCheckBox(UltraTreeNode node)
        {
            NodeStyle style = node.Override.NodeStyle != NodeStyle.Default ? node.Override.NodeStyle : Override.NodeStyle;
            return style == NodeStyle.CheckBox || style == NodeStyle.CheckBoxTriState;
        }

        private void ApplySort()
        {
            // The nodes are sorted only at the moment Sort is set, so nodes added or renamed later
            // stay where they are, unlike Infragistics, which keeps a sorted tree in order.
            if (Override.Sort == SortType.Ascending || Override.Sort == SortType.Descending)
            {
                mNodes.SortBy(Override.SortComparer, Override.Sort == SortType.Descending);
                RebuildView();
            }
        }

        private void View_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (mSyncing) return;
            UltraTreeNode node = e.Node.Tag as UltraTreeNode;
            if (node == null) return;
            if (!HasCheckBox(node) || !node.Enabled || !OnBeforeCheck(node, e.Node.Checked ? CheckState.Unchecked : CheckState.Checked)) e.Cancel = true;
        }

        private void View_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (mSyncing) return;
            UltraTreeNode node = e.Node.Tag as UltraTreeNode;
            if (node == null) return;
            bool old = mSyncing;
            mSyncing = true;
            try
            {
                node.CheckedState = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
            finally
            {
                mSyncing = old;
            }
        }

        private void View_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UltraTreeNode node = e.Node == null ? null : e.Node.Tag as UltraTreeNode;
            if (node == null || mSyncing) return;
            SetSelection(node);
        }

        private void SetSelection(UltraTreeNode node)
        {
            if (BeforeSelect != null)
            {
                BeforeSelectEventArgs be = new BeforeSelectEventArgs(node);
                BeforeSelect(this, be);
                if (be.Cancel) return;
            }
            mSelected.Set(node);
            mActiveNode = node;
            if (AfterActivate != null) AfterActivate(this, new NodeEventArgs(node));
            if (AfterSelect != null) AfterSelect(this, new SelectEventArgs(mSelected));
        }

        private void Raise(AfterNodeChangedEventHandler handler, TreeNode tn)
        {
            UltraTreeNode node = tn == null ? null : tn.Tag as UltraTreeNode;
            if (handler != null && node != null) handler(this, new NodeEventArgs(node));
        }

        private bool RaiseCancelable(BeforeNodeChangedEventHandler handler, TreeNode tn)
        {
            UltraTreeNode node = tn == null ? null : tn.Tag as UltraTreeNode;
            if (handler == null || node == null) return true;
            CancelableNodeEventArgs e = new CancelableNodeEventArgs(node);
            handler(this, e);
            return !e.Cancel;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            mView.Font = Font;
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set { base.ContextMenuStrip = value; mView.ContextMenuStrip = value; }
        }
    }

    public class SelectedNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> mNodes = new List<UltraTreeNode>();

        public int Count { get { return mNodes.Count; } }
        public UltraTreeNode this[int index] { get { return mNodes[index]; } }

        public bool Contains(UltraTreeNode node)
        {
            return mNodes.Contains(node);
        }

        internal void Set(UltraTreeNode node)
        {
            // The selection here holds at most one node, unlike Infragistics, which can keep
            // several selected nodes under extended selection.
            mNodes.Clear();
            if (node != null) mNodes.Add(node);
        }

        internal void Remove(UltraTreeNode node)
        {
            mNodes.Remove(node);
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

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; private set; }
    }

    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; private set; }
    }

    public class BeforeCheckEventArgs : CancelableNodeEventArgs
    {
        public BeforeCheckEventArgs(UltraTreeNode node, CheckState newValue) : base(node) { NewValue = newValue; }
        public CheckState NewValue { get; private set; }
    }

    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; private set; }
    }

    public class BeforeSelectEventArgs : CancelEventArgs
    {
        public BeforeSelectEventArgs(UltraTreeNode node) { Node = node; }
        public UltraTreeNode Node { get; private set; }
    }

    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);
    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);
    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);
    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);
    public delegate void BeforeCheckEventHandler(object sender, BeforeCheckEventArgs e);

    /// <summary>The tree's selection kind (as the alias "Selection" in callers refers to it).</summary>
    public enum Selection { None, Single, Extended, ExtendedAutoDrag, SingleAutoDrag }
}
