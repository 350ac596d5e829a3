// Part of the Infragistics stand-in: what the schedule views share: the calendar info and look they show, filters, element events and repaint on change.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    public abstract class UltraScheduleControlBase : Control, ISupportInitialize
    {
        private UltraCalendarInfo mInfo;
        private UltraCalendarLook mLook;
        private UIElement mEntered;
        protected readonly UIElement mRoot;

        protected UltraScheduleControlBase()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            mRoot = new UIElement(null, this) { Control = this };
            BackColor = SystemColors.Window;
        }

        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;

        public IUIElementCreationFilter CreationFilter { get; set; }
        /// <summary>
        /// DrawFilter is only stored and never called while painting, whereas the library hands
        /// elements to the draw filter as it draws them; CreationFilter, by contrast, is applied
        /// here when the UIElement tree is built.
        /// </summary>
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }

        /// <summary>The calendar shown (one is made when none is set).</summary>
        public UltraCalendarInfo CalendarInfo
        {
            get
            {
                if (mInfo == null) CalendarInfo = new UltraCalendarInfo();
                return mInfo;
            }
            set
            {
                if (mInfo != null) mInfo.Changed -= OnInfoChanged;
                mInfo = value;
                if (mInfo != null) mInfo.Changed += OnInfoChanged;
                Invalidate();
            }
        }

        public UltraCalendarLook CalendarLook
        {
            get { return mLook ?? (mLook = new UltraCalendarLook()); }
            set { mLook = value; Invalidate(); }
        }

        /// <summary>The element tree of what is shown (made on request).</summary>
        public UIElement UIElement
        {
            get
            {
                mRoot.Rect = ClientRectangle;
                mRoot.ChildElements.Clear();
                BuildElements(mRoot);
                if (CreationFilter != null) mRoot.ApplyCreationFilter(CreationFilter);
                return mRoot;
            }
        }

        /// <summary>Start or end time of an appointment as the views show it.</summary>
        public static string GetFormattedAppointmentTime(Appointment appointment, bool endTime)
        {
            if (appointment == null) return string.Empty;
            DateTime t = endTime ? appointment.EndDateTime : appointment.StartDateTime;
            return t.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        protected abstract void BuildElements(UIElement root);

        /// <summary>Paints the view at the given size into a graphics (used for printing).</summary>
        internal void RenderTo(Graphics g, Rectangle bounds)
        {
            Size = bounds.Size;
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.TranslateTransform(bounds.X, bounds.Y);
            g.SetClip(new Rectangle(Point.Empty, bounds.Size));
            OnPaint(new PaintEventArgs(g, new Rectangle(Point.Empty, bounds.Size)));
            g.Restore(state);
        }

        private void OnInfoChanged(object sender, EventArgs e)
        {
            if (!IsDisposed) Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            UIElement hit = UIElement.ElementFromPoint(e.Location);
            if (hit == mRoot) hit = null;
            bool same = hit != null && mEntered != null && hit.GetType() == mEntered.GetType() && Equals(hit.GetContext(), mEntered.GetContext()) && hit.Rect == mEntered.Rect;
            if (same) return;
            if (mEntered != null && MouseLeaveElement != null) MouseLeaveElement(this, new UIElementEventArgs(mEntered));
            mEntered = hit;
            if (hit != null && MouseEnterElement != null) MouseEnterElement(this, new UIElementEventArgs(hit));
            OnElementEntered(hit);
        }

        protected virtual void OnElementEntered(UIElement element)
        {
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (mEntered != null && MouseLeaveElement != null) MouseLeaveElement(this, new UIElementEventArgs(mEntered));
            mEntered = null;
            OnElementEntered(null);
        }

        protected static Color Or(Color c, Color fallback)
        {
            return c.IsEmpty ? fallback : c;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mInfo != null) mInfo.Changed -= OnInfoChanged;
            base.Dispose(disposing);
        }
    }
}
