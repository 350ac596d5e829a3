/*
 * Manages one chat in the chat panel: it owns that chat's SingleChatControl, keeps the
 * participants (each mapped to a bubble colour) and the ordered list of messages, and passes the
 * control's user actions on through its own events. The header title and tooltip come from the
 * group name, or, when an RISContext is attached, from the patient name, the study description and
 * the status read from lookup tables and a worklist query, with extra handling for right-to-left
 * layout. InsertMsg picks a bubble side for each message by comparing it with the first or last
 * stored message, and can change that neighbour's side. Work on the shared
 * ConversationBoxController and on the message list happens on the shell's UI thread, through
 * RISShellView.Invoke where needed. Most members use m_ChatControl, so the full constructor must
 * have succeeded before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WPFBubblesChatControl;
using System.Windows.Forms;
using System.Threading.Tasks;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using System.Data;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using System.Text.RegularExpressions;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using InstantMessageServices.Common.Enums;
using Message = WPFBubblesChatControl.Message;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// Two controllers count as equal when their m_ChatInstanceId strings are equal. Dispose
    /// detaches every handler from the owned SingleChatControl and disposes it.
    /// </summary>
    public class SingleChatController : IEquatable<SingleChatController>, IDisposable
    {

        #region Events
        /// <summary>
        /// Each of these is raised with this controller as its argument. The first four are passed
        /// on from the matching SingleChatControl events; ChatTypeChanged is raised from the
        /// ChatType setter after the new type is stored.
        /// </summary>
        public event ChatControllerHandler LeaveAndCloseChat;
        public event ChatControllerHandler EditChatParticipantsClicked;
        public event ChatControllerHandler LeaveChat;
        public event ChatControllerHandler RenameGroupChat;
        public event ChatControllerHandler ChatTypeChanged;

        /// <summary>
        /// Passes the TreeNodeCS from the control straight through.
        /// StartNewChatWithUsersFromController and RemoveParticipantFromController get a new
        /// one-item list that holds a fresh ChatUser with the same name and key as the clicked
        /// user.
        /// </summary>
        public event TreeNodeCSHandler NewContactWasAddedToChat;
        public event ChatUsersHandler StartNewChatWithUsersFromController;
        public event ChatUsersHandler RemoveParticipantFromController;
        public event ChatUserHandler AddUserToContactsAndGroupsFromController;
        public event ChatUserHandler PresentUserDetailsFromSingleChatController;
        #endregion


        #region Consts
        /// <summary>
        /// Name of the data window that filterContactListFromDW resolves through
        /// CachableDWContainer to find the performing-staff search fields.
        /// </summary>
        private const string DW_NAME = "IMStudyContacts";
        /// <summary>
        /// Class-level marker characters. FixBiDirectionalString declares locals with the same
        /// names, which hide these inside that method.
        /// </summary>
        private const char LTR_EMBED = '\u202A';
        private const char POP_DIRECTIONAL = '\u200F';

        /// <summary>
        /// Instance field initializers, so each translation runs again whenever a controller is
        /// created, with the current translation settings.
        /// </summary>
        private string CREATE_CHAT_ERROR = GUIIntercept.ApplyTranslation("An error happened while opening the chat");

        /// <summary>
        /// Placeholder texts for the typing box when typing is disabled: the first when the user is
        /// a member but the chat has no participants, the second when the user is not a member.
        /// </summary>
        public string ADD_PARTICIPANTS_TO_CHAT = GUIIntercept.ApplyTranslation(InstantMessageServices.Common.CommonVariables.ADD_PARTICIPANTS_TO_CHAT);
        public string YOURE_NOT_A_PART_OF_THE_CHAT = GUIIntercept.ApplyTranslation(InstantMessageServices.Common.CommonVariables.YOURE_NOT_A_PART_OF_THE_CHAT);
        #endregion

        #region Members

        //Visual
        private SingleChatControl m_ChatControl;
        //Should init this member even if GUID was given for the new chat.
        public string m_ChatTitle = string.Empty;
        /// <summary>
        /// Header text for the conversation window. For a chat without context it mirrors
        /// m_ChatTitle. For a context chat it stays empty until syncConversationWindowHeader builds
        /// it from the configured template, and RefreshStatus empties it again so that it is
        /// rebuilt.
        /// </summary>
        public string m_ChatHeaderFormat = string.Empty;

        /// <summary>
        /// Shared conversation box. Messages, typing state and header data are pushed to it only
        /// while this chat's control is expanded.
        /// </summary>
        public ConversationBoxController m_ConversationBoxController;


        //Data
        public string m_toolTip = string.Empty;
        /// <summary>
        /// Status description from the Status lookup table. It is passed to the conversation window
        /// header and is refreshed by RefreshStatus.
        /// </summary>
        private string m_CurrentStatus = string.Empty;
        public bool m_IsChatWasRead = true;
        public bool m_IsChatContainsParticipants = true;         //Chats which doent contain participants are waiting to add , or labeled
        /// <summary>
        /// Typing is allowed only when this flag and m_IsChatContainsParticipants are both true.
        /// The IsPartOfTheChat and ThereAreParticipantsInTheChat setters recompute that value.
        /// </summary>
        public bool m_IsMePartOfTheChat = true;
        public bool m_IsMeAdmin = false;
        /// <summary>
        /// Placeholder passed to SetEnableTyping by the two setters. It is only assigned when
        /// typing becomes disabled, so once typing is enabled again it keeps its last text.
        /// </summary>
        private string m_MessageInTypingBox = string.Empty;

        public bool m_NeverExpandedBefore = true;

        /// <summary>
        /// Identity of the chat, used by Equals. The constructor takes it from the caller, derives
        /// it from two person keys, or creates a new GUID.
        /// </summary>
        public string m_ChatInstanceId;
        private string m_ChatType;
        /// <summary>
        /// Comma-separated full names of the current participants. It is rebuilt from
        /// m_DicOfColorsAndContacts each time the header is updated.
        /// </summary>
        private string m_StrOfParticipates;

        /// <summary>
        /// Highest message key confirmed as read. InsertMsg creates a message as read when its key
        /// is at most this value: with 120 stored, message 120 is read and 121 is unread.
        /// </summary>
        private long m_ConfirmAsReadLastMsgKey = 0;

        private bool m_HasMorePreviousMessages = true;      //By default it's true when we open a new chat. (since we don't have any messages at all).
        /// <summary>
        /// Stored messages, oldest at index 0. Bulk history is inserted at index 0. A live message
        /// is appended only when its key is greater than the last stored key, which keeps the keys
        /// ascending from the front.
        /// </summary>
        private List<Message> m_MessagesListToShow = new List<Message>();
        /// <summary>
        /// Study contacts found for a context chat. LoadCurrentStudyContacts and
        /// loadPerformingStaffContactsAsync replace it with a new list on each load.
        /// </summary>
        public List<ChatUser> m_listPerformingStaffContacts;
        /// <summary>
        /// Set by the refresh action, or by RefreshStatus when a refresh is due while the chat is
        /// collapsed. loadPerformingStaffContactsAsync reads it to decide whether to fetch DSC
        /// again, and LoadCurrentStudyContacts clears it.
        /// </summary>
        public bool m_RefreshPerformingStaffIsRequired = false;

        public bool NotifiedOfLeavingTheChat = false;
        /// <summary>
        /// Person key of the chat admin. The constructor and ChangeAdmin compare it with the
        /// current user's key to set m_IsMeAdmin.
        /// </summary>
        public long m_CreatedByPersonKey = 0;

        //The context for context-aware chats
        public RISContext m_Context { get; set; }

        //SiteWLKey for context-aware chat. Set only for context-aware chat
        public decimal m_SiteWLKey { get; set; }

        /// <summary>
        /// Colours are handed out by position modulo the list length, 10. With ten entries the 12th
        /// participant (index 11) gets index 1, Brown. Some colours appear twice, so two
        /// participants can share a colour even before the list wraps.
        /// </summary>
        private List<System.Drawing.Color> m_colorList = new List<System.Drawing.Color>
        {
            System.Drawing.Color.Blue,
            System.Drawing.Color.Brown,
            System.Drawing.Color.Green,
            System.Drawing.Color.Orange,
            System.Drawing.Color.Green,
            System.Drawing.Color.DeepPink,
            System.Drawing.Color.Blue,
            System.Drawing.Color.Purple,
            System.Drawing.Color.DarkOliveGreen,
            System.Drawing.Color.YellowGreen
        };
        /// <summary>
        /// Doubles as the set of current participants, since header text and participant counts are
        /// built from its keys. Lookups that use a newly built ChatUser match only as far as
        /// ChatUser's own equality allows.
        /// </summary>
        public Dictionary<ChatUser, System.Drawing.Color> m_DicOfColorsAndContacts { get; set; }

        /// <summary>
        /// Static, so one lock is shared by every controller. It guards the append to
        /// m_MessagesListToShow, together with a repeated check inside the lock.
        /// </summary>
        private static Object insertMessageLockObj = new object();
        /// <summary>
        /// While set, RefreshStatus returns at once so that it cannot overwrite the masked title
        /// set by makeContentReadable.
        /// </summary>
        public bool m_IsVip = false;
        #endregion

        #region public members
        /// <summary>
        /// Returns null after Dispose, or when the constructor failed before creating the control.
        /// </summary>
        public SingleChatControl ChatControl
        {
            get
            {
                return m_ChatControl;
            }
        }

        //Flag that indicates whether or not we sent a request to the DB to aquire all the previous messages of the chat.
        public bool HasNotYetRetrievedAllPreviousMessages
        {
            get
            {
                return m_HasMorePreviousMessages;
            }
            set
            {
                // Each assignment is logged with the chat id before the backing field changes.
                // DisplayPreviousMessagesOfChat reads the same field to decide whether to ask for
                // history.
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(string.Format("Chat id: {0} m_HasMorePreviousMessages value set to: {1}", m_ChatInstanceId, value));
                m_HasMorePreviousMessages = value;
            }
        }

        public long FirstReceivedMessageKey
        {
            get
            {
                // Returns 0 when no message is stored. Otherwise index 0 holds the oldest message,
                // because history is inserted at the front.
                if (m_MessagesListToShow == null || m_MessagesListToShow.Count == 0)
                    return 0;
                return m_MessagesListToShow[0].m_IMKey;
            }
        }

        /// <summary>
        /// The key of the last message of the conversation box
        /// </summary>
        public long LastReceivedMessageKey
        {
            get
            {
                // Returns 0 for an empty list. Otherwise this is the newest key and the bound that
                // InsertMsg compares live messages against.
                if (m_MessagesListToShow == null || m_MessagesListToShow.Count == 0) return 0;
                return m_MessagesListToShow[m_MessagesListToShow.Count - 1].m_IMKey;
            }
        }

        public string TypingBoxText
        {
            get
            {
                // Reads the text live from the conversation box. Nothing is cached here.
                return m_ConversationBoxController.GetTypingBoxText();
            }
        }
        public bool IsPartOfTheChat
        {
            get
            {
                return m_IsMePartOfTheChat;
            }
            set
            {
                m_IsMePartOfTheChat = value;
                if (m_ChatControl != null)
                {
                    // The control's chat-type display depends on membership, so it is redrawn
                    // before the typing state changes.
                    m_ChatControl.setChatType(m_ChatType, m_Context != null, m_IsMePartOfTheChat);
                }
                // On losing membership the placeholder switches to the not-a-part text and the
                // header is redrawn with the new flag. This step uses m_ChatControl without the
                // null check used just above.
                if (!m_IsMePartOfTheChat)
                {
                    m_MessageInTypingBox = YOURE_NOT_A_PART_OF_THE_CHAT;
                    m_ChatControl.SetHeader(m_ChatTitle, m_StrOfParticipates, m_IsMePartOfTheChat, m_toolTip);
                }
                // The conversation box is updated only while this chat is expanded. A collapsed
                // chat gets its typing state later from EnableControlsIfCurrUserIsPartOfTheChat.
                var enableTyping = m_IsMePartOfTheChat && m_IsChatContainsParticipants;
                if (this.Expanded)
                {
                    m_ConversationBoxController.SetEnableTyping(enableTyping, m_MessageInTypingBox);
                }
            }
        }

        public bool ThereAreParticipantsInTheChat
        {
            set
            {
                m_IsChatContainsParticipants = value;
                // The add-participants text is used only while the user is still a member, so the
                // not-a-part text set by IsPartOfTheChat takes priority over it.
                if (!m_IsChatContainsParticipants && m_IsMePartOfTheChat)
                {
                    m_MessageInTypingBox = ADD_PARTICIPANTS_TO_CHAT;
                }
                var enableTyping = m_IsMePartOfTheChat && m_IsChatContainsParticipants;
                if (this.Expanded)
                {
                    m_ConversationBoxController.SetEnableTyping(enableTyping, m_MessageInTypingBox);
                }
            }
        }

        public string ChatType
        {
            get
            {
                return m_ChatType;
            }
            set
            {
                // The control is updated with the incoming value before the field is stored, and
                // ChatTypeChanged fires after both. This setter needs a constructed m_ChatControl.
                m_ChatControl.setChatType(value, m_Context != null, IsPartOfTheChat);
                m_ChatType = value;
                if (ChatTypeChanged != null)
                {
                    ChatTypeChanged(this);
                }
            }
        }

        public bool Expanded
        {
            get
            {
                // Reports false when no control exists, so callers that check Expanded skip UI
                // work after Dispose.
                return m_ChatControl?.Expanded ?? false;
            }
            set
            {
                m_ChatControl.Expanded = value;
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Leaves m_ChatControl, the id and the participant dictionary unset. Most methods
        /// dereference them, so an instance made this way supports little beyond Equals with a null
        /// id.
        /// </summary>
        public SingleChatController()
        {
        }

        /// <summary>
        /// Ctor for existing chat which has guidID
        /// </summary>
        public SingleChatController(ConversationBoxController conversationBoxCtl, string chatId, string ownerName, RISContext context, string chatGroupName,
            long createdByUserKey, List<ChatUser> participants, string chatType, decimal? ppsCodeKey, decimal? spsCodeKey)

        {
            // The whole construction is wrapped in a try that only logs. If an exception occurs
            // before the control is created, the object is left with m_ChatControl null and no
            // handlers attached.
            try
            {
                m_ConversationBoxController = conversationBoxCtl;
                m_ChatType = chatType;
                // With no id given, a chat of type "O" without context gets an id from
                // TwoKeysToChatId on the first participant's key and the current user's key, so
                // the same pair of users maps to the same chat. Any other chat gets a fresh GUID.
                // The "O" path needs at least one participant; an empty list throws and ends in
                // the catch.
                if (chatId == null)
                {
                    //If this is a private chat then we don't create new guid for it every time the person chat with this one
                    if (m_ChatType.Equals("O") && context == null)
                    {
                        m_ChatInstanceId = RISChatController.TwoKeysToChatId(participants[0].UserKey, RISChatController.Instance.m_CurrentUserPersonKey);
                    }
                    else
                    {
                        m_ChatInstanceId = Guid.NewGuid().ToString();
                    }
                }
                else
                {
                    m_ChatInstanceId = chatId;
                }
                //Context chat
                if (context != null)
                {
                    //Header format example: <Patient name> – <Study description> (<Study status>)
                    string patientName = string.Empty;
                    string spsDescription = string.Empty;
                    string statusDescription = string.Empty;

                    // A context chat takes its title from the patient name, the study description
                    // and the status, as the header example above shows.
                    m_Context = context;
                    decimal SiteWorklistKey = m_Context.SiteWorklistKey;
                    this.m_SiteWLKey = context.SiteWorklistKey;

                    patientName = m_Context.PatientFullName;

                    // The PPS code key wins over the SPS code key. With ppsCodeKey null and
                    // spsCodeKey 7, the lookup uses 7. When neither has a value it uses 0.
                    decimal spsCode = 0;
                    if (ppsCodeKey.HasValue)
                    {
                        spsCode = ppsCodeKey.Value;
                    }
                    else if (spsCodeKey.HasValue)
                    {
                        spsCode = spsCodeKey.Value;
                    }

                    SPSCodes spsCodes = new SPSCodes();
                    // The newly created SPSCodes object only supplies its DataSetName. The data
                    // comes from the data store's lookup table under that name.
                    spsCodes = (SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodes.DataSetName);
                    SPSCodes.SPS_CODERow spsCodeRow = spsCodes.SPS_CODE.FindBySPS_CODE_KEY(spsCode);
                    // When no row matches, the description stays empty and the title simply omits
                    // it.
                    if (spsCodeRow != null)
                    {
                        spsDescription = spsCodeRow.DESCRIPTION;
                    }

                    Status status = new Status();
                    status = (Status)RISDataStore.getInstance().getLookupTable(status.DataSetName);
                    Status.STATUSRow statustRow = status.STATUS.FindBySTATUS_KEY(m_Context.StatusKey);
                    if (statustRow != null)
                    {
                        m_CurrentStatus = statustRow.DESCRIPTION;
                        statusDescription = m_CurrentStatus;
                    }
                    // In right-to-left layout each piece goes through FixBiDirectionalString and
                    // the order changes. With patient P, description D and status S, the
                    // left-to-right title is "P - D (S)", and the right-to-left format places
                    // "(S)" first, then D, the dash and P, each wrapped in direction markers.
                    var dash = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? ForceLTR("-") : "-";
                    var openBrackets = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? ForceLTR("(") : "(";
                    var closeBracket = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? ForceLTR(")") : ")";
                    m_ChatTitle = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? string.Format("{3}{4}{5} {0} {1} {2} ",
                        FixBiDirectionalString(spsDescription),
                        FixBiDirectionalString(dash),
                        FixBiDirectionalString(patientName),
                        FixBiDirectionalString(openBrackets),
                        FixBiDirectionalString(statusDescription),
                         FixBiDirectionalString(closeBracket)) : string.Format("{0} {1} {2} {3}{4}{5}", patientName, dash, spsDescription, openBrackets, statusDescription, closeBracket);

                    // The tooltip always uses the left-to-right order without markers, whatever
                    // the form's direction.
                    m_toolTip = string.Format("{0} {1} {2} {3}{4}{5}", patientName, dash, spsDescription, openBrackets, statusDescription, closeBracket);
                }
                else
                {
                    // A blank group name leaves m_ChatTitle at its current value, empty on a fresh
                    // instance. The header format copies the title in either case.
                    if (!String.IsNullOrWhiteSpace(chatGroupName))
                    {
                        m_ChatTitle = chatGroupName;
                    }
                    m_ChatHeaderFormat = m_ChatTitle;
                }

                //Now we need to update the name display of the group

                m_ChatControl = new SingleChatControl(ownerName, chatType, m_Context != null, IsPartOfTheChat);
                // Every control event is routed to a private relay below. Dispose removes them
                // through EventHelper.UnRegisterAllEvents.
                m_ChatControl.LeaveAndCloseChat += leaveAndCloseChat;
                m_ChatControl.EditChatParticipantsClick += editChatParticipantsClick;
                m_ChatControl.LeaveChat += leaveChat;
                m_ChatControl.RefreshChat += refreshChat;
                m_ChatControl.RenameChatGroup += renameChatGroup;
                m_ChatControl.StartNewChatWithUser += startNewChatWithUser;
                m_ChatControl.RemoveParticipantFromChat += removeParticipantFromChat;
                m_ChatControl.NewContactWasAddedToChat += newContactWasAddedToChat;
                m_ChatControl.AddUserToContactsAndGroupsCtl += addUserToContactsAndGroupsCtl;
                m_ChatControl.PresentUserDetails += presentUserDetails;

                // A null participants list throws here and is caught. An empty list gives an empty
                // string.
                m_StrOfParticipates = String.Join(", ", participants.Select(x => x.FullName));
                m_CreatedByPersonKey = createdByUserKey;
                // Admin status is true only when the creator key equals the current user's key.
                // ChangeAdmin applies the same rule later.
                if (createdByUserKey == RISChatController.Instance.m_CurrentUserPersonKey)
                {
                    m_IsMeAdmin = true;
                }
                else
                {
                    m_IsMeAdmin = false;
                }

                //Assign color to every contact in the chat.
                mapParticipantsToColor(participants);


                // With no participants the setter switches the typing placeholder to the
                // add-participants text before the header is first drawn.
                if (m_DicOfColorsAndContacts == null || m_DicOfColorsAndContacts.Count == 0)
                {
                    ThereAreParticipantsInTheChat = false;
                }

                // The header is drawn last so that it shows the final title, participant names,
                // membership and tooltip.
                m_ChatControl.SetHeader(m_ChatTitle, m_StrOfParticipates, m_IsMePartOfTheChat, m_toolTip);
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Error(String.Format("SingleChatController Ctor for existing chat which has guidID failed: {0}", e.ToString()));
            }

        }

        /// <summary>
        /// Builds the conversation header for a context chat from
        /// InstantMessageContextChatHeaderFormat in the system configuration by replacing its
        /// placeholders. Any exception gives an empty string, which syncConversationWindowHeader
        /// stores and then tries to build again on its next call.
        /// </summary>
        private string createContextChatHeaderFormat(SPSDetail.SPSRow spsRow, PPSDetail.PPSRow ppsRow,
            PatientDetail.PERSONRow personRow, string patientId)
        {
            try
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("createContextChatHeaderFormat start");
                //First Name
                string firstName = (personRow != null && !personRow.IsFIRST_NAMENull()) ? personRow.FIRST_NAME : String.Empty;
                //Last Name
                string lastName = (personRow != null && !personRow.IsNull("LAST_NAME")) ? personRow.LAST_NAME : String.Empty;
                //Study Description
                string studyDescription = string.Empty;
                // A non-blank PPS description is preferred. Otherwise the SPS description is used,
                // and with neither row the description stays empty.
                if (ppsRow != null && !ppsRow.DESCRIPTION.IsNullEmptyOrSpaces())
                {
                    studyDescription = ppsRow.DESCRIPTION;
                }
                else if (spsRow != null)
                {
                    studyDescription = spsRow.DESCRIPTION;
                }

                //Scan Date/Time and HL7 UID
                DateTime scanDateTime = (spsRow != null && !spsRow.IsSTART_DATETIMENull()) ? spsRow.START_DATETIME : new DateTime();
                // With no SPS row the PACS_SPS_ID placeholder is replaced with an empty string.
                var hl7UID = spsRow == null ? string.Empty : spsRow.PACS_SPS_ID;

                //Get the head format from the config file and replace the contents with the proper fields
                var headerFormat = ((SystemConfiguration)GUIConfiguration.getInstance()).InstantMessageContextChatHeaderFormat;
                // A literal backslash followed by N in the configured text becomes a real line
                // break.
                headerFormat = headerFormat.Replace("\\N", Environment.NewLine);
                headerFormat = headerFormat.Replace("{STUDY_DESCRIPTION}", studyDescription);
                headerFormat = headerFormat.Replace("{STUDY_DESCRIPTION}", studyDescription);
                // Missing person data yields empty strings, so those placeholders disappear from
                // the header instead of staying as raw tags.
                headerFormat = headerFormat.Replace("{PATIENT_LAST_NAME}", lastName);
                headerFormat = headerFormat.Replace("{PATIENT_FIRST_NAME}", firstName);
                headerFormat = headerFormat.Replace("{PATIENT_ID}", patientId);
                headerFormat = headerFormat.Replace("{PACS_SPS_ID}", hl7UID);

                //Change the string "{SPS_START_DATE_TIME:MM/dd/yyyy hh:mm}" to the proper scanDateTime
                if (headerFormat.Contains("{SPS_START_DATE_TIME:"))    //Date & time format
                {
                    // Handles the first date tag only. For "{SPS_START_DATE_TIME:MM/dd/yyyy
                    // hh:mm}" the format between the colon and the closing brace is "MM/dd/yyyy
                    // hh:mm". A tag without a closing brace makes Substring throw, which the catch
                    // turns into an empty header.
                    int tagStart = headerFormat.IndexOf("{SPS_START_DATE_TIME:");
                    int tagEnd = headerFormat.IndexOf("}", tagStart);
                    string tagReplace = headerFormat.Substring(tagStart, tagEnd - tagStart + 1);
                    string format = tagReplace.Substring("{SPS_START_DATE_TIME:".Length, tagReplace.Length - "{SPS_START_DATE_TIME:".Length - 1);
                    // A default DateTime, meaning the SPS row had no start time, produces an empty
                    // date. The Replace call then substitutes every identical copy of the tag.
                    string scanDateTimeStr = scanDateTime.Equals(new DateTime()) ? string.Empty : string.Format("{0:" + format + "}", scanDateTime);
                    headerFormat = headerFormat.Replace(tagReplace, scanDateTimeStr);
                }
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("createContextChatHeaderFormat end");
                return headerFormat;
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Error("createContextChatHeaderFormat failed: " + e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Refreshs the chat title and tooltip with the current status
        /// </summary>
        public async void RefreshStatus()
        {
            // An async void method, so callers get control back at the first await and cannot
            // observe when it finishes. Every exception, including one after the await, is caught
            // and logged here.
            try
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("RefreshStatus start");
                // The VIP check comes first so that the masked title set by makeContentReadable
                // survives refreshes.
                if (m_IsVip)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("RefreshStatus end");
                    return;
                }

                //Update the status text
                if (m_Context != null && m_Context.SiteWorklistKey != null)
                {
                    string patientName = string.Empty;
                    string spsDescription = string.Empty;
                    decimal? ppsCodeKey = null;
                    decimal? spsCodeKey = null;
                    string statusDescription = string.Empty;
                    //Get the latest status and record count
                    var decStatusKey = m_Context.StatusKey;

                    // Fetches the single SiteWorklist row for this context through the OData
                    // client. When started on the UI thread, the code after the await resumes
                    // there under the Windows Forms synchronization context.
                    var result = await InstantMessagingController.Instance.OdataClient.For<InstantMessageServices.Models.SiteWorklist>().Filter(x => x.SiteWorklistKey == m_Context.SiteWorklistKey).Top(1).FindEntriesAsync();
                    var worklistsRowsList = result;
                    if (m_ChatControl != null)
                    {
                        // First throws when the query returns no rows. The outer catch logs this
                        // and leaves the title unchanged.
                        var siteWorklistRow = worklistsRowsList.ToList().First();

                        //Update the member variables of the context
                        reCreateContext(siteWorklistRow, m_Context);

                        patientName = m_Context.PatientFullName;
                        ppsCodeKey = siteWorklistRow.PpsCodeKey;
                        spsCodeKey = siteWorklistRow.SpsCodeKey;
                        decimal spsCode = 0;
                        if (ppsCodeKey.HasValue)
                        {
                            spsCode = ppsCodeKey.Value;
                        }
                        else if (spsCodeKey.HasValue)
                        {
                            spsCode = spsCodeKey.Value;
                        }

                        // The PPS description from the service is preferred. The SPS code lookup
                        // runs only when there is no PPS row or its description is null.
                        PPSDetail ppsDetails = ((ServiceWse)RISDataStore.getInstance()).getPPSDetails(m_Context.PPSKEY);
                        PPSDetail.PPSRow ppsRow = null;
                        if (ppsDetails != null && ppsDetails.PPS != null && ppsDetails.PPS.Count > 0)
                        {
                            ppsRow = ppsDetails.PPS[0];
                        }
                        if (ppsRow != null && !ppsRow.IsDESCRIPTIONNull())
                        {
                            spsDescription = ppsRow.DESCRIPTION;
                        }
                        else
                        {
                            SPSCodes spsCodes = new SPSCodes();
                            spsCodes = (SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodes.DataSetName);
                            SPSCodes.SPS_CODERow spsCodeRow = spsCodes.SPS_CODE.FindBySPS_CODE_KEY(spsCode);
                            if (spsCodeRow != null)
                            {
                                spsDescription = spsCodeRow.DESCRIPTION;
                            }
                            
                            spsCodes = null;
                            spsCodeRow = null;
                        }

                        Status status = new Status();
                        status = (Status)RISDataStore.getInstance().getLookupTable(status.DataSetName);
                        Status.STATUSRow statusRow = status.STATUS.FindBySTATUS_KEY(m_Context.StatusKey);
                        if (statusRow != null)
                        {
                            m_CurrentStatus = statusRow.DESCRIPTION;
                            statusDescription = m_CurrentStatus;
                        }

                        // The participant string is rebuilt here too, so a refresh also picks up
                        // membership changes made earlier.
                        m_StrOfParticipates = String.Join(", ", m_DicOfColorsAndContacts.Select(x => x.Key.FullName));

                        // An expanded chat reloads its study contacts at once when a refresh is
                        // pending or the status key changed, for example from 5 to 6. A collapsed
                        // chat only sets the pending flag. An expanded chat with no change does
                        // neither.
                        if (this.Expanded && (m_RefreshPerformingStaffIsRequired || decStatusKey != m_Context.StatusKey))
                        {
                            LoadCurrentStudyContacts();
                            RISChatController.Instance.UpdateChatNavBar();
                        }
                        else
                        {
                            if (!this.Expanded && !m_RefreshPerformingStaffIsRequired)
                            {
                                m_RefreshPerformingStaffIsRequired = true;
                            }
                        }

                        var dash = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? ForceLTR("-") : "-";
                        var openBrackets = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? ForceLTR("(") : "(";
                        var closeBracket = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? ForceLTR(")") : ")";
                        m_ChatTitle = RISChatController.Instance.m_RISChatForm.RightToLeft == RightToLeft.Yes ? string.Format("{3}{4}{5} {0} {1} {2} ",
                         FixBiDirectionalString(spsDescription),
                         FixBiDirectionalString(dash),
                         FixBiDirectionalString(patientName),
                         FixBiDirectionalString(openBrackets),
                         FixBiDirectionalString(statusDescription),
                         FixBiDirectionalString(closeBracket)) : string.Format("{0} {1} {2} {3}{4}{5}", patientName, dash, spsDescription, openBrackets, statusDescription, closeBracket);

                        m_toolTip = string.Format("{0} {1} {2} {3}{4}{5}", patientName, dash, spsDescription, openBrackets, statusDescription, closeBracket);
                        m_ChatControl.SetHeader(m_ChatTitle, m_StrOfParticipates, m_IsMePartOfTheChat, m_toolTip);
                        // Emptying the header format makes syncConversationWindowHeader rebuild it
                        // from the context's DSC data, which may have changed along with the
                        // status.
                        m_ChatHeaderFormat = string.Empty;
                        if (m_ChatControl.Expanded)
                        {
                            syncConversationWindowHeader();
                        }

                        patientName = null;
                        spsDescription = null;
                        ppsCodeKey = null;
                        spsCodeKey = null;
                        statusDescription = null;
                        result = null;
                        worklistsRowsList = null;
                        ppsDetails = null;
                        ppsRow = null;
                        status = null;
                        statusRow = null;
                        dash = null;
                        openBrackets = null;
                        closeBracket = null;
                    }
                    else
                    {
                        // With no control the method returns before the end log and before any
                        // header update.
                        return;
                    }
                }
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("RefreshStatus end");
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Error("RefreshStatus error: " + e.ToString());
            }
        }

        /// <summary>
        /// Wraps runs of ASCII letters, digits, '+', '-' and spaces in direction markers so that
        /// Latin text keeps its order inside right-to-left text. For "CT Head (S)", the run "CT
        /// Head " becomes a space, a marker, "CT Head", a space and a marker. Runs that parse as
        /// numbers are left alone, and the whole result is wrapped once more. A null input throws
        /// and gives an empty string.
        /// </summary>
        private string FixBiDirectionalString(string textToFix)
        {
            try
            {
                // These locals hide the class constants of the same names, so this method uses the
                // values declared here.
                var LTR_EMBED = '\u200E';
                var POP_DIRECTIONAL = '\u200F';
                StringBuilder fixedStr = new StringBuilder(textToFix.Replace("\r", "").Replace("\n", string.Format("{0}", '\n')));
                Regex regexObj = new Regex(@"[A-Za-z0-9-+ ]+");
                MatchCollection matchResults = regexObj.Matches(fixedStr.ToString());
                foreach (Match str in matchResults)
                {
                    // A run that is only a single space is left unwrapped.
                    if (str.Value == " ")
                        continue;
                    var num = 0.0;
                    // After + - * / are removed, a run such as "12-5" reads as the number 125 and
                    // stays unwrapped. A lone "-" becomes empty, fails to parse, and is wrapped.
                    if (double.TryParse(RemoveAcceptedChars(str.Value), out num))
                    {
                        continue;
                    }
                    var newTxt = str.Value.Trim();

                    // StringBuilder.Replace changes every occurrence of the run's text, not only
                    // the matched position.
                    fixedStr.Replace(str.Value, " " + LTR_EMBED + newTxt + " " + POP_DIRECTIONAL);
                }
                return LTR_EMBED + fixedStr.ToString() + POP_DIRECTIONAL;
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Error(string.Format("Exception happened in FixBiDirectionalString for chatId: {0}. Exception: {1}", m_ChatInstanceId, e.ToString()));
                return "";
            }
        }

        /// <summary>
        /// Strips the arithmetic signs so that expressions such as "2+3" count as numbers in
        /// FixBiDirectionalString.
        /// </summary>
        private string RemoveAcceptedChars(string p)
        {
            return p.Replace("+", "").Replace("-", "").Replace("*", "").Replace("/", "");
        }

        /// <summary>
        /// Returns its input unchanged, so the right-to-left title differs from the left-to-right
        /// one only in order and in the FixBiDirectionalString wrapping.
        /// </summary>
        private string ForceLTR(string inputStr)
        {
            return inputStr;
        }

        //Update the header of the chat
        private void syncConversationWindowHeader()
        {
            //If no formatted header yet, try to get it from the record
            if (m_ChatHeaderFormat.IsNullEmptyOrSpaces() && m_Context != null)
            {
                // The header is built only when it is still empty and a context exists. When DSC
                // has not been loaded yet the method returns without touching the conversation
                // box; loadPerformingStaffContactsAsync calls it again after the load.
                if (m_Context.DSC != null)
                {
                    SPSDetail.SPSRow spsRow = null;
                    if (m_Context.DSC.spsDetail != null && m_Context.DSC.spsDetail.SPS != null && m_Context.DSC.spsDetail.SPS.Count > 0)
                    {
                        // Only the first SPS, PPS and PERSON rows are used. Empty tables leave the
                        // row null, and createContextChatHeaderFormat treats a null row as empty
                        // text.
                        spsRow = m_Context.DSC.spsDetail.SPS[0];
                    }
                    PPSDetail.PPSRow ppsRow = null;
                    if (m_Context.DSC.ppsDetail != null && m_Context.DSC.ppsDetail.PPS != null && m_Context.DSC.ppsDetail.PPS.Count > 0)
                    {
                        ppsRow = m_Context.DSC.ppsDetail.PPS[0];
                    }
                    PatientDetail.PERSONRow personRow = null;
                    if (m_Context.DSC.patientDetail != null && m_Context.DSC.patientDetail.PERSON.Count > 0)
                    {
                        personRow = m_Context.DSC.patientDetail.PERSON[0];
                    }
                    m_ChatHeaderFormat = createContextChatHeaderFormat(spsRow, ppsRow, personRow, m_Context.PatientID);
                }
                else
                {
                    //Do nothing if we cannot get the header data
                    return;
                }
            }

            // Participant counts come from the chat control, so this needs a live ChatControl. For
            // a chat without context the stored title is sent as the header.
            var totalParticipantsCount = ChatControl.GetTotalParticipantCountNumber();
            var onlineParticipantsCount = ChatControl.GetOnlineParticipantCountNumber();

            m_ConversationBoxController.SyncConversationWindowHeader(m_ChatHeaderFormat, m_StrOfParticipates,
                m_CurrentStatus, totalParticipantsCount,
                onlineParticipantsCount);
        }

        /// <summary>
        /// Copies the refreshed worklist values into the context. A nullable field is copied only
        /// when it has a value, so a missing value keeps the old one. StatusKey, PatientPK and
        /// SiteWorklistKey are always overwritten.
        /// </summary>
        private void reCreateContext(InstantMessageServices.Models.SiteWorklist siteWl, RISContext context)
        {
            context.StatusKey = siteWl.StatusKey;

            if (siteWl.DictationKey.HasValue)
                context.DictationKey = siteWl.DictationKey.Value;

            if (siteWl.LinkedId.HasValue)
                context.LinkedID = siteWl.LinkedId.Value;

            if (siteWl.OrderKey.HasValue)
                context.OrderID = siteWl.OrderKey.Value;

            context.PatientPK = siteWl.PatientPersonKey;

            if (siteWl.PpsKey.HasValue)
                context.PPSKEY = siteWl.PpsKey.Value;

            if (siteWl.MessageCrKey.HasValue)
                context.CRMessageKey = siteWl.MessageCrKey.Value;

            if (siteWl.ReportKey.HasValue)
                context.ReportKey = siteWl.ReportKey.Value;

            if (siteWl.RequestedProcedureId.HasValue)
                context.RequestedProcID = siteWl.RequestedProcedureId.Value;

            context.SiteWorklistKey = siteWl.SiteWorklistKey;

            if (siteWl.SpsId.HasValue)
                context.SPSID = siteWl.SpsId.Value;

        }

        private void mapParticipantsToColor(List<ChatUser> participants)
        {
            // Starts a new dictionary. A participant that equals an earlier one overwrites its
            // entry with the later colour, so the count can end up smaller than the list.
            m_DicOfColorsAndContacts = new Dictionary<ChatUser, System.Drawing.Color>();
            for (int i = 0; i < participants.Count; i++)
            {
                m_DicOfColorsAndContacts[participants[i]] = m_colorList[i % m_colorList.Count];
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Participants: {0}, {1} got color: {2}",
                    participants[i].UserKey, participants[i].FullName, m_colorList[i % m_colorList.Count]));
            }
        }

        #endregion

        #region Methods

        public void MarkChatHeaderAsRead()
        {
            m_IsChatWasRead = true;
            // The flag and the control's visual state are changed together. Both methods need a
            // live control.
            m_ChatControl.MarkAsRead();
        }

        public void MarkChatHeaderAsUnread()
        {
            m_IsChatWasRead = false;
            m_ChatControl.MarkAsUnread();
        }

        /// <summary>
        /// Each message is inserted at index 0 in turn. To end with the oldest first, the list must
        /// run from newest to oldest: [3,2,1] gives [3], then [2,3], then [1,2,3]. A null list is
        /// ignored.
        /// </summary>
        public void AddPreviousMessages(List<InstantMessageServices.Models.InstantMessage> listOfMessages)
        {
            if (listOfMessages == null)
            {
                return;
            }
            foreach (InstantMessageServices.Models.InstantMessage iMsg in listOfMessages)
            {
                InsertMsg(iMsg, true);
            }
        }

        #region ChatParticipants management
        public void AddToContactChatParticipants(ChatUser user)
        {
            // Marshals to the shell's UI thread through the blocking Invoke when called from
            // another thread, because the colour map and the control are only changed there.
            if (!RISShellView.getInstance().InvokeRequired)
            {
                addContactToChat(user);
            }
            else
            {
                RISShellView.getInstance().Invoke(new Action(() =>
                {
                    addContactToChat(user);
                }));
            }
        }

        /// <summary>
        /// Add a participant to the chat.
        /// </summary>
        /// <param name="userToAdd"></param>
        private void addContactToChat(ChatUser userToAdd)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("addContactToChat start");
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Attach collor to the contact");
            // The colour index is the current participant count. With three participants the new
            // one gets index 3, Orange. Adding someone already in the dictionary replaces their
            // colour without changing the count.
            int count = m_DicOfColorsAndContacts.Count;
            m_DicOfColorsAndContacts[userToAdd] = m_colorList[count % m_colorList.Count];
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Participants: {0}, {1} got color: {2}", userToAdd.UserKey, userToAdd.FullName, m_colorList[count % m_colorList.Count]));
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Add the contact to the chat control");
            m_ChatControl.AddContactToThisChat(m_ChatType, m_Context != null, userToAdd, m_CreatedByPersonKey);
            // After the assignment the dictionary holds at least one entry, so the chat is marked
            // as having participants. That re-enables typing when the user is a member.
            if (m_DicOfColorsAndContacts.Count > 0)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("this is the first participant in the chat - update that chat has participants in it");
                ThereAreParticipantsInTheChat = true;
            }
            updateChatHeader();
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("addContactToChat end");
        }

        public void RemoveContactFromChatParticipants(List<ChatUser> users)
        {
            if (!RISShellView.getInstance().InvokeRequired)
            {
                // Keys are copied to a list first so that entries can be removed while looping.
                // Matching uses UserKey only, so a passed ChatUser with another name still removes
                // the entry.
                List<ChatUser> allKeys = m_DicOfColorsAndContacts.Keys.ToList();
                foreach (ChatUser user in allKeys)
                {
                    if (users.Any(u => u.UserKey == user.UserKey))
                    {
                        LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Remove contact: {0}, {1} from the chat: {2}",
                            user.UserKey, user.FullName, m_ChatInstanceId));
                        m_DicOfColorsAndContacts.Remove(user);
                        m_ChatControl.RemoveContactFromCurrentChat(user, ChatType, this.m_Context != null, m_CreatedByPersonKey);
                    }
                }
                // Removing the last participant disables typing through the setter, with the
                // add-participants text when the user is still a member.
                if (m_DicOfColorsAndContacts.Count == 0)
                {
                    ThereAreParticipantsInTheChat = false;
                }

                updateChatHeader();
            }
            else
            {
                // Runs itself again on the UI thread. Invoke blocks the caller until the removal
                // and the header update are done.
                RISShellView.getInstance().Invoke(new Action(() =>
                {
                    RemoveContactFromChatParticipants(users);
                }));
            }
        }

        public void DisplayPreviousMessagesOfChat()
        {
            // History is requested only for an expanded chat that has not been marked as fully
            // loaded.
            if (m_ChatControl != null && m_ChatControl.Expanded)
            {
                if (m_HasMorePreviousMessages)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Display Previous messages of chat: {0}",
                        m_ChatInstanceId));
                    m_ConversationBoxController.DisplayPreviousMessages();
                }
            }
        }

        private void updateChatHeader()
        {
            // Rebuilds the participant names before redrawing, so every caller that changed the
            // dictionary gets a matching header. The conversation window header follows only when
            // the chat is expanded.
            m_StrOfParticipates = String.Join(", ", m_DicOfColorsAndContacts.Select(x => x.Key.FullName));
            m_ChatControl.SetHeader(m_ChatTitle, m_StrOfParticipates, m_IsMePartOfTheChat, m_toolTip);
            //Update the participants count on the conversation window header
            if (m_ChatControl.Expanded)
            {
                syncConversationWindowHeader();
            }
        }

        public void SetLoadingGif()
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Set loading gif in chat: {0}",
                m_ChatInstanceId));
            m_ChatControl.SetLoadingGif();
        }

        public void RemoveLoadingGif()
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Remove loading gif in chat: {0}",
                m_ChatInstanceId));
            m_ChatControl.RemoveLoadingGif();
        }

        public void FillCurrPerformingStaffAndParticipants(string chatType, List<ChatUser> currentChatUsers, List<ChatUser> currentStudyUsers,
            RISContext context, long createdByPersonKey)
        {
            m_ChatControl.FillCurrChatAndCurrStudyContacts(chatType, currentChatUsers, currentStudyUsers, context, createdByPersonKey);
        }

        /// <summary>
        /// Loads the list of the study contacts for the chat if the chat is a context chat.
        /// </summary>
        public void LoadCurrentStudyContacts()
        {
            //Only for context awareness chat
            if (this.m_Context == null)
            {
                // Without a context there is no performing staff, so the control receives an empty
                // staff list together with the current participants.
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(string.Format("Chat: {0} does not have context. Load its participants list: {1}", m_ChatInstanceId, string.Join(", ", this.m_DicOfColorsAndContacts.Keys.Select(a => a.FullName))));
                this.m_listPerformingStaffContacts = new List<ChatUser>();
                FillCurrPerformingStaffAndParticipants(ChatType, m_DicOfColorsAndContacts.Keys.ToList(), m_listPerformingStaffContacts, m_Context, m_CreatedByPersonKey);
            }
            else
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Chat: {0} has a context. load the performing staff list", m_ChatInstanceId));
                loadPerformingStaffContactsAsync();
            }
            // Cleared after the call returns. loadPerformingStaffContactsAsync has already read
            // the flag while deciding whether to fetch again, so this order matters.
            m_RefreshPerformingStaffIsRequired = false;
        }

        /// <summary>
        /// Fetches DSC again when it is missing or a refresh is pending; otherwise it filters the
        /// DSC already held. The fetch runs on a Task and everything after it is marshalled back
        /// with Invoke. The end log is written before a background fetch completes.
        /// </summary>
        private void loadPerformingStaffContactsAsync()
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("loadPerformingStaffContactsAsync start");
            this.m_listPerformingStaffContacts = new List<ChatUser>();
            if (this.m_Context.DSC == null || m_RefreshPerformingStaffIsRequired)
            {
                // The loading animation stays until the UI callback runs, which happens whether or
                // not the fetch failed.
                SetLoadingGif();
                new Task(() =>
                {
                    try
                    {
                        // If the fetch throws, DSC keeps its previous value, possibly null, and
                        // the staff list stays empty.
                        this.m_Context.DSC = ((ServiceWse)RISDataStore.getInstance()).getDSCWithoutLOBs(this.m_Context.SiteWorklistKey);
                    }
                    catch (Exception e)
                    {
                        LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Error(String.Format("Exception happened while retrieving data for performing staff for chat: {0}. Exception: {1}", m_ChatInstanceId, e.ToString()));
                    }
                    // Invoke blocks the worker until the list is filtered, the control is filled
                    // and the header is synced.
                    RISShellView.getInstance().Invoke(new Action(() =>
                    {
                        if (this.m_Context.DSC != null)
                        {
                            this.m_listPerformingStaffContacts = filterContactListFromDW();
                        }
                        LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("List of performing staff of chat: {0} is: {1}", m_ChatInstanceId, string.Join(", ", this.m_listPerformingStaffContacts.Select(a => a.FullName))));
                        FillCurrPerformingStaffAndParticipants(ChatType, m_DicOfColorsAndContacts.Keys.ToList(), m_listPerformingStaffContacts, this.m_Context, m_CreatedByPersonKey);
                        if (m_ChatControl.Expanded)
                        {
                            syncConversationWindowHeader();
                        }
                        RemoveLoadingGif();
                    }));
                }).Start();
            }
            else
            {
                if (this.m_Context.DSC != null)
                {
                    this.m_listPerformingStaffContacts = filterContactListFromDW();
                }

                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("List of performing staff of chat: {0} is: {1}", m_ChatInstanceId, string.Join(", ", this.m_listPerformingStaffContacts.Select(a => a.FullName))));
                FillCurrPerformingStaffAndParticipants(ChatType, m_DicOfColorsAndContacts.Keys.ToList(), m_listPerformingStaffContacts, this.m_Context, m_CreatedByPersonKey);
            }
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("loadPerformingStaffContactsAsync end");
        }

        /// <summary>
        /// Loads the list of the study contacts (performing staff) from the IMStudyContacts DW.
        /// </summary>
        /// <returns></returns>
        private List<ChatUser> filterContactListFromDW()
        {
            // Reads the search fields of the DW_NAME data window to learn which DSC dataset, table
            // and field hold staff keys, then turns the matching rows into ChatUser entries named
            // with the field's translated design comment and the person's first and last name. Any
            // exception gives an empty list.
            try
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("filterContactListFromDW start");
                List<ChatUser> contactsFullNames = new List<ChatUser>();

                Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow fakeDw = null;
                fakeDw = CachableDWContainer.GetSingleDWInstance(@"DataWindow.dll", "DataWindow.dw." + DW_NAME);

                Type type = CachableDWContainer.GetDWType(DW_NAME);
                if (type != null)
                {
                    //Let's get an instance of the DW to extract the filtering information
                    Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw = System.Activator.CreateInstance(type) as Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow;
                    foreach (System.Windows.Forms.Control ctl in Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(dw))
                    {
                        if (ctl is Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch)
                        {
                            string dataSetName = dw.fieldInfoProvider.GetDataSet(ctl);
                            string dataTable = dw.fieldInfoProvider.GetDataTable(ctl);
                            string dataField = dw.fieldInfoProvider.GetField(ctl);
                            string designComment = GUIIntercept.ApplyTranslation((dw.fieldInfoProvider.GetDesignComment(ctl)));
                            bool isFilteredByResource = true;
                            // A SpecialKeyHandling of "PERSON_KEY" means the field already holds a
                            // person key. Otherwise the value is a resource id that is mapped to a
                            // person through the RESOURCE_ID table.
                            if ((ctl as TextBoxSearch).SpecialKeyHandling != null && (ctl as TextBoxSearch).SpecialKeyHandling.Equals("PERSON_KEY"))
                            {
                                isFilteredByResource = false;
                            }
                            // A search field with no table or field ends the whole scan and
                            // returns the contacts collected so far, not just an empty list.
                            if (dataTable == string.Empty || dataField == string.Empty)
                            {
                                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("filterContactListFromDW end");
                                return contactsFullNames;    //just return an empty list because we are not interested to parse the DW for any other combination of data set, datatable, datafield etc.
                            }

                            string dataType = r2DynamicSearch.Filters.FilterField.GetType(dataTable, dataField);
                            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Filter data set: {0}, data table: {1}, data field: {2}, design comment: {3}, dataType: {4}, and isFilteredByResource = {5}",
                                                                                            dataSetName, dataTable, dataField, designComment, dataType, isFilteredByResource));

                            if (this.m_Context == null)
                            {
                                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Context is null");
                                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("filterContactListFromDW end");
                                return contactsFullNames;    //just return an empty list because initiated context must not be null
                            }

                            var datasetsList = this.m_Context.DSC.toDataSetArrayList();
                            foreach (DataSet ds in datasetsList)
                            {
                                // Only the dataset whose name matches the field's dataset is used.
                                // After it is handled, the break stops the search through the
                                // remaining datasets.
                                if (ds == null || !ds.DataSetName.Equals(dataSetName))
                                    continue;

                                if (ds.Tables[dataTable] == null || ds.Tables[dataTable].Rows.Count == 0)
                                {
                                    break;
                                }

                                string filter = dw.fieldInfoProvider.GetFilterField(ctl);
                                object filterValue = dw.fieldInfoProvider.GetFilterValue(ctl);

                                //Construct the select string
                                string filterSelect = string.Empty;
                                // The filter becomes a DataTable.Select expression. "<FreeForm>"
                                // uses the value as the whole expression. A string column gives,
                                // for example, "ROLE ='R'" and any other column "ROLE = 3". An
                                // unknown column name throws and ends in the catch.
                                if (!filter.IsNullEmptyOrSpaces())
                                {
                                    if (filter == "<FreeForm>")
                                    {
                                        filterSelect = (string)(filterValue);
                                    }
                                    else
                                    {
                                        if (ds.Tables[dataTable].Columns[filter].DataType == typeof(string))
                                        {
                                            filterSelect = string.Format("{0} ='{1}'", filter, filterValue);
                                        }
                                        else
                                        {
                                            filterSelect = string.Format("{0} = {1}", filter, filterValue);
                                        }
                                    }
                                }
                                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(string.Format("Filter field: {0} filter value: {1} filter select: {2}", filter, filterValue, filterSelect));
                                // DataTable.Select with an empty string returns every row, so a
                                // field without a filter takes all rows of the table.
                                DataRow[] rows = ds.Tables[dataTable].Select(filterSelect);

                                if (rows == null)
                                {
                                    break;
                                }

                                foreach (DataRow row in rows)
                                {
                                    ApplicationUser applicationUserWSE = new ApplicationUser();
                                    applicationUserWSE = (ApplicationUser)RISDataStore.getInstance().getLookupTable(applicationUserWSE.DataSetName);
                                    string fullName = string.Empty;
                                    long key = 0;
                                    // A row with a null key field stops the scan of the remaining
                                    // rows, not just this row.
                                    if (row.IsNull(dataField))
                                        break;
                                    if (isFilteredByResource)
                                    {
                                        // The field value is cast to decimal, so the column must
                                        // hold decimal keys. Any other type throws and the catch
                                        // returns an empty list.
                                        ApplicationUser.RESOURCE_IDRow resourceRow = applicationUserWSE.RESOURCE_ID.FindByRESOURCE_ID_KEY((decimal)row[dataField.ToString()]);
                                        if (resourceRow != null)
                                        {
                                            ApplicationUser.PERSONRow personRow = applicationUserWSE.PERSON.FindByPERSON_KEY(resourceRow.PERSON_KEY);
                                            if (personRow != null)
                                            {
                                                key = (long)personRow.PERSON_KEY;
                                                fullName = personRow.FIRST_NAME + " " + personRow.LAST_NAME;
                                                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("the filtered name: {0} (by resource ID)", fullName));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ApplicationUser.PERSONRow personRow = applicationUserWSE.PERSON.FindByPERSON_KEY((decimal)row[dataField.ToString()]);
                                        if (personRow != null)
                                        {
                                            key = (long)personRow.PERSON_KEY;
                                            fullName = personRow.FIRST_NAME + " " + personRow.LAST_NAME;
                                            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("the filtered name: {0} (by person key)", fullName));
                                        }
                                    }
                                    string contactName = designComment + " " + fullName;
                                    //Do not add twice
                                    if (!String.IsNullOrEmpty(fullName) && !contactsFullNames.Any(x => x.FullName.Equals(contactName)))
                                    {
                                        LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Add it to the list of CurrentStudyContacts");
                                        contactsFullNames.Add(new ChatUser(contactName, key));
                                    }
                                }
                                break;
                            }
                            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("End of filtering " + designComment);
                        }
                    }
                }
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("filterContactListFromDW end");
                return contactsFullNames;
            }
            catch (Exception e)
            {
                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Error(String.Format("filterContactListFromDW failed: {0}", e.ToString()));
                return new List<ChatUser>();
            }
        }

        public void SyncUsersStates()
        {
            m_ChatControl.SyncContactsStates();
        }

        #endregion

        #region Messages management

        private void changeFirstMessageSide(MessageSide side)
        {
            // Changes the side of the stored first message on the UI thread. Callers use it only
            // when the list is not empty, since First throws on an empty list.
            if (!RISShellView.getInstance().InvokeRequired)
            {
                m_MessagesListToShow.First().m_Side = side;
            }
            else
            {
                RISShellView.getInstance().Invoke(new Action(() =>
                {
                    changeFirstMessageSide(side);
                }));
            }
        }

        private void changeLastMessageSide(MessageSide side)
        {
            if (!RISShellView.getInstance().InvokeRequired)
            {
                m_MessagesListToShow.Last().m_Side = side;
            }
            else
            {
                RISShellView.getInstance().Invoke(new Action(() =>
                {
                    changeLastMessageSide(side);
                }));
            }
        }

        /// <summary>
        /// Adds a msg to the conversation box, or if it's a bulk of messages to the beggining of the conversation box,
        /// will show busyGIF while we load previous messages.
        /// </summary>
        /// <param name="msg">the message itself</param>
        public void InsertMsg(InstantMessageServices.Models.InstantMessage msg, bool addToTop = false)
        {
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("InsertMsg start");

            // A message without a sent date gets the default DateTime, which compares as a
            // different day from any real date.
            DateTime dateTime = msg.SentDate ?? new DateTime();
            // Messages of type "I" keep System unless the date rules below choose MasterDate.
            MessageSide side = MessageSide.System;
            //Determine if the message is before or after the last message
            if (!msg.ImType.Equals("I"))
            {
                // Messages sent by the current user get the Master sides. Messages from others get
                // the Slave sides, or the OneOnOne sides for chat type "O" without context.
                if (msg.SenderPersonKey == RISChatController.Instance.m_CurrentUserPersonKey)
                {
                    //First msg 
                    if (m_MessagesListToShow == null || m_MessagesListToShow.Count == 0)
                    {

                        side = MessageSide.FirstMaster;

                    }
                    else if (!addToTop)
                    {
                        // For an appended message, a new day gives FirstMaster. Same sender on the
                        // same day, where the last bubble is neither System nor MasterDate, gives
                        // MasterContinued. For example, my message at 10:05 after my own at 10:00
                        // continues the bubble, while one after yesterday's starts a new group.
                        side = MessageSide.NotFirstMaster;  //Recent - side might be changed later based on the date, sender etc
                        if (!m_MessagesListToShow.Last().Timestamp.Date.Equals(dateTime.Date))
                        {
                            side = MessageSide.FirstMaster;
                        }
                        else
                        {
                            //Bubble continued
                            if (m_MessagesListToShow.Last().m_SenderPersonKey == msg.SenderPersonKey &&
                                m_MessagesListToShow.Last().m_Side != MessageSide.System &&
                                m_MessagesListToShow.Last().m_Side != MessageSide.MasterDate)
                            {
                                side = MessageSide.MasterContinued;
                            }
                        }
                    }
                    //Adding old msg to the top - 20 days back for example.
                    else
                    {
                        // A prepended older message always starts a group. On the same day, the
                        // message that was first is changed so that it no longer looks like a
                        // group start: MasterContinued for the same sender, System for a date
                        // bubble, otherwise the plain side of another sender.
                        side = MessageSide.FirstMaster;
                        if (m_MessagesListToShow.First().Timestamp.Date.Equals(dateTime.Date) && 
                            m_MessagesListToShow.First().m_Side != MessageSide.System)
                        {
                            if (m_MessagesListToShow.First().m_SenderPersonKey == msg.SenderPersonKey &&
                                m_MessagesListToShow.First().m_Side != MessageSide.MasterDate)
                            {
                                changeFirstMessageSide(MessageSide.MasterContinued);   //If this is the same sender and we have the date in between then we need to chage the side of the next message
                            }
                            else
                            {
                                //The next existing message is a date message so we need to change it to be a simple message.
                                if (m_MessagesListToShow.First().m_Side == MessageSide.MasterDate)
                                {
                                    changeFirstMessageSide(MessageSide.System);
                                }
                                //The next existing message is from a different sender
                                else
                                {
                                    if (m_ChatType.Equals("O") && m_Context == null)
                                    {
                                        changeFirstMessageSide(MessageSide.OneOnOneChat);
                                    }
                                    else
                                    {
                                        changeFirstMessageSide(MessageSide.NotFirstSlave);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (m_MessagesListToShow == null || m_MessagesListToShow.Count == 0)
                    {
                        if (m_ChatType.Equals("O") && m_Context == null)
                        {
                            side = MessageSide.FirstOneOnOne;
                        }
                        else
                        {
                            side = MessageSide.FirstSlave;
                        }
                    }
                    else if (!addToTop)
                    {
                        // Same rules as for the user's own messages, using the Slave or OneOnOne
                        // sides. A new day starts a group and a same-day message from the same
                        // sender continues it.
                        if (m_ChatType.Equals("O") && m_Context == null)
                        {
                            side = MessageSide.OneOnOneChat;
                        }
                        else
                        {
                            side = MessageSide.NotFirstSlave;
                        }
                        if (!m_MessagesListToShow.Last().Timestamp.Date.Equals(dateTime.Date))
                        {
                            if (m_ChatType.Equals("O") && m_Context == null)
                            {
                                side = MessageSide.FirstOneOnOne;
                            }
                            else
                            {
                                side = MessageSide.FirstSlave;
                            }
                        }
                        else
                        {
                            //Bubble continued
                            if (m_MessagesListToShow.Last().m_SenderPersonKey == msg.SenderPersonKey &&
                                m_MessagesListToShow.Last().m_Side != MessageSide.System &&
                                m_MessagesListToShow.Last().m_Side != MessageSide.MasterDate)
                            {
                                side = MessageSide.SlaveContinued;
                            }
                        }
                    }
                    else
                    {
                        // Prepending another user's message changes the first stored message: a
                        // date bubble becomes System, the same sender continues as SlaveContinued,
                        // the current user's message becomes NotFirstMaster, and anyone else gets
                        // the plain other-sender side.
                        if (m_ChatType.Equals("O") && m_Context == null)
                        {
                            side = MessageSide.FirstOneOnOne;
                        }
                        else
                        {
                            side = MessageSide.FirstSlave;
                        }
                        if (m_MessagesListToShow.First().Timestamp.Date.Equals(dateTime.Date) &&
                            m_MessagesListToShow.First().m_Side != MessageSide.System)
                        {
                            if (m_MessagesListToShow.First().m_Side == MessageSide.MasterDate)
                            {
                                changeFirstMessageSide(MessageSide.System);
                            }
                            else if (m_MessagesListToShow.First().m_SenderPersonKey == msg.SenderPersonKey)
                            {
                                changeFirstMessageSide(MessageSide.SlaveContinued);
                            }
                            else if (m_MessagesListToShow.First().m_SenderPersonKey == RISChatController.Instance.m_CurrentUserPersonKey)
                            {
                                changeFirstMessageSide(MessageSide.NotFirstMaster);
                            }
                            else
                            {
                                if (m_ChatType.Equals("O") && m_Context == null)
                                {
                                    changeFirstMessageSide(MessageSide.OneOnOneChat);
                                }
                                else
                                {
                                    changeFirstMessageSide(MessageSide.NotFirstSlave);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A type "I" message appended on the same day as the last message stays System.
                // Only the first message, or the first of a new day, becomes a MasterDate bubble.
                if(!addToTop)
                {
                    //If it's not adding a msg in the top and the last date is not the same as the msg's
                    if (m_MessagesListToShow == null || m_MessagesListToShow.Count == 0 ||
                        (m_MessagesListToShow != null && m_MessagesListToShow.Count > 0 && !m_MessagesListToShow.Last().Timestamp.Date.Equals(dateTime.Date)))
                    {
                        side = MessageSide.MasterDate;
                    }
                }
                else
                {
                    // A prepended type "I" message always becomes MasterDate. On the same day, the
                    // old first message gives up its group-start role: MasterDate becomes System
                    // and each First side becomes its NotFirst or OneOnOneChat form.
                    side = MessageSide.MasterDate;
                    if (m_MessagesListToShow == null || m_MessagesListToShow != null && m_MessagesListToShow.Count == 0)
                    {
                        side = MessageSide.MasterDate;
                    }
                    else if (m_MessagesListToShow.First().Timestamp.Date.Equals(dateTime.Date) &&
                        m_MessagesListToShow.First().m_Side != MessageSide.System)
                    {  
                        side = MessageSide.MasterDate;
                        if (m_MessagesListToShow.First().m_Side == MessageSide.MasterDate)
                        {
                            changeFirstMessageSide(MessageSide.System);
                        }
                        else if (m_MessagesListToShow.First().m_Side == MessageSide.FirstMaster)
                        {
                            changeFirstMessageSide(MessageSide.NotFirstMaster);
                        }
                        else if (m_MessagesListToShow.First().m_Side == MessageSide.FirstSlave)
                        {
                            changeFirstMessageSide(MessageSide.NotFirstSlave);
                        }
                        else if (m_MessagesListToShow.First().m_Side == MessageSide.FirstOneOnOne)
                        {
                            changeFirstMessageSide(MessageSide.OneOnOneChat);
                        }

                    }
                }
            }

            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug(String.Format("Message :{0} content: {1} has bubble type: {2}",
                msg.InstantMessageKey, msg.Content, side));

            string userFullName;
            List<ChatUser> removedUsers = null;

            // The sender's display name is resolved for every message. The type "I" texts below
            // build their wording from it.
            userFullName = RISChatController.Instance.PersonKeyToFullName(msg.SenderPersonKey);
            string content = msg.Content;
            // Blue is the default for type "I" messages and for senders not found in the colour
            // map.
            System.Drawing.Color contentColor = System.Drawing.Color.Blue;
            if (msg.ImType.Equals("I"))
            {
                // The text before the marker must be a numeric person key. Convert.ToInt64 throws
                // on anything else, and InsertMsg has no catch of its own.
                if (content.Contains(InstantMessageServices.Common.CommonVariables.USER_WAS_ADDED_TO_CONVERSATION_STR))
                {
                    string keyStr = content.Substring(0, content.IndexOf(InstantMessageServices.Common.CommonVariables.USER_WAS_ADDED_TO_CONVERSATION_STR));
                    content = RISChatController.Instance.PersonKeyToFullName(Convert.ToInt64(keyStr)) + RISChatController.Instance.WAS_ADDED_BY_TRANSLATED + userFullName;
                }
                else if (content.Contains(InstantMessageServices.Common.CommonVariables.USER_LEFT_CONVERSATION_STR))
                {
                    string keyStr = content.Substring(0, content.IndexOf(InstantMessageServices.Common.CommonVariables.USER_LEFT_CONVERSATION_STR));
                    // The sender is the person who left, so the text is the sender's name followed
                    // by the translated suffix.
                    content = userFullName + RISChatController.Instance.LEFT_CONVERSATION_WAS_ADDED_BY_TRANSLATED;
                }
                else if (content.Contains(InstantMessageServices.Common.CommonVariables.GROUP_NAME_CHANGED))
                {
                    // The new name is everything after the marker's length, so the marker is
                    // expected at the start: marker plus "Team A" yields "Team A".
                    string newGroupName = content.Substring(InstantMessageServices.Common.CommonVariables.GROUP_NAME_CHANGED.Length);
                    content = userFullName + RISChatController.Instance.GROUP_NAME_WAS_CHANGED_TRANSLATED + newGroupName;
                }
                else if (content.Contains(InstantMessageServices.Common.CommonVariables.USERS_REMOVED_BY_STR))
                {
                    // The removed users are read from the message. The text is built per user
                    // further down.
                    removedUsers = RISChatController.Instance.CreateRemovedUserList(msg);
                }
                else if (content.Contains(InstantMessageServices.Common.CommonVariables.REPLACEMENT_ADMIN))
                {
                    string keyStr = content.Substring(0, content.IndexOf(InstantMessageServices.Common.CommonVariables.REPLACEMENT_ADMIN));
                    // The translated format receives the sender as {0} and the new admin's name,
                    // resolved from the leading key, as {1}.
                    content = string.Format(RISChatController.Instance.APPOINTED_NEW_ADMIN_TO_CHAT, userFullName, RISChatController.Instance.PersonKeyToFullName(Convert.ToInt64(keyStr)));
                }
                else if (content.Contains(InstantMessageServices.Common.CommonVariables.CLOSED_CHAT))
                {
                    content = userFullName + RISChatController.Instance.CLOSED_THE_CHAT_TRANSLATED;
                }
                else
                {
                    content = GUIIntercept.ApplyTranslation(content);
                }
            }
            else
            {
                // Looks up the colour through a newly built ChatUser made from the resolved name
                // and the sender key.
                var messageSenderUser = new ChatUser(userFullName, msg.SenderPersonKey);
                if (m_DicOfColorsAndContacts.ContainsKey(messageSenderUser))
                {
                    contentColor = m_DicOfColorsAndContacts[messageSenderUser];
                }
            }

            // A message is created as read when its key does not exceed the last confirmed key,
            // and unread otherwise.
            bool read = m_ConfirmAsReadLastMsgKey < msg.InstantMessageKey ? false : true;

            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Create the WPF message");
            // A removal message becomes one bubble per removed user, all sharing the same
            // InstantMessageKey.
            if (removedUsers != null)
            {
                bool isFromBulk = false;
                var originalSide = side;
                if (addToTop)
                {
                    isFromBulk = true;
                }
                else
                {
                    // A live removal message is dropped when the list is empty or its key is not
                    // above the last stored key. Nothing is stored or displayed in that case.
                    if (m_MessagesListToShow.Count == 0 || (m_MessagesListToShow.Count > 0 && !(m_MessagesListToShow.Last().m_IMKey < msg.InstantMessageKey)))
                    {
                        return;
                    }
                }

                var msgList = new List<Message>();
                for (int i = 0; i < removedUsers.Count; i++)
                {
                    var currentRemovedUser = removedUsers[i];
                    // Only the visually first bubble of the group keeps the computed side.
                    // Appended as u1, u2, u3, u1 keeps it and the others become System. Prepended,
                    // each is inserted at index 0, so u3 ends on top, and u3 is the one that keeps
                    // the side.
                    if (!isFromBulk && i > 0)
                    {
                        side = MessageSide.System;
                    }
                    if (isFromBulk)
                    {
                        if (i < removedUsers.Count - 1)
                        {
                            side = MessageSide.System;
                        }
                        else
                        {
                            side = originalSide;
                        }
                    }
                    content = currentRemovedUser.FullName + RISChatController.Instance.WAS_REMOVED_BY_TRANSLATED + userFullName;

                    Message message = new Message(msg.InstantMessageKey, content, msg.SenderPersonKey, userFullName, contentColor, dateTime, side, read);
                    msgList.Add(message);
                    if (addToTop)
                    {
                        LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Insert message to be the first place in the m_MessagesListToShow");
                        m_MessagesListToShow.Insert(0, message);
                    }
                    else
                    {
                        //Save it in the internal list of messages in the single chat
                        if (m_MessagesListToShow.Count == 0 || (m_MessagesListToShow.Count > 0))
                        {
                            // The outer condition is repeated inside the shared static lock before
                            // the append.
                            lock (insertMessageLockObj)
                            {
                                if (m_MessagesListToShow.Count == 0 || (m_MessagesListToShow.Count > 0))
                                {
                                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Insert message to be the last place in the m_MessagesListToShow");
                                    m_MessagesListToShow.Add(message);
                                }
                            }
                        }
                    }
                }
                // The whole group goes to the conversation box in one call when expanded. A
                // collapsed chat only stores it, and ShowCurrentMessagesInConversationBox displays
                // it later.
                if (m_ChatControl != null && m_ChatControl.Expanded)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Add the message to the bubble conversation box");
                    m_ConversationBoxController.InsertMsgBulkToChat(msgList, addToTop);
                }
            }
            else
            {
                // A single bubble with the side, colour and read state worked out above.
                Message message = new Message(msg.InstantMessageKey, content, msg.SenderPersonKey, userFullName, contentColor, dateTime, side, read);
                if (addToTop)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Insert message to be the first place in the m_MessagesListToShow");
                    m_MessagesListToShow.Insert(0, message);
                }
                else
                {
                    //Save it in the internal list of messages in the single chat
                    if (m_MessagesListToShow.Count == 0 || (m_MessagesListToShow.Count > 0 && m_MessagesListToShow.Last().m_IMKey < msg.InstantMessageKey))
                    {
                        // The key is checked again inside the lock so that two threads cannot both
                        // append past the same last key. With last key 50, an incoming 50 is not
                        // stored and 51 is appended.
                        lock (insertMessageLockObj)
                        {
                            if (m_MessagesListToShow.Count == 0 || (m_MessagesListToShow.Count > 0 && m_MessagesListToShow.Last().m_IMKey < msg.InstantMessageKey))
                            {
                                LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Insert message to be the last place in the m_MessagesListToShow");
                                m_MessagesListToShow.Add(message);
                            }
                        }
                    }
                }
                // Shown immediately only when expanded. Otherwise the stored list is rendered
                // later in one pass.
                if (m_ChatControl != null && m_ChatControl.Expanded)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Add the message to the bubble conversation box");
                    m_ConversationBoxController.InsertMsgToChat(message, addToTop, false);
                }
            }
            LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("InsertMsg end");
        }

        #endregion
        public void ChangeTitle(string newTitle)
        {
            // A context chat keeps its header format built from the template, so only the title
            // changes. A chat without context copies the new title into the header format as well.
            this.m_ChatTitle = newTitle;
            if (this.m_Context == null)
            {
                this.m_ChatHeaderFormat = m_ChatTitle;
            }
            updateChatHeader();
        }

        public void ShowCurrentMessagesInConversationBox()
        {
            //Only when we return from loading gif, or for new chat which we have no history for - we need to update the bubble.
            if (m_ChatControl != null && m_ChatControl.Expanded)
            {
                // Clears the box and redraws the full stored list, so calling it twice does not
                // duplicate bubbles.
                m_ConversationBoxController.ClearChatBox();
                m_ConversationBoxController.ShowListOfMessagesInConversationBox(m_MessagesListToShow);
            }
        }

        public void ChangeAdmin(long newAdminKey)
        {
            var previousAdmin = this.m_CreatedByPersonKey;
            this.m_CreatedByPersonKey = newAdminKey;
            // m_IsMeAdmin follows the new key. The admin label in the control is moved only when
            // the current user is not the new admin and the key actually changed.
            if (m_CreatedByPersonKey == RISChatController.Instance.m_CurrentUserPersonKey)
            {
                m_IsMeAdmin = true;
            }
            else
            {
                m_IsMeAdmin = false;
                if (!(previousAdmin == newAdminKey))
                {
                    m_ChatControl.ChangeAdminLabel(previousAdmin, newAdminKey);
                }
            }

        }

        public void ChangeStateOfNode(decimal userPersonKey, int userState, string newStatus)
        {
            // The conversation header shows online counts only for context chats, so only those
            // are re-synced, and only while expanded.
            m_ChatControl.ChangeStateOfNode(userPersonKey, userState, newStatus);
            //Only for context aware chats - update the chat header with the contacts state
            if (m_Context != null && this.m_ChatControl.Expanded)
            {
                syncConversationWindowHeader();
            }
        }

        #region Chat Management

        public void EnableControlsIfCurrUserIsPartOfTheChat(bool isPartOfTheChat)
        {
            // Menu options use the parameter, while the typing state below uses the stored
            // membership and participant flags.
            m_ChatControl.EnableCurrentChatContactCtl(isPartOfTheChat);
            m_ChatControl.setChatType(m_ChatType, m_Context != null, isPartOfTheChat);

            var enableTyping = m_IsMePartOfTheChat && m_IsChatContainsParticipants;

            var enableAddParticipants = isPartOfTheChat && ChatType.Equals("G") && (m_Context == null);   //One on one chats have no "add participants" option
            bool enableLeaveChat = isPartOfTheChat && (m_Context != null);                                                           //Only context aware chats have "leave chat" option   
            bool enableRenameChatGroup = (isPartOfTheChat && (m_Context != null || m_ChatType == "G"));  //Group chats and context chats can be modified by its admin.

            // Without the admin setting any member can edit participants. With it, the user must
            // be admin and also the stored creator.
            bool enableEditParticipants = isPartOfTheChat;
            //For checking admin forbidden to edit group
            if (((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled)
            {
                enableEditParticipants = isPartOfTheChat && m_IsMeAdmin && (m_CreatedByPersonKey == RISChatController.Instance.m_CurrentUserPersonKey);
            }

            // The chat box itself is always enabled. The parameter only limits the add, leave and
            // rename options.
            m_ConversationBoxController.EnableChatBox(true, enableAddParticipants, enableLeaveChat, enableRenameChatGroup);
            m_ConversationBoxController.EnableAddUserToChat(enableEditParticipants);

            // The not-a-part text takes priority over the add-participants text when both
            // conditions hold.
            string typingBoxMessage = string.Empty;
            if (!enableTyping)
            {
                if (!m_IsMePartOfTheChat)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("Current user is not part of the chat");
                    typingBoxMessage = YOURE_NOT_A_PART_OF_THE_CHAT;
                }
                else if (!m_IsChatContainsParticipants)
                {
                    LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.Client)).Debug("The chat does not have participants");
                    typingBoxMessage = ADD_PARTICIPANTS_TO_CHAT;
                }
            }
            if (this.Expanded)
            {
                m_ConversationBoxController.SetEnableTyping(enableTyping, typingBoxMessage);
            }
        }

        /// <summary>
        /// If groupAdmin is enabled by config file then only admins can add/edit/remove participants from chat. Always groups. Single chat members cannot be removed
        /// </summary>
        /// <returns></returns>
        public bool IsChatParticipantCanBeEditByCurrentUser()
        {
            // With the admin setting on, editing is allowed for a member who is admin of a "G"
            // chat or who is in an "O" chat; a non-admin member of a "G" chat gets false. With it
            // off, membership alone decides.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).RISChatGroupAdminEnabled)
            {
                if (m_IsMePartOfTheChat && ((m_IsMeAdmin && ChatType.Equals("G")) || ChatType.Equals("O")))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //No admins - so just go by if current user is part of chat
                return m_IsMePartOfTheChat;
            }
        }

        public void EnableMenusIfUserCanEditParticipants()
        {
            // The same result drives the control's participant menu and the conversation box's
            // add-user option, so the two stay consistent.
            bool canEditParticipants = IsChatParticipantCanBeEditByCurrentUser();

            enableEditParticipants(canEditParticipants);
            m_ConversationBoxController.EnableAddUserToChat(canEditParticipants);
        }

        public void UpdateMenuItemIfContextAwareChat()
        {
            m_ChatControl.UpdateContextMenuIfItContextChat(m_Context != null);
        }

        private void enableEditParticipants(bool toEnable)
        {
            m_ChatControl.UserCanEditParticipants(toEnable);
        }

        /// <summary>
        /// The parameter named m_Context hides the property, so the caller's value is forwarded,
        /// not this chat's context.
        /// </summary>
        public void UpdateMenuItemsEnabledByChatType(string chatType, RISContext m_Context)
        {
            m_ChatControl.UpdateContextMenuByChatType(chatType, m_Context);
        }

        public void SyncConversationWindowHeader()
        {
            syncConversationWindowHeader();
        }

        #endregion

        /// <summary>
        /// Changes msgs read confirmation according to the received message key.
        /// </summary>
        /// <param name="lastReadMessage"></param>
        public void ReadConfirmartionUpdate(long lastReadMessage, bool updateAllUnreadMessages)
        {
            // Stored first so that messages inserted later get the same read state that the
            // conversation box is given here.
            m_ConfirmAsReadLastMsgKey = lastReadMessage;
            //For each new InstantMessage I recieve  from setReadConfirmation function, there is also chatins a value for the last instant message read, so Confrim All messages that has ID that less then the given one. 
            m_ConversationBoxController.ReadConfirmationFromMsgKey((decimal)m_ConfirmAsReadLastMsgKey, updateAllUnreadMessages);
        }

        #endregion

        #region Overrides
        public override bool Equals(object sChatController)
        {
            // Anything that is not a SingleChatController becomes null and compares as not equal.
            return Equals(sChatController as SingleChatController);
        }

        public bool Equals(SingleChatController sChatController)
        {
            if (sChatController == null)
            {
                return false;
            }
            return this.m_ChatInstanceId.Equals(sChatController.m_ChatInstanceId);
        }
        #endregion

        #region Events from ChatControl
        private void editChatParticipantsClick(SingleChatControl sender)
        {
            if (EditChatParticipantsClicked != null)
            {
                EditChatParticipantsClicked(this);
            }
        }

        private void leaveAndCloseChat(SingleChatControl sender)
        {
            if (LeaveAndCloseChat != null)
            {
                LeaveAndCloseChat(this);
            }
        }

        private void leaveChat(SingleChatControl sender)
        {
            if (LeaveChat != null)
            {
                LeaveChat(this);
            }
        }

        private void refreshChat(SingleChatControl sender)
        {
            // Marks the staff list for a new fetch before RefreshStatus runs. That method is async
            // void and returns before its query completes.
            this.m_RefreshPerformingStaffIsRequired = true;
            this.RefreshStatus();
        }

        private void renameChatGroup(SingleChatControl sender)
        {
            if (RenameGroupChat != null)
            {
                RenameGroupChat(this);
            }
        }

        private void newContactWasAddedToChat(TreeNodeCS sender)
        {
            if (NewContactWasAddedToChat != null)
            {
                NewContactWasAddedToChat(sender);
            }
        }

        private void startNewChatWithUser(ChatUser sender)
        {
            if (StartNewChatWithUsersFromController != null)
            {
                // Forwards a fresh ChatUser copy in a one-item list, not the instance that came
                // from the control.
                var payload = new List<ChatUser> { new ChatUser(sender.FullName, sender.UserKey) };
                StartNewChatWithUsersFromController(payload);
            }
        }

        private void removeParticipantFromChat(ChatUser sender)
        {
            if (RemoveParticipantFromController != null)
            {
                // The confirmation dialog is owned by the chat form and appears only when someone
                // subscribes. The event is raised only when the user answers Yes.
                string messageStr = string.Format(GUIIntercept.ApplyTranslation("Are you sure you want to delete {0} from chat?"), sender.FullName);
                if (System.Windows.Forms.DialogResult.Yes == MessageBoxCS.Show(RISChatController.Instance.m_RISChatForm, messageStr,
                    GUIIntercept.ApplyTranslation("Are you sure"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, false))
                {
                    var payload = new List<ChatUser> { new ChatUser(sender.FullName, sender.UserKey) };
                    RemoveParticipantFromController(payload);
                }
            }
        }

        private void addUserToContactsAndGroupsCtl(ChatUser sender)
        {
            if (AddUserToContactsAndGroupsFromController != null)
            {
                AddUserToContactsAndGroupsFromController(sender);
            }
        }

        private void presentUserDetails(ChatUser sender)
        {
            if (PresentUserDetailsFromSingleChatController != null)
            {
                PresentUserDetailsFromSingleChatController(sender);
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Handlers are removed before disposal so that no relay runs on a disposed control.
            // Setting the field to null afterwards makes ChatControl return null and Expanded
            // report false.
            EventHelper.UnRegisterAllEvents(m_ChatControl);
            if (m_ChatControl != null)
            {
                if (!m_ChatControl.IsDisposed)
                {
                    m_ChatControl.Dispose();
                }
            }

            m_ChatControl = null;
        }

        #endregion

        internal void makeContentReadable(bool headerReadable)
        {
            // Turning readability back on clears the VIP flag first, because RefreshStatus returns
            // early while it is set. RefreshStatus rebuilds the title only when a context exists.
            if (headerReadable)
            {
                this.m_IsVip = false;
                RefreshStatus();
            }
            else
            {
                this.m_IsVip = true;
                // The title is masked for every chat. The header format and tooltip are masked
                // only for context chats; a chat without context gets its header format from the
                // title anyway.
                this.m_ChatTitle = "***** *****";
                if (this.m_Context != null)
                {
                    this.m_ChatHeaderFormat = this.m_ChatTitle;
                    this.m_toolTip = this.m_ChatTitle;
                }
                updateChatHeader();
            }
        }
    }
}
