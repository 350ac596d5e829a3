using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Integrations
{
    /// <summary>
    /// The PACS viewer link: the client started with RISPACSINTEGRATION=&lt;address&gt; talks to the
    /// viewer stand-in (stubs/PACSViewer, a separate program) over its two-way channel.
    /// </summary>
    public class PacsViewerTests
    {
        internal const string Address = "net.tcp://localhost:8748/PACSViewer";

        /// <summary>The viewer stand-in: what it prints, line by line, and its input for its own requests.</summary>
        internal sealed class Viewer : IDisposable
        {
            private readonly Process mProcess;
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

            public Viewer(string aAddress = Address, string aOptions = "--sessions=1")
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs", "PACSViewer")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                }
                string exe = Path.Combine(dir, "stubs", "PACSViewer", "bin", "Debug", "net48", "PACSViewer.exe");
                mProcess = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + aAddress + " " + aOptions) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
                mProcess.OutputDataReceived += (s, e) => { if (e.Data != null) Lines.Add(e.Data); };
                mProcess.BeginOutputReadLine();
                Assert.True(Session.PumpUntil(() => Lines.Any(l => l.StartsWith("listening")), 20000));
            }

            /// <summary>Sends the client one of the viewer's requests and waits for its answer line.</summary>
            public string Request(string aLine)
            {
                string name = aLine.Split(' ')[0];
                int seen = Lines.Count;
                mProcess.StandardInput.WriteLine(aLine);
                Assert.True(Session.PumpUntil(() => Lines.Skip(seen).Any(l => l.StartsWith("-> " + name)), 20000));
                return Lines.Skip(seen).First(l => l.StartsWith("-> " + name));
            }

            public bool Saw(string aText)
            {
                return Session.PumpUntil(() => Lines.Any(l => l.Contains(aText)), 20000);
            }

            public void Dispose()
            {
                if (!mProcess.HasExited)
                {
                    mProcess.Kill();
                }
            }
        }

        /// <summary>A viewer stand-in linked to the program, shared by the tests of a part (its class fixture).</summary>
        public abstract class LinkedViewer : IDisposable
        {
            internal readonly Viewer Viewer;

            protected LinkedViewer(string aAddress, string aOptions)
            {
                Viewer = new Viewer(aAddress, aOptions);
                RISShellView shell;
                Link(aAddress, out shell);
            }

            public void Dispose()
            {
                Viewer.Dispose();
            }
        }

        /// <summary>
        /// Points the link at the viewer at this address, as main.Main starts it before the login; its
        /// setup runs when the login completes, once a process (true then), as the link stays.
        /// </summary>
        internal static bool Link(string aAddress, out RISShellView aShell)
        {
            bool wFirst = !RisPacsCommunicationHelper.Instance.HelperStarted();
            RisPacsCommunicationHelper.Instance.StartHelper(aAddress);
            aShell = Session.OpenShell(Session.Radiologist);
            if (wFirst)
            {
                LoginHelpers.RaiseLoginCompleted();
            }
            return wFirst;
        }

        [Fact]
        public void The_viewer_link_adds_its_menu_answers_the_viewers_requests_shows_the_users_study_in_the_viewer_while_it_has_a_window_left()
        {
            using (Viewer viewer = new Viewer())
            using (Dialogs dialogs = new Dialogs())
            {
                RISShellView shell;
                if (Link(Address, out shell))
                {
                    Assert.True(viewer.Saw("RegisterForCM(" + Session.Radiologist));
                }
                Assert.True(RisPacsCommunicationHelper.Instance.HelperStarted());

                ToolStripMenuItem menu = shell.menuStrip1.Items.OfType<ToolStripMenuItem>().Single(i => i.Name == "PACSIntegration");
                Assert.Equal(new[] { "Always Sync", "Never Sync", "Auto Sync" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.True(shell.ShellUltraToolBarsManager.Ribbon.Tabs.Cast<Infragistics.Win.UltraWinToolbars.RibbonTab>().Single(t => t.Key == "PACSIntegration").Visible);

                // The viewer's own requests act in the client.
                viewer.Request("callRISLockWorkstation bool:true");
                Assert.True(Session.PumpUntil(() => !shell.Visible, 10000));
                viewer.Request("callRISLockWorkstation bool:false");
                Assert.True(Session.PumpUntil(() => shell.Visible, 10000));
                Assert.Contains(") = 0", viewer.Request("callRISShowStudy SPS9999"));
                Assert.Contains(dialogs.Seen, s => s.Contains("Study not found: SPS9999"));
                Assert.EndsWith(") = -1", viewer.Request("callRISNoSuchThing"));

                // A study the viewer asks for opens, and is shown in the viewer: the request is
                // answered once the client calls the viewer back, well before the channel's timeout.
                Stopwatch wWatch = Stopwatch.StartNew();
                viewer.Request("callRISShowStudy SPS5001");
                Assert.InRange(wWatch.ElapsedMilliseconds, 0, 15000);
                Assert.True(viewer.Saw("shows study SPS5001"));
                Assert.True(Session.PumpUntil(() => shell.MdiChildren.OfType<ContextAwareDiagnose>().Any(), 10000));

                // The viewer has no window left for another study: the client opens no second one.
                RISContext other = RIS.Tests.Reporting.Reporting.Context(5002);
                shell.CurrentContext = other;
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Diagnose", other);
                Assert.True(Session.PumpUntil(() => dialogs.Seen.Any(s => s.Contains("New PACS session is not available")), 10000));
                Assert.Single(shell.MdiChildren.OfType<ContextAwareDiagnose>());
            }
        }
    }
}
