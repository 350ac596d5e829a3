/*
 * Lists resource availability exceptions for one day, one month or all dates, and for a single
 * selected exception shows the scheduled appointments that overlap its time span. The Load handler
 * fills the lookup datasets and adds three display-only columns, which GenerateTimeColumnValues
 * fills. It then sets the date picker, whose ValueChanged event runs DoCheckChange. DoCheckChange
 * builds a date-overlap filter from FromDT, ToDT and GetFilter, rebinds dgExceptions and resets
 * the buttons and the appointment panel. Add, edit and delete each save through RISDataStore,
 * clear and reload the same dataset, then regenerate the display columns. Row activation fetches
 * appointments once per exception row and caches the view until an order status change or Refresh
 * drops it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Misc;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System.Data;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    /// <summary>
    /// Used to display resource availability exceptions.
    /// </summary>
    public class ContextAwareResourceAvailabilityException : ContextAwareForm
    {
        public static readonly string FactoryIdentifier = "ResourceAvailabilityException";

        //Bug#121303 - Fix for Task#123745
        private Modality mDsModality = new Modality();

        /// <summary>
        /// Availability indicator lookup, loaded by InitAvailExceptions. Its rows feed
        /// vlAvailability, which the grid uses to show the AVAILABILITY_INDICATOR_KEY column as
        /// descriptions.
        /// </summary>
        private AvailabilityIndicator dsAvailabilityIndicators = new AvailabilityIndicator();
        /// <summary>
        /// Created once and only rebound by InitAvailExceptions, so the grid column that holds this
        /// list sees refreshed indicator data without being reassigned.
        /// </summary>
        private Infragistics.Win.BindableValueList vlAvailability = new Infragistics.Win.BindableValueList();

        /// <summary>
        /// Left empty because GetDataOnLoad is switched off in the constructor; the Load handler
        /// loads all data itself.
        /// </summary>
        public override void getData()
        {
            
        }

        /// <summary>
        /// Starts as an empty instance. Load replaces it with the shared lookup instance from
        /// RISDataStore. It then resolves creator names in GenerateTimeColumnValues and feeds the
        /// Resource value list in the exceptions grid.
        /// </summary>
        private PersonResource dsPersonResource = new PersonResource();
        /// <summary>
        /// Replaced in Load by the shared lookup instance; supplies the SPS code value list of the
        /// appointments grid.
        /// </summary>
        private SPSCodes dsSPS = new SPSCodes();
        /// <summary>
        /// Replaced in Load by the shared lookup instance; supplies the status value list of the
        /// appointments grid.
        /// </summary>
        private Status dsStatus = new Status();
        /// <summary>
        /// The single dataset that every grid view here filters. The add and edit dialogs receive
        /// this same instance. Each save reloads it in place with Clear followed by
        /// loadLookupTable, so views built over its table stay attached to it.
        /// </summary>
        private ResourceAvailableException dsResourceAvailabilityException = new ResourceAvailableException();
        /// <summary>
        /// Read once when the form is constructed. When false, Edit is enabled only for exceptions
        /// whose PERSON_KEY equals the logged-in user's person key; Delete is not restricted by it.
        /// </summary>
        private bool bCanEditOtherResourceExceptions = ((SystemConfiguration)GUIConfiguration.getInstance()).CanEditOtherResourceExceptions;
        /// <summary>
        /// Set true by DoCheckChange each time the grid is rebound. The next
        /// dgExceptions_AfterRowActivate consumes it and deactivates the row instead of loading
        /// appointments, so a rebind does not auto-open a row. SelectDataRow clears it first so its
        /// deliberate activation is kept.
        /// </summary>
        private bool blnFirstRowActivateAfterDSChange = false;
        /// <summary>
        /// Appointment views per exception row, keyed by DataRow object identity, since DataRow
        /// does not override equality. A row object created by a later reload gets its own entry.
        /// StatusPublisher_orderStatusChanged replaces the whole dictionary, and
        /// btnScheduleRefresh_Click removes a single entry.
        /// </summary>
        private Dictionary<System.Data.DataRow, System.Data.DataView> mCacheOfAppointmentViewsByDataRow = new Dictionary<System.Data.DataRow, System.Data.DataView>();

        /// <summary>
        /// Replaced in Load by the shared lookup instance. LoadReosurceLocations copies its table
        /// each time the exceptions grid lays out.
        /// </summary>
        private ResourceLocations mdsResLocations = new ResourceLocations();

        /// <summary>
        /// Used to show the resource availability exception settings window.
        /// </summary>
        public ContextAwareResourceAvailabilityException()
            : base(true)
        {
            // Must run first: every following line touches controls that InitializeComponent
            // creates.
            InitializeComponent();
            // Turns off patient identification lookups, as the inline note says; this form shows
            // no patient data of its own.
            allowPatientIdentification = false; //not a patient viewer, so don't allow for patient identification lookups

            // Tag under which the form is registered in the navigation bar.
            NavBarTag = "ResourceAvailabilityException";

            // The designer creates the grid hidden; it is shown here before any data is bound.
            dgExceptions.Visible = true;

            // Stops the base class from fetching data on load; the Load handler and getData cover
            // this instead.
            GetDataOnLoad = false;
            // Every change of the picker value reruns DoCheckChange. This includes values set in
            // code by the previous, next and Load handlers.
            dtCurrent.ValueChanged += new EventHandler(dtCurrent_ValueChanged);
            // AutoCheck is off for all three radio buttons, so a click never toggles one by
            // itself. Their checked state changes only through rbAll_Click, which sets all three
            // explicitly.
            rbByDay.AutoCheck = false;
            rbByMonth.AutoCheck = false;
            rbAll.AutoCheck = false;

            // The same handler is attached to OnAction and PreAction. Its HasChanges check means a
            // call with nothing pending does nothing.
            btnOK.OnAction += new EventHandler(btnOK_OnAction);
            btnOK.PreAction += new EventHandler(btnOK_OnAction);
            // All three radio buttons share one handler, which uses the sender to decide which one
            // becomes checked.
            rbAll.Click += new EventHandler(rbAll_Click);
            rbByDay.Click += new EventHandler(rbAll_Click);
            rbByMonth.Click += new EventHandler(rbAll_Click);
        }

        /// <summary>
        /// Saves and reloads any pending exception changes when the OK button acts. Add, edit and
        /// delete already save as they finish, so this only does work when changes remain pending.
        /// </summary>
        private void btnOK_OnAction(object sender, EventArgs e)
        {
            // Nothing is sent or reloaded unless the dataset has pending changes.
            if (dsResourceAvailabilityException.HasChanges())
            {
                RISDataStore.getInstance().updateLookupTable(dsResourceAvailabilityException);
                RISDataStore.getInstance().loadLookupTable(dsResourceAvailabilityException);
            }
        }

        /// <summary>
        /// Hides the appointments panel and lets the exceptions grid take its space. It also drops
        /// the order status subscription and binds the appointments grid to an empty view.
        /// </summary>
        void ClearAppointmentsGrid()
        {
            //This is so there is no data in the grid when selected availability contains no rows
            gbForSelected.Visible = false;
            btnEditAppointment.Visible = false;
            // Stretches the grid to 30 pixels above the bottom of the hidden panel. With the
            // designer positions (panel at Y=236, height 167; grid at Y=8) the height becomes
            // 236+167-8-30 = 365.
            dgExceptions.Size = new System.Drawing.Size(dgExceptions.Width, gbForSelected.Location.Y + gbForSelected.Size.Height - dgExceptions.Location.Y - 30);
            // Places each button 3 pixels under the grid; with the numbers above that is Y =
            // 8+365+3 = 376. btnEdit and btnDelete below use the same formula.
            btnAdd.Location = new System.Drawing.Point(btnAdd.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
            btnEdit.Location = new System.Drawing.Point(btnEdit.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
            btnDelete.Location = new System.Drawing.Point(btnDelete.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);

            // Nothing is shown to refresh, so status changes are ignored until
            // dgExceptions_AfterRowActivate registers again.
            EventHelper.UnRegisterEvent(typeof(StatusPublisher), "orderStatusChanged", new Velneto.LandeTor.UI.Main_Components.StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged));

            // The empty appointment table goes through AddEndDate like the fetched appointment
            // tables, so its columns match what ugAppointmentsBooked_InitializeLayout addresses.
            Velneto.LandeTor.Datastore.WebReference.SPSList dsSPSList = new SPSList();
            AppointmentCalendarCtr.AddEndDate(dsSPSList.VWSPSLIST);
            DataView dvSpsList = new DataView(dsSPSList.VWSPSLIST);
            ugAppointmentsBooked.DataSource = dvSpsList;
        }

        /// <summary>
        /// Shared click handler for the three view-mode radio buttons.
        /// </summary>
        private void rbAll_Click(object sender, EventArgs e)
        {
            // AutoCheck is off, so exactly one button is checked here: the sender. A sender that
            // is none of the three would leave all unchecked.
            rbAll.Checked = (sender == rbAll);
            rbByDay.Checked = (sender == rbByDay);
            rbByMonth.Checked = (sender == rbByMonth);

            // The view is rebuilt on every click, even when the clicked mode was already checked.
            DoCheckChange();
        }

        /// <summary>
        /// Do the check change.
        /// </summary>
        private void DoCheckChange()
        {
            //Get the bounds of the date time picker.
            DateTime dtFrom = FromDT();
            // Together with FromDT, spans the picked day from 00:00:00 to 23:59:59, or the whole
            // month in month mode.
            DateTime dtTo = ToDT();
            // Column names are read from the typed table so the filter text stays in step with the
            // schema.
            string sFromColumn = dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName;
            string sToColumn = dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName;

            // The overlap filter is built even in All mode and then discarded there.
            string strFilter = GetFilter(dtFrom, dtTo, sFromColumn, sToColumn);
            //if radio all, show all rows
            if (rbAll.Checked) { strFilter = ""; }

            // Sorted by start date; CurrentRows keeps deleted rows out of the view.
            DataView dvResourceAvailabilityExceptions = new DataView(dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION, strFilter, dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName, DataViewRowState.CurrentRows);
            dgExceptions.DataSource = dvResourceAvailabilityExceptions;
            // The grid may activate a row when it receives the new source; the flag makes
            // dgExceptions_AfterRowActivate undo that first activation.
            blnFirstRowActivateAfterDSChange = true;
            // No row is selected after a rebind, so edit and delete start disabled until a row is
            // activated.
            btnEdit.Enabled = false;
            btnDelete.Enabled = false;
            deleteToolStripMenuItem.Enabled = false;
            editToolStripMenuItem.Enabled = false;

            //Bug#121303 - Fix for Task#123745
            ClearAppointmentsGrid();

            // Placeholder; each branch below replaces it with the header text for its mode.
            string dateString = dtCurrent.Value.ToString();

            //disable next, previous and calendar buttons when they are not needed to view appointments
            if (!btnCal.Enabled)
            {
                // All mode disables all three navigation buttons together, so a disabled calendar
                // button means they all need enabling again.
                btnNext.Enabled = true;
                btnPrev.Enabled = true;
                btnCal.Enabled = true;
            }


            if (rbByMonth.Checked)
            {
                // Month mode shows the full month name and four-digit year.
                dateString = ((DateTime)dtCurrent.Value).ToString(@"MMMM yyyy");
            }
            else if (rbAll.Checked)
            {
                // All mode ignores the date, so previous, next and the calendar are disabled.
                dateString = "All Dates";
                btnNext.Enabled = false;
                btnPrev.Enabled = false;
                btnCal.Enabled = false;
            }
            else
            {
                DateTime tmpDate = (DateTime)dtCurrent.Value;
                // Day mode shows the date with its day of the week, formatted by DateTimeUtil.
                dateString = DateTimeUtil.AddDayOfWeekToDateFormat(tmpDate);
            }

            // The header Tag holds the translated format string with a {0} slot, set in the Load
            // handler.
            gbxExceptions.Text = String.Format(GUIIntercept.ApplyTranslation(gbxExceptions.Tag as string), dateString);
        }

        /// <summary>
        /// Gets the filter.
        /// </summary>
        /// <param name="dtFrom">From dt.</param>
        /// <param name="dtTo">To dt.</param>
        /// <param name="sFromCol">From col.</param>
        /// <param name="sToCol">To col.</param>
        /// <returns></returns>
        private string GetFilter(DateTime dtFrom, DateTime dtTo, string sFromCol, string sToCol)
        {
            //Build our filter, note that the FromDate be between the From and To, or the To between them, or it could be the other way around.

            string sFromStr = "'" + dtFrom.ToShortDateString() + " " + dtFrom.ToString("HH:mm:ss") + "'";
            // Each bound becomes a quoted string made of the culture's short date plus a 24-hour
            // time, so DataView parses it back with the same culture.
            string sToStr = "'" + dtTo.ToShortDateString() + " " + dtTo.ToString("HH:mm:ss") + "'";

            // Builds three ORed, inclusive clauses: the row spans the whole range, the row starts
            // inside it, or the row ends inside it. Together they match every row that overlaps
            // the range. Example: for a day range of 00:00:00 to 23:59:59, an exception running
            // from 22:00 the day before to 02:00 this day fails the first two clauses and matches
            // the third. The same filter is reused for appointments with their start and end
            // columns.
            StringBuilder sbFilter = new StringBuilder();
            sbFilter.Append(@"(");
            sbFilter.Append(sFromCol + @"<=" + sFromStr);
            sbFilter.Append(" AND ");
            sbFilter.Append(sToCol + @">=" + sToStr);
            sbFilter.Append(@") OR (");
            sbFilter.Append(sFromCol + @">=" + sFromStr);
            sbFilter.Append(" AND ");
            sbFilter.Append(sFromCol + @"<=" + sToStr);
            sbFilter.Append(@") OR (");
            sbFilter.Append(sToCol + @">=" + sFromStr);
            sbFilter.Append(" AND ");
            sbFilter.Append(sToCol + @"<=" + sToStr);
            sbFilter.Append(@")");
            return sbFilter.ToString();
        }

        /// <summary>
        /// Gets the date&#39;s latest value.
        /// </summary>
        private DateTime ToDT()
        {
            // Throws if the picker value is not a DateTime; this file never clears it.
            DateTime dt = (DateTime)dtCurrent.Value;
            // By default the end of the picked day, 23:59:59.
            DateTime dtTo = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);

            if (rbByMonth.Checked)
            {
                // Last day of the month: take day 1 at 23:59:59, add a month, step back a day. For
                // a 30-day month, day 1 becomes day 1 of the next month and then day 30.
                dtTo = new DateTime(dt.Year, dt.Month, 1, 23, 59, 59);
                dtTo = dtTo.AddMonths(1);
                dtTo = dtTo.AddDays(-1);
            }
            // The range end is inclusive to the second; times within the last second of the day
            // fall outside it.
            return dtTo;
        }

        /// <summary>
        /// Gets the date&#39;s earliest value.
        /// </summary>
        private DateTime FromDT()
        {
            // Start of the range, paired with ToDT.
            DateTime dt = (DateTime)dtCurrent.Value;
            // Midnight of the picked day.
            DateTime dtFrom = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            if (rbByMonth.Checked)
            {
                // In month mode, midnight on the first day of the month.
                dtFrom = new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
            }

            return dtFrom;
        }

        /// <summary>
        /// Steps the picked date back one day in day mode, otherwise one month.
        /// </summary>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            // Any mode other than day moves by a month, including All, whose navigation buttons
            // are disabled.
            DateTime dt = (DateTime)dtCurrent.Value;
            if (rbByDay.Checked) dt = dt.AddDays(-1);
            else dt = dt.AddMonths(-1);
            // Setting the value raises ValueChanged, which already runs DoCheckChange when the
            // value really changes.
            dtCurrent.Value = dt;

            try
            {
                // Rebuilds the header as this method formats it and reruns DoCheckChange only when
                // that differs from the shown header. This covers a step that left the value
                // unchanged.
                string dateString = ((DateTime)dtCurrent.Value).ToLongDateString();

                if (rbByMonth.Checked)
                {
                    dateString = ((DateTime)dtCurrent.Value).ToString(@"MMMM yyyy");
                }

                // Compares against the raw Tag format, while DoCheckChange fills the header from a
                // translated format and its own day formatting.
                if (String.Format(gbxExceptions.Tag as string, dateString) != gbxExceptions.Text)
                {
                    DoCheckChange();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Mirror of btnPrev_Click, stepping forward one day or one month.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            DateTime dt = (DateTime)dtCurrent.Value;
            if (rbByDay.Checked) dt = dt.AddDays(1);
            else dt = dt.AddMonths(1);

            // As in btnPrev_Click, the value change alone triggers DoCheckChange.
            dtCurrent.Value = dt;

            try
            {
                // Same header comparison as in btnPrev_Click; any exception from it is discarded.
                string dateString = ((DateTime)dtCurrent.Value).ToLongDateString();

                if (rbByMonth.Checked)
                {
                    dateString = ((DateTime)dtCurrent.Value).ToString(@"MMMM yyyy");
                }

                if (String.Format(gbxExceptions.Tag as string, dateString) != gbxExceptions.Text)
                {
                    DoCheckChange();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens the date picker's drop-down from the calendar button.
        /// </summary>
        private void btnCal_Click(object sender, EventArgs e)
        {
            // MinValue, when no close-up time is stored yet, makes the elapsed time huge, so the
            // first click always opens the drop-down.
            DateTime tempTime = DateTime.MinValue;

            if (dtCurrent.Tag is DateTime)
            {
                tempTime = (DateTime)dtCurrent.Tag;
            }

            // Keeps the tiny picker out of the tab order while the button drives it.
            dtCurrent.TabStop = false;
            // dtCurrent.Tag holds the time the drop-down last closed, stamped by
            // dtCurrent_AfterCloseUp.
            TimeSpan ts = DateTime.Now.Subtract(tempTime);

            // A click within 100 ms of the last close-up is ignored, so the click that closed the
            // calendar does not reopen it at once.
            if (ts.TotalMilliseconds > 100)
            {
                // The close-up handler is attached just after the drop-down opens and removes
                // itself when it runs.
                dtCurrent.DropDown();
                // Removing before adding keeps exactly one subscription, whatever the previous
                // state.
                dtCurrent.AfterCloseUp -= new EventHandler(dtCurrent_AfterCloseUp); // if already has handler, remove and readd
                dtCurrent.AfterCloseUp += new EventHandler(dtCurrent_AfterCloseUp); // ensure only one handler
            }
        }

        /// <summary>
        /// Runs on close-up and, through a timer, again until the left mouse button is released.
        /// Each run stamps dtCurrent.Tag with the current time for btnCal_Click.
        /// </summary>
        void dtCurrent_AfterCloseUp(object sender, EventArgs e)
        {
            // First run with the left button still down: starts a 50 ms timer that calls this
            // method again. While the button stays down, each tick matches neither branch and the
            // timer keeps ticking. Once the button is up, the tick takes the else branch and
            // disposes the timer. Each tick also restamps Tag, so the 100 ms guard counts from the
            // release.
            if (Control.MouseButtons == MouseButtons.Left && !(sender is System.Windows.Forms.Timer))
            {
                // It may have been opened by a double click of the drop down button
                // We must wait a bit to see if the user didn't also click
                // on the drop down button on the second click.
                // This timer works fine because:
                //     1. The user can only click on on control (and thus one open dropped window) at a time.
                //     2. In this method, this is the only timer we are using.
                //     3. The conditional statement prevents the timer from being activated again.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                // 50 ms between checks of the mouse button.
                timer.Interval = 50;
                // The timer calls this same method, which the branches tell apart by checking
                // whether the sender is a Timer.
                timer.Tick += new EventHandler(dtCurrent_AfterCloseUp);
                timer.Enabled = true;
                // Enabled = true already starts the timer; Start repeats it.
                timer.Start();
            }
            else if (Control.MouseButtons != MouseButtons.Left && sender is System.Windows.Forms.Timer)
            {
                // This prevents a memory leak.
                ((System.Windows.Forms.Timer)sender).Dispose();
            }

            ((UltraDateTimeEditor)dtCurrent).AfterCloseUp -= new EventHandler(dtCurrent_AfterCloseUp); // get rid of the handler since we will wait until next dropdown to attach
            // Read by btnCal_Click to ignore clicks right after a close-up.
            dtCurrent.Tag = DateTime.Now;
        }

        /// <summary>
        /// Every picker value change rebuilds the filtered view.
        /// </summary>
        private void dtCurrent_ValueChanged(object sender, EventArgs e)
        {
            DoCheckChange();
        }

        /// <summary>
        /// Opens the add dialog, then saves, reloads and selects the first new exception.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The dialog gets the shared exception dataset, the person data and the picked date to
            // start from.
            AddResourceAvailabilityException addResAvailExceptDialog = new AddResourceAvailabilityException();
            addResAvailExceptDialog.mDsResourceAvailException = this.dsResourceAvailabilityException;
            addResAvailExceptDialog.mDsPersonResource = this.dsPersonResource;
            addResAvailExceptDialog.mDt = (System.DateTime)dtCurrent.Value;
            // The title is translated here because the same dialog class serves add and edit.
            addResAvailExceptDialog.Text = GUIIntercept.ApplyTranslation("Add Resource Availability Exception");
            
            try
            {
                // If the form is disabled, ShowDialog throws; the catch below turns that into a
                // permission message.
                if (addResAvailExceptDialog.ShowDialog() == DialogResult.OK)
                {
                    // Add row to dsResourceAvailabilityException
                    foreach (ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow newRow in addResAvailExceptDialog.ResourceAvailbleRows)
                    {
                        // The dialog returns detached typed rows; adding them here is what makes
                        // them part of the save.
                        dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.AddRESOURCE_AVAILABLE_EXCEPTIONRow(newRow);
                    }
                    
                    // Saves before reloading, so the new rows receive their keys from the data
                    // store.
                    RISDataStore.getInstance().updateLookupTable(dsResourceAvailabilityException);
                    
                    //The new keys are not known until the data is reloaded, so remember the
                    // (from_date, person_key) of the first new row and look it up after the reload.
                    DateTime rForm_Date = DateTime.Parse(addResAvailExceptDialog.ResourceAvailbleRows[0][dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].ToString());
                    // The key is round-tripped through a string to obtain a decimal. If the dialog
                    // returned OK with an empty list, indexing [0] throws after the save, and the
                    // catch shows that exception's message.
                    decimal rpers_key = decimal.Parse(addResAvailExceptDialog.ResourceAvailbleRows[0][dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.PERSON_KEYColumn.ColumnName].ToString());
                    // -1 marks that no reloaded row matched. SelectDataRow(-1) then finds nothing,
                    // switches to All, searches once more and stops.
                    decimal new_resavail_key = -1;

                    //clear dataset and reload with new info...
                    dsResourceAvailabilityException.Clear();
                    // Reloads into the same instance, so the bound views keep pointing at its
                    // table; every row object is new.
                    RISDataStore.getInstance().loadLookupTable(dsResourceAvailabilityException);

                    //Populate columns that display Created By Name and start time.
                    GenerateTimeColumnValues();

                    //find our selected row and put it in the first display row.
                    foreach (ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow row in dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.Rows)
                    {
                        // The first row with this person and exact start time wins; two exceptions
                        // sharing both select the first one found.
                        if ((row.PERSON_KEY == rpers_key) && (row.FROM_DATE == rForm_Date))
                        {
                            new_resavail_key = row.RESOURCE_AVAIL_EXCEPTION_KEY;
                            break;
                        }
                    }
                    // Select the newly added exception; if it is not in the date range shown,
                    // SelectDataRow switches the view to all dates.
                    SelectDataRow(new_resavail_key);
                }
                // Disposed only on the normal path; an exception skips this call.
                if (addResAvailExceptDialog != null) addResAvailExceptDialog.Dispose();
            }
            catch (Exception ex)
            {
                // Identifies the disabled-form case by its exact exception message; any other
                // message is shown as is.
                if (ex.Message == "Forms that are not enabled cannot be displayed as a modal dialog box. Set the form's enabled property to true before calling showDialog.")
                {
                    MessageBoxCS.Show("You do not have permissions to view this screen.");
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Activates and selects the grid row with the given key. If the current filter hides that
        /// row, it switches to All and searches once more.
        /// </summary>
        void SelectDataRow(decimal EXCEPTION_KEY)
        {
            // Walks only the rows of the current filtered view.
            foreach (UltraGridRow gridRow in dgExceptions.Rows)
            {
                System.Data.DataRow dataRow = ((System.Data.DataRowView)gridRow.ListObject).Row;
                // The key is compared as a decimal after converting the cell to a string.
                if (decimal.Parse(dataRow[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.RESOURCE_AVAIL_EXCEPTION_KEYColumn.ColumnName].ToString()) == EXCEPTION_KEY)
                {
                    //Clear the flag so that activating this row is not undone by dgExceptions_AfterRowActivate.
                    blnFirstRowActivateAfterDSChange = false; 
                    // Activation raises dgExceptions_AfterRowActivate, which loads the
                    // appointments for this row because the flag was cleared above.
                    gridRow.Activated = true;
                    gridRow.Selected = true;
                    return;
                }
            }
            // Recursion depth is at most one: after rbAll_Click checks All, the second call cannot
            // enter this branch again. Example: with a key of -1, the first call switches views,
            // the second finds nothing and returns.
            if (!rbAll.Checked)
            {
                // Rebinds the grid to all rows and sets the rebind flag, which the matching branch
                // then clears.
                rbAll_Click(rbAll, null);
                if (rbAll.Checked)
                {
                    SelectDataRow(EXCEPTION_KEY);
                }
            }
        }

        /// <summary>
        /// Opens the edit dialog on the active exception, then saves, reloads and selects it again.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            AddResourceAvailabilityException editResourceAvailException = new AddResourceAvailabilityException();

            // Needs an active row. Edit and its menu item are enabled only in
            // dgExceptions_AfterRowActivate, after it has checked ActiveRow.
            ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow selectedRow = (ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow)((DataRowView)dgExceptions.ActiveRow.ListObject).Row;
            // The dialog receives the row object itself, so its edits apply to the dataset row
            // directly.
            editResourceAvailException.EditedResourceAvailableRow = selectedRow;
            editResourceAvailException.mDsResourceAvailException = this.dsResourceAvailabilityException;
            editResourceAvailException.mDsPersonResource = this.dsPersonResource;
            editResourceAvailException.mDt = (System.DateTime)dtCurrent.Value;
            editResourceAvailException.Text = GUIIntercept.ApplyTranslation("Edit Resource Availability Exception");
            
            try
            {
                if (editResourceAvailException.ShowDialog() == DialogResult.OK)
                {
                    // The key is read before the reload, because the reload replaces every row
                    // object and the old reference no longer identifies a shown row.
                    decimal selectedId = editResourceAvailException.EditedResourceAvailableRow.RESOURCE_AVAIL_EXCEPTION_KEY;
                    // Any extra rows the dialog produced are appended as new exceptions alongside
                    // the edited one.
                    if (editResourceAvailException.ResourceAvailbleRows != null && editResourceAvailException.ResourceAvailbleRows.Count > 0)
                    {
                        ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow newRow = null;
                        for ( int i=0; i<editResourceAvailException.ResourceAvailbleRows.Count; i++)
                        {
                            newRow = editResourceAvailException.ResourceAvailbleRows[i];
                            this.dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.AddRESOURCE_AVAILABLE_EXCEPTIONRow(newRow);
                        }
                    }

                    // One save sends both the in-place edit and the appended rows.
                    RISDataStore.getInstance().updateLookupTable(dsResourceAvailabilityException);

                    //clear dataset and reload with new info...
                    dsResourceAvailabilityException.Clear();
                    // Reloads into the same instance; the display columns are regenerated next.
                    RISDataStore.getInstance().loadLookupTable(dsResourceAvailabilityException);

                    //Populate columns that display Created By Name and start time.
                    GenerateTimeColumnValues();

                    //Bug#121303 - Fix for Task#123745
                    SelectDataRow(selectedId);
                }
                // As in btnAdd_Click, the dialog is disposed only when no exception occurred.
                if (editResourceAvailException != null) editResourceAvailException.Dispose();
            }
            catch (Exception ex)
            {
                // Same permission handling as in btnAdd_Click.
                if (ex.Message == "Forms that are not enabled cannot be displayed as a modal dialog box. Set the form's enabled property to true before calling showDialog.")
                {
                    MessageBoxCS.Show("You do not have permissions to view this screen.");
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Reports no pending changes, since every add, edit and delete is saved as soon as it
        /// completes.
        /// </summary>
        public override bool HasChanges
        {
            get { return false; }
        }

        /// <summary>
        /// Deletes every selected exception after a No-by-default confirmation, then saves, reloads
        /// and selects the first row.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Button2, No, is the default, so pressing Enter cancels.
            DialogResult dr = MessageBoxCS.Show("Are you sure you want to delete the selected resource exception?", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dr == DialogResult.Yes)
            {
                // Rows are collected first, because each Delete removes the row from the bound
                // CurrentRows view, which changes the grid's selection while it is being read. The
                // one-row and many-row branches below build the same list.
                List<DataRow> selectedRows = new List<DataRow>();

                //populate a generic list with all of the selected rows.
                if (dgExceptions.Selected.Rows.Count == 1)
                {
                    selectedRows.Add(((DataRowView)dgExceptions.Selected.Rows[0].ListObject).Row);
                }
                else
                {
                    foreach (UltraGridRow row in dgExceptions.Selected.Rows)
                    {
                        selectedRows.Add(((DataRowView)row.ListObject).Row);
                    }
                }

                //delete the selected exceptions
                foreach (DataRow rows in selectedRows)
                {
                    // Marks the row deleted; the update below sends the deletion.
                    rows.Delete();
                }

                // Sends all deletions in one update call.
                RISDataStore.getInstance().updateLookupTable(dsResourceAvailabilityException);



                //clear dataset and reload with new info...
                dsResourceAvailabilityException.Clear();
                // Reload replaces all row objects; cached appointment views for the old rows no
                // longer match any shown row.
                RISDataStore.getInstance().loadLookupTable(dsResourceAvailabilityException);

                //Populate columns that display Created By Name and start time.
                GenerateTimeColumnValues();

                // Disabled until a row is activated again.
                btnDelete.Enabled = false;
                btnEdit.Enabled = false;
                deleteToolStripMenuItem.Enabled = false;
                editToolStripMenuItem.Enabled = false;

                // Activating the first row loads its appointments, unless the rebind flag from the
                // last DoCheckChange is still set and consumes this activation.
                if (dgExceptions.Rows.Count > 0)
                {
                    dgExceptions.Rows[0].Activated = true;
                    dgExceptions.Rows[0].Selected = true;
                }
            }
        }

        /// <summary>
        /// One-time setup: translated texts, lookup data, display columns, the initial view and a
        /// subscription to lookup table changes.
        /// </summary>
        private void ContextAwareModalityAvailabilityException_Load(object sender, EventArgs e)
        {
            this.Text = GUIIntercept.ApplyTranslation("Resource Availability Exceptions");
            // Stored as the header format string used by DoCheckChange and the navigation buttons.
            gbxExceptions.Tag = GUIIntercept.ApplyTranslation("Resource Availability Exceptions for {0}");
            RISDataStore.getInstance().loadLookupTable(dsResourceAvailabilityException);
            RISDataStore.getInstance().loadLookupTable(dsPersonResource);
            // Taken from the data store's lookup cache by dataset name.
            mdsResLocations = (ResourceLocations)RISDataStore.getInstance().getLookupTable(mdsResLocations.DataSetName);
            InitAvailExceptions();

            //coordinate the lookup table changes...
            RISDataStore.getInstance().LookupTableChanged -= new RISDataStore.LookupTableChangedHandler(ContextAwareModalityAvailabilityException_LookupTableChanged);
            RISDataStore.getInstance().LookupTableChanged += new RISDataStore.LookupTableChangedHandler(ContextAwareModalityAvailabilityException_LookupTableChanged);

            // Replaces the instance loaded above with the shared lookup instance registered under
            // the same dataset name.
            dsPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(dsPersonResource.DataSetName);
            dsSPS = (SPSCodes)RISDataStore.getInstance().getLookupTable(dsSPS.DataSetName);
            dsStatus = (Status)RISDataStore.getInstance().getLookupTable(dsStatus.DataSetName);

            //add our custom columns to make it easier to add and edit the availability...
            dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.Columns.Add("CREATEDBY_NAME", typeof(string));
            dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.Columns.Add("START_TIME", typeof(string));
            dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.Columns.Add("END_TIME", typeof(string));

            //Populate start time. Populate "created by" name.
            GenerateTimeColumnValues();

            // Filling the display columns marks every row modified. Accepting here clears that, so
            // the OK handler's HasChanges check does not send them.
            dsResourceAvailabilityException.AcceptChanges();

            //initialize our view control
            dtCurrent.Value = DateTime.Now;
            // Runs explicitly as well, so the view is built even if the value did not change.
            DoCheckChange();
        }

        /// <summary>
        /// Populates the custom and time columns.
        /// </summary>
        private void GenerateTimeColumnValues()
        {
            // Walks every row, including rows that the current filter hides.
            foreach (DataRow dr in dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.Rows)
            {
                ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow row = (ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow)dr;
                // Deleted rows are skipped; reading their fields would throw.
                if (dr.RowState == System.Data.DataRowState.Deleted)
                {
                    continue;
                }

                decimal createdby = row.EXCEPTION_CREATED_PERSON_KEY;

                // Finds the creating person by key in the person lookup.
                PersonResource.PERSONRow personrow = dsPersonResource.PERSON.FindByPERSON_KEY(createdby);
                // If the creator is not found, all three display columns stay empty, including the
                // start and end times.
                if (personrow != null)
                {
                    dr["CREATEDBY_NAME"] = personrow.LAST_NAME + ", " + personrow.FIRST_NAME;
                    // Times use the culture's short time pattern as converted by
                    // DateTimeUtil.TimeMaskFormat.
                    dr["START_TIME"] = row.FROM_DATE.ToString(DateTimeUtil.TimeMaskFormat(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                    dr["END_TIME"] = row.TO_DATE.ToString(DateTimeUtil.TimeMaskFormat(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
                }
            }
        }

        /// <summary>
        /// Reloads the availability indicators and rebinds vlAvailability to them, sorted by code
        /// and showing descriptions.
        /// </summary>
        private void InitAvailExceptions()
        {
            // Called from Load and again whenever the indicator lookup is reported changed.
            RISDataStore.getInstance().loadLookupTable(dsAvailabilityIndicators);
            DataView dv = new DataView(dsAvailabilityIndicators.AVAILABILITY_INDICATOR, "", dsAvailabilityIndicators.AVAILABILITY_INDICATOR.CODEColumn.ColumnName, DataViewRowState.CurrentRows);
            vlAvailability.DataSource = dv;
            vlAvailability.DisplayMember = dsAvailabilityIndicators.AVAILABILITY_INDICATOR.DESCRIPTIONColumn.ColumnName;
            // The value list shares the form's binding context.
            vlAvailability.BindingContext = this.BindingContext;
        }

        /// <summary>
        /// Reacts only when the changed lookups include the indicator dataset's name in upper case.
        /// </summary>
        private void ContextAwareModalityAvailabilityException_LookupTableChanged(List<string> lookups)
        {
            if (lookups.Contains(dsAvailabilityIndicators.DataSetName.ToUpper()))
            {
                InitAvailExceptions();
            }
        }

        /// <summary>
        /// Handles the InitializeLayout event of the dgExceptions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
        private void dgExceptions_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Builds the Resource value list each time the grid lays out; the grid stores person
            // keys and shows names.
            BindableValueList vlResource = new BindableValueList();
            // Sorted by the exception table's PERSON_KEY column name, which the PERSON table is
            // expected to share.
            System.Data.DataView dvAvailResource = new DataView(dsPersonResource.PERSON, "", dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.PERSON_KEYColumn.ColumnName, DataViewRowState.CurrentRows);
            // The computed ResourceName column is added to the shared PERSON table only once,
            // because this layout event can run again on each rebind.
            if (!dvAvailResource.Table.Columns.Contains("ResourceName"))
            {
                dvAvailResource.Table.Columns.Add("ResourceName", typeof(string));
                // Evaluates to last name, comma, space, first name for each person.
                dvAvailResource.Table.Columns["ResourceName"].Expression = dsPersonResource.PERSON.LAST_NAMEColumn.ColumnName + " + ', ' + " + dsPersonResource.PERSON.FIRST_NAMEColumn.ColumnName;
            }
            vlResource.DataSource = dvAvailResource;
            vlResource.DisplayMember = "ResourceName";
            vlResource.ValueMember = dsPersonResource.PERSON.PERSON_KEYColumn.ColumnName;
            vlResource.BindingContext = this.BindingContext;
            // The grid stores person keys but displays the names from this list.
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.PERSON_KEYColumn.ColumnName].ValueList = vlResource;
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.PERSON_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Resource");
            // Visible positions 1 to 9 below fix the column order.
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.PERSON_KEYColumn.ColumnName].Header.VisiblePosition = 1;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Start Date");
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].Header.VisiblePosition = 2;

            // START_TIME, END_TIME and CREATEDBY_NAME are the display columns added in the Load
            // handler.
            e.Layout.Bands[0].Columns["START_TIME"].Header.Caption = GUIIntercept.ApplyTranslation("Start Time");
            e.Layout.Bands[0].Columns["START_TIME"].Header.VisiblePosition = 3;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("End Date");
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].Header.VisiblePosition = 4;

            e.Layout.Bands[0].Columns["END_TIME"].Header.Caption = GUIIntercept.ApplyTranslation("End Time");
            e.Layout.Bands[0].Columns["END_TIME"].Header.VisiblePosition = 5;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.REASONColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Reason");
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.REASONColumn.ColumnName].Header.VisiblePosition = 6;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.AVAILABILITY_INDICATOR_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Availability");
            // Shows indicator descriptions through the list built by InitAvailExceptions.
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.AVAILABILITY_INDICATOR_KEYColumn.ColumnName].ValueList = vlAvailability;
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.AVAILABILITY_INDICATOR_KEYColumn.ColumnName].Header.VisiblePosition = 7;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Created Date");
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName].Header.VisiblePosition = 8;

            e.Layout.Bands[0].Columns["CREATEDBY_NAME"].Header.Caption = GUIIntercept.ApplyTranslation("Created By");
            e.Layout.Bands[0].Columns["CREATEDBY_NAME"].Header.VisiblePosition = 9;

            // A fresh list with an extra All locations row, built from a copy of the location
            // lookup.
            BindableValueList vlResourceLocations = LoadReosurceLocations();          

            e.Layout.Bands[0].Columns[this.dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.RESOURCE_LOCATION_KEYColumn.ColumnName].ValueList = vlResourceLocations;
            e.Layout.Bands[0].Columns[this.dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.RESOURCE_LOCATION_KEYColumn.ColumnName].Header.Caption = "Location";
            // DropDownList limits the cell to values from the list.
            e.Layout.Bands[0].Columns[this.dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.RESOURCE_LOCATION_KEYColumn.ColumnName].Style= Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            
            // Keys are hidden; the grid shows their looked-up names instead.
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.RESOURCE_AVAIL_EXCEPTION_KEYColumn.ColumnName.ToString()].Hidden = true;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_PERSON_KEYColumn.ColumnName.ToString()].Hidden = true;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.LAST_UPDATEDColumn.ColumnName.ToString()].Hidden = true;

            // Date columns show dates only; the time parts appear through START_TIME and END_TIME.
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName].Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].PerformAutoResize();
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].PerformAutoResize();
            e.Layout.Bands[0].Columns[dsResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName].PerformAutoResize();

            // Columns are stretched to fill the grid width.
            e.Layout.Bands[0].Layout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
        }

        /// <summary>
        /// Adds the "ALL" data row and creates our bindable value list.
        /// </summary>
        /// <returns></returns>
        private Infragistics.Win.BindableValueList LoadReosurceLocations()
        {
            // Returns a location value list whose extra row with a null key reads All locations.
            BindableValueList vlResourceLocations = new BindableValueList();
            
            // Works on a copy so the extra row never enters the shared lookup table.
            ResourceLocations.RESOURCE_LOCATIONDataTable copyDataTable = (ResourceLocations.RESOURCE_LOCATIONDataTable)mdsResLocations.RESOURCE_LOCATION.Copy();
            
            //have to allow "null" as this is what the blank value for it will represent
            copyDataTable.Columns[this.mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName].AllowDBNull = true;
            copyDataTable.Columns[this.mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName].ReadOnly = false;
            copyDataTable.Columns[this.mdsResLocations.RESOURCE_LOCATION.DESCRIPTIONColumn.ColumnName].AllowDBNull = true;

            //add a new "All" location of null as the value when its shows up in the table
            ResourceLocations.RESOURCE_LOCATIONRow newRow = copyDataTable.NewRESOURCE_LOCATIONRow();
            // The row is added with default values, then its key is set to null.
            copyDataTable.AddRESOURCE_LOCATIONRow(newRow);
                        
            // Null is the value an exception holds when it applies to every location.
            newRow[this.mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName] = DBNull.Value;
            newRow.DESCRIPTION = GUIIntercept.ApplyTranslation("All locations", true);

            // The copy's default view serves as the list's source.
            DataView dvResourceLocations = copyDataTable.DefaultView;
            vlResourceLocations.DataSource = dvResourceLocations;
            vlResourceLocations.DisplayMember = "DESCRIPTION";
            vlResourceLocations.ValueMember = "RESOURCE_LOCATION_KEY";
            // Sorted by display text, so the All locations entry sorts among the real locations.
            vlResourceLocations.SortStyle = ValueListSortStyle.Ascending;
            vlResourceLocations.BindingContext = this.BindingContext;

           return vlResourceLocations;
        }

        /// <summary>
        /// Handles the AfterRowActivate event of the dgExceptions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void dgExceptions_AfterRowActivate(object sender, EventArgs e)
        {
            // With several rows selected no appointments are shown; dgExceptions_AfterSelectChange
            // handles that case.
            if (dgExceptions.Selected.Rows.Count > 1)
            {
                // There is nothing to do
                return;
            }

            // The wait cursor is restored in the finally block, even if the appointment fetch
            // throws.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Unregistering here and registering again at the end keeps one subscription. This
                // matters because this method also runs from the status change handler.
                EventHelper.UnRegisterEvent(typeof(StatusPublisher), "orderStatusChanged", new Velneto.LandeTor.UI.Main_Components.StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged));
                // Both grid events and direct calls with null arguments land here; nothing is done
                // without an active bound row.
                if (dgExceptions.ActiveRow != null && dgExceptions.ActiveRow.ListObject != null)
                {
                    if (blnFirstRowActivateAfterDSChange)
                    {
                        // Consumes the rebind flag and cancels the activation the grid made while
                        // binding.
                        blnFirstRowActivateAfterDSChange = false;
                        dgExceptions.ActiveRow.Activated = false;
                    }
                    else
                    {
                        ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow selectedRow = (ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow)((DataRowView)dgExceptions.ActiveRow.ListObject).Row;

                        //Build a collection of the appointment datagrids that are needed to speed things up per our bug request.
                        if (!mCacheOfAppointmentViewsByDataRow.ContainsKey(selectedRow))
                        {
                            // Fetches this person's appointments for the exception's span; done
                            // only on a cache miss.
                            SPSList dsAppointments = RISDataStore.getInstance().getSPSListByPersonAndDateRange(selectedRow.FROM_DATE, selectedRow.TO_DATE, selectedRow.PERSON_KEY);

                            // Adds the computed end column that the filter below reads as
                            // tmpEnd_DateTime.
                            AppointmentCalendarCtr.AddEndDate(dsAppointments.VWSPSLIST);

                            string startDateTime = dsAppointments.VWSPSLIST.START_DATETIMEColumn.ColumnName;
                            string endDateTime = "tmpEnd_DateTime";
                            // Same overlap test as the exceptions view, here applied to
                            // appointment start and end times.
                            string strFilter = GetFilter(selectedRow.FROM_DATE, selectedRow.TO_DATE, startDateTime, endDateTime);

                            // Further restricted to appointments whose status equals the
                            // configured scheduled status key.
                            DataView dv = new DataView(
                                dsAppointments.VWSPSLIST,
                                dsAppointments.VWSPSLIST.STATUS_KEYColumn + " = " + ((SystemConfiguration)GUIConfiguration.getInstance()).ScheduledStatusKey + " AND " + "(" + strFilter + ")",
                                "",
                                DataViewRowState.CurrentRows);

                            // Cached under this row object until the cache is cleared or this
                            // entry is removed.
                            mCacheOfAppointmentViewsByDataRow[selectedRow] = dv;
                        }

                        // The panel appears only when at least one appointment overlaps the
                        // exception.
                        if (mCacheOfAppointmentViewsByDataRow[selectedRow].Count > 0)
                        {
                            // Shrinks the grid to end 40 pixels above the panel; with the designer
                            // values the height is 236-8-40 = 188. The buttons then sit at 8+188+3
                            // = 199.
                            dgExceptions.Size = new System.Drawing.Size(dgExceptions.Width, gbForSelected.Location.Y - dgExceptions.Location.Y - 40);
                            btnAdd.Location = new System.Drawing.Point(btnAdd.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
                            btnEdit.Location = new System.Drawing.Point(btnEdit.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
                            btnDelete.Location = new System.Drawing.Point(btnDelete.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
                            gbForSelected.Visible = true;
                            btnEditAppointment.Visible = true;
                        }
                        else
                        {
                            // Also unregisters the status event; the call after this block
                            // registers it again.
                            ClearAppointmentsGrid();
                        }
                        // The cached view, even an empty one, replaces whatever
                        // ClearAppointmentsGrid bound.
                        ugAppointmentsBooked.DataSource = mCacheOfAppointmentViewsByDataRow[selectedRow];
                        // Editing someone else's exception needs the configuration flag; a user's
                        // own exceptions can always be edited.
                        btnEdit.Enabled = bCanEditOtherResourceExceptions || 
                            (!bCanEditOtherResourceExceptions && UserContext.getInstance().userPersonKey == selectedRow.PERSON_KEY);
                        // Delete is enabled for any active row, regardless of owner.
                        btnDelete.Enabled = true;
                        deleteToolStripMenuItem.Enabled = true;
                        editToolStripMenuItem.Enabled = btnEdit.Enabled;
                    }
                }
                EventHelper.RegisterEvent(typeof(StatusPublisher), "orderStatusChanged", new Velneto.LandeTor.UI.Main_Components.StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged));
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Handles the orderStatusChanged event of the StatusPublisher control.
        /// </summary>
        /// <param name="accessionNumber">The accession number.</param>
        /// <param name="strStatusCode">The str status code.</param>
        private void StatusPublisher_orderStatusChanged(string accessionNumber, string strStatusCode)
        {
            // Any order status change drops every cached appointment view, then reloads the view
            // for the active row.
            mCacheOfAppointmentViewsByDataRow = new Dictionary<DataRow, DataView>();
            // With null arguments this takes the same path as a real activation of the current
            // active row.
            dgExceptions_AfterRowActivate(null, null);
        }

        /// <summary>
        /// Handles the InitializeLayout event of the ugAppointmentsBooked control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
        private void ugAppointmentsBooked_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Used only to read column names for the layout settings below.
            Velneto.LandeTor.Datastore.WebReference.SPSList dsSPSList = new SPSList();

            BindableValueList vlmodality = new BindableValueList();
            // Modality codes come from a custom lookup table; the grid stores modality keys and
            // shows codes.
            System.Data.DataView dvModality = new DataView(LandeTor.r2Common.Utils.DataSet.ModalityLocation.GetCustomModalityLookupTable(), "", mDsModality.MODALITY.CODEColumn.ColumnName, System.Data.DataViewRowState.CurrentRows);
            vlmodality.DataSource = dvModality;
            vlmodality.DisplayMember = mDsModality.MODALITY.CODEColumn.ColumnName;
            vlmodality.ValueMember = mDsModality.MODALITY.MODALITY_KEYColumn.ColumnName;
            vlmodality.BindingContext = this.BindingContext;

            BindableValueList vlSPS = new BindableValueList();
            // SPS codes sorted and displayed by code.
            System.Data.DataView dvSPS = new DataView(dsSPS.SPS_CODE, "", dsSPS.SPS_CODE.CODEColumn.ColumnName, System.Data.DataViewRowState.CurrentRows);
            vlSPS.DataSource = dvSPS;
            vlSPS.DisplayMember = dsSPS.SPS_CODE.CODEColumn.ColumnName;
            vlSPS.BindingContext = this.BindingContext;

            BindableValueList vlstatus = new BindableValueList();
            // Statuses sorted and displayed by name.
            System.Data.DataView dvStatus = new DataView(dsStatus.STATUS, "", dsStatus.STATUS.NAMEColumn.ColumnName, System.Data.DataViewRowState.CurrentRows);
            vlstatus.DataSource = dvStatus;
            vlstatus.DisplayMember = dsStatus.STATUS.NAMEColumn.ColumnName;
            vlstatus.BindingContext = this.BindingContext;

            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.MODALITY_KEYColumn.ColumnName].ValueList = vlmodality;
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.MODALITY_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Modality");
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.MODALITY_KEYColumn.ColumnName].Header.VisiblePosition = 1;

            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.START_DATETIMEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Start Date");
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.START_DATETIMEColumn.ColumnName].Header.VisiblePosition = 2;

            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.DURATIONColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Duration");
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.DURATIONColumn.ColumnName].Header.VisiblePosition = 3;

            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.STATUS_KEYColumn.ColumnName].ValueList = vlstatus;
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.STATUS_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Status");
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.STATUS_KEYColumn.ColumnName].Header.VisiblePosition = 4;

            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.DESCRIPTIONColumn.ColumnName].ValueList = vlstatus;
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.DESCRIPTIONColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Description");
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.DESCRIPTIONColumn.ColumnName].Header.VisiblePosition = 5;

            // Identifier columns and the computed end column are hidden; the end column exists
            // only for filtering.
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.SPS_IDColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.SPS_CODE_KEYColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.REQUESTED_PROCEDURE_IDColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.PATIENT_PERSON_KEYColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns["tmpEnd_DateTime"].Hidden = true;

            // Start shows both date and time, in the culture's short patterns.
            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.START_DATETIMEColumn.ColumnName].Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            e.Layout.Bands[0].Columns[dsSPSList.VWSPSLIST.START_DATETIMEColumn.ColumnName].PerformAutoResize();

            e.Layout.Bands[0].Layout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
        }

        /// <summary>
        /// Handles the DoubleClickRow event of the ugAppointmentsBooked control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs"/> instance containing the event data.</param>
        private void ugAppointmentsBooked_DoubleClickRow(object sender, Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs e)
        {
            //double click to reschedule
            if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.ResourceAvailabilityExceptions.Reschedule") ==
                AuthLevelEnum.Allow)
            {
                // Runs only when the current user is allowed to reschedule; otherwise a
                // double-click does nothing.
                LandeTor.Datastore.WebReference.SPSList.VWSPSLISTRow row = (LandeTor.Datastore.WebReference.SPSList.VWSPSLISTRow)((DataRowView)e.Row.ListObject).Row;
                // Hands the appointment's SPS id to the shell view, which opens the appointment
                // for editing.
                LandeTor.UI.Views.RISShellView.getInstance().AppointmentCalendarCtr_EditAppointmentClick(row.SPS_ID);
            }
        }

        /// <summary>
        /// Handles the AfterSelectChange event of the dgExceptions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs"/> instance containing the event data.</param>
        private void dgExceptions_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            // The appointment panel updates from the size of the selection.
            if (dgExceptions.Selected.Rows.Count == 0)
            {
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                deleteToolStripMenuItem.Enabled = false;
                editToolStripMenuItem.Enabled = false;
            }
            else if (dgExceptions.Selected.Rows.Count > 1)
            {
                // Multiple rows: delete stays possible, editing and the appointment panel are
                // turned off.
                btnEdit.Enabled = false;
                editToolStripMenuItem.Enabled = false;
                ClearAppointmentsGrid();
            }
            else if (dgExceptions.Selected.Rows.Count == 1)
            {
                // A single row: runs the same path as an activation.
                dgExceptions_AfterRowActivate(null, null);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnEditAppointment control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnEditAppointment_Click(object sender, EventArgs e)
        {
            // With no appointments shown, a message appears instead.
            if (ugAppointmentsBooked.Rows.Count > 0)
            {
                if (ugAppointmentsBooked.Selected.Rows.Count == 0)
                {
                    // If nothing is selected, the first appointment is selected and activated so
                    // there is a row to act on.
                    ugAppointmentsBooked.Rows[0].Selected = true;
                    ugAppointmentsBooked.Rows[0].Activate();
                }
                // Acts on the first selected row; the appointments grid allows only single
                // selection.
                LandeTor.Datastore.WebReference.SPSList.VWSPSLISTRow row = (LandeTor.Datastore.WebReference.SPSList.VWSPSLISTRow)((DataRowView)ugAppointmentsBooked.Selected.Rows[0].ListObject).Row;

                // Clears the shell's current contexts before opening the appointment editor.
                LandeTor.UI.Views.RISShellView.getInstance().CurrentContexts.Clear();
                LandeTor.UI.Views.RISShellView.getInstance().AppointmentCalendarCtr_EditAppointmentClick(row.SPS_ID);
            }
            else
            {
                LandeTor.r2Common.Controls.MessageBoxCS.Show("There are currently no appointments to reschedule.");
            }
        }

        /// <summary>
        /// Handles the Click event of the btnScheduleRefresh control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnScheduleRefresh_Click(object sender, EventArgs e)
        {
            // Drops the cached appointments of the active exception and fetches them again through
            // the activation path.
            ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow selectedRow = (ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow)((DataRowView)dgExceptions.ActiveRow.ListObject).Row;
            if (mCacheOfAppointmentViewsByDataRow.ContainsKey(selectedRow))
            {
                mCacheOfAppointmentViewsByDataRow.Remove(selectedRow);
            }
            // The cache miss makes dgExceptions_AfterRowActivate query the data store again.
            dgExceptions_AfterRowActivate(null, null);
        }

        /// <summary>
        /// Handles the AfterRowActivate event of the ugAppointmentsBooked control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ugAppointmentsBooked_AfterRowActivate(object sender, EventArgs e)
        {
            // Keeps selection in step with activation, so btnEditAppointment_Click acts on the row
            // the user activated.
            if (sender != null && sender is UltraGrid && ((UltraGrid)sender).ActiveRow != null)
            {
                ((UltraGrid)sender).ActiveRow.Selected = true;
            }
        }

        /// <summary>
        /// Detaches from the data store and the status publisher before disposing. Otherwise those
        /// shared objects would keep references to this form and call into it after it closes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RISDataStore.getInstance().LookupTableChanged -= new RISDataStore.LookupTableChangedHandler(ContextAwareModalityAvailabilityException_LookupTableChanged);
            EventHelper.UnRegisterEvent(typeof(StatusPublisher), "orderStatusChanged", new Velneto.LandeTor.UI.Main_Components.StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged));
            // Designer components are disposed only on explicit disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds the designer-created components such as the context menus and the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds and lays out the controls and wires the grid, button and menu events. Edit and
        /// delete start disabled, dgExceptions starts hidden, and By Day starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareResourceAvailabilityException));
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            this.dgExceptions = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.cmsExceptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnOK = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPrev = new System.Windows.Forms.Button();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCal = new System.Windows.Forms.Button();
            this.rbByMonth = new System.Windows.Forms.RadioButton();
            this.rbByDay = new System.Windows.Forms.RadioButton();
            this.dtCurrent = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
            this.gbxExceptions = new Infragistics.Win.Misc.UltraGroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.gbForSelected = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnScheduleRefresh = new System.Windows.Forms.Button();
            this.btnEditAppointment = new System.Windows.Forms.Button();
            this.ugAppointmentsBooked = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.cmsAppointments = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editAppointmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCancel = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ttDateNavigation = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgExceptions)).BeginInit();
            this.cmsExceptions.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbxExceptions)).BeginInit();
            this.gbxExceptions.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbForSelected)).BeginInit();
            this.gbForSelected.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugAppointmentsBooked)).BeginInit();
            this.cmsAppointments.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgExceptions
            // 
            this.dgExceptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgExceptions.ContextMenuStrip = this.cmsExceptions;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.dgExceptions.DisplayLayout.Appearance = appearance1;
            ultraGridBand1.UseRowLayout = true;
            this.dgExceptions.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.dgExceptions.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.dgExceptions.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.dgExceptions.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.dgExceptions.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.dgExceptions.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.dgExceptions.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.dgExceptions.DisplayLayout.MaxColScrollRegions = 2;
            this.dgExceptions.DisplayLayout.MaxRowScrollRegions = 2;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dgExceptions.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.dgExceptions.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.dgExceptions.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.dgExceptions.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.dgExceptions.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.dgExceptions.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.dgExceptions.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.dgExceptions.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.dgExceptions.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
            this.dgExceptions.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.dgExceptions.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.dgExceptions.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.dgExceptions.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.dgExceptions.DisplayLayout.Override.CellAppearance = appearance8;
            this.dgExceptions.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.dgExceptions.DisplayLayout.Override.CellPadding = 0;
            this.dgExceptions.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.EntireColumn;
            appearance9.Image = Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
            this.dgExceptions.DisplayLayout.Override.FilterClearButtonAppearance = appearance9;
            this.dgExceptions.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndCell;
            this.dgExceptions.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.dgExceptions.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            appearance11.TextHAlignAsString = "Left";
            this.dgExceptions.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.dgExceptions.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.dgExceptions.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance12.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            this.dgExceptions.DisplayLayout.Override.RowAppearance = appearance12;
            this.dgExceptions.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.dgExceptions.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.dgExceptions.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Sychronized;
            this.dgExceptions.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
            appearance13.BackColor = System.Drawing.Color.RoyalBlue;
            appearance13.BorderColor = System.Drawing.Color.Fuchsia;
            appearance13.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            appearance13.BorderColor3DBase = System.Drawing.Color.Fuchsia;
            appearance13.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dgExceptions.DisplayLayout.Override.SelectedRowAppearance = appearance13;
            this.dgExceptions.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.dgExceptions.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.dgExceptions.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance14.BackColor = System.Drawing.SystemColors.ControlLight;
            this.dgExceptions.DisplayLayout.Override.TemplateAddRowAppearance = appearance14;
            this.dgExceptions.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.dgExceptions.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.dgExceptions.Location = new System.Drawing.Point(6, 8);
            this.dgExceptions.Name = "dgExceptions";
            this.dgExceptions.Size = new System.Drawing.Size(658, 193);
            this.dgExceptions.TabIndex = 38;
            this.dgExceptions.Text = "ultraGrid1";
            this.dgExceptions.Visible = false;
            this.dgExceptions.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.dgExceptions_InitializeLayout);
            this.dgExceptions.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.dgExceptions_AfterSelectChange);
            this.dgExceptions.AfterRowActivate += new System.EventHandler(this.dgExceptions_AfterRowActivate);
            // 
            // cmsExceptions
            // 
            this.cmsExceptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.cmsExceptions.Name = "cmsExceptions";
            this.cmsExceptions.Size = new System.Drawing.Size(117, 70);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Add";
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Edit";
            this.editToolStripMenuItem.Enabled = false;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Delete";
            this.deleteToolStripMenuItem.Enabled = false;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Add";
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(427, 207);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 25);
            this.btnAdd.TabIndex = 39;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Edit";
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new System.Drawing.Point(508, 207);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 25);
            this.btnEdit.TabIndex = 40;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Delete";
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(589, 207);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 25);
            this.btnDelete.TabIndex = 41;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.OK";
            this.btnOK.ActionSucceeded = true;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOK.DisplayText = "Close";
            this.btnOK.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("btnOK.ExtraSaveArgs")));
            this.btnOK.ForceSave = false;
            this.btnOK.Location = new System.Drawing.Point(600, 474);
            this.btnOK.Name = "btnOK";
            this.btnOK.ParentContextForm = null;
            this.btnOK.ParentControl = null;
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 42;
            this.btnOK.WebServiceMethod = "";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnPrev);
            this.panel1.Controls.Add(this.rbAll);
            this.panel1.Controls.Add(this.btnNext);
            this.panel1.Controls.Add(this.btnCal);
            this.panel1.Controls.Add(this.rbByMonth);
            this.panel1.Controls.Add(this.rbByDay);
            this.panel1.Controls.Add(this.dtCurrent);
            this.panel1.Location = new System.Drawing.Point(9, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(393, 31);
            this.panel1.TabIndex = 43;
            // 
            // btnPrev
            // 
            this.btnPrev.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Previous";
            this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPrev.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrev.Location = new System.Drawing.Point(250, 3);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(30, 23);
            this.btnPrev.TabIndex = 47;
            this.btnPrev.Text = "<<";
            this.ttDateNavigation.SetToolTip(this.btnPrev, "Previous");
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // rbAll
            // 
            this.rbAll.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.OpenForm";
            this.rbAll.AutoSize = true;
            this.rbAll.Location = new System.Drawing.Point(16, 6);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(36, 17);
            this.rbAll.TabIndex = 2;
            this.rbAll.Text = "All";
            this.rbAll.UseVisualStyleBackColor = true;
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Next";
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNext.Location = new System.Drawing.Point(286, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(30, 23);
            this.btnNext.TabIndex = 48;
            this.btnNext.Text = ">>";
            this.ttDateNavigation.SetToolTip(this.btnNext, "Next");
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCal
            // 
            this.btnCal.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Calendar";
            this.btnCal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCal.Image = Velneto.LandeTor.UI.Properties.Resources.calender;
            this.btnCal.Location = new System.Drawing.Point(324, 3);
            this.btnCal.Name = "btnCal";
            this.btnCal.Size = new System.Drawing.Size(30, 23);
            this.btnCal.TabIndex = 49;
            this.ttDateNavigation.SetToolTip(this.btnCal, "Choose a date.");
            this.btnCal.UseVisualStyleBackColor = true;
            this.btnCal.Click += new System.EventHandler(this.btnCal_Click);
            // 
            // rbByMonth
            // 
            this.rbByMonth.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.OpenForm";
            this.rbByMonth.AutoSize = true;
            this.rbByMonth.Location = new System.Drawing.Point(76, 6);
            this.rbByMonth.Name = "rbByMonth";
            this.rbByMonth.Size = new System.Drawing.Size(70, 17);
            this.rbByMonth.TabIndex = 1;
            this.rbByMonth.Text = "By Month";
            this.rbByMonth.UseVisualStyleBackColor = true;
            // 
            // rbByDay
            // 
            this.rbByDay.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.OpenForm";
            this.rbByDay.AutoSize = true;
            this.rbByDay.Checked = true;
            this.rbByDay.Location = new System.Drawing.Point(161, 6);
            this.rbByDay.Name = "rbByDay";
            this.rbByDay.Size = new System.Drawing.Size(59, 17);
            this.rbByDay.TabIndex = 0;
            this.rbByDay.TabStop = true;
            this.rbByDay.Text = "By Day";
            this.rbByDay.UseVisualStyleBackColor = true;
            // 
            // dtCurrent
            // 
            this.dtCurrent.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Calendar";
            this.dtCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dtCurrent.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.dtCurrent.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.dtCurrent.Location = new System.Drawing.Point(333, 6);
            this.dtCurrent.Name = "dtCurrent";
            this.dtCurrent.Size = new System.Drawing.Size(10, 17);
            this.dtCurrent.TabIndex = 50;
            // 
            // gbxExceptions
            // 
            this.gbxExceptions.AccessibleName = "";
            this.gbxExceptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxExceptions.Controls.Add(this.panel3);
            this.gbxExceptions.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopInsideBorder;
            this.gbxExceptions.Location = new System.Drawing.Point(3, 40);
            this.gbxExceptions.Name = "gbxExceptions";
            this.gbxExceptions.Size = new System.Drawing.Size(679, 430);
            this.gbxExceptions.TabIndex = 46;
            this.gbxExceptions.Tag = "Resource Availability Exceptions for {0}";
            this.gbxExceptions.Text = "Resource Availability Exceptions for {0}";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.dgExceptions);
            this.panel3.Controls.Add(this.btnDelete);
            this.panel3.Controls.Add(this.btnAdd);
            this.panel3.Controls.Add(this.gbForSelected);
            this.panel3.Controls.Add(this.btnEdit);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 21);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(673, 406);
            this.panel3.TabIndex = 48;
            // 
            // gbForSelected
            // 
            this.gbForSelected.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.OpenForm";
            this.gbForSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbForSelected.Controls.Add(this.btnScheduleRefresh);
            this.gbForSelected.Controls.Add(this.btnEditAppointment);
            this.gbForSelected.Controls.Add(this.ugAppointmentsBooked);
            this.gbForSelected.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopInsideBorder;
            this.gbForSelected.Location = new System.Drawing.Point(6, 236);
            this.gbForSelected.Name = "gbForSelected";
            this.gbForSelected.Size = new System.Drawing.Size(658, 167);
            this.gbForSelected.TabIndex = 47;
            this.gbForSelected.Tag = "";
            this.gbForSelected.Text = "Appointments booked during selected availability";
            // 
            // btnScheduleRefresh
            // 
            this.btnScheduleRefresh.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Refresh";
            this.btnScheduleRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnScheduleRefresh.Location = new System.Drawing.Point(472, 139);
            this.btnScheduleRefresh.Name = "btnScheduleRefresh";
            this.btnScheduleRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnScheduleRefresh.TabIndex = 40;
            this.btnScheduleRefresh.Text = "Refresh";
            this.btnScheduleRefresh.UseVisualStyleBackColor = true;
            this.btnScheduleRefresh.Click += new System.EventHandler(this.btnScheduleRefresh_Click);
            // 
            // btnEditAppointment
            // 
            this.btnEditAppointment.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Reschedule";
            this.btnEditAppointment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditAppointment.Location = new System.Drawing.Point(553, 139);
            this.btnEditAppointment.Name = "btnEditAppointment";
            this.btnEditAppointment.Size = new System.Drawing.Size(99, 23);
            this.btnEditAppointment.TabIndex = 39;
            this.btnEditAppointment.Text = "&Reschedule";
            this.btnEditAppointment.UseVisualStyleBackColor = true;
            this.btnEditAppointment.Click += new System.EventHandler(this.btnEditAppointment_Click);
            // 
            // ugAppointmentsBooked
            // 
            this.ugAppointmentsBooked.AccessibleName = "";
            this.ugAppointmentsBooked.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ugAppointmentsBooked.ContextMenuStrip = this.cmsAppointments;
            appearance15.BackColor = System.Drawing.SystemColors.Window;
            appearance15.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugAppointmentsBooked.DisplayLayout.Appearance = appearance15;
            ultraGridBand2.UseRowLayout = true;
            this.ugAppointmentsBooked.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.ugAppointmentsBooked.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance16.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance16.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance16.BorderColor = System.Drawing.SystemColors.Window;
            this.ugAppointmentsBooked.DisplayLayout.GroupByBox.Appearance = appearance16;
            appearance17.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugAppointmentsBooked.DisplayLayout.GroupByBox.BandLabelAppearance = appearance17;
            this.ugAppointmentsBooked.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance18.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance18.BackColor2 = System.Drawing.SystemColors.Control;
            appearance18.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance18.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugAppointmentsBooked.DisplayLayout.GroupByBox.PromptAppearance = appearance18;
            this.ugAppointmentsBooked.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.ugAppointmentsBooked.DisplayLayout.MaxColScrollRegions = 2;
            this.ugAppointmentsBooked.DisplayLayout.MaxRowScrollRegions = 2;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            appearance19.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugAppointmentsBooked.DisplayLayout.Override.ActiveCellAppearance = appearance19;
            appearance20.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugAppointmentsBooked.DisplayLayout.Override.ActiveRowAppearance = appearance20;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ugAppointmentsBooked.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance21.BackColor = System.Drawing.SystemColors.Window;
            this.ugAppointmentsBooked.DisplayLayout.Override.CardAreaAppearance = appearance21;
            appearance22.BorderColor = System.Drawing.Color.Silver;
            appearance22.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.ugAppointmentsBooked.DisplayLayout.Override.CellAppearance = appearance22;
            this.ugAppointmentsBooked.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugAppointmentsBooked.DisplayLayout.Override.CellPadding = 0;
            this.ugAppointmentsBooked.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.EntireColumn;
            appearance23.Image = Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
            this.ugAppointmentsBooked.DisplayLayout.Override.FilterClearButtonAppearance = appearance23;
            this.ugAppointmentsBooked.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndCell;
            this.ugAppointmentsBooked.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance24.BackColor = System.Drawing.SystemColors.Control;
            appearance24.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance24.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance24.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance24.BorderColor = System.Drawing.SystemColors.Window;
            this.ugAppointmentsBooked.DisplayLayout.Override.GroupByRowAppearance = appearance24;
            appearance25.TextHAlignAsString = "Left";
            this.ugAppointmentsBooked.DisplayLayout.Override.HeaderAppearance = appearance25;
            this.ugAppointmentsBooked.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugAppointmentsBooked.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance26.BackColor = System.Drawing.SystemColors.Window;
            appearance26.BorderColor = System.Drawing.Color.Silver;
            this.ugAppointmentsBooked.DisplayLayout.Override.RowAppearance = appearance26;
            this.ugAppointmentsBooked.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.ugAppointmentsBooked.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugAppointmentsBooked.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Sychronized;
            this.ugAppointmentsBooked.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
            appearance27.BackColor = System.Drawing.Color.RoyalBlue;
            appearance27.BorderColor = System.Drawing.Color.Fuchsia;
            appearance27.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            appearance27.BorderColor3DBase = System.Drawing.Color.Fuchsia;
            appearance27.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ugAppointmentsBooked.DisplayLayout.Override.SelectedRowAppearance = appearance27;
            this.ugAppointmentsBooked.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugAppointmentsBooked.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugAppointmentsBooked.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance28.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugAppointmentsBooked.DisplayLayout.Override.TemplateAddRowAppearance = appearance28;
            this.ugAppointmentsBooked.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.ugAppointmentsBooked.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugAppointmentsBooked.Location = new System.Drawing.Point(6, 29);
            this.ugAppointmentsBooked.Name = "ugAppointmentsBooked";
            this.ugAppointmentsBooked.Size = new System.Drawing.Size(646, 108);
            this.ugAppointmentsBooked.TabIndex = 38;
            this.ugAppointmentsBooked.Text = "ultraGrid1";
            this.ugAppointmentsBooked.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugAppointmentsBooked_InitializeLayout);
            this.ugAppointmentsBooked.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ugAppointmentsBooked_DoubleClickRow);
            this.ugAppointmentsBooked.AfterRowActivate += new System.EventHandler(this.ugAppointmentsBooked_AfterRowActivate);
            // 
            // cmsAppointments
            // 
            this.cmsAppointments.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editAppointmentToolStripMenuItem});
            this.cmsAppointments.Name = "cmsAppointments";
            this.cmsAppointments.Size = new System.Drawing.Size(141, 26);
            // 
            // editAppointmentToolStripMenuItem
            // 
            this.editAppointmentToolStripMenuItem.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Reschedule";
            this.editAppointmentToolStripMenuItem.Name = "editAppointmentToolStripMenuItem";
            this.editAppointmentToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.editAppointmentToolStripMenuItem.Text = "Reschedule";
            this.editAppointmentToolStripMenuItem.Click += new System.EventHandler(this.btnEditAppointment_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.Buttons.Cancel";
            this.btnCancel.ActionSucceeded = true;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.DisplayText = "Cancel";
            this.btnCancel.Location = new System.Drawing.Point(601, 474);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ParentContextForm = null;
            this.btnCancel.ParentControl = null;
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 51;
            this.btnCancel.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.gbxExceptions);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(685, 503);
            this.panel2.TabIndex = 52;
            // 
            // ContextAwareResourceAvailabilityException
            // 
            this.AccessibleName = "UI.Misc.ResourceAvailabilityExceptions.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(685, 503);
            this.Controls.Add(this.panel2);
            this.Name = "ContextAwareResourceAvailabilityException";
            this.Text = "Resource Availability Exceptions";
            this.Load += new System.EventHandler(this.ContextAwareModalityAvailabilityException_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgExceptions)).EndInit();
            this.cmsExceptions.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbxExceptions)).EndInit();
            this.gbxExceptions.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbForSelected)).EndInit();
            this.gbForSelected.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugAppointmentsBooked)).EndInit();
            this.cmsAppointments.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Public, unlike most controls here, so code outside this form can reach the exceptions
        /// grid.
        /// </summary>
        public Infragistics.Win.UltraWinGrid.UltraGrid dgExceptions;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.OK btnOK;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbAll;
        private System.Windows.Forms.RadioButton rbByMonth;
        private System.Windows.Forms.RadioButton rbByDay;
        private Infragistics.Win.Misc.UltraGroupBox gbxExceptions;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCal;
        /// <summary>
        /// Its value is the anchor date for the day and month views. Its Tag also holds the time
        /// the drop-down last closed.
        /// </summary>
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dtCurrent;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel btnCancel;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Panel with the appointments booked during the selected exception. It is shown and hidden
        /// by the activation path and ClearAppointmentsGrid.
        /// </summary>
        private Infragistics.Win.Misc.UltraGroupBox gbForSelected;
        /// <summary>
        /// Public like dgExceptions; it shows the cached appointment view of the active exception.
        /// </summary>
        public Infragistics.Win.UltraWinGrid.UltraGrid ugAppointmentsBooked;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btnEditAppointment;
        private System.Windows.Forms.ContextMenuStrip cmsAppointments;
        private System.Windows.Forms.ToolStripMenuItem editAppointmentToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmsExceptions;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolTip ttDateNavigation;
        /// <summary>
        /// Refetches the appointments of the active exception, bypassing the cache.
        /// </summary>
        private System.Windows.Forms.Button btnScheduleRefresh;
    }
}
