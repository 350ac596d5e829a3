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
            Controls.Add(mCalendar);
            ClientSize = mCalendar.Size;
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
