using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Text;
using System.Linq;



using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Interfaces;
namespace Velneto.LandeTor.UI.Views
{
    public partial class RISShellView : RISForm, IComponents    
    {
        #region Events
        public event EventHandler WorklistRefresh;
        public event EventHandler WorklistIndicatorRefresh;
        public event EventHandler DrFirstIndicatorRefresh;
        
        /// <summary>
        /// Event triggered when Context changes.
        /// </summary>
        public event EventHandler ContextChanged;

        /// <summary>
        /// Event triggered after Context changed.
        /// </summary>
        public event EventHandler PostContextChanged;
        
        /// <summary>
        /// Event triggered when this object is instantiated.
        /// </summary>
        public static new event EventHandler InstanceCreated;


        /// <summary>
        /// Event triggered when a Show Study is launched.
        /// </summary>
        public static event ShowStudyEventHandler ShowStudyEvent;
        
        public event EventHandler DoPrevious;
        public event EventHandler DoNext;
        public event EventHandler DoAction;

        #endregion

        #region Fields

        /// <summary>
        /// Stopping and then starting the timer restarts its full interval from now, instead of
        /// letting the current countdown finish.
        /// </summary>
        internal void RestartTimer()
        {
            timerRefreshWorklist.Stop();
            timerRefreshWorklist.Start();
        }

        private void DownloadGrammarFiles(string[] aGrammarsToDownload)
        {
            Logger.Log(100779);
            int _currentIndex = -1;
            StringBuilder _missingGrammarFilesList = new System.Text.StringBuilder();
            Datastore.WebReference.stringByteArrayKeyValuePair[] _grammarFilesResult = null;

            // Distinct keeps the request to one entry per grammar name. With the profiles { "a",
            // "b", "a" }, only "a" and "b" are requested.
            string[] _aGrammarsToDownload = aGrammarsToDownload.Distinct().ToArray(); // Download only one grammar per profile, regardless of how many profiles reference it
            try
            {
                _grammarFilesResult = RISDataStore.getInstance().getMultipleConfigurationFilesMaxVersion(_aGrammarsToDownload);

                // Write grammars to disk if they were returned
                for (_currentIndex = 0; _currentIndex < _grammarFilesResult.Length; _currentIndex++)
                {
                    Datastore.WebReference.stringByteArrayKeyValuePair _result = _grammarFilesResult[_currentIndex];
                    // A null value means the database has no file under that key. The key is added
                    // to the missing list and nothing is written for it.
                    if (_result.value != null)
                    {
                        // The key is appended straight onto ReportingGrammarPath. That path must
                        // therefore end with a directory separator. Any existing file with the
                        // same name is overwritten.
                        File.WriteAllBytes(ReportingSettings.ReportingGrammarPath + _result.key, _result.value);
                    }
                    else
                        _missingGrammarFilesList.Append(Environment.NewLine + _result.key);
                }
            }
            catch (Exception _e)
            {
                // Something bad happened
                Logger.Log(100528, "R2UI - RISShellSpeechCore: DownloadGrammarFiles - Message:" + _e.Message);
                Logger.Log(101566, "R2UI - RISShellSpeechCore: DownloadGrammarFiles - Stack Trace:" + _e.StackTrace);

                // The remaining grammar files could not be downloaded (need to add them manually)
                if (_currentIndex > -1 && _grammarFilesResult != null)
                {
                    // Go through the grammar files from the one that failed onwards; these could not be saved. 
                    for (int i = _currentIndex; i < _grammarFilesResult.Length; i++)
                    {
                        if (_grammarFilesResult[i] != null && _grammarFilesResult[i].key != null)
                        { 
                            _missingGrammarFilesList.Append(Environment.NewLine + _grammarFilesResult[i].key);
                        }
                    }
                }
                else
                {
                    _missingGrammarFilesList.Append(Environment.NewLine + string.Join(Environment.NewLine, _aGrammarsToDownload));
                }

                string _errorMessage = "Could not download and save grammar files" + Environment.NewLine + "Some voice commands might no longer work{0}";
                MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation(_errorMessage), _missingGrammarFilesList.ToString()), GUIIntercept.ApplyTranslation("Could not download and save grammar files"), MessageBoxButtons.OK, MessageBoxIcon.Error, false);

                // The missing list is cleared after the error box has shown it. This stops the "do
                // not exist" warning below from showing the same names a second time.
                _missingGrammarFilesList.Length = 0;
            }

            // Show message of list of missing grammar files
            if (_missingGrammarFilesList.Length > 0)
            {
                string _warning = "User's profile is referencing the following grammar files which do not exist in the database:" + Environment.NewLine + "Some voice commands might no longer work{0}";
                MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation(_warning), _missingGrammarFilesList), GUIIntercept.ApplyTranslation("Grammar files do not exist"), MessageBoxButtons.OK, MessageBoxIcon.Error, false);
            }
        }

        private void LoadReportingPreferences()
        {
            Logger.Log(100781);

            // load new user preferences into SoundRecorder/RadControl
            if (reportingControl1 != null)
            {
                reportingHelper.ShowPlaybackSpeedControl(UserPreferenceContainer.getInstance().ShowPlaybackSpeedAndTone);
                if(reportingControl1.SoundRecorder != null && reportingControl1.SoundRecorder.recordingSystem != null)
                { 
                    reportingControl1.SoundRecorder.recordingSystem.WindingSpeed = (int)UserPreferenceContainer.getInstance().GetRecorderSettings.WindingSpeed;
                    if(reportingControl1.SoundRecorder.SoundRecorderUI != null)
                    { 
                        reportingControl1.SoundRecorder.SoundRecorderUI.ShowTrackbar = UserPreferenceContainer.getInstance().ShowTrackbar;
                    }
                    reportingControl1.SoundRecorder.resumePlayOnSeek = UserPreferenceContainer.getInstance().ResumePlayOnSeeks;
                    if (reportingControl1.SoundRecorder.SoundRecorderUI != null)
                    {
                        reportingControl1.SoundRecorder.SoundRecorderUI.stopOnPlayReleased = UserPreferenceContainer.getInstance().UserStopOnPlayReleased;
                        reportingControl1.SoundRecorder.SoundRecorderUI.stopOnRecReleased = UserPreferenceContainer.getInstance().UserStopOnRecordReleased;
                    }
                }
                reportingControl1.AcousticFeedback = UserPreferenceContainer.getInstance().AcousticFeedback;
                reportingControl1.ConfirmRecord = UserPreferenceContainer.getInstance().ConfirmRecords;
                reportingControl1.DoubleClickSeeks = UserPreferenceContainer.getInstance().DoubleClickSeeks;
                reportingControl1.DoubleClickSpeed = UserPreferenceContainer.getInstance().DoubleClickSpeed;
                reportingControl1.StopOnPlayReleased = UserPreferenceContainer.getInstance().StopOnPlayReleased;
                reportingControl1.StopOnRecReleased = UserPreferenceContainer.getInstance().StopOnRecordReleased;
                reportingControl1.LeftPedalFunction = UserPreferenceContainer.getInstance().PedalLeftFunction;
                reportingControl1.RightPedalFunction = UserPreferenceContainer.getInstance().PedalRightFunction;
                reportingControl1.TopPedalFunction = UserPreferenceContainer.getInstance().PedalCentreFunction;
                reportingControl1.AutoBackspaceIntreval = UserPreferenceContainer.getInstance().AutoBackspaceInterval;
                reportingControl1.AutoPunctuation = UserPreferenceContainer.getInstance().AutoPunctuation;

            }

        }

        #region Singleton
        private static void RISShellView_LoadInitDWC(object sender, EventArgs e)
        {
            // This one-shot timer delays the load notification by 3000 ms. The tick handler
            // disposes it, so it never fires a second time.
            Timer tmrIdle = new Timer();
            tmrIdle.Interval = 3000;
            tmrIdle.Tick += new EventHandler(tmrRegisterIdleForInitDWLoadToImprovePerformance);
            tmrIdle.Enabled = true;
            tmrIdle.Start();
        }
    
        /// <summary>
        /// Disposes the one-shot timer and registers the idle callback that runs once RISShell has loaded.
        /// </summary>
        private static void tmrRegisterIdleForInitDWLoadToImprovePerformance(object sender, EventArgs e)
        {
            Timer TempTimerControl = (Timer)sender;
            TempTimerControl.Dispose();
            // Hooking Application.Idle only after the timer has fired means the callback runs at
            // the first idle after that delay. It does not run at the first idle after startup.
            Application.Idle += new EventHandler(LoadDWC_Application_Idle);
        }

        /// <summary>
        /// This method is an idle callback that reports the application as loaded,
        /// the first time the app is idle after the timer has elapsed.
        /// </summary>
        private static void LoadDWC_Application_Idle(object sender, EventArgs e)
        {
            // Unsubscribing first makes this handler run only once. A new delegate to the same
            // static method still removes the earlier subscription.
            Application.Idle -= new EventHandler(LoadDWC_Application_Idle);

                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // Any exception from the load notification is swallowed. The finally block
                    // always restores the cursor.
                    main.ConsoleWriteAppLoaded();
                }
                catch
                {
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }

        }

        #endregion
        #endregion
        #region Properties

        public Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ShellUltraToolBarsManager
        {
            get { return ultraToolbarsManager1; }
        }

        public Datastore.WebReference.GuiScreenDetail mdsGuiScreenDetail
        {
            get
            {
                return dsGuiScreenDetail;
            }
        }

        public bool IsWordInstalled
        {
            get
            {
                return WordProxyInf.WordProxyFactory.IsWordInstalled;
            }
        }

        /// <summary>
        /// Indicates whether BOTH Dictation and Speech are installed.
        /// </summary>
        public bool IsDictationInstalled
        {
            get
            {
                return this.mIsDictationInstalled;
            }
            set
            {
                this.mIsDictationInstalled = value;
            }
        }
    
         //EDRS 5.1.1.2 Start
        /// <summary>
        /// Indicates whether Speech is installed.
        /// </summary>
        public bool IsSpeechInstalled
        {
            get
            {
                return this.mIsSpeechInstalled;
            }
            set
            {
                this.mIsSpeechInstalled = value;
            }
        }
        //EDRS 5.1.1.2 End

        public bool IsMultiContexts
        {
            get { return bIsMultiContexts; }
            set { bIsMultiContexts = value; }
        }

        public bool ISSpeechMagicSyncSucceeded
        {
            get { return bISSpeechMagicSyncSucceeded; }
            set { bISSpeechMagicSyncSucceeded = value; }
        }

        public bool IsDocumentTogether
        {
          get { return bIsDocumentTogether; }
          set { bIsDocumentTogether = value; }
        }
#endregion

        #region compatibility code shim
        public bool IsClosing { get; private set; }
        /// <summary>
        /// Gets/sets whether the form can be cancelled when closed.
        /// </summary>
        [Browsable(false)]
        public bool CancellableClose
        {
            get
            {
                return mCancellableClose;
            }
            set
            {
                mCancellableClose = value;
            }
        }
        /// <summary>
        /// Gets/sets the current Chat Context.
        /// </summary>
        [Browsable(false)]
        public RISContext ChatContext
        {
            get { return mChatContext; }
            set { mChatContext = value; }
        }

        [Browsable(true)]
        public bool HasChatContext
        {
            get { return mHasChatContext; }
            set { mHasChatContext = value; }
        }

        /// <summary>
        /// Gets/sets the current RISContext.
        /// </summary>
        [Browsable(false)]
        public RISContext CurrentContext
        {
            get
            {
                return mContext;
            }
            set
            {
                // Assigning a single context always replaces the list with a new one-item list,
                // even when the context itself is unchanged. So CurrentContexts never holds an
                // earlier multi-study selection after this setter runs.
                mContexts = new List<RISContext>();
                mContexts.Add(value);

                // The change test uses reference identity, not Equals. A new RISContext with the
                // same study still counts as a change and raises ContextChanged.
                bool updated = !object.ReferenceEquals(mContext, value);
                if (updated)
                {
                    // if its updating, fire the ContextChanged event.
                    // this event is useful for objects that have not yet created their control.
                    if (this.ContextChanged != null)
                    {
                        // ContextChanged is raised before mContext is assigned. Handlers reading
                        // CurrentContext at this point still see the old value.
                        ContextChanged(this, null);
                    }
                }

                if (!updated)
                {
                    if (mContext == null && value == null)
                    {
                        updated = true;
                    }
                }

                mContext = value;

                // if its updating, fire the PostContextChanged event.
                // this event is useful for objects that are listening for when the update is complete
                if (updated && (this.PostContextChanged != null))
                {
                    PostContextChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Gets/sets the list of current RISContext for //Multiple RISContexts (for Medical Packet Print for Multiple Studies or Arbierters
        /// </summary>
        [Browsable(false)]
        public List<RISContext> CurrentContexts
        {
            get
            {
                return mContexts;
            }
            set
            {
                RISContext previousContext = mContext;
                mContexts = value;

                // A null list throws here, because Count is read without a null check. An empty
                // list sets the current context to null.
                if (mContexts.Count > 0)
                {
                    mContext = mContexts[0];
                }
                else
                {
                    mContext = null;
                }

                // if its updating, fire the ContextChanged event.
                // this event is useful for objects that have not yet created their control.
                if (this.ContextChanged != null && mContexts.Count > 0 && previousContext != mContexts[0]) // If the focused topmost RISContext is not those that were previously set, then raise the ContextChanged event.
                {
                    ContextChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Gets/sets whether the form can be closed.
        /// </summary>
        [Browsable(false)]
        public bool Closeable
        {
            get
            {
                return mCloseable;
            }

            set
            {
                mCloseable = value;
                UpdateClose();
            }
        }

        /// <summary>
        /// Gets a boolean indicating whether the singleton has been instantiated.
        /// </summary>
        public static bool HasInstance
        {
            get
            {
                return mInstance != null;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Singleton for instance of RISShellView
        /// </summary>
        public static RISShellView getInstance()
        {
            // The lock ensures only one RISShellView is created when several threads call this at
            // once. InstanceCreated therefore fires only once.
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    //The singleton has to be created after the form is loaded due to lots of things like the statusbar not being initialized yet, so create here and not at startup
                    mInstance = new RISShellView();

                    if (InstanceCreated != null)
                    {
                        try
                        {
                            // An exception from an InstanceCreated subscriber is shown to the user
                            // and not rethrown. The caller still receives the new instance.
                            InstanceCreated(mInstance, null);
                        }
                        catch (Exception e)
                        {
                            MessageBoxCS.ShowException(e);
                        }
                    }
                }


            }
            return mInstance;
        }
        #endregion

        #region private methods

        private void UpdateClose()
        {
            // The system menu is Windows' own; elsewhere the window keeps its close button.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            // Reading this.Handle forces the window handle to be created. Setting Closeable before
            // the form is shown therefore still affects the system menu.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);
            // If IsCloseable is true, enable the Close button
            // Otherwise, disable the Close button.
            int uEnable = 0;
            if (mCloseable)
                uEnable |= (int)0x0;
            else
                uEnable |= (int)(0x3);
            // Passing 0 re-enables the Close command in the system menu. Passing 3 greys it out
            // and disables it.
            EnableMenuItem(hMenu, SC_CLOSE, uEnable);
        }
#endregion

        #region Helper Methods

        public static void AddToFileMenuHistory(List<RISContext> contexts)
        {
            // only do on single study context
            if( contexts.Count == 1 && contexts[0] != null)
            {
                // The history goes to whichever manager matches the user's UI mode: the menu
                // manager when the ribbon is off, the button-tool manager when it is on.
                if (!UserPreferenceContainer.getInstance().UseRibbon)
                {
                    getInstance().mRecentContextMenuItemMgr.addContextHistoryItem(contexts[0]);
                }
                else
                {
                    getInstance().mRecentContextButtonToolMgr.addContextHistoryItem(contexts[0]);
                }
            }
        }

        public static void HandleErrorAfterAsync(Form form, string errMsg)
        {
            //A Context Aware form that is deferring its error message should be flaged that an error occurred.
            if (form is ContextAwareForm && !form.IsDisposed)
            {
                DataWindow.DataWindowBase.DWHelpers.ControlHelper.EnableDisableDWPopupWithWebSupportButtonsForForm(form, true);
                DataWindow.DataWindowBase.DWHelpers.ControlHelper.SetBackgroundThreadPictureBoxControlsInFormToError(form);
                ContextAwareForm contextAwareForm = form as ContextAwareForm;
                // A form that delays background errors stores the text for later display, instead
                // of showing it now.
                if (contextAwareForm.IsBackgroundThreadErrorDelayed)
                {
                    contextAwareForm.ErrMsgFromBackgroundThread = errMsg;
                }
            //the form is not deferring its error message.
            else
            {
                //Show the Error message now.
                MessageBox.Show(form, errMsg);
            }
            }
        }
#endregion

       

        public void DeregisterKeyPress()
        {
            // The handlers are removed before the hook is disposed, so no key event reaches them
            // while teardown is in progress.
            EventHelper.UnRegisterEvent(typeof(InterceptKeys), "GlobalKeyPress", new KeyEventHandler(InterceptKeys_GlobalKeyPress));
            EventHelper.UnRegisterEvent(typeof(InterceptKeys), "GlobalKeyUp", new KeyEventHandler(InterceptKeys_GlobalKeyUp));
            InterceptKeys.DisposeHook();
        }

        public void RegisterKeyPress()
        {
            // The hook is initialised before the handlers are registered, which is the reverse of
            // the order in DeregisterKeyPress.
            InterceptKeys.InitHook();
            EventHelper.RegisterEvent(typeof(InterceptKeys), "GlobalKeyPress", new KeyEventHandler(InterceptKeys_GlobalKeyPress));
            EventHelper.RegisterEvent(typeof(InterceptKeys), "GlobalKeyUp", new KeyEventHandler(InterceptKeys_GlobalKeyUp));
        }

       internal void OnRoleChanged(string RoleGroupKey)
       {
           foreach (var item in ToolbarRoleDropDown.DropDownItems)
           {
               var menuitem = item as ToolStripMenuItem;
               if (menuitem != null)
               {
                   // Equals is called on the key with the item's Tag. A null RoleGroupKey throws
                   // here. If several items match, the last one wins.
                   if (RoleGroupKey.Equals(menuitem.Tag))
                   {
                       prevRole = menuitem;
                   }
               }
           }

           // The close handler is reused to apply the role change after prevRole has been updated.
           RISForm_RISFormClosed(null, null);
       }

       protected override void OnMdiChildActivate(EventArgs e)
       {
           //This code is to fix R2-8918:UI: Top level menu display incorrectly when the above sub window closes after returning from maximize state.
           base.OnMdiChildActivate(e);
           try
            {
                // This clears the non-public FormerlyActiveMdiChild property of Form through
                // reflection, after the base handler has run. If the property cannot be found or
                // set, the exception is only written to debug output.
                typeof(Form).InvokeMember("FormerlyActiveMdiChild", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, this, new object[] { null });
            } 
            catch (Exception ex) 
            { 
                Debug.WriteLine(ex); 
            } 
       }
    }
}
