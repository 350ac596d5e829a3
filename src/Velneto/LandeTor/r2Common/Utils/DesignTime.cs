using System.ComponentModel;
using System.Diagnostics;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Tells whether code runs inside the forms designer, so that controls skip server calls there.
    /// The program marks itself as running (setRuntime) at start.
    /// </summary>
    public static class DesignTime
    {
        private static bool mRuntime;
        private static bool? mDesigner;

        public static void setRuntime()
        {
            mRuntime = true;
        }

        public static bool Check
        {
            get
            {
                if (mRuntime)
                {
                    return false;
                }
                if (mDesigner == null)
                {
                    string process = Process.GetCurrentProcess().ProcessName;
                    mDesigner = LicenseManager.UsageMode == LicenseUsageMode.Designtime
                        || process.Equals("devenv", System.StringComparison.OrdinalIgnoreCase);
                }
                return mDesigner.Value;
            }
        }
    }
}
