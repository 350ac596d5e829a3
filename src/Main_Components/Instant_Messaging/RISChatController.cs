/*
 * Runs the chat window of the client as one shared controller. It builds the form, the contact
 * tree, the chat list and the conversation box, wires their events, and listens to the messaging
 * controller for messages, read receipts, participant changes, presence and connection changes.
 * Server work goes through invokeHubAsync, which logs a failure and returns false, and through
 * OData queries for chats, presence and older messages; handlers route control changes to the
 * shell view's UI thread with runOnUIThread. Expanding a chat makes it m_FocusedChatController,
 * and sending, adding, removing, renaming and leaving all act on that chat. Presence lives in
 * m_MyState, m_MyStatus and a per-user dictionary, while a timer moves an inactive user to away
 * and restarts a lost connection.
 */
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Controls.MultiSelect;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message;
using Velneto.LandeTor.UI.Properties;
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
using InstantMessageServices.Common;
using InstantMessageServices.Common.Enums;
using WPFBubblesChatControl;
using System.ComponentModel;
using System.Timers;
using InstantMessageServices.Models;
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
        /// <summary>
        /// The texts in this group, apart from the two format strings below, are translated once,
        /// when the singleton is built, so each field keeps the text of the language active at that
        /// moment.
        /// </summary>
        public string WAS_ADDED_BY_TRANSLATED = GUIIntercept.ApplyTranslation(" was added by ");
        /// <summary>
        /// string.Format fills {0} with the name of the one who made the change and {1} with the
        /// new administrator's name.
        /// </summary>
        public string APPOINTED_NEW_ADMIN_TO_CHAT = GUIIntercept.ApplyTranslation("{0} appointed {1} as the new group chat administrator");
        public string WAS_REMOVED_BY_TRANSLATED = GUIIntercept.ApplyTranslation(" was removed by ");
        public string LEFT_CONVERSATION_WAS_ADDED_BY_TRANSLATED = GUIIntercept.ApplyTranslation(" left the conversation");
        public string GROUP_NAME_WAS_CHANGED_TRANSLATED = GUIIntercept.ApplyTranslation(" changed the group name to : ");
        public string CLOSED_THE_CHAT_TRANSLATED = GUIIntercept.ApplyTranslation(" has removed all members and closed the chat");
        /// <summary>
        /// Kept untranslated here: callers translate at the point of use,
        /// string.Format(GUIIntercept.ApplyTranslation(...), name), so {0} survives translation and
        /// then gets the person's full name, usually from PersonKeyToFullName.
        /// </summary>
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
        /// Milliseconds for the idle timer: 600000 is ten minutes between idle checks, and
        /// timeIdleCheck also uses the same number as the inactivity after which an ONLINE user is
        /// set AWAY.
        /// </summary>
        private const uint IDLE_INTERVAL = 600000;
        /// <summary>
        /// 10000 (ten seconds): at a check, a user made AWAY by inactivity wakes only if his last
        /// input is more recent than this.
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
        /// <summary>
        /// Name of the char column added to the picker's users table; every row starts at 'N', and
        /// ShowMultiSelectPickerWindow sets 'Y' on the rows of the focused chat's participants.
        /// </summary>
        private const string SELECTED = "Selected";

        /// Multi select VIEW users ONLY to add as chat-participants extension
        DataView m_SelectedRecipients;
        /// <summary>
        /// The users table behind the picker, built by BroadcastMessageHelper with the SELECTED
        /// column added; DataSetStore_LookupTableChanged swaps in a freshly built table when the
        /// users lookup changes, so any marks in the old table are lost.
        /// </summary>
        DataTable m_dtApplicationUserForMultiSelect;
        /// <summary>
        /// Picker control and its form are built once in the constructor and reused for each
        /// new-chat, add-users and edit-participants dialog; ShowMultiSelectPickerWindow clears the
        /// previous selection at each showing.
        /// </summary>
        public MultiSelectControlExtended m_multiSelectControl = null;
        public MultiSelectForm m_multiSelectForm = null;

        //view only multi-select single (used on PickerForm only)
        public List<DataRow> m_selectedRowsControlSingle = new List<DataRow>();

        /// Presence statuses
        public string ONLINE_DEFAULT_STATUS_STR = GUIIntercept.ApplyTranslation("I am online");
        /// <summary>
        /// These default texts are what ChangeMyState puts in m_MyStatus when the user has no text
        /// of his own; a status equal to one of them counts as not written by the user, so it is
        /// swapped for the default of the new state.
        /// </summary>
        public string BUSY_DEFAULT_STATUS_STR = GUIIntercept.ApplyTranslation("I am busy");
        public string AWAY_DEFAULT_STATUS_STR = GUIIntercept.ApplyTranslation("I am away");
        /// <summary>
        /// State and status per person key; storeUserState and ChangeMyState write it under a lock
        /// on the dictionary itself, and FindStateAndStatusByPersonKey reads it for tooltips. Other
        /// users' Hidden, Unknown and UNAVAILABLE arrive here as Offline.
        /// </summary>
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
        /// <summary>
        /// Relative service path picked in the constructor from the data store URL: one value for a
        /// URL with "/localhost", another when the URL holds the service .asmx path; any other URL
        /// leaves it empty.
        /// </summary>
        private string CallPostFunction = string.Empty;

        /// Interceptor to connect with the InstantMessageHub
        private InstantMessagingController m_IMController = null;

        /// <summary>
        /// Runs timeIdleCheck away from the timer's thread; timer_Elapsed starts it only when it is
        /// not busy, so a check still running is not started again.
        /// </summary>
        private BackgroundWorker m_IdleCheckWorker;
        /// <summary>
        /// Fires every IDLE_INTERVAL ms on a thread-pool thread, as System.Timers.Timer does; Stop
        /// stops it and Dispose disposes it.
        /// </summary>
        private System.Timers.Timer m_IdelCheckTimer;
        /// <summary>
        /// Set when saveContactsInUserPreferences writes the contact tree into the preferences and
        /// saves them.
        /// </summary>
        private bool m_SaveContactsInUserPreferences = false;
        private bool m_SaveChatContainerInUserPreferences = false;

        /// <summary>
        /// Raised by showStateOfUser after another user's state reached the tree and the chats,
        /// with that user's full name and key; it is raised on the thread that delivered the
        /// change, not on the UI thread.
        /// </summary>
        public event ChatUserHandler UserStateChanged;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RISChatController"/> class.
        /// </summary>
        private RISChatController()
        {
            // The whole body runs in one try: an exception is logged and construction stops where
            // it happened, while Instance still stores and returns the object, so members assigned
            // after that point stay at their defaults.
            try
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("RISChatController C'tor start");
                
                //get the version from main web
                string url = ((Velneto.LandeTor.Datastore.WebReference.ServiceWse)(RISDataStore.getInstance())).Url;
               
                // A URL containing "/localhost" takes the first path; one containing
                // "/ws/service.asmx" in any letter case takes the second, because the test
                // upper-cases the URL first.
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

                // Goes into SentFromMachineName of every message made by createMessageOfChat.
                this.m_MachineName = EnvironmentHelper.GetFullComputerName();

                // The empty data set is replaced at once by the one the data store returns for the
                // logged-in user ID.
                this.m_dsAppUser = new ApplicationUser();

                this.m_dsAppUser = RISDataStore.getInstance().getUserDetailByUserID(UserContext.getInstance().userID);

                // The view level stays 0 unless the user row exists and has a value; createChat
                // compares each study's patient permission level with it and makes content
                // unreadable above it.
                if (m_dsAppUser.APPLICATION_USER.Rows.Count > 0 && m_dsAppUser.APPLICATION_USER[0] != null && !m_dsAppUser.APPLICATION_USER[0].IsPERMISSION_LEVEL_VIEWNull())
                {
                    this.m_UserPermissionLevelView =m_dsAppUser.APPLICATION_USER[0].PERMISSION_LEVEL_VIEW;
                }

                //integration controller to invoke chat-hub-communications
                this.m_IMController = InstantMessagingController.Instance;
                // Each handler added here is removed one by one in Dispose; a new subscription
                // needs its matching removal there, or the messaging controller's events keep this
                // object reachable.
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
                // Connection events: success runs onConnectedAsync, faults, closing and
                // reconnecting cover the form with the reconnecting notice, and StopApplication
                // saves the layout through Stop.
                m_IMController.StartConnectionFaulted += new EventHandler(startConnectionFaulted);
                m_IMController.StartConnectionSucceeded += new EventHandler(startConnectionSucceeded);
                m_IMController.StopApplication += Stop;
                m_IMController.ConnectionClosed += connectionClosed;
                m_IMController.ConnectionReconnecting += connectionReconnecting;
                // The messaging controller may have connected before these handlers existed, so
                // ConnectAsync catches up; it runs on the thread pool so the constructor doesn't
                // wait for the hub, and a failure there is only logged.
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
                // The timer only starts the background worker; the checks themselves, idle state
                // and reconnect, are in timeIdleCheck.
                this.m_IdleCheckWorker.DoWork += new DoWorkEventHandler(timeIdleCheck);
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
                // The form gets the stored splitter distances, location, size and mute flag, which
                // Stop writes back (any mute value other than "N" counts as muted). TopMost starts
                // off; ShowFormDialogInControl and showMsgBoxCSInRISChatForm lower it while their
                // dialogs are open.
                m_RISChatForm.TopMost = false;
                // Form events: the state drop-down to updateState, status editing, history, new
                // chat, becoming visible, and the workstation lock and unlock that drive the idle
                // state.
                m_RISChatForm.StateChanged += new EventHandler(updateState);
                m_RISChatForm.RefreshStatusBtnClicked += new RISChatFormHandler(refreshStatuses);
                m_RISChatForm.ShowHistoryFormClicked += new RISChatFormHandler(showHistory);
                m_RISChatForm.EditStatusFormClicked += new RISChatFormHandler(EditUserStatus);
                m_RISChatForm.NewChatWithContactClicked += new RISChatFormHandler(showAddContactForm);
                m_RISChatForm.FormBecameVisible += new RISChatFormHandler(formBecameVisible);
                m_RISChatForm.OSLocked += new RISChatFormHandler(windowsLocked);
                m_RISChatForm.OSUnlocked += new RISChatFormHandler(windowsUnlocked);
                m_RISChatForm.FormClosing += (a, b) =>
                {
                    this.m_RISChatForm.Hide();
                };

                //create the nav-bar
                m_NavBarExplorer = new ExplorerBarWork.ExplorerBar();
                // ItemSelected is bound by name through EventHelper; navBerItemSelected launches
                // the chosen action on the focused chat's study.
                m_RISChatForm.AddNavBarExplorer(m_NavBarExplorer);
                EventHelper.RegisterEvent(m_NavBarExplorer, "ItemSelected", new ExplorerBarWork.ExplorerBar.ItemSelectedEventHandler(navBerItemSelected));

                //create the place-holders we'll put all the chats into
                m_ChatContainerController = new ChatsContainerController();
                ChatContainer chatsContainer = m_ChatContainerController.GetChatContainer();

                //install them on the chat-controller
                m_RISChatForm.AddChatContainerControlToTab(chatsContainer);

                //create the bubble-chat
                m_BubblesConversationControl = new ChatWindow_WinformsHost();
                // These conversation control events all act on m_FocusedChatController: send,
                // rename, add users, refresh and leave. The show-previous event, bound by name,
                // loads older messages of the focused chat.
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
                // Nothing can be typed or added until a chat is expanded: syncChatExpanding lets
                // the chat enable what fits it, and syncChatCollapsing turns it all off again.
                m_ConversationBoxController.EnableChatBox(false, false, false, false);
                m_ConversationBoxController.EnableAddUserToChat(false);

                //subscripe chat-container events
                m_ChatContainerController.ChatTypeChanged += new ChatControllerHandler(updateMenuItemsWhenChatTypeChanged);
                // Expanding and collapsing in the chat list keep m_FocusedChatController in step
                // with the open chat; the other events come from the chat headers' menus.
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
                // Loads the nav bar items of the screen named by m_NavBarName from the GUI screen
                // details lookup.
                this.m_NavBarExplorer.LoadFromDS(this.m_NavBarName);

                // get users name from the system configuration DS
                ApplicationUser lookupDS2 = new ApplicationUser();
                // get the DS from the data-store-loaded-object
                lookupDS2 = (ApplicationUser)RISDataStore.getInstance().getLookupTable(lookupDS2.DataSetName);
                // Person keys of all application users; a key missing here counts as having no
                // account: Unknown state, no details and no chat with it.
                this.m_ListOfUsers = lookupDS2.APPLICATION_USER.AsEnumerable().Select(x => Convert.ToInt64(x["PERSON_KEY"])).ToList();

                m_dtApplicationUserForMultiSelect = BroadcastMessageHelper.BuildAvailableApplicationUsersTable();
                m_multiSelectControl = new MultiSelectControlExtended();

                m_multiSelectControl.AddHelpText(BroadcastMessageHelper.HelpTextPersonKeyVSResourceID);
                // The SELECTED column goes into the table before it becomes the data source, with
                // "N" as the default of every row.
                DataColumn isSelectedDataColumn = new DataColumn(SELECTED, typeof(char));
                isSelectedDataColumn.DefaultValue = "N";
                m_dtApplicationUserForMultiSelect.Columns.Add(isSelectedDataColumn);

                m_multiSelectControl.DataSource = m_dtApplicationUserForMultiSelect;
                m_multiSelectControl.DisplayMember = "Name";
                // Rows are shown by Name and keyed by RESOURCE_ID_KEY, while chats need
                // PERSON_KEY, which ShowMultiSelectPickerWindow reads from the selected rows.
                m_multiSelectControl.ValueMember = "RESOURCE_ID_KEY";
                m_multiSelectForm = new MultiSelectFormExtended(m_multiSelectControl);

                m_multiSelectControl.FilterColumnByContainsByDefault();
                // The picker shows only these four columns, with translated headers.
                m_multiSelectControl.ManageColumns(new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("Name", GUIIntercept.ApplyTranslation("Name"))
                , new KeyValuePair<string, string>("Role", GUIIntercept.ApplyTranslation("Role"))
                , new KeyValuePair<string, string>("RESOURCE_ID", GUIIntercept.ApplyTranslation("ID"))
                , new KeyValuePair<string, string>("Work Location", GUIIntercept.ApplyTranslation("Work Location"))});

                // Subscribe to DS LookupTableChanged to suppurt refresh by Admin when RIS client is opened
                RISDataStore.getInstance().LookupTableChanged += new RISDataStore.LookupTableChangedHandler(DataSetStore_LookupTableChanged);

                // A preferences change made elsewhere reaches the form's mute toggle through
                // UserPreferencesUpdatedGlobalEventHandler.
                GlobalEventHandler.getInstance().Subscribe("DoPreferencesUpdated", UserPreferencesUpdatedGlobalEventHandler);

 
                // Contact tree events: starting a chat with chosen contacts or with a whole group,
                // showing user details and adding chosen nodes to the focused chat.
                m_ContactAndGroupsListSection.SaveContactsInUserPreferences += new ContactAndGroupControlHandler(saveContactsInUserPreferences);
                m_ContactAndGroupsListSection.StartChatWithNewContacts += new ChatUsersHandler(startChatWithContacts);
                m_ContactAndGroupsListSection.StartNewChatWithASingleGroup += new ChatUsersAndGroupHandler(startChatWithAGroup);
                m_ContactAndGroupsListSection.PresentUserDetails += new ChatUserHandler(presentDetailsOfUser);
                m_ContactAndGroupsListSection.AddNewContactsToChat += new TreeNodesCSHandler(notifyThatUsersWasAddedToChat);
                
                // The contact groups are rebuilt from the XML kept in the preferences, the XML
                // that ContactsToXml produces when they are saved.
                m_ContactAndGroupsListSection.PopulateUserGroupsTrv(InstantMessagingController.Instance.m_Prefs.ChatUserGroups);
                // With no live connection and no earlier success, the form starts covered by the
                // first-time connecting notice.
                if (!InstantMessagingController.m_IMIsConnected && !InstantMessagingController.m_IMConnectionOnTheFirstTimeSucceeded)
                    enabledRISChatForm(false, true);

                // m_ThreadModalEventsRegistered starts true, which matches this subscription, so
                // later Unregister and Register calls pair up.
                Application.EnterThreadModal +=  ApplicationEnterThreadModal;
                Application.LeaveThreadModal +=  ApplicationLeaveThreadModal;
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error(
                        $"RISChatController C'tor failed: {e.ToString()}");
            }
            // Logged even after a failure caught above.
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("RISChatController C'tor end");
        }


        private static RISChatController m_Instance = null;
        /// <summary>
        /// The constructor is private, so this is the way to the controller: the first read builds
        /// it, with its form, timer and hub subscriptions, on the calling thread, and every later
        /// read returns that same object.
        /// </summary>
        public static RISChatController Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new RISChatController();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// A TopMost chat form is lowered while the dialog is open so the dialog isn't hidden
        /// behind it, and raised again after; a form that isn't TopMost is left as it is. The
        /// dialog's own result is returned.
        /// </summary>
        public DialogResult ShowFormDialogInControl(Form formToShow, Control controlAsParent)
        {
            DialogResult dialogResult = DialogResult.Cancel;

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
            // Application.EnterThreadModal fires when a modal dialog opens; the label belongs on
            // the UI thread, so a call from another thread is passed through the shell view's
            // Invoke and runs this method again there.
            if (!RISShellView.getInstance().InvokeRequired)
            {
                m_RISChatForm.InsertEnterThreadModalLabel();
            }
            else
            {
                RISShellView.getInstance().Invoke(new Action(() => ApplicationEnterThreadModal(sender, e)));
            }
        }

        /// <summary>
        /// Mirror of ApplicationEnterThreadModal: the label goes away when the modal dialog closes.
        /// </summary>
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
            // The value lives on the form; playDing reads it to skip the sound and Stop saves it
            // as "Y" or "N".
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
            // The PERSON table of the users lookup is searched by primary key, the key cast to
            // decimal; an unknown key gives an empty string. Example: first name A and last name B
            // give "A B".
            string toReturn = string.Empty;
            ApplicationUser lookupDS = new ApplicationUser();
            // get the DS from the data-store-loaded-object
            lookupDS = RISDataStore.getInstance().getLookupTable(lookupDS.DataSetName) as ApplicationUser;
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
            // Called for each new message, sent message and participant change, so the most active
            // chat sits on top.
            this.m_ChatContainerController.MakeThisChatFirst(chatController);
        }

        /// <summary>
        /// Used for presence-tooltip functionality on all the grid components to return the personKey state
        /// </summary>
        /// <param name="personKey">Person in grid to grid state change</param>
        /// <returns>person grid component state</returns>
        public Tuple<int, string/*status*/> FindStateAndStatusByPersonKey(long personKey)
        {
            // Three outcomes: a key not in m_ListOfUsers is Unknown; a known user with no entry in
            // the state dictionary is Offline with an empty status; otherwise the stored state and
            // status. The state goes out as the enum's int value.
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
            // Precondition: the header's SiteWorklist and its Person must be present; createChat
            // calls this only then.
            var swl = instantMessageData.InstantMessageHeader.SiteWorklist;
            RISContext wlContext = new RISContext();
            // Without a patient or a level the context keeps its default level; createChat
            // compares this level with the user's view level.
            if (swl.Patient != null && swl.Patient.PermissionLevel != null)
            {
                wlContext.PatientPermissionLevel = swl.Patient.PermissionLevel.Value;
            }

            wlContext.StatusKey = swl.StatusKey;
            // Optional keys are copied only when they have a value, so the context keeps its
            // defaults for the rest.
            if (swl.DictationKey.HasValue) wlContext.DictationKey = swl.DictationKey.Value;
            if (swl.LinkedId.HasValue) wlContext.LinkedID = swl.LinkedId.Value;
            if (swl.OrderKey.HasValue) wlContext.OrderID = swl.OrderKey.Value;
            wlContext.PatientPK = swl.PatientPersonKey;
            // The patient name is "Last, First": last name B and first name A give "B, A".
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
            // Show, focus and restore run on the form's thread; from another thread the method
            // calls itself through Invoke. RISChatForm_Load is called by hand with null arguments,
            // and formBecameVisible then refreshes presence and marks the focused chat read.
            if (!m_RISChatForm.InvokeRequired)
            {
                m_RISChatForm.Show();
                m_RISChatForm.BringToFront();
                m_RISChatForm.Focus();
                m_RISChatForm.WindowState = FormWindowState.Normal;

                m_RISChatForm.RISChatForm_Load(null, null);
                formBecameVisible(m_RISChatForm);
            }
            else
            {
                m_RISChatForm.Invoke(new Action(() => LoadChatWindow()));
            }
        }

        #region Connection to the instant messaging server
        /// <summary>
        /// True while the chat form is opened for the first time since it was closed, so the
        /// focused conversation is shown from its end.
        /// </summary>
        public static bool m_OpenChatFormLikeFirstTime = true;

        /// <summary>
        /// The current user's presence as the other users see it, and the state to go back to
        /// after an idle or locked time.
        /// </summary>
        private CommonVariables.State m_MyState = CommonVariables.State.ONLINE;
        private string m_MyStatus = string.Empty;
        private CommonVariables.State m_StateBeforeIdle = CommonVariables.State.ONLINE;
        /// <summary>
        /// True while the user was moved away by inactivity, a lock or hiding; m_StateBeforeIdle is
        /// saved only when this turns from false to true, so a second lock keeps the first saved
        /// state.
        /// </summary>
        private bool m_IsIdle = false;
        /// <summary>
        /// Whether the thread-modal handlers are subscribed, so a second unsubscribe or subscribe
        /// is skipped.
        /// </summary>
        private bool m_ThreadModalEventsRegistered = true;
        /// <summary>
        /// Chat instance IDs with a load of older messages running; loadPreviousMessagesAsync adds
        /// and removes them under a lock on this set, so a chat doesn't get a second load while one
        /// runs.
        /// </summary>
        private readonly HashSet<string> m_ChatsLoadingPreviousMessages = new HashSet<string>();

        /// <summary>
        /// Id of a one-to-one chat without a study: the same for both users, whoever starts it.
        /// For example, keys 455 and 1207 give "455_1207" in either order.
        /// </summary>
        public static string TwoKeysToChatId(long firstPersonKey, long secondPersonKey)
        {
            return string.Format("{0}_{1}", Math.Min(firstPersonKey, secondPersonKey), Math.Max(firstPersonKey, secondPersonKey));
        }

        /// <summary>
        /// Catches up with a connection that the messaging controller made before the chat
        /// subscribed to its events.
        /// </summary>
        private async Task ConnectAsync()
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("ConnectAsync start");
            // Handles only a connection the messaging controller made before this controller
            // subscribed, and only if no connection was handled yet; later connections come
            // through startConnectionSucceeded.
            if (InstantMessagingController.m_IMConnectionOnTheFirstTimeSucceeded && !m_IsConnectedBefore)
            {
                await onConnectedAsync();
            }
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("ConnectAsync end");
        }

        private void startConnectionSucceeded(object sender, EventArgs e)
        {
            // The event handler returns at once; the hub and OData work of onConnectedAsync runs
            // on the thread pool, and a failure is only logged.
            Task.Run(async () =>
            {
                try
                {
                    await onConnectedAsync();
                }
                catch (Exception ex)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"startConnectionSucceeded failed: {ex.ToString()}");
                }
            });
        }

        /// <summary>
        /// After each successful start: the form is enabled, the presence of every user is read,
        /// the user's own state is announced and, after a reconnect, the messages missed while
        /// disconnected are fetched.
        /// </summary>
        private async Task onConnectedAsync()
        {
            // The stopwatch, started by the first fault or close, gives the logged downtime; Reset
            // makes the next outage count from zero.
            m_serverDownTimeWatch.Stop();
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug($"Connected to the IM server. Down time: {m_serverDownTimeWatch.ElapsedMilliseconds} ms");
            m_serverDownTimeWatch.Reset();
            // Read before the flag is set: false on the first connection, true on each later one,
            // which decides below whether missed messages are fetched.
            bool reconnected = m_IsConnectedBefore;
            m_IsConnectedBefore = true;
            enabledRISChatForm(true, false);
            // Presence of all users is loaded before the user's own state goes out, so the trees
            // are filled once the connection is back.
            await loadUsersStatesAsync();
            // The state kept locally is announced again, so a state or status chosen while the hub
            // was unreachable, which ChangeMyState kept though its call failed, reaches the other
            // users now.
            await invokeHubAsync("ChangeState", (int)m_MyState, m_MyStatus);
            runOnUIThread(() =>
            {
                m_RISChatForm.EnableEditStatusButton();
                // Hidden, Offline and any other state leave the form's state button as it was.
                if (m_MyState == CommonVariables.State.ONLINE || m_MyState == CommonVariables.State.AWAY || m_MyState == CommonVariables.State.BUSY)
                {
                    m_RISChatForm.UpdateMyState(m_MyState.ToString());
                    m_RISChatForm.UpdateStatusToolTip(m_MyStatus);
                }
            });
            if (reconnected)
            {
                // Chats catch up one after another, each awaited; loadMissedMessagesAsync logs its
                // own failure, so one failing chat doesn't stop the rest.
                foreach (SingleChatController chat in m_ChatContainerController.ChatsList)
                {
                    await loadMissedMessagesAsync(chat);
                }
            }
        }

        private void startConnectionFaulted(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("Connection to the IM server faulted");
            // Only the first of several faults starts the stopwatch, so downtime counts from the
            // first failure.
            if (!m_serverDownTimeWatch.IsRunning)
            {
                m_serverDownTimeWatch.Start();
            }
            enabledRISChatForm(false, false);
        }

        private void connectionClosed(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("Connection to the IM server closed");
            if (!m_serverDownTimeWatch.IsRunning)
            {
                m_serverDownTimeWatch.Start();
            }
            // While the client is exiting, the form is not covered with the reconnecting notice.
            if (!m_IMController.m_IsRISExiting)
            {
                enabledRISChatForm(false, false);
            }
        }

        private void connectionReconnecting(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("Connection to the IM server is reconnecting");
            // The stopwatch is left alone here; it keeps running if a fault or close already
            // started it.
            enabledRISChatForm(false, false);
        }

        /// <summary>
        /// Enables the form, or covers it with the reconnecting notice. The first time (before
        /// any connection) the notice reads "Connecting...".
        /// </summary>
        private void enabledRISChatForm(bool enable, bool firstTime)
        {
            // Runs on the UI thread. SetServerIsAvailable is called only on a real change, while
            // the reconnecting text is set on every disabling call, following firstTime each time.
            runOnUIThread(() =>
            {
                if (enable)
                {
                    if (!m_RISChatForm.ServerIsAvailable)
                    {
                        m_RISChatForm.SetServerIsAvailable(true);
                    }
                }
                else
                {
                    if (m_RISChatForm.ServerIsAvailable)
                    {
                        m_RISChatForm.SetServerIsAvailable(false);
                    }
                    m_RISChatForm.SetServerReconnectingText(firstTime);
                }
            });
        }

        /// <summary>
        /// Tells the user that the chat is connecting, and shows the current state.
        /// </summary>
        public void InformUserConnecting()
        {
            // Not connected: the notice reads as a first connection only while no connection has
            // ever succeeded.
            if (!InstantMessagingController.m_IMIsConnected)
            {
                enabledRISChatForm(false, !InstantMessagingController.m_IMConnectionOnTheFirstTimeSucceeded);
            }
            else
            {
                enabledRISChatForm(true, false);
            }
            runOnUIThread(() =>
            {
                // Only AWAY and BUSY are shown as they are; every other state, Hidden and Offline
                // included, shows as ONLINE.
                m_RISChatForm.UpdateMyState(m_MyState == CommonVariables.State.AWAY || m_MyState == CommonVariables.State.BUSY ? m_MyState.ToString() : CommonVariables.State.ONLINE.ToString());
                m_RISChatForm.UpdateNumberOfNewMessages(m_ChatContainerController.NumberOfUnreadChats);
            });
        }

        /// <summary>
        /// Called when the RIS client exits or logs out: the layout of the form and the contacts
        /// are kept in the user preferences (saved by the caller), and the connection is closed.
        /// </summary>
        private void Stop(object sender, EventArgs e)
        {
            // Any error is caught and logged, so nothing is thrown back to the code that raised
            // StopApplication.
            try
            {
                // Form values are read on the UI thread and stored in m_Prefs as strings, the same
                // strings the constructor parses when the form is built next time; saving the
                // preferences is left to the caller.
                runOnUIThread(() =>
                {
                    // Fills m_strSplittersLocation, m_FormLocation and m_FormClientSize, so it
                    // must run before they are read below.
                    m_RISChatForm.updateVariablesForSavingUserPreference();
                    m_IMController.m_Prefs.SplittersDistance = m_RISChatForm.m_strSplittersLocation;
                    m_IMController.m_Prefs.RISChatFormLocationX = m_RISChatForm.m_FormLocation.X.ToString();
                    m_IMController.m_Prefs.RISChatFormLocationY = m_RISChatForm.m_FormLocation.Y.ToString();
                    m_IMController.m_Prefs.RISChatFormSizeWidth = m_RISChatForm.m_FormClientSize.Width.ToString();
                    m_IMController.m_Prefs.RISChatFormSizeHeight = m_RISChatForm.m_FormClientSize.Height.ToString();
                    m_IMController.m_Prefs.IsMute = Mute ? "Y" : "N";
                    m_IMController.m_Prefs.ChatUserGroups = m_ContactAndGroupsListSection.ContactsToXml();
                });
                // The timer stops so no later tick starts a reconnect thread; the connection is
                // closed only if it is up.
                m_IdelCheckTimer.Stop();
                if (InstantMessagingController.m_IMIsConnected)
                {
                    m_IMController.stopConnection();
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"Stop failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Doesn't throw: with no hub proxy, or on any exception from the call, it logs and returns
        /// false. Callers that care, like message sending, act on false; the "var notUsed" callers
        /// start it and go on without waiting.
        /// </summary>
        private async Task<bool> invokeHubAsync(string method, params object[] args)
        {
            try
            {
                if (m_IMController.HubProxy == null)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"Hub call {method} skipped: there is no connection");
                    return false;
                }
                // The server method is chosen by this string, with the arguments passed as they
                // are.
                await m_IMController.HubProxy.Invoke(method, args);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"Hub call {method} failed: {ex.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Runs the action on the UI thread, waiting for it.
        /// </summary>
        private void runOnUIThread(Action action)
        {
            // Control.Invoke waits for the action, so values it assigns to captured locals are set
            // when this returns, which markChatAsRead and arrivedFromOthers rely on; an exception
            // inside the action comes back to the caller.
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().Invoke(action);
            }
            else
            {
                action();
            }
        }
        #endregion Connection to the instant messaging server

        #region Presence
        /// <summary>
        /// Reads the presence of every user from the server and shows it in the trees.
        /// </summary>
        private async Task loadUsersStatesAsync()
        {
            try
            {
                // All RisUserState entries come in one query; each is stored through
                // storeUserState, and the trees are redrawn once after all of them.
                IEnumerable<RisUserState> states = await m_IMController.OdataClient.For<RisUserState>().FindEntriesAsync();
                foreach (RisUserState state in states)
                {
                    storeUserState(state);
                }
                refreshStatesInTrees();
            }
            catch (Exception ex)
            {
                // On failure nothing is redrawn and the dictionary keeps what it had.
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"loadUsersStatesAsync failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Keeps a user's state. Others who hide themselves are shown as offline.
        /// </summary>
        private CommonVariables.State storeUserState(RisUserState userState)
        {
            CommonVariables.State state = (CommonVariables.State)userState.UserState;
            // The user's own Hidden is kept so his session shows it; for other users Hidden,
            // Unknown and UNAVAILABLE all become Offline, so another user who hides appears
            // Offline here.
            if (userState.UserPersonKey != m_CurrentUserPersonKey && (state == CommonVariables.State.Hidden || state == CommonVariables.State.Unknown || state == CommonVariables.State.UNAVAILABLE))
            {
                state = CommonVariables.State.Offline;
            }
            // Locked because hub events, the UI and the idle worker all write this dictionary.
            lock (m_DicOfOnlineUsersStatesAndStatus)
            {
                // A missing status is stored as an empty string rather than null.
                m_DicOfOnlineUsersStatesAndStatus[userState.UserPersonKey] = Tuple.Create(state, userState.UserStatus ?? string.Empty);
            }
            return state;
        }

        private void refreshStatesInTrees()
        {
            runOnUIThread(() =>
            {
                m_ContactAndGroupsListSection.SyncUserStateList();
                foreach (SingleChatController chat in m_ChatContainerController.ChatsList)
                {
                    chat.SyncUsersStates();
                }
            });
        }

        private void updateUserStateHandler(RisUserState userState)
        {
            try
            {
                // The state is stored first, already mapped by storeUserState, and that mapped
                // value is what the rest of the method uses.
                CommonVariables.State state = storeUserState(userState);
                // The user's own key means a state set in another session of the same user; this
                // session adopts it without a hub call of its own.
                if (userState.UserPersonKey == m_CurrentUserPersonKey)
                {
                    // Changed in another session of the same user.
                    m_MyState = state;
                    m_MyStatus = userState.UserStatus ?? string.Empty;
                    if (state == CommonVariables.State.ONLINE || state == CommonVariables.State.AWAY || state == CommonVariables.State.BUSY)
                    {
                        runOnUIThread(() =>
                        {
                            m_RISChatForm.UpdateMyState(state.ToString());
                            m_RISChatForm.UpdateStatusToolTip(m_MyStatus);
                        });
                    }
                    return;
                }
                showStateOfUser(userState.UserPersonKey, state, userState.UserStatus ?? string.Empty);
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"updateUserStateHandler failed: {ex.ToString()}");
            }
        }

        private void userDisconnectedHandler(RisUserState userState)
        {
            // The current user's own disconnect doesn't make him Offline here.
            if (userState.UserPersonKey == m_CurrentUserPersonKey)
            {
                return;
            }
            // The received object is set to Offline and handed to the normal path, so storage,
            // trees and UserStateChanged follow as for any other change.
            userState.UserState = (int)CommonVariables.State.Offline;
            updateUserStateHandler(userState);
        }

        private void showStateOfUser(long personKey, CommonVariables.State state, string status)
        {
            runOnUIThread(() =>
            {
                // The contact tree gets every change; a chat gets it only when the user is one of
                // its participants.
                m_ContactAndGroupsListSection.ChangeStateOfNode(personKey, (int)state, status);
                foreach (SingleChatController chat in m_ChatContainerController.ChatsList)
                {
                    if (chat.m_DicOfColorsAndContacts != null && chat.m_DicOfColorsAndContacts.Keys.Any(u => u.UserKey == personKey))
                    {
                        chat.ChangeStateOfNode(personKey, (int)state, status);
                    }
                }
            });
            UserStateChanged?.Invoke(new ChatUser(PersonKeyToFullName(personKey), personKey));
        }

        /// <summary>
        /// Sets the current user's presence and tells the other users. Online, away and busy
        /// come with their default status text unless the user wrote one.
        /// </summary>
        public void ChangeMyState(CommonVariables.State newState)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("ChangeMyState to " + newState);
            // Going Hidden while not idle saves the state to return to, as windowsLocked does for
            // AWAY; WakeFromIdleState restores it later.
            if (newState == CommonVariables.State.Hidden && m_MyState != CommonVariables.State.Hidden && !m_IsIdle)
            {
                // Hidden while the workstation is locked; WakeFromIdleState brings this state back.
                m_StateBeforeIdle = m_MyState;
                m_IsIdle = true;
            }
            if (m_MyStatus.IsNullEmptyOrSpaces() || m_MyStatus == ONLINE_DEFAULT_STATUS_STR || m_MyStatus == AWAY_DEFAULT_STATUS_STR || m_MyStatus == BUSY_DEFAULT_STATUS_STR)
            {
                switch (newState)
                {
                    case CommonVariables.State.ONLINE: m_MyStatus = ONLINE_DEFAULT_STATUS_STR; break;
                    case CommonVariables.State.AWAY: m_MyStatus = AWAY_DEFAULT_STATUS_STR; break;
                    case CommonVariables.State.BUSY: m_MyStatus = BUSY_DEFAULT_STATUS_STR; break;
                }
            }
            m_MyState = newState;
            // The own entry is written before the hub call, so local tooltips show the new state
            // even when the call fails.
            lock (m_DicOfOnlineUsersStatesAndStatus)
            {
                m_DicOfOnlineUsersStatesAndStatus[m_CurrentUserPersonKey] = Tuple.Create(newState, m_MyStatus);
            }
            if (newState == CommonVariables.State.ONLINE || newState == CommonVariables.State.AWAY || newState == CommonVariables.State.BUSY)
            {
                runOnUIThread(() =>
                {
                    m_RISChatForm.UpdateMyState(newState.ToString());
                    m_RISChatForm.UpdateStatusToolTip(m_MyStatus);
                });
            }
            // Started and not awaited; a failure is logged in invokeHubAsync, and onConnectedAsync
            // sends m_MyState again on the next connection.
            var notUsed = invokeHubAsync("ChangeState", (int)newState, m_MyStatus);
        }

        /// <summary>
        /// The state picked in the form's drop-down.
        /// </summary>
        private void updateState(object sender, EventArgs e)
        {
            // Only a ToolStrip item click carries the chosen text; other event args are ignored.
            ToolStripItemClickedEventArgs clicked = e as ToolStripItemClickedEventArgs;
            if (clicked == null || clicked.ClickedItem == null)
            {
                return;
            }
            // The item's text is compared with each translated state name, so menu texts and
            // translations must match; a click on any other item changes nothing.
            foreach (CommonVariables.State state in new[] { CommonVariables.State.ONLINE, CommonVariables.State.AWAY, CommonVariables.State.BUSY })
            {
                if (clicked.ClickedItem.Text == GUIIntercept.ApplyTranslation(state.ToString()))
                {
                    // The idle flag is cleared first: a state picked by hand is not one
                    // WakeFromIdleState should later undo.
                    m_IsIdle = false;
                    ChangeMyState(state);
                    m_RISChatForm.StateWasChangedTooltip(state.ToString(), m_MyStatus);
                    return;
                }
            }
        }

        /// <summary>
        /// Lets the user write the status text the other users see.
        /// </summary>
        private void EditUserStatus(RISChatForm form)
        {
            // The generic rename form serves as a status editor, prefilled with the current
            // status.
            using (Velneto.LandeTor.r2Common.Forms.GenericRenameForm statusForm = new Velneto.LandeTor.r2Common.Forms.GenericRenameForm("Status:", m_MyStatus))
            {
                statusForm.Text = GUIIntercept.ApplyTranslation("Edit status");
                UnregisterToThreadModalEvents();
                DialogResult result = ShowFormDialogInControl(statusForm, form);
                RegisterToThreadModalEvents();
                if (result == DialogResult.OK)
                {
                    // The text is trimmed; an empty result is refilled by ChangeMyState with the
                    // default of an ONLINE, AWAY or BUSY state. The same state is sent again so
                    // the other users get the new text.
                    m_MyStatus = statusForm.SelectedText.Trim();
                    ChangeMyState(m_MyState);
                    form.StateWasChangedTooltip(m_MyState.ToString(), m_MyStatus);
                }
            }
        }

        private void windowsLocked(RISChatForm form)
        {
            if (!m_IsIdle)
            {
                // If already idle, the earlier saved state is kept. Example: BUSY, then lock,
                // gives AWAY; unlock gives BUSY back.
                m_StateBeforeIdle = m_MyState;
                m_IsIdle = true;
            }
            ChangeMyState(CommonVariables.State.AWAY);
        }

        private void windowsUnlocked(RISChatForm form)
        {
            WakeFromIdleState();
        }

        /// <summary>
        /// Back from an idle, locked or hidden time: the state from before it is restored.
        /// </summary>
        public void WakeFromIdleState()
        {
            // Runs when idle, or when the state is Hidden even without the idle flag. A saved
            // Hidden comes back as ONLINE: saved BUSY returns BUSY, saved Hidden returns ONLINE.
            if (m_IsIdle || m_MyState == CommonVariables.State.Hidden)
            {
                m_IsIdle = false;
                ChangeMyState(m_StateBeforeIdle == CommonVariables.State.Hidden ? CommonVariables.State.ONLINE : m_StateBeforeIdle);
            }
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread; a check that is still running isn't started a
            // second time.
            if (!m_IdleCheckWorker.IsBusy)
            {
                m_IdleCheckWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Every idle interval: a user without input for that long goes away, and a connection
        /// that is down with no retry running gets a retry thread.
        /// </summary>
        private void timeIdleCheck(object sender, DoWorkEventArgs e)
        {
            try
            {
                // A reconnect thread starts only while disconnected, with no reconnect running and
                // the client not exiting; the flag is set before the thread starts so the next
                // tick doesn't add another.
                if (!InstantMessagingController.m_IMIsConnected && !InstantMessagingController.m_reconnectInProgress && !m_IMController.m_IsRISExiting)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("The IM server is not connected - start trying to connect");
                    InstantMessagingController.m_reconnectInProgress = true;
                    m_IMController.tryToConnectThread = new Thread(m_IMController.tryToConnect);
                    m_IMController.tryToConnectThread.Start();
                }
                uint idleTime = 0;
                try
                {
                    // The idle time is compared with the same numbers used as intervals, 600000
                    // and 10000.
                    idleTime = IdleTimeFinder.GetIdleTime();
                }
                catch (Exception)
                {
                    // No input information on this system: the user counts as active.
                    idleTime = 0;
                }
                // Only ONLINE users go AWAY for inactivity; BUSY, a hand-picked AWAY and Hidden
                // are left alone.
                if (idleTime >= IDLE_INTERVAL && m_MyState == CommonVariables.State.ONLINE && !m_IsIdle)
                {
                    m_StateBeforeIdle = m_MyState;
                    m_IsIdle = true;
                    ChangeMyState(CommonVariables.State.AWAY);
                }
                else if (m_IsIdle && idleTime < CHECK_ACTIVITY_INTERVAL && m_MyState == CommonVariables.State.AWAY)
                {
                    // Wakes only a user whom inactivity or a lock made AWAY, and only when input
                    // came within 10000 of this check; since checks come every 600000, waking
                    // otherwise waits for an unlock or a later tick.
                    WakeFromIdleState();
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"timeIdleCheck failed: {ex.ToString()}");
            }
        }
        #endregion Presence

        #region Form and dialogs
        public void showMsgBoxCSInRISChatForm(string message)
        {
            // The box shows on the UI thread, owned by the chat form when it is visible, else by
            // the shell view. TopMost is lowered for the box and put back as it was, and the
            // thread-modal label is kept away while the box is open.
            runOnUIThread(() =>
            {
                UnregisterToThreadModalEvents();
                bool topMost = m_RISChatForm.TopMost;
                m_RISChatForm.TopMost = false;
                MessageBoxCS.Show(m_RISChatForm.Visible ? (IWin32Window)m_RISChatForm : RISShellView.getInstance(), message);
                m_RISChatForm.TopMost = topMost;
                RegisterToThreadModalEvents();
            });
        }

        /// <summary>
        /// The chat's own dialogs are modal too; while they are open the "chat is disabled" label
        /// is not wanted, so the thread-modal events are left while they show.
        /// </summary>
        public void UnregisterToThreadModalEvents()
        {
            // Pairs with RegisterToThreadModalEvents around each of the chat's own dialogs; the
            // flag makes a repeated call do nothing.
            if (m_ThreadModalEventsRegistered)
            {
                Application.EnterThreadModal -= ApplicationEnterThreadModal;
                Application.LeaveThreadModal -= ApplicationLeaveThreadModal;
                m_ThreadModalEventsRegistered = false;
            }
        }

        public void RegisterToThreadModalEvents()
        {
            if (!m_ThreadModalEventsRegistered)
            {
                Application.EnterThreadModal += ApplicationEnterThreadModal;
                Application.LeaveThreadModal += ApplicationLeaveThreadModal;
                m_ThreadModalEventsRegistered = true;
            }
        }

        private void formBecameVisible(RISChatForm form)
        {
            // Presence is redrawn first; an open focused chat is then marked read and its earlier
            // messages shown, since messages that arrived while the form was hidden left it
            // unread.
            refreshStatesInTrees();
            if (m_FocusedChatController != null && m_FocusedChatController.Expanded)
            {
                markChatAsRead(m_FocusedChatController);
                DisplayPreviousMessagesOfCurrentFocusedChat();
            }
            m_RISChatForm.UpdateNumberOfNewMessages(m_ChatContainerController.NumberOfUnreadChats);
        }

        private void showHistory(RISChatForm form)
        {
            // The history form is wrapped like the chat's other dialogs, so the modal label
            // doesn't appear over it.
            UnregisterToThreadModalEvents();
            form.ShowHistoryForm();
            RegisterToThreadModalEvents();
        }

        /// <summary>
        /// "New chat": the users picked start a chat (one user a private chat, more a group chat).
        /// </summary>
        private void showAddContactForm(RISChatForm form)
        {
            // Null means the picker was cancelled; an empty list still reaches
            // startChatWithContacts, which then asks the user to pick someone.
            List<ChatUser> users = ShowMultiSelectPickerWindow(false);
            if (users != null)
            {
                startChatWithContacts(users);
            }
        }

        /// <summary>
        /// Shows the user picker; with markFocusedChatParticipants the participants of the focused
        /// chat come checked. Returns the users checked, or null when cancelled.
        /// </summary>
        public List<ChatUser> ShowMultiSelectPickerWindow(bool markFocusedChatParticipants)
        {
            // Marks from the previous showing are cleared first.
            m_multiSelectControl.ClearSelection();
            if (markFocusedChatParticipants && m_FocusedChatController != null)
            {
                // Participants are matched by person key; their rows get 'Y' in SELECTED before
                // the dialog shows.
                HashSet<long> participants = new HashSet<long>(m_FocusedChatController.m_DicOfColorsAndContacts.Keys.Select(u => u.UserKey));
                foreach (DataRow row in m_dtApplicationUserForMultiSelect.Rows)
                {
                    if (row["PERSON_KEY"] != DBNull.Value && participants.Contains(Convert.ToInt64(row["PERSON_KEY"])))
                    {
                        row[SELECTED] = 'Y';
                    }
                }
            }
            UnregisterToThreadModalEvents();
            // Owner is the chat form when visible, else the shell view.
            DialogResult result = ShowFormDialogInControl(m_multiSelectForm, m_RISChatForm.Visible ? (Control)m_RISChatForm : RISShellView.getInstance());
            RegisterToThreadModalEvents();
            if (result != DialogResult.OK)
            {
                return null;
            }
            List<ChatUser> users = new List<ChatUser>();
            // Rows without a person key are skipped, and a person met twice is added once; names
            // come from PersonKeyToFullName, not from the row.
            foreach (DataRow row in m_multiSelectControl.SelectedRows)
            {
                if (row["PERSON_KEY"] == DBNull.Value)
                {
                    continue;
                }
                long key = Convert.ToInt64(row["PERSON_KEY"]);
                if (!users.Any(u => u.UserKey == key))
                {
                    users.Add(new ChatUser(PersonKeyToFullName(key), key));
                }
            }
            return users;
        }

        /// <summary>
        /// Shows who the user is: name, resource ID, role and work location.
        /// </summary>
        private void presentDetailsOfUser(ChatUser user)
        {
            // A key outside m_ListOfUsers gets the configuration error instead of details.
            if (!m_ListOfUsers.Contains(user.UserKey))
            {
                showMsgBoxCSInRISChatForm(OPEN_DETAILS_DW_ERROR_MSG);
                return;
            }
            SingleUserDisplay details = new SingleUserDisplay(user.UserKey);
            Tuple<int, string> stateAndStatus = FindStateAndStatusByPersonKey(user.UserKey);
            // Index 6 is the line break, giving five lines: "First Last", "ID: resource ID", role,
            // work location, then the status text, which may be empty.
            string text = string.Format("{0} {1}{6}{2}: {3}{6}{4}{6}{5}{6}{7}",
                details.FirstName, details.LastName,
                GUIIntercept.ApplyTranslation("ID"), details.ResourceID,
                details.ResourceRole, details.WorkLocation, Environment.NewLine,
                stateAndStatus.Item2);
            runOnUIThread(() =>
            {
                UnregisterToThreadModalEvents();
                MessageBoxCS.Show(m_RISChatForm, text, DETAILS_HEADER, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                RegisterToThreadModalEvents();
            });
        }

        private void addContactToGroup(ChatUser user)
        {
            m_ContactAndGroupsListSection.AddContactToGroupByChoice(user);
        }

        private void saveContactsInUserPreferences()
        {
            // The contact tree is written as XML into the preferences and saved at once, not only
            // at Stop.
            m_IMController.m_Prefs.ChatUserGroups = m_ContactAndGroupsListSection.ContactsToXml();
            m_SaveContactsInUserPreferences = true;
            m_IMController.m_Prefs.saveUserPreferences(false);
        }

        private void UserPreferencesUpdatedGlobalEventHandler(object sender, EventArgs e)
        {
            // Runs on the UI thread because Mute sets a form property; every value but "N" mutes.
            runOnUIThread(() => Mute = !"N".Equals(m_IMController.m_Prefs.IsMute));
        }

        /// <summary>
        /// Users or the GUI configuration changed on the server: the lists built from them are
        /// built again.
        /// </summary>
        private void DataSetStore_LookupTableChanged(List<string> lookups)
        {
            try
            {
                // A null list means nothing to do; each lookup name is checked on its own, so one
                // event can rebuild both lists.
                if (lookups == null)
                {
                    return;
                }
                if (lookups.Contains(new ApplicationUser().DataSetName))
                {
                    // The users table is built off the UI thread and only swapped in on it; the
                    // new table starts with every SELECTED at 'N'.
                    ApplicationUser users = (ApplicationUser)RISDataStore.getInstance().getLookupTable(new ApplicationUser().DataSetName);
                    m_ListOfUsers = users.APPLICATION_USER.AsEnumerable().Select(x => Convert.ToInt64(x["PERSON_KEY"])).ToList();
                    DataTable table = BroadcastMessageHelper.BuildAvailableApplicationUsersTable();
                    DataColumn isSelectedDataColumn = new DataColumn(SELECTED, typeof(char));
                    isSelectedDataColumn.DefaultValue = "N";
                    table.Columns.Add(isSelectedDataColumn);
                    runOnUIThread(() =>
                    {
                        m_dtApplicationUserForMultiSelect = table;
                        m_multiSelectControl.DataSource = m_dtApplicationUserForMultiSelect;
                    });
                }
                if (lookups.Contains(new GuiScreenDetail().DataSetName))
                {
                    runOnUIThread(() =>
                    {
                        // The nav bar is reloaded from the fresh GUI screen details on the UI
                        // thread.
                        m_NavBarExplorer.setDataSet((GuiScreenDetail)RISDataStore.getInstance().getLookupTable(new GuiScreenDetail().DataSetName));
                        m_NavBarExplorer.LoadFromDS(m_NavBarName);
                    });
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"DataSetStore_LookupTableChanged failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// The RIS actions tab works on the study of the focused chat, so it is enabled only for
        /// a chat about a study that the user may see.
        /// </summary>
        public void UpdateChatNavBar()
        {
            runOnUIThread(() =>
            {
                // Enabled only with a focused chat that has a study context and whose m_IsVip is
                // false.
                bool enable = m_FocusedChatController != null && m_FocusedChatController.m_Context != null && !m_FocusedChatController.m_IsVip;
                m_RISChatForm.EnableRisActionTab(enable);
            });
        }

        private void navBerItemSelected(object sender, ExplorerBarWork.NavItemEventArgs e)
        {
            // Same conditions as UpdateChatNavBar, checked again at click time with a message for
            // each refusal before the action launches with the focused chat's context.
            if (m_FocusedChatController == null || m_FocusedChatController.m_Context == null)
            {
                showMsgBoxCSInRISChatForm(NO_CHAT_WAS_SELECTED);
                return;
            }
            if (m_FocusedChatController.m_IsVip)
            {
                showMsgBoxCSInRISChatForm(VIP_PATIENT_ERROR_MSG);
                return;
            }
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch(e.Item, m_FocusedChatController.m_Context);
        }

        private void refreshStatuses(RISChatForm form)
        {
            // Only chats with a study context refresh their status; presence of all users is then
            // reloaded without waiting.
            foreach (SingleChatController chat in m_ChatContainerController.ChatsList)
            {
                if (chat.m_Context != null)
                {
                    chat.RefreshStatus();
                }
            }
            var notUsed = loadUsersStatesAsync();
        }

        private void refreshFocusedChatStatus(object sender, EventArgs e)
        {
            if (m_FocusedChatController != null)
            {
                // Sets the chat's flag so this refresh also reloads its performing staff.
                m_FocusedChatController.m_RefreshPerformingStaffIsRequired = true;
                m_FocusedChatController.RefreshStatus();
            }
        }

        private void playDing()
        {
            // Muted means no sound; a failure to play is logged at debug level and otherwise
            // ignored.
            if (Mute)
            {
                return;
            }
            try
            {
                // SoundPlayer.Play plays on its own thread and returns at once.
                m_dingSound.Play();
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug($"The chat sound could not be played: {ex.Message}");
            }
        }
        #endregion Form and dialogs

        #region Chats list
        /// <summary>
        /// Brings back the user's chats from the server, the unread ones marked.
        /// </summary>
        public void RestoreChatsList()
        {
            try
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("RestoreChatsList start");
                // Both queries block on .Result; the chats come with their headers' worklist
                // person and patient expanded, so createChat can build each study's context.
                List<InstantMessage> statusMessages = m_IMController.OdataClient.For<InstantMessage>()
                    .Function("GetChatsOfUser")
                    .Set(new { personKey = m_CurrentUserPersonKey })
                    .Expand(x => x.InstantMessageHeader.SiteWorklist.Person)
                    .Expand(x => x.InstantMessageHeader.SiteWorklist.Patient)
                    .FindEntriesAsync().Result.ToList();
                // Only the chat IDs of the unread messages are used, to mark those chats unread.
                List<InstantMessage> unreadMessages = m_IMController.OdataClient.For<InstantMessage>()
                    .Function("GetUnreadMessages")
                    .Set(new { personKey = m_CurrentUserPersonKey })
                    .FindEntriesAsync().Result.ToList();
                // expandChats false: chats are appended and none is opened.
                CreateChatsByListOfStatusMessages(statusMessages, false, unreadMessages);
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug($"RestoreChatsList end: {statusMessages.Count} chats");
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"RestoreChatsList failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Makes a chat of each status message (its content is the participants' keys) that is
        /// not in the list yet. Chats with unread messages are marked; with expandChats the
        /// chats come first and the last one given is opened.
        /// </summary>
        public void CreateChatsByListOfStatusMessages(List<InstantMessage> statusMessages, bool expandChats, IEnumerable<InstantMessage> unreadMessages)
        {
            if (statusMessages == null)
            {
                return;
            }
            // Chat IDs that have unread messages; a null list gives an empty set, so nothing is
            // marked.
            HashSet<string> chatsWithUnread = new HashSet<string>(unreadMessages == null ? Enumerable.Empty<string>() : unreadMessages.Select(m => m.ChatInstanceId));
            // All the list work runs in one UI-thread call.
            runOnUIThread(() =>
            {
                SingleChatController chatToExpand = null;
                foreach (InstantMessage statusMessage in statusMessages)
                {
                    if (statusMessage == null)
                    {
                        continue;
                    }
                    // A chat already in the list isn't rebuilt; with expandChats it only moves to
                    // the top.
                    SingleChatController chat = m_ChatContainerController.FindChat(statusMessage.ChatInstanceId);
                    if (chat == null)
                    {
                        // The status message's content lists the participants, e.g. "1207,455";
                        // the user is part of the chat only if his own key is among them.
                        List<long> participants = keysOfContent(statusMessage.Content);
                        chat = createChat(statusMessage, participants, expandChats);
                        if (chat == null)
                        {
                            continue;
                        }
                        chat.IsPartOfTheChat = participants.Contains(m_CurrentUserPersonKey);
                    }
                    else if (expandChats)
                    {
                        m_ChatContainerController.MakeThisChatFirst(chat);
                    }
                    // Marked unread only if it counts as read now, so the mark isn't set twice.
                    if (chatsWithUnread.Contains(chat.m_ChatInstanceId) && chat.m_IsChatWasRead)
                    {
                        chat.MarkChatHeaderAsUnread();
                    }
                    // The last chat handled, new or old, is the one opened when expandChats is
                    // set.
                    chatToExpand = chat;
                }
                if (expandChats && chatToExpand != null)
                {
                    m_RISChatForm.FocusOnChatsListTabPage();
                    chatToExpand.Expanded = true;
                }
                m_RISChatForm.UpdateNumberOfNewMessages(m_ChatContainerController.NumberOfUnreadChats);
            });
        }

        /// <summary>
        /// The person keys of a comma-separated list, e.g. "1207,455".
        /// </summary>
        private static List<long> keysOfContent(string content)
        {
            List<long> keys = new List<long>();
            if (content == null)
            {
                return keys;
            }
            // Parts are trimmed; non-numbers are dropped and repeats kept once, in first-seen
            // order. Example: " 1207, 455,x,455" gives 1207 and 455.
            foreach (string part in content.Split(','))
            {
                long key;
                if (long.TryParse(part.Trim(), out key) && !keys.Contains(key))
                {
                    keys.Add(key);
                }
            }
            return keys;
        }

        /// <summary>
        /// Builds a chat, as the server describes it in a message of it, and adds it to the list.
        /// Must run on the UI thread.
        /// </summary>
        private SingleChatController createChat(InstantMessage message, IEnumerable<long> participantKeys, bool asFirst)
        {
            try
            {
                InstantMessageHeader header = message.InstantMessageHeader;
                RISContext context = null;
                decimal? ppsCodeKey = null;
                decimal? spsCodeKey = null;
                // A study context is made only when the header, its worklist and the worklist's
                // person are all present; otherwise the chat has no study and both code keys stay
                // null.
                if (header != null && header.SiteWorklist != null && header.SiteWorklist.Person != null)
                {
                    context = createContext(message);
                    ppsCodeKey = header.SiteWorklist.PpsCodeKey;
                    spsCodeKey = header.SiteWorklist.SpsCodeKey;
                }
                // The current user's key is dropped, repeats are removed, and each remaining key
                // is named through PersonKeyToFullName.
                List<ChatUser> participants = participantKeys.Where(k => k != m_CurrentUserPersonKey).Distinct()
                    .Select(k => new ChatUser(PersonKeyToFullName(k), k)).ToList();
                // The creator comes from the header, falling back to the sender when the header is
                // missing or holds key 0.
                long createdBy = header != null && header.CreatedByPersonKey != 0 ? header.CreatedByPersonKey : message.SenderPersonKey;
                // A missing chat type counts as "O".
                SingleChatController chat = new SingleChatController(m_ConversationBoxController, message.ChatInstanceId,
                    PersonKeyToFullName(m_CurrentUserPersonKey), context, header != null ? header.Title : string.Empty,
                    createdBy, participants, message.ChatType ?? "O", ppsCodeKey, spsCodeKey);
                // Content is made unreadable when the patient's permission level is above the
                // user's view level, e.g. patient level 3 against user level 2.
                if (context != null && context.PatientPermissionLevel > m_UserPermissionLevelView)
                {
                    chat.makeContentReadable(false);
                }
                m_ChatContainerController.Add(chat, asFirst);
                return chat;
            }
            catch (Exception ex)
            {
                // On any error the chat isn't added and null comes back; callers then skip the
                // message.
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"createChat of {message.ChatInstanceId} failed: {ex.ToString()}");
                return null;
            }
        }

        /// <summary>
        /// The chat of a message; a chat not in the list yet is built from the message's
        /// participants (its recipients and its sender).
        /// </summary>
        private SingleChatController findOrCreateChat(InstantMessage message)
        {
            SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
            if (chat == null)
            {
                // The sender and all recipients make up the participant list; createChat then
                // drops the current user.
                List<long> participants = new List<long> { message.SenderPersonKey };
                if (message.InstantMsgRecipients != null)
                {
                    participants.AddRange(message.InstantMsgRecipients.Select(r => r.RecipientPersonKey));
                }
                runOnUIThread(() =>
                {
                    // The lookup is repeated on the UI thread, so a chat another event built
                    // meanwhile is used instead of a second copy.
                    chat = m_ChatContainerController.FindChat(message.ChatInstanceId) ?? createChat(message, participants, true);
                });
            }
            return chat;
        }

        private void updateMenuItemsWhenChatTypeChanged(SingleChatController chat)
        {
            chat.UpdateMenuItemsEnabledByChatType(chat.ChatType, chat.m_Context);
            if (chat == m_FocusedChatController)
            {
                chat.EnableControlsIfCurrUserIsPartOfTheChat(chat.IsPartOfTheChat);
            }
        }

        /// <summary>
        /// A chat was opened: it becomes the focused chat, shown in the conversation box, the
        /// others close, and its messages count as read.
        /// </summary>
        private void syncChatExpanding(SingleChatController chat)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("Chat expanding: " + chat.m_ChatInstanceId);
            // Focus is set first: markChatAsRead and
            // SetConversationControllCanShowPreviousMessages below act only on the focused chat.
            m_FocusedChatController = chat;
            // Only one chat stays open at a time.
            m_ChatContainerController.CollapseAllBut(chat);
            // The box is emptied before this chat's own messages go in.
            m_ConversationBoxController.ClearChatBox();
            chat.ShowCurrentMessagesInConversationBox();
            chat.EnableControlsIfCurrUserIsPartOfTheChat(chat.IsPartOfTheChat);
            chat.UpdateMenuItemIfContextAwareChat();
            chat.UpdateMenuItemsEnabledByChatType(chat.ChatType, chat.m_Context);
            chat.EnableMenusIfUserCanEditParticipants();
            chat.LoadCurrentStudyContacts();
            chat.SyncConversationWindowHeader();
            m_ContactAndGroupsListSection.m_IsFocusedChatExists = true;
            m_ContactAndGroupsListSection.m_IsFocusedChatExistsAndICanEditParticipants = chat.IsChatParticipantCanBeEditByCurrentUser();
            SetConversationControllCanShowPreviousMessages(chat, chat.HasNotYetRetrievedAllPreviousMessages);
            UpdateChatNavBar();
            // The first opening loads earlier messages in the background; later openings show what
            // the chat already holds.
            if (chat.m_NeverExpandedBefore)
            {
                chat.m_NeverExpandedBefore = false;
                var notUsed = loadPreviousMessagesAsync(chat);
            }
            markChatAsRead(chat);
        }

        private void syncChatCollapsing(SingleChatController chat)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Debug("Chat collapsing: " + chat.m_ChatInstanceId);
            // Collapsing a chat that isn't focused changes nothing.
            if (m_FocusedChatController != chat)
            {
                return;
            }
            m_FocusedChatController = null;
            m_ConversationBoxController.ClearChatBox();
            // The header is emptied and zeroed, and sending, adding, typing and the show-previous
            // button are switched off with the "No chat was selected" hint.
            m_ConversationBoxController.SyncConversationWindowHeader(string.Empty, string.Empty, string.Empty, 0, 0);
            m_ConversationBoxController.EnableChatBox(false, false, false, false);
            m_ConversationBoxController.EnableAddUserToChat(false);
            m_ConversationBoxController.SetEnableTyping(false, NO_CHAT_WAS_SELECTED);
            m_ConversationBoxController.SetCanShowPreviousMessages(false);
            m_ContactAndGroupsListSection.m_IsFocusedChatExists = false;
            m_ContactAndGroupsListSection.m_IsFocusedChatExistsAndICanEditParticipants = false;
            UpdateChatNavBar();
        }

        /// <summary>
        /// The chat is read when it is focused in a visible form: its header loses the unread
        /// mark and the server learns the last message read.
        /// </summary>
        private void markChatAsRead(SingleChatController chat)
        {
            bool visible = false;
            // Visibility is read on the UI thread; Invoke waits, so visible is set before the
            // test. A minimized form counts as not visible.
            runOnUIThread(() => visible = m_RISChatForm.Visible && m_RISChatForm.WindowState != FormWindowState.Minimized);
            if (!visible || chat != m_FocusedChatController)
            {
                return;
            }
            // The unread mark and counter change only for a chat that was unread.
            if (!chat.m_IsChatWasRead)
            {
                chat.MarkChatHeaderAsRead();
                runOnUIThread(() => m_RISChatForm.UpdateNumberOfNewMessages(m_ChatContainerController.NumberOfUnreadChats));
            }
            // The server hears of the last message key only when there is one and the user is
            // still a participant.
            if (chat.LastReceivedMessageKey > 0 && chat.IsPartOfTheChat)
            {
                var notUsed = invokeHubAsync("MessagesWereRead", chat.m_ChatInstanceId, chat.LastReceivedMessageKey);
            }
        }

        public void SetConversationControllCanShowPreviousMessages(SingleChatController chat, bool canShow)
        {
            if (chat != null && chat == m_FocusedChatController)
            {
                // Both must hold, the caller's canShow and the chat's own flag, so a chat with all
                // history loaded can't bring the button back.
                m_ConversationBoxController.SetCanShowPreviousMessages(canShow && chat.HasNotYetRetrievedAllPreviousMessages);
            }
        }

        public void DisplayPreviousMessagesOfCurrentFocusedChat()
        {
            if (m_FocusedChatController != null)
            {
                m_FocusedChatController.DisplayPreviousMessagesOfChat();
            }
        }

        private void showPreviousMessagesOfChat(object sender, EventArgs e)
        {
            if (m_FocusedChatController != null)
            {
                var notUsed = loadPreviousMessagesAsync(m_FocusedChatController);
            }
        }

        /// <summary>
        /// Fetches the next older messages of the chat (newest first, as the chat adds them on
        /// top). Fewer than asked for means there are no more.
        /// </summary>
        private async Task loadPreviousMessagesAsync(SingleChatController chat)
        {
            lock (m_ChatsLoadingPreviousMessages)
            {
                // Both tests sit in one lock: nothing left to load, or a load already running for
                // this chat, returns at once; otherwise the chat ID is taken here and released in
                // finally.
                if (!chat.HasNotYetRetrievedAllPreviousMessages || !m_ChatsLoadingPreviousMessages.Add(chat.m_ChatInstanceId))
                {
                    return;
                }
            }
            try
            {
                chat.SetLoadingGif();
                // Messages older than the first shown key are asked for, at most
                // m_NumberOfPreviousMessagesToRetrieve, with their recipients so read marks can be
                // worked out.
                long firstKey = chat.FirstReceivedMessageKey;
                List<InstantMessage> messages = (await m_IMController.OdataClient.For<InstantMessage>()
                    .Function("GetPreviousMessages")
                    .Set(new { chatId = chat.m_ChatInstanceId, personKey = m_CurrentUserPersonKey, beforeKey = firstKey, count = m_NumberOfPreviousMessagesToRetrieve })
                    .Expand(x => x.InstantMsgRecipients)
                    .FindEntriesAsync()).ToList();
                // A short page ends the history. Example: 20 asked and 7 returned, so no more are
                // loaded and the button goes; exactly 20 returned leaves it on even if none
                // remain.
                if (messages.Count < m_NumberOfPreviousMessagesToRetrieve)
                {
                    chat.HasNotYetRetrievedAllPreviousMessages = false;
                }
                chat.AddPreviousMessages(messages);
                // Read marks of the user's own messages come from the recipients loaded with them.
                updateReadConfirmation(chat, messages);
                SetConversationControllCanShowPreviousMessages(chat, chat.HasNotYetRetrievedAllPreviousMessages);
                markChatAsRead(chat);
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"loadPreviousMessagesAsync of {chat.m_ChatInstanceId} failed: {ex.ToString()}");
            }
            finally
            {
                // The loading picture is removed on the UI thread and the chat ID released whether
                // the load worked or not.
                runOnUIThread(() => chat.RemoveLoadingGif());
                lock (m_ChatsLoadingPreviousMessages)
                {
                    m_ChatsLoadingPreviousMessages.Remove(chat.m_ChatInstanceId);
                }
            }
        }

        /// <summary>
        /// After a reconnect: the messages of the chat newer than the last one it shows.
        /// </summary>
        private async Task loadMissedMessagesAsync(SingleChatController chat)
        {
            try
            {
                long lastKey = chat.LastReceivedMessageKey;
                // A chat with no message key yet has nothing to continue from and is skipped.
                if (lastKey == 0)
                {
                    return;
                }
                // Ordered by key so they arrive oldest first, each through recieveMessageHandler,
                // so unread marks and sound follow as for live messages.
                List<InstantMessage> messages = (await m_IMController.OdataClient.For<InstantMessage>()
                    .Function("GetMessagesAfter")
                    .Set(new { chatId = chat.m_ChatInstanceId, personKey = m_CurrentUserPersonKey, afterKey = lastKey })
                    .FindEntriesAsync()).OrderBy(m => m.InstantMessageKey).ToList();
                foreach (InstantMessage message in messages)
                {
                    recieveMessageHandler(message);
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"loadMissedMessagesAsync of {chat.m_ChatInstanceId} failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// The user's own messages that every other recipient read get their read mark.
        /// </summary>
        private void updateReadConfirmation(SingleChatController chat, IEnumerable<InstantMessage> messages)
        {
            // Highest key among the user's own messages read by every other recipient. Example:
            // own message 101 read by all and 105 unread by one give 101. An own message with no
            // other recipient counts as read, since All over an empty set is true.
            long lastReadByAll = messages
                .Where(m => m.SenderPersonKey == m_CurrentUserPersonKey && m.InstantMsgRecipients != null
                            && m.InstantMsgRecipients.Where(r => r.RecipientPersonKey != m_CurrentUserPersonKey).All(r => r.IsRead))
                .Select(m => m.InstantMessageKey).DefaultIfEmpty(0).Max();
            // 0 means none found, and nothing changes.
            if (lastReadByAll > 0)
            {
                chat.ReadConfirmartionUpdate(lastReadByAll, false);
            }
        }

        private void messageReceivedConfirmationHandler(string chatInstanceId, long lastReadMessageKey)
        {
            SingleChatController chat = m_ChatContainerController.FindChat(chatInstanceId);
            if (chat != null)
            {
                chat.ReadConfirmartionUpdate(lastReadMessageKey, false);
            }
        }

        /// <summary>
        /// The last message each participant read; a message counts as read once all the others
        /// read it.
        /// </summary>
        private void bulkMessageReceivedConfirmationHandler(string chatInstanceId, Dictionary<long, long> lastReadMessageKeyForUser)
        {
            SingleChatController chat = m_ChatContainerController.FindChat(chatInstanceId);
            if (chat == null || lastReadMessageKeyForUser == null)
            {
                return;
            }
            // The user's own entry doesn't count; the lowest of the others is the last message all
            // of them read. Example: {me: 120, A: 118, B: 110} gives 110; a dictionary holding
            // only the user gives nothing.
            List<long> others = lastReadMessageKeyForUser.Where(x => x.Key != m_CurrentUserPersonKey).Select(x => x.Value).ToList();
            if (others.Count > 0)
            {
                chat.ReadConfirmartionUpdate(others.Min(), false);
            }
        }
        #endregion Chats list

        #region Starting chats and sending messages
        /// <summary>
        /// One user: the private chat with that user; more: a new group chat, named by the user.
        /// </summary>
        private void startChatWithContacts(List<ChatUser> users)
        {
            // The user's own key and repeated keys are dropped first, keeping the first user of
            // each key.
            List<ChatUser> others = users.Where(u => u.UserKey != m_CurrentUserPersonKey).GroupBy(u => u.UserKey).Select(g => g.First()).ToList();
            if (others.Count == 0)
            {
                showMsgBoxCSInRISChatForm(PLEASE_PICK_A_USER_ERROR_MSG);
                return;
            }
            // The first user without an account stops the whole start, with a message naming him.
            ChatUser notAUser = others.FirstOrDefault(u => !m_ListOfUsers.Contains(u.UserKey));
            if (notAUser != null)
            {
                showMsgBoxCSInRISChatForm(string.Format(GUIIntercept.ApplyTranslation(THIS_CONTACT_DOESNT_HAVE_RIS_ACCOUNT), notAUser.FullName));
                return;
            }
            m_RISChatForm.FocusOnChatsListTabPage();
            // One other user: a private chat through StartNewChatAndExpand with the two keys and
            // no study.
            if (others.Count == 1)
            {
                StartNewChatAndExpand(m_CurrentUserPersonKey, others, null);
                return;
            }
            // Two or more: the user names the group; closing the dialog without a new name starts
            // nothing.
            using (NameGroupChatForm nameForm = new NameGroupChatForm(true))
            {
                UnregisterToThreadModalEvents();
                ShowFormDialogInControl(nameForm, m_RISChatForm);
                RegisterToThreadModalEvents();
                if (nameForm.IsNewGroupWasAdded)
                {
                    startGroupChat(others, nameForm.m_newGroupName);
                }
            }
        }

        private void startChatWithAGroup(List<ChatUser> users, string groupName)
        {
            List<ChatUser> others = users.Where(u => u.UserKey != m_CurrentUserPersonKey).GroupBy(u => u.UserKey).Select(g => g.First()).ToList();
            // Fewer than two others go the private path, and with none that path shows the
            // pick-a-user message; the group's own name is used without asking.
            if (others.Count < 2)
            {
                startChatWithContacts(others);
                return;
            }
            m_RISChatForm.FocusOnChatsListTabPage();
            startGroupChat(others, groupName);
        }

        /// <summary>
        /// A group chat, the current user its admin; the server adds the participants and tells
        /// each of them.
        /// </summary>
        private void startGroupChat(List<ChatUser> participants, string title)
        {
            // The chat starts with no instance ID, no study and no participants, the user as
            // creator and type "G"; the participants go to the server with the AddParticipants
            // call.
            SingleChatController chat = new SingleChatController(m_ConversationBoxController, null, PersonKeyToFullName(m_CurrentUserPersonKey),
                null, title, m_CurrentUserPersonKey, new List<ChatUser>(), "G", null, null);
            m_ChatContainerController.Add(chat, true);
            // Opened at once, before the participants are sent.
            chat.Expanded = true;
            var notUsed = addParticipantsAsync(chat, participants.Select(u => u.UserKey).ToList());
        }

        private void newMsgSentFromChat(object sender, EventArgs e)
        {
            // Taken once, so a change of focus during the send doesn't move the message to another
            // chat.
            SingleChatController chat = m_FocusedChatController;
            if (chat == null)
            {
                showMsgBoxCSInRISChatForm(NO_CHAT_WAS_SELECTED);
                return;
            }
            string text = m_ConversationBoxController.GetTypingBoxText();
            // Blank text, or a user who is no longer part of the chat, sends nothing and leaves
            // the typed text in place.
            if (text.IsNullEmptyOrSpaces() || !chat.IsPartOfTheChat)
            {
                return;
            }
            // The box is cleared before sending; the message isn't inserted here but shows when
            // the server sends it back to recieveMessageHandler.
            m_ConversationBoxController.SetTypingBoxText(string.Empty);
            InstantMessage message = createMessageOfChat(chat, text, "M");
            replaceThisChatToBeTheFirst(chat);
            Task.Run(async () =>
            {
                // On failure the text goes back into the box and a message tells the user; this
                // runs on the thread pool.
                if (!await invokeHubAsync("SendMessage", message))
                {
                    // Not sent: the text goes back to the typing box.
                    m_ConversationBoxController.SetTypingBoxText(text);
                    showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("The message could not be sent"));
                }
            });
        }

        /// <summary>
        /// A message of the chat, from the current user, to its participants.
        /// </summary>
        private InstantMessage createMessageOfChat(SingleChatController chat, string content, string imType)
        {
            // ImType "M" is a typed message and "I" the participant change of
            // addParticipantsAsync. The title goes only with group chats and the worklist key only
            // with chats about a study. Recipients are the chat's listed participants, which leave
            // out the user himself.
            return new InstantMessage
            {
                ChatInstanceId = chat.m_ChatInstanceId,
                SenderPersonKey = m_CurrentUserPersonKey,
                SentFromMachineName = m_MachineName,
                Content = content,
                ChatType = chat.ChatType,
                ImType = imType,
                SentDate = DateTime.Now,
                InstantMessageHeader = new InstantMessageHeader
                {
                    ChatInstanceId = chat.m_ChatInstanceId,
                    Title = chat.ChatType == "G" ? chat.m_ChatTitle : null,
                    SiteWorklistKey = chat.m_Context != null ? chat.m_SiteWLKey : (decimal?)null,
                    CreatedByPersonKey = chat.m_CreatedByPersonKey
                },
                InstantMsgRecipients = chat.m_DicOfColorsAndContacts.Keys
                    .Select(u => new InstantMessageRecipient { RecipientPersonKey = u.UserKey }).ToList()
            };
        }

        /// <summary>
        /// A message of a chat arrived (also the user's own, as the server stored it).
        /// </summary>
        private void recieveMessageHandler(InstantMessage message)
        {
            try
            {
                // A message of an unknown chat builds that chat at the top of the list; null only
                // when building failed.
                SingleChatController chat = findOrCreateChat(message);
                if (chat == null)
                {
                    return;
                }
                // Read before the insert, so it tells whether this message is newer than what the
                // chat already had.
                long lastKey = chat.LastReceivedMessageKey;
                chat.InsertMsg(message);
                // Older or repeated messages, e.g. key 498 when the chat had 500, are still
                // inserted but don't move the chat or notify.
                if (message.InstantMessageKey <= lastKey)
                {
                    return;
                }
                replaceThisChatToBeTheFirst(chat);
                // The user's own messages, from this session or another, don't mark the chat
                // unread or ding.
                if (message.SenderPersonKey != m_CurrentUserPersonKey)
                {
                    arrivedFromOthers(chat);
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"recieveMessageHandler failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// News in a chat from another user: read at once when the chat is open in the shown
        /// form, otherwise the chat is marked unread and the ding sounds.
        /// </summary>
        private void arrivedFromOthers(SingleChatController chat)
        {
            bool shown = false;
            runOnUIThread(() => shown = m_RISChatForm.Visible && m_RISChatForm.WindowState != FormWindowState.Minimized);
            // Focused and shown: read at once, no sound.
            if (chat == m_FocusedChatController && shown)
            {
                markChatAsRead(chat);
                return;
            }
            // The unread mark is set once; the counter and the sound follow each such message.
            if (chat.m_IsChatWasRead)
            {
                chat.MarkChatHeaderAsUnread();
            }
            runOnUIThread(() => m_RISChatForm.UpdateNumberOfNewMessages(m_ChatContainerController.NumberOfUnreadChats));
            playDing();
        }
        #endregion Starting chats and sending messages

        #region Participants
        private void AddUsersToCurrentChat(object sender, EventArgs e)
        {
            if (m_FocusedChatController == null)
            {
                showMsgBoxCSInRISChatForm(NO_CHAT_WAS_SELECTED);
                return;
            }
            // The picker starts with nothing checked; cancel or an empty choice adds no one.
            List<ChatUser> users = ShowMultiSelectPickerWindow(false);
            if (users != null && users.Count > 0)
            {
                var notUsed = notifyThatUsersWasAddedToChatAsync(users.Select(u => u.UserKey).ToList());
            }
        }

        /// <summary>
        /// "Edit participants": the picker comes with the participants checked; users checked
        /// are added, users unchecked are removed.
        /// </summary>
        private void editChatParticipantsClicked(SingleChatController chat)
        {
            // Expanding first lets syncChatExpanding make this the focused chat, which the picker
            // and both follow-up calls work on.
            if (chat != m_FocusedChatController)
            {
                chat.Expanded = true;
            }
            if (!chat.IsChatParticipantCanBeEditByCurrentUser())
            {
                showMsgBoxCSInRISChatForm(YOU_CANT_ADD_PARTICIPANTS);
                return;
            }
            List<ChatUser> users = ShowMultiSelectPickerWindow(true);
            if (users == null)
            {
                return;
            }
            // The user's own key is left out. Example: participants A and B, checked B and C: A is
            // removed and C added. Unchecking everyone removes all participants.
            List<long> chosen = users.Select(u => u.UserKey).Where(k => k != m_CurrentUserPersonKey).ToList();
            List<ChatUser> removed = chat.m_DicOfColorsAndContacts.Keys.Where(u => !chosen.Contains(u.UserKey)).ToList();
            List<long> added = chosen.Where(k => !chat.m_DicOfColorsAndContacts.Keys.Any(u => u.UserKey == k)).ToList();
            if (removed.Count > 0)
            {
                removeUsersListFromChat(removed);
            }
            if (added.Count > 0)
            {
                var notUsed = notifyThatUsersWasAddedToChatAsync(added);
            }
        }

        private void notifyThatUsersWasAddedToChat(List<TreeNodeCS> nodes)
        {
            List<long> keys = new List<long>();
            foreach (TreeNodeCS node in nodes)
            {
                long key;
                // Nodes whose key isn't a number are skipped; repeats count once.
                if (node != null && long.TryParse(node.NodeKey, out key) && !keys.Contains(key))
                {
                    keys.Add(key);
                }
            }
            var notUsed = notifyThatUsersWasAddedToChatAsync(keys);
        }

        /// <summary>
        /// Adds users to the focused chat. Users already in it, the current user and people
        /// without a RIS account are left out with a message. A private chat cannot grow: the
        /// users start a new group chat with its participant instead.
        /// </summary>
        private async Task notifyThatUsersWasAddedToChatAsync(List<long> personKeys)
        {
            // Taken at the start; every check and the add work on this chat.
            SingleChatController chat = m_FocusedChatController;
            if (chat == null)
            {
                showMsgBoxCSInRISChatForm(NO_CHAT_WAS_SELECTED);
                return;
            }
            if (!chat.IsPartOfTheChat)
            {
                showMsgBoxCSInRISChatForm(YOU_CANT_ADD_PARTICIPANTS);
                return;
            }
            List<long> toAdd = new List<long>();
            // Each rejected key gets its own message box as the loop goes on; accepted keys are
            // gathered for one call.
            foreach (long key in personKeys.Distinct())
            {
                if (key == m_CurrentUserPersonKey)
                {
                    showMsgBoxCSInRISChatForm(CANT_ADD_YOURSELF_TO_CHAT);
                }
                else if (!m_ListOfUsers.Contains(key))
                {
                    showMsgBoxCSInRISChatForm(string.Format(GUIIntercept.ApplyTranslation(THIS_CONTACT_DOESNT_HAVE_RIS_ACCOUNT), PersonKeyToFullName(key)));
                }
                else if (chat.m_DicOfColorsAndContacts.Keys.Any(u => u.UserKey == key))
                {
                    showMsgBoxCSInRISChatForm(string.Format(GUIIntercept.ApplyTranslation(THIS_PERSON_IS_ALREADY_PARTICIPATE_THE_CHAT), PersonKeyToFullName(key)));
                }
                else
                {
                    toAdd.Add(key);
                }
            }
            if (toAdd.Count == 0)
            {
                return;
            }
            // A private chat without a study doesn't grow: a new chat starts with its participant
            // plus the new users, which asks for a group name since that makes two or more.
            // Example: private chat with A, adding B starts naming a group of A and B.
            if (chat.ChatType == "O" && chat.m_Context == null)
            {
                List<ChatUser> groupUsers = chat.m_DicOfColorsAndContacts.Keys.ToList();
                groupUsers.AddRange(toAdd.Select(k => new ChatUser(PersonKeyToFullName(k), k)));
                runOnUIThread(() => startChatWithContacts(groupUsers));
                return;
            }
            await addParticipantsAsync(chat, toAdd);
        }

        private async Task addParticipantsAsync(SingleChatController chat, List<long> personKeys)
        {
            // The change goes as an empty "I" message of the chat together with the keys; a
            // failure shows a message.
            if (!await invokeHubAsync("AddParticipants", createMessageOfChat(chat, string.Empty, "I"), personKeys))
            {
                showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("The participants could not be added"));
            }
        }

        private void removeUsersListFromChat(List<ChatUser> users)
        {
            SingleChatController chat = m_FocusedChatController;
            if (chat == null)
            {
                showMsgBoxCSInRISChatForm(NO_CHAT_WAS_SELECTED);
                return;
            }
            if (!chat.IsChatParticipantCanBeEditByCurrentUser())
            {
                showMsgBoxCSInRISChatForm(YOU_CANT_ADD_PARTICIPANTS);
                return;
            }
            // The user can't remove himself this way; leaving has its own commands.
            List<long> keys = users.Select(u => u.UserKey).Where(k => k != m_CurrentUserPersonKey).Distinct().ToList();
            if (keys.Count > 0)
            {
                var notUsed = invokeHubAsync("RemoveParticipants", chat.m_ChatInstanceId, keys);
            }
        }

        /// <summary>
        /// The users a removal message names: the keys before the marker, e.g. "12,34" and the
        /// marker give the users 12 and 34.
        /// </summary>
        public List<ChatUser> CreateRemovedUserList(InstantMessage message)
        {
            List<ChatUser> users = new List<ChatUser>();
            // Null content or no marker gives an empty list.
            int markerAt = message.Content == null ? -1 : message.Content.IndexOf(CommonVariables.USERS_REMOVED_BY_STR);
            if (markerAt < 0)
            {
                return users;
            }
            foreach (long key in keysOfContent(message.Content.Substring(0, markerAt)))
            {
                users.Add(new ChatUser(PersonKeyToFullName(key), key));
            }
            return users;
        }

        /// <summary>
        /// Someone joined or left a chat. A user added to a chat he does not have yet gets it.
        /// </summary>
        private void contactNotifiedThatHeWasAddedOrLeftHandler(InstantMessage message)
        {
            try
            {
                // Null content counts as empty, so neither marker matches and the message is
                // ignored.
                string content = message.Content ?? string.Empty;
                if (content.Contains(CommonVariables.USER_WAS_ADDED_TO_CONVERSATION_STR))
                {
                    // The added person is the first number before the marker; with none the key is
                    // 0.
                    long addedKey = keysOfContent(content.Substring(0, content.IndexOf(CommonVariables.USER_WAS_ADDED_TO_CONVERSATION_STR))).FirstOrDefault();
                    SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
                    if (chat == null)
                    {
                        // A chat this session doesn't have is built only when the user himself was
                        // added or did the adding; notices of other chats are ignored.
                        if (addedKey != m_CurrentUserPersonKey && message.SenderPersonKey != m_CurrentUserPersonKey)
                        {
                            return;
                        }
                        chat = findOrCreateChat(message);
                    }
                    else if (addedKey == m_CurrentUserPersonKey)
                    {
                        // The user was added back to a chat already in the list.
                        chat.IsPartOfTheChat = true;
                    }
                    else if (!chat.m_DicOfColorsAndContacts.Keys.Any(u => u.UserKey == addedKey))
                    {
                        // Another person is listed as participant if not there yet.
                        chat.AddToContactChatParticipants(new ChatUser(PersonKeyToFullName(addedKey), addedKey));
                    }
                    // The notice itself is inserted as a message of the chat.
                    chat.InsertMsg(message);
                    afterParticipantsChanged(chat, message);
                }
                else if (content.Contains(CommonVariables.USER_LEFT_CONVERSATION_STR))
                {
                    SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
                    if (chat == null)
                    {
                        return;
                    }
                    // The sender is the one who left; the user's own leaving, from any session,
                    // makes him no longer part of the chat while the chat stays listed.
                    if (message.SenderPersonKey == m_CurrentUserPersonKey)
                    {
                        chat.IsPartOfTheChat = false;
                    }
                    else
                    {
                        chat.RemoveContactFromChatParticipants(new List<ChatUser> { new ChatUser(PersonKeyToFullName(message.SenderPersonKey), message.SenderPersonKey) });
                    }
                    chat.InsertMsg(message);
                    afterParticipantsChanged(chat, message);
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"contactNotifiedThatHeWasAddedOrLeftHandler failed: {ex.ToString()}");
            }
        }

        private void participantsWereRemovedFromChatHandler(InstantMessage message)
        {
            try
            {
                SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
                if (chat == null)
                {
                    return;
                }
                List<ChatUser> removed = CreateRemovedUserList(message);
                // The user among the removed: the chat stays listed but he is no longer part of
                // it; he isn't among his own listed participants, so only the others are taken
                // off.
                if (removed.Any(u => u.UserKey == m_CurrentUserPersonKey))
                {
                    chat.IsPartOfTheChat = false;
                }
                chat.RemoveContactFromChatParticipants(removed.Where(u => u.UserKey != m_CurrentUserPersonKey).ToList());
                chat.InsertMsg(message);
                afterParticipantsChanged(chat, message);
            }
            catch (Exception ex)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Chat)).Error($"participantsWereRemovedFromChatHandler failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// A participant left and removed the chat from his list. In the user's own other
        /// session the chat leaves the list too.
        /// </summary>
        private void contactLeftAndClosedChatHandler(InstantMessage message)
        {
            SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
            if (chat == null)
            {
                return;
            }
            // The user did this himself, here or in another session: the chat leaves this list
            // too, without a notice.
            if (message.SenderPersonKey == m_CurrentUserPersonKey)
            {
                removeChatFromList(chat);
                return;
            }
            chat.RemoveContactFromChatParticipants(new List<ChatUser> { new ChatUser(PersonKeyToFullName(message.SenderPersonKey), message.SenderPersonKey) });
            chat.InsertMsg(message);
            afterParticipantsChanged(chat, message);
        }

        private void headerTitleWasChangedHandler(InstantMessage message)
        {
            SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
            if (chat == null)
            {
                return;
            }
            string content = message.Content ?? string.Empty;
            // The new title is the text after the marker; without the marker the header's title is
            // used, and with neither the title stays.
            int markerAt = content.IndexOf(CommonVariables.GROUP_NAME_CHANGED);
            string newTitle = markerAt >= 0 ? content.Substring(markerAt + CommonVariables.GROUP_NAME_CHANGED.Length)
                : message.InstantMessageHeader != null ? message.InstantMessageHeader.Title : null;
            if (newTitle != null)
            {
                // The title changes on the UI thread; the notice is inserted either way.
                runOnUIThread(() => chat.ChangeTitle(newTitle));
            }
            chat.InsertMsg(message);
            afterParticipantsChanged(chat, message);
        }

        private void adminWasReplacedHandler(InstantMessage message)
        {
            SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
            if (chat == null)
            {
                return;
            }
            string content = message.Content ?? string.Empty;
            int markerAt = content.IndexOf(CommonVariables.REPLACEMENT_ADMIN);
            if (markerAt >= 0)
            {
                // The new admin is the first number before the marker, 0 if none; without the
                // marker the admin stays.
                long newAdmin = keysOfContent(content.Substring(0, markerAt)).FirstOrDefault();
                runOnUIThread(() => chat.ChangeAdmin(newAdmin));
            }
            chat.InsertMsg(message);
            afterParticipantsChanged(chat, message);
        }

        /// <summary>
        /// The admin closed the chat: nobody is part of it any more.
        /// </summary>
        private void adminNotifiedAbouClosingChatHandler(InstantMessage message)
        {
            SingleChatController chat = m_ChatContainerController.FindChat(message.ChatInstanceId);
            if (chat == null)
            {
                return;
            }
            // Every participant is taken off and the user is no longer part of it; the chat stays
            // in the list with no one in it.
            chat.RemoveContactFromChatParticipants(chat.m_DicOfColorsAndContacts.Keys.ToList());
            chat.IsPartOfTheChat = false;
            chat.InsertMsg(message);
            afterParticipantsChanged(chat, message);
        }

        /// <summary>
        /// After a change of a chat's people or name: the focused chat's commands follow, and
        /// news from others mark the chat.
        /// </summary>
        private void afterParticipantsChanged(SingleChatController chat, InstantMessage message)
        {
            runOnUIThread(() =>
            {
                // Only the focused chat's controls and the tree's edit rights follow the change.
                if (chat == m_FocusedChatController)
                {
                    chat.EnableControlsIfCurrUserIsPartOfTheChat(chat.IsPartOfTheChat);
                    chat.EnableMenusIfUserCanEditParticipants();
                    m_ContactAndGroupsListSection.m_IsFocusedChatExistsAndICanEditParticipants = chat.IsChatParticipantCanBeEditByCurrentUser();
                }
            });
            replaceThisChatToBeTheFirst(chat);
            // Changes made by the user himself don't mark unread or ding.
            if (message.SenderPersonKey != m_CurrentUserPersonKey)
            {
                arrivedFromOthers(chat);
            }
        }

        internal void RenmaeGroupChatAndNotifyAboutIt(object sender, EventArgs e)
        {
            SingleChatController chat = m_FocusedChatController;
            if (chat == null)
            {
                showMsgBoxCSInRISChatForm(NO_CHAT_WAS_SELECTED);
                return;
            }
            using (RenameGroupChatForm renameForm = new RenameGroupChatForm())
            {
                UnregisterToThreadModalEvents();
                ShowFormDialogInControl(renameForm, m_RISChatForm);
                RegisterToThreadModalEvents();
                // Closing the dialog without a new name sends nothing.
                if (renameForm.IsNewGroupWasAdded)
                {
                    // The name goes trimmed; the title itself changes only when the server's
                    // notice reaches headerTitleWasChangedHandler.
                    var notUsed = invokeHubAsync("RenameChat", chat.m_ChatInstanceId, renameForm.m_newGroupName.Trim());
                }
            }
        }

        private void LeaveCurrentChatClicked(object sender, EventArgs e)
        {
            if (m_FocusedChatController == null)
            {
                showMsgBoxCSInRISChatForm(NO_CHAT_WAS_SELECTED);
                return;
            }
            notifyThatUserLeavingChat(m_FocusedChatController);
        }

        private void notifyThatUserLeavingChat(SingleChatController chat)
        {
            // Not part of the chat: there is nothing to leave.
            if (!chat.IsPartOfTheChat)
            {
                return;
            }
            leaveChat(chat, false);
        }

        /// <summary>
        /// "Leave and remove this chat": the user leaves (if still part of it) and the chat
        /// leaves the list.
        /// </summary>
        private void notifyThatUserLeavingAndClosingChat(SingleChatController chat)
        {
            // Cancel in the admin dialog keeps the chat listed; otherwise it is removed at once,
            // without waiting for the server.
            if (!leaveChat(chat, true))
            {
                return;
            }
            removeChatFromList(chat);
        }

        /// <summary>
        /// Leaves the chat. The admin of a group chat with other participants first names a
        /// successor, or closes the chat for everyone. False when the user cancelled.
        /// </summary>
        private bool leaveChat(SingleChatController chat, bool removeFromList)
        {
            // Admin rules apply only when the system configuration turns them on, for a group chat
            // the user is part of and administers, with at least one other participant; everyone
            // else just leaves.
            bool isAdminOfGroup = ((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled && chat.IsPartOfTheChat
                && chat.m_IsMeAdmin && chat.ChatType == "G" && chat.m_DicOfColorsAndContacts.Count > 0;
            if (isAdminOfGroup)
            {
                using (RIS_Chat.AdminLeaveChat adminForm = new RIS_Chat.AdminLeaveChat(chat.m_DicOfColorsAndContacts.Keys.ToList()))
                {
                    UnregisterToThreadModalEvents();
                    ShowFormDialogInControl(adminForm, m_RISChatForm);
                    RegisterToThreadModalEvents();
                    // Closing for everyone replaces leaving; removeFromList goes to the server
                    // with it.
                    if (adminForm.RemoveAllParticipantsAndCloseChat)
                    {
                        var closing = invokeHubAsync("CloseChat", chat.m_ChatInstanceId, removeFromList);
                        return true;
                    }
                    // Dialog closed with no choice: false, and nothing is sent.
                    if (!adminForm.SuccessorWasSelected)
                    {
                        return false;
                    }
                    long successor = adminForm.m_SuccessorKey;
                    // ReplaceAdmin is awaited before LeaveChat, so the server has the successor
                    // before the admin leaves; each call logs its own failure.
                    Task.Run(async () =>
                    {
                        await invokeHubAsync("ReplaceAdmin", chat.m_ChatInstanceId, successor);
                        await invokeHubAsync("LeaveChat", chat.m_ChatInstanceId, removeFromList);
                    });
                    return true;
                }
            }
            var notUsed = invokeHubAsync("LeaveChat", chat.m_ChatInstanceId, removeFromList);
            return true;
        }

        private void removeChatFromList(SingleChatController chat)
        {
            runOnUIThread(() =>
            {
                // The focused chat is collapsed first, so the conversation box and focus are
                // cleared before the chat goes.
                if (chat == m_FocusedChatController)
                {
                    syncChatCollapsing(chat);
                }
                m_ChatContainerController.Remove(chat);
                m_RISChatForm.UpdateNumberOfNewMessages(m_ChatContainerController.NumberOfUnreadChats);
            });
        }

        /// <summary>
        /// A chat about this study is open already: the user chooses to use it (it is opened) or
        /// to start a new one. Returns "UseTheExpandedExistingChat", "Cancel" or "NewChat".
        /// </summary>
        private string chatForThisStudyAlreadyExistsAndUserDecisionIfDoes(decimal siteWorklistKey)
        {
            // Only chats with the same worklist key that the user is part of count.
            List<SingleChatController> chatsOfStudy = m_ChatContainerController.ChatsList
                .Where(c => c.m_Context != null && c.m_SiteWLKey == siteWorklistKey && c.IsPartOfTheChat).ToList();
            if (chatsOfStudy.Count == 0)
            {
                return "NewChat";
            }
            Dictionary<string, Tuple<string, string>> chatsAndParticipants = new Dictionary<string, Tuple<string, string>>();
            // Keys "1", "2" and on number the chats for the dialog; each value holds the chat ID
            // and its participants' names joined with ", ".
            for (int i = 0; i < chatsOfStudy.Count; i++)
            {
                chatsAndParticipants.Add((i + 1).ToString(), Tuple.Create(chatsOfStudy[i].m_ChatInstanceId,
                    string.Join(", ", chatsOfStudy[i].m_DicOfColorsAndContacts.Keys.Select(u => u.FullName))));
            }
            using (ChatForThisStudyAlreadyExistForm existingForm = new ChatForThisStudyAlreadyExistForm(chatsAndParticipants))
            {
                UnregisterToThreadModalEvents();
                ShowFormDialogInControl(existingForm, m_RISChatForm);
                RegisterToThreadModalEvents();
                // Cancel wins; using an existing chat opens it at the top; any other outcome, a
                // chosen chat no longer in the list included, means a new chat.
                if (existingForm.m_UserPressedCancel)
                {
                    return "Cancel";
                }
                if (existingForm.userDecidedToUseTheExistingChat && existingForm.m_selectedChatId != null)
                {
                    SingleChatController chat = m_ChatContainerController.FindChat(existingForm.m_selectedChatId);
                    if (chat != null)
                    {
                        m_ChatContainerController.MakeThisChatFirst(chat);
                        chat.Expanded = true;
                        return "UseTheExpandedExistingChat";
                    }
                }
            }
            return "NewChat";
        }
        #endregion Participants

        public void Dispose()
        {
            // Teardown mirrors the constructor: timer and worker, thread-modal events, lookup and
            // preference events, every messaging controller handler, then the chats and the form.
            m_IdelCheckTimer.Stop();
            m_IdelCheckTimer.Dispose();
            m_IdleCheckWorker.Dispose();
            UnregisterToThreadModalEvents();
            RISDataStore.getInstance().LookupTableChanged -= new RISDataStore.LookupTableChangedHandler(DataSetStore_LookupTableChanged);
            GlobalEventHandler.getInstance().UnSubscribe("DoPreferencesUpdated", this);
            m_IMController.RecieveMessageHandler -= recieveMessageHandler;
            m_IMController.MessageReceivedConfirmationHandler -= messageReceivedConfirmationHandler;
            m_IMController.BulkMessageReceivedConfirmationHandler -= bulkMessageReceivedConfirmationHandler;
            m_IMController.ContactNotifiedThatHeWasAddedOrLeftHandler -= contactNotifiedThatHeWasAddedOrLeftHandler;
            m_IMController.ParticipantsWereRemovedFromChatHandler -= participantsWereRemovedFromChatHandler;
            m_IMController.ContactLeftAndClosedChatHandler -= contactLeftAndClosedChatHandler;
            m_IMController.HeaderTitleWasChangedHandler -= headerTitleWasChangedHandler;
            m_IMController.AdminWasReplaced -= adminWasReplacedHandler;
            m_IMController.AdminNotifyAboutClosingChatHandler -= adminNotifiedAbouClosingChatHandler;
            m_IMController.UpdateUserStateHandler -= updateUserStateHandler;
            m_IMController.UserDisconnectedHandler -= userDisconnectedHandler;
            m_IMController.StartConnectionFaulted -= startConnectionFaulted;
            m_IMController.StartConnectionSucceeded -= startConnectionSucceeded;
            m_IMController.StopApplication -= Stop;
            m_IMController.ConnectionClosed -= connectionClosed;
            m_IMController.ConnectionReconnecting -= connectionReconnecting;
            // Each chat controller is disposed before the form that hosts them.
            foreach (SingleChatController chat in m_ChatContainerController.ChatsList)
            {
                chat.Dispose();
            }
            m_RISChatForm.Dispose();
        }
    }
}
