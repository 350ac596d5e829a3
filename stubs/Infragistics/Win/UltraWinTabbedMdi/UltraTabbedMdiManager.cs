// Part of the Infragistics stand-in: shows the MDI children of its parent form as tabs on a strip above the MDI area; clicking a tab activates its form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public class UltraTabbedMdiManager : Component, ISupportInitialize
    {
        private readonly MdiTabGroupsCollection mTabGroups = new MdiTabGroupsCollection();
        private readonly Dictionary<Form, MdiTab> mTabs = new Dictionary<Form, MdiTab>();
        private Form mParent;
        private MdiClient mClient;
        private ToolStrip mStrip;
        private int mInit;
        private bool mSelectingByStrip;
        private Form mActivated;

        public UltraTabbedMdiManager()
        {
        }

        public UltraTabbedMdiManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public event MdiTabEventHandler TabActivated;
        public event MdiTabEventHandler TabSelected;
        public event CancelableMdiTabEventHandler TabSelecting;
        public event CancelableMdiTabEventHandler TabClosing;
        public event MdiTabEventHandler TabClosed;
        public event MdiTabEventHandler InitializeTab;
        public event MdiTabContextMenuEventHandler InitializeContextMenu;

        public MdiTabGroupsCollection TabGroups { get { return mTabGroups; } }
        public MdiTabSettings TabSettings { get; } = new MdiTabSettings();
        public MdiTabGroupSettings TabGroupSettings { get; } = new MdiTabGroupSettings();
        public bool AllowHorizontalTabGroups { get; set; }
        public bool AllowVerticalTabGroups { get; set; }
        public DefaultableBoolean AllowNestedTabGroups { get; set; }
        public MdiClientBorderStyle BorderStyle { get; set; }
        public int MaxTabGroups { get; set; }
        public string SettingsKey { get; set; }
        public bool Enabled { get; set; } = true;
        public IUIElementCreationFilter CreationFilter { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }

        public Form MdiParent
        {
            get { return mParent; }
            set
            {
                if (mParent == value) return;
                Detach();
                mParent = value;
                if (mInit == 0) Attach();
            }
        }

        /// <summary>The tab of the active MDI child.</summary>
        public MdiTab ActiveTab
        {
            get
            {
                Form active = mParent == null ? null : mParent.ActiveMdiChild;
                MdiTab tab;
                return active != null && mTabs.TryGetValue(active, out tab) ? tab : null;
            }
        }

        public MdiTab TabFromForm(Form form)
        {
            MdiTab tab;
            if (form == null) return null;
            if (!mTabs.TryGetValue(form, out tab) && form.IsMdiChild && form.MdiParent == mParent) tab = AddTab(form);
            return tab;
        }

        /// <summary>The tab whose header is under a screen point.</summary>
        public MdiTab TabFromPoint(Point screenPoint)
        {
            if (mStrip == null) return null;
            ToolStripItem item = mStrip.GetItemAt(mStrip.PointToClient(screenPoint));
            return item == null ? null : item.Tag as MdiTab;
        }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            if (mInit == 0 && mParent != null && mStrip == null) Attach();
        }

        private void Attach()
        {
            if (mParent == null || mStrip != null) return;
            foreach (Control c in mParent.Controls)
            {
                if (c is MdiClient) mClient = (MdiClient)c;
            }
            mStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, RenderMode = ToolStripRenderMode.System, ShowItemToolTips = true, Visible = false };
            mStrip.MouseUp += Strip_MouseUp;
            mParent.Controls.Add(mStrip);
            mStrip.BringToFront();
            mParent.MdiChildActivate += Parent_MdiChildActivate;
            if (mClient != null)
            {
                mClient.ControlAdded += Client_ControlAdded;
                foreach (Control c in mClient.Controls)
                {
                    Form f = c as Form;
                    if (f != null) AddTab(f);
                }
            }
            UpdateStrip();
        }

        private void Detach()
        {
            if (mParent == null) return;
            mParent.MdiChildActivate -= Parent_MdiChildActivate;
            if (mClient != null) mClient.ControlAdded -= Client_ControlAdded;
            if (mStrip != null)
            {
                mParent.Controls.Remove(mStrip);
                mStrip.Dispose();
                mStrip = null;
            }
            mClient = null;
        }

        private void Client_ControlAdded(object sender, ControlEventArgs e)
        {
            Form f = e.Control as Form;
            if (f != null) AddTab(f);
        }

        /// <summary>Makes the tab of a new MDI child; the form fills the MDI area without its own frame.</summary>
        private MdiTab AddTab(Form form)
        {
            MdiTab tab;
            if (mTabs.TryGetValue(form, out tab)) return tab;
            if (mTabGroups.Count == 0)
            {
                mTabGroups.Add(new MdiTabGroup(this));
                // The group's control on the parent (the strip shows its tabs; this one only stands for it).
                mParent.Controls.Add(new MdiTabGroupControl(mTabGroups[0]) { Visible = false, Size = Size.Empty });
            }
            tab = new MdiTab(this, form);
            mTabs[form] = tab;
            mTabGroups[0].Tabs.Add(tab);
            form.FormBorderStyle = FormBorderStyle.None;
            // A maximized MDI child is also sized by the MDI area, which fights the fill dock.
            if (form.WindowState == FormWindowState.Maximized) form.WindowState = FormWindowState.Normal;
            // The tab's form fills the MDI area whatever size it asks for (Mono sizes an AutoSize fill-docked form to its preferred size).
            form.AutoSize = false;
            form.Dock = DockStyle.Fill;
            form.TextChanged += Form_Changed;
            form.VisibleChanged += Form_Changed;
            form.FormClosed += Form_FormClosed;
            form.Activated += Form_Activated;
            if (InitializeTab != null) InitializeTab(this, new MdiTabEventArgs(tab));
            UpdateStrip();
            return tab;
        }

        private void Form_Changed(object sender, EventArgs e)
        {
            UpdateStrip();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form form = (Form)sender;
            MdiTab tab;
            if (!mTabs.TryGetValue(form, out tab)) return;
            mTabs.Remove(form);
            form.TextChanged -= Form_Changed;
            form.VisibleChanged -= Form_Changed;
            form.FormClosed -= Form_FormClosed;
            form.Activated -= Form_Activated;
            foreach (MdiTabGroup g in mTabGroups) g.Tabs.Remove(tab);
            UpdateStrip();
            if (TabClosed != null) TabClosed(this, new MdiTabEventArgs(tab));
            // Mono brings the next child forward only after the close and raises no MdiChildActivate for it: its tab is activated then, as a picked one is.
            if (mParent.ActiveMdiChild == form) mParent.BeginInvoke(new Action(() => { if (!mParent.IsDisposed) Parent_MdiChildActivate(mParent, EventArgs.Empty); }));
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            mActivated = (Form)sender;
        }

        private void Parent_MdiChildActivate(object sender, EventArgs e)
        {
            Form active = mParent.ActiveMdiChild;
            if (active == null) return;
            MdiTab tab = TabFromForm(active);
            if (tab == null) return;
            // Mono raises no Activated for a child that holds the shell's focus already (a first load that ended after the
            // user had switched tabs selects its grid): the form the user brought forward hears it here.
            if (active != mActivated) typeof(Form).GetMethod("OnActivated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(active, new object[] { EventArgs.Empty });
            active.BringToFront();
            UpdateStrip();
            if (TabActivated != null) TabActivated(this, new MdiTabEventArgs(tab));
            if (TabSelected != null) TabSelected(this, new MdiTabEventArgs(tab));
        }

        /// <summary>Selects a tab (after TabSelecting, which may cancel) and activates its form.</summary>
        internal void ActivateTab(MdiTab tab)
        {
            if (tab == null || tab.Form.IsDisposed) return;
            if (TabSelecting != null && mSelectingByStrip)
            {
                CancelableMdiTabEventArgs e = new CancelableMdiTabEventArgs(tab);
                TabSelecting(this, e);
                if (e.Cancel) return;
            }
            if (!tab.Form.Visible) tab.Form.Visible = true;
            // Activated first: Mono takes a child brought to the front as active already and then raises no Activated.
            tab.Form.Activate();
            tab.Form.BringToFront();
            tab.Form.Focus();
            UpdateStrip();
        }

        /// <summary>Closes the tab's form (after TabClosing, which may cancel).</summary>
        internal bool CloseTab(MdiTab tab)
        {
            if (TabClosing != null)
            {
                CancelableMdiTabEventArgs e = new CancelableMdiTabEventArgs(tab);
                TabClosing(this, e);
                if (e.Cancel) return false;
            }
            tab.Form.Close();
            return tab.Form.IsDisposed || !mTabs.ContainsKey(tab.Form);
        }

        private bool AllowsClose(MdiTab tab)
        {
            DefaultableBoolean own = tab.Settings.AllowClose;
            return own != DefaultableBoolean.Default ? own == DefaultableBoolean.True : TabSettings.AllowClose != DefaultableBoolean.False;
        }

        /// <summary>Redraws the strip: a button per visible tab, a close button beside the active one, and the tab list.</summary>
        internal void UpdateStrip()
        {
            if (mStrip == null || mStrip.IsDisposed) return;
            mStrip.SuspendLayout();
            // A list left open would outlive the items it shows (a tab picked from it rebuilds the strip).
            foreach (ToolStripDropDownItem open in mStrip.Items.OfType<ToolStripDropDownItem>().Concat(new[] { mStrip.OverflowButton }).Where(i => i.DropDown.Visible).ToList()) open.DropDown.Close();
            mStrip.Items.Clear();
            MdiTab active = ActiveTab;
            bool any = false;
            if (mTabGroups.Count > 0)
            {
                foreach (MdiTab tab in mTabGroups[0].Tabs)
                {
                    if (!tab.Form.Visible) continue;
                    any = true;
                    MdiTab captured = tab;
                    // The active tab stays on the strip; the others give way to it when they don't all fit.
                    ToolStripItemOverflow overflow = tab == active ? ToolStripItemOverflow.Never : ToolStripItemOverflow.AsNeeded;
                    ToolStripButton b = new ToolStripButton(tab.Text, tab.Image) { Tag = tab, Checked = tab == active, ToolTipText = tab.ToolTip ?? tab.Text, Overflow = overflow };
                    if (tab == active) b.Font = new Font(mStrip.Font, FontStyle.Bold);
                    b.Click += delegate
                    {
                        mSelectingByStrip = true;
                        try { ActivateTab(captured); }
                        finally { mSelectingByStrip = false; }
                    };
                    mStrip.Items.Add(b);
                    if (tab == active && AllowsClose(tab))
                    {
                        ToolStripButton close = new ToolStripButton("\u00D7") { Tag = tab, ToolTipText = "Close", Overflow = overflow };
                        close.Click += delegate { CloseTab(captured); };
                        mStrip.Items.Add(close);
                    }
                }
                if (TabGroupSettings.ShowTabListButton == DefaultableBoolean.True && any)
                {
                    ToolStripDropDownButton list = new ToolStripDropDownButton { Alignment = ToolStripItemAlignment.Right, ToolTipText = "Tabs" };
                    foreach (MdiTab tab in mTabGroups[0].Tabs)
                    {
                        if (!tab.Form.Visible) continue;
                        MdiTab captured = tab;
                        ToolStripMenuItem mi = new ToolStripMenuItem(tab.Text) { Checked = tab == active };
                        mi.Click += delegate { ActivateTab(captured); };
                        list.DropDownItems.Add(mi);
                    }
                    mStrip.Items.Add(list);
                }
            }
            mStrip.Visible = any;
            mStrip.ResumeLayout();
        }

        private void Strip_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            ToolStripItem item = mStrip.GetItemAt(e.Location);
            MdiTab tab = item == null ? null : item.Tag as MdiTab;
            if (tab == null) return;
            ContextMenu menu = new ContextMenu();
            MdiTabContextMenuEventArgs args = new MdiTabContextMenuEventArgs(tab, menu);
            if (InitializeContextMenu != null) InitializeContextMenu(this, args);
            if (!args.Cancel && menu.MenuItems.Count > 0) menu.Show(mStrip, e.Location);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Detach();
            base.Dispose(disposing);
        }
    }
}
