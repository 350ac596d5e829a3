/*
 * Builds a Reporting tab on the shell's shared ribbon and routes each of its tools to this form's
 * existing menu-item handlers. It also sets the form's scheduling filter, closes the patient
 * history pane when the form is shown, and cleans up on close and dispose. AddReportingTabToRibbon
 * registers every tool on the shell-wide toolbar manager under a key ending in this form's ribbon
 * suffix, so one manager can hold tools for several forms. Each ToolClick handler forwards to a
 * menu-item handler with null sender and arguments. Dispose detaches the event handlers the form
 * registered, tears down the reporting helper container, and then lets the base class finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using AppointmentCalendar = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose : ContextAwareRecoverableForm 
    {
        /// <summary>
        /// Adds the Reporting tab, its group and all its tools to the shell's ribbon, and logs how
        /// long this took when debug performance logging is on.
        /// </summary>
        private void AddReportingTabToRibbon()
        {
            // Environment.TickCount is a millisecond counter, so start and end bracket the
            // method's running time.
            int start = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.AddReportingTabToRibbon started");
            //add our new stuff to the ShellView's dynamic ribbon
            UltraToolbarsManager manager = RISShellView.getInstance().ShellUltraToolBarsManager;

            // make sure that this form doesn't already exist in the ribbon
            if (manager.Ribbon.Tabs.Exists(this.myReportingTabKey))
                return;

            // The existence check just above returns early for a tab key that is already present,
            // so a repeated call adds nothing. Every tool key below ends in the same suffix, so
            // without that check a second pass would register the same keys again.
            RibbonTab newTab = manager.Ribbon.Tabs.Add(this.myReportingTabKey);
            newTab.Caption = "Reporting";
            // The tab carries this tag string and the tab is passed to
            // AuthorizationManager.SecureControl below. The tab caption is a fixed string, while
            // the group caption passes through GUIIntercept.ApplyTranslation.
            newTab.Settings.Tag = "UI.PPS.ReportingMenu";
            RibbonGroup newGroup = newTab.Groups.Add("Reporting" + this.myRibbonSuffix);
            newGroup.Caption = GUIIntercept.ApplyTranslation("Reporting");
            AuthorizationManager.SecureControl(newTab);

            // Every tool follows the same two steps. First the tool is created in manager.Tools
            // under its key, then an instance is placed on the ribbon by calling AddTool with that
            // key. With a suffix of "_A", for example, the key here is "ReporintHelper_A". Caption
            // and accessible name are set through SharedProps, while ribbon size and image are set
            // through InstanceProps.
            string toolKey = "ReporintHelper" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            // The `as` cast matches because the tool registered under this key was just created as
            // a ButtonTool.
            ribbonToolReporintHelper = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolReporintHelper.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.ReportHelper";
            ribbonToolReporintHelper.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolReporintHelper.SharedProps.Caption = "Reporting Helper";
            Object imageLarge = Properties.Resources.ReportingHelper_f;
                ribbonToolReporintHelper.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            // Each tool is passed to SecureControl after its accessible name, caption and image
            // have been set.
            AuthorizationManager.SecureControl(ribbonToolReporintHelper);
            ribbonToolReporintHelper.ToolClick += ToolButton_ToolClick;

            toolKey = "Reject" + this.myRibbonSuffix;
            // Reject/Reset is a popup menu rather than a button and gets no ToolClick handler. Its
            // actions come from the three buttons added to its own Tools collection below.
            manager.Tools.Add(new PopupMenuTool(toolKey));
            ribbonToolReject = newGroup.Tools.AddTool(toolKey) as PopupMenuTool;
            ribbonToolReject.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolReject.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu";
            ribbonToolReject.SharedProps.Caption = "Reject/Reset";
            imageLarge = Properties.Resources.RejectReset;
            ribbonToolReject.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;

            AuthorizationManager.SecureControl(ribbonToolReject);

            toolKey = "Dictation" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            // This tool is added to the popup's Tools rather than to the group, so it shows as a
            // menu entry. That is why it sets AppearancesSmall and no ribbon size.
            ribbonToolDictation = ribbonToolReject.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolDictation.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu.Dictation";
            ribbonToolDictation.SharedProps.Caption = "Dictation";
            imageLarge = Properties.Resources.Dictation_f;
            ribbonToolDictation.InstanceProps.AppearancesSmall.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolDictation);
            ribbonToolDictation.ToolClick += RibbonToolDictation_ToolClick;
            
            toolKey = "Report" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            // This is the second entry in the Reject/Reset popup. Its click resets the report
            // viewer and, when needed, rewinds the recording.
            ribbonToolReport = ribbonToolReject.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolReport.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu.ReportText";
            ribbonToolReport. SharedProps.Caption = "Report Text";
            imageLarge = Properties.Resources.ReportText_f;
            ribbonToolReport.InstanceProps.AppearancesSmall.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolReport);
            ribbonToolReport.ToolClick += RibbonToolReport_ToolClick;

            toolKey = "ExamDone" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            // This is the third popup entry. Its click runs the reset-to-exam-done menu handler.
            ribbonToolResetExamDone = ribbonToolReject.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolResetExamDone.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu.RejectComplete";
            ribbonToolResetExamDone.SharedProps.Caption = "Reset Report to Exam Done";
            imageLarge = Properties.Resources.ResetReportToExamDone_f;
            ribbonToolResetExamDone.InstanceProps.AppearancesSmall.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolResetExamDone);
            ribbonToolResetExamDone.ToolClick += RibbonToolResetExamDone_ToolClick;

            toolKey = "Conference" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            ribbonToolConference = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolConference.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.Conferences";
            ribbonToolConference.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolConference.SharedProps.Caption = "Conferences";
            imageLarge = Properties.Resources.Confrences_f;
            ribbonToolConference.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolConference);
            ribbonToolConference.ToolClick += RibbonToolConference_ToolClick;
 
            toolKey = "ChangePPS" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            ribbonToolChangePPS = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolChangePPS.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.ChangePPS";
            ribbonToolChangePPS.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolChangePPS.SharedProps.Caption = "Change PPS";
            imageLarge = Properties.Resources.ChangePPS_final;
            ribbonToolChangePPS.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolChangePPS);
            // The Change PPS button is wired to RibbonToolConference_ToolClick1, which runs the
            // Change PPS menu handler, not the conference handler.
            ribbonToolChangePPS.ToolClick += RibbonToolConference_ToolClick1;


            toolKey = "ChangeCredentials" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            ribbonToolChangeCredentials = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolChangeCredentials.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.ChangeCredentials";
            ribbonToolChangeCredentials.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolChangeCredentials.SharedProps.Caption = "Change Credentials";
            imageLarge = Properties.Resources.ChangeCredentials_final;
            ribbonToolChangeCredentials.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolChangeCredentials);
            ribbonToolChangeCredentials.ToolClick += RibbonToolChangeCredentials_ToolClick;


            toolKey = "CriticalResult" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            ribbonToolCriticalResult = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolCriticalResult.SharedProps.AccessibleName = "UI.CriticalResults.CriticalResultsCreate";
            ribbonToolCriticalResult.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolCriticalResult.SharedProps.Caption = "Critical Result";
            imageLarge = Properties.Resources.CriticalResults_f;
            ribbonToolCriticalResult.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolCriticalResult);
            ribbonToolCriticalResult.ToolClick += RibbonToolCriticalResult_ToolClick;

            toolKey = "ImageCapture" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            ribbonToolImageCapture = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolImageCapture.SharedProps.AccessibleName = "UI.PPS.ReportingMenu.CLIC";
            ribbonToolImageCapture.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolImageCapture.SharedProps.Caption = "Toggle C.L.I.C. Tool";
            imageLarge = Properties.Resources.ToggleCIICTool_f;
            ribbonToolImageCapture.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolImageCapture);
            ribbonToolImageCapture.ToolClick += RibbonToolImageCapture_ToolClick;

            toolKey = "SpeechAccuracyTrainer" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            ribbonToolSpeechAccuracyTrainer = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            // Both speech tools use "JustTranslate" as their accessible name instead of the
            // UI.PPS.* names the other tools use.
            ribbonToolSpeechAccuracyTrainer.SharedProps.AccessibleName = "JustTranslate";
            ribbonToolSpeechAccuracyTrainer.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolSpeechAccuracyTrainer.SharedProps.Caption = "Speech Accuracy Trainer";
            imageLarge = Properties.Resources.SpeechAccuracyTrainer;
            ribbonToolSpeechAccuracyTrainer.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolSpeechAccuracyTrainer);
            ribbonToolSpeechAccuracyTrainer.ToolClick += RibbonToolSpeechAccuracyTrainer_ToolClick;

            toolKey = "PersonalLexiconManager" + this.myRibbonSuffix;
            manager.Tools.Add(new ButtonTool(toolKey));
            ribbonToolSpeechPersonalLexiconManager = newGroup.Tools.AddTool(toolKey) as ButtonTool;
            ribbonToolSpeechPersonalLexiconManager.SharedProps.AccessibleName = "JustTranslate";
            ribbonToolSpeechPersonalLexiconManager.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            ribbonToolSpeechPersonalLexiconManager.SharedProps.Caption = "Personal Lexicon Manager";
            imageLarge = Properties.Resources.PersoanlLexiconTrainer;
            ribbonToolSpeechPersonalLexiconManager.InstanceProps.AppearancesLarge.Appearance.Image = imageLarge;
            AuthorizationManager.SecureControl(ribbonToolSpeechPersonalLexiconManager);
            ribbonToolSpeechPersonalLexiconManager.ToolClick += RibbonToolSpeechPersonalLexiconManager_ToolClick;
            // The difference is taken in int arithmetic, which is unchecked by default, so it
            // stays correct when TickCount wraps. For example, start = int.MaxValue - 5 and end =
            // int.MinValue + 4 gives end - start = 10. The early return for an existing tab skips
            // this end log.
            int end = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.AddReportingTabToRibbon ended, elapsed time {0} ms", end - start));
        }
        /// <summary>
        /// Like the other forwarding handlers below, this one passes null sender and arguments, so
        /// the target menu handler must not read them.
        /// </summary>
        private void RibbonToolSpeechPersonalLexiconManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            speecPersonalLexiconManager_Click(null, null);
        }

        private void RibbonToolSpeechAccuracyTrainer_ToolClick(object sender, ToolClickEventArgs e)
        {
            speechAccuracyTrainer_Click(null, null);
        }

        private void RibbonToolImageCapture_ToolClick(object sender, ToolClickEventArgs e)
        {
            imageCaptureToolStripMenuItem_Click_1(null, null);
        }

        private void RibbonToolCriticalResult_ToolClick(object sender, ToolClickEventArgs e)
        {
            criticalResultToolStripMenuItem_Click(null, null);
        }

        private void RibbonToolChangeCredentials_ToolClick(object sender, ToolClickEventArgs e)
        {
            changeCredentialsToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Despite its name, this handler backs the Change PPS button and runs the Change PPS menu
        /// action.
        /// </summary>
        private void RibbonToolConference_ToolClick1(object sender, ToolClickEventArgs e)
        {
            changePPSToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// This handler backs the Conferences button.
        /// </summary>
        private void RibbonToolConference_ToolClick(object sender, ToolClickEventArgs e)
        {
            conferenceToolStripMenuItem_Click(null, null);
        }

        private void RibbonToolResetExamDone_ToolClick(object sender, ToolClickEventArgs e)
        {
            toolStripMenuItemResetExamDone_Click(null, null);
        }

        /// <summary>
        /// Resets the report viewer. When side-by-side reporting is not available to the user, it
        /// also moves the recording system to position 0.
        /// </summary>
        private void RibbonToolReport_ToolClick(object sender, ToolClickEventArgs e)
        {
            int start = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.RibbonToolReport_ToolClick started");
            contextAwareReportViewer1.ResetReport();
            if (!ReportingModeHelper.IsSideBySideReportingAvailableForUser())
            {
                // The recording system is looked up from the current context's data set container
                // and the director's current reporting mode, then moved to position 0 for the
                // director's alias.
                ReportingDirector.getInstance().ProvideRecordingSystem(
                    CurrentContext.DSC, ReportingDirector.getInstance().reportingMode).seekToPos(0, ReportingDirector.getInstance().Alias);
            }
            int end = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.RibbonToolReport_ToolClick ended, elapsed time {0} ms", end - start));
        }

        private void RibbonToolDictation_ToolClick(object sender, ToolClickEventArgs e)
        {
            int start = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.RibbonToolDictation_ToolClick started");
            // Resets the dictation in the sound player, with start and end timing logged like the
            // other timed handlers.
            contextAwareSoundPlayer1.ResetDictation();
            int end = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.RibbonToolDictation_ToolClick ended, elapsed time {0} ms", end - start));
        }

        /// <summary>
        /// This handler backs the Reporting Helper button.
        /// </summary>
        private void ToolButton_ToolClick(object sender, ToolClickEventArgs e)
        {
            toolStripMenuItemReporintHelper_Click(null, null);
        }

        /// <summary>
        /// The base state is set up first and then its filter mode is replaced. Reversing these two
        /// steps would let the base initialisation overwrite the Demand filter.
        /// </summary>
        public override void InitSchedulingSettingsState(DataSetContainer dsc = null)
        {
            base.InitSchedulingSettingsState(dsc);
            SchedulingSettingsState.FilterMode = AppointmentCalendar.FilterModeEnum.Demand;
        }

        private void ContextAwareDiagnose_Shown(object sender, EventArgs e)
        {
            // Closes the docked pane that holds the patient history panel when the form is shown.
            ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = true;
        }

        private void ContextAwareDiagnose_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Sets the form's closing flag when FormClosing fires.
            mIsFormClosing = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Logs a fixed numeric code from the logging library before any teardown starts.
            Logger.Log(100544m);
            // Mono disposes a closed MDI child twice (on close and again from its MDI client).
            if (IsDisposed)
            {
                // Returning here keeps the event deregistration and container teardown from
                // running a second time on an already disposed form.
                return;
            }
            //deregister events
            EventHelper.UnRegisterEvent(this, "OnContextChanged", new ContextChanged(this.ContextAwareDiagnose_OnContextChanged));
            // Deregistration uses the same event names and handler methods as the registrations,
            // and is done through the helper. The handler on the inner TabChanged event is removed
            // from dataWindowContainer1.mDWCC rather than from the form.
            EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(this.mDWCC_TabChanged));
            EventHelper.UnRegisterEvent(this, "OnDataClosing", new EventHandler(this.ContextAwareDiagnose_OnDataClosing));
            EventHelper.UnRegisterEvent(this, "OnDataClosed", new EventHandler(this.ContextAwareDiagnose_OnDataClosed));
            EventHelper.UnRegisterEvent(this, "BeforeContextChanged", new EventHandler(this.ContextAwareDiagnose_BeforeContextChanged));
            // Removing with a new delegate works because delegate equality compares target and
            // method, so this detaches the handler that was added earlier.
            splitContainer2.Resize -= new System.EventHandler(this.splitContainer2_Resize);
            splitContainer2.SplitterMoved -= new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            // The proxy's Target must be a ContextAwareDWContainer here, because the direct cast
            // throws for any other type. Its child controls are cleared and disposed through
            // ControlHelper.
            ControlHelper.ClearControlsWithDispose((IList)(((ContextAwareDWContainer)reportingHelperDataWindowProxy1.Target).Controls));
            // Clearing Target after its controls are disposed leaves the proxy without a reference
            // to the emptied container.
            reportingHelperDataWindowProxy1.Target = null;
            // The deactivate handler is called directly with a null argument and must cope with
            // that, as must the finalize-now button teardown that follows.
            ContextAwareDiagnose_Deactivate(this, null);
            DestroyFinalizeNowButtons();

            // The designer's components are disposed only on an explicit Dispose(true), not on a
            // finalizer call.
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            // The base class is disposed last, after this form's own handlers and containers have
            // been removed.
            base.Dispose( disposing );
        }
    }  // EOC
}  // EOF
