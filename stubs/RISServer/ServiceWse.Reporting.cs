// In-process stand-in for the RIS application server: the reporting web methods. A study that has no
// report yet comes without one (the reporting screen starts the new report).
using System;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        public DataSetContainer getDictationAndReport(decimal aPPSKey)
        {
            return Call("getDictationAndReport", new object[] { aPPSKey }, () => WithLatestReport(aPPSKey <= 0 ? NewContainer(StudyMembers) : LoadContainer("PPS", "PPS_KEY", aPPSKey, StudyMembers)));
        }

        /// <summary>
        /// A report kept in several versions (an addendum adds one) comes as its latest version; a
        /// study without a report comes with an empty report table. The reads (interpretations) come
        /// closed: the reading screen opens the one that its user may edit.
        /// </summary>
        private static DataSetContainer WithLatestReport(DataSetContainer dsc)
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
            foreach (PPSDetail.INTERPRETATIONRow read in dsc.ppsDetail.INTERPRETATION)
                read.READ_ENABLED = "N";
            dsc.ppsDetail.INTERPRETATION.AcceptChanges();
            return dsc;
        }
    }
}
