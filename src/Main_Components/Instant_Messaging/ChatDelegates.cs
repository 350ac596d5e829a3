/*
 * Declares the delegate types the chat feature uses for messages, read confirmations, user state,
 * tree nodes, controllers, controls and the chat form. None takes a sender. Each passes only its
 * payload, and ContactAndGroupControlHandler passes nothing.
 */
using System.Collections.Generic;
using InstantMessageServices.Models;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// Each dictionary entry holds a last read message key under a long key, so one call can
    /// confirm many reads at once.
    /// </summary>
    public delegate void BulkMessageReceivedConfirmationHandler(string chatInstanceId, Dictionary<long, long> lastReadMessageKeyForUser);
    public delegate void MessageReceivedConfirmationHandler(string chatInstanceId, long lastReadMessageKey);
    public delegate void MessageHandler(InstantMessage chatCtrller);
    public delegate void RisUserStateHandler(RisUserState chatCtrller);
    public delegate void TreeNodeCSHandler(TreeNodeCS node);
    public delegate void TreeNodesCSHandler(List<TreeNodeCS> nodes);
    public delegate void ChatControllerHandler(SingleChatController chatCtrller);
    public delegate void ChatUserHandler(ChatUser chatCtrller);
    public delegate void ChatUsersHandler(List<ChatUser> chatCtrllers);
    public delegate void ChatUsersAndGroupHandler(List<ChatUser> chatUsers, string groupName);
    public delegate void ChatCtrlHandler(SingleChatControl chatCtrller);
    public delegate void ContactAndGroupControlHandler();
    public delegate void RISChatFormHandler(RISChatForm node);

}
