/*
 * Declares the delegate types used in broadcast messaging to pass messages, statuses, keys and
 * groups. Most carry only their data; the status, mouse and personal group handlers take a sender
 * first.
 */
using System.Windows.Forms;
using InstantMessageServices.Common;
using InstantMessageServices.Models;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    public delegate void BroadcastMessageHandler(BroadcastMessage broadcastMsg);
    /// <summary>
    /// The two flags choose separately whether the outgoing message and the incoming message are
    /// restored.
    /// </summary>
    public delegate void BroadcastMessageRestoreByUserHandler(BroadcastMessage broadcastMessage, bool restoreOutgoingMessage, bool restoreIncomingMessage);
    public delegate void LongHandler(long key);
    public delegate void MessageDisplayHandler(BroadcastMessageDisplay bmStatus, CommonVariables.MessageStatus status);
    public delegate void MessageStatusHandler(object sender, BroadcastMessageStatus bmStatus);
    public delegate void MouseHandler(object sender, MouseEventArgs e, long key, string type);
    public delegate void PersonalGroupHandler(object sender, PersonalGroup personalGroup);
}
