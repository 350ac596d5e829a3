using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using RisDataLog.Interfaces;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace Velneto.LandeTor.Lib.Metrics
{
    /// <summary>
    /// Writes performance entries, one JSON line each, to the log "RIS.PerformanceData" when the
    /// site captures performance timings; otherwise drops them.
    /// </summary>
    public class PerformanceDataLogger<T> : IDataLogger<T>
    {
        private static readonly ILog mLog = LogManager.GetCachedLogger("RIS.PerformanceData");
        private readonly bool mEnabled;

        public PerformanceDataLogger(bool aEnabled)
        {
            mEnabled = aEnabled;
        }

        public Task<bool> Write(IList<T> aEntries)
        {
            if (mEnabled)
            {
                foreach (T wEntry in aEntries)
                {
                    mLog.Info(JsonConvert.SerializeObject(wEntry));
                }
            }
            return Task.FromResult(true);
        }
    }
}
