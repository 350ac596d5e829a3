/*
 * Runs a three-step mass-scheduling screen. A patient filter control produces a patient list; the
 * user then picks a study, modalities and a date-time window, a server search proposes bookings,
 * and a second click saves them. The Mode field carries the step between clicks: the constructor
 * sets Filter, the filter's FilterPerformed event moves it to Search, and a search without
 * validation errors moves it to Book. btnNext_Click therefore does a different job on each click.
 * Lookup tables loaded once in the constructor feed the study drop-down, the modality grid and the
 * timeslot grid. The search result is held in m_dscSearchResult, so the Book step saves exactly
 * what the Search step displayed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.NordicMammo;
using Velneto.LandeTor.r2Common.EventArguments;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.Login;
using Microsoft.SqlServer.MessageBox;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{

	/// <summary>
	/// Form hosting the filter box on the left, the patient list in the middle, and the modality
	/// and details boxes on the right, all laid out by InitializeComponent.
	/// </summary>
	public class MassSchedulingFilteredList : Velneto.LandeTor.UI.Main_Components.Base.RISForm
	{

		/// <summary>
		/// Adds an extended window style bit only when the form is hosted inside a parent control;
		/// a top-level form keeps the base style unchanged.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if (Parent != null)
				{
					cp.ExStyle = cp.ExStyle | 0x02000000;
				}

				return cp;
			}
		}

		public static readonly string FactoryIdentifier = "MassSchedulingFilteredList";

		private DataSet m_PatientDetailsDS;
		/// <summary>
		/// Current step of the workflow; btnNext_Click branches on it. In Filter mode neither
		/// branch runs, so the button does nothing until a filter has been performed.
		/// </summary>
		private MassSchedulingMode Mode;
		/// <summary>
		/// Result of the last successful search, kept between the Search click and the Book click
		/// and passed unchanged to the save call.
		/// </summary>
		private Velneto.LandeTor.Datastore.WebReference.DataSetContainer m_dscSearchResult;
		/// <summary>
		/// The instances created here are used only for their DataSetName in the constructor, where
		/// each field is replaced by the shared lookup table of that name.
		/// </summary>
		private ModalityScheduleGroup msg = new ModalityScheduleGroup();
		private Modality mdsModalities = new Modality();
		private OrganizationStructure mdsOrgStruct = new OrganizationStructure();
		private ProcedurePlan mdsProcPlan = new ProcedurePlan();
		private SPSCodes mdsSPSCodes = new SPSCodes();
		private MammoDefaultTimeslot mdsSlots = new MammoDefaultTimeslot();
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Column names shared by the patient and modality tables and their grids; the Select
		/// filters in btnNext_Click spell "Enabled" literally, so renaming this constant means
		/// changing those filters too.
		/// </summary>
		private const string ENABLED_COLUMN_NAME = "Enabled";
		private const string MODALITY_COLUMN_NAME = "Modality";

		private Infragistics.Win.Misc.UltraGroupBox ugbDetails;
		private System.Windows.Forms.Label lblStartDate;
		private System.Windows.Forms.Label lblEndDate;
		private System.Windows.Forms.Label lblStudy;
		private Velneto.LandeTor.r2Common.Controls.DateTimeSlicker dtSchedEndDate;
		private System.Windows.Forms.DateTimePicker dtSchedEndTime;
		private System.Windows.Forms.ComboBox cboSPS;
		private Velneto.LandeTor.r2Common.Controls.DateTimeSlicker dtSchedStartDate;
		private System.Windows.Forms.DateTimePicker dtSchedStartTime;
		private Infragistics.Win.Misc.UltraGroupBox ugbPatientList;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugPatientList;
		private Infragistics.Win.Misc.UltraGroupBox ugbModalities;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugModalities;
		private System.Windows.Forms.Button btnNext;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugTimeSlots;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private Infragistics.Win.Misc.UltraGroupBox ugbFilter;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.SplitContainer splitContainer3;
		private System.Windows.Forms.TextBox txtRoundNumber;
		private System.Windows.Forms.Label lblRoundNumber;
		private System.Windows.Forms.CheckBox ckbPrint;
		private System.Windows.Forms.SplitContainer splitContainer4;
		private System.Windows.Forms.SplitContainer splitContainer5;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.SplitContainer splitContainer6;
		private System.Windows.Forms.SplitContainer splitContainer7;
		private System.Windows.Forms.Button btnResetFilter;
		private System.Windows.Forms.Panel panel5;
		private MammoPatientFilterForm filterControl;

		/// <summary>
		/// InitializeComponent must run first because every later line touches controls it creates.
		/// </summary>
		public MassSchedulingFilteredList() : base()
		{
			InitializeComponent();

			// The start date is the date one hour from now, so at 23:30 it already rolls to the
			// next day.
			dtSchedStartDate.Value = DateTime.Now.AddHours(1).Date;
			// Rounds down to the current hour, then adds one: at 14:37 the start time becomes
			// 15:00, and at 23:37 it becomes 00:00 of the next day, matching the date set above.
			dtSchedStartTime.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 0, 0).AddHours(1);
			this.DoubleBuffered = true;
			this.Text = GUIIntercept.ApplyTranslation(this.Text);
			this.ugbModalities.Text = GUIIntercept.ApplyTranslation("Modalities");
			this.ugbPatientList.Text = GUIIntercept.ApplyTranslation("Patients");
			this.ugbDetails.Text = GUIIntercept.ApplyTranslation("Details");
			this.lblStudy.Text = GUIIntercept.ApplyTranslation("Study");
			this.lblStartDate.Text = GUIIntercept.ApplyTranslation("Start Date");
			this.lblEndDate.Text = GUIIntercept.ApplyTranslation("End Date");
			this.btnNext.Text = GUIIntercept.ApplyTranslation("Search");
			this.lblRoundNumber.Text = GUIIntercept.ApplyTranslation("Round Number");
			this.ckbPrint.Text = GUIIntercept.ApplyTranslation("Print Letters");
			btnResetFilter.Text = GUIIntercept.ApplyTranslation("Reset Filter");
			// Round number defaults to the value stored in the system configuration and is checked
			// only when saving.
			this.txtRoundNumber.Text = ((SystemConfiguration)GUIConfiguration.getInstance()).MassSchedulingRoundNumber;
			this.ckbPrint.Checked = true;

			Mode = MassSchedulingMode.Filter;
			// The DataSetName of each freshly constructed instance names the lookup table to
			// fetch, and the field is then replaced by the returned table cast to its typed
			// dataset.
			mdsSlots = (MammoDefaultTimeslot)RISDataStore.getInstance().getLookupTable(mdsSlots.DataSetName);
			msg = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable(msg.DataSetName);
			mdsModalities = (Modality)RISDataStore.getInstance().getLookupTable(mdsModalities.DataSetName);
			mdsOrgStruct = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(mdsOrgStruct.DataSetName);
			mdsProcPlan = (ProcedurePlan)RISDataStore.getInstance().getLookupTable(mdsProcPlan.DataSetName);
			mdsSPSCodes = (SPSCodes)RISDataStore.getInstance().getLookupTable(mdsSPSCodes.DataSetName);
			NavBarTag = "MassSchedulingFilteredList";
			mShowNavBar = false;
			// Only the filter box starts enabled; the other boxes open when the filter reports a
			// result.
			this.ugbDetails.Enabled = false;
			this.ugbPatientList.Enabled = false;
			this.ugbModalities.Enabled = false;
			this.ugbFilter.Enabled = true;

			AuthorizationManager.Register(this);
		}
		/// <summary>
		/// Raised by the filter control; swaps which boxes are enabled, fills the grids from the
		/// result, then arms btnNext_Click for the Search step.
		/// </summary>
		private void filter_FilterPerformed(object sender, PerformedFilterEventArgs args)
		{
			this.ugbDetails.Enabled = true;
			this.ugbPatientList.Enabled = true;
			this.ugbModalities.Enabled = true;
			this.ugbFilter.Enabled = false;
			ShowFilteredList(args.FilterResult);
			Mode = MassSchedulingMode.Search;
		}

		/// <summary>
		/// Unbinds the patient grid and restores the button and box captions; the ds argument is
		/// not read.
		/// </summary>
		private void ClearFilteredList(DataSet ds)
		{
			this.ugPatientList.DataSource = null;
			this.ugPatientList.Refresh();
			btnNext.Text = GUIIntercept.ApplyTranslation("Search");
			this.ugbPatientList.Text = GUIIntercept.ApplyTranslation("Patients");
		}

		/// <summary>
		/// Order matters: filling the study drop-down also fills the modality grid through
		/// cboSPS_SelectedIndexChanged, and the timeslot grid comes last.
		/// </summary>
		private void ShowFilteredList(DataSet ds)
		{
			PopulatePatientList(ds);
			PopulateProcedureDropDown();
			PopulateTimeslotGrid();
		}

		/// <summary>
		/// Builds a fresh display table rather than binding the filter result directly, so the grid
		/// gets only name, birth date and key, plus empty start-time and modality columns that
		/// PopulateScheduledList fills after a search.
		/// </summary>
		private void PopulatePatientList(DataSet ds)
		{
			PatientDetail mdsPatient = new PatientDetail();
			SPSDetail mdsSPSDetail = new SPSDetail();
			Modality mdsModality = new Modality();
			DataTable PatientListTable = new DataTable();


			PatientListTable.Columns.Add(mdsPatient.PERSON.PERSON_KEYColumn.ColumnName, mdsPatient.PERSON.PERSON_KEYColumn.DataType);
			PatientListTable.Columns.Add(mdsPatient.PERSON.FIRST_NAMEColumn.ColumnName, mdsPatient.PERSON.FIRST_NAMEColumn.DataType);
			PatientListTable.Columns.Add(mdsPatient.PERSON.LAST_NAMEColumn.ColumnName, mdsPatient.PERSON.LAST_NAMEColumn.DataType);
			PatientListTable.Columns.Add(mdsPatient.PERSON.BIRTH_DATEColumn.ColumnName, mdsPatient.PERSON.BIRTH_DATEColumn.DataType);
			// Start time is stored as text because PopulateScheduledList writes the formatted
			// string of each booking into it.
			PatientListTable.Columns.Add(mdsSPSDetail.SPS.START_DATETIMEColumn.ColumnName, typeof(String));
			PatientListTable.Columns.Add(MODALITY_COLUMN_NAME, mdsModality.MODALITY.DESCRIPTIONColumn.DataType);
			PatientListTable.Columns.Add(ENABLED_COLUMN_NAME, typeof(Boolean));

			foreach (DataRow row in ds.Tables[0].Rows)
			{
				DataRow newrow = PatientListTable.NewRow();
				newrow[mdsPatient.PERSON.PERSON_KEYColumn.ColumnName] = row[mdsPatient.PERSON.PERSON_KEYColumn.ColumnName];
				newrow[mdsPatient.PERSON.FIRST_NAMEColumn.ColumnName] = row[mdsPatient.PERSON.FIRST_NAMEColumn.ColumnName];
				newrow[mdsPatient.PERSON.LAST_NAMEColumn.ColumnName] = row[mdsPatient.PERSON.LAST_NAMEColumn.ColumnName];
				newrow[mdsPatient.PERSON.BIRTH_DATEColumn.ColumnName] = row[mdsPatient.PERSON.BIRTH_DATEColumn.ColumnName];
				// Every patient starts ticked; unticking a row in the grid leaves that patient out
				// of the search.
				newrow[ENABLED_COLUMN_NAME] = true;
				PatientListTable.Rows.Add(newrow);
			}

			this.ugPatientList.DataSource = PatientListTable;

			// Only the Enabled checkbox column is editable; all data columns are read-only.
			foreach (UltraGridColumn column in ugPatientList.DisplayLayout.Bands[0].Columns)
			{
				if (column.Key == ENABLED_COLUMN_NAME)
				{
					column.CellActivation = Activation.AllowEdit;
				}
				else
				{
					column.CellActivation = Activation.NoEdit;
				}
			}

			// Header formatting runs both before and after auto-resizing the columns.
			UtilsLib.ModifyGridHeaders(ref this.ugPatientList,true);

			foreach (UltraGridColumn column in ugPatientList.DisplayLayout.Bands[0].Columns)
			{
				column.PerformAutoResize();
			}
		
			UtilsLib.ModifyGridHeaders(ref this.ugPatientList,true);
			this.ugPatientList.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			ugPatientList.Selected.Rows.Clear();
			ugPatientList.ActiveRow = null;
			// Caption shows the row count, for example "Patients (12)" for twelve filtered
			// patients.
			this.ugbPatientList.Text = GUIIntercept.ApplyTranslation("Patients") + " (" + ds.Tables[0].Rows.Count + ")";
		}


		/// <summary>
		/// Binds the grid to a copy of the cached timeslot lookup, so the grid is not bound to the
		/// shared table, then hides the key, sequence, last-updated and active columns and shows
		/// times as HH:mm.
		/// </summary>
		private void PopulateTimeslotGrid()
		{
			MammoDefaultTimeslot resultDs = new MammoDefaultTimeslot();

			resultDs = (MammoDefaultTimeslot)this.mdsSlots.Copy();
			// The table bound here is later merged into the slot data sent with the search
			// request.
			ugTimeSlots.DataSource = resultDs.Tables[0];
			UtilsLib.ModifyGridHeaders(ref ugTimeSlots);

			ugTimeSlots.DisplayLayout.Bands[0].Columns[resultDs.MAMMO_DEFAULT_TIMESLOT.MAMMO_DEFAULT_TIMESLOT_KEYColumn.ColumnName].Hidden = true;
			ugTimeSlots.DisplayLayout.Bands[0].Columns[resultDs.MAMMO_DEFAULT_TIMESLOT.SEQUENCE_IDColumn.ColumnName].Hidden = true;
			ugTimeSlots.DisplayLayout.Bands[0].Columns[resultDs.MAMMO_DEFAULT_TIMESLOT.FROM_TIMEColumn.ColumnName].Format = "HH:mm";
			ugTimeSlots.DisplayLayout.Bands[0].Columns[resultDs.MAMMO_DEFAULT_TIMESLOT.TO_TIMEColumn.ColumnName].Format = "HH:mm";
			ugTimeSlots.DisplayLayout.Bands[0].Columns[resultDs.MAMMO_DEFAULT_TIMESLOT.LAST_UPDATEDColumn.ColumnName].Hidden = true;
			ugTimeSlots.DisplayLayout.Bands[0].Columns[resultDs.MAMMO_DEFAULT_TIMESLOT.ACTIVEColumn.ColumnName].Hidden = true;


			foreach (UltraGridColumn column in ugTimeSlots.DisplayLayout.Bands[0].Columns)
			{
				column.CellActivation = Activation.NoEdit;
			}

			UtilsLib.ModifyGridHeaders(ref this.ugTimeSlots, true);

			foreach (UltraGridColumn column in ugTimeSlots.DisplayLayout.Bands[0].Columns)
			{
				column.PerformAutoResize();
			}

			UtilsLib.ModifyGridHeaders(ref this.ugTimeSlots, true);
			this.ugTimeSlots.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			ugPatientList.Selected.Rows.Clear();
			ugPatientList.ActiveRow = null;
		}
		/// <summary>
		/// Lists the modalities scheduled for the given study code in the user's default modality
		/// schedule group, keeping only those currently open.
		/// </summary>
		private void PopulateModalityGrid(Decimal SPSCode)
		{
			// The filter string is built by concatenation, so both keys are compared as numbers; a
			// study code of 101 and group key 5 give "SPS_CODE_KEY = 101 and
			// MODALITY_SCHEDULE_GROUP_KEY = 5" with the real column names.
			ModalityScheduleGroup.MODALITY_SCHEDULERow[] msr = (ModalityScheduleGroup.MODALITY_SCHEDULERow[])msg.MODALITY_SCHEDULE.Select(msg.MODALITY_SCHEDULE.SPS_CODE_KEYColumn.ColumnName + " = " + SPSCode + " and " + msg.MODALITY_SCHEDULE.MODALITY_SCHEDULE_GROUP_KEYColumn.ColumnName + " = " + UserContext.getInstance().DefaultModalityScheduleGroupKey);
			Modality resultDs = new Modality();
			// Clone copies only the schema, so resultDs starts empty and receives only the
			// modalities that pass the checks below.
			resultDs = (Modality)mdsModalities.Clone();
			foreach (Velneto.LandeTor.Datastore.WebReference.ModalityScheduleGroup.MODALITY_SCHEDULERow row in msr)
			{
				Velneto.LandeTor.Datastore.WebReference.Modality.MODALITYRow mr = mdsModalities.MODALITY.FindByMODALITY_KEY(row.MODALITY_KEY);
				// A modality qualifies only if ACTIVE is "Y" in any case, it opened before now,
				// and it has no close date or closes after now.
				if (mr.ACTIVE.ToUpper().Equals("Y") && mr.OPEN_DATE < DateTime.Now && (mr.IsCLOSE_DATENull() || mr.CLOSE_DATE > DateTime.Now))
				{
					Velneto.LandeTor.Datastore.WebReference.Modality.MODALITYRow nr = resultDs.MODALITY.NewMODALITYRow();
					nr.ItemArray = mr.ItemArray;
					resultDs.MODALITY.AddMODALITYRow(nr);
				}
			}
			DataTable ModalityListTable = new DataTable();
			ModalityListTable.Columns.Add(DSDetails.Modality.MODALITY.MODALITY_KEYColumn.ColumnName, DSDetails.Modality.MODALITY.MODALITY_KEYColumn.DataType);
			ModalityListTable.Columns.Add(DSDetails.Modality.MODALITY.CODEColumn.ColumnName, DSDetails.Modality.MODALITY.CODEColumn.DataType);
			ModalityListTable.Columns.Add(DSDetails.Modality.MODALITY.DESCRIPTIONColumn.ColumnName, DSDetails.Modality.MODALITY.DESCRIPTIONColumn.DataType);
			// Location is not a lookup column; it is composed below from the organization
			// structure row.
			ModalityListTable.Columns.Add("Location", typeof(String));
			ModalityListTable.Columns.Add(ENABLED_COLUMN_NAME, typeof(Boolean));
			
			foreach (Velneto.LandeTor.Datastore.WebReference.Modality.MODALITYRow row in resultDs.MODALITY)
			{
				Velneto.LandeTor.Datastore.WebReference.OrganizationStructure.ORG_STRUCTURERow orgRow = mdsOrgStruct.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(row.ORG_STRUCTURE_KEY);
				DataRow newrow = ModalityListTable.NewRow();
				newrow[DSDetails.Modality.MODALITY.MODALITY_KEYColumn.ColumnName] = row.MODALITY_KEY;
				newrow[DSDetails.Modality.MODALITY.CODEColumn.ColumnName] = row.CODE;
				newrow[DSDetails.Modality.MODALITY.DESCRIPTIONColumn.ColumnName] = row.DESCRIPTION;
				// Joins the organization's display path and code with a slash, so path "X" and
				// code "Y" show as "X/Y".
				newrow["Location"] = orgRow.DISPLAY_PATH_NAME + "/" + orgRow.CODE;
				newrow[ENABLED_COLUMN_NAME] = true;
				ModalityListTable.Rows.Add(newrow);
			}

			this.ugModalities.DataSource = ModalityListTable;
			
			foreach (UltraGridColumn column in ugModalities.DisplayLayout.Bands[0].Columns)
			{
				if (column.Key == ENABLED_COLUMN_NAME)
				{
					column.CellActivation = Activation.AllowEdit;
				}
				else
				{
					column.CellActivation = Activation.NoEdit;
				}
			}

			UtilsLib.ModifyGridHeaders(ref this.ugModalities, true);

			foreach (UltraGridColumn column in ugModalities.DisplayLayout.Bands[0].Columns)
			{
				column.PerformAutoResize();
			}

			UtilsLib.ModifyGridHeaders(ref this.ugModalities, true);
			this.ugModalities.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			ugModalities.Selected.Rows.Clear();
			ugModalities.ActiveRow = null;
		}

		/// <summary>
		/// Fills the study drop-down from the "MassSchedulingStudies" setting, a
		/// semicolon-separated list of study code keys.
		/// </summary>
		private void PopulateProcedureDropDown()
		{
			string procedures = GUIConfiguration.getInstance().getString("MassSchedulingStudies", string.Empty);
			string[] StudySPSCodes = procedures.Split(';');
			DataTable ProcedureDropDownTable = new DataTable();
			ProcedureDropDownTable.Columns.Add(mdsSPSCodes.SPS_CODE.SPS_CODE_KEYColumn.ColumnName, mdsSPSCodes.SPS_CODE.SPS_CODE_KEYColumn.DataType);
			ProcedureDropDownTable.Columns.Add(mdsSPSCodes.SPS_CODE.DESCRIPTIONColumn.ColumnName, mdsSPSCodes.SPS_CODE.DESCRIPTIONColumn.DataType);
			foreach (string str in StudySPSCodes)
			{
				Decimal staudyKey = Decimal.Zero;
				// A part that does not parse leaves the key at zero, so an empty setting yields a
				// single lookup for key 0.
				Decimal.TryParse(str, out staudyKey);
				// Concatenating the column objects yields their names; a study is offered only if
				// the procedure plan has a default row for its code.
				DataRow[] selected = mdsProcPlan.SPS_PLAN.Select(mdsProcPlan.SPS_PLAN.SPS_CODE_KEYColumn + " = " + staudyKey + " and " + mdsProcPlan.SPS_PLAN.USE_AS_DEFAULTColumn + " = 'Y'");
				if (selected.Length != 0)
				{
					SPSCodes.SPS_CODERow row = mdsSPSCodes.SPS_CODE.FindBySPS_CODE_KEY(decimal.Parse(str));
					DataRow newrow = ProcedureDropDownTable.NewRow();
					newrow[mdsSPSCodes.SPS_CODE.SPS_CODE_KEYColumn.ColumnName] = row.SPS_CODE_KEY;
					newrow[mdsSPSCodes.SPS_CODE.DESCRIPTIONColumn.ColumnName] = row.DESCRIPTION;
					ProcedureDropDownTable.Rows.Add(newrow);
				}
			}
			// With no qualifying study the combo is left unbound and the modality grid stays
			// empty, which the Search validation reports.
			if (ProcedureDropDownTable.Rows.Count > 0)
			{
				// DisplayMember and ValueMember are set before DataSource so that any selection
				// event raised during binding already yields the key as SelectedValue.
				cboSPS.DisplayMember = mdsSPSCodes.SPS_CODE.DESCRIPTIONColumn.ColumnName;
				cboSPS.ValueMember = mdsSPSCodes.SPS_CODE.SPS_CODE_KEYColumn.ColumnName;
				cboSPS.DataSource = ProcedureDropDownTable;
				cboSPS.DropDownStyle = ComboBoxStyle.DropDownList;
				cboSPS.SelectedIndex = 0;
				// Called directly so the modality grid is filled for the first study whether or
				// not the binding raised the event.
				cboSPS_SelectedIndexChanged(null, null);
			}
		}

		private void cboSPS_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedValue is the SPS_CODE_KEY of the chosen row because of the ValueMember set
			// in PopulateProcedureDropDown.
			PopulateModalityGrid((Decimal)cboSPS.SelectedValue);
		}

		/// <summary>
		/// In Search mode this validates the inputs and asks the server for proposed bookings; in
		/// Book mode it saves those bookings and closes the form.
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e)
		{
			if (Mode == MassSchedulingMode.Search)
			{
				// Combines the date part of the date control with the time of day of the time
				// control: day D with 08:30:00 gives D at 08:30.
				DateTime StartTime = new DateTime(dtSchedStartDate.Value.Date.Year, dtSchedStartDate.Value.Date.Month, dtSchedStartDate.Value.Date.Day, dtSchedStartTime.Value.Hour, dtSchedStartTime.Value.Minute, dtSchedStartTime.Value.Second);
				DateTime EndTime = new DateTime(dtSchedEndDate.Value.Date.Year, dtSchedEndDate.Value.Date.Month, dtSchedEndDate.Value.Date.Day, dtSchedEndTime.Value.Hour, dtSchedEndTime.Value.Minute, dtSchedEndTime.Value.Second);
				// Validation messages accumulate in one string so that every problem is shown in a
				// single message box.
				string arrErr = string.Empty;
				if (StartTime >= EndTime)
				{
					arrErr += GUIIntercept.ApplyTranslation("Strat date should be smaller than End date") + "\n";
				}

				if (StartTime < DateTime.Now)
				{
					arrErr += GUIIntercept.ApplyTranslation("Strat date sholud be bigger then today") + "\n";
				}

				if (cboSPS.SelectedItem == null)
				{
					arrErr += GUIIntercept.ApplyTranslation("Please select study.") + "\n";
				}

				DataTable tbl = (DataTable)this.ugModalities.DataSource;
                // The modality table is null if no study was ever loaded; that case counts as no
                // modality selected.
                DataRow[] ModalityRows = tbl == null ? new DataRow[0] : tbl.Select("Enabled = true");
				List<Decimal> Modalities = new List<decimal>();
				if (ModalityRows.Length<1)
				{
					arrErr += GUIIntercept.ApplyTranslation("Please select one or more modalities.") + "\n";
				}
				else
				{
					foreach (DataRow row in ModalityRows)
					{
						Modalities.Add((decimal)row[mdsModalities.MODALITY.MODALITY_KEYColumn.ColumnName]);
					}
				}

				PatientDetail mdsPatientDetail = new PatientDetail();
				DataTable PatientListDataTable = (DataTable)ugPatientList.DataSource;
				// Only ticked patients are sent; their PERSON_KEY values form the request list.
				DataRow[] PatientListRows = PatientListDataTable.Select("Enabled = true");
				List<Decimal> PersonKeyList = new List<decimal>();
				if (PatientListRows.Length<1)
				{
					arrErr += GUIIntercept.ApplyTranslation("Please select one or more patients.") + "\n";
				}
				else
				{
					foreach (DataRow row in PatientListRows)
					{
						PersonKeyList.Add((decimal)row[mdsPatientDetail.PERSON.PERSON_KEYColumn.ColumnName]);
					}
				}
				if (arrErr != string.Empty)
				{
					MessageBoxCS.Show(arrErr, false);

				}
				else
				{
					// Builds a one-row SPS detail carrying the chosen study code and its requested
					// procedure code as the template for every booking.
					Decimal SPSCode = (Decimal)cboSPS.SelectedValue;
					SPSDetail mdsSPSDetails = new SPSDetail();
					SPSDetail.SPSRow spsROW = mdsSPSDetails.SPS.NewSPSRow();
					SPSDetail.REQUESTED_PROCEDURERow rpROW = mdsSPSDetails.REQUESTED_PROCEDURE.NewREQUESTED_PROCEDURERow();
					spsROW.SPS_CODE_KEY = SPSCode;
					// At least one RP_PLAN row must exist for the chosen code; the first one found
					// supplies the requested procedure code.
					DataRow[] rpPlanDatarow = mdsProcPlan.RP_PLAN.Select(mdsProcPlan.RP_PLAN.SPS_CODE_KEYColumn + " = '" + SPSCode + "'");

					rpROW.RP_CODE_KEY = (decimal)rpPlanDatarow[0][mdsProcPlan.RP_PLAN.RP_CODE_KEYColumn];

					mdsSPSDetails.SPS.AddSPSRow(spsROW);
					mdsSPSDetails.REQUESTED_PROCEDURE.AddREQUESTED_PROCEDURERow(rpROW);

					int[] Reasons = null;

					MammoDefaultTimeslot SlotData = new MammoDefaultTimeslot();
					// Merges the grid's copy of the timeslot table into a new typed dataset so the
					// request carries the slots as listed.
					SlotData.MAMMO_DEFAULT_TIMESLOT.Merge((MammoDefaultTimeslot.MAMMO_DEFAULT_TIMESLOTDataTable)this.ugTimeSlots.DataSource);
					m_dscSearchResult = ((ServiceWse)RISDataStore.getInstance()).GetMammoMassSearchResults(PersonKeyList.ToArray(), Reasons, SlotData, Modalities.ToArray(), mdsSPSDetails, StartTime, EndTime, Decimal.MinusOne, Decimal.MinusOne, Decimal.MinusOne);
					

					// The server may return fewer bookings than patients; for 20 patients and 17
					// bookings the user is told both numbers before the result is shown.
					if (m_dscSearchResult.spsDetail.SPS.Rows.Count < PersonKeyList.Count)
					{
						string message = string.Format("Please note, you were trying to schedule {0} patients but only {1} bookings were found" , PersonKeyList.Count.ToString() , m_dscSearchResult.spsDetail.SPS.Rows.Count.ToString());
						MessageBoxCS.Show(message);
					}

					btnNext.Text = GUIIntercept.ApplyTranslation("Schedule");

					PopulateScheduledList(m_dscSearchResult);

					// The search inputs are locked once a result exists, so the Book step saves
					// only what was searched.
					this.ugbDetails.Enabled = false;
					this.ugbModalities.Enabled = false;

					Mode = MassSchedulingMode.Book;
				}

			}
			else if (Mode == MassSchedulingMode.Book)
			{
				try
				{
					// Texts of 40 or more characters are rejected; the return still passes through
					// the finally block, so the form closes after this message as well.
					if (this.txtRoundNumber.Text.Length >= 40)
					{
						MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Round Number max length should be 40."));
						return;
					}
					// Saves the stored search result from the Search step.
					Decimal[] lstSPSKey = ((ServiceWse)RISDataStore.getInstance()).SaveMammoMassSearchResults(m_dscSearchResult, Decimal.Zero, Decimal.Zero);
				
					if (this.ckbPrint.Checked == true)
					{
						string action = GUIIntercept.ApplyTranslation("Distribute Mass Scheduling Letters");
					}
					MessageBoxCS.Show("Mass Scheduling result saved successfully");
				}
				catch (Exception ex)
				{
					string errorMessage = "Mass Scheduling result saving error";
					Exception exception = new Exception(GUIIntercept.ApplyTranslation(errorMessage), ex);
					Microsoft.SqlServer.MessageBox.ExceptionMessageBox eb = new Microsoft.SqlServer.MessageBox.ExceptionMessageBox(exception);
					eb.Caption = "Vue RIS";
					eb.Show(new Form { TopMost = true });
				}
				finally
				{
					// Runs on success, on failure and on the early return, so the form always
					// closes after a Book click.
					Close();
				}
				

			}
		}

		/// <summary>
		/// Splits the array into pieces of at most chunkSize items: 25 ids with a chunk size of 10
		/// give 3 chunks of 10, 10 and 5; an empty array gives no chunks.
		/// </summary>
		private decimal[][] ChunkSchedulingReports(decimal[] dSPSIDs, int chunkSize)
		{
			int totalChunks = (int)System.Math.Ceiling(dSPSIDs.Length / (double)chunkSize);
			decimal[][] resultArray = new decimal[totalChunks][];
			for (int i = 0; i < totalChunks; i++)
			{
				int start = i * chunkSize;
				// Only the last chunk can be shorter than chunkSize.
				int length = System.Math.Min(dSPSIDs.Length - start, chunkSize);
				decimal[] tempArray = new decimal[length];
				System.Array.Copy(dSPSIDs, start, tempArray, 0, length);
				resultArray[i] = tempArray;
			}
			return resultArray;
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Keeps the end date at least one day after the start date: a start of day D with an end
		/// of D or earlier moves the end to D+1. Only dates are compared, and the time controls are
		/// untouched.
		/// </summary>
		private void dtSchedStartDate_ValueChanged(object sender, EventArgs e)
		{
			if (this.dtSchedEndDate.Value.Date <= this.dtSchedStartDate.Value.Date)
			{
				this.dtSchedEndDate.Value = this.dtSchedStartDate.Value.Date.AddDays(1);
			}
		}

		/// <summary>
		/// Writes each proposed booking into the patient grid by matching its patient key against
		/// the PERSON_KEY column of the bound table; patients without a booking keep empty
		/// start-time and modality cells.
		/// </summary>
		private void PopulateScheduledList(DataSetContainer dsc)
		{
			Modality mdsModality = new Modality();
			DataTable PatientListDataTable = (DataTable)ugPatientList.DataSource;
			foreach (Velneto.LandeTor.Datastore.WebReference.SPSDetail.SPSRow row in dsc.spsDetail.SPS.Rows)
			{
				Velneto.LandeTor.Datastore.WebReference.DataSetContainer procedureDetails = RISDataStore.getInstance().getRequestedProcedureDetails(row.REQUESTED_PROCEDURE_ID);
				Velneto.LandeTor.Datastore.WebReference.PersonDetail patDetails = ((ServiceWse)RISDataStore.getInstance()).getPersonDetails(row.REQUESTED_PROCEDURERow.PATIENT_PERSON_KEY);
				// Finds the patient row by the person key returned from the person details call;
				// the first match receives the booking's start time as text.
				DataRow[] Patientrow = PatientListDataTable.Select(patDetails.PERSON.PERSON_KEYColumn.ColumnName + " = " + patDetails.PERSON[0].PERSON_KEY);
				Patientrow[0][dsc.spsDetail.SPS.START_DATETIMEColumn.ColumnName] = row.START_DATETIME.ToString();

				// The modality lookup is fetched again for each booking to translate its
				// MODALITY_KEY into a description.
				mdsModality = (Modality)RISDataStore.getInstance().getLookupTable(mdsModality.DataSetName);
				String ModalityDescription = mdsModality.MODALITY.FindByMODALITY_KEY(row.MODALITY_KEY).DESCRIPTION;
				Patientrow[0][MODALITY_COLUMN_NAME] = ModalityDescription;
			}
			// After a search the Enabled checkboxes can be activated but not changed, so the
			// patient selection is fixed for the Book step.
			this.ugPatientList.DisplayLayout.Bands[0].Columns[ENABLED_COLUMN_NAME].CellActivation = Activation.ActivateOnly;
		}

		/// <summary>
		/// Returns the boxes to their initial state and clears the patient grid; Mode is set again
		/// to Search when the filter next reports a result.
		/// </summary>
		private void btnResetFilter_Click(object sender, EventArgs e)
		{
			this.ugbDetails.Enabled = false;
			this.ugbPatientList.Enabled = false;
			this.ugbModalities.Enabled = false;
			this.ugbFilter.Enabled = true;
			ClearFilteredList(null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Builds the split layout and wires FilterPerformed, the start date ValueChanged, the two
        /// button Click handlers and the study SelectedIndexChanged to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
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
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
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
			Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();

			this.ugbDetails = new Infragistics.Win.Misc.UltraGroupBox();
			panel1 = new System.Windows.Forms.Panel();
			splitContainer4 = new System.Windows.Forms.SplitContainer();
			panel3 = new System.Windows.Forms.Panel();
			txtRoundNumber = new System.Windows.Forms.TextBox();
			lblRoundNumber = new System.Windows.Forms.Label();
			ckbPrint = new System.Windows.Forms.CheckBox();
			dtSchedStartDate = new Velneto.LandeTor.r2Common.Controls.DateTimeSlicker();
			dtSchedStartTime = new System.Windows.Forms.DateTimePicker();
			lblStartDate = new System.Windows.Forms.Label();
			dtSchedEndDate = new Velneto.LandeTor.r2Common.Controls.DateTimeSlicker();
			dtSchedEndTime = new System.Windows.Forms.DateTimePicker();
			lblEndDate = new System.Windows.Forms.Label();
			splitContainer5 = new System.Windows.Forms.SplitContainer();
			panel2 = new System.Windows.Forms.Panel();
			ugTimeSlots = new Infragistics.Win.UltraWinGrid.UltraGrid();
			btnNext = new System.Windows.Forms.Button();
			lblStudy = new System.Windows.Forms.Label();
			cboSPS = new System.Windows.Forms.ComboBox();
			ugbPatientList = new Infragistics.Win.Misc.UltraGroupBox();
			panel5 = new System.Windows.Forms.Panel();
			splitContainer7 = new System.Windows.Forms.SplitContainer();
			ugPatientList = new Infragistics.Win.UltraWinGrid.UltraGrid();
			btnResetFilter = new System.Windows.Forms.Button();
			ugbModalities = new Infragistics.Win.Misc.UltraGroupBox();
			panel4 = new System.Windows.Forms.Panel();
			splitContainer6 = new System.Windows.Forms.SplitContainer();
			ugModalities = new Infragistics.Win.UltraWinGrid.UltraGrid();
			ugbFilter = new Infragistics.Win.Misc.UltraGroupBox();
			splitContainer1 = new System.Windows.Forms.SplitContainer();
			splitContainer2 = new System.Windows.Forms.SplitContainer();
			splitContainer3 = new System.Windows.Forms.SplitContainer();
			filterControl = new Velneto.LandeTor.UI.Main_Components.NordicMammo.MammoPatientFilterForm();
			((System.ComponentModel.ISupportInitialize)(this.ugbDetails)).BeginInit();
			this.ugbDetails.SuspendLayout();
			panel1.SuspendLayout();
			splitContainer4.Panel1.SuspendLayout();
			splitContainer4.Panel2.SuspendLayout();
			splitContainer4.SuspendLayout();
			panel3.SuspendLayout();
			splitContainer5.Panel1.SuspendLayout();
			splitContainer5.SuspendLayout();
			panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugTimeSlots)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ugbPatientList)).BeginInit();
			this.ugbPatientList.SuspendLayout();
			panel5.SuspendLayout();
			splitContainer7.Panel1.SuspendLayout();
			splitContainer7.Panel2.SuspendLayout();
			splitContainer7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugPatientList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ugbModalities)).BeginInit();
			this.ugbModalities.SuspendLayout();
			panel4.SuspendLayout();
			splitContainer6.Panel1.SuspendLayout();
			splitContainer6.Panel2.SuspendLayout();
			splitContainer6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugModalities)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ugbFilter)).BeginInit();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			splitContainer2.Panel1.SuspendLayout();
			splitContainer2.Panel2.SuspendLayout();
			splitContainer2.SuspendLayout();
			splitContainer3.Panel1.SuspendLayout();
			splitContainer3.Panel2.SuspendLayout();
			splitContainer3.SuspendLayout();
			SuspendLayout();

			// 
			// filterControl
			// 
			filterControl.Dock = DockStyle.Fill;
			filterControl.FilterPerformed += new FilterPerformedDelegate(filter_FilterPerformed);

			// 
			// ugbDetails
			// 
			this.ugbDetails.Controls.Add(this.panel1);
			this.ugbDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugbDetails.Location = new System.Drawing.Point(0, 0);
			this.ugbDetails.Name = "ugbDetails";
			this.ugbDetails.Size = new System.Drawing.Size(363, 310);
			this.ugbDetails.TabIndex = 19;
			this.ugbDetails.Text = "Details";
			// 
			// panel1
			// 
			panel1.Controls.Add(splitContainer4);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(3, 16);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(357, 291);
			panel1.TabIndex = 16;
			// 
			// splitContainer4
			// 
			splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer4.Location = new System.Drawing.Point(0, 0);
			splitContainer4.Name = "splitContainer4";
			splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer4.Panel1
			// 
			splitContainer4.Panel1.Controls.Add(panel3);
			// 
			// splitContainer4.Panel2
			// 
			splitContainer4.Panel2.Controls.Add(splitContainer5);
			splitContainer4.Size = new System.Drawing.Size(357, 291);
			splitContainer4.SplitterDistance = 110;
			splitContainer4.TabIndex = 20;
			// 
			// panel3
			// 
			panel3.Controls.Add(txtRoundNumber);
			panel3.Controls.Add(lblRoundNumber);
			panel3.Controls.Add(ckbPrint);
			panel3.Controls.Add(dtSchedStartDate);
			panel3.Controls.Add(dtSchedStartTime);
			panel3.Controls.Add(lblStartDate);
			panel3.Controls.Add(dtSchedEndDate);
			panel3.Controls.Add(dtSchedEndTime);
			panel3.Controls.Add(lblEndDate);
			panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			panel3.Location = new System.Drawing.Point(0, 0);
			panel3.Name = "panel3";
			panel3.Size = new System.Drawing.Size(357, 110);
			panel3.TabIndex = 17;
			// 
			// txtRoundNumber
			// 
			txtRoundNumber.Location = new System.Drawing.Point(95, 82);
			txtRoundNumber.Name = "txtRoundNumber";
			txtRoundNumber.Size = new System.Drawing.Size(118, 20);
			txtRoundNumber.TabIndex = 20;
			// 
			// lblRoundNumber
			// 
			lblRoundNumber.AutoSize = true;
			lblRoundNumber.Location = new System.Drawing.Point(7, 85);
			lblRoundNumber.Name = "lblRoundNumber";
			lblRoundNumber.Size = new System.Drawing.Size(82, 13);
			lblRoundNumber.TabIndex = 19;
			lblRoundNumber.Text = "Round Number:";
			// 
			// ckbPrint
			// 
			ckbPrint.AutoSize = true;
			ckbPrint.Checked = true;
			ckbPrint.CheckState = System.Windows.Forms.CheckState.Checked;
			ckbPrint.Location = new System.Drawing.Point(10, 111);
			ckbPrint.Name = "ckbPrint";
			ckbPrint.Size = new System.Drawing.Size(82, 17);
			ckbPrint.TabIndex = 18;
			ckbPrint.Text = "Print Letters";
			ckbPrint.UseVisualStyleBackColor = true;
			// 
			// dtSchedStartDate
			// 
			dtSchedStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			dtSchedStartDate.Location = new System.Drawing.Point(82, 13);
			dtSchedStartDate.Name = "dtSchedStartDate";
			dtSchedStartDate.Size = new System.Drawing.Size(167, 20);
			dtSchedStartDate.TabIndex = 4;
			dtSchedStartDate.Value = new System.DateTime(2014, 7, 30, 0, 0, 0, 0);
			dtSchedStartDate.ValueChanged += new System.EventHandler(dtSchedStartDate_ValueChanged);
			// 
			// dtSchedStartTime
			// 
			dtSchedStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			dtSchedStartTime.Location = new System.Drawing.Point(262, 13);
			dtSchedStartTime.Name = "dtSchedStartTime";
			dtSchedStartTime.ShowUpDown = true;
			dtSchedStartTime.Size = new System.Drawing.Size(167, 20);
			dtSchedStartTime.TabIndex = 4;
			dtSchedStartTime.Value = new System.DateTime(2014, 7, 30, 0, 0, 0, 0);
			// 
			// lblStartDate
			// 
			lblStartDate.AccessibleName = "JustTranslate";
			lblStartDate.AutoSize = true;
			lblStartDate.Location = new System.Drawing.Point(7, 12);
			lblStartDate.Name = "lblStartDate";
			lblStartDate.Size = new System.Drawing.Size(58, 13);
			lblStartDate.TabIndex = 11;
			lblStartDate.Text = "Start Date:";
			// 
			// dtSchedEndDate
			// 
			dtSchedEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			dtSchedEndDate.Location = new System.Drawing.Point(82, 48);
			dtSchedEndDate.Name = "dtSchedEndDate";
			dtSchedEndDate.Size = new System.Drawing.Size(167, 20);
			dtSchedEndDate.TabIndex = 5;
			dtSchedEndDate.Value = new System.DateTime(2014, 7, 30, 0, 0, 0, 0);
			// 
			// dtSchedEndTime
			// 
			dtSchedEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			dtSchedEndTime.Location = new System.Drawing.Point(262, 48);
			dtSchedEndTime.Name = "dtSchedEndTime";
			dtSchedEndTime.ShowUpDown = true;
			dtSchedEndTime.Size = new System.Drawing.Size(167, 20);
			dtSchedEndTime.TabIndex = 5;
			dtSchedEndTime.Value = new System.DateTime(2014, 7, 30, 0, 0, 0, 0);
			// 
			// lblEndDate
			//
			lblEndDate.AccessibleName = "JustTranslate";
			lblEndDate.AutoSize = true;
			lblEndDate.Location = new System.Drawing.Point(7, 48);
			lblEndDate.Name = "lblEndDate";
			lblEndDate.Size = new System.Drawing.Size(55, 13);
			lblEndDate.TabIndex = 12;
			lblEndDate.Text = "End Date:";
			// 
			// splitContainer5
			// 
			splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer5.Location = new System.Drawing.Point(0, 0);
			splitContainer5.Name = "splitContainer5";
			splitContainer5.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer5.Panel1
			// 
			splitContainer5.Panel1.Controls.Add(panel2);
			splitContainer5.Size = new System.Drawing.Size(357, 151);
			splitContainer5.SplitterDistance = 118;
			splitContainer5.TabIndex = 0;
			// 
			// panel2
			// 
			panel2.Controls.Add(ugTimeSlots);
			panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(357, 116);
			panel2.TabIndex = 18;
			// 
			// ugTimeSlots
			// 
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.ugTimeSlots.DisplayLayout.Appearance = appearance1;
			this.ugTimeSlots.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugTimeSlots.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance2.BorderColor = System.Drawing.SystemColors.Window;
			this.ugTimeSlots.DisplayLayout.GroupByBox.Appearance = appearance2;
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugTimeSlots.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
			this.ugTimeSlots.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance4.BackColor2 = System.Drawing.SystemColors.Control;
			appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugTimeSlots.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
			this.ugTimeSlots.DisplayLayout.MaxColScrollRegions = 1;
			this.ugTimeSlots.DisplayLayout.MaxRowScrollRegions = 1;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ugTimeSlots.DisplayLayout.Override.ActiveCellAppearance = appearance5;
			appearance6.BackColor = System.Drawing.SystemColors.Highlight;
			appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ugTimeSlots.DisplayLayout.Override.ActiveRowAppearance = appearance6;
			this.ugTimeSlots.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugTimeSlots.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance7.BackColor = System.Drawing.SystemColors.Window;
			this.ugTimeSlots.DisplayLayout.Override.CardAreaAppearance = appearance7;
			appearance8.BorderColor = System.Drawing.Color.Silver;
			appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.ugTimeSlots.DisplayLayout.Override.CellAppearance = appearance8;
			this.ugTimeSlots.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.ugTimeSlots.DisplayLayout.Override.CellPadding = 0;
			appearance9.BackColor = System.Drawing.SystemColors.Control;
			appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance9.BorderColor = System.Drawing.SystemColors.Window;
			this.ugTimeSlots.DisplayLayout.Override.GroupByRowAppearance = appearance9;
			appearance10.TextHAlignAsString = "Left";
			this.ugTimeSlots.DisplayLayout.Override.HeaderAppearance = appearance10;
			this.ugTimeSlots.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this.ugTimeSlots.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance11.BackColor = System.Drawing.SystemColors.Window;
			appearance11.BorderColor = System.Drawing.Color.Silver;
			this.ugTimeSlots.DisplayLayout.Override.RowAppearance = appearance11;
			this.ugTimeSlots.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.ugTimeSlots.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugTimeSlots.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugTimeSlots.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.ugTimeSlots.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugTimeSlots.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
			appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ugTimeSlots.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
			this.ugTimeSlots.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.MaximumAreaWithSettings;
			this.ugTimeSlots.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.ugTimeSlots.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugTimeSlots.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ugTimeSlots.Location = new System.Drawing.Point(0, 0);
			this.ugTimeSlots.Name = "ugTimeSlots";
			this.ugTimeSlots.Size = new System.Drawing.Size(357, 108);
			this.ugTimeSlots.TabIndex = 15;
			this.ugTimeSlots.Text = "ultraGrid1";
			// 
			// btnNext
			// 
			btnNext.Location = new System.Drawing.Point(171, 12);
			btnNext.Name = "btnNext";
			btnNext.Size = new System.Drawing.Size(115, 23);
			btnNext.TabIndex = 14;
			btnNext.Text = "Search";
			btnNext.UseVisualStyleBackColor = true;
			btnNext.Click += new System.EventHandler(btnNext_Click);
			// 
			// lblStudy
			//
			lblStudy.AccessibleName = "JustTranslate";
			lblStudy.AutoSize = true;
			lblStudy.Location = new System.Drawing.Point(21, 12);
			lblStudy.Name = "lblStudy";
			lblStudy.Size = new System.Drawing.Size(37, 13);
			lblStudy.TabIndex = 10;
			lblStudy.Text = "Study:";
			// 
			// cboSPS
			// 
			cboSPS.FormattingEnabled = true;
			cboSPS.Location = new System.Drawing.Point(81, 10);
			cboSPS.Name = "cboSPS";
			cboSPS.Size = new System.Drawing.Size(167, 21);
			cboSPS.TabIndex = 3;
			cboSPS.SelectedIndexChanged += new System.EventHandler(cboSPS_SelectedIndexChanged);
			// 
			// ugbPatientList
			// 
			this.ugbPatientList.Controls.Add(this.panel5);
			this.ugbPatientList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugbPatientList.Location = new System.Drawing.Point(0, 0);
			this.ugbPatientList.Name = "ugbPatientList";
			this.ugbPatientList.Size = new System.Drawing.Size(360, 622);
			this.ugbPatientList.TabIndex = 20;
			this.ugbPatientList.Text = "Patients";
			// 
			// panel5
			// 
			panel5.Controls.Add(splitContainer7);
			panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			panel5.Location = new System.Drawing.Point(3, 16);
			panel5.Name = "panel5";
			panel5.Size = new System.Drawing.Size(354, 603);
			panel5.TabIndex = 21;
			// 
			// splitContainer7
			// 
			splitContainer7.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer7.Location = new System.Drawing.Point(0, 0);
			splitContainer7.Name = "splitContainer7";
			splitContainer7.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer7.Panel1
			// 
			splitContainer7.Panel1.Controls.Add(ugPatientList);
			// 
			// splitContainer7.Panel2
			// 
			splitContainer7.Panel2.Controls.Add(btnNext);
			splitContainer7.Panel2.Controls.Add(btnResetFilter);
			splitContainer7.Size = new System.Drawing.Size(354, 603);
			splitContainer7.SplitterDistance = 560;
			splitContainer7.TabIndex = 21;
			// 
			// ugPatientList
			// 
			appearance13.BackColor = System.Drawing.SystemColors.Window;
			appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.ugPatientList.DisplayLayout.Appearance = appearance13;
			this.ugPatientList.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugPatientList.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance14.BorderColor = System.Drawing.SystemColors.Window;
			this.ugPatientList.DisplayLayout.GroupByBox.Appearance = appearance14;
			appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugPatientList.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
			this.ugPatientList.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance16.BackColor2 = System.Drawing.SystemColors.Control;
			appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugPatientList.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
			this.ugPatientList.DisplayLayout.MaxColScrollRegions = 1;
			this.ugPatientList.DisplayLayout.MaxRowScrollRegions = 1;
			appearance17.BackColor = System.Drawing.SystemColors.Window;
			appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ugPatientList.DisplayLayout.Override.ActiveCellAppearance = appearance17;
			appearance18.BackColor = System.Drawing.SystemColors.Highlight;
			appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ugPatientList.DisplayLayout.Override.ActiveRowAppearance = appearance18;
			this.ugPatientList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugPatientList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance19.BackColor = System.Drawing.SystemColors.Window;
			this.ugPatientList.DisplayLayout.Override.CardAreaAppearance = appearance19;
			appearance20.BorderColor = System.Drawing.Color.Silver;
			appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.ugPatientList.DisplayLayout.Override.CellAppearance = appearance20;
			this.ugPatientList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.ugPatientList.DisplayLayout.Override.CellPadding = 0;
			appearance21.BackColor = System.Drawing.SystemColors.Control;
			appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance21.BorderColor = System.Drawing.SystemColors.Window;
			this.ugPatientList.DisplayLayout.Override.GroupByRowAppearance = appearance21;
			appearance22.TextHAlignAsString = "Left";
			this.ugPatientList.DisplayLayout.Override.HeaderAppearance = appearance22;
			this.ugPatientList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this.ugPatientList.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance23.BackColor = System.Drawing.SystemColors.Window;
			appearance23.BorderColor = System.Drawing.Color.Silver;
			this.ugPatientList.DisplayLayout.Override.RowAppearance = appearance23;
			this.ugPatientList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.ugPatientList.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugPatientList.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugPatientList.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.ugPatientList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugPatientList.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
			appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ugPatientList.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
			this.ugPatientList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.MaximumAreaWithSettings;
			this.ugPatientList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugPatientList.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.CellRowTrailingEdge;
            this.ugPatientList.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            this.ugPatientList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugPatientList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugPatientList.Location = new System.Drawing.Point(0, 0);
			this.ugPatientList.Name = "ugPatientList";
			this.ugPatientList.Size = new System.Drawing.Size(354, 560);
			this.ugPatientList.TabIndex = 10;
			this.ugPatientList.Text = "ultraGrid1";
			// 
			// btnResetFilter
			// 
			btnResetFilter.Location = new System.Drawing.Point(14, 12);
			btnResetFilter.Name = "btnResetFilter";
			btnResetFilter.Size = new System.Drawing.Size(118, 23);
			btnResetFilter.TabIndex = 0;
			btnResetFilter.Text = "Reset Filter";
			btnResetFilter.UseVisualStyleBackColor = true;
			btnResetFilter.Click += new System.EventHandler(btnResetFilter_Click);
			// 
			// ugbModalities
			// 
			this.ugbModalities.Controls.Add(this.panel4);
			this.ugbModalities.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugbModalities.Location = new System.Drawing.Point(0, 0);
			this.ugbModalities.Name = "ugbModalities";
			this.ugbModalities.Size = new System.Drawing.Size(363, 280);
			this.ugbModalities.TabIndex = 21;
			this.ugbModalities.Text = "Modalities";
			// 
			// panel4
			// 
			panel4.Controls.Add(splitContainer6);
			panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			panel4.Location = new System.Drawing.Point(3, 16);
			panel4.Name = "panel4";
			panel4.Size = new System.Drawing.Size(357, 281);
			panel4.TabIndex = 23;
			// 
			// splitContainer6
			// 
			splitContainer6.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer6.Location = new System.Drawing.Point(0, 0);
			splitContainer6.Name = "splitContainer6";
			splitContainer6.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer6.Panel1
			// 
			splitContainer6.Panel1.Controls.Add(cboSPS);
			splitContainer6.Panel1.Controls.Add(lblStudy);
			// 
			// splitContainer6.Panel2
			// 
			splitContainer6.Panel2.Controls.Add(ugModalities);
			splitContainer6.Size = new System.Drawing.Size(357, 281);
			splitContainer6.SplitterDistance = 47;
			splitContainer6.TabIndex = 22;
			// 
			// ugModalities
			// 
			appearance25.BackColor = System.Drawing.SystemColors.Window;
			appearance25.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.ugModalities.DisplayLayout.Appearance = appearance25;
			this.ugModalities.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugModalities.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance26.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance26.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance26.BorderColor = System.Drawing.SystemColors.Window;
			this.ugModalities.DisplayLayout.GroupByBox.Appearance = appearance26;
			appearance27.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugModalities.DisplayLayout.GroupByBox.BandLabelAppearance = appearance27;
			this.ugModalities.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance28.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance28.BackColor2 = System.Drawing.SystemColors.Control;
			appearance28.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance28.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ugModalities.DisplayLayout.GroupByBox.PromptAppearance = appearance28;
			this.ugModalities.DisplayLayout.MaxColScrollRegions = 1;
			this.ugModalities.DisplayLayout.MaxRowScrollRegions = 1;
			appearance29.BackColor = System.Drawing.SystemColors.Window;
			appearance29.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ugModalities.DisplayLayout.Override.ActiveCellAppearance = appearance29;
			appearance30.BackColor = System.Drawing.SystemColors.Highlight;
			appearance30.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ugModalities.DisplayLayout.Override.ActiveRowAppearance = appearance30;
			this.ugModalities.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugModalities.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance31.BackColor = System.Drawing.SystemColors.Window;
			this.ugModalities.DisplayLayout.Override.CardAreaAppearance = appearance31;
			appearance32.BorderColor = System.Drawing.Color.Silver;
			appearance32.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.ugModalities.DisplayLayout.Override.CellAppearance = appearance32;
			this.ugModalities.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.ugModalities.DisplayLayout.Override.CellPadding = 0;
			appearance33.BackColor = System.Drawing.SystemColors.Control;
			appearance33.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance33.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance33.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance33.BorderColor = System.Drawing.SystemColors.Window;
			this.ugModalities.DisplayLayout.Override.GroupByRowAppearance = appearance33;
			appearance34.TextHAlignAsString = "Left";
			this.ugModalities.DisplayLayout.Override.HeaderAppearance = appearance34;
			this.ugModalities.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this.ugModalities.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance35.BackColor = System.Drawing.SystemColors.Window;
			appearance35.BorderColor = System.Drawing.Color.Silver;
			this.ugModalities.DisplayLayout.Override.RowAppearance = appearance35;
			this.ugModalities.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.ugModalities.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugModalities.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugModalities.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.ugModalities.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ugModalities.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
			appearance36.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ugModalities.DisplayLayout.Override.TemplateAddRowAppearance = appearance36;
			this.ugModalities.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.MaximumAreaWithSettings;
			this.ugModalities.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.ugModalities.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugModalities.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ugModalities.Location = new System.Drawing.Point(0, 0);
			this.ugModalities.Name = "ugModalities";
			this.ugModalities.Size = new System.Drawing.Size(357, 230);
			this.ugModalities.TabIndex = 10;
			this.ugModalities.Text = "ultraGrid1";
			// 
			// ugbFilter
			// 
			ugbFilter.Controls.Add(filterControl);
			ugbFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			ugbFilter.Location = new System.Drawing.Point(0, 0);
			ugbFilter.Name = "ugbFilter";
			ugbFilter.Size = new System.Drawing.Size(364, 622);
			ugbFilter.TabIndex = 22;
			ugbFilter.Text = "Filter";
			// 
			// splitContainer1
			// 
			splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer1.Location = new System.Drawing.Point(0, 0);
			splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			splitContainer1.Panel1.Controls.Add(ugbFilter);
			// 
			// splitContainer1.Panel2
			// 
			splitContainer1.Panel2.Controls.Add(splitContainer2);
			splitContainer1.Size = new System.Drawing.Size(1095, 622);
			splitContainer1.SplitterDistance = 364;
			splitContainer1.TabIndex = 24;
			// 
			// splitContainer2
			// 
			splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer2.Location = new System.Drawing.Point(0, 0);
			splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			splitContainer2.Panel1.Controls.Add(this.ugbPatientList);
			// 
			// splitContainer2.Panel2
			// 
			splitContainer2.Panel2.Controls.Add(splitContainer3);
			splitContainer2.Size = new System.Drawing.Size(727, 622);
			splitContainer2.SplitterDistance = 360;
			splitContainer2.TabIndex = 13;
			// 
			// splitContainer3
			// 
			splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer3.Location = new System.Drawing.Point(0, 0);
			splitContainer3.Name = "splitContainer3";
			splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer3.Panel1
			// 
			splitContainer3.Panel1.Controls.Add(this.ugbModalities);
			// 
			// splitContainer3.Panel2
			// 
			splitContainer3.Panel2.Controls.Add(this.ugbDetails);
			splitContainer3.Size = new System.Drawing.Size(363, 622);
			splitContainer3.SplitterDistance = 280;
			splitContainer3.TabIndex = 14;
			// 
			// MassSchedulingFilteredList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1095, 622);
			this.Controls.Add(splitContainer1);
		    this.Name = "MassSchedulingFilteredList";
			this.Text = "Mass Scheduling Filtered List";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			((System.ComponentModel.ISupportInitialize)(this.ugbDetails)).EndInit();
			this.ugbDetails.ResumeLayout(false);
			panel1.ResumeLayout(false);
			splitContainer4.Panel1.ResumeLayout(false);
			splitContainer4.Panel2.ResumeLayout(false);
			splitContainer4.ResumeLayout(false);
			panel3.ResumeLayout(false);
			panel3.PerformLayout();
			splitContainer5.Panel1.ResumeLayout(false);
			splitContainer5.ResumeLayout(false);
			panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugTimeSlots)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ugbPatientList)).EndInit();
			this.ugbPatientList.ResumeLayout(false);
			panel5.ResumeLayout(false);
			splitContainer7.Panel1.ResumeLayout(false);
			splitContainer7.Panel2.ResumeLayout(false);
			splitContainer7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugPatientList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ugbModalities)).EndInit();
			this.ugbModalities.ResumeLayout(false);
			panel4.ResumeLayout(false);
			splitContainer6.Panel1.ResumeLayout(false);
			splitContainer6.Panel1.PerformLayout();
			splitContainer6.Panel2.ResumeLayout(false);
			splitContainer6.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugModalities)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ugbFilter)).EndInit();
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel2.ResumeLayout(false);
			splitContainer1.ResumeLayout(false);
			splitContainer2.Panel1.ResumeLayout(false);
			splitContainer2.Panel2.ResumeLayout(false);
			splitContainer2.ResumeLayout(false);
			splitContainer3.Panel1.ResumeLayout(false);
			splitContainer3.Panel2.ResumeLayout(false);
			splitContainer3.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
