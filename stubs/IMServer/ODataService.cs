// Stand-in for the instant messaging server: the OData reads ("<root>/odata/..."). Entity sets RisUserStates and
// SiteWorklists (with $filter, $skip and $top), and the functions of InstantMessages (GetChatsOfUser,
// GetUnreadMessages, GetPreviousMessages, GetMessagesAfter, GetHistoryByCriteria,
// GetLastInformationMsgOfLeavingChatInstanceId) and of BroadcastMessages (GetBroadcastMessagesOfUser). Answers are
// {"value": [...]} with the related entities included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IMServer
{
    public class ODataService
    {
        private readonly IMStore mStore;
        private readonly ChatService mChats;
        private readonly BroadcastService mBroadcasts;

        public ODataService(IMStore store, ChatService chats, BroadcastService broadcasts)
        {
            mStore = store;
            mChats = chats;
            mBroadcasts = broadcasts;
        }

        /// <summary>
        /// The path after "odata/", e.g. "InstantMessages/GetChatsOfUser(personKey=11)".
        /// </summary>
        public async Task Handle(HttpListenerContext context, string path)
        {
            Dictionary<string, string> query = IMServerHost.ParseQuery(context.Request.Url.Query);
            IEnumerable result;
            try
            {
                result = read(path.Trim('/'), query);
            }
            catch (HubException e)
            {
                // Errors go out as plain text with status 400 or 404. The OData JSON format wraps
                // an error in an "error" object.
                await IMServerHost.WriteText(context, HttpStatusCode.BadRequest, "text/plain", e.Message);
                return;
            }
            catch (FormatException e)
            {
                await IMServerHost.WriteText(context, HttpStatusCode.BadRequest, "text/plain", e.Message);
                return;
            }
            if (result == null)
            {
                await IMServerHost.WriteText(context, HttpStatusCode.NotFound, "text/plain", "Unknown OData address " + path);
                return;
            }
            // The answer holds only "value". It has no OData context annotation, next link or
            // count, which an OData service puts into its JSON responses.
            JObject answer = new JObject { { "value", JArray.FromObject(result, JsonSerializer.Create(IMServerHost.JsonSettings)) } };
            await IMServerHost.WriteText(context, HttpStatusCode.OK, "application/json", answer.ToString(Formatting.None));
        }

        private IEnumerable read(string path, Dictionary<string, string> query)
        {
            int slash = path.IndexOf('/');
            string entitySet = slash < 0 ? path : path.Substring(0, slash);
            string function = slash < 0 ? null : path.Substring(slash + 1);
            if (function == null)
            {
                switch (entitySet.ToLowerInvariant())
                {
                    case "risuserstates":
                        return page(ODataFilter.Apply(mChats.States(), query), query);
                    case "siteworklists":
                        return page(ODataFilter.Apply(mChats.Studies(), query), query);
                    default:
                        return null;
                }
            }
            Dictionary<string, string> parameters;
            string name = functionCall(function, out parameters);
            switch (entitySet.ToLowerInvariant() + "/" + name.ToLowerInvariant())
            {
                // Function results are returned whole: the $filter, $skip and $top of the query
                // are not applied to them, whereas OData lets query options act on a collection
                // that a function returns.
                case "instantmessages/getchatsofuser":
                    return mChats.ChatsOfUser(number(parameters, "personKey"));
                case "instantmessages/getunreadmessages":
                    return mChats.UnreadMessages(number(parameters, "personKey"));
                case "instantmessages/getpreviousmessages":
                    return mChats.PreviousMessages(text(parameters, "chatId"), number(parameters, "personKey"), number(parameters, "beforeKey"), (int)number(parameters, "count"));
                case "instantmessages/getmessagesafter":
                    return mChats.MessagesAfter(text(parameters, "chatId"), number(parameters, "personKey"), number(parameters, "afterKey"));
                case "instantmessages/gethistorybycriteria":
                    return mChats.HistoryByCriteria(text(parameters, "fromDate"), text(parameters, "toDate"), number(parameters, "s"),
                        number(parameters, "participant"), decimal.Parse(text(parameters, "patient"), CultureInfo.InvariantCulture));
                case "instantmessages/getlastinformationmsgofleavingchatinstanceid":
                    return mChats.LastInformationMsgOfLeavingChat(text(parameters, "chatId"), number(parameters, "personKey"));
                case "broadcastmessages/getbroadcastmessagesofuser":
                    return mBroadcasts.MessagesOfUser(number(parameters, "personKey"));
                default:
                    return null;
            }
        }

        /// <summary>
        /// $skip and $top act only on the two entity sets. A value that is not an integer is
        /// skipped silently, and $orderby, $select, $expand and $count are never read, so they have
        /// no effect.
        /// </summary>
        private static IEnumerable page<T>(IEnumerable<T> items, Dictionary<string, string> query)
        {
            string value;
            int count;
            if (query.TryGetValue("$skip", out value) && int.TryParse(value, out count))
            {
                items = items.Skip(count);
            }
            if (query.TryGetValue("$top", out value) && int.TryParse(value, out count))
            {
                items = items.Take(count);
            }
            return items.ToList();
        }

        /// <summary>
        /// "Name(a='x',b=5)": the name, and the parameters with strings unquoted.
        /// </summary>
        private static string functionCall(string call, out Dictionary<string, string> parameters)
        {
            parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int open = call.IndexOf('(');
            if (open < 0 || !call.EndsWith(")"))
            {
                return call;
            }
            string inside = call.Substring(open + 1, call.Length - open - 2);
            List<string> pairs = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < inside.Length; i++)
            {
                if (inside[i] == '\'')
                {
                    quoted = !quoted;
                }
                else if (inside[i] == ',' && !quoted)
                {
                    pairs.Add(inside.Substring(start, i - start));
                    start = i + 1;
                }
            }
            pairs.Add(inside.Substring(start));
            foreach (string pair in pairs.Where(p => p.Length > 0))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    parameters[pair.Substring(0, equals).Trim()] = ODataFilter.Unquote(pair.Substring(equals + 1).Trim());
                }
            }
            return call.Substring(0, open);
        }

        private static string text(Dictionary<string, string> parameters, string name)
        {
            string value;
            if (!parameters.TryGetValue(name, out value))
            {
                throw new HubException("Missing parameter " + name);
            }
            return value;
        }

        private static long number(Dictionary<string, string> parameters, string name)
        {
            return (long)decimal.Parse(text(parameters, name), NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
