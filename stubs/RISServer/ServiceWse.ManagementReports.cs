// In-process stand-in for the RIS application server: management reports and their schedules.
// The stand-in has no report engine of its own: a management report (a row of MANAGEMENT_REPORTS)
// lists the site worklist's studies whose start lies in the period asked for. Schedules are rows
// of SCHEDULE_MGMT_RPT; the ones that are due run when the schedules are read, each run writing a
// row of SCHEDULE_MGMT_RPT_LOG and moving the schedule to its next date.
using System;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>The studies of the site worklist that start in [aFrom, aTo), as the report's rows.</summary>
        public DataSet runManagementReport(decimal aManagementReportsKey, DateTime aFrom, DateTime aTo)
        {
            return Call("runManagementReport", new object[] { aManagementReportsKey, aFrom, aTo }, () => ManagementReportRows(aManagementReportsKey, aFrom, aTo));
        }

        /// <summary>Stores the changed schedules; answers with all schedules and their log.</summary>
        public ScheduleManagementReport updateScheduledManagementReports(ScheduleManagementReport aChanges)
        {
            return Call("updateScheduledManagementReports", new object[] { aChanges }, () =>
            {
                Db.Save(aChanges);
                return ScheduledManagementReports();
            });
        }

        private static DataSet ManagementReportRows(decimal aManagementReportsKey, DateTime aFrom, DateTime aTo)
        {
            DataRow report = Db.Find("MANAGEMENT_REPORTS", "MANAGEMENT_REPORTS_KEY", aManagementReportsKey).FirstOrDefault();
            if (report == null)
                throw new ArgumentException("No management report " + aManagementReportsKey);
            DataSet result = RowsAsDataSet(Convert.ToString(ServerDatabase.Value(report, "CONFIGURATION_FILE_NAME")) ?? "ManagementReport", "SITE_WORKLIST",
                Db.Where("SITE_WORKLIST", r => r.Table.Columns.Contains("START_DATETIME") && r["START_DATETIME"] is DateTime
                    && (DateTime)r["START_DATETIME"] >= aFrom && (DateTime)r["START_DATETIME"] < aTo));
            return result;
        }

        /// <summary>All schedules and their log, after the due schedules have run.</summary>
        private static ScheduleManagementReport ScheduledManagementReports()
        {
            ScheduleManagementReport schedules = new ScheduleManagementReport();
            Db.FillAll(schedules);
            DateTime now = DateTime.Now;
            foreach (ScheduleManagementReport.SCHEDULE_MGMT_RPTRow schedule in schedules.SCHEDULE_MGMT_RPT.Rows)
            {
                if (schedule.IsNEXT_RUN_DATENull() || schedule.NEXT_RUN_DATE > now || (!schedule.IsACTIVENull() && schedule.ACTIVE == "N"))
                    continue;
                DateTime next = schedule.NEXT_RUN_DATE;
                while (next <= now)
                {
                    DateTime from = PreviousRun(next, schedule.IsFREQUENCYNull() ? null : schedule.FREQUENCY);
                    ScheduleManagementReport.SCHEDULE_MGMT_RPT_LOGRow log = schedules.SCHEDULE_MGMT_RPT_LOG.NewSCHEDULE_MGMT_RPT_LOGRow();
                    log.SCHEDULE_MGMT_RPT_LOG_KEY = -1 - schedules.SCHEDULE_MGMT_RPT_LOG.Rows.Count;
                    log.SCHEDULE_MGMT_RPT_KEY = schedule.SCHEDULE_MGMT_RPT_KEY;
                    log.RUN_DATE = next;
                    try
                    {
                        int rows = ManagementReportRows(schedule.MANAGEMENT_REPORTS_KEY, from, next).Tables[0].Rows.Count;
                        log.STATUS = "Completed";
                        log.MESSAGE = string.Format("{0} rows from {1:g} to {2:g}", rows, from, next)
                            + (schedule.IsEMAIL_ADDRESSNull() || schedule.EMAIL_ADDRESS.Length == 0 ? string.Empty : ", for " + schedule.EMAIL_ADDRESS);
                    }
                    catch (Exception ex)
                    {
                        log.STATUS = "Failed";
                        log.MESSAGE = ex.Message;
                    }
                    schedules.SCHEDULE_MGMT_RPT_LOG.AddSCHEDULE_MGMT_RPT_LOGRow(log);
                    next = NextRun(next, schedule.IsFREQUENCYNull() ? null : schedule.FREQUENCY);
                }
                schedule.NEXT_RUN_DATE = next;
            }
            if (schedules.HasChanges())
            {
                Db.Save(schedules);
            }
            return schedules;
        }

        private static DateTime NextRun(DateTime aRun, string aFrequency)
        {
            switch (aFrequency)
            {
                case "WEEKLY": return aRun.AddDays(7);
                case "MONTHLY": return aRun.AddMonths(1);
                default: return aRun.AddDays(1);
            }
        }

        private static DateTime PreviousRun(DateTime aRun, string aFrequency)
        {
            switch (aFrequency)
            {
                case "WEEKLY": return aRun.AddDays(-7);
                case "MONTHLY": return aRun.AddMonths(-1);
                default: return aRun.AddDays(-1);
            }
        }
    }
}
