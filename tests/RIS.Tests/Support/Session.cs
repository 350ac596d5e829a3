using System;
using System.Diagnostics;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Views;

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
            if (FirstTimeLoginInfo.ConfigurationURL == null)
            {
                // The program reads its server's address from its ini file at its start, before the login.
                typeof(Velneto.LandeTor.UI.main).GetMethod("ReadR2WorkstationConfigFile", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
            }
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

        /// <summary>
        /// Signs the user in (when another user is signed in) and shows the shell, as the program
        /// does after its login. A shell already built for another user stays as it was built.
        /// </summary>
        public static RISShellView OpenShell(string aUser, string aPassword = null)
        {
            if (!RISShellView.HasInstance || UserContext.getInstance().userID != aUser)
            {
                RISLogin dialog;
                DialogResult result = Login(aUser, aPassword ?? PasswordOf(aUser), out dialog);
                dialog.Dispose();
                Xunit.Assert.Equal(DialogResult.OK, result);
                UserContext.getInstance().dirtyLogin = false;
            }
            RISShellView shell = RISShellView.getInstance();
            // The role's first screen opens a moment after the shell shows; what it reports is answered.
            using (new Dialogs())
            {
                if (!shell.Visible)
                {
                    shell.Show();
                    PumpUntil(() => false, 1500);
                }
                PumpUntil(() => false, 200);
            }
            return shell;
        }

        /// <summary>Runs the message loop until the condition holds or the time is up; the condition.</summary>
        public static bool PumpUntil(Func<bool> aCondition, int aMilliseconds = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!aCondition() && watch.ElapsedMilliseconds < aMilliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return aCondition();
        }
    }
}
