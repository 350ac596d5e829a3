using System;

namespace RisServices.Models
{
    /// <summary>
    /// One timed user operation.
    /// </summary>
    public class RisPerformanceLog
    {
        public string Operation { get; set; }

        public string Screen { get; set; }

        /// <summary>The worklist the operation ran on, if any.</summary>
        public long? WorklistKey { get; set; }

        /// <summary>Further facts of the operation, '|' between them.</summary>
        public string Details { get; set; }

        public string UserId { get; set; }

        public string MachineName { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public long DurationMs
        {
            get { return (long)(End - Start).TotalMilliseconds; }
        }
    }
}
