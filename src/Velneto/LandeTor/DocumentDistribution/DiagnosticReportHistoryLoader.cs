/*
 * Builds a study's container with every stored version of its report in one REPORT table. It
 * starts from the current report and imports each older version below it.
 */
using System.Data;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Loads each study with every version of its report, the latest first.
    /// </summary>
    public class DiagnosticReportHistoryLoader : StudyLoader
    {
        protected override DataSetContainer Load(RISContext aContext)
        {
            DataSetContainer wDSC = RISDataStore.getInstance().getDictationAndReport(aContext.PPSKEY);
            if (wDSC == null || wDSC.reportDetail == null || wDSC.reportDetail.REPORT.Count == 0)
            {
                return wDSC;
            }
            // The first REPORT row is taken as the current version. For example, VERSION 3 fetches
            // version 2 and then version 1, so the rows end up ordered 3, 2, 1.
            ReportDetail.REPORTRow wLatest = wDSC.reportDetail.REPORT[0];
            for (decimal wVersion = wLatest.VERSION - 1; wVersion >= 1; wVersion--)
            {
                ReportDetail wOlder = RISDataStore.getInstance().getReportByVersion(wLatest.REPORT_KEY, wVersion);
                // A version that comes back null or empty is skipped, and the loop goes on to the
                // next older one.
                if (wOlder != null && wOlder.REPORT.Count > 0)
                {
                    // Constraints are turned off before the first import, so the imported older
                    // rows are not checked against the table's keys or relations. They stay off
                    // afterward.
                    wDSC.reportDetail.EnforceConstraints = false;
                    foreach (DataRow wRow in wOlder.REPORT.Rows)
                    {
                        wDSC.reportDetail.REPORT.ImportRow(wRow);
                    }
                }
            }
            return wDSC;
        }
    }
}
