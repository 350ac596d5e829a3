// In-process stand-in for the RIS application server: the reporting web methods. A study opened for
// reporting that has no report yet gets a blank new one (saved, and linked to the study, with the
// first save of the form).
using System;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        public DataSetContainer getDictationAndReport(decimal aPPSKey)
        {
            return Call("getDictationAndReport", new object[] { aPPSKey }, () => WithBlankReport(aPPSKey <= 0 ? NewContainer(StudyMembers) : LoadContainer("PPS", "PPS_KEY", aPPSKey, StudyMembers)));
        }

        /// <summary>
        /// A study without a report gets a new blank one under a new (negative) key; a report kept in
        /// several versions (an addendum adds one) comes as its latest version.
        /// </summary>
        private static DataSetContainer WithBlankReport(DataSetContainer dsc)
        {
            if (dsc.ppsDetail == null || dsc.ppsDetail.PPS.Count == 0)
                return dsc;
            if (dsc.reportDetail == null)
                dsc.reportDetail = new ReportDetail();
            if (dsc.reportDetail.REPORT.Count > 1)
            {
                decimal latest = dsc.reportDetail.REPORT.Max(r => r.VERSION);
                foreach (ReportDetail.REPORTRow older in dsc.reportDetail.REPORT.Where(r => r.VERSION < latest).ToList())
                    dsc.reportDetail.REPORT.RemoveREPORTRow(older);
                dsc.reportDetail.REPORT.AcceptChanges();
            }
            if (dsc.reportDetail.REPORT.Count > 0)
                return dsc;
            ReportDetail.REPORTRow report = dsc.reportDetail.REPORT.NewREPORTRow();
            report["REPORT_KEY"] = -1;
            report["VERSION"] = 1;
            report["IS_MAX_VERSION"] = "Y";
            report["ADDENDUM"] = "N";
            report["REPORT_CREATED_DATE"] = DateTime.Now;
            dsc.reportDetail.REPORT.AddREPORTRow(report);
            dsc.ppsDetail.PPS[0]["REPORT_KEY"] = -1;
            return dsc;
        }
    }
}
