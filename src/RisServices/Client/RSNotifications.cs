/*
 * Static event that hands a received study-lock override to any subscribed client code.
 */
using RisServices.Models;

namespace RisServices.Client
{
    public delegate void OverrideStudyLocksHandler(OverrideStudyLocks overrideStudyLocksDetails);

    /// <summary>
    /// Notifications that the RIS services push to the client.
    /// </summary>
    public static class RSNotifications
    {
        public static event OverrideStudyLocksHandler OverrideStudyLocksNotification;

        public static void RaiseOverrideStudyLocks(OverrideStudyLocks details)
        {
            // Copying the delegate first means a concurrent unsubscribe cannot null it between the
            // check and the call. With no subscribers nothing happens.
            OverrideStudyLocksHandler handler = OverrideStudyLocksNotification;
            if (handler != null)
            {
                handler(details);
            }
        }
    }
}
