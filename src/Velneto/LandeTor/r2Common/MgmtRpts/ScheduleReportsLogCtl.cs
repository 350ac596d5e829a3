/*
 * Builds a flat, read-only table of schedule run log entries for display, rebuilt from scratch on
 * every ReLoadData call. Each log entry is joined to its schedule by key, and through that
 * schedule to the report's name in the ManagementReports lookup. Any missing link leaves the name
 * empty.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.MgmtRpts
{
    /// <summary>
    /// The "Schedule Reports Log/Audit" tab: every run of a scheduled management report, newest
    /// first, with the report's name, the run's status and message.
    /// </summary>
    public class ScheduleReportsLogCtl : UserControl
    {
        private DataGridView dgvLog;
        private DataTable mLog;

        public ScheduleReportsLogCtl(ScheduleManagementReport aScheduleManagementReport)
        {
            InitializeComponent();
            ReLoadData(aScheduleManagementReport);
        }

        /// <summary>Shows the log of the given schedules.</summary>
        public void ReLoadData(ScheduleManagementReport aScheduleManagementReport)
        {
            // Columns are named by their translated header text. The grid needs no header setup,
            // but the column names change with the language.
            mLog = new DataTable("SCHEDULE_MGMT_RPT_LOG");
            mLog.Columns.Add(GUIIntercept.ApplyTranslation("Run Date"), typeof(System.DateTime));
            mLog.Columns.Add(GUIIntercept.ApplyTranslation("Report"), typeof(string));
            mLog.Columns.Add(GUIIntercept.ApplyTranslation("Status"), typeof(string));
            mLog.Columns.Add(GUIIntercept.ApplyTranslation("Message"), typeof(string));
            // With no schedules, the grid shows only the empty columns.
            if (aScheduleManagementReport != null)
            {
                DataTable reports = RISDataStore.getInstance().getLookupTable("ManagementReports").Tables["MANAGEMENT_REPORTS"];
                // Entries without a run date sort as DateTime.MinValue, so they come last.
                foreach (ScheduleManagementReport.SCHEDULE_MGMT_RPT_LOGRow log in aScheduleManagementReport.SCHEDULE_MGMT_RPT_LOG.Rows
                    .Cast<ScheduleManagementReport.SCHEDULE_MGMT_RPT_LOGRow>().OrderByDescending(l => l.IsRUN_DATENull() ? System.DateTime.MinValue : l.RUN_DATE))
                {
                    // FindBy returns null when the set holds no schedule with that key, which
                    // leaves the report name empty.
                    ScheduleManagementReport.SCHEDULE_MGMT_RPTRow schedule = log.IsSCHEDULE_MGMT_RPT_KEYNull() ? null : aScheduleManagementReport.SCHEDULE_MGMT_RPT.FindBySCHEDULE_MGMT_RPT_KEY(log.SCHEDULE_MGMT_RPT_KEY);
                    string reportName = string.Empty;
                    if (schedule != null && !schedule.IsMANAGEMENT_REPORTS_KEYNull() && reports != null)
                    {
                        // The lookup rows are scanned once for each log entry, comparing keys as
                        // decimals.
                        DataRow report = reports.Rows.Cast<DataRow>().FirstOrDefault(r => !r.IsNull("MANAGEMENT_REPORTS_KEY") && (decimal)r["MANAGEMENT_REPORTS_KEY"] == schedule.MANAGEMENT_REPORTS_KEY);
                        reportName = report == null ? string.Empty : report["CONFIGURATION_FILE_NAME"].ToString();
                    }
                    // DBNull keeps a missing run date empty in the DateTime column, and missing
                    // status or message become empty strings.
                    mLog.Rows.Add(log.IsRUN_DATENull() ? (object)System.DBNull.Value : log.RUN_DATE, reportName,
                        log.IsSTATUSNull() ? string.Empty : log.STATUS, log.IsMESSAGENull() ? string.Empty : log.MESSAGE);
                }
            }
            dgvLog.DataSource = mLog;
        }

        private void InitializeComponent()
        {
            this.dgvLog = new DataGridView();
            this.SuspendLayout();
            this.dgvLog.Name = "dgvLog";
            this.dgvLog.Dock = DockStyle.Fill;
            this.dgvLog.ReadOnly = true;
            this.dgvLog.AllowUserToAddRows = false;
            this.dgvLog.AllowUserToDeleteRows = false;
            this.dgvLog.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.Controls.Add(this.dgvLog);
            this.Name = "ScheduleReportsLogCtl";
            this.Size = new Size(800, 500);
            this.ResumeLayout(false);
        }
    }
}
