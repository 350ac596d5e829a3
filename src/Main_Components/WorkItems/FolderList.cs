/*
 * A user control that shows a patient's folders in an UltraGrid bound to the PATIENT_FOLDER table.
 * LoadData binds the table, clears the dirty flag and shows the two location key columns under
 * readable captions. When the grid builds its layout, a name-sorted location lookup list becomes
 * the dropdown for both of those columns. The selected folder keys are kept in mdFolderKey and
 * mdFolderKeys, which are refreshed by grid clicks, GetFolderKey and SetLoanRows. SetLoanRows adds
 * LOAN rows copied from the first loan row. Save stores nothing and only raises DataCommitted.
 */
using System;
using System.Data;

using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;

using PatientFolderDetail = Velneto.LandeTor.Datastore.DSDetails.PatientFolderDetail;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// The list of patient folders in a patient study context.
    /// </summary>
    public class FolderList : ContextAwareUserControl, ILoadable, ISaveable
    {
        /// <summary>
        /// Dirty flag read and written through HasChanges. LoadData resets it to false, and no
        /// other code in this class sets it.
        /// </summary>
        private bool mHasChanges = false;
        /// <summary>
        /// Lookup dataset of folder locations. It is filled again each time the grid initializes
        /// its layout, and it feeds both location dropdowns.
        /// </summary>
        private PatientFolderLocation mdsLocs = new PatientFolderLocation();

        /// <summary>
        /// The folder key that is currently selected.
        /// </summary>
        public decimal mdFolderKey = 0;

        /// <summary>
        /// The folder keys that are currently selected.
        /// </summary>
        public System.Collections.Generic.List<decimal> mdFolderKeys = new System.Collections.Generic.List<decimal>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public FolderList()
        {
            // Both log entries use the same code and record the time of day, so together they
            // bracket the designer setup.
            Logging.Logger.Log(100924m, "Loading Started:" + System.DateTime.Now.TimeOfDay);
            InitializeComponent();
            Logging.Logger.Log(100924m, "Loading Finished:" + System.DateTime.Now.TimeOfDay);
        }
        /// <summary>
        /// Insert the specified patient folder data into the datagrid.
        /// </summary>
        /// <param name="aDSC"></param>
        public void InsertIntoPatientFolderList(DataSetContainer aDSC)
        {
            // Setting DataSource replaces whatever the grid showed before and makes the grid raise
            // InitializeLayout, which is where the location dropdowns are attached.
            Logging.Logger.Log(100926m);
            // bind folder list to dgrd
            ugridFolderList.DataSource = aDSC.patientFolderDetail.PATIENT_FOLDER;
        }

        /// <summary>
        /// Adds a blank row to the first band, puts the grid in edit mode and selects the last row.
        /// It fills the person key from the first PERSON row and sets both location keys to 1009.
        /// The method needs bound data and at least one PERSON row, and it always returns true.
        /// </summary>
        public bool CreateNewRow(DataSetContainer aDSC)
        {
            Logging.Logger.Log(100923m);
            // add row and select it
            UltraGridRow newRow = ugridFolderList.DisplayLayout.Bands[0].AddNew();
            this.ugridFolderList.PerformAction(UltraGridAction.EnterEditMode);
            // The row added by AddNew is expected to sit at the end of Rows, so selecting the last
            // index selects it.
            this.ugridFolderList.Rows[this.ugridFolderList.Rows.Count - 1].Selected = true;

            // set required defaults
            newRow.Cells[PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value = Convert.ToDecimal(aDSC.patientFolderDetail.PERSON[0].PERSON_KEY);
            // The home and current locations start with the same key, which the grid shows through
            // the location dropdown list.
            newRow.Cells[PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].Value = 1009;
            newRow.Cells[PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].Value = 1009;

            return true;
        }
        /// <summary>
        /// Insert the patient folder data into the datagrid and show the location columns.
        /// </summary>
        /// <param name="aDSC"></param>
        public void LoadData(DataSetContainer aDSC)
        {
            Logging.Logger.Log(100927m);
            // The data is bound first, and the flag is cleared afterwards so the load does not
            // count as a user change.
            InsertIntoPatientFolderList(aDSC);

            // Don't set dirty flag
            mHasChanges = false;

            // This runs before the loop, so the two location captions set below overwrite any
            // caption this call gave those columns.
            UtilsLib.ModifyGridHeaders(ref ugridFolderList);

            for (int i = 0; i < ugridFolderList.DisplayLayout.Bands[0].Columns.Count; i++)
            {
                if (ugridFolderList.DisplayLayout.Bands[0].Columns[i].Key == "HOME_LOCATION_KEY" || ugridFolderList.DisplayLayout.Bands[0].Columns[i].Key == "CURRENT_LOCATION_KEY")
                {
                    string cap = ugridFolderList.DisplayLayout.Bands[0].Columns[i].Key;
                    // The "_KEY" suffix is dropped, so "HOME_LOCATION_KEY" becomes "HOME_LOCATION"
                    // and "CURRENT_LOCATION_KEY" becomes "CURRENT_LOCATION" before ChangeCase
                    // reformats the text.
                    cap = cap.Substring(0, cap.IndexOf("_KEY"));
                    cap = UtilsLib.ChangeCase(cap, false);
                    ugridFolderList.DisplayLayout.Bands[0].Columns[i].Header.Caption = cap;
                    // These two columns are made visible whatever hidden state they had before, so
                    // the user can pick locations.
                    ugridFolderList.DisplayLayout.Bands[0].Columns[i].Hidden = false;

                }
            }

        }

        #region Component Designer generated code

        private Infragistics.Win.UltraWinGrid.UltraGrid ugridFolderList;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The dispose is logged before the container and the base control are released.
            Logging.Logger.Log(100921m);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            this.ugridFolderList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.ugridFolderList)).BeginInit();
            this.SuspendLayout();
            // 
            // ugridFolderList
            // 
            this.ugridFolderList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugridFolderList.DisplayLayout.Appearance = appearance1;
            this.ugridFolderList.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugridFolderList.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugridFolderList.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugridFolderList.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugridFolderList.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugridFolderList.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugridFolderList.DisplayLayout.MaxColScrollRegions = 1;
            this.ugridFolderList.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugridFolderList.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugridFolderList.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugridFolderList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugridFolderList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugridFolderList.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugridFolderList.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugridFolderList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugridFolderList.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugridFolderList.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugridFolderList.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugridFolderList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugridFolderList.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugridFolderList.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugridFolderList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugridFolderList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.SingleAutoDrag;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugridFolderList.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugridFolderList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugridFolderList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugridFolderList.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ugridFolderList.Location = new System.Drawing.Point(0, 0);
            this.ugridFolderList.Name = "ugridFolderList";
            this.ugridFolderList.Size = new System.Drawing.Size(566, 305);
            this.ugridFolderList.TabIndex = 4;
            this.ugridFolderList.Text = "ultraGrid1";
            this.ugridFolderList.Click += new System.EventHandler(this.ugridFolderList_Click);
            this.ugridFolderList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugridFolderList_InitializeLayout);
            // 
            // FolderList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ugridFolderList);
            this.Name = "FolderList";
            this.Size = new System.Drawing.Size(569, 308);
            ((System.ComponentModel.ISupportInitialize)(this.ugridFolderList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// DataChanged Event Definition.
        /// </summary>
        public event System.EventHandler DataChanged;

        /// <summary>
        /// DataCommitted Event Definition.
        /// </summary>
        public event System.EventHandler DataCommitted;


        public bool HasChanges
        {
            get { return mHasChanges; }
            set { mHasChanges = value; }
        }
        /// <summary>
        /// Validate Function for validating data to be saved in the database.
        /// Here in this user control we currently do not have any data to validate.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<string> ValidateData()
        {
            // An empty list means there are no validation errors, so this control never blocks a
            // save.
            return new System.Collections.Generic.List<string>();
        }
        /// <summary>
        /// Save Function for saving data to the database.
        /// It fires an event informing its listener that it has Committed its data to the database.
        /// Here in this user control we do not have any data to save.
        /// </summary>
        /// <param name="aDSC"></param>
        /// <returns></returns>
        public bool Save(DataSetContainer aDSC)
        {
            Logging.Logger.Log(100928m);
            // The handler is raised only if someone has subscribed, and it gets null event data.
            // Both branches return true.
            if (DataCommitted != null)
            {
                DataCommitted(this, null);
                return true;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// AddRows - Optional overload not currently used.
        /// </summary>
        /// <param name="aDSC">DataSetContainer</param>
        public void AddRows(DataSetContainer aDSC)
        {
            // Only logs; no rows are added.
            Logging.Logger.Log(100922m);
            // Optional not currently used.
        }
        /// <summary>
        /// Do first-time setup for the ugridFolderList.  Mainly this is to handle the <see cref="Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn"/>
        /// and <see cref="Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn"/> values.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void ugridFolderList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            Logging.Logger.Log(100931m);
            // The same mdsLocs instance is reloaded here on each layout initialization.
            RISDataStore.getInstance().loadLookupTable(mdsLocs);
            BindableValueList bvlLocations = new BindableValueList();
            // The view has no row filter, is sorted by NAME and shows only current rows.
            DataView dv = new DataView(mdsLocs.PATIENT_FOLDER_LOCATION, "", mdsLocs.PATIENT_FOLDER_LOCATION.NAMEColumn.ColumnName, DataViewRowState.CurrentRows);
            bvlLocations.DataSource = dv;
            bvlLocations.DisplayMember = mdsLocs.PATIENT_FOLDER_LOCATION.DESCRIPTIONColumn.ColumnName;
            // The list uses this control's BindingContext so it binds within the same context as
            // the grid.
            bvlLocations.BindingContext = this.BindingContext;

            // One shared value list serves both location columns. The DropDownList style limits
            // each cell to entries from that list.
            e.Layout.Bands[0].Columns[PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].ValueList = bvlLocations;
            e.Layout.Bands[0].Columns[PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].Style = ColumnStyle.DropDownList;
            e.Layout.Bands[0].Columns[PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].ValueList = bvlLocations;
            e.Layout.Bands[0].Columns[PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].Style = ColumnStyle.DropDownList;
        }
        /// <summary>
        /// Adds a loan row, copied from the first loan row, for each selected folder that has no open loan.
        /// </summary>
        /// <param name="aDSC"></param>
        public void SetLoanRows(ref DataSetContainer aDSC)
        {
            // Makes sure every selected folder has an open loan. A loan counts as open when its
            // status differs from FilmLoanReturned. Each missing loan is created as a copy of the
            // first LOAN row with the folder key replaced. The LOAN table must hold at least one
            // row to serve as that template.
            Logging.Logger.Log(100929m);
            // With no selected rows nothing changes, and mdFolderKeys keeps its previous value.
            if (ugridFolderList.Selected.Rows.Count != 0)
            {
                System.Collections.Generic.List<decimal> aKeys = new System.Collections.Generic.List<decimal>();
                foreach (UltraGridRow ugr in ugridFolderList.Selected.Rows)
                {
                    decimal aKey = (decimal)ugr.Cells[PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value;
                    // Duplicates are skipped, so each folder is handled once even if it appears in
                    // the selection more than once.
                    if (!aKeys.Contains(aKey))
                        aKeys.Add(aKey);
                }
                mdFolderKeys = aKeys;
                foreach (decimal aDecimal in mdFolderKeys)
                {
                    // isNewRow becomes true when an open loan already exists for the folder; in
                    // that case no row is added.
                    bool isNewRow = false;
                    for (int i = 0; i < aDSC.patientFolderDetail.LOAN.Rows.Count; i++)
                    {
                        Datastore.WebReference.PatientFolderDetail.LOANRow newRow = aDSC.patientFolderDetail.LOAN.Rows[i] as Datastore.WebReference.PatientFolderDetail.LOANRow;
                        // Example: if folder 12 only has loans whose status equals
                        // FilmLoanReturned, the scan ends with isNewRow false and a new loan is
                        // added for 12.
                        if (aDecimal == newRow.PATIENT_FOLDER_KEY && newRow.LOAN_STATUS_KEY != GUIConfiguration.getInstance().FilmLoanReturned)
                        {
                            isNewRow = true;
                            break;
                        }
                    }
                    if (!isNewRow)
                    {
                        Datastore.WebReference.PatientFolderDetail.LOANRow newRow = aDSC.patientFolderDetail.LOAN.NewLOANRow();
                        // Rows[0] is the template; new rows are appended at the end, so it stays
                        // the same row for every folder in this call.
                        Datastore.WebReference.PatientFolderDetail.LOANRow firstRow = aDSC.patientFolderDetail.LOAN.Rows[0] as Datastore.WebReference.PatientFolderDetail.LOANRow;
                        newRow.PATIENT_FOLDER_KEY = aDecimal;
                        // Only non-null template columns are copied. Null columns keep the new
                        // row's defaults.
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.ARCHIVED_FILM_KEYColumn.ColumnName)) newRow.ARCHIVED_FILM_KEY = firstRow.ARCHIVED_FILM_KEY;
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.PPS_KEYColumn.ColumnName)) newRow.PPS_KEY = Convert.ToDecimal(firstRow.PPS_KEY);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.LOAN_BY_PERSON_KEYColumn.ColumnName)) newRow.LOAN_BY_PERSON_KEY = Convert.ToDecimal(firstRow.LOAN_BY_PERSON_KEY);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.LOAN_TO_ORGANIZATION_KEYColumn.ColumnName)) newRow.LOAN_TO_ORGANIZATION_KEY = Convert.ToDecimal(firstRow.LOAN_TO_ORGANIZATION_KEY);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName)) newRow.LOAN_STATUS_KEY = Convert.ToDecimal(firstRow.LOAN_STATUS_KEY);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.LOAN_DATEColumn.ColumnName)) newRow.LOAN_DATE = Convert.ToDateTime(firstRow.LOAN_DATE);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.EXPECTED_RETURN_DATEColumn.ColumnName)) newRow.EXPECTED_RETURN_DATE = Convert.ToDateTime(firstRow.EXPECTED_RETURN_DATE);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.RETURN_DATEColumn.ColumnName)) newRow.RETURN_DATE = Convert.ToDateTime(firstRow.RETURN_DATE);

                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.LOAN_BY_PERSON_KEYColumn.ColumnName)) newRow.LOAN_BY_PERSON_KEY = Convert.ToDecimal(firstRow.LOAN_BY_PERSON_KEY);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.LOAN_TO_RESOURCE_ID_KEYColumn.ColumnName)) newRow.LOAN_TO_RESOURCE_ID_KEY = Convert.ToDecimal(firstRow.LOAN_TO_RESOURCE_ID_KEY);
                        if (!firstRow.IsNull(PatientFolderDetail.LOAN.RECIEVED_BY_RESOURCE_ID_KEYColumn.ColumnName)) newRow.RECIEVED_BY_RESOURCE_ID_KEY = Convert.ToDecimal(firstRow.RECIEVED_BY_RESOURCE_ID_KEY);
                        // The keys are distinct, so each call adds at most one LOAN row per
                        // selected folder.
                        aDSC.patientFolderDetail.LOAN.AddLOANRow(newRow);
                    }
                }
            }
        }

        /// <summary>
        /// When the user clicks into a row, the keys of all selected rows become the mdFolderKeys.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void ugridFolderList_Click(object sender, System.EventArgs e)
        {
            // mdFolderKey comes from the active row, while mdFolderKeys holds every selected row's
            // key in selection order with duplicates removed. Both are updated only when some row
            // is selected.
            Logging.Logger.Log(100930m);
            if (ugridFolderList.Selected.Rows.Count > 0)
            {
                mdFolderKey = (decimal)ugridFolderList.ActiveRow.Cells[PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value;
                
                //change for directly get list of row
                System.Collections.Generic.List<decimal> aList = new System.Collections.Generic.List<decimal>();
                decimal aDecimal = 0;

                foreach (UltraGridRow ugr in ugridFolderList.Selected.Rows)
                {
                    aDecimal = (decimal)ugr.Cells[PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value;
                    if (!aList.Contains(aDecimal))
                        aList.Add(aDecimal);
                }

                mdFolderKeys = aList;
            }
        }

        /// <summary>
        /// Returns the active row's key when any row is selected. Otherwise it returns the last
        /// stored key, which starts at 0.
        /// </summary>
        public decimal GetFolderKey()
        {
            Logging.Logger.Log(100925m);
            if (ugridFolderList.Selected.Rows.Count > 0)
            {
                mdFolderKey = (decimal)ugridFolderList.ActiveRow.Cells[PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value;
            }
            return mdFolderKey;
        }
    }
}
