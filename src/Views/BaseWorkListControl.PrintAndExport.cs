/*
 * Builds the worklist grid's date filters and formats, applies typed filter-row values after a
 * delay, and prints or exports the grid to Excel. The delayed-refresh tick reads the filter cells
 * in mFilterCells and writes each changed value into the site-worklist controller's Filter through
 * addPagedWLFilter. It then resets paging and calls the retrieve tick handler directly. Printing
 * and Excel export both change ultraGrid1 for a while: they switch off app styling, show a loading
 * screen or load an export layout, and set the grid back afterwards. SetupLayout builds the export
 * layout with its caption. The rest handles context-menu placement, the worklist icon, flag icons
 * and sort comparers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

using Infragistics.Documents.Excel;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinToolbars;
using log4net;

using Config = Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.Worklist;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.Logging;
using Worklist = Velneto.LandeTor.Lib.Worklist;

namespace Velneto.LandeTor.UI.Views
{
    /// <summary>
    /// This is view of (classic) worklist
    /// </summary>
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, r2Common.Controls.IComponents
    {
        #region event Handlers

        /// <summary>
        /// Sets up the filter-row editor of a date column. Date-and-time handling is used only when
        /// exactly one spec row is given and its TIME_INFORMATION is "Y". A null array, an empty
        /// array, two or more rows, a null flag or any other value all fall back to date-only
        /// handling.
        /// </summary>
        private void AdjustDateFilterCell(UltraGridColumn col, WorklistSpec.WORKLIST_COLUMNRow[] columnSpecRows)
        {
            // The operand style is reset to Default before either branch runs, so both kinds of
            // column start from the same editor style.
            col.FilterOperandStyle = Infragistics.Win.UltraWinGrid.FilterOperandStyle.Default;
            if (columnSpecRows != null && columnSpecRows.Length == 1 && !columnSpecRows[0].IsTIME_INFORMATIONNull()
                && columnSpecRows[0].TIME_INFORMATION == "Y")
            {
                //Date/Time
                col.FilterOperatorDefaultValue = Infragistics.Win.UltraWinGrid.FilterOperatorDefaultValue.GreaterThanOrEqualTo;
                // Date/time filters offer only equality and ordering operators, and they default
                // to "greater than or equal". A user can therefore pick a start moment and get
                // everything after it.
                col.FilterOperatorDropDownItems = Infragistics.Win.UltraWinGrid.FilterOperatorDropDownItems.Equals
                    | Infragistics.Win.UltraWinGrid.FilterOperatorDropDownItems.NotEquals
                    | Infragistics.Win.UltraWinGrid.FilterOperatorDropDownItems.GreaterThan
                    | Infragistics.Win.UltraWinGrid.FilterOperatorDropDownItems.GreaterThanOrEqualTo
                    | Infragistics.Win.UltraWinGrid.FilterOperatorDropDownItems.LessThan
                    | Infragistics.Win.UltraWinGrid.FilterOperatorDropDownItems.LessThanOrEqualTo;
                // "g" is the current culture's short date plus short time pattern, for example
                // "6/15/2009 1:45 PM" under en-US.
                col.Format = "g";
                col.FormatInfo = CultureInfo.CurrentCulture;

                // The mask takes both a date part and a time part, so the filter value can carry a
                // time of day and is not limited to a date.
                col.MaskInput = "{date} {time}";

            }
            else
            {
                // Date-only columns default to Equals and keep the grid's default operator list.
                col.FilterOperatorDefaultValue = Infragistics.Win.UltraWinGrid.FilterOperatorDefaultValue.Equals;
                col.FilterOperatorDropDownItems = Infragistics.Win.UltraWinGrid.FilterOperatorDropDownItems.Default;
                // "d" is the current culture's short date pattern, so no time of day is shown.
                col.Format = "d";
                col.FormatInfo = CultureInfo.CurrentCulture;

                col.MaskInput = "{date}";
            }
        }

        /// <summary>
        /// Add date format to Column
        /// </summary>
        /// <param name="col"></param>
        /// <param name="columnSpecRows"></param>
        public void AdjustDateFormatCell(UltraGridColumn col, WorklistSpec.WORKLIST_COLUMNRow[] columnSpecRows)
        {
            // Uses the same single-row TIME_INFORMATION test as AdjustDateFilterCell, but it
            // changes only the display format, culture and input mask. It leaves the column's
            // filter operators as they are. Each log call is guarded by IsDebugEnabled, so
            // String.Format runs only when debug logging is on.
            if (wlLogger.IsDebugEnabled) wlLogger.Debug(String.Format("Enter AdjustFormatCell, Column name: {0}", col.Key.ToString()));
            if (columnSpecRows != null && columnSpecRows.Length == 1 && !columnSpecRows[0].IsTIME_INFORMATIONNull()
                && columnSpecRows[0].TIME_INFORMATION == "Y")
            {
                //Date/Time
                if (wlLogger.IsDebugEnabled) wlLogger.Debug(String.Format("Column name: {0}, Format presenting: date + time ", col.Key.ToString()));
                col.Format = "g";
                col.FormatInfo = CultureInfo.CurrentCulture;

                col.MaskInput = "{date} {time}";

            }
            else
            {
                if (wlLogger.IsDebugEnabled) wlLogger.Debug(String.Format("Column name: {0}, Format presenting: date", col.Key.ToString()));
                col.Format = "d";
                col.FormatInfo = CultureInfo.CurrentCulture;

                col.MaskInput = "{date}";
            }
        }

        /// <summary>
        /// Runs when the delayed filter timer fires. It turns every changed filter cell into a
        /// controller filter entry, or removes the entry when the cell is blank. It then forces a
        /// fresh retrieval starting at page 1.
        /// </summary>
        private void tmrDelayedFilterRefresh_Tick(object sender, EventArgs e)
        {
            Logger.Log(123819);
            //If data is retrieving, do not retrieve filter data since (ftActive) will be null
            //It means that a user is typing the filter again.
            if (mRetrieveBusy) return;
            // A fresh retrievalTimeHash is created for the retrieval that this tick starts.
            retrievalTimeHash = new Hashtable();
            // The timer is disabled and disposed here, so this handler acts once per timer. The
            // rest of the method still reads the timer's Tag and ToString.
            tmrDelayedFilterRefresh.Enabled = false;
            tmrDelayedFilterRefresh.Dispose();
            // The wait cursor is put back in the finally block, so the early returns below also
            // restore the default cursor.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The user may still be typing in a filter cell that is not yet in mFilterCells.
                // In that case the FilterCellValueChanged handler is called with a new argument
                // object, and this tick stops without retrieving.
                if (ultraGrid1.ActiveCell is UltraGridFilterCell)
                {
                    UltraGridFilterCell ftActive = (UltraGridFilterCell)ultraGrid1.ActiveCell;
                    if (ftActive.EditorResolved.IsInEditMode)
                    {
                        //If the active cell is in edit mode and new typing text is exists
                        //We have to discard all edit
                        if (ftActive.EditorResolved.CurrentEditText.Length > 0)
                        {
                            if (!mFilterCells.Contains(ftActive))
                            {
                                ultraGrid1_FilterCellValueChanged(null, new FilterCellValueChangedEventArgs(ftActive, false));
                                return;
                            }
                        }
                    }
                }

                // When no filter cells are tracked and the Tag is still null, all filters are
                // cleared instead of running a filtered retrieval. The Tag is null only if no
                // earlier tick has reached the end of this method.
                if ((mFilterCells.Count == 0 && tmrDelayedFilterRefresh.Tag == null)
                    || tmrDelayedFilterRefresh.ToString() == "")
                {
                    ClearAllFilters(null, null);
                    return;
                }

                // Each tracked cell's Tag holds a bool that says whether the cell changed. Cells
                // marked false are skipped, so their earlier filter value stays in the controller
                // filter.
                foreach (UltraGridFilterCell filterCell in mFilterCells)
                {
                    if (!(bool)filterCell.Tag)//if the filter not been changed
                        continue;
                    else if (filterCell.Text.Trim() == string.Empty)
                    {
                        //Empty value
                        WorklistContainerHelper helper = new WorklistContainerHelper();
                        // The controller Filter is created on demand, so deleteFilterValue always
                        // gets a non-null filter to remove the column's value from.
                        if (((WorklistViewControllerForSiteWorklist)Controller).Filter == null)
                        {
                            ((WorklistViewControllerForSiteWorklist)Controller).Filter = new WorklistFilter();
                        }
                        helper.deleteFilterValue(((WorklistViewControllerForSiteWorklist)Controller).Filter, filterCell.Column.Key);

                    }
                    else
                    {
                        string filtervalue;
                        // The flags column is matched case-insensitively here. Its value comes
                        // from the editor's FilterCondition CompareValue while the cell is being
                        // edited and valid, and from the cell's Value otherwise. Every other
                        // column uses the displayed Text.
                        if (filterCell.Column.Key.ToLower() == "flags")
                        {
                            if (filterCell.IsInEditMode && filterCell.EditorResolved.IsValid
                                && filterCell.EditorResolved.Value != null && filterCell.EditorResolved.Value is FilterCondition)
                            {
                                filtervalue = ((FilterCondition)filterCell.EditorResolved.Value).CompareValue.ToString();
                            }
                            else
                            {
                                filtervalue = filterCell.Value.ToString();

                            }
                        }
                        else
                        {
                            filtervalue = filterCell.Text;

                        }
                        // The cell's own FilterOperator goes along with the value, so an operator
                        // chosen in the filter row, such as "greater than", is kept in the paged
                        // filter.
                        addPagedWLFilter(filterCell.Column, filtervalue, filterCell.FilterOperator, true);
                    }
                }

                // Setting the Tag records that a filter pass has finished. On later ticks the
                // check above will then not clear all filters just because mFilterCells is empty.
                tmrDelayedFilterRefresh.Tag = tmrDelayedFilterRefresh;
                WorklistViewControllerForSiteWorklist l_controller = (WorklistViewControllerForSiteWorklist)Controller;
                // The last-update time is reset to DateTime.MinValue and the page number to 1
                // before the retrieve tick handler is called directly. This makes the filtered
                // result start from the first page.
                l_controller.WorklistLastUpdate = DateTime.MinValue;
                l_controller.PageNumber = 1;
                tmrDelayWorkListRetrieve_Tick(sender, null);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        //Start the prindDialog
        private void itmPrint_Click(object sender, System.EventArgs e)
        {
            //Check to see if any Printer is available on the system
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                // With no installed printer, the click does nothing and shows no message.
                return;
            }
            // If no column is sorted, the print uses ascending SITE_WORKLIST_KEY as its sort.
            // AfterSortChange is detached while that sort is added, so its handler does not run
            // for this sort, and it is attached again right after.
            if (this.ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Count < 1)
            {
                ultraGrid1.AfterSortChange -= new BandEventHandler(ultraGrid1_AfterSortChange);
                this.ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Add("SITE_WORKLIST_KEY", false);
                ultraGrid1.AfterSortChange += new BandEventHandler(ultraGrid1_AfterSortChange);
            }
            // create the printer document
            UltraGridPrintDocument doc = new UltraGridPrintDocument();

            // set the document's grid
            doc.Grid = ultraGrid1;

            // set up print page settings
            doc.FitWidthToPages = 1;
            // The whole grid width is scaled to one landscape page. The margins are given in
            // hundredths of an inch: 5 left, 35 right, 5 top and 35 bottom.
            doc.DefaultPageSettings.Landscape = true;

            // we need extra padding for the printers
            doc.DefaultPageSettings.Margins = new Margins(5, 35, 5, 35);

            //Fit to pages
            using (WorklistPrintPreviewDialog previewDlg = new WorklistPrintPreviewDialog(this, doc))
            {
                // A loading screen covers the grid while the preview dialog is open, and app
                // styling is turned off so the print has a plain background. Both are undone after
                // ShowDialog returns.
                GuiHelper.HideWithLoadingScreen(this.ultraGrid1);
                // Disabling Styling to ensure temporary white background for printing patient history/worklist
                this.ultraGrid1.UseAppStyling = false;

                // These two print flags are set before the preview opens and set again to the same
                // values after it closes. The grid is left in that state once printing ends.
                FitAllColumnsToPrintPage = false;
                PrintOnlyVisibleRows = true;

                // Bring up the ultragrid print preview
                previewDlg.ShowDialog();

                FitAllColumnsToPrintPage = false;
                PrintOnlyVisibleRows = true;

                // Restore Styling
                this.ultraGrid1.UseAppStyling = true;
                r2Common.Utils.GuiHelper.RemoveLoadingScreen(this.ultraGrid1);
            }
        }

        /// <summary>
        /// Returns a copy of band 0's layout, made ready for Excel export. It copies the current
        /// sort order and column widths, gives hidden columns zero width, and fills in a visible
        /// band caption. As a side effect it sets UseAppStyling to false on the live grid, so the
        /// caller has to turn it back on.
        /// </summary>
        private UltraGridLayout SetupLayout()
        {
            try
            {
                Logger.Log(123821);// BaseWorkListControl::SetupLayout(), enter function.
                UltraGridLayout layout = new UltraGridLayout();

                layout = this.ultraGrid1.DisplayLayout.Bands[0].Layout.Clone();
                //====================================================
                // Setup sort information
                //====================================================

                foreach (UltraGridColumn sortColumn in this.ultraGrid1.DisplayLayout.Bands[0].SortedColumns)
                {
                    // Sorted columns are matched into the clone by Index, which relies on the
                    // clone having the same column order. An ascending indicator is added with
                    // descending=false, and any other indicator with descending=true. The group-by
                    // state is carried over.
                    bool isGroupBy = false;
                    if (sortColumn.IsGroupByColumn)
                    {
                        isGroupBy = true;
                    }
                    if (sortColumn.SortIndicator == SortIndicator.Ascending)
                    {
                        layout.Bands[0].SortedColumns.Add(layout.Bands[0].Columns[sortColumn.Index], false, isGroupBy);
                    }
                    else
                    {
                        layout.Bands[0].SortedColumns.Add(layout.Bands[0].Columns[sortColumn.Index], true, isGroupBy);
                    }
                }

                // Hidden columns are gathered first and changed in a second loop, so the column
                // collection is not changed while the loop walks it.
                var invisibleColumn = new List<UltraGridColumn>();
                //====================================================
                // Setup column visible and width information
                //====================================================
                foreach (UltraGridColumn col in layout.Bands[0].Columns)
                {
                    if (col.Hidden)
                    {
                        invisibleColumn.Add(col);
                    }
                    else
                    {
                        //Used to do this.. new layout loses your visible but newly receives #s based on current width method
                        layout.Bands[0].Columns[col.Index].Width = this.ultraGrid1.DisplayLayout.Bands[0].Columns[col.Index].Width;
                    }
                }

                foreach (UltraGridColumn unvisibleCol in invisibleColumn)
                {
                    // Width and MaxWidth are both set to 0, so hidden columns take up no space in
                    // the exported layout.
                    layout.Bands[0].Columns[unvisibleCol.Index].Width = 0;
                    layout.Bands[0].Columns[unvisibleCol.Index].MaxWidth = 0;
                }

                //====================================================
                // Build up the caption line
                //====================================================
                string parameterText = tsbRevealFilters.ToolTipText.Replace("\n", ":").Replace("\t", " ");
                // The filter tooltip becomes the caption suffix. Newlines turn into ":", tabs into
                // spaces and apostrophes are removed. For example, "Filters\nStatus\tOpen" becomes
                // " (Filters:Status Open)", and an empty tooltip adds nothing.
                if (parameterText.Contains("'"))
                {
                    parameterText = parameterText.Replace("'", "");
                }
                if (parameterText.Length > 0)
                {
                    parameterText = " (" + parameterText + ")";
                }

                // The subtitle is the long date, two spaces and the short time, followed by a long
                // run of spaces that separates it from the title.
                String subtitle = DateTime.Now.ToLongDateString() + "  " + DateTime.Now.ToShortTimeString()
                                        + "                                       ";
                Control itsParent = this.Parent;
                // Inside patient history, the title is the patient's full name by default. If a
                // ContextAwareForm above the PatientHistory has non-empty Text, that text is used
                // instead, inside the translated "Patient History - {0}" pattern.
                if (this.Parent is Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory)
                {
                    string title = CurrentContext.PatientFullName;

                    itsParent = itsParent.Parent;
                    while (itsParent != null && !(itsParent is ContextAwareForm))
                    {
                        itsParent = itsParent.Parent;
                    }
                    if (itsParent is ContextAwareForm && itsParent.Text.Length > 0)
                        title = itsParent.Text;
                    layout.Bands[0].Header.Caption = subtitle
                                                     + string.Format(GUIIntercept.ApplyTranslation("Patient History - {0}"), title)
                                                     + " " + parameterText;
                }
                else
                {
                    // Outside patient history, the direct parent control's Text is used as the
                    // title.
                    layout.Bands[0].Header.Caption = subtitle
                                                     + itsParent.Text
                                                     + parameterText;
                }
                // The band header is made visible so the caption is part of the export layout.
                layout.Bands[0].HeaderVisible = true;
                this.ultraGrid1.UseAppStyling = false;
                return layout;
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so the export that called this method
                // fails as well.
                Logger.Log(123826, ex); // BaseWorkListControl::SetupLayout(), cached unhandled .NET exception
                throw;
            }
        }

        /// <summary>
        /// Acts only when the active cell's column data type name equals
        /// sDATETIME_COL_DATATYPE_NAME. For any other column the error event is left unchanged.
        /// </summary>
        private void ultraGrid1_CellDataError(object sender, CellDataErrorEventArgs e)
        {
            Logger.Log(123815);
            //Suppress error message if data type is DateTime.
            if (sender is UltraGrid && sDATETIME_COL_DATATYPE_NAME == ((UltraGrid)sender).ActiveCell.Column.DataType.Name)
            {
                // The error is quietly accepted when the column's first filter condition is a
                // calendar date condition whose CompareValue parses as a date. In that case
                // editing ends and the typed value is not rolled back.
                if (((UltraGrid)sender).DisplayLayout.Bands[0].ColumnFilters[((UltraGrid)sender).ActiveCell.Column].FilterConditions.Count > 0)
                {
                    DateTimeCalendarFilterCondition calendarFilter =
                                ((UltraGrid)sender).DisplayLayout.Bands[0].ColumnFilters[((UltraGrid)sender).ActiveCell.Column].FilterConditions[0] as DateTimeCalendarFilterCondition;
                    if (calendarFilter != null)
                    {
                        // The starting value is only a placeholder, because TryParse overwrites
                        // it.
                        DateTime convertedVal = DateTime.Now;
                        if (DateTime.TryParse(calendarFilter.CompareValue.ToString(), out convertedVal))
                        {
                            e.RaiseErrorEvent = false;
                            e.RestoreOriginalValue = false;
                            e.StayInEditMode = false;
                            return;
                        }
                    }
                }
                // In every other case a message box is shown, the original value is restored, and
                // the user stays in the cell to correct it.
                MessageBoxCS.Show("Invalid date.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                e.RaiseErrorEvent = false;
                e.RestoreOriginalValue = true;
                e.StayInEditMode = true;
            }

        }

        /// <summary>
        /// Keeps a context menu inside the shell window's right edge. For example, with shellLeft
        /// 0, shellWidth 1000, a menu 200 wide and a Left of 850, 850 is greater than 800, so Left
        /// becomes 1000 - 204 = 796, 4 pixels inside the edge. Menus are never moved in any other
        /// direction.
        /// </summary>
        private void setMenuPosition(ContextMenuStrip aMenu)
        {
            int shellWidth = RISShellView.getInstance().Size.Width;
            int shellLeft = RISShellView.getInstance().Left;

            if (aMenu.Left > shellLeft + shellWidth - (aMenu.Width))
            {
                aMenu.Left = shellLeft + shellWidth - (aMenu.Width + 4);
            }
        }

        private void myViewsContextStripNewView_Opened(object sender, EventArgs e)
        {
            setMenuPosition(myViewsContextStripNewView);
        }

        private void contextStripMyViews_Opened(object sender, EventArgs e)
        {
            setMenuPosition(contextStripMyViews);
        }

        private void contextMenuStripGridHeader_Opened(object sender, EventArgs e)
        {
            // The "remove sort" item is shown only when the column that was clicked is currently
            // in the band's sort list.
            string lKey = mMouseClickedColumn.Key;
            removeSortToolStripMenuItem.Visible = ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Exists(lKey);
            setMenuPosition(contextMenuStripGridHeader);
        }

        private void contextMenuFilterRow_Opened(object sender, EventArgs e)
        {
            setMenuPosition(contextMenuFilterRow);
        }

        private void contextMenuStripGroupViews_Opened(object sender, EventArgs e)
        {
            setMenuPosition(contextMenuStripGroupViews);
        }

        private void contextMenuStripNavBar_Opened(object sender, EventArgs e)
        {
            setMenuPosition(contextMenuStripNavBar);
        }

        /// <summary>
        /// A new exporter is created on each click. Its BeginExport and CellExporting handlers are
        /// attached here, then detached and the exporter disposed in the finally block.
        /// </summary>
        private void exportToExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(123814);
            UltraGridExcelExporter ultraGridExcelExporter1 = new UltraGridExcelExporter();

            ultraGridExcelExporter1.BeginExport += ultraGridExcelExporter1_BeginExport;
            ultraGridExcelExporter1.CellExporting += ultraGridExcelExporter1_CellExporting;

            // The suggested file name comes from the parent form's title, or "export" when there
            // is no parent form, and is cleaned by CreateValidFileName.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog
                                                 {
                                                     Filter = "XLS|*.xls",
                                                     FileName = CreateValidFileName((ParentForm == null ? "export" : ParentForm.Text), "xls")
                                                 };

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The current layout is copied before the export layout is loaded. The finally
                // block reloads this copy and turns styling back on, even if Export throws.
                UltraGridLayout l_layout = this.ultraGrid1.DisplayLayout.Bands[0].Layout.Clone();

                string l_strFilename = saveFileDialog1.FileName;
                bool openExcel = false;
                // The user is asked whether to open the file before the export runs, and the
                // answer is acted on only after the export finishes.
                if (MessageBoxCS.Show(
                        string.Format(GUIIntercept.ApplyTranslation("Would you like to view the Excel file?"), l_strFilename),
                        "Vue RIS", MessageBoxButtons.YesNo, false) == DialogResult.Yes)
                {
                    openExcel = true;
                }
                // The export layout is kept in tmpLayoutForExcelExport and loaded into the live
                // grid, so the exporter writes the caption, sort order and hidden-column widths
                // that SetupLayout prepared.
                tmpLayoutForExcelExport = SetupLayout();
                this.ultraGrid1.DisplayLayout.Bands[0].Layout.Load(tmpLayoutForExcelExport, PropertyCategories.All);
                try
                {
                    ultraGridExcelExporter1.Export(ultraGrid1, l_strFilename);
                }
                finally
                {
                    this.ultraGrid1.DisplayLayout.Bands[0].Layout.Load(l_layout, PropertyCategories.All);
                    this.ultraGrid1.UseAppStyling = true;

                    ultraGridExcelExporter1.BeginExport -= ultraGridExcelExporter1_BeginExport;
                    ultraGridExcelExporter1.CellExporting -= ultraGridExcelExporter1_CellExporting;

                    ultraGridExcelExporter1.Dispose();
                }

                if (openExcel)
                {
                    // Starting the file path opens the .xls with the program the system associates
                    // with that file type.
                    Process viewExcel = Process.Start(l_strFilename);
                }
            }
        }

        /// <summary>
        /// Trims the title and strips every character that is invalid in a file name or path. A
        /// result longer than 160 characters is cut to its first 156, so with ".xls" added the name
        /// is at most 160 characters. For example, a 200-character title gives 156 + 4 = 160.
        /// </summary>
        private string CreateValidFileName(string title, string extension)
        {
            string fileName = title.Trim();
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c.ToString(), "");
            }
            foreach (char c in Path.GetInvalidPathChars())
            {
                fileName = fileName.Replace(c.ToString(), "");
            }
            if (fileName.Length > 160) fileName = fileName.Remove(156);
            return fileName + "." + extension;
        }

        private void ultraGridExcelExporter1_RowExporting(object sender, RowExportingEventArgs e)
        {
        }

        private void ultraGridExcelExporter1_HeaderCellExporting(object sender, HeaderCellExportingEventArgs e)
        {
        }

        private void ultraGridExcelExporter1_HeaderRowExporting(object sender, HeaderRowExportingEventArgs e)
        {
        }

        /// <summary>
        /// Runs for each exported cell. The column whose caption matches the translated "Flags" is
        /// hidden in the worksheet. Column 0 keeps Excel's own width.
        /// </summary>
        private void ultraGridExcelExporter1_CellExporting(object sender, CellExportingEventArgs e)
        {
            if (e.GridColumn.Header.Caption == GUIIntercept.ApplyTranslation("Flags"))
            {
                e.CurrentWorksheet.Columns[e.CurrentColumnIndex].Hidden = true;
            }
            else if (e.CurrentColumnIndex != 0) //Column with index 0 is the column Site Worklist Key and I want it to be as wide as the content.
            {
                // For other columns wider than 20 grid units, the worksheet width is the grid
                // width × 50, so a column 120 wide becomes 6000. The inequality check sets the
                // width once per column, on the first cell whose text is longer than one
                // character. Decimal columns also get the "0" number format at that point.
                int width = e.GridColumn.Width * 50;
                if (e.GridColumn.Width > 20)
                {
                    if (e.Value != null && e.Value.ToString().Length > 1 && e.CurrentWorksheet.Columns[e.CurrentColumnIndex].Width != width)
                    {
                        //fix #21821, <- some number are stored in Excel sheet as int or decimal.
                        IWorksheetCellFormat format = e.CurrentWorksheet.Columns[e.CurrentColumnIndex].CellFormat;
                        if (e.GridColumn.DataType.Equals(typeof(Decimal)))
                        {
                            format.FormatString = "0";
                        }
                        e.CurrentWorksheet.Columns[e.CurrentColumnIndex].Width = width;
                    }
                }
            }
        }

        private void ultraGridExcelExporter1_BeginExport(object sender, BeginExportEventArgs e)
        {
            // Worksheet rows are zero-based, so index 1 makes the second worksheet row bold.
            e.CurrentWorksheet.Rows[1].CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
        }

        /// <summary>
        /// The patient record folder icon was added for easy access to the patient history.
        /// Launch the patient history when the icon is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbLoadPatientHistory_Click(object sender, EventArgs e)
        {
            // When this control sits inside a PatientHistory, the click is handed to that parent's
            // PatientHistory_Load. Otherwise the worklist retrieval is started.
            Logger.Log(123813);
            if (this.Parent is Main_Components.PatientHistory.PatientHistory)
            {
                ((Main_Components.PatientHistory.PatientHistory)this.Parent).PatientHistory_Load(this, e, true);
                return;
            }

            startWorklistRetrieve(this, null);
        }

        /// <summary>
        /// Handles "VisibleChanged" event for the UltraExpandablegroup which is the parent of the patient picture control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UltraExpandableGroupBoxPanel1_VisibleChanged(object sender, EventArgs e)
        {
            // Acts only when the sender is the expandable panel and pictureBox1 is visible.
            // Configuration decides between the current patient picture and the worklist spec's
            // icon.
            UltraExpandableGroupBoxPanel parentExpanGroupBox = sender as UltraExpandableGroupBoxPanel;

            if (parentExpanGroupBox != null)
            {
                if (this.pictureBox1.Visible) //picture control is visible
                {
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).UsePatientPictureAsPatientSummaryImage)
                    {
                        //if the user want to use patient picture as "Patient summary image" in the worklist then update it with current patient picture.
                        UpdatePatientPicture();
                    }
                    else
                    {
                        // The spec icon is loaded only while no image is set, so after an icon is
                        // shown, later visibility changes do not reload it.
                        if (pictureBox1.Image == null)
                        {
                            WorklistSpec.WORKLIST_SPECRow wlSpecRow = WorkListLib.GetWorklistSpecByKey(Controller.WLSpecKey);
                            if (wlSpecRow == null)
                            {
                                //There's no reason to get better than this.
                                LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName).Error(
                                    String.Format("UltraExpandableGroupBoxPanel1_VisibleChanged. Error - Can not find WORKLIST_SPECRow. WLSpecLey:{0}",
                                    Controller.WLSpecKey));
                            }
                            else
                            {
                                if (!wlSpecRow.IsWORKLIST_ICONNull())
                                {
                                    try
                                    {
                                        MemoryStream ms;
                                        ms = new MemoryStream(wlSpecRow.WORKLIST_ICON);
                                        Bitmap im;
                                        // The pixels are copied into a second Bitmap. A GDI+
                                        // bitmap built from a stream needs that stream to stay
                                        // open, so the copy lets the MemoryStream be closed
                                        // afterwards.
                                        using (Bitmap streamBitmap = new Bitmap(ms))
                                        {
                                            im = new Bitmap(streamBitmap);
                                        }
                                        ms.Close();
                                        ms.Dispose();
                                        ms = null;
                                        this.setPicture(im);
                                    }
                                    catch (Exception ex)
                                    {
                                        LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName).Error(
                                                    String.Format(
                                                    "UltraExpandableGroupBoxPanel1_VisibleChanged. Error - Can not load patient picture from MemoryStream. Setting null as patient picture. WLSpecKey:{0}",
                                                    Controller.WLSpecKey),
                                                    ex);
                                        // When the icon bytes cannot be read as an image, the
                                        // error is logged with the spec key and the picture is
                                        // cleared.
                                        this.setPicture(null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion event Handlers

        #region r2Common.Controls.IComponents Members

        /// <summary>
        /// Exposes the designer's components container as required by IComponents.
        /// </summary>
        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }

        #endregion

        /// <summary>
        /// Calls FlagCreator for every row in the grid's Rows collection except group-by rows,
        /// passing the controller's string form.
        /// </summary>
        internal void RefreshFlagIcons()
        {
            foreach (UltraGridRow row in ultraGrid1.Rows)
            {
                if (!(row is UltraGridGroupByRow))
                {
                    FlagCreator.getInstance().getImageToDisplay(row, mController.ToString());
                }
            }
        }

        private void ultraGrid1_BackColorChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removes the clicked column from the sort. The Exists check means a click on an unsorted
        /// column changes nothing.
        /// </summary>
        private void removeSortToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(123799);

            string lKey = mMouseClickedColumn.Key;
            if (ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Exists(lKey))
            {
                ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Remove(lKey);
            }
        }

        /// <summary>
        /// Cancels only the grid error whose text exactly matches the invalid-editor-value message.
        /// Any other error text is handled as the grid normally would.
        /// </summary>
        private void remove_DataError(object sender, Infragistics.Win.UltraWinGrid.ErrorEventArgs e)
        {
            if (e.ErrorText == "Unable to update the data value: Value in the editor is not valid.")
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Walks band 0's columns. The "flags" column (case-sensitive here) gets flag sort and
        /// group-by comparers plus an evaluator, but only when it has no sort comparer yet. Every
        /// other column gets UltraGridComparer when the empty-first setting is on or the controller
        /// is a pageable site-worklist controller. Otherwise its comparer is left alone.
        /// </summary>
        public void SetSortComparer()
        {
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn c in this.ultraGrid1.DisplayLayout.Bands[0].Columns)
            {
                if (c.Key == "flags")
                {
                    if (c.SortComparer == null)
                    {
                        c.SortComparer = new FlagComparer();
                        c.GroupByComparer = new FlagComparer();
                        c.GroupByEvaluator = new FlagEvaluator();
                    }
                }
                else if (((SystemConfiguration)GUIConfiguration.getInstance()).SortWorklistColumnsEmptyFirst
                    || (this.Controller is Velneto.LandeTor.UI.Main_Components.WorkList.Controller.WorklistViewControllerForSiteWorklist
                        && (this.Controller as Velneto.LandeTor.UI.Main_Components.WorkList.Controller.WorklistViewControllerForSiteWorklist).Pageable == true))
                {
                    c.SortComparer = new UltraGridComparer();
                }
            }
        }
    }
}
