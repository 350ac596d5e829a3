/*
 * Connects the client to a PACS viewer over a WCF duplex channel, then sets up PACS integration
 * once the user has logged in. StartHelper picks a binding from the URL scheme, opens the channel
 * with this object as the callback target and subscribes to fault and login events. If either the
 * channel or its factory faults, it is rebuilt in place, and any failure to rebuild puts the
 * helper into the exiting state. After login, the handler asks the viewer for its API and session
 * limits, sizes the session pool and builds the sync-mode menu and ribbon. The menu and ribbon
 * click handlers share mIntMode and each click sets it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using AuthServer.Proxy;
using Infragistics.Win.UltraWinTabbedMdi;

namespace Velneto.LandeTor.UI.Utils
{
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        /// <summary>
        /// Format placeholders: {0} is the number of integrated windows already open, {1} is the
        /// allowed maximum and {2} is placed between the two sentences.
        /// </summary>
        public const string MAX_NUMBER_OF_SESSIONS_REACHED = "There are already {0} PACS integrated windows opened.{2}The maximum integrated windows allowed are {1}";
        
        /// <summary>
        /// User-facing texts, grouped by action (tab switch, role change, study load,
        /// non-integrated viewer, close, exit) and by cause: the viewer failed to activate, a modal
        /// dialog is open in the viewer, or the session limit was reached.
        /// </summary>
        private const string SET_ACTIVE_SESSION_ID_SWITCH_TAB_FAILED_MODAL_DIALOG = "Navigation to the selected tab is not possible. Please close the dialog in the current viewer before continuing with navigation.";
        private const string SET_ACTIVE_SESSION_ID_SWITCH_TAB_FAILED = "Navigation to the selected tab is not possible. The activation of the viewer failed.";
        private const string SET_ACTIVE_SESSION_ID_ROLE_CHANGING_FAILED = "Role changing action canceled. The activation of the viewer failed.";
        private const string SET_ACTIVE_SESSION_ID_ROLE_CHANGING_FAILED_MODAL_DIALOG = "Role changing action canceled. Please close the dialog in the current viewer before continuing with role changing.";
        private const string SET_ACTIVE_SESSION_ID_LOAD_FAILED = "Study loading action canceled. The activation of the viewer failed.";
        private const string SET_ACTIVE_SESSION_ID_LOAD_FAILED_MODAL_DIALOG = "Study loading action canceled. Please close the dialog in the current viewer before continuing with study loading.";
        private const string SET_ACTIVE_SESSION_ID_LOAD_FAILED_MAX_NUMBER_OF_SESSIONS = "Study loading action canceled. Maximum number of viewer sessions is reached. Please close one of the sessions before continuing with study loading.";
        private const string SESSION_CRASHED = "Navigation to the selected study is not possible. Viewer is not available. Study is going to be closed.";
        private const string SET_ACTIVE_SESSION_ID_ARCHIVE_EXPLORER_FAILED = "Navigation to the non integrated viewer canceled. The activation of the viewer failed.";
        private const string SET_ACTIVE_SESSION_ID_ARCHIVE_EXPLORER_FAILED_MODAL_DIALOG = "Navigation to the non integrated viewer canceled. Please close the dialog in the current viewer before continuing with the action.";
        private const string SET_ACTIVE_SESSION_ID_ARCHIVE_EXPLORER_FAILED_MAX_NUMBER_OF_SESSIONS = "Loading of the non integrated viewer canceled. Maximum number of viewer sessions is reached. Please close one of the sessions before continuing with the action.";
        private const string ARCHIVE_EXPLORER_CRASHED = "Navigation to the non integrated viewer is not possible. Viewer is not available.";
        private const string ROLE_CHANGING_CANCELED = "Role changing action canceled. Please close all studies that have open viewer before proceeding with role changing.";
        private const string CLOSE_SESSION_FAILED_MODAL_DIALOG = "Study closing action canceled. Please close the dialog in the current viewer before continuing with study closing.";
        private const string LOGOUT_ALL_FAILED_MODAL_DIALOG = "Exit action canceled. Please close the dialog in the current viewer before continuing with exit.";
        private const string LOGOUT_ALL_FAILED = "Exit action failed.";


        /// <summary>
        /// Reserved session ids. CLEAR_ALL_SESSION_ID is passed to ClearSessionId after login once
        /// multi-session support is confirmed.
        /// </summary>
        private const int CLEAR_ALL_SESSION_ID = -998;
        private const int NON_INTEGRATED_SESSION_ID = -999;
        private const int EMPTY_SESSION_ID = -1000;
        private const int NO_SESSION_ID = -1001;
        private const int ARCHIVE_EXPLORER_SESSION_ID = 10001;
        private const int RIS_LOGOUT_ALL = 20000;

        //WCF
        string wcfURL;
        /// <summary>
        /// Current channel proxy; both fault handlers replace it, so holding a reference to an
        /// older proxy is not reliable.
        /// </summary>
        IRisExternalCommunication pacs;
        /// <summary>
        /// Replaced as a whole in cnlFactory_Faulted; the new factory reuses the old binding and
        /// wcfURL.
        /// </summary>
        DuplexChannelFactory<IRisExternalCommunication> cnlFactory;
        
        /// <summary>
        /// Static and shared by every instance; set in LoginHelpers_LoginCompleted from what the
        /// viewer reports.
        /// </summary>
        public static bool IsMultiSessionSupported { get; set; }
        /// <summary>
        /// Either the viewer's reported maximum or 2 when multi-session is not supported; also used
        /// to size PACSSessionPool.
        /// </summary>
        public static int MaxNumberOfSessions { get; set; }
        public static int FallBackLimit { get; set; }
        public static bool LogoutInProgress { get; set; }

        /// <summary>
        /// Ribbon twins of the sync-mode menu items. The RIS-action-driven tool stays null when
        /// that mode is turned off in configuration, which is why the click handlers null-check it.
        /// </summary>
        private StateButtonTool mAutoPACSStateButtonTool = null;
        private StateButtonTool mManualPACSStateButtonTool = null;
        private StateButtonTool mRISActionDrivenPACSStateButtonTool = null;

        private ToolStripItem mLoadStudyMenuItem = null;
        private ToolStripItem mSessionAddImagesMenuItem = null;
        private ToolStripItem mLocatePatientMenuItem = null;
        private UltraGrid mPatientHistoryUltraGrid = null;

        private List<VueReportingSignObject> mLstBatchSigns = null;
        private Form mInProgressForm = null;

        private const string mRISActionPACSSyncParamName = "AutoPACSSync";

        /// <summary>
        /// Win32 WM_ACTIVATEAPP message value (0x1C).
        /// </summary>
        private const int WM_ACTIVATEAPP = 28;

        #region SendMessage
        /// <summary>
        /// Direct P/Invoke to user32 SendMessage, which delivers the message synchronously and
        /// returns once the target window has processed it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hwnd, uint Msg,
                                                        IntPtr wParam, IntPtr lParam);
        #endregion
 
        /// <summary>
        /// Read after CheckAvailableAPI during login; a value above 0 turns on the PID-related
        /// configuration flags.
        /// </summary>
        public int APIVersion { get { return mAPIVersion; } }

        public static int OpenPACSSessions 
        { 
            get
            {
                return sOpenPACSSessions;
            }

            set
            {
                // The setter raises the event on every assignment, even when the value is
                // unchanged, and passes null sender and args, so handlers must not depend on
                // either.
                sOpenPACSSessions = value;

                // Skipping the call when there are no subscribers avoids invoking a null delegate.
                if(NumberOfPACSSessionsChanged != null)
                {
                    NumberOfPACSSessionsChanged(null, null);
                }
            }
        }

        public bool HelperStarted()
        {
            // Becomes true only after StartHelper has created and connected the channel; it stays
            // false if the scheme was unknown or connecting threw.
            return bHelperStarted;
        }

        public bool IsCRNWindowOpened
        {
            get { return bIsCRNWindowOpened; }
            set { bIsCRNWindowOpened = value; }
        }

        public static event EventHandler NumberOfPACSSessionsChanged;

        public void StartHelper(string url)
        {
            // Stored because cnlFactory_Faulted rebuilds the factory from this URL.
            this.wcfURL = url;

            bool blAbortRIS = false;
            string badMessage = string.Empty;

            try
            {
                #region Create the proper binding
                System.ServiceModel.Channels.Binding binding;
                if (wcfURL.ToLower().StartsWith("http://"))
                {
                    // WSDualHttpBinding is the duplex-capable HTTP binding, which the callback
                    // contract requires.
                    binding = new WSDualHttpBinding();
                    ((WSDualHttpBinding)binding).MaxReceivedMessageSize = int.MaxValue;
                    ((WSDualHttpBinding)binding).ReaderQuotas.MaxArrayLength = int.MaxValue;
                    ((WSDualHttpBinding)binding).ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    ((WSDualHttpBinding)binding).ReaderQuotas.MaxDepth = 64;
                    ((WSDualHttpBinding)binding).ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    ((WSDualHttpBinding)binding).ReaderQuotas.MaxNameTableCharCount = 16384;
                }
                else if (wcfURL.ToLower().StartsWith("net.pipe://"))
                {
                    binding = new NetNamedPipeBinding();
                    ((NetNamedPipeBinding)binding).MaxBufferSize = int.MaxValue;
                    ((NetNamedPipeBinding)binding).MaxReceivedMessageSize = int.MaxValue;
                    ((NetNamedPipeBinding)binding).ReaderQuotas.MaxArrayLength = int.MaxValue;
                    ((NetNamedPipeBinding)binding).ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    ((NetNamedPipeBinding)binding).ReaderQuotas.MaxDepth = 64;
                    ((NetNamedPipeBinding)binding).ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    ((NetNamedPipeBinding)binding).ReaderQuotas.MaxNameTableCharCount = 16384;
                }
                else if (wcfURL.ToLower().StartsWith("net.tcp://"))
                {
                    // A viewer on this machine over TCP, the two-way transport that Mono runs.
                    binding = new NetTcpBinding(SecurityMode.None);
                    ((NetTcpBinding)binding).MaxReceivedMessageSize = int.MaxValue;
                    ((NetTcpBinding)binding).ReaderQuotas.MaxArrayLength = int.MaxValue;
                    ((NetTcpBinding)binding).ReaderQuotas.MaxStringContentLength = int.MaxValue;
                }
                else
                {
                    // An unrecognised scheme is not thrown; it goes through the same error
                    // reporting as an exception below.
                    blAbortRIS = true;
                    binding = null;
                    badMessage = "Aborting RisPacsCommunicationHelper - unknown url type: " + url;
                }
                #endregion

                if (!blAbortRIS)
                {
                    // Passing this as the callback instance means calls from the viewer arrive on
                    // this object through IRisExternalCommunicationCallback.
                    cnlFactory = new DuplexChannelFactory<IRisExternalCommunication>(this, binding, new EndpointAddress(url));
                    // PacsCallWatch is attached here and again whenever the factory is rebuilt, so
                    // every channel carries the same behavior.
                    cnlFactory.Endpoint.Behaviors.Add(new PacsCallWatch());
                    pacs = cnlFactory.CreateChannel();
                    // Connect runs before the fault handlers are attached, so a failure here lands
                    // in the catch rather than in a fault handler.
                    pacs.Connect();

                    cnlFactory.Faulted += new EventHandler(cnlFactory_Faulted);
                    ((ICommunicationObject)pacs).Faulted += new EventHandler(pacsChannel_Faulted);
                    // The rest of the setup needs a logged-in user, so it is deferred to the
                    // LoginCompleted event.
                    LoginHelpers.LoginCompleted += new EventHandler(LoginHelpers_LoginCompleted);

                    bHelperStarted = true;
                }
            }
            catch (Exception ex)
            {
                badMessage = "StartHelper Exception: " + ex;
                blAbortRIS = true;
            }

            if (blAbortRIS)
            {
                // The user sees only a generic message; the details go to the log file below.
                MessageBoxCS.Show("Error Starting PACS Integration", "PACS Integration", MessageBoxButtons.OK, MessageBoxIcon.Error);

                //Write a log file
                try
                {
                    string folder4 = Path.Combine(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.LogFolder), "IntegrationLogs");
                    if (!Directory.Exists(folder4))
                    {
                        Directory.CreateDirectory(folder4);
                    }
                    string filename = Path.Combine(folder4, "StartHelperError.log");

                    // Each failure appends a single line holding the timestamp, a tab and the
                    // message, so the log grows across runs.
                    File.AppendAllText(filename, string.Format("{0}\t{1}{2}", DateTime.Now.ToString(), badMessage, Environment.NewLine));
                }
                catch (System.Exception exx)
                {
                    // Failure to write the log is shown to the user and is not rethrown.
                    MessageBoxCS.ShowException(exx);
                }
            }
        }

        void LoginHelpers_LoginCompleted(object sender, EventArgs e)
        {
            Logger.Log(124935m, "LoginHelpers_LoginCompleted Start");

            // Registers the logged-in user together with the two proxies' base URLs.
            RegisterForCM(UserContext.getInstance().userID, CentralManagement.Proxy.CentralManagementHttpClientProxy.BaseURL, AuthServer.Proxy.AuthServerProxy.Instance.BaseURL);

            try
            {
                // The instance is only constructed and not kept; a constructor failure is logged
                // and login processing continues.
                MVSMouseMove ms = new MVSMouseMove();

            }
            catch (Exception ex)
            {
                Logger.Log(124936m, "MVSMouseMove initialization failed, exception:" + ex);
            }
            
            CheckAvailableAPI();

            // bIncludeIssuer can only be true if bUsePIDMethods is true; both keep their prior
            // values when APIVersion is 0 or lower.
            if (APIVersion > 0)
            {
                bUsePIDMethods = ((SystemConfiguration)GUIConfiguration.getInstance()).UsePIDForPACSCall;
                bIncludeIssuer = bUsePIDMethods && ((SystemConfiguration)GUIConfiguration.getInstance()).UseIssuerForPACSCall;
            }

            IsMultiSessionSupported = IsFunctionSupported("GetMaximumIntegratedSessions");

            if (IsMultiSessionSupported == true)
            {
                // If the viewer supports the call but reports 0 or less, multi-session is switched
                // off and handled by the branch below.
                MaxNumberOfSessions = GetMaximumIntegratedSessions();

                if (MaxNumberOfSessions > 0)
                {
                    FallBackLimit = GetFallBackLimit();
                    // Clears every session on the viewer side so the new pool starts from an empty
                    // state.
                    ClearSessionId(CLEAR_ALL_SESSION_ID);
                }
                else
                {
                    IsMultiSessionSupported = false;
                }
            }
            
            if(IsMultiSessionSupported == false)
            {
                // Single-session viewers still get a pool of 2. For example, a viewer reporting 0
                // sessions ends up here and PACSSessionPool.Initialize(2) follows.
                MaxNumberOfSessions = 2;

                string invalidSessionId = string.Empty;
                string invalidLineage = string.Empty;
                string invalidStudyLockId = string.Empty;
                // The returned details go into local variables and are discarded; only the call
                // itself matters here.
                GetActiveSessionDetails(ref invalidSessionId, ref invalidLineage, ref invalidStudyLockId);
            }

            Logger.Log(124935m, string.Format("PACS Interface and Usage: APIVersion = {0}, bUsePIDMethods = {1}, bIncludeIssuer = {2}, IsMultiSessionSupported = {3}", 
                                                            APIVersion, bUsePIDMethods, bIncludeIssuer, IsMultiSessionSupported));
            
            // Must come after MaxNumberOfSessions is final, because the pool is sized from it.
            RisPacsCommunicationHelper.PACSSessionPool.Initialize(MaxNumberOfSessions);

            // Must run before the Closeable check below, since it sets mIntMode from the
            // configured default.
            InitIntegrationModeAndMenu();

            mPreventSetPresentationContext = ((SystemConfiguration)GUIConfiguration.getInstance()).PreventSetPresentationContextCall;
            Logger.Log(124935m, "mPreventSetPresentationContext config var = " + mPreventSetPresentationContext.ToString());

            WorkstationLock.ExternallyControlled = true;
            // The shell can be closed only when integration mode is None; in any other mode logoff
            // is disabled too.
            RISShellView.getInstance().Closeable = mIntMode == IntegrationMode.None;

            if (!RISShellView.getInstance().Closeable)
            {
                RISShellView.getInstance().DisableLogoff();
            }

            // Replaces the shell-action type registered under "TabFocusOrCreate", so tab-focus
            // actions created from now on use DiagnoseLimitTabFocusOrCreate.
            BaseFactory.addType(typeof(ShellActionFactory), "TabFocusOrCreate", typeof(DiagnoseLimitTabFocusOrCreate));  //Register the new TabFocusAndOpen so when creating a shellaction, the correct object is used

            // The event is static, so every helper instance that completes login adds its own
            // handler.
            NumberOfPACSSessionsChanged += new EventHandler(BasePARIS_NumberOfPACSSessionsChanged);

            if(mIntMode != IntegrationMode.None)
            {
                // startup event handlers required for operation
                EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabClosed", new MdiTabEventHandler(ultraMdiManager_TabClosed));
                // Tab, modal-loop and role-change hooks are registered only for an active
                // integration mode; with mode None none of these handlers run.
                EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabClosing", new CancelableMdiTabEventHandler(ultraMdiManager_TabClosing));
                EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabSelected", new MdiTabEventHandler(ultraMdiManager_TabSelected));
                EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabActivated", new MdiTabEventHandler(ultraMdiManager_TabActivated));
                Application.EnterThreadModal += new EventHandler(Application_EnterThreadModal);
                Application.LeaveThreadModal += new EventHandler(Application_LeaveThreadModal);

                // RoleManager Events
                EventHelper.RegisterEvent(RoleGroupManager.Instance, "OnRoleGroupChanging", new ExtendedCancelEventHandler(RoleManager_OnRoleChanging));
            }

            Logger.Log(124935m, "LoginHelpers_LoginCompleted End");
        }

        void pacsChannel_Faulted(object sender, EventArgs e)
        {
            Logger.Log(124936m, "pacsChannel_Faulted");

            try
            {
                //don't reconnect if login failed, for example mvc api version error
                if (GetRISLoginState() == RIS_LOGIN_STATE.LOGIN_FAILED)
                {
                    Logger.Log(124935m, "pacsChannel_Faulted: login failed, ignoring.");

                    return;
                }

                // When the factory itself is faulted, a channel cannot be made from it;
                // cnlFactory_Faulted rebuilds the factory first and then calls this method.
                if (cnlFactory.State != CommunicationState.Faulted)
                {
                    ((ICommunicationObject)pacs).Abort();
                    ((ICommunicationObject)pacs).Faulted -= new EventHandler(pacsChannel_Faulted);

                    // The old proxy is aborted and unsubscribed before its replacement is created
                    // and connected, and the handler is reattached only once Connect has
                    // succeeded.
                    pacs = cnlFactory.CreateChannel();
                    pacs.Connect();

                    ((ICommunicationObject)pacs).Faulted += new EventHandler(pacsChannel_Faulted);

                    Logger.Log(124935m, "pacsChannel_Faulted: channel recreated");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(124936m, "pacsChannel_Faulted Reconnect Exception: " + ex);

                // prevent recursion
                if( !mPacsExiting )
                {
                    SetExitingState();
                    MessageBoxCS.Show("The connection with PACS has been lost.", "PACS Integration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        void cnlFactory_Faulted(object sender, EventArgs e)
        {
            Logger.Log(124936m, "cnlFactory_Faulted");

            try
            {
                //don't reconnect if login failed, for example mvc api version error
                if (GetRISLoginState() == RIS_LOGIN_STATE.LOGIN_FAILED)
                {
                    Logger.Log(124935m, "cnlFactory_Faulted: login failed, ignoring.");

                    return;
                }

                // The binding is taken from the faulted factory so the rebuilt one uses identical
                // settings without repeating the scheme logic in StartHelper.
                System.ServiceModel.Channels.Binding binding = cnlFactory.Endpoint.Binding;
                cnlFactory.Abort();
                cnlFactory.Faulted -= new EventHandler(cnlFactory_Faulted);
                cnlFactory = new DuplexChannelFactory<IRisExternalCommunication>(this, binding, new EndpointAddress(wcfURL));
                cnlFactory.Endpoint.Behaviors.Add(new PacsCallWatch());
                cnlFactory.Faulted += new EventHandler(cnlFactory_Faulted);

                Logger.Log(124935m, "cnlFactory_Faulted: factory recreated");

                // The new factory is in the Created state, so the State check in
                // pacsChannel_Faulted passes and a fresh channel is built from it.
                pacsChannel_Faulted(sender, e);
            }
            catch (Exception ex)
            {
                Logger.Log(124936m, "cnlFactory_Faulted Reconnect Exception: " + ex);

                // prevent recursion
                if (!mPacsExiting)
                {
                    SetExitingState();
                    MessageBoxCS.Show("The connection with PACS has been lost.", "PACS Integration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void InitIntegrationModeAndMenu()
        {
            // Builds the sync-mode choices twice, once as items under a main-menu entry and once
            // as ribbon state buttons in a hidden ribbon tab.
            mPACSIntegrationMenuItem = new System.Windows.Forms.ToolStripMenuItem(GUIIntercept.ApplyTranslation("PACS Integration"));
            mPACSIntegrationMenuItem.Name = "PACSIntegration";
            
            UltraToolbarsManager manager = RISShellView.getInstance().ShellUltraToolBarsManager;
            // The ribbon tab is hidden; the tools exist because other code checks state button
            // tools.
            RibbonTab ribbonTabPACS = manager.Ribbon.Tabs.Add("PACSIntegration");
            ribbonTabPACS.Visible = false;
            RibbonGroup groupPACS = ribbonTabPACS.Groups.Add("PACSIntegration");
            groupPACS.Caption = GUIIntercept.ApplyTranslation("PACS Integration");
            
            mAutoPACSIntegration = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Always Sync"));
            mAutoPACSIntegration.Name = "AutoPACS";
            this.mPACSIntegrationMenuItem.DropDownItems.Add(this.mAutoPACSIntegration);
            mAutoPACSIntegration.AccessibleName = "AutoPACS";
            mAutoPACSIntegration.Click += new EventHandler(mAutoPACSIntegration_Click);

            // also add to toolbar since there are checks that are based on status button tools
            manager.Tools.Add(new StateButtonTool("AutoPACS"));
            // Ribbon tools must first be registered in manager.Tools under a key; AddTool then
            // places an instance of that key in the group.
            mAutoPACSStateButtonTool = groupPACS.Tools.AddTool("AutoPACS") as StateButtonTool;
            mAutoPACSStateButtonTool.SharedProps.AccessibleName = "AutoPACS";
            mAutoPACSStateButtonTool.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            mAutoPACSStateButtonTool.SharedProps.Caption = "Always Sync";
            AuthorizationManager.SecureControl(mAutoPACSStateButtonTool);
            mAutoPACSStateButtonTool.ToolClick += new ToolClickEventHandler(mAutoPACSStateButtonTool_ToolClick);

            mManualPACSIntegration = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Never Sync"));
            mManualPACSIntegration.Name = "ManualPACS";
            this.mPACSIntegrationMenuItem.DropDownItems.Add(this.mManualPACSIntegration);
            mManualPACSIntegration.AccessibleName = "ManualPACS";
            mManualPACSIntegration.Click += new EventHandler(this.mManualPACSIntegration_Click);

            manager.Tools.Add(new StateButtonTool("ManualPACS"));
            mManualPACSStateButtonTool = groupPACS.Tools.AddTool("ManualPACS") as StateButtonTool;
            mManualPACSStateButtonTool.SharedProps.AccessibleName = "ManualPACS";
            mManualPACSStateButtonTool.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
            mManualPACSStateButtonTool.SharedProps.Caption = "Never Sync";
            AuthorizationManager.SecureControl(mManualPACSStateButtonTool);
            mManualPACSStateButtonTool.ToolClick += new ToolClickEventHandler(mManualPACSStateButtonTool_ToolClick);

            // The menu starts with Always Sync checked, whatever the configured default mode is.
            mAutoPACSIntegration.Checked = true;
            
            // The option set ties the state buttons together so checking one unchecks the others;
            // index is needed to add tools to it below.
            int index = manager.OptionSets.Add(false, "SyncOptions");

            // The menu item is always created, even when the mode is turned off and the item never
            // reaches the menu, so the click handlers can set it without a null check.
            mRISActionDrivenPACSIntegration = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Auto Sync"));
            mRISActionDrivenPACSIntegration.Name = "RISActionDrivenPACS";

            // This is an assignment inside the condition: the config value (true when missing) is
            // stored in mEnableRISActionDrivenMode and then tested.
            if (mEnableRISActionDrivenMode = ((SystemConfiguration)GUIConfiguration.getInstance()).getBoolean("PACSSyncRISActionDrivenModeAvailable", true))
            {
                Logger.Log(124935m, "mEnableRISActionDrivenMode = true");
                this.mPACSIntegrationMenuItem.DropDownItems.Add(this.mRISActionDrivenPACSIntegration);
                mRISActionDrivenPACSIntegration.AccessibleName = "RISActionDrivenPACS";
                mRISActionDrivenPACSIntegration.Click += new EventHandler(this.mRISActionDrivenPACSIntegration_Click);

                manager.Tools.Add(new StateButtonTool("RISActionDrivenPACS"));
                mRISActionDrivenPACSStateButtonTool = groupPACS.Tools.AddTool("RISActionDrivenPACS") as StateButtonTool;
                mRISActionDrivenPACSStateButtonTool.SharedProps.AccessibleName = "RISActionDrivenPACS";
                mRISActionDrivenPACSStateButtonTool.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
                mRISActionDrivenPACSStateButtonTool.SharedProps.Caption = "Auto Sync";
                AuthorizationManager.SecureControl(mRISActionDrivenPACSStateButtonTool);
                mRISActionDrivenPACSStateButtonTool.ToolClick += new ToolClickEventHandler(mRISActionDrivenPACSStateButtonTool_ToolClick);

                // The option set holds three buttons when the RIS-action-driven mode is available
                // and two otherwise.
                manager.OptionSets[index].Tools.AddToolRange(new string[] { mAutoPACSStateButtonTool.Key, mManualPACSStateButtonTool.Key, mRISActionDrivenPACSStateButtonTool.Key });
            }
            else
            {
                Logger.Log(124935m, "mEnableRISActionDrivenMode = false");
                manager.OptionSets[index].Tools.AddToolRange(new string[] { mAutoPACSStateButtonTool.Key, mManualPACSStateButtonTool.Key });
            }

            // The ribbon button copies the menu's initial state, so both start on Always Sync.
            mAutoPACSStateButtonTool.Checked = mAutoPACSIntegration.Checked;

            // The PACS entry goes in front of the last top-level menu item; with five items it is
            // inserted at index 4.
            int index_main_menu = RISShellView.getInstance().menuStrip1.Items.Count - 1;
            RISShellView.getInstance().menuStrip1.Items.Insert(index_main_menu, this.mPACSIntegrationMenuItem);

            // Matching is case-insensitive through ToUpper. For example, "manual" becomes "MANUAL"
            // and selects Manual. A value matching none of the three leaves mDefaultIntMode as it
            // was.
            string strIntMode = ((SystemConfiguration)GUIConfiguration.getInstance()).getString("PACSSyncDefaultMode", "auto").ToUpper();
            Logger.Log(124935m, "Got default int mode = " + strIntMode);

            if (strIntMode.Equals("AUTO"))
                mDefaultIntMode = IntegrationMode.Auto;
            else if (strIntMode.Equals("MANUAL"))
                mDefaultIntMode = IntegrationMode.Manual;
            else if (strIntMode.Equals("RIS_ACTION_DRIVEN"))
                mDefaultIntMode = IntegrationMode.RISActionDriven;

            this.mIntMode = mDefaultIntMode;
        }

        /// <summary>
        /// Each menu handler disables the chosen item so it cannot be clicked again, re-enables the
        /// others and unchecks them. The three handlers must stay in step so exactly one item is
        /// checked.
        /// </summary>
        private void mManualPACSIntegration_Click(object sender, EventArgs e)
        {
            Logger.Log(124935m, "mManualPACSIntegration_Click called");

            // switch over integration modes
            mManualPACSIntegration.Enabled = false;
            mManualPACSIntegration.Checked = true;

            mAutoPACSIntegration.Enabled = true;
            mAutoPACSIntegration.Checked = false;

            mRISActionDrivenPACSIntegration.Enabled = true;
            mRISActionDrivenPACSIntegration.Checked = false;
            mIntMode = IntegrationMode.Manual;
        }

        private void mManualPACSStateButtonTool_ToolClick(object sender, ToolClickEventArgs e)
        {
            Logger.Log(124935m, "mManualPACSStateButtonTool_ToolClick called");
            
            // Acts only when the click left this button checked; a click that unchecks it changes
            // nothing here.
            if (mManualPACSStateButtonTool.Checked)
            {
                mIntMode = IntegrationMode.Manual;
                
                // update status indicator
                Object tmp = global::Velneto.LandeTor.UI.Properties.Resources.StatusChecked;
                // The StatusChecked image marks the selected mode; the other buttons' images are
                // cleared so only one indicator shows.
                mManualPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = tmp;
                mAutoPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = null;
                if (mRISActionDrivenPACSStateButtonTool != null)
                    mRISActionDrivenPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = null;
            }
        }

        private void mAutoPACSIntegration_Click(object sender, EventArgs e)
        {
            Logger.Log(124935m, "mAutoPACSIntegration_Click called");

            mManualPACSIntegration.Enabled = true;
            mManualPACSIntegration.Checked = false;

            mAutoPACSIntegration.Enabled = false;
            mAutoPACSIntegration.Checked = true;

            mRISActionDrivenPACSIntegration.Enabled = true;
            mRISActionDrivenPACSIntegration.Checked = false;
            mIntMode = IntegrationMode.Auto;
        }

        private void mAutoPACSStateButtonTool_ToolClick(object sender, ToolClickEventArgs e)
        {
            Logger.Log(124935m, "mAutoPACSStateButtonTool_ToolClick called");

            // Same pattern as the manual button: set the mode, then show the indicator only on
            // this tool.
            if (mAutoPACSStateButtonTool.Checked)
            {
                mIntMode = IntegrationMode.Auto;
                
                // update status indicator
                Object tmp = global::Velneto.LandeTor.UI.Properties.Resources.StatusChecked;
                mAutoPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = tmp;
                mManualPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = null;
                if (mRISActionDrivenPACSStateButtonTool != null)
                    mRISActionDrivenPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = null;
            }
        }

        private void mRISActionDrivenPACSIntegration_Click(object sender, EventArgs e)
        {
            Logger.Log(124935m, "mRISActionDrivenPACSIntegration_Click called");

            mManualPACSIntegration.Enabled = true;
            mManualPACSIntegration.Checked = false;

            mAutoPACSIntegration.Enabled = true;
            mAutoPACSIntegration.Checked = false;

            mRISActionDrivenPACSIntegration.Enabled = false;
            mRISActionDrivenPACSIntegration.Checked = true;

            // This is the only menu handler that selects RIS-action-driven mode; its item is on
            // the menu only when the mode is enabled in configuration.
            mIntMode = IntegrationMode.RISActionDriven;
        }
    }
}
