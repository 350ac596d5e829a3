using System;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>The peer review list a study is added to.</summary>
    public enum ListLevel
    {
        NONE,
        QC,
        PATIENT,
    }
}
