/*
 * Mirrors the form's menu strip into an Infragistics ribbon and handles the shell's close sequence
 * and refresh timers. When a menu item is added, AddOrDisplayTab builds a tab and group for it.
 * AddPopupTool and AddButtonTool then walk the item's children: items with children become popup
 * menus, and leaf items become buttons whose clicks are forwarded to the original menu item.
 * Removing a menu item only hides its tab, so adding it again re-shows the existing tab. Securing
 * tools raises ControlSecured, and that callback re-checks whether the tool's ribbon group should
 * stay visible. Closing is a two-pass sequence kept apart by IsClosing: the first pass cancels the
 * close, awaits logout reporting and log flushing, then calls Close again, and the second pass
 * lets the close go through.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.WorkListIndicators;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.UniqueLayout;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Views
{
    public partial class RISShellView : RISForm, Velneto.LandeTor.r2Common.Controls.IComponents
    {
        /// <summary>
        /// Picks the drag style for each dock drag from the user's right-to-left preference:
        /// indicator-style layered drag windows when right-to-left is off, the default style when
        /// it is on.
        /// </summary>
        private void UltraDockManager1_BeforeDockChangeStart(object sender, Infragistics.Win.UltraWinDock.CancelablePaneEventArgs e)
        {
            if (this.ultraDockManager1.DragWindowStyle != DragWindowStyle.LayeredWindowWithIndicators &&
                UserPreferenceContainer.getInstance().RightToLeftSetting == false)
            {
                this.ultraDockManager1.DragWindowStyle = DragWindowStyle.LayeredWindowWithIndicators;
            }
            if (UserPreferenceContainer.getInstance().RightToLeftSetting == true)
            {
                this.ultraDockManager1.DragWindowStyle = DragWindowStyle.Default;
            }
        }
        /// <summary>
        /// The tab whose Key equals the removed item's Name is hidden, not deleted. Its group and
        /// tools stay registered, so AddOrDisplayTab can show it again later without rebuilding it.
        /// </summary>
        private void MenuStrip1_ItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            string tabName = e.Item.Name;
            foreach (RibbonTab tab in ultraToolbarsManager1.Ribbon.Tabs)
            {
                if (tab.Key == tabName)
                {
                    tab.Visible = false;
                    break;
                }
            }
        }
        /// <summary>
        /// Linear search over every tool registered in the manager, including tools placed inside
        /// popup menus; returns null when no key matches.
        /// </summary>
        public ToolBase FindToolByKey(string key)
        {
            ToolBase ret = null;
            foreach (ToolBase tb in ultraToolbarsManager1.Tools)
            {
                if (tb.Key == key)
                    return tb;
            }
            return ret;
        }
        /// <summary>
        /// Tabs and groups are keyed by the menu item's Name. That key is the link
        /// MenuStrip1_ItemRemoved and later re-adds use to find the tab again.
        /// </summary>
        private void AddOrDisplayTab(ToolStripItemEventArgs e)
        {
            ToolStripItem item = e.Item;

            string name = e.Item.Name;
            // Items without a name can't be matched to a tab key, and the two reporting items are
            // left out of the ribbon entirely.
            if (name == null || name == string.Empty)
            {
                return;
            }
            if (name == "toolStripMenuItemReporting" || name == "toolStripMenuItemExternalReporting")
            {
                return;
            }
            bool firstTime = true;
            // An existing tab is only made visible again; its tools are not rebuilt, so child
            // items added to the menu item after the first build don't appear on the ribbon.
            foreach (RibbonTab rt in ultraToolbarsManager1.Ribbon.Tabs)
            {
                if (rt.Key == name)
                {
                    firstTime = false;
                    rt.Visible = true;
                    return;
                }
            }
            if (firstTime)
            {
                // Items that are not Available produce no tab at all.
                if (item.Available)
                {

                    RibbonTab tab = ultraToolbarsManager1.Ribbon.Tabs.Add(e.Item.Name);
                    // The tab caption uses the raw item text, while the group caption below is
                    // passed through the translation layer.
                    tab.Caption = e.Item.Text;

                    RibbonGroup group = tab.Groups.Add(e.Item.Name);
                    group.Caption = GUIIntercept.ApplyTranslation(e.Item.Text);
                    tab.Settings.Tag = e.Item.AccessibleName;

                    AuthorizationManager.SecureControl(tab);

                    if (item is ToolStripMenuItem)
                    {
                        if ((item as ToolStripMenuItem).DropDownItems.Count > 0)
                        {
                            // Each child is handed to AddPopupTool as a ToolStripMenuItem.
                            // Separators and other non-menu children become null there and are
                            // skipped, because AddPopupTool returns null for them.
                            foreach (ToolStripItem subItem in (item as ToolStripMenuItem).DropDownItems)
                            {
                                AddPopupTool(group, null, subItem as ToolStripMenuItem);
                            }
                        }
                        else
                        {
                            // A top-level menu item with no children becomes a single button in
                            // its own group.
                            AddButtonTool(group, null, item);
                        }
                    }
                    else if (item is ToolStripButton)
                    {
                        AddButtonTool(group, null, item);
                    }
                }
            }
        }

        // Adding the tools
        private ToolBase AddPopupTool(RibbonGroup defaultGroup, PopupMenuTool parentPopupMenuTool, ToolStripMenuItem dropDownMenuItem)
        {
            // Returns null for null or unavailable items so callers can pass any child without
            // checking it first.
            if (dropDownMenuItem == null || !dropDownMenuItem.Available)
                return null;
            PopupMenuTool popupMenuTool = null;
            // Create the tool
            if (dropDownMenuItem.DropDownItems.Count > 0)
            {
                // The tool is registered once in the manager's root Tools collection and then
                // placed in the group as an instance. SharedProps settings apply to every instance
                // with this key, while InstanceProps apply only to this placement.
                this.ultraToolbarsManager1.Tools.Add(new PopupMenuTool(dropDownMenuItem.Name));

                //Add the tool to the group as well
                popupMenuTool = defaultGroup.Tools.AddTool(dropDownMenuItem.Name) as PopupMenuTool;
                popupMenuTool.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;

                // Set Overall Tool properties (could be done via the desinger..not as much fun)
                popupMenuTool.SharedProps.AccessibleName = dropDownMenuItem.AccessibleName;
                popupMenuTool.SharedProps.Enabled = dropDownMenuItem.Enabled;
                popupMenuTool.SharedProps.Caption = dropDownMenuItem.Text;
                // The icon is looked up in the resources by the menu item's Name; when no resource
                // has that name, GetObject returns null and the tool has no image.
                object icon = Properties.Resources.ResourceManager.GetObject(dropDownMenuItem.Name);
                popupMenuTool.InstanceProps.AppearancesLarge.Appearance.Image = icon;

                AuthorizationManager.SecureControl(popupMenuTool);
            }
            else
            {
                // Items without children are not popups, so they are built as a button attached to
                // the parent popup when one is given, or to the group otherwise.
                return AddButtonTool(defaultGroup, parentPopupMenuTool, dropDownMenuItem);
            }


            // Children are processed after the popup exists so they can be attached to it.
            // Children that have their own children recurse with this popup as parent, and other
            // children become buttons.
            foreach (ToolStripItem subItem in dropDownMenuItem.DropDownItems)
            {
                if (subItem is ToolStripMenuItem)
                {
                    if ((subItem as ToolStripMenuItem).DropDownItems.Count > 0)
                    {
                        AddPopupTool(defaultGroup, popupMenuTool, subItem as ToolStripMenuItem);
                    }
                    else
                    {
                        AddButtonTool(defaultGroup, popupMenuTool, subItem);
                    }
                }
                else
                    if (subItem is ToolStripButton)
                {
                    AddButtonTool(defaultGroup, popupMenuTool, subItem);
                }
            }
            return popupMenuTool;
        }
        private ButtonTool AddButtonTool(RibbonGroup defaultGroup, PopupMenuTool popupMenuTool, ToolStripItem subItem)
        {
            // Unavailable items are skipped and null is returned, which callers ignore.
            if (!subItem.Available)
                return null;
            ButtonTool button = null;

            // Both branches register the button in the root collection under the item's Name. They
            // differ only in where the instance goes: inside the parent popup menu or directly in
            // the ribbon group.
            if (popupMenuTool != null)
            {
                this.ultraToolbarsManager1.Tools.Add(new ButtonTool(subItem.Name));
                button = popupMenuTool.Tools.AddTool(subItem.Name) as ButtonTool;
            }
            else
            {
                this.ultraToolbarsManager1.Tools.Add(new ButtonTool(subItem.Name));
                button = defaultGroup.Tools.AddTool(subItem.Name) as ButtonTool;
            }

            // Set Overall Tool properties (could be done via the desinger..not as much fun)
            button.SharedProps.AccessibleName = subItem.AccessibleName;
            button.SharedProps.Enabled = subItem.Enabled;
            button.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            button.SharedProps.Caption = subItem.Text;
            // As with popups, the image comes from a resource named after the item, and a missing
            // resource leaves the button without an image.
            object icon = Properties.Resources.ResourceManager.GetObject(subItem.Name);
            button.InstanceProps.AppearancesLarge.Appearance.Image = icon;

            AuthorizationManager.SecureControl(button);

            // Add event
            button.ToolClick += delegate(object s, ToolClickEventArgs toolClickEventArgs)
            {
                // The captured menu item is clicked programmatically, so the ribbon button runs
                // the same Click handlers as the menu strip item it was built from.
                if (subItem is ToolStripButton)
                {
                    (subItem as ToolStripButton).PerformClick();
                }
                if (subItem is ToolStripMenuItem)
                {
                    (subItem as ToolStripMenuItem).PerformClick();
                }
            };
            return button;
        }
        /// <summary>
        /// Every item added to the menu strip is mirrored into the ribbon.
        /// </summary>
        private void MenuStrip1_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            AddOrDisplayTab(e);
        }

        private void TranslateRibbonTools()
        {
            // Replaces the toolbar library's own strings for the quick access toolbar and ribbon
            // minimize commands with translated text.
            Infragistics.Shared.ResourceCustomizer resCustomizer = Infragistics.Win.UltraWinToolbars.Resources.Customizer;
            resCustomizer.SetCustomizedString("QuickAccessToolbarAboveRibbonCustomize", GUIIntercept.ApplyTranslation("Show Above the Ribbon"));
            resCustomizer.SetCustomizedString("QuickAccessToolbarBelowRibbonCustomize", GUIIntercept.ApplyTranslation("Show Below the Ribbon"));
            resCustomizer.SetCustomizedString("MinimizeRibbon", GUIIntercept.ApplyTranslation("Minimize the Ribbon"));

            // Each of these three tools is looked up by key and its existing caption is replaced
            // with the translated caption.
            this.ultraToolbarsManager1.Tools["patientHistoryHeaderLabel"].SharedProps.Caption = GUIIntercept.ApplyTranslation(this.ultraToolbarsManager1.Tools["patientHistoryHeaderLabel"].SharedProps.Caption);
            this.ultraToolbarsManager1.Tools["Logout"].SharedProps.Caption = GUIIntercept.ApplyTranslation(this.ultraToolbarsManager1.Tools["Logout"].SharedProps.Caption);
            this.ultraToolbarsManager1.Tools["Exit"].SharedProps.Caption = GUIIntercept.ApplyTranslation(this.ultraToolbarsManager1.Tools["Exit"].SharedProps.Caption);

            AuthorizationManager.SecureControl(this.ultraToolbarsManager1);
            foreach (Infragistics.Win.UltraWinToolbars.RibbonTab tab in this.ultraToolbarsManager1.Ribbon.Tabs)
            {
                AuthorizationManager.SecureControl(tab);
                foreach (RibbonGroup grp in tab.Groups)
                {
                    // Group captions are translated in place, so running this twice passes
                    // already-translated text through the translation layer again.
                    grp.Caption = GUIIntercept.ApplyTranslation(grp.Caption);
                }
            }

            for (int i = 0; i < this.ultraToolbarsManager1.Tools.Count; i++)
            {
                // The handler is attached before each tool is secured, so the ControlSecured
                // callback raised by securing can re-evaluate the visibility of that tool's ribbon
                // group.
                AuthorizationManager.ControlSecured += new EventHandler(AuthorizationManager_ControlSecured);
                AuthorizationManager.SecureControl(this.ultraToolbarsManager1.Tools[i], true);
            }
        }

        void AuthorizationManager_ControlSecured(object sender, EventArgs e)
        {
            // Only tools are handled; the other controls secured by AuthorizationManager are
            // ignored here.
            if (sender as ToolBase != null)
            {
                CheckRibbonGroupVisibility(sender as ToolBase);
            }
        }

        /// <summary>
        /// Returns the first group, in tab order, that directly holds a tool with this key. Tools
        /// that sit only inside a popup menu are not in any group's Tools, so for them the result
        /// is null.
        /// </summary>
        private RibbonGroup GetGroupByTool(ToolBase tool)
        {
            foreach (RibbonTab tab in this.ultraToolbarsManager1.Ribbon.Tabs)
            {
                foreach (RibbonGroup ribbonGroup in tab.Groups)
                {
                    if (ribbonGroup.Tools.Exists(tool.Key))
                    {
                        return ribbonGroup;
                    }
                }
            }
            return null;
        }

        private void CheckRibbonGroupVisibility(ToolBase tool)
        {
            if (tool != null)
            {
                RibbonGroup group = GetGroupByTool(tool);

                // Tools that are not placed directly in a group leave group visibility unchanged.
                if (group == null)
                    return;

                // A visible tool always makes its group visible. A hidden tool hides the group
                // only when no tool in that group is visible. For example, in a group holding A
                // and B, hiding B while A is visible keeps the group shown.
                if (tool.SharedProps.Visible)
                {
                    if (!group.Visible)
                    {
                        group.Visible = true;
                    }
                }
                else
                {
                    // Find out if any tool in the group is visible
                    foreach (ToolBase innerTool in group.Tools)
                    {
                        if (innerTool.SharedProps.Visible)
                        {
                            return;
                        }
                    }
                    group.Visible = false;
                }
            }
        }

        //Eventhandlers
        private void recordingSystem_OnStop()
        {
            // The idle-lock timer is stopped while the interval is brought in line with the
            // configured lock time, which may have changed during recording.
            this.timerCheckIdle2.Enabled = false;

            //check the interval of the timerCheckIdle2, if it is now the same as the value as in the app.config, if the operator request  
            //to change the screensaver setting during processing the voice file
            if (this.timerCheckIdle2.Interval !=
                GUIConfiguration.getInstance().WorkstationLockTime * 60 * 1000)
            {
                try
                {
                    // A lock time of 0 gives an interval of 0, which the timer rejects. The catch
                    // keeps the old interval, and the check below leaves the timer disabled in
                    // that case.
                    this.timerCheckIdle2.Interval = GUIConfiguration.getInstance().WorkstationLockTime * 60 * 1000;
                }
                catch (Exception)
                {
                    // do nothing  
                }

            }

            if (GUIConfiguration.getInstance().WorkstationLockTime != 0)
            {
                this.timerCheckIdle2.Enabled = true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The close-button state is refreshed after the base load so it applies to the fully
            // created window.
            UpdateClose();
        }

        private void UpdateChangePassword()
        {
            //removed Change Password Option based on the login model
            if (!String.IsNullOrEmpty(UserContext.getInstance().Domain))
            {
                changePasswordToolStripMenuItem.Enabled = false;
                this.ultraToolbarsManager1.Tools["Change Password"].SharedProps.Visible = false;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The base resize handling and UpdateClose run only while mCloseable is false;
            // otherwise the override does nothing.
            if (this.mCloseable == false)
            {
                base.OnResize(e);
                this.UpdateClose();

            }
        }

        private void RISShellView_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Process cleanup runs only when a reporting control exists. The first process with
            // the looked-up name is killed only if it has no main window title, and the wait after
            // Kill is capped at 200 ms.
            if (reportingControl1 != null)
            {
                reportingControl1.CleanUp();
                Process[] siaCoreProcess = System.Diagnostics.Process.GetProcessesByName("SmIaCore");
                if (siaCoreProcess.Length != 0)
                {
                    Process prcs = System.Diagnostics.Process.GetProcessesByName("SmIaCore")[0];
                    if (prcs.MainWindowTitle.Length == 0)
                    {
                        prcs.Kill();
                        prcs.WaitForExit(200);
                    }
                }
            }
            
            try
            {
                // A failed revoke of the message filter is written to the console and does not
                // stop the close.
                OleMessageFilter.Instance.Revoke();
            }
            catch (Exception ex)
            {
                Console.WriteLine("OleMessageFilter Revoke failed, ex = " + ex);
            }
        }

        private async void RISShellView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Fix for INC000001846024 - apparently the close was being called more than once.
            if (IsClosing)
                return;

            Logger.Log(101188);//"R2UI - RISShellView: FormClosing - Trying to close RIS"
            // When speech recognition is enabled for both the site and the user and reporting is
            // not ready, exit is blocked until synchronization has finished, as signalled by
            // mReportingReady.
            if (ReportingModeHelper.SMEnabledSite() &&UserPreferenceContainer.getInstance().SMEnabled && mReportingMode == ReportingDirector.ReportingMode.NotReady)
            {
                if(mReportingReady==false)
                {
                    MessageBoxCS.Show("You will be able to exit RIS only when the Speech Magic synchronization process is complete.");
                    Logger.Log(101566,"R2UI - RISShellView: FormClosing - Stack Trace: The user has tried to exit RIS while SM sync hasn't been completed yet.");
                    
                    Logger.Log(101566, "R2UI - RISShellView: FormClosing - Stack Trace: Abort exit.");
                    
                    e.Cancel = true;
                    return;
                }
            }
            // Pane states are adjusted before SaveLayout: the reporting and patient history panes
            // are saved as closed, and the navigation bar pane and its dock area as open.
            if (ultraDockManager1.PaneFromControl(reportingHelper) != null)
            {
                ((ultraDockManager1.PaneFromControl(reportingHelper) as DockablePaneBase).Closed) = true;
            }
            if (ultraDockManager1.PaneFromControl(patientHistoryDataWindowContainer1) != null)
            {
                ((ultraDockManager1.PaneFromControl(patientHistoryDataWindowContainer1) as DockablePaneBase).Closed) = true;
            }
            if (ultraDockManager1.PaneFromControl(NavigationExplorerBar) != null)
            {
                ((ultraDockManager1.PaneFromControl(NavigationExplorerBar) as DockablePaneBase).Closed) = false;
                ((ultraDockManager1.PaneFromControl(NavigationExplorerBar) as DockablePaneBase).DockAreaPane.Closed) = false;
            }
            UniqueLayoutManager.getInstance().SaveLayout(this);


            // Set before closing the tabs so that any FormClosing raised from here on returns
            // early.
            IsClosing = true;
            if (this.closeAllTabs())
            {
                // #51239 need to explicitly stop modem timer
                ReportingHelper.getInstance().ResetPlaybackSpeedTone();
                
                // The cleanup and logout steps run only if nothing has cancelled the close so far.
                if (e.Cancel == false)
                {
                    if (Directory.Exists(r2Common.Reporting.ReportingSettings.ReportingPath))
                    {
                        // Only files directly in the reporting folder are deleted; subfolders are
                        // left alone. A file that can't be deleted is logged and the loop moves on
                        // to the next file.
                        string[] files = Directory.GetFiles(r2Common.Reporting.ReportingSettings.ReportingPath);
                        foreach (string file in files)
                        {
                            try
                            {
                                File.Delete(file);
                            }
                            catch (System.Exception ex)
                            {

                                Logger.Log(100407, "Error trying to remove file from:" + r2Common.Reporting.ReportingSettings.ReportingPath
                                        + " with exception:" + ex.Message.ToString());
                                Logger.Log(101566, "R2UI - RISShellView: RISShellView_Load - Stack Trace:" + ex.StackTrace);
                            }

                        }
                    }

                    Velneto.LandeTor.UI.Scanning.ScanningContextHandler.getInstance().NotifyContextChanged();

                    LogManager.GetCachedLogger("r2ui").Error("The user " + RISDataStore.getInstance().UserNameWithoutDomain + " logged out");
                    // Messaging is stopped when instant messaging is configured but the user has
                    // no access to it, or when the user has no broadcast messaging access.
                    if ((GUIConfiguration.getInstance().InstantMessagingAvailable &&
                          AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.None)
                          || AuthorizationManager.GetAuthLevelCurrentUser("UI.BroadcastMessaging.Available") == AuthLevelEnum.None)
                    {
                        Velneto.LandeTor.UI.Main_Components.Instant_Messaging.InstantMessagingController.Instance.Stop();
                    }

                    //Save the user preferences
                    UserPreferenceContainer.getInstance().saveUserPreferences(false);

                    try
                    {
                        // The handler is async void, so WinForms reads e.Cancel as soon as the
                        // first await yields. Cancel must be set before that point to keep the
                        // form open while the logout report and the log flush complete.
                        e.Cancel = true;
                        var completionTasks = new List<Task>();
                        completionTasks.Add(RISLogin.ReportClientState(CentralManagement.Common.Enums.ComponentActionsEnum.Logout));
                        // The logout is logged as a performance entry whose start and end are the
                        // same moment.
                        DateTime logoutTime  = DateTime.Now;

                        r2Common.Logging.RISPerformanceLogManager.Log(
                             "Logout",
                             logoutTime,
                             logoutTime);

                        completionTasks.Add(RisDataLog.RisDataLogManager.FlushDataLogs());
                       await Task.WhenAll(completionTasks);
                    }
                    finally
                    {
                        // The finally makes sure Close is still called when either task fails.
                        // That call re-enters FormClosing, IsClosing is already true, and the
                        // close completes.
                        this.Close();
                    }
                }
            }
        }

        internal void ResetWorklistTimer(decimal dWorklistSpecKey)
        {
            if (LoggerWorklist.IsDebugEnabled) LoggerWorklist.Debug(string.Format("RISShellView.ResetWorklistTimer method started for worklist key: {0}", dWorklistSpecKey));
            // The timer stays stopped while the new interval is worked out. If the worklist spec
            // isn't found, the exception leaves the timer stopped.
            timerRefreshWorklist.Stop(); //stop timer until new is set
            WorklistSpec.WORKLIST_SPECRow drWLS = WorkListLib.GetWorklistSpecByKey(dWorklistSpecKey);
            if (drWLS == null)
            {
                LoggerWorklist.Error(string.Format("RISShellView.ResetWorklistTimer method, WL spec not fround, key: {0}", dWorklistSpecKey));
                throw new Exception(String.Format("Could not find worklist specification for: {0}", dWorklistSpecKey));
            }


            int iRefreshInterval = Int32.MinValue;
            // A spec with no refresh interval falls back to the configured default. Both values
            // are in seconds.
            if (drWLS.IsREFRESH_INTERVALNull())
            {
                iRefreshInterval = GUIConfiguration.getInstance().worklistRefresh;
                if (LoggerWorklist.IsDebugEnabled) LoggerWorklist.Debug(string.Format("RISShellView.ResetWorklistTimer method, refresh interval is null, getting data from the worklistRefresh config value: {0} seconds", iRefreshInterval.ToString()));
            }
            else
            {
                iRefreshInterval = Convert.ToInt32(drWLS.REFRESH_INTERVAL);
                if (LoggerWorklist.IsDebugEnabled) LoggerWorklist.Debug(string.Format("RISShellView.ResetWorklistTimer method, refresh interval is: {0} seconds", iRefreshInterval.ToString()));
            }

            // An interval of 0 turns automatic refresh off for this worklist.
            if (iRefreshInterval == 0)
            {
                if (LoggerWorklist.IsDebugEnabled) LoggerWorklist.Debug("RISShellView.ResetWorklistTimer method, refresh interval is 0, auto refresh disabled");
                timerRefreshWorklist.Enabled = false;
            }
            else
            {
                if (LoggerWorklist.IsDebugEnabled) LoggerWorklist.Debug("RISShellView.ResetWorklistTimer method, auto refresh enabled");
                timerRefreshWorklist.Enabled = true;
                // Seconds are converted to milliseconds: a 30-second interval becomes 30000.
                timerRefreshWorklist.Interval = iRefreshInterval * 1000; //s to ms
                timerRefreshWorklist.Start();
            }
            if (LoggerWorklist.IsDebugEnabled) LoggerWorklist.Debug(string.Format("RISShellView.ResetWorklistTimer method ended for worklist key: {0}, timer started (if enabled)", dWorklistSpecKey));

        }

        internal void StopWorklistTimer()
        {
            timerRefreshWorklist.Stop();
        }
        private void RISShellView_WorklistRefresh(object sender, EventArgs e)
        {
            // When idle checking is configured, refresh is skipped while any form of the
            // application is active and the idle time from GetIdleTime is under 500, so a user who
            // is working isn't interrupted.
            if (GUIConfiguration.getInstance().CheckIdleTimeBeforeWorklistRefresh)
            {
                if (Velneto.LandeTor.UI.Main_Components.Instant_Messaging.IdleTimeFinder.GetIdleTime() < 500 && Form.ActiveForm != null)
                    return;
            }

            // No refresh is attempted while the web service connection is down, or while the
            // window is minimized.
            if (ServiceWse.IsWSConnectionDown())
                return;

            if (WindowState.CompareTo(FormWindowState.Minimized) != 0)
            {
                    // Refresh happens only when the worklist is the front view, and it goes
                    // through the global event rather than a direct call.
                    if (this.IsWorkListInFront())
                    {
                        r2Lib.util.VSDebug.WriteLine("Automatic Worklist Refresh Initiated");
                        // Doing the WL refresh through the Global event handler, because the refresh method calls
                        // Form Invoke and if the WL in Monitor Mode( update UI through events and not through a timer
                        // the worklist table could be accessed simultaneoulsy from different threads and could Index out of bounds Error
                        GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist", new RefreshWorklistEventArgs(true));
                    }
            }
        }
        
        private void RISShellView_WorklistIndicatorRefresh(object sender, EventArgs e)
        {
            // Indicators are refreshed only while the service is reachable, the window is not
            // minimized, and the workstation is not locked.
            if (ServiceWse.IsWSConnectionDown())
                return;

            if (WindowState.CompareTo(FormWindowState.Minimized) != 0)
            {
                //INC000001184041 - WL Refresh is not happening after operator adjusts his workstation lock time value
                if (!WorkstationLock.LockedState)
                {
                    // Both the worklist and user indicator panels are refreshed for the current
                    // section code.
                    mWorklistIndicatorPanel.refreshWorklistIndicatorPanel(Mainc.SectionManager.Instance.SectionCode);
                    mUserWorklistIndicatorPanel.refreshUserWorklistIndicatorPanel(Mainc.SectionManager.Instance.SectionCode);
                }
            }

        }

        private void RISShellView_DrFirstIndicatorRefresh(object sender, EventArgs e)
        {
            // Uses the same service, window and lock checks as the worklist indicators, but
            // refreshes for the current role group key instead of the section code.
            if (ServiceWse.IsWSConnectionDown())
                return;

            if (WindowState.CompareTo(FormWindowState.Minimized) != 0)
            {
                //INC000001184041 - WL Refresh is not happening after operator adjusts his workstation lock time value
                if (!WorkstationLock.LockedState)
                {
                    mDrFirstIndicatorPanel.refreshDrFirstIndicatorPanel(RoleGroupManager.Instance.RoleGroupKey);  
                }
            }

        }

        public void SetWSDownStatusMsg2()
        {
            if (this.ultraStatusBar2 != null)
            {
                // The offline message goes into the first status bar panel. Invalidate followed by
                // Refresh repaints the status bar immediately instead of waiting for the next
                // paint cycle.
                ultraStatusBar2.Panels[0].Text = GUIIntercept.ServerIsOffLineMsg;
                this.ultraStatusBar2.Invalidate();
                this.ultraStatusBar2.Refresh();
            }
        }

        private void workListIndicator_Click(object sender, WorklistIndicatorEventArgs e)
        {
            // The first two entries of RisAction are passed to the launcher, so RisAction needs at
            // least two elements.
            NavItemLauncher.Instance.Launch(e.RisAction[0], e.RisAction[1]);
        }
    }
}
