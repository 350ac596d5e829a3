/*
 * Runs the report screen against a test PACS viewer that one class fixture links once and shares
 * with every test, so each test opens studies of its own and checks the calls the viewer recorded
 * through viewer.Saw. The history-pane test first waits for the pane's context menu. It then
 * selects a prior's row through Select, which waits until the shell's current context carries that
 * study, and clicks a menu item that Item finds by its text. The session tests close their screens
 * inside a Dialogs scope answering No. They then pump messages so the viewer can record the end of
 * the session before they assert on it.
 */
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Integrations;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.PacsSessions
{
    /// <summary>
    /// The viewer sessions of the report screen (forms seed patient: study 2007, its priors 2002-2004;
    /// studies 2005 and 2006): the patient history pane's viewer items, and the end of a screen's
    /// session. In a part of its own: the viewer link stays for its process, so its tests share one
    /// viewer, each test with studies of its own.
    /// </summary>
    public class PacsSessionTests : IClassFixture<PacsSessionTests.LinkedViewer>
    {
        private const string Address = "net.tcp://localhost:8750/PACSViewer";

        /// <summary>The viewer stand-in, linked to the program for the tests of this part.</summary>
        public sealed class LinkedViewer : PacsViewerTests.LinkedViewer
        {
            /// <summary>
            /// xUnit builds this fixture once for the class and passes the same instance to every
            /// test's constructor, so the base link to the viewer is set up only once for these
            /// tests.
            /// </summary>
            public LinkedViewer() : base(Address, "--sessions=2")
            {
            }
        }

        /// <summary>
        /// Every test shares this viewer, so calls from earlier tests may still be in what it
        /// recorded; each test therefore checks only its own study numbers.
        /// </summary>
        private readonly PacsViewerTests.Viewer viewer;

        public PacsSessionTests(LinkedViewer aLinked)
        {
            viewer = aLinked.Viewer;
        }

        [Fact]
        public void The_history_panes_viewer_items_load_a_prior_study_add_its_images_and_locate_the_patient()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                ContextAwareDiagnose diagnose = RIS.Tests.Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2007);
                Assert.True(viewer.Saw("shows study SPS2007"));
                BaseWorkListControl history = Member<PatientHistory>(diagnose, "mPatientHistoryControl").baseWorkListControl;
                // Item returns null until the grid has a context menu holding "Load Study", so
                // this polls for up to 10000 before any row is selected or clicked.
                Assert.True(Session.PumpUntil(() => Item(history, "Load Study") != null, 10000));

                // The menu items act on the shell's current context, so each item is clicked only
                // after Select has moved that context to the prior.
                Select(history, 2002m);
                Item(history, "Load Study").PerformClick();
                Assert.True(viewer.Saw("shows study SPS2002"));

                Select(history, 2003m);
                Item(history, "Session Add Images").PerformClick();
                Assert.True(viewer.Saw("SessionAddImages(SPS2003)"));

                Select(history, 2004m);
                Item(history, "Locate Patient").PerformClick();
                Assert.True(viewer.Saw("LocatePatient(SPS2004"));
                // None of the three items may have raised a dialog; the scope has counted every
                // one shown since it opened.
                Assert.Empty(dialogs.Seen);

                using (new Dialogs(DialogResult.No))
                {
                    // The close runs under a No answer so that any question on closing does not
                    // block the test, and the pump lets the close reach the viewer.
                    diagnose.Close();
                    RIS.Tests.Reporting.Reporting.Pump();
                }
            }
        }

        [Fact]
        public void Closing_a_study_screen_ends_its_viewer_session()
        {
            ContextAwareDiagnose diagnose = RIS.Tests.Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2006);
            Assert.True(viewer.Saw("shows study SPS2006"));
            using (new Dialogs(DialogResult.No))
            {
                diagnose.Close();
                RIS.Tests.Reporting.Reporting.Pump();
            }
            // The close must reach the viewer as the end of the session for the same study it
            // showed.
            Assert.True(viewer.Saw("<- SessionClose(SPS2006"));
        }

        [Fact]
        public void A_third_study_screen_is_refused_while_two_hold_viewer_sessions()
        {
            using (Dialogs dialogs = new Dialogs(DialogResult.No))
            {
                ContextAwareDiagnose diagnose = RIS.Tests.Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2006);
                ContextAwareGeneric details = RIS.Tests.Reporting.Reporting.Open<ContextAwareGeneric>("Study Details", 2005);
                Assert.True(viewer.Saw("shows study SPS2005"));

                // Setting the shell's current context before the launch matches what the
                // navigation bar sees when the user opens a third study.
                RISContext third = RIS.Tests.Reporting.Reporting.Context(2004);
                RISShellView.getInstance().CurrentContext = third;
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Diagnose", third);
                // The refusal comes as a dialog, which the outer scope answers No; the test waits
                // up to 10000 for its text.
                Assert.True(Session.PumpUntil(() => dialogs.Seen.Any(s => s.Contains("There are already 2 PACS integrated windows opened")), 10000));
                // No Diagnose window may exist for the refused study, so the refusal must also
                // stop the screen from opening.
                Assert.DoesNotContain(RISShellView.getInstance().MdiChildren.OfType<ContextAwareDiagnose>(), d => d.CurrentContext.SiteWorklistKey == 2004m);

                // Both screens are closed so that the sessions they hold on the shared viewer are
                // released before the other tests run.
                details.Close();
                diagnose.Close();
                RIS.Tests.Reporting.Reporting.Pump();
            }
        }

        [Fact]
        public void A_role_change_closes_the_study_screens_and_ends_their_viewer_sessions()
        {
            ContextAwareDiagnose diagnose = RIS.Tests.Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2005);
            Assert.True(viewer.Saw("shows study SPS2005"));
            using (new Dialogs(DialogResult.No))
            {
                // The user's role chosen again from the role menu: its screens close first.
                RoleGroupManager.Instance.RoleGroupKey = RoleGroupManager.Instance.RoleGroupKey;
                // The role change closes the screens by message, not at once, so the test pumps
                // until the form is disposed before it checks the viewer.
                Assert.True(Session.PumpUntil(() => diagnose.IsDisposed, 10000));
            }
            Assert.True(viewer.Saw("<- SessionClose(SPS2005"));
        }

        private static ToolStripItem Item(BaseWorkListControl aHistory, string aText)
        {
            // The result is null when the grid has no menu or no item with exactly this text,
            // which lets callers poll it; with duplicate texts the first item wins.
            return aHistory.ultraGrid1.ContextMenuStrip == null ? null : aHistory.ultraGrid1.ContextMenuStrip.Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text == aText);
        }

        /// <summary>Selects the study's row in the pane, as a click does (the shell takes its context).</summary>
        private static void Select(BaseWorkListControl aHistory, decimal aSPSID)
        {
            // Cell values are compared with decimal.Equals, so only a boxed decimal can match: an
            // int 2002 in the cell would never match 2002m. First throws if the pane has no such
            // row.
            UltraGridRow row = aHistory.ultraGrid1.Rows.Cast<UltraGridRow>().First(r => r.Cells.Exists("SPS_ID") && aSPSID.Equals(r.Cells["SPS_ID"].Value));
            // Clearing the old selection leaves only this study's row selected, so the shell picks
            // up one context.
            aHistory.ultraGrid1.Selected.Rows.Clear();
            row.Selected = true;
            aHistory.ultraGrid1.ActiveRow = row;
            // Waits up to 10000 until the shell has taken the row's study as its context, because
            // the menu items that follow read it from there.
            Assert.True(Session.PumpUntil(() => RISShellView.getInstance().CurrentContext.SPSID == aSPSID, 10000));
        }
    }
}
