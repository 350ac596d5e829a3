/*
 * Draws a day-view calendar with one owner per modality key, showing each modality's booked
 * studies and its availability exceptions as appointments over VisibleDayCount days. LoadOwners
 * rebuilds everything. It clears the owners, the appointments and the appointment-to-SPS_ID map,
 * and selects the day range. Then, per modality, it adds study appointments and, day by day,
 * exception appointments clipped to that day. Mouse-down and double-click record the clicked time
 * slot and owner key, which GetAvailabltyExceptionForSelectedDate uses later, and a double-click
 * on a study raises AppointmentDoubleClicked with its SPS_ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer
{
    /// <summary>
    /// A calendar of modalities: one owner per modality, its booked studies and its
    /// availability exceptions as appointments, over VisibleDayCount days from the start date.
    /// </summary>
    public abstract class CalendarViewBase : UserControl
    {
        public UltraDayView DayView = new UltraDayView();
        /// <summary>
        /// Serves both as the day view's creation filter and as the source of exception rows; what
        /// it has read is kept across loads until ClearCache.
        /// </summary>
        protected readonly ExceptionIndicatorDay mExceptions = new ExceptionIndicatorDay();
        /// <summary>
        /// Holds only study appointments and their SPS_ID; exception appointments are never added,
        /// so double-clicking one raises nothing.
        /// </summary>
        private readonly Dictionary<Appointment, decimal> mStudies = new Dictionary<Appointment, decimal>();

        /// <summary>The scheduling group last loaded.</summary>
        public decimal lastModSchedUsedForCaching;

        /// <summary>The time slot last clicked.</summary>
        public DateTime CalandarClickedTime = DateTime.Now;

        /// <summary>The modality last clicked.</summary>
        public decimal ClickedModalityKey;

        public event Action<decimal> AppointmentDoubleClicked;

        protected CalendarViewBase()
        {
            DayView.Dock = DockStyle.Fill;
            DayView.CalendarInfo = new UltraCalendarInfo();
            DayView.CreationFilter = mExceptions;
            // Recorded on every mouse-down, so the context menu actions that follow see the slot
            // and modality just clicked.
            DayView.MouseDown += delegate { RememberClick(); };
            DayView.DoubleClick += delegate
            {
                RememberClick();
                // When several appointments are selected only the first one counts.
                Appointment selected = DayView.CalendarInfo.SelectedAppointments.Count > 0 ? DayView.CalendarInfo.SelectedAppointments[0] : null;
                decimal spsId;
                if (selected != null && mStudies.TryGetValue(selected, out spsId) && AppointmentDoubleClicked != null)
                {
                    AppointmentDoubleClicked(spsId);
                }
            };
            Controls.Add(DayView);
        }

        /// <summary>
        /// Number of days LoadOwners shows from the start date; with 7, a Monday start covers
        /// Monday through Sunday.
        /// </summary>
        protected abstract int VisibleDayCount { get; }

        public decimal SpsCodeKey { get; set; }

        /// <summary>
        /// Keeps the previous values when no slot is selected or the active owner's key is not a
        /// number; owner keys are the modality keys added in LoadOwners, so they normally parse.
        /// </summary>
        private void RememberClick()
        {
            if (DayView.SelectedTimeSlotRange != null)
            {
                CalandarClickedTime = DayView.SelectedTimeSlotRange.StartDateTime;
            }
            decimal key;
            if (DayView.ActiveOwner != null && decimal.TryParse(DayView.ActiveOwner.Key, NumberStyles.Any, CultureInfo.InvariantCulture, out key))
            {
                ClickedModalityKey = key;
            }
        }

        /// <summary>
        /// Shows the modalities (by key) from the start date.
        /// </summary>
        public void LoadOwners(decimal aModalityScheduleGroupKey, IEnumerable<string> aModalityKeys, DateTime aStart)
        {
            lastModSchedUsedForCaching = aModalityScheduleGroupKey;
            UltraCalendarInfo info = DayView.CalendarInfo;
            // Appointments, owners and the SPS_ID map are cleared together, so no old appointment
            // stays in the map after it leaves the calendar.
            info.Appointments.Clear();
            info.Owners.Clear();
            mStudies.Clear();
            DataSet modalityLookup = RISDataStore.getInstance().getLookupTable("Modality") as DataSet;
            DateTime from = aStart.Date;
            // The end is exclusive: a start of 10:30 on the 5th with 7 days gives from = the 5th
            // at midnight and to = the 12th at midnight.
            DateTime to = from.AddDays(VisibleDayCount);
            info.SelectedDateRanges.Clear();
            for (DateTime day = from; day < to; day = day.AddDays(1))
            {
                info.SelectedDateRanges.Add(day);
            }
            foreach (string key in aModalityKeys)
            {
                // Throws FormatException when a key is not an invariant-culture number.
                decimal modalityKey = decimal.Parse(key, CultureInfo.InvariantCulture);
                // The owner caption falls back to the key itself when the Modality lookup, its
                // table or the row is missing.
                DataRow modality = modalityLookup == null || !modalityLookup.Tables.Contains("MODALITY") ? null : modalityLookup.Tables["MODALITY"].Select("MODALITY_KEY = " + key).FirstOrDefault();
                Owner owner = info.Owners.Add(key, modality == null ? key : Convert.ToString(modality["DESCRIPTION"]));
                SPSList studies = RISDataStore.getInstance().getModalitySPSListByDateRange(from, to, modalityKey);
                if (studies != null && studies.Tables.Count > 0)
                {
                    DataTable table = studies.Tables[0];
                    // Run on the table before any row is read, since each row's EndDateColumn is
                    // read below.
                    AppointmentCalendarCtr.AddEndDate(table);
                    // Deleted rows and rows without a start time are skipped.
                    foreach (DataRow study in table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull("START_DATETIME")))
                    {
                        DateTime start = Convert.ToDateTime(study["START_DATETIME"]);
                        // Example: a study starting 09:00 with no end, or with an end at or before
                        // 09:00, is drawn from 09:00 to 09:15.
                        DateTime end = study.IsNull(AppointmentCalendarCtr.EndDateColumn) || Convert.ToDateTime(study[AppointmentCalendarCtr.EndDateColumn]) <= start ? start.AddMinutes(15) : Convert.ToDateTime(study[AppointmentCalendarCtr.EndDateColumn]);
                        Appointment appointment = new Appointment(start, end);
                        appointment.Subject = table.Columns.Contains("DESCRIPTION") ? Convert.ToString(study["DESCRIPTION"]) : "";
                        appointment.Owner = owner;
                        info.Appointments.Add(appointment);
                        if (table.Columns.Contains("SPS_ID") && !study.IsNull("SPS_ID"))
                        {
                            mStudies[appointment] = Convert.ToDecimal(study["SPS_ID"]);
                        }
                    }
                }
                for (DateTime day = from; day < to; day = day.AddDays(1))
                {
                    // The query runs from one tick after this day's midnight to one tick before
                    // the next, which is the inside of the day.
                    foreach (DataRow exception in mExceptions.GetExceptions(modalityKey, day.AddTicks(1), day.AddDays(1).AddTicks(-1)))
                    {
                        DateTime start = Convert.ToDateTime(exception["FROM_DATE"]);
                        DateTime end = Convert.ToDateTime(exception["TO_DATE"]);
                        // Clipped to the day: an exception from Monday 14:00 to Wednesday 10:00
                        // becomes Monday 14:00 to Tuesday 00:00 for Monday, and Tuesday 00:00 to
                        // Wednesday 00:00 for Tuesday.
                        Appointment closed = new Appointment(start < day ? day : start, end > day.AddDays(1) ? day.AddDays(1) : end);
                        closed.Subject = exception.Table.Columns.Contains("REASON") ? Convert.ToString(exception["REASON"]) : "";
                        closed.Owner = owner;
                        info.Appointments.Add(closed);
                    }
                }
            }
        }

        /// <summary>
        /// Forgets the availability exceptions read, so the next load reads them again.
        /// </summary>
        public void ClearCache()
        {
            mExceptions.ClearCache();
        }

        public decimal GetSelectedSpsCodeKey()
        {
            // Returns the key the container last set on this view.
            return SpsCodeKey;
        }

        /// <summary>
        /// The availability exceptions of the clicked modality that cover the clicked time.
        /// </summary>
        public DataRow[] GetAvailabltyExceptionForSelectedDate()
        {
            // The cache is emptied first, so the rows come from a fresh read and the next
            // LoadOwners reads again as well.
            mExceptions.ClearCache();
            return mExceptions.GetExceptions(ClickedModalityKey, CalandarClickedTime);
        }
    }
}
