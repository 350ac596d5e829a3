using System;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>What went wrong, if anything, when auditors were assigned to studies.</summary>
    [Serializable]
    public partial class QABulkAssignmentWarnings
    {
        public bool AtLeastOneAuditeeMissing { get; set; }
        public bool AtLeastOneAuditeeSameAsAuditor { get; set; }
        public bool LockingIssue { get; set; }
        public bool UnknownIssue { get; set; }
    }
}
