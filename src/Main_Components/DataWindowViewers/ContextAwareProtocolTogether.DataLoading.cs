/*
 * Loads and coordinates the data behind a form that protocols several studies of one patient at
 * once. getData checks the studies, handles protocol holds, fills the study list grid and starts
 * one background thread per remaining study. Each retrieved DataSetContainer is added to
 * dictDataSetContainer under lockObj and raises OnDSCRetrieve; once the dictionary holds one
 * container per context, OnAllDataRetrieve runs. Double-clicking a study row switches mContext and
 * raises the context change, which reloads both data containers and moves the active-row flag.
 * Save defers its first call and afterwards sends every container as one list; the protocol grid
 * is filtered by procedure codes and org structure.
 */
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using log4net;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareProtocolTogether : ContextAwareForm
    {
        #region Functions

        /// <summary>
        /// This function filters the DataSource of the ugProtocols grid based on the studies of the ugProtocolList grid and the selected protocoling org structure.
        /// The procedure code key of each study is taken from its PPS when it has a PPS key, otherwise from its SPS.
        /// When no study or all studies are selected, the procedure code keys of all studies are used.
        /// </summary>
        private void FilterProtocolGridByStudiesAndLocation()
        {
            // Tick counts are in milliseconds, and the difference taken in the finally block gives
            // the elapsed time even when an exception leaves the method.
            int tick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                // The interpolated {0} is the literal 0, so each start entry logs 0 and the
                // matching end entry logs the elapsed milliseconds.
                perfLogger.Info($"FilterProtocolGridByStudiesAndLocation started ,{0}");
            }
            try
            {
                if (cafLogger.IsDebugEnabled) cafLogger.Debug($@"FilterProtocolGridByStudiesAndLocation started");

                //collect the selected studies.
                //**if none are selected, take all which appear in ugProtocolList
                //foreach SPS, check if PPS_KEY > 0, if so, run on PPSDetail, else run on SPSDetail.
                var selectedStudies = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().FindAll(row => row.Cells[CheckedColumn].Text == "True");
                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("selectedStudies.Count = {0}, CurrentContexts.Count = {1}", selectedStudies.Count, CurrentContexts.Count));
                var procedureCodeKeys = new List<decimal>();
                // No selection and a full selection both use every context. For example, with
                // three contexts and three checked rows, the code keys come from CurrentContexts
                // rather than from the rows. The test compares counts only.
                if (selectedStudies.Count == 0 || selectedStudies.Count == CurrentContexts.Count)
                {
                    try
                    {
                        //get all studies. - we need the procedure code key for which context we're looking at.					
                        procedureCodeKeys = CurrentContexts.Select(context => context.PPSKEY > 0 ? context.DSC.ppsDetail.PPS[0].PPS_CODE_KEY : context.DSC.spsDetail.SPS[0].SPS_CODE_KEY).Distinct().ToList();
                        if (cafLogger.IsDebugEnabled) cafLogger.Debug(String.Format("Showing protocols relevant for all studies. spsCodeKeysList= {0}", string.Join<decimal>(",", procedureCodeKeys)));
                    }

                    catch (Exception ex)
                    {
                        // The exception is logged before it is rethrown, so the caller still
                        // receives it.
                        cafLogger.Error("FilterProtocolGridByStudiesAndLocation is throwing exception", ex);
                        throw ex;
                    }
                }
                else
                {
                    if (cafLogger.IsDebugEnabled) cafLogger.Debug("Only a subset of studies was selected.");
                    // get the protocols of the selected srudy(ies)
                    foreach (var selectedStudyRow in selectedStudies)
                    {
                        // The cell value is cast directly to decimal, so the bound SPS_ID column
                        // must hold decimal values.
                        decimal spsID = (decimal)selectedStudyRow.Cells["SPS_ID"].Value;
                        // The following line reads PPSKEY from the result, so every checked row
                        // needs a context with the same SPSID.
                        RISContext context = CurrentContexts.Find(aContext => aContext.SPSID.Equals(spsID));
                        decimal procedureCodeKey = context.PPSKEY > 0 ? context.DSC.ppsDetail.PPS[0].PPS_CODE_KEY : context.DSC.spsDetail.SPS[0].SPS_CODE_KEY;
                        if (cafLogger.IsDebugEnabled) cafLogger.Debug($@"Selected study SPSID = {spsID}, SPS_CODE_KEY = {procedureCodeKey}");
                        // Keys shared by several selected studies are added only once, which
                        // matches the Distinct used in the other branch.
                        if (!procedureCodeKeys.Contains(procedureCodeKey))
                            procedureCodeKeys.Add(procedureCodeKey);
                    }
                }

                // The chosen protocoling org structure is widened to include its parent and child
                // structures before the lookup.
                var parentAndChildOrgStructures = ProtocolHelper.GetProtocolChildAndParentOrgStructures(this.mSelectedProtocolingOrgStructure);

                // The favorites checkbox state is passed along with the code keys and structures.
                var dataTable = ProtocolHelper.GetProtocolsByStudiesAndLocation(procedureCodeKeys, parentAndChildOrgStructures, chkShowOnlyFavorites.Checked);


                // Only the first table of the returned DataSet is bound to the grid.
                ugProtocols.DataSource = dataTable.Tables[0];

                // This runs after binding, so it acts on the columns created for the new data
                // source.
                ProtocolHelper.ConfigureFavoriteColumns(this.ugProtocols);

                // This also resets the CellActivation of the freshly bound ugProtocols columns to
                // match the current study's editability.
                EnableDisableProtocolDataPane();
                if (cafLogger.IsDebugEnabled) cafLogger.Debug($@"FilterProtocolGridByStudiesAndLocation ended.");
            }
            finally
            {
                int tock = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info($"FilterProtocolGridByStudiesAndLocation ended ,{tock - tick}");
                }
            }
        }

        /// <summary>
        /// Save is called upon many events (Next,Save,Previous,Close).
        /// If we'd save every time we'll have a multiple developers user interface.
        /// bDoSaveWhenNext will be true whenever a call to save was issued.
        /// we then only save the dictionary when the user issued a call for Next.
        /// </summary>
        public override bool Save(DataSetContainer aDSC, System.Reflection.MethodInfo aMethodInfo, bool blnForceSave, bool blnAyncSave, params object[] aAdditionalArgs)
        {
            int tick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info($"Save started ,{0}");
            }
            try
            {
                // This sets mAbortSave when a changed study lacks a reason for protocol change.
                // The flag is cleared here, so the next Save call checks again.
                CheckForMissingOnProtocolChange();
                if (this.mAbortSave)
                {
                    this.mAbortSave = false;
                    return false;
                }

                // A first call with neither AutoSavePreviousNext nor bDoSaveWhenNext set saves
                // nothing. It only arms bDoSaveWhenNext, and every later call goes on to
                // base.Save.
                if (AutoSavePreviousNext || bDoSaveWhenNext)
                {
                    // HasChanges is the form's own flag. Marking both containers as changed makes
                    // them part of the save even if their own tracking saw no edit.
                    if (HasChanges)
                    {
                        // mark Protocol Data containers as having changes
                        this.contextAwareDWContainer1.HasChanges = true;
                        this.contextAwareDWContainer2.HasChanges = true;
                    }
                    // convert Dictonary to array
                    var aDscl = new DataSetContainerList();
                    // The dictionary values are copied one by one into an array of the same size,
                    // in the dictionary's enumeration order.
                    var aDscArray = new DataSetContainer[dictDataSetContainer.Values.Count];
                    for (int i = 0; i < dictDataSetContainer.Values.Count; i++)
                    {
                        aDscArray[i] = dictDataSetContainer.Values.ElementAt(i);
                    }
                    aDscl.List = aDscArray;
                    // Any extra arguments from the caller are replaced by a single
                    // DataSetContainerList holding every retrieved study. base.Save therefore
                    // receives all studies alongside aDSC.
                    aAdditionalArgs = new object[] { aDscl };
                    return base.Save(aDSC, aMethodInfo, blnForceSave, blnAyncSave, aAdditionalArgs);
                }
                // This is reached only when the save was deferred. Returning true lets the
                // triggering action carry on.
                bDoSaveWhenNext = true;
                return true;
            }
            finally
            {
                int tock = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info($"Save ended ,{tock - tick}");
                }
            }
        }
        /// <summary>
        /// Check for missing protocol reason.
        /// A reason for protocol change is needed upon a protocol change
        /// Other studies may not have changes, but if any changes have occurred, we'll give a message box indicating that.
        /// CFR-36
        /// </summary>
        private void CheckForMissingOnProtocolChange()
        {
            var sWholeMessage = string.Empty;
            foreach (var context in mContexts)
            {
                // A study is checked only when it has current protocol data, its SPSID is in
                // mlsSPSIDsChanged, and its first current row is Modified. The reason is demanded
                // only when the GUI configuration requires it.
                if (context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Count > 0)
                {
                    if (mlsSPSIDsChanged.Contains(context.SPSID))
                    {
                        if (context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].RowState == DataRowState.Modified)
                        {
                            if (GUIConfiguration.getInstance().ReasonRequiredOnProtocolChange &&
                                context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].IsREASON_FOR_PROTOCOL_CHANGENull())
                            {
                                // Any single study missing a reason aborts the whole save, and
                                // Save consumes this flag on its next run.
                                this.mAbortSave = true;
                                decimal SPSCODE_KEY;
                                // The code key follows the same PPS-or-SPS rule used when
                                // filtering the protocol grid.
                                if (context.PPSKEY > 0)
                                {
                                    SPSCODE_KEY = context.DSC.ppsDetail.PPS[0].PPS_CODE_KEY;
                                }
                                else
                                {
                                    SPSCODE_KEY = context.DSC.spsDetail.SPS[0].SPS_CODE_KEY;
                                }
                                var TempLookup = new SPSCodes();
                                // The SPS code lookup table comes from the datastore, and both PPS
                                // and SPS code keys are resolved against its SPS_CODE table.
                                TempLookup =
                                    (SPSCodes)
                                        RISDataStore.getInstance().getLookupTable(TempLookup.DataSetName);
                                SPSCodes.SPS_CODERow sps_codeRow;
                                sps_codeRow =
                                    TempLookup.SPS_CODE.FindBySPS_CODE_KEY(SPSCODE_KEY);
                                // Each description is followed by ", ". For example, "A, B, "
                                // becomes "A, B" after the trim below.
                                sWholeMessage = sWholeMessage + sps_codeRow.DESCRIPTION + ", ";
                            }
                        }
                    }
                }
            }
            if (sWholeMessage != string.Empty)
            {
                // TrimEnd removes every trailing comma and space, not just the last pair.
                sWholeMessage = sWholeMessage.TrimEnd(',', ' ');
                // The template is translated before the study names are inserted, so the
                // translation key stays fixed. One message box lists all offending studies.
                MessageBoxCS.Show(
                    string.Format(
                        GUIIntercept.ApplyTranslation("The protocol for {0} has changed.  You must complete the 'Reason for Protocol Change' field."),
                        sWholeMessage), false);
            }
        }

        /// <summary>
        /// this function handles the Context Changed Event of the base ContextAwareForm.
        /// In it we call the LoadData function of the DataWindowViewer contained in this form and pass it the relevant DSC.
        /// </summary>
        /// <param name="aContext"></param>
        private void ContextAwareProtocolTogether_OnContextChanged(RISContext aContext)
        {
            int tick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info($"ContextAwareProtocolTogether_OnContextChanged started SPSID = {aContext.SPSID},0");
            }
            try
            {
                if (cafLogger.IsDebugEnabled)
                {
                    // The log entry shows the SPSID of mContext, whose container is the one loaded
                    // below.
                    cafLogger.DebugFormat($"Changing context to SPS ID {this.mContext.SPSID}");
                }
                // Both containers load the container of mContext. The double-click handler assigns
                // mContext before raising the change, so this loads the newly chosen study.
                contextAwareDWContainer1.LoadData(this.mContext.DSC);
                contextAwareDWContainer2.LoadData(this.mContext.DSC);

                // for languages, we need to keep the original text in the resource.
                var dummy = GUIIntercept.ApplyTranslation("Protocol: {0}");
                // The translated template's placeholder is filled with the current patient
                // identifier for the window title.
                Text = string.Format(dummy, CurrentContext.PatientIdentifier);
                // The active-row image and colour move to the current study before the pane state
                // is recomputed.
                SetCurrentFlag(CurrentContext);
                EnableDisableProtocolDataPane();
            }
            finally
            {
                int tock = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info($"ContextAwareProtocolTogether_OnContextChanged ended ,{tock - tick}");
                }
            }
        }

        private void EnableDisableProtocolDataPane()
        {
            // The pane is editable when the study has no protocol history rows or its SPSID is in
            // mlsSPSIDsChanged. For example, a study with one history row that is not in the
            // changed list is shown read-only.
            if (mContext.DSC.protocolDetail.HISTORY_PROTOCOL_DATA.Count == 0 || mlsSPSIDsChanged.Contains(mContext.SPSID))
            {
                EnableProtocolDataPane(true);
            }
            else
            {
                EnableProtocolDataPane(false);
            }
        }

        private void EnableProtocolDataPane(bool bDoEnable)
        {
            // Leaf controls inside ultraGroupBox1 follow bDoEnable, which EnableChildlessControls
            // forces to false on a read-only form.
            EnableChildlessControls(ultraGroupBox1, bDoEnable);
            if (bDoEnable && !ReadOnly)
            {
                // When editing is allowed, only the checked column accepts edits and every other
                // protocol column is disabled.
                foreach (UltraGridColumn column in ugProtocols.DisplayLayout.Bands[0].Columns)
                {
                    if (column.Key == CheckedColumn && !ReadOnly)
                    {
                        column.CellActivation = Activation.AllowEdit;
                    }
                    else
                    {
                        column.CellActivation = Activation.Disabled;
                    }
                }
            }
            else
            {
                // Otherwise the grid stays enabled, and every column is set to NoEdit, so cells
                // can still be activated but not edited.
                ugProtocols.Enabled = true;
                foreach (UltraGridColumn column in ugProtocols.DisplayLayout.Bands[0].Columns)
                {
                    column.CellActivation = Activation.NoEdit;
                }
            }
            // The assign buttons are refreshed after every pane change, whichever branch ran.
            EnableOrDisableAssignButtons();
        }

        /// <summary>
        /// Recurses through the control tree and sets Enabled only on controls without children.
        /// Containers keep their own Enabled state, and a read-only form always receives false.
        /// </summary>
        private void EnableChildlessControls(System.Windows.Forms.Control controlToEnable, bool bDoEnable)
        {
            if (bDoEnable && ReadOnly)
            {
                bDoEnable = false;
            }

            foreach (System.Windows.Forms.Control subControl in controlToEnable.Controls)
            {
                if (subControl.Controls.Count > 0)
                {
                    EnableChildlessControls(subControl, bDoEnable);
                }
                else
                {
                    subControl.Enabled = bDoEnable;
                }
            }
        }

        private void SetCurrentFlag(RISContext currentContext)
        {
            // If a row was flagged before (mActiveRowSPSID is not -1), that row's image is
            // cleared, its checkbox becomes editable again and its saved back colour is restored.
            // After that, the current row is flagged.
            if (ugProtocolList.DisplayLayout.Bands[0].Columns.Exists(ActiveStudyColumn) && mActiveRowSPSID != -1)
            {
                // The SPS_ID cell is cast to decimal and compared with the remembered SPSID.
                var row = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().Find(aRow => (decimal)aRow.Cells["SPS_ID"].Value == mActiveRowSPSID);
                row.Cells[ActiveStudyColumn].Value = null;
                row.Cells[CheckedColumn].Activation = Activation.AllowEdit;
                row.Appearance.BackColor = mPreviousRowColor;
                row.Update();
                SetCurrentRowFlag();
            }
            else
            {
                if (ugProtocolList.DisplayLayout.Bands[0].Columns.Exists(ActiveStudyColumn))
                {
                    SetCurrentRowFlag();
                }
            }
        }

        private void SetCurrentRowFlag()
        {
            // The row of CurrentContext gets the flag image. It is also forced checked and locked
            // with NoEdit, so the active study cannot be unchecked.
            var row = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().Find(aRow => (decimal)aRow.Cells["SPS_ID"].Value == CurrentContext.SPSID);
            row.Cells[ActiveStudyColumn].Value = mCurrRowImage;
            row.Cells[CheckedColumn].Value = true;
            row.Cells[CheckedColumn].Activation = Activation.NoEdit;
            // The row's colour is saved before being overwritten, so SetCurrentFlag can restore it
            // on the next context change.
            mPreviousRowColor = row.Appearance.BackColor;
            row.Appearance.BackColor = mSelectedRowColor;
            row.Update();
            // Recording the SPSID lets the next SetCurrentFlag call find and undo this row's flag.
            mActiveRowSPSID = CurrentContext.SPSID;
        }

        /// <summary>
        /// This function handles the OnDSCRetreive Event of the RISContext object.
        /// </summary>
        private void ContextAwareProtocolTogether_OnDSCRetrieve(object sender, EventArgs e)
        {
            if (cafLogger.IsDebugEnabled)
            {
                // The sender is cast to RISContext, so this handler expects the event to be raised
                // by a context. It runs on whatever thread raised the event.
                cafLogger.DebugFormat($"DSC for SPS ID {((RISContext)sender).SPSID} retrieved.");
            }
            SetRowAsLoaded(((RISContext)sender).SPSID);


            // All data counts as retrieved once the dictionary holds one container per context.
            // For example, with three contexts, the retrieval that adds the third entry fires
            // OnAllDataRetrieve. A background fetch that fails adds no entry, so this condition is
            // not met.
            if (dictDataSetContainer.Count == CurrentContexts.Count)
            {
                OnAllDataRetrieve(sender, e);
            }
        }

        private void SetCurrentRowImage()
        {
            var tempTable = new WorklistFlag();
            tempTable = (WorklistFlag)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(tempTable.DataSetName);
            // The configured CurrentStudyFlagKey is inserted into a DataTable filter expression to
            // find the matching flag rows.
            var currentFlagRows = (WorklistFlag.WORKLIST_FLAGRow[])tempTable.WORKLIST_FLAG.Select($"WORKLIST_FLAG_KEY = {GUIConfiguration.getInstance().CurrentStudyFlagKey}");
            if (cafLogger.IsDebugEnabled) cafLogger.Debug($@"currentFlagRows count are {currentFlagRows.Count()}");
            // A missing row or a null image shows an error and closes the form. The return keeps
            // the image code below from running.
            if (currentFlagRows.Count() == 0 || currentFlagRows[0].IsIMAGENull())
            {
                if (cafLogger.IsErrorEnabled) cafLogger.Error("There are no worklist flags rows that match the CurrentStudyFlag configuration item.");
                MessageBoxCS.Show("There is a problem with the screen's customization. Please contact the system administrator.");
                this.Close();
                return;
            }

            // The stored image bytes are decoded through a stream. Copying them into a new Bitmap
            // lets the image outlive the stream, which Image.FromStream otherwise needs kept open.
            using (System.IO.MemoryStream mStream = new System.IO.MemoryStream(currentFlagRows[0].IMAGE))
            {
                using (Image streamImage = Image.FromStream(mStream))
                {
                    mCurrRowImage = new Bitmap(streamImage);
                }
            }
        }

        public override void getData()
        {
            int tick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info($"getData started ,{0}");
            }
            try
            {
                // A fresh dictionary and cleared flag for each load mean containers from an
                // earlier load never count toward all-retrieved.
                dictDataSetContainer = new Dictionary<decimal, DataSetContainer>();
                mbAllDSCsRetrieved = false;

                DisableControlsBeforeDSCsRetrieved();

                // Status validity is checked first. The same-patient check runs only when the
                // status check passed and more than one study is loaded.
                if (!ProtocolHelper.AreContextsOfValidStatuses(CurrentContexts))
                {
                    MessageBoxCS.Show("Some of the statuses are not allowed to be protocoled.");
                    this.AbortLoad = true;
                }
                if (!AbortLoad && CurrentContexts.Count > 1)
                {
                    if (!ProtocolHelper.AreContextsOfTheSamePatient(CurrentContexts))
                    {
                        MessageBoxCS.Show("Selected studies are not of the same patient.");
                        this.AbortLoad = true;
                    }
                }

                if (!AbortLoad)
                {
                    WebServiceMethod = GetContextWebMethod(CurrentContext);
                    ContextMember = GetContextMember(CurrentContext);
                    if (!ReadOnly)
                    {
                        // In read-only mode the hold check is skipped, and mProtHoldMboxResult
                        // keeps whatever value it already had.
                        mProtHoldMboxResult = ProtocolHelper.CheckForProtocolHold(CurrentContexts, true);
                    }
                    // The answer Yes overrides the holds on every context's site worklist key. If
                    // the override throws, the load is aborted and the form closed.
                    if (mProtHoldMboxResult == ProtocolHoldAnswer.Yes)
                    {
                        decimal[] swlKeys =
                            CurrentContexts.Select(context => context.SiteWorklistKey).ToArray();
                        try
                        {
                            RISDataStore.getInstance().OverrideProtocolHoldBySiteWorklistKeys(swlKeys);
                        }
                        catch (Exception)
                        {
                            AbortLoad = true;
                            AbortLoadData();
                            this.Close();
                        }
                    }
                    else if (mProtHoldMboxResult == ProtocolHoldAnswer.LoadOnlyProtocol)
                    {
                        // With LoadOnlyProtocol, the first context becomes the active one.
                        mContext = CurrentContexts[0];
                    }
                    // Every answer except No loads the study list, including Yes after a failed
                    // override. startGetDataAsync checks AbortLoad itself, so a failed override
                    // starts no threads.
                    if (mProtHoldMboxResult == ProtocolHoldAnswer.No)
                    {
                        AbortLoad = true;
                        AbortLoadData();
                        this.Close();
                    }
                    else
                    {
                        GetProtocolList();

                        startGetDataAsync();
                    }
                }
                // base.getData runs even after an abort. The current context's container is then
                // registered only if it exists.
                base.getData();

                if (CurrentContext.DSC != null)
                {
                    // The same lock used by the worker threads guards this Add. Worker threads
                    // skip CurrentContext, so its key is not added twice from there.
                    lock (lockObj)
                    {
                        dictDataSetContainer.Add(CurrentContext.SPSID, CurrentContext.DSC);
                    }
                    // Raising the retrieve event here counts the current study toward the
                    // all-retrieved check, just as the worker threads do for the others.
                    OnDSCRetrieve(CurrentContext, null);
                    SetRowAsLoaded(CurrentContext.SPSID);
                }
            }
            finally
            {
                int tock = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info($"getData ended ,{tock - tick}");
                }
            }
        }

        private void startGetDataAsync()
        {
            if (!AbortLoad)
            {
                // One thread is started for each context not yet in the dictionary, except the
                // current one, whose container comes through base.getData.
                foreach (var context in CurrentContexts)
                {
                    if (!dictDataSetContainer.ContainsKey(context.SPSID))
                    {
                        if (context != CurrentContext)
                        {
                            // create new thread to get the rest of the DSCs.
                            var t = new Thread(() => doThreadedGetDataAsync(context));
                            t.Priority = ThreadPriority.BelowNormal;
                            t.Start();
                        }
                    }
                }
            }
        }

        private void doThreadedGetDataAsync(RISContext context)
        {
            int tick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info($"doThreadedGetDataAsync started SPSID = {context.SPSID} ,{0}");
            }
            try
            {
                try
                {
                    System.Reflection.PropertyInfo objProperty = null;
                    // The datastore method is chosen by name through reflection:
                    // getPPSDetailsAsDSC when PPSKEY is positive, otherwise getSPSDetails. These
                    // names must exist as public methods on RISDataStore.
                    System.Reflection.MethodInfo objMethod = typeof(RISDataStore).GetMethod(this.GetContextWebMethod(context));
                    if (GetContextMember(context) != "")
                    {
                        objProperty = typeof(RISContext).GetProperty(this.GetContextMember(context));
                    }
                    // GetContextMember returns only PPSKEY or SPSID, so objProperty is always
                    // assigned. Its value is read, turned into text and parsed back as the decimal
                    // argument.
                    decimal propertyValue = decimal.Parse(objProperty.GetValue(context, null).ToString());
                    DataSetContainer dsc = InvokeWSMethod(objMethod, propertyValue);
                    lock (lockObj)
                    {
                        // Several worker threads and getData add to this dictionary, hence the
                        // lock. Add throws on a duplicate SPSID, and the catch below logs that.
                        dictDataSetContainer.Add(context.SPSID, dsc);
                    }
                    // The container is also attached to its context and marked read-only when the
                    // form enforces that.
                    context.DSC = dsc;

                    if (ShouldEnforceReadOnlyDSC())
                    {
                        dsc.ReadOnly = true;
                    }

                    // The event is raised last, after the dictionary holds this container, so the
                    // handler's count check includes it.
                    OnDSCRetrieve(context, null);
                }
                catch (Exception ex)
                {
                    if (cafLogger.IsErrorEnabled) cafLogger.Error(@"Exception on doThreadedGetDataAsync for context with SPS_ID:" + context.SPSID, ex);
                    // The exception is logged and not rethrown, because nothing on this
                    // background thread would catch it.
                }
            }
            finally
            {
                int tock = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info($"doThreadedGetDataAsync ended SPSID = {context.SPSID},{tock - tick}");
                }
            }
        }

        /// <summary>
        /// runs RIS.webservice.GetProtocolList()
        /// </summary>
        private void GetProtocolList()
        {
            int tick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info($"GetProtocolList started ,{0}");
            }
            try
            {

            // Every study's SPSID is sent in one request for the list.
            var spsids = new List<decimal>();
            foreach (var context in this.CurrentContexts)
            {
                spsids.Add(context.SPSID);
            }
            var protocols = RISDataStore.getInstance().getProtocolList(spsids.ToArray());
            // The grid is bound only when validation passes. Otherwise ValidateProtocolList has
            // already closed the form, and the grid stays unbound.
            if (ValidateProtocolList(protocols))
            {
                ugProtocolList.DataSource = protocols;
            }
            }
            finally
            {
                int tock = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info($"GetProtocolList ended ,{tock - tick}");
                }
            }
        }

        private bool ValidateProtocolList(DataTable dt)
        {
            string missingFields = string.Empty;
            // Each mandatory column missing from the table is added on a new line. For example,
            // two missing columns yield the heading followed by two lines.
            foreach (string field in this.mMandatoryColumnsProtocolList)
            {
                if (!dt.Columns.Contains(field))
                {
                    missingFields = missingFields + Environment.NewLine + field;
                }
            }
            if (missingFields != string.Empty)
            {
                MessageBoxCS.Show(
                    GUIIntercept.ApplyTranslation("The view SITE_VW_PROTOCOL_LIST is missing the following mandatory columns:") + missingFields, false);
                // Loading is aborted and the form closed before false is returned to the caller.
                AbortLoadData();
                this.Close();
                return false;

            }
            else
                return true;
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// retrieves the list of Flags the system keeps in DB at start up.
        /// </summary>
        /// <returns></returns>
        public static new List<string> GetListOfFlags()
        {
            // This hides the base static method with new and appends "MultiContexts" to the list
            // the base returns.
            var tLstFlags = ContextAwareForm.GetListOfFlags();
            tLstFlags.Add("MultiContexts");
            return tLstFlags;
        }
        #endregion

        /// <summary>
        /// Paired with GetContextMember: the method name and property name chosen here are resolved
        /// by reflection in doThreadedGetDataAsync.
        /// </summary>
        private string GetContextWebMethod(RISContext context)
        {
            if (context.PPSKEY > 0)
            {
                return "getPPSDetailsAsDSC";
            }
            return "getSPSDetails";
        }

        private string GetContextMember(RISContext context)
        {
            if (context.PPSKEY > 0)
            {
                return "PPSKEY";
            }
            return "SPSID";
        }

        private void ugProtocolList_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("ugProtocolList_DoubleClickRow while mbAllDSCsRetrieved = {0}", this.mbAllDSCsRetrieved));
            // Double-clicks are ignored until mbAllDSCsRetrieved is true, because the selected
            // context's container is read below.
            if (mbAllDSCsRetrieved)
            {
                #region combine changes
                //make sure we transfer changes in the patient demographics or new patient record across various spsids.
                decimal dSpsId = decimal.Parse((e.Row.Cells["SPS_ID"].Value).ToString());
                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("Selected study SPSID = {0}", dSpsId));
                RISContext selectedContext = CurrentContexts.Find(x => x.SPSID == dSpsId);
                //if the current context has changes, those changes go to the selected context.
                if (mContext.DSC.patientDetail.HasChanges() && mContext.DSC.patientDetail.PERSON[0].PERSON_KEY == selectedContext.DSC.patientDetail.PERSON[0].PERSON_KEY)
                {
                    selectedContext.DSC.patientDetail = mContext.DSC.patientDetail;
                }
                if (mContext.DSC.visitDetail.HasChanges() && mContext.DSC.visitDetail.VISIT[0].VISIT_KEY == selectedContext.DSC.visitDetail.VISIT[0].VISIT_KEY)
                {
                    selectedContext.DSC.visitDetail = mContext.DSC.visitDetail;
                }
                if (mContext.DSC.orderDetail.HasChanges() && mContext.DSC.orderDetail.ORDERS[0].ORDER_KEY == selectedContext.DSC.orderDetail.ORDERS[0].ORDER_KEY)
                {
                    selectedContext.DSC.orderDetail = mContext.DSC.orderDetail;
                }
                #endregion

                // mContext is switched before the event is raised, so the context-changed handler
                // loads the selected study.
                mContext = selectedContext;
                // only one manual select at a time is allowed.
                if (!(bool)e.Row.Cells[CheckedColumn].Value)
                {
                    foreach (var row in ugProtocolList.Rows)
                    {
                        row.Cells[CheckedColumn].Value = false;
                    }
                }
                RaiseOnContextChanged(selectedContext);
            }
            if (cafLogger.IsDebugEnabled) cafLogger.Debug($@"ugProtocolList_DoubleClickRow ended.");
        }

        private void ugProtocolList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyData must equal exactly Control+A, so Ctrl+Shift+A does not match. Marking the
            // event handled stops the grid's own handling.
            if (e.KeyData == (System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control))
            {
                ugProtocolList.Selected.Rows.AddRange(ugProtocolList.Rows.GetAllNonGroupByRows());
                e.Handled = true;
            }
        }

        private void protocolingOrgStructurePickerButton1_OnOrgStructureSelected(object sender, ProtocolingOrgStructurePicker.OrgStructureSelectedEventArgs e)
        {
            int tick = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info($"protocolingOrgStructurePickerButton1_OnOrgStructureSelected started ,{0}");
            }
            try
            {
                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format(@"protocolingOrgStructurePickerButton1_OnOrgStructureSelected started 
                                                    mSelectedProtocolingOrgStructure = {0}", e.SelectedOrgStructureKey));
                // The key is stored before the refresh, so UpdateProtocolsByStructure can read the
                // new structure from mSelectedProtocolingOrgStructure.
                mSelectedProtocolingOrgStructure = e.SelectedOrgStructureKey;
                UpdateProtocolsByStructure();
                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format(@"protocolingOrgStructurePickerButton1_OnOrgStructureSelected ended"));
            }
            finally
            {
                int tock = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info($"protocolingOrgStructurePickerButton1_OnOrgStructureSelected ended ,{tock - tick}");
                }
            }
        }

        private void ugProtocolList_CellChange(object sender, CellEventArgs e)
        {
            // Leaving edit mode right after a checkbox change commits the new value to the cell
            // without waiting for focus to leave it.
            if (e.Cell.Column.Key.Equals(ProtocolHoldColumn) || e.Cell.Column.Key.Equals(CheckedColumn))
            {
                ugProtocolList.PerformAction(UltraGridAction.ExitEditMode);
            }
        }

    }
}
