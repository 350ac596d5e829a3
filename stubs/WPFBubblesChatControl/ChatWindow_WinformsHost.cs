// Plain stand-in for the WinForms host of the WPF chat-bubbles conversation box. WPF does not run here, so the
// host draws the conversation with plain WinForms controls: a header, a tool strip with the chat's commands, the
// messages as text (sender, time, content, a tick once read), a link for older messages, and a typing box with a
// send button. It raises the box's events for the program to handle.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WPFBubblesChatControl
{
    public class ChatWindow_WinformsHost : UserControl
    {
        public event EventHandler MsgSentEvent;
        public event EventHandler RenameGroupChat;
        public event EventHandler AddUsersToChat;
        public event EventHandler RefreshChat;
        public event EventHandler LeaveCurrentChat;
        public event EventHandler ShowPreviousMsgesEvent;

        private readonly Label mHeader = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 48, Padding = new Padding(4) };
        private readonly ToolStrip mCommands = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        private readonly ToolStripButton mAddUsers = new ToolStripButton("Add participants");
        private readonly ToolStripButton mRename = new ToolStripButton("Rename");
        private readonly ToolStripButton mLeave = new ToolStripButton("Leave chat");
        private readonly ToolStripButton mRefresh = new ToolStripButton("Refresh");
        private readonly LinkLabel mPrevious = new LinkLabel { Dock = DockStyle.Top, Text = "Show previous messages", TextAlign = ContentAlignment.MiddleCenter, Height = 20 };
        private readonly RichTextBox mMessages = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = Color.White, BorderStyle = BorderStyle.None };
        private readonly Panel mTypingPanel = new Panel { Dock = DockStyle.Bottom, Height = 60 };
        private readonly TextBox mTypingBox = new TextBox { Dock = DockStyle.Fill, Multiline = true };
        private readonly Button mSend = new Button { Dock = DockStyle.Right, Width = 70, Text = "Send" };
        private readonly List<Message> mShown = new List<Message>();
        private string mTypingHint = string.Empty;

        public ChatWindow_WinformsHost()
        {
            mCommands.Items.AddRange(new ToolStripItem[] { mAddUsers, mRename, mLeave, mRefresh });
            mAddUsers.Click += (s, e) => AddUsersToChat?.Invoke(this, EventArgs.Empty);
            mRename.Click += (s, e) => RenameGroupChat?.Invoke(this, EventArgs.Empty);
            mLeave.Click += (s, e) => LeaveCurrentChat?.Invoke(this, EventArgs.Empty);
            mRefresh.Click += (s, e) => RefreshChat?.Invoke(this, EventArgs.Empty);
            mPrevious.LinkClicked += (s, e) => RequestPreviousMessages();
            mSend.Click += (s, e) => Send();
            mTypingBox.KeyDown += (s, e) =>
            {
                // Enter sends, Shift+Enter starts a new line.
                if (e.KeyCode == Keys.Enter && !e.Shift)
                {
                    e.SuppressKeyPress = true;
                    Send();
                }
            };
            mTypingPanel.Controls.Add(mTypingBox);
            mTypingPanel.Controls.Add(mSend);
            Controls.Add(mMessages);
            Controls.Add(mPrevious);
            Controls.Add(mTypingPanel);
            Controls.Add(mCommands);
            Controls.Add(mHeader);
            mPrevious.Visible = false;
            EnableCommands(false, false, false, false);
            EnableTyping(false, string.Empty);
        }

        /// <summary>
        /// Lays the box out right to left (send button on the left).
        /// </summary>
        public void SetRtoLSendButton()
        {
            RightToLeft = RightToLeft.Yes;
            mSend.Dock = DockStyle.Left;
        }

        /// <summary>
        /// The text typed and not sent yet.
        /// </summary>
        public string TypingText
        {
            get { return mTypingBox.Text; }
            set { mTypingBox.Text = value ?? string.Empty; }
        }

        public string HeaderText
        {
            get { return mHeader.Text; }
            set { mHeader.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Allows or blocks typing; a blocked box shows the hint instead.
        /// </summary>
        public void EnableTyping(bool enable, string hint)
        {
            mTypingBox.ReadOnly = !enable;
            mSend.Enabled = enable;
            if (!enable)
            {
                mTypingBox.Text = hint ?? string.Empty;
            }
            else if (mTypingBox.Text == mTypingHint)
            {
                mTypingBox.Text = string.Empty;
            }
            mTypingHint = hint ?? string.Empty;
        }

        public void EnableCommands(bool chatFocused, bool addParticipants, bool leaveChat, bool renameChat)
        {
            mCommands.Enabled = chatFocused;
            mAddUsers.Enabled = addParticipants;
            mLeave.Enabled = leaveChat;
            mRename.Enabled = renameChat;
            mRefresh.Enabled = chatFocused;
        }

        public bool AddUsersEnabled
        {
            get { return mAddUsers.Enabled; }
            set { mAddUsers.Enabled = value; }
        }

        /// <summary>
        /// Shows the link that asks for older messages.
        /// </summary>
        public bool CanShowPreviousMessages
        {
            get { return mPrevious.Visible; }
            set { mPrevious.Visible = value; }
        }

        /// <summary>
        /// True while all the messages fit in the box without scrolling.
        /// </summary>
        public bool MessagesFitInView
        {
            get
            {
                if (mMessages.TextLength == 0)
                {
                    return true;
                }
                Point last = mMessages.GetPositionFromCharIndex(mMessages.TextLength - 1);
                Point first = mMessages.GetPositionFromCharIndex(0);
                return first.Y >= 0 && last.Y + mMessages.Font.Height <= mMessages.ClientSize.Height;
            }
        }

        public void RequestPreviousMessages()
        {
            ShowPreviousMsgesEvent?.Invoke(this, EventArgs.Empty);
        }

        public void ClearMessages()
        {
            mShown.Clear();
            Render(false);
        }

        /// <summary>
        /// Adds messages at the end, or before the first one when toTop is set (then in the order given, each
        /// going on top, as the conversation list itself is built).
        /// </summary>
        public void AddMessages(IEnumerable<Message> messages, bool toTop)
        {
            foreach (Message message in messages)
            {
                if (toTop)
                {
                    mShown.Insert(0, message);
                }
                else
                {
                    mShown.Add(message);
                }
            }
            Render(!toTop);
        }

        /// <summary>
        /// Marks as read the messages up to the key (all unread ones when asked).
        /// </summary>
        public void MarkRead(long lastReadKey, bool allUnread)
        {
            foreach (Message message in mShown)
            {
                if (allUnread || message.m_IMKey <= lastReadKey)
                {
                    message.m_Read = true;
                }
            }
            Render(false);
        }

        private void Send()
        {
            if (mTypingBox.ReadOnly || string.IsNullOrWhiteSpace(mTypingBox.Text))
            {
                return;
            }
            MsgSentEvent?.Invoke(this, EventArgs.Empty);
        }

        private void Render(bool scrollToEnd)
        {
            mMessages.SuspendLayout();
            mMessages.Clear();
            DateTime lastDate = DateTime.MinValue;
            foreach (Message message in mShown)
            {
                if (message.Timestamp.Date != lastDate.Date)
                {
                    lastDate = message.Timestamp;
                    AppendLine(message.Timestamp.ToLongDateString(), Color.Gray, HorizontalAlignment.Center, FontStyle.Italic);
                }
                if (message.m_Side == MessageSide.System || message.m_Side == MessageSide.MasterDate)
                {
                    AppendLine(message.m_Content, Color.DimGray, HorizontalAlignment.Center, FontStyle.Italic);
                    continue;
                }
                bool mine = message.m_Side == MessageSide.FirstMaster || message.m_Side == MessageSide.NotFirstMaster || message.m_Side == MessageSide.MasterContinued;
                string head = string.Format("{0}  {1:t}{2}", mine ? string.Empty : message.m_SenderFullName, message.Timestamp, mine && message.m_Read ? "  \u2713" : string.Empty);
                HorizontalAlignment side = mine ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                AppendLine(head.Trim(), Color.Gray, side, FontStyle.Regular);
                AppendLine(message.m_Content, mine ? Color.Black : message.m_ContentColor, side, FontStyle.Regular);
            }
            if (scrollToEnd)
            {
                mMessages.SelectionStart = mMessages.TextLength;
                mMessages.ScrollToCaret();
            }
            mMessages.ResumeLayout();
        }

        private void AppendLine(string text, Color color, HorizontalAlignment alignment, FontStyle style)
        {
            int start = mMessages.TextLength;
            mMessages.AppendText((text ?? string.Empty) + Environment.NewLine);
            mMessages.Select(start, mMessages.TextLength - start);
            mMessages.SelectionColor = color;
            mMessages.SelectionAlignment = alignment;
            mMessages.SelectionFont = new Font(mMessages.Font, style);
            mMessages.Select(mMessages.TextLength, 0);
        }
    }
}
