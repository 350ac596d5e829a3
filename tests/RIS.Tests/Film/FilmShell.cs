using System;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;

namespace RIS.Tests.Film
{
    /// <summary>
    /// Starts the program the way main does (login, then the shell) and opens the film and
    /// screening screens through the shell actions that their navigation items name.
    /// </summary>
    internal static class FilmShell
    {
        public static RISShellView Start(string aUser = Session.Administrator)
        {
            Session.LoginAs(aUser);
            RISShellView shell = RISShellView.getInstance();
            if (!shell.Visible)
            {
                shell.Show();
            }
            Pump();
            return shell;
        }

        public static void Pump(int aMilliseconds = 200)
        {
            Session.PumpUntil(() => false, aMilliseconds);
        }

        /// <summary>Runs "Action=...;..." as the navigation bar does and pumps messages.</summary>
        public static void Run(string aActionString)
        {
            ShellActionFactory.getAction(aActionString).DoAction();
            Pump();
        }

        /// <summary>Opens a tab through TabFocusOrCreate (with the patient in the shell's context, when given).</summary>
        public static T OpenTab<T>(string aTab, decimal aPatientKey = 0, string aPatientID = null) where T : RISForm
        {
            Start();
            string args = "Action=TabFocusOrCreate;Tab=" + aTab;
            if (aPatientKey > 0)
            {
                RISShellView.getInstance().CurrentContext = new RISContext { PatientPK = aPatientKey, PatientID = aPatientID, IssuerOfPidKey = 1 };
                args += ";PullContextFromShell=true";
            }
            Run(args);
            return RISShellView.getInstance().MdiChildren.OfType<T>().Last();
        }
    }
}
