// Part of the Infragistics stand-in: a tile of a tile panel: a header (caption, maximize and close buttons) over a hosted control.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public enum TileState { Normal, Large, Small, Maximized }

    public class UltraTile : Control
    {
        private readonly TileSettings mSettings = new TileSettings();
        private Control mControl;
        private TileState mState = TileState.Normal;
        private Rectangle mCloseBox, mStateBox;

        public UltraTile()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            mSettings.Changed += delegate { PerformLayout(); Invalidate(); };
        }

        public UltraTile(string caption) : this()
        {
            Caption = caption;
        }

        public event TileClosingEventHandler Closing;
        public event TileStateChangedEventHandler StateChanged;

        public TileSettings Settings { get { return mSettings; } }
        public Point PositionInNormalMode { get; set; }
        internal UltraTilePanel Panel { get; set; }

        public string Caption
        {
            get { return Text; }
            set { Text = value; Invalidate(); }
        }

        /// <summary>The control shown in the tile's content area.</summary>
        public Control Control
        {
            get { return mControl; }
            set
            {
                if (mControl != null) Controls.Remove(mControl);
                mControl = value;
                if (mControl != null)
                {
                    mControl.Dock = DockStyle.Fill;
                    Controls.Add(mControl);
                }
                PerformLayout();
            }
        }

        public TileState State
        {
            get { return mState; }
            set
            {
                if (mState == value) return;
                TileState old = mState;
                mState = value;
                if (Panel != null) Panel.PerformLayout();
                if (StateChanged != null) StateChanged(this, new TileStateChangedEventArgs(this, old, value));
            }
        }

        /// <summary>Asks the Closing handlers, then takes the tile out of its panel.</summary>
        public void Close()
        {
            TileClosingEventArgs e = new TileClosingEventArgs(this);
            if (Closing != null) Closing(this, e);
            if (!e.Cancel && Panel != null) Panel.Tiles.Remove(this);
        }

        private int HeaderHeight
        {
            get { return mSettings.HeaderExtent >= 0 ? mSettings.HeaderExtent : (string.IsNullOrEmpty(Text) && !ShowsButtons ? 0 : Font.Height + 6); }
        }

        private bool ShowsButtons
        {
            get { return mSettings.ShowCloseButton == DefaultableBoolean.True || mSettings.ShowStateChangeButton != DefaultableBoolean.False; }
        }

        /// <summary>The content area below the header.</summary>
        public override Rectangle DisplayRectangle
        {
            get { Rectangle r = ClientRectangle; int h = HeaderHeight; return new Rectangle(1, h + 1, Math.Max(0, r.Width - 2), Math.Max(0, r.Height - h - 2)); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            Padding = new Padding(1, HeaderHeight + 1, 1, 1);
            base.OnLayout(levent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int h = HeaderHeight;
            // Every BorderStyle other than None, Default included, draws the same one-pixel
            // ControlDark frame in this stub, while Infragistics draws each UIElementBorderStyle,
            // such as Dashed or Dotted, in its own way.
            if (mSettings.BorderStyle != UIElementBorderStyle.None) e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            if (h <= 0) return;
            Appearance ha = mSettings.HeaderAppearanceOrNull;
            Rectangle header = new Rectangle(1, 1, Width - 2, h);
            using (Brush b = new SolidBrush(ha != null && !ha.BackColor.IsEmpty ? ha.BackColor : SystemColors.ControlLight)) e.Graphics.FillRectangle(b, header);
            int right = header.Right;
            mCloseBox = mStateBox = Rectangle.Empty;
            if (mSettings.ShowCloseButton == DefaultableBoolean.True)
            {
                mCloseBox = new Rectangle(right - h, header.Top, h, h);
                TextRenderer.DrawText(e.Graphics, "\u00D7", Font, mCloseBox, ForeColor);
                right -= h;
            }
            if (mSettings.ShowStateChangeButton != DefaultableBoolean.False)
            {
                mStateBox = new Rectangle(right - h, header.Top, h, h);
                TextRenderer.DrawText(e.Graphics, mState == TileState.Maximized ? "\u2750" : "\u25A1", Font, mStateBox, ForeColor);
                right -= h;
            }
            TextFormatFlags align = ha == null || ha.TextHAlign == HAlign.Default || ha.TextHAlign == HAlign.Left ? TextFormatFlags.Left
                : ha.TextHAlign == HAlign.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right;
            TextRenderer.DrawText(e.Graphics, Text, ha == null ? Font : ha.FontData.CreateFont(Font), new Rectangle(header.Left + 4, header.Top, right - header.Left - 8, h),
                ha != null && !ha.ForeColor.IsEmpty ? ha.ForeColor : ForeColor, align | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (mCloseBox.Contains(e.Location)) Close();
            else if (mStateBox.Contains(e.Location)) State = mState == TileState.Maximized ? TileState.Normal : TileState.Maximized;
        }
    }

    public class TileSettings
    {
        private Appearance mHeaderAppearance;
        private DefaultableBoolean mShowCloseButton, mShowStateChangeButton;
        private int mHeaderExtent = -1;

        internal event EventHandler Changed;

        public UIElementBorderStyle BorderStyle { get; set; }
        public DefaultableBoolean ShowTileShadow { get; set; }
        public DefaultableBoolean AllowDrag { get; set; }
        public DefaultableBoolean ShowCloseButton { get { return mShowCloseButton; } set { mShowCloseButton = value; OnChanged(); } }
        public DefaultableBoolean ShowStateChangeButton { get { return mShowStateChangeButton; } set { mShowStateChangeButton = value; OnChanged(); } }
        public int HeaderExtent { get { return mHeaderExtent; } set { mHeaderExtent = value; OnChanged(); } }
        public Appearance HeaderAppearance { get { return mHeaderAppearance ?? (mHeaderAppearance = new Appearance()); } set { mHeaderAppearance = value; OnChanged(); } }
        internal Appearance HeaderAppearanceOrNull { get { return mHeaderAppearance; } }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    public class TileClosingEventArgs : CancelEventArgs
    {
        public TileClosingEventArgs(UltraTile tile) { Tile = tile; }
        public UltraTile Tile { get; private set; }
    }

    public class TileStateChangedEventArgs : EventArgs
    {
        public TileStateChangedEventArgs(UltraTile tile, TileState oldState, TileState newState) { Tile = tile; OldState = oldState; NewState = newState; }
        public UltraTile Tile { get; private set; }
        public TileState OldState { get; private set; }
        public TileState NewState { get; private set; }
    }

    public delegate void TileClosingEventHandler(object sender, TileClosingEventArgs e);
    public delegate void TileStateChangedEventHandler(object sender, TileStateChangedEventArgs e);
}
