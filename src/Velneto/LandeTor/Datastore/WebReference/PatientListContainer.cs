/*
 * Carries the patient rows as one DataSet, with the page number, the number of rows per page and
 * the total row count.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>One page of a patient search.</summary>
    [Serializable]
    public partial class PatientListContainer
    {
        public DataSet PatientList { get; set; }
        public int PageNum { get; set; }
        public int RowsPerPage { get; set; }
        public int TotalCount { get; set; }
    }
}
