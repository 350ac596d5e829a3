namespace InstantMessageServices.Models
{
    /// <summary>
    /// What one recipient did with a broadcast message (a CommonVariables.MessageStatus value).
    /// </summary>
    public class BroadcastMessageStatus
    {
        public long BroadcastMessageStatusKey { get; set; }

        public long BroadcastMessageKey { get; set; }

        public long RecipientPersonKey { get; set; }

        public int Status { get; set; }
    }
}
