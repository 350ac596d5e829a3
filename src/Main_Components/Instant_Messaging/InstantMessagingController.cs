/*
 * Maintains the client side of an instant-messaging link. A single, lazily created controller
 * takes the messaging server address from the data-store web service URL, builds an OData client
 * and an HttpClient against it, and opens a SignalR hub connection in the background. Incoming hub
 * calls are handed unchanged to public events that other code subscribes to, so the controller
 * keeps no chat state beyond its connection flags. The connection flags are static: the Closed
 * handler marks the link down and starts tryToConnect, unless a retry loop is already running or
 * Stop has set the exiting flag, and that loop retries every ten seconds with a fresh
 * authorization header until a start succeeds. A few static helpers parse stored coordinate, size
 * and comma-separated integer strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using System.Threading;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Instant_Messaging;
using InstantMessageServices.Common;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Lib.LogWriter;
using System.Collections.Concurrent;
using InstantMessageServices.Models;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Net;
using Simple.OData.Client;
using AuthServer.Proxy;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using System.Drawing;
using InstantMessageServices.Common.Enums;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// There is one instance per process, reached through Instance. The private constructor starts
    /// connecting as a side effect, so the first read of Instance is what opens the messaging link.
    /// </summary>
    internal class InstantMessagingController : IDisposable
    {
        // for thread that is trying connection after fail
        private const int TRY_TO_CONNECT_INTERVAL = 10 * 1000;
        /// <summary>
        /// Created in ConnectAsync and then reused by tryToConnect, which restarts this same object
        /// rather than building a new one. The hub callbacks and the Closed and Reconnecting
        /// subscriptions are registered once and stay attached across restarts.
        /// </summary>
        private HubConnection Connection;
        /// <summary>
        /// Proxy for the hub named InstantMessage. All On registrations in ConnectAsync are made on
        /// it.
        /// </summary>
        public IHubProxy HubProxy;
        /// <summary>
        /// Read once in the constructor from the user context and sent as the PersonKey query value
        /// of the connection, which every retry reuses.
        /// </summary>
        public long m_UserPersonKey;
        /// <summary>
        /// Full computer name, sent as the MachineName query value next to PersonKey.
        /// </summary>
        public string m_MachineName;

        /// <summary>
        /// Assigned only in the Closed handler. Nothing in this class reads it after the thread is
        /// started.
        /// </summary>
        public Thread tryToConnectThread;                          //just one thread, runing when connection fail

        /// <summary>
        /// Static guard that keeps the retry loop single. The Closed handler sets it before
        /// starting tryToConnect, and it is cleared only when that loop exits after a successful
        /// start.
        /// </summary>
        public static bool m_reconnectInProgress = false;
        /// <summary>
        /// Set true only by a successful Start continuation. Set false by a faulted initial start
        /// or by Closed. tryToConnect keeps looping while it is false.
        /// </summary>
        public static bool m_IMIsConnected = false;
        /// <summary>
        /// Set on every successful start and never reset in this class, so it records that the link
        /// has come up at least once in this process.
        /// </summary>
        public static bool m_IMConnectionOnTheFirstTimeSucceeded = false;

        //odata written
        public ODataClient OdataClient;

        //odata write
        public HttpClient WriteClient;
        private Simple.OData.Client.V4.Adapter.ODataAdapter pointerToOdataAdapter;
        /// <summary>
        /// Overwritten by the OData trace callback, so it holds only the formatted text of the most
        /// recent trace message. It is static and shared by every use.
        /// </summary>
        static string onTraceStr = null;
        /// <summary>
        /// Preferences of the current user ID. Stop saves them when the application exits.
        /// </summary>
        public UserPreferenceContainer m_Prefs = null;

        /// <summary>
        /// Set once by Stop. While it is true, the Closed handler starts no retry loop and further
        /// Stop calls do nothing.
        /// </summary>
        public bool m_IsRISExiting = false;

        /// <summary>
        /// Event to handle when the signalR connection was created successfully.
        /// </summary>
        public event EventHandler StartConnectionSucceeded;

        /// <summary>
        /// Event to handle when the RIS Client App is being exited.
        /// </summary>
        public event EventHandler StopApplication;

        /// <summary>
        /// Event to handle when the signalR connection failed.
        /// </summary>
        public event EventHandler StartConnectionFaulted;

        /// <summary>
        /// Event to handle connection closed to SignalR server.
        /// </summary>
        public event EventHandler ConnectionClosed;

        /// <summary>
        /// Event to handle a reconnecting to SignalR server.
        /// </summary>
        public event EventHandler ConnectionReconnecting;

        /// <summary>
        /// Event to handle when notified that status of broadcast message was changed.
        /// </summary>
        public event Broadcast_message.MessageStatusHandler ConfirmBroadcastMessageStatusChangedHandler;

        /// <summary>
        /// Event to handle when notified that a broadcast message was sent to a recipient.
        /// </summary>
        public event Broadcast_message.BroadcastMessageHandler ConfirmBroadcastMessageWasSentRecipientHandler;

        /// <summary>
        /// Event to handle when notified that a broadcast message was sent by sender.
        /// </summary>
        public event Broadcast_message.BroadcastMessageHandler ConfirmBroadcastMessageWasSentSenderHandler;

        /// <summary>
        /// Event to handle when notified that a broadcast message was deleted by sender.
        /// </summary>
        public event Broadcast_message.BroadcastMessageHandler ConfirmBroadcastMessageWasDeletedBySenderHandler;

        /// <summary>
        /// Event to handle when notified that a broadcast message was restored by user.
        /// </summary>
        public event Broadcast_message.BroadcastMessageHandler ConfirmBroadcastMessageWasRestoreHandler;

        /// <summary>
        /// Event to handle when notified that a broadcast message was deleted by user.
        /// </summary>
        public event Broadcast_message.BroadcastMessageHandler ConfirmBroadcastMessageWasDeletedPermanentlyByUserHandler;

        /// <summary>
        /// Event to handle when notified that a broadcast message was deleted permanently by all.
        /// </summary>
        public event Broadcast_message.BroadcastMessageHandler ConfirmBroadcastMessageWasDeletedPermanentlyHandler;

        /// <summary>
        /// Event to handle when 'Recieve Message' arrived from server.
        /// </summary>
        public event MessageHandler RecieveMessageHandler;

        /// <summary>
        /// Event to handle when got a confirmation from server - another contact received a message.
        /// </summary>
        public event MessageReceivedConfirmationHandler MessageReceivedConfirmationHandler;

        /// <summary>
        /// Event to handle when got a confirmation from server - other contacts received several messages.
        /// </summary>
        public event BulkMessageReceivedConfirmationHandler BulkMessageReceivedConfirmationHandler;

        /// <summary>
        /// Event to handle when the contact that was added or left to the chat sent by server.
        /// </summary>
        public event MessageHandler ContactNotifiedThatHeWasAddedOrLeftHandler;

        /// <summary>
        /// Event to handle when the contacts that were removed from the chat sent by server.
        /// </summary>
        public event MessageHandler ParticipantsWereRemovedFromChatHandler;

        /// <summary>
        /// Event to handle when the contact that left to the chat sent by server.
        /// </summary>
        public event MessageHandler ContactLeftAndClosedChatHandler;

        /// <summary>
        /// Event to handle when the 'header title has been changed' sent by server.
        /// </summary>
        public event MessageHandler HeaderTitleWasChangedHandler;

        /// <summary>
        /// Event to handle when the 'Admin was replaced' message arrived.
        /// </summary>
        public event MessageHandler AdminWasReplaced;

        /// <summary>
        /// Event to handle when the 'Admin notify about closing chat' message arrived.
        /// </summary>
        public event MessageHandler AdminNotifyAboutClosingChatHandler;

        /// <summary>
        /// Event to handle when notify about update the user state.
        /// </summary>
        public event RisUserStateHandler UpdateUserStateHandler;

        /// <summary>
        /// Event to handle when the user disconnected.
        /// </summary>
        public event RisUserStateHandler UserDisconnectedHandler;

        private static InstantMessagingController m_Instance;
        private string ServerURI = string.Empty;
        /// <summary>
        /// Get singleton instance of the instant messaging controller
        /// </summary>
        public static InstantMessagingController Instance
        {
            get
            {
                // Created on first read, and the constructor launches the background connect, so
                // whichever caller reads Instance first triggers the network work.
                if (m_Instance == null)
                {
                    m_Instance = new InstantMessagingController();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Gathers the user identity, derives the server addresses and builds the HTTP clients,
        /// then starts ConnectAsync without awaiting it. The instance is therefore returned before
        /// any connection exists.
        /// </summary>
        private InstantMessagingController()
        {
            try
            {
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(string.Format("InstantMessagingController C'tor start"));
                m_UserPersonKey = (long)UserContext.getInstance().userPersonKey;
                m_MachineName = EnvironmentHelper.GetFullComputerName();
                m_Prefs = UserPreferenceContainer.getInstance(UserContext.getInstance().userID);
                string serviceURL = string.Empty;
                // The data-store proxy's Url is the source of the messaging host. The cast
                // requires RISDataStore.getInstance to return a ServiceWse.
                string serviceLocation = ((ServiceWse)RISDataStore.getInstance()).Url;
                string serverURI = string.Empty;
                if (serviceLocation.Contains("/localhost"))
                {
                    serviceURL = "http://localhost:63418";
                    serverURI = serviceURL;
                }
                else if(serviceLocation.ToUpper().Contains("/WS/SERVICE.ASMX"))
                {
                    serviceURL = serviceLocation.ToUpper().Substring(0, serviceLocation.ToUpper().IndexOf("/WS/SERVICE.ASMX"));
                    serverURI = serviceURL + "/InstantMessageWS";
                }

                // If neither pattern matched, serverURI is still empty here and ServerURI becomes
                // "/". At the latest, the Uri built for WriteClient's base address then throws on
                // the empty string; the outer catch logs it, and ConnectAsync is never started.
                ServerURI = serverURI + "/";

                string odataServiceLocation = serverURI + "/odata";

                // Each message handler the OData client creates is wrapped in
                // CustomDelegatingHandlerTokenRefresher, the same kind of wrapper WriteClient
                // uses, so OData reads and WriteClient requests pass through the same kind of
                // authorization handler.
                var settings = new ODataClientSettings(odataServiceLocation)
                {
                    OnTrace = (x, y) => onTraceStr = string.Format(x, y),
                    OnCreateMessageHandler = () =>
                    {
                        return new CustomDelegatingHandlerTokenRefresher(new HttpClientHandler());
                    }
                };

                OdataClient = new ODataClient(settings);

                // Set credential as CustomDelegatingHandlerTokenRefresher with type HttpClientHandler
                WriteClient = new HttpClient(new CustomDelegatingHandlerTokenRefresher(new HttpClientHandler()));
                WriteClient.BaseAddress = new Uri(serverURI);
                // Clearing first leaves JSON as the only media type in the Accept header of every
                // WriteClient request.
                WriteClient.DefaultRequestHeaders.Accept.Clear();
                WriteClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // Runs ConnectAsync on the thread pool without awaiting it, so the constructor
                // returns at once and failures inside surface only in the log.
                Task.Run(async () =>
                {
                    try
                    {
                        await ConnectAsync();
                    }
                    catch (Exception ex)
                    {
                        // Only exceptions thrown synchronously inside ConnectAsync reach this
                        // catch, for example one from building the Authorization header. Start
                        // failures arrive through its continuation instead.
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error(string.Format("ConnectAsync task in InstantMessagingController C'tor failed: {0}", ex.ToString()));
                    }
                });
            }
            catch (Exception exc)
            {
                // Reached when any setup step throws. Fields after the failing step keep their
                // defaults, Instance still returns this object, and the setup is not run again.
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error(string.Format("InstantMessagingController C'tor failed: {0}", exc.ToString()));
            }

            LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(string.Format("InstantMessagingController C'tor end"));

        }

        /// <summary>
        /// Both strings must be non-blank, otherwise the result is (0,0). For example, "10" and
        /// "20" give (10,20), while "10" and "" give (0,0). Non-numeric text makes Int32.Parse
        /// throw.
        /// </summary>
        public static Point stringToPoint(string sx, string sy)
        {
            Point d = new Point();
            if (!sx.IsNullEmptyOrSpaces() && !sy.IsNullEmptyOrSpaces())
            {
                d = new Point(Int32.Parse(sx), Int32.Parse(sy));
            }
            return d; // it's (0,0) by default, if did not find DB value.
        }
        /// <summary>
        /// Same rule as stringToPoint, applied to a width and height. For example, "300" and "200"
        /// give 300x200, and either one blank gives an empty Size.
        /// </summary>
        public static Size stringToSize(string sx, string sy)
        {
            Size d = new Size();
            if (!sx.IsNullEmptyOrSpaces() && !sy.IsNullEmptyOrSpaces())
            {
                d = new Size(Int32.Parse(sx), Int32.Parse(sy));
            }
            return d; // it's (0,0) by default, if did not find DB value.
        }
        // For example - "2,3,4"   
        public static List<int> stringToDistanceList(string sDistance)
        {
            List<int> list = new List<int>();
            // Only the exact empty string skips splitting. "2,,4" splits into "2", "" and "4"; the
            // blank entry is dropped, giving [2, 4]. " 3" parses as 3 because Parse allows
            // surrounding white space, but "a" makes Int32.Parse throw.
            if (sDistance != string.Empty)
            {
                string[] substrings = sDistance.Split(',');
                foreach (string substring in substrings)
                {
                    if (!substring.IsNullEmptyOrSpaces())
                    {
                        list.Add(Int32.Parse(substring));
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Connect to signalR server
        /// </summary>
        ///
        private async Task ConnectAsync()
        {
            // The method has no await. Everything below runs synchronously on the calling thread,
            // and the connection outcome is reported later by the Start continuation, not by this
            // task completing.
            LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(string.Format("ConnectAsync start"));

            // Sent as query-string values of the connection, identifying the user and the machine
            // to the server.
            var querystringData = new Dictionary<string, string>();
            querystringData.Add("PersonKey", m_UserPersonKey.ToString());
            querystringData.Add("MachineName", m_MachineName);

            // Connect to the Hub connection
            Connection = new HubConnection(ServerURI, querystringData);
            // The header value is the token type, a space and the access token; a type of Bearer
            // gives "Bearer <token>". It is read once here, and tryToConnect rewrites it before
            // each retry.
            Connection.Headers.Add("Authorization", AuthServerProxy.Instance.Token.TokenType + " " + AuthServerProxy.Instance.Token._AccessToken);

            // The hub name and every event name string in the On registrations below must match
            // the server character for character, including the spelling of RecieveMesssage. A
            // name that does not match is simply never called.
            HubProxy = Connection.CreateHubProxy("InstantMessage");

            // Create a function that the message status has changed automatically.
            HubProxy.On<InstantMessageServices.Models.BroadcastMessageStatus>(
                    "BroadcastMessageStatusWasChanged", (broadcastMessage) =>
                    {
                        // Every callback below follows one pattern: log, raise the matching public
                        // event only if it has subscribers, log again. Nothing marshals to a UI
                        // thread, so subscribers run on the thread the hub client delivers the
                        // message on.
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageStatusWasChanged start. BroadcastMessage with message key: {0}", broadcastMessage.BroadcastMessageKey));
                        if (ConfirmBroadcastMessageStatusChangedHandler != null)
                        {
                            // Unlike the other broadcast events, this one has a
                            // sender-and-argument signature and always passes null as the sender.
                            ConfirmBroadcastMessageStatusChangedHandler(null, broadcastMessage);
                        }
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageStatusWasChanged end"));
                    });

            // Create a function that broadcast message was sent to sender, automatically.
            HubProxy.On<InstantMessageServices.Models.BroadcastMessage>(
                    "BroadcastMessageWasSentSender", (broadcastMessage) =>
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasSentSender start. BroadcastMessage with message key: {0}", broadcastMessage.BroadcastMessageKey));
                        if (ConfirmBroadcastMessageWasSentSenderHandler != null)
                        {
                            ConfirmBroadcastMessageWasSentSenderHandler(broadcastMessage);
                        }
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasSentSender end"));                        
                    });

            // Create a function that broadcast message was sent to recipient, automatically.
            HubProxy.On<InstantMessageServices.Models.BroadcastMessage>(
                    "BroadcastMessageWasSentRecipient", (broadcastMessage) =>
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasSentRecipient start. BroadcastMessage with message key: {0}", broadcastMessage.BroadcastMessageKey));
                        if (ConfirmBroadcastMessageWasSentRecipientHandler != null)
                        {
                            ConfirmBroadcastMessageWasSentRecipientHandler(broadcastMessage);
                        }
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasSentRecipient end"));
                    });

            // Create a function that broadcast message was deleted by sender, automatically.
            HubProxy.On<InstantMessageServices.Models.BroadcastMessage>(
                    "BroadcastMessageWasDeletedBySender", (broadcastMessage) =>
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasDeletedBySender start. BroadcastMessage with message key: {0}", broadcastMessage.BroadcastMessageKey));
                        if (ConfirmBroadcastMessageWasDeletedBySenderHandler != null)
                        {
                            ConfirmBroadcastMessageWasDeletedBySenderHandler(broadcastMessage);
                        }
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasDeletedBySender end"));
                    });

            // Create a function that broadcast message was deleted by user, automatically.
            HubProxy.On<InstantMessageServices.Models.BroadcastMessage>(
                    "BroadcastMessageDeletedPermanentlyByUser", (broadcastMessage) =>
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageDeletedPermanentlyByUser start. BroadcastMessage with message key: {0}", broadcastMessage.BroadcastMessageKey));
                        if (ConfirmBroadcastMessageWasDeletedPermanentlyByUserHandler != null)
                        {
                            ConfirmBroadcastMessageWasDeletedPermanentlyByUserHandler(broadcastMessage);
                        }
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageDeletedPermanentlyByUser end"));
                    });

            // Create a function that broadcast message was deleted by all, automatically.
            HubProxy.On<InstantMessageServices.Models.BroadcastMessage>(
                    "BroadcastMessageWasDeletedPermanently", (broadcastMessage) =>
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasDeletedPermanently start. BroadcastMessage with message key: {0}", broadcastMessage.BroadcastMessageKey));
                        if (ConfirmBroadcastMessageWasDeletedPermanentlyHandler != null)
                        {
                            ConfirmBroadcastMessageWasDeletedPermanentlyHandler(broadcastMessage);
                        }
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasDeletedPermanently end"));
                    });

            // Create a function that broadcast message was restored, automatically.
            HubProxy.On<InstantMessageServices.Models.BroadcastMessage>(
                "BroadcastMessageWasRestoreByUser", (broadcastMessage) =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasRestoreByUser start. BroadcastMessage with message key: {0}", broadcastMessage.BroadcastMessageKey));
                    if (ConfirmBroadcastMessageWasRestoreHandler != null)
                    {
                        ConfirmBroadcastMessageWasRestoreHandler(broadcastMessage);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BroadcastMessageWasRestoreByUser end"));
                });

            // Create a function that the new 'instant message' received from server
            HubProxy
                .On<InstantMessageServices.Models.InstantMessage>("RecieveMesssage", (message) =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub RecieveMesssage start. Message with message key: {0} was received from person key: {1}", message.InstantMessageKey, message.SenderPersonKey));
                    if (RecieveMessageHandler != null)
                    {
                        // The deserialised InstantMessage goes straight to subscribers. The
                        // controller does no filtering by chat or sender.
                        RecieveMessageHandler(message);
                    }

                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub RecieveMesssage end"));
                });

            // Create a function that message received by another contact ( to Set Last Message Read By User).
            HubProxy
                .On<string, long>("MessageReceivedConfirmation", (chatInstanceId, lastReadMessageKey) =>
                {
                    // The payload is positional: a chat instance ID string and one long message
                    // key, handed to the handler in the same order.
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub MessageReceivedConfirmation start. In chat ID: {0} the last read message: {1}", chatInstanceId, lastReadMessageKey));

                    if (MessageReceivedConfirmationHandler != null)
                    {
                        MessageReceivedConfirmationHandler(chatInstanceId, lastReadMessageKey);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub MessageReceivedConfirmation end"));
                });

            // Create a function that others messages received by contact - ( to Set Last Message Read By User).
            HubProxy
                .On<string, Dictionary<long, long>>("BulkMessageReceivedConfirmation", (chatInstanceId, lastReadMessageKeyForUser) =>
                {
                    // The Dictionary<long, long> is handed to subscribers unchanged, and the
                    // controller does not inspect it.
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BulkMessageReceivedConfirmation start. In chat ID: {0} the last read message: {1}", chatInstanceId, lastReadMessageKeyForUser));

                    if (BulkMessageReceivedConfirmationHandler != null)
                    {
                        BulkMessageReceivedConfirmationHandler(chatInstanceId, lastReadMessageKeyForUser);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub BulkMessageReceivedConfirmation end"));
                });

            // Create a message function that contact was Added  or Left.
            HubProxy
                .On<InstantMessageServices.Models.InstantMessage>("ContactNotifiedThatHeWasAddedOrLeft", (message) =>
                {
                    // This and the chat-membership, title and admin callbacks that follow all
                    // receive an InstantMessage and read ChatInstanceId and SenderPersonKey only
                    // for logging.
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub ContactNotifiedThatHeWasAddedOrLeft start. In chat ID: {0}. user key: {1}", message.ChatInstanceId, message.SenderPersonKey));

                    if (ContactNotifiedThatHeWasAddedOrLeftHandler != null)
                    {
                        ContactNotifiedThatHeWasAddedOrLeftHandler(message);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub ContactNotifiedThatHeWasAddedOrLeft end"));
                });

            // Create a message function that participants were removed from the chat.
            HubProxy
                .On<InstantMessageServices.Models.InstantMessage>("ParticipantsWereRemovedFromChat", (message) =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub ParticipantsWereRemovedFromChat start. In chat ID: {0}. user key: {1}", message.ChatInstanceId, message.SenderPersonKey));

                    if (ParticipantsWereRemovedFromChatHandler != null)
                    {
                        ParticipantsWereRemovedFromChatHandler(message);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub ParticipantsWereRemovedFromChat end"));
                });

            // Create a message function that contact who left closed the chat.
            HubProxy
                .On<InstantMessageServices.Models.InstantMessage>("ContactLeftAndClosedChat", (message) =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub ContactLeftAndClosedChat start. In chat ID: {0}. user who left the chat: {1}", message.ChatInstanceId, message.SenderPersonKey));

                    if (ContactLeftAndClosedChatHandler != null)
                    {
                        ContactLeftAndClosedChatHandler(message);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub ContactLeftAndClosedChat end"));
                });

            // Notify when the user has changed the state in another machine/session.
            HubProxy
                .On<InstantMessageServices.Models.RisUserState>(
                "UpdateUserState", (user) =>
                {
                    // The numeric UserState is cast to CommonVariables.State only so the log shows
                    // the enum name. Subscribers receive the original RisUserState.
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub UpdateUserState start. User key: {0}, the new state: {1}, with status: {2}", user.UserPersonKey, (CommonVariables.State)user.UserState, user.UserStatus));

                    if (UpdateUserStateHandler != null)
                    {
                        UpdateUserStateHandler(user);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub UpdateUserState end"));
                });

            // Create a message function that chat's header title was changed.
            HubProxy
                .On<InstantMessageServices.Models.InstantMessage>("HeaderTitleWasChanged", (msgAboutRename) =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub HeaderTitleWasChanged start. In chat ID: {0}. by user key: {1}", msgAboutRename.ChatInstanceId, msgAboutRename.SenderPersonKey));

                    if (HeaderTitleWasChangedHandler != null)
                    {
                        HeaderTitleWasChangedHandler(msgAboutRename);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub HeaderTitleWasChanged end"));
                });

            // 'Admin was replaced' message.
            HubProxy
                .On<InstantMessageServices.Models.InstantMessage>("AdminWasReplaced", (msgAboutSuccessor) =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub AdminWasReplaced start. In chat ID: {0}. by user key: {1}", msgAboutSuccessor.ChatInstanceId, msgAboutSuccessor.SenderPersonKey));

                    if (AdminWasReplaced != null)
                    {
                        AdminWasReplaced(msgAboutSuccessor);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub AdminWasReplaced end"));
                });

            // 'Admin notify about closing chat' message.
            HubProxy
                .On<InstantMessageServices.Models.InstantMessage>("AdminNotifyAboutClosingChat", (msgAboutClosingChat) =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub AdminNotifyAboutClosingChatHandler start. In chat ID: {0}. by user key: {1}", msgAboutClosingChat.ChatInstanceId, msgAboutClosingChat.SenderPersonKey));

                    if (AdminNotifyAboutClosingChatHandler != null)
                    {
                        AdminNotifyAboutClosingChatHandler(msgAboutClosingChat);
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub AdminWasReplaced end"));
                });

            // Notify when the user was disconnected.
            HubProxy
                .On<InstantMessageServices.Models.RisUserState>(
                "UserDisconnected", (user) =>
            {
                // Same RisUserState payload type as UpdateUserState, raised through a separate
                // event.
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub UserDisconnected start. User key: {0}.", user.UserPersonKey));

                if (UserDisconnectedHandler != null)
                {
                    UserDisconnectedHandler(user);
                }
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Hub UserDisconnected end"));
            });

            //--------------------------connetion events-----------------------

            Connection.Closed += () =>
            {
                // Runs whenever the hub connection closes, including after the Reconnecting
                // handler or stopConnection stops it. It is the only place that starts the retry
                // loop.
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Closed start"));
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error("Connection to SignalR Closed");

                try
                {
                    if (ConnectionClosed != null)
                    {
                        ConnectionClosed(null, null);
                    }
                    // Cleared only after ConnectionClosed subscribers have run, so they still see
                    // the value from before the close.
                    m_IMIsConnected = false;

                    //if promary thread is not excecuting reconnection and isn't while RIS is exit, start new thread
                    if (!m_IsRISExiting)
                    {
                        // If a loop is already running, a further close adds nothing. The running
                        // loop keeps retrying until a start succeeds.
                        if (!m_reconnectInProgress)
                        {
                            m_reconnectInProgress = true;
                            // tryToConnect is async void, so this thread runs it only up to its
                            // first await, the ten-second delay, and then ends. The rest of the
                            // loop continues on continuations, so m_reconnectInProgress, not the
                            // thread's state, shows whether the loop is still running.
                            tryToConnectThread = new Thread(tryToConnect);
                            tryToConnectThread.Start();
                        }
                    }

                }
                catch (Exception exc)
                {
                    // An exception from a ConnectionClosed subscriber lands here, which skips both
                    // the flag reset and the start of the retry loop.
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error(string.Format("Connection Closed failed: {0}", exc.ToString()));
                }

                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Closed end"));
            };

            // Instead of letting the client library retry on its own, this handler stops the
            // connection. The resulting Closed event hands recovery to tryToConnect, which writes
            // a current token before each start.
            Connection.Reconnecting += () =>
            {
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Reconnecting start"));

                try
                {
                    if (ConnectionReconnecting != null)
                    {
                        ConnectionReconnecting(null, null);
                    }

                    // TimeSpan(1) is one tick, 100 nanoseconds, so Stop gives the server
                    // essentially no time to acknowledge.
                    TimeSpan t = new TimeSpan(1);
                    Connection.Stop(t);
                }
                catch (Exception exc)
                {
                    // A subscriber exception skips the Stop call, so recovery is left to the
                    // client library rather than to tryToConnect.
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error(string.Format("Reconnecting Failed: {0}", exc.ToString()));
                }

                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Reconnecting end"));
            };

            try
            {
                // Start is not awaited. ContinueWith runs the result handling when the attempt
                // finishes, and the catch below only sees exceptions that Start throws before
                // returning its task.
                Connection.Start().ContinueWith(task =>
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Start start"));

                    // A fault is logged at Debug level and reported through
                    // StartConnectionFaulted. This branch starts no retry loop itself.
                    if (task.IsFaulted)
                    {
                        string exceptionText = string.Empty;
                        if (task.Exception != null)
                        {
                            exceptionText = task.Exception.ToString();
                        }

                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug("Connection.Start faulted" + exceptionText);
                        if (StartConnectionFaulted != null)
                        {
                            StartConnectionFaulted(null, null);
                        }
                        m_IMIsConnected = false;
                    }
                    else
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Start succeeded"));
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error("Connection to SignalR succeeded");
                        // The flags are set around the event: the first-success flag before
                        // StartConnectionSucceeded and m_IMIsConnected after it, so subscribers
                        // still see the m_IMIsConnected value from before this start.
                        m_IMConnectionOnTheFirstTimeSucceeded = true;

                        if (StartConnectionSucceeded != null)
                        {
                            StartConnectionSucceeded(null, null);
                        }

                        m_IMIsConnected = true;
                    }
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Start end"));
                });
            }
            catch (Exception exc)
            {
                // Reached only if Start throws synchronously. The method returns early and skips
                // the closing debug log.
                LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error(string.Format("ConnectAsync failed: {0}. Check the Redis", exc.ToString()));
                return;
            }
            LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("ConnectAsync end"));
        }

        /// <summary>
        /// One-time shutdown hook. The first call sets m_IsRISExiting before anything else, so a
        /// Closed event during shutdown starts no retry; it then raises StopApplication and saves
        /// preferences. Later calls do nothing. The hub connection is not stopped here;
        /// stopConnection does that.
        /// </summary>
        public void Stop()
        {
            if (!m_IsRISExiting)
            {
                m_IsRISExiting = true;

                try
                {
                    if (StopApplication != null)
                    {
                        StopApplication(null, null);
                    }

                    // Runs after the StopApplication subscribers, so any preference changes they
                    // make are included in the save. If a subscriber throws, the save is skipped
                    // and the error is only logged.
                    m_Prefs.saveUserPreferences(false);
                }
                catch (Exception exc)
                {
                    LogManager.GetCachedLogger(IMLoggers.Scheduling.DisplayName()).Error(string.Format("Stop failed: {0}", exc.ToString()));
                }
            }
        }

        /// <summary>
        /// Retry loop started from the Closed handler. Each pass waits, queries one entry through
        /// the OData client, refreshes the Authorization header and restarts the existing
        /// connection. It repeats until a start succeeds and sets m_IMIsConnected, with no limit on
        /// attempts.
        /// </summary>
        public async void tryToConnect()
        {
            while (!m_IMIsConnected)
            {
                try
                {
                    // 10 * 1000 ms, so the first attempt comes ten seconds after the close and
                    // later attempts are at least ten seconds apart.
                    await Task.Delay(TRY_TO_CONNECT_INTERVAL);

                    //wait for new access token to AdminServer if needed
                    await OdataClient.For<RisUserState>().Top(1).FindEntryAsync();

                    // Headers is a dictionary, and Add throws on an existing key. This branch adds
                    // the header the first time and otherwise overwrites it with the current
                    // token, which may have been refreshed since the last attempt.
                    if (!Connection.Headers.ContainsKey("Authorization"))
                    {
                        Connection.Headers.Add("Authorization", AuthServerProxy.Instance.Token.TokenType + " " + AuthServerProxy.Instance.Token._AccessToken);
                    }
                    else
                    {
                        Connection.Headers["Authorization"] = AuthServerProxy.Instance.Token.TokenType + " " + AuthServerProxy.Instance.Token._AccessToken;
                    }


                    // Awaiting the ContinueWith task waits for the result handling. A faulted
                    // Start is handled inside the continuation and does not throw here; on a fault
                    // m_IMIsConnected stays false, so the loop runs again.
                    await Connection.Start().ContinueWith(task =>
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Start start"));

                        if (task.IsFaulted)
                        {
                            string exceptionText = string.Empty;
                            if (task.Exception != null)
                            {
                                exceptionText = task.Exception.ToString();
                            }

                            LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug("Connection.Start faulted" + exceptionText);
                            if (StartConnectionFaulted != null)
                            {
                                StartConnectionFaulted(null, null);
                            }
                        }
                        else
                        {
                            LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Start succeeded"));
                            LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error("Connection to Signal R succeeded");
                            m_IMConnectionOnTheFirstTimeSucceeded = true;

                            if (StartConnectionSucceeded != null)
                            {
                                StartConnectionSucceeded(null, null);
                            }

                            m_IMIsConnected = true;
                        }
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Debug(String.Format("Connection.Start end"));
                    });
                }
                catch (Microsoft.AspNet.SignalR.Client.HttpClientException exc)
                {
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error(string.Format("Thread of trying to reconnect to server every X seconds Failed: {0}", exc.ToString()));
                    // On a 401 the access token is refreshed, and the next pass writes the new
                    // token into the header before starting again.
                    if (exc.GetError().StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error("tryToConnect failed. Unauthorized. Refreshing Access Token");
                        await AuthServerProxy.Instance.RefreshAccessToken();
                    }
                }
                catch (Exception exc)
                {
                    // Any other failure, including one from the OData query, is logged, and the
                    // loop waits and tries again.
                    LogManager.GetCachedLogger(IMLoggers.IM.DisplayName()).Error(string.Format("Thread of trying to reconnect to server every X seconds Failed: {0}", exc.ToString()));
                }
            }

            // Cleared only after a successful start ends the loop, which lets the next Closed
            // event start a new loop.
            m_reconnectInProgress = false;
        }

        /// <summary>
        /// Stops the hub connection with a one-tick timeout. The resulting Closed event starts
        /// tryToConnect again unless Stop has already set m_IsRISExiting, so during shutdown Stop
        /// has to be called first. Connection is assigned only by ConnectAsync, so that must
        /// already have run.
        /// </summary>
        public void stopConnection()
        {
            TimeSpan t = new TimeSpan(1);
            Connection.Stop(t);  //to stop SignalR comunication
        }

        public void Dispose()
        {
        }
    }



}
