using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Login;

namespace RIS.Tests.Support
{
    /// <summary>
    /// Signs in the way the program does: through its login dialog, against the server stand-in.
    /// The stand-in's users are those of stubs/RISServer/Data/ApplicationUser.xml.
    /// </summary>
    public static class Session
    {
        public const string Radiologist = "rad1";
        public const string Technologist = "tech1";
        public const string Scheduler = "sched1";
        public const string Administrator = "admin";

        public static string PasswordOf(string aUser)
        {
            switch (aUser)
            {
                case Radiologist: return "Rad1Pass!";
                case Technologist: return "Tech1Pass!";
                case Scheduler: return "Sched1Pass!";
                case Administrator: return "Admin1Pass!";
                default: return "Gone1Pass!";
            }
        }

        /// <summary>Shows the login dialog, fills it and presses its Login button; the dialog's result.</summary>
        public static DialogResult Login(string aUser, string aPassword, out RISLogin aDialog)
        {
            aDialog = new RISLogin(true, new string[0]);
            aDialog.Show();
            aDialog.txtUserID.Text = aUser;
            aDialog.txtPassword.Text = aPassword;
            aDialog.btnOK.PerformClick();
            return aDialog.DialogResult;
        }

        /// <summary>Signs in as one of the stand-in's users; the user context holds them afterwards.</summary>
        public static UserContext LoginAs(string aUser)
        {
            RISLogin dialog;
            DialogResult result = Login(aUser, PasswordOf(aUser), out dialog);
            dialog.Dispose();
            Xunit.Assert.Equal(DialogResult.OK, result);
            return UserContext.getInstance();
        }
    }
}
