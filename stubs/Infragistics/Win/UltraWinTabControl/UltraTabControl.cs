// Part of the Infragistics stand-in: a tab control: a row of tab headers (with close and new-tab buttons) over the selected tab's page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabs;

namespace Infragistics.Win.UltraWinTabControl
{
    public enum ViewStyle { Default, Standard, Office2003, Office2007, VisualStudio2005, Office2010, Office2013 }

    public class UltraTabControl : Control, ISupportInitialize
    {
        private readonly UltraTabsCollection mTabs;
        private readonly List<KeyValuePair<UltraTab, Rectangle>> mHeaderRects = new List<KeyValuePair<UltraTab, Rectangle>>();
        private readonly UIElement mRoot;
        private UltraTab mSelected;
        private UltraTabSharedControlsPage mShared;
        private Rectangle mCloseRect, mNewRect;
        private int mInit;

        public UltraTabControl()
        {
            mTabs = new UltraTabsCollection(this);
            mRoot = new UIElement(null, this) { Control = this };
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            Padding = new Padding(1, HeaderHeight, 1, 1);
        }

        public event SelectedTabChangingEventHandler SelectedTabChanging;
        public event SelectedTabChangedEventHandler SelectedTabChanged;
        public event TabClosingEventHandler TabClosing;
        public event TabClosedEventHandler TabClosed;
        public event AfterNewTabButtonClickedEventHandler AfterNewTabButtonClicked;

        public UltraTabsCollection Tabs { get { return mTabs; } }
        /// <summary>
        /// AllowTabMoving is only stored; tabs here can never be dragged to a new place, whereas in
        /// the library this setting lets the user drag tabs into a new order.
        /// </summary>
        public bool AllowTabMoving { get; set; }
        public TabCloseButtonLocation CloseButtonLocation { get; set; }
        public TabCloseButtonVisibility TabCloseButtonVisibility { get; set; }
        public NewTabButtonLocation NewTabButtonLocation { get; set; }
        public bool ShowNewTabButtonWithoutTabs { get; set; }
        public DefaultableBoolean ShowPartialTabs { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public DefaultableBoolean UseHotTracking { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public TextRenderingMode TextRenderingMode { get; set; }
        /// <summary>
        /// TabOrientation and ViewStyle are only stored: headers are always drawn in one row along
        /// the top in one plain style, whereas the library places and styles tabs by these
        /// settings.
        /// </summary>
        public TabOrientation TabOrientation { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public IUIElementCreationFilter CreationFilter { get; set; }

        private int HeaderHeight { get { return Font.Height + 8; } }

        /// <summary>The page area below the tab headers.</summary>
        public override Rectangle DisplayRectangle
        {
            get { Rectangle r = ClientRectangle; return new Rectangle(1, HeaderHeight, Math.Max(0, r.Width - 2), Math.Max(0, r.Height - HeaderHeight - 1)); }
        }

        /// <summary>The element tree of the headers: a TabItemUIElement per shown tab.</summary>
        public UIElement UIElement
        {
            get
            {
                // CreationFilter is never applied when this tree is built, and DrawFilter is never
                // called while painting, unlike in the library, where both filters take part in
                // making and drawing the elements.
                ComputeHeaders();
                mRoot.Rect = ClientRectangle;
                mRoot.ChildElements.Clear();
                foreach (KeyValuePair<UltraTab, Rectangle> kv in mHeaderRects)
                {
                    mRoot.ChildElements.Add(new TabItemUIElement(mRoot, kv.Key) { Rect = kv.Value });
                }
                return mRoot;
            }
        }

        public UltraTabSharedControlsPage SharedControlsPage
        {
            get { return mShared; }
            set
            {
                mShared = value;
                if (value != null)
                {
                    if (value.Parent != this) Controls.Add(value);
                    value.Dock = DockStyle.Fill;
                    value.SendToBack();
                }
            }
        }

        public UltraTab SelectedTab
        {
            get { return mSelected; }
            set { Select(value, false); }
        }

        public UltraTab ActiveTab
        {
            get { return mSelected; }
            set { SelectedTab = value; }
        }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            if (mInit == 0)
            {
                foreach (UltraTab t in mTabs) AttachPage(t);
                if (mSelected == null) SelectFirstVisible();
                ShowSelectedPage();
            }
        }

        private bool Select(UltraTab tab, bool byUser)
        {
            if (tab == mSelected) return true;
            if (SelectedTabChanging != null)
            {
                SelectedTabChangingEventArgs e = new SelectedTabChangingEventArgs(tab);
                SelectedTabChanging(this, e);
                if (e.Cancel) return false;
            }
            UltraTab previous = mSelected;
            mSelected = tab;
            ShowSelectedPage();
            Invalidate();
            if (SelectedTabChanged != null) SelectedTabChanged(this, new SelectedTabChangedEventArgs(previous, tab));
            return true;
        }

        private void SelectFirstVisible()
        {
            foreach (UltraTab t in mTabs)
            {
                if (t.Visible)
                {
                    Select(t, false);
                    return;
                }
            }
            Select(null, false);
        }

        private void ShowSelectedPage()
        {
            foreach (UltraTab t in mTabs)
            {
                UltraTabPageControl page = t.TabPageOrNull;
                if (page == null) continue;
                page.Visible = t == mSelected;
                if (t == mSelected) page.BringToFront();
            }
        }

        internal void AttachPage(UltraTab tab)
        {
            UltraTabPageControl page = tab.TabPageOrNull;
            if (page == null) return;
            page.Tab = tab;
            if (page.Parent != this) Controls.Add(page);
            page.Dock = DockStyle.Fill;
            page.Visible = tab == mSelected;
            if (mSelected == null && mInit == 0 && tab.Visible) Select(tab, false);
        }

        internal void DetachPage(UltraTab tab)
        {
            UltraTabPageControl page = tab.TabPageOrNull;
            if (page != null && page.Parent == this) Controls.Remove(page);
            if (mSelected == tab)
            {
                mSelected = null;
                SelectFirstVisible();
            }
        }

        internal void OnTabsChanged()
        {
            if (mSelected == null && mInit == 0) SelectFirstVisible();
            Invalidate();
        }

        internal void OnTabVisibilityChanged(UltraTab tab)
        {
            if (!tab.Visible && tab == mSelected) SelectFirstVisible();
            else if (mSelected == null) SelectFirstVisible();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Padding = new Padding(1, HeaderHeight, 1, 1);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            UltraTabPageControl page = e.Control as UltraTabPageControl;
            if (page != null)
            {
                page.Dock = DockStyle.Fill;
                page.Visible = page.Tab != null && page.Tab == mSelected;
            }
        }

        private bool ShowsClose(UltraTab tab)
        {
            if (CloseButtonLocation != TabCloseButtonLocation.Tab) return false;
            return TabCloseButtonVisibility == TabCloseButtonVisibility.Always
                || ((TabCloseButtonVisibility == TabCloseButtonVisibility.WhenSelected || TabCloseButtonVisibility == TabCloseButtonVisibility.WhenSelectedOrHotTracked) && tab == mSelected);
        }

        /// <summary>Works out the header, close and new-tab rectangles.</summary>
        private void ComputeHeaders()
        {
            int h = HeaderHeight, x = 2;
            mHeaderRects.Clear();
            mCloseRect = mNewRect = Rectangle.Empty;
            foreach (UltraTab tab in mTabs)
            {
                if (!tab.Visible) continue;
                int w = TextRenderer.MeasureText(tab.Text, Font).Width + 16 + (ShowsClose(tab) ? 16 : 0);
                Rectangle r = new Rectangle(x, 2, w, h - 2);
                mHeaderRects.Add(new KeyValuePair<UltraTab, Rectangle>(tab, r));
                if (ShowsClose(tab)) mCloseRect = new Rectangle(r.Right - 16, r.Y, 16, r.Height);
                x += w + 1;
            }
            if (NewTabButtonLocation == NewTabButtonLocation.AfterLastTab && (mHeaderRects.Count > 0 || ShowNewTabButtonWithoutTabs))
            {
                mNewRect = new Rectangle(x + 2, 2, h, h - 2);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            ComputeHeaders();
            g.DrawLine(SystemPens.ControlDark, 0, HeaderHeight - 1, Width, HeaderHeight - 1);
            foreach (KeyValuePair<UltraTab, Rectangle> kv in mHeaderRects)
            {
                UltraTab tab = kv.Key;
                Rectangle r = kv.Value;
                g.FillRectangle(tab == mSelected ? SystemBrushes.Window : SystemBrushes.Control, r);
                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width, r.Height - (tab == mSelected ? 0 : 1));
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    TextRenderer.DrawText(g, tab.Text, tab == mSelected ? bold : Font, new Rectangle(r.X + 6, r.Y, r.Width - 6 - (ShowsClose(tab) ? 16 : 0), r.Height),
                        tab.Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                }
                if (ShowsClose(tab)) TextRenderer.DrawText(g, "\u00D7", Font, mCloseRect, ForeColor);
            }
            if (!mNewRect.IsEmpty)
            {
                using (Font bold = new Font(Font, FontStyle.Bold)) TextRenderer.DrawText(g, "+", bold, mNewRect, ForeColor);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            ComputeHeaders();
            if (mCloseRect.Contains(e.Location) && mSelected != null)
            {
                CloseTab(mSelected);
                return;
            }
            if (mNewRect.Contains(e.Location))
            {
                UltraTab tab = mTabs.Add(null, "Tab " + (mTabs.Count + 1));
                Select(tab, true);
                if (AfterNewTabButtonClicked != null) AfterNewTabButtonClicked(this, new TabEventArgs(tab));
                return;
            }
            foreach (KeyValuePair<UltraTab, Rectangle> kv in mHeaderRects)
            {
                if (kv.Value.Contains(e.Location) && kv.Key.Enabled)
                {
                    Select(kv.Key, true);
                    return;
                }
            }
        }

        /// <summary>Asks TabClosing, then removes the tab (unless the handler already did).</summary>
        public void CloseTab(UltraTab tab)
        {
            TabClosingEventArgs e = new TabClosingEventArgs(tab);
            if (TabClosing != null) TabClosing(this, e);
            if (e.Cancel) return;
            if (mTabs.Contains(tab)) mTabs.Remove(tab);
            if (TabClosed != null) TabClosed(this, new TabClosedEventArgs(tab));
        }
    }

    public class SelectedTabChangingEventArgs : CancelEventArgs
    {
        public SelectedTabChangingEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; private set; }
    }

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab previousSelectedTab, UltraTab tab) { PreviousSelectedTab = previousSelectedTab; Tab = tab; }
        public UltraTab PreviousSelectedTab { get; private set; }
        public UltraTab Tab { get; private set; }
    }

    public class TabClosingEventArgs : CancelEventArgs
    {
        public TabClosingEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; private set; }
    }

    public class TabClosedEventArgs : EventArgs
    {
        public TabClosedEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; private set; }
    }

    public class TabEventArgs : EventArgs
    {
        public TabEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; private set; }
    }

    public delegate void SelectedTabChangingEventHandler(object sender, SelectedTabChangingEventArgs e);
    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);
    public delegate void TabClosingEventHandler(object sender, TabClosingEventArgs e);
    public delegate void TabClosedEventHandler(object sender, TabClosedEventArgs e);
    public delegate void AfterNewTabButtonClickedEventHandler(object sender, TabEventArgs e);
}
