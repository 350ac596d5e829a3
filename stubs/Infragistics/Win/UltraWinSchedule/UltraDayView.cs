// Part of the Infragistics stand-in: the day view: columns per day and owner, rows of time slots, appointments as bars; select slots, select, move, resize and delete appointments.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule.DayView;

namespace Infragistics.Win.UltraWinSchedule
{
    /// <summary>
    /// Shows one column for each visible day and owner, ordered by GroupingStyle, with a fixed time
    /// axis on the left, and maps a y position to a time of day through PixelsPerMinute and the
    /// scroll bar value. Appointments that overlap within a column are put into side-by-side lanes
    /// by AppointmentLayout, and painting, hit tests and element building all read that same
    /// layout. A left press on empty slots starts a range selection that OnMouseMove extends. A
    /// press on an appointment records it in the drag fields, which OnMouseMove turns into a move
    /// or resize and OnMouseUp applies and clears. Moves, resizes and the Delete key each raise a
    /// Before event that can cancel them before the After event.
    /// </summary>
    public class UltraDayView : UltraScheduleControlBase
    {
        private const int TimeAxisWidth = 52;
        /// <summary>A strip at the right of each column (a fifth of a wide one) that appointments leave free, to select time slots they cover.</summary>
        private const int SelectionMargin = 14;
        private readonly VScrollBar mScroll = new VScrollBar { Dock = DockStyle.Right };
        private readonly ToolTip mToolTip = new ToolTip();
        private TimeSlotInterval mInterval = TimeSlotInterval.ThirtyMinutes;
        private TimeSlotRange mSelectedRange;
        private Owner mActiveOwner;
        private DateTime mDragStart;
        private Appointment mDragAppointment;
        private Point mDragOrigin;
        private bool mResizing, mDragging, mSelecting;
        private Appointment mTipAppointment;

        public UltraDayView()
        {
            Controls.Add(mScroll);
            mScroll.Scroll += delegate { Invalidate(); };
            mScroll.ValueChanged += delegate { Invalidate(); };
        }

        public event BeforeAppointmentsMovedEventHandler BeforeAppointmentsMoved;
        public event AfterAppointmentsMovedEventHandler AfterAppointmentsMoved;
        public event BeforeAppointmentResizedEventHandler BeforeAppointmentResized;
        public event AfterAppointmentResizedEventHandler AfterAppointmentResized;
        public event BeforeAppointmentsDeletedEventHandler BeforeAppointmentsDeleted;
        public event BeforeAppointmentToolTipDisplayedEventHandler BeforeAppointmentToolTipDisplayed;
        public event EventHandler AfterSelectedTimeSlotRangeChanged;
        public event ToolTipRequest ToolTipRequested;
        /// <summary>Asked for the background colour of each piece of a time slot (owner key, start of the piece); an empty colour keeps the default.</summary>
        public event SetupBackgroundColorHandler SetupBackgroundColor;

        public bool AllowAppointmentResizing { get; set; } = true;
        /// <summary>
        /// AllowColumnResizing, AutoAppointmentCreate, AppointmentShadowVisible,
        /// ShowClickToAddIndicator, TimeSlotDescriptorLabelStyle and the two Preferred column
        /// settings are only stored here, and no code in this stub reads them, so setting them
        /// changes nothing on screen, unlike in the Infragistics control, where such settings shape
        /// its layout and behaviour.
        /// </summary>
        public DefaultableBoolean AllowColumnResizing { get; set; }
        public bool AutoAppointmentCreate { get; set; }
        public bool AutoAppointmentDialog { get; set; }
        public bool AutoSizeTimeSlotHeigth { get; set; }
        public DefaultableBoolean AppointmentShadowVisible { get; set; }
        public DefaultableBoolean CurrentTimeIndicatorVisible { get; set; }
        public bool AppointmentEndTimeVisible { get; set; }
        public DefaultableBoolean ShowClickToAddIndicator { get; set; }
        public DefaultableBoolean ShowOwnerHeader { get; set; }
        public bool showDayHeader { get; set; } = true;
        public DayViewGroupingStyle GroupingStyle { get; set; }
        public TimeSlotDescriptorLabelStyle TimeSlotDescriptorLabelStyle { get; set; }
        public int PreferredColumnWidth { get; set; }
        public int PreferredInViewColumnCount { get; set; }
        /// <summary>Minutes of each piece of a time slot whose background SetupBackgroundColor colours.</summary>
        public int CalendarIncrementBarInterval { get; set; } = 30;
        public Appearance NonWorkingHourTimeSlotAppearance { get; set; } = new Appearance();
        public Appearance WorkingHourTimeSlotAppearance { get; set; } = new Appearance();
        public Appearance TimeSlotDescriptorAppearance { get; set; } = new Appearance();
        public int WorkingHourStart { get; set; } = 8;
        public int WorkingHourEnd { get; set; } = 17;

        public TimeSlotInterval TimeSlotInterval
        {
            get { return mInterval; }
            set { mInterval = value; Invalidate(); }
        }

        private int Minutes { get { return Math.Max(1, (int)mInterval); } }

        /// <summary>Pixels per minute: 20 pixels a slot, at least 48 pixels an hour.</summary>
        private float PixelsPerMinute { get { return Math.Max(0.8f, 20f / Minutes); } }

        private int HeaderHeight { get { return (showDayHeader ? Font.Height + 6 : 0) + (ShowOwnerHeader != DefaultableBoolean.False && ShowsOwners ? Font.Height + 6 : 0); } }

        private bool ShowsOwners { get { List<Owner> owners = CalendarInfo.VisibleOwners; return owners.Count > 1 || (owners.Count == 1 && !owners[0].IsUnassigned); } }

        /// <summary>The selected time slots (null when none).</summary>
        public TimeSlotRange SelectedTimeSlotRange { get { return mSelectedRange; } }

        public Owner ActiveOwner
        {
            get { return mActiveOwner; }
            set { mActiveOwner = value; Invalidate(); }
        }

        /// <summary>The days shown: the calendar's selected days, or its active day.</summary>
        public List<Day> VisibleDays
        {
            get
            {
                List<Day> days = new List<Day>();
                foreach (DateTime d in CalendarInfo.SelectedDateRanges.Days) days.Add(new Day(d));
                if (days.Count == 0) days.Add(CalendarInfo.ActiveDay);
                return days;
            }
        }

        private struct Column
        {
            public DateTime Date;
            public Owner Owner;
            public Rectangle Bounds;
        }

        private List<Column> Columns()
        {
            List<Column> cols = new List<Column>();
            List<Day> days = VisibleDays;
            List<Owner> owners = CalendarInfo.VisibleOwners;
            if (owners.Count == 0) owners.Add(CalendarInfo.Owners.UnassignedOwner);
            if (GroupingStyle == DayViewGroupingStyle.OwnerWithinDate)
            {
                foreach (Day d in days) foreach (Owner o in owners) cols.Add(new Column { Date = d.Date, Owner = o });
            }
            else
            {
                foreach (Owner o in owners) foreach (Day d in days) cols.Add(new Column { Date = d.Date, Owner = o });
            }
            int width = Math.Max(10, (ClientSize.Width - TimeAxisWidth - mScroll.Width) / Math.Max(1, cols.Count));
            int top = HeaderHeight;
            for (int i = 0; i < cols.Count; i++)
            {
                Column c = cols[i];
                c.Bounds = new Rectangle(TimeAxisWidth + i * width, top, width, ClientSize.Height - top);
                cols[i] = c;
            }
            return cols;
        }

        private int YOf(TimeSpan time)
        {
            return HeaderHeight + (int)(time.TotalMinutes * PixelsPerMinute) - mScroll.Value;
        }

        private TimeSpan TimeAt(int y)
        {
            double minutes = (y - HeaderHeight + mScroll.Value) / PixelsPerMinute;
            minutes = Math.Max(0, Math.Min(24 * 60 - 1, minutes));
            return TimeSpan.FromMinutes(Math.Floor(minutes / Minutes) * Minutes);
        }

        private void UpdateScroll()
        {
            int total = (int)(24 * 60 * PixelsPerMinute);
            int page = Math.Max(1, ClientSize.Height - HeaderHeight);
            mScroll.Maximum = Math.Max(0, total);
            mScroll.LargeChange = Math.Min(page, Math.Max(1, total));
            mScroll.SmallChange = Math.Max(1, (int)(Minutes * PixelsPerMinute));
            mScroll.Enabled = total > page;
            if (mScroll.Value > Math.Max(0, total - page + 1)) mScroll.Value = Math.Max(0, total - page + 1);
        }

        public void EnsureTimeSlotVisible(DateTime time, bool scrollToTop)
        {
            UpdateScroll();
            int y = (int)(time.TimeOfDay.TotalMinutes * PixelsPerMinute);
            int page = ClientSize.Height - HeaderHeight;
            if (scrollToTop || y < mScroll.Value || y > mScroll.Value + page) mScroll.Value = Math.Max(0, Math.Min(mScroll.Maximum - mScroll.LargeChange + 1, y));
            Invalidate();
        }

        public Owner GetOwnerFromPoint(Point point)
        {
            foreach (Column c in Columns())
            {
                if (c.Bounds.Contains(point) || (point.Y < HeaderHeight && point.X >= c.Bounds.Left && point.X < c.Bounds.Right)) return c.Owner;
            }
            return null;
        }

        public TimeSlot GetTimeSlotFromPoint(Point point)
        {
            foreach (Column c in Columns())
            {
                if (c.Bounds.Contains(point))
                {
                    DateTime start = c.Date + TimeAt(point.Y);
                    return new TimeSlot(start, start.AddMinutes(Minutes));
                }
            }
            return null;
        }

        public Appointment GetAppointmentFromPoint(Point point)
        {
            foreach (KeyValuePair<Appointment, Rectangle> kv in AppointmentLayout())
            {
                if (kv.Value.Contains(point)) return kv.Key;
            }
            return null;
        }

        /// <summary>Where each shown appointment is drawn (overlaps share the column width).</summary>
        private List<KeyValuePair<Appointment, Rectangle>> AppointmentLayout()
        {
            List<KeyValuePair<Appointment, Rectangle>> result = new List<KeyValuePair<Appointment, Rectangle>>();
            foreach (Column c in Columns())
            {
                List<Appointment> apps = new List<Appointment>();
                foreach (Appointment a in CalendarInfo.GetAppointmentsInRange(c.Date, c.Date.AddDays(1), c.Owner))
                {
                    if (a.Visible && (c.Owner.IsUnassigned ? string.IsNullOrEmpty(a.OwnerKey) || !ShowsOwners : true)) apps.Add(a);
                }
                apps.Sort((x, y) => x.StartDateTime.CompareTo(y.StartDateTime));
                List<DateTime> laneEnds = new List<DateTime>();
                List<int> lanes = new List<int>();
                foreach (Appointment a in apps)
                {
                    int lane = laneEnds.FindIndex(e => e <= a.StartDateTime);
                    if (lane < 0) { lane = laneEnds.Count; laneEnds.Add(a.EndDateTime); }
                    else laneEnds[lane] = a.EndDateTime;
                    lanes.Add(lane);
                }
                int laneCount = Math.Max(1, laneEnds.Count);
                for (int i = 0; i < apps.Count; i++)
                {
                    Appointment a = apps[i];
                    DateTime s = a.StartDateTime < c.Date ? c.Date : a.StartDateTime;
                    DateTime e = a.EndDateTime > c.Date.AddDays(1) ? c.Date.AddDays(1) : a.EndDateTime;
                    int top = YOf(s - c.Date), bottom = Math.Max(top + 4, YOf(e - c.Date));
                    int w = (c.Bounds.Width - 8 - Math.Max(SelectionMargin, c.Bounds.Width / 5)) / laneCount;
                    result.Add(new KeyValuePair<Appointment, Rectangle>(a, new Rectangle(c.Bounds.Left + 6 + lanes[i] * w, top, Math.Max(4, w - 2), bottom - top)));
                }
            }
            return result;
        }

        protected override void BuildElements(UIElement root)
        {
            foreach (Column c in Columns())
            {
                UIElement col = new UIElement(root, c.Owner) { Rect = c.Bounds };
                for (TimeSpan t = TimeAt(c.Bounds.Top); YOf(t) < c.Bounds.Bottom && t.TotalMinutes < 24 * 60; t = t.Add(TimeSpan.FromMinutes(Minutes)))
                {
                    int y = YOf(t);
                    col.ChildElements.Add(new TimeSlotUIElement(col, new TimeSlot(c.Date + t, c.Date + t.Add(TimeSpan.FromMinutes(Minutes))))
                    {
                        Rect = new Rectangle(c.Bounds.Left, y, c.Bounds.Width, Math.Max(1, YOf(t.Add(TimeSpan.FromMinutes(Minutes))) - y))
                    });
                }
                root.ChildElements.Add(col);
            }
            foreach (KeyValuePair<Appointment, Rectangle> kv in AppointmentLayout())
            {
                UIElement app = new AppointmentUIElement(root, kv.Key) { Rect = kv.Value };
                app.ChildElements.Add(new EditorWithTextDisplayTextUIElement(app, kv.Key, kv.Key.Subject) { Rect = kv.Value });
                root.ChildElements.Add(app);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScroll();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UpdateScroll();
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            List<Column> cols = Columns();
            int headerH = HeaderHeight, dayH = showDayHeader ? Font.Height + 6 : 0;
            Region clip = g.Clip;
            g.SetClip(new Rectangle(0, headerH, ClientSize.Width - mScroll.Width, ClientSize.Height - headerH));
            foreach (Column c in cols)
            {
                for (TimeSpan t = TimeAt(headerH); YOf(t) < c.Bounds.Bottom && t.TotalMinutes < 24 * 60; t = t.Add(TimeSpan.FromMinutes(Minutes)))
                {
                    int y = YOf(t), y2 = YOf(t.Add(TimeSpan.FromMinutes(Minutes)));
                    bool working = t.Hours >= WorkingHourStart && t.Hours < WorkingHourEnd;
                    Appearance a = working ? WorkingHourTimeSlotAppearance : NonWorkingHourTimeSlotAppearance;
                    Color back = Or(a.BackColor, working ? Color.White : Color.FromArgb(235, 235, 235));
                    Appearance ownerLook = c.Owner.DayAppearanceOrNull;
                    if (ownerLook != null && !ownerLook.BackColor.IsEmpty) back = ownerLook.BackColor;
                    DateTime slotStart = c.Date + t;
                    if (mSelectedRange != null && slotStart >= mSelectedRange.StartDateTime && slotStart < mSelectedRange.EndDateTime && c.Owner == (mActiveOwner ?? c.Owner))
                    {
                        back = SystemColors.Highlight;
                    }
                    using (Brush b = new SolidBrush(back)) g.FillRectangle(b, c.Bounds.Left, y, c.Bounds.Width, y2 - y);
                    if (SetupBackgroundColor != null && !c.Owner.IsUnassigned && back != SystemColors.Highlight)
                    {
                        int step = Math.Max(1, CalendarIncrementBarInterval);
                        for (int m = 0; m < Minutes; m += step)
                        {
                            Color piece = SetupBackgroundColor(this, c.Owner.Key, slotStart.AddMinutes(m));
                            if (piece.IsEmpty) continue;
                            int py = YOf(t.Add(TimeSpan.FromMinutes(m))), py2 = YOf(t.Add(TimeSpan.FromMinutes(Math.Min(Minutes, m + step))));
                            using (Brush b = new SolidBrush(piece)) g.FillRectangle(b, c.Bounds.Left, py, c.Bounds.Width, py2 - py);
                        }
                    }
                    if ((int)t.TotalMinutes % Math.Max(Minutes, 30) == 0) g.DrawLine(Pens.Gainsboro, c.Bounds.Left, y, c.Bounds.Right, y);
                }
                g.DrawLine(Pens.Silver, c.Bounds.Left, headerH, c.Bounds.Left, ClientSize.Height);
            }
            for (int hour = 0; hour < 24; hour++)
            {
                int y = YOf(TimeSpan.FromHours(hour));
                if (y + 20 < headerH || y > ClientSize.Height) continue;
                g.DrawLine(Pens.Silver, 0, y, TimeAxisWidth, y);
                TextRenderer.DrawText(g, DateTime.Today.AddHours(hour).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern), Font, new Point(2, y + 2), ForeColor);
            }
            if (CurrentTimeIndicatorVisible == DefaultableBoolean.True)
            {
                int y = YOf(DateTime.Now.TimeOfDay);
                g.DrawLine(Pens.OrangeRed, TimeAxisWidth, y, ClientSize.Width, y);
            }
            foreach (KeyValuePair<Appointment, Rectangle> kv in AppointmentLayout())
            {
                Appointment a = kv.Key;
                Rectangle r = kv.Value;
                Appearance look = a.AppearanceOrNull;
                Color back = look != null && !look.BackColor.IsEmpty ? look.BackColor : Color.FromArgb(214, 232, 255);
                using (Brush b = new SolidBrush(back)) g.FillRectangle(b, r);
                if (!a.BarColor.IsEmpty) using (Brush b = new SolidBrush(a.BarColor)) g.FillRectangle(b, r.Left, r.Top, 5, r.Height);
                g.DrawRectangle(CalendarInfo.SelectedAppointments.Contains(a) ? Pens.Black : Pens.SteelBlue, r);
                string text = a.Subject ?? string.Empty;
                if (AppointmentEndTimeVisible) text = GetFormattedAppointmentTime(a, false) + "-" + GetFormattedAppointmentTime(a, true) + " " + text;
                Font font = look != null ? look.FontData.CreateFont(Font) : Font;
                TextRenderer.DrawText(g, text, font, new Rectangle(r.Left + 6, r.Top, r.Width - 6, r.Height),
                    look != null && !look.ForeColor.IsEmpty ? look.ForeColor : Color.Black, TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
            }
            g.Clip = clip;
            foreach (Column c in cols)
            {
                if (showDayHeader)
                {
                    Rectangle dr = new Rectangle(c.Bounds.Left, 0, c.Bounds.Width, dayH);
                    Appearance da = CalendarLook.DayHeaderAppearanceOrNull;
                    using (Brush b = new SolidBrush(da != null && !da.BackColor.IsEmpty ? da.BackColor : SystemColors.Control)) g.FillRectangle(b, dr);
                    TextRenderer.DrawText(g, c.Date.ToString("ddd d MMM", CultureInfo.CurrentCulture), Font, dr, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    g.DrawRectangle(Pens.Silver, dr);
                }
                if (ShowOwnerHeader != DefaultableBoolean.False && ShowsOwners)
                {
                    Rectangle or = new Rectangle(c.Bounds.Left, dayH, c.Bounds.Width, headerH - dayH);
                    Appearance oa = c.Owner.HeaderAppearanceOrNull ?? CalendarLook.OwnerHeaderAppearanceOrNull;
                    using (Brush b = new SolidBrush(oa != null && !oa.BackColor.IsEmpty ? oa.BackColor : c.Owner == mActiveOwner ? SystemColors.ControlLight : SystemColors.Control)) g.FillRectangle(b, or);
                    TextRenderer.DrawText(g, c.Owner.Name, Font, or, oa != null && !oa.ForeColor.IsEmpty ? oa.ForeColor : ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    g.DrawRectangle(Pens.Silver, or);
                }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int v = mScroll.Value - Math.Sign(e.Delta) * mScroll.SmallChange * 3;
            mScroll.Value = Math.Max(0, Math.Min(Math.Max(0, mScroll.Maximum - mScroll.LargeChange + 1), v));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            Owner owner = GetOwnerFromPoint(e.Location);
            if (owner != null) mActiveOwner = owner;
            Appointment a = GetAppointmentFromPoint(e.Location);
            if (a != null)
            {
                if ((ModifierKeys & Keys.Control) == 0) CalendarInfo.SelectedAppointments.Clear();
                CalendarInfo.SelectedAppointments.Add(a);
                mDragAppointment = a;
                mDragOrigin = e.Location;
                Rectangle r = AppointmentLayout().Find(kv => kv.Key == a).Value;
                mResizing = AllowAppointmentResizing && e.Y >= r.Bottom - 4 && !a.Locked;
                mDragging = false;
            }
            else
            {
                CalendarInfo.SelectedAppointments.Clear();
                TimeSlot slot = GetTimeSlotFromPoint(e.Location);
                if (slot != null && (e.Button == MouseButtons.Left || mSelectedRange == null || !mSelectedRange.Contains(slot.StartTime)))
                {
                    mDragStart = slot.StartTime;
                    SetSelectedRange(slot.StartTime, slot.EndTime);
                    CalendarInfo.ActiveDay = new Day(slot.StartTime);
                    mSelecting = e.Button == MouseButtons.Left;
                }
            }
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (mSelecting && e.Button == MouseButtons.Left)
            {
                TimeSlot slot = GetTimeSlotFromPoint(e.Location);
                if (slot != null)
                {
                    DateTime s = slot.StartTime < mDragStart ? slot.StartTime : mDragStart;
                    DateTime end = slot.StartTime < mDragStart ? mDragStart.AddMinutes(Minutes) : slot.EndTime;
                    SetSelectedRange(s, end);
                }
                return;
            }
            if (mDragAppointment != null && e.Button == MouseButtons.Left && (Math.Abs(e.X - mDragOrigin.X) > 3 || Math.Abs(e.Y - mDragOrigin.Y) > 3))
            {
                mDragging = true;
                Cursor = mResizing ? Cursors.SizeNS : Cursors.SizeAll;
                return;
            }
            Appointment hover = GetAppointmentFromPoint(e.Location);
            if (hover != null && AllowAppointmentResizing)
            {
                Rectangle r = AppointmentLayout().Find(kv => kv.Key == hover).Value;
                Cursor = e.Y >= r.Bottom - 4 ? Cursors.SizeNS : Cursors.Default;
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mSelecting = false;
            Appointment a = mDragAppointment;
            mDragAppointment = null;
            Cursor = Cursors.Default;
            if (a == null || !mDragging) return;
            mDragging = false;
            TimeSlot slot = GetTimeSlotFromPoint(e.Location);
            if (slot == null) return;
            if (mResizing)
            {
                DateTime newEnd = slot.EndTime <= a.StartDateTime ? a.StartDateTime.AddMinutes(Minutes) : slot.EndTime;
                BeforeAppointmentResizedEventArgs be = new BeforeAppointmentResizedEventArgs(a, a.StartDateTime, newEnd);
                if (BeforeAppointmentResized != null) BeforeAppointmentResized(this, be);
                if (be.Cancel) return;
                a.StartDateTime = be.NewStartTime;
                a.EndDateTime = be.NewEndTime;
                if (AfterAppointmentResized != null) AfterAppointmentResized(this, new AfterAppointmentResizedEventArgs(a));
                return;
            }
            TimeSlot from = GetTimeSlotFromPoint(mDragOrigin);
            TimeSpan offset = from == null ? TimeSpan.Zero : slot.StartTime - from.StartTime;
            Owner newOwner = GetOwnerFromPoint(e.Location);
            AppointmentsSubsetCollection moved = new AppointmentsSubsetCollection(CalendarInfo.SelectedAppointments);
            BeforeAppointmentsMovedEventArgs bm = new BeforeAppointmentsMovedEventArgs(moved, offset, newOwner);
            if (BeforeAppointmentsMoved != null) BeforeAppointmentsMoved(this, bm);
            if (bm.Cancel) return;
            foreach (Appointment m in moved)
            {
                if (m.Locked) continue;
                TimeSpan length = m.Duration;
                m.StartDateTime = m.StartDateTime + offset;
                m.EndDateTime = m.StartDateTime + length;
                if (newOwner != null && ShowsOwners) m.Owner = newOwner.IsUnassigned ? null : newOwner;
            }
            if (AfterAppointmentsMoved != null) AfterAppointmentsMoved(this, new AfterAppointmentsMovedEventArgs(moved));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            Point p = PointToClient(Cursor.Position);
            Appointment a = GetAppointmentFromPoint(p);
            if (a != null && AutoAppointmentDialog) CalendarInfo.OnBeforeDisplayAppointmentDialog(a);
            base.OnDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || e.KeyCode != Keys.Delete || CalendarInfo.SelectedAppointments.Count == 0) return;
            AppointmentsSubsetCollection selected = new AppointmentsSubsetCollection(CalendarInfo.SelectedAppointments);
            BeforeAppointmentsDeletedEventArgs be = new BeforeAppointmentsDeletedEventArgs(selected);
            if (BeforeAppointmentsDeleted != null) BeforeAppointmentsDeleted(this, be);
            if (be.Cancel) return;
            if (be.DisplayPromptMsg && MessageBox.Show(this, "Delete the selected appointment(s)?", "Delete", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            foreach (Appointment a in selected) CalendarInfo.Appointments.Remove(a);
        }

        protected override void OnElementEntered(UIElement element)
        {
            Appointment a = element == null ? null : element.GetContext(typeof(Appointment)) as Appointment;
            if (a == mTipAppointment) return;
            mTipAppointment = a;
            mToolTip.Hide(this);
            if (a == null) return;
            ToolTipInfo info = new ToolTipInfo(a.Subject);
            BeforeAppointmentToolTipDisplayedEventArgs e = new BeforeAppointmentToolTipDisplayedEventArgs(a, info);
            if (BeforeAppointmentToolTipDisplayed != null) BeforeAppointmentToolTipDisplayed(this, e);
            if (e.Cancel) return;
            string text = info.ToolTipText;
            if (ToolTipRequested != null && a.Tag != null)
            {
                decimal id;
                if (decimal.TryParse(Convert.ToString(a.DataKey ?? a.Tag, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out id)) text = ToolTipRequested(id);
            }
            text = (string.IsNullOrEmpty(text) ? a.Subject : text) + Environment.NewLine + GetFormattedAppointmentTime(a, false) + " - " + GetFormattedAppointmentTime(a, true);
            Point p = PointToClient(Cursor.Position);
            mToolTip.Show(text, this, p.X + 12, p.Y + 12, 5000);
        }

        private void SetSelectedRange(DateTime start, DateTime end)
        {
            mSelectedRange = new TimeSlotRange(start, end);
            Invalidate();
            if (AfterSelectedTimeSlotRangeChanged != null) AfterSelectedTimeSlotRangeChanged(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) mToolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>One time slot of a day view column.</summary>
    public class TimeSlot
    {
        internal TimeSlot(DateTime start, DateTime end)
        {
            StartTime = start;
            EndTime = end;
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
    }

    /// <summary>The selected time slots of a day view.</summary>
    public class TimeSlotRange
    {
        internal TimeSlotRange(DateTime start, DateTime end)
        {
            StartDateTime = start;
            EndDateTime = end;
        }

        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        internal bool Contains(DateTime t)
        {
            return t >= StartDateTime && t < EndDateTime;
        }
    }

    /// <summary>The element of a shown appointment.</summary>
    public class AppointmentUIElement : UIElement
    {
        internal AppointmentUIElement(UIElement parent, Appointment appointment) : base(parent, appointment) { }

        public Appointment Appointment { get { return (Appointment)Context; } }
    }
}
