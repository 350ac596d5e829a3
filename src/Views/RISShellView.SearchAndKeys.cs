/*
 * Handles the shell's toolbar patient search box, its menu items and toolbar buttons, and the
 * global key interception for the main shell form. A key press goes first to user-defined RIS
 * shortcuts for the active tab. If none matches, it goes to fixed keys (F5, F7, Ctrl+F4), then to
 * the navigator's context-menu shortcut strings, then to barcode scanner input. Several handlers
 * defer work with one-shot 1 ms WinForms timers whose Tick handlers dispose the timer and run on
 * the UI thread after the current event finishes. The key handler passes the matched context-menu
 * item to its timer tick through the shared wtsmiItem field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Linq.Expressions;

using System.Windows.Forms;
using System.ServiceModel;
using System.Threading.Tasks;

using Velneto.Mainc;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.WorkListIndicators;

using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Lib.LogWriter;

using Velneto.LandeTor.Logging;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;






using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.RISShell.NavigationBar;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.RISShortcuts;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.LandeTor.UI.Main_Components.CQM;
using Velneto.LandeTor.r2Common.DefaultPrintersManagement;


using Velneto.LandeTor.UI.Permissions;






using Velneto.LandeTor.UI.Permissions;



using Owf.Controls;

using Infragistics.Win;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTabControl;


using log4net;

using static Velneto.LandeTor.Lib.LogWriter.LogManager;
using System.Collections.Concurrent;

using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Data.PersonResource;
using PatientHistory = Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory;

namespace Velneto.LandeTor.UI.Views
{
    public partial class RISShellView : RISForm, IComponents
    {
        /// <summary>
        /// One-shot tick that refreshes the worklist indicator panels. The timer's Tag must hold a
        /// ToolStripMenuItem whose own Tag is non-null, or the casts and ToString throw before the
        /// timer is disposed.
        /// </summary>
        private void tmrDoIndicatorPanelAfterWLIsShown(object sender, System.EventArgs e)
        {
            var timer = (System.Windows.Forms.Timer)sender;
            string wText = ((ToolStripMenuItem)timer.Tag).Text;
            string wKey = ((ToolStripMenuItem)timer.Tag).Tag.ToString();
            // Disposing the sender on its first tick stops it from firing again, so the refresh
            // runs once per timer.
            timer.Dispose();

            // Both panels are refreshed for the section currently held by SectionManager: one by
            // the current role group key, the other by the logged-in user's person key.
            this.mWorklistIndicatorPanel.updateWorklistIndicatorPanel(RoleGroupManager.Instance.RoleGroupKey, SectionManager.Instance.SectionCode);
            this.mUserWorklistIndicatorPanel.updateUserWorklistIndicatorPanel(UserContext.getInstance().userPersonKey, SectionManager.Instance.SectionCode);

            // only call web service if DrFirst is enabled
            var config = ((Velneto.LandeTor.Configuration.SystemConfiguration)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance());
            var drFirstIsActive = config.IsDrFirstNotificationsActive;
            if (drFirstIsActive)
            {
                // Refreshed only when the configuration flag is set, so no DrFirst request goes
                // out while the feature is off.
                this.mDrFirstIndicatorPanel.refreshDrFirstIndicatorPanel(RoleGroupManager.Instance.RoleGroupKey);
            }
        }

        /// <summary>
        /// Raises the global "DoShowPatientSearch" event and passes the box's current text as the
        /// early search string, so the search screen can start with what the user typed.
        /// </summary>
        private void invokePatientSearch()
        {
            PatientSearchArgs args = new PatientSearchArgs();
            args.earlySearchString = this.ToolBarSearchBox.Text;
            Velneto.LandeTor.r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoShowPatientSearch", args);
            args = null;
        }

        /// <summary>
        /// Return runs the search. Any other key stores the box's text in its Tag. KeyDown fires
        /// before the key changes the text, so the stored value is the text as it was before this
        /// key.
        /// </summary>
        private void ToolBarSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            Logger.Log(101223M);

            if (e.KeyCode == Keys.Return)
            {
                // Marking the key handled and suppressed stops the Return from reaching the text
                // box.
                e.Handled = true;
                e.SuppressKeyPress = true;
                invokePatientSearch();
                // After the search is raised, the box goes back to showing the prompt text and
                // stops showing the typed query.
                ShowPatientSearchComment();
            }
            else
            {
                this.ToolBarSearchBox.Tag = this.ToolBarSearchBox.Text;
            }
        }

        /// <summary>
        /// Puts the translated prompt text into the search box and sets Tag to string.Empty.
        /// ToolBarSearchBox_Enter later reads that empty Tag as "box is showing the prompt".
        /// </summary>
        private void ShowPatientSearchComment()
        {
            this.ToolBarSearchBox.Text = GUIIntercept.ApplyTranslation(mPatientSearch);
            this.ToolBarSearchBox.Tag = string.Empty;
        }

        /// <summary>
        /// Toolbar button path to the same search as pressing Return in the box, including the
        /// reset to the prompt.
        /// </summary>
        private void ToolbarSearchButton_Click(object sender, EventArgs e)
        {
            Logger.Log(101230M);

            invokePatientSearch();
            ShowPatientSearchComment();
        }

        /// <summary>
        /// When focus leaves an empty box, the prompt is restored. A box holding typed text keeps
        /// it.
        /// </summary>
        private void ToolBarSearchBox_Leave(object sender, EventArgs e)
        {
            Logger.Log(101225M);
            if (this.ToolBarSearchBox.Text == "")
            {
                ShowPatientSearchComment();
            }
        }

        /// <summary>
        /// Each tab-opening menu handler in this group passes a "Tab=&lt;name&gt;" parameter string
        /// through ShellActionFactory.parseActionParameters to a new TabFocusOrCreate action and
        /// runs it at once. Only the tab name differs between them.
        /// </summary>
        private void managementReportsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(101155);

            //show the management reports tabbed form                
            TabFocusOrCreate tfoc = new TabFocusOrCreate();
            tfoc.Initialize(ShellActionFactory.parseActionParameters("Tab=ManagementReports"));
            tfoc.DoAction();
        }

        /// <summary>
        /// Same TabFocusOrCreate pattern, with the DistributionMonitor tab name.
        /// </summary>
        private void distributionMonitorMenuItem_Click(object sender, EventArgs e)
        {
            TabFocusOrCreate tfoc = new TabFocusOrCreate();
            tfoc.Initialize(ShellActionFactory.parseActionParameters("Tab=DistributionMonitor"));
            tfoc.DoAction();
        }

        /// <summary>
        /// Same pattern, with the DashboardContainerForm tab name.
        /// </summary>
        private void DashboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TabFocusOrCreate tfoc = new TabFocusOrCreate();
            tfoc.Initialize(ShellActionFactory.parseActionParameters("Tab=DashboardContainerForm"));
            tfoc.DoAction();
        }


        /// <summary>
        /// Same pattern, with the ApprovalRuleUserAssociation tab name.
        /// </summary>
        private void approvalRulesUseAssociationMenuItem_Click(object sender, EventArgs e)
        {
            TabFocusOrCreate tfoc = new TabFocusOrCreate();
            tfoc.Initialize(ShellActionFactory.parseActionParameters("Tab=ApprovalRuleUserAssociation"));
            tfoc.DoAction();
        }

        /// <summary>
        /// Same pattern, with the QACoordinatorManagementScreen tab name.
        /// </summary>
        private void qaCoordinatorManagemetnMenuItem_Click(object sender, EventArgs e)
        {
            TabFocusOrCreate tfoc = new TabFocusOrCreate();
            tfoc.Initialize(ShellActionFactory.parseActionParameters("Tab=QACoordinatorManagementScreen"));
            tfoc.DoAction();
        }

        /// <summary>
        /// Same pattern, with the PeerReviewConfigurationEditor tab name.
        /// </summary>
        private void peerReviewConfigurationEditorMenuItem_Click(object sender, EventArgs e)
        {
            TabFocusOrCreate tfoc = new TabFocusOrCreate();
            tfoc.Initialize(ShellActionFactory.parseActionParameters("Tab=PeerReviewConfigurationEditor"));
            tfoc.DoAction();
        }
        #region Section 
        /// <summary>
        /// The clicked menu item's Tag carries the section code. Convert.ToInt32 turns it into an
        /// int and it is assigned to the shared SectionManager. A Tag that cannot be converted
        /// throws here.
        /// </summary>
        private void SectionDropDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(101190);

            SectionManager.Instance.SectionCode = Convert.ToInt32(((ToolStripMenuItem)sender).Tag);
        }
        #endregion

        private void labelsAndFormsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(101155);
            
            //show the labels and forms dialog            
            Form tDlg = new Form();

            // The dialog is shown modally only if it has not been disposed by the time its
            // constructor returns.
            LabelAndFormDialog tLblFormDlg = new LabelAndFormDialog();
            if (!tLblFormDlg.IsDisposed)
            {
                tLblFormDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the CQM window. It first requires the FilesShareServer setting, then reuses any
        /// open CQM window before it creates a new one.
        /// </summary>
        private void cqmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(147029M);

            // Show Configuration Error if FilesShareServer is not configured
            var config = ((Velneto.LandeTor.Configuration.SystemConfiguration) Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance());
            // With no FilesShareServer value, the user is told to contact an administrator and
            // nothing is opened.
            if (string.IsNullOrEmpty(config.FilesShareServer))
            {
                MessageBox.Show("FilesShareServer configuration key should be pre-configured, please contact your administrator.");
                return;
            }

            //Show the CQM dialog
            bool wCQMDialogExists = false;
            // Every open CQMForm is shown and brought to front. A second window is created only
            // when the loop finds none.
            foreach (Form wForm in Application.OpenForms)
            {
                if (wForm is CQMForm)
                {
                    wCQMDialogExists = true;
                    wForm.Show();
                    wForm.BringToFront();
                }
            }
            if (!wCQMDialogExists)
            {
                CQMForm tCQMDlg = new CQMForm();
                tCQMDlg.Show();
            }
        }

        /// <summary>
		/// Event for accessing the current User Preferences 
		/// </summary>
		private void userPreferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(101241);

            // Launches the user preferences item through NavItemLauncher's fail-safe launch. The
            // name and numeric key are passed exactly as they appear here.
            NavItemLauncher.Instance.DoFailSafeLaunch("User Prefs", 109M);
        }

        private void defaultPrintersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(101155);

            // show default printers configurator
            DefaultPrintersSettings defPrinters = new DefaultPrintersSettings();
            // As with the labels dialog, the printer settings are shown modally only when the form
            // was not disposed during construction.
            if (!defPrinters.IsDisposed)
            {
                defPrinters.ShowDialog();
            }
        } // End defaultPrintersToolStripMenuItem_Click()

        private void toolbarChatBtn_ButtonClick(object sender, System.EventArgs e)
        {
            // Chat opens only when instant messaging is available in the system configuration and
            // the current user's authorization level for it is ENABLED. Otherwise the click does
            // nothing.
            if (((Velneto.LandeTor.Configuration.SystemConfiguration)GUIConfiguration.getInstance()).InstantMessagingAvailable && AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.ENABLED)
            {
                // Any unread-messages tooltip shown at login is hidden from the toolbar first, so
                // it does not stay over the chat window.
                if (unreadMessagesToolTipOnRISLogin != null)
                {
                    if (unreadMessagesToolTipOnRISLogin.Active)
                    {
                        unreadMessagesToolTipOnRISLogin.Hide(this.toolStrip1);
                    }
                }

                // Chat is initialized lazily on first use, so later clicks only load the window.
                if (!IsRISChatInitialized)
                {
                    initializeRISChat();
                }

                RISChatController.Instance.LoadChatWindow();
            }
        }

        private void startNewChatForCurrentContext(object sender, System.EventArgs e)
        {
            // Uses the same two-part gate as the chat button, then starts a new chat tied to the
            // shell's CurrentContext.
            if (((Velneto.LandeTor.Configuration.SystemConfiguration)GUIConfiguration.getInstance()).InstantMessagingAvailable && AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.ENABLED)
            {
                var createNewChat = new CreateNewChat();
                createNewChat.DoAction(CurrentContext);
            }
        }

        private void toolbarBroadcastMessagesBtn_ButtonClick(object sender, System.EventArgs e)
        {
            // Broadcast messages have no availability or permission check here. The controller's
            // window is always loaded.
            BroadcastMessageController.Instance.LoadBroadcastMessageWindow();
        }

        /// <summary>
        /// The split button's main click and its drop-down opening both show the same section
        /// picker.
        /// </summary>
        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            this.DisplaySectionPicker();
        }

        private void toolStripSplitButton1_DropDownOpening(object sender, EventArgs e)
        {
            this.DisplaySectionPicker();
        }

        /// <summary>
        /// Opens a SectionPicker owned by the shell. Its Deactivate handler closes it, so clicking
        /// anywhere else dismisses the picker.
        /// </summary>
        private void DisplaySectionPicker()
        {
            Logger.Log(101231M);

            SectionPicker wSectionPicker = new SectionPicker();
            wSectionPicker.Deactivate += (a, b) => { wSectionPicker.Close(); };
            wSectionPicker.Show(this);
        }

        /// <summary>
        /// When Tag is the string.Empty value set by ShowPatientSearchComment, the box is showing
        /// the prompt and is cleared for typing. Otherwise the existing text is selected so typing
        /// replaces it.
        /// </summary>
        private void ToolBarSearchBox_Enter(object sender, EventArgs e)
        {
            if (this.ToolBarSearchBox.Tag is string && this.ToolBarSearchBox.Tag == string.Empty)
            {
                this.ToolBarSearchBox.Text = "";
            }
            else
            {
                this.ToolBarSearchBox.SelectAll();
            }
        }

        /// <summary>
        /// Flips the loggingOn flag and tells the user a restart is needed, so the new value has no
        /// effect in this session.
        /// </summary>
        private void turnOnLoggingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string wHostName = SystemInformation.ComputerName.ToString().ToUpper();
            string wLogFileName = "AUTORULE_" + wHostName;

            if (loggingOn)
            {
                loggingOn = false;
            }
            else if (!loggingOn)
            {
                this.loggingOn = true;
            }
            MessageBoxCS.Show("You must restart RIS in order for this change to take effect.", "Notice");
        }

        /// <summary>
        /// The clicked role item carries the resource key as a boxed decimal in Tag, and the item's
        /// text is used as the display name. A Tag of any other type makes the cast throw.
        /// </summary>
        private void ToolBarResourceRole_Click(object sender, EventArgs e)
        {
            // We need to change the location where we are getting this from in the future, 
            // which is why they are in the UserContext class
            UserContext.getInstance().resourceID_key = (decimal)((ToolStripMenuItem)sender).Tag;
            UserContext.getInstance().resourceDisplayName = ((ToolStripMenuItem)sender).Text;


            // The title bar is refreshed, then the section code is derived from the UserContext
            // that has just been updated. The resource fields are assigned before either call.
            SetShellTitleBar();
            
            SectionManager.Instance.SectionCode = UserContext.getInstance().GetResourceOrganizationStructureKey();

        }

        /// <summary>
        /// Marks the key handled at once so it goes no further, then queues the shortcut with
        /// BeginInvoke. The shortcut therefore runs on the UI thread after the current key event
        /// returns, and the "End" debug line is written before it runs.
        /// </summary>
        private void DoRISShortcut(ContextAwareForm contextAwareForm, ShortcutActionData shortcutRISData, KeyEventArgs e)
        {
            GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug(string.Format("DoRISShortcut Start. KeyCode = {0}, KeyData = {1}, KeyValue = {2}, Modifiers = {3}", e.KeyCode, e.KeyData, e.KeyValue, e.Modifiers));
            e.Handled = true;
            e.SuppressKeyPress = true;

            this.BeginInvoke(new Action(() =>
            {
                // Environment.TickCount gives milliseconds, so the perf log's last field is the
                // shortcut's elapsed time, for example 1500 - 1200 = 300.
                int start = Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info("Shortcut Manager - DoShortcut started, 0");
                
                ShortcutManager.getInstance().DoShortcut(shortcutRISData.Obj, shortcutRISData.ActionEnum);

                int stop = Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("Shortcut Manager - DoShortcut ended,{0}", stop - start));
            }));
            GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("DoRISShortcut End.");
        }

        /// <summary>
        /// Central key hook for the shell. Checks run in this order: custom shortcuts, F5, F7,
        /// context-menu shortcut strings, control-assigned shortcuts, then Ctrl+F4 and barcode
        /// input. A match at an earlier step usually returns before the later steps.
        /// </summary>
        private void InterceptKeys_GlobalKeyPress(object sender, KeyEventArgs e)
        {
            ShortcutActionData shortcutRISData = null;
            // When another form is active, only a custom shortcut inside a PatientHistory hosted
            // by the active ContextAwareForm is handled, and only with custom shortcuts turned on.
            // Every other key is left to that form.
            if (Form.ActiveForm != this)
            {
                if (ActiveControl != null && ActiveControl is ContextAwareForm && ((ContextAwareForm)ActiveControl).ActiveControl is PatientHistory && UserPreferenceContainer.getInstance().UseCustomShortcuts)
                {
                    GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("InterceptKeys_GlobalKeyPress - Handle shortcuts in patient history data window");
                    shortcutRISData = ShortcutManager.getInstance().GetRISShortcutActionDataToActivated(ActiveControl as ContextAwareForm, e);
                    if (shortcutRISData != null)
                        DoRISShortcut((ContextAwareForm)ActiveControl, shortcutRISData, e);
                }
                return;
            }

            GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug(string.Format("InterceptKeys_GlobalKeyPress Start. KeyCode = {0}, KeyData = {1}, KeyValue = {2}, Modifiers = {3}", e.KeyCode, e.KeyData, e.KeyValue, e.Modifiers));

            // Custom shortcuts are looked up only when the active tab is a ContextAwareForm and
            // the user preference allows them. A match is run through DoRISShortcut and ends
            // processing.
            if (getActiveTabPage() is ContextAwareForm && UserPreferenceContainer.getInstance().UseCustomShortcuts)
            {
                shortcutRISData = ShortcutManager.getInstance().GetRISShortcutActionDataToActivated(getActiveTabPage(), e);
            }
            if (shortcutRISData != null)
            {
                GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("InterceptKeys_GlobalKeyPress - Handel RIS Shortcuts of CAF in the Shortcut Manager");

                DoRISShortcut((ContextAwareForm)getActiveTabPage(), shortcutRISData, e);
                return;
            }

            GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("InterceptKeys_GlobalKeyPress - Handel none RIS Shortcut");

            // F5 refreshes the worklist only while an MDI tab is active. With no active tab, F5
            // falls through to the later checks.
            if (e.KeyData == Keys.F5)
            {
                if (ultraMdiManager.ActiveTab != null)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist"); /* F5 */
                    return;
                }
            }

            // A plain F7, with neither Ctrl nor Shift held, moves focus to the main menu strip,
            // but only on report-creation or diagnose tabs.
            if (e.KeyData == Keys.F7 && !Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_CONTROL) && !Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_SHIFT) && (getActiveTabPage() is ContextAwareCreateEditReport || getActiveTabPage() is ContextAwareDiagnose))
            {
                getInstance().MainMenuStrip.Focus();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else
            {
                var wContextMenu = Navigator.Instance.getContextMenu();
                // The pressed keys are read once as a list of key names. The same list feeds the
                // context-menu matching, IsShortcutAssignedToControl and the background KeyDown
                // task.
                List<string> wsKeysPressed = Keyboard.getInstance().EvaluateKeysPressed(e.KeyCode);
                if (wContextMenu != null)
                {
                    GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("ConextMenuStrip is not null");
                    foreach (ToolStripItem item in wContextMenu.Items)
                    {
                        if (item is ToolStripMenuItem)
                        {
                            wtsmiItem = item as ToolStripMenuItem;
                            if (wtsmiItem.Tag != null && wtsmiItem.Tag is ExplorerBarWork.ContextMenuItem)
                            {
                                string wShortKeys = (wtsmiItem.Tag as ExplorerBarWork.ContextMenuItem).ShortCutKey;
                                // ShortCutKey is split on '+'. For a value such as "A+B", the
                                // pressed list must have exactly two entries, and both A and B
                                // must be in it.
                                string[] arrKeyParts = wShortKeys.Split('+');
                                bool wFound = false;
                                // An empty shortcut string splits into one empty part, so items
                                // without a shortcut are skipped.
                                if (arrKeyParts.Length == 1 && arrKeyParts[0].Length < 1)
                                    continue;
                                // A differing count rejects the item at once. Without this check,
                                // a key set that is a superset of the shortcut would also match.
                                if (wsKeysPressed.Count != arrKeyParts.Length)
                                    continue;

                                foreach (string key in arrKeyParts)
                                {
                                    if (!wsKeysPressed.Contains(key))
                                    {
                                        // wFound is set when a shortcut part is missing from the
                                        // pressed keys, so false after the loop means every part
                                        // matched.
                                        wFound = true;
                                        break;
                                    }
                                }
                                if (!wFound)
                                {
                                    GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("Start Timer to invoke ContextMenuItem shortcut action");
                                    // The item is clicked from a 1 ms timer tick and not inline,
                                    // so the click runs after this key event finishes. The item
                                    // travels to the tick through the wtsmiItem field set above.
                                    System.Windows.Forms.Timer wtmrInvokeDoAction = new System.Windows.Forms.Timer();
                                    wtmrInvokeDoAction.Interval = 1;
                                    wtmrInvokeDoAction.Enabled = true;
                                    wtmrInvokeDoAction.Start();
                                    wtmrInvokeDoAction.Tick += new System.EventHandler(tmrInvokeDoAction_Tick);

                                    e.Handled = true;
                                    e.SuppressKeyPress = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                // Keys bound to a control's shortcut are swallowed here, but processing continues
                // so the background KeyDown handler still sees them.
                if (IsShortcutAssignedToControl(wsKeysPressed))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }

                // Fire Global KeyDown Event for shortcuts
                new Task(() => { RISShellView_KeyDown(wsKeysPressed); }).Start();

                // Let the HandleKeyDown (MessageCenter.cs) for Ctrl+F4 work properly
                if (e.KeyData == Keys.F4 && Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_CONTROL))
                {
                    // With an active tab that is allowed to close, the key is left unhandled so it
                    // reaches the tab's own Ctrl+F4 close. Otherwise it is swallowed.
                    if (ultraMdiManager.ActiveTab != null && ultraMdiManager.TabSettings.AllowClose == DefaultableBoolean.True)
                    {
                        return;
                    }
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else if (mInputTimer.Enabled && ActiveMdiChild is BaseWorkListForm)
                {
                    // If its finishes w/ a carriage return Stop the timer and process the buffer
                    if (e.KeyCode == Keys.Return && mBarcodeScannerInput.Length >= 1)
                    {
                        // Scanner input is taken only while the input timer runs and a worklist is
                        // the active MDI child. A Return with at least one buffered character ends
                        // the scan, and the buffer is then processed.
                        mInputTimer.Stop();
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        ProcessBarcodeScan();
                    }
                }
            }
        }

        private void ProcedureSearchMenuItem_Click(object sender, EventArgs e)
        {
            // The SPS ID dialog is opened from a one-shot timer tick, so the menu click completes
            // before the modal dialog appears.
            System.Windows.Forms.Timer wtmrSearchSPS_ID = new System.Windows.Forms.Timer();
            wtmrSearchSPS_ID.Interval = 1;
            wtmrSearchSPS_ID.Enabled = true;
            wtmrSearchSPS_ID.Start();
            wtmrSearchSPS_ID.Tick += new System.EventHandler(tmrSearchSPS_ID_Tick);
        }


        /// <summary>
        /// Shows the procedure search dialog and, on OK, builds a RISContext and opens patient mode
        /// for it.
        /// </summary>
        private void tmrSearchSPS_ID_Tick(object sender, System.EventArgs e)
        {
            var timer = (System.Windows.Forms.Timer)sender;
            timer.Dispose();

            SPSIDInput dlg = new SPSIDInput();
            String wTmp = null;

            dlg.ShowDialog(this);
            if (dlg.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                RISContext wRISContext = new RISContext();
                wTmp = dlg.UserInput;

                // Each selected ID type parses the input as a decimal into its own context field.
                // Non-numeric input throws here. Setting any of these flags clears wTmp, so the
                // raw text reaches the launcher only when none is selected.
                if (dlg.Internal == true)
                {
                    wRISContext.SPSID = decimal.Parse(dlg.UserInput);
                    wTmp = null;
                }
                if (dlg.PPS == true)
                {
                    wRISContext.PPSKEY = decimal.Parse(dlg.UserInput);
                    wTmp = null;
                }
                if (dlg.Order == true)
                {
                    wRISContext.OrderID = decimal.Parse(dlg.UserInput);
                    wTmp = null;
                }

                wRISContext.PatientPK = dlg.PatientPersonKey;

                PersonDetail ret = ((ServiceWse)(RISDataStore.getInstance())).getPersonDetails(wRISContext.PatientPK);
                // The name is built as "LAST, FIRST" from the first PERSON row of the person
                // details.
                wRISContext.PatientFullName = ret.PERSON[0].LAST_NAME + ", " + ret.PERSON[0].FIRST_NAME;

                try
                {
                    Datastore.WebReference.PatientDetail patientDetails = new Datastore.WebReference.PatientDetail();
                    patientDetails = Velneto.LandeTor.Datastore.RISDataStore.getInstance().getPatientDetails(dlg.PatientPersonKey).patientDetail;
                    // The primary patient ID is used, or the first one if there is no primary. Any
                    // failure here is ignored and PatientID is left unset, and patient mode still
                    // opens.
                    wRISContext.PatientID = patientDetails.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                }
                catch (Exception) { }

                PatientModeLauncher wPatientModeLauncher = new PatientModeLauncher(wRISContext, wTmp);
                // Patient mode is entered through the launcher's history-item selection handler,
                // with this timer as the sender and no event args.
                wPatientModeLauncher.OnContextHistoryItemSelected(sender, null);
            }
        }

        /// <summary>
        /// Performs the click of the context-menu item that InterceptKeys_GlobalKeyPress stored in
        /// wtsmiItem.
        /// </summary>
        private void tmrInvokeDoAction_Tick(object sender, System.EventArgs e)
        {
            GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("tmrInvokeDoAction_Tick start");
            var wtmrInvokeDoAction = (System.Windows.Forms.Timer)sender;
            wtmrInvokeDoAction.Dispose();
            bool invisible = false;
            // A hidden ToolStripItem does not raise Click through PerformClick, so the item is
            // made visible for the click.
            if (!wtsmiItem.Visible)
            {
                invisible = true;
                wtsmiItem.Visible = true;
            }
            try
            {
                // [TFS 8358]
                GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug($"tmrInvokeDoAction_Tick Perform Click of {wtsmiItem.Text} with the shortcut {wtsmiItem.ShortcutKeys.ToString()}");
                wtsmiItem.PerformClick();
            }
            finally
            {
                // The finally block returns a temporarily shown item to hidden even if the click
                // throws. It shows the item again only if its ContextMenuItem marks it
                // FinalVisible.
                if (invisible)

                {
                    wtsmiItem.Visible = false;
                    var wContextMenuItem = wtsmiItem.Tag as ExplorerBarWork.ContextMenuItem;
                    if (wContextMenuItem != null && wContextMenuItem.FinalVisible)
                    {
                        wtsmiItem.Visible = true;
                    }
                }
            }
            GetCachedLogger(EnumExtension.DisplayName(ShortcutsEnums.ShortcutLoggers.ShortcutManager)).Debug("tmrInvokeDoAction_Tick end");
        }

        /// <summary>
        /// One-shot tick that raises DoNext with the active tab as the sender, when the event has
        /// subscribers.
        /// </summary>
        private void tmrInvokeDoNext_Tick(object sender, System.EventArgs e)
        {
            var wtmrInvokeDoNext = (System.Windows.Forms.Timer)sender;
            wtmrInvokeDoNext.Dispose();

            if (DoNext != null)
            {
                DoNext(getActiveTabPage(), null);
            }
        }

        /// <summary>
        /// Same one-shot pattern as the DoNext tick, but it raises DoPrevious.
        /// </summary>
        private void tmrInvokeDoPrevious_Tick(object sender, System.EventArgs e)
        {
            var wtmrInvokeDoPrevious = (System.Windows.Forms.Timer)sender;
            wtmrInvokeDoPrevious.Dispose();

            if (DoPrevious != null)
            {
                DoPrevious(getActiveTabPage(), null);
            }
        }

        private void GetPersonViaSearch(ref PersonResource pResource, object role)
        {
            // Passes the search straight to PersonResourceEditor. The ref parameter lets that call
            // replace the caller's PersonResource.
            PersonResourceEditor.GetPersonViaSearch(ref pResource, role);
        }

        /// <summary>
        /// Returns true only when no modal form is open and a tab group's selected tab is a
        /// worklist form whose first BaseWorkListControl is not editing a grid filter cell.
        /// </summary>
        private bool IsWorkListInFront()
        {
            try
            {
                if (main.ModalFormCount == 0)
                {
                    foreach (Control c in this.Controls)
                    {
                        if (c is MdiTabGroupControl)
                        {
                            MdiTabGroupControl tc = (MdiTabGroupControl)c;
                            // The method returns for the first worklist control found. It is true
                            // unless that control's grid has a filter cell in edit mode.
                            if (tc.TabGroup.SelectedTab.Form is BaseWorkListForm)
                            {
                                BaseWorkListForm blf = (BaseWorkListForm)tc.TabGroup.SelectedTab.Form;
                                foreach (Control c2 in blf.Controls)
                                {
                                    if (c2 is BaseWorkListControl)
                                    {
                                        BaseWorkListControl blc = (BaseWorkListControl)c2;
                                        if (blc.ultraGrid1.ActiveCell is Infragistics.Win.UltraWinGrid.UltraGridFilterCell)
                                        {
                                            Infragistics.Win.UltraWinGrid.UltraGridFilterCell cell = (Infragistics.Win.UltraWinGrid.UltraGridFilterCell)blc.ultraGrid1.ActiveCell;
                                            if (cell.IsInEditMode)
                                            {
                                                return false;
                                            }
                                        }
                                        return true;

                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            // False also covers the case where any part of the chain is null, such as a tab group
            // with no selected tab, because the NullReferenceException is caught and falls through
            // to here.
            return false;
        }
    }

}
