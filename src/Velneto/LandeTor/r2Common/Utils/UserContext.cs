/*
 * Holds the signed-in user's identity, account details and current working context in one
 * process-wide instance. The login code passes the server's account details to SetLoggedInUser.
 * That method derives the lower-case user id, network credentials, password expiry, schedule
 * group, display name and first active resource, then sets LoginState and raises LoginSuccessful.
 * The resource helpers read the same details through ColumnText, which tolerates absent columns
 * and database nulls. Dispose swaps in a fresh instance but keeps the LoginSuccessful subscribers.
 */
using System;
using System.Data;
using System.Net;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// The signed-in user: who (person, user id, domain, password), the user's account details
    /// from the server (userDetail), the resource the user works as, and the current
    /// organization and scheduling group. The login fills it (SetLoggedInUser) and raises
    /// LoginSuccessful.
    /// </summary>
    public class UserContext
    {
        private static UserContext mInstance;
        private static readonly object mLock = new object();

        /// <summary>
        /// Raised when a later sign-in brings an account whose file schema differs from the one
        /// the application was started with; the application must restart.
        /// </summary>
        public static event EventHandler FileSchemaChanged;

        /// <summary>
        /// The only instance state that Dispose carries over to the replacement instance.
        /// </summary>
        public event EventHandler LoginSuccessful;

        public decimal userPersonKey;
        public string userID = string.Empty;
        public string userIDOriginalCase = string.Empty;
        public string password = string.Empty;
        public ApplicationUser userDetail;
        public decimal resourceID_key;
        public string resourceDisplayName = string.Empty;
        public string FullName = string.Empty;
        /// <summary>
        /// MaxValue stands for no known expiry and keeps the expired check in SetLoggedInUser
        /// false.
        /// </summary>
        public DateTime passwordExpiryDate = DateTime.MaxValue;
        /// <summary>
        /// Only "N" makes the expiry date count; the default "Y" never expires.
        /// </summary>
        public string passwordNeverExpire = "Y";
        public bool dirtyLogin;
        public decimal CurrentOrganization;
        public decimal ModalityScheduleGroupKey;
        public decimal DefaultModalityScheduleGroupKey;
        public decimal RoleGroupKey;
        public LoginState LoginState = LoginState.NO_LOGIN;
        public NetworkCredential networkCredentials;

        private string mDomain = string.Empty;

        private UserContext()
        {
        }

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists yet.
        /// </summary>
        public static UserContext getInstance()
        {
            if (mInstance == null)
            {
                lock (mLock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new UserContext();
                    }
                }
            }
            return mInstance;
        }

        /// <summary>
        /// Forgets the signed-in user (logout). Handlers of LoginSuccessful stay attached.
        /// </summary>
        public static void Dispose()
        {
            lock (mLock)
            {
                if (mInstance == null)
                {
                    return;
                }
                EventHandler handlers = mInstance.LoginSuccessful;
                // Code that kept the old instance still holds the previous user's data; only later
                // getInstance calls see the fresh one.
                mInstance = new UserContext();
                mInstance.LoginSuccessful = handlers;
            }
        }

        /// <summary>
        /// The domain the user signed in to, lower case (empty without one).
        /// </summary>
        public string Domain
        {
            get { return string.IsNullOrEmpty(mDomain) ? string.Empty : mDomain.ToLowerInvariant(); }
        }

        public string DomainOriginalCase
        {
            get { return mDomain ?? string.Empty; }
        }

        public string UserIDWithoutDomain
        {
            get
            {
                string id = userIDOriginalCase ?? string.Empty;
                // '@' is checked first, so "jdoe@corp" and "CORP\jdoe" both give "jdoe"; an id
                // with neither is returned whole.
                int at = id.IndexOf('@');
                if (at >= 0)
                {
                    return id.Substring(0, at);
                }
                int slash = id.IndexOf('\\');
                return slash >= 0 ? id.Substring(slash + 1) : id;
            }
        }

        public string PlainTextPassword
        {
            get { return password; }
        }

        /// <summary>
        /// Takes the signed-in user from the account details the server returned, chooses the
        /// user's first active resource and raises LoginSuccessful. A change of file schema
        /// against the previous sign-in raises FileSchemaChanged.
        /// </summary>
        public void SetLoggedInUser(ApplicationUser aUserDetail, string aUserID, string aDomain, string aPassword)
        {
            // Both values are read before any field is overwritten, because the schema check at
            // the end compares against the previous sign-in on this instance. After Dispose both
            // are empty and no change is reported.
            string previousSchema = FileSchema(userDetail);
            decimal previousPersonKey = userPersonKey;

            userDetail = aUserDetail;
            userIDOriginalCase = aUserID ?? string.Empty;
            mDomain = aDomain ?? string.Empty;
            // "JDoe" with domain "CORP" gives "jdoe@corp". "JDoe@Corp" keeps its own domain and
            // also gives "jdoe@corp". With no domain the result is just "jdoe".
            userID = (string.IsNullOrEmpty(mDomain) || userIDOriginalCase.Contains("@") ? userIDOriginalCase : userIDOriginalCase + "@" + mDomain).ToLowerInvariant();
            password = aPassword ?? string.Empty;
            // Built from the bare name, with the domain passed as a separate part.
            networkCredentials = new NetworkCredential(UserIDWithoutDomain, password, mDomain);

            // Without account rows, the fields set in this block keep whatever the previous
            // sign-in left.
            if (aUserDetail != null && aUserDetail.APPLICATION_USER.Count > 0)
            {
                ApplicationUser.APPLICATION_USERRow user = aUserDetail.APPLICATION_USER[0];
                userPersonKey = user.PERSON_KEY;
                passwordNeverExpire = ColumnText(user, "PASSWORD_NEVER_EXPIRE", "Y");
                DateTime expiry;
                // An absent or unparsable date becomes MaxValue, meaning no expiry.
                passwordExpiryDate = DateTime.TryParse(ColumnText(user, "PASSWORD_EXPIRY_DATE", null), out expiry) ? expiry : DateTime.MaxValue;
                decimal groupKey;
                DefaultModalityScheduleGroupKey = decimal.TryParse(ColumnText(user, "MODALITY_SCHEDULE_GROUP_KEY", null), out groupKey) ? groupKey : 0;
                // Each sign-in resets the working schedule group to the user's default.
                ModalityScheduleGroupKey = DefaultModalityScheduleGroupKey;
                FullName = PersonName(aUserDetail);
                resourceID_key = 0;
                resourceDisplayName = string.Empty;
                CurrentOrganization = 0;
                for (int i = 0; i < aUserDetail.RESOURCE_ID.Count; i++)
                {
                    if (aUserDetail.RESOURCE_ID[i].ACTIVE == "Y")
                    {
                        resourceID_key = aUserDetail.RESOURCE_ID[i].RESOURCE_ID_KEY;
                        resourceDisplayName = GetResourceNiceName(i, aUserDetail);
                        // This call must follow the assignment of resourceID_key, because the
                        // lookup searches for that key.
                        CurrentOrganization = GetResourceOrganizationStructureKey();
                        break;
                    }
                }
            }
            // Falls back to the bare user id, e.g. "jdoe", when no person name was found.
            if (string.IsNullOrEmpty(FullName))
            {
                FullName = UserIDWithoutDomain;
            }
            // PASSWORD_NEVER_EXPIRE "N" with an expiry of yesterday gives EXPIRED_PASSWORD; the
            // same date with "Y" gives SUCCESS_NEXT_STUDY.
            LoginState = passwordNeverExpire == "N" && DateTime.Today >= passwordExpiryDate ? LoginState.EXPIRED_PASSWORD : LoginState.SUCCESS_NEXT_STUDY;

            // Needs a previous sign-in with account rows and a person key, so the first sign-in
            // never raises the event.
            if (previousSchema != null && previousPersonKey != 0 && previousSchema != FileSchema(aUserDetail) && FileSchemaChanged != null)
            {
                FileSchemaChanged(this, EventArgs.Empty);
            }
            // Copied to a local so a handler removed elsewhere between the check and the call
            // cannot lead to a null invocation.
            EventHandler handler = LoginSuccessful;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The organization structure of the current resource (0 when it has none).
        /// </summary>
        public decimal GetResourceOrganizationStructureKey()
        {
            if (userDetail == null)
            {
                return 0;
            }
            foreach (ApplicationUser.RESOURCE_IDRow row in userDetail.RESOURCE_ID)
            {
                if (row.RESOURCE_ID_KEY == resourceID_key)
                {
                    decimal key;
                    // A missing, null or non-numeric ORG_STRUCTURE_KEY gives 0, as does a key that
                    // matches no row.
                    return decimal.TryParse(ColumnText(row, "ORG_STRUCTURE_KEY", null), out key) ? key : 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// The name a resource of the user is shown under: its id and, when known, its role.
        /// </summary>
        public static string GetResourceNiceName(int aIndex, ApplicationUser aUser)
        {
            ApplicationUser.RESOURCE_IDRow row = aUser.RESOURCE_ID[aIndex];
            string id = ColumnText(row, "RESOURCE_ID", row.RESOURCE_ID_KEY.ToString());
            string description = ColumnText(row, "DESCRIPTION", null);
            string role = RoleName(row.RESOURCE_ROLE_KEY);
            // Id "R12", description "CT" and role "Tech" give "R12 - CT (Tech)"; without
            // description and role the result is just "R12". The id falls back to the key as text.
            string name = string.IsNullOrEmpty(description) ? id : id + " - " + description;
            return string.IsNullOrEmpty(role) ? name : name + " (" + role + ")";
        }

        /// <summary>
        /// Fills a row with columns ConcatedValue (the name shown), RESOURCE_ID, DESCRIPTION,
        /// ORG_STRUCTURE, RESOURCE_ID_KEY and RESOURCE_ROLE_KEY for the user's resource at aIndex.
        /// </summary>
        public static void GetResourceNiceNameAsDataRow(int aIndex, ApplicationUser aUser, DataRow aRow)
        {
            ApplicationUser.RESOURCE_IDRow row = aUser.RESOURCE_ID[aIndex];
            aRow["ConcatedValue"] = GetResourceNiceName(aIndex, aUser);
            aRow["RESOURCE_ID"] = ColumnText(row, "RESOURCE_ID", row.RESOURCE_ID_KEY.ToString());
            aRow["DESCRIPTION"] = GetResourceNiceName(aIndex, aUser);
            // A missing org structure is stored as an empty string, not 0.
            aRow["ORG_STRUCTURE"] = ColumnText(row, "ORG_STRUCTURE_KEY", string.Empty);
            aRow["RESOURCE_ID_KEY"] = row.RESOURCE_ID_KEY;
            aRow["RESOURCE_ROLE_KEY"] = row.RESOURCE_ROLE_KEY;
        }

        private static string RoleName(decimal aRoleKey)
        {
            try
            {
                System.Data.DataSet roles = RISDataStore.getInstance().getLookupTable("ResourceRole");
                if (roles != null && roles.Tables.Contains("RESOURCE_ROLE"))
                {
                    DataTable table = roles.Tables["RESOURCE_ROLE"];
                    // Invariant culture keeps the decimal point a '.', which the filter expression
                    // needs whatever the user's locale.
                    foreach (DataRow role in table.Select("RESOURCE_ROLE_KEY = " + aRoleKey.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                    {
                        // The first matching row wins; DESCRIPTION is preferred, then NAME, then
                        // null.
                        return ColumnText(role, "DESCRIPTION", ColumnText(role, "NAME", null));
                    }
                }
            }
            catch (Exception)
            {
                // The role is only decoration of the name.
            }
            return null;
        }

        private static string PersonName(ApplicationUser aUser)
        {
            if (aUser.PERSON.Count == 0)
            {
                return null;
            }
            DataRow person = aUser.PERSON[0];
            string first = ColumnText(person, "FIRST_NAME", string.Empty);
            string last = ColumnText(person, "LAST_NAME", string.Empty);
            // Trim removes the joining space when either part is empty, so no name at all gives an
            // empty string, which the caller replaces with the user id.
            return (first + " " + last).Trim();
        }

        private static string FileSchema(ApplicationUser aUser)
        {
            if (aUser == null || aUser.APPLICATION_USER.Count == 0)
            {
                // Null rather than empty marks a missing account row, which the schema check
                // treats as no previous sign-in.
                return null;
            }
            return ColumnText(aUser.APPLICATION_USER[0], "FILE_SCHEMA", string.Empty);
        }

        private static string ColumnText(DataRow aRow, string aColumn, string aDefault)
        {
            // Covers a missing row, a column the table does not have and a database null; all
            // three return aDefault.
            if (aRow == null || !aRow.Table.Columns.Contains(aColumn) || aRow[aColumn] == DBNull.Value)
            {
                return aDefault;
            }
            return aRow[aColumn].ToString();
        }
    }
}
