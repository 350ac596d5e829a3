// In-process stand-in for the sign-in (auth) server and its client proxy. It signs a user in
// against the RIS server stand-in's own users (APPLICATION_USER: USERID, PASSWORD, ENABLED) and
// refuses the others with the server's error codes; a signed-in user gets a bearer token.
using System;
using System.Data;
using System.Threading.Tasks;
using Velneto.LandeTor.Datastore.WebReference;

namespace AuthServer.Proxy
{
    public class AuthServerProxy
    {
        private static readonly AuthServerProxy mInstance = new AuthServerProxy();

        /// <summary>The proxy of the signed-in session.</summary>
        public static AuthServerProxy Instance
        {
            get { return mInstance; }
        }

        /// <summary>A separate proxy (for signature checks), not configured yet.</summary>
        public static AuthServerProxy NewInstance
        {
            get { return new AuthServerProxy(); }
        }

        public string BaseURL { get; private set; }

        /// <summary>The token of the last successful sign-in (null before).</summary>
        public AccessToken Token { get; private set; }

        /// <summary>The user ID of the last successful sign-in.</summary>
        public string UserID { get; private set; }

        public void Configure(string aBaseURL)
        {
            BaseURL = aBaseURL;
        }

        /// <summary>Signs the user in; the status carries the server's error code when it refuses.</summary>
        public Task<LoginStatus> doLogin(string aUserName, string aPassword, string aDomain)
        {
            return Task.Run(() =>
            {
                int code;
                string text;
                DataRow user = ServiceWse.CheckCredentials(aUserName, aPassword, out code, out text);
                if (user == null)
                    return new LoginStatus(false, code, text);
                UserID = Convert.ToString(user["USERID"]);
                Token = new AccessToken { TokenType = "Bearer", _AccessToken = Guid.NewGuid().ToString("N"), UserName = UserID, ExpiresIn = 3600, Issued = DateTime.Now };
                return new LoginStatus(true, LoginStatus.Success, string.Empty);
            });
        }

        /// <summary>Renews the token of the signed-in user.</summary>
        public Task RefreshAccessToken()
        {
            return Task.Run(() =>
            {
                if (Token == null)
                    throw new InvalidOperationException("Nobody is signed in.");
                Token = new AccessToken { TokenType = Token.TokenType, _AccessToken = Guid.NewGuid().ToString("N"), UserName = Token.UserName, ExpiresIn = Token.ExpiresIn, Issued = DateTime.Now };
            });
        }
    }
}
