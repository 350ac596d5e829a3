using System;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A person who attends a resource appointment, with the role they attend in.</summary>
    [Serializable]
    public partial class AttendingResource
    {
        public decimal PersonKey { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string RoleDescription { get; set; }
    }
}
