/*
 * Holds the name, description, owner, sharing flag, creation and modification data, and the
 * condition array of a saved search. The nullable fields record the last run, its error and the
 * lock expiry.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A saved report text search of a user, with the state of its last run.</summary>
    [Serializable]
    public partial class SearchFilterCriterias
    {
        public decimal Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal LastModifiedByPersonKey { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public decimal OwnerPersonKey { get; set; }
        public bool IsPublic { get; set; }
        public DateTime CreationDate { get; set; }
        public int ResultsLiveDays { get; set; }
        /// <summary>
        /// Null when no result count has been recorded.
        /// </summary>
        public int? LastResultCount { get; set; }
        public DateTime? LastResultsDate { get; set; }
        public DateTime? LockExpireDate { get; set; }
        public string LastException { get; set; }
        public ReportSearchFilterCriteria[] Criterias { get; set; }
    }
}
