/*
 * Shows a window of broadcast message cards in two tabs, inbox and sent, built from lists the
 * controller holds. RefreshCards rebuilds both card lists and the inbox tab count from the
 * controller. Clicking a card records its key and type as the current selection, which the Delete
 * button then passes to the controller; clicking an unread inbox card also marks it read there.
 * The New button opens NewBroadcastMessageForm modally and hands its values to the controller's
 * SendAsync. When the user closes the window it is hidden instead, so the same instance can be
 * shown again.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Controls;

    using InstantMessageServices.Common;

    /// <summary>
    /// The broadcast messages window: the messages received (unread ones in bold) and the ones
    /// sent, each as a card that opens to its content; a new message and deleting the selected
    /// one from the tool bar. Closing only hides it.
    /// </summary>
    public class BroadcastMessageForm : Base.RISForm
    {
        /// <summary>
        /// Source of the message lists and unread count, and of the send, mark-read and delete
        /// operations; set once in the constructor.
        /// </summary>
        private readonly BroadcastMessageController m_Controller;
        private readonly ToolStrip m_ToolStrip = new ToolStrip();
        private readonly ToolStripButton m_BtnNew = new ToolStripButton();
        private readonly ToolStripButton m_BtnDelete = new ToolStripButton();
        private readonly TabControl m_Tabs = new TabControl();
        private readonly TabPage m_TabInbox = new TabPage();
        private readonly TabPage m_TabSent = new TabPage();
        private readonly FlowLayoutPanel m_InboxCards = new FlowLayoutPanel();
        private readonly FlowLayoutPanel m_SentCards = new FlowLayoutPanel();
        /// <summary>
        /// Key of the last clicked card; -1 means nothing is selected, which btnDelete_Click checks
        /// before deleting and sets again after a delete.
        /// </summary>
        private long m_SelectedKey = -1;
        /// <summary>
        /// INBOX or SENT for the selected card, passed with the key to Delete so the controller
        /// knows which list the message belongs to.
        /// </summary>
        private string m_SelectedType = null;

        public BroadcastMessageForm(BroadcastMessageController controller)
        {
            m_Controller = controller;
            this.Text = GUIIntercept.ApplyTranslation("Broadcast Messages");
            this.Size = new Size(520, 600);
            this.StartPosition = FormStartPosition.CenterScreen;
            m_BtnNew.Text = GUIIntercept.ApplyTranslation("New Message");
            m_BtnDelete.Text = GUIIntercept.ApplyTranslation("Delete");
            m_BtnNew.Click += new EventHandler(btnNew_Click);
            m_BtnDelete.Click += new EventHandler(btnDelete_Click);
            m_ToolStrip.Items.AddRange(new ToolStripItem[] { m_BtnNew, m_BtnDelete });
            // Both panels stack cards in one scrolling column, and each resize refits the card
            // widths to the panel's new client width.
            foreach (FlowLayoutPanel cards in new[] { m_InboxCards, m_SentCards })
            {
                cards.Dock = DockStyle.Fill;
                cards.FlowDirection = FlowDirection.TopDown;
                cards.WrapContents = false;
                cards.AutoScroll = true;
                cards.Resize += (s, e) => fitCards((FlowLayoutPanel)s);
            }
            m_TabInbox.Controls.Add(m_InboxCards);
            m_TabSent.Controls.Add(m_SentCards);
            m_Tabs.TabPages.Add(m_TabInbox);
            m_Tabs.TabPages.Add(m_TabSent);
            m_Tabs.Dock = DockStyle.Fill;
            this.Controls.Add(m_Tabs);
            // The tool strip is added after the fill-docked tabs, so it docks first and takes its
            // edge, and the tabs fill what is left.
            this.Controls.Add(m_ToolStrip);
            this.FormClosing += (s, e) =>
            {
                // Only a close started by the user becomes a hide; other close reasons, such as
                // the application shutting down, go ahead.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Hide();
                }
            };
        }

        /// <summary>
        /// Builds the cards again from the controller's lists.
        /// </summary>
        public void RefreshCards()
        {
            // Each list gets its own type tag, so its cards and their selection events say whether
            // the message was received or sent.
            fill(m_InboxCards, m_Controller.ReceivedMessages, BroadcastMessageController.INBOX);
            fill(m_SentCards, m_Controller.SentMessages, BroadcastMessageController.SENT);
            int unread = m_Controller.NumberOfUnreadMessages;
            // The unread count is shown only when it is above zero: 3 unread gives "Inbox (3)",
            // and 0 gives plain "Inbox".
            m_TabInbox.Text = GUIIntercept.ApplyTranslation("Inbox") + (unread > 0 ? " (" + unread + ")" : string.Empty);
            m_TabSent.Text = GUIIntercept.ApplyTranslation("Sent");
        }

        private void fill(FlowLayoutPanel cards, List<BroadcastMessageDisplay> messages, string type)
        {
            // Layout is suspended while the old cards go and the new ones come, so the panel lays
            // out once at ResumeLayout.
            cards.SuspendLayout();
            foreach (Control control in cards.Controls)
            {
                control.Dispose();
            }
            cards.Controls.Clear();
            foreach (BroadcastMessageDisplay message in messages)
            {
                CardBroadcastMessage card = new CardBroadcastMessage(type, message, this.RightToLeft);
                // The width is set before resizeHeaderContent, so the header is laid out for the
                // card's final width.
                card.Width = cardWidth(cards);
                card.resizeHeaderContent();
                // Bold marks an unread received message, and card_SelectedCard later uses the bold
                // font itself as its unread test.
                if (type == BroadcastMessageController.INBOX && message.Read == CommonVariables.MessageStatus.Unread)
                {
                    card.Font = new Font(card.Font, FontStyle.Bold);
                }
                card.SelectedCard += new MouseHandler(card_SelectedCard);
                cards.Controls.Add(card);
            }
            cards.ResumeLayout();
        }

        private void fitCards(FlowLayoutPanel cards)
        {
            foreach (Control control in cards.Controls)
            {
                CardBroadcastMessage card = control as CardBroadcastMessage;
                if (card != null)
                {
                    card.Width = cardWidth(cards);
                    card.resizeHeaderContent();
                }
            }
        }

        /// <summary>
        /// Leaves room for the vertical scroll bar plus 6 pixels, with a floor of 200. For example,
        /// a 500-pixel client width with a 17-pixel scroll bar gives 477, and a 150-pixel width
        /// gives 200.
        /// </summary>
        private static int cardWidth(FlowLayoutPanel cards)
        {
            return Math.Max(200, cards.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 6);
        }

        /// <summary>
        /// A card was clicked: it is the selected message, and a received one is now read.
        /// </summary>
        private void card_SelectedCard(object sender, MouseEventArgs e, long key, string type)
        {
            m_SelectedKey = key;
            m_SelectedType = type;
            CardBroadcastMessage card = sender as CardBroadcastMessage;
            // Because the bold font is the unread test, a second click on the same card does not
            // mark it read again.
            if (type == BroadcastMessageController.INBOX && card != null && card.Font.Bold)
            {
                card.Font = new Font(card.Font, FontStyle.Regular);
                m_Controller.MarkAsRead(key);
                int unread = m_Controller.NumberOfUnreadMessages;
                m_TabInbox.Text = GUIIntercept.ApplyTranslation("Inbox") + (unread > 0 ? " (" + unread + ")" : string.Empty);
            }
        }

        /// <summary>
        /// The handler is async void because it is an event handler. The using block spans the
        /// await, so the dialog is disposed only after SendAsync finishes.
        /// </summary>
        private async void btnNew_Click(object sender, EventArgs e)
        {
            using (NewBroadcastMessageForm newForm = new NewBroadcastMessageForm())
            {
                if (newForm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                bool sent = await m_Controller.SendAsync(newForm.MessageTitle, newForm.MessageContent, newForm.Priority,
                    newForm.IsPopup, newForm.ExpiryDate, newForm.Recipients);
                if (sent)
                {
                    // After a successful send the Sent tab is brought forward; this handler does
                    // not rebuild the cards itself.
                    m_Tabs.SelectedTab = m_TabSent;
                }
                else
                {
                    MessageBoxCS.Show(this, GUIIntercept.ApplyTranslation("The message could not be sent"));
                }
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (m_SelectedKey < 0)
            {
                MessageBoxCS.Show(this, GUIIntercept.ApplyTranslation("Please select a message"));
                return;
            }
            // Nothing is deleted unless the user answers Yes.
            if (MessageBoxCS.Show(this, GUIIntercept.ApplyTranslation("Delete the selected message?"), GUIIntercept.ApplyTranslation("Delete"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                m_Controller.Delete(m_SelectedKey, m_SelectedType);
                // Clearing the key makes the next Delete press ask for a selection again;
                // m_SelectedType is overwritten on the next card click.
                m_SelectedKey = -1;
            }
        }
    }
}
