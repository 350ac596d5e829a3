// Part of the Infragistics stand-in: a month view: weeks of day cells with their appointments; clicking a day selects it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    /// <summary>
    /// Shows VisibleWeeks rows of seven day cells, starting at the current culture's first day of
    /// the week, and builds one DayUIElement for each cell. Painting then walks those built
    /// elements rather than recomputing the cells. A mouse press on an enabled cell selects just
    /// that day and makes it the active day.
    /// </summary>
    public class UltraMonthViewSingle : UltraScheduleControlBase
    {
        private DateTime mFirstVisibleDay = StartOfWeek(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1));
        private int mVisibleWeeks = 6;

        public ActivityDisplayStyleEnum ActivityDisplayStyle { get; set; } = ActivityDisplayStyleEnum.All;
        /// <summary>
        /// WeekHeaderDisplayStyle, WeekendDisplayStyle, BorderStyleDay, BorderStyleDayOfWeekHeader
        /// and ScrollbarVisible are only stored, and nothing in this stub reads them, so they have
        /// no effect here, unlike in the Infragistics control, where they change how it draws.
        /// </summary>
        public WeekHeaderDisplayStyle WeekHeaderDisplayStyle { get; set; }
        public MonthViewSingle.WeekendDisplayStyleEnum WeekendDisplayStyle { get; set; }
        public MonthViewSingle.DayDisplayStyleEnum DayOfWeekHeaderDisplayStyle { get; set; }
        public UIElementBorderStyle BorderStyleDay { get; set; }
        public UIElementBorderStyle BorderStyleDayOfWeekHeader { get; set; }
        public bool ScrollbarVisible { get; set; }

        public int VisibleWeeks
        {
            get { return mVisibleWeeks; }
            set { mVisibleWeeks = Math.Max(1, value); Invalidate(); }
        }

        /// <summary>The first day shown (always the start of a week).</summary>
        public Day FirstVisibleDay
        {
            get { return new Day(mFirstVisibleDay); }
            set { if (value != null) { mFirstVisibleDay = StartOfWeek(value.Date); Invalidate(); } }
        }

        public void ScrollDayIntoView(DateTime date)
        {
            if (date.Date < mFirstVisibleDay || date.Date >= mFirstVisibleDay.AddDays(7 * mVisibleWeeks))
            {
                mFirstVisibleDay = StartOfWeek(new DateTime(date.Year, date.Month, 1));
                if (date.Date >= mFirstVisibleDay.AddDays(7 * mVisibleWeeks)) mFirstVisibleDay = StartOfWeek(date.Date);
                Invalidate();
            }
        }

        public void ScrollDayIntoView(Day day)
        {
            if (day != null) ScrollDayIntoView(day.Date);
        }

        private static DateTime StartOfWeek(DateTime d)
        {
            int diff = (7 + (d.DayOfWeek - CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)) % 7;
            return d.Date.AddDays(-diff);
        }

        private int HeaderHeight { get { return DayOfWeekHeaderDisplayStyle == MonthViewSingle.DayDisplayStyleEnum.None ? 0 : Font.Height + 6; } }

        private Rectangle CellRect(int index)
        {
            int w = Math.Max(1, ClientSize.Width / 7), h = Math.Max(1, (ClientSize.Height - HeaderHeight) / mVisibleWeeks);
            return new Rectangle((index % 7) * w, HeaderHeight + (index / 7) * h, w, h);
        }

        public DateTime? GetDateFromPoint(Point p)
        {
            for (int i = 0; i < 7 * mVisibleWeeks; i++)
            {
                if (CellRect(i).Contains(p)) return mFirstVisibleDay.AddDays(i);
            }
            return null;
        }

        protected override void BuildElements(UIElement root)
        {
            for (int i = 0; i < 7 * mVisibleWeeks; i++)
            {
                DateTime date = mFirstVisibleDay.AddDays(i);
                Rectangle r = CellRect(i);
                DayUIElement day = new DayUIElement(root, date) { Rect = r };
                day.ChildElements.Add(new DayNumberUIElement(day, date) { Rect = new Rectangle(r.X, r.Y, r.Width, Font.Height + 2) });
                root.ChildElements.Add(day);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int w = Math.Max(1, ClientSize.Width / 7);
            DateTimeFormatInfo fmt = CultureInfo.CurrentCulture.DateTimeFormat;
            for (int i = 0; i < 7 && HeaderHeight > 0; i++)
            {
                Rectangle hr = new Rectangle(i * w, 0, w, HeaderHeight);
                g.FillRectangle(SystemBrushes.Control, hr);
                TextRenderer.DrawText(g, fmt.GetAbbreviatedDayName(mFirstVisibleDay.AddDays(i).DayOfWeek), Font, hr, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            List<DateTime> selected = CalendarInfo.SelectedDateRanges.Days;
            DateTime month = mFirstVisibleDay.AddDays(7 * mVisibleWeeks / 2);
            UIElement root = UIElement;
            foreach (UIElement child in root.ChildElements)
            {
                DayUIElement day = child as DayUIElement;
                if (day == null) continue;
                Rectangle r = day.Rect;
                Color back = selected.Contains(day.Date) ? SystemColors.Highlight : day.Date.Month != month.Month ? Color.FromArgb(240, 240, 240) : Enabled ? Color.White : SystemColors.Control;
                Appearance look = CalendarLook.DaysOfYearLook.Find(day.Date);
                if (!selected.Contains(day.Date) && look != null && !look.BackColor.IsEmpty && look.BackColor.A == 255) back = look.BackColor;
                using (Brush b = new SolidBrush(back)) g.FillRectangle(b, r);
                g.DrawRectangle(Pens.Silver, r);
                Color fore = selected.Contains(day.Date) ? SystemColors.HighlightText : day.Date == DateTime.Today ? Color.Firebrick : ForeColor;
                TextRenderer.DrawText(g, day.Date.Day.ToString(CultureInfo.CurrentCulture), Font, new Rectangle(r.X, r.Y, r.Width - 3, Font.Height + 2), fore, TextFormatFlags.Right);
                if ((ActivityDisplayStyle & ActivityDisplayStyleEnum.Appointments) != 0)
                {
                    int y = r.Y + Font.Height + 2;
                    foreach (Appointment a in CalendarInfo.GetAppointmentsInRange(day.Date, day.Date.AddDays(1)))
                    {
                        if (!a.Visible || y + Font.Height > r.Bottom) continue;
                        TextRenderer.DrawText(g, a.Subject ?? string.Empty, Font, new Rectangle(r.X + 2, y, r.Width - 4, Font.Height), fore, TextFormatFlags.EndEllipsis);
                        y += Font.Height;
                    }
                }
                foreach (UIElement part in day.ChildElements)
                {
                    ImageUIElement img = part as ImageUIElement;
                    if (img != null && img.Image != null) g.DrawImage(img.Image, img.Rect);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            DateTime? date = GetDateFromPoint(e.Location);
            if (date.HasValue && Enabled && CalendarInfo.SelectTypeDay != SelectType.None)
            {
                CalendarInfo.SelectedDateRanges.Set(date.Value, date.Value);
                CalendarInfo.ActiveDay = new Day(date.Value);
            }
            base.OnMouseDown(e);
        }
    }

    /// <summary>The cell of one day in a month view.</summary>
    public class DayUIElement : UIElement
    {
        internal DayUIElement(UIElement parent, DateTime date) : base(parent, new Day(date))
        {
            Date = date.Date;
        }

        public DateTime Date { get; private set; }
    }

    /// <summary>The day number shown in a day cell.</summary>
    public class DayNumberUIElement : UIElement
    {
        internal DayNumberUIElement(UIElement parent, DateTime date) : base(parent, new Day(date))
        {
            Text = date.Day.ToString(CultureInfo.CurrentCulture);
        }
    }
}
