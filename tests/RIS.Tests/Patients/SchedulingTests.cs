/*
 * Exercises the two scheduling screens opened from worklist rows. Each test runs a row action,
 * books a start time through a shared helper that returns any booking message, and saves. It then
 * reads the stored step back from the datastore. A refusal shows up both as a returned or
 * collected message and as the stored start time keeping its seeded value. One test also sets a
 * duration through the Set Fields action and waits for the worklist row to show it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Patients
{
    public class SchedulingTests
    {
        [Fact]
        public void Schedule_by_order_books_the_study_and_marks_it_scheduled()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                // The row action on study 4007 opens the schedule-by-order form for it. An empty
                // string from Book means the slot was taken without any message.
                ContextAwareEditSchduleByOrder form = Screens.RowAction<ContextAwareEditSchduleByOrder>("Ordered WL", Session.Scheduler, 4007m, "Schedule Order");
                Assert.Equal("", Screens.Book(form, new DateTime(2026, 12, 16, 8, 0, 0)));
                Screens.Click(form, "Save");
            }
            var sps = RISDataStore.getInstance().getSPSDetails(4007m).spsDetail.SPS.Single();
            Assert.Equal(new DateTime(2026, 12, 16, 8, 0, 0), sps.START_DATETIME);
            // After the save, the step must hold the new start time and status key 2.
            Assert.Equal(2m, sps.STATUS_KEY);
        }

        [Fact]
        public void Scheduling_an_order_that_reviews_an_earlier_study_leaves_that_study_as_it_was()
        {
            Screens.Shell(Session.Scheduler);
            // A new order of Irwin, Ivy (P4003) that reviews her exam-done study 4016, as order 4015 does.
            decimal study = RIS.Tests.Worklists.WorklistTab.NewStudy(4003m, "CT Head");
            decimal orderKey = Convert.ToDecimal(RIS.Tests.Worklists.WorklistTab.Study(study)["ORDER_KEY"]);
            var order = RISDataStore.getInstance().getOrderDetail(orderKey);
            // Links the new order to study 4016 as a reviewed study.
            order.orderDetail.REVIEWED_STUDY.AddREVIEWED_STUDYRow(orderKey, 4016m, 1m, 5m);
            // The change is written back before the form opens, so the form loads an order that
            // already reviews 4016.
            RISDataStore.getInstance().orderUpdated(order);
            using (Screens.Answer(new List<string>()))
            {
                ContextAwareEditSchduleByOrder form = Screens.RowAction<ContextAwareEditSchduleByOrder>("Ordered WL", Session.Scheduler, study, "Schedule Order");
                Assert.Equal("", Screens.Book(form, new DateTime(2026, 12, 30, 10, 0, 0)));
                Screens.Click(form, "Save");
            }
            Assert.Equal(2m, RISDataStore.getInstance().getSPSDetails(study).spsDetail.SPS.Single().STATUS_KEY);
            // The reviewed study keeps status key 5. Saving the new order may change only its own
            // step.
            Assert.Equal(5m, RISDataStore.getInstance().getSPSDetails(4016m).spsDetail.SPS.Single().STATUS_KEY);
        }

        [Fact]
        public void Update_schedule_moves_the_appointment()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditSchedule form = Screens.RowAction<ContextAwareEditSchedule>("Scheduled WL", Session.Scheduler, 4008m, "Update Schedule");
                Assert.Equal("", Screens.Book(form, new DateTime(2026, 12, 15, 14, 0, 0)));
                Screens.Click(form, "Save");
            }
            Assert.Equal(new DateTime(2026, 12, 15, 14, 0, 0), RISDataStore.getInstance().getSPSDetails(4008m).spsDetail.SPS.Single().START_DATETIME);
        }

        [Fact]
        public void A_booking_over_another_booking_of_the_modality_is_refused()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditSchedule form = Screens.RowAction<ContextAwareEditSchedule>("Scheduled WL", Session.Scheduler, 4014m, "Update Schedule");
                // Book reports the clash at once. The Save that follows must still leave the
                // seeded start time as it was.
                Assert.Contains("already booked", Screens.Book(form, new DateTime(2026, 12, 10, 9, 10, 0)));
                Screens.Click(form, "Save");
            }
            // The start time still holds its seeded value, so nothing was stored.
            Assert.Equal(new DateTime(2026, 12, 18, 10, 0, 0), RISDataStore.getInstance().getSPSDetails(4014m).spsDetail.SPS.Single().START_DATETIME);
        }
    
        [Fact]
        public void A_booking_while_the_modality_is_closed_is_refused()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditSchedule form = Screens.RowAction<ContextAwareEditSchedule>("Scheduled WL", Session.Scheduler, 4013m, "Update Schedule");
                // Book's return is not checked here. The closed-modality refusal is looked for
                // among the collected dialog texts instead.
                Screens.Book(form, new DateTime(2026, 12, 22, 9, 0, 0));
                Screens.Click(form, "Save");
            }
            Assert.Contains(seen, s => s.Contains("The modality is closed"));
            Assert.Equal(new DateTime(2026, 12, 17, 10, 0, 0), RISDataStore.getInstance().getSPSDetails(4013m).spsDetail.SPS.Single().START_DATETIME);
        }

        [Fact]
        public void A_booking_against_a_site_rule_is_saved_on_a_warning_the_user_accepts_and_not_on_an_error()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            // The user goes on where the message asks (a warning); an error only has OK.
            using (Screens.Answer(seen, f => seen.Last().Contains("Do you wish to continue?") ? DialogResult.Yes : DialogResult.OK))
            {
                // Moves two seeded steps onto days that have a site rule. The test expects a
                // warning for 4031 and an error for 4032.
                foreach (var booking in new[] { Tuple.Create(4031m, new DateTime(2027, 1, 6, 9, 0, 0)), Tuple.Create(4032m, new DateTime(2027, 1, 7, 9, 0, 0)) })
                {
                    ContextAwareEditSchedule form = Screens.RowAction<ContextAwareEditSchedule>("Scheduled WL", Session.Scheduler, booking.Item1, "Update Schedule");
                    Assert.Equal("", Screens.Book(form, booking.Item2));
                    Screens.Click(form, "Save");
                    // The user gives up on a booking the rules refused.
                    form.Close();
                }
            }
            // The warning must offer to continue, and the error must not, which is how the two
            // kinds are told apart.
            Assert.Contains(seen, s => s.Contains("Epiphany: the CT room runs with one radiographer.") && s.Contains("Do you wish to continue?"));
            Assert.Contains(seen, s => s.Contains("Inventory day: no studies are booked.") && !s.Contains("Do you wish to continue?"));
            // Only the booking whose warning was accepted moves. 4032 keeps its seeded start.
            Assert.Equal(new DateTime(2027, 1, 6, 9, 0, 0), RISDataStore.getInstance().getSPSDetails(4031m).spsDetail.SPS.Single().START_DATETIME);
            Assert.Equal(new DateTime(2026, 12, 17, 12, 0, 0), RISDataStore.getInstance().getSPSDetails(4032m).spsDetail.SPS.Single().START_DATETIME);
        }

        [Fact]
        public void A_duration_set_with_set_fields_shows_in_the_studys_worklist_row()
        {
            var worklist = RIS.Tests.Worklists.WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = RIS.Tests.Worklists.WorklistTab.NewStudy(4006m, "CT Head, 45 minutes");
            RIS.Tests.Worklists.WorklistTab.Select(worklist, sps);
            // This Dialogs scope answers every form. The first TextBox found is treated as the
            // duration box, and dialogs without one are just confirmed with OK.
            using (new Dialogs(f =>
            {
                TextBox duration = Members.AllControls(f).OfType<TextBox>().FirstOrDefault();
                if (duration != null)
                    duration.Text = "45";
                return DialogResult.OK;
            }))
            {
                // Launching the nav item acts on the worklist row selected just before.
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Set Fields");
                // Until polls because the row updates only after the dialog closes. Comparing as
                // strings avoids depending on the DURATION column's numeric type.
                RIS.Tests.Worklists.WorklistTab.Until(() => RIS.Tests.Worklists.WorklistTab.Rows(worklist).Any(r => r["SPS_ID"].Equals(sps) && Convert.ToString(r["DURATION"]) == "45"));
            }
        }
    }
}
