/*
 * Sends RIS requests to PACS and receives PACS requests back. Each outgoing method packs its
 * arguments into an object array and wraps them with a command name in a RisExternalMessage. It
 * passes the message by ref to pacs.DoExternalAction and parses the reply as an int where one is
 * needed. Arguments flagged in a ParameterModifier are read back from MethodArgs afterwards.
 * Several calls return a fixed value without contacting PACS unless a guard such as bHelperStarted
 * or IsMultiSessionSupported allows them. Incoming requests reach DoRisAction, which runs the
 * public method of the same name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Views;
using System.ServiceModel;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Class handling the communication with PACS via external-communications
    /// </summary>
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        public int SessionAddImagesWithPID(ref string aStudies, ref string aPID, ref string aIssuer)
        {
            // TickCount differences give elapsed milliseconds, and the finally block logs them
            // even when the call throws; the other methods time themselves the same way.
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SessionAddImagesWithPID started,0");
            try
            {
                Logger.Log(124935M, "SessionAddImagesWithPID called.");
                System.Object[] methodArgs = { aStudies, aPID, aIssuer };
                RisExternalMessage reqMsg = new RisExternalMessage("SessionAddImagesWithPID", methodArgs);
                // The three values are sent by value and the ref parameters are not updated. The
                // reply is converted to text and parsed, so a non-numeric reply throws
                // FormatException to the caller.
                return int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper SessionAddImagesWithPID ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Check to see if there is a new pacs session available
        /// </summary>
        /// <returns>if there is a new pacs session available</returns>
        public bool IsNewSessionAvailable()
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper IsNewSessionAvailable started,0");
            try
            {
                Logger.Log(124935M, "IsNewSessionAvailable called.");
                int dummySessionID = 0;
                System.Object[] methodArgs = { dummySessionID };
                // Flagging argument 0 as by-ref makes PACS return its answer in MethodArgs[0].
                ParameterModifier paramMods = new ParameterModifier(1);
                paramMods[0] = true;
                RisExternalMessage reqMsg = new RisExternalMessage("IsNewSessionAvailable", methodArgs, paramMods);
                // The returned argument is read only when the call returns 0, and then only a
                // value of 1 gives true. Any other return gives false.
                if (int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString()) == 0)
                {
                    return (int.Parse((((System.Object[])reqMsg.MethodArgs)[0]).ToString()) == 1);
                }
                return false;
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper IsNewSessionAvailable ended,{0}", tick_count_end - tick_count_start));
            }
        }

        public void GetActiveSessionDetails(ref string aAccession, ref string aPID, ref string aIssuer)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper GetActiveSessionDetails started,0");
            try
            {
                Logger.Log(124935M, "GetActiveSessionDetails called.");
                System.Object[] methodArgs = { aAccession, aPID, aIssuer };
                ParameterModifier paramMods = new ParameterModifier(3);
                // All three arguments are flagged so that PACS fills them, and each is copied back
                // with ToString.
                paramMods[0] = paramMods[1] = paramMods[2] = true;
                RisExternalMessage reqMsg = new RisExternalMessage("GetActiveSessionDetails", methodArgs, paramMods);
                pacs.DoExternalAction(ref reqMsg);
                aAccession = (((System.Object[])reqMsg.MethodArgs)[0]).ToString();
                aPID = (((System.Object[])reqMsg.MethodArgs)[1]).ToString();
                aIssuer = (((System.Object[])reqMsg.MethodArgs)[2]).ToString();
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper GetActiveSessionDetails ended,{0}", tick_count_end - tick_count_start));
            }
        }

        public void PreSessionCloseComplete(bool bResult, ref string aResultType, ref string aReasonText)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper PreSessionCloseComplete started,0");
            try
            {
                Logger.Log(124935M, "PreSessionCloseComplete called.");
                System.Object[] methodArgs = { bResult, aResultType, aReasonText };
                ParameterModifier paramMods = new ParameterModifier(3);
                paramMods[0] = paramMods[1] = paramMods[2] = true;
                RisExternalMessage reqMsg = new RisExternalMessage("PreSessionCloseComplete", methodArgs, paramMods);
                pacs.DoExternalAction(ref reqMsg);
                // The bool argument is flagged too, but only the two strings are copied back.
                aResultType = (((System.Object[])reqMsg.MethodArgs)[1]).ToString();
                aReasonText = (((System.Object[])reqMsg.MethodArgs)[2]).ToString();
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper PreSessionCloseComplete ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Creates the report in PACS and signs it
        /// </summary>
        /// <param name="sAccession">Accession Number of the Study</param>
        /// <param name="sPID">PID of the patient</param>
        /// <param name="sIssuer">Issuer of the patient id</param>
        /// <param name="sReportBodyRTF">Report Body in RTF format</param>
        /// <param name="sExtraData">Complieance data</param>
        public void CreateAndSignReport(string sAccession, string sPID, string sIssuer, string sReportBodyRTF, string sExtraData)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper CreateAndSignReport started,0");
            try
            {
                // Nothing is sent unless the helper is started and
                // ReportingModeHelper.ExternalReportingUser holds. The reply is not examined.
                if (bHelperStarted && ReportingModeHelper.ExternalReportingUser())
                {
                    Logger.Log(124935M, "CreateAndSignReport called.");
                    System.Object[] methodArgs = { sAccession, sPID, sIssuer, sReportBodyRTF, sExtraData };
                    RisExternalMessage reqMsg = new RisExternalMessage("CreateAndSignReport", methodArgs);
                    object retValObject = pacs.DoExternalAction(ref reqMsg);
                }
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper CreateAndSignReport ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Links a study with a given WorkItemId in the PACS
        /// </summary>
        /// <param name="lstAccessionNumbers">List of the Accession Number of the Study</param>
        /// <param name="sPID">PID of the patient</param>
        /// <param name="sIssuer">Issuer of the patient id</param>
        /// <param name="LinkedId">Workitem Id</param>
        public bool LinkStudy(IEnumerable<string> lstAccessionNumbers, string sPID, string sIssuer, decimal LinkedId, ref string sResultText)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper LinkStudy started,0");
            try
            {
                if (bHelperStarted && ReportingModeHelper.ExternalReportingUser())
                {
                    // The accession numbers are sent to PACS as the single string built by
                    // prepare_accession_list.
                    string sAccessionList = prepare_accession_list(lstAccessionNumbers);
                    Logger.Log(124935M, string.Format("LinkStudy - Before. sAccessionList = {0}, sWorkitemId = {1}, sPID = {2}, sIssuer = {3}", sAccessionList, LinkedId, sPID, sIssuer));
                    // The work item id is sent as its decimal text. sResultText is sent as
                    // argument 4, and the text PACS leaves there is copied back.
                    System.Object[] methodArgs = { sAccessionList, sPID, sIssuer, LinkedId.ToString(), sResultText };
                    ParameterModifier paramMods = new ParameterModifier(5);
                    paramMods[0] = paramMods[1] = paramMods[2] = paramMods[3] = paramMods[4] = true;
                    RisExternalMessage reqMsg = new RisExternalMessage("LinkStudies", methodArgs, paramMods);
                    int wRetVal = int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
                    sResultText = (((System.Object[])reqMsg.MethodArgs)[4]).ToString();
                    Logger.Log(124935M, string.Format("LinkStudy - Finished. wRetVal = {0}, sResultText = {1}", wRetVal, sResultText));

                    // Convert.ToBoolean gives false only for a return of 0 and true for anything
                    // else. When the guard fails, true is returned without contacting PACS.
                    return (Convert.ToBoolean(wRetVal));
                }
                else
                {
                    return true;
                }
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper LinkStudy ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Works like LinkStudy but sends the UnlinkStudies command, with the same guard, result
        /// text and return rule.
        /// </summary>
        public bool UnlinkStudy(IEnumerable<string> lstAccessionNumbers, string sPID, string sIssuer, decimal LinkedId, ref string sResultText)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper UnlinkStudy started,0");
            try
            {
                if (bHelperStarted && ReportingModeHelper.ExternalReportingUser())
                {
                    string sAccessionList = prepare_accession_list(lstAccessionNumbers);
                    Logger.Log(124935M, string.Format("UnlinkStudy - Before. sAccessionList = {0}, sWorkitemId = {1}, sPID = {2}, sIssuer = {3}", sAccessionList, LinkedId, sPID, sIssuer));
                    System.Object[] methodArgs = { sAccessionList, sPID, sIssuer, LinkedId.ToString(), sResultText };
                    ParameterModifier paramMods = new ParameterModifier(5);
                    paramMods[0] = paramMods[1] = paramMods[2] = paramMods[3] = paramMods[4] = true;
                    RisExternalMessage reqMsg = new RisExternalMessage("UnlinkStudies", methodArgs, paramMods);
                    int wRetVal = int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
                    // Argument 4 holds the text PACS returned, which is copied back to the
                    // caller's sResultText.
                    sResultText = (((System.Object[])reqMsg.MethodArgs)[4]).ToString();
                    Logger.Log(124935M, string.Format("UnlinkStudy - Finished. wRetVal = {0}, sResultText = {1}", wRetVal, sResultText));

                    return (Convert.ToBoolean(wRetVal));
                }
                else
                {
                    return true;
                }
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper UnlinkStudy ended,{0}", tick_count_end - tick_count_start));
            }
        }

        public void SynchronizeLinkedStudy(IEnumerable<string> lstAccessionNumbers, string sPID, string sIssuer, decimal LinkedId)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SynchronizeLinkedStudy started,0");
            try
            {
                if (bHelperStarted && ReportingModeHelper.ExternalReportingUser())
                {
                    string sAccessionList = prepare_accession_list(lstAccessionNumbers);
                    Logger.Log(124935M, string.Format("SynchronizeLinkStudy - Before. sAccessionList = {0}, sWorkitemId = {1}, sPID = {2}, sIssuer = {3}", sAccessionList, LinkedId, sPID, sIssuer));
                    // No result text is exchanged here, and the reply is ignored.
                    System.Object[] methodArgs = { sAccessionList, sPID, sIssuer, LinkedId.ToString() };
                    ParameterModifier paramMods = new ParameterModifier(5);
                    paramMods[0] = paramMods[1] = paramMods[2] = paramMods[3] = true;
                    RisExternalMessage reqMsg = new RisExternalMessage("SynchronizeLinkedStudies", methodArgs, paramMods);
                    pacs.DoExternalAction(ref reqMsg);
                    Logger.Log(124935M, "SynchronizeLinkStudy - Finished.");
                }
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper SynchronizeLinkedStudy ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Checks if PACS is up and running.
        /// </summary>
        public bool IsActivePacsAlive(bool displayMessageBox)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper IsActivePacsAlive started,0");
            try
            {
                // When IsFunctionSupported rejects the name, true is returned without asking PACS.
                if (IsFunctionSupported("IsActivePacsAlive"))
                {
                    Logger.Log(124935M, "IsActivePacsAlive called");
                    System.Object[] methodArgs = { displayMessageBox };
                    RisExternalMessage reqMsg = new RisExternalMessage("IsActivePacsAlive", methodArgs);
                    int wRetVal = int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
                    Logger.Log(124935M, string.Format("IsActivePacsAlive - Finished. wRetVal = {0}", wRetVal));

                    // Any non-zero reply counts as alive.
                    return (Convert.ToBoolean(wRetVal));
                }
                else
                {
                    return true;
                }
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper IsActivePacsAlive ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Tells PACS to close.
        /// </summary>
        public void PACSQuitApp()
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper PACSQuitApp started,0");
            try
            {
                Logger.Log(124935M, "PACSQuitApp called.");
                // An empty argument array is still sent with the message.
                System.Object[] methodArgs = { };
                RisExternalMessage reqMsg = new RisExternalMessage("PACSQuitApp", methodArgs);
                pacs.DoExternalAction(ref reqMsg);
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper PACSQuitApp ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Batch signs a list of studies in PACS. It uses the callbacks: StartInProgress, SignOnFinished
        /// </summary>
        /// <param name="lstBatchSign">List of AccessionNumber/PID/Assigning authority triplets of the exams to be signed</param>
        /// <param name="action">"Sign Normal" for Auto-sign, "Sign Stat" for Stat-sign</param>
        public void BatchSign(List<VueReportingSignObject> lstBatchSign, string action)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper BatchSign started,0");
            // When the helper is not started nothing happens at all, not even the timing log.
            if (bHelperStarted)
            {
                try
                {
                    // StartInProgress is given the study count before PACS is called. Only the
                    // exception handler calls EndInProgress, so after a successful send the
                    // in-progress state remains when this method returns.
                    Logger.Log(124935M, string.Format("BatchSign - Before. Triplets count = {0}", lstBatchSign.Count));
                    // preparing for wait
                    StartInProgress(lstBatchSign.Count);

                    string sArrAccessions, sArrPIDs, sArrAsAuthori;
                    // The list becomes three strings from PrepareTriplets, which are sent in the
                    // order accessions, PIDs, authorities, followed by the action.
                    PrepareTriplets(lstBatchSign, out sArrAccessions, out sArrPIDs, out sArrAsAuthori);

                    // This is a workaround, because the callback won't give back the batchsign object, but the pacs save that answer back, so pacs should get back the original parameters. Not very nice, yet first
                    mLstBatchSigns = lstBatchSign;

                    System.Object[] methodArgs = { sArrAccessions, sArrPIDs, sArrAsAuthori, action };
                    RisExternalMessage reqMsg = new RisExternalMessage("BatchSign", methodArgs);
                    pacs.DoExternalAction(ref reqMsg);
                    Logger.Log(124935M, "BatchSign - Finished.");
                }
                catch (Exception e)
                {
                    // Exceptions are logged and swallowed, so the caller never sees a failed batch
                    // sign.
                    Logger.Log(124936M, "BatchSign Exception: " + e);
                    EndInProgress();
                }
                finally
                {
                    int tick_count_end = Environment.TickCount;
                    if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper BatchSign ended,{0}", tick_count_end - tick_count_start));
                }
            }
        }

        public SetActiveSessionIdResult SetPACSActiveSessionId(int sessionID, WorkFlowMode workFlowMode)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper SetPACSActiveSessionId started,0");
            try
            {
                // Without multi-session support, Success is returned and PACS is not called.
                if (IsMultiSessionSupported)
                {
                    Logger.Log(124935M, "SetActiveSessionId called.");
                    System.Object[] methodArgs = { sessionID, (int)workFlowMode };
                    RisExternalMessage reqMsg = new RisExternalMessage("SetActiveSessionId", methodArgs);
                    // The workflow mode is sent as its int value, and the int reply is cast
                    // straight to SetActiveSessionIdResult.
                    return (SetActiveSessionIdResult)int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
                }
                return SetActiveSessionIdResult.Success;
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper SetPACSActiveSessionId ended,{0}", tick_count_end - tick_count_start));
            }
        }


        /// <summary>
        /// Gets the next session ID.
        /// </summary>
        public int GetPACSNextSessionID()
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper GetPACSNextSessionID started,0");
            try
            {
                if (IsMultiSessionSupported)
                {
                    Logger.Log(124935M, "GetNextSessionId called.");
                    System.Object[] methodArgs = { };
                    RisExternalMessage reqMsg = new RisExternalMessage("GetNextSessionId", methodArgs);
                    return int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
                }
                // -1 is returned when multi-session is unsupported.
                return -1;
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper GetPACSNextSessionID ended,{0}", tick_count_end - tick_count_start));
            }
        }

        public int GetMaximumIntegratedSessions()
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper GetMaximumIntegratedSessions started,0");
            try
            {
                // Unlike the session calls, this asks PACS without any support check.
                Logger.Log(124935M, "GetMaximumIntegratedSessions called.");
                System.Object[] methodArgs = { };
                RisExternalMessage reqMsg = new RisExternalMessage("GetMaximumIntegratedSessions", methodArgs);
                return int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper GetMaximumIntegratedSessions ended,{0}", tick_count_end - tick_count_start));
            }
        }

        public int GetFallBackLimit()
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper GetFallBackLimit started,0");
            try
            {
                Logger.Log(124935M, "GetFallBackLimit called.");
                System.Object[] methodArgs = { };
                RisExternalMessage reqMsg = new RisExternalMessage("GetFallbackLimit", methodArgs);
                // PACS receives the command name GetFallbackLimit, which is spelled differently
                // from this method's name.
                return int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper GetFallBackLimit ended,{0}", tick_count_end - tick_count_start));
            }
        }

        public int ClearSessionId(int sessionID)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper ClearSessionId started,0");
            try
            {
                if (IsMultiSessionSupported)
                {
                    Logger.Log(124935M, "ClearSessionId called.");
                    System.Object[] methodArgs = { sessionID };
                    RisExternalMessage reqMsg = new RisExternalMessage("ClearSessionId", methodArgs);
                    return int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
                }
                // 1 is returned without a call when multi-session is unsupported.
                return 1;
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper ClearSessionId ended,{0}", tick_count_end - tick_count_start));
            }
        }

        public int CloseSessionId(int sessionID)
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper CloseSessionId started,0");
            try
            {
                if (IsMultiSessionSupported)
                {
                    Logger.Log(124935M, "CloseSessionId called.");
                    System.Object[] methodArgs = { sessionID };
                    RisExternalMessage reqMsg = new RisExternalMessage("CloseSessionId", methodArgs);
                    return int.Parse((pacs.DoExternalAction(ref reqMsg)).ToString());
                }
                // As with ClearSessionId, 1 is returned without a call when multi-session is
                // unsupported.
                return 1;
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper CloseSessionId ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Starts logging out all sessions
        /// </summary>
        public void StartLogoutAll()
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper StartLogoutAll started,0");
            try
            {
                Logger.Log(124935M, "SessionLogout called.");
                int wRetVal = 0;
                // Once SetExitingState has set mPacsExiting, PACS is no longer asked to log out.
                if (!mPacsExiting)
                {
                    System.Object[] methodArgs = { };
                    RisExternalMessage reqMsg = new RisExternalMessage("StartLogoutAll", methodArgs);
                    pacs.DoExternalAction(ref reqMsg);
                }
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper StartLogoutAll ended,{0}", tick_count_end - tick_count_start));
            }
        }

        /// <summary>
        /// Registering for CM eSync upload (if applicable)
        /// </summary>
        public void RegisterForCM(string RISUserID, string CMURL, string AuthURL)
        {
            // Unlike the other calls, this one has no timing log, and its reply is ignored.
            Logger.Log(124935M, "RegisterForCM called.");
            System.Object[] methodArgs = { RISUserID, CMURL, AuthURL };
            RisExternalMessage reqMsg = new RisExternalMessage("RegisterForCM", methodArgs);
            pacs.DoExternalAction(ref reqMsg);
        }

        /// <summary>
        /// Closes the PACS component
        /// </summary>
        public void ClosePACS()
        {
            int tick_count_start = Environment.TickCount;
            if (perfLogger.IsDebugEnabled) perfLogger.Debug("RisPacsCommunicationHelper ClosePACS started,0");
            try
            {
                Logger.Log(124935M, "ClosePACS called.");
                System.Object[] methodArgs = { };
                // The command is QuitApp, which is also the name of a method on this class that
                // PACS can call back through DoRisAction.
                RisExternalMessage reqMsg = new RisExternalMessage("QuitApp", methodArgs);
                pacs.DoExternalAction(ref reqMsg);
            }
            finally
            {
                int tick_count_end = Environment.TickCount;
                if (perfLogger.IsDebugEnabled) perfLogger.Debug(string.Format("RisPacsCommunicationHelper ClosePACS ended,{0}", tick_count_end - tick_count_start));
            }
        }

        #region callbacks

        /// <summary>
        /// Entry point for calls from Vue
        /// </summary>
        public object DoRisAction(ref RisExternalMessage msg)
        {
            // Any exception, whether from the method lookup or from the method itself, is logged
            // and -1L is returned to PACS.
            try
            {
                Logger.Log(124935M, "DoRisAction: " + msg.ToString());
                string wName = msg.MethodName;
                object[] wArgs = msg.MethodArgs;
                // Finds a public instance method by the message's name and passes MethodArgs as
                // its arguments. An unknown name throws MissingMethodException, which the catch
                // below turns into -1L.
                Func<object> wCall = () => this.GetType().InvokeMember(wName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, this, wArgs);
                // The viewer's requests arrive on the channel's thread: those that touch the
                // shell run on its thread, and are answered when done, or at once (with no
                // result) when their work calls the viewer, whose reply this thread reads.
                Object retVal;
                if (RISShellView.HasInstance && RISShellView.getInstance().InvokeRequired)
                {
                    // Reset first, so that only a signal raised after this request starts can end
                    // the wait early.
                    PacsCallWatch.Calling.Reset();
                    IAsyncResult wDone = RISShellView.getInstance().BeginInvoke(wCall);
                    System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { wDone.AsyncWaitHandle, PacsCallWatch.Calling });
                    // EndInvoke is called only once the call has finished, so it does not block
                    // here. If PacsCallWatch.Calling fired first, null is returned while the
                    // queued call still runs later on the shell thread.
                    retVal = wDone.IsCompleted ? RISShellView.getInstance().EndInvoke(wDone) : null;
                }
                else
                {
                    // With no shell, or when already on the shell's thread, the method runs
                    // directly on this thread.
                    retVal = wCall();
                }
                Logger.Log(124935M, "DoRisAction: result = " + retVal);
                return retVal;
            }
            catch (Exception e)
            {
                Logger.Log(124936M, "DoRisAction Exception: " + e);
                return -1L;
            }

        }

        /// <summary>
        /// The body runs only once. Its flag also stops StartLogoutAll from contacting PACS, and
        /// errors from EnableLogoff are ignored.
        /// </summary>
        private void SetExitingState()
        {
            if (!mPacsExiting)
            {
                mPacsExiting = true;
                try
                {
                    // EnableLogoff is called only when a shell instance exists.
                    if (RISShellView.HasInstance)
                    {
                        RISShellView.getInstance().EnableLogoff();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Close PACS request from Acquisition
        /// Acquisition closes and opens often, so if RIS is in Acq-driven mode, the pacs should not close for this
        /// </summary>
        public void QuitApp()
        {
            Logger.Log(124935M, "QuitApp called.");

            SetExitingState();

            // The client in ctx is the Vue window for this session. It is closed beside this
            // call: the viewer's request that asked for the quit is answered first, as the
            // channel's close waits for the requests it is running.
            ICommunicationObject wChannel = pacs as ICommunicationObject;
            // The close runs on a pool thread, so this method returns without waiting for it. If
            // pacs is not an ICommunicationObject, wChannel is null and the resulting exception is
            // caught below.
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    wChannel.Close();
                }
                catch
                {
                    // hide vue, or deletes it's otherwise when external communication channel is none (offline db)
                }
            });
            // CloseRIS follows at once, without waiting for the channel to close.
            CloseRIS();
        }

        /// <summary>
        /// Acquisition has logged off. In case of Acq driven mode we should log RIS off too
        /// </summary>
        public void CloseRIS()
        {
            // The exiting state is set before anything else, even when the work below is re-posted
            // to the shell thread.
            SetExitingState();

            try
            {
                // From another thread the method queues itself on the shell thread and returns.
                // The second run finds the exiting state already set.
                if (RISShellView.getInstance().InvokeRequired)
                {
                    RISShellView.getInstance().BeginInvoke((ArgslessVoidHandler)CloseRIS);
                    return;
                }

                // Both are set on the shell thread before the exit. Any failure is logged, and the
                // exit still follows.
                RISShellView.getInstance().CancellableClose = false;
                RISShellView.getInstance().EnableLogoff();
            }
            catch (Exception e)
            {
                Logger.Log(124936M, "CloseRIS Exception: " + e);
            }

            // Reached when running on the shell thread or after a logged failure above; the
            // re-queueing branch returns before it.
            Velneto.LandeTor.UI.main.Exit();
        }

        /// <summary>
        /// Returns an ID that PACS can recognise, from the RIS order row
        /// </summary>
        public string getBooknr(DataRow aRow)
        {
            string retStr = "";
            // The column name comes from the PACSShowStudyXPath setting.
            string bns = ((SystemConfiguration)GUIConfiguration.getInstance()).PACSShowStudyXPath;

            // A row without that column is logged and raises an exception, so callers must expect
            // one. A DBNull value becomes an empty string.
            if (aRow.Table.Columns.Contains(bns))
            {
                retStr = aRow[bns].ToString();
            }
            else
            {
                Logger.Log(124936M, "getBooknr: Could not extract identifier to send to PACS using: " + bns);
                throw new Exception("Could not extract identifier to send to PACS using: " + bns);
            }

            return retStr;
        }

        public string GetIssuer(decimal key)
        {
            // If the lookup is not an AssigningAuthority set, the cast gives null, and the
            // overload's catch then returns an empty string.
            DataSet ds = RISDataStore.getInstance().getLookupTable("ASSIGNINGAUTHORITY");
            AssigningAuthority dsIssuer = ds as AssigningAuthority;
            return GetIssuer(key, dsIssuer);
        }

        public string GetIssuer(decimal key, AssigningAuthority dsIssuer)
        {
            string retStr = string.Empty;
            try
            {
                // Builds NAMESPACE&UNIVERSAL_ID&UNIVERSAL_ID_TYPE and stops at the first null
                // part, so a null namespace hides the other two. For example, namespace "HOSP" and
                // id "1.2.3" with no type give "HOSP&1.2.3". A missing row gives an empty string.
                AssigningAuthority.ASSIGNING_AUTHORITYRow dsRow = dsIssuer.ASSIGNING_AUTHORITY.FindByASSIGNING_AUTHORITY_KEY(key);
                if (dsRow != null)
                {
                    if (!dsRow.IsNAMESPACENull())
                    {
                        retStr = dsRow.NAMESPACE;

                        if (!dsRow.IsUNIVERSAL_IDNull())
                        {
                            retStr += '&' + dsRow.UNIVERSAL_ID;

                            if (!dsRow.IsUNIVERSAL_ID_TYPENull())
                            {
                                retStr += '&' + dsRow.UNIVERSAL_ID_TYPE;
                            }
                        }
                    }
                }

                Logger.Log(124935M, string.Format("GetIssuer (key = {0}) retVal = {1}", key, retStr));
            }
            catch (Exception e)
            {
                // Any failure is logged and yields an empty string, so callers never get an
                // exception from this method.
                Logger.Log(124936M, string.Format("GetIssuer (key = {0}) exception: {1}", key, e));
                retStr = string.Empty;
            }

            return retStr;
        }

        /// <summary>
        /// Returns if a given winform is relevant to this integrated applicaton 
        /// </summary>
        public bool FormTypeIsRelevant(Form aForm)
        {
            // Uses is, so subclasses of these context-aware forms count as relevant too; every
            // other form type is not.
            if (
                (aForm is ContextAwareDiagnose) ||
                (aForm is ContextAwarePresentation) ||
                (aForm is ContextAwarePeerReview) ||
                (aForm is ContextAwareJustification) ||
                (aForm is ContextAwareBlindRead) ||
                (aForm is ContextAwareExternalReportingForm) ||
                (aForm is ContextAwareDocumentationTogether) ||
                (aForm is ContextAwareDocumentation) ||
                (aForm is ContextAwareEditSchduleByOrder) ||
                (aForm is ContextAwareNewOrderSchedule) ||
                (aForm is ContextAwareGeneric) ||
                (aForm is ContextAwarePostExamFollowUp) ||
                (aForm is ContextAwareProtocol) ||
                (aForm is ContextAwareProtocolTogether) ||
                (aForm is ContextAwareCreateEditAudit) ||
                (aForm is ContextAwareReviewAudit) ||
                (aForm is ContextAwareReviewAuditAppeal)
               )
                return true;

            return false;
        }

        /// <summary>
        /// Returns if this context aware form needs to load images
        /// </summary>
        private bool LoadImagesRequired(RISForm aForm)
        {
            // The listed types never load images. For any other form, Auto mode always loads.
            // RISActionDriven mode loads for a ContextAwareForm unless the action's
            // mRISActionPACSSyncParamName parameter is "false" in any letter case. Every other
            // mode or form type loads nothing.
            bool bRetVal = false;
            if (
                (aForm is ContextAwareJustification) || // No need
                (aForm is ContextAwareEditSchduleByOrder) || // No new exam
                (aForm is ContextAwareNewOrderSchedule) || // No new exam
                (aForm is ContextAwareProtocol) || // No images needed to add
                (aForm is ContextAwareProtocolTogether) || // No images needed to add
                (aForm is ContextAwareDocumentation) || // No new exam
                (aForm is ContextAwareDocumentationTogether) // No new exam
               )
            {
                bRetVal = false;
            }
            else
            {
                if (mIntMode == IntegrationMode.Auto)
                {
                    bRetVal = true;
                }
                else if ((mIntMode == IntegrationMode.RISActionDriven) && (aForm is ContextAwareForm))
                {
                    // ContainsKey is checked first, so a missing parameter means the images are
                    // loaded. ToUpper makes "False" and "false" match as well.
                    if ((((ContextAwareForm)aForm).RisActionParams.ContainsKey(mRISActionPACSSyncParamName)) && (((ContextAwareForm)aForm).RisActionParams[mRISActionPACSSyncParamName].ToUpper().Equals("FALSE")))
                    {
                        // AutoPACSSync == false parameter specified by RIS action
                        bRetVal = false;
                    }
                    else
                    {
                        bRetVal = true;
                    }
                }
                else
                {
                    bRetVal = false;
                }
            }

            return bRetVal;
        }
        #endregion
    }
}
