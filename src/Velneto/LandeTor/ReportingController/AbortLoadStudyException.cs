using System;

namespace Velneto.LandeTor.ReportingController
{
    /// <summary>
    /// The study's report cannot be opened for reporting; the form that asked gives up loading it.
    /// </summary>
    public class AbortLoadStudyException : Exception
    {
        public AbortLoadStudyException(string aMessage)
            : base(aMessage)
        {
        }
    }
}
