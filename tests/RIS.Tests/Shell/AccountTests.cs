/*
 * Tests signing in and out through the shell's ribbon and menu. Locking the workstation hides the
 * shell and shows the login, which must refuse a wrong password and then accept the right one for
 * the same user, in a single showing. A password changed through its dialog becomes the only one
 * that signs in, after which the test reopens the shared shell. A user switch whose first login is
 * cancelled asks whether to log out; Cancel goes back to the login, which signs the same user in
 * again.
 */
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Views;
using Xunit;
namespace RIS.Tests.Shell
{
    /// <summary>Locking the workstation and changing the password.</summary>
    public class AccountTests
    {
        [Fact]
        public void A_locked_workstation_refuses_a_wrong_password_and_unlocks_with_the_right_one()
        {
            RISShellView shell = ShellMenuTests.Shell();
            int logins = 0;
            bool shellHidden = false;
            bool refused = false;
            using (new Dialogs(f =>
            {
                RISLogin login = f as RISLogin;
                if (login == null)
                {
                    return DialogResult.OK;
                }
                logins++;
                // Read inside the answer, while the login is up, to prove the shell was hidden
                // during the lock.
                shellHidden = !shell.Visible;
                Assert.Equal(ShellMenuTests.ShellUser, login.txtUserID.Text);
                login.txtPassword.Text = "not-the-password";
                login.btnOK.PerformClick();
                // A wrong password leaves the dialog's result other than OK, and the same dialog
                // then takes the right password.
                refused = login.DialogResult != DialogResult.OK;
                login.txtPassword.Text = ShellMenuTests.ShellPassword;
                login.btnOK.PerformClick();
                return login.DialogResult;
            }))
            {
                Ribbon.Click(shell, "Lock Workstation");
            }

            Assert.Equal(1, logins);
            Assert.True(refused);
            Assert.True(shellHidden);
            Assert.True(shell.Visible);
            Assert.False(WorkstationLock.LockedState);
            Assert.Equal(ShellMenuTests.ShellUser, UserContext.getInstance().userID);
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
                    // The dialog's own message box is answered from inside this answer.
                    using (new Dialogs())
                    {
                        ((IButtonControl)f.AcceptButton).PerformClick();
                    }
                }
                // Dialogs that set their own result pass it on; any other dialog gets OK.
                return f.DialogResult == DialogResult.None ? DialogResult.OK : f.DialogResult;
            }))
            {
                Ribbon.Click(shell, "Change Password");
            }

            RISLogin dialog;
            // The old password must now fail; each login dialog is disposed because Session.Login
            // hands it out.
            Assert.NotEqual(DialogResult.OK, Session.Login("shell2", "Shell2Pass!", out dialog));
            dialog.Dispose();
            Assert.Equal(DialogResult.OK, Session.Login("shell2", "Shell2Next!", out dialog));
            dialog.Dispose();
            // The shared shell is opened again after this test signed in as shell2.
            ShellMenuTests.Shell();
        }

        [Fact]
        public void A_user_switch_whose_login_is_cancelled_asks_to_log_out_and_going_back_signs_in_again()
        {
            RISShellView shell = ShellMenuTests.Shell();
            int logins = 0;
            using (Dialogs dialogs = new Dialogs(f =>
            {
                RISLogin login = f as RISLogin;
                if (login == null)
                {
                    // "The following user will be logged out": Cancel goes back to the login.
                    return DialogResult.Cancel;
                }
                // Only the first login is cancelled; AnswerEachShowing lets the same answer handle
                // the login's second showing.
                if (++logins == 1)
                {
                    return DialogResult.Cancel;
                }
                login.txtPassword.Text = ShellMenuTests.ShellPassword;
                login.btnOK.PerformClick();
                return login.DialogResult;
            }) { AnswerEachShowing = true })
            {
                ShellMenuTests.Click(shell, "fastUserSwitchToolStripMenuItem");
                Assert.Contains(dialogs.Seen, s => s.Contains("will be logged out"));
            }

            // Two logins: the cancelled one and the one reached by going back.
            Assert.Equal(2, logins);
            Assert.True(shell.Visible);
            Assert.Equal(ShellMenuTests.ShellUser, UserContext.getInstance().userID);
        }
    }
}
