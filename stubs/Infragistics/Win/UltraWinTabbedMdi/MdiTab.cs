// Part of the Infragistics stand-in: the tab of one MDI child form, and its group and settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public class MdiTab
    {
        private readonly UltraTabbedMdiManager mManager;
        private readonly Form mForm;
        private string mText;

        internal MdiTab(UltraTabbedMdiManager manager, Form form)
        {
            mManager = manager;
            mForm = form;
        }

        public Form Form { get { return mForm; } }
        public UltraTabbedMdiManager Manager { get { return mManager; } }
        public MdiTabSettings Settings { get; } = new MdiTabSettings();
        public object Tag { get; set; }
        public string Key { get; set; }
        public Image Image { get; set; }
        public string ToolTip { get; set; }
        /// <summary>
        /// Always the manager's first group, or null when there is none, unlike the library, which
        /// reports the group that holds this tab because its tab groups can be several.
        /// </summary>
        public MdiTabGroup TabGroup { get { return mManager.TabGroups.Count > 0 ? mManager.TabGroups[0] : null; } }
        public int Index { get { return TabGroup == null ? -1 : TabGroup.Tabs.IndexOf(this); } }
        public bool Visible { get { return mForm.Visible; } set { mForm.Visible = value; mManager.UpdateStrip(); } }

        /// <summary>The tab caption: the set text, or the form's text.</summary>
        public string Text
        {
            get { return mText ?? mForm.Text; }
            set { mText = value; mManager.UpdateStrip(); }
        }

        public void Activate()
        {
            mManager.ActivateTab(this);
        }

        public bool Close()
        {
            return mManager.CloseTab(this);
        }

        public void MoveToGroup(MdiTabGroup group)
        {
            MoveToGroup(group, group == null ? 0 : group.Tabs.Count);
        }

        /// <summary>Moves the tab to a position in the (single) tab group.</summary>
        public void MoveToGroup(MdiTabGroup group, int index)
        {
            if (group == null) return;
            // Only reorders within the given group and never takes the tab out of another group,
            // unlike the library, which moves a tab between groups. An index past the end puts the
            // tab last: with three other tabs, index 9 is clamped to position 3.
            group.Tabs.Move(this, index);
            mManager.UpdateStrip();
        }
    }

    public class MdiTabSettings
    {
        private Appearance mSelectedTabAppearance;

        public DefaultableBoolean AllowClose { get; set; }
        public DefaultableBoolean AllowDrag { get; set; }
        public Appearance SelectedTabAppearance { get { return mSelectedTabAppearance ?? (mSelectedTabAppearance = new Appearance()); } set { mSelectedTabAppearance = value; } }
    }

    public class MdiTabGroupSettings
    {
        private Appearance mCloseButtonAppearance, mTabListButtonAppearance;

        public DefaultableBoolean ShowTabListButton { get; set; }
        public DefaultableBoolean ShowCloseButton { get; set; }
        public Infragistics.Win.UltraWinTabs.TabOrientation TabOrientation { get; set; }
        public Appearance CloseButtonAppearance { get { return mCloseButtonAppearance ?? (mCloseButtonAppearance = new Appearance()); } set { mCloseButtonAppearance = value; } }
        public Appearance TabListButtonAppearance { get { return mTabListButtonAppearance ?? (mTabListButtonAppearance = new Appearance()); } set { mTabListButtonAppearance = value; } }
    }

    public class MdiTabGroup
    {
        private readonly UltraTabbedMdiManager mManager;
        private readonly MdiTabsCollection mTabs = new MdiTabsCollection();

        internal MdiTabGroup(UltraTabbedMdiManager manager)
        {
            mManager = manager;
        }

        public MdiTabsCollection Tabs { get { return mTabs; } }
        public MdiTabGroupSettings Settings { get; } = new MdiTabGroupSettings();
        public string Key { get; set; }
        public int Index { get { return mManager.TabGroups.IndexOf(this); } }

        public MdiTab SelectedTab
        {
            get { MdiTab active = mManager.ActiveTab; return active != null && mTabs.Contains(active) ? active : (mTabs.Count > 0 ? mTabs[0] : null); }
            set { if (value != null) mManager.ActivateTab(value); }
        }
    }

    public class MdiTabsCollection : IEnumerable<MdiTab>
    {
        private readonly List<MdiTab> mTabs = new List<MdiTab>();

        public int Count { get { return mTabs.Count; } }
        public MdiTab this[int index] { get { return mTabs[index]; } }

        public MdiTab this[string key]
        {
            get { return mTabs.Find(t => t.Key == key); }
        }

        public bool Contains(MdiTab tab)
        {
            return mTabs.Contains(tab);
        }

        public int IndexOf(MdiTab tab)
        {
            return mTabs.IndexOf(tab);
        }

        internal void Add(MdiTab tab)
        {
            mTabs.Add(tab);
        }

        internal void Remove(MdiTab tab)
        {
            mTabs.Remove(tab);
        }

        internal void Move(MdiTab tab, int index)
        {
            mTabs.Remove(tab);
            mTabs.Insert(Math.Max(0, Math.Min(index, mTabs.Count)), tab);
        }

        public IEnumerator<MdiTab> GetEnumerator()
        {
            return new List<MdiTab>(mTabs).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class MdiTabGroupsCollection : IEnumerable<MdiTabGroup>
    {
        private readonly List<MdiTabGroup> mGroups = new List<MdiTabGroup>();

        public int Count { get { return mGroups.Count; } }
        public MdiTabGroup this[int index] { get { return mGroups[index]; } }

        public int IndexOf(MdiTabGroup group)
        {
            return mGroups.IndexOf(group);
        }

        internal void Add(MdiTabGroup group)
        {
            mGroups.Add(group);
        }

        public IEnumerator<MdiTabGroup> GetEnumerator()
        {
            return mGroups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public enum MdiClientBorderStyle { Default, None, Inset, Raised, Solid }

    /// <summary>The part of the MDI area that shows one tab group.</summary>
    public class MdiTabGroupControl : Control
    {
        internal MdiTabGroupControl(MdiTabGroup group)
        {
            TabGroup = group;
        }

        public MdiTabGroup TabGroup { get; private set; }
    }

    public class MdiTabEventArgs : EventArgs
    {
        public MdiTabEventArgs(MdiTab tab) { Tab = tab; }
        public MdiTab Tab { get; private set; }
    }

    public class CancelableMdiTabEventArgs : CancelEventArgs
    {
        public CancelableMdiTabEventArgs(MdiTab tab) { Tab = tab; }
        public MdiTab Tab { get; private set; }
    }

    public class MdiTabContextMenuEventArgs : CancelEventArgs
    {
        public MdiTabContextMenuEventArgs(MdiTab tab, ContextMenu menu) { Tab = tab; ContextMenu = menu; }
        public MdiTab Tab { get; private set; }
        public ContextMenu ContextMenu { get; private set; }
    }

    public delegate void MdiTabEventHandler(object sender, MdiTabEventArgs e);
    public delegate void CancelableMdiTabEventHandler(object sender, CancelableMdiTabEventArgs e);
    public delegate void MdiTabContextMenuEventHandler(object sender, MdiTabContextMenuEventArgs e);
}
