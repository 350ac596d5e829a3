/*
 * Shows a drop-down panel beside a UI element after a delay and closes it after another. Show
 * records the element and location, then either displays at once or starts mShowTimer, whose tick
 * calls Display. Display rebuilds the panel from Caption and Content, measures it, places it
 * around the element's screen rectangle and opens the drop-down. Hide cancels a pending show and
 * then closes the popup, either at once or through mHideTimer. The two timers, mElement and
 * mLocation are the only state the calls share, and disposing the owner control disposes this
 * component.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Peek;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// A popup that peeks over an element of a control while the mouse rests on it: a caption
    /// (drawn with CaptionAppearance) above the Content control. It shows after InitialDelay,
    /// goes away AutoHideDelay after Hide and, when AutoPopDelay is set, that long after it showed.
    /// </summary>
    public class PeekPopupControl : Component, ISupportInitialize
    {
        /// <summary>
        /// Fallback control for Display when the element has no Control of its own.
        /// </summary>
        private readonly Control mOwner;
        /// <summary>
        /// AutoClose is off, so the drop-down stays open until Hide or a timer closes it.
        /// </summary>
        private readonly ToolStripDropDown mDropDown = new ToolStripDropDown { AutoClose = false, Padding = new Padding(1) };
        /// <summary>
        /// Grows and shrinks with its contents and stacks them top-down without wrapping, so the
        /// caption sits above Content; its PreferredSize is used to place the popup.
        /// </summary>
        private readonly FlowLayoutPanel mPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, BackColor = SystemColors.Info };
        private readonly Label mCaptionLabel = new Label { AutoSize = true };
        private readonly Timer mShowTimer = new Timer();
        /// <summary>
        /// Serves both AutoHideDelay after Hide and AutoPopDelay after Display; whichever sets it
        /// last decides the interval.
        /// </summary>
        private readonly Timer mHideTimer = new Timer();
        private UIElement mElement;
        private PeekLocation mLocation;

        public PeekPopupControl(Control aOwner)
        {
            mOwner = aOwner;
            CaptionAppearance = new Infragistics.Win.Appearance();
            InitialDelay = 500;
            AutoHideDelay = 500;
            mDropDown.Items.Add(new ToolStripControlHost(mPanel) { AutoSize = true, Margin = Padding.Empty, Padding = Padding.Empty });
            // Each timer is stopped inside its own tick, so it fires only once per start.
            mShowTimer.Tick += (s, e) => { mShowTimer.Stop(); Display(); };
            mHideTimer.Tick += (s, e) => { mHideTimer.Stop(); mDropDown.Close(); };
            if (aOwner != null)
            {
                // Ties this component's lifetime to the owner, so the timers and drop-down are
                // released with it.
                aOwner.Disposed += (s, e) => Dispose();
            }
        }

        public Control Content { get; set; }

        public string Caption { get; set; }

        public Infragistics.Win.Appearance CaptionAppearance { get; set; }

        /// <summary>Space around the caption; the default when null.</summary>
        public Padding? CaptionMargin { get; set; }

        public string StyleSetName { get; set; }

        public bool UseAppStyling { get; set; }

        /// <summary>Milliseconds the mouse must rest before the popup shows.</summary>
        public int InitialDelay { get; set; }

        /// <summary>Milliseconds the popup stays at most; 0 for as long as the mouse rests.</summary>
        public int AutoPopDelay { get; set; }

        /// <summary>Milliseconds the popup stays after Hide.</summary>
        public int AutoHideDelay { get; set; }

        public PeekLocation PeekLocation { get; set; }

        /// <summary>Black or white, whichever reads better on the colour.</summary>
        public static Color ContrastColor(Color aColor)
        {
            // Weighted brightness from 0 to 1. Pure red (255,0,0) gives 0.299, so the result is
            // white; yellow (255,255,0) gives 0.886, so the result is black.
            double luminance = (0.299 * aColor.R + 0.587 * aColor.G + 0.114 * aColor.B) / 255;
            return luminance > 0.5 ? Color.Black : Color.White;
        }

        public void Show(UIElement aElement, PeekLocation aLocation)
        {
            // A later Show cancels a pending close, so the popup stays open while the mouse moves
            // to another element.
            mHideTimer.Stop();
            mElement = aElement;
            // Default falls back to the PeekLocation property; if that is Default too, Display
            // places the popup below the element.
            mLocation = aLocation == PeekLocation.Default ? PeekLocation : aLocation;
            // An already visible popup moves to the new element at once, and a delay of zero or
            // less skips the timer.
            if (mDropDown.Visible || InitialDelay <= 0)
            {
                Display();
                return;
            }
            // A Show before the tick only replaces mElement, so the popup appears for the last
            // element given.
            mShowTimer.Interval = InitialDelay;
            mShowTimer.Start();
        }

        public void Hide()
        {
            // A pending show is cancelled even when nothing is visible yet.
            mShowTimer.Stop();
            if (!mDropDown.Visible)
            {
                return;
            }
            // With no positive AutoHideDelay the popup closes at once.
            if (AutoHideDelay > 0)
            {
                mHideTimer.Interval = AutoHideDelay;
                mHideTimer.Start();
            }
            else
            {
                mDropDown.Close();
            }
        }

        private void Display()
        {
            // The conditional binds loosest: a null element yields null, and mOwner is used only
            // when the element exists but has no Control. When there is no usable control, nothing
            // is shown.
            Control control = mElement == null ? null : mElement.Control ?? mOwner;
            if (control == null || control.IsDisposed)
            {
                return;
            }
            mPanel.SuspendLayout();
            // The panel is rebuilt on every display, so changes to Caption or Content take effect
            // the next time the popup shows.
            mPanel.Controls.Clear();
            if (!string.IsNullOrEmpty(Caption))
            {
                mCaptionLabel.Text = Caption;
                // The margin is 4 on every side when CaptionMargin is null.
                mCaptionLabel.Margin = CaptionMargin ?? new Padding(4);
                // Empty appearance colours fall back to the panel's info background and the system
                // info text colour.
                mCaptionLabel.BackColor = CaptionAppearance.BackColor.IsEmpty ? mPanel.BackColor : CaptionAppearance.BackColor;
                mCaptionLabel.ForeColor = CaptionAppearance.ForeColor.IsEmpty ? SystemColors.InfoText : CaptionAppearance.ForeColor;
                // The caption uses the control's font family, always in bold, at the appearance's
                // size when that is positive and otherwise at the control's size.
                float size = CaptionAppearance.FontData.SizeInPoints > 0 ? CaptionAppearance.FontData.SizeInPoints : control.Font.SizeInPoints;
                mCaptionLabel.Font = new Font(control.Font.FontFamily, size, FontStyle.Bold);
                mPanel.Controls.Add(mCaptionLabel);
            }
            if (Content != null)
            {
                mPanel.Controls.Add(Content);
            }
            mPanel.ResumeLayout(true);
            // An empty element rectangle means the whole client area. The rectangle is taken in
            // the control's client coordinates and converted to screen coordinates.
            Rectangle item = control.RectangleToScreen(mElement.Rect.IsEmpty ? control.ClientRectangle : mElement.Rect);
            Size size2 = mPanel.PreferredSize;
            Point at;
            // Placement around the item. AboveItem leaves a 2-pixel gap: with an item top of 300
            // and a panel 80 high, y is 218. LeftOfItem leaves a 2-pixel gap to the left.
            // RightOfItem and the default (below the item) sit flush against it.
            switch (mLocation)
            {
                case PeekLocation.AboveItem:
                    at = new Point(item.Left, item.Top - size2.Height - 2);
                    break;
                case PeekLocation.LeftOfItem:
                    at = new Point(item.Left - size2.Width - 2, item.Top);
                    break;
                case PeekLocation.RightOfItem:
                    at = new Point(item.Right, item.Top);
                    break;
                default:
                    at = new Point(item.Left, item.Bottom);
                    break;
            }
            mDropDown.Show(at);
            // AutoPopDelay closes the popup even while the mouse still rests on the element; a
            // later Hide restarts the same timer with AutoHideDelay.
            if (AutoPopDelay > 0)
            {
                mHideTimer.Interval = AutoPopDelay;
                mHideTimer.Start();
            }
        }

        /// <summary>
        /// No property waits for EndInit, so both initialization hooks are empty.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Only the timers and the drop-down created here are disposed; mOwner and Content are left
        /// to whoever created them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mShowTimer.Dispose();
                mHideTimer.Dispose();
                mDropDown.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
