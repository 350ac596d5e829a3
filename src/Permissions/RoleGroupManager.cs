/*
 * Tracks the current user's role group for the whole application through one shared instance, and
 * drives each step of switching it. Assigning RoleGroupKey raises a Changing event, whose built-in
 * handler may cancel if the shell refuses to close its tabs. In the cases the setter checks, it
 * then raises ChangingComplete, whose handler stores the new key, name, code and workstation lock
 * time from the USER_GROUP lookup and raises Changed. The Changed handler refreshes the shell,
 * themes and colours, opens the role's default worklist and default conference, and loads the role
 * profile after the next worklist refresh. Separately, a background thread can save the chosen
 * role as the user's last used one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.Tasks.RoleProfiles;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Permissions
{
    /// <summary>
    /// Singleton to maintian the current RIS role group
    /// </summary>
    public class RoleGroupManager
    {
        /// <summary>
        /// Created once in the static constructor, so every caller shares this instance and its
        /// state.
        /// </summary>
        private static readonly RoleGroupManager mInstance;
        /// <summary>
        /// Filled from USER_GROUP.WORKSTATION_LOCK_TIME when a switch completes, and zero until
        /// then.
        /// </summary>
        private decimal mRoleGroupWorkstationLock;

        static RoleGroupManager()
        {
            mInstance = new RoleGroupManager();
        }

        public static RoleGroupManager Instance
        {
            get { return mInstance; }
        }

        private string mRoleGroupText = "";
        /// <summary>
        /// Null means no role group has been resolved yet. The getter then picks a default row, and
        /// the setter treats null as a first assignment and completes the switch at once.
        /// </summary>
        private string mRoleGroupKey = null;
        private string mRoleGroupCode = "";
        private List<ApplicationUser.USER_X_USER_GROUPRow> mGroupRows =
                                    new List<ApplicationUser.USER_X_USER_GROUPRow>();

        private object UpdateLastUsedRoleLock = new object();
    
        /// <summary>
        /// Subscribes the instance's own handlers to its three events, so a switch runs Changing,
        /// then ChangingComplete, then Changed through these methods even when no other code
        /// subscribes. Handlers added later by other code run after these, because multicast
        /// delegates run in the order they were subscribed.
        /// </summary>
        private RoleGroupManager()
        {
            OnRoleGroupChanged += new EventHandler(roleManager_OnRoleChanged); OnRoleGroupChanging += new ExtendedCancelEventHandler(RoleManager_OnRoleChanging);
            OnRoleGroupChangingComplete += new ExtendedCancelEventHandler(RoleManager_OnRoleChangingComplete);

        }
        /// <summary>
        /// Event raised when the current role group is changed
        /// </summary>
        public event EventHandler OnRoleGroupChanged;

        /// <summary>
        /// Event raised to facilitate cancelling actions during role group switching
        /// </summary>
        public event ExtendedCancelEventHandler OnRoleGroupChanging;

        /// <summary>
        /// Raised by RoleGroupChangingComplete with the same CancelEventArgs that went through
        /// OnRoleGroupChanging, so a cancel set during Changing stops the completion handler from
        /// storing anything.
        /// </summary>
        public event ExtendedCancelEventHandler OnRoleGroupChangingComplete;

        /// <summary>
        /// Get or set the rows in the USER_X_USER_GROUP table for the current user
        /// </summary>
        public List<ApplicationUser.USER_X_USER_GROUPRow> GroupRows
        {
            get { return mGroupRows; }
            set { mGroupRows = value; }
        }

        /// <summary>
        /// Get the Default Action for a specific role group from the USER_GROUP.DEFAULT_GUI_ACTION_KEY column
        /// </summary>
        /// <returns>null if not found</returns>
        private GuiScreenDetail.GUI_ACTIONRow GetDefaultWLAction(decimal aRoleGroup)
        {
            // Scans every USER_GROUP row in the lookup for the key. The first match with a
            // non-null DEFAULT_GUI_ACTION_KEY returns that GUI_ACTION row. Null comes back when no
            // row matches, when the column is null, or when FindByGUI_ACTION_KEY finds no action.
            Logger.Log(101331m, aRoleGroup.ToString());

            UserGroup tbl = new UserGroup();
            // The new UserGroup only supplies DataSetName for the lookup; the table getLookupTable
            // returns replaces it, and its rows are the ones read.
            tbl = (UserGroup)RISDataStore.getInstance().getLookupTable(tbl.DataSetName);
            GuiScreenDetail tbl2 = new GuiScreenDetail();
            tbl2 = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(tbl2.DataSetName);
            foreach (UserGroup.USER_GROUPRow tblRow in tbl.USER_GROUP.Rows)
            {
                if (tblRow.USER_GROUP_KEY == aRoleGroup)
                {
                    if (!tblRow.IsDEFAULT_GUI_ACTION_KEYNull())
                    {
                        return tbl2.GUI_ACTION.FindByGUI_ACTION_KEY(tblRow.DEFAULT_GUI_ACTION_KEY);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get the code of the current role group
        /// </summary>
        public string RoleGroupCode
        {
            get { return mRoleGroupCode; }
        }

        /// <summary>
        /// Get the description of the current role group
        /// </summary>
        public string RoleGroupText
        {
            get { return mRoleGroupText; }
        }


        /// <summary>
        /// Lock time of the current role group, read from USER_GROUP.WORKSTATION_LOCK_TIME; zero
        /// before the first completed switch.
        /// </summary>
        public decimal RoleWorkStationLockTime
        {
            get { return mRoleGroupWorkstationLock; }
        }

        /// <summary>
        /// Get or Set the key of the current role group
        /// </summary>
        public string RoleGroupKey
        {
            get
            {
                // Lazy default: the first USER_X_USER_GROUP row marked ISDEFAULT = 'Y' wins,
                // otherwise the first row of the table. With no rows the key stays null and the
                // next read tries again. Once set, the key is kept, so later changes to the user's
                // rows have no effect until a switch stores a new key.
                if (mRoleGroupKey == null)
                {
                    DataRow[] rows = UserContext.getInstance().userDetail.USER_X_USER_GROUP.Select(UserContext.getInstance().userDetail.USER_X_USER_GROUP.ISDEFAULTColumn.ColumnName + " = 'Y'");
                    if (rows.Length > 0)
                    {
                        mRoleGroupKey = rows[0][UserContext.getInstance().userDetail.USER_X_USER_GROUP.USER_GROUP_KEYColumn.ColumnName].ToString();
                    }
                    else
                    {
                        if (UserContext.getInstance().userDetail.USER_X_USER_GROUP.Rows.Count > 0)
                        {
                            mRoleGroupKey =
                                UserContext.getInstance().userDetail.USER_X_USER_GROUP.Rows[0][
                                    UserContext.getInstance().userDetail.USER_X_USER_GROUP.USER_GROUP_KEYColumn
                                        .ColumnName].ToString();
                        }
                    }
                }
                return mRoleGroupKey;
            }
            set
            {
                // Null or empty maps to 0 in the user context. Any other value must parse as a
                // decimal, or Convert.ToDecimal throws before any event is raised.
                UserContext.getInstance().RoleGroupKey = String.IsNullOrEmpty(value)? 0 : Convert.ToDecimal(value);

                // One CancelEventArgs goes through both Changing and ChangingComplete, so a
                // handler that cancels during Changing keeps RoleManager_OnRoleChangingComplete
                // from storing the new key.
                CancelEventArgs e = new CancelEventArgs();
                if (OnRoleGroupChanging != null)
                    OnRoleGroupChanging(this, e, value);

                // The switch completes here in three cases: on the first assignment, when the PACS
                // helper has not started, or when multi-session is off and the helper lacks
                // SecondSessionClosed. The last two match the condition under which
                // RoleManager_OnRoleChanging closes tabs. In all other cases the stored key, name
                // and code are unchanged when this setter returns, and stay so until
                // RoleGroupChangingComplete is called.
                if (mRoleGroupKey == null || 
                    (!RisPacsCommunicationHelper.Instance.HelperStarted() ||
                    (!RisPacsCommunicationHelper.IsMultiSessionSupported && !RisPacsCommunicationHelper.Instance.IsFunctionSupported("SecondSessionClosed"))))
                    this.RoleGroupChangingComplete(this, e, value);

                // When the configuration keeps the last used role, it is saved on a separate
                // thread so the switch does not wait for it. The thread reads userDetail when it
                // runs, not when the setter ran.
                if (Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().LoginLastRoleUsed)
                {
                    // Perf run. Role swap slowed by saving user preferences, queue this low priority task
                    ApplicationUser au = UserContext.getInstance().userDetail;

                    var t = new Thread(() => UpdateLastUsedRole(UserContext.getInstance().userDetail, value));
                    t.Start();
                }
            }
        }

        /// <summary>
        /// Marks the chosen role as ISLASTUSED = 'Y' and clears the flag on the role marked before.
        /// To do so it builds a dataset holding only these rows and passes it to updateLookupTable.
        /// Any failure is caught and logged, so the role switch itself goes on; this includes a
        /// value that matches no role, or that matches more than one row.
        /// </summary>
        private void UpdateLastUsedRole(ApplicationUser au, string value)
        {
            try
            {
                // use the cache so we have the current last used role in the USER_X_USER_GROUP
                ApplicationUser auCached = (ApplicationUser)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable("APPLICATIONUSER");
                // DataSet.Clone copies structure only, so auNew starts empty and gets just the
                // person, user and role rows loaded below.
                ApplicationUser auNew = (ApplicationUser)auCached.Clone();
                bool needsUpdate = true;

                ApplicationUser.PERSONRow person = auCached.PERSON.FindByPERSON_KEY(au.PERSON[0].PERSON_KEY);
                ApplicationUser.APPLICATION_USERRow appUser = auCached.APPLICATION_USER.FindByPERSON_KEY(au.PERSON[0].PERSON_KEY);
                // OverwriteChanges loads each row as an unchanged copy of the cached values, so
                // only the ISLASTUSED edits that follow count as modifications.
                auNew.PERSON.LoadDataRow(person.ItemArray, LoadOption.OverwriteChanges);
                auNew.APPLICATION_USER.LoadDataRow(appUser.ItemArray, LoadOption.OverwriteChanges);

                // load the role that has been chosen since it will be the 'new current role'
                ApplicationUser.USER_X_USER_GROUPRow dr = au.USER_X_USER_GROUP.Select().SingleOrDefault(dr1 => (dr1 as ApplicationUser.USER_X_USER_GROUPRow).USER_GROUP_KEY == Convert.ToDecimal(value)) as ApplicationUser.USER_X_USER_GROUPRow;
                // SingleOrDefault above returns null when the user has no row for value, and this
                // lookup then throws into the catch. The cached row is used so that its current
                // values are the ones written.
                ApplicationUser.USER_X_USER_GROUPRow drCached = auCached.USER_X_USER_GROUP.FindByUSER_X_USER_GROUP_KEY(dr.USER_X_USER_GROUP_KEY);

                // see if we need to remove older current role
                ApplicationUser.USER_X_USER_GROUPRow currentRow = au.USER_X_USER_GROUP.Select().SingleOrDefault(dr1 => (!(dr1 as ApplicationUser.USER_X_USER_GROUPRow).IsISLASTUSEDNull() && (dr1 as ApplicationUser.USER_X_USER_GROUPRow).ISLASTUSED == "Y")) as ApplicationUser.USER_X_USER_GROUPRow;
                // Example: roles A (ISLASTUSED 'Y') and B. Choosing B loads A with the flag
                // cleared and B with 'Y'. Choosing A again sets needsUpdate to false and writes
                // nothing. Two rows flagged 'Y' make SingleOrDefault throw into the catch.
                if (currentRow != null)
                {
                    ApplicationUser.USER_X_USER_GROUPRow currentRowCached = auCached.USER_X_USER_GROUP.FindByUSER_X_USER_GROUP_KEY(currentRow.USER_X_USER_GROUP_KEY);
                    if (currentRowCached.USER_X_USER_GROUP_KEY == drCached.USER_X_USER_GROUP_KEY)
                    {
                        needsUpdate = false;
                    }
                    else
                    {
                        // load the old current role and clear its ISLASTUSED flag
                        ApplicationUser.USER_X_USER_GROUPRow agRow =
                            (ApplicationUser.USER_X_USER_GROUPRow) auNew.USER_X_USER_GROUP.LoadDataRow(currentRowCached.ItemArray, LoadOption.OverwriteChanges);
                        agRow.ISLASTUSED = "";
                    }
                }

                if (needsUpdate)
                {
                    // load the current role as current
                    ApplicationUser.USER_X_USER_GROUPRow agRowNew =
                        (ApplicationUser.USER_X_USER_GROUPRow) auNew.USER_X_USER_GROUP.LoadDataRow(drCached.ItemArray, LoadOption.OverwriteChanges);

                    agRowNew.ISLASTUSED = "Y";
    
                    // Only the role rows edited above carry modifications. Afterwards userDetail
                    // is reloaded by user ID, so the in-memory user context sees the new flags.
                    Velneto.LandeTor.Datastore.RISDataStore.getInstance().updateLookupTable(auNew);

                    // update current user has well
                    Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().userDetail =
                        Velneto.LandeTor.Datastore.RISDataStore.getInstance().getUserDetailByUserID(
                            au.APPLICATION_USER[0].USERID, true);
                }
            }
            catch (Exception ex)
            {
                // on failure we will continue with the default
                Logger.Log(125793m, ex.ToString());
            }
        }

        /// <summary>
        /// Built-in Changing handler. When the PACS helper condition holds, it asks the shell to
        /// close every tab and cancels the switch if closing is refused. With no shell instance,
        /// nothing is closed and the switch goes on.
        /// </summary>
        void RoleManager_OnRoleChanging(object sender, CancelEventArgs e, string extraData)
        {
            if (!RisPacsCommunicationHelper.Instance.HelperStarted() ||
                    (!RisPacsCommunicationHelper.IsMultiSessionSupported && !RisPacsCommunicationHelper.Instance.IsFunctionSupported("SecondSessionClosed")))
            {
                if (RISShellView.HasInstance)
                {
                    RISShellView shell = RISShellView.getInstance();
                    // shell might be null if we are changing role group on the login page
                    if (shell != null)
                    {
                        if (!shell.closeAllTabs())
                            e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Raises OnRoleGroupChangingComplete with the caller's sender and args. Being public, it
        /// lets the completion step run outside the setter.
        /// </summary>
        public void RoleGroupChangingComplete(object sender, CancelEventArgs e, string extraData)
        {
            if (OnRoleGroupChangingComplete != null)
                OnRoleGroupChangingComplete(sender, e, extraData);
        }

        /// <summary>
        /// Stores the new key, then reads NAME, WORKSTATION_LOCK_TIME and CODE from the USER_GROUP
        /// lookup, turning a null CODE into an empty string, and raises OnRoleGroupChanged.
        /// extraData must parse as a decimal key that exists in that lookup; otherwise
        /// FindByUSER_GROUP_KEY yields null and reading NAME throws. Nothing changes when e.Cancel
        /// is set.
        /// </summary>
        public void RoleManager_OnRoleChangingComplete(object sender, CancelEventArgs e, string extraData)
        {
            if (!e.Cancel)
            {
                mRoleGroupKey = extraData;

                UserGroup tbl = new UserGroup();
                tbl = (UserGroup)RISDataStore.getInstance().getLookupTable(tbl.DataSetName);
                UserGroup.USER_GROUPRow ugRow = tbl.USER_GROUP.FindByUSER_GROUP_KEY(Convert.ToDecimal(extraData));
                mRoleGroupText = ugRow.NAME;
                mRoleGroupWorkstationLock = ugRow.WORKSTATION_LOCK_TIME;
                if (!ugRow.IsCODENull())
                {
                    mRoleGroupCode = ugRow.CODE;
                }
                else
                {
                    mRoleGroupCode = string.Empty;
                }

                // Raised with null EventArgs. The built-in handler casts sender back to
                // RoleGroupManager, so sender must stay this instance.
                if (OnRoleGroupChanged != null)
                    OnRoleGroupChanged(this, null);
            }
        }

        /// <summary>
        /// when the role gorup changes we refresh the work space and use the new role's worklist instead of the old role's if there were any open. Also clears the breadcrumbs
        /// we also refresh the GUIColorsEditor to make sure we apply themes for the current role and not for the locksmith
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void roleManager_OnRoleChanged(object sender, EventArgs e)
        {
            Logger.Log(101333m);
            var networkCredentials = UserContext.getInstance().networkCredentials;

            // don't do this if the user is at the login screen, or in Wizard Mode
            if (networkCredentials == null)
            {
                return;
            }

            RISShellView r = null;
            try
            {
                r = RISShellView.getInstance();
                if (r != null)
                {
                    // A theme override key other than -1 replaces the role key only for the shell
                    // refresh and the theme reset. The worklist lookup below still uses the real
                    // role key.
                    if (UserPreferenceContainer.getInstance().OverrideThemeUserGroupKey != -1)
                    {
                        decimal overrideKey = UserPreferenceContainer.getInstance().OverrideThemeUserGroupKey;
                        r.OnRoleChanged(overrideKey.ToString());
                        GUISkins.resetThemes(overrideKey.ToString());
                    }
                    else
                    {
                        r.OnRoleChanged(this.RoleGroupKey);
                        GUISkins.resetThemes(this.RoleGroupKey);
                    }

                    // at this point we know we have a rolegroup to use
                    GuiScreenDetail.GUI_ACTIONRow worklist = null;
                    int roleKey = 0;
                    // Int32.Parse needs a plain integer string. For example, "15" gives 15, and
                    // role group 15's default worklist is looked up. A null key or one with a
                    // decimal point throws, and the exception is rethrown below. Keys of zero or
                    // less skip the lookup.
                    roleKey = Int32.Parse(((RoleGroupManager)sender).RoleGroupKey);
                    if (roleKey > 0)
                    {
                        worklist = GetDefaultWLAction(roleKey);
                    }

                    // The old role's breadcrumb contexts are dropped before the new worklist
                    // opens.
                    if (r.CurrentContexts != null)
                    {
                        r.CurrentContexts.Clear();
                    }
                    StyleManager.InitColorsFromGroupEditor();
                    if (worklist != null)
                    {
                        NavItemLauncher.Instance.Launch(worklist);
                    }
                    // Loading Default Conference
                    string userKeyString = UserContext.getInstance().userID;
                    UserPreferenceContainer userContainer = UserPreferenceContainer.getInstance(userKeyString);
                    // DefaultConference must hold a decimal string, and 0 means no default.
                    // Example: key 7 of an active conference builds
                    // "Action=OpenWorkList;ControllerName=WorklistViewControllerForConference;ConferenceKey=7;NavBar=Signed
                    // WL" and runs it as a shell action.
                    decimal conferencekey = Decimal.Parse(userContainer.DefaultConference);
                    if (conferencekey != 0)
                    {
                        Conference confs = new Conference();
                        confs = (Conference)RISDataStore.getInstance().getLookupTable(confs.DataSetName);
                        Conference.CONFERENCERow conf = confs.CONFERENCE.FindByCONFERENCE_KEY(conferencekey);
                        if (conf != null && conf.ACTIVE == "Y")
                        {
                            string[] opts = new[] { "Action=OpenWorkList", "ControllerName=WorklistViewControllerForConference", "ConferenceKey=" + conferencekey, "NavBar=Signed WL" };
                            string declr = string.Join(";", opts);
                            IShellAction act = ShellActionFactory.getAction(declr);
                            act.DoAction();
                        }
                        else
                        {
                            Logger.Log(125125m, string.Format("Conference key {0} is not active or was deleted", conferencekey));
                        }
                    }

                    // The role profile waits for the next RefreshWorklistCompleted event, and the
                    // handler unsubscribes itself when it fires.
                    GlobalEventHandler.getInstance().Subscribe("RefreshWorklistCompleted", new EventHandler(r_myEventHandlerRefreshWorklist));
                }
            }
            catch (Exception messageEx)
            {
                // Written to debug output and rethrown, so the code that raised OnRoleGroupChanged
                // sees the failure.
                VSDebug.WriteLine("Exception raised during roleManager_OnRoleChanged " + messageEx.ToString());
                throw;
            }
        }

        void r_myEventHandlerRefreshWorklist(object sender, EventArgs e)
        {
            // load the role profile 3 seconds after the worklist refresh has completed
            GlobalEventHandler.getInstance().UnSubscribe("RefreshWorklistCompleted", this);
            // The task reads RoleGroupCode when it wakes. If another switch completes within the 3
            // seconds, the newer role's profile is the one loaded.
            Task doRefreshTask = new Task((() =>
            {
                Thread.Sleep(3000);
                RoleProfileLoader.Load(RoleGroupManager.Instance.RoleGroupCode);
            }));
            doRefreshTask.Start();
        }
    }
}
