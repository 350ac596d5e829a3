using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>Answer of the server's lock calls: whether the caller holds the lock, and on what.</summary>
    [Serializable]
    public partial class LockResult
    {
        public bool WasLockObtained { get; set; }
        /// <summary>The most specific key that was locked (the site worklist key of the row).</summary>
        public decimal MostSpecificKey { get; set; }
        /// <summary>Person who holds the lock when the caller did not get it.</summary>
        public decimal LockedByPersonKey { get; set; }
        public bool IsOnHold { get; set; }
        public bool IsAdditionalWLKeysLocked { get; set; }
        public bool ItemNoLongerInSpecifiedStatus { get; set; }
    }
}
