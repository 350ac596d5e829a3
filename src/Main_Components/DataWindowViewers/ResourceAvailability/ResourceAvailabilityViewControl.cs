/*
 * Shows when one resource is available over a range of days and which appointments it already
 * holds, in a day view with one owner column per date and one tab per resource. Any change of
 * resource, study, dates or location ends in LoadOwnersAndAppointments. It rebuilds the owners,
 * fills for each owner key a 1440-entry per-minute color array and location list, adds the
 * resource's appointments and may append an occupation percentage. A minute's availability is the
 * union of the resource's schedule-template spans and available exceptions, minus unavailable
 * exceptions. Under "All locations" each location is evaluated apart, and minutes covered by more
 * than one source are kept as conflicts. The day view paints from these cached arrays through
 * SetupBackgroundColor, so the caches must be filled before painting; each tab keeps its filters
 * in a TabInfo that tabControl1_Selected restores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
 
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.DayView;
using Infragistics.Win.UltraWinSchedule.Printing;

using AppointmentManager = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentManager;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    public class ResourceAvailabilityViewControl : System.Windows.Forms.UserControl
    {
        public static readonly log4net.ILog logger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.ResourceAvailability");

        public delegate void EditResourceAppointmentDelegate(decimal spsID);

        /// <summary>
        /// Raised by EditAppointmentItemClicked with the SPS_ID of the right-clicked appointment;
        /// the event is invoked directly, so a handler must be attached before the Reschedule menu
        /// item is used.
        /// </summary>
        public event EditResourceAppointmentDelegate EditResourceAppointmentEvent;

        // We store the list of statuses for each owner for each time slots the key is: Tick:Resource_id
        Dictionary<string, Color[]> resStudyTimeSlotColor;

        // We store the location key for each timeslot for each owner for each time slots the key is: Tick:Resource_id
        Dictionary<string, List<decimal?>[]> resStudyAvailableLocations;

        // person key for each resource that has conflicting schedules between different locaitons
        List<decimal> resourcesWithConflicts;

        private PersonResource mPersonResource = new PersonResource();  // maintains a reference to the person schedule lookup table.
        private ResourceLocations mdsResLocations = new ResourceLocations();    // maintains a reference to the resource locations lookup table.
        private ResourceRole mResourceRole = new ResourceRole();
        /// <summary>
        /// The -1 values are kept only under DesignTime.Check; otherwise PopulateAvailabilityColors
        /// replaces both with keys from the system configuration, and template items and exception
        /// rows are compared against them to decide availability.
        /// </summary>
        private decimal mDefaultAvailIndKey = -1; // default for available indicator
        private decimal mDefaultUnavailableIndKey = -1; // default for unavailable indicator

        /// <summary>
        /// When true, AddAppointment keeps each appointment's real date instead of moving it onto
        /// the active day; HandleWeeklyPrint sets it before loading the print range and clears it
        /// after the preview closes.
        /// </summary>
        bool mKeepOrigAptDate = false;  // for weekly printout we need to keep the appt date
        /// <summary>
        /// Only btnView_Click sets this, and only for the length of its LoadOwnersAndAppointments
        /// call; while true, PopulateResTimeSlotColor recomputes an owner's cached arrays instead
        /// of reusing the ones already stored under that key.
        /// </summary>
        private bool mRefresh = false;  // false if called from selected indec changed in a tab control, true when called from reresh button

        /// <summary>
        /// SetupBackgroundColor and UpdateOccupation recognise an available minute by Color
        /// equality with this value, so the available and unavailable indicators need different RGB
        /// values for conflict marking and occupation counts to mean anything.
        /// </summary>
        private Color mAvailableColor;      // this is the color of the available status - we might override it with other colors (special location) in use
        private Color mUnavailableColor;    // this is the color of the unavailable indicator

        /// <summary>
        /// Read by doc_InitializeDayViewDaily to pick 7 or 5 columns from the page orientation;
        /// both print handlers assign it before the preview dialog is shown.
        /// </summary>
        UltraSchedulePrintDocument mPrintDoc;    // om privat reference to the print doc we are using, we need this to update appointments on daily print

        // flag to indicate that the print command is to show the print preview
        private bool mPreviewPrint = false;

        // flag to indicate if the date time picker calender is open or close
        private Boolean bIsDTPCalenderOpen = false;
        // flag to indicate if the date time picker value was changed
        private Boolean bIsDTPValueChanged = false;

        /// <summary>
        /// Location combo index before the latest change; cmbLocations_SelectedIndexChanged uses it
        /// so the conflicts checkbox state is saved only on the move away from index 0, not on
        /// every move between two specific locations.
        /// </summary>
        private int previousSelectedIndex = 0;

        private bool chkShowConflictsState; // keeps the state of Show conflicts checkbox prior to enabling or disabling

        /// <summary>
        /// Created lazily by CalTooltipItem and then reused for every appointment hover.
        /// </summary>
        CalendarTooltipItem tooltipItemControl;

        /// <summary>
        /// Replaced with a new instance each time the cursor enters a time slot, so tooltip text
        /// from a previous slot does not linger.
        /// </summary>
        private System.Windows.Forms.ToolTip ttCalendarToolTip = new System.Windows.Forms.ToolTip();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox gbFilterConditions;
        private System.Windows.Forms.GroupBox gbResource;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch tbsResName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gbDateRange;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dtpToDate;
        private System.Windows.Forms.Button btnView;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dtpFromDate;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox gbStudy;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch tbsStudy;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private Infragistics.Win.UltraWinSchedule.UltraCalendarInfo availabilityCalendarInfo;
        private Infragistics.Win.UltraWinSchedule.UltraCalendarLook availabilityCalendarLook;
        private System.Windows.Forms.Panel pnlCalendar;
        private Infragistics.Win.UltraWinSchedule.UltraDayView udvAvailability;
        private System.Windows.Forms.ContextMenuStrip cmsApptRightClick;
        private System.Windows.Forms.ToolStripMenuItem editAppointmentToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmsTabRightClick;
        private System.Windows.Forms.ToolStripMenuItem closeTabToolStripMenuItem;
        private System.Windows.Forms.Button btnMultiRes;
        private System.Windows.Forms.Button btnClearRes;
        private System.Windows.Forms.Button btnNextRange;
        private System.Windows.Forms.Button btnPrevRange;
        private System.Windows.Forms.ToolTip MultiResTooltip;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cmbLocations;
        private System.Windows.Forms.CheckBox chkShowConflicts;
        private Velneto.LandeTor.r2Common.Controls.PeekPopupControl ultraPeekPopup1;

        /// <summary>
        /// Creates the tooltip content on first use and installs it as the peek popup's content, so
        /// the popup shows the same instance that SetTooltipInfo fills with times and description.
        /// </summary>
        CalendarTooltipItem CalTooltipItem
        {
            get
            {
                if (tooltipItemControl == null)
                {
                    tooltipItemControl = new CalendarTooltipItem();
                    ultraPeekPopup1.Content = tooltipItemControl;
                }
                return tooltipItemControl;
            }
        }

        public ResourceAvailabilityViewControl()
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl c'tor started");
            InitializeComponent();

            // The tab image list holds one image, the error provider's icon, at index 0; a tab
            // shows it with ImageIndex 0 for a resource with location conflicts and hides it with
            // -1.
            var ep = new ErrorProvider();
            tabControl1.ImageList = new ImageList();
            tabControl1.ImageList.Images.Add(ep.Icon);

            udvAvailability.showDayHeader = false;
            // Design time uses 15; at run time the interval comes from the system configuration.
            this.udvAvailability.CalendarIncrementBarInterval =
                DesignTime.Check ? 15 : ((SystemConfiguration)GUIConfiguration.getInstance()).CalendarIncrementBarInterval;

            // The same filter type is installed on the print-time day view in
            // doc_InitializeDayViewDaily, so screen and daily printout render appointment text the
            // same way.
            this.udvAvailability.CreationFilter = new CreationFilter_CustomAppointmentText(udvAvailability);
              
            string multipleResMsg = GUIIntercept.ApplyTranslation("Multiple Resource Selection");
            MultiResTooltip.SetToolTip(this.btnMultiRes, multipleResMsg);

            if (!DesignTime.Check)
            {
                if (UserPreferenceContainer.getInstance().RightToLeftSetting)
                {
                    this.RightToLeft = RightToLeft.Yes;

                    // In right-to-left layout the arrow images are swapped so each arrow still
                    // points in its visual direction; the click handlers stay as they are, so
                    // btnNextRange still moves the range later in time.
                    Image tempImage = btnNextRange.Image;
                    btnNextRange.Image = this.btnPrevRange.Image;
                    btnPrevRange.Image = tempImage;
                }
            }

            // At design time empty tables are used so the control can be constructed without the
            // data store; at run time the shared lookup tables are fetched by their data set
            // names.
            mPersonResource = DesignTime.Check ? new PersonResource()
                                        : (PersonResource)RISDataStore.getInstance().getLookupTable(mPersonResource.DataSetName);
            mResourceRole = DesignTime.Check ? new ResourceRole()
                                        : (ResourceRole)RISDataStore.getInstance().getLookupTable(mResourceRole.DataSetName);

            // load available/unavailable indicators
            PopulateAvailabilityColors();

            // Scrolls the day view so the slot for the current time of day is visible on first
            // display.
            udvAvailability.EnsureTimeSlotVisible(DateTime.Now, true);

            // The caches are created before the resource is set below, because loading owners
            // through PopulateResTimeSlotColor and painting through SetupBackgroundColor both read
            // them.
            resStudyTimeSlotColor = new Dictionary<string, Color[]>();
            resStudyAvailableLocations = new Dictionary<string, List<decimal?>[]>();
            resourcesWithConflicts = new List<decimal>();
     
            tbsStudy.SearchPanel = DesignTime.Check ? "" : ((SystemConfiguration)GUIConfiguration.getInstance()).ResourceAvailabilityViewerStudyPnl;
            tbsResName.SearchPanel = DesignTime.Check ? "" : ((SystemConfiguration)GUIConfiguration.getInstance()).ResourceAvailabilityViewerResourcePnl;

            // if the user is authorized to see other users schedules disable the filters, defaulting to view the current logged-in user's schedule
            if (!DesignTime.Check && System.Convert.ToInt32(AuthorizationManager.GetAuthLevelCurrentUser("UI.Scheduling.ResourceAvailabilityViewer.ShowOtherResSchedule")) != 0)
            {
                tbsResName.Enabled = false;
                this.btnMultiRes.Enabled = false;
            }

            // Registered by event name through EventHelper; the handler receives an owner key and
            // a time and answers from resStudyTimeSlotColor, so every owner key the day view
            // paints must already have a cached array.
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(udvAvailability, "SetupBackgroundColor", new SetupBackgroundColorHandler(SetupBackgroundColor));

            // Wired here rather than in InitializeComponent; the handler cancels the menu unless
            // the cursor is over an appointment.
            Velneto.LandeTor.Lib.util.EventHelper.RegisterEvent(cmsApptRightClick, "Opening", new CancelEventHandler(cmsApptRightClick_Opening));

            // Set the date range from today to 6 days later
            dtpToDate.ValueChanged -= dtpDate_ValueChanged;
            // The handler is detached so setting the initial To date, six days after now, does not
            // trigger a load before the locations and the resource are in place.
            dtpToDate.Value = System.DateTime.Now.AddDays(6);
            dtpToDate.ValueChanged += dtpDate_ValueChanged;

            // The locations table must be bound to cmbLocations before a resource is set, because
            // owner keys and GetTimeSlotColor read cmbLocations.SelectedValue while the owners are
            // built.
            mdsResLocations = (ResourceLocations)RISDataStore.getInstance().getLookupTable(mdsResLocations.DataSetName);
            LoadReosurceLocations();
            // Selected resource to the current user; the owners of its days are loaded with the locations in place.
            Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.SetValue(tbsResName, UserContext.getInstance().resourceID_key);
            // Limits the location list to locations in this resource's schedules and resets the
            // combo to index 0.
            FilterLocationsBySelectedResource();

            // Casts tbsResName.SelectedKey to decimal, so a resource must already be selected
            // here; it writes the first TabInfo onto the initial tab.
            RefreshTabPageHeader();

            // setting up the pop-up control
            this.ultraPeekPopup1.PeekLocation = Infragistics.Win.Peek.PeekLocation.AboveItem;
            // The peek popup hides itself 2000 milliseconds after it is shown.
            ultraPeekPopup1.AutoHideDelay = 2000;
            ultraPeekPopup1.CaptionMargin = null;
 
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl c'tor finished");
        }
        /// <summary>
        /// setting up the availability indicatos from web service
        /// </summary>
        private void PopulateAvailabilityColors()
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.PopulateAvailabilityColors() started");
            mDefaultAvailIndKey = DesignTime.Check ? -1 : ((SystemConfiguration)GUIConfiguration.getInstance()).DefAvailIndKey;
            mDefaultUnavailableIndKey = DesignTime.Check ? -1 : ((SystemConfiguration)GUIConfiguration.getInstance()).DefUnAvailIndKey;
            
            AvailabilityIndicator mAvailabilityIndicator = new AvailabilityIndicator();

            if (!DesignTime.Check)
            {
                mAvailabilityIndicator = (AvailabilityIndicator)RISDataStore.getInstance().getLookupTable(mAvailabilityIndicator.DataSetName);
                // The filter has the form "KEY=value" built from the column and the configured
                // key; only the first matching row is used below.
                DataRow[] availableRows = mAvailabilityIndicator.AVAILABILITY_INDICATOR.Select(mAvailabilityIndicator.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn + "=" + mDefaultAvailIndKey);

                if (availableRows.Count() == 0)
                {
                    if (logger.IsErrorEnabled) logger.Error("Didn't find unavailable indicator.");
                    throw new Exception("Didn't find available indicator.");
                }

                mAvailableColor = this.GetColor(availableRows[0] as AvailabilityIndicator.AVAILABILITY_INDICATORRow);

                DataRow[] unavailableRows = mAvailabilityIndicator.AVAILABILITY_INDICATOR.Select(mAvailabilityIndicator.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn + "=" + mDefaultUnavailableIndKey);

                if (unavailableRows.Count() == 0)
                {
                    if (logger.IsErrorEnabled) logger.Error("Didn't find unavailable indicator.");
                    throw new Exception("Didn't find unavailable indicator.");
                }

                mUnavailableColor = this.GetColor(unavailableRows[0] as AvailabilityIndicator.AVAILABILITY_INDICATORRow);
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.PopulateAvailabilityColors() started");
        }

        // sets the context menu actions
        void cmsApptRightClick_Opening(object sender, CancelEventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.cmsApptRightClick_Opening()");
            Point p = this.udvAvailability.PointToClient(Control.MousePosition);
            Appointment contextAppointment = this.udvAvailability.GetAppointmentFromPoint(p);
            if (contextAppointment == null)
            {
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.cmsApptRightClick_Opening() contextAppointment == null");
                e.Cancel = true;
            }
            else
            {
                this.editAppointmentToolStripMenuItem.Enabled = true;
                this.editAppointmentToolStripMenuItem.Tag = contextAppointment;
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.cmsApptRightClick_Opening() finished");
            }
        }

        #region ViewDataInit
 
        /// <summary>
        /// will refresh the current table with the new resource
        /// </summary>
        private void RefreshTabPageHeader()
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.RefreshTabPageHeader()");
            tabControl1.SelectedTab.Text = GetTabPageHeaderText((decimal)tbsResName.SelectedKey, tbsResName.Text, tabControl1.SelectedTab);
            // -1 stands for "no study", the same value the other filters use for an unfiltered
            // study.
            decimal spsCodeKey = -1;
            if (tbsStudy.SelectedKey != null)
            {
                spsCodeKey = (decimal)tbsStudy.SelectedKey;
            }
            // Only the date parts are stored, so a restored tab starts from midnight of its From
            // and To dates.
            tabControl1.SelectedTab.Tag = new TabInfo((decimal)tbsResName.SelectedKey, spsCodeKey, dtpFromDate.DateTime.Date, dtpToDate.DateTime.Date);
            tabControl1.SelectedTab.ImageIndex = -1;

            // Throws when the resource key has no row, since the person key is needed for the
            // conflict check below.
            DataRow[] resourceRows = mPersonResource.RESOURCE_ID.Select(mPersonResource.RESOURCE_ID.RESOURCE_ID_KEYColumn + "=" + tbsResName.SelectedKey);
            if (resourceRows.Count() == 0)
            {
                if (logger.IsErrorEnabled) logger.Error("Resource not found, tbsResName.SelectedKey = " + tbsResName.SelectedKey);
                throw new Exception("Resource not found");
            }
            tabControl1.SelectedTab.ImageIndex = -1;
            var perRow = resourceRows[0] as PersonResource.RESOURCE_IDRow;
            var personKey = perRow.PERSON_KEY;
            if (resourcesWithConflicts.Contains(personKey))
            {
                tabControl1.SelectedTab.ImageIndex = 0;
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.RefreshTabPageHeader() finished");
        }
        /// <summary>
        /// Returns a string that will represent the header of the tab page based on the resource ID key.
        /// </summary>
        /// <param name="resID">Resource ID key</param>
        /// <param name="resName">Resource name</param>
        /// <returns>Tab page header text</returns>
        private string GetTabPageHeaderText(decimal resID, string resName, TabPage selectedTp)
        {
            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.GetTabPageHeaderText(), resID = {0}, resName = {1}", resID, resName));
            string tpText = string.Empty;
            // Cleared first because the lines below only append to the tooltip.
            selectedTp.ToolTipText = string.Empty;
            List<string> roles = new List<string>();

            // get the resource role key from personResource data set
            PersonResource.RESOURCE_IDRow[] resourceRows = (PersonResource.RESOURCE_IDRow[])mPersonResource.RESOURCE_ID.Select(mPersonResource.RESOURCE_ID.RESOURCE_ID_KEYColumn.ColumnName + "=" + resID);
            if (resourceRows.Count() > 0)
            {
                //get person key
                decimal perKey = resourceRows[0].PERSON_KEY;

                // get person roles
                PersonResource.RESOURCE_IDRow[] perResRows = (PersonResource.RESOURCE_IDRow[])mPersonResource.RESOURCE_ID.Select(mPersonResource.RESOURCE_ID.PERSON_KEYColumn.ColumnName + "=" + perKey);
                foreach (PersonResource.RESOURCE_IDRow idRow in perResRows)
                {
                    decimal roleKey = idRow.RESOURCE_ROLE_KEY;
                    DataRow[] roleRows = mResourceRole.RESOURCE_ROLE.Select(mResourceRole.RESOURCE_ROLE.RESOURCE_ROLE_KEYColumn.ColumnName + "=" + roleKey);

                    if (roleRows.Count() > 0)
                    {
                        // get the RoleType desc from resourceRole data set
                        foreach (ResourceRole.RESOURCE_ROLERow roleRow in roleRows)
                        {
                            roles.Add(roleRow.DESCRIPTION);
                        }
                    }
                }

                tpText = string.Format(GUIIntercept.ApplyTranslation("Resource: {0}, Type: "), resName);
                if (roles.Count == 1)
                {
                    tpText += roles[0];
                }
                else if (roles.Count > 1)
                {
                    tpText += roles[0] + "...";
                    string tmpText = string.Join(",", roles.ToArray());
                    selectedTp.ToolTipText = GUIIntercept.ApplyTranslation("Resource Roles: ") + tmpText;
                }
                // Conflicts add a line to the tooltip; when a study is selected a hint to clear it
                // is added, because the study filter limits which schedules are compared between
                // locations.
                if (resourcesWithConflicts.Contains(perKey))
                {
                    if (selectedTp.ToolTipText != string.Empty)
                    {
                        selectedTp.ToolTipText += "\n";
                    }
                    tabControl1.SelectedTab.ImageIndex = 0;
                    selectedTp.ToolTipText += GUIIntercept.ApplyTranslation("This resource has conflicting schedules between locations. " +
                                                                "\nSelect 'All locations' and check 'Show conflicts between locations' to see conflicts.");
                    if (tbsStudy.SelectedKey != null)
                    {
                        selectedTp.ToolTipText = selectedTp.ToolTipText + "\n" + GUIIntercept.ApplyTranslation("To see all conflicts clear selected study");
                    }
                }

            }

            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.GetTabPageHeaderText(), tpText = {0}", tpText));
            return tpText;
        }

        /// <summary>
        /// Calls Refresh Owners from these controls as any filter changes we need to repopulate
        /// and we need to 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbsResName_SelectedKeyChanged(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tbsResName_SelectedKeyChanged()");
            // Refresh Owners and Appointments for the current resource id
            LoadOwnersAndAppointments();
            FilterLocationsBySelectedResource();

            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tbsResName_SelectedKeyChanged() finished");
        }

        /// <summary>
        /// Pairs with dtpDate_DropDown: value changes made while the drop-down calendar is open are
        /// deferred, and on close one dtpDate_ValueChanged call runs if any change occurred. That
        /// call sets the pending flag again, and the finally clears it even if the reload throws.
        /// </summary>
        private void dtpDate_CloseUp(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.dtpDate_CloseUp()");
            try
            {
                // Refresh the selected day header.
                bIsDTPCalenderOpen = false;

                if (bIsDTPValueChanged)
                {
                    this.dtpDate_ValueChanged(sender, e);
                }
            }
            finally
            {
                bIsDTPValueChanged = false;
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.dtpDate_CloseUp() finished");
        }

        private void dtpDate_DropDown(object sender, EventArgs e)
        {
            // While this is true, dtpDate_ValueChanged only records that a change happened and
            // returns.
            bIsDTPCalenderOpen = true;
        }

        /// <summary>
        /// When the Date changes we need to update the Calendar display and the owners window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.dtpDate_ValueChanged()");
            // Recorded so dtpDate_CloseUp knows it has to reload once the drop-down closes.
            bIsDTPValueChanged = true;
            // If the Calendar is open, we don't want to continue with the refresh. We need to wait for the calendar
            // to close up.
            if (bIsDTPCalenderOpen)
            {
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.dtpDate_ValueChanged() bIsDTPCalenderOpen is true");
                return;
            }
            // check correctnes of the date range
            if (dtpFromDate.DateTime > dtpToDate.DateTime)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Incorrect date range was chosen."));
            }

            DateTime to = dtpToDate.DateTime.Date;
            DateTime from = dtpFromDate.DateTime.Date;
            // check max length of the date range
            if (to - from > new TimeSpan(14, 0, 0, 0))
            {
                MessageBoxCS.Show("You have exceeded the maximal date range of 14 days");
                dtpToDate.Value = dtpFromDate.DateTime.Date.AddDays(14);
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.dtpDate_ValueChanged() You have exceeded the maximal date range of 14 days");
            }
            else
            {
                // Refresh Owners and Appointments for the current resource id. Rebuild our appointment list at this point as well, because we're switching
                // to another day.
                LoadOwnersAndAppointments();
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.dtpDate_ValueChanged() finised");
            }
        }
        private void tbsStudy_SelectedKeyChanged(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tbsStudy_SelectedKeyChanged()");
            // Refresh Owners and Appointments for the current resource id
            LoadOwnersAndAppointments();
        }

        /// <summary>
        /// With -1 every appointment is reset to black text and a green bar; with a study key,
        /// appointments whose StudyKeys lack it are greyed out and matching ones keep the black and
        /// green that AddAppointment gave them.
        /// </summary>
        private void UpdateAptAppearance(decimal spsCodeKey)
        {
            foreach (Appointment apt in availabilityCalendarInfo.Appointments)
            {
                if (spsCodeKey == -1)   // if unfiltered
                {
                    apt.Appearance.ForeColor = Color.Black;
                    apt.BarColor = Color.Green;
                }
                else if (!apt.StudyKeys.Contains((decimal)spsCodeKey))
                {
                    apt.Appearance.ForeColor = Color.Gray;
                    apt.BarColor = Color.Gray;
                }
            }
        }

        /// <summary>
        /// This function will reload the each timeslot color of the Availabiltiy Calendar
        /// with the timeslot's status indicator.
        /// invokes methods AddAppointment, LoadCurrentAvailabilityOwners and UpdateOccupation.
        /// </summary>
        private void LoadOwnersAndAppointments()
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.LoadOwnersAndAppointments()");
            GuiHelper.HideWithLoadingScreen(this);
            try
            {
                if (tbsResName.SelectedKey == null)
                {
                    MessageBoxCS.Show("A valid resource must be selected.");
                    if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.LoadOwnersAndAppointments() A valid resource must be selected.");
                    return;
                }

                // The fetch runs from midnight of From to 23:59:59 of To, so appointments late on
                // the last day are included; From day D and To day D+2 fetch D 00:00:00 through
                // D+2 23:59:59.
                DateTime fromDate = new DateTime(dtpFromDate.DateTime.Date.Year,
                    dtpFromDate.DateTime.Date.Month,
                    dtpFromDate.DateTime.Date.Day
                    );
                DateTime toDate = new DateTime(dtpToDate.DateTime.Date.Year,
                    dtpToDate.DateTime.Date.Month,
                    dtpToDate.DateTime.Date.Day,
                    23,59,59
                    );

                // Owners must exist before appointments are added, since GetOwner searches them by
                // date.
                LoadCurrentAvailabilityOwners();

                var appTask = ((ServiceWse)RISDataStore.getInstance()).getResourceAppointments((decimal)tbsResName.SelectedKey, fromDate, toDate);
                List<ResourceAppointment> appList = appTask.ToList();
                foreach (ResourceAppointment resApp in appList)
                {
                    this.AddAppointment(resApp);
                }
                decimal spsCodeKey = -1;// for showing of all appts
                if (tbsStudy.SelectedKey != null)
                {
                    spsCodeKey = (decimal)tbsStudy.SelectedKey;
                }
                UpdateAptAppearance(spsCodeKey);
                // Occupation is appended only when the current user's level for this authorization
                // is 0; the unassigned owner is skipped.
                if (System.Convert.ToInt32(AuthorizationManager.GetAuthLevelCurrentUser("UI.Scheduling.ResourceAvailabilityViewer.ViewOccupationPercentage")) == 0)
                {
                    foreach (Owner resOwner in availabilityCalendarInfo.Owners)
                    {
                        if (resOwner.IsUnassigned)
                            continue;
                        this.UpdateOccupation(resOwner);
                    }
                }
                // Runs after coloring so resourcesWithConflicts already holds conflicts found for
                // this range.
                RefreshTabPageHeader();
            }
            finally
            {
                GuiHelper.RemoveLoadingScreen(this);
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.LoadOwnersAndAppointments()");
        }

        /// <summary>
        /// This function will add the appointment to the Availability Calendar.
        /// </summary>
        /// <param name="resApp">The ResourceAppointment containing the relevant information.</param>
        private void AddAppointment(ResourceAppointment resApp)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.AddAppointment()");
            // All on-screen appointments share the active day's date; which day an appointment
            // belongs to is carried by its owner, and each owner stands for one date.
            DateTime displayDate = udvAvailability.CalendarInfo.ActiveDay.Date;

            DateTime origStartTime = resApp.AppointmentDate;
            DateTime origEndTime = resApp.AppointmentDate.AddMinutes(Convert.ToDouble(resApp.Duration));

            DateTime startTime = new DateTime(displayDate.Year, displayDate.Month, displayDate.Day, origStartTime.Hour, origStartTime.Minute, origStartTime.Second, 0);
            DateTime endTime = new DateTime(displayDate.Year, displayDate.Month, displayDate.Day, origEndTime.Hour, origEndTime.Minute, origEndTime.Second, 0);

            bool overnightAppt = false;
            // if the end date is not the same as the start date, then set the end time to be 11:59:59.
            // This occurs when the date range of the availability calendar covers multiple days
            if ((origStartTime.Year != origEndTime.Year) || (origStartTime.Month != origEndTime.Month)
                    || (origStartTime.Day != origEndTime.Day))
            {
                endTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 23, 59, 59);
                overnightAppt = true;
            }

            // For the weekly printout the real dates are kept, since the week layout places
            // appointments by date rather than by owner column.
            if (mKeepOrigAptDate)
            {
                startTime = origStartTime;
                endTime = origEndTime;
            }

            Appointment appointment = new Appointment(startTime, endTime);
            // GetOwner must find an owner for the appointment date; the fetched range matches the
            // owners built from the same date pickers.
            appointment.Owner = this.GetOwner(resApp.AppointmentDate);
            appointment.OwnerKey = GetOwner(resApp.AppointmentDate).Key;
            appointment.Appearance.ForeColor = System.Drawing.Color.Black;
            appointment.SPS_ID = resApp.SPS_ID;
            appointment.Locked = true;

            appointment.Location = resApp.ModalityDescription + "@" + resApp.Location; // this is very strange but Infra Did't tell us a better way. We need this on the availability viewer printout.

            appointment.Subject = resApp.StudyDescription;
            appointment.BarColor = Color.Green;

            appointment.Visible = true;
            // A single SPS code key is stored; UpdateAptAppearance matches against it and
            // SetTooltipInfo reads element 0.
            appointment.StudyKeys = new List<decimal>() { resApp.SPSCodeKey };
            string attendingRes = string.Empty;
            foreach (var attRes in resApp.AttendingResources)
            {
                attendingRes += attRes.LastName + " " + attRes.FirstName + " (" + attRes.RoleDescription + ")" + Environment.NewLine;
            }
            // The Tag holds the full tooltip text, which UdvAvailabilityToolTipRequested returns
            // for a matching SPS_ID.
            appointment.Tag = GUIIntercept.ApplyTranslation("Study: ") + resApp.StudyDescription + Environment.NewLine +
                GUIIntercept.ApplyTranslation("Modality: ") + resApp.ModalityDescription + Environment.NewLine +
                GUIIntercept.ApplyTranslation("Location: ") + resApp.Location + Environment.NewLine +
                GUIIntercept.ApplyTranslation("Patient Name: ") + resApp.PatientLastName + " " + resApp.PatientFirstName + Environment.NewLine +
                GUIIntercept.ApplyTranslation("Attending Personnel: ") + attendingRes;

            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.AddAppointment() app.Tag = {0}", appointment.Tag));
           
            udvAvailability.CalendarInfo.Appointments.Add(appointment);
            if (overnightAppt)
            {
                // The next day's owner is the one at the following index; owners are added in date
                // order, so index plus one is the next date.
                Owner owner = this.udvAvailability.CalendarInfo.Owners[appointment.OwnerKey];
                if (owner != null)
                {
                    int aptDayIdx = owner.Index;
                    aptDayIdx++;
                    if (this.udvAvailability.CalendarInfo.Owners.Count > aptDayIdx)
                    {
                        // Only the fields set here are copied, so the continuation carries no
                        // patient or attending data into its tooltip.
                        ResourceAppointment resAptNew = new ResourceAppointment();
                        resAptNew.AppointmentDate = new DateTime(origEndTime.Year, origEndTime.Month, origEndTime.Day, 0, 0, 0);
                        // Duration is the minutes from midnight to the original end, e.g. an end
                        // at 00:30 gives 30.
                        resAptNew.Duration = Convert.ToDecimal(origEndTime.Subtract(resAptNew.AppointmentDate).TotalMinutes);
                        resAptNew.Location = resApp.Location;
                        resAptNew.ModalityDescription = resApp.ModalityDescription;
                        resAptNew.SPS_ID = resApp.SPS_ID;
                        resAptNew.StudyDescription = resApp.StudyDescription;

                        AddAppointment(resAptNew);
                    }
                }
            }
        }

        /// <summary>
        /// This function will find the owner by appointment Date.
        /// It is used when printing the weekly view, as the weekly view button press does not
        /// change the active date so we can never rely on the activeDay when adding an appt
        /// to the printView
        /// </summary>
        /// <param name="AppointmentDate"></param>
        /// <returns></returns>
        private Owner GetOwner(DateTime AppointmentDate)
        {
            Owner owner = null;
            foreach (Owner o in udvAvailability.CalendarInfo.Owners)
            {
                if (((o.Tag != null) && (((DateTime)(o.Tag)).Date.Equals(AppointmentDate.Date))))
                {
                    owner = o;
                }
            }
            return owner;
        }
     
        /// <summary>
        /// This function will load the owners into the ultraDayAvailability.
        /// </summary>
        public void LoadCurrentAvailabilityOwners()
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.LoadCurrentAvailabilityOwners()");
            DateTime fromDate = dtpFromDate.DateTime.Date;
            DateTime toDate = dtpToDate.DateTime.Date;
            TimeSpan span = toDate - fromDate;
            DateTime date = fromDate;

            // Existing owners are removed before new ones are added, and the colour cache is
            // cleared so painting does not use values from the removed owners.
            Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.ClearControlsWithDispose(availabilityCalendarInfo.Owners);

            availabilityCalendarInfo.Owners.ClearTimeColourCache();
            for (int i = 0; i <= span.Days; i++)
            {
                // Study and location are written into the key, so a different study or location
                // gives a different key and its own cached arrays.
                string studyID = "-1";
                if (tbsStudy.SelectedKey != null)
                {
                    studyID = ((decimal)tbsStudy.SelectedKey).ToString();
                }

                string locationID = "";
                // The All locations row carries DBNull, which leaves the last key part empty, as
                // in "ticks~12~-1~" for resource 12 with no study.
                if (cmbLocations.SelectedValue != DBNull.Value)
                {
                    locationID = ((decimal)cmbLocations.SelectedValue).ToString();
                }

                Owner owner = availabilityCalendarInfo.Owners.Add(date.AddDays(i).Ticks.ToString() + "~" + ((decimal)tbsResName.SelectedKey).ToString() +
                    "~" + studyID +"~" + locationID.ToString(),
                    DateTimeUtil.AddDayOfWeekToDateFormat(date.AddDays(i)));
                // GetOwner relies on this Tag to find an owner by date.
                owner.Tag = date.AddDays(i);
                owner.ToolTip = DateTimeUtil.AddDayOfWeekToDateFormat(date.AddDays(i));
                owner.Visible = true;

                // add each resource's status indicator for each timeslot of this day
                PopulateResTimeSlotColor(owner);
            }

            // Only the date owners are shown.
            availabilityCalendarInfo.Owners.UnassignedOwner.Visible = false;
            availabilityCalendarLook.OwnerHeaderAppearance.TextVAlign = Infragistics.Win.VAlign.Middle;
        }

        /// <summary>
        /// This function will add populate ResourceStudyTimeSlotItems colors dictionary for the particular resource and study timeslot
        /// </summary>
        /// <param name="owner">owner</param>
        /// <returns type="void"></returns>
        private void PopulateResTimeSlotColor(Owner owner)
        {
            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.PopulateResTimeSlotColor() owner.Key = {0}", owner.Key));
            if (resStudyTimeSlotColor.ContainsKey(owner.Key))
            {
                if (mRefresh)
                {
                    resStudyTimeSlotColor.Remove(owner.Key);
                    resStudyAvailableLocations.Remove(owner.Key);
                }
                else
                {
                    return;
                }
            }

            Color[] resTimeSlotColor = new Color[1440]; // represents a schedule for one day, contatining 1440 intervals of 1 minute each
            List<decimal?>[] resTimeSlotLocations = new List<decimal?>[1440];
            for (int i = 0; i < resTimeSlotColor.Length; i++)
            {
                int hr = i / 60;
                int min = i % 60;
                int sec = 0;
                // Today's date is only a carrier; GetTimeSlotColor takes the date from the owner
                // key and uses only the hour and minute of this value.
                DateTime time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hr, min, sec);
                List<decimal?> timeSlotLocations;
                var timeSlotStatusColor = GetTimeSlotColor(owner.Key, time, out timeSlotLocations);
                resTimeSlotColor[i] = timeSlotStatusColor;
                resTimeSlotLocations[i] = timeSlotLocations;
            }

            resStudyTimeSlotColor.Add(owner.Key, resTimeSlotColor);
            resStudyAvailableLocations.Add(owner.Key, resTimeSlotLocations);
        }

        /// <summary>
        /// get time slot's conflicting locations, works on a column clicked event
        /// </summary>
        private List<decimal?> GetConflictingLocations(string OwnerInfo, DateTime time)
        {
            int timeIndex = time.Hour * 60 + time.Minute;
            if (resStudyAvailableLocations.ContainsKey(OwnerInfo))
            {
                return resStudyAvailableLocations[OwnerInfo][timeIndex];
            }
            return null;    
        }

        /// <summary>
        /// Answers from the cache without computing; with Show conflicts checked, an available
        /// minute covered by more than one location source is painted red. The dictionaries are
        /// indexed directly, so every painted owner key must be cached first.
        /// </summary>
        private Color SetupBackgroundColor(object sender, string OwnerInfo, DateTime time)
        {
            int timeIndex = time.Hour * 60 + time.Minute;
            if (chkShowConflicts.Checked)
            {
                // The conflict list is only built under All locations, which is why
                // cmbLocations_SelectedIndexChanged disables this checkbox for a specific
                // location.
                if (resStudyAvailableLocations[OwnerInfo][timeIndex].Count > 1 && resStudyTimeSlotColor[OwnerInfo][timeIndex] == mAvailableColor)
                {
                    return Color.Red;
                }
            }
            return resStudyTimeSlotColor[OwnerInfo][timeIndex];
        }
        /// <summary>
        /// get time slot status color
        /// </summary>
        /// <param name="OwnerInfo"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        private Color GetTimeSlotColor(string OwnerInfo, DateTime time, out List<decimal?> locations)
        {
            string[] ownerInfoArray = Regex.Split(OwnerInfo, "~");
            long ticks = long.Parse(ownerInfoArray[0]);
            string resKey = ownerInfoArray[1];

            DateTime dateTime = new DateTime(ticks);
            DateTime timeOfDay = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, time.Hour, time.Minute, time.Second, 0);

            DataRow[] resourceRows = mPersonResource.RESOURCE_ID.Select(mPersonResource.RESOURCE_ID.RESOURCE_ID_KEYColumn + "=" + resKey.ToString());
            if (resourceRows.Count() == 0)
            {
                if (logger.IsErrorEnabled) logger.Error("ResourceAvailabilityViewControl.GetTimeSlotColor() Resource not found");
                throw new Exception("Resource not found");
            }
            PersonResource.RESOURCE_IDRow resRow = resourceRows[0] as PersonResource.RESOURCE_IDRow;

            decimal perKey = resRow.PERSON_KEY;

            decimal spsCodeKey = -1;
            if (tbsStudy.SelectedKey != null)
            {
                spsCodeKey = Convert.ToDecimal(tbsStudy.SelectedKey);
            }

            decimal? locationKey = null;
            if (cmbLocations.SelectedValue != DBNull.Value)
            {
                locationKey = Convert.ToDecimal(cmbLocations.SelectedValue);
            }

            // check per location if resource has schedule
            if (locationKey != null)
            {
                locations = null;
                List<DateSpan> spanList = GetPersonAvailability(perKey, spsCodeKey, timeOfDay, locationKey);

                foreach (DateSpan span in spanList)
                {
                    // Start is inclusive and end exclusive: for a span 08:00 to 12:00, 11:59 is
                    // available and 12:00 is not.
                    if ((span.Start.CompareTo(timeOfDay) <= 0) && (span.End.CompareTo(timeOfDay) > 0))
                    {
                        return mAvailableColor;
                    }
                }
                return mUnavailableColor;
            }
            else    // we are checking "All locations" and need to check per location
            {
                // Under All locations the per-location work and the conflict list come from
                // GetPersonAvailabilityAllLocations.
                return GetPersonAvailabilityAllLocations(perKey, spsCodeKey, timeOfDay, out locations);
            }
        }
        /// <summary>
        /// This function will get the resource schedule.
        /// </summary>
        /// <param name="perKey"></param>
        /// <param name="spsCodeKey"></param>
        /// <param name="timeOfDay"></param>
        /// <returns></returns>
        private List<DateSpan> GetPersonAvailability(decimal perKey, decimal spsCodeKey, DateTime timeOfDay,
                                                    decimal? resourceLocationKey)
        {
            List<decimal> visitedTemplatesKeys = new List<decimal>();
            List<DateSpan> listOfScheduleDateSpans = new List<DateSpan>();

            ResourceSchedule resSchedule = ProcedureCodePickerCtr.mResourceSchedule;
            
            // In general we get here 1 or 2 resource schedules, one for All SPS codes the other for a special SPS Code i.e. MRI
            string filter = resSchedule.RESOURCE_SCHEDULE.RESOURCE_PERSON_KEYColumn.ColumnName + " = " + perKey;
            if (spsCodeKey != -1)   // we have to filter by sps code key
            {
                filter = filter + " AND " + resSchedule.RESOURCE_SCHEDULE.SPS_CODE_KEYColumn.ColumnName + " = " +spsCodeKey;
            }

            // A null location selects only rows whose location is null, so location-less schedules
            // are evaluated as a source of their own.
            if (resourceLocationKey != null)  
            {
                // check also for location as we are checking a specific location
                filter = filter + String.Format(" AND {0} = {1}", resSchedule.RESOURCE_SCHEDULE.RESOURCE_LOCATION_KEYColumn.ColumnName, resourceLocationKey);
            }
            else
            {
                // check files with null location
                filter = filter + String.Format(" AND {0} IS NULL ", resSchedule.RESOURCE_SCHEDULE.RESOURCE_LOCATION_KEYColumn.ColumnName);
            }

            DataRow[] resScheduleRows = resSchedule.RESOURCE_SCHEDULE.Select(filter);

            // get(s) resource schedule(s), if any found.
            if (resScheduleRows != null && resScheduleRows.Length > 0)
            {
                foreach (DataRow row in resScheduleRows)
                {
                    ResourceSchedule.RESOURCE_SCHEDULERow resScheduleRow = row as ResourceSchedule.RESOURCE_SCHEDULERow;

                    decimal stKey = resScheduleRow.SCHEDULE_TEMPLATE_KEY;

                    if (visitedTemplatesKeys.Contains(stKey))
                    {
                        continue;
                    }

                    visitedTemplatesKeys.Add(stKey);    // visit schedule template at most once per person

                    List<DateSpan> spanList = new List<DateSpan>();
                    // The template version is chosen for the date of timeOfDay, so a template
                    // change takes effect per day across a range.
                    decimal STVKey = FindTemplateVersion(resScheduleRow.SCHEDULE_TEMPLATE_KEY, timeOfDay);
                    // get template items, for the one-day week that starts on a Monday and coresponds to provided timeOfDay.

                    int dayNum = (int)timeOfDay.DayOfWeek;

                    ScheduleTemplate st = ProcedureCodePickerCtr.mScheduleTemplate;

                    // Items are filtered by template version, weekday and the scheme configured as
                    // the default.
                    DataRow[] templateItemRows = Velneto.LandeTor.r2Common.Utils.DataSet.LookupTableSelectHelper.Select
                                                 (st.SCHEDULE_TEMPLATE_ITEM, 
                                                    st.SCHEDULE_TEMPLATE_ITEM.SCHEDULE_TEMPLATE_VERSION_KEYColumn.ColumnName + " = "
                                                        + STVKey + " and "
                                                    + st.SCHEDULE_TEMPLATE_ITEM.DAY_OF_WEEKColumn.ColumnName + " = "
                                                        + dayNum + " and "
                                                    + st.SCHEDULE_TEMPLATE_ITEM.SCHEDULE_SCHEME_KEYColumn.ColumnName + " = "
                                                        + ((SystemConfiguration)GUIConfiguration.getInstance()).scheduleTemplateDefaultScheme,
                                                    "", 5);


                    // for each item having mDefaultAvailIndKey, create set an ending time of 00:00 and add a DateSpan having start
                    // set to the time of starting time of item and end set to 00:00 of the next day.
                    foreach (DataRow templateItemRow in templateItemRows)
                    {
                        // the item status key needs to be available, in order for us to add availability to it.
                        if (mDefaultAvailIndKey != ((ScheduleTemplate.SCHEDULE_TEMPLATE_ITEMRow)templateItemRow).AVAILABILITY_INDICATOR_KEY)
                        {
                            continue;
                        }

                        // Only the hour and minute of the stored times are used; they are moved
                        // onto the date being evaluated and seconds are dropped.
                        DateTime from = (DateTime)templateItemRow[st.SCHEDULE_TEMPLATE_ITEM.FROM_TIMEColumn.ColumnName];
                        DateTime to = (DateTime)templateItemRow[st.SCHEDULE_TEMPLATE_ITEM.TO_TIMEColumn.ColumnName];
                        from = new DateTime(timeOfDay.Year, timeOfDay.Month, timeOfDay.Day, from.Hour, from.Minute, 0);
                        to = new DateTime(timeOfDay.Year, timeOfDay.Month, timeOfDay.Day, to.Hour, to.Minute, 0);
                        // An end at or before the start, such as 22:00 to 00:00, is clipped to
                        // 23:59:59 of the same day, giving 22:00 to 23:59:59.
                        if (to.CompareTo(from) <= 0)
                        {
                            to = new DateTime(timeOfDay.Year, timeOfDay.Month, timeOfDay.Day, 23, 59, 59);
                        }
                        DateSpan span = new DateSpan(from, to);
                        spanList.Add(span);
                    }
                    // Spans from several templates are merged so overlapping hours count once.
                    listOfScheduleDateSpans = DateSpan.UnionSpans(listOfScheduleDateSpans, spanList);
                }

                // get exception list for this person
                // the exception list contains exception items containing from time, to time, indicator key, each item is stored into a DateSpan object
                List<DateSpan> listOfExceptionDateSpans = GetResourceExceptionsByAvailKey(perKey, timeOfDay, mDefaultAvailIndKey, resourceLocationKey);
                // Available exceptions extend the schedule before unavailable exceptions are
                // removed, so an unavailable exception wins where both overlap.
                listOfScheduleDateSpans = DateSpan.UnionSpans(listOfScheduleDateSpans, listOfExceptionDateSpans);

                ReduceAvailablityBasedOnSPSList(listOfScheduleDateSpans, perKey, timeOfDay, resourceLocationKey);
            }
            return listOfScheduleDateSpans;
        }

        /// <summary>
        /// Colors one minute under All locations. Each distinct location that has a schedule row is
        /// evaluated, then schedules without a location, and every source whose spans cover the
        /// minute is added to conflictingLocations, a location key or null. Location-less available
        /// exceptions are united in and unavailable ones cut out before the final test. An
        /// available minute with more than one covering source adds the person to
        /// resourcesWithConflicts.
        /// </summary>
        private Color GetPersonAvailabilityAllLocations(decimal perKey, decimal spsCodeKey, DateTime timeOfDay, out  List<decimal?> conflictingLocations)
        {
            conflictingLocations = new List<decimal?>();
            List<decimal> visitedTemplatesKeys = new List<decimal>();
            List<DateSpan> accumulatedSchedule = new List<DateSpan>();
            List<DateSpan> tmpSchedule;

            ResourceSchedule resSchedule = ProcedureCodePickerCtr.mResourceSchedule;

            string filter = resSchedule.RESOURCE_SCHEDULE.RESOURCE_PERSON_KEYColumn.ColumnName + " = " + perKey;
            if (spsCodeKey != -1)   // we have to filter by sps code key
            {
                filter = filter + " AND " + resSchedule.RESOURCE_SCHEDULE.SPS_CODE_KEYColumn.ColumnName + " = " + spsCodeKey;
            }

            ResourceSchedule.RESOURCE_SCHEDULERow[] resScheduleRows = (ResourceSchedule.RESOURCE_SCHEDULERow[])resSchedule.RESOURCE_SCHEDULE.Select(filter);
            
            // Distinct keys, so a location with several schedule rows is evaluated once; rows with
            // a null location are handled in step 2.
            IEnumerable<decimal> resourceLocationKeysList = resScheduleRows.Where(x => !x.IsRESOURCE_LOCATION_KEYNull()).Select(x => x.RESOURCE_LOCATION_KEY).Distinct();

            // 1. get schedules by location
            foreach (decimal locationKey in resourceLocationKeysList)
            {
                // Each call also applies that location's own exceptions, so a location's spans are
                // already reduced before being merged.
                tmpSchedule = GetPersonAvailability(perKey, spsCodeKey, timeOfDay, locationKey);

                foreach (DateSpan tmp in tmpSchedule)
                {
                    if ((tmp.Start.CompareTo(timeOfDay) <= 0) && (tmp.End.CompareTo(timeOfDay) > 0))
                    {
                        conflictingLocations.Add(locationKey);
                        if (!resourcesWithConflicts.Contains(perKey))
                        {
                            tabControl1.SelectedTab.ImageIndex = 0;
                        }
                    }
                }

                accumulatedSchedule = DateSpan.UnionSpans(accumulatedSchedule, tmpSchedule);
            }

            // 2. get schedules without location (assigned to all locations)
            tmpSchedule = GetPersonAvailability(perKey, spsCodeKey, timeOfDay, null);

            foreach (DateSpan tmp in tmpSchedule)
            {
                if ((tmp.Start.CompareTo(timeOfDay) <= 0) && (tmp.End.CompareTo(timeOfDay) > 0))
                {
                    // Null stands for schedules that apply to all locations; SetToolTipText lists
                    // it as "All locations".
                    conflictingLocations.Add(null);
                }
            }
            accumulatedSchedule = DateSpan.UnionSpans(accumulatedSchedule, tmpSchedule);
            
            // 3. exceptions without location (belonging to all locations)
            List<DateSpan> listOfExceptionDateSpans = GetResourceExceptionsByAvailKey(perKey, timeOfDay, mDefaultAvailIndKey, null);
            accumulatedSchedule = DateSpan.UnionSpans(accumulatedSchedule, listOfExceptionDateSpans);
            
            // Only location-less unavailable exceptions are removed here; location-specific ones
            // were applied inside each GetPersonAvailability call.
            ReduceAvailablityBasedOnSPSList(accumulatedSchedule, perKey, timeOfDay, null);
            foreach (DateSpan span in accumulatedSchedule)
            {
                if ((span.Start.CompareTo(timeOfDay) <= 0) && (span.End.CompareTo(timeOfDay) > 0))
                {
                    if (conflictingLocations.Count > 1)
                    {
                        if (!resourcesWithConflicts.Contains(perKey))
                        {
                            resourcesWithConflicts.Add(perKey);
                        }
                    }
                    return mAvailableColor;
                }
            }

            // Cleared for an unavailable minute so SetupBackgroundColor and SetToolTipText never
            // report conflicts there.
            conflictingLocations.Clear();

            return mUnavailableColor;
        }

        private decimal FindTemplateVersion(decimal stKey, DateTime date)
        {
            ScheduleTemplate st = ProcedureCodePickerCtr.mScheduleTemplate;
            return SchedulingClientAdapter.SchedulerHelperClient.FindTemplateVersion(stKey, date, st);
        }

        /// <summary>
        ///  returns a color coresponding to availabilityIndicator color
        /// </summary>
        /// <param name="indicator">resource availability indicator</param>
        /// <returns type="Color"></returns>
        private Color GetColor(AvailabilityIndicator.AVAILABILITY_INDICATORRow indicator)
        {
            if (indicator != null)
            {
                string colorColumnName = SchColors.GetInstance().IndicatorColorColumn; //"ONLINE_RGB_COLOR";
                decimal statusKey = indicator.AVAILABILITY_INDICATOR_KEY;

                string[] colorArray = indicator[colorColumnName].ToString().Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
                if (colorArray.Length == 3 )
                {
                    Color tmpColor = Color.FromArgb(Int32.Parse(colorArray[0]),
                                                Int32.Parse(colorArray[1]),
                                                Int32.Parse(colorArray[2])
                                                 );
                    return tmpColor;
                }
            }
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// This function will update the occupation tag in the Availability Owner.
        /// </summary>
        /// <param name="owner">The Availability Owner.</param>

        private void UpdateOccupation(Owner owner)
        {
            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.UpdateOccupation() owner.Key= {0}", owner.Key));
            // If this is the unassigned owner then return.
            if (owner.Name.Contains(GUIIntercept.ApplyTranslation("Occupation")))
            {
                return;
            }
            string[] ownerInfoArray = Regex.Split(owner.Key, "~");
            long ticks = long.Parse(ownerInfoArray[0]);
            
            DateTime timeOfDay = new DateTime(ticks);
            int occupiedTime = 0;       // total occupied time for the day
            int totalMinutes = 0;       // total availability time for the day
            string tmpOccupation = System.Environment.NewLine + GUIIntercept.ApplyTranslation("Occupation") + ": ";

            foreach (Appointment app in availabilityCalendarInfo.Appointments)
            {
                if (app.OwnerKey == owner.Key)  // if appointment is for the owner, in all cases
                {
                    // Each appointment's length is rounded to whole minutes before summing; both
                    // halves of an appointment split at midnight count on their own owners.
                    occupiedTime += Convert.ToInt32((app.EndDateTime - app.StartDateTime).TotalMinutes);
                }
            }

            Color[] resColors = resStudyTimeSlotColor[owner.Key];
            for (int i = 0; i < resColors.Length; i++)
            {
                if (resColors[i] == mAvailableColor)
                {
                    totalMinutes++;
                }
            }

            if (totalMinutes == 0)
            {
                tmpOccupation += "N/A";
            }
            else
            {
                tmpOccupation = tmpOccupation + decimal.Round(((decimal)occupiedTime / (decimal)totalMinutes) * 100, 2).ToString() + "%";
            }
            owner.Name += tmpOccupation;
            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.UpdateOccupation() owner.Name = {0}", owner.Name));
        }
        /// <summary>
        /// This function will reduce the resource availability based on from and end time list items in acceptedExceptions.
        /// invokes methods ReduceAvailablityExceptions, GetResourceExceptionsByAvailKey
        /// </summary>
        private void ReduceAvailablityBasedOnSPSList(List<DateSpan> list, decimal perKey, DateTime timeOfDay,
                                                decimal? resourceLocationKey)
        {
            List<DateSpan> spList = new List<DateSpan>();
            //unavailable
            List<DateSpan> exceptionList = GetResourceExceptionsByAvailKey(perKey, timeOfDay, mDefaultUnavailableIndKey, resourceLocationKey);

            if (spList == null || spList.Count == 0)
            {
                spList = exceptionList;
            }
            else if (exceptionList != null && exceptionList.Count > 0)
            {
                spList = DateSpan.UnionSpans(spList, exceptionList);
            }
            for (int i = 0; i < list.Count; i++)
            {
                DateSpan orgSpan = list[i];

                foreach (DateSpan exc in spList)
                {
                    DateSpan[] Temp = orgSpan.Subtract(exc);

                    // A null result is taken as the exception covering the whole span, so the span
                    // is dropped; stepping i back keeps the loop on the element that moved into
                    // this index.
                    if (Temp == null)
                    {
                        list.Remove(orgSpan);
                        i--;
                        break;
                    }
                    else if (Temp.Length == 1 && (Temp[0] == orgSpan || Temp[0].Start.CompareTo(Temp[0].End) == 0))
                    {
                        continue;
                    }
                    else if (Temp.Length == 2)
                    {
                        list.Remove(orgSpan);
                        // The two pieces go to the end of the list and are checked again against
                        // every exception when the loop reaches them.
                        list.AddRange(Temp);
                        i--;
                        break;
                    }
                    else if (orgSpan.Start.CompareTo(Temp[0].Start) == 0)
                    {
                        orgSpan.End = Temp[0].End;
                    }
                    else if (orgSpan.End.CompareTo(Temp[0].End) == 0)
                    {
                        orgSpan.Start = Temp[0].Start;
                    }
                    else
                    {
                        orgSpan.Start = Temp[0].Start;
                        orgSpan.End = Temp[0].End;
                    }
                }
            }
            list.Sort();
        }

        /// <summary>
        /// This function is responsible for converting a time slot and date into CRDateTime.
        /// let's say time slot = 12 and day = 28-03-2007 data offset = 0 
        /// assume calendar interal(1,30,1,60) = 1 min therfore each interval has 60/2 = 30 slots per hour
        /// 0 + ( 12 / 30) = 0.4 (Hours), 60 * 0.4 = 24 (Minutes) so this function will return 28-03-2007 00:24:00
        /// </summary>
        /// <param name="TimeSlot">The time slot.</param>
        /// <param name="Day">The Day.</param>
        /// <returns>The date time.</returns>
        private DateTime ConvertIndexToTime(int TimeSlot, DateTime Day)
        {
            Day = Day.Date;
            // If the CalendarIncrementBarInterval ever include something other than minutes,
            // We need to modify this function. We need to know what interval is being aggregated e.g. 60 for an hour.

            int timeSlotMinutes = TimeSlot / 2;
            return Day.AddMinutes(timeSlotMinutes);

        }

        /// <summary>
        /// Use resource schedule exception table to find exceptions for the poPerKey
        /// </summary>
        /// <param name="aResourceKey">[in]resource for which we need to retireve the exceptions</param>
        /// <param name="aTimeOfDay">[in]only exceptions for that day only </param>
        /// <param name="aAvailabilityKey">[in]availability indicator</param>
        /// <returns>List of exceptions having the aAvailabilityKey</returns>
        private List<DateSpan> GetResourceExceptionsByAvailKey(decimal aResourceKey, DateTime aTimeOfDay, decimal aAvailabilityKey,
                                                    decimal? resourceLocationKey)
        {
            DateSpan workingDay = new DateSpan(aTimeOfDay, aTimeOfDay.AddDays(2));// to include late night ticks
            List<DateSpan> listOfExcByKey = new List<DateSpan>();
            List<DateSpan> listOfExc = GetListOfResourceAvailabilityExceptions(aResourceKey, resourceLocationKey);

            foreach (DateSpan exception in listOfExc)
            {
                if (decimal.Parse(exception.Tag.ToString()) == aAvailabilityKey && exception.Intersect(workingDay) != DateSpan.NoValueDateSpan)
                {
                    listOfExcByKey.Add(exception);
                }
            }
            return listOfExcByKey;
        }

        /// <summary>
        /// This function will get the resource schedule availability exceptions.
        /// </summary>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        private List<DateSpan> GetListOfResourceAvailabilityExceptions(decimal resourceKey, decimal? resourceLocationKey)
        {
            List<DateSpan> spanList = new List<DateSpan>();
            string filter = ProcedureCodePickerCtr.mResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.PERSON_KEYColumn.ColumnName + " = " + resourceKey;
            if (resourceLocationKey != null)
            {  
                filter = filter + String.Format(" AND {0} = {1}", ProcedureCodePickerCtr.mResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.RESOURCE_LOCATION_KEYColumn.ColumnName, resourceLocationKey);
            }
            else
            {
                filter = filter + String.Format(" AND {0} IS NULL ", ProcedureCodePickerCtr.mResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.RESOURCE_LOCATION_KEYColumn.ColumnName);
            }

            // Create a sql query to find any resource exceptions.
            DataRow[] resourceExceptionRows = ProcedureCodePickerCtr.mResourceAvailabilityException.RESOURCE_AVAILABLE_EXCEPTION.Select(filter);

            // Get the date spans from the resource exceptions
            foreach (ResourceAvailableException.RESOURCE_AVAILABLE_EXCEPTIONRow row in resourceExceptionRows)
            {
                DateSpan span = new DateSpan(row.FROM_DATE, row.TO_DATE);
                span.Tag = row.AVAILABILITY_INDICATOR_KEY;
                spanList.Add(span);
            }

            spanList.Sort();
            return spanList;
        }

        /// <summary>
        /// Returns the tooltip text of the appointment with the given SPS id.
        /// </summary>
        /// <param name="spsID"></param>
        /// <returns></returns>
        private string UdvAvailabilityToolTipRequested(decimal spsID)
        {
            string tooltip = "";
            foreach (Appointment app in availabilityCalendarInfo.Appointments)
            {
                if (app.SPS_ID == spsID)
                {
                    return (string)app.Tag;
                }
            }
            return tooltip;
        }

        /// <summary>
        /// Raises EditResourceAppointmentEvent for the appointment the context menu was opened on.
        /// </summary>
        private void EditAppointmentItemClicked(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.EditAppointmentItemClicked()");
            // The appointment was stored in the item's Tag by cmsApptRightClick_Opening, which
            // only lets the menu open over an appointment.
            Appointment editedApp = ((ToolStripMenuItem)sender).Tag as Appointment;
            // tell calender vieww we wish to edit appt
            EditResourceAppointmentEvent(editedApp.SPS_ID);
        }

        /// <summary>
        /// Collects the resource keys of all open tabs and passes them to the selection dialog; on
        /// OK the chosen resources replace the current tabs.
        /// </summary>
        private void btnMultiRes_Click(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnMultiRes_Click()");
            List<decimal> existingResources = new List<decimal>();
            // serach the existing tabs for resource keys
            foreach (TabPage existingTab in tabControl1.TabPages)
            {
                TabInfo info = existingTab.Tag as TabInfo;
                if (info != null)
                {
                    existingResources.Add(info.ResIDKey);
                }
            }
            MultipleResourceSelection multi = new MultipleResourceSelection(existingResources);
            DialogResult OKbtn = multi.ShowDialog();
            if (OKbtn == DialogResult.OK)
            {
                // get the resource keys and ids for the resources that have been selected
                List<KeyValuePair<decimal, string>> resourceKeyIDs = multi.ResourceKeyIDs;
                CreateMultiResTabs(resourceKeyIDs);
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnMultiRes_Click() finished");
        }

        /// <summary>
        /// This function will create the new Tabs for multiple Resource Viewing
        /// invokes methods GetTabPageHeaderText and LoadOwnersAndAppointments
        /// </summary>
        private void CreateMultiResTabs(List<KeyValuePair<decimal, string>> resKeyIDs)
        {
            // for logging
            IEnumerable<string> listOfResIds = resKeyIDs.Select(id => id.Value);
            string resourceIds = string.Join(", ", listOfResIds);

            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.btnMultiRes_Click() resourceIds = {0}", resourceIds));

            // Counted before adding, so the removal loop deletes exactly the old tabs, which stay
            // at the front of the collection.
            int existingTabs = tabControl1.TabPages.Count;

            // create a new tab for every resource
            foreach (KeyValuePair<decimal, string> res in resKeyIDs)
            {
                TabPage newTabPage = new TabPage();
                decimal resKey = res.Key;
                string resId = res.Value;
                newTabPage.Text = GetTabPageHeaderText(resKey, resId, newTabPage);

                // decimal.MinusOne is the "no study" value that tabControl1_Selected turns into an
                // empty study filter.
                newTabPage.Tag = new TabInfo(resKey, decimal.MinusOne, dtpFromDate.DateTime.Date, dtpToDate.DateTime.Date);

                tabControl1.TabPages.Add(newTabPage);
            }

            // move the tab control to point to the last item added
            tabControl1.SelectedIndex = tabControl1.TabPages.Count - 1;

            RefreshTabPageHeader();

            // remove the old tabs
            for (int i = 0; i < existingTabs; i++)
            {
                tabControl1.TabPages.RemoveAt(0);
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnMultiRes_Click() finished");
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tabControl1_Selected() selected tab changed");
            // If we have changed tabs, the control will try and select the old tab first and then the new one.
            // This can have the impact on updating the calendar several times. Therefore, when we are switching
            // to a new tab we need to set a flag, and wait until after the fact to trigger a calendar update.

            TabPage currentPage = e.TabPage;
            if (currentPage == null)
            {
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tabControl1_Selected() currentPage == null");
                return;
            }

            // There is one calendar panel; it is moved from the tab that holds it to the newly
            // selected tab.
            TabPage oldPage = pnlCalendar.Parent as TabPage;

            if (oldPage != null)
            {
                oldPage.Controls.Remove(pnlCalendar);
                currentPage.Controls.Add(pnlCalendar);
            }

            TabInfo tabInfo = currentPage.Tag as TabInfo;
            if (tabInfo == null)
            {
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tabControl1_Selected() tabInfo == null");
                return;
            }

            // Date and study handlers are detached while the stored filters are applied, so none
            // of those assignments loads; the resource search keeps its handler and, when its
            // SelectedKeyChanged fires, loads with every stored filter already in place.
            try
            {
                this.dtpToDate.ValueChanged -= dtpDate_ValueChanged;
                this.dtpFromDate.ValueChanged -= dtpDate_ValueChanged;
                tbsStudy.SelectedKeyChanged -= tbsStudy_SelectedKeyChanged;

                if (tabInfo.StudyCode != -1)
                {
                    tbsStudy.SelectedKey = tabInfo.StudyCode;
                }
                else
                {
                    tbsStudy.SelectedKey = null;
                }
             
                this.dtpFromDate.Value = tabInfo.StartDate;
                this.dtpToDate.Value = tabInfo.EndDate;
                // Set last so a resulting load sees the restored study and dates.
                this.tbsResName.SelectedKey = tabInfo.ResIDKey;

            }
            finally
            {
                this.dtpToDate.ValueChanged += dtpDate_ValueChanged;
                this.dtpFromDate.ValueChanged += dtpDate_ValueChanged;
                tbsStudy.SelectedKeyChanged += tbsStudy_SelectedKeyChanged;
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tabControl1_Selected() selected finished");
        }

        /// <summary>
        /// Hit-tests each tab rectangle with strict bounds and stores the index of the tab under a
        /// right click in the Close item's Tag before showing the menu there.
        /// </summary>
        private void tabControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tabControl1_MouseUp()");
            if (e.Button == MouseButtons.Right)
            {
                for (int i = 0; i < tabControl1.TabCount; i++)
                {
                    Rectangle r = tabControl1.GetTabRect(i);
                    if (e.X > r.Left && e.X < r.Right && e.Y > r.Top && e.Y < r.Bottom)
                    {
                        closeTabToolStripMenuItem.Tag = i;
                        cmsTabRightClick.Show(tabControl1, e.Location);
                    }
                }
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.tabControl1_MouseUp() finished");
        }

        /// <summary>
        /// Drops cached arrays of every owner key for this tab's resource and each day of its
        /// stored range, matching the prefix "ticks~resourceKey~" by substring, so entries for any
        /// study or location go. The tab is then removed; if it is the selected one, a neighbour is
        /// selected first, the previous one when closing the last tab and the next otherwise, so
        /// the calendar panel moves before the page is removed.
        /// </summary>
        private void CloseTabItemClicked(object sender, EventArgs e)
        {
            int indx = (int)closeTabToolStripMenuItem.Tag;
            TabPage tp = tabControl1.TabPages[indx];
            TabInfo tpInfo = tp.Tag as TabInfo;
            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.CloseTabItemClicked() tpInfo.ResIDKey = {0}", tpInfo.ResIDKey));
            // remove appt item from collection by reading the datewise timeslot reference and cleanning all appts from it
            DateTime fromDate = tpInfo.StartDate.Date;
            DateTime toDate = tpInfo.EndDate.Date;
            TimeSpan span = toDate - fromDate;
            DateTime date = fromDate;
            
            for (int i = 0; i <= span.Days; i++)
            {
                // build a key that subsets the keys accroding to resKey and day
                string subsetOwnerKey = date.AddDays(i).Ticks.ToString() + "~" + tpInfo.ResIDKey.ToString() + "~";
                // get all the keys to resStudyTimeSlotColor that contain the subset we need to delete. (there will be only one per day, however we might
                // have more if the viewer was working in calendar view from date to date
                List<string> ownerKeys = resStudyTimeSlotColor.Keys.Where(key => key.Contains(subsetOwnerKey)).ToList();
                foreach (string keyToDelete in ownerKeys)
                {
                    resStudyTimeSlotColor.Remove(keyToDelete);
                    resStudyAvailableLocations.Remove(keyToDelete);
                }
            }
            // check if the page we are closing is the current page
            if (tabControl1.SelectedTab != tp)
            {
                tabControl1.TabPages.Remove(tp);
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.CloseTabItemClicked() tabControl1.SelectedTab != tp");
                return;
            }

            int selIdx;
            // if we are closing the last tab, move to the prev tab
            if (indx == tabControl1.TabCount - 1)
            {
                selIdx = indx - 1;
                tabControl1.SelectedIndex = selIdx;
                tabControl1.TabPages.RemoveAt(indx);
            }
            else
            {
                // move to the next window
                selIdx = indx + 1;
                tabControl1.SelectedIndex = selIdx;
                tabControl1.TabPages.RemoveAt(indx);
            }
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.CloseTabItemClicked() finished");
        }

        /// <summary>
        /// Closing is disabled when one tab is left, so there is always a tab to hold the calendar
        /// panel.
        /// </summary>
        private void cmsTabRightClick_Opening(object sender, CancelEventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.cmsTabRightClick_Opening()");
            if (tabControl1.TabCount == 1)
            {
                closeTabToolStripMenuItem.Enabled = false;
            }
            else
            {
                closeTabToolStripMenuItem.Enabled = true;
            }
        }

        private void availabilityCalendarInfo_BeforeDisplayAppointmentDialog(object sender, DisplayAppointmentDialogEventArgs e)
        {
            // Cancelled so a double click does not open the appointment editor; appointments here
            // are read-only.
            e.Cancel = true;
        }

        #endregion

        /// <summary>
        /// Forces every owner's cached arrays to be recomputed for this load; the finally resets
        /// the flag so later filter changes reuse the cache again.
        /// </summary>
        private void btnView_Click(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnView_Click()");
            try
            {
                mRefresh = true;
                LoadOwnersAndAppointments();
            }
            finally
            {
                mRefresh = false;
            }
        }

        /// <summary>
        /// Clears the study filter through SelectedKeyResolved, and only when a study is selected.
        /// </summary>
        private void btnClearRes_Click(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnClearRes_Click()");
            if (tbsStudy.SelectedKey != null)
            {
                tbsStudy.SelectedKeyResolved = null;
            }
        }

        /// <summary>
        /// Shifts the range back by its own length: From D and To D+6 become D-7 and D-1. From is
        /// set with its handler detached so only the To assignment triggers one reload, with both
        /// dates already in place.
        /// </summary>
        private void btnPrevRange_Click(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnPrevRange_Click()");
            DateTime fromDate = dtpFromDate.DateTime.Date;
            DateTime toDate = dtpToDate.DateTime.Date;
            TimeSpan span = toDate - fromDate;
            this.dtpFromDate.ValueChanged -= dtpDate_ValueChanged;
            dtpFromDate.Value = fromDate.AddDays(-(span.Days + 1));
            this.dtpFromDate.ValueChanged += dtpDate_ValueChanged;
            dtpToDate.Value = fromDate.AddDays(-1);
        }

        /// <summary>
        /// Shifts the range forward by its own length: From D and To D+6 become D+7 and D+13,
        /// reloading once through the To assignment.
        /// </summary>
        private void btnNextRange_Click(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnNextRange_Click()");
            DateTime fromDate = dtpFromDate.DateTime.Date;
            DateTime toDate = dtpToDate.DateTime.Date;
            TimeSpan span = toDate - fromDate;
            this.dtpFromDate.ValueChanged -= dtpDate_ValueChanged;
            dtpFromDate.Value = toDate.AddDays(1);
            this.dtpFromDate.ValueChanged += dtpDate_ValueChanged;
            dtpToDate.Value = toDate.AddDays(span.Days + 1);
        }

        /// <summary>
        /// Shows the print options first and builds nothing on cancel; the chosen style then routes
        /// to the daily or weekly handler, each behind a loading screen that is removed in finally.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.btnPrint_Click()");
            ResourceCalendarPrintOptions printOptionDiag = new ResourceCalendarPrintOptions();

            DialogResult result = printOptionDiag.ShowDialog();

            // do not even render the print doc, if the user cancels the print options dlg.
            if (result != DialogResult.OK)
            {
                return;
            }

            UltraSchedulePrintDocument doc = new UltraSchedulePrintDocument();
            ResourceCalendarPrintOptions.ResCalendarViewerPrintStyle printStyle = printOptionDiag.CalendarPrintStyle;

            doc.Footer.TextRight = "[Page #]";
            // The preview dialog starts small at a fixed position; its print button is replaced
            // before the document is assigned.
            PrintPreviewDialog dialog = new PrintPreviewDialog();
            dialog.ClientSize = new System.Drawing.Size(400, 300);
            dialog.Location = new System.Drawing.Point(29, 29);

            // switch the print button to do the actual printing
            this.SwitchDialogPrintButton(dialog);

            if (printStyle == ResourceCalendarPrintOptions.ResCalendarViewerPrintStyle.DAILY_VIEW)
            {
                GuiHelper.HideWithLoadingScreen(this);
                try
                {
                    HandleDailyPrint(printOptionDiag, doc, dialog);
                }
                finally
                {
                    GuiHelper.RemoveLoadingScreen(this);
                }
            }
            if (printStyle == ResourceCalendarPrintOptions.ResCalendarViewerPrintStyle.WEEKLY_VIEW)
            {
                // Print a weekly view
                GuiHelper.HideWithLoadingScreen(this);
                try
                {
                    HandleWeeklyPrint(printOptionDiag, doc, dialog);                    
                }
                finally
                {
                    GuiHelper.RemoveLoadingScreen(this);
                }
            }
        }

        /// <summary>
        /// Prints the live day view: the document shares the control's CalendarInfo, look and day
        /// view as template, slot colors are blanked so time slots print empty, and the header
        /// names the resource and range. After the modal preview closes, RestoreIndicatorsColor
        /// reloads the view, and appointment fonts, set to 5pt by doc_InitializeDayViewDaily, go
        /// back to 8pt because the appointments are shared with the screen.
        /// </summary>
        private void HandleDailyPrint(ResourceCalendarPrintOptions printOptionDiag, UltraSchedulePrintDocument doc, PrintPreviewDialog ppDialog)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.HandleDailyPrint()");
            // Subscribed on each new document, so every daily print gets the column count and font
            // setup.
            doc.InitializeDayView += this.doc_InitializeDayViewDaily;

            // remove color indicato information and display a vacant time slot 
            this.RemoveIndicatorsColor(this.udvAvailability);

            doc.CalendarInfo = this.udvAvailability.CalendarInfo;
            doc.CalendarLook = this.udvAvailability.CalendarLook;
            doc.TemplateDayView = this.udvAvailability;
            doc.PrintStyle = SchedulePrintStyle.Daily;
            doc.DefaultPageSettings.Landscape = printOptionDiag.IsLandscapeOrientation;

            // non-interactive print properties
            doc.StartTime = printOptionDiag.DailyStartSpan;
            doc.EndTime = printOptionDiag.DailyEndSpan;
            doc.Header.TextLeft = GUIIntercept.ApplyTranslation("Print Date:") + "[Date Printed] [Time Printed]\n";
            doc.Header.TextLeft +=
                this.tbsResName.Text + " - " + GUIIntercept.ApplyTranslation("availability for") + " " + this.dtpFromDate.DateTime.ToShortDateString() +
                " - " + this.dtpToDate.DateTime.ToShortDateString() + Environment.NewLine;
            doc.Header.Appearance.FontData.SizeInPoints = 12f;
            doc.IncludeDateHeaderArea = false;
            ppDialog.Document = doc;

            mPrintDoc = doc;

            ppDialog.ShowDialog();

            // restore color indicato information
            this.RestoreIndicatorsColor(this.udvAvailability);

            // restore font size back to normal so that bar color does
            // not turn red when clicking on Availability Calendar Control
            foreach (Appointment app in doc.CalendarInfo.Appointments)
            {
                app.Appearance.FontData.SizeInPoints = 8.0F; 
            }
        }

        /// <summary>
        /// Temporarily sets the pickers to the seven days starting at a new UltraWeekView's
        /// FirstVisibleDay and loads them with mKeepOrigAptDate on, so appointments keep their real
        /// dates for the week layout. From is set silently and the To assignment triggers the load.
        /// After the preview, the flag is cleared and the user's original range is put back the
        /// same way, which loads again.
        /// </summary>
        private void HandleWeeklyPrint(ResourceCalendarPrintOptions printOptionDiag, UltraSchedulePrintDocument doc, PrintPreviewDialog ppDialog)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.HandleWeeklyPrint()");
            UltraWeekView localView = new UltraWeekView();
            doc.InitializeWeekView += this.doc_InitializeWeekView;
            DateTime FirstDateTime = new DateTime(localView.FirstVisibleDay.Date.Year, localView.FirstVisibleDay.Date.Month, localView.FirstVisibleDay.Date.Day);
            DateTime lastDate = localView.FirstVisibleDay.Date.AddDays(6);
            DateTime LastDateTime = new DateTime(lastDate.Year, lastDate.Month, lastDate.Day, 23, 59, 59);

            // compensate the app's time range to fit the range of the first weeks when using the
            // hard-coded UltraWeekView's FirstVisibleDay property for the very 
            // first time
            mKeepOrigAptDate = true;

            // The user's range is saved before the pickers are changed so it can be restored after
            // printing.
            DateTime fromDate = dtpFromDate.DateTime;
            DateTime toDate = dtpToDate.DateTime;
            dtpFromDate.ValueChanged -= dtpDate_ValueChanged;
            dtpFromDate.Value = FirstDateTime;
            dtpFromDate.ValueChanged += dtpDate_ValueChanged;
            dtpToDate.Value = LastDateTime;

            doc.CalendarInfo = this.udvAvailability.CalendarInfo;
            doc.CalendarLook = this.udvAvailability.CalendarLook;
            doc.TemplateDayView = this.udvAvailability;
            doc.DefaultPageSettings.Landscape = printOptionDiag.IsLandscapeOrientation;
            doc.PrintStyle = SchedulePrintStyle.Weekly;
            // Appended to the header text, adding the printed date range.
            doc.Header.TextCenter += 
                " " + this.dtpFromDate.DateTime.ToShortDateString() + 
                " - " + this.dtpToDate.DateTime.ToShortDateString();
            doc.IncludeDateHeaderArea = false;
            ppDialog.Document = doc;

            mPrintDoc = doc;

            ppDialog.ShowDialog();

            // compensate the app's time range to fit the range of the first weeks when using the
            // hard-coded UltraWeekView's FirstVisibleDay property for the very 
            // first time
            mKeepOrigAptDate = false;

            // restore the original range 
            dtpFromDate.ValueChanged -= dtpDate_ValueChanged;
            dtpFromDate.Value = fromDate;
            dtpFromDate.ValueChanged += dtpDate_ValueChanged;
            dtpToDate.Value = toDate;
        }
        
        /// <summary>
        /// removes the color indicator form the cell
        /// </summary>
        private void RemoveIndicatorsColor(UltraDayView udvAvailability)
        {
            foreach (Owner owner in  udvAvailability.CalendarInfo.Owners)
            {
                for (int i = 0; i < owner.ListOfColorsByTimeSlot.Count; ++i)
                {
                    owner.ListOfColorsByTimeSlot[i] = Color.White;
                }
            }
        }

        /// <summary>
        /// restore indicator's color
        /// </summary>
        private void RestoreIndicatorsColor(UltraDayView udvAvailability)
        {
            this.btnView_Click(null, null);
        }

        /// <summary>
        /// Re-init the Preview dialog object, replacing the first tool strip button (print) 
        /// with a button that does the actual printing
        /// </summary>
        void SwitchDialogPrintButton(PrintPreviewDialog ppDialog)
        {
            // switch the print button to do the actual printing
            ToolStrip toolbar = (ToolStrip)ppDialog.Controls["toolStrip1"];
            if (toolbar != null)
            {
                ToolStripItem printButton = toolbar.Items["printToolStripButton"];

                if (printButton != null)
                {
                    toolbar.Items.Remove(printButton);
                    ToolStripButton myButton = new ToolStripButton();
                    myButton.ImageIndex = printButton.ImageIndex;
                    myButton.Visible = true;
                    myButton.ToolTipText = "Print";
                    toolbar.Items.Insert(0, myButton);
                    myButton.Click += new EventHandler(tsbPrint_Click);
                }
            }
        }

        private void tsbPrint_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// dose the rendering of the daily view with the apointment information
        /// </summary>
        private void doc_InitializeDayViewDaily(object sender, InitializeDayViewEventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.doc_InitializeDayViewDaily()");

            e.Control.CreationFilter = new CreationFilter_CustomAppointmentText(e.Control);
            e.Control.GroupingStyle = DayViewGroupingStyle.OwnerWithinDate;
            if (mPrintDoc.DefaultPageSettings.Landscape)
            {
                e.Control.PreferredInViewColumnCount = 7;
            }
            else
            {
                e.Control.PreferredInViewColumnCount = 5;
            }
            foreach (Appointment app in e.Control.CalendarInfo.Appointments)
            {
                app.Appearance.FontData.SizeInPoints = 5.0F;
            }
        }
        /// <summary>
        /// does the rendering of the weekly view with the apointment information
        /// </summary>
        private void doc_InitializeWeekView(object sender, InitializeWeekViewEventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.doc_InitializeWeekView()");
            e.Control.AppointmentEndTimeVisible = true;
        }
        
        /// <summary>
        /// Used to query the database for which resource locations are available
        /// </summary>
        private void LoadReosurceLocations()
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.LoadReosurceLocations()");
            ResourceLocations.RESOURCE_LOCATIONDataTable table = (ResourceLocations.RESOURCE_LOCATIONDataTable)this.mdsResLocations.RESOURCE_LOCATION.Copy();
            // Sorting is applied on the copy's default view, which is what the combo displays and
            // what FilterLocationsBySelectedResource filters.
            table.DefaultView.Sort = "DESCRIPTION asc";
            table.Columns[mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName].AllowDBNull = true;
            table.Columns[mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName].ReadOnly = false;
            table.Columns[mdsResLocations.RESOURCE_LOCATION.DESCRIPTIONColumn.ColumnName].AllowDBNull = true;
            ResourceLocations.RESOURCE_LOCATIONRow dRow = table.NewRESOURCE_LOCATIONRow();
            table.Rows.InsertAt(dRow, 0);
            dRow[mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName] = DBNull.Value;
            dRow.DESCRIPTION = GUIIntercept.ApplyTranslation("All locations", true);   // sort first by making empty

            cmbLocations.DisplayMember = "DESCRIPTION";
            cmbLocations.ValueMember = "RESOURCE_LOCATION_KEY";
            // cmbLocations_SelectedIndexChanged treats index 0 as this row. Binding the list is no
            // change of the user's: the handler would load before a resource is chosen.
            cmbLocations.SelectedIndexChanged -= cmbLocations_SelectedIndexChanged;
            cmbLocations.DataSource = table;
            cmbLocations.SelectedIndexChanged += cmbLocations_SelectedIndexChanged;

            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.LoadReosurceLocations() finished");
        }

        /// <summary>
        /// filter resource locations accoding to resource selected
        /// </summary>
        private void FilterLocationsBySelectedResource()
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.FilterLocationsBySelectedResource()");
            if (tbsResName.SelectedKey == null)
            {
                if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.FilterLocationsBySelectedResource() tbsResName.SelectedKey == null");
                return;
            }

            // get person and sps keys
            decimal resIDKey = (decimal)tbsResName.SelectedKey;
            decimal spsCodeKey = (tbsStudy.SelectedKey != null ? (decimal)tbsStudy.SelectedKey : -1);
            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.FilterLocationsBySelectedResource() resIDKey = {0}, spsCodeKey = {1}", resIDKey, spsCodeKey));
 
            // get the person key
            PersonResource.RESOURCE_IDRow[] resourceRows = (PersonResource.RESOURCE_IDRow[])mPersonResource.RESOURCE_ID.Select(mPersonResource.RESOURCE_ID.RESOURCE_ID_KEYColumn.ColumnName + "=" + resIDKey);
            if (resourceRows.Count() > 0)
            {
                //get person key
                decimal perKey = resourceRows[0].PERSON_KEY;

                ResourceSchedule resSchedule = ProcedureCodePickerCtr.mResourceSchedule;

                // get all locations that apply to this person and the selected sps. There must be a separate schedule for each sps
                // treat all locations as an empty result set - be it a location that is null, or a location with an empty string
                // (i.e. the schedule applies to all locations)
                string filter = resSchedule.RESOURCE_SCHEDULE.RESOURCE_PERSON_KEYColumn.ColumnName + " = " + perKey;
                if (spsCodeKey != -1 && spsCodeKey != -1)   // we have to filter by sps code key
                {
                    filter = filter + " AND " + resSchedule.RESOURCE_SCHEDULE.SPS_CODE_KEYColumn.ColumnName + " = " + spsCodeKey;
                }

                ResourceSchedule.RESOURCE_SCHEDULERow[] resScheduleRows = (ResourceSchedule.RESOURCE_SCHEDULERow[])resSchedule.RESOURCE_SCHEDULE.Select(filter);

                decimal[] locationKeysList = resScheduleRows.Where(x => !x.IsRESOURCE_LOCATION_KEYNull()).Select(x => x.RESOURCE_LOCATION_KEY).Distinct().ToArray();

                string locationsFilter = string.Empty; ;
                if(locationKeysList.Length != 0)
                {
                    locationsFilter = 
                        string.Format("{0} in ({1}) OR ", mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName, 
                                    string.Join(", ", locationKeysList));
                }

                string locFilter = locationsFilter + 
                    string.Format("{0} IS NULL", mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName);
                ((ResourceLocations.RESOURCE_LOCATIONDataTable)cmbLocations.DataSource).DefaultView.RowFilter = locFilter;

            }
            else
            {
                ((ResourceLocations.RESOURCE_LOCATIONDataTable)cmbLocations.DataSource).DefaultView.RowFilter = "";
            }
            // Index 0 is selected after each filter change; cmbLocations_SelectedIndexChanged
            // treats index 0 as All locations.
            cmbLocations.SelectedIndex = 0;

        }

        /// <summary>
        /// Index 0 enables Show conflicts and restores the state saved when leaving it; moving from
        /// 0 to a specific location saves the state, then unchecks and disables the box, because
        /// conflict lists are only built under All locations. Changing Checked raises
        /// chkShowConflicts_CheckedChanged, which loads once itself before the load at the end.
        /// </summary>
        private void cmbLocations_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.cmbLocations_SelectedIndexChanged() cmbLocations.SelectedIndex = {0}", cmbLocations.SelectedIndex));

            if (cmbLocations.SelectedIndex == 0)// if we are checking the "All locations" combo item
            {
                chkShowConflicts.Enabled = true;
                chkShowConflicts.Checked = chkShowConflictsState;
            }
            else // another combo has been checked
            {
                // keep checkbox state when changing from All Locations combo item to specific combo
                if (cmbLocations.SelectedIndex != 0 && previousSelectedIndex == 0)  
                {
                    chkShowConflictsState = chkShowConflicts.Checked;
                    chkShowConflicts.Checked = false;
                    chkShowConflicts.Enabled = false;
                }
            }

            previousSelectedIndex = cmbLocations.SelectedIndex;

            LoadOwnersAndAppointments();
        }

        /// <summary>
        /// Reloads so the red conflict marking is repainted; the cached arrays are reused, only the
        /// painting in SetupBackgroundColor changes.
        /// </summary>
        private void chkShowConflicts_CheckedChanged(object sender, EventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.chkShowConflicts_CheckedChanged()");
            LoadOwnersAndAppointments();
        }

        /// <summary>
        /// Over an appointment's text element, fills the peek popup from the appointment and shows
        /// it above the element, with the caption colored by the appointment's bar. Elsewhere, it
        /// finds the owner and time slot under the cursor; over a time slot or image element of a
        /// day owner, it replaces the tooltip and sets conflict text through SetToolTipText, and
        /// over other elements it clears and disposes the tooltip.
        /// </summary>
        private void udvAvailability_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.udvAvailability_MouseEnterElement()");
            if (e != null)
            {
                if (e.Element != null)
                {
                    if (sender != null)
                    {
                        if (e.Element is EditorWithTextDisplayTextUIElement)
                        {
                            EditorWithTextDisplayTextUIElement ui = e.Element as EditorWithTextDisplayTextUIElement;

                            Appointment appointment = ui.SelectableItem as Appointment;
                            if (appointment != null)
                            {
                                this.ultraPeekPopup1.Caption = SetTooltipInfo(appointment, ui);
                                this.CalTooltipItem.RefreshContent();

                                // Sets Caption header background color dynamically based on appt type.
                                this.ultraPeekPopup1.CaptionAppearance.BackColor = appointment.barColor;
                                this.ultraPeekPopup1.CaptionAppearance.ForeColor =
                                PeekPopupControl.ContrastColor(appointment.barColor);

                                this.ultraPeekPopup1.Show(e.Element, Infragistics.Win.Peek.PeekLocation.AboveItem);
                            }
                        }
                        else
                        {
                            // we try to filter the "too many keystrocke usage" by attaching a click handler. though since it's not that easy to get definitively
                            // the appt or the owner under the cursor, we set the time out only when both owner and timeslot are a valid object. 
                            Point p = this.udvAvailability.PointToClient(Control.MousePosition);
                            System.Console.WriteLine(string.Format("p = {0}", p.ToString()));
                            Owner o = this.udvAvailability.GetOwnerFromPoint(p);
                            TimeSlot timeSlot = this.udvAvailability.GetTimeSlotFromPoint(p);
                            DateTime timeOfDay = DateTime.MinValue;
                            if (timeSlot != null && o != null)
                            {
                                if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.udvAvailability_MouseEnterElement(), o.Key = {0}", o.Key));
                                // Only day owners built by LoadCurrentAvailabilityOwners have "~"
                                // in their key, so other owners are ignored.
                                if (o.Key.Contains("~"))
                                {
                                    string OwnerInfo = o.Key;
                                    // Today's date plus the slot's time; only the hour and minute
                                    // matter for the cache index.
                                    DateTime time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                                    time = time.Add(timeSlot.StartTime.TimeOfDay);
                                    List<decimal?> conflictingLocations = GetConflictingLocations(OwnerInfo, time);

                                    if (e.Element is Infragistics.Win.UltraWinSchedule.DayView.TimeSlotUIElement || e.Element is Infragistics.Win.ImageUIElement)
                                    {
                                        // A fresh tooltip drops the previous slot's text, since
                                        // SetToolTipText sets text only when a conflict exists.
                                        this.ttCalendarToolTip.Dispose();
                                        ttCalendarToolTip = new System.Windows.Forms.ToolTip();
                                        ttCalendarToolTip.AutoPopDelay = 5000;
                                        ttCalendarToolTip.InitialDelay = 500;
                                        ttCalendarToolTip.ReshowDelay = 500;
                                        SetToolTipText(OwnerInfo, time);
                                    }
                                    else
                                    {
                                        this.ttCalendarToolTip.RemoveAll();
                                        this.ttCalendarToolTip.Dispose();
                                    }
                                }
                            }
                             
                        }
                    }
                }
            }
         }

        /// <summary>
        /// Hides the peek popup when the cursor leaves an appointment's text element, the same
        /// element type that showed it.
        /// </summary>
        void UdvAvailability_MouseLeaveElement(object sender, UIElementEventArgs e)
        {
            if (e.Element is EditorWithTextDisplayTextUIElement)
            {
                this.ultraPeekPopup1.Hide();
            }
        }

        void UdvAvailability_BeforeAppointmentToolTipDisplayed(object sender, BeforeAppointmentToolTipDisplayedEventArgs e)
        {
            // The built-in appointment tooltip is cancelled because the peek popup shows this
            // information.
            e.Cancel = true;
        }

        /// <summary>
        /// Sets the start and end times on the shared tooltip item. When the appointment loaded
        /// without error, the caption is the element's text and the description comes from
        /// AppointmentCalendarCtr by SPS_ID; otherwise the caption is the description of the SPS
        /// code in StudyKeys[0] and the description is taken from the appointment.
        /// </summary>
        private string SetTooltipInfo(Appointment appointment, EditorWithTextDisplayTextUIElement ui)
        {
            string toolTipInfo = string.Empty;
            this.CalTooltipItem.StartTime = UltraScheduleControlBase.GetFormattedAppointmentTime(appointment, false);
            this.CalTooltipItem.EndTime = UltraScheduleControlBase.GetFormattedAppointmentTime(appointment, true);

            if (appointment.ErrorLevel == AppointmentManager.OnLoadAppErrorLevel.OK) // there was no on load error, we can use the sps code table.
            {
                // The procedure code is needed. We already have the procedure Code Key.
                this.CalTooltipItem.Description = AppointmentCalendarCtr.CalendarEvents_calTimeSlots_ToolTipRequested(appointment.SPS_ID);
                toolTipInfo = ui.Text;
            }
            else
            {
                toolTipInfo = ProcedureCodePickerCtr.mSpCodes.SPS_CODE.FindBySPS_CODE_KEY(appointment.StudyKeys[0]).DESCRIPTION;
                this.CalTooltipItem.Description = appointment.Description;
            }
            return toolTipInfo;
        }

        /// <summary>
        /// Sets text only when more than one source covers the minute. Location keys are looked up
        /// in the locations table and listed one per line; a null entry adds an "All locations"
        /// line and a note that location-less schedules and exceptions apply everywhere. For
        /// sources 3 and null the lookup uses "in (3)" and the list ends with "All locations".
        /// </summary>
        private void SetToolTipText(string ownerInfo, DateTime timeOfDay)
        {
            if (logger.IsDebugEnabled) logger.Debug("ResourceAvailabilityViewControl.SetToolTipText()");
            List<decimal?> conflictingLocations = GetConflictingLocations(ownerInfo, timeOfDay);

            if (conflictingLocations != null && conflictingLocations.Count > 1)
            {
                string locs = string.Join(", ", conflictingLocations.Where(x => x.HasValue));
                ResourceLocations.RESOURCE_LOCATIONDataTable resLocations = mdsResLocations.RESOURCE_LOCATION;
                
                ResourceLocations.RESOURCE_LOCATIONRow[] resourceLocationRows = (ResourceLocations.RESOURCE_LOCATIONRow[])resLocations.Select(
                                                    string.Format("{0} in ({1})", mdsResLocations.RESOURCE_LOCATION.RESOURCE_LOCATION_KEYColumn.ColumnName, locs));


                string[] locationNames = resourceLocationRows.Select(row => row.DESCRIPTION).ToArray();

                string locationsString = string.Join("\n - ",locationNames);
                if (conflictingLocations.Contains(null))
                {
                    locationsString = locationsString + "\n - All locations";
                }
                string toolTipText = string.Format(GUIIntercept.ApplyTranslation("Conflicting work hours exist between the following locations:\n - {0}"), locationsString);
                if (conflictingLocations.Contains(null))
                {
                    toolTipText = toolTipText + "\n" + GUIIntercept.ApplyTranslation("When a schedule or exception is not assigned to a single location it applies to all locations.");
                }
                toolTipText = toolTipText + "\n" + GUIIntercept.ApplyTranslation("The conflict may be due to a conflict with schedules or resource availability exceptions.");
                ttCalendarToolTip.SetToolTip(udvAvailability, toolTipText);

                if (logger.IsDebugEnabled) logger.Debug(string.Format("ResourceAvailabilityViewControl.SetToolTipText() toolTipText= {0}", toolTipText));
                
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates and lays out the controls and wires most handlers; SetupBackgroundColor and the
        /// appointment menu's Opening handler are wired in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gbFilterConditions = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkShowConflicts = new System.Windows.Forms.CheckBox();
            this.cmbLocations = new System.Windows.Forms.ComboBox();
            this.gbResource = new System.Windows.Forms.GroupBox();
            this.tbsResName = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.label2 = new System.Windows.Forms.Label();
            this.btnMultiRes = new System.Windows.Forms.Button();
            this.gbDateRange = new System.Windows.Forms.GroupBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnNextRange = new System.Windows.Forms.Button();
            this.btnPrevRange = new System.Windows.Forms.Button();
            this.dtpToDate = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
            this.btnView = new System.Windows.Forms.Button();
            this.dtpFromDate = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.gbStudy = new System.Windows.Forms.GroupBox();
            this.btnClearRes = new System.Windows.Forms.Button();
            this.tbsStudy = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.pnlCalendar = new System.Windows.Forms.Panel();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.ultraPeekPopup1 = new Velneto.LandeTor.r2Common.Controls.PeekPopupControl(this);
            this.udvAvailability = new Infragistics.Win.UltraWinSchedule.UltraDayView();
            this.availabilityCalendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            this.availabilityCalendarLook = new Infragistics.Win.UltraWinSchedule.UltraCalendarLook(this.components);
            this.cmsApptRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editAppointmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsTabRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closeTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MultiResTooltip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbFilterConditions.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbResource.SuspendLayout();
            this.gbDateRange.SuspendLayout();
            this.gbStudy.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.pnlCalendar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udvAvailability)).BeginInit();
            this.cmsApptRightClick.SuspendLayout();
            this.cmsTabRightClick.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.gbFilterConditions);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(1132, 512);
            this.splitContainer1.SplitterDistance = 112;
            this.splitContainer1.TabIndex = 0;
            // 
            // ultraPeekPopup1
            // 
            this.ultraPeekPopup1.Caption = null;
            appearance1.BackColor = System.Drawing.Color.DimGray;
            appearance1.FontData.SizeInPoints = 12F;
            appearance1.ForeColor = System.Drawing.Color.White;
            this.ultraPeekPopup1.CaptionAppearance = appearance1;
            this.ultraPeekPopup1.UseAppStyling = false;
            // 
            // gbFilterConditions
            // 
            this.gbFilterConditions.AccessibleName = "JustTranslate";
            this.gbFilterConditions.Controls.Add(this.groupBox1);
            this.gbFilterConditions.Controls.Add(this.gbResource);
            this.gbFilterConditions.Controls.Add(this.gbDateRange);
            this.gbFilterConditions.Controls.Add(this.gbStudy);
            this.gbFilterConditions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbFilterConditions.Location = new System.Drawing.Point(0, 0);
            this.gbFilterConditions.Name = "gbFilterConditions";
            this.gbFilterConditions.Size = new System.Drawing.Size(1132, 112);
            this.gbFilterConditions.TabIndex = 0;
            this.gbFilterConditions.TabStop = false;
            this.gbFilterConditions.Text = "Filter Conditions";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleName = "JustTranslate";
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.chkShowConflicts);
            this.groupBox1.Controls.Add(this.cmbLocations);
            this.groupBox1.Location = new System.Drawing.Point(926, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 91);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Location";
            // 
            // chkShowConflicts
            // 
            this.chkShowConflicts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowConflicts.AutoSize = true;
            this.chkShowConflicts.Location = new System.Drawing.Point(6, 68);
            this.chkShowConflicts.Name = "chkShowConflicts";
            this.chkShowConflicts.Size = new System.Drawing.Size(184, 17);
            this.chkShowConflicts.TabIndex = 29;
            this.chkShowConflicts.Text = "Show conflicts between locations";
            this.chkShowConflicts.UseVisualStyleBackColor = true;
            this.chkShowConflicts.CheckedChanged += new System.EventHandler(this.chkShowConflicts_CheckedChanged);
            // 
            // cmbLocations
            // 
            this.cmbLocations.FormattingEnabled = true;
            this.cmbLocations.Location = new System.Drawing.Point(6, 20);
            this.cmbLocations.Name = "cmbLocations";
            this.cmbLocations.Size = new System.Drawing.Size(188, 21);
            this.cmbLocations.TabIndex = 28;
            this.cmbLocations.SelectedIndexChanged += new System.EventHandler(this.cmbLocations_SelectedIndexChanged);
            // 
            // gbResource
            // 
            this.gbResource.AccessibleName = "JustTranslate";
            this.gbResource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.gbResource.Controls.Add(this.tbsResName);
            this.gbResource.Controls.Add(this.label2);
            this.gbResource.Controls.Add(this.btnMultiRes);
            this.gbResource.Location = new System.Drawing.Point(222, 15);
            this.gbResource.Name = "gbResource";
            this.gbResource.Size = new System.Drawing.Size(200, 91);
            this.gbResource.TabIndex = 4;
            this.gbResource.TabStop = false;
            this.gbResource.Text = "Resource";
            // 
            // tbsResName
            // 
            this.tbsResName.AllowDefaultsToAddInactiveItems = true;
            this.tbsResName.AlternateWidth = 0;
            this.tbsResName.AuthorizationForAddition = "";
            this.tbsResName.CriteriaFilter = "txtLastName";
            this.tbsResName.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.tbsResName.DataSetName = "";
            this.tbsResName.DataWindowContainerForAddition = "";
            this.tbsResName.DisableSearch = false;
            this.tbsResName.DisplayFormat = "{0}, {1}";
            this.tbsResName.FilterByPersonReferenceTypeKey = false;
            this.tbsResName.Location = new System.Drawing.Point(48, 20);
            this.tbsResName.Name = "tbsResName";
            this.tbsResName.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.BottomLeft;
            this.tbsResName.SearchControl = null;
            this.tbsResName.SearchPanel = "";
            this.tbsResName.Size = new System.Drawing.Size(146, 20);
            this.tbsResName.SpecialKeyHandling = "";
            this.tbsResName.TabIndex = 1;
            this.tbsResName.TouchScreenEnhanced = false;
            this.tbsResName.TypeAheadEnabled = true;
            this.tbsResName.SelectedKeyChanged += new System.EventHandler(this.tbsResName_SelectedKeyChanged);
            // 
            // label2
            // 
            this.label2.AccessibleName = "JustTranslate";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Name:";
            // 
            // btnMultiRes
            // 
            this.btnMultiRes.AccessibleName = "JustTranslate";
            this.btnMultiRes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMultiRes.Image = global::Velneto.LandeTor.UI.Properties.Resources.role_icon_trans;
            this.btnMultiRes.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnMultiRes.Location = new System.Drawing.Point(125, 63);
            this.btnMultiRes.Name = "btnMultiRes";
            this.btnMultiRes.Size = new System.Drawing.Size(69, 24);
            this.btnMultiRes.TabIndex = 1;
            this.btnMultiRes.Text = "Multiple";
            this.btnMultiRes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnMultiRes.UseVisualStyleBackColor = true;
            this.btnMultiRes.Click += new System.EventHandler(this.btnMultiRes_Click);
            // 
            // gbDateRange
            // 
            this.gbDateRange.AccessibleName = "JustTranslate";
            this.gbDateRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.gbDateRange.Controls.Add(this.btnPrint);
            this.gbDateRange.Controls.Add(this.btnNextRange);
            this.gbDateRange.Controls.Add(this.btnPrevRange);
            this.gbDateRange.Controls.Add(this.dtpToDate);
            this.gbDateRange.Controls.Add(this.btnView);
            this.gbDateRange.Controls.Add(this.dtpFromDate);
            this.gbDateRange.Controls.Add(this.label4);
            this.gbDateRange.Controls.Add(this.label3);
            this.gbDateRange.Location = new System.Drawing.Point(439, 15);
            this.gbDateRange.Name = "gbDateRange";
            this.gbDateRange.Size = new System.Drawing.Size(470, 91);
            this.gbDateRange.TabIndex = 5;
            this.gbDateRange.TabStop = false;
            this.gbDateRange.Text = "Date Range";
            // 
            // btnPrint
            // 
            this.btnPrint.AccessibleName = "JustTranslate";
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Image = global::Velneto.LandeTor.UI.Properties.Resources.agt_print;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPrint.Location = new System.Drawing.Point(320, 63);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(69, 24);
            this.btnPrint.TabIndex = 10;
            this.btnPrint.Text = "Print";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnNextRange
            // 
            this.btnNextRange.Image = global::Velneto.LandeTor.UI.Properties.Resources.right;
            this.btnNextRange.Location = new System.Drawing.Point(435, 16);
            this.btnNextRange.Name = "btnNextRange";
            this.btnNextRange.Size = new System.Drawing.Size(29, 21);
            this.btnNextRange.TabIndex = 9;
            this.btnNextRange.UseVisualStyleBackColor = true;
            this.btnNextRange.Click += new System.EventHandler(this.btnNextRange_Click);
            // 
            // btnPrevRange
            // 
            this.btnPrevRange.Image = global::Velneto.LandeTor.UI.Properties.Resources.left;
            this.btnPrevRange.Location = new System.Drawing.Point(404, 16);
            this.btnPrevRange.Name = "btnPrevRange";
            this.btnPrevRange.Size = new System.Drawing.Size(29, 21);
            this.btnPrevRange.TabIndex = 8;
            this.btnPrevRange.UseVisualStyleBackColor = true;
            this.btnPrevRange.Click += new System.EventHandler(this.btnPrevRange_Click);
            // 
            // dtpToDate
            // 
            this.dtpToDate.Location = new System.Drawing.Point(253, 17);
            this.dtpToDate.Name = "dtpToDate";
            this.dtpToDate.Size = new System.Drawing.Size(136, 20);
            this.dtpToDate.TabIndex = 7;
            this.dtpToDate.AfterCloseUp += new System.EventHandler(this.dtpDate_CloseUp);
            this.dtpToDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
            this.dtpToDate.AfterDropDown += new System.EventHandler(this.dtpDate_DropDown);
            // 
            // btnView
            // 
            this.btnView.AccessibleName = "JustTranslate";
            this.btnView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnView.Image = global::Velneto.LandeTor.UI.Properties.Resources.invent_refresh_16;
            this.btnView.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnView.Location = new System.Drawing.Point(395, 63);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(69, 24);
            this.btnView.TabIndex = 6;
            this.btnView.Text = "Refresh";
            this.btnView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // dtpFromDate
            // 
            this.dtpFromDate.Location = new System.Drawing.Point(71, 17);
            this.dtpFromDate.Name = "dtpFromDate";
            this.dtpFromDate.Size = new System.Drawing.Size(120, 20);
            this.dtpFromDate.TabIndex = 4;
            this.dtpFromDate.AfterCloseUp += new System.EventHandler(this.dtpDate_CloseUp);
            this.dtpFromDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
            this.dtpFromDate.AfterDropDown += new System.EventHandler(this.dtpDate_DropDown);
            // 
            // label4
            // 
            this.label4.AccessibleName = "JustTranslate";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(198, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(49, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "To Date:";
            // 
            // label3
            // 
            this.label3.AccessibleName = "JustTranslate";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "From Date:";
            // 
            // gbStudy
            // 
            this.gbStudy.AccessibleName = "JustTranslate";
            this.gbStudy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.gbStudy.Controls.Add(this.btnClearRes);
            this.gbStudy.Controls.Add(this.tbsStudy);
            this.gbStudy.Location = new System.Drawing.Point(5, 15);
            this.gbStudy.Name = "gbStudy";
            this.gbStudy.Size = new System.Drawing.Size(200, 91);
            this.gbStudy.TabIndex = 3;
            this.gbStudy.TabStop = false;
            this.gbStudy.Text = "Study";
            // 
            // btnClearRes
            // 
            this.btnClearRes.AccessibleName = "JustTranslate";
            this.btnClearRes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearRes.Image = global::Velneto.LandeTor.UI.Properties.Resources.red_transp;
            this.btnClearRes.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClearRes.Location = new System.Drawing.Point(125, 63);
            this.btnClearRes.Name = "btnClearRes";
            this.btnClearRes.Size = new System.Drawing.Size(69, 24);
            this.btnClearRes.TabIndex = 1;
            this.btnClearRes.Text = "Clear";
            this.btnClearRes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClearRes.UseVisualStyleBackColor = true;
            this.btnClearRes.Click += new System.EventHandler(this.btnClearRes_Click);
            // 
            // tbsStudy
            // 
            this.tbsStudy.AllowDefaultsToAddInactiveItems = true;
            this.tbsStudy.AlternateWidth = 0;
            this.tbsStudy.AuthorizationForAddition = "";
            this.tbsStudy.CriteriaFilter = "txtLastName";
            this.tbsStudy.DataSetName = "";
            this.tbsStudy.DataWindowContainerForAddition = "";
            this.tbsStudy.DisableSearch = false;
            this.tbsStudy.DisplayFormat = "{0}, {1}";
            this.tbsStudy.FilterByPersonReferenceTypeKey = false;
            this.tbsStudy.Location = new System.Drawing.Point(6, 18);
            this.tbsStudy.Name = "tbsStudy";
            this.tbsStudy.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.BottomLeft;
            this.tbsStudy.SearchControl = null;
            this.tbsStudy.SearchPanel = "";
            this.tbsStudy.Size = new System.Drawing.Size(188, 20);
            this.tbsStudy.SpecialKeyHandling = "";
            this.tbsStudy.TabIndex = 0;
            this.tbsStudy.TouchScreenEnhanced = false;
            this.tbsStudy.TypeAheadEnabled = true;
            this.tbsStudy.SelectedKeyChanged += new System.EventHandler(this.tbsStudy_SelectedKeyChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.ShowToolTips = true;
            this.tabControl1.Size = new System.Drawing.Size(1132, 396);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabControl1_MouseUp);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.pnlCalendar);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1124, 370);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // pnlCalendar
            // 
            this.pnlCalendar.Controls.Add(this.udvAvailability);
            this.pnlCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCalendar.Location = new System.Drawing.Point(3, 3);
            this.pnlCalendar.Name = "pnlCalendar";
            this.pnlCalendar.Size = new System.Drawing.Size(1118, 364);
            this.pnlCalendar.TabIndex = 2;
            // 
            // udvAvailability
            // 
            this.udvAvailability.AllowAppointmentResizing = false;
            this.udvAvailability.AppointmentShadowVisible = Infragistics.Win.DefaultableBoolean.False;
            this.udvAvailability.AutoAppointmentCreate = true;
            this.udvAvailability.AutoSizeTimeSlotHeigth = false;
            this.udvAvailability.CalendarInfo = this.availabilityCalendarInfo;
            this.udvAvailability.CalendarLook = this.availabilityCalendarLook;
            this.udvAvailability.ContextMenuStrip = this.cmsApptRightClick;
            this.udvAvailability.CurrentTimeIndicatorVisible = Infragistics.Win.DefaultableBoolean.False;
            this.udvAvailability.Dock = System.Windows.Forms.DockStyle.Fill;
            this.udvAvailability.GroupingStyle = Infragistics.Win.UltraWinSchedule.DayViewGroupingStyle.OwnerWithinDate;
            this.udvAvailability.Location = new System.Drawing.Point(0, 0);
            this.udvAvailability.Name = "udvAvailability";
            this.udvAvailability.PreferredColumnWidth = 33;
            this.udvAvailability.Size = new System.Drawing.Size(1118, 364);
            this.udvAvailability.TabIndex = 2;
            this.udvAvailability.Text = "ultraDayAvailability";
            this.udvAvailability.TimeSlotDescriptorLabelStyle = Infragistics.Win.UltraWinSchedule.TimeSlotDescriptorLabelStyle.Normal;
            this.udvAvailability.TimeSlotInterval = Infragistics.Win.UltraWinSchedule.TimeSlotInterval.OneMinute;
            this.udvAvailability.ToolTipRequested += new Infragistics.Win.UltraWinSchedule.ToolTipRequest(this.UdvAvailabilityToolTipRequested);
            this.udvAvailability.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.udvAvailability_MouseEnterElement);
            this.udvAvailability.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.UdvAvailability_MouseLeaveElement);
            this.udvAvailability.BeforeAppointmentToolTipDisplayed += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentToolTipDisplayedEventHandler(this.UdvAvailability_BeforeAppointmentToolTipDisplayed);
            // 
            // availabilityCalendarInfo
            // 
            this.availabilityCalendarInfo.AllowAllDayEvents = false;
            this.availabilityCalendarInfo.AppointmentActionsEnabled = false;
            this.availabilityCalendarInfo.DataBindingsForAppointments.BindingContextControl = this;
            this.availabilityCalendarInfo.DataBindingsForOwners.BindingContextControl = this;
            this.availabilityCalendarInfo.SelectTypeDay = Infragistics.Win.UltraWinSchedule.SelectType.Single;
            this.availabilityCalendarInfo.BeforeDisplayAppointmentDialog += new Infragistics.Win.UltraWinSchedule.DisplayAppointmentDialogEventHandler(this.availabilityCalendarInfo_BeforeDisplayAppointmentDialog);
            // 
            // availabilityCalendarLook
            // 
            this.availabilityCalendarLook.ViewStyle = Infragistics.Win.UltraWinSchedule.ViewStyle.Office2007;
            // 
            // cmsApptRightClick
            // 
            this.cmsApptRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editAppointmentToolStripMenuItem});
            this.cmsApptRightClick.Name = "cmsTabRightClick";
            this.cmsApptRightClick.Size = new System.Drawing.Size(135, 26);
            // 
            // editAppointmentToolStripMenuItem
            // 
            this.editAppointmentToolStripMenuItem.Name = "editAppointmentToolStripMenuItem";
            this.editAppointmentToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.editAppointmentToolStripMenuItem.Text = "Reschedule";
            this.editAppointmentToolStripMenuItem.Click += new System.EventHandler(this.EditAppointmentItemClicked);
            // 
            // cmsTabRightClick
            // 
            this.cmsTabRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeTabToolStripMenuItem});
            this.cmsTabRightClick.Name = "cmsTabRightClick";
            this.cmsTabRightClick.Size = new System.Drawing.Size(127, 26);
            this.cmsTabRightClick.Opening += new System.ComponentModel.CancelEventHandler(this.cmsTabRightClick_Opening);
            // 
            // closeTabToolStripMenuItem
            // 
            this.closeTabToolStripMenuItem.Name = "closeTabToolStripMenuItem";
            this.closeTabToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.closeTabToolStripMenuItem.Text = "Close Tab";
            this.closeTabToolStripMenuItem.Click += new System.EventHandler(this.CloseTabItemClicked);
            // 
            // ResourceAvailabilityViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ResourceAvailabilityViewControl";
            this.Size = new System.Drawing.Size(1132, 512);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gbFilterConditions.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbResource.ResumeLayout(false);
            this.gbResource.PerformLayout();
            this.gbDateRange.ResumeLayout(false);
            this.gbDateRange.PerformLayout();
            this.gbStudy.ResumeLayout(false);
            this.gbStudy.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.pnlCalendar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udvAvailability)).EndInit();
            this.cmsApptRightClick.ResumeLayout(false);
            this.cmsTabRightClick.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraPeekPopup1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
