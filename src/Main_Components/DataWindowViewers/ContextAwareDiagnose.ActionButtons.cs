/*
 * Implements the pre-action handlers for the diagnose form's Dictate, OK, Sign and Sign2 buttons,
 * plus the cancel handler for the next-item helper. Each handler runs before its button's web
 * service action. It can abort that action through the sending WebServiceActionButton, or it
 * prepares the data set in CurrentContext.DSC for saving. The dictate and sign handlers follow the
 * same order: check whether the action is allowed, confirm linked studies, write the new status
 * into the PPS rows, and write the matching DICTATION or REPORT fields. They then push those
 * fields into the data window container with LoadControls and refresh the reporting system's view.
 * The handlers also set the form-level flags mRegisterForAdaptation and
 * mFinalizeReportBeforeDataSaved, which are read elsewhere.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Microsoft.Practices.CompositeUI;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.DocumentDistribution;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
    {
        /// <summary>
        /// Dictation item is different in that we have to get the vc system to create a record
        ///  for us to attach the habits to
        /// </summary>
        private void btnDictate_PreAction(object sender, EventArgs e)
        {
            // Two timers run side by side: the TickCount difference feeds the debug logger and the
            // Stopwatch feeds Lib.PerformanceLogger. An int subtraction of TickCount values still
            // gives the right elapsed time across the counter's wrap, as long as the interval is
            // shorter than about 24.9 days.
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.btnDictate_PreAction started");
            Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnDictate_PreAction started");
            // The Stopwatch is read in the finally block, so the elapsed time is logged even when
            // the handler returns early or throws.
            System.Diagnostics.Stopwatch clk = new System.Diagnostics.Stopwatch(); clk.Start();

            try
            {
                #region A hack
                // start, A hack to address the cs00107389: if there are no voice records,
                // and no standard answer is used, then the application shouldn't allow
                // to mark the current report as dictated.
                if (this.contextAwareSoundPlayer1.DictationControl.SoundRecorder.streamLength <= 0 && this.contextAwareReportViewer1.IsUsingBlankStandardAnswer)
                {
                    // The guard applies only when both things are true: the recorder's stream has
                    // no audio, and the report viewer is showing the blank standard answer.
                    // Recorded audio alone, or edited report text alone, lets dictation proceed.
                    Logger.Log(new decimal(100542), "preventFromSigningIfThereIsNoChanges- not dictation has been record for the new report. Aborting action.");
                    MessageBoxCS.Show("No dictation has been recorded. \n You cannot mark the report as dictated!",
                    "Dictation record has not been changed",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    // Aborting goes through the sender, so the button's web service call is
                    // cancelled rather than just skipped by this handler.
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        return;
                    }
                }

                #endregion
                // The target status passed here is the configured Dictated status key, so the
                // linked-studies check judges the move to that specific status.
                if (!StatusHelper.LinkedStudiesOkToProceed(CurrentContext.PPSKEY, CurrentContext.SPSID, (decimal)GUIConfiguration.getInstance().DictatedStatusKey, CurrentContext.LinkedID))
                {
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        return;
                    }
                }

                // The status is written before any DICTATION changes. setPPStatus leaves the rows
                // untouched when m_bReportStatusFieldExists is false.
                this.setPPStatus(CurrentContext.DSC.ppsDetail, (decimal)GUIConfiguration.getInstance().DictatedStatusKey);
                
                // This stays null when the sound player has no changes. In that case the DICTATION
                // table is not touched, and IsDictationRowAdded below is false.
                DictationDetail.DICTATIONRow dictationRow = null;

                // The data set may arrive without a dictation table, so one is created on demand
                // before a row is looked up.
                if (contextAwareSoundPlayer1.HasChanges)
                {
                    if (CurrentContext.DSC.dictationDetail == null)
                        CurrentContext.DSC.dictationDetail = new DictationDetail();

                    // A new row is needed when the table is empty or when every existing row is
                    // marked deleted. Deleted rows cannot be edited, so they are never reused.
                    if (CurrentContext.DSC.dictationDetail.DICTATION.Count == 0
                        || CurrentContext.DSC.dictationDetail.DICTATION.Count > 0 && ReportHelper.IsAllRowsDeleted(CurrentContext.DSC.dictationDetail.DICTATION))
                    {
                        // A fresh row gets an empty AUDIO array rather than null. The row stays
                        // detached until it is added further down.
                        dictationRow = CurrentContext.DSC.dictationDetail.DICTATION.NewDICTATIONRow();
                        dictationRow.AUDIO = new byte[0];
                        dictationRow.LAST_MODIFIED_DATE = DateTime.Now;
                    }
                    else
                    {
                        // Reuses the first row that is not deleted. For example, with rows
                        // [Deleted, Unchanged], index 1 is chosen.
                        int i = ReportHelper.GetNotDeletedRowIndex(CurrentContext.DSC.dictationDetail.DICTATION);
                        dictationRow = CurrentContext.DSC.dictationDetail.DICTATION[i];
                        // LAST_MODIFIED_DATE is a read-only column on existing rows. It is
                        // unlocked just for this write and then locked again, so other code keeps
                        // seeing it as read-only.
                        CurrentContext.DSC.dictationDetail.DICTATION.LAST_MODIFIED_DATEColumn.ReadOnly = false;
                        dictationRow.LAST_MODIFIED_DATE = DateTime.Now;
                        CurrentContext.DSC.dictationDetail.DICTATION.LAST_MODIFIED_DATEColumn.ReadOnly = true;
                    }

                    //insert the active user id as the dsc's resourceId
                    dictationRow.DICTATED_BY_RESOURCE_ID_KEY = this.ActiveUser;
                    // The dictating user and date are stamped on both new and reused rows.
                    dictationRow.DICTATION_DATE = DateTime.Now;

                    // Detached means the row came from NewDICTATIONRow above. Only that case is
                    // added to the table and starts at revision 0.
                    if (dictationRow.RowState == DataRowState.Detached)
                    {
                        dictationRow.REVISION_COUNT = 0;

                        //this trigger will cause the new row to be inserted in the db in txn order
                        //makes implementation easier since we don't need to worry about wiring up webaction etc...
                        CurrentContext.DSC.dictationDetail.DICTATION.AddDICTATIONRow(dictationRow);
                        // Marks default values on the newly added row; the null argument is passed
                        // as it stands.
                        DataTableHelper.SetDefaultValueFlag(dictationRow, null, true);
                    }
                }

                // Captured before LoadControls and Refresh run, so it reflects whether this
                // handler produced an inserted row, whatever those calls do to the row afterwards.
                bool IsDictationRowAdded = dictationRow != null && dictationRow.RowState == DataRowState.Added;

                //moved the report refresh from postaction to prevent wrong concurrency references
                //keeping the report fresh for people who open the report before the dictation has been saved
                //the report is refreshed after the status has been changed 
                if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Rows.Count > 0)
                {
                    // This section runs only when a report row is loaded. The container's DW and
                    // tab change subscriptions are removed before its controls are reloaded and
                    // the report refreshed.
                    DWContainer dwc = ControlHelper.FindDWC(dataWindowContainer1);
                    ReportHelper.UnsubscribeFromDWChanges(dwc);
                    ReportHelper.UnsubscribeFromTabChanges(dwc);

                    Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnDictate_PreAction LoadControls started");
                    System.Diagnostics.Stopwatch clk1 = new System.Diagnostics.Stopwatch(); clk1.Start();
                    // The four mappings name exactly the DICTATION columns written above, so
                    // LoadControls pushes only those fields into the container's controls.
                    FieldMapping fm1 = new FieldMapping("DictationDetail", "DICTATION", "DICTATED_BY_RESOURCE_ID_KEY");
                    FieldMapping fm2 = new FieldMapping("DictationDetail", "DICTATION", "DICTATION_DATE");
                    FieldMapping fm3 = new FieldMapping("DictationDetail", "DICTATION", "LAST_MODIFIED_DATE");
                    FieldMapping fm4 = new FieldMapping("DictationDetail", "DICTATION", "AUDIO");

                    List<FieldMapping> fml = new List<FieldMapping>() { fm1, fm2, fm3, fm4 };
                    dwc.LoadControls(fml);
                    Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnDictate_PreAction LoadControls finished and took: " + clk1.ElapsedMilliseconds);
                    clk1.Stop(); clk1 = null;

                    // The report refresh happens here, after the status change and dictation
                    // stamping, so the refreshed report matches the data that is about to be
                    // saved.
                    ReportHelper.Refresh(
                        ReportingDirector.getInstance().ReportingSystem,
                        dwc,
                        CurrentContext.DSC);

                    Logger.Log(100563);

                    // Flags the container as changed after the programmatic reload.
                    this.dataWindowContainer1.SetHasChanges(true);
                }

                //reset the incoming datatable's rowstate to its initial state
                if (IsDictationRowAdded)
                {
                    // DataRow.SetAdded only works on a row in the Unchanged state. AcceptChanges
                    // first collapses any state the reload left behind, and SetAdded then returns
                    // the row to Added, so it is still saved as an insert.
                    dictationRow.AcceptChanges();
                    dictationRow.SetAdded();    
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns after AbortAction.
                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnDictate_PreAction finished and took: " + clk.ElapsedMilliseconds);
                clk.Stop();
                clk = null;

                // Uses the same TickCount subtraction as the start of the method; the difference
                // is in milliseconds.
                int endTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.btnDictate_PreAction ended, elapsed time {0} ms", (endTicks - startTicks)));
            }
        }

        /// <summary>
        /// Public entry point that refreshes the report against the current status. It does nothing
        /// when there is no report data set or it has no rows, and it logs timing only in that
        /// guarded case.
        /// </summary>
        public void RefreshReport()
        {
            //refresh the report after the status has changed
            //note that this CAN occur before the report has saved - but this is okay
            //because we're just matching the status to the report
            if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Rows.Count > 0)
            {
                int startTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.RefreshReport started");

                // Uses the dwContainer member, whereas the dictate and sign handlers look the
                // container up with ControlHelper.FindDWC. Unlike them, it loads no field mappings
                // before refreshing.
                DWContainer dwc = this.dwContainer;
                ReportHelper.UnsubscribeFromDWChanges(dwc);
                ReportHelper.UnsubscribeFromTabChanges(dwc);

                // Only the subscription removal and the refresh happen here; no row values are
                // changed.
                ReportHelper.Refresh(
                ReportingDirector.getInstance().ReportingSystem,
                dwc,
                CurrentContext.DSC);

                int endTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.RefreshReport ended, elapsed time {0} ms", (endTicks - startTicks)));
            }
        }

        /// <summary>
        /// Writes dStatus into STATUS_KEY on every PPS row in dsPPS, for example setting all rows
        /// to Signed1StatusKey when called from btnSign_PreAction. Nothing is written unless the
        /// template's Report-Status field exists.
        /// </summary>
        private void setPPStatus(PPSDetail dsPPS, decimal dStatus)
        {
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.setPPStatus started");

            // m_bReportStatusFieldExists is maintained elsewhere in the class. When it is false,
            // the status stays as it was and only a log line records that.
            if (m_bReportStatusFieldExists == true)
            {
                // STATUS_KEY is read-only by default, so it is unlocked for the loop and locked
                // again afterwards. An exception inside the loop would leave it unlocked.
                dsPPS.PPS.STATUS_KEYColumn.ReadOnly = false;

                foreach (PPSDetail.PPSRow drPPS in dsPPS.PPS.Rows)
                {
                    drPPS.STATUS_KEY = dStatus;
                }

                dsPPS.PPS.STATUS_KEYColumn.ReadOnly = true;
                Logger.Log(new decimal(100542), String.Format("ContextAwareDiagnose.setPPStatus Report-Status field exists in the template, status key changed to {0}", dStatus));
            }
            else
            {
                Logger.Log(new decimal(100542), "ContextAwareDiagnose.setPPStatus Report-Status field doesn't exist in the template, status not changed");
            }

            int endTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.setPPStatus ended, elapsed time {0} ms", (endTicks - startTicks)));
        }

        /// <summary>
        /// Before the OK action, refreshes the report and may turn on adaptation registration for a
        /// SAVE.
        /// </summary>
        private void btnOk_PreAction(object sender, EventArgs e)
        {
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.btnOk_PreAction started");

            // Refreshing first keeps the report view in step with the status before the save
            // action proceeds.
            this.RefreshReport();

            // This only ever sets the flag to true; nothing in this file clears it once it has
            // been set.
            if (FinalizationHelper.ShouldRegisterForAdaptation("SAVE"))
                this.mRegisterForAdaptation = true;

            int endTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.btnOk_PreAction ended, elapsed time {0} ms", (endTicks - startTicks)));
        }
        /// <summary>
        /// Handles the cancel prompt from the next-item helper. It refreshes the report first when
        /// the user answered Yes, and in every case it then hands over to the base class handler.
        /// </summary>
        private void nextHelper_CancelEvent(object sender, EventArgs e)
        {
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.nextHelper_CancelEvent started");

            // The event data is expected to be a CancelActionHelper.CancelEventArgs carrying the
            // user's answer to the cancel dialog.
            CancelActionHelper.CancelEventArgs ce = e as CancelActionHelper.CancelEventArgs;
            if (ce.DialogResult == DialogResult.Yes)
                this.RefreshReport();
            // The base handler runs whatever the answer was, and always after the optional
            // refresh.
            base.nextHelper_CancelEvent(sender, e);

            int endTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.nextHelper_CancelEvent ended, elapsed time {0} ms", (endTicks - startTicks)));
        }
        /// <summary>
        /// Sign-level-1 pre-action. It blocks blank new reports, confirms linked studies against
        /// Signed1StatusKey, and sets that status. It then stamps the verifier fields and, when
        /// level 1 is the configured final sign level, the approved data too.
        /// </summary>
        private void btnSign_PreAction(object sender, EventArgs e)
        {
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.btnSign_PreAction started");

            Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign_PreAction started");
            System.Diagnostics.Stopwatch clk = new System.Diagnostics.Stopwatch(); clk.Start();

            try
            {
                // "sign" is inserted into the user-facing message, so it reads "You cannot sign a
                // blank report."
                if (IsSigningOrCheckPrevented("sign"))
                {
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        return;
                    }
                }

                //will trigger the dialog to check for selected workitems in other worklists
                if (!StatusHelper.LinkedStudiesOkToProceed(CurrentContext.PPSKEY, CurrentContext.SPSID, (decimal)GUIConfiguration.getInstance().Signed1StatusKey, CurrentContext.LinkedID))
                {
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        return;
                    }
                }

                // The PPS status moves to Signed1StatusKey only after both guards pass.
                setPPStatus(CurrentContext.DSC.ppsDetail, (decimal)GUIConfiguration.getInstance().Signed1StatusKey);

                //log the name of the signer in the REPORT.ACTION and REPORT.SIGN1_BY fields
                updateActionAndUserName("Diagnose:Sign", UserContext.getInstance().FullName);
                //hardcode to N. Regardless of what is in there we don't want a signed report to be treated as unsigned, even temporarily.
                //there could be situations where the finalize_immediately has already been consumed by the system, but it's 
                //probably just best to hardcode to "N" anyhow.
                CurrentContext.DSC.reportDetail.REPORT[0].FINALIZE_IMMEDIATELY = "N";

                // Get the ResourceId of the user performing the sign
                //insert the active user id as the dsc's resourceId
                CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED1_BY_RESOURCE_ID_KEY = this.ActiveUser;
                // The level-1 verifier and date are written to the first REPORT row, so this path
                // requires the report table to hold at least one row.
                CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED1_DATE = DateTime.Now;

                // set the related approved by resource id properly
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed1StatusKey)
                    FinalizationHelper.SetReportApprovedData(CurrentContext.DSC.reportDetail, this.ActiveUser);

                //reload the dwc - we still want to see these changes even after a final commit
                // bugfix PR # 2193				
                DWContainer dwc = ControlHelper.FindDWC(dataWindowContainer1);
                // As in the dictate handler, the container's subscriptions are removed before its
                // controls are reloaded from the report row.
                ReportHelper.UnsubscribeFromDWChanges(dwc);
                ReportHelper.UnsubscribeFromTabChanges(dwc);

                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign_PreAction LoadControls started");
                System.Diagnostics.Stopwatch clk1 = new System.Diagnostics.Stopwatch(); clk1.Start();
                // The verifier fields written above always go into the mapping list. When
                // SignLevel equals Signed1StatusKey, the approved-data mappings are appended as
                // well, matching the SetReportApprovedData call.
                FieldMapping VERIFIED1_BY_RESOURCE_ID_KEY = new FieldMapping("ReportDetail", "REPORT", "VERIFIED1_BY_RESOURCE_ID_KEY");
                FieldMapping VERIFIED1_DATE = new FieldMapping("ReportDetail", "REPORT", "VERIFIED1_DATE");
                List<FieldMapping> fml = new List<FieldMapping>() { VERIFIED1_BY_RESOURCE_ID_KEY, VERIFIED1_DATE };
                // set the related approved by resource id properly
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed1StatusKey)
                    FinalizationHelper.AddReportApprovedDataMappings(fml);
                // Pushes the mapped REPORT values into the container's controls, so the signer and
                // date show in the form.
                dwc.LoadControls(fml);
                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign_PreAction LoadControls finished and took: " + clk1.ElapsedMilliseconds);
                clk1.Stop(); clk1 = null;

                // The refresh runs after the field reload, so the reporting system works from the
                // updated report data set.
                ReportHelper.Refresh(
                    ReportingDirector.getInstance().ReportingSystem,
                    dwc,
                    CurrentContext.DSC);

                Logger.Log(100564);

                // "SIGN1" is the key checked for adaptation registration; the level-2 handler uses
                // "SIGN2".
                if (FinalizationHelper.ShouldRegisterForAdaptation("SIGN1"))
                    this.mRegisterForAdaptation = true;


                // A SignLevel equal to Signed1StatusKey means level 1 is the final signature. Only
                // then is the report marked to be finalized before its data is saved.
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed1StatusKey)
                {
                    this.mFinalizeReportBeforeDataSaved = true;
                    if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(
                        "UI.PPS.Reporting.StatusApprovedOnSignOff") == r2Common.Login.AuthLevelEnum.Authorized)
                    {
                        // Runs only for users authorized for StatusApprovedOnSignOff. The cast
                        // assumes the sender is a WebServiceActionButton, whose web service method
                        // is switched to the approved variant.
                        SetWebServiceMethodToApproved((WebServiceActionButton)sender);
                    }
                }
            }
            finally
            {
                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign_PreAction finished and took: " + clk.ElapsedMilliseconds);
                clk.Stop();
                clk = null;

                int endTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.btnSign_PreAction ended, elapsed time {0} ms", (endTicks - startTicks)));
            }
        }

        /// <summary>
        /// This method prevents the user from signing / checking a new report when the report doesn't contain
        /// any user-entered data.
        /// </summary>
        /// <returns>True, when the signing of the current report should be prevented, otherwise false</returns>
        private bool IsSigningOrCheckPrevented(string action)
        {
            // The check only applies to a new report, meaning a first REPORT row with a negative
            // REPORT_KEY, whose document is unchanged while the blank standard answer is in use.
            // Everything else falls through to false. The action word ("sign" here) is inserted
            // into the message and log text.
            Logger.Log(new decimal(100542), "IsSigningOrCheckPrevented start.");
            //if it is a new report and the blank standard answer is used
            if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Count > 0
                && CurrentContext.DSC.reportDetail.REPORT[0].REPORT_KEY < decimal.Zero)
            {
                Logger.Log(new decimal(100542), "IsSigningOrCheckPrevented- its a new report.");
                // Both conditions must hold: the reporting system finds no document change, and
                // the viewer is showing the blank standard answer.
                if (!this.contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem.IsDocumentChangeCheck()
                    && this.contextAwareReportViewer1.IsUsingBlankStandardAnswer)
                {
                    Logger.Log(new decimal(100542), "IsSigningOrCheckPrevented- the document has not been changed.");
                    // Without the configured override, a blank new report is always blocked after
                    // an exclamation message.
                    if (!GUIConfiguration.getInstance().AllowBlankReportOverride)
                    {
                        Logger.Log(new decimal(100542), string.Format("IsSigningOrCheckPrevented- the document has not been changed the user cannot {0} a blank report.", action));
                        // Translation runs on the template before string.Format, so any translated
                        // text must keep the {0} placeholder for the action word.
                        string message = GUIIntercept.ApplyTranslation("The document has not been changed. \n You cannot {0} a blank report.");
                        MessageBoxCS.Show(string.Format(message, action),
                        "Document hasn't been changed",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return true;
                    }
                    else
                    {
                        string message = GUIIntercept.ApplyTranslation("The document has not been changed. \n Are you sure you want to {0} the report?");
                        // With the override enabled, the user decides; the dialog offers Yes, No
                        // and Cancel.
                        DialogResult answer = MessageBoxCS.Show(
                        string.Format(message, action),
                        "Document hasn't been changed",
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                        // Only Yes lets the action proceed. No, Cancel or closing the dialog all
                        // return true and block it.
                        if (answer == DialogResult.Yes)
                        {
                            Logger.Log(new decimal(100542), string.Format("IsSigningOrCheckPrevented- {0} the report although the its a blank report.", action));
                            return false;
                        }
                        else
                        {
                            Logger.Log(new decimal(100542), string.Format("IsSigningOrCheckPrevented- not {0} a blank report.", action));
                            return true;
                        }
                    }
                }
            }
            Logger.Log(new decimal(100542), "IsSigningOrCheckPrevented end.");
            // The end-of-check log line is written only on this fall-through path; the early
            // returns above skip it.
            return false;
        }

        /// <summary>
        /// Supplies the base form with the data window container found inside dataWindowContainer1.
        /// </summary>
        protected override Velneto.LandeTor.DataWindow.DataWindowBase.DWContainer FindDWContainer()
        {
            // The same lookup that the dictate and sign handlers use before loading controls.
            return ControlHelper.FindDWC(dataWindowContainer1);
        }

        /// <summary>
        /// Sign-level-2 counterpart of btnSign_PreAction. It runs the same steps in the same order,
        /// but uses Signed2StatusKey, the VERIFIED2 fields, the "Diagnose:Sign2" action text and
        /// the "SIGN2" adaptation key.
        /// </summary>
        private void btnSign2_PreAction(object sender, EventArgs e)
        {
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.btnSign2_PreAction started");

            Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign2_PreAction started");
            System.Diagnostics.Stopwatch clk = new System.Diagnostics.Stopwatch(); clk.Start();

            try
            {
                // Uses the same blank-report check and wording as the level-1 sign.
                if (IsSigningOrCheckPrevented("sign"))
                {
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        return;
                    }
                }
                //will trigger the dialog to check for selected workitems in other worklists
                if (!StatusHelper.LinkedStudiesOkToProceed(CurrentContext.PPSKEY, CurrentContext.SPSID, (decimal)GUIConfiguration.getInstance().Signed2StatusKey, CurrentContext.LinkedID))
                {
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        return;
                    }
                }
                // The linked-studies check above and this status write both use Signed2StatusKey.
                setPPStatus(CurrentContext.DSC.ppsDetail, (decimal)GUIConfiguration.getInstance().Signed2StatusKey);

                //log the name of the signer in the REPORT.ACTION and REPORT.SIGN2_BY fields
                updateActionAndUserName("Diagnose:Sign2", UserContext.getInstance().FullName);
                //harcode to N. Regardless of what is in there we don't want a signed report to be treated as unsigned, even temporarily.
                //there could be situations where the finalize_immediately has already been consumed by the system, but it's 
                //probably just best to hardcode to "N" anyhow.
                CurrentContext.DSC.reportDetail.REPORT[0].FINALIZE_IMMEDIATELY = "N";

                // Get the ResourceId of the user performing the sign
                //insert the active user id as the dsc's resourceId
                CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED2_BY_RESOURCE_ID_KEY = this.ActiveUser;
                // Only the level-2 verifier and date are written here; the VERIFIED1 fields on the
                // report row are left as they are.
                CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED2_DATE = DateTime.Now;

                // set the related approved by resource id properly
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
                    FinalizationHelper.SetReportApprovedData(CurrentContext.DSC.reportDetail, this.ActiveUser);

                //reload the dwc - we still want to see these changes even after a final commit
                // bugfix PR # 2193				
                DWContainer dwc = ControlHelper.FindDWC(dataWindowContainer1);
                ReportHelper.UnsubscribeFromDWChanges(dwc);
                ReportHelper.UnsubscribeFromTabChanges(dwc);

                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign2_PreAction LoadControls started");
                System.Diagnostics.Stopwatch clk1 = new System.Diagnostics.Stopwatch(); clk1.Start();
                // Mirrors the level-1 mapping list, but with the VERIFIED2 columns. The approved
                // mappings are added only when level 2 is the final sign level.
                FieldMapping VERIFIED2_BY_RESOURCE_ID_KEY = new FieldMapping("ReportDetail", "REPORT", "VERIFIED2_BY_RESOURCE_ID_KEY");
                FieldMapping VERIFIED2_DATE = new FieldMapping("ReportDetail", "REPORT", "VERIFIED2_DATE");
                List<FieldMapping> fml = new List<FieldMapping>() { VERIFIED2_BY_RESOURCE_ID_KEY, VERIFIED2_DATE };
                // set the related approved by resource id properly
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
                    FinalizationHelper.AddReportApprovedDataMappings(fml);
                dwc.LoadControls(fml);
                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign2_PreAction LoadControls finished and took: " + clk1.ElapsedMilliseconds);
                clk1.Stop(); clk1 = null;

                ReportHelper.Refresh(
                    ReportingDirector.getInstance().ReportingSystem,
                    dwc,
                    CurrentContext.DSC);

                Logger.Log(100564);

                if (FinalizationHelper.ShouldRegisterForAdaptation("SIGN2"))
                    this.mRegisterForAdaptation = true;

                // Finalization before save and the approved-status switch happen only when
                // SignLevel equals Signed2StatusKey.
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
                {
                    this.mFinalizeReportBeforeDataSaved = true;
                    if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(
                        "UI.PPS.Reporting.StatusApprovedOnSignOff") == r2Common.Login.AuthLevelEnum.Authorized)
                    {
                        // As at level 1, this cast assumes the sender is a WebServiceActionButton.
                        SetWebServiceMethodToApproved((WebServiceActionButton)sender);
                    }
                }
            }
            finally
            {
                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign2_PreAction finished and took: " + clk.ElapsedMilliseconds);
                clk.Stop();
                clk = null;

                int endTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.btnSign2_PreAction ended, elapsed time {0} ms", (endTicks - startTicks)));
            }
        }
    }
}
