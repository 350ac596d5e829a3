// Part of the Infragistics stand-in: the ribbon of a toolbars manager: tabs of groups of tools, the application menu and the tab-row toolbar.
using System;
using System.Collections.Generic;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    public class Ribbon
    {
        private readonly UltraToolbarsManager mManager;
        private readonly RibbonTabsCollection mTabs;
        private readonly ApplicationMenu mApplicationMenu;
        private readonly RibbonToolbar mQuickAccessToolbar, mTabItemToolbar;
        private bool mVisible, mIsMinimized;
        private RibbonTab mSelectedTab;

        internal Ribbon(UltraToolbarsManager manager)
        {
            mManager = manager;
            mTabs = new RibbonTabsCollection(this);
            mApplicationMenu = new ApplicationMenu(manager);
            mQuickAccessToolbar = new RibbonToolbar(manager);
            mTabItemToolbar = new RibbonToolbar(manager);
        }

        internal UltraToolbarsManager Manager { get { return mManager; } }
        public RibbonTabsCollection Tabs { get { return mTabs; } }
        /// <summary>
        /// The same collection as Tabs, so tabs inherited from a base form's manager are not kept
        /// apart from the others as the library does.
        /// </summary>
        public RibbonTabsCollection NonInheritedRibbonTabs { get { return mTabs; } }
        public ApplicationMenu ApplicationMenu { get { return mApplicationMenu; } }
        public RibbonToolbar QuickAccessToolbar { get { return mQuickAccessToolbar; } }
        public RibbonToolbar TabItemToolbar { get { return mTabItemToolbar; } }
        public DefaultableBoolean AllowAutoHide { get; set; }
        public DefaultableBoolean AllowMinimize { get; set; }
        public string Caption { get; set; }

        public bool Visible { get { return mVisible; } set { mVisible = value; mManager.InvalidateUI(); } }
        public bool IsMinimized { get { return mIsMinimized; } set { mIsMinimized = value; mManager.InvalidateUI(); } }

        /// <summary>The shown tab (the first visible one unless another was chosen).</summary>
        public RibbonTab SelectedTab
        {
            get
            {
                if (mSelectedTab != null && mTabs.Contains(mSelectedTab) && mSelectedTab.Visible) return mSelectedTab;
                foreach (RibbonTab t in mTabs)
                {
                    if (t.Visible) return t;
                }
                return null;
            }
            set
            {
                if (value == mSelectedTab) return;
                mSelectedTab = value;
                mManager.InvalidateUI();
                mManager.OnAfterRibbonTabSelected(value);
            }
        }
    }

    public class RibbonTabsCollection : KeyedCollectionBase<RibbonTab>
    {
        private readonly Ribbon mRibbon;

        internal RibbonTabsCollection(Ribbon ribbon)
        {
            mRibbon = ribbon;
        }

        public RibbonTab Add(string key)
        {
            RibbonTab tab = new RibbonTab(key);
            Add(tab);
            return tab;
        }

        public RibbonTab Add(RibbonTab tab)
        {
            tab.mRibbon = mRibbon;
            InternalAdd(tab);
            mRibbon.Manager.InvalidateUI();
            return tab;
        }

        public void AddRange(RibbonTab[] tabs)
        {
            foreach (RibbonTab t in tabs) Add(t);
        }

        public void Remove(RibbonTab tab)
        {
            if (InternalRemove(tab)) mRibbon.Manager.InvalidateUI();
        }

        public void Remove(string key)
        {
            Remove(Find(key));
        }
    }

    public class RibbonTab : IKeyedSubObject
    {
        private readonly string mKey;
        private readonly RibbonGroupsCollection mGroups;
        private string mCaption;
        private bool mVisible = true;
        internal Ribbon mRibbon;

        public RibbonTab(string key)
        {
            mKey = key;
            mGroups = new RibbonGroupsCollection(this);
        }

        public RibbonTab(string key, string caption) : this(key)
        {
            mCaption = caption;
        }

        public string Key { get { return mKey; } }
        public RibbonGroupsCollection Groups { get { return mGroups; } }
        public RibbonTabSettings Settings { get; } = new RibbonTabSettings();
        public Ribbon Ribbon { get { return mRibbon; } }
        public object Tag { get; set; }
        public string Caption { get { return mCaption ?? mKey; } set { mCaption = value; Invalidate(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; Invalidate(); } }
        public bool Selected { get { return mRibbon != null && mRibbon.SelectedTab == this; } }
        public int Index { get { return mRibbon == null ? -1 : mRibbon.Tabs.IndexOf(this); } }
        internal UltraToolbarsManager Manager { get { return mRibbon == null ? null : mRibbon.Manager; } }

        internal void Invalidate()
        {
            if (Manager != null) Manager.InvalidateUI();
        }
    }

    public class RibbonTabSettings
    {
        public object Tag { get; set; }
    }

    public class RibbonGroupsCollection : KeyedCollectionBase<RibbonGroup>
    {
        private readonly RibbonTab mTab;

        internal RibbonGroupsCollection(RibbonTab tab)
        {
            mTab = tab;
        }

        public RibbonGroup Add(string key)
        {
            RibbonGroup group = new RibbonGroup(key);
            Add(group);
            return group;
        }

        public RibbonGroup Add(RibbonGroup group)
        {
            group.mTab = mTab;
            InternalAdd(group);
            mTab.Invalidate();
            return group;
        }

        public void AddRange(RibbonGroup[] groups)
        {
            foreach (RibbonGroup g in groups) Add(g);
        }

        public void Remove(RibbonGroup group)
        {
            if (InternalRemove(group)) mTab.Invalidate();
        }
    }

    public class RibbonGroup : IKeyedSubObject
    {
        private readonly string mKey;
        private readonly ToolsCollection mTools;
        private string mCaption;
        private bool mVisible = true;
        internal RibbonTab mTab;

        public RibbonGroup(string key)
        {
            mKey = key;
            mTools = new ToolsCollection(null, null) { ManagerSource = () => mTab == null ? null : mTab.Manager };
        }

        public RibbonGroup(string key, string caption) : this(key)
        {
            mCaption = caption;
        }

        public string Key { get { return mKey; } }
        public ToolsCollection Tools { get { return mTools; } }
        public RibbonTab Tab { get { return mTab; } }
        public object Tag { get; set; }
        public string Caption { get { return mCaption ?? mKey; } set { mCaption = value; if (mTab != null) mTab.Invalidate(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; if (mTab != null) mTab.Invalidate(); } }
    }

    /// <summary>A tool row of the ribbon (quick access toolbar, tab-row toolbar).</summary>
    public class RibbonToolbar
    {
        private readonly UltraToolbarsManager mManager;
        private readonly ToolsCollection mTools;
        private bool mVisible = true;

        internal RibbonToolbar(UltraToolbarsManager manager)
        {
            mManager = manager;
            mTools = new ToolsCollection(null, null) { ManagerSource = () => manager };
        }

        public ToolsCollection Tools { get { return mTools; } }
        /// <summary>
        /// The same collection as Tools, so tools inherited from a base form are not kept apart
        /// from the others as the library does.
        /// </summary>
        public ToolsCollection NonInheritedTools { get { return mTools; } }
        public bool Visible { get { return mVisible; } set { mVisible = value; mManager.InvalidateUI(); } }
    }

    public class ApplicationMenu
    {
        internal ApplicationMenu(UltraToolbarsManager manager)
        {
            ToolAreaLeft = new ApplicationMenuArea(manager);
            ToolAreaRight = new ApplicationMenuArea(manager);
        }

        public ApplicationMenuArea ToolAreaLeft { get; private set; }
        public ApplicationMenuArea ToolAreaRight { get; private set; }
    }

    /// <summary>One side of the application menu (the "File" menu of the ribbon).</summary>
    public class ApplicationMenuArea
    {
        private readonly ToolsCollection mTools;

        internal ApplicationMenuArea(UltraToolbarsManager manager)
        {
            mTools = new ToolsCollection(null, null) { ManagerSource = () => manager };
        }

        public ToolsCollection Tools { get { return mTools; } }
        /// <summary>
        /// The same collection as Tools, so tools inherited from a base form are not kept apart
        /// from the others as the library does.
        /// </summary>
        public ToolsCollection NonInheritedTools { get { return mTools; } }
        public ApplicationMenuAreaSettings Settings { get; } = new ApplicationMenuAreaSettings();
    }

    public class ApplicationMenuAreaSettings
    {
        public LabelMenuDisplayStyle LabelDisplayStyle { get; set; }
        public DefaultableBoolean ShowIconArea { get; set; }
        public DefaultableBoolean UseLargeImages { get; set; }
    }

    public class RibbonTabEventArgs : EventArgs
    {
        public RibbonTabEventArgs(RibbonTab tab) { Tab = tab; }
        public RibbonTab Tab { get; private set; }
    }

    public delegate void RibbonTabEventHandler(object sender, RibbonTabEventArgs e);
}
