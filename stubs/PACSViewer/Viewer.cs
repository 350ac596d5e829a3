// Stand-in for the PACS image viewer: what it does with the client's messages. Each public method
// here is a message of the same name (out arguments are ref parameters, and come back in the
// message). The viewer keeps the studies it shows, one per session, puts a study on hold and takes
// it back, and refuses a new session once its windows are all in use. It answers as the client's
// code reads the answers: 0 for success on the session calls, 1/0 for yes/no.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Velneto.LandeTor.Lib;

namespace PACSViewer
{
    public class Viewer
    {
        // The client's sentinel session ids.
        private const int CLEAR_ALL_SESSION_ID = -998;
        private const int NON_INTEGRATED_SESSION_ID = -999;
        private const int EMPTY_SESSION_ID = -1000;

        // SetActiveSessionId answers (the client's SetActiveSessionIdResult).
        private const int SUCCESS = 0;
        private const int FAILED_MAXIMUM_PACS_INSTANCES = 3;

        private readonly object mLock = new object();
        private readonly List<ViewerStudy> mStudies = new List<ViewerStudy>();
        private readonly int mMaxSessions;
        private readonly bool mMultiSession;
        private readonly int mFallbackLimit;
        private readonly Func<string, object[], object> mCallRis;
        private readonly Action<string> mOutput;
        private int mActiveSessionId = EMPTY_SESSION_ID;
        private int mNextOwnSessionId = 1;

        /// <param name="aMaxSessions">How many studies the viewer can show at once.</param>
        /// <param name="aMultiSession">Whether the viewer offers the client integrated sessions of its own.</param>
        /// <param name="aCallRis">Sends a request to the client: its name and arguments.</param>
        /// <param name="aOutput">Where the viewer tells what it shows.</param>
        public Viewer(int aMaxSessions, bool aMultiSession, int aFallbackLimit, Func<string, object[], object> aCallRis, Action<string> aOutput)
        {
            mMaxSessions = aMaxSessions;
            mMultiSession = aMultiSession;
            mFallbackLimit = aFallbackLimit;
            mCallRis = aCallRis;
            mOutput = aOutput;
        }

        /// <summary>The user and servers the client registered, for the viewer's own sign-in.</summary>
        public string RegisteredUser { get; private set; }

        #region versions and limits

        public int IsFunctionSupported(string aFunction)
        {
            if (aFunction == "GetMaximumIntegratedSessions" && !mMultiSession)
            {
                return 0;
            }
            return typeof(Viewer).GetMethod(aFunction ?? string.Empty) != null ? 1 : 0;
        }

        public int GetMaximumIntegratedSessions()
        {
            return mMaxSessions;
        }

        public int GetFallbackLimit()
        {
            return mFallbackLimit;
        }

        public int IsNewSessionAvailable(ref int aAvailable)
        {
            lock (mLock)
            {
                aAvailable = mStudies.Count < mMaxSessions ? 1 : 0;
            }
            return 0;
        }

        public int IsActivePacsAlive(bool aDisplayMessageBox)
        {
            return 1;
        }

        public bool ArStartingRIS()
        {
            return true;
        }

        public void RegisterForCM(string aUserID, string aCentralManagementURL, string aAuthURL)
        {
            RegisteredUser = aUserID;
        }

        public void ConfigureSessionMode(string aParameters)
        {
        }

        public int GetCurrentUser(ref string aID, ref string aName, ref string aPassword)
        {
            aID = RegisteredUser ?? string.Empty;
            aName = string.Empty;
            aPassword = string.Empty;
            return 0;
        }

        #endregion

        #region sessions

        public int GetNextSessionId()
        {
            lock (mLock)
            {
                ViewerStudy wNext = mStudies.LastOrDefault(s => s.SessionId != mActiveSessionId);
                return wNext == null ? -1 : wNext.SessionId;
            }
        }

        public int SetActiveSessionId(int aSessionId, int aWorkFlowMode)
        {
            lock (mLock)
            {
                if (aSessionId > 0 && Find(aSessionId) == null && mStudies.Count >= mMaxSessions)
                {
                    return FAILED_MAXIMUM_PACS_INSTANCES;
                }
                mActiveSessionId = aSessionId;
                return SUCCESS;
            }
        }

        public int ClearSessionId(int aSessionId)
        {
            lock (mLock)
            {
                if (aSessionId == CLEAR_ALL_SESSION_ID)
                {
                    mStudies.Clear();
                }
                else
                {
                    mStudies.RemoveAll(s => s.SessionId == aSessionId);
                }
            }
            return 0;
        }

        public int CloseSessionId(int aSessionId)
        {
            return ClearSessionId(aSessionId);
        }

        public void GetActiveSessionDetails(ref string aAccession, ref string aPID, ref string aIssuer)
        {
            lock (mLock)
            {
                ViewerStudy wStudy = Current();
                aAccession = wStudy == null ? string.Empty : wStudy.Accession;
                aPID = wStudy == null ? string.Empty : wStudy.PID;
                aIssuer = wStudy == null ? string.Empty : wStudy.Issuer;
            }
        }

        public void SessionHold()
        {
            lock (mLock)
            {
                ViewerStudy wStudy = Current();
                if (wStudy != null)
                {
                    wStudy.Held = true;
                }
            }
        }

        public void SessionRelease()
        {
            lock (mLock)
            {
                foreach (ViewerStudy wStudy in mStudies)
                {
                    wStudy.Held = false;
                }
            }
        }

        public int SessionLogout()
        {
            lock (mLock)
            {
                mStudies.Clear();
            }
            return 0;
        }

        #endregion

        #region studies

        public int SessionShowStudy(ref string aStudies, ref bool aReadingMode)
        {
            return Show(aStudies, string.Empty, string.Empty, aReadingMode);
        }

        public int SessionShowStudyWithPID(string aStudies, string aPID, string aIssuer, bool aReadingMode)
        {
            return Show(aStudies, aPID, aIssuer, aReadingMode);
        }

        public int LocatePatient(ref string aAccession, ref string aPID, ref string aIssuer, ref int aAllowChangeStudy)
        {
            Show(aAccession, aPID, aIssuer, true);
            return 0;
        }

        public int ShowStudy(string aBooknr)
        {
            Show(aBooknr, string.Empty, string.Empty, true);
            return 0;
        }

        public int SessionAddImages(string aStudies)
        {
            return AddImages(aStudies);
        }

        public int SessionAddImagesWithPID(ref string aStudies, ref string aPID, ref string aIssuer)
        {
            return AddImages(aStudies);
        }

        /// <summary>Closes the study; the held one, if any, comes back.</summary>
        public int SessionClose(ref string aStudyId, ref string aAction, ref string aStatus)
        {
            string wStudyId = aStudyId;
            lock (mLock)
            {
                mStudies.RemoveAll(s => s.Accession == wStudyId);
                if (!mMultiSession && mStudies.Count > 0 && mStudies.All(s => s.Held))
                {
                    mStudies[mStudies.Count - 1].Held = false;
                }
            }
            return 0;
        }

        public int ClearAll()
        {
            return SessionLogout();
        }

        public int SetStatus(string aBooknr, string aStatus)
        {
            lock (mLock)
            {
                ViewerStudy wStudy = mStudies.FirstOrDefault(s => s.Accession == aBooknr);
                if (wStudy == null)
                {
                    return -1;
                }
                wStudy.Status = aStatus;
                return 0;
            }
        }

        public void SetPresentationContext(string aUID, string aDescription, bool aReadOnly)
        {
        }

        public void SaveCurrentPresentation(string aUID)
        {
        }

        public int LinkStudies(ref string aAccessions, ref string aPID, ref string aIssuer, ref string aWorkItemId, ref string aResultText)
        {
            aResultText = string.Empty;
            return 1;
        }

        public int UnlinkStudies(ref string aAccessions, ref string aPID, ref string aIssuer, ref string aWorkItemId, ref string aResultText)
        {
            aResultText = string.Empty;
            return 1;
        }

        public void SynchronizeLinkedStudies(ref string aAccessions, ref string aPID, ref string aIssuer, ref string aWorkItemId)
        {
        }

        #endregion

        #region reports and logout

        /// <summary>Signs the report, then tells the client it is done.</summary>
        public void CreateAndSignReport(string aAccession, string aPID, string aIssuer, string aReportBodyRTF, string aExtraData)
        {
            Later("callCreateAndSignReportComplete", aAccession, aPID, aIssuer, true, string.Empty, string.Empty);
        }

        /// <summary>Signs the studies, then tells the client the batch is done.</summary>
        public void BatchSign(string aAccessions, string aPIDs, string aIssuers, string aAction)
        {
            Later("callRISBatchSignComplete", true, string.Empty);
        }

        /// <summary>The client's answer to the viewer's request to close a study.</summary>
        public void PreSessionCloseComplete(ref bool aResult, ref string aResultType, ref string aReasonText)
        {
        }

        /// <summary>
        /// Logs out every session, telling the client of each (the last one marked), then logs
        /// the client out.
        /// </summary>
        public void StartLogoutAll()
        {
            List<int> wSessions;
            lock (mLock)
            {
                wSessions = mStudies.Select(s => s.SessionId).ToList();
                mStudies.Clear();
            }
            Task.Run(() =>
            {
                try
                {
                    mCallRis("callRISStartLogoutAll", new object[0]);
                    for (int i = 0; i < wSessions.Count; i++)
                    {
                        mCallRis("callRISLogoutSessionId", new object[] { wSessions[i], i == wSessions.Count - 1, false });
                    }
                    mCallRis("callRISLogout", new object[0]);
                }
                catch (Exception ex)
                {
                    mOutput("! logout all: " + ex.Message);
                }
            });
        }

        /// <summary>The client closes the viewer.</summary>
        public void QuitApp()
        {
            Quitting = true;
        }

        public void PACSQuitApp()
        {
            Quitting = true;
        }

        #endregion

        /// <summary>Set when the client has closed the viewer.</summary>
        public bool Quitting { get; private set; }

        private int Show(string aStudy, string aPID, string aIssuer, bool aReadingMode)
        {
            lock (mLock)
            {
                ViewerStudy wStudy = Current();
                if (wStudy == null)
                {
                    if (mStudies.Count >= mMaxSessions)
                    {
                        return -1;
                    }
                    int wSessionId = mMultiSession && mActiveSessionId > 0 ? mActiveSessionId : mNextOwnSessionId++;
                    wStudy = new ViewerStudy { SessionId = wSessionId };
                    mStudies.Add(wStudy);
                }
                wStudy.Accession = aStudy ?? string.Empty;
                wStudy.PID = aPID ?? string.Empty;
                wStudy.Issuer = aIssuer ?? string.Empty;
                wStudy.ReadingMode = aReadingMode;
                mOutput(string.Format("shows study {0} in session {1}", wStudy.Accession, wStudy.SessionId));
                return wStudy.SessionId;
            }
        }

        private int AddImages(string aStudies)
        {
            lock (mLock)
            {
                ViewerStudy wStudy = Current();
                if (wStudy == null)
                {
                    return -1;
                }
                wStudy.AddedStudies.Add(aStudies);
                return 0;
            }
        }

        /// <summary>The study the user looks at: the active session's, or else the one not on hold.</summary>
        private ViewerStudy Current()
        {
            if (mMultiSession)
            {
                return Find(mActiveSessionId);
            }
            return mStudies.LastOrDefault(s => !s.Held);
        }

        private ViewerStudy Find(int aSessionId)
        {
            return mStudies.FirstOrDefault(s => s.SessionId == aSessionId);
        }

        /// <summary>Sends the client a request once the current message has been answered.</summary>
        private void Later(string aName, params object[] aArgs)
        {
            Task.Run(() =>
            {
                try
                {
                    mCallRis(aName, aArgs);
                }
                catch (Exception ex)
                {
                    mOutput("! " + aName + ": " + ex.Message);
                }
            });
        }
    }
}
