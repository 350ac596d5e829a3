/*
 * Drives sign-in through the session helper. A correct password yields a user context with the
 * expected id and a positive person key. A wrong one gives no OK result and leaves the dialog
 * undisposed.
 */
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Login;
using Xunit;

namespace RIS.Tests.Shell
{
    public class LoginTests
    {
        [Fact]
        public void A_good_password_signs_the_user_in()
        {
            UserContext user = Session.LoginAs(Session.Radiologist);

            Assert.Equal("rad1", user.userID);
            Assert.True(user.userPersonKey > 0);
        }

        [Fact]
        public void A_wrong_password_is_refused_and_the_dialog_stays_open()
        {
            RISLogin dialog;
            DialogResult result = Session.Login(Session.Technologist, "not-the-password", out dialog);

            Assert.NotEqual(DialogResult.OK, result);
            Assert.False(dialog.IsDisposed);
            // The helper hands back the still-open dialog, so the test must dispose it.
            dialog.Dispose();
        }
    }
}
