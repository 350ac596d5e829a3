/*
 * Runs the shell's idle-lock countdown, memory warnings, window-activation handling and ribbon
 * tool clicks, and sends most ribbon clicks to the older menu handlers. A ten-second idle poll in
 * timerCheckIdle2_Elapsed compares idle time with the configured lock time, then arms
 * timerLogoutWarn and sets mLogoutCountDown. Each warning tick then does one of three things: it
 * cancels the warning, shows the remaining count in the status bar, or locks the workstation once
 * the count reaches zero. SpeechMike function buttons are mapped through user preferences to a GUI
 * action row and run as a shell action. Docked panes follow the active MDI tab, and the memory
 * timer re-arms itself after each check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Velneto.LandeTor.r2Common.Controls;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Lib.util;
using Infragistics.Win.UltraWinToolbars;
using System.Reflection;
using System.Diagnostics;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using System.Collections;
using Velneto.LandeTor.Datastore.WebReference;
using System.Threading;
using System.IO;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using System.Security.Cryptography;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTabbedMdi;
using Velneto.LandeTor.Datastore.DataExporter;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.Configuration;
using System.Diagnostics.Eventing.Reader;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using CentralManagement.Common.Enums;
using CentralManagement.CommonLogic;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Peripherals;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;


namespace Velneto.LandeTor.UI.Views
{
    /// <summary>
    /// This is the RIS Shell view.
    /// This view will contain, menu bar, tool bar, a status bar and 
    /// three areas to be used by widgets. (Or maybe the workflow module should take care of this.)
    /// 
    /// </summary>
    public partial class RISShellView : RISForm, Velneto.LandeTor.r2Common.Controls.IComponents
    {
        /// <summary>
        /// Runs while the logout warning is armed and moves mLogoutCountDown down by one per tick.
        /// Example: with a count of 30, the status bar reads 30, 29 and so on until the tick that
        /// finds 0, which locks the workstation.
        /// </summary>
        private void timerLogoutWarn_Tick(object sender, EventArgs e)
        {
            // A lock time of zero turns idle locking off, so the warning does nothing and the
            // timer is left as it is.
            if (mWorkstationLockTime == 0)
            {
                return;
            }
            // Stop the warning when activity resumed or the sound recorder is busy.
            if (mWorkstationLockTime * 60 * 1000 - IdleTimeFinder.GetIdleTime() >= ((SystemConfiguration)GUIConfiguration.getInstance()).WorkstationLockTimeWarning * 1000 || !isSoundRecorderReallyIdle())
            {
                // The remaining time (lock time converted from minutes to milliseconds, minus idle
                // time) has risen back to the warning window or above. This means the user was
                // active again, or dictation audio is in use, so the countdown is dropped.
                timerLogoutWarn.Enabled = false;

                // Clears the countdown text that was left in the status bar.
                StatusBarUpdate("", 0, false);
            }
            // When the count down reaches zero and a lock event has not yet taken place Lock the workstation.
            else if (mLogoutCountDown == 0 && !WorkstationLock.LockedState && !WorkstationLock.ExternallyControlled)
            {
                // Call Lock
                Logging.Logger.Log(102643m);

                // Runs only once: later ticks find LockedState set and fall through to the
                // countdown branch. External control of the lock also keeps this branch from
                // firing.
                WorkstationLock.LockWorkstation();
            }
            else
            {
                // The template is translated before the count is put in, so localized text keeps
                // its {0} placeholder.
                string logoutMsg = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Logging out in {0} seconds...");
                StatusBarUpdate(String.Format(logoutMsg, mLogoutCountDown), 0, false);
                // Decremented after display, so the number shown is the value checked for zero on
                // the next tick.
                mLogoutCountDown--;
            }
        }

        /// <summary>
        /// Treats the recorder as busy while it is playing, recording or waiting in record standby,
        /// so dictation is never cut off by the idle lock. With no reporting control or no
        /// recorder, it counts as idle.
        /// </summary>
        private bool isSoundRecorderReallyIdle()
        {
            if (reportingControl1 != null && reportingControl1.SoundRecorder != null)
            {
                if ((reportingControl1.SoundRecorder.isPlaying || reportingControl1.SoundRecorder.isRecording) || reportingControl1.SoundRecorder.isRecordInStandBy)
                    return false;
            }
            return true;
            
        }

        /// <summary>
        /// This function resets layout to default
        /// </summary>
        private void resetLayout()
        {
            // Only RISForm tabs have a layout that the layout manager can reset, so other forms
            // are skipped without a prompt.
            Form activeForm = getInstance().ultraMdiManager.ActiveTab.Form;
            if (activeForm is RISForm)
            {
                DialogResult res = MessageBoxCS.Show(this, "Are you sure you want to reset this form layout?", "Reset Confirmation", MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                   // Resets only after the user confirms, because the active form's saved layout
                   // is replaced by its default.
                   Main_Components.UniqueLayout.UniqueLayoutManager.getInstance().resetLayout(activeForm as RISForm);
                }
            }
        }

        /// <summary>
        /// Restores the active RISForm's layout changes through the layout manager. The
        /// recent-change flag and the Undo option are then cleared even when the active form is not
        /// a RISForm.
        /// </summary>
        private void UndoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form activeForm = getInstance().ultraMdiManager.ActiveTab.Form;
            if (activeForm is RISForm)
            {
                Main_Components.UniqueLayout.UniqueLayoutManager.getInstance().UndoLayoutChanges(activeForm as RISForm);
            }
            mIsLayoutRecentlyChanged = false;
            EnableUndoOption(false);
        }

        /// <summary>
        /// Closes the active tab's form only if it is a RISForm, and forgets any pending layout
        /// change either way.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form activeForm = getInstance().ultraMdiManager.ActiveTab.Form;
            if (activeForm is RISForm)
            {
                activeForm.Close();
            }
            mIsLayoutRecentlyChanged = false;
        }

        /// <summary>
        /// The flag is cleared and Undo is disabled even when the user answers No in resetLayout,
        /// because the prompt's result is not passed back here.
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            resetLayout();
            mIsLayoutRecentlyChanged = false;
            EnableUndoOption(false);
        }

        /// <summary>
        /// Hooks the four SpeechMike function buttons to handlers by event name. Each handler reads
        /// its own action key from user preferences when pressed, so a changed preference applies
        /// without registering again.
        /// </summary>
        private void InitializeSpeechMikeActions()
        {
            EventHelper.RegisterEvent(typeof(PeripheralControl),
                    "OnFunction1_Pressed", new EventHandler(SpeechMike_OnFunction1_Pressed));
            EventHelper.RegisterEvent(typeof(PeripheralControl),
                    "OnFunction2_Pressed", new EventHandler(SpeechMike_OnFunction2_Pressed));
            EventHelper.RegisterEvent(typeof(PeripheralControl),
                    "OnFunction3_Pressed", new EventHandler(SpeechMike_OnFunction3_Pressed));
            EventHelper.RegisterEvent(typeof(PeripheralControl),
                    "OnFunction4_Pressed", new EventHandler(SpeechMike_OnFunction4_Pressed));
        }

        /// <summary>
        /// Shared by all four SpeechMike buttons. Peripheral events can arrive off the UI thread,
        /// so the call is re-posted with BeginInvoke and this invocation returns at once. Shell
        /// actions then run on the UI thread.
        /// </summary>
        private void SpeechMike_OnFunctionButton_Pressed(decimal aGUIActionKey)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => SpeechMike_OnFunctionButton_Pressed(aGUIActionKey)));
                return;
            }

            // A key of zero or less means no action is assigned to that button, so the press is
            // ignored.
            if (aGUIActionKey > 0)
            {
                GuiScreenDetail lGuiActionActions = new GuiScreenDetail();
                // Swaps the empty dataset for the cached lookup table with the same DataSetName.
                // Every GUI_ACTION lookup below reads from that table.
                lGuiActionActions = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(lGuiActionActions.DataSetName);
                string lActionType = lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).SHELL_ACTION;
                // Combines the row's base parameters with its override parameters and the SYSTEM
                // value. A null column is passed as null rather than read, because reading a null
                // typed-dataset column raises an error.
                string lActionParams = UtilMethods.mergeGUIActionsParams(
                    (lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).IsACTION_PARAMSNull()) ? null : lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).ACTION_PARAMS,
                    (lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).IsACTION_PARAMS_OVERRIDENull()) ? null : lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).ACTION_PARAMS_OVERRIDE,
                      lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).SYSTEM);
                string lDescription = lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).DESCRIPTION;
                if (lGuiActionActions.GUI_ACTION.FindByGUI_ACTION_KEY(aGUIActionKey).ACTIVE.ToString() == "Y")
                {
                    // Builds the descriptor the factory parses. Example: SHELL_ACTION
                    // "TabFocusOrCreate" with parameters "Tab=X" gives
                    // "Action=TabFocusOrCreate;Tab=X".
                    String guiAction = "Action=" + lActionType + ";" + lActionParams;
                    IShellAction guiActionInc = ShellActionFactory.getAction(guiAction);
                    guiActionInc.DoAction();
                }
                else
                {
                    // An inactive action is not run. The user is warned instead, by the action's
                    // description, that the configured action is no longer active.
                    MessageBoxCS.Show(String.Format(r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("The GUI action, '{0}', you have configured is no longer active."), lDescription), "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                }
            }
        }

        /// <summary>
        /// The four button handlers differ only in which preference key they read before calling
        /// the shared dispatcher.
        /// </summary>
        private void SpeechMike_OnFunction1_Pressed(object sender, EventArgs e)
        {
            decimal aGUIActionKey = r2Common.Utils.UserPreferenceContainer.getInstance().SpeechMikeFunction1ActionKey;
            SpeechMike_OnFunctionButton_Pressed(aGUIActionKey);
        }

        private void SpeechMike_OnFunction2_Pressed(object sender, EventArgs e)
        {
            decimal aGUIActionKey = r2Common.Utils.UserPreferenceContainer.getInstance().SpeechMikeFunction2ActionKey;
            SpeechMike_OnFunctionButton_Pressed(aGUIActionKey);
        }

        private void SpeechMike_OnFunction3_Pressed(object sender, EventArgs e)
        {
            decimal aGUIActionKey = r2Common.Utils.UserPreferenceContainer.getInstance().SpeechMikeFunction3ActionKey;
            SpeechMike_OnFunctionButton_Pressed(aGUIActionKey);
        }

        private void SpeechMike_OnFunction4_Pressed(object sender, EventArgs e)
        {
            decimal aGUIActionKey = r2Common.Utils.UserPreferenceContainer.getInstance().SpeechMikeFunction4ActionKey;
            SpeechMike_OnFunctionButton_Pressed(aGUIActionKey);
        }
        private void consoleOutputToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the console output window.
            StandardOutput.Display();
        }
        private void dynamicWLSearchMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same launcher call as nav items, so an open Dynamic WL Search tab is
            // focused instead of a second one being created.
            NavItemLauncher.Instance.Launch("TabFocusOrCreate",
                "Tab=DynamicWLSearchEditorForm");
        }
        private void encryptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same open-file dialog serves encrypt and decrypt, so the title is set on each
            // use.
            mOpenFileForEncryption.Title = "Choose file to encrypt";

            if (mOpenFileForEncryption.ShowDialog() == DialogResult.OK)
            {
                string fileToEncrypt = mOpenFileForEncryption.FileName;

                if (File.Exists(fileToEncrypt))
                {
                    // Reads raw bytes so that binary files can be encrypted as well as text.
                    var bytesRead = File.ReadAllBytes(fileToEncrypt);

                    // Encrypt bytes
                    var encryptedString = AesHelper.EncryptPassword(bytesRead, r2Common.Utils.UserContext.getInstance().password);

                    // The save dialog named for decryption is also used for saving encrypted
                    // output, and only its title changes.
                    mSaveFileAfterDecryption.Title = "Save encrypted file";
                    if (mSaveFileAfterDecryption.ShowDialog() == DialogResult.OK)
                    {
                        File.WriteAllText(mSaveFileAfterDecryption.FileName, encryptedString);
                    }
                }
                else
                {
                    MessageBox.Show("File not found");
                }
            }
        }

        private void decryptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mOpenFileForEncryption.Title = "Choose file to decrypt";

            if (mOpenFileForEncryption.ShowDialog() == DialogResult.OK)
            {
                string fileToDecrypt = mOpenFileForEncryption.FileName;

                if (File.Exists(fileToDecrypt))
                {
                    //For some reason, ReadAllLines was removing EOL chars
                    string stringToDecrypt = File.ReadAllText(fileToDecrypt);

                    // Decrypt bytes
                    var decrpytedBytes = AesHelper.DecryptPassword(stringToDecrypt, r2Common.Utils.UserContext.getInstance().password);

                    mSaveFileAfterDecryption.Title = "Save decrypted file";
                    if (mSaveFileAfterDecryption.ShowDialog() == DialogResult.OK)
                    {
                        File.WriteAllBytes(mSaveFileAfterDecryption.FileName, decrpytedBytes);
                    }
                }
                else
                {
                    MessageBox.Show("File not found");
                }
            }
        }

        /// <summary>
        /// Warns when SMEnabled is off, then always asks the reporting director to start initial
        /// training.
        /// </summary>
        private void initialTrainingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!r2Common.Utils.UserPreferenceContainer.getInstance().SMEnabled)
            {
                MessageBoxCS.Show("No Speech User defined. Initial Training can't be performed.");
            }

            ReportingDirector.getInstance().StartInitialTraining();
        }

        //This function was added for m162 requirement (cr 6548).
        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs on every Help tab selection. Only a selection made while Shift and Control are
            // both held toggles the deLocalize preference; otherwise nothing happens.
            if (((Control.ModifierKeys & Keys.Shift) == Keys.Shift) && ((Control.ModifierKeys & Keys.Control) == Keys.Control))
            {
                r2Common.Utils.UserPreferenceContainer.getInstance().deLocalize = !r2Common.Utils.UserPreferenceContainer.getInstance().deLocalize;
                if (r2Common.Utils.UserPreferenceContainer.getInstance().deLocalize)
                    MessageBox.Show(new Form { TopMost = true },"This administrative function has disabled language localization and colour gradients. You may now re-launch your worklist");
                else
                    MessageBox.Show(new Form { TopMost = true },"Language localization and gradients have been restored. You may now re-launch your worklist");
            }
        }

        /// <summary>
        /// The emergency flag is set before ShowRoleItemsForUser, so the role-based menu items and
        /// the title bar are rebuilt from the new privilege state. The change is also logged to the
        /// datastore.
        /// </summary>
        private void ActivateEmergencysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RisState.GetInstance()[AuthorizationManager.EMERGENCY] = true;
            RISDataStore.getInstance().logEmergencyPrivilegesActivation(true);
            ShowRoleItemsForUser();
            SetShellTitleBar();
        }

        /// <summary>
        /// Mirrors activation: clears the flag, logs the change, then refreshes role items and the
        /// title so the elevated options disappear.
        /// </summary>
        private void DeactivateEmergencysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RisState.GetInstance()[AuthorizationManager.EMERGENCY] = false;
            RISDataStore.getInstance().logEmergencyPrivilegesActivation(false);
            ShowRoleItemsForUser();
            SetShellTitleBar();
        }

        #region IComponents Members
    
        /// <summary>
        /// Idle poll. After the first tick the interval is forced to ten seconds, whatever it
        /// started at.
        /// </summary>
        private void timerCheckIdle2_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Reset the interval to occur every ten seconds.
            timerCheckIdle2.Interval = 10e3;//ten seconds

            var workstationLockTimeWarning = ((SystemConfiguration)GUIConfiguration.getInstance()).WorkstationLockTimeWarning;

            // Arms the warning once the remaining time falls to the warning length plus ten
            // seconds, which covers the ten-second gap between polls. Example: lock time 15 and
            // warning 30 give 900000 ms minus idle at or below 40000 ms, so idle must reach 860000
            // ms.
            if (mWorkstationLockTime * 60 * 1000 - IdleTimeFinder.GetIdleTime() <= ((workstationLockTimeWarning + 10) * 1000) && !WorkstationLock.LockedState && !WorkstationLock.ExternallyControlled)
            {
                // Arms only when not already counting, so polls that come during the countdown do
                // not restart it.
                if (timerLogoutWarn.Enabled == false)
                { 
                    // Uses the smaller of mWorkstationLockTime * 100 (rounded) and the warning
                    // length. Example: lock time 15 and warning 30 compare 1500 with 30, so the
                    // countdown starts at 30.
                    if (mWorkstationLockTime * 100 < workstationLockTimeWarning) 
                    {
                        mLogoutCountDown = Math.Round(mWorkstationLockTime * 100);
                    } 
                    else 
                    {
                        mLogoutCountDown = workstationLockTimeWarning;
                    }

                    timerLogoutWarn.Enabled = true;
                }
            }
            else
            {
                // Outside the warning window, or while locked or externally controlled, the
                // countdown is cleared and the warning timer is stopped.
                mLogoutCountDown = -1;
                timerLogoutWarn.Enabled = false;
            }
        }

        /// <summary>
        /// Keeps the patient history pane open only for diagnose and create/edit report tabs and
        /// closes it for any other tab. Each state is changed only when it differs, so no redundant
        /// dock change is made.
        /// </summary>
        private void ultraMdiManager_TabActivated(object sender, MdiTabEventArgs e)
        {
            HandleReportHelperVisibility(e);

            DockableControlPane historyPane = ultraDockManager1.PaneFromControl(patientHistoryContainer1);
            if (historyPane != null)
            {
                if (e.Tab.Form is ContextAwareDiagnose || e.Tab.Form is ContextAwareCreateEditReport)
                {
                    if (historyPane.Closed)
                    {
                        historyPane.Closed = false;
                    }
                }
                else
                {
                    if (!historyPane.Closed)
                    {
                        historyPane.Closed = true;
                    }
                }
            }
        }

        /// <summary>
        /// The same ReportingHelperHandler call is used both to show and to hide the helper pane.
        /// It is called only when the pane's Closed state differs from what the active tab needs.
        /// </summary>
        private void HandleReportHelperVisibility(MdiTabEventArgs e)
        {
            DockableControlPane helperPane = ultraDockManager1.PaneFromControl(reportingHelper);
            if (e.Tab.Form is ContextAwareDiagnose || e.Tab.Form is ContextAwareCreateEditReport)
            {
                if (helperPane.Closed)
                {
                    getInstance().ReportingHelperHandler(this, null);
                }
            }
            else
            {
                if (!helperPane.Closed)
                    getInstance().ReportingHelperHandler(this, null);
            }
        }

        private void syncAdaptationDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Asks the reporting director to sync the user cache for speech adaptation data.
            ReportingDirector.getInstance().SyncUserCache();
        }

        private void syncAdaptationDataToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // A second menu item with a similar name runs the Philips synchronization instead of
            // the user-cache sync.
            ReportingDirector.getInstance().SynchronizePhilips();
        }

        private void resetSpeechSessionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Resets the speech session and then sets up the reporting system again, so a fresh
            // session is ready after the reset.
            ReportingDirector.getInstance().ResetSpeechMagic();
            getInstance().SetupReportingSystem();
        }

        /// <summary>
        /// Exposes the designer's component container through the IComponents interface.
        /// </summary>
        public IContainer Components
        {
            get { return components; }
        }

        #endregion

        #region Chat Toolbar
        /// <summary>
        /// Tells the chat controller the user is connecting, then restores the chat list on a
        /// background task so the shell is not blocked. The catch covers only the connect call and
        /// the task start: errors thrown inside the task do not reach it.
        /// </summary>
        private void initializeRISChat()
        {
            try
            {
                RISChatController.Instance.InformUserConnecting();

                var task = new Task(() =>
                {
                    RISChatController.Instance.RestoreChatsList();
                });

                task.Start();

                // Set once the task has started, not when it finishes, so VisibleChanged does not
                // start chat a second time.
                IsRISChatInitialized = true;
            }
            catch (Exception)
            {
                MessageBoxCS.Show("retrieving last chats failed");
            }
        }
        #endregion
       
        private void RISShellView_VisibleChanged(object sender, EventArgs e)
        {
            // Every time the shell loses focus and it is then regained all of the below code
            // should be re-run.
            if (Visible == true)
            {
                UpdateChangePassword();

                // Chat is set up only on the first visible change that finds it uninitialized. A
                // user without the chat setting or without REGULAR authority gets a hidden chat
                // button instead.
                if (IsRISChatInitialized == false)
                {
                    // Verify the user who is logging in has the authority to see the chat button..otherwise we make it invisible
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).InstantMessagingAvailable
                  && AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.REGULAR)
                    {
                        initializeRISChat();
                    }
                    else
                    {
                        ToolbarChatBtn.Visible = false;
                    }
                }

                // Verify the user who is logging in has the authority to see the Broadcast button..otherwise we make it invisible
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.BroadcastMessaging.Available") == AuthLevelEnum.REGULAR)
                {
                    BroadcastMessageController.Instance.InitilaizeBroadcastMessage(false);
                }
            }
        }

        #region Administration
       
        private void exportMissingLanguageTagsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Builds a time-stamped name under the UI folder. Colons are removed from the
            // time-zone offset (for example "+02:00" becomes "+0200"). The hour uses the 12-hour
            // "hh" format.
            string file = Path.Combine(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.UI),
                        "MissingLanguageTags " + DateTime.Now.ToString("yyyy-MM-ddThh-mm-sszzz").Replace(":", string.Empty) + ".xlsx");

            // The header row defines two columns: tag text and the stack trace recorded for it.
            ExcelWriter writer = new ExcelWriter(file, "MissingLanguageTags", new string[]
                    {
                        "Missing Language Tag",
                        "Stack trace"
                    });



            foreach (var missingTag in RISDataStore.getInstance().ItemsNeedingTranslation)
            {

                // Angle brackets are trimmed from both ends of each tag key. The value is written
                // as the stack-trace column.
                writer.AddRow(new string[]
                    { 
                        missingTag.Key.Trim('<','>'),
                        missingTag.Value
                    });
            }

            // The workbook is written to disk only after all rows are added and the columns are
            // sized, then the user is told where the file is.
            writer.AutoFitColumns();
            writer.FlushToDisk();

            MessageBoxCS.Show(string.Format("Missing language tags were exported to: {0}", Environment.NewLine + file),false);
        }
        #endregion

        /// <summary>
        /// Handles two window messages before normal processing, which always runs last through
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_PARENTNOTIFY = 0x210;
            const int WM_ACTIVATEAPP = 28;

            // WM_PARENTNOTIFY arrives when a child window is clicked or created. Activating here
            // brings the shell forward when the user clicks into child content while it is not
            // active (activating the active shell again would move the focus off a grid's new
            // editing box, ending its edit).
            if (this.Focused==false && m.Msg == WM_PARENTNOTIFY && !ContainsFocus)
            {
                Activate();
            }


            // WM_ACTIVATEAPP carries a nonzero WParam when the application is gaining activation
            // and zero when it is losing it. Key-press handling is registered or removed to match.
            if (m.Msg == WM_ACTIVATEAPP)
            {
                if (m.WParam != IntPtr.Zero)
                {
                    VSDebug.WriteLine(string.Format("{0} RISShellView WndProc Activated", DateTime.Now.ToLongTimeString()));

                    RegisterKeyPress();
                }
                else
                {
                    VSDebug.WriteLine(string.Format("{0} RISShellView WndProc Deactivated", DateTime.Now.ToLongTimeString()));

                    DeregisterKeyPress();
                }
            }
            base.WndProc(ref m);
        }

        #region Ribbon

        /// <summary>
        /// Changed the menu items from the menu to toolbar items clicks, RITM0339108
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Routes each ribbon tool key to the older menu handler that does the same job. The
            // keys must match the tool keys set on the toolbar manager exactly. Keys with no case,
            // and the group keys handled with an empty break, do nothing.
            switch (e.Tool.Key)
            {
                case "Dashboard":
                    DashboardToolStripMenuItem_Click(sender, e);
                    break;
                case "Management Reports":
                    managementReportsToolStripMenuItem_Click(sender, e);
                    break;
                case "Labels and Forms":
                    labelsAndFormsToolStripMenuItem_Click(sender, e);
                    break;
                case "Clinical Quality Measures":
                    cqmToolStripMenuItem_Click(sender, e);
                    break;
                case "Correspondence Letters":
                    correspondenceLettersToolStripMenuItem_Click(sender, e);
                    break;
                case "Preparation Letters":
                    prepLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "mammoLetters":
                    break;
                case "Lay Letters":
                    LayLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "Follow Up Letter":
                    FollowupLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "newMammoLetters":
                    break;
                case "Interpretation Lay Letters":
                    InterpretationLayLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "Lay Letter":
                    NewLayLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "First Reminder Letter":
                    FirstReminderLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "Second Reminder Letter":
                    SecondReminderLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "Third Reminder Letter":
                    ThirdReminderLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "First Certified Letter":
                    FirstCertifiedLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "Second Certified Letter":
                    SecondCertifiedLetterToolStripMenuItem_Click(sender, e);
                    break;
                case "Distribution Monitor":
                    distributionMonitorMenuItem_Click(sender, e);
                    break;

                case "User Preferences":
                    userPreferencesToolStripMenuItem_Click(sender, e);
                    break;
                case "View RIS Shortcuts":
                    viewRISShortcutsToolStripMenuItem_Click(sender, e);
                    break;
                case "Change Password":
                    changePasswordToolStripMenuItem_Click(sender, e);
                    break;
                case "Lock Workstation":
                    tsbLockWorkstation_Click(sender, e);
                    break;

                case "Dynamic WL Search":
                    dynamicWLSearchMenuItem_Click(sender, e);
                    break;

                case "Default Printers":
                    defaultPrintersToolStripMenuItem_Click(sender, e);
                    break;

                case "Emergency Privileges":
                    break;
                case "Activate":
                    ActivateEmergencysToolStripMenuItem_Click(sender, e);
                    break;
                case "Deactivate":
                    DeactivateEmergencysToolStripMenuItem_Click(sender, e);
                    break;
                case "Procedure Search":
                    ProcedureSearchMenuItem_Click(sender, e);
                    break;
                case "Approval Rules User Association":
                    approvalRulesUseAssociationMenuItem_Click(sender, e);
                    break;
                case "Coordinator Management":
                    qaCoordinatorManagemetnMenuItem_Click(sender, e);
                    break;
                case "Peer Review Configuration Editor":
                    peerReviewConfigurationEditorMenuItem_Click(sender, e);
                    break;

                case "Display Layout":
                    break;
                // The "Save" tool key runs the Undo layout handler.
                case "Save":
                    UndoToolStripMenuItem_Click(sender, e);
                    break;
                case "Reset":
                    resetToolStripMenuItem_Click(sender, e);
                    break;

                case "Initial Training":
                    initialTrainingToolStripMenuItem_Click(sender, e);
                    break;

                case "Audio Wizard":
                    audioWizardToolStripMenuItem_Click(sender, e);
                    break;

                case "Console Output":
                    consoleOutputToolStripMenuItem_Click(sender, e);
                    break;

                case "Customization Studio":
                    customizationStudioStripMenuItem_Click(sender, e);
                    break;

                case "Chat":
                    toolbarChatBtn_ButtonClick(sender, e);
                    break;

                case "ChatByContext":
                    startNewChatForCurrentContext(sender, e);
                    break;

                case "Broadcast":
                    toolbarBroadcastMessagesBtn_ButtonClick(sender, e);
                    break;

                case "Encrypt":
                    encryptToolStripMenuItem_Click(sender, e);
                    break;
                case "Decrypt":
                    decryptToolStripMenuItem_Click(sender, e);
                    break;
                case "Logout":
                    logoutToolStripMenuItem_Click(sender, e);
                    break;
                case "Exit":
                    MenuFileExitItem_Click(sender, e);
                    break;
                case "Help Topics":
                    helpTopicsToolStripMenuItem_Click(sender, e);
                    break;
                case "Export Missing Language Tags":
                    exportMissingLanguageTagsToolStripMenuItem_Click(sender, e);
                    break;
                case "About":
                    MenuHelpAboutItem_Click(sender, e);
                    break;
            }

        }


        /// <summary>
        /// Selecting the Help ribbon tab runs the help handler. That handler's Shift+Control check
        /// decides whether anything happens.
        /// </summary>
        private void ultraToolbarsManager1_AfterRibbonTabSelected(object sender, RibbonTabEventArgs e)
        {
            if (e.Tab.Key == "tabHelp")
            {
                helpToolStripMenuItem_Click(sender, e);
            }
        }

        /// <summary>
        /// Hides the Quick Access Toolbar's add/remove and position items from the toolbar list
        /// dropdown.
        /// </summary>
        private void ultraToolbarsManager1_BeforeToolbarListDropdown(object sender, BeforeToolbarListDropdownEventArgs e)
        {
            e.ShowQuickAccessToolbarAddRemoveMenuItem = false;
            e.ShowQuickAccessToolbarPositionMenuItem = false;
        }

        private void ultraToolbarsManager1_BeforeApplicationMenuDropDown(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The patient-history header label in the application menu is shown only when the
            // recent-context manager has patient menu items to list under it.
            if (mRecentContextButtonToolMgr != null)
                ultraToolbarsManager1.Tools["patientHistoryHeaderLabel"].SharedProps.Visible = mRecentContextButtonToolMgr.IsThereAnymPatientMenuItems();
        }

        #endregion

        #region MemoryConsumptionNotificaiton

        /// <summary>
        /// The handler unhooks itself and stops the timer while checking, so ticks cannot overlap,
        /// then restarts and hooks itself back in. The check runs only in a 32-bit process. After
        /// an alert the interval becomes 60000 ms, one minute between checks.
        /// </summary>
        private void timerMemoryNotification_Elapsed(object sender, EventArgs e)
        {
            EventHelper.UnRegisterEvent(sender, "Elapsed", new System.Timers.ElapsedEventHandler(this.timerMemoryNotification_Elapsed));
            (sender as System.Timers.Timer).Stop();

            if (!Environment.Is64BitProcess)
            {
                bool isChecked = checkMemoryConsumption();
                if (isChecked)
                {
                    (sender as System.Timers.Timer).Interval = 60000;
                }
            }
            (sender as System.Timers.Timer).Start();
            EventHelper.RegisterEvent(sender, "Elapsed", new System.Timers.ElapsedEventHandler(this.timerMemoryNotification_Elapsed));
        }

        private bool checkMemoryConsumption()
        {
            bool isAlert = false;
            try
            {
                using (Process proc = Process.GetCurrentProcess())
                {
                    // A large-address-aware executable gets the higher threshold. The thresholds
                    // are compared in bytes against the process's virtual memory size.
                    bool isLargeAware = CheckMemory.IsLargeAware(proc.MainModule.FileName);
                    if (isLargeAware)
                    {
                        //4G in practice,  when memory over 2.8G, trigger notification
                        if (proc.VirtualMemorySize64 > 2800000000)
                        {
                            isAlert = true;
                        }
                    }
                    else
                    {
                        //2G in practice,  when memory over 1.8G, trigger notification
                        if (proc.VirtualMemorySize64 > 1800000000)
                        {
                            isAlert = true;
                        }
                    }
                    if (isAlert)
                    {
                        string content = "High memory consumption is found, it is recommended to save the current flow and restart RIS client, continue to work may cause data loss and instability.";
                        ComponentRolesEnum currentComponent = ComponentIdentity.getInstance().ComponentRole;
                        // The event-log source name comes from the component role's enum name,
                        // parsed into EventLogHelper.ComponentEnum, so both enums must share that
                        // name.
                        string sourceName = EnumExtension.DisplayName((EventLogHelper.ComponentEnum)Enum.Parse(typeof(EventLogHelper.ComponentEnum), currentComponent.ToString()));
                        EventLogHelper.WriteToEventLog(sourceName, content, System.Diagnostics.EventLogEntryType.Error, EventLogHelper.ActionEventIDEnum.MemoryHighConsumption_4000);
                        LogManager.GetCachedLogger("MemoryConsumption").Error("checkMemoryConsumption warning: " + content + Environment.NewLine + "Size: " + proc.VirtualMemorySize64);
                        // Writes the alert to the event log, then the memory logger, then shows it
                        // to the user.
                        displayMessage("High Memory Consumption", content);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including reading the process module, is logged and reported as no
                // alert. The timer then keeps its current interval.
                LogManager.GetCachedLogger("MemoryConsumption").Error("checkMemoryConsumption failed: " + ex.ToString());
            }
            return isAlert;
        }

        /// <summary>
        /// The timer can call this off the UI thread, so the box is shown through a blocking Invoke
        /// in that case. The owner is a non-top-level form parented to the shell, so the box is
        /// centered on it.
        /// </summary>
        private void displayMessage(string title, string message)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => MessageBoxCS.Show(
                    new System.Windows.Forms.Form { TopMost = true, TopLevel = false, Parent = this, StartPosition = FormStartPosition.CenterParent },
                    GUIIntercept.ApplyTranslation(message),
                    GUIIntercept.ApplyTranslation(title),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, false)));
            }
            else
            {
                MessageBoxCS.Show(
                    new System.Windows.Forms.Form { TopMost = true, TopLevel = false, Parent = this, StartPosition = FormStartPosition.CenterParent },
                    GUIIntercept.ApplyTranslation(message),
                    GUIIntercept.ApplyTranslation(title),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
            }
        }

        #endregion

        private void RISShellView_Activated(object sender, EventArgs e)
        {

        }
    }
}
