using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor
{
    /// <summary>
    /// A small borderless calendar shown beside the navigation bar; choosing a date raises
    /// OnDateSelected so the worklist can be opened for that date.
    /// </summary>
    public class DateWorklistControlForm : Form
    {
        public delegate void DateSelected(object sender, DateRangeEventArgs e);

        public event DateSelected OnDateSelected;

        private readonly MonthCalendar mCalendar = new MonthCalendar();

        public DateWorklistControlForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "";
            mCalendar.Location = new Point(0, 0);
            mCalendar.MaxSelectionCount = 1;
            mCalendar.DateSelected += delegate(object sender, DateRangeEventArgs e)
            {
                if (OnDateSelected != null)
                {
                    OnDateSelected(this, e);
                }
            };
            mCalendar.Font = DayFont(Font);
            Controls.Add(mCalendar);
            ClientSize = mCalendar.Size;
        }

        /// <summary>
        /// The font, a little smaller where needed, whose line of digits fits its own height: Mono
        /// draws a calendar's days in cells as tall as the font's height, and leaves out a day
        /// whose text is taller.
        /// </summary>
        private static Font DayFont(Font aFont)
        {
            using (Bitmap wBitmap = new Bitmap(1, 1))
            using (Graphics wGraphics = Graphics.FromImage(wBitmap))
            {
                for (float wSize = aFont.Size; wSize > aFont.Size - 2; wSize -= 0.25f)
                {
                    Font wFont = new Font(aFont.FontFamily.Name, wSize, aFont.Style);
                    if (wGraphics.MeasureString("30", wFont, 100, StringFormat.GenericTypographic).Height <= wFont.Height)
                    {
                        return wFont;
                    }
                    wFont.Dispose();
                }
            }
            return aFont;
        }

        public bool ShowWeekNumbers
        {
            get { return mCalendar.ShowWeekNumbers; }
            set
            {
                mCalendar.ShowWeekNumbers = value;
                ClientSize = mCalendar.Size;
            }
        }
    }
}
