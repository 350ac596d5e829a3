/*
 * Restores a saved layout onto the work list grid and handles the My Views context menu.
 * loadGridLayout hides every column and then takes one of two paths. For the system default view
 * it reloads the snapshot that captureOriginalGridLayout stored in mPrevDisplayLayoutOfGrid, then
 * hides columns the work list spec marks as not shown by default. For any other view it
 * deserializes the stored user or group view bytes and adjusts date, flag and always-visible
 * columns. The menu handlers read the selected view name from contextStripMyViews.Tag and pass it
 * to UserPreferenceContainer or to the shared delete and update routines.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;
using Microsoft.Practices.CompositeUI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore;
using log4net;

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, ViewHelpers.WorkListViewHelpers.IWorkListViewControl, IComponents
    {
        /// <summary>
        /// Resolves which spec key the column settings come from. If wlKey is a row in the given
        /// WORKLIST_SPEC table it is returned unchanged. Otherwise the key is looked up in the
        /// DynamicWLSpec table, that row's DYNAMIC_WL_CONFIG_KEY is followed into DynamicWLConfig,
        /// and its REFERENCE_WL_SPEC_KEY is returned. For example, key 57 absent from
        /// WORKLIST_SPEC, present in DynamicWLSpec with config 3, where config 3 references spec
        /// 12, gives 12. Every miss returns null.
        /// </summary>
        private decimal? GetTheWLKeyThatTheWLColumnsIsBaseOn(decimal wlKey, WorklistSpec dsWorklistSpec)
        {
            if (wlLogger.IsDebugEnabled) wlLogger.Debug("GetTheWLKeyThatTheWLColumnsIsBaseOn function start. WL key" + wlKey.ToString());

            try
            {
                bool bRetVal = false;
                WorklistSpec.WORKLIST_SPECRow[] dr = (WorklistSpec.WORKLIST_SPECRow[])dsWorklistSpec.WORKLIST_SPEC.Select(
                    string.Format("{0} = {1}", dsWorklistSpec.WORKLIST_SPEC.WORKLIST_SPEC_KEYColumn.ColumnName, wlKey));
                
                // Only the first matching row is used; a direct match ends the search before the
                // dynamic tables are loaded.
                if (dr.Length > 0) 
                    return dr[0].WORKLIST_SPEC_KEY;

                DynamicWLSpec dsWorklistSpec2 = new DynamicWLSpec();
                dsWorklistSpec2 = (DynamicWLSpec)RISDataStore.getInstance().getLookupTable(dsWorklistSpec2.DataSetName);
                // The filter takes its column name from the static WorklistSpec table, so it
                // relies on the dynamic table naming its key column the same way.
                DynamicWLSpec.WORKLIST_SPECRow[] dwr = (DynamicWLSpec.WORKLIST_SPECRow[])dsWorklistSpec2.WORKLIST_SPEC.Select(
                    string.Format("{0} = {1}", dsWorklistSpec.WORKLIST_SPEC.WORKLIST_SPEC_KEYColumn.ColumnName, wlKey));
                
                if (dwr.Length > 0)
                {
                    // A dynamic spec points to its configuration, and the configuration names the
                    // ordinary spec whose columns it reuses.
                    decimal wlDynamicKey = dwr[0].DYNAMIC_WL_CONFIG_KEY;

                    DynamicWLConfig dsDynamicWLConfig = new DynamicWLConfig();
                    dsDynamicWLConfig = (DynamicWLConfig)RISDataStore.getInstance().getLookupTable(dsDynamicWLConfig.DataSetName);
                    DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[] configdr = (DynamicWLConfig.DYNAMIC_WORKLIST_CONFIGRow[])dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.Select(
                        string.Format("{0}={1}", dsDynamicWLConfig.DYNAMIC_WORKLIST_CONFIG.DYNAMIC_WORKLIST_CONFIG_KEYColumn.ColumnName, wlDynamicKey));
                    if (configdr.Length > 0)
                        return configdr[0].REFERENCE_WL_SPEC_KEY;

                    // A dynamic spec whose configuration row is missing also yields null, so
                    // callers cannot tell it from an unknown key.
                    wlLogger.Error("The dynamicWLConfigKey was not in the DynamicWLConfig table.");
                    return null;
                }

                wlLogger.Error("The WL name was not found in the WORKLIST_SPEC table.All the column will be visible in default  view.");
                return null;
            }
            catch (Exception ex)
            {
                // Any failure during lookup is logged and reported as null, the same as a key that
                // was not found.
                wlLogger.Error("GetTheWLKeyThatTheWLColumnsIsBaseOn threw exception: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Applies the spec's default display flags for the work list identified by wlKey, after
        /// resolving it to its base spec key. When addColumnToRequestedColumns is set, it appends
        /// to RequestedColumns every column not marked DO_NOT_DISPLAY_IN_DEFAULT_WL. Always-visible
        /// columns are appended first, flagged IsAlwaysRetrieveColumn, and the rest follow
        /// unflagged. When hideColumnsThatShouldNotBeInDefautView is set, it hides the grid columns
        /// marked 'Y'. Exceptions are logged and swallowed, so a failure leaves whatever steps
        /// already ran in place.
        /// </summary>
        private void hideColumnThatDoNotNeedToBeInDefaultDisplay(decimal? wlKey, bool addColumnToRequestedColumns, bool hideColumnsThatShouldNotBeInDefautView)
        {
            try
            {
                if (wlKey.HasValue)
                {
                    WorklistSpec dsWorklistSear = new WorklistSpec();
                    dsWorklistSear = (WorklistSpec)RISDataStore.getInstance().getLookupTable(dsWorklistSear.DataSetName);
                    // The incoming key is replaced by the base spec key, so the column queries
                    // below run against the referenced spec for dynamic work lists.
                    wlKey = GetTheWLKeyThatTheWLColumnsIsBaseOn(wlKey.Value, dsWorklistSear);
                    if (wlKey.HasValue)
                    {
                        if (wlLogger.IsDebugEnabled) wlLogger.Debug("Start hide all the coulmns that DO_NOT_DISPLAY_IN_DEFAULT_WL='Y'");
                        if (addColumnToRequestedColumns)
                        {
                            //Add the always visible columns that are not DO_NOT_DISPLAY_IN_DEFAULT_WL
                            WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[] dr = (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[])dsWorklistSear.WORKLIST_SPEC_X_COLUMN.Select(
                        string.Format("{0} = {1} and {2}<>'Y' and {3} = 'Y'",
                        dsWorklistSear.WORKLIST_SPEC_X_COLUMN.WORKLIST_SPEC_KEYColumn.ColumnName, wlKey,
                        dsWorklistSear.WORKLIST_SPEC_X_COLUMN.DO_NOT_DISPLAY_IN_DEFAULT_WLColumn.ColumnName,
                        dsWorklistSear.WORKLIST_SPEC_X_COLUMN.ALWAYS_VISIBLE_IN_VIEWSColumn.ColumnName));
                            // Builds a comma list for an IN filter. For example, column keys 4 and
                            // 9 give "4,9," and after trimming "4,9".
                            string s1 = string.Empty;
                            foreach (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow d in dr)
                            {
                                s1 = s1 + d.WORKLIST_COLUMN_KEY.ToString() + ",";
                            }
                            // An empty list is skipped, so no IN filter is built with nothing to
                            // match.
                            if (!string.IsNullOrEmpty(s1))
                            {
                                s1 = s1.TrimEnd(new char[] { ',' });
                                WorklistSpec.WORKLIST_COLUMNRow[] gridColumnNames = (WorklistSpec.WORKLIST_COLUMNRow[])dsWorklistSear.WORKLIST_COLUMN.Select(
                                    string.Format("{0} in ({1})", dsWorklistSear.WORKLIST_COLUMN.WORKLIST_COLUMN_KEYColumn.ColumnName, s1));
                                foreach (WorklistSpec.WORKLIST_COLUMNRow crow in gridColumnNames)
                                {
                                    // The spec's GRID_DISPLAY_NAME is used as the column name, so
                                    // it has to match the grid column key.
                                    RequestedColumns.Add(new RequestedColumn() { ColumnName = crow.GRID_DISPLAY_NAME, IsAlwaysRetrieveColumn = true });
                                }
                            }
                            //Add the columns that are not DO_NOT_DISPLAY_IN_DEFAULT_WL and not always visible
                            WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[] drColum = (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[])dsWorklistSear.WORKLIST_SPEC_X_COLUMN.Select(
                        string.Format("{0} = {1} and {2}<>'Y' and {3}='N'",
                        dsWorklistSear.WORKLIST_SPEC_X_COLUMN.WORKLIST_SPEC_KEYColumn.ColumnName, wlKey,
                        dsWorklistSear.WORKLIST_SPEC_X_COLUMN.DO_NOT_DISPLAY_IN_DEFAULT_WLColumn.ColumnName,
                        dsWorklistSear.WORKLIST_SPEC_X_COLUMN.ALWAYS_VISIBLE_IN_VIEWSColumn.ColumnName));
                            // The same string is reused for the second query, so it is reset here.
                            s1 = string.Empty;
                            foreach (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow d in drColum)
                            {
                                s1 = s1 + d.WORKLIST_COLUMN_KEY.ToString() + ",";
                            }
                            if (!string.IsNullOrEmpty(s1))
                            {
                                s1 = s1.TrimEnd(new char[] { ',' });
                                WorklistSpec.WORKLIST_COLUMNRow[] gridColumnNames = (WorklistSpec.WORKLIST_COLUMNRow[])dsWorklistSear.WORKLIST_COLUMN.Select(
                                    string.Format("{0} in ({1})", dsWorklistSear.WORKLIST_COLUMN.WORKLIST_COLUMN_KEYColumn.ColumnName, s1));
                                foreach (WorklistSpec.WORKLIST_COLUMNRow crow in gridColumnNames)
                                {
                                    RequestedColumns.Add(new RequestedColumn() { ColumnName = crow.GRID_DISPLAY_NAME, IsAlwaysRetrieveColumn = false });
                                }
                            }
                        }

                        // Runs independently of the add step above; loadGridLayout calls it with
                        // only this flag set.
                        if (hideColumnsThatShouldNotBeInDefautView)
                        {
                            string columnKeys = string.Empty;
                            WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[] dr = (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow[])dsWorklistSear.WORKLIST_SPEC_X_COLUMN.Select(
                                string.Format("{0} = {1} and {2}='Y'",
                                dsWorklistSear.WORKLIST_SPEC_X_COLUMN.WORKLIST_SPEC_KEYColumn.ColumnName, wlKey,
                                     dsWorklistSear.WORKLIST_SPEC_X_COLUMN.DO_NOT_DISPLAY_IN_DEFAULT_WLColumn.ColumnName));
                            foreach (WorklistSpec.WORKLIST_SPEC_X_COLUMNRow row in dr)
                            {
                                columnKeys = columnKeys + row.WORKLIST_COLUMN_KEY.ToString() + ",";
                            }
                            if (!string.IsNullOrEmpty(columnKeys))
                            {
                                columnKeys = columnKeys.TrimEnd(new char[] { ',' });
                                WorklistSpec.WORKLIST_COLUMNRow[] gridColumnNames = (WorklistSpec.WORKLIST_COLUMNRow[])dsWorklistSear.WORKLIST_COLUMN.Select(
                                    string.Format("{0} in ({1})", dsWorklistSear.WORKLIST_COLUMN.WORKLIST_COLUMN_KEYColumn.ColumnName, columnKeys));
                                foreach (WorklistSpec.WORKLIST_COLUMNRow crow in gridColumnNames)
                                {
                                    // The column is looked up by display name in band 0 only.
                                    ultraGrid1.DisplayLayout.Bands[0].Columns[crow.GRID_DISPLAY_NAME].Hidden = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no key, nothing is hidden and the columns keep the state the caller
                    // left them in.
                    if (wlLogger.IsDebugEnabled) wlLogger.Debug("The WL name was invalid string all the column will be visible in default view.");
                }
            }
            catch (Exception ex)
            {
                wlLogger.Error("Region Default worklist column display threw exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Applies the view named aWorklistViewKey to ultraGrid1; a null name does nothing.
        /// bIsMyView picks user storage over group storage, and wlKey is used only by the system
        /// default path. If the stored view is gone, the method falls back to the user's or group's
        /// default view by calling itself and returns early. The tail steps (header changes, date
        /// filter cleanup and the optional refresh) run for both the system default and saved
        /// views.
        /// </summary>
        public void loadGridLayout(string aWorklistViewKey, bool bIsMyView, decimal? wlKey = null)
        {
            Logger.Log(100971);

            if (aWorklistViewKey != null)
            {
                WorklistSpec dsWorklistSear = new WorklistSpec();
                dsWorklistSear = (WorklistSpec)RISDataStore.getInstance().getLookupTable(dsWorklistSear.DataSetName);

                // Every column starts hidden so that only the columns the loaded layout or spec
                // shows end up visible.
                foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn col in ultraGrid1.DisplayLayout.Bands[0].Columns)
                {
                    col.Hidden = true;
                }

                if (aWorklistViewKey.Equals(mSYSTEM_DEFAULT_MY_VIEW_DESCR))
                {
                    // With an empty controller name, mMyDefaultLayout is cleared; otherwise it
                    // refers to the captured original layout, not to a copy.
                    if (getControllerNameBasedOnType() == "")
                        mMyDefaultLayout = null;
                    else
                        mMyDefaultLayout = mPrevDisplayLayoutOfGrid;

                    ultraGrid1.DisplayLayout.Load(mPrevDisplayLayoutOfGrid, PropertyCategories.All);
                    // Adds no requested columns and only hides the columns the spec excludes from
                    // the default view.
                    hideColumnThatDoNotNeedToBeInDefaultDisplay(wlKey, false, true);
                    // Unlike the saved-view path, this branch does not update the bIsMyView field.
                    currentWorklistKey = aWorklistViewKey;
                }
                else
                {
                    byte[] arr = null;

                    if (bIsMyView)
                    {
                        // The user and group stores are separate, so the same name can resolve to
                        // different bytes depending on bIsMyView.
                        arr = UserPreferenceContainer.getInstance().getWorkListViewData(aWorklistViewKey);
                    }
                    else
                    {
                        arr = UserPreferenceContainer.getInstance().getWorkListGroupViewData(aWorklistViewKey);
                    }

                    MemoryStream worklistViewStream;

                    if (arr != null)
                    {
                        worklistViewStream = new MemoryStream(arr);
                    }
                    else
                    {
                        // Null bytes mean the view was removed after the toolbar was built, so the
                        // toolbar is rebuilt before falling back.
                        MessageBoxCS.Show("This view no longer exists.");
                        loadMyViewsToolbar();

                        // resolve default worklist conflict after it has been deleted
                        string currentDefaultUserWorklist = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType(), null);
                        // The group default is looked up under the current role group key,
                        // converted to decimal.
                        string currentDefaultGroupWorklist = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(global::Velneto.LandeTor.UI.Permissions.RoleGroupManager.Instance.RoleGroupKey), getControllerNameBasedOnType());
                        // Fallback order: if the user has a default view, load it as a My View;
                        // else if the group has one, load it as a group view; else load the system
                        // default.
                        if (currentDefaultUserWorklist == null
                            && currentDefaultGroupWorklist == null)
                        {
                            currentDefaultUserWorklist = mSYSTEM_DEFAULT_MY_VIEW_DESCR;
                            loadGridLayout(currentDefaultUserWorklist, true, this.mController.WLSpecKey);
                        }
                        else if (currentDefaultUserWorklist == null && currentDefaultGroupWorklist != null)
                        {
                            currentDefaultUserWorklist = currentDefaultGroupWorklist;
                            loadGridLayout(currentDefaultUserWorklist, false, this.mController.WLSpecKey);
                        }
                        else if (currentDefaultUserWorklist != null)
                        {
                        loadGridLayout(currentDefaultUserWorklist, true, this.mController.WLSpecKey);
                        }
                        // The recursive call has already applied the whole layout, so this call
                        // only updates the toolbar buttons and stops.
                        toggleMyViewButtonsVisualFeatures(currentDefaultUserWorklist);
                        return;
                    }

                    currentWorklistKey = aWorklistViewKey;
                    this.bIsMyView = bIsMyView;

                    // Positions the stream at its start before the layout is deserialized from it.
                    worklistViewStream.Seek(0, System.IO.SeekOrigin.Begin);

                    // The sort handler is detached while the saved layout is applied, so it does
                    // not run for the sort settings the load brings in. It is attached again after
                    // the load finishes.
                    ultraGrid1.AfterSortChange -= new BandEventHandler(ultraGrid1_AfterSortChange);
                    UltraGridLayout ulGridLayout = new UltraGridLayout();
                    ulGridLayout.Load(worklistViewStream);

                    // Collected before the load, while the grid still lists every column. For
                    // example, if the grid has A, B and C and the saved layout has A and C, notIn
                    // holds B.
                    List<String> notIn = new List<String>();
                    for (int i = 0; i < ultraGrid1.DisplayLayout.Bands[0].Columns.Count; i++)
                    {
                        if (!ulGridLayout.Bands[0].Columns.Exists(ultraGrid1.DisplayLayout.Bands[0].Columns[i].Key))
                        {
                            notIn.Add(ultraGrid1.DisplayLayout.Bands[0].Columns[i].Key);
                        }
                    }
                    // Copies all property categories from the deserialized layout onto the live
                    // grid.
                    ultraGrid1.DisplayLayout.Load(ulGridLayout, PropertyCategories.All);
                    // set the columns that were added after the current layout to not be shown
                    foreach (String col in notIn)
                    {
                        ultraGrid1.DisplayLayout.Bands[0].Columns[col].Hidden = true;
                    }

                    #region SRX 1977790-11426, 1981294-11470 new code
                    foreach (UltraGridColumn curCol in ultraGrid1.DisplayLayout.Bands[0].Columns)
                    {
                        // Only DateTime columns with exactly one spec row matched by upper-cased
                        // key get their display format adjusted; zero or several matches are only
                        // logged.
                        if (curCol.DataType.Name == sDATETIME_COL_DATATYPE_NAME)
                        {
                            if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("Column type: {0}, Column name: {1}", curCol.DataType.Name, curCol.Key.ToString()));
                            WorklistSpec.WORKLIST_COLUMNRow[] dr = (WorklistSpec.WORKLIST_COLUMNRow[])dsWorklistSear.WORKLIST_COLUMN.Select(
                                string.Format("{0} = '{1}'", dsWorklistSear.WORKLIST_COLUMN.GRID_DISPLAY_NAMEColumn.ColumnName, curCol.Key.ToUpper()));
                            if ((null != dr) && (1 == dr.Length))
                            {
                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("Sending to: AdjustFormatCell, Column type: {0}, Column name: {1}", curCol.DataType.Name, curCol.Key.ToString()));
                                AdjustDateFormatCell(curCol, dr);
                            }
                            else
                            {
                                if (wlLogger.IsDebugEnabled) wlLogger.Debug(string.Format("WorklistSpec.WORKLIST_COLUMNRow came back with no rows, Column type: {0}, Column name: {1}", curCol.DataType.Name, curCol.Key.ToString()));
                            }
                        }
                    }
                    #endregion
                    // The clone is taken before the temporary layout is disposed, so
                    // mMyDefaultLayout stays usable afterwards.
                    mMyDefaultLayout = ulGridLayout.Clone();
                    
                    ulGridLayout.Dispose();
                    
                    notIn.Clear();
                    notIn = null;

                    ultraGrid1.AfterSortChange -= new BandEventHandler(ultraGrid1_AfterSortChange);  //Prevent duplicate Hook
                    ultraGrid1.AfterSortChange += new BandEventHandler(ultraGrid1_AfterSortChange);
                    // The Flags column width is fitted to the rows currently visible, if band 0
                    // has that column.
                    if ((ultraGrid1 != null) && (ultraGrid1.DisplayLayout != null) && (ultraGrid1.DisplayLayout.Bands != null) && (ultraGrid1.DisplayLayout.Bands.Count > 0) && (ultraGrid1.DisplayLayout.Bands[0].Columns.Exists("Flags")))
                    {
                        ultraGrid1.DisplayLayout.Bands[0].Columns["Flags"].PerformAutoResize(Infragistics.Win.UltraWinGrid.PerformAutoSizeType.VisibleRows, true);
                    }

                    // Runs only under an attached Visual Studio debugger while Ctrl, Shift and
                    // Space are held. It writes the raw stored view bytes to a chosen file.
                    if (VSDebug.AttachedToVS())
                    {
                        if (Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_CONTROL) && Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_SHIFT) && Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_SPACE))
                        {
                            SaveFileDialog sfd = new SaveFileDialog();
                            sfd.Title = "File to save layout to";
                            if (sfd.ShowDialog() == DialogResult.OK)
                            {
                                string filename = sfd.FileName;
                                worklistViewStream.Seek(0, System.IO.SeekOrigin.Begin);
                                File.WriteAllBytes(filename, worklistViewStream.ToArray());
                            }
                        }
                    }

                    // The stream is kept open until here because the debug export above still
                    // reads it.
                    worklistViewStream.Close();
                    worklistViewStream.Dispose();
                    worklistViewStream = null;

                    #region SRX 1948671 It remains Right to Left
                    if (ultraGrid1.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                    {
                        // The right-to-left handler is called directly with null arguments to
                        // reapply its settings after the load.
                        ultraGrid1_RightToLeftChanged(null, null);
                    }

                    #endregion

                    // When no spec row is current, it is looked up from the spec name stored with
                    // this view, passing decimal.MinusOne along with the name.
                    if (null == CurrentWorklistSpecRow)
                    {
                        string wlSpec = UserPreferenceContainer.getInstance().getWorkListViewRelatedSpec(aWorklistViewKey);
                        if (!string.IsNullOrEmpty(wlSpec))
                        {
                            CurrentWorklistSpecRow = GetSpecRow(decimal.MinusOne, wlSpec);
                        }
                    }
                    // The always-visible check needs a spec row, so views without one skip it.
                    if (null != CurrentWorklistSpecRow)//wl column common
                        CheckAlwaysVisibleColumns(ultraGrid1.DisplayLayout, dsWorklistSear, CurrentWorklistSpecRow.WORKLIST_SPEC_KEY, aWorklistViewKey, bIsMyView);

                    setFont();
                    // Snapshot of the final layout, taken after fonts are set, for later
                    // comparison or restore.
                    mMyDefaultGridLayout = ultraGrid1.DisplayLayout.Clone();

                    UltraGridColumn flagColumn = ultraGrid1.DisplayLayout.Bands[0].Columns["flags"];

                    // The flag column is set up and the sort comparer is installed after every
                    // layout change above.
                    SetupFlagColumn(flagColumn);
                    SetSortComparer();
                }
                // Header changes are applied again because loading a layout replaces the headers.
                UtilsLib.ModifyGridHeaders(ref ultraGrid1);

                foreach (UltraGridBand band in ultraGrid1.DisplayLayout.Bands)
                {
                    foreach (UltraGridColumn ugc in band.Columns)
                    {
                        if (sDATETIME_COL_DATATYPE_NAME == ugc.DataType.Name)
                        {
                            WorklistSpec.WORKLIST_COLUMNRow[] dr = (WorklistSpec.WORKLIST_COLUMNRow[])dsWorklistSear.WORKLIST_COLUMN.Select(
                                string.Format("{0} = '{1}'", dsWorklistSear.WORKLIST_COLUMN.GRID_DISPLAY_NAMEColumn.ColumnName, ugc.Key.ToUpper()));
                            AdjustDateFilterCell(ugc, dr);
                            ColumnFilter cf = band.ColumnFilters[ugc];
                            // For date-only columns (mask "{date}"), a single condition other than
                            // Equals is cleared. For example, a saved "greater than" filter is
                            // dropped, while an Equals condition, or any two conditions, stay.
                            if (ugc.MaskInput == "{date}")
                            {
                                if (cf.FilterConditions.Count == 1 &&
                                    cf.FilterConditions[0].ComparisionOperator != FilterComparisionOperator.Equals)
                                {
                                    cf.ClearFilterConditions();
                                }
                            }
                        }
                    }
                }

                // After the first retrieval has happened, the work list is fetched again only if
                // needMoreColumnsForGrid reports that the new layout shows columns not yet
                // retrieved.
                if (!FirstTimeWorklistRetrieve)
                {
                    if (needMoreColumnsForGrid())
                    {
                        myEventHandlerRefreshWorklist(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the first layout seen as the system default source; later calls do nothing while
        /// a snapshot exists. Headers are modified before cloning, so the snapshot holds the
        /// modified headers.
        /// </summary>
        private void captureOriginalGridLayout()
        {
            if (mPrevDisplayLayoutOfGrid == null)
            {
                UtilsLib.ModifyGridHeaders(ref ultraGrid1);

                mPrevDisplayLayoutOfGrid = ultraGrid1.DisplayLayout.Clone(Infragistics.Win.UltraWinGrid.PropertyCategories.All);
            }
        }

        private void toolStripMenuItemSetDefaultMyView_Click(object sender, EventArgs e)
        {
            Logger.Log(100991);

            // The right-clicked view name is carried in the context menu's Tag.
            string myItem = contextStripMyViews.Tag.ToString();
            if (myItem != null)
            {
                string currentDefaultUserWorklist = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType(), null);
                // Choosing the system default removes the user's explicit default, so lookups fall
                // back to the system view.
                if (myItem.Equals(mSYSTEM_DEFAULT_MY_VIEW_DESCR))
                {
                    if (currentDefaultUserWorklist != null)
                    {
                        UserPreferenceContainer.getInstance().removeDefaultWorklist(currentDefaultUserWorklist);
                    }
                    else
                    {
                        //-- Already system default..
                    }
                }
                else
                {
                    // Picking the view that is already the default changes nothing. Otherwise the
                    // old default is removed first so that only one explicit default remains.
                    if (!myItem.Equals(currentDefaultUserWorklist))
                    {
                        //-- Set old current to mSYSTEM_DEFAULT_MY_VIEW_DESCR (i.e. remove the explicit setting before everything else)
                        UserPreferenceContainer.getInstance().removeDefaultWorklist(currentDefaultUserWorklist);
                        UserPreferenceContainer.getInstance().setWorkListAsDefault(contextStripMyViews.Tag.ToString());
                    }
                }

            }
        }

        private void toolStripMenuDeleteMyView_Click(object sender, EventArgs e)
        {
            Logger.Log(100990);
            if (contextStripMyViews != null
                && contextStripMyViews.Tag != null)
            {
                string myItem = contextStripMyViews.Tag.ToString();
                // The system default view is built in, so deleting it is refused with a translated
                // message.
                if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(myItem))
                {
                    string ctext = GUIIntercept.ApplyTranslation("The {0} MyView cannot be deleted.");
                    MessageBoxCS.Show(string.Format(ctext, mSYSTEM_DEFAULT_MY_VIEW_DESCR), false);
                }
                else
                {
                    // Deletion itself, and any toolbar refresh, happen in deleteGridLayout.
                    deleteGridLayout(myItem);
                }
            }
        }

        private void toolStripMenuUnSetAsDefaultMyView_Click(object sender, EventArgs e)
        {
            // Removes whichever default the user has set for this controller; with none set,
            // nothing changes.
            string currentDefaultUserWorklist = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, getControllerNameBasedOnType(), null);
            if (currentDefaultUserWorklist != null)
            {
                UserPreferenceContainer.getInstance().removeDefaultWorklist(currentDefaultUserWorklist);
            }
        }

        private void toolStripMenuUpdateMyView_Click(object sender, EventArgs e)
        {
            Logger.Log(102220);
            if (contextStripMyViews != null
                && contextStripMyViews.Tag != null)
            {
                string myItem = contextStripMyViews.Tag.ToString();
                // The system default view cannot be overwritten; every other view's stored layout
                // is replaced through updateGridLayout.
                if (mSYSTEM_DEFAULT_MY_VIEW_DESCR.Equals(myItem))
                {
                    string ctext = GUIIntercept.ApplyTranslation("The {0} MyView cannot be altered.");
                    MessageBoxCS.Show(string.Format(ctext, mSYSTEM_DEFAULT_MY_VIEW_DESCR), false);
                }
                else
                {
                    updateGridLayout(myItem);
                }
            }
        }
    }
}
