using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Worklists
{
    /// <summary>
    /// Opens worklist tabs the way the user does (signed in, the shell shown, a nav-bar item
    /// launched) and waits for their threaded retrieve to show the rows.
    /// </summary>
    public static class WorklistTab
    {
        public static RISShellView Shell(string aUser = Session.Radiologist)
        {
            Session.LoginAs(aUser);
            RISShellView shell = RISShellView.getInstance();
            if (!shell.Visible)
            {
                shell.Show();
            }
            Pump(500);
            return shell;
        }

        /// <summary>Launches the nav-bar item and returns its worklist tab once the rows are shown.</summary>
        public static BaseWorkListForm Open(string aNavItem, string aUser = Session.Radiologist)
        {
            RISShellView shell = Shell(aUser);
            NavItemLauncher.Instance.Launch(aNavItem);
            BaseWorkListForm form = null;
            Until(() => (form = shell.ActiveMdiChild as BaseWorkListForm) != null && Loaded(form));
            return form;
        }

        public static bool Loaded(BaseWorkListForm aForm)
        {
            return aForm.WorkListControl.ultraGrid1.DataSource is DataSet;
        }

        /// <summary>The rows that the grid shows.</summary>
        public static DataRow[] Rows(BaseWorkListForm aForm)
        {
            DataSet ds = (DataSet)aForm.WorkListControl.ultraGrid1.DataSource;
            return ds.Tables["SITE_WORKLIST"].Rows.Cast<DataRow>().ToArray();
        }

        public static void Pump(int aMilliseconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < aMilliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public static void Until(Func<bool> aCondition, int aTimeoutMilliseconds = 20000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!aCondition())
            {
                Assert.True(sw.ElapsedMilliseconds < aTimeoutMilliseconds, "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Pump(300);
        }
    }
}
