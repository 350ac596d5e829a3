// Stand-in for the instant messaging server: the broadcast messages. It stores each message with a status per
// recipient (unread, read, deleted), hands it to the recipients' and the sender's clients, and follows reads and
// deletions.
using System;
using System.Collections.Generic;
using System.Linq;
using InstantMessageServices.Common;
using InstantMessageServices.Models;

namespace IMServer
{
    public class BroadcastService
    {
        private readonly IMStore mStore;
        private readonly SignalRTransport mTransport;

        public BroadcastService(IMStore store, SignalRTransport transport)
        {
            mStore = store;
            mTransport = transport;
        }

        private static List<long> keysOf(string recipients)
        {
            List<long> keys = new List<long>();
            foreach (string part in (recipients ?? string.Empty).Split(','))
            {
                long key;
                if (long.TryParse(part.Trim(), out key) && !keys.Contains(key))
                {
                    keys.Add(key);
                }
            }
            return keys;
        }

        private BroadcastMessage find(long broadcastMessageKey)
        {
            BroadcastMessage message = mStore.Broadcasts.FirstOrDefault(b => b.BroadcastMessageKey == broadcastMessageKey);
            if (message == null)
            {
                throw new HubException("Unknown broadcast message " + broadcastMessageKey);
            }
            return message;
        }

        /// <summary>
        /// A copy for a client, with the sender's name and the statuses.
        /// </summary>
        private BroadcastMessage describe(BroadcastMessage message)
        {
            return new BroadcastMessage
            {
                BroadcastMessageKey = message.BroadcastMessageKey,
                SenderPersonKey = message.SenderPersonKey,
                Title = message.Title,
                Content = message.Content,
                Priority = message.Priority,
                IsPopup = message.IsPopup,
                IsMessageSent = message.IsMessageSent,
                EffectiveDate = message.EffectiveDate,
                ExpiryDate = message.ExpiryDate,
                Recipients = message.Recipients,
                Person = mStore.Data.FindPerson(message.SenderPersonKey),
                BroadcastMessageStatuses = message.BroadcastMessageStatuses
                    .Select(s => new BroadcastMessageStatus { BroadcastMessageStatusKey = s.BroadcastMessageStatusKey, BroadcastMessageKey = s.BroadcastMessageKey, RecipientPersonKey = s.RecipientPersonKey, Status = s.Status }).ToList()
            };
        }

        public BroadcastMessage SendBroadcastMessage(long caller, BroadcastMessage message)
        {
            List<long> recipients = keysOf(message.Recipients);
            if (recipients.Count == 0 || string.IsNullOrWhiteSpace(message.Title))
            {
                throw new HubException("A broadcast message needs a title and recipients");
            }
            lock (mStore.Lock)
            {
                BroadcastMessage stored = new BroadcastMessage
                {
                    BroadcastMessageKey = mStore.NextBroadcastKey(),
                    SenderPersonKey = caller,
                    Title = message.Title,
                    Content = message.Content,
                    Priority = message.Priority,
                    IsPopup = message.IsPopup == "Y" ? "Y" : "N",
                    IsMessageSent = "Y",
                    EffectiveDate = message.EffectiveDate == default(DateTime) ? DateTime.Now : message.EffectiveDate,
                    ExpiryDate = message.ExpiryDate,
                    Recipients = string.Join(",", recipients)
                };
                stored.BroadcastMessageStatuses = recipients.Select(r => new BroadcastMessageStatus
                {
                    BroadcastMessageStatusKey = mStore.NextBroadcastStatusKey(),
                    BroadcastMessageKey = stored.BroadcastMessageKey,
                    RecipientPersonKey = r,
                    Status = (int)CommonVariables.MessageStatus.Unread
                }).ToList();
                mStore.Broadcasts.Add(stored);
                BroadcastMessage described = describe(stored);
                mTransport.Push(recipients, "BroadcastMessageWasSentRecipient", described);
                mTransport.Push(new[] { caller }, "BroadcastMessageWasSentSender", described);
                return described;
            }
        }

        /// <summary>
        /// A recipient read (or deleted) the message; his sessions and the sender learn it.
        /// </summary>
        public void ChangeBroadcastMessageStatus(long caller, BroadcastMessageStatus status)
        {
            lock (mStore.Lock)
            {
                BroadcastMessage message = find(status.BroadcastMessageKey);
                BroadcastMessageStatus stored = message.BroadcastMessageStatuses.FirstOrDefault(s => s.RecipientPersonKey == caller);
                if (stored == null)
                {
                    throw new HubException("Not a recipient of the message");
                }
                stored.Status = status.Status;
                BroadcastMessageStatus changed = new BroadcastMessageStatus { BroadcastMessageStatusKey = stored.BroadcastMessageStatusKey, BroadcastMessageKey = stored.BroadcastMessageKey, RecipientPersonKey = caller, Status = stored.Status };
                mTransport.Push(new[] { caller, message.SenderPersonKey }.Distinct(), "BroadcastMessageStatusWasChanged", changed);
            }
        }

        public void DeleteBroadcastMessageByUser(long caller, long broadcastMessageKey)
        {
            lock (mStore.Lock)
            {
                BroadcastMessage message = find(broadcastMessageKey);
                BroadcastMessageStatus stored = message.BroadcastMessageStatuses.FirstOrDefault(s => s.RecipientPersonKey == caller);
                if (stored == null)
                {
                    throw new HubException("Not a recipient of the message");
                }
                stored.Status = (int)CommonVariables.MessageStatus.Deleted;
                mTransport.Push(new[] { caller }, "BroadcastMessageDeletedPermanentlyByUser", describe(message));
            }
        }

        /// <summary>
        /// The sender withdraws the message: it leaves every recipient, and the sender's own list.
        /// </summary>
        public void DeleteBroadcastMessageBySender(long caller, long broadcastMessageKey)
        {
            lock (mStore.Lock)
            {
                BroadcastMessage message = find(broadcastMessageKey);
                if (message.SenderPersonKey != caller)
                {
                    throw new HubException("Only the sender withdraws the message");
                }
                mStore.Broadcasts.Remove(message);
                BroadcastMessage described = describe(message);
                mTransport.Push(message.BroadcastMessageStatuses.Select(s => s.RecipientPersonKey), "BroadcastMessageWasDeletedBySender", described);
                mTransport.Push(new[] { caller }, "BroadcastMessageWasDeletedPermanently", described);
            }
        }

        /// <summary>
        /// The messages the user sent, and those sent to him that he did not delete and that did
        /// not expire.
        /// </summary>
        public List<BroadcastMessage> MessagesOfUser(long personKey)
        {
            lock (mStore.Lock)
            {
                return mStore.Broadcasts
                    .Where(b => b.SenderPersonKey == personKey
                                || (b.BroadcastMessageStatuses.Any(s => s.RecipientPersonKey == personKey && s.Status != (int)CommonVariables.MessageStatus.Deleted)
                                    && (!b.ExpiryDate.HasValue || b.ExpiryDate.Value.Date >= DateTime.Today)))
                    .Select(describe).ToList();
            }
        }
    }
}
