using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>Answer of the speech-recognition licence server.</summary>
    public enum VRLicenseAcquireStatus
    {
        NoLicenseAvailable,
        Success,
        ReAcquired,
    }
}
