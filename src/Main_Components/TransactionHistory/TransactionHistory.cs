/*
 * Shows the audit history of one patient in a read-only, filterable grid, with options to copy
 * selected rows to the clipboard and to export them to Excel. The constructor stores four keys,
 * builds the window title from the patient's details and calls loadHistory scoped to the most
 * specific positive key; the checkbox reloads the history for the whole patient. loadHistory
 * merges the audit data into a fresh DataSet, optionally links the check table to add a computed
 * pass column, fills a performer column from the user lookup, and binds the sorted view. The
 * crcChecked flag set there tells InitializeRow whether to colour rows, and validColumnNames
 * limits which columns copy and export write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Utils;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore.WebReference;
using System.ComponentModel;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.r2Common;
using Infragistics.Win.AppStyling;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Infragistics.Documents.Excel;
using System.IO;
using System.Diagnostics;

using Velneto.LandeTor.UI.Properties;

using log4net;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;


namespace Velneto.LandeTor.UI.Main_Components.TransactionHistory
{
    public partial class TransactionHistory : RISForm
    {
        /// <summary>
        /// Scope keys from the constructor: loadHistory uses the first positive one of PPS, SPS and
        /// order, in that order, and the patient key serves the title and the all-patient mode.
        /// </summary>
        private decimal wPatientPK = 0;
        private decimal wOrderKey = 0;
        private decimal wSPSKey = 0;
        private decimal wPPSKey = 0;
        /// <summary>
        /// Set by every loadHistory call; ugridTransHistory_InitializeRow reads it to know whether
        /// the PASSED_CHECK column exists on the bound table.
        /// </summary>
        private bool crcChecked = false;

        #region Constants
        public static readonly ILog transactionHistoryLogger = LogManager.GetCachedLogger("r2ui.TransactionHistory");
        private static readonly string DATETIME_COL_DATATYPE_NAME = "DateTime";
        /// <summary>
        /// Translated once when the type is initialised; the same string is the name of the column
        /// loadHistory adds and a key that copy and export accept.
        /// </summary>
        private static readonly string PERFORMED_BY_COL = GUIIntercept.ApplyTranslation("Performed By");
        #endregion

        #region Column Headers for exporting
        /// <summary>
        /// Copy and export keep only columns whose key or caption is in this list, so CHECKSUM and
        /// PASSED_CHECK never leave the form; output order follows the grid or table column order,
        /// not this list.
        /// </summary>
        private List<string> validColumnNames = new List<string> { "LOG_DATETIME", PERFORMED_BY_COL, "DETAILS", "ACTION_TYPE" };
        #endregion Column Headers for exporting

        #region Constructor
        public TransactionHistory(decimal aPatientPK, decimal aOrderKey, decimal aSPSID, decimal aPPSKey)
        {
            Logger.Log(LogPublicValues.TRANSACTION_HISTORY_DEBUG_GENERAL, "Loading Started:" + DateTime.Now.TimeOfDay);
            
            InitializeComponent();

            // Restores the size that TransactionHistory_FormClosing saves under the same form
            // name.
            this.Size = UtilsLib.GetFormSize(this.Size, this.Name);

            EventHelper.RegisterEvent(this, "FormClosing", new System.Windows.Forms.FormClosingEventHandler(this.TransactionHistory_FormClosing));

            toolStrip1.Renderer = new ToolStripNoBorderRenderer();
            btnExportToExcel.ToolTipText = GUIIntercept.ApplyTranslation("Export to Excel");
            // The designer tooltip text is translated here, so InitializeComponent must run before
            // this line.
            btnCopy.ToolTipText = GUIIntercept.ApplyTranslation(btnCopy.ToolTipText);

            AuthorizationManager.Register(this);
            this.StartPosition = FormStartPosition.CenterScreen;
            wPatientPK = aPatientPK;
            wOrderKey = aOrderKey;
            wSPSKey = aSPSID;
            wPPSKey = aPPSKey;

            // Update Title with the patient ID and name
            DataSetContainer lPatient = RISDataStore.getInstance().getPatientDetails(wPatientPK);

            String patientUniqueID = "";

            // With the flag 'Y', the ID row marked PRIMARY "Y" is used and the first row is only a
            // fallback. Example: rows A(N), B(Y) give B with the flag on and A with it off.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).getChar("PreferPrimaryPatientIdOverFirstPatientId") == 'Y' )
            {
                IEnumerable<string> primaryMatch = lPatient.patientDetail.PATIENT_ID_LIST
                                                      .Cast<PatientDetail.PATIENT_ID_LISTRow>()
                                                      .Where(pat => pat.PRIMARY == "Y")
                                                      .Select(pat => pat.PATIENT_ID);
                // primaryMatch is a lazy query, so Count and First each run the filter again over
                // PATIENT_ID_LIST.
                if (primaryMatch.Count() == 0) 
                {
                    if( transactionHistoryLogger.IsErrorEnabled)
                        transactionHistoryLogger.Error( "didn't find primary id = Y, so we will put whatever is first in the list");
                    patientUniqueID = lPatient.patientDetail.Tables[lPatient.patientDetail.PATIENT_ID_LIST.TableName].Rows[0][lPatient.patientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.ColumnName].ToString();
                }
                else 
                {
                    patientUniqueID = primaryMatch.First();
                }
            }
            else 
            {
                // Rows[0] requires at least one PATIENT_ID_LIST row and, two lines down, one
                // PERSON row.
                patientUniqueID = lPatient.patientDetail.Tables[lPatient.patientDetail.PATIENT_ID_LIST.TableName].Rows[0][lPatient.patientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.ColumnName].ToString();
            }

            String LastName = lPatient.patientDetail.Tables[lPatient.patientDetail.PERSON.TableName].Rows[0][lPatient.patientDetail.PERSON.LAST_NAMEColumn.ColumnName].ToString();
            String FirstName = lPatient.patientDetail.Tables[lPatient.patientDetail.PERSON.TableName].Rows[0][lPatient.patientDetail.PERSON.FIRST_NAMEColumn.ColumnName].ToString();

            // {0} is the ID after the configured mask, {1} the last name, {2} the first name.
            string title = GUIIntercept.ApplyTranslation("Transaction History: {0} - {1}, {2}");
            this.Text = String.Format(title, MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, patientUniqueID), LastName, FirstName);

            // The history is bound before ModifyGridHeaders runs, so the grid already has its
            // columns.
            loadHistory(false);
            UtilsLib.ModifyGridHeaders(ref ugridTransHistory);
        }
        #endregion

        #region Event Handlers
        private void TransactionHistory_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            UtilsLib.SaveFormSize(this.Size, this.Name);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the grid's data from scratch; bAllPatient true queries by patient key and
        /// ignores the other three keys.
        /// </summary>
        private void loadHistory(bool bAllPatient)
        {
            Logger.Log(102300m);
            // If bAllPatient is false and none of the three keys is positive, this empty
            // AuditHistory is what gets bound, giving an empty grid.
            AuditHistory lAH = new AuditHistory();

            if (bAllPatient)
            {
                lAH = RISDataStore.getInstance().getAuditHistoryByPatientKey(wPatientPK);
            }
            else
            {
                // Example: PPS 0, SPS 7, order 3 loads by SPS 7, because the PPS key is checked
                // first and is not positive.
                if (wPPSKey > 0)
                {
                    lAH = RISDataStore.getInstance().getAuditHistoryByPPSKey(wPPSKey);
                }
                else if (wSPSKey > 0)
                {
                    lAH = RISDataStore.getInstance().getAuditHistoryBySPSID(wSPSKey);
                }
                else if (wOrderKey > 0)
                {
                    lAH = RISDataStore.getInstance().getAuditHistoryByOrderKey(wOrderKey);
                }
            }

            // The data is merged into a new DataSet, so the relation and the columns added below
            // belong to that set's tables, not to lAH's.
            DataSet lDS = new DataSet();
            lDS.Merge(lAH);

            // The view sorts by LOG_DATETIME, oldest first; the grid and the Excel export both
            // read this view.
            lDS.Tables[lAH.AUDIT_LOG.TableName].DefaultView.Sort = lAH.AUDIT_LOG.LOG_DATETIMEColumn.ColumnName;
            
            // IF the AUDIT_CHECK table has data, set CRC checked to true and create the relationship, add the new column
            if (lAH.AUDIT_CHECK.Rows.Count > 0 )
            {
                crcChecked = true;
                DataColumn lAuditLogCol = lDS.Tables[lAH.AUDIT_LOG.TableName].Columns[lAH.AUDIT_LOG.AUDIT_LOG_KEYColumn.ColumnName];
                DataColumn lAuditCheckCol = lDS.Tables[lAH.AUDIT_CHECK.TableName].Columns[lAH.AUDIT_CHECK.AUDIT_LOG_KEYColumn.ColumnName];
                // The relation is created without constraints, as not every log row has a check
                // row. AUDIT_CHECK is the parent and AUDIT_LOG the child, so each log row
                // reads at most one check row.
                DataRelation lAuditCheckRelation = new DataRelation("AuditCheckRelation", lAuditCheckCol, lAuditLogCol, false);

                lDS.Relations.Add(lAuditCheckRelation);

                // The expression column copies PASSED_CHECK from the parent check row; log rows
                // without a check row get DBNull. Its type is string, so InitializeRow parses its
                // text.
                lDS.Tables[lAH.AUDIT_LOG.TableName].Columns.Add(new DataColumn(lAH.AUDIT_CHECK.PASSED_CHECKColumn.ColumnName, typeof(string),"Parent(AuditCheckRelation)." + lAH.AUDIT_CHECK.PASSED_CHECKColumn.ColumnName));
            }
            else
            {
                // Resetting the flag after a reload without check rows stops InitializeRow from
                // looking for a PASSED_CHECK column that is no longer there.
                crcChecked = false;
            }

            ugridTransHistory.DataSource = lDS.Tables[lAH.AUDIT_LOG.TableName].DefaultView;

            // Every DateTime column in every band shows the current culture's short date plus long
            // time, e.g. "M/d/yyyy h:mm:ss tt" under en-US.
            for (int i = 0; i < ugridTransHistory.DisplayLayout.Bands.Count; i++)
            {
                for (int j = 0; j < ugridTransHistory.DisplayLayout.Bands[i].Columns.Count; j++)
                {
                    if (ugridTransHistory.DisplayLayout.Bands[i].Columns[j].DataType == typeof(DateTime))
                    {
                        ugridTransHistory.DisplayLayout.Bands[i].Columns[j].Format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                    }
                }
            }

            ugridTransHistory.FilterCellValueChanged += ugridTransHistory_FilterCellValueChanged;

            // Added after binding and filled row by row below; the bound DataView reflects the new
            // column, so the grid shows it.
            lDS.Tables[lAH.AUDIT_LOG.TableName].Columns.Add(PERFORMED_BY_COL, typeof(String));

            // The user lookup table is fetched once per load, and each log row's person key is
            // matched against it.
            ApplicationUser appUser = new ApplicationUser();
            appUser = (ApplicationUser)RISDataStore.getInstance().getLookupTable(appUser.DataSetName);
            foreach (DataRow lRow in lDS.Tables[lAH.AUDIT_LOG.TableName].Rows)
            {
                try
                {
                    // Builds "(USERID) FIRST LAST", e.g. "(u01) A B". If the cast or either lookup
                    // throws, the catch below does nothing and that row's cell stays empty.
                    decimal personKey = (decimal) lRow[lAH.AUDIT_LOG.ACTION_BY_PERSON_KEYColumn.ColumnName];
                    ApplicationUser.APPLICATION_USERRow user = appUser.APPLICATION_USER.FindByPERSON_KEY(personKey);
                    ApplicationUser.PERSONRow person = appUser.PERSON.FindByPERSON_KEY(personKey);
                    lRow[PERFORMED_BY_COL] = "(" + appUser.APPLICATION_USER.FindByPERSON_KEY(personKey).USERID + ") " + person.FIRST_NAME + " " + person.LAST_NAME;
                }
                catch (Exception ex)
                {
                    if (ex.Message == "Object reference not set to an instance of an object.") { }
                }
            }

            // Fixes the visible order as time, performer, details; the checksum stays hidden.
            ugridTransHistory.DisplayLayout.Bands[0].Columns[lAH.AUDIT_LOG.LOG_DATETIMEColumn.ColumnName].Header.VisiblePosition = 0;
            ugridTransHistory.DisplayLayout.Bands[0].Columns[PERFORMED_BY_COL].Header.VisiblePosition = 1;
            ugridTransHistory.DisplayLayout.Bands[0].Columns[PERFORMED_BY_COL].FilterOperatorDefaultValue = FilterOperatorDefaultValue.Contains;
            ugridTransHistory.DisplayLayout.Bands[0].Columns[lAH.AUDIT_LOG.DETAILSColumn.ColumnName].Header.VisiblePosition = 2;
            ugridTransHistory.DisplayLayout.Bands[0].Columns[lAH.AUDIT_LOG.CHECKSUMColumn.ColumnName].Hidden = true;
            if (crcChecked)
            {
                // The pass result is never shown as text, only through the row colour set in
                // InitializeRow.
                ugridTransHistory.DisplayLayout.Bands[0].Columns[lAH.AUDIT_CHECK.PASSED_CHECKColumn.ColumnName].Hidden = true;
            }

            // Sizes columns to the rows on screen only, not to all rows.
            ugridTransHistory.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, Infragistics.Win.UltraWinGrid.PerformAutoSizeType.VisibleRows);

            // The first row is preselected so that Copy works without a click.
            if (ugridTransHistory.Rows.Count > 0)
            {
                ugridTransHistory.Rows[0].Selected = true;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// On a date column, the condition typed in the filter row is replaced by a single calendar
        /// condition using Contains and the typed text. The conditions are cleared first, so only
        /// one condition stays.
        /// </summary>
        private void ugridTransHistory_FilterCellValueChanged(object sender, FilterCellValueChangedEventArgs e)
        {
            Logger.Log(LogPublicValues.TRANSACTION_HISTORY_DEBUG_FILTER);
            if (DATETIME_COL_DATATYPE_NAME == e.FilterCell.Column.DataType.Name)
            {
                ColumnFilter columnFilter = ugridTransHistory.DisplayLayout.Bands[0].ColumnFilters[e.FilterCell.Column.Key];
                UltraGridColumn activeColumn = ugridTransHistory.DisplayLayout.Bands[0].Columns[e.FilterCell.Column.Key];

                ugridTransHistory.DisplayLayout.Bands[0].ColumnFilters[e.FilterCell.Column.Key].FilterConditions.Clear();

                columnFilter.FilterConditions.Add(new DateTimeCalendarFilterCondition(activeColumn,
                    FilterComparisionOperator.Contains, e.FilterCell.Text));
            }
        }

        /// <summary>
        /// Pairs with the "Loading Started" log in the constructor to time how long the form takes
        /// to open.
        /// </summary>
        private void TransactionHistory_Load(object sender, EventArgs e)
        {
            Logger.Log(LogPublicValues.TRANSACTION_HISTORY_DEBUG_GENERAL, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// Date columns apply their filter only on Enter or on leaving the row, and show a
        /// descending sort arrow; every column's filter row defaults to Contains.
        /// </summary>
        private void ugridTransHistory_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            Logger.Log(LogPublicValues.TRANSACTION_HISTORY_DEBUG_LAYOUT);
            foreach (UltraGridColumn lColumn in e.Layout.Bands[0].Columns)
            {
                if (DATETIME_COL_DATATYPE_NAME == lColumn.DataType.Name)
                {
                    lColumn.FilterEvaluationTrigger = FilterEvaluationTrigger.OnEnterKeyOrLeaveRow;
                    lColumn.SortIndicator = SortIndicator.Descending;
                }
            }

            foreach (UltraGridColumn lColumn in ugridTransHistory.DisplayLayout.Bands[0].Columns)
            {
                lColumn.FilterOperatorDefaultValue = FilterOperatorDefaultValue.Contains;
            }
        }

        /// <summary>
        /// Runs only when check rows exist. A null or DBNull value means there is no check row, so
        /// the row is left as is; "False" paints the row red with a tooltip and "True" leaves it
        /// alone. Any other text makes Boolean.Parse throw.
        /// </summary>
        private void ugridTransHistory_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (crcChecked)
            {
                // A new, empty AUDIT_CHECKDataTable is created only to read the column name.
                string lCRCHeaderName = new AuditHistory.AUDIT_CHECKDataTable().PASSED_CHECKColumn.ColumnName;
                UltraGridBand band = ugridTransHistory.DisplayLayout.Bands[0];
                object lCRCCheckResult = e.Row.GetCellValue(band.Columns[lCRCHeaderName]);

                if ((lCRCCheckResult != null) && (DBNull.Value != lCRCCheckResult))
                {
                    Boolean lCheckFailed = Boolean.Parse(lCRCCheckResult.ToString());
                    if (!lCheckFailed)
                    {
                        e.Row.Appearance.BackColor = System.Drawing.Color.Red;
                        String lFailedText = GUIIntercept.ApplyTranslation("Failed audit CRC check");
                        e.Row.ToolTipText = lFailedText;
                    }
                }
            }
        }

        private void cbOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the wait cursor while the data reloads; the finally block restores the old cursor
        /// even if loadHistory throws.
        /// </summary>
        private void chkShowAllPatientTransactions_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.Cursor lOldCursor = System.Windows.Forms.Cursor.Current;
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                loadHistory(chkShowAllPatientTransactions.Checked);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = lOldCursor;
            }
        }
        #endregion

        #region Form Functions
        /// <summary>
        /// Escape closes the form, just as the Close button does.
        /// </summary>
        private void TransactionHistory_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// The handler unsubscribes itself before registering, so this runs only on the form's
        /// first layout pass.
        /// </summary>
        private void TransactionHistory_Layout(object sender, LayoutEventArgs e)
        {
            Form lForm = sender as Form;
            if (lForm != null)
            {
                lForm.Layout -= new LayoutEventHandler(this.TransactionHistory_Layout);
                AuthorizationManager.Register(lForm);
            }
        }
        #endregion Form Functions

        #region Copy Button Events
        private void btnCopy_Click(object sender, EventArgs e)
        {
            CopyToClipBoard();
        }
        #endregion

        #region Copy To Clipboard
        /// <summary>
        /// For each selected row, the display text of the allowed columns is joined with ", ".
        /// Example: "t, u, d, a, " loses the comma at Length-2, giving "t, u, d, a " plus a
        /// newline.
        /// </summary>
        private void CopyToClipBoard()
        {
            if (ugridTransHistory.Selected.Rows.Count < 1) { return; }
            SelectedRowsCollection selrows = ugridTransHistory.Selected.Rows;
            var exportText = new System.Text.StringBuilder();

            foreach (UltraGridRow row in selrows)
            {
                foreach (UltraGridColumn column in row.Band.Columns)
                {
                    if (!validColumnNames.Contains(column.Key)) { continue; }
                    exportText.Append(string.Format("{0}, ", row.Cells[column].Text));
                }
                exportText = exportText.Remove(exportText.Length - 2, 1);
                exportText.AppendLine();
            }
            Clipboard.SetText(exportText.ToString());
        }
        #endregion

        #region Export to Excel Functions/Events

        /// <summary>
        /// Writes a header row and then one row per DataView record into a temporary .xls file,
        /// opens it in Excel, and deletes it when Excel exits.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            Workbook oWorkbook = new Workbook();
            Worksheet oSheet = oWorkbook.Worksheets.Add("TransactionHistory");
            int colIndex = 0;
            int rowIndex = 0;

            //Iterate through the columns of the datatable to set the data in Excel cell.
            //Make it bold
            DataTable dataTableResult = (ugridTransHistory.DataSource as DataView).ToTable();

            // A DataColumn's Caption defaults to its name, so the names in validColumnNames match
            // here; header cells are upper-cased, bold and thinly bordered.
            for (int colCount = 0; colCount < dataTableResult.Columns.Count; colCount++)
            {
                if (!validColumnNames.Contains(dataTableResult.Columns[colCount].Caption)) { continue; }

                oSheet.Rows[rowIndex].Cells[colIndex].Value = dataTableResult.Columns[colCount].Caption.ToUpper();
                oSheet.Rows[rowIndex].Cells[colIndex].CellFormat.Font.Bold = ExcelDefaultableBoolean.True;

                var worksheetCell = oSheet.Rows[rowIndex].Cells[colIndex]; //Workaround for short Excel syntax

                //Change style of cell borders
                worksheetCell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                worksheetCell.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                worksheetCell.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                worksheetCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;

                colIndex++;
            }
            // Data starts at row 1, under the header, and colIndex starts again at 0 for each row.
            rowIndex++; //Increments to next row
            colIndex = 0; //Resets column index to re-iterate again

            //Set the datatable's row's column's data into the excel sheet.
            for (int rowCount = 0; rowCount < dataTableResult.Rows.Count; rowCount++)
            {
                for (int colCount = 0; colCount < dataTableResult.Columns.Count; colCount++)
                {
                    if (!validColumnNames.Contains(dataTableResult.Columns[colCount].Caption)) { continue; }

                    // Writes raw cell values, not grid text, so dates are not in the grid's
                    // display format.
                    oSheet.Rows[rowIndex].Cells[colIndex].Value = dataTableResult.Rows[rowCount][colCount];
                    colIndex++;
                }
                rowIndex++; //increments to the next row
                colIndex = 0;//Resets the column index
            }

            //Saves the excel file to temp location
            string lResultExportPath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".xls";
            // A new GUID per export gives each file in the temp folder its own name.
            oWorkbook.Save(lResultExportPath);

            //Open excel file
            if (lResultExportPath != string.Empty && File.Exists(lResultExportPath))
            {
                Process lExcelProcess = CreateExcelProcess(lResultExportPath);
                try
                {
                    lExcelProcess.Start();
                }
                catch (Exception)
                {
                    // If Excel cannot start, the same cleanup runs directly so the temp file does
                    // not stay behind.
                    Proc_Exited(lExcelProcess, EventArgs.Empty);
                }
            }
        }

        //MKT28140-Create function to set excel process
        private static Process CreateExcelProcess(string savedExcelPath)
        {
            // EnableRaisingEvents is needed for Exited to fire. FileName is replaced with
            // EXCEL.EXE and the path is passed quoted with /x, which Proc_Exited later parses
            // back.
            Process lProc = new Process
            {
                EnableRaisingEvents = true,
                StartInfo = new ProcessStartInfo(savedExcelPath)
            };
            lProc.StartInfo.FileName = "EXCEL.EXE";
            lProc.StartInfo.Arguments = string.Format("\"{0}\" /x", savedExcelPath);
            lProc.Exited += Proc_Exited;
            return lProc;
        }

        //Method to delete the Excel file upon closed from process
        private static void Proc_Exited(object sender, EventArgs e)
        {
            // Static, so it touches no form state; it works out the file path from the process
            // arguments alone.
            var proc = (Process)sender;
            // Example: "\"C:\\T\\g.xls\" /x" loses " /x" at the end, where trimming stops at the
            // closing quote, and then loses the quotes, leaving C:\T\g.xls.
            string path = proc.StartInfo.Arguments.TrimEnd(' ', '/', 'x').Trim('"');
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        #endregion

        
        #region Dispose
        /// <summary>
        /// Disposes the designer container, which holds appStylistRuntime1, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Log(LogPublicValues.TRANSACTION_HISTORY_DEBUG_DISPOSE);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Windows Forms Configuration
        private System.Windows.Forms.Button cbOK;
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugridTransHistory;
        private System.Windows.Forms.CheckBox chkShowAllPatientTransactions;
        private Infragistics.Win.AppStyling.Runtime.AppStylistRuntime appStylistRuntime1;
        private ToolStrip toolStrip1;
        private ToolStripButton btnExportToExcel;
        private ToolStripButton btnCopy;

        /// <summary>
        /// Designer layout: the grid is read-only (no add, update or delete), uses a filter row
        /// that hides filtered-out rows, selects whole rows on click and sorts by several columns
        /// on header clicks. InitializeLayout and InitializeRow are wired here, before loadHistory
        /// first binds data.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
            this.ugridTransHistory = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.cbOK = new System.Windows.Forms.Button();
            this.chkShowAllPatientTransactions = new System.Windows.Forms.CheckBox();
            this.appStylistRuntime1 = new Infragistics.Win.AppStyling.Runtime.AppStylistRuntime(this.components);

            //MKT16601-Add grid Buttons to compact the TransactionHistory grid
            this.btnExportToExcel = new System.Windows.Forms.ToolStripButton();
            this.btnCopy = new System.Windows.Forms.ToolStripButton(); //MKT-1941

            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            ((System.ComponentModel.ISupportInitialize)(this.ugridTransHistory)).BeginInit();

            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGrid1
            // 
            this.ugridTransHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugridTransHistory.DisplayLayout.Appearance = appearance1;
            this.ugridTransHistory.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.ugridTransHistory.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugridTransHistory.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ugridTransHistory.DisplayLayout.ColumnChooserEnabled = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugridTransHistory.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugridTransHistory.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugridTransHistory.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugridTransHistory.DisplayLayout.GroupByBox.Hidden = true;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugridTransHistory.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugridTransHistory.DisplayLayout.MaxColScrollRegions = 1;
            this.ugridTransHistory.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugridTransHistory.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugridTransHistory.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugridTransHistory.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugridTransHistory.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugridTransHistory.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugridTransHistory.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugridTransHistory.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugridTransHistory.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.Both;
            this.ugridTransHistory.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowMove;
            this.ugridTransHistory.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugridTransHistory.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.Both;
            this.ugridTransHistory.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugridTransHistory.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugridTransHistory.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugridTransHistory.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugridTransHistory.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugridTransHistory.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugridTransHistory.DisplayLayout.Override.CellPadding = 0;
            this.ugridTransHistory.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;

            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugridTransHistory.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugridTransHistory.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugridTransHistory.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugridTransHistory.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugridTransHistory.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugridTransHistory.DisplayLayout.Override.RowFilterAction = Infragistics.Win.UltraWinGrid.RowFilterAction.HideFilteredOutRows;
            this.ugridTransHistory.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugridTransHistory.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugridTransHistory.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.ugridTransHistory.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugridTransHistory.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ugridTransHistory.Location = new System.Drawing.Point(3, 25); //MKT16601
            this.ugridTransHistory.Name = "ugridTransHistory";
            this.ugridTransHistory.Size = new System.Drawing.Size(753, 246);
            this.ugridTransHistory.TabIndex = 0;
            this.ugridTransHistory.Text = "ultraGrid1";
            this.ugridTransHistory.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugridTransHistory_InitializeLayout);
            this.ugridTransHistory.InitializeRow += ugridTransHistory_InitializeRow;
            // 
            // cbOK
            // 
            this.cbOK.AccessibleName = "UI.Misc.TransactionHistory.Buttons.Close";
            this.cbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOK.Location = new System.Drawing.Point(671, 274);
            this.cbOK.Name = "cbOK";
            this.cbOK.Size = new System.Drawing.Size(75, 25);
            this.cbOK.TabIndex = 1;
            this.cbOK.Text = "Close";
            this.cbOK.UseVisualStyleBackColor = true;
            this.cbOK.Click += new System.EventHandler(this.cbOK_Click);
            // 
            // chkShowAllPatientTransactions
            // 
            this.chkShowAllPatientTransactions.AccessibleName = "UI.Misc.TransactionHistory.ShowAll";
            this.chkShowAllPatientTransactions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowAllPatientTransactions.AutoSize = true;
            this.chkShowAllPatientTransactions.Location = new System.Drawing.Point(12, 282);
            this.chkShowAllPatientTransactions.Name = "chkShowAllPatientTransactions";
            this.chkShowAllPatientTransactions.Size = new System.Drawing.Size(166, 17);
            this.chkShowAllPatientTransactions.TabIndex = 2;
            this.chkShowAllPatientTransactions.Text = "Show all Patient Transactions";
            this.chkShowAllPatientTransactions.UseVisualStyleBackColor = true;
            this.chkShowAllPatientTransactions.CheckedChanged += new System.EventHandler(this.chkShowAllPatientTransactions_CheckedChanged);

            //simple toolstrip to house our buttons
            //MKT16601-Add grid Buttons to compact the TransactionHistory grid
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExportToExcel,
            this.btnCopy});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(758, 25);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";

            this.btnExportToExcel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnExportToExcel.Image = Velneto.LandeTor.UI.Properties.Resources.icons8_microsoft_excel_48;
            this.btnExportToExcel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new System.Drawing.Size(23, 22);
            this.btnExportToExcel.Click += new System.EventHandler(this.btnExportToExcel_Click);

            this.btnCopy.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnCopy.Image = Velneto.LandeTor.UI.Properties.Resources.bring_to_front;
            this.btnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(23, 22);
            this.btnCopy.ToolTipText = "Copy selected rows to clipboard";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);

            


            // 
            // TransactionHistory
            // 
            this.AccessibleName = "UI.Misc.TransactionHistory.OpenForm";
            this.AutoScaleMode = AutoScaleMode.None;

            this.ClientSize = new System.Drawing.Size(758, 306);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.chkShowAllPatientTransactions);
            this.Controls.Add(this.cbOK);
            this.Controls.Add(this.ugridTransHistory);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(717, 314);
            this.Name = "TransactionHistory";
            this.Text = "Transaction History";
            this.Load += new System.EventHandler(this.TransactionHistory_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TransactionHistory_KeyDown);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.TransactionHistory_Layout);

            ((System.ComponentModel.ISupportInitialize)(this.ugridTransHistory)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
