// In-process stand-in for the sign-in (auth) server: the bearer token it hands out.
using System;

namespace AuthServer.Proxy
{
    public class AccessToken
    {
        public string TokenType { get; set; }
        public string _AccessToken { get; set; }
        public string UserName { get; set; }
        public int ExpiresIn { get; set; }
        public DateTime Issued { get; set; }
    }
}
