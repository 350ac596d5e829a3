/*
 * Drives worklist row actions the way a user does: a study is created, its row is selected on a
 * tab, and an action is launched by name through the nav item launcher. Each test then checks the
 * stored study or the grid rows. Dialogs raised meanwhile are answered inside a Dialogs scope,
 * whose callback gets each dialog form and returns its answer. The tab strip, the row context menu
 * and its scroll arrow, and the mouse wheel are driven by calling their protected handlers through
 * reflection or by filtering raw window messages. RowMenu and PickTab are shared steps that
 * reproduce the right-click and the tab click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>The worklist's row actions, launched as the nav bar and the right-click menu launch them.</summary>
    public class RowActionTests
    {
        [Fact]
        public void Refresh_shows_a_study_ordered_after_the_tab_opened()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            // The study is created after the tab has loaded, so its row can only appear through
            // the refresh launched next.
            decimal sps = WorklistTab.NewStudy(201, "XR Hand 3001");

            NavItemLauncher.Instance.Launch("Refresh Worklist");
            // The cell value comes back boxed, so it is cast to decimal before it is compared with
            // the new SPS ID.
            WorklistTab.Until(() => WorklistTab.Rows(form).Any(r => (decimal)r["SPS_ID"] == sps));
        }

        [Fact]
        public void Auto_refresh_wl_drops_a_study_arrived_on_the_ordered_tab_once_its_tab_is_picked_again()
        {
            // The study exists before the Auto refresh tab opens, so that tab's first load already
            // lists it, as the next assert checks.
            decimal sps = WorklistTab.NewStudy(205, "XR Hip 3090");
            BaseWorkListForm auto = WorklistTab.Open("Auto Refresh WL", Session.Scheduler);
            // Equals(object, object) compares the boxed decimal by value, so no cast is needed.
            Assert.Contains(WorklistTab.Rows(auto), r => Equals(r["SPS_ID"], sps));
            BaseWorkListForm ordered = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(ordered, sps);
            // A Dialogs scope with no callback takes whatever dialog Arrive raises, so the test
            // never blocks on a modal window.
            using (new Dialogs())
            {
                NavItemLauncher.Instance.Launch("Arrive");
                WorklistTab.Pump(500);
            }

            // The user picks the Auto refresh tab on the tab strip and waits.
            PickTab(auto);
            // The row must leave only after the tab is picked again, because the arrived study no
            // longer belongs on that worklist.
            WorklistTab.Until(() => !WorklistTab.Rows(auto).Any(r => Equals(r["SPS_ID"], sps)));
        }

        [Fact]
        public void A_study_arrived_on_the_auto_refresh_tab_picked_again_leaves_it()
        {
            decimal sps = WorklistTab.NewStudy(206, "XR Hip 3092");
            BaseWorkListForm auto = WorklistTab.Open("Auto Refresh WL", Session.Scheduler);
            BaseWorkListForm ordered = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(ordered, sps);

            // The tab's first load, ended after the user switched tabs, selects its grid behind the Ordered tab.
            auto.WorkListControl.ultraGrid1.Focus();
            PickTab(auto);
            // The row is selected after the tab is picked, so Arrive runs on the Auto tab's
            // selection and not on the Ordered tab's.
            WorklistTab.Select(auto, sps);
            using (new Dialogs())
            {
                NavItemLauncher.Instance.Launch("Arrive");
                // The wait stays inside the Dialogs scope, because the refresh that removes the
                // row can raise dialogs of its own.
                WorklistTab.Until(() => !WorklistTab.Rows(auto).Any(r => Equals(r["SPS_ID"], sps)));
            }
        }

        /// <summary>The user's click on the form's tab in the tab strip.</summary>
        private static void PickTab(BaseWorkListForm aForm)
        {
            // Each tab-strip button carries its MdiTab in Tag, and the button whose tab owns aForm
            // is clicked. Single throws when no button or more than one matches, so a duplicated
            // or absent tab fails the test here.
            AllControls(WorklistTab.Shell(Session.Scheduler)).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                .Single(b => b.Tag is Infragistics.Win.UltraWinTabbedMdi.MdiTab && ((Infragistics.Win.UltraWinTabbedMdi.MdiTab)b.Tag).Form == aForm).PerformClick();
        }

        /// <summary>
        /// Arrive must move the study to status key 3 and show no dialog at all.
        /// </summary>
        [Fact]
        public void Change_status_moves_the_selected_study_to_the_actions_status()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(202, "XR Foot 3002");
            WorklistTab.Select(form, sps);

            using (Dialogs dialogs = new Dialogs())
            {
                NavItemLauncher.Instance.Launch("Arrive");
                WorklistTab.Pump(500);
                // Seen lists every dialog that was raised, so an empty list proves Arrive asked
                // nothing of the user.
                Assert.Empty(dialogs.Seen);
            }
            // The stored key is compared as the decimal 3m, so an int-typed expected value would
            // not match.
            Assert.Equal(3m, WorklistTab.Study(sps)["STATUS_KEY"]);
        }

        [Fact]
        public void Cancel_order_cancels_the_selected_study()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(203, "XR Knee 3003");
            WorklistTab.Select(form, sps);

            // Cancel Order raises a choice dialog, which WorklistTab.PickFirst answers. The study
            // must then hold status key 9.
            using (Dialogs dialogs = new Dialogs(WorklistTab.PickFirst))
            {
                NavItemLauncher.Instance.Launch("Cancel Order");
                WorklistTab.Pump(500);
            }
            Assert.Equal(9m, WorklistTab.Study(sps)["STATUS_KEY"]);
        }

        [Fact]
        public void The_row_menu_closes_before_its_item_shows_a_dialog()
        {
            // The study's row is selected first, so the row menu opens on a real row.
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(form, WorklistTab.NewStudy(204, "XR Elbow 3091"));
            ContextMenuStrip menu = RowMenu(form);
            // The short pump lets the freshly shown menu finish its layout before its items are
            // read.
            WorklistTab.Pump(200);
            ToolStripItem item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Set Technologist");
            // The menu's last item is a control host for the bottom scroll arrow, and its hosted
            // control receives the scroll clicks.
            Control down = ((ToolStripControlHost)menu.Items[menu.Items.Count - 1]).Control;
            // Each click on the arrow scrolls one page until Set Technologist becomes available.
            // The loop stops after 200 clicks, so a menu that never shows the item ends the loop
            // and fails in the wait that follows.
            for (int i = 0; i < 200 && !item.Available; i++)
            {
                // OnClick is protected on Control, so it is reached through reflection, which
                // calls it exactly as a real click does.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(down, new object[] { EventArgs.Empty });
            }
            // The scrolled menu lays its items out before the click is aimed at one.
            WorklistTab.Until(() => item.Available && menu.GetItemAt(item.Bounds.X + 5, item.Bounds.Y + 5) == item);
            List<bool> menuShown = new List<bool>();
            // The callback records whether the menu was still visible at the moment the dialog
            // appeared, and cancels the dialog.
            using (new Dialogs(f => { menuShown.Add(menu.Visible); return DialogResult.Cancel; }))
            {
                // The user's click on the item: the mouse moves onto it, is pressed and let go.
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, item.Bounds.X + 5, item.Bounds.Y + 5, 0);
                // The order move, press, release matches a real click; without the move the menu
                // has no hovered item for the release to run.
                foreach (string handler in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                {
                    typeof(ToolStrip).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { click });
                }
                // The wait sits inside the scope so the dialog is answered before the scope
                // closes.
                WorklistTab.Until(() => menuShown.Count > 0);
            }
            // Exactly one dialog must have shown, and the menu must already have been hidden when
            // it appeared.
            Assert.Equal(new[] { false }, menuShown);
            Assert.False(menu.Visible);
        }

        [Fact]
        public void A_click_on_the_row_menus_bottom_arrow_only_scrolls()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(form, WorklistTab.NewStudy(204, "XR Elbow 3093"));
            ContextMenuStrip menu = RowMenu(form);
            ToolStripControlHost down = (ToolStripControlHost)menu.Items[menu.Items.Count - 1];
            // The arrow's screen Y position before any scroll is the one it must keep after every
            // page.
            int top = menu.PointToScreen(down.Bounds.Location).Y;
            // The user's click on the arrow, then the mouse resting on it: each page comes in while the arrow stays under the pointer.
            for (int i = 0; i < 200 && down.Control.Enabled; i++)
            {
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(down.Control, new object[] { EventArgs.Empty });
                WorklistTab.Pump(20);
                // The arrow must not move: a click that also changed the menu's size or position
                // would move it off the pointer.
                Assert.Equal(top, menu.PointToScreen(down.Bounds.Location).Y);
            }
            // A disabled arrow shows that the clicks reached the end of the menu rather than
            // hitting the cap.
            Assert.False(down.Control.Enabled);
            // The menu is closed so that it is not still open on screen when the next test starts.
            menu.Close();
        }

        [Fact]
        public void The_wheel_over_the_open_row_menu_scrolls_it()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(form, WorklistTab.NewStudy(204, "XR Elbow 3094"));
            ContextMenuStrip menu = RowMenu(form);
            // The first available menu entry stands for the menu's scroll position, since
            // scrolling hides the entries above.
            Func<ToolStripItem> first = () => menu.Items.Cast<ToolStripItem>().First(i => i.Available && i is ToolStripMenuItem);
            ToolStripItem top = first();

            // The wheel turned down over the menu goes, as every wheel message, to the focused control: the worklist.
            Control grid = form.WorkListControl.ultraGrid1;
            // The cursor sits in the middle of the menu, because the wheel is meant to scroll
            // whatever lies under the pointer.
            Cursor.Position = new System.Drawing.Point(menu.Left + menu.Width / 2, menu.Top + menu.Height / 2);
            // 0x20A is the Windows mouse-wheel message. Its wParam carries the delta in the high
            // word, so -120 << 16 is one notch turned down, and the message is addressed to the
            // grid's handle.
            Message wheel = Message.Create(grid.Handle, 0x20A, (IntPtr)(-120 << 16), IntPtr.Zero);
            // Application.FilterMessage returns true only when a registered message filter took
            // the message, so this asserts that some filter intercepted the wheel before the grid
            // got it.
            Assert.True(Application.FilterMessage(ref wheel));
            // A different first entry proves that the menu, and not the grid, scrolled.
            Assert.NotSame(top, first());
            menu.Close();
        }

        [Fact]
        public void A_click_after_the_wheel_runs_the_row_menus_entry_then_under_the_pointer()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(form, WorklistTab.NewStudy(204, "XR Elbow 3095"));
            ContextMenuStrip menu = RowMenu(form);
            ToolStripItem item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Set Technologist");
            // Sends one wheel message of the given delta to the grid (for example -120 is one
            // notch down) through the message filters, then pumps so the menu can relayout.
            Action<int> turn = notch =>
            {
                Message wheel = Message.Create(form.WorkListControl.ultraGrid1.Handle, 0x20A, (IntPtr)(notch << 16), IntPtr.Zero);
                Application.FilterMessage(ref wheel);
                WorklistTab.Pump(200);
            };
            Cursor.Position = new System.Drawing.Point(menu.Left + menu.Width / 2, menu.Top + menu.Height / 2);
            // The wheel turns down until Set Technologist is available, and stops after 100
            // notches at most.
            for (int i = 0; i < 100 && !item.Available; i++)
            {
                turn(-120);
            }
            // The point lies 5 pixels inside the entry, in the menu's own coordinates, which
            // GetItemAt and the mouse handlers also use.
            System.Drawing.Point at = new System.Drawing.Point(item.Bounds.X + 5, item.Bounds.Y + 5);

            // The user turns the wheel back a notch, rests the pointer on the entry shown there, and turns the wheel
            // forward again: the wanted entry comes under the pointer, and is clicked without a mouse move.
            turn(120);
            // The pointer moves onto that spot while another entry sits under it, and the pump
            // lets the menu see the move.
            Cursor.Position = menu.PointToScreen(at);
            WorklistTab.Pump(200);
            // One notch down brings Set Technologist back under the resting pointer without any
            // mouse move.
            turn(-120);
            Assert.Same(item, menu.GetItemAt(at));
            using (Dialogs answers = new Dialogs(DialogResult.Cancel))
            {
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0);
                // Only press and release are sent, with no move, so the menu must use the entry
                // now under the pointer rather than the one hovered last.
                foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    typeof(ToolStrip).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { click });
                }
                WorklistTab.Pump(1000);
                // Exactly one dialog appeared, and its text starts with the Set technologist
                // title, which proves the entry under the pointer ran.
                Assert.StartsWith("Set technologist", Assert.Single(answers.Seen));
            }
        }

        /// <summary>The user's right-click on the selected row: the press tells the grid that a row was hit (not a header or filter cell), then its menu opens.</summary>
        private static ContextMenuStrip RowMenu(BaseWorkListForm aForm)
        {
            // The grid hosts a DataGridView, and the first one found inside it is the view that
            // takes mouse input.
            DataGridView view = AllControls(aForm.WorkListControl.ultraGrid1).OfType<DataGridView>().First();
            // The right-click goes to the current cell, so the press lands on the selected row.
            RowSelectionTests.Click(view, view.CurrentCell.ColumnIndex, view.CurrentCell.RowIndex, MouseButtons.Right);
            ContextMenuStrip menu = aForm.WorkListControl.ultraGrid1.ContextMenuStrip;
            // The menu opens 20 by 40 pixels into the grid, in grid coordinates.
            menu.Show(aForm.WorkListControl.ultraGrid1, new System.Drawing.Point(20, 40));
            // The user aims at the menu once it stands on the screen.
            System.Drawing.Rectangle screen = Screen.FromControl(menu).WorkingArea;
            // The wait ends once the menu either fits above the bottom of the working area or has
            // been pinned to its top edge, which is how a menu too tall for the screen is shown.
            WorklistTab.Until(() => menu.Bottom <= screen.Bottom || menu.Top == screen.Top);
            return menu;
        }

        [Fact]
        public void An_action_with_no_row_selected_says_so()
        {
            WorklistTab.Shell(Session.Scheduler);
            // The empty worklist is opened by its numeric nav key rather than by name.
            NavItemLauncher.Instance.Launch(3017m);
            // The controller is recognised by its type name alone, so the test holds no reference
            // to that type.
            WorklistTab.Until(() => WorklistTab.Shell(Session.Scheduler).ActiveMdiChild is BaseWorkListForm f
                && f.WorkListControl.Controller.GetType().Name == "WorklistViewControllerForEmptyWorklist");
            List<string> messages = new List<string>();
            // Each dialog's message text is recorded, and the dialog is answered OK so the action
            // returns.
            using (new Dialogs(f => { messages.Add(MessageText(f)); return DialogResult.OK; }))
            {
                NavItemLauncher.Instance.Launch("Cancel Order");
                WorklistTab.Pump(500);
            }
            // Exactly one message must appear, with exactly this wording.
            Assert.Equal(new[] { "Please select a valid row" }, messages);
        }
    }
}
