/*
 * Drives the three order-and-schedule wizards, each a ContextAwareNewOrderSchedule, along one
 * shared path and checks the study each one books. OrderAndBook opens the wizard from the shell as
 * the scheduler and answers every dialog Yes. It fills step two, books a slot on CT room 1 at the
 * given start and presses the given button. StudiesOf then follows the patient's orders to their
 * worklist rows and the studies behind them, so each test can check start time, modality and
 * status. The out overload lets the referral test check which data window its step two uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class OrderScheduleTests
    {
        /// <summary>
        /// Opens the wizard, types the patient's ID (the new visit's order opens at once), fills the
        /// requesting physician and the visit's class, picks a study, its modality and start time,
        /// and presses the button; what the dialogs said.
        /// </summary>
        internal static List<string> OrderAndBook<T>(string aItem, string aPatientId, DateTime aStart, string aButton) where T : ContextAwareNewOrderSchedule
        {
            T form;
            // The form is dropped here; callers that need only the messages use this overload.
            return OrderAndBook(aItem, aPatientId, aStart, aButton, out form);
        }

        private static List<string> OrderAndBook<T>(string aItem, string aPatientId, DateTime aStart, string aButton, out T aForm) where T : ContextAwareNewOrderSchedule
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f => DialogResult.Yes))
            {
                T form = aForm = Screens.Launch<T>(aItem);
                System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // The lost-focus handler below is looked up on the base class
                // ContextAwareNewOrderSchedule, so the same lookup works for each derived wizard
                // type.
                Control pid = Member<Control>(form, "txtPID");
                pid.Text = aPatientId;
                // The user tabs out of the patient ID box.
                typeof(ContextAwareNewOrderSchedule).GetMethod("txtPID_LostFocus", any).Invoke(form, new object[] { pid, EventArgs.Empty });
                // Step two must become visible before its fields can be filled; the test pumps
                // messages for up to three seconds and fails if it never shows.
                Assert.True(Session.PumpUntil(() => form.dwcStep2.Visible, 3000));
                Screens.Fill(form.dwcStep2, "ORDERS", "REQUESTED_BY_RESOURCE_ID_KEY", 11011m);
                Screens.Fill(form.dwcStep2, "VISIT", "PATIENT_CLASS_KEY", 1m);
                NewOrderTests.AddProcedure(form.dwcStep2);
                var calendar = AllControls(form.dwcStep2).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr>().First();
                DataGridView grid = AllControls(calendar).OfType<DataGridView>().First();
                // The studies' grid has room for its columns beside the modality's bookings.
                calendar.PerformLayout();
                // Layout is forced first so the width check sees the grid's real size; all visible
                // columns must fit within the grid's width.
                Assert.True(grid.Width >= grid.Columns.GetColumnsWidth(DataGridViewElementStates.Visible));
                // The user picks CT room 1 in the study's modality cell.
                grid.CurrentCell = grid.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.OwningColumn.DataPropertyName == "MODALITY_KEY");
                // The cell is edited as a user would edit it: begin the edit to get the combo,
                // pick the exact item text, mark the cell dirty and end the edit, so the value is
                // committed to the bound row.
                grid.BeginEdit(true);
                ComboBox modality = (ComboBox)grid.EditingControl;
                modality.SelectedIndex = modality.FindStringExact("CT room 1");
                grid.NotifyCurrentCellDirty(true);
                grid.EndEdit();
                // The bound row must then hold modality key 1 for the picked room.
                Assert.Equal(1m, ((DataRowView)grid.Rows[0].DataBoundItem)["MODALITY_KEY"]);
                // Book must return an empty string for the slot at aStart; any other text fails
                // the test before the button is pressed.
                Assert.Equal("", Screens.Book(form.dwcStep2, aStart));
                Screens.Click(form, aButton);
            }
            // The list is returned after the scope ends, so it holds every message from the whole
            // run.
            return seen;
        }

        /// <summary>The studies of the patient's orders on the server; each one's worklist row (what the Scheduled worklist filters) has its status.</summary>
        private static List<DataRow> StudiesOf(decimal aPatientKey)
        {
            RISDataStore store = RISDataStore.getInstance();
            // Worklist rows are gathered across all of the patient's orders, flattened into one
            // list.
            List<DataRow> rows = store.getPatientVisitOrderList(aPatientKey).Tables["ORDERS"].Rows.Cast<DataRow>()
                .SelectMany(o => store.getSiteWorklistByOrder((decimal)o["ORDER_KEY"]).Tables[0].Rows.Cast<DataRow>()).ToList();
            // Each worklist row's SPS_ID is looked up for its study rows, so the studies come out
            // in the same order as the worklist rows.
            List<DataRow> studies = rows.SelectMany(w => store.getSPSDetails(Convert.ToDecimal(w["SPS_ID"])).spsDetail.SPS.Rows.Cast<DataRow>()).ToList();
            // Statuses must match pair by pair in that order, so no study disagrees with its
            // worklist row.
            Assert.Equal(studies.Select(s => s["STATUS_KEY"]), rows.Select(w => w["STATUS_KEY"]));
            return studies;
        }

        [Fact]
        public void Order_and_schedule_books_the_picked_study_on_a_new_order()
        {
            List<string> seen = OrderAndBook<ContextAwareNewOrderSchedule>("Order and Schedule", "P4015", new DateTime(2026, 12, 30, 9, 0, 0), "Save");
            Assert.Empty(seen);
            // Single shows that the new order booked exactly one study.
            DataRow study = StudiesOf(4015m).Single();
            Assert.Equal(new DateTime(2026, 12, 30, 9, 0, 0), study["START_DATETIME"]);
            Assert.Equal(1m, study["MODALITY_KEY"]);
            // Save without arriving leaves status 2, where the arrive test expects 3.
            Assert.Equal(2m, study["STATUS_KEY"]);
        }

        [Fact]
        public void Order_schedule_and_arrive_leaves_the_booked_study_arrived()
        {
            List<string> seen = OrderAndBook<ContextAwareNewOrderScheduleArrive>("Order, Schedule and Arrive", "P4016", new DateTime(2026, 12, 30, 11, 0, 0), "Arrive");
            Assert.Empty(seen);
            DataRow study = StudiesOf(4016m).Single();
            Assert.Equal(new DateTime(2026, 12, 30, 11, 0, 0), study["START_DATETIME"]);
            Assert.Equal(3m, study["STATUS_KEY"]);
        }

        [Fact]
        public void Referral_order_and_schedule_books_the_study_scheduled_without_arrive()
        {
            ContextAwareNewOrderScheduleReferring form;
            List<string> seen = OrderAndBook("Referral Order and Schedule", "P4017", new DateTime(2026, 12, 30, 13, 0, 0), "Save", out form);
            Assert.Empty(seen);
            Assert.Equal("NewOrderScheduleReferringStep2", form.dwcStep2.DataWindowName);
            DataRow study = StudiesOf(4017m).Single();
            Assert.Equal(new DateTime(2026, 12, 30, 13, 0, 0), study["START_DATETIME"]);
            // Status 2, as in the plain Save test, shows that the referral wizard booked the study
            // without arriving it.
            Assert.Equal(2m, study["STATUS_KEY"]);
        }
    }
}
