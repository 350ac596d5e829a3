/*
 * Runs double-read resolution as one batch over every worklist context currently selected in the
 * shell, while a background thread shows a progress dialog. DoAction takes the contexts one at a
 * time: it locks the worklist row, checks the study status, loads the dictation and report data,
 * and resolves the interpretation. It then validates the resolved status and keys, saves the
 * interpretation, and either generates, signs and possibly finalizes a report or sends the study
 * as interpreted; the row is unlocked in a finally block. Each context, whether it succeeds or
 * fails, increments mCounter, which the progress thread's timer reads, and mKillProgress tells
 * that thread to stop. Keys of failed contexts are collected and, at the end, reselected in the
 * active worklist grid with a warning, after which a worklist refresh event fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.RIS;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.EAMER;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.RIS;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Configuration;
using System.Runtime.InteropServices;
using System.Threading;
using Infragistics.Win.UltraWinGrid;
using System.Drawing;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Shell action whose entry point is DoAction; CallFinalSignWebMethod, batchProgress,
    /// tmrUpdateProgress_Tick, BringParentToFront and WorklistReselectFailedItems exist to support
    /// it.
    /// </summary>
    class ResolveDoubleRead : WorklistRelatedShellActionBase
    {
        /// <summary>
        /// Shown to the user when no context is selected; the resolution messages further down are
        /// logged instead, each with a key value appended.
        /// </summary>
        private const string SELECT_ITEM_FROM_WL = "Please select an item from the worklist";
        private const string REPORT_GENERATION_FAILED = "Report Generation Failed";
        private const string STUDY_STATUS_NOT_COMPATIBLE_FOR_DOUBLE_READ_RESOLUTION = "Study status is not comaptible for double read resolution.";
        private const string FAILED_RESOLVE_STUDY_DATA = "Error ocuured while retrieving data from the server.";
        private const string DIAGNOSTIC_REPORT_EXIST_FOR_INTERPRETATION = "Diagnostic report already exists for this interpretation.";
        private const string FAILED_RESOLVE_INTERPRETATION_DATA = "Failed to resolve interpretation data.";
        private const string STUDY_LOCKED_BY_ANOTHER_USER = "Double read resolution aborted because this study is locked by another user";
        /// <summary>
        /// Shown once, after the batch, when at least one context failed and its row has been
        /// reselected.
        /// </summary>
        private const string RESOLVE_DOUBLE_READ_ACTION_FAILED_FOR_SELECTED_ROWS = "Resolve double read action failed for the selected rows";
        private const string NOT_VALID_RESOLUTION_STATUS = "Resolution status is not valid.";
        private const string NOT_VALID_INTERPRETATION_TYPE = "Interpretation type key is not valid.";
        private const string NOT_VALID_INTERPRETATION_LETTER_KEY = "Interpretation letter key is not valid.";
        private const string NOT_VALID_INTERPRETATION_KEY = "Interpretation key is not valid.";
        /// <summary>
        /// Shown to external reporting users, for whom the action stops before anything is locked
        /// or started.
        /// </summary>
        private const string ACTION_DISABLED_FOR_INTEGRATED_USER = "This action is disabled for Vue Reporting.";

        /// <summary>
        /// Used by BringParentToFront to give focus back to the shell window, whose handle is kept
        /// as an int in mThisHandel.
        /// </summary>
        [DllImport("User32", EntryPoint = "SetForegroundWindow")]
        public static extern int SetForegroundWindow(int hWnd);

        /// <summary>
        /// Shared between the UI thread and the progress thread: DoAction sets it when the batch
        /// ends, batchProgress sets it after its dialog closes, and both the start-up wait loop and
        /// the timer tick poll it.
        /// </summary>
        private bool mKillProgress = false;
        /// <summary>
        /// Number of contexts handled so far, counting failures as well as successes; the progress
        /// timer copies it into the bar and label every 100 ms.
        /// </summary>
        private int mCounter = 0;
        /// <summary>
        /// Shell window handle, captured on the UI thread before the progress thread starts,
        /// because BringParentToFront runs on that thread.
        /// </summary>
        private int mThisHandel = 0;
        /// <summary>
        /// Holds the report detail taken off the context before resolution, so that it can be put
        /// back just before a report is generated.
        /// </summary>
        private ReportDetail mReportDetailBackup = null;

        /// <summary>
        /// Perform double read resolution action
        /// </summary>
        public override void DoAction()
        {
            // Checked before any lock is taken or the thread is started, so nothing needs to be
            // undone on this return.
            if (Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.ExternalReportingUser())
            {
                MessageBoxCS.Show(ACTION_DISABLED_FOR_INTEGRATED_USER);
                return;
            }
            // Site worklist keys of contexts that fail; after the loop they are passed to
            // WorklistReselectFailedItems.
            List<decimal> failedWorklistKeysList = new System.Collections.Generic.List<decimal>();
            // The thread is created here but started only after the selection check; returning
            // early still runs the outer finally, which refreshes the worklist and resets the
            // cursor.
            Thread aThread = new System.Threading.Thread(new System.Threading.ThreadStart(batchProgress));
            // Created lazily the first time a finalization needs a save window, then reused for
            // the rest of the batch.
            Velneto.LandeTor.DataWindow.DataWindowBase.DWContainer dwContainer = null;
            try
            {
                List<RISContext> currentContexts = RISShellView.getInstance().CurrentContexts;
                if (currentContexts == null || currentContexts.Count == 0)
                {
                    MessageBoxCS.Show(SELECT_ITEM_FROM_WL);
                    return;
                }
                // With the "C" setting, the pre-bulk event fires once before the loop; the same
                // setting later gates finalization of each signed report.
                if (GUIConfiguration.getInstance().FinalizeReportOnLastSignButton == "C")
                {
                    Velneto.LandeTor.DocumentDistribution.FinalizationHelper.FirePreBulkActionEvent(this, null);
                }

                // Reset before the progress thread starts, so that it begins counting from zero
                // and does not stop at once.
                mKillProgress = false;
                mCounter = 0;
                mThisHandel = Velneto.LandeTor.UI.Views.RISShellView.getInstance().Handle.ToInt32();
                if (aThread.ThreadState != ThreadState.Running)
                {
                    aThread.Start();
                }

                RISShellView.getInstance().Cursor = Cursors.WaitCursor;
                decimal resourceKey = UserContext.getInstance().resourceID_key;

                // Set once a CancelAllFinalizeException is caught for one context; from then on,
                // every remaining context is counted as failed without being locked or processed.
                bool isCancelFinalization = false;

                foreach (RISContext context in currentContexts)
                {
                    if (isCancelFinalization)
                    {
                        failedWorklistKeysList.Add(context.SiteWorklistKey);
                        mCounter ++;
                        continue;
                    }

                    try
                    {
                        // Locked before any data is read; the finally block of this try unlocks
                        // the row on every path, including each continue and any exception.
                        RISDataStore.getInstance().LockWLData(context.SiteWorklistKey, context.StatusKey);

                        //Save the context for accessing from menu
                        if (!UserPreferenceContainer.getInstance().UseRibbon)
                            RISShellView.getInstance().mRecentContextMenuItemMgr.addContextHistoryItem(context);
                        else
                            RISShellView.getInstance().mRecentContextButtonToolMgr.addContextHistoryItem(context);

                        //Check study status
                        if (!InterpretationHelper.IsDoubleReadStatusKey(context.StatusKey))
                        {
                            // Every check that fails follows the same pattern: log with the PPS
                            // key, record the worklist key as failed, count it, and move to the
                            // next context.
                            Logger.Log(124871m, STUDY_STATUS_NOT_COMPATIBLE_FOR_DOUBLE_READ_RESOLUTION + " PPS key = " + context.PPSKEY);
                            failedWorklistKeysList.Add(context.SiteWorklistKey);
                            mCounter ++;
                            continue;
                        }

                        // A null result means the study data could not be fetched from the server.
                        context.DSC = RISDataStore.getInstance().getDictationAndReport(context.PPSKEY);
                        if (context.DSC == null)
                        {
                            Logger.Log(124871m, FAILED_RESOLVE_STUDY_DATA + " PPS key = " + context.PPSKEY);
                            failedWorklistKeysList.Add(context.SiteWorklistKey);
                            mCounter ++;
                            continue;
                        }

                        // Any existing report row means a diagnostic report is already present for
                        // the interpretation, so resolution is refused for this study.
                        if(context.DSC.reportDetail != null && context.DSC.reportDetail.REPORT.Count  > 0)
                        {
                            Logger.Log(124871m, DIAGNOSTIC_REPORT_EXIST_FOR_INTERPRETATION + " PPS key = " + context.PPSKEY);
                            failedWorklistKeysList.Add(context.SiteWorklistKey);
                            mCounter ++;
                            continue;
                        }

                        // Before resolution make ReportDetail object null to avoid override text data later
                        mReportDetailBackup = context.DSC.reportDetail;
                        // The backup is restored only on the path that generates a report; on
                        // every other path the data is sent with no report detail.
                        context.DSC.reportDetail = null;

                        //Resolve interpretation data
                        ResolvedInterpretationData resolvedInterpretationData = InterpretationHelper.getResolution(context.DSC);
                        // A null result means the interpretations could not be resolved into one
                        // outcome.
                        if (resolvedInterpretationData == null)
                        {
                            Logger.Log(124871m, FAILED_RESOLVE_INTERPRETATION_DATA + " PPS key = " + context.PPSKEY);
                            failedWorklistKeysList.Add(context.SiteWorklistKey);
                            mCounter ++;
                            continue;
                        }

                        // A status key of zero or less leaves the study untouched: nothing is
                        // saved or sent, and the context is still counted as a success.
                        if (resolvedInterpretationData.StatusKey > 0)
                        {
                            // Validates the move from the current status of the first PPS row to
                            // the resolved status.
                            if (!InterpretationHelper.IsValidDoubleReadStatusKey(context.DSC.ppsDetail.PPS[0].STATUS_KEY, resolvedInterpretationData.StatusKey))
                            {
                                Logger.Log(124871m, NOT_VALID_RESOLUTION_STATUS + " status key = " + resolvedInterpretationData.StatusKey);
                                failedWorklistKeysList.Add(context.SiteWorklistKey);
                                mCounter ++;
                                continue;
                            }

                            // Applies the resolved status to the PPS data before any of the server
                            // calls below send it.
                            InterpretationHelper.UpdatePPSStatus(resolvedInterpretationData.StatusKey, context.DSC.ppsDetail);

                            // A type key of zero or less sends the study as interpreted without
                            // saving interpretation data or producing a report.
                            if (resolvedInterpretationData.InterpretationTypeKey > 0)
                            {
                                if (!InterpretationHelper.IsValidInterpretationTypeKey(resolvedInterpretationData.InterpretationTypeKey))
                                {
                                    Logger.Log(124871m, NOT_VALID_INTERPRETATION_TYPE + " interpretation type key = " + resolvedInterpretationData.InterpretationTypeKey);
                                    failedWorklistKeysList.Add(context.SiteWorklistKey);
                                    mCounter ++;
                                    continue;
                                }

                                // The letter key is checked against the loaded study data; the log
                                // reads its Value, so the key is nullable.
                                if (!Velneto.LandeTor.DocumentDistribution.DistributionUtils.IsValidInterpretationLetterKey(resolvedInterpretationData.InterpretationLetterKey, context.DSC))
                                {
                                    Logger.Log(124871m, NOT_VALID_INTERPRETATION_LETTER_KEY + " interpretation letter key = " + resolvedInterpretationData.InterpretationLetterKey.Value);
                                    failedWorklistKeysList.Add(context.SiteWorklistKey);
                                    mCounter ++;
                                    continue;
                                }

                                // Saved before the report decision, so the interpretation is kept
                                // even if a later check or the report generation fails.
                                InterpretationHelper.SaveInterperetationData(context, context.DSC, resolvedInterpretationData);

                                // A report is produced only for non-external users and for
                                // interpretation types that require one; otherwise the study is
                                // simply sent as interpreted.
                                if (!ReportingModeHelper.ExternalReportingUser() && InterpretationHelper.isReportRequired(resolvedInterpretationData.InterpretationTypeKey))
                                {
                                    // The resolved interpretation row must exist in the PPS data;
                                    // a failure here comes after the interpretation has already
                                    // been saved.
                                    if (!InterpretationHelper.IsValidInterpretationKey(resolvedInterpretationData.InterpretationRowKey, context.DSC.ppsDetail))
                                    {
                                        Logger.Log(124871m, NOT_VALID_INTERPRETATION_KEY + " interpretation key = " + resolvedInterpretationData.InterpretationRowKey);
                                        failedWorklistKeysList.Add(context.SiteWorklistKey);
                                        mCounter ++;
                                        continue;
                                    }

                                    string errorMessage = string.Empty;
                                    // Puts back the report detail removed before resolution, so
                                    // that GenerateReport has the report tables to fill in.
                                    context.DSC.reportDetail = mReportDetailBackup;
                                    // Marks the interpretation row for document generation before
                                    // the report is built from it.
                                    InterpretationHelper.UpdateInterpForDocGenerationColumn(context.DSC.ppsDetail, resolvedInterpretationData.InterpretationRowKey);
                                    // On success, the report is flagged, signed and perhaps
                                    // finalized; on failure, its detail is cleared, the study is
                                    // sent as interpreted, and the context is counted as failed.
                                    if (InterpretationHelper.GenerateReport(resolvedInterpretationData, context.DSC, out errorMessage))
                                    {
                                        // See TFS# 9387 & 9462 - The report associated with the context must be 'Finalized' not 'Approved'
                                        //
                                        context.DSC.reportDetail.REPORT[0].FINALIZE_IMMEDIATELY = "Y";
                                        // Approves or signs the report according to the
                                        // configuration and the user's permission.
                                        CallFinalSignWebMethod(context.DSC);

                                        if (GUIConfiguration.getInstance().FinalizeReportOnLastSignButton == "C")
                                        {
                                            // Get updated report and finalize all reports by sending report to remote servers
                                            // Workflow is like Get updated report >> Prefinalize >> Trigger Plugins >> Remote Send >> Postfinalize
                                            // Note: We are are not cancelling finalization on failure of prefinalize because we were already cancelling
                                            // all finalization on failure of prefinalize. This means we already failed to send the report to backup 
                                            // server if earlier sign off of report failes to send.

                                            context.DSC = RISDataStore.getInstance().getDictationAndReport(context.PPSKEY);

                                            // The study is reloaded after signing, and
                                            // finalization runs only when the report has an
                                            // approver, a finalization state, and a state other
                                            // than Finalized; for example, a freshly approved
                                            // report with state Approved goes through
                                            // pre-finalize, FinalizeReport, post-finalize and
                                            // reportFinalized.
                                            if (!context.DSC.reportDetail.REPORT[0].IsAPPROVED_BY_RESOURCE_ID_KEYNull()
                                                && !context.DSC.reportDetail.REPORT[0].IsFINALIZATION_STATENull()
                                                && context.DSC.reportDetail.REPORT[0].FINALIZATION_STATE != (int)ReportFinalizationState.Finalized)
                                            {
                                                //To show no cancel button on save window as we not canceling finalization on failure of pre and post finalize.
                                                List<Velneto.LandeTor.DataWindow.DataWindowBase.FieldMapping> finalizeProcessArgumentsDatawindow = Velneto.LandeTor.DocumentDistribution.FinalizationHelper.FirePreFinalizeActionEvent(this, context.DSC);
                                                // A save window is shown only when the pre-finalize
                                                // event returns at least one field mapping.
                                                bool bShowSaveWindow = (finalizeProcessArgumentsDatawindow != null && finalizeProcessArgumentsDatawindow.Count > 0);

                                                if (bShowSaveWindow)
                                                {
                                                    // Built once from the cached STND_REPORT_ITEMS data
                                                    // window, taking its first child control and making
                                                    // it read-only.
                                                    if (dwContainer == null)
                                                    {
                                                        Velneto.LandeTor.DataWindow.DataWindowBase.CachableDWContainer container = Velneto.LandeTor.DataWindow.DataWindowBase.CachableDWContainer.GetInstance("DataWindow.dll",
                                                            "DataWindow.dwc.STND_REPORT_ITEMS");
                                                        dwContainer = (Velneto.LandeTor.DataWindow.DataWindowBase.DWContainer)container.Controls[0];

                                                        if (dwContainer == null)
                                                        {
                                                            // Caught by the per-context handler, which sets
                                                            // isCancelFinalization so that every remaining
                                                            // context is skipped.
                                                            throw new Velneto.LandeTor.DocumentDistribution.CancelAllFinalizeException("Can't create STND_REPORT_ITEMS data window container.");
                                                        }
                                                        dwContainer.ReadOnly = true;
                                                    }
                                                }

                                                // Only the overload that receives the container and
                                                // field mappings shows the save window.
                                                if (bShowSaveWindow)
                                                {
                                                    Velneto.LandeTor.DocumentDistribution.FinalizationHelper.FinalizeReport(context.DSC, dwContainer, finalizeProcessArgumentsDatawindow);
                                                }
                                                else
                                                {
                                                    Velneto.LandeTor.DocumentDistribution.FinalizationHelper.FinalizeReport(context.DSC);
                                                }

                                                // Runs only after FinalizeReport returns; a
                                                // CancelAllFinalizeException thrown there skips
                                                // these calls and cancels the rest of the batch.
                                                Velneto.LandeTor.DocumentDistribution.FinalizationHelper.FirePostFinalizeActionEvent(this, context.DSC);
                                                ((ServiceWse)RISDataStore.getInstance()).reportFinalized(context.DSC);

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Clears the report that failed to generate, so that
                                        // studyInterpreted sends only the interpretation.
                                        context.DSC.reportDetail = null;
                                        ((ServiceWse)RISDataStore.getInstance()).studyInterpreted(context.DSC);
                                        Logger.Log(124871m, REPORT_GENERATION_FAILED + " " + errorMessage + " PPS key = " + context.PPSKEY);
                                        failedWorklistKeysList.Add(context.SiteWorklistKey);
                                        mCounter++;
                                        continue;
                                    }
                                }
                                else
                                {
                                    ((ServiceWse)RISDataStore.getInstance()).studyInterpreted(context.DSC);
                                }
                            }
                            else
                            {
                                ((ServiceWse)RISDataStore.getInstance()).studyInterpreted(context.DSC);
                            }

                        }

                        // Reached by contexts that finish without a continue, including those
                        // whose resolved status key is zero or less.
                        mCounter ++;
                    }
                    catch (Exception ex)
                    {
                        // Any exception fails only the current context, and the loop goes on with
                        // the next one.
                        Logger.Log(124872m, "Exception : " + ex);
                        failedWorklistKeysList.Add(context.SiteWorklistKey);
                        mCounter ++;
                        if (ex is Velneto.LandeTor.DocumentDistribution.CancelAllFinalizeException)
                        {
                            isCancelFinalization = true;
                        }
                        continue;
                    }
                    finally
                    {
                        // Runs on every exit from the per-context try, so each row locked above is
                        // released.
                        RISDataStore.getInstance().UnlockWLData(context.SiteWorklistKey);
                    }
                }

            }
            catch (Velneto.LandeTor.DocumentDistribution.CancelAllFinalizeException ex)
            {
                // Reached only when the exception is thrown outside the per-context try; every
                // current context is then marked failed, even ones already in the list.
                Logger.Log(124872m, "Exception : " + ex);
                foreach (RISContext context in RISShellView.getInstance().CurrentContexts)
                {
                    failedWorklistKeysList.Add(context.SiteWorklistKey);
                }
            }
            finally
            {
                // Stops the progress thread, either ending its two-second wait or letting the
                // timer close its dialog; the Join waits for the thread to finish, so the dialog
                // is gone before the reselect message appears.
                mKillProgress = true;
                if (aThread.IsAlive)
                {
                    aThread.Join();
                }
                if (failedWorklistKeysList.Count > 0)
                {
                    // Reselects the failed rows in the worklist grid and shows one warning for all
                    // of them.
                    WorklistReselectFailedItems(failedWorklistKeysList, RESOLVE_DOUBLE_READ_ACTION_FAILED_FOR_SELECTED_ROWS);
                }

                if (aThread.IsAlive) aThread.Abort();

                // Runs on every exit path, including the early return when nothing is selected.
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                RISShellView.getInstance().Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Call Report final sign method as per resoulution status
        /// </summary>
        /// <param name="aDSC">DataSetContainer object</param>
        private void CallFinalSignWebMethod(DataSetContainer aDSC)
        {
            // Approval is used only when finalization on the last sign button is on and the user
            // is allowed StatusApprovedOnSignOff; otherwise the configured sign level picks the
            // sign call.
            if (Velneto.LandeTor.DocumentDistribution.FinalizationHelper.FinalizeReportOnLastSignButton() && AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Reporting.StatusApprovedOnSignOff") == AuthLevelEnum.Allowed)
            {
                Velneto.LandeTor.Logging.Logger.Log(124907m, "CallFinalSignWebMethod - reportApproved method called");
                RISDataStore.getInstance().reportApproved(aDSC);
            }
            else
            {
                // The sign level is compared with the Signed1, Signed2 and Signed3 keys in turn,
                // so the first match wins; for example, a level equal to Signed2StatusKey calls
                // reportSigned2. If none matches, nothing is called.
                Decimal signLevel = GUIConfiguration.getInstance().SignLevel;
                if (signLevel == GUIConfiguration.getInstance().Signed1StatusKey)
                {
                    Velneto.LandeTor.Logging.Logger.Log(124907m, "CallFinalSignWebMethod - reportSigned1 method called");
                    RISDataStore.getInstance().reportSigned1(aDSC);
                }
                else if (signLevel == GUIConfiguration.getInstance().Signed2StatusKey)
                {
                    Velneto.LandeTor.Logging.Logger.Log(124907m, "CallFinalSignWebMethod - reportSigned2 method called");
                    RISDataStore.getInstance().reportSigned2(aDSC);
                }
                else if (signLevel == GUIConfiguration.getInstance().Signed3StatusKey)
                {
                    Velneto.LandeTor.Logging.Logger.Log(124907m, "CallFinalSignWebMethod - reportSigned3 method called");
                    RISDataStore.getInstance().reportSigned3(aDSC);
                }
            }
        }

        /// <summary>
        /// Runs on the background thread started by DoAction and owns the progress dialog for its
        /// whole life.
        /// </summary>
        private void batchProgress()
        {
            try
            {
                // Polls every 60 ms for up to two seconds, so a batch that ends within that time
                // never shows the dialog.
                DateTime dtStart = System.DateTime.Now;
                while (DateTime.Now.Subtract(dtStart).TotalSeconds < 2)
                {
                    if (mKillProgress) return;
                    Thread.Sleep(60);
                }
                // The dialog has no control box and a fixed border, so the user cannot close it;
                // only the timer tick closes it.
                System.Windows.Forms.Form frm = new Form();
                frm.Text = "";
                frm.Size = new System.Drawing.Size(frm.Width, 50);
                frm.MaximizeBox = false;
                frm.MinimizeBox = false;
                frm.ControlBox = false;
                frm.FormBorderStyle = FormBorderStyle.Fixed3D;

                System.Windows.Forms.Label labelDesc = new System.Windows.Forms.Label();

                // This timer ticks through the message loop that ShowDialog runs on this thread,
                // every 100 ms; its Tag carries the form to the tick handler.
                var tmrUpdateProgress = new System.Windows.Forms.Timer();
                tmrUpdateProgress.Tick += new EventHandler(tmrUpdateProgress_Tick);
                tmrUpdateProgress.Enabled = true;
                tmrUpdateProgress.Interval = 100;
                tmrUpdateProgress.Start();
                tmrUpdateProgress.Tag = frm;

                labelDesc.Location = new System.Drawing.Point(0, 0);
                labelDesc.AutoSize = false;
                labelDesc.Size = new System.Drawing.Size(300, labelDesc.Size.Height);

                // The bar is added before the label, and the tick handler relies on this order,
                // reading Controls[0] as the bar and Controls[1] as the label.
                ProgressBar progressBar = new ProgressBar();
                progressBar.Size = new Size(frm.Size.Width - 20, frm.Size.Height - 25);
                progressBar.Location = new Point(5, 15);

                frm.StartPosition = FormStartPosition.CenterParent;
                frm.Controls.Add(progressBar);
                frm.Controls.Add(labelDesc);
                // The maximum is the number of current contexts, which is the same list that
                // DoAction works through.
                int iMax = RISShellView.getInstance().CurrentContexts.Count;
                progressBar.Minimum = 0;
                progressBar.Maximum = iMax; 

                progressBar.Step = 1;
                progressBar.Value = 0;
                frm.TopLevel = true;
                // Blocks this thread until the timer closes the form, then sets the flag so that
                // DoAction's wait can end.
                frm.ShowDialog();
                mKillProgress = true;

                frm.Close();
                frm.Dispose();
                tmrUpdateProgress.Dispose();
                // Gives focus back to the shell window after the dialog closes.
                BringParentToFront();
            }
            catch
            {
                    // pass through
            }

        }

        /// <summary>
        /// This method contain event handler for progress bar
        /// </summary>
        /// <param name="sender">Sender object for event calling</param>
        /// <param name="e">EventArgs object</param>
        private void tmrUpdateProgress_Tick(object sender, EventArgs e)
        {
            // The form comes from the timer's Tag, set in batchProgress.
            Form f = (sender as System.Windows.Forms.Timer).Tag as Form;
            ProgressBar progBar = f.Controls[0] as ProgressBar;
            Label label = f.Controls[1] as Label;
            int iCurrent = mCounter;
            string progBarText = "Processing {0} of {1}";
            // Shows, for example, "Processing 3 of 10" when three of ten contexts are done.
            label.Text = string.Format(progBarText, mCounter, progBar.Maximum);
            // The value is set only below the maximum, and any exception from setting it is
            // swallowed so that the tick goes on and can still close the form.
            if (mCounter < progBar.Maximum)
            {
                try
                {
                    progBar.Value = mCounter;
                }
                catch
                {
                }
            }

            // Closing the form ends ShowDialog in batchProgress.
            if (mKillProgress)
            {
                f.Close();
            }
        }

        /// <summary>
        /// Set focus to parent window
        /// </summary>
        public void BringParentToFront()
        {
            // Handles pending window messages before asking for the shell window to be brought to
            // the foreground.
            System.Windows.Forms.Application.DoEvents();
            SetForegroundWindow(mThisHandel);
        }

        /// <summary>
        /// Re-select failed worklist rows
        /// </summary>
        /// <param name="wWorklistKeys">Worklist keys list to be worklist again</param>
        /// <param name="wMessage">Message to be shown on screen</param> 
        public void WorklistReselectFailedItems(List<decimal> wWorklistKeys, string wMessage)
        {
            // Acts only when the active MDI child is a worklist form; otherwise no row is
            // reselected and no message is shown.
            BaseWorkListForm form = Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild as BaseWorkListForm;
            if (form != null)
            {
                // Clears the current selection and the stored keys, so that only the failed rows
                // end up selected.
                form.WorkListControl.ultraGrid1.Selected.Rows.Clear();
                form.WorkListControl.newSelectedWorklistKeys.Clear();

                // Extended selection is needed so that more than one failed row can be selected.
                if (form.WorkListControl.ultraGrid1.DisplayLayout.Override.SelectTypeRow == SelectType.Single)
                {
                    form.WorkListControl.ultraGrid1.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
                }

                foreach (decimal swlk in wWorklistKeys)
                {
                    foreach (UltraGridRow gr in form.WorkListControl.ultraGrid1.Rows)
                    {
                        // Matches on the parsed text of the SITE_WORKLIST_KEY cell and selects the
                        // first row not yet selected; a repeated key does not select the same row
                        // twice.
                        if (decimal.Parse(gr.Cells["SITE_WORKLIST_KEY"].Text) == swlk && !gr.Selected)
                        {
                            form.WorkListControl.ultraGrid1.Selected.Rows.Add(gr);
                            form.WorkListControl.newSelectedWorklistKeys.Add(swlk);
                            break;
                        }
                    }
                }
                // An empty message suppresses the warning box.
                if (wMessage.Length > 0) MessageBoxCS.Show(wMessage, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

    }
}
