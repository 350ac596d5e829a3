using System;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Finalizing cannot go on for any of the remaining reports.
    /// </summary>
    public class CancelAllFinalizeException : Exception
    {
        public CancelAllFinalizeException(string aMessage)
            : base(aMessage)
        {
        }
    }
}
