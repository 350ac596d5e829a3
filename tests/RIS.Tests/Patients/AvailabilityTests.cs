/*
 * Drives the scheduler's availability screens and checks their results in the client's lookup
 * tables or on the server. Exception dialogs for modalities and resources are filled through their
 * private controls and confirmed. The calendars are driven by setting the clicked time and
 * modality and then firing their context-menu items, so no real right-click is needed.
 * Screens.Answer hands each modal form to a callback: the callback either fills the form and
 * presses its OK itself, returning None, or returns a fixed answer for prompts, while seen
 * collects what was shown. FillException, OpenWithException and CtRoomDay hold the steps that
 * several tests repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class AvailabilityTests
    {
        /// <summary>Fills the exception dialog (modality, period, availability, reason) and presses its OK.</summary>
        private static DialogResult FillException(Form aDialog, decimal aModality, DateTime aFrom, DateTime aTo, string aReason)
        {
            // The two dialogs name their target list differently; a modality key or a person key
            // goes into SelectedValue in the same way.
            Member<ComboBox>(aDialog, aDialog is AddAvailabilityException ? "cmbModality" : "cmbResource").SelectedValue = aModality;
            Member<DateTimePicker>(aDialog, "dtpFrom").Value = aFrom;
            Member<DateTimePicker>(aDialog, "dtpTo").Value = aTo;
            // Every exception filled here gets the same availability value; the tests check the
            // modality or person, the start and the reason, not this value.
            Member<ComboBox>(aDialog, "cmbAvailability").SelectedValue = 4002m;
            Member<TextBox>(aDialog, "txtReason").Text = aReason;
            // Access-key markers are removed from the caption so "&OK" also matches; First throws
            // if the dialog has no OK button.
            AllControls(aDialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "OK").PerformClick();
            // The dialog's own OK button has already been pressed, so the callback gives no answer
            // of its own.
            return DialogResult.None;
        }

        [Fact]
        public void A_modality_availability_exception_is_added_and_kept_by_the_server()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            DateTime from = new DateTime(2026, 12, 21, 8, 0, 0);
            // Only the add dialog is filled, with a four-hour period; any other form that appears
            // gets OK.
            using (Screens.Answer(seen, f => f is AddAvailabilityException ? FillException(f, 2m, from, from.AddHours(4), "Service visit") : DialogResult.OK))
            {
                ContextAwareModalityAvailabilityException form = Screens.Launch<ContextAwareModalityAvailabilityException>("Modality Availability Exceptions");
                // The Add button opens AddAvailabilityException modally, and the answer callback
                // fills and confirms it before PerformClick returns.
                AllControls(form).OfType<Button>().First(b => b.Name == "btnAdd").PerformClick();
                // Lets the messages left by the save run before the lookup table is read.
                Application.DoEvents();
            }
            Modality modality = (Modality)RISDataStore.getInstance().GetLookupTable("Modality");
            // REASON is tested for null first because the typed row throws when a null column is
            // read. Single fails on zero or several matches, so the reason must appear on only one
            // row across the seed data and the other tests.
            var exception = modality.MODALITY_AVAILABLE_EXCEPTION.Single(r => !r.IsREASONNull() && r.REASON == "Service visit");
            Assert.Equal(2m, exception.MODALITY_KEY);
            Assert.Equal(from, exception.FROM_DATE);
        }
    
        [Fact]
        public void A_resource_availability_exception_is_added_and_kept_by_the_server()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            DateTime from = new DateTime(2026, 12, 23, 13, 0, 0);
            // The resource dialog gets a three-hour period, and its resource list is given a
            // person key.
            using (Screens.Answer(seen, f => f is AddResourceAvailabilityException ? FillException(f, 11011m, from, from.AddHours(3), "Course") : DialogResult.OK))
            {
                ContextAwareResourceAvailabilityException form = Screens.Launch<ContextAwareResourceAvailabilityException>("Resource Availability Exceptions");
                AllControls(form).OfType<Button>().First(b => b.Name == "btnAdd").PerformClick();
                Application.DoEvents();
            }
            ResourceAvailableException exceptions = (ResourceAvailableException)RISDataStore.getInstance().GetLookupTable("ResourceAvailableException");
            var exception = exceptions.RESOURCE_AVAILABLE_EXCEPTION.Single(r => !r.IsREASONNull() && r.REASON == "Course");
            // The key picked in the resource list comes back as the row's PERSON_KEY.
            Assert.Equal(11011m, exception.PERSON_KEY);
            Assert.Equal(from, exception.FROM_DATE);
        }

        /// <summary>Opens the modality exceptions screen with the exception selected (as a click on its row does).</summary>
        private static ContextAwareModalityAvailabilityException OpenWithException(decimal aExceptionKey)
        {
            ContextAwareModalityAvailabilityException form = Screens.Launch<ContextAwareModalityAvailabilityException>("Modality Availability Exceptions");
            // The selection is cleared so that only the row chosen by key is selected when an Edit
            // or Delete button runs.
            form.dgExceptions.Selected.Rows.Clear();
            // Calls the screen's private SelectDataRow with the exception key, as a click on that
            // row does. If the method is not found, GetMethod returns null and the Invoke throws.
            typeof(ContextAwareModalityAvailabilityException).GetMethod("SelectDataRow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { aExceptionKey });
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void A_modality_availability_exception_is_edited_and_another_deleted()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f =>
            {
                // Every form except the edit dialog is a prompt, such as the delete confirmation,
                // and gets Yes.
                if (!(f is AddAvailabilityException))
                    return DialogResult.Yes;
                // Only the reason is changed, so the saved dates must stay as seeded; the second
                // assertion below checks this.
                Member<TextBox>(f, "txtReason").Text = "Training moved";
                AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "OK").PerformClick();
                return DialogResult.None;
            }))
            {
                // Each step opens the screen again and selects its own exception before the button
                // is pressed.
                AllControls(OpenWithException(4002m)).OfType<Button>().First(b => b.Name == "btnEdit").PerformClick();
                Application.DoEvents();
                AllControls(OpenWithException(4003m)).OfType<Button>().First(b => b.Name == "btnDelete").PerformClick();
                Application.DoEvents();
            }
            Modality modality = (Modality)RISDataStore.getInstance().GetLookupTable("Modality");
            Assert.Equal("Training moved", modality.MODALITY_AVAILABLE_EXCEPTION.Single(r => r.MODALITY_AVAIL_EXCEPTION_KEY == 4002m).REASON);
            // The edit must keep the start date that was seeded for exception 4002.
            Assert.Equal(new DateTime(2026, 12, 28, 13, 0, 0), modality.MODALITY_AVAILABLE_EXCEPTION.Single(r => r.MODALITY_AVAIL_EXCEPTION_KEY == 4002m).FROM_DATE);
            Assert.DoesNotContain(modality.MODALITY_AVAILABLE_EXCEPTION, r => r.MODALITY_AVAIL_EXCEPTION_KEY == 4003m);
        }

        [Fact]
        public void The_exception_dialog_of_the_modality_availability_calendar_shows_its_dates_and_its_calendar_shows_the_days()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            string from = null, to = null;
            // A value of -1 marks that the callback has not yet run; the test waits below for a
            // value of 0 or more.
            int drawn = -1;
            using (Screens.Answer(seen, f =>
            {
                if (!(f is AddAvailabilityException))
                    return DialogResult.OK;
                DateTimePicker dtpTo = Member<DateTimePicker>(f, "dtpTo");
                // The picker texts are read before anything is clicked, so they show the dates the
                // dialog opened with.
                from = Member<DateTimePicker>(f, "dtpFrom").Text;
                to = dtpTo.Text;
                // The user clicks the To picker's arrow; what its calendar draws in the rows of the days.
                System.Drawing.Rectangle arrow = Member<System.Drawing.Rectangle>(dtpTo, "drop_down_arrow_rect");
                // A left mouse-down at the centre of the picker's private arrow rectangle opens
                // its drop-down calendar, like a user's click.
                typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(dtpTo, new object[] { new MouseEventArgs(MouseButtons.Left, 1, arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2, 0) });
                MonthCalendar calendar = Member<MonthCalendar>(dtpTo, "month_calendar");
                Application.DoEvents();
                using (System.Drawing.Bitmap shot = new System.Drawing.Bitmap(calendar.Width, calendar.Height))
                {
                    calendar.DrawToBitmap(shot, new System.Drawing.Rectangle(System.Drawing.Point.Empty, calendar.Size));
                    // Counts dark pixels (R+G+B below 200) over the full width, in rows starting
                    // at a third of the height and running for two thirds of the height less 20.
                    // For example, a calendar 150 high is sampled in rows 50 to 129.
                    drawn = Enumerable.Range(0, calendar.Width).SelectMany(x => Enumerable.Range(calendar.Height / 3, calendar.Height * 2 / 3 - 20).Select(y => shot.GetPixel(x, y)))
                        .Count(c => c.R + c.G + c.B < 200);
                }
                // Cancel closes the dialog without saving, so this test adds no exception.
                return DialogResult.Cancel;
            }))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                var calendar = AllControls(viewer).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer>().Single();
                // The user right-clicks MR room 1 on 2026-12-30 at 14:00 and picks the menu item.
                calendar.CurrentCalendarView.CalandarClickedTime = new DateTime(2026, 12, 30, 14, 0, 0);
                calendar.CurrentCalendarView.ClickedModalityKey = 2m;
                calendar.CurrentCalendarView.DayView.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Add modality availability exception").PerformClick();
                // The dialog is modal, so this waits up to 5000 until its callback has stored a
                // count.
                Session.PumpUntil(() => drawn >= 0, 5000);
            }
            // The dialog must start at the clicked time and end one hour later.
            Assert.Equal("12/30/2026 14:00", from);
            Assert.Equal("12/30/2026 15:00", to);
            // Day numbers in black, not only the blank rows and the circle around today.
            Assert.True(drawn > 100, "dark pixels in the calendar's days: " + drawn);
        }

        [Fact]
        public void An_exception_removed_in_the_modality_availability_calendar_is_removed_on_the_server()
        {
            Screens.Shell(Session.Scheduler);
            // An exception of MR room 1 from 10:00 to 12:00 on 2027-01-05, as another workstation saved it.
            System.Type type = typeof(RISDataStore).Assembly.GetType("RISServer.ServerDatabase");
            // Inserts the row straight into the server's database through reflection on its
            // singleton, bypassing the client, and reads back the key the server gave it.
            decimal key = (decimal)((System.Data.DataRow)type.GetMethod("Insert").Invoke(Member<object>(type, "Instance"), new object[] { "MODALITY_AVAILABLE_EXCEPTION", new Dictionary<string, object> {
                { "MODALITY_KEY", 2m }, { "FROM_DATE", new DateTime(2027, 1, 5, 10, 0, 0) }, { "TO_DATE", new DateTime(2027, 1, 5, 12, 0, 0) }, { "AVAILABILITY_INDICATOR_KEY", 4002m }, { "REASON", "Visit" } } }))["MODALITY_AVAIL_EXCEPTION_KEY"];
            // The inserted row never passed through the client, so its Modality lookup table is
            // updated here before the calendar reads it.
            RISDataStore.getInstance().updateLookupTable(new Modality());
            List<string> seen = new List<string>();
            // Every prompt, including the delete confirmation, is answered Yes.
            using (Screens.Answer(seen, f => DialogResult.Yes))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                var calendar = AllControls(viewer).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer>().Single();
                // The user right-clicks MR room 1 at 11:00 that day, picks the menu item and answers Yes.
                calendar.CurrentCalendarView.CalandarClickedTime = new DateTime(2027, 1, 5, 11, 0, 0);
                calendar.CurrentCalendarView.ClickedModalityKey = 2m;
                calendar.CurrentCalendarView.DayView.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Remove modality availability exception").PerformClick();
                Application.DoEvents();
            }
            // Exactly one confirmation must have been shown, so the removal asked once and did not
            // repeat.
            Assert.Single(seen, s => s.Contains("Are you sure you want to delete the selected Modality Availability Exception?"));
            // ServerRow reads the server's table, so this proves the removal reached the server
            // and not only the client's copy.
            Assert.Null(ServerRow("MODALITY_AVAILABLE_EXCEPTION", "MODALITY_AVAIL_EXCEPTION_KEY", key));
        }

        /// <summary>The user picks the scheduling group and the day, and checks CT room 1 only (or the modality given); what the calendar shows.</summary>
        private static List<Infragistics.Win.UltraWinSchedule.Appointment> CtRoomDay(Control aViewer, DateTime aDay, string aModality = "1")
        {
            var calendar = AllControls(aViewer).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer>().Single();
            // The first combo box in the calendar is the scheduling-group list.
            ComboBox groups = AllControls(calendar).OfType<ComboBox>().First();
            groups.SelectedValue = 1m;
            // Setting SelectedValue in code does not raise SelectionChangeCommitted, which
            // WinForms raises only for user changes, so the protected method is invoked to run the
            // calendar's handler.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(groups, new object[] { EventArgs.Empty });
            AllControls(calendar).OfType<DateTimePicker>().First().Value = aDay;
            // Only the given modality key is checked, so the view shows that one room.
            calendar.ModalityTree.CheckMultipleModalities(new[] { aModality });
            Application.DoEvents();
            // Returns every appointment in the day view, whatever its owner; callers filter by
            // Owner.Key.
            return calendar.CurrentCalendarView.DayView.CalendarInfo.Appointments.Cast<Infragistics.Win.UltraWinSchedule.Appointment>().ToList();
        }

        [Fact]
        public void The_modality_availability_calendar_shows_the_closed_time_of_the_day()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                var shown = CtRoomDay(viewer, new DateTime(2026, 12, 22));
                // The closed time must be drawn for owner "1" from 8:00, with the subject
                // "Maintenance".
                Assert.Contains(shown, a => a.Subject == "Maintenance" && a.StartDateTime == new DateTime(2026, 12, 22, 8, 0, 0) && a.Owner.Key == "1");
            }
            // No form or message may have been shown while the calendar loaded.
            Assert.Empty(seen);
        }

        [Fact]
        public void The_modality_availability_calendar_draws_an_exception_of_the_afternoon_for_its_hours()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                // The seeded exception of MR room 1, 13:00 to 17:00, does not cover noon.
                var shown = CtRoomDay(viewer, new DateTime(2026, 12, 28), "2");
                // The exception must be drawn from 13:00 to 17:00 as it is saved, and must not be
                // stretched or moved to noon.
                Assert.Contains(shown, a => a.Owner.Key == "2" && a.StartDateTime == new DateTime(2026, 12, 28, 13, 0, 0) && a.EndDateTime == new DateTime(2026, 12, 28, 17, 0, 0));
            }
            Assert.Empty(seen);
        }

        [Fact]
        public void A_booking_double_clicked_in_the_modality_availability_calendar_opens_update_schedule_whose_move_the_calendar_then_shows()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ModalityAvailabilityViewer viewer = Screens.Launch<ModalityAvailabilityViewer>("Modality Availability");
                CtRoomDay(viewer, new DateTime(2026, 12, 15));
                var view = AllControls(viewer).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewBase>().Single(v => v.Visible);
                // The booking of study 4008, as the calendar shows it now.
                Func<Infragistics.Win.UltraWinSchedule.Appointment> shown = () => Member<Dictionary<Infragistics.Win.UltraWinSchedule.Appointment, decimal>>(view, "mStudies").Single(b => b.Value == 4008m).Key;
                var booking = shown();
                var day = view.DayView;
                var shell = Velneto.LandeTor.UI.Views.RISShellView.getInstance();
                // The open windows are noted first, so the window that the double-click opens can
                // be told apart from them.
                var before = shell.MdiChildren.ToList();
                // The user clicks the booking, then double-clicks it.
                day.EnsureTimeSlotVisible(booking.StartDateTime, true);
                // Scans the day view on a 4-pixel grid for the first point over the booking; First
                // throws if the booking is not drawn there.
                System.Drawing.Point at = Enumerable.Range(0, day.Width / 4).SelectMany(x => Enumerable.Range(0, day.Height / 4).Select(y => new System.Drawing.Point(x * 4, y * 4)))
                    .First(p => day.GetAppointmentFromPoint(p) == booking);
                System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // The mouse-down selects the booking, and the double-click handler then opens the
                // selected one.
                day.GetType().GetMethod("OnMouseDown", flags).Invoke(day, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
                typeof(Control).GetMethod("OnDoubleClick", flags).Invoke(day, new object[] { EventArgs.Empty });
                Application.DoEvents();
                // Single fails unless exactly one new edit-schedule window is open and not
                // disposed.
                var schedule = shell.MdiChildren.OfType<Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareEditSchedule>().Single(f => !f.IsDisposed && !before.Contains(f));
                Assert.Equal(4008m, schedule.CurrentContext.SPSID);
                // The user moves the study to 15:00 and saves; the calendar comes back to the front.
                Assert.Equal("", Screens.Book(schedule, new DateTime(2026, 12, 15, 15, 0, 0)));
                Screens.Click(schedule, "Save");
                // The result of the wait is not asserted; the check below fails if the calendar
                // did not take the move.
                Session.PumpUntil(() => schedule.IsDisposed, 3000);
                Assert.Equal(new DateTime(2026, 12, 15, 15, 0, 0), shown().StartDateTime);
            }
            Assert.Empty(seen);
        }

        [Fact]
        public void The_modality_schedule_shows_the_studies_booked_that_day()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ModalityScheduleViewer viewer = Screens.Launch<ModalityScheduleViewer>("Modality Schedule");
                var shown = CtRoomDay(viewer, new DateTime(2026, 12, 21));
                // The booking must appear as a 20-minute slot from 10:00 to 10:20, owned by room
                // "1".
                Assert.Contains(shown, a => a.Subject == "CT Chest" && a.StartDateTime == new DateTime(2026, 12, 21, 10, 0, 0) && a.EndDateTime == new DateTime(2026, 12, 21, 10, 20, 0) && a.Owner.Key == "1");
            }
            Assert.Empty(seen);
        }

        [Fact]
        public void A_resource_availability_exception_is_edited_and_another_deleted()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            using (Screens.Answer(seen, f =>
            {
                if (!(f is AddResourceAvailabilityException))
                    return DialogResult.Yes;
                Member<TextBox>(f, "txtReason").Text = "Away, moved";
                AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "OK").PerformClick();
                return DialogResult.None;
            }))
            {
                // Each pair holds an exception key and the button to press on it: the first is
                // edited, the second deleted.
                foreach (var step in new[] { Tuple.Create(4001m, "btnEdit"), Tuple.Create(4002m, "btnDelete") })
                {
                    // The user clicks the exception's row, then the button.
                    ContextAwareResourceAvailabilityException form = Screens.Launch<ContextAwareResourceAvailabilityException>("Resource Availability Exceptions");
                    // The rbAll option is clicked before any row is selected, so the selection is
                    // made in the list the screen then shows.
                    AllControls(form).OfType<RadioButton>().First(b => b.Name == "rbAll").PerformClick();
                    Application.DoEvents();
                    form.dgExceptions.Selected.Rows.Clear();
                    // Selects the row by key through the screen's private SelectDataRow, as a
                    // click on the row does.
                    typeof(ContextAwareResourceAvailabilityException).GetMethod("SelectDataRow", any).Invoke(form, new object[] { step.Item1 });
                    AllControls(form).OfType<Button>().First(b => b.Name == step.Item2).PerformClick();
                    Application.DoEvents();
                }
            }
            ResourceAvailableException exceptions = (ResourceAvailableException)RISDataStore.getInstance().GetLookupTable("ResourceAvailableException");
            // The edited row must carry the new reason, and the deleted key must be gone from the
            // client's table.
            Assert.Equal("Away, moved", exceptions.RESOURCE_AVAILABLE_EXCEPTION.Single(r => r.RESOURCE_AVAIL_EXCEPTION_KEY == 4001m).REASON);
            Assert.DoesNotContain(exceptions.RESOURCE_AVAILABLE_EXCEPTION, r => r.RESOURCE_AVAIL_EXCEPTION_KEY == 4002m);
        }
    }
}
