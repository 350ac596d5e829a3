using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using RIS.Tests.Support;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class ResourceCalendarTests
    {
        [Fact]
        public void The_resource_calendar_shows_the_studies_a_picked_resource_attends()
        {
            Screens.Shell(Session.Scheduler);
            // What the program loads after its login.
            ProcedureCodePickerCtr.LookupTables_Load();
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ResourceCalendar calendar = Screens.Open<ResourceCalendar>("Action=TabFocusOrCreate;Tab=ResourceAvailabilityViewer");
                // The user picks Dr Porter and the week of 2026-12-21.
                TextBoxSearch resource = AllControls(calendar).OfType<TextBoxSearch>().Single(t => t.Name == "tbsResName");
                Assert.True(resource.Enabled);
                resource.SelectedKey = 11011m;
                AllControls(calendar).OfType<VelnetoDateTimePicker>().Single(d => d.Name == "dtpToDate").Value = new DateTime(2026, 12, 21);
                AllControls(calendar).OfType<VelnetoDateTimePicker>().Single(d => d.Name == "dtpFromDate").Value = new DateTime(2026, 12, 21);
                Application.DoEvents();
                UltraDayView day = AllControls(calendar).OfType<UltraDayView>().Single();
                Appointment study = day.CalendarInfo.Appointments.Cast<Appointment>().Single();
                Assert.Equal("CT Chest", study.Subject);
                Assert.Equal(new TimeSpan(10, 0, 0), study.StartDateTime.TimeOfDay);
                Assert.Contains("Porter Paul (Referring physician)", (string)study.Tag);
            }
            Assert.Empty(seen);
        }

        [Fact]
        public void The_resource_schedule_lists_the_studies_of_the_picked_person_on_the_day()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                var view = Screens.Launch<Velneto.LandeTor.UI.Main_Components.ResourceCalendar.ResourceScheduleView>("Resource Schedule");
                // The user picks Dr Porter and 2026-12-21, then Apply.
                Member<ComboBox>(view, "cbxPerson").SelectedValue = 11011m;
                Member<VelnetoDateTimePicker>(view, "dtDate").Value = new DateTime(2026, 12, 21);
                Member<Button>(view, "btnApply").PerformClick();
                var grid = Member<Infragistics.Win.UltraWinGrid.UltraGrid>(view, "ugModalityUsage");
                System.Data.DataRow study = ((System.Data.DataTable)grid.DataSource).Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal("CT Chest", study["Study"]);
                Assert.Equal(new TimeSpan(10, 0, 0), study["Time"]);
                Assert.Equal(20m, study["Duration"]);
            }
            Assert.Empty(seen);
        }
    }
}
