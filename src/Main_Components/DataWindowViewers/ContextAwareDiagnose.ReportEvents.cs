/*
 * Responds to reporting-controller events and shell lifecycle hooks for the diagnose form. Each
 * reporting event handler first moves itself onto the UI thread, then replays the matching form
 * button. Before a commit, the form prepares dictation and recognition data. After data is loaded,
 * it can refuse studies with an interpretation or with voice recognition content. On deactivation
 * it hides or removes its ribbon and print tools and detaches its event handlers, and
 * MatchesRISShellRequest decides whether a shell request targets the context this form already
 * shows, including linked reports.
 */
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.DictationControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using ToolBase = Infragistics.Win.UltraWinToolbars.ToolBase;
using log4net;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
    {
        #region Events

        /// <summary>
        /// Runs the Sign 3 next button when the reporting controller asks for it. If it is called
        /// off the UI thread, it re-posts itself through BeginInvoke with the same arguments and
        /// returns at once, so the click always happens on the UI thread. A marshalled call
        /// therefore logs "started" twice but "ended" only once.
        /// </summary>
        public void reportingControl_DoSignThreeNextReportEvent(Object sender, EventArgs e)
        {
            // Environment.TickCount is in milliseconds. The elapsed time logged at the end covers
            // only the pass that runs on the UI thread, because the re-posted call takes a new
            // start value.
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoSignThreeNextReportEvent started");
            Logger.Log(100552);
            if (this.InvokeRequired)
            {
                // BeginInvoke is asynchronous, so the calling thread continues before the button
                // click has run.
                this.BeginInvoke(new EventHandler(reportingControl_DoSignThreeNextReportEvent), new object[] { sender, e });
            }
            else
            {
                // The original sender is passed through to the button's click.
                btnSign3Next.DoClick(sender, e);

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoSignThreeNextReportEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }


        /// <summary>
        /// Unlike the other handlers, this one calls btnReport_Click directly rather than going
        /// through a button's DoClick.
        /// </summary>
        public void reportingControl_DoTogglePressedEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoTogglePressedEvent started");
            Logger.Log(100556);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoTogglePressedEvent), new object[] { sender, e });
            }
            else
            {
                // The sender and arguments from the reporting controller are handed straight to
                // the click handler.
                btnReport_Click(sender, e);

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoTogglePressedEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        private void reportingControl_DoShowDataWindowEventEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoShowDataWindowEventEvent started");
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoShowDataWindowEventEvent), new object[] { sender, e });
            }
            else
            {
                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoShowDataWindowEventEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        private void reportingControl_DoDoShowReportEventEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoDoShowReportEventEvent started");
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoDoShowReportEventEvent), new object[] { sender, e });
            }
            else
            {
                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoDoShowReportEventEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        /// <summary>
        /// Replays the OK button on the UI thread, using the same marshal-then-click pattern as the
        /// sign handler above.
        /// </summary>
        public void reportingControl_DoOKReportEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoOKReportEvent started");
            Logger.Log(100557);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoOKReportEvent), new object[] { sender, e });
            }
            else
            {
                btnOk.DoClick(sender, e);

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoOKReportEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        /// <summary>
        /// Replays the Dictate button on the UI thread, using the same marshal-then-click pattern.
        /// </summary>
        public void reportingControl_DoDictatedReportEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoDictatedReportEvent started");
            Logger.Log(100558);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoDictatedReportEvent), new object[] { sender, e });
            }
            else
            {
                btnDictate.DoClick(sender, e);

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoDictatedReportEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        /// <summary>
        /// Replays the Cancel button on the UI thread.
        /// </summary>
        public void reportingControl_DoCancelReportEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoCancelReportEvent started");
            Logger.Log(100559);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoCancelReportEvent), new object[] { sender, e });
            }
            else
            {
                // The form itself, not the original sender, is passed as the click's sender.
                btnCancel.DoClick(this, e);

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoCancelReportEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        /// <summary>
        /// Replays the Addendum button on the UI thread, passing the form as the sender.
        /// </summary>
        public void reportingControl_DoAddendReportEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoAddendReportEvent started");
            Logger.Log(124787);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoAddendReportEvent), new object[] { sender, e });
            }
            else
            {
                btnAddendum.DoClick(this, e);

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoAddendReportEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        /// <summary>
        /// Replays the Apply button on the UI thread, passing the form as the sender.
        /// </summary>
        public void reportingControl_DoApplyReportEvent(Object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoApplyReportEvent started");
            Logger.Log(124788);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoApplyReportEvent), new object[] { sender, e });
            }
            else
            {
                btnApply.DoClick(this, e);

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.reportingControl_DoApplyReportEvent ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        #endregion

        #region Context Aware Recoverable Form
        /// <summary>
        /// Brings the dataset in CurrentContext.DSC up to date just before it is committed. The
        /// steps run in this order: drop one recognition row if a finalize was requested, gather
        /// the speech files when anything changed, register for adaptation, run the SpeechMagic
        /// finalization, and finally let the base form do its own commit preparation. That base
        /// step sees every change made here.
        /// </summary>
        private void ContextAwareDiagnose_BeforeDataCommitted(object sender, EventArgs e)
        {

            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_BeforeDataCommitted started");
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose ContextAwareDiagnose_BeforeDataCommitted started");
            Stopwatch stopWatcher = new Stopwatch();
            stopWatcher.Start();

            try
            {
                Logger.Log(100560);

                // A one-shot flag: it is cleared as soon as it is seen, so the removal below
                // applies to this commit only.
                if (mFinalizeReportBeforeDataSaved)
                {
                    mFinalizeReportBeforeDataSaved = false;

                    // Acts only when recognition rows exist and at least one of them is not
                    // deleted. It then marks just the first non-deleted row as deleted; any other
                    // rows are left untouched.
                    if (CurrentContext.DSC != null && CurrentContext.DSC.dictationDetail != null && CurrentContext.DSC.dictationDetail.RECOGNITION_SM.Count > 0 && !Velneto.LandeTor.r2Common.Word.ReportHelper.IsAllRowsDeleted(CurrentContext.DSC.dictationDetail.RECOGNITION_SM))
                    {
                        int iIndex = Velneto.LandeTor.r2Common.Word.ReportHelper.GetNotDeletedRowIndex(CurrentContext.DSC.dictationDetail.RECOGNITION_SM);
                        CurrentContext.DSC.dictationDetail.RECOGNITION_SM[iIndex].Delete();
                    }
                }

                // Gathering runs when the sound player or the report viewer has changes, or when,
                // in SpeechMagic mode, the DICTATION table holds newly added rows. Select with an
                // empty filter and sort plus DataViewRowState.Added returns only the added rows.
                if (contextAwareSoundPlayer1.HasChanges
                    || contextAwareReportViewer1.HasChanges
                    || (contextAwareReportViewer1.reportingMode == Velneto.LandeTor.ReportingController.ReportingDirector.ReportingMode.SpeechMagic && CurrentContext.DSC.dictationDetail != null && CurrentContext.DSC.dictationDetail.DICTATION.Select(String.Empty, String.Empty, DataViewRowState.Added).Length > 0) )
                {
                    // The gathered result replaces CurrentContext.DSC, so every later step and the
                    // base commit work on the returned dataset.
                    CurrentContext.DSC = ReportingDirector.getInstance().GatherSpeechReportingFilesForSave(CurrentContext.DSC, contextAwareSoundPlayer1.DictationControl.SoundRecorder.filename);
                }

                // Another one-shot flag: it is cleared before registering, so adaptation is
                // registered once per request.
                if (mRegisterForAdaptation)
                {
                    mRegisterForAdaptation = false;
                    ReportingDirector.getInstance().RegisterForAdaptation();
                }

                // Finalization runs after the gather step, so it receives the updated DSC. It
                // needs both a finalized report and the director being in SpeechMagic mode.
                if (ReportFinalized && ReportingDirector.getInstance().reportingMode == ReportingDirector.ReportingMode.SpeechMagic)
                {
                    ReportingDirector.getInstance().SpeechMagicFinalization(CurrentContext.DSC);
                }

                ContextAwareRecoverableForm_BeforeDataCommitted(sender, e);
            }
            finally
            {
                // This sits in finally, so the timing is logged even when a step above throws.
                // ElapsedMilliseconds is read before the stopwatch is stopped.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose ContextAwareDiagnose_BeforeDataCommitted finished and took: " + stopWatcher.ElapsedMilliseconds);
                stopWatcher.Stop();
                stopWatcher = null;
                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareDiagnose_BeforeDataCommitted ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }

        /// <summary>
        /// Checks freshly retrieved data and can abort loading. A study that has interpretation
        /// rows and is not in the approved status can only load if it already has a report. If that
        /// report is not an addendum, it can only load when the addendum mode is "R". Recognition
        /// content found outside SpeechMagic mode requires the user to agree to its removal.
        /// </summary>
        private void ContextAwareDiagnose_OnDataRetrieved(object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_OnDataRetrieved started");
            Logger.Log(100561);

            // Nothing here applies to approved studies or to studies without interpretation rows.
            if (CurrentContext.DSC.ppsDetail != null && CurrentContext.DSC.ppsDetail.INTERPRETATION.Count > 0 && CurrentContext.StatusKey != (decimal)GUIConfiguration.getInstance().ApprovedStatusKey)
            {
                // No report, or an empty REPORT table: the user is told, loading is aborted, and
                // the method returns before the voice recognition check.
                if (CurrentContext.DSC.reportDetail == null || CurrentContext.DSC.reportDetail.REPORT.Count == 0)
                {
                    MessageBoxCS.Show("Report is not created yet for this study. Loading aborted", "Interpretation detected", MessageBoxButtons.OK);
                    AbortLoadData();
                    return;
                }
                else if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Count > 0 && CurrentContext.DSC.reportDetail.REPORT[0].ADDENDUM != "Y")
                {
                    // A non-addendum report blocks loading unless the addendum mode is "R". For
                    // example, with mode "R" the load continues to the voice recognition check
                    // below.
                    if (GUIConfiguration.getInstance().ReportingAddendumMode != "R")
                    {
                        MessageBoxCS.Show("Interpretation detected for this report. Loading aborted", "Interpretation detected", MessageBoxButtons.OK);
                        AbortLoadData();
                        return;
                    }
                }
            }

            // Same test as in the commit path: recognition rows exist and not all of them are
            // deleted.
            if (CurrentContext.DSC.dictationDetail != null && CurrentContext.DSC.dictationDetail.RECOGNITION_SM.Count > 0 && !Velneto.LandeTor.r2Common.Word.ReportHelper.IsAllRowsDeleted(CurrentContext.DSC.dictationDetail.RECOGNITION_SM))
            {
                // In SpeechMagic mode the recognition data is kept and no question is asked.
                if (!(RISShellView.getInstance().mReportingMode == ReportingDirector.ReportingMode.SpeechMagic))
                {
                    DateTime dtStartDialogRecordingShow = DateTime.Now;
                    // Answering Yes marks the first non-deleted recognition row as deleted.
                    // Answering No aborts the load, but the method still runs to its end.
                    DialogResult dResult = MessageBoxCS.Show("Voice recognition format detected. Would you like to continue loading the report. Voice recognition will be removed for this report.", "File Format", MessageBoxButtons.YesNo);

                    if (dResult == DialogResult.Yes)
                    {
                        DateTime dtStartDialogRecordingClosed = DateTime.Now;
                        // The dialog duration is logged only on the Yes path.
                        RISPerformanceLogManager.Log("Dialog - Remove VR", dtStartDialogRecordingShow, dtStartDialogRecordingClosed);

                        int iIndex = Velneto.LandeTor.r2Common.Word.ReportHelper.GetNotDeletedRowIndex(CurrentContext.DSC.dictationDetail.RECOGNITION_SM);
                        // Only one row is marked as deleted, so if several rows are still active
                        // the others remain.
                        CurrentContext.DSC.dictationDetail.RECOGNITION_SM[iIndex].Delete();
                    }
                    else
                    {
                        AbortLoadData();
                    }
                }
            }

            // The early returns above skip this timing entry.
            long lEnd = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareDiagnose_OnDataRetrieved ended, elapsed time {0} ms", (lEnd - lStart)));
        }

        /// <summary>
        /// Undoes what the form placed in the shell while it was active. The reporting tab is only
        /// hidden here, while RemoveRibbonReportingTab removes it. The report control is hidden,
        /// the active document is cleared, the diagnostic print entry is removed, and the event
        /// handlers are detached. Then the base deactivation runs.
        /// </summary>
        private void ContextAwareDiagnose_Deactivate(object sender, EventArgs e)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_Deactivate started");
            Logger.Log(100562);

            // The toolbar manager belongs to the shell singleton, so the tabs and tools changed
            // here are shared with the rest of the application.
            UltraToolbarsManager myManager = RISShellView.getInstance().ShellUltraToolBarsManager;

            //if it is present, hide the tab in the ribbon
            if (myManager.Ribbon.Tabs.Exists(myReportingTabKey))
                myManager.Ribbon.Tabs[myReportingTabKey].Visible = false;


            contextAwareReportViewer1.ShowReportControl(false);

            // Clears the director's active document so reporting actions no longer target this
            // form's report.
            ReportingDirector.getInstance().SetActiveDocument(null);


            // The diagnostic report item is removed from the classic print menu. Its ribbon tool
            // is then looked up by the same name.
            RISShellView.getInstance().printToolStripMenuItem.DropDownItems.Remove(toolStripMenuItemDiagnosticReport);
            ToolBase foundToolBase = RISShellView.getInstance().FindToolByKey(toolStripMenuItemDiagnosticReport.Name);
            // If the tool exists, its click handler is detached first. The tool is then removed
            // both from the manager and from the first group of the "tabPrint" tab.
            if (foundToolBase != null)
            {
                (foundToolBase as ButtonTool).ToolClick -= new ToolClickEventHandler(toolStripMenuItemDiagnosticReport_Click);
                RISShellView.getInstance().ShellUltraToolBarsManager.Tools.Remove(foundToolBase);
                RISShellView.getInstance().ShellUltraToolBarsManager.Ribbon.Tabs["tabPrint"].Groups[0].Tools.Remove(foundToolBase);
            }

            BeforeContextChanged -= ContextAwareDiagnose_BeforeContextChanged;
            // The data window container's inner control can be null, and then there is no
            // TabChanged subscription to remove.
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            }

            splitContainer2.SizeChanged -= splitContainer2_SizeChanged;
            // Handlers are detached by event name. A new delegate for the same method on the same
            // form compares equal to the one that was attached, so each name and handler must
            // match its subscription exactly or the handler stays attached.
            EventHelper.UnRegisterEvent(contextAwareSoundPlayer1.DictationControl.SoundRecorder, "Updated", new SoundRecorder.UpdateEventHandler(SoundRecorder_Updated));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "DictatedReportEvent", new System.EventHandler(reportingControl_DoDictatedReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "CancelReportEvent", new System.EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "OKReportEvent", new System.EventHandler(reportingControl_DoOKReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "ApplyReportEvent", new System.EventHandler(reportingControl_DoApplyReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "TogglePressedEvent", new System.EventHandler(reportingControl_DoTogglePressedEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignReportEvent", new System.EventHandler(reportingControl_DoSignReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignOneReportEvent", new System.EventHandler(reportingControl_DoSignOneReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignOneNextReportEvent", new System.EventHandler(reportingControl_DoSignOneNextReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignTwoReportEvent", new System.EventHandler(reportingControl_DoSignTwoReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignTwoNextReportEvent", new System.EventHandler(reportingControl_DoSignTwoNextReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignThreeReportEvent", new System.EventHandler(reportingControl_DoSignThreeReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignThreeNextReportEvent", new System.EventHandler(reportingControl_DoSignThreeNextReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "DictatedNextEvent", new System.EventHandler(ReportingDirector_DoDictatedNextEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "SignNextReportEvent", new System.EventHandler(ReportingDirector_DoSignNextReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "PreviousReportEvent", new System.EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "NextReportEvent", new System.EventHandler(ReportingDirector_DoNextReportEvent));
            EventHelper.UnRegisterEvent(aSignatureControl, "SignatureVerifiedChanged", new System.EventHandler(aSignatureControl_SignatureVerifiedChanged));
            // The report viewer's DataChanged event is bound to the same handler as
            // SignatureVerifiedChanged, so both are detached with that handler.
            EventHelper.UnRegisterEvent(contextAwareReportViewer1, "DataChanged", new System.EventHandler(aSignatureControl_SignatureVerifiedChanged));

            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "BeforeRecording", new System.EventHandler(ReportingDirector_BeforeRecordingEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "BeforeStopRecording", new System.EventHandler(ReportingDirector_BeforeStopRecordingEvent));

            // The base deactivation runs after this form's own cleanup.
            ContextAwareRecoverableForm_Deactivate(sender, e);
            // Recording is turned back on at the director only when the report was finalized.
            if(mReportFinalized)
            {
                ReportingDirector.getInstance().AllowRecording = true;
            }

            // Hides the dictation tooltip only if it exists and is still active.
            if (dictationExitsToolTip != null && dictationExitsToolTip.Active)
            {
                this.dictationExitsToolTip.Hide(RISShellView.getInstance());
            }

            long lEnd = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareDiagnose_Deactivate ended, elapsed time {0} ms", (lEnd - lStart)));
        }

        /// <summary>
        /// Decides whether a shell request refers to the context this form shows. If ContextMember
        /// is empty or names no RISContext property, the context test stays true and only the base
        /// check decides. Otherwise the named property of both contexts is compared, and a null
        /// request context counts as different. A request also matches when its PPS key is one of
        /// this report's linked reports, or when both contexts share the same non-zero LinkedID.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.MatchesRISShellRequest started");

            PropertyInfo memberInfo = null;
            bool isSameContext = true;

            if (this.ContextMember != "")
            {
                // Reflection looks up a public instance property by name; an unknown name yields
                // null.
                memberInfo = typeof(RISContext).GetProperty(this.ContextMember);
            }

            if (memberInfo != null)
            {
                isSameContext = false;
                if (aContext != null)
                {
                    object memberValue = memberInfo.GetValue(this.mContext, null);
                    object newValue = memberInfo.GetValue(aContext, null);
                    // Compares the stored value with the requested one through Equals, so boxed
                    // values of the same type and number count as equal.
                    isSameContext = memberValue.Equals(newValue);
                }
                if (aContext != null)
                {
                    // Rows.Contains searches by the primary key of LINKED_REPORT, so that table
                    // needs a primary key defined.
                    if (mContext.DSC.ppsDetail.LINKED_REPORT.Rows.Contains(aContext.PPSKEY))
                    {
                        isSameContext = true;
                    }
                    else if (mContext.LinkedID != 0 && mContext.LinkedID == aContext.LinkedID)
                    {
                        isSameContext = true;
                    }
                    else
                    {
                        // Falls back to scanning every linked row by its PPS_KEY column, stopping
                        // at the first match.
                        for (int i = 0; i < mContext.DSC.ppsDetail.LINKED_REPORT.Count; i++)
                        {
                            // Added rows have no Original version and deleted rows have no Current
                            // version. Added rows are therefore read from Current and all other
                            // rows from Original, which holds the key as it was when loaded.
                            if (mContext.DSC.ppsDetail.LINKED_REPORT[i].RowState == System.Data.DataRowState.Added)
                            {
                                if (mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", DataRowVersion.Current].Equals(aContext.PPSKEY))
                                {
                                    isSameContext = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", DataRowVersion.Original].Equals(aContext.PPSKEY))
                                {
                                    isSameContext = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            long lEnd = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.MatchesRISShellRequest ended, elapsed time {0} ms", (lEnd - lStart)));
            // Both the base check and the context test must pass.
            return base.MatchesRISShellRequest(aCompareCriteria) && isSameContext;
        }

        #endregion

        /// <summary>
        /// When loading is aborted, the form removes its reporting tab and tools from the shared
        /// ribbon.
        /// </summary>
        protected override void _AbortSafely()
        {
            RemoveRibbonReportingTab();
        }

        /// <summary>
        /// Removes this form's reporting tab from the shell ribbon, then removes each listed tool.
        /// A tool's key is the base name with this form's ribbon suffix appended, for example
        /// "Report" followed by myRibbonSuffix. Keys that do not exist are skipped, so calling the
        /// method twice is harmless.
        /// </summary>
        public void RemoveRibbonReportingTab()
        {
            long lStart = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.RemoveRibbonReportingTab started");

            UltraToolbarsManager myManager = RISShellView.getInstance().ShellUltraToolBarsManager;

            //if it is present, remove the tab from the ribbon
            if (myManager.Ribbon.Tabs.Exists(myReportingTabKey))
                myManager.Ribbon.Tabs.Remove(myReportingTabKey);

            //remove Tools
            string[] toolKeys = { "ReporintHelper", "Reject", "Dictation", "Report", "ExamDone", "Conference", "ChangePPS", "ChangeCredentials", "CriticalResult", "ImageCapture", "SpeechAccuracyTrainer", "PersonalLexiconManager" };

            Infragistics.Win.UltraWinToolbars.ToolBase myTool = null;

            // Each key is checked with Exists before it is removed, so a missing tool never causes
            // a failed lookup.
            foreach (string toolKey in toolKeys)
            {
                if (myManager.Tools.Exists(toolKey + this.myRibbonSuffix))
                {
                    myTool = myManager.Tools[toolKey + this.myRibbonSuffix];
                    myManager.Tools.Remove(myTool);
                }
            }

            long lEnd = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.RemoveRibbonReportingTab ended, elapsed time {0} ms", (lEnd - lStart)));
        }

        /// <summary>
        /// Detaches every CachableDWContainer found under the reporting helper proxy's target. It
        /// does nothing, and logs nothing, when the proxy or its target is null.
        /// </summary>
        public void RemoveDWCFromReportingHelperDataWindowProxy()
        {
            if (this.reportingHelperDataWindowProxy1 != null && reportingHelperDataWindowProxy1.Target != null)
            {
                long lStart = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.RemoveDWCFromReportingHelperDataWindowProxy started");
                // Matches are collected first and removed afterwards, so removing a control cannot
                // disturb the enumeration in progress.
                List<Control> controlsToRemove = new List<Control>();
                foreach (Control myControl in Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(this.reportingHelperDataWindowProxy1.Target))
                {
                    if (myControl is Velneto.LandeTor.DataWindow.DataWindowBase.CachableDWContainer)
                    {
                        controlsToRemove.Add(myControl);
                    }
                }
                foreach (Control myControl in controlsToRemove)
                {
                    // Each container is removed from whichever parent currently holds it, which
                    // need not be the proxy target itself.
                    myControl.Parent.Controls.Remove(myControl);
                }

                long lEnd = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.RemoveDWCFromReportingHelperDataWindowProxy ended, elapsed time {0} ms", (lEnd - lStart)));
            }
        }
    }
}
