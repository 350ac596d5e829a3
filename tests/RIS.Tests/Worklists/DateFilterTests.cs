/*
 * Drives the worklist's filter row and filter menu the way a user would, and checks which rows
 * each filter leaves. Typing goes through the DataGridView inside the UltraGrid: its row 0 cell
 * enters editing, is given text, and receives Enter through Key. FilterMenu right-clicks the same
 * row's cell and clicks an item of the form's filter context menu. Both reach protected
 * DataGridView methods through Invoke. Every test that narrows the rows clears its filter at the
 * end, so a later test opening the same worklist starts from all its rows. Relative date
 * conditions are also checked directly with MeetsCriteria on single rows.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>The worklist's filters: a name typed into the filter row, and relative dates such as {Today-1d} against the rows' start times.</summary>
    public class DateFilterTests
    {
        [Fact]
        public void A_name_typed_into_the_filter_row_keeps_its_rows_until_the_filter_menu_clears_it()
        {
            // The count before filtering is the number that Clear All Filters must bring back at
            // the end.
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            int all = WorklistTab.Rows(form).Length;
            // The rows are reached through the first DataGridView among the grid's child controls.
            // Column indexes are looked up by name, so the test does not depend on column order.
            DataGridView view = AllControls(form.WorkListControl.ultraGrid1).OfType<DataGridView>().First();
            int lastName = view.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "LAST_NAME").Index;

            // The filter row is the view's first row: its cell taken into editing, the typed name, Enter.
            view.CurrentCell = view.Rows[0].Cells[lastName];
            // BeginEdit returns false when the cell cannot enter edit mode, and EditingControl on
            // the next line would then be null.
            Assert.True(view.BeginEdit(true));
            view.EditingControl.Text = "ke";
            // Enter commits the typed text. The lower-case "ke" must keep names beginning with
            // "Ke", so the match ignores case and compares from the start of the name.
            Key(view, Keys.Enter);
            // The rows are read again until fewer than all remain, since the filter need not apply
            // within the Enter call itself.
            WorklistTab.Until(() => WorklistTab.Rows(form).Length < all);
            Assert.All(WorklistTab.Rows(form), r => Assert.StartsWith("Ke", (string)r["LAST_NAME"]));
            // The UltraGrid's own filter row holds the typed text, which shows that the
            // DataGridView edit reached the grid's filter state.
            Assert.Equal("ke", form.WorkListControl.ultraGrid1.Rows.FilterRow.Cells["LAST_NAME"].Text);

            // Clearing through the menu, not by emptying the cell, is the step under test: all
            // rows must come back.
            FilterMenu(form, view, lastName, "Clear All Filters");
            WorklistTab.Until(() => WorklistTab.Rows(form).Length == all);
        }

        [Fact]
        public void A_name_typed_into_the_filter_row_on_a_later_page_of_a_paged_worklist_lists_its_rows_from_the_first_page()
        {
            // Page 3 is reached one click at a time, waiting on the caption after each click, so
            // the filter is typed while page 3 is the page shown.
            BaseWorkListForm form = WorklistTab.Open("MR WL", Session.Radiologist);
            // Single throws if no toolbar item is named tsbNextPage or if two are.
            ToolStripItem next = AllControls(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(b => b.Name == "tsbNextPage");
            next.PerformClick();
            WorklistTab.Until(() => form.Text.Contains("Page: 2"));
            next.PerformClick();
            WorklistTab.Until(() => form.Text.Contains("Page: 3"));
            DataGridView view = AllControls(form.WorkListControl.ultraGrid1).OfType<DataGridView>().First();
            int lastName = view.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "LAST_NAME").Index;
            view.CurrentCell = view.Rows[0].Cells[lastName];
            Assert.True(view.BeginEdit(true));
            view.EditingControl.Text = "pr";
            Key(view, Keys.Enter);

            // Two rows a page: the Prytz studies fill the first pages of the filtered list, none its third.
            WorklistTab.Until(() => WorklistTab.Rows(form).Length > 0 && WorklistTab.Rows(form).All(r => ((string)r["LAST_NAME"]).StartsWith("Pr")));
            // After the filter, the list starts again at page 1; staying on page 3 would show none
            // of the matching rows.
            Assert.Contains("Page: 1", form.Text);
            FilterMenu(form, view, lastName, "Clear All Filters");
            // After clearing, the check is that some non-matching name is back rather than a full
            // count, because the paged view shows only one page of rows.
            WorklistTab.Until(() => WorklistTab.Rows(form).Any(r => !((string)r["LAST_NAME"]).StartsWith("Pr")));
        }

        [Fact]
        public void Remove_custom_filter_lists_again_the_rows_the_date_filter_left_out()
        {
            BaseWorkListForm form = WorklistTab.Open("Scheduled WL", Session.Scheduler);
            int all = WorklistTab.Rows(form).Length;
            DataGridView view = AllControls(form.WorkListControl.ultraGrid1).OfType<DataGridView>().First();
            int start = view.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "START_DATETIME").Index;
            // The handler ticks the dialog's first check box, sets its first date picker and
            // presses OK. It returns the dialog's own result, so the menu command sees what the OK
            // button set.
            using (new Dialogs(f =>
            {
                AllControls(f).OfType<CheckBox>().First().Checked = true;
                AllControls(f).OfType<DateTimePicker>().First().Value = new DateTime(2026, 12, 20);
                AllControls(f).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return f.DialogResult;
            }))
            {
                // The menu click opens the dialog while the handler is in scope, and the smaller
                // row count shows that the single date condition took effect.
                FilterMenu(form, view, start, "Edit Custom Filter");
                WorklistTab.Until(() => WorklistTab.Rows(form).Length < all);
            }
            // Remove Custom Filter must drop the date condition entirely, so the count from before
            // the filter comes back.
            FilterMenu(form, view, start, "Remove Custom Filter");
            WorklistTab.Until(() => WorklistTab.Rows(form).Length == all);
        }

        [Fact]
        public void A_date_range_that_leaves_no_rows_after_a_name_filter_lists_none_without_an_error()
        {
            BaseWorkListForm form = WorklistTab.Open("Scheduled WL", Session.Scheduler);
            int all = WorklistTab.Rows(form).Length;
            DataGridView view = AllControls(form.WorkListControl.ultraGrid1).OfType<DataGridView>().First();
            int lastName = view.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "LAST_NAME").Index;
            int start = view.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "START_DATETIME").Index;
            view.CurrentCell = view.Rows[0].Cells[lastName];
            Assert.True(view.BeginEdit(true));
            view.EditingControl.Text = "sh";
            Key(view, Keys.Enter);
            // The name filter is applied first, so the date filter works on a list that is already
            // narrowed.
            WorklistTab.Until(() => WorklistTab.Rows(form).Length < all);
            // From 12/20/2026 To 12/10/2026: the first date condition leaves one row, the second none.
            Dialogs dialogs = new Dialogs(f =>
            {
                // Only the dialog with two date pickers, the range dialog, is filled. Any other
                // form is answered OK untouched, and Seen later shows that no such form came up.
                DateTimePicker[] days = AllControls(f).OfType<DateTimePicker>().ToArray();
                if (days.Length != 2)
                {
                    return DialogResult.OK;
                }
                // Every check box is ticked so both date conditions are active. An end day earlier
                // than the start day leaves no row that can meet both conditions.
                AllControls(f).OfType<CheckBox>().ToList().ForEach(c => c.Checked = true);
                days[0].Value = new DateTime(2026, 12, 20);
                days[1].Value = new DateTime(2026, 12, 10);
                AllControls(f).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return f.DialogResult;
            });
            using (dialogs)
            {
                FilterMenu(form, view, start, "Edit Custom Filter");
                // An empty list is the expected result, and it must be reached without an
                // exception.
                WorklistTab.Until(() => WorklistTab.Rows(form).Length == 0);
            }
            // Only the range dialog came up; no further message box followed the empty result.
            Assert.Single(dialogs.Seen);
            FilterMenu(form, view, start, "Clear All Filters");
            WorklistTab.Until(() => WorklistTab.Rows(form).Length == all);
        }

        /// <summary>The user's right-click on the column's filter cell and click on the menu's item.</summary>
        private static void FilterMenu(BaseWorkListForm aForm, DataGridView aView, int aColumn, string aItem)
        {
            // ScrolledTo brings the filter cell in row 0 into view and returns its bounds. The
            // click point lies 5 pixels inside the cell's top-left corner, so it falls in the cell
            // rather than on its border.
            Rectangle cell = WorklistTab.ScrolledTo(aView, aColumn, 0);
            MouseEventArgs right = new MouseEventArgs(MouseButtons.Right, 1, cell.X + 5, cell.Y + 5, 0);
            // Both mouse down and mouse up are raised, as a real right-click sends both.
            // OnMouseDown and OnMouseUp are protected, hence Invoke.
            Invoke(aView, "OnMouseDown", right);
            Invoke(aView, "OnMouseUp", right);
            // The menu is the control's private field, read by name, and the test waits until it
            // is visible before clicking an item.
            ContextMenuStrip menu = Member<ContextMenuStrip>(aForm.WorkListControl, "contextMenuFilterRow");
            WorklistTab.Until(() => menu.Visible);
            // Available leaves out items hidden for this column, so Single finds the one visible
            // item with that text and throws if none or several match.
            menu.Items.Cast<ToolStripItem>().Single(i => i.Available && i.Text == aItem).PerformClick();
            // Closing the menu leaves none open for the next FilterMenu call.
            menu.Close();
        }

        private static void Key(DataGridView aView, Keys aKey)
        {
            // ProcessDataGridViewKey handles the key as the view would on a key press. The pump
            // after it lets the messages queued by the key be processed before the caller reads
            // rows.
            Invoke(aView, "ProcessDataGridViewKey", new KeyEventArgs(aKey));
            WorklistTab.Pump(300);
        }

        private static void Invoke(DataGridView aView, string aMethod, EventArgs aArgs)
        {
            // The method is looked up by the runtime type of the arguments, so MouseEventArgs or
            // KeyEventArgs selects the overload taking that type. If none matches, GetMethod
            // returns null and the Invoke call throws NullReferenceException.
            typeof(DataGridView).GetMethod(aMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { aArgs.GetType() }, null).Invoke(aView, new object[] { aArgs });
        }

        [Fact]
        public void A_relative_date_filter_matches_the_rows_of_that_day()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            // Both studies start at 10:00, one yesterday and one today, so each falls clearly
            // inside its own calendar day whatever time the test runs.
            decimal yesterday = WorklistTab.NewStudy(205, "XR Hip 3007", DateTime.Today.AddDays(-1).AddHours(10));
            decimal today = WorklistTab.NewStudy(205, "XR Hip 3008", DateTime.Today.AddHours(10));
            WorklistTab.Select(form, yesterday);
            UltraGridColumn start = form.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns["START_DATETIME"];

            // Equals with {Today-1d} compares by day: the row at 10:00 yesterday matches even
            // though it is not at midnight, and the row at 10:00 today does not.
            DateTimeCalendarFilterCondition onYesterday = new DateTimeCalendarFilterCondition(start, FilterComparisionOperator.Equals, "{Today-1d}");
            Assert.True(onYesterday.MeetsCriteria(Row(form, yesterday)));
            Assert.False(onYesterday.MeetsCriteria(Row(form, today)));
            // GreaterThanOrEqualTo {Today} keeps today's row and leaves out yesterday's.
            DateTimeCalendarFilterCondition fromToday = new DateTimeCalendarFilterCondition(start, FilterComparisionOperator.GreaterThanOrEqualTo, "{Today}");
            Assert.True(fromToday.MeetsCriteria(Row(form, today)));
            Assert.False(fromToday.MeetsCriteria(Row(form, yesterday)));
            // An unknown unit letter, here x, makes GetDateTimeFromCustomFormula throw
            // FormatException instead of returning a date.
            Assert.Throws<FormatException>(() => DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula("{Today+1x}"));
        }

        [Fact]
        public void The_date_time_filter_dialog_keeps_the_rows_of_the_day_it_names()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal yesterday = WorklistTab.NewStudy(205, "XR Hip 3025", DateTime.Today.AddDays(-1).AddHours(9));
            decimal today = WorklistTab.NewStudy(205, "XR Hip 3026", DateTime.Today.AddHours(9));
            WorklistTab.Select(form, yesterday);
            UltraGrid grid = form.WorkListControl.ultraGrid1;
            UltraGridColumn start = grid.DisplayLayout.Bands[0].Columns["START_DATETIME"];
            // A filter saved by the earlier filter dialog (version 0) reopens in that dialog.
            grid.DisplayLayout.Bands[0].ColumnFilters[start].FilterConditions.Add(new DateTimeCalendarFilterCondition(start, FilterComparisionOperator.GreaterThanOrEqualTo, "{Today-5d}") { Version = 0 });
            System.Windows.Forms.ToolStripMenuItem custom = Member<System.Windows.Forms.ToolStripMenuItem>(form.WorkListControl, "customFilterToolStripMenuItem");
            custom.Tag = start;

            using (new Dialogs(f =>
            {
                // Only DateTimeRowFilterDialog is filled; any other dialog is answered OK.
                if (f is DateTimeRowFilterDialog)
                {
                    // Operator index 0 with -1 in the first offset turns the saved {Today-5d} into
                    // {Today-1d}, as the assertion after the click checks.
                    AllControls(f).OfType<System.Windows.Forms.ComboBox>().Single(c => c.Name == "cbxOp1").SelectedIndex = 0;
                    AllControls(f).OfType<System.Windows.Forms.NumericUpDown>().Single(n => n.Name == "nudAdd1").Value = -1;
                    AllControls(f).OfType<System.Windows.Forms.Button>().Single(b => b.Name == "btnOk").PerformClick();
                    return f.DialogResult;
                }
                return System.Windows.Forms.DialogResult.OK;
            }))
            {
                custom.PerformClick();
                WorklistTab.Pump(500);
            }
            // Yesterday's row must be present and not filtered out. The Single call below shows
            // that the new condition replaced the old one rather than being added beside it.
            WorklistTab.Until(() => grid.Rows.Cast<UltraGridRow>().Any(r => Convert.ToDecimal(r.Cells["SPS_ID"].Value) == yesterday && !r.IsFilteredOut));
            Assert.Equal("{Today-1d}", grid.DisplayLayout.Bands[0].ColumnFilters[start].FilterConditions.Cast<FilterCondition>().Single().CompareValue);
            // Today's row is filtered out, so the chosen operator keeps only the named day, not
            // every day from it onward.
            Assert.DoesNotContain(grid.Rows.Cast<UltraGridRow>(), r => Convert.ToDecimal(r.Cells["SPS_ID"].Value) == today && !r.IsFilteredOut);
            // The filter is cleared again, so later uses of the worklist list all its rows.
            Member<System.Windows.Forms.ToolStripMenuItem>(form.WorkListControl, "clearAllFiltersToolStripMenuItem").PerformClick();
            // Today's row showing again means the clear reached the grid.
            WorklistTab.Until(() => grid.Rows.Cast<UltraGridRow>().Any(r => Convert.ToDecimal(r.Cells["SPS_ID"].Value) == today));
        }

        /// <summary>
        /// First throws if the study is not among the grid's top-level rows. Cell values are
        /// converted to decimal to compare them with the IDs that NewStudy returns.
        /// </summary>
        private static UltraGridRow Row(BaseWorkListForm aForm, decimal aSPSID)
        {
            return aForm.WorkListControl.ultraGrid1.Rows.Cast<UltraGridRow>().First(r => Convert.ToDecimal(r.Cells["SPS_ID"].Value) == aSPSID);
        }
    }
}
