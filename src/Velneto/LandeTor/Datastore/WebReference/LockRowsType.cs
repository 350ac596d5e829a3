/*
 * Ten named choices without explicit numbers, so each value is its position: SiteWorklist is 0 and
 * REPORTRG is 9.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>Which rows a lock call takes in.</summary>
    public enum LockRowsType
    {
        SiteWorklist,
        OnlySSRow,
        SWL_RECORD,
        DEPENDENT,
        Link,
        LockWorklist,
        AllRelaredToPatientLogic,
        QuickCheckLockByForce,
        RELEASE_LOCK,
        REPORTRG,
    }
}
