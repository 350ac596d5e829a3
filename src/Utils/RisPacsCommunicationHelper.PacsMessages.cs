/*
 * Bridges the RIS client and an integrated PACS in both directions. The first group of methods
 * answers calls from the PACS: they read the session maps to report the shown study, lock and
 * unlock worklist rows through RISDataStore around external report signing, sweep the batch-sign
 * list mLstBatchSigns, and open study tabs through shell actions. The second group sends requests
 * to the PACS: each packs its arguments into an object array, wraps it in a RisExternalMessage
 * named after the method, passes it to pacs.DoExternalAction and parses the reply's string form,
 * timing the round trip with perfLogger in a finally block. Shared flags such as mPacsExiting and
 * mPreventSetPresentationContext decide whether some requests are sent at all. Signing depends on
 * call order: start marks a sign object Locked once the row lock is held, and end or batch
 * completion releases only rows whose objects are still marked.
 */
using System;
using System.Configuration;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using System.Windows.Forms;
using System.Diagnostics;
using System.ServiceModel; // for ws http access to integration service
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference; //for ws http
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Scheduling;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using System.Linq;

// to get the integration service
using Velneto.LandeTor.UI.Views;
using log4net;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Utils {
   public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback {

        #region public interface

        #region (C#) PACS to RIS Messages

        ///<summary>Gets the accession number of the study shown in the current integrated session.</summary>
        public string getRISStudies() {
            Logger.Log(124935, "getRISStudies - begin.");  // only log this data per CR#160069
            // The empty string is the answer for every case where no integrated study can be
            // named, so callers get "" rather than null.
            string studies = "";
            // Hack to distinguish AE versus integrated
            if (mCurrentSessionID == ARCHIVE_EXPLORER_SESSION_ID) {
                // The archive-explorer session is handled before the map lookup and always yields
                // the empty string.
                Logger.Log(124936, "Current session is AE session");
                return studies;
            }

            // A negative ID, or one with no form left in mSessionToFormDict, means the current
            // session is out of step with the open forms; both cases return "" instead of failing
            // on the dictionary lookup below.
            if (mCurrentSessionID < 0 || !mSessionToFormDict.ContainsKey(mCurrentSessionID)) {
                Logger.Log(124936, "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID.ToString());
                return studies;
            }

            // The session ID leads to a form, and that form leads back through mFormToSessionDict
            // to the session data holding the accession number, so the two dictionaries must be
            // kept in step for this double lookup to succeed.
            ContextAwareForm form = mSessionToFormDict[mCurrentSessionID] as ContextAwareForm;

            studies = mFormToSessionDict[form].AccessionNumber;
            Logger.Log(124935, "getRISStudies - end. Returning " + studies);  // only log this data per CR#160069
           return studies;
		}

        /// <summary>
        /// Ends the RIS application at the PACS's request and always reports 0; any exception from
        /// QuitApp reaches the caller, unlike callRISQuitApp, which logs and swallows it.
        /// </summary>
        public long callRISLogout() {
            Logger.Log(124935, "callRISLogout called.");
            QuitApp();
            return 0;
        }

        // called by PACS to await sign
        ///<summary>Informs the RIS that an external report signing session is about to be 
        ///started.</summary>
        ///<param name="sAction">Describes the report action for the external signing. Must be one of
        ///"External", "Complete", "Dictate", "Submit", "Review", "Approve", "ReleaseBatch", "SubmitBatch",
        ///or "ApproveBatch".</param>
        ///<returns>Result code: 0 for success, -1 for study not found, -2 if the lock could not be obtained, -3 on error.</returns>
        ///<remarks>This method is only called from CIS.</remarks>
        public long callRISStartSigning(string sAccession, string sPatientId, string sIssuer,
            string sAction, string sStatus, string sStatusDisplayName)
        {
            // The result is kept in lReturn rather than returned early so that the closing log
            // line always runs; any exception inside the try, from the lookup, the lock or the
            // status update, becomes -3.
            Logger.Log(124935, string.Format("callRISStartSigning - begin with ACC# {0}, PID {1}, Issuer {2}, Action {3}, Status {4}, StatusDisplayName {5}",
                sAccession, sPatientId, sIssuer, sAction, sStatus, sStatusDisplayName));
            long lReturn;
            try
            {
                // The sign object is matched on accession, patient ID and issuer together; when
                // nothing matches, -1 is returned without any lock attempt.
                VueReportingSignObject signObject = GetSignObjectByTriplet(sAccession, sPatientId, sIssuer);
                if (signObject == null)
                {
                    Logger.Log(124936, string.Format("callRISStartSigning couldn't find sign object for ACC# {0}, PID {1}, Issuer {2}",
                        sAccession, sPatientId, sIssuer));
                    lReturn = -1;
                }
                else
                {
                    // lock it
                    LockResult oLockResult = RISDataStore.getInstance().LockWLData(
                        signObject.SiteWorklistKey, decimal.MinusOne, LockRowsType.SWL_RECORD, RISDataStore.LockStatusType.OPEN_RO, null);
                    // A refused lock yields -2 and leaves signObject.Locked false, so a later
                    // callRISEndSigning skips the unlock for a row this call never held.
                    if (!oLockResult.WasLockObtained)
                    {
                        Logger.Log(124936, string.Format("callRISStartSigning couldn't obtain lock for ACC# {0}, PID {1}, Issuer {2}, SiteWLKey {3}",
                            sAccession, sPatientId, sIssuer, signObject.SiteWorklistKey));
                        lReturn = -2;
                    }
                    else
                    {
                        // mark study as locked
                        signObject.Locked = true;

                        // update PPS's processing status to "Pending"
                        RISDataStore.getInstance().SetPendingExternalReportingByPPS(signObject.PPSKey);
                        // Reached only once the lock is held, Locked is set true and the PPS is
                        // marked pending. Locked is set before the status update, so if that
                        // update throws, -3 is returned but the flag still records the held lock
                        // and a later end-sign or batch completion releases it.
                        lReturn = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(124936, string.Format("callRISStartSigning caught exception with ACC# {0}, PID {1}, Issuer {2}, Action {3}, Status {4}, StatusDisplayName {5}, EX: {6}",
                    sAccession, sPatientId, sIssuer,
                    sAction, sStatus, sStatusDisplayName, ex));
                // Any failure is reported as -3, including one that happens after the row was
                // already locked.
                lReturn = -3;
            }
            Logger.Log(124935, "callRISStartSigning - end.");
            return lReturn;
        }

        // called by PACS after signing
        ///<summary>Informs the RIS that an external report signing session is concluded.</summary>
        ///<param name="sAction">Describes the report action for the external signing. Must be one of
        ///"External", "Complete", "Dictate", "Submit", "Review", "Approve", "ReleaseBatch", "SubmitBatch",
        ///or "ApproveBatch".</param>
        ///<returns>Result code: 0 for success, -1 for study not found, -3 on error.</returns>
        ///<remarks>This method is only called from CIS.</remarks>
        public long callRISEndSigning(string sAccession, string sPatientId, string sIssuer, string sAction,
            string sStatus, string sStatusDisplayName, string sProcessingResult, string sReasonText)
        {
            // Mirrors callRISStartSigning: the same triplet lookup, -1 when nothing matches, -3
            // for any exception, and the result held in lReturn so the end log always runs.
            Logger.Log(124935, string.Format("callRISEndSigning - begin with ACC# {0} PID {1} Issuer {2} Action {3} Status {4} StatusDisplayName {5} ProcessingResult {6} ReasonText {7}",
                sAccession, sPatientId, sIssuer, sAction, sStatus, sStatusDisplayName, sProcessingResult, sReasonText));
            long lReturn;
            try
            {
                VueReportingSignObject signObject = GetSignObjectByTriplet(sAccession, sPatientId, sIssuer);
                if (signObject == null)
                {
                    Logger.Log(124936, string.Format("callRISEndSigning couldn't find sign object for ACC# {0} PID {1} Issuer {2}",
                        sAccession, sPatientId, sIssuer));
                    lReturn = -1;
                }
                else
                {
                    // unlock it (was not guaranteed that a subscribed page exists - e.g. CRS sent us end sign without start sign)
                    if (signObject.Locked)
                    {
                        // Unlocking depends only on the Locked flag. An end without a successful
                        // start, or a second end for the same study, leaves the row alone and
                        // still returns 0.
                        RISDataStore.getInstance().UnlockWLData(signObject.SiteWorklistKey);
                        // The flag is cleared only after UnlockWLData returns; if that call
                        // throws, the flag stays true and -3 is returned.
                        signObject.Locked = false;
                        Logger.Log(124935, "callRISEndSigning - unlocked.");
                    }
                    else
                    {
                        Logger.Log(124936, "callRISEndSigning - not locked - skip.");
                    }
                    // lReturn is set to 0 before UpdateInProgressByOne. That update runs for every
                    // found sign object, whether or not a lock was released, and an exception from
                    // it still turns the result into -3.
                    lReturn = 0;
                    // request to update in progress count of study from staffing board
                    UpdateInProgressByOne();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(124936, string.Format("callRISEndSigning caught exception with ACC# {0}, PID {1}, Issuer {2}, Action {3}, Status {4}, StatusDisplayName {5}, EX: {6}",
                    sAccession, sPatientId, sIssuer,
                    sAction, sStatus, sStatusDisplayName, ex));
                lReturn = -3;
            }
            Logger.Log(124935, "callRISEndSigning - end.");

            return lReturn;
        }

        /// <summary>
        /// Handles the PACS's report that a whole batch sign has finished. Every entry in
        /// mLstBatchSigns still marked Locked has its worklist row unlocked, then the in-progress
        /// state is ended and, on failure, the PACS's text is shown to the user.
        /// </summary>
        public void callRISBatchSignComplete(bool bResult, string sResultText)
        {
            Logger.Log(124935, string.Format("callRISBatchSignComplete - begin. bResult = {0}, sResultText = {1}", bResult, sResultText));
            // A failed result is only logged here; the unlock sweep below runs whatever bResult
            // says.
            if (!bResult)
            {
                Logger.Log(124936, "callRISBatchSignComplete Result is failed - " + sResultText);
            }
            // find all locked study in batch signing
            foreach (VueReportingSignObject signObject in mLstBatchSigns)
            {
                // Entries that were never locked, for example because callRISStartSigning got -2
                // for them, are skipped.
                if (signObject.Locked)
                {
                    Logger.Log(124936, string.Format("callRISBatchSignComplete found locked study - ACC# {0}, PID {1}, Issuer {2}, PPSKey {3}, SWLK {4}",
                        signObject.Accession, signObject.PID, signObject.IssuerKey,
                        signObject.PPSKey, signObject.SiteWorklistKey));
                    // Each unlock has its own try, so one failing row does not stop the rest of
                    // the batch from being released.
                    try
                    {
                        RISDataStore.getInstance().UnlockWLData(signObject.SiteWorklistKey);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(124936, string.Format("callRISBatchSignComplete caught exception when unlocked study - ACC# {0}, PID {1}, Issuer {2}, PPSKey {3}, SWLK {4}, EX {5}",
                            signObject.Accession, signObject.PID, signObject.IssuerKey,
                            signObject.PPSKey, signObject.SiteWorklistKey, ex));
                    }
                }
            }
            // EndInProgress runs after the sweep in every case, success or failure.
            EndInProgress();
            // The message box appears only when the batch failed and the PACS supplied some text;
            // a failure with null or empty text is logged but not shown. The caption goes through
            // GUIIntercept.ApplyTranslation and the box is parented to the shell view.
            if (!bResult && !string.IsNullOrEmpty(sResultText))
            {
                MessageBoxCS.Show(RISShellView.getInstance(),
                    sResultText, GUIIntercept.ApplyTranslation("Batch Sign"), false);
            }
            Logger.Log(124935, "callRISBatchSignComplete - end.");
        }

        // called from PACSCom
		public long callRISShowHistory(string aStudies) {
            // aStudies must hold a single study key in decimal form. For example "1042" parses to
            // 1042, while "abc" or null throws, ending the call with a message box and a 0 result.
            decimal studyKey = 0;
            try
            {
                studyKey = decimal.Parse(aStudies);
            }
            catch (Exception)
            {
                MessageBox.Show("Study identifier could not be parsed as a decimal: " + aStudies);
                return 0;
            }

            // The parsed key is used as an SPS ID to fetch details; when several PPS rows come
            // back, only the first is used.
            DataSetContainer studyDetailsHolder = RISDataStore.getInstance().getSPSDetails(studyKey);
            // With no PPS row the study cannot be opened, so the user gets a message, yet the
            // result is still 1, the same as on success.
            if (studyDetailsHolder.ppsDetail.PPS.Count > 0) {
                decimal ppsKey = studyDetailsHolder.ppsDetail.PPS[0].PPS_KEY;

                RISContext contextInfo = new RISContext();
                contextInfo.PPSKEY = ppsKey;
                // The report screen locks the study's worklist row, so the context names it.
                contextInfo.SPSID = studyKey;
                // The site worklist key is fetched by a separate lookup on the same SPS ID rather
                // than taken from the details set.
                contextInfo.SiteWorklistKey = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(studyKey);

                // TabFocusOrCreate with Tab=Diagnose either focuses an open tab for this context
                // or creates one; this path uses the plain action, not the limited one that
                // callRISShowStudy uses.
                TabFocusOrCreate showStudyWithPPSKey = new TabFocusOrCreate(contextInfo);
                showStudyWithPPSKey.Initialize(ShellActionFactory.parseActionParameters("Tab=Diagnose"));
                showStudyWithPPSKey.DoAction();
                // Both fields record the raw string received, not the parsed key, so other code
                // comparing against them sees the PACS's own form of the identifier.
                mStudyShownFromPACS = aStudies;
                mStudyHistoryFromPACS = aStudies;
            } else {
                MessageBox.Show("Study not found: " + studyKey);
            }
            return 1;
		}

        // called from PACSCom
        public long callRISShowStudy(string aStudies) {
            // Unlike callRISShowHistory, the identifier goes to the worklist lookup as a string
            // and is never parsed, and the method returns 0 whether or not the study was found.
            string studyKey = aStudies;
            // We need to map the "studyKey" to our SPSID "Study Key" in order to show
            // a study with a PPSKEY.

            WorklistTable wlTable = RISDataStore.getInstance().getWLRowByPACSSPSID(studyKey);
            // A null table and a table without rows both count as not found; only the first
            // SITE_WORKLIST row supplies the keys.
            if (null != wlTable && wlTable.SITE_WORKLIST.Count > 0) {
                decimal ppsKey = wlTable.SITE_WORKLIST[0].PPS_KEY;
                decimal swlKey = wlTable.SITE_WORKLIST[0].SITE_WORKLIST_KEY;
                decimal spsStatusKey = wlTable.SITE_WORKLIST[0].STATUS_KEY;
                decimal spsId = wlTable.SITE_WORKLIST[0].SPS_ID;
           
                // The context is filled straight from the worklist row, so the SPS ID comes from
                // the database rather than from aStudies.
                RISContext contextInfo = new RISContext();
                contextInfo.PPSKEY = ppsKey;
                contextInfo.SPSID = spsId;
                contextInfo.SiteWorklistKey = swlKey;
    
                // Always use DiagnoseLimitTabFocusOrCreate regardless of studystate
                DiagnoseLimitTabFocusOrCreate showStudyWithPPSKey = new DiagnoseLimitTabFocusOrCreate(contextInfo);
                // Initialized with the same Tab=Diagnose parameter string as in
                // callRISShowHistory.
                showStudyWithPPSKey.Initialize(ShellActionFactory.parseActionParameters("Tab=Diagnose"));
                showStudyWithPPSKey.DoAction();
                // Only mStudyShownFromPACS is set here. mStudyHistoryFromPACS keeps its previous
                // value, which is the difference from callRISShowHistory.
                mStudyShownFromPACS = aStudies;
            } else {
                MessageBox.Show("Study not found: " + aStudies);
            }
            return 0;
        }

        ///<summary>Locks or unlocks the RIS. If locked, prevents the user from opening any studies.</summary>
        ///<param name="aLock">True to lock the system. False to unlock the system.</param>
        ///<remarks>This method is only called from CIS.</remarks>
        public void callRISLockWorkstation(bool aLock)
        {
            // true locks through LockWorkstation(true) and false releases through
            // UnlockWorkstation. The value is passed straight through without checking the current
            // lock state.
            if (aLock)
            {
                WorkstationLock.LockWorkstation(true);
            }
            else
            {
                WorkstationLock.UnlockWorkstation();
            }
        }

		///<summary>
		///<summary>Logs a user into the RIS.</summary>
		///<param name="aParis">ParisConnect object - seems to be unused in the current code</param>
		///<param name="aID">User's login ID</param>
		///<param name="aName">User's name - not used by this routine</param>
		///<param name="aPWD">User's password</param>
		///</summary>
		public long callRISLogin(object aParis, string aID, string aName, string aPWD) {
            return 1;
		}

		///<summary>
		///<summary>Gets the user that is logged into the RIS.</summary>
		///<param name="aID">User's login ID</param>
		///<param name="aName">User's name</param>
		///<param name="aPassword">User's password</param>
		///</summary>
		public long getRISCurrentUser(out string aID, out string aName, out string aPassword) {
			
			// All three values come from the UserContext singleton, with the name taken from the
			// first PERSON row's last name. Any exception along the way, such as missing user
			// detail or an empty PERSON table, resets all three outputs to empty strings, so a
			// partly filled set is never returned. The result code is 0 either way.
			try {
				aID = UserContext.getInstance().userID;
				aName = UserContext.getInstance().userDetail.PERSON[0].LAST_NAME;
                    aPassword = UserContext.getInstance().password;				
			} catch {					
				aID = "";
				aName = "";
                aPassword = "";
			}
            return 0;
        }

        /// <summary>
        /// Ignores the setting name and always returns the caller's default, so the PACS sees every
        /// setting as unset.
        /// </summary>
        public string getRISIniSettings(string aValName, string aValDef) {
            return aValDef;
        }

        /// <summary>
        /// Always reports reading mode as on.
        /// </summary>
        public bool getRISSessionReadingMode() {
            return true;
        }

        /// <summary>
        /// Performs the same shutdown as callRISLogout, but exceptions from QuitApp are logged
        /// instead of reaching the PACS, and no result code is returned.
        /// </summary>
        public void callRISQuitApp()
        {
            try {
                QuitApp();
            } catch (Exception ex) {
                Logger.Log(124936, "callRISQuitApp Exception: " + ex);
            }
        }      

        public long callEditPassword(string aID, string aName, string aPWD) {
            // not implemented
            MessageBox.Show("Changing the RIS user's password from the PACS is not yet implemented", "PAC Integration Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return 1;
        }

        public long callRISClearAll() {
            // not implemented
            MessageBox.Show("Clearing the RIS display from the PACS is not yet implemented", "PAC Integration Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return 1;
        }

        public long callRISClearDisplay(int aVMode)
        {
            // not implemented            
            MessageBox.Show("Clearing the RIS display from the PACS is not yet implemented", "PAC Integration Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return 1;
        }

        public bool getShowStudyCanClose() {
            // not implemented
            MessageBox.Show("Querying if the study can close from the PACS is not yet implemented", "PAC Integration Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }

        public long callSetStatus(string aBooknr, string aStatus) {
            MessageBox.Show("Setting study status in RIS from the PACS is not yet implemented", "PAC Integration Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return -1;
        }

        #region Qualified Study stuff

        public long callRISShowStudyNext(ref long aMore) {
            MessageBox.Show("Show next study from the PACS is not yet implemented", "PAC Integration Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            aMore = -9;
            return 1;
        }

        public long callRISShowStudyPrev(ref long aMore) {
            MessageBox.Show("Show previous study from the PACS is not yet implemented", "PAC Integration Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            aMore = -9;
            return 1;
        }

        #endregion

        #endregion

        #region (VB) RIS to PACS messages

        /// <summary>
        /// Sends a message without arguments and expects a reply whose string form bool.Parse
        /// accepts, such as "True" or "false"; any other text throws FormatException to the caller.
        /// </summary>
        public bool ArStartingRIS() {
                // Environment.TickCount is sampled here and again in the finally, so the duration
                // is logged even when the call throws. Subtracting the two ints gives the right
                // interval across the counter's wraparound for calls shorter than about 24.9 days;
                // every method below times itself the same way.
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper ArStartingRIS started,0");
                try {
                        Logger.Log(124935, " called.");     // only log this data per CR#160069
                        object[] arguments = new object[] { };
                        RisExternalMessage message = new RisExternalMessage("ArStartingRIS", arguments);
                        return bool.Parse(pacs.DoExternalAction(ref message).ToString());
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper ArStartingRIS ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Same pattern with an int reply; the PACS's result code is returned unchanged.
        /// </summary>
        public int ClearAll() {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper ClearAll started,0");
                try {
                        Logger.Log(124935, "ClearAll called.");      // only log this data per CR#160069
                        object[] arguments = new object[] { };
                        RisExternalMessage message = new RisExternalMessage("ClearAll", arguments);
                        return int.Parse(pacs.DoExternalAction(ref message).ToString());
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper ClearAll ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// obj travels as the single argument. The ref parameter is never reassigned from the
        /// arguments array after the call, so the caller's reference stays as it was.
        /// </summary>
        public int Connect(ref object obj) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper Connect started,0");
                try {
              Logger.Log(124935, "Connect called.");     // only log this data per CR#160069
              object[] arguments = new object[] { obj };
              RisExternalMessage message = new RisExternalMessage("Connect", arguments);
                        return int.Parse(pacs.DoExternalAction(ref message).ToString());
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper Connect ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// The out parameters must be assigned before they can be placed in the arguments array,
        /// hence the empty strings; those array slots are what the PACS reply can fill.
        /// </summary>
        public int GetCurrentUser(out string aId, out string aName, out string aPwd) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper GetCurrentUser started,0");
                try {
                        Logger.Log(124935, "GetCurrentUser called.");     // only log this data per CR#160069
                        aId = "";
                        aName = "";
                        aPwd = "";
                        object[] arguments = new object[] { aId, aName, aPwd };
                        RisExternalMessage message = new RisExternalMessage("GetCurrentUser", arguments);
                        int result = int.Parse(pacs.DoExternalAction(ref message).ToString());
                        // The user values are read from the arguments array after the call, not
                        // from the reply, which carries only the result code; a slot left null
                        // would make ToString throw.
                        aId = arguments[0].ToString();
                        aName = arguments[1].ToString();
                        aPwd = arguments[2].ToString();
                        return result;
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper GetCurrentUser ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// While mPreventSetPresentationContext is set, nothing is sent and the method returns
        /// silently; the same flag gates SetPresentationContext.
        /// </summary>
        public void SaveCurrentPresentation(string aUID) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SaveCurrentPresentation started,0");
                try {
                        Logger.Log(124935, "SaveCurrentPresentation called.");     // only log this data per CR#160069
                        if (!mPreventSetPresentationContext) {
                object[] arguments = new object[] { aUID };
                RisExternalMessage message = new RisExternalMessage("SaveCurrentPresentation", arguments);
                            pacs.DoExternalAction(ref message);
                        }
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SaveCurrentPresentation ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// aStudies is sent but not copied back from the array afterwards, so the caller's string
        /// is unchanged even though it is passed by ref.
        /// </summary>
        public int SessionAddImages(ref string aStudies) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionAddImages started,0");
                try {
                        Logger.Log(124935, "SessionAddImages called.");     // only log this data per CR#160069
              object[] arguments = new object[] { aStudies };
              RisExternalMessage message = new RisExternalMessage("SessionAddImages", arguments);
                        return int.Parse(pacs.DoExternalAction(ref message).ToString());
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SessionAddImages ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// While mPacsExiting is set, the PACS is not contacted and Success is reported, so closing
        /// can proceed during shutdown. Any integer reply is cast to CloseSessionResult, including
        /// values with no named member.
        /// </summary>
        public CloseSessionResult SessionClose(ref string aStudyId, ref string aAction, ref string aStatus) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionClose started,0");
                try {
                        Logger.Log(124935, "SessionClose called.");     // only log this data per CR#160069
                        CloseSessionResult result = CloseSessionResult.Success;
                        if (!mPacsExiting) {
                object[] arguments = new object[] { aStudyId, aAction, aStatus };
                RisExternalMessage message = new RisExternalMessage("SessionClose", arguments);
                            result = (CloseSessionResult)int.Parse(pacs.DoExternalAction(ref message).ToString());
                        }
                        return result;
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SessionClose ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Reports 0 without sending while the PACS is exiting; otherwise the PACS's code is
        /// returned.
        /// </summary>
        public int SessionLogout() {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionLogout started,0");
                try {
                        Logger.Log(124935, "SessionLogout called.");     // only log this data per CR#160069
                        int result = 0;
                        if (!mPacsExiting) {
                object[] arguments = new object[] { };
                RisExternalMessage message = new RisExternalMessage("SessionLogout", arguments);
                            result = int.Parse(pacs.DoExternalAction(ref message).ToString());
              }
                        return result;
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SessionLogout ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Invokes PACS on study specified by accession number.
        /// </summary>
        /// <param name="aStudies"></param>
        /// <param name="aReadingMode"></param>
        /// <returns><0 Error, 0 Success</returns>
        public int SessionShowStudy(ref string aStudies, ref bool aReadingMode) {
                // The reply is read as the PACS session ID in text form. A null reply counts as 0,
                // while any non-numeric text, including an empty string, throws from int.Parse.
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionShowStudy started,0");
                try {
                        Logger.Log(124935, "SessionShowStudy called.");     // only log this data per CR#160069
                        object[] arguments = new object[] { aStudies, aReadingMode };
                        int returnCode = -1;
                        RisExternalMessage message = new RisExternalMessage("SessionShowStudy", arguments);
                        var pacsSessionID = pacs.DoExternalAction(ref message)?.ToString();
                        if (pacsSessionID != null)
                        {
                            returnCode = int.Parse(pacsSessionID);
                        }
                        else
                        {
                            returnCode = 0;
                        }

                        // Both ref parameters are refreshed from the argument slots after the
                        // call. The string cast accepts null, but the bool unbox needs a boxed
                        // bool still present in slot 1.
                        aStudies = (string)arguments[0];
                        aReadingMode = (bool)arguments[1];
                        return returnCode;
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SessionShowStudy ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Gated by mPreventSetPresentationContext like SaveCurrentPresentation; aReadOnly is sent
        /// boxed alongside the UID and description.
        /// </summary>
        public void SetPresentationContext(string aUID, string aDesc, bool aReadOnly) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SetPresentationContext started,0");
                try {
                        Logger.Log(124935, "SetPresentationContext called.");     // only log this data per CR#160069
                        if (!mPreventSetPresentationContext) {
                object[] arguments = new object[] { aUID, aDesc, aReadOnly };
                RisExternalMessage message = new RisExternalMessage("SetPresentationContext", arguments);
                            pacs.DoExternalAction(ref message);
                        }
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SetPresentationContext ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Sends the booking number and status as given and returns the PACS's integer reply,
        /// throwing if the reply is not a number.
        /// </summary>
        public int SetStatus(string aBooknr, string aStatus) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SetStatus started,0");
                try {
                        Logger.Log(124935, "SetStatus called.");     // only log this data per CR#160069
                        object[] arguments = new object[] { aBooknr, aStatus };
                        RisExternalMessage message = new RisExternalMessage("SetStatus", arguments);
                        return int.Parse(pacs.DoExternalAction(ref message).ToString());
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SetStatus ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Same reply rule as SetStatus: the booking number alone is sent and the PACS's integer
        /// reply is returned.
        /// </summary>
        public int ShowStudy(string aBooknr) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper ShowStudy started,0");
                try {
                        Logger.Log(124935, "ShowStudy called.");     // only log this data per CR#160069
                        object[] arguments = new object[] { aBooknr };
                        RisExternalMessage message = new RisExternalMessage("ShowStudy", arguments);
                        return int.Parse(pacs.DoExternalAction(ref message).ToString());
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper ShowStudy ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Unlike SessionRelease, SessionClose and SessionLogout, this message is not gated by
        /// mPacsExiting, so it is always sent.
        /// </summary>
        public void SessionHold() {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionHold started,0");
                try {
                        Logger.Log(124935, "SessionHold called.");     // only log this data per CR#160069
                        object[] arguments = new object[] { };
                        RisExternalMessage message = new RisExternalMessage("SessionHold", arguments);
                        pacs.DoExternalAction(ref message);
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SessionHold ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Skipped entirely while the PACS is exiting.
        /// </summary>
        public void SessionRelease() {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionRelease started,0");
                try {
                        Logger.Log(124935, "SessionRelease called.");     // only log this data per CR#160069
                        if (!mPacsExiting) {
                object[] arguments = new object[] { };
                RisExternalMessage message = new RisExternalMessage("SessionRelease", arguments);
                            pacs.DoExternalAction(ref message);
                        }
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SessionRelease ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Below API version 2 the PACS cannot answer this query, so the method returns false
        /// without contacting it.
        /// </summary>
        public bool IsFunctionSupported(string method) {
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper IsFunctionSupported started,0");
                try {
				Logger.Log(124935, "IsFunctionSupported called.");     // only log this data per CR#160069
				// versioning information
				if (APIVersion >= 2) {
					object[] arguments = new object[] { method };
					// Failures in sending or parsing are logged and reported as false, so an
					// unreachable PACS looks the same as an unsupported function. The outer
					// finally still logs the timing after either inner return.
					try {
						RisExternalMessage message = new RisExternalMessage("IsFunctionSupported", arguments);
						int result = int.Parse(pacs.DoExternalAction(ref message).ToString());
						// Convert.ToBoolean maps 0 to false and any other integer to true; for
						// example, a reply of "2" means supported.
						return Convert.ToBoolean(result);
					} catch (Exception ex) {
						Logger.Log(124936, "IsFunctionSupported(" + method + ") - exception : " + ex.ToString());
						return false;
					}
				} else {
					// PACS called this method but RIS doesn't support versioning
					// new methods will not be in api version 1, so return false
					Logger.Log(124935, "IsFunctionSupported called for non-compatible API Version: " + APIVersion);
					return false;
				}
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper IsFunctionSupported ended,{0}", endTicks - startTicks));
                }
        }

        /// <summary>
        /// Requests that RIS display a patient's information.
        /// </summary>
        /// <param name="aAccession">Study to start with.</param>
        /// <param name="aPID">Patient's ID.</param>
        /// <param name="aIssuer">Issuer of the patient's ID.</param>
        /// <param name="aAllowChangeStudy">If nonzero, the RIS may display any of the patient's studies instead of <i>aAccession</i>. If zero, the RIS must display the study denoted by <i>aAccession</i>.</param>
        /// <returns><0 Error, 0 Success</returns>
        public int LocatePatient(ref string aAccession, ref string aPID, ref string aIssuer, ref int aAllowChangeStudy)
        {
            // aAllowChangeStudy is boxed into the argument array, and none of the ref parameters
            // are updated from the array after the call.
            int startTicks = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper LocatePatient started,0");
            try
            {
                Logger.Log(124935, "SessionShowStudy called.");     // only log this data per CR#160069
                object[] arguments = new object[] { aAccession, aPID, aIssuer, aAllowChangeStudy };
                int returnCode = -1;
                RisExternalMessage message = new RisExternalMessage("LocatePatient", arguments);
                var PACSResult = pacs.DoExternalAction(ref message)?.ToString();
                // Null and empty replies both map to 0 here, a wider rule than in
                // SessionShowStudy, which treats only null that way.
                if (!String.IsNullOrEmpty(PACSResult))
                {
                    returnCode = int.Parse(PACSResult);
                }
                else
                {
                    returnCode = 0;
                }
                return returnCode;
            }
            finally
            {
                int endTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper LocatePatient ended,{0}", endTicks - startTicks));
            }
        }

        /// <summary>
        /// Invokes PACS on patient specified by PID, issuer pair.
        /// </summary>
        /// <param name="aStudies"></param>
        /// <param name="aPID"></param>
        /// <param name="aIssuer"></param>
        /// <param name="aReadingMode"></param>
        /// <returns><0 Error, 0 Success</returns>
        public int SessionShowStudyWithPID(string aStudies, string aPID, string aIssuer, bool aReadingMode) {
                // Uses the same reply handling as SessionShowStudy: a null reply yields 0 and any
                // other text must parse as an int. The parameters are passed by value, so nothing
                // is copied back.
                int startTicks = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionShowStudyWithPID started,0");
                try {
                        Logger.Log(124935, "SessionShowStudyWithPID called.");     // only log this data per CR#160069
                        // Prepare parameters
                        object[] arguments = new object[] { aStudies, aPID, aIssuer, aReadingMode };
                        int returnCode = -1;

                        // Message RIS to PACS
                        RisExternalMessage message = new RisExternalMessage("SessionShowStudyWithPID", arguments);
                        var pacsSessionID = pacs.DoExternalAction(ref message)?.ToString();
                        if (pacsSessionID != null)
                        {
                            returnCode = int.Parse(pacsSessionID);
                        }
                        else
                        {
                            returnCode = 0;
                        }
                        return returnCode;
                    } finally {
                  int endTicks = Environment.TickCount;
                  if (perfLogger.IsDebugEnabled) perfLogger.Debug(String.Format("RisPacsCommunicationHelper SessionShowStudyWithPID ended,{0}", endTicks - startTicks));
                }
        }

        #endregion

        #endregion
    }
}
