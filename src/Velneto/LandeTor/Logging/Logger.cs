using System;
using log4net;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace Velneto.LandeTor.Logging
{
    /// <summary>
    /// Writes the program's numbered trace messages to log4net. A message is its code, followed by
    /// the text the caller adds; there is no table that turns a code into text.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Severity of a message logged without a code: LEVEL0 is an error, LEVEL1 a warning,
        /// LEVEL2 information and LEVEL3 and up debug traces.
        /// </summary>
        public enum Level
        {
            LEVEL0 = 0,
            LEVEL1 = 1,
            LEVEL2 = 2,
            LEVEL3 = 3,
            LEVEL4 = 4,
            LEVEL5 = 5
        }

        private static readonly ILog mLog = LogManager.GetCachedLogger("RIS.Trace");

        public static void Log(decimal aCode)
        {
            if (mLog.IsInfoEnabled)
            {
                mLog.Info(aCode.ToString("0"));
            }
        }

        public static void Log(decimal aCode, string aText)
        {
            if (mLog.IsInfoEnabled)
            {
                mLog.Info(aCode.ToString("0") + " " + aText);
            }
        }

        public static void Log(decimal aCode, decimal aValue)
        {
            Log(aCode, aValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static void Log(decimal aCode, DateTime aTime)
        {
            Log(aCode, aTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static void Log(decimal aCode, Exception aException)
        {
            mLog.Error(aCode.ToString("0"), aException);
        }

        public static void Log(decimal aCode, string aText, Exception aException)
        {
            mLog.Error(aCode.ToString("0") + " " + aText, aException);
        }

        public static void Log(Level aLevel, string aText)
        {
            switch (aLevel)
            {
                case Level.LEVEL0:
                    mLog.Error(aText);
                    break;
                case Level.LEVEL1:
                    mLog.Warn(aText);
                    break;
                case Level.LEVEL2:
                    mLog.Info(aText);
                    break;
                default:
                    if (mLog.IsDebugEnabled)
                    {
                        mLog.Debug(aText);
                    }
                    break;
            }
        }
    }
}
