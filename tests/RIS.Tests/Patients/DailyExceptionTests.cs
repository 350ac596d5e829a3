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
        /// <summary>The user picks the day clinic group and its CT chest study, then Next.</summary>
        private static DialogResult PickStudy(AddEditSchedulingException aDialog)
        {
            // The dialog stays open under the editor; it is answered once.
            if (aDialog.Tag != null)
                return DialogResult.None;
            aDialog.Tag = "picked";
            Member<ComboBox>(aDialog, "cmbSchedulingGroup").SelectedValue = 4001m;
            DataGridView source = AllControls(aDialog).OfType<DataGridView>().First();
            Session.PumpUntil(() => source.Rows.Count > 0, 2000);
            source.Rows[0].Selected = true;
            AllControls(aDialog).OfType<Button>().First(b => b.Text == ">").PerformClick();
            // Next opens the editor as a dialog of its own: it is pressed once this answer is done.
            aDialog.BeginInvoke(new MethodInvoker(Member<Button>(aDialog, "btnOK").PerformClick));
            return DialogResult.None;
        }

        /// <summary>The user opens the study's afternoon from 13:00 to 15:00, then OK.</summary>
        private static DialogResult OpenAfternoon(ScheduleExceptionEditor aEditor)
        {
            Member<AvailabilityIndicators>(aEditor, "availabilityIndicators1").SelectedRB = 4001m;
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
                ModalityAvailabilityViewer viewer = Screens.Open<ModalityAvailabilityViewer>("Action=TabFocusOrCreate;Tab=ModalityAvailabilityViewer");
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
    }
}
