/*
 * Part of the main shell form: it routes speech, dictation and navigation events into the UI and
 * sets up the reporting engine. Handlers that may be raised on other threads re-post themselves to
 * the UI thread with BeginInvoke, then update the status bar, launch navigation items or open and
 * close the reporting helper dock pane. SetupReportingSystem loads preferences and initializes the
 * recorder. It then picks voice recognition or a plain dictation box from site settings, user
 * preferences, OS type and authorization. Each of its completion paths fires ReportingReady and
 * hooks the recorder's stop event. On the voice path, PrepareGrammarFiles brings local grammar
 * files in line with the server before recognizers start, and FillInMissingPhonetics fills absent
 * phonetic forms for auto-text entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.AppStyling.Runtime;

using ExplorerBarWork;

using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;

using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Event_Handlers;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Views
{
    public partial class RISShellView : Velneto.LandeTor.UI.Main_Components.Base.RISForm, Velneto.LandeTor.r2Common.Controls.IComponents
    {
        /// <summary>
        /// Passed to IsOS; the call returns true when Windows is a server edition, which keeps
        /// SetupReportingSystem off the full voice-recognition path.
        /// </summary>
        private const int OS_ANYSERVER = 29;
        /// <summary>
        /// Standard Win32 values for addressing the Close command of a window's system menu with
        /// EnableMenuItem and setting its enabled, grayed or disabled state.
        /// </summary>
        private const int SC_CLOSE = 61536;
        private const int MF_BYCOMMAND = 0;
        private const int MF_ENABLED = 0;
        private const int MF_GRAYED = 1;
        private const int MF_DISABLED = 2;
        private const int RESTART_TICK_INTERVAL = 100000;
        private const int MAX_BLINK_TIMES = 300;

        public System.Threading.Thread SpeechSetupThread;
        private Velneto.LandeTor.Datastore.WebReference.GuiScreenDetail dsGuiScreenDetail;
        private decimal wPreviousLanguage;
        private DateTime mAppLastStarted;
        private string stBlinkPanelText;
        private int blinkCounter;
        public System.Threading.Thread DWCCreateThread;

        private ToolStrip toolStrip1;
        private ToolStripTextBox ToolBarSearchBox;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem MenuFileExitItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private UltraExplorerBarContainerControl ultraExplorerBarContainerControl2;
        private ToolStripDropDownButton ToolbarRoleDropDown;
        private ToolStripButton ToolbarChatBtn;
        private ToolStripButton ToolbarBroadcastMessagesBtn;
        private ToolStripMenuItem ToolBarRoleAll;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        public ToolStripLabel ToolbarRoleDisplay;
        private AppStylistRuntime appStylistRuntime1;
        private ToolStripMenuItem customizationStudioStripMenuItem;
        private ToolStripMenuItem audioWizardToolStripMenuItem;
        private UltraStatusBar ultraStatusBar2;
        private ToolStripButton ToolbarSearchButton;
        private ToolStripMenuItem MenuHelpAboutItem;
        private ToolStripMenuItem managementReportsToolStripMenuItem;
        private ToolStripMenuItem distributionMonitorMenuItem;
        private ToolStripMenuItem approvalRulesUseAssociationMenuItem;
        private ToolStripMenuItem procedureSearchMenuItem;
        private ToolStripMenuItem qaCoordinatorManagemetnMenuItem;
        public ReportingHelper reportingHelper;
        private ToolStripMenuItem devUnitTestOpenMenuItems;
        private ToolStripMenuItem fastUserSwitchToolStripMenuItem;
        private Velneto.LandeTor.UI.Main_Components.RISShell.ToolMenuItemExtender toolMenuItemExtender1;
        private WindowDockingArea windowDockingArea3;
        private DockableWindow dockableWindow4;
        private ToolStripMenuItem userPreferencesToolStripMenuItem;
        private ToolStripMenuItem defaultPrintersToolStripMenuItem;
        private ToolStripLabel ToolbarSectionDisplay;
        private System.Windows.Forms.Timer timerRefreshWorklist;
        private ToolStripMenuItem logoutToolStripMenuItem;
        private ToolStripMenuItem unitTestLastMenuItemToolStripMenuItem;
        private ToolStripMenuItem unitTestSmokeMenuItemToolStripMenuItem;
        private ToolStripMenuItem labelsAndFormsToolStripMenuItem;
        private ToolStripMenuItem cqmToolStripMenuItem;
        private ToolStripMenuItem testDocumentFrameworkToolStripMenuItem;
        private ToolStripMenuItem correspondenceLettersToolStripMenuItem;
        private ToolStripMenuItem prepLetterToolStripMenuItem;
        public ExplorerBarWork.ExplorerBar NavigationExplorerBar;
        private ToolStripMenuItem navBarDebugModeDevToolStripMenuItem;
        public MenuStrip menuStrip1;
        public ToolStripMenuItem printToolStripMenuItem;
        private WindowDockingArea windowDockingArea1;
        public Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistoryContainer patientHistoryContainer1;
        public Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistoryDataWindowContainer patientHistoryDataWindowContainer1;
        private DockableWindow dockableWindow8;
        private ToolStripMenuItem changePasswordToolStripMenuItem;
        private ToolStripMenuItem viewRISShortcutsToolStripMenuItem;
        private ToolStripMenuItem DashboardToolStripMenuItem;
        private ToolStripSeparator MenuFileContextHistorySeparator;
        private ToolStripSplitButton toolStripChangeSection;
        private ToolStripSeparator toolStripSeparator3;
        private InboxControlStyler inboxControlStyler1;
        private ToolStripLabel labelRole;
        private ToolStripLabel labelSection;
        private ToolStripMenuItem lockWorkstationToolStripMenuItem;
        private WindowDockingArea windowDockingArea2;
        private ToolStripMenuItem displayLayoutToolStripMenuItem;
        public ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem resetToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem mammoLettersToolStripMenuItem;
        private ToolStripMenuItem newMammoLettersToolStripMenuItem;
        private ToolStripMenuItem testToolStripMenuItem;
        private ToolStripMenuItem followupLettersToolStripMenuItem;
        private ToolStripMenuItem firstReminderLettersToolStripMenuItem;
        private ToolStripMenuItem secondReminderLettersToolStripMenuItem;
        private ToolStripMenuItem thirdReminderLettersToolStripMenuItem;
        private ToolStripMenuItem firstCertifiedLettersToolStripMenuItem;
        private ToolStripMenuItem secondCertifiedLettersToolStripMenuItem;
        private ToolStripMenuItem newLayLettersToolStripMenuItem;
        private ToolStripMenuItem interpretationLayLettersToolStripMenuItem;
        private ToolStripMenuItem activateEmergencysToolStripMenuItem;
        private ToolStripMenuItem deactivateEmergencysToolStripMenuItem;
        private ToolStripMenuItem emergencyPriviligesToolStripMenuItem;
        private System.Windows.Forms.Timer timerLogoutWarn;
        private ToolStripMenuItem consoleOutputToolStripMenuItem;
        private ToolStripMenuItem encryptToolStripMenuItem;
        private ToolStripMenuItem decryptToolStripMenuItem;
        private ToolStripMenuItem initialTrainingToolStripMenuItem;
        private ToolStripMenuItem dynamicWLSearchToolStripMenuItem;
        private ToolStripMenuItem instantMessagingToolStripMenuItem;
        private ToolStripMenuItem instantMessagingForContextToolStripMenuItem;
        private ToolStripMenuItem broadcastToolStripMenuItem;
        private System.Windows.Forms.Timer timerNotificationRestart;
        private System.Timers.Timer timerCheckIdle2;
        private ToolStripMenuItem helpTopicsToolStripMenuItem;
        private ToolStripMenuItem speechToolsToolStripMenuItem;
        private ToolStripMenuItem resetSpeechSessionToolStripMenuItem;
        private ToolStripMenuItem syncAdaptationDataToolStripMenuItem;
        private ToolStripMenuItem syncAdaptationDataToolStripMenuItem1;
        private System.Windows.Forms.Timer timerRefreshWorklistIndicators;
        private System.Windows.Forms.Timer timerRefreshDrFirstIndicator;
        private System.Windows.Forms.Timer timerBlinkPanel;
        private ToolStripMenuItem exportMissingLanguageTagsToolStripMenuItem;
        private UltraToolbarsDockArea _RISForm_Toolbars_Dock_Area_Left;
        private UltraToolbarsManager ultraToolbarsManager1;
        private UltraToolbarsDockArea _RISForm_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _RISForm_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _RISForm_Toolbars_Dock_Area_Bottom;
        public UltraTabbedMdiManager ultraMdiManager;
        public UltraDockManager ultraDockManager1;
        private DockableWindow dockableWindow5;
        private DockableWindow dockableWindow3;
        private ContextMenuStrip contextMenuSettings;
        private ToolStripMenuItem undoLayoutToolStripMenuItem1;
        private ToolStripMenuItem resetLayoutToolStripMenuItem1;
        public DockableWindow dockableWindow7;
        public AutoHideControl _RISShellViewAutoHideControl;
        public UnpinnedTabArea _RISShellViewUnpinnedTabAreaTop;
        public UnpinnedTabArea _RISShellViewUnpinnedTabAreaBottom;
        public UnpinnedTabArea _RISShellViewUnpinnedTabAreaLeft;
        public UnpinnedTabArea _RISShellViewUnpinnedTabAreaRight;
        public DockableWindow dockableWindow6;
        public DockableWindow dockableWindow1;
        public DockableWindow dockableWindow2;

        /// <summary>
        /// IsOS is exported from shlwapi by ordinal only, hence the "#437" entry point.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
        private static extern bool IsOS(int os);

        [DllImport("User32", EntryPoint = "SetForegroundWindow")]
        public static extern int SetForegroundWindow(int hWnd);

        /// <summary>
        /// GetSystemMenu and EnableMenuItem are used together: the first returns the window menu
        /// handle, and the second changes one item's state using the MF_ and SC_ constants above.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("User32", EntryPoint = "EnableMenuItem")]
        private static extern bool EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        private void fastUserSwitchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(100780);

            this.FastUserSwitch(true, false);
        }

        private void audioWizardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(100782);

            ReportingDirector.getInstance().StartAudioWizard();
        }

        /// <summary>
        /// Receives the recognizer name from the reporting engine, possibly on another thread. It
        /// re-posts itself to the UI thread and shows "&lt;name&gt; Mode" in status slot 2, the
        /// same slot SetupReportingSystem uses for reporting state.
        /// </summary>
        private void RecognizerChangedEventHandler(string e)
        {
            Logger.Log(100774);

            // BeginInvoke only queues the call and returns at once, so the caller does not wait
            // for the status bar update.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DoRecognizerChangedCallback(RecognizerChangedEventHandler), new object[] { e });
            }
            else
            {
                string msg = e + " Mode";
                msg = GUIIntercept.ApplyTranslation(msg);
				StatusBarUpdateGlobalEventHandler(null, new StatusBarMessageArgs(2, msg));
            }
        }

        /// <summary>
        /// SendKeys.Send must run on the UI thread that owns the focused control, so calls from
        /// other threads are marshalled first; the string is passed through unchanged.
        /// </summary>
        private void SendKeysEventHandler(string e)
        {
            Logger.Log(100776);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DoSendKeysCallback(SendKeysEventHandler), new object[] { e });
            }
            else
            {
                SendKeys.Send(e);
            }
        }

        /// <summary>
        /// Launches the navigation item with the fixed id 282 when the explorer bar holds it and it
        /// is enabled; otherwise it explains in the status bar why nothing opened.
        /// </summary>
        private void DiagnoseEventHandler(object sender, EventArgs e)
        {
            Logger.Log(100770);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(DiagnoseEventHandler), new object[] { sender, e });
            }
            else
            {
                NavItem newNavItem = NavigationExplorerBar.GetItem(282);
                if (newNavItem != null)
                {
                    if (!newNavItem.Disabled)
                    {
                        NavItemLauncher.Instance.Launch(newNavItem);
                    }
                    else
                    {
                        this.StatusBarUpdate("'" + newNavItem.Text + "' is not available for the current record.", 0, false);
                    }
                }
                else
                {
                    this.StatusBarUpdate("The requested action could not be found.", 0, false);
                }
            }
        }

        /// <summary>
        /// After the audio wizard finishes, copies the control's current VOR level into both the
        /// workstation preference and the recorder settings, narrowed to short.
        /// </summary>
        private void AudioWizardCompleteEventHandler(object sender, EventArgs e)
        {
            Logger.Log(100769);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(AudioWizardCompleteEventHandler), new object[] { sender, e });
            }
            else
            {
                UserPreferenceContainer.getInstance().WorkStation_VORLevel = (short)RISShellView.getInstance().reportingControl1.VORLevel;
                UserPreferenceContainer.getInstance().GetRecorderSettings.VORLevel = (short)RISShellView.getInstance().reportingControl1.VORLevel;

                // Saves only when the SaveUserPreferencesWhenChanged setting is true; the default
                // is true when the setting is absent.
                if (GUIConfiguration.getInstance().getBoolean("SaveUserPreferencesWhenChanged", true))
                    UserPreferenceContainer.getInstance().saveUserPreferences(true);
            }
        }

        /// <summary>
        /// Toggles the reporting helper dock pane. A closed pane opens only when the user
        /// preference allows it and the current user holds Allow on
        /// UI.PPS.ReportingHelper.OpenForm. An open pane is closed otherwise. A closed pane that
        /// fails those checks stays closed.
        /// </summary>
        public void ReportingHelperHandler(object sender, EventArgs e)
        {
            Logger.Log(100772);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ReportingHelperHandler), new object[] { sender, e });
            }
            else
            {
                DockableControlPane reportingPane = this.ultraDockManager1.PaneFromControl(this.reportingHelper);
                if (reportingPane.Closed && UserPreferenceContainer.getInstance().ShowReportHelper && AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.ReportingHelper.OpenForm") == AuthLevelEnum.Allow)
                {
                    reportingPane.Closed = false;
                    // The pinned state lives on reportingHelper while the pane is closed and is
                    // put back here, so a pane the user had unpinned reopens unpinned.
                    reportingPane.Pinned = this.reportingHelper.Pinned;
                    if (!reportingPane.Pinned && reportingPane.IsInView)
                    {
                        RISShellView.getInstance().ultraDockManager1.FlyIn(false);
                    }
                }
                else
                {
                    if (!reportingPane.Closed)
                    {
                        // Stores the pinned state before closing so the next open can restore it.
                        this.reportingHelper.Pinned = reportingPane.Pinned;
                        reportingPane.Closed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the last recognized voice command in status slot 3. Unlike the other handlers it
        /// goes through the global StatusBarUpdate event instead of calling the status bar method
        /// directly.
        /// </summary>
        protected void ShowCommandEventHandler(string e)
        {
            Logger.Log(100777);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandlers.StringEventHandler(ShowCommandEventHandler), new object[] { e });
                return;
            }

            object retObj = GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate", new StatusBarMessageArgs(3, GUIIntercept.ApplyTranslation("Last Recognized Command:") + " " + e));
        }

        /// <summary>
        /// Opens the Exam Done worklist through the fail-safe launcher, which takes both a display
        /// name and the navigation id 338.
        /// </summary>
        private void ExamDoneWorklistEventHandler(object sender, EventArgs e)
        {
            Logger.Log(100771);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ExamDoneWorklistEventHandler), new object[] { sender, e });
            }
            else
            {
                NavItemLauncher.Instance.DoFailSafeLaunch("Exam Done WL", 338);
            }
        }

        /// <summary>
        /// Opens the reporting helper pane unconditionally, restoring its remembered pinned state.
        /// Unlike ReportingHelperHandler it skips the preference and authorization checks.
        /// </summary>
        private void WCISEventHandler(object sender, EventArgs e)
        {
            Logger.Log(100778);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(WCISEventHandler), new object[] { sender, e });
            }
            else
            {
                DockableControlPane reportingPane = this.ultraDockManager1.PaneFromControl(this.reportingHelper);
                reportingPane.Closed = false;
                reportingPane.Pinned = this.reportingHelper.Pinned;
            }

        }
        #region Dragon Engine
        public void SetupReportingSystem()
        {
            // External reporting users return here before any initialization, so for them
            // ReportingReady is not fired and the recorder's stop event is not hooked.
            if (ReportingModeHelper.ExternalReportingUser())
            {
                Logger.Log(100405, "External Reporting user - skipping");
                return;
            }

            Logger.Log(100405);

            // Preferences are loaded first because the recorder settings string passed to
            // InitializeRecorder comes from them.
            this.LoadReportingPreferences();

            Logger.Log(100785);
            this.reportingControl1.InitializeRecorder(UserPreferenceContainer.getInstance().GetRecorderSettignsString);
            // send over reporting path
            this.reportingControl1.TempStoragePath = Velneto.LandeTor.r2Common.Reporting.ReportingSettings.ReportingPath;

            // Voice recognition is tried only when the site has it enabled and speech is installed
            // locally. The mode is set to NuanceVR up front; the fallback paths below replace it
            // with DictationBox.
            if (ReportingModeHelper.SMEnabledSite() && this.IsSpeechInstalled)
            {
                mReportingMode = ReportingDirector.ReportingMode.NuanceVR;
                try
                {
                    // Full voice setup needs the user's SM preference on and a non-server OS. Both
                    // outcomes inside this block return, so the code after it runs only when the
                    // block is skipped or throws.
                    if (UserPreferenceContainer.getInstance().SMEnabled && !IsOS(OS_ANYSERVER))
                    {
                        reportingControl1.InitializeReport(this.mReportingMode);
                        reportingControl1.SyncOnline = GUIConfiguration.getInstance().SMOnlineSync;
                        reportingControl1.SyncNewUser = GUIConfiguration.getInstance().SMSyncNewUser;
                        reportingControl1.SyncAuto = GUIConfiguration.getInstance().SMSyncAuto;
                        reportingControl1.SyncAutoOnSwitchUser = GUIConfiguration.getInstance().SMSyncAutoOnSwitchUser;
                        reportingControl1.AudioWarningThreshold = int.Parse(GUIConfiguration.getInstance().SMAudioWarningThreshold);
                        reportingControl1.SingleProcessorAffinity = GUIConfiguration.getInstance().SMSingleProcessorAffinity;


                        GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate",
                            new Velneto.LandeTor.r2Common.Utils.StatusBarMessageArgs(2, GUIIntercept.ApplyTranslation("Initializing Voice Recognition Engine Setup")));
                        // Success means the voice profile loaded for the user. On failure the
                        // report falls back to a dictation box while keeping Administrator edit
                        // mode, and ISSpeechMagicSyncSucceeded is cleared.
                        if (reportingControl1.InitializePhilips(UserPreferenceContainer.getInstance().GetSMProfileString, UserPreferenceContainer.getInstance().SMUser))
                        {
                            // if we got this far we are good to go with administrator
                            reportingControl1.EditMode = Velneto.LandeTor.ReportingController.ReportingDirector.UserMode.Administrator;

                            GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate",
                                    new Velneto.LandeTor.r2Common.Utils.StatusBarMessageArgs(2, GUIIntercept.ApplyTranslation("Initializing Recognizers...")));

                            // Grammar files are synchronized before InitRecognizers so the local
                            // grammar folder is current when recognizers start; phonetics are
                            // filled afterwards.
                            PrepareGrammarFiles();
                            reportingControl1.InitRecognizers();

                            FillInMissingPhonetics();

                            RISShellView.getInstance().ISSpeechMagicSyncSucceeded = true;

                            GlobalEventHandler.getInstance().FireEvent("ReportingReady");

                            GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate",
                                new Velneto.LandeTor.r2Common.Utils.StatusBarMessageArgs(2, GUIIntercept.ApplyTranslation("Ready - Reporting Voice Recognition Enabled")));
                       
                            reportingControl1.SoundRecorder.recordingSystem.OnStop += new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnStop);
                            return;
                        }
                        else // catch another scenario
                        {
                            RISShellView.getInstance().ISSpeechMagicSyncSucceeded = false;
                            this.mReportingMode = ReportingDirector.ReportingMode.DictationBox;
                            reportingControl1.EditMode = Velneto.LandeTor.ReportingController.ReportingDirector.UserMode.Administrator;
                            reportingControl1.InitializeReport(ReportingDirector.ReportingMode.DictationBox);
                            GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate",
                                new Velneto.LandeTor.r2Common.Utils.StatusBarMessageArgs(2, GUIIntercept.ApplyTranslation("Ready - Reporting (unable to initialize Voice Recognition System)")));
                            GlobalEventHandler.getInstance().FireEvent("ReportingReady");
                            reportingControl1.SoundRecorder.recordingSystem.OnStop += new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnStop);
                            return;
                        }
                    }


                    // Reached when SM is off for the user or the OS is a server. A user without
                    // Allow on author mode keeps the NuanceVR mode in User edit mode. A user with
                    // author mode falls through to the plain dictation box below.
                    if (AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Reporting.AuthorMode") != AuthLevelEnum.Allow)
                    {
                        RISShellView.getInstance().ISSpeechMagicSyncSucceeded = true;
                        reportingControl1.InitializeReport(this.mReportingMode);
                        reportingControl1.EditMode = Velneto.LandeTor.ReportingController.ReportingDirector.UserMode.User;
                        GlobalEventHandler.getInstance().FireEvent("ReportingReady");
                        GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate",
                                new Velneto.LandeTor.r2Common.Utils.StatusBarMessageArgs(2, GUIIntercept.ApplyTranslation("Ready - Reporting Voice Recognition Disabled")));

                        reportingControl1.SoundRecorder.recordingSystem.OnStop += new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnStop);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // A failure at any step above resets the speech engine, is logged, and then
                    // falls through to the dictation-box setup, so reporting still becomes ready.
                    reportingControl1.ResetSpeechMagic();
                    Logger.Log(124851, "SetupReportingSystem - Exception : " + ex);
                }
            }
            // Default path: taken when the site lacks voice recognition, speech is not installed,
            // an author-mode user skipped full voice setup, or setup threw.
            this.mReportingMode = ReportingDirector.ReportingMode.DictationBox;
            reportingControl1.EditMode = Velneto.LandeTor.ReportingController.ReportingDirector.UserMode.Administrator;
            reportingControl1.InitializeReport(ReportingDirector.ReportingMode.DictationBox);
            GlobalEventHandler.getInstance().FireEvent("StatusBarUpdate",
                new Velneto.LandeTor.r2Common.Utils.StatusBarMessageArgs(2, GUIIntercept.ApplyTranslation("Ready - Reporting")));
            GlobalEventHandler.getInstance().FireEvent("ReportingReady");
            reportingControl1.SoundRecorder.recordingSystem.OnStop += new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnStop);
        }

        /// <summary>
        /// Loads the auto-text lookup table and gives each row with a null PHONETIC the first
        /// transcription returned for its NAME. Rows with a null or empty result stay null. The
        /// table is written back only when some row changed, then reloaded so it matches the stored
        /// data.
        /// </summary>
        private void FillInMissingPhonetics()
        {
            Velneto.LandeTor.Datastore.WebReference.AutoText autoText = new Velneto.LandeTor.Datastore.WebReference.AutoText();
            Datastore.RISDataStore.getInstance().loadLookupTable(autoText);
            // The filter string is a DataTable expression, so only rows whose PHONETIC column is
            // DBNull are visited.
            foreach (Velneto.LandeTor.Datastore.WebReference.AutoText.AUTO_TEXTRow autoTextRow in autoText.AUTO_TEXT.Select("PHONETIC is null"))
            {
                string[] phonetics = Velneto.LandeTor.ReportingController.ReportingDirector.getInstance().PhoneticTranscribe(autoTextRow.NAME);
                if (phonetics != null && phonetics.Length > 0)
                    autoTextRow.PHONETIC = phonetics[0];
            }
            if (autoText.HasChanges())
            {
                Datastore.RISDataStore.getInstance().updateLookupTable(autoText);
                Datastore.RISDataStore.getInstance().loadLookupTable(autoText);
            }
        }

        #endregion

        /// <summary>
        /// Brings the local grammar folder in line with the user's SM profile. It collects the
        /// command, dictation and second command grammar names, returning early when all three are
        /// absent or empty. It downloads everything when the folder is empty, and otherwise
        /// downloads only names missing locally plus local files found outdated.
        /// </summary>
        private void PrepareGrammarFiles()
        {
            Logger.Log(100783);

            DirectoryInfo localDir = new System.IO.DirectoryInfo(Velneto.LandeTor.r2Common.Reporting.ReportingSettings.ReportingGrammarPath);
            Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer up = Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance();
            System.Collections.Generic.List<string> serverGrammaFilesList = new System.Collections.Generic.List<string>();
            // Each grammar list is optional in the profile; the Is...Null checks skip absent ones
            // instead of adding nothing or failing on a null array.
            if (!up.GetSMProfile.IscommandGrammarsNull())
                serverGrammaFilesList.AddRange(up.GetSMProfile.commandGrammars);
            if (!up.GetSMProfile.IsdictationGrammarsNull())
                serverGrammaFilesList.AddRange(up.GetSMProfile.dictationGrammars);
            if (!up.GetSMProfile.Iscommand2GrammarsNull())
                serverGrammaFilesList.AddRange(up.GetSMProfile.command2Grammars);
            up = null;
            // no grammars are configured for the user, let's exit
            if (serverGrammaFilesList.Count == 0)
            {
                return;
            }

            FileInfo[] localFiles = localDir.GetFiles();

            // first time download, we need to download all grammar files
            if (localFiles.Length == 0)
            {
                DownloadGrammarFiles(serverGrammaFilesList.ToArray());
            }
            else
            {
                // let's first check if the grammar file list is matching
                bool hasMatch = false;
                List<string> downloadFileName = new List<string>();
                foreach (string serverFile in serverGrammaFilesList)
                {
                    foreach (FileInfo localFile in localFiles)
                    {
                        // Names are compared trimmed and lower-cased, so "Cmd.GRM " on the server
                        // matches a local "cmd.grm".
                        if (serverFile.ToLower().Trim() == localFile.Name.ToLower().Trim())
                        {
                            hasMatch = true;
                            break;
                        }
                    }
                    // The flag is reset after a match so the next server name starts its scan
                    // unmatched.
                    if (hasMatch)
                        hasMatch = false;
                    else
                        downloadFileName.Add(serverFile);
                }

                // Server file metadata comes from the SPEECHMAGIC configuration list for the first
                // application user's file schema; it is used to judge whether files already on
                // disk are stale.
                Datastore.WebReference.ConfigurationFileList configList = Datastore.RISDataStore.getInstance().getConfigurationFileListByType("SPEECHMAGIC", UserContext.getInstance().userDetail.APPLICATION_USER[0].FILE_SCHEMA);
                foreach (FileInfo localFile in localFiles)
                {
                    // Single quotes in the file name are doubled to keep the filter expression
                    // valid. Sorting by VERSION DESC puts the highest version in rows[0].
                    Datastore.WebReference.ConfigurationFileList.CONFIGURATION_FILERow[] rows = (Datastore.WebReference.ConfigurationFileList.CONFIGURATION_FILERow[])configList.CONFIGURATION_FILE.Select("NAME = '" + localFile.Name.Replace("'", "''") + "'", "VERSION DESC");
                    // Local files with no server entry are left as they are and never queued here.
                    if (rows.Length == 0)
                    {
                        continue;
                    }

                    // A file is refreshed when it was created before the server's LAST_UPDATED, or
                    // when its write time differs from its creation time, meaning it changed on
                    // disk after download. For example, a file created at 09:00 with a server
                    // LAST_UPDATED of 10:00 is deleted and queued. A file matched in the first
                    // loop is only queued here, so it is not added twice.
                    if (localFile.CreationTime < rows[0].LAST_UPDATED || localFile.CreationTime != localFile.LastWriteTime)
                    {
                        downloadFileName.Add(localFile.Name);
                        localFile.Delete();
                    }
                }

                // download the missing or outdated files
                if (downloadFileName.Count > 0)
                    DownloadGrammarFiles(downloadFileName.ToArray());
            }
        }
    }
}
