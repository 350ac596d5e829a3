// In-process stand-in for the sign-in (auth) server's client side: the HTTP handler that signs each request with
// the signed-in user's bearer token, and on a 401 answer renews the token once and sends the request again.
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace AuthServer.Proxy
{
    public class CustomDelegatingHandlerTokenRefresher : DelegatingHandler
    {
        public CustomDelegatingHandlerTokenRefresher(HttpMessageHandler innerHandler)
            : base(innerHandler)
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            SetToken(request);
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.Unauthorized && AuthServerProxy.Instance.Token != null && request.Content == null)
            {
                response.Dispose();
                await AuthServerProxy.Instance.RefreshAccessToken().ConfigureAwait(false);
                SetToken(request);
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            return response;
        }

        private static void SetToken(HttpRequestMessage request)
        {
            AccessToken token = AuthServerProxy.Instance.Token;
            if (token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(token.TokenType, token._AccessToken);
            }
        }
    }
}
