/*
 * Each value carries its logger name in a Description attribute. Two values can carry the same
 * name.
 */
using System.ComponentModel;

namespace InstantMessageServices.Common.Enums
{
    /// <summary>
    /// The log4net loggers of instant messaging; each value's description is the logger name.
    /// </summary>
    public enum IMLoggers
    {
        [Description("InstantMessaging")]
        IM,
        /// <summary>
        /// IM2 and Chat below carry the same description, so both resolve to the same logger name.
        /// </summary>
        [Description("InstantMessaging.Chat")]
        IM2,
        [Description("InstantMessaging.Client")]
        Client,
        [Description("InstantMessaging.Chat")]
        Chat,
        [Description("InstantMessaging.ChatLog")]
        CHAT_LOG_NAME,
        [Description("InstantMessaging.ChatConsumer")]
        ChatConsumer,
        [Description("InstantMessaging.IMLogger")]
        IMLogger,
        [Description("InstantMessaging.InstantMessageClient")]
        InstantMessageClient,
        [Description("InstantMessaging.InstantMessages")]
        InstantMessages,
        [Description("InstantMessaging.Service")]
        InstantMessagingService,
        /// <summary>
        /// LogName and CHAT_LOG_NAME are distinct values with distinct descriptions, despite the
        /// similar names.
        /// </summary>
        [Description("InstantMessaging.Log")]
        LogName,
        [Description("InstantMessaging.RIS")]
        RIS,
        [Description("InstantMessaging.Scheduling")]
        Scheduling,
        [Description("InstantMessaging.SearchPanelStrategy")]
        SearchPanelStrategy,
        [Description("InstantMessaging.Broadcast")]
        Broadcast
    }
}
