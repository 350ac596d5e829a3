/*
 * Handles the callbacks that an external PACS viewer makes into RIS through
 * IRisExternalCommunicationCallback: requests to close, validate or log out a session,
 * report-completion notices, active-session switches and logout-all signals. All of them work from
 * the same shared state: mCurrentSessionID, the two maps between session ids and open forms
 * (mSessionToFormDict and mFormToSessionDict), LogoutInProgress and mRoleChangingInProcess. Most
 * callbacks check their cases in the same order. The archive-explorer session id is handled first,
 * then a negative or unmapped id. After that, the call is re-posted onto the form's UI thread when
 * it arrived on another thread. While a logout is in progress that re-post is a blocking Invoke,
 * and otherwise it is a queued BeginInvoke. Several callbacks return a numeric code to the PACS
 * caller instead of throwing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabbedMdi;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Utils
{
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        #region Public methods
        #region IRisExternalCommunicationCallback methods

        /// <summary>
        /// Detaches the Click handlers from the three menu items and the AfterSelectChange handler
        /// from the history grid, then nulls each field. Each step is guarded by its own null
        /// check, so a second call, or a call when only some were hooked up, skips the fields
        /// already cleared.
        /// </summary>
        private void UnregisterPatientHistoryEvents()
        {
            if (mLocatePatientMenuItem != null)
            {
                EventHelper.UnRegisterEvent(mLocatePatientMenuItem, "Click", new EventHandler(LocatePatientMenuItemClicked));
                mLocatePatientMenuItem = null;
            }

            if (mSessionAddImagesMenuItem != null)
            {
                EventHelper.UnRegisterEvent(mSessionAddImagesMenuItem, "Click", new EventHandler(SessionAddImagesMenuItemClicked));
                mSessionAddImagesMenuItem = null;
            }

            if (mLoadStudyMenuItem != null)
            {
                EventHelper.UnRegisterEvent(mLoadStudyMenuItem, "Click", new EventHandler(LoadStudyMenuItemClicked));
                mLoadStudyMenuItem = null;
            }

            if (mPatientHistoryUltraGrid != null)
            {
                EventHelper.UnRegisterEvent(mPatientHistoryUltraGrid, "AfterSelectChange",
                    new AfterSelectChangeEventHandler(PatientHistoryWorkListControlUltraGrid1_MouseClick));
                mPatientHistoryUltraGrid = null;
            }
        }

        /// <summary>
        /// Maps the RIS login state to a numeric code for the PACS: 0 for an expired password, 1
        /// for either success state, and -1 for no login or any other state. Because retVal starts
        /// at -1, an exception while reading the state is logged and also yields -1.
        /// </summary>
        public long GetRISLoginState()
        {
            long retVal = -1;

            try
            {
                switch (UserContext.getInstance().LoginState)
                {
                    case LoginState.EXPIRED_PASSWORD:
                        retVal = 0;
                        break;

                    case LoginState.SUCCESS_NEXT_STUDY:
                    case LoginState.SUCCESS_IN_PROGRESS_STUDY_ONLY:
                        retVal = 1;
                        break;

                    case LoginState.NO_LOGIN:
                    default:
                        retVal = -1;
                        break;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(Common.__LINE__(), "GetRISLoginState Exception: " + exception);
            }

            return retVal;
        }

        /// <summary>
        /// Answers a PACS pre-close request. Every rejection path reports back through
        /// PreSessionCloseComplete on a background Task, with success false, a short tag in
        /// performingAction and a translated message. It then returns 0 at once, so the PACS caller
        /// is not blocked waiting for the answer. Every path through this method returns 0.
        /// </summary>
        public long callRISPreSessionClose(string sAccession, string sPatientId, string sIssuer, string sAction,
            string sStatus, string aStatusDisplayName, bool bIsWorklist)
        {
            Logger.Log(Common.__LINE__(), "callRISPreSessionClose - begn.");
			Logger.Log(Common.__LINE__(), string.Format("callRISPreSessionClose - sStudy = {0} sPatientId = {1} sIssuer = {2} sAction = {3} sStatus = {4} aStatusDisplayName = {5} bIsWorklist = {6}", sAccession, sPatientId, sIssuer, sAction, sStatus, aStatusDisplayName, bIsWorklist));

            // An archive-explorer session has no RIS form to save, so success is reported
            // immediately without touching any form.
            if (mCurrentSessionID == ARCHIVE_EXPLORER_SESSION_ID)
            {
                Logger.Log(Common.__LINE__(), "Current session is AE session");
                Task task = new Task(() =>
                {
                    bool success = true;
                    string performingAction = String.Empty;
                    string errorMessage = String.Empty;
                    PreSessionCloseComplete(success, ref performingAction, ref errorMessage);
                });

                task.Start();
                return 0;
            }
            
            // A negative id, or one with no entry in mSessionToFormDict, means there is no
            // integrated form to prepare for closing.
            if (mCurrentSessionID < 0 || !mSessionToFormDict.ContainsKey(mCurrentSessionID))
            {
                Logger.Log(Common.__LINE__(), "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID);
                Task task = new Task(() =>
                {
                    bool success = false;
                    string performingAction = "Not Syncronized";
                    string errorMessage = GUIIntercept.ApplyTranslation("Current session is not integrated form or not syncronized with open sessions");
                    PreSessionCloseComplete(success, ref performingAction, ref errorMessage);
                });

                task.Start();
                return 0;
            }

            // An open CRN window or modal dialog blocks the close. The PACS must retry after the
            // user dismisses it.
            if (IsCRNWindowOpened)
            {
                Task task = new Task(() =>
                {
                    bool success = false;
                    string performingAction = "CRN";
                    string errorMessage = GUIIntercept.ApplyTranslation("CRN window is still open. You must close it before you can continue with this action");
                    PreSessionCloseComplete(success, ref performingAction, ref errorMessage);
                });
                task.Start();

                return 0;
            }

            if (mIsInModalState)
            {
                Task task = new Task(() =>
                {
                    bool success = false;
                    string performingAction = "Modal Dialog";
                    string errorMessage = GUIIntercept.ApplyTranslation("Modal dialog is open in RIS. You must close it before you can continue with this action");
                    PreSessionCloseComplete(success, ref performingAction, ref errorMessage);
                });

                task.Start();
                return 0;
            }

            // The accession sent by the PACS must equal the one stored for the current session's
            // form. Example: current study "A1" and request "A2" gives the "Accession Number"
            // rejection.
            ContextAwareForm currentCAF = mSessionToFormDict[mCurrentSessionID] as ContextAwareForm;
            if (mFormToSessionDict[currentCAF].AccessionNumber != sAccession)
            {
                Logger.Log(Common.__LINE__(), string.Format("callRISPreSessionClose - Accession Number {0} does not match to accession number of the current study.", sAccession));
                Task task = new Task(() =>
                {
                    bool success = false;
                    string performingAction = "Accession Number";
                    string errorMessage = GUIIntercept.ApplyTranslation(string.Format("Accession Number {0} does not match to accession number of the current study.", sAccession));
                    PreSessionCloseComplete(success, ref performingAction, ref errorMessage);
                });

                task.Start();
                return 0;
            }

            // Re-posts the whole call with the same arguments onto the form's UI thread. On that
            // thread all the guards above run again before the work below. The PACS receives 0
            // without waiting.
            if (currentCAF.InvokeRequired)
            {
                currentCAF.BeginInvoke(new callRISPreSessionCloseDelegate(callRISPreSessionClose),
                    new object[] {sAccession, sPatientId, sIssuer, sAction, sStatus, aStatusDisplayName, bIsWorklist});
                return 0;
            }

            try
            {
                // Brings the session's tab to the front so any prompts raised while handling the
                // close appear over the right study.
                Form currentForm = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;
                if (currentForm != currentCAF)
                {
                    activateTabByForm(currentCAF);
                }

                bool saveRequired = false;
                bool changeToPendingStatus = false;
                // -1 stands for "no specific RIS status"; it stays -1 unless a mapping row
                // supplies a key.
                decimal RISStatusKey = -1m;
                bool reportExpected = false;

                // Looks up how a PACS action/status pair maps to RIS behaviour. An exact
                // action-and-status row is tried first. If none matches, a row with the same
                // action and a null status serves as the default for that action. Example: action
                // "X" with status "Y" and no exact row falls back to the "X"/null row.
                var actionDT = RISDataStore.getInstance().getLookupTable(new PACSRISStatusDictionary().DataSetName) as PACSRISStatusDictionary;
                PACSRISStatusDictionary.PACS_RIS_STATUS_DICTIONARYRow[] actionRows = actionDT.PACS_RIS_STATUS_DICTIONARY.Select(
                    "PACS_ACTION = '" + EscapeFilterValue(sAction) + "' AND PACS_STATUS = '" + EscapeFilterValue(sStatus) + "'") as PACSRISStatusDictionary.PACS_RIS_STATUS_DICTIONARYRow[];
                if (actionRows.Length == 0)
                {
                    actionRows = actionDT.PACS_RIS_STATUS_DICTIONARY.Select(
                        "PACS_ACTION = '" + EscapeFilterValue(sAction) + "' AND PACS_STATUS is null") as PACSRISStatusDictionary.PACS_RIS_STATUS_DICTIONARYRow[];
                }
                // Only the first matching row is used. Each flag is true only for the exact text
                // "Y". The RIS status key is taken only when the row does not ask for a pending
                // status and its key is not null. With no row at all, every flag stays false and
                // the key stays -1.
                if (actionRows.Length != 0)
                {
                    saveRequired = (actionRows[0].SAVE_DATA == "Y");
                    changeToPendingStatus = (actionRows[0].CHANGE_TO_PENDING_STATUS == "Y");
                    reportExpected = (actionRows[0].REPORT_EXPECTED == "Y");
                    if (!changeToPendingStatus)
                    {
                        if (!actionRows[0].IsRIS_STATUS_KEYNull())
                        {
                            RISStatusKey = actionRows[0].RIS_STATUS_KEY;
                        }
                    }
                }
                
                Logger.Log(Common.__LINE__(), string.Format("callRISPreSessionClose - saveRequired = {0} changeToPendingStatus = {1} RISStatusKey = {2} reportExpected = {3}", saveRequired, changeToPendingStatus, RISStatusKey, reportExpected));

                // Passes the looked-up flags to HandlePreSessionClose. Any exception in this block
                // is logged and swallowed, and the PACS still gets 0.
                if (currentCAF != null && mFormToSessionDict[currentCAF].AccessionNumber == sAccession)
                {
                    Logger.Log(Common.__LINE__(), "callRISPreSessionClose - currentCAF != null && mFormToSessionDict[currentCAF].AccessionNumber == aStudy");
                    HandlePreSessionClose(currentCAF, saveRequired, changeToPendingStatus, RISStatusKey, reportExpected, sAction, sStatus, aStatusDisplayName);
                }

                Logger.Log(Common.__LINE__(), "callRISPreSessionClose - mRISInitiator = true");
            }
            catch (Exception ex)
            {
                Logger.Log(Common.__LINE__(), "callRISPreSessionClose - exception : " + ex);
            }
            
            return 0;
        }

        /// <summary>
        /// Closes the RIS form for the current session when the PACS ends it. Returns 0 for an
        /// archive-explorer session, 1 for an unknown session id, and 0 otherwise, including when
        /// the call is re-posted to the UI thread.
        /// </summary>
        public long callRISSessionClose(string aStudy, string aPatientId, string aIssuer, string aAction, string aStatus, string aStatusDisplayName, bool bIsWorklist)
        {
            Logger.Log(Common.__LINE__(), "callRISSessionClose - begn.");
            Logger.Log(Common.__LINE__(), string.Format("callRISSessionClose - aStudy = {0} aPatientId = {1} aIssuer = {2} aAction = {3} aStatus = {4} aStatusDisplayName = {5} bIsWorklist = {6}", aStudy, aPatientId, aIssuer, aAction, aStatus, aStatusDisplayName, bIsWorklist));

            if (mCurrentSessionID == ARCHIVE_EXPLORER_SESSION_ID)
            {
                Logger.Log(Common.__LINE__(), "Current session is AE session");
                return 0;
            }
            
            if (mCurrentSessionID < 0 || !mSessionToFormDict.ContainsKey(mCurrentSessionID))
            {
                Logger.Log(Common.__LINE__(), "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID);
                return 1;
            }

            ContextAwareForm currentCAF = (mSessionToFormDict[mCurrentSessionID]) as ContextAwareForm;
            // SessionClosing is set before any thread switch. A logout callback for the same
            // session arriving meanwhile (callRISLogoutSessionId) sees the flag and does not close
            // the form a second time.
            mFormToSessionDict[currentCAF].SessionClosing = true;
            if (currentCAF.InvokeRequired)
            {
                // During logout the PACS caller is held until the close has run on the UI thread.
                // Otherwise the close is only queued and 0 is returned immediately.
                if (LogoutInProgress)
                {
                    currentCAF.Invoke(new callRISSessionCloseDelegate(callRISSessionClose),
                    new object[] { aStudy, aPatientId, aIssuer, aAction, aStatus, aStatusDisplayName, bIsWorklist });
                }
                else
                {
                    currentCAF.BeginInvoke(new callRISSessionCloseDelegate(callRISSessionClose),
                    new object[] { aStudy, aPatientId, aIssuer, aAction, aStatus, aStatusDisplayName, bIsWorklist });
                }
                return 0;
            }

            // An empty accession acts as a wildcard that matches the current study. Any other
            // non-matching value is only logged.
            if (mFormToSessionDict[currentCAF].AccessionNumber == aStudy || aStudy.Length == 0)
            {
                Logger.Log(Common.__LINE__(), "callRISSessionClose - (currentCAF != null && (mFormToSessionDict[currentCAF].AccessionNumber == aStudy || aStudy.Length == 0) == true");
                
                Form currentForm = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;
                if (currentForm != currentCAF)
                {
                    activateTabByForm(currentCAF);
                }

                // For external reporting users the close goes through HandleSessionClose, but only
                // on an exact accession match, so an empty accession does nothing here. Other
                // users get a close that cannot be cancelled.
                if (ReportingModeHelper.ExternalReportingUser())
                {
                    if (currentCAF != null && mFormToSessionDict[currentCAF].AccessionNumber == aStudy)
                    {
                        HandleSessionClose(currentCAF, bIsWorklist);
                    }
                }
                else
                {
                    currentCAF.CancellableClose = false;
                    closeFormInitiatedByPACS(currentCAF, null);
                    Logger.Log(Common.__LINE__(), "callRISSessionClose - mSTATSessionForm closed");
                }
            }
            else
            {
                Logger.Log(Common.__LINE__(), string.Format("callRISSessionClose - Accession Number {0} does not match to accession number of the open studies.", aStudy));
            }
            Logger.Log(Common.__LINE__(), "callRISSessionClose - mRISInitiator = true");
            return 0;
        }

        /// <summary>
        /// Tells the PACS whether closing would lose data. It returns true only when the current
        /// session maps to a ContextAwareForm whose accession matches and which has unsaved
        /// changes. An archive-explorer session, an unknown id, a mismatch or a form without
        /// changes all give false. Unlike the other callbacks, it runs on the calling thread.
        /// </summary>
        public bool callRISValidateSessionClose(string sAccession, string sPatientID, string sIssuer, string sAction, string sStatus)
        {
            if (mCurrentSessionID == ARCHIVE_EXPLORER_SESSION_ID)
            {
                Logger.Log(Common.__LINE__(), "Current session is AE session");
                return false;
            }

            if (mCurrentSessionID < 0 || !mSessionToFormDict.ContainsKey(mCurrentSessionID))
            {
                Logger.Log(Common.__LINE__(), "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID);
                return false;
            }

            ContextAwareForm currentCAF = (mSessionToFormDict[mCurrentSessionID]) as ContextAwareForm;
            if (currentCAF != null && mFormToSessionDict[currentCAF].AccessionNumber == sAccession)
            {
                Logger.Log(Common.__LINE__(), "callRISValidateSessionClose - currentCAF != null && mFormToSessionDict[currentCAF].AccessionNumber == aStudy");
                if (currentCAF.HasChanges)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Forwards the PACS result of a create-and-sign report request to the current form.
        /// Returns 0 for an archive-explorer session, 1 for an unknown session, 1 when it re-posts
        /// itself to the UI thread, and 0 once handled on the UI thread.
        /// </summary>
        public int callCreateAndSignReportComplete(string sAccession, string sPID, string sIssuer, bool bResult, string sResultType, string sResultText)
        {
            Logger.Log(Common.__LINE__(), "callCreateAndSignReportComplete - begn.");
            Logger.Log(Common.__LINE__(), string.Format("callCreateAndSignReportComplete - sAccession = {0} sPID = {1} sIssuer = {2} bResult = {3} sResultType = {4} sResultText = {5}", sAccession, sPID, sIssuer, bResult, sResultType, sResultText));

            if (mCurrentSessionID == ARCHIVE_EXPLORER_SESSION_ID)
            {
                Logger.Log(Common.__LINE__(), "Current session is AE session");
                return 0;
            }
            
            if (mCurrentSessionID < 0 || !mSessionToFormDict.ContainsKey(mCurrentSessionID))
            {
                Logger.Log(Common.__LINE__(), "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID);
                return 1;
            }

            ContextAwareForm currentCAF = (mSessionToFormDict[mCurrentSessionID]) as ContextAwareForm;

            if (currentCAF.InvokeRequired)
            {
                currentCAF.BeginInvoke(new callCreateAndSignReportCompleteDelegate(callCreateAndSignReportComplete),
                    new object[] {sAccession, sPID, sIssuer, bResult, sResultType, sResultText});
                return 1;
            }

            // An empty accession again matches the current study. The form is passed as
            // ContextAwareBlindRead, which the `as` cast turns into null when the form is not of
            // that type.
            if (mFormToSessionDict[currentCAF].AccessionNumber == sAccession || sAccession.Length == 0)
            {
                Logger.Log(Common.__LINE__(), "callCreateAndSignReportComplete - currentCAF != null && mFormToSessionDict[currentCAF].AccessionNumber == aStudy");
                HandleCreateAndSignReportComplete(currentCAF as ContextAwareBlindRead, bResult, sResultType, sResultText);
            }
            else
            {
                Logger.Log(Common.__LINE__(), string.Format("callCreateAndSignReportComplete - Accession Number {0} does not match to accession number of the open studies.", sAccession));
            }

            return 0;
        }

        /// <summary>
        /// Reacts to the PACS closing its second session. It acts only when multi-session support
        /// is off, and otherwise returns 1. It takes the first entry of mSessionToFormDict, and
        /// Enumerable.First throws when the dictionary is empty.
        /// </summary>
        public int SecondSessionClosed()
        {
            if (!IsMultiSessionSupported)
            {
                ContextAwareForm currentCAF = mSessionToFormDict.First().Value as ContextAwareForm;
                if (currentCAF != null && currentCAF.InvokeRequired)
                {
                    currentCAF.BeginInvoke(new SecondSessionClosedDelegate(SecondSessionClosed));
                    return 1;
                }

                try
                {
                    // Only a role change in progress needs follow-up. PacsDrivesWorkflow is read
                    // with bool.Parse, which accepts "True"/"False" in any case and throws on
                    // other text; the catch below handles that.
                    if (mRoleChangingInProcess)
                    {
                        bool pacsDrivesWorkflow = false;
                        string pacsDrivesWorkflowString;
                        if(currentCAF.RisActionParams.TryGetValue("PacsDrivesWorkflow", out pacsDrivesWorkflowString))
                         {
                             pacsDrivesWorkflow = bool.Parse(pacsDrivesWorkflowString);
                         }

                        // When an external reporting user's workflow is driven by the PACS, the
                        // study is dismissed in the PACS and mRoleChangingInProcess is left set.
                        // Otherwise the form is closed here, the flag is cleared and the role
                        // change is completed.
                        if (ReportingModeHelper.ExternalReportingUser() && pacsDrivesWorkflow)
                        {
                            closeStudyInPACS(currentCAF, "DISMISS", "DISMISS");
                        }
                        else
                        {
                            currentCAF.Close();
                            mRoleChangingInProcess = false;
                            RoleGroupChangingComplete(); 
                        }

                    }
                    
                    // Returns 1 both when the role change was handled and when none was in
                    // progress. Only an exception gives 0, after clearing the role-change flag so
                    // that a later role change is not blocked.
                    return 1;
                }
                catch (Exception ex)
                {
                    mRoleChangingInProcess = false;
                    Logger.Log(Common.__LINE__(), "SecondSessionClosed exception during role changing : " + ex);
                    return 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// Handles the PACS logging out one session; isLast marks the final session of a logout and
        /// isCrashed marks a viewer crash.
        /// </summary>
        public void callRISLogoutSessionId(int sessionID, bool isLast, bool isCrashed)
        {
            Logger.Log(Common.__LINE__(), String.Format("callRISLogoutSessionID - sessionID = {0}, isLast = {1}, isCrashed = {2}", sessionID, isLast, isCrashed));

            // LogoutInProgress only latches on here: it is set from isLast when it is false, and
            // is never cleared by this method. Example: isLast=false leaves it false, isLast=true
            // sets it, and a later isLast=false keeps it true.
            if (!LogoutInProgress)
            {
                LogoutInProgress = isLast;
            }
            
            // The archive-explorer tab is closed on the shell's UI thread, posting there first
            // when called from another thread.
            if (sessionID == ARCHIVE_EXPLORER_SESSION_ID)
            {
                // Non-integrated viewer was opened
                
                if (RISShellView.getInstance().InvokeRequired)
                {
                    RISShellView.getInstance().BeginInvoke(new Action(() => { closeArchiveExplorerTab(isCrashed); }));
                    return;
                }

                closeArchiveExplorerTab(isCrashed);
                return;
            }
            
            // For an id with no form, nothing is closed. Outside a logout, the shell's UI thread
            // is queued to decide what the PACS should show, and only when RIS has no current
            // session. The cases are: hiding PACS on non-integrated forms with no forms left shows
            // the empty session; not hiding with no sessions left also shows the empty session;
            // hiding with forms still open shows the non-integrated session; otherwise the PACS is
            // asked for its next session.
            if (sessionID < 0 || !mSessionToFormDict.ContainsKey(sessionID))
            {
                if (!LogoutInProgress)
                {
                    RISShellView.getInstance().BeginInvoke(new Action(delegate
                    {
                        if (mCurrentSessionID == NO_SESSION_ID)
                        {
                            if (GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm && mFormToSessionDict.Count == 0)
                            {
                                Logger.Log(Common.__LINE__(), "callRISLogoutSessionId - SetPACSActiveSessionId(EMPTY_SESSION_ID).");
                                SetPACSActiveSessionId(EMPTY_SESSION_ID, WorkFlowMode.None);
                            }
                            else if (!GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm && mSessionToFormDict.Count == 0)
                            {
                                Logger.Log(Common.__LINE__(), "callRISLogoutSessionId - SetPACSActiveSessionId(EMPTY_SESSION_ID).");
                                SetPACSActiveSessionId(EMPTY_SESSION_ID, WorkFlowMode.None);
                            }
                            else
                            {
                                if (GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm)
                                {
                                    Logger.Log(Common.__LINE__(), "callRISLogoutSessionId - SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID).");
                                    SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID, WorkFlowMode.None);
                                }
                                else
                                {
                                    // -1 from GetPACSNextSessionID means there is no next session.
                                    // A returned id is used only if RIS maps it to a form, and RIS
                                    // switches its own current session and tab only after the PACS
                                    // reports Success.
                                    int sessionIDToHide = GetPACSNextSessionID();
                                    if (sessionIDToHide != -1)
                                    {
                                        Logger.Log(Common.__LINE__(), String.Format("callRISLogoutSessionId - PACSNextSessionID = {0}.", sessionIDToHide));

                                        if (mSessionToFormDict.ContainsKey(sessionIDToHide))
                                        {
                                            Logger.Log(Common.__LINE__(), "callRISLogoutSessionId - mSessionToFormDict contains PACSNextSessionID.");

                                            WorkFlowMode formMode = mFormToSessionDict[mSessionToFormDict[sessionIDToHide]].WorkFlowMode;

                                            Logger.Log(Common.__LINE__(), String.Format("callRISLogoutSessionId - formMode = {0}.", formMode));

                                            SetActiveSessionIdResult result = SetPACSActiveSessionId(sessionIDToHide, formMode);

                                            if (result == SetActiveSessionIdResult.Success)
                                            {
                                                Logger.Log(Common.__LINE__(), "callRISLogoutSessionId - SetPACSActiveSessionId returned Success.");

                                                mCurrentSessionID = sessionIDToHide;

                                                Logger.Log(Common.__LINE__(), String.Format("callRISLogoutSessionId - mCurrentSessionID = {0}.", mCurrentSessionID));

                                                activateTabByForm(mSessionToFormDict[mCurrentSessionID]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }));
                }
                return;
            }
            
            ContextAwareForm currentCAF = mSessionToFormDict[sessionID] as ContextAwareForm;
            // Skips a session already marked closing by callRISSessionClose, so the form is not
            // closed twice.
            if (mFormToSessionDict.ContainsKey(currentCAF) && mFormToSessionDict[currentCAF].SessionClosing)
            {
                Logger.Log(Common.__LINE__(), "Current session is already closing. SessionID : " + sessionID);
                return;
            }

            // Uses the same thread rule as the other callbacks: a blocking Invoke while logging
            // out, and a queued BeginInvoke otherwise.
            if (currentCAF.InvokeRequired)
            {
                // close is comming not from main thread, invoke form to proceed
                if (LogoutInProgress)
                {
                    currentCAF.Invoke(new Action(() => { handleRISLogoutSessionId(currentCAF, sessionID, isLast, isCrashed); }));
                }
                else
                {
                    currentCAF.BeginInvoke(new Action(() => { handleRISLogoutSessionId(currentCAF, sessionID, isLast, isCrashed); }));
                }             
                return;
            }

            handleRISLogoutSessionId(currentCAF, sessionID, isLast, isCrashed);
        }

        /// <summary>
        /// Carries out a session logout on the UI thread. It first makes the session current. When
        /// the PACS drives the workflow and the viewer did not crash, it does nothing more and the
        /// RIS form stays open.
        /// </summary>
        private void handleRISLogoutSessionId(ContextAwareForm currentCAF, int sessionID, bool isLast, bool isCrashed)
        {
            mCurrentSessionID = sessionID;

            bool pacsDrivesWorkflow = false;
            string pacsDrivesWorkflowString;
            if(currentCAF.RisActionParams.TryGetValue("PacsDrivesWorkflow", out pacsDrivesWorkflowString))
            {
                pacsDrivesWorkflow = bool.Parse(pacsDrivesWorkflowString);
            }

            if (!pacsDrivesWorkflow || isCrashed)
            {
                Form currentForm = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;

                if (currentForm != currentCAF)
                {
                    activateTabByForm(currentCAF);
                }

                // After a crash the user is told first. For a PACS-driven workflow, HasChanges is
                // cleared before the close. In every case the close is made non-cancellable before
                // closeFormInitiatedByPACS runs.
                if (isCrashed)
                {
                    MessageBoxCS.Show(SESSION_CRASHED);
                    if (pacsDrivesWorkflow)
                    {
                        currentCAF.HasChanges = false; 
                    }
                    currentCAF.CancellableClose = false;
                }
                else
                {
                    currentCAF.CancellableClose = false;
                }
                closeFormInitiatedByPACS(currentCAF, null);
            }
        }

        /// <summary>
        /// Looks only in the last MDI tab group and closes the first archive-explorer tab it finds,
        /// after activating it and showing the crash message if needed. If no such tab exists,
        /// nothing happens.
        /// </summary>
        private void closeArchiveExplorerTab(bool isCrashed)
        {
            UltraTabbedMdiManager mgr = RISShellView.getInstance().ultraMdiManager;
            MdiTabGroup tabGroup = mgr.TabGroups[mgr.TabGroups.Count - 1];
            foreach (MdiTab tab in tabGroup.Tabs)
            {
                if (tab.Form is ContextUnAwareArchiveExplorer)
                {
                    RISForm mostCurrentCAF = tab.Form as RISForm;
                    Form currentForm = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;

                    if (currentForm != mostCurrentCAF)
                    {
                        activateTabByForm(mostCurrentCAF);
                    }

                    if (isCrashed)
                    {
                        MessageBoxCS.Show(ARCHIVE_EXPLORER_CRASHED);
                    }

                    closeFormInitiatedByPACS(mostCurrentCAF, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Switches RIS to the tab of the session the PACS just made active. Every path returns 0.
        /// </summary>
        public int callRISSetActiveSessionId(int sessionID, int workFlowMode)
        {
            Logger.Log(Common.__LINE__(), "callRISSetActiveSession");

            // With no open forms, or only the login form, there is no UI to switch, so the call is
            // ignored.
            if (System.Windows.Forms.Application.OpenForms.Count == 0 || 
                (System.Windows.Forms.Application.OpenForms.Count == 1 && System.Windows.Forms.Application.OpenForms[0] is RISLogin))
	        {
		        return 0;
	        }

            // Application.OpenForms[0] is used as the thread-marshalling target. As elsewhere, the
            // call is re-posted synchronously during logout and queued otherwise.
            if (System.Windows.Forms.Application.OpenForms[0].InvokeRequired)
            {
                if (LogoutInProgress)
                {
                    System.Windows.Forms.Application.OpenForms[0].Invoke(
                    new Action(() => callRISSetActiveSessionId(sessionID, workFlowMode)));
                }
                else
                {
                    System.Windows.Forms.Application.OpenForms[0].BeginInvoke(
                        new Action(() => callRISSetActiveSessionId(sessionID, workFlowMode)));
                }
                return 0;
            }

            Logger.Log(Common.__LINE__(), String.Format("callRISSetActiveSession - sessionID = {0}", sessionID));
            // The non-integrated id is ignored, and the empty id sends RIS to its default worklist
            // tab. A known id becomes current and its tab is activated; an unknown id is ignored.
            if (sessionID == NON_INTEGRATED_SESSION_ID)
            {
                return 0;
            }

            if (sessionID == EMPTY_SESSION_ID)
            {
                MoveToDefaultWLTab();
                return 0;
            }

            if (mSessionToFormDict.ContainsKey(sessionID))
            {
                mCurrentSessionID = sessionID;
                RISForm nextActiveCAF = mSessionToFormDict[sessionID];
                activateTabByForm(nextActiveCAF);
            }

            return 0;
        }

        /// <summary>
        /// Marks the start of a logout of all sessions. From then on the other callbacks marshal
        /// with a blocking Invoke instead of BeginInvoke.
        /// </summary>
        public void callRISStartLogoutAll()
        {
            LogoutInProgress = true;
        }

        /// <summary>
        /// Ends a logout-all attempt on the shell's UI thread. A message is shown for a
        /// modal-dialog or failure reason, other reason codes show nothing, and LogoutInProgress is
        /// cleared in every case.
        /// </summary>
        public void callRISStopLogoutAll(long reasonCode)
        {
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(new Action(() => { callRISStopLogoutAll(reasonCode); }));
                return;
            }

            var stopReason = (StopReasonCode)reasonCode;
            if (stopReason == StopReasonCode.ModalDialogOpened)
            {
                MessageBoxCS.Show(LOGOUT_ALL_FAILED_MODAL_DIALOG);
            }
            else if (stopReason == StopReasonCode.Failure)
            {
                MessageBoxCS.Show(LOGOUT_ALL_FAILED);
            }
            LogoutInProgress = false;
        }

        /// <summary>
        /// Reason code 20000 starts a logout of all sessions. The flag is checked both before and
        /// inside the lock, and the logout itself runs on a background Task that sets the flag
        /// before calling StartLogoutAll. Any other code only clears the role-change flag.
        /// </summary>
        public void callRISCancelOperationFailure(long reasonCode)
        {
            if (reasonCode == 20000L)
            {
                if (!LogoutInProgress)
                {
                    lock (myLockObj)
                    {
                        if (!LogoutInProgress)
                        {
                            Task task = new Task(() =>
                            {
                                LogoutInProgress = true;
                                StartLogoutAll();
                            });

                            task.Start();
                        }
                    }
                }
            }
            else
            {
                mRoleChangingInProcess = false;
            }
        }

        /// <summary>
        /// Returns the accession number of the current integrated session, or an empty string for
        /// an archive-explorer session or an unknown id.
        /// </summary>
        public string getRISPrimaryStudies()
        {
            Logger.Log(Common.__LINE__(), "getRISPrimaryStudies begin.");
            String result = "";

            if (mCurrentSessionID == ARCHIVE_EXPLORER_SESSION_ID)
            {
                Logger.Log(Common.__LINE__(), "Current session is AE session");
                return result;
            }

            if (mCurrentSessionID < 0 || !mSessionToFormDict.ContainsKey(mCurrentSessionID))
            {
                Logger.Log(Common.__LINE__(), "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID);
                return result;
            }

            ContextAwareForm currentCAF = (mSessionToFormDict[mCurrentSessionID]) as ContextAwareForm;
            result = mFormToSessionDict[currentCAF].AccessionNumber;
            Logger.Log(Common.__LINE__(), "getRISPrimaryStudies end. Returning " + result);
            return result;
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted DataTable.Select literal; for
        /// example, O'Neil becomes O''Neil. Null passes through as null, and concatenation then
        /// turns it into an empty literal ''.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
