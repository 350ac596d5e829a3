using System.Linq;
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
    /// (ArchiveExplorer) stands for its non-integrated session. In a part of its own, as the link
    /// learns the viewer's sessions once a process.
    /// </summary>
    public class ArchiveExplorerTests
    {
        private const string Address = "net.tcp://localhost:8751/PACSViewer";

        [Fact]
        public void The_independent_viewer_tab_activates_the_viewers_own_session_and_closing_it_ends_the_session()
        {
            using (PacsViewerTests.Viewer viewer = new PacsViewerTests.Viewer(Address, "--sessions=2 --multi-session"))
            using (Dialogs dialogs = new Dialogs())
            {
                RISShellView shell;
                PacsViewerTests.Link(Address, out shell);
                Assert.True(RisPacsCommunicationHelper.IsMultiSessionSupported);

                NavItemLauncher.Instance.Launch("Independent Viewer", shell.CurrentContext);
                Assert.True(Session.PumpUntil(() => shell.MdiChildren.OfType<ContextUnAwareArchiveExplorer>().Any(), 10000));
                Assert.True(viewer.Saw("<- SetActiveSessionId(10001"));

                shell.MdiChildren.OfType<ContextUnAwareArchiveExplorer>().Single().Close();
                Assert.True(viewer.Saw("<- CloseSessionId(10001"));
                Assert.Empty(dialogs.Seen);
            }
        }
    }
}
