using Infragistics.Win;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public partial class RISChatForm : Base.RISForm
    {
        #region Static Variables
        /// <summary>
        /// Public name for the main splitter; nothing in this class reads it.
        /// </summary>
        public const string MAIN_SPLITTER_NAME = "MainSplitter";
        #endregion

        #region Events

        /// <summary>
        /// Raised with the drop-down button as sender and its ToolStripItemClickedEventArgs as e,
        /// so handlers can cast e to find the picked state item.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// The RISChatFormHandler events below are always raised with this form as their only
        /// argument, and only when at least one handler is attached.
        /// </summary>
        public event RISChatFormHandler RefreshStatusBtnClicked;
        public event RISChatFormHandler ShowHistoryFormClicked;
        public event RISChatFormHandler EditStatusFormClicked;

        /// <summary>
        /// Raised from WndProc only while the session notification registered in
        /// initializeRISChatForm is active.
        /// </summary>
        public event RISChatFormHandler OSLocked;
        public event RISChatFormHandler OSUnlocked;

        public event RISChatFormHandler FormBecameVisible;

        public event RISChatFormHandler NewChatWithContactClicked;

        /// <summary>
        /// Flag value passed to WTSRegisterSessionNotification so that only this session's changes
        /// are reported.
        /// </summary>
        const int NotifyForThisSession = 0;
        /// <summary>
        /// Window message and parameters for Terminal Services session changes and system commands,
        /// matched in WndProc.
        /// </summary>
        const int SessionChangeMessage = 0x02B1;
        const int SessionLockParam = 0x7;
        const int SessionUnlockParam = 0x8;
        const int SessionCommand = 0x0112;
        const int SessionRestoreResults = 0xF120;

        /// <summary>
        /// Handles session lock and unlock before the base handler runs. It checks for restore
        /// after the base handler, so the window is already restored when it re-runs the layout and
        /// raises FormBecameVisible.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == SessionChangeMessage)
            {
                // WParam carries the session change kind; any kind other than lock or unlock
                // passes through to the base handler untouched.
                if (m.WParam.ToInt32() == SessionLockParam)
                    OnSessionLock();
                else if (m.WParam.ToInt32() == SessionUnlockParam)
                    OnSessionUnlock();
            }
            base.WndProc(ref m);
            if (m.Msg == SessionCommand)
            {
                // A system command other than restore, such as minimize or close, does nothing
                // extra here.
                if (m.WParam == new IntPtr(SessionRestoreResults))
                {
                    // Re-runs the colour, right-to-left and width-nudge layout, because a restored
                    // window may not repaint its docked children on its own.
                    RISChatForm_Load(null, null);
                    if (FormBecameVisible != null)
                    {
                        FormBecameVisible(this);
                    }
                }
            }
        }

        private void OnSessionLock()
        {
            if (OSLocked != null)
            {
                OSLocked(this);
            }
        }
        private void OnSessionUnlock()
        {
            if (OSUnlocked != null)
            {
                OSUnlocked(this);
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Instance fields rather than constants: each one is translated once, when the form is
        /// built, so a later language change does not reach them. The tab captions are padded with
        /// a space on each side.
        /// </summary>
        public string CHAT_TAB_STR = " " + r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Chats") + " ";
        public string GROUPS_TAB_STR = " " + r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Groups") + " ";
        public string ACTIONS_TAB_STR = " " + r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Actions") + " ";
        public string NEW_CHAT_BTN_STR = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("New Chat");
        public string CAPTION_STR = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("RIS Chat");

        #endregion

        #region private\public\protected properties

        /// <summary>
        /// members
        /// </summary>
        private Task m_TaskSaveLocations;
        /// <summary>
        /// Backing field for Mute. Read it directly when toggling, because the property setter also
        /// swaps the icon.
        /// </summary>
        private bool m_Mute = false;
        /// <summary>
        /// Set by SetServerIsAvailable; true until the first unavailable notice.
        /// </summary>
        public bool ServerIsAvailable = true;
        /// <summary>
        /// Replaced by a fresh panel each time the server is reported unavailable, and set back to
        /// null when it is available again.
        /// </summary>
        Panel pnlReconnecting = null;
        /// <summary>
        /// Filled only by updateVariablesForSavingUserPreference, as the splitter distance followed
        /// by a comma.
        /// </summary>
        public string m_strSplittersLocation;

        /// <summary>
        /// Created on first use and reused for every later status-change tooltip.
        /// </summary>
        private ToolTip youChangedStateToolTip = null;
        private bool allowDrawItem = false;

        /// <summary>
        /// Saved size and location for user preferences. The constructor sets them and
        /// updateVariablesForSavingUserPreference refreshes them.
        /// </summary>
        public Size m_FormClientSize;
        public Point m_FormLocation;
        /// <summary>
        /// get or set Mute mode
        /// </summary>
        public bool Mute
        {
            get { return m_Mute; }
            // The sound button shows the opposite action: when muted its icon is the mute image
            // and its tooltip offers "Unmute", and the reverse when unmuted.
            set
            {
                if (value)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Turn off the sound (to Mute)");
                    m_Mute = true;

                    toolStripButtonSound.Image = global::Velneto.LandeTor.UI.Properties.Resources.sound_mute;
                    toolStripButtonSound.ToolTipText = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Unmute");
                }
                else
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Turn on the sound (unmute)");
                    m_Mute = false;

                    toolStripButtonSound.Image = global::Velneto.LandeTor.UI.Properties.Resources.sound;
                    toolStripButtonSound.ToolTipText = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Mute");
                }
            }
        }

        #endregion private\public\protected properties

        #region c'tor

        /// <summary>
        /// Takes no contact list, so AddContactsTrv gets null from the optional parameter default.
        /// </summary>
        public RISChatForm()
        {
            InitializeComponent();
            // Initialize RISChatForm
            initializeRISChatForm();
        }

        /// <summary>
        /// Restores a saved layout: splitter positions, window location and client size, plus the
        /// mute setting.
        /// </summary>
        public RISChatForm(ContactAndGroupListControl contactList, List<int> splitersLocation,
            Point formLoation, Size formSize, bool isMute)
        {
            InitializeComponent();
            // Initialize RISChatForm
            initializeRISChatForm(contactList, splitersLocation, formLoation, formSize, isMute);
        }

        /// <summary>
        /// All parameters are optional: a default location or size, or a null or empty splitter
        /// list, falls back to the designer or built-in values below.
        /// </summary>
        private void initializeRISChatForm(ContactAndGroupListControl contactListSection = null,
            List<int> splittersList = null, Point formLocation = default(Point), Size formSize = default(Size), bool isMute = false)
        {
            this.Text = CAPTION_STR;
            toolStripButtonNewChat.Text = NEW_CHAT_BTN_STR;
            toolStripButtonChangeStatus.ToolTipText = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Edit status");
            lblModalThreadEnter.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Chat is disabled until RIS popup window is closed");
            // Centres the label in the client area with integer division. With the designer's
            // 877x604 client and the label's 460x43, X = 438 - 230 = 208 and Y = 302 - 21 = 281.
            lblModalThreadEnter.Location = new Point((this.ClientSize.Width / 2) - (lblModalThreadEnter.Size.Width / 2), (this.ClientSize.Height / 2) - (lblModalThreadEnter.Size.Height / 2));
            lblModalThreadEnter.Visible = false;

            Mute = isMute;
            toolStripButtonRefresh.ToolTipText = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Refresh Studies Status");
            toolStripButtonTopMost.ToolTipText = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Always on Top");
            toolStripButtonNewChat.ToolTipText = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Create new chat");
            toolStripButtonHistory.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("History");

            // Items take their text from the untranslated enum names of State, translated.
            // UpdateMyState later matches the translated label against these names.
            busyToolStripMenuItem1.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(Enum.GetName(typeof(InstantMessageServices.Common.CommonVariables.State), InstantMessageServices.Common.CommonVariables.State.BUSY));
            busyToolStripMenuItem1.Image = ImageListStates.Instance.ImageList.Images[3];
            awayToolStripMenuItem1.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(Enum.GetName(typeof(InstantMessageServices.Common.CommonVariables.State), InstantMessageServices.Common.CommonVariables.State.AWAY));
            awayToolStripMenuItem1.Image = ImageListStates.Instance.ImageList.Images[2];
            onlineToolStripMenuItem1.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(Enum.GetName(typeof(InstantMessageServices.Common.CommonVariables.State), InstantMessageServices.Common.CommonVariables.State.ONLINE));
            onlineToolStripMenuItem1.Image = global::Velneto.LandeTor.UI.Properties.Resources.IMOnline;
            // Order matters: UpdateMyState picks the image by State value minus one, so it relies
            // on online, away and busy sitting at indexes 0, 1 and 2.
            toolStripDropDownBtnState.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.onlineToolStripMenuItem1, this.awayToolStripMenuItem1, this.busyToolStripMenuItem1 });

            AddContactsTrv(contactListSection);

            // No saved location: store (10, 20) but leave StartPosition as it is, so Windows
            // places the window.
            if (formLocation == default(Point))
            {
                m_FormLocation = new Point(10, 20);
            }
            else
            {
                // The saved point must lie strictly inside some screen's bounds; a point on an
                // edge is rejected. On a 1920x1080 screen at the origin, X = 0 fails because X
                // must be greater than Left.
                bool formLocationIsInScreenBounds = false;
                foreach (var screen in Screen.AllScreens)
                {
                    if (formLocation != default(Point) && formLocation.X < screen.Bounds.Right
                        && formLocation.X > screen.Bounds.Left && formLocation.Y > screen.Bounds.Top
                        && formLocation.Y < screen.Bounds.Bottom)
                    {

                        m_FormLocation = formLocation;

                        // Manual start position is needed, or Windows would ignore Location when
                        // the form is first shown.
                        this.StartPosition = FormStartPosition.Manual;
                        Location = m_FormLocation;
                        formLocationIsInScreenBounds = true;
                    }
                }
                // The saved point is off every screen: only the stored value is reset, and the
                // form keeps its default placement.
                if (!formLocationIsInScreenBounds)
                {
                    m_FormLocation = new Point(10, 20);
                }
            }
            // With no saved size, the designer's client size (877x604) is kept and recorded.
            if (formSize == default(Size))
            {
                m_FormClientSize = ClientSize;
                ClientSize = m_FormClientSize;
            }
            else
            {
                m_FormClientSize = formSize;
                ClientSize = m_FormClientSize;
            }
            // The first entry of a non-empty list is the main splitter distance; a null or empty
            // list gives 365, the designer value.
            if (splittersList != null)
            {
                if (splittersList != null && splittersList.Count > 0)
                {
                    splitContainerMainSplit.SplitterDistance = splittersList[0];
                }
                else
                {
                    splitContainerMainSplit.SplitterDistance = 365;
                }
            }
            else
            {
                splitContainerMainSplit.SplitterDistance = 365;
            }

            // Turned off here although the designer enables it; the conversation control placed in
            // this panel docks to fill it.
            splitContainerMainSplit.Panel2.AutoScroll = false;

            // For double buffering
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            // Attached here, not in the designer, and detached by the Dispose method near the end
            // of this class.
            this.Resize += new System.EventHandler(this.Form_Resize);
            try
            {
                // Reading Handle creates the window handle if it does not exist yet. Registration
                // is what makes WndProc receive lock and unlock messages.
                WTSRegisterSessionNotification(this.Handle, NotifyForThisSession);
            }
            catch (DllNotFoundException)
            {
                // No terminal services here (Mono off Windows): no lock and unlock messages.
            }


            // AccessibleDescription is set to "localized" on each tab page before its translated
            // text is assigned.
            tabPage1ChatsList.AccessibleDescription = "localized";
            tabPage1ChatsList.Text = CHAT_TAB_STR;
            tabPage2Groups.AccessibleDescription = "localized";
            tabPage2Groups.Text = GROUPS_TAB_STR;
            tabPage3NavBar.AccessibleDescription = "localized";
            tabPage3NavBar.Text = ACTIONS_TAB_STR;
            this.Text = CAPTION_STR;

            // Owner drawing makes tabControl_DrawItem paint every caption, so disabled tabs can be
            // drawn greyed.
            tabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        /// <summary>
        /// Docks the chat list into the Chats tab and turns its own scrolling off, then calls its
        /// resize handler directly so it lays out at the tab's size.
        /// </summary>
        public void AddChatContainerControlToTab(ChatContainer chatContainer)
        {
            tabPage1ChatsList.Controls.Add(chatContainer);
            chatContainer.Location = new System.Drawing.Point(0, 0);
            chatContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            chatContainer.VerticalScroll.Visible = false;
            chatContainer.AutoScroll = false;
            chatContainer.flowLayoutPanelOfChats_Resize(null, null);

        }

        /// <summary>
        /// The conversation fills the right pane. In a right-to-left form its send button is also
        /// mirrored.
        /// </summary>
        public void AddConversationWindowToRightSide(WPFBubblesChatControl.ChatWindow_WinformsHost conversationBox)
        {
            splitContainerMainSplit.Panel2.Controls.Add(conversationBox);
            conversationBox.Location = new System.Drawing.Point(0, 0);
            conversationBox.Dock = System.Windows.Forms.DockStyle.Fill;
            if (this.RightToLeft.Equals(RightToLeft.Yes))
            {
                conversationBox.SetRtoLSendButton();
            }
        }

        /// <summary>
        /// Docks the contact and group list into the Groups tab. When the configuration turns that
        /// tab off, the whole tab page is removed and the F3 shortcut then does nothing.
        /// </summary>
        public void AddContactsTrv(ContactAndGroupListControl contactListSection)
        {
            tabPage2Groups.Controls.Add(contactListSection);
            contactListSection.Dock = System.Windows.Forms.DockStyle.Fill;
            contactListSection.Location = new System.Drawing.Point(0, 0);
            contactListSection.Size = new System.Drawing.Size(203, 374);
            contactListSection.TabIndex = 0;

            // The list is added before the tab is removed, so it stays owned by the removed page.
            if (!r2Common.Utils.GUIConfiguration.getInstance().IsGroupsTabAvailableInChat)
            {
                tabControl.Controls.Remove(tabPage2Groups);
            }
        }

        /// <summary>
        /// Sets up the explorer bar, then docks it to fill the Actions tab; the fixed location and
        /// size are overridden by Dock = Fill.
        /// </summary>
        public void AddNavBarExplorer(ExplorerBarWork.ExplorerBar navBar)
        {
            navBar.AllowContextMenu = false;
            navBar.BackColor = System.Drawing.Color.White;
            navBar.DefaultGroupStyle = Infragistics.Win.UltraWinExplorerBar.GroupStyle.Default;
            navBar.IsDragDropSource = false;
            navBar.IsInEditorMode = false;
            navBar.Location = new System.Drawing.Point(0, 18);
            navBar.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            navBar.Size = new System.Drawing.Size(185, 678);
            navBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Default;
            navBar.TabIndex = 88;
            tabPage3NavBar.Controls.Add(navBar);
            navBar.Dock = DockStyle.Fill;
        }

        #endregion c'tor

        #region public methods

        /// <summary>
        /// turn on the edit status button
        /// </summary>
        public void EnableEditStatusButton()
        {
            // The button starts disabled in the designer; this only ever enables it, and nothing
            // in this class disables it again.
            if (!this.toolStripButtonChangeStatus.Enabled)
            {
                this.toolStripButtonChangeStatus.Enabled = true;
            }
        }

        /// <summary>
        /// Re-centres on every call because the client size may have changed since construction.
        /// </summary>
        public void InsertEnterThreadModalLabel()
        {
            lblModalThreadEnter.Location = new Point((this.ClientSize.Width / 2) - (lblModalThreadEnter.Size.Width / 2), (this.ClientSize.Height / 2) - (lblModalThreadEnter.Size.Height / 2));
            lblModalThreadEnter.Visible = true;
        }
        public void RemoveEnterThreadModalLabel()
        {
            lblModalThreadEnter.Visible = false;
        }

        /// <summary>
        /// Requires pnlReconnecting to exist, so SetServerIsAvailable(false) must come first.
        /// Controls[1] is the label because SetServerIsAvailable brings the picture box to the
        /// front, which moves it to index 0.
        /// </summary>
        public void SetServerReconnectingText(bool serverIsAvailable)
        {
            Label label = (Label)pnlReconnecting.Controls[1];
            label.ForeColor = Color.Black;
            String text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("RIS Chat service is unavailable, trying to reconnect...");
            // While available, "Connecting..." is written only into an empty label, so a message
            // already showing is kept.
            if (serverIsAvailable)
            {
                if (String.IsNullOrEmpty(label.Text))
                {
                    label.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Connecting...");
                    label.Width = pnlReconnecting.Width;
                    label.TextAlign = ContentAlignment.MiddleCenter;
                    label.Location = new System.Drawing.Point(0, 5);
                }
            }
            else
            {
                // Rewrites the label only when the text changes, so repeated calls during a
                // reconnect loop leave it alone.
                if (!label.Text.Equals(text))
                {
                    label.Text = text;
                    label.Width = pnlReconnecting.Width;
                    label.TextAlign = ContentAlignment.MiddleCenter;
                    label.Location = new System.Drawing.Point(0, 5);
                }
            }
            label.ForeColor = Color.Black;
        }

        /// <summary>
        /// Unavailable builds a new panel every call; available removes it, so calls should
        /// alternate. Either way a history dialog that is open is enabled or disabled to match.
        /// </summary>
        public void SetServerIsAvailable(bool available)
        {
            if (!available)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Set form to mark that server unavailable");
                pnlReconnecting = new Panel();
                pnlReconnecting.Visible = true;
                pnlReconnecting.BackColor = Color.White;
                pnlReconnecting.Size = new Size(460, 60);
                // Centred like the modal label: a 460x60 panel in an 877x604 client sits at X =
                // 438 - 230 = 208 and Y = 302 - 30 = 272.
                pnlReconnecting.Location = new Point((this.ClientSize.Width / 2) - (pnlReconnecting.Size.Width / 2), (this.ClientSize.Height / 2) - (pnlReconnecting.Size.Height / 2));
                pnlReconnecting.Anchor = AnchorStyles.None;
                pnlReconnecting.ResetText();
                pnlReconnecting.BorderStyle = BorderStyle.FixedSingle;
                pnlReconnecting.AutoSize = true;

                Label label = new Label();
                label.Font = new System.Drawing.Font("Arial", 11F, FontStyle.Bold);
                label.ForeColor = Color.Black;
                label.Text = String.Empty;
                pnlReconnecting.Controls.Add(label);
                risFormExtender1.SetUseGroupStyle(label, false);
                // The label spans the panel's current width (460), set before the panel adds any
                // children.
                label.Width = pnlReconnecting.Width;
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Location = new System.Drawing.Point(0, 5);

                PictureBox pictureBox = null;
                pictureBox = new PictureBox();
                pictureBox.BackColor = Color.White;
                pictureBox.SizeMode = PictureBoxSizeMode.Normal;
                pictureBox.Size = new System.Drawing.Size(160, 25);
                pictureBox.BorderStyle = BorderStyle.None;
                pictureBox.Image = global::Velneto.LandeTor.UI.Properties.Resources.loading_line;
                pnlReconnecting.Controls.Add(pictureBox);
                // Centred horizontally under the label: (460 - 160) / 2 = 150, at Y = 30.
                pictureBox.Location = new System.Drawing.Point((pnlReconnecting.Width - pictureBox.Width) / 2, 30);
                pictureBox.Visible = true;

                this.Controls.Add(pnlReconnecting);
                // Moves the picture box to index 0 of the panel's controls, leaving the label at
                // index 1 for SetServerReconnectingText. The panel is then raised above the split
                // container.
                pictureBox.BringToFront();
                pnlReconnecting.BringToFront();
                this.ServerIsAvailable = false;
            }
            else
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Set form to mark that server available");
                this.Controls.Remove(pnlReconnecting);
                pnlReconnecting.Visible = false;
                pnlReconnecting = null;
                this.ServerIsAvailable = true;
            }

            // m_HistoryForm is non-null only while ShowHistoryForm's dialog is open.
            if (m_HistoryForm != null)
            {
                m_HistoryForm.Enabled = available;
            }

        }

        /// <summary>
        /// update the label that indicate how much new message is arrive
        /// </summary>
        /// <param name="numOfNewMsg"></param>
        public void UpdateNumberOfNewMessages(int numOfNewMsg)
        {
            // Thread affinity is checked on the shell view, but the call is marshalled through
            // this form's Invoke, which blocks until the UI thread has run it.
            if (RISShellView.getInstance().InvokeRequired == false)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Update label that there are: " + numOfNewMsg + " unread messages");

                RISShellView.getInstance().UpdateChatLabel(numOfNewMsg);
                string numOfNewMsgToLog = string.Empty;
                if (numOfNewMsg > 0)
                {
                    numOfNewMsgToLog = numOfNewMsg.ToString();
                    // For 3 unread messages the tab reads " Chats (3)"; zero or a negative count
                    // shows the plain caption.
                    tabPage1ChatsList.Text = CHAT_TAB_STR + "(" + numOfNewMsgToLog + ")";
                }
                else
                {
                    tabPage1ChatsList.Text = CHAT_TAB_STR;
                }
                // Refreshes the tab control too, because the owner-drawn captions are painted by
                // tabControl_DrawItem.
                tabPage1ChatsList.Refresh();
                tabControl.Refresh();
            }
            else
            {
                this.Invoke(new Action(() => this.UpdateNumberOfNewMessages(numOfNewMsg)));
            }
        }

        /// <summary>
        /// Shows a 6-second tooltip under the toolbar. Any failure is logged and swallowed, so a
        /// tooltip problem never reaches the caller.
        /// </summary>
        public void StateWasChangedTooltip(string newState, string newUserStatus)
        {
            if (RISShellView.getInstance().InvokeRequired == false)
            {
                try
                {
                    if (youChangedStateToolTip == null)
                    {
                        youChangedStateToolTip = new ToolTip();
                    }
                    string stateWasChangedMessage = string.Format(r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Status was changed to {0}"), newUserStatus);
                    youChangedStateToolTip.UseFading = true;
                    youChangedStateToolTip.UseAnimation = true;
                    youChangedStateToolTip.ShowAlways = true;
                    youChangedStateToolTip.InitialDelay = 0;
                    youChangedStateToolTip.AutomaticDelay = 0;
                    // Right-to-left places the tip eight button widths in from the strip's right
                    // edge. With a 361-wide strip and 23-wide buttons that is 361 - 184 = 177, at
                    // Y = 23 + 5 = 28. Left-to-right uses X = 23.
                    if (r2Common.Utils.UserPreferenceContainer.getInstance().RightToLeftSetting)
                    {
                        youChangedStateToolTip.Show(stateWasChangedMessage, toolStripMain, toolStripMain.Width - (8 * toolStripButtonChangeStatus.Width), toolStripButtonChangeStatus.Height + 5, 6000);
                    }
                    else
                    {
                        youChangedStateToolTip.Show(stateWasChangedMessage, toolStripMain, (toolStripButtonChangeStatus.Width),
                        toolStripButtonChangeStatus.Height + 5, 6000);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Error(string.Format("StateWasChangedTooltip failed: {0}", ex.ToString()));
                }

            }
            else
            {
                this.Invoke(new Action(() => this.StateWasChangedTooltip(newState, newUserStatus)));
            }
        }

        public void UpdateStatusToolTip(string userStatus)
        {
            toolStripDropDownBtnState.ToolTipText = userStatus;
        }

        public void FocusOnChatsListTabPage()
        {
            tabControl.SelectedTab = tabPage1ChatsList;
        }

        #endregion public methods

        #region events handler

        /// <summary>
        /// When the form is minimized the Update will not happen by itself, so it is forced.
        /// </summary>
        private void Form_Resize(Object sender, EventArgs e)
        {
            // If the form is minimized the Update will not occure by itself, so we force it
            splitContainer1.Panel2.Update();
        }

        /// <summary>
        /// Wired to ResizeEnd and LocationChanged. It does nothing until the shell reports chat as
        /// initialized.
        /// </summary>
        private void SizeOrlocationChanged(object sender, EventArgs e)
        {
            if (RISShellView.getInstance().IsRISChatInitialized == true)
            {
                RISChatController.Instance.DisplayPreviousMessagesOfCurrentFocusedChat();
            }
        }
        /// <summary>
        /// Called on every main splitter move: re-lays out the form, then redisplays the focused
        /// chat's earlier messages for the new width.
        /// </summary>
        public void splitterMoved(object sender, EventArgs e)
        {
            RISChatForm_Load(null, null);

            if (RISShellView.getInstance().IsRISChatInitialized == true)
            {
                RISChatController.Instance.DisplayPreviousMessagesOfCurrentFocusedChat();
            }
        }

        public void updateVariablesForSavingUserPreference()
        {
            // Keeps only the main splitter, with a trailing comma: a distance of 365 gives "365,".
            m_strSplittersLocation = string.Format("{0},", splitContainerMainSplit.SplitterDistance);
            m_FormLocation = this.Location;
            m_FormClientSize = this.ClientSize;
        }

        /// <summary>
        /// Collapses the focused chat and resets the first-open flag on every close attempt. The
        /// close itself is cancelled unless the whole application is exiting, so the form stays
        /// alive.
        /// </summary>
        private void RISChatForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("RISChatForm closing, so change m_OpenChatFormLikeFirstTime to true");
            // Both checks are needed, since there may be no focused chat, or a focused chat
            // without a control.
            if (RISChatController.Instance.m_FocusedChatController != null)
                if (RISChatController.Instance.m_FocusedChatController.ChatControl != null)
                    RISChatController.Instance.m_FocusedChatController.ChatControl.Expanded = false;

            // Need to define that this is the first time, so that when we duble click on him the scrollbar will be in bottom of form
            // And not in the middle of the chat's history
            RISChatController.m_OpenChatFormLikeFirstTime = true;

            if (!InstantMessagingController.Instance.m_IsRISExiting)
                e.Cancel = true;
        }

        /// <summary>
        /// Compares translated texts: picking the state that is already shown raises nothing.
        /// </summary>
        private void toolStripDrDownBtnState_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem != null)
            {
                if (!e.ClickedItem.Text.Equals(toolStripLblState.Text))
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Use changed his state to: " + e.ClickedItem.Text);
                    if (StateChanged != null)
                    {
                        StateChanged(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the untranslated State name, shows its translation, and returns true only when the
        /// shown text changed. The icon is refreshed even when the text did not change.
        /// </summary>
        public bool UpdateMyState(string stateToUpdate)
        {
            if (RISShellView.getInstance().InvokeRequired == false)
            {
                bool wasChanged = false;
                if (toolStripLblState.Text != r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(stateToUpdate))
                {
                    toolStripLblState.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(stateToUpdate);
                    wasChanged = true;
                }

                // Enum.Parse throws for a name that is not a State member. The State value minus
                // one indexes the online, away, busy items; with the enum values unseen here, that
                // order must match them.
                toolStripDropDownBtnState.Image = toolStripDropDownBtnState.DropDownItems[(int)(InstantMessageServices.Common.CommonVariables.State)Enum.Parse(typeof(InstantMessageServices.Common.CommonVariables.State), stateToUpdate) - 1].Image;

                return wasChanged;
            }
            else
            {
                // Marshalled through the shell view's Invoke so the result can be returned; the
                // boxed bool is unboxed for the caller.
                object invokeResult = RISShellView.getInstance().Invoke(new Func<bool>(() => this.UpdateMyState(stateToUpdate)));
                return (bool)invokeResult;
            }
        }

        private void toolStripTopMostButton_CheckedChanged(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped the state; setting Checked to the same value raises
            // no second event, and TopMost follows it.
            ToolStripButton toolStripButton = sender as ToolStripButton;
            if (toolStripButton.CheckState == CheckState.Checked)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Make the form Top Most because the pin button is checked");
                toolStripButton.Checked = true;
                TopMost = true;
            }
            else
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("make the form not Top Most because the pin button is unchecked bty user");
                toolStripButton.Checked = false;
                TopMost = false;
            }
        }

        /// <summary>
        /// Public because WndProc, splitterMoved and TabControl_SelectedIndexChanged also call it,
        /// with null arguments. Right-to-left is pushed only to the form's direct child controls.
        /// </summary>
        public void RISChatForm_Load(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("RISChatForm_Load start");
            this.BackColor = Color.FromArgb(238, 238, 238);
            toolStripMain.BackColor = Color.FromArgb(220, 231, 238);
            if (this.RightToLeft.Equals(RightToLeft.Yes))
            {
                foreach (Control control in this.Controls)
                {
                    control.RightToLeft = RightToLeft.Yes;
                }
                this.tabControl.RightToLeftLayout = true;
            }
            // Shrinking and growing the width by one pixel forces a resize and layout pass without
            // changing the final size.
            this.Width -= 1;
            this.Width += 1;
            this.Refresh();
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("RISChatForm_Load end");
        }

        private void toolStripButtonSound_Click(object sender, EventArgs e)
        {
            // Toggles through the property so the icon and tooltip follow.
            Mute = !m_Mute;
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Button refresh statuses was clicked");
            if (RefreshStatusBtnClicked != null)
            {
                RefreshStatusBtnClicked(this);
            }

        }
        /// <summary>
        /// Shortcuts F2, F3 and F4 select the tabs. F3 is left unhandled when the Groups tab was
        /// removed.
        /// </summary>
        private void RISChatForm_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F2:
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Shorcut F2 pressed - go to tab: chats");
                    tabControl.SelectedTab = tabPage1ChatsList;
                    e.Handled = true;
                    break;

                case Keys.F3:
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Shorcut F3 pressed - go to tab: contacts");
                    if (this.tabControl.Controls.Contains(tabPage2Groups))
                    {
                        tabControl.SelectedTab = tabPage2Groups;
                        e.Handled = true;
                    }
                    break;

                case Keys.F4:
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Shorcut F4 pressed - go to tab: nav bar");
                    tabControl.SelectedTab = tabPage3NavBar;
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Repaints the newly selected page, then runs the full layout pass.
        /// </summary>
        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            tabControl.SelectedTab.Refresh();
            RISChatForm_Load(null, null);
        }

        /// <summary>
        /// Raised on showing only, not on hiding. The first-open flag cleared here is set again by
        /// FormClosing.
        /// </summary>
        private void RISChatForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("IM_Form became visible");
                if (FormBecameVisible != null)
                {
                    FormBecameVisible(this);
                }
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("Change m_OpenChatFormLikeFirstTime to false");
                RISChatController.m_OpenChatFormLikeFirstTime = false;
            }
        }

        /// <summary>
        /// Hides rather than overrides: only calls made through a RISChatForm reference reach it,
        /// and it just detaches the resize handler. Calls through Form or IDisposable go to the
        /// base Dispose.
        /// </summary>
        public new void Dispose()
        {
            this.Resize -= new System.EventHandler(this.Form_Resize);
        }

        /// <summary>
        /// Reapplies the grey background to the form and all four split panels each time the window
        /// is activated.
        /// </summary>
        private void RISChatForm_Activated(object sender, EventArgs e)
        {
            System.Drawing.Color color = Color.FromArgb(238, 238, 238);
            this.BackColor = color;
            splitContainerMainSplit.Panel1.BackColor = color;
            splitContainerMainSplit.Panel2.BackColor = color;

            splitContainer1.Panel1.BackColor = color;
            splitContainer1.Panel2.BackColor = color;
        }
        private void toolStripButtonHistory_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("toolStripButtonHistory_Click");
            if (ShowHistoryFormClicked != null)
            {
                ShowHistoryFormClicked(this);
            }
        }

        /// <summary>
        /// Non-null only while the history dialog is shown, which lets SetServerIsAvailable enable
        /// or disable it.
        /// </summary>
        HistoryForm m_HistoryForm;

        /// <summary>
        /// The using block disposes the dialog once ShowFormDialogInControl returns; the field is
        /// then cleared.
        /// </summary>
        public void ShowHistoryForm()
        {
            using (m_HistoryForm = new HistoryForm())
            {
                m_HistoryForm.StartPosition = FormStartPosition.CenterScreen;
                RISChatController.Instance.ShowFormDialogInControl(m_HistoryForm, this);
            }
            m_HistoryForm = null;
        }

        private void toolStripButtonChangeStatus_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("toolStripButtonChangeStatus_Click");
            if (EditStatusFormClicked != null)
            {
                EditStatusFormClicked(this);
            }
        }

        /// <summary>
        /// Invalidates the tab control so its owner-drawn caption is repainted grey or normal.
        /// </summary>
        public void EnableRisActionTab(bool b)
        {
            this.tabPage3NavBar.Enabled = b;
            this.tabControl.Invalidate();
        }

        /// <summary>
        /// Blocks both clicks and the F-key shortcuts from switching to a disabled tab.
        /// </summary>
        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (!e.TabPage.Enabled)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Draws only the caption text, offset 1 right and 3 down. In right-to-left the X is
        /// mirrored: with a 361-wide control and a tab at X = 2 that is 80 wide, X = 361 - 80 - 2 +
        /// 1 = 280.
        /// </summary>
        private void tabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            var tabPage = tabControl.TabPages[e.Index];

            Rectangle tabRect = new Rectangle(new Point(e.Bounds.Location.X + 1, e.Bounds.Location.Y + 3),
                    new Size(e.Bounds.Size.Width + 4, e.Bounds.Size.Height));
            if (this.RightToLeft != RightToLeft.No)
            {
                tabRect = new Rectangle(new Point(this.tabControl.Width - e.Bounds.Width - e.Bounds.Location.X + 1, e.Bounds.Location.Y + 3),
                    new Size(e.Bounds.Size.Width + 4, e.Bounds.Size.Height));
            }

            // Disabled pages are drawn in the system grey text colour and enabled ones in the
            // page's own fore colour.
            if (!tabPage.Enabled)
            {
                using (var backBrush = new SolidBrush(SystemColors.GrayText))
                {
                    e.Graphics.DrawString(tabPage.Text, tabPage.Font, backBrush, tabRect);
                }
            }
            else
            {
                using (var backBrush = new SolidBrush(tabPage.ForeColor))
                {
                    e.Graphics.DrawString(tabPage.Text, tabPage.Font, backBrush, tabRect);
                }
            }
        }

        private void toolStripButtonPlus_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.IMLogger)).Debug("toolStripButtonPlus was clicked");
            if (NewChatWithContactClicked != null)
            {
                NewChatWithContactClicked(this);
            }
        }

        /// <summary>
        /// Clears the controller's clean-up flag once the form has been shown.
        /// </summary>
        private void RISChatForm_Shown(object sender, EventArgs e)
        {
            if (RISChatController.Instance.m_IsCleanUpNotificationRequired == true)
            {
                RISChatController.Instance.m_IsCleanUpNotificationRequired = false;
            }
        }
        #endregion events handler
    }
}
