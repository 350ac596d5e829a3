/*
 * Drives Study Details, opened from a Reading WL row, and its patient history pane. OpenDetails
 * selects the row, launches the screen, and waits until the active MDI child's context carries
 * that SPS ID with its data loaded and the pane lists the study. SelectInHistory moves the pane's
 * selection and waits for the shell's current context to follow; ClickInMenu then raises the pane
 * menu's ItemClicked through reflection. The link test links, saves and checks both studies'
 * LINKED_ID, then reopens the screen to unlink and save again.
 */
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>Link and unlink a study of the patient's history pane to the study a screen has open.</summary>
    public class PatientHistoryLinkTests
    {
        [Fact]
        public void A_history_study_linked_from_the_pane_joins_the_open_study_and_unlinking_takes_it_out_again()
        {
            ContextAwareForm details = OpenDetails(3002m, out BaseWorkListControl history);
            using (Dialogs dialogs = new Dialogs())
            {
                SelectInHistory(history, 3003m);
                ClickInMenu(history, "Link Study");
                // No dialog answered means the command raised no message.
                Assert.Empty(dialogs.Seen);
            }
            // Rows in the Deleted state are skipped first, since reading a column of a deleted
            // DataRow throws.
            Assert.Contains(details.CurrentContext.DSC.ppsDetail.LINKED_REPORT, r => r.RowState != System.Data.DataRowState.Deleted && r.PPS_KEY == 3003m);
            Assert.True(details.HasChanges);
            // The OK button is found through Member, which looks for a field, then a property,
            // then a child control named ok1.
            Member<System.Windows.Forms.IButtonControl>(details, "ok1").PerformClick();
            WorklistTab.Pump(500);
            // Saved, the two studies share a link group.
            object group = WorklistTab.Study(3003m)["LINKED_ID"];
            // A link group is a non-null, nonzero LINKED_ID.
            Assert.False(group is System.DBNull || System.Convert.ToDecimal(group) == 0m);
            Assert.Equal(group, WorklistTab.Study(3002m)["LINKED_ID"]);

            // A fresh Study Details of the same study, now read back after the save.
            details = OpenDetails(3002m, out history);
            using (Dialogs dialogs = new Dialogs())
            {
                SelectInHistory(history, 3003m);
                ClickInMenu(history, "Unlink Study");
                Assert.Empty(dialogs.Seen);
            }
            Assert.DoesNotContain(details.CurrentContext.DSC.ppsDetail.LINKED_REPORT, r => r.RowState != System.Data.DataRowState.Deleted && r.PPS_KEY == 3003m);
            Member<System.Windows.Forms.IButtonControl>(details, "ok1").PerformClick();
            WorklistTab.Pump(500);
            // After the unlink is saved, 3003 no longer holds the old group's LINKED_ID.
            Assert.NotEqual(group, WorklistTab.Study(3003m)["LINKED_ID"]);
        }

        [Fact]
        public void The_history_pane_dragged_taller_shows_the_studies_above_the_open_one()
        {
            ContextAwareForm details = OpenDetails(2005m, out BaseWorkListControl history);
            // DisplayedRowCount(false) counts only the rows fully shown, so comparing it with
            // Rows.Count tells whether every row fits.
            System.Windows.Forms.DataGridView view = AllControls(history.ultraGrid1).OfType<System.Windows.Forms.DataGridView>().First();
            WorklistTab.Pump(300);
            // Precondition: some rows are hidden before the pane grows, so the growth has
            // something to show.
            Assert.True(view.DisplayedRowCount(false) < view.Rows.Count);
            // The splitter drag sets the height of the pane's dock area.
            System.Windows.Forms.Control area = history.Parent;
            while (!(area is Infragistics.Win.UltraWinDock.WindowDockingArea)) area = area.Parent;
            area.Height += 300;
            WorklistTab.Pump(300);
            // Grown by 300 pixels, the pane now shows all of its rows.
            Assert.Equal(view.Rows.Count, view.DisplayedRowCount(false));
            details.Close();
        }

        [Fact]
        public void The_history_pane_shows_the_modality_type_of_each_study()
        {
            ContextAwareForm details = OpenDetails(2005m, out BaseWorkListControl history);
            Assert.Equal("MR", HistoryRow(history, 2005m).Cells["MODALITY_TYPE"].Text);
            Assert.Equal("CT", HistoryRow(history, 2001m).Cells["MODALITY_TYPE"].Text);
            details.Close();
        }

        [Fact]
        public void The_history_pane_shows_the_open_patients_own_studies_in_bold()
        {
            ContextAwareForm details = OpenDetails(2005m, out BaseWorkListControl history);
            // 2001 is not the study that is open (2005) but is listed bold as one of its patient's
            // own studies.
            Assert.Equal(Infragistics.Win.DefaultableBoolean.True, HistoryRow(history, 2001m).CellAppearance.FontData.Bold);
            details.Close();
        }

        [Fact]
        public void Study_details_of_a_quality_assurance_study_show_its_scheduled_step()
        {
            ContextAwareForm details = OpenDetails(9101m, out BaseWorkListControl history);
            // Both texts are looked for among every control on the form, at any depth.
            Assert.Contains(AllControls(details), c => c.Text == "Exam Done");
            Assert.Contains(AllControls(details), c => c.Text == "CT room 1");
            details.Close();
        }

        /// <summary>Opens Study Details of the Reading WL row and waits for its patient history pane.</summary>
        private static ContextAwareForm OpenDetails(decimal aSPSID, out BaseWorkListControl aHistory)
        {
            BaseWorkListForm worklist = WorklistTab.Open("Reading WL", Session.Radiologist);
            WorklistTab.Select(worklist, aSPSID);
            NavItemLauncher.Instance.Launch("Study Details");
            ContextAwareForm details = null;
            // The lambda assigns details, so the loop ends holding the screen whose context has
            // this SPS ID and a loaded DSC.
            WorklistTab.Until(() => (details = WorklistTab.Shell(Session.Radiologist).ActiveMdiChild as ContextAwareForm) != null && details.CurrentContext != null && details.CurrentContext.SPSID == aSPSID && details.CurrentContext.DSC != null);
            // Single throws unless the screen holds exactly one worklist control, the history
            // pane.
            BaseWorkListControl history = aHistory = AllControls(details).OfType<BaseWorkListControl>().Single();
            WorklistTab.Until(() => HistoryRow(history, aSPSID) != null);
            return details;
        }

        private static UltraGridRow HistoryRow(BaseWorkListControl aHistory, decimal aSPSID)
        {
            // Skips rows without an SPS_ID cell and rows whose value is not a decimal (such as
            // DBNull) before the cast; null when no row matches.
            return aHistory.ultraGrid1.Rows.Cast<UltraGridRow>().FirstOrDefault(r => r.Cells.Exists("SPS_ID") && r.Cells["SPS_ID"].Value is decimal && (decimal)r.Cells["SPS_ID"].Value == aSPSID);
        }

        /// <summary>Right-clicks the pane and clicks the item of that text in its menu.</summary>
        private static void ClickInMenu(BaseWorkListControl aHistory, string aItem)
        {
            System.Windows.Forms.ContextMenuStrip menu = aHistory.ultraGrid1.ContextMenuStrip;
            // Shown over the pane's grid, as a right-click there would show it.
            menu.Show(aHistory.ultraGrid1, new System.Drawing.Point(10, 10));
            WorklistTab.Pump(200);
            System.Windows.Forms.ToolStripItem item = menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == aItem);
            // As a mouse click does: the menu raises ItemClicked (Mono's PerformClick does not).
            typeof(System.Windows.Forms.ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(menu, new object[] { new System.Windows.Forms.ToolStripItemClickedEventArgs(item) });
            menu.Close();
            WorklistTab.Pump(300);
        }

        /// <summary>Selects the study's row in the pane, as a click does (the shell takes its context).</summary>
        private static void SelectInHistory(BaseWorkListControl aHistory, decimal aSPSID)
        {
            // Cleared first so that this row ends up the only one selected.
            aHistory.ultraGrid1.Selected.Rows.Clear();
            UltraGridRow row = HistoryRow(aHistory, aSPSID);
            row.Selected = true;
            aHistory.ultraGrid1.ActiveRow = row;
            // The menu commands that follow need the shell's current context to have moved to this
            // study, so this waits until it has.
            WorklistTab.Until(() => RISShellView.getInstance().CurrentContext != null && RISShellView.getInstance().CurrentContext.SPSID == aSPSID);
        }
    }
}
