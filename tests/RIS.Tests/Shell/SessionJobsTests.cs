using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Shell
{
    /// <summary>
    /// The session jobs of the shell: role change and exit.
    /// </summary>
    public class SessionJobsTests
    {
        /// <summary>A screen with unsaved work whose user keeps it open when asked to close it.</summary>
        private class UnsavedScreen : RISForm
        {
            public int AskedToClose;

            public UnsavedScreen()
            {
                FormClosing += (s, e) => { AskedToClose++; e.Cancel = true; };
            }
        }

        private static Form OpenScreen(RISShellView aShell, Form aScreen)
        {
            aScreen.MdiParent = aShell;
            aScreen.Show();
            Session.PumpUntil(() => false, 200);
            return aScreen;
        }

        [Fact]
        public void Choosing_another_role_runs_that_roles_first_screen()
        {
            RISShellView shell = ShellMenuTests.Shell();
            ToolStripDropDownButton roles = (ToolStripDropDownButton)typeof(RISShellView).GetField("ToolbarRoleDropDown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shell);
            Session.PumpUntil(() => roles.DropDownItems.OfType<ToolStripMenuItem>().Any(i => i.Text == "Scheduler"), 8000);
            ToolStripMenuItem scheduler = roles.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Scheduler");

            using (new Dialogs())
            {
                scheduler.PerformClick();
                Assert.Equal("3", RoleGroupManager.Instance.RoleGroupKey);
                Assert.True(Session.PumpUntil(() => shell.MdiChildren.Any(f => f.Text.Contains("Ordered")), 8000));
                Session.PumpUntil(() => roles.DropDownItems.OfType<ToolStripMenuItem>().Any(i => i.Text == "Radiologist"), 8000);
                roles.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Radiologist").PerformClick();
                Session.PumpUntil(() => false, 1500);
            }
            Assert.Equal("1", RoleGroupManager.Instance.RoleGroupKey);
        }

        [Fact]
        public void Exit_closes_the_screens_last_first_and_stops_at_one_that_stays_open()
        {
            RISShellView shell = ShellMenuTests.Shell();
            UnsavedScreen unsaved = (UnsavedScreen)OpenScreen(shell, new UnsavedScreen { Text = "Unsaved" });
            Form other = OpenScreen(shell, new RISForm { Text = "Other" });

            using (new Dialogs())
            {
                ShellMenuTests.Click(shell, "MenuFileExitItem");
            }

            Assert.True(other.IsDisposed);
            Assert.Equal(1, unsaved.AskedToClose);
            Assert.False(shell.IsDisposed);
            Assert.True(shell.Visible);
            unsaved.FormClosing += (s, e) => e.Cancel = false;
            unsaved.Close();
        }
    }
}
