// Stand-in for the instant messaging server: the conversations. It keeps each chat's participants, admin and title,
// stores the messages with their recipients and read marks, writes the information messages (joined, left, removed,
// renamed, new admin, closed) and tells the participants' clients through the hub; it also keeps the users' presence
// and answers the reads of chats and history.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InstantMessageServices.Common;
using InstantMessageServices.Models;

namespace IMServer
{
    public class ChatService
    {
        private readonly IMStore mStore;
        private readonly SignalRTransport mTransport;

        public ChatService(IMStore store, SignalRTransport transport)
        {
            mStore = store;
            mTransport = transport;
        }

        #region Chats
        /// <summary>
        /// The chat, made with the creator as admin and these participants when it is new.
        /// </summary>
        private ChatRecord getOrCreateChat(string chatId, string chatType, InstantMessageHeader header, long creator, IEnumerable<long> participants)
        {
            if (string.IsNullOrEmpty(chatId))
            {
                throw new HubException("A chat id is needed");
            }
            ChatRecord chat;
            if (mStore.Chats.TryGetValue(chatId, out chat))
            {
                return chat;
            }
            chat = new ChatRecord
            {
                ChatInstanceId = chatId,
                ChatType = string.IsNullOrEmpty(chatType) ? "O" : chatType,
                Header = new InstantMessageHeader
                {
                    ChatInstanceId = chatId,
                    Title = header != null ? header.Title : null,
                    SiteWorklistKey = header != null ? header.SiteWorklistKey : null,
                    CreatedByPersonKey = creator
                }
            };
            if (chat.Header.SiteWorklistKey.HasValue && mStore.Data.FindStudy(chat.Header.SiteWorklistKey) == null)
            {
                throw new HubException("Unknown study " + chat.Header.SiteWorklistKey);
            }
            foreach (long key in participants.Distinct())
            {
                chat.Participants.Add(key);
                chat.EverParticipants.Add(key);
            }
            chat.StatusMessage = new InstantMessage
            {
                InstantMessageKey = mStore.NextMessageKey(),
                ChatInstanceId = chatId,
                SenderPersonKey = creator,
                ChatType = chat.ChatType,
                ImType = "S",
                SentDate = DateTime.Now
            };
            updateStatus(chat);
            mStore.Chats.Add(chatId, chat);
            mStore.Messages.Add(chat.StatusMessage);
            return chat;
        }

        private ChatRecord findChat(string chatId)
        {
            ChatRecord chat;
            if (chatId == null || !mStore.Chats.TryGetValue(chatId, out chat))
            {
                throw new HubException("Unknown chat " + chatId);
            }
            return chat;
        }

        private static void mustTakePart(ChatRecord chat, long caller)
        {
            if (!chat.Participants.Contains(caller))
            {
                throw new HubException(CommonVariables.YOURE_NOT_A_PART_OF_THE_CHAT);
            }
        }

        /// <summary>
        /// The status record follows the participants: its content is their keys, its date the
        /// last change.
        /// </summary>
        private static void updateStatus(ChatRecord chat)
        {
            chat.StatusMessage.Content = string.Join(",", chat.Participants);
            chat.StatusMessage.SentDate = DateTime.Now;
            chat.StatusMessage.InstantMsgRecipients = chat.Participants
                .Select(p => new InstantMessageRecipient { InstantMessageKey = chat.StatusMessage.InstantMessageKey, RecipientPersonKey = p, IsRead = true }).ToList();
        }

        /// <summary>
        /// Stores a message of the chat: a user's message goes to the others, an information
        /// message to everyone in the chat (sender too).
        /// </summary>
        private InstantMessage store(ChatRecord chat, long sender, string content, string imType, string machineName, IEnumerable<long> recipients)
        {
            InstantMessage message = new InstantMessage
            {
                InstantMessageKey = mStore.NextMessageKey(),
                ChatInstanceId = chat.ChatInstanceId,
                SenderPersonKey = sender,
                SentFromMachineName = machineName,
                Content = content,
                ChatType = chat.ChatType,
                ImType = imType,
                SentDate = DateTime.Now
            };
            message.InstantMsgRecipients = recipients.Distinct()
                .Select(r => new InstantMessageRecipient { InstantMessageKey = message.InstantMessageKey, RecipientPersonKey = r, IsRead = r == sender }).ToList();
            mStore.Messages.Add(message);
            return message;
        }

        /// <summary>
        /// A copy of the message for a client: the chat's header with its study, and as
        /// recipients everyone in the chat but the sender.
        /// </summary>
        private InstantMessage describe(InstantMessage message, ChatRecord chat)
        {
            return new InstantMessage
            {
                InstantMessageKey = message.InstantMessageKey,
                ChatInstanceId = message.ChatInstanceId,
                SenderPersonKey = message.SenderPersonKey,
                SentFromMachineName = message.SentFromMachineName,
                Content = message.Content,
                ChatType = chat.ChatType,
                ImType = message.ImType,
                SentDate = message.SentDate,
                InstantMessageHeader = describeHeader(chat),
                InstantMsgRecipients = chat.Participants.Where(p => p != message.SenderPersonKey)
                    .Select(p => new InstantMessageRecipient { InstantMessageKey = message.InstantMessageKey, RecipientPersonKey = p }).ToList()
            };
        }

        /// <summary>
        /// A stored message as it is read back: its own recipients and read marks.
        /// </summary>
        private InstantMessage describeStored(InstantMessage message, ChatRecord chat)
        {
            InstantMessage copy = describe(message, chat);
            copy.InstantMsgRecipients = message.InstantMsgRecipients == null ? new List<InstantMessageRecipient>() : message.InstantMsgRecipients
                .Select(r => new InstantMessageRecipient { InstantMessageKey = r.InstantMessageKey, RecipientPersonKey = r.RecipientPersonKey, IsRead = r.IsRead }).ToList();
            return copy;
        }

        private InstantMessageHeader describeHeader(ChatRecord chat)
        {
            return new InstantMessageHeader
            {
                ChatInstanceId = chat.ChatInstanceId,
                Title = chat.Header.Title,
                SiteWorklistKey = chat.Header.SiteWorklistKey,
                CreatedByPersonKey = chat.Header.CreatedByPersonKey,
                SiteWorklist = mStore.Data.FindStudy(chat.Header.SiteWorklistKey)
            };
        }

        private static bool canRead(InstantMessage message, long personKey)
        {
            return message.SenderPersonKey == personKey
                || (message.InstantMsgRecipients != null && message.InstantMsgRecipients.Any(r => r.RecipientPersonKey == personKey));
        }
        #endregion

        #region Hub calls
        /// <summary>
        /// A user's message. The first message of a private chat makes the chat (its sender and
        /// recipients); a private chat someone removed from his list comes back to him.
        /// </summary>
        public InstantMessage SendMessage(long caller, InstantMessage message)
        {
            if (message == null || string.IsNullOrWhiteSpace(message.Content))
            {
                throw new HubException("An empty message is not sent");
            }
            lock (mStore.Lock)
            {
                List<long> participants = new List<long> { caller };
                if (message.InstantMsgRecipients != null)
                {
                    participants.AddRange(message.InstantMsgRecipients.Select(r => r.RecipientPersonKey));
                }
                ChatRecord chat = getOrCreateChat(message.ChatInstanceId, message.ChatType, message.InstantMessageHeader, caller, participants);
                mustTakePart(chat, caller);
                if (chat.IsPrivate)
                {
                    chat.HiddenFor.Clear();
                }
                InstantMessage stored = store(chat, caller, message.Content, "M", message.SentFromMachineName, chat.Participants.Where(p => p != caller));
                chat.LastRead[caller] = stored.InstantMessageKey;
                InstantMessage described = describe(stored, chat);
                mTransport.Push(chat.Participants, "RecieveMesssage", described);
                return described;
            }
        }

        /// <summary>
        /// The user read the chat up to the message. The others learn it: in a chat of two the
        /// key, in a bigger one every participant's last read key.
        /// </summary>
        public void MessagesWereRead(long caller, string chatId, long lastReadMessageKey)
        {
            lock (mStore.Lock)
            {
                ChatRecord chat = findChat(chatId);
                foreach (InstantMessage message in mStore.Messages.Where(m => m.ChatInstanceId == chatId && m.InstantMessageKey <= lastReadMessageKey))
                {
                    foreach (InstantMessageRecipient recipient in message.InstantMsgRecipients.Where(r => r.RecipientPersonKey == caller))
                    {
                        recipient.IsRead = true;
                    }
                }
                long previous;
                chat.LastRead.TryGetValue(caller, out previous);
                chat.LastRead[caller] = Math.Max(previous, lastReadMessageKey);
                List<long> others = chat.Participants.Where(p => p != caller).ToList();
                if (chat.Participants.Count <= 2)
                {
                    mTransport.Push(others, "MessageReceivedConfirmation", chatId, chat.LastRead[caller]);
                }
                else
                {
                    Dictionary<long, long> lastRead = chat.Participants.ToDictionary(p => p, p => chat.LastRead.ContainsKey(p) ? chat.LastRead[p] : 0);
                    mTransport.Push(others, "BulkMessageReceivedConfirmation", chatId, lastRead);
                }
            }
        }

        /// <summary>
        /// Adds people to the chat (made now if new, e.g. a group chat): each new one gets an
        /// information message, which everyone in the chat receives.
        /// </summary>
        public void AddParticipants(long caller, InstantMessage chatMessage, List<long> personKeys)
        {
            lock (mStore.Lock)
            {
                List<long> participants = new List<long> { caller };
                if (chatMessage.InstantMsgRecipients != null)
                {
                    participants.AddRange(chatMessage.InstantMsgRecipients.Select(r => r.RecipientPersonKey));
                }
                ChatRecord chat = getOrCreateChat(chatMessage.ChatInstanceId, chatMessage.ChatType, chatMessage.InstantMessageHeader, caller, participants);
                mustTakePart(chat, caller);
                foreach (long key in personKeys.Distinct())
                {
                    if (chat.Participants.Contains(key))
                    {
                        continue;
                    }
                    chat.Participants.Add(key);
                    chat.EverParticipants.Add(key);
                    chat.HiddenFor.Remove(key);
                    updateStatus(chat);
                    InstantMessage info = store(chat, caller, key + CommonVariables.USER_WAS_ADDED_TO_CONVERSATION_STR, "I", chatMessage.SentFromMachineName, chat.Participants);
                    mTransport.Push(chat.Participants, "ContactNotifiedThatHeWasAddedOrLeft", describe(info, chat));
                }
            }
        }

        public void RemoveParticipants(long caller, string chatId, List<long> personKeys)
        {
            lock (mStore.Lock)
            {
                ChatRecord chat = findChat(chatId);
                mustTakePart(chat, caller);
                if (chat.ChatType == "G" && chat.Header.CreatedByPersonKey != caller)
                {
                    throw new HubException("Only the admin of the chat removes participants");
                }
                List<long> removed = personKeys.Where(k => k != caller && chat.Participants.Contains(k)).Distinct().ToList();
                if (removed.Count == 0)
                {
                    return;
                }
                List<long> before = chat.Participants.ToList();
                chat.Participants.RemoveAll(removed.Contains);
                updateStatus(chat);
                InstantMessage info = store(chat, caller, string.Join(",", removed) + CommonVariables.USERS_REMOVED_BY_STR, "I", null, before);
                mTransport.Push(before, "ParticipantsWereRemovedFromChat", describe(info, chat));
            }
        }

        /// <summary>
        /// The user leaves the chat; the information message keeps who was in it and its title
        /// (between braces) for his history. Removing it from the list hides it from him too.
        /// A private chat is only hidden: it comes back with the next message.
        /// </summary>
        public void LeaveChat(long caller, string chatId, bool removeFromList)
        {
            lock (mStore.Lock)
            {
                ChatRecord chat;
                if (!mStore.Chats.TryGetValue(chatId, out chat))
                {
                    return;
                }
                if (chat.IsPrivate || !chat.Participants.Contains(caller))
                {
                    if (removeFromList)
                    {
                        chat.HiddenFor.Add(caller);
                        InstantMessage hidden = new InstantMessage { ChatInstanceId = chatId, SenderPersonKey = caller, ChatType = chat.ChatType, ImType = "I", SentDate = DateTime.Now };
                        mTransport.Push(new[] { caller }, "ContactLeftAndClosedChat", hidden);
                    }
                    return;
                }
                List<long> before = chat.Participants.ToList();
                chat.Participants.Remove(caller);
                updateStatus(chat);
                InstantMessage info = store(chat, caller, caller + CommonVariables.USER_LEFT_CONVERSATION_STR + " {" + chat.Header.Title + "}", "I", null, before);
                InstantMessage described = describe(info, chat);
                if (removeFromList)
                {
                    chat.HiddenFor.Add(caller);
                    mTransport.Push(chat.Participants, "ContactNotifiedThatHeWasAddedOrLeft", described);
                    mTransport.Push(new[] { caller }, "ContactLeftAndClosedChat", described);
                }
                else
                {
                    mTransport.Push(before, "ContactNotifiedThatHeWasAddedOrLeft", described);
                }
            }
        }

        /// <summary>
        /// The admin closes the chat: nobody is in it any more.
        /// </summary>
        public void CloseChat(long caller, string chatId, bool removeFromList)
        {
            lock (mStore.Lock)
            {
                ChatRecord chat = findChat(chatId);
                mustTakePart(chat, caller);
                if (chat.Header.CreatedByPersonKey != caller)
                {
                    throw new HubException("Only the admin of the chat closes it");
                }
                List<long> before = chat.Participants.ToList();
                chat.Participants.Clear();
                updateStatus(chat);
                if (removeFromList)
                {
                    chat.HiddenFor.Add(caller);
                }
                InstantMessage info = store(chat, caller, CommonVariables.CLOSED_CHAT, "I", null, before);
                mTransport.Push(before, "AdminNotifyAboutClosingChat", describe(info, chat));
            }
        }

        public void ReplaceAdmin(long caller, string chatId, long newAdmin)
        {
            lock (mStore.Lock)
            {
                ChatRecord chat = findChat(chatId);
                mustTakePart(chat, caller);
                if (chat.Header.CreatedByPersonKey != caller || !chat.Participants.Contains(newAdmin))
                {
                    throw new HubException("Only the admin names a participant as the new admin");
                }
                chat.Header.CreatedByPersonKey = newAdmin;
                InstantMessage info = store(chat, caller, newAdmin + CommonVariables.REPLACEMENT_ADMIN, "I", null, chat.Participants);
                mTransport.Push(chat.Participants, "AdminWasReplaced", describe(info, chat));
            }
        }

        public void RenameChat(long caller, string chatId, string title)
        {
            if (string.IsNullOrWhiteSpace(title) || title.Contains("{") || title.Contains("}"))
            {
                throw new HubException("Not a chat name: " + title);
            }
            lock (mStore.Lock)
            {
                ChatRecord chat = findChat(chatId);
                mustTakePart(chat, caller);
                chat.Header.Title = title;
                InstantMessage info = store(chat, caller, CommonVariables.GROUP_NAME_CHANGED + title, "I", null, chat.Participants);
                mTransport.Push(chat.Participants, "HeaderTitleWasChanged", describe(info, chat));
            }
        }

        /// <summary>
        /// The user's presence; every connected user learns it.
        /// </summary>
        public void ChangeState(long caller, int state, string status)
        {
            RisUserState userState = new RisUserState { UserPersonKey = caller, UserState = state, UserStatus = status ?? string.Empty };
            lock (mStore.Lock)
            {
                mStore.States[caller] = userState;
            }
            mTransport.PushToAll("UpdateUserState", userState);
        }

        /// <summary>
        /// The user's last connection ended: he is offline.
        /// </summary>
        public void UserDisconnected(long personKey)
        {
            RisUserState userState;
            lock (mStore.Lock)
            {
                if (!mStore.States.TryGetValue(personKey, out userState))
                {
                    userState = new RisUserState { UserPersonKey = personKey, UserStatus = string.Empty };
                }
                userState.UserState = (int)CommonVariables.State.Offline;
                mStore.States[personKey] = userState;
            }
            mTransport.PushToAll("UserDisconnected", userState);
        }

        /// <summary>
        /// A chat about a study, started by the sender (its admin and first participant); the
        /// client adds the others next. Returns the chat's status record.
        /// </summary>
        public InstantMessage StartNewContextedChat(InstantMessage message)
        {
            if (message == null || message.InstantMessageHeader == null || !message.InstantMessageHeader.SiteWorklistKey.HasValue)
            {
                throw new HubException("A chat about a study needs the study");
            }
            lock (mStore.Lock)
            {
                if (mStore.Chats.ContainsKey(message.ChatInstanceId))
                {
                    throw new HubException("The chat exists already");
                }
                ChatRecord chat = getOrCreateChat(message.ChatInstanceId, "O", message.InstantMessageHeader, message.SenderPersonKey, new[] { message.SenderPersonKey });
                return describeStored(chat.StatusMessage, chat);
            }
        }
        #endregion

        #region Reads
        public List<RisUserState> States()
        {
            lock (mStore.Lock)
            {
                return mStore.States.Values.Select(s => new RisUserState { UserPersonKey = s.UserPersonKey, UserState = s.UserState, UserStatus = s.UserStatus }).ToList();
            }
        }

        /// <summary>
        /// The status records of the user's chats: those he is in, and those he left but did
        /// not remove from his list.
        /// </summary>
        public List<InstantMessage> ChatsOfUser(long personKey)
        {
            lock (mStore.Lock)
            {
                return mStore.Chats.Values
                    .Where(c => !c.HiddenFor.Contains(personKey) && (c.Participants.Contains(personKey) || c.EverParticipants.Contains(personKey)))
                    .OrderBy(c => c.StatusMessage.SentDate)
                    .Select(c => describeStored(c.StatusMessage, c)).ToList();
            }
        }

        /// <summary>
        /// The users' messages the user has not read, in the chats of his list.
        /// </summary>
        public List<InstantMessage> UnreadMessages(long personKey)
        {
            lock (mStore.Lock)
            {
                return mStore.Messages
                    .Where(m => m.ImType == "M" && m.InstantMsgRecipients.Any(r => r.RecipientPersonKey == personKey && !r.IsRead)
                                && !mStore.Chats[m.ChatInstanceId].HiddenFor.Contains(personKey))
                    .Select(m => describeStored(m, mStore.Chats[m.ChatInstanceId])).ToList();
            }
        }

        /// <summary>
        /// The messages of the chat the user may read before the key (from the last when the key
        /// is 0), newest first, at most count.
        /// </summary>
        public List<InstantMessage> PreviousMessages(string chatId, long personKey, long beforeKey, int count)
        {
            lock (mStore.Lock)
            {
                // A chat that no message has started yet (a new one-to-one chat) has no messages.
                ChatRecord chat;
                if (chatId == null || !mStore.Chats.TryGetValue(chatId, out chat))
                {
                    return new List<InstantMessage>();
                }
                return mStore.Messages
                    .Where(m => m.ChatInstanceId == chatId && m.ImType != "S" && (beforeKey <= 0 || m.InstantMessageKey < beforeKey) && canRead(m, personKey))
                    .OrderByDescending(m => m.InstantMessageKey).Take(Math.Max(0, count))
                    .Select(m => describeStored(m, chat)).ToList();
            }
        }

        public List<InstantMessage> MessagesAfter(string chatId, long personKey, long afterKey)
        {
            lock (mStore.Lock)
            {
                ChatRecord chat = findChat(chatId);
                return mStore.Messages
                    .Where(m => m.ChatInstanceId == chatId && m.ImType != "S" && m.InstantMessageKey > afterKey && canRead(m, personKey))
                    .Select(m => describeStored(m, chat)).ToList();
            }
        }

        /// <summary>
        /// History search: the chats of the user with a message in the period (optionally with
        /// the participant, and about the patient), each as its status record and its messages
        /// of the period. Dates read "yyyy-MM-dd HH-mm"; 0 means any participant or patient.
        /// </summary>
        public List<InstantMessage> HistoryByCriteria(string fromDate, string toDate, long personKey, long participant, decimal patient)
        {
            DateTime from = DateTime.ParseExact(fromDate, "yyyy-MM-dd HH-mm", CultureInfo.InvariantCulture);
            DateTime to = DateTime.ParseExact(toDate, "yyyy-MM-dd HH-mm", CultureInfo.InvariantCulture).AddSeconds(59);
            List<InstantMessage> result = new List<InstantMessage>();
            lock (mStore.Lock)
            {
                foreach (ChatRecord chat in mStore.Chats.Values)
                {
                    if (!chat.EverParticipants.Contains(personKey) || (participant != 0 && !chat.EverParticipants.Contains(participant)))
                    {
                        continue;
                    }
                    SiteWorklist study = mStore.Data.FindStudy(chat.Header.SiteWorklistKey);
                    if (patient != 0 && (study == null || study.PatientPersonKey != patient))
                    {
                        continue;
                    }
                    List<InstantMessage> ofPeriod = mStore.Messages
                        .Where(m => m.ChatInstanceId == chat.ChatInstanceId && m.ImType != "S" && m.SentDate >= from && m.SentDate <= to && canRead(m, personKey))
                        .ToList();
                    if (ofPeriod.Count == 0)
                    {
                        continue;
                    }
                    result.Add(describeStored(chat.StatusMessage, chat));
                    result.AddRange(ofPeriod.Select(m => describeStored(m, chat)));
                }
            }
            return result;
        }

        /// <summary>
        /// The information message written when the user last left the chat (who was in it, and
        /// its title then).
        /// </summary>
        public List<InstantMessage> LastInformationMsgOfLeavingChat(string chatId, long personKey)
        {
            lock (mStore.Lock)
            {
                ChatRecord chat = findChat(chatId);
                InstantMessage leaving = mStore.Messages
                    .Where(m => m.ChatInstanceId == chatId && m.ImType == "I" && m.SenderPersonKey == personKey && m.Content != null
                                && m.Content.Contains(CommonVariables.USER_LEFT_CONVERSATION_STR))
                    .OrderByDescending(m => m.InstantMessageKey).FirstOrDefault();
                return leaving == null ? new List<InstantMessage>() : new List<InstantMessage> { describeStored(leaving, chat) };
            }
        }

        public List<SiteWorklist> Studies()
        {
            return mStore.Data.Studies.ToList();
        }
        #endregion
    }
}
