/*
 * Checks the shell's patient-history pane together with Diagnose: the pane shows its history grid
 * for each Diagnose opened while it is picked, and it closes when Diagnose is cancelled.
 * PickHistoryTab clicks the left dock's tab button whose text starts with "Patient History". Both
 * tests open Diagnose through Reporting.Open as the radiologist, with every dialog answered No.
 */
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    /// <summary>The shell's patient-history pane that Diagnose fills with the study's history.</summary>
    public class DiagnoseHistoryPaneTests
    {
        /// <summary>
        /// First throws if no tool strip button with that text exists, for example when the shell
        /// shows no such pane.
        /// </summary>
        private static void PickHistoryTab(RISShellView aShell)
        {
            // The user picks the pane's tab in the left dock area; it stays the shown pane for the next Diagnose.
            AllControls(aShell).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripButton>()).First(b => b.Text != null && b.Text.StartsWith("Patient History")).PerformClick();
            Reporting.Pump();
        }

        [Fact]
        public void Each_diagnose_opened_while_the_history_pane_is_shown_shows_its_history_grid()
        {
            RISShellView shell = Reporting.Shell(Session.Radiologist);
            // Every dialog shown during the test is answered No.
            using (new Dialogs(DialogResult.No))
            {
                Reporting.Open<ContextAwareDiagnose>("Diagnose", 5001);
                // The tab is picked after a first Diagnose is open. The loop then opens Diagnose
                // again for each study with the pane already picked.
                PickHistoryTab(shell);
                foreach (decimal study in new[] { 5001m, 5902m })
                {
                    Reporting.Open<ContextAwareDiagnose>("Diagnose", study);
                    PatientHistory history = shell.patientHistoryContainer1.Controls.OfType<PatientHistory>().Single();
                    UltraGrid grid = Member<UltraGrid>(history, "ultraGrid1");
                    // Waits up to 5 s for the grid to be visible with rows; if it never is, the
                    // assertion below reports its visibility and its bounds on screen.
                    Session.PumpUntil(() => grid.Visible && grid.Rows.Count > 0, 5000);
                    // Shown on screen inside the pane, below its tool strip.
                    Assert.True(history.RectangleToScreen(history.ClientRectangle).Contains(grid.RectangleToScreen(grid.ClientRectangle)) && grid.Height > 50, grid.Visible + " " + grid.RectangleToScreen(grid.ClientRectangle));
                    // The history must list the opened study itself, found by an SPS_ID equal to
                    // the key passed to Diagnose.
                    Assert.Contains(grid.Rows.Cast<UltraGridRow>(), r => (decimal)r.Cells["SPS_ID"].Value == study);
                }
            }
        }

        [Fact]
        public void Closing_diagnose_activates_the_worklist_tab_in_front_and_closes_the_history_pane()
        {
            RISShellView shell = Reporting.Shell(Session.Radiologist);
            using (new Dialogs(DialogResult.No))
            {
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5902);
                PickHistoryTab(shell);
                Reporting.Click(diagnose, "btnCancel");
            }
            Reporting.Pump();
            // The tab strip marks the worklist's tab, and the pane that only report screens show is closed.
            ToolStripButton front = AllControls(shell).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripButton>()).Single(b => b.Checked && b.Tag is Infragistics.Win.UltraWinTabbedMdi.MdiTab);
            Assert.Equal(shell.ActiveMdiChild, ((Infragistics.Win.UltraWinTabbedMdi.MdiTab)front.Tag).Form);
            // The dock manager's pane that holds the history container must be closed.
            Assert.True(shell.ultraDockManager1.PaneFromControl(shell.patientHistoryContainer1).Closed);
        }
    }
}
