using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using WPFBubblesChatControl;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Messaging
{
    /// <summary>
    /// Sharing the IMServer collection with ChatTests and DashboardTests keeps these tests from
    /// running in parallel against the one server and the one shell.
    /// </summary>
    [Collection("IMServer")]
    public class GroupAndStudyChatTests
    {
        [Fact]
        public void A_group_chat_of_the_users_ticked_in_New_Chat_needs_a_subject_and_reaches_every_participant()
        {
            object chat = OpenChat(Session.Radiologist);
            using (OtherChatUser tech = new OtherChatUser(12))
            using (OtherChatUser sched = new OtherChatUser(13))
            {
                // Set inside the callback when the first Create Group Chat click, made with the
                // subject still empty, leaves IsNewGroupWasAdded false.
                bool emptyRefused = false;
                using (new Dialogs(f =>
                {
                    // The user picker opens first. Each filter has to leave exactly one row, or
                    // Tick fails inside the dialog.
                    if (f is Velneto.LandeTor.r2Common.Controls.MultiSelect.MultiSelectFormExtended)
                    {
                        Tick(f, "Teck", "Tecker, Tom");
                        Tick(f, "Schedl", "Schedler, Sara");
                    }
                    // Every form other than the subject dialog, the picker included, is answered
                    // with OK.
                    NameGroupChatForm named = f as NameGroupChatForm;
                    if (named == null)
                    {
                        return DialogResult.OK;
                    }
                    // An empty subject keeps the dialog open and makes no group.
                    AllControls(named).OfType<Button>().First(b => b.Text == "Create Group Chat").PerformClick();
                    emptyRefused = !named.IsNewGroupWasAdded;
                    // The first TextBox found in the subject dialog is taken as the subject box.
                    AllControls(named).OfType<TextBox>().First().Text = "Shift 6002";
                    AllControls(named).OfType<Button>().First(b => b.Text == "Create Group Chat").PerformClick();
                    return DialogResult.OK;
                }))
                {
                    // A single New Chat click opens both the picker and the subject dialog, which
                    // the callback above handles in turn.
                    Member<ToolStripButton>(Member<Form>(chat, "m_RISChatForm"), "toolStripButtonNewChat").PerformClick();
                }
                // The empty subject has to have been refused before the real subject was accepted.
                Assert.True(emptyRefused);
                ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
                // The group is found by its title because its id is made by the program; First
                // throws if no chat has that title.
                SingleChatController group = list.ChatsList.First(c => c.m_ChatTitle == "Shift 6002");
                // Each participant has to receive at least one message that carries the new chat's
                // id.
                Assert.True(IMServerProcess.Until(() => tech.Received.Any(r => (string)r.Item2["ChatInstanceId"] == group.m_ChatInstanceId)
                    && sched.Received.Any(r => (string)r.Item2["ChatInstanceId"] == group.m_ChatInstanceId)), "participants not told");

                // Send writes to the focused chat, and the message reaching user 13 shows that the
                // new group was the one focused.
                Send(chat, "Group hello 6002");
                Assert.True(IMServerProcess.Until(() => sched.Received.Any(r => (string)r.Item2["Content"] == "Group hello 6002")));
            }
        }

        [Fact]
        public void A_participant_leaving_a_chat_not_opened_yet_is_shown_when_the_chat_is_opened()
        {
            object chat = OpenChat(Session.Radiologist);
            using (OtherChatUser sched = new OtherChatUser(13))
            {
                // sched1 makes a group chat with rad1, then leaves it before rad1 opens it.
                ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
                // The helper returns only once rad1's list holds the chat, so the leave below
                // happens to a listed chat that has not been opened yet.
                string id = GroupChatWithRad1(sched, list, "6070", "Leave 6070");
                // The leave goes through user 13's own hub connection, just as the other
                // workstation would send it.
                sched.Hub.Invoke("LeaveChat", id, false).Wait(10000);
                // The chat's participants are the keys of m_DicOfColorsAndContacts; the wait lasts
                // until key 13 is no longer among them.
                Assert.True(IMServerProcess.Until(() => !list.FindChat(id).m_DicOfColorsAndContacts.Keys.Any(u => u.UserKey == 13)), "sched1 still in the chat");

                // rad1 clicks the chat's header.
                Control header = Member<Control>(list.FindChat(id).ChatControl, "ultraExpandableGroupBoxForChat");
                // OnMouseClick is protected, so a left click at (10, 5), inside the header, is
                // raised through reflection.
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(header, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0) });
                Assert.True(IMServerProcess.Until(() => Member<object>(chat, "m_FocusedChatController") == list.FindChat(id)), "chat not shown");
                ChatWindow_WinformsHost box = Member<ChatWindow_WinformsHost>(chat, "m_BubblesConversationControl");
                // The leave notice has to be in the conversation text when the chat is first
                // opened, not only when the chat was already being shown.
                Assert.Contains("Sara Schedler left the conversation", Member<RichTextBox>(box, "mMessages").Text);
                // With its only other participant gone, the chat keeps Send disabled.
                Assert.False(AllControls(box).OfType<Button>().First(b => b.Text == "Send").Enabled);
            }
        }

        [Fact]
        public void A_chat_about_a_study_starts_from_the_worklist_with_its_participants_and_Add_participants_adds_the_user_ticked()
        {
            object chat = OpenChat(Session.Radiologist);
            // Collects the text of every form the callback sees, the picker's included, so the
            // asserts use Contains.
            List<string> said = new List<string>();
            using (OtherChatUser tech = new OtherChatUser(12))
            using (OtherChatUser sched = new OtherChatUser(13))
            using (new Dialogs(f =>
            {
                // Only user 13 is ticked; the picker opens when Add participants is clicked
                // further down.
                if (f is Velneto.LandeTor.r2Common.Controls.MultiSelect.MultiSelectFormExtended)
                {
                    Tick(f, "Schedl", "Schedler, Sara");
                }
                said.Add(MessageText(f));
                return DialogResult.OK;
            }))
            {
                // The action is typed as IShellAction, so the DoAction overload taking a context
                // and a list of ChatUser is chosen by its parameter types.
                IShellAction action = ShellActionFactory.getAction("Action=CreateNewChat");
                System.Reflection.MethodInfo start = action.GetType().GetMethod("DoAction", new[] { typeof(RISContext), typeof(List<ChatUser>) });
                // No study chosen: the action says so and starts nothing.
                start.Invoke(action, new object[] { null, null });
                Assert.Contains("No context has been chosen", said);

                // The context carries nothing but worklist key 902, with user 12 as the first
                // participant.
                start.Invoke(action, new object[] { new RISContext { SiteWorklistKey = 902 }, new List<ChatUser> { new ChatUser("Tom Tecker", 12) } });
                ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
                // Study chats are the ones with m_Context set, and they are matched on
                // m_SiteWLKey.
                Assert.True(IMServerProcess.Until(() => list.ChatsList.Any(c => c.m_Context != null && c.m_SiteWLKey == 902)), "no study chat");
                SingleChatController study = list.ChatsList.First(c => c.m_Context != null && c.m_SiteWLKey == 902);
                Assert.True(IMServerProcess.Until(() => tech.Received.Any(r => (string)r.Item2["ChatInstanceId"] == study.m_ChatInstanceId)), "tech1 not added");

                Assert.True(IMServerProcess.Until(() => Member<object>(chat, "m_FocusedChatController") == study), "study chat not shown");
                ChatWindow_WinformsHost box = Member<ChatWindow_WinformsHost>(chat, "m_BubblesConversationControl");
                // The Add participants item sits in a ToolStrip of the chat box; its click opens
                // the picker, in which the callback ticks user 13.
                AllControls(box).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(b => b.Text == "Add participants").PerformClick();
                // User 13 receiving a message with the study chat's id shows that they were added
                // to it.
                Assert.True(IMServerProcess.Until(() => sched.Received.Any(r => (string)r.Item2["ChatInstanceId"] == study.m_ChatInstanceId)), "sched1 not added");
            }
        }

        [Fact]
        public void Start_Chat_on_Current_Context_starts_a_chat_about_a_study_of_a_parts_seed()
        {
            object chat = OpenChat(Session.Radiologist);
            Velneto.LandeTor.UI.Views.RISShellView shell = Velneto.LandeTor.UI.Views.RISShellView.getInstance();
            // The Dictated WL's row 5001, a study of the reporting part's seed, is selected.
            shell.CurrentContext = RIS.Tests.Reporting.Reporting.Context(5001);
            using (new Dialogs())
            {
                // The ribbon tool starts the chat from the shell's CurrentContext set above.
                Ribbon.Click(shell, "Start Chat on Current Context");
            }
            ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
            // The study chat's m_SiteWLKey has to equal the row key given to Reporting.Context.
            Assert.True(IMServerProcess.Until(() => list.ChatsList.Any(c => c.m_Context != null && c.m_SiteWLKey == 5001)), "no study chat");
        }

        [Fact]
        public void A_chat_picked_after_one_without_participants_starts_with_an_empty_typing_box()
        {
            object chat = OpenChat(Session.Radiologist);
            Velneto.LandeTor.UI.Views.RISShellView shell = Velneto.LandeTor.UI.Views.RISShellView.getInstance();
            // This study's chat starts without participants, which is what puts the hint into the
            // typing box.
            shell.CurrentContext = RIS.Tests.Reporting.Reporting.Context(5900);
            ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
            ChatWindow_WinformsHost box = Member<ChatWindow_WinformsHost>(chat, "m_BubblesConversationControl");
            using (new Dialogs())
            {
                Ribbon.Click(shell, "Start Chat on Current Context");
            }
            // A chat with no participants shows its hint text in the typing box instead of an
            // empty box.
            Assert.True(IMServerProcess.Until(() => box.TypingText == "Add participants to the conversation"), "no hint");
            // Then New Chat with tech1.
            using (new Dialogs(f =>
            {
                // Only user 12 is ticked, so New Chat opens the one-to-one chat "11_12".
                if (f is Velneto.LandeTor.r2Common.Controls.MultiSelect.MultiSelectFormExtended)
                {
                    Tick(f, "Teck", "Tecker, Tom");
                }
                return DialogResult.OK;
            }))
            {
                Member<ToolStripButton>(Member<Form>(chat, "m_RISChatForm"), "toolStripButtonNewChat").PerformClick();
            }
            // The chat with user 12 has to exist and also become the focused chat before its
            // typing box is checked.
            Assert.True(IMServerProcess.Until(() => list.FindChat("11_12") != null && Member<object>(chat, "m_FocusedChatController") == list.FindChat("11_12")), "chat with tech1 not shown");
            // Send being enabled shows that the new chat accepts typing, unlike the chat without
            // participants.
            Assert.True(IMServerProcess.Until(() => AllControls(box).OfType<Button>().First(b => b.Text == "Send").Enabled), "typing not allowed");
            // The hint of the previous chat must not carry over into the new chat's typing box.
            Assert.Equal("", box.TypingText);
        }

        [Fact]
        public void A_second_chat_about_the_same_study_asks_and_the_existing_chat_chosen_is_used()
        {
            object chat = OpenChat(Session.Radiologist);
            Velneto.LandeTor.UI.Views.RISShellView shell = Velneto.LandeTor.UI.Views.RISShellView.getInstance();
            shell.CurrentContext = RIS.Tests.Reporting.Reporting.Context(5011);
            ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
            // Counts only this row's study chats, so chats left by earlier tests on other rows do
            // not change the numbers; if before is 0, the first click makes it 1 and the second
            // must leave it at 1.
            System.Func<int> chats = () => list.ChatsList.Count(c => c.m_Context != null && c.m_SiteWLKey == 5011);
            int before = chats();
            using (new Dialogs())
            {
                Ribbon.Click(shell, "Start Chat on Current Context");
                // The first click has to add exactly one study chat for row 5011.
                Assert.True(IMServerProcess.Until(() => chats() == before + 1), "no study chat");
            }
            // Again: the user is asked, and OK on "Existing chat for this study" uses the chat of the row selected.
            using (Dialogs d = new Dialogs(f =>
            {
                // Every form that shows gets a click on its first OK button; First throws if a
                // form has none.
                AllControls(f).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                return DialogResult.OK;
            }))
            {
                Ribbon.Click(shell, "Start Chat on Current Context");
                // d.Seen holds the texts of the forms shown, and the question has to be among
                // them.
                Assert.True(IMServerProcess.Until(() => d.Seen.Any(t => t.Contains("You already have a chat open for this study"))), "not asked");
                // The count stays at before + 1, so the second click opened the existing chat
                // instead of making a new one.
                Assert.Equal(before + 1, chats());
            }
        }

        [Fact]
        public void Chat_history_is_found_by_date_and_a_reversed_period_is_refused()
        {
            object chat = OpenChat(Session.Radiologist);
            List<string> said = new List<string>();
            using (OtherChatUser sched = new OtherChatUser(13))
            {
                ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
                // A message from user 13 to chat "11_13" puts the one-to-one chat on the server
                // and into rad1's list.
                JObjectMessage(sched, "11_13", "History 6003");
                Assert.True(IMServerProcess.Until(() => list.FindChat("11_13") != null));

                using (HistoryForm history = new HistoryForm())
                using (new Dialogs(f => { said.Add(MessageText(f)); return DialogResult.OK; }))
                {
                    history.Show();
                    Button search = Member<Button>(history, "btnSearch");
                    var from = Member<Infragistics.Win.UltraWinEditors.UltraDateTimeEditor>(history, "dateTimePickerFrom");
                    var to = Member<Infragistics.Win.UltraWinEditors.UltraDateTimeEditor>(history, "dateTimePickerTo");
                    // From is two days after To, which the search refuses with "Invalid dates".
                    from.Value = System.DateTime.Today.AddDays(2);
                    to.Value = System.DateTime.Today;
                    search.PerformClick();
                    Assert.True(IMServerProcess.Until(() => said.Contains("Invalid dates")));

                    // A period from yesterday to today, which holds the message just sent.
                    from.Value = System.DateTime.Today.AddDays(-1);
                    to.Value = System.DateTime.Today;
                    search.PerformClick();
                    // The search results go into m_resultsList, where the chat is looked up by its
                    // id.
                    Assert.True(IMServerProcess.Until(() => history.m_resultsList.Any(r => r.ChatId == "11_13")), "chat not found");
                }
            }
        }

        [Fact]
        public void A_chat_the_user_has_left_is_listed_in_the_history_with_the_participants_it_had()
        {
            object chat = OpenChat(Session.Radiologist);
            using (OtherChatUser sched = new OtherChatUser(13))
            {
                ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
                // Builds a group of users 13 and 11 titled "Left 6080" and waits until rad1 lists
                // it.
                string id = GroupChatWithRad1(sched, list, "6080", "Left 6080");
                // rad1 picks "Leave chat and remove chat from list" in the chat's participant list.
                using (new Dialogs())
                {
                    // Any confirmation raised by the menu item is answered by the Dialogs block.
                    Member<ToolStripMenuItem>(Member<object>(list.FindChat(id).ChatControl, "currentChatContactsCtl"), "LeaveAndRemoveChatFromListToolStripMenuItem").PerformClick();
                }
                // The leave reaches user 13 as a message in that chat whose content starts with
                // "11 left", where 11 is rad1's person key; a null content counts as empty.
                Assert.True(IMServerProcess.Until(() => sched.Received.Any(r => (string)r.Item2["ChatInstanceId"] == id && ((string)r.Item2["Content"] ?? "").StartsWith("11 left"))), "rad1 did not leave");

                using (HistoryForm history = new HistoryForm())
                using (new Dialogs())
                {
                    history.Show();
                    // What the grid is told when the row is added: who was in the chat when rad1 left.
                    string shown = null;
                    // The handler is attached before the search so that it sees the row being
                    // added; "?? """ keeps a found row with no participants apart from no row at
                    // all, which stays null.
                    history.m_resultsList.ListChanged += (s, e) =>
                    {
                        if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded && history.m_resultsList[e.NewIndex].ChatId == id)
                        {
                            shown = history.m_resultsList[e.NewIndex].Participants ?? "";
                        }
                    };
                    // Only the To date is set; From keeps the form's own default.
                    Member<Infragistics.Win.UltraWinEditors.UltraDateTimeEditor>(history, "dateTimePickerTo").Value = System.DateTime.Today;
                    Member<Button>(history, "btnSearch").PerformClick();
                    Assert.True(IMServerProcess.Until(() => shown != null), "chat not found");
                    // The participants recorded for the chat have to include user 13, who was
                    // still in it when rad1 left.
                    Assert.Contains("Sara Schedler", shown);
                }
            }
        }

        [Fact]
        public void A_new_contact_group_is_kept_in_the_preferences_and_an_empty_or_taken_name_is_refused()
        {
            object chat = OpenChat(Session.Radiologist);
            ContactAndGroupListControl contacts = Member<ContactAndGroupListControl>(chat, "m_ContactAndGroupsListSection");
            ToolStripMenuItem newGroup = Member<ToolStripMenuItem>(contacts, "newGroupToolStripMenuItem1");
            List<string> said = new List<string>();
            // This callback is reused for both New Group clicks: message boxes are recorded, and
            // the popup first gets Add with no name and then Add with the name typed.
            System.Func<Form, DialogResult> answer = f =>
            {
                NewGroupPopUpForm popup = f as NewGroupPopUpForm;
                if (popup == null)
                {
                    said.Add(MessageText(f));
                    return DialogResult.OK;
                }
                Button add = Member<Button>(popup, "btnAdd");
                // A nested Dialogs block records the warning raised while the popup is open,
                // waiting up to three seconds for it.
                using (new Dialogs(m => { said.Add(MessageText(m)); return DialogResult.OK; }))
                {
                    add.PerformClick();
                    Session.PumpUntil(() => said.Count > 0, 3000);
                }
                Member<TextBox>(popup, "txtBoxTypeGroupName").Text = "Readers 6030";
                // On the second run of this callback the name is already taken, so this Add raises
                // the "already exists" message instead.
                add.PerformClick();
                return DialogResult.OK;
            };
            using (new Dialogs(answer))
            {
                newGroup.PerformClick();
            }
            Assert.Contains("Please Fill New Group Name", said);
            // The preferences are held by the controller's Instance in m_Prefs, and ChatUserGroups
            // is an XML string of GROUP_NODE elements.
            UserPreferenceContainer prefs = Member<UserPreferenceContainer>(Member<object>(RisType("InstantMessagingController"), "Instance"), "m_Prefs");
            // Contains here checks for a substring of that XML text.
            Assert.Contains("Readers 6030", prefs.ChatUserGroups);

            // The same name again is refused.
            using (new Dialogs(answer))
            {
                newGroup.PerformClick();
                Session.PumpUntil(() => said.Any(s => s.Contains("already exists")), 3000);
            }
            Assert.Contains("Group name: Readers 6030 already exists", said);

            // The user right-clicks the group, picks "Add contact to Group..." and ticks Tom Tecker.
            RightClick(contacts, "Readers 6030");
            using (new Dialogs(f =>
            {
                Tick(f, "Teck", "Tecker, Tom");
                return DialogResult.OK;
            }))
            {
                Member<ToolStripMenuItem>(contacts, "addContactToGroupToolStripMenuItem").PerformClick();
            }
            // Single requires exactly one group with this name, so a duplicate group would also
            // fail here.
            XElement readers = XElement.Parse(prefs.ChatUserGroups).Descendants("GROUP_NODE").Single(g => (string)g.Attribute("val") == "Readers 6030");
            // Contacts are stored as CONTACT_NODE elements whose NODE_KEY is the person key, "12"
            // for the ticked user.
            Assert.Contains(readers.Elements("CONTACT_NODE"), c => (string)c.Attribute("NODE_KEY") == "12");
        }

        [Fact]
        public void A_contact_group_renamed_to_a_name_in_use_keeps_its_old_name_and_Escape_ends_the_edit()
        {
            object chat = OpenChat(Session.Radiologist);
            ContactAndGroupListControl contacts = Member<ContactAndGroupListControl>(chat, "m_ContactAndGroupsListSection");
            // Two groups are loaded straight from XML, so the rename below can collide with an
            // existing name.
            contacts.PopulateUserGroupsTrv("<root><GROUP_NODE val=\"Team 6060\"/><GROUP_NODE val=\"Night 6060\"/></root>");
            TreeView tree = Member<TreeView>(contacts, "trvContacts");
            TreeNode night = RightClick(contacts, "Night 6060");
            List<string> said = new List<string>();
            using (new Dialogs(f => { said.Add(MessageText(f)); return DialogResult.OK; }))
            {
                Member<ToolStripMenuItem>(contacts, "renameToolStripMenuItem1").PerformClick();
                // The label edit shows as a visible TextBox inside the tree.
                TextBox edit = AllControls(tree).OfType<TextBox>().First(t => t.Visible);
                // OnKeyDown is protected, so keys are raised on the edit box through reflection.
                System.Reflection.MethodInfo key = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                edit.Text = "Team 6060";
                // Enter: the name is in use, the warning shows and the edit starts again on the old name.
                key.Invoke(edit, new object[] { new KeyEventArgs(Keys.Enter) });
                // The warning has to have shown and the node has to be in edit mode again.
                Assert.True(Session.PumpUntil(() => said.Count > 0 && night.IsEditing, 5000), "no warning");
                // The refused name is not kept; the node still has its old text.
                Assert.Equal("Night 6060", night.Text);
                // Escape ends the edit.
                key.Invoke(edit, new object[] { new KeyEventArgs(Keys.Escape) });
                // The condition is never true, so this just pumps messages for one second, letting
                // the Escape be handled; its false result is ignored.
                Session.PumpUntil(() => false, 1000);
            }
            // Exactly one message: the warning was shown once, and Escape raised nothing.
            Assert.Equal(new[] { "Group name: Team 6060 already exists" }, said);
            Assert.False(night.IsEditing);
            UserPreferenceContainer prefs = Member<UserPreferenceContainer>(Member<object>(RisType("InstantMessagingController"), "Instance"), "m_Prefs");
            List<string> groups = XElement.Parse(prefs.ChatUserGroups).Descendants("GROUP_NODE").Select(g => (string)g.Attribute("val")).ToList();
            // Each name occurs once in the preferences, so the rename neither duplicated nor
            // dropped a group.
            Assert.Equal(1, groups.Count(g => g == "Team 6060"));
            Assert.Equal(1, groups.Count(g => g == "Night 6060"));
        }

        /// <summary>Shows the Groups tab and right-clicks the group of that name, as the user does before its menu opens.</summary>
        /// <summary>sched1 makes a group chat with rad1; returns its id once rad1's list holds it.</summary>
        private static string GroupChatWithRad1(OtherChatUser sched, ChatsContainerController list, string number, string title)
        {
            // The id is "G_", the number, "_" and a 32-digit hex GUID, for example "G_6070_"
            // followed by the GUID, so ids do not repeat across runs on the same server.
            string id = "G_" + number + "_" + System.Guid.NewGuid().ToString("N");
            // The header message ("G"/"I") carries the title that rad1's list shows for the chat.
            Newtonsoft.Json.Linq.JObject message = new Newtonsoft.Json.Linq.JObject
            {
                ["ChatInstanceId"] = id,
                ["SenderPersonKey"] = 13,
                ["ChatType"] = "G",
                ["ImType"] = "I",
                ["SentDate"] = System.DateTime.Now,
                ["InstantMessageHeader"] = new Newtonsoft.Json.Linq.JObject { ["ChatInstanceId"] = id, ["Title"] = title }
            };
            // User 13 adds person 11 through its own hub; Wait returns after ten seconds at most.
            sched.Hub.Invoke("AddParticipants", message, new[] { 11L }).Wait(10000);
            Assert.True(IMServerProcess.Until(() => list.FindChat(id) != null), "no group chat");
            return id;
        }

        /// <summary>
        /// Climbs the parent chain to the enclosing TabPage and selects it so the tree lays out its
        /// nodes; a control with no TabPage above it reaches a null parent and throws.
        /// </summary>
        private static TreeNode RightClick(ContactAndGroupListControl aContacts, string aGroup)
        {
            Control page = aContacts;
            while (!(page is TabPage))
            {
                page = page.Parent;
            }
            ((TabControl)page.Parent).SelectedTab = (TabPage)page;
            TreeView tree = Member<TreeView>(aContacts, "trvContacts");
            TreeNode node = AllNodes(tree.Nodes).First(n => n.Text == aGroup);
            // Node bounds stay empty until the tree is laid out; after two seconds the click goes
            // ahead regardless.
            Session.PumpUntil(() => !node.Bounds.IsEmpty, 2000);
            // A right-button mouse down two pixels inside the node's top-left corner selects the
            // node before its menu opens.
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0) });
            return node;
        }

        [Fact]
        public void A_chat_participant_added_to_my_contacts_goes_into_the_group_picked_and_no_group_picked_is_refused()
        {
            object chat = OpenChat(Session.Radiologist);
            using (OtherChatUser tech = new OtherChatUser(12))
            {
                ContactAndGroupListControl contacts = Member<ContactAndGroupListControl>(chat, "m_ContactAndGroupsListSection");
                // User 12 is in "Techs 6050" and "Readers 6050" is empty, so adding them to
                // Readers can be seen in the preferences.
                contacts.PopulateUserGroupsTrv("<root><GROUP_NODE val=\"Techs 6050\"><CONTACT_NODE NODE_KEY=\"12\" val=\"Tom Tecker\"/></GROUP_NODE><GROUP_NODE val=\"Readers 6050\"/></root>");
                contacts.StartNewChatWithGroup("Techs 6050");
                ChatsContainerController list = Member<ChatsContainerController>(chat, "m_ChatContainerController");
                Assert.True(IMServerProcess.Until(() => list.FindChat("11_12") != null), "no chat with tech1");

                // The chat's participant list: the user right-clicks Tom Tecker and picks "Add to my contacts".
                object participants = Member<object>(list.FindChat("11_12").ChatControl, "currentChatContactsCtl");
                // Finds the participant node whose NodeKey is "12" in the chat's participant tree.
                Velneto.LandeTor.r2Common.Controls.TreeNodeCS techNode = AllNodes(Member<TreeView>(participants, "trvForCurrentChat").Nodes).OfType<Velneto.LandeTor.r2Common.Controls.TreeNodeCS>().First(n => n.NodeKey == "12");
                // m_lastSelectedNode is set directly, as a right-click on that node would set it,
                // so "Add to my contacts" acts on user 12.
                participants.GetType().GetField("m_lastSelectedNode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(participants, techNode);
                List<string> said = new List<string>();
                using (new Dialogs(f =>
                {
                    SearchContactForm search = f as SearchContactForm;
                    if (search == null)
                    {
                        said.Add(MessageText(f));
                        return DialogResult.OK;
                    }
                    ComboBox groups = Member<ComboBox>(search, "cmboBoxListOfGroups");
                    Button add = Member<Button>(search, "btnAdd");
                    // With no group selected, Add has to refuse with "Please pick a group".
                    groups.SelectedIndex = -1;
                    using (new Dialogs(m => { said.Add(MessageText(m)); return DialogResult.OK; }))
                    {
                        add.PerformClick();
                        Session.PumpUntil(() => said.Count > 0, 3000);
                    }
                    // FindStringExact gives the index of "Readers 6050" in the combo box, and the
                    // second Add uses that group.
                    groups.SelectedIndex = groups.FindStringExact("Readers 6050");
                    add.PerformClick();
                    return DialogResult.OK;
                }))
                {
                    (Member<ToolStripMenuItem>(participants, "addToMyContactsMenuItem")).PerformClick();
                }
                Assert.Contains("Please pick a group", said);
                UserPreferenceContainer prefs = Member<UserPreferenceContainer>(Member<object>(RisType("InstantMessagingController"), "Instance"), "m_Prefs");
                // The group has to exist exactly once in the preferences and now hold user 12.
                XElement readers = XElement.Parse(prefs.ChatUserGroups).Descendants("GROUP_NODE").Single(g => (string)g.Attribute("val") == "Readers 6050");
                Assert.Contains(readers.Elements("CONTACT_NODE"), c => (string)c.Attribute("NODE_KEY") == "12");
            }
        }
    }
}
