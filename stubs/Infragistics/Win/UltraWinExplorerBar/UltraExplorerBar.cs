// Part of the Infragistics stand-in: an explorer/list bar: groups with a header each, whose items (links) or container control show when the group is expanded or selected.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum UltraExplorerBarStyle { Default, ExplorerBar, Listbar, OutlookNavigationPane, VisualStudio2005Toolbox }

    public enum GroupStyle { Default, SmallImagesWithText, LargeImagesWithText, LargeImagesOnly, ControlContainer }

    public enum AnimationSpeed { Default, Slow, Medium, Fast, UltraFast }

    public class UltraExplorerBar : Panel, ISupportInitialize
    {
        private readonly UltraExplorerBarGroupsCollection mGroups;
        private UltraExplorerBarGroup mSelectedGroup;
        private UltraExplorerBarItem mActiveItem;
        private int mInit;
        private bool mLayoutPosted;
        // The bar scrolls its groups itself: they lie one under the other from the scroll bar's value.
        private readonly VScrollBar mScrollBar = new VScrollBar { Visible = false };
        private List<Control> mOrder = new List<Control>();
        private WheelFilter mWheel;

        public UltraExplorerBar()
        {
            mGroups = new UltraExplorerBarGroupsCollection(this);
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
            mScrollBar.ValueChanged += delegate { PerformLayout(); };
            Controls.Add(mScrollBar);
        }

        public event ItemEventHandler ItemClick;
        public event ItemEventHandler ActiveItemChanged;
        public event GroupEventHandler SelectedGroupChanged;
        public event GroupEventHandler GroupClick;
        public event CancelableGroupEventHandler SelectedGroupChanging;

        public UltraExplorerBarGroupsCollection Groups { get { return mGroups; } }
        /// <summary>
        /// GroupSettings and ItemSettings are only stored in this stub: their drag, edit, drop,
        /// expansion indicator, tool tip and group style values never change what Build shows,
        /// whereas Infragistics uses them for dragging, in-place editing, tool tips and image size.
        /// </summary>
        public GroupSettings GroupSettings { get; } = new GroupSettings();
        public ItemSettings ItemSettings { get; } = new ItemSettings();
        /// <summary>
        /// Only whether Style is Listbar or OutlookNavigationPane matters here (see IsListbar);
        /// every other value lays groups out as expandable sections, without the distinct look
        /// Infragistics gives each style.
        /// </summary>
        public UltraExplorerBarStyle Style { get; set; }
        /// <summary>
        /// AnimationEnabled and AnimationSpeed are ignored: groups open and close at once here,
        /// whereas Infragistics can animate them.
        /// </summary>
        public bool AnimationEnabled { get; set; }
        public AnimationSpeed AnimationSpeed { get; set; }
        /// <summary>
        /// NavigationAllowGroupReorder and NavigationCurrentGroupAreaHeaderVisible are only stored:
        /// groups cannot be dragged into another order, and no header is shown over the open
        /// group's area, unlike in the Infragistics navigation pane.
        /// </summary>
        public bool NavigationAllowGroupReorder { get; set; }
        public bool NavigationCurrentGroupAreaHeaderVisible { get; set; }
        /// <summary>
        /// UseOsThemes, UseAppStyling and StyleSetName are only stored and never change the
        /// drawing, unlike Infragistics, which styles the bar by them.
        /// </summary>
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }

        private bool IsListbar { get { return Style == UltraExplorerBarStyle.Listbar || Style == UltraExplorerBarStyle.OutlookNavigationPane; } }

        /// <summary>The open group (the only one whose content shows in list bar style).</summary>
        public UltraExplorerBarGroup SelectedGroup
        {
            get
            {
                if (mSelectedGroup != null && mGroups.Contains(mSelectedGroup) && mSelectedGroup.Visible) return mSelectedGroup;
                foreach (UltraExplorerBarGroup g in mGroups)
                {
                    if (g.Visible) return g;
                }
                return null;
            }
            set { SelectGroup(value); }
        }

        public UltraExplorerBarItem ActiveItem
        {
            get { return mActiveItem; }
            set
            {
                if (mActiveItem == value) return;
                mActiveItem = value;
                if (ActiveItemChanged != null && value != null) ActiveItemChanged(this, new ItemEventArgs(value));
            }
        }

        internal void SelectGroup(UltraExplorerBarGroup group)
        {
            if (group == mSelectedGroup) return;
            if (SelectedGroupChanging != null)
            {
                CancelableGroupEventArgs e = new CancelableGroupEventArgs(group);
                SelectedGroupChanging(this, e);
                if (e.Cancel) return;
            }
            mSelectedGroup = group;
            Relayout();
            if (SelectedGroupChanged != null) SelectedGroupChanged(this, new GroupEventArgs(group));
        }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            Relayout();
        }

        internal void Relayout()
        {
            if (mInit > 0) return;
            if (IsHandleCreated)
            {
                if (mLayoutPosted) return;
                mLayoutPosted = true;
                BeginInvoke(new Action(() => { mLayoutPosted = false; Build(); }));
            }
            else
            {
                Build();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (mWheel == null)
            {
                mWheel = new WheelFilter(this);
                Application.AddMessageFilter(mWheel);
            }
            Build();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mWheel != null) Application.RemoveMessageFilter(mWheel);
            mWheel = null;
            base.Dispose(disposing);
        }

        /// <summary>Lays the groups out: a header per group, then its content when it is open.</summary>
        private void Build()
        {
            SuspendLayout();
            try
            {
                List<Control> keep = new List<Control> { mScrollBar };
                foreach (UltraExplorerBarGroup g in mGroups)
                {
                    if (g.Container != null) keep.Add(g.Container);
                }
                foreach (Control c in new List<Control>(ControlsOf(this)))
                {
                    if (!keep.Contains(c))
                    {
                        Controls.Remove(c);
                        c.Dispose();
                    }
                }
                UltraExplorerBarGroup selected = SelectedGroup;
                List<Control> order = new List<Control>();
                foreach (UltraExplorerBarGroup g in mGroups)
                {
                    if (!g.Visible)
                    {
                        if (g.Container != null) g.Container.Visible = false;
                        continue;
                    }
                    UltraExplorerBarGroup captured = g;
                    // Headers are plain flat buttons with neither image nor expansion indicator,
                    // unlike the drawn group headers of Infragistics.
                    Button header = new Button
                    {
                        Text = g.Text, TextAlign = ContentAlignment.MiddleLeft, Height = Font.Height + 10, Dock = IsListbar ? DockStyle.Top : DockStyle.None, FlatStyle = FlatStyle.Flat,
                        BackColor = g == selected ? SystemColors.GradientActiveCaption : SystemColors.Control, Tag = g
                    };
                    header.Click += delegate
                    {
                        if (GroupClick != null) GroupClick(this, new GroupEventArgs(captured));
                        if (IsListbar) SelectGroup(captured);
                        else
                        {
                            captured.Expanded = !captured.Expanded;
                            mSelectedGroup = captured;
                        }
                    };
                    order.Add(header);
                    bool open = IsListbar ? g == selected : g.Expanded;
                    Control content = g.Container;
                    if (content == null && g.Items.Count > 0)
                    {
                        // Items always show as one column of link labels, with the image at the
                        // left, whatever the group's GroupStyle, unlike Infragistics, where the
                        // style picks small or large images.
                        FlowLayoutPanel links = new LinksPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(8, 2, 2, 4) };
                        foreach (UltraExplorerBarItem item in g.Items)
                        {
                            if (!item.Visible) continue;
                            UltraExplorerBarItem it = item;
                            // The item's ToolTipText is never shown here, unlike Infragistics,
                            // which shows it when the pointer rests on the item.
                            LinkLabel link = new LinkLabel { Text = item.Text, AutoSize = true, Tag = item, Enabled = item.Enabled, Image = item.Image, ImageAlign = ContentAlignment.MiddleLeft };
                            link.LinkClicked += delegate { OnItemClicked(it); };
                            links.Controls.Add(link);
                        }
                        content = links;
                    }
                    if (content != null)
                    {
                        content.Visible = open;
                        content.Dock = IsListbar ? DockStyle.Fill : DockStyle.None;
                        if (open) order.Add(content);
                    }
                }
                for (int i = order.Count - 1; i >= 0; i--)
                {
                    Control c = order[i];
                    if (c.Parent != this) Controls.Add(c);
                    c.BringToFront();
                }
                if (IsListbar)
                {
                    foreach (Control c in order)
                    {
                        if (c.Dock == DockStyle.Fill) c.BringToFront();
                    }
                }
                mOrder = order;
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        /// <summary>Lays the groups one under the other, from the scroll position; the scroll bar shows when they are taller than the bar.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            SuspendLayout();
            try
            {
                int height = 0;
                foreach (Control c in mOrder) height += c.Height;
                int page = ClientSize.Height;
                mScrollBar.Visible = !IsListbar && height > page;
                if (!mScrollBar.Visible) height = page;
                mScrollBar.SetBounds(ClientSize.Width - mScrollBar.Width, 0, mScrollBar.Width, page);
                mScrollBar.Maximum = Math.Max(0, height - 1);
                mScrollBar.LargeChange = Math.Max(1, page);
                mScrollBar.SmallChange = Font.Height;
                int top = Math.Max(0, Math.Min(mScrollBar.Value, height - page));
                if (mScrollBar.Value != top) mScrollBar.Value = top;
                if (IsListbar) return;
                int width = ClientSize.Width - (mScrollBar.Visible ? mScrollBar.Width : 0);
                foreach (Control c in mOrder)
                {
                    c.SetBounds(0, -top, width, c.Height);
                    top -= c.Height;
                }
            }
            finally
            {
                ResumeLayout(false);
            }
        }

        /// <summary>Scrolls by so many pixels (down when positive), within the groups' height.</summary>
        internal void ScrollBy(int pixels)
        {
            if (!mScrollBar.Visible) return;
            mScrollBar.Value = Math.Max(0, Math.Min(mScrollBar.Value + pixels, mScrollBar.Maximum - mScrollBar.LargeChange + 1));
        }

        /// <summary>The links of the open groups, top to bottom.</summary>
        private List<LinkLabel> Links()
        {
            List<LinkLabel> links = new List<LinkLabel>();
            foreach (Control c in mOrder)
            {
                if (!(c is LinksPanel)) continue;
                foreach (Control l in c.Controls)
                {
                    if (l is LinkLabel && l.Enabled) links.Add((LinkLabel)l);
                }
            }
            return links;
        }

        private void FocusLink(LinkLabel link)
        {
            int top = link.Parent.Top + link.Top;
            if (top < 0) ScrollBy(top);
            else if (top + link.Height > ClientSize.Height) ScrollBy(top + link.Height - ClientSize.Height);
            link.Focus();
        }

        /// <summary>The focus given to the bar goes to the active item's link, or else the first link in view.</summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            LinkLabel first = null;
            foreach (LinkLabel l in Links())
            {
                if (l.Tag == mActiveItem) first = l;
                if (first == null && l.Parent.Top + l.Bottom > 0) first = l;
            }
            if (first != null) FocusLink(first);
        }

        /// <summary>On a focused link the arrow keys move to the link above or below it, Enter runs its item.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            List<LinkLabel> links = Links();
            int i = links.FindIndex(l => l.Focused);
            if (i >= 0 && (keyData == Keys.Up || keyData == Keys.Down))
            {
                i += keyData == Keys.Down ? 1 : -1;
                if (i >= 0 && i < links.Count) FocusLink(links[i]);
                return true;
            }
            if (i >= 0 && keyData == Keys.Enter)
            {
                OnItemClicked((UltraExplorerBarItem)links[i].Tag);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>The wheel turns the bar under the pointer (the message goes to the focused control), unless another window has the focus.</summary>
        private class WheelFilter : IMessageFilter
        {
            private readonly UltraExplorerBar mBar;

            public WheelFilter(UltraExplorerBar bar)
            {
                mBar = bar;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != 0x20A || !mBar.Visible || !mBar.ClientRectangle.Contains(mBar.PointToClient(MousePosition))) return false;
                Control focused = FromChildHandle(m.HWnd);
                if (focused != null && focused.TopLevelControl != mBar.TopLevelControl) return false;
                mBar.ScrollBy(-(short)((long)m.WParam >> 16) * SystemInformation.MouseWheelScrollLines * mBar.Font.Height / 120);
                return true;
            }
        }

        /// <summary>A group's links, one under the other; as tall as they reach (a long text wraps to the width, taking more lines).</summary>
        private class LinksPanel : FlowLayoutPanel
        {
            protected override void OnLayout(LayoutEventArgs e)
            {
                base.OnLayout(e);
                int bottom = 0;
                foreach (Control c in Controls) bottom = Math.Max(bottom, c.Bottom + c.Margin.Bottom);
                if (Dock == DockStyle.Fill || Height == bottom + Padding.Bottom) return;
                Height = bottom + Padding.Bottom;
                // The groups below move down once the bar lays them out again.
                Control bar = Parent;
                if (bar != null && bar.IsHandleCreated) bar.BeginInvoke(new Action(() => bar.PerformLayout()));
            }
        }

        private static IEnumerable<Control> ControlsOf(Control c)
        {
            foreach (Control child in c.Controls) yield return child;
        }

        internal void OnItemClicked(UltraExplorerBarItem item)
        {
            ActiveItem = item;
            if (ItemClick != null) ItemClick(this, new ItemEventArgs(item));
        }
    }

    public class GroupSettings
    {
        public DefaultableBoolean AllowDrag { get; set; }
        public DefaultableBoolean AllowEdit { get; set; }
        public DefaultableBoolean AllowItemDrop { get; set; }
        public DefaultableBoolean ShowExpansionIndicator { get; set; }
        public GroupStyle Style { get; set; }
    }

    public class ItemSettings
    {
        public DefaultableBoolean AllowDrag { get; set; }
        public DefaultableBoolean AllowEdit { get; set; }
        public DefaultableBoolean ShowToolTips { get; set; }
    }

    public class UltraExplorerBarGroup : IKeyedSubObject
    {
        private readonly UltraExplorerBarItemsCollection mItems;
        private string mText;
        private bool mVisible = true, mExpanded = true;
        private Control mContainer;
        internal UltraExplorerBar mBar;

        public UltraExplorerBarGroup()
        {
            mItems = new UltraExplorerBarItemsCollection(this);
        }

        public UltraExplorerBarGroup(string key, string text) : this()
        {
            Key = key;
            mText = text;
        }

        public string Key { get; set; }
        public object Tag { get; set; }
        public GroupSettings Settings { get; } = new GroupSettings();
        public UltraExplorerBarItemsCollection Items { get { return mItems; } }
        public UltraExplorerBar ExplorerBar { get { return mBar; } }
        public int Index { get { return mBar == null ? -1 : mBar.Groups.IndexOf(this); } }

        public string Text { get { return mText ?? Key ?? string.Empty; } set { mText = value; Changed(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; Changed(); } }
        public bool Expanded { get { return mExpanded; } set { mExpanded = value; Changed(); } }

        /// <summary>The control shown as the group's content (ControlContainer style).</summary>
        public Control Container
        {
            get { return mContainer; }
            set { mContainer = value; Changed(); }
        }

        public bool Selected
        {
            get { return mBar != null && mBar.SelectedGroup == this; }
            set { if (value && mBar != null) mBar.SelectGroup(this); }
        }

        internal void Changed()
        {
            if (mBar != null) mBar.Relayout();
        }
    }

    public class UltraExplorerBarItem : IKeyedSubObject
    {
        private string mText;
        private bool mVisible = true, mEnabled = true;
        internal UltraExplorerBarGroup mGroup;

        public UltraExplorerBarItem()
        {
        }

        public UltraExplorerBarItem(string key, string text)
        {
            Key = key;
            mText = text;
        }

        public string Key { get; set; }
        public object Tag { get; set; }
        public Image Image { get; set; }
        public string ToolTipText { get; set; }
        public ItemSettings Settings { get; } = new ItemSettings();
        public UltraExplorerBarGroup Group { get { return mGroup; } }
        public string Text { get { return mText ?? Key ?? string.Empty; } set { mText = value; Changed(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; Changed(); } }
        public bool Enabled { get { return mEnabled; } set { mEnabled = value; Changed(); } }

        public bool Active
        {
            get { return mGroup != null && mGroup.ExplorerBar != null && mGroup.ExplorerBar.ActiveItem == this; }
            set { if (value && mGroup != null && mGroup.ExplorerBar != null) mGroup.ExplorerBar.ActiveItem = this; }
        }

        private void Changed()
        {
            if (mGroup != null) mGroup.Changed();
        }
    }

    public class UltraExplorerBarGroupsCollection : KeyedCollectionBase<UltraExplorerBarGroup>
    {
        private readonly UltraExplorerBar mBar;

        internal UltraExplorerBarGroupsCollection(UltraExplorerBar bar)
        {
            mBar = bar;
        }

        public UltraExplorerBarGroup Add()
        {
            return Add(new UltraExplorerBarGroup());
        }

        public UltraExplorerBarGroup Add(string key, string text)
        {
            return Add(new UltraExplorerBarGroup(key, text));
        }

        public UltraExplorerBarGroup Add(UltraExplorerBarGroup group)
        {
            group.mBar = mBar;
            if (group.Container != null && group.Container.Parent != mBar) mBar.Controls.Add(group.Container);
            InternalAdd(group);
            mBar.Relayout();
            return group;
        }

        public void AddRange(UltraExplorerBarGroup[] groups)
        {
            foreach (UltraExplorerBarGroup g in groups) Add(g);
        }

        public void Remove(UltraExplorerBarGroup group)
        {
            if (InternalRemove(group)) mBar.Relayout();
        }

        public void Clear()
        {
            InternalClear();
            mBar.Relayout();
        }
    }

    public class UltraExplorerBarItemsCollection : KeyedCollectionBase<UltraExplorerBarItem>
    {
        private readonly UltraExplorerBarGroup mGroup;

        internal UltraExplorerBarItemsCollection(UltraExplorerBarGroup group)
        {
            mGroup = group;
        }

        public UltraExplorerBarItem Add()
        {
            return Add(new UltraExplorerBarItem());
        }

        public UltraExplorerBarItem Add(string key, string text)
        {
            return Add(new UltraExplorerBarItem(key, text));
        }

        public UltraExplorerBarItem Add(UltraExplorerBarItem item)
        {
            item.mGroup = mGroup;
            InternalAdd(item);
            mGroup.Changed();
            return item;
        }

        public void AddRange(UltraExplorerBarItem[] items)
        {
            foreach (UltraExplorerBarItem i in items) Add(i);
        }

        public void Remove(UltraExplorerBarItem item)
        {
            if (InternalRemove(item)) mGroup.Changed();
        }

        public void Clear()
        {
            InternalClear();
            mGroup.Changed();
        }
    }

    /// <summary>The panel that holds a ControlContainer group's controls.</summary>
    public class UltraExplorerBarContainerControl : Panel
    {
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item) { Item = item; }
        public UltraExplorerBarItem Item { get; private set; }
    }

    public class GroupEventArgs : EventArgs
    {
        public GroupEventArgs(UltraExplorerBarGroup group) { Group = group; }
        public UltraExplorerBarGroup Group { get; private set; }
    }

    public class CancelableGroupEventArgs : CancelEventArgs
    {
        public CancelableGroupEventArgs(UltraExplorerBarGroup group) { Group = group; }
        public UltraExplorerBarGroup Group { get; private set; }
    }

    public delegate void ItemEventHandler(object sender, ItemEventArgs e);
    public delegate void GroupEventHandler(object sender, GroupEventArgs e);
    public delegate void CancelableGroupEventHandler(object sender, CancelableGroupEventArgs e);
}
