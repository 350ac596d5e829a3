using System;
using System.Runtime.InteropServices;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    ///  (Class from Microsoft)
    ///  Class containing the IOleMessageFilter
    ///  thread error-handling functions.
    ///  
    /// RIS-36044 Internal Server error when opening a Speech Dictation document.
    /// 
    /// RIS-60998 (LANDETOR) RIS 11.1.1: Not able to create a document in iStudies .
    /// Making RetryRejectedCall smarter: the number of milliseconds that the call has been retried
    /// is passed in, so a specialized dialog can be displayed if the call is stuck in the "busy" state.
    /// This code will now display a custom RETRY/CANCEL dialog if Word code indicates busy for longer than
    /// a configurable nbr of milliseconds
    /// 
    /// RIS-58703 - moving back to nearest point for enhancements fixes.
    /// 
    /// </summary>
    public class OleMessageFilter : IOleMessageFilter
    {
        /// <summary>
        /// The ctor reads configuration, so the first access to Instance requires GUIConfiguration
        /// to be ready.
        /// </summary>
        public static readonly OleMessageFilter Instance = new OleMessageFilter();
        private int mBusyMessageTimeout = 5;
        private int mBusyTimeout = 60;
        private bool mEnabled = false;

        /// <summary>
        ///  Implement the OleMessageFilter interface.
        ///  Start the filter.
        ///  
        /// RIS-36044 Internal server error when trying to run Speech dictation.
        /// 
        /// </summary>
        private OleMessageFilter()
        {
            // Config values are in seconds. For example, 5 becomes 5000 ms, which is compared with
            // the tick count in RetryRejectedCall.
            mBusyMessageTimeout = ((SystemConfiguration)GUIConfiguration.getInstance()).MSWordBusyMessageTimeout * 1000; // from seconds to millis 
            mBusyTimeout = ((SystemConfiguration)GUIConfiguration.getInstance()).MSWordBusyTimeout * 1000;
            Logger.Log(123606m, string.Format("ctor mEnabled={0} mBusyMessageTimeout={1} mBusyTimeout={2}", mEnabled, mBusyMessageTimeout, mBusyTimeout));
        }

        // external function defined in OLE32.DLL for enabling 
        // the process's OleMessageFilter
        // NOTE:  No 64 bit environment
        [DllImport("Ole32.dll")]
        static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        /// <summary>
        ///  Enables the COM IOleMessageFilter by calling the
        ///  unmanaged CoRegisterMessageFilter function exported
        ///  from OLE32.DLL.
        ///  
        /// RIS-36044 Internal Server error when starting Speech dictation.
        /// 
        /// </summary>
        public void Register()
        {
            Logger.Log(123606m, "Register");
            // Registers a new filter instance, not Instance itself, and discards the previously
            // registered filter. The filter is per thread, so this must run on the thread that
            // makes the COM calls.
            IOleMessageFilter newFilter = new OleMessageFilter();
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        /// <summary>
        ///  Revokes the prevously registered IOleMessageFilter
        ///  thereby disabling the error handlers
        /// </summary>
        public void Revoke()
        {
            Logger.Log(123606m, "Revoke");
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(null, out oldFilter);
        }

        // IOleMessageFilter functions.
        // These functions are exposed publicly as a C# interface
        // so that any ThreadBusy messages sent from the RWE/RSE 
        // applications are handled as we code the retry responses
        // and cancellation.
        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            //Return the flag SERVERCALL_ISHANDLED.
            return 0;
        }

        // RIS-60998 Only show busy message when enough time has elapsed.
        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            int msgMillis = -1; // By default we won't retry  
            // Only reject type 2 (retry later) is retried. Any other type, or -1, cancels the
            // call.
            if (dwRejectType == 2)
            {
                if (dwTickCount < mBusyMessageTimeout)
                {
                    // Returning a value from 0 up to 99 tells COM to retry after that many
                    // milliseconds.
                    msgMillis = 99; // Retry but won't show busy message due to line "99"
                }
                else if (dwTickCount >= mBusyMessageTimeout && dwTickCount < mBusyTimeout)
                {
                    Logger.Log(123607m, "RetryRejectedCall issue busy message.");
                    // Special (istudies) busy message 
                    if (MessageBoxCS.Show("Microsoft Word is busy.\nTry to check if a dialog box is open in Word.\n\nWould you like to retry?", "MS-Word Busy", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        Logger.Log(123607m, "RetryRejectedCall user chose RETRY.");
                        msgMillis = 99; // Retry but won't show busy message due to line "99"
                    }
                    else
                    {
                        Logger.Log(123607m, "RetryRejectedCall user chose CANCEL.");
                        msgMillis = -1; // Cancel; we will not retry
                    }
                }
                else
                {
                    // Cancel. Retry failed also.
                    // RIS-60998 Enough is enough; likely "out of process" not caching context. We can't sit here forever. Cancel.
                    Logger.Log(123607m, "RetryRejectedCall automatic CANCEL.");
                    msgMillis = -1;
                }
            }
            return msgMillis;
        }

        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            //Return the flag PENDINGMSG_WAITDEFPROCESS.
            return 2;
        }
    }
}
