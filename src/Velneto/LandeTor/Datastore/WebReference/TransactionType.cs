using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>Kinds of audited PHI export.</summary>
    public enum TransactionType
    {
        EXPORT_PHI_EVENT,
        Export_PHI_Print,
        EXPORT_PATIENTFOLDER,
    }
}
