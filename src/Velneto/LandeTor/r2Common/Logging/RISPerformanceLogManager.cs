using System;
using System.Globalization;
using RisDataLog.Interfaces;
using RisServices.Models;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.Logging
{
    /// <summary>
    /// Records how long user-facing operations take (a worklist query, a dialog, loading the next
    /// study ...), when the site captures performance timings (CaptureRISPerformanceTimings). Each
    /// entry (operation, screen, worklist key, start, end, user, details) goes into the
    /// performance data log, which is written out when the user logs out or closes the client
    /// (RisDataLogManager.FlushDataLogs).
    /// </summary>
    public static class RISPerformanceLogManager
    {
        /// <summary>The name the data log is registered under (RisDataLogManager.Init).</summary>
        private const string PERFORMANCE_DATA_LOG = "PerformanceDataLogger";

        public static void Log(string aOperation, DateTime aStart, DateTime aEnd)
        {
            Write(aOperation, null, null, aStart, aEnd, null);
        }

        public static void Log(string aOperation, DateTime aStart, DateTime aEnd, params object[] aDetails)
        {
            Write(aOperation, null, null, aStart, aEnd, aDetails);
        }

        public static void Log(string aOperation, string aScreen, long? aWorklistKey, DateTime aStart, DateTime aEnd)
        {
            Write(aOperation, aScreen, aWorklistKey, aStart, aEnd, null);
        }

        public static void Log(string aOperation, long aWorklistKey, DateTime aStart, DateTime aEnd, params object[] aDetails)
        {
            Write(aOperation, null, aWorklistKey, aStart, aEnd, aDetails);
        }

        /// <summary>
        /// An operation started by a GUI action (its key goes with the details).
        /// </summary>
        public static void Log(long aGuiActionKey, string aOperation, string aScreen, long aWorklistKey, DateTime aStart, DateTime aEnd)
        {
            Write(aOperation, aScreen, aWorklistKey, aStart, aEnd, new object[] { "GUI_ACTION_KEY=" + aGuiActionKey });
        }

        private static void Write(string aOperation, string aScreen, long? aWorklistKey, DateTime aStart, DateTime aEnd, object[] aDetails)
        {
            if (!GUIConfiguration.getInstance().CaptureRISPerformanceTimings || !RisServiceLocator.Container.IsRegistered(typeof(IRisDataLog<RisPerformanceLog>), PERFORMANCE_DATA_LOG))
            {
                return;
            }
            string details = aDetails == null || aDetails.Length == 0 ? string.Empty : string.Join("|", Array.ConvertAll(aDetails, d => Convert.ToString(d, CultureInfo.InvariantCulture)));
            RisServiceLocator.Resolve<IRisDataLog<RisPerformanceLog>>(PERFORMANCE_DATA_LOG).Log(new RisPerformanceLog
            {
                Operation = aOperation,
                Screen = aScreen ?? string.Empty,
                WorklistKey = aWorklistKey,
                Details = details,
                UserId = UserContext.getInstance().userID,
                MachineName = Environment.MachineName,
                Start = aStart,
                End = aEnd
            });
        }
    }
}
