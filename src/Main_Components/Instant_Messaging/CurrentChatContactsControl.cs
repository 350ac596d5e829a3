/*
 * Shows the focused chat's participants as a tree, with an optional second branch of related
 * staff, and turns right-click and double-click actions on its nodes into events for the hosting
 * code. A caller fills the tree with FillParticipantsAndPerformingStaffTrv, then keeps it current
 * through the add, remove and state-change methods, which find nodes by the person key stored as
 * text in NodeKey. Presence comes from RISChatController as an image index and status text, which
 * become each node's icon and tooltip. Methods that may run on worker threads marshal their UI
 * work through Invoke. A running participant count is kept alongside the tree and reset whenever
 * the tree is cleared.
 */
using InstantMessageServices.Common;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public class CurrentChatContactsControl : UserControl
    {
        /// <summary>
        /// Header labels double as markers: node searches and syncs skip any node whose text
        /// contains this label or PARTICIPANTS_STR, so a contact whose displayed name contained
        /// either label would be skipped as well.
        /// </summary>
        private string PERFORMING_STAFF_STR = GUIIntercept.ApplyTranslation("Related staff you may want to add");
        private string PERFORMING_STAFF_TOOLTIP_STR = GUIIntercept.ApplyTranslation("A list of staff members who are related to this study.\n" +
                "To add a member to the participant list of this chat, right-click a member and select 'Add contact to current chat'.");
        private string PARTICIPANTS_STR = GUIIntercept.ApplyTranslation("Participants");
        private String YOU_ARE_THE_ADMIN_LABEL_TRANSLATED = GUIIntercept.ApplyTranslation("(you're the admin)");

        public string EDIT_CONTACTS_FOR_CURR_CHAT_ITEM_STR = GUIIntercept.ApplyTranslation("Edit participants");
        public string LEAVE_CHAT_FOR_CURR_CHAT_ITEM_STR = GUIIntercept.ApplyTranslation("Leave this chat");
        public string LEAVE_AND_REMOVE_CHAT_FOR_CURR_CHAT_ITEM_STR = GUIIntercept.ApplyTranslation("Leave and remove this chat from list");
        public string REMOVE_CHAT_FOR_CURR_CHAT_ITEM_STR = GUIIntercept.ApplyTranslation("Remove this chat from list");
        public string REMOVE_CONTACT_FROM_CAHT_ITEM_STR = GUIIntercept.ApplyTranslation("Remove contact from the chat");
        public string NEW_CHAT_FOR_CONTACT_FOR_CURR_STUDY_ITEM_STR = GUIIntercept.ApplyTranslation("New chat for this contact");
        public string ADD_CONTACT_TO_CURR_CHAT_FOR_CURR_STUDY_ITEM_STR = GUIIntercept.ApplyTranslation("Add contact to current chat");
        public string DETAILS_MENU_ITEM_STR = GUIIntercept.ApplyTranslation("Details");
        public string REFRESH_MENU_ITEM_STR = GUIIntercept.ApplyTranslation("Refresh");
        public string ADD_TO_MY_CONTACTS_MENU_ITEM_STR = GUIIntercept.ApplyTranslation("Add to my contacts");

        /// <summary>
        /// Appended after a participant's name when group admin support is on and that participant
        /// created the chat; ChangeStateOfNode(decimal, decimal) removes and re-adds it by text
        /// replacement when the admin changes.
        /// </summary>
        public string ADMIN_LABEL_TRANSLATED = GUIIntercept.ApplyTranslation("(Admin)");

        /// <summary>
        /// Subscribers receive the node last hit by the mouse; the other events are raised from
        /// context-menu clicks, either with no payload or with a ChatUser rebuilt from the selected
        /// node's key.
        /// </summary>
        public event TreeNodeCSHandler AddContactToParticipantsListInTrv;
        public event EventHandler<EventArgs> LeaveChat;
        public event EventHandler<EventArgs> LeaveAndCloseChat;
        public event EventHandler<EventArgs> RefreshChat;
        public event EventHandler<EventArgs> RenameGroupChat;
        public event EventHandler<EventArgs> EditContactsInCurrentChat;
        public event ChatUserHandler RemoveContactFromCurrentChat;
        public event ChatUserHandler StartChatWithContact;
        public event ChatUserHandler AddUserToTheMyContacts;
        public event ChatUserHandler PresentDetailsOfUser;

        /// <summary>
        /// Set on every mouse-down, for any button, and read by the menu click and double-click
        /// handlers, so each action targets the node that was under the pointer when the menu
        /// opened.
        /// </summary>
        private TreeNodeCS m_lastSelectedNode = null;

        /// <summary>
        /// Bold becomes the tree's default font, so header nodes draw bold, while contact nodes
        /// override it with m_FontRegular through NodeFont.
        /// </summary>
        private Font m_FontBold;
        private Font m_FontRegular;
        /// <summary>
        /// Header node of the participants branch, recreated on every fill; it is null until the
        /// first fill, and several methods check for that before using it.
        /// </summary>
        private TreeNodeCS m_CurrentChatRoot;
        /// <summary>
        /// Incremented for each participant node added and reset to zero by ClearCurrChatContacts;
        /// staff nodes are never counted.
        /// </summary>
        private int m_TotalParticipantsCount = 0;

        private Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow srcPatientDW = null;
        /// <summary>
        /// Scratch result list for findNodeByNodeKey; the search only appends to it, so each caller
        /// clears it before searching.
        /// </summary>
        private List<TreeNodeCS> lstRequestedNodes = new List<TreeNodeCS>();
        /// <summary>
        /// Overlay that covers the tree while contacts load; null whenever no overlay is shown.
        /// </summary>
        private PictureBox m_ContactsLoadingInProgress = null;

        private IContainer components = null;
        private TreeView trvForCurrentChat;
        private ContextMenuStrip cntxtMenuForParticipantsContacts;
        private ToolStripMenuItem EditParticipantsOfChatToolStripMenuItem1;
        private ToolStripMenuItem LeaveChatToolStripMenuItem;
        private ToolStripMenuItem RefreshToolStripMenuItem;
        private ToolStripMenuItem newChatForThisContactMenuItem;
        private ToolStripMenuItem addContactToCurrentChatMenuItem;
        private ToolStripMenuItem addToMyContactsMenuItem;
        private ToolStripMenuItem detailsMenuItem;
        private ToolStripMenuItem removeContactFromTheChatToolStripMenuItem;
        private ToolStripMenuItem LeaveAndRemoveChatFromListToolStripMenuItem;

        public CurrentChatContactsControl()
        {
            InitializeComponent();
            trvForCurrentChat.ShowLines = false;
            // The 10-point font is replaced by its bold variant, and the regular variant is then
            // derived from the bold one with the style reset.
            trvForCurrentChat.Font = new Font("Microsoft Sans Serif", 10);
            m_FontBold = new Font(trvForCurrentChat.Font, FontStyle.Bold);
            trvForCurrentChat.Font = m_FontBold;
            trvForCurrentChat.Font = m_FontBold;
            m_FontRegular = new Font(trvForCurrentChat.Font, FontStyle.Regular);
            // need to specify the state ImageList reference again, since we can't do it thru the forms editor
            trvForCurrentChat.ImageList = ImageListStates.Instance.ImageList;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            EditParticipantsOfChatToolStripMenuItem1.Text = EDIT_CONTACTS_FOR_CURR_CHAT_ITEM_STR;
            LeaveChatToolStripMenuItem.Text = LEAVE_CHAT_FOR_CURR_CHAT_ITEM_STR;
            LeaveAndRemoveChatFromListToolStripMenuItem.Text = LEAVE_AND_REMOVE_CHAT_FOR_CURR_CHAT_ITEM_STR;
            removeContactFromTheChatToolStripMenuItem.Text = REMOVE_CONTACT_FROM_CAHT_ITEM_STR;
            newChatForThisContactMenuItem.Text = NEW_CHAT_FOR_CONTACT_FOR_CURR_STUDY_ITEM_STR;
            addContactToCurrentChatMenuItem.Text = ADD_CONTACT_TO_CURR_CHAT_FOR_CURR_STUDY_ITEM_STR;
            detailsMenuItem.Text = DETAILS_MENU_ITEM_STR;
            RefreshToolStripMenuItem.Text = REFRESH_MENU_ITEM_STR;
            addToMyContactsMenuItem.Text = ADD_TO_MY_CONTACTS_MENU_ITEM_STR; 

            // Adding a person to one's own contacts is offered only when the configuration enables
            // the groups tab in chat.
            if (!((Velneto.LandeTor.Configuration.SystemConfiguration)GUIConfiguration.getInstance()).IsGroupsTabAvailableInChat)
            {
                addToMyContactsMenuItem.Visible = false;                
            }
        }

        internal int GetTotalParticipantCountNumber() { return m_TotalParticipantsCount; }

        /// <summary>
        /// Writes only the properties that differ, so repeated presence syncs with unchanged state
        /// leave the node untouched. Both image indexes are set together so the icon stays the same
        /// when the node is selected.
        /// </summary>
        private void updateNodeImageAndToolTip(TreeNodeCS nodeToUpdate, int imageIndex, string toolTip)
        {
            if (nodeToUpdate.ImageIndex != imageIndex)
            {
                nodeToUpdate.ImageIndex = imageIndex;
                nodeToUpdate.SelectedImageIndex = imageIndex;
            }
            if (!nodeToUpdate.ToolTipText.Equals(toolTip))
            {
                nodeToUpdate.ToolTipText = toolTip;
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-enters itself on the shell view's thread through
        /// Invoke, which blocks until that pass finishes. The participant count is reset together
        /// with the nodes, so counting restarts at zero on the next fill.
        /// </summary>
        public void ClearCurrChatContacts()
        {
            if (!RISShellView.getInstance().InvokeRequired)
            {
                if (trvForCurrentChat == null)
                {
                    trvForCurrentChat = new TreeView();
                }
                else
                {
                    trvForCurrentChat.Nodes.Clear();
                }
                m_TotalParticipantsCount = 0;
            }
            else
            {
                RISShellView.getInstance().Invoke(new Action(() => ClearCurrChatContacts()));
            }
        }

        /// <summary>
        /// Docks a white picture box over the whole control and brings it in front of the tree,
        /// hiding the tree until RemoveLoadingGif takes the box away.
        /// </summary>
        public void SetLoadingGif()
        {
            m_ContactsLoadingInProgress = new PictureBox();
            m_ContactsLoadingInProgress.BackColor = Color.White;

            m_ContactsLoadingInProgress.SizeMode = PictureBoxSizeMode.CenterImage;
            m_ContactsLoadingInProgress.BorderStyle = BorderStyle.FixedSingle;
            m_ContactsLoadingInProgress.Image = Properties.Resources.LoadingInProgress;
            m_ContactsLoadingInProgress.Dock = DockStyle.Fill;
            m_ContactsLoadingInProgress.Visible = true;

            Controls.Add(m_ContactsLoadingInProgress);
            m_ContactsLoadingInProgress.BringToFront();
        }

        /// <summary>
        /// A second call finds the field null and returns without doing anything.
        /// </summary>
        public void RemoveLoadingGif()
        {
            if (m_ContactsLoadingInProgress != null)
            {
                m_ContactsLoadingInProgress.Dock = DockStyle.None;
                m_ContactsLoadingInProgress.Image = null;
                Controls.Remove(m_ContactsLoadingInProgress);
                m_ContactsLoadingInProgress = null;
            }
        }

        /// <summary>
        /// Example: a group chat with 3 participants, admin support on and the current user as
        /// creator gives "3 Participants (you're the admin)"; a chat that is neither group nor
        /// context-bound shows just "Participants" with no count. NodeKey is set to the label, so
        /// the header never holds a person key.
        /// </summary>
        private void updateCurrentChatRootText(bool groupChatOrContextChat, long createdByPersonKey, int participantsCounter)
        {
            string text = PARTICIPANTS_STR;
            if (groupChatOrContextChat)
            {
                text = participantsCounter + " " + PARTICIPANTS_STR;
                if (((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled && RISChatController.Instance.m_CurrentUserPersonKey == createdByPersonKey)
                {
                    text += " " + YOU_ARE_THE_ADMIN_LABEL_TRANSLATED;
                }
            }
            m_CurrentChatRoot.Text = text;
            m_CurrentChatRoot.NodeKey = PARTICIPANTS_STR;
        }

        /// <summary>
        /// Order matters: clearing resets the count, the header text is set from the list size,
        /// participant nodes are then added and counted, and menu state follows the chat type. The
        /// staff branch is built only for a chat with a context and a non-empty staff list.
        /// </summary>
        public void FillParticipantsAndPerformingStaffTrv(String chatType, 
            List<ChatUser> currentChatUsers, List<ChatUser> performingStaffUsers, RISContext context, long createdByPersonKey)
        {
            ClearCurrChatContacts();
            m_CurrentChatRoot = new TreeNodeCS();

            // Chat type "G" or any context makes the header show the participant count and the
            // possible admin marker.
            updateCurrentChatRootText(chatType.Equals("G") || context != null, createdByPersonKey, currentChatUsers.Count());
            FillContactListForRoot(currentChatUsers, m_CurrentChatRoot, createdByPersonKey, true);
            UpdateToolStripMenuByChatType(chatType, context);

            if (context != null && performingStaffUsers != null && performingStaffUsers.Count > 0)
            {
                TreeNodeCS performingStaff = new TreeNodeCS();
                performingStaff.Text =  PERFORMING_STAFF_STR;
                performingStaff.NodeKey = PERFORMING_STAFF_STR;
                performingStaff.ToolTipText = PERFORMING_STAFF_TOOLTIP_STR;

                // Staff reuse the same fill, so they get the CONTACT_NODE tag and presence icons,
                // but with creator key 0 and counting off they get no admin label (unless a staff
                // key were 0) and are not added to m_TotalParticipantsCount.
                FillContactListForRoot(performingStaffUsers, performingStaff, 0, false);
            }

            // Only the participants branch is expanded; the staff branch stays collapsed until the
            // user opens it.
            m_CurrentChatRoot.Expand();
        }

        /// <summary>
        /// Returns before adding the root when the list is null, so no header appears for it. The
        /// GROUP_NODE and CONTACT_NODE tags are what the right-click handler uses to pick a menu
        /// for nodes outside the participants branch.
        /// </summary>
        private void FillContactListForRoot(List<ChatUser> currentChat, TreeNodeCS root, long createdByPersonKey, bool countAdditionOfNode = false)
        {
            if (currentChat == null)
            {
                return;
            }
            if (trvForCurrentChat.ImageList != null)
            {
                root.ImageIndex = trvForCurrentChat.ImageList.Images.Count;
                root.SelectedImageIndex = trvForCurrentChat.ImageList.Images.Count;
            }
            trvForCurrentChat.Nodes.Add(root);
            root.Tag = "GROUP_NODE";

            foreach (ChatUser user in currentChat)
            {
                TreeNodeCS chatContact = new TreeNodeCS();
                chatContact.Tag = "CONTACT_NODE";
                // All later lookups parse or compare this string form of the key.
                chatContact.NodeKey = user.UserKey.ToString(); // key is PersonKey
                chatContact.NodeFont = m_FontRegular;

                // The admin label is added only while group admin support is configured on.
                if (user.UserKey == createdByPersonKey && ((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled)
                {
                    chatContact.Text = user.FullName + " " + ADMIN_LABEL_TRANSLATED;
                }
                else
                {
                    chatContact.Text = user.FullName;
                }

                // Item1 is the image index into the shared state ImageList and Item2 is the status
                // text that becomes the tooltip.
                Tuple<int, string> foundStateAndStatus = RISChatController.Instance.FindStateAndStatusByPersonKey(Convert.ToInt64(chatContact.NodeKey));
                var imageIndex = foundStateAndStatus.Item1;
                var currentStatus = foundStateAndStatus.Item2;

                // Presence image and tooltip are applied through the control's thread when this
                // runs on another thread.
                if (!InvokeRequired)
                {
                    updateNodeImageAndToolTip(chatContact, imageIndex, currentStatus);
                }
                else
                {
                    Invoke(new Action(() =>
                    {
                        updateNodeImageAndToolTip(chatContact, imageIndex, currentStatus);
                    }));
                }

                root.Nodes.Add(chatContact);

                if (countAdditionOfNode)
                {
                    m_TotalParticipantsCount++;
                }
            }
        }

        /// <summary>
        /// Refreshes every presence icon from the controller; does nothing before the first fill.
        /// </summary>
        public void SyncUserStateList()
        {
            if (trvForCurrentChat != null && trvForCurrentChat.Nodes.Count > 0)
            {
                syncAllStates(trvForCurrentChat.Nodes);
            }
        }

        /// <summary>
        /// Recurses through every level; header nodes are recognised by their text and skipped,
        /// since their NodeKey is not a number and would fail the conversion.
        /// </summary>
        private void syncAllStates(TreeNodeCollection TreeViewNodes)
        {
            foreach (TreeNodeCS node in TreeViewNodes)
            {
                if (!node.Text.Contains(PERFORMING_STAFF_STR) && !node.Text.Contains(PARTICIPANTS_STR))
                {
                    Tuple<int, string> foundStateAndStatus = RISChatController.Instance.FindStateAndStatusByPersonKey(Convert.ToInt64(node.NodeKey));
                    var imageIndex = foundStateAndStatus.Item1;
                    var currentStatus = foundStateAndStatus.Item2;

                    // Only an icon change triggers an update, so a new status text with the same
                    // image index is not applied by this pass.
                    if (node.ImageIndex != imageIndex)
                    {
                        if (!trvForCurrentChat.InvokeRequired)
                        {
                            updateNodeImageAndToolTip(node, imageIndex, currentStatus);
                        }
                        else
                        {
                            trvForCurrentChat.Invoke(new Action(() =>
                            {
                                updateNodeImageAndToolTip(node, imageIndex, currentStatus);
                            }));
                        }
                    }
                }
                if (node.Nodes.Count != 0)
                {
                    syncAllStates(node.Nodes);
                }
            }
        }

        /// <summary>
        /// Searches the whole tree for the user's key, staff branch included, then filters matches
        /// by FullPath so anything under the staff header is left alone. The header text is then
        /// recomputed from the header's current child count.
        /// </summary>
        public void RemoveContanctFromParticipantsList(ChatUser user, String chatType, bool hasContext, long createdByPersonKey)
        {
            lstRequestedNodes.Clear();
            findNodeByNodeKey(trvForCurrentChat.Nodes, user.UserKey);
            if (lstRequestedNodes != null && lstRequestedNodes.Count != 0)
            {
                foreach (var node in lstRequestedNodes)
                {
                    if (!node.FullPath.Contains(PERFORMING_STAFF_STR)) // Contacts in the Performing staff list are not in the chat's participants
                    {
                        trvForCurrentChat.Nodes.Remove(node);
                        m_TotalParticipantsCount--;
                    }
                }
            }
            if (m_CurrentChatRoot == null)
            {
                return;
            }
            updateCurrentChatRootText(chatType.Equals("G") || hasContext, createdByPersonKey, m_CurrentChatRoot.Nodes.Count);

            // When the removed user is the creator, the admin marker is stripped after the header
            // text has been rebuilt.
            if (user.UserKey == createdByPersonKey) // The admin just left the chat
            {
                String newText = m_CurrentChatRoot.Text.Replace(YOU_ARE_THE_ADMIN_LABEL_TRANSLATED, "");
                m_CurrentChatRoot.Text = newText;
            }
        }

        /// <summary>
        /// Add-contact visibility follows the flag alone, with no permission check.
        /// </summary>
        public void UpdateMenuIfItContextAwareChat(bool isContextAwareChat)
        {
            addContactToCurrentChatMenuItem.Visible = isContextAwareChat;
        }

        /// <summary>
        /// Example: with admin support on and toEnable true, the add, edit and remove items are all
        /// visible; with admin support off, edit and remove stay hidden whatever the flag.
        /// </summary>
        public void UpdateToolStripEditParticipantsVisible(bool toEnable)
        {
            if (!InvokeRequired)
            {
                addContactToCurrentChatMenuItem.Visible = toEnable;
                if (((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled)
                {
                    EditParticipantsOfChatToolStripMenuItem1.Visible = toEnable;
                    removeContactFromTheChatToolStripMenuItem.Visible = toEnable;
                }
                else
                {
                    EditParticipantsOfChatToolStripMenuItem1.Visible = false;
                    removeContactFromTheChatToolStripMenuItem.Visible = false;
                }
            }
            else
            {
                Invoke(new Action(() => UpdateToolStripEditParticipantsVisible(toEnable)));
            }
        }

        /// <summary>
        /// Chat type "O" with no context relabels the combined item as remove-only and disables
        /// leaving and removing contacts. Other chats get the combined leave text and contact
        /// removal back only when the current user may edit participants or admin support is off,
        /// while leaving is re-enabled for all of them. Refresh is available only when a context
        /// exists.
        /// </summary>
        public void UpdateToolStripMenuByChatType(String chatType, RISContext context)
        {
            if (!InvokeRequired)
            {
                if (chatType.Equals("O") && context == null)
                {
                    LeaveAndRemoveChatFromListToolStripMenuItem.Text = REMOVE_CHAT_FOR_CURR_CHAT_ITEM_STR;
                    LeaveChatToolStripMenuItem.Enabled = false;
                    removeContactFromTheChatToolStripMenuItem.Enabled = false;
                }
                else
                {
                    if ((((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled
                        && RISChatController.Instance.m_FocusedChatController.IsChatParticipantCanBeEditByCurrentUser()) ||
                        !((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled)
                    {
                        LeaveAndRemoveChatFromListToolStripMenuItem.Text = LEAVE_AND_REMOVE_CHAT_FOR_CURR_CHAT_ITEM_STR;
                        removeContactFromTheChatToolStripMenuItem.Enabled = true;
                    }
                    LeaveChatToolStripMenuItem.Enabled = true;
                }
                if (context == null)
                {
                    RefreshToolStripMenuItem.Enabled = false;
                }
                else
                {
                    RefreshToolStripMenuItem.Enabled = true;
                }
            }
            else
            {
                Invoke(new Action(() => UpdateToolStripMenuByChatType(chatType, context)));
            }
        }

        /// <summary>
        /// Ignored when a participant with the same key is already under the header. The node is
        /// built and its presence set even with no header, but it is added, counted and reflected
        /// in the header text only when m_CurrentChatRoot exists.
        /// </summary>
        public void AddContactToParticipantsTrvOfChat(String chatType, bool hasContext, ChatUser userToAdd, long createdByPersonKey)
        {
            if (!participantsTrvListContainsUserByKey(userToAdd.UserKey))
            {
                TreeNodeCS chatContact = new TreeNodeCS();
                chatContact.Tag = "CONTACT_NODE";
                chatContact.NodeFont = m_FontRegular;
                if (userToAdd.UserKey == createdByPersonKey && ((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled)
                {
                    chatContact.Text = userToAdd.FullName + " " + ADMIN_LABEL_TRANSLATED;
                }
                else
                {
                    chatContact.Text = userToAdd.FullName;
                }
                chatContact.NodeKey = userToAdd.UserKey.ToString();

                Tuple<int, string> foundStateAndStatus = RISChatController.Instance.FindStateAndStatusByPersonKey(Convert.ToInt64(chatContact.NodeKey));
                var imageIndex = foundStateAndStatus.Item1;
                var currentStatus = foundStateAndStatus.Item2;

                if (!InvokeRequired)
                {
                    updateNodeImageAndToolTip(chatContact, imageIndex, currentStatus);
                }
                else
                {
                    Invoke(new Action(() =>
                    {
                        updateNodeImageAndToolTip(chatContact, imageIndex, currentStatus);
                    }));
                }

                if (m_CurrentChatRoot != null)
                {
                    m_CurrentChatRoot.Nodes.Add(chatContact);
                    m_TotalParticipantsCount++;
                    m_CurrentChatRoot.Expand();
                    updateCurrentChatRootText(chatType.Equals("G") | hasContext, createdByPersonKey, m_CurrentChatRoot.Nodes.Count);
                }
            }
        }
        
        /// <summary>
        /// Counts only direct children of the participants header, so staff are never included;
        /// returns 0 before the first fill.
        /// </summary>
        public int GetOnlineParticipantsCounter()
        {
            int counter = 0;
            if(m_CurrentChatRoot != null)
            foreach (TreeNode userNode in m_CurrentChatRoot.Nodes)
            {
                if (userNode.ImageIndex == 1) //Online image
                {
                    counter++;
                }
            }
            return counter;
        }

        /// <summary>
        /// Compares the key's string form with NodeKey, so an integral decimal such as 42 matches
        /// "42".
        /// </summary>
        private bool participantsTrvListContainsUserByKey(decimal userKey)
        {
            if (m_CurrentChatRoot == null)
            {
                return false;
            }
            foreach (TreeNodeCS userNode in m_CurrentChatRoot.Nodes)
            {
                if (userNode.NodeKey.Equals(userKey.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends every non-header node at any depth whose parsed key equals nodeKey, so a person
        /// listed both as participant and as staff yields two matches.
        /// </summary>
        private void findNodeByNodeKey(TreeNodeCollection TreeViewNodes, decimal nodeKey)
        {
            foreach (TreeNodeCS node in TreeViewNodes)
            {
                if(!node.Text.Contains(PERFORMING_STAFF_STR) && !node.Text.Contains(PARTICIPANTS_STR) && 
                    decimal.Parse(node.NodeKey) == nodeKey)
                {
                    lstRequestedNodes.Add(node);
                }
                if (node.Nodes.Count != 0)
                {
                    findNodeByNodeKey(node.Nodes, nodeKey);
                }
            }
        }

        /// <summary>
        /// Updates every node found for the key, so a person in both branches changes icon in both;
        /// the new state is used directly as the image index.
        /// </summary>
        public void ChangeStateOfNode(decimal key, int newState, string newStatus)
        {
            if (trvForCurrentChat == null || trvForCurrentChat.Nodes.Count == 0)
            {
                return;
            }
            lstRequestedNodes.Clear();
            findNodeByNodeKey(trvForCurrentChat.Nodes, key);
            if (lstRequestedNodes != null && lstRequestedNodes.Count != 0)
            {
                foreach (TreeNodeCS foundNode in lstRequestedNodes)
                {
                    var newImageIndex = (int)newState;

                    if (!trvForCurrentChat.InvokeRequired)
                    {
                        updateNodeImageAndToolTip(foundNode, newImageIndex, newStatus);
                    }
                    else
                    {
                        trvForCurrentChat.Invoke(new Action(() =>
                        {
                            updateNodeImageAndToolTip(foundNode, newImageIndex, newStatus);
                        }));
                    }                    
                }
            }
        }

        /// <summary>
        /// Does nothing before the first fill or when admin support is off. When the current user
        /// became admin, the header text is set to the plain label plus the admin marker; otherwise
        /// the marker is removed from the existing text. The former admin then loses the "(Admin)"
        /// suffix and the new admin gains it.
        /// </summary>
        public void ChangeStateOfNode(decimal formerAdmin, decimal currentAdmin)
        {
            if (m_CurrentChatRoot == null || !((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled)
            {
                return;
            }
            if ((decimal)RISChatController.Instance.m_CurrentUserPersonKey == currentAdmin)
            {
                m_CurrentChatRoot.Text = PARTICIPANTS_STR + " " + YOU_ARE_THE_ADMIN_LABEL_TRANSLATED;
            }
            else
            {
                String newText = m_CurrentChatRoot.Text.Replace(YOU_ARE_THE_ADMIN_LABEL_TRANSLATED, "");
                m_CurrentChatRoot.Text = newText;
            }
            foreach (TreeNodeCS chatParticipantNode in m_CurrentChatRoot.Nodes)
            {
                if (chatParticipantNode.NodeKey.Equals(formerAdmin.ToString()) && m_CurrentChatRoot != null) // The former admin made the other user admin
                {
                    String oldText = chatParticipantNode.Text.Replace(ADMIN_LABEL_TRANSLATED, "");
                    chatParticipantNode.Text = oldText;
                }
                if (chatParticipantNode.NodeKey.Equals(currentAdmin.ToString()) && m_CurrentChatRoot != null
                    && ((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled) // The former admin made the other user admin
                {
                    chatParticipantNode.Text = chatParticipantNode.Text + " " + ADMIN_LABEL_TRANSLATED;
                }
            }
        }

        #region Menu item dispatches

        /// <summary>
        /// Menu for the header or empty space, with the contact-specific items disabled. Example: a
        /// group chat "G" where the current user may edit, or any group chat while admin support is
        /// off, enables Edit; so does chat type "O" with a context; anything else disables it.
        /// </summary>
        private void enableCurrChatMenu()
        {
            newChatForThisContactMenuItem.Enabled = false;
            addContactToCurrentChatMenuItem.Enabled = false;
            if ((((((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled && RISChatController.Instance.m_FocusedChatController.IsChatParticipantCanBeEditByCurrentUser())
                || !((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled) && RISChatController.Instance.m_FocusedChatController.ChatType.Equals("G"))
                || (RISChatController.Instance.m_FocusedChatController.ChatType.Equals("O") && RISChatController.Instance.m_FocusedChatController.m_Context != null)
                )
            {
                EditParticipantsOfChatToolStripMenuItem1.Enabled = true;
            }
            else
            {
                EditParticipantsOfChatToolStripMenuItem1.Enabled = false;
            }           

            addToMyContactsMenuItem.Enabled = false;
            detailsMenuItem.Enabled = false;
            removeContactFromTheChatToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Menu for a participant: contact actions are enabled, adding is disabled because the
        /// person is already in the chat, and edit and remove follow the same chat-type and
        /// permission test as the header menu.
        /// </summary>
        private void enableParticipantsContactsMenu()
        {
            newChatForThisContactMenuItem.Enabled = true;
            addContactToCurrentChatMenuItem.Enabled = false;

            addToMyContactsMenuItem.Enabled = true;
            detailsMenuItem.Enabled = true;

            if ((((((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled && RISChatController.Instance.m_FocusedChatController.IsChatParticipantCanBeEditByCurrentUser())
                || !((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled) && RISChatController.Instance.m_FocusedChatController.ChatType.Equals("G"))
                || (RISChatController.Instance.m_FocusedChatController.ChatType.Equals("O") && RISChatController.Instance.m_FocusedChatController.m_Context != null)
                )
            {
                removeContactFromTheChatToolStripMenuItem.Enabled = true;
                EditParticipantsOfChatToolStripMenuItem1.Enabled = true;
            }
            else
            {
                removeContactFromTheChatToolStripMenuItem.Enabled = false;
                EditParticipantsOfChatToolStripMenuItem1.Enabled = false;
            }          
        }

        /// <summary>
        /// Menu for a staff member: adding to the chat and editing are shown and enabled when admin
        /// support is off or the current user may edit, and removal is disabled because the person
        /// is not a participant.
        /// </summary>
        private void enablePerformingStaffContactsMenu()
        {
            newChatForThisContactMenuItem.Enabled = true;
            if (!((Velneto.LandeTor.Configuration.SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled || RISChatController.Instance.m_FocusedChatController.IsChatParticipantCanBeEditByCurrentUser())
            {
                addContactToCurrentChatMenuItem.Visible = true;
                addContactToCurrentChatMenuItem.Enabled = true;
                EditParticipantsOfChatToolStripMenuItem1.Enabled = true;
            }
            addToMyContactsMenuItem.Enabled = true;
            detailsMenuItem.Enabled = true;
            removeContactFromTheChatToolStripMenuItem.Enabled = false;
        }

        #endregion Menu item dispatches

        #region Events for appropriate ToolStripMenuItem Click

        /// <summary>
        /// Selects the node under the pointer for any button, so later clicks act on it. On
        /// right-click the menu is chosen by position: the participants header, a direct child of
        /// it, any other CONTACT_NODE (a staff member), and otherwise the staff header or empty
        /// space, which get the header menu.
        /// </summary>
        private void trvForCurrentChat_MouseDown(object sender, MouseEventArgs e)
        {
            m_lastSelectedNode = (TreeNodeCS)trvForCurrentChat.GetNodeAt(e.X, e.Y);
            trvForCurrentChat.SelectedNode = m_lastSelectedNode;
            if (e.Button == MouseButtons.Right)
            {
                TreeView view = sender as TreeView;

                if (m_lastSelectedNode != null)
                {
                    if (m_lastSelectedNode == m_CurrentChatRoot)
                    {
                        enableCurrChatMenu();
                        cntxtMenuForParticipantsContacts.Show(view, e.Location);
                        return;
                    }

                    if (m_lastSelectedNode.Parent == m_CurrentChatRoot)
                    {
                        enableParticipantsContactsMenu();
                        cntxtMenuForParticipantsContacts.Show(view, e.Location);
                        return;
                    }

                    if (m_lastSelectedNode.Tag.Equals("CONTACT_NODE"))
                    {
                        enablePerformingStaffContactsMenu();
                        cntxtMenuForParticipantsContacts.Show(view, e.Location);
                        return;
                    }
                }

                enableCurrChatMenu();
                cntxtMenuForParticipantsContacts.Show(view, e.Location);
            }
        }

        /// <summary>
        /// Passes the node from the last mouse-down, which is null if the click landed on empty
        /// space.
        /// </summary>
        private void addContactToParticipantListOfCurrChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (AddContactToParticipantsListInTrv != null)
            {
                AddContactToParticipantsListInTrv(m_lastSelectedNode);
            }
        }

        private void EditContactsInCurrentChat_Click(object sender, EventArgs e)
        {
            if (EditContactsInCurrentChat != null)
            {
                EditContactsInCurrentChat(this, null);
            }
        }

        /// <summary>
        /// Rebuilds the user from the selected node's key and a name looked up by the controller
        /// rather than from the node text, so the name carries no admin suffix.
        /// </summary>
        private void removeContactFromTheChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (RemoveContactFromCurrentChat != null)
            {
                long recipientKey = Convert.ToInt64(m_lastSelectedNode.NodeKey);
                ChatUser recipient = new ChatUser(RISChatController.Instance.PersonKeyToFullName(recipientKey), recipientKey);
                RemoveContactFromCurrentChat(recipient);
            }
        }

        /// <summary>
        /// The controller's thread modal event subscriptions are dropped while subscribers handle
        /// leaving and are registered again afterwards.
        /// </summary>
        private void LeaveChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RISChatController.Instance.UnregisterToThreadModalEvents();
            if (LeaveChat != null)
            {
                LeaveChat(this, null);
            }
            RISChatController.Instance.RegisterToThreadModalEvents();
        }

        private void RefreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (RefreshChat != null)
            {
                RefreshChat(this, null);
            }
        }

        /// <summary>
        /// The contact is rebuilt from the selected key and looked-up name in the same way as for
        /// removal.
        /// </summary>
        private void newChatForThisContactToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (StartChatWithContact != null)
            {
                Int64 recipientKey = Convert.ToInt64(m_lastSelectedNode.NodeKey);
                ChatUser recipient = new ChatUser(RISChatController.Instance.PersonKeyToFullName(recipientKey), recipientKey);
                StartChatWithContact(recipient);
            }
        }

        private void addToMyContactsMenuItem_Click(object sender, EventArgs e)
        {
            if (AddUserToTheMyContacts != null)
            {
                Int64 recipientKey = Convert.ToInt64(m_lastSelectedNode.NodeKey);
                ChatUser recipient = new ChatUser(RISChatController.Instance.PersonKeyToFullName(recipientKey), recipientKey);
                AddUserToTheMyContacts(recipient);
            }
        }

        /// <summary>
        /// Logs entry and exit at debug level around the details request.
        /// </summary>
        private void detailsMenuItem_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.LogName)).Debug("detailsMenuItem_Click start");

            if (PresentDetailsOfUser != null)
            {
                Int64 recipientKey = Convert.ToInt64(m_lastSelectedNode.NodeKey);
                ChatUser recipient = new ChatUser(RISChatController.Instance.PersonKeyToFullName(recipientKey), recipientKey);
                PresentDetailsOfUser(recipient);
            }

            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.LogName)).Debug("detailsMenuItem_Click end");
        }

        #endregion Events for appropriate ToolStripMenuItem Click

        /// <summary>
        /// Acts only on nodes outside the participants branch that are neither the staff header nor
        /// the participants header, which leaves staff members, and treats the double-click like
        /// "Add contact to current chat". It relies on m_lastSelectedNode from the preceding
        /// mouse-down.
        /// </summary>
        private void trvForCurrentChat_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (m_lastSelectedNode != null && m_lastSelectedNode.Parent != m_CurrentChatRoot &&
                !m_lastSelectedNode.NodeKey.Equals(PERFORMING_STAFF_STR) && m_lastSelectedNode != m_CurrentChatRoot)
            {
                addContactToParticipantListOfCurrChatToolStripMenuItem_Click(null, null);
            }
        }

        /// <summary>
        /// Mirrors the tree when the shell view is right-to-left. Node tooltips are switched on
        /// here so the per-node status text shows on hover.
        /// </summary>
        private void CurrentChatContactsControl_Load(object sender, EventArgs e)
        {
            if (RISShellView.getInstance().RightToLeft == RightToLeft.Yes)
            {
                trvForCurrentChat.RightToLeft = RightToLeft.Yes;
                trvForCurrentChat.RightToLeftLayout = true;
            }
            trvForCurrentChat.ShowNodeToolTips = true;
        }

        /// <summary>
        /// Controller subscriptions are suspended and restored around the handler call, as for
        /// leaving.
        /// </summary>
        private void LeaveAndRemoveChatFromListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RISChatController.Instance.UnregisterToThreadModalEvents();
            if (LeaveAndCloseChat != null)
            {
                LeaveAndCloseChat(this, null);
            }
            RISChatController.Instance.RegisterToThreadModalEvents();
        }

        /// <summary>
        /// The designer container owns the context menu, so disposing it releases the menu together
        /// with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the tree and its context menu and wires the mouse, double-click and menu click
        /// handlers; the constructor afterwards overrides the tree font and the menu texts set
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.trvForCurrentChat = new TreeView();
            this.cntxtMenuForParticipantsContacts = new ContextMenuStrip(this.components);
            this.newChatForThisContactMenuItem = new ToolStripMenuItem();
            this.addContactToCurrentChatMenuItem = new ToolStripMenuItem();
            this.EditParticipantsOfChatToolStripMenuItem1 = new ToolStripMenuItem();
            this.LeaveChatToolStripMenuItem = new ToolStripMenuItem();
            this.LeaveAndRemoveChatFromListToolStripMenuItem = new ToolStripMenuItem();
            this.RefreshToolStripMenuItem = new ToolStripMenuItem();
            this.addToMyContactsMenuItem = new ToolStripMenuItem();
            this.detailsMenuItem = new ToolStripMenuItem();
            this.removeContactFromTheChatToolStripMenuItem = new ToolStripMenuItem();
            this.cntxtMenuForParticipantsContacts.SuspendLayout();
            this.SuspendLayout();
            // 
            // trvForCurrentChat
            // 
            this.trvForCurrentChat.Dock = DockStyle.Fill;
            this.trvForCurrentChat.Font = new Font("Microsoft Sans Serif", 10F);
            this.trvForCurrentChat.Location = new Point(0, 0);
            this.trvForCurrentChat.Margin = new Padding(0);
            this.trvForCurrentChat.Name = "trvForCurrentChat";
            this.trvForCurrentChat.ShowLines = false;
            this.trvForCurrentChat.Size = new Size(0, 0);
            this.trvForCurrentChat.TabIndex = 1;
            this.trvForCurrentChat.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.trvForCurrentChat_NodeMouseDoubleClick);
            this.trvForCurrentChat.MouseDown += new MouseEventHandler(this.trvForCurrentChat_MouseDown);
            // 
            // cntxtMenuForParticipantsContacts
            // 
            this.cntxtMenuForParticipantsContacts.Items.AddRange(new ToolStripItem[] {
            this.newChatForThisContactMenuItem,
            this.addContactToCurrentChatMenuItem,
            this.EditParticipantsOfChatToolStripMenuItem1,
            this.LeaveChatToolStripMenuItem,
            this.LeaveAndRemoveChatFromListToolStripMenuItem,
            this.RefreshToolStripMenuItem,
            this.addToMyContactsMenuItem,
            this.detailsMenuItem,
            this.removeContactFromTheChatToolStripMenuItem});
            this.cntxtMenuForParticipantsContacts.Name = "contextMenuStripForNodes";
            this.cntxtMenuForParticipantsContacts.ShowImageMargin = false;
            this.cntxtMenuForParticipantsContacts.Size = new Size(245, 202);
            // 
            // newChatForThisContactMenuItem
            // 
            this.newChatForThisContactMenuItem.Name = "newChatForThisContactMenuItem";
            this.newChatForThisContactMenuItem.Size = new Size(244, 22);
            this.newChatForThisContactMenuItem.Text = "New chat for this contact";
            this.newChatForThisContactMenuItem.Click += new EventHandler(this.newChatForThisContactToolStripMenuItem_Click);
            // 
            // addContactToCurrentChatMenuItem
            // 
            this.addContactToCurrentChatMenuItem.Name = "addContactToCurrentChatMenuItem";
            this.addContactToCurrentChatMenuItem.Size = new Size(244, 22);
            this.addContactToCurrentChatMenuItem.Text = "Add contact to current chat";
            this.addContactToCurrentChatMenuItem.Click += new EventHandler(this.addContactToParticipantListOfCurrChatToolStripMenuItem_Click);
            // 
            // EditParticipantsOfChatToolStripMenuItem1
            // 
            this.EditParticipantsOfChatToolStripMenuItem1.AccessibleName = "JustTranslate";
            this.EditParticipantsOfChatToolStripMenuItem1.Name = "EditParticipantsOfChatToolStripMenuItem1";
            this.EditParticipantsOfChatToolStripMenuItem1.Size = new Size(244, 22);
            this.EditParticipantsOfChatToolStripMenuItem1.Text = "Edit participants";
            this.EditParticipantsOfChatToolStripMenuItem1.Click += new EventHandler(this.EditContactsInCurrentChat_Click);
            // 
            // LeaveChatToolStripMenuItem
            // 
            this.LeaveChatToolStripMenuItem.AccessibleName = "JustTranslate";
            this.LeaveChatToolStripMenuItem.Name = "LeaveChatToolStripMenuItem";
            this.LeaveChatToolStripMenuItem.Size = new Size(244, 22);
            this.LeaveChatToolStripMenuItem.Text = "Leave this chat";
            this.LeaveChatToolStripMenuItem.Click += new EventHandler(this.LeaveChatToolStripMenuItem_Click);
            // 
            // LeaveAndRemoveChatFromListToolStripMenuItem
            // 
            this.LeaveAndRemoveChatFromListToolStripMenuItem.Name = "LeaveAndRemoveChatFromListToolStripMenuItem";
            this.LeaveAndRemoveChatFromListToolStripMenuItem.Size = new Size(244, 22);
            this.LeaveAndRemoveChatFromListToolStripMenuItem.Text = "Leave chat and remove chat from list";
            this.LeaveAndRemoveChatFromListToolStripMenuItem.Click += new EventHandler(this.LeaveAndRemoveChatFromListToolStripMenuItem_Click);
            // 
            // RefreshToolStripMenuItem
            // 
            this.RefreshToolStripMenuItem.Name = "RefreshToolStripMenuItem";
            this.RefreshToolStripMenuItem.Size = new Size(244, 22);
            this.RefreshToolStripMenuItem.Text = "Refresh";
            this.RefreshToolStripMenuItem.Click += new EventHandler(this.RefreshToolStripMenuItem_Click);
            // 
            // addToMyContactsMenuItem
            // 
            this.addToMyContactsMenuItem.Name = "addToMyContactsMenuItem";
            this.addToMyContactsMenuItem.Size = new Size(244, 22);
            this.addToMyContactsMenuItem.Text = "Add to my contacts";
            this.addToMyContactsMenuItem.Click += new EventHandler(this.addToMyContactsMenuItem_Click);
            // 
            // detailsMenuItem
            // 
            this.detailsMenuItem.Name = "detailsMenuItem";
            this.detailsMenuItem.Size = new Size(244, 22);
            this.detailsMenuItem.Text = "Details";
            this.detailsMenuItem.Click += new EventHandler(this.detailsMenuItem_Click);
            // 
            // removeContactFromTheChatToolStripMenuItem
            // 
            this.removeContactFromTheChatToolStripMenuItem.Name = "removeContactFromTheChatToolStripMenuItem";
            this.removeContactFromTheChatToolStripMenuItem.Size = new Size(244, 22);
            this.removeContactFromTheChatToolStripMenuItem.Text = "Remove contact from the chat";
            this.removeContactFromTheChatToolStripMenuItem.Click += new EventHandler(this.removeContactFromTheChatToolStripMenuItem_Click);
            // 
            // CurrentChatContactsControl
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.trvForCurrentChat);
            this.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(0);
            this.Name = "CurrentChatContactsControl";
            this.Size = new Size(0, 0);
            this.Load += new EventHandler(this.CurrentChatContactsControl_Load);
            this.cntxtMenuForParticipantsContacts.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
