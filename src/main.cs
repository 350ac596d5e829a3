/*
 * Starts the Windows Forms client at most once per Windows account, shows a modal login and then
 * runs the main shell, while the local cache warms up in the background. Main registers the
 * exception handlers and decodes arguments, which may arrive as a single ENC_ string. It then
 * either imports a portable cache and returns, or starts PreLoadCacheAsync, takes a per-user named
 * mutex, logs in and calls Application.Run. A plugin change seen during loading makes Main
 * relaunch itself with arguments built by getRestartCMDArgs, which splitEncryptedParams turns back
 * into an argument list. Exit, restart, logout and schema-change paths all call PrepareForExit
 * first and stop if any MDI child refuses to close. The static flags here (owned,
 * currentlyLoadingRIS, _CancelApplicationStartBecauseOfPluginsChanges, ModalFormCount) are shared
 * between these paths and the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.r2Lib.util;
using CentralManagement.Common.CacheDataModels;
using CacheImplementation;
using System.Data;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Infragistics.Win.UltraWinTabbedMdi;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Microsoft.Win32;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.Lib.LogWriter;
using System.Data.Common;
using gZip = System.IO.Compression.GZipStream;
using System.IO;
using SerializationTools;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore;
using r2ExternalActivationService.Manager;
using Velneto.LandeTor.DataWindow.FormDesigner.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using System.ServiceModel;
using WindowHider;
using CacheImplementation.Implementations.UtilLogic;
using Velneto.LandeTor.r2Common.Login;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Diagnostics;
using System.Management;
using CentralManagement.Common.Enums;
using CentralManagement.CommonLogic;
using System.Drawing;
using System.Net;



namespace Velneto.LandeTor.UI
{
    /// <summary>
    /// Process-wide entry point and shared startup, shutdown and error-handling state; every member
    /// is static.
    /// </summary>
    public static class main
    {
        /// <summary>
        /// Created initially owned inside Main's using block; ClearOwningMutex closes it and sets
        /// it to null.
        /// </summary>
        private static Mutex myMutex = null;
        /// <summary>
        /// Receives the Mutex constructor's out value: true when this process created the named
        /// mutex. ClearOwningMutex resets it, so Closing then reports true.
        /// </summary>
        private static bool owned = false;
        /// <summary>
        /// True from the start of Main until just before Application.Run;
        /// Instance_PluginsChangedRequiringRestart reads it to choose between cancelling startup
        /// and only showing a message.
        /// </summary>
        private static bool currentlyLoadingRIS = true;
        /// <summary>
        /// Set only while loading; after login Main skips the shell and relaunches with encrypted
        /// arguments when this is true.
        /// </summary>
        private static bool _CancelApplicationStartBecauseOfPluginsChanges = false;
        /// <summary>
        /// Started by StartAppLoad and stopped by the first ConsoleWriteAppLoaded call after it;
        /// PreLoadCache uses its own local stopwatch, so it does not touch this one.
        /// </summary>
        private static Stopwatch sw = new Stopwatch();
        private static bool bRunning = false;

        public static bool mBlnAppLoaded = false;
        public static bool mBlnTerminateLogin = false;
        /// <summary>
        /// Starts true and is set true again by the system time and user preference events hooked
        /// in ConsoleWriteAppLoaded; nothing in this class sets it back to false.
        /// </summary>
        public static bool mBlnOSSystemChange = true;
        private static bool ProgressDialogDisplayed = false;
        /// <summary>
        /// Holds the arguments after any ENC_ decoding, so the restart path rebuilds from the
        /// decoded list and not from the single encrypted token.
        /// </summary>
        private static string[] mCommandLineArgs = null;

        private static Process p = null;

        public static readonly log4net.ILog spLogger = LogManager.GetCachedLogger("r2ui.SearchPanel");

        /// <summary>
        /// Raised and lowered by the EnterThreadModal and LeaveThreadModal handlers that
        /// PreLoadCacheAsync hooks, so it counts the modal loops open on the UI thread.
        /// </summary>
        public static int ModalFormCount = 0;

        public static bool WasFileSystemLastSelectedInScanningForm = false;

        /// <summary>
        /// Passed to PromptTimeIsOut_IsRetry when a thread exception reports an expired or future
        /// timestamp.
        /// </summary>
        public static string ServerTimeSyncMsg = "Your work station time is out of sync with the server time. Please change your local date and time to match the server time.\nPress \'Yes\' to retry or \'No\' to exit the application.";

        /// <summary>
        /// Raised with a null sender and null args by PrepareForExit, only after every MDI child
        /// has closed.
        /// </summary>
        public static event EventHandler PreClose;

        public static bool bRISRunning
        {
            get { return bRunning; }
        }

        /// <summary>
        /// Makes logout clicks in the shell run mainShell_LogoutClicked, which relaunches the
        /// executable into a fresh login.
        /// </summary>
        public static void RegisterStudioLaunch(MainShell mainShell)
        {
            mainShell.LogoutClicked += new EventHandler(mainShell_LogoutClicked);
        }


        /// <summary>
        /// Closes MDI children from the last to the first, activating each child's tab first. It
        /// returns false as soon as one child is still undisposed after Close (for example because
        /// its closing handler cancelled), so every caller abandons the exit. PreClose fires only
        /// when all children closed or no shell exists.
        /// </summary>
        private static bool PrepareForExit()
        {
            if (RISShellView.HasInstance)
            {
                RISShellView rRISShellView = RISShellView.getInstance();
                if (rRISShellView != null && !rRISShellView.IsDisposed && !rRISShellView.Disposing)
                {
                    for (int i = rRISShellView.MdiChildren.Length - 1; i >= 0; i--)
                    {
                        Form mdiChildForm = rRISShellView.MdiChildren[i];

                        //Activate the tab for the current child so that the form has the right context.
                        rRISShellView.ultraMdiManager.TabFromForm(mdiChildForm).Activate();
                        mdiChildForm.Close();
                        // A child that cancelled its close leaves the children before it open, and
                        // PreClose is not raised.
                        if (!mdiChildForm.IsDisposed)
                        {
                            return false;
                        }
                    }
                }
            }

            if (PreClose != null)
            {
                PreClose(null, null);
            }

            return true;
        }

        /// <summary>
        /// Launches a new copy and then kills this process, so Application.ApplicationExit is not
        /// raised and Application_ApplicationExit's mutex release and cache writes do not run on
        /// this path.
        /// </summary>
        public static void Restart()
        {
            if (PrepareForExit())
            {
                Process.Start(Application.ExecutablePath);
                Process.GetCurrentProcess().Kill();
            }
        }

        public static void EnvironmentExit(int ret)
        {
            if (PrepareForExit())
            {
                Environment.Exit(ret);
            }
        }

        /// <summary>
        /// Orderly shutdown: Application.Exit lets Application.Run in Main return and raises
        /// ApplicationExit, which releases the mutex and writes the caches.
        /// </summary>
        public static void Exit()
        {
            if (PrepareForExit())
            {
                // && binds tighter than ||, so broadcast-messaging authorisation alone is enough
                // to stop the messaging controller, even when instant messaging is not configured.
                if (GUIConfiguration.getInstance().InstantMessagingAvailable && AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") != AuthLevelEnum.NotAvailable ||
                AuthorizationManager.GetAuthLevelCurrentUser("UI.BroadcastMessaging.Available") != AuthLevelEnum.NotAvailable)
                {
                    InstantMessagingController.Instance.Stop();
                }

                ExternalActivationManager.GetInstance().Stop();
                Application.Exit();
            }

        }

        /// <summary>
        /// Handler for UserContext.FileSchemaChanged. It releases the named mutex and flushes
        /// isolated storage before starting the new copy, so the new process can take ownership of
        /// the mutex instead of looking for a running instance.
        /// </summary>
        private static void UserContext_FileSchemaChanged(object sender, EventArgs e)
        {
            MessageBoxCS.Show("Critical account information has changed.  The application is being restarted.", "Application Restarting");
            if (!PrepareForExit())
            {
                return;
            }
            ClearOwningMutex();
            Process.Start(Application.ExecutablePath);
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Logout runs the same close, mutex-release and messaging-stop steps as a schema change,
        /// reports the logout state and relaunches, so the user lands on a new login screen in a
        /// new process.
        /// </summary>
        private static void mainShell_LogoutClicked(object sender, EventArgs e)
        {
            Logger.Log(101691);
            if (!PrepareForExit())
            {
                return;
            }
            ClearOwningMutex();
            if (GUIConfiguration.getInstance().InstantMessagingAvailable && AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") != AuthLevelEnum.NotAvailable ||
                AuthorizationManager.GetAuthLevelCurrentUser("UI.BroadcastMessaging.Available") != AuthLevelEnum.NotAvailable)
            {
                InstantMessagingController.Instance.Stop();
            }

            RISLogin.ReportClientState(ComponentActionsEnum.UserLogout);
            Process.Start(Application.ExecutablePath);
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// True whenever this process does not own the mutex, either because it was released or
        /// because another process already held it at startup.
        /// </summary>
        public static bool Closing
        {
            get { return !owned; }
        }

        public static void StartAppLoad()
        {
            Velneto.LandeTor.Datastore.ReduceMemory.lastLimit = System.DateTime.Now;
            sw = new Stopwatch();
            sw.Start();
        }

        /// <summary>
        /// Only the first call after StartAppLoad does the timing work, because it stops the
        /// stopwatch. That includes the memory trim, refocusing the shell and subscribing to the
        /// system events, so they are hooked once. mBlnAppLoaded is set on every call, even if
        /// StartAppLoad never ran.
        /// </summary>
        public static void ConsoleWriteAppLoaded()
        {
            if (sw.IsRunning)
            {
                sw.Stop();
                Velneto.LandeTor.Datastore.ReduceMemory.lastLimit = DateTime.MinValue;
                Velneto.LandeTor.Datastore.ReduceMemory.LimitPhysicalMem(80, 100);

                VSDebug.WriteLine("App loaded in: " + sw.ElapsedMilliseconds);

                // not sure why this became necessary in the new timed login UI
                // but bring focus back to the main window
                RISLogin.BringToFront(RISShellView.getInstance().Handle);

                Microsoft.Win32.SystemEvents.TimeChanged += new System.EventHandler(SystemEvents_TimeChanged);
                Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            }
            mBlnAppLoaded = true;
        }
        static void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            mBlnOSSystemChange = true;
        }
        static void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            mBlnOSSystemChange = true;
        }
        /// <summary>
        /// Can be called more than once: later calls find myMutex null and skip the close, but
        /// still flush isolated storage and pump pending messages with DoEvents. Errors from
        /// closing the mutex are ignored.
        /// </summary>
        public static void ClearOwningMutex()
        {
            SimpleCache.getInstance().FlushIsolatedStorageOnly();
            if (myMutex != null)
            {
                try
                {
                    myMutex.Close();
                }
                catch { }
                myMutex = null;
                owned = false;
            }
            Application.DoEvents();
        }

        public static string[] CommandLineArgs
        {
            get { return mCommandLineArgs; }
        }

        /// <summary>
        /// rebuilds arg list in the format for parsing properly in restarts for autologins
        /// </summary>
        private static string getRestartCMDArgs(string[] originalArgs, bool encrypt)
        {
            // Original arguments are kept in their order, then the credential entries still in
            // dictFinal are appended as key:value. Example with encrypt false and originalArgs
            // ["username:u1","DEBUG"]: username is removed from the dictionary, giving
            // "username:u1 DEBUG password:<pw> autoconnectwithlastws:True
            // OverridePreLoginIdleTime:1 " with a trailing space.
            var tmpCmdArgs = new List<string>();

            // add username and password from context in case URL was manually entered.
            //  winform does this automatically after first login for the same reason
            string userDomain = UserContext.getInstance().DomainOriginalCase;
            string userName = UserContext.getInstance().userIDOriginalCase;
            string finalUserName;
            // A null, empty or literal "NONE" domain yields the bare user ID; otherwise user and
            // domain are joined, so "u1" and "CORP" give "u1@CORP".
            if ((string.IsNullOrEmpty(userDomain)) || (userDomain == "NONE"))
            {
                finalUserName = userName;
            }
            else
            {
                finalUserName = string.Format(@"{0}@{1}", userName, userDomain);
            }
            
            var dictFinal = new Dictionary<string, string>
            {
                { "username", finalUserName},
                { "password", UserContext.getInstance().PlainTextPassword},
                { "autoconnectwithlastws", "True"},
                { "OverridePreLoginIdleTime", "1"}
            };

            // Arguments containing any listed text (compared in upper case) are dropped from the
            // restart list, so a relaunch does not run the import-only path again.
            var blackList = new[] { "PORTABLECACHELOAD" };

            foreach (string currArg in originalArgs)
            {
                // The key is the text before the first colon and is matched case-sensitively
                // against the dictionary keys. "username:x" suppresses the default username entry;
                // "USERNAME:x" does not.
                var splitByColon = currArg.Split(':');
                if (dictFinal.ContainsKey(splitByColon[0]))
                {
                    dictFinal.Remove(splitByColon[0]);
                }

                // Once any argument mentions RISPACSINTEGRATION, no credential entries are
                // appended at all, whatever comes later in the loop.
                if (currArg.ToUpper().Contains("RISPACSINTEGRATION"))
                {
                    dictFinal.Clear();
                }

                var argFinal = currArg; // make copy since we modify for enc restart
                // The timestamp is written with the current culture's DateTime.ToString, and Main
                // reads it back with DateTime.TryParse under the same culture, accepting it for 90
                // seconds. A DATETIMENOW argument is exempt from the exclusion list.
                if (encrypt && currArg.ToUpper().Contains("DATETIMENOW"))
                {
                    // update datetimenow only if encrypting restart
                    argFinal = string.Format("DATETIMENOW={0}", DateTime.Now.ToString());
                }
                else
                {
                    var isExcluded = blackList.Any(currToRemove => currArg.ToUpper().Contains(currToRemove));
                    if (isExcluded)
                    {
                        argFinal = null;
                    }
                }

                if (!string.IsNullOrEmpty(argFinal))
                {
                    tmpCmdArgs.Add(argFinal);
                }
            }

            foreach (var currKeyVal in dictFinal)
            {
                tmpCmdArgs.Add(currKeyVal.Key + ":" + currKeyVal.Value);
            }

            // Every argument is followed by one space, which is the separator splitEncryptedParams
            // splits on. An argument that itself contains a space therefore comes back as two
            // arguments.
            var paramsSingleStr = new StringBuilder();
            tmpCmdArgs.ForEach(currFinalParam =>
            {
                paramsSingleStr.Append(currFinalParam);
                paramsSingleStr.Append(' ');
            });

            var finalParams = paramsSingleStr.ToString();
            var retVal = finalParams;
            // Main treats exactly one argument starting with ENC_ (any case) as this form and
            // decrypts it with the same key text.
            if (encrypt)
            {
                retVal = string.Format("ENC_{0}", AesHelper.EncryptPassword(finalParams, "CMD_ARGS_KEY_PLACEHOLDER"));
            }

            return retVal;
        }

        [STAThread]
        public static void Main(string[] cmdLine)
        {
            currentlyLoadingRIS = true;
            // The handlers are registered before anything else so that failures during the rest of
            // startup reach the logging and dialog code below.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // SetUnhandledExceptionMode and SetCompatibleTextRenderingDefault throw if a window
            // already exists on the thread; the empty catch lets startup go on in that case.
            try
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
            }
            catch { }
            LogManager.Debug("RIS", "RIS started");

            ComponentIdentity.getInstance().ComponentRole = ComponentRolesEnum.R2UserInterface;
            ComponentIdentity.getInstance().MachineName = EnvironmentHelper.GetFullComputerName();

            string uniqueApplicationName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            string thisappMutex = string.Format("Lanvirio RIS R2 - {0}", uniqueApplicationName.Replace('\\', '-'));

            Velneto.LandeTor.r2Common.Utils.DesignTime.setRuntime();
            if (VSDebug.AttachedToVS())
            {
            }

            var exeCallSpecifiedAsModeArg = false;
            // Only a single ENC_ argument is decoded; its plain argument list replaces cmdLine,
            // and the flag makes a fresh DATETIMENOW token mandatory where one is present.
            if (cmdLine.Length == 1 && cmdLine[0] != null && cmdLine[0].ToUpper().StartsWith("ENC_"))
            {
                var strEncStr = cmdLine[0].Substring("ENC_".Length);
                exeCallSpecifiedAsModeArg = true;
                cmdLine = splitEncryptedParams(strEncStr);
            }

            RisDataLog.RisDataLogManager.Init();
            string portableCachePath = null;
            // Each argument is matched in upper case and only the first matching branch applies.
            // The PORTABLECACHELOAD path is therefore taken from the upper-cased copy, while
            // RISPACSINTEGRATION reads its value from the original argument.
            foreach (var arg in cmdLine)
            {
                var currArg = arg.ToUpper();

                if (currArg == "/DEBUG" || currArg == "DEBUG")
                {
                    VSDebug.ShowVSOutputMessages = true;
                }
                else if (currArg.Contains("PORTABLECACHELOAD"))
                {
                    var parsePath = currArg.Split('=');
                    if (parsePath.Length > 1)
                    {
                        portableCachePath = parsePath[1];
                    }
                }
                else if (exeCallSpecifiedAsModeArg && currArg.Contains("DATETIMENOW"))
                {
                    // The token is "DATETIMENOW=<time>", and it must parse and be at most 90
                    // seconds old. For example, a token of 10:00:00 read at 10:01:00 is 60 seconds
                    // old and accepted; read at 10:02:00 it is 120 seconds old, so Main shows the
                    // message and returns.
                    var isTokenValid = false;
                    var parseDateTimeNow = currArg.Split(new char[] {'='}, StringSplitOptions.RemoveEmptyEntries);
                    if (parseDateTimeNow.Length > 1)
                    {
                        DateTime argTimestamp;
                        if (DateTime.TryParse(parseDateTimeNow[1], out argTimestamp))
                        {
                            if ((DateTime.Now - argTimestamp).TotalSeconds <= 90)
                            {
                                isTokenValid = true;
                            }
                        }
                    }

                    if (!isTokenValid)
                    {
                        MessageBox.Show("The token being used to launch RIS automatically is no longer valid.");
                        return;
                    }
                }
                else if (currArg.Contains("RISPACSINTEGRATION"))
                {
                        var parsePath = arg.Split('=');
                        if (parsePath.Length > 1)
                        {
                            RisPacsCommunicationHelper.Instance.StartHelper(parsePath[1]);
                        }
                }
            }

            mCommandLineArgs = cmdLine;

            // With no portable cache path, preloading runs in the background and startup goes on.
            // With a path, the cache is imported on this thread and Main returns without a login
            // or mutex, so that run only imports.
            if (string.IsNullOrEmpty(portableCachePath))
            {
                PreLoadCacheAsync();
            }
            else
            {
                PreLoadCache(portableCachePath);
                return;
            }

            // Created initially owned; owned comes back false when another process already holds a
            // mutex with this name. The using block disposes it when the block ends, which the
            // Kill calls inside it never reach.
            using (myMutex = new Mutex(true, thisappMutex, out owned))
            {
                if (!owned)
                {
                    var currentPID = Process.GetCurrentProcess().Id;
                    var processes = from c in Process.GetProcesses()
                        where c.ProcessName.Contains("Lanvirio RIS") && !c.ProcessName.Contains("vshost") && c.Id != currentPID
                        select c;
                
                    if (processes.Any())
                    {
                        

                        foreach (Process process in processes)
                        {
                            try
                            {
                                // Get users
                                string User, Domain;
                                // A failed WMI lookup leaves User and Domain empty, so the
                                // comparison below does not match and the loop goes on to the next
                                // process.
                                string Sid = GetProcessInfoByPID(process.Id, out User, out Domain);

                                string MachineFqdn = Domain + "\\" + User;
                                if (string.Compare(MachineFqdn, uniqueApplicationName, true) == 0)
                                {
                                    //current user is already using RIS, do not allow to start another instance
                                    var bBringFormForward = process.MainWindowTitle != "Vue RIS Login";
                                    Window win = new Window(process.MainWindowTitle, process.MainWindowHandle, process.ProcessName);
                                    win.SimpleActivate(bBringFormForward);

                                    return;
                                }
                            }
                            catch
                            {
                                // could not lookup other user info, so can't tell what user it is
                            }
                        }
                    }
                }

                bool doModalLogin = false;
                try
                {
                    doModalLogin = true;
                }
                finally { }

                if (doModalLogin)
                {
                    try
                    {
                        // Set before the login form is built.
                        EncryptedDataStore.SuppressReadLog = true;

                        RISLogin myLoginScreen = new RISLogin(true, cmdLine);

                        PositionForm(myLoginScreen);

                        myLoginScreen.BringToFront();
                        // ShowDialog blocks until the login closes. When the RIS/PACS helper was
                        // started, any result other than OK ends Main. Otherwise Retry re-shows
                        // the hidden dialog until some other result comes back.
                        DialogResult result = myLoginScreen.ShowDialog();

                        if (result != DialogResult.OK)
                        {
                            if (RisPacsCommunicationHelper.Instance.HelperStarted())
                                return;
                            while (result == DialogResult.Retry)
                            {
                                myLoginScreen.SuspendLayout();
                                myLoginScreen.Visible = false;
                                result = myLoginScreen.ShowDialog();
                                myLoginScreen.ResumeLayout();
                                FirstTimeLoginInfo.DidIInitializeLoginScreen = true;
                            }
                        }

                        // Cancel ends Main. Any other final result, not only OK, goes on to start
                        // the shell.
                        if (result == DialogResult.Cancel)
                        {
                            return;
                        }

                        // A plugin change during loading skips the shell entirely, and the code
                        // after the using block relaunches the process.
                        if (!_CancelApplicationStartBecauseOfPluginsChanges)
                        {
                            bRunning = true;
                            RISShellView wShellView = RISShellView.getInstance();
                            // The Layout handler waits for the first layout with the shell
                            // visible, registers it with AuthorizationManager, and then unhooks
                            // itself.
                            wShellView.Layout += new LayoutEventHandler(wShellView_Layout);
                            // The login is complete: the setup that waits on it runs once the
                            // shell has loaded (its menu joins the ribbon), then the service that
                            // other programs call starts.
                            wShellView.Load += (s, e) => LoginHelpers.RaiseLoginCompleted();
                            // Only ServiceActivationException is caught and logged, so the shell
                            // still runs without the activation service; any other exception type
                            // propagates out of Main.
                            try
                            {
                                ExternalActivationManager.GetInstance().Start();
                            }
                            catch (ServiceActivationException ex)
                            {
                                Logger.Log(Logger.Level.LEVEL3, ex.ToString());
                            }

                            wShellView.Location = new Point(0, 0);
                            wShellView.WindowState = FormWindowState.Maximized;
                            // From this point a plugin change only shows a restart message instead
                            // of cancelling startup.
                            currentlyLoadingRIS = false;
                            // Blocks until the main form closes or Application.Exit is called; the
                            // Kill that follows ends the process right after the message loop
                            // returns.
                            Application.Run(wShellView);

                            Process.GetCurrentProcess().Kill();
                        }
                    }
                    finally
                    {

                    }
                }
            }

            // Reached only after a successful login when plugins changed during loading. Pending
            // cache writes finish first, then the assembly is relaunched with an encrypted
            // argument string carrying a fresh DATETIMENOW, and this process is killed.
            if (_CancelApplicationStartBecauseOfPluginsChanges)
            {
                EncryptedDataStore.WaitUntilAllCacheWritingIsFinished();
                Process process = new Process();
                process.StartInfo.FileName = Assembly.GetExecutingAssembly().Location;
                process.StartInfo.Arguments = getRestartCMDArgs(mCommandLineArgs, true);
                process.Start();
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Decrypts to bytes, decodes them as UTF-8 and splits on every single space. "DEBUG
        /// username:u1 " gives ["DEBUG","username:u1"], because the trailing space leaves an empty
        /// builder that is not added; two spaces in a row produce an empty entry.
        /// </summary>
        private static string[] splitEncryptedParams(string e)
        {
            var byteConverter = new System.Text.UTF8Encoding();
            var charArr = byteConverter.GetChars(AesHelper.DecryptPassword(e, "CMD_ARGS_KEY_PLACEHOLDER"));
            var strCmdLineArr = new List<string>();
            var currArg = new StringBuilder();
            foreach (char currChar in charArr)
            {
                if (currChar == ' ')
                {
                    strCmdLineArr.Add(currArg.ToString());
                    currArg.Clear();
                    continue;
                }

                currArg.Append(currChar);
            }

            if (currArg.Length > 0)
            {
                strCmdLineArr.Add(currArg.ToString());
                currArg.Clear();
            }

            return strCmdLineArr.ToArray();
        }

        //Main function to get process info from PID.
        public static string GetProcessInfoByPID(int PID, out string User, out string Domain)
        {
            // Returns the owner SID of the process with this PID and sets User and Domain from
            // WMI's GetOwner, turning nulls into empty strings. If no process matches, or any step
            // throws, it returns an empty SID with User and Domain left as set so far.
            User = string.Empty;
            Domain = string.Empty;
            string Sid = string.Empty;
            string ProcessName = string.Empty;

            ObjectQuery sq = new ObjectQuery
                    ("Select * from Win32_Process Where ProcessID = '" + PID + "'");
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(sq);

                if (searcher.Get().Count == 0) return Sid;

                foreach (ManagementObject disk in searcher.Get())
                {
                    string[] OwnerInfo = new string[2];
                    // GetOwner writes its out parameters back into the array passed in: index 0
                    // receives the user and index 1 the domain.
                    disk.InvokeMethod("GetOwner", (object[])OwnerInfo);

                    ProcessName = (string)disk["Name"];
                    User = OwnerInfo[0];
                    if (User == null)
                    {
                        User = string.Empty;
                    }
                    Domain = OwnerInfo[1];
                    if (Domain == null)
                    {
                        Domain = string.Empty;
                    }

                    string[] SID = new string[1];
                    disk.InvokeMethod("GetOwnerSid", (object[])SID);
                    Sid = SID[0];



                    // A PID identifies at most one process, so the first result is the answer.
                    return Sid;
                }
            }
            catch
            {
                return Sid;
            }

            return Sid;
        }


        /// <summary>
        /// True when any argument equals "external", ignoring case; an empty array gives false.
        /// </summary>
        static bool IsExternalActivated(string[] commandLineArgs)
        {
            foreach (string arg in commandLineArgs)
            {
                if (arg.Equals("external", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Centres the login on the primary screen's working area. For example, a 1920x1040 area
        /// and a 400x300 form give a location of (760, 370). StartPosition is set to Manual so that
        /// this location is used.
        /// </summary>
        private static void PositionForm(RISLogin myLoginScreen)
        {
            Screen screen = null;

            foreach (Screen scrn in Screen.AllScreens)
            {
                if (scrn.Primary)
                    screen = scrn;
            }

            myLoginScreen.Location =
            new Point((screen.WorkingArea.Width) / 2 - myLoginScreen.Width / 2, (screen.WorkingArea.Height) / 2 - myLoginScreen.Height / 2);

            myLoginScreen.StartPosition = FormStartPosition.Manual;
        }

        private static void Application_LeaveThreadModal(object sender, EventArgs e)
        {
            ModalFormCount--;
        }

        private static void Application_EnterThreadModal(object sender, EventArgs e)
        {
            ModalFormCount++;
        }

        /// <summary>
        /// While loading, the change is only recorded so that Main can relaunch after login; once
        /// the shell is running, the user is told to restart.
        /// </summary>
        private static void Instance_PluginsChangedRequiringRestart(object sender, EventArgs e)
        {
            if (currentlyLoadingRIS)
            {
                _CancelApplicationStartBecauseOfPluginsChanges = true;
            }
            else
                MessageBoxCS.Show("Plugins have changed. You must restart for the changes to take effect", true);
        }

        /// <summary>
        /// Handles the first successful login: it sets the user's authorisation level, unsubscribes
        /// itself so later raises do nothing here, then starts the post-login cache tasks.
        /// </summary>
        private static void main_LoginSuccessful(object sender, EventArgs e)
        {
            AuthorizationManager.SetAuthLevelCurrentUser(UserContext.getInstance().userPersonKey);
            UserContext.getInstance().LoginSuccessful -= new EventHandler(main_LoginSuccessful);
            PostLoadCache();
        }

        /// <summary>
        /// The setup runs on a Task. It reads the workstation config, hooks the plugin, login,
        /// modal-count and schema handlers, and checks that the cache is secured. A failed check
        /// shows an error and returns before the preload thread starts; an exception in setup is
        /// swallowed and the thread still starts.
        /// </summary>
        private static void PreLoadCacheAsync()
        {
            Logger.Log(101692);

            var startLoadingCaseTask = new Task(() =>
            {
                try
                {
                    ReadR2WorkstationConfigFile();
                    Velneto.LandeTor.DataWindow.DataWindowBase.DefaultValues.Evaluator.NoAppDomains = true;
                    Velneto.LandeTor.UI.Main_Components.PluginIntegration.PluginIntegrator.Instance.PluginsChangedRequiringRestart += new EventHandler(Instance_PluginsChangedRequiringRestart);
                    UserContext.getInstance().LoginSuccessful += new EventHandler(main_LoginSuccessful);
                    Application.EnterThreadModal += new EventHandler(Application_EnterThreadModal);
                    Application.LeaveThreadModal += new EventHandler(Application_LeaveThreadModal);
                    UserContext.FileSchemaChanged += new EventHandler(UserContext_FileSchemaChanged);

                    if (!new CacheKeyFileImporter().ApplicationSecured(Application.ExecutablePath))
                    {
                        // The TopMost owner form keeps the message above other windows.
                        MessageBox.Show(new Form() { TopMost = true }, "Could not secure cache", "Problem occurred while securing cache", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                catch { }

                // The thread is stored on LoginView before it starts, so the login can wait for
                // the preload to finish.
                Thread preLoadThread = new Thread(new ThreadStart(PreLoadCache));
                LoginView.PreLoadThreadThatMustFinishFirst = preLoadThread;
                preLoadThread.Start();
            });
            // Assigned before Start, so LoginView can see the task as soon as this method returns.
            LoginView.PreLoadTaskThatMustFinishBeforeLoadingApplication = startLoadingCaseTask;
            startLoadingCaseTask.Start();
        }

        private static void PreLoadCache()
        {
            PreLoadCache(null);
        }

        /// <summary>
        /// Prefers r2WorkstationConfig.ini in the RIS config folder and falls back to the
        /// application base directory. The MasterServer/Address value becomes
        /// FirstTimeLoginInfo.ConfigurationURL, which PreLoadCache passes to the cache managers. On
        /// the async path this runs before the preload thread starts.
        /// </summary>
        private static void ReadR2WorkstationConfigFile()
        {
            string r2WorkstationConfigFileDir = FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.config);
            string r2WorkstationConfigFile = "r2WorkstationConfig.ini";

            string configFullPath = "";
            if (File.Exists(Path.Combine(r2WorkstationConfigFileDir, r2WorkstationConfigFile)))
                configFullPath = Path.Combine(r2WorkstationConfigFileDir, r2WorkstationConfigFile);
            else
                configFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, r2WorkstationConfigFile);

            IniFile ini = new IniFile(configFullPath);
            string configurationURL = ini.IniReadValue("MasterServer", "Address").ToString();

            
            FirstTimeLoginInfo.ConfigurationURL = configurationURL;
        }

        /// <summary>
        /// Prepares the local cache before login. A clear.cache marker in the config folder, or
        /// else in the appdomain folder, clears all cache, and the marker is deleted. With a marker
        /// or an explicit path, a portable cache is imported and the result text is appended to
        /// PortableCacheResults.log. Any exception is logged, not thrown.
        /// </summary>
        private static void PreLoadCache(string portableCachePath)
        {
            
            Logger.Log(101693);

            Stopwatch sw = Stopwatch.StartNew();
            var dDictUserPrefsignore = Velneto.LandeTor.r2Common.User_Preferences.UserPrefDictionaryHelper.Empty;

            UserPreferenceContainer.InitDrive();

            sw.Start();
            try
            {


                string portCachePath = Path.Combine(Velneto.LandeTor.Lib.util.FolderHelper.getRISDirectoryPath(Velneto.LandeTor.Lib.util.FolderHelper.RISFolders.config), "clear.cache");
                bool clearCache = System.IO.File.Exists(portCachePath);

                if (!clearCache)
                {
                    portCachePath = Path.Combine(Velneto.LandeTor.Lib.util.FolderHelper.getRISDirectoryPath(Velneto.LandeTor.Lib.util.FolderHelper.RISFolders.appdomain), "clear.cache");
                    clearCache = System.IO.File.Exists(portCachePath);
                }

                if (clearCache)
                {
                    OurCacheManager.ClearAllCache();
                }

                string configURL = Velneto.LandeTor.r2Common.Utils.FirstTimeLoginInfo.ConfigurationURL;
                OurCacheManager opMgr = OurCacheManager.GetInstance(configURL);
                SimpleCache sc = SimpleCache.Init(configURL);

                string validationErrors = string.Empty;

                List<object> liStartObj;
                // When no path was passed, the portable cache zip is looked for under local app
                // data, in a subfolder named for the configuration URL's web service.
                if (clearCache || !string.IsNullOrEmpty(portableCachePath))
                {
                    
                    try
                    {
                        if (clearCache)
                            System.IO.File.Delete(portCachePath);

                        if (string.IsNullOrEmpty(portableCachePath))
                        {
                            var webIntaller = new RISWebInstaller.PortableCache.PortableCacheDownloader();
                            portableCachePath = System.IO.Path.Combine(Velneto.LandeTor.Lib.util.FolderHelper.getRISDirectoryPath(Velneto.LandeTor.Lib.util.FolderHelper.RISFolders.localappdata),
                                webIntaller.GetWebServiceStringForDir(Velneto.LandeTor.r2Common.Utils.FirstTimeLoginInfo.ConfigurationURL), "PortableCache.zip");
                        }
                        var pci = new Velneto.LandeTor.Datastore.PortableCacheInstaller();
                        pci.InsertPortableCacheToLocalCache(SimpleCache.getInstance(), portableCachePath, out validationErrors);

                        // An empty validation text is taken as success; an exception appends its
                        // details instead, and both outcomes are written to the results log.
                        if (string.IsNullOrEmpty(validationErrors))
                            validationErrors = validationErrors + "Success - Full Portable cache import was done";

                        // Lets make sure Portable cache folder is there to store info.
                        
                        var portableCacheFolder = Velneto.LandeTor.Lib.util.FolderHelper.getRISDirectoryPath(Velneto.LandeTor.Lib.util.FolderHelper.RISFolders.portablecache);

                        if (!System.IO.Directory.Exists(portableCacheFolder))
                            System.IO.Directory.CreateDirectory(portableCacheFolder);
                    }
                    catch (Exception ex)
                    {
                        validationErrors = validationErrors + Environment.NewLine + "PortableCache exception : " + ex.ToString();
                    }

                    var appendLogPath = Velneto.LandeTor.Lib.util.FolderHelper.getRISDirectoryPath(Velneto.LandeTor.Lib.util.FolderHelper.RISFolders.portablecache);

                    if (!System.IO.Directory.Exists(appendLogPath))
                        System.IO.Directory.CreateDirectory(appendLogPath);

                    System.IO.File.AppendAllText(Path.Combine(appendLogPath, "PortableCacheResults.log"), validationErrors);
                }

                // The "typical-STARTUP_OBJECTS" entry lists cache keys. Each one is read through
                // the indexer and the value is discarded, so the only effect is that the cache
                // loads it now and not on first use.
                liStartObj = sc.GetData("typical-STARTUP_OBJECTS") as List<object>;
              
                if (liStartObj != null)
                {
                    if (liStartObj != null)
                        foreach (var t in liStartObj)
                        {
                            var bla = sc[t];
                        }
                }

                

                // An empty list stands in for a missing entry so that the timing line can print a
                // count.
                if (liStartObj == null)
                    liStartObj = new List<object>();


                sw.Stop();
                VSDebug.WriteLine("PreLoadOfCache took (" + liStartObj.Count + "): " + sw.ElapsedMilliseconds);
                sw.Reset();
            }
            catch (Exception e)
            {
                Logger.Log(100528, ("R2UI - Main: PreLoadCacheThread - Message:" + e.Message));
                Logger.Log(101566, ("R2UI - Main: PreLoadCacheThread - Stack Trace:" + e.StackTrace));
            }
        }

        /// <summary>
        /// Starts three independent tasks without waiting on them; each one catches its own
        /// exceptions, so a failure in one does not stop the others.
        /// </summary>
        private static void PostLoadCache()
        {
            Logger.Log(101692);
            var threadPostLoad = new Task(PostLoadCacheThread);
            threadPostLoad.Start();

            var threadPrelop = new Task(PostLoadCacheThread2);
            threadPrelop.Start();

            var PersonResourceFlatTableThread = new Task(PostLoadCacheThreadFlatPersonResource);
            PersonResourceFlatTableThread.Start();
        }

        private static void PostLoadCacheThreadFlatPersonResource()
        {
            try
            {
                if (spLogger.IsDebugEnabled) spLogger.Debug("Entered PostLoadCacheThreadFlatPersonResource task");
                BaseDataSetSearch.InitPersonResourceFlatTable();
                if (spLogger.IsDebugEnabled) spLogger.Debug("finished executing the task PostLoadCacheThreadFlatPersonResource");
            }
            catch (Exception ex)
            {
                if (spLogger.IsErrorEnabled) spLogger.ErrorFormat("Failed to init the PersonResource Flat Table at login, exception is: \n{0}", ex.ToString());
                // Records the failure so that search code can tell the flat table was not built at
                // login.
                BaseDataSetSearch.FailedOnLoginInit = true;
            }
        }

        private static void PostLoadCacheThread()
        {
            try
            {
                AuthorizationManager.GetAuthorizationDs(UserContext.getInstance().userPersonKey);
                Velneto.LandeTor.Datastore.RISDataStore.BuildMetaDataHash();

                Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker.ProcedureCodePickerCtr.LookupTables_Load();
            }
            catch { }
        }

        /// <summary>
        /// Reading getInstance creates the preference container now; any failure is swallowed.
        /// </summary>
        private static void PostLoadCacheThread2()
        {
            try
            {
                // pre-load some of the main tables for imaging
                var test = UserPreferenceContainer.getInstance();
            }

            catch { }
        }

        /// <summary>
        /// Layout can fire before the shell is shown, so registration waits for the first visible
        /// layout. The removal matches the earlier subscription because delegates for the same
        /// static method compare equal.
        /// </summary>
        private static void wShellView_Layout(object sender, LayoutEventArgs e)
        {
            Form wShellView = sender as Form;
            if (wShellView != null && wShellView.Visible)
            {
                wShellView.Layout -= new LayoutEventHandler(wShellView_Layout);
                AuthorizationManager.Register(wShellView);
            }
        }

        /// <summary>
        /// Runs when Application.Exit raises ApplicationExit: it releases the mutex, then writes
        /// the recent lookup changes and, if a SimpleCache instance exists, the startup access
        /// data.
        /// </summary>
        static void Application_ApplicationExit(object sender, EventArgs e)
        {
            Logger.Log(101690);

            ClearOwningMutex();

            RecentDataSetLookupCache.WriteChanges();

            SimpleCache sc = SimpleCache.getInstance();
            if (sc != null)
                sc.WriteStartupAccessData();
        }

        /// <summary>
        /// Logs every unhandled object, but only Exception objects reach the rest. An HTTP 402
        /// WebException hides the forms, reports the account as disabled and calls Exit, and still
        /// falls through to the exception dialog. Exit is called again when the runtime reports
        /// that the process is terminating.
        /// </summary>
        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogManager.GetCachedLogger("UnhandledException").Fatal("An unhandled exception occurred: " + e.ExceptionObject.ToString());

            if (e.ExceptionObject is Exception)
            {
                var ex = e.ExceptionObject as Exception;
                Logger.Log(102960, ex.Message + Environment.NewLine + ex.StackTrace);
            }

            if (e.ExceptionObject is Exception)
            {
                var code = HttpStatusCode.Continue;
                if (e.ExceptionObject is WebException)
                {
                    var webEx = (WebException)e.ExceptionObject;
                    var webResponse = webEx.Response as HttpWebResponse;
                    if (webResponse != null)
                    {
                        code = webResponse.StatusCode;
                    }
                }


                if (code == HttpStatusCode.PaymentRequired)
                {
                    foreach (var form in Application.OpenForms)
                    {
                        // Forms created on another thread are skipped, because changing them from
                        // here would need Invoke.
                        if (!((Form)form).InvokeRequired)
                        {
                            ((Form)form).Visible = false;
                        }
                    }
                    MessageBox.Show(new Form() {TopMost = true}, "Your account has been disabled.", "Vue RIS");
                    Exit();
                }

                const string captionText = "Vue RIS";
                MessageBoxCS.ShowException(null, e.ExceptionObject as Exception, captionText, string.Empty);

                if (e.IsTerminating)
                {
                    Exit();
                }
            }
        }

        /// <summary>
        /// Any exception on the UI thread is logged first. The branches below then either show a
        /// specific message, return silently for known harmless cases, or fall through to the
        /// generic exception dialog at the end.
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Log(102960, e.Exception.Message + Environment.NewLine + e.Exception.StackTrace);

            var code = System.Net.HttpStatusCode.Continue;
            if (e.Exception is WebException)
            {
                var webEx = (WebException) e.Exception;
                var webResponse = webEx.Response as HttpWebResponse;
                if (webResponse != null)
                {
                    code = webResponse.StatusCode;
                }
            }

            if (code == HttpStatusCode.PaymentRequired)
            {
                // Walks the open forms by index from the last one; forms owned by other threads
                // are left as they are.
                for (var i = Application.OpenForms.Count - 1; i >= 0; i--)
                {
                    var form = Application.OpenForms[i];

                    if (!form.InvokeRequired)
                    {
                        form.Visible = false;
                    }
                }
                MessageBox.Show(new Form() {TopMost = true}, "Your account has been disabled.", "Vue RIS");
                Exit();
            }
            else if (e.Exception.ToString().Contains("Timestamp is expired") ||
                (e.Exception.InnerException != null && e.Exception.InnerException.InnerException != null && e.Exception.InnerException.InnerException.ToString().Contains("timestamp is in the future")))
            {
                // There is no return after the prompt, so the generic exception dialog is shown
                // after the time-sync prompt as well.
                Velneto.LandeTor.Datastore.WebReference.ServiceWse.PromptTimeIsOut_IsRetry(ServerTimeSyncMsg);
            }
            else if (e.Exception.ToString().Contains("does not belong to table"))
            {
                string strStackTrace = e.Exception.StackTrace;
                // Only this exact pair of stack frames is ignored; any other "does not belong to
                // table" error goes on to the generic dialog.
                if (strStackTrace.Contains("ContainerControl.UpdateFocusedControl()") && strStackTrace.Contains("DataRow.CheckColumn"))
                {
                    // ignore
                    return;
                }
            }
            else if (e.Exception.Source == "SmIaCore.Session.1" && e.Exception.ToString().Contains("Audio device is currently in use"))
            {
                // An audio-in-use error from this source gets only the microphone message and no
                // exception dialog.
                MessageBox.Show(new Form() { TopMost = true }, "Check if the microphone is connected.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (e.Exception.Source == "Infragistics2.Win.UltraWinExplorerBar.v7.3")
            {
                // Exceptions whose Source is this explorer-bar assembly are dropped without any
                // dialog.
                return;
            }
            else if (e.Exception.Source == "Infragistics2.Win.UltraWinGrid.v7.3")
            {
                 return;
            }
            else if (e.Exception.Message.Contains("System.Windows.Forms") && e.Exception.StackTrace.Contains("ms.Control.set_ContextMenuStrip(ContextMenuStrip va"))
            {
                // ignore this
                return;
            }
            else if (e.Exception.Message.Contains("Class not registered"))
            {
                // A class registration error is ignored only when AxHost appears in its stack
                // trace; otherwise the generic dialog is shown.
                if (e.Exception.StackTrace.Contains("AxHost"))
                    return;
            }

            // Reached by all unmatched exceptions, and also after the 402, timestamp and partially
            // matched branches above.
            string captionText = "Vue RIS";
            MessageBoxCS.ShowException(null, e.Exception, captionText, string.Empty);
        }
    }
}
