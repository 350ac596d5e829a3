/*
 * Tests the resource calendar and resource schedule screens against seeded bookings. A shared
 * helper opens the calendar, picks a person and a seven-day range, presses next-range, and returns
 * the day view. The tests inspect that view's appointments or act on one through its context menu.
 * Every dialog is collected and must stay empty, so any unexpected message fails a test. The last
 * test reads the same booking from the resource schedule's grid through its DataTable.
 */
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
        /// <summary>Opens the calendar from its item, picks Dr Porter and the week of 2026-12-14, then steps a week on.</summary>
        private static UltraDayView PorterNextWeek(out ResourceCalendar aCalendar)
        {
            // The shell must exist before the lookup tables load and the calendar launches from
            // it.
            Screens.Shell(Session.Scheduler);
            // What the program loads after its login.
            ProcedureCodePickerCtr.LookupTables_Load();
            // The form goes back to callers through the out parameter, because they need it to
            // reach the date pickers.
            ResourceCalendar calendar = aCalendar = Screens.Launch<ResourceCalendar>("Resource Calendar");
            TextBoxSearch resource = AllControls(calendar).OfType<TextBoxSearch>().Single(t => t.Name == "tbsResName");
            // The person search must be enabled for the key assignment below to count as a user's
            // pick.
            Assert.True(resource.Enabled);
            resource.SelectedKey = 11011m;
            // The range spans seven days, so next-range is expected to move both ends by seven
            // days.
            AllControls(calendar).OfType<VelnetoDateTimePicker>().Single(d => d.Name == "dtpFromDate").Value = new DateTime(2026, 12, 14);
            AllControls(calendar).OfType<VelnetoDateTimePicker>().Single(d => d.Name == "dtpToDate").Value = new DateTime(2026, 12, 20);
            Member<Button>(calendar, "btnNextRange").PerformClick();
            // Pumps pending messages so the calendar reloads its appointments before the day view
            // is read.
            Application.DoEvents();
            return AllControls(calendar).OfType<UltraDayView>().Single();
        }

        [Fact]
        public void The_resource_calendar_steps_to_the_next_week_and_shows_the_studies_the_resource_attends()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ResourceCalendar calendar;
                UltraDayView day = PorterNextWeek(out calendar);
                // The from date is exactly seven days later than the one set, which shows the step
                // equals the width of the chosen range.
                Assert.Equal(new DateTime(2026, 12, 21), AllControls(calendar).OfType<VelnetoDateTimePicker>().Single(d => d.Name == "dtpFromDate").DateTime.Date);
                // Single fails if the next week has no booking for the person or more than one.
                Appointment study = day.CalendarInfo.Appointments.Cast<Appointment>().Single();
                Assert.Equal("CT Chest", study.Subject);
                Assert.Equal(new TimeSpan(10, 0, 0), study.StartDateTime.TimeOfDay);
                // The appointment's Tag carries the text naming each attending person with their
                // role.
                Assert.Contains("Porter Paul (Referring physician)", (string)study.Tag);
            }
            Assert.Empty(seen);
        }

        [Fact]
        public void Reschedule_on_a_booking_of_the_resource_calendar_opens_update_schedule_for_its_study()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                // Another patient's row is selected in a worklist.
                RIS.Tests.Worklists.WorklistTab.Select(RIS.Tests.Worklists.WorklistTab.Open("Ordered WL", Session.Scheduler), 4004m);
                ResourceCalendar calendar;
                UltraDayView day = PorterNextWeek(out calendar);
                // The user scrolls to the booking, right-clicks it and picks Reschedule.
                Appointment study = day.CalendarInfo.Appointments.Cast<Appointment>().Single();
                // The booking must be on screen before the hit scan below, or no point would
                // return it.
                day.EnsureTimeSlotVisible(study.StartDateTime, true);
                // Scans the view on a 4-pixel grid for the first point where
                // GetAppointmentFromPoint returns the booking. This finds it without knowing the
                // layout. First throws if no point hits it.
                System.Drawing.Point at = Enumerable.Range(0, day.Width / 4).SelectMany(x => Enumerable.Range(0, day.Height / 4).Select(y => new System.Drawing.Point(x * 4, y * 4)))
                    .First(p => day.GetAppointmentFromPoint(p) == study);
                // Puts the cursor over the booking before the menu opens, as a right-click there
                // would.
                Cursor.Position = day.PointToScreen(at);
                day.ContextMenuStrip.Show(day, at);
                day.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Reschedule").PerformClick();
                Application.DoEvents();
                // Takes the newest update-schedule form that is still open. It must carry the
                // booking's study ID and that patient's name, not the worklist selection's.
                var schedule = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareEditSchedule>().Last(f => !f.IsDisposed);
                Assert.Equal(4030m, schedule.CurrentContext.SPSID);
                Assert.Contains("Shaw, Tom", schedule.Text);
                schedule.Close();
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
                // Single requires exactly one study for the person on that day.
                System.Data.DataRow study = ((System.Data.DataTable)grid.DataSource).Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal("CT Chest", study["Study"]);
                Assert.Equal(new TimeSpan(10, 0, 0), study["Time"]);
                // Duration compares as a decimal and Time as a TimeSpan, so the grid's column
                // types matter to these asserts.
                Assert.Equal(20m, study["Duration"]);
            }
            Assert.Empty(seen);
        }
    }
}
