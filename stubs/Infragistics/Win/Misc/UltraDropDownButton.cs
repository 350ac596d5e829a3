// Part of the Infragistics stand-in: a split button: the main part clicks, the arrow part drops down the popup of its PopupItemProvider.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraDropDownButton : UltraButton
    {
        private const int ArrowWidth = 16;
        private bool mDroppedDown;

        public event CancelEventHandler DroppingDown;
        public event EventHandler ClosedUp;

        public SplitButtonDisplayStyle Style { get; set; }
        public IPopupItemProvider PopupItemProvider { get; set; }
        public string PopupItemKey { get; set; }
        public bool IsDroppedDown { get { return mDroppedDown; } }
        /// <summary>
        /// In this stub DrawFilter is only stored and never consulted when painting. In
        /// Infragistics a draw filter can change how the control's elements are drawn.
        /// </summary>
        public IUIElementDrawFilter DrawFilter { get; set; }

        /// <summary>Opens the popup below the button (after DroppingDown, which may cancel).</summary>
        public void DropDown()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (DroppingDown != null) DroppingDown(this, e);
            if (e.Cancel || PopupItemProvider == null) return;
            mDroppedDown = PopupItemProvider.ShowPopup(this, PointToScreen(new Point(0, Height)));
            UltraPopupControlContainer container = PopupItemProvider as UltraPopupControlContainer;
            if (container != null && mDroppedDown)
            {
                EventHandler closed = null;
                closed = delegate
                {
                    container.Closed -= closed;
                    mDroppedDown = false;
                    if (ClosedUp != null) ClosedUp(this, EventArgs.Empty);
                    Invalidate();
                };
                container.Closed += closed;
            }
            Invalidate();
        }

        public void CloseUp()
        {
            if (PopupItemProvider != null) PopupItemProvider.ClosePopup();
        }

        protected override void OnClick(EventArgs e)
        {
            Point p = PointToClient(Cursor.Position);
            if (Style == SplitButtonDisplayStyle.DropDownButtonOnly || p.X >= Width - ArrowWidth) DropDown();
            else base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            int x = Width - ArrowWidth;
            if (Style == SplitButtonDisplayStyle.Normal)
            {
                using (Pen p = new Pen(SystemColors.ControlDark)) pevent.Graphics.DrawLine(p, x, 4, x, Height - 5);
            }
            int cx = x + ArrowWidth / 2, cy = Height / 2;
            pevent.Graphics.FillPolygon(SystemBrushes.ControlText, new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
        }
    }

    /// <summary>The halves of a split button, as draw filters see them.</summary>
    public class SplitButtonUIElement : ButtonUIElementBase
    {
        public SplitButtonUIElement(UIElement parent) : base(parent) { }
    }

    public class SplitButtonDropDownUIElement : ButtonUIElementBase
    {
        public SplitButtonDropDownUIElement(UIElement parent) : base(parent) { }
    }
}
