using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// The "Chats" tab of the chat form: the chat headers one under the other, the first one on
    /// top, each as wide as the tab.
    /// </summary>
    public class ChatContainer : UserControl
    {
        private readonly FlowLayoutPanel flowLayoutPanelOfChats = new FlowLayoutPanel();

        public ChatContainer()
        {
            flowLayoutPanelOfChats.Dock = DockStyle.Fill;
            flowLayoutPanelOfChats.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanelOfChats.WrapContents = false;
            flowLayoutPanelOfChats.AutoScroll = true;
            flowLayoutPanelOfChats.Resize += new EventHandler(flowLayoutPanelOfChats_Resize);
            this.Controls.Add(flowLayoutPanelOfChats);
        }

        /// <summary>
        /// Puts the chat's control at the top of the list, or at its end.
        /// </summary>
        public void AddChatControl(SingleChatControl chatControl, bool asFirst)
        {
            chatControl.Width = chatWidth();
            flowLayoutPanelOfChats.Controls.Add(chatControl);
            if (asFirst)
            {
                flowLayoutPanelOfChats.Controls.SetChildIndex(chatControl, 0);
            }
        }

        public void RemoveChatControl(SingleChatControl chatControl)
        {
            flowLayoutPanelOfChats.Controls.Remove(chatControl);
        }

        public void MoveChatControlToTop(SingleChatControl chatControl)
        {
            if (flowLayoutPanelOfChats.Controls.Contains(chatControl))
            {
                flowLayoutPanelOfChats.Controls.SetChildIndex(chatControl, 0);
                flowLayoutPanelOfChats.ScrollControlIntoView(chatControl);
            }
        }

        /// <summary>
        /// Makes every chat as wide as the list.
        /// </summary>
        public void flowLayoutPanelOfChats_Resize(object sender, EventArgs e)
        {
            int width = chatWidth();
            foreach (Control control in flowLayoutPanelOfChats.Controls)
            {
                SingleChatControl chatControl = control as SingleChatControl;
                if (chatControl != null && chatControl.Width != width)
                {
                    chatControl.Width = width;
                }
            }
        }

        private int chatWidth()
        {
            // Leaves room for the vertical scroll bar so no horizontal one is needed.
            return Math.Max(100, flowLayoutPanelOfChats.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 2);
        }
    }
}
