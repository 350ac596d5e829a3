// Stand-in for Simple.OData.Client's ODataClientSettings: the service root and the hooks for tracing and
// for the HTTP handler of the requests.
using System;
using System.Net.Http;

namespace Simple.OData.Client
{
    public class ODataClientSettings
    {
        public ODataClientSettings()
        {
        }

        public ODataClientSettings(string baseUri)
        {
            BaseUri = new Uri(baseUri.EndsWith("/") ? baseUri : baseUri + "/");
        }

        public Uri BaseUri { get; set; }

        /// <summary>
        /// Called with a format string and its arguments for every request sent.
        /// </summary>
        public Action<string, object[]> OnTrace { get; set; }

        /// <summary>
        /// Makes the HTTP handler the client sends its requests through.
        /// </summary>
        public Func<HttpMessageHandler> OnCreateMessageHandler { get; set; }

        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(100);
    }
}
