/*
 * Keeps the ordered list of chat controllers and mirrors that order in the ChatContainer control.
 * Add, Remove and MakeThisChatFirst first move themselves onto the shell view's UI thread. They
 * then change the list under m_ListLock and touch the container only after the lock is released.
 * Readers get copies, or single answers taken under the same lock. When a chat is added, its
 * control's and controller's events are rewired to this class's events, each carrying the chat or
 * data it came from, and a few of them first expand the chat they concern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// Holds the list of the user's chats, newest activity first, and their headers in the chat
    /// container. It passes each chat's events on as its own, naming the chat they came from.
    /// </summary>
    public class ChatsContainerController
    {
        public event ChatControllerHandler ChatTypeChanged;
        public event ChatControllerHandler ChatExpanding;
        public event ChatControllerHandler ChatCollapsing;
        public event ChatUsersHandler StartNewChatWithUsers;
        public event ChatUsersHandler RemoveParticipantsFromChat;
        public event ChatUserHandler AddUserToContactsAndGroupsControl;
        public event ChatUserHandler PresentDetailsOfUser;
        public event TreeNodesCSHandler NewContactsWasAddedToChat;
        public event ChatControllerHandler EditChatParticipants;
        public event ChatControllerHandler UserLeavingChat;
        public event ChatControllerHandler UserLeavingAndClosingChat;

        /// <summary>
        /// The visual list of chat controls; Add, Remove and MakeThisChatFirst keep its order in
        /// step with m_ChatsList.
        /// </summary>
        private readonly ChatContainer m_ChatContainer = new ChatContainer();
        private readonly List<SingleChatController> m_ChatsList = new List<SingleChatController>();
        /// <summary>
        /// Guards m_ChatsList, and is held only while the list is read or changed.
        /// </summary>
        private readonly object m_ListLock = new object();

        public ChatContainer GetChatContainer()
        {
            return m_ChatContainer;
        }

        /// <summary>
        /// A snapshot of the chats, in the order shown.
        /// </summary>
        public List<SingleChatController> ChatsList
        {
            get
            {
                lock (m_ListLock)
                {
                    // Returns a copy, so callers can loop over it while chats are added or
                    // removed.
                    return new List<SingleChatController>(m_ChatsList);
                }
            }
        }

        public SingleChatController FindChat(string chatInstanceId)
        {
            lock (m_ListLock)
            {
                // Returns null when no chat has that id.
                return m_ChatsList.FirstOrDefault(c => c.m_ChatInstanceId == chatInstanceId);
            }
        }

        public int NumberOfUnreadChats
        {
            get
            {
                lock (m_ListLock)
                {
                    // A chat counts as unread while its m_IsChatWasRead is false.
                    return m_ChatsList.Count(c => !c.m_IsChatWasRead);
                }
            }
        }

        /// <summary>
        /// Adds the chat (a chat with the same id is not added twice), on top or at the end.
        /// </summary>
        public void Add(SingleChatController chat, bool asFirst)
        {
            // When called from another thread, the call is rerun synchronously on the shell's UI
            // thread, because the container control must be changed there.
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().Invoke(new Action(() => Add(chat, asFirst)));
                return;
            }
            lock (m_ListLock)
            {
                // Contains compares controllers with their Equals, so an already listed chat
                // returns here before subscribe would hook its events a second time.
                if (m_ChatsList.Contains(chat))
                {
                    return;
                }
                if (asFirst)
                {
                    m_ChatsList.Insert(0, chat);
                }
                else
                {
                    m_ChatsList.Add(chat);
                }
            }
            LogManager.GetCachedLogger(IMLoggers.Client.DisplayName()).Debug(string.Format("Chat {0} was added to the chats list", chat.m_ChatInstanceId));
            // Subscribing and adding the control happen outside the lock.
            subscribe(chat);
            m_ChatContainer.AddChatControl(chat.ChatControl, asFirst);
        }

        public void Remove(SingleChatController chat)
        {
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().Invoke(new Action(() => Remove(chat)));
                return;
            }
            lock (m_ListLock)
            {
                // A chat that is not in the list is left alone and not disposed.
                if (!m_ChatsList.Remove(chat))
                {
                    return;
                }
            }
            LogManager.GetCachedLogger(IMLoggers.Client.DisplayName()).Debug(string.Format("Chat {0} was removed from the chats list", chat.m_ChatInstanceId));
            // A chat without a control is only disposed.
            if (chat.ChatControl != null)
            {
                m_ChatContainer.RemoveChatControl(chat.ChatControl);
            }
            // The controller is disposed after its control has left the container.
            chat.Dispose();
        }

        public void MakeThisChatFirst(SingleChatController chat)
        {
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().Invoke(new Action(() => MakeThisChatFirst(chat)));
                return;
            }
            lock (m_ListLock)
            {
                // An unknown chat is ignored; a listed one moves to index 0, and its control moves
                // to the top.
                if (!m_ChatsList.Remove(chat))
                {
                    return;
                }
                m_ChatsList.Insert(0, chat);
            }
            m_ChatContainer.MoveChatControlToTop(chat.ChatControl);
        }

        /// <summary>
        /// Collapses every expanded chat but the one given (which may be null).
        /// </summary>
        public void CollapseAllBut(SingleChatController chatToKeep)
        {
            // Loops over the snapshot, so changing Expanded never runs under the lock.
            foreach (SingleChatController chat in ChatsList)
            {
                if (chat != chatToKeep && chat.Expanded)
                {
                    chat.Expanded = false;
                }
            }
        }

        private void subscribe(SingleChatController chat)
        {
            SingleChatControl control = chat.ChatControl;
            // Expand and collapse events from the control are raised with the controller as the
            // argument, not the control.
            control.ChatExpanding += (sender) => ChatExpanding?.Invoke(chat);
            control.ChatCollapsing += (sender) => ChatCollapsing?.Invoke(chat);
            chat.ChatTypeChanged += (sender) => ChatTypeChanged?.Invoke(sender);
            chat.StartNewChatWithUsersFromController += (users) => StartNewChatWithUsers?.Invoke(users);
            chat.RemoveParticipantFromController += (users) =>
            {
                // Removing is done in the focused chat, so the chat is focused first.
                chat.Expanded = true;
                RemoveParticipantsFromChat?.Invoke(users);
            };
            chat.AddUserToContactsAndGroupsFromController += (user) => AddUserToContactsAndGroupsControl?.Invoke(user);
            chat.PresentUserDetailsFromSingleChatController += (user) => PresentDetailsOfUser?.Invoke(user);
            // The chat is expanded, then the single added contact is wrapped in a one-element list
            // for the NewContactsWasAddedToChat handlers.
            chat.NewContactWasAddedToChat += (node) =>
            {
                chat.Expanded = true;
                NewContactsWasAddedToChat?.Invoke(new List<TreeNodeCS> { node });
            };
            chat.EditChatParticipantsClicked += (sender) => EditChatParticipants?.Invoke(sender);
            chat.LeaveChat += (sender) => UserLeavingChat?.Invoke(sender);
            chat.LeaveAndCloseChat += (sender) => UserLeavingAndClosingChat?.Invoke(sender);
            chat.RenameGroupChat += (sender) =>
            {
                // Renaming works on the focused chat, as from the conversation box.
                chat.Expanded = true;
                // The rename goes straight to the RISChatController singleton, not through an
                // event of this class.
                RISChatController.Instance.RenmaeGroupChatAndNotifyAboutIt(chat, EventArgs.Empty);
            };
        }
    }
}
