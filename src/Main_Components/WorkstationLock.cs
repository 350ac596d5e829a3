using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message;
using Velneto.LandeTor.UI.Scanning;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components
{
    /// <summary>
    /// Locks and unlocks the workstation through FastUserSwitch.
    /// </summary>
    public class WorkstationLock
    {
        // Singleton instance of this class
        private static readonly WorkstationLock mInstance = new WorkstationLock();

        // Lock to prevent multiple calls from getting into the lock operation
        private static bool mLocked = false;

        // This holds the previous user from the last time the workstation has been locked
        private static decimal mPreviousUserKey = -1;

        // Whether the workstation is locked and it is externally controlled
        private static bool mExternallyControlled = false;
        public static bool ExternallyControlled
        {
            get { return mExternallyControlled; }
            set { mExternallyControlled = value; if (value) Logger.Log(102645); } // DATABASE LOGGING
        }
        
        public static bool LockedState
        {
            get { return mLocked; }
        }

        // This list contains state of control visibility before workstattion has been locked
        private Dictionary<Control,bool> mVisibleStates = null;
        
        private WorkstationLock()
        {
        }

        public static void LockWorkstation()
        {
            LockWorkstation(false);
        }

        public static void LockWorkstation(bool aExternalyControlled)
        {
            // Stored before marshalling so the queued call sees the same mode; this
            // assignment bypasses the property and writes no log entry. A held lock keeps its mode.
            if (!mLocked) mExternallyControlled = aExternalyControlled;
            
            // Off the UI thread the whole call is queued with BeginInvoke, so the logging, chat,
            // broadcast and scanning steps below always run on the UI thread.
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(new MethodInvoker(() => LockWorkstation(aExternalyControlled)));
            }
            else // Make sure this thing is already on the UI thread
            {
                if (aExternalyControlled)
                    Logger.Log(102647); // DATABASE LOGGING
                else Logger.Log(102646); // DATABASE LOGGING

                //IM
                if (((SystemConfiguration)GUIConfiguration.getInstance()).InstantMessagingAvailable
                    && (AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.FullAccess))
                {
                    RISChatController.Instance.ChangeMyState(InstantMessageServices.Common.CommonVariables.State.Hidden);
                    RISChatController.Instance.m_RISChatForm.Close();

                }

             //BroadCast Message
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.BroadcastMessaging.Available") == AuthLevelEnum.FullAccess)
                {
                      BroadcastMessageController.Instance.CloseCurrentShownForm();
                }

                // true reports a lock to scanning.
                ScanningContextHandler.WorkstationLockedUnlocked(true);

                mInstance.InvokeLock(mInstance, null);
            }
        }

        private void InvokeLock(object sender, EventArgs e)
        {
            // Re-entry guard: while a lock is in progress, or an externally controlled lock is
            // held, a second call returns here so the user is switched only once.
            if (mLocked ) return; // Prevent recursion in this. This we the user will not be switched more than once at a time

            mLocked = true; // Lock out other threads
            
            // Backup User key
            mPreviousUserKey = UserContext.getInstance().userPersonKey;
       
            RISShellView.getInstance().FastUserSwitch(true, false, mExternallyControlled);

            // An externally controlled lock stays set until UnlockWorkstation clears it; a local
            // lock clears it straight after the switch, so a later lock can run.
            if (!mExternallyControlled)
            {
            
                mLocked = false;
            }
        }

        public static void UnlockWorkstation()
        {
           
                // Cleared here and again in InvokeUnLock, so the flag is already reset when the
                // unlock is queued to the UI thread.
                mLocked = false;
                if (((SystemConfiguration)GUIConfiguration.getInstance()).InstantMessagingAvailable
                  && (AuthorizationManager.GetAuthLevelCurrentUser("UI.InstantMessaging.Available") == AuthLevelEnum.FullAccess))
                {
                     RISChatController.Instance.WakeFromIdleState();
                }
               
                if (RISShellView.getInstance().InvokeRequired)
                {
                    RISShellView.getInstance().BeginInvoke(new EventHandler(mInstance.InvokeUnLock));
                }
                else mInstance.InvokeUnLock(mInstance, null);
           }

        private void InvokeUnLock(object sender, EventArgs e)
        {
            mLocked = false;

            // A local lock has nothing to restore, because the user was switched within the lock
            // call itself.
            if (mExternallyControlled)
            {
                // Decision has already occured
                UserContext.getInstance().dirtyLogin = (mPreviousUserKey != UserContext.getInstance().userPersonKey);

                // Restore workstation to previous user
                RISShellView.getInstance().restoreWorkstation(mPreviousUserKey);

                // Clear previous user key
                mPreviousUserKey = -1;
            }
        }
    }
}
