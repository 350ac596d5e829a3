/*
 * Exercises the shell's navigation pane, a worklist row's context menu and several navigation
 * items by driving real controls and pumping messages. Links are found by walking the pane's
 * control tree, and the scroll bar is moved by setting its value. Raw window messages or
 * non-public handlers reached by reflection stand in for input that has no public path. Global
 * event subscriptions and window-manager activations are undone in finally blocks, because the
 * shell and the event hub are singletons that every test shares. Rows are seeded studies addressed
 * by their scheduled step id, and the worklist test helpers open and select them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Shell
{
    /// <summary>The navigation pane, a worklist row's right-click menu and the shell's navigation items.</summary>
    public class NavigationTests
    {
        [Fact]
        public void The_navigation_pane_scrolls_to_its_last_item_and_keeps_its_groups_apart()
        {
            RISShellView shell = ShellMenuTests.Shell();
            // A fixed window size makes the pane's height, and so how far it can scroll, the same
            // on every run.
            shell.Size = new Size(1600, 1000);
            Control bar = shell.NavigationExplorerBar;
            // More than 40 links means the pane has filled its groups.
            Assert.True(Session.PumpUntil(() => AllControls(bar).OfType<LinkLabel>().Count() > 40));
            // A predicate that never holds turns PumpUntil into a plain wait of the given
            // milliseconds, so the layout can settle before the scroll bar is read.
            Session.PumpUntil(() => false, 500);
            VScrollBar thumb = bar.Controls.OfType<VScrollBar>().Single();
            Assert.True(thumb.Visible, "the pane has nothing to scroll");

            // The thumb dragged to the end.
            thumb.Value = thumb.Maximum - thumb.LargeChange + 1;
            // The value set above is the furthest a drag can reach, Maximum minus LargeChange plus
            // one; with Maximum 1000 and LargeChange 200 that is 801. The wait lets the pane move
            // its groups to match.
            Session.PumpUntil(() => false, 300);
            // Each link's bounds are mapped through screen coordinates into the pane's client
            // space, so links nested inside group panels can be compared with the pane and its
            // headers in one frame.
            List<Rectangle> links = AllControls(bar).OfType<LinkLabel>().Select(l => bar.RectangleToClient(l.RectangleToScreen(l.ClientRectangle))).OrderBy(l => l.Top).ToList();
            Assert.True(bar.ClientRectangle.Contains(links.Last()), "the last item is out of reach");
            // Group headers are the pane's direct Button children. No link may overlap a header,
            // and at least one link must sit below each one, so groups cannot fold onto each
            // other.
            foreach (Button header in bar.Controls.OfType<Button>())
            {
                Assert.DoesNotContain(links, l => l.IntersectsWith(header.Bounds));
                Assert.Contains(links, l => l.Top >= header.Bottom);
            }
        }

        [Fact]
        public void After_a_thumb_drag_a_press_keeps_the_item_under_the_pointer_and_the_wheel_scrolls_the_pane()
        {
            RISShellView shell = Session.OpenShell(Session.Administrator);
            Control bar = shell.NavigationExplorerBar;
            Assert.True(Session.PumpUntil(() => AllControls(bar).OfType<LinkLabel>().Count() > 40));
            VScrollBar thumb = bar.Controls.OfType<VScrollBar>().Single();
            // A third of the way down leaves room for the wheel to scroll the pane further toward
            // its end.
            thumb.Value = thumb.Maximum / 3;
            Session.PumpUntil(() => false, 300);
            // The point is fixed in screen coordinates, 30 pixels in from the left and halfway
            // down the pane, where a link is expected.
            Point at = bar.PointToScreen(new Point(30, bar.ClientSize.Height / 2));
            // The link is looked up again on each call, so it reports whichever link sits under
            // that point after any scroll.
            Func<LinkLabel> under = () => AllControls(bar).OfType<LinkLabel>().SingleOrDefault(l => l.RectangleToScreen(l.ClientRectangle).Contains(at));
            LinkLabel aimed = under();
            // A press gives the link the focus.
            aimed.Focus();
            Session.PumpUntil(() => false, 300);
            // The same link is still under the point after focusing, so giving it the focus did
            // not scroll the pane.
            Assert.Same(aimed, under());

            // The wheel turned over the pane goes, as every wheel message, to the focused control: the worklist.
            Control grid = ((BaseWorkListForm)shell.ActiveMdiChild).WorkListControl.ultraGrid1;
            grid.Focus();
            // The message is addressed to the grid, so only the pointer's position ties the wheel
            // to the pane.
            Cursor.Position = at;
            int top = thumb.Value;
            // The high word of the wheel parameter is the wheel delta; -120 is one notch turned
            // toward the user. That scrolls down, so the thumb value must grow.
            Message wheel = Message.Create(grid.Handle, 0x20A, (IntPtr)(-120 << 16), IntPtr.Zero);
            // A message filter returns true when it has handled a message itself; here that means
            // the wheel was taken for the pane before it reached the grid.
            Assert.True(Application.FilterMessage(ref wheel));
            Assert.True(thumb.Value > top, "the wheel did not scroll the pane");
        }

        [Fact]
        public void Focus_navigation_gives_the_pane_the_arrow_keys_and_enter_runs_the_focused_item()
        {
            RISShellView shell = Session.OpenShell(Session.Administrator);
            // Waits until a worklist screen is open in the shell before the keys are sent.
            WorklistTab.Until(() => shell.ActiveMdiChild is BaseWorkListForm);
            Control bar = shell.NavigationExplorerBar;
            Func<LinkLabel> focused = () => AllControls(bar).OfType<LinkLabel>().SingleOrDefault(l => l.Focused);
            // Sends a key-down to whichever link holds the focus at that moment. It returns
            // whether that link's preprocessing took the key; the assert below fails on any key
            // that passes through.
            Func<Keys, bool> press = key =>
            {
                Message down = Message.Create(focused().Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
                return focused().PreProcessMessage(ref down);
            };
            // Counts refresh requests raised on the global hub. The handler is removed in finally
            // so that later refreshes do not reach this counter.
            int refreshed = 0;
            EventHandler count = (s, e) => refreshed++;
            GlobalEventHandler.getInstance().Subscribe("DoRefreshWorklist", count);
            WindowManager.Activate(shell);
            try
            {
                // Launched by its item name, Focus Navigation should put the focus on one of the
                // pane's links.
                NavItemLauncher.Instance.Launch("Focus Navigation");
                Assert.True(Session.PumpUntil(() => focused() != null, 3000), "no item of the pane has the focus");
                LinkLabel target = AllControls(bar).OfType<LinkLabel>().Single(l => l.Text == "Refresh Key");
                // Each press heads toward the target by comparing positions in the pane's frame: a
                // group's top plus the link's top inside it. The cap of 300 presses ends a walk
                // that never arrives, which then fails the Same check.
                for (int i = 0; i < 300 && focused() != target; i++)
                {
                    Assert.True(press(focused().Parent.Top + focused().Top < target.Parent.Top + target.Top ? Keys.Down : Keys.Up));
                }
                Assert.Same(target, focused());
                Assert.True(press(Keys.Enter));
                // Exactly one refresh shows that Enter ran the Refresh Key item once.
                Assert.Equal(1, refreshed);
            }
            finally
            {
                WindowManager.Activate(null);
                GlobalEventHandler.getInstance().UnSubscribe("DoRefreshWorklist", count);
            }
        }

        [Fact]
        public void A_rows_menu_offers_the_actions_its_status_allows_and_scrolls_to_its_last_entry()
        {
            // The administrator's menu lists every navigation item: taller than the screen.
            Session.OpenShell(Session.Administrator).CurrentContext = null;
            // The patient of the dictated study 604 gets an ordered one; the patient's worklist shows both.
            decimal patient = Convert.ToDecimal(WorklistTab.Study(604)["PATIENT_PERSON_KEY"]);
            // A new ordered study for the same patient gives the worklist rows in two statuses to
            // compare.
            decimal ordered = WorklistTab.NewStudy(patient, "Ordered for the menu");
            // The action string opens the Patient WL filtered on that patient's key; the form is
            // then looked up by name for the administrator.
            ShellActionFactory.getAction("Action=OpenWorkList;WorklistName=Patient WL;NavBar=Navigation;FilterColumnName=PATIENT_PERSON_KEY;FilterColumnValue=" + patient).DoAction();
            BaseWorkListForm worklist = WorklistTab.Open(null, Session.Administrator, "Patient WL");
            ContextMenuStrip menu = worklist.WorkListControl.ultraGrid1.ContextMenuStrip;
            // Selects the row of the given step, shows the grid's menu at a fixed point and
            // returns the entries' texts after a short pump. Each call therefore reflects the
            // selected row's status.
            Func<decimal, List<string>> entries = sps =>
            {
                WorklistTab.Select(worklist, sps);
                menu.Show(worklist.WorkListControl.ultraGrid1, new Point(10, 10));
                WorklistTab.Pump(200);
                return menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
            };
            // Arrive is tied to the ordered and scheduled statuses (StatusRule); 604 is dictated.
            Assert.Contains("Arrive", entries(ordered));
            // The menu is closed before it is shown again for the next row.
            menu.Close();
            Assert.DoesNotContain("Arrive", entries(604));

            // With more entries than fit, the menu ends with a down-arrow entry. The entry before
            // it, the real last one, starts out hidden.
            ToolStripItem down = menu.Items[menu.Items.Count - 1];
            Assert.Equal("\u25BC", down.Text);
            // Only available entries count, and their heights together must fit the working area
            // of the menu's screen.
            Assert.True(menu.Items.Cast<ToolStripItem>().Where(i => i.Available).Sum(i => i.Height) <= Screen.FromControl(menu).WorkingArea.Height);
            ToolStripItem last = menu.Items[menu.Items.Count - 2];
            Assert.False(last.Available);
            // Control.OnClick is protected, so it is invoked by reflection on the arrow's hosted
            // control. The 200-click cap stops the loop if the arrow never disables.
            MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 200 && down.Enabled; i++)
            {
                click.Invoke(((ToolStripControlHost)down).Control, new object[] { EventArgs.Empty });
            }
            Assert.True(menu.Visible, "a click on the arrow closed the menu");
            // After scrolling to the end, the last entry shows and the entry at index 1 has
            // scrolled out of view.
            Assert.True(last.Available);
            Assert.False(menu.Items[1].Available);

            // A key pressed while the menu's entries are known (none of them has a shortcut) goes to the focused control.
            WindowManager.Activate(RISShellView.getInstance());
            try
            {
                Assert.True(Session.PumpUntil(() => Form.ActiveForm == RISShellView.getInstance(), 3000));
                // RaiseKey is a non-public static of the key hook. A is a key that no menu entry
                // uses as a shortcut, and the call must complete without throwing.
                typeof(InterceptKeys).GetMethod("RaiseKey", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { false, Keys.A });
            }
            finally
            {
                // Deactivates the shell, then closes the menu and the worklist even if the key
                // call failed.
                WindowManager.Activate(null);
                menu.Close();
                worklist.Close();
            }
        }

        [Fact]
        public void Scheduled_wl_by_date_opens_the_picked_days_studies_and_next_day_moves_it_a_day_on()
        {
            RISShellView shell = Session.OpenShell(Session.Administrator);
            // The day of seeded study 602 is picked, so the opened worklist must include that
            // study.
            DateTime day = Convert.ToDateTime(WorklistTab.Study(602)["START_DATETIME"]).Date;
            NavItemLauncher.Instance.Launch("Scheduled WL by Date");
            // The navigation item opens a calendar form, and it must be the only one open.
            DateWorklistControlForm calendar = Application.OpenForms.OfType<DateWorklistControlForm>().Single();
            MonthCalendar month = calendar.Controls.OfType<MonthCalendar>().Single();
            using (Graphics g = month.CreateGraphics())
            {
                // Mono draws a day only where a line of the calendar's font fits the font's height.
                Assert.True(g.MeasureString("30", month.Font, 100, StringFormat.GenericTypographic).Height <= month.Font.Height);
            }
            // OnDateSelected is protected, so reflection raises the selection as a one-day range,
            // as a click on that day would.
            typeof(MonthCalendar).GetMethod("OnDateSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(month, new object[] { new DateRangeEventArgs(day, day) });

            BaseWorkListForm worklist = null;
            // The assignment inside the predicate keeps the last screen seen. The wait ends once
            // it is the Scheduled WL and its rows have loaded.
            WorklistTab.Until(() => (worklist = shell.ActiveMdiChild as BaseWorkListForm) != null && worklist.WorkListControl.Controller.ToString() == "Scheduled WL" && WorklistTab.Loaded(worklist));
            Assert.Contains(WorklistTab.Rows(worklist), r => Convert.ToDecimal(r["SPS_ID"]) == 602m);
            // Every row must fall on the picked day, not only study 602.
            Assert.All(WorklistTab.Rows(worklist), r => Assert.Equal(day, Convert.ToDateTime(r["START_DATETIME"]).Date));

            NavItemLauncher.Instance.Launch("Next Day Scheduled WL");
            // Next Day is checked through the controller's filter value, which must move from the
            // picked day to the day after.
            WorklistTab.Until(() => Equals(((WorklistViewControllerForSiteWorklist)((BaseWorkListForm)shell.ActiveMdiChild).WorkListControl.Controller).FilterColumnValue, day.AddDays(1)));
            shell.ActiveMdiChild.Close();
        }

        [Fact]
        public void The_refresh_key_and_f5_refresh_the_worklist_and_f5_is_not_taken_as_scanner_input()
        {
            RISShellView shell = Session.OpenShell(Session.Administrator);
            WorklistTab.Until(() => shell.ActiveMdiChild is BaseWorkListForm);
            int refreshed = 0;
            // Refreshes raised with RefreshWorklistEventArgs are left out, so only the other kind,
            // raised by the key item and F5, is counted.
            EventHandler count = (s, e) => { if (!(e is RefreshWorklistEventArgs)) refreshed++; };
            GlobalEventHandler.getInstance().Subscribe("DoRefreshWorklist", count);
            WindowManager.Activate(shell);
            try
            {
                // Waits until the activation has taken effect before the item and the keys are
                // run.
                Assert.True(Session.PumpUntil(() => Form.ActiveForm == shell, 3000));
                NavItemLauncher.Instance.Launch("Refresh Key");
                Assert.Equal(1, refreshed);

                // F5 pressed and released, as the program's key hook gets it from the window's messages.
                IMessageFilter hook = (IMessageFilter)typeof(InterceptKeys).GetField("mFilter", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                // The filter is read from the key hook's non-public static field and given
                // key-down then key-up for F5, both addressed to the shell's window.
                foreach (int message in new[] { 0x100, 0x101 })
                {
                    Message key = Message.Create(shell.Handle, message, (IntPtr)(int)Keys.F5, IntPtr.Zero);
                    hook.PreFilterMessage(ref key);
                }
                // One refresh from the Refresh Key item and one from F5 make two. Three would mean
                // both the press and the release refreshed.
                Assert.Equal(2, refreshed);
                // The shell's input timer, read by field name, must stay off, showing the release
                // was not taken as the start of scanner input.
                Assert.False(Member<Timer>(shell, "mInputTimer").Enabled, "the release of F5 started a barcode scan");
            }
            finally
            {
                WindowManager.Activate(null);
                GlobalEventHandler.getInstance().UnSubscribe("DoRefreshWorklist", count);
            }
        }

        [Fact]
        public void The_dynamic_screen_shows_the_selected_studys_patient_in_its_named_layout()
        {
            RISShellView shell = Session.OpenShell(Session.Administrator);
            BaseWorkListForm worklist = WorklistTab.Open("All Studies", Session.Administrator);
            // Study 603 is selected on All Studies, so the dynamic screen opens on its patient.
            WorklistTab.Select(worklist, 603);
            using (new Dialogs())
            {
                NavItemLauncher.Instance.Launch("Dynamic Screen");
                // The wait needs both a ContextAwareDynamic screen and a control showing the
                // seeded patient's surname.
                WorklistTab.Until(() => shell.ActiveMdiChild is ContextAwareDynamic && AllControls(shell.ActiveMdiChild).Any(c => c.Text == "Cruz"));
                // Its Next opens the worklist's next row, as on the other study screens.
                WebServiceActionButton next = AllControls(shell.ActiveMdiChild).OfType<WebServiceActionButton>().Single(b => b.Name == "btnNext");
                // DoClick is called directly with the button as sender, as a click would raise it.
                next.DoClick(next, EventArgs.Empty);
                // Waits until the screen's study moves off 603, then checks that it is the row the
                // worklist now has current.
                WorklistTab.Until(() => shell.ActiveMdiChild is ContextAwareDynamic && ((ContextAwareDynamic)shell.ActiveMdiChild).CurrentContext.SPSID != 603m);
                Assert.Equal(worklist.WorkListControl.CurrentContext.SPSID, ((ContextAwareDynamic)shell.ActiveMdiChild).CurrentContext.SPSID);
            }
            shell.ActiveMdiChild.Close();
            worklist.Close();
        }
    }
}
