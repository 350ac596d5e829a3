/*
 * Connects the RIS study forms with an external PACS: it opens studies in the PACS, configures the
 * PACS session from a form's action parameters, and handles the PACS session-end callbacks in the
 * RIS. ShowStudyInPACS sends ConfigureSessionMode first and then picks a show or locate call based
 * on configuration and the API version that CheckAvailableAPI detected by probing. If a newer call
 * fails with a parameter-count mismatch, it falls back to the oldest call. At session end,
 * HandlePreSessionClose runs validation, then hold handling, then saving, and reports the outcome
 * to the PACS. HandleSessionClose and HandleCreateAndSignReportComplete then close the form or
 * advance to the next study. These handlers share mAPIVersion, mRISInitiator (cleared while a
 * handler runs and restored in finally), mRoleChangingInProcess, mPacsExiting and the form/session
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Views;
using WebReference = Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Utils
{
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        #region Public methods

        /// <summary>
        /// Determines whether presentation changes of the form are to be saved
        /// </summary>
        /// <param name="caf">context aware form</param>
        /// <returns>Returns true if presentation changes are to be saved.</returns>
        private bool SaveConferencePresentation(Main_Components.DataWindowViewers.ContextAwareForm caf)
        {
            // Starts as false. While mPreventSetPresentationContext is set, the result stays false
            // for every form. Only presentation and diagnose forms carry the flag, so any other
            // form type also yields false.
            bool savePresentationChanges = false;
            if (!mPreventSetPresentationContext)
            {
                if (caf is Main_Components.DataWindowViewers.ContextAwarePresentation)
                {
                    savePresentationChanges = (caf as Main_Components.DataWindowViewers.ContextAwarePresentation).SavePresentationChanges;
                }
                else if (caf is Main_Components.DataWindowViewers.ContextAwareDiagnose)
                {
                    savePresentationChanges = (caf as Main_Components.DataWindowViewers.ContextAwareDiagnose).SavePresentationChanges;
                }
            }
            return savePresentationChanges;
        }

        /// <summary>
        /// Called from the RIS (Button- RisPacsSend) to put a selected study into a selected PACS E.g. (RIS Study list viewer)
        /// </summary>
        /// <param name="aBooknr">bookingnumber</param>
        /// <param name="aPID">patient id</param>
        /// <param name="aIssuerKey">issue</param>
        /// <param name="aAutoLoad">flag that controls behavior load/locate, use only for back compatibility</param>
        /// <param name="wCAF">main RIS form</param>
        public int ShowStudyInPACS(ref string aBooknr, ref string aPID, decimal aIssuerKey, ref bool aReadingMode, bool aAutoLoad, Main_Components.DataWindowViewers.ContextAwareForm wCAF)
        {
            #region code starts
            int wResult;
            try
            {
                // Sent before any show or locate request so the PACS has the session parameters
                // first. An exception here lands in the catch below and counts as a failed load.
                ConfigureSessionMode(wCAF);

                // Only the configured value "P" selects the combined path, and only with a real
                // booking number (not "" or "0"). Example: booking "1234" and patient "P55" are
                // sent as the single identifier "1234\P55".
                String wBookingAndPatientID = ((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).getString("PACSOneClickMarkedStudies", "N");
                if ((wBookingAndPatientID == "P") && (aBooknr != "") && (aBooknr != "0"))
                {
                    string PatID = aBooknr + "\\" + aPID;
                    Logger.Log(124935, string.Format("ShowStudyInPACS - CallingSessionShowStudy with PatientID. BooknrPatientID = {0}, ReadingMode = {1}", PatID, aReadingMode));
                    wResult = SessionShowStudy(ref PatID, ref aReadingMode);
                }
                else if (APIVersion == 0 || (aAutoLoad && !bUsePIDMethods))
                {
                    // support older PACS api
                    Logger.Log(124935, "ShowStudyInPACS - Calling SessionShowStudy. wBooknr = " + aBooknr + " wReadingMode = " + aReadingMode.ToString());
                    // Used when the API version is 0, or when autoload is requested without PID
                    // methods. Both values go by ref, so the PACS can write back into the caller's
                    // aBooknr and aReadingMode.
                    wResult = SessionShowStudy(ref aBooknr, ref aReadingMode);
                }
                else
                {
                    // PID and issuer stay empty unless bUsePIDMethods is set, and the issuer also
                    // needs bIncludeIssuer. The PACS receives empty strings for whatever is not
                    // enabled.
                    string PID = string.Empty;
                    string issuer = string.Empty;

                    if (bUsePIDMethods)
                    {
                        PID = aPID;
                        if (bIncludeIssuer)
                        {
                            issuer = GetIssuer(aIssuerKey);
                        }
                    }

                    // aAutoLoad chooses between loading the study and only locating the patient.
                    if (aAutoLoad)
                    {
                        Logger.Log(124935, string.Format("ShowStudyInPACS - Calling SessionShowStudyWithPID. Booknr = {0}, PID = {1}, Issuer = {2}, ReadingMode = {3}", aBooknr, PID, issuer, aReadingMode));
                        wResult = SessionShowStudyWithPID(aBooknr, PID, issuer, aReadingMode);
                    }
                    else
                    {
                        Logger.Log(124935, string.Format("ShowStudyInPACS - Calling LocatePatient. Booknr = {0}, PID = {1}, Issuer = {2}, ReadingMode = {3}", aBooknr, PID, issuer, aReadingMode));
                        // LocatePatient takes the reading mode as 1 or 0 rather than a bool. The
                        // local int is not copied back into aReadingMode, while aBooknr still goes
                        // by ref.
                        int readingMode = aReadingMode ? 1 : 0;

                        wResult = LocatePatient(ref aBooknr, ref PID, ref issuer, ref readingMode);
                    }
                }
            }
            catch (Exception wE)
            {
                Logger.Log(124936, "ShowStudyInPACS Exception: " + wE);
                // While the PACS is exiting, failures return -1 without a message box.
                if (!mPacsExiting)
                {
                    // A TargetParameterCountException in the exception text means the PACS method
                    // was called with the wrong number of arguments. The retry is only considered
                    // when a newer-API call was attempted: version above zero and not the
                    // autoload-without-PID case.
                    if (APIVersion > 0 && (!aAutoLoad || bUsePIDMethods) && wE.ToString().Contains("System.Reflection.TargetParameterCountException"))
                    {
                        Logger.Log(124935, "ShowStudyInPACS - Detected mismatching API. fallback to ver=0. calling SessionShowStudy");

                        // The previous version is kept so it can be restored if the retry also
                        // fails. On success mAPIVersion stays 0, so later calls that consult it
                        // use the oldest API.
                        int prevAPIVersion = mAPIVersion;
                        mAPIVersion = 0;
                        try
                        {
                            wResult = SessionShowStudy(ref aBooknr, ref aReadingMode);
                        }
                        catch (Exception e)
                        {
                            Logger.Log(124936, string.Format("ShowStudyInPACS Exception2 after fallback (from ver {0}) to SessionShowStudy: {1}", prevAPIVersion, e));

                            wResult = -1;
                            mAPIVersion = prevAPIVersion;
                            r2Common.Controls.MessageBoxCS.Show("Could not load study in PACS", "PACS Integration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        wResult = -1;
                        r2Common.Controls.MessageBoxCS.Show("Could not load study in PACS", "PACS Integration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    wResult = -1;
                }
            }
            // Holds the PACS call's return value, or -1 after any failure handled above.
            return (wResult);
            #endregion
        }
        #endregion

        /// <summary>
        /// DO NOT USE!!! exists to preserver backward compatability
        /// in case at this point PACS is no more responding try to use derived status
        /// </summary>
        private string determineStatusFromContext(Main_Components.DataWindowViewers.RISContext wContext)
        {
            // Loads the status lookup table, finds the row for the context's StatusKey and maps
            // its DICOM status to a display word. Example: "SIGNED 2" gives "Approved" and
            // "DICTATED" gives "Recorded". Unlisted values pass through unchanged. A missing row
            // or a null DICOM status returns "".
            string status = "";
            WebReference.Status wStatusTable = new WebReference.Status();
            RISDataStore.getInstance().loadLookupTable(wStatusTable);
            WebReference.Status.STATUSRow wStatusRow = wStatusTable.STATUS.FindBySTATUS_KEY(wContext.StatusKey);
            if (wStatusRow != null && !wStatusRow.IsDICOM_STATUSNull())
            {
                switch (wStatusRow.DICOM_STATUS)
                {
                    case "COMPLETED":
                        status = "Completed";
                        break;
                    case "DICTATED":
                        status = "Recorded";
                        break;
                    case "TRANSCRIBED":
                        status = "Transcribed";
                        break;
                    case "APPROVED":
                        status = "Approved";
                        break;
                    case "SIGNED 1":
                        status = "Approved";
                        break;
                    case "SIGNED 2":
                        status = "Approved";
                        break;
                    case "SIGNED 3":
                        status = "Approved";
                        break;
                    default:
                        status = wStatusRow.DICOM_STATUS;
                        break;
                }
            }

            return status;
        }

        /// <summary>
        /// DO NOT USE!!! exists to preserver backward compatability
        /// Determines for older version what status should webservice set to the study in RIS
        /// </summary>
        /// <param name="aWebmethod">ext reporting actions from pacs</param>
        /// <param name="aPreviousStatus">after save in pacs, derived status</param>
        private string determineStatusFromWebMethod(string aWebmethod, string aPreviousStatus)
        {
            // Every signing stage and approval map to "Approved", and dictation maps to
            // "Recorded". "studyUpdated" and any unlisted method keep aPreviousStatus. Example:
            // ("reportSigned2", "Completed") gives "Approved", while ("studyUpdated", "Completed")
            // gives "Completed".
            string status = "";

            switch (aWebmethod)
            {
                case "studyUpdated":
                    status = aPreviousStatus;
                    break;
                case "reportSigned1":
                    status = "Approved";
                    break;
                case "reportSigned2":
                    status = "Approved";
                    break;
                case "reportSigned3":
                    status = "Approved";
                    break;
                case "reportApproved":
                    status = "Approved";
                    break;
                case "reportDictated":
                    status = "Recorded";
                    break;
                default:
                    status = aPreviousStatus;
                    break;
            }

            return status;
        }

        /// <summary>
        /// Determines what version of the protocol we support
        /// </summary>
        private void CheckAvailableAPI()
        {
            Logger.Log(124935, "CheckAvailableAPI called.");

            // Probes from newest to oldest. Each probe signals absence by throwing, so a version
            // is assigned only after its probe returns normally. If both probes throw, the result
            // is version 0.
            try
            {
                isAPIVersion2Available();
                mAPIVersion = 2;
            }
            catch (Exception)
            {
                try
                {
                    IsNewSessionAvailable();
                    mAPIVersion = 1;
                }
                catch (Exception)
                {
                    mAPIVersion = 0;
                }
            }
        }

        /// <summary>
        /// determines if pacs external supports interface version 2
        /// </summary>
        private void isAPIVersion2Available()
        {
            // The finally block logs the elapsed ticks even when the probe throws. The exception
            // itself is not caught here and reaches CheckAvailableAPI.
            int start = Environment.TickCount;

            if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper isAPIVersion2Available started,0"));

            try
            {
                // Asks the PACS through IsFunctionSupported about GetActiveSessionDetails.
                // Availability is decided by whether DoExternalAction and int.Parse complete
                // without throwing, not by the number returned.
                object[] parms = new object[] { "GetActiveSessionDetails" };
                RisExternalMessage risMessage = new RisExternalMessage("IsFunctionSupported", parms);

                int lngAnswer = int.Parse(pacs.DoExternalAction(ref risMessage).ToString());
            }
            finally
            {
                int end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper isAPIVersion2Available ended,{0}", end - start));
            }
        }

        /// <summary>
        /// When saveRequired is set, runs validation, then hold handling, then the save, stopping
        /// at the first failure. The finally block always reports result, msgType ("Validation",
        /// "Save", "Exception", or empty on success) and message to the PACS through
        /// PreSessionCloseComplete, including after an early return or an exception.
        /// </summary>
        private void HandlePreSessionClose(Main_Components.DataWindowViewers.ContextAwareForm caf, bool saveRequired, bool changeToPendingStatus, decimal RISStatusKey, bool reportExpected, string PACSAction, string PACSStatus, string PACSStatusDisplayName)
        {
            Logger.Log(124935, "HandlePreSessionClose");
            #region code starts
            bool result = true;
            string msgType = string.Empty;
            string message = string.Empty;
            try
            {
                // mRISInitiator is cleared for the duration of the handling and set back to true
                // in finally.
                mRISInitiator = false;
                r2Common.Utils.GuiHelper.HideWithLoadingScreen(caf);

                #region Handle save
                if (saveRequired)
                {
                    string err = string.Empty;

                    #region Validation
                    // On a validation failure the early return still passes through finally, which
                    // reports false with the validation text.
                    if (!ValidateStudy(caf, changeToPendingStatus, RISStatusKey, reportExpected, out err))
                    {
                        result = false;
                        msgType = "Validation";
                        message = err;
                        Logger.Log(124935, "HandlePreSessionClose ValidateStudy: " + err);
                        return;
                    }
                    #endregion Validation

                    #region Handle Hold

                    // The configuration applies only when a pending status was requested. The
                    // first HoldHelper flag is true only when both the allow and prompt settings
                    // are on. Without a pending change a fixed (false, true) pair is passed.
                    if (changeToPendingStatus)
                    {
                        bool bAllowed = ((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).AllowHoldAcrossStatuses;
                        bool bPrompt = ((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).PromptOnHoldAcrossStatuses;
                        new Main_Components.Base.ButtonHelpers.HoldHelper(caf, bAllowed && bPrompt, bAllowed).HandleHold();
                    }
                    else
                    {
                        new Main_Components.Base.ButtonHelpers.HoldHelper(caf, false, true).HandleHold();
                    }
                    #endregion Handle Hold

                    #region Save
                    // The detailed save error is only logged; the PACS receives a translated
                    // generic "Save failed".
                    if (!SaveStudyInRIS(caf, changeToPendingStatus, RISStatusKey, reportExpected, PACSAction, PACSStatus, PACSStatusDisplayName, out err))
                    {
                        result = false;
                        msgType = "Save";
                        message = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Save failed");
                        Logger.Log(124935, "HandlePreSessionClose SaveStudyInRIS: " + err);
                        return;
                    }
                    #endregion Save
                }
                #endregion Handle save
            }
            catch (Exception e)
            {
                Logger.Log(124936, "HandlePreSessionClose exception: " + e.ToString());
                // Clearing the flag means the role-change completion in HandleSessionClose is
                // skipped unless the flag is set again.
                mRoleChangingInProcess = false;
                result = false;
                msgType = "Exception";
                message = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Save failed");
            }
            finally
            {
                mRISInitiator = true;
                r2Common.Utils.GuiHelper.RemoveLoadingScreen(caf);

                // return values to PACS
                PreSessionCloseComplete(result, ref msgType, ref message);
            }
            #endregion code ends
        }

        /// <summary>
        /// Checks run in this order: an open Link Manager fails at once; linked studies are checked
        /// only when a status change is requested (pending, or a key other than decimal.MinusOne,
        /// which means "no key"); then the form's required fields are checked. An exception returns
        /// false with the full exception text.
        /// </summary>
        private bool ValidateStudy(Main_Components.DataWindowViewers.ContextAwareForm caf, bool changeToPendingStatus, decimal RISStatusKey, bool reportExpected, out string errorMessage)
        {
            Logger.Log(124935, "ValidateStudy");
            errorMessage = string.Empty;
            #region code starts
            try
            {
                if (caf.IsLinkManagerOpened)
                {
                    errorMessage = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Link Manager is still open. You must close it before you can continue with this action");
                    return false;
                }

                // linked study OK to proceed
                if (changeToPendingStatus || RISStatusKey != decimal.MinusOne)
                {
                    List<string> wLinkedAccs = null;
                    // LinkedStudiesOkToProceed writes errorMessage directly, so on false its
                    // message is the one returned.
                    if (!StatusHelper.LinkedStudiesOkToProceed(caf.CurrentContext.PPSKEY, caf.CurrentContext.SPSID, caf.CurrentContext.LinkedID, out errorMessage, out wLinkedAccs))
                    {
                        return false;
                    }
                }

                // validate
                List<string> wMissingValue = caf.ValidateData();
                // Any missing field replaces the message with one generic text; the names of the
                // fields are not included.
                if (wMissingValue.Count > 0)
                {
                    errorMessage = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Fill in all Data Windows required fields");
                }

                // Success is judged only by the message being empty. A message left by
                // LinkedStudiesOkToProceed when it returned true also makes validation fail here.
                if (String.IsNullOrEmpty(errorMessage))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                Logger.Log(124936, "ValidateStudy exception: " + e.ToString());
                return false;
            }
            #endregion code ends
        }

        /// <summary>
        /// Applies exactly one of three status changes to every PPS row: the pending status, an
        /// explicit RISStatusKey, or, with neither, only the report action. It then saves through a
        /// RISDataStore method found by reflection. Returns false with errorMessage set on any
        /// failure.
        /// </summary>
        private bool SaveStudyInRIS(Main_Components.DataWindowViewers.ContextAwareForm caf, bool changeToPendingStatus, decimal RISStatusKey, bool reportExpected, string PACSAction, string PACSStatus, string PACSStatusDisplayName, out string errorMessage)
        {
            Logger.Log(124935, "SaveStudyInRIS");
            errorMessage = string.Empty;
            #region code starts
            try
            {
                // determine which Datastore method to call
                string wDsMethodToCall = "externalReportingStudyUpdated";

                #region Handle pending status
                // The pending key is looked up by its status name. If it is not defined, the
                // method returns false before any row is touched.
                if (changeToPendingStatus)
                {
                    decimal wPendingStatusKey = StatusHelper.GetStatusKeyByStatusName("Pending");
                    if (wPendingStatusKey != decimal.MinusOne)
                    {
                        // STATUS_KEY is read-only in the dataset and is unlocked just for the
                        // write, then locked again. Each row's EXTERNAL_REPORTING_ACTION becomes
                        // "action,status"; for example PACSAction "A" and PACSStatus "B" give
                        // "A,B".
                        caf.CurrentContext.DSC.ppsDetail.PPS.STATUS_KEYColumn.ReadOnly = false;
                        foreach (WebReference.PPSDetail.PPSRow wRow in ((System.Data.DataTable)caf.CurrentContext.DSC.ppsDetail.PPS).Rows)
                        {
                            wRow.STATUS_KEY = wPendingStatusKey;
                            wRow.EXTERNAL_REPORTING_ACTION = String.Format("{0},{1}", PACSAction, PACSStatus);
                        }
                        caf.CurrentContext.DSC.ppsDetail.PPS.STATUS_KEYColumn.ReadOnly = true;
                    }
                    else
                    {
                        Logger.Log(124936, "SaveStudyInRIS - pending status key is not defined");
                        errorMessage = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Pending status key is not defined");
                        return false;
                    }
                }
                else if (RISStatusKey != decimal.MinusOne)
                {
                    // An explicit key is written to every row, and EXTERNAL_REPORTING_ACTION is
                    // left as it was.
                    caf.CurrentContext.DSC.ppsDetail.PPS.STATUS_KEYColumn.ReadOnly = false;
                    foreach (WebReference.PPSDetail.PPSRow wRow in ((System.Data.DataTable)caf.CurrentContext.DSC.ppsDetail.PPS).Rows)
                    {
                        wRow.STATUS_KEY = RISStatusKey;
                    }
                }
                else
                {
                    // Without a status change the status keys stay as they are. When a report is
                    // expected, every row's action is set to the translated "Pending Draft".
                    if (reportExpected)
                    {
                        foreach (WebReference.PPSDetail.PPSRow wRow in ((System.Data.DataTable)caf.CurrentContext.DSC.ppsDetail.PPS).Rows)
                        {
                            wRow.EXTERNAL_REPORTING_ACTION = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Pending Draft");
                        }
                    }
                }
                #endregion Handle pending status

                // save
                System.Reflection.MethodInfo wMethodToCall = typeof(RISDataStore).GetMethod(wDsMethodToCall);
                if (wMethodToCall != null)
                {
                    // SaveForExternalReporting fills errorMessage itself, and its text is returned
                    // unchanged.
                    if (!caf.SaveForExternalReporting(caf.CurrentContext.DSC, wMethodToCall, out errorMessage))
                    {
                        // message returned by SaveForExternalReporting
                        return false;
                    }
                }
                else
                {
                    // A missing method name becomes an exception, which the catch below turns into
                    // false with the exception text.
                    throw new Exception("Web method is not found");
                }
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                Logger.Log(124936, "SaveStudyInRIS exception: " + e.ToString());
                return false;
            }
            #endregion code ends
        }

        /// <summary>
        /// Closes the RIS form after the PACS session ends, or moves to the next study in worklist
        /// mode. The finally block restores mRISInitiator, resets SessionClosing for the form's
        /// session entry and removes the loading screen. After that, in single-session mode, it
        /// completes a pending role-group change.
        /// </summary>
        private void HandleSessionClose(Main_Components.DataWindowViewers.ContextAwareForm caf, bool bIsWorklist)
        {
            Logger.Log(124935, "HandleSessionClose");
            #region code starts
            try
            {
                mRISInitiator = false;
                r2Common.Utils.GuiHelper.HideWithLoadingScreen(caf);

                // PACS context launch don't close study
                if (caf is Main_Components.DataWindowViewers.ContextAwareBlindRead && !((caf as Main_Components.DataWindowViewers.ContextAwareBlindRead)).CloseStudyOnSaveAutomatically)
                {
                    // A blind-read form with automatic close turned off stays open. This return,
                    // like the one in the catch, still runs finally but skips the single-session
                    // block at the end.
                    return;
                }

                #region Close Worklist
                // If the form's Tag holds a message-box form, the Tag is cleared first and that
                // form is then closed.
                if (caf.Tag != null)
                {
                    global::Utils.MessageBoxExLib.MessageBoxExForm wHeldLockForm = caf.Tag as global::Utils.MessageBoxExLib.MessageBoxExForm;
                    if (wHeldLockForm != null)
                    {
                        caf.Tag = null;
                        wHeldLockForm.Close();
                    }
                }
                #endregion Close Worklist

                #region Close RIS
                // The helper is constructed around this button and the instance is not stored;
                // only the button is clicked afterwards.
                Main_Components.WorkItems.ActionButton wButton = new Main_Components.WorkItems.ActionButton()
                {
                    ParentContextForm = caf
                };
                

                // Worklist forms advance to the next study, except during logout, when they are
                // closed like any other form.
                if (bIsWorklist && !LogoutInProgress)
                {
                    new Main_Components.Base.ButtonHelpers.NextHelper(wButton,false, false, true, false, false);
                }
                else
                {
                    new Main_Components.WorkItems.ButtonHelpers.CloseOnAction(wButton);
                }

                wButton.DoClick(wButton, null);
                #endregion Close RIS
            }
            catch (Exception ex)
            {
				mRoleChangingInProcess = false;
                Logger.Log(124936, "HandleSessionClose exception: " + ex.ToString());
                return;
            }
            finally
            {
                mRISInitiator = true;
                // The form may have no session entry, hence the key check before SessionClosing is
                // reset.
                if (mFormToSessionDict.ContainsKey(caf))
                {
                    mFormToSessionDict[caf].SessionClosing = false;
                }

                r2Common.Utils.GuiHelper.RemoveLoadingScreen(caf);
            }
            #endregion code ends

            #region single session support
            // A role change completes only when mRoleChangingInProcess is set and
            // mSessionToFormDict still has entries. The flag is cleared before the call so the
            // completion does not run twice. Errors are only logged.
            if (!IsMultiSessionSupported)
            {
                try
                {
                    if (mRoleChangingInProcess)
                    {
                        if (mSessionToFormDict.Count > 0)
                        {
                            mRoleChangingInProcess = false;
                            RoleGroupChangingComplete();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(124936, "HandleSessionClose exception during role changing : " + ex.ToString());
                }
            }
            #endregion single session support
        }

        /// <summary>
        /// On success, mRISInitiator is cleared while the form is closed; finally sets it true in
        /// either case. On failure, the pending status is reverted and a message is shown: the PACS
        /// text plus a translated suffix, or a fixed text when the PACS sent none. The form is then
        /// closed, or advanced to the next study only when LoadNextStudy is set and the report
        /// succeeded.
        /// </summary>
        private void HandleCreateAndSignReportComplete(Main_Components.DataWindowViewers.ContextAwareBlindRead caf, bool bResult, string sResultType, string sResultText)
        {
            Logger.Log(124935, "CreateAndSignReportComplete");
            #region code starts
            try
            {
                if (bResult)
                {
                    mRISInitiator = false;
                }

                r2Common.Utils.GuiHelper.HideWithLoadingScreen(caf);

                if (!bResult)
                {
                    caf.RevertPendingStatus();
                    if (!string.IsNullOrEmpty(sResultText))
                    {
                        r2Common.Controls.MessageBoxCS.Show(RISShellView.getInstance(), sResultText + Environment.NewLine + r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("The study will be closed."),
                            r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Report Generation Failed"), false);
                    }
                    else
                    {
                        r2Common.Controls.MessageBoxCS.Show(RISShellView.getInstance(), "Report generation action failed. The study will be closed.", r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Report Generation Failed"));
                    }
                }

                // Forced to true so the blind-read check in HandleSessionClose no longer keeps
                // this form open.
                caf.CloseStudyOnSaveAutomatically = true;

                Main_Components.WorkItems.ActionButton wButton = new Main_Components.WorkItems.ActionButton()
                {
                    ParentContextForm = caf
                };

                if ((caf.LoadNextStudy) && (bResult))
                {
                    new Main_Components.Base.ButtonHelpers.NextHelper(wButton, false, false, true, false, false);
                }
                else
                {
                    new Main_Components.WorkItems.ButtonHelpers.CloseOnAction(wButton);
                }

                wButton.DoClick(wButton, null);
            }
            catch (Exception ex)
            {
                Logger.Log(124936, "CreateAndSignReportComplete exception: " + ex.ToString());
                return;
            }
            finally
            {
                mRISInitiator = true;
                r2Common.Utils.GuiHelper.RemoveLoadingScreen(caf);
            }
            #endregion code ends
        }

        private void RoleGroupChangingComplete()
        {
            // Closes all shell tabs when the shell instance exists. It then notifies the role
            // group manager with uncancelled event args and mRoleKey.
            RISShellView rshv = RISShellView.getInstance();
            if (rshv != null)
            {
                rshv.closeAllTabs();
            }
            Permissions.RoleGroupManager.Instance.RoleGroupChangingComplete(null, new System.ComponentModel.CancelEventArgs(false), mRoleKey);
        }

        private IEnumerable<string> getLinkedAccessionNumbers(Main_Components.DataWindowViewers.ContextAwareExternalReportingForm externalReportingForm, string currentAccessionNumber)
        {
            Logger.Log(124935, "getLinkedAccessionNumbers");

            // Where is lazy, so the sequence is enumerated once by the ToArray in the log and
            // again each time the caller iterates it. Example: linked ["A1","A2","A3"] with
            // current "A2" gives A1, A3.
            IEnumerable<string> retVal = externalReportingForm.LinkedStudiesAccessionNumber.Where(accNumber => accNumber != currentAccessionNumber);

            Logger.Log(124935, "getLinkedAccessionNumbers : " + String.Join(",", retVal.ToArray()));

            return retVal;
        }

        private decimal getLinkedID(Main_Components.DataWindowViewers.ContextAwareForm caf)
        {
            Logger.Log(124935, "getLinkedID");

            // -1 is the "no linked study" value for a missing context, dataset or PPS rows, and
            // also for a null LINKED_ID. Only the first PPS row's LINKED_ID is read.
            if (caf.CurrentContext == null || caf.CurrentContext.DSC == null || caf.CurrentContext.DSC.ppsDetail == null ||caf.CurrentContext.DSC.ppsDetail.PPS.Count == 0)
            {
                Logger.Log(124936, "getLinkedID - caf.CurrentContext.DSC == null || caf.CurrentContext.DSC.ppsDetail == null || caf.CurrentContext.DSC.ppsDetail.PPS.Count == 0");
                return Decimal.MinusOne;
            }

            if (caf.CurrentContext.DSC.ppsDetail.PPS[0].IsLINKED_IDNull())
            {
                Logger.Log(124935, "getLinkedID - LinkedID does not exist");
                return Decimal.MinusOne;
            }

            Logger.Log(124935, "getLinkedID - LinkedID = " + caf.CurrentContext.DSC.ppsDetail.PPS[0].LINKED_ID);

            return caf.CurrentContext.DSC.ppsDetail.PPS[0].LINKED_ID;
        }

        private bool IsSynchronizeLinkStudyRequired(Main_Components.DataWindowViewers.ContextAwareForm caf)
        {
            #region code starts
            // check correct mode
            if (r2Common.Utils.ReportingModeHelper.ExternalReportingUser() && caf is Main_Components.DataWindowViewers.ContextAwareExternalReportingForm)
            {
                return true;
            } 
            #endregion code ends

            return false;
        }

        private void HandleSynchronizeLinkStudy(Main_Components.DataWindowViewers.ContextAwareForm caf, string wBooknr, string sPID, decimal wIssuerKey)
        {
            if (IsSynchronizeLinkStudyRequired(caf))
            {
                try
                {
                    // The patient ID is passed through, the issuer is resolved from its key, and
                    // the linked ID may be -1. Any failure is logged, and a message box is shown
                    // unless the PACS is exiting.
                    SynchronizeLinkedStudy(getLinkedAccessionNumbers(caf as Main_Components.DataWindowViewers.ContextAwareExternalReportingForm, wBooknr), sPID, GetIssuer(wIssuerKey), getLinkedID(caf));
                }
                catch(Exception e)
                {
                    #region MessageBox
                    if (!mPacsExiting)
                    {
                        r2Common.Controls.MessageBoxCS.Show("Could not syncronize link study in PACS",
                        "PACS Integration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    #endregion MessageBox

                    Logger.Log(124936, "HandleSynchronizeLinkStudy exception: " + e.ToString());
                }
            }
        }

        public bool IsLoadStudyFormPHAllowed(Main_Components.DataWindowViewers.ContextAwareForm caf)
        {
            #region blacklist forms
            // External reporting, blind read and the three QA audit forms may not load a study.
            // Every other form may.
            if ((caf is Main_Components.DataWindowViewers.ContextAwareExternalReportingForm) ||
                (caf is Main_Components.DataWindowViewers.ContextAwareBlindRead) ||
                (caf is Main_Components.DataWindowViewers.QA.ContextAwareCreateEditAudit) ||
                (caf is Main_Components.DataWindowViewers.QA.ContextAwareReviewAudit) ||
                (caf is Main_Components.DataWindowViewers.QA.ContextAwareReviewAuditAppeal))
            {
                return false;
            }
            #endregion blacklist forms

            return true;
        }

        public bool IsSessionAddImagesFormPHAllowed(Main_Components.DataWindowViewers.ContextAwareForm caf)
        {
            #region blacklist forms
            // QA audit forms are always refused. Blind read forms are allowed. External reporting
            // forms are refused only when their LaunchViewer parameter equals "false" in any
            // letter case.
            if ((caf is Main_Components.DataWindowViewers.QA.ContextAwareCreateEditAudit) ||
               (caf is Main_Components.DataWindowViewers.QA.ContextAwareReviewAudit) || 
               (caf is Main_Components.DataWindowViewers.QA.ContextAwareReviewAuditAppeal))
            {
                return false;
            }
            #endregion blacklist forms
            else if (caf is Main_Components.DataWindowViewers.ContextAwareExternalReportingForm)
            {
                if (caf.RisActionParams.ContainsKey("LaunchViewer")
                    && caf.RisActionParams["LaunchViewer"].Equals("false", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsLocatePatientFormPHAllowed(Main_Components.DataWindowViewers.ContextAwareForm caf)
        {
            #region blacklist forms
            // Refuses the same form types as IsLoadStudyFormPHAllowed.
            if ((caf is Main_Components.DataWindowViewers.ContextAwareExternalReportingForm) ||
                (caf is Main_Components.DataWindowViewers.ContextAwareBlindRead) ||
                (caf is Main_Components.DataWindowViewers.QA.ContextAwareCreateEditAudit) ||
                (caf is Main_Components.DataWindowViewers.QA.ContextAwareReviewAudit) ||
                (caf is Main_Components.DataWindowViewers.QA.ContextAwareReviewAuditAppeal))
            {
                return false;
            }
            #endregion blacklist forms

            return true;
        }

        private void AddToConfigureSessionParams(Main_Components.DataWindowViewers.ContextAwareForm wCAF, string sParamKey, StringBuilder sb, string sDefaultValue)
        {
            // Appends "key=value;", taking the value from the form's action parameters or, when
            // absent or when the form is null, from the default. Only the value is lowercased.
            // Example: LaunchViewer set to "True" gives "LaunchViewer=true;", and when absent it
            // gives the default "true".
            sb.Append(sParamKey);
            sb.Append("=");

            string value;
            if (wCAF == null || !wCAF.RisActionParams.TryGetValue(sParamKey, out value))
            {
                value = sDefaultValue;
            }

            value = value.ToLower();

            sb.Append(value);
            sb.Append(";");
        }

        private WorkFlowMode getWorkFlowMode(Main_Components.DataWindowViewers.ContextAwareForm wCAF)
        {
            string value;
            // Only the exact lowercase text "true" selects the PACS-driven workflow; "True" stays
            // RIS-driven, unlike the lowercased value ConfigureSessionMode sends. wCAF must not be
            // null here.
            if (!wCAF.RisActionParams.TryGetValue("PacsDrivesWorkflow", out value))
            {
                return WorkFlowMode.RISDriven;
            }

            if (value == "true")
            {
                return WorkFlowMode.PACSDriven;
            }

            return WorkFlowMode.RISDriven;
        }

        private void AddFinalSignPermissionParam(Main_Components.DataWindowViewers.ContextAwareExternalReportingForm wCAF, StringBuilder sb)
        {
            // Appends "ApprovalRuleLastSignEnabled=true;" only when a valid approval rule exists
            // for the form's dataset, otherwise "...=false;".
            sb.Append("ApprovalRuleLastSignEnabled");
            sb.Append("=");

            string value = "false";

            if (Main_Components.ApprovalRules.ApprovalRuleHelper.ValidApprovalRuleExist(wCAF.CurrentContext.DSC))
            {
                value = "true";
            }

            sb.Append(value);
            sb.Append(";");
        }

        private void ConfigureSessionMode(Main_Components.DataWindowViewers.ContextAwareForm wCAF)
        {
            int start = Environment.TickCount;

            if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper ConfigureSessionMode started,0"));

            try
            {
                // Sends parameters only for external reporting users; for other users nothing
                // reaches the PACS. With no form parameters set, the string is
                // "LaunchViewer=true;LaunchReportEditor=false;WorklistMode=false;PacsDrivesWorkflow=false;ShouldOpenReportWithNoStudy=false;",
                // followed by the approval-rule entry for external reporting forms.
                if (r2Common.Utils.ReportingModeHelper.ExternalReportingUser())
                {
                    StringBuilder sb = new StringBuilder();

                    AddToConfigureSessionParams(wCAF, "LaunchViewer", sb, "true");
                    AddToConfigureSessionParams(wCAF, "LaunchReportEditor", sb, "false");

                    // In single-session mode, when this form already has a session and two
                    // sessions are mapped, the form's own WorklistMode value is ignored and
                    // "false" is sent.
                    if (IsMultiSessionSupported == false && mFormToSessionDict.ContainsKey(wCAF) && mSessionToFormDict.Count == 2)
                    {
                        AddToConfigureSessionParams(null, "WorklistMode", sb, "false");
                    }
                    else
                    {
                        AddToConfigureSessionParams(wCAF, "WorklistMode", sb, "false");
                    }

                    AddToConfigureSessionParams(wCAF, "PacsDrivesWorkflow", sb, "false");
                    AddToConfigureSessionParams(wCAF, "ShouldOpenReportWithNoStudy", sb, "false");

                    if (wCAF is Main_Components.DataWindowViewers.ContextAwareExternalReportingForm)
                    {
                        AddFinalSignPermissionParam(wCAF as Main_Components.DataWindowViewers.ContextAwareExternalReportingForm, sb);
                    }

                    object[] parms = new object[]{sb.ToString()};
                    RisExternalMessage risMessage = new RisExternalMessage("ConfigureSessionMode", parms);
                    // Exceptions from the PACS call are not caught here; they propagate to the
                    // caller after the timing is logged.
                    pacs.DoExternalAction(ref risMessage);
                }
            }
            finally
            {
                int end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper ConfigureSessionMode ended,{0}", end - start));
            }
        }

        private string prepare_accession_list(IEnumerable<string> lstAccessionNumbers)
        {
            // Joins the accession numbers with a backslash: ["A1","A3"] gives "A1\A3", and an
            // empty sequence gives "".
            return String.Join(@"\", lstAccessionNumbers.ToArray());
        }
    }
}
