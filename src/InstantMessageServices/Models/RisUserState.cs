namespace InstantMessageServices.Models
{
    /// <summary>
    /// A user's presence (a CommonVariables.State value) and status text.
    /// </summary>
    public class RisUserState
    {
        public long UserPersonKey { get; set; }

        public int UserState { get; set; }

        public string UserStatus { get; set; }
    }
}
