using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Infragistics.Documents.Excel;
using Infragistics.Win;
using Infragistics.Win.Printing;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Excel = Infragistics.Documents.Excel;
using Velneto.LandeTor.UI.Flags;
using log4net;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Linq;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.UltraWinToolbars;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
    {
        private Point GetScreenCenterPoint(Control ctrl)
        {
            // Centres ctrl inside this control, in client coordinates.
            return new Point(this.Size.Width/2 - ctrl.Size.Width/2, this.Height/2 - ctrl.Size.Height/2);
        }        
      
        #region Show Error methods
        /// <summary>
        /// Display the newError where errors are processed from WSData in a utility class.
        /// Override it to do more, or more specialized, typed responses.
        /// </summary>
        /// <param name="aError"></param>
        public void showError(string aError)
        {
            MessageBoxCS.Show(aError);
        }
        #endregion                        

        #region IWorkListViewControl Members
        
        /// <summary>
        /// Shown instead of the grid when the list has too many rows. When the worklist's dynamic
        /// config has no org-structure filter, the message that mentions org structure is used.
        /// When the spec or config row is missing, the plain message is used.
        /// </summary>
        public void ShowWLExceedsMaxRows(decimal wlKey)
        {
            // The call can arrive after the control is gone, and touching disposed controls would
            // throw.
            if (ThisIsDisposed())
                return;

            if (BaseWorkListControl.wlLogger.IsDebugEnabled)
                BaseWorkListControl.wlLogger.Debug("Base Worklist Control: Show WL Exceeds Max Rows.");

            //get the dynamic wl spec
            DynamicWLSpec _dynamicWLSpec = new DynamicWLSpec();
            // Finds the spec by key in the cached lookup table. Only the first match is used.
            _dynamicWLSpec = (DynamicWLSpec)(RISDataStore.getInstance().getLookupTable(_dynamicWLSpec.DataSetName));
            DynamicWLSpec.WORKLIST_SPECRow[] wlSpecRows =
                (DynamicWLSpec.WORKLIST_SPECRow[])_dynamicWLSpec.WORKLIST_SPEC.Select(
                    _dynamicWLSpec.WORKLIST_SPEC.WORKLIST_SPEC_KEYColumn.ColumnName + " = " + wlKey);
            if (wlSpecRows.Length > 0)
            {

                //get the dynamic filter
                DynamicWLConfig _dynamicWLConfig = new DynamicWLConfig();
                _dynamicWLConfig = (DynamicWLConfig)(RISDataStore.getInstance().getLookupTable(_dynamicWLConfig.DataSetName));
                DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[] wlConfigRows = (DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[])_dynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.Select(_dynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName + "=" + wlSpecRows[0].DYNAMIC_WL_CONFIG_KEY);

                if (wlConfigRows.Length > 0)
                {
                    if (wlConfigRows[0].IsFILTER_BY_ORG_STRUCTURE_KEYNull())
                    {
                        lb_WLExceedsMaxRows.Text = WLExceedsMaximumRowIncludingOrgStructure;
                    }
                    else
                    {
                        lb_WLExceedsMaxRows.Text = WLExceedsMaximumRow;
                    }
                }
                else
                {
                    lb_WLExceedsMaxRows.Text = WLExceedsMaximumRow;
                }
            }
            else
            {
                lb_WLExceedsMaxRows.Text = WLExceedsMaximumRow;
            }

            // The panel is centred on the control, not on the screen. For a control 800 wide and a
            // panel 300 wide, X is 400 - 150 = 250.
            Point centerpoint = GetScreenCenterPoint(pnl_WLExceedsMaxRows);

            pnl_WLExceedsMaxRows.Location = centerpoint;
            pnl_WLExceedsMaxRows.Visible = true;
            // The grid is hidden so the warning panel is not drawn over stale rows.
            ultraGrid1.Visible = false;
        }
        #endregion
     
        /// <summary>
        /// The first row with more than one cell sets _cellcount. After that, _cellcount only
        /// shrinks, to the smallest cell count seen. Rows with a single cell are ignored on the
        /// first pass.
        /// </summary>
        private void ultraGrid1_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            //IN-15028 - "Continue" link on patient tab is not displayed in some cases, as in case of 34 and 92, probably based on preferences
            //Added a check on cellcount!=1 because there are scenarios where only single cell is returned
            if ((_firstPass && e.Row.Cells.Count > 1) ||
                (!_firstPass && e.Row.Cells.Count < _cellcount))
            {
                _cellcount = e.Row.Cells.Count;
                _firstPass = false;
            }

            // IN-448, IN-27906 Preset the which flag signature is displayed in the worklist (get from preferences)
            if (e.Row.Cells.Exists("flags"))
            {   // IN-27906 
                FlagCreator.getInstance().getImageToDisplay(e.Row, mController.ToString());
            }

            // Print-only adjustments follow. They change the print copy of the layout, not the
            // grid shown on screen.
            if (e.Row.Band.Layout.IsPrintLayout)
            {
                // ultragrid to be printed
                UltraGrid ultraGridToBePrinted = (UltraGrid) sender;

                // set this optional value to true to override the above property value during printing
                if (e.Row.Band.Layout.IsPrintLayout && _printOnlyVisibleRows)
                {
                    // first get the line of code that matches the rendering of the worklist row up to 
                    // the bottom line of the printed page and determine which are within the printable 
                    // area and which are not. The rows that are not within the printable row are 
                    // are marked hidden that way they will not be printed. This tweak is needed 
                    // because some print providers don't accurately repaginate according to the
                    // IsPrintLayout value of the ultragrids.

                    var row = ultraGridToBePrinted.GetRowFromPrintRow(e.Row);
                    // Rows with no UI element were not rendered inside the printable area, so they
                    // are hidden and left out of the print.
                    var rowElement = row.GetUIElement();
                    if (rowElement == null)
                    {
                        e.Row.Hidden = true;
                    }
                    else
                    {
                        var regionElement = rowElement.Parent;
                        // A row whose rectangle lies outside its parent region would fall past the
                        // page bottom, so it is hidden.
                        if (!rowElement.Rect.IntersectsWith(regionElement.Rect))
                            e.Row.Hidden = true;
                    }
                }

                /*
                 * We need to remove columns that don't fit on the page, due to  pagebreak bugs in infragistics
                 */
                if (e.Row.Band.Layout.IsPrintLayout && !_fitAllColumnsToPrintPage)
                {
                    // Only headers whose origin is below MAX_PRINT_PAGE_WIDTH and that have a UI
                    // element are kept. Every other column is hidden for printing. Columns are
                    // matched by caption, so two columns with the same caption share one outcome.
                    ColScrollRegion csr = ultraGridToBePrinted.ActiveColScrollRegion;
                    List<string> captionList = new List<string>();
                    int origin = 0;
                    //we need the list of headers that won't be cut off at the page boundary.
                    foreach (VisibleHeader header in csr.VisibleHeaders)
                    {
                        UIElement uie = header.Header.GetUIElement();
                        if (uie != null && header.Origin < MAX_PRINT_PAGE_WIDTH)
                        {
                            captionList.Add(header.Header.Caption);
                        }
                    }
                    foreach (UltraGridColumn col in e.Row.Band.Columns)
                    {
                        if (!captionList.Contains(col.Header.Caption))
                        {
                            col.Hidden = true;
                        }
                    }


                }

            }

        }

        private void GroupBoxesExpandedChanged(object sender, EventArgs e)
        {
            Logger.Log(100967); // base worklist control: started GroupBoxesExpandedChanged
            SuspendLayout();
            // The minimum sizes are set to zero first, so the new SplitterDistance is not rejected
            // or clamped by the old limits.
            splitContainer1.Panel1MinSize = 0;
            splitContainer1.Panel2MinSize = 0;
            if (this.uegbPatientSummary.Expanded)
            {
                // A zero height would collapse the top panel completely, so the splitter is only
                // moved for a positive height.
                if (uegbPatientSummary.Height > 0)
                {                  
                    splitContainer1.SplitterDistance = uegbPatientSummary.Height;
                }               

            }
            else
            {
                if (uegbPatientSummary.Height > 0)
                {
                    splitContainer1.SplitterDistance = uegbPatientSummary.Height;
                }
               
            }
            ResumeLayout();
        }

        internal void WorkListViewControl_Load(object sender, EventArgs e)
        {
            Logger.Log(101005); // base worklist control: started WorkListViewControl_Load
            // The splitter is fixed, so only the summary group box's expand and collapse moves it.
            splitContainer1.IsSplitterFixed = true;

            setGUIPreferences();
        }

        /// <summary>
        /// For single row expanding only - otherwie multi-widget expanding is the default
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private void ultraGrid1_AfterRowActivate(object sender, EventArgs e)
        {
            Logger.Log(100993); // base worklist control: started ultraGrid1_AfterRowActivate
            UltraGrid grid = sender as UltraGrid;

            // Uses the element the mouse last entered to find which row the user clicked. If the
            // mouse is over no row, nothing changes.
            UIElement element = grid.DisplayLayout.UIElement.LastElementEntered;
            if (element == null)
                return;

            // Get the row, if the mouse is hovering on this row element
            RowUIElement rowElement = element is RowUIElement ? (RowUIElement) element 
                : (RowUIElement) element.GetAncestor(typeof (RowUIElement));

            if (rowElement == null)
                return;

            UltraGridRow selectedRow = (UltraGridRow) rowElement.GetContext(typeof (UltraGridRow));

            if (selectedRow == null) 
              return;

            Point mousePos = grid.PointToClient(Control.MousePosition);
            // Clicking on a splitter or resize handle must not collapse the rows, so the method
            // exits there.
            UIElement mouseElement = element.AdjustableElementFromPoint(mousePos);
            // If the mouse is hovering on an adjustable element, then don't collapse.
            if (mouseElement != null)
                return;

            // Collapses every row, then expands only the activated one, so a single row is
            // expanded at a time.
            ultraGrid1.Rows.CollapseAll(true);
            selectedRow.Expanded = true;
        }

        /// <summary>
        /// Reload contextloadables with using the mContext field already created.
        /// Used for handling focus events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReloadLoadables(object sender, EventArgs e)
        {
            Logger.Log(100982); // base worklist control: started ReloadLoadables
            // Called from focus events that may come from another thread. The call is re-posted
            // onto the UI thread, because the controls may only be touched there.
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(ReloadLoadables), new object[] { sender, e });
            }
            // there was a context
            else if (mContext != null && mContext.PatientPK != 0)
            {
                // The patient name is shown only when one row or none is selected. With several
                // rows selected, one name would be misleading, so the title is cleared.
                if (ultraGrid1.Selected.Rows.Count <= 1)
                {
                    uegbPatientSummary.Text = mContext.PatientFullName;
                }
                else
                {
                    //  *********  T5646  ***********
                    uegbPatientSummary.Text = "";
                }

                if (mLoadables != null)
                {
                    foreach (IContextLoadable loadable in mLoadables)
                    {
                        // Each loadable is loaded on its own, so a failure in one is logged and
                        // the rest still get the context.
                        try
                        {
                            loadable.LoadContext(mContext);
                        }
                        catch (Exception exc)
                        {
                            Logger.Log(100528, "R2UI - BaseWorkListControl: ReloadLoadables - Message:" + exc.Message);
                            Logger.Log(101566, "R2UI - BaseWorkListControl: ReloadLoadables - Stack Trace:" + exc.StackTrace);
                        }
                    }
                }
            }
            // there was not
            else
            {
                uegbPatientSummary.Text = "";

                if (mLoadables != null)
                {
                    foreach (IContextLoadable loadable in mLoadables)
                    {
                        try
                        {
                            // With no patient, loadables still receive the context, null or with
                            // PatientPK 0, so they can clear themselves.
                            loadable.LoadContext(mContext);
                        }
                        catch (Exception exc)
                        {
                            Logger.Log(100528, "R2UI - BaseWorkListControl: ReloadLoadables - Message:" + exc.Message);
                            Logger.Log(101566, "R2UI - BaseWorkListControl: ReloadLoadables - Stack Trace:" + exc.StackTrace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for main datagrid
        /// </summary>
        private void OtherWorklistAfterSelectChange()
        {
            Logger.Log(100980); // base worklist control: started OtherWorklistAfterSelectChange
            if (ultraGrid1.Selected.Rows.Count > 0 && ultraGrid1.Selected.Rows[0].Cells != null)
            {
                WorklistBindingSource.ResetBindings(true);
            }
        }

        private void OrderedListAfterSelectChange()
        {
            Logger.Log(100979); // base worklist control: started OrderedListAfterSelectChange
            // Group-by rows carry no patient, so the summary title is not set from them.
            if (ultraGrid1.Selected.Rows.Count > 0 && ultraGrid1.Selected.Rows[0].GetType() != typeof(UltraGridGroupByRow))
            {
                uegbPatientSummary.Text = CurrentContext.PatientFullName;
            }
        }

        private void updateGridLayout(string aViewToUpdate)
        {
            Logger.Log(102240); // base worklist control: started updateGridLayout
            // The system default view cannot be overwritten. A null name means no view is
            // selected.
            if (aViewToUpdate != null && !mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(aViewToUpdate))
            {
                if (MessageBoxCS.Show("Are you sure you would like to update this view?", "Update View",
                                      MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    r2Common.Controls.MyViews.MyViewMaintainer mvm = new r2Common.Controls.MyViews.MyViewMaintainer(getControllerNameBasedOnType(), new GridMyViewManagedItem(ultraGrid1, getControllerNameBasedOnType()), null);
                    mvm.SaveCurrentWorklistView(aViewToUpdate, true);
                    loadMyViewsToolbar();
                    toggleMyViewButtonsVisualFeatures(currentWorklistKey);
                }
            }
        }

        private void deleteGridLayout(string aViewToDelete)
        {
            Logger.Log(100965); // base worklist control: started deleteGridLayout
            if (MessageBoxCS.Show("Are you sure you would like to delete this view?", "Delete View",
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                UserPreferenceContainer.getInstance().deleteWorkListView(aViewToDelete);
                loadMyViewsToolbar();

                // If the deleted view was the active one, a replacement is loaded in this order:
                // the user's personal default first, then the role group's default view, and
                // finally the system default.
                string currentView = currentWorklistKey;
                if (currentView == aViewToDelete)
                {
                    // set to use last person's worklist default view
                    string view = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType(), null);
                    string groupview = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());
                    if (view == null && groupview == null)
                    {
                        view = mSYSTEM_DEFAULT_MY_VIEW_DESCR;
                        loadGridLayout(view, true, mController.WLSpecKey);
                    }
                    else if (view == null && groupview != null)
                    {
                        view = groupview;
                        loadGridLayout(view, false, mController.WLSpecKey);
                    }
                    else if (view != null)
                    {
                        loadGridLayout(view, true, mController.WLSpecKey);
                    }
                    currentView = view;
                }

                toggleMyViewButtonsVisualFeatures(currentView);
                // Reapplies the filter-changed handling for the view that is now shown.
                ultraGrid1_AfterRowFilterChanged("MyView", null);
            }
        }

        private void updateGridLayoutForGroup(string aViewToUpdate)
        {
            Logger.Log(102240); // base worklist control: started updateGridLayoutForGroup
            if (aViewToUpdate != null && !mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(aViewToUpdate))
            {
                if (MessageBoxCS.Show("Are you sure you would like to update this group view?", "Update Group View",
                                      MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    r2Common.Controls.MyViews.MyViewMaintainer mvm = new r2Common.Controls.MyViews.MyViewMaintainer(getControllerNameBasedOnType(), new GridMyViewManagedItem(ultraGrid1, getControllerNameBasedOnType()), null);
                    mvm.SaveCurrentWorklistGroupView(aViewToUpdate, true);
                    loadMyViewsToolbar();
                    toggleMyViewButtonsVisualFeatures(currentWorklistKey);
                }
            }
        }

        private void deleteGridLayoutForGroup(string aViewToDelete)
        {
            Logger.Log(100965); // base worklist control: started deleteGridLayout
            if (MessageBoxCS.Show("Are you sure you would like to delete this group view?", "Delete Group View",
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                UserPreferenceContainer.getInstance().deleteWorkListGroupView(aViewToDelete);
                // Drops the deleted group view from the buttons already shown, so the toolbar
                // reload does not bring it back.
                if (mGroupBtnsViewed.Contains(aViewToDelete))
                    mGroupBtnsViewed.Remove(aViewToDelete);

                loadMyViewsToolbar();

                string currentView = currentWorklistKey;
                if (currentView == aViewToDelete)
                {
                    // set to use last person's worklist default view
                    string view = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType(), null);
                    string groupview = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());
                    if (view == null && groupview == null)
                    {
                        view = mSYSTEM_DEFAULT_MY_VIEW_DESCR;
                        loadGridLayout(view, true, mController.WLSpecKey);
                    }
                    else if (view == null && groupview != null)
                    {
                        view = groupview;
                        loadGridLayout(view, false, mController.WLSpecKey);
                    }
                    else if (view != null)
                    {
                        loadGridLayout(view, true, mController.WLSpecKey);
                    }
                    currentView = view;
                }

                toggleMyViewButtonsVisualFeatures(currentView);
                ultraGrid1_AfterRowFilterChanged("MyView", null);
            }
        }

        internal UltraGridRow getCurrent()
        {
            Logger.Log(100966); // base worklist control: started getCurrent - returning ultraGrid1.Selected.Rows[0]
            // Throws when no row is selected. Callers must make sure the selection count is
            // greater than 0 first.
            UltraGridRow currentrow = ultraGrid1.Selected.Rows[0];  // IN-28502, exit app kept this with no check, so even though will never be null, checking for a count > 0 earlier.
            return currentrow;
        }

        internal void Remove(string column, object key)
        {
            Logger.Log(100983); // base worklist control: started Remove
            if (ultraGrid1.Selected.Rows.Count > 0)
            {
                if (getMainTable() != null)
                {
                    // The key is escaped and quoted for DataTable.Select, so quotes in the value
                    // cannot break the filter expression. Nothing is deleted when no row is
                    // selected.
                    DataRow[] rows = getMainTable().Select(column + " = '" + UtilsLib.EscapeChars(key.ToString()) + "'");
                    foreach (DataRow row in rows)
                    {
                        row.Delete();
                    }
                }
            }

            if (ultraGrid1.DataSource != null)
            {
                // After rows are removed, the first row is selected again so that something stays
                // selected.
                if (ultraGrid1.Rows.Count > 0 && ultraGrid1.Selected.Rows.Count == 0)
                {
                    ultraGrid1.Selected.Rows.Add(ultraGrid1.Rows[0]);
                }
            }
        }

        public void loadCurrentWorklistGridLayout()
        {
            // break down the filter condition to list of filters
            List<FilterConditionAndLogicalOp> origList = new List<FilterConditionAndLogicalOp>();
            // Copies every column filter of band 0 into plain lists before the layout reloads. The
            // reload replaces the filter objects, so the user's current filtering would otherwise
            // be lost.
            for (int k = 0; k < ultraGrid1.DisplayLayout.Bands[0].ColumnFilters.Count; k++)
            {
                FilterConditionAndLogicalOp columnFilters = new FilterConditionAndLogicalOp();
                List<FilterCondition> filters = new List<FilterCondition>();
                foreach (FilterCondition fc in ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[k].FilterConditions)
                {
                    // Flag conditions carry a flag signature that a plain FilterCondition copy
                    // would drop, so they are rebuilt as FlagFilterCondition. A flags condition
                    // that is not of that type is logged and skipped, not copied.
                    if (fc.Column.Key == "flags")
                    {
                        FlagFilterCondition fly = fc as FlagFilterCondition;
                        // IN-19581 - tried to cast the fc as FlagFilterFondition but when trying to get the value in
                        //  clear cache wasn't giving us the element at this point and leaving false (eg value in objectstoberecalled)
                        //  changed this to use an enum to get a list of objects but still problems.  Try to cast it here as a work around for now.
                        if (fly != null)
                        {
                            filters.Add(new FlagFilterCondition(fly.Column, fly.ComparisionOperator, fly.FlagSignature));
                        }
                        else
                        {
                            newLogger.Error(string.Format("There was an error converting a flag filter condition. Skipping it! fc.Column = {0},fc.compareOperator = {1}, fc.compareValue = {2} ", fc.Column.ToString(), fc.ComparisionOperator.ToString(), fc.CompareValue.ToString()));
                        }
                    }
                    else
                    {
                        filters.Add(new FilterCondition(fc.Column, fc.ComparisionOperator, fc.CompareValue));
                    }
                    // Records the runtime type of the condition so the same subclass can be
                    // rebuilt after the reload. When a column holds conditions of mixed types,
                    // only the last one's type is kept.
                    columnFilters.FilterConditionType = fc.GetType();
                }
                columnFilters.Filters = filters;
                columnFilters.Operator = ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[k].LogicalOperator;
                origList.Add(columnFilters);
            }

            bool hadSortedCols = false;
            // Maps a column index to true when that column sorts descending. The key is the column
            // index, not the sort position, so the restore below re-adds columns in dictionary
            // enumeration order.
            Dictionary<int, bool> origSortedCols = new Dictionary<int, bool>();   // int == index, bool == descending
            List<int> origGroupByCols = new List<int>();   // indexes of columns the view is grouped by

            if (ultraGrid1.DisplayLayout.Bands[0].HasSortedColumns)
            {
                hadSortedCols = true;
                SortedColumnsCollection sortedColumns = ultraGrid1.DisplayLayout.Bands[0].SortedColumns;

                for (int index = 0; index < sortedColumns.Count; index++)
                {
                    bool sortIndicator_descending = (sortedColumns[index].SortIndicator == SortIndicator.Descending);
                    origSortedCols.Add(sortedColumns[index].Index, sortIndicator_descending);
                    if (sortedColumns[index].IsGroupByColumn)
                        origGroupByCols.Add(sortedColumns[index].Index);
                }
            }
            
            // Reloads the saved layout for the current view, which resets filters and sorting. The
            // restore below depends on the reloaded band having at least as many column filters as
            // before, because origList is indexed by the same k.
            loadGridLayout(currentWorklistKey, bIsMyView, mController.WLSpecKey);
            for (int k = 0; k < ultraGrid1.DisplayLayout.Bands[0].ColumnFilters.Count; k++)
            {
                ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[k].FilterConditions.Clear();
                List<FilterCondition> filters = origList[k].Filters;
                ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[k].LogicalOperator = origList[k].Operator;
                foreach (FilterCondition fc in filters)
                {
                    // A flags condition is re-attached to the reloaded "flags" column, so it does
                    // not point at the column object from before the reload.
                    if (fc.Column != null && fc.Column.Key != null && fc.Column.Key == "flags")
                    {
                        FlagFilterCondition fly = fc as FlagFilterCondition;
                        ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].FilterConditions.Add(new FlagFilterCondition(ultraGrid1.DisplayLayout.Bands[0].Columns["flags"], fly.ComparisionOperator, fly.FlagSignature));
                    }
                    else
                    {
                        // Rebuilds the condition with the recorded subclass. That type needs a
                        // constructor taking (column, operator, value), or CreateInstance throws.
                        FilterCondition fc2 =
                            (FilterCondition)Activator.CreateInstance(origList[k].FilterConditionType, fc.Column, fc.ComparisionOperator,
                                                                      fc.CompareValue);
                        ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[k].FilterConditions.Add(fc2);
                    }
                }
            }

            if (hadSortedCols)
            {
                // The sort handler is detached while sorting is rebuilt, so clearing and re-adding
                // columns does not raise the handler once per change. It is reattached afterwards.
                ultraGrid1.AfterSortChange -= ultraGrid1_AfterSortChange;
                ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Clear();

                foreach (int index in origSortedCols.Keys)
                {
                    ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Add(ultraGrid1.DisplayLayout.Bands[0].Columns[index],
                                                                        origSortedCols[index], origGroupByCols.Contains(index));
                }
                ultraGrid1.AfterSortChange += new BandEventHandler(ultraGrid1_AfterSortChange);
            }
            // Runs the filter-changed handler once the filters and sorting are back in place.
            ultraGrid1_AfterRowFilterChanged("MyView", null);
        }

        /// <summary>
        /// are all the columns we need in view?
        /// </summary>
        /// <returns></returns>
        private bool needMoreColumnsForGrid()
        {
            // RequestedColumns is locked because it may be filled from another thread while the
            // grid columns are checked.
            lock (RequestedColumns)
            { // empty list? obviously not.
                if (RequestedColumns.Count == 0) return false;

                foreach (UltraGridColumn col in ultraGrid1.DisplayLayout.Bands[0].Columns)
                {
                    // A visible column that is missing from the requested list means the data
                    // lacks a column the view shows, so more columns must be fetched.
                    if (!col.Hidden &&  // if it isn't hidden... (i.e. it's been asked for)
                        !RequestedColumns.Any(x => x.ColumnName == col.Key))  // but didn't come in the requested columns list...
                        return true;
                }
            }
            return false;
        }
    }
}
