using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.dWindow.Manager;
using Velneto.LandeTor.dWindow.View;
using InstantMessageServices.Link;
using Velneto.LandeTor.Lib.ControlIntercept;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Constants;
using Velneto.LandeTor.r2Common.Constants.EventNames;
using Velneto.LandeTor.r2Common.Controller;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Controls.MultiSelect;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Controls;
using Velneto.LandeTor.UI.Controls.Picking;
using Velneto.LandeTor.UI.Controls.Picking.AppUserPicker;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UtilitiesExceptions;
using Microsoft.Practices.CompositeUI.WinForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using Velneto.Common.TrackedEventLogging;
using InstantMessageServices.Common;
using InstantMessageServices.Common.Enums;
using WPFBubblesChatControl;
using System.ComponentModel;
using System.Timers;
using Velneto.LandeTor.Lib.Security;
using InstantMessageServices.Models;
using ExplorerBarWork = UserInterface.ExplorerBar.ExplorerBarWork;
using Velneto.LandeTor.UI.Views;


namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// Main class for the Instant-Messaging business logic
    /// responsible for messaging between all the connected RIS-chat users
    /// </summary>
    internal partial class RISChatController : IDisposable
    {
        #region fields
        public string WAS_ADDED_BY_TRANSLATED = GUIIntercept.ApplyTranslation(" was added by ");
        public string APPOINTED_NEW_ADMIN_TO_CHAT = GUIIntercept.ApplyTranslation("{0} appointed {1} as the new group chat administrator");
        public string WAS_REMOVED_BY_TRANSLATED = GUIIntercept.ApplyTranslation(" was removed by ");
        public string LEFT_CONVERSATION_WAS_ADDED_BY_TRANSLATED = GUIIntercept.ApplyTranslation(" left the conversation");
        public string GROUP_NAME_WAS_CHANGED_TRANSLATED = GUIIntercept.ApplyTranslation(" changed the group name to : ");
        public string CLOSED_THE_CHAT_TRANSLATED = GUIIntercept.ApplyTranslation(" has removed all members and closed the chat");
        public string THIS_CONTACT_DOESNT_HAVE_RIS_ACCOUNT = "{0} does not have a RIS account";
        public string THIS_PERSON_IS_ALREADY_PARTICIPATE_THE_CHAT = "{0} is already a participant of the current chat";
        public string YOU_CANT_ADD_PARTICIPANTS = GUIIntercept.ApplyTranslation("You are not a part of the chat, so you can't add participants to it");
        public string CANT_ADD_YOURSELF_TO_CHAT = GUIIntercept.ApplyTranslation("You can not add yourself to be a participant of the chat");
        public string YOU_ALREADY_PART_OF_CHAT = GUIIntercept.ApplyTranslation("You are already a part of the chat");
        public string NO_CHAT_WAS_SELECTED = GUIIntercept.ApplyTranslation("No chat was selected");
        public string VIP_PATIENT_ERROR_MSG = GUIIntercept.ApplyTranslation("You do not have privileges for this VIP patient");
        public string OPEN_DETAILS_DW_ERROR_MSG = GUIIntercept.ApplyTranslation("User details configurations are missing. Please refer to your system administrator");
        public string PLEASE_PICK_A_USER_ERROR_MSG = GUIIntercept.ApplyTranslation("Please pick a user to start chat with");
        public string DETAILS_HEADER = GUIIntercept.ApplyTranslation("Details");
        /// <summary>
        /// Idle timer period in milliseconds: 600000 ms is 10 minutes between idle checks.
        /// </summary>
        private const uint IDLE_INTERVAL = 600000;
        /// <summary>
        /// 10000 ms is 10 seconds.
        /// </summary>
        private const uint CHECK_ACTIVITY_INTERVAL = 10000;


        /// Form where all the IM objects resides
        public RISChatForm m_RISChatForm;

        /// Container for lists of multiple conversation (chats)
        private ChatsContainerController m_ChatContainerController;

        /// List of our contacts and list of our groups (per user-group-chat)
        public ContactAndGroupListControl m_ContactAndGroupsListSection;

        /// View of the chat itself
        private ChatWindow_WinformsHost m_BubblesConversationControl;

        /// Controls the sending of messages
        private ConversationBoxController m_ConversationBoxController;

        /// Main navigation bar with options read from dataset
        private ExplorerBarWork.ExplorerBar m_NavBarExplorer;

        /// User-name of the logged in user
        private string m_UserName;

        /// PersonKey of the logged in user, used for naming the hub and handing messages from current user to different users
        public long m_CurrentUserPersonKey;

        /// Name of the Hub machine.
        private string m_MachineName;

        /// Beep sounds sound player on contact logged-in, group-chat was opened; message arrived (from different user than selected user from left "my-contact" or "group" control; chat && mute options is off)
        private System.Media.SoundPlayer m_dingSound;

        /// Service Names
        private string SHOW_PREVIOUS_EVENT_NAME = "ShowPreviousMsgesEvent";
        private const string SELECTED = "Selected";

        /// Multi select VIEW users ONLY to add as chat-participants extension
        DataView m_SelectedRecipients;
        DataTable m_dtApplicationUserForMultiSelect;
        public MultiSelectControlExtended m_multiSelectControl = null;
        public MultiSelectForm m_multiSelectForm = null;

        //view only multi-select single (used on PickerForm only)
        public List<DataRow> m_selectedRowsControlSingle = new List<DataRow>();

        /// Presence statuses
        public string ONLINE_DEFAULT_STATUS_STR = GUIIntercept.ApplyTranslation("I am online");
        public string BUSY_DEFAULT_STATUS_STR = GUIIntercept.ApplyTranslation("I am busy");
        public string AWAY_DEFAULT_STATUS_STR = GUIIntercept.ApplyTranslation("I am away");
        public System.Collections.Generic.Dictionary<long, Tuple<InstantMessageServices.Common.CommonVariables.State, string>> m_DicOfOnlineUsersStatesAndStatus = new Dictionary<long, Tuple<InstantMessageServices.Common.CommonVariables.State, string>>();

        /// Used for NAV BAR initials (which hidden / read-only button we are dealing with)
        private string m_NavBarName = "Screen - IM";

        /// List of all users, used to distinguish between users Or Groups
        public List<long> m_ListOfUsers = new List<long>();

        /// Flag to clean-up uneeded notification to the user; while one his first time connecting to the IMHub with connection success
        private bool m_IsConnectedBefore = false;

        /// Flag to decide weather or not to show the chat again after leaving a chat that was empty
        private bool m_IsChatRetrievedFromXml = false;
        public bool m_IsCleanUpNotificationRequired = false;

        /// Minor flag to keep NUM of unread chats instances for user-chat-idle state handling
        public int m_CounterOfUnreadChatInstances = 0;

        /// Current user flag to filter out non-permitted users/groups from the chat-form
        public decimal m_UserPermissionLevelView = new decimal();

        /// Stopwatch for server down-time
        private System.Diagnostics.Stopwatch m_serverDownTimeWatch = new System.Diagnostics.Stopwatch();

        /// MAX NUM of previous messages to retrieve
        private int m_NumberOfPreviousMessagesToRetrieve = 20;

        /// DS of all users read from the DB etc
        private ApplicationUser m_dsAppUser = null;

        /// Iterator on the current user chat-instance
        public SingleChatController m_FocusedChatController = null;
        private string CallPostFunction = string.Empty;

        /// Interceptor to connect with the InstantMessageHub
        private InstantMessagingController m_IMController = null;

        private BackgroundWorker m_IdleCheckWorker;
        private System.Timers.Timer m_IdelCheckTimer;
        private bool m_SaveContactsInUserPreferences = false;
        private bool m_SaveChatContainerInUserPreferences = false;

        public event ChatUserHandler UserStateChanged;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RISChatController"/> class.
        /// </summary>
        private RISChatController()
        {
            try
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("RISChatController C'tor start");
                
                //get the version from main web
                string url = ((Velneto.LandeTor.Datastore.WebReference.ServiceWse)(RISDataStore.getInstance())).Url;
               
                // The hub write endpoint prefix depends on how the main web service is hosted: a
                // local host uses the bare API path, while a deployment under /WS/SERVICE.ASMX
                // adds the InstantMessageWS segment. If neither pattern matches, CallPostFunction
                // stays empty.
                if (url.Contains("/localhost"))
                {
                    CallPostFunction = "api/InstantMessageServicesWrite/";
                }
                else if (url.ToUpper().Contains("/WS/SERVICE.ASMX"))
                {
                    CallPostFunction = "InstantMessageWS/api/InstantMessageServicesWrite/";
                }

                //load the bubble sound
                this.m_dingSound = new SoundPlayer(Velneto.LandeTor.UI.Properties.Resources.chat_ding);

                //setting the configuration param
                this.m_NumberOfPreviousMessagesToRetrieve = GUIConfiguration.getInstance().InstantMessageNumberOfPreviousMessages;

                //broadcast-message name-of-hub
                this.m_CurrentUserPersonKey = (long)UserContext.getInstance().userPersonKey;

                this.m_MachineName = EnvironmentHelper.GetFullComputerName();

                this.m_dsAppUser = new ApplicationUser();

                // The empty ApplicationUser created just above is replaced here by the data store
                // result, so only this assignment matters.
                this.m_dsAppUser = RISDataStore.getInstance().getUserDetailByUserID(UserContext.getInstance().userID);

                // The view permission level keeps its default of zero when the user row is missing
                // or PERMISSION_LEVEL_VIEW is null. This level is used to filter which users and
                // groups the form shows.
                if (m_dsAppUser.APPLICATION_USER.Rows.Count > 0 && m_dsAppUser.APPLICATION_USER[0] != null && !m_dsAppUser.APPLICATION_USER[0].IsPERMISSION_LEVEL_VIEWNull())
                {
                    this.m_UserPermissionLevelView =m_dsAppUser.APPLICATION_USER[0].PERMISSION_LEVEL_VIEW;
                }

                //integration controller to invoke chat-hub-communications
                this.m_IMController = InstantMessagingController.Instance;
                // All hub handlers are attached before ConnectAsync starts below. If they were
                // attached later, messages or state changes raised during connection could be
                // lost.
                m_IMController.RecieveMessageHandler += new MessageHandler(recieveMessageHandler);
                m_IMController.MessageReceivedConfirmationHandler += new MessageReceivedConfirmationHandler(messageReceivedConfirmationHandler);
                m_IMController.BulkMessageReceivedConfirmationHandler += new BulkMessageReceivedConfirmationHandler(bulkMessageReceivedConfirmationHandler);
                m_IMController.ContactNotifiedThatHeWasAddedOrLeftHandler += new MessageHandler(contactNotifiedThatHeWasAddedOrLeftHandler);
                m_IMController.ParticipantsWereRemovedFromChatHandler += new MessageHandler(participantsWereRemovedFromChatHandler);
                m_IMController.ContactLeftAndClosedChatHandler += new MessageHandler(contactLeftAndClosedChatHandler);
                m_IMController.HeaderTitleWasChangedHandler += new MessageHandler(headerTitleWasChangedHandler);
                m_IMController.AdminWasReplaced += new MessageHandler(adminWasReplacedHandler);
                m_IMController.AdminNotifyAboutClosingChatHandler += new MessageHandler(adminNotifiedAbouClosingChatHandler);
                m_IMController.UpdateUserStateHandler += new RisUserStateHandler(updateUserStateHandler);
                m_IMController.UserDisconnectedHandler += new RisUserStateHandler(userDisconnectedHandler);
                m_IMController.StartConnectionFaulted += new EventHandler(startConnectionFaulted);
                m_IMController.StartConnectionSucceeded += new EventHandler(startConnectionSucceeded);
                m_IMController.StopApplication += Stop;
                m_IMController.ConnectionClosed += connectionClosed;
                m_IMController.ConnectionReconnecting += connectionReconnecting;
                // The connection runs on a thread-pool task so the constructor is not blocked by
                // the network. Failures are only logged, because an exception on an unobserved
                // task would otherwise be silently dropped.
                Task.Run(async () =>
                {
                    try
                    {
                        await ConnectAsync();
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error(
                        $"ConnectAsync task in RISChatController C'tor failed: {ex.ToString()}");
                    }
                });

                // RnD time till IM-Hub restart from IM-GUI-Client
                this.m_IdleCheckWorker = new BackgroundWorker();
                this.m_IdleCheckWorker.DoWork += new DoWorkEventHandler(timeIdleCheck);
                // The timer raises Elapsed on a thread-pool thread. The idle work itself is done
                // by m_IdleCheckWorker through timer_Elapsed and timeIdleCheck.
                this.m_IdelCheckTimer = new System.Timers.Timer(IDLE_INTERVAL);
                this.m_IdelCheckTimer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                this.m_IdelCheckTimer.Start();


                //this is the username of the current user of RIS
                this.m_UserName = UserContext.getInstance().userID;
                //the initial list of contacts and group list
                m_ContactAndGroupsListSection = new ContactAndGroupListControl();

                // read mute choice from user general settings
                bool mute = InstantMessagingController.Instance.m_Prefs.IsMute.Equals("N") ? false : true;

                //create the chat form
                m_RISChatForm = new RISChatForm(m_ContactAndGroupsListSection, InstantMessagingController.stringToDistanceList(InstantMessagingController.Instance.m_Prefs.SplittersDistance),
                                                InstantMessagingController.stringToPoint(InstantMessagingController.Instance.m_Prefs.RISChatFormLocationX, InstantMessagingController.Instance.m_Prefs.RISChatFormLocationY),
                                                InstantMessagingController.stringToSize(InstantMessagingController.Instance.m_Prefs.RISChatFormSizeWidth, InstantMessagingController.Instance.m_Prefs.RISChatFormSizeHeight),
                                                mute);
                // The form starts without TopMost. ShowFormDialogInControl depends on this flag to
                // decide whether to drop it temporarily.
                m_RISChatForm.TopMost = false;
                m_RISChatForm.StateChanged += new EventHandler(updateState);
                m_RISChatForm.RefreshStatusBtnClicked += new RISChatFormHandler(refreshStatuses);
                m_RISChatForm.ShowHistoryFormClicked += new RISChatFormHandler(showHistory);
                m_RISChatForm.EditStatusFormClicked += new RISChatFormHandler(EditUserStatus);
                m_RISChatForm.NewChatWithContactClicked += new RISChatFormHandler(showAddContactForm);
                m_RISChatForm.FormBecameVisible += new RISChatFormHandler(formBecameVisible);
                m_RISChatForm.OSLocked += new RISChatFormHandler(windowsLocked);
                m_RISChatForm.OSUnlocked += new RISChatFormHandler(windowsUnlocked);
                // Closing only hides the form, so the singleton keeps its form, its controls and
                // its subscriptions alive. The event is not cancelled here.
                m_RISChatForm.FormClosing += (a, b) =>
                {
                    this.m_RISChatForm.Hide();
                };

                //create the nav-bar
                m_NavBarExplorer = new ExplorerBarWork.ExplorerBar();
                m_RISChatForm.AddNavBarExplorer(m_NavBarExplorer);
                EventHelper.RegisterEvent(m_NavBarExplorer, "ItemSelected", new ExplorerBarWork.ExplorerBar.ItemSelectedEventHandler(navBerItemSelected));

                //create the place-holders we'll put all the chats into
                m_ChatContainerController = new ChatsContainerController();
                ChatContainer chatsContainer = m_ChatContainerController.GetChatContainer();

                //install them on the chat-controller
                m_RISChatForm.AddChatContainerControlToTab(chatsContainer);

                //create the bubble-chat
                m_BubblesConversationControl = new ChatWindow_WinformsHost();
                m_BubblesConversationControl.MsgSentEvent += new EventHandler(newMsgSentFromChat);
                m_BubblesConversationControl.RenameGroupChat += new EventHandler(RenmaeGroupChatAndNotifyAboutIt);
                m_BubblesConversationControl.AddUsersToChat += new EventHandler(AddUsersToCurrentChat);
                m_BubblesConversationControl.RefreshChat += new EventHandler(refreshFocusedChatStatus);
                m_BubblesConversationControl.LeaveCurrentChat += new EventHandler(LeaveCurrentChatClicked);
                EventHelper.RegisterEvent(m_BubblesConversationControl, SHOW_PREVIOUS_EVENT_NAME, new EventHandler(showPreviousMessagesOfChat));

                //install bubble-chat
                m_RISChatForm.AddConversationWindowToRightSide(m_BubblesConversationControl);

                //install bubble-message-send
                m_ConversationBoxController = new ConversationBoxController(m_BubblesConversationControl);
                // Chat input and add-user stay disabled until a chat is focused.
                m_ConversationBoxController.EnableChatBox(false, false, false, false);
                m_ConversationBoxController.EnableAddUserToChat(false);

                //subscripe chat-container events
                m_ChatContainerController.ChatTypeChanged += new ChatControllerHandler(updateMenuItemsWhenChatTypeChanged);
                m_ChatContainerController.ChatExpanding += new ChatControllerHandler(syncChatExpanding);
                m_ChatContainerController.ChatCollapsing += new ChatControllerHandler(syncChatCollapsing);
                m_ChatContainerController.StartNewChatWithUsers += new ChatUsersHandler(startChatWithContacts);
                m_ChatContainerController.RemoveParticipantsFromChat += new ChatUsersHandler(removeUsersListFromChat);
                m_ChatContainerController.AddUserToContactsAndGroupsControl += new ChatUserHandler(addContactToGroup);
                m_ChatContainerController.PresentDetailsOfUser += new ChatUserHandler(presentDetailsOfUser);
                m_ChatContainerController.NewContactsWasAddedToChat += new TreeNodesCSHandler(notifyThatUsersWasAddedToChat);
                m_ChatContainerController.EditChatParticipants += new ChatControllerHandler(editChatParticipantsClicked);
                m_ChatContainerController.UserLeavingChat += new ChatControllerHandler(notifyThatUserLeavingChat);
                m_ChatContainerController.UserLeavingAndClosingChat += new ChatControllerHandler(notifyThatUserLeavingAndClosingChat);

                // read data from DS.PUBLIC namespace Web site
                GuiScreenDetail lookupDS = new GuiScreenDetail();
                // get the DS from the data-store-loaded-object
                lookupDS = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(lookupDS.DataSetName);
                // load the explorer data-source
                this.m_NavBarExplorer.setDataSet(lookupDS);
                this.m_NavBarExplorer.LoadFromDS(this.m_NavBarName);

                // get users name from the system configuration DS
                ApplicationUser lookupDS2 = new ApplicationUser();
                // get the DS from the data-store-loaded-object
                lookupDS2 = (ApplicationUser)RISDataStore.getInstance().getLookupTable(lookupDS2.DataSetName);
                // This list holds every application user's PERSON_KEY.
                // FindStateAndStatusByPersonKey uses it to tell users apart from groups, and any
                // key not in it is reported as Unknown.
                this.m_ListOfUsers = lookupDS2.APPLICATION_USER.AsEnumerable().Select(x => Convert.ToInt64(x["PERSON_KEY"])).ToList();

                m_dtApplicationUserForMultiSelect = BroadcastMessageHelper.BuildAvailableApplicationUsersTable();
                m_multiSelectControl = new MultiSelectControlExtended();

                m_multiSelectControl.AddHelpText(BroadcastMessageHelper.HelpTextPersonKeyVSResourceID);
                // Each row gets a "Selected" flag column that defaults to "N", so the multi-select
                // picker can track its choices without changing the source columns.
                DataColumn isSelectedDataColumn = new DataColumn(SELECTED, typeof(char));
                isSelectedDataColumn.DefaultValue = "N";
                m_dtApplicationUserForMultiSelect.Columns.Add(isSelectedDataColumn);

                m_multiSelectControl.DataSource = m_dtApplicationUserForMultiSelect;
                m_multiSelectControl.DisplayMember = "Name";
                // The picker's value is RESOURCE_ID_KEY, not PERSON_KEY. The help text added above
                // covers this difference.
                m_multiSelectControl.ValueMember = "RESOURCE_ID_KEY";
                m_multiSelectForm = new MultiSelectFormExtended(m_multiSelectControl);

                m_multiSelectControl.FilterColumnByContainsByDefault();
                m_multiSelectControl.ManageColumns(new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("Name", GUIIntercept.ApplyTranslation("Name"))
                , new KeyValuePair<string, string>("Role", GUIIntercept.ApplyTranslation("Role"))
                , new KeyValuePair<string, string>("RESOURCE_ID", GUIIntercept.ApplyTranslation("ID"))
                , new KeyValuePair<string, string>("Work Location", GUIIntercept.ApplyTranslation("Work Location"))});

                // Subscribe to DS LookupTableChanged to suppurt refresh by Admin when RIS client is opened
                RISDataStore.getInstance().LookupTableChanged += new RISDataStore.LookupTableChangedHandler(DataSetStore_LookupTableChanged);

                GlobalEventHandler.getInstance().Subscribe("DoPreferencesUpdated", UserPreferencesUpdatedGlobalEventHandler);

 
                m_ContactAndGroupsListSection.SaveContactsInUserPreferences += new ContactAndGroupControlHandler(saveContactsInUserPreferences);
                m_ContactAndGroupsListSection.StartChatWithNewContacts += new ChatUsersHandler(startChatWithContacts);
                m_ContactAndGroupsListSection.StartNewChatWithASingleGroup += new ChatUsersAndGroupHandler(startChatWithAGroup);
                m_ContactAndGroupsListSection.PresentUserDetails += new ChatUserHandler(presentDetailsOfUser);
                m_ContactAndGroupsListSection.AddNewContactsToChat += new TreeNodesCSHandler(notifyThatUsersWasAddedToChat);
                
                m_ContactAndGroupsListSection.PopulateUserGroupsTrv(InstantMessagingController.Instance.m_Prefs.ChatUserGroups);
                // The form is disabled only when there is no live connection and no earlier
                // connection has ever succeeded. After one success, a later drop is handled by the
                // connection callbacks instead.
                if (!InstantMessagingController.m_IMIsConnected && !InstantMessagingController.m_IMConnectionOnTheFirstTimeSucceeded)
                    enabledRISChatForm(false, true);

                // While another modal dialog blocks the UI thread, a label is shown on the chat
                // form and removed again when the dialog closes.
                Application.EnterThreadModal +=  ApplicationEnterThreadModal;
                Application.LeaveThreadModal +=  ApplicationLeaveThreadModal;
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error(
                        $"RISChatController C'tor failed: {e.ToString()}");
            }
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("RISChatController C'tor end");
        }


        /// <summary>
        /// The singleton is created lazily on first access, without any lock. The getter is
        /// expected to be called from the UI thread only.
        /// </summary>
        private static RISChatController m_Instance = null;
        public static RISChatController Instance
        {
            get
            {
                // If the constructor failed part way, this partly built instance is kept and never
                // rebuilt.
                if (m_Instance == null)
                {
                    m_Instance = new RISChatController();
                }

                return m_Instance;
            }
        }

        public DialogResult ShowFormDialogInControl(Form formToShow, Control controlAsParent)
        {
            DialogResult dialogResult = DialogResult.Cancel;

            // A TopMost owner would cover the modal dialog, so TopMost is turned off while the
            // dialog is open and restored afterwards. The default result is Cancel.
            if (this.m_RISChatForm.TopMost)
            {
                this.m_RISChatForm.TopMost = false;

                dialogResult = formToShow.ShowDialog(controlAsParent);

                this.m_RISChatForm.TopMost = true;
            }
            else
            {
                dialogResult = formToShow.ShowDialog(controlAsParent);
            }

            return dialogResult;
        }

        /// <summary>
        /// Used for initial entrace of the thread to blocked state. modal open
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationEnterThreadModal(object sender, EventArgs e)
        {
            // Both modal handlers can run off the UI thread, so they marshal through the shell
            // view with a blocking Invoke and then run again on the UI thread.
            if (!RISShellView.getInstance().InvokeRequired)
            {
                m_RISChatForm.InsertEnterThreadModalLabel();
            }
            else
            {
                RISShellView.getInstance().Invoke(new Action(() => ApplicationEnterThreadModal(sender, e)));
            }
        }

        private void ApplicationLeaveThreadModal(object sender, EventArgs e)
        {
            if (!RISShellView.getInstance().InvokeRequired)
            {
                m_RISChatForm.RemoveEnterThreadModalLabel();
            }
            else
            {
                RISShellView.getInstance().Invoke(new Action(() => ApplicationLeaveThreadModal(sender, e)));
            }
        }
        //////////////////////////////////////////////    USER-PRESENCE-HANDLERS    ///////////////////////////////////////////////////////
        #region User chat state handlers
        /// <summary>
        /// Set the mute status on the form accroding to the current mute properties
        /// </summary>
        public bool Mute
        {
            set
            {
                this.m_RISChatForm.Mute = value;
            }
            get
            {
                return this.m_RISChatForm.Mute;
            }
        }

        /// <summary>
        /// Changes the full name from the users list to the conversation displayed in the screen
        /// </summary>
        /// <param name="ownerPersonKey">person we added to chat</param>
        /// <returns>name</returns>
        public string PersonKeyToFullName(long ownerPersonKey)
        {
            string toReturn = string.Empty;
            ApplicationUser lookupDS = new ApplicationUser();
            // get the DS from the data-store-loaded-object
            lookupDS = RISDataStore.getInstance().getLookupTable(lookupDS.DataSetName) as ApplicationUser;
            // Uses the cached ApplicationUser lookup table. An unknown key returns an empty
            // string, not null.
            ApplicationUser.PERSONRow toFormat = lookupDS.PERSON.FindByPERSON_KEY((decimal)ownerPersonKey);
            if (toFormat != null)
            {
                toReturn = toFormat.FIRST_NAME + " " + toFormat.LAST_NAME;
            }

            return toReturn;
        }

        /// <summary>
        /// Change the order of the chats in the groups control
        /// </summary>
        /// <param name="chatController">Arguments for eventHandling (user-states, and chat control)</param>
        private void replaceThisChatToBeTheFirst(SingleChatController chatController)
        {
            this.m_ChatContainerController.MakeThisChatFirst(chatController);
        }

        /// <summary>
        /// Used for presence-tooltip functionality on all the grid components to return the personKey state
        /// </summary>
        /// <param name="personKey">Person in grid to grid state change</param>
        /// <returns>person grid component state</returns>
        public Tuple<int, string/*status*/> FindStateAndStatusByPersonKey(long personKey)
        {
            // Known users with no entry in the presence dictionary are reported as Offline with an
            // empty status. Unknown keys, such as group keys, are reported as Unknown.
            int personState = (int)InstantMessageServices.Common.CommonVariables.State.Offline;
            string status = string.Empty;

            if (!m_ListOfUsers.Contains(personKey))
            {
                personState = (int)InstantMessageServices.Common.CommonVariables.State.Unknown;
            }
            else
            {
                if (m_DicOfOnlineUsersStatesAndStatus.ContainsKey(personKey))
                {
                    personState = (int)m_DicOfOnlineUsersStatesAndStatus[personKey].Item1;
                    status = m_DicOfOnlineUsersStatesAndStatus[personKey].Item2;
                }
            }

            return Tuple.Create(personState, status);
        }

        #endregion User chat state handlers
        /// <summary>
        /// customized RISContext with sitworklist object
        /// </summary>
        /// <param name="instantMessageData"></param>
        /// <returns></returns>
        private RISContext createContext(InstantMessage instantMessageData)
        {
            // SiteWorklist and its Person are dereferenced without checks, so a message header
            // must carry both. Patient may be null, in which case the permission level is left at
            // its default.
            var swl = instantMessageData.InstantMessageHeader.SiteWorklist;
            RISContext wlContext = new RISContext();
            if (swl.Patient != null && swl.Patient.PermissionLevel != null)
            {
                wlContext.PatientPermissionLevel = swl.Patient.PermissionLevel.Value;
            }

            wlContext.StatusKey = swl.StatusKey;
            // Each optional key is copied only when it has a value, so absent keys keep
            // RISContext's defaults rather than zero.
            if (swl.DictationKey.HasValue) wlContext.DictationKey = swl.DictationKey.Value;
            if (swl.LinkedId.HasValue) wlContext.LinkedID = swl.LinkedId.Value;
            if (swl.OrderKey.HasValue) wlContext.OrderID = swl.OrderKey.Value;
            wlContext.PatientPK = swl.PatientPersonKey;
            // The name is formatted as "Last, First". For example, LastName Smith with FirstName
            // Ann gives "Smith, Ann".
            wlContext.PatientFullName = instantMessageData.InstantMessageHeader.SiteWorklist.Person.LastName + ", " + instantMessageData.InstantMessageHeader.SiteWorklist.Person.FirstName;
            if (swl.PpsKey.HasValue) wlContext.PPSKEY = swl.PpsKey.Value;
            if (swl.MessageCrKey.HasValue) wlContext.CRMessageKey = swl.MessageCrKey.Value;
            if (swl.ReportKey.HasValue) wlContext.ReportKey = swl.ReportKey.Value;
            if (swl.RequestedProcedureId.HasValue) wlContext.RequestedProcID = swl.RequestedProcedureId.Value;

            wlContext.SiteWorklistKey = swl.SiteWorklistKey;

            if (swl.SpsId.HasValue) wlContext.SPSID = swl.SpsId.Value;
            return wlContext;
        }

        //For backward compatability
        public void LoadChatWindow()
        {
            // This may be called from any thread. Off the UI thread, it re-enters through the
            // form's Invoke.
            if (!m_RISChatForm.InvokeRequired)
            {
                m_RISChatForm.Show();
                m_RISChatForm.BringToFront();
                m_RISChatForm.Focus();
                // The state is set to Normal after Show, so a minimized form is restored. The load
                // handler is then replayed directly, followed by the visibility handler, so that
                // state is refreshed on every call.
                m_RISChatForm.WindowState = FormWindowState.Normal;

                m_RISChatForm.RISChatForm_Load(null, null);
                formBecameVisible(m_RISChatForm);
            }
            else
            {
                m_RISChatForm.Invoke(new Action(() => LoadChatWindow()));
            }
        }
    }
}
