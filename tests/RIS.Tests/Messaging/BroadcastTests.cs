/*
 * Checks broadcast messages through the IM server. The compose form refuses a message with no
 * title, a message composed from the broadcast window reaches the ticked user and joins the sent
 * list, and a pop-up message sent to this user reopens the hidden window with its card. One
 * Dialogs callback serves the whole test: it fills any NewBroadcastMessageForm and records the
 * text of every other dialog in said. The OtherChatUser with key 12 is both the recipient of the
 * first message and the sender of the pop-up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Messaging
{
    /// <summary>
    /// Joins the IMServer collection, so xUnit never runs these tests in parallel with the other
    /// chat tests that share the server.
    /// </summary>
    [Collection("IMServer")]
    public class BroadcastTests
    {
        [Fact]
        public void A_broadcast_message_is_sent_to_the_users_ticked_and_one_sent_to_the_user_pops_up_in_a_card()
        {
            OpenChat(Session.Radiologist);
            Velneto.LandeTor.UI.Views.RISShellView shell = Velneto.LandeTor.UI.Views.RISShellView.getInstance();
            List<string> said = new List<string>();
            using (OtherChatUser tech = new OtherChatUser(12))
            using (new Dialogs(f =>
            {
                NewBroadcastMessageForm compose = f as NewBroadcastMessageForm;
                if (compose == null)
                {
                    said.Add(MessageText(f));
                    return DialogResult.OK;
                }
                // The first two text boxes, in the order AllControls lists them, take the title
                // and the content. The user behind tech is then ticked as the recipient.
                List<TextBox> boxes = AllControls(compose).OfType<TextBox>().ToList();
                boxes[0].Text = "Downtime 6010";
                boxes[1].Text = "The CT is down at noon";
                Tick(compose, "Teck", "Tecker, Tom");
                return DialogResult.OK;
            }))
            {
                // No title: the message is not sent.
                using (NewBroadcastMessageForm empty = new NewBroadcastMessageForm())
                {
                    // Shown directly rather than through the ribbon, so its Send can be clicked
                    // with both boxes still empty. The refusal message lands in said.
                    empty.Show();
                    AllControls(empty).OfType<Button>().First(b => b.Text == "Send").PerformClick();
                    Assert.Contains("Please enter a title and a content", said);
                }

                BroadcastMessageController broadcasts = BroadcastMessageController.Instance;
                Ribbon.Click(shell, "Broadcast");
                // The controller's window field is read once, after the ribbon click; the wait
                // below covers the window becoming visible.
                Form window = Member<Form>(broadcasts, "m_Form");
                Assert.True(IMServerProcess.Until(() => window != null && window.Visible), "no broadcast window");
                // Opens the compose form, which the callback fills and confirms with OK.
                Member<ToolStripButton>(window, "m_BtnNew").PerformClick();

                // The other client must get a BroadcastMessageWasSentRecipient event whose Title
                // is the one typed.
                Assert.True(IMServerProcess.Until(() => tech.Received.Any(r => r.Item1 == "BroadcastMessageWasSentRecipient" && (string)r.Item2["Title"] == "Downtime 6010")), "not received");
                Assert.True(IMServerProcess.Until(() => broadcasts.SentMessages.Any(m => m.Title == "Downtime 6010")), "not among the sent");

                // A message to the user that pops up: the closed window opens with its card.
                window.Hide();
                // The window was hidden first, so only the pop-up can make it visible again.
                // Recipients "11" is the logged-in user, IsPopup "Y" asks for the pop-up, and the
                // invoke is awaited for up to ten seconds.
                tech.Hub.Invoke<Newtonsoft.Json.Linq.JToken>("SendBroadcastMessage", new Newtonsoft.Json.Linq.JObject
                {
                    ["Title"] = "Reply 6010",
                    ["Content"] = "Noted",
                    ["IsPopup"] = "Y",
                    ["Recipients"] = "11"
                }).Wait(10000);
                Assert.True(IMServerProcess.Until(() => window.Visible && AllControls(window).OfType<CardBroadcastMessage>().Any(c => c.Title == "Reply 6010")), "no pop-up");
                // A message arriving this way counts as unread.
                Assert.True(broadcasts.NumberOfUnreadMessages > 0);
            }
        }
    }
}
