using System;

namespace Velneto.LandeTor.Lib.QA.Assignment
{
    /// <summary>
    /// An auditor assignment that cannot be made.
    /// </summary>
    public class QAAssignmentException : Exception
    {
        public QAAssignmentException(string aMessage)
            : base(aMessage)
        {
        }
    }
}
