using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using WPFBubblesChatControl;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Messaging
{
    /// <summary>
    /// The chat of the logged-in user (the program's own chat controller) with another user's workstation,
    /// through the instant messaging server stand-in.
    /// </summary>
    [Collection("IMServer")]
    public class ChatTests
    {
        /// <summary>
        /// Covers public and non-public, instance and static members, so GetMethod also finds
        /// protected handlers such as DataGridView.OnCellClick and the form's private click
        /// handler.
        /// </summary>
        private const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Looks up a type of the program's assembly by its simple name, so that internal types
        /// such as InstantMessagingController can be reached without a reference.
        /// </summary>
        internal static System.Type RisType(string aName)
        {
            // First throws when no type has that name; if several share it, the one GetTypes lists
            // first is used.
            return typeof(ChatUser).Assembly.GetTypes().First(t => t.Name == aName);
        }

        /// <summary>Logs in (the chat connects as the shell shows), opens the chat window with the ribbon's RIS Chat tool.</summary>
        internal static object OpenChat(string aUser)
        {
            IMServerProcess.EnsureStarted();
            // The server address of the workstation config file, as the program's start reads it.
            Velneto.LandeTor.r2Common.Utils.FirstTimeLoginInfo.ConfigurationURL = "http://localhost/RIS/Service.asmx";
            // The address is set before the login so that the chat reads it when it starts.
            Session.LoginAs(aUser);
            // The shell shows before the chat starts, as in the program: the chat runs its UI work through it.
            Velneto.LandeTor.UI.Views.RISShellView shell = Velneto.LandeTor.UI.Views.RISShellView.getInstance();
            // Any dialog raised while the shell first shows is answered inside this block, so Show
            // does not block the test.
            using (new Dialogs())
            {
                if (!shell.Visible)
                {
                    shell.Show();
                }
            }
            // m_IMIsConnected is read from the type itself, not from an instance, and is polled
            // until it is true or the wait gives up.
            Assert.True(IMServerProcess.Until(() => Member<bool>(RisType("InstantMessagingController"), "m_IMIsConnected")), "not connected at sign-in");
            Ribbon.Click(shell, "RIS Chat");
            // The controller's Instance is returned untyped, so callers read its fields by name.
            object chat = Member<object>(RisType("RISChatController"), "Instance");
            Assert.True(IMServerProcess.Until(() => Member<Form>(chat, "m_RISChatForm").Visible), "no chat window");
            return chat;
        }

        /// <summary>In a user picker: types the filter, ticks the one row it leaves (as a click on its check box does), clears the filter.</summary>
        internal static void Tick(Control aPicker, string aFilter, string aName)
        {
            TextBox filter = AllControls(aPicker).OfType<TextBox>().First(t => t.Parent is Velneto.LandeTor.r2Common.Controls.MultiSelect.MultiSelectControlExtended);
            DataGridView grid = AllControls(aPicker).OfType<DataGridView>().First();
            filter.Text = aFilter;
            Assert.Equal(aName, grid.Rows.Cast<DataGridViewRow>().Single().Cells[1].Value);
            // Row 0, column 0 is the check box cell of the one row that the filter left; the
            // protected click handler is invoked the way a mouse click would raise it.
            typeof(DataGridView).GetMethod("OnCellClick", ANY).Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
            // With the filter cleared, every row shows again, so the check below finds the ticked
            // user by name among all rows.
            filter.Text = string.Empty;
            // Cells[1] holds the display name and Cells[0] holds the tick; a null tick value makes
            // this cast throw.
            Assert.True((bool)grid.Rows.Cast<DataGridViewRow>().Single(r => aName.Equals(r.Cells[1].Value)).Cells[0].Value, aName + " not ticked");
        }

        /// <summary>
        /// Types into the chat box of the focused chat and clicks Send, as the user does.
        /// </summary>
        internal static void Send(object aChat, string aText)
        {
            ChatWindow_WinformsHost box = Member<ChatWindow_WinformsHost>(aChat, "m_BubblesConversationControl");
            Button send = AllControls(box).OfType<Button>().First(b => b.Text == "Send");
            // Send stays disabled until the box accepts typing, so the text is only set once it is
            // enabled.
            Assert.True(IMServerProcess.Until(() => send.Enabled), "the chat box takes no message");
            box.TypingText = aText;
            send.PerformClick();
        }

        /// <summary>
        /// The IMServer collection runs these tests one after another on the same logged-in session
        /// and server.
        /// </summary>
        [Fact]
        public void Two_users_chat_one_to_one_and_an_unread_message_is_counted()
        {
            object chat = OpenChat(Session.Radiologist);
            using (OtherChatUser tech = new OtherChatUser(12))
            {
                ContactAndGroupListControl contacts = Member<ContactAndGroupListControl>(chat, "m_ContactAndGroupsListSection");
                // A contact group holding person 12 is loaded straight into the tree, so
                // StartNewChatWithGroup has someone to chat with.
                contacts.PopulateUserGroupsTrv("<root><GROUP_NODE val=\"Techs 6001\"><CONTACT_NODE NODE_KEY=\"12\" val=\"Tom Tecker\"/></GROUP_NODE></root>");
                contacts.StartNewChatWithGroup("Techs 6001");

                ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
                // A one-to-one chat id is the two person keys joined by an underscore: 11 and 12
                // give "11_12".
                Assert.True(IMServerProcess.Until(() => list.FindChat("11_12") != null), "no chat with tech1");
                // The new chat also has to become the focused chat, because Send writes to the
                // focused chat.
                Assert.True(IMServerProcess.Until(() => Member<object>(chat, "m_FocusedChatController") == list.FindChat("11_12")));

                // A blank message is not sent.
                Send(chat, "   ");
                Send(chat, "Hello Tom 6001");
                Assert.True(IMServerProcess.Until(() => tech.Received.Any(r => r.Item1 == "RecieveMesssage" && (string)r.Item2["Content"] == "Hello Tom 6001")));
                // A null Content counts as empty here, so a blank "M" message that was forwarded
                // would fail the test.
                Assert.DoesNotContain(tech.Received, r => ((string)r.Item2["Content"] ?? "").Trim().Length == 0 && (string)r.Item2["ImType"] == "M");

                // The answer arrives while the window is hidden: the chat counts as unread.
                Member<Form>(chat, "m_RISChatForm").Hide();
                // With aTo left at 11, the message is addressed to the logged-in radiologist.
                JObjectMessage(tech, "11_12", "Hi Ruth 6001");
                // Hiding the form beforehand means that the arriving message is counted as unread
                // instead of being read.
                Assert.True(IMServerProcess.Until(() => list.NumberOfUnreadChats == 1), "unread count");
            }
        }

        [Fact]
        public void The_state_picked_in_the_chat_window_reaches_the_other_users()
        {
            object chat = OpenChat(Session.Radiologist);
            using (OtherChatUser tech = new OtherChatUser(12))
            {
                Form window = Member<Form>(chat, "m_RISChatForm");
                ToolStripDropDownButton states = Member<ToolStripDropDownButton>(window, "toolStripDropDownBtnState");
                ToolStripItem busy = Member<ToolStripItem>(window, "busyToolStripMenuItem1");
                // What a click on the drop-down's "BUSY" item raises.
                window.GetType().GetMethod("toolStripDrDownBtnState_DropDownItemClicked", ANY).Invoke(window, new object[] { states, new ToolStripItemClickedEventArgs(busy) });
                // The state has to reach the other user as an UpdateUserState carrying sender key
                // 11 and the BUSY value, converted from the JSON tokens.
                Assert.True(IMServerProcess.Until(() => tech.Received.Any(r => r.Item1 == "UpdateUserState" && (long)r.Item2["UserPersonKey"] == 11 && (int)r.Item2["UserState"] == (int)InstantMessageServices.Common.CommonVariables.State.BUSY)), "state not sent");
                // The label has to show the same text as the item that was clicked.
                Assert.True(IMServerProcess.Until(() => Member<ToolStripItem>(window, "toolStripLblState").Text == busy.Text), "state not shown");
                // Back online for the other tests of the session.
                window.GetType().GetMethod("toolStripDrDownBtnState_DropDownItemClicked", ANY).Invoke(window, new object[] { states, new ToolStripItemClickedEventArgs(Member<ToolStripItem>(window, "onlineToolStripMenuItem1")) });
            }
        }

        internal static void JObjectMessage(OtherChatUser aFrom, string aChatId, string aText, long aTo = 11)
        {
            Newtonsoft.Json.Linq.JObject message = new Newtonsoft.Json.Linq.JObject
            {
                ["ChatInstanceId"] = aChatId,
                ["SenderPersonKey"] = aFrom.PersonKey,
                ["Content"] = aText,
                ["ChatType"] = "O",
                ["ImType"] = "M",
                ["SentDate"] = System.DateTime.Now,
                ["InstantMsgRecipients"] = new Newtonsoft.Json.Linq.JArray(new Newtonsoft.Json.Linq.JObject { ["RecipientPersonKey"] = aTo })
            };
            // Wait returns after ten seconds at most, whether or not the server has answered by
            // then.
            aFrom.Hub.Invoke<Newtonsoft.Json.Linq.JToken>("SendMessage", message).Wait(10000);
        }
    }
}
