// Stand-in for the instant messaging server: the HTTP host. It listens on this machine and hands each request to the
// SignalR transport (".../signalr/..."), the OData reads (".../odata/...") or the HTTP writes
// (".../api/InstantMessageServicesWrite/..."). Every request must carry a bearer token, as the client sends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace IMServer
{
    public class IMServerHost
    {
        private const string SIGNALR = "/signalr/";
        private const string ODATA = "/odata/";
        private const string WRITE_API = "/api/instantmessageserviceswrite/";

        private readonly HttpListener mListener = new HttpListener();
        private readonly ChatService mChats;
        private readonly BroadcastService mBroadcasts;
        private readonly SignalRTransport mTransport;
        private readonly ODataService mOData;
        private volatile bool mRunning;

        public IMServerHost(string address, WorklistData data)
        {
            mListener.Prefixes.Add(address.EndsWith("/") ? address : address + "/");
            IMStore store = new IMStore(data);
            mTransport = new SignalRTransport();
            mChats = new ChatService(store, mTransport);
            mBroadcasts = new BroadcastService(store, mTransport);
            mTransport.Hub = new InstantMessageHub(mChats, mBroadcasts);
            mTransport.UserDisconnected = mChats.UserDisconnected;
            mOData = new ODataService(store, mChats, mBroadcasts);
        }

        public static JsonSerializerSettings JsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        public void Start()
        {
            mListener.Start();
            mRunning = true;
            mTransport.Start();
            Task.Run(() => acceptLoop());
        }

        public void Stop()
        {
            mRunning = false;
            mTransport.Stop();
            mListener.Stop();
            mListener.Close();
        }

        private async Task acceptLoop()
        {
            while (mRunning)
            {
                HttpListenerContext context;
                try
                {
                    context = await mListener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    if (!mRunning)
                    {
                        return;
                    }
                    continue;
                }
                var notAwaited = Task.Run(() => handle(context));
            }
        }

        private async Task handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string lower = path.ToLowerInvariant();
                if (string.IsNullOrEmpty(context.Request.Headers["Authorization"]))
                {
                    await WriteText(context, HttpStatusCode.Unauthorized, "text/plain", "A bearer token is needed");
                    return;
                }
                int at;
                if ((at = lower.IndexOf(SIGNALR, StringComparison.Ordinal)) >= 0)
                {
                    await mTransport.Handle(context, path.Substring(at + SIGNALR.Length));
                }
                else if ((at = lower.IndexOf(ODATA, StringComparison.Ordinal)) >= 0)
                {
                    await mOData.Handle(context, Uri.UnescapeDataString(path.Substring(at + ODATA.Length)));
                }
                else if ((at = lower.IndexOf(WRITE_API, StringComparison.Ordinal)) >= 0)
                {
                    await handleWrite(context, path.Substring(at + WRITE_API.Length));
                }
                else
                {
                    await WriteText(context, HttpStatusCode.NotFound, "text/plain", "Unknown address " + path);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Request " + context.Request.Url + " failed: " + e);
                try
                {
                    await WriteText(context, HttpStatusCode.InternalServerError, "text/plain", e.Message);
                }
                catch (Exception)
                {
                    // The client went away.
                }
            }
        }

        /// <summary>
        /// The writes over plain HTTP: StartNewContextedChat (a chat about a study).
        /// </summary>
        private async Task handleWrite(HttpListenerContext context, string action)
        {
            if (!action.Trim('/').Equals("StartNewContextedChat", StringComparison.OrdinalIgnoreCase) || context.Request.HttpMethod != "POST")
            {
                await WriteText(context, HttpStatusCode.NotFound, "text/plain", "Unknown write " + action);
                return;
            }
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = await reader.ReadToEndAsync();
            }
            InstantMessageServices.Models.InstantMessage message = JsonConvert.DeserializeObject<InstantMessageServices.Models.InstantMessage>(body);
            try
            {
                object result = mChats.StartNewContextedChat(message);
                await WriteText(context, HttpStatusCode.OK, "application/json", JsonConvert.SerializeObject(result, JsonSettings));
            }
            catch (HubException e)
            {
                await WriteText(context, HttpStatusCode.BadRequest, "text/plain", e.Message);
            }
        }

        public static async Task WriteText(HttpListenerContext context, HttpStatusCode status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// The query string's values, decoded.
        /// </summary>
        public static Dictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (query ?? string.Empty).TrimStart('?').Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int equals = pair.IndexOf('=');
                string name = decode(equals < 0 ? pair : pair.Substring(0, equals));
                values[name] = equals < 0 ? string.Empty : decode(pair.Substring(equals + 1));
            }
            return values;
        }

        private static string decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
