using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.PatientIdentificationNS;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.ValidationRulesHandle;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// The saving piece of the context aware form: the save through a RISDataStore web method and
    /// its events, change tracking and validation over the saveables, the locks of the child
    /// controls, the patient identification pane, and the performed procedure steps that a first
    /// documentation needs.
    /// </summary>
    public partial class ContextAwareForm
    {
        #region Save events
        /// <summary>
        /// Raised with this form as sender when any saveable reports a change.
        /// </summary>
        public event EventHandler DataChanged;
        /// <summary>
        /// Raised once the data is valid, before the saveables write into the container.
        /// </summary>
        public event EventHandler BeforeDataSaved;
        /// <summary>
        /// Raised before the web method is called; a handler may replace CurrentContext.DSC, or
        /// throw to stop the save.
        /// </summary>
        public event EventHandler BeforeDataCommitted;
        /// <summary>
        /// Raised with <see cref="ContextAwareFormSavedEventArgs"/> after the web method saved.
        /// </summary>
        public event EventHandler DataCommitted;
        /// <summary>
        /// Raised with <see cref="ContextAwareFormSavedEventArgs"/> when the save failed.
        /// </summary>
        public event EventHandler DataCommitFailed;
        /// <summary>
        /// Raised when the validation before a save refused the data.
        /// </summary>
        public event EventHandler DataValidationFailed;
        #endregion

        #region ISaveable Members
        /// <summary>
        /// True when a change was reported, or when a saveable holds changes that it did not
        /// report (a flag set from code, a Word document or a recording).
        /// </summary>
        public virtual bool HasChanges
        {
            get
            {
                if (mHasChanges)
                {
                    return true;
                }
                if (mSaveables != null)
                {
                    foreach (ISaveable saveable in mSaveables)
                    {
                        if (saveable.HasChanges)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            set
            {
                mHasChanges = value;
            }
        }

        /// <summary>
        /// The messages of every saveable that refuses its data; empty when all are valid.
        /// </summary>
        public virtual List<string> ValidateData()
        {
            if (mSaveables == null)
            {
                return new List<string>();
            }
            return mSaveables.ValidateData();
        }
        #endregion

        #region Save through a web method
        /// <summary>
        /// Validates the form, lets the saveables write into aDSC and calls the RISDataStore method
        /// aMethodInfo with aDSC followed by aAdditionalArgs. Without blnForceSave and without any
        /// change nothing is sent. With blnAyncSave (and async saves allowed) the call runs on
        /// <see cref="AsyncThread"/> and its outcome is left to the caller. A refused or failed
        /// save is shown, raises DataCommitFailed and returns false.
        /// </summary>
        public virtual bool Save(DataSetContainer aDSC, MethodInfo aMethodInfo, bool blnForceSave, bool blnAyncSave, params object[] aAdditionalArgs)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm Save started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            int start = Environment.TickCount;
            string methodName = aMethodInfo != null ? aMethodInfo.Name : string.Empty;
            try
            {
                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info(string.Format("ContextAwareForm save started for {0},0, ContextAwareForm save started for {1} with {2}", RISName, RISName, methodName));

                Logger.Log(101324m);
                if (!FormCanValidate())
                {
                    mIsValid = false;
                    return false;
                }
                mIsValid = true;

                bool savingCurrentContext = mContext != null && aDSC == mContext.DSC;
                if (aDSC == null)
                {
                    aDSC = new DataSetContainer();
                }

                if (aMethodInfo == null)
                {
                    // Nothing to call: the saveables only gather their data into the container.
                    if (mSaveables != null)
                    {
                        mSaveables.Save(aDSC);
                    }
                    mHasChanges = false;
                    return true;
                }

                try
                {
                    // Rule sets configured for the web method's trigger may stop the save.
                    if (SupportWFRulesOnStudySave && ContextAwareExecuteRuleSets(RuleSetConfiguration.MapWebMethodToTriggerName(methodName)))
                    {
                        return false;
                    }

                    // The saveables gather their data first, so the handlers (a report's
                    // finalization, a critical result's distribution) work on what is sent.
                    bool changed = HasChanges;
                    if (mSaveables != null)
                    {
                        changed |= mSaveables.Save(aDSC);
                    }

                    if (BeforeDataSaved != null)
                    {
                        BeforeDataSaved(this, EventArgs.Empty);
                    }
                    changed |= aDSC.toDataSetArrayList().Cast<DataSet>().Any(ds => ds.HasChanges());

                    if (!changed && !blnForceSave)
                    {
                        // Nothing was changed, so there is nothing to send.
                        mHasChanges = false;
                        return true;
                    }

                    if (BeforeDataCommitted != null)
                    {
                        BeforeDataCommitted(this, EventArgs.Empty);
                    }
                    // A handler may have put a new container on the context.
                    if (savingCurrentContext && CurrentContext.DSC != null)
                    {
                        aDSC = CurrentContext.DSC;
                    }

                    object[] args = WebMethodArguments(aMethodInfo, aDSC, aAdditionalArgs);

                    if (blnAyncSave && AllowAsyncSave)
                    {
                        SaveAsync(aMethodInfo, args);
                        return true;
                    }

                    Logger.Log(100043, this.Name + ", " + methodName);
                    mWebServiceSaveRetVal = aMethodInfo.Invoke(RISDataStore.getInstance(), args);
                    patchOrderID(methodName, mWebServiceSaveRetVal);

                    mHasChanges = false;
                    if (mSaveables != null)
                    {
                        mSaveables.MarkClean();
                    }
                    FireDataCommited(methodName, CurrentContext);
                    return true;
                }
                catch (Exception ex)
                {
                    return SaveFailed(ex, aDSC, aMethodInfo, blnForceSave, blnAyncSave, aAdditionalArgs);
                }
            }
            finally
            {
                int end = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info(string.Format("ContextAwareForm Save ended for {0}, {1}, ContextAwareForm Save ended for {2} with {3}; Total elapsed time (ms) = {4} ", RISName, end - start, RISName, methodName, end - start));
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm Save finished and took: " + stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// The container goes first when the method takes one, then the additional arguments; an
        /// optional parameter left out takes its default.
        /// </summary>
        private static object[] WebMethodArguments(MethodInfo aMethodInfo, DataSetContainer aDSC, object[] aAdditionalArgs)
        {
            ParameterInfo[] parameters = aMethodInfo.GetParameters();
            List<object> args = new List<object>();
            if (parameters.Length > 0 && parameters[0].ParameterType.IsAssignableFrom(typeof(DataSetContainer)))
            {
                args.Add(aDSC);
            }
            if (aAdditionalArgs != null)
            {
                args.AddRange(aAdditionalArgs);
            }
            for (int i = args.Count; i < parameters.Length && parameters[i].IsOptional; i++)
            {
                args.Add(parameters[i].DefaultValue);
            }
            return args.ToArray();
        }

        /// <summary>
        /// Runs the web method on <see cref="AsyncThread"/> for the current context. Its exception,
        /// if any, is left in <see cref="AsyncThreadResult"/>; the helper that started the save
        /// joins the thread and raises DataCommitted or DataCommitFailed ("Async").
        /// </summary>
        private void SaveAsync(MethodInfo aMethodInfo, object[] aArgs)
        {
            AsyncThreadResult = null;
            AsyncThreadContext = CurrentContext;
            AsyncThread = new Thread(() =>
            {
                try
                {
                    mWebServiceSaveRetVal = aMethodInfo.Invoke(RISDataStore.getInstance(), aArgs);
                }
                catch (TargetInvocationException tie)
                {
                    AsyncThreadResult = tie.InnerException ?? tie;
                }
                catch (Exception ex)
                {
                    AsyncThreadResult = ex;
                }
            });
            AsyncThread.Name = "AsyncSave " + aMethodInfo.Name;
            AsyncThread.IsBackground = true;
            AsyncThread.Start();

            mHasChanges = false;
            if (mSaveables != null)
            {
                mSaveables.MarkClean();
            }
        }

        /// <summary>
        /// A refusal by the server's validation rules is shown and, when the user accepts it, the
        /// save is sent again with the rules overridden. A time-threshold warning may be overridden
        /// by an authorised user through the "…Resubmit" web method. Anything else is shown (in the
        /// child form's words where it has them) and the save fails.
        /// </summary>
        private bool SaveFailed(Exception ex, DataSetContainer aDSC, MethodInfo aMethodInfo, bool blnForceSave, bool blnAyncSave, object[] aAdditionalArgs)
        {
            Exception cause = ex;
            while (cause is TargetInvocationException && cause.InnerException != null)
            {
                cause = cause.InnerException;
            }
            Logger.Log(100528, "R2UI - ContextAwareForm: Save - Message:" + cause.Message);
            Logger.Log(101566, "R2UI - ContextAwareForm: Save - Stack Trace:" + cause.StackTrace);

            ValidationRulesHandler rulesHandler = new ValidationRulesHandler();
            ValidationRuleHandlerResponse response = rulesHandler.HandleValidationRulesException(ex, true);
            if (response.HadValidationRule)
            {
                if (rulesHandler.ShowValidationRulesMessage(response.MesasageBoxRepose))
                {
                    aDSC.ValidationRulesOverrideType = RulesValidationOverride.RulesOverride;
                    return Save(aDSC, aMethodInfo, true, blnAyncSave, aAdditionalArgs);
                }
                EnableSaveButtons(true);
                FireDataCommitFailed(aMethodInfo.Name, CurrentContext);
                return false;
            }

            ExceptionWarning warning = new ExceptionWarning(cause);
            if (warning.HasWarningPayload)
            {
                bool mayResubmit = AuthorizationManager.GetAuthLevelCurrentUser("UI.Scheduling.AllowTimeThresholdOverride") == AuthLevelEnum.AuthLevel0;
                if (mayResubmit)
                {
                    if (MessageBoxCS.Show(warning.StatusChangeWarningPrompt(true), "Vue RIS", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, false) == DialogResult.OK
                        && Resubmit(aDSC, aMethodInfo, true, blnAyncSave, aAdditionalArgs, null))
                    {
                        return true;
                    }
                }
                else
                {
                    MessageBoxCS.Show(warning.StatusChangeWarningPrompt(false), "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                }
                EnableSaveButtons(true);
                FireDataCommitFailed(aMethodInfo.Name, CurrentContext);
                return false;
            }

            if (cause is DBConcurrencyException)
            {
                mSaveIsImpossible = true;
            }

            string nicerMessage;
            if (SaveExceptionByChildForm(cause.Message, out nicerMessage))
            {
                MessageBoxCS.Show(nicerMessage, GUIIntercept.ApplyTranslation("Error saving"), MessageBoxButtons.OK, MessageBoxIcon.Hand, true);
            }
            else
            {
                MessageBoxCS.ShowException(this, cause, "Vue RIS", GUIIntercept.ApplyTranslation("The data could not be saved."));
            }
            EnableSaveButtons(true);
            FireDataCommitFailed(aMethodInfo.Name, CurrentContext);
            return false;
        }

        /// <summary>
        /// Lets a child form put a server refusal in its own words: true when sExceptionMsg is
        /// known and sNicerMessage holds the text to show. The base knows none.
        /// </summary>
        protected virtual bool SaveExceptionByChildForm(string sExceptionMsg, out string sNicerMessage)
        {
            sNicerMessage = sExceptionMsg;
            return false;
        }
        #endregion

        #region Closing
        private bool mFormClosedRaisedOnClosed;

        /// <summary>
        /// Mono disposes an MDI child while it raises Closed, before FormClosed: FormClosed is
        /// raised here, ahead of that, so that every subscriber (the form's close-out, which
        /// releases the study lock, the shell, the PACS link ...) still finds the form whole, as on
        /// .NET. Mono's own FormClosed that follows is then not raised a second time.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (!DesignTime.Check && IsMdiChild)
            {
                OnFormClosed(new FormClosedEventArgs(CloseReason.UserClosing));
                mFormClosedRaisedOnClosed = true;
            }
            base.OnClosed(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (mFormClosedRaisedOnClosed)
            {
                mFormClosedRaisedOnClosed = false;
                return;
            }
            base.OnFormClosed(e);
        }
        #endregion

        #region Child controls
        /// <summary>
        /// Moves the form's own buttons into the bottom button pane beside patient history; forms
        /// with buttons override it.
        /// </summary>
        public virtual void AdjustButtonsLocationForPH()
        {
        }

        /// <summary>
        /// The patient history pane and the bottom button pane open no lower than their minimum
        /// heights (the history pane also as high as the history control needs).
        /// </summary>
        protected void InitializePHControlsHeight()
        {
            foreach (Control panel in new Control[] { pnlForPatientHistory, pnlBottomButtons })
            {
                DockableControlPane pane = ultraDockManager1.PaneFromControl(panel);
                if (pane == null || pane.DockAreaPane == null)
                {
                    continue;
                }
                int minimum = pane.MinimumSize.Height;
                if (panel == pnlForPatientHistory && mPatientHistoryControl != null)
                {
                    minimum = Math.Max(minimum, mPatientHistoryControl.MinimumSize.Height);
                }
                if (pane.DockAreaPane.Size.Height < minimum)
                {
                    pane.DockAreaPane.Size = new Size(pane.DockAreaPane.Size.Width, minimum);
                }
            }
        }

        /// <summary>
        /// Locks (or unlocks) every context aware control below aParent, so that the data of a
        /// read-only study cannot be edited.
        /// </summary>
        protected void SetChildControlLocks(Control aParent, bool aLocked)
        {
            foreach (Control child in aParent.Controls)
            {
                ContextAwareUserControl contextAwareControl = child as ContextAwareUserControl;
                if (contextAwareControl != null)
                {
                    contextAwareControl.SetLock(aLocked);
                }
                if (child.HasChildren)
                {
                    SetChildControlLocks(child, aLocked);
                }
            }
        }

        /// <summary>
        /// Lets go of the controls before a close that saves nothing: the form and its saveables
        /// are marked clean, so closing asks no questions, and the loading screen is removed.
        /// </summary>
        public void ReleaseControls()
        {
            mHasChanges = false;
            if (mSaveables != null)
            {
                mSaveables.MarkClean();
            }
            GuiHelper.RemoveLoadingScreen(this);
        }
        #endregion

        #region Patient identification
        /// <summary>
        /// Shows the loaded patient in the patient identification pane (when the configuration
        /// uses it and the form allows it) and keeps it up to date with the data window changes.
        /// This should be called after the loadables are loaded.
        /// </summary>
        protected void LoadAndRegisterPatientIdentificationToChanges()
        {
            if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("LoadAndRegisterPatientIdentificationToChanges() - Started for {0}", Name));
            DockableControlPane identificationPane = ultraDockManager1.PaneFromControl(pnlPatientIdentification);
            if (!GUIConfiguration.getInstance().UsePatientIdentificationDataWindow || !allowPatientIdentification || CurrentContext.DSC == null)
            {
                if (identificationPane != null)
                {
                    identificationPane.Closed = true;
                }
                return;
            }

            ArrayList arrData = CurrentContext.DSC.toDataSetArrayList();
            try
            {
                if (patientIdentification == null)
                {
                    patientIdentification = new PatientIdentification(arrData);
                }
                else
                {
                    patientIdentification.RefreshPatientIdentificationData(arrData);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(125468, ex.ToString());
                if (identificationPane != null)
                {
                    identificationPane.Closed = true;
                }
                return;
            }

            bool dockable = GUIConfiguration.getInstance().EnablePatientIdentificationDockablePane;
            if (identificationPane != null)
            {
                if (!dockable)
                {
                    identificationPane.Settings.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
                    identificationPane.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
                    identificationPane.Settings.ShowCaption = Infragistics.Win.DefaultableBoolean.False;
                }
                // The caption, shown only on a dockable pane, takes 20 more.
                int height = dockable ? patientIdentification.Height + 20 : patientIdentification.Height;
                windowDockingArea1.Height = height;
                dockableWindow1.Height = height;
                identificationPane.FlyoutSize = new Size(identificationPane.FlyoutSize.Width, height);
                identificationPane.DockAreaPane.Size = new Size(identificationPane.DockAreaPane.Size.Width, height);
                pnlPatientIdentification.Height = height;
                identificationPane.DockAreaPane.Closed = false;
                identificationPane.Closed = false;
            }
            if (!pnlPatientIdentification.Controls.Contains(patientIdentification))
            {
                pnlPatientIdentification.Controls.Add(patientIdentification);
            }

            if (mLoadables != null)
            {
                foreach (ILoadable loadable in mLoadables)
                {
                    ContextAwareDWContainer dwc = loadable as ContextAwareDWContainer;
                    if (dwc != null)
                    {
                        // Removed first so that each load leaves one subscription.
                        dwc.DataChanged -= new EventHandler(DWC_DataChanged);
                        dwc.DataChanged += new EventHandler(DWC_DataChanged);
                    }
                }
            }
            if (cafLogger.IsDebugEnabled) cafLogger.Debug("LoadAndRegisterPatientIdentificationToChanges() - Ended");
        }

        /// <summary>
        /// A data window change to the patient's details is shown in the identification pane.
        /// </summary>
        private void DWC_DataChanged(object sender, EventArgs e)
        {
            ChangesMadeEventArgs changesMadeEventArgs = e as ChangesMadeEventArgs;
            if (patientIdentification != null && changesMadeEventArgs != null
                && PatientIdentification.HasPatientDetailDataChanged(changesMadeEventArgs.Sender, changesMadeEventArgs.ControlMapping))
            {
                patientIdentification.RefreshPatientIdentificationData();
            }
        }
        #endregion

        #region Performed procedure steps
        /// <summary>
        /// A study documented for the first time has no performed procedure step yet: one is added
        /// for the context's scheduled step (or the first one) with a new negative key, made from
        /// the scheduled step with its items and the SPS_X_PPS link, for the save to store; the
        /// context's PPS key names it. A study that has its PPS already is left as it is.
        /// </summary>
        protected void populatePPS(DataSetContainer aDSC)
        {
            if (aDSC == null || aDSC.spsDetail == null)
            {
                return;
            }
            if (aDSC.ppsDetail == null)
            {
                aDSC.ppsDetail = new PPSDetail();
            }
            if (LiveRows(aDSC.ppsDetail.PPS).Any())
            {
                return;
            }
            List<DataRow> spsRows = LiveRows(aDSC.spsDetail.SPS).ToList();
            DataRow spsRow = spsRows.FirstOrDefault(r => SameKey(r["SPS_ID"], CurrentContext.SPSID)) ?? spsRows.FirstOrDefault();
            if (spsRow != null)
            {
                CurrentContext.PPSKEY = NewKey(aDSC.ppsDetail.PPS, "PPS_KEY");
                AddPPSForSPS(aDSC, spsRow, CurrentContext.PPSKEY);
            }
        }

        /// <summary>
        /// Documenting studies together gives each study its own performed procedure step, paired
        /// in ppsDetail.Multi_SPS_PPS. With aUseGivenKeys the caller has laid the pairs out in
        /// spsDetail.Multi_SPS_PPS; otherwise each scheduled step is paired with the PPS it is
        /// linked to, or a new negative key, and spsDetail.Multi_SPS_PPS is filled so. A pair
        /// whose PPS is missing gets one made from its scheduled step.
        /// </summary>
        protected void populatePPSMultiContext(DataSetContainer aDSC, bool aUseGivenKeys)
        {
            if (aDSC == null || aDSC.spsDetail == null)
            {
                return;
            }
            if (aDSC.ppsDetail == null)
            {
                aDSC.ppsDetail = new PPSDetail();
            }
            DataTable spsPairs = aDSC.spsDetail.Multi_SPS_PPS;
            if (!aUseGivenKeys)
            {
                spsPairs.Clear();
                decimal newKey = NewKey(aDSC.ppsDetail.PPS, "PPS_KEY");
                foreach (DataRow spsRow in LiveRows(aDSC.spsDetail.SPS))
                {
                    object linked = LinkedPPSKey(aDSC, spsRow["SPS_ID"]);
                    DataRow pair = spsPairs.NewRow();
                    pair["SPS_ID"] = spsRow["SPS_ID"];
                    pair["REQUESTED_PROCEDURE_ID"] = spsRow["REQUESTED_PROCEDURE_ID"];
                    pair["PPS_KEY"] = linked ?? newKey--;
                    spsPairs.Rows.Add(pair);
                }
                spsPairs.AcceptChanges();
            }

            DataTable ppsPairs = aDSC.ppsDetail.Multi_SPS_PPS;
            foreach (DataRow pair in LiveRows(spsPairs).ToList())
            {
                decimal ppsKey = Convert.ToDecimal(pair["PPS_KEY"]);
                if (!LiveRows(aDSC.ppsDetail.PPS).Any(r => SameKey(r["PPS_KEY"], ppsKey)))
                {
                    DataRow spsRow = LiveRows(aDSC.spsDetail.SPS).FirstOrDefault(r => SameKey(r["SPS_ID"], pair["SPS_ID"]));
                    if (spsRow != null)
                    {
                        AddPPSForSPS(aDSC, spsRow, ppsKey);
                    }
                }
                if (!LiveRows(ppsPairs).Any(r => SameKey(r["PPS_KEY"], ppsKey) && SameKey(r["SPS_ID"], pair["SPS_ID"])))
                {
                    DataRow ppsPair = ppsPairs.NewRow();
                    ppsPair["PPS_KEY"] = ppsKey;
                    ppsPair["SPS_ID"] = pair["SPS_ID"];
                    ppsPairs.Rows.Add(ppsPair);
                }
            }
            // The pairs only describe the form's studies; they are not data to save.
            ppsPairs.AcceptChanges();
        }

        /// <summary>
        /// Adds the PPS row made from a scheduled step (same-named columns, the SPS code as PPS
        /// code, started now by the user), a PPS item per SPS item and the SPS_X_PPS link.
        /// </summary>
        private void AddPPSForSPS(DataSetContainer aDSC, DataRow aSPSRow, decimal aPPSKey)
        {
            PPSDetail ppsDetail = aDSC.ppsDetail;
            DataRow ppsRow = ppsDetail.PPS.NewRow();
            CopySameNamedColumns(aSPSRow, ppsRow);
            ppsRow["PPS_KEY"] = aPPSKey;
            if (aSPSRow.Table.Columns.Contains("SPS_CODE_KEY"))
            {
                ppsRow["PPS_CODE_KEY"] = aSPSRow["SPS_CODE_KEY"];
            }
            ppsRow["START_DATETIME"] = DateTime.Now;
            ppsRow["PRIMARY_TECH_PERSON_KEY"] = UserContext.getInstance().userPersonKey;
            DataRow requestedProcedure = LiveRows(aDSC.spsDetail.REQUESTED_PROCEDURE)
                .FirstOrDefault(r => SameKey(r["REQUESTED_PROCEDURE_ID"], aSPSRow["REQUESTED_PROCEDURE_ID"]));
            if (requestedProcedure != null)
            {
                ppsRow["PATIENT_PERSON_KEY"] = requestedProcedure["PATIENT_PERSON_KEY"];
            }
            ppsDetail.PPS.Rows.Add(ppsRow);

            decimal itemKey = NewKey(ppsDetail.PPS_ITEM, "PPS_ITEM_KEY");
            foreach (DataRow spsItem in LiveRows(aDSC.spsDetail.SPS_ITEM).Where(r => SameKey(r["SPS_ID"], aSPSRow["SPS_ID"])).ToList())
            {
                DataRow ppsItem = ppsDetail.PPS_ITEM.NewRow();
                CopySameNamedColumns(spsItem, ppsItem);
                ppsItem["PPS_ITEM_KEY"] = itemKey--;
                ppsItem["PPS_KEY"] = aPPSKey;
                ppsDetail.PPS_ITEM.Rows.Add(ppsItem);
            }

            DataRow link = ppsDetail.SPS_X_PPS.NewRow();
            link["SPS_ID"] = aSPSRow["SPS_ID"];
            link["PPS_KEY"] = aPPSKey;
            ppsDetail.SPS_X_PPS.Rows.Add(link);
        }

        /// <summary>
        /// The key of the loaded PPS that the scheduled step is linked to, or null.
        /// </summary>
        private static object LinkedPPSKey(DataSetContainer aDSC, object aSPSID)
        {
            IEnumerable<DataRow> links = LiveRows(aDSC.spsDetail.SPS_X_PPS).Concat(LiveRows(aDSC.ppsDetail.SPS_X_PPS));
            foreach (DataRow link in links)
            {
                if (SameKey(link["SPS_ID"], aSPSID) && LiveRows(aDSC.ppsDetail.PPS).Any(r => SameKey(r["PPS_KEY"], link["PPS_KEY"])))
                {
                    return link["PPS_KEY"];
                }
            }
            return null;
        }

        private static IEnumerable<DataRow> LiveRows(DataTable aTable)
        {
            return aTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
        }

        private static bool SameKey(object aValue, object aKey)
        {
            return aValue != null && aValue != DBNull.Value && aKey != null && aKey != DBNull.Value
                && Convert.ToDecimal(aValue) == Convert.ToDecimal(aKey);
        }

        /// <summary>
        /// New rows take negative keys below every key of the table: -1, -2 ...
        /// </summary>
        private static decimal NewKey(DataTable aTable, string aKeyColumn)
        {
            decimal lowest = 0;
            foreach (DataRow row in LiveRows(aTable))
            {
                if (row[aKeyColumn] != DBNull.Value)
                {
                    lowest = Math.Min(lowest, Convert.ToDecimal(row[aKeyColumn]));
                }
            }
            return lowest - 1;
        }

        private static void CopySameNamedColumns(DataRow aSource, DataRow aTarget)
        {
            foreach (DataColumn column in aTarget.Table.Columns)
            {
                if (column.ReadOnly || !string.IsNullOrEmpty(column.Expression) || !aSource.Table.Columns.Contains(column.ColumnName))
                {
                    continue;
                }
                DataColumn sourceColumn = aSource.Table.Columns[column.ColumnName];
                if (sourceColumn.DataType == column.DataType)
                {
                    aTarget[column] = aSource[sourceColumn];
                }
            }
        }
        #endregion
    }
}
