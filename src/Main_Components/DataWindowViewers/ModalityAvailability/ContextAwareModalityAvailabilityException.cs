/*
 * Lets the user view and maintain modality availability exceptions and see the scheduled
 * appointments that fall inside the selected one. The form loads the modality dataset into
 * mDsModality and binds a filtered DataView of its exception table to dgExceptions; DoCheckChange
 * rebuilds that view whenever the day, month or All mode changes. Add, Edit and Delete each save
 * mDsModality, clear and reload it, refill the CREATEDBY_NAME column and raise
 * AppointmentCalendarCtr.FireExceptionsChanged. Activating a single exception row queries the
 * appointment list for its modality and period, caches the filtered view per row and shows it in
 * ugAppointmentsBooked. An order-status event clears that cache so the list is queried again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.r2Common.Utils.DataSet;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Configuration;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability {
	public partial class ContextAwareModalityAvailabilityException : ContextAwareForm {

		/// <summary>
		/// Key under which this form is identified; only declared here.
		/// </summary>
		public static readonly string FactoryIdentifier = "ModalityAvailabilityException";

		/// <summary>
		/// The working dataset shared with the add/edit dialog; it is cleared and reloaded after
		/// every save, so row objects taken from it do not survive a save.
		/// </summary>
		Datastore.WebReference.Modality mDsModality;
		AvailabilityIndicator dsAvailabilityIndicators;
		PersonResource dsPersonResource;
		SPSCodes dsSPS;
		Datastore.WebReference.Status dsStatus;

		/// <summary>
		/// Builds the controls, creates empty lookup datasets that the Load handler later replaces
		/// with store copies, and wires the date and mode events.
		/// </summary>
		public ContextAwareModalityAvailabilityException()
			: base(true)
		{
			InitializeComponent();
			NavBarTag = "AvailabilityException";

			mDsModality = new Datastore.WebReference.Modality();
			dsAvailabilityIndicators = new AvailabilityIndicator();
			dsPersonResource = new PersonResource();
			dsSPS = new SPSCodes();
			dsStatus = new Datastore.WebReference.Status();

			this.allowPatientIdentification = false;
			this.dgExceptions.Visible = true;
			// The form fills itself in its Load handler, so the base class is told not to fetch
			// data on load.
			this.GetDataOnLoad = false;

			this.dtCurrent.ValueChanged += new EventHandler(dtCurrent_ValueChanged);
			// AutoCheck is turned off so rbAll_Click alone decides which radio button is checked
			// and can refresh the grid once per click.
			this.rbByDay.AutoCheck = false;
			this.rbByMonth.AutoCheck = false;
			this.rbAll.AutoCheck = false;

			// Either event saves mDsModality, but only when it has pending changes.
			btnOK.OnAction += new EventHandler(btnOK_OnAction);
			btnOK.PreAction += new EventHandler(btnOK_OnAction);

			// All three mode buttons share one handler, which tells them apart by the sender.
			rbAll.Click += new EventHandler(rbAll_Click);
			rbByDay.Click += new EventHandler(rbAll_Click);
			rbByMonth.Click += new EventHandler(rbAll_Click);
		}
		/// <summary>
		/// Saves, reloads and notifies the calendar only if the shared dataset holds unsaved
		/// changes; the add, edit and delete paths save as they go, so this usually finds nothing
		/// to do.
		/// </summary>
		void btnOK_OnAction(object sender, EventArgs e) {
			if (mDsModality.HasChanges()) {
				RISDataStore.getInstance().updateLookupTable(mDsModality);
				RISDataStore.getInstance().loadLookupTable(mDsModality);

				AppointmentCalendarCtr.FireExceptionsChanged();
			}
		}
		/// <summary>
		/// Hides the appointments group, stretches the exceptions grid over the freed space and
		/// binds an empty appointment view. With the designer layout (grid at Y 8, group at Y 170
		/// with height 167) the grid becomes 170 + 167 - 8 - 30 = 299 high and the buttons move to
		/// Y 8 + 299 + 3 = 310.
		/// </summary>
		private void ClearAppointmentsGrid() {
			gbForSelected.Visible = false;
			btnEditAppointment.Visible = false;
			dgExceptions.Size = new System.Drawing.Size(dgExceptions.Width, gbForSelected.Location.Y + gbForSelected.Size.Height - dgExceptions.Location.Y - 30);
			btnAdd.Location = new Point(btnAdd.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
			btnEdit.Location = new Point(btnEdit.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
			btnDelete.Location = new Point(btnDelete.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
			// No row is showing appointments now, so order-status changes no longer need to
			// trigger a reload.
			EventHelper.UnRegisterEvent(typeof(StatusPublisher), "orderStatusChanged", new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged));

			// An empty list is given the same AddEndDate treatment as loaded lists, so the grid
			// still gets the column set its layout handler expects.
			SPSList spsList = new SPSList();

			AppointmentCalendarCtr.AddEndDate(spsList.VWSPSLIST);

			DataView dv = new DataView(spsList.VWSPSLIST);
			ugAppointmentsBooked.DataSource = dv;
		}
		/// <summary>
		/// Handles clicks on all three mode radio buttons: it unchecks all three, checks the sender
		/// and rebuilds the view.
		/// </summary>
		void rbAll_Click(object sender, EventArgs e) {

			rbByMonth.Checked = false;
			rbByDay.Checked = false;
			rbAll.Checked = false;
			if (sender == rbAll) {
				rbAll.Checked = true;
			} else if (sender == rbByDay) {
				rbByDay.Checked = true;
			} else if (sender == rbByMonth) {
				rbByMonth.Checked = true;
			}
			DoCheckChange();
		}
		/// <summary>
		/// Rebinds dgExceptions to the exceptions that overlap the selected day or month, or to
		/// every exception in All mode, and updates the header and navigation buttons to match.
		/// </summary>
		private void DoCheckChange() {
			DateTime from = FromDT();
			DateTime to = ToDT();
			string fromCol = mDsModality.MODALITY_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName;
			string toCol = mDsModality.MODALITY_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName;

			string filter = GetFilter(from, to, fromCol, toCol);

			// All mode drops the date filter; the range is still computed above but goes unused.
			if (rbAll.Checked) {
				filter = "";
			}
			// The view is sorted on FROM_DATE and shows only current rows, so rows marked deleted
			// drop out at once.
			DataView dv = new DataView(mDsModality.MODALITY_AVAILABLE_EXCEPTION, filter, mDsModality.MODALITY_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName, DataViewRowState.CurrentRows);
			dgExceptions.DataSource = dv;

			// Rebinding makes the grid activate a row by itself; this flag lets
			// dgExceptions_AfterRowActivate undo that first activation, so no exception is
			// selected until the user picks one.
			blnFirstRowActivateAfterDSChange = true;
			btnEdit.Enabled = false;
			btnDelete.Enabled = false;
			deleteToolStripMenuItem.Enabled = false;
			editToolStripMenuItem.Enabled = false;

			ClearAppointmentsGrid();

			string f = this.dtCurrent.Value.ToString();


			// The navigation buttons are disabled only in All mode, so leaving that mode switches
			// them back on before the branch below decides again.
			if (!btnCal.Enabled) {
				btnNext.Enabled = true;
				btnPrev.Enabled = true;
				btnCal.Enabled = true;
			}

			// Text change for the header component.
			if (rbByMonth.Checked) {
				f = ((DateTime)this.dtCurrent.Value).ToString("MMMM yyyy");
			} else if (rbAll.Checked) {
				f = "All Dates";
				btnNext.Enabled = false;
				btnPrev.Enabled = false;
				btnCal.Enabled = false;
			} else {
				DateTime setDate = (DateTime)this.dtCurrent.Value;
				f = Velneto.LandeTor.r2Common.Utils.DateTimeUtil.AddDayOfWeekToDateFormat(setDate);
			}
			// The group box Tag holds a translated format with one {0} slot, set in the Load
			// handler, which receives the day, month or All Dates text.
			gbxExceptions.Text = string.Format(gbxExceptions.Tag.ToString(), f);
		}
		/// <summary>
		/// Returns a DataView row filter that matches records whose period overlaps the given
		/// range: the record spans the whole range, starts inside it, or ends inside it. For a
		/// range from 00:00:00 to 23:59:59 of a day, a record from 22:00 the evening before to
		/// 02:00 that day passes the third clause.
		/// </summary>
		private string GetFilter(DateTime dtFrom, DateTime dtTo, string sFromCol, string sToCol) {

			// Each bound becomes a quoted literal of the short date and 24-hour time, for example
			// '<short date> 23:59:59'.
			string sqlFrom = "'" + dtFrom.ToShortDateString() + " " + dtFrom.ToString("HH:mm:ss") + "'";
            string sqlTo = "'" + dtTo.ToShortDateString() + " " + dtTo.ToString("HH:mm:ss") + "'";

			StringBuilder filter = new StringBuilder();
			filter.Append("(");
			filter.Append(sFromCol + "<=" + sqlFrom);
			filter.Append(" AND ");
			filter.Append(sToCol + ">=" + sqlTo);
			filter.Append(") OR (");
			filter.Append(sFromCol + ">=" + sqlFrom);
			filter.Append(" AND ");
			filter.Append(sFromCol + "<=" + sqlTo);
			filter.Append(") OR (");
			filter.Append(sToCol + ">=" + sqlFrom);
			filter.Append(" AND ");
			filter.Append(sToCol + "<=" + sqlTo);
			filter.Append(")");
			return filter.ToString();
		}
		/// <summary>
		/// End of the range: 23:59:59 of the selected day, or of the last day of its month in month
		/// mode.
		/// </summary>
		private DateTime ToDT() {
			DateTime selected = (DateTime)dtCurrent.Value;
			DateTime to = new DateTime(selected.Year, selected.Month, selected.Day, 23, 59, 59);
			if (rbByMonth.Checked) {
				// Going to the first of the month, adding one month and taking off one day lands
				// on the month's last day; in a 30-day month that is the 30th at 23:59:59.
				to = new DateTime(selected.Year, selected.Month, 1, 23, 59, 59);
				to = to.AddMonths(1);
				to = to.AddDays(-1);
			}
			return to;
		}
		/// <summary>
		/// Start of the range: midnight of the selected day, or midnight of the first of its month
		/// in month mode.
		/// </summary>
		private DateTime FromDT() {
			DateTime selected = (DateTime)dtCurrent.Value;
			DateTime from = new DateTime(selected.Year, selected.Month, selected.Day, 0, 0, 0);
			if (rbByMonth.Checked) {
				from = new DateTime(selected.Year, selected.Month, 1, 0, 0, 0);
			}
			return from;
		}
		/// <summary>
		/// Steps the date back one day in day mode and back one month otherwise, then refreshes the
		/// grid if the header would change.
		/// </summary>
		private void btnPrev_Click(object sender, EventArgs e) {
			DateTime dtValue = (DateTime)dtCurrent.Value;
			if (rbByDay.Checked) {
				dtValue = dtValue.AddDays(-1);
			} else {
				dtValue = dtValue.AddMonths(-1);
			}
			// Assigning the value can fire dtCurrent_ValueChanged, which calls DoCheckChange by
			// itself.
			dtCurrent.Value = dtValue;
			try {
				string f = ((DateTime)dtCurrent.Value).ToLongDateString();
				if (rbByMonth.Checked) {
					f = ((DateTime)dtCurrent.Value).ToString("MMMM yyyy");
				}
				// DoCheckChange is called again only when the header built from the new date
				// differs from the one shown; any exception from formatting or refreshing is
				// swallowed by the empty catch.
				if (string.Format(gbxExceptions.Tag.ToString(), f) != gbxExceptions.Text) {
					DoCheckChange();
				}
			} catch {
			}
		}

		/// <summary>
		/// Mirror of btnPrev_Click: one day forward in day mode, one month forward otherwise.
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e) {
			DateTime dtValue = (DateTime)dtCurrent.Value;
			if (rbByDay.Checked) {
				dtValue = dtValue.AddDays(1);
			} else {
				dtValue = dtValue.AddMonths(1);
			}
			dtCurrent.Value = dtValue;

			try {
				string f = ((DateTime)dtCurrent.Value).ToLongDateString();
				if (rbByMonth.Checked) {
					f = ((DateTime)dtCurrent.Value).ToString("MMMM yyyy");
				}
				if (string.Format(gbxExceptions.Tag.ToString(), f) != gbxExceptions.Text) {
					DoCheckChange();
				}
			} catch {
			}
		}

		/// <summary>
		/// Opens the date picker's drop-down, unless it closed less than 100 ms ago.
		/// </summary>
		private void btnCal_Click(object sender, EventArgs e) {
			DateTime dtOpened = DateTime.MinValue;
			if (dtCurrent.Tag is DateTime) {
				dtOpened = (DateTime)dtCurrent.Tag;
			}
			dtCurrent.TabStop = false;
			// dtCurrent.Tag holds the time of the last close-up, set in dtCurrent_AfterCloseUp;
			// before the first close it is not a DateTime and the interval is measured from
			// DateTime.MinValue, so the drop-down opens.
			TimeSpan ts = DateTime.Now.Subtract(dtOpened);
			if (ts.TotalMilliseconds > 100) {
				dtCurrent.DropDown();
				// Removing before adding keeps the close-up handler attached only once, however
				// often the button is clicked.
				dtCurrent.AfterCloseUp -= new EventHandler(dtCurrent_AfterCloseUp);
				dtCurrent.AfterCloseUp += new EventHandler(dtCurrent_AfterCloseUp);
			}
		}

		/// <summary>
		/// Records when the drop-down closed, for the 100 ms check in btnCal_Click. While the left
		/// button is still held, the time keeps being refreshed.
		/// </summary>
		void dtCurrent_AfterCloseUp(object sender, EventArgs e) {
			// If the close-up happens with the left button down, a 50 ms timer calls this method
			// again. Each tick with the button still held refreshes Tag and leaves the timer
			// running; the first tick after release disposes it.
			if (Control.MouseButtons == MouseButtons.Left && !(sender is Timer)) {
				Timer t = new Timer();
				t.Interval = 50;
				t.Tick += new EventHandler(dtCurrent_AfterCloseUp);
				t.Enabled = true;
				t.Start();
			} else if (Control.MouseButtons != MouseButtons.Left && sender is Timer) {
				((Timer)sender).Dispose();
			}

			// Detaches itself so the next close-up is handled only after btnCal_Click attaches it
			// again.
			dtCurrent.AfterCloseUp -= new EventHandler(dtCurrent_AfterCloseUp);
			dtCurrent.Tag = DateTime.Now;
		}

		/// <summary>
		/// Any date change, whether from the picker or the prev/next buttons, rebuilds the filtered
		/// view.
		/// </summary>
		private void dtCurrent_ValueChanged(object sender, EventArgs e) {
			DoCheckChange();
		}

		/// <summary>
		/// Opens the add dialog on the shared dataset. On OK it saves the new rows, reloads, and
		/// selects the first new exception.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e) {
			AddAvailabilityException addAAEForm = new AddAvailabilityException();
			// The dialog hands back the rows it created through mModAvailRows, so the list starts
			// empty.
			addAAEForm.mModAvailRows.Clear();
			addAAEForm.bEdit = false;
			addAAEForm.mDsModality = mDsModality;
			addAAEForm.StartDateTime = (DateTime)dtCurrent.Value;
			addAAEForm.Text = GUIIntercept.ApplyTranslation("Add Modality Availability Exception");

			if (addAAEForm.ShowDialog() == DialogResult.OK) {
				// The dialog's rows are added to the exception table here, not by the dialog.
				foreach (Modality.MODALITY_AVAILABLE_EXCEPTIONRow exception in addAAEForm.mModAvailRows) {
					mDsModality.MODALITY_AVAILABLE_EXCEPTION.AddMODALITY_AVAILABLE_EXCEPTIONRow(exception);
				}
				RISDataStore.getInstance().updateLookupTable(mDsModality);

				// FROM_DATE and MODALITY_KEY are read before the reload, because Clear below
				// throws away the row objects the dialog returned.
				DateTime newFromDate = DateTime.Parse(addAAEForm.mModAvailRows[0].FROM_DATE.ToString());
				decimal modalityKey = decimal.Parse(addAAEForm.mModAvailRows[0].MODALITY_KEY.ToString());

				decimal exceptionKey = decimal.MinValue;
				// After the reload the new exception is found again by modality and start time; if
				// nothing matches, exceptionKey stays decimal.MinValue and SelectDataRow finds no
				// row.
				mDsModality.Clear();
				RISDataStore.getInstance().loadLookupTable(mDsModality);
				GenerateCreatedByValues();

				// The first row that matches both modality key and start time supplies the key to
				// select.
				foreach (Modality.MODALITY_AVAILABLE_EXCEPTIONRow exceptionRow in mDsModality.MODALITY_AVAILABLE_EXCEPTION.Rows) {
					if (exceptionRow.MODALITY_KEY == modalityKey && exceptionRow.FROM_DATE == newFromDate) {
						exceptionKey = exceptionRow.MODALITY_AVAIL_EXCEPTION_KEY;
						break;
					}
				}

				// Selects the new row, switching to All mode when the current filter hides it.
				SelectDataRow(exceptionKey);

				AppointmentCalendarCtr.FireExceptionsChanged();
			}
			if (addAAEForm != null) addAAEForm.Dispose();
		}

		/// <summary>
		/// Activates and selects the grid row with the given exception key. If the current filter
		/// hides it, the view switches to All mode and searches once more.
		/// </summary>
		private void SelectDataRow(decimal EXCEPTION_KEY) {
			foreach (UltraGridRow row in dgExceptions.Rows) {
				DataRow dr = ((DataRowView)row.ListObject).Row;
				decimal x = decimal.Parse(dr[mDsModality.MODALITY_AVAILABLE_EXCEPTION.MODALITY_AVAIL_EXCEPTION_KEYColumn.ColumnName].ToString());

				if (x == EXCEPTION_KEY) {
					// Clearing the flag makes this activation show the row's appointments instead
					// of being undone as an automatic post-rebind activation.
					blnFirstRowActivateAfterDSChange = false;
					row.Activated = true;
					row.Selected = true;
					return;
				}
			}

			// The rbAll.Checked check bounds the recursion: the second call already runs in All
			// mode and so never gets here again.
			if (!rbAll.Checked) {
				rbAll_Click(rbAll, null);
				if (rbAll.Checked) {
					SelectDataRow(EXCEPTION_KEY);
				}
			}
		}

		/// <summary>
		/// Edits the active exception row in place through the dialog, which shares mDsModality,
		/// and then saves, reloads and reselects it by key. An active row is required.
		/// </summary>
		private void btnEdit_Click(object sender, EventArgs e) {
			Modality.MODALITY_AVAILABLE_EXCEPTIONRow target = (Modality.MODALITY_AVAILABLE_EXCEPTIONRow)((DataRowView)dgExceptions.ActiveRow.ListObject).Row;

			AddAvailabilityException editAAEForm = new AddAvailabilityException();
			editAAEForm.bEdit = true;
			// Unlike add, the dialog receives the existing row, so its changes go straight into
			// the shared dataset.
			editAAEForm.mModAvailRows.Add(target);
			editAAEForm.mDsModality = mDsModality;
			editAAEForm.StartDateTime = (DateTime)dtCurrent.Value;
			editAAEForm.Text = GUIIntercept.ApplyTranslation("Edit Modality Availability Exception");

			if (editAAEForm.ShowDialog() == DialogResult.OK) {
				// The key is read before Clear, which detaches the row.
				decimal exceptionKey = editAAEForm.mModAvailRows[0].MODALITY_AVAIL_EXCEPTION_KEY;

				RISDataStore.getInstance().updateLookupTable(mDsModality);
				mDsModality.Clear();
				RISDataStore.getInstance().loadLookupTable(mDsModality);
				GenerateCreatedByValues();
				SelectDataRow(exceptionKey);

				AppointmentCalendarCtr.FireExceptionsChanged();

			}
			if (editAAEForm != null) editAAEForm.Dispose();
		}

		public override bool HasChanges {
			get {
				// since data is updated immediately, no need for a checked here
				return false;
			}
		}

		/// <summary>
		/// After a Yes, marks the chosen exception rows deleted; then it saves, reloads, disables
		/// the row actions and activates the first remaining row.
		/// </summary>
		private void btnDelete_Click(object sender, EventArgs e) {
			DialogResult answer = MessageBoxCS.Show("Are you sure you want to delete the selected Modality Availability Exception?", "Vue RIS", MessageBoxButtons.YesNo);

			if (answer == DialogResult.Yes) {
				List<DataRow> toDelete = new List<DataRow>();
				// With one row selected the active row is deleted; with several, every selected
				// row is.
				if (dgExceptions.Selected.Rows.Count == 1) {
					toDelete.Add(((DataRowView)dgExceptions.ActiveRow.ListObject).Row);
				} else {
					foreach (UltraGridRow sel in dgExceptions.Selected.Rows) {
						toDelete.Add(((DataRowView)sel.ListObject).Row);
					}
				}
				foreach (DataRow dr in toDelete) {
					dr.Delete();
				}
			}

			// Rows marked deleted go to updateLookupTable, and the reload then replaces the whole
			// dataset.
			RISDataStore.getInstance().updateLookupTable(mDsModality);
			mDsModality.Clear();
			RISDataStore.getInstance().loadLookupTable(mDsModality);
			GenerateCreatedByValues();

			btnDelete.Enabled = false;
			btnEdit.Enabled = false;
			deleteToolStripMenuItem.Enabled = false;
			editToolStripMenuItem.Enabled = false;

			// Activating the first remaining row shows its appointments and re-enables Edit and
			// Delete through the activation handlers.
			if (dgExceptions.Rows.Count > 0) {
				dgExceptions.Rows[0].Activated = true;
				dgExceptions.Rows[0].Selected = true;
			}

			AppointmentCalendarCtr.FireExceptionsChanged();

		}

		/// <summary>
		/// Fills the form: translated titles, modality and indicator lookups, the store event
		/// subscription, the CREATEDBY_NAME column, and the first filtered view for today.
		/// </summary>
		private void ContextAwareModalityAvailabilityException_Load(object sender, EventArgs e) {
			this.Text = GUIIntercept.ApplyTranslation("Modality Availability Exceptions");
			gbxExceptions.Tag = GUIIntercept.ApplyTranslation("Modality Availability Exceptions for {0}");

			RISDataStore.getInstance().loadLookupTable(mDsModality);

			InitAvailExceptions();

			// Removing before adding keeps a single subscription if Load runs again; Dispose
			// removes it when the form closes.
			RISDataStore.getInstance().LookupTableChanged -= new RISDataStore.LookupTableChangedHandler(ContextAwareModalityAvailabilityException_LookupTableChanged);
			RISDataStore.getInstance().LookupTableChanged += new RISDataStore.LookupTableChangedHandler(ContextAwareModalityAvailabilityException_LookupTableChanged);

			dsPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(dsPersonResource.DataSetName);
			dsSPS = (SPSCodes)RISDataStore.getInstance().getLookupTable(dsSPS.DataSetName);
			dsStatus = (Datastore.WebReference.Status)RISDataStore.getInstance().getLookupTable(dsStatus.DataSetName);

			// Extra display column for the creator's name. DataSet.Clear removes rows but keeps
			// columns, so it survives every later reload, and the grid layout refers to it by
			// name.
			mDsModality.MODALITY_AVAILABLE_EXCEPTION.Columns.Add("CREATEDBY_NAME", typeof(System.String));

			GenerateCreatedByValues();
			// Accepting changes keeps the filled-in names from counting as changes, so
			// btnOK_OnAction does not try to save them.
			mDsModality.AcceptChanges();

			// Setting the date may raise ValueChanged; the explicit call below still binds the
			// grid if no event fires.
			dtCurrent.Value = DateTime.Now;

			DoCheckChange();
		}

		/// <summary>
		/// Fills CREATEDBY_NAME as "LAST, FIRST" from the person lookup and then accepts changes so
		/// the names are not saved.
		/// </summary>
		private void GenerateCreatedByValues() {

			foreach (DataRow dr in mDsModality.MODALITY_AVAILABLE_EXCEPTION.Rows) {
				Modality.MODALITY_AVAILABLE_EXCEPTIONRow row = (Modality.MODALITY_AVAILABLE_EXCEPTIONRow)dr;
				// Values of a deleted row cannot be read, so such rows are skipped.
				if (dr.RowState == DataRowState.Deleted) {
					continue;
				}

				decimal personKey = row.EXCEPTION_CREATED_PERSON_KEY;
				PersonResource.PERSONRow personRow = dsPersonResource.PERSON.FindByPERSON_KEY(personKey);
				// A creator missing from the person lookup leaves the name empty.
				if (personRow != null) {
					dr["CREATEDBY_NAME"] = personRow.LAST_NAME + ", " + personRow.FIRST_NAME;
				}
			}
			mDsModality.AcceptChanges();
		}

		/// <summary>
		/// Reloads the availability indicators and rebinds vlAvailability, which the grid's
		/// availability column shows.
		/// </summary>
		private void InitAvailExceptions() {
			RISDataStore.getInstance().loadLookupTable(dsAvailabilityIndicators);

			DataView dvA = new DataView(dsAvailabilityIndicators.AVAILABILITY_INDICATOR, "", dsAvailabilityIndicators.AVAILABILITY_INDICATOR.CODEColumn.ColumnName, DataViewRowState.CurrentRows);
			vlAvailability.DataSource = dvA;
			vlAvailability.DisplayMember = dsAvailabilityIndicators.AVAILABILITY_INDICATOR.CODEColumn.ColumnName;
			vlAvailability.BindingContext = this.BindingContext;
		}

		void ContextAwareModalityAvailabilityException_LookupTableChanged(List<string> lookups) {
			// The changed-table list is compared with the upper-cased dataset name, so the store
			// has to report names in upper case for this to match.
			if (lookups.Contains(dsAvailabilityIndicators.DataSetName.ToUpper())) {
				InitAvailExceptions();
			}
		}

		/// <summary>
		/// One shared value list: the grid column keeps a reference to it, so rebinding it in
		/// InitAvailExceptions updates the column without laying out the grid again.
		/// </summary>
		private BindableValueList vlAvailability = new BindableValueList();

		public override void getData() {
		}
		/// <summary>
		/// Runs when dgExceptions gets a new data source: sets captions, order, value lists and
		/// formats, hides key and audit columns, and sorts by creation time.
		/// </summary>
		private void dgExceptions_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
			BindableValueList vl = new BindableValueList();
			// Modality keys are shown as codes from the custom modality lookup table instead of as
			// raw numbers.
			DataView dv = new DataView(ModalityLocation.GetCustomModalityLookupTable(), "", mDsModality.MODALITY.CODEColumn.ColumnName, DataViewRowState.CurrentRows);
			vl.DataSource = dv;
			vl.DisplayMember = mDsModality.MODALITY.CODEColumn.ColumnName;
			vl.ValueMember = mDsModality.MODALITY.MODALITY_KEYColumn.ColumnName;
			vl.BindingContext = this.BindingContext;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.MODALITY_KEYColumn.ColumnName].ValueList = vl;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.MODALITY_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Modality");
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.MODALITY_KEYColumn.ColumnName].Header.VisiblePosition = 1;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("From Date");
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].Header.VisiblePosition = 2;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("To Date");
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].Header.VisiblePosition = 3;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.REASONColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Reason for Exception");
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.REASONColumn.ColumnName].Header.VisiblePosition = 4;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.AVAILABILITY_INDICATOR_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Availability");
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.AVAILABILITY_INDICATOR_KEYColumn.ColumnName].ValueList = vlAvailability;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.AVAILABILITY_INDICATOR_KEYColumn.ColumnName].Header.VisiblePosition = 5;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Created Date");
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName].Format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " - " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName].Header.VisiblePosition = 6;
			e.Layout.Bands[0].Columns["CREATEDBY_NAME"].Header.Caption = GUIIntercept.ApplyTranslation("Created By");
			e.Layout.Bands[0].Columns["CREATEDBY_NAME"].Header.VisiblePosition = 7;

			// Priority, the exception key, the creator's key and the update stamp stay in the row
			// but are not shown.
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.PRIORITYColumn.ColumnName].Hidden = true;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.MODALITY_AVAIL_EXCEPTION_KEYColumn.ColumnName.ToString()].Hidden = true;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_PERSON_KEYColumn.ColumnName.ToString()].Hidden = true;
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.LAST_UPDATEDColumn.ColumnName.ToString()].Hidden = true;

			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].Format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + DateTimeUtil.TimeMaskFormat(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].Format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + DateTimeUtil.TimeMaskFormat(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.FROM_DATEColumn.ColumnName].PerformAutoResize();
			e.Layout.Bands[0].Columns[mDsModality.MODALITY_AVAILABLE_EXCEPTION.TO_DATEColumn.ColumnName].PerformAutoResize();
			e.Layout.Bands[0].Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			e.Layout.Bands[0].SortedColumns.Clear();
			// The second argument sorts descending, so the newest exception is listed first,
			// overriding the FROM_DATE order of the view.
			e.Layout.Bands[0].SortedColumns.Add(mDsModality.MODALITY_AVAILABLE_EXCEPTION.EXCEPTION_CREATED_DATEColumn.ColumnName, true);
		}

		/// <summary>
		/// True right after dgExceptions is rebound; the next activation is then undone instead of
		/// loading appointments.
		/// </summary>
		private bool blnFirstRowActivateAfterDSChange = false;

		// Associate DataRow with DataViews
		private Dictionary<DataRow, DataView> mCacheOfAppointmentViewsByDataRow = new Dictionary<DataRow, DataView>();

		/// <summary>
		/// For a single selected exception, shows the scheduled appointments of its modality that
		/// overlap its period, or collapses the appointment area when there are none.
		/// </summary>
		private void dgExceptions_AfterRowActivate(object sender, EventArgs e) {
			// With several rows selected, dgExceptions_AfterSelectChange has already hidden the
			// appointment list.
			if (dgExceptions.Selected.Rows.Count > 1) {
				return;
			}

			Cursor.Current = Cursors.WaitCursor;
			try {
				// The status handler is removed here and added again at the end, so repeated
				// activations register it only once.
				EventHelper.UnRegisterEvent(typeof(StatusPublisher), "orderStatusChanged", new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged));
				if (dgExceptions.ActiveRow != null && dgExceptions.ActiveRow.ListObject != null) {
					// The grid's automatic first activation after a rebind is reversed, leaving
					// nothing selected.
					if (blnFirstRowActivateAfterDSChange) {
						blnFirstRowActivateAfterDSChange = false;
						dgExceptions.ActiveRow.Activated = false;
					} else {
						Modality.MODALITY_AVAILABLE_EXCEPTIONRow row;
						if (null != (row = (Modality.MODALITY_AVAILABLE_EXCEPTIONRow)((DataRowView)dgExceptions.ActiveRow.ListObject).Row)) {
							// The appointment query runs once per exception row object; because
							// every save reloads the dataset, new row objects miss the cache and
							// are queried again.
							if (!mCacheOfAppointmentViewsByDataRow.ContainsKey(row)) {
								SPSList spsList = RISDataStore.getInstance().getModalitySPSListByDateRange(row.FROM_DATE, row.TO_DATE, row.MODALITY_KEY);

								AppointmentCalendarCtr.AddEndDate(spsList.VWSPSLIST);

								string startDt = spsList.VWSPSLIST.START_DATETIMEColumn.ColumnName;
								string appEndDt = "tmpEnd_DateTime";
								// Reuses the overlap filter, matching appointment start and the
								// computed end against the exception's from and to times.
								string filter = GetFilter(row.FROM_DATE, row.TO_DATE, startDt, appEndDt);

								// distinct spss that belong to the same modality and falls within the availability time;
								// and the appointment status is scheduled.
								DataView dv = new DataView(spsList.VWSPSLIST, spsList.VWSPSLIST.MODALITY_KEYColumn.ColumnName + " = "
									+ row.MODALITY_KEY + " AND " + spsList.VWSPSLIST.STATUS_KEYColumn + " = "
									+ ((SystemConfiguration)GUIConfiguration.getInstance()).ScheduledStatusKey + " AND (" + filter + ")", "",
									DataViewRowState.CurrentRows);

								// An empty view is cached as well, so an exception without
								// appointments is not queried again.
								mCacheOfAppointmentViewsByDataRow[row] = dv;
							}

							if (mCacheOfAppointmentViewsByDataRow[row].Count > 0) {
								// With the designer layout this shrinks the grid to 170 - 8 - 40 =
								// 122 high and moves the buttons to Y 8 + 122 + 3 = 133, above the
								// appointments group.
								dgExceptions.Size = new Size(dgExceptions.Width, gbForSelected.Location.Y - dgExceptions.Location.Y - 40);
								btnAdd.Location = new Point(btnAdd.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
								btnEdit.Location = new Point(btnEdit.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
								btnDelete.Location = new Point(btnDelete.Location.X, dgExceptions.Location.Y + dgExceptions.Size.Height + 3);
								gbForSelected.Visible = true;
								btnEditAppointment.Visible = true;
							} else {
								ClearAppointmentsGrid();
							}
							ugAppointmentsBooked.DataSource = mCacheOfAppointmentViewsByDataRow[row];

							btnEdit.Enabled = true;
							btnDelete.Enabled = true;
							deleteToolStripMenuItem.Enabled = true;
							editToolStripMenuItem.Enabled = true;
						}
					}
				}
				// While appointments are shown, order-status changes trigger a refresh through
				// StatusPublisher_orderStatusChanged.
				EventHelper.RegisterEvent(typeof(StatusPublisher), "orderStatusChanged", new StatusPublisher.OrderStatusChanged(StatusPublisher_orderStatusChanged));
			} finally {
				Cursor.Current = Cursors.Default;
			}
		}

		void StatusPublisher_orderStatusChanged(string accessionNumber, string strStatusCode) {
			// Clear the cache to force the collection to be recreated
			mCacheOfAppointmentViewsByDataRow = new Dictionary<DataRow, DataView>();
			// Passing nulls reruns the activation logic for whichever exception row is active.
			dgExceptions_AfterRowActivate(null, null);
		}

		/// <summary>
		/// Lays out the appointment grid: value lists turn modality, SPS code and status keys into
		/// readable text, and id and helper columns are hidden.
		/// </summary>
		private void ugAppointmentsBooked_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
			SPSList spsList = new SPSList();

			#region Modality ValueList
			BindableValueList modalityValList = new BindableValueList();
			DataView modalityView = new DataView(mDsModality.MODALITY, "", mDsModality.MODALITY.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
			modalityValList.DataSource = modalityView;
			modalityValList.DisplayMember = mDsModality.MODALITY.DESCRIPTIONColumn.ColumnName;
			modalityValList.BindingContext = this.BindingContext;
			#endregion
			#region SPS Code ValueList
			BindableValueList spsCodeValList = new BindableValueList();
			DataView spsCodeView = new DataView(dsSPS.SPS_CODE, "", dsSPS.SPS_CODE.CODEColumn.ColumnName, DataViewRowState.CurrentRows);
			spsCodeValList.DataSource = spsCodeView;
			spsCodeValList.DisplayMember = dsSPS.SPS_CODE.CODEColumn.ColumnName;
			spsCodeValList.BindingContext = this.BindingContext;
			#endregion
			#region Status ValueList
			BindableValueList statusValList = new BindableValueList();
			DataView statusView = new DataView(dsStatus.STATUS, "", dsStatus.STATUS.NAMEColumn.ColumnName, DataViewRowState.CurrentRows);
			statusValList.DataSource = statusView;
			statusValList.DisplayMember = dsStatus.STATUS.NAMEColumn.ColumnName;
			statusValList.BindingContext = this.BindingContext;
			#endregion

			// Column names come from a fresh SPSList only for their names; the grid itself is
			// bound to the cached or empty views.
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.MODALITY_KEYColumn.ColumnName].ValueList = modalityValList;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.MODALITY_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Modality");
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.MODALITY_KEYColumn.ColumnName].Header.VisiblePosition = 1;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.START_DATETIMEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Start Date");
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.START_DATETIMEColumn.ColumnName].Header.VisiblePosition = 2;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.SPS_CODE_KEYColumn.ColumnName].ValueList = spsCodeValList;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.SPS_CODE_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("SPS Code");
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.SPS_CODE_KEYColumn.ColumnName].Header.VisiblePosition = 3;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.DURATIONColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Duration");
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.DURATIONColumn.ColumnName].Header.VisiblePosition = 3;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.STATUS_KEYColumn.ColumnName].ValueList = statusValList;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.STATUS_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Status");
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.STATUS_KEYColumn.ColumnName].Header.VisiblePosition = 4;

			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.DESCRIPTIONColumn.ColumnName].ValueList = statusValList;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.DESCRIPTIONColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Description");
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.DESCRIPTIONColumn.ColumnName].Header.VisiblePosition = 5;

			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.SPS_IDColumn.ColumnName].Hidden = true;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.REQUESTED_PROCEDURE_IDColumn.ColumnName].Hidden = true;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.PATIENT_PERSON_KEYColumn.ColumnName].Hidden = true;
			// Helper end-time column used by the overlap filter; kept out of sight.
			e.Layout.Bands[0].Columns["tmpEnd_DateTime"].Hidden = true;

			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.START_DATETIMEColumn.ColumnName].Format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			e.Layout.Bands[0].Columns[spsList.VWSPSLIST.START_DATETIMEColumn.ColumnName].PerformAutoResize();

			e.Layout.Bands[0].Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
		}

		/// <summary>
		/// Double-clicking an appointment opens it for rescheduling, but only for users with full
		/// rights on the reschedule function.
		/// </summary>
		private void ugAppointmentsBooked_DoubleClickRow(object sender, DoubleClickRowEventArgs e) {
			if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.AvailabilityExceptions.Reschedule") == AuthLevelEnum.Full) {
				SPSList.VWSPSLISTRow spsRow = (SPSList.VWSPSLISTRow)((DataRowView)e.Row.ListObject).Row;

				RISShellView.getInstance().AppointmentCalendarCtr_EditAppointmentClick(spsRow.SPS_ID);
			}
		}

		/// <summary>
		/// Keeps the action buttons in step with the selection: none disables Edit and Delete,
		/// several leave only Delete usable and hide appointments, and one reruns the activation
		/// logic.
		/// </summary>
		private void dgExceptions_AfterSelectChange(object sender, AfterSelectChangeEventArgs e) {
			if (dgExceptions.Selected.Rows.Count == 0) {
				btnEdit.Enabled = false;
				btnDelete.Enabled = false;
				deleteToolStripMenuItem.Enabled = false;
				editToolStripMenuItem.Enabled = false;
			} else if (dgExceptions.Selected.Rows.Count > 1) {
				btnEdit.Enabled = false;
				editToolStripMenuItem.Enabled = false;
				ClearAppointmentsGrid();
			} else if (dgExceptions.Selected.Rows.Count == 1) {
				dgExceptions_AfterRowActivate(null, null);
			}
		}

		/// <summary>
		/// Opens the selected appointment, or the first one when none is selected, for
		/// rescheduling; with no appointments it shows a message.
		/// </summary>
		private void btnEditAppointment_Click(object sender, EventArgs e) {
			if (ugAppointmentsBooked.Rows.Count > 0) {
				// Selecting and activating the first row gives Selected.Rows[0] below a value.
				if (ugAppointmentsBooked.Selected.Rows.Count == 0) {
					ugAppointmentsBooked.Rows[0].Selected = true;
					ugAppointmentsBooked.Rows[0].Activate();
				}
				SPSList.VWSPSLISTRow spsRow = (SPSList.VWSPSLISTRow)((DataRowView)ugAppointmentsBooked.Selected.Rows[0].ListObject).Row;

				// Current contexts are cleared before the appointment editor opens.
				RISShellView.getInstance().CurrentContexts.Clear();

				RISShellView.getInstance().AppointmentCalendarCtr_EditAppointmentClick(spsRow.SPS_ID);
			} else {
				MessageBoxCS.Show("There are currently no appointments to reschedule.");
			}
		}

		/// <summary>
		/// Drops the cached appointments of the active exception and queries them again. An active
		/// row is required.
		/// </summary>
		private void btnScheduleRefresh_Click(object sender, EventArgs e) {
			Modality.MODALITY_AVAILABLE_EXCEPTIONRow row = (Modality.MODALITY_AVAILABLE_EXCEPTIONRow)((DataRowView)dgExceptions.ActiveRow.ListObject).Row;
			if (mCacheOfAppointmentViewsByDataRow.ContainsKey(row)) {
				mCacheOfAppointmentViewsByDataRow.Remove(row);
			}
			dgExceptions_AfterRowActivate(null, null);
		}

		/// <summary>
		/// Keeps the appointment selection on the activated row, so Reschedule acts on the row the
		/// user activated.
		/// </summary>
		private void ugAppointmentsBooked_AfterRowActivate(object sender, EventArgs e) {
			//an inconsistent series of events will clear the row select conditions below in certain multiple monitor configurations
			if (null != sender && sender is UltraGrid && ((UltraGrid)sender).ActiveRow != null) {
				((UltraGrid)sender).ActiveRow.Selected = true;
			}
		}
	}
}
