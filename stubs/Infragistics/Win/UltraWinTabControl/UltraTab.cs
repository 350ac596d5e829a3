// Part of the Infragistics stand-in: one tab of a tab control, with its page of controls.
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinTabControl
{
    public class UltraTab : IKeyedSubObject, IDisposable
    {
        private string mKey, mText;
        private bool mVisible = true, mEnabled = true;
        private UltraTabPageControl mTabPage;
        internal UltraTabControl mControl;
        private Appearance mAppearance;

        public UltraTab()
        {
        }

        public UltraTab(string key, string text)
        {
            mKey = key;
            mText = text;
        }

        public string Key { get { return mKey; } set { mKey = value; } }
        public object Tag { get; set; }
        public string ToolTipText { get; set; }
        /// <summary>
        /// Image and Appearance are stored but never drawn, because the control's painting shows
        /// only the tab's text, whereas the library draws a tab's image and appearance in its
        /// header.
        /// </summary>
        public Image Image { get; set; }
        public UltraTabControl TabControl { get { return mControl; } }
        public int Index { get { return mControl == null ? -1 : mControl.Tabs.IndexOf(this); } }
        public int VisibleIndex { get; set; }
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }

        public string Text { get { return mText ?? mKey ?? string.Empty; } set { mText = value; Invalidate(); } }
        public bool Enabled { get { return mEnabled; } set { mEnabled = value; Invalidate(); } }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                if (mControl != null) mControl.OnTabVisibilityChanged(this);
            }
        }

        /// <summary>The page that holds the tab's controls (made on first use).</summary>
        public UltraTabPageControl TabPage
        {
            get
            {
                if (mTabPage == null)
                {
                    mTabPage = new UltraTabPageControl();
                    if (mControl != null) mControl.AttachPage(this);
                }
                return mTabPage;
            }
            set
            {
                mTabPage = value;
                if (value != null) value.Tab = this;
                if (mControl != null) mControl.AttachPage(this);
            }
        }

        internal UltraTabPageControl TabPageOrNull { get { return mTabPage; } }

        public bool Selected
        {
            get { return mControl != null && mControl.SelectedTab == this; }
            set { if (value && mControl != null) mControl.SelectedTab = this; }
        }

        public bool Active
        {
            get { return Selected; }
            set { Selected = value; }
        }

        /// <summary>Takes the tab and its page out of the control.</summary>
        public void Dispose()
        {
            if (mControl != null) mControl.Tabs.Remove(this);
            if (mTabPage != null && !mTabPage.IsDisposed) mTabPage.Dispose();
        }

        private void Invalidate()
        {
            if (mControl != null) mControl.Invalidate();
        }
    }

    /// <summary>The page of one tab (shown below the headers while its tab is selected).</summary>
    public class UltraTabPageControl : Panel
    {
        public UltraTab Tab { get; internal set; }
    }

    /// <summary>A page whose controls show on every tab.</summary>
    public class UltraTabSharedControlsPage : Panel
    {
    }
}
