/*
 * Exercises the action screens opened from worklist rows: editing the patient and the order,
 * Financials, post-exam follow-up, signing orders, and editing an imported study. Each test opens
 * its screen through Screens.RowAction or Screens.Launch inside a Screens.Answer scope, whose
 * lambda picks how each dialog form is answered. After the scope closes, the test reads the result
 * back from RISDataStore. Several tests also check layout by testing that a control's middle point
 * lies within its parent and within the form, in screen coordinates so nesting does not matter.
 * PressOK answers the associate popup by clicking its own OK button.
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
    public class OrderTests
    {
        [Fact]
        public void Edit_patient_saves_the_new_name()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                // The screen opens on the worklist row keyed 4004; the same key is passed to
                // getPatientDetails to read the PERSON row back.
                ContextAwareEditPatient form = Screens.RowAction<ContextAwareEditPatient>("Ordered WL", Session.Scheduler, 4004m, "Edit Patient");
                Screens.Fill(form, "PERSON", "LAST_NAME", "Hallberg");
                Screens.Click(form, "Save");
            }
            // Only the stored last name is checked here; the message list is not.
            Assert.Equal("Hallberg", RISDataStore.getInstance().getPatientDetails(4004m).patientDetail.PERSON.Single().LAST_NAME);
        }

        [Fact]
        public void Edit_order_saves_the_changed_order()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditOrder form = Screens.RowAction<ContextAwareEditOrder>("Ordered WL", Session.Scheduler, 4004m, "Edit Order");
                Screens.Fill(form, "ORDERS", "REQUEST_DATETIME", new DateTime(2026, 12, 2, 10, 0, 0));
                // The user picks MR Knee among the procedures and adds it.
                ComboBox procedures = AllControls(form).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodeEdit>().Single().Controls.OfType<ComboBox>().Single();
                // FindIndex gives -1 if MR Knee is not listed, and a SelectedIndex of -1 clears
                // the choice, so a missing item leaves no procedure picked.
                procedures.SelectedIndex = procedures.Items.Cast<object>().ToList().FindIndex(i => procedures.GetItemText(i) == "MR Knee");
                AllControls(form).OfType<Button>().Single(b => b.Text == "Add").PerformClick();
                Screens.Click(form, "Save");
            }
            Assert.Empty(seen);
            var order = RISDataStore.getInstance().getOrderDetail(4004m);
            Assert.Equal(new DateTime(2026, 12, 2, 10, 0, 0), order.orderDetail.ORDERS.Single().REQUEST_DATETIME);
            // The added procedure is a new study of the order, ordered and on the worklist.
            var knee = order.spsDetail.SPS.Single(r => r.DESCRIPTION == "MR Knee");
            // The added study must carry procedure code key 11001.
            Assert.Equal(11001m, knee.SPS_CODE_KEY);
            // ServerRow reads the study's SITE_WORKLIST row directly, and its status must be 1.
            Assert.Equal(1m, ServerRow("SITE_WORKLIST", "SPS_ID", knee.SPS_ID)["STATUS_KEY"]);
        }

        [Fact]
        public void Financials_arrive_moves_the_study_to_arrived()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareFinancials form = Screens.RowAction<ContextAwareFinancials>("Scheduled WL", Session.Scheduler, 4009m, "Financials");
                Screens.Fill(form, "VISIT", "PATIENT_CLASS_KEY", 1m);
                Screens.Click(form, "Arrive");
            }
            // Status 3 is the same value the order-schedule-and-arrive test expects of an arrived
            // study.
            Assert.Equal(3m, RISDataStore.getInstance().getSPSDetails(4009m).spsDetail.SPS.Single().STATUS_KEY);
        }

        [Fact]
        public void Post_exam_follow_up_saves_the_study()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwarePostExamFollowUp form = Screens.RowAction<ContextAwarePostExamFollowUp>("Exam Done WL", Session.Radiologist, 4010m, "Post Exam Follow-up");
                Screens.Fill(form, "SPS", "DESCRIPTION", "CT Head, follow-up booked");
                Screens.Click(form, "Save");
            }
            Assert.Equal("CT Head, follow-up booked", RISDataStore.getInstance().getSPSDetails(4010m).spsDetail.SPS.Single().DESCRIPTION);
        }
    
        [Fact]
        public void Sign_order_signs_the_order_as_the_verified_signer()
        {
            List<string> seen = new List<string>();
            // Signature verification dialogs are answered by Screens.Sign as the scheduler; every
            // other dialog is answered OK.
            using (Screens.Answer(seen, f => f is Velneto.LandeTor.UI.Main_Components.Base.Signature.SignatureVerification ? Screens.Sign(f, Session.Scheduler) : DialogResult.OK))
            {
                ContextAwareSignOrder form = Screens.RowAction<ContextAwareSignOrder>("Ordered WL", Session.Scheduler, 4005m, "Sign Order");
                // The screen fills its tab, and its buttons lie inside their bar, where the user sees them.
                Control sign = AllControls(form).OfType<Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton>().First(b => b.DisplayText == "Sign");
                // The form's size must equal its parent's client area, which shows that it fills
                // the tab.
                Assert.Equal(form.Parent.ClientSize, form.Size);
                // Screen coordinates are compared because the button, its bar and the form are
                // nested; if the middle point falls outside either rectangle, the check fails.
                System.Drawing.Point middle = sign.PointToScreen(new System.Drawing.Point(sign.Width / 2, sign.Height / 2));
                Assert.True(sign.Parent.RectangleToScreen(sign.Parent.ClientRectangle).Contains(middle) && form.RectangleToScreen(form.ClientRectangle).Contains(middle));
                // Verification is launched before Sign is clicked, and the answering lambda
                // handles the dialog it raises.
                AllControls(form).OfType<Velneto.LandeTor.UI.Main_Components.Base.SignatureControl>().Single().launchSignatureVerification();
                Screens.Click(form, "Sign");
            }
            var order = RISDataStore.getInstance().getOrderDetail(4005m).orderDetail.ORDERS.Single();
            // The order's signer must be the resource key of the current user context.
            Assert.Equal(Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().resourceID_key, order.SIGNED_BY_RESOURCE_ID_KEY);
        }

        [Fact]
        public void Edit_import_study_associates_an_exam_of_the_history_and_arrives_the_imported_study()
        {
            List<string> seen = new List<string>();
            // The associate popup is closed by its own OK button through PressOK; every other
            // dialog is answered OK.
            using (Screens.Answer(seen, f => f is AssociateToCurrentStudyPopup ? PressOK(f) : DialogResult.OK))
            {
                ContextAwareEditImportStudy form = Screens.RowAction<ContextAwareEditImportStudy>("Ordered WL", Session.Scheduler, 4015m, "Edit Import Study");
                // The user right-clicks the examined study 4016 in the patient history pane.
                var history = AllControls(form).OfType<Velneto.LandeTor.UI.Views.BaseWorkListControl>().Single();
                // The history grid fills after the screen opens, so the test waits up to three
                // seconds for more than one row.
                Session.PumpUntil(() => history.ultraGrid1.Rows.Count > 1, 3000);
                // 4016m.Equals compares against a boxed value, so the row matches only when the
                // cell holds a decimal 4016.
                var row = history.ultraGrid1.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().First(r => 4016m.Equals(r.Cells["SPS_ID"].Value));
                // Selection is cleared, and the row is made both selected and active, so the
                // context menu acts on study 4016 alone.
                history.ultraGrid1.Selected.Rows.Clear();
                row.Selected = true;
                history.ultraGrid1.ActiveRow = row;
                ContextMenuStrip menu = history.ultraGrid1.ContextMenuStrip;
                // The menu is shown at a point inside the grid and messages are pumped, so its
                // opening work runs before Enabled is read.
                menu.Show(history.ultraGrid1, new System.Drawing.Point(10, 10));
                Application.DoEvents();
                ToolStripItem associate = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Associate to Current Study");
                Assert.True(associate.Enabled);
                associate.PerformClick();
                menu.Close();
                // After the associate click, the test waits until a message is recorded before it
                // presses Save.
                Session.PumpUntil(() => seen.Count > 0, 3000);
                Screens.Click(form, "Save");
            }
            // Exactly one message is recorded over the whole run.
            Assert.Single(seen);
            // Afterwards 4016 is the import order's reviewed study, the imported study 4015 has
            // status 3, and study 4016 has status 5.
            Assert.Equal(4016m, RISDataStore.getInstance().getImportStudyOrderDetail(4015m).orderDetail.REVIEWED_STUDY.Single().SPS_ID);
            Assert.Equal(3m, RISDataStore.getInstance().getSPSDetails(4015m).spsDetail.SPS.Single().STATUS_KEY);
            Assert.Equal(5m, RISDataStore.getInstance().getSPSDetails(4016m).spsDetail.SPS.Single().STATUS_KEY);
        }

        [Fact]
        public void The_patient_history_pane_of_edit_import_study_fills_its_pane_and_shows_the_reviewed_study()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditImportStudy form = Screens.RowAction<ContextAwareEditImportStudy>("Ordered WL", Session.Scheduler, 4015m, "Edit Import Study");
                var history = AllControls(form).OfType<Velneto.LandeTor.UI.Views.BaseWorkListControl>().Single();
                Session.PumpUntil(() => history.ultraGrid1.Rows.Count > 1, 3000);
                Panel pane = Member<Panel>(form, "pnlForPatientHistory");
                // The pane's bounds must equal its parent's display rectangle, so it fills the
                // space left for it.
                Assert.Equal(pane.Parent.DisplayRectangle, pane.Bounds);
                // Both studies of the patient (the imported and the reviewed one) are seen whole.
                Assert.True(AllControls(history.ultraGrid1).OfType<DataGridView>().Single().DisplayedRowCount(false) >= 2);
                form.Close();
            }
        }

        [Fact]
        public void The_patient_history_pane_of_edit_order_shows_the_status_of_each_study()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditOrder form = Screens.RowAction<ContextAwareEditOrder>("Ordered WL", Session.Scheduler, 4004m, "Edit Order");
                var grid = AllControls(form).OfType<Velneto.LandeTor.UI.Views.BaseWorkListControl>().Single().ultraGrid1;
                // The grid loads after the screen opens, so the test waits up to three seconds for
                // its first row.
                Session.PumpUntil(() => grid.Rows.Count > 0, 3000);
                // The row is matched by its SPS_ID converted to decimal, and the text shown in its
                // STATUS cell must read Ordered.
                Assert.Equal("Ordered", grid.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Single(r => Convert.ToDecimal(r.Cells["SPS_ID"].Value) == 4004m).Cells["STATUS"].Text);
                form.Close();
            }
        }

        [Fact]
        public void Sign_orders_signature_check_box_is_seen_in_its_button_bar()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareSignOrder form = Screens.RowAction<ContextAwareSignOrder>("Ordered WL", Session.Scheduler, 4004m, "Sign Order");
                // The shell as on the user's screen (1600x1000).
                Velneto.LandeTor.UI.Views.RISShellView.getInstance().Size = new System.Drawing.Size(1595, 995);
                // The check box is a field of the signature control, fetched by its name chkSign.
                Control box = Member<Control>(AllControls(form).OfType<Velneto.LandeTor.UI.Main_Components.Base.SignatureControl>().Single(), "chkSign");
                // Its middle lies in the signature control and in the screen, once the screen is laid out.
                Func<System.Drawing.Point> middle = () => box.PointToScreen(new System.Drawing.Point(box.Width / 2, box.Height / 2));
                // Layout settles after the resize, so the check is retried for up to three seconds
                // until the box's middle lies inside both its parent's client area and the form's.
                Assert.True(Session.PumpUntil(() => box.Parent.RectangleToScreen(box.Parent.ClientRectangle).Contains(middle()) && form.RectangleToScreen(form.ClientRectangle).Contains(middle()), 3000));
                form.Close();
            }
        }

        private static DialogResult PressOK(Form aPopup)
        {
            // The popup's own OK button is clicked so its handler runs; None is then returned as
            // the answer.
            Member<Button>(aPopup, "btnOK").PerformClick();
            return DialogResult.None;
        }

        [Fact]
        public void Sign_and_next_signs_the_order_and_moves_on_to_the_next_study_of_the_worklist()
        {
            // The worklist is opened and two new studies are made from 4005, so there is a next
            // study after the first; the first one is then selected so Sign Order opens on it.
            var worklist = RIS.Tests.Worklists.WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal first = RIS.Tests.Worklists.WorklistTab.NewStudy(4005m, "CT Chest, to sign 4005a");
            RIS.Tests.Worklists.WorklistTab.NewStudy(4005m, "CT Chest, to sign 4005b");
            RIS.Tests.Worklists.WorklistTab.Select(worklist, first);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f => f is Velneto.LandeTor.UI.Main_Components.Base.Signature.SignatureVerification ? Screens.Sign(f, Session.Scheduler) : DialogResult.OK))
            {
                ContextAwareSignOrder form = Screens.Launch<ContextAwareSignOrder>("Sign Order");
                // Launch opens on the selected worklist row, so the context must start at the
                // first new study.
                Assert.Equal(first, form.CurrentContext.SPSID);
                Screens.Fill(form, "ORDERS", "REQUESTED_BY_RESOURCE_ID_KEY", 11011m);
                Screens.Fill(form, "ORDERS", "ORG_STRUCTURE_KEY", 1m);
                AllControls(form).OfType<Velneto.LandeTor.UI.Main_Components.Base.SignatureControl>().Single().launchSignatureVerification();
                var signNext = Member<Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton>(form, "btnSignNext");
                // DoClick is called directly on the Sign and Next button, with the button itself
                // as sender.
                signNext.DoClick(signNext, EventArgs.Empty);
                // Messages are pumped for up to three seconds until the context's SPS_ID changes;
                // the assert after it checks that the change happened.
                Session.PumpUntil(() => form.CurrentContext.SPSID != first, 3000);
                Assert.NotEqual(first, form.CurrentContext.SPSID);
                // The user is done signing.
                form.Close();
            }
            // The first study's order key is read from its worklist row, and that order's signer
            // must be the current user.
            decimal order = Convert.ToDecimal(RIS.Tests.Worklists.WorklistTab.Study(first)["ORDER_KEY"]);
            Assert.Equal(Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().resourceID_key, RISDataStore.getInstance().getOrderDetail(order).orderDetail.ORDERS.Single().SIGNED_BY_RESOURCE_ID_KEY);
        }
    }
}
