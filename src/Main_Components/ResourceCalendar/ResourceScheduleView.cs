/*
 * Lets the user pick a resource person and a day, then loads that person's scheduled procedure
 * steps for the day into a grid. The form keeps the selection in the fields PersonKey, StartDate
 * and EndDate, which the date and combo handlers update. The grid only changes when RefreshGrid
 * runs, which happens on load and when Generate is clicked. On load, the printers and resources
 * are filled, the modality and SPS code lookup tables are fetched, and the columns are built, all
 * before the first refresh. Printing reuses the same grid but with tmpLayout, a separate layout
 * that carries a caption naming the person and date.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Interfaces;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;

namespace Velneto.LandeTor.UI.Main_Components.ResourceCalendar {
	public partial class ResourceScheduleView : ContextAwareForm {
		public static readonly string FactoryIdentifier = "ResourceSchedule";
		
		#region Private Variables
		/// <summary>
		/// Starts as the logged-in user's key; -1 stands for no selection, and RefreshGrid then
		/// leaves the grid unbound.
		/// </summary>
		private decimal PersonKey = UserContext.getInstance().userPersonKey;
		private DateTime StartDate = DateTime.Now.Date;
		/// <summary>
		/// End of the selected day at 23:59, so a start of midnight gives a range of 00:00 to 23:59
		/// on the same day.
		/// </summary>
		private DateTime EndDate = DateTime.Now.Date.AddHours(23).AddMinutes(59);
		private DataTable ScheduleList = new DataTable();

		/// <summary>
		/// These translated names key both the DataTable columns and the print layout columns, so
		/// the same strings must be used everywhere they are looked up.
		/// </summary>
		private string Modality_Column_Name = GUIIntercept.ApplyTranslation("Modality");//Modality
		private string StartDate_Column_Name = GUIIntercept.ApplyTranslation("Date");//Date
		private string StartTime_Column_Name = GUIIntercept.ApplyTranslation("Time");//Time
		private string Duration_Column_Name = GUIIntercept.ApplyTranslation("Duration");//Duration
		private string Study_Column_Name = GUIIntercept.ApplyTranslation("Study");//Study

		PersonResource mPersonResource = new PersonResource();
		/// <summary>
		/// Layout used only by btnPrint_Click; the on-screen grid keeps its designer layout.
		/// </summary>
		UltraGridLayout tmpLayout = new UltraGridLayout();
		Modality dsModality = new Modality();
		SPSCodes dsSPSCode = new SPSCodes();

		#endregion

		#region Constructors

		public ResourceScheduleView() : base(true) {
			InitializeComponent();
			GetDataOnLoad = false;
			NavBarTag = FactoryIdentifier;
			allowPatientIdentification = false;
		}

		#endregion

		/// <summary>
		/// Lookups must be loaded and columns built before RefreshGrid, which reads descriptions
		/// from both lookups and adds rows by position.
		/// </summary>
		private void ResourceScheduleView_Load(object sender, EventArgs e) {
			PopulatePrinters();
			PopulateResources();
			lblPrinters.Text = GUIIntercept.ApplyTranslation("Printers") + ":";//Printers
			lblDate.Text = GUIIntercept.ApplyTranslation("Date") + ":";//Date
			lblPerson.Text = GUIIntercept.ApplyTranslation("Resource") + ":";//Resource

			dtDate.Value = StartDate;
			// The empty instances only supply their DataSetName as the key into the data store's
			// lookup cache.
			dsModality = (Modality)RISDataStore.getInstance().getLookupTable(dsModality.DataSetName);
			dsSPSCode = (SPSCodes)RISDataStore.getInstance().getLookupTable(dsSPSCode.DataSetName);

			ApplyGridLayout();
			RefreshGrid();
		}

		/// <summary>
		/// The order in which columns are added fixes the positional order (Modality, Date, Time,
		/// Duration, Study) that RefreshGrid's Rows.Add depends on; the Contains checks stop a
		/// repeat call from adding duplicates.
		/// </summary>
		private void ApplyGridLayout() {
			DataColumn c = new DataColumn(Modality_Column_Name, Type.GetType("System.String"));
			if (!ScheduleList.Columns.Contains(Modality_Column_Name)) {
				ScheduleList.Columns.Add(c);
				tmpLayout.Bands[0].Columns.Add(Modality_Column_Name, Modality_Column_Name);
			}

			if (!ScheduleList.Columns.Contains(StartDate_Column_Name)) {
				c = new DataColumn(StartDate_Column_Name, Type.GetType("System.DateTime"));
				ScheduleList.Columns.Add(c);
				tmpLayout.Bands[0].Columns.Add(StartDate_Column_Name, StartDate_Column_Name);
			}

			if (!ScheduleList.Columns.Contains(StartTime_Column_Name)) {
				c = new DataColumn(StartTime_Column_Name, Type.GetType("System.TimeSpan"));
				ScheduleList.Columns.Add(c);
				tmpLayout.Bands[0].Columns.Add(StartTime_Column_Name, StartTime_Column_Name);
			}

			if (!ScheduleList.Columns.Contains(Duration_Column_Name)) {
				c = new DataColumn(Duration_Column_Name, Type.GetType("System.Decimal"));
				ScheduleList.Columns.Add(c);
				tmpLayout.Bands[0].Columns.Add(Duration_Column_Name, Duration_Column_Name);
			}

			if (!ScheduleList.Columns.Contains(Study_Column_Name)) {
				c = new DataColumn(Study_Column_Name, Type.GetType("System.String"));
				ScheduleList.Columns.Add(c);
				tmpLayout.Bands[0].Columns.Add(Study_Column_Name, Study_Column_Name);
			}

			tmpLayout.BorderStyle = UIElementBorderStyle.None;
			tmpLayout.Bands[0].HeaderVisible = true;
			tmpLayout.Bands[0].Header.Appearance.BackColor = Color.White;
			tmpLayout.Bands[0].Header.Appearance.BorderColor = Color.White;
			tmpLayout.Override.RowSelectors = DefaultableBoolean.False;
			tmpLayout.Appearance.BackColor = Color.White;

			tmpLayout.Bands[0].Columns[Modality_Column_Name].Width = 220;
			tmpLayout.Bands[0].Columns[StartDate_Column_Name].Width = 80;
			tmpLayout.Bands[0].Columns[StartDate_Column_Name].CellAppearance.TextHAlign = HAlign.Center;
			tmpLayout.Bands[0].Columns[StartTime_Column_Name].Width = 72;
			tmpLayout.Bands[0].Columns[StartTime_Column_Name].CellAppearance.TextHAlign = HAlign.Center;
			tmpLayout.Bands[0].Columns[Duration_Column_Name].Width = 72;
			tmpLayout.Bands[0].Columns[Duration_Column_Name].CellAppearance.TextHAlign = HAlign.Center;
			tmpLayout.Bands[0].Columns[Study_Column_Name].Width = 205;
		}

		private void PopulateResources() {
			mPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(mPersonResource.DataSetName);

			// The handler is detached while binding so that setting DataSource and SelectedValue
			// does not overwrite PersonKey through cbxPerson_SelectedIndexChanged.
			cbxPerson.SelectedIndexChanged -= cbxPerson_SelectedIndexChanged;
			DataTable l = PersonResourceList(mPersonResource.PERSON);
			cbxPerson.DataSource = l;
			cbxPerson.DisplayMember = mPersonResource.PERSON.FIRST_NAMEColumn.ColumnName;
			cbxPerson.ValueMember = mPersonResource.PERSON.PERSON_KEYColumn.ColumnName;
			cbxPerson.SelectedValue = PersonKey;
			cbxPerson.SelectedIndexChanged += cbxPerson_SelectedIndexChanged;
		}

		private void PopulatePrinters() {
			String defaultPrinter = PrintEngine.GetDefaultPrinter();
			// Preselects the machine's default printer when it appears among the installed
			// printers.
			foreach (String printerName in PrinterSettings.InstalledPrinters) {
				cmbPrinters.Items.Add(printerName);
				if (printerName == defaultPrinter)
					cmbPrinters.SelectedIndex = cmbPrinters.Items.IndexOf(printerName);
			}
		}

		/// <summary>
		/// Builds the combo's data source as a key column and a display-name column, with rows
		/// added positionally in that order.
		/// </summary>
		private DataTable PersonResourceList(PersonResource.PERSONDataTable PersonDataTable) {
			DataTable l = new DataTable();
			DataColumn c = new DataColumn(PersonDataTable.PERSON_KEYColumn.ColumnName, Type.GetType("System.Decimal"));
			if (!ScheduleList.Columns.Contains(PersonDataTable.PERSON_KEYColumn.ColumnName))
				l.Columns.Add(c);

			if (!ScheduleList.Columns.Contains(PersonDataTable.FIRST_NAMEColumn.ColumnName)) {
				c = new DataColumn(PersonDataTable.FIRST_NAMEColumn.ColumnName, Type.GetType("System.String"));
				l.Columns.Add(c);
			}

			Decimal _PersonKey = -1;
			// Sorting by last name and then by key makes rows with the same key adjacent, so the
			// comparison with the previous key keeps one entry per person; keys 7, 7, 9 yield two
			// entries.
			foreach (PersonResource.PERSONRow row in PersonDataTable.Select("", PersonDataTable.LAST_NAMEColumn.ColumnName + ", " + PersonDataTable.PERSON_KEYColumn.ColumnName)) {
				string s = "";
				// The display text is "Last, First", or the last name alone when the first name is
				// null, so "Doe" with no first name shows as "Doe".
				if (!row.IsFIRST_NAMENull())
					s = row.LAST_NAME + ", " + row.FIRST_NAME;
				else
					s = row.LAST_NAME;

				if (_PersonKey != row.PERSON_KEY) {
					l.Rows.Add(new object[] { row.PERSON_KEY, s });
					_PersonKey = row.PERSON_KEY;
				}
			}
			return l;
		}

		/// <summary>
		/// Only the range is updated; the grid reloads when Generate is clicked.
		/// </summary>
		private void dtDate_ValueChanged(object sender, EventArgs e) {
			StartDate = dtDate.DateTime;
			EndDate = StartDate.AddHours(23).AddMinutes(59);
		}

		/// <summary>
		/// A null selection maps to -1, which RefreshGrid treats as no resource.
		/// </summary>
		void cbxPerson_SelectedIndexChanged(object sender, EventArgs e) {
			if (cbxPerson.SelectedValue != null)
				PersonKey = (Decimal)cbxPerson.SelectedValue;
			else
				PersonKey = -1;
		}

		/// <summary>
		/// Clear removes rows but keeps the columns, so with no resource selected a previously
		/// bound grid shows empty.
		/// </summary>
		private void RefreshGrid() {
			ScheduleList.Clear();
			SPSList SPSList = RISDataStore.getInstance().getSPSListByPersonAndDateRange(StartDate, EndDate, PersonKey);

			if (PersonKey > -1) {
				foreach (SPSList.VWSPSLISTRow row in SPSList.VWSPSLIST.Rows) {
					Modality.MODALITYRow m = dsModality.MODALITY.FindByMODALITY_KEY(row.MODALITY_KEY);
					SPSCodes.SPS_CODERow sc = dsSPSCode.SPS_CODE.FindBySPS_CODE_KEY(row.SPS_CODE_KEY);

					// Splits the start into a date part and a time of day; a start of 09:30 gives
					// that day at midnight plus 09:30:00.
					ScheduleList.Rows.Add(new object[] { m.DESCRIPTION.ToString(), row.START_DATETIME.Date, row.START_DATETIME.TimeOfDay, row.DURATION, sc.DESCRIPTION });
				}

				// The alignment is reapplied to the screen grid's own layout, because the settings
				// in tmpLayout only affect printing.
				ugModalityUsage.DataSource = this.ScheduleList;
				ugModalityUsage.DisplayLayout.Bands[0].Columns[StartDate_Column_Name].CellAppearance.TextHAlign = HAlign.Center;
				ugModalityUsage.DisplayLayout.Bands[0].Columns[StartTime_Column_Name].CellAppearance.TextHAlign = HAlign.Center;
				ugModalityUsage.DisplayLayout.Bands[0].Columns[Duration_Column_Name].CellAppearance.TextHAlign = HAlign.Center;
			}
		}

		private void btnApply_Click(object sender, EventArgs e) {
			RefreshGrid();
		}

		private void btnPrint_Click(object sender, EventArgs e) {
			// The caption is rebuilt on every print from the combo text and the short date, for
			// example "Schedule for Doe, Jane on" followed by the date.
			BandHeader bh = tmpLayout.Bands[0].Header;
			string capStr = GUIIntercept.ApplyTranslation("Schedule for {0} on {1}");//Schedule for {0} on {1}
			string person = cbxPerson.Text;
			DateTime date = dtDate.DateTime.Date;
			bh.Caption = string.Format(capStr, person, date.ToShortDateString());
			// App styling is switched off during the print so the layout's own appearance settings
			// take effect, then switched back on for the screen.
			ugModalityUsage.UseAppStyling = false;
			ugModalityUsage.Print(tmpLayout);
			ugModalityUsage.UseAppStyling = true;
		}
	}
}
