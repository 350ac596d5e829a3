/*
 * Diagnosis reporting form that loads a study's report data, lets the user dictate and sign at
 * several levels, and cleans up reporting state when the data closes or the context changes. The
 * constructor configures docking panes, the print-rule tooltip and the helper objects attached to
 * the action buttons, and registers the handlers for context, tab, closing and shell navigation
 * events. InvokeWSMethod post-processes each loaded DataSetContainer before the form uses it, and
 * can abort the load. The closing handlers undo what the constructor registered and restore the
 * original user's credentials if another person signed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Linq;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;
using Velneto.LandeTor.DictationControl;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
	{
        /// <summary>
        /// Set elsewhere when credentials change; read in ContextAwareDiagnose_OnDataClosed, which
        /// clears it only after restoring the original signer's credentials.
        /// </summary>
        private bool mHasCredentialsChanged = false;
        private bool mFinalizeReportBeforeDataSaved = false;
        private bool mRegisterForAdaptation = false;
        /// <summary>
        /// Reset to -1 in ContextAwareDiagnose_BeforeContextChanged, so it never carries a value
        /// from one context into the next.
        /// </summary>
        private decimal mCurrentScannedOrderKey = -1;
        /// <summary>
        /// ContextAwareDiagnose_BeforeContextChanged dereferences this without a null check, so it
        /// must be set before any context change; the constructor calls InitVRSessionManager
        /// outside design time.
        /// </summary>
        private VRSessionManager mVRSessionManager = null;
        private bool mReportFinalized = false;
        private bool m_bReportStatusFieldExists = false;
        private WebServiceActionButton mFinalizeNowBtn = null;
        private WebServiceActionButton mFinalizeNowNextBtn = null;
        private StackedActionButtons mFinalizeNowStackedButtons = null;
        private bool mIsFormClosing = false;
        private int _LastTabIndexForToggleButton = -1;
        private int _ReportTabIndexForToggleButton = -1;
        private bool mFormLoaded = false;
        private System.Windows.Forms.ToolTip dictationExitsToolTip = null;
        private int tickWhenDictationExistTooltipDisplayed = 0;
        private bool mIgnoreSplitterReportTab = false;
        private System.ComponentModel.IContainer components = null;

		
		public ContextAwareDiagnose()
		{
            // Start tick for the elapsed-time debug message written when the runtime setup
            // finishes.
            int methodStartTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose ctor started");
            Logger.Log((decimal)100542, "Loading Started:" + DateTime.Now.TimeOfDay);
            //
			// Required for Windows Form Designer support
			//
			
			this.InitializeComponent();

            mLayoutName = "Main";
            
            // The Resize handler is detached while dock panes are closed, so the layout changes
            // from closing panes don't reach it mid-setup; it is attached again once both panes
            // are settled.
            this.splitContainer2.Resize -= new System.EventHandler(this.splitContainer2_Resize);
            // The patient history pane always starts closed; only the patient identification pane
            // depends on configuration.
            ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = true;

            if (!((SystemConfiguration)GUIConfiguration.getInstance()).UsePatientIdentificationDataWindow)
            {
                ultraDockManager1.PaneFromControl(pnlPatientIdentification).Closed = true;
            }
            else
            {
                ultraDockManager1.PaneFromControl(pnlPatientIdentification).Closed = false;
            }
            this.splitContainer2.Resize += new System.EventHandler(this.splitContainer2_Resize);
            
            // A new GUID per instance keeps this form's reporting ribbon tab key distinct from
            // that of any other open instance.
            myRibbonSuffix = Guid.NewGuid().ToString();
            myReportingTabKey = "ReportingTab" + myRibbonSuffix;
            NavBarTag = "Diagnose Mini Patient History";

		    // At design time none of the runtime wiring below runs, so the designer needs no
		    // configuration, users or services.
		    if (DesignTime.Check)
            {
            }
            else
            {
                IsBackgroundThreadErrorDelayed = true;

                // With the US mammography flow and the report extension both on, data loads
                // through the extended web method and the study locks rows of type REPORTRG;
                // otherwise the inherited defaults stay.
                if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM" &&
                    ((SystemConfiguration)GUIConfiguration.getInstance()).IncludeReportExtentionForRads)
                {
                    this.WebServiceMethod = "getDictationAndReportExtended";
                    this.StudyLockRowsType = LockRowsType.REPORTRG;
                }

                // These registrations pair with the handlers below; the TabChanged one is removed
                // again in ContextAwareDiagnose_OnDataClosing.
                EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(this.ContextAwareDiagnose_OnContextChanged));
                EventHelper.RegisterEvent(this.dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(this.mDWCC_TabChanged));
                EventHelper.RegisterEvent(this, "OnDataClosing", new EventHandler(this.ContextAwareDiagnose_OnDataClosing));
                EventHelper.RegisterEvent(this, "OnDataClosed", new EventHandler(this.ContextAwareDiagnose_OnDataClosed));
                EventHelper.RegisterEvent(this, "FormClosed", new FormClosedEventHandler(this.ContextAwareDiagnose_FormClosed));

                // Every WebServiceActionButton on the form is collected once so the print-rule
                // loop can test each button's web method.
                ArrayList wsButtons = ControlHelper.GetControlsByType(this, typeof(WebServiceActionButton));
                // The reporting helper data window gets a name only when all four user preference
                // and authorization checks pass.
                if (UserPreferenceContainer.getInstance().ShowReportHelper &&
                    AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.ReportingHelper.OpenForm") == AuthLevelEnum.Visible &&
                    UserPreferenceContainer.getInstance().ShowRadiologistSummaryDW &&
                    AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.ReportingHelper.DataWindow.OpenForm") == AuthLevelEnum.Visible)
                {
                    this.reportingHelperDataWindowProxy1.DataWindowName = ((SystemConfiguration)GUIConfiguration.getInstance()).DataWindowsForReportingHelper;
                }

                // The loop below repeats the PrintOnWebMethod null check before it indexes into
                // the same array.
                if (UserPreferenceContainer.getInstance().PrintRules
                    && UserPreferenceContainer.getInstance().PrintOnWebMethod != null)
                {
                    // Sets the user's desired value and PrintRules together, so both start as
                    // true.
                    _UserDesiredPrintRulesValue = PrintRules = true;
                }

                string strPrintRules = "";
                // Computed once and compared against every button in the loop below.
                string signLevelWebMethod = this.getSignLevelWebMethod();

                foreach (WebServiceActionButton btn in wsButtons)
                {
                    // A button qualifies if its web method is in the user's print list, or if it
                    // is the sign-level method and the list holds "reportApproved". For example,
                    // with a list of just "reportApproved", only the button whose method equals
                    // signLevelWebMethod qualifies.
                    if (UserPreferenceContainer.getInstance().PrintOnWebMethod != null
                        && (Array.IndexOf(UserPreferenceContainer.getInstance().PrintOnWebMethod,
                            btn.WebServiceMethod) > -1
                        || ((btn.WebServiceMethod == signLevelWebMethod) &&
                            (Array.IndexOf(UserPreferenceContainer.getInstance().PrintOnWebMethod,
                                "reportApproved") > -1))))
                    {
                        // Each qualifying method's description from mWebMethods is appended as its
                        // own line; the Contains test keeps a description that several buttons
                        // share from appearing twice.
                        if (!strPrintRules.Contains(PrintDiagnosticReportWebMethods.mWebMethods[btn.WebServiceMethod].ToString()))
                            strPrintRules +=
                                PrintDiagnosticReportWebMethods.mWebMethods[btn.WebServiceMethod].
                                    ToString() + "\n";

                        // Only reportSigned buttons get a PrintDiagnosticReport; IsFinalSignLevel
                        // is true only when distribution at the sign level is configured and this
                        // button is the sign-level method.
                        if (btn.WebServiceMethod.StartsWith("reportSigned"))
                        {
                            bool IsFinalSignLevel = false;
                            if (((SystemConfiguration)GUIConfiguration.getInstance()).DistributeOnPrintRuleSignLevelReached)
                            {
                                if ((btn.WebServiceMethod == signLevelWebMethod))
                                {
                                    IsFinalSignLevel = true;
                                }
                            }
                            // The new object is not stored in any field of this form.
                            new PrintDiagnosticReport(btn, IsFinalSignLevel);
                        }

                    }
                }
                if (strPrintRules.Length > 0)
                {
                    // Drops the trailing separator, so "A\nB\n" becomes "A\nB".
                    strPrintRules = strPrintRules.TrimEnd('\n');
                }
                else
                {
                    // With no qualifying button the tooltip shows a translated fallback text
                    // instead of an empty string.
                    strPrintRules = GUIIntercept.ApplyTranslation("No Print Rules Assigned");
                }

                toolTip1.SetToolTip(chkPrint, strPrintRules);
                // ShowAlways makes the print-rule tooltip appear even when the form is not the
                // active window.
                toolTip1.ShowAlways = true;
                
                // When credential change is disabled in configuration, both the menu item and the
                // ribbon tool are hidden, so neither entry point is visible.
                if (!(((SystemConfiguration)GUIConfiguration.getInstance()).CredentialChangeOnDiagnoseEnabled))
                {
                    this.changeCredentialsToolStripMenuItem.Visible = false;
                    ribbonToolChangeCredentials.SharedProps.Visible = false;
                }

                chkNote2Rad.Checked = false;

                // Each of these seven buttons gets its own RowLockHelper; the dictate and sign
                // buttons are cast to ActionButton for the constructor.
                new RowLockHelper(this.btnApply);
                new RowLockHelper(this.btnAddendum);
                new RowLockHelper((ActionButton)this.btnDictate);
                new RowLockHelper((ActionButton)this.btnSign);
                new RowLockHelper((ActionButton)this.btnSign2);
                new RowLockHelper((ActionButton)this.btnSign3);
                new RowLockHelper((ActionButton)this.btnOk);

                // Prompting only makes sense when holds are allowed, so each helper below receives
                // allow AND prompt; allow false with prompt true passes false, false.
                bool allowHoldAcrossStatuses = ((SystemConfiguration)GUIConfiguration.getInstance()).AllowHoldAcrossStatuses;
                bool promptOnHoldAcrossStatuses = ((SystemConfiguration)GUIConfiguration.getInstance()).PromptOnHoldAcrossStatuses;

                new HoldHelper((ActionButton)this.btnDictate, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);
                new HoldHelper((ActionButton)this.btnSign, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);
                new HoldHelper((ActionButton)this.btnSign2, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);
                new HoldHelper((ActionButton)this.btnSign3, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);

                // The four "Next" variants of dictate and sign share the same fixed flags and
                // differ from the plain buttons only through these helpers.
                new NextHelper((ActionButton) this.btnDictateNext, false, true, true, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);
                new NextHelper((ActionButton) this.btnSignNext, false, true, true, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);
                new NextHelper((ActionButton) this.btnSign2Next, false, true, true, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);
                new NextHelper((ActionButton) this.btnSign3Next, false, true, true, allowHoldAcrossStatuses && promptOnHoldAcrossStatuses, allowHoldAcrossStatuses);

                // The navigation helpers are kept in locals because their CancelEvent is
                // registered further down when recovery is active.
                NextHelper nextHelper = new NextHelper((ActionButton)this.btnNext, true, false, true, false, true);
                PreviousHelper previousHelper = new PreviousHelper(this.btnPrevious, true, false, true, false, true);

                // CloseOnAction goes on the dictate and three sign buttons only; their Next
                // variants move on through NextHelper instead.
                new CloseOnAction(this.btnDictate);
                new CloseOnAction(this.btnSign);
                new CloseOnAction(this.btnSign2);
                new CloseOnAction(this.btnSign3);

                // Sign restrictions apply to the second and third sign levels and their Next
                // variants, not to the first sign level.
                new SignRestrictionHelper(this.btnSign2);
                new SignRestrictionHelper(this.btnSign2Next);
                new SignRestrictionHelper(this.btnSign3);
                new SignRestrictionHelper(this.btnSign3Next);

                btnAddendum.Visible = false;

                mShowNavBar = false;

                // The shell raises DoNext and DoPrevious for any form; the handlers act only when
                // the sender is this instance.
                EventHelper.RegisterEvent(RISShellView.getInstance(), "DoNext", new EventHandler(ContextAwareDiagnose_DoNext));
                EventHelper.RegisterEvent(RISShellView.getInstance(), "DoPrevious", new EventHandler(ContextAwareDiagnose_DoPrevious));
                EventHelper.RegisterEvent(this.splitContainer2, "SizeChanged", new EventHandler(splitContainer2_SizeChanged));

                if (RecoveryHelper.EnableRecovery) InitRecovery();

                InitVRSessionManager();
                
                // The cancel handlers are wired only if InitRecovery produced a recovery helper
                // and recovery is enabled.
                if (mRecoveryHelper != null && RecoveryHelper.EnableRecovery)
                {
                    // Cancelling either navigation direction reaches the same handler.
                    EventHelper.RegisterEvent(nextHelper, "CancelEvent", new EventHandler(nextHelper_CancelEvent));
                    EventHelper.RegisterEvent(previousHelper, "CancelEvent", new EventHandler(nextHelper_CancelEvent));
                }

                // With side-by-side reporting available to the user, signing does not require a
                // dictation.
                if (ReportingModeHelper.IsSideBySideReportingAvailableForUser())
                {
                    IsDictationRequired = false;
                }
                
                int methodEndTime = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.ContextAwareDiagnose ctor ended, elapsed time {0} ms", methodEndTime - methodStartTime));
                Logger.Log((decimal)100542, "Loading Finished:" + DateTime.Now.TimeOfDay);
            }
            
		}

        /// <summary>
        /// Calls the base web-service load, then checks and adjusts the returned container; after
        /// AbortLoadData the container is still returned to the caller.
        /// </summary>
        public override DataSetContainer InvokeWSMethod(MethodInfo methodInfo, object obj)
        {
            int methodStartTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.InvokeWSMethod started");
            DataSetContainer tmpDataSetContainer = base.InvokeWSMethod(methodInfo, obj);
            
            // In external reporting mode "P", a study is refused if its first PPS row has an
            // external reporting action, or if its first report row is flagged "Y" in
            // VUE_REPORTING_REPORT. The report checks run in order (not null, has rows, has the
            // column) before that row is read; PPS[0] assumes at least one PPS row.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).UseExternalReporting == "P")
            {
                if (!((PPSDetail)tmpDataSetContainer.ppsDetail).PPS[0].IsEXTERNAL_REPORTING_ACTIONNull() || (
                    (tmpDataSetContainer.reportDetail != null)
                    && (tmpDataSetContainer.reportDetail.REPORT.Count > 0)
                    && ((System.Data.DataTable)tmpDataSetContainer.reportDetail.REPORT).Columns.Contains("VUE_REPORTING_REPORT")
                    && (((System.Data.DataRow)tmpDataSetContainer.reportDetail.REPORT[0])["VUE_REPORTING_REPORT"].ToString() == "Y"))
                    )
                {
                    MessageBoxCS.Show("This study's report is from a different reporting system and cannot be accessed from this reporting system.");
                    AbortLoadData();
                }
            }
         
            if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM" &&
                ((SystemConfiguration)GUIConfiguration.getInstance()).IncludeReportExtentionForRads)
            {
                // The mammography steps mirror the constructor's choice of the extended web method
                // under the same two settings.
                Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.MammoStrategy.MammoHelper l_Mammohelper = new Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.MammoStrategy.MammoHelper();
                //Copies the prior FINDING_DETAIL befor load
                if (((SystemConfiguration)GUIConfiguration.getInstance()).AutoCopyPriorFindings)
                {
                    // Prior findings are copied only when the study has no final assessment rows
                    // yet, so existing assessments are never overwritten.
                    if (tmpDataSetContainer.findingDetail != null &&
                        tmpDataSetContainer.findingDetail.FINAL_ASSESMENT.Count == 0)
                    {
                        l_Mammohelper.CopyPriorFindings(
                            tmpDataSetContainer.ppsDetail, tmpDataSetContainer.findingDetail);
                    }
                }

                // Checked again after the copy: if prior findings supplied assessment rows, no
                // default is added; otherwise a single default row is created.
                if (tmpDataSetContainer.findingDetail != null &&
                    tmpDataSetContainer.findingDetail.FINAL_ASSESMENT.Count == 0)
                {
                    FindingDetail.FINAL_ASSESMENTRow l_FinalAssmntRow = (FindingDetail.FINAL_ASSESMENTRow) tmpDataSetContainer.findingDetail.FINAL_ASSESMENT.NewFINAL_ASSESMENTRow();

                    // The default row has assessment type "A" and takes the first element that
                    // GetLaterality returns for the PPS detail.
                    l_FinalAssmntRow.ASSESMENT_TYPE = "A";
                    l_FinalAssmntRow.LATERALITY = l_Mammohelper.GetLaterality(tmpDataSetContainer.ppsDetail, true)[0];

                    tmpDataSetContainer.findingDetail.FINAL_ASSESMENT.AddFINAL_ASSESMENTRow(l_FinalAssmntRow);
                }
            }

            string strMessage = string.Empty;
            List<string> arrToRemove; 
            // The linked-studies check fills strMessage and arrToRemove through out parameters;
            // only strMessage is used here, extended with the OK/Cancel instruction.
            if (!StatusHelper.LinkedStudiesOkToProceed(CurrentContext.PPSKEY, CurrentContext.SPSID, CurrentContext.LinkedID, out strMessage, out arrToRemove))
            {
                Logger.Log((decimal)(100542), "LinkedStudiesOkToProceed = false");
                strMessage += "\n\n" + GUIIntercept.ApplyTranslation("Press OK to proceed the opertaion or Cancel to abort");

                // Taken before the dialog opens, so the logged span includes the time the user
                // spends on it; the span is logged only when the user presses OK.
                DateTime startTime = DateTime.Now;
                if (MessageBoxCS.Show(strMessage, "Vue RIS", MessageBoxButtons.OKCancel, false) == DialogResult.Cancel)
                {
                    Logger.Log((decimal)(100542), "LinkedStudiesOkToProceed = false, User clicked 'Cancel'");
                    // Cancel stops the load, but the method still finishes and returns the
                    // container.
                    AbortLoadData();
                }
                else
                {
                    DateTime endTime = DateTime.Now;
                    //Log the diagnostics for performance benchmarking - Scenario: "When we trigger Linked study warning screen"
                    RISPerformanceLogManager.Log("Dialog - Linked Studies Notification", startTime, endTime);
                }
            }

            int methodEndTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.InvokeWSMethod ended, elapsed time {0} ms", methodEndTime - methodStartTime));
            return tmpDataSetContainer;
        }

		/// <summary>
		/// Verifying or un-verifying a signature changes which sign buttons apply, so they are
		/// rebuilt on every change.
		/// </summary>
		private void aSignatureControl_SignatureVerifiedChanged(object sender, System.EventArgs e)
		{
            int methodStartTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.aSignatureControl_SignatureVerifiedChanged started");
			BuildSignButtons();
            int methodEndTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.aSignatureControl_SignatureVerifiedChanged ended, elapsed time {0} ms", methodEndTime - methodStartTime));
		}

        #region Next/Prev

        private void ContextAwareDiagnose_DoPrevious(object sender, EventArgs e)
        {
            // PerformClick raises the button's Click as a user click would, so every helper
            // attached to btnPrevious runs; a disabled button is never clicked.
            if (sender == this && btnPrevious.Enabled)
            {
                btnPrevious.PerformClick();
            }
        }

        private void ContextAwareDiagnose_DoNext(object sender, EventArgs e)
        {
            // Same rule as DoPrevious: only this instance reacts, and only when btnNext is
            // enabled.
            if (sender == this && btnNext.Enabled)
            {
                btnNext.PerformClick();
            }
        }

        #endregion

        private void SoundRecorder_Updated(object sender, int e)
        {
            //called from a worker thread so use BeginInvoke to call back to UI thread
            //otherwise a cross thread exception is thrown.
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call on the UI thread and returns at once, so the
                // recording thread does not wait for the rebuild.
                this.BeginInvoke(new SoundRecorder.UpdateEventHandler(SoundRecorder_Updated), new object[] { sender, e });
            }
            else
            {
                // The first update with recorded audio rebuilds the sign buttons and then
                // unregisters, so later updates during the same recording do nothing here.
                if (this.contextAwareSoundPlayer1.DictationControl.SoundRecorder.streamLength > 0)
                {
                    int methodStartTime = Environment.TickCount;
                    if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.SoundRecorder_Updated started");
                    this.BuildSignButtons();

                    EventHelper.UnRegisterEvent(this.contextAwareSoundPlayer1.DictationControl.SoundRecorder, "Updated", new SoundRecorder.UpdateEventHandler(SoundRecorder_Updated));
                    int methodEndTime = Environment.TickCount;
                    if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.SoundRecorder_Updated ended, elapsed time {0} ms", methodEndTime - methodStartTime));
                }
            } 
        }

        public void AdjustSplitContainerToChanges()
        {
            try
            {
            }
            catch (Exception ex)
            {
                //Log4Net requires some type of integer for logging code...so this is the code that is logged when this
                //catch block is executed
                Logger.Log((decimal)123699, ex.ToString() + "Layout problem");
            }
         }

        #region Event Handlers

        private void splitContainer2_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // When a resize leaves the splitter past the container's height, it is pulled back
                // to leave Panel2MinSize for the lower panel: height 500 and Panel2MinSize 25 give
                // a distance of 475.
                if (this.splitContainer2.SplitterDistance > this.splitContainer2.Height)
                {
                    int methodStartTime = Environment.TickCount;
                    if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.splitContainer2_SizeChanged started");
                    this.splitContainer2.SplitterDistance = this.splitContainer2.Height - this.splitContainer2.Panel2MinSize;
                    int methodEndTime = Environment.TickCount;
                    if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.splitContainer2_SizeChanged ended, elapsed time {0} ms", methodEndTime - methodStartTime));
                }
            }
            catch (Exception ex)
            {
                //Log4Net requires some type of integer for logging code...so this is the code that is logged when this
                //catch block is executed
                Logger.Log((decimal)123699, ex.ToString() + "Layout problem");
            }
        }
       
        /// <summary>
        /// Runs after the data has closed; the SiteWorklistKey branches only change the debug
        /// message.
        /// </summary>
        private void ContextAwareDiagnose_OnDataClosed(object sender, EventArgs e)
        {
            int methodStartTime = Environment.TickCount;
            if (CurrentContext != null && CurrentContext.SiteWorklistKey > 0)
            {
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.ContextAwareDiagnose_OnDataClosed started for SiteWorklistKey = {0}", CurrentContext.SiteWorklistKey));
            }
            else
            {
                if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_OnDataClosed started, SiteWorklistKey is not available");
            }

            Logger.Log((decimal)(100545));
            // Removes this study's reporting files, keyed by the PPS key as a string.
            ReportingDirector.getInstance().RemoveReportingFiles(CurrentContext.PPSKEY.ToString()); //no one should be using the reporting files any more.
            // Restoring is needed only when credentials were changed and the signature control
            // verified a signature.
            if (mHasCredentialsChanged && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {                    //if someone signs as someone else, then override the lock now.                    
                    // The original user's network credentials and authorization are restored
                    // first, then the worklist data lock is overridden, and only then is the flag
                    // cleared. If the signer was the original person, the flag stays set.
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    AuthorizationManager.Register(this, aSignatureControl.OriginalPersonKey);
                    LockResult tmpLockReslts = RISDataStore.getInstance().OverrideWLDataLock(CurrentContext.SiteWorklistKey, CurrentContext.StatusKey);
                    mHasCredentialsChanged = false;
                }
            }

            int methodEndTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.ContextAwareDiagnose_OnDataClosed ended, elapsed time {0} ms", methodEndTime - methodStartTime));
        }

        private void ContextAwareDiagnose_OnDataClosing(object sender, EventArgs e)  //form has not yet been closed.
        {
            int methodStartTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_OnDataClosing started");
            Logger.Log((decimal)100546);          

            // Removes the TabChanged handler the constructor registered on the same container.
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(this.mDWCC_TabChanged));                
            }
            // Report helper subscriptions to data window and tab changes are dropped only if a
            // DWContainer is found.
            DWContainer tmpContainer = ControlHelper.FindDWC(dataWindowContainer1);
            if (tmpContainer != null)
            {
                ReportHelper.UnsubscribeFromDWChanges(tmpContainer);
                ReportHelper.UnsubscribeFromTabChanges(tmpContainer);
            }
            
            // Closes the reporting session for the current PPS key while the context still points
            // at this study, then asks the image capture client to exit.
            ReportingDirector.getInstance().Close(CurrentContext.PPSKEY);
				// see if the client is running and kill it
				CLIC.GetInstance().ExitImageCapture();

            int methodEndTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.ContextAwareDiagnose_OnDataClosing ended, elapsed time {0} ms", methodEndTime - methodStartTime));
        }

        private void ContextAwareDiagnose_BeforeContextChanged(object sender, EventArgs e)
        {
            int methodStartTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_BeforeContextChanged started");
            Logger.Log((decimal)100547);
            // Everything here reads CurrentContext before the base handler runs, so the reporting
            // session closed and the worklist key saved are those of the outgoing study.
            ReportingDirector.getInstance().Close(CurrentContext.PPSKEY);
            
            mCurrentScannedOrderKey = -1;
            // The session manager keeps the outgoing site worklist key for use after the context
            // switches.
            mVRSessionManager.OldSiteWorkListKey = CurrentContext.SiteWorklistKey;
            
            // The recoverable base form's own before-change handling runs last, after this form's
            // cleanup.
            ContextAwareRecoverableForm_BeforeContextChanged(sender, e);

            int methodEndTime = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(String.Format("ContextAwareDiagnose.ContextAwareDiagnose_BeforeContextChanged ended, elapsed time {0} ms", methodEndTime - methodStartTime));
        }
        #endregion
    }
}
