using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Buttons.RISAction;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Container;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.WorkListIndicators;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Permissions;

namespace Velneto.LandeTor.UI.Views
{
    partial class RISShellView
    {
        #region Fields

        private RISContext mContext;
        private List<RISContext> mContexts = new List<RISContext>();
        private RISContext mChatContext;
        private bool mHasChatContext;
        private bool bIsMultiContexts;
        private bool bIsDocumentTogether;
        private bool bISSpeechMagicSyncSucceeded;
        private bool mCloseable;
        private bool mCancellableClose;

        private WorklistIndicatorPanel mWorklistIndicatorPanel;
        private UserWorklistIndicatorPanel mUserWorklistIndicatorPanel;
        private DrFirstIndicatorPanel mDrFirstIndicatorPanel;

        /// <summary>
        /// Idle minutes before the workstation locks (0: never); the countdown is in seconds, -1
        /// when no countdown runs.
        /// </summary>
        private double mWorkstationLockTime;
        private double mLogoutCountDown = -1.0;
        private bool mNotifiedOfRestart;

        private bool mBlnRanLoad;
        private Exception prevException;

        public ReportingDirector reportingControl1;
        public ReportingDirector.ReportingMode mReportingMode = ReportingDirector.ReportingMode.NotReady;
        public bool mReportingReady;
        private bool mIsDictationInstalled;
        private bool mIsSpeechInstalled;

        internal RecentContextMenuItemManager mRecentContextMenuItemMgr;
        internal RecentContextButtonToolManager mRecentContextButtonToolMgr;

        /// <summary>
        /// The role item chosen last; ToolBarRole_Click applies it again when called without one.
        /// </summary>
        private ToolStripMenuItem prevRole;

        /// <summary>
        /// Barcode scanner input on a worklist: the characters typed so far, and the timer that
        /// runs out when no more come.
        /// </summary>
        private Timer mInputTimer;
        private string mBarcodeScannerInput = string.Empty;

        /// <summary>
        /// The context menu item whose shortcut was pressed, clicked by tmrInvokeDoAction_Tick.
        /// </summary>
        private ToolStripMenuItem wtsmiItem;
        private ContextMenu mCurrentContextMenuForTab;

        public bool IsRISChatInitialized { get; set; }
        private ToolTip unreadMessagesToolTipOnRISLogin;

        private OpenFileDialog mOpenFileForEncryption;
        private SaveFileDialog mSaveFileAfterDecryption;

        private Cursor curBeforeWSCall;
        private bool blnInBeforeWSCall;
        private string statusBarStringTranslated = string.Empty;

        private bool mKillProgress;
        private int mCounter;
        private int mThisHandel;

        private bool loggingOn;
        private System.Timers.Timer timerMemoryNotification;

        /// <summary>
        /// Set while a screen changes the patient history itself, so the history pane does not
        /// take the change as the user's.
        /// </summary>
        public bool IgnorePatientHistoryChanges;

        #endregion

        /// <summary>
        /// Made once by getInstance, after the login: the designer layout, the navigation data,
        /// the recent patient lists, the status bar indicators, the role list, and the handlers of
        /// the web service, data window and timer events. Nothing here may call getInstance, which
        /// is still making this instance; what needs the instance runs when the shell is first
        /// shown.
        /// </summary>
        private RISShellView()
        {
            main.StartAppLoad();
            mAppLastStarted = DateTime.Now;
            InitializeComponent();
            HandleCreated += delegate { mThisHandel = unchecked((int)Handle.ToInt64()); };

            dsGuiScreenDetail = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(new GuiScreenDetail().DataSetName);
            NavigationExplorerBar.setDataSet(dsGuiScreenDetail);

            mOpenFileForEncryption = new OpenFileDialog();
            mSaveFileAfterDecryption = new SaveFileDialog();

            // A scan ends with Return, or when no key has come for the interval.
            mInputTimer = new Timer(this.components);
            mInputTimer.Interval = 500;
            mInputTimer.Tick += delegate
            {
                mInputTimer.Stop();
                ProcessBarcodeScan();
            };

            int maxRecentPatients = UserPreferenceContainer.getInstance().MaxRecentPatientMenuItems;
            mRecentContextMenuItemMgr = new RecentContextMenuItemManager(maxRecentPatients);
            mRecentContextMenuItemMgr.setMenuItemHome(fileToolStripMenuItem);
            mRecentContextButtonToolMgr = new RecentContextButtonToolManager(maxRecentPatients);
            mRecentContextButtonToolMgr.setMenuItemHome(ultraToolbarsManager1.Ribbon.ApplicationMenu.ToolAreaRight, ultraToolbarsManager1);

            RegisterForeignFactories();
            setupGlobalEventHandler();
            InitWorklistIndicators();
            SetShellTitleBar();
            ShowRoleItemsForUser();

            WorklistRefresh += RISShellView_WorklistRefresh;
            WorklistIndicatorRefresh += RISShellView_WorklistIndicatorRefresh;
            DrFirstIndicatorRefresh += RISShellView_DrFirstIndicatorRefresh;
            ServiceWse.BeforeWSCall += ServiceWse_BeforeWSCall;
            ServiceWse.AfterWSCall += ServiceWse_AfterWSCall;
            RISDataStore.WSOffLine += RISDataStore_WSOffLine;
            RISDataStore.WSBackOnline += RISDataStore_WSBackOnline;
            AcquireScanButton.ScanButtonClick += AcquireScanButton_ScanButtonClick;
            ViewScansButton.ScanButtonClick += ViewScansButton_ScanButtonClick;
            RISActionButton.RISActionButtonClick += RISActionButton_RISActionButtonClick;
            CachableDWContainer.EnteringTestInRIS += DataWindowContainerClass_EnteringTestInRIS;
            RISForm.RISFormClosed += RISForm_RISFormClosed;
            RoleGroupManager.Instance.OnRoleGroupChanged += OnUserGroupChanged;
            // The keys are heard from the start: Mono sends no WM_ACTIVATEAPP, and the hook (a filter of
            // this program's own message loop) hears only the keys of this program anyway.
            RegisterKeyPress();

            // The worklist timer gets each worklist's own interval (ResetWorklistTimer); until
            // then, and for the indicators, the configured worklist refresh interval is used.
            int refreshInterval = Math.Max(1, GUIConfiguration.getInstance().worklistRefresh) * 1000;
            timerRefreshWorklist.Interval = refreshInterval;
            timerRefreshWorklistIndicators.Interval = refreshInterval;
            timerRefreshDrFirstIndicator.Interval = refreshInterval;
            timerRefreshDrFirstIndicator.Enabled = mDrFirstIndicatorPanel != null;

            timerMemoryNotification = new System.Timers.Timer(60000);
            EventHelper.RegisterEvent(timerMemoryNotification, "Elapsed", new System.Timers.ElapsedEventHandler(timerMemoryNotification_Elapsed));
            timerMemoryNotification.Start();

            Shown += RISShellView_ShownSetRole;
            RISShellView_LoadInitDWC(null, null);
        }

        /// <summary>
        /// When the shell is first shown the role is set: the user's default group (ISDEFAULT =
        /// 'Y', else the first of the user), or else the first role listed. The role's default GUI
        /// action then opens the first screen.
        /// </summary>
        private void RISShellView_ShownSetRole(object sender, EventArgs e)
        {
            Shown -= RISShellView_ShownSetRole;
            string defaultKey = RoleGroupManager.Instance.RoleGroupKey;
            ToolStripMenuItem roleItem = null;
            foreach (ToolStripItem item in ToolbarRoleDropDown.DropDownItems)
            {
                // Role items carry their group key as a string; resource items a decimal key.
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem == null || !(menuItem.Tag is string))
                {
                    continue;
                }
                if (roleItem == null || menuItem.Tag.Equals(defaultKey))
                {
                    roleItem = menuItem;
                }
                if (menuItem.Tag.Equals(defaultKey))
                {
                    break;
                }
            }
            if (roleItem != null)
            {
                ToolBarRole_Click(roleItem, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The global KeyDown of the shell (run off the UI thread, after the custom shortcuts of
        /// the active screen had their turn): when the keys are the user's Next or Previous button
        /// shortcut (RISShortcut lookup), DoNext or DoPrevious is raised for the active screen,
        /// which clicks its own button.
        /// </summary>
        private void RISShellView_KeyDown(List<string> aKeysPressed)
        {
            if (aKeysPressed == null || aKeysPressed.Count == 0 || IsDisposed || !IsHandleCreated)
            {
                return;
            }
            RISShortcut shortcuts = (RISShortcut)RISDataStore.getInstance().getLookupTable(new RISShortcut().DataSetName);
            foreach (RISShortcut.RIS_SHORTCUTRow row in shortcuts.RIS_SHORTCUT)
            {
                if (row.RowState == System.Data.DataRowState.Deleted || row.IsACTION_NAMENull() || row.IsSAVED_SHORTCUT_KEYNull())
                {
                    continue;
                }
                ShortcutsEnums.ShortcutAction? action = ShortcutsEnums.GetShortcutActionEnumByDisplayName(row.ACTION_NAME);
                EventHandler tick = null;
                if (action == ShortcutsEnums.ShortcutAction.ButtonNext || action == ShortcutsEnums.ShortcutAction.ActionButtonsNext)
                {
                    tick = tmrInvokeDoNext_Tick;
                }
                else if (action == ShortcutsEnums.ShortcutAction.ButtonPrevious || action == ShortcutsEnums.ShortcutAction.ActionButtonsPrevious)
                {
                    tick = tmrInvokeDoPrevious_Tick;
                }
                if (tick == null || !SameKeys(row, aKeysPressed))
                {
                    continue;
                }
                // The event is raised on the UI thread, through a one-shot timer like the context
                // menu shortcuts.
                BeginInvoke(new Action(() =>
                {
                    Timer timer = new Timer();
                    timer.Interval = 1;
                    timer.Tick += tick;
                    timer.Start();
                }));
                return;
            }
        }

        /// <summary>
        /// Whether the pressed keys ("Ctrl", "Alt", "Shift" and the key, as Keyboard gives them)
        /// are those of the shortcut row.
        /// </summary>
        private static bool SameKeys(RISShortcut.RIS_SHORTCUTRow aRow, List<string> aKeysPressed)
        {
            string keyText = aRow.SAVED_SHORTCUT_KEY.Trim();
            if (keyText.Length == 1 && char.IsDigit(keyText[0]))
            {
                keyText = "D" + keyText;
            }
            Keys key;
            if (!Enum.TryParse(keyText, true, out key))
            {
                return false;
            }
            RISAppShortcut shortcut = new RISAppShortcut(!aRow.IsSAVED_SHORTCUT_CTRLNull() && aRow.SAVED_SHORTCUT_CTRL == "Y",
                !aRow.IsSAVED_SHORTCUT_ALTNull() && aRow.SAVED_SHORTCUT_ALT == "Y",
                !aRow.IsSAVED_SHORTCUT_SHIFTNull() && aRow.SAVED_SHORTCUT_SHIFT == "Y", key.ToString());
            string[] parts = shortcut.ToString().Split('+');
            if (parts.Length != aKeysPressed.Count)
            {
                return false;
            }
            foreach (string part in parts)
            {
                if (!aKeysPressed.Contains(part))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
