using System;
using System.Diagnostics;
using System.Windows.Forms;
using log4net;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// Timing traces: each category writes to the log4net logger "Performance.&lt;category&gt;".
    /// </summary>
    public static class PerformanceLogger
    {
        public static void Log(string aCategory, string aMessage)
        {
            ILog wLog = LogManager.GetCachedLogger("Performance." + aCategory);
            if (wLog.IsDebugEnabled)
            {
                wLog.Debug(aMessage);
            }
        }

        /// <summary>
        /// Measures how long the control's UI thread takes to get round to a message posted now,
        /// that is how long it stays busy, and logs it under "MainThread".
        /// </summary>
        public static void BeginLoggingMainThread(Control aControl)
        {
            if (aControl == null || aControl.IsDisposed || !aControl.IsHandleCreated)
            {
                return;
            }
            Stopwatch wWatch = Stopwatch.StartNew();
            string wName = aControl.Name;
            try
            {
                aControl.BeginInvoke((MethodInvoker)delegate
                {
                    wWatch.Stop();
                    Log("MainThread", string.Format("{0}\tmain thread free after\t{1}\tms", wName, wWatch.ElapsedMilliseconds));
                });
            }
            catch (InvalidOperationException)
            {
                // the handle went away meanwhile
            }
        }
    }
}
