// Part of the Infragistics stand-in: a pane of the dock manager: shown in a docked window, closable, pinnable (unpinned panes fly out from a side tab).
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinDock
{
    public abstract class DockablePaneBase : IKeyedSubObject
    {
        private string mText;
        private bool mClosed, mPinned = true;
        private Size mSize = new Size(100, 100);
        internal DockableGroupPane mParentPane;
        internal UltraDockManager mManager;

        protected DockablePaneBase()
        {
            Id = Guid.NewGuid();
        }

        protected DockablePaneBase(Guid id) : this()
        {
            if (id != Guid.Empty) Id = id;
        }

        public Guid Id { get; private set; }
        public string Key { get; set; }
        public object Tag { get; set; }
        public PaneSettings Settings { get; } = new PaneSettings();
        public Size FlyoutSize { get; set; } = new Size(-1, -1);
        public Size MinimumSize { get; set; }
        public string TextTab { get; set; }

        public UltraDockManager Manager
        {
            get { return mManager ?? (mParentPane == null ? null : mParentPane.Manager); }
        }

        /// <summary>The docked area this pane belongs to.</summary>
        public DockAreaPane DockAreaPane
        {
            get
            {
                for (DockablePaneBase p = this; p != null; p = p.mParentPane)
                {
                    DockAreaPane area = p as DockAreaPane;
                    if (area != null) return area;
                }
                return null;
            }
        }

        public virtual string Text { get { return mText ?? Key; } set { mText = value; Changed(); } }

        public virtual Size Size { get { return mSize; } set { mSize = value; Changed(); } }

        public bool Closed
        {
            get { return mClosed; }
            set
            {
                if (mClosed == value) return;
                mClosed = value;
                // Showing a pane shows the closed groups and docked area it sits in.
                for (DockablePaneBase p = mParentPane; p != null && !value; p = p.mParentPane) p.mClosed = false;
                Changed();
                if (!value && Manager != null) Manager.OnPaneDisplayed(this);
            }
        }

        public bool Pinned
        {
            get { return mPinned; }
            set { if (mPinned != value) { mPinned = value; Changed(); } }
        }

        public bool IsVisible { get { return !mClosed && Manager != null && Manager.Visible; } }

        public bool IsInView
        {
            get { return IsVisible && (mPinned || (Manager != null && Manager.FlyoutPane == this)); }
        }

        public bool Close()
        {
            Closed = true;
            return true;
        }

        public void Show()
        {
            Closed = false;
        }

        public void Activate()
        {
            Closed = false;
            UltraDockManager m = Manager;
            if (m == null) return;
            if (!mPinned && this is DockableControlPane) m.FlyOut((DockableControlPane)this, true);
            else m.ActivatePane(this);
        }

        public void Pin()
        {
            Pinned = true;
        }

        public void Unpin()
        {
            Pinned = false;
        }

        internal void Changed()
        {
            UltraDockManager m = Manager;
            if (m != null) m.UpdateLayout();
        }
    }

    public class DockableGroupPane : DockablePaneBase
    {
        private readonly DockablePanesCollection mPanes;

        public DockableGroupPane()
        {
            mPanes = new DockablePanesCollection(this);
        }

        public DockableGroupPane(Guid id) : base(id)
        {
            mPanes = new DockablePanesCollection(this);
        }

        public DockablePanesCollection Panes { get { return mPanes; } }
        /// <summary>
        /// ChildPaneStyle is stored but never read, so every area shows all its control panes,
        /// nested groups flattened, as one row of tabs; Infragistics lays a group's children out
        /// split or tabbed according to this style.
        /// </summary>
        public ChildPaneStyle ChildPaneStyle { get; set; }
        public int SelectedTabIndex { get; set; }
    }

    public class DockAreaPane : DockableGroupPane
    {
        public DockAreaPane(DockedLocation dockedLocation)
        {
            DockedLocation = dockedLocation;
        }

        public DockAreaPane(DockedLocation dockedLocation, Guid id) : base(id)
        {
            DockedLocation = dockedLocation;
        }

        public DockedLocation DockedLocation { get; set; }
        public Guid DockedBefore { get; set; }
        public PaneSettings DefaultPaneSettings { get; } = new PaneSettings();
        internal WindowDockingArea Area { get; set; }

        /// <summary>The docked area's size (its width for left/right areas, its height for top/bottom ones).</summary>
        public override Size Size
        {
            get { return Area != null && Area.Visible ? Area.Size : base.Size; }
            set
            {
                base.Size = value;
                if (Area != null) Area.ApplySize(value);
            }
        }
    }

    public class DockableControlPane : DockablePaneBase
    {
        private Control mControl;

        public DockableControlPane()
        {
        }

        public DockableControlPane(Guid id, Guid floatingParentId, int floatingIndex, Guid dockedParentId, int dockedIndex) : base(id)
        {
        }

        public DockableControlPane(string key, string text, System.Windows.Forms.Control control)
        {
            Key = key;
            Text = text;
            mControl = control;
        }

        public Rectangle OriginalControlBounds { get; set; }

        public System.Windows.Forms.Control Control
        {
            get { return mControl; }
            set { mControl = value; Changed(); }
        }

        internal DockableWindow Window { get; set; }
        private Form mFloatingForm;

        public bool IsFloating { get { return mFloatingForm != null && !mFloatingForm.IsDisposed; } }

        /// <summary>Shows the pane in its own tool window (true), or docks it back (false).</summary>
        public void Float(bool activate)
        {
            if (Window == null || IsFloating) return;
            if (Manager != null && !Manager.OnBeforeDockChange(this, DockedLocation.Floating)) return;
            Closed = false;
            Control host = Window.Parent;
            mFloatingForm = new Form
            {
                Text = Text, FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent,
                ClientSize = Size.Width > 50 && Size.Height > 50 ? Size : new Size(300, 400)
            };
            mFloatingForm.Controls.Add(Window);
            Window.Dock = DockStyle.Fill;
            Window.Visible = true;
            mFloatingForm.FormClosing += delegate
            {
                if (host != null && !host.IsDisposed) host.Controls.Add(Window);
                mFloatingForm = null;
                Changed();
            };
            Form owner = host == null ? null : host.FindForm();
            if (owner != null) mFloatingForm.Show(owner);
            else mFloatingForm.Show();
            if (activate) mFloatingForm.Activate();
        }

        public void Dock()
        {
            if (IsFloating) mFloatingForm.Close();
        }
    }

    public class DockablePanesCollection : KeyedCollectionBase<DockablePaneBase>
    {
        private readonly DockableGroupPane mOwner;

        internal DockablePanesCollection(DockableGroupPane owner)
        {
            mOwner = owner;
        }

        public void Add(DockablePaneBase pane)
        {
            pane.mParentPane = mOwner;
            InternalAdd(pane);
            mOwner.Changed();
        }

        public void AddRange(DockablePaneBase[] panes)
        {
            foreach (DockablePaneBase p in panes) Add(p);
        }

        public void Remove(DockablePaneBase pane)
        {
            if (InternalRemove(pane)) mOwner.Changed();
        }
    }
}
