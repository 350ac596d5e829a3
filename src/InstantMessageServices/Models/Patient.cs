namespace InstantMessageServices.Models
{
    public class Patient
    {
        public decimal PersonKey { get; set; }

        /// <summary>
        /// The permission level a user needs to see the patient.
        /// </summary>
        public decimal? PermissionLevel { get; set; }
    }
}
