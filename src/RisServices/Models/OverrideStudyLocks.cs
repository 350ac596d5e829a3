using System.Collections.Generic;

namespace RisServices.Models
{
    /// <summary>
    /// What the RIS services tell the holders of worklist locks that another user has overridden.
    /// </summary>
    public class OverrideStudyLocks
    {
        public List<long> SiteWorklistKeys { get; set; } = new List<long>();

        public string FirstNameOfPatient { get; set; }

        public string LastNameOfPatient { get; set; }

        public string FirstNameOfPersonOverrideLock { get; set; }

        public string LastNameOfPersonOverrideLock { get; set; }
    }
}
