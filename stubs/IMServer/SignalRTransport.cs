// Stand-in for the instant messaging server: the SignalR 2 protocol, as the .NET SignalR client speaks it, over
// long polling (the server offers no web sockets and refuses server-sent events, so the client falls back to long
// polling): negotiate, connect, start, poll / reconnect, send (hub calls) and abort. A connection is the user's
// (its PersonKey query value); a connection that stops polling is dropped, and a user whose last connection is
// dropped is disconnected.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IMServer
{
    public class SignalRTransport
    {
        private static readonly TimeSpan POLL_TIMEOUT = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan DISCONNECT_TIMEOUT = TimeSpan.FromSeconds(40);

        private readonly ConcurrentDictionary<string, ClientConnection> mConnections = new ConcurrentDictionary<string, ClientConnection>();
        private readonly JsonSerializer mSerializer = JsonSerializer.Create(IMServerHost.JsonSettings);
        private Timer mSweeper;

        public InstantMessageHub Hub { get; set; }

        /// <summary>Called with a user's key when his last connection ends.</summary>
        public Action<long> UserDisconnected { get; set; }

        public void Start()
        {
            mSweeper = new Timer(sweep, null, 5000, 5000);
        }

        public void Stop()
        {
            if (mSweeper != null)
            {
                mSweeper.Dispose();
            }
        }

        public async Task Handle(HttpListenerContext context, string action)
        {
            Dictionary<string, string> query = IMServerHost.ParseQuery(context.Request.Url.Query);
            string transport;
            query.TryGetValue("transport", out transport);
            switch (action.Trim('/').ToLowerInvariant())
            {
                case "negotiate":
                    await negotiate(context, query);
                    return;
                case "ping":
                    await IMServerHost.WriteText(context, HttpStatusCode.OK, "application/json", "{\"Response\":\"pong\"}");
                    return;
            }
            if (!"longPolling".Equals(transport, StringComparison.OrdinalIgnoreCase))
            {
                await IMServerHost.WriteText(context, HttpStatusCode.BadRequest, "text/plain", "Only long polling is served");
                return;
            }
            ClientConnection connection = find(query);
            if (connection == null)
            {
                await IMServerHost.WriteText(context, HttpStatusCode.BadRequest, "text/plain", "Unknown connection");
                return;
            }
            connection.LastSeen = DateTime.Now;
            switch (action.Trim('/').ToLowerInvariant())
            {
                case "connect":
                    await writeJson(context, new JObject { { "C", connection.LastId.ToString(CultureInfo.InvariantCulture) }, { "S", 1 }, { "M", new JArray() } });
                    return;
                case "start":
                    await writeJson(context, new JObject { { "Response", "started" } });
                    return;
                case "poll":
                case "reconnect":
                    await poll(context, connection, query);
                    return;
                case "send":
                    await send(context, connection);
                    return;
                case "abort":
                    drop(connection);
                    await IMServerHost.WriteText(context, HttpStatusCode.OK, "text/plain", string.Empty);
                    return;
                default:
                    await IMServerHost.WriteText(context, HttpStatusCode.NotFound, "text/plain", "Unknown request " + action);
                    return;
            }
        }

        private ClientConnection find(Dictionary<string, string> query)
        {
            string token;
            ClientConnection connection;
            return query.TryGetValue("connectionToken", out token) && mConnections.TryGetValue(token, out connection) ? connection : null;
        }

        private async Task negotiate(HttpListenerContext context, Dictionary<string, string> query)
        {
            string personKeyText;
            long personKey;
            if (!query.TryGetValue("PersonKey", out personKeyText) || !long.TryParse(personKeyText, out personKey))
            {
                await IMServerHost.WriteText(context, HttpStatusCode.BadRequest, "text/plain", "The PersonKey of the user is needed");
                return;
            }
            string protocol;
            // The client's clientProtocol is echoed back as given, and a missing value counts as
            // 1.5. No value is refused or limited, whereas a SignalR 2 server keeps its answer
            // within the protocol versions it supports.
            if (!query.TryGetValue("clientProtocol", out protocol) || string.IsNullOrEmpty(protocol))
            {
                protocol = "1.5";
            }
            ClientConnection connection = new ClientConnection(Guid.NewGuid().ToString("N"), personKey);
            mConnections[connection.ConnectionToken] = connection;
            string path = context.Request.Url.AbsolutePath;
            // The answer tells the client that no keep-alives come, because KeepAliveTimeout is
            // null and this transport never sends one. A SignalR 2 server by default sends
            // keep-alives and answers with a number of seconds here.
            await writeJson(context, new JObject
            {
                { "Url", path.Substring(0, path.Length - "/negotiate".Length) },
                { "ConnectionToken", connection.ConnectionToken },
                { "ConnectionId", connection.ConnectionId },
                { "KeepAliveTimeout", JValue.CreateNull() },
                { "DisconnectTimeout", DISCONNECT_TIMEOUT.TotalSeconds },
                { "ConnectionTimeout", 110.0 },
                { "TryWebSockets", false },
                { "ProtocolVersion", protocol },
                { "TransportConnectTimeout", 5.0 },
                { "LongPollDelay", 0.0 }
            });
        }

        private async Task poll(HttpListenerContext context, ClientConnection connection, Dictionary<string, string> query)
        {
            string messageId;
            long cursor;
            if (!query.TryGetValue("messageId", out messageId) || !long.TryParse(messageId, out cursor))
            {
                cursor = 0;
            }
            lock (connection)
            {
                connection.PollsRunning++;
            }
            try
            {
                KeyValuePair<long, List<JToken>> messages = await connection.TakeAfter(cursor, POLL_TIMEOUT);
                await writeJson(context, new JObject { { "C", messages.Key.ToString(CultureInfo.InvariantCulture) }, { "M", new JArray(messages.Value) } });
            }
            finally
            {
                lock (connection)
                {
                    connection.PollsRunning--;
                }
                connection.LastSeen = DateTime.Now;
            }
        }

        /// <summary>
        /// A hub call ("data" = {"I": id, "H": hub, "M": method, "A": arguments}); the answer
        /// carries the id and the result, or the error.
        /// </summary>
        private async Task send(HttpListenerContext context, ClientConnection connection)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = await reader.ReadToEndAsync();
            }
            string data;
            IMServerHost.ParseQuery(body).TryGetValue("data", out data);
            JObject call = JObject.Parse(data ?? "{}");
            JObject answer = new JObject { { "I", call.Value<string>("I") } };
            try
            {
                if (!InstantMessageHub.NAME.Equals(call.Value<string>("H"), StringComparison.OrdinalIgnoreCase))
                {
                    throw new HubException("Unknown hub " + call.Value<string>("H"));
                }
                object result = Hub.Invoke(connection.PersonKey, call.Value<string>("M"), call["A"] as JArray);
                if (result != null)
                {
                    answer.Add("R", JToken.FromObject(result, mSerializer));
                }
            }
            catch (HubException e)
            {
                // The answer never carries SignalR's "H" flag or its "D" error data. A SignalR 2
                // server sets "H" for a hub exception, and the .NET client uses that flag to raise
                // its HubException rather than a general error.
                answer.Add("E", e.Message);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Hub call " + call.Value<string>("M") + " failed: " + e);
                // Here the client gets the exception's own message. A SignalR 2 server without
                // detailed errors enabled sends only a general text saying that invoking the hub
                // method failed.
                answer.Add("E", "The call failed: " + e.Message);
            }
            await writeJson(context, answer);
        }

        /// <summary>
        /// Calls the client method on every connection of these users.
        /// </summary>
        public void Push(IEnumerable<long> personKeys, string method, params object[] args)
        {
            HashSet<long> users = new HashSet<long>(personKeys);
            JToken message = invocation(method, args);
            foreach (ClientConnection connection in mConnections.Values.Where(c => users.Contains(c.PersonKey)))
            {
                connection.Enqueue(message.DeepClone());
            }
        }

        public void PushToAll(string method, params object[] args)
        {
            JToken message = invocation(method, args);
            foreach (ClientConnection connection in mConnections.Values)
            {
                connection.Enqueue(message.DeepClone());
            }
        }

        private JToken invocation(string method, object[] args)
        {
            return new JObject
            {
                { "H", InstantMessageHub.NAME },
                { "M", method },
                { "A", new JArray(args.Select(a => a == null ? JValue.CreateNull() : JToken.FromObject(a, mSerializer))) }
            };
        }

        private void drop(ClientConnection connection)
        {
            ClientConnection removed;
            if (!mConnections.TryRemove(connection.ConnectionToken, out removed))
            {
                return;
            }
            if (!mConnections.Values.Any(c => c.PersonKey == connection.PersonKey) && UserDisconnected != null)
            {
                UserDisconnected(connection.PersonKey);
            }
        }

        /// <summary>
        /// Drops the connections that stopped polling.
        /// </summary>
        private void sweep(object state)
        {
            foreach (ClientConnection connection in mConnections.Values.ToList())
            {
                bool polling;
                lock (connection)
                {
                    polling = connection.PollsRunning > 0;
                }
                if (!polling && DateTime.Now - connection.LastSeen > DISCONNECT_TIMEOUT)
                {
                    drop(connection);
                }
            }
        }

        private static Task writeJson(HttpListenerContext context, JToken json)
        {
            return IMServerHost.WriteText(context, HttpStatusCode.OK, "application/json", json.ToString(Formatting.None));
        }
    }
}
