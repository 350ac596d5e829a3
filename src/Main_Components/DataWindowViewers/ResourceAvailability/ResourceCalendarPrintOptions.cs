/*
 * Asks for the print style, orientation and daily hours. Every property reads or writes the
 * controls directly, so values set before ShowDialog become the defaults and values read
 * afterwards reflect the user's choice. Unless a caller changes them, the defaults are daily,
 * landscape, and 07:00 to 19:00. The hours group is enabled only while Daily is checked, and only
 * then does OK check the hours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    /// <summary>
    /// Dialog that asks how the resource availability calendar is printed: daily or weekly view,
    /// page orientation and, for the daily view, the hours printed.
    /// </summary>
    public class ResourceCalendarPrintOptions : Form
    {
        public enum ResCalendarViewerPrintStyle
        {
            DAILY_VIEW,
            WEEKLY_VIEW
        }

        private GroupBox gbStyle;
        private RadioButton rbDaily;
        private RadioButton rbWeekly;
        private GroupBox gbOrientation;
        private RadioButton rbPortrait;
        private RadioButton rbLandscape;
        private GroupBox gbHours;
        private Label lblFrom;
        private DateTimePicker dtpStart;
        private Label lblTo;
        private DateTimePicker dtpEnd;
        private Button btnOK;
        private Button btnCancel;

        public ResourceCalendarPrintOptions()
        {
            InitializeComponent();
        }

        public ResCalendarViewerPrintStyle CalendarPrintStyle
        {
            // Anything other than Weekly being checked reads as the daily view.
            get { return rbWeekly.Checked ? ResCalendarViewerPrintStyle.WEEKLY_VIEW : ResCalendarViewerPrintStyle.DAILY_VIEW; }
            set
            {
                // Both buttons are set so that exactly one of the pair is checked for either
                // value.
                rbWeekly.Checked = value == ResCalendarViewerPrintStyle.WEEKLY_VIEW;
                rbDaily.Checked = value == ResCalendarViewerPrintStyle.DAILY_VIEW;
            }
        }

        public bool IsLandscapeOrientation
        {
            get { return rbLandscape.Checked; }
            set
            {
                rbLandscape.Checked = value;
                rbPortrait.Checked = !value;
            }
        }

        /// <summary>First hour printed in the daily view (today's date with the chosen time).</summary>
        public DateTime DailyStartSpan
        {
            // Only the time of day is kept, placed on today's date. For example, a picker value of
            // 01/01 07:30 reads as today at 07:30.
            get { return DateTime.Today.Add(dtpStart.Value.TimeOfDay); }
            set { dtpStart.Value = DateTime.Today.Add(value.TimeOfDay); }
        }

        /// <summary>Last hour printed in the daily view (today's date with the chosen time).</summary>
        public DateTime DailyEndSpan
        {
            get { return DateTime.Today.Add(dtpEnd.Value.TimeOfDay); }
            set { dtpEnd.Value = DateTime.Today.Add(value.TimeOfDay); }
        }

        private void InitializeComponent()
        {
            this.gbStyle = new GroupBox();
            this.rbDaily = new RadioButton();
            this.rbWeekly = new RadioButton();
            this.gbOrientation = new GroupBox();
            this.rbPortrait = new RadioButton();
            this.rbLandscape = new RadioButton();
            this.gbHours = new GroupBox();
            this.lblFrom = new Label();
            this.dtpStart = new DateTimePicker();
            this.lblTo = new Label();
            this.dtpEnd = new DateTimePicker();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.gbStyle.Text = GUIIntercept.ApplyTranslation("Print Style");
            this.gbStyle.Location = new Point(12, 12);
            this.gbStyle.Size = new Size(290, 50);
            this.rbDaily.Text = GUIIntercept.ApplyTranslation("Daily");
            this.rbDaily.Name = "rbDaily";
            this.rbDaily.Location = new Point(12, 20);
            this.rbDaily.AutoSize = true;
            this.rbDaily.Checked = true;
            this.rbDaily.CheckedChanged += new EventHandler(rbStyle_CheckedChanged);
            this.rbWeekly.Text = GUIIntercept.ApplyTranslation("Weekly");
            this.rbWeekly.Name = "rbWeekly";
            this.rbWeekly.Location = new Point(150, 20);
            this.rbWeekly.AutoSize = true;
            this.gbStyle.Controls.Add(this.rbDaily);
            this.gbStyle.Controls.Add(this.rbWeekly);

            this.gbOrientation.Text = GUIIntercept.ApplyTranslation("Orientation");
            this.gbOrientation.Location = new Point(12, 68);
            this.gbOrientation.Size = new Size(290, 50);
            this.rbPortrait.Text = GUIIntercept.ApplyTranslation("Portrait");
            this.rbPortrait.Name = "rbPortrait";
            this.rbPortrait.Location = new Point(12, 20);
            this.rbPortrait.AutoSize = true;
            this.rbLandscape.Text = GUIIntercept.ApplyTranslation("Landscape");
            this.rbLandscape.Name = "rbLandscape";
            this.rbLandscape.Location = new Point(150, 20);
            this.rbLandscape.AutoSize = true;
            this.rbLandscape.Checked = true;
            this.gbOrientation.Controls.Add(this.rbPortrait);
            this.gbOrientation.Controls.Add(this.rbLandscape);

            this.gbHours.Text = GUIIntercept.ApplyTranslation("Daily Hours");
            this.gbHours.Location = new Point(12, 124);
            this.gbHours.Size = new Size(290, 55);
            this.lblFrom.Text = GUIIntercept.ApplyTranslation("From:");
            this.lblFrom.Location = new Point(10, 24);
            this.lblFrom.AutoSize = true;
            this.dtpStart.Format = DateTimePickerFormat.Time;
            this.dtpStart.ShowUpDown = true;
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Location = new Point(50, 20);
            this.dtpStart.Size = new Size(90, 21);
            this.dtpStart.Value = DateTime.Today.AddHours(7);
            this.lblTo.Text = GUIIntercept.ApplyTranslation("To:");
            this.lblTo.Location = new Point(150, 24);
            this.lblTo.AutoSize = true;
            this.dtpEnd.Format = DateTimePickerFormat.Time;
            this.dtpEnd.ShowUpDown = true;
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Location = new Point(185, 20);
            this.dtpEnd.Size = new Size(90, 21);
            this.dtpEnd.Value = DateTime.Today.AddHours(19);
            this.gbHours.Controls.Add(this.lblFrom);
            this.gbHours.Controls.Add(this.dtpStart);
            this.gbHours.Controls.Add(this.lblTo);
            this.gbHours.Controls.Add(this.dtpEnd);

            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new Point(136, 190);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Location = new Point(222, 190);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.gbStyle);
            this.Controls.Add(this.gbOrientation);
            this.Controls.Add(this.gbHours);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(314, 226);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ResourceCalendarPrintOptions";
            this.Text = GUIIntercept.ApplyTranslation("Print Options");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Hooked to rbDaily only, because checking Weekly unchecks Daily in the same group box and
        /// raises this handler too. It is attached after Daily is checked, so the hours group
        /// starts enabled.
        /// </summary>
        private void rbStyle_CheckedChanged(object sender, EventArgs e)
        {
            // the printed hours only apply to the daily view
            gbHours.Enabled = rbDaily.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only the times are compared, so a span across midnight such as 19:00 to 07:00 is
            // rejected, as are equal times. The weekly view skips the check.
            if (rbDaily.Checked && dtpEnd.Value.TimeOfDay <= dtpStart.Value.TimeOfDay)
            {
                MessageBoxCS.Show("The end hour must be after the start hour.");
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
