using System;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;

namespace RIS.Tests.Film
{
    /// <summary>
    /// Starts the program the way main does (login, then the shell) and opens the film and
    /// screening screens from their navigation items.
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

        /// <summary>Clicks the navigation item of that text (with the patient in the shell's context, as a selected worklist row puts it); the tab it opens.</summary>
        public static T OpenTab<T>(string aNavItem, decimal aPatientKey = 0, string aPatientID = null) where T : RISForm
        {
            Start();
            if (aPatientKey > 0)
            {
                RISShellView.getInstance().CurrentContext = new RISContext { PatientPK = aPatientKey, PatientID = aPatientID, IssuerOfPidKey = 1 };
            }
            NavItemLauncher.Instance.Launch(aNavItem);
            Pump();
            return RISShellView.getInstance().MdiChildren.OfType<T>().Last();
        }
    }
}
