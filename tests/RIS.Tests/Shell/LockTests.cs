using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Views;
using Xunit;
namespace RIS.Tests.Shell
{
    public class LockTests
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
                shellHidden = !shell.Visible;
                Assert.Equal(ShellMenuTests.ShellUser, login.txtUserID.Text);
                login.txtPassword.Text = "not-the-password";
                login.btnOK.PerformClick();
                refused = login.DialogResult != DialogResult.OK;
                login.txtPassword.Text = ShellMenuTests.ShellPassword;
                login.btnOK.PerformClick();
                return login.DialogResult;
            }))
            {
                ShellMenuTests.Click(shell, "lockWorkstationToolStripMenuItem");
            }

            Assert.Equal(1, logins);
            Assert.True(refused);
            Assert.True(shellHidden);
            Assert.True(shell.Visible);
            Assert.False(WorkstationLock.LockedState);
            Assert.Equal(ShellMenuTests.ShellUser, UserContext.getInstance().userID);
        }

    }
}
