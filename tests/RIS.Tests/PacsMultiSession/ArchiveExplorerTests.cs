using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Integrations;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.PacsMultiSession
{
    /// <summary>
    /// A viewer that runs several sessions of its own (--multi-session): the Independent Viewer tab
    /// (ArchiveExplorer) stands for its non-integrated session, and its request to show a study's
    /// history. In a part of its own, as the link learns the viewer's sessions once a process.
    /// </summary>
    public class ArchiveExplorerTests : IClassFixture<ArchiveExplorerTests.LinkedViewer>
    {
        private const string Address = "net.tcp://localhost:8751/PACSViewer";

        /// <summary>The viewer stand-in, linked to the program for the tests of this part.</summary>
        public sealed class LinkedViewer : PacsViewerTests.LinkedViewer
        {
            public LinkedViewer() : base(Address, "--sessions=2 --multi-session")
            {
            }
        }

        private readonly PacsViewerTests.Viewer viewer;

        public ArchiveExplorerTests(LinkedViewer aLinked)
        {
            viewer = aLinked.Viewer;
        }

        [Fact]
        public void The_independent_viewer_tab_activates_the_viewers_own_session_and_closing_it_ends_the_session()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                RISShellView shell = RISShellView.getInstance();
                Assert.True(RisPacsCommunicationHelper.IsMultiSessionSupported);

                NavItemLauncher.Instance.Launch("Independent Viewer", shell.CurrentContext);
                Assert.True(Session.PumpUntil(() => shell.MdiChildren.OfType<ContextUnAwareArchiveExplorer>().Any(), 10000));
                Assert.True(viewer.Saw("<- SetActiveSessionId(10001"));

                shell.MdiChildren.OfType<ContextUnAwareArchiveExplorer>().Single().Close();
                Assert.True(viewer.Saw("<- CloseSessionId(10001"));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void The_viewers_show_history_request_opens_the_studys_report_screen()
        {
            using (Dialogs dialogs = new Dialogs(DialogResult.No))
            {
                Assert.Contains(") = 0", viewer.Request("callRISShowHistory SPS2003"));
                Assert.Contains(dialogs.Seen, s => s.Contains("Study identifier could not be parsed as a decimal: SPS2003"));

                viewer.Request("callRISShowHistory 2003");
                Assert.True(Session.PumpUntil(() => RISShellView.getInstance().MdiChildren.OfType<ContextAwareDiagnose>().Any(d => d.CurrentContext.PPSKEY == 2003m), 10000));
                foreach (ContextAwareDiagnose diagnose in RISShellView.getInstance().MdiChildren.OfType<ContextAwareDiagnose>().ToList())
                {
                    diagnose.Close();
                }
                RIS.Tests.Reporting.Reporting.Pump();
            }
        }
    }
}
