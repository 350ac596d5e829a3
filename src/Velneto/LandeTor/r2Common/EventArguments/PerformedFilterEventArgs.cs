using System;
using System.Data;

namespace Velneto.LandeTor.r2Common.EventArguments
{
    /// <summary>
    /// Carries the result of a filter that was just run (the rows the filter selected).
    /// </summary>
    public class PerformedFilterEventArgs : EventArgs
    {
        private readonly DataSet mFilterResult;

        public PerformedFilterEventArgs(DataSet aFilterResult)
        {
            mFilterResult = aFilterResult;
        }

        /// <summary>The filtered rows; the first table holds one row per person.</summary>
        public DataSet FilterResult
        {
            get { return mFilterResult; }
        }
    }
}
