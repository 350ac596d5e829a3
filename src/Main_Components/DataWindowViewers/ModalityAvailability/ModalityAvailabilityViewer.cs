/*
 * Shows modality availability in a calendar container and lets the user add, edit or remove
 * availability exceptions and daily scheduling exceptions from it. The default constructor builds
 * a browsing viewer; the four-argument constructor builds a mass-scheduling dialog with OK and
 * Cancel buttons that returns the chosen owner key and start date. Both constructors create the
 * container first, then InitializeComponent wires the container's menu events to the handlers
 * here. On Load, the form hooks selection events that keep the My Views toolstrip's modality
 * schedule group in step with the calendar, and starts a timer that reloads the data. Each
 * exception edit saves through the RIS data store and then reloads the container and repaints the
 * day view.
 */
namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability
{
    using Infragistics.Win.Misc;
    using Velneto.LandeTor.Configuration;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
    using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.Controls.MyViews;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Login;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.Lib;
    using Velneto.LandeTor.Lib.LogWriter;
    using Velneto.LandeTor.Lib.util;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Main_Components.MyViews;
    using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
    using Velneto.LandeTor.UI.Views;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;

    /// <summary>
    /// Availability Viewer UI
    /// </summary>
    public class ModalityAvailabilityViewer : RISForm
    {
        #region Constants
        public static readonly string FactoryIdentifier = "ModalityAvailabilityViewer";
        /// <summary>
        /// Every debug call in this class first checks IsDebugEnabled, so the message string is
        /// only built when debug logging is on.
        /// </summary>
        public static readonly ILog modalityAvailabilityViewerLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.DataWindowViewers.ModalityAvailabilityViewer");
        #endregion

        #region DesignerVariables

        /// <summary>
        /// Panel holding the dialog buttons in mass scheduling mode.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// The OK button
        /// </summary>
        private UltraButton ok;

        /// <summary>
        /// The Cancel button
        /// </summary>
        private UltraButton cancel;

        /// <summary>
        /// The calendar container showing the modality availability
        /// </summary>
        private CalendarViewContainer _availabiltyViewerContainer;
        /// <summary>
        /// Toolstrip of saved My Views; its ModalityScheduleGroup is kept equal to the schedule
        /// group the calendar is showing, so it lists the views for that group.
        /// </summary>
        private MyViewToolStrip tsMyViewToolStrip;
        /// <summary>
        /// Resolves to the Windows Forms timer, so Tick runs on the UI thread and can touch the
        /// calendar controls directly.
        /// </summary>
        private Timer tmrTimer;
        #endregion

        #region Public Properties
        /// <summary>
        /// Set to true only by the four-argument constructor; CreateParams reads it when the window
        /// handle is created.
        /// </summary>
        public bool IsMassSchedulingState { get; set; }

        /// <summary>
        /// Read by the caller after the mass-scheduling dialog returns OK.
        /// </summary>
        public DateTime SelectedStartDate
        {
            get
            {
                return this._availabiltyViewerContainer.SelectedStartDate;
            }
        }

        /// <summary>
        /// A null value means no slot is selected; ok_Click relies on this to keep the dialog open.
        /// </summary>
        public string SelectedOwnerKey
        {
            get
            {
                return this._availabiltyViewerContainer.SelectedOwnerKey;
            }

            // Used only by cancel_Click, so a cancelled dialog reports no selection.
            private set
            {
                this._availabiltyViewerContainer.SelectedOwnerKey = value;
            }
        }
        #endregion

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // Windows Forms reads CreateParams when the handle is created, which is after the
                // constructor has set the flag, so only mass-scheduling dialogs get the composited
                // style.
                if (IsMassSchedulingState)
                    ////http://msdn.microsoft.com/en-us/library/ms646275.aspx
                    cp.ExStyle |= 0x02000000; // Turn on WS_EX_COMPOSITED (doublebuffering)
                return cp;
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModalityAvailabilityViewer"/> class
        /// </summary>
        public ModalityAvailabilityViewer()
        {
            // The container must exist before InitializeComponent, which subscribes to its events
            // and adds it to Controls; a null container would throw there.
            this._availabiltyViewerContainer = new CalendarViewContainer();
            this.NavBarTag = "Modality Availability Viewer";
            this.mShowNavBar = false;
            this.InitializeComponent();

            AuthorizationManager.Register(this);

            ////Load the toolstrip, according to what we have on the modality calendar we have to set the ModalityScheduleGroup
            tsMyViewToolStrip.ModalityScheduleGroup = _availabiltyViewerContainer.lastModSchedUsedForCaching.ToString();
            // Set before Initialize so the toolstrip has a group key while it loads its views; the
            // Load handler later replaces it with the user's default group key.
            if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: ModalityAvailabilityViewer() , Modality schedule group key: " + tsMyViewToolStrip.ModalityScheduleGroup);

            this.tsMyViewToolStrip.Initialize("ModalityAvailabilityViewer",
                new ModalityAvailabilityMyViewItem(this._availabiltyViewerContainer));

            //for arabic we dock the navigation tree left since datawindow recognizes RTL which doesn't play well with the calendar
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                // Find searches nested controls too; indexing [0] takes the first match, and an
                // empty result would throw here.
                Control control = _availabiltyViewerContainer.Controls.Find("pnlModalityTree", true)[0];
                control.Dock = DockStyle.Left;
            }
        }

        /// <summary>
        /// Mass-scheduling constructor: the four arguments go straight to the container, and the
        /// toolstrip is initialized under its own key, so these dialogs keep separate My Views from
        /// the browsing viewer.
        /// </summary>
        public ModalityAvailabilityViewer(List<string> lstModalities, decimal duration, decimal spsCodeKey, decimal dScreenGroupTypeKey)
        {
            // Set first so that CreateParams sees it whenever the handle is later created.
            this.IsMassSchedulingState = true;
            this._availabiltyViewerContainer = new CalendarViewContainer(lstModalities, duration, spsCodeKey, dScreenGroupTypeKey);
            this.InitializeComponent();

            AuthorizationManager.Register(this);

            this.tsMyViewToolStrip.Initialize("ModalityAvailabilityViewerForMassScheduling",
                new ModalityAvailabilityMyViewItem(this._availabiltyViewerContainer));

            //for arabic we dock the navigation tree left since datawindow recognizes RTL which doesn't play well with the calendar
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                Control control = _availabiltyViewerContainer.Controls.Find("pnlModalityTree", true)[0];
                control.Dock = DockStyle.Left;
            }

            // Runs after InitializeComponent so the button panel is added after the container and
            // toolstrip, and its AutoScaleMode of None replaces the Font mode set there.
            this.InitButtonsPanel();
        }

        /// <summary>
        /// Builds the bottom button strip used only in mass-scheduling mode and hooks each button
        /// to its handler.
        /// </summary>
        private void InitButtonsPanel()
        {
            this.ok = new UltraButton();
            this.ok.Text = GUIIntercept.ApplyTranslation("&OK");
            this.ok.Location = new System.Drawing.Point(0, 0);
            this.ok.Name = "searchSingleOk";
            this.ok.Size = new System.Drawing.Size(75, 25);
            this.ok.TabIndex = 0;
            this.ok.Click += new EventHandler(this.ok_Click);
            this.cancel = new UltraButton();
            this.cancel.Text = GUIIntercept.ApplyTranslation("&Cancel");
            this.cancel.Location = new System.Drawing.Point(0, 0);
            this.cancel.Name = "searchSingleCancel";
            this.cancel.Size = new System.Drawing.Size(75, 25);
            this.cancel.TabIndex = 1;
            this.cancel.Click += new EventHandler(this.cancel_Click);

            // AutoScaleMode None turns off font scaling for this dialog, so the fixed 75 by 25
            // button sizes are kept.
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            // Added after the container, so in Windows Forms docking the panel takes the bottom
            // edge first and the Fill-docked container uses the space left.
            this.Controls.Add(this.flowLayoutPanel1);
            this.flowLayoutPanel1.Controls.Add(this.cancel);
            this.flowLayoutPanel1.Controls.Add(this.ok);
            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            // RightToLeft flow places the first-added Cancel at the right edge with OK to its
            // left.
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 400);
            this.flowLayoutPanel1.Name = "panel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(550, 31);
            this.flowLayoutPanel1.TabIndex = 3;
        }

        /// <summary>
        /// Clears the selection and closes the dialog with Cancel
        /// </summary>
        /// <param name="sender"> The sender </param>
        /// <param name="e"> The event arguments </param>
        private void cancel_Click(object sender, EventArgs e)
        {
            this.SelectedOwnerKey = null;
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// a event handler. Called by ok for actions
        /// </summary>
        /// <param name="sender"> The sender </param>
        /// <param name="e"> The event arguments </param>
        private void ok_Click(object sender, EventArgs e)
        {
            // Resetting to None first keeps the modal dialog open when no time is selected; only
            // the OK assignment closes it.
            this.DialogResult = DialogResult.None;
            if (this.SelectedOwnerKey == null)
            {
                MessageBoxCS.Show(string.Format("Please select time"), "Vue RIS", MessageBoxButtons.OK);
            }
            else this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Raised when  My view  refresh 
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">refresh click event arg</param>
        private void TsMyViewToolStrip_RefreshClicked(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Handles load event of the Event Handlers
        /// ModalityAvailabilityViewerLoad 
        /// </summary>
        /// <param name="sender"> The sender </param>
        /// <param name="e"> The event arguments </param>
        private void ModalityAvailabilityViewerLoad(object sender, EventArgs e)
        {
            ////We need to translate the title of the screen
            this.Text = GUIIntercept.ApplyTranslation(this.Text);

            //Load the toolstrip
            tsMyViewToolStrip.ModalityScheduleGroup = UserContext.getInstance().DefaultModalityScheduleGroupKey.ToString();
            if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: ModalityAvailabilityViewerLoad(). Modality schedule group key: " + tsMyViewToolStrip.ModalityScheduleGroup);
            // "-1" is the value written when the user has no default schedule group; a message is
            // shown but loading goes on.
            if (tsMyViewToolStrip.ModalityScheduleGroup == "-1")
            {
                if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: ModalityAvailabilityViewerLoad(). NO Modality schedule group key found. This account is currently not configured for scheduling");
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("This account is currently not configured for scheduling"));
            }
            tsMyViewToolStrip.SetDefaultMyView();

            this.tsMyViewToolStrip.RefreshClicked += new EventHandler(this.TsMyViewToolStrip_RefreshClicked);
            // Multicast handlers run in subscription order, so for both selection events the
            // container syncs its schedule group before RefreshToolStrip reads it.
            this._availabiltyViewerContainer.SelectionChangeCommitted += new EventHandler(changeModSchedGroupInBoth);
            this._availabiltyViewerContainer.SelectionChangeCommitted1 += new EventHandler(changeModSchedGroupInBoth);
            this._availabiltyViewerContainer.SelectionChangeCommitted += new EventHandler(RefreshToolStrip);
            this._availabiltyViewerContainer.SelectionChangeCommitted1 += new EventHandler(RefreshToolStrip);
            // A day-view selection only refreshes the toolstrip; it does not run the group sync.
            this._availabiltyViewerContainer.SelectionDayViewCommitted += new EventHandler(RefreshToolStrip);

            this.tmrTimer.Tick +=new EventHandler(tmrTimer_Tick);
            // The configured value is in seconds; for example, 30 gives an interval of 30000 ms.
            this.tmrTimer.Interval = 1000 * GUIConfiguration.getInstance().RefreshModalityScheduleViewerInterval;
            this.tmrTimer.Enabled = true;
            this.tmrTimer.Start();
            // Activation also reloads, so returning to the viewer shows changes saved elsewhere
            // without waiting for the next tick.
            this.Activated += new EventHandler(tmrTimer_Tick);
        }

        /// <summary>
        /// Also runs when the viewer comes back to the front, so it shows what was saved meanwhile
        /// (a booking moved by Update Schedule, opened from a double-click).
        /// </summary>
        private void tmrTimer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Inside this class, calls to Refresh() bind to this method rather than Control.Refresh:
        /// it discards the container's data and reloads the availability owners, and the timer,
        /// activation and the toolstrip refresh button all come through here.
        /// </summary>
        private void Refresh()
        {
            this._availabiltyViewerContainer.ResetData();
            this._availabiltyViewerContainer.LoadAvailabilityOwners();
        }

        /// <summary>
        /// Opens the add-exception dialog for the clicked modality and time, defaulting to a
        /// one-hour span; for example, a click at 09:00 proposes 09:00 to 10:00. The dialog returns
        /// its new rows in mModAvailRows, which is cleared beforehand so no earlier rows are saved
        /// again.
        /// </summary>
        private void AddModalityExceptionMenuItemClick(object sender, EventArgs eventArgs)
        {
            AddAvailabilityException teStart = new AddAvailabilityException();
            teStart.mModAvailRows.Clear();
            teStart.bEdit = false;
            Datastore.WebReference.Modality dsModality = new Datastore.WebReference.Modality();
            // Loads the lookup dataset that the dialog receives and that the new rows are later
            // added to and saved from.
            Datastore.RISDataStore.getInstance().loadLookupTable(dsModality);
            teStart.mDsModality = dsModality;

            teStart.StartDateTime = this._availabiltyViewerContainer.CurrentCalendarView.CalandarClickedTime;
            teStart.EndDateTime = this._availabiltyViewerContainer.CurrentCalendarView.CalandarClickedTime.AddHours(1);
            teStart.SelectedModalityKey = this._availabiltyViewerContainer.CurrentCalendarView.ClickedModalityKey;
            teStart.Text = GUIIntercept.ApplyTranslation("Add Modality Availability Exception");
            DialogResult result = teStart.ShowDialog();
            if (result == DialogResult.OK)
            {
                foreach (Datastore.WebReference.Modality.MODALITY_AVAILABLE_EXCEPTIONRow row in teStart.mModAvailRows)
                {
                    // Added to the same dataset that was loaded above, so updateLookupTable sends
                    // them as inserts.
                    dsModality.MODALITY_AVAILABLE_EXCEPTION.AddMODALITY_AVAILABLE_EXCEPTIONRow(row);
                }
                Datastore.RISDataStore.getInstance().updateLookupTable(dsModality);
                // The dataset is cleared and reloaded after the save so it holds the stored state
                // rather than the local edits.
                dsModality.Clear();
                Datastore.RISDataStore.getInstance().loadLookupTable(dsModality);
                this._availabiltyViewerContainer.ResetData();
                this._availabiltyViewerContainer.LoadAvailabilityOwners();
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // on every result.
            teStart.Dispose();
            // Runs after both OK and Cancel so the day view repaints in either case.
            RefreshAvailability();

        }

        private void EditModalityExceptionMenuItemClick(object sender, EventArgs e)
        {
            Datastore.WebReference.Modality dsModality = new Datastore.WebReference.Modality();
            Datastore.RISDataStore.getInstance().loadLookupTable(dsModality);
            // Matches exceptions for the clicked modality whose FROM_DATE to TO_DATE range
            // contains the clicked time; when none matches, nothing opens.
            string strFilter = string.Format("MODALITY_KEY = '{0}' and FROM_DATE <= '{1}' and TO_DATE >= '{1}'", this._availabiltyViewerContainer.CurrentCalendarView.ClickedModalityKey, this._availabiltyViewerContainer.CurrentCalendarView.CalandarClickedTime);
            DataRow[] drRows = dsModality.MODALITY_AVAILABLE_EXCEPTION.Select(strFilter);
            if (drRows.Length == 0)
                return;
            AddAvailabilityException teStart = new AddAvailabilityException();
            teStart.bEdit = true;
            teStart.mDsModality = dsModality;

            teStart.StartDateTime = this._availabiltyViewerContainer.CurrentCalendarView.CalandarClickedTime;
            // Only the first matching exception is handed to the dialog, even if several ranges
            // overlap the clicked time.
            teStart.mModAvailRows.Add((Datastore.WebReference.Modality.MODALITY_AVAILABLE_EXCEPTIONRow)drRows[0]);

            teStart.Text = GUIIntercept.ApplyTranslation("Edit Modality Availability Exception");
            DialogResult result = teStart.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The edited row belongs to dsModality, so changes the dialog made to it are saved
                // by this update.
                Datastore.RISDataStore.getInstance().updateLookupTable(dsModality);
                dsModality.Clear();
                Datastore.RISDataStore.getInstance().loadLookupTable(dsModality);
                this._availabiltyViewerContainer.ResetData();
                this._availabiltyViewerContainer.LoadAvailabilityOwners();
            }
            teStart.Dispose();
            RefreshAvailability();
        }

        /// <summary>
        /// Opens the daily scheduling-exception dialog for the clicked day and modality with the
        /// single selected SPS code key and the container's schedule scheme.
        /// </summary>
        private void AddeEditSchedulingExceptionMenuItemClick(object sender, EventArgs e)
        {
            AddEditSchedulingException teStart = new AddEditSchedulingException();
            teStart.SelectedDay = this._availabiltyViewerContainer.CurrentCalendarView.CalandarClickedTime;
            teStart.SelectedModalityKey = this._availabiltyViewerContainer.CurrentCalendarView.ClickedModalityKey;
            teStart.SelectedSPSCodes = new List<decimal> { this._availabiltyViewerContainer.CurrentCalendarView.GetSelectedSpsCodeKey() };
            teStart.SelectedSchedulingScheme = this._availabiltyViewerContainer.ScheduleScheme;//only for local
            teStart.Text = GUIIntercept.ApplyTranslation("Add Daily Availability Exception");
            DialogResult result = teStart.ShowDialog();
            if (result == DialogResult.OK)
            {
                this._availabiltyViewerContainer.ResetData();
                this._availabiltyViewerContainer.LoadAvailabilityOwners();
                // Raises the static calendar notification so that other appointment calendars
                // learn that scheduling exceptions changed.
                AppointmentCalendarCtr.FireScheduleExceptionsChanged();
            }
            teStart.Dispose();
            RefreshAvailability();
        }

        /// <summary>
        /// Forces the day view to rebuild its UI elements and repaint: each child is marked dirty,
        /// rebuilt and invalidated, then the root element is rebuilt, and Refresh paints at once
        /// instead of waiting for the next paint message.
        /// </summary>
        private void RefreshAvailability()
        {
            foreach (Infragistics.Win.UIElement item in this._availabiltyViewerContainer.CurrentCalendarView.DayView.UIElement.ChildElements)
            {
                if (item != null)
                {
                    item.DirtyChildElements(true);
                    item.VerifyChildElements();
                    item.Invalidate(true);
                }
            }
            this._availabiltyViewerContainer.CurrentCalendarView.DayView.UIElement.DirtyChildElements(true);
            this._availabiltyViewerContainer.CurrentCalendarView.DayView.UIElement.VerifyChildElements();

            // UI may need to be refreshed after calender is updated
            this._availabiltyViewerContainer.CurrentCalendarView.DayView.Refresh();
        }

        /// <summary>
        /// Asks once for each exception found for the selected date, and only rows answered Yes are
        /// deleted; No and Cancel both skip just that row and the loop goes on.
        /// </summary>
        private void RemoveModalityExceptionMenuItemClick(object sender, EventArgs e)
        {
            DataRow[] drRows = this._availabiltyViewerContainer.CurrentCalendarView.GetAvailabltyExceptionForSelectedDate();
            List<Datastore.WebReference.Modality.MODALITY_AVAILABLE_EXCEPTIONRow> deleteRows = new List<Datastore.WebReference.Modality.MODALITY_AVAILABLE_EXCEPTIONRow>();
            foreach (Datastore.WebReference.Modality.MODALITY_AVAILABLE_EXCEPTIONRow item in drRows)
            {
                if (MessageBoxCS.Show(string.Format("Are you sure you want to delete the selected Modality Availability Exception?"), "Vue RIS", MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
                {
                    deleteRows.Add(item);
                }
            }
            // When no row was confirmed, nothing is saved or reloaded.
            if (deleteRows.Count <= 0)
                return;
            foreach (Datastore.WebReference.Modality.MODALITY_AVAILABLE_EXCEPTIONRow item in deleteRows)
            {
                // Delete only marks each row as deleted in its own table.
                item.Delete();
            }
            Datastore.WebReference.Modality dsModality = new Datastore.WebReference.Modality();
            Datastore.RISDataStore.getInstance().loadLookupTable(dsModality);
            Datastore.RISDataStore.getInstance().updateLookupTable(dsModality);
            dsModality.Clear();
            Datastore.RISDataStore.getInstance().loadLookupTable(dsModality);
            this._availabiltyViewerContainer.ResetData();
            this._availabiltyViewerContainer.LoadAvailabilityOwners();

        }

        /// <summary>
        /// Opens the screen configured for editing a schedule, for the given SPS id, when the user
        /// is allowed to. The action is looked up in the GUI_ACTION lookup table by the description
        /// held in GUI configuration, and only an exact single match goes on; zero or several
        /// matches do nothing and show no message.
        /// </summary>
        private static void BeforeDisplayAppointmentDialog(decimal spsId)
        {
            ////Check permissions
            string descrGuiActionToDisplay = GUIConfiguration.getInstance().getString("ModalityAvailabilyViewerEditScheduleShellActionDescription");
            GuiScreenDetail dsGui = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable("GuiScreenDetail");
            GuiScreenDetail.GUI_ACTIONRow[] screenRows = (GuiScreenDetail.GUI_ACTIONRow[])dsGui.GUI_ACTION.Select(string.Format("DESCRIPTION = '{0}'", descrGuiActionToDisplay));
            if (screenRows.Length == 1)
            {
                // Check permissions
                string authToCheck = null;
                // AUTHORIZATION_OVERRIDE is used only when it is present and the row is marked as
                // a system row ("Y"); otherwise the plain AUTHORIZATION, if present, is used, and
                // authToCheck stays null when neither applies.
                if (!screenRows[0].IsAUTHORIZATION_OVERRIDENull() && screenRows[0].SYSTEM.Equals("Y"))
                {
                    authToCheck = screenRows[0].AUTHORIZATION_OVERRIDE;
                }
                else if (!screenRows[0].IsAUTHORIZATIONNull())
                {
                    authToCheck = screenRows[0].AUTHORIZATION;
                }
                // Access is granted when the chosen authorization is an empty string or the
                // current user's level for it is FULL; anything else shows the permission message.
                if ((authToCheck != null && string.IsNullOrEmpty(authToCheck)) || AuthorizationManager.GetAuthLevelCurrentUser(authToCheck) == AuthLevelEnum.FULL)
                {
                    var context = new RISContext()
                    {
                        SPSID = decimal.Parse(spsId.ToString()),
                        SiteWorklistKey = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(spsId)
                    };

                    // propagate context if non 0 changeID is found
                    RISShellView.getInstance().CurrentContext = context;

                    // clear caches for modified entries
                    RISDataStore.getInstance().clearSPSListCache();
                    RISDataStore.getInstance().clearSignatureSummaryCache();

                    // then jump to screen after changing context (if changed)
                    var action1 = ShellActionFactory.getAction(
                       "Action=" + screenRows[0].SHELL_ACTION + ";" + UtilMethods.mergeGUIActionsParams(!screenRows[0].IsACTION_PARAMSNull() ? screenRows[0].ACTION_PARAMS : null,
                               !screenRows[0].IsACTION_PARAMS_OVERRIDENull() ? screenRows[0].ACTION_PARAMS_OVERRIDE : null, screenRows[0].SYSTEM));

                    action1.DoAction();
                }
                else
                {
                    MessageBoxCS.Show("You do not have permissions to view this screen.", "Vue RIS", MessageBoxButtons.OK);
                }
            }
        }

        private void ModalityAvailabilityViewerFormClosing(object sender, FormClosingEventArgs e)
        {
            // The day view's creation filter is cleared only when it is an ExceptionIndicatorDay;
            // each link in the chain is null-checked because the view may not have been built.
            if (this._availabiltyViewerContainer != null
                    && this._availabiltyViewerContainer.CurrentCalendarView != null
                    && this._availabiltyViewerContainer.CurrentCalendarView.DayView != null
                    && this._availabiltyViewerContainer.CurrentCalendarView.DayView.CreationFilter != null
                    && this._availabiltyViewerContainer.CurrentCalendarView.DayView.CreationFilter is ExceptionIndicatorDay)
            {
                ((ExceptionIndicatorDay)this._availabiltyViewerContainer.CurrentCalendarView.DayView.CreationFilter).ClearCache();
            }

            // Stops the timer so no reload runs after the form closes.
            this.tmrTimer.Stop();
        }

        /// <summary>
        /// Points the toolstrip at the schedule group now in use and rebuilds its My Views buttons.
        /// The sender decides the source: a toolstrip button means the view type changed, so the
        /// group comes from the current view's last used group; any other sender is taken to be a
        /// list control, such as the group combo box, and its SelectedValue is used.
        /// </summary>
        public void RefreshToolStrip(Object sender, EventArgs e)
        {
            if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: RefreshToolStrip(). Old Modality schedule group key: " + tsMyViewToolStrip.ModalityScheduleGroup);
            // The buttons for the old group are dropped before RefreshMyViewsToolbar builds the
            // ones for the new group.
            tsMyViewToolStrip._groupBtnsViewed.Clear(); //free memory, as we need to create new buttons now
            
            if (!(sender is System.Windows.Forms.ToolStripButton))//if we have clicked on another button, we don't need to enter here
            {
                //if we clicked on the combobox, we get the Key directly from it
                tsMyViewToolStrip.ModalityScheduleGroup = ((System.Windows.Forms.ListControl)sender).SelectedValue.ToString();
                if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: RefreshToolStrip(). There was a change in ComboBox. New Modality schedule group key: " + tsMyViewToolStrip.ModalityScheduleGroup);
                //Refresh the toolstrip
                tsMyViewToolStrip.RefreshMyViewsToolbar();

                //Select the Default MyView! Don't do ResetAll()!, because it will reset the model
                if (_availabiltyViewerContainer.CurrentCalendarViewType == CalendarViewContainer.CalendarViewType.AvailableView)
                {
                    // The default view is focused only in the availability view; the day view
                    // keeps its current view.
                    tsMyViewToolStrip.focusOnDefaultView();
                }
            }
            else
            {
                //It was a button, we get from depending on the current dayview or avaview, the most recent used ModalitySchedGroup to refresh my views
                //We are inside AvailabilityView, we get the InternalLastModSchedUsed
                if (_availabiltyViewerContainer.CurrentCalendarViewType == CalendarViewContainer.CalendarViewType.AvailableView)
                {
                    // The cast matches the view type checked above: AvailableView holds an
                    // AvailabilityViewControl, otherwise a DayViewControl.
                    tsMyViewToolStrip.ModalityScheduleGroup = ((AvailabilityViewControl)_availabiltyViewerContainer.CurrentCalendarView).lastModSchedUsedForCaching.ToString();
                    if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: RefreshToolStrip(). We click on AvailabilityViewControl. New Modality schedule group key: " + tsMyViewToolStrip.ModalityScheduleGroup);
                }
                else//We are inside the DayView, we get the InternalLastModSchedUsed
                {
                    tsMyViewToolStrip.ModalityScheduleGroup = ((DayViewControl)_availabiltyViewerContainer.CurrentCalendarView).lastModSchedUsedForCaching.ToString();
                    if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: RefreshToolStrip().  We click on DayView. New Modality schedule group key: " + tsMyViewToolStrip.ModalityScheduleGroup);
                }

                //Refresh the toolstrip
                tsMyViewToolStrip.RefreshMyViewsToolbar();

                //We don't focus on the default View. it's irritating.
            }

            if (modalityAvailabilityViewerLogger.IsDebugEnabled) modalityAvailabilityViewerLogger.Debug("Method: RefreshToolStrip(). We need to send to method: RefreshMyViewsToolbar to refresh the My views according to the new modality schedule group key");
        }

        /// <summary>
        /// Forwards the selection change to the container, which applies the schedule group to both
        /// of its calendar views.
        /// </summary>
        private void changeModSchedGroupInBoth(Object sender, EventArgs e)
        {
            this._availabiltyViewerContainer.changeModSchedGroupInBoth();
        }

        /// <summary>
        /// Releases the components of the form
        /// </summary>
        /// <param name="disposing"> True when called from Dispose </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // The base Dispose also disposes the child controls, including the container,
            // toolstrip and buttons.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout of the form
        /// </summary>
        private void InitializeComponent()
        {
            this.tsMyViewToolStrip = new MyViewToolStrip();
            this.tmrTimer = new Timer();

            this._availabiltyViewerContainer.SuspendLayout();
            this.SuspendLayout();

            this._availabiltyViewerContainer.BeforeDisplayAppointmentDialogEvent += BeforeDisplayAppointmentDialog;
            this._availabiltyViewerContainer.AddModalityExceptionEvent += AddModalityExceptionMenuItemClick;
            this._availabiltyViewerContainer.AddEditSchedulingExceptionEvent += AddeEditSchedulingExceptionMenuItemClick;
            this._availabiltyViewerContainer.EditModalityExceptionEvent += EditModalityExceptionMenuItemClick;
            this._availabiltyViewerContainer.RemoveModalityExceptionEvent += RemoveModalityExceptionMenuItemClick;

            // 
            // _availabiltyViewerContainer
            // 
            this._availabiltyViewerContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._availabiltyViewerContainer.Location = new System.Drawing.Point(25, 0);
            this._availabiltyViewerContainer.Name = "_availabiltyViewerContainer";
            this._availabiltyViewerContainer.Size = new System.Drawing.Size(798, 439);
            this._availabiltyViewerContainer.TabIndex = 1;

            // 
            // tsMyViewToolstrip
            // 
            this.tsMyViewToolStrip.Dock = DockStyle.Top;
            this._availabiltyViewerContainer.Location = new System.Drawing.Point(0, 0);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(998, 439);
            this.Controls.Add(this._availabiltyViewerContainer);
            this.Controls.Add(this.tsMyViewToolStrip);
            this.Name = "ModalityAvailabilityViewer";
            this.Text = "Modality Availability Viewer";
            
            ////Creates accessible name for testing
            this.AccessibleName = "UI.Scheduling.ModalityAvailabilityViewer.OpenForm";
            
            this.Load += new EventHandler(this.ModalityAvailabilityViewerLoad);
            this.FormClosing += new FormClosingEventHandler(this.ModalityAvailabilityViewerFormClosing);
            this._availabiltyViewerContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
