/*
 * Drives the worklist's edit actions end to end. A study is created and selected on a worklist
 * tab, an action is launched by name, and the dialog it raises is filled in through its controls
 * from inside a Dialogs callback. The result is then read back from the data store or the
 * worklist's study row. Each callback checks which controls are present, so a dialog it was not
 * meant for is only answered and left untouched.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>Right-click actions that edit the selected rows' data: set fields (one with a dynamically filtered list), change patient ID.</summary>
    public class RowEditTests
    {
        [Fact]
        public void Set_fields_writes_the_entered_value_into_every_selected_study()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal first = WorklistTab.NewStudy(201, "XR Ankle 3020");
            decimal second = WorklistTab.NewStudy(202, "XR Ankle 3021");
            // Both studies are selected, so the one entered value must reach each of them.
            WorklistTab.Select(form, first, second);

            using (Dialogs dialogs = new Dialogs(f =>
            {
                // The first text box of the dialog takes the duration. A dialog without one is
                // just answered OK.
                TextBox duration = AllControls(f).OfType<TextBox>().FirstOrDefault();
                if (duration != null)
                {
                    duration.Text = "45";
                }
                return DialogResult.OK;
            }))
            {
                NavItemLauncher.Instance.Launch("Set Fields");
                WorklistTab.Pump(500);
                // Only one dialog may appear for the two rows, so the value is entered once and
                // applied to both.
                Assert.Single(dialogs.Seen);
            }
            foreach (decimal sps in new[] { first, second })
            {
                // DURATION is converted to decimal so that it can be compared with 45m whatever
                // its stored numeric type.
                Assert.Equal(45m, Convert.ToDecimal(Velneto.LandeTor.Datastore.RISDataStore.getInstance().getSPSDetails(sps).spsDetail.SPS[0].DURATION));
            }
        }

        [Fact]
        public void Change_patient_id_gives_the_rows_patient_the_new_id()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(203, "XR Toe 3022");
            WorklistTab.Select(form, sps);
            // The time of day makes the ID differ from run to run within a day; at 14:05:09 it is
            // "P3140509".
            string newId = "P3" + DateTime.Now.ToString("HHmmss");
            string issuerShown = null;

            using (Dialogs dialogs = new Dialogs(f =>
            {
                // Only the change-ID dialog has txtDestinationID, so other dialogs skip the
                // filling and are just answered OK.
                TextBox id = AllControls(f).OfType<TextBox>().FirstOrDefault(t => t.Name == "txtDestinationID");
                if (id != null)
                {
                    ComboBox issuer = AllControls(f).OfType<ComboBox>().Single(c => c.Name == "cboSourceAuthority");
                    // The issuer combo's text is read before OK, while the dialog still shows it.
                    issuerShown = issuer.GetItemText(issuer.SelectedItem);
                    id.Text = newId;
                    // The callback presses the dialog's own OK button, so the dialog's click
                    // handler runs and not just a returned result.
                    AllControls(f).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                NavItemLauncher.Instance.Launch("Change Patient ID");
                WorklistTab.Pump(500);
                Assert.Single(dialogs.Seen);
            }
            // The worklist row's PATIENT_ID is polled, since the new ID may reach the study only
            // after the dialog has closed.
            WorklistTab.Until(() => (string)WorklistTab.Study(sps)["PATIENT_ID"] == newId);
            // The issuer combos show the issuer's name.
            Assert.Equal("Hospital", issuerShown);
        }

        [Fact]
        public void Move_order_to_visit_moves_the_rows_order_to_the_patients_other_visit()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(203, "XR Heel 3023");
            // The order behind the new study is the one to be moved.
            decimal order = Convert.ToDecimal(WorklistTab.Study(sps)["ORDER_KEY"]);
            // That order is first put on visit 303, so the move that follows has to change its
            // visit.
            Velneto.LandeTor.Datastore.RISDataStore.getInstance().changeOrderVisit(order, 303);
            // The other visit holds an order of its own.
            decimal other = WorklistTab.NewStudy(203, "XR Heel 3024");
            // The second study's order is put on visit 3001, giving the patient another visit that
            // already holds an order, which the move dialog can target.
            Velneto.LandeTor.Datastore.RISDataStore.getInstance().changeOrderVisit(Convert.ToDecimal(WorklistTab.Study(other)["ORDER_KEY"]), 3001);
            WorklistTab.Select(form, sps);

            using (Dialogs dialogs = new Dialogs(f =>
            {
                // Only the order-to-visit dialog is driven; every other dialog is answered OK.
                if (f is Velneto.LandeTor.UI.Main_Components.RISShell.OrdertoVisitDialog)
                {
                    AllControls(f).OfType<Button>().Single(b => b.Name == "btnAddOrder").PerformClick();
                    AllControls(f).OfType<Button>().Single(b => b.Name == "btnOK").PerformClick();
                    // The dialog's own result, set by its OK button, is returned so that the
                    // dialog ends as it would for the user.
                    return f.DialogResult;
                }
                return DialogResult.OK;
            }))
            {
                NavItemLauncher.Instance.Launch("Move Order to Visit");
                WorklistTab.Pump(500);
                Assert.Single(dialogs.Seen);
            }
            // VISIT_KEY of the moved study must now be 3001, the other visit's key.
            Assert.Equal(3001m, Convert.ToDecimal(WorklistTab.Study(sps)["VISIT_KEY"]));
        }

        [Fact]
        public void Set_technologist_offers_only_the_users_who_may_sign_in_and_writes_the_chosen_one_into_the_study()
        {
            BaseWorkListForm form = WorklistTab.Open("Reading WL", Session.Radiologist);
            // 3004 is an existing row on the Reading worklist, opened as the radiologist.
            WorklistTab.Select(form, 3004m);
            string[] offered = null;
            using (Dialogs dialogs = new Dialogs(f =>
            {
                ComboBox technologist = AllControls(f).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox>().FirstOrDefault();
                if (technologist != null)
                {
                    // The dynamic filter narrows the list as it drops down.
                    typeof(ComboBox).GetMethod("OnDropDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(technologist, new object[] { EventArgs.Empty });
                    // The items are data row views, and their RESOURCE_ID values are the users
                    // offered after filtering.
                    offered = technologist.Items.Cast<System.Data.DataRowView>().Select(r => r["RESOURCE_ID"].ToString()).ToArray();
                    // Setting SelectedValue picks the technologist by key 12, which the final
                    // assert expects to be stored.
                    technologist.SelectedValue = 12m;
                }
                return DialogResult.OK;
            }))
            {
                NavItemLauncher.Instance.Launch("Set Technologist");
                WorklistTab.Pump(500);
                Assert.Single(dialogs.Seen);
            }
            // TECH1 must be offered, while GONE1 and PORTER must be filtered out.
            Assert.Contains("TECH1", offered);
            Assert.DoesNotContain("GONE1", offered);
            Assert.DoesNotContain("PORTER", offered);
            // The chosen technologist's key is read back from the study's PPS details as
            // PRIMARY_TECH_PERSON_KEY.
            Assert.Equal(12m, Velneto.LandeTor.Datastore.RISDataStore.getInstance().getPPSDetailsAsDSC(3004m).ppsDetail.PPS[0].PRIMARY_TECH_PERSON_KEY);
        }
    }
}
