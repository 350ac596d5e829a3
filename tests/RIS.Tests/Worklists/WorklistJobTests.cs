using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;

namespace RIS.Tests.Worklists
{
    /// <summary>The worklist's other jobs: double-click mapping, patient history, move to pending.</summary>
    public class WorklistJobTests
    {
        [Fact]
        public void A_double_click_runs_the_action_the_user_chose_in_the_right_click_menu()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(204, "XR Wrist 3004");
            WorklistTab.Select(form, sps);

            ContextMenuStrip menu = form.WorkListControl.ultraGrid1.ContextMenuStrip;
            menu.Show(form.WorkListControl.ultraGrid1, new Point(20, 40));
            ToolStripMenuItem extender = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Set Double Click Action");
            extender.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Arrive").PerformClick();
            menu.Close();

            UltraGridRow row = form.WorkListControl.ultraGrid1.Selected.Rows[0];
            using (new Dialogs(WorklistTab.PickFirst))
            {
                form.WorkListControl.DoubleClickGridRow(new DoubleClickRowEventArgs(row, RowArea.Cell));
                WorklistTab.Pump(500);
            }
            Assert.Equal(3m, WorklistTab.Study(sps)["STATUS_KEY"]);
        }

        [Fact]
        public void Patient_history_lists_the_studies_of_the_selected_rows_patient()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal first = WorklistTab.NewStudy(205, "CT Chest 3005");
            decimal second = WorklistTab.NewStudy(205, "CT Abdomen 3006");
            WorklistTab.Select(form, first);

            BaseWorkListForm history = WorklistTab.Open("Patient History", Session.Scheduler, "Patient WL");

            Assert.All(WorklistTab.Rows(history), r => Assert.Equal(205m, r["PATIENT_PERSON_KEY"]));
            Assert.Contains(WorklistTab.Rows(history), r => (decimal)r["SPS_ID"] == second);
        }

        [Fact]
        public void Move_to_pending_puts_a_scheduled_order_back_to_ordered()
        {
            BaseWorkListForm form = WorklistTab.Open("Scheduled WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(206, "US Liver 3007");
            RISDataStore.getInstance().spsStatusUpdatedByID(sps, 2m, Velneto.LandeTor.Datastore.WebReference.RulesValidationOverride.DoNotAllowOverride);
            WorklistTab.Select(form, sps);

            using (new Dialogs(DialogResult.No))
            {
                NavItemLauncher.Instance.Launch("Move to Pending");
                WorklistTab.Pump(500);
            }
            Assert.Equal(1m, WorklistTab.Study(sps)["STATUS_KEY"]);
        }
    }
}
