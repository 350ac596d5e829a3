/*
 * Exercises four pieces of the shell's running state: the role drop-down that switches the user's
 * resource and section, the worklist auto refresh, the key hook, and the restart notification
 * timer. Each test opens the shell as the shell test user through ShellMenuTests.Shell and reaches
 * private members by reflection or the Member helper. Tests that change shared singletons or shell
 * state restore them in finally blocks, so later tests see the seeded state. This covers global
 * event subscriptions, configuration rows and timer intervals.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Velneto.Mainc;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Shell
{
    /// <summary>The shell's role drop-down resources, its worklist refresh timer and its key hook.</summary>
    public class ShellKeysTests
    {
        [Fact]
        public void A_resource_chosen_in_the_role_drop_down_becomes_the_users_resource_and_section()
        {
            RISShellView shell = ShellMenuTests.Shell();
            ToolStripDropDownButton roles = Member<ToolStripDropDownButton>(shell, "ToolbarRoleDropDown");
            // The drop-down items are filled only by the private ShowRoleItemsForUser, so it is
            // invoked by reflection before any item can be looked up.
            typeof(RISShellView).GetMethod("ShowRoleItemsForUser", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shell, null);
            // Each resource item carries its decimal key in Tag. Single fails the test if a key is
            // missing or appears twice.
            Func<decimal, ToolStripMenuItem> resource = key => roles.DropDownItems.OfType<ToolStripMenuItem>().Single(i => key.Equals(i.Tag));

            resource(1901m).PerformClick();
            Assert.Equal(1901m, UserContext.getInstance().resourceID_key);
            Assert.Contains("SHELL1IMG", shell.Text);
            Assert.Equal(1002m, SectionManager.Instance.SectionCode);

            // Switching back to resource 1001 must move the section code too, which shows the
            // section follows every pick and not only the first.
            resource(1001m).PerformClick();
            Assert.Equal(1m, SectionManager.Instance.SectionCode);
        }

        [Fact]
        public void A_worklist_in_front_is_refreshed_by_its_own_timer()
        {
            int automatic = 0;
            // Only events whose args are RefreshWorklistEventArgs are counted, so other publishers
            // of the same event name don't end the wait.
            EventHandler count = (s, e) => { if (e is RefreshWorklistEventArgs) automatic++; };
            ShellMenuTests.Shell();
            BaseWorkListForm form = WorklistTab.Open("Auto Refresh WL", ShellMenuTests.ShellUser);
            // Subscribing after the worklist is open means only refreshes fired from then on are
            // counted.
            GlobalEventHandler.getInstance().Subscribe("DoRefreshWorklist", count);
            try
            {
                // Its worklist specification asks for a refresh every second.
                Assert.True(Session.PumpUntil(() => automatic > 0, 5000));
            }
            finally
            {
                GlobalEventHandler.getInstance().UnSubscribe("DoRefreshWorklist", count);
                form.Close();
            }
        }

        [Fact]
        public void The_shell_hears_the_keyboard_from_its_start()
        {
            ShellMenuTests.Shell();
            // Its global keys (F5, the RIS shortcuts, Ctrl+F4) come through the program's key hook.
            Assert.True(InterceptKeys.IsHooked);
        }

        [Fact]
        public void A_restart_set_by_the_administrator_is_announced_once_its_grace_time_is_past()
        {
            RISShellView shell = ShellMenuTests.Shell();
            System.Data.DataTable settings = RISDataStore.getInstance().getLookupTable("Configuration").Tables["CONFIGURATION"];
            System.Data.DataRow[] added =
            {
                settings.Rows.Add(new object[0]), settings.Rows.Add(new object[0]), settings.Rows.Add(new object[0])
            };
            // Each row gets a CODE and a VALUE. The initiated time is a day ahead, but the grace
            // time is already a minute past, so the test expects the message on the timer's next
            // tick. Times use the sortable "s" format.
            string[,] values = { { "RestartInitiatedTime", DateTime.Now.AddDays(1).ToString("s") }, { "RestartGraceTime", DateTime.Now.AddMinutes(-1).ToString("s") }, { "EarlyMessageBeforeRestart", "Restart 1901 tonight" } };
            for (int i = 0; i < added.Length; i++)
            {
                added[i]["CODE"] = values[i, 0];
                added[i]["VALUE"] = values[i, 1];
            }
            // Reload makes GUIConfiguration read the added rows. It is called again in finally,
            // after the rows are removed, so the configuration returns to the seed.
            GUIConfiguration.getInstance().Reload();
            Timer restart = Member<Timer>(shell, "timerNotificationRestart");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                {
                    // A 100 ms interval lets a tick come well within the 5-second wait. The
                    // interval is set back to 120000 ms, two minutes, afterwards.
                    restart.Interval = 100;
                    Assert.True(Session.PumpUntil(() => dialogs.Seen.Any(d => d.Contains("Restart 1901 tonight")), 5000));
                }
            }
            finally
            {
                restart.Interval = 120000;
                foreach (System.Data.DataRow row in added)
                {
                    settings.Rows.Remove(row);
                }
                GUIConfiguration.getInstance().Reload();
            }
        }
    }
}
