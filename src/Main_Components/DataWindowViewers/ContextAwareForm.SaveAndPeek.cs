/*
 * Saving, validation, worklist look-ahead, lock-override notices and the scanned-order popup for a
 * context-aware form. Saving runs through FormCanValidate, then the registered saveables fill a
 * DataSetContainer, and the form's change flag is cleared. Apply and Resubmit find a data store
 * web method by name through reflection. PeekNext chooses the next worklist row, DoPeek preloads
 * its data into the mNext fields, ValidatePeek confirms that data is still current, and ResetPeek
 * clears it. AutoPopupScannedOrder starts a background task that waits, then marshals back to the
 * UI thread through LoadScannedOrderDocument to open the viewer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Interop;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Interfaces;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.ViewModel;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Views;
using RisServices.Models;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareForm : RISForm, ISaveable, ILoadable, IComponents, IRisActionParams, IProtocoling, ISchedulingSettingsStateContainer
    {
        public event EventHandler ScanDocumentLoaded;

        /// <summary>
        /// Exposes the form's designer component container to code that works through the
        /// IComponents interface.
        /// </summary>
        public IContainer Components
        {
            get { return components; }
        }

        public SchedulingSettingsState SchedulingSettingsState { get; set; }

        /// <summary>
        /// Returns the dock pane that hosts the patient identification panel, or null when the dock
        /// manager has no pane for that panel.
        /// </summary>
        public DockableControlPane PatientIdentificationPane
        {
            get
            {
                if (ultraDockManager1.PaneFromControl(pnlPatientIdentification) != null)
                    return ultraDockManager1.PaneFromControl(pnlPatientIdentification);
                return null;
            }
        }

        /// <summary>
        /// Stores a newly created order's key in the context after a web call. It acts only for the
        /// listed method names and only while OrderID is still -1, so an order key that is already
        /// set is never replaced. The return value is unboxed straight to decimal, so it must be a
        /// boxed decimal.
        /// </summary>
        private void patchOrderID(string webMethodName, object webMethodRetVal)
        {
            if (webMethodName.Contains("studyScheduledNow2") || webMethodName.StartsWith("orderCreated") || webMethodName.StartsWith("orderSigned"))
            {
                if (CurrentContext.OrderID == -1m)
                {
                    if (webMethodRetVal != null)
                        CurrentContext.OrderID = (decimal)webMethodRetVal;
                }
            }
        }

        /// <summary>
        /// Retries a save through the "Resubmit" variant of a data store method. For example,
        /// mi.Name "orderSigned" becomes "orderSignedResubmit", while a name that already ends in
        /// "Resubmit" is kept as it is. newArg is appended after the extra arguments: extras {a, b}
        /// plus newArg x give {a, b, x}. The method returns false without saving when the data
        /// store has no method with that name.
        /// </summary>
        private bool Resubmit(DataSetContainer aDSC, MethodInfo mi, bool blnForceSave, bool blnAyncSave, object[] aAdditionalArgs, object newArg)
        {
            string methodName = mi.Name;
            bool saved = false;
            object[] args = null;
            if (newArg != null)
            {
                // A null argument array is replaced with an empty one so the copy and the length
                // arithmetic work.
                if (aAdditionalArgs == null)
                    aAdditionalArgs = new object[0];
                args = new object[aAdditionalArgs.Length + 1];
                aAdditionalArgs.CopyTo(args, 0);
                args[aAdditionalArgs.Length] = newArg;
            }
            else
            {
                args = aAdditionalArgs;
            }

            if (!methodName.EndsWith("Resubmit"))
                methodName = mi.Name + "Resubmit";

            MethodInfo resubmitMethod = typeof(RISDataStore).GetMethod(methodName);
            if (resubmitMethod != null)
                saved = Save(aDSC, resubmitMethod, blnForceSave, blnAyncSave, args);
            return saved;
        }

        /// <summary>
        /// Raises DataCommitted with the web method name and the context, so listeners learn which
        /// call committed. Nothing happens when no handler is attached.
        /// </summary>
        public void FireDataCommited(string method, RISContext context)
        {
            if (DataCommitted != null)
                DataCommitted(this, new ContextAwareFormSavedEventArgs(method, context));
        }

        public void FireDataCommitFailed(string method, RISContext context)
        {
            if (DataCommitFailed != null)
                DataCommitFailed(this, new ContextAwareFormSavedEventArgs(method, context));
        }

        /// <summary>
        /// Runs ValidateData and turns any errors into a single dialog with one error per line. On
        /// failure it also re-enables the save buttons, raises DataValidationFailed with null event
        /// args and returns false, so callers stop before saving. Its duration is always logged in
        /// the finally block.
        /// </summary>
        public bool FormCanValidate()
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm FormCanValidate started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                List<string> errors = ValidateData();
                if (errors.Count > 0)
                {
                    string message = "";
                    foreach (string error in errors)
                        message = message + error + Environment.NewLine;

                    // Errors that are all blank produce no dialog, but validation still fails.
                    if (message.Trim().Length > 0)
                    {
                        string caption = GUIIntercept.ApplyTranslation("Error saving");
                        MessageBoxCS.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                    }
                    EnableSaveButtons(true);
                    if (DataValidationFailed != null)
                        DataValidationFailed(this, null);
                    return false;
                }
                return true;
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm FormCanValidate finished and took: " + stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Returns false only when the context has a conference key above zero and the form
        /// argument is "FALSE" or "N", in any letter case. A missing argument, any other value such
        /// as "NO", or no conference all give true.
        /// </summary>
        public bool ShouldConferencePresentedByDefault()
        {
            if (CurrentContext.ConferenceKey > 0m)
            {
                if (mArgs.ContainsKey("ConferencePresentedByDefault"))
                {
                    string value = mArgs["ConferencePresentedByDefault"].ToUpper();
                    if (value.Equals("FALSE") || value.Equals("N"))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The form argument, when present, decides the result and overrides the conference table.
        /// bool.Parse accepts only "true" or "false" in any case and throws on anything else.
        /// Without the argument, the conference lookup table is loaded and the result is true only
        /// when the row exists and SAVE_PRESENTATION is "Y". Without a conference the result is
        /// false.
        /// </summary>
        public bool ShouldSavePresentationChanges()
        {
            if (CurrentContext.ConferenceKey > 0m)
            {
                if (mArgs.ContainsKey("SavePresentationChanges"))
                    return bool.Parse(mArgs["SavePresentationChanges"]);

                Conference conference = new Conference();
                RISDataStore.getInstance().loadLookupTable((DataSet)conference);
                Conference.CONFERENCERow conferenceRow = conference.CONFERENCE.FindByCONFERENCE_KEY(CurrentContext.ConferenceKey);
                return conferenceRow != null && conferenceRow.SAVE_PRESENTATION == "Y";
            }
            return false;
        }

        /// <summary>
        /// Saves through the web method named on the form's first enabled OK control, found by a
        /// recursive control search. foundOK reports that such a control exists even when the
        /// result is false, for example when its method name does not match a data store method.
        /// The save is forced and synchronous and gets no extra arguments, and a loading screen
        /// covers the form while it runs.
        /// </summary>
        public virtual bool Apply(out bool foundOK)
        {
            bool saved = false;
            foundOK = false;
            OK okControl = (OK)ControlHelper.GetFirstControlByType(this, typeof(OK), true);
            if (okControl != null && okControl.Enabled)
            {
                foundOK = true;
                MethodInfo method = typeof(RISDataStore).GetMethod(okControl.WebServiceMethod);
                if (method != null)
                {
                    GuiHelper.HideWithLoadingScreen(this);
                    saved = Save(CurrentContext.DSC, method, true, false, new object[0]);
                    GuiHelper.RemoveLoadingScreen(this);
                }
            }
            return saved;
        }

        /// <summary>
        /// Validates, then lets the registered saveables write into aDSC; no web method is called
        /// here. A validation failure sets mIsValid to false and returns before anything is
        /// written. A null container is replaced with a new one, so the saveables always have a
        /// target, but the caller's variable stays null. mHasChanges is cleared whatever the
        /// saveables return.
        /// </summary>
        public virtual bool Save(DataSetContainer aDSC)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm ISaveable.Save started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // TickCount gives a second elapsed-time figure for perfLogger, separate from the
                // stopwatch used by PerformanceLogger.
                int start = Environment.TickCount;
                try
                {
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info(string.Format("ContextAwareForm save started for {0},0, ContextAwareForm save started for {1} without MethodInfo", RISName, RISName));

                    Logger.Log(101324m);
                    bool saved = false;
                    if (!FormCanValidate())
                    {
                        mIsValid = false;
                        return false;
                    }
                    mIsValid = true;
                    if (aDSC == null)
                        aDSC = new DataSetContainer();

                    saved = mSaveables.Save(aDSC);
                    mHasChanges = false;
                    return saved;
                }
                finally
                {
                    int end = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info(string.Format("ContextAwareForm Save ended for {0}, {1}, ContextAwareForm Save ended for {2} without MethodInfo; Total elapsed time (ms) = {3} ", RISName, end - start, RISName, end - start));
                }
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm ISaveable.Save finished and took: " + stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Same flow as Save(DataSetContainer) except that validation is skipped. No dialog can
        /// appear, and mIsValid is left unchanged.
        /// </summary>
        public virtual bool SaveForExternalReporting(DataSetContainer aDSC)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm ISaveable.Save started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                int start = Environment.TickCount;
                try
                {
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info(string.Format("ContextAwareForm SaveForExternalReporting started for {0},0, ContextAwareForm saveForExternalReporting started for {1} without MethodInfo", RISName, RISName));

                    Logger.Log(101324m);
                    bool saved = false;
                    if (aDSC == null)
                        aDSC = new DataSetContainer();

                    saved = mSaveables.Save(aDSC);
                    mHasChanges = false;
                    return saved;
                }
                finally
                {
                    int end = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled)
                        perfLogger.Info(string.Format("ContextAwareForm SaveForExternalReporting ended for {0}, {1},ContextAwareForm SaveForExternalReporting ended for {2} without MethodInfo; Total elapsed time (ms) = {3} ", RISName, end - start, RISName, end - start));
                }
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm ISaveable.Save finished and took: " + stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Saves for the image viewer: like Save with a web method, but without validation or
        /// dialogs; a failure comes back in aErrorMessage.
        /// </summary>
        public virtual bool SaveForExternalReporting(DataSetContainer aDSC, MethodInfo aMethodInfo, out string aErrorMessage)
        {
            // The error message starts empty, so a successful call hands back an empty string.
            aErrorMessage = string.Empty;
            if (aDSC == null)
                aDSC = new DataSetContainer();
            try
            {
                // The saveables write the form's data into the container before it becomes an
                // argument of the web method.
                if (mSaveables != null)
                    mSaveables.Save(aDSC);
                Logger.Log(100043, this.Name + ", " + aMethodInfo.Name);
                // WebMethodArguments builds the parameter list from the method and container. The
                // return value is kept in mWebServiceSaveRetVal for later use.
                mWebServiceSaveRetVal = aMethodInfo.Invoke(RISDataStore.getInstance(), WebMethodArguments(aMethodInfo, aDSC, null));
                mHasChanges = false;
                // Saveables are marked clean only after the web call succeeded, so a failed call
                // leaves their changes pending.
                if (mSaveables != null)
                    mSaveables.MarkClean();
                FireDataCommited(aMethodInfo.Name, CurrentContext);
                return true;
            }
            catch (Exception ex)
            {
                // Reflection wraps exceptions thrown by the invoked method in
                // TargetInvocationException. The inner exception is taken so the caller sees the
                // data store's own message.
                Exception wInner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                aErrorMessage = wInner.Message;
                return false;
            }
        }

        /// <summary>
        /// The ILoadable load does nothing in this form.
        /// </summary>
        public void LoadData(DataSetContainer aDSC)
        {
        }

        /// <summary>
        /// Closes the form when a force-close is signalled.
        /// </summary>
        private void ContextAwareForm_ForceClose(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Undoes the switch made in Form_Enter. When a verified signature belongs to someone other
        /// than the logged-in user, leaving the form restores the original user's network
        /// credentials and authorization level.
        /// </summary>
        public virtual void Form_Leave(object sender, EventArgs e)
        {
            if (SigningEnabled() && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.OriginalPersonKey);
                }
            }
        }

        /// <summary>
        /// Handles a server notice that study locks were overridden. When this form's site worklist
        /// key is among the overridden keys, it drops its lock and queues a warning dialog.
        /// Suppressed notifications return at once.
        /// </summary>
        public virtual void RSNotifications_OverrideStudyLocksNotification(OverrideStudyLocks overrideStudyLocksDetails)
        {
            string strMsg;
            if (SuppressOverrideNotifications)
                return;

            // The key is cast to long to search the overridden key list. The bounds check limits
            // the cast to values that fit in a long.
            if (CurrentContext.SiteWorklistKey >= long.MinValue && CurrentContext.SiteWorklistKey <= long.MaxValue)
            {
                int index = overrideStudyLocksDetails.SiteWorklistKeys.IndexOf((long)CurrentContext.SiteWorklistKey);
                // OwnsDataLock is cleared only when this form's key is among the overridden ones.
                if (index >= 0)
                {
                    OwnsDataLock = false;
                    // The wording depends on the user's lock-override permission: users without it
                    // are also told who took the lock.
                    if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.Locks.Override") == AuthLevelEnum.None)
                    {
                        strMsg = string.Format(GUIIntercept.ApplyTranslation("Your lock on {0} {1} has been overridden by {2} {3}. You cannot save any changes until you close and reopen the form."),
                            overrideStudyLocksDetails.FirstNameOfPatient, overrideStudyLocksDetails.LastNameOfPatient,
                            overrideStudyLocksDetails.FirstNameOfPersonOverrideLock, overrideStudyLocksDetails.LastNameOfPersonOverrideLock);
                    }
                    else
                    {
                        strMsg = string.Format(GUIIntercept.ApplyTranslation("Your lock on {0} {1} has been overridden. You cannot save any changes until you close and reopen the form."),
                            overrideStudyLocksDetails.FirstNameOfPatient, overrideStudyLocksDetails.LastNameOfPatient);
                    }

                    // The notice may arrive off the UI thread, so the dialog is queued on the
                    // shell with BeginInvoke. A topmost, non-top-level form parented to the shell
                    // owns the message box and centres it.
                    RISShellView.getInstance().BeginInvoke(new Action(() =>
                    {
                        Form owner = new Form
                        {
                            TopMost = true,
                            TopLevel = false,
                            Parent = RISShellView.getInstance(),
                            StartPosition = FormStartPosition.CenterParent
                        };
                        MessageBoxCS.Show(owner, strMsg, GUIIntercept.ApplyTranslation("Lock has been lost"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
                    }));
                }
            }
        }

        /// <summary>
        /// Pairs with Form_Leave. When a verified signature belongs to a different person than the
        /// logged-in user, entering the form applies the signer's network credentials and
        /// authorization level while this form has focus.
        /// </summary>
        public virtual void Form_Enter(object sender, EventArgs e)
        {
            if (SigningEnabled() && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.SignatureUser, aSignatureControl.SignaturePassword);
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.SignaturePersonKey);
                }
            }
        }

        /// <summary>
        /// Preloads the next case a user is likely to open. STAT cases are tried first, then the
        /// row after the current selection in the main worklist. The DoingPeekNext flag is checked
        /// before and again inside the lock, so an overlapping call returns at once instead of
        /// waiting and peeking twice.
        /// </summary>
        internal void PeekNext()
        {
            if (DoingPeekNext)
                return;

            lock (peekingLock)
            {
                if (DoingPeekNext)
                    return;

                DoingPeekNext = true;
                try
                {
                    // Without a worklist form there is nothing to peek at. The finally block still
                    // clears the flag.
                    if (WorklistForm == null)
                        return;

                    StatNextWorklistHelper.BindStatGridAndApplyFilters();
                    if (StatNextWorklistHelper.STATCasesUltraGrid != null && StatNextWorklistHelper.STATCasesCount > 0)
                    {
                        // A STAT case that is found, or already peeked, ends the search, so the
                        // main worklist is tried only when no STAT case qualifies.
                        if (TryPeekForAllRowsInGrid(StatNextWorklistHelper.STATCasesUltraGrid, true))
                            return;
                    }
                    TryPeekForAllRowsInGrid(WorklistForm.WorkListControl.ultraGrid1, false);
                }
                finally
                {
                    DoingPeekNext = false;
                }
            }
        }

        /// <summary>
        /// Walks visible rows and preloads the first row that qualifies. Any grid with no selected
        /// row returns false at once.
        /// </summary>
        private bool TryPeekForAllRowsInGrid(UltraGrid ultraGrid, bool isSTATCaseList)
        {
            if (ultraGrid.Selected.Rows.Count == 0)
                return false;

            // STAT lists start at -1, which scans from the first visible row. The main worklist
            // starts after the selected row: if row 3 is selected and 6 rows are visible, only
            // rows 4 and 5 are checked.
            int index = -1;
            if (!isSTATCaseList)
                index = ultraGrid.Selected.Rows[0].VisibleIndex;

            while (ultraGrid.Rows.VisibleRowCount > index + 1)
            {
                UltraGridRow gridRow = ultraGrid.Rows.GetRowAtVisibleIndex(index + 1);
                index++;
                if (gridRow.ListObject == null)
                    continue;

                DataRow row = ((DataRowView)gridRow.ListObject).Row;
                // STAT cases the user has already viewed are skipped.
                if (isSTATCaseList && StatNextWorklistHelper.ViewedSTATCases.Contains(decimal.Parse(row["SITE_WORKLIST_KEY"].ToString())))
                    continue;

                decimal siteWorklistKey = (decimal)row["SITE_WORKLIST_KEY"];
                // The STAT case already preloaded counts as found, so it is not fetched again.
                if (mNextSiteWorklistKey == siteWorklistKey && isSTATCaseList)
                    return true;

                decimal statusKey = (decimal)row["STATUS_KEY"];
                // Rows in the same linked group as the current context are skipped, since they
                // belong to what is open now.
                if (row.Table.Columns.Contains("LINKED_ID") && !row.IsNull("LINKED_ID") && row["LINKED_ID"].ToString() == CurrentContext.LinkedID.ToString())
                    continue;

                // Earlier peek state is cleared before the new row is recorded. A row without a
                // value in ContextMemberColumn still returns true, which ends the search with no
                // peek held.
                ResetPeek();
                if (row.Table.Columns.Contains(ContextMemberColumn) && !(row[ContextMemberColumn] is DBNull))
                {
                    mNextPPS = (decimal)row[ContextMemberColumn];
                    mNextSiteWorklistKey = siteWorklistKey;
                    mNextDSCLastChangedDate = (DateTime)row["LAST_UPDATE_DATE"];
                    DoPeek();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears all look-ahead state back to sentinel values: MinValue keys and date, no
        /// container, and both flags false.
        /// </summary>
        private void ResetPeek()
        {
            mPeekIsValidAsOfTimeOfGettingLock = false;
            mNextPPS = decimal.MinValue;
            mNextSiteWorklistKey = decimal.MinValue;
            mNextDSC = null;
            mNextDSCLastChangedDate = DateTime.MinValue;
            mReadOnlyOrNoLockRequired = false;
        }

        /// <summary>
        /// Loads the data for the row chosen by TryPeekForAllRowsInGrid. First it records the
        /// server's current last-update date, which ValidatePeek compares later. Then it calls the
        /// data store method named in mWebServiceMethod with mNextPPS.
        /// </summary>
        public void DoPeek()
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm DoPeek started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                try
                {
                    Thread.Sleep(50);
                    mNextDSCLastChangedDate = ((ServiceWse)RISDataStore.getInstance()).GetSiteWorkListLastUpdatedDate(mNextSiteWorklistKey);
                    MethodInfo method = typeof(RISDataStore).GetMethod(mWebServiceMethod);
                    if (method != null)
                        mNextDSC = (DataSetContainer)method.Invoke(RISDataStore.getInstance(), new object[] { mNextPPS });
                    else
                        throw new Exception("WebServiceMethod on " + this.Name + " is not valid");
                }
                catch
                {
                    // Any failure discards the partial peek, so a half-filled mNext state is never
                    // used.
                    ResetPeek();
                }
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm DoPeek finished and took: " + stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Reports whether preloaded data can stand in for a fresh load. The key must match the
        /// peeked row, and the server's last-update date must equal the one recorded in DoPeek. A
        /// row changed since the peek makes the dates differ and gives false.
        /// </summary>
        internal bool ValidatePeek(decimal workListKey)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm ValidatePeek started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                if (workListKey == mNextSiteWorklistKey)
                {
                    if (((ServiceWse)RISDataStore.getInstance()).GetSiteWorkListLastUpdatedDate(mNextSiteWorklistKey).CompareTo(mNextDSCLastChangedDate) == 0)
                        return true;
                }
                return false;
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareForm ValidatePeek finished and took: " + stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Records that the peek was still valid when the lock was obtained.
        /// </summary>
        internal void SetPeekValidateWithLock()
        {
            mPeekIsValidAsOfTimeOfGettingLock = true;
        }

        public void SetReadOnlyOrNoLockRequired()
        {
            mReadOnlyOrNoLockRequired = true;
        }

        /// <summary>
        /// Returns the nine flag names this form recognizes, as a new list on each call.
        /// </summary>
        public static List<string> GetListOfFlags()
        {
            return new List<string>
            {
                "PullContextFromShell",
                "StatusDependent",
                "ReadOnly",
                "LoadPatientHistory",
                "ForceScheduled",
                "HideCalendar",
                "AllowBookingInCloseTimeForWalkin",
                "BackgroundThreadName",
                "AutoSavePreviousNext"
            };
        }

        /// <summary>
        /// Pops up the scanned order document for the current order, at most once per form. Only
        /// the first matching, non-deleted scan document row triggers the load, and the break
        /// ensures one task per call.
        /// </summary>
        protected void AutoPopupScannedOrder()
        {
            int start = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
                perfLogger.Info("Scanning - Start AutoPopupScannedOrder,0");

            if (!scannedOrderDocPopped)
            {
                if (CurrentContext != null && CurrentContext.DSC != null && CurrentContext.DSC.scanDocumentList.SCAN_DOCUMENT.Rows.Count > 0)
                {
                    foreach (ScanDocumentList.SCAN_DOCUMENTRow scanDocRow in CurrentContext.DSC.scanDocumentList.SCAN_DOCUMENT.Rows)
                    {
                        if (scanDocRow.RowState == DataRowState.Deleted)
                            continue;
                        if (scanDocRow.SCAN_DOC_TYPE_KEY == (decimal)((SystemConfiguration)GUIConfiguration.getInstance()).ScannedOrderDocumentTypeKey
                            && !scanDocRow.IsORDER_KEYNull() && scanDocRow.ORDER_KEY == CurrentContext.OrderID)
                        {
                            new Task(() =>
                            {
                                LoadScannedOrderDocument(this);
                                // LoadScannedOrderDocument returns as soon as it has queued work
                                // on the UI thread. This flag is therefore set after the
                                // configured delay, before the viewer is actually shown.
                                scannedOrderDocPopped = true;
                            }).Start();
                            break;
                        }
                    }
                }
            }

            int end = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
                perfLogger.Info(string.Format("Scanning - End AutoPopupScannedOrder,{0}", end - start));
        }

        /// <summary>
        /// Runs in two passes. Called from the background task, it sleeps for the configured popup
        /// delay when that is above zero, then queues itself on the shell's UI thread. On the UI
        /// thread it opens the scan document viewer for the current order.
        /// </summary>
        private void LoadScannedOrderDocument(Control parent)
        {
            if (RISShellView.getInstance().InvokeRequired)
            {
                int popupDelay = ((SystemConfiguration)GUIConfiguration.getInstance()).ScannedOrderPopupDelay;
                if (popupDelay > 0)
                    Thread.Sleep(popupDelay);

                RISShellView.getInstance().BeginInvoke(new MethodInvoker(() =>
                {
                    LoadScannedOrderDocument(parent);
                }));
            }
            else
            {
                GuiHelper.RemoveLoadingScreen(parent);
                GuiHelper.RemoveLoadingScreen(parent);
                GuiHelper.RemoveLoadingScreen(parent);
                try
                {
                    ContextAwareForm parentForm = (ContextAwareForm)parent;
                    decimal scannedOrderDocTypeKey = (decimal)((SystemConfiguration)GUIConfiguration.getInstance()).ScannedOrderDocumentTypeKey;

                    // The matching documents are counted again because rows may have been deleted
                    // or changed during the delay. With none left, no viewer opens.
                    int scannedOrderDocCount = parentForm.CurrentContext.DSC.scanDocumentList.SCAN_DOCUMENT.Rows
                        .Cast<ScanDocumentList.SCAN_DOCUMENTRow>()
                        .Count(scanDocRow => scanDocRow.RowState != DataRowState.Deleted
                            && scanDocRow.SCAN_DOC_TYPE_KEY == scannedOrderDocTypeKey
                            && !scanDocRow.IsORDER_KEYNull()
                            && scanDocRow.ORDER_KEY == parentForm.CurrentContext.OrderID);
                    if (scannedOrderDocCount == 0)
                        return;

                    // SPS ids come from the detail table when present, and the list stays empty
                    // otherwise.
                    List<decimal> spsIds = new List<decimal>();
                    if (parentForm.CurrentContext.DSC.spsDetail != null)
                    {
                        spsIds = parentForm.CurrentContext.DSC.spsDetail.SPS.Rows
                            .Cast<DataRow>()
                            .Select(sps => sps.Field<decimal>("SPS_ID"))
                            .ToList();
                    }

                    ScanDocViewModel viewModel = new ScanDocViewModel(
                        (object)parentForm.CurrentContext,
                        parentForm.CurrentContext.DSC.scanDocumentList,
                        parentForm.CurrentContext.DSC.scanDocumentDetail,
                        parentForm.CurrentContext.OrderID,
                        spsIds,
                        ScanDocTypeHelper.GetBodyPartsListBySPSTable(parentForm.CurrentContext.DSC.spsDetail),
                        true,
                        parentForm.CurrentContext.DSC.orderDetail,
                        parentForm.CurrentContext.DSC.spsDetail);

                    NewScanDocViewerWPF viewer = new NewScanDocViewerWPF(viewModel);
                    // The WPF viewer is given the shell's window handle as its owner, so it stays
                    // tied to the shell window.
                    WindowInteropHelper interopHelper = new WindowInteropHelper(viewer);
                    interopHelper.Owner = RISShellView.getInstance().Handle;

                    Point location = ScanDocTypeHelper.GetInitialLocationOfScanDocFromUserPref(scannedOrderDocTypeKey);
                    Size size = ScanDocTypeHelper.GetInitialSizeOfScanDocFromUserPref(scannedOrderDocTypeKey);
                    // Point.Empty means no saved position. A saved position restores the user's
                    // location and size, and the window is maximized if applying them throws.
                    // Without a saved position, the window opens maximized, centred on its owner.
                    if (location != Point.Empty)
                    {
                        try
                        {
                            viewer.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                            viewer.Top = location.Y;
                            viewer.Left = location.X;
                            viewer.Height = size.Height;
                            viewer.Width = size.Width;
                        }
                        catch
                        {
                            viewer.WindowState = System.Windows.WindowState.Maximized;
                        }
                    }
                    else
                    {
                        viewer.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        viewer.WindowState = System.Windows.WindowState.Maximized;
                    }

                    viewModel.DisplaySpecificScanDocType(parentForm.CurrentContext.OrderID, CurrentContext.SPSID, scannedOrderDocTypeKey);
                    viewModel.PagesDisplayed = false;
                    viewer.Show();
                    // Raised with null event args once the viewer is shown. Any failure in this
                    // pass is only logged, and no dialog appears.
                    ScanDocumentLoaded?.Invoke(this, null);
                }
                catch (Exception ex)
                {
                    Logger.Log(123455m, ex.Message);
                }
            }
        }

        /// <summary>
        /// Recovery hook. By default there is no recovery data: recoveryDSC is null and the result
        /// is false.
        /// </summary>
        protected virtual bool RecoverFiles(out DataSetContainer recoveryDSC, DataSetContainer dbDSC, ref bool abortLoad)
        {
            recoveryDSC = null;
            return false;
        }

        /// <summary>
        /// Default continues loading by returning true.
        /// </summary>
        protected virtual bool PostRecoveryLoading(bool bAbortLoad)
        {
            return true;
        }

        protected virtual void PostFinalizationLoading()
        {
        }

        /// <summary>
        /// Default reports the recovery session as ended by returning true.
        /// </summary>
        protected virtual bool EndRecoverySession()
        {
            return true;
        }

        protected virtual void InitRecovery()
        {
        }

        /// <summary>
        /// Default does nothing; derived forms can override it.
        /// </summary>
        public virtual void DisableSaveButtons()
        {
        }

        /// <summary>
        /// Default does nothing. FormCanValidate calls it with true after a validation failure.
        /// </summary>
        public virtual void EnableSaveButtons(bool validationErrorOccured)
        {
        }

        /// <summary>
        /// Runs rule sets for a trigger against a fixed context. When the "RSCName" action
        /// parameter names a configuration that has rule sets for this trigger, the shell's current
        /// contexts and this form's context are first replaced with fixedContext alone. Otherwise
        /// the context is left unchanged, and the call goes straight to the single-argument
        /// overload.
        /// </summary>
        public bool ContextAwareExecuteRuleSets(string triggerName, RISContext fixedContext)
        {
            string ruleSetConfigurationName;
            if (RisActionParams != null && RisActionParams.TryGetValue("RSCName", out ruleSetConfigurationName))
            {
                string ruleSetInfo = null;
                string[] ruleSetNames = RuleSetConfiguration.GetRuleSetNamesForEvent(ruleSetConfigurationName, triggerName, ref ruleSetInfo);
                if (ruleSetNames.Length != 0)
                {
                    RISShellView.getInstance().CurrentContexts = new List<RISContext> { fixedContext };
                    mContext = fixedContext;
                }
            }
            return ContextAwareExecuteRuleSets(triggerName);
        }
    }
}
