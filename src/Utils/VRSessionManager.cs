/*
 * Keeps the current user's VR license session in step with the server. The constructor decides
 * once whether monitoring is active, from configuration, the shell's reporting mode and the
 * session-type lookup row. When it is not active, every public call returns at once, or reports
 * success. tryToAcquireSpeechMagicVRLicense asks the server for a license synchronously and, on
 * success, arms a keep-alive timer tagged with the worklist key, whose ticks send asynchronous
 * alive reports. handleSwitchActiveLicense reports a move from the stored old worklist key and
 * rearms the timer, handleEndSession reports the end and stops the timer, and the async completion
 * events are only logged.
 */
using System;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Utils
{
    class VRSessionManager
    {
        decimal mPersonKey = 0;
        decimal mResourceIdKey = 0;
        bool mVerifiedVRlicenses = false;
        /// <summary>
        /// Session type key sent with every server call; it stays -1 unless initParams reaches the
        /// configuration read.
        /// </summary>
        decimal mSessionTypeFkey = -1;
        private Timer tmrKeepAlive = null;
        private bool mIsActive = false;
        /// <summary>
        /// -1 means no previous worklist is known; hasOldSiteWorkListKey tests exactly this value.
        /// </summary>
        private decimal mOldSiteWorkListKey = -1;
        /// <summary>
        /// Write-only; callers set it before handleSwitchActiveLicense so the server is told which
        /// worklist the license moves away from.
        /// </summary>
        public decimal OldSiteWorkListKey
        {
            set { mOldSiteWorkListKey = value; }

        }

        public bool hasOldSiteWorkListKey()
        {
            return mOldSiteWorkListKey != -1;
        }

        #region Constructors
        public VRSessionManager()
        {
            initParams();
        }
        #endregion

        #region private methods

        void initParams()
        {
            Logger.Log(123557);
            // Monitoring needs both the configuration flag and Transcription reporting mode;
            // otherwise no handlers are attached and no timer is created, so every later call
            // becomes a no-op.
            mIsActive = ((SystemConfiguration)GUIConfiguration.getInstance()).IsVRLicenseMonitoringActive && RISShellView.getInstance().mReportingMode == ReportingDirector.ReportingMode.Transcription;
            if (!mIsActive)
                return;
            mSessionTypeFkey = ((SystemConfiguration)GUIConfiguration.getInstance()).DiagnoseSpeechMagicSessionTypeKey;
            SessionType session_type = new SessionType();
            session_type = (SessionType)RISDataStore.getInstance().getLookupTable(session_type.DataSetName);
            // A missing row for the configured key, or a row marked inactive, switches monitoring
            // off even when configuration enabled it.
            SessionType.SESSION_TYPERow rowSessionType = session_type.SESSION_TYPE.FindBySESSION_TYPE_KEY((Decimal)mSessionTypeFkey);
            if (rowSessionType == null)
            {
                mIsActive = false;
                Logger.Log(123558);
            }
            else if ( rowSessionType.ACTIVE.Equals('N'))
            {
                mIsActive = false;
                Logger.Log(123559);
            }
            if (!mIsActive)
                return;

            // Person and resource keys are captured once here and reused on every later server
            // call made by this instance.
            mPersonKey = UserContext.getInstance().userPersonKey;
            mResourceIdKey = UserContext.getInstance().resourceID_key;

            ((ServiceWse)RISDataStore.getInstance()).reportTryToAcquireLicenseCompleted += new reportTryToAcquireLicenseCompletedEventHandler(VRSessionManager_reportTryToAcquireLicenseCompleted);
            ((ServiceWse)RISDataStore.getInstance()).reportEndSessionCompleted += new reportEndSessionCompletedEventHandler(VRSessionManager_reportEndSessionCompleted);
            ((ServiceWse)RISDataStore.getInstance()).reportAliveSessionCompleted += new reportAliveSessionCompletedEventHandler(VRSessionManager_reportAliveSessionCompleted);

            // The timer is created but not started here; startTimer starts it once a worklist key
            // is known.
            tmrKeepAlive = new Timer();
            // The configured interval is in minutes, converted to milliseconds: a value of 5 gives
            // 5 * 60 * 1000 = 300000.
            tmrKeepAlive.Interval = ((SystemConfiguration)GUIConfiguration.getInstance()).VRLicenseKeepAliveInterval * 60 * 1000;
            tmrKeepAlive.Tick += new EventHandler(tmrKeepAlive_Tick);
        }

        public void handleEndSession(decimal dSiteWorkListKey, string sCloseReason)
        {
            if (!mIsActive)
                return;
            Logger.Log(123560, "SiteWorkListKey: " + dSiteWorkListKey + " CloseReason: " + sCloseReason);
            ((ServiceWse)RISDataStore.getInstance()).reportEndSessionAsync(mSessionTypeFkey, mPersonKey, dSiteWorkListKey, sCloseReason);
            // Stops keep-alive reports for the ended worklist.
            tmrKeepAlive.Stop();
            tmrKeepAlive.Dispose();
        }

        public void handleSwitchActiveLicense(decimal dSiteWorkListKey)
        {
            if (!mIsActive)
                return;
            ((ServiceWse)RISDataStore.getInstance()).reportSwitchActiveLicenseAsync(mSessionTypeFkey, mPersonKey, mResourceIdKey, dSiteWorkListKey, mOldSiteWorkListKey);
            // Cleared after reporting, so hasOldSiteWorkListKey returns false until a caller sets
            // the property again.
            mOldSiteWorkListKey = -1;
            startTimer(dSiteWorkListKey);
        }


        void reportAliveSession(decimal dSiteWorkListKey)
        {
            if (!mIsActive)
                return;
            Logger.Log(123562, "SiteWorkListKey: " + dSiteWorkListKey);
            ((ServiceWse)RISDataStore.getInstance()).reportAliveSessionAsync(mSessionTypeFkey, mPersonKey, mResourceIdKey, dSiteWorkListKey);
        }

       

        /// <summary>
        /// Stop before Start restarts the countdown from the full interval, and Tag carries the
        /// worklist key that the tick handler reports; when the timer was never created (monitoring
        /// inactive) nothing happens.
        /// </summary>
        void startTimer(decimal dSiteWorkListKey)
        {
            if (tmrKeepAlive != null)
            {
                tmrKeepAlive.Stop();
                tmrKeepAlive.Tag = dSiteWorkListKey;
                tmrKeepAlive.Start();
            }
        }
        #endregion

   


        #region private methods
        /// <summary>
        /// When monitoring is inactive the check returns true and startTimer finds no timer, so the
        /// call simply succeeds.
        /// </summary>
        public bool tryToAcquireSpeechMagicVRLicense(decimal dSiteWorkListKey)
        {
            bool acquireStatus = checkAndAcquireSpeechMagicVRLicense(dSiteWorkListKey);
            if (acquireStatus)
                startTimer(dSiteWorkListKey);
            return acquireStatus;
        }

        /// <summary>
        /// Each time a reading worklist is being open we check how many active sessions for the user logged-in.
        /// If the number is equel to the number of active sessions allowed for the user - abort, alert or ignore as configured
        /// If worklist is close and new one is being open - start timer again
        /// </summary>
        bool checkAndAcquireSpeechMagicVRLicense(decimal dSiteWorkListKey)
        {
            if (!mIsActive)
            {
                return true;
            }

            string sExceedingConcurrentSpeechSessionsBehavior = ((SystemConfiguration)GUIConfiguration.getInstance()).ExceedingConcurrentSpeechSessionsBehavior;
            // The server is told to alert for every configured behaviour except "A".
            bool showAlert = !"A".Equals(sExceedingConcurrentSpeechSessionsBehavior);
            VRLicenseAcquireStatus acquireStatus = ((ServiceWse)RISDataStore.getInstance()).reportTryToAcquireLicense(mSessionTypeFkey, mPersonKey, mResourceIdKey, dSiteWorkListKey, showAlert);
            // Success and ReAcquired both return true at once, with no dialog and no dependence on
            // the configured behaviour.
            if (acquireStatus.Equals(VRLicenseAcquireStatus.Success))
            {
                return true;
            }

            //license re-acquired by same user in other desktop
            if (acquireStatus.Equals(VRLicenseAcquireStatus.ReAcquired))
            {
                Logger.Log(123751);
                return true;
            }

            Logger.Log(123564, "found license for: person: " + mPersonKey + " session type: " + mSessionTypeFkey);
            // Any other status is handled by the configured behaviour: "A" shows an error and
            // blocks, "W" warns only the first time per instance through mVerifiedVRlicenses and
            // allows, and "I" or any unrecognised value allows.
            switch (sExceedingConcurrentSpeechSessionsBehavior)
            {
                case "A"://abort
                    System.Windows.Forms.DialogResult result = Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Error: You have reached the number of VR licenses allowed. Operation will abort.");
                    return false;
                case "W"://alert and allow
                    if (!mVerifiedVRlicenses)
                    {
                        System.Windows.Forms.DialogResult result2 = Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Warning: You have reached the number of VR licenses allowed. Please contact your system administrator for further licenses.");
                        mVerifiedVRlicenses = true;
                    }
                    return true;
                case "I":// ignore
                    return true;
            }
            return true;
        }
        #endregion

        #region private handlers
        void VRSessionManager_reportTryToAcquireLicenseCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            Logger.Log(123565, "new session completed for : person: " + mPersonKey + " session type: " + mSessionTypeFkey);
        }
        void VRSessionManager_reportEndSessionCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            Logger.Log(123566, "end session completed for : person: " + mPersonKey + " session type: " + mSessionTypeFkey);
        }
        void VRSessionManager_reportAliveSessionCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            Logger.Log(123567, "alive session completed for : person: " + mPersonKey + " session type: " + mSessionTypeFkey);
        }

        /// <summary>
        /// Tag holds the decimal worklist key stored by startTimer, so each tick reports the most
        /// recently started worklist.
        /// </summary>
        void tmrKeepAlive_Tick(object sender, EventArgs e)
        {
            Timer tmrKeepAlive = (Timer)sender;
            reportAliveSession((decimal)tmrKeepAlive.Tag);
        }
        #endregion
    }
}
