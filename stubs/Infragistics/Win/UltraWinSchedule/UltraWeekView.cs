// Part of the Infragistics stand-in: a week view: the seven days from FirstVisibleDay, each listing its appointments.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    public class UltraWeekView : UltraScheduleControlBase
    {
        private DateTime mFirst = DateTime.Today;

        public bool AppointmentEndTimeVisible { get; set; }
        public bool AppointmentStartTimeVisible { get; set; } = true;

        public Day FirstVisibleDay
        {
            get { return new Day(mFirst); }
            set { if (value != null) { mFirst = value.Date; Invalidate(); } }
        }

        private Rectangle DayRect(int i)
        {
            int w = ClientSize.Width / 2, h = Math.Max(1, ClientSize.Height / 4);
            return new Rectangle((i / 4) * w, (i % 4) * h, w, h);
        }

        protected override void BuildElements(UIElement root)
        {
            for (int i = 0; i < 7; i++) root.ChildElements.Add(new DayUIElement(root, mFirst.AddDays(i)) { Rect = DayRect(i) });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            for (int i = 0; i < 7; i++)
            {
                DateTime day = mFirst.AddDays(i);
                Rectangle r = DayRect(i);
                g.DrawRectangle(Pens.Silver, r);
                Rectangle header = new Rectangle(r.X, r.Y, r.Width, Font.Height + 4);
                // Headers and appointment text use fixed system colors and the control's own font
                // and ForeColor; CalendarLook is never read here, whereas in the library it
                // supplies the view's appearances.
                g.FillRectangle(SystemBrushes.Control, header);
                TextRenderer.DrawText(g, day.ToString("dddd d MMMM", CultureInfo.CurrentCulture), Font, header, ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                int y = header.Bottom + 2;
                foreach (Appointment a in CalendarInfo.GetAppointmentsInRange(day, day.AddDays(1)))
                {
                    if (!a.Visible || y + Font.Height > r.Bottom) continue;
                    string text = (AppointmentStartTimeVisible ? GetFormattedAppointmentTime(a, false) + " " : string.Empty)
                        + (AppointmentEndTimeVisible ? "- " + GetFormattedAppointmentTime(a, true) + " " : string.Empty) + a.Subject;
                    Font font = a.AppearanceOrNull != null ? a.AppearanceOrNull.FontData.CreateFont(Font) : Font;
                    TextRenderer.DrawText(g, text, font, new Rectangle(r.X + 3, y, r.Width - 6, Font.Height), ForeColor, TextFormatFlags.EndEllipsis);
                    y += font.Height;
                }
            }
        }
    }
}
