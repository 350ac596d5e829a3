/*
 * Drives the diagnose form through loading, patient context switches, failed data commits,
 * toggling to the report tab and the play, record and stop callbacks of the recording system.
 * ContextAwareDiagnose_Load wires buttons, helpers and the BeforeContextChanged event, registers
 * the recording file and then sets mFormLoaded. After that flag is set,
 * ContextAwareDiagnose_OnContextChanged also re-registers the file and re-runs activation for each
 * new context. A failed commit can set ReportFinalized, which the next context change clears, and
 * reloads the document through RefreshDocument. The recording callbacks mute or unmute chat and
 * stop or restart the recovery timer held in mRecoveryHelper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;
using Infragistics.Win;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DictationControl;
using Velneto.LandeTor.Lib.Reporting;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
	{
		#region Events
		/// <summary>
		/// Runs for each new patient context and rebuilds the per-patient state. The form title,
		/// the note checkbox and the speech license all read CurrentContext, not aContext, so
		/// CurrentContext must already hold the new context when this runs.
		/// </summary>
		private void ContextAwareDiagnose_OnContextChanged(RISContext aContext)
		{
			// Elapsed time is the difference of two Environment.TickCount readings. Unchecked int
			// subtraction gives the right difference even after the counter wraps to negative, as
			// long as the interval is shorter than about 24.9 days.
			int startTime = Environment.TickCount;
			// The branch only chooses the debug message: a null context or a key of 0 logs the
			// generic text instead of the key.
			if (aContext != null && aContext.SiteWorklistKey > 0m)
			{
				if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareDiagnose_OnContextChanged started for SiteWorklistKey = {0}", aContext.SiteWorklistKey));
			}
			else
			{
				if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_OnContextChanged started, SiteWorklistKey not available");
			}
            Logging.Logger.Log(100548);

			// Cleared for each new context because ContextAwareRecoverableForm_DataCommitFailed
			// can leave it true from the previous report.
			ReportFinalized = false;

			DataSetContainer oldDSC = CurrentContext.DSC;
			// The translated format string gets the patient identifier in place of {0}, giving a
			// title such as "Diagnose: 12345" when the translation keeps the placeholder.
			string text = GUIIntercept.ApplyTranslation("Diagnose: {0}");
			this.Text = string.Format(text, CurrentContext.PatientIdentifier);

			// mFormLoaded becomes true only near the end of ContextAwareDiagnose_Load, which
			// registers the recording file itself. A context set before the form has loaded
			// therefore skips this block.
			if (mFormLoaded)
			{
				ReportingDirector.getInstance().RegisterNewReportingFile(contextAwareSoundPlayer1.DictationControl.SoundRecorder.filename
																			, contextAwareSoundPlayer1.DictationControl.SoundRecorder.alias);

				// The tooltip is hidden and disposed, then set to null so later checks see no
				// tooltip rather than a disposed one.
				if (dictationExitsToolTip != null && dictationExitsToolTip.Active)
				{
					dictationExitsToolTip.Hide(RISShellView.getInstance());
					dictationExitsToolTip.Dispose();
					dictationExitsToolTip = null;
				}

				// Calls the Activated handler directly with null event args so a context switch on
				// an already open form repeats the activation steps.
				ContextAwareDiagnose_Activated(this, null);
			}

			contextAwareReportViewer1.reportingMode = ReportingDirector.getInstance().reportingMode;

			// Sign buttons are rebuilt and a new SignatureControl is created for every context,
			// replacing the previous instance.
			BuildSignButtons();
			aSignatureControl = new SignatureControl();
			// The box is checked only when the first REPORT row exists and its flag is exactly
			// "Y". A missing dataset, an empty table, a null flag or any other value such as "N"
			// leaves it unchecked.
			if (CurrentContext.DSC.reportDetail != null &&
				CurrentContext.DSC.reportDetail.REPORT.Rows.Count > 0 &&
				!CurrentContext.DSC.reportDetail.REPORT[0].IsNOTE_TO_RAD_FLAGNull())
			{
				chkNote2Rad.Checked = (CurrentContext.DSC.reportDetail.REPORT[0].NOTE_TO_RAD_FLAG == "Y");
			}
			else
			{
				chkNote2Rad.Checked = false;
			}

			#region speech magic starting

			// If the session manager still holds an earlier worklist key, the active license is
			// switched to the new key. Otherwise a fresh license is requested, and if none can be
			// acquired the data load is aborted.
			bool hasOldSiteWorkListKey = mVRSessionManager.hasOldSiteWorkListKey();

			if (hasOldSiteWorkListKey)
			{
				mVRSessionManager.handleSwitchActiveLicense(CurrentContext.SiteWorklistKey);
			}
			else
			{
				bool aquireSuccess = mVRSessionManager.tryToAcquireSpeechMagicVRLicense(CurrentContext.SiteWorklistKey);
				if (!aquireSuccess)
				{
					//No Licences available
					AbortLoadData();
				}
			}
			#endregion

			// Addendum settings are written onto the button on each context change and come from
			// configuration, except AllowEditOnAddendum, which is always "Y".
			btnAddendum.ExtendedProperties.AddOrUpdateProperty("AddendumTitleAutoTextName", GUIConfiguration.getInstance().AddendumFirstAutoTextName);
			btnAddendum.ExtendedProperties.AddOrUpdateProperty("AddendumAutoTextName", GUIConfiguration.getInstance().AddendumSubsequentAutoTextName);
			btnAddendum.ExtendedProperties.AddOrUpdateProperty("AddendumSignatureAutoTextName", GUIConfiguration.getInstance().AddendumSignatureAutotextName);
			btnAddendum.ExtendedProperties.AddOrUpdateProperty("AllowEditOnAddendum", "Y");
			btnAddendum.ExtendedProperties.AddOrUpdateProperty("ShowAddendumQuestionMessage", GUIConfiguration.getInstance().ShowAddendumQuestionMessage);

            int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareDiagnose_OnContextChanged ended, elapsed time {0} ms", endTime - startTime));
		}
		/// <summary>
		/// Only adds debug timing around the base data load; no loading logic of its own.
		/// </summary>
		public override void getData()
		{
			int startTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.getData started");
			base.getData();
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.getData ended, elapsed time {0} ms", endTime - startTime));
		}

		/// <summary>
		/// Runs the base failure handling first, then reads the data of the context carried by the
		/// event args to decide whether the report must be treated as finalized and reloaded.
		/// </summary>
		protected override void ContextAwareRecoverableForm_DataCommitFailed(object sender, EventArgs e)
		{
			int startTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareRecoverableForm_DataCommitFailed started");
			base.ContextAwareRecoverableForm_DataCommitFailed(sender, e);

			RISContext context = this.GetRISContext(e);
			DataSetContainer dsc = context.DSC;

			// Special case for finalized status.  If the background spell check thread is running,
			// sometime that, combined with someone else finalizing or very quick finalize cause everything to be reloaded.
			// In which case, moveing the cursor in the document and the attempt to remove a star fails.
			// In that event, we need to not remove the star and tell them it's finalized.
			if (FinalizationHelper.IsSpeechFormatingRemoved(dsc.reportDetail) ||
				FinalizationHelper.IsDocumentTextFinalized(dsc.reportDetail))
			{
				// Set when the report shows removed speech formatting or finalized text, so the
				// form treats the report as finalized.
				ReportFinalized = true;
				// and if recording sim and not speaking we need to get rid of dictation rows
				if (RISShellView.getInstance().mReportingMode == ReportingDirector.ReportingMode.RECORDING_SIMULATION)
				{
					// In recording simulation one dictation row and one recognition row are
					// deleted, chosen by GetNotDeletedRowIndex. A null detail, an empty table or a
					// table whose rows are all deleted skips that delete.
					if (dsc.dictationDetail != null &&
						dsc.dictationDetail.DICTATION.Count > 0 &&
						!ReportHelper.IsAllRowsDeleted(dsc.dictationDetail.DICTATION))
					{
						int rowIndex = ReportHelper.GetNotDeletedRowIndex(dsc.dictationDetail.DICTATION);
						dsc.dictationDetail.DICTATION[rowIndex].Delete();
					}
					if (dsc.dictationDetail != null &&
						dsc.dictationDetail.RECOGNITION_SM.Count > 0 &&
						!ReportHelper.IsAllRowsDeleted(dsc.dictationDetail.RECOGNITION_SM))
					{
						int rowIndex = ReportHelper.GetNotDeletedRowIndex(dsc.dictationDetail.RECOGNITION_SM);
						dsc.dictationDetail.RECOGNITION_SM[rowIndex].Delete();
					}

					// The finalization state of the first REPORT row is cleared to null, but only
					// in recording simulation mode.
					dsc.reportDetail.REPORT[0].SetFINALIZATION_STATENull();
				}
			}

			// The document is reloaded only when the viewer already holds a document and the
			// report table has at least one row.
			if ((contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem.Document != null) &&
				(dsc.reportDetail.REPORT.Count > 0))
			{
				RefreshDocument(dsc);
			}
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareRecoverableForm_DataCommitFailed ended, elapsed time {0} ms", endTime - startTime));
		}

		/// <summary>
		/// Rebuilds the report view from the given data. The subscription type starts as
		/// IF_SUBSCRIBED and can be changed through the ref argument only when
		/// AllowPopulateOnReportTabFocus is on. ALWAYS subscribes to tab changes, and any other
		/// value subscribes to data window changes. The subscription is made before LoadData and
		/// ReportHelper.Refresh run.
		/// </summary>
		private void RefreshDocument(DataSetContainer dsc)
		{
			int startTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.RefreshDocument started");
			PopulateSubscriptionType subscriptionType = PopulateSubscriptionType.IF_SUBSCRIBED;
			DWContainer oldDWC = ControlHelper.FindDWC(dataWindowContainer1);
			if (GUIConfiguration.getInstance().AllowPopulateOnReportTabFocus)
			{
				contextAwareReportViewer1.RaiseBeforePopulate(oldDWC, ref subscriptionType);
			}

			if (subscriptionType == PopulateSubscriptionType.ALWAYS)
			{
				ReportHelper.SubscribeOnTabChanges(oldDWC
											   , contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem
											   , dsc);
			}
			else
			{
				ReportHelper.SubscribeOnDWChanges(oldDWC
												  , contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem
												  , dsc);
			}

			oldDWC.LoadData(dsc.toDataSetArrayList());
			ReportHelper.Refresh(contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem, oldDWC, dsc);
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.RefreshDocument ended, elapsed time {0} ms", endTime - startTime));
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Returns the FactoryIdentifier value.
		/// </summary>
		protected override string getFactoryIdentifier()
		{
			return FactoryIdentifier;
		}
		#endregion

		#region - Ribbon tools -
		/// <summary>
		/// Toggles between the report tab and the last other tab. Example: from tab 2 with the
		/// report tab at 4, the first click stores 2, opens the report tab and records 4; the
		/// second click returns to 2 and resets the stored tab to -1. A click on the report tab
		/// while the stored tab is -1 does nothing.
		/// </summary>
		private void btnReport_Click(object sender, EventArgs e)
		{
			int startTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.btnReport_Click started");
			Logging.Logger.Log(100543);
			if (dataWindowContainer1.mDWCC.GetCurrentTabIndex() == _ReportTabIndexForToggleButton)
			{
				if (!(_LastTabIndexForToggleButton == -1))
				{
					dataWindowContainer1.mDWCC.ChangeTab(_LastTabIndexForToggleButton);
					_LastTabIndexForToggleButton = -1;
				}
			}
			else
			{
				// The current tab is remembered before switching, and the report tab index is read
				// only after ChangeTab, because the report tab is opened by its configured name,
				// not by index.
				_LastTabIndexForToggleButton = dataWindowContainer1.mDWCC.GetCurrentTabIndex();
				dataWindowContainer1.mDWCC.ChangeTab(GUIConfiguration.getInstance().ReportDataWindowTabName);
				_ReportTabIndexForToggleButton = dataWindowContainer1.mDWCC.GetCurrentTabIndex();
			}
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.btnReport_Click ended, elapsed time {0} ms", endTime - startTime));
		}
		#endregion

		/// <summary>
		/// Runs the one-time setup of the form; most steps read GUIConfiguration, and mFormLoaded
		/// is set partway through.
		/// </summary>
		private void ContextAwareDiagnose_Load(object sender, EventArgs e)
		{
			int startTime = Environment.TickCount;
			if (CurrentContext != null && CurrentContext.SiteWorklistKey > 0m)
			{
				if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareDiagnose_Load started for SiteWorklistKey = {0}", CurrentContext.SiteWorklistKey));
			}
			else
			{
				if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.ContextAwareDiagnose_Load started, SiteWorklistKey not available");
			}
            AddReportingTabToRibbon();
            // Only the two mammography flows attach lay-letter print helpers. The configured
            // status list is split on commas, trimmed and stripped of blanks, so " 10, ,20"
            // becomes "10" and "20". Each configured status key is then compared as a trimmed
            // string.
            if (GUIConfiguration.getInstance().MammographyFlowInUse == "US_MM" || GUIConfiguration.getInstance().MammographyFlowInUse == "MF_US_MM")
			{
				List<string> statuses = new List<string>();
				foreach (string st in GUIConfiguration.getInstance().PrintLayLetterAutoOnStatus.Split(new char[] { ',' }))
				{
					if (st.Trim() != string.Empty)
					{
						statuses.Add(st.Trim());
					}
				}
				
				if (statuses.Contains(GUIConfiguration.getInstance().DictatedStatusKey.ToString().Trim()))
				{
					// Helpers are created for their constructor side effects and no reference is
					// kept; each status pair covers the plain button and its Next variant.
					new PrintLayLetterHelper(btnDictate);
					new PrintLayLetterHelper(btnDictateNext);
				}
                if (statuses.Contains(GUIConfiguration.getInstance().Signed1StatusKey.ToString().Trim()))
				{
					new PrintLayLetterHelper(btnSign);
					new PrintLayLetterHelper(btnSignNext);
				}
                if (statuses.Contains(GUIConfiguration.getInstance().Signed2StatusKey.ToString().Trim()))
				{
					new PrintLayLetterHelper(btnSign2);
					new PrintLayLetterHelper(btnSign2Next);
				}
                if (statuses.Contains(GUIConfiguration.getInstance().Signed3StatusKey.ToString().Trim()))
				{
					new PrintLayLetterHelper(btnSign3);
					new PrintLayLetterHelper(btnSign3Next);
				}
				
				// The current context's status decides whether OK, Next and Previous also get
				// helpers, so this depends on the context present at load time.
				if (statuses.Contains(CurrentContext.StatusKey.ToString().Trim()))
				{
					new PrintLayLetterHelper(btnOk);
					new PrintLayLetterHelper(btnNext);
					new PrintLayLetterHelper(btnPrevious);
				}
				InsertRISShellViewPHToDiagnose();
			}

			BuildSignButtons();

			// BeforeContextChanged is registered by event name through EventHelper rather than
			// with a direct += subscription.
			EventHelper.RegisterEvent(this, "BeforeContextChanged", new EventHandler(ContextAwareDiagnose_BeforeContextChanged));

			ReportingDirector.getInstance().RegisterNewReportingFile(contextAwareSoundPlayer1.DictationControl.SoundRecorder.filename
																		, contextAwareSoundPlayer1.DictationControl.SoundRecorder.alias);
            
			// From here on, ContextAwareDiagnose_OnContextChanged also re-registers the recording
			// file and re-runs activation.
			mFormLoaded = true;

			// Change credentials not available on read-only DC!
			if (CurrentContext.DSC.ReadOnly)
			{
				changeCredentialsToolStripMenuItem.Visible = false;
				ribbonToolChangeCredentials.SharedProps.Visible = false;
			}

			// The same translated tooltip text is set on both the menu item and the ribbon tool so
			// the two stay consistent.
			toolStripMenuItemDictation.ToolTipText = GUIIntercept.ApplyTranslation("Resets the dicatation removes in db.");
			ribbonToolDictation.SharedProps.ToolTipText = GUIIntercept.ApplyTranslation("Resets the dicatation removes in db.");

			//The external word document does not display if the RISShellView has already been initted,
			//so the reporting helper is shown here when it is not visible.
			if (!(RISShellView.getInstance().reportingHelper.Visible))
				RISShellView.getInstance().ReportingHelperHandler(this, null);

            // A right margin of 25 is added to btnSignNext when the sign level equals the second
            // signature status, or to btnSign2Next when it equals the third. Any other sign level
            // changes no margin.
            if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
			{
				btnSignNext.Margin = new Padding(0, 0, 25, 0);
			}
            else if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
			{
				btnSign2Next.Margin = new Padding(0, 0, 25, 0);
			}

			// Image.RotateFlip changes the image object in place, so the arrows are mirrored for
			// right-to-left layout. Running this twice on the same image would flip it back.
			if (UserPreferenceContainer.getInstance().RightToLeftSetting)
			{
				btnDictateNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
				btnSignNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
				btnSign2Next.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
				btnSign3Next.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
				
				btnNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
				btnPrevious.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}

            // Finalize-now buttons are created only when finalizing on the last sign button is "N"
            // and immediate finalization on final sign is enabled; both conditions must hold.
            if (GUIConfiguration.getInstance().FinalizeReportOnLastSignButton == "N" && GUIConfiguration.getInstance().EnableImmediateFinalizationUponFinalSign)
			{
				CreateFinalizeNowButtons();
			}

			contextAwareReportViewer1.reportingMode = ReportingDirector.getInstance().reportingMode;

			// The save-presentation checkbox is shown only for a conference key above 0, when the
			// presentation context call is not prevented and the communication helper has started.
			// Otherwise its visibility is left unchanged.
			if (CurrentContext.ConferenceKey > 0m &&
                !GUIConfiguration.getInstance().PreventSetPresentationContextCall &&
				RisPacsCommunicationHelper.Instance.HelperStarted())
			{
				chkSavePresentationChanges.Visible = true;
				chkSavePresentationChanges.Checked = ShouldSavePresentationChanges();
			}

			// The speech trainer and lexicon tools are hidden on both menu and ribbon in every
			// reporting mode except recording simulation.
			if (RISShellView.getInstance().mReportingMode != ReportingDirector.ReportingMode.RECORDING_SIMULATION)
			{
				speechAccuracyTrainerMenuItem.Visible = false;
				speechPersonalLexiconManagerMenuItem.Visible = false;

				ribbonToolSpeechAccuracyTrainer.SharedProps.Visible = false;
				ribbonToolSpeechPersonalLexiconManager.SharedProps.Visible = false;
			}

			contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem.CheckStartingCharactersInDocument();

			// The log entry carries the current time of day as text.
			Logger.Log(100542, "Loading Finished:" + System.DateTime.Now.TimeOfDay);
			GenerateToolTips();

			// Built after all buttons and controls above are in place, because the dictionary
			// stores references to them.
			BuildShortcutsDictionary();
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.ContextAwareDiagnose_Load ended, elapsed time {0} ms", endTime - startTime));
		}

		/// <summary>
		/// Maps each shortcut action to the control that handles it. The four finding and history
		/// actions share the patient history control, and both tab-change actions share the data
		/// window container. Indexer assignment replaces existing entries, so a repeated call does
		/// not throw.
		/// </summary>
		private void BuildShortcutsDictionary()
		{
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.FINDING_LISTBOX] = mPatientHistoryControl;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.HISTORY_LISTBOX] = mPatientHistoryControl;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.FINDING_FIND] = mPatientHistoryControl;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.HISTORY_FIND] = mPatientHistoryControl;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DOCKER] = ultraDockManager1;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.EXAM_TAB_CHANGE] = dataWindowContainer1;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.REPORT_TAB_CHANGE] = dataWindowContainer1;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NOTE_TO_RAD_CHECKBOX] = chkNote2Rad;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PRINT_CHECKBOX] = chkPrint;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.HOLD_CHECKBOX] = holdCheckBox1;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DICTATE_BUTTON] = btnDictate;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DICTATE_NEXT_BUTTON] = btnDictateNext;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.SIGN_BUTTON] = btnSign;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.SIGN_NEXT_BUTTON] = btnSignNext;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.SIGN2_BUTTON] = btnSign2;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.SIGN2_NEXT_BUTTON] = btnSign2Next;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.SIGN3_BUTTON] = btnSign3;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.SIGN3_NEXT_BUTTON] = btnSign3Next;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PREVIOUS_BUTTON] = btnPrevious;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NEXT_BUTTON] = btnNext;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.APPLY_BUTTON] = btnApply;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.CANCEL_BUTTON] = btnCancel;
			cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.OK_BUTTON] = btnOk;
		}

		/// <summary>
		/// Each Next button gets a tooltip looked up by resource key, with an empty string as the
		/// fallback text.
		/// </summary>
		private void GenerateToolTips()
		{
			btnSignNext.SetToolTip(toolTips, "SignNextToolTip", "");
			btnSign2Next.SetToolTip(toolTips, "Sign2NextToolTip", "");
			btnSign3Next.SetToolTip(toolTips, "Sign3NextToolTip", "");
			btnDictateNext.SetToolTip(toolTips, "DictateNextToolTip", "");
		}

		#region CheckStop/Play/Record Code

		/// <summary>
		/// Mutes chat only when instant messaging is available and the current user's level for it
		/// is NONE. The recovery timer is stopped while playback runs; the same steps run on
		/// record.
		/// </summary>
		private void recordingSystem_OnPlay()
		{
			int startTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.recordingSystem_OnPlay started");
			Logger.Log(123555, "recordingSystem_OnPlay entered");
			//Instant Messaging --> when we are speaking, we are muted! (if not an Admin)
			if (GUIConfiguration.getInstance().InstantMessagingAvailable
				&& AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.NONE)
			{
				RISChatController.Instance.Mute = true;
			}

			//RECOVERY TIMER - is stopped when the speaking starts
			if (mRecoveryHelper != null)
			{
				mRecoveryHelper.RecoveryTimer.Stop();
			}
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.recordingSystem_OnPlay ended, elapsed time {0} ms", endTime - startTime));
		}

		/// <summary>
		/// Same steps as recordingSystem_OnPlay, triggered when recording starts.
		/// </summary>
		private void recordingSystem_OnRecord()
		{
			int startTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.recordingSystem_OnRecord started");
			Logger.Log(123555, "recordingSystem_OnRecord entered");
			//Instant Messaging --> when we are speaking, we are muted! (if not an Admin)
			if (GUIConfiguration.getInstance().InstantMessagingAvailable
				&& AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.NONE)
			{
				RISChatController.Instance.Mute = true;
			}
			//RECOVERY TIMER - is stopped when the speaking starts
			if (mRecoveryHelper != null)
			{
				mRecoveryHelper.RecoveryTimer.Stop();
			}
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.recordingSystem_OnRecord ended, elapsed time {0} ms", endTime - startTime));
		}

		/// <summary>
		/// Unmutes chat under the same condition used for muting. What happens next depends on the
		/// recorder's previous state: after Playing, recovery data is written and the timer
		/// restarted; after Recording, only the timer restarts; any other state is only logged.
		/// </summary>
		private void recordingSystem_OnStop()
		{
			int startTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug("ContextAwareDiagnose.recordingSystem_OnStop started");
			Logger.Log(123555, "recordingSystem_OnStop entered");
			//Instant Messaging --> when we got stopped, all messages are unmuted! (if not an Admin)
			if (GUIConfiguration.getInstance().InstantMessagingAvailable
				&& AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.NONE)
			{
				RISChatController.Instance.Mute = false;
			}

			if (ReportingDirector.getInstance().SoundRecorder.recordingSystem.PreviousState == IRecordingSystem.RecordingState.Playing)
			{
				// start the recovery timer, if it has previously been set to store in a recovery state..
				// if we are not supposed to use the recovery timer, nothing is written here.
				if (mRecoveryHelper != null)
				{
					Logger.Log(123555, "recordingSystem_OnStop - write recovery");
					// Recovery is written from the current context and dwContainer together with
					// the current reporting mode before the timer resumes.
					mRecoveryHelper.WriteRecovery(CurrentContext, dwContainer, ReportingDirector.getInstance().reportingMode);
					mRecoveryHelper.RecoveryTimer.Start();
				}
			}
			else if (ReportingDirector.getInstance().SoundRecorder.recordingSystem.PreviousState == IRecordingSystem.RecordingState.Recording)
			{
				// RECOVERY TIMER - started again after speaking is finished
				if (mRecoveryHelper != null)
				{
					mRecoveryHelper.RecoveryTimer.Start();
				}
			}
			else
			{
				Logger.Log(123555, "recordingSystem_OnStop was not called after record or play. Previous recording state: " + ReportingDirector.getInstance().SoundRecorder.recordingSystem.PreviousState);
			}

			// The before-stop handlers run in a fixed order: the form's own, then the shell's
			// reporting helper, then the report viewer's, each with null arguments.
			if (contextAwareReportViewer1 != null)
			{
				ReportingDirector_BeforeStopRecordingEvent(null, null);
				RISShellView.getInstance().reportingHelper.ReportingDirector_BeforeStopRecording(null, null);
				contextAwareReportViewer1.ReportingDirector_BeforeStopRecording(null, null);
			}
			int endTime = Environment.TickCount;
			if (performanceLogger.IsDebugEnabled) performanceLogger.Debug(string.Format("ContextAwareDiagnose.recordingSystem_OnStop ended, elapsed time {0} ms", endTime - startTime));
		}
		#endregion
	}
}
