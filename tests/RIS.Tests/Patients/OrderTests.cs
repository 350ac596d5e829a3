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
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditPatient form = Screens.Open<ContextAwareEditPatient>("Action=TabFocusOrCreate;Tab=EditPatient", new RISContext { PatientPK = 4002m });
                Screens.Fill(form, "PERSON", "LAST_NAME", "Hallberg");
                Screens.Click(form, "Save");
            }
            Assert.Equal("Hallberg", RISDataStore.getInstance().getPatientDetails(4002m).patientDetail.PERSON.Single().LAST_NAME);
        }

        [Fact]
        public void Edit_order_saves_the_changed_order()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditOrder form = Screens.Open<ContextAwareEditOrder>("Action=TabFocusOrCreate;Tab=EditOrder", Screens.Study(4004m));
                Screens.Fill(form, "ORDERS", "REQUEST_DATETIME", new DateTime(2026, 12, 2, 10, 0, 0));
                Screens.Click(form, "Save");
            }
            Assert.Equal(new DateTime(2026, 12, 2, 10, 0, 0), RISDataStore.getInstance().getOrderDetail(4004m).orderDetail.ORDERS.Single().REQUEST_DATETIME);
        }

        [Fact]
        public void Financials_arrive_moves_the_study_to_arrived()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareFinancials form = Screens.Open<ContextAwareFinancials>("Action=TabFocusOrCreate;Tab=Financials", Screens.Study(4009m));
                Screens.Fill(form, "VISIT", "PATIENT_CLASS_KEY", 1m);
                Screens.Click(form, "Arrive");
            }
            Assert.Equal(3m, RISDataStore.getInstance().getSPSDetails(4009m).spsDetail.SPS.Single().STATUS_KEY);
        }

        [Fact]
        public void Post_exam_follow_up_saves_the_study()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwarePostExamFollowUp form = Screens.Open<ContextAwarePostExamFollowUp>("Action=TabFocusOrCreate;Tab=PostExam", Screens.Study(4010m));
                Screens.Fill(form, "SPS", "DESCRIPTION", "CT Head, follow-up booked");
                Screens.Click(form, "Save");
            }
            Assert.Equal("CT Head, follow-up booked", RISDataStore.getInstance().getSPSDetails(4010m).spsDetail.SPS.Single().DESCRIPTION);
        }
    
        [Fact]
        public void Sign_order_signs_the_order_as_the_verified_signer()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f => f is Velneto.LandeTor.UI.Main_Components.Base.Signature.SignatureVerification ? Screens.Sign(f, Session.Scheduler) : DialogResult.OK))
            {
                ContextAwareSignOrder form = Screens.Open<ContextAwareSignOrder>("Action=TabFocusOrCreate;Tab=SignOrder", Screens.Study(4005m));
                AllControls(form).OfType<Velneto.LandeTor.UI.Main_Components.Base.SignatureControl>().Single().launchSignatureVerification();
                Screens.Click(form, "Sign");
            }
            var order = RISDataStore.getInstance().getOrderDetail(4005m).orderDetail.ORDERS.Single();
            Assert.Equal(Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().resourceID_key, order.SIGNED_BY_RESOURCE_ID_KEY);
        }

        [Fact]
        public void Edit_import_study_saves_the_order_and_arrives_the_imported_study()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditImportStudy form = Screens.Open<ContextAwareEditImportStudy>("Action=TabFocusOrCreate;Tab=EditImportStudy", Screens.Study(4015m));
                Assert.Equal(4016m, form.CurrentContext.DSC.orderDetail.REVIEWED_STUDY.Single().SPS_ID);
                Screens.Fill(form, "ORDERS", "REQUEST_DATETIME", new DateTime(2026, 12, 4, 10, 0, 0));
                Screens.Click(form, "Save");
            }
            Assert.Empty(seen);
            Assert.Equal(new DateTime(2026, 12, 4, 10, 0, 0), RISDataStore.getInstance().getOrderDetail(4015m).orderDetail.ORDERS.Single().REQUEST_DATETIME);
            Assert.Equal(3m, RISDataStore.getInstance().getSPSDetails(4015m).spsDetail.SPS.Single().STATUS_KEY);
        }

        [Fact]
        public void Sign_and_next_signs_the_order_and_moves_on_to_the_next_study_of_the_worklist()
        {
            var worklist = RIS.Tests.Worklists.WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal first = RIS.Tests.Worklists.WorklistTab.NewStudy(4005m, "CT Chest, to sign 4005a");
            RIS.Tests.Worklists.WorklistTab.NewStudy(4005m, "CT Chest, to sign 4005b");
            RIS.Tests.Worklists.WorklistTab.Select(worklist, first);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f => f is Velneto.LandeTor.UI.Main_Components.Base.Signature.SignatureVerification ? Screens.Sign(f, Session.Scheduler) : DialogResult.OK))
            {
                ContextAwareSignOrder form = Screens.Open<ContextAwareSignOrder>("Action=TabFocusOrCreate;Tab=SignOrder;PullContextFromShell=true");
                Assert.Equal(first, form.CurrentContext.SPSID);
                Screens.Fill(form, "ORDERS", "REQUESTED_BY_RESOURCE_ID_KEY", 11011m);
                Screens.Fill(form, "ORDERS", "ORG_STRUCTURE_KEY", 1m);
                AllControls(form).OfType<Velneto.LandeTor.UI.Main_Components.Base.SignatureControl>().Single().launchSignatureVerification();
                var signNext = Member<Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton>(form, "btnSignNext");
                signNext.DoClick(signNext, EventArgs.Empty);
                Session.PumpUntil(() => form.CurrentContext.SPSID != first, 3000);
                Assert.NotEqual(first, form.CurrentContext.SPSID);
                // The user is done signing.
                form.Close();
            }
            decimal order = Convert.ToDecimal(RIS.Tests.Worklists.WorklistTab.Study(first)["ORDER_KEY"]);
            Assert.Equal(Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().resourceID_key, RISDataStore.getInstance().getOrderDetail(order).orderDetail.ORDERS.Single().SIGNED_BY_RESOURCE_ID_KEY);
        }
    }
}
