// Ignore Spelling: Uncheck, Selectable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using System.Diagnostics;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Infragistics.Win.UltraWinEditors;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using System.Data;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.Logging;
using System.Linq.Expressions;
using Velneto.LandeTor.r2Common.Logging;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
    {
        private void BaseWorkListControl_OnRetrieveFinished(object sender, EventArgs e)
        {
            try
            {
                Logging.Logger.Log(123785);
                // The sender is expected to be this control type. For any other sender lControl is
                // null and the dispose check below is skipped.
                BaseWorkListControl lControl = sender as BaseWorkListControl;
                decimal LastClicked;
                // new decimal() is zero, so LastClicked stays 0 unless a new key matches a
                // remembered key. The fallback selection further down then compares row keys
                // against 0.
                LastClicked = new decimal();

                if (newSelectedWorklistKeys.Count > 0)
                {
                    // foundLastClick is set once and is not reset for each key. The outer loop
                    // therefore stops early only when the first new key is missing from
                    // mSelectedSiteWorklistKeys; otherwise every new key is scanned and
                    // LastClicked ends as the last new key that matched.
                    bool foundLastClick = false;
                    foreach (decimal newKey in newSelectedWorklistKeys)
                    {
                        foreach (decimal KeyThatShouldBeSelected in mSelectedSiteWorklistKeys)
                        {
                            if (newKey == KeyThatShouldBeSelected)
                            {
                                LastClicked = KeyThatShouldBeSelected;
                                foundLastClick = true;
                                break;
                            }
                        }
                        if (!foundLastClick)
                        { break; }
                    }
                    // The remembered keys are replaced by the new ones when the first new key was
                    // not remembered or when the counts differ. Example: remembered {5, 7} and new
                    // {5, 7, 9} give LastClicked 7; the counts are 2 and 3, so the list becomes
                    // {5, 7, 9} and the new list is emptied. With remembered {5, 7} and new {5,
                    // 7}, both lists are left as they are.
                    if (!foundLastClick || !(newSelectedWorklistKeys.Count == mSelectedSiteWorklistKeys.Count))
                    {
                        mSelectedSiteWorklistKeys.Clear();

                        foreach (decimal newKey in newSelectedWorklistKeys)
                        {
                            mSelectedSiteWorklistKeys.Add(newKey);
                        }
                        newSelectedWorklistKeys.Clear();
                    }
                }
                // A control that is disposed or being disposed gets no grid work, and the finally
                // block still logs the query time.
                if (lControl != null && (lControl.IsDisposed || lControl.Disposing))
                {
                    return;
                }
                if (InvokeRequired)
                {
                    // BeginInvoke queues this same handler, with the same sender and e, on the
                    // control's thread and returns at once. The finally block also runs for this
                    // return, so timing is logged here and again by the queued call, and the
                    // reconciliation above runs on both threads.
                    BeginInvoke(new EventArgsDelegate(BaseWorkListControl_OnRetrieveFinished), new[] { sender, e });
                    return;
                }
                else
                {

                    // try to select the rows that had previously been selected.  This logic was causing
                    // the application to hang badly in some cases, due to the number of events that needed
                    // to be processed to select all of the rows one by one (RIS-29231).  Adding SuspendLayout
                    // ResumeLayout around the code improved performance significantly.
                    if (mSelectedSiteWorklistKeys.Count >= 1)
                    {
                        // ResumeLayout sits in the finally so layout resumes even if parsing a key
                        // throws partway through.
                        ultraGrid1.SuspendLayout();

                        try
                        {
                            // Clearing first means only rows that match a remembered key end up
                            // selected.
                            ultraGrid1.Selected.Rows.Clear();
                            bool firstKeyFound = false;

                            // The flag is set for the span of the row-by-row selection loop. It is
                            // cleared after ResumeLayout, so the single explicit
                            // ultraGrid1_AfterSelectChange_1 call below runs with it false.
                            wReselectingRowsAfterRefreshInProgress = true;
                            // Loop over each site key (i.e each WL record that is selected currently)
                            for (int i = 0; i < mSelectedSiteWorklistKeys.Count; i++)
                            {
                                // The work grows as keys × top-level rows. Group-by rows are
                                // searched recursively by checkWorkListRows with the same key
                                // index, and the scan of top-level rows continues after a group
                                // match because break is reached only for a plain row.
                                foreach (UltraGridRow row in ultraGrid1.Rows)
                                {
                                    if (row.IsGroupByRow)
                                    {
                                        checkWorkListRows((UltraGridGroupByRow)row, i);
                                    }
                                    else
                                    {
                                        if (row.Cells != null)
                                        {
                                            // The key is read through the cell's string form. A
                                            // null Value throws on ToString, and non-numeric text
                                            // makes decimal.Parse throw; either exception leaves
                                            // through the finally blocks.
                                            if (decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()) == mSelectedSiteWorklistKeys[i])
                                            {
                                                if (!row.IsFilteredOut)
                                                {
                                                    row.Selected = true;
                                                    // Only the first matched top-level row is activated.
                                                    // Rows matched inside groups are activated by
                                                    // checkWorkListRows regardless of this flag.
                                                    if (!firstKeyFound)
                                                    {
                                                        row.Activated = true;
                                                        firstKeyFound = true;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            ultraGrid1.ResumeLayout();
                        }

                        wReselectingRowsAfterRefreshInProgress = false;
                        // Called once with null event args after all rows are selected, instead of
                        // once for each selected row.
                        ultraGrid1_AfterSelectChange_1(ultraGrid1, null);
                    }
                    // The remembered keys are consumed on every retrieve that reaches this point,
                    // whether or not any row matched.
                    mSelectedSiteWorklistKeys.Clear();
                }
                // because the rows were not found select the first available row on the grid
                if (ultraGrid1.Selected.Rows.Count < 1)
                {
                    // select the first available row after the last selected row in the grid (first search by grouped rows)
                    foreach (UltraGridRow row in ultraGrid1.Rows)
                    {

                        // a row is only taken if it is not a group-by row, is not filtered out
                        // and the active row is not a filter row, which cannot be clicked and activated
                        if (!row.IsGroupByRow && !row.IsFilteredOut && !(ultraGrid1.ActiveRow is UltraGridFilterRow))
                        {
                            // Takes the first plain, unfiltered top-level row in grid order whose
                            // key is greater than LastClicked; reparsing LastClicked's text gives
                            // back the same value. Example: LastClicked 7 and keys 3, 5, 9 select
                            // 9. With LastClicked 0, the first row with a positive key is taken.
                            // When the grid is grouped, every top-level row is a group-by row, so
                            // neither pass finds anything.
                            if (decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()) > decimal.Parse(LastClicked.ToString()))
                            {
                                row.Selected = true;
                                row.Activated = true;
                                break;
                            }
                        }
                        else if (ultraGrid1.ActiveRow is UltraGridFilterRow)
                        {
                            // While the active row stays the filter row, the first condition fails
                            // for every row, so this call is made once for each row visited.
                            SelectPrevFilterCel();
                        }
                    }

                    // if the row was not found below the selected rows of the grid check to see if there is a row above the selected rows of the grid
                    if (ultraGrid1.Selected.Rows.Count < 1)
                    {
                        // This pass takes the first row in grid order with a key below
                        // LastClicked, not the closest one. Example: LastClicked 9 with keys 3, 5
                        // selects 3. Unlike the first pass, it does not check whether the active
                        // row is the filter row.
                        foreach (UltraGridRow row in ultraGrid1.Rows)
                        {
                            // this if statement handles if the row available is from a Grouped by WL 
                            // if further the row is filtered out from the grid then we have another if to handle that
                            if (row.IsGroupByRow == false)
                            {
                                if (!row.IsFilteredOut)
                                {
                                    if (decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()) < decimal.Parse(LastClicked.ToString()))
                                    {
                                        row.Selected = true;
                                        row.Activated = true;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }

                // Re-adjust the width of column headers for the filter cells (RIS-30446)
                adjustFilterCells();

                enablePagingButtons();

                if (Controller is WorklistViewControllerForSiteWorklist)
                {
                    // For a pageable site worklist, every cell in mFilterCells is reapplied except
                    // the flags column, whose key is compared in lower case.
                    if ((Controller as WorklistViewControllerForSiteWorklist).Pageable)
                    {
                        for (int index = 0; index < mFilterCells.Count; index++)
                        {
                            UltraGridFilterCell lFilterCell = mFilterCells[index];

                            // Skip ULTRAGRIDcell Flags which is of type object
                            if (lFilterCell.Column.Key.ToLower() == "flags")
                            {
                                continue;
                            }

                            if (lFilterCell.Column.DataType == typeof(DateTime))
                            {
                                // The initial DateTime.Now is overwritten by TryParse. Only cells
                                // whose text does not parse as a date go through
                                // CheckForValidDate, and its result replaces the cell value only
                                // when it is not empty.
                                var setToToday = DateTime.Now;
                                if (!DateTime.TryParse(lFilterCell.Text, out setToToday))
                                {
                                    var valid = CheckForValidDate(lFilterCell);
                                    if (valid != string.Empty)
                                    {
                                        lFilterCell.Value = valid;
                                    }
                                }
                            }

                            // ApplyFilters runs for every cell except the flags column, whether or
                            // not it holds a date.
                            lFilterCell.ApplyFilters();
                        }
                    }

                    // Parent is read without a null check. The tab text becomes the controller's
                    // TabName, and OnTitleUpdated, if it has subscribers, receives the old and new
                    // titles.
                    string oldTitle = Parent.Text;
                    Parent.Text = (Controller as WorklistViewControllerForSiteWorklist).TabName;
                    OnTitleUpdated?.Invoke(this, oldTitle, Parent.Text);
                }
                // The flag is reset only when the method runs to this point, not on the early
                // returns above.
                CurrentlyRefreshingWorklistByAutomaticTimer = false;
            }
            finally
            {
                // The finally block logs query timing even on an early return or an exception.
                // A worklist with no spec row (the empty worklist) is logged without a name.
                DateTime stopWLRetrieveDt = DateTime.Now;

                // startWLRetrieveDt and retrieveWLCount are read as they stand when the handler
                // ends.
                RISPerformanceLogManager.Log("Worklist Query",
                    startWLRetrieveDt, stopWLRetrieveDt,
                    CurrentWorklistSpecRow?.WORKLIST_NAME, retrieveWLCount);
            }
        }

        /// <summary>
        /// Recursively searches a group-by row's rows for the plain, unfiltered row whose key
        /// equals mSelectedSiteWorklistKeys[index], then selects and activates it and expands its
        /// group chain. The break ends only the loop at the level where the match was found;
        /// enclosing levels keep scanning, so the same key in another group is also selected, and
        /// the row activated last stays active.
        /// </summary>
        public void checkWorkListRows(UltraGridGroupByRow rowsCollection, int index)
        {
            foreach (UltraGridRow row in rowsCollection.Rows.All) // grouped rows
            {
                if (row.IsGroupByRow)
                {
                    checkWorkListRows((UltraGridGroupByRow)row, index);
                }
                else
                {
                    if (row.Cells != null)
                    {
                        if (decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()) == mSelectedSiteWorklistKeys[index])
                        {
                            if (!row.IsFilteredOut)
                            {
                                row.Selected = true;
                                row.Activated = true;
                                if (row.ParentRow is not null)
                                {
                                    ExpandGroupBy(row.ParentRow);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the given row up through ParentRow until it is null, calling ExpandAncestors
        /// on each group-by row along the way. Plain rows on the path are only passed through.
        /// </summary>
        public void ExpandGroupBy(UltraGridRow Row)
        //get the selected row
        //check if it is a grouping
        //expand it
        //GET PARENT
        {
            if (Row.IsGroupByRow)
            {
                Row.ExpandAncestors();
            }

            if (Row.ParentRow is not null)
            {
                ExpandGroupBy(Row.ParentRow);
            }
        }

        /// <summary>
        /// Warns when columns that the worklist spec marks as always visible are hidden in the
        /// given layout. For a dynamic worklist, the flags come from the spec it references rather
        /// than from its own. A grid column's Key is matched against the spec column's
        /// GRID_DISPLAY_NAME in every band, so a column hidden in two bands is listed twice.
        /// </summary>
        private void CheckAlwaysVisibleColumns(UltraGridLayout layout, WorklistSpec worklistspec, decimal worklist_spec_key, string aWorklistViewKey, bool bIsMyView)
        {
            // GetSpecRow gets an empty name here, so a key of -1 throws unless the controller is
            // the empty-worklist controller. In that case current_spec_row is null and the dynamic
            // lookup is skipped.
            var current_spec_row = GetSpecRow(worklist_spec_key, string.Empty);
            decimal spec_key = worklist_spec_key;
            // Used for Dynamic WL type look at the base worklist for always visible columns
            if (current_spec_row is not null && !current_spec_row.IsDYNAMIC_WL_CONFIG_KEYNull())
            {
                // The new instance only supplies DataSetName for the lookup-table fetch and is
                // then replaced by the fetched table.
                var dynamicWLConfig = new DynamicWLConfig();
                dynamicWLConfig = (DynamicWLConfig)RISDataStore.getInstance().getLookupTable(dynamicWLConfig.DataSetName);

                var drows = dynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.FindByDYNAMIC_WORKLIST_CONFIG_KEY(current_spec_row.DYNAMIC_WL_CONFIG_KEY);

                if (drows is not null)
                {
                    // If no config row is found, spec_key stays the worklist's own key.
                    spec_key = drows.REFERENCE_WL_SPEC_KEY;
                }
            }

            var wlSpecColumns = worklistspec.WORKLIST_SPEC_X_COLUMN;
            // Example: spec_key 12 gives the filter "worklist_spec_key = 12 and <always-visible
            // column name>='Y'", with the decimal formatted straight into the filter text.
            var drowsAlwaysVisibleColumns = (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[])wlSpecColumns.Select(string.Format("worklist_spec_key = {0} and {1}='{2}'", spec_key, wlSpecColumns.ALWAYS_VISIBLE_IN_VIEWSColumn.ColumnName, 'Y'));
            var alwaysVisibleColumns = new List<string>();
            var nonVisibleColumns = new List<UltraGridColumn>();

            foreach (var drow in drowsAlwaysVisibleColumns)
            {
                string colKey = worklistspec.WORKLIST_COLUMN.FindByWORKLIST_COLUMN_KEY((decimal)drow["WORKLIST_COLUMN_KEY"]).GRID_DISPLAY_NAME;
                alwaysVisibleColumns.Add(colKey);
            }

            // With no always-visible columns, the layout is not inspected and no message appears.
            if (alwaysVisibleColumns.Count > 0)
            {
                foreach (UltraGridBand band in layout.Bands)
                {
                    foreach (UltraGridColumn col in band.Columns)
                    {
                        if (col.Hidden)
                        {
                            if (alwaysVisibleColumns.Contains(col.Key))
                            {
                                nonVisibleColumns.Add(col);
                            }
                        }
                    }
                }

                if (nonVisibleColumns.Count > 0)
                {
                    // A single message box lists the hidden column keys one per line between two
                    // translated sentences, with only an OK button.
                    var result = MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The following columns:") +
                                                   "\n" + string.Join("\n", nonVisibleColumns.Select(x => x.Key).ToArray()) + "\n" +
                                                   GUIIntercept.ApplyTranslation("are not visible in this view. Please add them to this view through the Column Selector."),
                                                   GUIIntercept.ApplyTranslation("Hidden columns"),
                                                   MessageBoxButtons.OK,
                                                   false
                                                   );
                }
            }
        }

        /// <summary>
        /// Each call replaces mLoadables with the result of searching from this control for
        /// IContextLoadable controls.
        /// </summary>
        public void findLoadables()
        {
            mLoadables = WorkItemHelper.findControlsOfType(this, typeof(IContextLoadable));
        }

        /// <summary>
        /// This method loads up the grid columns, if no worklist spec key or no worklist name is provided, This 
        /// method throws error.
        /// </summary>
        /// <param name="WLSpecKey">worklist spec key or -1 (blank)</param>
        /// <param name="WLName">worklist name or empty string</param>
        /// <returns>WLSpec data row </returns>
        private WorklistSpec.WORKLIST_SPECRow GetSpecRow(decimal WLSpecKey, string WLName)
        {
            // A key other than -1 takes priority and the name is ignored; the name is used only
            // when the key is -1. Either path returns CurrentWorklistSpecRow when it already
            // matches, which skips the library lookup and the closing log line.
            newLogger.Debug(string.Format("BaseWorkListControl.GetSpecRow method started for WL key: {0}, WL name: {1}", WLSpecKey, WLName));
            WorklistSpec.WORKLIST_SPECRow WLSpecRow = null;
            if (WLSpecKey != decimal.MinusOne)
            {
                if ((CurrentWorklistSpecRow != null) && (CurrentWorklistSpecRow.WORKLIST_SPEC_KEY == WLSpecKey))
                {
                    return CurrentWorklistSpecRow;
                }
                WLSpecRow = WorkListLib.GetWorklistSpecByKey(WLSpecKey);
            }
            else if (!string.IsNullOrEmpty(WLName))
            {
                if ((CurrentWorklistSpecRow != null) && (CurrentWorklistSpecRow.WORKLIST_NAME == WLName))
                {
                    return CurrentWorklistSpecRow;
                }
                WLSpecRow = WorkListLib.GetWorklistSpecByName(WLName);
            }
            else
            {
                // With neither key nor name, the empty-worklist controller gets null back instead
                // of an exception.
                if (!(Controller is WorklistViewControllerForEmptyWorklist))
                {
                    newLogger.Error("BaseWorkListControl.GetSpecRow method, both WL key and WL name are empty");
                    throw new Exception("must supply at least wlName or WL Spec key");
                }
            }
            newLogger.Debug(string.Format("BaseWorkListControl.GetSpecRow method ended, returened WL spec row, for WL key: {0}, WL name: {1}", WLSpecKey, WLName));
            return WLSpecRow;
        }

        /// <summary>
        /// This method clears the tool strip of all items and refreshes the my 
        /// view worklist, it is used when a person is validated
        /// </summary>
        public void loadMyViewsToolbar()
        {
            Logging.Logger.Log(123786);
            // The strip is rebuilt from empty on each call, so buttons from earlier calls and the
            // context menu are dropped.
            tsMyViewToolStrip.Items.Clear();
            tsMyViewToolStrip.ForeColor = DataWindow.DataWindowBase.DWHelpers.StyleManager.SE_ToolStrip_ForeColor; // Added this to preserve colors for visited link appearance
            tsMyViewToolStrip.ContextMenuStrip = null;

            tsMyViewToolStrip.Items.Add(tsbClearFilters);
            tsMyViewToolStrip.Items.Add(tsbRevealFilters);

            //Always add the Patient History button to the toolstrip
            tsMyViewToolStrip.Items.Add(tsbLoadPatientHistory);

            // This separator is the first one in the strip, and makeGroupViewsToolbarItem places
            // group-view buttons relative to it.
            ToolStripSeparator TempToolStripSeparator = new();
            tsMyViewToolStrip.Items.Add(TempToolStripSeparator);

            // tsSeparator2 follows directly, ahead of the paging buttons.
            tsMyViewToolStrip.Items.Add(tsSeparator2);

            // Texts and tooltips are translated again on every rebuild.
            tsbNextPage.Text = GUIIntercept.ApplyTranslation("Next Page");
            tsbNextPage.ToolTipText = GUIIntercept.ApplyTranslation("Next Page");
            tsMyViewToolStrip.Items.Add(tsbNextPage);

            tsbPreviousPage.Text = GUIIntercept.ApplyTranslation("Previous Page");
            tsbPreviousPage.ToolTipText = GUIIntercept.ApplyTranslation("Previous Page");
            tsMyViewToolStrip.Items.Add(tsbPreviousPage);

            // Order matters: group-view buttons are inserted relative to the first separator,
            // personal view buttons are appended after the paging buttons, and the context menu is
            // rebuilt last.
            loadGroupViewsToolBarItems();
            loadMyViewsToolbar(null);
            loadGroupViewsToolsStripMenuItems();

        }

        /// <summary>
        /// Always-show group views for the user's role group come first, then the keys that
        /// groupViewsMenuItem_Click recorded in mGroupBtnsViewed. makeGroupViewsToolbarItem skips a
        /// key whose button, with the same text and tag, is already on the strip, so a key in both
        /// lists yields one button. Without a role group key, only the recorded keys are used.
        /// </summary>
        public void loadGroupViewsToolBarItems()
        {
            string aWorklistViewKey = getControllerNameBasedOnType();
            string[] aWorklistViewKeyswVisitedList = null;
            if (RoleGroupManager.Instance.RoleGroupKey is not null)
            {
                aWorklistViewKeyswVisitedList = UserPreferenceContainer.getInstance().getAlwaysShowWorklistGroupViews(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey.ToString()), getControllerNameBasedOnType());
            }
            if (aWorklistViewKeyswVisitedList is not null && aWorklistViewKeyswVisitedList.Length > 0)
            {
                foreach (string tempAlwaysShowWLKey in aWorklistViewKeyswVisitedList)
                {
                    makeGroupViewsToolbarItem(tempAlwaysShowWLKey);
                }
            }

            if (mGroupBtnsViewed is not null && mGroupBtnsViewed.Count > 0)
            {
                foreach (string tempVisitedWLKey in mGroupBtnsViewed)
                {
                    makeGroupViewsToolbarItem(tempVisitedWLKey);
                }
            }
        }

        /// <summary>
        /// Returns the key under which views are stored for this controller. A conference
        /// controller with view sharing enabled gives its getWLName(). A scheduled conference with
        /// sharing disabled gives getUndatedConferenceName(). A plain conference controller with
        /// sharing disabled, or any other controller, gives mController.ToString().
        /// </summary>
        public string getControllerNameBasedOnType()
        {
            string viewKey = string.Empty;
            if (GUIConfiguration.getInstance().ConferencesShareViewsEnabled && (mController is WorklistViewControllerForConference || mController is WorklistViewControllerForConferenceScheduled))
            {
                // The scheduled type is tested first, so a controller matching both conference
                // types takes the scheduled branch.
                if (mController is WorklistViewControllerForConferenceScheduled)
                {
                    viewKey = ((WorklistViewControllerForConferenceScheduled)mController).getWLName();
                }
                else if (mController is WorklistViewControllerForConference)
                {
                    viewKey = ((WorklistViewControllerForConference)mController).getWLName();
                }
            }
            else
            {
                if (mController is WorklistViewControllerForConferenceScheduled)
                {
                    viewKey = ((WorklistViewControllerForConferenceScheduled)mController).getUndatedConferenceName();
                }
                else
                {
                    viewKey = mController.ToString();
                }
            }

            return viewKey;
        }

        /// <summary>
        /// Rebuilds the new-view context menu only when the role group's view keys differ, compared
        /// in order, from those stored in the menu's Tag at the last rebuild. With no role group,
        /// no keys or an unchanged list, the menu is left as it is.
        /// </summary>
        public void loadGroupViewsToolsStripMenuItems()
        {
            string aWorklistViewKey = getControllerNameBasedOnType();
            string[] aWorklistViewKeys = null;
            if (RoleGroupManager.Instance.RoleGroupKey is not null)
            {
                aWorklistViewKeys = UserPreferenceContainer.getInstance().getWorkListGroupViews(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey.ToString()), aWorklistViewKey);
            }

            bool isNewViewCollection = true;
            if (aWorklistViewKeys is not null && myViewsContextStripNewView.Tag is not null)
            {
                string[] oldaWorkListViewKeys = (string[])myViewsContextStripNewView.Tag;

                isNewViewCollection = !oldaWorkListViewKeys.SequenceEqual(aWorklistViewKeys);
            }


            if (aWorklistViewKeys != null && aWorklistViewKeys.Length > 0 && isNewViewCollection)
            {
                bool defaultViewButtonFound = false;
                // The rebuilt menu holds the add-my-view item, the system default item, the group
                // views, and a separator placed right after the system default item.
                myViewsContextStripNewView.Items.Clear();
                myViewsContextStripNewView.Items.Add(myViewsNewContextMenuItemAddMyView);
                myViewsContextStripNewView.Items.Add(systemDefaultToolStripMenuItem);

                foreach (string tempWorklistKey in aWorklistViewKeys)
                {
                    // makeGroupViewsToolStripMenuItem skips views that already have toolbar
                    // buttons, so only group views not yet on the toolbar are listed.
                    makeGroupViewsToolStripMenuItem(tempWorklistKey, false);
                }

                // A count above 2 means at least one group view item was added beyond the two
                // fixed items.
                if (myViewsContextStripNewView.Items.Count > 2)
                    myViewsContextStripNewView.Items.Insert(myViewsContextStripNewView.Items.IndexOf(systemDefaultToolStripMenuItem) + 1, new ToolStripSeparator());

                // The key array is stored for the next comparison, even when every view was
                // skipped.
                myViewsContextStripNewView.Tag = aWorklistViewKeys;
            }

        }

        /// <summary>
        /// Adds a menu item tagged with the view key unless the toolbar, not the menu, already
        /// holds an item with the same text and tag. Clicking the item goes to
        /// groupViewsMenuItem_Click.
        /// </summary>
        private void makeGroupViewsToolStripMenuItem(string aWorklistViewKey, bool thisViewIsDefault)
        {
            string groupView = UserPreferenceContainer.getInstance().getWorkListGroupViewName(aWorklistViewKey);
            bool groupviewAlreadyPresent = false;

            foreach (ToolStripItem toolStripItemgroupview in tsMyViewToolStrip.Items)
            {
                // Tag is read only for items whose text matches the view name, and such items must
                // carry a non-null Tag.
                if (toolStripItemgroupview.Text == groupView && toolStripItemgroupview.Tag.ToString() == aWorklistViewKey)
                {
                    groupviewAlreadyPresent = true;
                }
            }

            if (!groupviewAlreadyPresent)
            {
                ToolStripMenuItem tempTSMI = new ToolStripMenuItem();
                tempTSMI.Tag = aWorklistViewKey;
                string fullName = UserPreferenceContainer.getInstance().getWorkListGroupViewName(aWorklistViewKey);
                tempTSMI.Text = fullName;
                tempTSMI.DisplayStyle = ToolStripItemDisplayStyle.Text;
                EventHelper.RegisterEvent(tempTSMI, "Click", new EventHandler(groupViewsMenuItem_Click));
                myViewsContextStripNewView.Items.Add(tempTSMI);

            }
        }

        /// <summary>
        /// Appends one button for each personal view the current user saved under this controller's
        /// view key. Buttons go after the existing items; loadMyViewsToolbar() clears the strip
        /// before calling this.
        /// </summary>
        public void loadMyViewsToolbar(string defaultWorklistViewKey)
        {
            // Load my view buttons...
            Logging.Logger.Log(100972);
            String aWorklistViewKey = getControllerNameBasedOnType();
            decimal currentPersonKey = UserContext.getInstance().userPersonKey;

            String[] aWorklistViewKeys = UserPreferenceContainer.getInstance().getWorkListViews(currentPersonKey, aWorklistViewKey);
            if (aWorklistViewKeys is not null && aWorklistViewKeys.Length > 0)
            {
                foreach (string tempWorklistKey in aWorklistViewKeys)
                {
                    makeMyViewsToolbarItem(tempWorklistKey);
                }
            }
        }

        /// <summary>
        /// Works like the personal loader, but for role group views through
        /// makeGroupViewsToolbarItem, so keys already on the strip are skipped. Nothing is loaded
        /// without a role group key.
        /// </summary>
        public void loadMyGroupViewsToolbar(string defaultWorklistViewKey)
        {
            // Load my view buttons...
            Logging.Logger.Log(123787);
            String aWorklistViewKey = getControllerNameBasedOnType();
            string[] aWorklistViewKeys = null;
            if (RoleGroupManager.Instance.RoleGroupKey is not null)
            {
                aWorklistViewKeys = UserPreferenceContainer.getInstance().getWorkListGroupViews(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey.ToString()), aWorklistViewKey);
            }
            if (aWorklistViewKeys is not null && aWorklistViewKeys.Length > 0)
            {
                foreach (string tempWorklistKey in aWorklistViewKeys)
                {
                    makeGroupViewsToolbarItem(tempWorklistKey);
                }
            }
        }

        /// <summary>
        /// Tag holds the view key and the text holds the saved view name. Clicks go to
        /// myViewsButton_Click and mouse-downs to myViewsButton_MouseDown.
        /// </summary>
        private void makeMyViewsToolbarItem(string aWorklistViewKey)
        {
            Logging.Logger.Log(100974);
            ToolStripButton tempTSB = new()
            {
                Tag = aWorklistViewKey,
                Text = UserPreferenceContainer.getInstance().getWorkListViewName(aWorklistViewKey),
                DisplayStyle = ToolStripItemDisplayStyle.Text
            };
            EventHelper.RegisterEvent(tempTSB, "Click", new EventHandler(myViewsButton_Click));
            EventHelper.RegisterEvent(tempTSB, "MouseDown", new MouseEventHandler(myViewsButton_MouseDown));
            tsMyViewToolStrip.Items.Add(tempTSB);
        }

        /// <summary>
        /// Inserts a group-view button unless one with the same text and tag sits among the items
        /// up to the first separator. Example: [A, B, C, separator, ...] puts the button at index
        /// 2, giving [A, B, new, C, separator]. A second call inserts before C again, so group
        /// buttons keep their call order. With no separator, the button is appended.
        /// </summary>
        private void makeGroupViewsToolbarItem(string aWorklistViewKey)
        {
            Logging.Logger.Log(100974);
            string groupView = UserPreferenceContainer.getInstance().getWorkListGroupViewName(aWorklistViewKey);
            bool groupviewAlreadyPresent = false;
            int insertItemAt = tsMyViewToolStrip.Items.Count;
            foreach (ToolStripItem toolStripItemgroupview in tsMyViewToolStrip.Items)
            {
                if (toolStripItemgroupview.Text == groupView && toolStripItemgroupview.Tag.ToString() == aWorklistViewKey)
                {
                    groupviewAlreadyPresent = true;
                }
                if (toolStripItemgroupview is ToolStripSeparator)
                {
                    insertItemAt = tsMyViewToolStrip.Items.IndexOf(toolStripItemgroupview) - 1;
                    break;
                }
            }

            if (!groupviewAlreadyPresent)
            {
                ToolStripButton tempTSB = new()
                {
                    Tag = aWorklistViewKey,
                    Text = groupView,
                    DisplayStyle = ToolStripItemDisplayStyle.Text
                };
                EventHelper.RegisterEvent(tempTSB, "Click", new EventHandler(groupViewsButton_Click));
                EventHelper.RegisterEvent(tempTSB, "MouseDown", new MouseEventHandler(groupViewsButton_MouseDown));
                tsMyViewToolStrip.Items.Insert(insertItemAt, tempTSB);
                // Each new button triggers a menu reload, which rebuilds only if the role group's
                // key list changed.
                loadGroupViewsToolsStripMenuItems();

            }
        }

        /// <summary>
        /// Loads the clicked group view's layout, or the system default layout when the sender is
        /// null or its text is the translated "System Default", and marks the chosen button. It
        /// refreshes the worklist only when setPagedWLFilterAndSort returns true, then calls the
        /// filter-changed handler with "MyView" as sender.
        /// </summary>
        private void groupViewsButton_Click(object sender, EventArgs e)
        {
            string aWorklistViewKey;
            string buttonText;

            if (sender is null || sender.ToString() == GUIIntercept.ApplyTranslation("System Default"))
            {
                aWorklistViewKey = GUIIntercept.ApplyTranslation("System Default");
                buttonText = GUIIntercept.ApplyTranslation("System Default");
            }
            else
            {
                aWorklistViewKey = ((ToolStripButton)sender).Tag.ToString();
                buttonText = ((ToolStripButton)sender).Text;
            }

            // The default layout is used only when both key and text equal
            // mSYSTEM_DEFAULT_MY_VIEW_DESCR. Otherwise the value goes to loadGridLayout as a view
            // key with the default flag false.
            if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(aWorklistViewKey) && mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(buttonText))
            {
                loadGridLayout(mSYSTEM_DEFAULT_MY_VIEW_DESCR, true, mController.WLSpecKey);
                toggleMyViewButtonsVisualFeatures(aWorklistViewKey);
                checkIfGroupByIsNeeded();

            }
            else
            {
                loadGridLayout(aWorklistViewKey, false, mController.WLSpecKey);
                toggleMyViewButtonsVisualFeatures(aWorklistViewKey);
                checkIfGroupByIsNeeded();
            }

            if (setPagedWLFilterAndSort())
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
             ultraGrid1_AfterRowFilterChanged("MyView", null);
        }

        /// <summary>
        /// Choosing a view from the menu also puts its button on the toolbar and records its key in
        /// mGroupBtnsViewed, which loadGroupViewsToolBarItems replays. Unlike the button handler,
        /// the system default path here does not update button visuals, and the worklist refresh is
        /// fired unconditionally.
        /// </summary>
        private void groupViewsMenuItem_Click(object sender, EventArgs e)
        {
            string aWorklistViewKey;
            string buttonText;

            if (sender is null || sender.ToString() == GUIIntercept.ApplyTranslation("System Default"))
            {
                aWorklistViewKey = GUIIntercept.ApplyTranslation("System Default");
                buttonText = GUIIntercept.ApplyTranslation("System Default");
            }
            else
            {
                aWorklistViewKey = ((ToolStripMenuItem)sender).Tag.ToString();
                buttonText = ((ToolStripMenuItem)sender).Text;
                // The button is created before the key is recorded. mGroupBtnsViewed can collect
                // repeated keys, and the replay skips them because the button already exists.
                makeGroupViewsToolbarItem(aWorklistViewKey);
                mGroupBtnsViewed.Add(aWorklistViewKey);
            }

            if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(aWorklistViewKey) && mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(buttonText))
            {
                loadGridLayout(mSYSTEM_DEFAULT_MY_VIEW_DESCR, true, mController.WLSpecKey);
                checkIfGroupByIsNeeded();
            }
            else
            {
                loadGridLayout(aWorklistViewKey, false, mController.WLSpecKey);
                toggleMyViewButtonsVisualFeatures(aWorklistViewKey);
                checkIfGroupByIsNeeded();
            }
            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
            ultraGrid1_AfterRowFilterChanged("MyView", null);

        }
    }
}
