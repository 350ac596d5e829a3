/*
 * Shows a user's contacts and nested contact groups in a tree, loads that tree from an XML string,
 * writes it back, and turns tree actions into events for the chat controller.
 * PopulateUserGroupsTrv builds the tree and ContactsToXml serializes it. Each edit (new group,
 * subgroup, rename, add contact, remove) ends by raising SaveContactsInUserPreferences.
 * m_dicOfGroups holds each group name once and is the uniqueness check for new and renamed groups,
 * so it must stay in step with the tree's group nodes. Ctrl-click multi-selection is kept in
 * m_selectedNodes and painted by hand, and context menu items are enabled by position. Presence
 * changes arrive through ChangeStateOfNode and SyncUserStateList, which set contact images and
 * tooltips on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using System.Linq;

using InstantMessageServices.Common;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.r2Common.ControlIntercept;
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public class ContactAndGroupListControl : UserControl
    {
        /// <summary>
        /// Used both as the node Tag and as the XML element name. Changing one of these values
        /// makes elements in previously saved XML match neither kind of node.
        /// </summary>
        public const string TAG_GROUP = "GROUP_NODE";
        public const string TAG_CONTACT = "CONTACT_NODE";
        /// <summary>
        /// Attribute name that holds a contact's key in the XML. NODE_VALUE (val) holds the
        /// displayed text of both contacts and groups.
        /// </summary>
        public const string NODE_KEY = "NODE_KEY";
        private const string NODE_VALUE = "val";
        /// <summary>
        /// Name of the document element that ContactsToXml writes. PopulateUserGroupsTrv reads the
        /// children of whatever the document element is and does not check this name.
        /// </summary>
        private const string ROOT_STR = "root";

        /// <summary>
        /// Templates for the removal confirmation; {0} is filled with the text of the last clicked
        /// node.
        /// </summary>
        private string WARNING_BEFORE_DELETE_GROUP = GUIIntercept.ApplyTranslation("Are you sure you want to delete {0} Group and it's content?");
        private string WARNING_BEFORE_DELETE_USER = GUIIntercept.ApplyTranslation("Are you sure you want to delete {0} User from your list?");
        private string WARNING_BEFORE_DELETE_MULTI_SELECTED_NODES = GUIIntercept.ApplyTranslation("Are you sure you want to delete all the selected items from your list?");

        /// <summary>
        /// Translated captions that the constructor copies onto the menu items, replacing the
        /// designer's texts.
        /// </summary>
        public string NEW_CHAT_FOR_THIS_CONTACT_MENU_STR = GUIIntercept.ApplyTranslation("New chat for this contact");
        public string ADD_CONTACT_TO_CURR_CHAT_MENU_STR = GUIIntercept.ApplyTranslation("Add contact to current chat");
        public string ADD_CONTACT_TO_GROUP_MENU_STR = GUIIntercept.ApplyTranslation("Add contact to Group...");
        public string NEW_GROUP_MENU_STR = GUIIntercept.ApplyTranslation("New Group");
        public string NEW_SUBGROUP_MENU_STR = GUIIntercept.ApplyTranslation("New SubGroup");
        public string REMOVE_MENU_STR = GUIIntercept.ApplyTranslation("Remove");
        public string RENAME_MENU_STR = GUIIntercept.ApplyTranslation("Rename group");
        public string DETAILS_MENU_STR = GUIIntercept.ApplyTranslation("Details");

        #region FIELDS
        /// <summary>
        /// Groups inherit the tree's bold default font, while contact nodes get m_FontRegular
        /// explicitly, so the two kinds differ in weight.
        /// </summary>
        private Font m_FontBold;
        /// <summary>
        /// The node under the pointer at the last mouse press on a node. It is the target of
        /// rename, details, new subgroup and add-to-group, and only a right press on empty space
        /// sets it back to null.
        /// </summary>
        private TreeNodeCS m_lastSelectedNode = null;
        public Font m_FontRegular;
        /// <summary>
        /// Rebuilt by each ContactsToXml call. addNodesToXML also uses it as the factory for new
        /// elements.
        /// </summary>
        public XmlDocument m_XmlPreferencesDoc;
        /// <summary>
        /// Set of group names, each stored as both key and value. Because of that, ContainsKey and
        /// ContainsValue answer the same question and Remove(name) works by key.
        /// addToGroupToDicOfGroups replaces the instance with a sorted copy, so a reference taken
        /// earlier no longer sees later additions.
        /// </summary>
        private Dictionary<string, string> m_dicOfGroups = new Dictionary<string, string>();
        /// <summary>
        /// Set from outside. enableContactsMenu and enableGroupMenu enable "add to current chat"
        /// only when both flags are true; enableMultiSelectMenu checks only this first flag.
        /// </summary>
        public bool m_IsFocusedChatExists = false;
        public bool m_IsFocusedChatExistsAndICanEditParticipants = false;
        #endregion //FIELDS


        /// <summary>
        /// Scratch list filled by findNodeByNodeKey. ChangeStateOfNode clears it before each
        /// search, so it holds only the result of the latest lookup.
        /// </summary>
        private List<TreeNodeCS> lstRequestedNodes = new List<TreeNodeCS>();
        // The currently selected nodes.
        protected List<TreeNodeCS> m_selectedNodes = new List<TreeNodeCS>();
        /// <summary>
        /// One-shot flag: while it is true, TreeView_BeforeSelect cancels the next selection change
        /// and resets the flag. It is set through treeView_GotFocus by clearTreeViewNodesSelection
        /// and by right presses.
        /// </summary>
        private bool mBoolTreeViewWasNewlyFocused = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripForNodes;
        private System.Windows.Forms.ToolStripMenuItem addContactToCurrentChatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newChatForThisContactToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addContactToGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newGroupToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator separator0;
        private System.Windows.Forms.ToolStripMenuItem NewSubGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.TreeView trvContacts;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem detailsMenuItem;
        private Infragistics.Win.Misc.UltraButton ultraButtonPlus;

        #region EVENTS
        //Notify to RISchatController to save contactListTreeView to xml document.
        public event ContactAndGroupControlHandler SaveContactsInUserPreferences;

        //Notify to RISchatController to create a new chat window with the parametized users.
        public event ChatUsersHandler StartChatWithNewContacts;
        /// <summary>
        /// Raised instead of StartChatWithNewContacts when exactly one group node is selected, and
        /// it also carries that group's text.
        /// </summary>
        public event ChatUsersAndGroupHandler StartNewChatWithASingleGroup;

        //Notify to RISchatController to present a specific user details.
        public event ChatUserHandler PresentUserDetails;

        //Notify to RISchatController to add the new contacts to the focused chat.
        public event TreeNodesCSHandler AddNewContactsToChat;
        #endregion //EVENTS


        #region CONSTRUCTORS
        public ContactAndGroupListControl()
        {
            // The designer setup must run first, because the menu items, the tree and the tree's
            // font are created there.
            InitializeComponent();
            // Group and contact nodes take their image indexes from this shared list. For
            // contacts, the presence state is used directly as the index.
            trvContacts.ImageList = ImageListStates.Instance.ImageList;

            // The bold font is built from the designer font and made the tree's default. The
            // regular font is then built from the bold one, so both share family and size.
            m_FontBold = new Font(trvContacts.Font, FontStyle.Bold);
            trvContacts.Font = m_FontBold;
            trvContacts.Font = m_FontBold;
            m_FontRegular = new Font(trvContacts.Font, FontStyle.Regular);
            trvContacts.HideSelection = false;
            this.newChatForThisContactToolStripMenuItem.Text = NEW_CHAT_FOR_THIS_CONTACT_MENU_STR;
            this.addContactToCurrentChatToolStripMenuItem.Text = ADD_CONTACT_TO_CURR_CHAT_MENU_STR;
            this.addContactToGroupToolStripMenuItem.Text = ADD_CONTACT_TO_GROUP_MENU_STR;
            this.newGroupToolStripMenuItem1.Text = NEW_GROUP_MENU_STR;
            this.NewSubGroupToolStripMenuItem.Text = NEW_SUBGROUP_MENU_STR;
            this.removeToolStripMenuItem.Text = REMOVE_MENU_STR;
            this.renameToolStripMenuItem1.Text = RENAME_MENU_STR;
            this.detailsMenuItem.Text = DETAILS_MENU_STR;

            // The new-chat button stays hidden until OnAfterSelect or a context menu shows it for
            // a selection.
            ultraButtonPlus.Visible = false;
        }
        #endregion //CONSTRUCTORS

        #region TreeContacts And Groups
        /// <summary>
        /// Recursively copies xmlNode's element children under addToThisNode in document order,
        /// recording group names in m_dicOfGroups on the way. Each child must carry a val
        /// attribute, and contacts also a NODE_KEY attribute. A missing attribute makes the
        /// Attributes lookup return null, and reading .Value then throws.
        /// </summary>
        private void addXMLNodeToTreeNode(XmlNode xmlNode, TreeNodeCS addToThisNode)
        {
            if (xmlNode.HasChildNodes)
            {
                XmlNodeList xnl = xmlNode.ChildNodes;
                foreach (XmlNode node in xnl)
                {
                    TreeNodeCS treeNode = new TreeNodeCS();
                    // An index equal to the image count points one past the last image. Contacts
                    // only get a state image once updateNodeImageAndToolTip runs for them.
                    int imageListCount = trvContacts.ImageList.Images.Count;
                    treeNode.Tag = node.Name;
                    treeNode.Text = node.Attributes[NODE_VALUE].Value;
                    // Elements with any other name still become nodes, but with no key and no
                    // entry in the group dictionary.
                    if (treeNode.Tag.Equals(TAG_CONTACT))
                    {
                        treeNode.NodeFont = m_FontRegular;
                        treeNode.NodeKey = node.Attributes[NODE_KEY].Value;
                    }
                    else if (treeNode.Tag.Equals(TAG_GROUP))
                    {
                        addToGroupToDicOfGroups(treeNode.Text);
                    }
                    treeNode.ImageIndex = imageListCount;
                    treeNode.SelectedImageIndex = imageListCount;

                    addToThisNode.Nodes.Add(treeNode);
                    // Recursion runs after Add, so children are attached to a node that is already
                    // in the tree.
                    addXMLNodeToTreeNode(node, treeNode);
                    treeNode.ExpandAll();
                }
            }
        }
        /// <summary>
        /// Builds the tree from the XML shape that ContactsToXml produces, appending to any nodes
        /// already present. Example: &lt;root&gt;&lt;GROUP_NODE val="Team"&gt;&lt;CONTACT_NODE
        /// NODE_KEY="42" val="X"/&gt;&lt;/GROUP_NODE&gt;&lt;/root&gt; gives a root group Team
        /// holding contact X with key 42, and Team enters m_dicOfGroups.
        /// </summary>
        public void PopulateUserGroupsTrv(string groupsStr)
        {
            // An empty string means there is no saved list. A null argument throws here, and
            // malformed XML throws from LoadXml.
            if (groupsStr.Equals(string.Empty))
                return;
            XmlDocument xmlTreeDocument = new XmlDocument();
            // Dropping whitespace keeps indentation out of ChildNodes. This matters because every
            // child is read through Attributes, and a whitespace node has none.
            xmlTreeDocument.PreserveWhitespace = false;
            xmlTreeDocument.LoadXml(groupsStr);
            XmlNode docElem = xmlTreeDocument.DocumentElement;
            if (docElem.HasChildNodes)
            {
                XmlNodeList xnl = docElem.ChildNodes;
                foreach (XmlNode node in xnl)
                {
                    TreeNodeCS treeNode = new TreeNodeCS();
                    int imageListCount = trvContacts.ImageList.Images.Count;
                    treeNode.Tag = node.Name;
                    treeNode.Text = node.Attributes[NODE_VALUE].Value;
                    if (treeNode.Tag.Equals(TAG_CONTACT))
                    {
                        treeNode.NodeFont = m_FontRegular;
                        treeNode.NodeKey = node.Attributes[NODE_KEY].Value;
                    }
                    else if (treeNode.Tag.Equals(TAG_GROUP))
                    {
                        addToGroupToDicOfGroups(treeNode.Text);
                    }
                    treeNode.ImageIndex = imageListCount;
                    treeNode.SelectedImageIndex = imageListCount;

                    trvContacts.Nodes.Add(treeNode);
                    addXMLNodeToTreeNode(node, treeNode);
                    treeNode.ExpandAll();
                }
            }
            //Expand all the nodes
            trvContacts.ExpandAll();
            // Rebuilds the dictionary from its entries ordered by group name.
            m_dicOfGroups = m_dicOfGroups.OrderBy(elem => elem.Value).ToDictionary(elem => elem.Key, elem => elem.Value);
        }

        //This function serializes the tree view control to the m_XmlPreferencesDoc (xml document)
        public string ContactsToXml()
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("deserialize the tree view to m_XmlPreferencesDoc (xml document)");
            // A new document is created on each call, so earlier output is discarded.
            // addNodesToXML builds on this field, so it may only run after this assignment.
            m_XmlPreferencesDoc = new XmlDocument();
            XmlNode rootNode = m_XmlPreferencesDoc.CreateElement(ROOT_STR);
            m_XmlPreferencesDoc.AppendChild(rootNode);

            foreach (TreeNodeCS tn in trvContacts.Nodes)
            {
                // The node's Tag string becomes the element name, mirroring how
                // PopulateUserGroupsTrv turns element names into Tags.
                XmlNode subNode = m_XmlPreferencesDoc.CreateElement(tn.Tag as string);

                // Only contacts get NODE_KEY, written before val; groups carry just val.
                if (TAG_CONTACT.Equals(tn.Tag as string))
                {
                    XmlAttribute xa = m_XmlPreferencesDoc.CreateAttribute(NODE_KEY);
                    xa.Value = tn.NodeKey;
                    subNode.Attributes.Append(xa);
                }

                XmlAttribute atr = m_XmlPreferencesDoc.CreateAttribute(NODE_VALUE);
                atr.Value = tn.Text;
                subNode.Attributes.Append(atr);

                rootNode.AppendChild(subNode);
                addNodesToXML(subNode, tn.Nodes);
            }

            // Returns the markup without an XML declaration, in the shape that
            // PopulateUserGroupsTrv reads back.
            return m_XmlPreferencesDoc.InnerXml;
        }
        /// <summary>
        /// Depth-first writer for the children of one tree node. It follows the same element and
        /// attribute rules as the root loop in ContactsToXml, with m_XmlPreferencesDoc as the
        /// element factory.
        /// </summary>
        private void addNodesToXML(XmlNode xNode, TreeNodeCollection tnc)
        {
            foreach (TreeNodeCS tn in tnc)
            {
                XmlNode subNode = m_XmlPreferencesDoc.CreateElement(tn.Tag as string);
                if (TAG_CONTACT.Equals(tn.Tag as string))
                {
                    XmlAttribute xa = m_XmlPreferencesDoc.CreateAttribute(NODE_KEY);
                    xa.Value = tn.NodeKey;
                    subNode.Attributes.Append(xa);
                }

                XmlAttribute atr = m_XmlPreferencesDoc.CreateAttribute(NODE_VALUE);
                atr.Value = tn.Text;
                subNode.Attributes.Append(atr);

                xNode.AppendChild(subNode);
                addNodesToXML(subNode, tn.Nodes);
            }
        }

        private void saveContactListInUserPreferences()
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("saveContactListInUserPreferences start");
            // Raised after tree edits. Nothing happens when no handler is attached, and the
            // control itself stores nothing.
            if (SaveContactsInUserPreferences != null) { SaveContactsInUserPreferences(); }
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("saveContactListInUserPreferences end");
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. A reference held by the caller stops tracking
        /// additions once addToGroupToDicOfGroups replaces the instance.
        /// </summary>
        public Dictionary<string, string> GetDictionaryOfGroups()
        {
            return m_dicOfGroups;
        }
        /// <summary>
        /// Sets the normal and selected image together, so a contact looks the same whether
        /// selected or not, and writes only values that changed. The tooltip is visible because
        /// ContactAndGroupListControl_Load turns on node tooltips.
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
        //Show GroupSearchForm - this is the way how the user will can add contact into the group nodes
        public void AddContactToGroupByChoice(ChatUser userToAdd)
        {
            string nodeText = string.Empty;
            // With an empty tree there is no group to add into, so the user is told and no form
            // opens.
            if (trvContacts == null || trvContacts.Nodes.Count == 0)
            {
                RISChatController.Instance.showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("You must create a group before you add contact into it"));
                return;
            }

            // The form gets the group dictionary to choose from; the chosen group name is read
            // from m_group below.
            SearchContactForm popupForm = new SearchContactForm(m_dicOfGroups);
            // Approximates the control's screen position by adding this control's Location to each
            // ancestor's Location; the top form's Location is in screen coordinates. Example: a
            // control at (5,5) in a panel at (0,30) in a form at (100,200) gives (105,235), and
            // the popup opens at (115,255).
            System.Drawing.Point PointToScreen = this.Location;
            for (Control ctrl = this; ctrl.Parent != null; ctrl = ctrl.Parent)
                PointToScreen.Offset(ctrl.Parent.Location);
            popupForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            popupForm.Location = new System.Drawing.Point(PointToScreen.X + 10, PointToScreen.Y + 20);
            // Each modal dialog in this control is wrapped in this Unregister/Register pair on the
            // controller. Keep both calls when adding or moving a dialog.
            RISChatController.Instance.UnregisterToThreadModalEvents();
            RISChatController.Instance.ShowFormDialogInControl(popupForm, this);
            RISChatController.Instance.RegisterToThreadModalEvents();
            // The contact node is built from userToAdd, not from the form's fields.
            if (popupForm.UserWasAdded)
            {
                TreeNodeCS userNodeToAdd = new TreeNodeCS();
                userNodeToAdd.Tag = TAG_CONTACT;
                userNodeToAdd.NodeFont = m_FontRegular;
                userNodeToAdd.Text = userToAdd.FullName;
                userNodeToAdd.NodeKey = userToAdd.UserKey.ToString();

                // Item1 is the state, used directly as the image index, and Item2 is the status
                // text for the tooltip.
                Tuple<int, string> response = RISChatController.Instance.FindStateAndStatusByPersonKey(Convert.ToInt64(userNodeToAdd.NodeKey));
                int imageIndex = response.Item1;
                string currentStatus = response.Item2;
                // For a person without an account, no node is added and nothing is saved.
                if (imageIndex == (int)InstantMessageServices.Common.CommonVariables.State.notRISUser)
                {
                    RISChatController.Instance.showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("This person does not have RIS account, so it can not be added to the contacts list"));
                    return;
                }
                updateNodeImageAndToolTip(userNodeToAdd, imageIndex, currentStatus);
                // Group names are unique, so the first depth-first match is the chosen group. If
                // none matches, nothing is inserted but the save event still fires.
                TreeNodeCS groupNodeToAddUserTo = findGroupNodeByText(trvContacts.Nodes, popupForm.m_group);
                if (groupNodeToAddUserTo != null)
                {
                    // Only the group's direct children are checked, so the same contact may still
                    // sit in a subgroup or in another group.
                    if (groupNodeAlreadyContainsContact(groupNodeToAddUserTo.Nodes, userNodeToAdd.NodeKey))
                    {
                        RISChatController.Instance.showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("This contact is already a member of this group"));
                        return;
                    }
                    else
                    {
                        int lastIndex = getIndexOfLastContactInTheTrv();
                        groupNodeToAddUserTo.Nodes.Insert(lastIndex, userNodeToAdd);
                        groupNodeToAddUserTo.Expand();
                    }
                }
                this.saveContactListInUserPreferences();
            }
        }
        //Get the last index of all the contact nodes
        private int getIndexOfLastContactInTheTrv()
        {
            int countPos = 0;
            foreach (TreeNodeCS node in trvContacts.Nodes)
            {
                if (node.Tag != TAG_CONTACT)
                {
                    LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("The index of the last contact in the tree view: " + countPos);
                    return countPos;
                }
                ++countPos;
            }
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("The index of the last contact in the tree view: " + countPos);
            return countPos;
        }
        //Recursive function - that find group node by it's name starting from the root.
        private TreeNodeCS findGroupNodeByText(TreeNodeCollection TreeViewNodes, string nodeText)
        {
            // Depth-first and pre-order: a node is tested before its children, and the first group
            // whose text equals nodeText exactly is returned. Returns null when no group matches.
            foreach (TreeNodeCS node in TreeViewNodes)
            {
                if (node.Tag.Equals(ContactAndGroupListControl.TAG_GROUP) && node.Text.Equals(nodeText))
                {
                    return node;
                }
                else if (node.Nodes.Count != 0)
                {
                    TreeNodeCS tmpGroup = findGroupNodeByText(node.Nodes, nodeText);
                    if (tmpGroup != null)
                    {
                        return tmpGroup;
                    }
                }
            }
            return null;
        }
        //Find in the group node - one of all its sub nodes (contacts) by keys.
        private bool groupNodeAlreadyContainsContact(TreeNodeCollection TreeViewNodes, string nodeKey)
        {
            // Looks only at the direct children passed in and compares contact keys as strings.
            // Group children are ignored, and an empty collection returns false.
            if (TreeViewNodes.Count > 0)
            {
                if (TreeViewNodes[0] != null)
                {
                    LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug(string.Format("Search if the group tree: {0} is already contains contact: {1}",
                        TreeViewNodes[0].Text,
                        nodeKey));
                }
                ///In this group there are some nodes -  so we will look for the specific user
                foreach (TreeNodeCS node in TreeViewNodes)
                {
                    if (node.Tag.Equals(ContactAndGroupListControl.TAG_CONTACT))
                    {
                        if (node.NodeKey.Equals(nodeKey))
                        {
                            ///Found - return true
                            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug(string.Format("Contact: {0} exists",
                                nodeKey));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //This method helps to find a node by it's node key. This node can be found deep into the tree.
        private void findNodeByNodeKey(TreeNodeCollection TreeViewNodes, decimal nodeKey)
        {
            // Adds every contact node with this key to lstRequestedNodes, searching all levels,
            // because one contact can appear in several groups. decimal.Parse throws on a key that
            // is not a number.
            foreach (TreeNodeCS node in TreeViewNodes)
            {
                //The contact is contact node
                if (node.Tag.Equals(ContactAndGroupListControl.TAG_CONTACT))
                {
                    if (decimal.Parse(node.NodeKey) == nodeKey)
                    {
                        lstRequestedNodes.Add(node);
                    }
                }
                //The node is group node
                if (node.Nodes.Count != 0)
                {
                    findNodeByNodeKey(node.Nodes, nodeKey);
                }
            }
        }

        /// <summary>
        /// Updates every node of the contact with this key, using newState as the image index and
        /// currentStatus as the tooltip. The InvokeRequired check lets it be called off the UI
        /// thread; the search itself runs on the calling thread and only the node updates are
        /// marshalled.
        /// </summary>
        public void ChangeStateOfNode(decimal key, int newState, string currentStatus)
        {
            // There is nothing to update before the tree has nodes.
            if (trvContacts == null || trvContacts.Nodes.Count == 0)
            {
                return;
            }

            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("Change state of node: " + key + " to: " + (CommonVariables.State)newState);
            lstRequestedNodes.Clear();
            findNodeByNodeKey(trvContacts.Nodes, key);
            if (lstRequestedNodes != null && lstRequestedNodes.Count > 0)
            {
                foreach (TreeNodeCS foundNode in lstRequestedNodes)
                {
                    // Each found node is updated in its own Invoke, which blocks until the UI
                    // thread has run it.
                    int imageIndex = newState;
                    if (!trvContacts.InvokeRequired)
                    {
                        updateNodeImageAndToolTip(foundNode, imageIndex, currentStatus);
                    }
                    else
                    {
                        trvContacts.Invoke(new Action(() =>
                        {
                            updateNodeImageAndToolTip(foundNode, imageIndex, currentStatus);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the state and status of every contact from the controller and repaints the
        /// contacts at every level.
        /// </summary>
        public void SyncUserStateList()
        {
            if (trvContacts != null && trvContacts.Nodes.Count > 0)
            {
                syncAllStates(trvContacts.Nodes);
            }
        }
        private void syncAllStates(TreeNodeCollection TreeViewNodes)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("syncAllStates start");
            foreach (TreeNodeCS node in TreeViewNodes)
            {
                if (node.Tag.Equals(ContactAndGroupListControl.TAG_CONTACT))
                {
                    // One controller lookup per contact node, so a contact that appears in three
                    // groups is looked up three times.
                    Tuple<int, string> response = RISChatController.Instance.FindStateAndStatusByPersonKey(Convert.ToInt64(node.NodeKey));
                    int imageIndex = response.Item1;
                    string currentStatus = response.Item2;
                    if (!trvContacts.InvokeRequired)
                    {
                        updateNodeImageAndToolTip(node, imageIndex, currentStatus);
                    }
                    else
                    {
                        trvContacts.Invoke(new Action(() =>
                        {
                            updateNodeImageAndToolTip(node, imageIndex, currentStatus);
                        }));
                    }
                }
                if (node.Nodes.Count != 0)
                {
                    syncAllStates(node.Nodes);
                }
            }
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("syncAllStates end");
        }
        #endregion //TreeContacts And Groups

        #region Dictionary of groups

        /// <summary>
        /// Adds a non-empty name that is not yet present, then rebuilds the dictionary sorted by
        /// name. Duplicates and empty names are ignored without notice.
        /// </summary>
        private void addToGroupToDicOfGroups(string groupName)
        {
            if (groupName != string.Empty && !m_dicOfGroups.ContainsValue(groupName))
            {
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("Add group: " + groupName + " to the dictionary of groups");
                m_dicOfGroups.Add(groupName, groupName);
                m_dicOfGroups = m_dicOfGroups.OrderBy(elem => elem.Value).ToDictionary(elem => elem.Key, elem => elem.Value);
            }
        }
        /// <summary>
        /// Relies on key and value being the same name: the test uses ContainsValue and the removal
        /// is by key.
        /// </summary>
        private void removeFromDicOfGroups(string groupName)
        {
            if (groupName != string.Empty && m_dicOfGroups.ContainsValue(groupName))
            {
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("Remove group: " + groupName + " from the dictionary of groups");
                m_dicOfGroups.Remove(groupName);
            }
        }
        /// <summary>
        /// Removes the group's name and, recursively, the name of each nested group; contact
        /// children are skipped. Used when a whole group subtree leaves the tree.
        /// </summary>
        private void removeGroupAndSubGroupsFromDicOfGroups(TreeNodeCS groupNode)
        {
            removeFromDicOfGroups(groupNode.Text);
            foreach (TreeNodeCS child in groupNode.Nodes)
            {
                if (child.Tag.Equals(TAG_GROUP))
                {
                    removeGroupAndSubGroupsFromDicOfGroups(child);
                }
            }
        }
        #endregion //Dictionary of groups

        #region ContextMenuStrip
        /// <summary>
        /// Item indexes follow the order set in InitializeComponent: 0 new chat, 1 add to current
        /// chat, 2 add to group, 3 separator, 4 new group, 5 new subgroup, 6 separator, 7 remove, 8
        /// rename, 9 details. Reordering the menu means updating all four enable methods. This one
        /// serves presses on empty space and leaves only add to group (when the tree has nodes) and
        /// new group enabled.
        /// </summary>
        private void enableGeneralMenu()
        {
            contextMenuStripForNodes.Items[0].Enabled = false;

            contextMenuStripForNodes.Items[1].Enabled = false;

            ultraButtonPlus.Visible = false;

            if (trvContacts.Nodes.Count == 0)
            {
                contextMenuStripForNodes.Items[2].Enabled = false;
            }
            else
            {
                contextMenuStripForNodes.Items[2].Enabled = true;
            }

            contextMenuStripForNodes.Items[4].Enabled = true;
            contextMenuStripForNodes.Items[5].Enabled = false;
            contextMenuStripForNodes.Items[7].Enabled = false;
            contextMenuStripForNodes.Items[8].Enabled = false;
            contextMenuStripForNodes.Items[9].Enabled = false;
        }
        /// <summary>
        /// For one contact: new chat, add to group, new group, remove and details are enabled, and
        /// add to current chat only when a focused chat exists whose participants may be edited.
        /// New subgroup and rename stay off.
        /// </summary>
        private void enableContactsMenu()
        {
            contextMenuStripForNodes.Items[0].Enabled = true;

            if (m_IsFocusedChatExists && m_IsFocusedChatExistsAndICanEditParticipants)
            {
                contextMenuStripForNodes.Items[1].Enabled = true;
            }
            else
            {
                contextMenuStripForNodes.Items[1].Enabled = false;
            }
            ultraButtonPlus.Visible = true;
            if (trvContacts.Nodes.Count == 0)
            {
                contextMenuStripForNodes.Items[2].Enabled = false;
            }
            else
            {
                contextMenuStripForNodes.Items[2].Enabled = true;
            }

            contextMenuStripForNodes.Items[4].Enabled = true;
            contextMenuStripForNodes.Items[5].Enabled = false;
            contextMenuStripForNodes.Items[7].Enabled = true;
            contextMenuStripForNodes.Items[8].Enabled = false;
            contextMenuStripForNodes.Items[9].Enabled = true;
        }
        /// <summary>
        /// For one group the menu is like the contact menu, except that new subgroup and rename are
        /// enabled and details is off.
        /// </summary>
        private void enableGroupMenu()
        {
            contextMenuStripForNodes.Items[0].Enabled = true;
            
            if (m_IsFocusedChatExists && m_IsFocusedChatExistsAndICanEditParticipants)
            {
                contextMenuStripForNodes.Items[1].Enabled = true;
            }
            else
            {
                contextMenuStripForNodes.Items[1].Enabled = false;
            }

            ultraButtonPlus.Visible = true;
            if (trvContacts.Nodes.Count == 0)
            {
                contextMenuStripForNodes.Items[2].Enabled = false;
            }
            else
            {
                contextMenuStripForNodes.Items[2].Enabled = true;
            }
            
            contextMenuStripForNodes.Items[4].Enabled = true;
            contextMenuStripForNodes.Items[5].Enabled = true;
            contextMenuStripForNodes.Items[7].Enabled = true;
            contextMenuStripForNodes.Items[8].Enabled = true;
            contextMenuStripForNodes.Items[9].Enabled = false;
        }
        /// <summary>
        /// For several chosen nodes: new chat and remove are enabled, and add to current chat is
        /// enabled whenever a focused chat exists, without checking the participant-edit flag. Add
        /// to group, new group, new subgroup, rename and details are off.
        /// </summary>
        private void enableMultiSelectMenu()
        {
            contextMenuStripForNodes.Items[0].Enabled = true;

            if (m_IsFocusedChatExists)
            {
                contextMenuStripForNodes.Items[1].Enabled = true;
            }
            else
            {
                contextMenuStripForNodes.Items[1].Enabled = false;
            }
            ultraButtonPlus.Visible = true;
            contextMenuStripForNodes.Items[2].Enabled = false;
            contextMenuStripForNodes.Items[4].Enabled = false;
            contextMenuStripForNodes.Items[5].Enabled = false;
            contextMenuStripForNodes.Items[7].Enabled = true;
            contextMenuStripForNodes.Items[8].Enabled = false;
            contextMenuStripForNodes.Items[9].Enabled = false;
        }
        #endregion //ContextMenuStrip

        #region Multi-Selection

        /// <summary>
        /// A choice of several nodes is shown by painting node colours, because the TreeView itself
        /// highlights only one node.
        /// </summary>
        protected void paintSelectedNodes()
        {
            foreach (TreeNode node in m_selectedNodes)
            {
                node.BackColor = SystemColors.Highlight;
                node.ForeColor = SystemColors.HighlightText;
            }
        }
        /// <summary>
        /// Restores every chosen node to the tree's own colours, read through the first chosen
        /// node, so that node must still belong to a tree. Call it before changing m_selectedNodes,
        /// or nodes dropped from the list keep their highlight.
        /// </summary>
        protected void removePaintFromNodes()
        {
            if (m_selectedNodes.Count == 0)
                return;
            
            //Creating copies of default backcolor and forecolor, because this things are changed when I paint it. 
            TreeNode singleNode = m_selectedNodes[0];
            Color color = singleNode.TreeView.BackColor;
            Color color1 = singleNode.TreeView.ForeColor;

            foreach (TreeNode node in m_selectedNodes)
            {
                node.BackColor = color;
                node.ForeColor = color1;
            }
        }
        #endregion //Multi-Selection

        #region Node Editing And Manipulations
        //If user right clicked a node in the treeview we have to set it to become the last selected node!.
        private void trv_MouseDown(object sender, MouseEventArgs e)
        {
            // The node under the pointer is resolved for any button, and when there is one it
            // becomes m_lastSelectedNode.
            Point rightClickPoint = new Point(e.X, e.Y);
            TreeNodeCS nodeToSelect = (TreeNodeCS)trvContacts.GetNodeAt(rightClickPoint);
            if (nodeToSelect != null)
            {
                m_lastSelectedNode = (TreeNodeCS)((sender as TreeView).GetNodeAt(rightClickPoint));
            }

            TreeView trvTemp = sender as TreeView;
            if (e.Button == MouseButtons.Left)
            {
                // A left press on a node makes it the TreeView selection when it is already
                // selected or m_selectedNodes is empty; otherwise BeforeSelect and AfterSelect
                // handle the click. A left press on empty space resets colours and clears the
                // selection list.
                if (nodeToSelect != null && m_lastSelectedNode != null)
                {
                    if (m_lastSelectedNode.IsSelected || (m_selectedNodes != null && m_selectedNodes.Count == 0))
                    {
                        trvTemp.SelectedNode = m_lastSelectedNode;
                    }
                }
                else
                {
                    removePaintFromNodes();
                    clearTreeViewNodesSelection();
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right press on a node picks the menu. Several chosen nodes give the
                // multi-select menu; otherwise the node's Tag picks the contact or group menu, and
                // the node is selected so the actions apply to it.
                if (nodeToSelect != null)
                {
                    //m_lastSelectedNode has to be different than null - but let's check it again(we go to this flow just for right mouse button click)
                    if (m_lastSelectedNode != null)
                    {
                        if (m_selectedNodes != null && m_selectedNodes.Count > 1)
                        {
                            enableMultiSelectMenu();
                        }
                        else
                        {
                            if (m_lastSelectedNode.Tag.Equals(TAG_CONTACT))
                            {
                                enableContactsMenu();
                                trvTemp.SelectedNode = m_lastSelectedNode;

                            }
                            else if (m_lastSelectedNode.Tag.Equals(TAG_GROUP))
                            {
                                enableGroupMenu();
                                trvTemp.SelectedNode = m_lastSelectedNode;
                            }
                        }
                        this.contextMenuStripForNodes.Show(trvTemp, e.Location);
                    }
                    else
                    {
                        enableGeneralMenu();
                        this.contextMenuStripForNodes.Show(trvTemp, e.Location);
                        if (trvTemp.SelectedNode == null)
                        {
                            treeView_GotFocus(this, e);
                        }
                        else
                        {
                            trvTemp.SelectedNode = null;
                        }
                    }
                }
                else
                {
                    // A right press on empty space forgets the last node, drops the TreeView
                    // selection and shows the general menu.
                    m_lastSelectedNode = null;
                    if (trvTemp.SelectedNode == null)
                    {
                        //That is the trick! In order to remove previous highlight behind the scene we'll call GotFocus method. 
                        treeView_GotFocus(this, e);
                    }
                    else
                    {
                        trvTemp.SelectedNode = null;
                    }
                    ultraButtonPlus.Visible = false;
                    enableGeneralMenu();
                    this.contextMenuStripForNodes.Show(trvTemp, e.Location);
                }
            }
        }
        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only Ctrl on its own counts, so Ctrl+Shift acts as a plain click. Example: a click
            // on A gives [A]; a Ctrl-click on B gives [A, B], paints both and clears the TreeView
            // selection; a plain click on C resets the colours and gives [C].
            bool isCtrlKeyPressed = (ModifierKeys == Keys.Control);
            if (isCtrlKeyPressed)
            {
                if (!m_selectedNodes.Contains(e.Node))
                {
                    m_selectedNodes.Add((TreeNodeCS)e.Node);
                }
                else
                {
                    removePaintFromNodes();
                    m_selectedNodes.Remove((TreeNodeCS)e.Node);
                }
                paintSelectedNodes();
            }
            else
            {
                if (m_selectedNodes != null && m_selectedNodes.Count > 0)
                {
                    removePaintFromNodes();
                    m_selectedNodes.Clear();
                }
                m_selectedNodes.Add((TreeNodeCS)e.Node);
            }
            // With two or more nodes chosen, the TreeView's own highlight is cleared so that only
            // the painted colours show.
            if (m_selectedNodes != null && m_selectedNodes.Count > 1)
            {
                trvContacts.SelectedNode = null;
            }
            // The new-chat button is shown whenever at least one node is chosen.
            if (m_selectedNodes == null || m_selectedNodes.Count < 1)
            {
                ultraButtonPlus.Visible = false;
            }
            else
            {
                ultraButtonPlus.Visible = true;
            }
        }

        /// <summary>
        /// Runs before OnAfterSelect; cancelling the change here keeps OnAfterSelect from running
        /// for that click.
        /// </summary>
        private void TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Cancels exactly one selection change after the flag was set, then resets it.
            if (mBoolTreeViewWasNewlyFocused)
            {
                e.Cancel = true;
                mBoolTreeViewWasNewlyFocused = false;
            }

            // A Ctrl-click on a node that is already chosen removes it here. Colours are reset
            // first and the remaining nodes repainted, so the removed node loses its highlight.
            if (ModifierKeys == Keys.Control && m_selectedNodes.Contains(e.Node))
            {
                e.Cancel = true;
                // Unselecting node
                removePaintFromNodes();
                m_selectedNodes.Remove((TreeNodeCS)e.Node);
                paintSelectedNodes();
                if (m_selectedNodes == null || m_selectedNodes.Count < 1)
                {
                    ultraButtonPlus.Visible = false;
                }
            }
        }
        /// <summary>
        /// Called directly by clearTreeViewNodesSelection and trv_MouseDown to arm the one-shot
        /// cancel in TreeView_BeforeSelect.
        /// </summary>
        private void treeView_GotFocus(object sender, System.EventArgs e)
        {
            mBoolTreeViewWasNewlyFocused = true;  // set the private bool member to true
        }
        #endregion //Node Editing And Manipulations

        #region Context Menu Actions
        private void addContactToCurrentChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("addContactToCurrentChatToolStripMenuItem_Click");
            // Sends the chosen contacts, with each chosen group expanded to all its nested
            // contacts and duplicates dropped by key. The list holds the tree's own nodes.
            if (m_selectedNodes != null)
            {
                if (AddNewContactsToChat != null)
                {
                    AddNewContactsToChat(getAllSelectedUserNodes());
                }
            }
        }
        private void newSubGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("newSubGroupToolStripMenuItem_Click");
            // Only a group, or no node at all, can be the parent of a new subgroup. With no node,
            // the form gets an empty parent name.
            if (m_lastSelectedNode != null && !m_lastSelectedNode.Tag.Equals(TAG_GROUP))
            {
                return;
            }

            string subGroupOf = m_lastSelectedNode != null ? m_lastSelectedNode.Text : string.Empty;
            // The form gets the group dictionary and the parent's name. The parent actually used
            // is read back from m_SubGroupOf after the form closes.
            NewGroupPopUpForm popupForm = new NewGroupPopUpForm(m_dicOfGroups, subGroupOf);
            popupForm.StartPosition = FormStartPosition.Manual;
            System.Drawing.Point PointToScreen = this.Location;
            for (Control ctrl = this; ctrl.Parent != null; ctrl = ctrl.Parent)
                PointToScreen.Offset(ctrl.Parent.Location);
            popupForm.Location = new System.Drawing.Point(PointToScreen.X + 10, PointToScreen.Y + 20);
            popupForm.Text = GUIIntercept.ApplyTranslation("New sub group addition");
            RISChatController.Instance.UnregisterToThreadModalEvents();
            popupForm.ShowDialog(this);
            RISChatController.Instance.RegisterToThreadModalEvents();
            if (popupForm.IsGroupWasAdded)
            {
                string newGroupName = popupForm.m_NewGroupName;
                // Rejects a name already used by any group at any level, because
                // findGroupNodeByText and the dictionary both depend on unique group names.
                if (m_dicOfGroups.ContainsValue(newGroupName))
                {
                    RISChatController.Instance.UnregisterToThreadModalEvents();
                    MessageBoxCS.Show(this, string.Format(GUIIntercept.ApplyTranslation("Group name: {0} already exists"), newGroupName), false);
                    RISChatController.Instance.RegisterToThreadModalEvents();
                    return;
                }
                addToGroupToDicOfGroups(newGroupName);

                TreeNodeCS groupNodeToAdd = new TreeNodeCS();
                groupNodeToAdd.Tag = TAG_GROUP;
                groupNodeToAdd.Text = newGroupName;
                if (this.trvContacts.ImageList != null)
                {
                    groupNodeToAdd.ImageIndex = trvContacts.ImageList.Images.Count;
                    groupNodeToAdd.SelectedImageIndex = trvContacts.ImageList.Images.Count;
                }

                // When the parent name matches no group, for example an empty name, the new group
                // goes to the root.
                TreeNodeCS groupNodeToAddChildNodeTo = findGroupNodeByText(trvContacts.Nodes, popupForm.m_SubGroupOf);
                if (groupNodeToAddChildNodeTo != null)
                {
                    // Inserting at Count appends after the existing children.
                    groupNodeToAddChildNodeTo.Nodes.Insert(groupNodeToAddChildNodeTo.Nodes.Count, groupNodeToAdd);
                    groupNodeToAddChildNodeTo.Expand();
                }
                else//If this node is the root node.
                {
                    this.trvContacts.Nodes.Insert(trvContacts.Nodes.Count, groupNodeToAdd);
                    trvContacts.ExpandAll();
                }
            }
            // The save runs even when the form was closed without adding a group.
            this.saveContactListInUserPreferences();
        }
        private void newGroupToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("newGroupToolStripMenuItem1_Click");
            // Same flow as a new subgroup, except that the group always goes at the end of the
            // root level.
            NewGroupPopUpForm popupForm = new NewGroupPopUpForm();
            popupForm.StartPosition = FormStartPosition.Manual;
            System.Drawing.Point PointToScreen = this.Location;
            for (Control ctrl = this; ctrl.Parent != null; ctrl = ctrl.Parent)
                PointToScreen.Offset(ctrl.Parent.Location);
            popupForm.Location = new System.Drawing.Point(PointToScreen.X + 10, PointToScreen.Y + 20);
            RISChatController.Instance.UnregisterToThreadModalEvents();
            popupForm.ShowDialog(this);
            RISChatController.Instance.RegisterToThreadModalEvents();
            if (popupForm.IsGroupWasAdded)
            {
                string newGroupName = popupForm.m_NewGroupName;
                if (m_dicOfGroups.ContainsValue(newGroupName))
                {
                    RISChatController.Instance.UnregisterToThreadModalEvents();
                    MessageBoxCS.Show(this, string.Format(GUIIntercept.ApplyTranslation("Group name: {0} already exists"), newGroupName), false);
                    RISChatController.Instance.RegisterToThreadModalEvents();
                    return;
                }
                addToGroupToDicOfGroups(newGroupName);

                TreeNodeCS groupNodeToAdd = new TreeNodeCS();
                groupNodeToAdd.Tag = TAG_GROUP;
                groupNodeToAdd.Text = newGroupName;
                if (this.trvContacts.ImageList != null)
                {
                    groupNodeToAdd.ImageIndex = trvContacts.ImageList.Images.Count;
                    groupNodeToAdd.SelectedImageIndex = trvContacts.ImageList.Images.Count;
                }

                this.trvContacts.Nodes.Insert(trvContacts.Nodes.Count, groupNodeToAdd);
            }
            this.saveContactListInUserPreferences();
        }
        /// <summary>
        /// Starts in-place editing of the last clicked node; treeView_AfterLabelEdit and
        /// afterAfterEdit handle the result.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_lastSelectedNode == null)
            {
                RISChatController.Instance.showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("No node was selected to be rename"));
                return;
            }
            string loggerStr = ((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName();
            LogManager.GetCachedLogger(loggerStr).Debug("renameToolStripMenuItem_Click");
            string currNodeText = m_lastSelectedNode.Text;
            // The current name leaves the dictionary first, so keeping the same name is not taken
            // as a duplicate, and afterAfterEdit adds the final name back. Example: renaming Team
            // to Team finds no Team in the dictionary and is accepted.
            removeFromDicOfGroups(currNodeText);
            // LabelEdit stays on until afterAfterEdit accepts a name.
            trvContacts.LabelEdit = true;
            m_lastSelectedNode.BeginEdit();
        }
        private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // In AfterLabelEdit the node's Text still holds the old label, and the new one is only
            // in e.Label. Posting the work with BeginInvoke lets it run after the edit is
            // committed, so node.Text already holds the new name when afterAfterEdit reads it.
            // An empty name or one in use is refused here, so the group keeps its old name;
            // afterAfterEdit then warns about the name typed (e.Label is null after Escape).
            string label = e.Label;
            if (label != null && (string.IsNullOrWhiteSpace(label) || (m_dicOfGroups != null && m_dicOfGroups.ContainsKey(label))))
            {
                e.CancelEdit = true;
            }
            this.BeginInvoke(new Action(() => afterAfterEdit(e.Node, label)));
        }

        private void afterAfterEdit(TreeNode node, string label)
        {
            try
            {
                // A hidden control ignores the result of the edit.
                if (!this.Visible)
                {
                    return;
                }
                TreeNode nd = node;
                // After Escape, label is null and the node's current text is used. Example:
                // editing Team and pressing Escape gives newText Team, which was removed from the
                // dictionary when editing began, so it passes the checks and is added back.
                string newText = label ?? node.Text;
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("After rename group to : " + newText);
                // An empty or blank name shows a message and reopens editing on the same node, so
                // the user must enter a name or press Escape.
                if (string.IsNullOrWhiteSpace(newText))
                {
                    LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("Group name is empty - please try again");
                    RISChatController.Instance.UnregisterToThreadModalEvents();
                    MessageBoxCS.Show(this, "Group name can not be empty");
                    RISChatController.Instance.RegisterToThreadModalEvents();
                    trvContacts.LabelEdit = true;
                    node.BeginEdit();
                    return;
                }
                if (m_dicOfGroups != null)
                {
                    LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("This group name is already exists - try again");
                    // The node's old name is no longer in the dictionary, so only other groups'
                    // names count as conflicts.
                    if (m_dicOfGroups.ContainsKey(newText))
                    {
                        RISChatController.Instance.UnregisterToThreadModalEvents();
                        MessageBoxCS.Show(this, string.Format(GUIIntercept.ApplyTranslation("Group name: {0} already exists"), newText), false);
                        RISChatController.Instance.RegisterToThreadModalEvents();
                        trvContacts.LabelEdit = true;
                        node.BeginEdit();
                        return;
                    }
                }
                else
                {
                    LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug(" the dictionary of groups doesn't have values - so return");
                    return;
                }

                nd.Text = newText;
                if (trvContacts.LabelEdit)
                {
                    trvContacts.LabelEdit = false;
                }
                // The accepted name goes back into the dictionary and the whole tree is saved.
                addToGroupToDicOfGroups(newText);
                this.saveContactListInUserPreferences();
            }
            catch (Exception ex)
            {
                // Errors are only logged; the tree and the dictionary stay as far as the method
                // got.
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Error(string.Format("afterAfterEdit failed: {0}", ex.ToString()));
            }
        }
        private void addContactToGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The target group is the last clicked group, or the parent of the last clicked
            // contact. With no node clicked, the name stays empty and no group matches.
            string nodeText = string.Empty;
            if (m_lastSelectedNode != null)
            {
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("addContactToGroupToolStripMenuItem_Click");
                if (m_lastSelectedNode.Tag.Equals(TAG_GROUP))
                {
                    nodeText = m_lastSelectedNode.Text;
                }
                else
                {//If the user chose menu item group from the contact node - use the group of this contact node
                    nodeText = m_lastSelectedNode.Parent.Text;
                }
            }
            if (trvContacts == null || trvContacts.Nodes.Count == 0)
            {
                RISChatController.Instance.showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("You must create a group before you add contact into it"));
                return;
            }

            //If there are several selected nodes, nothing is added
            if (m_selectedNodes != null && m_selectedNodes.Count > 1)
            {
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("If there are several selected nodes, then retun from this method");
                return;
            }
            // Users picked in the controller's picker. A null result means nothing was picked, and
            // only the save runs.
            List<ChatUser> lstUsers = RISChatController.Instance.ShowMultiSelectPickerWindow(false);
            if (lstUsers != null)
            {
                foreach (ChatUser user in lstUsers)
                {
                    TreeNodeCS userNodeToAdd = new TreeNodeCS();
                    userNodeToAdd.Tag = TAG_CONTACT;
                    userNodeToAdd.NodeFont = m_FontRegular;
                    userNodeToAdd.Text = user.FullName;
                    userNodeToAdd.NodeKey = user.UserKey.ToString();

                    Tuple<int, string> response = RISChatController.Instance.FindStateAndStatusByPersonKey(Convert.ToInt64(userNodeToAdd.NodeKey));
                    int imageIndex = response.Item1;
                    string currentStatus = response.Item2;
                    // A user without an account stops the whole loop: users after it are not
                    // added, and the method returns before saving.
                    if (imageIndex == (int)InstantMessageServices.Common.CommonVariables.State.notRISUser)
                    {
                        RISChatController.Instance.showMsgBoxCSInRISChatForm(userNodeToAdd.Text + " " + GUIIntercept.ApplyTranslation("does not have RIS account, so it can not be added to the contacts list"));
                        return;
                    }
                    updateNodeImageAndToolTip(userNodeToAdd, imageIndex, currentStatus);
                    TreeNodeCS groupNodeToAddUserTo = findGroupNodeByText(trvContacts.Nodes, nodeText);
                    if (groupNodeToAddUserTo != null)
                    {
                        // Same direct-children check as in AddContactToGroupByChoice. A duplicate
                        // also ends the loop and skips the save.
                        if (groupNodeAlreadyContainsContact(groupNodeToAddUserTo.Nodes, userNodeToAdd.NodeKey))
                        {
                            RISChatController.Instance.showMsgBoxCSInRISChatForm(userNodeToAdd.Text + " " + GUIIntercept.ApplyTranslation("is already a member of this group"));
                            return;
                        }
                        else
                        {
                            int lastIndex = getIndexOfLastContactInTheTrv();
                            groupNodeToAddUserTo.Nodes.Insert(lastIndex, userNodeToAdd);
                            groupNodeToAddUserTo.Expand();
                        }
                    }
                }
            }
            this.saveContactListInUserPreferences();
        }
        /// <summary>
        /// Builds a contact node from the search form's first name, last name and key and passes it
        /// to AddNewContactsToChat; the node is not put into the tree.
        /// </summary>
        private void searchContactForCurrentChatToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("searchContactForCurrentChatToolStripMenuItem1_Click");
            SearchContactForm popupForm = new SearchContactForm();
            System.Drawing.Point PointToScreen = this.Location;
            for (Control ctrl = this; ctrl.Parent != null; ctrl = ctrl.Parent)
                PointToScreen.Offset(ctrl.Parent.Location);
            popupForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            popupForm.Location = new System.Drawing.Point(PointToScreen.X + 10, PointToScreen.Y + 20);
            RISChatController.Instance.UnregisterToThreadModalEvents();
            RISChatController.Instance.ShowFormDialogInControl(popupForm, this);
            RISChatController.Instance.RegisterToThreadModalEvents();
            if (popupForm.UserWasAdded)
            {
                //Build the new tree node
                TreeNodeCS userNodeToAdd = new TreeNodeCS();
                userNodeToAdd.Tag = TAG_CONTACT;
                userNodeToAdd.NodeFont = m_FontRegular;
                userNodeToAdd.Text = popupForm.m_userFirstName + " " + popupForm.m_userLastName;
                userNodeToAdd.NodeKey = popupForm.m_userKey.ToString();
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("After user " + userNodeToAdd.Text + " was added in findContactForm");
                if (AddNewContactsToChat != null)
                {
                    List<TreeNodeCS> usersNodes = new List<TreeNodeCS>();
                    usersNodes.Add(userNodeToAdd);
                    AddNewContactsToChat(usersNodes);
                }
            }
        }
        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("removeToolStripMenuItem_Click");
                // Needs both a last clicked node, whose text fills the message, and at least one
                // chosen node to remove.
                if (m_lastSelectedNode == null || m_selectedNodes == null || m_selectedNodes.Count < 1)
                {
                    RISChatController.Instance.showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("No node was selected to be removed"));
                    return;
                }
                string templateMessage = string.Empty;
                // Several nodes get the generic question; a single node gets the group or user
                // question according to its Tag.
                if (m_selectedNodes != null && m_selectedNodes.Count > 1)
                {
                    templateMessage = WARNING_BEFORE_DELETE_MULTI_SELECTED_NODES;
                }
                else
                {
                    templateMessage = m_lastSelectedNode.Tag.Equals(TAG_GROUP) ?
                    WARNING_BEFORE_DELETE_GROUP : WARNING_BEFORE_DELETE_USER;
                }
                RISChatController.Instance.UnregisterToThreadModalEvents();
                // AfterSelect is detached while the dialog shows and nodes are removed, so
                // selection changes cannot run OnAfterSelect and alter m_selectedNodes during the
                // foreach below. The finally block reattaches it.
                EventHelper.UnRegisterEvent(trvContacts, "AfterSelect", new TreeViewEventHandler(this.OnAfterSelect));
                // Only Yes removes anything. No and Cancel leave the tree unchanged, and the
                // selection is cleared in every case.
                if (System.Windows.Forms.DialogResult.Yes == MessageBoxCS.Show(RISChatController.Instance.m_RISChatForm, string.Format(GUIIntercept.ApplyTranslation(templateMessage), m_lastSelectedNode.Text), GUIIntercept.ApplyTranslation("Warning"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, false))
                {
                    foreach (TreeNodeCS node in m_selectedNodes)
                    {
                        // A node whose TreeView is null is already detached, for example a contact
                        // chosen together with its group after the group was removed, and is
                        // skipped.
                        if (((TreeView)node.TreeView) != null)
                        {
                            node.Remove();
                            // The removed group's name and the names of all its subgroups leave
                            // the dictionary, after the node is already detached.
                            if (node.Tag.Equals(TAG_GROUP))
                            {
                                this.removeGroupAndSubGroupsFromDicOfGroups(node);
                            }
                        }
                    }
                    // One save after all removals.
                    this.saveContactListInUserPreferences();
                }
                RISChatController.Instance.RegisterToThreadModalEvents();
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Error(string.Format("removeToolStripMenuItem_Click failed: {0}", ex.ToString()));
            }
            finally
            {
                //Whatever happens remove the selections from the control.
                clearTreeViewNodesSelection();
                EventHelper.RegisterEvent(trvContacts, "AfterSelect", new TreeViewEventHandler(this.OnAfterSelect));
            }
        }
        /// <summary>
        /// Empties the list, drops the TreeView selection, arms the one-shot cancel for the next
        /// BeforeSelect and hides the button. Node colours are not reset here, so callers with
        /// painted nodes call removePaintFromNodes first.
        /// </summary>
        private void clearTreeViewNodesSelection()
        {
            m_selectedNodes.Clear();
            paintSelectedNodes();
            trvContacts.SelectedNode = null;
            treeView_GotFocus(this, null);
            ultraButtonPlus.Visible = false;
        }
        private void detailsMenuItem_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("detailsMenuItem_Click");
            // Details are shown only for a single contact, with the ChatUser rebuilt from the
            // node's text and key.
            if (PresentUserDetails != null && m_lastSelectedNode != null && m_lastSelectedNode.Tag.Equals(TAG_CONTACT))
            {
                PresentUserDetails(new ChatUser(m_lastSelectedNode.Text, Convert.ToInt64(m_lastSelectedNode.NodeKey)));
            }
        }
        #endregion //Context Menu Actions

        #region START NEW CHAT
        //Start new chat with the specific group that is selected
        public void StartNewChatWithGroup(string groupName)
        {
            // Replaces the selection with the named group, runs the new-chat handler, then clears
            // the selection again, so any earlier selection is lost. Nothing happens when no group
            // has that name.
            TreeNodeCS treeGroupNodeToAddUserTo = findGroupNodeByText(trvContacts.Nodes, groupName);
            if (treeGroupNodeToAddUserTo != null)
            {
                clearTreeViewNodesSelection();
                m_selectedNodes.Add(treeGroupNodeToAddUserTo);
                this.newChatForThisContactToolStripMenuItem_Click(null, null);
                clearTreeViewNodesSelection();
            }
        }
        internal void AddGroupToCurrentChat(string groupName)
        {
            // Same pattern, but the group's nested contacts are sent to the focused chat.
            TreeNodeCS treeGroupNodeToAddUserTo = findGroupNodeByText(trvContacts.Nodes, groupName);
            if (treeGroupNodeToAddUserTo != null)
            {
                clearTreeViewNodesSelection();
                m_selectedNodes.Add(treeGroupNodeToAddUserTo);
                this.addContactToCurrentChatToolStripMenuItem_Click(null, null);
                clearTreeViewNodesSelection();
            }
        }
        private void newChatForThisContactToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("newChatForThisContactToolStripMenuItem_Click");

            // Exactly one chosen group starts a chat tied to that group's name. Any other
            // selection, including none, a single contact or a mix, goes to
            // StartChatWithNewContacts, possibly with an empty list.
            if (m_selectedNodes != null && m_selectedNodes.Count == 1 && this.m_selectedNodes[0].Tag.Equals(TAG_GROUP))
            {
                if (StartNewChatWithASingleGroup != null)
                {
                    StartNewChatWithASingleGroup(this.getAllSelectedUsersList(), this.m_selectedNodes[0].Text);
                }
            }
            else
            {
                if (StartChatWithNewContacts != null)
                {
                    StartChatWithNewContacts(getAllSelectedUsersList());
                }
            }
        }
        /// <summary>
        /// Builds a ChatUser for each chosen contact and for every contact nested in chosen groups,
        /// keeping one per UserKey. Example: contact 42 chosen directly and also inside a chosen
        /// group gives one entry.
        /// </summary>
        private List<ChatUser> getAllSelectedUsersList()
        {
            List<ChatUser> selectedUsers = new List<ChatUser>();
            if (m_selectedNodes != null)
            {
                foreach (TreeNodeCS node in this.m_selectedNodes)
                {
                    if (node.Tag.Equals(TAG_CONTACT))
                    {
                        if (!selectedUsers.Any(item => item.UserKey == Convert.ToInt64(node.NodeKey)))
                        {
                            selectedUsers.Add(new ChatUser(node.Text, Convert.ToInt64(node.NodeKey)));
                        }

                    }
                    else if (node.Tag.Equals(TAG_GROUP))
                    {
                        this.addToListOfUsersAllUsersInGroupNode(selectedUsers, node);
                    }
                }
            }
            return selectedUsers;
        }
        /// <summary>
        /// Node version of getAllSelectedUsersList; duplicates are found by comparing NodeKey
        /// strings.
        /// </summary>
        private List<TreeNodeCS> getAllSelectedUserNodes()
        {
            List<TreeNodeCS> selectedNodes = new List<TreeNodeCS>();
            if (m_selectedNodes != null)
            {
                foreach (TreeNodeCS node in this.m_selectedNodes)
                {
                    if (node.Tag.Equals(TAG_CONTACT))
                    {
                        if (!selectedNodes.Any(item => item.NodeKey == node.NodeKey))
                        {
                            selectedNodes.Add(node);
                        }
                    }
                    else if (node.Tag.Equals(TAG_GROUP))
                    {
                        this.addToListOfNodesAllUsersInGroupNode(selectedNodes, node);
                    }
                }
            }
            return selectedNodes;
        }
        /// <summary>
        /// Recursive helper that collects contacts at every depth under groupNode, skipping keys
        /// already in the list.
        /// </summary>
        private void addToListOfNodesAllUsersInGroupNode(List<TreeNodeCS> selectedNodes, TreeNodeCS groupNode)
        {
            foreach (TreeNodeCS node in groupNode.Nodes)
            {
                if (node.Tag.Equals(TAG_CONTACT))
                {
                    if (!selectedNodes.Any(item => item.NodeKey == node.NodeKey))
                    {
                        selectedNodes.Add(node);
                    }

                }
                else if (node.Tag.Equals(TAG_GROUP))
                {
                    this.addToListOfNodesAllUsersInGroupNode(selectedNodes, node);
                }
            }
        }
        private void addToListOfUsersAllUsersInGroupNode(List<ChatUser> groupUsers, TreeNodeCS groupNode)
        {
            foreach (TreeNodeCS node in groupNode.Nodes)
            {
                if (node.Tag.Equals(TAG_CONTACT))
                {
                    if (!groupUsers.Any(item => item.UserKey == Convert.ToInt64(node.NodeKey)))
                    {
                        groupUsers.Add(new ChatUser(node.Text, Convert.ToInt64(node.NodeKey)));
                    }
                }
                else if (node.Tag.Equals(TAG_GROUP))
                {
                    this.addToListOfUsersAllUsersInGroupNode(groupUsers, node);
                }
            }
        }
        /// <summary>
        /// A double click starts a chat for the current selection unless several nodes are chosen.
        /// </summary>
        private void trvContacts_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("trvContacts_NodeMouseDoubleClick - cause new chat with this contact");
            if (m_selectedNodes != null && m_selectedNodes.Count > 1)
            {
                return;
            }
            else
               this.newChatForThisContactToolStripMenuItem_Click(null, null);
        }
        /// <summary>
        /// The plus button does nothing without a selection.
        /// </summary>
        private void ultraButtonPlus_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(((IMLoggers)IMLoggers.CHAT_LOG_NAME).DisplayName()).Debug("ultraButtonPlus_Click start");
            if (m_selectedNodes == null || m_selectedNodes.Count < 1)
            {
                return;
            }
            else
                this.newChatForThisContactToolStripMenuItem_Click(null, null);
        }
        #endregion //START NEW CHAT

        private void ContactAndGroupListControl_Load(object sender, EventArgs e)
        {
            // In right-to-left layout the tree is mirrored, and the plus button is anchored at the
            // bottom left instead of the bottom right.
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes) 
            {
                trvContacts.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                trvContacts.RightToLeftLayout = true;
                ultraButtonPlus.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                trvContacts.ExpandAll();
            }
            // Node tooltips carry the presence status set by updateNodeImageAndToolTip.
            trvContacts.ShowNodeToolTips = true;
        }

        /// <summary>
        /// Releases the component container, which owns the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Lays out a panel holding the tree and the plus button, wires the tree's events, and
        /// builds the context menu. The menu's item order fixes the indexes used by the enable menu
        /// methods. The constructor later replaces the captions set here with translated texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ultraButtonPlus = new Infragistics.Win.Misc.UltraButton();
            this.trvContacts = new System.Windows.Forms.TreeView();
            this.contextMenuStripForNodes = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newChatForThisContactToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addContactToCurrentChatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addContactToGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separator0 = new System.Windows.Forms.ToolStripSeparator();
            this.newGroupToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.NewSubGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.contextMenuStripForNodes.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ultraButtonPlus);
            this.panel1.Controls.Add(this.trvContacts);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(274, 390);
            this.panel1.TabIndex = 0;
            // 
            // ultraButtonPlus
            // 
            this.ultraButtonPlus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.ForegroundAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.ImageBackground = Properties.Resources.NewChat_2_25;
            appearance1.ImageBackgroundOrigin = (Infragistics.Win.ImageBackgroundOrigin)3;
            this.ultraButtonPlus.Appearance = appearance1;
            this.ultraButtonPlus.ButtonStyle = (Infragistics.Win.UIElementButtonStyle)4;
            this.ultraButtonPlus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ultraButtonPlus.Location = new System.Drawing.Point(237, 352);
            this.ultraButtonPlus.Name = "ultraButtonPlus";
            appearance2.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance2.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance2.ForegroundAlpha = Infragistics.Win.Alpha.Transparent;
            this.ultraButtonPlus.PressedAppearance = appearance2;
            this.ultraButtonPlus.ShapeImage = Properties.Resources.NewChat_2_25;
            this.ultraButtonPlus.ShowFocusRect = false;
            this.ultraButtonPlus.ShowOutline = false;
            this.ultraButtonPlus.Size = new System.Drawing.Size(20, 22);
            this.ultraButtonPlus.SupportsZooming = false;
            this.ultraButtonPlus.TabIndex = 5;
            this.ultraButtonPlus.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.ultraButtonPlus.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;
            this.ultraButtonPlus.Click += new System.EventHandler(this.ultraButtonPlus_Click);
            // 
            // trvContacts
            // 
            this.trvContacts.AccessibleName = "JustTranslate";
            this.trvContacts.Cursor = System.Windows.Forms.Cursors.Default;
            this.trvContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trvContacts.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.trvContacts.Location = new System.Drawing.Point(0, 0);
            this.trvContacts.Margin = new System.Windows.Forms.Padding(4, 1, 4, 4);
            this.trvContacts.Name = "trvContacts";
            this.trvContacts.ShowLines = false;
            this.trvContacts.Size = new System.Drawing.Size(274, 390);
            this.trvContacts.TabIndex = 3;
            this.trvContacts.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
            this.trvContacts.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeView_BeforeSelect);
            this.trvContacts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);
            this.trvContacts.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.trvContacts_NodeMouseDoubleClick);
            this.trvContacts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trv_MouseDown);
            // 
            // contextMenuStripForNodes
            // 
            this.contextMenuStripForNodes.AccessibleName = "JustTranslate";
            this.contextMenuStripForNodes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newChatForThisContactToolStripMenuItem,
            this.addContactToCurrentChatToolStripMenuItem,
            this.addContactToGroupToolStripMenuItem,
            this.separator0,
            this.newGroupToolStripMenuItem1,
            this.NewSubGroupToolStripMenuItem,
            this.toolStripSeparator1,
            this.removeToolStripMenuItem,
            this.renameToolStripMenuItem1,
            this.detailsMenuItem});
            this.contextMenuStripForNodes.Name = "contextMenuStripForNodes";
            this.contextMenuStripForNodes.ShowImageMargin = false;
            this.contextMenuStripForNodes.Size = new System.Drawing.Size(196, 192);
            // 
            // newChatForThisContactToolStripMenuItem
            // 
            this.newChatForThisContactToolStripMenuItem.AccessibleName = "JustTranslate";
            this.newChatForThisContactToolStripMenuItem.Name = "newChatForThisContactToolStripMenuItem";
            this.newChatForThisContactToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.newChatForThisContactToolStripMenuItem.Text = "New chat for this contact";
            this.newChatForThisContactToolStripMenuItem.Click += new System.EventHandler(this.newChatForThisContactToolStripMenuItem_Click);
            // 
            // addContactToCurrentChatToolStripMenuItem
            // 
            this.addContactToCurrentChatToolStripMenuItem.AccessibleName = "JustTranslate";
            this.addContactToCurrentChatToolStripMenuItem.Name = "addContactToCurrentChatToolStripMenuItem";
            this.addContactToCurrentChatToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.addContactToCurrentChatToolStripMenuItem.Text = "Add contact to current chat";
            this.addContactToCurrentChatToolStripMenuItem.Click += new System.EventHandler(this.addContactToCurrentChatToolStripMenuItem_Click);
            // 
            // addContactToGroupToolStripMenuItem
            // 
            this.addContactToGroupToolStripMenuItem.AccessibleName = "JustTranslate";
            this.addContactToGroupToolStripMenuItem.Name = "addContactToGroupToolStripMenuItem";
            this.addContactToGroupToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.addContactToGroupToolStripMenuItem.Text = "Add contact to Group...";
            this.addContactToGroupToolStripMenuItem.Click += new System.EventHandler(this.addContactToGroupToolStripMenuItem_Click);
            // 
            // separator0
            // 
            this.separator0.Name = "separator0";
            this.separator0.Size = new System.Drawing.Size(192, 6);
            // 
            // newGroupToolStripMenuItem1
            // 
            this.newGroupToolStripMenuItem1.AccessibleName = "JustTranslate";
            this.newGroupToolStripMenuItem1.Name = "newGroupToolStripMenuItem1";
            this.newGroupToolStripMenuItem1.Size = new System.Drawing.Size(195, 22);
            this.newGroupToolStripMenuItem1.Text = "New Group";
            this.newGroupToolStripMenuItem1.Click += new System.EventHandler(this.newGroupToolStripMenuItem1_Click);
            // 
            // NewSubGroupToolStripMenuItem
            // 
            this.NewSubGroupToolStripMenuItem.AccessibleName = "JustTranslate";
            this.NewSubGroupToolStripMenuItem.Name = "NewSubGroupToolStripMenuItem";
            this.NewSubGroupToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.NewSubGroupToolStripMenuItem.Text = "New SubGroup";
            this.NewSubGroupToolStripMenuItem.Click += new System.EventHandler(this.newSubGroupToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(192, 6);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.AccessibleName = "JustTranslate";
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem1
            // 
            this.renameToolStripMenuItem1.Name = "renameToolStripMenuItem1";
            this.renameToolStripMenuItem1.Size = new System.Drawing.Size(195, 22);
            this.renameToolStripMenuItem1.Text = "Rename group";
            this.renameToolStripMenuItem1.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // detailsMenuItem
            // 
            this.detailsMenuItem.Name = "detailsMenuItem";
            this.detailsMenuItem.Size = new System.Drawing.Size(195, 22);
            this.detailsMenuItem.Text = "Details";
            this.detailsMenuItem.Click += new System.EventHandler(this.detailsMenuItem_Click);
            // 
            // ContactAndGroupListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ContactAndGroupListControl";
            this.Size = new System.Drawing.Size(274, 390);
            this.Load += new System.EventHandler(this.ContactAndGroupListControl_Load);
            this.panel1.ResumeLayout(false);
            this.contextMenuStripForNodes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }

}
