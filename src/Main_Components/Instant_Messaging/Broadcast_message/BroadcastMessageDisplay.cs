/*
 * Wraps a BroadcastMessage service model as a view object for one message, seen from the current
 * user's side. The constructor copies the model's fields and picks the status row whose recipient
 * matches the instant messaging controller's user person key. If anything throws, the error is
 * logged rather than rethrown, and every field not yet assigned keeps its default. The setters for
 * title, content, priority, dates and sent raise a matching change event so listeners can refresh.
 * Equality compares BroadcastMessageKey alone.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    using System;
    using System.Linq;

    using Velneto.LandeTor.Lib.util;

    using InstantMessageServices.Common;
    using static InstantMessageServices.Common.CommonVariables;
    using InstantMessageServices.Models;

    public class BroadcastMessageDisplay : IEquatable<BroadcastMessageDisplay>
    {
        /// <summary>
        /// Static and not readonly, so every instance shares this name and any code can reassign
        /// it.
        /// </summary>
        public static string BroadcastMessageKeyName = "BroadcastMessageKey";
        public event EventHandler PriorityBMChanged;
        public event EventHandler TitleBMChanged;
        public event EventHandler ContentBMChanged;
        public event EventHandler EffectiveDateBMChanged;
        public event EventHandler ExpiryDateBMChanged;
        public event EventHandler SentBMChanged;      
        /// <summary>
        /// Copied as a string straight from the model; unlike most of the other fields, it raises
        /// no change event.
        /// </summary>
        public string IsPopup;

        private MessagePriority priority; 
        private DateTime effectiveDate;
        private DateTime? expiryDate;
        private string content;
        private string sent;
        private string title;

        public long BroadcastMessageKey { get; set; }
        public long BroadcastMessageStatusKey { get; set; }
        public long SenderPersonKey { get; set; }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                TitleBMChanged?.Invoke(this, null);
            }
        }
        public string SenderName { get; set; }
        public MessagePriority Priority
        {
            get { return priority; }
            set
            {
                priority = value;
                PriorityBMChanged?.Invoke(this, null);
            }
        }
        /// <summary>
        /// Exposes the underlying integer of Priority; it is read-only and raises no event of its
        /// own.
        /// </summary>
        public int PriorityInt
        {
            get { return (int)priority; }
        }
        public DateTime EffectiveDate
        {
            get { return effectiveDate; }
            set { 
                effectiveDate = value;
                EffectiveDateBMChanged?.Invoke(this, null);
            }
        }
        public DateTime? ExpiryDate
        {
            get { return expiryDate; }
            set
            {
                // Both branches store exactly the incoming value. The change event fires whether
                // the new value is a date or null.
                if (value.HasValue)
                    expiryDate = value.Value;
                else
                    expiryDate = null;
                ExpiryDateBMChanged?.Invoke(this, null);
            }
        }
        public string Recipients { get; set; }
        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                ContentBMChanged?.Invoke(this, null);
            }
        }
        public MessageStatus Read { get; set; }
        public int ReadInt
        {
            get { return (int)Read; }
        }
        public string Sent
        {
            get { return sent; }
            set {
                sent = value;
                SentBMChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The constructor never sets this, so it stays empty until a caller assigns
        /// SelectedRecipientsName. The card control shows it for DRAFT and SENT messages.
        /// </summary>
        string mRecipientsName = string.Empty;
        public string SelectedRecipientsName
        {
            get { return mRecipientsName; }
            set
            {
                mRecipientsName = value;
            }
        }

        public BroadcastMessageDisplay(BroadcastMessage result)
        {
            try
            {
            BroadcastMessageStatus bStatus = null;
                // When the status list is null, bStatus stays null. When several rows match the
                // current user, FirstOrDefault takes the first one.
                if (result.BroadcastMessageStatuses != null)
                bStatus = result.BroadcastMessageStatuses.FirstOrDefault(x => x.RecipientPersonKey == InstantMessagingController.Instance.m_UserPersonKey);
                
                BroadcastMessageKey = result.BroadcastMessageKey;
                // With no status row for the current user, the status key falls back to 0.
                BroadcastMessageStatusKey = (bStatus != null) ? bStatus.BroadcastMessageStatusKey : 0;
                Recipients = result.Recipients;
                SenderPersonKey = result.SenderPersonKey;
                // A char joined to strings yields, for example, "Ann" + ' ' + "Lee" = "Ann Lee".
                // With no Person, the name is empty.
                SenderName = (result.Person != null) ? result.Person.FirstName + ' ' + result.Person.LastName : string.Empty;
                Title = result.Title;
                Content = result.Content;
                // Any integer casts here, even one that is not a named MessagePriority member.
                Priority = (MessagePriority)result.Priority;
                EffectiveDate = result.EffectiveDate;
                ExpiryDate = result.ExpiryDate;
                // When the user has no status row, the message counts as Read, so it shows as not
                // new.
                Read = (bStatus != null) ? (MessageStatus)bStatus.Status : MessageStatus.Read;
                Sent = result.IsMessageSent;
            IsPopup = result.IsPopup;
        }
            catch (Exception ex)
            {
                // The object is still created, with every field after the failing assignment left
                // at its default. For example, a null result fails at the status check and leaves
                // every field at its default.
                Lib.LogWriter.LogManager.GetCachedLogger(InstantMessageServices.Common.Enums.IMLoggers.Broadcast.DisplayName()).Error(string.Format("BroadcastMessageDisplay failed: {0}", ex.ToString()));
            }
        }

        public bool Equals(BroadcastMessageDisplay other)
        {
            // The argument must be non-null, because its key is read directly. Two displays with
            // the same key are equal even if their other fields differ.
            return this.BroadcastMessageKey == other.BroadcastMessageKey;
        }
    }
}
