/*
 * Hosts a week view and a day view of modality availability next to a left panel with the
 * scheduling-group combo, a start date and the modality check list, and shows one view at a time.
 * Changing the group refills the tree and reloads the shown view. Changing the date or the checked
 * modalities also reloads it, except while mLoading is set during refills. Both views share one
 * context menu whose items only raise events, and a double-click on a study is passed on as
 * BeforeDisplayAppointmentDialogEvent. Construction fills the groups before any handler is
 * attached, then shows the week view, which makes the first load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer
{
    /// <summary>
    /// The modality availability calendar: the scheduling group, its modalities (pnlModalityTree)
    /// and a week or day calendar of their bookings and availability exceptions, with a menu to
    /// add, edit and remove exceptions at the clicked time.
    /// </summary>
    public class CalendarViewContainer : UserControl
    {
        /// <summary>The kinds of calendar; the scheduler view is the availability (week) view.</summary>
        public enum CalendarViewType
        {
            /// <summary>
            /// AvailableView and SchedulerView share the value 0, so they compare equal and
            /// CurrentCalendarViewType can never tell them apart.
            /// </summary>
            AvailableView = 0,
            SchedulerView = 0,
            DayView = 1
        }

        public delegate void BeforeDisplayAppointmentDialogDelegate(decimal spsId);
        public delegate void AddModalityExceptionDelegate(object sender, EventArgs e);
        public delegate void AddEditSchedulingExceptionEventDelegate(object sender, EventArgs e);
        public delegate void EditModalityExceptionDelegate(object sender, EventArgs e);
        public delegate void RemoveModalityExceptionDelegate(object sender, EventArgs e);

        /// <summary>
        /// Receives the SPS_ID of a study double-clicked in either view.
        /// </summary>
        public event BeforeDisplayAppointmentDialogDelegate BeforeDisplayAppointmentDialogEvent;
        /// <summary>
        /// This and the other menu events always pass this container as sender, not the menu item.
        /// </summary>
        public event AddModalityExceptionDelegate AddModalityExceptionEvent;
        public event AddEditSchedulingExceptionEventDelegate AddEditSchedulingExceptionEvent;
        public event EditModalityExceptionDelegate EditModalityExceptionEvent;
        public event RemoveModalityExceptionDelegate RemoveModalityExceptionEvent;

        /// <summary>The scheduling group was changed while the week view is shown.</summary>
        public event EventHandler SelectionChangeCommitted;
        /// <summary>The scheduling group was changed while the day view is shown.</summary>
        public event EventHandler SelectionChangeCommitted1;
        /// <summary>The view was switched with the tool bar.</summary>
        public event EventHandler SelectionDayViewCommitted;

        public ModalityTree ModalityTree = new ModalityTree();

        private readonly ComboBox mGroups = new ComboBox();
        private readonly DateTimeSlicker mDate = new DateTimeSlicker();
        private readonly Panel mViewPanel = new Panel();
        private readonly AvailabilityViewControl mAvailabilityView;
        private readonly DayViewControl mDayView = new DayViewControl();
        /// <summary>
        /// The view placed in mViewPanel; it is null only until the constructor's SetViewType call.
        /// </summary>
        private CalendarViewBase mCurrent;
        /// <summary>
        /// Null outside mass scheduling, which makes ModalityTree.Fill list every modality of the
        /// group.
        /// </summary>
        private readonly List<string> mMassSchedulingModalities;
        /// <summary>
        /// Set while the groups or the tree are refilled, so the date and tree handlers do not
        /// reload the calendar halfway through.
        /// </summary>
        private bool mLoading;

        public CalendarViewContainer() : this(null, 0, 0, 0)
        {
            // Repeats what the chained constructor already set from its null list.
            IsMassSchedulingState = false;
        }

        /// <summary>
        /// The calendar for mass scheduling: only the given modalities, for studies of the given
        /// procedure and duration.
        /// </summary>
        public CalendarViewContainer(List<string> aModalities, decimal aDuration, decimal aSPSCodeKey, decimal aScreenGroupTypeKey)
        {
            mMassSchedulingModalities = aModalities;
            IsMassSchedulingState = aModalities != null;
            Duration = aDuration;
            ScheduleScheme = -1;
            ZoomInLevel = 1;
            ShowDetails = true;
            mAvailabilityView = new AvailabilityViewControl(this);
            Panel treePanel = new Panel { Name = "pnlModalityTree", Dock = DockStyle.Left, Width = 200 };
            mGroups.Dock = DockStyle.Top;
            mGroups.DropDownStyle = ComboBoxStyle.DropDownList;
            mDate.Dock = DockStyle.Top;
            mDate.Format = DateTimePickerFormat.Short;
            ModalityTree.Dock = DockStyle.Fill;
            treePanel.Controls.Add(ModalityTree);
            treePanel.Controls.Add(mDate);
            // Docking follows the reverse of the adding order: mGroups, added last, takes the top
            // edge first, mDate sits under it, and the tree fills the rest.
            treePanel.Controls.Add(mGroups);
            ToolStrip tools = new ToolStrip { Dock = DockStyle.Top };
            ToolStripButton week = new ToolStripButton("Week");
            ToolStripButton day = new ToolStripButton("Day");
            week.Click += delegate { SetViewType(CalendarViewType.AvailableView); if (SelectionDayViewCommitted != null) SelectionDayViewCommitted(week, EventArgs.Empty); };
            day.Click += delegate { SetViewType(CalendarViewType.DayView); if (SelectionDayViewCommitted != null) SelectionDayViewCommitted(day, EventArgs.Empty); };
            tools.Items.Add(week);
            tools.Items.Add(day);
            mViewPanel.Dock = DockStyle.Fill;
            // The same rule applies here: treePanel takes the full-height left strip, the tool bar
            // spans the top of what remains, and mViewPanel, added first, fills the rest.
            Controls.Add(mViewPanel);
            Controls.Add(tools);
            Controls.Add(treePanel);
            // One menu is shared by both views. The view records the clicked slot and modality on
            // mouse-down, so they can be read through CurrentCalendarView and SelectedOwnerKey
            // when an item is chosen.
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Add modality availability exception", null, delegate(object s, EventArgs e) { if (AddModalityExceptionEvent != null) AddModalityExceptionEvent(this, e); });
            menu.Items.Add("Edit modality availability exception", null, delegate(object s, EventArgs e) { if (EditModalityExceptionEvent != null) EditModalityExceptionEvent(this, e); });
            menu.Items.Add("Remove modality availability exception", null, delegate(object s, EventArgs e) { if (RemoveModalityExceptionEvent != null) RemoveModalityExceptionEvent(this, e); });
            menu.Items.Add("Add daily availability exception", null, delegate(object s, EventArgs e) { if (AddEditSchedulingExceptionEvent != null) AddEditSchedulingExceptionEvent(this, e); });
            // Both views get the same setup, so switching views keeps the menu, the SPS code key
            // and the double-click forwarding.
            foreach (CalendarViewBase view in new CalendarViewBase[] { mAvailabilityView, mDayView })
            {
                view.Dock = DockStyle.Fill;
                view.DayView.ContextMenuStrip = menu;
                view.SpsCodeKey = aSPSCodeKey;
                view.AppointmentDoubleClicked += delegate(decimal spsId) { if (BeforeDisplayAppointmentDialogEvent != null) BeforeDisplayAppointmentDialogEvent(spsId); };
            }
            SpsCodeKey = aSPSCodeKey;
            // Filled before the handlers below are attached, so the initial selection and tree
            // fill cause no load; the first load comes from SetViewType at the end.
            FillGroups();
            mGroups.SelectionChangeCommitted += delegate(object sender, EventArgs e)
            {
                changeModSchedGroupInBoth();
                // The event is raised after the reload, so handlers see the new group already
                // loaded; which event fires depends only on the view shown.
                EventHandler handler = CurrentCalendarViewType == CalendarViewType.DayView ? SelectionChangeCommitted1 : SelectionChangeCommitted;
                if (handler != null) handler(mGroups, e);
            };
            // Both handlers reload only the shown view and stay silent while mLoading is set.
            mDate.ValueChanged += delegate { if (!mLoading) LoadAvailabilityOwners(); };
            ModalityTree.CheckedModalitiesChanged += delegate { if (!mLoading) LoadAvailabilityOwners(); };
            SetViewType(CalendarViewType.AvailableView);
        }

        /// <summary>
        /// When the lookup lacks the group table the combo stays empty, and
        /// ModalityScheduleGroupKey falls back to the user's group anyway.
        /// </summary>
        private void FillGroups()
        {
            mLoading = true;
            DataSet groups = RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup") as DataSet;
            if (groups != null && groups.Tables.Contains("MODALITY_SCHEDULE_GROUP"))
            {
                DataTable table = groups.Tables["MODALITY_SCHEDULE_GROUP"];
                // Shows NAME when that column exists, else the raw key.
                mGroups.DisplayMember = table.Columns.Contains("NAME") ? "NAME" : "MODALITY_SCHEDULE_GROUP_KEY";
                mGroups.ValueMember = "MODALITY_SCHEDULE_GROUP_KEY";
                mGroups.DataSource = new DataView(table);
                // If the user's key is not in the table the combo has no selection, and
                // ModalityScheduleGroupKey again returns the user's key.
                mGroups.SelectedValue = UserContext.getInstance().ModalityScheduleGroupKey;
            }
            lastModSchedUsedForCaching = ModalityScheduleGroupKey;
            ModalityTree.Fill(ModalityScheduleGroupKey, mMassSchedulingModalities);
            mLoading = false;
        }

        #region State

        public bool IsMassSchedulingState { get; set; }

        /// <summary>The study duration in minutes when mass scheduling.</summary>
        public decimal Duration { get; private set; }

        /// <summary>The patient type (scheduling scheme) the availability is shown for; -1 for any.</summary>
        public decimal ScheduleScheme { get; set; }

        public int ZoomInLevel { get; set; }

        public bool ShowDetails { get; private set; }

        public decimal SpsCodeKey { get; private set; }

        /// <summary>The scheduling group last loaded.</summary>
        public decimal lastModSchedUsedForCaching;

        public decimal ModalityScheduleGroupKey
        {
            // SelectedValue is used only when it is a decimal; with no selection or another value
            // type, the user's own group is returned.
            get { return mGroups.SelectedValue is decimal ? (decimal)mGroups.SelectedValue : UserContext.getInstance().ModalityScheduleGroupKey; }
        }

        public DateTime SelectedStartDate
        {
            // The time of day is dropped, so loads always start at midnight.
            get { return mDate.Value.Date; }
        }

        /// <summary>The key of the modality clicked last (null when none was).</summary>
        public string SelectedOwnerKey
        {
            // A key of 0 counts as no click and yields null. The value is read from the view
            // shown, and each view keeps its own, so switching views changes what is returned.
            get { return mCurrent == null || mCurrent.ClickedModalityKey == 0 ? null : mCurrent.ClickedModalityKey.ToString(System.Globalization.CultureInfo.InvariantCulture); }
            // Writes only to the view shown; null stores 0, and a non-numeric string throws
            // FormatException.
            set { if (mCurrent != null) mCurrent.ClickedModalityKey = value == null ? 0 : decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }

        public CalendarViewBase CurrentCalendarView
        {
            get { return mCurrent; }
        }

        public CalendarViewType CurrentCalendarViewType
        {
            // Any view other than the day view, including none, reports AvailableView.
            get { return mCurrent == mDayView ? CalendarViewType.DayView : CalendarViewType.AvailableView; }
        }

        public void SetShowDetails(bool aShowDetails)
        {
            ShowDetails = aShowDetails;
            // Only the tree is hidden; the combo and date stay visible and nothing is reloaded.
            ModalityTree.Visible = aShowDetails;
        }

        public void SetSpsCodeKey(decimal aSPSCodeKey)
        {
            // Keeps the container and both views in step, since each view answers
            // GetSelectedSpsCodeKey from its own copy.
            SpsCodeKey = aSPSCodeKey;
            mAvailabilityView.SpsCodeKey = aSPSCodeKey;
            mDayView.SpsCodeKey = aSPSCodeKey;
        }

        public void SetViewType(CalendarViewType aViewType)
        {
            CalendarViewBase view = aViewType == CalendarViewType.DayView ? (CalendarViewBase)mDayView : mAvailabilityView;
            // Choosing the view already shown returns without reloading.
            if (view == mCurrent)
            {
                return;
            }
            mViewPanel.Controls.Clear();
            mViewPanel.Controls.Add(view);
            mCurrent = view;
            // Each view holds its own appointments, so the newly shown view is reloaded with the
            // current group, date and checked modalities.
            LoadAvailabilityOwners();
        }

        #endregion

        /// <summary>
        /// Forgets the exceptions read, so the next load reads them again.
        /// </summary>
        public void ResetData()
        {
            // Only clears caches; nothing is reloaded until the next LoadAvailabilityOwners.
            RISDataStore.getInstance().clearSignatureSummaryCache();
            mAvailabilityView.ClearCache();
            mDayView.ClearCache();
        }

        /// <summary>
        /// Shows the checked modalities of the group from the selected date in the current view.
        /// </summary>
        public void LoadAvailabilityOwners()
        {
            // Null only before the constructor picks a view.
            if (mCurrent == null)
            {
                return;
            }
            lastModSchedUsedForCaching = ModalityScheduleGroupKey;
            // Only the shown view is loaded; the other one is loaded when SetViewType switches to
            // it.
            mCurrent.LoadOwners(ModalityScheduleGroupKey, ModalityTree.GetAllActiveModalities(), SelectedStartDate);
        }

        /// <summary>
        /// Takes the scheduling group chosen: lists its modalities and shows them in both views.
        /// </summary>
        public void changeModSchedGroupInBoth()
        {
            // mLoading keeps the tree refill from reloading, so the single load happens at the
            // end.
            mLoading = true;
            ModalityTree.Fill(ModalityScheduleGroupKey, mMassSchedulingModalities);
            mLoading = false;
            // Both views record the group, though only the shown view is reloaded here.
            mAvailabilityView.lastModSchedUsedForCaching = ModalityScheduleGroupKey;
            mDayView.lastModSchedUsedForCaching = ModalityScheduleGroupKey;
            LoadAvailabilityOwners();
        }
    }
}
