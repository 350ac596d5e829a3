/*
 * Saves the Ordered WL layout as a named My View through the strip's Add MyView item and its save
 * dialog. One test then applies the view, checks the restored layout and checks that the grid
 * still filters and selects rows. The other checks that the view's button is visible on screen.
 * AddMyView fills the save dialog and returns the keys the view is stored under. Each test
 * switches the tab back to the system default and deletes those keys in a finally block.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>My Views: the user saves the worklist's layout under a name of their own and applies it again.</summary>
    public class MyViewTests
    {
        [Fact]
        public void A_saved_my_view_brings_back_its_layout_when_applied_and_rows_are_still_picked_by_a_click()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            UltraGridColumn accession = form.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns["ACCESSION_NUMBER"];
            // The layout to be saved differs from the default by one hidden column, and applying
            // the view must bring that back.
            accession.Hidden = true;
            // Views are kept in the user's preference file across runs: each run saves its own name.
            string name = "No Accession " + DateTime.Now.ToString("HHmmss");

            string[] keys = AddMyView(form, name);
            try
            {
                // A single key means the name was saved once for this user and worklist.
                Assert.Single(keys);
                // The column is shown again, so only applying the view can hide it.
                accession.Hidden = false;

                // The saved view appears on the My View strip as a button whose text is its name.
                // Single throws if two buttons share the name.
                form.WorkListControl.tsMyViewToolStrip.Items.Cast<ToolStripItem>().Single(b => b.Text == name).PerformClick();
                WorklistTab.Pump(500);
                UltraGrid grid = form.WorkListControl.ultraGrid1;
                Assert.True(grid.DisplayLayout.Bands[0].Columns["ACCESSION_NUMBER"].Hidden);

                // The view keeps the worklist's own ways: the filter row, and a click in a cell selects its row.
                DataGridView view = AllControls(grid).OfType<DataGridView>().First();
                Assert.NotNull(grid.Rows.FilterRow);
                grid.Selected.Rows.Clear();
                int lastName = view.Columns.Cast<DataGridViewColumn>().First(c => c.Name == "LAST_NAME").Index;
                // Row 0 is the filter row, so the first displayed row after it is the first data
                // row on screen.
                int row = view.Rows.Cast<DataGridViewRow>().First(r => r.Index > 0 && r.Displayed).Index;
                // The row is scrolled into view so the click lands on it.
                WorklistTab.ScrolledTo(view, lastName, row);
                RowSelectionTests.Click(view, lastName, row);
                Assert.Single(grid.Selected.Rows);
                // Set Technologist runs on the selection the click made. Its one dialog is
                // cancelled, and the text Seen records for that dialog must begin with Set
                // technologist.
                using (Dialogs answers = new Dialogs(DialogResult.Cancel))
                {
                    Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Set Technologist");
                    WorklistTab.Pump(500);
                    Assert.StartsWith("Set technologist", Assert.Single(answers.Seen));
                }
            }
            finally
            {
                // The tab goes back to the system default, so no later refresh looks for the deleted view.
                Member<ToolStripMenuItem>(form.WorkListControl, "systemDefaultToolStripMenuItem").PerformClick();
                // Every key returned is deleted, so no view from this run stays in the preference
                // file.
                foreach (string key in keys)
                {
                    UserPreferenceContainer.getInstance().deleteWorkListView(key);
                }
            }
        }

        [Fact]
        public void A_saved_my_views_button_is_seen_on_the_strip_above_the_grid()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            string name = "Seen " + DateTime.Now.ToString("HHmmss");
            string[] keys = AddMyView(form, name);
            try
            {
                ToolStrip strip = form.WorkListControl.tsMyViewToolStrip;
                ToolStripItem button = strip.Items.Cast<ToolStripItem>().Single(b => b.Text == name);
                strip.Refresh();
                WorklistTab.Pump(300);
                // What the screen shows of the button: its text stands out from the strip.
                System.Drawing.Rectangle bounds = strip.RectangleToScreen(button.Bounds);
                // The button is captured from the screen, so the form must be shown and uncovered
                // for the pixels to be the button's own.
                using (System.Drawing.Bitmap shot = new System.Drawing.Bitmap(bounds.Width, bounds.Height))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(shot))
                    {
                        g.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
                    }
                    System.Drawing.Color text = button.ForeColor;
                    // A pixel counts when its R, G and B differences from the text colour add up
                    // to more than 200. For example, with black text a grey of 90,90,90 gives 270
                    // and counts.
                    int background = Enumerable.Range(0, bounds.Width * bounds.Height).Select(i => shot.GetPixel(i % bounds.Width, i / bounds.Width))
                        .Count(c => Math.Abs(c.R - text.R) + Math.Abs(c.G - text.G) + Math.Abs(c.B - text.B) > 200);
                    // More than half of the pixels must count, so a 100 by 20 button needs over
                    // 1000 of them.
                    Assert.True(background > bounds.Width * bounds.Height / 2, "the button's text is drawn on its own colour");
                }
            }
            finally
            {
                Member<ToolStripMenuItem>(form.WorkListControl, "systemDefaultToolStripMenuItem").PerformClick();
                foreach (string key in keys)
                {
                    UserPreferenceContainer.getInstance().deleteWorkListView(key);
                }
            }
        }

        /// <summary>The strip's Add MyView... saves the Ordered WL's layout under the name given; the keys it is saved under.</summary>
        private static string[] AddMyView(BaseWorkListForm aForm, string aName)
        {
            using (new Dialogs(f =>
            {
                // Only the save dialog has a txtMyViewName box; any other form is answered OK
                // untouched.
                TextBox text = AllControls(f).OfType<TextBox>().FirstOrDefault(t => t.Name == "txtMyViewName");
                if (text != null)
                {
                    text.Text = aName;
                    AllControls(f).OfType<Button>().First(b => b.Name == "btnSave").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                Member<ToolStripMenuItem>(aForm.WorkListControl, "myViewsNewContextMenuItemAddMyView").PerformClick();
                WorklistTab.Pump(500);
            }
            // The keys are looked up by the current user's person key, the Ordered WL layout and
            // the name, so AddMyView works only for that worklist.
            return UserPreferenceContainer.getInstance().getWorkListViewByLayoutName(UserContext.getInstance().userPersonKey, "Ordered WL", aName);
        }
    }
}
