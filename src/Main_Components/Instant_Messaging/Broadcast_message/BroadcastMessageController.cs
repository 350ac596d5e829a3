/*
 * Keeps one shared in-memory copy of the current user's broadcast messages, split into received
 * and sent lists, and drives the broadcast window from it. The lists are filled from the messaging
 * service's OData function on first use, then kept current by the hub events subscribed in the
 * constructor. Each event updates a list under its lock and asks the window to redraw its cards on
 * the UI thread. Sending, marking read and deleting go out as hub calls and leave the lists alone,
 * except for the Read flag; the server's notices bring those changes back.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Velneto.LandeTor.Lib.LogWriter;
    using Velneto.LandeTor.Lib.util;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.UI.Views;

    using InstantMessageServices.Common;
    using InstantMessageServices.Common.Enums;
    using InstantMessageServices.Models;

    /// <summary>
    /// Broadcast messages: messages sent to many users at once through the instant messaging
    /// server. It keeps the messages the user received and sent, shows them in the broadcast
    /// window, sends new ones and follows the server's notices about them.
    /// </summary>
    public class BroadcastMessageController
    {
        /// <summary>
        /// Values for Delete's type argument. Only SENT selects the sender-side delete; anything
        /// else deletes from the user's own inbox.
        /// </summary>
        public const string INBOX = "INBOX";
        public const string SENT = "SENT";

        /// <summary>
        /// Created lazily on the first Instance access. That access also subscribes the hub events,
        /// so the events are only followed once Instance has been touched.
        /// </summary>
        private static BroadcastMessageController m_Instance = null;

        private readonly InstantMessagingController m_IMController;
        /// <summary>
        /// Both lists are touched from hub event threads, the load task and the UI thread, so every
        /// read or write goes through a lock on the list itself.
        /// </summary>
        private readonly List<BroadcastMessageDisplay> m_Received = new List<BroadcastMessageDisplay>();
        private readonly List<BroadcastMessageDisplay> m_Sent = new List<BroadcastMessageDisplay>();
        private BroadcastMessageForm m_Form = null;
        /// <summary>
        /// Becomes true only after a load succeeds. A failed load leaves it false, so the next
        /// window opening loads again.
        /// </summary>
        private bool m_Loaded = false;

        public static BroadcastMessageController Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new BroadcastMessageController();
                }
                return m_Instance;
            }
        }

        private BroadcastMessageController()
        {
            m_IMController = InstantMessagingController.Instance;
            m_IMController.ConfirmBroadcastMessageWasSentRecipientHandler += broadcastMessageWasSentRecipient;
            m_IMController.ConfirmBroadcastMessageWasSentSenderHandler += broadcastMessageWasSentSender;
            m_IMController.ConfirmBroadcastMessageStatusChangedHandler += broadcastMessageStatusChanged;
            m_IMController.ConfirmBroadcastMessageWasDeletedBySenderHandler += broadcastMessageRemovedFromInbox;
            // A withdrawal by the sender and a permanent delete by the user both only take the
            // message out of the received list.
            m_IMController.ConfirmBroadcastMessageWasDeletedPermanentlyByUserHandler += broadcastMessageRemovedFromInbox;
            m_IMController.ConfirmBroadcastMessageWasDeletedPermanentlyHandler += broadcastMessageDeletedPermanently;
            m_IMController.ConfirmBroadcastMessageWasRestoreHandler += broadcastMessageWasRestored;
        }

        public long CurrentUserPersonKey
        {
            get { return m_IMController.m_UserPersonKey; }
        }

        public List<BroadcastMessageDisplay> ReceivedMessages
        {
            // Returns a sorted copy, newest EffectiveDate first, so callers can enumerate it
            // without holding the lock.
            get { lock (m_Received) { return m_Received.OrderByDescending(m => m.EffectiveDate).ToList(); } }
        }

        public List<BroadcastMessageDisplay> SentMessages
        {
            get { lock (m_Sent) { return m_Sent.OrderByDescending(m => m.EffectiveDate).ToList(); } }
        }

        public int NumberOfUnreadMessages
        {
            get { lock (m_Received) { return m_Received.Count(m => m.Read == CommonVariables.MessageStatus.Unread); } }
        }

        /// <summary>
        /// Reads the user's broadcast messages from the server (once), and shows the window when
        /// asked to, or when an unread pop-up message waits.
        /// </summary>
        public void InitilaizeBroadcastMessage(bool showWindow)
        {
            // Only calls made before a successful load start a load. The task runs off the UI
            // thread, then hops back to open the window when an unread pop-up message (IsPopup
            // "Y") is waiting, or else just redraws an open window.
            if (!m_Loaded)
            {
                Task.Run(async () =>
                {
                    await loadMessagesAsync();
                    bool unreadPopup;
                    lock (m_Received)
                    {
                        unreadPopup = m_Received.Any(m => m.Read == CommonVariables.MessageStatus.Unread && "Y".Equals(m.IsPopup));
                    }
                    runOnUIThread(() =>
                    {
                        if (unreadPopup)
                        {
                            LoadBroadcastMessageWindow();
                        }
                        else if (m_Form != null)
                        {
                            m_Form.RefreshCards();
                        }
                    });
                });
            }
            // Opening here does not wait for the load. While m_Loaded is still false,
            // LoadBroadcastMessageWindow starts its own reload, and whichever load ends redraws
            // the cards.
            if (showWindow)
            {
                LoadBroadcastMessageWindow();
            }
        }

        public void LoadBroadcastMessageWindow()
        {
            runOnUIThread(() =>
            {
                if (!m_Loaded)
                {
                    // The task is discarded, and reloadAsync redraws the window when the data
                    // arrives. Until then the window shows whatever the lists hold.
                    var notUsed = reloadAsync();
                }
                // A window the user closed is disposed, so a new one is built over the same
                // controller.
                if (m_Form == null || m_Form.IsDisposed)
                {
                    m_Form = new BroadcastMessageForm(this);
                }
                m_Form.RefreshCards();
                m_Form.Show();
                // Restores a minimized window before bringing it to the front.
                m_Form.WindowState = FormWindowState.Normal;
                m_Form.BringToFront();
            });
        }

        /// <summary>
        /// Hides the window (the workstation is being locked).
        /// </summary>
        public void CloseCurrentShownForm()
        {
            runOnUIThread(() =>
            {
                if (m_Form != null && !m_Form.IsDisposed && m_Form.Visible)
                {
                    m_Form.Hide();
                }
            });
        }

        /// <summary>
        /// Loads again, then redraws an open window on the UI thread. Used when the window opens
        /// before any load has succeeded.
        /// </summary>
        private async Task reloadAsync()
        {
            await loadMessagesAsync();
            runOnUIThread(() =>
            {
                if (m_Form != null && !m_Form.IsDisposed)
                {
                    m_Form.RefreshCards();
                }
            });
        }

        private async Task loadMessagesAsync()
        {
            try
            {
                // Asks the service for every broadcast message of the user, with the sender person
                // and all recipient statuses; keep needs those statuses to tell received messages
                // from sent ones.
                IEnumerable<BroadcastMessage> messages = await m_IMController.OdataClient.For<BroadcastMessage>()
                    .Function("GetBroadcastMessagesOfUser")
                    .Set(new { personKey = CurrentUserPersonKey })
                    .Expand(x => x.Person)
                    .Expand(x => x.BroadcastMessageStatuses)
                    .FindEntriesAsync();
                // The lists are cleared only after the fetch has returned, so a failing request
                // leaves both the previous messages and m_Loaded as they were.
                lock (m_Received)
                {
                    m_Received.Clear();
                }
                lock (m_Sent)
                {
                    m_Sent.Clear();
                }
                foreach (BroadcastMessage message in messages)
                {
                    keep(message);
                }
                m_Loaded = true;
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(IMLoggers.Broadcast.DisplayName()).Error(string.Format("Loading the broadcast messages failed: {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Files the message under received (the user is a recipient and did not delete it)
        /// and under sent (the user sent it).
        /// </summary>
        private void keep(BroadcastMessage message)
        {
            // The user's own status row decides the inbox. Without one, or when it says Deleted,
            // the message is not shown as received.
            BroadcastMessageStatus myStatus = message.BroadcastMessageStatuses == null ? null
                : message.BroadcastMessageStatuses.FirstOrDefault(s => s.RecipientPersonKey == CurrentUserPersonKey);
            if (myStatus != null && myStatus.Status != (int)CommonVariables.MessageStatus.Deleted)
            {
                replace(m_Received, new BroadcastMessageDisplay(message));
            }
            // A message the user sent to themselves lands in both lists.
            if (message.SenderPersonKey == CurrentUserPersonKey)
            {
                BroadcastMessageDisplay sent = new BroadcastMessageDisplay(message);
                sent.SelectedRecipientsName = recipientsNames(message.Recipients);
                replace(m_Sent, sent);
            }
        }

        /// <summary>
        /// Removing by key before adding keeps at most one entry per message, so a repeated notice
        /// or reload replaces an entry rather than duplicating it. Ordering is left to the getters.
        /// </summary>
        private static void replace(List<BroadcastMessageDisplay> list, BroadcastMessageDisplay display)
        {
            lock (list)
            {
                list.RemoveAll(m => m.BroadcastMessageKey == display.BroadcastMessageKey);
                list.Add(display);
            }
        }

        /// <summary>
        /// Recipients is a comma-separated list of person keys. "12, 7,,x" yields the names of
        /// persons 12 and 7 and skips the empty and non-numeric parts; null or empty gives an empty
        /// string.
        /// </summary>
        private static string recipientsNames(string recipients)
        {
            List<string> names = new List<string>();
            foreach (string part in (recipients ?? string.Empty).Split(','))
            {
                long key;
                if (long.TryParse(part.Trim(), out key))
                {
                    SingleUserDisplay user = new SingleUserDisplay(key);
                    names.Add((user.FirstName + " " + user.LastName).Trim());
                }
            }
            return string.Join(", ", names);
        }

        #region Sending and changing messages
        /// <summary>
        /// Sends a message to the recipients (person keys). False when the server did not take it.
        /// </summary>
        public async Task<bool> SendAsync(string title, string content, CommonVariables.MessagePriority priority, bool isPopup,
            DateTime? expiryDate, List<long> recipients)
        {
            // Duplicate keys are dropped, so [5, 9, 5] is sent as "5,9". The message is not added
            // to the sent list here; it arrives there through the server's sent-to-sender notice.
            BroadcastMessage message = new BroadcastMessage
            {
                SenderPersonKey = CurrentUserPersonKey,
                Title = title,
                Content = content,
                Priority = (int)priority,
                IsPopup = isPopup ? "Y" : "N",
                IsMessageSent = "Y",
                EffectiveDate = DateTime.Now,
                ExpiryDate = expiryDate,
                Recipients = string.Join(",", recipients.Distinct())
            };
            return await invokeHubAsync("SendBroadcastMessage", message);
        }

        /// <summary>
        /// The user opened a received message: it is read.
        /// </summary>
        public void MarkAsRead(long broadcastMessageKey)
        {
            BroadcastMessageDisplay display;
            lock (m_Received)
            {
                display = m_Received.FirstOrDefault(m => m.BroadcastMessageKey == broadcastMessageKey);
            }
            // Only an unread message triggers the call, so reopening a read message sends nothing.
            if (display == null || display.Read != CommonVariables.MessageStatus.Unread)
            {
                return;
            }
            // The local flag changes at once and the hub call is not awaited, so the flag stays
            // Read even when the call returns false.
            display.Read = CommonVariables.MessageStatus.Read;
            var notUsed = invokeHubAsync("ChangeBroadcastMessageStatus", new BroadcastMessageStatus
            {
                BroadcastMessageStatusKey = display.BroadcastMessageStatusKey,
                BroadcastMessageKey = broadcastMessageKey,
                RecipientPersonKey = CurrentUserPersonKey,
                Status = (int)CommonVariables.MessageStatus.Read
            });
        }

        /// <summary>
        /// Deletes a message from the user's inbox, or (for the sender) from everybody's.
        /// </summary>
        public void Delete(long broadcastMessageKey, string type)
        {
            // Neither branch touches the lists. The entry leaves them when the server's delete
            // notice arrives.
            if (type == SENT)
            {
                var bySender = invokeHubAsync("DeleteBroadcastMessageBySender", broadcastMessageKey);
            }
            else
            {
                var byUser = invokeHubAsync("DeleteBroadcastMessageByUser", broadcastMessageKey);
            }
        }

        private async Task<bool> invokeHubAsync(string method, params object[] args)
        {
            try
            {
                // When not connected, the user is told and false is returned without calling the
                // hub. Any exception from the call is logged and also returns false.
                if (m_IMController.HubProxy == null || !InstantMessagingController.m_IMIsConnected)
                {
                    MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The messaging service is not available"));
                    return false;
                }
                await m_IMController.HubProxy.Invoke(method, args);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(IMLoggers.Broadcast.DisplayName()).Error(string.Format("Hub call {0} failed: {1}", method, ex.ToString()));
                return false;
            }
        }
        #endregion

        #region Server notices
        /// <summary>
        /// A pop-up message opens or raises the window; any other message only redraws a window
        /// that is already open.
        /// </summary>
        private void broadcastMessageWasSentRecipient(BroadcastMessage message)
        {
            keep(message);
            runOnUIThread(() =>
            {
                if ("Y".Equals(message.IsPopup))
                {
                    LoadBroadcastMessageWindow();
                }
                else if (m_Form != null && !m_Form.IsDisposed)
                {
                    m_Form.RefreshCards();
                }
            });
        }

        private void broadcastMessageWasSentSender(BroadcastMessage message)
        {
            keep(message);
            refreshForm();
        }

        private void broadcastMessageWasRestored(BroadcastMessage message)
        {
            keep(message);
            refreshForm();
        }

        private void broadcastMessageStatusChanged(object sender, BroadcastMessageStatus status)
        {
            // A status for another recipient changes no entry but still redraws the window. The
            // int status is cast straight to MessageStatus, and Deleted removes the entry.
            if (status.RecipientPersonKey == CurrentUserPersonKey)
            {
                lock (m_Received)
                {
                    BroadcastMessageDisplay display = m_Received.FirstOrDefault(m => m.BroadcastMessageKey == status.BroadcastMessageKey);
                    if (display != null)
                    {
                        display.Read = (CommonVariables.MessageStatus)status.Status;
                        if (display.Read == CommonVariables.MessageStatus.Deleted)
                        {
                            m_Received.Remove(display);
                        }
                    }
                }
            }
            refreshForm();
        }

        /// <summary>
        /// The sender withdrew the message, or the user deleted it in another session: it leaves
        /// the received messages.
        /// </summary>
        private void broadcastMessageRemovedFromInbox(BroadcastMessage message)
        {
            lock (m_Received)
            {
                m_Received.RemoveAll(m => m.BroadcastMessageKey == message.BroadcastMessageKey);
            }
            refreshForm();
        }

        /// <summary>
        /// The message is gone for everyone, the sender's copy too.
        /// </summary>
        private void broadcastMessageDeletedPermanently(BroadcastMessage message)
        {
            lock (m_Sent)
            {
                m_Sent.RemoveAll(m => m.BroadcastMessageKey == message.BroadcastMessageKey);
            }
            // Reuses the inbox removal, which also redraws the window.
            broadcastMessageRemovedFromInbox(message);
        }

        private void refreshForm()
        {
            runOnUIThread(() =>
            {
                if (m_Form != null && !m_Form.IsDisposed)
                {
                    m_Form.RefreshCards();
                }
            });
        }
        #endregion

        /// <summary>
        /// The shell view serves as the UI thread's control. Invoke blocks the calling thread until
        /// the action has run; on the UI thread itself the action runs directly.
        /// </summary>
        private static void runOnUIThread(Action action)
        {
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
