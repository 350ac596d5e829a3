using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.Login
{
    /// <summary>
    /// Authorisation of the user interface. Every secured item is named by a key (the
    /// AccessibleName of its control, menu item or tool, e.g. "UI.Navigation.MenuItems.File.Logout").
    /// The server's authorisation data (lookup table AuthItem: AUTH_ITEM with the keys,
    /// AUTH_ITEM_X_USER_GROUP with the level each user group has) gives each user the highest
    /// level of the user groups the user belongs to. A key the site has not configured is open
    /// to all. Registered forms are secured again when the user changes.
    /// </summary>
    public static class AuthorizationManager
    {
        /// <summary>
        /// Key of the emergency-privileges flag in RisState.
        /// </summary>
        public const string EMERGENCY = "EMERGENCY";

        /// <summary>
        /// Raised (sender = the item) after SecureControl(item, true) has applied the item's level.
        /// </summary>
        public static event EventHandler ControlSecured;

        private static readonly object mLock = new object();
        private static readonly Dictionary<decimal, Dictionary<string, AuthLevelEnum>> mLevels = new Dictionary<decimal, Dictionary<string, AuthLevelEnum>>();
        private static readonly List<WeakReference> mRegistered = new List<WeakReference>();
        private static readonly ConditionalWeakTable<object, Registration> mRegistrations = new ConditionalWeakTable<object, Registration>();
        private static readonly ConditionalWeakTable<object, AppliedState> mApplied = new ConditionalWeakTable<object, AppliedState>();
        private static decimal? mCurrentPersonKey;

        private class Registration
        {
            public decimal? PersonKey;
        }

        /// <summary>
        /// What securing changed on an item, so that a later, higher level can undo it.
        /// </summary>
        private class AppliedState
        {
            public bool Hidden;
            public bool Disabled;
            public string MaskedText;
        }

        #region levels

        /// <summary>
        /// The person whose levels GetAuthLevelCurrentUser gives (normally the signed-in user,
        /// another user while that user signs for the signed-in one).
        /// </summary>
        public static void SetAuthLevelCurrentUser(decimal aPersonKey)
        {
            mCurrentPersonKey = aPersonKey;
            Levels(aPersonKey);
        }

        private static decimal CurrentPersonKey
        {
            get { return mCurrentPersonKey ?? UserContext.getInstance().userPersonKey; }
        }

        public static AuthLevelEnum GetAuthLevelCurrentUser(string aKey)
        {
            return GetAuthLevel(aKey, CurrentPersonKey);
        }

        public static AuthLevelEnum GetAuthLevel(string aKey, decimal aPersonKey)
        {
            if (string.IsNullOrEmpty(aKey))
            {
                return AuthLevelEnum.AuthLevel_RW;
            }
            AuthLevelEnum level;
            return Levels(aPersonKey).TryGetValue(aKey.Trim(), out level) ? level : AuthLevelEnum.AuthLevel_RW;
        }

        /// <summary>
        /// Loads (again) the levels of the person from the server and returns the authorisation
        /// data they were built from.
        /// </summary>
        public static System.Data.DataSet GetAuthorizationDs(decimal aPersonKey)
        {
            lock (mLock)
            {
                mLevels.Remove(aPersonKey);
            }
            Levels(aPersonKey);
            return RISDataStore.getInstance().getLookupTable("AuthItem");
        }

        /// <summary>
        /// The user-group rows of the person in the given cross-reference table.
        /// </summary>
        public static DataRow[] GetGroups(decimal aPersonKey, DataTable aUserGroupXref)
        {
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in aUserGroupXref.Rows)
            {
                if (row.RowState != DataRowState.Deleted && row.Table.Columns.Contains("PERSON_KEY")
                    && row["PERSON_KEY"] != DBNull.Value && Convert.ToDecimal(row["PERSON_KEY"]) == aPersonKey)
                {
                    rows.Add(row);
                }
            }
            Array result = Array.CreateInstance(aUserGroupXref.Rows.Count > 0 ? aUserGroupXref.Rows[0].GetType() : typeof(DataRow), rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                result.SetValue(rows[i], i);
            }
            return (DataRow[])result;
        }

        private static Dictionary<string, AuthLevelEnum> Levels(decimal aPersonKey)
        {
            lock (mLock)
            {
                Dictionary<string, AuthLevelEnum> levels;
                if (mLevels.TryGetValue(aPersonKey, out levels))
                {
                    return levels;
                }
                levels = LoadLevels(aPersonKey);
                if (levels != null)
                {
                    mLevels[aPersonKey] = levels;
                    return levels;
                }
                // Not signed in yet: everything open, asked for again next time.
                return new Dictionary<string, AuthLevelEnum>();
            }
        }

        private static Dictionary<string, AuthLevelEnum> LoadLevels(decimal aPersonKey)
        {
            System.Data.DataSet authItems;
            HashSet<decimal> groups;
            try
            {
                authItems = RISDataStore.getInstance().getLookupTable("AuthItem");
                groups = GroupsOf(aPersonKey);
            }
            catch (Exception)
            {
                return null;
            }
            Dictionary<string, AuthLevelEnum> levels = new Dictionary<string, AuthLevelEnum>(StringComparer.OrdinalIgnoreCase);
            if (authItems == null || !authItems.Tables.Contains("AUTH_ITEM"))
            {
                return levels;
            }
            Dictionary<decimal, string> names = new Dictionary<decimal, string>();
            foreach (DataRow item in authItems.Tables["AUTH_ITEM"].Rows)
            {
                if (item["NAME"] == DBNull.Value)
                {
                    continue;
                }
                string name = item["NAME"].ToString().Trim();
                names[Convert.ToDecimal(item["AUTH_ITEM_KEY"])] = name;
                // A configured key is closed to every group not given a level.
                levels[name] = AuthLevelEnum.NotAvailable;
            }
            if (authItems.Tables.Contains("AUTH_ITEM_X_USER_GROUP"))
            {
                foreach (DataRow grant in authItems.Tables["AUTH_ITEM_X_USER_GROUP"].Rows)
                {
                    string name;
                    if (grant["USER_GROUP_KEY"] == DBNull.Value || !groups.Contains(Convert.ToDecimal(grant["USER_GROUP_KEY"]))
                        || !names.TryGetValue(Convert.ToDecimal(grant["AUTH_ITEM_KEY"]), out name))
                    {
                        continue;
                    }
                    AuthLevelEnum level = grant["AUTH_LEVEL"] == DBNull.Value ? AuthLevelEnum.AuthLevel_RW : (AuthLevelEnum)Convert.ToInt32(grant["AUTH_LEVEL"], CultureInfo.InvariantCulture);
                    if (Rank(level) > Rank(levels[name]))
                    {
                        levels[name] = level;
                    }
                }
            }
            return levels;
        }

        /// <summary>
        /// Orders the levels from no access, read only and masked up to full access (which is 0).
        /// </summary>
        private static int Rank(AuthLevelEnum aLevel)
        {
            return aLevel == AuthLevelEnum.AuthLevel_RW ? int.MaxValue : (int)aLevel;
        }

        /// <summary>
        /// The user groups of the person: from the signed-in user's account details, or for
        /// another person from the ApplicationUser lookup table.
        /// </summary>
        private static HashSet<decimal> GroupsOf(decimal aPersonKey)
        {
            HashSet<decimal> groups = new HashSet<decimal>();
            DataTable xref = null;
            UserContext user = UserContext.getInstance();
            if (user.userDetail != null && user.userPersonKey == aPersonKey)
            {
                xref = user.userDetail.USER_X_USER_GROUP;
            }
            else
            {
                System.Data.DataSet users = RISDataStore.getInstance().getLookupTable("ApplicationUser");
                if (users != null && users.Tables.Contains("USER_X_USER_GROUP"))
                {
                    xref = users.Tables["USER_X_USER_GROUP"];
                }
            }
            if (xref != null)
            {
                foreach (DataRow row in xref.Rows)
                {
                    if (row.RowState == DataRowState.Deleted || row["USER_GROUP_KEY"] == DBNull.Value)
                    {
                        continue;
                    }
                    if (xref.Columns.Contains("PERSON_KEY") && row["PERSON_KEY"] != DBNull.Value && Convert.ToDecimal(row["PERSON_KEY"]) != aPersonKey)
                    {
                        continue;
                    }
                    groups.Add(Convert.ToDecimal(row["USER_GROUP_KEY"]));
                }
            }
            return groups;
        }

        #endregion

        #region securing controls

        public static void Register(Control aControl)
        {
            Register(aControl, null);
        }

        /// <summary>
        /// Secures the control and every control in it, now and whenever controls are added to
        /// it, with the levels of the given person (the current user when none is given).
        /// </summary>
        public static void Register(Control aControl, decimal aPersonKey)
        {
            Register(aControl, (decimal?)aPersonKey);
        }

        private static void Register(Control aControl, decimal? aPersonKey)
        {
            if (aControl == null || DesignTime.Check)
            {
                return;
            }
            Registration registration;
            bool known = mRegistrations.TryGetValue(aControl, out registration);
            if (!known)
            {
                registration = new Registration();
                mRegistrations.Add(aControl, registration);
                lock (mLock)
                {
                    mRegistered.RemoveAll(r => !r.IsAlive);
                    mRegistered.Add(new WeakReference(aControl));
                }
                aControl.ControlAdded += RegisteredControl_ControlAdded;
            }
            registration.PersonKey = aPersonKey;
            Apply(aControl, aPersonKey ?? CurrentPersonKey, true);
        }

        private static void RegisteredControl_ControlAdded(object sender, ControlEventArgs e)
        {
            Registration registration;
            decimal personKey = mRegistrations.TryGetValue(sender, out registration) && registration.PersonKey.HasValue ? registration.PersonKey.Value : CurrentPersonKey;
            Apply(e.Control, personKey, true);
        }

        /// <summary>
        /// Secures the control and what it holds once, with the current user's levels.
        /// </summary>
        public static void ApplySecurity(Control aControl)
        {
            if (aControl != null && !DesignTime.Check)
            {
                Apply(aControl, CurrentPersonKey, true);
            }
        }

        /// <summary>
        /// Secures the registered forms again for the user now signed in.
        /// </summary>
        public static void ReloadAfterUserChanged()
        {
            lock (mLock)
            {
                mLevels.Clear();
            }
            mCurrentPersonKey = null;
            List<Control> controls = new List<Control>();
            lock (mLock)
            {
                foreach (WeakReference reference in mRegistered)
                {
                    Control control = reference.Target as Control;
                    if (control != null && !control.IsDisposed)
                    {
                        controls.Add(control);
                    }
                }
            }
            foreach (Control control in controls)
            {
                Registration registration;
                decimal personKey = mRegistrations.TryGetValue(control, out registration) && registration.PersonKey.HasValue ? registration.PersonKey.Value : CurrentPersonKey;
                Apply(control, personKey, true);
            }
        }

        public static void SecureControl(object aItem)
        {
            SecureControl(aItem, false);
        }

        /// <summary>
        /// Secures one item: a control, a menu or tool strip item, or a toolbar tool, tab or
        /// manager (whose tools are secured). With aRaiseEvent, ControlSecured is raised for it.
        /// </summary>
        public static void SecureControl(object aItem, bool aRaiseEvent)
        {
            if (aItem == null || DesignTime.Check)
            {
                return;
            }
            Control control = aItem as Control;
            if (control != null)
            {
                Apply(control, CurrentPersonKey, false);
            }
            else
            {
                ApplyToItem(aItem, CurrentPersonKey);
            }
            if (aRaiseEvent && ControlSecured != null)
            {
                ControlSecured(aItem, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows/enables the control as asked, as far as the user's level for it allows.
        /// </summary>
        public static void ChangeAccessiblity(Control aControl, bool aVisible, bool aEnabled)
        {
            if (aControl == null)
            {
                return;
            }
            AuthLevelEnum level = GetAuthLevelCurrentUser(aControl.AccessibleName);
            aControl.Visible = aVisible && level != AuthLevelEnum.NotAvailable;
            aControl.Enabled = aEnabled && level == AuthLevelEnum.AuthLevel_RW;
        }

        public static bool IsVisiblePermission(Control aControl)
        {
            return aControl != null && GetAuthLevelCurrentUser(aControl.AccessibleName) != AuthLevelEnum.NotAvailable;
        }

        private static void Apply(Control aControl, decimal aPersonKey, bool aRecursive)
        {
            ApplyLevel(aControl, LevelOf(aControl.AccessibleName, aPersonKey));
            ToolStrip strip = aControl as ToolStrip;
            if (strip != null)
            {
                foreach (ToolStripItem item in strip.Items)
                {
                    ApplyToItem(item, aPersonKey);
                }
            }
            if (aControl.ContextMenuStrip != null)
            {
                foreach (ToolStripItem item in aControl.ContextMenuStrip.Items)
                {
                    ApplyToItem(item, aPersonKey);
                }
            }
            if (aRecursive)
            {
                foreach (Control child in aControl.Controls)
                {
                    Apply(child, aPersonKey, true);
                }
            }
        }

        private static AuthLevelEnum? LevelOf(string aKey, decimal aPersonKey)
        {
            if (string.IsNullOrEmpty(aKey) || aKey == "JustTranslate" || !aKey.StartsWith("UI.", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return GetAuthLevel(aKey, aPersonKey);
        }

        private static void ApplyToItem(object aItem, decimal aPersonKey)
        {
            ToolStripItem stripItem = aItem as ToolStripItem;
            if (stripItem != null)
            {
                ApplyLevel(stripItem, LevelOf(stripItem.AccessibleName, aPersonKey));
                ToolStripDropDownItem dropDown = stripItem as ToolStripDropDownItem;
                if (dropDown != null)
                {
                    foreach (ToolStripItem child in dropDown.DropDownItems)
                    {
                        ApplyToItem(child, aPersonKey);
                    }
                }
                return;
            }
            // Toolbar managers, tools and tabs: secured through their AccessibleName (on the item
            // or its shared properties); a manager secures each of its tools.
            object tools = GetProperty(aItem, "Tools");
            if (tools is IEnumerable && !(aItem is string))
            {
                foreach (object tool in (IEnumerable)tools)
                {
                    ApplyToItem(tool, aPersonKey);
                }
                if (GetProperty(aItem, "AccessibleName") == null)
                {
                    return;
                }
            }
            object props = GetProperty(aItem, "SharedProps") ?? GetProperty(aItem, "SharedPropsInternal");
            object target = props != null && GetProperty(props, "AccessibleName") != null ? props : aItem;
            AuthLevelEnum? level = LevelOf(GetProperty(target, "AccessibleName") as string, aPersonKey);
            ApplyLevel(target, level);
        }

        private static object GetProperty(object aItem, string aName)
        {
            PropertyInfo property = aItem.GetType().GetProperty(aName, BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.CanRead && property.GetIndexParameters().Length == 0 ? property.GetValue(aItem, null) : null;
        }

        private static void SetProperty(object aItem, string aName, object aValue)
        {
            PropertyInfo property = aItem.GetType().GetProperty(aName, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(aValue))
            {
                property.SetValue(aItem, aValue, null);
            }
        }

        /// <summary>
        /// Hides (no access), disables (read only) or masks the item; undoes what an earlier,
        /// lower level did once the level allows it.
        /// </summary>
        private static void ApplyLevel(object aItem, AuthLevelEnum? aLevel)
        {
            if (aLevel == null)
            {
                return;
            }
            AppliedState state = mApplied.GetOrCreateValue(aItem);
            AuthLevelEnum level = aLevel.Value;
            if (level == AuthLevelEnum.NotAvailable)
            {
                SetProperty(aItem, "Visible", false);
                state.Hidden = true;
                return;
            }
            if (state.Hidden)
            {
                SetProperty(aItem, "Visible", true);
                state.Hidden = false;
            }
            if (level == AuthLevelEnum.AuthLevel_R || level == AuthLevelEnum.AuthLevel_Mask)
            {
                SetProperty(aItem, "Enabled", false);
                state.Disabled = true;
                if (level == AuthLevelEnum.AuthLevel_Mask && state.MaskedText == null)
                {
                    state.MaskedText = GetProperty(aItem, "Text") as string ?? string.Empty;
                    SetProperty(aItem, "Text", "****");
                }
                return;
            }
            if (state.Disabled)
            {
                SetProperty(aItem, "Enabled", true);
                state.Disabled = false;
            }
            if (state.MaskedText != null)
            {
                SetProperty(aItem, "Text", state.MaskedText);
                state.MaskedText = null;
            }
        }

        #endregion
    }
}
