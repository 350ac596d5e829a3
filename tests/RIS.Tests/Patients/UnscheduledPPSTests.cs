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
            Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().DefaultPatientClass = 1m;
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                UnscheduledPPS form = Screens.Launch<UnscheduledPPS>("Unscheduled Performed Steps");
                Assert.NotNull(form);
                var grid = Member<Velneto.LandeTor.UI.Main_Components.Scheduling.GridPPSReconcile>(form, "gridPPSUnReconciled1").getGrid();
                // The user picks the walk-in's performed step and presses Create New Order/Visit.
                grid.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Single(r => r.Cells["PPS_KEY"].Text == "4020").Selected = true;
                Member<Infragistics.Win.Misc.UltraButton>(form, "ultraButton2").PerformClick();
                Application.DoEvents();
            }
            Assert.Empty(seen);
            var study = RISDataStore.getInstance().getPPSDetailsAsDSC(4020m);
            Assert.Equal(5m, study.spsDetail.SPS.Single().STATUS_KEY);
            Assert.Equal(4014m, study.orderDetail.ORDERS.Single().PATIENT_PERSON_KEY);
        }
    }
}
