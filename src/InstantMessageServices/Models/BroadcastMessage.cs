using System;
using System.Collections.Generic;

namespace InstantMessageServices.Models
{
    /// <summary>
    /// A message sent to many users at once, shown to them between its effective and expiry
    /// dates.
    /// </summary>
    public class BroadcastMessage
    {
        public long BroadcastMessageKey { get; set; }

        public long SenderPersonKey { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public int Priority { get; set; }

        /// <summary>
        /// "Y" when the message pops up at the recipient.
        /// </summary>
        public string IsPopup { get; set; }

        /// <summary>
        /// "Y" once sent; "N" for a draft.
        /// </summary>
        public string IsMessageSent { get; set; }

        public DateTime EffectiveDate { get; set; }

        public DateTime? ExpiryDate { get; set; }

        /// <summary>
        /// The recipients' person keys, comma separated.
        /// </summary>
        public string Recipients { get; set; }

        public Person Person { get; set; }

        public List<BroadcastMessageStatus> BroadcastMessageStatuses { get; set; }
    }
}
