using System;

namespace Qualerex.MassScheduling.Common
{
    /// <summary>
    /// A screening group and the user acting on it (locking it, for instance).
    /// </summary>
    public class ScreeningGroupEventArgs : EventArgs
    {
        public decimal ScreeningGroupId { get; set; }

        public string UserID { get; set; }
    }
}
