using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Shell
{
    /// <summary>
    /// The session jobs of the shell: role change, lock and unlock, user switch, password change,
    /// logout and exit.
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
            ToolStripMenuItem scheduler = roles.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Scheduler");

            using (new Dialogs())
            {
                scheduler.PerformClick();
                Assert.Equal("3", RoleGroupManager.Instance.RoleGroupKey);
                Assert.True(Session.PumpUntil(() => shell.MdiChildren.Any(f => f.Text.Contains("Ordered")), 8000));
                roles.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Radiologist").PerformClick();
                Session.PumpUntil(() => false, 1500);
            }
            Assert.Equal("1", RoleGroupManager.Instance.RoleGroupKey);
        }

        [Fact]
        public void A_locked_workstation_refuses_a_wrong_password_and_unlocks_with_the_right_one()
        {
            RISShellView shell = ShellMenuTests.Shell();
            int logins = 0;
            bool shellHidden = false;
            using (new Dialogs(f =>
            {
                RISLogin login = f as RISLogin;
                if (login == null)
                {
                    return DialogResult.OK;
                }
                logins++;
                shellHidden = !shell.Visible;
                Assert.False(login.txtUserID.Enabled);
                Assert.Equal(ShellMenuTests.ShellUser, login.txtUserID.Text);
                login.txtPassword.Text = logins == 1 ? "not-the-password" : ShellMenuTests.ShellPassword;
                login.btnOK.PerformClick();
                return login.DialogResult == DialogResult.OK ? DialogResult.OK : DialogResult.Retry;
            }))
            {
                ShellMenuTests.Click(shell, "lockWorkstationToolStripMenuItem");
            }

            Assert.Equal(2, logins);
            Assert.True(shellHidden);
            Assert.True(shell.Visible);
            Assert.False(WorkstationLock.LockedState);
            Assert.Equal(ShellMenuTests.ShellUser, UserContext.getInstance().userID);
        }

        [Fact]
        public void Leaving_the_user_switch_login_asks_before_logging_out_and_cancel_returns_to_it()
        {
            RISShellView shell = ShellMenuTests.Shell();
            int logins = 0;
            int prompts = 0;
            using (new Dialogs(f =>
            {
                RISLogin login = f as RISLogin;
                if (login == null)
                {
                    prompts++;
                    return DialogResult.Cancel;
                }
                if (++logins == 1)
                {
                    return DialogResult.Cancel;
                }
                login.txtPassword.Text = ShellMenuTests.ShellPassword;
                login.btnOK.PerformClick();
                return DialogResult.OK;
            }))
            {
                ShellMenuTests.Click(shell, "fastUserSwitchToolStripMenuItem");
            }

            Assert.Equal(2, logins);
            Assert.Equal(1, prompts);
            Assert.True(shell.Visible);
        }

        [Fact]
        public void A_changed_password_signs_in_and_the_old_one_no_longer_does()
        {
            RISShellView shell = Session.OpenShell("shell2", "Shell2Pass!");
            using (new Dialogs(f =>
            {
                if (f is PasswordChange)
                {
                    foreach (string box in new[] { "txtOldPassword", "txtNewPassword", "txtConfirmPassword" })
                    {
                        ((TextBox)f.Controls.Find(box, false)[0]).Text = box == "txtOldPassword" ? "Shell2Pass!" : "Shell2Next!";
                    }
                    ((IButtonControl)f.AcceptButton).PerformClick();
                }
                return f.DialogResult == DialogResult.None ? DialogResult.OK : f.DialogResult;
            }))
            {
                ShellMenuTests.Click(shell, "changePasswordToolStripMenuItem");
            }

            RISLogin dialog;
            Assert.NotEqual(DialogResult.OK, Session.Login("shell2", "Shell2Pass!", out dialog));
            dialog.Dispose();
            Assert.Equal(DialogResult.OK, Session.Login("shell2", "Shell2Next!", out dialog));
            dialog.Dispose();
            ShellMenuTests.Shell();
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
