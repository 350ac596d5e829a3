/*
 * Loads the data behind a context-aware form and tears it down again. Assigning CurrentContext or
 * CurrentContexts stores the context and then either calls getData at once (when bDoGetData is
 * set) or starts a worker thread. That thread fetches a DataSetContainer and parks it in
 * DocumentTogetherHelper under sCAFguid, and getData runs later when the form becomes its parent's
 * active MDI child. getData finds the RISDataStore method named by mWebServiceMethod and the
 * RISContext property named by mContextMember by reflection, and fetches through InvokeWSMethod,
 * which may return the async thread's DSC or a peeked result instead. It then recovers files,
 * populates PPS data, loads the controls and marks them clean. mAbortLoad is the flag every step
 * shares: at the end getData runs AbortSafely when it is set and fireOnReady when it is not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.ComponentModel;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Interfaces;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.UniqueLayout;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareForm : RISForm, ISaveable, ILoadable, r2Common.Controls.IComponents, IRisActionParams, r2Common.IProtocoling, ISchedulingSettingsStateContainer
    {
        /// <summary>
        /// The getter creates an empty RISContext on demand, so reading CurrentContext after a null
        /// assignment still returns an object. The setter is the entry point that starts a load.
        /// </summary>
        [Browsable(false)]
        public RISContext CurrentContext
        {
            get
            {
                if (mContext == null)
                {
                    mContext = new RISContext();
                }

                return mContext;
            }
            // Raises BeforeContextChanged, stores the value, then loads either synchronously or
            // through the worker thread. Any exception from the load is logged, shown to the user
            // and followed by CloseData and Close, so a failed load ends with the form closed.
            // Both timing logs are written whatever the outcome.
            set
            {
                Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm CurrentContext started");
                System.Diagnostics.Stopwatch CurrentContextSet = new System.Diagnostics.Stopwatch();
                CurrentContextSet.Start();
                try
                {
                    // TickCount differences use unchecked int subtraction, so the elapsed value
                    // stays correct for short loads even if the counter wraps between the two
                    // reads.
                    int startingTime = Environment.TickCount;
                    try
                    {
                        if (perfLogger.IsInfoEnabled)
                        {
                            // The value may be null. The null branch logs without a SITE_WL_KEY
                            // because there is no context to read it from.
                            if (value != null) { perfLogger.Info(string.Format("ContextAwareForm CurrentContext started for {0}; SITE_WL_KEY = {1},0 ", RISName, value.SiteWorklistKey)); }
                            else { perfLogger.Info(string.Format("ContextAwareForm CurrentContext started for {0}; Context is null,0 ", RISName)); }
                        }

                        // Fired before mContext is replaced, so handlers that read CurrentContext
                        // still see the previous context.
                        if (BeforeContextChanged != null) { BeforeContextChanged(this, null); }

                        // A null value is allowed here; the getter will hand out a fresh empty
                        // RISContext afterwards.
                        mContext = value;
                        try
                        {
                            // bDoGetData chooses between loading the controls now and only
                            // fetching in the background.
                            if (bDoGetData)
                            {
                                getData();
                            }
                            else
                            {
                                // The worker only fetches and parks the DSC. The controls are
                                // loaded later, when RISForm_RISFormActivated calls getData.
                                // Removing the handler before adding it keeps a single
                                // subscription when the context is assigned more than once, so one
                                // activation does not trigger several loads.
                                startGetDataAsync();
                                // close DW if app form deactivated
                                RISForm.RISFormActivated -= RISForm_RISFormActivated;
                                RISForm.RISFormActivated += RISForm_RISFormActivated;
                                // On this path nothing has been loaded into the controls yet, so
                                // the event is raised here. On the synchronous path getData raises
                                // OnContextChanged itself once loading succeeds.
                                OnContextChanged(mContext); // Raise the OnContextChanged(for backward compatibility) event if 2 big getdatahelper webmethods are replaced to 1 
                            }
                            // Runs after getData has finished, or after the background fetch has
                            // only been started.
                            if (AfterContextChanged != null) { AfterContextChanged(this, null); }
                            // Add case to list of viewed STAT Cases so we don't requery data
                            if (mContext != null)
                            {
                                StatNextWorklistHelper.ViewedSTATCases.Add(mContext.SiteWorklistKey);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(125468, ex.ToString());
                            string sMsg = "There was an error loading the data for the context aware form.";
                            // An exception whose message is "abort" (any case) gets a plain
                            // message box. All others go through ContextAwareFormHandledException,
                            // which may show full exception details depending on configuration.
                            if (ex.Message.ToLower().Equals("abort"))
                            {
                                MessageBoxCS.Show(sMsg, true);
                            }
                            else
                            {
                                ContextAwareFormHandledException(ex, sMsg);
                            }
                            // CloseData runs before Close so the OnDataClosing and OnDataClosed
                            // handlers release their resources while the form still exists.
                            CloseData();
                            Close();
                        }
                    }
                    finally
                    {
                        int endingTime = Environment.TickCount;
                        if (perfLogger.IsInfoEnabled)
                        {
                            // Each argument appears twice in the format string, so the name, key
                            // and elapsed time are all written twice.
                            if (value != null) { perfLogger.Info(string.Format("ContextAwareForm CurrentContext ended for {0}; SITE_WL_KEY = {1}, {2}, ContextAwareForm CurrentContext ended for {3}; SITE_WL_KEY = {4}; elapsed time (ms) = {5} ", RISName, value.SiteWorklistKey, endingTime - startingTime, RISName, value.SiteWorklistKey, endingTime - startingTime)); }
                            else { perfLogger.Info(string.Format("ContextAwareForm CurrentContext ended for {0}; Context is Null, {1}, ContextAwareForm CurrentContext ended for {2}; vContext is null; elapsed time (ms) = {3} ", RISName, endingTime - startingTime, RISName, endingTime - startingTime)); }
                        }
                    }
                }
                finally
                {
                    // Written in the outer finally, so the PerformanceLogger entry appears even
                    // when loading threw.
                    Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm CurrentContext finished and took: " + CurrentContextSet.ElapsedMilliseconds);
                    CurrentContextSet.Stop();
                    CurrentContextSet = null;
                }
            }
        }

        /// <summary>
        /// Multi-context counterpart of CurrentContext. The getter creates an empty list on demand;
        /// the setter keeps the first element as mContext, so single-context code paths still work.
        /// </summary>
        [Browsable(false)]
        public List<RISContext> CurrentContexts
        {
            get
            {
                if (mContexts == null)
                {
                    mContexts = new List<RISContext>();
                }

                return mContexts;
            }
            // The value must not be null: its Count is read outside the guarded section, so a null
            // list throws out of the setter instead of reaching the error dialog. With info
            // logging on, the log lines also enumerate every SiteWorklistKey.
            set
            {
                Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm CurrentContext started");
                System.Diagnostics.Stopwatch CurrentContextSet = new System.Diagnostics.Stopwatch();
                CurrentContextSet.Start();
                try
                {
                    int startingTime = Environment.TickCount;
                    try
                    {
                        if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("ContextAwareForm CurrentContexts started for {0}; SITE_WL_KEYS = {1},0 ", RISName, string.Join<decimal>(",", value.Select(x=>x.SiteWorklistKey))));
                        // Unlike the single-context setter, the sender passed here is null rather
                        // than this.
                        if (BeforeContextChanged != null) { BeforeContextChanged(null, null); }

                        mContexts = value;
                        // Example: a list of three contexts makes mContext the first one and sets
                        // bIsMultiContexts. An empty list makes mContext null, so the getter later
                        // creates an empty RISContext, and nothing is added to ViewedSTATCases.
                        if (mContexts.Count > 0)
                        {
                            mContext = mContexts[0];
                        }
                        else
                        {
                            mContext = null;
                        }
                        if (mContexts.Count > 1)
                        {
                            // This setter only ever sets the flag; it does not clear it when a
                            // later list has a single element.
                            bIsMultiContexts = true;
                        }
                        try
                        {
                            if (bDoGetData)
                            {
                                getData();
                            }
                            else
                            {
                                // The worker thread enumerates mContexts, which is why the list is
                                // stored before the thread starts.
                                startGetDataAsync();
                                // close DW if app form deactivated
                                RISForm.RISFormActivated -= RISForm_RISFormActivated;
                                RISForm.RISFormActivated += RISForm_RISFormActivated;
                                OnContextChanged(mContext); // Raise the OnContextChanged(for backward compatibility) event if 2 big getdatahelper webmethods are replaced to 1 
                            }
                            if (AfterContextChanged != null) { AfterContextChanged(this, null); }
                            // Add case to list of viewed STAT Cases so we don't requery data
                            if (mContexts != null && mContexts.Count > 0)
                            {
                                StatNextWorklistHelper.ViewedSTATCases.Add(mContexts[0].SiteWorklistKey);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Unlike the single-context setter, there is no special case for an
                            // "abort" message; every exception goes through
                            // ContextAwareFormHandledException.
                            Logger.Log(125468, ex.ToString());
                            string sMsg = "There was an error loading the data for the context aware form.";
                            ContextAwareFormHandledException(ex, sMsg);
                            CloseData();
                            Close();
                        }
                    }
                    finally
                    {
                        int endingTime = Environment.TickCount;
                        if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("ContextAwareForm CurrentContexts ended for {0}; SITE_WL_KEYS = {1},{2}, ContextAwareForm CurrentContexts ended for {3}; SITE_WL_KEYS = {4}; Total elapsed time (ms) = {5} ", RISName, string.Join<decimal>(",", value.Select(x => x.SiteWorklistKey)), endingTime - startingTime, RISName, string.Join<decimal>(",", value.Select(x => x.SiteWorklistKey)), endingTime - startingTime));
                    }
                }
                finally
                {
                    Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm CurrentContext finished and took: " + CurrentContextSet.ElapsedMilliseconds);
                    CurrentContextSet.Stop();
                    CurrentContextSet = null;
                }
            }
        }

        /// <summary>
        /// Handles the static RISFormActivated event, so it is called for every RISForm activation
        /// while subscribed. It loads only when this form is its parent's active MDI child and the
        /// event is not the first one this form received. It then unsubscribes, so one subscription
        /// produces at most one deferred load.
        /// </summary>
        private void RISForm_RISFormActivated(RISForm aForm, EventArgs e)
        {
            if (!bIsFirstShow && aForm.ParentForm != null && aForm.ParentForm.ActiveMdiChild != null
                && aForm.ParentForm.ActiveMdiChild == this)
            {
                // Unsubscribed before getData so that activations during or after loading do not
                // reload; the next context assignment subscribes again.
                RISForm.RISFormActivated -= RISForm_RISFormActivated;

                getData();
                OnRISFormActivated(this, null);
                base.Show();
            }
            // Cleared on every call, so only the first activation event this handler receives is
            // skipped.
            bIsFirstShow = false;

            // Runs on every activation event received while subscribed, including those for other
            // forms.
            r2Common.Utils.UserContext.getInstance().ModalityScheduleGroupKey = SchedulingSettingsState.ModalityScheduleGroupKey;
        }

        /// <summary>
        /// A plain Thread at BelowNormal priority. IsBackground is left at its default of false, so
        /// the process cannot exit while the fetch is still running.
        /// </summary>
        private void startGetDataAsync()
        {
            Thread myNewThread = new Thread(doThreadedGetDataAsync);
            myNewThread.Priority = ThreadPriority.BelowNormal;
            myNewThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread and touches no controls. It resolves the same reflection
        /// targets as getData, builds one decimal key per context from the mContextMember property,
        /// and fetches a DSC through InvokeWSMethod. It then stores the DSC under sCAFguid, where
        /// getData picks it up with DocumentTogetherHelper.GetDSC in document-together mode.
        /// </summary>
        private void doThreadedGetDataAsync()
        {
            PropertyInfo propInfo = null;

            fireOnBusy();

            MethodInfo methodInfo = typeof(Velneto.LandeTor.Datastore.RISDataStore).GetMethod(mWebServiceMethod);

            if (mContextMember != "")
            {
                propInfo = typeof(RISContext).GetProperty(mContextMember);
            }

            List<decimal> lPPSKeys = new List<decimal>();
            foreach (var item in mContexts)
            {
                // The property value is turned into a string and parsed back as a decimal, so any
                // numeric property type works. For example, a value of 12345 becomes "12345" and
                // then 12345m.
                lPPSKeys.Add(decimal.Parse(propInfo.GetValue(item, null).ToString()));
            }
            var dsc = InvokeWSMethod(methodInfo, lPPSKeys.ToArray());

            r2Common.Utils.DocumentTogetherHelper.AddDSC(sCAFguid, dsc);
        }

        /// <summary>
        /// IsContextAwareFormGetDataExceptionMsgEnabled decides whether the user sees the exception
        /// details or only errorText.
        /// </summary>
        private void ContextAwareFormHandledException(Exception ex, string errorText)
        {
            if (((Velneto.LandeTor.Configuration.SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).IsContextAwareFormGetDataExceptionMsgEnabled)
            {
                r2Common.Controls.MessageBoxCS.ShowException(null, ex, "Vue RIS", errorText);
            }
            else
            {
                r2Common.Controls.MessageBoxCS.Show(errorText, true);
            }
        }

        /// <summary>
        /// Reads the field directly rather than CurrentContext, so it does not create an empty
        /// context on demand.
        /// </summary>
        public virtual System.Xml.XmlDocument getDataSetAsXML()
        {
            Logger.Log(101319);

            return mContext.XML;
        }

        /// <summary>
        /// Only sets the flag. getData checks it when it starts and again after several steps, so a
        /// load already in progress stops at its next check.
        /// </summary>
        public void AbortLoadData()
        {
            Logger.Log(101313);
            mAbortLoad = true;
        }

        /// <summary>
        /// Runs the OnDataClosing handlers in a fixed order and then raises OnDataClosed.
        /// </summary>
        public void CloseData()
        {
            Logger.Log(101314);
            if (OnDataClosing != null)
            {
                EventHandler lWaveReplayHandler = null;
                EventHandler lReportViewerHandler = null;

                Delegate[] lHandlers = OnDataClosing.GetInvocationList();
                // Handlers of any other type run at once, in subscription order. For the
                // ContextAwareSoundPlayer and ContextAwareReportViewer targets, only the last
                // handler of each type is kept and run after the loop.
                foreach (EventHandler lHandlerAction in lHandlers)
                {
                    // close the wave viewer first, if there's an issue closing the context aware form, the wave viewer will still be in use
                    if (lHandlerAction.Target is ContextAwareSoundPlayer)
                    {
                        lWaveReplayHandler = lHandlerAction;
                    }
                    // After the wave replay manager, the report viewer can release its resources
                    else if (lHandlerAction.Target is ContextAwareReportViewer)
                    {
                        lReportViewerHandler = lHandlerAction;
                    }
                    // Send another OnDataClosing from that is not related to SoundPlayer and ReportViewer. e.g. BTS ContextAwareCreateEditReport
                    // This will fix the memory issue after closing the CAF CAR from BTS,
                    else
                    {
                        lHandlerAction(this, null);
                    }
                }

                // The sound player's handler runs before the report viewer's, which is the order
                // the comments above require.
                if (lWaveReplayHandler != null)
                {
                    lWaveReplayHandler(this, null);
                }

                if (lReportViewerHandler != null)
                {
                    lReportViewerHandler(this, null);
                }
            }

            // Raised only after every closing handler has run.
            if (OnDataClosed != null)
            {
                OnDataClosed(this, null);
            }
        }

        /// <summary>
        /// Defaults to no signing; derived forms override it.
        /// </summary>
        public virtual Boolean SigningEnabled()
        {
            return false;
        }

        /// <summary>
        /// Hooks SignatureWebMethodChange to the control's SignatureVerifiedChanged event and
        /// launches verification. On success it switches the network credentials to the signer's
        /// and sets mCredentialsChanged, which getData resets to false at the start of each load.
        /// </summary>
        public virtual Boolean SignaturePromptSuccessful()
        {
            EventHelper.RegisterEvent(aSignatureControl, "SignatureVerifiedChanged", new EventHandler(SignatureWebMethodChange));
            aSignatureControl.launchSignatureVerification();
            if (aSignatureControl.SignatureVerfied)
            {
                aSignatureControl.changeNetworkCredentials(aSignatureControl.SignatureUser, aSignatureControl.SignaturePassword);
                mCredentialsChanged = true;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Empty hook that derived forms can override to react to a change in signature
        /// verification.
        /// </summary>
        public virtual void SignatureWebMethodChange(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Returns a DSC from the first source that applies. First comes the async thread's DSC,
        /// when CurrentContext equals AsyncThreadContext. Next comes the peeked mNextDSC, when the
        /// argument's string form matches mNextPPS and the peek was still valid when the lock was
        /// taken. Otherwise it calls the web method on the RISDataStore singleton.
        /// </summary>
        public virtual Velneto.LandeTor.Datastore.WebReference.DataSetContainer InvokeWSMethod(MethodInfo methodInfo, object obj)
        {
            Velneto.LandeTor.Datastore.WebReference.DataSetContainer dsc = null;

            // This branch disables async saves on the two report form types and returns without
            // re-enabling them, because the finally block below belongs only to the other branch.
            if (CurrentContext == AsyncThreadContext)
            {
                if (this is ContextAwareDiagnose)
                    ((ContextAwareDiagnose)this).DisableAsynchSaves();
                else if (this is ContextAwareCreateEditReport)
                    ((ContextAwareCreateEditReport)this).DisableAsynchSaves();
                return AsyncThreadContext.DSC;
            }
            else
            {
                try
                {
                    lock (peekingLock)
                    {
                        if (mNextDSC != null)
                        {
                            // Keys are compared by their string forms. For example, a decimal
                            // argument of 42 matches an mNextPPS of 42 because both print as "42".
                            if (obj != null && mNextPPS.ToString().Equals(obj.ToString()))
                            {
                                //If the PeekIsValid flag is not True as of the time we
                                //got the lock, that means that the earlier peek is invalid,
                                //and we should just override mNextDSC.
                                if (mPeekIsValidAsOfTimeOfGettingLock)
                                {
                                    // Unless the form needs no lock, the peeked DSC is made
                                    // editable before it is handed out.
                                    if (!mReadOnlyOrNoLockRequired)
                                    {
                                        mNextDSC.ReadOnly = false;
                                    }

                                    return mNextDSC;
                                }
                            }
                        }
                    }
                    // A null argument means mContextMember was empty, so the web method is called
                    // with no parameters.
                    if (obj == null)
                    {
                        dsc = (Velneto.LandeTor.Datastore.WebReference.DataSetContainer)methodInfo.Invoke(Velneto.LandeTor.Datastore.RISDataStore.getInstance(), new object[] { });
                    }
                    else
                    {
                        // MethodInfo.Invoke wraps any exception thrown by the web method in a
                        // TargetInvocationException, which is what getData's catch then logs.
                        dsc = (Velneto.LandeTor.Datastore.WebReference.DataSetContainer)methodInfo.Invoke(Velneto.LandeTor.Datastore.RISDataStore.getInstance(), new object[] { obj });
                    }
                    return dsc;
                }
                finally
                {
                    // Runs on every exit from this branch, including when the peeked DSC is
                    // returned. The peek is discarded and async saves are turned back on for the
                    // two report form types.
                    ResetPeek();
                    if (this is ContextAwareDiagnose)
                        ((ContextAwareDiagnose)this).EnableAsynchSaves();
                    else if (this is ContextAwareCreateEditReport)
                        ((ContextAwareCreateEditReport)this).EnableAsynchSaves();
                }
            }
        }

        /// <summary>
        /// Fetches the DSC, validates it, applies recovery and PPS population, and loads it into
        /// the form's loadables. The outer finally only writes timing. The inner finally either
        /// aborts through AbortSafely or signals ready through fireOnReady. Any exception from the
        /// load sets mAbortLoad and is rethrown to the caller after the abort has run.
        /// </summary>
        public virtual void getData()
        {
            Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm getData started");
            System.Diagnostics.Stopwatch getDataStopWatch = new System.Diagnostics.Stopwatch();
            getDataStopWatch.Start();
            int startingTime = Environment.TickCount;
            try
            { 
                if (perfLogger.IsDebugEnabled) { perfLogger.Debug(string.Format("getData started for {0},0", RISName)); }
                // BeforeGetData is raised even when the load is about to be aborted.
                if (BeforeGetData != null)
                {
                    BeforeGetData(this, null);
                }

                Velneto.LandeTor.Datastore.WebReference.DataSetContainer dsc = null;
                // An abort requested before the load starts skips all fetching and goes straight
                // to AbortSafely, without fireOnBusy or fireOnReady.
                if (!mAbortLoad)
                {
                    try
                    {
                        Logger.Log(101318);
                        this.mCredentialsChanged = false;
                        MethodInfo methodInfo = null;
                        PropertyInfo propInfo = null;
                        // Each fireOnBusy is balanced by fireOnReady or AbortSafely in the inner
                        // finally.
                        fireOnBusy();

                        // GetMethod returns null when no public method has this name. In that case
                        // no fetch happens, dsc stays null and the load ends with fireOnReady and
                        // no data.
                        methodInfo = typeof(Velneto.LandeTor.Datastore.RISDataStore).GetMethod(mWebServiceMethod);

                        // An empty member name means the web method takes no parameter. A name
                        // that matches no property leaves propInfo null; then none of the fetch
                        // branches below runs and dsc stays null.
                        if (mContextMember != "")
                        {
                            propInfo = typeof(RISContext).GetProperty(mContextMember);
                        }

                        bool hasFilesToRecover = false;
                        if (methodInfo != null)
                        {
                            Logger.Log(100043, this.Name + ", " + mWebServiceMethod + "(" + mContextMember + ")");
                            object val = null;
                            if (propInfo != null)
                            {
                                // In document-together mode one key is collected per context. The
                                // DSC parked by the worker thread is used if it exists; otherwise
                                // the fetch happens now, synchronously.
                                if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().IsDocumentTogether && mContexts != null)
                                {
                                    List<decimal> lPPSKeys = new List<decimal>();
                                    foreach (var item in mContexts)
                                    {
                                        lPPSKeys.Add(decimal.Parse(propInfo.GetValue(item, null).ToString()));
                                    }

                                    //THis has to be done because when ImageChangedCallback is called GetDataSetAsXML is called
                                    dsc = r2Common.Utils.DocumentTogetherHelper.GetDSC(sCAFguid);
                                    if (dsc == null)
                                        dsc = InvokeWSMethod(methodInfo, lPPSKeys.ToArray());
                                }
                                else if (mContext != null)
                                {
                                    Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm getData - webmethod " + mWebServiceMethod + "call started");
                                    System.Diagnostics.Stopwatch WebMethodCall = new System.Diagnostics.Stopwatch();
                                    WebMethodCall.Start();
                                    // val is kept so that the "Item not found" message can name
                                    // the key that was used.
                                    val = propInfo.GetValue(mContext, null);
                                    dsc = InvokeWSMethod(methodInfo, val);
                                    Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm getData - webmethod " + mWebServiceMethod + "call finished and took: " + WebMethodCall.ElapsedMilliseconds);
                                    WebMethodCall.Stop();
                                    WebMethodCall = null;
                                }
                            }
                            else if (mContextMember == "")
                            {
                                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm getData - webmethod " + mWebServiceMethod + "call started");
                                System.Diagnostics.Stopwatch WebMethodCall = new System.Diagnostics.Stopwatch();
                                WebMethodCall.Start();
                                dsc = InvokeWSMethod(methodInfo, null);
                                Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm getData - webmethod " + mWebServiceMethod + "call finished and took: " + WebMethodCall.ElapsedMilliseconds);
                                WebMethodCall.Stop();
                                WebMethodCall = null;
                            }
                            if (dsc != null)
                            {
                                Logger.Log(100044, (dsc.Anonymize()).ToString());

                                // An empty result aborts through an exception. For example, a
                                // member X with value 42 gives the translated "Item not found"
                                // followed by ": X = 42". The catch below sets mAbortLoad and
                                // rethrows, and the inner finally runs AbortSafely before the
                                // exception reaches the caller.
                                if (dsc.isEmpty())
                                {
                                    string aMessage = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Item not found");
                                    if (val != null)
                                    {
                                        aMessage = aMessage + ": " + mContextMember + " = " + val;
                                    }
                                    throw new Exception(aMessage);
                                }

                                // When VIP patients are active, a first PERSON row whose first
                                // name is the "NOFIRSTNAME" marker shows a permission message and
                                // sets mAbortLoad. Recovery and PPS population below still run,
                                // but the loading block further down is skipped.
                                if (((Velneto.LandeTor.Configuration.SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).VIPatientActive)
                                {
                                    if (dsc != null
                                        && dsc.patientDetail != null
                                        && dsc.patientDetail.PERSON.Count > 0
                                        && !dsc.patientDetail.PERSON[0].IsFIRST_NAMENull()
                                        && dsc.patientDetail.PERSON[0].FIRST_NAME.Equals("NOFIRSTNAME"))
                                    {
                                        string translation = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Permission denied");
                                        r2Common.Controls.MessageBoxCS.Show(translation, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        mAbortLoad = true;
                                    }
                                }

                                // Recovery needs to happen here since the callers above need to have the raw recovery
                                Velneto.LandeTor.Datastore.WebReference.DataSetContainer recoveredDsc;
                                // RecoverFiles reports whether recovered data exists, returns it
                                // through the out parameter and can itself set mAbortLoad through
                                // the ref parameter.
                                hasFilesToRecover = RecoverFiles(out recoveredDsc, dsc, ref mAbortLoad);
                                if (hasFilesToRecover)
                                {
                                    dsc = recoveredDsc;
                                }

                                // Now that the recovery is complete we can save the recovered DSC
                                CurrentContext.DSC = dsc;

                                RisPacsCommunicationHelper.Instance.IntegrateLoadedFormWithPacs(this);
                                // A non-empty mBackgroundThreadName starts the named background
                                // work through ControlHelper and keeps the returned handle in
                                // HandleUpdateDataAfterAsync.
                                if (this.mBackgroundThreadName != string.Empty)
                                {
                                    if (dsc != null)
                                    {
                                        this.HandleUpdateDataAfterAsync = ControlHelper.checkErrorsAndInokeBgThread(this, dsc, mBackgroundThreadName);
                                    }
                                }

                                /* EPIIP-22901 : GA.1P  for incomplete orders having, null VisitDetails & OrderDetails datatable.
                                 * i.e. Exception occurring when Orders are in incomplete state because Guess was not able to parse PID, PV1 ORC & OBR successfully in orders
                                 * Adding null/size check in VW before returning to the calling function
                                 */
                                if (dsc.orderDetail == null) { dsc.orderDetail = new Velneto.LandeTor.Datastore.WebReference.OrderDetail(); }
                                if (dsc.visitDetail == null) { dsc.visitDetail = new Velneto.LandeTor.Datastore.WebReference.VisitDetail(); }

                                //EPIIP-15809 CAF getData is consuming too much time for a simple archived study patient - this method(populatePPS(dsc)) is causing the issue
                                if (mPopulatePPS && dsc.spsDetail !=null && dsc.spsDetail != null)
                                {
                                    // In document-together mode PPS data is populated for all
                                    // contexts; otherwise only for the single context.
                                    if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().IsDocumentTogether)
                                    {
                                        populatePPSMultiContext(dsc, false);
                                    }
                                    else
                                    {
                                        populatePPS(dsc);
                                    }
                                }
                            }
                        }

                        // OnDataRetrieved
                        if (dsc != null && !mAbortLoad)
                        {
                            // A forced read-only flag is applied before the DSC is stored, so it
                            // overrides the editable state a peeked DSC may have been given in
                            // InvokeWSMethod, and the control locks follow it.
                            if (ShouldEnforceReadOnlyDSC())
                            {
                                dsc.ReadOnly = true;
                            }
                            mContext.DSC = dsc;
                            SetChildControlLocks(this, CurrentContext.DSC.ReadOnly);
                            if (OnDataRetrieved != null)
                            {
                                // OnDataRetrieved handlers may close the form. In that case the
                                // method returns early with mAbortLoad set, and the inner finally
                                // still runs AbortSafely, which skips closing a form that is
                                // already disposed.
                                OnDataRetrieved(this, null);
                                if (this.IsDisposed || this.Disposing)
                                {
                                    mAbortLoad = true;
                                    return;
                                }
                            }
                            InitSchedulingSettingsState(dsc);

                            // If the filled load the data and mark clean/not dirty
                            if (!mAbortLoad)
                            {
                                Logger.Log(100061, this.Name);
                                try
                                {
                                    // The loading screen covers the form while controls are filled
                                    // and is removed in the finally even when loadData throws.
                                    Velneto.LandeTor.r2Common.Utils.GuiHelper.HideWithLoadingScreen(this);
                                    try
                                    {
                                        mLoadables.loadData(dsc);
                                        LoadAndRegisterPatientIdentificationToChanges();

                                        // EPIIP-27831 : Moving the MarkClean() or mSaveables.MarkClean(); upper as its blocking the mSaveables.loadCollection(this.CurrentContext.DSC) in loadModifyCollection() when Hardstop rules are enabled
                                        // and thus the Save button remains enabled post study load.

                                        // Be sure to mark clean in case the loadables touched some saveable controls during the background loading process
                                        // This has been moved above the PostAssignedByLoad so the PostAssignedByLoad has a chance to dirty the impacted controls
                                        if (!hasFilesToRecover)
                                        {
                                            // When files were recovered, MarkClean is skipped so
                                            // that the recovered edits stay dirty and can be
                                            // saved.
                                            mSaveables.MarkClean();
                                        }
                                    }
                                    finally
                                    {
                                        Velneto.LandeTor.r2Common.Utils.GuiHelper.RemoveLoadingScreen(this);
                                    }

                                    if (!hasFilesToRecover)
                                    {
                                        this.HasChanges = false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Sets the abort flag before rethrowing so that the outer
                                    // catch logs the error and the inner finally aborts.
                                    this.mAbortLoad = true;
                                    throw;
                                }

                                if (!mAbortLoad)
                                {
                                    // Recovered data takes priority. The finalized-document path
                                    // runs only when nothing was recovered.
                                    if (hasFilesToRecover)
                                    {
                                        PostRecoveryLoading(mAbortLoad);
                                    }
                                    else if (Velneto.LandeTor.DocumentDistribution.FinalizationHelper.IsDocumentFinalized(this.CurrentContext.DSC.reportDetail))
                                    {
                                        PostFinalizationLoading();
                                    }
                                    // The condition reduces to: not an external reporting user, or
                                    // PACS does not drive the workflow.
                                    if (!this.mShouldSuppressDeceasedWarn)
                                    {
                                        // If the visual indicator is currently disabled and deceased warning is enabled then show a dialog
                                        // The recovered DSC won't have updated patient status/information                                                                                                   
                                        if (!Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.ExternalReportingUser() ||
                                           (!Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.ExternalReportingUser() || !Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.PacsDrivesWorkflow(this.RisActionParams)))
                                        {
                                            Velneto.LandeTor.r2Common.Utils.PatientWarning.warnDeceased(RISShellView.getInstance(), mContext);
                                        }
                                    }
                                    // Raised only after the controls are loaded, and before the
                                    // final MarkClean, so handlers can still dirty studies.
                                    if (OnContextChanged != null)
                                    {
                                        OnContextChanged(this.mContext);
                                    }
                                    // Be sure to mark the aware form as clean once a new case was loaded and all tings opened in the worklist
                                    //  got the chance to dirty the studies
                                    if (!hasFilesToRecover)
                                    {
                                        this.HasChanges = false;
                                        mSaveables.MarkClean();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message and the stack trace are logged as separate entries; the flag
                        // is set so the finally below aborts, and the exception then reaches the
                        // caller.
                        Logger.Log(100528, "R2UI - ContextAwareForm: getData - Message:" + ex.Message);
                        Logger.Log(101566, "R2UI - ContextAwareForm: getData - Stack Trace:" + ex.StackTrace);
                        this.mAbortLoad = true;
                        throw;
                    }
                    finally
                    {
                        //If the getData has run till the finally block (no return, or exception), invoke the following rulesets only when it's loading successfully not aborted
                        if (!this.mAbortLoad && SupportWFRulesOnStudyLoad)
                        {
                            // Runs the "OpenForm" workflow rule sets only for a load that has not
                            // been aborted. A rule set can still abort it by returning true.
                            var aborted = ContextAwareExecuteRuleSets("OpenForm");
                            if (aborted) this.mAbortLoad = true;
                        }
                        // Exactly one of AbortSafely and fireOnReady runs for every load that got
                        // past the initial abort check.
                        if (mAbortLoad)
                        {
                            AbortSafely();
                        }
                        else
                        {
                            fireOnReady();
                        }
                        Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm getData finished and took: " + getDataStopWatch.ElapsedMilliseconds);
                        getDataStopWatch.Stop();
                        getDataStopWatch = null;
                    }
                }
                else
                {
                    // An abort requested before the load began; nothing was fetched or loaded.
                    AbortSafely();
                }
            }
            finally
            {
                int endingTime = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) { perfLogger.Debug(string.Format("getData ended for {0}, {1}, getData ended for {2} Elapsed time (ms) = {3}", RISName, endingTime - startingTime, RISName, endingTime - startingTime)); }
            }
        }

        /// <summary>
        /// Empty hook that derived forms override to clean up their own state during an abort;
        /// AbortSafely calls it before closing.
        /// </summary>
        protected virtual void _AbortSafely()
        {

        }

        /// <summary>
        /// Tells the PACS integration to abort loading the study and calls the derived form's hook.
        /// Only when there is no AsyncThreadContext does it release the controls, close the data
        /// and the form, and reset mAbortLoad. With AsyncThreadContext set, mAbortLoad stays true,
        /// so the next getData aborts immediately.
        /// </summary>
        protected void AbortSafely()
        {
            RisPacsCommunicationHelper.Instance.AbortLoadStudyInPACS(this);
            _AbortSafely();
            if (AsyncThreadContext == null)
            {
                if (!this.IsDisposed && !this.Disposing)
                {
                    this.ReleaseControls();
                    // we're going to replicate CloseDataOnSaveAutomatically, sort of a CloseDataOnAbort
                    CloseStudyOnSaveAutomatically = true;
                    CloseData();
                    this.Close();
                }
                mAbortLoad = false;
            }
        }

        /// <summary>
        /// Cancels docking a pane to the bottom while the cursor is inside the bottom button panel,
        /// so a pane cannot be dropped over those buttons.
        /// </summary>
        protected void validationBeforeTheDockChange(object sender, Infragistics.Win.UltraWinDock.BeforeDockChangeEventArgs e)
        {
            if (e.NewDockedLocation.Equals(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom))
            {
                if (pnlBottomButtons.ClientRectangle.Contains(pnlBottomButtons.PointToClient(Cursor.Position)))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// When called from another thread, it queues the same call on the shell view's UI thread
        /// with BeginInvoke and returns before the pane changes. A panel with no dock pane is left
        /// alone.
        /// </summary>
        protected void setPatientHistoryControlVisibility(bool MakeVisible)
        {
            if (!RISShellView.getInstance().InvokeRequired)
            {
                if (ultraDockManager1.PaneFromControl(pnlForPatientHistory) != null)
                {
                    ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = !MakeVisible;
                }
            }
            else
            {
                RISShellView.getInstance().BeginInvoke(new Action(() => setPatientHistoryControlVisibility(MakeVisible)));
            }
        }

        /// <summary>
        /// Returns early when LoadPatientHistory is false or cancelPatientHistory is set. The
        /// PatientHistory control is created only when the panel is empty, so repeated calls reuse
        /// the existing one. It then opens the bottom button pane and sets the heights. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        public void LoadPatientHistoryControl()
        {
            if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("LoadPatientHistoryControl() - Started for {0}", Name));
            UniqueLayoutManager.SavingLayoutLogger.Debug(string.Format("LoadPatientHistoryControl() - Started for {0}", Name));
            try
            {
                if (!LoadPatientHistory || this.cancelPatientHistory)
                {
                    if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("LoadPatientHistoryControl - Ended, because properties: LoadPatientHistory = {0}, cancelPatientHistory = {1}", LoadPatientHistory, cancelPatientHistory));
                    UniqueLayoutManager.SavingLayoutLogger.Debug(string.Format("LoadPatientHistoryControl - Ended, because properties: LoadPatientHistory = {0}, cancelPatientHistory = {1}", LoadPatientHistory, cancelPatientHistory));
                    return;
                }

                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("pnlForPatientHistory.Controls.Count = {0}", pnlForPatientHistory.Controls.Count));
                UniqueLayoutManager.SavingLayoutLogger.Debug(string.Format("pnlForPatientHistory.Controls.Count = {0}", pnlForPatientHistory.Controls.Count));
                if (pnlForPatientHistory.Controls.Count == 0)
                {
                    mPatientHistoryControl = new Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory();
                    ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = false;
                    pnlForPatientHistory.Controls.Add(mPatientHistoryControl);
                    mPatientHistoryControl.Dock = DockStyle.Fill;
                }

                ultraDockManager1.PaneFromControl(pnlBottomButtons).Closed = false;
                if (cafLogger.IsDebugEnabled) cafLogger.Debug("ultraDockManager1.PaneFromControl(pnlBottomButtons).Closed = false");
                UniqueLayoutManager.SavingLayoutLogger.Debug("ultraDockManager1.PaneFromControl(pnlBottomButtons).Closed = false");
                ultraDockManager1.PaneFromControl(pnlBottomButtons).Show();
                InitializePHControlsHeight();

                if (cafLogger.IsDebugEnabled) cafLogger.Debug(string.Format("LoadPatientHistoryControl() - Ended"));
                UniqueLayoutManager.SavingLayoutLogger.Debug(string.Format("LoadPatientHistoryControl() - Ended"));
            }
            catch (Exception ex)
            {
                // The error goes to cafLogger only when its debug level is enabled;
                // SavingLayoutLogger receives it on every failure.
                if (cafLogger.IsDebugEnabled) cafLogger.Error("LoadPatientHistoryControl() faild" + ex.ToString());
                UniqueLayoutManager.SavingLayoutLogger.Debug("LoadPatientHistoryControl() faild" + ex.ToString());
            }
        }
    }
}
