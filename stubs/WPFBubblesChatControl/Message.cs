// Plain stand-in for the chat-bubbles control's Message: one chat message as the conversation box shows it.
using System;
using System.Drawing;

namespace WPFBubblesChatControl
{
    public class Message
    {
        public long m_IMKey;
        public string m_Content;
        public long m_SenderPersonKey;
        public string m_SenderFullName;
        public Color m_ContentColor;
        public MessageSide m_Side;
        public bool m_Read;

        public Message(long imKey, string content, long senderPersonKey, string senderFullName, Color contentColor, DateTime timestamp, MessageSide side, bool read)
        {
            m_IMKey = imKey;
            m_Content = content;
            m_SenderPersonKey = senderPersonKey;
            m_SenderFullName = senderFullName;
            m_ContentColor = contentColor;
            Timestamp = timestamp;
            m_Side = side;
            m_Read = read;
        }

        public DateTime Timestamp { get; set; }
    }
}
