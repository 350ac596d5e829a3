/*
 * Drives the shell's role change, Exit, layout reset and Logout through its role drop-down and
 * File menu. Two screen classes declared here support the tests: one cancels every close and
 * counts the attempts, and one has a splitter whose position is the layout to keep. Screens are
 * opened as MDI children of the shell, with a short pump so they are live before a job runs.
 * Logout runs under a synchronization context that posts through the shell, so its code after each
 * await runs in the message loop the test pumps.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Shell
{
    /// <summary>
    /// The session jobs of the shell: role change, logout, the screen layout and exit.
    /// </summary>
    public class SessionJobsTests
    {
        /// <summary>A screen with unsaved work whose user keeps it open when asked to close it.</summary>
        private class UnsavedScreen : RISForm
        {
            /// <summary>
            /// Counts FormClosing calls. Each one is cancelled, so the screen stays open until a
            /// test adds a handler that allows the close.
            /// </summary>
            public int AskedToClose;

            public UnsavedScreen()
            {
                // Handlers run in subscription order and share one event argument, so a handler
                // added later that sets Cancel to false overrides this one.
                FormClosing += (s, e) => { AskedToClose++; e.Cancel = true; };
            }
        }

        /// <summary>A screen with a splitter, whose position is the screen's layout.</summary>
        private class LayoutScreen : RISForm
        {
            /// <summary>
            /// Panel1 is fixed, so resizing the screen leaves the splitter distance, which is the
            /// stored layout, unchanged.
            /// </summary>
            public readonly SplitContainer Split = new SplitContainer { Name = "split", Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };

            public LayoutScreen()
            {
                ClientSize = new System.Drawing.Size(400, 300);
                Controls.Add(Split);
                // Set after the container is added and the form sized, so 100 is the designed
                // position that a reset returns to.
                Split.SplitterDistance = 100;
            }
        }

        /// <summary>Runs what is posted to it through the shell's messages, as the program's window thread does.</summary>
        private sealed class WindowThread : System.Threading.SynchronizationContext
        {
            private readonly Control mWindow;

            public WindowThread(Control aWindow)
            {
                mWindow = aWindow;
            }

            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
                // BeginInvoke queues the callback on the shell's message queue, so it runs only
                // when that queue is pumped; Send keeps the base behaviour.
                mWindow.BeginInvoke(d, state);
            }
        }

        private static Form OpenScreen(RISShellView aShell, Form aScreen)
        {
            // Made an MDI child of the shell before it is shown, so shell jobs that close the
            // shell's screens reach it.
            aScreen.MdiParent = aShell;
            aScreen.Show();
            Session.PumpUntil(() => false, 200);
            return aScreen;
        }

        [Fact]
        public void Choosing_another_role_runs_that_roles_first_screen()
        {
            RISShellView shell = ShellMenuTests.Shell();
            ToolStripDropDownButton roles = Member<ToolStripDropDownButton>(shell, "ToolbarRoleDropDown");
            // A shell built for another test's user (shell2 has only the scheduler role) lists that user's roles.
            typeof(RISShellView).GetMethod("ShowRoleItemsForUser", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shell, null);
            Session.PumpUntil(() => roles.DropDownItems.OfType<ToolStripMenuItem>().Any(i => i.Text == "Scheduler"), 8000);
            ToolStripMenuItem scheduler = roles.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Scheduler");

            using (new Dialogs())
            {
                scheduler.PerformClick();
                // Role group key 3 is expected right after the click, and the Ordered screen that
                // then opens is that role's first screen.
                Assert.Equal("3", RoleGroupManager.Instance.RoleGroupKey);
                Assert.True(Session.PumpUntil(() => shell.MdiChildren.Any(f => f.Text.Contains("Ordered")), 8000));
                Session.PumpUntil(() => roles.DropDownItems.OfType<ToolStripMenuItem>().Any(i => i.Text == "Radiologist"), 8000);
                roles.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Radiologist").PerformClick();
                // The last pump lets the switch back to Radiologist settle before key 1 is
                // checked.
                Session.PumpUntil(() => false, 1500);
            }
            Assert.Equal("1", RoleGroupManager.Instance.RoleGroupKey);
        }

        [Fact]
        public void Exit_closes_the_screens_last_first_and_stops_at_one_that_stays_open()
        {
            RISShellView shell = ShellMenuTests.Shell();
            // Unsaved opens first and Other last, so closing last-first reaches Other before
            // stopping at Unsaved.
            UnsavedScreen unsaved = (UnsavedScreen)OpenScreen(shell, new UnsavedScreen { Text = "Unsaved" });
            Form other = OpenScreen(shell, new RISForm { Text = "Other" });

            using (new Dialogs())
            {
                Ribbon.FileMenu(shell, "Exit");
            }

            // Other closed, Unsaved asked exactly once and the shell still shown: Exit stopped at
            // the screen that refused.
            Assert.True(other.IsDisposed);
            Assert.Equal(1, unsaved.AskedToClose);
            Assert.False(shell.IsDisposed);
            Assert.True(shell.Visible);
            // Lets the screen close, so it does not stay open into the next test.
            unsaved.FormClosing += (s, e) => e.Cancel = false;
            unsaved.Close();
        }
    

        [Fact]
        public void A_screens_splitter_position_is_kept_when_it_closes_and_reset_restores_the_designed_one()
        {
            RISShellView shell = ShellMenuTests.Shell();
            LayoutScreen first = (LayoutScreen)OpenScreen(shell, new LayoutScreen { Text = "Layout" });
            // Moved from the designed 100 to 150 before closing, which is when the position should
            // be stored.
            first.Split.SplitterDistance = 150;
            first.Close();

            LayoutScreen second = (LayoutScreen)OpenScreen(shell, new LayoutScreen { Text = "Layout again" });
            // A new screen of the same kind starts at the stored 150.
            Assert.Equal(150, second.Split.SplitterDistance);

            // Yes answers the reset's confirmation.
            using (new Dialogs(DialogResult.Yes))
            {
                ShellMenuTests.Click(shell, "resetToolStripMenuItem");
            }
            // The open screen returns to 100, and the next check shows a new one also opens at
            // 100.
            Assert.Equal(100, second.Split.SplitterDistance);
            second.Close();
            Assert.Equal(100, ((LayoutScreen)OpenScreen(shell, new LayoutScreen())).Split.SplitterDistance);
            shell.ActiveMdiChild.Close();
        }

        [Fact]
        public void Logout_writes_the_performance_log_and_restarts_only_once_every_screen_has_closed()
        {
            RISShellView shell = ShellMenuTests.Shell();
            RisDataLog.RisDataLogManager.Init();
            // The log sits under the local application data folder. Its length before the logout
            // marks where the new lines start; 0 if the file does not exist yet.
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RIS", "Logs", "PerformanceData.log");
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            UnsavedScreen unsaved = (UnsavedScreen)OpenScreen(shell, new UnsavedScreen { Text = "Unsaved" });

            // Cancel declines the logout's question, so no screen is asked to close and the count
            // stays 0.
            using (new Dialogs(DialogResult.Cancel))
            {
                Ribbon.FileMenu(shell, "Logout");
                Session.PumpUntil(() => false, 500);
            }
            Assert.Equal(0, unsaved.AskedToClose);

            // The logout goes on after its awaits on the window thread, as under Application.Run.
            System.Threading.SynchronizationContext previous = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowThread(shell));
            // With AutoInstall off, creating controls does not replace the context set above with
            // a Windows Forms one.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            using (Dialogs dialogs = new Dialogs())
            {
                Ribbon.FileMenu(shell, "Logout");
                // The screen is asked to close by the logout (it closes the screens), then by the restart.
                Assert.True(Session.PumpUntil(() => unsaved.AskedToClose == 2, 10000));
                Assert.Contains(dialogs.Seen, s => s.Contains("will be logged out"));
            }
            // Both settings are put back for the tests that follow.
            WindowsFormsSynchronizationContext.AutoInstall = true;
            System.Threading.SynchronizationContext.SetSynchronizationContext(previous);

            string written;
            // ReadWrite sharing lets the file be read while the logger may still hold it open.
            // Seeking to the earlier length limits the search to lines written since.
            using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(before, SeekOrigin.Begin);
                written = new StreamReader(stream).ReadToEnd();
            }
            // Looks for a line that names the Logout operation together with the shell user's id.
            Assert.Contains(written.Split('\n'), l => l.Contains("\"Operation\":\"Logout\"") && l.Contains("\"UserId\":\"" + ShellMenuTests.ShellUser + "\""));
            Assert.False(shell.IsDisposed);
            // Lets the screen close, so it does not stay open into the next test.
            unsaved.FormClosing += (s, e) => e.Cancel = false;
            unsaved.Close();
        }
    }
}
