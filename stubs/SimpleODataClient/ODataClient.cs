// Stand-in for Simple.OData.Client's ODataClient: typed queries against an OData v4 service. For<T>() starts a
// query on the entity set named after T (plural).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Simple.OData.Client
{
    public class ODataClient
    {
        private readonly Lazy<HttpClient> mHttpClient;

        public ODataClient(ODataClientSettings settings)
        {
            Settings = settings;
            mHttpClient = new Lazy<HttpClient>(() =>
            {
                HttpMessageHandler handler = settings.OnCreateMessageHandler != null ? settings.OnCreateMessageHandler() : new HttpClientHandler();
                return new HttpClient(handler) { Timeout = settings.RequestTimeout };
            });
        }

        public ODataClient(string baseUri)
            : this(new ODataClientSettings(baseUri))
        {
        }

        public ODataClientSettings Settings { get; private set; }

        /// <summary>
        /// The entity set name here comes only from a plain English plural of the type name, with
        /// no lookup in the service's $metadata. Simple.OData.Client instead reads that metadata
        /// and resolves the name against the entity sets the service declares.
        /// </summary>
        public IBoundClient<T> For<T>() where T : class
        {
            return new BoundClient<T>(this, EntitySetName(typeof(T).Name));
        }

        public IBoundClient<T> For<T>(string collectionName) where T : class
        {
            return new BoundClient<T>(this, collectionName);
        }

        internal async Task<string> GetAsync(string relativeUri)
        {
            Uri uri = new Uri(Settings.BaseUri, relativeUri);
            Settings.OnTrace?.Invoke("GET request: {0}", new object[] { uri });
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                request.Headers.Accept.ParseAdd("application/json");
                using (HttpResponseMessage response = await mHttpClient.Value.SendAsync(request).ConfigureAwait(false))
                {
                    string body = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    Settings.OnTrace?.Invoke("Request completed: {0}", new object[] { response.StatusCode });
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new WebRequestException(response.ReasonPhrase, response.StatusCode, uri, body);
                    }
                    return body;
                }
            }
        }

        private static string EntitySetName(string typeName)
        {
            if (typeName.EndsWith("s") || typeName.EndsWith("x"))
            {
                return typeName + "es";
            }
            if (typeName.EndsWith("y") && typeName.Length > 1 && "aeiou".IndexOf(typeName[typeName.Length - 2]) < 0)
            {
                return typeName.Substring(0, typeName.Length - 1) + "ies";
            }
            return typeName + "s";
        }
    }
}
