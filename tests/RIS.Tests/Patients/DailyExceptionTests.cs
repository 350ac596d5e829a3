/*
 * Tests daily availability exceptions opened from the modality availability calendar. Its menu
 * item leads to a scheduling-exception dialog, where PickStudy picks a group and one study, and
 * then to an editor, where OpenAfternoon drags an available block or Look records the blocks
 * shown. Both forms are modal and nested, so Screens.Answer calls back for each one. PickStudy
 * marks its dialog through Tag so that a later callback for the same dialog does nothing, and it
 * presses Next only after the callback returns. The saved rows are then read from the
 * ScheduleException lookup, and the editor's blocks are read from its calendar info.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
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
            // The mark is set before anything else, so that a callback reached again for this
            // dialog returns at once.
            aDialog.Tag = "picked";
            Member<ComboBox>(aDialog, "cmbSchedulingGroup").SelectedValue = aGroup;
            DataGridView source = AllControls(aDialog).OfType<DataGridView>().First();
            // The study list fills only after the group changes, so this waits up to 2000 for
            // rows.
            Session.PumpUntil(() => source.Rows.Count > 0, 2000);
            // The key is compared with decimal.Equals, so the bound value must be a decimal. First
            // throws if the group has no study with that code key.
            source.Rows.Cast<DataGridViewRow>().First(r => 11002m.Equals(((DataRowView)r.DataBoundItem)["SPS_CODE_KEY"])).Selected = true;
            // The ">" button moves the selected study across to the chosen side.
            AllControls(aDialog).OfType<Button>().First(b => b.Text == ">").PerformClick();
            // Next opens the editor as a dialog of its own: it is pressed once this answer is done.
            aDialog.BeginInvoke(new MethodInvoker(Member<Button>(aDialog, "btnOK").PerformClick));
            return DialogResult.None;
        }

        /// <summary>
        /// The user right-clicks the day, picks Available in the popup, drags from 13:00 to 15:00 down
        /// the free strip beside the study's blocks, then OK.
        /// </summary>
        private static DialogResult OpenAfternoon(ScheduleExceptionEditor aEditor)
        {
            UltraDayView day = Member<UltraDayView>(aEditor, "ultraDayView1");
            // Scrolls to noon so that the 13:00 to 15:00 slots are on screen for the point search.
            day.EnsureTimeSlotVisible(DateTime.Today.AddHours(12), true);
            // A free point of the time slot that starts (or, for the end of the drag, ends) at the time.
            Func<TimeSpan, bool, Point> at = (time, end) =>
            {
                // Scans from row 48 down, and from 20 pixels short of the right edge leftward to
                // column 61. It takes the first point whose slot starts (or ends) at the time and
                // has no appointment on it.
                for (int y = 48; y < day.Height; y++)
                    for (int x = day.Width - 20; x > 60; x--)
                    {
                        TimeSlot slot = day.GetTimeSlotFromPoint(new Point(x, y));
                        if (slot != null && (end ? slot.EndTime : slot.StartTime).TimeOfDay == time && day.GetAppointmentFromPoint(new Point(x, y)) == null)
                            return new Point(x, y + 2);
                    }
                throw new InvalidOperationException("no free point at " + time);
            };
            // With half-hour slots, for example, from lands in the 13:00 to 13:30 slot and to in
            // the 14:30 to 15:00 slot, so the drag covers 13:00 to 15:00.
            Point from = at(new TimeSpan(13, 0, 0), false), to = at(new TimeSpan(15, 0, 0), true);
            // The right-click opens the editor's availability popup.
            Raise(day, "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, from.X, from.Y, 0));
            AvailabilityIndicators popup = Member<AvailabilityIndicators>(aEditor, "popupAvailabilityIndicators");
            Session.PumpUntil(() => AllControls(popup).OfType<RadioButton>().Any(r => r.Visible), 2000);
            // Picks the option whose Tag is 4001m; Single fails if none or several have it.
            AllControls(popup).OfType<RadioButton>().Single(r => 4001m.Equals(r.Tag)).Checked = true;
            // The editor's own indicator control must follow the choice made in the popup, since
            // the drag below uses it.
            Assert.Equal(4001m, Member<AvailabilityIndicators>(aEditor, "availabilityIndicators1").SelectedRB);
            // The drag is played as a down, one move and an up, between the two points found
            // above.
            Raise(day, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Raise(day, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Raise(day, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            // The mouse is let go over the day: the view gives up the capture.
            Cursor.Position = day.PointToScreen(to);
            Raise(day, "OnMouseCaptureChanged", EventArgs.Empty);
            // OK saves the exception with the new block.
            Member<Button>(aEditor, "okButton").PerformClick();
            return DialogResult.None;
        }

        private static void Raise(Control aControl, string aMethod, EventArgs aArgs)
        {
            // MethodInfo.Invoke dispatches virtually, so a method taken from Control still runs
            // the override of the control passed in.
            typeof(Control).GetMethod(aMethod, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(aControl, new object[] { aArgs });
        }

        [Fact]
        public void A_daily_availability_exception_opens_an_afternoon_of_one_study()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            // The scheduling-exception dialog goes to PickStudy and the editor to OpenAfternoon;
            // any other form gets OK.
            using (Screens.Answer(seen, f => f is AddEditSchedulingException ? PickStudy((AddEditSchedulingException)f) : f is ScheduleExceptionEditor ? OpenAfternoon((ScheduleExceptionEditor)f) : DialogResult.OK))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                CalendarViewContainer calendar = AllControls(viewer).OfType<CalendarViewContainer>().Single();
                // The user right-clicks the mammography room on 2026-12-24 and picks the menu item.
                calendar.CurrentCalendarView.CalandarClickedTime = new DateTime(2026, 12, 24, 9, 0, 0);
                calendar.CurrentCalendarView.ClickedModalityKey = 3m;
                calendar.CurrentCalendarView.DayView.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Add daily availability exception").PerformClick();
                // Waits up to 5000 until both nested dialogs have been shown.
                Session.PumpUntil(() => seen.Count >= 2, 5000);
            }
            DataSet exceptions = RISDataStore.getInstance().getLookupTable("ScheduleException");
            // Single fails unless exactly one exception was saved for modality 3 and study code
            // 11002.
            DataRow exception = exceptions.Tables["SCHEDULE_EXCEPTION"].Select("MODALITY = 3 AND SPS_CODE_KEY = 11002").Single();
            Assert.Equal(new DateTime(2026, 12, 24), exception["EXCEPTION_DATE"]);
            Assert.Equal(4001m, exception["SCHEDULE_GROUP_KEY"]);
            // The items are those of that exception only, selected by its key.
            DataRow[] items = exceptions.Tables["SCHEDULE_EXCEPTION_ITEM"].Select("SCHEDULE_EXCEPTION_KEY = " + exception["SCHEDULE_EXCEPTION_KEY"]);
            Assert.Contains(items, i => ((DateTime)i["FROM_TIME"]).TimeOfDay == new TimeSpan(13, 0, 0) && ((DateTime)i["TO_TIME"]).TimeOfDay == new TimeSpan(15, 0, 0) && 4001m.Equals(i["AVAILABILITY_INDICATOR_KEY"]));
            // The closed block from 8:00 must remain as well, with the indicator 4001.
            Assert.Contains(items, i => ((DateTime)i["FROM_TIME"]).TimeOfDay == new TimeSpan(8, 0, 0) && 4001m.Equals(i["AVAILABILITY_INDICATOR_KEY"]));
            // The afternoon cut the closed rest of the day in two: no two blocks of the day overlap.
            var spans = items.Select(i => Tuple.Create(((DateTime)i["FROM_TIME"]).TimeOfDay, ((DateTime)i["TO_TIME"]).TimeOfDay)).OrderBy(t => t.Item1).ToList();
            // Sorted by start, each block must end no later than the next one starts. For example,
            // 8:00 to 13:00, 13:00 to 15:00 and 15:00 to 17:00 pass, because 13:00 ≤ 13:00 and
            // 15:00 ≤ 15:00.
            Assert.All(spans.Zip(spans.Skip(1), (a, b) => a.Item2 <= b.Item1), Assert.True);
        }

        [Fact]
        public void A_daily_availability_exception_of_a_radiology_room_starts_from_the_rooms_weekday_template()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            List<Appointment> blocks = null;
            // Here the study is picked in group 1m, and the editor is only looked at, then
            // cancelled.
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
            // No message may mention a typed-column null or a failed cast while the template
            // loads.
            Assert.DoesNotContain(seen, s => s.Contains("StrongTyping") || s.Contains("cast"));
            // The tag is compared as an int, so a decimal 4001 would not match; Single requires
            // exactly one such block.
            Appointment open = blocks.Single(a => 4001.Equals(a.Tag));
            // The block taken from the template must run from 8:00 to 17:00.
            Assert.Equal(new TimeSpan(8, 0, 0), open.StartDateTime.TimeOfDay);
            Assert.Equal(new TimeSpan(17, 0, 0), open.EndDateTime.TimeOfDay);
        }

        /// <summary>Takes the CT chest study's blocks that the editor shows, then Cancel.</summary>
        private static DialogResult Look(ScheduleExceptionEditor aEditor, out List<Appointment> aBlocks)
        {
            UltraCalendarInfo info = Member<UltraCalendarInfo>(aEditor, "ultraCalendarInfo1");
            // Only the appointments owned by "11002", the picked study's code key, are kept.
            aBlocks = info.Appointments.Cast<Appointment>().Where(a => a.Owner == info.Owners["11002"]).ToList();
            // Cancel closes the editor without saving anything.
            Member<Button>(aEditor, "cancelButton").PerformClick();
            return DialogResult.None;
        }
    }
}
