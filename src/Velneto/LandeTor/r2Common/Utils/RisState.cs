using System.Collections.Generic;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// State of the running client shared by its parts, by name (e.g. whether emergency
    /// privileges are active).
    /// </summary>
    public class RisState : Dictionary<string, object>
    {
        private static readonly RisState mInstance = new RisState();

        private RisState()
        {
        }

        public static RisState GetInstance()
        {
            return mInstance;
        }
    }
}
