using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.util;
using System.Linq;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Forms;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Infragistics.Documents.Excel;
using log4net;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
    {
        #region Private Event Handlers
        private void ultraGrid1_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            Logger.Log(123803m);

            string vilaRawFilterRowDisplay = "";


            foreach (var ugc in ultraGrid1.DisplayLayout.Bands[0].Columns)
            {
                // if the datatype is Datetime, change it to DateTimeCalendarFilterCondition and save to filter conditions
                // This solves on the issue where: When using custom filter conditions containing a date, no reveal data
                //                                 is shown in the reveal filters dropdown (only shows when Equal condition                            is used)
                // we are checking for the datatype of the columns and changing accordingly to let the custom filter
                // button know that it contains columns of the DateTime datatype
                if (sDATETIME_COL_DATATYPE_NAME == ugc.DataType.Name)
                {
                    // A plain date condition is swapped for a DateTimeCalendarFilterCondition. The
                    // operator and compare value are kept, so the filter result stays the same.
                    var filterCondUGC = ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc];

                    if (filterCondUGC.FilterConditions.Count > 0)
                    {
                        if (!(filterCondUGC.FilterConditions[0] is DateTimeCalendarFilterCondition))
                        {
                            var newFilterCond = new DateTimeCalendarFilterCondition(ugc, filterCondUGC.FilterConditions[0].ComparisionOperator, filterCondUGC.FilterConditions[0].CompareValue);

                            // The old conditions are cleared before the replacement is added, so
                            // the column holds only the single rebuilt condition.
                            ControlHelper.ClearControlsWithDispose(filterCondUGC.FilterConditions);
                            filterCondUGC.FilterConditions.Add(newFilterCond);
                        }
                    }
                }

                //if the column is flags the filter condition must be cast from hostvalue it stores to its
                //Signaure key to be readable by the reveal filter button
                if (ugc.Key == "flags")
                {
                    var flagsFilterCond = ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc];

                    if (flagsFilterCond.FilterConditions?.Count > 0)
                    {

                        var tmpFilterCond = flagsFilterCond.FilterConditions[0] as FlagFilterCondition;

                        if (tmpFilterCond != null)
                        {
                            // The flags condition is rebuilt from its FlagSignature. This lets the
                            // reveal text list flag names instead of the raw stored number.
                            var newFilterCond = new FlagFilterCondition(ultraGrid1.DisplayLayout.Bands[0].Columns["flags"], flagsFilterCond.FilterConditions[0].ComparisionOperator, tmpFilterCond.FlagSignature);

                            ControlHelper.ClearControlsWithDispose(flagsFilterCond.FilterConditions);
                            flagsFilterCond.FilterConditions.Add(newFilterCond);
                        }

                    }
                }
            }                                

            // For showing the filters in a tooltip
            for (int i = 0; i < ultraGrid1.DisplayLayout.Bands[0].ColumnFilters.Count; i++)
            {
                string sFilterConditions = string.Empty;
                foreach (FilterCondition filterCond in ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[i].FilterConditions)
                {
                    // The first condition of a column starts with the caption and operator, for
                    // example "Status equals". Each later condition starts with the column's
                    // translated logical operator, such as "or".
                    if (sFilterConditions.Length > 0)
                        sFilterConditions += string.Format(" {0}\t",
                            GUIIntercept.ApplyTranslation(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[i].LogicalOperator.ToString()).ToLower());
                    else
                        sFilterConditions += string.Format("{0} {1}\n\t",
                            filterCond.Column.Header.Caption,
                            GUIIntercept.ApplyTranslation(filterCond.ComparisionOperator.ToString()).ToLower());


                    // A null compare value is shown as the translated word "Blank".
                    if (filterCond.CompareValue == null)
                        sFilterConditions += " "+GUIIntercept.ApplyTranslation("Blank");
                    //deal with flags differently since the columnfilter is actually a long
                    else if (filterCond.Column.Key.ToLower() == "flags")
                    {
                        try
                        {
                            // If the condition is not a FlagFilterCondition, the cast throws. The
                            // exception is logged, and the tooltip is still built from the other
                            // columns.
                            var flagSig = ((FlagFilterCondition)filterCond).FlagSignature;     
                            foreach (FlagCreator.Flag aFlag in FlagCreator.getInstance().FLAG_COLLECTION.Flags.Values)
                            {
                                // Flags with signature 0 are left out of the listed names.
                                if (aFlag.Signature != 0)
                                {
                                    if (FlagCreator.getInstance().IsFlagSet(flagSig, aFlag.Signature))
                                    {
                                        sFilterConditions += aFlag.Name + "\n\t";
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (newLogger.IsErrorEnabled)
                                newLogger.Error("Exception occured while converting a flag to a string", ex);
                        }
                    }
                    else
                        sFilterConditions += " " + filterCond.CompareValue;
                }

                // A newline separates columns only when both the text so far and this column's
                // text are non-empty. Columns without conditions therefore add no blank lines.
                if (vilaRawFilterRowDisplay.Length > 0 && sFilterConditions.Length > 0)
                {
                    vilaRawFilterRowDisplay += "\n";
                }
                vilaRawFilterRowDisplay += sFilterConditions;
            }
            //override the tooltip text if filters are applied
            if (vilaRawFilterRowDisplay != "")
            {
                //show the clear filters icon in the offset toolstrip panel
                this.tsbClearFilters.Visible = true;
                // Non-empty text means at least one condition exists, so the clear and reveal
                // controls are shown.
                this.tsbRevealFilters.Visible = true;
                this.clearAllFiltersToolStripMenuItem.Visible = true;
                this.tsbRevealFilters.ToolTipText = vilaRawFilterRowDisplay;
            }
            else
            {
                // Restore original color of row selection                
                ultraGrid1.DisplayLayout.Override.FilterRowAppearance.BackColor = OriginalSelectedColor;

                // Hide the clear filters icon in the offset toolstrip panel
                this.tsbClearFilters.Visible = false;
                // With no filters left, the date columns go back to the default operand style that
                // the custom date filter had replaced.
                this.tsbRevealFilters.Visible = false;
                this.clearAllFiltersToolStripMenuItem.Visible = false;
                foreach (var ugc in ultraGrid1.DisplayLayout.Bands[0].Columns)
                {
                    if (sDATETIME_COL_DATATYPE_NAME == ugc.DataType.Name)
                    {
                      ugc.FilterOperandStyle = FilterOperandStyle.Default;
                    }
                }

                this.tsbRevealFilters.ToolTipText = "";
            }

            //Sanity check: if no rows are selected and filtering out everything, select the first row
            //(if there are any rows)
            if (this.ultraGrid1.ActiveRow != null && this.ultraGrid1.ActiveRow.VisibleIndex < 0)
            {
                this.ultraGrid1.Selected.Rows.Clear();
                for (int i = 0; i < this.ultraGrid1.Rows.Count; i++)
                {
                    if (!this.ultraGrid1.Rows[i].IsFilteredOut)
                    {

                        this.ultraGrid1.Rows[i].Selected = true;
                        this.ultraGrid1.Rows[i].Activate();
                        // The selection handler is called directly so the selected keys follow the
                        // newly activated row.
                        ultraGrid1_AfterSelectChange_1(this, null);
                        break;
                    }
                }

                //if active row was not changed (because there aren't any rows visible after the filter) then
                //clear out the selected worklist keys list.
                if (this.ultraGrid1.Selected.Rows.Count == 0)
                {
                    // No visible row could be selected, so the stored keys are cleared. They must
                    // not keep pointing at hidden rows.
                    newSelectedWorklistKeys.Clear();                  
                }
            }

            // Counts are refreshed after the selection is fixed, so the selected count matches the
            // grid.
            this.showRowCount();

            //toogle the view for if my view is set, the user made a change and varify the _myView property is still set True
            //if it is set to false the toogleMyViewButtonsVisualFeatures() shall verify its state to confirm it is super important
            //that this call is made...
            if (sender != "MyView") toggleMyViewButtonsVisualFeatures("");

            if (OnAfterRowFilterChangedCompleted != null)
            {
                // Listeners are told only after the tooltip, selection and counts are all updated.
                this.OnAfterRowFilterChangedCompleted(this.ultraGrid1, null);
            }
        }

        // verify if any filters applied in the worklist
        private bool IsFilterApplied()
        {
            foreach (var ugc in ultraGrid1.DisplayLayout.Bands[0].Columns)
            {
               if (ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions.Count > 0)
               {
                   return true;
               }
            }
            return false;
        }
        #endregion

        #region Public Methods

        public void showRowCount()
        {
            // Group-by header rows are excluded from both the visible count and the total.
            int visibleRowCount = this.ultraGrid1.Rows.FilteredInNonGroupByRowCount;
            int rowCount = ultraGrid1.Rows.GetAllNonGroupByRows().Count();
            bool isFilterApplied = IsFilterApplied();
            string viewDetails = "";
            if (visibleRowCount > 0)
            {
                // If the first selected row is a group-by row, the selected count is shown as 0.
                int selectedRowCount = (this.ultraGrid1.Selected.Rows.Count > 0 && !this.ultraGrid1.Selected.Rows[0].IsGroupByRow) ? this.ultraGrid1.Selected.Rows.Count : 0;
                if (!isFilterApplied)
                {
                    // when filter not applied display "Selected: 1 [total: 2]"
                    viewDetails = string.Format(GUIIntercept.ApplyTranslation("Selected: {0} [total: {1}]"), selectedRowCount, rowCount);
                }
                else
                {
                    //when filter is applied then 4 cases possible
                    // when single row is visible -- "1 row, selected: 1 [total: 2]"
                    // when multiple rows are visible -- "2 rows, selected: 1 [total: 2]"
                    // when single/multiple rows are visible and selected clicked -- "3 rows, selected: 3 [total: 2]"
                    // if single/multiple rows are not selected after row is clicked -- "0 rows, selected: 0 [total: 2]"
                    viewDetails = string.Format(GUIIntercept.ApplyTranslation((visibleRowCount == 1) ? "{0} row, selected: {1} [total: {2}]" : "{0} rows, selected: {1} [total: {2}]"), visibleRowCount, selectedRowCount, rowCount);
                }

                // If this is a site worklist, display paged info
                if (this.Parent is Velneto.LandeTor.UI.Main_Components.WorkList.BaseWorkListForm && Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                {
                    WorklistViewControllerForSiteWorklist wvc = (WorklistViewControllerForSiteWorklist)Controller;

                    // A page number of 0 leaves the unpaged text built above in place.
                    if (wvc.PageNumber > 0)
                    {
                        // Worked example: page 3 with 50 rows per page gives rows 101 to 150. If
                        // the worklist has only 120 rows, last is cut to 120.
                        int first = (wvc.PageNumber - 1) * wvc.RowsPerPage + 1;
                        int last = wvc.PageNumber * wvc.RowsPerPage;

                        if (last > wvc.RowCount)
                        {
                            last = wvc.RowCount;
                        }

                        // With a filter and a single page, only the filtered count is shown
                        // without a total. With several pages, the range against the full row
                        // count is shown.
                        if (isFilterApplied)
                        {
                            //when paged two cases possible
                            //if no of pages is > 1 -- "Rows 1 to 50 of 505 [selected: 1]"
                            //if no of pages is = 1 -- "0 row, selected:0" or " 1 rows, selected: 1" etc.... already done above
                            if (wvc.PageCount > 1)
                            {
                                viewDetails = string.Format(GUIIntercept.ApplyTranslation("Rows {0} to {1} of {2}, selected: {3}"), first, last, wvc.RowCount, selectedRowCount);
                            }
                            else
                            {
                                viewDetails = string.Format(GUIIntercept.ApplyTranslation((visibleRowCount == 1) ? "{0} row, selected: {1}" : "{0} rows, selected: {1}"), visibleRowCount, selectedRowCount);
                            }
                        }
                        else
                        {
                            //when filter not applied and paged "Rows 1 to 2 , selected: 1 [total: 2]"
                            viewDetails = string.Format(GUIIntercept.ApplyTranslation("Rows {0} to {1}, selected: {2} [total: {3}]"), first, last, selectedRowCount, wvc.RowCount);
                        }
                    }
                }
            }
            else
            {
                viewDetails = GUIIntercept.ApplyTranslation("No rows to display");
            }

            // Inside patient history, the count goes into that window's title. Everywhere else it
            // goes to the shell status bar.
            if (this.Parent is PatientHistory)
            {
                if ((this.Parent as PatientHistory).ParentForm is RISShellView)
                {
                    RISShellView.getInstance().updatePatientHistoryTitle(string.Format(GUIIntercept.ApplyTranslation("Patient History - {0}"), viewDetails));
                }
                else if ((this.Parent as PatientHistory).ParentForm is ContextAwareForm)
                {
                    ((this.Parent as PatientHistory).ParentForm as ContextAwareForm).updatePatientHistoryTitle(string.Format(GUIIntercept.ApplyTranslation("Patient History - {0}"), viewDetails));
                }
            }
            else
            {
                RISShellView.getInstance().StatusBarUpdate(viewDetails, (int)Velneto.LandeTor.r2Common.eStatusUpdate.DataUpdate, false);
            }
        }

        public int getStatCasesCount()
        {
            Logger.Log(123804m);

            int caseCount = 0;
            string statColumn = Controller.StatColumn;
            string statValue = Controller.StatValue;

            // If the stat column or stat value is empty, or the column is absent, no filter is
            // applied and 0 is returned.
            if (!statColumn.Equals(string.Empty) && !statValue.Equals(string.Empty) && ultraGrid1.DisplayLayout.Bands[0].Columns.Exists(statColumn))
            {
                // The selection handler is detached while a temporary filter is added and removed.
                // This keeps the selected case from changing as rows are filtered.
                EventHelper.UnRegisterEvent(ultraGrid1, "AfterSelectChange", new AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange_1)); // so that selected case id is not changed

                var newFilter = new FilterCondition(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[statColumn].Column, FilterComparisionOperator.Equals, statValue);
                ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[statColumn].FilterConditions.Add(newFilter);

                // The count includes any user filters already on the grid, so only stat rows that
                // are currently filtered in are counted.
                caseCount = ultraGrid1.Rows.FilteredInRowCount;

                // The temporary condition is removed at once, leaving the user's own filters as
                // they were.
                ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[statColumn].FilterConditions.Remove(newFilter);

                EventHelper.RegisterEvent(ultraGrid1, "AfterSelectChange", new AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange_1));
            }

            Logger.Log(123804m, caseCount);

            return caseCount;
        }

        private void tsbRevealFilters_Click(object sender, EventArgs e)
        {

            string filterDetails = this.tsbRevealFilters.ToolTipText;
            // Apostrophes are stripped from the text before it is shown in the message box.
            if (filterDetails.Contains("'"))
                filterDetails = filterDetails.Replace("\'", "");
            MessageBoxCS.Show(filterDetails, GUIIntercept.ApplyTranslation("Reveal Filters"), false);
        }
        #endregion

        #region custom filters for the ultragrid
        private void customFilterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(123805m);

            UltraGridColumn ugc = customFilterToolStripMenuItem.Tag as UltraGridColumn;
            List<FilterCondition> fcList = new List<FilterCondition>();

            bool initDate = true;
            //initDate if there exists an existing filter condition assign initDate = false and
            //populate a list of the existing filters  
            if (ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions.Count > 0)
            {
                // A calendar condition with Version 0 comes from the operator dialog below, so it
                // reopens there. Any other version goes to CustomDateFilterForm along with its
                // current conditions.
                var fco = ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions[0] as DateTimeCalendarFilterCondition;

                if (fco != null)
                {
                    if (fco.Version != 0)
                    {
                        foreach (FilterCondition f in ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions)
                        {
                            fcList.Add(f);
                        }
                    }
                    else
                        initDate = false;
                }
            }
            
            // When initDate is true, fcList is empty unless an earlier CustomDateFilterForm
            // condition was found.
            if (initDate)
            {
                //open custom filter dialog with the existing filter as an option
                using (CustomDateFilterForm filter = new CustomDateFilterForm(ugc, fcList, true))
                {
                    //open the new dialog when OK is clicked
                    if (filter.ShowDialog() == DialogResult.OK)
                    {

                        //delete the existing filter
                        ControlHelper.ClearControlsWithDispose(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions);

                        //insert the new filter
                        if (filter.FilterConditions.Count > 0)
                        {
                            // OK with an empty list simply clears the column's filter and restores
                            // the default operand style.
                            foreach (FilterCondition fc in filter.FilterConditions)
                            {
                                ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions.Add(fc);
                            }
                            ugc.FilterClearButtonVisible = DefaultableBoolean.True;
                            ugc.FilterOperandStyle = FilterOperandStyle.None;

                            ugc.FilterClearButtonVisible = DefaultableBoolean.True;
                            ugc.FilterOperandStyle = FilterOperandStyle.Disabled;
                            ugc.FilterClearButtonVisible = DefaultableBoolean.True;

                        }
                        else
                            ugc.FilterOperandStyle = FilterOperandStyle.Default;

                        // call the method if any filters are applied or not
                        ultraGrid1_AfterRowFilterChanged(null, null);

                        // if this worklist is pageable, refresh the worklist
                        if (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                        {
                            // A pageable worklist is reloaded so that every page reflects the
                            // changed filter, not only the rows now on screen.
                            ((WorklistViewControllerForSiteWorklist)Controller).PageNumber = 1;
                            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                        }

                    }
                }
            }
            else
            {
                using (DateTimeRowFilterDialog dtrf_d = new DateTimeRowFilterDialog())
                {
                    // Existing conditions are handed to the dialog only when this column already
                    // holds a custom filter, which is shown by a non-default operand style.
                    // Otherwise the dialog starts empty.
                    if (ugc.FilterOperandStyle != FilterOperandStyle.Default)
                    {
                        dtrf_d.mFilterConditions = new List<FilterCondition>();
                        foreach (FilterCondition f in ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions)
                        {
                            dtrf_d.mFilterConditions.Add(f);
                        }
                    }
                    dtrf_d.mUGC = ugc;
                    if (dtrf_d.ShowDialog() == DialogResult.OK)
                    {
                        
                        //delete the existing filter
                        ControlHelper.ClearControlsWithDispose(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions);

                        //insert the new filter
                        if (dtrf_d.mFilterConditions.Count > 0)
                        {
                            foreach (FilterCondition fc in dtrf_d.mFilterConditions)
                            {
                                //change to DateTimeCalendarDilterConditions if not already one everytime
                                //a user changes their filter for nonGrouped data to accomodate with the
                                //GroupBy scenario

                                DateTimeCalendarFilterCondition dtcFc = new DateTimeCalendarFilterCondition(fc.Column, fc.ComparisionOperator, fc.CompareValue);

                                ///for custom filter operator property for new filters
                                dtcFc.Version = 0;

                                ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions.Add(dtcFc);
                            }
                            ugc.FilterClearButtonVisible = DefaultableBoolean.True;
                            ugc.FilterOperandStyle = FilterOperandStyle.None;

                            ugc.FilterClearButtonVisible = DefaultableBoolean.True;
                            ugc.FilterOperandStyle = FilterOperandStyle.Disabled;
                            ugc.FilterClearButtonVisible = DefaultableBoolean.True;

                        }
                        else
                            ugc.FilterOperandStyle = FilterOperandStyle.Default;

                        // call the method if any filters are applied or not
                        ultraGrid1_AfterRowFilterChanged(null, null);

                        // if this worklist is pageable, refresh the worklist
                        if (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                        {
                            ((WorklistViewControllerForSiteWorklist)Controller).PageNumber = 1;
                            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                        }

                    }
                }            
            }
        }

        private void remmoveCustomFilterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(123806m);

            UltraGridColumn ugc = remmoveCustomFilterToolStripMenuItem.Tag as UltraGridColumn;
            //delete existing filter
            ControlHelper.ClearControlsWithDispose(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[ugc].FilterConditions);
            // Restoring the default operand style lets the user type a filter into the filter row
            // again.
            ugc.FilterOperandStyle = FilterOperandStyle.Default;

            // call the method if any filters are applied or not
            ultraGrid1_AfterRowFilterChanged(null, null);

            // A pageable worklist filters on the server, so it is fetched again from its first page.
            WorklistViewControllerForSiteWorklist siteController = Controller as WorklistViewControllerForSiteWorklist;
            if (siteController != null && siteController.Pageable)
            {
                siteController.PageNumber = 1;
                siteController.WorklistLastUpdate = DateTime.MinValue;
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
            }
        }
        #endregion


        private void ultraGrid1_AfterSortChange(object sender, Infragistics.Win.UltraWinGrid.BandEventArgs e)
        {
            Logger.Log(123807m);

            try
            {
                // so that event is not fired again, because it will cause an endless loop
                ultraGrid1.AfterSortChange -= new Infragistics.Win.UltraWinGrid.BandEventHandler(ultraGrid1_AfterSortChange);

                // Set the default (hidden) sort order to the site worklist key - this will be the original sortOrder
                this.ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Add("SITE_WORKLIST_KEY", false);
                
                // if this is a pageable work list, refresh for default sorting - this is to make sure that we have the worklist
                // keys in correct order; i.e. what we displayed on the screen
                if (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                {
                    // The grid's sorted columns are passed on so the paged query sorts the same
                    // way as the display.
                    addPagedWLSortCriteria(e.Band.SortedColumns, true);
                    // we need to refresh the worklist here to get the data in correct paged format everytime a new sorted column
                    // is added. If refresh is not done only the first page data will be displayed/sorted but the rest of the data is not updated. 
                    //
                    // Default from the controller is 1, hence no reset going to first page. If any rows scrolled/pages skipped in pageable, will reset to first page
                    // To prevent this error (QC - 4848), always going to the first page upon changed any sorting.
                    ((WorklistViewControllerForSiteWorklist)Controller).PageNumber = 1;

                    WorklistViewControllerForSiteWorklist wvc = (WorklistViewControllerForSiteWorklist)Controller;
                    // The last update stamp is reset before the refresh is fired.
                    wvc.WorklistLastUpdate = DateTime.MinValue;

                    GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                }

                // This is safe since the initial sortMenu was constructed dynamically
                ultraGrid1.AfterSortChange -= new Infragistics.Win.UltraWinGrid.BandEventHandler(ultraGrid1_AfterSortChange);
                ultraGrid1.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(ultraGrid1_AfterSortChange);
            }
            catch (Exception evt)
            {
                Logger.Log(123825m, evt);
                // On failure the handler is left detached, so later sort changes do not run this
                // method.
                ultraGrid1.AfterSortChange -= new Infragistics.Win.UltraWinGrid.BandEventHandler(ultraGrid1_AfterSortChange);
            }
        }

        /// <summary>
        /// Set the default sort order when there is no sorted columns
        /// </summary>
        private void SetBaseSortOrder()
        {
            Logger.Log(103227m);
            // The key column is added only when nothing is sorted, so a sort the user chose is
            // left alone.
            if ((this.ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Count == 0))
            {
                try
                {
                    // so that event is not fired again, because it will cause an endless loop
                    ultraGrid1.AfterSortChange -= new Infragistics.Win.UltraWinGrid.BandEventHandler(ultraGrid1_AfterSortChange);

                    // Set the default (hidden) sort order to the site worklist key - this will be the original sortOrder
                    this.ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Add("SITE_WORKLIST_KEY", false);
                }
                catch
                {
                }
                finally
                {
                    // The handler is reattached in finally, exactly once, whether or not the add
                    // succeeded.
                    ultraGrid1.AfterSortChange -= new Infragistics.Win.UltraWinGrid.BandEventHandler(ultraGrid1_AfterSortChange);
                    ultraGrid1.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(ultraGrid1_AfterSortChange);
                }
            }
        }

        // remove worklist key from the selection or site worklist list when patient record is deleted.
        public void RemoveWorklistKeyFromSelection(decimal adWorklistKey)
        {
            newSelectedWorklistKeys.Remove(adWorklistKey);
            mSelectedSiteWorklistKeys.Remove(adWorklistKey);
        }

        private void PagingWL_Navigation(object sender, EventArgs e)
        {
            Logger.Log(123808m);

            if (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
            {
                // The pending timer is disposed so an earlier click's tick never fires. Only the
                // last click in a burst triggers a load.
                if (this.tmrDelayedNextPrevPage != null)
                    this.tmrDelayedNextPrevPage.Dispose();

                tmrDelayedNextPrevPage = new Timer();

                // Clicks are counted straight away but loaded later. Three quick Next clicks from
                // page 2 ask for page 5 with one refresh.
                mWorklistPage += sender.Equals(tsbNextPage) ? 1 : -1;
                // Every click restarts the 300 ms wait, so the load happens 300 ms after the last
                // click.
                tmrDelayedNextPrevPage.Interval = 300; //ms timer is enough to require consecutive pages
                tmrDelayedNextPrevPage.Tick += new EventHandler(tmrDelayedNextPrevPage_Tick);
                tmrDelayedNextPrevPage.Enabled = true;
                tmrDelayedNextPrevPage.Start();
            }
        }

        private void tmrDelayedNextPrevPage_Tick(object sender, EventArgs e)
        {
            Logger.Log(123809m);

            // The timer is disabled first so the load runs once per burst of clicks.
            tmrDelayedNextPrevPage.Enabled = false;

            //update wait cursor till execution is done here...
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                WorklistViewControllerForSiteWorklist wvc = (WorklistViewControllerForSiteWorklist)Controller;

                wvc.WorklistLastUpdate = DateTime.MinValue;

                //make incrementing and decrementing safe by controlling the page scope
                if (mWorklistPage > wvc.PageCount)
                    mWorklistPage = wvc.PageCount;
                else if (mWorklistPage <= 0)
                    mWorklistPage = 1;

                // A worklist that is neither reusable nor pageable is reopened through a shell
                // action that carries the page number. Otherwise the controller's page is set and
                // the list is refreshed in place.
                if (!wvc.Reusable && !wvc.Pageable)
                {
                    string worklistName = ((WorklistViewControllerForSiteWorklist)Controller).WorklistName;
                    string navBarTag = ((WorklistViewControllerForSiteWorklist)Controller).NavBarTag;
                    string actionData = string.Format("Action={0};WorklistName={1};NavBar={2};PageNumber={3}", "OpenWorkList",
                        worklistName, navBarTag, mWorklistPage);

                    // The filter column and value are added to the action only when a filter
                    // column name is set.
                    if (wvc.FilterColumnName != string.Empty)
                    {
                        actionData += string.Format(";FilterColumnName={0};FilterColumnValue={1}", wvc.FilterColumnName, wvc.FilterColumnValue.ToString());
                    }
                    IShellAction wlAction = ShellActionFactory.getAction(actionData);
                    wlAction.DoAction();
                }
                else
                {
                    //only remake the call if the page contexts have changed
                    wvc.PageNumber = mWorklistPage;
                    GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                }
            }
            finally
            {
                //when done, set cursor wack to its original default state
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
