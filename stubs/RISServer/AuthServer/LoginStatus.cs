// In-process stand-in for the sign-in (auth) server: the answer to a sign-in, with its error codes.
using System;

namespace AuthServer.Proxy
{
    public class LoginStatus
    {
        public const int Success = 0;
        /// <summary>Unknown user or wrong password.</summary>
        public const int InvalidCredentials = 401;
        /// <summary>The account exists but is disabled.</summary>
        public const int AccountDisabled = 402;

        public LoginStatus(bool aLoginSuccessful, int aErrorCode, string aErrorDescription)
        {
            LoginSuccessful = aLoginSuccessful;
            ErrorCode = aErrorCode;
            ErrorDescription = aErrorDescription;
        }

        public bool LoginSuccessful { get; private set; }
        public int ErrorCode { get; private set; }
        public string ErrorDescription { get; private set; }
    }
}
