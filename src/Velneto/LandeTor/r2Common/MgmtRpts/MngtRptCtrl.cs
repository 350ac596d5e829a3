/*
 * Shows the reports from the ManagementReports lookup in one grid and the output of running one of
 * them in another. The constructor builds the report list once, with every report unscheduled; the
 * hosting screen then calls LoadScheduledReports with its schedules to tick the Scheduled column.
 * Run sends the selected report's key and the chosen period to the data store and binds the first
 * table that comes back. The two schedule buttons only raise events, so opening the schedule tabs
 * is left to the host.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.r2Common.MgmtRpts
{
    /// <summary>
    /// The management reports tab: the reports (lookup ManagementReports) with whether they are
    /// scheduled, a period, and the result of the report run for it. Its buttons ask the hosting
    /// screen for the schedule tabs.
    /// </summary>
    public class MngtRptCtrl : UserControl
    {
        /// <summary>
        /// Name of the table read from the lookup DataSet, also given to the local copy.
        /// </summary>
        private const string ReportsTable = "MANAGEMENT_REPORTS";

        private DataGridView dgvReports;
        private DataGridView dgvResult;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Button btnRun;
        private Button btnManageScheduled;
        private Button btnScheduleLog;
        private Label lblFrom;
        private Label lblTo;
        private SplitContainer splitReports;
        private FlowLayoutPanel pnlCriteria;

        /// <summary>
        /// Local copy of the reports, bound to dgvReports. Its SCHEDULED column exists only here
        /// and is set by LoadScheduledReports.
        /// </summary>
        private DataTable mReports;

        /// <summary>Raised when the user asks to manage the scheduled reports.</summary>
        public event EventHandler ManageScheduledReportsClick;

        /// <summary>Raised when the user asks for the scheduled reports' log.</summary>
        public event EventHandler ScheduleReportsLogClick;

        public MngtRptCtrl()
        {
            InitializeComponent();
            // The default period is the last week: with today being the 10th, From is the 3rd and
            // To is the 10th.
            dtpTo.Value = DateTime.Today;
            dtpFrom.Value = DateTime.Today.AddDays(-7);
            LoadReports();
        }

        private void LoadReports()
        {
            mReports = new DataTable(ReportsTable);
            mReports.Columns.Add("MANAGEMENT_REPORTS_KEY", typeof(decimal));
            mReports.Columns.Add("REPORT", typeof(string));
            mReports.Columns.Add("SCHEDULED", typeof(bool));
            DataSet reports = RISDataStore.getInstance().getLookupTable("ManagementReports");
            // A lookup without the table leaves the grid empty. The column setup below still works
            // because mReports always has its three columns.
            if (reports.Tables.Contains(ReportsTable))
            {
                foreach (DataRow row in reports.Tables[ReportsTable].Rows)
                {
                    // Rows without a key are skipped, because the key is cast to decimal in
                    // LoadScheduledReports and btnRun_Click.
                    if (!row.IsNull("MANAGEMENT_REPORTS_KEY"))
                    {
                        // The report is shown by its CONFIGURATION_FILE_NAME, and every row starts
                        // unscheduled.
                        mReports.Rows.Add(row["MANAGEMENT_REPORTS_KEY"], row["CONFIGURATION_FILE_NAME"], false);
                    }
                }
            }
            dgvReports.DataSource = mReports;
            dgvReports.Columns["MANAGEMENT_REPORTS_KEY"].Visible = false;
            dgvReports.Columns["REPORT"].HeaderText = GUIIntercept.ApplyTranslation("Report");
            dgvReports.Columns["SCHEDULED"].HeaderText = GUIIntercept.ApplyTranslation("Scheduled");
        }

        /// <summary>Marks the reports that have an active schedule.</summary>
        public void LoadScheduledReports(ScheduleManagementReport aScheduleManagementReport)
        {
            foreach (DataRow report in mReports.Rows)
            {
                decimal key = (decimal)report["MANAGEMENT_REPORTS_KEY"];
                // A report counts as scheduled when some schedule row has its key and is not
                // marked inactive, that is, ACTIVE is null or anything but N. A null argument
                // clears every mark.
                report["SCHEDULED"] = aScheduleManagementReport != null && aScheduleManagementReport.SCHEDULE_MGMT_RPT.Rows.Cast<ScheduleManagementReport.SCHEDULE_MGMT_RPTRow>()
                    .Any(s => !s.IsMANAGEMENT_REPORTS_KEYNull() && s.MANAGEMENT_REPORTS_KEY == key && (s.IsACTIVENull() || s.ACTIVE != "N"));
            }
            // Accepting the changes keeps these flag updates from staying as pending row changes
            // in the table.
            mReports.AcceptChanges();
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            if (dgvReports.CurrentRow == null)
            {
                MessageBoxCS.Show("Select a report to run.", "Management Reports");
                return;
            }
            // Only the dates are compared, so a period of a single day is allowed.
            if (dtpFrom.Value.Date > dtpTo.Value.Date)
            {
                MessageBoxCS.Show("The start of the period is after its end.", "Management Reports");
                return;
            }
            decimal key = (decimal)((DataRowView)dgvReports.CurrentRow.DataBoundItem)["MANAGEMENT_REPORTS_KEY"];
            Cursor = Cursors.WaitCursor;
            try
            {
                // The end is passed as midnight after the To day: a period from the 1st to the 7th
                // goes out as the 1st and the 8th, so any time during the 7th lies before the end.
                DataSet result = RISDataStore.getInstance().runManagementReport(key, dtpFrom.Value.Date, dtpTo.Value.Date.AddDays(1));
                // An empty result set clears the grid rather than leaving the previous result on
                // screen.
                dgvResult.DataSource = result.Tables.Count > 0 ? result.Tables[0] : null;
            }
            finally
            {
                // The cursor is restored even when the report call throws; the exception still
                // propagates to the caller.
                Cursor = Cursors.Default;
            }
        }

        private void btnManageScheduled_Click(object sender, EventArgs e)
        {
            // Copying the delegate before the null check means a handler removed between the check
            // and the call can't cause a null invocation.
            EventHandler handler = ManageScheduledReportsClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void btnScheduleLog_Click(object sender, EventArgs e)
        {
            EventHandler handler = ScheduleReportsLogClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// pnlCriteria is added after splitReports. Docking is laid out from the end of the
        /// Controls collection, so the panel takes the top strip first and the split fills the
        /// rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitReports = new SplitContainer();
            this.dgvReports = new DataGridView();
            this.dgvResult = new DataGridView();
            this.pnlCriteria = new FlowLayoutPanel();
            this.lblFrom = new Label();
            this.dtpFrom = new DateTimePicker();
            this.lblTo = new Label();
            this.dtpTo = new DateTimePicker();
            this.btnRun = new Button();
            this.btnManageScheduled = new Button();
            this.btnScheduleLog = new Button();
            this.SuspendLayout();

            this.dgvReports.Name = "dgvReports";
            this.dgvReports.Dock = DockStyle.Fill;
            this.dgvReports.ReadOnly = true;
            this.dgvReports.AllowUserToAddRows = false;
            this.dgvReports.AllowUserToDeleteRows = false;
            this.dgvReports.MultiSelect = false;
            this.dgvReports.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvReports.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            this.dgvResult.Name = "dgvResult";
            this.dgvResult.Dock = DockStyle.Fill;
            this.dgvResult.ReadOnly = true;
            this.dgvResult.AllowUserToAddRows = false;
            this.dgvResult.AllowUserToDeleteRows = false;

            this.lblFrom.Text = GUIIntercept.ApplyTranslation("From");
            this.lblFrom.AutoSize = true;
            this.lblFrom.Margin = new Padding(3, 8, 3, 3);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Format = DateTimePickerFormat.Short;
            this.dtpFrom.Width = 100;
            this.lblTo.Text = GUIIntercept.ApplyTranslation("To");
            this.lblTo.AutoSize = true;
            this.lblTo.Margin = new Padding(3, 8, 3, 3);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Format = DateTimePickerFormat.Short;
            this.dtpTo.Width = 100;
            this.btnRun.Name = "btnRun";
            this.btnRun.AccessibleName = "UI.Misc.MgtReports.Viewer.Run";
            this.btnRun.Text = GUIIntercept.ApplyTranslation("Run");
            this.btnRun.Click += new EventHandler(this.btnRun_Click);
            this.btnManageScheduled.Name = "btnManageScheduled";
            this.btnManageScheduled.AccessibleName = "UI.Misc.MgtReports.Schedule.OpenForm";
            this.btnManageScheduled.Text = GUIIntercept.ApplyTranslation("Manage Schedule Reports");
            this.btnManageScheduled.AutoSize = true;
            this.btnManageScheduled.Click += new EventHandler(this.btnManageScheduled_Click);
            this.btnScheduleLog.Name = "btnScheduleLog";
            this.btnScheduleLog.Text = GUIIntercept.ApplyTranslation("Schedule Reports Log/Audit");
            this.btnScheduleLog.AutoSize = true;
            this.btnScheduleLog.Click += new EventHandler(this.btnScheduleLog_Click);

            this.pnlCriteria.Dock = DockStyle.Top;
            this.pnlCriteria.Height = 32;
            this.pnlCriteria.Controls.AddRange(new Control[] { this.lblFrom, this.dtpFrom, this.lblTo, this.dtpTo, this.btnRun, this.btnManageScheduled, this.btnScheduleLog });

            this.splitReports.Dock = DockStyle.Fill;
            this.splitReports.SplitterDistance = 220;
            this.splitReports.Panel1.Controls.Add(this.dgvReports);
            this.splitReports.Panel2.Controls.Add(this.dgvResult);

            this.Controls.Add(this.splitReports);
            this.Controls.Add(this.pnlCriteria);
            this.Name = "MngtRptCtrl";
            this.Size = new Size(800, 500);
            this.ResumeLayout(false);
        }
    }
}
