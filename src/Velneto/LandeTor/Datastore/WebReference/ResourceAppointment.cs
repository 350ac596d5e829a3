/*
 * Holds one scheduled step, keyed by SPS_ID. It carries the date, a decimal duration, the
 * location, the modality and study descriptions, the patient's name, SPSCodeKey and the attending
 * resources as an array.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A scheduled study that a resource attends.</summary>
    [Serializable]
    public partial class ResourceAppointment
    {
        public decimal SPS_ID { get; set; }
        public DateTime AppointmentDate { get; set; }
        public decimal Duration { get; set; }
        public string Location { get; set; }
        public string ModalityDescription { get; set; }
        public string StudyDescription { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public decimal SPSCodeKey { get; set; }
        public AttendingResource[] AttendingResources { get; set; }
    }
}
