using System;
using System.Diagnostics;

namespace Velneto.LandeTor.Datastore
{
    /// <summary>
    /// Gives memory back after heavy loading: collects the garbage and, on Windows, trims the
    /// process's working set to the given bounds. At most once a minute (lastLimit is the time of
    /// the last trim; set to now, it holds trimming back, and MinValue allows it at once).
    /// </summary>
    public static class ReduceMemory
    {
        private static readonly TimeSpan MinimumInterval = TimeSpan.FromMinutes(1);

        public static DateTime lastLimit = DateTime.MinValue;

        /// <summary>
        /// Trims memory; the bounds are the working set's minimum and maximum in megabytes.
        /// </summary>
        public static void LimitPhysicalMem(int aMinimumMegabytes, int aMaximumMegabytes)
        {
            if (DateTime.Now - lastLimit < MinimumInterval)
            {
                return;
            }
            lastLimit = DateTime.Now;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            try
            {
                using (Process process = Process.GetCurrentProcess())
                {
                    process.MaxWorkingSet = new IntPtr((long)aMaximumMegabytes * 1024 * 1024);
                    process.MinWorkingSet = new IntPtr((long)aMinimumMegabytes * 1024 * 1024);
                }
            }
            catch (Exception)
            {
                // Trimming is a courtesy to the system; a refusal changes nothing for the user.
            }
        }
    }
}
