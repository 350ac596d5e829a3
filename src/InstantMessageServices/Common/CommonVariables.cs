namespace InstantMessageServices.Common
{
    /// <summary>
    /// Values that the instant messaging client and server share: presence states, message
    /// states and priorities, and the markers in the text of the chat's information messages.
    /// </summary>
    public static class CommonVariables
    {
        /// <summary>
        /// A user's presence. The values 0 to 5 are also the indexes of the presence icons.
        /// </summary>
        public enum State
        {
            Unknown = -1,
            UNAVAILABLE = 0,
            ONLINE = 1,
            AWAY = 2,
            BUSY = 3,
            Offline = 4,
            notRISUser = 5,
            Hidden = 6,
            AWAITING_RESPONSE = 7
        }

        public enum MessageStatus
        {
            Unread = 0,
            Read = 1,
            Deleted = 2
        }

        public enum MessagePriority
        {
            Normal = 0,
            High = 1,
            Urgent = 2
        }

        // An information message reads "<person key><marker>..." (or "<marker><text>" for the
        // group name); the client finds the marker to tell what happened.
        public const string USER_WAS_ADDED_TO_CONVERSATION_STR = " was added to the conversation";
        public const string USER_LEFT_CONVERSATION_STR = " left the conversation";
        public const string USERS_REMOVED_BY_STR = " were removed from the conversation by ";
        public const string REPLACEMENT_ADMIN = " is the new administrator of the conversation";
        public const string GROUP_NAME_CHANGED = "The conversation was renamed to ";
        public const string CLOSED_CHAT = "The administrator closed the conversation";
        public const string ADD_PARTICIPANTS_TO_CHAT = "Add participants to the conversation";
        public const string YOURE_NOT_A_PART_OF_THE_CHAT = "You are not a participant of this conversation";
    }
}
