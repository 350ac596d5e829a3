// Part of the Infragistics stand-in: the dock manager: keeps dock areas of panes on its host's edges, and shows, closes, pins and flies out the panes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinDock
{
    public class UltraDockManager : Component, ISupportInitialize
    {
        private readonly DockAreasCollection mDockAreas;
        private readonly ControlPanesCollection mControlPanes;
        private Control mHost;
        private bool mVisible = true;
        private int mInit;
        private bool mLayoutPosted;
        private DockableControlPane mFlyoutPane;
        private Timer mFlyoutTimer;

        public UltraDockManager()
        {
            mDockAreas = new DockAreasCollection(this);
            mControlPanes = new ControlPanesCollection(this);
        }

        public UltraDockManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public event CancelablePaneEventHandler BeforeDockChangeStart;
        public event BeforeDockChangeEventHandler BeforeDockChange;
        public event PaneDisplayedEventHandler PaneDisplayed;
        public event CancelablePanesEventHandler BeforeSplitterDrag;
        public event CancelablePaneButtonEventHandler BeforePaneButtonClick;
        public event PaneEventHandler AfterPaneButtonClick;
        public event PaneEventHandler PaneHidden;

        public DockAreasCollection DockAreas { get { return mDockAreas; } }
        public ControlPanesCollection ControlPanes { get { return mControlPanes; } }
        public PaneSettings DefaultPaneSettings { get; } = new PaneSettings();
        public PaneSettings DefaultGroupSettings { get; } = new PaneSettings();
        public NavigatorSettings NavigatorSettings { get; } = new NavigatorSettings();
        /// <summary>
        /// AnimationSpeed, ShowCloseButton, ShowMaximizeButton, ShowMenuButton,
        /// CompressUnpinnedTabs, UseOsThemes and the styling options are only stored here and never
        /// read, so setting them changes nothing on screen; Infragistics applies them to animation,
        /// caption buttons, unpinned tabs and theming.
        /// </summary>
        public AnimationSpeed AnimationSpeed { get; set; }
        public UIElementBorderStyle BorderStyleSplitterBars { get; set; }
        public bool CompressUnpinnedTabs { get; set; }
        public DragWindowStyle DragWindowStyle { get; set; }
        public string SettingsKey { get; set; }
        public bool ShowDisabledButtons { get; set; }
        public bool ShowMaximizeButton { get; set; }
        public bool ShowCloseButton { get; set; } = true;
        public DefaultableBoolean ShowMenuButton { get; set; }
        public bool ShowFloatingWindows { get; set; } = true;
        public bool UseDefaultContextMenus { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public Appearance UnpinnedTabAreaAppearance { get; set; }
        internal DockableControlPane FlyoutPane { get { return mFlyoutPane; } }

        public Control HostControl
        {
            get { return mHost; }
            set { mHost = value; if (value != null) value.ControlAdded += Host_ControlAdded; UpdateLayout(); }
        }

        /// <summary>Content that fills the host and comes after the dock areas (a derived form's) goes in front of them, so it fills the room they leave.</summary>
        private void Host_ControlAdded(object sender, ControlEventArgs e)
        {
            if (e.Control.Dock == DockStyle.Fill) e.Control.BringToFront();
        }

        /// <summary>Hides or shows all panes of the manager.</summary>
        public bool Visible
        {
            get { return mVisible; }
            set { if (mVisible != value) { mVisible = value; UpdateLayout(); } }
        }

        public DockableControlPane PaneFromControl(Control control)
        {
            return mControlPanes[control];
        }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
            if (mInit == 0) ApplyLayout();
        }

        /// <summary>Shows the panes' state on screen (right away while the host has no handle yet, else once the current message is done).</summary>
        internal void UpdateLayout()
        {
            if (mInit > 0 || mHost == null) return;
            if (!mHost.IsHandleCreated)
            {
                ApplyLayout();
                return;
            }
            if (mLayoutPosted) return;
            mLayoutPosted = true;
            mHost.BeginInvoke(new Action(() => { mLayoutPosted = false; ApplyLayout(); }));
        }

        private IEnumerable<DockableControlPane> ControlPanesOf(DockableGroupPane group)
        {
            foreach (DockablePaneBase p in group.Panes)
            {
                DockableControlPane cp = p as DockableControlPane;
                if (cp != null) yield return cp;
                DockableGroupPane g = p as DockableGroupPane;
                if (g != null)
                {
                    foreach (DockableControlPane c in ControlPanesOf(g)) yield return c;
                }
            }
        }

        internal IEnumerable<DockableControlPane> AllControlPanes()
        {
            foreach (DockAreaPane area in mDockAreas)
            {
                foreach (DockableControlPane p in ControlPanesOf(area)) yield return p;
            }
        }

        /// <summary>Ties each pane to its window (its control filling it) and area (making them when the form did not), then shows open, pinned panes in their areas and unpinned ones as side tabs.</summary>
        private void ApplyLayout()
        {
            if (mHost == null || mHost.IsDisposed) return;
            mHost.SuspendLayout();
            try
            {
                Dictionary<DockStyle, List<DockableControlPane>> unpinned = new Dictionary<DockStyle, List<DockableControlPane>>();
                foreach (DockAreaPane area in mDockAreas)
                {
                    DockStyle side = SideOf(area.DockedLocation);
                    List<DockableWindow> shown = new List<DockableWindow>();
                    int selected = 0;
                    foreach (DockableControlPane pane in ControlPanesOf(area))
                    {
                        Realize(area, pane);
                        if (pane.IsFloating) continue;
                        bool open = mVisible && !pane.Closed && !area.Closed && pane.Control != null;
                        if (open && pane.Pinned)
                        {
                            if (area.Panes.IndexOf(pane) == area.SelectedTabIndex) selected = shown.Count;
                            shown.Add(pane.Window);
                        }
                        else if (open)
                        {
                            List<DockableControlPane> list;
                            if (!unpinned.TryGetValue(side, out list)) unpinned[side] = list = new List<DockableControlPane>();
                            list.Add(pane);
                        }
                        if (!open && pane == mFlyoutPane) FlyIn(false);
                    }
                    if (area.Area == null) continue;
                    area.Area.ShowWindows(shown, selected);
                    area.Area.Visible = shown.Count > 0;
                }
                foreach (UnpinnedTabArea tabs in TabAreas())
                {
                    List<DockableControlPane> list;
                    tabs.SetPanes(unpinned.TryGetValue(tabs.Dock, out list) ? list : new List<DockableControlPane>());
                }
            }
            finally
            {
                mHost.ResumeLayout(true);
            }
        }

        private void Realize(DockAreaPane area, DockableControlPane pane)
        {
            if (pane.Control == null) return;
            DockableWindow window = pane.Window ?? pane.Control.Parent as DockableWindow;
            if (window == null)
            {
                window = new DockableWindow { Owner = this, Font = mHost.Font };
                window.Controls.Add(pane.Control);
            }
            pane.Control.Dock = DockStyle.Fill;
            if (!pane.Control.Visible && !pane.Closed) pane.Control.Visible = true;
            window.Pane = pane;
            window.Owner = this;
            pane.Window = window;
            if (area.Area == null)
            {
                WindowDockingArea existing = window.Parent as WindowDockingArea;
                if (existing == null)
                {
                    existing = new WindowDockingArea { Owner = this, Dock = SideOf(area.DockedLocation), Font = mHost.Font };
                    existing.ApplySize(area.Size);
                    mHost.Controls.Add(existing);
                    existing.SendToBack();
                }
                area.Area = existing;
                existing.AreaPane = area;
            }
        }

        private static DockStyle SideOf(DockedLocation location)
        {
            switch (location)
            {
                case DockedLocation.DockedLeft: return DockStyle.Left;
                case DockedLocation.DockedRight: return DockStyle.Right;
                case DockedLocation.DockedTop: return DockStyle.Top;
                case DockedLocation.DockedBottom: return DockStyle.Bottom;
                default: return DockStyle.Left;
            }
        }

        private IEnumerable<UnpinnedTabArea> TabAreas()
        {
            List<UnpinnedTabArea> found = new List<UnpinnedTabArea>();
            foreach (Control c in mHost.Controls)
            {
                UnpinnedTabArea t = c as UnpinnedTabArea;
                if (t != null && (t.Owner == this || t.Owner == null)) found.Add(t);
            }
            foreach (DockStyle side in new[] { DockStyle.Left, DockStyle.Right, DockStyle.Top, DockStyle.Bottom })
            {
                if (found.Exists(t => t.Dock == side)) continue;
                UnpinnedTabArea created = new UnpinnedTabArea { Owner = this, Dock = side, Font = mHost.Font };
                created.SetPanes(new List<DockableControlPane>());
                mHost.Controls.Add(created);
                found.Add(created);
            }
            return found;
        }

        private AutoHideControl FlyoutHost()
        {
            foreach (Control c in mHost.Controls)
            {
                AutoHideControl a = c as AutoHideControl;
                if (a != null && (a.Owner == this || a.Owner == null)) return a;
            }
            AutoHideControl created = new AutoHideControl { Owner = this };
            mHost.Controls.Add(created);
            return created;
        }

        /// <summary>Shows an unpinned pane over the host beside its tab; it flies back in when the mouse leaves it.</summary>
        public void FlyOut(DockableControlPane pane, bool activate)
        {
            // The flyout appears at once, with no slide; Infragistics animates it at the pace set
            // by AnimationSpeed.
            if (pane == null || pane.Window == null || mHost == null) return;
            FlyIn(false);
            DockStyle side = SideOf(pane.DockAreaPane == null ? DockedLocation.DockedLeft : pane.DockAreaPane.DockedLocation);
            UnpinnedTabArea tabs = null;
            foreach (UnpinnedTabArea t in TabAreas())
            {
                if (t.Dock == side) tabs = t;
            }
            AutoHideControl host = FlyoutHost();
            Rectangle client = mHost.ClientRectangle;
            int w = pane.FlyoutSize.Width > 0 ? pane.FlyoutSize.Width : Math.Max(150, pane.Size.Width);
            int h = pane.FlyoutSize.Height > 0 ? pane.FlyoutSize.Height : Math.Max(100, pane.Size.Height);
            Rectangle edge = tabs == null ? client : tabs.Bounds;
            switch (side)
            {
                case DockStyle.Left: host.Bounds = new Rectangle(edge.Right, edge.Top, w, edge.Height); break;
                case DockStyle.Right: host.Bounds = new Rectangle(edge.Left - w, edge.Top, w, edge.Height); break;
                case DockStyle.Top: host.Bounds = new Rectangle(edge.Left, edge.Bottom, edge.Width, h); break;
                default: host.Bounds = new Rectangle(edge.Left, edge.Top - h, edge.Width, h); break;
            }
            host.Controls.Add(pane.Window);
            pane.Window.Dock = DockStyle.Fill;
            pane.Window.Visible = true;
            host.Visible = true;
            host.BringToFront();
            mFlyoutPane = pane;
            if (activate) pane.Window.Focus();
            if (mFlyoutTimer == null)
            {
                mFlyoutTimer = new Timer { Interval = 700 };
                mFlyoutTimer.Tick += delegate { CheckFlyout(); };
            }
            mFlyoutTimer.Start();
            OnPaneDisplayed(pane);
        }

        private void CheckFlyout()
        {
            if (mFlyoutPane == null || mHost == null)
            {
                if (mFlyoutTimer != null) mFlyoutTimer.Stop();
                return;
            }
            AutoHideControl host = FlyoutHost();
            Point p = mHost.PointToClient(Cursor.Position);
            bool over = host.Bounds.Contains(p);
            foreach (UnpinnedTabArea t in TabAreas()) over |= t.Bounds.Contains(p);
            if (!over && !host.ContainsFocus) FlyIn(false);
        }

        /// <summary>Hides the flown-out pane again.</summary>
        public void FlyIn(bool animate)
        {
            // The animate argument is ignored and the pane is hidden at once, whereas the library
            // slides it back in when animate is true.
            if (mFlyoutTimer != null) mFlyoutTimer.Stop();
            DockableControlPane pane = mFlyoutPane;
            mFlyoutPane = null;
            if (pane == null || pane.Window == null) return;
            AutoHideControl host = FlyoutHost();
            host.Visible = false;
            DockAreaPane area = pane.DockAreaPane;
            if (area != null && area.Area != null)
            {
                pane.Window.Visible = false;
                area.Area.Controls.Add(pane.Window);
            }
        }

        internal void ActivatePane(DockablePaneBase pane)
        {
            DockAreaPane area = pane.DockAreaPane;
            if (area != null) area.SelectedTabIndex = Math.Max(0, area.Panes.IndexOf(pane));
            UpdateLayout();
            DockableControlPane cp = pane as DockableControlPane;
            if (cp != null && cp.Control != null && cp.Control.CanFocus) cp.Control.Focus();
        }

        internal void OnPaneDisplayed(DockablePaneBase pane)
        {
            if (PaneDisplayed != null) PaneDisplayed(this, new PaneDisplayedEventArgs(pane));
        }

        internal bool OnBeforeSplitterDrag(DockAreaPane area)
        {
            if (BeforeSplitterDrag == null) return true;
            CancelablePanesEventArgs e = new CancelablePanesEventArgs(new DockablePaneBase[] { area });
            BeforeSplitterDrag(this, e);
            return !e.Cancel;
        }

        internal bool OnBeforePaneButtonClick(DockablePaneBase pane, PaneButton button)
        {
            if (button == PaneButton.Pin && BeforeDockChangeStart != null)
            {
                CancelablePaneEventArgs ce = new CancelablePaneEventArgs(pane);
                BeforeDockChangeStart(this, ce);
                if (ce.Cancel) return false;
            }
            if (BeforePaneButtonClick == null) return true;
            CancelablePaneButtonEventArgs e = new CancelablePaneButtonEventArgs(pane, button);
            BeforePaneButtonClick(this, e);
            if (!e.Cancel && button == PaneButton.Close && PaneHidden != null) PaneHidden(this, new PaneEventArgs(pane));
            return !e.Cancel;
        }

        internal void OnAfterPaneButtonClick(DockablePaneBase pane)
        {
            if (AfterPaneButtonClick != null) AfterPaneButtonClick(this, new PaneEventArgs(pane));
        }

        internal bool OnBeforeDockChange(DockablePaneBase pane, DockedLocation location)
        {
            if (BeforeDockChange == null) return true;
            BeforeDockChangeEventArgs e = new BeforeDockChangeEventArgs(pane, location);
            BeforeDockChange(this, e);
            return !e.Cancel;
        }

        /// <summary>Writes the panes' state (key, text, closed, pinned, size, area) as XML.</summary>
        public void SaveAsXML(string fileName)
        {
            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            using (Stream s = File.Create(fileName)) SaveAsXML(s);
        }

        /// <summary>
        /// Only a flat list is written: each area's location and size, then each of its panes' key,
        /// text, closed and pinned flags, with no group nesting, floating state, selected tab or
        /// flyout size; Infragistics saves the whole layout in its own format so that LoadFromXML
        /// can restore it.
        /// </summary>
        public void SaveAsXML(Stream stream)
        {
            using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
            {
                w.WriteStartElement("DockManager");
                foreach (DockAreaPane area in mDockAreas)
                {
                    w.WriteStartElement("DockArea");
                    w.WriteAttributeString("Location", area.DockedLocation.ToString());
                    w.WriteAttributeString("Width", area.Size.Width.ToString());
                    w.WriteAttributeString("Height", area.Size.Height.ToString());
                    foreach (DockableControlPane p in ControlPanesOf(area))
                    {
                        w.WriteStartElement("Pane");
                        w.WriteAttributeString("Key", p.Key ?? string.Empty);
                        w.WriteAttributeString("Text", p.Text ?? string.Empty);
                        w.WriteAttributeString("Closed", p.Closed.ToString());
                        w.WriteAttributeString("Pinned", p.Pinned.ToString());
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        /// <summary>Writes the same state in binary form.</summary>
        public void SaveAsBinary(string fileName)
        {
            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            using (Stream s = File.Create(fileName)) SaveAsBinary(s);
        }

        /// <summary>
        /// This holds the same reduced state as SaveAsXML, as raw BinaryWriter values, rather than
        /// the library's full binary layout that LoadFromBinary reads back.
        /// </summary>
        public void SaveAsBinary(Stream stream)
        {
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(mDockAreas.Count);
            foreach (DockAreaPane area in mDockAreas)
            {
                w.Write((int)area.DockedLocation);
                w.Write(area.Size.Width);
                w.Write(area.Size.Height);
                List<DockableControlPane> panes = new List<DockableControlPane>(ControlPanesOf(area));
                w.Write(panes.Count);
                foreach (DockableControlPane p in panes)
                {
                    w.Write(p.Key ?? string.Empty);
                    w.Write(p.Closed);
                    w.Write(p.Pinned);
                }
            }
            w.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mFlyoutTimer != null) mFlyoutTimer.Dispose();
            base.Dispose(disposing);
        }
    }

    public class DockAreasCollection : KeyedCollectionBase<DockAreaPane>
    {
        private readonly UltraDockManager mManager;

        internal DockAreasCollection(UltraDockManager manager)
        {
            mManager = manager;
        }

        public void Add(DockAreaPane area)
        {
            area.mManager = mManager;
            InternalAdd(area);
            mManager.UpdateLayout();
        }

        public void AddRange(DockAreaPane[] areas)
        {
            foreach (DockAreaPane a in areas) Add(a);
        }

        public DockAreaPane Add(DockedLocation location, Control[] controls)
        {
            DockAreaPane area = new DockAreaPane(location);
            foreach (Control c in controls) area.Panes.Add(new DockableControlPane(c.Name, c.Text, c));
            Add(area);
            return area;
        }

        public void Remove(DockAreaPane area)
        {
            if (InternalRemove(area)) mManager.UpdateLayout();
        }
    }

    /// <summary>All control panes of the manager, by index, key or control.</summary>
    public class ControlPanesCollection : System.Collections.IEnumerable
    {
        private readonly UltraDockManager mManager;

        internal ControlPanesCollection(UltraDockManager manager)
        {
            mManager = manager;
        }

        private List<DockableControlPane> Items { get { return new List<DockableControlPane>(mManager.AllControlPanes()); } }

        public int Count { get { return Items.Count; } }
        public DockableControlPane this[int index] { get { return Items[index]; } }

        public DockableControlPane this[string key]
        {
            get { return Items.Find(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)); }
        }

        public DockableControlPane this[Control control]
        {
            get { return Items.Find(p => p.Control == control); }
        }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public bool Contains(DockableControlPane pane)
        {
            return Items.Contains(pane);
        }

        public bool Contains(string key)
        {
            return Exists(key);
        }

        public DockableControlPane[] All { get { return Items.ToArray(); } }

        /// <summary>Adds a pane with this key to the left dock area (made when there is none).</summary>
        public DockableControlPane Add(string key)
        {
            return Add(new DockableControlPane(key, key, null));
        }

        public DockableControlPane Add(Control control)
        {
            return Add(new DockableControlPane(control.Name, control.Text, control));
        }

        private DockableControlPane Add(DockableControlPane pane)
        {
            DockAreaPane area = null;
            foreach (DockAreaPane a in mManager.DockAreas) area = a;
            if (area == null)
            {
                area = new DockAreaPane(DockedLocation.DockedLeft);
                mManager.DockAreas.Add(area);
            }
            area.Panes.Add(pane);
            return pane;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    public class CancelablePaneEventArgs : CancelEventArgs
    {
        public CancelablePaneEventArgs(DockablePaneBase pane) { Pane = pane; }
        public DockablePaneBase Pane { get; private set; }
    }

    public class CancelablePanesEventArgs : CancelEventArgs
    {
        public CancelablePanesEventArgs(DockablePaneBase[] panes) { Panes = panes; }
        public DockablePaneBase[] Panes { get; private set; }
    }

    public class CancelablePaneButtonEventArgs : CancelablePaneEventArgs
    {
        public CancelablePaneButtonEventArgs(DockablePaneBase pane, PaneButton button) : base(pane) { Button = button; }
        public PaneButton Button { get; private set; }
    }

    public class BeforeDockChangeEventArgs : CancelablePaneEventArgs
    {
        public BeforeDockChangeEventArgs(DockablePaneBase pane, DockedLocation newDockedLocation) : base(pane) { NewDockedLocation = newDockedLocation; }
        public DockedLocation NewDockedLocation { get; private set; }
    }

    public class PaneDisplayedEventArgs : EventArgs
    {
        public PaneDisplayedEventArgs(DockablePaneBase pane) { Pane = pane; }
        public DockablePaneBase Pane { get; private set; }
    }

    public class PaneEventArgs : EventArgs
    {
        public PaneEventArgs(DockablePaneBase pane) { Pane = pane; }
        public DockablePaneBase Pane { get; private set; }
    }

    public delegate void CancelablePaneEventHandler(object sender, CancelablePaneEventArgs e);
    public delegate void CancelablePanesEventHandler(object sender, CancelablePanesEventArgs e);
    public delegate void CancelablePaneButtonEventHandler(object sender, CancelablePaneButtonEventArgs e);
    public delegate void BeforeDockChangeEventHandler(object sender, BeforeDockChangeEventArgs e);
    public delegate void PaneDisplayedEventHandler(object sender, PaneDisplayedEventArgs e);
    public delegate void PaneEventHandler(object sender, PaneEventArgs e);
}
