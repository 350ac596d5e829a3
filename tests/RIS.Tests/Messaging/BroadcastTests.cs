using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Controls.MultiSelect;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Messaging
{
    [Collection("IMServer")]
    public class BroadcastTests
    {
        [Fact]
        public void A_broadcast_message_is_sent_to_the_picked_users_and_one_sent_to_the_user_arrives()
        {
            OpenChat(Session.Radiologist);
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
                List<TextBox> boxes = AllControls(compose).OfType<TextBox>().ToList();
                boxes[0].Text = "Downtime 6010";
                boxes[1].Text = "The CT is down at noon";
                DataTable users = (DataTable)Member<MultiSelectControlExtended>(compose, "m_Recipients").DataSource;
                users.Select("PERSON_KEY = 12")[0][MultiSelectControlExtended.SelectedColumn] = 'Y';
                return DialogResult.OK;
            }))
            {
                // No title: the message is not sent.
                using (NewBroadcastMessageForm empty = new NewBroadcastMessageForm())
                {
                    empty.Show();
                    AllControls(empty).OfType<Button>().First(b => b.Text == "Send").PerformClick();
                    Assert.Contains("Please enter a title and a content", said);
                }

                BroadcastMessageController broadcasts = BroadcastMessageController.Instance;
                broadcasts.LoadBroadcastMessageWindow();
                Form window = Member<Form>(broadcasts, "m_Form");
                Member<ToolStripButton>(window, "m_BtnNew").PerformClick();

                Assert.True(IMServerProcess.Until(() => tech.Received.Any(r => r.Item1 == "BroadcastMessageWasSentRecipient" && (string)r.Item2["Title"] == "Downtime 6010")), "not received");
                Assert.True(IMServerProcess.Until(() => broadcasts.SentMessages.Any(m => m.Title == "Downtime 6010")), "not among the sent");

                tech.Hub.Invoke<Newtonsoft.Json.Linq.JToken>("SendBroadcastMessage", new Newtonsoft.Json.Linq.JObject
                {
                    ["Title"] = "Reply 6010",
                    ["Content"] = "Noted",
                    ["Recipients"] = "11"
                }).Wait(10000);
                Assert.True(IMServerProcess.Until(() => broadcasts.ReceivedMessages.Any(m => m.Title == "Reply 6010")), "not arrived");
                Assert.True(broadcasts.NumberOfUnreadMessages > 0);
            }
        }
    }
}
