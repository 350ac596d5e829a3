using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Controls.MyViews;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, r2Common.Controls.IComponents
    {
        /// <summary>
        /// Where the last right click on the grid landed; it decides which menu opens.
        /// </summary>
        private enum GridClickArea { None, Header, FilterRow, Row }

        private GridClickArea mRightClickArea = GridClickArea.None;

        #region Selection

        /// <summary>
        /// Builds the context of every selected worklist row: the first one becomes this control's
        /// context and, when the worklist is the active tab (or a patient history that feeds the
        /// shell), the shell's current context(s). While rows are being reselected after a refresh
        /// nothing is done; the restore calls this once by hand when it is finished.
        /// </summary>
        public void ultraGrid1_AfterSelectChange_1(object sender, AfterSelectChangeEventArgs e)
        {
            if (wReselectingRowsAfterRefreshInProgress || ultraGrid1 == null || ThisIsDisposed())
            {
                return;
            }
            Logger.Log(100992m);

            List<RISContext> contexts = new List<RISContext>();
            foreach (UltraGridRow row in ultraGrid1.Selected.Rows)
            {
                if (row.IsGroupByRow || row.IsFilterRow)
                {
                    continue;
                }
                DataRowView rowView = row.ListObject as DataRowView;
                if (rowView == null || rowView.Row.RowState == DataRowState.Deleted || rowView.Row.RowState == DataRowState.Detached)
                {
                    continue;
                }
                RISContext rowContext = CreateContextFromWorklistRow(rowView.Row);
                // The flag cells of the row: flags set on the context show on the row.
                if (row.Band.Columns.Exists(FlagCreator.INCLUSIONS) && row.Band.Columns.Exists(FlagCreator.EXCLUSIONS))
                {
                    rowContext.InclusionFlagsSignature = row.Cells[FlagCreator.INCLUSIONS];
                    rowContext.ExclusionFlagsSignature = row.Cells[FlagCreator.EXCLUSIONS];
                }
                // The flag icons live in the grid's own "flags" column, not in the row's table.
                if (rowContext.Flags == null && row.Cells.Exists("flags"))
                {
                    rowContext.Flags = row.Cells["flags"].Value as Bitmap;
                }
                contexts.Add(rowContext);
            }

            // The keys chosen by the user are kept so that a refresh can select them again.
            newSelectedWorklistKeys.Clear();
            foreach (RISContext context in contexts)
            {
                newSelectedWorklistKeys.Add(context.SiteWorklistKey);
            }

            if (contexts.Count > 0)
            {
                mContext = contexts[0];
            }
            else if (mController != null)
            {
                mContext = mController.getContextForNoRows();
            }
            else
            {
                mContext = null;
            }

            if (IsFeedingShellContext())
            {
                RISShellView shell = RISShellView.getInstance();
                if (contexts.Count > 1)
                {
                    shell.CurrentContexts = contexts;
                }
                else if (contexts.Count == 1)
                {
                    shell.CurrentContext = contexts[0];
                }
                else if (mController == null || mController.NavBarTag != "PatientMode")
                {
                    // In patient mode the patient context outlives an empty selection, as it does
                    // an empty result.
                    shell.CurrentContext = null;
                }
            }

            ReloadLoadables(this, null);
            if (contexts.Count == 1 && pictureBox1.Visible && ((SystemConfiguration)GUIConfiguration.getInstance()).UsePatientPictureAsPatientSummaryImage)
            {
                UpdatePatientPicture();
            }
            showRowCount();

            if (SelectedChanged != null)
            {
                SelectedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The shell follows this grid's selection when the grid's form is the active tab or the
        /// worklist of the active study screen, or when it is the patient history of the active
        /// form and that history is applied to the shell.
        /// </summary>
        private bool IsFeedingShellContext()
        {
            if (!RISShellView.HasInstance)
            {
                return false;
            }
            RISForm activeTab = RISShellView.getInstance().getActiveTabPage();
            Main_Components.PatientHistory.PatientHistory history = this.Parent as Main_Components.PatientHistory.PatientHistory;
            if (history != null)
            {
                return history.ApplyPHContextOnMain && history.ParentRISForm != null && history.ParentRISForm == activeTab;
            }
            // A study screen that steps through this worklist (Next, Previous) follows its selected row.
            ContextAwareForm screen = activeTab as ContextAwareForm;
            return this.ParentForm is BaseWorkListForm && (activeTab == null || activeTab == this.ParentForm || (screen != null && screen.WorklistForm == this.ParentForm));
        }

        /// <summary>
        /// The context of one worklist row, named after this worklist; conference worklists also
        /// pass on their conference.
        /// </summary>
        private RISContext CreateContextFromWorklistRow(DataRow aRow)
        {
            RISContext context = RISContext.CreateContextFromWLRow(aRow);
            if (mController != null)
            {
                context.WorklistName = mController.ToString();
            }
            WorklistViewControllerForConference conference = mController as WorklistViewControllerForConference;
            WorklistViewControllerForConferenceScheduled scheduledConference = mController as WorklistViewControllerForConferenceScheduled;
            if (conference != null)
            {
                context.ConferenceKey = conference.ConferenceKey;
                context.ConferenceName = conference.getConferenceName();
            }
            else if (scheduledConference != null)
            {
                context.ConferenceKey = scheduledConference.ConferenceKey;
                context.ConferenceName = scheduledConference.getConferenceName();
            }
            return context;
        }

        /// <summary>
        /// Shows the picture of the current context's patient in the summary area, or no picture
        /// when the patient has none.
        /// </summary>
        private void UpdatePatientPicture()
        {
            Image picture = null;
            if (mContext != null && mContext.PatientPK > 0)
            {
                try
                {
                    DataSetContainer patient = RISDataStore.getInstance().getPatientDetails(mContext.PatientPK);
                    if (patient != null && patient.patientDetail != null && patient.patientDetail.PATIENT_PICTURE.Count > 0
                        && !patient.patientDetail.PATIENT_PICTURE[0].IsPICTURENull())
                    {
                        using (MemoryStream stream = new MemoryStream(patient.patientDetail.PATIENT_PICTURE[0].PICTURE))
                        {
                            picture = new Bitmap(stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    newLogger.Error("UpdatePatientPicture could not load the patient picture.", ex);
                }
            }
            setPicture(picture);
        }

        #endregion

        #region Double click and keys

        private void ultraGrid1_DoubleClickRow_1(object sender, DoubleClickRowEventArgs e)
        {
            DoubleClickGridRow(e);
        }

        /// <summary>
        /// Runs the double-click action on a data row: inside a patient history the history row is
        /// opened in the patient history data window, elsewhere the user's double-click action for
        /// this worklist runs.
        /// </summary>
        public void DoubleClickGridRow(DoubleClickRowEventArgs e)
        {
            if (e == null || e.Row == null || !e.Row.IsDataRow)
            {
                return;
            }
            Logger.Log(100995m);

            // The double-clicked row is the one acted on, even when it was not selected yet; the
            // selection change makes it the current context.
            if (!e.Row.Selected)
            {
                ultraGrid1.Selected.Rows.Clear();
                e.Row.Selected = true;
            }
            ultraGrid1.ActiveRow = e.Row;

            Main_Components.PatientHistory.PatientHistory history = this.Parent as Main_Components.PatientHistory.PatientHistory;
            if (history != null && history.ParentRISForm != null)
            {
                history.LoadDWCData();
                return;
            }

            IShellAction action = ShellActionFactory.getAction("Action=HandleBaseWorklistDoubleClick");
            if (action != null)
            {
                action.DoAction();
            }
        }

        /// <summary>
        /// Enter on a data row does what a double click does; in a filter cell it ends the typing.
        /// </summary>
        private void ultraGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !e.Control && !e.Alt && ultraGrid1.ActiveRow != null && ultraGrid1.ActiveRow.IsDataRow && !(ultraGrid1.ActiveCell is UltraGridFilterCell))
            {
                e.Handled = true;
                DoubleClickGridRow(new DoubleClickRowEventArgs(ultraGrid1.ActiveRow, RowArea.Cell));
            }
        }

        /// <summary>
        /// The Enter that opened a row is not passed on, so the grid does not beep on it.
        /// </summary>
        private void ultraGrid1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter && ultraGrid1.ActiveRow != null && ultraGrid1.ActiveRow.IsDataRow && !(ultraGrid1.ActiveCell is UltraGridFilterCell))
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Mouse and menus

        /// <summary>
        /// A right click remembers what it hit: a column header (for the column menu), a filter
        /// cell (for the filter menu) or a row, which is selected when it was not yet, so that the
        /// worklist menu acts on it.
        /// </summary>
        private void ultraGrid1_MouseDown(object sender, MouseEventArgs e)
        {
            mRightClickArea = GridClickArea.None;
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            UIElement element = ultraGrid1.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            if (element == null)
            {
                return;
            }

            FilterCellUIElement filterCell = element as FilterCellUIElement ?? element.GetAncestor(typeof(FilterCellUIElement)) as FilterCellUIElement;
            HeaderUIElement header = element as HeaderUIElement ?? element.GetAncestor(typeof(HeaderUIElement)) as HeaderUIElement;
            if (filterCell != null)
            {
                UltraGridColumn column = filterCell.Column;
                customFilterToolStripMenuItem.Tag = column;
                remmoveCustomFilterToolStripMenuItem.Tag = column;
                mRightClickArea = GridClickArea.FilterRow;
                return;
            }
            if (header != null)
            {
                mMouseClickedColumn = header.GetContext(typeof(UltraGridColumn)) as UltraGridColumn;
                if (mMouseClickedColumn != null)
                {
                    mRightClickArea = GridClickArea.Header;
                }
                return;
            }

            UltraGridRow row = element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
            if (row != null && row.IsDataRow)
            {
                mRightClickArea = GridClickArea.Row;
                if (!row.Selected)
                {
                    ultraGrid1.Selected.Rows.Clear();
                    row.Selected = true;
                    ultraGrid1.ActiveRow = row;
                }
            }
        }

        /// <summary>
        /// Opens the column menu or the filter menu where a header or filter cell was right
        /// clicked; the worklist menu then stays closed.
        /// </summary>
        private void ultraGrid1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            if (mRightClickArea == GridClickArea.Header)
            {
                contextMenuStripGridHeader.Show(ultraGrid1, e.Location);
            }
            else if (mRightClickArea == GridClickArea.FilterRow)
            {
                UltraGridColumn column = customFilterToolStripMenuItem.Tag as UltraGridColumn;
                bool dateColumn = column != null && column.DataType != null && sDATETIME_COL_DATATYPE_NAME == column.DataType.Name
                    && column.FilterOperandStyle != FilterOperandStyle.None;
                customFilterToolStripMenuItem.Visible = dateColumn;
                remmoveCustomFilterToolStripMenuItem.Visible = dateColumn && ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[column].FilterConditions.Count > 0;
                // A menu with none of its items offered is not shown.
                if (contextMenuFilterRow.Items.Cast<ToolStripItem>().Any(i => i.Available))
                {
                    contextMenuFilterRow.Show(ultraGrid1, e.Location);
                }
            }
        }

        /// <summary>
        /// The worklist menu opens only for rows and empty grid space. It offers the series
        /// information of a single selected study.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (mRightClickArea == GridClickArea.Header || mRightClickArea == GridClickArea.FilterRow)
            {
                e.Cancel = true;
                return;
            }

            if (tsmiSeries != null)
            {
                bool showSeries = ultraGrid1.Selected.Rows.Count == 1 && mContext != null && mContext.SPSID > 0;
                if (showSeries && tsmiSeries.Owner == null)
                {
                    contextMenuStripNavBar.Items.Insert(0, tsmiSeries);
                }
                else if (!showSeries && tsmiSeries.Owner != null)
                {
                    tsmiSeries.Owner.Items.Remove(tsmiSeries);
                }
            }
        }

        /// <summary>
        /// Shows the study series of the selected study and its place in the series.
        /// </summary>
        private void tsmiSeries_Click(object sender, EventArgs e)
        {
            if (mContext == null || mContext.SPSID <= 0)
            {
                MessageBoxCS.Show("Please select a valid row");
                return;
            }
            DataSetContainer dsc = RISDataStore.getInstance().getSPSDetails(mContext.SPSID);
            SPSDetail spsDetail = dsc == null ? null : dsc.spsDetail;
            if (spsDetail == null || spsDetail.REQUESTED_PROCEDURE.Count == 0 || spsDetail.REQUESTED_PROCEDURE[0].IsSTUDY_SERIES_KEYNull())
            {
                MessageBoxCS.Show("The selected study is not part of a series.");
                return;
            }
            StudySeries series = new StudySeries();
            series = (StudySeries)RISDataStore.getInstance().getLookupTable(series.DataSetName);
            StudySeries.STUDY_SERIESRow seriesRow = series.STUDY_SERIES.FindBySTUDY_SERIES_KEY(spsDetail.REQUESTED_PROCEDURE[0].STUDY_SERIES_KEY);
            string seriesName = seriesRow == null || seriesRow.IsDESCRIPTIONNull() ? spsDetail.REQUESTED_PROCEDURE[0].STUDY_SERIES_KEY.ToString() : seriesRow.DESCRIPTION;
            string text = string.Format(GUIIntercept.ApplyTranslation("Series: {0}"), seriesName);
            if (spsDetail.SPS.Count > 0 && !spsDetail.SPS[0].IsSERIES_SEQUENCE_IDNull())
            {
                text += "\n" + string.Format(GUIIntercept.ApplyTranslation("Sequence in series: {0}"), spsDetail.SPS[0].SERIES_SEQUENCE_ID);
            }
            MessageBoxCS.Show(text, GUIIntercept.ApplyTranslation("Series Info"), false);
        }

        #endregion

        #region Columns, grouping and filters

        /// <summary>
        /// Shows the horizontal scroll bar when needed, and fetches the worklist again when a
        /// column that was not retrieved has been brought into view.
        /// </summary>
        private void ultraGrid1_AfterColPosChanged(object sender, AfterColPosChangedEventArgs e)
        {
            checkIfScrollBarsNeeded(e.ColumnHeaders);
            if (needMoreColumnsForGrid())
            {
                myEventHandlerRefreshWorklist(this, null);
            }
        }

        /// <summary>
        /// The grid's own chooser is replaced by the worklist column selector.
        /// </summary>
        private void ultraGrid1_BeforeColumnChooserDisplayed(object sender, BeforeColumnChooserDisplayedEventArgs e)
        {
            e.Cancel = true;
            itmColumnPicker_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Lets the user show and hide the worklist's columns; columns that were not retrieved are
        /// fetched afterwards.
        /// </summary>
        private void itmColumnPicker_Click(object sender, EventArgs e)
        {
            using (GridColumnChooser chooser = new GridColumnChooser(ultraGrid1))
            {
                chooser.Text = string.IsNullOrEmpty(titleText) ? GUIIntercept.ApplyTranslation("WorkList Column Selector") : titleText;
                chooser.StartPosition = FormStartPosition.CenterParent;
                chooser.ShowDialog(this);
            }
            toggleMyViewButtonsVisualFeatures("");
            if (needMoreColumnsForGrid())
            {
                myEventHandlerRefreshWorklist(this, null);
            }
        }

        /// <summary>
        /// Groups the worklist by the right-clicked column, or ungroups it when it is grouped by it.
        /// </summary>
        private void itmGroupBy_Click(object sender, EventArgs e)
        {
            if (mMouseClickedColumn == null)
            {
                return;
            }
            UltraGridBand band = ultraGrid1.DisplayLayout.Bands[0];
            if (mMouseClickedColumn.IsGroupByColumn)
            {
                band.SortedColumns.Remove(mMouseClickedColumn.Key);
            }
            else
            {
                ultraGrid1.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
                band.SortedColumns.Add(mMouseClickedColumn, false, true);
            }
            checkIfGroupByIsNeeded();
            toggleMyViewButtonsVisualFeatures("");
        }

        /// <summary>
        /// Group rows of the flags column list the names of the flags the group stands for.
        /// </summary>
        private void ultraGrid1_InitializeGroupByRow(object sender, InitializeGroupByRowEventArgs e)
        {
            if (e.Row.Column == null || e.Row.Column.Key != "flags")
            {
                return;
            }
            ulong signature = e.Row.Value == null ? 0 : Convert.ToUInt64(e.Row.Value);
            List<string> names = new List<string>();
            if (signature != 0)
            {
                foreach (FlagCreator.Flag flag in FlagCreator.getInstance().FLAG_COLLECTION.Flags.Values)
                {
                    if (flag.Signature != 0 && FlagCreator.getInstance().IsFlagSet(signature, flag.Signature))
                    {
                        names.Add(GUIIntercept.ApplyTranslation(flag.Name));
                    }
                }
            }
            int count = e.Row.Rows.GetAllNonGroupByRows().Length;
            e.Row.Description = string.Format("{0} : {1} ({2})", e.Row.Column.Header.Caption,
                names.Count == 0 ? GUIIntercept.ApplyTranslation("(Blanks)") : string.Join(", ", names.ToArray()), count);
        }

        /// <summary>
        /// Right-to-left grids align headers and cells to the right; loading a layout resets this,
        /// so the loader calls this again.
        /// </summary>
        private void ultraGrid1_RightToLeftChanged(object sender, EventArgs e)
        {
            HAlign align = ultraGrid1.RightToLeft == RightToLeft.Yes ? HAlign.Right : HAlign.Default;
            ultraGrid1.DisplayLayout.Override.HeaderAppearance.TextHAlign = align;
            ultraGrid1.DisplayLayout.Override.CellAppearance.TextHAlign = align;
        }

        /// <summary>
        /// Removes every filter of the worklist. A pageable worklist filters on the server, so it
        /// is fetched again from its first page.
        /// </summary>
        private void ClearAllFilters(object sender, EventArgs e)
        {
            Logger.Log(123820m);
            foreach (UltraGridBand band in ultraGrid1.DisplayLayout.Bands)
            {
                band.ColumnFilters.ClearAllFilters();
                foreach (UltraGridColumn column in band.Columns)
                {
                    if (sDATETIME_COL_DATATYPE_NAME == column.DataType.Name && column.FilterOperandStyle != FilterOperandStyle.None)
                    {
                        column.FilterOperandStyle = FilterOperandStyle.Default;
                    }
                }
            }
            if (mFilterCells != null)
            {
                mFilterCells.Clear();
            }
            mPrevFilterText = string.Empty;
            mPrevSelectedFilterCell = string.Empty;

            ultraGrid1_AfterRowFilterChanged(null, null);

            WorklistViewControllerForSiteWorklist siteController = Controller as WorklistViewControllerForSiteWorklist;
            if (siteController != null && siteController.Pageable)
            {
                siteController.Filter = new WorklistFilter();
                siteController.PageNumber = 1;
                siteController.WorklistLastUpdate = DateTime.MinValue;
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
            }
        }

        #endregion

        #region My Views and Group Views

        /// <summary>
        /// Loads the system default layout.
        /// </summary>
        private void systemDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myViewsButton_Click(null, e);
        }

        /// <summary>
        /// Saves the current layout as a new personal (or group) view and highlights it.
        /// </summary>
        private void myViewsNewContextMenuItemAddMyView_Click(object sender, EventArgs e)
        {
            Logger.Log(100977m);
            string worklistName = getControllerNameBasedOnType();
            MyViewMaintainer viewMaintainer = new MyViewMaintainer(worklistName, new GridMyViewManagedItem(ultraGrid1, worklistName), null);
            using (FormCS form = NewViewForm(viewMaintainer, "Add a New View", "UI.Misc.MyViews.MyViews"))
            {
                form.TopMost = true;
                form.ShowDialog();
            }
            if (string.IsNullOrEmpty(viewMaintainer.LayoutName))
            {
                return;
            }
            loadMyViewsToolbar();
            string newViewKey = null;
            if (viewMaintainer.IsGroupView)
            {
                if (RoleGroupManager.Instance.RoleGroupKey != null)
                {
                    string[] keys = UserPreferenceContainer.getInstance().getWorkListGroupViewByLayoutName(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), worklistName, viewMaintainer.LayoutName, null);
                    if (keys != null && keys.Length > 0)
                    {
                        newViewKey = keys[0];
                        if (!mGroupBtnsViewed.Contains(newViewKey))
                        {
                            mGroupBtnsViewed.Add(newViewKey);
                        }
                        makeGroupViewsToolbarItem(newViewKey);
                        bIsMyView = false;
                    }
                }
            }
            else
            {
                string[] keys = UserPreferenceContainer.getInstance().getWorkListViewByLayoutName(UserContext.getInstance().userPersonKey, worklistName, viewMaintainer.LayoutName);
                if (keys != null && keys.Length > 0)
                {
                    newViewKey = keys[0];
                    bIsMyView = true;
                }
            }
            if (newViewKey != null)
            {
                currentWorklistKey = newViewKey;
                toggleMyViewButtonsVisualFeatures(newViewKey);
            }
        }

        /// <summary>
        /// Renames the right-clicked personal view.
        /// </summary>
        private void renameMyViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(100977m);
            if (contextStripMyViews.Tag == null)
            {
                return;
            }
            string viewToRename = contextStripMyViews.Tag.ToString();
            string worklistName = getControllerNameBasedOnType();
            string currentName = contextStripMyViews.Text.Replace("<", "").Replace(">", "");
            MyViewMaintainer viewMaintainer = new MyViewMaintainer(worklistName, new GridMyViewManagedItem(ultraGrid1, worklistName), currentName, false);
            using (FormCS form = NewViewForm(viewMaintainer, GUIIntercept.ApplyTranslation("Rename View"), "UI.Misc.MyViews.MyViews"))
            {
                if (form.ShowDialog() == DialogResult.OK && viewMaintainer.LayoutName != null
                    && !mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(viewMaintainer.LayoutName))
                {
                    viewMaintainer.RenameCurrentWorklistView(viewToRename, viewMaintainer.LayoutName);
                    loadMyViewsToolbar();
                }
            }
            toggleMyViewButtonsVisualFeatures(currentWorklistKey);
        }

        /// <summary>
        /// Saves the current layout into the right-clicked group view.
        /// </summary>
        private void toolStripMenuUpdateGroupView_Click(object sender, EventArgs e)
        {
            Logger.Log(102220m);
            if (contextMenuStripGroupViews.Tag == null)
            {
                return;
            }
            string viewToUpdate = contextMenuStripGroupViews.Tag.ToString();
            if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(viewToUpdate))
            {
                string text = GUIIntercept.ApplyTranslation("The {0} GroupView cannot be altered.");
                MessageBoxCS.Show(string.Format(text, mSYSTEM_DEFAULT_MY_VIEW_DESCR), false);
            }
            else
            {
                updateGridLayoutForGroup(viewToUpdate);
            }
        }

        /// <summary>
        /// Renames the right-clicked group view.
        /// </summary>
        private void renameGroupViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(100977m);
            if (contextMenuStripGroupViews.Tag == null)
            {
                return;
            }
            string viewToRename = contextMenuStripGroupViews.Tag.ToString();
            string worklistName = getControllerNameBasedOnType();
            string currentName = contextMenuStripGroupViews.Text.Replace("<", "").Replace(">", "");
            MyViewMaintainer viewMaintainer = new MyViewMaintainer(worklistName, new GridMyViewManagedItem(ultraGrid1, worklistName), currentName, true);
            using (FormCS form = NewViewForm(viewMaintainer, GUIIntercept.ApplyTranslation("Rename View"), "UI.Misc.MyViews.GroupViews"))
            {
                if (form.ShowDialog() == DialogResult.OK && viewMaintainer.LayoutName != null
                    && !mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(viewMaintainer.LayoutName))
                {
                    viewMaintainer.RenameCurrentWorklistGroupView(viewToRename, viewMaintainer.LayoutName);
                    loadMyViewsToolbar();
                }
            }
            toggleMyViewButtonsVisualFeatures(currentWorklistKey);
        }

        /// <summary>
        /// Deletes the right-clicked group view.
        /// </summary>
        private void deleteFromGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (contextMenuStripGroupViews.Tag == null)
            {
                return;
            }
            string viewToDelete = contextMenuStripGroupViews.Tag.ToString();
            if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(viewToDelete))
            {
                string text = GUIIntercept.ApplyTranslation("The {0} GroupView cannot be deleted.");
                MessageBoxCS.Show(string.Format(text, mSYSTEM_DEFAULT_MY_VIEW_DESCR), false);
                return;
            }
            try
            {
                deleteGridLayoutForGroup(viewToDelete);
            }
            catch (Exception ex)
            {
                Logger.Log(125407m, ex.Message + Environment.NewLine + ex.StackTrace);
                MessageBoxCS.Show("The Group View cannot be deleted.", true);
            }
        }

        /// <summary>
        /// Makes the right-clicked group view the default of the role; the old default is cleared
        /// first so that only one is kept.
        /// </summary>
        private void setAsGroupDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(100991m);
            string viewKey = contextMenuStripGroupViews.Tag.ToString();
            string currentDefault = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());
            if (!viewKey.Equals(currentDefault))
            {
                UserPreferenceContainer.getInstance().removeDefaultWorklistGroup(currentDefault);
                UserPreferenceContainer.getInstance().setWorkListGroupAsDefault(viewKey);
                mGroupBtnsViewed.Remove(viewKey);
            }
        }

        /// <summary>
        /// Takes the right-clicked group view off the always-shown views; the role's default view
        /// must stay shown.
        /// </summary>
        private void removeFromMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string viewKey = contextMenuStripGroupViews.Tag.ToString();
            string defaultGroupView = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());
            if (viewKey.Equals(defaultGroupView))
            {
                MessageBoxCS.Show("The Default View for the group must be set to 'Always Show'.");
                return;
            }
            UserPreferenceContainer.getInstance().removeWorkListGroupAsAlwaysShow(viewKey);
            loadMyViewsToolbar();
            toggleMyViewButtonsVisualFeatures(currentWorklistKey);
        }

        /// <summary>
        /// Shows the right-clicked group view on the toolbar of every worklist of this kind.
        /// </summary>
        private void alwaysShowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string viewKey = contextMenuStripGroupViews.Tag.ToString();
            UserPreferenceContainer.getInstance().setWorkListGroupAsAlwaysShow(viewKey);
            // From now on the view comes back through the always-shown list.
            mGroupBtnsViewed.Remove(viewKey);
        }

        /// <summary>
        /// The small dialog that hosts a view maintainer, placed at the mouse pointer and kept
        /// inside the shell's right edge.
        /// </summary>
        private FormCS NewViewForm(MyViewMaintainer aViewMaintainer, string aTitle, string aAccessibleName)
        {
            FormCS form = new FormCS
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                Text = aTitle,
                AccessibleName = aAccessibleName,
                AutoScaleMode = AutoScaleMode.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
            };
            form.Controls.Add(aViewMaintainer);
            form.ClientSize = new Size(aViewMaintainer.Size.Width, aViewMaintainer.Size.Height);
            form.Location = new Point(MousePosition.X, MousePosition.Y);
            int shellRight = RISShellView.getInstance().Left + RISShellView.getInstance().Size.Width;
            if (form.Right > shellRight)
            {
                form.Left = shellRight - (form.Width + 8);
            }
            AuthorizationManager.Register(form);
            return form;
        }

        #endregion
    }
}
