/*
 * Shows one chat as a collapsible item. An Infragistics expandable group box forms the header, and
 * a CurrentChatContactsControl sits in its body with a trash button on top. Menu actions from the
 * inner contacts control are raised again as this control's own events, carrying either this
 * control or the affected ChatUser. Public methods pass participant, presence, admin, loading and
 * menu updates down to the inner control. Both constructors run InitializeComponent before
 * initializeChatControl, because the latter moves and wires the designer-created children. Methods
 * that may be called from other threads use Invoke to run on the UI thread. Left-to-right or
 * right-to-left layout follows RISChatController.Instance.m_RISChatForm.RightToLeft, which is read
 * again wherever the trash button or header is placed.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Velneto.LandeTor.Lib.LogWriter;
    using Velneto.LandeTor.Lib.util;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
    using Velneto.LandeTor.UI.Properties;
    using Velneto.LandeTor.UI.Views;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using InstantMessageServices.Common;
    using InstantMessageServices.Common.Enums;


    /// <summary>
    /// Listing IDisposable again maps IDisposable.Dispose to the public parameterless Dispose
    /// below. That method detaches event handlers before handing over to base.Dispose().
    /// </summary>
    public class SingleChatControl : UserControl, IDisposable
    {
        #region members

        /// <summary>
        /// The horizontal gap, in pixels, is kept between the trash button and the group box's
        /// right edge in left-to-right layout. It also widens the button in right-to-left layout on
        /// Load.
        /// </summary>
        private const int TRASH_BTN_LOCATION_GAP_X = 4;
        /// <summary>
        /// The vertical gap, in pixels, from the group box's top to the trash button is used in
        /// both layout directions.
        /// </summary>
        private const int TRASH_BTN_LOCATION_GAP_Y = 10;
        /// <summary>
        /// It is applied to the group box once, in initializeChatControl, and never updated
        /// afterwards.
        /// </summary>
        private int m_Height = 170; 
        /// <summary>
        /// It holds the width last requested through the Width setter. It is returned by the Width
        /// getter and used to place the trash button at the group box's right edge.
        /// </summary>
        private int m_Width = 300;
        private string m_userName = string.Empty;
        /// <summary>
        /// It mirrors the group box's expansion and is flipped by
        /// ultraExpandableGroupBox_ExpandedStateChanging. MarkAsUnread reads it to skip the unread
        /// marker while the chat is open.
        /// </summary>
        public bool m_isExpanded;
        /// <summary>
        /// One ToolTip serves the group box header. Each SetToolTip call in SetHeader replaces the
        /// previous text.
        /// </summary>
        private ToolTip m_ToolTip = new ToolTip();
        #endregion

        #region delegates

        // delegates of chat 
        public event ChatCtrlHandler ChatExpanding;
        /// <summary>
        /// These ChatCtrlHandler events are raised with this control as the argument, so a
        /// subscriber can tell which chat the action came from.
        /// </summary>
        public event ChatCtrlHandler ChatCollapsing;
        public event ChatCtrlHandler LeaveChat;
        public event ChatCtrlHandler RefreshChat;
        public event ChatCtrlHandler RenameChatGroup;
        public event ChatCtrlHandler LeaveAndCloseChat;
        public event ChatCtrlHandler EditChatParticipantsClick;

        // start chat 
        public event TreeNodeCSHandler NewContactWasAddedToChat;
        /// <summary>
        /// These ChatUserHandler events forward the ChatUser received from the inner contacts
        /// control unchanged.
        /// </summary>
        public event ChatUserHandler StartNewChatWithUser;
        public event ChatUserHandler RemoveParticipantFromChat;
        public event ChatUserHandler AddUserToContactsAndGroupsCtl;
        public event ChatUserHandler PresentUserDetails;

        #endregion

        // constracture that used when we need to create new chat control
        public SingleChatControl()
        {
            // InitializeComponent must come first because initializeChatControl uses the group
            // box, panel, trash button and contacts control that it creates.
            InitializeComponent();
            // It defaults to chat type "O" with no context and enabled icons. m_userName stays
            // empty, and OptimizedDoubleBuffer is not set here, unlike in the other constructor.
            initializeChatControl("O", false, true);
        }

        public SingleChatControl(string userName, string chatType, bool hasContext, bool isPartOfTheChat)
        {
            InitializeComponent();
            // Double buffering is turned on after the designer setup, on top of DoubleBuffered =
            // true from InitializeComponent.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            m_userName = userName;
            initializeChatControl(chatType, hasContext, isPartOfTheChat);
        }

        private void initializeChatControl(string chatType, bool hasContext, bool isPartOfTheChat)
        {
            // InitializeComponent added the contacts control directly to this control. Adding it
            // to the panel re-parents it, because a WinForms control has only one parent.
            ultraExpandableGroupBoxPanel1.Controls.Add(currentChatContactsCtl);
            // With m_Height 170 and m_Width 300, the group box's starting size is 300 wide and 170
            // high.
            ultraExpandableGroupBoxForChat.Height = m_Height;
            ultraExpandableGroupBoxForChat.Width = m_Width;
            ultraExpandableGroupBoxForChat.UseHotTracking = DefaultableBoolean.True;

            currentChatContactsCtl.Dock = DockStyle.Fill;
            // The group box is appended after the trash button in this.Controls. A control with a
            // higher index sits behind, so the button stays drawn over the header.
            this.Controls.Add(ultraExpandableGroupBoxForChat);
            // In right-to-left layout the trash button sits at the group box's left edge.
            // Otherwise it sits at the right edge. For example, with m_Width 300 and button width
            // 17, X = 0 + 300 - 17 - 4 = 279 and Y = 0 + 10 = 10.
            if (RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes)
            {
                btnTrash.Location = new Point(ultraExpandableGroupBoxForChat.Location.X, 
                                                ultraExpandableGroupBoxForChat.Location.Y + TRASH_BTN_LOCATION_GAP_Y);
            }
            else
            {
                btnTrash.Location = new Point(ultraExpandableGroupBoxForChat.Location.X + m_Width - btnTrash.Width - TRASH_BTN_LOCATION_GAP_X,
                                                ultraExpandableGroupBoxForChat.Location.Y + TRASH_BTN_LOCATION_GAP_Y);
            }
            
            // isPartOfTheChat is passed as enabled, so a chat the user is not part of gets the
            // disabled icon set.
            setChatType(chatType, hasContext, isPartOfTheChat);

            // Both values are set before the ExpandedStateChanging handler is attached at the end
            // of this method. Setting Expanded here therefore neither flips m_isExpanded nor
            // raises ChatCollapsing.
            m_isExpanded = false;
            ultraExpandableGroupBoxForChat.Expanded = false;

            // Each inner-control event is routed to a private relay handler below that raises the
            // matching public event of this control.
            currentChatContactsCtl.LeaveChat += leaveChat;
            currentChatContactsCtl.LeaveAndCloseChat += leaveAndCloseChat;
            currentChatContactsCtl.RefreshChat += refreshChat;
            currentChatContactsCtl.RenameGroupChat += renameChatGroup;
            currentChatContactsCtl.AddContactToParticipantsListInTrv += newContactWasAddedToThisChat;
            currentChatContactsCtl.StartChatWithContact += startNewChatWithContact;
            currentChatContactsCtl.RemoveContactFromCurrentChat += removeContactFromCurrentChat;
            currentChatContactsCtl.AddUserToTheMyContacts += addUserToContactsAndGroups;
            currentChatContactsCtl.PresentDetailsOfUser += presentDetailsOfUser;
            currentChatContactsCtl.EditContactsInCurrentChat += editParticipantsOfChatClicked;

            // This handler is the only place m_isExpanded changes after construction.
            ultraExpandableGroupBoxForChat.ExpandedStateChanging += ultraExpandableGroupBox_ExpandedStateChanging;

            // The tooltip appears after 1000 ms and hides after 5000 ms. ReshowDelay 0 shows it
            // again at once when the pointer returns. ShowAlways lets it appear even when the form
            // is inactive.
            m_ToolTip.UseFading = true;
            m_ToolTip.UseAnimation = true;
            m_ToolTip.ShowAlways = true;
            m_ToolTip.AutoPopDelay = 5000;
            m_ToolTip.InitialDelay = 1000;
            m_ToolTip.ReshowDelay = 0;
        }

        /// <summary>
        /// get the total number of participates that in this chat 
        /// </summary>
        /// <returns></returns>
        public int GetTotalParticipantCountNumber()
        {
            // The count comes entirely from the inner contacts control.
            return currentChatContactsCtl.GetTotalParticipantCountNumber();
        }

        /// <summary>
        /// return the number of participant that are registered to this chat and online
        /// </summary>
        /// <returns></returns>
        public int GetOnlineParticipantCountNumber()
        {
            // The online count is delegated to the inner control's GetOnlineParticipantsCounter.
            return currentChatContactsCtl.GetOnlineParticipantsCounter();
        }

        /// <summary>
        /// This hides Control.Width. The getter returns m_Width rather than the live control width,
        /// so a direct resize through the base type is not seen here.
        /// </summary>
        public int Width
        {
            get { return m_Width; }
            set
            {
                // Off the UI thread, Invoke blocks the caller until changeWidth has run on this
                // control's thread.
                if (!this.InvokeRequired)
                {
                    changeWidth(value);
                }
                else
                {
                    this.Invoke(new Action(() =>
                    changeWidth(value)));
                }

            }
        }

        /// <summary>
        /// update if the chat should expanded or not (work even if the control is collapsed so update will be done correctly)
        /// </summary>
        public bool Expanded
        {
            set 
            {
                // Marshalling goes through the RISShellView instance, not this control, so the
                // call works whenever the shell's thread owns the UI.
                if (!RISShellView.getInstance().InvokeRequired)
                {
                    // expandIfNecessary only assigns when the value differs. This keeps the toggle
                    // in ExpandedStateChanging from flipping m_isExpanded on a no-op assignment.
                    expandIfNecessary(value);
                }
                else
                {
                    RISShellView.getInstance().Invoke(new Action(() =>
                                    expandIfNecessary(value)));
                }
            }
            // It reports the tracked flag, which only reflects changes that went through
            // ExpandedStateChanging.
            get { return m_isExpanded; }
        }

        /// <summary>
        /// set the chat header image and tooltip according to it's type
        /// </summary>
        /// <param name="chatType"></param>
        /// <param name="hasContext"></param>
        /// <param name="enabled"></param>
        public void setChatType(string chatType, bool hasContext, bool enabled)
        {
            // The icon is chosen from three inputs, in this order: enabled, then hasContext, then
            // whether chatType equals "G". hasContext wins over the chat type. Both indicators get
            // the same image, so the header shows the chat kind rather than the expanded state.
            if (enabled)
            {
                if(hasContext)
                {
                    LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("Change icon of chat to group chat");
                    ultraExpandableGroupBoxForChat.ExpansionIndicatorCollapsed = Resources.ContextAwareChat_16;
                    ultraExpandableGroupBoxForChat.ExpansionIndicatorExpanded = Resources.ContextAwareChat_16;
                }
                else
                {
                    // chatType must not be null when hasContext is false, because Equals is called
                    // on it. Any value other than "G" gets the single-user icon.
                    if (chatType.Equals("G"))
                    {
                        LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("Change icon of chat to group chat");
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorCollapsed = Resources.group_16x16;
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorExpanded = Resources.group_16x16;
                    }
                    else
                    {
                        LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("Change icon of chat to one on one chat");
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorCollapsed = Properties.Resources.user_16x16;
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorExpanded = Properties.Resources.user_16x16;   
                    }
                }

                // The trash image is set to the same resource whatever the chat type.
                btnTrash.Image = Resources.delete_16x16;

            }
            else
            {
                if(hasContext)
                {
                    ultraExpandableGroupBoxForChat.ExpansionIndicatorCollapsed = Properties.Resources.ContextAwareChatDisabled_16;
                    ultraExpandableGroupBoxForChat.ExpansionIndicatorExpanded = Properties.Resources.ContextAwareChatDisabled_16;
                }
                else
                {
                    // The disabled branch uses the same precedence as the enabled one, only with
                    // the disabled image variants.
                    if (chatType.Equals("G"))
                    {
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorCollapsed = Resources.GroupChatDisabled_16;
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorExpanded = Resources.GroupChatDisabled_16;
                    }
                    else
                    {
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorCollapsed = Properties.Resources.ChatUserDisabled_16;
                        ultraExpandableGroupBoxForChat.ExpansionIndicatorExpanded = Properties.Resources.ChatUserDisabled_16; 
                    }
                }

                btnTrash.Image = Resources.delete_16x16;
            }

            // In right-to-left layout the header image is replaced by a blank 3-by-1 bitmap. This
            // also removes an unread marker set earlier by MarkAsUnread.
            if (RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes)
            {
                Image g = new Bitmap(3, 1);
                ultraExpandableGroupBoxForChat.HeaderAppearance.Image = g;

            }
        }

        /// <summary>
        /// sync the contant states (online/offline) in this chat
        /// </summary>
        public void SyncContactsStates()
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("SyncContactsStates");
            // The logging happens here, but the actual resync of online and offline states is done
            // by the inner control.
            currentChatContactsCtl.SyncUserStateList();
        }

        /// <summary>
        /// enable/disable current chat contact control
        /// </summary>
        /// <param name="enable"></param>
        public void EnableCurrentChatContactCtl(bool enable)
        {
            // A call from another thread re-enters this method on the UI thread through Invoke.
            // Enabled is written only when it changes.
            if (!this.InvokeRequired)
            {
                if (currentChatContactsCtl.Enabled != enable)
                {
                    currentChatContactsCtl.Enabled = enable;
                }
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    EnableCurrentChatContactCtl(enable);
                }));
            }
        }

        /// <summary>
        /// add participate to the current chat
        /// </summary>
        /// <param name="chatType"></param>
        /// <param name="hasContext"></param>
        /// <param name="userToAdd">user that added</param>
        /// <param name="createdByPersonKey">user that created the chat</param>
        public void AddContactToThisChat(string chatType, bool hasContext, ChatUser userToAdd, long createdByPersonKey)
        {
            // userToAdd must not be null, because its UserKey and FullName are read for the log
            // before the call is forwarded.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug(String.Format("Add contact: {0}, {1} to this chat of type: {2} to list of participants of current chat control", userToAdd.UserKey, userToAdd.FullName, chatType));
            currentChatContactsCtl.AddContactToParticipantsTrvOfChat(chatType, hasContext, userToAdd, createdByPersonKey);
        }

        /// <summary>
        /// remove participate from the current chat (from current chat control)
        /// </summary>
        /// <param name="user">user to remove</param>
        public void RemoveContactFromCurrentChat(ChatUser user, string chatType, bool hasContext, long createdByPersonKey)
        {
            // user must not be null, because its fields are read for logging before the removal is
            // forwarded.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug(String.Format("Remove from list of participants of current chat control the contact: {0}, {1}", user.UserKey, user.FullName));
            currentChatContactsCtl.RemoveContanctFromParticipantsList(user, chatType, hasContext, createdByPersonKey);
        }

        /// <summary>
        /// mark chat as read, it's mean that user read the new message that received
        /// </summary>
        public void MarkAsRead()
        {
            // A call from another thread re-enters on the UI thread. Clearing the header image
            // removes the unread marker, and in right-to-left layout also the blank bitmap placed
            // by setChatType.
            if (!this.InvokeRequired)
            {
                LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("Mark chat control as read");
                ultraExpandableGroupBoxForChat.HeaderAppearance.Image = null;
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    MarkAsRead();
                }));
            }
        }

        /// <summary>
        /// mark chat as unread, it's mean that new message received and user didn't read it
        /// </summary>
        public void MarkAsUnread()
        {
            if (!this.InvokeRequired)
            {
                // The unread marker is shown only while the chat is collapsed. An expanded chat's
                // messages are treated as visible, so the call does nothing then.
                if (!m_isExpanded)
                {
                    LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("Mark chat control as unread");
                    ultraExpandableGroupBoxForChat.HeaderAppearance.Image = Resources.new_unread_message2;
                }
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    MarkAsUnread();
                }));
            }
        }

        /// <summary>
        /// set title, (if it group chat than chat group title, else set participates that in the chat if no header setted)
        /// </summary>
        /// <param name="headerTitle"></param>
        public void SetHeader(string headerTitle, string strOfParticipates, bool isMePartOfTheChat,string toolTip = "")
        {
            // Marshalling uses RISShellView, as Expanded does. The header is built in one of two
            // forms, depending on whether headerTitle has non-whitespace text.
            if (!RISShellView.getInstance().InvokeRequired)
            {
                if (String.IsNullOrWhiteSpace(headerTitle))
                {
                    LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("There is no context to show in the header. so show the participants list in header");
                    // With no title, the header shows the participants, a newline and a fixed
                    // second line, so the header text always spans two lines. The tooltip shows
                    // the participants, and the toolTip argument is ignored in this branch.
                    ultraExpandableGroupBoxForChat.Text = strOfParticipates + System.Environment.NewLine + "moreTextJustToAddMoreLine";

                    m_ToolTip.SetToolTip(ultraExpandableGroupBoxForChat, strOfParticipates);
                }
                else
                {
                    LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("There is an header so show it and the participants in other line");

                    String strOfIfLeftChat = string.Empty;
                    // if I left chat already, so add "you left" to the header 
                    if (!isMePartOfTheChat)
                    {
                        // The text is run through GUIIntercept.ApplyTranslation, so the appended
                        // note follows the UI language.
                        strOfIfLeftChat = GUIIntercept.ApplyTranslation("You left");
                    }
                    // For example, title "Study", participants "A, B" and still in the chat give
                    // "Study " + "" + "    " + NewLine + "A, B". After leaving, the translated
                    // "You left" fills the empty slot. With no participants, the fixed second line
                    // replaces them.
                    if (String.IsNullOrWhiteSpace(strOfParticipates))
                    {
                        ultraExpandableGroupBoxForChat.Text = headerTitle + " " + strOfIfLeftChat + "    " +
                        System.Environment.NewLine + "moreTextJustToAddMoreLine";
                    }
                    else
                    {
                        ultraExpandableGroupBoxForChat.Text = headerTitle + " " + strOfIfLeftChat + "    " +
                                                                  System.Environment.NewLine + strOfParticipates;
                    }

                    // An empty or null toolTip falls back to the title. The defaulting happens on
                    // the UI thread after any re-entry, so the marshalled call sees the original
                    // argument.
                    if (String.IsNullOrEmpty(toolTip))
                    {
                        toolTip = headerTitle;
                    }
                    m_ToolTip.SetToolTip(ultraExpandableGroupBoxForChat, toolTip);

                    if (RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes)
                    {
                        // This is only set in right-to-left layout and is never reset here, so it
                        // stays in effect for later headers too.
                        ultraExpandableGroupBoxForChat.HeaderAppearance.TextTrimming = TextTrimming.EllipsisPath;
                    }


                }
            }
            else
            {
                // The same arguments are passed on, so the branch logic runs unchanged on the
                // shell's thread.
                RISShellView.getInstance().Invoke(new Action(() =>
                                                SetHeader(headerTitle, strOfParticipates, isMePartOfTheChat, toolTip)));
            }
        }

        /// <summary>
        /// Layout is suspended while this control, the panel and the group box all get the new
        /// width and the trash button is moved, then resumed once. For example, width 400 with
        /// button width 17 puts the button at X = 400 - 17 - 4 = 379 in left-to-right layout.
        /// </summary>
        private void changeWidth(int width)
        {
            this.SuspendLayout();
            m_Width = width;
            this.Size = new Size(m_Width, this.Size.Height);
            // The client height is set from the current outer Size height, so only the width is
            // meant to change.
            this.ClientSize = new Size(m_Width, this.Size.Height);
            ultraExpandableGroupBoxPanel1.Width = m_Width;
            ultraExpandableGroupBoxForChat.Width = m_Width;
            if (RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes)
            {
                btnTrash.Location = new Point(ultraExpandableGroupBoxForChat.Location.X,
                                                ultraExpandableGroupBoxForChat.Location.Y + TRASH_BTN_LOCATION_GAP_Y);
            }
            else
            {
                btnTrash.Location = new Point(ultraExpandableGroupBoxForChat.Location.X + m_Width - btnTrash.Width - TRASH_BTN_LOCATION_GAP_X,
                                                ultraExpandableGroupBoxForChat.Location.Y + TRASH_BTN_LOCATION_GAP_Y);
            }
            this.ResumeLayout();
        }

        private void expandIfNecessary(bool val)
        {
            // Assigning only on a real change means each ExpandedStateChanging matches a true
            // toggle, which keeps m_isExpanded in step.
            if (ultraExpandableGroupBoxForChat.Expanded != val)
            {
                ultraExpandableGroupBoxForChat.Expanded = val;
            }
        }

        /// <summary>
        /// set the control with loading image, make it grayed with gif to show that it's loading
        /// </summary>
        public void SetLoadingGif()
        {
            // The graying and the animated image are handled inside the inner contacts control.
            currentChatContactsCtl.SetLoadingGif();
        }

        /// <summary>
        /// remove the loading image and set back the colors of the control
        /// </summary>
        public void RemoveLoadingGif()
        {
            currentChatContactsCtl.RemoveLoadingGif();
        }

        /// <summary>
        /// fill the current chat and the current study participants in the participants tree view
        /// </summary>
        /// <param name="currentChatUsers">current chat participants</param>
        /// <param name="currentStudyUsers">study performing staff</param>
        /// <param name="context">current study context</param>
        /// <param name="createdByPersonKey"> who open the chat</param>
        internal void FillCurrChatAndCurrStudyContacts(string chatType, List<ChatUser> currentChatUsers, List<ChatUser> currentStudyUsers, RISContext context, long createdByPersonKey)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("FillCurrChatAndCurrStudyContacts");
            // Filling the participant tree, the performing-staff tree and the context-dependent
            // parts is done by the inner control. createdByPersonKey is passed so it can tell who
            // opened the chat.
            currentChatContactsCtl.FillParticipantsAndPerformingStaffTrv(chatType, currentChatUsers, currentStudyUsers, context, createdByPersonKey);
        }

        /// <summary>
        /// change the state of the contact state - online/offline
        /// </summary>
        /// <param name="userPersonKey">user handel</param>
        /// <param name="userState">new state</param>
        public void ChangeStateOfNode(decimal userPersonKey, int userState,string userStatus)
        {
            // userState is cast to CommonVariables.State only for the log text. The raw int and
            // userStatus are forwarded unchanged.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug(String.Format("ChangeStateOfNode: {0} to state: {1}", userPersonKey, (CommonVariables.State)userState));
            currentChatContactsCtl.ChangeStateOfNode(userPersonKey, userState, userStatus);
        }

        /// <summary>
        /// if admin of group left group we need to update the admin icon and set tooltip (admin,offline)...
        /// or if we add new admin to the group...
        /// </summary>
        /// <param name="formerAdmin">former admin user handel</param>
        /// <param name="currentAdmin">current admin user handle</param>
        public void ChangeAdminLabel(decimal formerAdmin, decimal currentAdmin)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug(String.Format("ChangeAdminLabel: from {0} to {1}", formerAdmin, currentAdmin));
            // This uses the inner control's two-key ChangeStateOfNode overload, which takes the
            // former and the current admin, not the one-key state overload used above.
            currentChatContactsCtl.ChangeStateOfNode(formerAdmin, currentAdmin);
        }

        /// <summary>
        /// only the creator of the chat can edit participants in chat
        /// </summary>
        /// <param name="toEnable">true - if i can edit</param>
        public void UserCanEditParticipants(bool toEnable)
        {
            // Whether the edit-participants menu item is visible is decided by the caller. This
            // method only forwards the flag.
            currentChatContactsCtl.UpdateToolStripEditParticipantsVisible(toEnable);
        }

        /// <summary>
        /// update context menu to be context aware if needed
        /// </summary>
        /// <param name="isContextAwareChat"></param>
        public void UpdateContextMenuIfItContextChat(bool isContextAwareChat)
        {
            currentChatContactsCtl.UpdateMenuIfItContextAwareChat(isContextAwareChat);
        }

        /// <summary>
        /// update tool strip menu according to chat type
        /// </summary>
        /// <param name="chatType"></param>
        public void UpdateContextMenuByChatType(string chatType, RISContext m_Context)
        {
            // The chat type and context are forwarded so the inner control can rebuild its
            // tool-strip menu.
            currentChatContactsCtl.UpdateToolStripMenuByChatType(chatType, m_Context);
        }
       
        #region current chat contact control events

        /// <summary>
        /// user left chat via the dynamic menu, raise event handler to notify it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void leaveChat(object sender, EventArgs e)
        {
            // Like the other relays below, it drops the inner control's sender and EventArgs and
            // raises the public event with this control, only when it has subscribers.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("leave chat event raised from the single chat control");
            if (LeaveChat != null)
            {
                LeaveChat(this);
            }
        }

        /// <summary>
        /// user left and closed chat via the dynamic menu, raise event handler to notify it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void leaveAndCloseChat(object sender, EventArgs e)
        {
            // It raises the same LeaveAndCloseChat event as the trash button, so subscribers
            // cannot tell the menu and the button apart.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("leave chat event raised from the single chat control");
            if (LeaveAndCloseChat != null)
            {
                LeaveAndCloseChat(this);
            }
        }

        /// <summary>
        /// user want to get context menu to refresh all user list, add from my contact/group...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void refreshChat(object sender, EventArgs e)
        {
            // Subscribers receive this control, so they know which chat's user list to refresh.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("refreshChat event raised from the single chat control");
            if (RefreshChat != null)
            {
                RefreshChat(this);
            }
        }

        /// <summary>
        /// user want to rename the group chat, raise event handler to notify it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void renameChatGroup(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("rename group chat event raised from the single chat control");
            if (RenameChatGroup != null)
            {
                RenameChatGroup(this);
            }
        }

        /// <summary>
        /// The tree node is passed on unchanged. sender must not be null, because NodeKey is read
        /// for the log first.
        /// </summary>
        private void newContactWasAddedToThisChat(TreeNodeCS sender)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("newContactWasAddedToThisChat event raised from the single chat control. the contact: " + sender.NodeKey);
            if (NewContactWasAddedToChat != null)
            {
                NewContactWasAddedToChat(sender);
            }
        }

        /// <summary>
        /// The ChatUser is forwarded as-is. UserKey and FullName are read for the log, so a null
        /// sender throws before the event is raised.
        /// </summary>
        private void startNewChatWithContact(ChatUser sender)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("startNewChatWithContact event raised from current chat contacts control. start chat with: " + sender.UserKey + sender.FullName);
            if (StartNewChatWithUser != null)
            {
                StartNewChatWithUser(sender);
            }
        }

        private void removeContactFromCurrentChat(ChatUser sender)
        {
            // The user being removed from this chat is passed on unchanged to
            // RemoveParticipantFromChat subscribers.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("removeContactFromCurrentChat event raised from current chat contacts control. start chat with: " + sender.UserKey + sender.FullName);
            if (RemoveParticipantFromChat != null)
            {
                RemoveParticipantFromChat(sender);
            }
        }

        private void addUserToContactsAndGroups(ChatUser sender)
        {
            // Subscribers receive the user to add to the contacts and groups control.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("addUserToContactsAndGroups event raised from current chat contacts control. add user: " + sender.UserKey + sender.FullName +
                " to the groups and contacts control");
            if (AddUserToContactsAndGroupsCtl != null)
            {
                AddUserToContactsAndGroupsCtl(sender);
            }
        }

        private void presentDetailsOfUser(ChatUser sender)
        {
            // PresentUserDetails subscribers receive the same ChatUser the inner control supplied.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("presentDetailsOfUser event raised from current chat contacts control. add user: " + sender.UserKey + sender.FullName +
                " to the groups and contacts control");
            if (PresentUserDetails != null)
            {
                PresentUserDetails(sender);
            }
        }

        #endregion

        /// <summary>
        /// the chat opened\closed so raise relevant event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ultraExpandableGroupBox_ExpandedStateChanging(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The flag is toggled rather than read from the group box. Because the event fires
            // before the change, the box's Expanded still holds the old value. ChatExpanding or
            // ChatCollapsing is therefore raised before the box finishes changing, and nothing
            // here cancels it.
            m_isExpanded = !m_isExpanded;
            if (m_isExpanded)
            {
                if (ChatExpanding != null)
                {
                    ChatExpanding(this);
                }
            }
            else
            {
                if (ChatCollapsing != null)
                {
                    ChatCollapsing(this);
                }
            }
        }

        private void editParticipantsOfChatClicked(object sender, EventArgs e)
        {
            // Subscribers receive this control. Whether editing is allowed is set beforehand
            // through UserCanEditParticipants.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("editParticipantsOfChatClicked event raised from single chat control");
            if (EditChatParticipantsClick != null)
            {
                EditChatParticipantsClick(this);
            }
        }

        
        /// <summary>
        /// user closed chat window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnTrashClicked_Clicked(object sender, System.EventArgs e)
        {
            // The trash button goes straight to LeaveAndCloseChat, matching the inner menu's
            // leave-and-close action.
            LogManager.GetCachedLogger(IMLoggers.InstantMessages.DisplayName()).Debug("btnTrashClicked_Clicked event raised from single chat control");
            if (LeaveAndCloseChat != null)
            {
                LeaveAndCloseChat(this);
            }
        }

        private void SingleChatControl_Load(object sender, EventArgs e)
        {
            // In right-to-left layout, this control and its direct children switch direction. The
            // group box then drops its Right anchor so it no longer stretches from that side.
            if (RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes)
            {
                this.RightToLeft = RightToLeft.Yes;
                foreach (Control c in this.Controls)
                {
                    c.RightToLeft = RightToLeft.Yes;
                }
                ultraExpandableGroupBoxForChat.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                if (RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes)
                {
                    // The button is widened by the horizontal gap and moved to the group box's
                    // left edge, 10 pixels below its top.
                    btnTrash.Width += TRASH_BTN_LOCATION_GAP_X;
                    btnTrash.Location = new Point(ultraExpandableGroupBoxForChat.Location.X,
                                                    ultraExpandableGroupBoxForChat.Location.Y + TRASH_BTN_LOCATION_GAP_Y);
                }
                else
                {
                    btnTrash.Location = new Point(ultraExpandableGroupBoxForChat.Location.X + m_Width - btnTrash.Width - TRASH_BTN_LOCATION_GAP_X,
                                                   ultraExpandableGroupBoxForChat.Location.Y + TRASH_BTN_LOCATION_GAP_Y);
                }
                
                // The group box and its own children, the panel, switch direction too before
                // MirrorHelper is applied to the group box.
                ultraExpandableGroupBoxForChat.RightToLeft = RightToLeft.Yes;
                foreach (Control c in ultraExpandableGroupBoxForChat.Controls)
                {
                    c.RightToLeft = RightToLeft.Yes;
                }
                MirrorHelper.UltraExpandableGroupBoxRightToLeft(ultraExpandableGroupBoxForChat);
                MirrorHelper.Mirror(ultraExpandableGroupBoxForChat);
            }
        }

        /// <summary>
        /// It detaches the inner-control and group-box handlers listed here, then calls
        /// base.Dispose(), which runs Dispose(true) below.
        /// </summary>
        public void Dispose()
        {
            currentChatContactsCtl.LeaveChat -= leaveChat;
            currentChatContactsCtl.LeaveAndCloseChat -= leaveAndCloseChat;
            currentChatContactsCtl.RefreshChat -= refreshChat;
            currentChatContactsCtl.RenameGroupChat -= renameChatGroup;
            currentChatContactsCtl.AddContactToParticipantsListInTrv -= newContactWasAddedToThisChat;
            currentChatContactsCtl.AddUserToTheMyContacts -= addUserToContactsAndGroups;
            currentChatContactsCtl.RemoveContactFromCurrentChat -= removeContactFromCurrentChat;
            currentChatContactsCtl.StartChatWithContact -= startNewChatWithContact;
            ultraExpandableGroupBoxForChat.ExpandedStateChanging -= ultraExpandableGroupBox_ExpandedStateChanging;
            currentChatContactsCtl.PresentDetailsOfUser -= presentDetailsOfUser;
            base.Dispose();
        }

        /// <summary>
        /// The designer components container is disposed only on the disposing path. base.Dispose
        /// then disposes the child controls.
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
        /// The group box forms the header and collapsible body. Its panel hosts the contacts
        /// control once initializeChatControl has moved it there.
        /// </summary>
        private Infragistics.Win.Misc.UltraExpandableGroupBox ultraExpandableGroupBoxForChat;
        private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel ultraExpandableGroupBoxPanel1;
        private System.Windows.Forms.Button btnTrash;
        private CurrentChatContactsControl currentChatContactsCtl;
        /// <summary>
        /// It is created as null and only disposed if set, so Dispose(bool) checks it first.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// At the end of this method, the contacts control and trash button are children of this
        /// control, and the group box holds only its panel. The group box is not yet added to this
        /// control. initializeChatControl finishes that structure. HeaderClickAction
        /// ToggleExpansion makes header clicks raise ExpandedStateChanging.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.ultraExpandableGroupBoxForChat = new Infragistics.Win.Misc.UltraExpandableGroupBox();
            this.ultraExpandableGroupBoxPanel1 = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
            this.btnTrash = new System.Windows.Forms.Button();
            this.currentChatContactsCtl = new CurrentChatContactsControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraExpandableGroupBoxForChat)).BeginInit();
            this.ultraExpandableGroupBoxForChat.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraExpandableGroupBoxForChat
            // 
            this.ultraExpandableGroupBoxForChat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.Color.Transparent;
            appearance1.BackGradientAlignment = Infragistics.Win.GradientAlignment.Container;
            appearance1.BorderColor = System.Drawing.Color.Transparent;
            this.ultraExpandableGroupBoxForChat.Appearance = appearance1;
            this.ultraExpandableGroupBoxForChat.BorderStyle = ((Infragistics.Win.Misc.GroupBoxBorderStyle)(4));
            this.ultraExpandableGroupBoxForChat.Controls.Add(this.ultraExpandableGroupBoxPanel1);
            this.ultraExpandableGroupBoxForChat.ExpandedSize = new System.Drawing.Size(300, 0);
            this.ultraExpandableGroupBoxForChat.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            appearance2.BackColor = System.Drawing.Color.Transparent;
            appearance2.BorderColor = System.Drawing.Color.Transparent;
            appearance2.BorderColor2 = System.Drawing.Color.Transparent;
            appearance2.BorderColor3DBase = System.Drawing.Color.Transparent;
            this.ultraExpandableGroupBoxForChat.HeaderAppearance = appearance2;
            this.ultraExpandableGroupBoxForChat.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Etched;
            this.ultraExpandableGroupBoxForChat.HeaderClickAction = Infragistics.Win.Misc.GroupBoxHeaderClickAction.ToggleExpansion;
            this.ultraExpandableGroupBoxForChat.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopOutsideBorder;
            this.ultraExpandableGroupBoxForChat.Location = new System.Drawing.Point(0, 0);
            this.ultraExpandableGroupBoxForChat.Margin = new System.Windows.Forms.Padding(0);
            this.ultraExpandableGroupBoxForChat.Name = "ultraExpandableGroupBoxForChat";
            this.ultraExpandableGroupBoxForChat.ShowFocus = false;
            this.ultraExpandableGroupBoxForChat.Size = new System.Drawing.Size(300, 0);
            this.ultraExpandableGroupBoxForChat.StyleSetName = "Instant Messaging";
            this.ultraExpandableGroupBoxForChat.TabIndex = 0;
            this.ultraExpandableGroupBoxForChat.ViewStyle = ((Infragistics.Win.Misc.GroupBoxViewStyle)(4));
            this.ultraExpandableGroupBoxForChat.WrapText = false;
            // 
            // ultraExpandableGroupBoxPanel1
            // 
            this.ultraExpandableGroupBoxPanel1.AutoSize = true;
            this.ultraExpandableGroupBoxPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ultraExpandableGroupBoxPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraExpandableGroupBoxPanel1.Location = new System.Drawing.Point(0, -1);
            this.ultraExpandableGroupBoxPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.ultraExpandableGroupBoxPanel1.MinimumSize = new System.Drawing.Size(300, 0);
            this.ultraExpandableGroupBoxPanel1.Name = "ultraExpandableGroupBoxPanel1";
            this.ultraExpandableGroupBoxPanel1.Size = new System.Drawing.Size(300, 1);
            this.ultraExpandableGroupBoxPanel1.TabIndex = 0;
            // 
            // btnTrash
            // 
            this.btnTrash.BackColor = System.Drawing.Color.Gainsboro;
            this.btnTrash.FlatAppearance.BorderSize = 0;
            this.btnTrash.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gainsboro;
            this.btnTrash.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTrash.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnTrash.ForeColor = System.Drawing.Color.Transparent;
            this.btnTrash.Image = Resources.delete_16x16;
            this.btnTrash.Location = new System.Drawing.Point(132, 6);
            this.btnTrash.Margin = new System.Windows.Forms.Padding(0);
            this.btnTrash.Name = "btnTrash";
            this.btnTrash.Size = new System.Drawing.Size(17, 18);
            this.btnTrash.TabIndex = 2;
            this.btnTrash.UseVisualStyleBackColor = false;
            this.btnTrash.Click += new System.EventHandler(this.btnTrashClicked_Clicked);
            // 
            // currentChatContactsCtl
            // 
            this.currentChatContactsCtl.AccessibleName = "JustTranslate";
            this.currentChatContactsCtl.AutoScroll = true;
            this.currentChatContactsCtl.AutoSize = true;
            this.currentChatContactsCtl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.currentChatContactsCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentChatContactsCtl.Location = new System.Drawing.Point(0, 0);
            this.currentChatContactsCtl.Margin = new System.Windows.Forms.Padding(0);
            this.currentChatContactsCtl.MinimumSize = new System.Drawing.Size(300, 0);
            this.currentChatContactsCtl.Name = "currentChatContactsCtl";
            this.currentChatContactsCtl.Size = new System.Drawing.Size(300, 24);
            this.currentChatContactsCtl.TabIndex = 3;
            // 
            // SingleChatControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.currentChatContactsCtl);
            this.Controls.Add(this.btnTrash);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SingleChatControl";
            this.Size = new System.Drawing.Size(300, 24);
            this.Load += new System.EventHandler(this.SingleChatControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraExpandableGroupBoxForChat)).EndInit();
            this.ultraExpandableGroupBoxForChat.ResumeLayout(false);
            this.ultraExpandableGroupBoxForChat.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
