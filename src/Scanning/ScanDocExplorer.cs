/*
 * Lists a patient's scanned documents in a grid, one row per document type and order, and opens
 * every document of the chosen row's type and order in a separate viewer. On Load the form takes
 * its context from the active MDI child. When no document type, order-only mode or dynamic preview
 * is set, it also builds a patient history worklist above the grid with a patient header and two
 * radio buttons; clicking a worklist row or switching radios rebuilds the grid through
 * LoadDataToViewScansGrid. The static instance field holds the form made by CreateScanDocExplorer,
 * and FormClosing clears it. In the compact modes, a grid that comes up with a single row makes
 * InitializeLayout park the form off-screen and open that row at once; Capture opens a
 * ScanningForm and reloads the list after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Scanning;
using Velneto.LandeTor.UI.Views;
using System.Collections.Generic;
using Velneto.LandeTor.r2Common.Login;
using System.Linq;
using Velneto.LandeTor.Logging;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System.IO;
using ScanDocumentList = Velneto.LandeTor.Datastore.WebReference.ScanDocumentList;
using DWControlHelper = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Velneto.LandeTor.UI.Scanning
{
    public class ScanDocExplorer : ContextAwareForm
    {
        #region Private Members

        /// <summary>
        /// Lookup table of scan document types that backs the Document Type drop-down;
        /// InitializeLayout fills it from the data store only while its SCAN_DOC_TYPES table is
        /// still empty, so later rebinds reuse the loaded rows.
        /// </summary>
        private Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail mdsScanTypes = new Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail();
        private decimal                        mScanOrderDocTypeKey  = 0m;
        /// <summary>
        /// Holds the viewer most recently opened by DisplaySelectedScan; each call replaces it with
        /// a new viewer, and wScanDocViewer_FormClosed detaches from whatever viewer this field
        /// holds at that time.
        /// </summary>
        private            Velneto.LandeTor.r2Common.Scanning.ScanDocViewer      wScanDocViewer =null;        
        /// <summary>
        /// Set by ShowYourself after a non-closing show; true only when the form is neither
        /// disposed nor hidden once showing has finished.
        /// </summary>
        private  bool                        initiallyVisible = false;        

        /// <summary>
        /// Compared with each grid column's DataType.Name in AfterRowFilterChanged to pick the
        /// DateTime columns whose filter conditions are turned into calendar conditions.
        /// </summary>
        private static readonly string sDATETIME_COL_DATATYPE_NAME = "DateTime";
        /// <summary>
        /// Backing field for _currentOrderKey; zero means no order, and LoadScanDocumentList
        /// replaces zero with the context's OrderID when CurrentOrderOnly is set.
        /// </summary>
        private decimal mCurrentOrderKey = 0m;

        /// <summary>
        /// Name of the Y/N column added to the worklist's SITE_WORKLIST table; CommonConstructor
        /// replaces it with the translated text, so every lookup of that column must go through
        /// this field and not a literal.
        /// </summary>
        private string SCAN_COLUMN_NAME = "SCANS";
        /// <summary>
        /// Checked against SITE_WORKLIST's columns before the placeholder new-order row gets the
        /// patient's birth date, so the write is skipped when the worklist has no such column.
        /// </summary>
        private string BIRTH_DATE_COLUMN_NAME = "BIRTH_DATE"; // For internal use in code.
        /// <summary>
        /// Shown in the header labels when the context holds no name, ID or birth date;
        /// CommonConstructor sets it to the translation of "Not defined Yet".
        /// </summary>
        private string NO_INFORMATION = "";

        #region Top Panel

        /// <summary>
        /// Label "Full name" of patient parent <see cref="System.Windows.Forms.Panel"/> top panel.
        /// </summary>
        private System.Windows.Forms.Label lblFullName = new System.Windows.Forms.Label();

        /// <summary>
        /// Patient Full name that is obtained from the current context.
        /// </summary>
        private System.Windows.Forms.Label lblPatientFullName = new System.Windows.Forms.Label();

        /// <summary>
        /// Label "Full ID" of patient parent <see cref="System.Windows.Forms.Panel"/> top panel.
        /// </summary>
        private System.Windows.Forms.Label lblPatientID = new System.Windows.Forms.Label();

        /// <summary>
        /// Patient ID that is obtained from the current context.
        /// </summary>
        private System.Windows.Forms.Label lblPatientPatientID = new System.Windows.Forms.Label();

        /// <summary>
        /// Label "Date of birth" of patient parent <see cref="System.Windows.Forms.Panel"/> top panel.
        /// </summary>
        private System.Windows.Forms.Label lblDateOfBirth = new System.Windows.Forms.Label();

        /// <summary>
        /// Patient Birthday that is obtained from the current context.
        /// </summary>
        private System.Windows.Forms.Label lblPatientDateOfBirth = new System.Windows.Forms.Label();

        #endregion

        #region Menu Panel

        /// <summary>
        /// Checked: the scan grid shows only scans with no order key and the worklist grid is
        /// disabled. radOrders checked: the worklist is enabled and the grid follows its selected
        /// row.
        /// </summary>
        private System.Windows.Forms.RadioButton radPatient = new System.Windows.Forms.RadioButton();
        private System.Windows.Forms.RadioButton radOrders = new System.Windows.Forms.RadioButton();

        /// <summary>
        /// Carries the patient header labels and both radio buttons; Load adds it to the worklist's
        /// lower panel just under its view toolstrip, and only in the full mode.
        /// </summary>
        private FlowLayoutPanel PanelInsertedIntoPatientHistory = new FlowLayoutPanel();
        /// <summary>
        /// Reset by LoadScanDocumentList and set by InitializeLayout after it opens a lone row
        /// directly, so the layout pass that follows a rebind does not open the same row again.
        /// </summary>
        private bool SingleScanDisplayed = false;
        /// <summary>
        /// True when the context of this form is the CurrentContext of an open BaseWorkListForm;
        /// btnScan_Click then saves new scans immediately because nothing else will save them
        /// later.
        /// </summary>
        private bool mContextFromWorklist = false;

        #endregion

        /// <summary>
        /// This Factory Contains the instance of this form in case it only has 
        /// one scan in the list
        /// </summary>
        private static ScanDocExplorer instance = null;

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Read-only view of initiallyVisible, which only ShowYourself sets.
        /// </summary>
        public bool InitiallyVisible { get { return this.initiallyVisible; } }
        /// <summary>
        /// Wraps mCurrentOrderKey; the placeholder new-order row counts scans whose ORDER_KEY
        /// equals this value and writes it into the accession number column.
        /// </summary>
        public decimal _currentOrderKey { get { return mCurrentOrderKey; } set { mCurrentOrderKey = value; } }

        /// <summary>
        /// When this is a Button, DisplaySelectedScan hands it to the viewer as
        /// ParentViewScansButton; in dynamic preview it is also passed to the Popup that hosts the
        /// viewer.
        /// </summary>
        private System.Windows.Forms.Control mParentControl;
        public System.Windows.Forms.Control ParentControl { get { return mParentControl; } set { mParentControl = value; } }

        /// <summary>
        /// Popup that hosts the viewer in dynamic preview mode; DisplaySelectedScan replaces it
        /// with a new one each time it opens a scan in that mode.
        /// </summary>
        private Velneto.LandeTor.r2Common.Scanning.Popup mPop;


        /// <summary>
        /// A factory identifier for the <see cref="ScanDocExplorer"/> with no parameters.
        /// </summary>
        public static readonly string FactoryIdentifier = "ScanDocExplorer";

        /// <summary>
        /// ScanDocumentGetAllDetail 
        /// </summary>
        private ScanDocumentList _ScanDocumentList = null;

        /// <summary>
        /// Passed to every viewer this form opens and, when true, hides the Capture button during
        /// Load.
        /// </summary>
        private bool _viewOnly = false;
        public bool ViewOnly { get { return _viewOnly; } set { _viewOnly = value; } }

        /// <summary>
        /// Set only by the person/order constructor; no method in this form reads it back.
        /// </summary>
        private decimal mPersonKey = 0m;
        public decimal MyPersonKey { get { return mPersonKey; } set { mPersonKey = value; } }

        /// <summary>
        /// Nonzero limits the grid to this one document type and also skips the worklist, because
        /// Load builds the worklist only while this is zero.
        /// </summary>
        private decimal mScanDocTypeKey = 0m;
        public decimal MyScanDocTypeKey { get { return mScanDocTypeKey; } set { mScanDocTypeKey = value; } }

        /// <summary>
        /// Order whose scans the grid shows; a positive value wins over _currentOrderKey in
        /// LoadScanDocumentList, row clicks overwrite it, and Capture passes it to the
        /// ScanningForm.
        /// </summary>
        private decimal _selectedOrderKey = 0m;
        public decimal SelectedOrderKey { get { return _selectedOrderKey; } set { _selectedOrderKey = value; } }

        /// <summary>
        /// Unlike SingleScanDisplayed this is never reset, so the direct opening of a lone row
        /// happens at most once in the life of a form; ShowYourself also hides the form when it is
        /// set.
        /// </summary>
        private bool ScanAlreadyDisplayed = false;

        /// <summary>
        /// With CurrentOrderOnly, adds the patient-level scans (no order key) after the order's own
        /// rows; without a document type and CurrentOrderOnly it has no effect on grid contents.
        /// </summary>
        private bool _showPatientScans = false;
        public bool ShowPatientScans { get { return _showPatientScans; } set { _showPatientScans = value; } }

        /// <summary>
        /// Limits the form to one order: Load collapses the worklist panel and sets
        /// SelectedOrderKey from _currentOrderKey or the context's OrderID.
        /// </summary>
        private bool _currentOrderOnly = false;
        public bool CurrentOrderOnly { get { return _currentOrderOnly; } set { _currentOrderOnly = value; } }

        /// <summary>
        /// Preview mode: Load parks the form off-screen and DisplaySelectedScan shows a borderless
        /// quarter-screen viewer inside a Popup at MouseClickLocation.
        /// </summary>
        private bool _showDynamicPreview = false;
        public bool ShowDynamicPreview { get { return _showDynamicPreview; } set { _showDynamicPreview = value; } }

        /// <summary>
        /// Client-coordinate point of this form; DisplaySelectedScan converts it with PointToScreen
        /// to place the preview viewer.
        /// </summary>
        private Point _mouseClickLocation = new Point();
        public Point MouseClickLocation { get { return _mouseClickLocation; } set { _mouseClickLocation = value; } }

        #endregion

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        #region Constructors

        /// <summary>
        /// Leaves every switch at false, so the form runs in its full mode with the worklist unless
        /// properties are set before Load.
        /// </summary>
        public ScanDocExplorer() : base(true) { CommonConstructor(); }

        /// <summary>
        /// Shared by every constructor: builds the designer controls, wires the filter and action
        /// handlers of the scan grid, and applies translated texts.
        /// </summary>
        private void CommonConstructor()
        {
            Logger.Log(103391);
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            allowPatientIdentification = false;
            // It reads its scan list itself on Load (LoadScanDocumentList), not through a web service method.
            GetDataOnLoad = false;

            // BeforePerformAction cancels ToggleFiltering, so keyboard actions cannot switch the
            // filter row off.
            this.ugrdScanDocs.BeforePerformAction += new Infragistics.Win.UltraWinGrid.BeforeUltraGridPerformActionEventHandler(ugrdScanDocs_BeforePerformAction);
            this.ugrdScanDocs.FilterCellValueChanged += new FilterCellValueChangedEventHandler(ugrdScanDocs_FilterCellValueChanged);
            this.ugrdScanDocs.AfterRowFilterChanged += new AfterRowFilterChangedEventHandler(ugrdScanDocs_AfterRowFilterChanged);
            // The column name itself is translated, so SITE_WORKLIST gets a column named in the
            // user's language.
            SCAN_COLUMN_NAME = GUIIntercept.ApplyTranslation("SCANS");
            NO_INFORMATION = GUIIntercept.ApplyTranslation("Not defined Yet");
            this.Text = GUIIntercept.ApplyTranslation("Document Explorer");
            //changin Text for buttons(Image Viewer or Document Viewer)
            btnViewDoc.Text = GUIIntercept.ApplyTranslation("View Document");
            btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            btnScan.Text = GUIIntercept.ApplyTranslation("Capture...");
            viewDocumentToolStripMenuItem.Text = GUIIntercept.ApplyTranslation("View Document");
        }


        /// <summary>
        /// Closes the form when the context changes, unless the form has already been disposed.
        /// </summary>
        public void ScanDocExplorer_ContextChanged(Object sender, EventArgs e)
        {
            if (!this.IsDisposed)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Runs after any filter change on the scan grid. First it converts the first plain
        /// condition of each DateTime column into a calendar condition; then it builds a readable
        /// text of all filters; last, it moves selection off an active row that the filter has
        /// hidden.
        /// </summary>
        void ugrdScanDocs_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            // Build a string of all the filters.
            string allFilters = string.Empty;

            foreach (UltraGridColumn column in this.ugrdScanDocs.DisplayLayout.Bands[0].Columns)
            {
                if (sDATETIME_COL_DATATYPE_NAME == column.DataType.Name)
                {
                    // The filter of this one DateTime column; only its first condition is looked
                    // at and converted.
                    ColumnFilter sourceFilters = ugrdScanDocs.DisplayLayout.Bands[0].ColumnFilters[column];
                    if (sourceFilters.FilterConditions.Count > 0)
                    {
                        // Conditions that are already calendar conditions are left alone, which
                        // stops the conversion from repeating on every filter change.
                        if (!(sourceFilters.FilterConditions[0] is DateTimeCalendarFilterCondition))
                        {
                            // The calendar condition is built from the old condition's operator
                            // and value before the list is cleared, because clearing disposes the
                            // old condition whose values it copies.
                            var dtCalenderCondition = new DateTimeCalendarFilterCondition(column, sourceFilters.FilterConditions[0].ComparisionOperator, sourceFilters.FilterConditions[0].CompareValue);
                            DWControlHelper.ClearControlsWithDispose(sourceFilters.FilterConditions);
                            sourceFilters.FilterConditions.Add(dtCalenderCondition);
                        }
                    }
                }
            }

            // Builds one text block per column. Example with translation leaving words unchanged:
            // a Description filter with Contains "knee" OR Contains "hip" becomes "Description
            // contains\n\t knee or\t hip".
            for (int sdIdx = 0; sdIdx < this.ugrdScanDocs.DisplayLayout.Bands[0].ColumnFilters.Count; sdIdx++)
            {
                string filter = string.Empty;

                foreach (FilterCondition fc in this.ugrdScanDocs.DisplayLayout.Bands[0].ColumnFilters[sdIdx].FilterConditions)
                {
                    // The first condition of a column gets the column caption and its operator;
                    // each later one is prefixed only with the column's translated, lower-cased
                    // logical operator.
                    if (filter.Length > 0)
                        filter += string.Format(" {0}\t", GUIIntercept.ApplyTranslation(this.ugrdScanDocs.DisplayLayout.Bands[0].ColumnFilters[sdIdx].LogicalOperator.ToString()).ToLower());
                    else
                        filter += string.Format("{0} {1}\n\t", fc.Column.Header.Caption, GUIIntercept.ApplyTranslation(fc.ComparisionOperator.ToString()).ToLower());

                    // A condition with no compare value is shown as the translated word "Blank"
                    // instead of calling ToString on null.
                    if (fc.CompareValue == null)
                    {
                        filter += " " + GUIIntercept.ApplyTranslation("Blank");
                    }
                    else
                    {
                        filter += " " + fc.CompareValue.ToString();
                    }
                }
                // A newline separates column blocks only when text exists on both sides, so
                // columns with no conditions add no empty lines.
                if (allFilters.Length > 0 && filter.Length > 0)
                {
                    allFilters += "\n";
                }
                allFilters += filter;
            }

            // A VisibleIndex below zero means the active row is filtered out; the selection is
            // cleared and the first unfiltered row, searched from index 1, is selected and
            // activated.
            if (this.ugrdScanDocs.ActiveRow != null && this.ugrdScanDocs.ActiveRow.VisibleIndex < 0)
            {
                this.ugrdScanDocs.Selected.Rows.Clear();
                for (int iterIndex = 1; iterIndex < this.ugrdScanDocs.Rows.Count; iterIndex++)
                {
                    if (!ugrdScanDocs.Rows[iterIndex].IsFilteredOut)
                    {
                        this.ugrdScanDocs.Rows[iterIndex].Selected = true;
                        this.ugrdScanDocs.Rows[iterIndex].Activate();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the filter row permanently on by cancelling only the ToggleFiltering action; every
        /// other grid action goes through.
        /// </summary>
        void ugrdScanDocs_BeforePerformAction(object sender, Infragistics.Win.UltraWinGrid.BeforeUltraGridPerformActionEventArgs e)
        {
            if (e.UltraGridAction == UltraGridAction.ToggleFiltering)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs when the patient history worklist finishes loading, and also directly from
        /// LoadScanDocumentList with null arguments, which it never reads. It adds the SCANS
        /// column, adds a placeholder row for a new order being built, marks every order that has
        /// scans with "Y", and selects the placeholder row.
        /// </summary>
        private void patientHistory1_PatientHistoryWorklistRetrieveFinishedEvent(object sender, EventArgs e)
        {
            // The context supplies the patient key, patient ID, birth date and the scan list used
            // to mark rows.
            RISContext ct = this.CurrentContext;

            Infragistics.Win.UltraWinGrid.UltraGrid grid = patientHistory1.baseWorkListControl.ultraGrid1;
            Velneto.LandeTor.Datastore.WebReference.PatientHistory ds = grid.DataSource as Velneto.LandeTor.Datastore.WebReference.PatientHistory;
            #region Add Scan Column
            // The column is added once per table, so repeated calls reuse it and keep the values
            // already written.
            if (!ds.SITE_WORKLIST.Columns.Contains(SCAN_COLUMN_NAME))
            {
                ds.SITE_WORKLIST.Columns.Add(new DataColumn(SCAN_COLUMN_NAME, typeof(String)));
            }
            #endregion Add Scan Column

            #region Add New Worklist Data

            //
            // This is only for New Orders that do not yet exist in the DB but have been prepared with context objects.
            //
            if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
            {
                ContextAwareForm vForm = (ContextAwareForm)Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild;

                // When the scans were scanned for a New Order, they are not assigned to an existing order in the database.
                //
                //    Therefore, they are special cases.  We create a Worklist entry for them and display it in the grid.
                //
                //    If there were more than one new orders scanned this way during this session, their would be multiple
                //    WorklistEntries for them in the grid.
                //
                if (vForm is ContextAwareNewOrder || vForm is ContextAwareNewOrderSchedule)
                {
                    // ORDER_KEY -1 marks this row as the not-yet-saved order; the loop below
                    // recognises it by that value and every call in this state adds one more such
                    // row.
                    Velneto.LandeTor.Datastore.WebReference.PatientHistory.SITE_WORKLISTRow sw = ds.SITE_WORKLIST.NewSITE_WORKLISTRow();

                    sw.ORDER_KEY = -1;
                    sw.PATIENT_PERSON_KEY = ct.PatientPK;
                    sw.STATUS_KEY = 0m;
                    sw["STATUS"] = GUIIntercept.ApplyTranslation("New Order In Progress");
                    sw["ORG_STRUCTURE_KEY"] = 0;
                    int ScanCount = 0;
                    // Counts non-deleted scans of _ScanDocumentList whose ORDER_KEY equals
                    // _currentOrderKey; any count above zero marks the placeholder "Y", otherwise
                    // "N".
                    foreach (ScanDocumentList.SCAN_DOCUMENTRow item in _ScanDocumentList.SCAN_DOCUMENT)
                    {
                        if (item.RowState != DataRowState.Deleted && !item.IsORDER_KEYNull())
                        {
                            if (item.ORDER_KEY == this._currentOrderKey)
                            {
                                ScanCount++;
                            }
                        }
                    }
                    // Any exception while writing the Y/N value is swallowed, and the row is still
                    // added without it.
                    try
                    {
                        if (ScanCount > 0)
                            sw[SCAN_COLUMN_NAME] = "Y";
                        else
                            sw[SCAN_COLUMN_NAME] = "N";
                    }
                    catch (Exception)
                    {
                    }
                    // The accession number column of the placeholder receives the current order
                    // key, as no accession number exists yet.
                    sw[Velneto.LandeTor.Datastore.DSDetails.OrderDetail.ORDERS.ACCESSION_NUMBERColumn.ColumnName] = this._currentOrderKey;

                    // Birth date is written only when the worklist table has that column and the
                    // first PERSON row has a non-null birth date; otherwise the cell is left
                    // empty.
                    if (ds.SITE_WORKLIST.Columns.Contains(BIRTH_DATE_COLUMN_NAME) && ct.DSC.patientDetail.PERSON.Count > 0 && !ct.DSC.patientDetail.PERSON[0].IsBIRTH_DATENull())
                    {
                        sw[BIRTH_DATE_COLUMN_NAME] = ct.DSC.patientDetail.PERSON[0].BIRTH_DATE;
                    }

                    sw[Velneto.LandeTor.Datastore.DSDetails.PatientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.ColumnName] = ct.PatientID;

                    ds.SITE_WORKLIST.Rows.Add(sw);

                }

            }
            else if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
            {
                // 
                // This is done in BaseWorkListForm.cs:searchForWorkListEntries()
                //
            }


            #endregion Add New Worklist Data

            // Stores the column's ReadOnly flag so it can be lifted for each write below and then
            // put back as it was.
            bool scanColumnIsReadOnly = ds.SITE_WORKLIST.Columns[SCAN_COLUMN_NAME].ReadOnly;

            // Walks every worklist row, including child bands, through Rows.All.
            foreach (UltraGridRow rw in grid.Rows.All)
            {
                // For the placeholder row the selection is reset to that row and its scans are
                // shown at once by calling the row-click handler with order key -1.
                if (rw.Cells["ORDER_KEY"].Value.ToString() == "-1")
                {
                    grid.ActiveRow = null;
                    grid.Selected.Rows.Clear();
                    rw.Selected = true;
                    OrderKeyEventArgs ie = new OrderKeyEventArgs(-1);
                    patientHistory1_PatientHistoryWorklistRowClickedEvent(ie);
                }

                // Reads the context's scan list; LoadScanDocumentList points _ScanDocumentList at
                // this same list, so both name the same rows after it runs.
                foreach (Velneto.LandeTor.Datastore.WebReference.ScanDocumentList.SCAN_DOCUMENTRow item in ct.DSC.scanDocumentList.SCAN_DOCUMENT)
                {
                    // The row's ORDER_KEY cell is parsed with Decimal.Parse, so an empty or
                    // non-numeric cell throws; every matching scan writes the same "Y", so
                    // duplicates are harmless.
                    if (item.RowState != DataRowState.Deleted && !item.IsORDER_KEYNull() && item.ORDER_KEY == Decimal.Parse(rw.Cells[Velneto.LandeTor.Datastore.DSDetails.ScanDocumentList.SCAN_DOCUMENT.ORDER_KEYColumn.ColumnName].Value.ToString()))
                    {
                        if (scanColumnIsReadOnly)
                        {
                            // The column is made writable only for the moment of the write and its
                            // previous flag is restored right after.
                            ds.SITE_WORKLIST.Columns[SCAN_COLUMN_NAME].ReadOnly = false;
                        }
                        rw.Cells[SCAN_COLUMN_NAME].SetValue("Y", false);
                        ds.SITE_WORKLIST.Columns[SCAN_COLUMN_NAME].ReadOnly = scanColumnIsReadOnly;
                    }
                }
            }

            // Once the worklist has any row, including a placeholder just added, its no-results
            // indicator is hidden.
            if (patientHistory1.baseWorkListControl.ultraGrid1.Rows.Count > 0)
            {
                patientHistory1.baseWorkListControl.pnl_NoResultsIndicator.Visible = false;
            }

            Velneto.LandeTor.Logging.Logger.Log(103392);
        }

        /// <summary>
        /// Closes the form held by the static field before making a new one, so the field always
        /// names the latest form made here; forms made with the public constructor are not tracked.
        /// </summary>
        public static ScanDocExplorer CreateScanDocExplorer(bool aViewOnly, bool aShowDynamicPreview)
        {
            if (instance != null)
            {
                instance.Close();
            }
            instance = new ScanDocExplorer(aViewOnly, aShowDynamicPreview);
            return instance;
        }

        /// <summary>
        /// Returns the tracked form, or null once FormClosing of any explorer has cleared the
        /// field.
        /// </summary>
        public static ScanDocExplorer GetCurrentScanDocExplorerInstance()
        {
            return instance;
        }
        static ScanDocExplorer()
        {
            //
            // Circular due to the URControl in the ScanDocExplorer static constructor.  In a WebServices environment, ControlIntercept.InitializeLanguage() is fired in the IIS session not
            // the Winform Static constructor.  The method below does the same thing.
            //
            ScanningContextHandler.getInstance();
        }


        #endregion

        /// <summary>
        /// Our typical constructor with a view-only switch
        /// </summary>
        /// <param name="aViewOnly"></param>
        private ScanDocExplorer(bool aViewOnly, bool aShowDynamicPreview)
            : base(true)
        {
            // Both switches are set before CommonConstructor, which does not read them, so their
            // values stay as given.
            ViewOnly = aViewOnly;
            ShowDynamicPreview = aShowDynamicPreview;
            CommonConstructor();
        }


        /// <summary>
        /// Our typical constructor with a view-only switch
        /// </summary>
        /// <param name="aViewOnly"></param>
        private ScanDocExplorer(bool aViewOnly)
            : base(true)
        {
            ViewOnly = aViewOnly;
            CommonConstructor();
        }

        /// <summary>
        /// Closes the explorer when a viewer closes, but only while the explorer is parked
        /// off-screen with both coordinates negative, as the single-scan and dynamic preview paths
        /// leave it; a visible explorer stays open.
        /// </summary>
        private void ScanDocViewer_ScanDocViewerClosing(object sender, EventArgs e)
        {
            if (this.Location.X < 0 && this.Location.Y < 0 && !this.IsDisposed)
            {
                this.Close();
            }
        }


        /// <summary>
        /// Runs the common setup and then, outside design time, reads the person's scan list
        /// straight from the service; LoadScanDocumentList later replaces this list with the
        /// context's.
        /// </summary>
        private ScanDocExplorer(decimal aPersonKey, decimal aOrderKey)
            : base(true)
        {
            CommonConstructor();
            if (Velneto.LandeTor.r2Common.Utils.DesignTime.Check)
                return;
            MyPersonKey = aPersonKey;
            _ScanDocumentList = ((ServiceWse)RISDataStore.getInstance()).getScanDocumentListByPersonKey(aPersonKey);
        }

        /// <summary>
        /// Makes sure the context carries patient details and a scan list, then binds the grid to
        /// the rows chosen by order key, optional patient scans and optional document type.
        /// </summary>
        private void LoadScanDocumentList()
        {
            SingleScanDisplayed = false;

            RISContext ct = this.CurrentContext;
            // Order-only mode without an order key falls back to the context's OrderID.
            if (_currentOrderKey == 0 && CurrentOrderOnly)
            {
                _currentOrderKey = ct.OrderID;
            }

            // If the data stored in the context is not there go ahead and get it again to be safe.
            if (ct.DSC == null)
            {
                ct.DSC = RISDataStore.getInstance().getPatientDetails(ct.PatientPK);
            }
            // A worklist row's container carries no scan list: it is read by the patient's key.
            if (ct.DSC.scanDocumentList == null)
            {
                ct.DSC.scanDocumentList = RISDataStore.getInstance().getScanDocumentListByPersonKey(ct.PatientPK);
            }

            _ScanDocumentList = ct.DSC.scanDocumentList;
            // Clearing the binding before setting the new list makes the grid bind afresh and run
            // InitializeLayout again.
            ugrdScanDocs.DataSource = null;

            List<ScanDocumentList.SCAN_DOCUMENTRow> rts = null;

            // SelectedOrderKey above zero wins; otherwise _currentOrderKey is used, and zero there
            // shows only scans with no order key.
            if (SelectedOrderKey > 0)
            {
                rts = LoadDataToViewScansGrid(SelectedOrderKey);
            }
            else
            {
                rts = LoadDataToViewScansGrid(_currentOrderKey);
            }
            // In order-only mode with patient scans, the patient-level rows follow the order's
            // rows in the same list.
            if (ShowPatientScans && CurrentOrderOnly)
            {
                List<ScanDocumentList.SCAN_DOCUMENTRow> patientRows = LoadDataToViewScansGrid(0);
                foreach (ScanDocumentList.SCAN_DOCUMENTRow drp in patientRows)
                {
                    rts.Add(drp);
                }
            }
            // With a document type set outside order-only mode, every other non-deleted row of
            // that type is appended: rows of any order, plus rows with no order only when
            // ShowPatientScans is set. Example: type 7 with scans on orders 10 and 11 and order 10
            // current shows the first type-7 row of order 10 and then every remaining type-7 row
            // of both orders.
            if (!CurrentOrderOnly && MyScanDocTypeKey != 0m)
            {
                foreach (var sdRow in this._ScanDocumentList.SCAN_DOCUMENT)
                {
                    if (sdRow.RowState != DataRowState.Deleted
                        && sdRow.SCAN_DOC_TYPE_KEY == MyScanDocTypeKey
                        && !rts.Contains(sdRow)
                        )
                    {
                        if (ShowPatientScans && sdRow.IsORDER_KEYNull()) // Show patient scans
                        {
                            rts.Add(sdRow);
                        }
                        else if (!sdRow.IsORDER_KEYNull())  // Show Scans from current order.
                        {
                            rts.Add(sdRow);
                        }
                    }
                }
            }
            ugrdScanDocs.DataSource = rts;
            // With no order picked and a worklist present, the worklist is refreshed when it is
            // visible and enabled and the context's first order has a negative key or the context
            // has no OrderID, which covers the new-order case.
            if (SelectedOrderKey == 0 && patientHistory1 != null)
            {
                if (patientHistory1.baseWorkListControl.Visible &&
                    patientHistory1.baseWorkListControl.ultraGrid1.Enabled &&
                    ((ct.DSC != null &&
                      ct.DSC.orderDetail != null &&
                      ct.DSC.orderDetail.ORDERS.Count > 0 &&
                      ct.DSC.orderDetail.ORDERS[0].ORDER_KEY < 0) ||
                     ct.OrderID == 0)
                    )
                {
                    // See if we have any scans for the ones in the worklist
                    if (patientHistory1 != null && patientHistory1.baseWorkListControl != null && patientHistory1.baseWorkListControl.ultraGrid1 != null)
                    {
                        UltraGrid grid = patientHistory1.baseWorkListControl.ultraGrid1;
                        Velneto.LandeTor.Datastore.WebReference.PatientHistory ds = grid.DataSource as Velneto.LandeTor.Datastore.WebReference.PatientHistory;

                        if (ds != null)
                        {
                            #region Update the Data

                            // Runs the retrieve-finished handler directly to add the placeholder
                            // row and the "Y" marks without waiting for a new worklist load.
                            patientHistory1_PatientHistoryWorklistRetrieveFinishedEvent(null, null);

                            #endregion

                        }
                    }
                }

            }
        }

        /// <summary>
        /// Takes the context from the active MDI child, builds the worklist and patient header in
        /// the full mode or collapses that area otherwise, sets the Capture button and finally
        /// loads the scan list.
        /// </summary>
        public void ScanDocExplorer_Load(object sender, EventArgs e)
        {
            // This form gets called a few ways (called from its parent - like the worklist) or from the shells title bar. From the shells title
            // bar, we need to reassign the current context so we have the values we stored in it assigned to the new order.
            System.Windows.Forms.Control ActiveChild = RISShellView.getInstance().ActiveMdiChild;
            // A worklist form is tested first, then any context-aware form; with any other active
            // child the form keeps its own context.
            if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
            {
                this.CurrentContext = ((BaseWorkListForm)RISShellView.getInstance().ActiveMdiChild).CurrentContext;
            }
            else if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
            {
                this.CurrentContext = ((ContextAwareForm)RISShellView.getInstance().ActiveMdiChild).CurrentContext;
            }

            RISContext ct = this.CurrentContext;
            // Decides whether Capture must save scans itself: true when any open BaseWorkListForm
            // holds a context equal to this form's.
            mContextFromWorklist = RISShellView.getInstance().MdiChildren.OfType<BaseWorkListForm>().Any(w => w.CurrentContext == ct);

            // The full mode needs no document type, no order-only limit and no dynamic preview;
            // only this branch creates patientHistory1, so it stays null in every other mode.
            if (MyScanDocTypeKey == 0 && !CurrentOrderOnly && !ShowDynamicPreview)
            {
                #region PatientHealthRecord
                patientHistory1 = new Main_Components.PatientHistory.PatientHistory();
                patientHistory1.blnShowSplitterButtons = false; // Remove the Up/Down arrow image buttons on the splitter bar.
                patientHistory1.AllowHistoryViewer = false;
                patientHistory1.Caption = "";
                patientHistory1.Dock = System.Windows.Forms.DockStyle.Fill;
                patientHistory1.Location = new System.Drawing.Point(0, 0);
                patientHistory1.Name = "patientHistory1";
                patientHistory1.ParentRISForm = null;
                patientHistory1.TabIndex = 0;

                this.splitContainer2.Panel1.Controls.Add(patientHistory1);
                //
                // Suppress Displaying non-Scan related worklist (vs. Imaging studies) rows in the worklist (via customer's request).
                //
                patientHistory1.HideExtraBands = true;

                // To store the right part of worklist between grid view section and the bottom of screen
                patientHistory1.baseWorkListControl.ultraGrid1.Size = new Size(patientHistory1.Size.Width, patientHistory1.Size.Height - 85);
                // Select only whole row in work list when user selected a row.
                patientHistory1.baseWorkListControl.ultraGrid1.DisplayLayout.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;
                patientHistory1.baseWorkListControl.ultraGrid1.Location = new Point(0, 85);

                //Panel
                PanelInsertedIntoPatientHistory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
                // The header panel is as wide as the worklist toolstrip, 60 pixels high, and sits
                // directly under that toolstrip.
                PanelInsertedIntoPatientHistory.Size = new Size(patientHistory1.baseWorkListControl.tsMyViewToolStrip.Size.Width, 60);
                PanelInsertedIntoPatientHistory.Location = new Point(patientHistory1.baseWorkListControl.tsMyViewToolStrip.Location.X, patientHistory1.baseWorkListControl.tsMyViewToolStrip.Location.Y + patientHistory1.baseWorkListControl.tsMyViewToolStrip.Height);
                PanelInsertedIntoPatientHistory.BackColor = System.Drawing.Color.White;
                PanelInsertedIntoPatientHistory.BorderStyle = BorderStyle.None;
                patientHistory1.baseWorkListControl.splitContainer1.Panel2.Controls.Add(PanelInsertedIntoPatientHistory);

                //Labels
                Font boldNameFont = new Font(lblFullName.Font, FontStyle.Bold);
                lblFullName.Name = "lblFullName";
                lblFullName.Font = boldNameFont;
                lblFullName.Text = GUIIntercept.ApplyTranslation("Name") + ": ";
                lblFullName.AutoSize = true;

                lblPatientFullName.Name = "lblPatientFullName";
                // Name is shown as "LAST, FIRST" from the first PERSON row, trimmed: last "Roe"
                // and first "Ann" give "Roe, Ann"; only one part gives that part, none gives
                // NO_INFORMATION. Without person rows the context's PatientFullName is used.
                if (ct.DSC != null && ct.DSC.patientDetail != null && ct.DSC.patientDetail.PERSON != null && ct.DSC.patientDetail.PERSON.Count > 0)
                {
                    string localFN = String.Empty;
                    string localLN = String.Empty;

                    if (!ct.DSC.patientDetail.PERSON[0].IsFIRST_NAMENull())
                    {
                        localFN = ct.DSC.patientDetail.PERSON[0].FIRST_NAME.Trim();
                    }
                    if (!ct.DSC.patientDetail.PERSON[0].IsLAST_NAMENull())
                    {
                        localLN = ct.DSC.patientDetail.PERSON[0].LAST_NAME.Trim();
                    }
                    if (localLN != String.Empty)
                    {
                        lblPatientFullName.Text = localLN;
                        if (localFN != String.Empty)
                        {
                            lblPatientFullName.Text += ", " + localFN;
                        }
                    }
                    else if (localFN != String.Empty)
                    {
                        lblPatientFullName.Text = localFN;
                    }
                    else
                    {
                        lblPatientFullName.Text = NO_INFORMATION;
                    }
                }
                else if (!String.IsNullOrEmpty(ct.PatientFullName))
                {
                    lblPatientFullName.Text = ct.PatientFullName;
                }
                else
                {
                    lblPatientFullName.Text = NO_INFORMATION;
                }
                lblPatientFullName.AutoSize = true;

                lblPatientID.Name = "lblPatientID";
                lblPatientID.Font = boldNameFont;
                lblPatientID.Text = GUIIntercept.ApplyTranslation("Patient ID") + ": ";
                lblPatientID.AutoSize = true;

                lblPatientPatientID.Name = "lblPatientPatientID";
                // Patient ID comes from the primary or first entry of PATIENT_ID_LIST, then from
                // the context's PatientID, then NO_INFORMATION.
                if (ct.DSC != null && ct.DSC.patientDetail != null && ct.DSC.patientDetail.PATIENT_ID_LIST != null && ct.DSC.patientDetail.PATIENT_ID_LIST.Count > 0)
                {
                    lblPatientPatientID.Text = ct.DSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                }
                else if (!String.IsNullOrEmpty(ct.PatientID))
                {
                    lblPatientPatientID.Text = ct.PatientID;
                }
                else
                {
                    lblPatientPatientID.Text = NO_INFORMATION;
                }
                lblPatientPatientID.AutoSize = true;


                lblDateOfBirth.Name = "lblDateOfBirth";
                lblDateOfBirth.Font = boldNameFont;
                lblDateOfBirth.Text = GUIIntercept.ApplyTranslation("Birth Date") + ": ";
                lblDateOfBirth.AutoSize = true;

                lblPatientDateOfBirth.Name = "lblPatientDateOfBirth";
                // Retrieve Patient DOB information from parent form if it is possible (without data retrieving).
                // A worklist row that shows no birth date: the patient data the scan list is loaded with anyway.
                if (ct.DSC == null && ct.DisplayedBirthDate == null)
                {
                    ct.DSC = RISDataStore.getInstance().getPatientDetails(ct.PatientPK);
                }
                // With patient details loaded, the birth date is shown in short date format for
                // the current culture, or NO_INFORMATION when missing or when PERSON has no rows.
                if (ct.DSC != null)
                {
                    lblPatientDateOfBirth.Text = ct.DSC.patientDetail.PERSON.Count > 0 &&
                                                        !ct.DSC.patientDetail.PERSON[0].IsBIRTH_DATENull() ?
                                                            ct.DSC.patientDetail.PERSON[0].BIRTH_DATE.ToShortDateString() :
                                                            NO_INFORMATION;
                }
                else
                {
                    // If DSC object is null then populate Birth Date from RISContext object.
                    lblPatientDateOfBirth.Text = (ct.DisplayedBirthDate != null) ? ct.DisplayedBirthDate : String.Empty;
                }

                lblPatientDateOfBirth.AutoSize = true;

                //Radio button for worklist filter
                radPatient.Name = "radPatient";
                radPatient.AutoSize = true;
                radPatient.TabIndex = 1;
                radPatient.Text = GUIIntercept.ApplyTranslation("Scans related to patient");
                radPatient.CheckedChanged += radPatient_CheckedChanged;

                // Checked is set before the CheckedChanged handler is attached, so this initial
                // choice does not trigger a grid rebuild.
                radOrders.Checked = true;
                radOrders.Name = "radOrders";
                radOrders.AutoSize = true;
                radOrders.TabIndex = 2;
                radOrders.Text = GUIIntercept.ApplyTranslation("Scans related to selected order");
                radOrders.CheckedChanged += radOrders_CheckedChanged;


                // Adding to Panel
                PanelInsertedIntoPatientHistory.Controls.Add(lblFullName);
                PanelInsertedIntoPatientHistory.Controls.Add(lblPatientFullName);

                PanelInsertedIntoPatientHistory.Controls.Add(lblPatientID);
                PanelInsertedIntoPatientHistory.Controls.Add(lblPatientPatientID);

                PanelInsertedIntoPatientHistory.Controls.Add(lblDateOfBirth);
                PanelInsertedIntoPatientHistory.Controls.Add(lblPatientDateOfBirth);
                // Flow breaks after the birth date and after each radio button put the radios on
                // their own lines under the patient details.
                PanelInsertedIntoPatientHistory.SetFlowBreak(lblPatientDateOfBirth, true);

                PanelInsertedIntoPatientHistory.Controls.Add(radPatient);
                PanelInsertedIntoPatientHistory.SetFlowBreak(radPatient, true);

                PanelInsertedIntoPatientHistory.Controls.Add(radOrders);
                PanelInsertedIntoPatientHistory.SetFlowBreak(radOrders, true);

                // Load from context
                patientHistory1.PatientHistoryWorklistRowClickedEvent += new PatientHistoryWorklistRowClicked(patientHistory1_PatientHistoryWorklistRowClickedEvent);
                patientHistory1.PatientHistoryWorklistRetriveFinishedEvent += new PatientHistoryWorklistRetriveFinished(patientHistory1_PatientHistoryWorklistRetrieveFinishedEvent);
                patientHistory1.ExternalLoadPatientHistory((ContextAwareForm)this);
                #endregion
            }
            else
            {
                // What should we do here for the panel1 view? This is the top - lets collapse it (minimize)
                if (CurrentOrderOnly)
                {
                    // Order-only mode fixes SelectedOrderKey to _currentOrderKey when set, else to
                    // the context's OrderID, and LoadScanDocumentList then shows that order.
                    if (_currentOrderKey > 0)
                    {
                        SelectedOrderKey = _currentOrderKey;
                    }
                    else
                    {
                        SelectedOrderKey = ct.OrderID;
                    }
                }

                // Without a worklist the upper panel is collapsed so the scan grid fills the form.
                this.splitContainer2.Panel1Collapsed = true;
            }

            // Preview mode moves the form far off-screen before it appears, so only the viewer
            // opened later is seen.
            if (ShowDynamicPreview)
            {
                // Hide the form.
                this.Location = new System.Drawing.Point(-1000000, -1000000);
            }

            // Capture is offered only when the form is not view-only.
            if (!ViewOnly)
            {
                this.btnScan.Visible = true;
            }
            else
            {
                this.btnScan.Visible = false;
            }

            // Clear and reset all column filters.
            this.ugrdScanDocs.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();

            // Runs last, after patientHistory1 has or has not been created, because
            // LoadScanDocumentList checks it to decide whether to refresh the worklist.
            LoadScanDocumentList();

        }

        /// <summary>
        /// Rebinds the scan grid to the clicked order: key 0 shows scans with no order, -1 shows
        /// scans of the placeholder new order, any other key that order's scans.
        /// </summary>
        private void patientHistory1_PatientHistoryWorklistRowClickedEvent(OrderKeyEventArgs e)
        {
            ugrdScanDocs.DataSource = null;
            List<ScanDocumentList.SCAN_DOCUMENTRow> rts = LoadDataToViewScansGrid(e.OrderKey);

            if (ShowPatientScans && CurrentOrderOnly)
            {
                List<ScanDocumentList.SCAN_DOCUMENTRow> patientRows = LoadDataToViewScansGrid(0);
                foreach (ScanDocumentList.SCAN_DOCUMENTRow drp in patientRows)
                {
                    rts.Add(drp);
                }
            }
            ugrdScanDocs.DataSource = rts;
            // SelectedOrderKey is updated after binding, and Capture then files new scans under
            // this order.
            SelectedOrderKey = e.OrderKey;

        }
        /// <summary>
        /// Retrieves the SCAN_DOCUMENT rows for the curernt order
        /// </summary>
        /// <returns></returns>
        private List<ScanDocumentList.SCAN_DOCUMENTRow> LoadDataToViewScansGrid(decimal orderKey)
        {
            // Returns one row per scan document type for the given order key, the first after
            // sorting with DataRowComparer, with types the user may not view left out. Example:
            // order 10 with two type-3 scans and one type-5 scan yields two rows, one of each
            // type.
            List<ScanDocumentList.SCAN_DOCUMENTRow> rvList_OnlyOneScanTypeForDocumentViewer = new List<ScanDocumentList.SCAN_DOCUMENTRow>();

            // Zero selects rows with no order key; any other value, negative ones included, must
            // match ORDER_KEY exactly.
            if (orderKey == 0)
            {
                foreach (var sdRow in this._ScanDocumentList.SCAN_DOCUMENT)
                {
                    if (sdRow.RowState != DataRowState.Deleted && sdRow.IsORDER_KEYNull())
                    {
                        AuthLevelEnum authLevel = Velneto.LandeTor.r2Common.Scanning.ScanningController.GetAuthorizationOfScanDocType(sdRow.SCAN_DOC_TYPE_KEY);
                        // Rows whose type is disabled for viewing never enter the candidate list.
                        if (authLevel == AuthLevelEnum.ViewScanDocType_Disabled) continue;

                        rvList_OnlyOneScanTypeForDocumentViewer.Add(sdRow);
                    }
                }
            }
            else
            {
                foreach (var sdRow in this._ScanDocumentList.SCAN_DOCUMENT)
                {
                    if (sdRow.RowState != DataRowState.Deleted && !sdRow.IsORDER_KEYNull() && sdRow.ORDER_KEY == orderKey)
                    {
                        AuthLevelEnum authLevel = Velneto.LandeTor.r2Common.Scanning.ScanningController.GetAuthorizationOfScanDocType(sdRow.SCAN_DOC_TYPE_KEY);
                        if (authLevel == AuthLevelEnum.ViewScanDocType_Disabled) continue;

                        rvList_OnlyOneScanTypeForDocumentViewer.Add(sdRow);
                    }
                }
            }

            List<Decimal> scanTypes = new List<Decimal>();
            // Without a fixed document type, every type found among the candidates is listed once,
            // in the order first met; with one set, only that type is listed if the user may view
            // it.
            if (MyScanDocTypeKey == 0)
            {
                foreach (var sdRow in rvList_OnlyOneScanTypeForDocumentViewer)
                {
                    if (sdRow.RowState != DataRowState.Deleted)
                    {
                        AuthLevelEnum authLevel = Velneto.LandeTor.r2Common.Scanning.ScanningController.GetAuthorizationOfScanDocType(sdRow.SCAN_DOC_TYPE_KEY);
                        if (authLevel == AuthLevelEnum.ViewScanDocType_Disabled) continue;
                    }

                    if (!scanTypes.Contains(sdRow.SCAN_DOC_TYPE_KEY))
                    {
                        scanTypes.Add(sdRow.SCAN_DOC_TYPE_KEY);
                    }
                }
            }
            else
            {
                // A fixed document type is listed even when no candidate row has it, and then
                // simply yields no row.
                AuthLevelEnum authLevel = Velneto.LandeTor.r2Common.Scanning.ScanningController.GetAuthorizationOfScanDocType(MyScanDocTypeKey);
                if (authLevel != AuthLevelEnum.ViewScanDocType_Disabled)
                {
                    scanTypes.Add(MyScanDocTypeKey);
                }
            }

            List<ScanDocumentList.SCAN_DOCUMENTRow> rts = new List<ScanDocumentList.SCAN_DOCUMENTRow>();

            foreach (decimal dec in scanTypes)
            {
                List<ScanDocumentList.SCAN_DOCUMENTRow> tempRows = new List<ScanDocumentList.SCAN_DOCUMENTRow>();

                foreach (ScanDocumentList.SCAN_DOCUMENTRow sdr in rvList_OnlyOneScanTypeForDocumentViewer)
                {
                    if (sdr.RowState != DataRowState.Deleted)
                    {
                        AuthLevelEnum authLevel = Velneto.LandeTor.r2Common.Scanning.ScanningController.GetAuthorizationOfScanDocType(sdr.SCAN_DOC_TYPE_KEY);
                        if (authLevel == AuthLevelEnum.ViewScanDocType_Disabled) continue;
                    }

                    if (sdr.SCAN_DOC_TYPE_KEY == dec)
                    {
                        // For order key 0 a null or negative ORDER_KEY is accepted; the candidates
                        // here already come from rows with null keys.
                        if (orderKey == 0)
                        {
                            if (sdr.IsORDER_KEYNull() || sdr.ORDER_KEY < 0)
                            {
                                tempRows.Add(sdr);
                            }
                        }
                        else
                        {
                            if (!sdr.IsORDER_KEYNull() && sdr.ORDER_KEY == orderKey)
                            {
                                tempRows.Add(sdr);
                            }
                        }
                    }
                }

                // Sorting uses DataRowComparer so the row taken for each type is the first in its
                // ordering, not the first in the table.
                tempRows.Sort(new DataRowComparer());

                // A type with no matching rows adds nothing, so the result may be shorter than the
                // type list.
                if (tempRows.Count > 0)
                {
                    rts.Add(tempRows[0]);
                }
            }


            return rts;
        }

        /// <summary>
        /// Opens every document sharing the clicked row's type and order in a new viewer, fetching
        /// saved documents from the server, and shows that viewer as a popup or as a shell-owned
        /// window.
        /// </summary>
        private void DisplaySelectedScan(UltraGridRow row)
        {
            // Group-by and filter rows do nothing.
            if (row.IsGroupByRow || row.IsFilterRow)
            {
            }

            else
            {
                decimal orderKey = 0;
                bool keyHasValue = false;
                // An empty or DBNull order key cell gives empty text, TryParse fails and the row
                // is handled as a patient-level scan with no order.
                if (row.Cells[_ScanDocumentList.SCAN_DOCUMENT.ORDER_KEYColumn.ColumnName].Value != null)
                {
                    keyHasValue = decimal.TryParse(row.Cells[_ScanDocumentList.SCAN_DOCUMENT.ORDER_KEYColumn.ColumnName].Value.ToString(), out orderKey);
                }
                decimal dt = Decimal.Parse(row.Cells[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].Value.ToString());

                //Grab all of the Scan Documents for the given type and orderKey or if the OrderKey is null, 
                //  grab all the Scan Documents for the given type that have null order keys
                List<Decimal> lScanKeys = new List<decimal>();
                // A grid row stands for its whole group, so every non-deleted scan with the same
                // type and the same order, or with no order, is collected.
                if (!keyHasValue)
                {
                    foreach (var docRow in this._ScanDocumentList.SCAN_DOCUMENT)
                    {
                        if (docRow.RowState != DataRowState.Deleted && docRow.IsORDER_KEYNull() && docRow.SCAN_DOC_TYPE_KEY == dt)
                        {
                            lScanKeys.Add(docRow.SCAN_DOCUMENT_KEY);
                        }
                    }
                }
                else
                {
                    foreach (var docRow in this._ScanDocumentList.SCAN_DOCUMENT)
                    {
                        if (docRow.RowState != DataRowState.Deleted && !docRow.IsORDER_KEYNull() && docRow.ORDER_KEY == orderKey && docRow.SCAN_DOC_TYPE_KEY == dt)
                        {
                            lScanKeys.Add(docRow.SCAN_DOCUMENT_KEY);
                        }
                    }
                }
                // list that we are going to hand off to the scanning doc viewer
                List<KeyValuePair<string, Velneto.LandeTor.r2Common.Scanning.MemoryStream_With_ScanDocKey>> stream = new List<KeyValuePair<string, Velneto.LandeTor.r2Common.Scanning.MemoryStream_With_ScanDocKey>>();


                RISContext ct = this.CurrentContext;
                foreach (Decimal scDocId in lScanKeys)
                {
                    Velneto.LandeTor.Datastore.WebReference.ScanDocumentDetail.SCAN_DOCUMENTRow scanDoc;
                    // Negative keys are looked up in the context's local scanDocumentDetail table;
                    // all other keys are read from the server one document at a time.
                    if (scDocId < 0)
                    {
                        scanDoc = ct.DSC.scanDocumentDetail.SCAN_DOCUMENT.FindBySCAN_DOCUMENT_KEY(scDocId);
                    }
                    else
                    {
                        // TickCount gives milliseconds, so the logged value is the server call's
                        // duration; both log lines are written only when info logging is on.
                        int sttime = System.Environment.TickCount;
                        if (Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.IsInfoEnabled)
                            Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.Info("Scanning - Before get scan document data from the server,0");

                        scanDoc = ((ServiceWse)RISDataStore.getInstance()).getScanDocumentDetail(scDocId).SCAN_DOCUMENT[0];

                        int endTime = System.Environment.TickCount;
                        if (Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.IsInfoEnabled)
                            Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.Info($"Scanning - After get scan document data from the server,{endTime - sttime}");
                    }

                    // A document not found locally yields null and is left out of the viewer's
                    // list.
                    if (scanDoc != null)
                    {
                        // Documents with no stored extension are passed under the type "img".
                        string imgType = "img";
                        if (!scanDoc.IsDOC_EXTENSIONNull())
                        {
                            imgType = scanDoc.DOC_EXTENSION;
                        }
                        using (MemoryStream imgStream = new MemoryStream(scanDoc.CONTENTS))
                        {
                            stream.Add(new KeyValuePair<string, Velneto.LandeTor.r2Common.Scanning.MemoryStream_With_ScanDocKey>(imgType, new Velneto.LandeTor.r2Common.Scanning.MemoryStream_With_ScanDocKey(scDocId, imgStream)));
                        }
                    }
                }

                // Each call builds a new viewer and overwrites wScanDocViewer with it.
                wScanDocViewer = new Velneto.LandeTor.r2Common.Scanning.ScanDocViewer(_viewOnly, false);
                //Register event
                EventHelper.RegisterEvent(typeof(Velneto.LandeTor.r2Common.Scanning.ScanDocViewer), "ScanDocViewerClosing", new Velneto.LandeTor.r2Common.Scanning.ScanDocViewerClosingEventHandler(ScanDocViewer_ScanDocViewerClosing));
                EventHelper.RegisterEvent(typeof(Velneto.LandeTor.r2Common.Scanning.ScanDocViewer), "ScanDocViewerAfterDeleteImage", new Velneto.LandeTor.r2Common.Scanning.ScanDocViewerAfterDeleteImageEventHandler(ScanDocViewer_ScanDocViewerAfterDeleteImageEventHandler));
                // Only a Button as ParentControl is passed to the viewer; other controls are
                // ignored here.
                if (this.ParentControl is Button)
                {
                    wScanDocViewer.ParentViewScansButton = (Button)this.ParentControl;
                }

                // Load Viewer with images if contained in DataBase.
                if (ShowDynamicPreview)
                {
                    // Set window borders and dimensions.
                    wScanDocViewer.ShowDynamicPreview = ShowDynamicPreview;
                    wScanDocViewer.FormBorderStyle = FormBorderStyle.None;
                    wScanDocViewer.StartPosition = FormStartPosition.Manual;
                    // Locate window on screen.
                    wScanDocViewer.Location = PointToScreen(MouseClickLocation);
                    // Set frame border size
                    wScanDocViewer.Size = new System.Drawing.Size(Screen.GetWorkingArea(this).Width / 4, Screen.GetWorkingArea(this).Height / 4);
                    // Set top level parent to false so all children are in same space.
                    wScanDocViewer.TopLevel = false;
                    // Hide main Document Explorer form
                    this.Hide();
                    // The explorer is hidden and moved off-screen, which makes the viewer's
                    // closing handler close it later.
                    this.Location = new System.Drawing.Point(-10000, -10000);
                }
                else
                {
                    wScanDocViewer.StartPosition = FormStartPosition.CenterParent;
                }

                // The collected documents, each with its type and key, are handed to the viewer
                // together.
                wScanDocViewer.open(stream);

                if (row.Cells[_ScanDocumentList.SCAN_DOCUMENT.DESCRIPTIONColumn.ColumnName].Value != null)
                {
                    wScanDocViewer._DocumentDescription = row.Cells[_ScanDocumentList.SCAN_DOCUMENT.DESCRIPTIONColumn.ColumnName].Value.ToString();
                }
                // The order key is parsed again as above; a row with no order gives the viewer 0.
                decimal orderKey2 = 0;
                bool keyHasValue2 = false;
                if (row.Cells[_ScanDocumentList.SCAN_DOCUMENT.ORDER_KEYColumn.ColumnName].Value != null)
                {
                    keyHasValue2 = decimal.TryParse(row.Cells[_ScanDocumentList.SCAN_DOCUMENT.ORDER_KEYColumn.ColumnName].Value.ToString(), out orderKey2);
                }
                wScanDocViewer._OrderKey = orderKey2;

                // Person and type keys use Decimal.Parse, so an empty cell throws here.
                wScanDocViewer._PersonKey = decimal.Parse(row.Cells[_ScanDocumentList.SCAN_DOCUMENT.PERSON_KEYColumn.ColumnName].Value.ToString());
                wScanDocViewer._ScanDocTypeKey = decimal.Parse(row.Cells[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].Value.ToString());

                Logger.Log(103393);

                if (ShowDynamicPreview)
                {
                    // In preview mode the viewer is shown inside a Popup tied to ParentControl,
                    // using the animation speed and border colour set just below.
                    mPop = new Velneto.LandeTor.r2Common.Scanning.Popup(wScanDocViewer, ParentControl);
                    mPop.AnimationSpeed = 250;
                    mPop.BorderColor = Color.DarkOliveGreen;
                    mPop.HorizontalPlacement = Velneto.LandeTor.r2Common.Scanning.Popup.ePlacement.None;
                    wScanDocViewer.Show();
                    mPop.Show();
                }
                else
                {
                    // The user preference can keep the viewer above other windows; the shell owns
                    // it, and FormClosed refocuses the shell.
                    if (UserPreferenceContainer.getInstance().DisplayScanDocsAlwaysOnTop)
                    {
                        wScanDocViewer.TopMost = true;
                    }
                    wScanDocViewer.Show(RISShellView.getInstance());
                    wScanDocViewer.FormClosed += new FormClosedEventHandler(wScanDocViewer_FormClosed);
                }
                // The viewer is registered with the deletion controller together with this form's
                // context.
                ScanDocExplorerDeletionController.getInstance().addViewerAndContext(wScanDocViewer, CurrentContext);

                // A view-only compact form whose grid has just one row hides itself once the
                // viewer is open.
                if (this.ugrdScanDocs.Rows.Count == 1 && patientHistory1 == null && ViewOnly)
                {
                    this.Hide();
                }
            }
        }


        /// <summary>
        /// Detaching with a new delegate works because delegates to the same method on the same
        /// object compare equal.
        /// </summary>
        void wScanDocViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Focus on our Shell since you cannot Hide one MdiChild and Focus to Another
            // Before anything, we must remove our wScanDocViewer form.
            (Velneto.LandeTor.UI.Views.RISShellView.getInstance()).Focus();
            wScanDocViewer.FormClosed -= new FormClosedEventHandler(wScanDocViewer_FormClosed);
        }

        /// <summary>
        /// Falls back to the active row when nothing is selected, then opens the first selected
        /// row, but only with full view authority for its document type; any other level does
        /// nothing.
        /// </summary>
        private void viewDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.ugrdScanDocs.Selected.Rows.Count == 0 && this.ugrdScanDocs.ActiveRow != null)
            {
                this.ugrdScanDocs.Selected.Rows.Add(this.ugrdScanDocs.ActiveRow);
            }

            if (ugrdScanDocs.Selected.Rows.Count > 0)
            {
                decimal dt = Decimal.Parse(ugrdScanDocs.Selected.Rows[0].Cells[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].Value.ToString());
                AuthLevelEnum authLevel = Velneto.LandeTor.r2Common.Scanning.ScanningController.GetAuthorizationOfScanDocType(dt);
                if (authLevel == AuthLevelEnum.ViewScanDocType_Full_Authority)
                {
                    this.DisplaySelectedScan(this.ugrdScanDocs.Selected.Rows[0]);
                }
            }
        }

        /// <summary>
        /// Double-click uses the same path as the View Document command, so the authority check
        /// applies too.
        /// </summary>
        private void ugrdScanDocs_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            this.viewDocumentToolStripMenuItem_Click(this, e);
        }

        /// <summary>
        /// Enables View Document only for a real row whose document type the user may fully view;
        /// the filter row and an empty selection disable it.
        /// </summary>
        private void ugrdScanDocs_AfterRowActivate(object sender, EventArgs e)
        {
            if (!(this.ugrdScanDocs.ActiveRow is UltraGridFilterRow))
            {
                if (this.ugrdScanDocs.Selected.Rows.Count == 0 && this.ugrdScanDocs.ActiveRow != null)
                {
                    this.ugrdScanDocs.Selected.Rows.Add(this.ugrdScanDocs.ActiveRow);
                }

                if (ugrdScanDocs.Selected.Rows.Count > 0)
                {
                    decimal dt = Decimal.Parse(ugrdScanDocs.ActiveRow.Cells[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].Value.ToString());
                    AuthLevelEnum authLevel = Velneto.LandeTor.r2Common.Scanning.ScanningController.GetAuthorizationOfScanDocType(dt);
                    if (authLevel == AuthLevelEnum.ViewScanDocType_Full_Authority)
                    {
                        btnViewDoc.Enabled = true;
                    }
                    else
                    {
                        btnViewDoc.Enabled = false;
                    }
                }
                else
                {
                    btnViewDoc.Enabled = false;
                }
            }
            else
            {
                btnViewDoc.Enabled = false;
            }
        }

        /// <summary>
        /// Runs on every rebind. In the compact modes a lone row is opened directly once per form;
        /// otherwise rows are made read-only and the columns are set up.
        /// </summary>
        private void ugrdScanDocs_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {

            // Only forms without a worklist auto-open, and only when exactly one row is bound and
            // the row was not already opened since the last reload.
            if (e.Layout.Rows.Count == 1 && !this.SingleScanDisplayed && (patientHistory1 == null))
            {
                // If we have only one row, we need to display it without formatting the grid for scans.
                //    We may have scanned a single document that has yet to be saved.  We need to display that as
                //    well as any documents that are already saved to the database.

                if (!ScanAlreadyDisplayed)
                {
                    // Get rid of the form first for it is in the way.  Cannot just hide the form, or find a way of bringing on top when
                    //   needed.
                    this.Hide();
                    // Moving the form off-screen lets the viewer's closing handler close the
                    // explorer.
                    this.Location = new System.Drawing.Point(-10000, -10000);
                    DisplaySelectedScan(this.ugrdScanDocs.Rows[0]);
                    this.SingleScanDisplayed = true;
                    ScanAlreadyDisplayed = true;
                    // Returning here leaves the grid without the column setup below.
                    return;
                }
            }
            foreach (UltraGridRow aRow in e.Layout.Rows.All)
            {
                // Rows are NoEdit so clicks only select them.
                aRow.Activation = Activation.NoEdit;
            }
            if (mdsScanTypes.SCAN_DOC_TYPES.Rows.Count < 1)
            {
                RISDataStore.getInstance().loadLookupTable(mdsScanTypes);
            }


            e.Layout.GroupByBox.Hidden = true;

            // Set the Document Type to be a drop down.
            Infragistics.Win.BindableValueList list = new Infragistics.Win.BindableValueList();
            // The drop-down lists current document types sorted by name, with an empty row filter.
            DataView docTypeView = new DataView(this.mdsScanTypes.SCAN_DOC_TYPES, "", mdsScanTypes.SCAN_DOC_TYPES.SCAN_DOC_TYPE_NAMEColumn.ColumnName, DataViewRowState.CurrentRows);
            list.DataSource = docTypeView;
            list.DisplayMember = mdsScanTypes.SCAN_DOC_TYPES.SCAN_DOC_TYPE_NAMEColumn.ColumnName;
            list.ValueMember = mdsScanTypes.SCAN_DOC_TYPES.SCAN_DOC_TYPE_KEYColumn.ColumnName;
            list.BindingContext = this.BindingContext;
            // With this value list the key column shows each type's name while still holding its
            // key.
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].ValueList = list;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].Style = ColumnStyle.DropDownList;

            // Sort by the scanned date
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCANNED_DATEColumn.ColumnName].SortIndicator = SortIndicator.Ascending;

            // Hide Columns that are not necessary
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.APPOINTMENT_IDColumn.ColumnName].Hidden = true;
            // The grid is bound to a list of DataRow objects, so DataRow's public properties
            // appear as columns and are hidden here.
            e.Layout.Bands[0].Columns["RowError"].Hidden = true;
            e.Layout.Bands[0].Columns["RowState"].Hidden = true;
            e.Layout.Bands[0].Columns["Table"].Hidden = true;
            e.Layout.Bands[0].Columns["ItemArray"].Hidden = true;
            e.Layout.Bands[0].Columns["HasErrors"].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOCUMENT_KEYColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.PERSON_KEYColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCANNED_BY_PERSON_KEYColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.ORDER_KEYColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SPS_IDColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.DOC_EXTENSIONColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.PAGE_COUNTColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.PAGE_NUMBERColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.LAST_UPDATEDColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.LAST_UPDATED_BY_PERSON_KEYColumn.ColumnName].Hidden = true;

            // Reorder columns to keep it seemingly in a certain order.
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCANNED_DATEColumn.ColumnName].Header.VisiblePosition = 0;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].Header.VisiblePosition = 1;
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.DESCRIPTIONColumn.ColumnName].Header.VisiblePosition = 2;

            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCANNED_DATEColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Scan Date");
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.SCAN_DOC_TYPE_KEYColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Document Type");
            e.Layout.Bands[0].Columns[_ScanDocumentList.SCAN_DOCUMENT.DESCRIPTIONColumn.ColumnName].Header.Caption = GUIIntercept.ApplyTranslation("Description");
        }

        /// <summary>
        /// Times the View Document path in milliseconds and logs it only when info logging is on.
        /// </summary>
        private void btnViewDoc_Click(object sender, EventArgs e)
        {
            int startTime = System.Environment.TickCount;
            if (Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.IsInfoEnabled)
                Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.Info("Scanning - Start View Scan click,0");
            this.viewDocumentToolStripMenuItem_Click(this, e);
            int endTime = System.Environment.TickCount;
            if (Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.IsInfoEnabled)
                Main_Components.DataWindowViewers.ContextAwareForm.perfLogger.Info($"Scanning - End View Scan click,{endTime - startTime}");
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Detaches itself on the first Layout, so AuthorizationManager.Register runs once for the
        /// form.
        /// </summary>
        private void ScanDocExplorer_Layout(object sender, LayoutEventArgs e)
        {
            Form wsender = sender as Form;
            if (wsender != null)
            {
                wsender.Layout -= ScanDocExplorer_Layout;
                AuthorizationManager.Register(wsender);
            }

        }
        /// <summary>
        /// Clears the static instance whenever any explorer closes, even one not made by
        /// CreateScanDocExplorer.
        /// </summary>
        private void ScanDocExplorer_FormClosing(Object sender, FormClosingEventArgs e)
        {
            instance = null;
        }

        /// <summary>
        /// Opens a modal ScanningForm for the context and SelectedOrderKey; after OK it saves
        /// through the worklist path when needed, reloads the list and rebinds the grid for
        /// SelectedOrderKey.
        /// </summary>
        private void btnScan_Click(object sender, EventArgs e)
        {
            RISContext ct = this.CurrentContext;

            ScanningForm form = new ScanningForm(ct, SelectedOrderKey);
            form.TopMost = true;
            form.ShowPreview = true;
            DialogResult result = form.ShowDialog(this);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // A screen's own context (a new order) keeps its scans not yet saved until that
                // screen saves; a worklist row's context has nothing that saves them later, so they
                // are saved now, as Acquire Scan on the worklist saves them, whatever row the worklist
                // shows by then.
                if (mContextFromWorklist)
                {
                    // Saves the new scans at once because a worklist context has no later save.
                    new ScanningHelper().SaveScanToDataBaseViaWorklist(ct);
                }
                ugrdScanDocs.DataSource = null;
                // LoadScanDocumentList already binds a list; the lines after it replace that list
                // with one built from SelectedOrderKey only.
                LoadScanDocumentList();
                List<ScanDocumentList.SCAN_DOCUMENTRow> rts = LoadDataToViewScansGrid(SelectedOrderKey);
                if (ShowPatientScans && CurrentOrderOnly)
                {
                    List<ScanDocumentList.SCAN_DOCUMENTRow> patientRows = LoadDataToViewScansGrid(0);
                    foreach (ScanDocumentList.SCAN_DOCUMENTRow drp in patientRows)
                    {
                        rts.Add(drp);
                    }
                }
                ugrdScanDocs.DataSource = rts;
            }
        }
        /// <summary>
        /// Check changed radio button to patient history to show only general scnas or orders scans
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling radios fires CheckedChanged on both, once unchecking and once checking;
            // only the now-checked one acts, so the grid is rebuilt once.
            RadioButton checkedRadioButton = sender as RadioButton;
            if (checkedRadioButton != null)
            {
                if (checkedRadioButton.Checked)
                {
                    // The worklist grid is usable only while order scans are shown.
                    patientHistory1.baseWorkListControl.ultraGrid1.Enabled = radOrders.Checked;
                    decimal selectedOrderKey = 0;
                    if (radPatient.Checked)
                    {
                        selectedOrderKey = 0;
                    }
                    else
                    {
                        if (patientHistory1.baseWorkListControl.ultraGrid1.Selected.Rows.Count > 0)
                        {
                            // The first selected worklist row's ORDER_KEY is used; with none
                            // selected, -1 shows the scans of a placeholder new order, if any.
                            selectedOrderKey = Decimal.Parse(patientHistory1.baseWorkListControl.ultraGrid1.Selected.Rows[0].Cells["ORDER_KEY"].Value.ToString());
                        }
                        else
                        {
                            selectedOrderKey = -1;
                        }
                    }
                    patientHistory1_PatientHistoryWorklistRowClickedEvent(new OrderKeyEventArgs(selectedOrderKey));
                }
            }
        }
        /// <summary>
        /// Check changed radio button to patient
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radPatient_CheckedChanged(object sender, EventArgs e)
        {
            radio_CheckedChanged(sender, e);
        }
        /// <summary>
        /// Check changed radio button to scan doc from orders 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radOrders_CheckedChanged(object sender, EventArgs e)
        {
            radio_CheckedChanged(sender, e);
        }

        /// <summary>
        /// Refresh list of scans if image was deleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScanDocViewer_ScanDocViewerAfterDeleteImageEventHandler(object sender, EventArgs e)
        {
            // After an image is deleted, the handler of the checked radio rebuilds the grid; in
            // the compact modes neither radio is checked and nothing happens.
            if (this.radOrders.Checked)
            {
                radio_CheckedChanged(radOrders, null);
            }
            else if (this.radPatient.Checked)
            {
                radio_CheckedChanged(radPatient, null);
            }
        }

        // To handle only a click of the [x] in the upper right of the window
        public void ShowYourself(System.Windows.Forms.IWin32Window owner, bool modal)
        {
            // Modal use shows a dialog and disposes the form when it ends; modeless use shows it,
            // and Load runs during the show, so a lone scan may already have been opened and the
            // form is then hidden.
            if (modal)
            {
                if (owner != null)
                {
                    this.ShowDialog(owner);
                }
                else
                {
                    this.ShowDialog();
                }

                this.Dispose();
            }
            else
            {
                if (owner != null)
                {
                    this.Show(owner);
                }
                else
                {
                    base.Show();
                }

                if (this.ScanAlreadyDisplayed)
                {
                    this.Hide();
                }
            }

            // A form left hidden is closed; a visible one records initiallyVisible.
            if (!this.Visible)
            {
                this.Close();
            }
            else
            {
                this.initiallyVisible = (!this.IsDisposed && this.Visible);
            }

        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components and unregisters the viewer closing handler.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                EventHelper.UnRegisterEvent(typeof(Velneto.LandeTor.r2Common.Scanning.ScanDocViewer), "ScanDocViewerClosing", new Velneto.LandeTor.r2Common.Scanning.ScanDocViewerClosingEventHandler(ScanDocViewer_ScanDocViewerClosing));
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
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
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.viewDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ugrdScanDocs = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.btnScan = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnViewDoc = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugrdScanDocs)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewDocumentToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(641, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // viewDocumentToolStripMenuItem
            // 
            this.viewDocumentToolStripMenuItem.AccessibleName = "UI.Misc.Scanning.DocumentExplorer.ViewDocument";
            this.viewDocumentToolStripMenuItem.BackColor = System.Drawing.Color.GhostWhite;
            this.viewDocumentToolStripMenuItem.Name = "viewDocumentToolStripMenuItem";
            this.viewDocumentToolStripMenuItem.Size = new System.Drawing.Size(92, 20);
            this.viewDocumentToolStripMenuItem.Text = "View Document";
            this.viewDocumentToolStripMenuItem.Click += new System.EventHandler(this.viewDocumentToolStripMenuItem_Click);
            // 
            // ugrdScanDocs
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugrdScanDocs.DisplayLayout.Appearance = appearance1;
            this.ugrdScanDocs.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            ultraGridBand1.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            this.ugrdScanDocs.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ugrdScanDocs.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugrdScanDocs.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugrdScanDocs.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugrdScanDocs.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugrdScanDocs.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugrdScanDocs.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugrdScanDocs.DisplayLayout.MaxColScrollRegions = 1;
            this.ugrdScanDocs.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugrdScanDocs.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugrdScanDocs.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugrdScanDocs.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugrdScanDocs.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugrdScanDocs.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugrdScanDocs.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugrdScanDocs.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugrdScanDocs.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugrdScanDocs.DisplayLayout.Override.CellPadding = 0;
            this.ugrdScanDocs.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndCellActive;
            this.ugrdScanDocs.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugrdScanDocs.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugrdScanDocs.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugrdScanDocs.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugrdScanDocs.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugrdScanDocs.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugrdScanDocs.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugrdScanDocs.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugrdScanDocs.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugrdScanDocs.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugrdScanDocs.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugrdScanDocs.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugrdScanDocs.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ugrdScanDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugrdScanDocs.Location = new System.Drawing.Point(0, 0);
            this.ugrdScanDocs.Name = "ugrdScanDocs";
            this.ugrdScanDocs.Size = new System.Drawing.Size(641, 176);
            this.ugrdScanDocs.TabIndex = 2;
            this.ugrdScanDocs.Text = "ultraGrid1";
            this.ugrdScanDocs.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugrdScanDocs_InitializeLayout);
            this.ugrdScanDocs.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ugrdScanDocs_DoubleClickRow);
            this.ugrdScanDocs.AfterRowActivate += new System.EventHandler(this.ugrdScanDocs_AfterRowActivate);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnScan);
            this.splitContainer1.Panel2.Controls.Add(this.btnClose);
            this.splitContainer1.Panel2.Controls.Add(this.btnViewDoc);
            this.splitContainer1.Size = new System.Drawing.Size(641, 539);
            this.splitContainer1.SplitterDistance = 484;
            this.splitContainer1.TabIndex = 3;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.ugrdScanDocs);
            this.splitContainer2.Size = new System.Drawing.Size(641, 484);
            this.splitContainer2.SplitterDistance = 304;
            this.splitContainer2.TabIndex = 3;
            // 
            // btnScan
            // 
            this.btnScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnScan.Location = new System.Drawing.Point(352, 16);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(75, 23);
            this.btnScan.TabIndex = 2;
            this.btnScan.Text = "Capture...";
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "UI.Misc.Scanning.DocumentExplorer.OpenForm";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(534, 16);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(95, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnViewDoc
            // 
            this.btnViewDoc.AccessibleName = "UI.Misc.Scanning.DocumentExplorer.OpenForm";
            this.btnViewDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnViewDoc.Location = new System.Drawing.Point(433, 16);
            this.btnViewDoc.Name = "btnViewDoc";
            this.btnViewDoc.Size = new System.Drawing.Size(95, 23);
            this.btnViewDoc.TabIndex = 0;
            this.btnViewDoc.Text = "View Document";
            this.btnViewDoc.UseVisualStyleBackColor = true;
            this.btnViewDoc.Click += new System.EventHandler(this.btnViewDoc_Click);
            // 
            // ScanDocExplorer
            // 
            this.AccessibleName = "UI.Misc.Scanning.DocumentExplorer.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(641, 539);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(649, 573);
            this.Name = "ScanDocExplorer";
            this.ShowInTaskbar = false;
            this.Text = "Document Explorer";
            this.Load += new System.EventHandler(this.ScanDocExplorer_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ScanDocExplorer_Layout);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScanDocExplorer_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugrdScanDocs)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Created only in Load's full mode; null elsewhere, which InitializeLayout and
        /// DisplaySelectedScan use to tell the compact modes apart.
        /// </summary>
        private Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory patientHistory1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        /// <summary>
        /// Bound to a list of SCAN_DOCUMENT rows built by LoadDataToViewScansGrid, so each grid row
        /// wraps one DataRow.
        /// </summary>
        private Infragistics.Win.UltraWinGrid.UltraGrid ugrdScanDocs;
        private System.Windows.Forms.ToolStripMenuItem viewDocumentToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnViewDoc;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button btnScan;

        /// <summary>
        /// Check if filter by date then convert it to string type and add calendar feature inside speedbutton into cell inputting field
        /// It deletes old conditions and add new condition which allows popup by calendar clicking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugrdScanDocs_FilterCellValueChanged(object sender, FilterCellValueChangedEventArgs e)
        {
            // Runs for every column's filter cell: it clears that column's conditions and adds a
            // calendar condition only when the typed text parses as a date under the current
            // culture.
            ColumnFilter filter = ugrdScanDocs.DisplayLayout.Bands[0].ColumnFilters[e.FilterCell.Column.Key];
            UltraGridColumn sourceColumn = e.FilterCell.Column;

            // The old conditions are disposed before the new one is added, so the column holds at
            // most one condition afterwards.
            DWControlHelper.ClearControlsWithDispose(filter.FilterConditions);

            DateTime enteredFilterCellValue;

            // Text that DateTime.TryParse rejects leaves the column with no condition, so the
            // filter row shows all rows for that column.
            if (DateTime.TryParse(e.FilterCell.Text, out enteredFilterCellValue))
                filter.FilterConditions.Add(new DateTimeCalendarFilterCondition(sourceColumn, e.FilterCell.FilterOperator,
                                                                                e.FilterCell.Text));
        }
    }

}
