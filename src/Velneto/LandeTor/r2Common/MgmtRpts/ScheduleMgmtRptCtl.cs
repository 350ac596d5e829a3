/*
 * Edits the schedule rows of a ScheduleManagementReport in a grid, working on a private copy so
 * the caller's data set is left untouched. Columns are rebuilt once, after the first binding: raw
 * key columns are hidden and replaced by combo boxes for the report and the frequency and by a Y/N
 * check box for ACTIVE. Add gives new rows temporary negative keys and Delete only marks rows
 * deleted. Save checks every remaining row, sends only the changes to the data store, rebinds to
 * what the server returns and passes that on to listeners.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.MgmtRpts
{
    /// <summary>
    /// The "Manage Schedule Reports" tab: the schedules of the management reports (report,
    /// frequency, next run, e-mail address, active), added, changed and deleted in the grid and
    /// saved on the server. After a save the server's schedules are handed on through
    /// <see cref="ScheduleManagementReportUpdateEvent"/>.
    /// </summary>
    public class ScheduleMgmtRptCtl : UserControl
    {
        public delegate void ScheduleManagementReportUpdateDel(ScheduleManagementReport aScheduleManagementReport);

        /// <summary>Raised with the server's schedules after they were saved.</summary>
        public event ScheduleManagementReportUpdateDel ScheduleManagementReportUpdateEvent;

        /// <summary>
        /// These are the values offered in the Frequency combo; the first one is the default for
        /// new rows.
        /// </summary>
        public static readonly string[] Frequencies = { "DAILY", "WEEKLY", "MONTHLY" };

        /// <summary>
        /// Working copy bound to the grid. It is replaced on every load, so pending changes are
        /// always measured against the last loaded or saved state.
        /// </summary>
        private ScheduleManagementReport mSchedules;
        private DataGridView dgvSchedules;
        private FlowLayoutPanel pnlButtons;
        private Button btnAdd;
        private Button btnDelete;
        private Button btnSave;

        public ScheduleMgmtRptCtl(ScheduleManagementReport aScheduleManagementReport)
        {
            InitializeComponent();
            LoadSchedules(aScheduleManagementReport);
        }

        private void LoadSchedules(ScheduleManagementReport aScheduleManagementReport)
        {
            // A fresh data set is made on each load, so grid edits never reach the argument
            // object.
            mSchedules = new ScheduleManagementReport();
            if (aScheduleManagementReport != null)
            {
                // Merging brings the rows in, and AcceptChanges marks them unchanged so that
                // GetChanges in btnSave_Click sees only the user's edits.
                mSchedules.Merge(aScheduleManagementReport.SCHEDULE_MGMT_RPT);
                mSchedules.AcceptChanges();
            }
            dgvSchedules.DataSource = mSchedules.SCHEDULE_MGMT_RPT;
        }

        private void dgvSchedules_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // DataBindingComplete fires on every rebinding, including after each save. The
            // presence of colReport shows that the layout is already built.
            if (dgvSchedules.Columns.Contains("colReport"))
            {
                return;
            }
            // Turned off so that later rebindings keep these columns instead of generating new
            // ones.
            dgvSchedules.AutoGenerateColumns = false;
            // The raw report, frequency and active columns stay bound but hidden, because the
            // combo and check box columns below edit the same fields through DataPropertyName. The
            // schedule key and the owner are hidden outright.
            foreach (string hidden in new[] { "SCHEDULE_MGMT_RPT_KEY", "MANAGEMENT_REPORTS_KEY", "FREQUENCY", "OWNER_PERSON_KEY", "ACTIVE" })
            {
                dgvSchedules.Columns[hidden].Visible = false;
            }
            DataGridViewComboBoxColumn report = new DataGridViewComboBoxColumn();
            report.Name = "colReport";
            report.HeaderText = GUIIntercept.ApplyTranslation("Report");
            report.DataPropertyName = "MANAGEMENT_REPORTS_KEY";
            DataSet reports = RISDataStore.getInstance().getLookupTable("ManagementReports");
            // The combo shows the report's file name but stores its MANAGEMENT_REPORTS_KEY in the
            // row.
            report.DataSource = reports.Tables["MANAGEMENT_REPORTS"];
            report.ValueMember = "MANAGEMENT_REPORTS_KEY";
            report.DisplayMember = "CONFIGURATION_FILE_NAME";
            dgvSchedules.Columns.Insert(0, report);

            DataGridViewComboBoxColumn frequency = new DataGridViewComboBoxColumn();
            frequency.Name = "colFrequency";
            frequency.HeaderText = GUIIntercept.ApplyTranslation("Frequency");
            frequency.DataPropertyName = "FREQUENCY";
            frequency.Items.AddRange(Frequencies);
            dgvSchedules.Columns.Insert(1, frequency);

            DataGridViewCheckBoxColumn active = new DataGridViewCheckBoxColumn();
            active.Name = "colActive";
            active.HeaderText = GUIIntercept.ApplyTranslation("Active");
            active.DataPropertyName = "ACTIVE";
            // ACTIVE is stored as Y or N, matching the ACTIVE != "N" test in
            // MngtRptCtrl.LoadScheduledReports.
            active.TrueValue = "Y";
            active.FalseValue = "N";
            dgvSchedules.Columns.Add(active);

            dgvSchedules.Columns["NEXT_RUN_DATE"].HeaderText = GUIIntercept.ApplyTranslation("Next Run");
            dgvSchedules.Columns["EMAIL_ADDRESS"].HeaderText = GUIIntercept.ApplyTranslation("E-mail");
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ScheduleManagementReport.SCHEDULE_MGMT_RPTRow row = mSchedules.SCHEDULE_MGMT_RPT.NewSCHEDULE_MGMT_RPTRow();
            // A new row gets a temporary key below every current one. With rows keyed 5, -1 and -2
            // in that order, the key goes -1 → -2 → -3. Deleted rows are skipped because their
            // current values can't be read.
            decimal newKey = -1;
            foreach (ScheduleManagementReport.SCHEDULE_MGMT_RPTRow other in mSchedules.SCHEDULE_MGMT_RPT.Rows)
            {
                if (other.RowState != DataRowState.Deleted && other.SCHEDULE_MGMT_RPT_KEY <= newKey)
                {
                    newKey = other.SCHEDULE_MGMT_RPT_KEY - 1;
                }
            }
            row.SCHEDULE_MGMT_RPT_KEY = newKey;
            row.FREQUENCY = Frequencies[0];
            // The first run defaults to tomorrow, and the owner defaults to the current user's
            // person key.
            row.NEXT_RUN_DATE = DateTime.Today.AddDays(1);
            row.OWNER_PERSON_KEY = UserContext.getInstance().userPersonKey;
            row.ACTIVE = "Y";
            mSchedules.SCHEDULE_MGMT_RPT.AddSCHEDULE_MGMT_RPTRow(row);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // A current row is needed, and it must be bound to a data row view for the cast below.
            if (dgvSchedules.CurrentRow == null || dgvSchedules.CurrentRow.DataBoundItem == null)
            {
                MessageBoxCS.Show("Select a schedule to delete.", "Management Reports");
                return;
            }
            ((DataRowView)dgvSchedules.CurrentRow.DataBoundItem).Row.Delete();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // This commits a cell still being edited and then the pending row edit, so the last
            // typed value is in the table before the checks and GetChanges.
            dgvSchedules.EndEdit();
            BindingContext[mSchedules.SCHEDULE_MGMT_RPT].EndCurrentEdit();
            foreach (ScheduleManagementReport.SCHEDULE_MGMT_RPTRow row in mSchedules.SCHEDULE_MGMT_RPT.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                // The checks stop at the first bad row, show a message and send nothing. Deleted
                // rows are skipped because their fields can't be read.
                if (row.IsMANAGEMENT_REPORTS_KEYNull() || row.IsNEXT_RUN_DATENull() || row.IsFREQUENCYNull())
                {
                    MessageBoxCS.Show("Each schedule needs a report, a frequency and the date of its next run.", "Management Reports");
                    return;
                }
                // A blank address passes, and any other text passes as long as it contains an @.
                if (!row.IsEMAIL_ADDRESSNull() && row.EMAIL_ADDRESS.Trim().Length > 0 && !row.EMAIL_ADDRESS.Contains("@"))
                {
                    MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation("'{0}' is not an e-mail address."), row.EMAIL_ADDRESS), "Management Reports", false);
                    return;
                }
            }
            // GetChanges returns null when nothing was added, changed or deleted, so an untouched
            // grid makes no server call.
            DataSet changes = mSchedules.GetChanges();
            if (changes == null)
            {
                return;
            }
            // The changes are merged into a typed ScheduleManagementReport, the type the data
            // store update takes.
            ScheduleManagementReport toSave = new ScheduleManagementReport();
            toSave.Merge(changes);
            ScheduleManagementReport saved = RISDataStore.getInstance().updateScheduledManagementReports(toSave);
            // Rebinding to the server's answer replaces the temporary negative keys with the
            // returned rows and leaves no pending changes.
            LoadSchedules(saved);
            ScheduleManagementReportUpdateDel handler = ScheduleManagementReportUpdateEvent;
            if (handler != null)
            {
                // Listeners get the server's object itself, while the grid now works on its own
                // merged copy of it.
                handler(saved);
            }
        }

        /// <summary>
        /// AllowUserToAddRows is off, so new rows only come from btnAdd_Click with their defaults
        /// and keys.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvSchedules = new DataGridView();
            this.pnlButtons = new FlowLayoutPanel();
            this.btnAdd = new Button();
            this.btnDelete = new Button();
            this.btnSave = new Button();
            this.SuspendLayout();

            this.dgvSchedules.Name = "dgvSchedules";
            this.dgvSchedules.Dock = DockStyle.Fill;
            this.dgvSchedules.AllowUserToAddRows = false;
            this.dgvSchedules.AllowUserToDeleteRows = false;
            this.dgvSchedules.MultiSelect = false;
            this.dgvSchedules.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvSchedules.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.dgvSchedules_DataBindingComplete);

            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = GUIIntercept.ApplyTranslation("Add");
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = GUIIntercept.ApplyTranslation("Delete");
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnSave.Name = "btnSave";
            this.btnSave.AccessibleName = "UI.Misc.MgtReports.Schedule.Save";
            this.btnSave.Text = GUIIntercept.ApplyTranslation("Save");
            this.btnSave.Click += new EventHandler(this.btnSave_Click);

            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Height = 32;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Controls.AddRange(new Control[] { this.btnSave, this.btnDelete, this.btnAdd });

            this.Controls.Add(this.dgvSchedules);
            this.Controls.Add(this.pnlButtons);
            this.Name = "ScheduleMgmtRptCtl";
            this.Size = new Size(800, 500);
            this.ResumeLayout(false);
        }
    }
}
