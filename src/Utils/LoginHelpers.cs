/*
 * Logs a user in against an authentication server proxy and the RIS data store, and turns login
 * failures into user dialogs. Authenticate runs the async server login synchronously, copies the
 * token onto a static data-store instance, aligns that instance's URL with the shared data store,
 * then runs either a full logon or a verification step. LoginCompleted is raised separately,
 * through RaiseLoginCompleted. DisplayLoginError maps exception text or HTTP status to a message
 * box, or rethrows. The other helpers build "user@domain" names, split a domain off an ID or read
 * it from command-line arguments, and look up active directory-service rows by description or by
 * domain name.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore;
using AuthServer.Proxy;
using System.Threading.Tasks;

namespace Velneto.LandeTor.UI.Utils
{
    public class LoginHelpers
    {
        /// <summary>
        /// Static, so every call of the class uses it for the class's lifetime. Authenticate writes
        /// the signature-user flag, the token and the URL onto it before logging on, and those
        /// values stay in place for later calls.
        /// </summary>
        private static readonly RISDataStore loginHelper = RISDataStore.getNewInstance();
        /// <summary>
        /// Performs the server login. Its BaseURL is filled from AuthServerProxy.Instance on the
        /// first Authenticate call that finds it empty.
        /// </summary>
        private static readonly AuthServerProxy authloginHelper = AuthServerProxy.NewInstance;
        /// <summary>
        /// Domain value meaning "no domain". The GetFullUserName overloads compare it ignoring
        /// case, so "none" or "None" also leave the user ID bare.
        /// </summary>
        public const string NONE = "NONE";

        /// <summary>
        /// Raised only through RaiseLoginCompleted. Authenticate does not raise it, so callers
        /// decide when to fire it after a successful login.
        /// </summary>
        public static event EventHandler LoginCompleted;
        /// <summary>
        /// Returns true only when the server login and the follow-up logon step both succeed. On
        /// false, reason holds the server's error description or the exception from the logon step.
        /// fulllogin selects logon() when true and logonVerification() when false.
        /// </summary>
        public static bool Authenticate(string userName, string password, string domain, out Exception reason, out AccessToken token, bool fulllogin = true)
        {
            // Null is rejected here, but empty strings are passed on to the server.
            if (userName == null) throw new ArgumentNullException("userName");
            if (password == null) throw new ArgumentNullException("password");

            // Copies the shared instance's BaseURL only when this proxy has none, so a URL set
            // earlier is kept.
            if (string.IsNullOrEmpty(authloginHelper.BaseURL))
            {
                authloginHelper.Configure(AuthServerProxy.Instance.BaseURL);
            }

            token = null;

            // Set before the server call, and it stays set even if the login fails.
            loginHelper.mIsSignatureUser = true;

            // Authentication call.
            LoginStatus loginStatus = new LoginStatus(false, -1, "");
            // doLogin is async. Task.Run executes it on the thread pool, so its continuation does
            // not need the caller's synchronization context while Wait blocks this thread. An
            // exception from doLogin comes out of Wait wrapped in an AggregateException and is not
            // caught here.
            Task.Run(async () => loginStatus = await authloginHelper.doLogin(userName, password, domain)).Wait();

            // On this path token is still null.
            if (!loginStatus.LoginSuccessful)
            {
                reason = new Exception(loginStatus.ErrorDescription);
                return false;
            }

            // The token is stored on the data store and also returned. If the logon step below
            // throws, the method returns false but token keeps this value.
            loginHelper.mSignatureUserToken = authloginHelper.Token;
            token = authloginHelper.Token;
            
            //For SILCON need to get the SILCON URL from which the login is happening
            if (RISDataStore.getInstance().Url != loginHelper.Url)
            {
                // Gives loginHelper the URL of the instance from getInstance when the two differ,
                // so the logon below goes to the same server.
                loginHelper.Url = RISDataStore.getInstance().Url;
            }
            try
            {
                if (fulllogin)
                {
                    // Temporary hack to cache the data
                    loginHelper.logon();
                }
                else
                {
                    loginHelper.logonVerification();
                }
            }
            catch (Exception ex)
            {
                // Any exception from logon or logonVerification is handed back as reason instead
                // of being thrown.
                reason = ex;
                return false;
            }


            reason = null;
            return true;
        }

        /// <summary>
        /// Checks for subscribers first, because invoking a null event delegate would throw. The
        /// sender is null because the event is static.
        /// </summary>
        public static void RaiseLoginCompleted()
        {
            if (LoginCompleted != null)
            {
                LoginCompleted(null, EventArgs.Empty);
            }
        }

        //experimental: yields a better set of errors to the user
        public static void DisplayLoginError(Exception ex, string caption, string prefix)
        {
            // Only a WebException can reach the status-code switch at the end; for any other type
            // the cast yields null.
            WebException webEx = ex as WebException;
            // The branches test the message text in order, and the first match wins. Matching is a
            // substring search, so a message containing both "404" and "500" shows the 404 dialog.
            // The exact XML-parse text is checked first, and "No User Group" is checked before
            // "403". Each dialog uses a new TopMost form as its owner so it appears above other
            // windows.
            if (ex.Message.Contains("There is an error in XML document (1, 1943)"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server has indicated there is an error in the returned XML document.\nThis could be an indication that your application is not properly synchronized with the web services.\nPlease contact your system administrator for support.", caption);
            }
            else if (ex.Message.Contains("400"))
            {
                // For 400 only the caller's prefix is shown, with no extra advice.
                MessageBox.Show(new Form { TopMost = true }, prefix, caption);
            }
            else if (ex.Message.Contains("401"))
            {
                //catches all G3 handled errors
                MessageBox.Show(new Form { TopMost = true }, prefix + ".  Please check your username and password.  (401)", caption);
            }
            else if (ex.Message.Contains("402"))
            {
                //catches all G3 handled errors
                MessageBox.Show(new Form { TopMost = true }, prefix + ".  Please check your username and password.  (401)", caption);
            }
            else if (ex.Message.Contains("No User Group"))
            {
                MessageBox.Show(new Form { TopMost = true }, "Your account has not been properly configured. There is no User Group defined for your Login ID. Please check with your system administrator", "No User Group defined", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (ex.Message.Contains("403"))
            {
                MessageBox.Show(new Form { TopMost = true }, prefix + ".  Please check your username and password.   (403 Forbidden)", caption);
            }
            else if (ex.Message.Contains("404"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (404 Not found)", caption);
            }
            else if (ex.Message.Contains("405"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (405 Method Not Allowed)", caption);
            }
            else if (ex.Message.Contains("406"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (406 Not Acceptable)", caption);
            }
            else if (ex.Message.Contains("407"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (407 Proxy Authentication Required)", caption);
            }
            else if (ex.Message.Contains("408"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (408 Request Timeout)", caption);
            }
            else if (ex.Message.Contains("409"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (409 Conflict)", caption);
            }
            else if (ex.Message.Contains("410"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (410 Gone)", caption);
            }
            else if (ex.Message.Contains("411"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (411 Length Required)", caption);
            }
            else if (ex.Message.Contains("412"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (412 Precondition Failed)", caption);
            }
            else if (ex.Message.Contains("413"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (413 Request Entity Too Large)", caption);
            }
            else if (ex.Message.Contains("414"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (414 Request-URI Too Long)", caption);
            }
            else if (ex.Message.Contains("415"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (415 Unsupported Media Type)", caption);
            }
            else if (ex.Message.Contains("416"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (416 Requested Range Not Satisfiable)", caption);
            }
            else if (ex.Message.Contains("417"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The web server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (417 Expectation Failed)", caption);
            }
            else if (ex.Message.Contains("444"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The LDAP server you selected is not responding.  \n Please try an alternate server or notify your system administrator. \n (444 LDAP Server Down)", caption);
            }
            else if (ex.Message.Contains("445"))
            {
                MessageBox.Show(new Form { TopMost = true }, "There was an unspecified error with the LDAP server.  \n Please try an alternate server or notify your system administrator. \n (445 Unspecified LDAP Error)", caption);
            }
            else if (ex.Message.Contains("500"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The requested server is currently unavailable.  \n (500 Internal Server Error)", caption);
            }
            else if (ex.Message.Contains("501"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The requested server is currently unavailable.  \n (501 Not Implemented)", caption);
            }
            else if (ex.Message.Contains("502"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The requested server is currently unavailable.  \n (502 Bad Gateway)", caption);
            }
            else if (ex.Message.Contains("503"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The requested server is currently unavailable.  \n (503 Service Unavailable)", caption);
            }
            else if (ex.Message.Contains("504"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The requested server is currently unavailable.  \n (504 Gateway Timeout)", caption);
            }
            else if (ex.Message.Contains("505"))
            {
                MessageBox.Show(new Form { TopMost = true }, "The requested server is currently unavailable.  \n (505 HTTP Version Not Supported)", caption);
            }
            else if (ex.Message.Contains("Login failed due to an internal server error."))
            {
                // Adds advice to the server's own message text.
                MessageBox.Show(new Form {TopMost = true}, ex.Message + " \nPlease try an alternate server or notify your system administrator.", caption);
            }
            else if (webEx != null)
            {
                // Reached only when no text check matched. The response is cast to HttpWebResponse
                // to read its numeric status.
                HttpWebResponse response = (HttpWebResponse) webEx.Response;
                if (response == null)
                {
                    // With no response there is no status to map, so the exception goes back to
                    // the caller.
                    throw ex;
                }

                // Cast to int because 601 to 603 are not named HttpStatusCode values. For example,
                // a response with status 602 shows the missing User Group dialog.
                switch ((int)response.StatusCode)
                {
                    case 601:
                        MessageBox.Show(new Form { TopMost = true }, "Password expired. Please call your administrator in order to change it.", "Login Error");
                        break;
                    case 602:
                        MessageBox.Show(new Form {TopMost = true}, "Your account has not been properly configured. There is no User Group defined for your Login ID. Please check with your system administrator.", "Login Error");
                        break;
                    case 603:
                        MessageBox.Show(new Form { TopMost = true }, "Your local client machine is not allowable for RIS. Please check with your system administrator.", "Login Error");
                        break;
                    default:
                        // Any other status is rethrown to the caller.
                        throw ex;
                }
            }
            else
            {
                // Non-web exceptions whose text matched nothing are rethrown, so callers must
                // still handle them.
                throw ex;
            }
           
        }

        //METADATA-
        //standard username format: username@domain.com
        //non standard: domain\username@domain.com
        //for the name@domain use this method to format
        /// <summary>
        /// Returns Complete UserID with Domain Info
        /// </summary>
        /// <param name="userId">RIS UserID.  RIS does no maintain Domain Info</param>
        /// <param name="fullDomainName"><see cref="DIRECTORY_SERVICE.DOMAIN_NAME"/></param>
        /// <returns>Complete UserID with Domain Info</returns>
        /// <exception cref="ArgumentNullException">Argument 'userId' is eiter empty or null.</exception>
        public static string GetFullUserName(string userId, DirectoryService.DIRECTORY_SERVICERow fullDomainName)
        {
            if (string.IsNullOrEmpty(userId)) throw new ArgumentNullException("userId is eiter empty or null.");
            
            // A null row means no domain, so the bare ID is returned.
            if (fullDomainName == null)
            {
                return userId;
            }
            else if (string.IsNullOrEmpty(fullDomainName.DOMAIN_NAME) || NONE.Equals(fullDomainName.DOMAIN_NAME, StringComparison.OrdinalIgnoreCase))
            {
                return userId;
            }
            else
            {
                return string.Format("{0}@{1}", userId, fullDomainName.DOMAIN_NAME);
            }
        }
        /// <summary>
        /// Same rules as the row overload, but takes the domain string directly: null, empty or
        /// "NONE" in any case returns userId unchanged.
        /// </summary>
        public static string GetFullUserName(string userId, string fullDomainName)
        {
            if (string.IsNullOrEmpty(userId)) throw new ArgumentNullException("userId is eiter empty or null.");

            if (string.IsNullOrEmpty(fullDomainName) || NONE.Equals(fullDomainName, StringComparison.OrdinalIgnoreCase))
            {
                return userId;
            }
            else
            {
                return string.Format("{0}@{1}", userId, fullDomainName);
            }
        }

        /// <summary>
        /// Returns the first active DIRECTORY_SERVICE row whose Description matches, ignoring case.
        /// Null throws; empty returns null without loading anything.
        /// </summary>
        public static DirectoryService.DIRECTORY_SERVICERow GetDomainNameByDescription(string description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("'description' is null");
            }
            if (description == string.Empty)
            {
                return null;
            }
            // A new dataset is filled on each call, so the result reflects the lookup table as
            // loaded at call time.
            DirectoryService ds = new DirectoryService();
            // Makes the Select comparison below case-insensitive, so "Main Office" matches "main
            // office".
            ds.CaseSensitive = false;
            RISDataStore.getInstance().loadLookupTable(ds);
            // Single quotes are doubled to escape them inside the filter literal: North's becomes
            // 'North''s'. Rows not marked ACTIVE='Y' are skipped.
            DirectoryService.DIRECTORY_SERVICERow[] rows =
                (DirectoryService.DIRECTORY_SERVICERow[])ds.DIRECTORY_SERVICE.Select("Description='" + description.Replace("'", "''") + "' and ACTIVE='Y'");
            // No match returns null. With several matches only the first in table order is
            // returned.
            if (rows.Length == 0)
            {
                return null;
            }
            return rows[0];
        }

        /// <summary>
        /// Splits "id@domain" in place: wID loses its domain part and the domain is returned.
        /// Without "@", the domain comes from a "-domain=" command-line argument, or is "" when
        /// none is given.
        /// </summary>
        public static string GetDomain(ref string wID)
        {
            string domain = "";
            string[] sSplit;

            if (wID.Contains("@"))
            {
                sSplit = wID.Split(new char[] { '@' });
                domain = sSplit[1];
                wID = sSplit[0];
            }
            else
            {
                // RIS-45873: Main.CommandLine argument is not working
                foreach (string arg in main.CommandLineArgs)
                {
                    // The prefix test ignores case. Every argument is scanned, so the last
                    // "-domain=" argument wins.
                    if (arg.ToLower().StartsWith("-domain="))
                    {
                        // Only the text between the first and second '=' is used, so "-domain=x=y"
                        // yields "x".
                        sSplit = arg.Split(new char[] { '=' });
                        domain = sSplit[1];
                    }
                }
            }

            return domain;
        }

        /// <summary>
        /// Returns single domain from RisDirectoryServices data
        /// </summary>
        /// <param name="domain"></param>
        /// <returns>matching domain. otherwise NULL</returns>
        /// <exception cref="ArgumentNullException">Argument 'domain' is null</exception>
        public static DirectoryService.DIRECTORY_SERVICERow GetDomainByName(string domain)
        {
            // Same rules as GetDomainNameByDescription, but it filters on DOMAIN_NAME: null
            // throws, empty returns null, only ACTIVE='Y' rows count and matching ignores case.
            if (domain == null)
            {
                throw new ArgumentNullException("'domain' is null");
            }
            if (domain == string.Empty)
            {
                return null;
            }
            DirectoryService ds = new DirectoryService();
            ds.CaseSensitive = false;
            RISDataStore.getInstance().loadLookupTable(ds);
            // Quotes are doubled for the filter literal, and only the first matching row is
            // returned.
            DirectoryService.DIRECTORY_SERVICERow[] rows =
                (DirectoryService.DIRECTORY_SERVICERow[])ds.DIRECTORY_SERVICE.Select("DOMAIN_NAME='" + domain.Replace("'", "''") + "' and ACTIVE='Y'");
            if (rows.Length == 0)
            {
                return null;
            }
            return rows[0];
        }
    }
}
