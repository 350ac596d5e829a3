using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ScheduleTemp;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class DailyExceptionTests
    {
        /// <summary>The user picks the scheduling group and its CT chest study, then Next.</summary>
        private static DialogResult PickStudy(AddEditSchedulingException aDialog, decimal aGroup = 4001m)
        {
            // The dialog stays open under the editor; it is answered once.
            if (aDialog.Tag != null)
                return DialogResult.None;
            aDialog.Tag = "picked";
            Member<ComboBox>(aDialog, "cmbSchedulingGroup").SelectedValue = aGroup;
            DataGridView source = AllControls(aDialog).OfType<DataGridView>().First();
            Session.PumpUntil(() => source.Rows.Count > 0, 2000);
            source.Rows.Cast<DataGridViewRow>().First(r => 11002m.Equals(((DataRowView)r.DataBoundItem)["SPS_CODE_KEY"])).Selected = true;
            AllControls(aDialog).OfType<Button>().First(b => b.Text == ">").PerformClick();
            // Next opens the editor as a dialog of its own: it is pressed once this answer is done.
            aDialog.BeginInvoke(new MethodInvoker(Member<Button>(aDialog, "btnOK").PerformClick));
            return DialogResult.None;
        }

        /// <summary>The user opens the study's afternoon from 13:00 to 15:00, then OK.</summary>
        private static DialogResult OpenAfternoon(ScheduleExceptionEditor aEditor)
        {
            AllControls(Member<AvailabilityIndicators>(aEditor, "availabilityIndicators1")).OfType<RadioButton>().Single(r => 4001m.Equals(r.Tag)).Checked = true;
            UltraCalendarInfo info = Member<UltraCalendarInfo>(aEditor, "ultraCalendarInfo1");
            info.Appointments.Add(new Appointment(DateTime.Today.AddHours(13), DateTime.Today.AddHours(15)) { Owner = info.Owners["11002"] });
            Member<Button>(aEditor, "okButton").PerformClick();
            return DialogResult.None;
        }

        [Fact]
        public void A_daily_availability_exception_opens_an_afternoon_of_one_study()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f => f is AddEditSchedulingException ? PickStudy((AddEditSchedulingException)f) : f is ScheduleExceptionEditor ? OpenAfternoon((ScheduleExceptionEditor)f) : DialogResult.OK))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                CalendarViewContainer calendar = AllControls(viewer).OfType<CalendarViewContainer>().Single();
                // The user right-clicks the mammography room on 2026-12-24 and picks the menu item.
                calendar.CurrentCalendarView.CalandarClickedTime = new DateTime(2026, 12, 24, 9, 0, 0);
                calendar.CurrentCalendarView.ClickedModalityKey = 3m;
                calendar.CurrentCalendarView.DayView.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Add daily availability exception").PerformClick();
                Session.PumpUntil(() => seen.Count >= 2, 5000);
            }
            DataSet exceptions = RISDataStore.getInstance().getLookupTable("ScheduleException");
            DataRow exception = exceptions.Tables["SCHEDULE_EXCEPTION"].Select("MODALITY = 3 AND SPS_CODE_KEY = 11002").Single();
            Assert.Equal(new DateTime(2026, 12, 24), exception["EXCEPTION_DATE"]);
            Assert.Equal(4001m, exception["SCHEDULE_GROUP_KEY"]);
            DataRow[] items = exceptions.Tables["SCHEDULE_EXCEPTION_ITEM"].Select("SCHEDULE_EXCEPTION_KEY = " + exception["SCHEDULE_EXCEPTION_KEY"]);
            Assert.Contains(items, i => ((DateTime)i["FROM_TIME"]).TimeOfDay == new TimeSpan(13, 0, 0) && ((DateTime)i["TO_TIME"]).TimeOfDay == new TimeSpan(15, 0, 0) && 4001m.Equals(i["AVAILABILITY_INDICATOR_KEY"]));
            Assert.Contains(items, i => ((DateTime)i["FROM_TIME"]).TimeOfDay == new TimeSpan(8, 0, 0) && 4001m.Equals(i["AVAILABILITY_INDICATOR_KEY"]));
        }

        [Fact]
        public void A_daily_availability_exception_of_a_radiology_room_starts_from_the_rooms_weekday_template()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            List<Appointment> blocks = null;
            using (Screens.Answer(seen, f => f is AddEditSchedulingException ? PickStudy((AddEditSchedulingException)f, 1m) : f is ScheduleExceptionEditor ? Look((ScheduleExceptionEditor)f, out blocks) : DialogResult.OK))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                CalendarViewContainer calendar = AllControls(viewer).OfType<CalendarViewContainer>().Single();
                // The user right-clicks CT room 1 on Tuesday 2026-12-22 and picks the menu item.
                calendar.CurrentCalendarView.CalandarClickedTime = new DateTime(2026, 12, 22, 9, 0, 0);
                calendar.CurrentCalendarView.ClickedModalityKey = 1m;
                calendar.CurrentCalendarView.DayView.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Add daily availability exception").PerformClick();
                Session.PumpUntil(() => blocks != null, 5000);
            }
            Assert.DoesNotContain(seen, s => s.Contains("StrongTyping") || s.Contains("cast"));
            Appointment open = blocks.Single(a => 4001.Equals(a.Tag));
            Assert.Equal(new TimeSpan(8, 0, 0), open.StartDateTime.TimeOfDay);
            Assert.Equal(new TimeSpan(17, 0, 0), open.EndDateTime.TimeOfDay);
        }

        /// <summary>Takes the CT chest study's blocks that the editor shows, then Cancel.</summary>
        private static DialogResult Look(ScheduleExceptionEditor aEditor, out List<Appointment> aBlocks)
        {
            UltraCalendarInfo info = Member<UltraCalendarInfo>(aEditor, "ultraCalendarInfo1");
            aBlocks = info.Appointments.Cast<Appointment>().Where(a => a.Owner == info.Owners["11002"]).ToList();
            Member<Button>(aEditor, "cancelButton").PerformClick();
            return DialogResult.None;
        }
    }
}
