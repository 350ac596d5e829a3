/*
 * Edits the schedule of an order's existing scheduled procedure steps (SPS rows) through a data
 * window with an appointment calendar, offering Save and Arrive actions. When order data arrives,
 * rows are sorted out: cancelled rows are dropped; rows with performed procedure step (PPS) data,
 * rows whose status cannot move to scheduled, and rows whose site worklist another user has locked
 * are collected and reported in one dialog; the answer decides whether to close, reschedule or
 * hide them. Hidden rows are taken out of the datasets without pending deletions and kept in a
 * "RowsRemoved" extended property. That property is put back just before commit and the rows are
 * removed again after the web service call. Save and Arrive are enabled only while every live SPS
 * row has a modality and calendar validation is idle.
 */
using System;
using System.Data;

using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.UltraWinDock;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	/// <summary>
	/// Form for editing the schedule of the studies of an order.
	/// </summary>


	public class ContextAwareEditSchduleByOrder : ContextAwareForm
	{
		public static readonly string FactoryIdentifier = "ScheduleByOrder";
		/// <summary>
		/// Text shown when the procedure code picker reports a lookup change; both the picker
		/// handler and Activated display it.
		/// </summary>
		private string mstrNotifySchedulerMsg = "A change was made to the calendar, you may need to re-open this scheduling session to see these changes";
		/// <summary>
		/// Set once the notice has been shown and never cleared afterwards, so each form instance
		/// shows the notice at most once.
		/// </summary>
		private bool mAlreadyNotifiedSchedulerOnChange = false;
		/// <summary>
		/// Set on every picker notification and cleared when the notice is shown. If the form was
		/// not the active tab at the time, Activated finds it still set and shows the notice then.
		/// </summary>
		private bool mNeedToNotifyScheduleOnChange = false;
		/// <summary>
		/// Added on Load as the second extra save argument of Arrive1, so it must be set before the
		/// form loads to take effect.
		/// </summary>
		public bool ArriveonArriveClick = true;

		public ContextAwareEditSchduleByOrder()
		{
			// Creates ok1, Arrive1, the data window container and the state panel that the lines
			// below configure, so it must come first.
			InitializeComponent();

			//this call for procdue code picker ctrl should be done as 
			//early as possible during starting edit schedule session, to avoud potential error
			Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker.ProcedureCodePickerCtr.ReloadLookupsIfNeeded();
			// Subscribes to a static event, which keeps this form reachable from the picker class;
			// Dispose removes the handler.
			Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker.ProcedureCodePickerCtr.OnNotifyScheduler += new EventHandler(ProcedureCodePickerCtr_OnNotifyScheduler);

			// In the designer, the rest of the setup is skipped: button helpers, event wiring and
			// layout names.
			if (r2Common.Utils.DesignTime.Check) return;
			Logger.Log(100572m, "Loading Started:" + System.DateTime.Now.TimeOfDay);
			
			Logger.Log(100572m, "Loading Finished:" + System.DateTime.Now.TimeOfDay);
			// The navigation bar is hidden and the scheduling tag and layout name are used for
			// this form.
			mShowNavBar = false;
      NavBarTag = "Scheduling";
		  mLayoutName = "Scheduling";

            // Both helpers are attached to Arrive1 only; ok1 gets the print-letters helper
            // instead.
            new Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers.CloseOnAction(Arrive1);
            new Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers.Busy(Arrive1);
		    // Both action buttons start disabled until dataWindowContainer1_DataChanged finds that
		    // every SPS row has a modality and no validation is running.
		    Arrive1.Enabled = false;
		    ok1.Enabled = false;
		    new Base.ButtonHelpers.PrintLettersHelper( ok1);
            // ok1 and Arrive1 share one PostAction handler, so either successful action raises the
            // calendar's schedule-changed notification.
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(ok1, "PostAction", new EventHandler(ok1_PostAction));
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(Arrive1, "PostAction", new EventHandler(ok1_PostAction));
            if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\Files\\schedulingPatientHistoryDefaultView" + ".dat"))
            {
            }
            mPatientHistoryControl.HideExtraBands = true;
            this.Load += new System.EventHandler(this.ContextAwareScheduleByOrder_Load);
            // Runs before any commit, together with the row-restoring handler that RemoveRow may
            // add later.
            this.BeforeDataCommitted += DoAutoReportTogetherLinking;
            // After a commit, the form's data-lock flag is switched so closing no longer treats
            // the lock as open.
            DataCommitted += ContextAwareEditSchduleByOrder_DataCommitted;
		    Activated += ContextAwareEditSchduleByOrder_Activated;
            // Both size handlers apply the same rule so the state panel follows either the form or
            // the label resizing.
            this.SizeChanged += ContextAwareEditSchduleByOrder_SizeChanged;
            schedulingStateLabel.SizeChanged += SchedulingStateLabel_SizeChanged;
        }

        /// <summary>
        /// Keeps scheduleStatePanel 5 pixels wider than its label. In right-to-left layout it also
        /// pins the panel to the right edge of pnlBottomButtons: a 120-pixel label gives a
        /// 125-pixel panel, and with pnlBottomButtons 834 wide it is placed at x = 709.
        /// </summary>
        private void SchedulingStateLabel_SizeChanged(object sender, EventArgs e)
        {
            scheduleStatePanel.Size = new System.Drawing.Size(schedulingStateLabel.Width + 5, scheduleStatePanel.Height);
            if (this.RightToLeft == RightToLeft.Yes)
            {
                scheduleStatePanel.Location = new System.Drawing.Point(this.pnlBottomButtons.Width - scheduleStatePanel.Width, 0);
            }
        }

        /// <summary>
        /// Repeats the label sizing rule on form resize, because the width of pnlBottomButtons, and
        /// therefore the right-to-left position, changes with the form.
        /// </summary>
        private void ContextAwareEditSchduleByOrder_SizeChanged(object sender, EventArgs e)
        {
            scheduleStatePanel.Size = new System.Drawing.Size(schedulingStateLabel.Width + 5, scheduleStatePanel.Height);
            if (this.RightToLeft == RightToLeft.Yes)
            {
                scheduleStatePanel.Location = new System.Drawing.Point(this.pnlBottomButtons.Width - scheduleStatePanel.Width, 0);
            }
        }

        /// <summary>
        /// Makes the bottom dock pane one pixel taller than the button flow panel (31 + 1 = 32 with
        /// the designer sizes). It then moves the state panel and the buttons into
        /// pnlBottomButtons, which takes the state panel out of pnlForPatientHistory where the
        /// designer put it. The buttons dock to the opposite side from the state text.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size = new System.Drawing.Size(this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size.Width, this.flowLayoutPanel1.Height + 1);
            this.pnlBottomButtons.Controls.Add(this.scheduleStatePanel);
            this.pnlBottomButtons.Controls.Add(this.flowLayoutPanel1);
            if (this.RightToLeft == RightToLeft.Yes)
            {
                // In right-to-left layout the buttons dock left and the label returns to its
                // designer offset inside the state panel; the panel's right-edge position is set
                // by the size handlers.
                schedulingStateLabel.Location = new System.Drawing.Point(3, 11);
                flowLayoutPanel1.Dock = DockStyle.Left;
            }
            else
            {
                flowLayoutPanel1.Dock = DockStyle.Right;
                this.scheduleStatePanel.Location = new System.Drawing.Point(0, 0);
            }
        }

        /// <summary>
        /// The picker event may be raised off the UI thread, so the work goes through
        /// ShowNotifyMessageBox, which marshals itself.
        /// </summary>
        private void ProcedureCodePickerCtr_OnNotifyScheduler(object sender, EventArgs e)
        {
            ShowNotifyMessageBox(this, mstrNotifySchedulerMsg);
        }
 
        /// <summary>
        /// Signature matching ShowNotifyMessageBox so the method can re-invoke itself on the UI
        /// thread.
        /// </summary>
        delegate void OwnerArgReturningVoidDelegate(ContextAwareForm owner, string sMessage);

        /// <summary>
        /// Show a msg with "OK" button, if needed
        /// </summary>
        /// <param name="owner"></param>
        void ShowNotifyMessageBox(ContextAwareForm owner, string sMessage)
        {
            // Calls from another thread are sent to the UI thread with a blocking Invoke, so the
            // flag changes and the message box happen only on the UI thread.
            if (this.InvokeRequired)
            {
                var t = new OwnerArgReturningVoidDelegate(ShowNotifyMessageBox);
                this.Invoke(t, new object[] { owner, sMessage });
            }
            else
            {
                // The pending flag is set before the configuration and active-tab checks. A notice
                // that cannot be shown now stays pending for Activated, which also needs the
                // configuration switch.
                mNeedToNotifyScheduleOnChange = true;
                if (GUIConfiguration.getInstance().NotifySchedulerOnCriticalLookupChanges)
                {    // Only applies when configured
                    if ( !mAlreadyNotifiedSchedulerOnChange )  // Only more this once if user change a lot on GUI
                    {
                        // mNeedToNotifyScheduleOnChange is always true at this point because it
                        // was just set; in practice only the active-tab test decides.
                        if ( mNeedToNotifyScheduleOnChange && (RISShellView.getInstance().getActiveTabPage().Equals( this )))   // Only applies to active EditScheduling Window.
                        {
                            MessageBoxCS.Show(owner, mstrNotifySchedulerMsg);
                            mAlreadyNotifiedSchedulerOnChange = true;
                            mNeedToNotifyScheduleOnChange = false;
                        }
                    }
                }
            }
        }

        private void ContextAwareEditSchduleByOrder_DataCommitted(object sender, EventArgs e)
        {
            // The flag stays set for the rest of this form instance; nothing in this class clears
            // it.
            IgnoreDataLockOnFormClose = true;
        }
        
        #region -- Autonewform2 --

        private void DoAutoReportTogetherLinking(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Handles PostAction for both ok1 and Arrive1 so other calendar views refresh after either
        /// action.
        /// </summary>
        private void ok1_PostAction(object sender, EventArgs e)
        {
            Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr.FireScheduleChanged();
        }

        #endregion

        /// <summary>
        /// Working copy of the order data, taken from CurrentContext.DSC on the first DataChanged.
        /// BeforeDataCommitted, AfterWSCall, Activated and both PreAction handlers read it. Dispose
        /// sets it to null, and AfterWSCall treats that as the signal to unsubscribe.
        /// </summary>
        Datastore.WebReference.DataSetContainer mDsc = null;
        /// <summary>
        /// This list object is also stored in the spsDetail extended property
        /// "ListOfSPSIDsThatHavePPS", so later additions show up there. Every ID still in the list
        /// when OnDataRetrieved finishes filtering is removed from the edit.
        /// </summary>
        private List<decimal> SpsIdsWithPPS = null;
        /// <summary>
        /// Output of LoadResourceBookingSummaryAndUpdateModalitySignature in OnDataRetrieved;
        /// Activated passes it back when reloading booking summaries.
        /// </summary>
        private List<decimal> originalPersonKeys = null;

        

        //if we remove SPS in d.w. we have to nicely answer to datastore, which reloads data from DB and asks us if user made slightest changes

        private void ContextAwareScheduleByOrder_Load(object sender, EventArgs e)
        {
            // Only the first AppointmentCalendarCtr found inside the data window is configured;
            // the loop breaks after it.
            Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr calendar = null;
            List<Control> controlsCollection =  Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(dataWindowContainer1).Cast<Control>().ToList();
            foreach (Control control in controlsCollection)
            {
                if( control is Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr )
                {
                    calendar = (Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr)control;

                    // Each mArgs flag is true only when the key is present and its value
                    // lowercases to "true"; a missing key or any other text gives false.
                    bool hideCalendar = mArgs.ContainsKey("HideCalendar") && mArgs["HideCalendar"].ToLower() == "true";
                    calendar.HideCalendar = hideCalendar;
                    calendar.ForceScheduled = mArgs.ContainsKey("ForceScheduled") && mArgs["ForceScheduled"].ToLower() == "true";
                    calendar.AllowBookingInCloseTimeForWalkin = mArgs.ContainsKey("AllowBookingInCloseTimeForWalkin") && mArgs["AllowBookingInCloseTimeForWalkin"].ToLower() == "true";

                    // Resets the calendar's action-driven state after the three flags are applied.
                    calendar.ResetGUIActionDrivenParameters();
                    // The calendar's validation start and end events drive the enabled state of
                    // Save and Arrive through the two aptCtr handlers.
                    Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(calendar, "OnValidationThreadStarted", new EventHandler(this.aptCtr_OnValidationThreadStarted));
                    Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(calendar, "OnValidationThreadsEnded", new EventHandler(this.aptCtr_OnValidationThreadsEnded));

                    // BuildShortcutsDictionary reads this entry back to merge the calendar's own
                    // shortcuts, so it must be registered before that call.
                    this.cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.AppointmentCal] = calendar;
                    break;
                }
            }

            // The extra arguments are rebuilt on every Load as [walk-in closed-time flag,
            // ArriveonArriveClick], replacing the values loaded from designer resources.
            this.Arrive1.ExtraSaveArgs.Clear();
            this.Arrive1.ExtraSaveArgs.Add( mArgs.ContainsKey("AllowBookingInCloseTimeForWalkin") && mArgs["AllowBookingInCloseTimeForWalkin"].ToLower() == "true" );
            this.Arrive1.ExtraSaveArgs.Add(this.ArriveonArriveClick);
            // With walk-ins allowed in closed hours, Save calls the same web method as Arrive,
            // with true in the first slot and false where Arrive passes ArriveonArriveClick.
            // Otherwise Save keeps the designer method "studyScheduled2".
            if (mArgs.ContainsKey("AllowBookingInCloseTimeForWalkin") && mArgs["AllowBookingInCloseTimeForWalkin"].ToLower() == "true")
            {
                this.ok1.WebServiceMethod = "studyScheduledNow2";
                this.ok1.ExtraSaveArgs.Clear();
                this.ok1.ExtraSaveArgs.Add(true);
                this.ok1.ExtraSaveArgs.Add(false);
            }

            BuildShortcutsDictionary();

            // The label is handed to the scheduling state before SetSchedulingStateLabel writes
            // into it. AutoSize makes text changes raise SizeChanged, which resizes the state
            // panel.
            SchedulingSettingsState.SchedulingStateLabel = schedulingStateLabel;
            schedulingStateLabel.AutoSize = true;
            SchedulingSettingsState.SetSchedulingStateLabel();

            if (this.RightToLeft == RightToLeft.Yes)
            {
                scheduleStatePanel.Location = new System.Drawing.Point(this.pnlBottomButtons.Width - scheduleStatePanel.Width, 0);
            }

        }

        /// <summary>
        /// Maps shortcut actions to the controls that handle them. The calendar's own shortcut map
        /// is copied in last, so its entries overwrite any form entry with the same key.
        /// </summary>
        private void BuildShortcutsDictionary()
        {
            // Looked up by name inside the data window and bound to the Select shortcut below.
            Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodeEdit procedureCodeCtr = (Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodeEdit)Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.FindControlByName("ProcedureCodeEdit1", this.dataWindowContainer1);

            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.DataWindow] = dataWindowContainer1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.SelectLeftPane] = dataWindowContainer1;

            
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.SelectProtocolDates] = this.mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.SelectProtocolName] = this.mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.SelectPreparedForOrderDetails] = this.mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.SelectPreparedForSeriesDetails] = this.mPatientHistoryControl;
            
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.OrderInfo] = this.ultraDockManager1;
            
      
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Select ] = procedureCodeCtr;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Arrive] = this.Arrive1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Cancel] = this.cancel1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Save] = this.ok1;
            
            // If Load registered no calendar, or the entry is not a calendar, the exception is
            // swallowed and only the form's own shortcuts remain.
            try
            {
               Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr acalendar = (Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr)(cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.AppointmentCal]);

               Dictionary<Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction, object> calendarshortcutsDic = acalendar.calendarShorcutsDictionary;
                foreach (KeyValuePair<Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction, object> item in calendarshortcutsDic)
                {
                    cafShorcutsDictionary[item.Key] = item.Value;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disables both actions while the calendar validates, except after an action button has
        /// already been clicked.
        /// </summary>
        void aptCtr_OnValidationThreadStarted(object sender, EventArgs e)
        {
            if (IsActionButtonClicked)
                return;
            ok1.Enabled = false;
            Arrive1.Enabled = false;
        }

        /// <summary>
        /// When validation ends, the button state is recomputed through the DataChanged logic with
        /// null arguments.
        /// </summary>
        void aptCtr_OnValidationThreadsEnded(object sender, EventArgs e)
        {
            if (IsActionButtonClicked)
                return;
            dataWindowContainer1_DataChanged(null, null);
        }      

        /// <summary>
        /// DataChanged
        /// - Check Data State
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void dataWindowContainer1_DataChanged(object sender, EventArgs e)
        {
            // On the first call, or while the copy has no SPS detail, mDsc is bound to the context
            // data and the grid's current values are written into it without validation.
            if (this.mDsc == null || this.mDsc.spsDetail == null)
            {
                this.mDsc = CurrentContext.DSC;
                this.dataWindowContainer1.SaveNoValidation(this.mDsc);  
            }
            

            bool bFlag = false;
            
            // With no order detail, the buttons are left in their current state.
            if (mDsc.orderDetail == null)
                return;

            // A missing SPS detail is built from the order's ordered procedure items so the
            // modality check has rows to test.
            if (mDsc.spsDetail == null)
                mDsc.spsDetail = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.DataTableHelper.ConvertOrderedProcedureItemsToSPSDetail(mDsc.orderDetail, mDsc.protocolDetail);

            // Enables the buttons only if at least one row is not deleted and every such row has a
            // MODALITY_KEY. Rows with modalities [5, deleted, null] stop at the third row with
            // false. If every row is deleted the flag stays false.
            for (int i = 0; i < mDsc.spsDetail.SPS.Rows.Count; i++)
            {
                if ((mDsc.spsDetail.SPS.Rows[i]).RowState == DataRowState.Deleted)
                    continue;
                
                Datastore.WebReference.SPSDetail.SPSRow spsRow = (Datastore.WebReference.SPSDetail.SPSRow)mDsc.spsDetail.SPS.Rows[i];

                if (spsRow.IsMODALITY_KEYNull())
                {
                    bFlag = false;
                    break;
                }


                bFlag = true;
            }
            // Even with complete rows, the buttons stay off while calendar validation threads are
            // running.
            bFlag = bFlag && CheckValidationThreadsAreNotRunning( );

            ok1.Enabled = bFlag;
            Arrive1.Enabled = bFlag;
        }


        #region OnDataRetrieved

        public override void getData()
        {
            // The SPS list and signature summary caches are cleared only when the form was opened
            // from a worklist row.
            if (CurrentContext.WorklistRow != null)
            {
                RISDataStore.getInstance().clearSPSListCache();
                RISDataStore.getInstance().clearSignatureSummaryCache();
            }
            Logger.Log(100573m);
            // Subscribed before base.getData so the handler runs for this retrieval; the handler
            // unsubscribes itself on entry.
            OnDataRetrieved += ContextAwareEditSchduleByOrder_OnDataRetrieved;
            base.getData();
            
			// The title pattern goes through translation before the patient identifier is
			// inserted.
			string formatString = GUIIntercept.ApplyTranslation( "Schedule Order: {0}" );
            this.Text = String.Format(formatString, CurrentContext.PatientIdentifier);

            //must be added here cause in DW ok displayer is actually OkDisplayer2 which is derived from OkDisplayer - it overrides everything in its parent so we can not make any post
            //changes after  default initializations - as with Cancel button for example; the only point to intercept OkDisplayer2 initialization is at getData
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(dataWindowContainer1, "DataChanged", new EventHandler(dataWindowContainer1_DataChanged));
        }

        private void ContextAwareEditSchduleByOrder_OnDataRetrieved(object sender, EventArgs e)
        {
            // Start time for the elapsed-milliseconds figure logged in the finally block, which
            // also runs on the early returns below.
            long tick = Environment.TickCount;
            if (ContextAwareForm.perfLogger.IsInfoEnabled)
            {
                ContextAwareForm.perfLogger.Info(string.Format("OnDataRetrieved started for {0},0", RISName));
            }
            try
            {
                // Removed first so a later retrieval does not run this filtering again unless
                // getData subscribes anew.
                this.OnDataRetrieved -= ContextAwareEditSchduleByOrder_OnDataRetrieved;
                if (CurrentContext.DSC.spsDetail != null)
                {
                    // Rows in a configured cancelled status are taken out of the edit. Select
                    // returns an array, so removing rows during the loop does not disturb the
                    // iteration.
                    foreach (Datastore.WebReference.SPSDetail.SPSRow spsrow in CurrentContext.DSC.spsDetail.SPS.Select())
                    {
                        List<string> statusKeysNotToReschedule = GUIConfiguration.getInstance().CancelledStatusKeys;
                        if (statusKeysNotToReschedule.Contains(spsrow.STATUS_KEY.ToString()))
                        {
                            RemoveSPS(spsrow.SPS_ID);
                        }
                    }
                    // Becomes true when any requested procedure carries a STUDY_SERIES_KEY. It is
                    // only checked when PPS rows exist, and it adds the warning that series rules
                    // will not be checked.
                    bool bUndoRemove;
                    bUndoRemove = false;
                    //Model the selected SPS rows that contain PPS
                    List<decimal> spsidslistWithPPS = new List<decimal>();
                    //Model the selected SPS rows that contain PPS, which are duplicated
                    Dictionary<decimal, decimal> ppsKeysGreaterthan1 = new Dictionary<decimal, decimal>();
                    //Model the rows that contain PPS and that are scheduled
                    List<decimal> spsIdsWithPPSAndScheduled = new List<decimal>();
                    //Model the rows that contain PPS without Dictation or Report
                    List<decimal> spsIdsWithPPSButWithoutDictOrReport = new List<decimal>();
                    // SPS IDs whose SPS or PPS status cannot move to the scheduled status, filled
                    // by GetUnscheduleableStudiesbyStatus.
                    List<decimal> SpsIdsWithInvalidReScheduleStatus = new List<decimal>();
                    //Gets the Rescheduling Level Schema
                    SystemConfiguration.ReschedulePPSStudiesLevel thisSchemaLevel = GUIConfiguration.getInstance().ReschedulePPSStudies;
                    // The PPS classification runs only when PPS rows exist; otherwise only the
                    // status and lock checks below apply.
                    if (CurrentContext.DSC.ppsDetail != null && CurrentContext.DSC.ppsDetail.PPS.Rows.Count > 0)
                    {
                        // PPS must be > 1 for a duplicated SPS -> PPS - otherwise - SPS host multiple PPS - i.e - MPPS case
                        foreach (Datastore.WebReference.SPSDetail.SPS_X_PPSRow sXpRow in CurrentContext.DSC.spsDetail.SPS_X_PPS.Select())
                        {
                            // An existing list in the dataset is reused, so IDs add to what the
                            // dataset already carries; the first pass creates and stores a new
                            // list.
                            if (!CurrentContext.DSC.spsDetail.ExtendedProperties.ContainsKey("ListOfSPSIDsThatHavePPS"))
                            {
                                SpsIdsWithPPS = new List<decimal>();
                                CurrentContext.DSC.spsDetail.ExtendedProperties["ListOfSPSIDsThatHavePPS"] = SpsIdsWithPPS;
                            }
                            else
                            {
                                SpsIdsWithPPS = (List<decimal>)CurrentContext.DSC.spsDetail.ExtendedProperties["ListOfSPSIDsThatHavePPS"];
                            }
                            // Counts how many SPS links each PPS_KEY has. If PPS 7 links SPS 1 and
                            // 2 and PPS 9 links SPS 3, the counts are 7→2 and 9→1.
                            if (ppsKeysGreaterthan1.ContainsKey(sXpRow.PPS_KEY))
                                ppsKeysGreaterthan1[sXpRow.PPS_KEY]++;
                            else
                                ppsKeysGreaterthan1.Add(sXpRow.PPS_KEY, 1);

                            // The local list feeds the dialog text; the shared list decides which
                            // rows are removed at the end.
                            spsidslistWithPPS.Add(sXpRow.SPS_ID);
                            SpsIdsWithPPS.Add(sXpRow.SPS_ID);
                        }

                        // Unless the level is DoNotReschedule, each PPS linked to a single SPS and
                        // having neither dictation nor report marks that SPS as reschedulable. In
                        // the example above, SPS 3 qualifies if PPS 9 has no report, and PPS 7 is
                        // skipped. The lookups assume a PPS row and a PPS link exist for each key.
                        if (!(thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DoNotReschedule))
                        {
                            foreach (decimal key in ppsKeysGreaterthan1.Keys)
                            {
                                if (ppsKeysGreaterthan1[key] <= 1)
                                {
                                    // Retrieve the PPS row
                                    Datastore.WebReference.PPSDetail.PPSRow dr = (Datastore.WebReference.PPSDetail.PPSRow)CurrentContext.DSC.ppsDetail.PPS.Select(CurrentContext.DSC.ppsDetail.PPS.PPS_KEYColumn.ColumnName + " = " + key)[0];
                                    if (dr.IsDICTATION_KEYNull() && dr.IsREPORT_KEYNull())
                                    {
                                        // Dict or Report is null so this is a duplicate PPS
                                        // Retrieve the SPS that refers to the PPS
                                        Datastore.WebReference.PPSDetail.SPS_X_PPSRow spsXppsRow = (Datastore.WebReference.PPSDetail.SPS_X_PPSRow)CurrentContext.DSC.ppsDetail.SPS_X_PPS.Select(CurrentContext.DSC.ppsDetail.SPS_X_PPS.PPS_KEYColumn.ColumnName + " = " + key)[0];
                                        spsIdsWithPPSButWithoutDictOrReport.Add(spsXppsRow.SPS_ID);
                                    }
                                }
                            }
                        }
                        // No rows on SPSs - it would be odd becasue this function uses one of the SPSs to retrieve the PPS
                        if (CurrentContext.DSC.spsDetail.SPS.Select().Length == 0)
                        {
                            this.Close();
                            MessageBoxCS.Show("Can not edit this scheduled appointment.  It has already been completed", "Unable To Edit");
                            return;
                        }
                        // A single requested procedure with a series key is enough to set the
                        // flag.
                        foreach (Datastore.WebReference.SPSDetail.REQUESTED_PROCEDURERow reqproc_row in CurrentContext.DSC.spsDetail.REQUESTED_PROCEDURE.Select())
                        {
                            if (!reqproc_row.IsSTUDY_SERIES_KEYNull())
                            {
                                bUndoRemove = true;
                                break;
                            }
                        }
                    }
                    // Retrieves the rows that are in a non-valid reschedule Status
                    GetUnscheduleableStudiesbyStatus(ref SpsIdsWithInvalidReScheduleStatus, SpsIdsWithPPS);

                    // Once classification is done, the PPS detail is dropped from the context
                    // data.
                    if (CurrentContext.DSC.ppsDetail != null && CurrentContext.DSC.ppsDetail.PPS.Rows.Count > 0)
                    {
                        CurrentContext.DSC.ppsDetail = null;
                    }

                    // Tries to lock the site worklist of every other SPS row. The form's own exam
                    // is skipped, as are rows with a non-zero LINKED_ID, which go with the row
                    // they are linked to.
                    List<decimal> spsIdsWhoAreLocked = new List<decimal>();
                    List<Velneto.LandeTor.UI.Main_Components.DataLocking.GUILockManager> editLockManagers = new List<Velneto.LandeTor.UI.Main_Components.DataLocking.GUILockManager>();
                    foreach (Datastore.WebReference.SPSDetail.SPSRow spsRow in CurrentContext.DSC.spsDetail.SPS.Select())
                    {
                        // Main exam is not affected
                        if (CurrentContext.SPSID != spsRow.SPS_ID)
                        {
                            //linked will be associated with so we do not need to over lock it as a separate row
                            if (!spsRow.IsLINKED_IDNull() && spsRow.LINKED_ID != 0)
                            {
                                continue;
                            }

                            // Get worklistKey of site associated with SPS
                            decimal siteWorklistKey = RISDataStore.getInstance().getSiteWorklistKeyFromSPSID(spsRow.SPS_ID);
                            // A successful lock is wrapped in a lock manager owned by this form.
                            // The Cancel path releases every manager in editLockManagers.
                            Datastore.WebReference.LockResult lockResult = RISDataStore.getInstance().LockWLData(siteWorklistKey, -1);
                            if (  lockResult.WasLockObtained == true)
                            {
                                // This is checked before the new manager is created. If another
                                // GUI manager already held the key, the new manager is released
                                // and disposed at once.
                                bool bRightAway =  Velneto.LandeTor.UI.Main_Components.DataLocking.GUILockManager.DoesAnyGUIManagerHaveTheLock(lockResult.MostSpecificKey);
                                Velneto.LandeTor.UI.Main_Components.DataLocking.GUILockManager lockMgr = new Velneto.LandeTor.UI.Main_Components.DataLocking.GUILockManager(siteWorklistKey, this, lockResult.MostSpecificKey, true);
                                editLockManagers.Add(lockMgr);
                                if (bRightAway == true)
                                {
                                    lockMgr.ReleaseLock();
                                    lockMgr.Dispose();
                                }
                            }
                            else
                            {
                                // A row held by another user is listed as locked and added to the
                                // shared list so it is removed from the edit. It is also dropped
                                // from the reschedulable list.
                                if (SpsIdsWithPPS == null)
                                    SpsIdsWithPPS = new List<decimal>();
                                spsIdsWhoAreLocked.Add(spsRow.SPS_ID);
                                SpsIdsWithPPS.Add(spsRow.SPS_ID);
                                if (spsIdsWithPPSButWithoutDictOrReport.Contains(spsRow.SPS_ID))
                                {
                                    spsIdsWithPPSButWithoutDictOrReport.Remove(spsRow.SPS_ID);
                                }
                            }
                        }
                    }

                    if (SpsIdsWithPPS == null)
                        SpsIdsWithPPS = new List<decimal>();

                    //Remove the selected endings if they are contained in the rows that contain PPS only
                    if (spsidslistWithPPS.Count > 0)
                    {
                        if (spsIdsWithPPSButWithoutDictOrReport.Count > 0)
                        {

                            foreach (decimal spsId in SpsIdsWithInvalidReScheduleStatus)
                            {
                                if (spsIdsWithPPSButWithoutDictOrReport.Contains(spsId))
                                {
                                    spsIdsWithPPSButWithoutDictOrReport.Remove(spsId);
                                }
                            }

                            //Remove the rows that contain PPS without Dictation or Report if the Reschedule level schema is 'NoPPSRowsCanBeRescheduled'
                            if (!(thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DoNotReschedule))
                            {
                                foreach (decimal spsId in spsIdsWithPPSButWithoutDictOrReport)
                                {
                                    if (spsidslistWithPPS.Contains(spsId))
                                    {
                                        spsidslistWithPPS.Remove(spsId);
                                    }
                                }
                            }
                        }

                        foreach (decimal spsId in SpsIdsWithInvalidReScheduleStatus)
                        {
                            if (spsidslistWithPPS.Contains(spsId))
                            {
                                spsidslistWithPPS.Remove(spsId);
                            }
                        }
                    }

                    // Nothing is shown or removed unless some row has PPS data, is locked, is
                    // reschedulable, or has an invalid status.
                    if (SpsIdsWithPPS.Count > 0 || spsIdsWithPPSButWithoutDictOrReport.Count > 0 || SpsIdsWithInvalidReScheduleStatus.Count > 0)
                    {
                        // SPS row with PPS and all other SPS row are lock to all other users
                        if (spsIdsWhoAreLocked.Count > 0 || spsidslistWithPPS.Count > 0 || (thisSchemaLevel != SystemConfiguration.ReschedulePPSStudiesLevel.DoNotDelete && spsIdsWithPPSButWithoutDictOrReport.Count > 0) || SpsIdsWithInvalidReScheduleStatus.Count > 0)
                        {
                            // Estimates how many rows remain editable by subtracting each category
                            // from the SPS count. With 5 rows, 2 blocked, 1 locked, 1
                            // reschedulable (level not DoNotDelete) and 0 invalid, the result is
                            // 1, so the "remaining studies" questions are used.
                            decimal totalSpsCount = CurrentContext.DSC.spsDetail.SPS.Count;
                            if (spsidslistWithPPS != null)
                                totalSpsCount = totalSpsCount - spsidslistWithPPS.Count;
                            if (spsIdsWhoAreLocked != null)
                                totalSpsCount = totalSpsCount - spsIdsWhoAreLocked.Count;
                            if (spsIdsWithPPSButWithoutDictOrReport != null && thisSchemaLevel != SystemConfiguration.ReschedulePPSStudiesLevel.DoNotDelete)
                                totalSpsCount = totalSpsCount - spsIdsWithPPSButWithoutDictOrReport.Count;
                            if (SpsIdsWithInvalidReScheduleStatus != null)
                                totalSpsCount = totalSpsCount - SpsIdsWithInvalidReScheduleStatus.Count;


                            // Builds one message with a heading and the descriptions for each
                            // non-empty category, followed by a question chosen below.
                            string strMsg = "";
                            //Show the User the rows which Declined the scheduling 
                            if (spsIdsWhoAreLocked.Count > 0)
                            {
                                strMsg = strMsg + (GUIIntercept.ApplyTranslation("Another user is currently editing:") + "\r\n");
                                foreach (decimal spsId in spsIdsWhoAreLocked)
                                {
                                    string desc = getSPSDesc(spsId);
                                    strMsg = strMsg + ("   " + desc + "\r\n");
                                }
                                strMsg += "\r\n";
                            }

                            if (SpsIdsWithInvalidReScheduleStatus.Count > 0)
                            {
                                strMsg = strMsg + (GUIIntercept.ApplyTranslation("Exam that is not in a valid status to be rescheduled:") + "\r\n");
                                foreach (decimal spsId in SpsIdsWithInvalidReScheduleStatus)
                                {
                                    string desc = getSPSDesc(spsId);
                                    strMsg = strMsg + ("   " + desc + "\r\n");
                                }
                                strMsg += "\r\n";
                            }

                            // Under DisplayPPSRowsAndAlsoOfferToReschedule or DoNotDelete, blocked
                            // rows are described as started with a report, dictation or
                            // association; other levels describe them as having PPS information.
                            if (thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DisplayPPSRowsAndAlsoOfferToReschedule || thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DoNotDelete)
                            {
                                if (spsidslistWithPPS.Count > 0)
                                {
                                    strMsg = strMsg + (GUIIntercept.ApplyTranslation("Exam has already started and contains a Report, Dictation or has an Association:") + "\r\n");
                                    foreach (decimal spsId in spsidslistWithPPS)
                                    {
                                        string desc = getSPSDesc(spsId);
                                        strMsg = strMsg + ("   " + desc + "\r\n");
                                    }
                                    strMsg += "\r\n";
                                }
                            }
                            else
                            {
                                //Show the User the rows with PPS
                                if (spsidslistWithPPS.Count > 0)
                                {
                                    strMsg = strMsg + (GUIIntercept.ApplyTranslation("Exam that contain Performed Procedure Step Information and cannot be reschedule:") + "\r\n");
                                    foreach (decimal spsId in spsidslistWithPPS)
                                    {
                                        string desc = getSPSDesc(spsId);
                                        strMsg = strMsg + ("   " + desc + "\r\n");
                                    }
                                    strMsg += "\r\n";
                                }
                            }

                            // Only this level lists the reschedulable rows. It also states whether
                            // rescheduling returns them to scheduled status, following
                            // ScheduledStatusOnReschedule.
                            if (thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DisplayPPSRowsAndAlsoOfferToReschedule)
                            {
                                //Show the User the rows with PPS but witout Report or Dictation
                                if (spsIdsWithPPSButWithoutDictOrReport.Count > 0)
                                {
                                    strMsg = strMsg + (GUIIntercept.ApplyTranslation("Exams that contain Performed Procedure Step information but can be rescheduled:") + "\r\n");
                                    foreach (decimal spsId in spsIdsWithPPSButWithoutDictOrReport)
                                    {
                                        string desc = getSPSDesc(spsId);
                                        strMsg = strMsg + ("   " + desc + "\r\n");
                                    }
                                    if (GUIConfiguration.getInstance().ScheduledStatusOnReschedule)
                                    {
                                        strMsg = strMsg + ("\r\n" + GUIIntercept.ApplyTranslation("Rescheduling any studies that have Performed Procedure Step Information will put them back to scheduled status."));
                                    }
                                    else
                                    {
                                        strMsg = strMsg + ("\r\n" + GUIIntercept.ApplyTranslation("Rescheduling any studies that have Performed Procedure Step Information will not change the status."));
                                    }
                                }
                            }

                            // The question and buttons depend on bUndoRemove, on whether
                            // reschedulable rows exist, on the level, and on whether any rows
                            // remain editable. YesNoCancel offers all studies, studies without PPS
                            // only, or cancel.
                            DialogResult dr = DialogResult.Cancel;
                            MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel;
                            if (bUndoRemove)
                            {
                                //Modify the message according to the current schema
                                if (spsIdsWithPPSButWithoutDictOrReport.Count > 0)
                                {
                                    strMsg += "\r\n" + GUIIntercept.ApplyTranslation("Any scheduling changes will not be validated against series rules.");
                                    if (thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DisplayPPSRowsAndAlsoOfferToReschedule)
                                    {
                                        if (totalSpsCount > 0)
                                        {
                                            strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to edit the schedule of all studies, only edit the studies that do not contain Performed Procedure Step Information, or cancel the edit schedule?"));
                                            buttons = MessageBoxButtons.YesNoCancel;
                                        }
                                        else
                                        {
                                            strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to edit the schedule of the studies?"));
                                            buttons = MessageBoxButtons.OKCancel;
                                        }
                                    }
                                    else
                                    {
                                        if (totalSpsCount > 0)
                                        {
                                            strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to edit the remaining studies?"));
                                            buttons = MessageBoxButtons.YesNo;
                                        }
                                        else
                                        {
                                            strMsg += ("\n" + GUIIntercept.ApplyTranslation("There are no Studies to edit."));
                                            buttons = MessageBoxButtons.OK;
                                        }
                                    }
                                }
                                else
                                {
                                    if (totalSpsCount > 0)
                                    {
                                        strMsg += "\r\n" + GUIIntercept.ApplyTranslation("Any scheduling changes will not be validated against series rules.");
                                        strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to Edit the schedule?"));
                                        buttons = MessageBoxButtons.YesNo;
                                    }
                                    else
                                    {
                                        strMsg += ("\n" + GUIIntercept.ApplyTranslation("There are no Studies to edit."));
                                        buttons = MessageBoxButtons.OK;
                                    }
                                }
                            }
                            else
                            {
                                if (spsIdsWithPPSButWithoutDictOrReport.Count > 0)
                                {
                                    if (thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DisplayPPSRowsAndAlsoOfferToReschedule)
                                    {
                                        if (totalSpsCount > 0)
                                        {
                                            strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to edit the schedule of all studies, only edit the studies that do not contain Performed Procedure Step Information, or cancel the edit schedule?"));
                                            buttons = MessageBoxButtons.YesNoCancel;
                                        }
                                        else
                                        {
                                            strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to edit the schedule of the studies?"));
                                            buttons = MessageBoxButtons.OKCancel;
                                        }
                                    }
                                    else
                                    {
                                        strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to Edit the schedule?"));
                                        buttons = MessageBoxButtons.YesNo;
                                    }
                                }
                                else
                                {
                                    if (totalSpsCount > 0)
                                    {
                                        strMsg += ("\n" + GUIIntercept.ApplyTranslation("Do you want to edit the remaining studies?"));
                                        buttons = MessageBoxButtons.YesNo;
                                    }
                                    else
                                    {
                                        strMsg += "\n" + GUIIntercept.ApplyTranslation("There are no Studies to edit.");
                                        buttons = MessageBoxButtons.OK;
                                    }
                                }
                            }

                            // The default is the last button (No or Cancel), except for a single
                            // OK button.
                            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;

                            if (buttons == MessageBoxButtons.OKCancel || buttons == MessageBoxButtons.YesNo)
                                defaultButton = MessageBoxDefaultButton.Button2;
                            else if (buttons == MessageBoxButtons.YesNoCancel)
                                defaultButton = MessageBoxDefaultButton.Button3;

                            dr = MessageBoxCS.Show(strMsg, "Vue RIS", buttons, MessageBoxIcon.None, defaultButton, false);
                            
                            // Simplified, a No answer becomes Cancel unless reschedulable rows
                            // exist and the level is neither DoNotReschedule nor DoNotDelete; an
                            // OK-only dialog always becomes Cancel. A No that survives skips both
                            // branches below, so the reschedulable rows stay in the shared list
                            // and are removed, leaving only the studies without PPS.
                            if ((!(spsIdsWithPPSButWithoutDictOrReport.Count > 0 && !(spsIdsWithPPSButWithoutDictOrReport.Count > 0 && (thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DoNotReschedule || thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DoNotDelete))) && dr == DialogResult.No) || buttons == MessageBoxButtons.OK)
                            {
                                dr = DialogResult.Cancel;
                            }

                            //Cancel Button
                            if (buttons == System.Windows.Forms.MessageBoxButtons.OKCancel && dr == System.Windows.Forms.DialogResult.OK)
                            {
                                dr = System.Windows.Forms.DialogResult.Yes;
                            }

                            // Cancel releases every lock taken above, unlocks the order's own site
                            // worklist and closes the form without editing.
                            if (dr == DialogResult.Cancel)
                            {
                                foreach (Velneto.LandeTor.UI.Main_Components.DataLocking.GUILockManager gmLock in editLockManagers)
                                {
                                    gmLock.ReleaseLock();
                                    gmLock.Dispose();
                                }
                                editLockManagers.Clear();
                                RISDataStore.getInstance().UnlockWLData(CurrentContext.SiteWorklistKey);
                                this.Close();
                                return;

                            }
                            // Yes Button
                            else if (dr == DialogResult.Yes)
                            {
                                // Under DisplayPPSRowsAndAlsoOfferToReschedule or DoNotDelete,
                                // reschedulable rows leave the shared list and stay in the edit.
                                // Under other levels they stay in the list and are removed by the
                                // final loop even after their count is raised.
                                if (SpsIdsWithPPS.Count > 0)
                                {
                                    if (thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DisplayPPSRowsAndAlsoOfferToReschedule || thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DoNotDelete)
                                    {
                                        foreach (decimal spsId in spsIdsWithPPSButWithoutDictOrReport)
                                        {
                                            if (SpsIdsWithPPS.Contains(spsId))
                                            {
                                                SpsIdsWithPPS.Remove(spsId);
                                            }
                                        }
                                    }
                                }

                                // Each reschedulable row's RESCHEDULED_COUNT is raised by one.
                                foreach (decimal spsId in spsIdsWithPPSButWithoutDictOrReport)
                                {
                                    RescheduleSPS(spsId);
                                }
                            }
                        }
                        else if (spsIdsWithPPSButWithoutDictOrReport.Count > 0 && thisSchemaLevel == SystemConfiguration.ReschedulePPSStudiesLevel.DoNotDelete)
                        {
                            // Reached when the dialog was not needed: under DoNotDelete,
                            // reschedulable rows are kept and counted as rescheduled without
                            // asking.
                            foreach (decimal spsId in spsIdsWithPPSButWithoutDictOrReport)
                            {
                                if (SpsIdsWithPPS.Contains(spsId))
                                {
                                    SpsIdsWithPPS.Remove(spsId);
                                }
                                RescheduleSPS(spsId);
                            }
                        }

                        // All the Rows located in the 'SpsIdsWithPPS' have the option 
                        // to be removed if they have not already been handled
                        foreach (decimal spsId in SpsIdsWithPPS)
                        {
                            // Each ID still in the shared list is taken out of the edit: blocked
                            // PPS rows, locked rows and reschedulable rows that were not kept.
                            RemoveSPS(spsId);
                        }
                    }
                    // Loads booking summaries for the remaining rows and records the original
                    // person keys that Activated reuses.
                    Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr.LoadResourceBookingSummaryAndUpdateModalitySignature(CurrentContext.DSC.spsDetail, out originalPersonKeys);
                }
                else if (mContext.DSC.spsDetail == null || mContext.DSC.spsDetail.SPS.Rows.Count == 0)
                {
                    // With no SPS rows to filter, SPS detail is built from the ordered items and
                    // then narrowed to the default procedure items.
                    mContext.DSC.spsDetail = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.DataTableHelper.ConvertOrderedProcedureItemsToSPSDetail(mContext.DSC.orderDetail, mContext.DSC.protocolDetail);
                    mContext.DSC.spsDetail = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.DataTableHelper.SelectDefaultProcedureItemsForStudy(mContext.DSC.spsDetail);
                }
            }
            finally
            {
                // Logs elapsed milliseconds (TickCount difference) even when the method returned
                // early.
                long tick1 = Environment.TickCount;
                if (ContextAwareForm.perfLogger.IsInfoEnabled)
                {
                    ContextAwareForm.perfLogger.Info(string.Format("OnDataRetrieved ended for {0},{1}", RISName, tick1 - tick));
                }
            }
        }


        /// <summary>
        /// Builds a calendar item from an SPS row, using DateTime.MinValue and -1 for null start,
        /// duration, code and modality, and an empty string and 1 for the remaining arguments.
        /// </summary>
        private SchedulingDataModel.DataModel.ScheduleAptItem getScheduleAptItem(Datastore.WebReference.SPSDetail.SPSRow spsRow)
        {
            DateTime startdt = spsRow.IsSTART_DATETIMENull() ? DateTime.MinValue : spsRow.START_DATETIME;
            int duration = spsRow.IsDURATIONNull() ? -1 : (int)spsRow.DURATION;
            decimal spscodekey = spsRow.IsSPS_CODE_KEYNull() ? -1 : spsRow.SPS_CODE_KEY;
            decimal modalkey = spsRow.IsMODALITY_KEYNull() ? -1 : spsRow.MODALITY_KEY;


            return new SchedulingDataModel.DataModel.ScheduleAptItem(startdt, duration, String.Empty, spscodekey, modalkey, 1);
        }


        /// <summary>
        /// Retrieves the spsids of the unscheduleable rows due to a certain status
        /// </summary>
        /// <param name="SpsIdsWithInvalidReScheduleStatus">List of spsids that contain unscheduleable rows</param>
        /// <param name="SpsIdsWithPPS">List of spsids that contain PPS</param>
        private void GetUnscheduleableStudiesbyStatus(ref List<decimal> SpsIdsWithInvalidReScheduleStatus, List<decimal> SpsIdsWithPPS)
        {
            // A new StatusRule instance is created only to supply the dataset name for the cached
            // lookup, which replaces it.
            StatusRule statusRule = new StatusRule();
            statusRule = (StatusRule)RISDataStore.getInstance().getLookupTable(statusRule.DataSetName);

            // Collects the status keys that have a transition into ScheduledStatusKey. For each
            // transition row, the STATUS_KEY of the first matching STATUS_X_STUDY row is taken;
            // transitions with no match add nothing.
            List<decimal> statusKeyList = new List<decimal>();
            foreach (StatusRule.STATUS_TRANSITIONRow statusTransRow in
                    (StatusRule.STATUS_TRANSITIONRow[])statusRule.STATUS_TRANSITION.Select(statusRule.STATUS_TRANSITION.TO_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().ScheduledStatusKey))
            {
                StatusRule.STATUS_X_STUDYRow[] statusXStudyRows = (StatusRule.STATUS_X_STUDYRow[])statusRule.STATUS_X_STUDY.Select(statusRule.STATUS_X_STUDY.STATUS_X_STUDY_KEYColumn.ColumnName + " = " + statusTransRow.STATUS_X_STUDY_KEY);
                if (statusXStudyRows.Length > 0)
                    statusKeyList.Add(statusXStudyRows[0].STATUS_KEY);
            }

            // The scheduled status is always allowed, so rows that are already scheduled are never
            // listed as invalid.
            if (!statusKeyList.Contains((GUIConfiguration.getInstance().ScheduledStatusKey)))
            {
                // Add the Key "ScheduledState from SystemConfig.cs" to the key list 
                statusKeyList.Add((GUIConfiguration.getInstance().ScheduledStatusKey));
            }

            // Rows with PPS data are judged by the status of their first linked PPS, other rows by
            // their own STATUS_KEY. If the allowed keys are {scheduled, 3}, a row without PPS in
            // status 5 is added. IDs already in the list are not added twice.
            foreach (Datastore.WebReference.SPSDetail.SPSRow spsRow in mContext.DSC.spsDetail.SPS.Select())
            {
                // PPS Validation
                if (SpsIdsWithPPS != null && SpsIdsWithPPS.Contains(spsRow.SPS_ID))
                {
                    if (!SpsIdsWithInvalidReScheduleStatus.Contains(spsRow.SPS_ID))
                    {
                        Datastore.WebReference.SPSDetail.SPS_X_PPSRow spsXppsRow = (Datastore.WebReference.SPSDetail.SPS_X_PPSRow)mContext.DSC.spsDetail.SPS_X_PPS.Select(mContext.DSC.spsDetail.SPS_X_PPS.SPS_IDColumn.ColumnName + " = " + spsRow.SPS_ID)[0];
                        // Retrieve the spsRow linked to the ppsRow
                        Datastore.WebReference.PPSDetail.PPSRow ppsRow = (Datastore.WebReference.PPSDetail.PPSRow)mContext.DSC.ppsDetail.PPS.Select(mContext.DSC.ppsDetail.PPS.PPS_KEYColumn.ColumnName + " = " + spsXppsRow.PPS_KEY)[0];

                        if (!statusKeyList.Contains(ppsRow.STATUS_KEY))
                        {
                            SpsIdsWithInvalidReScheduleStatus.Add(spsRow.SPS_ID);
                        }
                    }
                }
                else
                {
                    if (!statusKeyList.Contains(spsRow.STATUS_KEY))
                    {
                        if (!SpsIdsWithInvalidReScheduleStatus.Contains(spsRow.SPS_ID))
                        {
                            SpsIdsWithInvalidReScheduleStatus.Add(spsRow.SPS_ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Increments the reschedule count of the SPS row.
        /// </summary>
        /// <param name="spsId">The Key of the SPS row</param>
        private void RescheduleSPS(decimal spsId)
        {
            // Does nothing when there is no context data.
            if (mContext.DSC == null)
                return;
            // Get all rows from the (spsdetail) database that contain the key of spsId
            // If they exist - edit the value of their RESCHEDULED_COUNT
            foreach (Datastore.WebReference.SPSDetail.SPSRow row in CurrentContext.DSC.spsDetail.SPS.Select(CurrentContext.DSC.spsDetail.SPS.SPS_IDColumn.ColumnName + " = " + spsId))
            {
                // A null count becomes 1 and an existing count goes up by one, for example 2
                // becomes 3.
                if (row.IsRESCHEDULED_COUNTNull())
                {
                    row.RESCHEDULED_COUNT = 1;
                }
                else
                {
                    row.RESCHEDULED_COUNT++;
                }
            }
        }

        /// <summary>
        /// get sps Desc for messages box
        /// </summary>
        /// <param name="spsId"></param>
        /// <returns></returns>
        private string getSPSDesc(decimal spsId)
        {
            try
            {
                // The row is looked up twice by primary key; a missing row raises here and the
                // catch below returns the bare ID.
                decimal spsCodeKey = CurrentContext.DSC.spsDetail.SPS.FindBySPS_ID(spsId).SPS_CODE_KEY;
                DateTime startdt = CurrentContext.DSC.spsDetail.SPS.FindBySPS_ID(spsId).START_DATETIME;
                //sps codes is same lookup as printlist - we get from here its human readable name and datetime of this study - and use it in msg box 
                SPSCodes sc = (SPSCodes)RISDataStore.getInstance().getLookupTable(Datastore.DSDetails.SPSCodes.DataSetName);

                string spsCodeName = sc.SPS_CODE.FindBySPS_CODE_KEY(spsCodeKey).DESCRIPTION;
                // Index 0 (the ID) is passed but the pattern skips it, so the text reads "<short
                // date> <short time> - <code description>".
                return String.Format("{1} - {2}", spsId, startdt.ToShortDateString() + " " + startdt.ToShortTimeString(), spsCodeName);

            }
            catch
            {
                //if error tell just how study int index
                return spsId.ToString();
            }
        }

        /// <summary>
        /// IDs taken out of the edit, without duplicates; RISDataStore_AfterWSCall removes them
        /// again after the rows were restored for a commit.
        /// </summary>
        List<decimal> lstOfSPSIdsWeRemoved = new List<decimal>();

        /// <summary>
        /// Checks that all validation thread have ended.
        /// </summary>
        /// <returns></returns>
        private bool CheckValidationThreadsAreNotRunning( )
        {
            // After an action button was clicked this returns true without asking the calendar, so
            // a running validation no longer keeps the buttons disabled.
            if (IsActionButtonClicked)
            {
            return true;
            }
            else
            {
            // Asks the first calendar in the data window; with no calendar the answer is true.
            Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr calendar = null;
            List<Control> controlsCollection = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(dataWindowContainer1).Cast<Control>().ToList();
            foreach (Control control in controlsCollection)
            {
                if (control is Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr)
                {
                    calendar = (Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr)control;
                    return calendar.ValidationIsNotRunning();
                }
            }
            return true;
            }
        }


        /// <summary>
        /// SPS row is removed and not sent to Datastore, at Ok button time
        /// </summary>
        /// <param name="spsId"></param>
        private void RemoveSPS(decimal spsId)
        {
            // Does nothing when there is no context data.
            if (mContext.DSC == null)
                return;

            // Records the ID once, however many times the same SPS is removed.
            if (!lstOfSPSIdsWeRemoved.Contains(spsId))
            {
                lstOfSPSIdsWeRemoved.Add(spsId);
            }

            RemoveSPS(mContext.DSC.spsDetail.SPS_ITEM_EXTRA, spsId);

            // Clears matching rows in every strongly typed SPS detail table except SPS; plain
            // DataTable instances are skipped. The SPS row itself is removed after the protocol
            // rows.
            foreach (DataTable dt in mContext.DSC.spsDetail.Tables)
            {
                if (dt.TableName != Datastore.DSDetails.SPSDetail.SPS.TableName && !dt.GetType().Equals(typeof (DataTable)))
                {
                    RemoveSPS(dt, spsId);
                }
            }

            RemoveSPS(mContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA, spsId);
            RemoveSPS(mContext.DSC.protocolDetail.HISTORY_PROTOCOL_DATA, spsId);
            RemoveSPS(mContext.DSC.spsDetail.SPS, spsId);
            // Requested procedures left with no SPS rows are removed too. When rows are restored
            // in reverse order, they come back before their SPS rows.
            foreach (Datastore.WebReference.SPSDetail.REQUESTED_PROCEDURERow reqProcRow in mContext.DSC.spsDetail.REQUESTED_PROCEDURE.Select())
            {
                if (reqProcRow.GetSPSRows().Length == 0)
                {
                    RemoveRow(reqProcRow);
                }
            }
        }
        private void RemoveSPS(DataTable dt, decimal spsId)
        {
            // Tables without an SPS_ID column are left alone; the others are filtered like "SPS_ID
            // = 12".
            string columnName = Datastore.DSDetails.SPSDetail.SPS.SPS_IDColumn.ColumnName;

            if (dt.Columns.Contains(columnName))
            {
                foreach (DataRow dr in dt.Select(columnName + " = " + spsId))
                {
                    RemoveRow(dr);
                }
            }
        }
        /// <summary>
        /// Removes a row from its table and records its table and values so the row can be restored
        /// before commit.
        /// </summary>
        private void RemoveRow(DataRow dr)
        {
            DataTable dt = dr.Table;
            // The first removal in a dataset creates its "RowsRemoved" list. The handler is
            // removed and then added so it is subscribed exactly once however many datasets or
            // rows are involved.
            if (!dt.DataSet.ExtendedProperties.Contains("RowsRemoved"))
            {
                dt.DataSet.ExtendedProperties.Add("RowsRemoved", new List<LandeTor.r2Common.Utils.KeyValuePair>());
                this.BeforeDataCommitted -= ContextAwareEditSchduleByOrder_BeforeDataCommitted;
                this.BeforeDataCommitted += ContextAwareEditSchduleByOrder_BeforeDataCommitted;
            }
            List<LandeTor.r2Common.Utils.KeyValuePair> pairs = (List<LandeTor.r2Common.Utils.KeyValuePair>)dt.DataSet.ExtendedProperties["RowsRemoved"];
            // The values are copied before the row leaves its table, so the stored array does not
            // depend on the row afterwards.
            object[] itemArray = new object[dr.ItemArray.Length];
            for (int i = 0; i < itemArray.Length; ++i)
            {
                itemArray[i] = dr.ItemArray[i];
            }
            pairs.Add(new LandeTor.r2Common.Utils.KeyValuePair(dt, itemArray));
            // DataRowCollection.Remove is Delete followed by AcceptChanges, so the row disappears
            // without leaving a pending deletion.
            dt.Rows.Remove(dr);
        }
        private void ContextAwareEditSchduleByOrder_BeforeDataCommitted(object sender, EventArgs e)
        {
            // Reads the removal list of mDsc.spsDetail only, so it relies on DataChanged having
            // set mDsc first.
            System.Data.DataSet dsCurr = mDsc.spsDetail;
            if (dsCurr != null && (dsCurr.ExtendedProperties.Contains("RowsRemoved")))
            {
                List<KeyValuePair> pairs = (List<KeyValuePair>)dsCurr.ExtendedProperties["RowsRemoved"];
                // Replays removals last to first, which brings back requested procedures and SPS
                // rows before the child rows that were removed ahead of them.
                for (int i = pairs.Count - 1; i >= 0; --i)
                {
                    KeyValuePair pair = (KeyValuePair)pairs[i];
                    if (pair != null)
                    {
                        DataTable dtUpdated = pair.Key as DataTable;
                        object[] itemArray = (object[])pair.Value;
                        // LoadDataRow with acceptChanges true adds the row back, or updates a row
                        // with the same key, and leaves it unchanged.
                        DataRow drUpdated = dtUpdated.LoadDataRow(itemArray, true);

                        // restore the requested procedures of cancelled studies that were removed from edit schedule on client side
                        Datastore.WebReference.SPSDetail.SPSRow spsRowUpdated = drUpdated as Datastore.WebReference.SPSDetail.SPSRow;
                        // For a restored SPS row in a cancelled status, any deleted requested
                        // procedure whose original ID matches has its deletion undone.
                        if (spsRowUpdated != null && Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().CancelledStatusKeys.Contains(spsRowUpdated.STATUS_KEY.ToString()))
                        {
                            decimal rpid = spsRowUpdated.REQUESTED_PROCEDURE_ID;
                            foreach (Datastore.WebReference.SPSDetail.REQUESTED_PROCEDURERow rprow in mDsc.spsDetail.REQUESTED_PROCEDURE.Rows)
                            {
                                if (rprow.RowState == DataRowState.Deleted)
                                {
                                    if ((decimal)rprow[mDsc.spsDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName, DataRowVersion.Original] == rpid)
                                    {
                                        rprow.RejectChanges();
                                    }
                                }
                            }
                        }
                        drUpdated.AcceptChanges();
                    }
                }
            }
            // Subscribes to the static after-call event so the hidden rows are removed again once
            // the commit call returns.
            Datastore.WebReference.ServiceWse.AfterWSCall += new Datastore.WebReference.ServiceWse.WSCall(RISDataStore_AfterWSCall);
        }

        /// <summary>
        /// Calls whose first argument is not a DataSetContainer with SPS detail are ignored and the
        /// subscription stays. Otherwise the handler unsubscribes and, if the form still has data,
        /// removes every recorded SPS ID again.
        /// </summary>
        private void RISDataStore_AfterWSCall(string name, object[] args)
        {
            if (args.Length == 0 || !(args[0] is Datastore.WebReference.DataSetContainer) || ((Datastore.WebReference.DataSetContainer)args[0]).spsDetail == null)
                return;
            // mDsc is null after Dispose, so a closed form only unsubscribes.
            if (mDsc == null || mDsc.spsDetail == null)
            {
                // After cancellation or the situation when SPS rows in the other client machine change too meany rows
                Datastore.WebReference.ServiceWse.AfterWSCall -= RISDataStore_AfterWSCall;
                return;
            }
            {
                Datastore.WebReference.ServiceWse.AfterWSCall -= RISDataStore_AfterWSCall;
                foreach (decimal spsId in lstOfSPSIdsWeRemoved)
                {
                    RemoveSPS(spsId);
                }
            }
        }

        public override void InitSchedulingSettingsState(Datastore.WebReference.DataSetContainer dsc = null)
        {
            // Sets the edit-order filter mode and protocol state from the retrieved data before
            // the modality list is computed from it.
            base.InitSchedulingSettingsState(dsc);
            SchedulingSettingsState.FilterMode = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.FilterModeEnum.EditOrderSchedule;
            if (dsc != null)
            {
                SchedulingSettingsState.InitProtocoling(dsc.spsDetail, dsc.orderDetail, dsc.protocolDetail, this);
                if (dsc.spsDetail != null)
                {
                    // Selected studies are the SPS_CODE_KEY values of rows that are neither
                    // deleted nor detached; rows taken out by RemoveSPS are no longer in the
                    // table.
                    SchedulingSettingsState.SelectedStudies = dsc.spsDetail.SPS.Cast<Datastore.WebReference.SPSDetail.SPSRow>().Where(spsRow => spsRow.RowState != DataRowState.Deleted && spsRow.RowState != DataRowState.Detached).Select(spsRow => spsRow.SPS_CODE_KEY).ToList(); ;
                }
            }
            else
            {
                // Without data, protocol state starts from no order detail.
                SchedulingSettingsState.InitProtocoling((OrderDetail)null, this);
            }
            // Runs after SelectedStudies is set, since the valid modalities are computed from that
            // state.
            Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchedulingSettingsState.ComputeListOfValidModalities(SchedulingSettingsState);
        }

        private void ContextAwareEditSchduleByOrder_Activated(object sender, EventArgs e)
        {
            if (GUIConfiguration.getInstance().NotifySchedulerOnCriticalLookupChanges)
            {   // Only applies when configured
            // Shows a notice that was pending because the form was not the active tab when the
            // picker reported a change.
            if (mNeedToNotifyScheduleOnChange && !mAlreadyNotifiedSchedulerOnChange)            // Adding 3rd flag = only more this once if user change a lot on GUI
            {
                    MessageBoxCS.Show(mstrNotifySchedulerMsg);
                    mAlreadyNotifiedSchedulerOnChange = true;
                    mNeedToNotifyScheduleOnChange = false;
                }
            }

            // Each activation after mDsc is set reloads booking summaries for the originally
            // scheduled studies with the stored person keys.
            if (mDsc != null && mDsc.spsDetail != null )
            {
                RISDataStore rdata = RISDataStore.getInstance();
                rdata.LoadSPSBookingSummaryAndUpdateModalitySignature(Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr.OriginalScheduledStudies(mDsc.spsDetail), originalPersonKeys, true);
            }

        }

        #endregion // OnDataRetrieved


        void ok1_PreAction(object sender, EventArgs e)
        {
            // A true result from AreStudiesWithValidDuration triggers the invalid-duration message
            // and aborts the Save action.
            if (ContextAwareNewOrderSchedule.AreStudiesWithValidDuration(sender, mDsc.spsDetail.SPS))
            {
                MessageBoxCS.Show("At least one study duration (Minutes column) is invalid.\nTo schedule this study, select a different duration modifier.", "Invalid Duration");
                ((WorkItems.WebServiceActionButton)sender).AbortAction();
            }
        }

        void Arrive1_PreAction(object sender, EventArgs e)
        {
            // Same duration check as ok1_PreAction, aborting the Arrive action instead.
            if (ContextAwareNewOrderSchedule.AreStudiesWithValidDuration(sender, mDsc.spsDetail.SPS))
            {
                MessageBoxCS.Show("At least one study duration (Minutes column) is invalid.\nTo schedule this study, select a different duration modifier.", "Invalid Duration");
                ((WorkItems.WebServiceActionButton)sender).AbortAction();
            }
        }


		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Removing a newly created delegate works because delegates with the same target and
			// method compare equal; without this the static event would keep the disposed form
			// reachable.
			Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker.ProcedureCodePickerCtr.OnNotifyScheduler -= new EventHandler(ProcedureCodePickerCtr_OnNotifyScheduler);
			// Clearing mDsc tells a still-subscribed AfterWSCall handler to unsubscribe without
			// touching the data.
			mDsc = null;
			Logger.Log(100571m);

			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Component Designer generated code

		/// <summary>
		/// Save button; the designer binds it to "studyScheduled2" and Load may switch it to
		/// "studyScheduledNow2".
		/// </summary>
		public Velneto.LandeTor.UI.Main_Components.WorkItems.OK ok1;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
		/// <summary>
		/// Hosts the "ScheduleAddEdit" data window; the calendar and ProcedureCodeEdit1 are found
		/// inside it.
		/// </summary>
		public Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		/// <summary>
		/// Arrive button calling "studyScheduledNow2" with the extra arguments rebuilt on Load.
		/// </summary>
		public Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters Arrive1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Holds schedulingStateLabel; the size handlers keep it 5 pixels wider than the label.
		/// </summary>
		private System.Windows.Forms.Panel scheduleStatePanel;
		private System.Windows.Forms.Label schedulingStateLabel;
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		public void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareEditSchduleByOrder));
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.Arrive1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters();
            this.panel1 = new System.Windows.Forms.Panel();
            this.scheduleStatePanel = new System.Windows.Forms.Panel();
            this.schedulingStateLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.pnlForPatientHistory.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.scheduleStatePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;

            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 410);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(834, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(834, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(834, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 410);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 410);

            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(734, 61);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(734, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(834, 95);
            this.dockableWindow1.TabIndex = 14;
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Size = new System.Drawing.Size(734, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(834, 23);

            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Controls.Add(this.scheduleStatePanel);
            this.pnlForPatientHistory.Size = new System.Drawing.Size(834, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 310);
            this.windowDockingArea2.Size = new System.Drawing.Size(834, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(834, 95);
            this.dockableWindow2.TabIndex = 16;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(834, 23);
            this.dockableWindow3.TabIndex = 15;

            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.Scheduling.ScheduleOrder.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(675, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 11;
            this.ok1.WebServiceMethod = "studyScheduled2";
            this.ok1.PreAction += new System.EventHandler(this.ok1_PreAction);
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "JustTranslate";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(756, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 12;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.dataWindowContainer1.DataWindowName = "ScheduleAddEdit";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(834, 310);
            this.dataWindowContainer1.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.Arrive1);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 145);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(834, 31);
            this.flowLayoutPanel1.TabIndex = 19;
            // 
            // Arrive1
            // 
            this.Arrive1.AccessibleName = "UI.Scheduling.ScheduleOrder.Buttons.Arrive";
            this.Arrive1.ActionSucceeded = true;
            this.Arrive1.AsyncSave = false;
            this.Arrive1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.Arrive1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.Arrive1.DisplayText = "&Arrive";
            this.Arrive1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("Arrive1.ExtraSaveArgs")));
            this.Arrive1.FitWidthToText = true;
            this.Arrive1.ForceSave = false;
            this.Arrive1.Location = new System.Drawing.Point(594, 3);
            this.Arrive1.Name = "Arrive1";
            this.Arrive1.ParentContextForm = this;
            this.Arrive1.ParentControl = this;
            this.Arrive1.Size = new System.Drawing.Size(75, 25);
            this.Arrive1.TabIndex = 13;
            this.Arrive1.WebServiceMethod = "studyScheduledNow2";
            this.Arrive1.PreAction += new System.EventHandler(this.Arrive1_PreAction);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.dataWindowContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(834, 310);
            this.panel1.TabIndex = 13;
            // 
            // scheduleStatePanel
            // 
            this.scheduleStatePanel.Controls.Add(this.schedulingStateLabel);
            this.scheduleStatePanel.Location = new System.Drawing.Point(192, 21);
            this.scheduleStatePanel.Name = "scheduleStatePanel";
            this.scheduleStatePanel.Size = new System.Drawing.Size(200, 35);
            this.scheduleStatePanel.TabIndex = 50;
            // 
            // schedulingStateLabel
            // 
            this.schedulingStateLabel.AutoSize = true;
            this.schedulingStateLabel.Location = new System.Drawing.Point(3, 11);
            this.schedulingStateLabel.Name = "schedulingStateLabel";
            this.schedulingStateLabel.Size = new System.Drawing.Size(101, 13);
            this.schedulingStateLabel.TabIndex = 48;
            this.schedulingStateLabel.Text = "scheduleStateLabel";
            // 
            // ContextAwareEditSchduleByOrder
            // 

            this.AccessibleName = "UI.Scheduling.ScheduleOrder.OpenForm";
            this.ClientSize = new System.Drawing.Size(834, 410);
            this.ContextMember = "OrderID";
            this.Controls.Add(this.panel1);
            this.Name = "ContextAwareEditSchduleByOrder";
            this.NavBarTag = "Empty";
            this.Text = "ContextAwareEditSchduleByOrder";
            this.WebServiceMethod = "getOrderDetail";
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.pnlForPatientHistory.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.scheduleStatePanel.ResumeLayout(false);
            this.scheduleStatePanel.PerformLayout();
            this.ResumeLayout(false);
            

		}
		#endregion
	}
}
