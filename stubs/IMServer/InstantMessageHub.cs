// Stand-in for the instant messaging server: the hub "InstantMessage". It turns a client's call (method name and
// JSON arguments) into a call of the chat or broadcast service, made as the connection's user.
using System;
using System.Collections.Generic;
using InstantMessageServices.Models;
using Newtonsoft.Json.Linq;

namespace IMServer
{
    public class InstantMessageHub
    {
        public const string NAME = "InstantMessage";

        private readonly ChatService mChats;
        private readonly BroadcastService mBroadcasts;

        public InstantMessageHub(ChatService chats, BroadcastService broadcasts)
        {
            mChats = chats;
            mBroadcasts = broadcasts;
        }

        /// <summary>
        /// Runs the call; the result (null for none) goes back to the caller.
        /// </summary>
        public object Invoke(long caller, string method, JArray args)
        {
            switch ((method ?? string.Empty).ToLowerInvariant())
            {
                case "sendmessage":
                    return mChats.SendMessage(caller, arg<InstantMessage>(args, 0));
                case "messageswereread":
                    mChats.MessagesWereRead(caller, arg<string>(args, 0), arg<long>(args, 1));
                    return null;
                case "addparticipants":
                    mChats.AddParticipants(caller, arg<InstantMessage>(args, 0), arg<List<long>>(args, 1));
                    return null;
                case "removeparticipants":
                    mChats.RemoveParticipants(caller, arg<string>(args, 0), arg<List<long>>(args, 1));
                    return null;
                case "leavechat":
                    mChats.LeaveChat(caller, arg<string>(args, 0), arg<bool>(args, 1));
                    return null;
                case "closechat":
                    mChats.CloseChat(caller, arg<string>(args, 0), arg<bool>(args, 1));
                    return null;
                case "replaceadmin":
                    mChats.ReplaceAdmin(caller, arg<string>(args, 0), arg<long>(args, 1));
                    return null;
                case "renamechat":
                    mChats.RenameChat(caller, arg<string>(args, 0), arg<string>(args, 1));
                    return null;
                case "changestate":
                    mChats.ChangeState(caller, arg<int>(args, 0), arg<string>(args, 1));
                    return null;
                case "sendbroadcastmessage":
                    return mBroadcasts.SendBroadcastMessage(caller, arg<BroadcastMessage>(args, 0));
                case "changebroadcastmessagestatus":
                    mBroadcasts.ChangeBroadcastMessageStatus(caller, arg<BroadcastMessageStatus>(args, 0));
                    return null;
                case "deletebroadcastmessagebyuser":
                    mBroadcasts.DeleteBroadcastMessageByUser(caller, arg<long>(args, 0));
                    return null;
                case "deletebroadcastmessagebysender":
                    mBroadcasts.DeleteBroadcastMessageBySender(caller, arg<long>(args, 0));
                    return null;
                default:
                    throw new HubException("'" + method + "' method could not be resolved on hub '" + NAME + "'");
            }
        }

        private static T arg<T>(JArray args, int index)
        {
            // Extra arguments are ignored, and a short list fails here one argument at a time.
            // SignalR 2 picks a hub method by its name and its number of arguments, so a count
            // that fits no method fails to resolve the method.
            if (args == null || index >= args.Count)
            {
                throw new HubException("Missing argument " + (index + 1));
            }
            return args[index].ToObject<T>();
        }
    }
}
