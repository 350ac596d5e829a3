using System;
using System.Collections.Generic;
using System.Linq;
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
                ContextAwareEditSchduleByOrder form = Screens.Open<ContextAwareEditSchduleByOrder>("Action=TabFocusOrCreate;Tab=ScheduleByOrder", Screens.Study(4007m));
                    Assert.Equal("", Screens.Book(form, new DateTime(2026, 12, 16, 8, 0, 0)));
                                Screens.Click(form, "Save");
            }
            
            var sps = RISDataStore.getInstance().getSPSDetails(4007m).spsDetail.SPS.Single();
            Assert.Equal(new DateTime(2026, 12, 16, 8, 0, 0), sps.START_DATETIME);
            Assert.Equal(2m, sps.STATUS_KEY);
        }

        [Fact]
        public void Update_schedule_moves_the_appointment()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditSchedule form = Screens.Open<ContextAwareEditSchedule>("Action=TabFocusOrCreate;Tab=UpdateSchedule", Screens.Study(4008m));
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
                ContextAwareEditSchedule form = Screens.Open<ContextAwareEditSchedule>("Action=TabFocusOrCreate;Tab=UpdateSchedule", Screens.Study(4014m));
                Assert.Contains("already booked", Screens.Book(form, new DateTime(2026, 12, 10, 9, 10, 0)));
                Screens.Click(form, "Save");
            }
            Assert.Equal(new DateTime(2026, 12, 18, 10, 0, 0), RISDataStore.getInstance().getSPSDetails(4014m).spsDetail.SPS.Single().START_DATETIME);
        }
    
        [Fact]
        public void A_booking_while_the_modality_is_closed_is_refused()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareEditSchedule form = Screens.Open<ContextAwareEditSchedule>("Action=TabFocusOrCreate;Tab=UpdateSchedule", Screens.Study(4013m));
                Screens.Book(form, new DateTime(2026, 12, 22, 9, 0, 0));
                Screens.Click(form, "Save");
            }
            Assert.Contains(seen, s => s.Contains("The modality is closed"));
            Assert.Equal(new DateTime(2026, 12, 17, 10, 0, 0), RISDataStore.getInstance().getSPSDetails(4013m).spsDetail.SPS.Single().START_DATETIME);
        }
    }
}
