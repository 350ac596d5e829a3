/*
 * Carries the keys of a worklist row and of the records it points to, plus the related Person and
 * Patient objects.
 */
namespace InstantMessageServices.Models
{
    /// <summary>
    /// The worklist row of the study a chat is about.
    /// </summary>
    public class SiteWorklist
    {
        public decimal SiteWorklistKey { get; set; }

        public decimal StatusKey { get; set; }

        public decimal PatientPersonKey { get; set; }

        /// <summary>
        /// The order and the later keys are nullable, so each may be absent; the status and patient
        /// keys are not.
        /// </summary>
        public decimal? OrderKey { get; set; }

        public decimal? RequestedProcedureId { get; set; }

        public decimal? SpsId { get; set; }

        public decimal? PpsKey { get; set; }

        public decimal? PpsCodeKey { get; set; }

        public decimal? SpsCodeKey { get; set; }

        public decimal? DictationKey { get; set; }

        public decimal? ReportKey { get; set; }

        public decimal? LinkedId { get; set; }

        public decimal? MessageCrKey { get; set; }

        public Person Person { get; set; }

        public Patient Patient { get; set; }
    }
}
