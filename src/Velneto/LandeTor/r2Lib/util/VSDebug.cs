using System;
using System.Diagnostics;
using log4net;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace Velneto.LandeTor.r2Lib.util
{
    /// <summary>
    /// Developer output: traces go to an attached debugger, or to the console when the program
    /// was started with /DEBUG; they are logged under "VSDebug" as well.
    /// </summary>
    public static class VSDebug
    {
        private static readonly ILog mLog = LogManager.GetCachedLogger("VSDebug");

        public static bool ShowVSOutputMessages { get; set; }

        public static bool AttachedToVS()
        {
            return Debugger.IsAttached;
        }

        public static void WriteLine(string aMessage)
        {
            if (mLog.IsDebugEnabled)
            {
                mLog.Debug(aMessage);
            }
            if (Debugger.IsAttached)
            {
                Debug.WriteLine(aMessage);
            }
            else if (ShowVSOutputMessages)
            {
                Console.WriteLine(aMessage);
            }
        }

        /// <summary>
        /// A configuration mistake a developer should see: it is logged, and an attached debugger
        /// stops on it.
        /// </summary>
        public static void DisplayErrorToVSDeveloper(string aMessage, Exception aException)
        {
            mLog.Error(aMessage, aException);
            WriteLine(aMessage + (aException == null ? string.Empty : Environment.NewLine + aException));
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
    }
}
