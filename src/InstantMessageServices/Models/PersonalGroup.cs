namespace InstantMessageServices.Models
{
    /// <summary>
    /// A user's own named group of broadcast recipients.
    /// </summary>
    public class PersonalGroup
    {
        public long PersonalGroupKey { get; set; }

        public long OwnerPersonKey { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The members' person keys, comma separated.
        /// </summary>
        public string Members { get; set; }
    }
}
