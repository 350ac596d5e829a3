/*
 * Handles the worklist grid's personal and group view buttons, moving the selection between grid
 * rows, the deferred worklist refresh and font and layout preferences. The right-click handlers
 * put the clicked button's Tag and Text on a context menu and show or hide its items from stored
 * preferences. The click handler loads a saved layout, restyles the buttons and may raise a global
 * refresh event. The move methods keep the grid's row selection and the newSelectedWorklistKeys
 * collection in step, and on pageable site worklists they also move mWorklistPage and the
 * controller's PageNumber together. The refresh handler stops the shell refresh timer, arms a 50
 * ms one-shot timer whose Tick starts the retrieve, and then restarts the shell timer unless the
 * worklist spec sets its refresh interval to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using System.Threading;

using Infragistics.Win.UltraWinToolbars;

using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.r2Common.Utils;

using ofs = Velneto.LandeTor.r2Dashboard.Factory.WidgetFactory;
using GUIIntercept = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept;
using System.Management;
using Velneto.LandeTor.UI.Main_Components.Base;
using System.Diagnostics.Eventing.Reader;
using Velneto.LandeTor.UI.Main_Components;
using System.Linq.Expressions;
using System.Data.SqlClient;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using System.Data.Common;
using EPPlus = OfficeOpenXml;
using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, Velneto.LandeTor.r2Common.Controls.IComponents
    {
        #region Eventhandlers

        /// <summary>
        /// On a right click, puts the group-views menu on the toolstrip and stores the clicked
        /// button's Tag and Text on that menu, so its item handlers know which view was chosen. The
        /// menu items are then shown or hidden based on whether that view is in the role group's
        /// always-show list.
        /// </summary>
        private void groupViewsButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                tsMyViewToolStrip.ContextMenuStrip = this.contextMenuStripGroupViews;
                this.contextMenuStripGroupViews.Tag = ((ToolStripButton)(sender)).Tag.ToString();
                this.contextMenuStripGroupViews.Text = ((ToolStripButton)(sender)).Text;

                // The role group key is converted to decimal because the preference lookups for
                // this role group take a decimal key.
                decimal roleGroupKey = System.Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey);
                string[] alwaysShowInMenuGroupViews = UserPreferenceContainer.getInstance().getAlwaysShowWorklistGroupViews(roleGroupKey, getControllerNameBasedOnType());

                bool alwaysShowInMenu = false;

                // A null or empty always-show list leaves alwaysShowInMenu false, so the menu
                // falls through to the branch that offers "always show" and "set as group default"
                // but hides "remove".
                if (alwaysShowInMenuGroupViews != null && alwaysShowInMenuGroupViews.Length != 0)
                {
                    foreach (string setting in alwaysShowInMenuGroupViews)
                    {
                        if (this.contextMenuStripGroupViews.Tag.ToString().Equals(setting))
                        {
                            alwaysShowInMenu = true;
                            break;
                        }
                    }
                }

                // An always-shown view can be removed but not added again. Whether "set as group
                // default" is offered depends on whether the view is already the group default.
                if (alwaysShowInMenu)
                {
                    this.contextMenuStripGroupViews.Items["removeFromMenuToolStripMenuItem"].Visible = true;
                    this.contextMenuStripGroupViews.Items["alwaysShowToolStripMenuItem"].Visible = false;

                    string defaultGroupView = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(roleGroupKey, getControllerNameBasedOnType());
                    // Only views in the always-show list are checked against the group default. A
                    // view outside that list always offers "set as group default".
                    if (this.contextMenuStripGroupViews.Tag.ToString().Equals(defaultGroupView))
                    {
                        this.contextMenuStripGroupViews.Items["setAsGroupDefaultToolStripMenuItem"].Visible = false;
                    }
                    else
                    {
                        this.contextMenuStripGroupViews.Items["setAsGroupDefaultToolStripMenuItem"].Visible = true;
                    }
                }
                else
                {
                    this.contextMenuStripGroupViews.Items["removeFromMenuToolStripMenuItem"].Visible = false;
                    this.contextMenuStripGroupViews.Items["setAsGroupDefaultToolStripMenuItem"].Visible = true;
                    this.contextMenuStripGroupViews.Items["alwaysShowToolStripMenuItem"].Visible = true;
                }
            }
        }

        /// <summary>
        /// Records every column's Hidden flag before the new layout is loaded, so
        /// IsRefreshRequiredForCurrentViewLoading can tell afterwards whether any hidden column
        /// became visible.
        /// </summary>
        private void myViewsButton_Click(object sender, EventArgs e)
        {
            Velneto.LandeTor.Logging.Logger.Log(123788m);

            Dictionary<string, bool> orig_cols_hidden_status = new Dictionary<string, bool>();

            foreach (UltraGridColumn col in ultraGrid1.DisplayLayout.Bands[0].Columns)
            {
                orig_cols_hidden_status.Add(col.Key, col.Hidden);
            }

            string clickedButtonTag;
            string clickedButtonText;

            // A null sender, or a sender whose ToString matches the translated "System Default"
            // label, is treated as a request for the system default view. Any other sender must be
            // a ToolStripButton with a non-null Tag.
            string SYSTEM_DEFAULT_MY_VIEW_DESCR = GUIIntercept.ApplyTranslation("System Default");
            if (sender == null || sender.ToString().Equals(SYSTEM_DEFAULT_MY_VIEW_DESCR))
            {
                clickedButtonTag = SYSTEM_DEFAULT_MY_VIEW_DESCR;
                clickedButtonText = SYSTEM_DEFAULT_MY_VIEW_DESCR;
            }
            else
            {
                clickedButtonTag = ((ToolStripButton)(sender)).Tag.ToString();
                clickedButtonText = ((ToolStripButton)(sender)).Text;
            }

            // Both branches load the layout, restyle the buttons and check grouping in the same
            // order. The only difference is that the system default branch passes the stored
            // descriptor field as the layout key instead of the button's Tag.
            if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(clickedButtonTag) && mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(clickedButtonText))
            {
                loadGridLayout(mSYSTEM_DEFAULT_MY_VIEW_DESCR, true, mController.WLSpecKey);
                toggleMyViewButtonsVisualFeatures(clickedButtonTag);                
                checkIfGroupByIsNeeded();
            }
            else
            {
                loadGridLayout(clickedButtonTag, true, mController.WLSpecKey);
                toggleMyViewButtonsVisualFeatures(clickedButtonTag);
                checkIfGroupByIsNeeded();
            }

            //determine if old saved sort & filter stuff should be applied & if displayed rows should be refreshed
            bool doDisplayedItemsNeedRefresh = IsRefreshRequiredForCurrentViewLoading(orig_cols_hidden_status);

            // setPagedWLFilterAndSort runs first. If it returns true, the refresh event fires
            // whatever the column comparison found. The refresh itself goes out as the global
            // "DoRefreshWorklist" event and is not called directly.
            if (setPagedWLFilterAndSort() || (doDisplayedItemsNeedRefresh == true))
            {
                //refresh with new Sort& Filter saved as this personal Views default or old filter/sort style
                Velneto.LandeTor.r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
            }

            // Calls the grid's after-filter-changed handler directly with a "MyView" sender and
            // null event args, so that handler has to accept a null EventArgs.
            this.ultraGrid1_AfterRowFilterChanged("MyView", null);
        }

        ///<summary>
        /// If any columns displayed or hiddden will change based on the current worklist that has just been loaded, this
        /// method will return true.
        ///</summary>
        private bool IsRefreshRequiredForCurrentViewLoading(Dictionary<string, bool> orig_cols_hidden_status)
        {
            // Defaults to false, so when there is no current worklist spec row the method returns
            // false without looking at any column. When the spec row exists, a null
            // ELIMINATE_INVISIBLE_COLUMNS value counts as enabled and any value other than "Y"
            // counts as disabled.
            bool elimInvalidCols = false;
            ColumnsCollection columns_in_worklist = this.ultraGrid1.DisplayLayout.Bands[0].Columns;
            // If any  currrent view is not Hidden and was previously hidden, return true...          

            if (this.CurrentWorklistSpecRow != null)
            {
                if (!CurrentWorklistSpecRow.IsELIMINATE_INVISIBLE_COLUMNSNull())
                {
                    elimInvalidCols = CurrentWorklistSpecRow.ELIMINATE_INVISIBLE_COLUMNS == "Y" ? true : false;
                }
                else
                {
                    elimInvalidCols = true;
                }
            }

            if (elimInvalidCols == true)
            {
                // Returns true at the first column that is visible now but was hidden in the
                // snapshot. Columns missing from the snapshot are skipped. For example, with a
                // snapshot of {A: hidden, B: visible}, a layout that shows A returns true, while
                // one that only hides B returns false.
                foreach (UltraGridColumn col in columns_in_worklist)
                {
                    if (col.Hidden == false)
                    {
                        if (orig_cols_hidden_status.ContainsKey(col.Key))
                        {
                            bool hidden_orig = orig_cols_hidden_status[col.Key];
                            if (hidden_orig == true)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Hides every band after band 0. With a single band the loop bound leaves nothing to do.
        /// </summary>
        private void HideExtraBands()
        {
            if (this.ultraGrid1.DisplayLayout.Bands.Count > 1)
            {
                for (int i = 1; i < this.ultraGrid1.DisplayLayout.Bands.Count; i++)
                {
                    this.ultraGrid1.DisplayLayout.Bands[i].Hidden = true;
                }
            }
        }

        /// <summary>
        /// If no sorted column in band 0 is a group-by column, the view style is forced to
        /// Vertical. When one is, the view style the loaded layout set is left unchanged.
        /// </summary>
        private void checkIfGroupByIsNeeded()
        {
            SortedColumnsCollection currentMyViewSortedColumns = this.ultraGrid1.DisplayLayout.Bands[0].SortedColumns;
            bool groupByNeeded = false;
            foreach (UltraGridColumn col in currentMyViewSortedColumns)
            {
                if (col.IsGroupByColumn)
                {
                    groupByNeeded = true;
                }
            }
            if (!groupByNeeded)
                this.ultraGrid1.DisplayLayout.ViewStyleBand = ViewStyleBand.Vertical;
        }

        /// <summary>
        /// Uses font style to encode each view button's state: italic marks a custom view, bold
        /// marks the current view and underline marks the system default. Custom status is read
        /// back from the button's current font, so the italic flag must survive each restyle. For
        /// example, a current custom button gets Italic|Bold, and after another view is chosen it
        /// drops back to Italic.
        /// </summary>
        internal void toggleMyViewButtonsVisualFeatures(string thisMyViewKey)
        {
            foreach (ToolStripItem obj in tsMyViewToolStrip.Items)
            {
                // An exception on one button is swallowed, so the rest of the strip is still
                // restyled.
                try
                {
                    if (obj is ToolStripButton)
                    {
                        ToolStripButton thisToolStripButton = (ToolStripButton)obj;
                        if (thisToolStripButton.Tag != null)
                        {
                            string thisMyViewWLKey = thisToolStripButton.Tag.ToString();
                            // A null key matches no button, so every button gets its non-current
                            // style.
                            bool isCurrent = thisMyViewKey != null && thisMyViewKey.Equals(thisMyViewWLKey);
                            bool isCustom = thisToolStripButton.Font.Style == FontStyle.Italic || thisToolStripButton.Font.Style == (FontStyle.Italic | FontStyle.Bold);
                            // A button counts as the system default only when both its Tag and its
                            // Text equal the stored descriptor.
                            bool isSystemDefault = mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(thisToolStripButton.Tag.ToString()) && mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(thisToolStripButton.Text);

                            if (isCurrent)
                            {
                                // Custom is tested before system default, so a button that is both
                                // italic and the system default keeps the custom styling and gets
                                // no underline.
                                if (isCustom)
                                {
                                    thisToolStripButton.Font = new Font(thisToolStripButton.Font, (FontStyle.Italic | FontStyle.Bold));
                                }
                                else if (isSystemDefault)
                                {
                                    thisToolStripButton.Font = new Font(thisToolStripButton.Font, (FontStyle.Bold | FontStyle.Underline));
                                }
                                else
                                {
                                    thisToolStripButton.Font = new Font(thisToolStripButton.Font, FontStyle.Bold);
                                }
                            }
                            else
                            {
                                if (isCustom)
                                {
                                    thisToolStripButton.Font = new Font(thisToolStripButton.Font, FontStyle.Italic);
                                }
                                else if (isSystemDefault)
                                {
                                    thisToolStripButton.Font = new Font(thisToolStripButton.Font, FontStyle.Underline);
                                }
                                else
                                {
                                    thisToolStripButton.Font = new Font(thisToolStripButton.Font, FontStyle.Regular);
                                }
                            }
                        }
                    }
                }
                catch (Exception) {/*continue*/ }
            }
        }

        /// <summary>
        /// On a right click, puts the personal-views menu on the toolstrip and records the clicked
        /// view. Update and delete are disabled when the button text is the system default
        /// descriptor. Set and unset default are swapped depending on whether the Tag equals the
        /// user's stored default view for this controller.
        /// </summary>
        private void myViewsButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                tsMyViewToolStrip.ContextMenuStrip = this.contextStripMyViews;
                this.contextStripMyViews.Tag = ((ToolStripButton)(sender)).Tag.ToString();
                this.contextStripMyViews.Text = ((ToolStripButton)(sender)).Text;
                if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(this.contextStripMyViews.Text))
                {                
                    this.contextStripMyViews.Items["toolStripMenuUpdateMyView"].Enabled = false;
                    this.contextStripMyViews.Items["toolStripMenuDeleteMyView"].Enabled = false;
                } 
                else
                {
                    this.contextStripMyViews.Items["toolStripMenuUpdateMyView"].Enabled = true;
                    this.contextStripMyViews.Items["toolStripMenuDeleteMyView"].Enabled = true;
                }

                string defaultMyView = Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType(), null);
                // The Tag is the string stored above, so Equals compares text. A null stored
                // default never matches, which leaves "set as default" showing.
                if (this.contextStripMyViews.Tag.Equals(defaultMyView))
                {
                    this.contextStripMyViews.Items["toolStripMenuUnSetAsDefaultMyView"].Visible = true;
                    this.contextStripMyViews.Items["toolStripMenuItemSetDefaultMyView"].Visible = false;
                }
                else
                {
                    this.contextStripMyViews.Items["toolStripMenuUnSetAsDefaultMyView"].Visible = false;
                    this.contextStripMyViews.Items["toolStripMenuItemSetDefaultMyView"].Visible = true;
                }
            }


        }    
    
        #endregion            

        #region GUI Methods

        /// <summary>
        /// A right click on the strip itself assigns the "new view" menu. The button handlers above
        /// replace it with their own menu when a button is right-clicked.
        /// </summary>
        private void toolStrip1_MouseDown(object sender, MouseEventArgs e)
        {
            Logger.Log(100989m);
            if (e.Button == MouseButtons.Right)
            {
                tsMyViewToolStrip.ContextMenuStrip = this.myViewsContextStripNewView;
            }
        }
        #endregion

        #region Worklist Navigation methods

        /// <summary>
        /// Paged site worklists compare an absolute position with the total row count. For example,
        /// on page 3 with 50 rows per page and visible index 10, the position is 2*50+10=110, so
        /// another row is available if RowCount &gt; 111. Other lists compare against visible or
        /// total rows.
        /// </summary>
        public bool isNextAvailable()
        {
            // Returns false when no row is selected. Only the first entry in the selection is
            // used. On unpaged lists with rows hidden by a filter, the limit is the last visible
            // index. For example, with 20 rows of which 15 are visible, index 14 gives false.
            Velneto.LandeTor.Logging.Logger.Log(100969m);
            bool returnValue = false;
            if (this.ultraGrid1.Selected.Rows.Count > 0)
            {
                if (this.Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
                {
                    WorklistViewControllerForSiteWorklist siteController = (WorklistViewControllerForSiteWorklist)this.Controller;
                    int currentSelectedIndex = (siteController.PageNumber - 1) * siteController.RowsPerPage + this.ultraGrid1.Selected.Rows[0].VisibleIndex;
                    if (siteController.RowCount > currentSelectedIndex + 1)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    if (this.ultraGrid1.Rows.VisibleRowCount < this.ultraGrid1.Rows.Count)
                    {
                        returnValue = (this.ultraGrid1.Selected.Rows[0].VisibleIndex < this.ultraGrid1.Rows.VisibleRowCount - 1);
                    }
                    else
                    {
                        returnValue = (this.ultraGrid1.Selected.Rows[0].VisibleIndex < this.ultraGrid1.Rows.Count - 1);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns false when no row is selected. As in isNextAvailable, only the first entry in
        /// the selection collection is looked at.
        /// </summary>
        public bool isPreviousAvailable()
        {
            Velneto.LandeTor.Logging.Logger.Log(100970m);
            bool returnValue = false;
            if (this.ultraGrid1.Selected.Rows.Count > 0)
            {
                // Previous is considered available only above visible index 0; on a paged list any
                // page after the first also allows stepping back.
                returnValue = (this.ultraGrid1.Selected.Rows[0].VisibleIndex > 0);
                if (!returnValue)
                {
                    if (this.Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
                    {
                        WorklistViewControllerForSiteWorklist siteController = (WorklistViewControllerForSiteWorklist)this.Controller;
                        if (siteController.PageNumber > 1)
                        {
                            returnValue = true;
                        }
                        else
                        {
                            returnValue = this.ultraGrid1.Selected.Rows[0].VisibleIndex > 1;
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// On an ungrouped grid, finds the highest visible index in the selection, clears every
        /// selected row and drops its key, then selects the row one below and adds its key. On a
        /// grouped grid, the move is handed to moveNextGroupBy, starting from the first tracked
        /// key.
        /// </summary>
        public bool moveNext()
        {
            Velneto.LandeTor.Logging.Logger.Log(100975m);
            bool movedPosition = false;

            if (isNextAvailable())
            {
                if (!this.ultraGrid1.Rows.IsGroupByRows)
                {
                    // Starts from the first selected row. The loop below raises this to the
                    // highest visible index when several rows are selected, so the move continues
                    // past the whole selection.
                    int indexOfLastSelectedRow = this.ultraGrid1.Selected.Rows[0].VisibleIndex;

                    if (this.ultraGrid1.Selected.Rows.Count > 1)
                    {
                        foreach (UltraGridRow row in this.ultraGrid1.Selected.Rows)
                        {
                            if (row.VisibleIndex > indexOfLastSelectedRow)
                            {
                                indexOfLastSelectedRow = row.VisibleIndex;
                            }

                            row.Selected = false;
                            row.Activated = false;
                            // The key comes from the SITE_WORKLIST_KEY cell text. decimal.Parse
                            // throws a FormatException if that text is empty or not numeric.
                            newSelectedWorklistKeys.Remove(decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                        }
                    }

                    // The row at the highest index is cleared again here. With a single selected
                    // row, this is the only place its selection and key are dropped.
                    UltraGridRow prevRow = this.ultraGrid1.Rows.GetRowAtVisibleIndex(indexOfLastSelectedRow);
                    if (prevRow != null)
                    {
                        prevRow.Activated = false;
                        prevRow.Selected = false;
                        newSelectedWorklistKeys.Remove(decimal.Parse(prevRow.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                    }
                    // GetRowAtVisibleIndex gives null past the last visible row, which is what
                    // sends a paged list into the page-turn branch below.
                    UltraGridRow thisRow = this.ultraGrid1.Rows.GetRowAtVisibleIndex(indexOfLastSelectedRow + 1);

                    // Worklists with paging will fail this test when we reach the last row on a page.
                    // If the worklist has more pages, flip to the next page and select it's first row.
                    if (thisRow == null)
                    {
                        if (this.Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
                        {
                            // The local page counter and the controller's PageNumber are moved
                            // together before the retrieve. After the call returns, row 0 of the
                            // grid is taken as the new selection.
                            ++mWorklistPage;
                            WorklistViewControllerForSiteWorklist siteController = (WorklistViewControllerForSiteWorklist)this.Controller;
                            siteController.PageNumber = this.mWorklistPage;
                            doThreadedWorklistRetrieve();
                            if (this.ultraGrid1.Rows.Count > 0)
                                thisRow = this.ultraGrid1.Rows[0];
                        }
                    }
                    // End paged stuff

                    if (thisRow != null)
                    {
                        // A row whose key text is empty is not selected and movedPosition stays
                        // false. By this point the earlier rows have already been deselected.
                        string key = thisRow.Cells["SITE_WORKLIST_KEY"].Value.ToString();
                        if (key.Length > 0)
                        {
                            thisRow.Selected = true;
                            thisRow.Activated = true;
                            newSelectedWorklistKeys.Add(decimal.Parse(key));
                            movedPosition = true;
                        }
                    }
                }
                else
                {
                    // Grouped grids move from the first key in newSelectedWorklistKeys. If that
                    // collection is empty, nothing moves and false is returned.
                    if (newSelectedWorklistKeys.Count > 0)
                    {
                        movedPosition = moveNextGroupBy(this.ultraGrid1.Rows, newSelectedWorklistKeys[0]);
                    }
                }
            }

            return movedPosition;
        }

        /// <summary>
        /// This method is done this way because the UltraGrid when using GroupBy does odd things when
        /// you call StepIntoPlace(1).  the nested groupby records do not work properly with the step.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="aOrginalWorklistKey"></param>
        /// <returns>true if new row selected</returns>
        private bool moveNextGroupBy(RowsCollection rows, decimal aOrginalWorklistKey)
        {
            // Walks group-by rows recursively. In each leaf collection it finds the selected row
            // whose key equals aOrginalWorklistKey and selects the next sibling in the same
            // collection. It never crosses into the next group. For example, in a group with keys
            // 5, 7 and 9, selecting 7 moves to 9, while 9 returns false for that group.
            Velneto.LandeTor.Logging.Logger.Log(123789m);
            bool selectedNextRow = false;
            foreach (UltraGridRow row in rows)
            {
                if (row.IsGroupByRow)
                {
                    UltraGridGroupByRow groupByRow = row as UltraGridGroupByRow;
                    if (moveNextGroupBy(groupByRow.Rows, aOrginalWorklistKey))
                    {
                        selectedNextRow = true;
                    }
                }
                else
                {
                    // Value.Equals on the boxed cell value only matches when the cell holds a
                    // decimal, because Equals on boxed numbers compares the type as well as the
                    // value.
                    if (row.Selected && row.Cells["SITE_WORKLIST_KEY"].Value.Equals(aOrginalWorklistKey))
                    {
                        // Steps the enumerator to the matching row so that one more MoveNext lands
                        // on the following sibling. The IndexOf check first makes sure such a
                        // sibling exists.
                        IEnumerator enumerator = row.ParentCollection.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            UltraGridRow row2 = enumerator.Current as UltraGridRow;
                            if (row.Cells["SITE_WORKLIST_KEY"].Value.Equals(row2.Cells["SITE_WORKLIST_KEY"].Value))
                            {
                                if (row.ParentCollection.IndexOf(row) + 1 < row.ParentCollection.Count)
                                {
                                    enumerator.MoveNext();
                                    row2 = enumerator.Current as UltraGridRow;
                                    row.Selected = false;
                                    row.Activated = false;
                                    row2.Selected = true;
                                    row2.Activated = true;

                                    // Manage the store typed dataset
                                    newSelectedWorklistKeys.Remove(decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                                    newSelectedWorklistKeys.Add(decimal.Parse(row2.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                                    // end

                                    selectedNextRow = true;
                                    // Stops the sibling scan. The outer loop goes on over the
                                    // remaining rows, but the original row is now deselected and
                                    // only it carries the original key, so no second move happens.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return selectedNextRow;
        }
        public bool movePrevious()
        {
            // On an ungrouped grid, moves to the row above the lowest selected visible index. At
            // index 0 on a pageable site worklist, it turns back a page and selects that page's
            // last row. Grouped grids use movePreviousGroupBy, starting from the first tracked
            // key.
            Velneto.LandeTor.Logging.Logger.Log(100976m);
            bool movedPosition = false;

            if (isPreviousAvailable())
            {
                if (!this.ultraGrid1.Rows.IsGroupByRows)
                {
                    int indexOfLastSelectedRow = this.ultraGrid1.Selected.Rows[0].VisibleIndex;

                    if (this.ultraGrid1.Selected.Rows.Count > 1)
                    {
                        foreach (UltraGridRow row in this.ultraGrid1.Selected.Rows)
                        {
                            if (row.VisibleIndex < indexOfLastSelectedRow)
                            {
                                indexOfLastSelectedRow = row.VisibleIndex;
                            }
                        }
                    }

                    // The key of the starting row is read before any selection changes, so it can
                    // be removed from newSelectedWorklistKeys once a target row is found.
                    string prevKey = ((UltraGridRow)this.ultraGrid1.Rows.GetRowAtVisibleIndex(indexOfLastSelectedRow)).Cells["SITE_WORKLIST_KEY"].Value.ToString();
                    UltraGridRow thisRow = null;
                    // Index 0 goes to the paging branch, consistent with
                    // isPreviousAvailable treating index 0 as the top.
                    if (indexOfLastSelectedRow > 0)
                    {
                        thisRow = this.ultraGrid1.Rows.GetRowAtVisibleIndex(indexOfLastSelectedRow - 1);
                    }
                    // Worklists with paging will fail this test when we reach the last row on a page.
                    // If the worklist has more pages, flip to the prior page and select it's last row.
                    else if (thisRow == null)
                    {
                        if (this.Controller is WorklistViewControllerForSiteWorklist && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
                        {
                            // The page counter and the controller's PageNumber step back together.
                            // After the retrieve returns, the last row of the reloaded grid is
                            // chosen.
                            --mWorklistPage;
                            WorklistViewControllerForSiteWorklist siteController = (WorklistViewControllerForSiteWorklist)this.Controller;
                            siteController.PageNumber = this.mWorklistPage;
                            doThreadedWorklistRetrieve();
                            if (this.ultraGrid1.Rows.Count > 0)
                                thisRow = this.ultraGrid1.Rows[this.ultraGrid1.Rows.Count - 1];
                        }
                    }
                    // End paged stuff

                    if (thisRow != null)
                    {
                        // Manage the store typed dataset
                        newSelectedWorklistKeys.Remove(decimal.Parse(prevKey));
                        // end

                        string key = thisRow.Cells["SITE_WORKLIST_KEY"].Value.ToString();
                        // Only a non-empty target key goes on to clear the old selection and add
                        // the new key. With an empty key, the grid's selection stays as it was.
                        if (key.Length > 0)
                        {
                            // Deselect the previous rows in the selected list
                            foreach (UltraGridRow row in this.ultraGrid1.Selected.Rows)
                            {
                                // Every row in the current selection is deselected and its key
                                // dropped before the single target row is selected.
                                row.Selected = false;
                                row.Activated = false;
                                newSelectedWorklistKeys.Remove(decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                            }

                            thisRow.Selected = true;
                            thisRow.Activated = true;
                            movedPosition = true;

                            // Manage the store typed dataset
                            newSelectedWorklistKeys.Add(decimal.Parse(key));
                            // end
                        }
                    }
                }
                else
                {
                    if (newSelectedWorklistKeys.Count > 0)
                    {
                        movedPosition = movePreviousGroupBy(this.ultraGrid1.Rows, newSelectedWorklistKeys[0]);
                    }
                }
            }
            return movedPosition;
        }

        /// <summary>
        /// This method is done this way because the UltraGrid when using GroupBy does odd things when
        /// you call StepIntoPlace(-1).  the nested groupby records do not work properly with the step.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="aOrginalWorklistKey"></param>
        /// <returns>true if new row selected</returns>
        private bool movePreviousGroupBy(RowsCollection rows, decimal aOrginalWorklistKey)
        {
            // Walks group-by rows recursively and, in the leaf collection holding the selected row
            // with the given key, selects the row just before it in that collection. The first row
            // of a group returns false for that group. For example, with keys 5, 7 and 9,
            // selecting 7 moves to 5. As in moveNextGroupBy, the key comparison only matches
            // decimal cell values.
            Velneto.LandeTor.Logging.Logger.Log(123790m);
            bool selectedPrevRow = false;
            foreach (UltraGridRow row in rows)
            {
                if (row.IsGroupByRow)
                {
                    UltraGridGroupByRow groupByRow = row as UltraGridGroupByRow;
                    if (movePreviousGroupBy(groupByRow.Rows, aOrginalWorklistKey))
                    {
                        selectedPrevRow = true;
                    }
                }
                else
                {
                    if (row.Selected && row.Cells["SITE_WORKLIST_KEY"].Value.Equals(aOrginalWorklistKey))
                    {
                        // The row that is newly selected sits at an earlier index and has already
                        // been passed by the outer loop, and the original row is now deselected,
                        // so the rest of the loop finds no further match.
                        int selectedIndex = row.ParentCollection.IndexOf(row);
                        if (selectedIndex > 0)
                        {
                            selectedIndex--;
                            UltraGridRow nextRow = row.ParentCollection.GetItem(selectedIndex) as UltraGridRow;
                            row.Selected = false;
                            row.Activated = false;
                            nextRow.Selected = true;
                            nextRow.Activated = true;

                            // Manage the store typed dataset
                            newSelectedWorklistKeys.Remove(decimal.Parse(row.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                            newSelectedWorklistKeys.Add(decimal.Parse(nextRow.Cells["SITE_WORKLIST_KEY"].Value.ToString()));
                            // end

                            selectedPrevRow = true;
                        }
                    }
                }
            }
            return selectedPrevRow;
        }
        #endregion

        #region Worklist GUI Preferences

        /// <summary>
        /// Reapplies the grid's font and appearance settings whenever the preferences-updated event
        /// is raised.
        /// </summary>
        private void myEventHandlerPreferencesUpdated(object sender, EventArgs e)
        {
            setGUIPreferences();
        }

        /// <summary>
        /// Listener for the Refresh Worklist Global 
        /// Event Worklist List.
        /// 
        /// Wait for any pending worklist requests to be over, fetch
        /// the available worklist and then populate it.
        /// </summary>
        public void myEventHandlerRefreshWorklist(Object sender, EventArgs e)
        {

            // The shell's periodic refresh timer is stopped before anything else. The finally
            // block decides whether to restart it, even if scheduling the retrieve throws.
            RISShellView.getInstance().timerRefreshStop();

            // Determine if this refresh was from the automatic refresh timer.
            CurrentlyRefreshingWorklistByAutomaticTimer = e is RefreshWorklistEventArgs && ((RefreshWorklistEventArgs)e).IsAutomaticRefresh;
            try
            {
                // Only the active tab refreshes. The fetch is deferred via a 50 ms timer,
                // replacing any pending one, so that repeated requests collapse into one retrieve.
                // A retrieve that the tab's own form asks for (a reused tab given a new controller)
                // runs too: Mono raises no Activated for a tab brought forward that way.
                if (RISShellView.getInstance().getActiveTabPage() == this.ParentForm || (sender != null && sender == this.ParentForm))
                {
                    ShowRetrieveStatus(false, null, null);

                    // Disposing the pending timer stops its Tick from firing, so only the newest
                    // request reaches the retrieve.
                    if (tmrDelayWorkListRetrieve != null)
                    {
                        tmrDelayWorkListRetrieve.Dispose();
                    }

                    tmrDelayWorkListRetrieve = new System.Windows.Forms.Timer();
                    tmrDelayWorkListRetrieve.Interval = 50;
                    tmrDelayWorkListRetrieve.Tick += new EventHandler(tmrDelayWorkListRetrieve_Tick);
                    // The original sender is carried on the timer's Tag and passed to
                    // startWorklistRetrieve when the Tick fires.
                    tmrDelayWorkListRetrieve.Tag = sender;
                    tmrDelayWorkListRetrieve.Enabled = true;
                    tmrDelayWorkListRetrieve.Start();
                }
            }
            finally
            {
                // Reset the timer refresh when this refresh completes.
                if (WLFormController != null)
                {
                    // Restarts the periodic refresh in every case except one: the form
                    // controller's spec row is found and its REFRESH_INTERVAL is 0. A missing
                    // controller, a missing spec row or a null interval all restart it. The new
                    // DynamicWLSpec is only used for its DataSetName to fetch the cached lookup
                    // table.
                    DynamicWLSpec dywlSet = new DynamicWLSpec();
                    dywlSet = (DynamicWLSpec)RISDataStore.getInstance().getLookupTable(dywlSet.DataSetName);
                    // Builds a DataTable filter such as "WORKLIST_SPEC_KEY = 42" from the
                    // controller's spec key, so the key must format as a plain numeric literal.
                    DynamicWLSpec.WORKLIST_SPECRow[] dywlSetRows = (DynamicWLSpec.WORKLIST_SPECRow[])dywlSet.WORKLIST_SPEC.Select(string.Format("{0} = {1}", dywlSet.WORKLIST_SPEC.WORKLIST_SPEC_KEYColumn.ColumnName, this.WLFormController.WLSpecKey));
                    if (dywlSetRows.Length == 0)
                    {
                        RISShellView.getInstance().timerRefreshStart();
                    }
                    else
                    {
                        if (dywlSetRows[0].IsREFRESH_INTERVALNull())
                        {
                            RISShellView.getInstance().timerRefreshStart();
                        }
                        else if (dywlSetRows[0].REFRESH_INTERVAL != 0)
                        {
                            RISShellView.getInstance().timerRefreshStart();
                        }
                    }
                }
                else
                {
                    RISShellView.getInstance().timerRefreshStart();
                }
            }
        }

        private void tmrDelayWorkListRetrieve_Tick(object sender, EventArgs e)
        {
            // These early returns leave the timer running, so the Tick fires again 50 ms later.
            // The retrieve is retried until the connection is up, the shell is not closing and no
            // retrieve is in progress.
            if (ServiceWse.IsWSConnectionDown())
            {
                return;
            }
            if (RISShellView.getInstance().IsClosing)
            {
                return;
            }

            if (this.mRetrieveBusy == true)
                return;

            // The timer is disposed and cleared before the retrieve starts, so it fires at most
            // once and a later refresh request arms a fresh timer.
            if (tmrDelayWorkListRetrieve != null)
            {
                tmrDelayWorkListRetrieve.Dispose();
            }
            tmrDelayWorkListRetrieve = null;

                startWorklistRetrieve(((System.Windows.Forms.Timer)sender).Tag, null);


        }

        /// <summary>
        /// Does nothing at design time, when the parent is not a BaseWorkListForm, or while the
        /// grid is null. Otherwise it reapplies the font, resets the summary header, stores
        /// translated column-selector texts, records the filter row's back color and hides the row
        /// selectors.
        /// </summary>
        public void setGUIPreferences()
        {
            if (!Velneto.LandeTor.r2Common.Utils.DesignTime.Check)
            {
                Velneto.LandeTor.Logging.Logger.Log(100985m);
                if (this.Parent is BaseWorkListForm)
                {
                    if (this.ultraGrid1 == null)
                    {
                        return;
                    }

                    setFont();

                    uegbPatientSummary.Text = "(No order selected)";

                    ultraGrid1.DisplayLayout.Override.ResetActiveRowAppearance();

                    titleText = GUIIntercept.ApplyTranslation("WorkList Column Selector");
                    bodyText = GUIIntercept.ApplyTranslation("Click here to add or remove columns from this Worklist.");

                    OriginalSelectedColor = ultraGrid1.DisplayLayout.Override.FilterRowAppearance.BackColor;
                    ultraGrid1.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
                }
            }
        }

        /// <summary>
        /// Builds the grid font in pixels from the user's font name, size, style and script. The
        /// style string is turned into a FontStyle with Enum.Parse, which accepts comma-separated
        /// names such as "Bold, Italic" and throws for unknown names. The same size number is then
        /// given to the cell appearance in points.
        /// </summary>
        private void setFont()
        {
            fntSize = Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().FontSize;

            ultraGrid1.Font = new Font(Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().Font, fntSize, (FontStyle)Enum.Parse(typeof(FontStyle), UserPreferenceContainer.getInstance().FontStyle), GraphicsUnit.Pixel, UserPreferenceContainer.getInstance().FontScript);
            ultraGrid1.DisplayLayout.Override.CellAppearance.FontData.SizeInPoints = fntSize;
        }

        #endregion

        //Mass Scheduling
        #region Public Properties

        public Infragistics.Win.Misc.UltraGroupBox PatientSummaryArea
        {
            get { return this.ugbPatientSummary; }
        }
        public UltraGrid UltraGridObject
        {
            get { return ultraGrid1; }
        }


        /// <summary>
        /// Returns true when panel 1 of the split container is expanded. Setting it to false
        /// collapses that panel.
        /// </summary>
        public bool PatientSummaryVisible
        {
            get { return !this.splitContainer1.Panel1Collapsed; }
            set { this.splitContainer1.Panel1Collapsed = !value; }
        }
        #endregion

    }
}
