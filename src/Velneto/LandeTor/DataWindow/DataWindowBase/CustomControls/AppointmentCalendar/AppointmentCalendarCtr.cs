/*
 * A scheduling control: a grid lists the study rows of a bound DataView with their study, modality
 * and start time, and a side list shows the chosen modality's bookings for that day. Every edit,
 * rebind or static schedule-changed signal starts a check. The check copies the rows' key,
 * modality, start and duration on the UI thread, compares them with the modality's bookings for
 * each start day, and reports the first problem in a red label. A counter of pending checks drives
 * the started/ended events, so a screen can wait until every check has finished. Static helpers
 * add end times, build tooltips, and read the originally scheduled studies and their assigned
 * people.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.RISShortcuts;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar
{
    /// <summary>
    /// The scheduling field of a DataWindow: one line per study (SPS row) to pick its modality
    /// and start time, and the bookings of the chosen modality on that day. Each change is
    /// checked on a background thread against the modality's bookings (no overlap; a start time
    /// is required when ForceScheduled).
    /// </summary>
    public class AppointmentCalendarCtr : UserControl
    {
        #region Static

        /// <summary>The study whose appointment is being edited from a calendar (MinValue: none).</summary>
        public static decimal CurrentSPSIdContext = decimal.MinValue;

        /// <summary>
        /// These static events are shared by every calendar, so one Fire call reaches all open
        /// instances.
        /// </summary>
        public static event EventHandler ScheduleChanged;
        public static event EventHandler ExceptionsChanged;
        public static event EventHandler ScheduleExceptionsChanged;

        /// <summary>Tells every calendar that bookings changed.</summary>
        public static void FireScheduleChanged()
        {
            // Nothing happens when no calendar is subscribed.
            if (ScheduleChanged != null) ScheduleChanged(null, EventArgs.Empty);
        }

        /// <summary>Tells every calendar that modality availability exceptions changed.</summary>
        public static void FireExceptionsChanged()
        {
            if (ExceptionsChanged != null) ExceptionsChanged(null, EventArgs.Empty);
        }

        /// <summary>Tells every calendar that daily scheduling exceptions changed.</summary>
        public static void FireScheduleExceptionsChanged()
        {
            if (ScheduleExceptionsChanged != null) ScheduleExceptionsChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// A computed column that this class adds to a study table; the overlap check and the
        /// booking list read it.
        /// </summary>
        public const string EndDateColumn = "tmpEnd_DateTime";

        /// <summary>
        /// Adds to a study list the end time of each study (tmpEnd_DateTime: start plus DURATION minutes).
        /// </summary>
        public static void AddEndDate(DataTable aStudies)
        {
            // The column is added only once, so calling this again on the same table just
            // refreshes the values.
            if (!aStudies.Columns.Contains(EndDateColumn))
            {
                aStudies.Columns.Add(EndDateColumn, typeof(DateTime));
            }
            foreach (DataRow row in aStudies.Rows)
            {
                // Deleted rows are skipped because their current values cannot be read.
                // Unscheduled rows keep whatever end value they already had, which is null for a
                // freshly added column.
                if (row.RowState == DataRowState.Deleted || row.IsNull("START_DATETIME"))
                {
                    continue;
                }
                // With no DURATION column or a null duration the end equals the start. For
                // example, START_DATETIME 09:00 with DURATION 45 gives an end of 09:45.
                decimal minutes = aStudies.Columns.Contains("DURATION") && !row.IsNull("DURATION") ? Convert.ToDecimal(row["DURATION"]) : 0;
                row[EndDateColumn] = Convert.ToDateTime(row["START_DATETIME"]).AddMinutes((double)minutes);
            }
        }

        /// <summary>
        /// The tooltip of a booked study: patient, procedure and time.
        /// </summary>
        public static string CalendarEvents_calTimeSlots_ToolTipRequested(decimal aSPSID)
        {
            DataSetContainer dsc = RISDataStore.getInstance().getAppointmentDetails(aSPSID);
            // Without appointment details the tooltip is empty rather than an error.
            if (dsc == null || dsc.spsDetail == null)
            {
                return "";
            }
            // Only the first SPS row that is not deleted and the first PERSON row are used.
            DataRow sps = dsc.spsDetail.Tables["SPS"].Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
            DataRow person = dsc.patientDetail == null ? null : dsc.patientDetail.Tables["PERSON"].Rows.Cast<DataRow>().FirstOrDefault();
            List<string> lines = new List<string>();
            if (person != null)
            {
                lines.Add(string.Format("{0}, {1}", person["LAST_NAME"], person["FIRST_NAME"]));
            }
            if (sps != null)
            {
                lines.Add(StudyName(Convert.ToDecimal(sps["SPS_CODE_KEY"])));
                if (!sps.IsNull("START_DATETIME"))
                {
                    lines.Add(Convert.ToDateTime(sps["START_DATETIME"]).ToString("g", CultureInfo.CurrentCulture));
                }
            }
            // The lines are patient, study name and short date-time, each present only when its
            // data exists. For example, a study with no start time gives two lines.
            return string.Join(Environment.NewLine, lines.ToArray());
        }

        private static string StudyName(decimal aSPSCodeKey)
        {
            DataSet codes = RISDataStore.getInstance().getLookupTable("SPSCodes") as DataSet;
            // The code row is found with a DataTable.Select filter built from the key's text.
            DataRow code = codes == null || !codes.Tables.Contains("SPS_CODE") ? null : codes.Tables["SPS_CODE"].Select("SPS_CODE_KEY = " + aSPSCodeKey).FirstOrDefault();
            // When the code table or the row is missing, the numeric key itself serves as the
            // name.
            return code == null ? aSPSCodeKey.ToString() : Convert.ToString(code["DESCRIPTION"]);
        }

        /// <summary>
        /// The studies as they were scheduled when loaded (rows not added since).
        /// </summary>
        public static IEnumerable<DataRow> OriginalScheduledStudies(SPSDetail aSPSDetail)
        {
            if (aSPSDetail == null)
            {
                // A null detail gives an empty sequence, so callers can enumerate without a check.
                return new DataRow[0];
            }
            // Deleted rows stay in the result because they were part of the loaded schedule; only
            // rows added since loading are left out. ToList takes a snapshot at the time of the
            // call.
            return aSPSDetail.Tables["SPS"].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Added && r.RowState != DataRowState.Detached).ToList();
        }

        /// <summary>
        /// Reads the booking summary of the studies' modalities and gives back the people
        /// assigned to the studies when they were loaded.
        /// </summary>
        public static void LoadResourceBookingSummaryAndUpdateModalitySignature(SPSDetail aSPSDetail, out List<decimal> aOriginalPersonKeys)
        {
            // The out list is always a new, non-null list, even when no detail is given.
            aOriginalPersonKeys = new List<decimal>();
            if (aSPSDetail == null)
            {
                return;
            }
            DataTable references = aSPSDetail.Tables["SPS_PERSON_REFERENCE"];
            if (references != null && references.Columns.Contains("PERSON_KEY"))
            {
                foreach (DataRow row in references.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Added && r.RowState != DataRowState.Detached))
                {
                    // A deleted reference row can only be read through its Original version, so
                    // those rows still count as originally assigned people.
                    DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                    if (row["PERSON_KEY", version] != DBNull.Value)
                    {
                        aOriginalPersonKeys.Add(Convert.ToDecimal(row["PERSON_KEY", version]));
                    }
                }
            }
            // This call is reached only with a detail; it receives the original studies and people
            // gathered above.
            RISDataStore.getInstance().LoadSPSBookingSummaryAndUpdateModalitySignature(OriginalScheduledStudies(aSPSDetail), aOriginalPersonKeys, false);
        }

        #endregion

        private readonly DataGridView mStudies = new DataGridView();
        private readonly ListBox mBookings = new ListBox();
        private readonly Label mMessage = new Label();
        private DataView mView;
        /// <summary>
        /// The number of checks queued or running. It is raised on the UI thread and lowered in
        /// EndValidation, or on the worker when the control is gone. It is changed with Interlocked
        /// because both threads touch it.
        /// </summary>
        private int mRunningValidations;

        /// <summary>
        /// This is raised for every check that starts, so it can fire several times before one
        /// ended event.
        /// </summary>
        public event EventHandler OnValidationThreadStarted;
        /// <summary>
        /// This is raised only when the pending count falls back to zero.
        /// </summary>
        public event EventHandler OnValidationThreadsEnded;

        /// <summary>Shortcut targets of the calendar, merged into the screen's shortcuts.</summary>
        public Dictionary<ShortcutsEnums.ShortcutAction, object> calendarShorcutsDictionary = new Dictionary<ShortcutsEnums.ShortcutAction, object>();

        public AppointmentCalendarCtr()
        {
            Height = 260;
            mStudies.Dock = DockStyle.Fill;
            mStudies.AutoGenerateColumns = false;
            mStudies.AllowUserToAddRows = false;
            mStudies.AllowUserToDeleteRows = false;
            mStudies.RowHeadersVisible = false;
            // A changed time is the study's at once (the row edit ends), so a save sees it.
            mStudies.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e)
            {
                DataRowView study = e.RowIndex >= 0 ? mStudies.Rows[e.RowIndex].DataBoundItem as DataRowView : null;
                if (study != null && study.IsEdit)
                {
                    study.EndEdit();
                }
                StartValidation();
            };
            // Committing as soon as a cell turns dirty makes a combo pick raise CellValueChanged
            // at once, without leaving the cell.
            mStudies.CurrentCellDirtyStateChanged += delegate { if (mStudies.IsCurrentCellDirty) mStudies.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            mStudies.SelectionChanged += delegate { ShowBookings(); };
            mStudies.DataError += delegate(object sender, DataGridViewDataErrorEventArgs e)
            {
                // Grid data errors are never thrown; only a committed combo pick is acted on, and
                // any other error is dropped silently.
                e.ThrowException = false;
                // A name picked in a lookup column that the grid cannot take back as the code's key: the study takes the key.
                ComboBox picked = mStudies.EditingControl as ComboBox;
                if (picked != null && picked.SelectedValue != null && (e.Context & DataGridViewDataErrorContexts.Commit) != 0)
                {
                    ((DataRowView)mStudies.Rows[e.RowIndex].DataBoundItem).Row[mStudies.Columns[e.ColumnIndex].DataPropertyName] = picked.SelectedValue;
                    mStudies.CancelEdit();
                    StartValidation();
                }
            };
            // A lookup column shows a code's name.
            mStudies.CellFormatting += delegate(object sender, DataGridViewCellFormattingEventArgs e)
            {
                DataGridViewComboBoxColumn column = e.ColumnIndex >= 0 ? mStudies.Columns[e.ColumnIndex] as DataGridViewComboBoxColumn : null;
                // This scans the column's lookup view for the row whose key equals the cell value.
                // When none matches, the cell shows its raw value.
                DataRowView code = column == null ? null : Codes(column).FirstOrDefault(c => c[column.ValueMember].Equals(e.Value));
                if (code != null)
                {
                    e.Value = Convert.ToString(code[column.DisplayMember]);
                    e.FormattingApplied = true;
                }
            };
            mBookings.Dock = DockStyle.Right;
            mBookings.Width = 220;
            mMessage.Dock = DockStyle.Bottom;
            mMessage.ForeColor = Color.DarkRed;
            mMessage.Height = 18;
            // Docking lays out the later-added list at the right edge and the label at the bottom
            // before the grid fills the remaining space.
            Controls.Add(mStudies);
            Controls.Add(mBookings);
            Controls.Add(mMessage);
            ScheduleChanged += Calendar_ScheduleChanged;
            // The instance unsubscribes from the static event when disposed, since the static
            // event would otherwise keep a reference to the control.
            Disposed += delegate { ScheduleChanged -= Calendar_ScheduleChanged; };
        }

        private void Calendar_ScheduleChanged(object sender, EventArgs e)
        {
            // A signal that arrives before the handle exists, or after disposal, is ignored,
            // because BeginInvoke needs a live handle.
            if (!IsDisposed && IsHandleCreated)
            {
                // The check is posted to the control's thread because StartValidation reads the
                // DataView and the grid.
                BeginInvoke(new MethodInvoker(StartValidation));
            }
        }

        #region Screen settings

        private bool mHideCalendar;

        /// <summary>Hides the bookings of the modality; only the studies are shown.</summary>
        public bool HideCalendar
        {
            get { return mHideCalendar; }
            set
            {
                mHideCalendar = value;
                // ShowBookings also returns early while this is set, so the hidden list stays
                // empty.
                mBookings.Visible = !value;
            }
        }

        /// <summary>Every study must get a start time.</summary>
        public bool ForceScheduled { get; set; }

        /// <summary>A walk-in may be booked over an existing booking.</summary>
        public bool AllowBookingInCloseTimeForWalkin { get; set; }

        /// <summary>
        /// Puts the settings a GUI action gives back to their defaults before the action's own
        /// values apply.
        /// </summary>
        public void ResetGUIActionDrivenParameters()
        {
            // The context is static, so this clears it for every calendar, not only this one.
            CurrentSPSIdContext = decimal.MinValue;
            mMessage.Text = "";
        }

        #endregion

        #region Data

        /// <summary>
        /// Shows the studies of the view (SPS rows) and lets the user schedule them.
        /// </summary>
        public void Bind(DataView aStudies)
        {
            mView = aStudies;
            // Columns are rebuilt on each bind, so a table without a column simply gets no grid
            // column for it.
            mStudies.Columns.Clear();
            if (aStudies == null)
            {
                // With no view bound, StartValidation and ShowBookings have nothing to work on.
                mStudies.DataSource = null;
                return;
            }
            DataTable table = aStudies.Table;
            if (table.Columns.Contains("SPS_CODE_KEY"))
            {
                DataSet codes = RISDataStore.getInstance().getLookupTable("SPSCodes") as DataSet;
                // The study column is read-only; the modality column below can be changed.
                mStudies.Columns.Add(LookupColumn("SPS_CODE_KEY", "Study", codes, "SPS_CODE", "DESCRIPTION", true));
            }
            if (table.Columns.Contains("MODALITY_KEY"))
            {
                DataSet modalities = RISDataStore.getInstance().getLookupTable("Modality") as DataSet;
                mStudies.Columns.Add(LookupColumn("MODALITY_KEY", "Modality", modalities, "MODALITY", "DESCRIPTION", false));
            }
            if (table.Columns.Contains("START_DATETIME"))
            {
                mStudies.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "START_DATETIME", HeaderText = "Start", Width = 130 });
            }
            mStudies.DataSource = aStudies;
            StartValidation();
        }

        private static DataGridViewColumn LookupColumn(string aColumn, string aHeader, DataSet aLookup, string aTable, string aDisplay, bool aReadOnly)
        {
            // When the lookup is missing, the column shows the raw key in a text box instead of a
            // combo.
            if (aLookup == null || !aLookup.Tables.Contains(aTable))
            {
                return new DataGridViewTextBoxColumn { DataPropertyName = aColumn, HeaderText = aHeader, ReadOnly = aReadOnly };
            }
            DataTable table = aLookup.Tables[aTable];
            return new DataGridViewComboBoxColumn
            {
                DataPropertyName = aColumn,
                HeaderText = aHeader,
                DataSource = new DataView(table),
                ValueMember = aColumn,
                DisplayMember = table.Columns.Contains(aDisplay) ? aDisplay : aColumn,
                ReadOnly = aReadOnly,
                Width = 160
            };
        }

        private static IEnumerable<DataRowView> Codes(DataGridViewComboBoxColumn aColumn)
        {
            return ((DataView)aColumn.DataSource).Cast<DataRowView>();
        }

        private DataRowView CurrentStudy
        {
            get { return mStudies.CurrentRow == null ? null : mStudies.CurrentRow.DataBoundItem as DataRowView; }
        }

        private void ShowBookings()
        {
            mBookings.Items.Clear();
            DataRowView study = CurrentStudy;
            // An unscheduled study with a modality still shows that modality's bookings for today.
            if (mHideCalendar || study == null || study.Row.IsNull("MODALITY_KEY"))
            {
                return;
            }
            DateTime day = study.Row.IsNull("START_DATETIME") ? DateTime.Today : Convert.ToDateTime(study["START_DATETIME"]).Date;
            foreach (DataRow booking in Bookings(Convert.ToDecimal(study["MODALITY_KEY"]), day))
            {
                mBookings.Items.Add(string.Format("{0:t} {1}", booking["START_DATETIME"], booking.Table.Columns.Contains("DESCRIPTION") ? booking["DESCRIPTION"] : ""));
            }
        }

        private static List<DataRow> Bookings(decimal aModalityKey, DateTime aDay)
        {
            // The range runs from midnight of the day to midnight of the next day. Each call
            // fetches a fresh list, so the worker thread and the UI thread do not share a table.
            SPSList list = RISDataStore.getInstance().getModalitySPSListByDateRange(aDay, aDay.AddDays(1), aModalityKey);
            if (list == null || list.Tables.Count == 0)
            {
                return new List<DataRow>();
            }
            DataTable table = list.Tables[0];
            AddEndDate(table);
            // Deleted and unscheduled bookings are dropped, and the rest are sorted by start time.
            return table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull("START_DATETIME")).OrderBy(r => r["START_DATETIME"]).ToList();
        }

        #endregion

        #region Validation

        /// <summary>True while no check of the schedule runs.</summary>
        public bool ValidationIsNotRunning()
        {
            return mRunningValidations == 0;
        }

        private void StartValidation()
        {
            if (mView == null)
            {
                return;
            }
            // The values are copied on the UI thread into arrays: 0 SPS_ID, 1 MODALITY_KEY, 2
            // START_DATETIME, 3 DURATION. A missing column is stored as DBNull, so the worker
            // never reads the DataView.
            List<object[]> studies = mView.Cast<DataRowView>().Select(r => new object[]
            {
                r.Row.Table.Columns.Contains("SPS_ID") ? r["SPS_ID"] : DBNull.Value,
                r.Row.Table.Columns.Contains("MODALITY_KEY") ? r["MODALITY_KEY"] : DBNull.Value,
                r.Row.Table.Columns.Contains("START_DATETIME") ? r["START_DATETIME"] : DBNull.Value,
                r.Row.Table.Columns.Contains("DURATION") ? r["DURATION"] : DBNull.Value
            }).ToList();
            // The counter is raised before any path that can end the check, so EndValidation's
            // decrement always has a matching increment.
            Interlocked.Increment(ref mRunningValidations);
            if (OnValidationThreadStarted != null) OnValidationThreadStarted(this, EventArgs.Empty);
            if (!IsHandleCreated)
            {
                // A calendar not shown yet (on a tab not opened) has no thread to report back to: it checks at once.
                string result;
                try
                {
                    result = Validate(studies);
                }
                catch (Exception e)
                {
                    // A failure inside the check becomes the message shown to the user.
                    result = e.Message;
                }
                EndValidation(result);
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate
            {
                string message;
                try
                {
                    message = Validate(studies);
                }
                catch (Exception e)
                {
                    message = e.Message;
                }
                if (!IsDisposed && IsHandleCreated)
                {
                    // The result is posted back so that EndValidation updates the label and the
                    // list on the control's thread.
                    BeginInvoke(new MethodInvoker(delegate { EndValidation(message); }));
                }
                else
                {
                    // No one is left to show the result, but the count must still drop, or
                    // ValidationIsNotRunning would stay false. In this case the ended event is not
                    // raised.
                    Interlocked.Decrement(ref mRunningValidations);
                }
            });
        }

        private string Validate(List<object[]> aStudies)
        {
            foreach (object[] study in aStudies)
            {
                // An unscheduled study fails only under ForceScheduled; otherwise it is skipped.
                // The first failing study ends the check.
                if (study[2] == DBNull.Value)
                {
                    if (ForceScheduled)
                    {
                        return "Every study must be scheduled";
                    }
                    continue;
                }
                // With no modality there are no bookings to compare.
                // AllowBookingInCloseTimeForWalkin skips the overlap test for every study.
                if (study[1] == DBNull.Value || AllowBookingInCloseTimeForWalkin)
                {
                    continue;
                }
                DateTime start = Convert.ToDateTime(study[2]);
                DateTime end = start.AddMinutes(study[3] == DBNull.Value ? 0 : Convert.ToDouble(study[3]));
                foreach (DataRow booking in Bookings(Convert.ToDecimal(study[1]), start.Date))
                {
                    // The study's own booking is skipped by matching SPS_ID, so moving a booked
                    // study does not clash with itself.
                    if (study[0] != DBNull.Value && booking.Table.Columns.Contains("SPS_ID") && booking["SPS_ID"].Equals(study[0]))
                    {
                        continue;
                    }
                    DateTime bookedStart = Convert.ToDateTime(booking["START_DATETIME"]);
                    // A booking with no end time counts as a single instant at its start.
                    DateTime bookedEnd = booking.IsNull(EndDateColumn) ? bookedStart : Convert.ToDateTime(booking[EndDateColumn]);
                    // The test treats each booking as a half-open span and also counts an equal
                    // start as a clash. For example, a study at 10:00 for 30 minutes ends at
                    // 10:30. A booking at 10:30–11:00 does not clash, since 10:30 < 10:30 is
                    // false. A zero-length booking at 10:00 does clash through the equal-start
                    // test.
                    if (start < bookedEnd && bookedStart < end || start == bookedStart)
                    {
                        return string.Format("The modality is already booked at {0:g}", bookedStart);
                    }
                }
            }
            // An empty string means every study passed.
            return "";
        }

        private void EndValidation(string aMessage)
        {
            mMessage.Text = aMessage;
            ShowBookings();
            // Decrement returns the new count, so only the last pending check raises the ended
            // event.
            if (Interlocked.Decrement(ref mRunningValidations) == 0 && OnValidationThreadsEnded != null)
            {
                OnValidationThreadsEnded(this, EventArgs.Empty);
            }
        }

        /// <summary>The problem the last check found; empty when the schedule is valid.</summary>
        public string ValidationMessage
        {
            // This reads the label, so it holds the result of the most recently finished check,
            // not necessarily the latest edit.
            get { return mMessage.Text; }
        }

        #endregion
    }
}
