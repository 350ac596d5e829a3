using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class NewOrderTests
    {
        /// <summary>Picks the first procedure code in the order's procedure box and presses its Add, as a user does.</summary>
        internal static void AddProcedure(Control aForm)
        {
            var procedures = AllControls(aForm).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodeEdit>().First();
            AllControls(procedures).OfType<ComboBox>().First().SelectedIndex = 0;
            AllControls(procedures).OfType<Button>().First(b => b.Text == "Add").PerformClick();
        }

        [Fact]
        public void New_order_for_a_typed_patient_id_is_created_for_that_patient()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f => DialogResult.Yes))
            {
                ContextAwareNewOrder form = Screens.Open<ContextAwareNewOrder>("Action=TabFocusOrCreate;Tab=NewOrder");
                System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                Control pid = Member<Control>(form, "txtPID");
                pid.Text = "P4006";
                // The user tabs out of the patient ID box.
                typeof(ContextAwareNewOrder).GetMethod("txtPID_LostFocus", any).Invoke(form, new object[] { pid, EventArgs.Empty });
                Application.DoEvents();
                Screens.Fill(form, "ORDERS", "REQUEST_DATETIME", new DateTime(2026, 12, 3, 9, 0, 0));
                Screens.Fill(form, "ORDERS", "REQUESTED_BY_RESOURCE_ID_KEY", 11011m);
                Screens.Fill(form, "ORDERS", "ORG_STRUCTURE_KEY", 1m);
                AddProcedure(form);
                Screens.Click(form, "Save");
            }
            Assert.Empty(seen);
            System.Data.DataRow order = RISDataStore.getInstance().getPatientVisitOrderList(4006m).Tables["ORDERS"].Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new DateTime(2026, 12, 3, 9, 0, 0), order["REQUEST_DATETIME"]);
            Assert.Equal(4006m, order["VISIT_KEY"]);
        }
    }
}
