/*
 * Covers the unscheduled performed steps screen. Each test selects a seeded performed step in the
 * unreconciled grid, and for linking also a pending order, then presses one of the form's buttons.
 * It then loads the step back from the datastore to check which order it now belongs to and its
 * status. Dialog text is collected throughout and must stay empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.UnscheduledPPS;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class UnscheduledPPSTests
    {
        [Fact]
        public void An_unscheduled_performed_step_gets_a_new_order_and_an_examined_study()
        {
            Screens.Shell(Session.Scheduler);
            // Sets the user's default patient class before the screen opens. The test expects no
            // dialog at all, so nothing may stop to ask for one.
            Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().DefaultPatientClass = 1m;
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                UnscheduledPPS form = Screens.Launch<UnscheduledPPS>("Unscheduled Performed Steps");
                Assert.NotNull(form);
                // getGrid exposes the grid inside the reconcile control. Rows are matched on cell
                // text, so the key is compared as a string.
                var grid = Member<Velneto.LandeTor.UI.Main_Components.Scheduling.GridPPSReconcile>(form, "gridPPSUnReconciled1").getGrid();
                // The user picks the walk-in's performed step and presses Create New Order/Visit.
                grid.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Single(r => r.Cells["PPS_KEY"].Text == "4020").Selected = true;
                Member<Infragistics.Win.Misc.UltraButton>(form, "ultraButton2").PerformClick();
                // Pumps messages so the button's work finishes before the form closes.
                Application.DoEvents();
                form.Close();
            }
            Assert.Empty(seen);
            var study = RISDataStore.getInstance().getPPSDetailsAsDSC(4020m);
            // The step must end with status key 5, under an order for person key 4014.
            Assert.Equal(5m, study.spsDetail.SPS.Single().STATUS_KEY);
            Assert.Equal(4014m, study.orderDetail.ORDERS.Single().PATIENT_PERSON_KEY);
        }

        [Fact]
        public void Link_reconciles_an_unscheduled_performed_step_with_the_picked_pending_order()
        {
            Screens.Shell(Session.Scheduler);
            // A fresh study for person 4004 supplies a pending order that no other test links to.
            // Only its order key is kept.
            decimal order = Convert.ToDecimal(RIS.Tests.Worklists.WorklistTab.Study(RIS.Tests.Worklists.WorklistTab.NewStudy(4004m, "CT Head, to link"))["ORDER_KEY"]);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                UnscheduledPPS form = Screens.Launch<UnscheduledPPS>("Unscheduled Performed Steps");
                // The user picks the performed step and the patient's pending order, then Link.
                Member<Velneto.LandeTor.UI.Main_Components.Scheduling.GridPPSReconcile>(form, "gridPPSUnReconciled1").getGrid().Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Single(r => r.Cells["PPS_KEY"].Text == "4021").Selected = true;
                // The order row is found by comparing cell text with the decimal's ToString, so
                // both must format the key the same way.
                Member<Velneto.LandeTor.UI.Main_Components.Scheduling.GridPendingOrders>(form, "gridPendingOrders1").getGrid().Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Single(r => r.Cells["ORDER_KEY"].Text == order.ToString()).Selected = true;
                Member<Infragistics.Win.Misc.UltraButton>(form, "ultraButton1").PerformClick();
                Application.DoEvents();
                form.Close();
            }
            Assert.Empty(seen);
            var study = RISDataStore.getInstance().getPPSDetailsAsDSC(4021m);
            // The performed step now belongs to exactly that order.
            Assert.Equal(order, study.orderDetail.ORDERS.Single().ORDER_KEY);
            Assert.Equal(5m, study.spsDetail.SPS.Single().STATUS_KEY);
        }
    }
}
