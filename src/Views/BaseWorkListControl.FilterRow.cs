/*
 * Drives the worklist grid's filter row. Before a filter dropdown opens, the flags column gets a
 * list of flag pictures, while any other column with a lookup table in the worklist spec gets a
 * multi-select dialog. The dialog's choices replace that column's conditions as an OR list and,
 * for a pageable site worklist, are also passed to addPagedWLFilter. When a filter cell's value
 * changes, date text becomes calendar conditions and flag choices become flag conditions; for a
 * pageable list a restartable timer delays retrieval until typing pauses. An accepted dialog, and
 * every value change that does not return early, ends by calling ultraGrid1_AfterRowFilterChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinMaskedEdit;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.Worklist;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views.ViewHelpers;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;


namespace Velneto.LandeTor.UI.Views {
    /// <summary>
    /// This is the Ucomponent/Control for the WorkList
    /// </summary>
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, Velneto.LandeTor.r2Common.Controls.IComponents {

        #region Public Methods

        /// <summary>
        /// Replaces the grid's standard filter dropdown. The flags column keeps the grid's own
        /// dropdown with a rebuilt item list. Every other column is either left alone when the spec
        /// has no lookup for it, or served by a modal dialog, after which the dropdown is
        /// cancelled.
        /// </summary>
        private void ultraGrid1_BeforeRowFilterDropDown(object sender, BeforeRowFilterDropDownEventArgs e)
        {
            Logger.Log(100997M);
            if (e.Column.Key == "flags")
            {
                // Walks backwards so RemoveAt never shifts an item that has not been checked yet;
                // only the translated Custom, Blanks and Non Blanks entries survive.
                for (int i = e.ValueList.ValueListItems.Count - 1; i >= 0; i--)
                {
                    if (!e.ValueList.ValueListItems[i].DisplayText.Equals(GUIIntercept.ApplyTranslation("(Custom)")) &&
                        !e.ValueList.ValueListItems[i].DisplayText.Equals(GUIIntercept.ApplyTranslation("(Blanks)")) &&
                        !e.ValueList.ValueListItems[i].DisplayText.Equals(GUIIntercept.ApplyTranslation("(Non Blanks)")))
                        e.ValueList.ValueListItems.RemoveAt(i);
                }

                e.ValueList.DisplayStyle = ValueListDisplayStyle.DisplayTextAndPicture;
                e.ValueList.ScaleItemImage = ScaleImage.Never;

                Dictionary<ulong, FlagCreator.Flag> flags = FlagCreator.getInstance().FLAG_COLLECTION.Flags;
                // True only for a site worklist controller in pageable mode; it decides below
                // which flags may be offered.
                var showOnlyFlagsWithSQL = Controller is WorklistViewControllerForSiteWorklist
                                           && ((WorklistViewControllerForSiteWorklist)Controller).Pageable;

                foreach (KeyValuePair<ulong, FlagCreator.Flag> pair in flags)
                {
                    // A flag is skipped only when it is not manual, the list is pageable and it
                    // has no display-condition SQL, so a non-pageable list offers every flag.
                    FlagCreator.Flag flag = pair.Value;
                    //show only manually defined flags and the flags computed with sql if the pageable list is shown
                    if ((flag.Type != FlagType.Manual) &&
                        (showOnlyFlagsWithSQL && string.IsNullOrEmpty(flag.DisplayConditionSql)))
                    {
                        continue;
                    }
                    // The item's value is a FlagFilterCondition keyed by the flag signature, and
                    // the translated flag name is its text; with DisplayTextAndPicture set above,
                    // the flag image shows beside it.
                    ValueListItem item = new ValueListItem(new FlagFilterCondition(e.Column, flag.Signature), GUIIntercept.ApplyTranslation(pair.Value.Name));
                    item.Appearance.Image = flag.Image;
                    e.ValueList.ValueListItems.Add(item);
                }
            }
            else
            {
                // The grid's own values are discarded so only lookup-table values can be offered.
                e.ValueList.ValueListItems.Clear();
                var vWL_Spec = new WorklistSpec();
                vWL_Spec = (WorklistSpec)RISDataStore.getInstance().getLookupTable(vWL_Spec.DataSetName);
                // Finds spec rows whose grid display name equals the upper-cased column key and
                // that name a lookup dataset, e.g. key "status" matches "STATUS"; only the first
                // match, vColRow[0], is used below.
                WorklistSpec.WORKLIST_COLUMNRow[] vColRow = (WorklistSpec.WORKLIST_COLUMNRow[])vWL_Spec.WORKLIST_COLUMN.Select(string.Format("{0} = '{1}' AND {2} is not NULL", vWL_Spec.WORKLIST_COLUMN.GRID_DISPLAY_NAMEColumn.ColumnName, e.Column.Key.ToUpper(), vWL_Spec.WORKLIST_COLUMN.LOOKUP_TABLE_DSColumn.ColumnName));

                //column is not defined in specs, most likely a custom "added" column where we do not want to stop the display of the dropdown filters for the user
                if (vColRow != null && vColRow.Length == 0) return;

                // Choice list for the dialog: the translated Blanks entry first, then one string
                // per lookup row.
                var vItems = new List<string>();


                // Add blank values
                vItems.Add(GUIIntercept.ApplyTranslation("(Blanks)"));


                var vDS = new DataSet();
                vDS = RISDataStore.getInstance().getLookupTable(vColRow[0].LOOKUP_TABLE_DS.ToString());
                string vLookupFilter = string.Empty;
                // Inactive rows are dropped only when the lookup table has an "active" column; the
                // empty filter string otherwise selects every row.
                if (vDS.Tables[vColRow[0].LOOKUP_TABLE.ToString()].Columns.Contains("active"))
                {
                    vLookupFilter = "active='Y'";
                }
                foreach (DataRow vRow in vDS.Tables[vColRow[0].LOOKUP_TABLE.ToString()].Select(vLookupFilter))
                {
                    // The lookup column's value serves both as the condition's compare value and
                    // as the item's text.
                    ValueListItem vVl = new ValueListItem(new WorklistFilterCondition(e.Column, vRow[vColRow[0].LOOKUP_TABLE_COL.ToString()].ToString()), vRow[vColRow[0].LOOKUP_TABLE_COL.ToString()].ToString());
                    e.ValueList.ValueListItems.Add(vVl);
                    vItems.Add(vVl.ToString());
                }

                // Current conditions are read back so the dialog opens with them pre-checked; a
                // raw "(Blanks)" is swapped for its translation so it matches the dialog's entry.
                var vPreviouslySelectedItems = new List<string>();
                var vAllConditions = ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.Column.Key].FilterConditions.All;
                foreach (object vCondition in vAllConditions)
                {
                    var vFilter = (FilterCondition)vCondition;
                    if (vFilter.CompareValue.ToString() == "(Blanks)")
                    {
                        vPreviouslySelectedItems.Add(GUIIntercept.ApplyTranslation("(Blanks)"));
                    }
                    else
                    {
                        vPreviouslySelectedItems.Add(vFilter.CompareValue.ToString());
                    }
                }
                var vColumnHeaderCaption = ultraGrid1.DisplayLayout.Bands[0].Columns[e.Column.Key].Header.Caption.ToString();
                var vFilterForm = new MultipleFiltersform(vColumnHeaderCaption, vItems, vPreviouslySelectedItems);
                vFilterForm.FormBorderStyle = FormBorderStyle.Sizable;

                // Do not allow the filter form off screen.  If not sure enough room, then force it back from the right edge.
                if (Control.MousePosition.X + vFilterForm.Width > System.Windows.Forms.Screen.FromControl(this).Bounds.Right)
                {
                    // Example: mouse at X 1800, form width 400, screen right edge 1920; 2200
                    // exceeds 1920, so the form opens at X 1400, left of the pointer.
                    vFilterForm.Location = new Point(Control.MousePosition.X - vFilterForm.Width, Control.MousePosition.Y);
                }
                else
                {
                    vFilterForm.Location = new Point(Control.MousePosition.X, Control.MousePosition.Y);
                }

                // If the dialog is cancelled, the existing conditions stay as they were, but the
                // refresh event and the cancel below still run.
                if (vFilterForm.ShowDialog() == DialogResult.OK)
                {
                    List<string> vFilters = vFilterForm.getFiltersList();
                    // The old conditions are removed before the new ones are built, and the OR
                    // operator makes a row pass when it matches any selected value.
                    ControlHelper.ClearControlsWithDispose(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.Column.Key].FilterConditions);
                    ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.Column.Key].LogicalOperator = FilterLogicalOperator.Or;
                    foreach (string vFilterString in vFilters)
                    {
                        bool vStartEq = false;
                        // vStartEq marks the first selection for the paged filter; IndexOf returns
                        // the first match, so a later string equal to the first one is also
                        // marked.
                        if (vFilters.IndexOf(vFilterString) == 0)
                        {
                            vStartEq = true;
                        }
                        if (vFilterString ==
                            GUIIntercept.ApplyTranslation("(Blanks)")
                        )
                        {
                            ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.Column.Key].FilterConditions.Add(
                                FilterComparisionOperator.Equals, FilterCondition.BlankCellValue);
                            // Blanks reach the paged filter as an empty string, while the grid
                            // condition uses BlankCellValue.
                            if (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                                addPagedWLFilter(e.Column, "", FilterComparisionOperator.Equals, vStartEq);
                        }
                        else
                        {
                            ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.Column.Key].FilterConditions.Add(
                                FilterComparisionOperator.Equals, vFilterString);
                            if (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
                                addPagedWLFilter(e.Column, vFilterString, FilterComparisionOperator.Equals, vStartEq);
                        }
                    }

                    // With several OR conditions the operator dropdown is emptied so one operator
                    // cannot be chosen for all of them; with one or none every relational operator
                    // comes back.
                    if (ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.Column.Key].FilterConditions.Count > 1)
                    {
                        e.Column.FilterOperatorDropDownItems = FilterOperatorDropDownItems.None;
                    }
                    else
                    {
                        e.Column.FilterOperatorDropDownItems = FilterOperatorDropDownItems.AllRelationalOperators;
                    }

                    //remove this column from the filter list when the user removes all condition
                    if (vFilters.Count == 0 && (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable))
                    {
                        ControlHelper.ClearControlsWithDispose(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.Column.Key].FilterConditions);
                        var worklistContainerHelper = new WorklistContainerHelper();
                        // A Filter object is created when missing so deleteFilterValue always
                        // receives one to remove this column's entry from.
                        if (((WorklistViewControllerForSiteWorklist)this.Controller).Filter == null) {
                          ((WorklistViewControllerForSiteWorklist)this.Controller).Filter = new WorklistFilter();
                        }
                        worklistContainerHelper.deleteFilterValue(((WorklistViewControllerForSiteWorklist)this.Controller).Filter, e.Column.Key);
                    }
                    else
                    {
                        //Turn off the user views button to indicate that new filters have been applied by user
                        toggleMyViewButtonsVisualFeatures(mSYSTEM_DEFAULT_MY_VIEW_DESCR);
                    }
                    // Called directly with null sender and args to run the after-filter handling
                    // for the new conditions.
                    ultraGrid1_AfterRowFilterChanged(null, null);
                }
                // Fired whether or not the dialog was accepted.
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                //forces refresh of row colors

                //stop the default dropdown list from showing when clicking on a column filter
                e.Cancel = true;
                // Puts focus back on the filter row after the dialog closes.
                ultraGrid1.Rows.FilterRow.Activate();
            }
        }

        /// <summary>
        /// Rebuilds the changed column's conditions from the filter cell and, for a pageable list,
        /// schedules a delayed retrieval. Repeated Blanks or Non Blanks choices on the flags column
        /// only set the operator and return.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ultraGrid1_FilterCellValueChanged(object sender, FilterCellValueChangedEventArgs e)
        {

            // The retrieval time table starts empty after every filter edit.
            retrievalTimeHash = new System.Collections.Hashtable();
            Logger.Log(101000M);

            // Remembers which column was edited last.
            mPrevSelectedFilterCell = e.FilterCell.Column.Key;
            if (sDATETIME_COL_DATATYPE_NAME == e.FilterCell.Column.DataType.Name)
            {
                ColumnFilter vColFilter = ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[e.FilterCell.Column.Key];
                UltraGridColumn vColumn = e.FilterCell.Column;

                // The date column's conditions are cleared first, so new text replaces the old
                // condition; text that neither parses nor completes to a date leaves the column
                // with no date condition.
                ControlHelper.ClearControlsWithDispose(vColFilter.FilterConditions);

                DateTime vDate;
                if (DateTime.TryParse(e.FilterCell.Text, out vDate))
                    vColFilter.FilterConditions.Add(new DateTimeCalendarFilterCondition(vColumn, e.FilterCell.FilterOperator, e.FilterCell.Text));
                else
                {
                    // Fallback for partly typed mask text, such as a date with an empty time part.
                    string vNewDate = CheckForValidDate(e.FilterCell);
                    if (vNewDate != string.Empty)
                    {
                        vColFilter.FilterConditions.Add(new DateTimeCalendarFilterCondition(vColumn, e.FilterCell.FilterOperator, vNewDate));
                    }
                }
            }
            // Case-insensitive check for the flags column; it also runs after the date branch
            // above.
            if (e.FilterCell.Column.Key.ToLower() == "flags")
            {
                if (e.FilterCell.Column.FilterOperatorLocation == FilterOperatorLocation.WithOperand)
                {
                    // Hides an operator shown next to the operand in the flags filter cell.
                    e.FilterCell.Column.FilterOperatorLocation = FilterOperatorLocation.Hidden;
                }

                // The same Blanks or Non Blanks text as last time, raw or translated, only sets
                // the operator and returns, which skips the timer, the my-view reset and
                // ultraGrid1_AfterRowFilterChanged.
                if (mPrevFilterText == e.FilterCell.Text
                    &&
                    (
                        e.FilterCell.Text == "(Blanks)"
                        || e.FilterCell.Text == GUIIntercept.ApplyTranslation("(Blanks)")
                    )
                )
                {
                    e.FilterCell.FilterOperator = FilterComparisionOperator.Equals;
                    return;
                }
                else if (mPrevFilterText == e.FilterCell.Text
                    &&
                    (
                        e.FilterCell.Text == "(Non Blanks)"
                        || e.FilterCell.Text == GUIIntercept.ApplyTranslation("(Non Blanks)")
                    )
                )
                {
                    e.FilterCell.FilterOperator = FilterComparisionOperator.NotEquals;
                    return;
                }
                else if (e.FilterCell.Text == ""
                    && e.FilterCell.Value != null
                    &&
                    (
                        e.FilterCell.Value.ToString() == "(Blanks)"
                        || e.FilterCell.Value.ToString() == GUIIntercept.ApplyTranslation("(Blanks)")
                    )
                )
                {
                    // Same early return when the text is empty but the cell's value still holds
                    // Blanks or Non Blanks.
                    e.FilterCell.FilterOperator = FilterComparisionOperator.Equals;
                    return;
                }
                else if (e.FilterCell.Text == ""
                    && e.FilterCell.Value != null
                    &&
                    (
                        e.FilterCell.Value.ToString() == "(Non Blanks)"
                        || e.FilterCell.Value.ToString() == GUIIntercept.ApplyTranslation("(Non Blanks)")
                    )
                )
                {
                    e.FilterCell.FilterOperator = FilterComparisionOperator.NotEquals;
                    return;
                }

                // Stored only when no early return happened, so the next change is compared
                // against this text.
                mPrevFilterText = e.FilterCell.Text;


                bool indicatorFound = true;

                // All flag conditions are rebuilt from this one cell, and rows are filtered across
                // the whole band.
                ControlHelper.ClearControlsWithDispose(ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].FilterConditions);
                ultraGrid1.DisplayLayout.Override.RowFilterMode = RowFilterMode.AllRowsInBand;
                string conditionKey = null;
                if (e.FilterCell.Text == "(Blanks)" || e.FilterCell.Text == GUIIntercept.ApplyTranslation("(Blanks)"))
                {
                    e.FilterCell.FilterOperator = FilterComparisionOperator.Equals;
                    // The cell value becomes 0 with Equals for Blanks or NotEquals for Non Blanks,
                    // so, unless the editor still holds a FilterCondition, the key read below is
                    // "0".
                    e.FilterCell.SetValue(0, false);
                }
                else if (e.FilterCell.Text == "(Non Blanks)" || e.FilterCell.Text == GUIIntercept.ApplyTranslation("(Non Blanks)"))
                {
                    e.FilterCell.FilterOperator = FilterComparisionOperator.NotEquals;
                    e.FilterCell.SetValue(0, false);
                }

                // Key precedence: a FilterCondition in the active editor, then the cell value (a
                // FilterCondition's compare value or its string), and otherwise no key, leaving
                // the flags column unfiltered.
                if (e.FilterCell.IsInEditMode && e.FilterCell.EditorResolved.IsValid
                    && e.FilterCell.EditorResolved.Value != null
                    && e.FilterCell.EditorResolved.Value is FilterCondition)
                {
                    conditionKey = ((FilterCondition)e.FilterCell.EditorResolved.Value).CompareValue.ToString();
                }
                else if (e.FilterCell.Value != null && !ReferenceEquals(e.FilterCell.Value, DBNull.Value))
                {
                    object value = e.FilterCell.Value;
                    if (value is FilterCondition)
                    {
                        conditionKey = ((FilterCondition)value).CompareValue.ToString();
                    }
                    else
                    {
                        conditionKey = e.FilterCell.Value.ToString();
                    }
                }
                else
                {
                    indicatorFound = false;
                }

                if (indicatorFound)
                {
                    // Uses the cell's current operator, so a Non Blanks choice yields a NotEquals
                    // condition.
                    ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].FilterConditions.Add(new FlagFilterCondition(ultraGrid1.DisplayLayout.Bands[0].Columns["flags"], e.FilterCell.FilterOperator, conditionKey));
                }
            }

            //manually add filter to the filterlist of filters in the worklist spec
            if (Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)Controller).Pageable)
            {
                // The cell is taken out and re-added so it sits at the end of mFilterCells as the
                // latest edit, never twice.
                if (mFilterCells.Contains(e.FilterCell))
                {
                    mFilterCells.Remove(e.FilterCell);
                }

                // Tag records whether a retrieval was idle when this edit was made.
                e.FilterCell.Tag = !mRetrieveBusy;
                mFilterCells.Add(e.FilterCell);

                // The pending timer is stopped and disposed so every change restarts the
                // countdown; e.g. three keystrokes 300 ms apart with an 800 ms interval give one
                // tick, 800 ms after the last key.
                if (tmrDelayedFilterRefresh != null)
                {
                    tmrDelayedFilterRefresh.Enabled = false;
                    tmrDelayedFilterRefresh.Stop();
                    tmrDelayedFilterRefresh.Dispose();
                }
                tmrDelayedFilterRefresh = new Timer();
                if (sDATETIME_COL_DATATYPE_NAME == e.FilterCell.Column.DataType.Name)
                {
                    tmrDelayedFilterRefresh.Interval = 2000; //Date filter users can type on the mask and we have to give them time to do this
                }
                else
                {
                    tmrDelayedFilterRefresh.Interval = 800;
                }

                //for test case to cover delayed filter retrieval from timer only
                if (sender == null)
                {
                    tmrDelayedFilterRefresh.Interval = 1;
                }

                // The tick handler receives the filter text through the timer's Tag.
                tmrDelayedFilterRefresh.Tag = e.FilterCell.Text;

                // Each timer is new, so it gets exactly one Tick subscription.
                tmrDelayedFilterRefresh.Tick += tmrDelayedFilterRefresh_Tick;
                tmrDelayedFilterRefresh.Enabled = true;
                tmrDelayedFilterRefresh.Start();
            }

            // Marks the saved view buttons as no longer matching the applied filters.
            toggleMyViewButtonsVisualFeatures(mSYSTEM_DEFAULT_MY_VIEW_DESCR);
            ultraGrid1_AfterRowFilterChanged(null, null);
        }

        /// <summary>Parses the user entered text for a date.  Returns the date of ... if it is a string otherwise, returns empty string</summary>
        private string CheckForValidDate(UltraGridFilterCell filterCell)
        {
            // The initial value is only a placeholder; TryParse overwrites it.
            var dt = DateTime.Now;
            var dtStr = string.Empty;
            var newDtStr = string.Empty;
            // The date part is taken as the text before the first space; text without a space
            // yields an empty result.
            int index = filterCell.Text.IndexOf(' ');
            if (index != -1)
            {
                dtStr = filterCell.Text.Substring(0, index);

                //remove the separater
                string dateWOSeperator = dtStr.Replace(CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator, string.Empty);

                //determine in the user did not complete the date (2007-10)
                if (filterCell.GetText(MaskMode.Raw).Length == dateWOSeperator.Length)
                {
                    // Raw mask text holds only entered characters, so equal lengths mean nothing
                    // was typed beyond the date digits. Example with "/" as separator: "2007/10/05
                    // __:__" gives "20071005", 8 digits, matching an 8-character raw text, so
                    // "2007/10/05" is parsed.
                    var dt2 = filterCell.Text.Substring(0, dtStr.Length);
                    if (DateTime.TryParse(dt2, out dt))
                    {

                        // Converted back to a string in the current culture; a failed parse leaves
                        // the result empty.
                        newDtStr = GetDateByOperator(dt, filterCell.FilterOperator).ToString();
                    }
                }
            }
            return newDtStr;
        }


        /// <summary>Set the time of the supplied date.</summary>
        /// <remarks>Set the time to 23:59:59 for a less than or equal, and to midnight for a less than <br/>
        /// Leave the time unchanged for all other operators</remarks>
        private DateTime GetDateByOperator(DateTime date, FilterComparisionOperator filterOperator)
        {
            // Only the two less-than operators change the date; every other operator returns it
            // unchanged.
            switch (filterOperator)
            {
                // The time is added to the existing time, so the result is exactly 23:59:59 only
                // for a midnight input, as CheckForValidDate supplies: "<= 2007/10/05" becomes "<=
                // 2007/10/05 23:59:59" and includes the whole day.
                case FilterComparisionOperator.LessThanOrEqualTo:
                    //LESSER<EQUAL
                    //set the time higher time part to the rollup
                    date = date.Add(new TimeSpan(23, 59, 59));
                    break;
                // For example, "< 2007/10/05" becomes "< 2007/10/05 00:00:00", which excludes
                // all times on that day.
                case FilterComparisionOperator.LessThan:
                    //LESSER<
                    //keep the time at the start of the day
                    date = date.Date;
                    break;
                default:
                    //do not change the time
                    break;
            }
            return date;
        }

        [ExcludeFromCodeCoverage]
        public void BaseWorkListControl_WorklistRefresh(object sender, EventArgs e)
        {
            Logger.Log(100963M);

            // Passes the event's sender through and no event arguments to the worklist retrieval.
            startWorklistRetrieve(sender, null);
        }
        #endregion Public Methods
    }
}
