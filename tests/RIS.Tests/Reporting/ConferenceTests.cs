/*
 * Tests conferences through the shell's navigation items. The conference dialog is answered by
 * Pick, which selects a conference in its tree by text and presses a button. ViewConference opens
 * a conference's worklist, Select makes one of its rows the shell's current context, and ClickItem
 * launches items from that worklist's navigation bar. ConferencesOf reads CONFERENCE_STUDY from
 * the server, which each test checks after acting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Conferences;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    /// <summary>
    /// Conferences: studies added to one from the worklist, the conference's worklist opened from the
    /// conference dialog, a study moved to another conference or removed, and a study presented.
    /// </summary>
    public class ConferenceTests
    {
        /// <summary>
        /// Keys of the seeded conferences, compared with CONFERENCE_KEY on the server and with a
        /// context's ConferenceKey.
        /// </summary>
        private const decimal TumourBoard = 5601, ChestRounds = 5602;

        /// <summary>Picks the conference in the dialog's tree (as the arrow keys do) and presses its button.</summary>
        private static Func<Form, DialogResult> Pick(string aConference, string aButton, bool aRemoveFromOriginal = false)
        {
            // Forms with no conference tree, or no node of that text, just get OK, so other
            // dialogs raised during the launch pass through.
            return f =>
            {
                TreeView tree = Member<TreeView>(f, "trvConfList");
                TreeNode node = tree == null ? null : AllNodes(tree.Nodes).FirstOrDefault(n => n.Text == aConference);
                if (node != null)
                {
                    tree.SelectedNode = node;
                    // The dialog reacts to key-up on the tree, so the selection is passed through
                    // OnKeyUp as an arrow key would pass it.
                    typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tree, new object[] { new KeyEventArgs(Keys.Down) });
                    // With the box checked, btnAdd moves the study instead of adding it to a
                    // second conference.
                    Member<CheckBox>(f, "chkRemoveFromConf").Checked = aRemoveFromOriginal;
                    Member<Button>(f, aButton).PerformClick();
                }
                return DialogResult.OK;
            };
        }

        /// <summary>The conferences that the server lists the study in.</summary>
        private static decimal[] ConferencesOf(decimal aSiteWorklistKey)
        {
            return ServerRows("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", aSiteWorklistKey).Select(r => Convert.ToDecimal(r["CONFERENCE_KEY"])).ToArray();
        }

        /// <summary>Opens the conference's worklist through the View Conference dialog; the worklist tab.</summary>
        internal static BaseWorkListForm ViewConference(string aConference)
        {
            RISShellView shell = RISShellView.getInstance();
            // The Pick answer is active only while the launch runs.
            using (new Dialogs(Pick(aConference, "btnView")))
            {
                NavItemLauncher.Instance.Launch("View Conference");
                // Waits until the front tab is a worklist whose title contains the conference's
                // name. If it never appears, the as-cast below returns null.
                Session.PumpUntil(() => shell.ActiveMdiChild is BaseWorkListForm && shell.ActiveMdiChild.Text.Contains(aConference), 10000);
            }
            return shell.ActiveMdiChild as BaseWorkListForm;
        }

        /// <summary>Brings the exam-done worklist to the front, as the radiologist picks it in the navigation bar.</summary>
        private static void ExamDoneWorklist()
        {
            RISShellView shell = RISShellView.getInstance();
            NavItemLauncher.Instance.Launch("Exam Done WL");
            // The exam-done worklist is recognised by its title starting with "Exam done".
            Session.PumpUntil(() => shell.ActiveMdiChild is BaseWorkListForm && shell.ActiveMdiChild.Text.StartsWith("Exam done"), 10000);
        }

        /// <summary>Selects the conference worklist's row of the study, as a click on it does.</summary>
        internal static RISContext Select(BaseWorkListForm aWorklist, decimal aSiteWorklistKey)
        {
            DataRow row = null;
            // Polls the worklist's bound rows until the study's row shows up, capturing it inside
            // the lambda. The shell's current context is what navigation actions act on.
            Session.PumpUntil(() => (row = WorklistRows(aWorklist).FirstOrDefault(r => Convert.ToDecimal(r["SITE_WORKLIST_KEY"]) == aSiteWorklistKey)) != null, 5000);
            RISContext context = RISContext.CreateContextFromWLRow(row);
            RISShellView.getInstance().CurrentContext = context;
            return context;
        }

        /// <summary>Clicks the item of that text in the navigation pane that the conference's worklist shows.</summary>
        private static void ClickItem(string aItem)
        {
            var bar = RISShellView.getInstance().NavigationExplorerBar;
            // The item is looked up anew on each poll, and only once the bar shown is the
            // conference worklist's own.
            Func<ExplorerBarWork.NavItem> item = () => bar.NavGroups.SelectMany(g => g.Value).FirstOrDefault(i => i.Text == aItem);
            Assert.True(Session.PumpUntil(() => bar.NavBarName == "Conference_WL" && item() != null, 5000), "no item " + aItem);
            NavItemLauncher.Instance.Launch(item());
        }

        private static IEnumerable<DataRow> WorklistRows(BaseWorkListForm aWorklist)
        {
            BindingSource bs = aWorklist.WorkListControl.WorklistBindingSource;
            // Before the worklist binds, there is no binding source and the result is empty.
            // ToList takes a snapshot of the rows.
            return bs == null ? Enumerable.Empty<DataRow>() : bs.List.OfType<DataRowView>().Select(v => v.Row).ToList();
        }

        [Fact]
        public void A_study_selected_on_the_worklist_is_added_to_a_conference_and_shows_on_its_worklist()
        {
            Reporting.Shell(Session.Radiologist);
            ExamDoneWorklist();
            // Moving and removing act on a conference's rows: an ordinary worklist does not offer them.
            Assert.DoesNotContain(RISShellView.getInstance().NavigationExplorerBar.NavGroups.SelectMany(g => g.Value), i => i.Text.EndsWith("From Conference"));
            // Sets the study's context directly, as a selection on the worklist would.
            RISShellView.getInstance().CurrentContext = Reporting.Context(5601);
            using (new Dialogs(Pick("Tumour Board", "btnAdd")))
            {
                NavItemLauncher.Instance.Launch("Conferences");
            }
            Assert.Contains(TumourBoard, ConferencesOf(5601));

            BaseWorkListForm worklist = ViewConference("Tumour Board");
            Assert.NotNull(worklist);
            // The row's context carries the conference key, which shows the worklist belongs to
            // that conference.
            Assert.Equal(TumourBoard, Select(worklist, 5601).ConferenceKey);
        }

        [Fact]
        public void With_no_study_selected_the_conference_dialog_asks_for_one_and_adds_nothing()
        {
            Reporting.Shell(Session.Radiologist);
            ExamDoneWorklist();
            // An empty list of contexts means no row is selected.
            RISShellView.getInstance().CurrentContexts = new List<RISContext>();
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                NavItemLauncher.Instance.Launch("Conferences");
                Assert.Contains(d.Seen, t => t.Contains("Please select at least one row from the worklist"));
            }
        }

        [Fact]
        public void A_study_is_moved_from_the_tumour_board_to_todays_chest_rounds()
        {
            Reporting.Shell(Session.Radiologist);
            BaseWorkListForm worklist = ViewConference("Tumour Board");
            Select(worklist, 5602);
            using (new Dialogs(Pick("Chest Rounds", "btnAdd", true)))
            {
                ClickItem("Move To Conference");
            }
            // Adding with removal leaves the study in Chest Rounds only.
            Assert.Equal(new[] { ChestRounds }, ConferencesOf(5602));
            DataRow moved = ServerRows("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", 5602m).Single();
            // The moved study's conference date is today.
            Assert.Equal(DateTime.Today, ((DateTime)moved["CONFERENCE_DATE"]).Date);
        }

        [Fact]
        public void A_study_removed_from_the_conference_worklist_leaves_the_conference()
        {
            Reporting.Shell(Session.Radiologist);
            BaseWorkListForm worklist = ViewConference("Tumour Board");
            Select(worklist, 5604);
            ClickItem("Remove From Conference");
            Assert.Empty(ConferencesOf(5604));
            // The row must also leave the open worklist once it refreshes, which is polled for.
            Assert.True(Session.PumpUntil(() => !WorklistRows(worklist).Any(r => Convert.ToDecimal(r["SITE_WORKLIST_KEY"]) == 5604m), 5000), "still listed");
        }

        [Fact]
        public void A_study_selected_on_the_conference_worklist_gets_a_new_place_in_the_conference()
        {
            Reporting.Shell(Session.Radiologist);
            BaseWorkListForm worklist = ViewConference("Tumour Board");
            Select(worklist, 5603);
            // The row clicked is the one selected.
            Infragistics.Win.UltraWinGrid.UltraGrid grid = worklist.WorkListControl.ultraGrid1;
            // The grid row is selected and Select is called again, so the shell's context and the
            // grid's selection name the same study.
            grid.Selected.Rows.Clear();
            grid.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().First(r => Convert.ToDecimal(r.Cells["SITE_WORKLIST_KEY"].Value) == 5603m).Selected = true;
            Select(worklist, 5603);
            using (new Dialogs(f =>
            {
                // The toolbox shows the sequence form inside its own window.
                TextBox sequence = f.Controls.Find("txtSequence", true).OfType<TextBox>().FirstOrDefault();
                if (sequence != null)
                {
                    sequence.Text = "7";
                    // Return on the form holding the text box commits the typed sequence.
                    typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(sequence.FindForm(), new object[] { new KeyEventArgs(Keys.Return) });
                }
                return DialogResult.OK;
            }))
            {
                ClickItem("Conference Sequence");
            }
            // The new sequence, 7, is stored on the study's conference row.
            Assert.Equal(7m, Convert.ToDecimal(ServerRows("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", 5603m).Single()["SEQUENCE_ID"]));
        }

        [Fact]
        public void A_study_presented_from_the_conference_worklist_is_marked_presented()
        {
            Reporting.Shell(Session.Radiologist);
            BaseWorkListForm worklist = ViewConference("Tumour Board");
            Select(worklist, 5603);
            using (new Dialogs(DialogResult.OK))
            {
                // The row's menu sets Presentation as the conference worklist's double-click; the row is double-clicked.
                Infragistics.Win.UltraWinGrid.UltraGrid grid = worklist.WorkListControl.ultraGrid1;
                // The context menu is shown so that its items exist and can be clicked.
                grid.ContextMenuStrip.Show(grid, new System.Drawing.Point(10, 10));
                Reporting.Pump();
                ToolStripMenuItem set = grid.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "Set Double Click Action");
                set.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Presentation").PerformClick();
                grid.ContextMenuStrip.Close();
                // The grid's rows are drawn by a DataGridView among its child controls, whose rows
                // carry the grid rows as tags. The study's index is found through those tags.
                DataGridView view = AllControls(grid).OfType<DataGridView>().First();
                int index = view.Rows.Cast<DataGridViewRow>().First(r => r.Tag is Infragistics.Win.UltraWinGrid.UltraGridRow && Convert.ToDecimal(((Infragistics.Win.UltraWinGrid.UltraGridRow)r.Tag).Cells["SITE_WORKLIST_KEY"].Value) == 5603m).Index;
                // The double-click on column 1 of that row runs the action set above, which opens
                // the presentation.
                typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(view, new object[] { new DataGridViewCellEventArgs(1, index) });
                ContextAwarePresentation presentation = null;
                // Polls for the newest presentation among the shell's MDI children.
                Session.PumpUntil(() => (presentation = RISShellView.getInstance().MdiChildren.OfType<ContextAwarePresentation>().LastOrDefault()) != null, 10000);
                Reporting.Pump();
                Assert.NotNull(presentation);
                Assert.Equal(TumourBoard, presentation.CurrentContext.ConferenceKey);
                // The presentation shows a one-page report for the study.
                Assert.Contains("(1 pages)", ViewExamsTests.ShownReport(presentation));
                // Checking Presented and pressing OK marks the study presented on the server.
                Member<CheckBox>(presentation, "chkPresented").Checked = true;
                Reporting.Click(presentation, "btnOk");
            }
            Assert.Equal("Y", ServerRows("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", 5603m).Single()["PRESENTED"]);
        }
    }
}
