/*
 * Translates the worklist grid's sort and filter state into the controller's Filter object when
 * the controller is a pageable site worklist, so criteria travel with each page request. Paging
 * buttons follow the controller's PageNumber and PageCount. SetColumnsToRetrieve builds
 * RequestedColumns from fixed always-retrieve columns, the visible columns of the saved or live
 * layout, and the fields PatientSummary controls use. adjustFilterCells sets each column's sort
 * and filter abilities from the worklist spec lookup tables. It detaches the grid's sort and
 * filter handlers while it works and reattaches them in a finally block. Saved view layout bytes
 * come from user preferences, with the user's default view taking precedence over the role group's
 * default.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using log4net;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Datastore = Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.UI.Views
{
	#region Worklist Control objects, and helper code
	public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
	{
		/// <summary>
		/// Acts only for a pageable site worklist controller; for any other controller the buttons
		/// and separator keep whatever state they already had.
		/// </summary>
		private void enablePagingButtons()
		{
            if (this.mController is WorklistViewControllerForSiteWorklist
                && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
			{
				tsbNextPage.Visible = tsbPreviousPage.Visible = tsSeparator2.Visible = true;
				WorklistViewControllerForSiteWorklist lWlController = (WorklistViewControllerForSiteWorklist)this.mController;
				// The page number is cached in mWorklistPage as well as being used for the button
				// states.
				mWorklistPage = lWlController.PageNumber;
				// Example: PageNumber 1 of PageCount 3 disables Previous and enables Next;
				// PageNumber 3 of 3 enables Previous and disables Next.
				tsbPreviousPage.Enabled = lWlController.PageNumber > 1;
				tsbNextPage.Enabled = lWlController.PageCount > lWlController.PageNumber;
			}
		}

		/// <summary>
		/// Convenience overload that passes true, so each sort entry carries the column's data
		/// type.
		/// </summary>
		private bool addPagedWLSortCriteria(SortedColumnsCollection aSortColumns, bool aClearCurrentSort)
		{
			return addPagedWLSortCriteria(aSortColumns, aClearCurrentSort, true);
		}
		/// <summary>
		/// Appends one sort entry per column to the controller's Filter through
		/// WorklistContainerHelper and returns true only if at least one column was added. An empty
		/// collection or a non-pageable controller returns false. SendSortedColumnType false sends
		/// null in place of the data type; it is used for columns read from a saved layout.
		/// </summary>
		private bool addPagedWLSortCriteria(SortedColumnsCollection aSortColumns, bool aClearCurrentSort, bool SendSortedColumnType)
		{
            Logger.Log(123810);
			bool lSortCriteriaSet = false;
            if (this.Controller is WorklistViewControllerForSiteWorklist
                && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
			{
				Lib.Worklist.WorklistContainerHelper helper = new Lib.Worklist.WorklistContainerHelper();

				// Callers in this file pass false, so entries from several bands and from the
				// saved view accumulate in one filter.
				if (aClearCurrentSort)
				{
                    helper.clearSort(((WorklistViewControllerForSiteWorklist)this.Controller).Filter);
				}

				foreach (UltraGridColumn lColumn in aSortColumns)
				{
                    // Entries follow the collection's order. Only a Descending indicator sets the
                    // descending flag; every other indicator is sent as ascending.
                    helper.addSort(((WorklistViewControllerForSiteWorklist)this.Controller).Filter, lColumn.Key, SendSortedColumnType ? lColumn.DataType : null, lColumn.SortIndicator == SortIndicator.Descending);
					lSortCriteriaSet = true;
				}

                helper = null;
			}
			return lSortCriteriaSet;
		}

        /// <summary>
        /// Returns an empty layout when neither view name yields data, and returns null when stored
        /// bytes fail to load, so callers must handle null.
        /// </summary>
        private UltraGridDisplayLayout GetWorklistSpecLayout()
        {
            UltraGridDisplayLayout layout = new UltraGridDisplayLayout();
            string activeViewName = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType());
            string activeGroupViewName = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(Permissions.RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());
            byte[] layoutData = null;
            // The personal view wins. If the user view name is non-empty, the group view is not
            // consulted even when the user view has no stored data.
            if (!String.IsNullOrEmpty(activeViewName))
            {
                layoutData = UserPreferenceContainer.getInstance().getWorkListViewData(activeViewName);
            }
            else if (!String.IsNullOrEmpty(activeGroupViewName))
            {
                layoutData = UserPreferenceContainer.getInstance().getWorkListGroupViewData(activeGroupViewName);
            }
            if (layoutData != null)
            {
                using (MemoryStream stream = new MemoryStream(layoutData))
                {
                    try
                    {
                        // Any exception while loading discards the partly loaded layout and
                        // returns null instead.
                        layout.Load(stream);
                        
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            return layout;
        }
        
        /// <summary>
		/// Specifies the columns to request from the datastore
		/// </summary>
		/// <param name="wlKey">The Worklist spec key</param>
		private void SetColumnsToRetrieve(decimal wlKey)
		{
			// Cleared first so repeated retrieves don't accumulate entries from earlier calls.
			RequestedColumns.Clear();
			// Only controllers implementing IWorklistViewControllerColumnsSpecified receive a
			// column list. For others RequestedColumns stays empty and nothing is sent.
			if ((Controller as IWorklistViewControllerColumnsSpecified) != null)
			{
				bool allColumnsFound = true;
				// Always-retrieve list: RISContext's constant columns plus four fixed keys. These
				// are flagged IsAlwaysRetrieveColumn and skipped in the visible-column scan below,
				// which avoids duplicates.
				List<string> columnsToRetrieve = new List<string>(RISContext.ConstantColumnsForWorklistRetrieve());
				columnsToRetrieve.AddRange(new string[] { "INCLUSIONS_FLAGSET", "EXCLUSIONS_FLAGSET", "ORG_STRUCTURE_KEY", "VISIT_KEY" });
				UltraGridLayout layout = new UltraGridLayout();
                if (FirstTimeWorklistRetrieve)
                {
                    // On the first retrieve the grid has no columns yet, so the saved view decides
                    // which columns are visible. When GetWorklistSpecLayout returns null, an
                    // empty layout is used so default display hiding applies.
                    layout = GetWorklistSpecLayout() ?? new UltraGridDisplayLayout();
                }
                else
                {
                    // After the first retrieve, the live grid layout holds the user's current
                    // column choices.
                    layout = this.ultraGrid1.DisplayLayout;
                }
				foreach (string columnName in columnsToRetrieve)
				{
					RequestedColumns.Add(new RequestedColumn { ColumnName = columnName, IsAlwaysRetrieveColumn = true });

				}
                

                // No columns in band 0 means no layout is known yet. Default display hiding is
                // applied instead, and only the always-retrieve columns plus the STAT column are
                // requested.
                if (layout.Bands[0].Columns.Count != 0)
				{
					//find all the currently displayed columns
					for (int i = 0; i < layout.Bands[0].Columns.Count; i++)
					{
						//skip any columns already in the 'always retrieve' list
						if (!columnsToRetrieve.Contains(layout.Bands[0].Columns[i].Key))
						{
							// Hidden columns are not requested, so their data isn't fetched.
							if (!layout.Bands[0].Columns[i].Hidden)
							{
								string columnName = layout.Bands[0].Columns[i].Key;


								//set the requested columns collection to request that column
								RequestedColumns.Add(new RequestedColumn { ColumnName = columnName, IsAlwaysRetrieveColumn = false });
							}
						}
					}

					//add any columns designated by the loadable controls
                    foreach (System.Windows.Forms.Control c in mLoadables)
                    {
                        // PatientSummary controls declare the fields they read. Those fields are
                        // requested even when the grid doesn't show them.
                        if (c is PatientSummary)
                        {
                            string[] requiredcols = ((PatientSummary)c).UsedFields;
                            // An empty UsedFields list empties RequestedColumns and clears
                            // allColumnsFound, so this method then never assigns RequestedColumns
                            // to the controller.
                            if (requiredcols.Count() == 0)
                            {
                                RequestedColumns.Clear(); //throw everything away and get all columns back
                                allColumnsFound = false;  //make sure unused columns don't get left out of the displaylayout
                            }
                            foreach (string requiredcol in requiredcols)
                            {
                                // Matching is by exact column name; a field already requested is
                                // not added again.
                                if (!RequestedColumns.Any(x => x.ColumnName == requiredcol))
                                {
                                    RequestedColumns.Add(new RequestedColumn { ColumnName = requiredcol, IsAlwaysRetrieveColumn = false });
                                }
                            }                            
                        }
					}
				}				
				else
				{
					//if this is the first time retrieving the worklist
					hideColumnThatDoNotNeedToBeInDefaultDisplay(wlKey, true, false);
				}
				// The configured STAT column is added only when it is not null in the spec row and
				// not already requested. Example: if STAT_COLUMN is already a visible grid column,
				// the list is unchanged.
				if (allColumnsFound)
				{
					//Ensure that we retrieve the column configured to change the status icon.
					if (CurrentWorklistSpecRow.IsSTAT_COLUMNNull() == false)
					{
						//Ensure not a duplicate
						if (RequestedColumns.Where(p => p.ColumnName == CurrentWorklistSpecRow.STAT_COLUMN).Count() == 0)
						{
							//Add to collection of columns to retrieve from DS.
							RequestedColumns.Add(new RequestedColumn { ColumnName = CurrentWorklistSpecRow.STAT_COLUMN, IsAlwaysRetrieveColumn = false });
						}
					}
					((IWorklistViewControllerColumnsSpecified)this.mController).RequestedColumns = RequestedColumns.ToArray();
				}
			}
        }
        #region Sorting/Filtering methods
        /// <summary>
		/// Adds a filter to the filter object of this view's controller
		/// </summary>
		/// <param name="aFilterColumn">The column to filter on</param>
		/// <param name="aFilterValue">The value to filter by</param>
		/// <param name="aComparisonOperator">The comparison operator and/or how multiple comparators should get AND:OR'd</param>
		/// <param name="aClearCurrentFilter">Whether the current filter should be cleared</param>
		private void addPagedWLFilter(UltraGridColumn aFilterColumn, object aFilterValue, FilterComparisionOperator aComparisonOperator, bool aClearCurrentFilter)
		{
            Logger.Log(123811);
            if (this.Controller is WorklistViewControllerForSiteWorklist
                && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
			{
				if (((WorklistViewControllerForSiteWorklist)this.Controller).Filter == null)
				{
                    ((WorklistViewControllerForSiteWorklist)this.Controller).Filter = new WorklistFilter();
				}
                Velneto.LandeTor.UI.Utils.UtilsLib.addPagedWLFilter(((WorklistViewControllerForSiteWorklist) this.Controller).Filter, aFilterColumn, aFilterValue, aComparisonOperator, aClearCurrentFilter);


			}
		}
        /// <summary>
        /// Rebuilds the controller's Filter from each band's sort. It also adds either the saved
        /// view's filters, when no data source is bound yet, or the live band's column filters.
        /// Returns true if any criterion was added or the page isn't 1, and false for a
        /// non-pageable controller.
        /// </summary>
        private bool setPagedWLFilterAndSort()
		{
            Logger.Log(123812);
			bool allGood = false;
            if (this.Controller is WorklistViewControllerForSiteWorklist
                && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
			{
                ((WorklistViewControllerForSiteWorklist)this.Controller).Filter = new WorklistFilter();
				foreach (UltraGridBand lBand in this.ultraGrid1.DisplayLayout.Bands)
				{
					// The live band's sort entries are added before any filter criteria, without
					// clearing.
					if (addPagedWLSortCriteria(lBand.SortedColumns, false))
					{
						allGood = true;
					}

                    #region Appy Default Column settings
                    // This block sits inside the band loop, so with no bound data source it runs
                    // once for each band in the grid. The view is chosen the same way as in
                    // GetWorklistSpecLayout.
                    if (WorklistBindingSource.DataSource ==null )
                    {
                        string activeViewName = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType());
                        string activeGroupViewName = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(Permissions.RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());
                        byte[] layoutData = null;
                        if (!String.IsNullOrEmpty(activeViewName))
                        {
                            layoutData = UserPreferenceContainer.getInstance().getWorkListViewData(activeViewName);
                        }
                        else if (!String.IsNullOrEmpty(activeGroupViewName))
                        {
                            layoutData = UserPreferenceContainer.getInstance().getWorkListGroupViewData(activeGroupViewName);
                        }
                        
                        if (layoutData != null)
                        {
                            using (MemoryStream stream = new MemoryStream(layoutData))
                            {
                               
                                UltraGridLayout binary = new UltraGridLayout();
                                // Unlike GetWorklistSpecLayout, a failure to load the stored bytes
                                // here is not caught and propagates to the caller.
                                binary.Load(stream);

                                // Saved sort columns are sent without their data type.
                                addPagedWLSortCriteria(binary.Bands[0].SortedColumns, false, false);

                                // Only band 0's saved column filters are translated.
                                foreach (ColumnFilter layoutFilter in binary.Bands[0].ColumnFilters)
                                {
                                    foreach (FilterCondition filter in layoutFilter.FilterConditions)
                                    {
                                        // date filters get translated
                                        if (filter is DateTimeCalendarFilterCondition)
                                        {
                                            DateTimeCalendarFilterCondition dateFilter;
                                            // The condition is rebuilt as a
                                            // DateTimeCalendarFilterCondition on the saved column
                                            // so the date helpers can be applied to its value.
                                            dateFilter = new DateTimeCalendarFilterCondition(layoutFilter.Column, filter.ComparisionOperator, filter.CompareValue);

                                            object filterValue;
                                            if (dateFilter.CompareValue is DateTime)
                                            {
                                                filterValue = dateFilter.CompareValue;
                                            }
                                            // if the value is a string,(meaning that it wasn't chosen through the calendar)
                                            // let's try to get the correct datetime value for the current culture
                                            else
                                            {
                                                // Non-DateTime compare values are passed as text to
                                                // GetDateTimeFromCustomFormula, and its result is
                                                // sent as the filter value.
                                                filterValue = DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula(dateFilter.CompareValue.ToString());
                                            }
                                            addPagedWLFilter(dateFilter.Column, filterValue, dateFilter.ComparisionOperator, false);
                                        }
                                        else
                                        {
                                            addPagedWLFilter(layoutFilter.Column, filter.CompareValue, filter.ComparisionOperator, false);
                                        }
                                        // Every saved condition sets allGood, whatever its value.
                                        allGood = true;
                                    }
                                }

                                // The saved layout is loaded into the live grid after its criteria
                                // are queued, so the grid shows the same sort and filters that go
                                // to the server.
                                this.ultraGrid1.DisplayLayout.Load(binary, PropertyCategories.All);
                            }
                        }                        
                    }
                    else
                        #endregion Appy Default Column settings
                    {
                        foreach (ColumnFilter cf in lBand.ColumnFilters)
                        {
                            if (cf.FilterConditions.Count > 0)
                            {
                                // Reset per column filter and overwritten by each condition before
                                // use.
                                string filtervalue = string.Empty;
                                foreach (FilterCondition condition in cf.FilterConditions)
                                {
                                    FilterComparisionOperator lOperator = condition.ComparisionOperator;
                                    bool lHandled = false;

                                    //condition value
                                    if (condition is DateTimeCalendarFilterCondition)
                                    {
                                        // testvalue is only the out target for TryParse; its value
                                        // isn't used afterwards.
                                        DateTime testvalue = DateTime.Now;
                                        // it was selected by the calendar
                                        if (condition.CompareValue is DateTime || DateTime.TryParse(condition.CompareValue.ToString(), out testvalue))
                                        {
                                            filtervalue = condition.CompareValue.ToString();
                                        }
                                        // if the value is a string,(meaning that it wasn't chosen through the calendar)
                                        // let's try to get the correct datetime value for the current culture
                                        else
                                        {
                                            filtervalue = DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula(condition.CompareValue.ToString()).ToString();
                                        }
                                    }
                                    else
                                    {
                                        filtervalue = condition.CompareValue.ToString();
                                    }

                                    // if this is the flags column we will treat it differently
                                    if (condition.Column.Key.ToLower() == "flags")
                                    {
                                        // Check for flags filter types
                                        if (filtervalue == "(Blanks)" ||
                                            filtervalue == GUIIntercept.ApplyTranslation("(Blanks)")) // Blanks
                                        {
                                            addPagedWLFilter(cf.Column, 0, FilterComparisionOperator.Equals, false);
                                            lHandled = allGood = true;
                                        }
                                        else if (filtervalue == "(Non Blanks)" ||
                                                 filtervalue == GUIIntercept.ApplyTranslation("(Non Blanks)")) // Non Blanks
                                        {
                                            // "(Non Blanks)" on flags becomes DoesNotContain 0.
                                            addPagedWLFilter(cf.Column, 0, FilterComparisionOperator.DoesNotContain, false);
                                            lHandled = allGood = true;
                                        }
                                    }
                                    else if (filtervalue == "(Blanks)" ||
                                             filtervalue == GUIIntercept.ApplyTranslation("(Blanks)")) // Blanks
                                    {
                                        // For other columns "(Blanks)" becomes an empty string,
                                        // which is still sent below with the condition's own
                                        // operator.
                                        filtervalue = String.Empty;
                                    }

                                    // Only the translated "(All)" text is treated as no filter and
                                    // skipped.
                                    if (!lHandled && filtervalue != GUIIntercept.ApplyTranslation("(All)"))
                                    {
                                        // if this is the flags column we don't want to add the data value as filter value. We want the flag signature.
                                        if (condition.Column.Key.ToLower() == "flags")
                                        {
                                            // Flags conditions not handled above send the
                                            // FlagSignature of a Flags.FlagFilterCondition; the
                                            // cast throws for any other condition type on that
                                            // column.
                                            addPagedWLFilter(cf.Column, ((Flags.FlagFilterCondition)condition).FlagSignature, lOperator, false);
                                        }
                                        else
                                        {
                                            addPagedWLFilter(cf.Column, filtervalue, lOperator, false);
                                        }

                                        allGood = true;
                                    }
                                }
                            }
                        }
                    }
				}
				// Any page other than 1 forces true so the paged request is issued even with no
				// criteria.
				if (((WorklistViewControllerForSiteWorklist)this.Controller).PageNumber != 1)
				{
					allGood = true; //this should be forced regardless, we are paging after all
				}
				return allGood;
			}
			// Non-pageable controllers never get paged filter or sort criteria.
			return false;
        }
        #endregion Sorting/Filtering methods
        #region populating method
        /// <summary>
		/// Adjusts the cells to set up sorting and filtering
		/// </summary>
        private void adjustFilterCells()
		{
            Logger.Log(123818);
            try
            {
                // Returning here still runs the finally block, so the handlers are reattached.
                if (this.Controller is WorklistViewControllerForEmptyWorklist) return; // leave early for the empty worklist
                WorklistSpec lWLSpec = new WorklistSpec();
                lWLSpec = (WorklistSpec)Datastore.RISDataStore.getInstance().getLookupTable(lWLSpec.DataSetName);
                // The spec row is fetched on demand and cached in CurrentWorklistSpecRow for later
                // calls.
                if (CurrentWorklistSpecRow == null)
                {
                    CurrentWorklistSpecRow = GetSpecRow(this.Controller.WLSpecKey, "");
                }
                // For a dynamic worklist, column settings are read from the reference spec its
                // dynamic config points at. If that config row isn't found, the worklist's own
                // spec key is used.
                decimal RefWLSpecKey = CurrentWorklistSpecRow.WORKLIST_SPEC_KEY;
                //Check if this is a dynamic worklist
                if (!CurrentWorklistSpecRow.IsDYNAMIC_WL_CONFIG_KEYNull())
                {
                    Datastore.WebReference.DynamicWLConfig DWLCDS =
                        new Datastore.WebReference.DynamicWLConfig();
                    DWLCDS = (Datastore.WebReference.DynamicWLConfig)
                             Datastore.RISDataStore.getInstance().getLookupTable(DWLCDS.DataSetName);
                    Datastore.WebReference.DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow ParentSpecRow =
                        DWLCDS.DYNAMIC_WORKLIST_CONFIG.FindByDYNAMIC_WORKLIST_CONFIG_KEY(
                            CurrentWorklistSpecRow.DYNAMIC_WL_CONFIG_KEY);
                    if (ParentSpecRow != null)
                    {
                        RefWLSpecKey = ParentSpecRow.REFERENCE_WL_SPEC_KEY;
                    }
                }

                //fix sorting and filtering
                ultraGrid1.AfterSortChange -= ultraGrid1_AfterSortChange;
                ultraGrid1.AfterRowFilterChanged -= ultraGrid1_AfterRowFilterChanged;
                
                // FilterCellValueChanged is attached through EventHelper by event name rather than
                // with +=, so it is detached the same way.
                EventHelper.UnRegisterEvent(ultraGrid1, "FilterCellValueChanged", new FilterCellValueChangedEventHandler(this.ultraGrid1_FilterCellValueChanged));
                foreach (UltraGridBand lBand in this.ultraGrid1.DisplayLayout.Bands)
                {
                    foreach (UltraGridColumn lColumn in lBand.Columns)
                    {
                        if (lColumn.Key.ToLower() == "flags")
                        {
                            // Flags always offers Equals, Contains and DoesNotContain with a combo
                            // operand and clear button. Its sorting is disabled only for a
                            // pageable site worklist.
                            lColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Equals | FilterOperatorDropDownItems.Contains | FilterOperatorDropDownItems.DoesNotContain;
                            lColumn.FilterOperandStyle = FilterOperandStyle.Combo;
                            lColumn.FilterClearButtonVisible = DefaultableBoolean.True;
                            // Can't sort on flag
                            if (this.Controller is WorklistViewControllerForSiteWorklist
                                && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
                            {
                                lColumn.SortIndicator = SortIndicator.Disabled;
                            }
                        }
                        else
                        {
                            // The column is found by GRID_DISPLAY_NAME equal to the upper-cased
                            // grid key, with single quotes doubled to keep the Select expression
                            // valid. Example: key pt's becomes 'PT''S'.
                            WorklistSpec.WORKLIST_COLUMNRow[] lCol =
                                (WorklistSpec.WORKLIST_COLUMNRow[])lWLSpec.WORKLIST_COLUMN.Select(string.Format("{0} = '{1}'", lWLSpec.WORKLIST_COLUMN.GRID_DISPLAY_NAMEColumn.ColumnName, lColumn.Key.ToUpper().Replace("'", "''")));

                            bool lSortable = false;
                            bool lFilterable = false;
                            bool lFilterUsesLookup = false; //this bool will be true if the column references a lookup table
                            // Exactly one match is required. Zero or several matches leave the
                            // column neither sortable nor filterable, apart from the conference
                            // cases below.
                            if (lCol != null && lCol.Length == 1)
                            {
                                lFilterUsesLookup = !lCol[0].IsLOOKUP_TABLE_DSNull();

                                // The spec-to-column link is looked up under RefWLSpecKey, so
                                // dynamic worklists use the reference spec's settings; again
                                // exactly one row must match.
                                WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[] lSXC =
                                    (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[])lWLSpec.WORKLIST_SPEC_X_COLUMN.Select(
                                        string.Format("{0} = {1} AND {2} = {3}", lWLSpec.WORKLIST_SPEC_X_COLUMN.WORKLIST_SPEC_KEYColumn.ColumnName, RefWLSpecKey,
                                            lWLSpec.WORKLIST_SPEC_X_COLUMN.WORKLIST_COLUMN_KEYColumn.ColumnName, lCol[0].WORKLIST_COLUMN_KEY));

                                if (lSXC != null && lSXC.Length == 1)
                                {
                                    //update the grid depending on the column properties
                                    lSortable = lSXC[0].SORTABLE.ToString().ToLower().Equals("y");
                                    lFilterable = lSXC[0].FILTERABLE.ToString().ToLower().Equals("y");
                                }
                            }
                            else if ((this.Controller is WorklistViewControllerForConference
                                || this.Controller is WorklistViewControllerForConferenceScheduled)
                                     && lColumn.Key.ToUpper() == "SEQUENCE_ID")
                            {
                                lSortable = true;
                            }
                            else if ((this.Controller is WorklistViewControllerForConference
                                || this.Controller is WorklistViewControllerForConferenceScheduled)
                                     && lColumn.Key.ToUpper() == "PRESENTED")
                            {
                                lSortable = true;
                                lFilterable = true;
                            }

                            // Sortable columns keep an existing Ascending or Descending indicator
                            // and otherwise get None. Non-sortable columns get Disabled.
                            if (!lSortable)
                                lColumn.SortIndicator = SortIndicator.Disabled;
                            else if (lSortable && lColumn.SortIndicator != SortIndicator.Ascending && lColumn.SortIndicator != SortIndicator.Descending)
                                lColumn.SortIndicator = SortIndicator.None;

                            // Non-filterable columns lose every operator, operand and clear
                            // button, but datetime columns still get date formatting.
                            if (!lFilterable)
                            {
                                //Turn off the filtering for the column that is not marked as filterable in the Worklist Specification configuration tables
                                lColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.None;
                                lColumn.FilterOperandStyle = Infragistics.Win.UltraWinGrid.FilterOperandStyle.None;
                                lColumn.FilterClearButtonVisible = Infragistics.Win.DefaultableBoolean.False;

                                //Format column as date if the data type is datetime.
                                if (sDATETIME_COL_DATATYPE_NAME == lColumn.DataType.Name)
                                {
                                    if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("Column is not filterable. Sending to: AdjustFormatCell, Column type: {0}, Column name: {1}", lColumn.DataType.Name, lColumn.Key.ToString()));

                                    //The AdjustFormatCell method uses the CellPaint event to change what shows in the grid
                                    AdjustDateFormatCell(lColumn, lCol);
                                }
                            }
                            else
                            {
                                // Counts the conditions already on this column in band 0. Example:
                                // a lookup string column with 2 conditions is limited to Equals;
                                // with 0 or 1 it gets the full text operator set.
                                int userFilters = this.ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[lColumn.Key].FilterConditions.Count;
                                if (lFilterUsesLookup && userFilters <= 1 && lColumn.DataType == typeof(string))
                                {
                                    lColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Equals | FilterOperatorDropDownItems.Like | FilterOperatorDropDownItems.StartsWith | FilterOperatorDropDownItems.EndsWith | FilterOperatorDropDownItems.Contains | FilterOperatorDropDownItems.DoesNotContain;
                                }
                                else if (lFilterUsesLookup && userFilters > 1)
                                {
                                    lColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Equals;
                                }
                                else if (lColumn.DataType == typeof(string))
                                {
                                    lColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Equals | FilterOperatorDropDownItems.Like | FilterOperatorDropDownItems.StartsWith | FilterOperatorDropDownItems.EndsWith | FilterOperatorDropDownItems.Contains | FilterOperatorDropDownItems.DoesNotContain;
                                }
                                else
                                {
                                    lColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Equals;
                                }
                                //Format column as date if the data type is datetime.
                                if (sDATETIME_COL_DATATYPE_NAME == lColumn.DataType.Name)
                                {
                                    // Datetime columns set up their filter cell in
                                    // AdjustDateFilterCell rather than by the operand style below.
                                    AdjustDateFilterCell(lColumn, lCol);
                                }
                                else
                                {
                                    // Lookup-backed columns get a drop-down list operand; all
                                    // others get a free edit box.
                                    lColumn.FilterOperandStyle = (lFilterUsesLookup) ? Infragistics.Win.UltraWinGrid.FilterOperandStyle.DropDownList : Infragistics.Win.UltraWinGrid.FilterOperandStyle.Edit;
                                }
                            }
                            // Filters on every non-flags column apply as soon as the filter cell
                            // value changes.
                            lColumn.FilterEvaluationTrigger = Infragistics.Win.UltraWinGrid.FilterEvaluationTrigger.OnCellValueChange;
                        }
                    }
                }
            }
            finally
            {
                //fix sorting and filtering
                ultraGrid1.AfterSortChange -= ultraGrid1_AfterSortChange;
                ultraGrid1.AfterSortChange += ultraGrid1_AfterSortChange;
                ultraGrid1.AfterRowFilterChanged -= ultraGrid1_AfterRowFilterChanged;
                ultraGrid1.AfterRowFilterChanged += ultraGrid1_AfterRowFilterChanged;

                // The same remove-then-add pattern, applied through EventHelper, keeps a single
                // FilterCellValueChanged handler.
                EventHelper.UnRegisterEvent(ultraGrid1, "FilterCellValueChanged", new FilterCellValueChangedEventHandler(this.ultraGrid1_FilterCellValueChanged));
                EventHelper.RegisterEvent(ultraGrid1, "FilterCellValueChanged", new FilterCellValueChangedEventHandler(this.ultraGrid1_FilterCellValueChanged));
            }
        }
        #endregion
    }
	#endregion Worklist Control objects, and helper code
}
