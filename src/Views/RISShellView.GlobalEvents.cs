/*
 * Connects the shell form to application-wide events and builds its status-bar indicators, title
 * bar and role/resource drop-down. setupGlobalEventHandler publishes five named events on the
 * GlobalEventHandler singleton, subscribes a handler here to each, and attaches handlers to static
 * events on ReportingDirector. Handlers that may be raised off the UI thread test InvokeRequired
 * and re-post themselves with BeginInvoke, so controls are only touched on the form's thread.
 * RISShellView_Load runs the one-time setup behind the mBlnRanLoad flag and keeps any failure in
 * prevException for later calls to rethrow. Status-bar panels are addressed by index (0, 1 and 4),
 * so their order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabs;
using Velneto.Mainc;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Event_Handlers;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.WorkListIndicators;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.RISShell.NavigationBar;
using Velneto.LandeTor.UI.Permissions;

namespace Velneto.LandeTor.UI.Views
{

    public partial class RISShellView : RISForm, IComponents
    {
        /// <summary>
        /// Publishes the event names, then subscribes a handler to each of them. The same five
        /// names appear in Publish and in Subscribe. Each `+=` on the ReportingDirector events adds
        /// another delegate, so a second call would make every reporting handler run twice per
        /// event.
        /// </summary>
        private void setupGlobalEventHandler()
        {
            Logger.Log(101191);
            GlobalEventHandler.getInstance().Publish(new object[] { "DoShowPatientSearch", "DoPreferencesUpdated", "DoShowAppStylist", "ReportingReady", "StatusBarUpdate" });
            GlobalEventHandler.getInstance().Subscribe("DoShowPatientSearch", new EventHandler(PatientSearchGlobalEventHandler));
            GlobalEventHandler.getInstance().Subscribe("DoPreferencesUpdated", new EventHandler(UserPreferencesUpdatedGlobalEventHandler));
            GlobalEventHandler.getInstance().Subscribe("DoShowAppStylist", new EventHandler(ShowAppStylistGlobalEventHandler));
            GlobalEventHandler.getInstance().Subscribe("ReportingReady", new EventHandler(ReportingReadyGlobalEventHandler));
            GlobalEventHandler.getInstance().Subscribe("StatusBarUpdate", new EventHandler(StatusBarUpdateGlobalEventHandler));
            // These events are reached through the ReportingDirector type, not an instance, so the
            // subscriptions exist before the director is created in RISShellView_Load.
            ReportingController.ReportingDirector.ExamDoneWorklistEvent += new EventHandler(ExamDoneWorklistEventHandler);
            ReportingController.ReportingDirector.TranscribedWorklistEvent += new EventHandler(TranscribedWorklistEventHandler);
            ReportingController.ReportingDirector.ScheduledWorklistEvent += new EventHandler(ScheduledWorklistEventHandler);
            ReportingController.ReportingDirector.OrderedWorklistEvent += new EventHandler(OrderedWorklistEventHandler);
            ReportingController.ReportingDirector.SendKeysEvent += new EventHandlers.StringEventHandler(SendKeysEventHandler);
            ReportingController.ReportingDirector.WCISEvent += new EventHandler(WCISEventHandler);
            ReportingController.ReportingDirector.RecognizerChangedEvent += new EventHandlers.StringEventHandler(RecognizerChangedEventHandler);
            ReportingController.ReportingDirector.DiagnoseEvent += new EventHandler(DiagnoseEventHandler);
            ReportingController.ReportingDirector.AudioWizardCompleteEvent += new EventHandler(AudioWizardCompleteEventHandler);
            ReportingController.ReportingDirector.DictatedWorklistEvent += new EventHandler(DictatedWorklistEventHandler);
            ReportingController.ReportingDirector.ReportingHelperEvent += ReportingHelperHandler;
            ReportingController.ReportingDirector.ShowCommandEvent += ShowCommandEventHandler;
        }

        /// <summary>
        /// Builds the status-bar indicator panels. Both worklist panels send clicks to the same
        /// workListIndicator_Click handler. The user panel and the notification panel are each
        /// appended only when their condition holds, and in that order, after the existing panels.
        /// </summary>
        private void InitWorklistIndicators()
        {
            mWorklistIndicatorPanel = new WorklistIndicatorPanel(
               RoleGroupManager.Instance.RoleGroupKey,
               SectionManager.Instance.SectionCode);
            mWorklistIndicatorPanel.WorklistIndicatorGroupClickedEvent += new WorklistIndicatorPanel.WorklistIndicatorGroupClickEventHandler(workListIndicator_Click);
            // The role-group panel goes into an existing slot at index 4, so the status bar must
            // already have at least five panels when this runs.
            ultraStatusBar2.Panels[4].Control = (Control)mWorklistIndicatorPanel;
            mUserWorklistIndicatorPanel = new UserWorklistIndicatorPanel(
               UserContext.getInstance().userPersonKey,
               SectionManager.Instance.SectionCode);
            mUserWorklistIndicatorPanel.UserWorklistIndicatorGroupClickedEvent += new UserWorklistIndicatorPanel.UserWorklistIndicatorGroupClickEventHandler(workListIndicator_Click);

            // A user with no personal indicators gets no extra panel. The user panel object is
            // still created and its click event is still wired.
            if (mUserWorklistIndicatorPanel.HasUserWorklistIndicators)
            {
                UltraStatusPanel panelWindow = new UltraStatusPanel();
                panelWindow.Style = PanelStyle.ControlContainer;
                panelWindow.Control = (Control)mUserWorklistIndicatorPanel;
                ultraStatusBar2.Panels.Add(panelWindow);
            }

            // The notification panel exists only when the configuration turns it on. It takes the
            // user id, the role groups allowed to receive notifications, the current role group,
            // and the popup size, all read from configuration.
            if (GUIConfiguration.getInstance().IsDrFirstNotificationsActive)
            {
                mDrFirstIndicatorPanel = new DrFirstIndicatorPanel(
                   UserContext.getInstance().userID,
                    GUIConfiguration.getInstance().DrFirstUserGroupRolesForNotifications,
                   RoleGroupManager.Instance.RoleGroupKey,
                   GUIConfiguration.getInstance().DrFirstNotificationsPopupWidth,
                    GUIConfiguration.getInstance().DrFirstNotificationsPopupHeight);
                UltraStatusPanel panelDrFirst = new UltraStatusPanel();
                panelDrFirst.Style = PanelStyle.ControlContainer;
                panelDrFirst.Control = (Control)mDrFirstIndicatorPanel;
                ultraStatusBar2.Panels.Add(panelDrFirst);
            }
        }


        /// <summary>
        /// Builds the window caption from the user's trimmed full name, the resource display name
        /// and an optional emergency suffix.
        /// </summary>
        private void SetShellTitleBar()
        {
            string emergency = "";
            // The suffix needs both the EMERGENCY key and a value whose ToString parses as a
            // boolean true. For example, "True" or "true" adds the suffix. "yes", "1" or an
            // unparsable value leaves TryParse's false in place, so the suffix stays empty.
            if (RisState.GetInstance().ContainsKey(AuthorizationManager.EMERGENCY))
            {
                bool isEmergency = false;
                bool.TryParse(RisState.GetInstance()[AuthorizationManager.EMERGENCY].ToString(), out isEmergency);

                if (isEmergency)
                {
                    emergency = "Emergency Mode";
                }
            }

            // When the suffix is empty, the caption keeps a trailing space after the closing
            // parenthesis.
            Text = string.Format("Vue RIS V11 Client ({0} - {1}) {2}", UserContext.getInstance().FullName.ToString().Trim(),
                UserContext.getInstance().resourceDisplayName, emergency);
        }


        /// <summary>
        /// Rebuilds the role drop-down from scratch in this order: role items, then a separator,
        /// then active resource items. As a side effect it repopulates the shared
        /// RoleGroupManager.GroupRows list.
        /// </summary>
        private void ShowRoleItemsForUser()
        {
            // The old items are disposed before the rebuild, so repeated calls do not stack
            // duplicate entries.
            ControlHelper.ClearControlsWithDispose(ToolbarRoleDropDown.DropDownItems);
            
            // GroupRows is singleton state that other code reads. It is cleared here so that it
            // only ever holds the current user's rows.
            RoleGroupManager.Instance.GroupRows.Clear();
            decimal personKey = UserContext.getInstance().userPersonKey;
            ApplicationUser.APPLICATION_USERRow systemUser = UserContext.getInstance().userDetail.APPLICATION_USER.FindByPERSON_KEY(personKey);
            ApplicationUser.USER_X_USER_GROUPDataTable dtXref = UserContext.getInstance().userDetail.USER_X_USER_GROUP;
            ApplicationUser.USER_X_USER_GROUPRow[] dtXrefUserGroups = (ApplicationUser.USER_X_USER_GROUPRow[])AuthorizationManager.GetGroups(personKey, dtXref);
            List<ApplicationUser.USER_X_USER_GROUPRow> xUserGroups = new List<ApplicationUser.USER_X_USER_GROUPRow>();

            #region Build List of Roles the user has

            // The rows from AuthorizationManager.GetGroups are filtered again by PERSON_KEY. Only
            // cross-reference rows that belong to this user enter GroupRows.
            foreach (ApplicationUser.USER_X_USER_GROUPRow xUserGroup in dtXrefUserGroups)
            {
                if (personKey == xUserGroup.PERSON_KEY)
                {
                     xUserGroups.Add(xUserGroup);
                     RoleGroupManager.Instance.GroupRows.Add(xUserGroup);
                }
            }
            
            #endregion
            #region Build Sorted List With Custom Comparer
            UserGroup userGroups = new UserGroup();
            userGroups = (UserGroup)RISDataStore.getInstance().getLookupTable(userGroups.DataSetName);
            ArrayList sortedUserListItems = new ArrayList();

            // Each of the user's group rows is matched against every row of the USER_GROUP lookup
            // table. A group with a null DEFAULT_GUI_ACTION_KEY gets no menu item. A group key
            // that appears twice in GroupRows gives two items.
            foreach (ApplicationUser.USER_X_USER_GROUPRow row in RoleGroupManager.Instance.GroupRows)
            {
                foreach (UserGroup.USER_GROUPRow group in userGroups.USER_GROUP.Rows)
                {
                    if (row.USER_GROUP_KEY == group.USER_GROUP_KEY && !group.IsDEFAULT_GUI_ACTION_KEYNull())
                    {
                        string Name = group.NAME;
                        ToolStripMenuItem activityitem = new ToolStripMenuItem(Name);
                        activityitem.Name = "ToolBarRole" + Name;
                        activityitem.Text = Name;
                        // The role item's Tag holds the group key as a string. The resource items
                        // below hold RESOURCE_ID_KEY unconverted.
                        activityitem.Tag = group.USER_GROUP_KEY.ToString();
                        // The icon is decoded from the IMAGE column's bytes. A DBNull column
                        // leaves the item without an image.
                        activityitem.Image = group[userGroups.USER_GROUP.IMAGEColumn] is DBNull ? null : Image.FromStream(new MemoryStream(group.IMAGE));
                        activityitem.Click += ToolBarRole_Click;
                        sortedUserListItems.Add(activityitem);
                    }
                }
            }
            // The items are collected in an ArrayList and sorted with ToolStripItemComparer before
            // being added. The menu order therefore comes from that comparer, not from the lookup
            // table.
            sortedUserListItems.Sort(new ToolStripItemComparer());
            foreach (ToolStripMenuItem item in sortedUserListItems)
            {
                ToolbarRoleDropDown.DropDownItems.Add(item);
            }

            // Only the first item whose text exactly equals the current RoleGroupText gets the
            // group icon. If no item matches, no icon is set. The foreach casts every entry to
            // ToolStripMenuItem, which works because only role items are in the list at this
            // point.
            foreach (ToolStripMenuItem item in ToolbarRoleDropDown.DropDownItems)
            {
                if (item.Text.Equals(RoleGroupManager.Instance.RoleGroupText))
                {
                    SetGroupIcon(item);
                    break;
                }
            }

            // The separator is added only after the icon loop. If it were added earlier, the cast
            // in that loop would throw on it.
            ToolStripSeparator separator = new ToolStripSeparator();
            ToolbarRoleDropDown.DropDownItems.Add(separator);
            #endregion

            #region Build list of Resources the User has
            decimal personKey1 = UserContext.getInstance().userPersonKey;
            ApplicationUser user = UserContext.getInstance().userDetail;

            // Only resources whose ACTIVE value is exactly "Y" (case-sensitive) are listed. Each
            // item's text comes from GetResourceNiceName for the same index i, and its icon comes
            // from the matching RESOURCE_ROLE lookup row.
            if (user.RESOURCE_ID.Count > 0)
            {
                for (int i = 0; i < user.RESOURCE_ID.Count; i++)
                {
                    if (user.RESOURCE_ID[i].ACTIVE == "Y")
                    {
                        ToolStripMenuItem resourceItem = new ToolStripMenuItem();
                        resourceItem.Text = UserContext.GetResourceNiceName(i, user);
                        resourceItem.Tag = user.RESOURCE_ID[i].RESOURCE_ID_KEY;
                        ResourceRole resourceRole = new ResourceRole();
                        // The RESOURCE_ROLE lookup table is fetched again on each pass through the
                        // loop.
                        resourceRole = (ResourceRole)RISDataStore.getInstance().getLookupTable(resourceRole.DataSetName);

                        ResourceRole.RESOURCE_ROLERow roleResource = resourceRole.RESOURCE_ROLE.FindByRESOURCE_ROLE_KEY(user.RESOURCE_ID[i].RESOURCE_ROLE_KEY);
                        resourceItem.Image = roleResource.IsIMAGENull() ? null : Image.FromStream(new MemoryStream(roleResource.IMAGE));
                        resourceItem.Click += ToolBarResourceRole_Click;
                        ToolbarRoleDropDown.DropDownItems.Add(resourceItem);
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Opens the patient search as its own MDI child window. A null e starts the search with an
        /// empty string. Any other e is cast to PatientSearchArgs without a check, and its
        /// earlySearchString pre-fills the default search field.
        /// </summary>
        private void PatientSearchGlobalEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101172);
            BasePatientSearchControl bc;

            if (e != null)
            {
                PatientSearchArgs psargs = (PatientSearchArgs)e;
                bc = PatientSearchManager.Instance.getControl();
                bc.Search(GUIConfiguration.getInstance().DefaultPatientSearchField, psargs.earlySearchString);
            }
            else
            {
                bc = PatientSearchManager.Instance.getControl();
                bc.Search(GUIConfiguration.getInstance().DefaultPatientSearchField, "");
            }

            // Enabling the cancel button and wiring CancelClicked lets mySearch_CancelClicked
            // close the hosting form from inside the control.
            bc.CancelButton = true;
            bc.CancelClicked += mySearch_CancelClicked;
            RISForm f = new RISForm();
            f.Controls.Add(bc);
            bc.Dock = DockStyle.Fill;
            f.NavBarTag = "Empty";
            // AcceptButton makes the Enter key press the control's search button.
            f.AcceptButton = bc.btnSearch;
            f.AutoScaleMode = AutoScaleMode.None;
            // The client area is sized to the control first. MinimumSize then copies the resulting
            // outer size, borders included, so the window cannot be shrunk smaller than the
            // control. Reversing the two steps would take the minimum from the form's old size.
            f.ClientSize = bc.Size;
            f.MinimumSize = f.Size;
            f.ShowInTaskbar = false;
            f.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            f.StartPosition = FormStartPosition.CenterScreen;
            f.Text = "Patient Search";
            Logger.Log(100410);
            // The form becomes an MDI child of the shell, is registered with Navigator under
            // "PatientSearch", and is registered with AuthorizationManager before it is shown.
            f.MdiParent = this;
            Navigator.Instance.registerForm(f, "PatientSearch");
            #region Add a name to the search window.
            // An existing AccessibleName on the form is kept. Only an empty one is filled from the
            // search control.
            if (string.IsNullOrEmpty(f.AccessibleName))
            {
                f.AccessibleName = bc.AccessibleName;
            }
            #endregion
            AuthorizationManager.Register(f);
            f.Show();
            // After Show, the first control named "radSearchOptions" found by
            // ControlHelper.GetControls is raised in z-order. The loop stops at that first match.
            foreach (Control control in ControlHelper.GetControls(f))
            {
                if (control.Name.Equals("radSearchOptions"))
                {
                    control.BringToFront();
                    break;
                }
            }
            // PatientSelected is wired after the window is shown, and selections go to
            // myEventHandlerSearchResultsNewPatient.
            bc.PatientSelected += myEventHandlerSearchResultsNewPatient;
        }
        /// <summary>
        /// Closes the window hosting a search control. Any other sender is ignored. The cast
        /// assumes the control's direct Parent is a RISForm, as it is when
        /// PatientSearchGlobalEventHandler builds the window.
        /// </summary>
        private void mySearch_CancelClicked(object sender, EventArgs e)
        {
            if (sender is BasePatientSearchControl)
            {
                ((RISForm)((BasePatientSearchControl)sender).Parent).Close();
            }
        }

        /// <summary>
        /// Reloads GUI preferences, passing false where the initial load passes true, and then
        /// reloads reporting preferences.
        /// </summary>
        private void UserPreferencesUpdatedGlobalEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101176);
            loadGUIPreferences(false);
            LoadReportingPreferences();
        }

        private void ShowAppStylistGlobalEventHandler(object sender, EventArgs e)
        {
            appStylistRuntime1.ShowRuntimeApplicationStylingEditor(this, "RIS Theme Designer");
        }
        
        /// <summary>
        /// Only records that reporting is ready. Code that reads mReportingReady decides what this
        /// flag enables.
        /// </summary>
        private void ReportingReadyGlobalEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101179);
            mReportingReady = true;

        }

        /// <summary>
        /// Routes status messages to the status bar. StatusMessage takes priority over
        /// ThreadMessage. If both are null, nothing changes. Any e must be a StatusBarMessageArgs.
        /// </summary>
        internal void StatusBarUpdateGlobalEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101196, "internal");
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once. The queued call re-enters this
                // method on the UI thread, passes the InvokeRequired check, and logs a second
                // time.
                this.BeginInvoke(new DoStatusBarUpdateCallback(StatusBarUpdateGlobalEventHandler), new object[] { sender, e });
                return;
            }
            StatusBarMessageArgs sbmessage = (StatusBarMessageArgs)e;
            if (sbmessage.StatusMessage != null)
            {
                // While the web-service connection is down, the incoming status text is dropped
                // and the connection-down message from SetWSDownStatusMsg2 is shown instead.
                if (ServiceWse.IsWSConnectionDown())
                {
                    SetWSDownStatusMsg2();
                }
                else
                {
                    ultraStatusBar2.Panels[0].Text = sbmessage.StatusMessage;
                }
            }
            else if (sbmessage.ThreadMessage != null)
            {
                ultraStatusBar2.Panels[1].Text = sbmessage.ThreadMessage;
                // If we're setting the status to not functional, we'll set the max 
                //blink frequency behind the scenes upto the MAX_BLINK_TIMES variable.
                if (GUIConfiguration.getInstance().ReportingModeIndicationBlinkBehaviour > 0 &&
                    sbmessage.ThreadMessage == GUIIntercept.ApplyTranslation("Ready - Reporting (unable to initialize Voice Recognition System)"))
                {
                    // The blink count is twice the configured value minus one, capped at
                    // MAX_BLINK_TIMES. For example, a setting of 3 gives min(MAX_BLINK_TIMES, 5).
                    blinkCounter = Math.Min(MAX_BLINK_TIMES, GUIConfiguration.getInstance().ReportingModeIndicationBlinkBehaviour * 2 - 1);
                    ultraStatusBar2.Panels[1].Appearance.FontData.Bold = DefaultableBoolean.True;

                    timerBlinkPanel.Enabled = true;
                }
                else
                {
                    // Any other thread message clears the bold font and stops the blink timer,
                    // which ends a blink that is still running.
                    ultraStatusBar2.Panels[1].Appearance.FontData.Bold = DefaultableBoolean.False;
                    timerBlinkPanel.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Each worklist handler marshals to the UI thread and then asks NavItemLauncher to open
        /// its worklist by label and number. The scheduled, dictated and ordered handlers below
        /// follow the same pattern.
        /// </summary>
        private void TranscribedWorklistEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101137);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(TranscribedWorklistEventHandler), new object[] { sender, e });
                return;
            }
            // DoFailSafeLaunch receives the display label together with a numeric argument.
            NavItemLauncher.Instance.DoFailSafeLaunch("Transcribed WL", 333);
        }

        private void ScheduledWorklistEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101136);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ScheduledWorklistEventHandler), new object[] { sender, e });
                return;
            }
            // Same pattern, for the scheduled worklist.
            NavItemLauncher.Instance.DoFailSafeLaunch("Scheduled WL", 271);
        }

        private void DictatedWorklistEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101132);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(DictatedWorklistEventHandler), new object[] { sender, e });
                return;
            }
            // Same pattern, for the dictated worklist.
            NavItemLauncher.Instance.DoFailSafeLaunch("Dictated WL", 337);
        }

        private void OrderedWorklistEventHandler(object sender, EventArgs e)
        {
            Logger.Log(101135);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(OrderedWorklistEventHandler), new object[] { sender, e });
                return;
            }
            // Same pattern, for the ordered worklist.
            NavItemLauncher.Instance.DoFailSafeLaunch("Ordered WL", 342);
        }

        /// <summary>
        /// Performs the shell's one-time setup. The dock drag style, the BeforeDockChangeStart
        /// registration and the search box Tag run on every call, before the run-once guard.
        /// </summary>
        public void RISShellView_Load(object sender, EventArgs e)
        {
            if (!UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                // Layered drag windows with dock indicators are used only for left-to-right
                // layouts. Right-to-left uses the standard style.
                ultraDockManager1.DragWindowStyle = DragWindowStyle.LayeredWithIndicators;
            }
            else
            {
                ultraDockManager1.DragWindowStyle = DragWindowStyle.Standard;
            }
            EventHelper.RegisterEvent(ultraDockManager1, "BeforeDockChangeStart", new CancelablePaneEventHandler(UltraDockManager1_BeforeDockChangeStart));

            ToolBarSearchBox.Tag = string.Empty;

            // After the first run, a call with a non-null sender returns early. If the first run
            // failed, that call rethrows the stored exception instead. A null sender skips the
            // guard and repeats the whole setup.
            if (mBlnRanLoad && sender != null)
            {
                if (prevException != null)
                    throw prevException;
                return;
            }
            mBlnRanLoad = true;
            // The form's Graphics object is stored in the static ControlHelper property for use by
            // other code.
            ControlHelper.GraphicsObjectForMainWindow = CreateGraphics();
            try
            {
                Cursor = Cursors.WaitCursor;

                Logger.Log(100404);

                SectionManager.Instance.OnSectionChanged +=
                    OnSectionChanged;
                // A null section means the user has no role. The section display is left empty and
                // a notice is shown, but loading continues.
                if (SectionManager.Instance.Section != null)
                {
                    ToolbarSectionDisplay.Text = SectionManager.Instance.Section;
                }
                else
                {
                    ToolbarSectionDisplay.Text = string.Empty;
                    MessageBoxCS.Show(this, "Note: This user has no defined User Roles under User Maintenance.\nPlease contact system administrator.");
                }
                loadGUIPreferences(true);

                menuStrip1.ItemAdded +=MenuStrip1_ItemAdded;
                menuStrip1.ItemRemoved += MenuStrip1_ItemRemoved;

                // This pane belongs to the reportingHelper control. Its Pinned state is copied to
                // the control before the pane is closed below.
                Infragistics.Win.UltraWinDock.DockableControlPane paneOpenOrdersForPatientContainer = ultraDockManager1.PaneFromControl(reportingHelper);
                reportingHelper.Pinned = paneOpenOrdersForPatientContainer.Pinned;
                Infragistics.Win.UltraWinDock.DockableControlPane paneObserverClinicalContainer = ultraDockManager1.PaneFromControl(patientHistoryContainer1);

                // All three docked panes start closed.
                paneOpenOrdersForPatientContainer.Closed = true;
                paneObserverClinicalContainer.Closed = true;
                ultraDockManager1.PaneFromControl(patientHistoryDataWindowContainer1).Closed = true;
                LoadWordAndSpeechMagic();
                // A failure to initialise reporting is shown to the user, and loading continues.
                // The known device error text gets a specific message about the Recorder
                // application. Any other error shows its own message.
                try
                {
                    reportingControl1 = ReportingDirector.getInstance();
                    reportingControl1.InitializeReportingControl(mIsDictationInstalled);
                }
                catch (Exception error)
                {
                    if (error.Message.Contains("The specified device is not open or is not recognized by MCI"))
                    {
                        MessageBoxCS.Show("Initialize reporting failed. Perhaps the Recorder application is not installed.");
                    }
                    else
                    {
                        MessageBoxCS.Show(error.Message);
                    }
                }

                // SetupReportingSystem runs on a separate thread. This catch covers only creating
                // and starting that thread, not exceptions thrown inside SetupReportingSystem.
                if (mIsDictationInstalled)
                {
                    try
                    {
                        Logger.Log(100406);
                        SpeechSetupThread = new Thread(SetupReportingSystem);
                        SpeechSetupThread.Start();
                    }
                    catch (Exception error)
                    {
                        if (error.Message.Contains("The specified device is not open or is not recognized by MCI"))
                        {
                            MessageBoxCS.Show("Initialize reporting failed. Perhaps the Recorder application is not installed.");
                        }
                        else
                        {
                            MessageBoxCS.Show(error.Message);
                        }
                    }
                }

                // The console-output entry in the menu strip and the matching toolbar tool are
                // shown or hidden together.
                if (UserPreferenceContainer.getInstance().ShowDebugMessages)
                {
                    consoleOutputToolStripMenuItem.Visible = true;
                    ultraToolbarsManager1.Tools["Console Output"].SharedProps.Visible = true;
                }
                else
                {
                    consoleOutputToolStripMenuItem.Visible = false;
                    ultraToolbarsManager1.Tools["Console Output"].SharedProps.Visible = false;
                }

                // The encrypt and decrypt entries are switched in both the menu strip and the
                // toolbar together.
                if (GUIConfiguration.getInstance().ShowEncDecMenu)
                {
                    encryptToolStripMenuItem.Visible = true;
                    decryptToolStripMenuItem.Visible = true;
                    ultraToolbarsManager1.Tools["Encrypt"].SharedProps.Visible = true;
                    ultraToolbarsManager1.Tools["Decrypt"].SharedProps.Visible = true;
                }
                else
                {
                    encryptToolStripMenuItem.Visible = false;
                    decryptToolStripMenuItem.Visible = false;
                    ultraToolbarsManager1.Tools["Encrypt"].SharedProps.Visible = false;
                    ultraToolbarsManager1.Tools["Decrypt"].SharedProps.Visible = false;
                }


                InitializeSpeechMikeActions();

                // A negative role lock time means the role sets none, so the global configured
                // value is used. Zero or any positive role value is used as it is.
                if (RoleGroupManager.Instance.RoleWorkStationLockTime < 0)
                    mWorkstationLockTime = GUIConfiguration.getInstance().WorkstationLockTime;
                else
                    mWorkstationLockTime = Convert.ToDouble(RoleGroupManager.Instance.RoleWorkStationLockTime);

                ToolBarSearchBox.Text = GUIIntercept.ApplyTranslation(mPatientSearch);

                ToolbarChatBtn.ToolTipText = GUIIntercept.ApplyTranslation("RIS Chat");
                ToolbarBroadcastMessagesBtn.ToolTipText = GUIIntercept.ApplyTranslation("Broadcast Messaging");

                // In right-to-left mode, this changes the MDI tab orientation, the search box
                // direction and the static Statics.RightToLeft flag, then reverses the status-bar
                // panel order.
                if (UserPreferenceContainer.getInstance().RightToLeftSetting)
                {
                    ultraMdiManager.TabGroupSettings.TabOrientation = TabOrientation.TopRight;
                    ToolBarSearchBox.RightToLeft = RightToLeft.Yes;
                    Velneto.LandeTor.Lib.util.Statics.RightToLeft = true;
                    List<UltraStatusPanel> mPanels = new List<UltraStatusPanel>();
                    foreach (UltraStatusPanel p in ultraStatusBar2.Panels)
                    {
                        mPanels.Add(p);
                    }
                    // Go through the panels from the last index (right most) to the first index (left most)
                    for (int i = mPanels.Count - 1; i >= 0; i--)
                    {
                        mPanels[i].Appearance.TextHAlign = HAlign.Right;
                        if (mPanels[i].MarqueeInfo.MarqueeDirection == Direction.Left)
                        {
                            mPanels[i].MarqueeInfo.MarqueeDirection = Direction.Right;
                        }
                        ultraStatusBar2.Panels.Remove(mPanels[i]);
                        ultraStatusBar2.Panels.Add(mPanels[i]);
                    }
                }
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                Logger.Log(100528, "R2UI - RISShellView: RISShellView_Load - Message:" + ex.Message);
                Logger.Log(101566, "R2UI - RISShellView: RISShellView_Load - Stack Trace:" + ex.StackTrace);
                prevException = new Exception("Failed To Load RISSHellView", ex);
            }

            // These final steps run whether or not the setup above succeeded: disabling logoff,
            // clearing dirtyLogin, logging completion, and translating the ribbon tools.
            DisableLogoff();
            UserContext.getInstance().dirtyLogin = false;
            Logger.Log(101103, "Loading Finished:" + DateTime.Now.TimeOfDay);
            TranslateRibbonTools();
        }
    }

}
