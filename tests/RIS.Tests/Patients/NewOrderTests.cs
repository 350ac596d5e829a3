/*
 * Tests the New Order screen in two ways: creating an order for a patient ID typed by hand, and
 * finding patients through the search control the screen embeds. AddProcedure is shared with the
 * order-and-schedule tests, which call it on their step-two window. Search opens a fresh New Order
 * screen each time, presses its search button and returns the results grid. It hands the form back
 * through an out parameter, so the test can inspect it after Select and close it.
 */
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
            // Takes the first procedure editor on the control, then the first combo and the Add
            // button inside it, so this depends on that control order; if the list is empty,
            // setting index 0 throws.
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
                ContextAwareNewOrder form = Screens.Launch<ContextAwareNewOrder>("New Order");
                System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                Control pid = Member<Control>(form, "txtPID");
                pid.Text = "P4006";
                // The user tabs out of the patient ID box.
                typeof(ContextAwareNewOrder).GetMethod("txtPID_LostFocus", any).Invoke(form, new object[] { pid, EventArgs.Empty });
                // DoEvents lets the work started by the lost-focus handler finish before the order
                // fields are filled.
                Application.DoEvents();
                Screens.Fill(form, "ORDERS", "REQUEST_DATETIME", new DateTime(2026, 12, 3, 9, 0, 0));
                Screens.Fill(form, "ORDERS", "REQUESTED_BY_RESOURCE_ID_KEY", 11011m);
                Screens.Fill(form, "ORDERS", "ORG_STRUCTURE_KEY", 1m);
                AddProcedure(form);
                Screens.Click(form, "Save");
            }
            Assert.Empty(seen);
            // Single asserts that patient 4006 ends up with exactly one order.
            System.Data.DataRow order = RISDataStore.getInstance().getPatientVisitOrderList(4006m).Tables["ORDERS"].Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new DateTime(2026, 12, 3, 9, 0, 0), order["REQUEST_DATETIME"]);
            // The order's VISIT_KEY must equal 4006, the same key the order list was read by.
            Assert.Equal(4006m, order["VISIT_KEY"]);
        }

        /// <summary>Opens New Order from its item, presses its Search and searches with the criterion typed in the named box.</summary>
        private static DataGridView Search(out ContextAwareNewOrder aForm, string aBox, string aText)
        {
            ContextAwareNewOrder form = aForm = Screens.Launch<ContextAwareNewOrder>("New Order");
            // The search button brings up the embedded search control, which is then reached
            // through its mSearchControl field.
            Member<Infragistics.Win.Misc.UltraButton>(form, "ubtnPatientSearch").PerformClick();
            var search = Member<Velneto.LandeTor.UI.Main_Components.Patient_Search.BasePatientSearchControl>(form, "mSearchControl");
            Member<TextBox>(search, aBox).Text = aText;
            search.btnSearch.PerformClick();
            // The grid is returned as the search click filled it; callers read its rows through
            // their bound DataRowView items.
            return Member<DataGridView>(search, "grdResults");
        }

        [Fact]
        public void Patient_search_lists_a_patient_added_today_with_name_and_id_and_select_loads_the_patient()
        {
            List<string> seen = new List<string>();
            // The patient is first added through PatientTests.AddPatient with a list of its own,
            // so only the steps after it count toward seen.
            ContextAwareAddPatient added = PatientTests.AddPatient(new List<string>(), "P4903");
            using (Screens.Answer(seen))
            {
                Screens.Fill(added, "PERSON", "LAST_NAME", "Searle");
                Screens.Fill(added, "PERSON", "FIRST_NAME", "Sue");
                Screens.Fill(added, "PERSON", "BIRTH_DATE", new DateTime(1972, 3, 4));
                Screens.Fill(added, "VISIT", "PATIENT_CLASS_KEY", 1m);
                Screens.Click(added, "Add");
            }
            using (Screens.Answer(seen, f => DialogResult.No))
            {
                ContextAwareNewOrder form;
                DataGridView results = Search(out form, "txtLastName", "Searle");
                // Single proves that the last name matches exactly one patient, the one just
                // added.
                System.Data.DataRowView found = (System.Data.DataRowView)results.Rows.Cast<DataGridViewRow>().Single().DataBoundItem;
                Assert.Equal("P4903", found["PATIENT_ID"]);
                Assert.Equal("Sue", found["FIRST_NAME"]);
                // The Select button sits beside the results grid, so it is looked for among the
                // controls of the grid's parent.
                AllControls(results.Parent).OfType<Button>().Single(b => b.Name == "btnSelect").PerformClick();
                Application.DoEvents();
                // The form's title then holds the picked patient's last name, which shows the
                // patient was loaded into the order.
                Assert.Contains("Searle", form.Text);
                Assert.Empty(seen);
                form.Close();
            }
        }

        [Fact]
        public void Patient_search_by_patient_id_finds_that_patient_only()
        {
            Screens.Shell(Session.Scheduler);
            using (Screens.Answer(new List<string>(), f => DialogResult.No))
            {
                ContextAwareNewOrder form;
                DataGridView results = Search(out form, "txtPatientID", "P4005");
                // Comparing the whole PATIENT_ID column to a single ID shows the search returned
                // exactly that patient and no other.
                Assert.Equal(new object[] { "P4005" }, results.Rows.Cast<DataGridViewRow>().Select(r => ((System.Data.DataRowView)r.DataBoundItem)["PATIENT_ID"]).ToArray());
                form.Close();
            }
        }
    }
}
