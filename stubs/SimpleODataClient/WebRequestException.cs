// Stand-in for Simple.OData.Client's WebRequestException: the service answered with an error status.
using System;
using System.Net;

namespace Simple.OData.Client
{
    public class WebRequestException : Exception
    {
        public WebRequestException(string message, HttpStatusCode code, Uri requestUri, string response)
            : base(string.Format("{0} ({1}) for {2}", message, (int)code, requestUri))
        {
            Code = code;
            RequestUri = requestUri;
            Response = response;
        }

        public HttpStatusCode Code { get; private set; }

        public Uri RequestUri { get; private set; }

        public string Response { get; private set; }
    }
}
