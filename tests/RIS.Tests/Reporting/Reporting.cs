using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    /// <summary>
    /// Opens the reporting screens the way the shell does: signs in, shows the shell, and launches
    /// a GUI action of the server's configuration with the context of a worklist row.
    /// </summary>
    public static class Reporting
    {
        public static RISShellView Shell(string aUser)
        {
            // Screens that an earlier test left open are closed (their changes dropped) while their
            // user is still signed in, so their locks are released and the shell's context is the
            // worklist's again.
            if (RISShellView.HasInstance)
            {
                using (new Dialogs(DialogResult.No))
                {
                    foreach (ContextAwareForm earlier in RISShellView.getInstance().MdiChildren.OfType<ContextAwareForm>().ToList())
                    {
                        earlier.Close();
                        Pump();
                    }
                }
            }
            Session.LoginAs(aUser);
            RISShellView shell = RISShellView.getInstance();
            if (!shell.Visible)
            {
                shell.Show();
            }
            Pump();
            return shell;
        }

        /// <summary>The context the worklist gives for its row of this site worklist key.</summary>
        public static RISContext Context(decimal aSiteWorklistKey)
        {
            DataSet ds = RISDataStore.getInstance().getSiteWorklistBySiteWLKey(aSiteWorklistKey);
            return RISContext.CreateContextFromWLRow(ds.Tables[0].Rows[0]);
        }

        /// <summary>Launches the named GUI item (a worklist action) on the row; the screen it opened.</summary>
        public static T Open<T>(string aItem, decimal aSiteWorklistKey) where T : Form
        {
            // The shell keeps one tab of a screen: an earlier test's is closed first.
            foreach (T earlier in RISShellView.getInstance().MdiChildren.OfType<T>().ToList())
            {
                earlier.Close();
                Pump();
            }
            // The row is selected on the worklist (the shell's current context), then the action runs on it.
            RISContext context = Context(aSiteWorklistKey);
            RISShellView.getInstance().CurrentContext = context;
            NavItemLauncher.Instance.Launch(aItem, context);
            Func<T> opened = () => RISShellView.getInstance().MdiChildren.OfType<T>().LastOrDefault(f => !(f is ContextAwareForm) || ((ContextAwareForm)(Form)f).CurrentContext.SiteWorklistKey == aSiteWorklistKey);
            // A loaded machine may take a while to load the screen's data.
            Session.PumpUntil(() => opened() != null, 10000);
            Pump();
            return opened();
        }

        /// <summary>Clicks a button of the screen by its field name and lets the screen finish.</summary>
        public static void Click(Form aForm, string aButton)
        {
            Member<IButtonControl>(aForm, aButton).PerformClick();
            Pump();
        }

        public static void Pump(int aMilliseconds = 300)
        {
            Session.PumpUntil(() => false, aMilliseconds);
        }

        /// <summary>The study's report as the server has it now.</summary>
        public static Velneto.LandeTor.Datastore.WebReference.ReportDetail.REPORTRow Report(decimal aPPSKey)
        {
            return RISDataStore.getInstance().getDictationAndReport(aPPSKey).reportDetail.REPORT[0];
        }

        /// <summary>The worklist row as the server has it now.</summary>
        public static DataRow Row(decimal aSiteWorklistKey)
        {
            return RISDataStore.getInstance().getSiteWorklistBySiteWLKey(aSiteWorklistKey).Tables[0].Rows[0];
        }
    }
}
