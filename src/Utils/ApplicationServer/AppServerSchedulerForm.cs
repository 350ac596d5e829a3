/*
 * Dialog that edits one trigger, held as text of ';'-separated Name=Value pairs, plus an active
 * flag. Setting TaskScheduleRow copies the row's ACTIVE and TRIGGER_DATA into the controls but
 * never writes back to the row. The caller reads IsActive and TriggerData after OK. The
 * TriggerData setter parses the text into the type, day, time and minutes controls, and its getter
 * builds the text from them. UpdateFields enables only the controls that the chosen type uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AppServerLookup = Velneto.LandeTor.Datastore.WebReference.ApplicationServer;

namespace Velneto.LandeTor.UI.Utils.ApplicationServer
{
    /// <summary>
    /// Dialog that edits when an application server task runs. The trigger is kept as text in
    /// APP_SERV_TASK_SCHEDULE.TRIGGER_DATA: "Type=Daily;Time=HH:mm",
    /// "Type=Weekly;Day=Monday;Time=HH:mm" or "Type=Interval;Minutes=n".
    /// </summary>
    public class AppServerSchedulerForm : Form
    {
        private CheckBox chkActive;
        private ComboBox cboType;
        private ComboBox cboDay;
        private DateTimePicker dtpTime;
        private NumericUpDown numMinutes;
        private Label lblType;
        private Label lblDay;
        private Label lblTime;
        private Label lblMinutes;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Stays null until TaskScheduleRow is set; it is kept only so that it can be handed back.
        /// </summary>
        private AppServerLookup.APP_SERV_TASK_SCHEDULERow mTaskScheduleRow = null;

        public AppServerSchedulerForm()
        {
            InitializeComponent();
            // Starts as Daily with the first day name selected, so that TriggerData always has a
            // type and a day to write.
            cboType.SelectedIndex = 0;
            cboDay.SelectedIndex = 0;
            UpdateFields();
        }

        /// <summary>
        /// The schedule being edited; setting it shows its trigger and active state.
        /// </summary>
        public AppServerLookup.APP_SERV_TASK_SCHEDULERow TaskScheduleRow
        {
            get { return mTaskScheduleRow; }
            set
            {
                mTaskScheduleRow = value;
                if (value != null)
                {
                    // A null ACTIVE counts as active, and any value other than "Y" counts as
                    // inactive.
                    chkActive.Checked = value.IsACTIVENull() || value.ACTIVE == "Y";
                    // A null trigger goes through the setter as empty text, which selects Daily
                    // and leaves the other controls unchanged.
                    TriggerData = value.IsTRIGGER_DATANull() ? string.Empty : value.TRIGGER_DATA;
                }
            }
        }

        public bool IsActive
        {
            get { return chkActive.Checked; }
            set { chkActive.Checked = value; }
        }

        /// <summary>
        /// The trigger chosen in the dialog, in the TRIGGER_DATA text form.
        /// </summary>
        public string TriggerData
        {
            get
            {
                // The time is written as 24-hour HH:mm with invariant digits, for example 06:00,
                // which is the format the setter parses back.
                string time = dtpTime.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
                // The indexes follow the order of cboType.Items: 0 is Daily, 1 is Weekly and 2 is
                // Every n minutes. Any other index writes Daily.
                switch (cboType.SelectedIndex)
                {
                    case 1:
                        // cboDay holds the DayOfWeek names, so Day is written as an English day
                        // name such as Monday.
                        return "Type=Weekly;Day=" + cboDay.SelectedItem + ";Time=" + time;
                    case 2:
                        // Only the minutes are written for this type; Time and Day are left out.
                        return "Type=Interval;Minutes=" + (int)numMinutes.Value;
                    default:
                        return "Type=Daily;Time=" + time;
                }
            }
            set
            {
                // Names match regardless of case, and a name given twice keeps its last value.
                Dictionary<string, string> parts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string part in (value ?? string.Empty).Split(';'))
                {
                    int eq = part.IndexOf('=');
                    // Requiring eq > 0 skips parts with no '=' and parts that begin with one, such
                    // as "=5".
                    if (eq > 0)
                    {
                        parts[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
                    }
                }
                string type;
                parts.TryGetValue("Type", out type);
                // A missing or unknown Type falls back to Daily.
                cboType.SelectedIndex = string.Equals(type, "Weekly", StringComparison.OrdinalIgnoreCase) ? 1
                    : string.Equals(type, "Interval", StringComparison.OrdinalIgnoreCase) ? 2 : 0;
                string text;
                DateTime time;
                // A missing or unparsable time leaves the picker as it was. For example,
                // "Type=Weekly;Day=Friday;Time=18:30" selects Weekly, Friday and 18:30.
                if (parts.TryGetValue("Time", out text) && DateTime.TryParseExact(text, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                {
                    // Only the time of day is kept, placed on today's date.
                    dtpTime.Value = DateTime.Today.Add(time.TimeOfDay);
                }
                // The day is accepted only when it equals one of the listed names exactly, so
                // "friday" in lower case is ignored.
                if (parts.TryGetValue("Day", out text) && cboDay.Items.Contains(text))
                {
                    cboDay.SelectedItem = text;
                }
                int minutes;
                if (parts.TryGetValue("Minutes", out text) && int.TryParse(text, out minutes))
                {
                    // The value is clamped into the control's range, so Minutes=0 becomes 1 and
                    // Minutes=20000 becomes 10080.
                    numMinutes.Value = Math.Max(numMinutes.Minimum, Math.Min(numMinutes.Maximum, minutes));
                }
                // Called directly so that the enabled states are right even when the type was
                // already selected.
                UpdateFields();
            }
        }

        private void UpdateFields()
        {
            // Daily and Weekly use the time, Weekly also uses the day, and only the interval type
            // uses the minutes.
            bool interval = cboType.SelectedIndex == 2;
            cboDay.Enabled = cboType.SelectedIndex == 1;
            dtpTime.Enabled = !interval;
            numMinutes.Enabled = interval;
        }

        private void InitializeComponent()
        {
            chkActive = new CheckBox { Text = "Active", Location = new Point(12, 12), AutoSize = true, Checked = true };
            lblType = new Label { Text = "Runs", Location = new Point(12, 44), AutoSize = true };
            cboType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 40), Width = 160 };
            cboType.Items.AddRange(new object[] { "Daily", "Weekly", "Every n minutes" });
            lblDay = new Label { Text = "Day", Location = new Point(12, 76), AutoSize = true };
            cboDay = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 72), Width = 160 };
            cboDay.Items.AddRange(Enum.GetNames(typeof(DayOfWeek)));
            lblTime = new Label { Text = "Time", Location = new Point(12, 108), AutoSize = true };
            dtpTime = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true, Location = new Point(110, 104), Width = 160, Value = DateTime.Today.AddHours(6) };
            lblMinutes = new Label { Text = "Minutes", Location = new Point(12, 140), AutoSize = true };
            numMinutes = new NumericUpDown { Minimum = 1, Maximum = 10080, Value = 60, Location = new Point(110, 136), Width = 160 };
            btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(114, 176) };
            btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 176) };
            cboType.SelectedIndexChanged += delegate { UpdateFields(); };

            Text = "Schedule";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(284, 212);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { chkActive, lblType, cboType, lblDay, cboDay, lblTime, dtpTime, lblMinutes, numMinutes, btnOK, btnCancel });
        }
    }
}
