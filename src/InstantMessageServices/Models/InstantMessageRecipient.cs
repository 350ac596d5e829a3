/*
 * Links one instant message to one recipient person, with that recipient's read flag.
 */
namespace InstantMessageServices.Models
{
    public class InstantMessageRecipient
    {
        public long InstantMessageKey { get; set; }

        public long RecipientPersonKey { get; set; }

        public bool IsRead { get; set; }
    }
}
