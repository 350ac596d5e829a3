/*
 * Partial of the diagnose form that runs when the form is activated. The Activated handler sets up
 * the shell's print ribbon button and menu item, moves the patient history control into the shell,
 * makes this study's report the active document in ReportingDirector, and subscribes to reporting,
 * signature and recording events. Most reporting events are forwarded, on the UI thread, as clicks
 * on this form's own navigation and sign buttons. A warning tooltip about an existing dictation
 * shares its timing through dictationExitsToolTip and tickWhenDictationExistTooltipDisplayed.
 * Refresh forces a report redraw by nudging the splitter.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.DictationControl;
using System.Xml.XPath;
using System.Collections.Generic;
using Infragistics.Win.UltraWinStatusBar;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.UniqueLayout;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.Lib.Exceptions;
using Infragistics.Win.UltraWinToolbars;
using System.Threading.Tasks;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
    {
        /// <summary>
        /// Replaces the Ris Shell Reporting Right Side with ReportingComponents Right Side.
        /// </summary>
        public void InsertRISShellViewPHToDiagnose()
        {
            // Runs from the Activated handler after the ribbon and authorization setup, and just
            // before the report is made the active document.
            UniqueLayoutManager.SavingLayoutLogger.Debug("InsertRISShellViewPHToCreateEditReport start");
            try {
                // Study opened from the Performance Test Tool 
                // was not loading when closed from the test tool form.
                if ( mIsFormClosing )
                {
                    // Returning here skips the closing "end" Debug log as well, because that log
                    // sits after the try block and not in a finally.
                    return;
                }

                // The patient history control is about to be re-parented into the shell, so this
                // form's own dock pane for it is closed first.
                this.ultraDockManager1.PaneFromControl(this.pnlForPatientHistory).Closed = true;

                // Avoid amending Patient History Panel if already added.
                if (RISShellView.getInstance().patientHistoryContainer1.Controls.Count > 0 &&
                    !RISShellView.getInstance().patientHistoryContainer1.Controls.Contains(mPatientHistoryControl) )
                {
                    RISShellView.getInstance().patientHistoryContainer1.Controls.Clear();
                }

                // Fill docking makes the history control take the whole shell container, whatever
                // its size.
                RISShellView.getInstance().patientHistoryContainer1.Controls.Add(mPatientHistoryControl);//Insert the patient history in the created edit reporting panel.
                mPatientHistoryControl.Dock = DockStyle.Fill;

                // The pane is reopened only when it is closed. IgnorePatientHistoryChanges is set
                // true just for the reopen and reset right after it, so the flag stays true only
                // for that one assignment.
                if (RISShellView.getInstance().ultraDockManager1.PaneFromControl(RISShellView.getInstance().patientHistoryContainer1).Closed)
                {
                    RISShellView.getInstance().IgnorePatientHistoryChanges = true;
                    RISShellView.getInstance().ultraDockManager1.PaneFromControl(RISShellView.getInstance().patientHistoryContainer1).Closed = false;
                    RISShellView.getInstance().IgnorePatientHistoryChanges = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged to the layout logger and to Logger and is not rethrown, so
                // activation goes on with the history panel possibly unchanged.
                UniqueLayoutManager.SavingLayoutLogger.Error(String.Format("InsertRISShellViewPHToCreateEditReport failed - message: {0}", ex.Message));
                UniqueLayoutManager.SavingLayoutLogger.Error(String.Format("InsertRISShellViewPHToCreateEditReport failed - Stack Trace: {0}", ex.StackTrace));
                Logger.Log(123699, ex.ToString() + "Layout problem");
            }
            UniqueLayoutManager.SavingLayoutLogger.Debug("InsertRISShellViewPHToCreateEditReport end");
        }

        /// <summary>
        /// Activated handler that builds the form's shell integration each time it is activated.
        /// Steps before the DSC check also run when the context has no DSC. After it, the order
        /// matters: the active document must be set before the Report-Status lookup, and
        /// ContextAwareRecoverableForm_Activated runs only after this form's own setup. Elapsed
        /// time goes to the performance logger when Debug is on.
        /// </summary>
        public void ContextAwareDiagnose_Activated(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_Activated started");
            Logger.Log(100549);
            var tm = RISShellView.getInstance().ShellUltraToolBarsManager;
            // The reporting ribbon tab is made visible only if the shell has a tab with this key;
            // otherwise the indexer would be used on a missing key.
            if (tm.Ribbon.Tabs.Exists(myReportingTabKey))
            {
                tm.Ribbon.Tabs[myReportingTabKey].Visible = true;
            }
            // With no DSC in the context, the handler stops here, so no report, events or tooltip
            // are set up.
            if (CurrentContext.DSC == null) return;
            contextAwareReportViewer1.ShowReportControl(true);

            // The diagnostic report menu item is added to the shell's print drop-down on each
            // activation.
            RISShellView.getInstance().printToolStripMenuItem.DropDownItems.Add(toolStripMenuItemDiagnosticReport);

            // The ribbon button is built only when no tool with the menu item's name exists yet in
            // the shell's tools manager, so repeated activations reuse the button made the first
            // time.
            if (RISShellView.getInstance().ShellUltraToolBarsManager.Tools.IndexOf(toolStripMenuItemDiagnosticReport.Name) == -1)
            {

                RISShellView.getInstance().ShellUltraToolBarsManager.Tools.Add(new Infragistics.Win.UltraWinToolbars.ButtonTool(toolStripMenuItemDiagnosticReport.Name));
                // The button goes into the first group of the "tabPrint" ribbon tab. It is cast
                // with "as", so the lines below rely on AddTool returning a ButtonTool.
                Infragistics.Win.UltraWinToolbars.ButtonTool newButton = RISShellView.getInstance().ShellUltraToolBarsManager
                    .Ribbon.Tabs["tabPrint"].Groups[0].Tools.AddTool(toolStripMenuItemDiagnosticReport.Name) as Infragistics.Win.UltraWinToolbars.ButtonTool;
                newButton.SharedProps.Caption = toolStripMenuItemDiagnosticReport.Text;
                newButton.SharedProps.AccessibleName = "UI.Navigation.MenuItems.Print.DiagnosticReport";
                newButton.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
                var largeResource = Properties.Resources.PrintDiagnosticReport;
                newButton.InstanceProps.AppearancesLarge.Appearance.Image = largeResource;
                // SecureControl is given the finished button, so it sees the caption, accessible
                // name and image already set.
                AuthorizationManager.SecureControl(newButton); //unique layout
                newButton.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(toolStripMenuItemDiagnosticReport_Click);
            }

            // Any level below FullAccess disables the reporting helper in both the menu and the
            // ribbon. Nothing in this handler enables them again.
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.ReportingHelper.OpenForm") != EnumAppAuth.FullAccess)
            {
                toolStripMenuItemReporintHelper.Enabled = false;
                ribbonToolReporintHelper.SharedProps.Enabled = false;
            }

            InsertRISShellViewPHToDiagnose();

            try
            {
                // Registers this study with ReportingDirector, using the PPSKEY text as the
                // document key together with this form's sound recorder, reporting system and
                // context.
                ReportingDirector.getInstance().SetActiveDocument(CurrentContext.PPSKEY.ToString(),
                    contextAwareSoundPlayer1.DictationControl.SoundRecorder, contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem, CurrentContext);

                var fieldList = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldByName("Report-Status");

                // The flag is only ever set true here. A document with no "Report-Status" field
                // leaves it at whatever value it already had.
                if (fieldList.Count > 0) m_bReportStatusFieldExists = true;
            }
            catch (AbortLoadStudyException ex)
            {
                // When the study load is aborted, the user sees the message and AbortLoad is set.
                // Control then falls through to the event registrations below.
                MessageBoxCS.Show(ex.Message);
                AbortLoad = true;

                // The release and close are posted through BeginInvoke from a worker task, so they
                // run on the UI thread only after this Activated call has returned, not from
                // inside it.
                new Task(() => this.BeginInvoke(new Action(() =>
                {
                    ReleaseControls();
                    this.Close();
                }))).Start();
            }

            // Updates from the recorder are listened to only when side-by-side reporting is not
            // available to the user and the recorder holds no audio yet (stream length 0).
            if (!ReportingModeHelper.IsSideBySideReportingAvailableForUser() && contextAwareSoundPlayer1.DictationControl.SoundRecorder.streamLength == 0)
                EventHelper.RegisterEvent(contextAwareSoundPlayer1.DictationControl.SoundRecorder, "Updated", new SoundRecorder.UpdateEventHandler(SoundRecorder_Updated));
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));

            // The following registrations go through EventHelper on events named on the
            // ReportingDirector type. Their handlers mostly forward each event to a button click
            // on this form.
            EventHelper.RegisterEvent(typeof(ReportingDirector), "DictatedReportEvent", new EventHandler(reportingControl_DoDictatedReportEvent)); //Register to get info about DictatedNext

            EventHelper.RegisterEvent(typeof(ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "OKReportEvent", new EventHandler(reportingControl_DoOKReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "ApplyReportEvent", new EventHandler(reportingControl_DoApplyReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "TogglePressedEvent", new EventHandler(reportingControl_DoTogglePressedEvent));

            EventHelper.RegisterEvent(typeof(ReportingDirector), "SignReportEvent", new EventHandler(reportingControl_DoSignReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "SignOneReportEvent", new EventHandler(reportingControl_DoSignOneReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "SignOneNextReportEvent", new EventHandler(reportingControl_DoSignOneNextReportEvent));
            EventHelper.RegisterEvent(typeof (ReportingDirector), "SignTwoReportEvent", new EventHandler(reportingControl_DoSignTwoReportEvent));
            EventHelper.RegisterEvent(typeof (ReportingDirector), "SignTwoNextReportEvent", new EventHandler(reportingControl_DoSignTwoNextReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "SignThreeReportEvent", new EventHandler(reportingControl_DoSignThreeReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "SignThreeNextReportEvent", new EventHandler(reportingControl_DoSignThreeNextReportEvent));

            EventHelper.RegisterEvent(typeof(ReportingDirector), "ShowDataWindowEvent", new EventHandler(reportingControl_DoShowDataWindowEventEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "ShowReportEvent", new EventHandler(reportingControl_DoDoShowReportEventEvent));

            EventHelper.RegisterEvent(typeof(ReportingDirector), "AddendReportEvent", new EventHandler(reportingControl_DoAddendReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "DictatedNextEvent", new EventHandler(ReportingDirector_DoDictatedNextEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "SignNextReportEvent", new EventHandler(ReportingDirector_DoSignNextReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
            EventHelper.RegisterEvent(this.aSignatureControl, "SignatureVerifiedChanged", new EventHandler(aSignatureControl_SignatureVerifiedChanged));
            // An edit of the report (an addendum written) changes what may be signed, as a signature does.
            EventHelper.RegisterEvent(contextAwareReportViewer1, "DataChanged", new EventHandler(aSignatureControl_SignatureVerifiedChanged));

            // Recording start and stop events switch flowLayoutPanel1 off and on while recording
            // is in progress.
            EventHelper.RegisterEvent(typeof(ReportingDirector), "BeforeRecording", new EventHandler(ReportingDirector_BeforeRecordingEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "BeforeStopRecording", new EventHandler(ReportingDirector_BeforeStopRecordingEvent));

            mFormLoaded = false;
            mFormLoaded = true;
            // ReDraw is skipped when ReportingDirector has no reporting system, for example after
            // an aborted load.
            if (ReportingDirector.getInstance().ReportingSystem != null)
                ReportingDirector.getInstance().ReportingSystem.ReDraw();
            if (!RISShellView.getInstance().reportingHelper.Visible)
                RISShellView.getInstance().ReportingHelperHandler(this, null); //force showing of reporting helper if it isn't already
            ReportingDirector.getInstance().TreeBaseDrawObjects(); //Force a redraw of the Reporting Helpers Tree
            // Called directly with a null EventArgs to set the splitter distance now, without
            // waiting for a real resize.
            splitContainer2_Resize(this, null); //Setting the split container distance.
            // The popup needs three things: the action parameter is present, its value equals
            // "true" in any letter case (both sides are lowered, so "True" and "TRUE" match), and
            // the user preference allows it.
            if (RisActionParams.ContainsKey("AutoPopupOrderScanRequisition"))
            {
                if (RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == Boolean.TrueString.ToLower())
                {
                    if (UserPreferenceContainer.getInstance().AutoPopupScannedOrderRequisition)
                    {
                        // Subscribing before AutoPopupScannedOrder lets
                        // ContextAwareDiagnose_ScanDocumentLoaded handle the document it loads.
                        ScanDocumentLoaded += ContextAwareDiagnose_ScanDocumentLoaded;
                        AutoPopupScannedOrder();
                    }
                }
            }
            // A finalized report turns recording off in ReportingDirector. This handler never
            // turns it back on.
            if (mReportFinalized)
            {
                ReportingDirector.getInstance().AllowRecording = false;
            }

            ContextAwareRecoverableForm_Activated(sender, e);

            // The 5000 ms duration is what ContextAwareDiagnose_ScanDocumentLoaded measures
            // against when it shows the tooltip again.
            if (GUIConfiguration.getInstance().ShowExistingDictationWarningOnStatusKeys.Contains(CurrentContext.StatusKey))
            {
                // bring up tooltip warning of existing dictation to user , if proper config exists and study has dictation 
                SetDictationExistTooltip(5000);
            }

            // The user's ModalityScheduleGroupKey is written only when it differs from
            // SchedulingSettingsState.
            if (UserContext.getInstance().ModalityScheduleGroupKey != SchedulingSettingsState.ModalityScheduleGroupKey)
            {
                UserContext.getInstance().ModalityScheduleGroupKey = SchedulingSettingsState.ModalityScheduleGroupKey;
            }

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.ContextAwareDiagnose_Activated ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        /// <summary>
        /// Re-enables the panel that ReportingDirector_BeforeRecordingEvent turned off. Calls from
        /// another thread are posted to the UI thread and return at once.
        /// </summary>
        private void ReportingDirector_BeforeStopRecordingEvent(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingDirector_BeforeStopRecordingEvent), new object[] { sender, e });
                return;
            }

            this.flowLayoutPanel1.Enabled = true;
        }

        /// <summary>
        /// Turns flowLayoutPanel1 off as recording is about to start. It stays off until the stop
        /// event arrives.
        /// </summary>
        private void ReportingDirector_BeforeRecordingEvent(object sender, EventArgs e)
        {
            this.flowLayoutPanel1.Enabled = false;
        }

        /// <summary>
        /// Runs after an auto-popup scanned order has loaded. It shows the dictation warning again
        /// only if the first one went up less than 4000 ms ago, so the two together last about 5000
        /// ms.
        /// </summary>
        private void ContextAwareDiagnose_ScanDocumentLoaded(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_ScanDocumentLoaded started");
            if (InvokeRequired)
            {
                // Off the UI thread, the same method is re-run through the shell's synchronous
                // Invoke, and the nested call does the work. Both calls write their own start and
                // end performance logs.
                RISShellView.getInstance().Invoke(new Action(() => ContextAwareDiagnose_ScanDocumentLoaded(sender, e)));
            }
            else if (GUIConfiguration.getInstance().ShowExistingDictationWarningOnStatusKeys.Contains(CurrentContext.StatusKey))
            {
                // Worked example: if the tooltip went up 1500 ms ago, the elapsed value is 1500,
                // which is under 4000. It is shown again for 5000 − 1500 = 3500 ms. At 4000 ms or
                // more, nothing is shown.
                int tickCountSinceLastTooltip = Environment.TickCount - tickWhenDictationExistTooltipDisplayed;
                if (tickCountSinceLastTooltip < 4000) // we dont want to not display the tooltip at all, but if its been displayed recently dont worry about the dupe
                {
                    // bring up tooltip warning of existing dictation to user , if proper config exists and study has dictation 
                    dictationExitsToolTip = null;
                    // The field is cleared first because SetDictationExistTooltip builds a new
                    // tooltip only when the field is null.
                    SetDictationExistTooltip(5000 - tickCountSinceLastTooltip);
                }
            }
            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.ContextAwareDiagnose_ScanDocumentLoaded ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        /// <summary>
        /// Shows the "Dictation Exists" warning for the given number of milliseconds. It does so
        /// only for an editable form (neither ViewOnly nor ReadOnly) whose recorder already holds
        /// audio. If the player, control or recorder is null, the null-conditional chain compares
        /// null with 0, which is false, so nothing is shown.
        /// </summary>
        private void SetDictationExistTooltip(int duration)
        {
            if (!ViewOnly &&
#pragma warning disable CS0612 // Type or member is obsolete
                !ReadOnly &&
#pragma warning restore CS0612 // Type or member is obsolete
                contextAwareSoundPlayer1?.DictationControl?.SoundRecorder?.streamLength > 0)
            {
                // Only one tooltip is created while the field holds one; callers clear the field
                // to force a fresh one.
                if (dictationExitsToolTip == null)
                {
                    int startTickCount = Environment.TickCount;
                    if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.SetDictationExistTooltip started");

                    // The blank lines and trailing spaces around the translated text pad the
                    // balloon.
                    string toolMessage = Environment.NewLine +
                                    Environment.NewLine +
                                    GUIIntercept.ApplyTranslation("Warning, there is an existing dictation for this study.") + "    " +
                                    Environment.NewLine + " " +
                                    Environment.NewLine + " ";

                    dictationExitsToolTip = new ToolTip();
                    dictationExitsToolTip.UseFading = true;
                    dictationExitsToolTip.UseAnimation = true;
                    dictationExitsToolTip.ShowAlways = true;
                    dictationExitsToolTip.InitialDelay = 0;
                    dictationExitsToolTip.AutomaticDelay = 0;
                    dictationExitsToolTip.ToolTipIcon = ToolTipIcon.Warning;
                    dictationExitsToolTip.ToolTipTitle = GUIIntercept.ApplyTranslation("Dictation Exists");
                    var parent = RISShellView.getInstance();
                    parent.Focus(); // forces the tooltip to appear near the form 
                    // Placed relative to the shell: x is half its width minus 125, y is half its
                    // height. For a 1280×1024 shell that gives (515, 512).
                    dictationExitsToolTip.Show(toolMessage, parent, (parent.Width / 2) - 125, parent.Height / 2, duration);

                    // This timestamp is what ContextAwareDiagnose_ScanDocumentLoaded subtracts
                    // from to decide whether to show the tooltip again.
                    tickWhenDictationExistTooltipDisplayed = Environment.TickCount;
                    int finishTickCount = Environment.TickCount;
                    if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.SetDictationExistTooltip ended, elapsed time {finishTickCount - startTickCount} ms");
                }
            }
        }

        /// <summary>
        /// Forces the reporting control to redraw by moving the splitter one pixel and back, behind
        /// a loading screen. Because it is declared with "new", calls through a Control or Form
        /// reference reach the base Refresh, not this one.
        /// </summary>
        public new void Refresh()
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.Refresh started");
            // The Tag string is read elsewhere during the loading screen and is reset to null at
            // the end.
            this.Tag = "NoBWNoSuspendLayoutNoPatientIdentification";
            this.HideWithLoadingScreen();

            // The resize and splitter-moved handlers are detached so the one-pixel nudge does not
            // run their layout logic. They are attached again after the try, whether or not it
            // threw.
            splitContainer2.Resize -= splitContainer2_Resize;
            splitContainer2.SplitterMoved -= splitContainer2_SplitterMoved;
            bool lHasTheSplitterWasFixed = splitContainer2.IsSplitterFixed;
            // The splitter's fixed state is saved, cleared for the nudge, and restored inside the
            // try once the nudge has finished.
            if (lHasTheSplitterWasFixed) splitContainer2.IsSplitterFixed = false; 
            try
            {
                splitContainer2.SplitterDistance++; // must be a change otherwise ReportingControl doesn't redraw for some reason.
                splitContainer2.SplitterDistance--; // put back to what it was
                if (lHasTheSplitterWasFixed) splitContainer2.IsSplitterFixed = true;
            }
            catch (Exception ex)
            {
                // A failed nudge is only logged, so the loading screen is still removed below.
                Logger.Log(123699, ex.ToString() + "Layout problem");
            }
            splitContainer2.Resize += splitContainer2_Resize;
            splitContainer2.SplitterMoved += splitContainer2_SplitterMoved;
            this.RemoveLoadingScreen();
            this.Tag = null;
            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.Refresh ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        /// <summary>
        /// Switching a tab in the data window container re-runs the split distance calculation,
        /// with a null EventArgs.
        /// </summary>
        private void mDWCC_TabChanged(object sender, EventArgs e)
        {
            splitContainer2_Resize(sender, null);
        }

        /// <summary>
        /// This handler and the ones after it share one pattern. They log and write a start entry,
        /// then, off the UI thread, post themselves through BeginInvoke and return. The posted call
        /// logs again, so start entries and Logger codes appear twice while the end entry appears
        /// once. On the UI thread they click the matching button on this form.
        /// </summary>
        public void ReportingDirector_DoNextReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ReportingDirector_DoNextReportEvent started");
            Logger.Log(100550);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ReportingDirector_DoNextReportEvent), new object[] { sender, e });
                return;
            }
            // Next goes to btnNext, so it goes through the same path as the on-form button.
            btnNext.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.ReportingDirector_DoNextReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void ReportingDirector_DoPreviousReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ReportingDirector_DoPreviousReportEvent started");
            Logger.Log(100551);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ReportingDirector_DoPreviousReportEvent), new object[] { sender, e });
                return;
            }
            // Previous goes to btnPrevious.
            btnPrevious.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.ReportingDirector_DoPreviousReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void ReportingDirector_DoSignNextReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ReportingDirector_DoSignNextReportEvent started");
            Logger.Log(100552);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ReportingDirector_DoSignNextReportEvent), new object[] { sender, e });
                return;
            }
            // Sign-next goes to btnSignNext, the same button the SignOneNext event uses.
            btnSignNext.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.ReportingDirector_DoSignNextReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void ReportingDirector_DoDictatedNextEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ReportingDirector_DoDictatedNextEvent started");
            Logger.Log(100553);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ReportingDirector_DoDictatedNextEvent), new object[] { sender, e });
                return;
            }
            // Dictated-next goes to btnDictateNext.
            btnDictateNext.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.ReportingDirector_DoDictatedNextEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void reportingControl_DoSignReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoSignReportEvent started");
            Logger.Log(100555);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoSignReportEvent), new object[] { sender, e });
                return;
            }

            // A plain sign goes to btnSign.
            btnSign.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.reportingControl_DoSignReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        /// <summary>
        /// SignOne runs the same btnSign click and logs the same code as the plain sign event, so
        /// the two can't be told apart from these calls.
        /// </summary>
        public void reportingControl_DoSignOneReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoSignOneReportEvent started");
            Logger.Log(100555);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoSignOneReportEvent), new object[] { sender, e });
                return;
            }

            btnSign.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.reportingControl_DoSignOneReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void reportingControl_DoSignOneNextReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoSignOneNextReportEvent started");
            Logger.Log(100555);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoSignOneNextReportEvent), new object[] { sender, e });
                return;
            }

            // SignOneNext reuses btnSignNext, the same button
            // ReportingDirector_DoSignNextReportEvent clicks.
            btnSignNext.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.reportingControl_DoSignOneNextReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void reportingControl_DoSignTwoReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoSignTwoReportEvent started");
            Logger.Log(100552);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoSignTwoReportEvent), new object[] { sender, e });
                return;
            }

            // The second signature level goes to btnSign2.
            btnSign2.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.reportingControl_DoSignTwoReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void reportingControl_DoSignTwoNextReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoSignTwoNextReportEvent started");
            Logger.Log(100552);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoSignTwoNextReportEvent), new object[] { sender, e });
                return;
            }

            // Sign-two-and-next goes to btnSign2Next.
            btnSign2Next.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.reportingControl_DoSignTwoNextReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }

        public void reportingControl_DoSignThreeReportEvent(object sender, EventArgs e)
        {
            int startTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.reportingControl_DoSignThreeReportEvent started");
            Logger.Log(100552);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoSignThreeReportEvent), new object[] { sender, e });
                return;
            }

            // The third signature level goes to btnSign3.
            btnSign3.DoClick(sender, e);

            int finishTickCount = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug($"ContextAwareDiagnose.reportingControl_DoSignThreeReportEvent ended, elapsed time {finishTickCount - startTickCount} ms");
        }
    }
}
