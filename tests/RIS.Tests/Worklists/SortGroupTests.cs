/*
 * Exercises the worklist grid's column headers by calling the protected mouse handlers of the
 * grid's inner DataGridView, checking a server-side sort of a paged worklist, grouping from the
 * header menu, and that Arrive on a grouped worklist keeps only its study selected. HeaderMouse
 * finds the view column whose Tag is the UltraGridColumn with the given key, scrolls its header
 * into view and invokes the named handler. GroupByMenu builds on it with a right-button down and
 * up followed by the header menu's Group by item, which toggles the grouping. Refreshed brackets
 * an action and waits for the DataSet's "count" extended property to change, taking that as the
 * sign of a new fetch.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>Sorting the worklist grid by a column header, and grouping it from the header's menu.</summary>
    public class SortGroupTests
    {
        [Fact]
        public void Sorting_a_paged_worklist_by_a_header_brings_the_first_studies_of_the_whole_list_to_its_first_page()
        {
            // Three studies for different patients, all with modality key 2 and no start time; the
            // descriptions differ only in their last digits, so they sort in creation order.
            decimal first = WorklistTab.NewStudy(201, "MR Wrist 3041", null, 2m);
            decimal second = WorklistTab.NewStudy(202, "MR Wrist 3042", null, 2m);
            decimal third = WorklistTab.NewStudy(203, "MR Wrist 3043", null, 2m);
            BaseWorkListForm form = WorklistTab.Open("MR WL", Session.Scheduler);
            // The third study is missing from the first page before sorting, so it can only reach
            // that page through a sort over the whole list rather than a reorder of the shown
            // rows.
            Assert.DoesNotContain(WorklistTab.Rows(form), r => (decimal)r["SPS_ID"] == third);

            // Each header click starts a fetch, so each one is wrapped in Refreshed; after the
            // second click the test expects descending description order.
            Refreshed(form, () => HeaderMouse(form, "DESCRIPTION", "OnColumnHeaderMouseClick", MouseButtons.Left));
            Refreshed(form, () => HeaderMouse(form, "DESCRIPTION", "OnColumnHeaderMouseClick", MouseButtons.Left));

            // Read from the grid's rows rather than the DataSet, so the check is on the order the
            // user sees.
            decimal[] shown = form.WorkListControl.ultraGrid1.Rows.Cast<UltraGridRow>().Select(r => (decimal)r.Cells["SPS_ID"].Value).ToArray();
            // Comparing the whole array means the page shows exactly these two rows: 3043 then
            // 3042, with 3041 pushed to a later page.
            Assert.Equal(new[] { third, second }, shown);
            Assert.DoesNotContain(first, shown);
        }

        [Fact]
        public void Grouping_by_a_headers_menu_puts_each_patients_studies_under_one_group_row()
        {
            // The PumpUntil below has its own 5000 ms limit because a grouping left over is only
            // visible once rows are in.
            BaseWorkListForm form = WorklistTab.Open("Reading WL", Session.Radiologist);
            UltraGrid grid = form.WorkListControl.ultraGrid1;
            // The grid's layout is kept in the user's preferences; one left grouped (seen once its rows are in) is ungrouped first.
            Assert.True(Session.PumpUntil(() => grid.Rows.Count > 0, 5000));
            // GroupByMenu toggles the grouping, so one call here undoes a leftover grouping before
            // the real one.
            if (grid.Rows.OfType<UltraGridGroupByRow>().Any())
            {
                GroupByMenu(form, "PATIENT_ID");
            }

            GroupByMenu(form, "PATIENT_ID");
            UltraGridGroupByRow[] groups = grid.Rows.OfType<UltraGridGroupByRow>().ToArray();
            Assert.NotEmpty(groups);
            // GetAllNonGroupByRows reaches the study rows under each group row; each group must
            // hold exactly one distinct PATIENT_ID.
            Assert.All(groups, g => Assert.Single(g.Rows.GetAllNonGroupByRows().Select(r => Convert.ToString(r.Cells["PATIENT_ID"].Value)).Distinct()));
            // The seeded studies 3002 and 3004 are expected under the same group row; Single also
            // fails if 3002 shows up in more than one group.
            UltraGridGroupByRow eng = groups.Single(g => g.Rows.GetAllNonGroupByRows().Any(r => Equals(r.Cells["SPS_ID"].Value, 3002m)));
            Assert.Contains(eng.Rows.GetAllNonGroupByRows(), r => Equals(r.Cells["SPS_ID"].Value, 3004m));

            // The same menu item ungroups the worklist again.
            GroupByMenu(form, "PATIENT_ID");
            Assert.Empty(grid.Rows.OfType<UltraGridGroupByRow>());
        }

        [Fact]
        public void Arrive_on_a_study_of_a_grouped_worklist_leaves_only_that_study_selected()
        {
            // The worklist is opened before the study is created, so the Refresh below is what
            // brings the new row in.
            BaseWorkListForm form = WorklistTab.Open("Scheduled WL", Session.Scheduler);
            UltraGrid grid = form.WorkListControl.ultraGrid1;
            decimal sps = WorklistTab.NewStudy(201, "US Liver 3094");
            // The status is changed on the server with no rules override; the grid only shows it
            // after the refresh.
            RISDataStore.getInstance().spsStatusUpdatedByID(sps, 2m, RulesValidationOverride.DoNotAllowOverride);
            WorklistTab.Refresh(form);
            // With STATUS grouping, the new study sits under a group row, so its parent row is
            // expanded before it is clicked.
            GroupByMenu(form, "STATUS");
            // The user opens the study's group and clicks the study.
            UltraGridRow row = grid.Rows.GetAllNonGroupByRows().Single(r => Equals(r.Cells["SPS_ID"].Value, sps));
            row.ParentRow.Expanded = true;
            // Clearing the selection first makes the new study the only selected row when Arrive
            // runs.
            grid.Selected.Rows.Clear();
            row.Selected = true;
            grid.ActiveRow = row;

            using (new Dialogs())
            {
                NavItemLauncher.Instance.Launch("Arrive");
                // The wait ends only when the study is selected again and shows status key 3, so
                // the worklist must have been fetched again and the selection restored.
                WorklistTab.Until(() => grid.Selected.Rows.Cast<UltraGridRow>().Any(r => Equals(r.Cells["SPS_ID"].Value, sps) && Equals(r.Cells["STATUS_KEY"].Value, 3m)));
            }
            // The selection is captured before ungrouping and closing, which change the grid.
            object[] selected = grid.Selected.Rows.Cast<UltraGridRow>().Select(r => r.Cells["SPS_ID"].Value).ToArray();
            // Grouping is toggled off and the form closed before asserting, so a failed assertion
            // still leaves the worklist ungrouped.
            GroupByMenu(form, "STATUS");
            form.Close();
            Assert.Equal(new object[] { sps }, selected);
        }

        /// <summary>Right-clicks the column's header and picks Group by in its menu.</summary>
        private static void GroupByMenu(BaseWorkListForm aForm, string aColumnKey)
        {
            // Down and up are sent as a pair so the header sees a complete right click.
            HeaderMouse(aForm, aColumnKey, "OnMouseDown", MouseButtons.Right);
            HeaderMouse(aForm, aColumnKey, "OnMouseUp", MouseButtons.Right);
            ContextMenuStrip menu = aForm.WorkListControl.contextMenuStripGridHeader;
            // Pumps so the header menu can open before its item is clicked; Single fails if Group
            // by is missing or listed twice.
            WorklistTab.Pump(300);
            menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Group by").PerformClick();
            menu.Close();
            // Gives the grid time to regroup or ungroup before the caller reads its rows.
            WorklistTab.Pump(300);
        }

        /// <summary>Runs the action and waits for the worklist's next fetch to be shown.</summary>
        private static void Refreshed(BaseWorkListForm aForm, Action aAction)
        {
            // Read before the action runs, so a fetch the action finishes at once is still
            // noticed; if the action starts no fetch, Until fails after its 20 second limit.
            object before = ((DataSet)aForm.WorkListControl.ultraGrid1.DataSource).ExtendedProperties["count"];
            aAction();
            WorklistTab.Until(() => !Equals(((DataSet)aForm.WorkListControl.ultraGrid1.DataSource).ExtendedProperties["count"], before));
        }

        /// <summary>A mouse event on the column's header, as the grid's view gets it from the user.</summary>
        private static void HeaderMouse(BaseWorkListForm aForm, string aColumnKey, string aEvent, MouseButtons aButton)
        {
            // The first DataGridView among the UltraGrid's descendant controls is taken to be its
            // view.
            DataGridView view = AllControls(aForm.WorkListControl.ultraGrid1).OfType<DataGridView>().First();
            // Columns are matched by their Tag's UltraGridColumn key, not by header text; Single
            // fails on zero or duplicate matches.
            int index = view.Columns.Cast<DataGridViewColumn>().Single(c => c.Tag is UltraGridColumn && ((UltraGridColumn)c.Tag).Key == aColumnKey).Index;
            // Row index -1 asks for the header cell; ScrolledTo scrolls it into view first when it
            // is off to the right.
            Rectangle header = WorklistTab.ScrolledTo(view, index, -1);
            // The point lies 5 pixels in from the header's top-left corner, in view coordinates.
            MouseEventArgs mouse = new MouseEventArgs(aButton, 1, header.X + 5, header.Y + 5, 0);
            // OnColumnHeaderMouseClick takes cell-relative coordinates (5, 5) in
            // DataGridViewCellMouseEventArgs, while OnMouseDown and OnMouseUp take the plain
            // MouseEventArgs.
            object args = aEvent == "OnColumnHeaderMouseClick" ? (object)new DataGridViewCellMouseEventArgs(index, -1, 5, 5, mouse) : mouse;
            // The overload is picked by the runtime type of the arguments; an aEvent naming no
            // such method leaves GetMethod returning null, so Invoke throws.
            typeof(DataGridView).GetMethod(aEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(view, new[] { args });
        }
    }
}
