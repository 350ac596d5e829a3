/*
 * Keeps the PACS viewer sessions in step with the RIS forms by reacting to form activation,
 * deactivation and closing, and to MDI tab events. mFormToSessionDict maps each tracked form to
 * its session details, and mSessionToFormDict maps session IDs back to forms. Closing or aborting
 * a form tells PACS to close the study, releases the session in PACSSessionPool, removes both
 * entries, decrements OpenPACSSessions and unregisters the form's handlers. Without multi-session
 * support, two entries in mSessionToFormDict mean a second session is open beside the first, so
 * the first form is disabled and is re-enabled once the second closes.
 */
namespace Velneto.LandeTor.UI.Utils
{
    #region Using


    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinTabbedMdi;
    using Velneto.LandeTor.Configuration;
    using Velneto.LandeTor.Lib;
    using Velneto.LandeTor.Lib.util;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
    using Velneto.LandeTor.UI.Views;
    #endregion


    /// <summary>
    ///  This class implements the IRisExternalCommunicationCallback interface, 
    ///  performs all the initialization of the PACS (eFilm) Integration interface.
    ///  
    ///  This class handles all the PACS session management. Such as:
    ///  -(de)activation of forms (keeps track of currently 'active' PACS session)
    ///  -opening and closing of forms triggers the opening and closing of PACS sessions.
    /// </summary>
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        #region Events/Handlers

        /// <summary>
        /// Closes a RIS form at the request of PACS, moving to the form's UI thread first when
        /// called from another thread.
        /// </summary>
        private void closeFormInitiatedByPACS(object sender, EventArgs e)
        {
            RISForm wForm = sender as RISForm;
            if (wForm != null)
            {
                if (wForm.InvokeRequired)
                {
                    // Re-enters this method on the form's thread with the same arguments and
                    // returns at once, so the else branch does the actual work there.
                    wForm.BeginInvoke(new EventHandler(closeFormInitiatedByPACS), new object[] { sender, e });
                }
                else
                {
                    // Close raises FormClosed synchronously, so aForm_FormClosed and
                    // closeStudyInPACS run inside this try while mRISInitiator is false, and
                    // SessionClose is skipped for this form.
                    try
                    {
                        // indicate that this is not an initiator from the RIS side!
                        mRISInitiator = false;
                        wForm.Focus();
                        wForm.Close();
                    }
                    finally
                    {
                        // The finally restores the flag even if Focus or Close throws, so later
                        // closes started from the RIS side still close their PACS study.
                        mRISInitiator = true;

                        // CAFs may not complete shut down, so set back its SessionClosing flag to false, so open/close can function
                        if (wForm is ContextAwareForm)
                            {
                                ContextAwareForm wCAForm = wForm as ContextAwareForm;
                                // A completed close normally removes the form's entry in
                                // aForm_FormClosed, so this reset mostly applies to forms whose
                                // close did not finish.
                                if (mFormToSessionDict.ContainsKey(wCAForm))
                                {
                                    mFormToSessionDict[wCAForm].SessionClosing = false;
                                }
                            }


                    }
                }
            }

        }

        /// <summary>
        /// Updates enabled state and hooks the patient history context menu when a form becomes
        /// active; does nothing when integration is off.
        /// </summary>
        private void wForm_Activated(object aRISForm, EventArgs e)
        {
            Logger.Log(124935, "wForm_Activated begin. called by: " + aRISForm.GetHashCode() + " of type: " + aRISForm.GetType().Name);

            if (mIntMode == IntegrationMode.None)
            {
                Logger.Log(124935, "wForm_Activated - mIntMode == IntegrationMode.None");
                return;
            }

            
            // Single-session mode: with two sessions, the form from the first dictionary entry is
            // disabled; with one session, that form is re-enabled only when it is the form being
            // activated.
            if(!IsMultiSessionSupported)
            {
                if(mSessionToFormDict.Count == 2)
                {
                    Logger.Log(124935, "First Session exists");
                    ContextAwareForm firstFormCaf = mSessionToFormDict.First().Value as ContextAwareForm;
                    firstFormCaf.Enabled = false;
                }
                else if(mSessionToFormDict.Count == 1)
                {
                    Logger.Log(124935, "First Session exists");
                    ContextAwareForm firstFormCaf = mSessionToFormDict.First().Value as ContextAwareForm;
                    if (aRISForm == firstFormCaf) firstFormCaf.Enabled = true;
                }
            }
            

            // Only context-aware forms that FormTypeIsRelevant accepts get the patient history
            // hookup; wForm_Deactivate undoes it through UnregisterPatientHistoryEvents.
            ContextAwareForm wForm = aRISForm as ContextAwareForm;
            if (wForm != null)
            {
                if (FormTypeIsRelevant(wForm))
                { 
                    findContextMenuOnPatientHistory(wForm);
                }
            }       

            Logger.Log(124935, "wForm_Activated end.");
        }

        /// <summary>
        /// Counterpart of wForm_Activated: on deactivation the patient history events hooked during
        /// activation are unregistered.
        /// </summary>
        private void wForm_Deactivate(object aRISForm, EventArgs e)
        {
            Logger.Log(124935, "wForm_Deactivated begin. called by: " + aRISForm.GetHashCode() + " of type: " + aRISForm.GetType().Name);          
            
            if (mIntMode == IntegrationMode.None)
            {
                Logger.Log(124935, "wForm_Deactivated - mIntMode == IntegrationMode.None");
                return;
            }


            UnregisterPatientHistoryEvents();

            Logger.Log(124935, "wForm_Deactivated end.");
        }

        /// <summary>
        /// Handles a closed form in two ways: an archive explorer in multi-session mode closes its
        /// fixed session, and any other tracked context-aware form closes its study and releases
        /// its pooled session.
        /// </summary>
        private void aForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Logger.Log(124935, "aForm_FormClosed begin. Called by: " + sender.GetHashCode() + " of type: " + sender.GetType());
            try
            {
                if (mIntMode == IntegrationMode.None)
                {
                    return;
                }

                Logger.Log(124935, "aForm_FormClosed - mIntegrated == true");

                if (IsMultiSessionSupported && sender is ContextUnAwareArchiveExplorer)
                { 
                    ContextUnAwareArchiveExplorer archiveForm = sender as ContextUnAwareArchiveExplorer;

                    // PACS is only contacted when no logout is running and it responds; an
                    // exception is logged so the local cleanup below still runs.
                    if (!LogoutInProgress && CheckIfPACSAlive())
                    {
                        try
                        {
                            CloseSessionId(ARCHIVE_EXPLORER_SESSION_ID);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(124936, "aForm_FormClosed - Exception in CloseSessionId : " + ex);
                        }
                    }
         
                        // This bookkeeping runs whether or not PACS was reached; the archive
                        // explorer's session does not go through PACSSessionPool here.
                        mSessionToFormDict.Remove(ARCHIVE_EXPLORER_SESSION_ID);
                        OpenPACSSessions -= 1;
                        mCurrentSessionID = NO_SESSION_ID;
                        mFormToSessionDict[archiveForm] = null;
                        mFormToSessionDict.Remove(archiveForm);
                        EventHelper.UnRegisterEvent(archiveForm, "FormClosed", new FormClosedEventHandler(aForm_FormClosed));               
                    
                }
                else
                {
                    // Forms missing from mFormToSessionDict are ignored, so a second FormClosed
                    // for an already removed form changes nothing.
                    ContextAwareForm wForm = sender as ContextAwareForm;
                    if (wForm != null)
                    {
                        Logger.Log(124935, "aForm_FormClosed - wForm != null");
                        if (mFormToSessionDict.ContainsKey(wForm))
                        {
                            int wSessionID = mFormToSessionDict[wForm].SessionID;
                            // Forms holding NON_INTEGRATED_SESSION_ID skip all PACS work and only
                            // lose their FormClosed handler and dictionary entry below.
                            if (wSessionID != NON_INTEGRATED_SESSION_ID)
                            {
                                // Marked before PACS is contacted, so the entry already reads as
                                // closing while the study is being dismissed.
                                mFormToSessionDict[wForm].SessionClosing = true;


                                if (!LogoutInProgress && CheckIfPACSAlive())
                                {
                                    // "DISMISS" is sent as both the action and the status.
                                    closeStudyInPACS(wForm, "DISMISS", "DISMISS");
                                }

                                if (!IsMultiSessionSupported)
                                {

                                    // With two sessions open in single-session mode,
                                    // SessionRelease is called before this session is removed;
                                    // failures are logged and cleanup continues.
                                    if (mSessionToFormDict.Count == 2)
                                    {
                                        Logger.Log(124935, "aForm_FormClosed - wForm == STAT Session Form");

                                        Logger.Log(124935, "aForm_FormClosed - LoadImagesRequired == true");

                                        try
                                        {
                                            SessionRelease();
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.Log(124936, "FormClosed - Exception in SessionRelease for StatSession: " + ex);
                                        }
                                    }
                                }

                                // Remove the Session from our index + from the SessionPool
                                PACSSessionPool.ReleaseSession(wSessionID);
                                // The session goes back to the pool before it leaves the index, so
                                // both views of open sessions drop it in this handler.
                                mSessionToFormDict.Remove(wSessionID);


                                

                                // ClearSessionId is skipped while a logout is in progress.
                                if (!LogoutInProgress)
                                {
                                    ClearSessionId(wSessionID);
                                }

                                // Decremented once for each integrated session closed here;
                                // non-integrated forms never reach this line.
                                OpenPACSSessions -= 1;
                                Logger.Log(124935, "aForm_FormClosed - OpenPACSSessions-- = " + OpenPACSSessions);

                                if (!IsMultiSessionSupported)
                                {
                                    // When one session remains, the surviving form is re-enabled,
                                    // allowed to close its tab and focused.
                                    if (mSessionToFormDict.Count == 1)
                                    {
                                        // The task reads the dictionary when it runs, then
                                        // BeginInvoke posts the UI work to the form's thread, so
                                        // it happens after this handler returns rather than inside
                                        // the close.
                                        new Task(() =>
                                        {
                                            ContextAwareForm firstIntegratedCAF = mSessionToFormDict.First().Value as ContextAwareForm;
                                            firstIntegratedCAF.BeginInvoke((Action)(() =>
                                            {
                                                Logger.Log(124935, "calling allowTabPageToClose for First Session Form");

                                                firstIntegratedCAF.Enabled = true;

                                                RISShellView.getInstance().allowTabPageToClose(true, firstIntegratedCAF);
                                                
                                                firstIntegratedCAF.Focus();
                                                
                                            }));
                                               
                                        }).Start();
                                        
                                                

                                    }

                                }

                                // Drops the closed form from the ignore list so the list does not
                                // keep a reference to it.
                                if (mFormIgnoreList.Contains(wForm))
                                {
                                    Logger.Log(124935, "mFormIgnoreList.Contains(wForm) == true, removing...");
                                    mFormIgnoreList.Remove(wForm);
                                }

                                // Handlers registered for integrated forms are removed here;
                                // FormClosed is removed below for every tracked form.
                                EventHelper.UnRegisterEvent(wForm, "Activated", new EventHandler(wForm_Activated));
                                EventHelper.UnRegisterEvent(wForm, "DataCommitted", new EventHandler(aForm_DataCommitted));
                                EventHelper.UnRegisterEvent(wForm, "Deactivate", new EventHandler(wForm_Deactivate));
                            }
                            EventHelper.UnRegisterEvent(wForm, "FormClosed", new FormClosedEventHandler(aForm_FormClosed));



                            // If the closed form held the current session, no session is current
                            // afterwards.
                            if (mFormToSessionDict[wForm].SessionID == mCurrentSessionID)
                            {
                                mCurrentSessionID = NO_SESSION_ID;
                                }
                            
                            // The entry is set to null before removal, so the details object is no
                            // longer reachable through this dictionary.
                            mFormToSessionDict[wForm] = null;
                            
                            mFormToSessionDict.Remove(wForm);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failure in PACS cleanup does not
                // interrupt the form close.
                Logger.Log(124936, "aForm_FormClosed - general exception occured: " + ex);
            }
            finally
            {
                // Runs on every path, including the early return, so a tab close does not replay
                // this form's close.
                mClosingForm = null;
            }
        }

        /// <summary>
        /// Aborts a study load for a form in the same way a close does, sending "ABORT" as action
        /// and status; acts only after the helper has started.
        /// </summary>
        public void AbortLoadStudyInPACS(ContextAwareForm wForm)
        {
            if (bHelperStarted)
            {
                Logger.Log(124935, "AbortLoadStudyInPACS");

                if (mFormToSessionDict.ContainsKey(wForm))
                {
                    int wSessionID = mFormToSessionDict[wForm].SessionID;
                    if (wSessionID != NON_INTEGRATED_SESSION_ID)
                    {
                        // Unlike the close path, there is no logout check here and SessionClosing
                        // is not set.
                        if (CheckIfPACSAlive()) closeStudyInPACS(wForm, "ABORT", "ABORT");

                        if (!IsMultiSessionSupported)
                        {
                            if (mSessionToFormDict.Count == 2)
                            {
                                Logger.Log(124935, "aForm_FormClosed - wForm == STAT Session Form");

                                Logger.Log(124935, "aForm_FormClosed - LoadImagesRequired == true");

                                try
                                {
                                    SessionRelease();
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(124936, "FormClosed - Exception in SessionRelease for StatSession: " + ex);
                                }
                            }
                        }

                        PACSSessionPool.ReleaseSession(wSessionID);
                        mSessionToFormDict.Remove(wSessionID);
                        // ClearSessionId runs unconditionally here, unlike the close path.
                        ClearSessionId(wSessionID);
                        OpenPACSSessions -= 1;

                        if (!IsMultiSessionSupported)
                        {
                            // Here the remaining form is given tab closing and focus synchronously
                            // on the caller's thread, and its Enabled flag is left unchanged.
                            if (mSessionToFormDict.Count == 1)
                            {
                                ContextAwareForm firstIntegratedCAF = mSessionToFormDict.First().Value as ContextAwareForm;
                                Logger.Log(124935, "calling allowTabPageToClose for Fiest Session Form");

                                RISShellView.getInstance().allowTabPageToClose(true, firstIntegratedCAF);
                                firstIntegratedCAF.Focus();
                            }
                        }
                        Logger.Log(124935, "aForm_FormClosed - OpenPACSSessions-- = " + OpenPACSSessions);

                        if (mFormIgnoreList.Contains(wForm))
                        {
                            Logger.Log(124935, "mFormIgnoreList.Contains(wForm) == true, removing...");
                            mFormIgnoreList.Remove(wForm);
                        }

                        EventHelper.UnRegisterEvent(wForm, "Activated", new EventHandler(wForm_Activated));
                        EventHelper.UnRegisterEvent(wForm, "DataCommitted", new EventHandler(aForm_DataCommitted));
                        EventHelper.UnRegisterEvent(wForm, "Deactivate", new EventHandler(wForm_Deactivate));

                    }

                    EventHelper.UnRegisterEvent(wForm, "FormClosed", new FormClosedEventHandler(aForm_FormClosed));



                    // Restores the session that was current before this form; in single-session
                    // mode only when that earlier session was integrated.
                    if (IsMultiSessionSupported || (mFormToSessionDict[wForm].LastCurrentSessionID != NON_INTEGRATED_SESSION_ID))
                    {
                        mCurrentSessionID = mFormToSessionDict[wForm].LastCurrentSessionID;
                    }

                    // Clears and removes the entry only after LastCurrentSessionID has been read
                    // above.
                    mFormToSessionDict[wForm] = null;
                    mFormToSessionDict.Remove(wForm);

                    // When the restored session is still open, PACS is switched to it; for
                    // example, LastCurrentSessionID 3 with session 3 on a context-aware tab calls
                    // SetPACSActiveSessionId(3, that form's WorkFlowMode).
                    if (mCurrentSessionID > 0 && mSessionToFormDict.ContainsKey(mCurrentSessionID))
                    {
                        Form wTopMostIntegratedForm = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;
                        // If the active MDI tab is not context-aware and
                        // HidePACSOnNonContextAwareForm is set, PACS gets the non-integrated
                        // session with WorkFlowMode.None instead.
                        if (!(wTopMostIntegratedForm is ContextAwareForm) && GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm)
                        {
                            SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID, WorkFlowMode.None);
                        }
                        else
                        {
                            WorkFlowMode wWorkFlowMode = mFormToSessionDict[mSessionToFormDict[mCurrentSessionID]].WorkFlowMode;
                            SetPACSActiveSessionId(mCurrentSessionID, wWorkFlowMode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the form's study in PACS and returns the outcome; the result stays Success unless
        /// SessionClose runs and reports otherwise, including when SessionClose throws.
        /// </summary>
        private CloseSessionResult closeStudyInPACS(ContextAwareForm wForm, string wAction, string wStatus)
        {
            CloseSessionResult result = CloseSessionResult.Success;

            if (mFormToSessionDict.ContainsKey(wForm))
            {
                Logger.Log(124935, "closeStudyInPACS - (mSessionByCAF.ContainsKey(wForm)");
                // When mRISInitiator is false the close came from PACS, so nothing is sent back.
                if (mRISInitiator)
                {
                    string wCurrentBooknr = mFormToSessionDict[wForm].AccessionNumber;
                    // An empty accession number means no study was loaded, so PACS is not
                    // contacted.
                    if (wCurrentBooknr != "")
                    {
                        Logger.Log(124935, "closeStudyInPACS - wCurrentBooknr != '', calling SessionClose");

                        // Retrieve sessiondetails, and if ManualSessionBookNr is set, use that accessionnumber
                        SessionDetails details = mFormToSessionDict[wForm];
                        // Set SessionHasManualLoad off so the RIS Form doesn't linger around longer than it should
                        bool wSessionHasManualLoad = false;
                        string wCloseAccessionNr = "";

                        // A manual load closes the manually loaded accession number and clears the
                        // flag on the stored details so it is not used again.
                        if (details.SessionHasManualLoad)
                        {
                            wSessionHasManualLoad = true;
                            details.SessionHasManualLoad = false;
                            wCloseAccessionNr = details.ManualSessionBookNr;
                        }
                        else
                        {
                            wCloseAccessionNr = wCurrentBooknr;
                        }

                        // SessionClose is only sent when the form needs images loaded or a manual
                        // load existed; otherwise only a log entry is written.
                        if (LoadImagesRequired(wForm) || wSessionHasManualLoad)
                        {
                            Logger.Log(124935, "closeStudyInPACS - LoadImagesRequired == true");

                            // The presentation is saved only when the active web action is named
                            // btnOk (compared case-insensitively), the conference key is positive
                            // and SaveConferencePresentation agrees.
                            if (wForm.ActiveProcessingWebAction != null && wForm.ActiveProcessingWebAction.Name.Equals("btnOk", StringComparison.InvariantCultureIgnoreCase))
                            {
                                decimal wConferenceID = wForm.CurrentContext.ConferenceKey;
                                if (wConferenceID > 0 && SaveConferencePresentation(wForm))
                                {
                                    try
                                    {
                                        // The name joins the conference key, "b" and the current
                                        // accession number; key 12 with "A100" gives "12bA100",
                                        // even when a manual accession number is being closed.
                                        this.SaveCurrentPresentation(wConferenceID + "b" + wCurrentBooknr);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Log(124936, "closeStudyInPACS - Exception in SaveCurrentPresentation : " + ex);
                                    }
                                }
                            }

                            try
                            {
                                // Arguments go by ref, so any values SessionClose writes back only
                                // reach these locals.
                                result = SessionClose(ref wCloseAccessionNr, ref wAction, ref wStatus);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log(124936, "closeStudyInPACS - Exception in SessionClose : " + ex);
                            }
                        }
                        else
                        {
                            Logger.Log(124935, "closeStudyInPACS - LoadImagesRequired == false");
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// When a tab closes while mClosingForm is set, the close handler is run for that form
        /// here.
        /// </summary>
        private void ultraMdiManager_TabClosed(object sender, MdiTabEventArgs e)
        {
            Logger.Log(124935, "ultraMdiManager_TabClosed called.");

            if (mIntMode == IntegrationMode.None)
            {
                Logger.Log(124935, "ultraMdiManager_TabClosed - mIntMode == IntegrationMode.None");
                return;
            }

            if (mClosingForm != null)
            {
                Logger.Log(124935, "!!!! ultraMdiManager_TabClosed - mClosingForm != null - Closing Form: " + mClosingForm.GetHashCode().ToString());

                // Actually force the form to close, the Closing event should never be cancelled or PACS nonsense could happen
                aForm_FormClosed(mClosingForm, new FormClosedEventArgs(CloseReason.FormOwnerClosing));
                // aForm_FormClosed already clears mClosingForm in its finally; this repeats it on
                // this path.
                mClosingForm = null;
                
            }
        }

        /// <summary>
        /// Completes a role group change once all sessions are gone, in multi-session mode after
        /// the helper has started.
        /// </summary>
        private void ultraMdiManager_TabActivated(object sender, MdiTabEventArgs e)
        {
            Logger.Log(124935, "ultraMdiManager_TabActivated called.");

            if (bHelperStarted)
            {
                if(IsMultiSessionSupported)
                {
                    if(mRoleChangingInProcess)
                    {
                        if(mSessionToFormDict.Count == 0)
                        {
                            // The flag is cleared before RoleGroupChangingComplete, so later tab
                            // activations do not repeat the completion.
                            mRoleChangingInProcess = false;
                            RoleGroupChangingComplete();
                            return;
                        }
                    }
                }
            }
        }

        #endregion Event/Handlers
    }
}
