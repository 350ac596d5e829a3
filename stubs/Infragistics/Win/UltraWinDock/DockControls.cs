// Part of the Infragistics stand-in: the dock manager's controls: docked areas on the host's edges, pane windows with caption buttons, unpinned tab strips and the flyout host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
    /// <summary>A panel docked on an edge of the host control, holding the windows of one dock area (as tabs when several are shown).</summary>
    public class WindowDockingArea : Panel, System.ComponentModel.ISupportInitialize
    {
        private const int Grip = 4;
        private readonly ToolStrip mTabs;
        private List<DockableWindow> mShown = new List<DockableWindow>();
        private bool mResizing;
        private Point mResizeStart;
        private Size mSizeAtStart;

        public WindowDockingArea()
        {
            mTabs = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden, Visible = false, RenderMode = ToolStripRenderMode.System };
            Controls.Add(mTabs);
        }

        public UltraDockManager Owner { get; set; }
        internal DockAreaPane AreaPane { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void ApplySize(Size size)
        {
            if (Dock == DockStyle.Left || Dock == DockStyle.Right) Width = size.Width;
            else if (Dock == DockStyle.Top || Dock == DockStyle.Bottom) Height = size.Height;
            else Size = size;
        }

        /// <summary>Shows these windows: the selected one fills the area, a tab row switches between them.</summary>
        internal void ShowWindows(List<DockableWindow> windows, int selectedIndex)
        {
            mShown = windows;
            foreach (Control c in Controls)
            {
                DockableWindow w = c as DockableWindow;
                if (w != null && !windows.Contains(w)) w.Visible = false;
            }
            if (selectedIndex < 0 || selectedIndex >= windows.Count) selectedIndex = 0;
            mTabs.Items.Clear();
            for (int i = 0; i < windows.Count; i++)
            {
                DockableWindow w = windows[i];
                if (w.Parent != this) Controls.Add(w);
                w.Dock = DockStyle.Fill;
                w.Visible = i == selectedIndex;
                if (w.Visible) w.BringToFront();
                int index = i;
                ToolStripButton tab = new ToolStripButton(w.Pane == null ? w.Text : w.Pane.TextTab ?? w.Pane.Text) { Checked = i == selectedIndex };
                tab.Click += delegate
                {
                    if (AreaPane != null) AreaPane.SelectedTabIndex = index;
                    ShowWindows(mShown, index);
                };
                mTabs.Items.Add(tab);
            }
            mTabs.Visible = windows.Count > 1;
            mTabs.SendToBack();
            Padding = new Padding(Dock == DockStyle.Right ? Grip : 0, Dock == DockStyle.Bottom ? Grip : 0, Dock == DockStyle.Left ? Grip : 0, Dock == DockStyle.Top ? Grip : 0);
        }

        private bool OnGrip(Point p)
        {
            switch (Dock)
            {
                case DockStyle.Left: return p.X >= Width - Grip;
                case DockStyle.Right: return p.X < Grip;
                case DockStyle.Top: return p.Y >= Height - Grip;
                case DockStyle.Bottom: return p.Y < Grip;
                default: return false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (mResizing)
            {
                Point now = Cursor.Position;
                int dx = now.X - mResizeStart.X, dy = now.Y - mResizeStart.Y;
                if (Dock == DockStyle.Left) Width = Math.Max(20, mSizeAtStart.Width + dx);
                else if (Dock == DockStyle.Right) Width = Math.Max(20, mSizeAtStart.Width - dx);
                else if (Dock == DockStyle.Top) Height = Math.Max(20, mSizeAtStart.Height + dy);
                else if (Dock == DockStyle.Bottom) Height = Math.Max(20, mSizeAtStart.Height - dy);
                return;
            }
            Cursor = OnGrip(e.Location) ? (Dock == DockStyle.Left || Dock == DockStyle.Right ? Cursors.VSplit : Cursors.HSplit) : Cursors.Default;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !OnGrip(e.Location)) return;
            if (Owner != null && AreaPane != null && !Owner.OnBeforeSplitterDrag(AreaPane)) return;
            mResizing = true;
            mResizeStart = Cursor.Position;
            mSizeAtStart = Size;
            Capture = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!mResizing) return;
            mResizing = false;
            Capture = false;
        }
    }

    /// <summary>The window of one pane: a caption with close and pin buttons over the pane's control.</summary>
    public class DockableWindow : Panel, System.ComponentModel.ISupportInitialize
    {
        private Rectangle mCloseBox, mPinBox;
        private DockableControlPane mPane;

        public DockableWindow()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Padding = new Padding(0, CaptionHeight, 0, 0);
        }

        public UltraDockManager Owner { get; set; }

        internal DockableControlPane Pane
        {
            get { return mPane; }
            set { mPane = value; Padding = new Padding(0, CaptionHeight, 0, 0); }
        }

        /// <summary>No caption where the pane's settings, or else its docked area's, hide it.</summary>
        private int CaptionHeight
        {
            get
            {
                DefaultableBoolean show = mPane == null ? DefaultableBoolean.Default : mPane.Settings.ShowCaption;
                if (show == DefaultableBoolean.Default && mPane != null && mPane.DockAreaPane != null) show = mPane.DockAreaPane.DefaultPaneSettings.ShowCaption;
                return show == DefaultableBoolean.False ? 0 : 20;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (CaptionHeight == 0) return;
            Rectangle caption = new Rectangle(0, 0, Width, CaptionHeight);
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, caption);
            int right = Width;
            mCloseBox = mPinBox = Rectangle.Empty;
            // Only close and pin boxes are drawn, decided by AllowClose and AllowPin;
            // ShowCloseButton, ShowMaximizeButton and ShowMenuButton on the manager are never
            // read, while Infragistics uses them to hide the close button or to add maximize and
            // menu buttons.
            if (Pane != null && Pane.Settings.AllowClose != DefaultableBoolean.False && (Owner == null || Owner.DefaultPaneSettings.AllowClose != DefaultableBoolean.False || Pane.Settings.AllowClose == DefaultableBoolean.True))
            {
                mCloseBox = new Rectangle(right - CaptionHeight, 0, CaptionHeight, CaptionHeight);
                TextRenderer.DrawText(e.Graphics, "\u00D7", Font, mCloseBox, SystemColors.ActiveCaptionText);
                right -= CaptionHeight;
            }
            if (Pane != null && Pane.Settings.AllowPin != DefaultableBoolean.False)
            {
                mPinBox = new Rectangle(right - CaptionHeight, 0, CaptionHeight, CaptionHeight);
                TextRenderer.DrawText(e.Graphics, Pane.Pinned ? "\u25BD" : "\u25B7", Font, mPinBox, SystemColors.ActiveCaptionText);
                right -= CaptionHeight;
            }
            string text = Pane == null ? Text : Pane.Text;
            TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(4, 0, right - 4, CaptionHeight), SystemColors.ActiveCaptionText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Only clicks on those two boxes do anything here; there is no dragging a caption to
            // float or redock a pane and no DoubleClickAction, both of which Infragistics
            // supports.
            base.OnMouseClick(e);
            if (Pane == null || Owner == null) return;
            if (mCloseBox.Contains(e.Location) && Owner.OnBeforePaneButtonClick(Pane, PaneButton.Close))
            {
                Pane.Close();
                Owner.OnAfterPaneButtonClick(Pane);
            }
            else if (mPinBox.Contains(e.Location) && Owner.OnBeforePaneButtonClick(Pane, PaneButton.Pin))
            {
                Owner.FlyIn(false);
                Pane.Pinned = !Pane.Pinned;
                Owner.OnAfterPaneButtonClick(Pane);
            }
        }
    }

    /// <summary>The strip on a host edge with a tab for each unpinned pane; pointing at a tab flies the pane out.</summary>
    public class UnpinnedTabArea : Control
    {
        private readonly List<DockableControlPane> mPanes = new List<DockableControlPane>();
        private readonly List<Rectangle> mTabRects = new List<Rectangle>();

        public UnpinnedTabArea()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public UltraDockManager Owner { get; set; }

        internal bool IsVertical { get { return Dock == DockStyle.Left || Dock == DockStyle.Right; } }

        internal void SetPanes(List<DockableControlPane> panes)
        {
            mPanes.Clear();
            mPanes.AddRange(panes);
            int extent = panes.Count == 0 ? 0 : Font.Height + 8;
            if (IsVertical) Width = extent;
            else Height = extent;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            mTabRects.Clear();
            int offset = 4;
            foreach (DockableControlPane pane in mPanes)
            {
                string text = pane.TextTab ?? pane.Text ?? string.Empty;
                Size size = TextRenderer.MeasureText(text, Font);
                Rectangle r = IsVertical ? new Rectangle(0, offset, Width, size.Width + 12) : new Rectangle(offset, 0, size.Width + 12, Height);
                mTabRects.Add(r);
                e.Graphics.FillRectangle(SystemBrushes.ControlLight, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                if (IsVertical)
                {
                    e.Graphics.TranslateTransform(r.Right - 3, r.Top + 6);
                    e.Graphics.RotateTransform(90);
                    using (Brush b = new SolidBrush(ForeColor)) e.Graphics.DrawString(text, Font, b, 0, 0);
                    e.Graphics.ResetTransform();
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, text, Font, r, ForeColor);
                }
                offset += (IsVertical ? r.Height : r.Width) + 4;
            }
        }

        private DockableControlPane PaneAt(Point p)
        {
            for (int i = 0; i < mTabRects.Count && i < mPanes.Count; i++)
            {
                if (mTabRects[i].Contains(p)) return mPanes[i];
            }
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            DockableControlPane pane = PaneAt(e.Location);
            if (pane != null && Owner != null && Owner.FlyoutPane != pane) Owner.FlyOut(pane, true);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            DockableControlPane pane = PaneAt(e.Location);
            if (pane != null && Owner != null) Owner.FlyOut(pane, true);
        }
    }

    /// <summary>The overlay that shows an unpinned pane next to its tab strip.</summary>
    public class AutoHideControl : Panel
    {
        public AutoHideControl()
        {
            Visible = false;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public UltraDockManager Owner { get; set; }
    }
}
