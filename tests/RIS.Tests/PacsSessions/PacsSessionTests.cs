using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Integrations;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.PacsSessions
{
    /// <summary>
    /// The viewer sessions of the report screen (forms seed patient: study 2007, its priors 2002-2004): the patient
    /// history pane's viewer items. In a part of its own: the viewer link stays for its process, and
    /// under Mono a closed screen's session stays with it (its FormClosed handlers are dropped first).
    /// </summary>
    public class PacsSessionTests
    {
        private const string Address = "net.tcp://localhost:8750/PACSViewer";

        [Fact]
        public void The_history_panes_viewer_items_load_a_prior_study_add_its_images_and_locate_the_patient()
        {
            using (PacsViewerTests.Viewer viewer = new PacsViewerTests.Viewer(Address, "--sessions=2"))
            using (Dialogs dialogs = new Dialogs())
            {
                RISShellView shell;
                PacsViewerTests.Link(Address, out shell);
                ContextAwareDiagnose diagnose = RIS.Tests.Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2007);
                Assert.True(viewer.Saw("shows study SPS2007"));
                BaseWorkListControl history = Member<PatientHistory>(diagnose, "mPatientHistoryControl").baseWorkListControl;
                Assert.True(Session.PumpUntil(() => Item(history, "Load Study") != null, 10000));

                Select(history, 2002m);
                Item(history, "Load Study").PerformClick();
                Assert.True(viewer.Saw("shows study SPS2002"));

                Select(history, 2003m);
                Item(history, "Session Add Images").PerformClick();
                Assert.True(viewer.Saw("SessionAddImages(SPS2003)"));

                Select(history, 2004m);
                Item(history, "Locate Patient").PerformClick();
                Assert.True(viewer.Saw("LocatePatient(SPS2004"));
                Assert.Empty(dialogs.Seen);

                using (new Dialogs(DialogResult.No))
                {
                    diagnose.Close();
                    RIS.Tests.Reporting.Reporting.Pump();
                }
            }
        }

        private static ToolStripItem Item(BaseWorkListControl aHistory, string aText)
        {
            return aHistory.ultraGrid1.ContextMenuStrip == null ? null : aHistory.ultraGrid1.ContextMenuStrip.Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text == aText);
        }

        /// <summary>Selects the study's row in the pane, as a click does (the shell takes its context).</summary>
        private static void Select(BaseWorkListControl aHistory, decimal aSPSID)
        {
            UltraGridRow row = aHistory.ultraGrid1.Rows.Cast<UltraGridRow>().First(r => r.Cells.Exists("SPS_ID") && aSPSID.Equals(r.Cells["SPS_ID"].Value));
            aHistory.ultraGrid1.Selected.Rows.Clear();
            row.Selected = true;
            aHistory.ultraGrid1.ActiveRow = row;
            Assert.True(Session.PumpUntil(() => RISShellView.getInstance().CurrentContext.SPSID == aSPSID, 10000));
        }
    }
}
