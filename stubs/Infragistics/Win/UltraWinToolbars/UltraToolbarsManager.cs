// Part of the Infragistics stand-in: the toolbars manager: holds the tools and the ribbon, draws them in its top dock area, and raises ToolClick with the clicked tool.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly ToolsCollection mTools;
        private readonly Ribbon mRibbon;
        private readonly UltraToolbarsCollection mToolbars;
        private readonly OptionSetsCollection mOptionSets;
        private readonly List<UltraToolbarsDockArea> mDockAreas = new List<UltraToolbarsDockArea>();
        private int mInit;

        public UltraToolbarsManager()
        {
            mTools = new ToolsCollection(this, null);
            mRibbon = new Ribbon(this);
            mToolbars = new UltraToolbarsCollection(this);
            mOptionSets = new OptionSetsCollection(this);
        }

        public UltraToolbarsManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public event ToolClickEventHandler ToolClick;
        public event RibbonTabEventHandler AfterRibbonTabSelected;
        public event CancelEventHandler BeforeApplicationMenuDropDown;
        public event BeforeToolbarListDropdownEventHandler BeforeToolbarListDropdown;

        public ToolsCollection Tools { get { return mTools; } }
        public Ribbon Ribbon { get { return mRibbon; } }
        public UltraToolbarsCollection Toolbars { get { return mToolbars; } }
        public OptionSetsCollection OptionSets { get { return mOptionSets; } }
        public Control DockWithinContainer { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        public int DesignerFlags { get; set; }
        public bool Office2007UICompatibility { get; set; }
        public string SettingsKey { get; set; }
        public int ShowFullMenusDelay { get; set; }
        /// <summary>
        /// The dock area never reads this flag, so tooltips never include shortcuts; in the
        /// library, setting it adds a tool's shortcut to its tooltip.
        /// </summary>
        public bool ShowShortcutsInToolTips { get; set; }
        public bool ShowToolTips { get; set; } = true;
        public ToolbarStyle Style { get; set; }
        public FormDisplayStyle FormDisplayStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        /// <summary>
        /// Both filters are only stored and never called here, while the library calls them as it
        /// creates and draws its UI elements.
        /// </summary>
        public IUIElementCreationFilter CreationFilter { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            if (mInit == 0) InvalidateUI();
        }

        internal void RegisterDockArea(UltraToolbarsDockArea area)
        {
            if (!mDockAreas.Contains(area)) mDockAreas.Add(area);
            InvalidateUI();
        }

        internal void UnregisterDockArea(UltraToolbarsDockArea area)
        {
            mDockAreas.Remove(area);
        }

        /// <summary>Asks the dock areas to redraw the tools (batched until the next idle moment).</summary>
        internal void InvalidateUI()
        {
            if (mInit > 0) return;
            foreach (UltraToolbarsDockArea area in mDockAreas) area.ScheduleRebuild();
        }

        /// <summary>Removes the placements of a root tool that left the Tools collection.</summary>
        internal void RemovePlacements(string key)
        {
            foreach (ToolsCollection c in AllPlacementCollections())
            {
                ToolBase t = c.Find(key);
                if (t != null) c.InternalRemove(t);
            }
        }

        private IEnumerable<ToolsCollection> AllPlacementCollections()
        {
            foreach (RibbonTab tab in mRibbon.Tabs)
            {
                foreach (RibbonGroup g in tab.Groups) yield return g.Tools;
            }
            yield return mRibbon.ApplicationMenu.ToolAreaLeft.Tools;
            yield return mRibbon.ApplicationMenu.ToolAreaRight.Tools;
            yield return mRibbon.QuickAccessToolbar.Tools;
            yield return mRibbon.TabItemToolbar.Tools;
            foreach (UltraToolbar tb in mToolbars) yield return tb.Tools;
            foreach (ToolBase t in mTools)
            {
                PopupMenuTool p = t as PopupMenuTool;
                if (p != null) yield return p.Tools;
            }
        }

        internal void OnToolClick(ToolClickEventArgs e)
        {
            if (ToolClick != null) ToolClick(this, e);
        }

        internal void OnAfterRibbonTabSelected(RibbonTab tab)
        {
            if (AfterRibbonTabSelected != null) AfterRibbonTabSelected(this, new RibbonTabEventArgs(tab));
        }

        internal bool OnBeforeApplicationMenuDropDown()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (BeforeApplicationMenuDropDown != null) BeforeApplicationMenuDropDown(this, e);
            return !e.Cancel;
        }

        internal void OnBeforeToolbarListDropdown(BeforeToolbarListDropdownEventArgs e)
        {
            if (BeforeToolbarListDropdown != null) BeforeToolbarListDropdown(this, e);
        }
    }

    public class UltraToolbarsCollection : KeyedCollectionBase<UltraToolbar>
    {
        private readonly UltraToolbarsManager mManager;

        internal UltraToolbarsCollection(UltraToolbarsManager manager)
        {
            mManager = manager;
        }

        public void Add(UltraToolbar toolbar)
        {
            toolbar.mManager = mManager;
            InternalAdd(toolbar);
            mManager.InvalidateUI();
        }

        public void AddRange(UltraToolbar[] toolbars)
        {
            foreach (UltraToolbar t in toolbars) Add(t);
        }

        public void Remove(UltraToolbar toolbar)
        {
            if (InternalRemove(toolbar)) mManager.InvalidateUI();
        }
    }

    /// <summary>A toolbar row of tools, shown in the dock area of its DockedPosition.</summary>
    public class UltraToolbar : IKeyedSubObject
    {
        private readonly ToolsCollection mTools;
        internal UltraToolbarsManager mManager;

        public UltraToolbar(string key)
        {
            Key = key;
            mTools = new ToolsCollection(null, null) { ManagerSource = () => mManager };
        }

        public string Key { get; private set; }
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
        public DockedPosition DockedPosition { get; set; } = DockedPosition.Top;
        public ToolsCollection Tools { get { return mTools; } }
        /// <summary>
        /// This returns the same collection as Tools. In the library, NonInheritedTools leaves out
        /// tools that a toolbar inherits when toolbars are merged.
        /// </summary>
        public ToolsCollection NonInheritedTools { get { return mTools; } }
    }

    public class BeforeToolbarListDropdownEventArgs : CancelEventArgs
    {
        public bool ShowQuickAccessToolbarAddRemoveMenuItem { get; set; } = true;
        public bool ShowQuickAccessToolbarPositionMenuItem { get; set; } = true;
        public bool ShowMinimizeRibbonMenuItem { get; set; } = true;
    }

    public delegate void BeforeToolbarListDropdownEventHandler(object sender, BeforeToolbarListDropdownEventArgs e);

    /// <summary>The library's own texts, which the program may replace.</summary>
    public static class Resources
    {
        private static readonly ResourceCustomizer sCustomizer = new ResourceCustomizer();

        public static ResourceCustomizer Customizer { get { return sCustomizer; } }
    }
}
