/*
 * Builds and shows protocol data for the studies in the protocol grid, and lets the user add
 * studies to that grid from the patient history worklist. SetNewProtocolData fills a new
 * CURRENT_PROTOCOL_DATA row from a RISContext and mirrors its protocol ID into the study grid. The
 * Refresh methods look up descriptions in the datastore's Protocol lookup table for each grid row,
 * and the link-flag methods draw one to N flag icons per study to mark those sharing a protocol
 * ID. The Add to Protocol handler locks each newly added context, adds its grid row and starts a
 * background data load, and drops contexts whose lock fails. All of these methods share
 * CurrentContexts, matching each grid row to its context by the SPS_ID cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using static Velneto.LandeTor.Datastore.WebReference.OrderDetail;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using static Velneto.LandeTor.Datastore.WebReference.ProtocolDetail;
using Protocol = Velneto.LandeTor.Datastore.WebReference.Protocol;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareProtocolTogether : ContextAwareForm
    {
        #region Inner Methods

        private void SetNewProtocolData(CURRENT_PROTOCOL_DATARow newProtRow, RISContext relevantContext, decimal? protocolKey, decimal? protocolID)
        {
            // Start time in milliseconds; the finally block subtracts it from the end tick count
            // so the elapsed time is logged even when filling the row throws.
            int nStart = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info("SetNewProtocolData started ,0");
            }

            if (cafLogger.IsDebugEnabled)
            {
                cafLogger.Debug("Creating a new current protocol data row");
            }

            try
            {

                // Every REQUESTED_PROCEDURE, SPS and PPS read below uses index 0, so the context's
                // detail sets must already hold at least one row of each table that is read.
                newProtRow.ORDER_KEY = relevantContext.OrderID;
                newProtRow.RP_CODE_KEY = relevantContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].RP_CODE_KEY;
                // When the context carries a PPS key (greater than zero), the code key comes from
                // the performed step; otherwise it comes from the scheduled step.
                newProtRow.SPS_CODE_KEY = (relevantContext.PPSKEY > 0)
                                              ? relevantContext.DSC.ppsDetail.PPS[0].PPS_CODE_KEY
                                              : relevantContext.DSC.spsDetail.SPS[0].SPS_CODE_KEY;

                if (!relevantContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].IsSTUDY_SERIES_KEYNull())
                {
                    newProtRow.STUDY_SERIES_KEY = relevantContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].STUDY_SERIES_KEY;

                    if (cafLogger.IsDebugEnabled)
                    {
                        cafLogger.DebugFormat("Set study series key of {0} to this new row.",
                                              relevantContext.DSC.spsDetail.REQUESTED_PROCEDURE[0].STUDY_SERIES_KEY);
                    }
                }
                else
                {
                    newProtRow.SetSTUDY_SERIES_KEYNull();
                }

                if (!relevantContext.DSC.spsDetail.SPS[0].IsSERIES_SEQUENCE_IDNull())
                {
                    newProtRow.SERIES_SEQUENCE_ID = relevantContext.DSC.spsDetail.SPS[0].SERIES_SEQUENCE_ID;

                    if (cafLogger.IsDebugEnabled)
                    {
                        cafLogger.DebugFormat("Set Series sequence ID of {0} to this new row.",
                                              relevantContext.DSC.spsDetail.SPS[0].SERIES_SEQUENCE_ID);
                    }
                }
                else
                {
                    newProtRow.SetSERIES_SEQUENCE_IDNull();
                }

                newProtRow.SPS_ID = relevantContext.SPSID;

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.DebugFormat("Set SPS ID of {0} to this new row.", relevantContext.SPSID);
                }

                if (relevantContext.PPSKEY > 0)
                {
                    newProtRow.PPS_KEY = relevantContext.PPSKEY;

                    if (cafLogger.IsDebugEnabled)
                    {
                        cafLogger.DebugFormat("Set PPS key of {0} to this new row.", relevantContext.PPSKEY);
                    }
                }
                else
                {
                    newProtRow.SetPPS_KEYNull();
                }

                // A null protocolKey or protocolID is written as a database null rather than left
                // unset, so the new row never keeps a value from elsewhere.
                if (protocolKey != null) newProtRow.PROTOCOL_KEY = protocolKey.Value;
                else newProtRow.SetPROTOCOL_KEYNull();

                if (protocolID != null)
                {
                    newProtRow.PROTOCOL_ID = protocolID.Value;

                    //Set the protocol_id cell value according to the PROTOCOL_ID as this is when grouping according to PROTOCOL_ID
                    UltraGridRow row = this.GetStudyGridRowBySPSKey(relevantContext.SPSID);
                    if (row != null)
                    {
                        row.Cells["PROTOCOL_ID"].SetValue(protocolID.Value, false);
                    }
                }
                else
                {
                    newProtRow.SetPROTOCOL_IDNull();
                    // Same as above but clearing the cell, so a study whose protocol ID is removed
                    // leaves its group.
                    UltraGridRow row = this.GetStudyGridRowBySPSKey(relevantContext.SPSID);
                    if (row != null)
                    {
                        row.Cells["PROTOCOL_ID"].SetValue(DBNull.Value, false);
                    }
                }

                newProtRow.PROTOCOL_ORG_STRUCTURE_KEY = mSelectedProtocolingOrgStructure;

                // VERSION comes from AddButton.GetNextKey over this table's VERSION column with
                // the form's key assigner, and the row is marked as the top version with "Y".
                newProtRow.VERSION = AddButton.GetNextKey(((CURRENT_PROTOCOL_DATADataTable)newProtRow.Table).VERSIONColumn, mInternalAutoKeyAssigner);
                newProtRow.PROTOCOL_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;

                newProtRow.PROTOCOL_ASSIGN_DATE = DateTime.Now;
                newProtRow.IS_MAX_VERSION = "Y";

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.Debug("The new protocol row data is:");
                    // Writes each column of the new row as "name = value" to the debug log, in
                    // column order.
                    foreach (DataColumn dataColumn in newProtRow.Table.Columns)
                    {
                        string colValueAsString = newProtRow[dataColumn] != null ? newProtRow[dataColumn].ToString() : "NULL";         
                        cafLogger.Debug(string.Format("{0} = {1}",dataColumn.ColumnName, colValueAsString));
                    }
                }
            }
            finally
            {
                int nEnd = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info(string.Format("SetNewProtocolData ended, {0}", nEnd - nStart));
                }
            }
        }

        /// <summary>
        /// Finds the first grid row whose SPS_ID equals aSPSKey, or returns null when there is
        /// none.
        /// </summary>
        private UltraGridRow GetStudyGridRowBySPSKey(decimal aSPSKey)
        {
            List<UltraGridRow> gridRows = new List<UltraGridRow>();

            //Get a flattened list of all rows, even child rows
            gridRows = this.ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().FindAll(row => (decimal)row.Cells["SPS_ID"].Value == aSPSKey);

            if (gridRows.Count > 0)
            {
                return gridRows[0];
            }
            return null;
        }

        /// <summary>
        /// Rewrites the protocol text of every top-level grid row from its context's first current
        /// protocol row, then fits the columns to the visible rows.
        /// </summary>
        private void RefreshProtocolColumn()
        {
            
            // The first instance only supplies DataSetName, which names the cached lookup table
            // that replaces it on the next line.
            Datastore.WebReference.Protocol protocols = new Datastore.WebReference.Protocol();
            protocols = (Datastore.WebReference.Protocol)RISDataStore.getInstance().getLookupTable(protocols.DataSetName);

            foreach (UltraGridRow dataRow in this.ugProtocolList.Rows)
            {
                decimal spsID = (decimal)dataRow.Cells["SPS_ID"].Value;
                RISContext context = CurrentContexts.Find(ctx => ctx.SPSID.Equals(spsID));
                string protlocalDesc;
                
                // Fields of a Deleted row cannot be read and a Detached row is not in the table,
                // so both states, a missing detail set, an empty table and a null key all show an
                // empty cell.
                if (context.DSC.protocolDetail != null && context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0 && context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].RowState != DataRowState.Deleted && context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].RowState != DataRowState.Detached && !context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].IsPROTOCOL_KEYNull())
                {
                    decimal protocolKey = context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].PROTOCOL_KEY;
                    protlocalDesc = protocols.PROTOCOL.FindByPROTOCOL_KEY(protocolKey).LOCAL_DESCRIPTION;

                    dataRow.Cells[ProtocolColumn].SetValue(protlocalDesc, false);
                }
                else
                {
                    dataRow.Cells[ProtocolColumn].SetValue(String.Empty, false);
                }
            }
            ugProtocolList.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
        }

        /// <summary>
        /// Shows each grid row's protocol status description, reading the status key from the PPS
        /// when the context has one and from the SPS otherwise.
        /// </summary>
        private void RefreshProtocolStatusColumn()
        {

            Datastore.WebReference.Protocol protocols = new Datastore.WebReference.Protocol();
            protocols = (Datastore.WebReference.Protocol)RISDataStore.getInstance().getLookupTable(protocols.DataSetName);

            foreach (UltraGridRow dataRow in this.ugProtocolList.Rows)
            {
                decimal spsID = (decimal)dataRow.Cells["SPS_ID"].Value;
                RISContext context = CurrentContexts.Find(ctx => ctx.SPSID.Equals(spsID));
                // -1 means no status key; for example, a PPS row whose PROTOCOL_STATUS_KEY is null
                // gives -1 and the cell is set to an empty string.
                decimal protocolStatusKey = -1;
                if (context.DSC.ppsDetail.PPS.Count > 0)
                {
                    protocolStatusKey = !context.DSC.ppsDetail.PPS[0].IsPROTOCOL_STATUS_KEYNull() ? context.DSC.ppsDetail.PPS[0].PROTOCOL_STATUS_KEY : -1;
                }
                else
                {
                    protocolStatusKey = !context.DSC.spsDetail.SPS[0].IsPROTOCOL_STATUS_KEYNull() ? context.DSC.spsDetail.SPS[0].PROTOCOL_STATUS_KEY : -1;
                }
                

                string protocolStatus = string.Empty;

                if (protocolStatusKey != -1)
                {
                    protocolStatus = protocols.PROTOCOL_STATUS.FindByPROTOCOL_STATUS_KEY(protocolStatusKey).DESCRIPTION;
                }

                dataRow.Cells[ProtocolStatusColumn].SetValue(protocolStatus, false);
            }
            ugProtocolList.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
        }

        /// <summary>
        /// Right-click handling so a context menu acts on the row under the mouse.
        /// </summary>
        private void ugProtocolList_MouseDown(object sender, MouseEventArgs e)
        {
            Point controlLocation = e.Location;
            UIElement UIElementUnderMouse = ((UltraGrid)sender).DisplayLayout.UIElement.ElementFromPoint(controlLocation);
            if (UIElementUnderMouse == null)
                return;
            //the next lines do not allow selecting a header
            if (UIElementUnderMouse.Parent is HeaderUIElement)
                return;

            UltraGridRow row = UIElementUnderMouse.GetContext(typeof(UltraGridRow)) as UltraGridRow;

            // A right-click on a row that is already selected keeps the whole multi-selection;
            // only a click on an unselected row replaces it with that single row.
            if (e.Button == MouseButtons.Right)
            {
                //if the row we pressed on is not selected, this resets the selected rows
                if (row != null)
                {
                    if (row.Selected == false)
                    {
                        ugProtocolList.Selected.Rows.Clear();
                        ugProtocolList.ActiveRow = row;
                        row.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets whether the "Add to Protocol" item in the patient history grid's menu is enabled,
        /// based on the current patient history row and the shell's current context.
        /// </summary>
        private void patientHistory1_ContextMenuStrip_Layout(object sender, EventArgs e)   
        {
            //Fix Crash on Exit;
            if (this.Disposing || this.IsDisposed) return;

            ContextMenuStrip cms = mPatientHistoryControl.baseWorkListControl.ultraGrid1.ContextMenuStrip;
            DataRow row = mPatientHistoryControl.GetCurrentRow();

            if (row != null && RISShellView.getInstance().CurrentContext != null)
            {

                // Actions the row's STATUS_KEY allows; the item needs mInitialRISActionCalled to
                // be among them.
                List<decimal> thisRowAvailableActions = GUIStatusTransitionManager.Instance.GetAllowedActions((decimal)row["STATUS_KEY"], null, null);
                bool wasProtocolRemoved = false;
                List<RISContext> currContext = CurrentContexts.Where(x => x.SPSID == RISShellView.getInstance().CurrentContext.SPSID).ToList();

                if (cms.Items.ContainsKey(AddToProtocolList))
                {
                    if (currContext.Count > 0)
                    {
                        object val = currContext[0].getExtraInfo("PROTOCOL_REMOVED_STUDY");
                        // The PROTOCOL_REMOVED_STUDY value read from the matching context is
                        // inverted here: wasProtocolRemoved is true unless the stored value equals
                        // true.
                        wasProtocolRemoved = !val.Equals(true);
                    }

                    // Enabled only when the action is allowed, wasProtocolRemoved is false and the
                    // form is not ReadOnly; any one of the three failing disables the item.
                    cms.Items[AddToProtocolList].Enabled = !(!thisRowAvailableActions.Contains(mInitialRISActionCalled) || wasProtocolRemoved || ReadOnly);
                }
            }
        }

        /// <summary>
        /// Re-runs the menu item check each time a patient history row is clicked, so the item
        /// follows the row.
        /// </summary>
        private void wPH_PatientHistoryWorklistRowClickedEvent(OrderKeyEventArgs e)
        {
            // the grid may become null 
            // if user close windows while process of refreshing patient history isn't ended
            if ( mPatientHistoryControl.baseWorkListControl.ultraGrid1 != null &&
                mPatientHistoryControl.baseWorkListControl.ultraGrid1.ContextMenuStrip != null)
            {
                patientHistory1_ContextMenuStrip_Layout(
                    mPatientHistoryControl.baseWorkListControl.ultraGrid1.ContextMenuStrip, EventArgs.Empty);
            }
        }

        private void wPH_PatientHistoryWorklistRetriveFinishedEvent(object sender, EventArgs e)
        {

            if (cafLogger.IsDebugEnabled)
            {
                cafLogger.Debug("wPH_PatientHistoryWorklistRetriveFinishedEvent called");
            }


            // A sender that is not a BaseWorkListControl is ignored.
            BaseWorkListControl bwl = (sender as BaseWorkListControl);

            if (bwl != null)
            {
                //First retrieval
                if (!bwl.ultraGrid1.ContextMenuStrip.Items.ContainsKey(AddToProtocolList))
                {
                    //'Add to Protocol' menu item
                    ToolStripMenuItem itm = new ToolStripMenuItem(AddToProtocolList);
                    itm.Name = AddToProtocolList;
                    itm.Click += new EventHandler(this.tsbAddToProtocol_Click);
                    // Inserting at Items.Count puts the item at the end of the existing menu.
                    bwl.ultraGrid1.ContextMenuStrip.Items.Insert(bwl.ultraGrid1.ContextMenuStrip.Items.Count, itm);

                    // Registers the menu item so the Add to Protocol shortcut is bound to this
                    // same item.
                    cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.AddtoProtocol] = itm;

                    // Removing before adding keeps one subscription no matter how many times this
                    // runs.
                    bwl.SelectedChanged -= patientHistory1_ContextMenuStrip_Layout;
                    bwl.SelectedChanged += patientHistory1_ContextMenuStrip_Layout;


                }   
            }

        }

        /// <summary>
        /// Adds the shell's current study to this form: a study removed earlier is restored, and a
        /// new one is locked, added with any contexts linked to it by protocol ID, and loaded in
        /// the background.
        /// </summary>
        private void tsbAddToProtocol_Click(object sender, EventArgs e)
        {
            if (cafLogger.IsDebugEnabled)
            {
                cafLogger.Debug("tsbAddToProtocol_Click started");
            }

            // rows is the shell's selection, while allSPSKeys lists the SPS IDs this form already
            // holds before anything is added.
            List<RISContext> rows = RISShellView.getInstance().CurrentContexts;
            List<decimal> allSPSKeys = CurrentContexts.Select(x => x.SPSID).ToList();
            List<decimal> failedToLockKeys = new List<decimal>();

            // Two or more selected contexts, or a single null one, are refused with a warning.
            if (rows != null && (rows.Count > 1 || rows.Count == 1 && rows[0] == null))
            {
                MessageBoxCS.Show("Please select a single valid row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                RISContext addedContext = RISShellView.getInstance().CurrentContext;
                // The SPS is already in CurrentContexts, so only its grid row was removed; the
                // existing context is reused, its removed flag cleared and its row added again
                // without a new lock.
                if(allSPSKeys.Contains(addedContext.SPSID))
                {
                    addedContext = CurrentContexts.Where(x => x.SPSID == addedContext.SPSID).First();
                    addedContext.setInfo("PROTOCOL_REMOVED_STUDY", false);
                    DataTable lstProtoRows = RISDataStore.getInstance().getProtocolList(new decimal[] { addedContext.SPSID });
                    ((DataTable)this.ugProtocolList.DataSource).Rows.Add(lstProtoRows.Rows[0].ItemArray);
                    SetRowAsLoaded(addedContext.SPSID);
                    RefreshProtocolColumn();
                    RefreshProtocolStatusColumn();
                }
                else
                {
                    CurrentContexts.Add(addedContext);
                    // Pulls in the contexts linked to the added one by protocol ID, so the loop
                    // below can meet several new contexts.
                    ProtocolUIHelper.addLinkedByProtocolIDContexts(CurrentContexts, mInitialRISActionCalled);

                    foreach (RISContext currContext in CurrentContexts)
                    {
                        // this is to allow users to overide the locked study. If user is admin, they can choose to press cancel during the process of second adding
                        // This will cause the the program to re-lock the study in the background but the GUI wouldn't allow to refresh it to see the lock change
                        // So for this instance, add add name to badStudeis so that the program doesn't try to add it

                        if (!allSPSKeys.Contains(currContext.SPSID))
                        {
                            bool badStudyAdd = false;

                            LockResult outcome = LockHelper.AddContextToLock(currContext, mContext, this);

                            // A lock held by the current user counts as a success here and below,
                            // so only locks held by someone else go on to the override path.
                            if (!outcome.WasLockObtained && UserContext.getInstance().userPersonKey != outcome.LockedByPersonKey)
                            {
                                if (LockHelper.CanOverrideUserLocking(outcome.LockedByPersonKey))
                                {
                                    // The override dialog tells of the lock, so the generic
                                    // "locked by another user" box is shown only when no override
                                    // path was offered.
                                    badStudyAdd = true;

                                    // The dialog is given the user's Override and ViewLockHolder
                                    // auth levels; only the answer "Override" releases the
                                    // worklist lock and retries, and the retry outcome then
                                    // decides the study like any other.
                                    if (LockHelper.CheckIfUserOverrideOrReadOnly(outcome, AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.Locks.Override") == AuthLevelEnum.Full, AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.Locks.ViewLockHolder") == AuthLevelEnum.Full, false) == "Override")
                                    {
                                        RISDataStore.getInstance().UnlockWLKeys(new List<decimal>() { currContext.SiteWorklistKey });
                                        outcome = LockHelper.AddContextToLock(currContext, mContext, this);
                                    }

                                }

                            }

                            // The grid row is added on the UI thread; the rest of the context's
                            // data is fetched on a below-normal priority background thread so the
                            // form stays responsive.
                            if (outcome.WasLockObtained || UserContext.getInstance().userPersonKey == outcome.LockedByPersonKey)
                            {
                                DataTable lstProtoRows = RISDataStore.getInstance().getProtocolList(new decimal[] { currContext.SPSID });
                                ((DataTable)this.ugProtocolList.DataSource).Rows.Add(lstProtoRows.Rows[0].ItemArray);

                                Thread t = new Thread(() => this.doThreadedGetDataAsync(currContext));
                                t.Priority = ThreadPriority.BelowNormal;
                                t.Start();
                            }
                            else
                            {
                                if(!badStudyAdd)
                                    MessageBoxCS.Show("Cannot add study because study is locked by another user", "Lock Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
                                // The failed key is collected here and removed after the loop,
                                // since removing from CurrentContexts inside its own foreach would
                                // throw an InvalidOperationException.
                                failedToLockKeys.Add(currContext.SPSID);
                                if (cafLogger.IsDebugEnabled)
                                {
                                    cafLogger.Debug("tsbAddToProtocol_Click: could not lock study (spsid:" + currContext.SPSID + ")");
                                }
                            }
                        }
                    }

                    foreach (decimal spsId in failedToLockKeys)
                    {
                        //remove context from contexts
                        RISContext context = CurrentContexts.Where(x => x.SPSID == spsId).First();
                        CurrentContexts.Remove(context);
                    }
                }

                // Reloading the patient history rebuilds its grid, and the RowClicked and
                // SelectedChanged handlers above then update the menu item.
                mPatientHistoryControl.ExternalLoadPatientHistory();
                EnableRemoveStudy();
            }
            
        }

        /// <summary>
        /// Puts the loading image in every top-level row's load status cell and redraws each row.
        /// </summary>
        private void SetLoadingToAllRows()
        {
            foreach (UltraGridRow dataRow in this.ugProtocolList.Rows)
            {
                dataRow.Cells[LoadStatusColumn].Value = Resources.circles2;
                dataRow.Refresh();
            }
        }

        /// <summary>
        /// Marks every grid row with the given SPS ID as loaded by changing its status image.
        /// </summary>
        private void SetRowAsLoaded(decimal aSpsId)
        {

            // This method may be called off the UI thread; in that case it calls itself again
            // through Invoke, which waits until the UI thread has run it.
            if (this.InvokeRequired)
            { 
                DecimalArgReturningVoidDelegate d = new DecimalArgReturningVoidDelegate(SetRowAsLoaded);
                this.Invoke(d, new object[] { aSpsId });
            }
            else
            {
                foreach(UltraGridRow dataRow in this.ugProtocolList.Rows)
                {
                    if ((decimal)dataRow.Cells["SPS_ID"].Value == aSpsId)
                    {
                        dataRow.Cells[LoadStatusColumn].Value = Resources.WSWorking;
                        dataRow.Refresh();
                    }
                }
            }

        }

        /// <summary>
        /// EnableOrDisableAssignButtons decides the assign buttons' state itself; this method adds
        /// the panel lock while DSCs are still loading.
        /// </summary>
        private void DisableControlsBeforeDSCsRetrieved()
        {
            if (cafLogger.IsDebugEnabled)
            {
                cafLogger.Debug("Disabling controls until all DSCs are retrieved.");
            }

            EnableOrDisableAssignButtons();
            this.flowLayoutPanel1.Enabled = false;
        }

        /// <summary>
        /// The counterpart of DisableControlsBeforeDSCsRetrieved; it re-evaluates the assign
        /// buttons and unlocks the panel.
        /// </summary>
        private void EnableControlsAfterDSCsRetrieved()
        {
            if (cafLogger.IsDebugEnabled)
            {
                cafLogger.Debug("All DSCs done retrieving, Enabling controls.");
            }

            EnableOrDisableAssignButtons();
            this.flowLayoutPanel1.Enabled = true;
        }

        /// <summary>
        /// Each link flag image is a bitmap made by CombineBitmaps, so it is disposed here to free
        /// its handle before the cell is cleared or given a new image.
        /// </summary>
        private void DisposeExistingLinkFlags()
        {
            foreach (UltraGridRow gridRow in this.ugProtocolList.Rows)
            {
                if (gridRow.Cells[LinkedColumn].Value != null)
                {
                    ((Bitmap)gridRow.Cells[LinkedColumn].Value).Dispose();
                    gridRow.Cells[LinkedColumn].Value = null;
                }
            }
        }

        /// <summary>
        /// Gives studies the same number of flags when they share a protocol ID, with each distinct
        /// ID getting one more flag than the previous, in ascending ID order.
        /// </summary>
        private void RefreshLinkFlags()
        {
            if (cafLogger.IsDebugEnabled)
            {
                cafLogger.Debug("Refreshing protocol link flags in the studies grid.");
            }

            // Old flags are cleared first, so studies that no longer share an ID end up with no
            // flag and the early returns below leave every cell empty.
            DisposeExistingLinkFlags();

            if (ugProtocolList.Rows.Count < 2)
            {
                return;
            }

            CURRENT_PROTOCOL_DATARow[] allRowsWIthProtcolID = this.GetAllProtDataRowsWIthProtID();
            // Sorting by PROTOCOL_ID makes equal IDs adjacent; for example IDs 9, 4, 4 sort to 4,
            // 4, 9, so the two studies with ID 4 get one flag and the one with ID 9 gets two.
            allRowsWIthProtcolID = allRowsWIthProtcolID.OrderBy(row => row.PROTOCOL_ID).ToArray();

            // With a single row holding a protocol ID, no flags are drawn at all.
            if (allRowsWIthProtcolID.Length > 1)
            {
                decimal currProtocolID = allRowsWIthProtcolID[0].PROTOCOL_ID;
                int linkImagesCount = 1;

                foreach (CURRENT_PROTOCOL_DATARow protData in allRowsWIthProtcolID)
                {
                    if (protData.PROTOCOL_ID == currProtocolID)
                    {
                        SetLinkImagesToSPSId(protData.SPS_ID, linkImagesCount);
                    }
                    else
                    {
                        currProtocolID = protData.PROTOCOL_ID;
                        linkImagesCount++;
                        SetLinkImagesToSPSId(protData.SPS_ID, linkImagesCount);
                    }
                }
            }

            ugProtocolList.DisplayLayout.Bands[0].Columns[LinkedColumn].PerformAutoResize();
        }

        /// <summary>
        /// Collects, from every context with protocol detail, all current protocol rows (not only
        /// the first) whose PROTOCOL_ID is set, and returns them as an array in context order.
        /// </summary>
        private CURRENT_PROTOCOL_DATARow[] GetAllProtDataRowsWIthProtID()
        {
            List<CURRENT_PROTOCOL_DATARow> allRowsWithProtolCol = new List<CURRENT_PROTOCOL_DATARow>();

            foreach (RISContext currContext in this.mContexts)
            {
                if ( (currContext.DSC.protocolDetail != null) && 
                     (currContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0) )
                {
                    foreach (CURRENT_PROTOCOL_DATARow dataRow in currContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows)
                    {
                        if (!dataRow.IsPROTOCOL_IDNull())
                        {
                            allRowsWithProtolCol.Add(dataRow);
                        }
                    }
                }
            }

            CURRENT_PROTOCOL_DATARow[] allProtocols = new CURRENT_PROTOCOL_DATARow[allRowsWithProtolCol.Count];
            for (int i = 0; i < allRowsWithProtolCol.Count; i++)
            {
                allProtocols[i] = allRowsWithProtolCol[i];
            }
            return allProtocols;
        }

        /// <summary>
        /// Sets the flag image on each grid row with this SPS ID; each matching row gets its own
        /// new bitmap.
        /// </summary>
        private void SetLinkImagesToSPSId(decimal aSpsID, int aNumberOfLinkImages)
        {
            foreach (UltraGridRow dataRow in this.ugProtocolList.Rows)
            {
                if ((decimal)dataRow.Cells["SPS_ID"].Value == aSpsID)
                {
                    dataRow.Cells[LinkedColumn].Value = CreateNLinkFlags(aNumberOfLinkImages);
                    dataRow.Refresh();
                }
            }
        }

        /// <summary>
        /// Method will create an image that contains flagCount flags
        /// </summary>
        /// <param name="flagCount">Number f flags that will be drawn on the image</param>
        /// <returns>Image art flagCount flags</returns>
        private Bitmap CreateNLinkFlags(int flagCount)
        {
            // The same mLinkImage instance is added flagCount times; it is only drawn from, so it
            // stays owned by the form and is not disposed with the result.
            List<Bitmap> bitmaps = new List<Bitmap>();

            for (int i = 0; i < flagCount; i ++)
            {
                bitmaps.Add(mLinkImage);
            }

            return CombineBitmaps(bitmaps);
        }

        /// <summary>
        /// This method combines all the images in the list to one long image
        /// placed side by side.
        /// </summary>
        /// <param name="aLstBitmaps">A list of bitmaps images to combine</param>
        /// <returns>A combined image of all the bitmaps in the list</returns>
        private Bitmap CombineBitmaps(List<Bitmap> aLstBitmaps)
        {
            // Total width is the sum of widths and height the tallest one; for example three 16 by
            // 16 images give a 48 by 16 bitmap.
            Bitmap[] bitmaps = aLstBitmaps.ToArray();
            int combinedWidth = 0;
            int maxHeight = 0;

            foreach (Bitmap bmp in bitmaps)
            {
                combinedWidth += bmp.Width;
                if (maxHeight < bmp.Height) maxHeight = bmp.Height;
            }

            // An empty list would give zero width, which the Bitmap constructor rejects with
            // ArgumentException; RefreshLinkFlags passes a count of at least one.
            Bitmap combinedImage = new Bitmap(combinedWidth, maxHeight);
            using (Graphics gg = Graphics.FromImage(combinedImage))
            {
                int startFromX = 0;
                foreach (Bitmap bmp in bitmaps)
                {
                    // Each image is drawn at its own width but stretched to the tallest height,
                    // starting where the previous one ended.
                    gg.DrawImage(bmp, startFromX, 0, bmp.Width, maxHeight); //Height to be at least main image height
                    startFromX += bmp.Width;
                }
            }

            return combinedImage;
        }

        #endregion
    }
}
