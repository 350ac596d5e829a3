/*
 * Opens worklists from the nav bar and checks the rows they list, the column values shown, and
 * paging forward and back. Rows are read both as records from WorklistTab.Rows and as UltraGrid
 * rows. The paging tests compare the SITE_WORKLIST_KEY values of one page with those of the next.
 */
using System.Windows.Forms;
using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    public class OpenWorklistTests
    {
        [Fact]
        public void A_nav_bar_worklist_shows_the_rows_of_its_status()
        {
            // The Dialogs object collects whatever is shown, and opening the worklist must show
            // nothing.
            using (Dialogs dialogs = new Dialogs())
            {
                BaseWorkListForm form = WorklistTab.Open("Dictated WL");

                Assert.Empty(dialogs.Seen);
                // Every row carries the same STATUS_KEY, and at least one has a non-empty last
                // name, so the rows come back with patient data.
                Assert.All(WorklistTab.Rows(form), r => Assert.Equal(6m, r["STATUS_KEY"]));
                Assert.Contains(WorklistTab.Rows(form), r => (string)r["LAST_NAME"] != "");
                // The record count equals the grid's row count, so every row loaded is shown.
                Assert.Equal(WorklistTab.Rows(form).Length, form.WorkListControl.ultraGrid1.Rows.Count);
                Assert.True(form.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns.Cast<Infragistics.Win.UltraWinGrid.UltraGridColumn>().Count(c => !c.Hidden) > 1);
            }
        }
    

        [Fact]
        public void The_scheduled_worklist_shows_the_status_name_of_each_row()
        {
            BaseWorkListForm form = WorklistTab.Open("Scheduled WL", Session.Scheduler);
            var rows = form.WorkListControl.ultraGrid1.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().ToArray();

            Assert.NotEmpty(rows);
            // STATUS shows a name taken from STATUS_KEY: key 2 as Scheduled, and any other key in
            // this list as Arrived.
            Assert.All(rows, r => Assert.Equal((decimal)r.Cells["STATUS_KEY"].Value == 2m ? "Scheduled" : "Arrived", r.Cells["STATUS"].Text));
        }

        [Fact]
        public void A_seeded_study_of_the_reading_worklist_shows_its_patients_name_and_visit()
        {
            BaseWorkListForm form = WorklistTab.Open("Reading WL", Session.Radiologist);
            var row = form.WorkListControl.ultraGrid1.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Single(r => 4016m.Equals(r.Cells["SPS_ID"].Value));

            Assert.Equal("Irwin", row.Cells["LAST_NAME"].Text);
            Assert.Equal("Ivy", row.Cells["FIRST_NAME"].Text);
            Assert.Equal("V004003", row.Cells["VISIT_NUMBER"].Text);
        }

        [Fact]
        public void The_next_page_button_shows_the_following_rows()
        {
            // Six new studies, named XR Paging 3011 to 3016, make the list longer than one page of
            // 5.
            for (int i = 0; i < 6; i++)
            {
                WorklistTab.NewStudy(201, "XR Paging 30" + (11 + i));
            }
            BaseWorkListForm form = WorklistTab.Open("All Studies");
            decimal[] first = WorklistTab.Rows(form).Select(r => (decimal)r["SITE_WORKLIST_KEY"]).ToArray();
            // A page holds 5 rows, so the first page is full.
            Assert.Equal(5, first.Length);

            AllControls(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(b => b.Name == "tsbNextPage").PerformClick();
            WorklistTab.Until(() => form.Text.Contains("Page: 2"));
            // Waiting on the caption alone is not enough: the rows are read until none of page 1's
            // keys remain.
            WorklistTab.Until(() => !WorklistTab.Rows(form).Any(r => first.Contains((decimal)r["SITE_WORKLIST_KEY"])));
            // Page 2 must hold between 1 and 5 rows.
            Assert.InRange(WorklistTab.Rows(form).Length, 1, 5);
        }

        [Fact]
        public void The_previous_page_button_comes_back_to_the_first_page_as_first_shown()
        {
            BaseWorkListForm form = WorklistTab.Open("MR WL", Session.Scheduler);
            decimal[] first = Keys(form);
            ToolStripItem[] buttons = AllControls(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).ToArray();

            buttons.Single(b => b.Name == "tsbNextPage").PerformClick();
            // The key check keeps the test from reading page 1's rows again before page 2 is
            // loaded.
            WorklistTab.Until(() => form.Text.Contains("Page: 2") && !Keys(form).SequenceEqual(first));
            decimal[] second = Keys(form);
            buttons.Single(b => b.Name == "tsbPreviousPage").PerformClick();
            WorklistTab.Until(() => form.Text.Contains("Page: 1") && !Keys(form).SequenceEqual(second));

            // Equal compares the arrays in order, so page 1 must come back in the same order as
            // when it was first shown.
            Assert.Equal(first, Keys(form));
        }

        private static decimal[] Keys(BaseWorkListForm aForm)
        {
            return WorklistTab.Rows(aForm).Select(r => (decimal)r["SITE_WORKLIST_KEY"]).ToArray();
        }
    }
}
