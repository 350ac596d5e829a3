// Part of the Infragistics stand-in: prints a calendar as day views (a page per day) or week views (a page per week).
using System;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Win.Printing;

namespace Infragistics.Win.UltraWinSchedule.Printing
{
    public enum SchedulePrintStyle { Daily, Weekly, Monthly }

    public class UltraSchedulePrintDocument : UltraPrintDocument
    {
        private List<DateTime> mPages = new List<DateTime>();

        public event InitializeDayViewEventHandler InitializeDayView;
        public event InitializeWeekViewEventHandler InitializeWeekView;

        public UltraCalendarInfo CalendarInfo { get; set; }
        public UltraCalendarLook CalendarLook { get; set; }
        public UltraDayView TemplateDayView { get; set; }
        public SchedulePrintStyle PrintStyle { get; set; }
        public bool IncludeDateHeaderArea { get; set; } = true;

        /// <summary>First shown time of day on daily pages (its date part is ignored).</summary>
        public DateTime StartTime { get; set; } = DateTime.Today.AddHours(7);
        public DateTime EndTime { get; set; } = DateTime.Today.AddHours(19);

        /// <summary>One page per selected day (daily) or per week of the selection (weekly).</summary>
        protected override void BeginDocument()
        {
            mPages = new List<DateTime>();
            List<DateTime> days = CalendarInfo == null ? new List<DateTime>() : CalendarInfo.SelectedDateRanges.Days;
            if (days.Count == 0) days.Add(CalendarInfo == null ? DateTime.Today : CalendarInfo.ActiveDay.Date);
            if (PrintStyle == SchedulePrintStyle.Daily)
            {
                mPages.AddRange(days);
            }
            else
            {
                foreach (DateTime d in days)
                {
                    DateTime week = d.AddDays(-(int)d.DayOfWeek);
                    if (!mPages.Contains(week)) mPages.Add(week);
                }
            }
        }

        protected override bool PrintBody(Graphics g, Rectangle bounds, int page)
        {
            if (page - 1 >= mPages.Count || CalendarInfo == null) return false;
            DateTime date = mPages[page - 1];
            if (IncludeDateHeaderArea)
            {
                using (Font f = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold)) g.DrawString(date.ToLongDateString(), f, Brushes.Black, bounds.Location);
                bounds = Rectangle.FromLTRB(bounds.Left, bounds.Top + 24, bounds.Right, bounds.Bottom);
            }
            // The Monthly style takes this weekly branch too, so it prints one week view per week
            // of the selection, whereas Infragistics prints a month layout for
            // SchedulePrintStyle.Monthly.
            if (PrintStyle == SchedulePrintStyle.Daily)
            {
                using (UltraDayView view = new UltraDayView())
                {
                    if (TemplateDayView != null)
                    {
                        view.TimeSlotInterval = TemplateDayView.TimeSlotInterval;
                        view.GroupingStyle = TemplateDayView.GroupingStyle;
                        view.ShowOwnerHeader = TemplateDayView.ShowOwnerHeader;
                    }
                    UltraCalendarInfo info = CalendarInfo;
                    DateTime active = info.ActiveDay.Date;
                    List<DateTime> selected = info.SelectedDateRanges.Days;
                    info.SelectedDateRanges.Set(date, date);
                    try
                    {
                        view.CalendarInfo = info;
                        view.CalendarLook = CalendarLook;
                        if (InitializeDayView != null) InitializeDayView(this, new InitializeDayViewEventArgs(view));
                        view.Size = bounds.Size;
                        // EndTime is never read in this stub: only StartTime places the day view.
                        // Infragistics limits each printed day page to the span from StartTime to
                        // EndTime.
                        view.EnsureTimeSlotVisible(date.Add(StartTime.TimeOfDay), true);
                        view.RenderTo(g, bounds);
                    }
                    finally
                    {
                        if (selected.Count > 0) info.SelectedDateRanges.Set(selected[0], selected[selected.Count - 1]);
                        else info.SelectedDateRanges.Clear();
                        info.ActiveDay = new Day(active);
                    }
                }
            }
            else
            {
                using (UltraWeekView view = new UltraWeekView())
                {
                    view.CalendarInfo = CalendarInfo;
                    view.CalendarLook = CalendarLook;
                    view.FirstVisibleDay = new Day(date);
                    if (InitializeWeekView != null) InitializeWeekView(this, new InitializeWeekViewEventArgs(view));
                    view.RenderTo(g, bounds);
                }
            }
            return page < mPages.Count;
        }
    }

    public class InitializeDayViewEventArgs : EventArgs
    {
        public InitializeDayViewEventArgs(UltraDayView control) { Control = control; }
        public UltraDayView Control { get; private set; }
    }

    public class InitializeWeekViewEventArgs : EventArgs
    {
        public InitializeWeekViewEventArgs(UltraWeekView control) { Control = control; }
        public UltraWeekView Control { get; private set; }
    }

    public delegate void InitializeDayViewEventHandler(object sender, InitializeDayViewEventArgs e);
    public delegate void InitializeWeekViewEventHandler(object sender, InitializeWeekViewEventArgs e);
}
