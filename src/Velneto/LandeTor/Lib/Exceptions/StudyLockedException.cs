using System;

namespace Velneto.LandeTor.Lib.Exceptions
{
    /// <summary>
    /// The study is locked by another user, so the screen asked for could not open it.
    /// </summary>
    public class StudyLockedException : Exception
    {
        public StudyLockedException()
            : base("The study is locked by another user.")
        {
        }
    }
}
