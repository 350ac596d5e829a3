using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    public class DoubleReadTests
    {
        /// <summary>
        /// Study 5903 was read blind twice (by 12 and 14) and the reads conflict. No automatic
        /// resolution is registered, so Resolve Double Read leaves it as it is; a third reader
        /// resolves it by hand on the Blind Read screen.
        /// </summary>
        [Fact]
        public void A_conflicted_double_read_is_left_by_resolve_double_read_and_a_third_reader_reads_it()
        {
            // The action locks the study, reloads it from the server and unlocks it again.
            List<string> calls = new List<string>();
            ServiceWse.WSCall record = (name, args) => { if (args.Length > 0 && args[0] is decimal && (decimal)args[0] == 5903m) calls.Add(name); };
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                // The reader finds the study on the double read worklist and selects it.
                Reporting.Shell(Session.Radiologist);
                BaseWorkListForm worklist = WorklistTab.Open("Double Read WL");
                WorklistTab.Select(worklist, 5903);
                ServiceWse.BeforeWSCall += record;
                NavItemLauncher.Instance.Launch("Resolve Double Read");
                Reporting.Pump();
                Assert.Contains(d.Seen, t => t.Contains("Resolve double read action failed for the selected rows"));
            }
            ServiceWse.BeforeWSCall -= record;
            Assert.Equal(new[] { "LockWLData", "getDictationAndReport", "UnlockWLData" }, calls);
            PPSDetail pps = RISDataStore.getInstance().getDictationAndReport(5903).ppsDetail;
            Assert.Empty(pps.INTERPRETATION_RESOLUTION);
            Assert.Equal(5910m, pps.PPS[0].STATUS_KEY);
            Assert.Empty(ServerRows("REPORT", "REPORT_KEY", 5903m));

            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                ContextAwareBlindRead read = Reporting.Open<ContextAwareBlindRead>("Blind Read", 5903);
                Assert.True(read != null, string.Join("\n", d.Seen));
                PPSDetail.INTERPRETATIONRow third = read.CurrentContext.DSC.ppsDetail.INTERPRETATION.Single(r => r.READ_ENABLED == "Y");
                Assert.Equal(3m, third.SEQUENCE_ID);
                Reporting.Click(read, "btnRead");
            }
            PPSDetail.INTERPRETATIONRow[] reads = RISDataStore.getInstance().getDictationAndReport(5903).ppsDetail.INTERPRETATION.OrderBy(r => r.SEQUENCE_ID).ToArray();
            Assert.Equal(new[] { 12m, 14m, 11m }, reads.Select(r => r.INTERPRETED_BY_RES_ID_KEY));
            Assert.Equal("N", reads[2].DRAFT);
        }
    }
}
