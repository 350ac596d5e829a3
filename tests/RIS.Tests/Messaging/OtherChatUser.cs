using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;

namespace RIS.Tests.Messaging
{
    /// <summary>
    /// The second user of a chat test: another workstation's hub connection to the instant messaging server,
    /// logged in as the given person, keeping what the server sends it.
    /// </summary>
    public sealed class OtherChatUser : IDisposable
    {
        private readonly HubConnection mConnection;
        public IHubProxy Hub { get; }
        public long PersonKey { get; }
        public ConcurrentQueue<Tuple<string, JToken>> Received { get; } = new ConcurrentQueue<Tuple<string, JToken>>();

        public OtherChatUser(long aPersonKey)
        {
            PersonKey = aPersonKey;
            mConnection = new HubConnection(IMServerProcess.Address, new Dictionary<string, string> { { "PersonKey", aPersonKey.ToString() }, { "MachineName", "OTHER-WS" } });
            mConnection.Headers.Add("Authorization", "Bearer other");
            Hub = mConnection.CreateHubProxy("InstantMessage");
            foreach (string name in new[] { "RecieveMesssage", "ContactNotifiedThatHeWasAddedOrLeft", "BroadcastMessageWasSentRecipient", "UpdateUserState" })
            {
                string method = name;
                Hub.On<JToken>(method, m => Received.Enqueue(Tuple.Create(method, m)));
            }
            mConnection.Start().Wait(TimeSpan.FromSeconds(20));
        }

        public void Dispose()
        {
            mConnection.Stop();
            mConnection.Dispose();
        }
    }
}
