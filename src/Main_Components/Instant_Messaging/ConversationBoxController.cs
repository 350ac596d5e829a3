using System;
using System.Collections.Generic;
using System.Linq;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using WPFBubblesChatControl;
using Message = WPFBubblesChatControl.Message;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// Drives the conversation box on the right of the chat form for the focused chat: its
    /// header, its commands, the typing box and the messages shown. Every call may come from any
    /// thread; the box is changed on its own thread.
    /// </summary>
    public class ConversationBoxController
    {
        private readonly ChatWindow_WinformsHost m_ConversationBox;

        public ConversationBoxController(ChatWindow_WinformsHost conversationBox)
        {
            m_ConversationBox = conversationBox;
        }

        private void onBoxThread(Action action)
        {
            if (m_ConversationBox.InvokeRequired)
            {
                m_ConversationBox.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Enables the box's commands for the focused chat (all are off when no chat is focused).
        /// </summary>
        public void EnableChatBox(bool chatIsFocused, bool enableAddParticipants, bool enableLeaveChat, bool enableRenameChatGroup)
        {
            onBoxThread(() => m_ConversationBox.EnableCommands(chatIsFocused, enableAddParticipants, enableLeaveChat, enableRenameChatGroup));
        }

        public void EnableAddUserToChat(bool enable)
        {
            onBoxThread(() => m_ConversationBox.AddUsersEnabled = enable);
        }

        /// <summary>
        /// Allows typing, or blocks it and shows why.
        /// </summary>
        public void SetEnableTyping(bool enable, string messageInTypingBox)
        {
            onBoxThread(() => m_ConversationBox.EnableTyping(enable, messageInTypingBox));
        }

        public string GetTypingBoxText()
        {
            string text = string.Empty;
            onBoxThread(() => text = m_ConversationBox.TypingText);
            return text;
        }

        public void SetTypingBoxText(string text)
        {
            onBoxThread(() => m_ConversationBox.TypingText = text);
        }

        /// <summary>
        /// The header: the chat's header text, then the participants with how many are online,
        /// then the study status for a chat about a study.
        /// </summary>
        public void SyncConversationWindowHeader(string headerFormat, string participants, string status, int totalParticipantsCount, int onlineParticipantsCount)
        {
            string header = headerFormat ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(participants))
            {
                header += Environment.NewLine + string.Format(GUIIntercept.ApplyTranslation("{0} ({1} of {2} online)"), participants, onlineParticipantsCount, totalParticipantsCount);
            }
            if (!string.IsNullOrWhiteSpace(status))
            {
                header += Environment.NewLine + status;
            }
            onBoxThread(() => m_ConversationBox.HeaderText = header);
        }

        /// <summary>
        /// Shows or hides the link for older messages.
        /// </summary>
        public void SetCanShowPreviousMessages(bool canShow)
        {
            onBoxThread(() => m_ConversationBox.CanShowPreviousMessages = canShow);
        }

        /// <summary>
        /// Asks for older messages when the box is not full yet (a full box offers its link
        /// instead).
        /// </summary>
        public void DisplayPreviousMessages()
        {
            bool fits = true;
            onBoxThread(() => fits = m_ConversationBox.MessagesFitInView);
            if (fits)
            {
                LogManager.GetCachedLogger(IMLoggers.Client.DisplayName()).Debug("The conversation box is not full - ask for previous messages");
                onBoxThread(() => m_ConversationBox.RequestPreviousMessages());
            }
        }

        public void InsertMsgToChat(Message message, bool addToTop, bool isPartOfBulk)
        {
            onBoxThread(() => m_ConversationBox.AddMessages(new List<Message> { message }, addToTop));
        }

        /// <summary>
        /// Adds several messages at once; on top they come newest first, as the chat keeps them.
        /// </summary>
        public void InsertMsgBulkToChat(List<Message> messages, bool addToTop)
        {
            onBoxThread(() => m_ConversationBox.AddMessages(messages, addToTop));
        }

        public void ClearChatBox()
        {
            onBoxThread(() => m_ConversationBox.ClearMessages());
        }

        /// <summary>
        /// Shows the whole list, oldest first.
        /// </summary>
        public void ShowListOfMessagesInConversationBox(List<Message> messages)
        {
            List<Message> copy = messages.ToList();
            onBoxThread(() => m_ConversationBox.AddMessages(copy, false));
        }

        /// <summary>
        /// The other side read the messages up to the key (or every unread one).
        /// </summary>
        public void ReadConfirmationFromMsgKey(decimal lastReadMessageKey, bool updateAllUnreadMessages)
        {
            onBoxThread(() => m_ConversationBox.MarkRead((long)lastReadMessageKey, updateAllUnreadMessages));
        }
    }
}
