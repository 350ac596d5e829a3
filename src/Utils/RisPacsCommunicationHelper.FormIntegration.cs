/*
 * Binds RIS data-window forms to PACS viewer sessions, closes the PACS study when a form's data is
 * saved, checks that RIS and PACS show the same study, and reflects the integration mode in
 * toolbar and menu controls. IntegrateLoadedFormWithPacs runs on every form load or activation: it
 * works out the form's booking number, allocates or reuses a PACS session, dismisses the
 * previously shown study and asks PACS to show the new one. It also attaches the Activated,
 * DataCommitted, FormClosed and Deactivate handlers, and aForm_DataCommitted is the one shown
 * here. The methods share mFormToSessionDict, mSessionToFormDict, mCurrentSessionID,
 * OpenPACSSessions, mFormIgnoreList and the two PACS-reported study strings, which
 * IntegrateLoadedFormWithPacs clears after each form it handles.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Lib;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Utils
{
    using DataWindowViewers = Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
    using Controls = Velneto.LandeTor.r2Common.Controls;
    using Login = Velneto.LandeTor.r2Common.Login;

    /// <summary>
    /// This class is responsible for handling all PACS communication through the RIS.
    /// </summary>
    /// <remarks>
    /// This class should run and handle all forms that require interaction with the PACS even before the PACS is installed and running.
    /// The communication method uses .Net 3.0 ("Windows Communication Foundation"). The PACS is the service and 
    /// this class is the client. The communication is asynchronous - in order for the PACS client not to halt operation when the 
    /// RIS does not answer the PACS service or vice versa.
    /// The pushing of data to the PACS might take a while. It is mandatory to inform the user if the operation ends in success or failure.
    /// Most functions here will not be parallel to the PACS - since they are called by different threads, therefore mutual access
    /// might cause communication problems between the two applications.
    /// Every call to the PACS should be encapsulated in a seperate function in order to increase readability.
    /// </remarks>
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        #region Flow functions
        /// <summary>
        /// Handles click event of [RIS action driven] state button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void mRISActionDrivenPACSStateButtonTool_ToolClick(object sender, ToolClickEventArgs e)
        {
            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mRISActionDrivenPACSStateButtonTool_ToolClick called");
            // The handler only acts when the click leaves the tool checked; unchecking it changes
            // neither mIntMode nor the images, so the previous mode stays in force.
            if (mRISActionDrivenPACSStateButtonTool.Checked)
            {
                // IntegrateLoadedFormWithPacs and aForm_DataCommitted both do nothing while the
                // mode is None, so any of the three modes turns integration on.
                mIntMode = IntegrationMode.RISActionDriven;
                object resource = Properties.Resources.StatusChecked;
                mRISActionDrivenPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = resource;
                // The status image is cleared on the other two mode tools, so at most one of the
                // three tools shows the checked image.
                mAutoPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = null;
                mManualPACSStateButtonTool.InstanceProps.AppearancesLarge.Appearance.Image = null;
            }
        }

        /// <summary>
        /// This function is the synchronization between the RIS and PACS.
        /// It is called every time a form is loaded or activated from the RIS.
        /// </summary>
        /// <param name="aRISForm">The RIS form to be synchronized with the PACS.</param>
        public void IntegrateLoadedFormWithPacs(object aRISForm)
        {
            // Nothing is logged or registered until the helper has started, so forms opened before
            // start-up are never mapped to a session.
            if (!bHelperStarted)
                return;
            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "Entering IntegrateLoadedFormWithPacs. Called by: " + aRISForm.GetHashCode() + " of type: " + aRISForm.GetType().Name);
            // Every exception inside this block is logged by the catch at the end and swallowed,
            // including the one rethrown from the tab-lock step, so callers never see a failure
            // and the form may be left with no session entry.
            try
            {
                // With mode None the form is left alone: no handlers, no session and no dictionary
                // entry.
                if (mIntMode != IntegrationMode.None)
                {
                    // Only forms that are System.Windows.Forms.Form and that FormTypeIsRelevant
                    // accepts take the full integration path; all others fall to the
                    // non-integrated branch below.
                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mIntMode != IntegrationMode.None");
                    // Only act on DataWindow forms.
                    if (aRISForm is System.Windows.Forms.Form && FormTypeIsRelevant((System.Windows.Forms.Form)aRISForm))
                    {
                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "RISForm is of valid type");
                        // At this point things should have been loaded and context is already in place.
                        DataWindowViewers.ContextAwareForm wForm = (DataWindowViewers.ContextAwareForm)(aRISForm);
                        // These handlers route the form's later activation, save, close and
                        // deactivation back into this helper, and aForm_DataCommitted relies on
                        // the session entry this method creates.
                        EventHelper.RegisterEvent(wForm, "Activated", new EventHandler(wForm_Activated));
                        EventHelper.RegisterEvent(wForm, "DataCommitted", new EventHandler(aForm_DataCommitted));
                        EventHelper.RegisterEvent(wForm, "FormClosed", new System.Windows.Forms.FormClosedEventHandler(aForm_FormClosed));
                        EventHelper.RegisterEvent(wForm, "Deactivate", new EventHandler(wForm_Deactivate));
                        // The context values are read once here and reused for the presentation
                        // context, the study to show and the linked-study synchronisation.
                        decimal wConferenceKey = wForm.CurrentContext.ConferenceKey;
                        string wConferneceName = wForm.CurrentContext.ConferenceName;
                        bool wIsPresentation = (aRISForm is DataWindowViewers.ContextAwarePresentation);
                        string wPatientID = wForm.CurrentContext.PatientID;
                        decimal wIssuerOfPidKey = wForm.CurrentContext.IssuerOfPidKey;
                        bool wShouldSavePresentationChanges = wForm.ShouldSavePresentationChanges();

                        // A form that was put in the ignore list by an earlier call skips all
                        // session handling, and this method never removes it from that list.
                        if (!mFormIgnoreList.Contains(wForm))
                        {
                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mFormIgnnoreList does not contain form");
                            string wBooknr = "";
                            // The booking number comes from the SPS row whose ID matches the
                            // context's SPSID, or from the first row when no row matches. When
                            // SPSID is 0 or there are no SPS rows, it is the literal "0", so two
                            // such forms compare as the same study.
                            if (wForm.CurrentContext.SPSID != 0 && wForm.CurrentContext.DSC.spsDetail != null && wForm.CurrentContext.DSC.spsDetail.SPS.Count > 0)
                            {
                                Datastore.WebReference.SPSDetail.SPSRow aSPSRow = wForm.CurrentContext.DSC.spsDetail.SPS.FindBySPS_ID(wForm.CurrentContext.SPSID);
                                if (aSPSRow == null)
                                // The ID that was handed over , was not the SPSID of the SPSR. single wSPSR is the only option left.
                                {
                                    aSPSRow = wForm.CurrentContext.DSC.spsDetail.SPS[0];
                                }
                                wBooknr = getBooknr(aSPSRow);
                            }
                            else
                                wBooknr = "0";

                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "wBooknr = " + wBooknr);

                            // The flag starts true only when the form is neither view-only nor
                            // read-only, and it is passed by ref to ShowStudyInPACS.
                            bool wIsReadOnly = (!wForm.ViewOnly && !wForm.ReadOnly);
                            if (wIsReadOnly)
                            {
                                if (wForm.RisActionParams.ContainsKey("PACSReadOnly"))
                                {
                                    // The check ignores case: "True" or "TRUE" set the flag to
                                    // false, while any other value, including "false" or an empty
                                    // string, sets it to true.
                                    wIsReadOnly = (wForm.RisActionParams["PACSReadOnly"].ToLower() == "true" ? false : true);
                                }
                            }

                            // The method does session work when the study PACS last reported
                            // differs from this form's booking, or when the form already has a
                            // session whose stored accession differs. Otherwise it falls to the
                            // ignore-list branch.
                            if ((mStudyHistoryFromPACS != wBooknr) || (mFormToSessionDict.ContainsKey(wForm) && mFormToSessionDict[wForm].AccessionNumber != wBooknr))
                            {
                                if (mStudyHistoryFromPACS != wBooknr)
                                {
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mStudyHistorFromPACS != wBooknr");
                                }
                                else
                                {
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "(mFormToSessionDict.ContainsKey(wForm) && mFormToSessionDict[wForm].AccessionNumber != wBooknr)");
                                }
                                
                                // A form that already has a session only needs its study switched;
                                // a new form needs a session first (see the else branch).
                                if (mFormToSessionDict.ContainsKey(wForm))
                                {
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mSessionByCAF.ContainsKey(wForm)");
                                    // Non-integrated sessions skip all PACS calls but still have
                                    // their accession updated after this block.
                                    if (mFormToSessionDict[wForm].SessionID != NON_INTEGRATED_SESSION_ID)
                                    {
                                        CheckIfPACSAlive();
                                        SessionDetails wSessionDetails = mFormToSessionDict[wForm];
                                        bool wSessionHasNewManualLoad = false;
                                        string wCurrentBooknr = "";
                                        // A pending manual load is consumed here: the flag is
                                        // reset, so it triggers at most one close, and the
                                        // manually loaded booking becomes the study to dismiss.
                                        if (wSessionDetails.SessionHasManualLoad)
                                        {
                                            wSessionHasNewManualLoad = true;
                                            wSessionDetails.SessionHasManualLoad = false;
                                            wCurrentBooknr = wSessionDetails.ManualSessionBookNr;
                                        }
                                        // An unchanged accession means PACS already shows this
                                        // form's study, so nothing is closed or reloaded.
                                        if (mFormToSessionDict[wForm].AccessionNumber != wBooknr)
                                        {
                                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "(mFormToSessionDict[wForm].AccessionNumber != wBooknr == true) - mFormToSessionDict[wForm] is: " + mFormToSessionDict[wForm].AccessionNumber);
                                            string wPreviousBooknr = mFormToSessionDict[wForm].AccessionNumber;
                                            // Without a manual load, the study to dismiss is the
                                            // one this form last showed.
                                            if (!wSessionHasNewManualLoad)
                                                wCurrentBooknr = wPreviousBooknr;
                                            bool wLoadStudyAccordingToConfiguration = LoadImagesRequired(wForm);

                                            // The old study is dismissed only when the new study
                                            // will be loaded or a manual load was pending. It also
                                            // needs RIS to be the initiator and a non-empty
                                            // previous booking.
                                            if (wLoadStudyAccordingToConfiguration || wSessionHasNewManualLoad)
                                            {
                                                // The conference presentation is saved before
                                                // SessionClose so the presentation for the outgoing
                                                // study is stored before PACS dismisses it. Its key
                                                // is the conference key, then "b", then the booking:
                                                // conference 12 with booking "A7" gives "12bA7".
                                                if (mRISInitiator && wCurrentBooknr != "")
                                                {
                                                    //Save presentation
                                                    if ((wConferenceKey > 0) && SaveConferencePresentation(wForm))
                                                    {
                                                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "-2- wCurrentBooknr !- '' - Calling SaveCurrentPresentation");
                                                        SaveCurrentPresentation(wConferenceKey.ToString() + "b" + wCurrentBooknr);
                                                    }
                                                    string wAction = "DISMISS";
                                                    string wStatus = "DISMISS";
                                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "-2- wCurrentBooknr !- '' - Calling SessionClose");
                                                    SessionClose(ref wCurrentBooknr, ref wAction, ref wStatus);
                                                }
                                            }
                                            // When configuration requires images, the new study is
                                            // shown and any linked study is synchronised. The
                                            // presentation context is read-only when the form is a
                                            // presentation or must not save presentation changes.
                                            if (wLoadStudyAccordingToConfiguration)
                                            {
                                                Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "-2- mAutomaticallyLoadImages = true");
                                                if (wConferenceKey > 0)
                                                {
                                                    SetPresentationContext(wConferenceKey.ToString() + "b" + wBooknr, wConferneceName, (wIsPresentation || !wShouldSavePresentationChanges));
                                                }
                                                ShowStudyInPACS(ref wBooknr, ref wPatientID, wIssuerOfPidKey, ref wIsReadOnly, wForm.AutoLoadPACSStudy, wForm);
                                                HandleSynchronizeLinkStudy(wForm, wBooknr, wPatientID, wIssuerOfPidKey);
                                            }
                                            else
                                            {
                                                Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "-2- mAutomaticallyLoadImages = false");
                                                // Clearing the booking stores an empty accession, so
                                                // the next load or activation of this form again
                                                // sees a different accession and re-evaluates
                                                // loading.
                                                wBooknr = "";
                                            }
                                        }
                                        else
                                        {
                                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "(mFormToSessionDict[wForm].AccessionNumber != wBooknr == false)");
                                        }
                                    }
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "Adding " + wForm.GetHashCode() + " to mStudyDict with value: " + wBooknr);
                                    // The accession is recorded even for non-integrated sessions
                                    // and unchanged studies, and it is what the next call compares
                                    // against.
                                    mFormToSessionDict[wForm].AccessionNumber = wBooknr;
                                }
                                else
                                {
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "not mFormToSessionDict.ContainsKey(wForm)");

                                    // When PACS supports only one session and one is already
                                    // mapped, the first session's tab is locked against closing
                                    // and that session is put on hold before a second form is
                                    // mapped.
                                    if (!IsMultiSessionSupported && mSessionToFormDict.Count == 1)
                                    {
                                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "First Session exists");
                                        try
                                        {
                                            DataWindowViewers.ContextAwareForm firstSessionform = mSessionToFormDict.First().Value as DataWindowViewers.ContextAwareForm;
                                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "Before call to allowTabPageToClose with First Session Form: " + firstSessionform.GetHashCode());
                                            RISShellView.getInstance().allowTabPageToClose(false, firstSessionform);
                                        }
                                        catch(Exception wEx)
                                        {
                                            Logging.Logger.Log(Logging.MessageCodes.OTHER_OS_MESSAGES, "AllowTabPageToClose exception: " + wEx);
                                            // The rethrow leaves this branch before SessionHold,
                                            // and the outer catch then logs it and ends the method
                                            // without mapping the new form.
                                            throw wEx;
                                        }

                                        SessionHold();
                                    }

                                    //Check if maximum number of sessions reached
                                    int wSessionID = int.MinValue;
                                    // These stay at int.MinValue and None only until one of the
                                    // branches below assigns the real session.
                                    WorkFlowMode wWorkFlowMode = WorkFlowMode.None;

                                    bool wLoadStudyAccordingToConfiguration = LoadImagesRequired(wForm);
                                    // A real PACS session is allocated when PACS is
                                    // single-session, when images must load for this form, or when
                                    // the GUI configuration allocates sessions on study loading.
                                    // Otherwise the form gets the non-integrated ID and no pool
                                    // session.
                                    if (IsMultiSessionSupported == false || wLoadStudyAccordingToConfiguration || GUIConfiguration.getInstance().AllocatePACSSessionOnStudyLoading)
                                    {
                                        if (isMaxNumberOfSessionsReached())
                                        {
                                            //Cannot allocate a session.
                                            //Abort form data load.
                                            wForm.AbortLoadData();
                                            // Returning here leaves no dictionary entry for the
                                            // form and skips clearing the two PACS-reported
                                            // strings at the end.
                                            return;
                                        }
                                        wSessionID = PACSSessionPool.GetSession();
                                        wWorkFlowMode = getWorkFlowMode(wForm);

                                        // Both dictionaries are filled together so a session ID
                                        // maps back to its form. LastCurrentSessionID keeps the
                                        // session that was active before this form.
                                        mFormToSessionDict.Add(wForm, new SessionDetails() { SessionID = wSessionID, LastCurrentSessionID = mCurrentSessionID, WorkFlowMode = wWorkFlowMode });
                                        mSessionToFormDict.Add(wSessionID, wForm);

                                        // Only pooled sessions are counted; the non-integrated
                                        // branch below leaves OpenPACSSessions unchanged.
                                        OpenPACSSessions++;
                                    }
                                    else
                                    {
                                        wSessionID = NON_INTEGRATED_SESSION_ID;
                                        mFormToSessionDict.Add(wForm, new SessionDetails() { SessionID = wSessionID, LastCurrentSessionID = mCurrentSessionID, WorkFlowMode = WorkFlowMode.None });
                                    }

                                    // PACS is told which session is active. mCurrentSessionID
                                    // changes only on success, so a failure leaves the previously
                                    // active session current.
                                    SetActiveSessionIdResult result = SetPACSActiveSessionId(wSessionID, wWorkFlowMode);

                                    if (result == SetActiveSessionIdResult.Success)
                                    {
                                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "IntegrateLoadedFormWithPacs - SetPACSActiveSessionId returned Success.");
                                        mCurrentSessionID = wSessionID;
                                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, string.Format("IntegrateLoadedFormWithPacs - mCurrentSessionID = {0}.", mCurrentSessionID));
                                    }
                                    else
                                    {
                                        // Each failure shows its own message: too many PACS
                                        // instances, a modal dialog open in PACS, or a general
                                        // load failure.
                                        if (result == SetActiveSessionIdResult.FailedMaximumPacsInstances)
                                        {
                                            Controls.MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED_MAX_NUMBER_OF_SESSIONS);
                                        }
                                        else if (result == SetActiveSessionIdResult.FailedModalDialogOpened)
                                        {
                                            Controls.MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED_MODAL_DIALOG);
                                        }
                                        else
                                        {
                                            Controls.MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED);
                                        }

                                        //Abort form data load.
                                        wForm.AbortLoadData();
                                        // On failure the form's data load is aborted, while the
                                        // dictionary entries and counter added above remain in
                                        // place.
                                        return;
                                    }

                                    CheckIfPACSAlive();
                                    // The study is shown only when PACS has not just reported a
                                    // shown study; otherwise the booking is stored without asking
                                    // PACS to show it.
                                    if (mStudyShownFromPACS == "")
                                    {
                                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mStudyShownFromPACS == ''");

                                        if (wLoadStudyAccordingToConfiguration)
                                        {
                                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "In mSTudyShownFromPACS == '' - mAutomaticallyLoadImages == true");
                                            if (wConferenceKey > 0)
                                            {
                                                // Same presentation key and read-only rule as the
                                                // existing-session path above, e.g. "12bA7".
                                                SetPresentationContext(wConferenceKey.ToString() + "b" + wBooknr, wConferneceName, (wIsPresentation || !wShouldSavePresentationChanges));
                                            }
                                            ShowStudyInPACS(ref wBooknr, ref wPatientID, wIssuerOfPidKey, ref wIsReadOnly, wForm.AutoLoadPACSStudy, wForm);
                                            HandleSynchronizeLinkStudy(wForm, wBooknr, wPatientID, wIssuerOfPidKey);
                                        }
                                        else
                                        {
                                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mAutomaticallyLoadImages == true");
                                            // As above, an empty accession makes the next call for
                                            // this form try again.
                                            wBooknr = "";
                                        }
                                    }
                                    mFormToSessionDict[wForm].AccessionNumber = wBooknr;
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "OpenPACSSessions++ == " + OpenPACSSessions);
                                }
                            }
                            else
                            {
                                if (mStudyHistoryFromPACS == wBooknr)
                                {
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "Else for 'mStudyHistoryFromPACS != wBooknr || (mFormToSessionDict.ContainsKey(wForm) && mFormToSessionDict[wForm].AccessionNumber != wBooknr))', Adding to ignore list");
                                    // In this branch the form's booking equals the study PACS last
                                    // reported, so the form is ignored from now on and cannot save
                                    // or close that study on behalf of another form.
                                    mFormIgnoreList.Add(wForm); // Add it to avoid saving by another form
                                }
                            }
                            // Both PACS-reported values apply to one form load only and are reset
                            // after every form handled on this path.
                            mStudyHistoryFromPACS = "";
                            mStudyShownFromPACS = "";
                        }
                        else
                        {
                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mFormIgnnoreList contain form");
                        }
                    }
                    else
                    {
                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "IntegrateLoadedFormWithPacs - Non integrated session.");
                        // Forms outside the relevant types get only the FormClosed handler and a
                        // single non-integrated entry, the first time they are seen.
                        DataWindowViewers.ContextAwareForm wForm = aRISForm as DataWindowViewers.ContextAwareForm;
                        if (!mFormToSessionDict.ContainsKey(wForm))
                        {
                            EventHelper.RegisterEvent(wForm, "FormClosed", new System.Windows.Forms.FormClosedEventHandler(aForm_FormClosed));
                            mFormToSessionDict.Add(wForm, new SessionDetails() { SessionID = NON_INTEGRATED_SESSION_ID, LastCurrentSessionID = mCurrentSessionID, WorkFlowMode = WorkFlowMode.None });

                            // Non-integrated forms still tell PACS which session is active.
                            // mCurrentSessionID changes only when PACS supports multiple sessions,
                            // so in single-session mode the real session stays current.
                            SetActiveSessionIdResult result = SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID, WorkFlowMode.None);

                            if (result == SetActiveSessionIdResult.Success)
                            {
                                Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "IntegrateLoadedFormWithPacs - SetPACSActiveSessionId returned Success.");
                                if (IsMultiSessionSupported)
                                {
                                    mCurrentSessionID = NON_INTEGRATED_SESSION_ID;
                                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, string.Format("IntegrateLoadedFormWithPacs - mCurrentSessionID = {0}.", mCurrentSessionID));
                                }
                            }
                            else
                            {
                                // This branch has no separate message for the maximum-instances
                                // result, so that result shows the general load failure text.
                                if (result == SetActiveSessionIdResult.FailedModalDialogOpened)
                                {
                                    Controls.MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED_MODAL_DIALOG);
                                }
                                else
                                {
                                    Controls.MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED);
                                }

                                // abort form data load.
                                wForm.AbortLoadData();
                                // The data load is aborted while the entry added to
                                // mFormToSessionDict stays in place.
                                return;
                            }
                        }
                    }
                }
                else
                {
                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "mIntegrated == false");
                }
            }
            catch(Exception wEx)
            {
                // Logging here is the only trace of any failure in this method; the caller
                // proceeds as if integration succeeded.
                Velneto.LandeTor.Logging.Logger.Log(Velneto.LandeTor.Logging.MessageCodes.OTHER_OS_MESSAGES, "RISFormLoad - caught exception: " + wEx);
            }
        }

        /// <summary>
        /// Checks if RIS should close all its studies and the call the PACS configured [CloseOnBeforeStudyOpen] workflow before the following action.
        /// </summary>
        /// <param name="aCAF">Currently active RIS form</param>
        /// <returns>True if the study load may continue, else - False</returns>
        public bool IsFocusingCurrentStudy(DataWindowViewers.ContextAwareForm aCAF)
        {
            // The default is to allow loading; only a confirmed mismatch with the user answering
            // No returns false.
            bool wLoad = true;

            // The comparison runs only when RIS is the initiator, the helper has started, the PACS
            // API version is above 1, the form is relevant, it requires images, and the user holds
            // the PACS out-of-context warning permission. In every other case the load is allowed.
            if (mRISInitiator && bHelperStarted && APIVersion > 1 && FormTypeIsRelevant(aCAF) && LoadImagesRequired(aCAF) &&
                Login.AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Diagnose.PACSOutOfContextWarning") == Login.AuthLevelEnum.ACCESS_ALLOWED)
            {
                // A form with no session entry has nothing to compare, so the load is allowed.
                if (aCAF == null || !mFormToSessionDict.ContainsKey(aCAF))
                {
                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "IsFocusingCurrentStudy: " + ((aCAF == null)?"aCAF is null":"!mFormToSessionDict.ContainsKey(aCAF)"));
                    wLoad = true;
                }
                else
                {
                    try
                    {
                        // The stored accession is what RIS expects PACS to show. The issuer is
                        // resolved only when issuer comparison is enabled and is empty otherwise.
                        string wRISBookingNr = mFormToSessionDict[aCAF].AccessionNumber;
                        string wRISBookingIssuer = bIncludeIssuer ? GetIssuer(aCAF.CurrentContext.IssuerOfPidKey) : string.Empty;

                        // For manual load, replace the real booking nr with the manual load booking nr
                        if (mFormToSessionDict.ContainsKey(aCAF) && mFormToSessionDict[aCAF].SessionHasManualLoad)
                        {
                            // For a manual load, the booking is recomputed from the form's SPS. It
                            // uses the loaded SPS detail when present, matched by ID or else the
                            // first row, and otherwise fetches the SPS from the data store. With
                            // SPSID 0, the stored accession is kept.
                            if (aCAF.CurrentContext.SPSID != 0)
                            {
                                if (aCAF.CurrentContext.DSC.spsDetail != null && aCAF.CurrentContext.DSC.spsDetail.SPS.Count > 0)
                                {
                                    Datastore.WebReference.SPSDetail.SPSRow aSPSRow = aCAF.CurrentContext.DSC.spsDetail.SPS.FindBySPS_ID(aCAF.CurrentContext.SPSID);
                                    if (aSPSRow == null)
                                    // The ID that was handed over , was not the SPSID of the SPSR. single wSPSR is the only option left.
                                    {
                                        aSPSRow = aCAF.CurrentContext.DSC.spsDetail.SPS[0];
                                    }
                                    wRISBookingNr = getBooknr(aSPSRow);
                                }
                                else
                                {
                                    Datastore.WebReference.DataSetContainer wDSC = Datastore.RISDataStore.getInstance().getSPSDetails(aCAF.CurrentContext.SPSID);
                                    wRISBookingNr = getBooknr(wDSC.spsDetail.SPS[0]);
                                }
                            }
                        }

                        string wActualBookingNr = string.Empty;
                        string wActualPatientID = string.Empty;
                        string wActualIssuerOfPid = string.Empty;
                        // PACS fills these by ref with the booking, patient ID and issuer of its
                        // active session or sessions.
                        GetActiveSessionDetails(ref wActualBookingNr, ref wActualPatientID, ref wActualIssuerOfPid);

                        // When PACS reports nothing for all three fields, there is no active study
                        // to conflict with, so the load is allowed.
                        if (string.IsNullOrEmpty(wActualBookingNr) && string.IsNullOrEmpty(wActualPatientID) && string.IsNullOrEmpty(wActualIssuerOfPid))
                        {
                            wLoad = true;
                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "IsFocusingCurrentStudy: current active session's acc#,pid,issuer are all empty");
                        }
                        else
                        {
                            char[] wFieldsSeperatorChars = { ';', '|' }; //this is because getActiveSessionDetails returns ';' on failure so we could assume a multiple study scenario. but this result only means there is no active study in the sessions list of PACS
                            bool wIgnoreCase = true;

                            // The three lists are split on the same separators and are read by the
                            // same index, so entry i of each list describes the same PACS study.
                            string[] wActualBookingNrArr = wActualBookingNr.Split(wFieldsSeperatorChars);
                            string[] wActualPatientIDArr = wActualPatientID.Split(wFieldsSeperatorChars);
                            string[] wActualIssuerOfPidArr = wActualIssuerOfPid.Split(wFieldsSeperatorChars);

                            wLoad = false;//by default we don't wish no comply

                            // The loop stops at the first PACS entry whose booking matches,
                            // case-insensitively, with patient ID and issuer also required to
                            // match only when those checks are enabled. Example: booking "A1|B2"
                            // and PID "P1|P2" against RIS booking "b2" and PID "P2" match at index
                            // 1, so the load is allowed.
                            for (int i = 0; !wLoad && i < wActualBookingNrArr.Length; i++)
                            {
                                if (string.Compare(wActualBookingNrArr[i], wRISBookingNr, wIgnoreCase) == 0 &&
                                    (!bUsePIDMethods || string.Compare(wActualPatientIDArr[i], aCAF.CurrentContext.PatientID, wIgnoreCase) == 0) &&
                                    (!bIncludeIssuer || string.Compare(wActualIssuerOfPidArr[i], wRISBookingIssuer, wIgnoreCase) == 0))
                                {
                                    wLoad = true;
                                }
                            }

                            if (!wLoad)
                            {
                                // On a mismatch the user decides: Yes continues the load and No
                                // stops it. The result is logged with both sides of each field.
                                wLoad = (DialogResult.Yes == MessageBox.Show("The active studies in RIS and in PACS mismatch." + Environment.NewLine +
                                    "In case multiple PACS sessions are opened, you may be reporting on the wrong study/patient." + Environment.NewLine +
                                    "Are you sure you want to continue?", "Warning: possible patient mismatch", MessageBoxButtons.YesNo, MessageBoxIcon.Warning));

                                Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, string.Format("IsFocusingCurrentStudy: Warning message approval result is {0} for:\n" +
                                    "Acc '{1}' vs '{2}'\n" + "PID '{3}' vs '{4}'\n" + "Issuer '{5}' vs '{6}'",
                                    wLoad, wRISBookingNr, wActualBookingNr, aCAF.CurrentContext.PatientID, wActualPatientID,
                                    GetIssuer(aCAF.CurrentContext.IssuerOfPidKey), wActualIssuerOfPid));
                            }
                        }
                    }
                    catch(Exception wEx)
                    {
                        Logging.Logger.Log(Logging.MessageCodes.OTHER_OS_MESSAGES, "IsFocusingCurrentStudy Exception: " + wEx);
                        // Any failure during the comparison, such as a lookup or an index beyond a
                        // shorter PID or issuer list, allows the load rather than blocking the
                        // user.
                        wLoad = true;
                    }
                }
            }
            else
            {
                wLoad = true;
            }

            return wLoad;
        }

        /// <summary>
        /// Checks if RIS is allowed to close.
        /// Allowed when:
        ///     1. RIS did not initiate CloseRIS action or 
        ///     2. PACS called CloseRis. This condition is true when connection to PACS is not alive.
        /// Not allowed when:
        ///     1. RIS initiated the closing of RIS and PACS has to close.
        /// </summary>
        /// <returns>True if the RIS is allowed to close</returns>
        public bool CanCloseRis()
        {
            // RIS may close by default; it is blocked only while the helper is started, the PACS
            // channel is open, and PACS has not signalled that it is exiting. Example: an opened
            // channel with mPacsExiting false returns false.
            bool wCan = true;
            if (bHelperStarted)
            {
                if ((pacs as System.ServiceModel.ICommunicationObject).State == System.ServiceModel.CommunicationState.Opened)
                {
                    if (!mPacsExiting)
                        wCan = false;
                }
            }
            return wCan;
        }
        #endregion Flow functions

        #region Event handling functions
        /// <summary>
        /// This function acts upon every change in the number of open pacs sessions
        /// It is rasied from PARIS every time the number of open sessions changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BasePARIS_NumberOfPACSSessionsChanged(Object sender, EventArgs e)
        {
            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "BasePARIS_NumberOfPACSSessionsChanged called. OpenPACSSessions = " + OpenPACSSessions + " mIntMode = " + mIntMode.ToString());

            // A negative count is clamped to zero so the checks below treat it as no open
            // sessions.
            if (OpenPACSSessions < 0)
                OpenPACSSessions = 0;

            // While any PACS session is open, every mode menu item and state button is disabled,
            // so the integration mode cannot change under live sessions.
            if (OpenPACSSessions != 0)
            {
                mAutoPACSIntegration.Enabled = false;
                mManualPACSIntegration.Enabled = false;
                mRISActionDrivenPACSIntegration.Enabled = false;

                // Only the RIS-action-driven tool is checked for null; the auto and manual tools
                // are used directly.
                if (mRISActionDrivenPACSStateButtonTool != null)
                    mRISActionDrivenPACSStateButtonTool.SharedProps.Enabled = false;
                mManualPACSStateButtonTool.SharedProps.Enabled = false;
                mAutoPACSStateButtonTool.SharedProps.Enabled = false;
            }
            else
            {
                mAutoPACSStateButtonTool.SharedProps.Enabled = true;
                mManualPACSStateButtonTool.SharedProps.Enabled = true;
                if (mRISActionDrivenPACSStateButtonTool != null)
                    mRISActionDrivenPACSStateButtonTool.SharedProps.Enabled = true;

                if (mRISActionDrivenPACSStateButtonTool != null)
                    mRISActionDrivenPACSStateButtonTool.SharedProps.Enabled = true;
                mManualPACSStateButtonTool.SharedProps.Enabled = true;
                mAutoPACSStateButtonTool.SharedProps.Enabled = true;

                // With no sessions open, each menu item is checked when it is the current mode and
                // disabled so that it cannot be re-selected. Example: in Manual mode the manual
                // item is checked and disabled, while auto and RIS-action-driven are enabled and
                // unchecked.
                mAutoPACSIntegration.Enabled = !(mIntMode == IntegrationMode.Auto);
                mAutoPACSIntegration.Checked = mIntMode == IntegrationMode.Auto;
                mAutoPACSStateButtonTool.Checked = mIntMode == IntegrationMode.Auto;
                mManualPACSIntegration.Enabled = !(mIntMode == IntegrationMode.Manual);
                mManualPACSIntegration.Checked = mIntMode == IntegrationMode.Manual;
                mManualPACSStateButtonTool.Checked = mIntMode == IntegrationMode.Manual;
                mRISActionDrivenPACSIntegration.Enabled = !(mIntMode == IntegrationMode.RISActionDriven);
                mRISActionDrivenPACSIntegration.Checked = mIntMode == IntegrationMode.RISActionDriven;
                if (mRISActionDrivenPACSStateButtonTool != null)
                    mRISActionDrivenPACSStateButtonTool.Checked = mIntMode == IntegrationMode.RISActionDriven;
            }
        }

        /// <summary>
        /// Called when a RISForm is saved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void aForm_DataCommitted(object sender, EventArgs e)
        {
            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted begin. Called by: " + sender.GetHashCode() + " of type: " + sender.GetType().Name);
            // Saves are ignored while integration is off or RIS is not the initiator.
            if (mIntMode == IntegrationMode.None)
            {
                Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted - mIntMode == IntegrationMode.None");
            }
            else if (mRISInitiator == true)
            {
                Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted - RIS initiated close with changes");
                DataWindowViewers.ContextAwareForm wForm = sender as DataWindowViewers.ContextAwareForm; // Reported-studies Forms.
                DataWindowViewers.ContextAwareFormSavedEventArgs wE = e as DataWindowViewers.ContextAwareFormSavedEventArgs;
                if (wE != null)
                {
                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "wE.WebMethod == " + wE.WebMethod);
                }
                // Saves reported with web method "Async" do not close the PACS study; only other
                // saves continue.
                if ((wE != null) && (wE.WebMethod == "Async"))
                {
                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted - Async found. returning.");
                }
                else
                {
                    if (wForm == null)
                    {
                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted - wForm == null");
                        wForm = sender as DataWindowViewers.ContextAwarePresentation;
                    }
                    if (wForm != null)
                    {
                        // Only forms set to close their study on save take part; for others the
                        // PACS session stays open after saving.
                        if (wForm.CloseStudyOnSaveAutomatically)
                        {
                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted - wForm != null");
                            if (mFormToSessionDict.ContainsKey(wForm))
                            {
                                // Non-integrated sessions have no PACS study to close, and nothing
                                // is sent while logging out or when PACS does not answer.
                                if (mFormToSessionDict[wForm].SessionID != NON_INTEGRATED_SESSION_ID)
                                {
                                    if (!LogoutInProgress && CheckIfPACSAlive())
                                    {
                                        decimal wConferenceKey = wForm.CurrentContext.ConferenceKey;
                                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "DataCommited - Before call to mFormToSessionDict[wForm]");
                                        // The booking to close is the accession stored by
                                        // IntegrateLoadedFormWithPacs, not one re-read from the
                                        // form.
                                        string wBooknr = mFormToSessionDict[wForm].AccessionNumber;
                                        Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "DataCommited - After call to mFormToSessionDict[wForm]");
                                        bool wIsPresentation = (wForm is DataWindowViewers.ContextAwarePresentation);
                                        string wAction = "DISMISS";
                                        string wStatus = "DISMISS";
                                        // Presentations dismiss their study. Other forms mark it
                                        // READ, and the status is refined from the save's web
                                        // method and context when the event arguments carry them.
                                        if (!wIsPresentation)
                                        {
                                            wAction = "READ";
                                            wStatus = "READ";
                                            if (wE != null)
                                            {
                                                wStatus = determineStatusFromWebMethod(wE.WebMethod, determineStatusFromContext(wE.Context));
                                            }
                                        }
                                        // As on load, the conference presentation is saved under
                                        // conference key + "b" + booking before the session is
                                        // closed.
                                        if ((wConferenceKey > 0) && SaveConferencePresentation(wForm))
                                        {
                                            SaveCurrentPresentation(wConferenceKey.ToString() + "b" + wBooknr);
                                        }
                                        // These form types close the session on save even when
                                        // configuration does not require images, provided the form
                                        // has a stored booking.
                                        bool wIsJustification = ((wForm is DataWindowViewers.ContextAwareJustification) ||
                                                                 (wForm is DataWindowViewers.ContextAwareDocumentation) ||
                                                                 (wForm is DataWindowViewers.Document.ContextAwareDocumentationTogether) ||
                                                                 (wForm is DataWindowViewers.ContextAwareEditSchduleByOrder) ||
                                                                 (wForm is DataWindowViewers.ContextAwareNewOrderSchedule) ||
                                                                 (wForm is DataWindowViewers.ContextAwareProtocol) ||
                                                                 (wForm is DataWindowViewers.ContextAwareProtocolTogether)) &&
                                                                 (wBooknr != "");

                                        if (LoadImagesRequired(wForm) || wIsJustification)
                                        {
                                            Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted calling SessionClose - wCurrentbooknr = " + wBooknr + " wAction = " + wAction + " wStatus = " + wStatus);
                                            // After closing, the stored accession, manual booking
                                            // and manual flag are cleared, so the next activation
                                            // of this form starts from an empty accession and the
                                            // pending manual load is dropped.
                                            SessionClose(ref wBooknr, ref wAction, ref wStatus);
                                            mFormToSessionDict[wForm].AccessionNumber = "";
                                            mFormToSessionDict[wForm].ManualSessionBookNr = "";
                                            mFormToSessionDict[wForm].SessionHasManualLoad = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A form reaching here without a session entry is only logged and
                                // nothing is closed in PACS.
                                Logging.Logger.Log(Logging.MessageCodes.OTHER_OS_MESSAGES, "aForm_DataCommitted - mFormToSessionDict.ContainsKey(wForm) == false");
                            }
                        }
                    }
                    Logging.Logger.Log(Logging.MessageCodes.PACS_MESSAGE, "aForm_DataCommitted end.");
                }
            }
        }
        #endregion Event handling

    }
}
