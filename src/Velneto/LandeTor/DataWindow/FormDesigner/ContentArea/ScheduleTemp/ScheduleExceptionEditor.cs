using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.FormDesigner.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability;
using Velneto.LandeTor.UI.Utils;
using SchedulingClientAdapter;
using SchedulingDataModel.DataModel;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ScheduleTemp
{
	public class ScheduleExceptionEditor : RISForm
	{
		public static readonly string FactoryIdentifier = "ScheduleExceptionEditor";
		/// <summary>
		/// Start and end of the appointment as they were in BeforeAppointmentResized;
		/// AdjustAppointments compares them with the new bounds to find which edge moved and to
		/// cover the span it left.
		/// </summary>
		private DateTime mtmpStartDT;
		private DateTime mtmpEndDT;
		/// <summary>
		/// True from BeforeAppointmentResized (unless the resize was cancelled or the block
		/// removed) until the finally block of AfterAppointmentResized; it selects the resize
		/// branches in AdjustAppointments and makes MouseCaptureChanged skip creating a block.
		/// </summary>
		private bool mbResize;

		/// <summary>
		/// Keyed by owner key (the SPS code as a string); getIndicatorList sets it for each owner
		/// it loads, true when the blocks came from a stored exception. OwnerHasChanges and
		/// TemplateRestored index it directly, so an owner must have been loaded before OK is
		/// pressed or the lookup throws. FireChangedSPSList replaces it with an empty map.
		/// </summary>
		private Dictionary<string, bool> isOwnerWithException = new Dictionary<string, bool>();

		private int source;

		// These are the actual GUI values for the schedule template
		private decimal Template;
		private decimal Scheme;
		/// <summary>
		/// Set by the caller before Initialize; FireChangedSPSList shows only the codes in this
		/// list that are scheduled for the selected modality and group, in list order. When it is
		/// null no SPS owner is added.
		/// </summary>
		public List<decimal> SelectedSPSCodes { get; set; }
		public DateTime SelectedDay { get; set; }
		public decimal SelectedModalityKey { get; set; }
		/// <summary>
		/// Initialize assigns this value to the scheme combo, so it is used as a schedule scheme
		/// key.
		/// </summary>
		public decimal PatientType { get; set; }
		public decimal SchedulingGroup { get; set; }

		#region private members
		/// <summary>
		/// Typed datasets filled from the data store's lookup tables in the constructor; the combos
		/// bind to them and the calendar reads template, exception and indicator rows from them.
		/// </summary>
		private ScheduleTemplate dsScheduleTemplate = new ScheduleTemplate();
		private AvailabilityIndicator dsIndicators = new AvailabilityIndicator();
		private ScheduleScheme dsScheduleScheme = new ScheduleScheme();
		private ModalityScheduleGroup dsScheduleGroup = new ModalityScheduleGroup();
		private ScheduleException dsScheduleException = new ScheduleException();
		private SPSCodes dsSpsCodes = new SPSCodes();
		private Modality dsModality = new Modality();
		private GUIConfiguration config = GUIConfiguration.getInstance();
		/// <summary>
		/// While true, listView1_SelectedIndexChanged returns before changing the enabled state or
		/// redrawing the calendar.
		/// </summary>
		private bool blnSupressLoad = false;
		/// <summary>
		/// ApplyAvailabilityInformation paints the appointment body and may switch to white text
		/// only while this is true; gbxIndicators_DoubleClick flips it.
		/// </summary>
		private bool blnFillColor = true;
		/// <summary>
		/// Set around programmatic adds so that BeforeAppointmentAdded and AfterAppointmentAdded
		/// skip splitting, tagging, colouring and merging; code that sets it must colour and tag
		/// the new appointment itself and reset it afterwards.
		/// </summary>
		private bool mIgnoreAddedAppointment = false;
		/// <summary>
		/// Name typed into the add-template dialog that clashed with an existing template, so that
		/// the next prompt opens with it; cleared after a successful add.
		/// </summary>
		private String prevVal = "";

		/// <summary>
		/// Screen position of the last click on the day view; cleared when the indicator radio
		/// selection changes.
		/// </summary>
		private Point lastKnowPoint = Point.Empty;

		#endregion
		/// <summary>
		/// MouseCaptureChanged sets this to null, and AfterAppointmentsMoved only acts while it is
		/// not null.
		/// </summary>
		private Appointment mAppointmentBeforeMove = null;
		public ScheduleExceptionEditor()
		{
			Logger.Log(101423, "Load End: " + DateTime.Today.TimeOfDay);
			this.InitializeComponent();
			// The lookup tables are loaded before PopulateComboboxes because the combos bind to
			// views over these tables.
			RISDataStore.getInstance().loadLookupTable(dsIndicators);
			RISDataStore.getInstance().loadLookupTable(dsScheduleScheme);
			RISDataStore.getInstance().loadLookupTable(dsModality);
			RISDataStore.getInstance().loadLookupTable(dsScheduleGroup);
			RISDataStore.getInstance().loadLookupTable(dsSpsCodes);
			RISDataStore.getInstance().loadLookupTable(dsScheduleException);
			RISDataStore.getInstance().loadLookupTable(dsScheduleTemplate);
			this.PopulateComboboxes();
			NavBarTag = "Daily Availability Exception Editor";
			mShowNavBar = false;
			this.Disposed += new EventHandler(ScheduleTemplateGUI_Disposed);
			listView1.View = View.Details;
			listView1.Columns.Clear();
			listView1.Columns.Add("Name", 75);
			listView1.Columns.Add("Description", 102);
			listView1.Columns.Add("Weeks", 85);
			listView1.FullRowSelect = true;
			listView1.HideSelection = false;

			// The owner at index 0 is kept hidden; FireChangedSPSList removes owners from index 1
			// upwards and so keeps this one, and UpdateOwner and FillinEmptyTimeSlots skip owners
			// that are not visible.
			ultraCalendarInfo1.Owners[0].Visible = false;
			panel1.BackColor = Color.Transparent;
			ultraDayView1.showDayHeader = false;

			try
			{
				// The configured increment (a number of minutes) is cast to the control's slot
				// interval; if the assignment throws, five-minute slots are used.
				this.ultraDayView1.TimeSlotInterval = (TimeSlotInterval)GUIConfiguration.getInstance().CalendarIncrementBarInterval;
			}
			catch
			{
				this.ultraDayView1.TimeSlotInterval = TimeSlotInterval.FiveMinutes;
			}
			// The calendar stays disabled until FireChangedSPSList has built the owners and
			// enabled it.
			this.gbxCalendar.Enabled = false;
			// Tooltips on blocks are suppressed because the handler cancels every one.
			this.ultraDayView1.BeforeAppointmentToolTipDisplayed += new BeforeAppointmentToolTipDisplayedEventHandler(ultraDayView1_BeforeAppointmentToolTipDisplayed);
			this.availabilityIndicators1.Enabled = false;

			// Captions set in InitializeComponent are passed through the translation layer here,
			// after the controls exist.
			removeAvailavilityExceptionStripMenuItem.Text = GUIIntercept.ApplyTranslation(removeAvailavilityExceptionStripMenuItem.Text);
			lblScheme.Text = GUIIntercept.ApplyTranslation(lblScheme.Text);
			lblModality.Text = GUIIntercept.ApplyTranslation(lblModality.Text);
			lblGroup.Text = GUIIntercept.ApplyTranslation(lblGroup.Text);
			this.Text = GUIIntercept.ApplyTranslation(this.Text);
			btnSPSPicker.Text = GUIIntercept.ApplyTranslation(btnSPSPicker.Text);
			okButton.Text = GUIIntercept.ApplyTranslation(okButton.Text);
			cancelButton.Text = GUIIntercept.ApplyTranslation(cancelButton.Text);
		}

		/// <summary>
		/// Shows the start time of the slot under the pointer in the main shell's status bar,
		/// formatted with the current culture's short time pattern, and clears the text when the
		/// pointer is not over both an owner and a slot.
		/// </summary>
		private void ultraDayView1_MouseMove(object sender, MouseEventArgs e)
		{
			Point p = this.ultraDayView1.PointToClient(Control.MousePosition);
			Owner o = ultraDayView1.GetOwnerFromPoint(p);
			TimeSlot ts = ultraDayView1.GetTimeSlotFromPoint(p);
			if (ts != null && o != null)
			{
				DateTime dt = ultraCalendarInfo1.ActiveDay.Date;
				MainShell.FindInstance(null).StatusBar.Text = ts.StartTime.ToString(DateTimeUtil.TimeMaskFormat(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
			}
			else
			{
				MainShell.FindInstance(null).StatusBar.Text = "";
			}
		}

		private void ultraDayView1_BeforeAppointmentToolTipDisplayed(object sender, BeforeAppointmentToolTipDisplayedEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// Closes the indicator popup if it is open and disposes its container together with the
		/// form.
		/// </summary>
		private void ScheduleTemplateGUI_Disposed(object sender, EventArgs e)
		{
			this.ultraPopupControlContainer1.Close();
			this.ultraPopupControlContainer1.Dispose();
		}

		/// <summary>
		/// Runs once the form is shown: sizes the indicator panel, attaches the header menu's
		/// Opening handler, blanks the day header and draws the first calendar.
		/// </summary>
		private void ScheduleTemplateGUI_Load(object sender, EventArgs e)
		{
			this.availabilityIndicators1.FitSizeToRBs();

			// Unregistering first means the Opening handler stays attached once even if Load runs
			// again.
			EventHelper.UnRegisterEvent(contextMenuStrip1, "Opening", new System.ComponentModel.CancelEventHandler(contextMenuStrip1_Opening));
			EventHelper.RegisterEvent(contextMenuStrip1, "Opening", new System.ComponentModel.CancelEventHandler(contextMenuStrip1_Opening));
			Timer t = new Timer();
			t.Enabled = true;
			t.Interval = 100;
			t.Start();
			ultraDayView1.VisibleDays[0].Text = " ";
			// Turning off automatic slot height keeps the slot rows at a fixed height.
			ultraDayView1.AutoSizeTimeSlotHeigth = false;
			UpdateCalendar();
			Logger.Log(101424, "Load End: " + DateTime.Today.TimeOfDay);
		}

		/// <summary>
		/// Binds the modality and scheme combos to views sorted by DESCRIPTION and fills the group
		/// combo from MODALITY_SCHEDULE_GROUP rows.
		/// </summary>
		private void PopulateComboboxes()
		{
			//get modalities to fill combo box
			cbxModality.DataSource = new DataView(dsModality.MODALITY, "", dsModality.MODALITY.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
			cbxModality.ValueMember = dsModality.MODALITY.MODALITY_KEYColumn.ColumnName;
			cbxModality.DisplayMember = dsModality.MODALITY.DESCRIPTIONColumn.ColumnName;
			cbxSchema.DataSource = new DataView(dsScheduleScheme.SCHEDULE_SCHEME, "", dsScheduleScheme.SCHEDULE_SCHEME.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
			cbxSchema.ValueMember = dsScheduleScheme.SCHEDULE_SCHEME.SCHEDULE_SCHEME_KEYColumn.ColumnName;
			cbxSchema.DisplayMember = dsScheduleScheme.SCHEDULE_SCHEME.DESCRIPTIONColumn.ColumnName;
			// The loop does not stop at the first match, so if several schemes carry DEFAULT_FLAG
			// "Y" the last one in table order ends up selected.
			foreach (ScheduleScheme.SCHEDULE_SCHEMERow row in dsScheduleScheme.SCHEDULE_SCHEME)
			{
				if (!row.IsDEFAULT_FLAGNull() && row.DEFAULT_FLAG == "Y")
				{
					cbxSchema.SelectedValue = row.SCHEDULE_SCHEME_KEY;
				}
			}


			// A group is listed only when the current user's level for its permission name is
			// None; the name is built from the group name with spaces replaced by underscores, so
			// a group "CT Day" is checked under "UI.Scheduling.SchedulingGroups.CT_Day".
			Dictionary<decimal, string> dicGroups = new Dictionary<decimal, string>();
			foreach (ModalityScheduleGroup.MODALITY_SCHEDULE_GROUPRow row in dsScheduleGroup.MODALITY_SCHEDULE_GROUP.Rows)
			{
				string name = @"UI.Scheduling.SchedulingGroups." + row.NAME.Replace(" ", "_");
				if (AuthorizationManager.GetAuthLevelCurrentUser(name) == AuthLevelEnum.None)
				{
					dicGroups.Add(row.MODALITY_SCHEDULE_GROUP_KEY, row.NAME);
				}
			}
			// DisplayMember and ValueMember are set before DataSource so the binding uses the
			// Value and Key of each dictionary entry; SelectedValue is then the decimal group key,
			// which other methods cast to decimal.
			cbxGroup.DisplayMember = "Value";
			cbxGroup.ValueMember = "Key";
			cbxGroup.DataSource = new System.Windows.Forms.BindingSource(dicGroups, null);
		}

		/// <summary>
		/// Enables "Remove Availability Exception" only when an exception row exists for the owner
		/// under the pointer with the current modality, group (or no group), scheme and date.
		/// </summary>
		void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			Point p = this.ultraDayView1.PointToClient(Control.MousePosition);
			// The header menu opens for clicks within 47 pixels of the top (see
			// ultraDayView1_MouseClick), so 47 is added to probe the owner column below; a click
			// at Y 20 looks up the owner at Y 67.
			Owner o = ultraDayView1.GetOwnerFromPoint(new Point(p.X, p.Y + 47));

			if (o != null)
			{
				//filter the schedule ex by date, owner,spsKm,modalityKm,schemeKm,groupKm. If there is a record, show remove
				DataRow[] rows = dsScheduleException.SCHEDULE_EXCEPTION.Select(String.Format(
					"modality = '{0}' and (schedule_group_key = '{1}' or schedule_group_key is null) and SCHEDULE_SCHEME_KEY = {2} and EXCEPTION_DATE = '{3}' and SPS_CODE_KEY = {4}",
				cbxModality.SelectedValue,
				cbxGroup.SelectedValue,
				cbxSchema.SelectedValue,
				dateTimePicker.DateTime.Date,
				o.Key));
				if (rows.Length == 0)
				{
					removeAvailavilityExceptionStripMenuItem.Enabled = false;
				}
				else
				{
					removeAvailavilityExceptionStripMenuItem.Enabled = true;
				}
			}
		}

		private void UpdateCalendar()
		{
			UpdateCalendar(null);
		}

		/// <summary>
		/// Rebuilds the appointments for every owner (when ownerToUpdate is null) or for one owner,
		/// then fills gaps and schedules a redraw.
		/// </summary>
		private void UpdateCalendar(Owner ownerToUpdate)
		{
			// All appointments, of every owner, are disposed and removed first, even when only one
			// owner is to be rebuilt.
			ControlHelper.ClearControlsWithDispose(ultraCalendarInfo1.Appointments);

			// With no scheme selected the calendar is left empty.
			if (cbxSchema.SelectedItem == null)
			{
				return;
			}

			if (ownerToUpdate == null)
			{
				foreach (Owner owner in ultraCalendarInfo1.Owners)
				{
					UpdateOwner(owner);
				}
			}
			else
			{
				UpdateOwner(ownerToUpdate);
			}

			// Owners or spans with no template or exception block get default unavailable blocks,
			// so the day is fully covered.
			FillinEmptyTimeSlots();

			// A one-shot timer whose tick resizes the day view, so the layout is refreshed after
			// the appointments change.
			Timer t = new Timer();
			t.Start();
			t.Enabled = true;
			t.Interval = 1;
			t.Tick += new EventHandler(tmrRefreshDisplay_Tick);
		}

		/// <summary>
		/// Adds one appointment per exception or template slot for owner o, on the current
		/// selectors; the owner key is parsed back to the SPS code it was created from.
		/// </summary>
		private void UpdateOwner(Owner o)
		{
			if (!o.Visible)
				return;

			DateTime date = dateTimePicker.DateTime.Date;
			// The casts throw if a combo has no selection, so the selectors must be set before
			// owners are drawn.
			decimal modality = (decimal)cbxModality.SelectedValue;
			decimal scheme = (decimal)cbxSchema.SelectedValue;
			decimal groupKey = (decimal)cbxGroup.SelectedValue;
			decimal sps = decimal.Parse(o.Key);

			List<ScheduleAvailibiltyIndicator> slots = getIndicatorList(o, date, modality, scheme, groupKey, sps);
			
			foreach (ScheduleAvailibiltyIndicator item in slots)
			{
				// Only the time of day is kept and placed on today's date, because
				// FillinEmptyTimeSlots and the day view both work on today; a slot stored as 08:00
				// on any date becomes today 08:00.
				DateTime start = item.StartTime;
				start = DateTime.Today.Date + start.TimeOfDay;
				DateTime end = item.EndTime;
				end = DateTime.Today.Date + end.TimeOfDay;
				// Start and end are swapped when the end is earlier, so a slot stored as 22:00 to
				// 02:00 is shown as 02:00 to 22:00.
				if (end < start)
				{
					DateTime tmp = start;
					start = end;
					end = tmp;
				}
				Appointment app = new Appointment(start, end);
				app.Owner = o;
				// A non-null Tag makes BeforeAppointmentAdded skip the split and only apply the
				// indicator's colour and description; AfterAppointmentAdded then merges equal
				// neighbours.
				app.Tag = item.Availibility_Indicator;
				ultraCalendarInfo1.Appointments.Add(app);
			}
		}

		/// <summary>
		/// Returns the slots to show for one owner and records in isOwnerWithException whether they
		/// came from an exception. A matching exception (modality, date, scheme, the group or no
		/// group, SPS) wins, and the items of its first key are returned ordered by time of day;
		/// otherwise the template slots are returned as in getTemplateIndicatorList.
		/// </summary>
		private List<ScheduleAvailibiltyIndicator> getIndicatorList(Owner o, DateTime date, decimal modality, decimal scheme, decimal groupKey, decimal sps)
		{
			var exceptionKeys =
				from ScheduleException.SCHEDULE_EXCEPTIONRow row in dsScheduleException.SCHEDULE_EXCEPTION
				where row.MODALITY == modality &&
				row.EXCEPTION_DATE.Date == date &&
				row.SCHEDULE_SCHEME_KEY == scheme &&
				((row.IsSCHEDULE_GROUP_KEYNull() || row.SCHEDULE_GROUP_KEY == groupKey)) &&
				row.SPS_CODE_KEY == sps
				select row.SCHEDULE_EXCEPTION_KEY;
			// exceptionKeys is a deferred query, so Count() here and First() inside the item
			// filter each run it again over the exception table.
			if (exceptionKeys.Count() > 0)
			{
				isOwnerWithException[o.Key] = true;
				var exceptionItems =
					from ScheduleException.SCHEDULE_EXCEPTION_ITEMRow row in dsScheduleException.SCHEDULE_EXCEPTION_ITEM
					where row.SCHEDULE_EXCEPTION_KEY == exceptionKeys.First()
					orderby row.FROM_TIME.TimeOfDay
					select new ScheduleAvailibiltyIndicator()
					{
						StartTime = row.FROM_TIME,
						EndTime = row.TO_TIME,
						Availibility_Indicator = (int)row.AVAILABILITY_INDICATOR_KEY
					};
				return exceptionItems.ToList();
			}
			else
			{
				isOwnerWithException[o.Key] = false;
				var rows =
					from ModalityScheduleGroup.MODALITY_SCHEDULERow row in dsScheduleGroup.MODALITY_SCHEDULE
					where row.SPS_CODE_KEY == sps &&
					row.MODALITY_KEY == modality &&
					row.MODALITY_SCHEDULE_GROUP_KEY == groupKey
					select row.SCHEDULE_TEMPLATE_KEY;
				// An SPS code with no MODALITY_SCHEDULE row for this modality and group gets no
				// slots, and FillinEmptyTimeSlots then covers its whole day as unavailable.
				if (rows.Count() == 0)
				{
					return new List<ScheduleAvailibiltyIndicator>();
				}
				decimal templateKey = rows.First();
				// The template version in force on the date is chosen by the helper from
				// dsScheduleTemplate; only items of that version, for the date's weekday and the
				// selected scheme, are returned.
				decimal templateVersion = SchedulerHelperClient.FindTemplateVersion(templateKey, date, dsScheduleTemplate);
				var items =
					from ScheduleTemplate.SCHEDULE_TEMPLATE_ITEMRow row in dsScheduleTemplate.SCHEDULE_TEMPLATE_ITEM
					where row.SCHEDULE_TEMPLATE_VERSION_KEY == templateVersion &&
					getDay(row.DAY_OF_WEEK) == date.DayOfWeek &&
					row.SCHEDULE_SCHEME_KEY == scheme
					orderby row.FROM_TIME.TimeOfDay
					select new ScheduleAvailibiltyIndicator()
					{
						StartTime = row.FROM_TIME,
						EndTime = row.TO_TIME,
						Availibility_Indicator = (int)row.AVAILABILITY_INDICATOR_KEY
					};
				return items.ToList();
			}
		}
		/// <summary>
		/// Same template lookup as the fallback branch of getIndicatorList, but it leaves
		/// isOwnerWithException untouched; OK uses it to compare an owner's blocks with its
		/// template.
		/// </summary>
		private List<ScheduleAvailibiltyIndicator> getTemplateIndicatorList(DateTime date, decimal modality, decimal scheme, decimal groupKey, decimal sps)
		{
			var rows =
				from ModalityScheduleGroup.MODALITY_SCHEDULERow row in dsScheduleGroup.MODALITY_SCHEDULE
				where row.SPS_CODE_KEY == sps &&
				row.MODALITY_KEY == modality &&
				row.MODALITY_SCHEDULE_GROUP_KEY == groupKey
				select row.SCHEDULE_TEMPLATE_KEY;
			if (rows.Count() == 0)
			{
				return new List<ScheduleAvailibiltyIndicator>();
			}
			decimal templateKey = rows.First();
			decimal templateVersion = SchedulerHelperClient.FindTemplateVersion(templateKey, date, dsScheduleTemplate);
			var items =
				from ScheduleTemplate.SCHEDULE_TEMPLATE_ITEMRow row in dsScheduleTemplate.SCHEDULE_TEMPLATE_ITEM
				where row.SCHEDULE_TEMPLATE_VERSION_KEY == templateVersion &&
				getDay(row.DAY_OF_WEEK) == date.DayOfWeek &&
				row.SCHEDULE_SCHEME_KEY == scheme
				orderby row.FROM_TIME.TimeOfDay
				select new ScheduleAvailibiltyIndicator()
				{
					StartTime = row.FROM_TIME,
					EndTime = row.TO_TIME,
					Availibility_Indicator = (int)row.AVAILABILITY_INDICATOR_KEY
				};
			return items.ToList();
		}

		/// <summary>
		/// DAY_OF_WEEK counts from the current culture's first day of the week. With Monday first
		/// (1), stored day 0 maps to Monday and day 6 to (1 + 6) % 7 = 0, Sunday; with Sunday
		/// first, day 0 is Sunday.
		/// </summary>
		private DayOfWeek getDay(decimal day)
		{
			int firstDay = (int)System.Globalization.DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
			int actualDay = (firstDay + (int)day) % 7;
			return (DayOfWeek)actualDay;
		}
		/// <summary>
		/// The timer is disposed on its first tick so it fires once; growing and shrinking the
		/// height by one pixel makes the day view lay itself out again.
		/// </summary>
		void tmrRefreshDisplay_Tick(object sender, EventArgs e)
		{
			Timer t = (Timer)sender;
			t.Dispose();
			if (!ultraDayView1.IsDisposed)
			{
				ultraDayView1.Size = new Size(ultraDayView1.Size.Width, ultraDayView1.Size.Height + 1);
				ultraDayView1.Size = new Size(ultraDayView1.Size.Width, ultraDayView1.Size.Height - 1);
			}
		}

		/// <summary>
		/// Adds a "Base" version marked as default for the template, then its enabled dates and
		/// weekday items, both keyed by the version key the new row holds after it is added to the
		/// table.
		/// </summary>
		private void loadDefaultVersion(decimal scheduleTemplateKey)
		{
			//Create a version with the base name
			Logger.Log(101428, "scheduleTemplateKey: " + scheduleTemplateKey.ToString());

			ScheduleTemplate.SCHEDULE_TEMPLATE_VERSIONRow newRow = dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.NewSCHEDULE_TEMPLATE_VERSIONRow();
			newRow.SCHEDULE_TEMPLATE_KEY = scheduleTemplateKey;
			newRow.VERSION = "Base";
			newRow.DESCRIPTION = "Base Version";
			newRow.DEFAULT_VERSION = "Y";
			dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.AddSCHEDULE_TEMPLATE_VERSIONRow(newRow);
			loadDefaultVersionDates(newRow.SCHEDULE_TEMPLATE_VERSION_KEY);
			loadDefaultVersionItems(newRow.SCHEDULE_TEMPLATE_VERSION_KEY);
		}

		/// <summary>
		/// The base version is enabled from January 1 to December 31 of the current year.
		/// </summary>
		private void loadDefaultVersionDates(decimal scheduleTemplateVersionKey)
		{
			//generate a date
			Logger.Log(101429, "scheduleTemplateVersionKey: " + scheduleTemplateVersionKey);
			DateTime dt = DateTime.Today;
			ScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATERow row = dsScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATE.NewSCHEDULE_VERSION_ENABLED_DATERow();
			row.SCHEDULE_TEMPLATE_VERSION_KEY = scheduleTemplateVersionKey;
			row.FROM_DATE = new DateTime(dt.Year, 1, 1);
			row.TO_DATE = new DateTime(dt.Year, 12, 31);
			dsScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATE.AddSCHEDULE_VERSION_ENABLED_DATERow(row);
		}

		/// <summary>
		/// Creates seven items, DAY_OF_WEEK 0 to 6, each covering today from 00:00:00 to 23:59:59
		/// with the configured default indicator and the scheme selected in the combo (the cast
		/// throws when none is selected).
		/// </summary>
		private void loadDefaultVersionItems(decimal scheduleTemplateVersionKey)
		{
			//generate an item for each day of the week
			Logger.Log(101430, "scheduleTemplateVersionKey: " + scheduleTemplateVersionKey);
			DateTime dt = DateTime.Today;
			for (int i = 0; i <= 6; i++)
			{
				ScheduleTemplate.SCHEDULE_TEMPLATE_ITEMRow row = dsScheduleTemplate.SCHEDULE_TEMPLATE_ITEM.NewSCHEDULE_TEMPLATE_ITEMRow();
				row.SCHEDULE_TEMPLATE_VERSION_KEY = scheduleTemplateVersionKey;
				row.DAY_OF_WEEK = i;
				row.FROM_TIME = new DateTime(dt.Year, dt.Month, dt.Day);
				row.TO_TIME = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);
				row.AVAILABILITY_INDICATOR_KEY = config.scheduleTemplateDefaultIndicator;	//available indicator
				row.SCHEDULE_SCHEME_KEY = (decimal)cbxSchema.SelectedValue;
				dsScheduleTemplate.SCHEDULE_TEMPLATE_ITEM.AddSCHEDULE_TEMPLATE_ITEMRow(row);
			}
		}

		/// <summary>
		/// Parses "r,g,b" into a colour, clamping each part to 0..255; any string that does not
		/// split into exactly three parts gives Transparent, and a non-numeric part makes
		/// Int32.Parse throw. For example, "300,-5,128" gives (255, 0, 128).
		/// </summary>
		private Color ColorFromString(string p)
		{
			string[] a = p.Split(',');
			Color colorToUse = Color.Transparent;
			if (a.Length == 3)
			{
				a[0] = SetDefaultColorInt(a[0]);
				a[1] = SetDefaultColorInt(a[1]);
				a[2] = SetDefaultColorInt(a[2]);

				colorToUse = Color.FromArgb(Int32.Parse(a[0]), Int32.Parse(a[1]), Int32.Parse(a[2]));
			}
			return colorToUse;
		}

		/// <summary>
		/// Clamps one colour component: "300" becomes "255", "-5" becomes "0", and any value in
		/// range is returned in its parsed form.
		/// </summary>
		public string SetDefaultColorInt(string colorInt)
		{
			int theR = Int32.Parse(colorInt);
			if (theR > 255)
			{
				return "255";
			}
			else if (theR < 0)
			{
				return "0";
			}
			else
			{
				return theR.ToString();
			}
		}

		/// <summary>
		/// Keeps the popup indicator picker on the same indicator as the panel, so both offer the
		/// same current choice.
		/// </summary>
		private void availabilityIndicators1_RadioButtonChanged(object sender, EventArgs e)
		{
			Logger.Log(101431);
			RadioButton rbtn = (RadioButton)sender;
			if (rbtn.Checked)
			{
				popupAvailabilityIndicators.SelectedRB = availabilityIndicators1.SelectedRB;
			}
			lastKnowPoint = Point.Empty;
		}

		/// <summary>
		/// Resets the version list for the combo selection: with modalities present it enables the
		/// editors, reloads the versions, and selects the first one and redraws if there is any;
		/// with none it disables the editors and clears the calendar.
		/// </summary>
		private void cbxTemplates_SelectionChangeCommitted(object sender, EventArgs e)
		{
			Logger.Log(101432);
			if (cbxModality.Items.Count > 0)
			{
				listView1.Enabled = true;
				ultraDayView1.Enabled = true;
				availabilityIndicators1.Enabled = true;
				cbxSchema.Enabled = true;
				DataRowView drv = (DataRowView)cbxModality.SelectedItem;
				listView1.Items.Clear();
				LoadVersions();
				if (listView1.Items.Count > 0)
				{
					listView1.Items[0].Selected = true;
					UpdateCalendar();
				}
				else
				{
					ControlHelper.ClearControlsWithDispose(ultraCalendarInfo1.Appointments);
				}
			}
			else
			{
				listView1.Enabled = false;
				ultraDayView1.Enabled = false;
				availabilityIndicators1.Enabled = false;
				cbxSchema.Enabled = false;
				listView1.Items.Clear();
				ControlHelper.ClearControlsWithDispose(ultraCalendarInfo1.Appointments);
			}
		}

		/// <summary>
		/// Appends one list item per SCHEDULE_TEMPLATE_VERSION row whose template key equals
		/// cbxModality.SelectedValue, with the version, description and week ranges; each item's
		/// Tag holds its DataRow, which the delete handler reads. It does not clear the list, so
		/// callers clear it first if they want a fresh list.
		/// </summary>
		private void LoadVersions()
		{
			if (cbxModality.Items.Count > 0)
			{
				DataTable tblTemplateVersions = dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION;
				string findTemplateVersions = dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.SCHEDULE_TEMPLATE_KEYColumn.ColumnName + "=" + ((cbxModality.SelectedValue)).ToString();
				string primaryKeyCol = dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.SCHEDULE_TEMPLATE_VERSION_KEYColumn.ColumnName;

				DataRow[] rows = tblTemplateVersions.Select(findTemplateVersions);
				foreach (DataRow row in rows)
				{
					ListViewItem lvi = new ListViewItem(row[dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.VERSIONColumn.ColumnName].ToString());
					lvi.Tag = row;
					lvi.SubItems.Add(row[dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.DESCRIPTIONColumn.ColumnName].ToString());
					string weekNumbers = GetWeekNumbers(dsScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATE.Select(primaryKeyCol + "=" + ((row[primaryKeyCol])).ToString()));
					lvi.SubItems.Add(weekNumbers);
					listView1.Items.Add(lvi);
				}
			}
		}

		/// <summary>
		/// Collects the distinct week numbers (current culture's rule and first day) of every day
		/// in each enabled date range and formats them as ranges. Weeks 1, 2, 3, 5 become "1-3,5";
		/// weeks 4, 5 become "4-5"; a single week 7 gives "7".
		/// </summary>
		private string GetWeekNumbers(DataRow[] dataRows)
		{
			System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.Calendar cal = ci.Calendar;
			string retVal = "";
			List<int> weeks = new List<int>();

			foreach (DataRow dr in dataRows)
			{
				DateTime dt1 = (DateTime)dr[dsScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATE.FROM_DATEColumn.ColumnName];
				DateTime dt2 = (DateTime)dr[dsScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATE.TO_DATEColumn.ColumnName];

				// Reversed ranges are swapped, so the day loop always runs forward.
				if (dt1.CompareTo(dt2) > 0)
				{
					DateTime dt = dt1;
					dt1 = dt2;
					dt2 = dt;
				}

				// The loop stops when dt1 reaches dt2's calendar date, so the end day itself is
				// not counted; a range whose dates are equal adds no week.
				for (; dt1.Year != dt2.Year || dt1.Month != dt2.Month || dt1.Day != dt2.Day; dt1 = dt1.AddDays(1))
				{
					int weekNumber = cal.GetWeekOfYear(dt1, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
					// When the culture rule puts January 1 of the current year into week 52, it is
					// counted as week 1 instead.
					if (weekNumber == 52 && dt1 == new DateTime(DateTime.Now.Year, 1, 1))
					{
						weekNumber = 1;
					}

					if (!weeks.Contains(weekNumber))
						weeks.Add(weekNumber);
				}
			}

			weeks.Sort();
			// -2 keeps the first week from ever looking consecutive to the "previous" one.
			int lastValidWeekNumber = -2;
			foreach (int weekNumber in weeks)
			{
				if (retVal.Length == 0)
				{
					retVal = weekNumber.ToString();
				}
				else
				{
					// A consecutive week only ensures the text ends in "-"; the end of the run is
					// written when the next gap is met or after the loop.
					if (weekNumber == lastValidWeekNumber + 1)
					{
						// check to see if wee already have the -
						if (!retVal.EndsWith("-"))
						{
							retVal = retVal + "-";
						}
					}
					else
					{
						if (retVal.EndsWith("-"))
						{
							retVal = retVal + lastValidWeekNumber.ToString();
						}
						retVal = retVal + "," + weekNumber;
					}
				}
				lastValidWeekNumber = weekNumber;
			}
			// After the loop a trailing open range is closed with the last week; with a single
			// week nothing is appended.
			if (weeks.Count > 1)
			{
				if (!retVal.EndsWith(lastValidWeekNumber.ToString()))
				{
					retVal = retVal + lastValidWeekNumber.ToString();
				}
			}

			return retVal;
		}

		/// <summary>
		/// Computes a week number with Monday-based weekdays (Sunday counted as 7), where week 1 is
		/// the first week of the year that has at least four days.
		/// </summary>
		private int WeekNumber_Entire4DayWeekRule(DateTime date)
		{
			//Get day of year
			bool isLongWeek = false;
			int day = date.DayOfYear;

			int Jan1WeekDay = (int)new DateTime(date.Year, 1, 1).DayOfWeek;
			int Dec31WeekDay = (int)new DateTime(date.Year, 12, 31).DayOfWeek;

			if (Jan1WeekDay == 0)
				Jan1WeekDay = 7;
			if (Dec31WeekDay == 0)
				Dec31WeekDay = 7;
			// DaysInFirstWeek is the number of days from January 1 to the first Sunday; if January
			// 1 is a Thursday (4) it is 4.
			int DaysInFirstWeek = 8 - Jan1WeekDay;
			int DaysInLastWeek = 8 - Dec31WeekDay;

			if (Jan1WeekDay == 4 || Dec31WeekDay == 4)
				isLongWeek = true;

			// Example with January 1 on a Thursday: January 5 is day 5, ceil((5 - 4) / 7) = 1, and
			// since the first week has four days the result is 2.
			int weeks = (int)Math.Ceiling((day - DaysInFirstWeek) / 7.0);
			int weekNumber = weeks;

			if (DaysInFirstWeek >= 4)
				weekNumber++;

			// Week 0 means the date falls in the last week of the previous year; with January 1 on
			// a Saturday, January 2 gives ceil(0 / 7) = 0, so December 31 of the previous year is
			// numbered instead.
			if (weekNumber == 0)
				weekNumber = WeekNumber_Entire4DayWeekRule(new DateTime(date.Year - 1, 12, 31));

			return weekNumber;
		}

		/// <summary>
		/// Deletes the selected non-default template version with its enabled dates and items after
		/// a Yes; the default version is refused with a message.
		/// </summary>
		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Logger.Log(101433);
			if (listView1.SelectedItems.Count == 0)
			{
				return;
			}
			DataRow row = (DataRow)listView1.SelectedItems[0].Tag;

			string version = row[dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.VERSIONColumn.ColumnName].ToString();
			string defaultVersion = row[dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.DEFAULT_VERSIONColumn.ColumnName].ToString();

			if (defaultVersion != "Y")
			{
				DialogResult dlgResult = MessageBoxCS.Show(string.Format("Are you sure you want to delete this availability template version '{0}'?", version), "Vue RIS", System.Windows.Forms.MessageBoxButtons.YesNo);
				if (dlgResult == System.Windows.Forms.DialogResult.Yes)
				{
					//Delete the version and all related children
					decimal scheduleTemplateVersionKey = (decimal)row[dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.SCHEDULE_TEMPLATE_VERSION_KEYColumn.ColumnName];
					// The version key column name is also used to filter the child tables, which
					// relies on those tables naming the column the same way.
					string keyColumnName = dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.SCHEDULE_TEMPLATE_VERSION_KEYColumn.ColumnName;
					//Delete Template dates now
					this.DeleteRows(dsScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATE, scheduleTemplateVersionKey, keyColumnName);
					// Delete Template Items
					this.DeleteRows(dsScheduleTemplate.SCHEDULE_TEMPLATE_ITEM, scheduleTemplateVersionKey, keyColumnName);
					//Now delete the version row
					if (row.RowState == DataRowState.Added)
					{
						row.Table.Rows.Remove(row);
					}
					else
					{
						row.Delete();
					}
					listView1.SelectedItems[0].Remove();
					if (listView1.Items.Count > 0)
					{
						listView1.Items[0].Selected = true;
					}
				}
			}
			else
			{
				MessageBoxCS.Show("You can only modify the Base Version", "Cannot Delete Base Version", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Removes every row of dt whose key column equals keyValue, detaching rows added in this
		/// session and marking the others Deleted; the matching rows are gathered into a list
		/// before any is changed.
		/// </summary>
		private void DeleteRows(DataTable dt, decimal keyValue, string keyColumnName)
		{
			string debugString = "DataTable: " + dt.TableName
				+ "\r\nkeyValue: " + keyValue + "\r\nkeyColumnName: " + keyColumnName;

			Logger.Log(101434);
			
			List<DataRow> rowsToDelete = new List<DataRow>();
			foreach (DataRow row in dt.Select(keyColumnName + " = " + keyValue.ToString()))
			{
				rowsToDelete.Add(row);
			}
			foreach (DataRow rowToDelete in rowsToDelete)
			{
				if (rowToDelete.RowState == DataRowState.Added)
				{
					rowToDelete.Table.Rows.Remove(rowToDelete);
				}
				else
				{
					rowToDelete.Delete();
				}
			}
		}

		/// <summary>
		/// Enables the calendar and indicators while a version is selected and disables them and
		/// clears the appointments otherwise; in both cases the calendar is rebuilt.
		/// </summary>
		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			Logger.Log(101438);
			if (blnSupressLoad)
				return;
			if (listView1.SelectedItems.Count == 0)
			{
				gbxCalendar.Enabled = false;
				availabilityIndicators1.Enabled = false;
				ultraCalendarInfo1.Appointments.Clear();
			}
			else
			{
				// Scrolling is switched on once the list holds more than seven versions.
				if (listView1.Items.Count > 7)
				{
					listView1.Scrollable = true;
				}
				gbxCalendar.Enabled = true;
				availabilityIndicators1.Enabled = true;
			}
			UpdateCalendar();
		}

		/// <summary>
		/// A block added by the user or by UpdateOwner is merged with neighbouring blocks of the
		/// same indicator; programmatic adds that set mIgnoreAddedAppointment are left alone.
		/// </summary>
		private void ultraCalendarInfo1_AfterAppointmentAdded(object sender, AppointmentEventArgs e)
		{
			if (!mIgnoreAddedAppointment)
			{
				mergeSameAppointmentTypes(e.Appointment);
			}
		}

		/// <summary>
		/// An untagged appointment is one the user drew (MouseCaptureChanged adds it without a
		/// Tag). It first cuts its range out of the blocks beneath it and is then tagged with the
		/// indicator chosen in the panel. The flag is raised so the adds inside SplitAppointment
		/// skip this handler, and SplitAppointment's finally block lowers it again.
		/// </summary>
		private void ultraCalendarInfo1_BeforeAppointmentAdded(object sender, CancelableAppointmentEventArgs e)
		{
			if (e.Appointment.Tag == null)
			{
				if (!mIgnoreAddedAppointment)
				{
					Appointment app = e.Appointment;
					mIgnoreAddedAppointment = true;
					SplitAppointment(app);
					app.Appearance.ForeColor = Color.White;
					app.Subject = "";
					app.Tag = (int)availabilityIndicators1.SelectedRB;
					mIgnoreAddedAppointment = false;
				}
			}

			// Colour and description are applied to user and UpdateOwner appointments;
			// programmatic adds that raise the flag set them themselves.
			if (!mIgnoreAddedAppointment)
			{
				ApplyAvailabilityInformation(e.Appointment);
			}
		}

		/// <summary>
		/// Colours an appointment from the indicator row whose key equals its Tag and copies the
		/// indicator's description into Description, which AdjustAppointments and
		/// mergeSameAppointmentTypes compare. Tag must hold a boxed int, and a key with no
		/// indicator row makes the [0] index throw.
		/// </summary>
		private void ApplyAvailabilityInformation(Appointment appt)
		{
			object val = appt.Tag;
			int intAI = (int)appt.Tag;
			DataRow row = dsIndicators.AVAILABILITY_INDICATOR.Select(dsIndicators.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn.ColumnName + " = " + intAI)[0];
			Color backColor = ColorFromString(row[Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchColors.GetInstance().IndicatorColorColumn].ToString());
			appt.BarColor = backColor;
			appt.BGColor = backColor;
			appt.Description = row[dsIndicators.AVAILABILITY_INDICATOR.DESCRIPTIONColumn.ColumnName].ToString();
			appt.Subject = "";
			if (blnFillColor)
			{
				appt.Appearance.BackColor = backColor;
				// The text turns white when the average of red, green and blue is below 128; (40,
				// 60, 80) averages 60 and gets white text, while (200, 200, 200) keeps the current
				// text colour.
				int color = (int)(backColor.R + backColor.G + backColor.B) / 3;
				if (color < 128)
				{
					appt.Appearance.ForeColor = Color.White;
				}
			}
		}

		private void gbxIndicators_DoubleClick(object sender, EventArgs e)
		{
			blnFillColor = !blnFillColor;
		}

		/// <summary>
		/// Deleting blocks never removes them: after a Yes each selected block is turned into the
		/// default unavailable indicator and merged with like neighbours, and the delete is
		/// cancelled in both branches, so the time stays covered.
		/// </summary>
		private void ultraDayView1_BeforeAppointmentsDeleted(object sender, BeforeAppointmentsDeletedEventArgs e)
		{
			e.DisplayPromptMsg = false;
			
			DialogResult res = MessageBoxCS.Show("Are you sure you want to delete the selected entry?", "Delete Confirmation", MessageBoxButtons.YesNo);
			if (res == DialogResult.No)
			{
				e.Cancel = true;
			}
			else
			{
				DataRow row = dsIndicators.AVAILABILITY_INDICATOR.Select(dsIndicators.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn.ColumnName + " = " + config.DefUnAvailIndKey)[0];
				Color backColor = ColorFromString(row[Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchColors.GetInstance().IndicatorColorColumn].ToString());
				
				foreach (Appointment app in e.Appointments)
				{
					app.Appearance.ForeColor = Color.White;
					app.BarColor = backColor;
					app.BGColor = backColor;
					app.Description = row[dsIndicators.AVAILABILITY_INDICATOR.DESCRIPTIONColumn.ColumnName].ToString();
					app.Subject = "";
					app.Tag = (int)row[dsIndicators.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn.ColumnName];
					mergeSameAppointmentTypes(app);
				}
				
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Reconciles the other blocks of the same owner after a block was drawn or resized. With
		/// no overlap, a resize that shrank one edge gives the vacated span to the neighbour on
		/// that side or to a new unavailable block. With overlaps, blocks of the same indicator are
		/// combined and blocks of other indicators are trimmed or removed around it; then like
		/// neighbours are merged and gaps filled.
		/// </summary>
		private void AdjustAppointments(Appointment aCurrentAppointment)
		{
			Logger.Log(101439);
			Appointment appt = aCurrentAppointment;
			AppointmentsSubsetCollection appCol =
				ultraCalendarInfo1.GetAppointmentsInRange(appt.StartDateTime, appt.EndDateTime, appt.Owner);
			Appointment[] appArr = this.FilterToAppointmentsInRange(appCol, appt.Owner, appt);

			if (appArr.Length == 0) // another appointment not overlapping time range -> if in resize mode then new app needs setting
			{
				if (mbResize)
				{
					Appointment automaticNewApp = null;
					// Start moved later: the block ending just before the old start is stretched
					// up to one minute before the new start. Example: a block shrunk from 08:00 to
					// 08:30 start makes a neighbour ending 07:59 end at 08:29; with no neighbour,
					// a new unavailable block 08:00 to 08:29 is made. Only one edge is handled per
					// call.
					if (mtmpStartDT < appt.StartDateTime)
					{
						appCol = ultraCalendarInfo1.GetAppointmentsInRange(mtmpStartDT.AddMinutes(-1), mtmpStartDT, appt.Owner);
						if (appCol.Count > 0)
						{
							foreach (Appointment item in appCol)
							{
								item.EndDateTime = appt.StartDateTime.AddMinutes(-1);
							}
						}
						else
						{
							automaticNewApp = new Appointment(mtmpStartDT, appt.StartDateTime.AddMinutes(-1));
						}
					}
					else if (mtmpEndDT > appt.EndDateTime)
					{
						appCol = ultraCalendarInfo1.GetAppointmentsInRange(mtmpEndDT, mtmpEndDT.AddMinutes(1), appt.Owner);
						if (appCol.Count > 0)
						{
							foreach (Appointment item in appCol)
							{
								item.StartDateTime = appt.EndDateTime.AddMinutes(1);
							}
						}
						else
						{
							automaticNewApp = new Appointment(appt.EndDateTime.AddMinutes(1), mtmpEndDT);
						}
					}
					if (automaticNewApp == null)
					{
						return;
					}
					DataRow row = dsIndicators.AVAILABILITY_INDICATOR.Select(dsIndicators.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn.ColumnName + " = " + config.DefUnAvailIndKey)[0];
					Color backColor = ColorFromString(row[Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchColors.GetInstance().IndicatorColorColumn].ToString());
					
					automaticNewApp.Subject = "";
					automaticNewApp.Description = row[dsIndicators.AVAILABILITY_INDICATOR.DESCRIPTIONColumn.ColumnName].ToString();
					automaticNewApp.BarColor = backColor;
					automaticNewApp.BGColor = backColor;
					automaticNewApp.Appearance.ForeColor = Color.White;
					
					automaticNewApp.Owner = appt.Owner;
					automaticNewApp.Tag = config.DefUnAvailIndKey;
					// The filler is added with the flag raised so the add handlers leave it as
					// built here.
					mIgnoreAddedAppointment = true;
					ultraCalendarInfo1.Appointments.Add(automaticNewApp);
					mIgnoreAddedAppointment = false;

					mergeSameAppointmentTypes(automaticNewApp);
				}
				FillinEmptyTimeSlots();
			}
			else // appointments in range found, analyze determining necessary cuts
			{
				foreach (Appointment actApp in appArr)
				{
					if (actApp.Description == appt.Description) // if it is a new appointment
					{
						if ((actApp.StartDateTime <= appt.StartDateTime) && (actApp.EndDateTime >= appt.EndDateTime))
						{
							ultraCalendarInfo1.Appointments.Remove(appt);
						}
						else if (actApp.EndDateTime > appt.EndDateTime && actApp.StartDateTime > appt.StartDateTime)
						{
							actApp.StartDateTime = appt.StartDateTime;
							ultraCalendarInfo1.Appointments.Remove(appt);
						}
						else if (actApp.EndDateTime < appt.EndDateTime && actApp.StartDateTime < appt.StartDateTime)
						{
							actApp.EndDateTime = appt.EndDateTime;
							ultraCalendarInfo1.Appointments.Remove(appt);
						}
						else if (actApp.StartDateTime > appt.StartDateTime && actApp.EndDateTime < appt.EndDateTime)
						{
							ultraCalendarInfo1.Appointments.Remove(actApp);
						}
					}
					else // if an appointment is overlapping the new appointment
					{
						// An existing block of another indicator that starts before and ends after
						// the new one is cut to end one minute before the new block starts.
						if ((actApp.StartDateTime < appt.StartDateTime) && (actApp.EndDateTime > appt.EndDateTime))
						{
							DateTime tmpDT = actApp.EndDateTime;
							actApp.EndDateTime = appt.StartDateTime.AddMinutes(-1);
						}
						else if (actApp.EndDateTime > appt.EndDateTime)
						{
							actApp.StartDateTime = appt.EndDateTime.AddMinutes(1);
						}
						else if (actApp.StartDateTime < appt.StartDateTime)
							actApp.EndDateTime = appt.StartDateTime.AddMinutes(-1);
						else if ((actApp.EndDateTime < appt.EndDateTime && actApp.StartDateTime > appt.StartDateTime) ||
							(actApp.EndDateTime == appt.EndDateTime && actApp.StartDateTime > appt.StartDateTime) ||
							(actApp.EndDateTime < appt.EndDateTime && actApp.StartDateTime == appt.StartDateTime) ||
							(actApp.EndDateTime == appt.EndDateTime && actApp.StartDateTime == appt.StartDateTime))
						{
							// During a resize, a block of another indicator that the resized block
							// now covers triggers the minimum-span prompt. Yes removes it and
							// stretches the resized block over its span; No pulls the resized edge
							// back next to it and returns without merging or filling.
							if (mbResize)
							{
								Appointment tmpNewApp = appt;
								SplitAppointment(actApp);
								if (MessageBoxCS.Show("The minium availability time span is " + GUIConfiguration.getInstance().CalendarIncrementBarInterval + " min. Are you trying to remove this block? ",
									"Vue RIS", MessageBoxButtons.YesNo) == DialogResult.Yes)
								{
									DateTime aStartTime = actApp.StartDateTime;
									DateTime anEndTime = actApp.EndDateTime;
									ultraCalendarInfo1.Appointments.Remove(actApp);
									if (mtmpEndDT <= actApp.EndDateTime)
									{
										appt.EndDateTime = anEndTime;
									}
									else
									{
										appt.StartDateTime = aStartTime;
									}
								}
								else
								{
									if (mtmpEndDT <= actApp.EndDateTime)
									{
										appt.EndDateTime = actApp.StartDateTime.AddMinutes(-1);
									}
									else
									{
										appt.StartDateTime = actApp.EndDateTime.AddMinutes(1);
									}
									return;
								}
							}
							else
							{
								ultraCalendarInfo1.Appointments.Remove(actApp);
							}
						}
					}
				}
				mergeSameAppointmentTypes(appt);
				FillinEmptyTimeSlots();
			}
		}

		/// <summary>
		/// For every visible owner, walks its blocks between today 00:00 and 23:59 and adds a
		/// default unavailable block for each gap and for the tail of the day, merging each filler
		/// with like neighbours. The flag stays raised for the whole run, so fillers are coloured
		/// and tagged here.
		/// </summary>
		private void FillinEmptyTimeSlots()
		{
			Appointment automaticNewApp = null;

			AppointmentsSubsetCollection appCol;
			AppointmentsSubsetCollection appCol2;
			DateTime startTime =
				new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
			DateTime endTime =
				new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 23, 59, 0);

			DateTime prevAppEndTime = startTime;
			DataRow row =
				dsIndicators.AVAILABILITY_INDICATOR.Select(dsIndicators.AVAILABILITY_INDICATOR.AVAILABILITY_INDICATOR_KEYColumn.ColumnName + " = " + config.DefUnAvailIndKey)[0];
			Color backColor = ColorFromString(row[Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchColors.GetInstance().IndicatorColorColumn].ToString());
			String subject = "";
			String description = row[dsIndicators.AVAILABILITY_INDICATOR.DESCRIPTIONColumn.ColumnName].ToString();
			mIgnoreAddedAppointment = true;

			foreach (Owner o in ultraCalendarInfo1.VisibleOwners)
			{
				prevAppEndTime = startTime;
				if (o.Visible)
				{
					appCol = ultraCalendarInfo1.GetAppointmentsInRange(startTime, endTime, o);

					foreach (Appointment app in appCol)
					{

						// A gap exists when the previous end is more than one minute before the
						// next start: after a block ending 09:59, a block at 10:00 leaves no gap,
						// while one at 10:30 gets a filler from 10:00 to 10:29. Starting from
						// midnight, a first block at 06:00 yields a filler from 00:01 to 05:59.
						if ((prevAppEndTime < app.StartDateTime) && ((prevAppEndTime != app.StartDateTime.AddMinutes(-1)) &&
							(app.StartDateTime != startTime)))
						{
							appCol2 = ultraCalendarInfo1.GetAppointmentsInRange(prevAppEndTime.AddMinutes(1), app.StartDateTime.AddMinutes(-1), o);
							if (appCol2.Count == 0)
							{
								automaticNewApp = new Appointment(prevAppEndTime.AddMinutes(1), app.StartDateTime.AddMinutes(-1));
							}
						}
						prevAppEndTime = app.EndDateTime;

						if (automaticNewApp != null)
						{
							automaticNewApp.Tag = config.DefUnAvailIndKey;
							automaticNewApp.Subject = subject;
							automaticNewApp.Description = description;
							automaticNewApp.BarColor = backColor;
							automaticNewApp.BGColor = backColor;
							automaticNewApp.Appearance.ForeColor = Color.White;
							automaticNewApp.Owner = o;
							ultraCalendarInfo1.Appointments.Add(automaticNewApp);
							mergeSameAppointmentTypes(automaticNewApp);
							automaticNewApp = null;
						}
					}
					// If the last block ends before 23:59, the rest of the day up to 23:59 is
					// filled, provided nothing else lies in that span.
					if (prevAppEndTime != endTime)
					{
						appCol2 = ultraCalendarInfo1.GetAppointmentsInRange(prevAppEndTime.AddMinutes(1), endTime, o);
						if (appCol2.Count == 0)
						{
							automaticNewApp = new Appointment(prevAppEndTime.AddMinutes(1), endTime);
							automaticNewApp.Tag = config.DefUnAvailIndKey;
							automaticNewApp.Subject = subject;
							automaticNewApp.Description = description;
							automaticNewApp.BarColor = backColor;
							automaticNewApp.BGColor = backColor;
							automaticNewApp.Appearance.ForeColor = Color.White;
							automaticNewApp.Owner = o;
							ultraCalendarInfo1.Appointments.Add(automaticNewApp);
							mergeSameAppointmentTypes(automaticNewApp);
							automaticNewApp = null;
						}
					}
				}
			}

			mIgnoreAddedAppointment = false;
		}

		/// <summary>
		/// Cuts appt's time range out of the owner's other blocks. With one overlap, the block is
		/// removed if it lies inside, trimmed if it shares an edge, or split around appt. With
		/// several, all but the first and last entries are removed and those two are trimmed or
		/// removed. The finally block lowers mIgnoreAddedAppointment even when the caller raised
		/// it.
		/// </summary>
		private void SplitAppointment(Appointment appt)
		{
			try
			{
				AppointmentsSubsetCollection appCol =
				ultraCalendarInfo1.GetAppointmentsInRange(appt.StartDateTime, appt.EndDateTime,
					appt.Owner);
				Appointment[] appArr = this.FilterToAppointmentsInRange(appCol, appt.Owner, appt);
				if (appArr.Length == 0)
				{
					return;
				}
				if (appArr.Length == 1)
				{
					Appointment existingApp = appArr[0];
					if (existingApp.StartDateTime >= appt.StartDateTime && existingApp.EndDateTime <= appt.EndDateTime)
					{
						ultraCalendarInfo1.Appointments.Remove(existingApp);
					}
					else if (existingApp.StartDateTime == appt.StartDateTime)
					{
						existingApp.StartDateTime = appt.EndDateTime.AddMinutes(1);
					}
					else if (existingApp.EndDateTime == appt.EndDateTime)
						existingApp.EndDateTime = appt.StartDateTime.AddMinutes(-1);
					else
					{
						// Splitting example: an existing block 08:00 to 11:59 under a new block
						// 09:00 to 09:59 keeps 08:00 to 08:59 and gets a tail 10:00 to 11:59 with
						// the same indicator, colour and owner; the tail is added only when at
						// most one other block lies in that span.
						if (appt.EndDateTime.AddMinutes(1) < existingApp.EndDateTime)
						{
							appCol = ultraCalendarInfo1.GetAppointmentsInRange(appt.EndDateTime.AddMinutes(1), existingApp.EndDateTime, appt.Owner);
							Appointment[] appAutoArr = this.FilterToAppointmentsInRange(appCol, appt.Owner, appt);
							if (appAutoArr.Length <= 1)
							{
								Appointment appAuto = new Appointment(appt.EndDateTime.AddMinutes(1), existingApp.EndDateTime);
								appAuto.Appearance.ForeColor = Color.White;
								appAuto.Subject = existingApp.Subject;
								if (existingApp.Tag != null)
								{
									object val = existingApp.Tag;
									appAuto.Tag = (int)existingApp.Tag;
									ApplyAvailabilityInformation(appAuto);
									appAuto.Owner = existingApp.Owner;
									mIgnoreAddedAppointment = true;
									ultraCalendarInfo1.Appointments.Add(appAuto);
								}
								else
								{
								}
							}

						}
						existingApp.EndDateTime = appt.StartDateTime.AddMinutes(-1);
					}
				}
				else
				{
					Appointment appAuto1 = appArr[0];
					Appointment appAuto2 = appArr[appArr.Length - 1];
					for (int i = (appArr.Length - 2); i >= 1; i--)
					{
						Appointment appAuto = appArr[i];
						ultraCalendarInfo1.Appointments.Remove(appAuto);
					}
					if (appAuto1.StartDateTime >= appt.StartDateTime && appAuto2.EndDateTime <= appt.EndDateTime)
					{
						ultraCalendarInfo1.Appointments.Remove(appAuto1);
						ultraCalendarInfo1.Appointments.Remove(appAuto2);
					}
					else
					{
						if (appAuto1.StartDateTime >= appt.StartDateTime)
						{
							ultraCalendarInfo1.Appointments.Remove(appAuto1);
						}
						else
						{
							appAuto1.EndDateTime = appt.StartDateTime.AddMinutes(-1);
						}
						if (appAuto2.EndDateTime <= appt.EndDateTime)
						{
							ultraCalendarInfo1.Appointments.Remove(appAuto2);
						}
						else
						{
							appAuto2.StartDateTime = appt.EndDateTime.AddMinutes(1);
						}
					}
				}
			}
			finally
			{
				mIgnoreAddedAppointment = false;
			}
		}

		/// <summary>
		/// Turns a finished drag selection in the day body into a new block for the active owner,
		/// then reconciles it with AdjustAppointments. Nothing is created while an appointment is
		/// selected, the pointer is in the top 47 pixels, the mouse is still captured, no range or
		/// owner is active, a resize is in progress, or the range start is in year 1.
		/// </summary>
		private void ultraDayView1_MouseCaptureChanged(object sender, EventArgs e)
		{
			Logger.Log(101440);
			mAppointmentBeforeMove = null;
			if (ultraCalendarInfo1.SelectedAppointments.Count != 0)
			{
				return;
			}
			if (ultraDayView1.PointToClient(Cursor.Position).Y <= 47)
			{
				return;
			}
			Console.WriteLine(ultraDayView1.PointToClient(Cursor.Position) + " " + ultraDayView1.Size);
			if (ultraDayView1.Capture)
			{
				return;
			}
			if (ultraDayView1.SelectedTimeSlotRange == null || ultraDayView1.ActiveOwner == null) return;
			DateTime StartTime = ultraDayView1.SelectedTimeSlotRange.StartDateTime;
			DateTime EndTime = ultraDayView1.SelectedTimeSlotRange.EndDateTime;
			TimeSpan TSpan = EndTime.Subtract(StartTime);
			if (mbResize || StartTime.Year == DateTime.MinValue.Year) return;
			Appointment neueApp = new Appointment(StartTime, EndTime);
			neueApp.Owner = ultraDayView1.ActiveOwner;
			// Adding the untagged block runs BeforeAppointmentAdded, which splits the blocks
			// beneath and tags it with the current indicator before AdjustAppointments runs.
			ultraCalendarInfo1.Appointments.Add(neueApp);
			AdjustAppointments(neueApp);
			ultraDayView1.ActiveOwner = null;
			//Reset selected time to tomorrow to avoid selection issues
			ultraDayView1.SelectedTimeSlotRange.StartDateTime = DateTime.Today.AddDays(1);
			ultraDayView1.SelectedTimeSlotRange.EndDateTime = DateTime.Today.AddDays(1);

		}

		/// <summary>
		/// Looks one hour either side of appt for the owner's blocks and, for each adjacent pair in
		/// that collection with equal Description, stretches the first to the second's end and
		/// removes the second. The index advances only when descriptions differ, so after a merge
		/// the same position is compared again. Pairs are merged on Description alone; the times
		/// between them are not checked.
		/// </summary>
		private void mergeSameAppointmentTypes(Appointment appt)
		{
			AppointmentsSubsetCollection appCol =
				ultraCalendarInfo1.GetAppointmentsInRange(appt.StartDateTime.AddHours(-1), appt.EndDateTime.AddHours(1), appt.Owner);
			int i = 1;
			while (i < appCol.Count)
			{
				if (appCol[i - 1].Description == appCol[i].Description)
				{
					appCol[i - 1].EndDateTime = appCol[i].EndDateTime;
					ultraCalendarInfo1.Appointments.Remove(appCol[i]);
				}
				else
				{
					i++;
				}
			}
		}
		/// <summary>
		/// Copies the collection, then drops appointments of other owners and the excluded
		/// appointment (by reference); a null exclusion keeps every appointment of aOwner.
		/// </summary>
		private Appointment[] FilterToAppointmentsInRange(AppointmentsSubsetCollection aAppointmentsCollection, Owner aOwner, Appointment aAppointmentToExlude)
		{
			Logger.Log(101441);
			List<Appointment> allApps = new List<Appointment>();
			foreach (Appointment item in aAppointmentsCollection)
			{
				allApps.Add(item);
			}

			List<Appointment> appsToRemove = new List<Appointment>();
			foreach (Appointment a in allApps)
			{
				if (a.Owner != aOwner)
				{
					appsToRemove.Add(a);
					continue;
				}
				if (aAppointmentToExlude != null && aAppointmentToExlude == a)
				{
					appsToRemove.Add(a);
					continue;
				}
			}

			foreach (Appointment a in appsToRemove)
			{
				allApps.Remove(a);
			}

			return allApps.ToArray();
		}

		/// <summary>
		/// When a block was moved to another owner, looks five minutes around its old span on the
		/// old owner and, if exactly two blocks remain there with the same description, joins them
		/// into one. The widening is applied to mAppointmentBeforeMove itself.
		/// </summary>
		private void ultraDayView1_AfterAppointmentsMoved(object sender, AfterAppointmentsMovedEventArgs e)
		{
			Logger.Log(101442);

			if ((mAppointmentBeforeMove != null) && (e.Appointments[0].Owner != mAppointmentBeforeMove.Owner))
			{
				mAppointmentBeforeMove.StartDateTime = mAppointmentBeforeMove.StartDateTime.AddMinutes(-5);
				mAppointmentBeforeMove.EndDateTime = mAppointmentBeforeMove.EndDateTime.AddMinutes(5);
				AppointmentsSubsetCollection apps = ultraCalendarInfo1.GetAppointmentsInRange(mAppointmentBeforeMove.StartDateTime, mAppointmentBeforeMove.EndDateTime, false);
				Appointment[] appArrAfter = this.FilterToAppointmentsInRange(apps, mAppointmentBeforeMove.Owner, null);
				if (appArrAfter.Length == 2)
				{
					if (appArrAfter[0].Description == appArrAfter[1].Description)
					{
						appArrAfter[0].EndDateTime = appArrAfter[1].EndDateTime;
						ultraCalendarInfo1.Appointments.Remove(appArrAfter[1]);
					}
				}
				mAppointmentBeforeMove = null;
			}
		}
		/// <summary>
		/// Prompts for a new name and writes it to the NAME column of the combo's selected row if
		/// no SCHEDULE_TEMPLATE row already has that name. The name is escaped before it goes into
		/// the Select filter; the change stays in memory.
		/// </summary>
		private void tsmiRenameTemplate_Click(object sender, EventArgs e)
		{
			Logger.Log(101444);

			TemplateNameEditForm tnef = new TemplateNameEditForm();
			tnef.textBox1.Text = ((DataRowView)cbxModality.SelectedItem).Row[dsScheduleTemplate.SCHEDULE_TEMPLATE.NAMEColumn.ColumnName].ToString();
			tnef.Text = GUIIntercept.ApplyTranslation("Rename template: ", true) + tnef.textBox1.Text;
			tnef.textBox1.MaxLength = dsScheduleTemplate.SCHEDULE_TEMPLATE.NAMEColumn.MaxLength;

			if (tnef.ShowDialog() == DialogResult.OK)
			{
				if (tnef.textBox1.Text != ((DataRowView)cbxModality.SelectedItem).Row[dsScheduleTemplate.SCHEDULE_TEMPLATE.NAMEColumn.ColumnName].ToString())
				{
					if (dsScheduleTemplate.SCHEDULE_TEMPLATE.Select(dsScheduleTemplate.SCHEDULE_TEMPLATE.NAMEColumn + " = '" + Velneto.LandeTor.UI.Utils.UtilsLib.EscapeChars(tnef.textBox1.Text) + "'").Length == 0)
					{
						((DataRowView)cbxModality.SelectedItem).Row[dsScheduleTemplate.SCHEDULE_TEMPLATE.NAMEColumn.ColumnName] = tnef.textBox1.Text;
					}
					else
					{
						MessageBoxCS.Show("The template name " + tnef.textBox1.Text + " already exists.", "Rename template");
					}
				}
			}
		}

		/// <summary>
		/// Prompts for a template name and, if unique, adds the template, selects it, builds its
		/// "Base" version and selects the first version. On a duplicate the typed name is kept in
		/// prevVal and the dialog is shown again recursively until a unique name is given or the
		/// dialog is cancelled.
		/// </summary>
		private void tsmiAddTemplate_Click(object sender, EventArgs e)
		{
			Logger.Log(101445);
			gbxCalendar.Enabled = false;
			availabilityIndicators1.Enabled = false;
			ultraCalendarInfo1.Appointments.Clear();
			TemplateNameEditForm tnef = new TemplateNameEditForm();
			tnef.Text = GUIIntercept.ApplyTranslation("Add template", true);
			tnef.textBox1.Text = "";
			tnef.textBox1.Text = prevVal;
			tnef.textBox1.MaxLength = dsScheduleTemplate.SCHEDULE_TEMPLATE.NAMEColumn.MaxLength;
			tnef.FormBorderStyle = FormBorderStyle.FixedDialog;
			tnef.StartPosition = FormStartPosition.CenterParent;

			if (tnef.ShowDialog() == DialogResult.OK)
			{
				if (dsScheduleTemplate.SCHEDULE_TEMPLATE.Select(dsScheduleTemplate.SCHEDULE_TEMPLATE.NAMEColumn + " = '" + Velneto.LandeTor.UI.Utils.UtilsLib.EscapeChars(tnef.textBox1.Text) + "'").Length == 0)
				{
					ScheduleTemplate.SCHEDULE_TEMPLATERow newRow = dsScheduleTemplate.SCHEDULE_TEMPLATE.NewSCHEDULE_TEMPLATERow();
					newRow.DESCRIPTION = "";
					newRow.NAME = tnef.textBox1.Text;
					newRow.LAST_UPDATED = DateTime.MinValue;
					newRow.RESOURCE_TEMPLATE_FLAG = "N";
					dsScheduleTemplate.SCHEDULE_TEMPLATE.AddSCHEDULE_TEMPLATERow(newRow);

					//set items which influence the calendar view
					cbxModality.SelectedValue = newRow.SCHEDULE_TEMPLATE_KEY;
					// The combo handler is called directly to clear the version list and enable
					// the editors before the default version is created and the list is loaded
					// again.
					this.cbxTemplates_SelectionChangeCommitted(null, null);
					this.loadDefaultVersion(newRow.SCHEDULE_TEMPLATE_KEY);

					//load versions (inside cbxTemplate_Selected)
					this.LoadVersions();

					//select the newly created entry as current
					listView1.Items[0].Selected = true;
					prevVal = "";
				}
				else
				{
					MessageBoxCS.Show("The template name " + tnef.textBox1.Text + " already exists.", "Add template");

					prevVal = tnef.textBox1.Text;
					tsmiAddTemplate_Click(sender, e);
				}
			}
		}

		/// <summary>
		/// Deletes the template selected in cbxModality after confirmation. A template referenced
		/// by any MODALITY_SCHEDULE row (checked on a freshly loaded copy of the table) is refused.
		/// When versions exist, each version's enabled dates and items are removed before the
		/// template row. Nothing here writes to the data store.
		/// </summary>
		private void tsmiDeleteTemplate_Click(object sender, EventArgs e)
		{
			Logger.Log(101446);
			decimal key = (decimal)cbxModality.SelectedValue;
			string keyColumn = dsScheduleTemplate.SCHEDULE_TEMPLATE.SCHEDULE_TEMPLATE_KEYColumn.ColumnName;

			ModalityScheduleGroup dsModalityScheduleGroup = new ModalityScheduleGroup();
			RISDataStore.getInstance().loadLookupTable(dsModalityScheduleGroup);
			if (dsModalityScheduleGroup.MODALITY_SCHEDULE.Select(dsModalityScheduleGroup.MODALITY_SCHEDULE.SCHEDULE_TEMPLATE_KEYColumn.ColumnName + " = " + key).Length > 0)
			{
				MessageBoxCS.Show("The selected template is in use. Please remove this template from all modality schedules before deleting.", "Delete template");
			}
			else
			{
				if (dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.Select(dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.SCHEDULE_TEMPLATE_KEYColumn.ColumnName + " = " + key).Length > 0)
				{
					DialogResult dlgResult = MessageBoxCS.Show("This template has versions associated to it.  Do you still want to delete the selected template?", "Delete template", System.Windows.Forms.MessageBoxButtons.YesNo);
					if (dlgResult == System.Windows.Forms.DialogResult.Yes)
					{
						foreach (DataRow version in dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.Select(keyColumn + " = " + key.ToString()))
						{
							decimal scheduleTemplateVersionKey = (decimal)version[dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.SCHEDULE_TEMPLATE_VERSION_KEYColumn.ColumnName];
							string keyColumnName = dsScheduleTemplate.SCHEDULE_TEMPLATE_VERSION.SCHEDULE_TEMPLATE_VERSION_KEYColumn.ColumnName;
							//Delete Template dates now
							this.DeleteRows(dsScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATE, scheduleTemplateVersionKey, keyColumnName);
							// Delete Template Items
							this.DeleteRows(dsScheduleTemplate.SCHEDULE_TEMPLATE_ITEM, scheduleTemplateVersionKey, keyColumnName);
						}

						DeleteRows(dsScheduleTemplate.SCHEDULE_TEMPLATE, key, keyColumn);
						this.cbxTemplates_SelectionChangeCommitted(sender, e);
					}
					else
					{
						return;
					}
				}
				else
				{
					DialogResult dlgResult = MessageBoxCS.Show("Are you sure you want to delete the selected template?", "Delete template", System.Windows.Forms.MessageBoxButtons.YesNo);
					if (dlgResult == System.Windows.Forms.DialogResult.Yes)
					{
						DeleteRows(dsScheduleTemplate.SCHEDULE_TEMPLATE, key, keyColumn);
						this.cbxTemplates_SelectionChangeCommitted(sender, e);
					}
					else
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Remembers the click position; a right click below the 47-pixel header opens the
		/// indicator popup at the click, and a right click in the header opens the exception menu.
		/// </summary>
		private void ultraDayView1_MouseClick(object sender, MouseEventArgs e)
		{

			Logger.Log(101447);
			lastKnowPoint = Cursor.Position;

			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				if (e.Y > 47)
				{
					popupAvailabilityIndicators.SelectedRB = availabilityIndicators1.SelectedRB;

					Control sender1 = ultraDayView1 as Control;
					Point p = new Point(e.X, e.Y);
					// Adds each control's Location up the parent chain to turn the click into an
					// approximate screen point for the popup.
					while (sender1 != null)
					{
						p = new Point(sender1.Location.X + p.X, p.Y + sender1.Location.Y);
						sender1 = sender1.Parent;
					}
					ultraPopupControlContainer1.Show(p);
					bool showallsnC = true;
					popupAvailabilityIndicators.ShowAll = showallsnC;
				}
				else
				{
					contextMenuStrip1.Show((Control)sender, e.X, e.Y);
				}
			}
		}

		/// <summary>
		/// Removes the exception of the owner under the pointer, using the same 47-pixel offset and
		/// filter as the menu's Opening handler. Only a Yes answer goes ahead; items are deleted
		/// before their exception row, the table is written and reloaded, and the calendar is
		/// rebuilt so the owner shows its template again.
		/// </summary>
		private void removeAvailavilityExceptionStripMenuItem_Click(object sender, EventArgs e)
		{
			Point p = this.ultraDayView1.PointToClient(Control.MousePosition);
			Owner o = ultraDayView1.GetOwnerFromPoint(new Point(p.X, p.Y + 47));

			if (o == null) return;
			//filter the schedule ex by date, owner,spsKm,modalityKm,schemeKm,groupKm. If there is a record, show remove

			DataRow[] rows = dsScheduleException.SCHEDULE_EXCEPTION.Select(String.Format(
				"modality = '{0}' and (schedule_group_key = '{1}' or schedule_group_key is null) and SCHEDULE_SCHEME_KEY = {2} and EXCEPTION_DATE = '{3}' and SPS_CODE_KEY = {4}",
			cbxModality.SelectedValue,
			cbxGroup.SelectedValue,
			cbxSchema.SelectedValue,
			dateTimePicker.DateTime.Date,
			o.Key));

			if (rows.Length == 0)
				return;
			if (MessageBoxCS.Show("Are you sure to you want to remove the daily availability exception?", "Vue RIS", System.Windows.Forms.MessageBoxButtons.YesNoCancel) != System.Windows.Forms.DialogResult.Yes)
				return;

			foreach (ScheduleException.SCHEDULE_EXCEPTIONRow row in rows)
			{
				foreach (ScheduleException.SCHEDULE_EXCEPTION_ITEMRow rowItem in dsScheduleException.SCHEDULE_EXCEPTION_ITEM.Select(String.Format("SCHEDULE_EXCEPTION_KEY = {0}", row.SCHEDULE_EXCEPTION_KEY)))
				{
					rowItem.Delete();
				}
				row.Delete();
			}

			RISDataStore.getInstance().updateLookupTable(dsScheduleException);
			RISDataStore.getInstance().loadLookupTable(dsScheduleException);
			isOwnerWithException[o.Key] = false;
			FireChangedSPSList();
		}

		/// <summary>
		/// A choice made in the popup is copied to the panel and closes the popup.
		/// </summary>
		private void popupAvailabilityIndicators_RadioButtonChanged(object sender, EventArgs e)
		{
			Logger.Log(101448);
			RadioButton rbtn = (RadioButton)sender;
			if (rbtn.Checked)
			{
				availabilityIndicators1.SelectedRB = popupAvailabilityIndicators.SelectedRB;
				this.ultraPopupControlContainer1.Close();
			}
		}

		/// <summary>
		/// Each selector change rebuilds the owners and the calendar from the new modality, group,
		/// scheme or date.
		/// </summary>
		private void cbxSchema_SelectionChangeCommitted(object sender, EventArgs e)
		{
			FireChangedSPSList();
		}

		private void cbxGroup_SelectionChangeCommitted(object sender, EventArgs e)
		{
			FireChangedSPSList();
		}

		private void cbxModality_SelectionChangeCommitted(object sender, EventArgs e)
		{
			FireChangedSPSList();
		}
		private void dateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			FireChangedSPSList();
		}

		/// <summary>
		/// Opens the SPS picker with the current selectors and codes; on OK it takes back the
		/// scheme, group and codes and rebuilds. The date and modality are not read back.
		/// </summary>
		private void btnSPSPicker_Click(object sender, EventArgs e)
		{
			AddEditSchedulingException aese = new AddEditSchedulingException();
			aese.SelectedDay = dateTimePicker.DateTime.Date;
			aese.SelectedModalityKey = (decimal)cbxModality.SelectedValue;
			aese.SchedulingGroup = (decimal)cbxGroup.SelectedValue; ;
			aese.SelectedSchedulingScheme = (decimal)cbxSchema.SelectedValue;
			aese.SelectedSPSCodes = this.SelectedSPSCodes;
			aese.Text = GUIIntercept.ApplyTranslation("Select SPS");
			aese.FromScheduleExceptionEditor = true;
			DialogResult result = aese.ShowDialog();
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				cbxSchema.SelectedValue = aese.SelectedSchedulingScheme;
				cbxGroup.SelectedValue = aese.SchedulingGroup;
				SelectedSPSCodes = aese.SelectedSPSCodes;
				FireChangedSPSList();
			}
		}

		/// <summary>
		/// Applies the caller's properties to the selectors and builds the calendar; call it after
		/// setting SelectedDay, SelectedModalityKey, SchedulingGroup, PatientType and
		/// SelectedSPSCodes.
		/// </summary>
		public void Initialize()
		{
			this.dateTimePicker.Value = SelectedDay;
			this.cbxModality.SelectedValue = SelectedModalityKey;
			this.cbxGroup.SelectedValue = SchedulingGroup;
			this.cbxSchema.SelectedValue = PatientType;
			this.FireChangedSPSList();
		}
		
		/// <summary>
		/// Rebuilds the owner columns from the SPS codes in SelectedSPSCodes that the store's
		/// shared ModalityScheduleGroup table schedules for the selected modality and group, then
		/// redraws the calendar and enables the editors. The local dataset hides the field of the
		/// same name.
		/// </summary>
		private void FireChangedSPSList()
		{
			List<decimal> modalitySpsList = new List<decimal>();
			ModalityScheduleGroup dsScheduleGroup = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup");

			DataRow[] rows = dsScheduleGroup.MODALITY_SCHEDULE.Select(String.Format(
				"modality_key = {0} and modality_schedule_group_key = {1}",
				this.cbxModality.SelectedValue,
				this.cbxGroup.SelectedValue));

			foreach (DataRow row in rows)
			{
				ModalityScheduleGroup.MODALITY_SCHEDULERow msrow = (ModalityScheduleGroup.MODALITY_SCHEDULERow)row;
				modalitySpsList.Add(msrow.SPS_CODE_KEY);
			}

			// Owners from index 1 on are removed, keeping the hidden owner at index 0.
			while (ultraCalendarInfo1.Owners.Count > 1)
			{
				ultraCalendarInfo1.Owners.RemoveAt(1);
			}

			// The exception map is replaced before owners are added, so stale keys from earlier
			// selections are gone; UpdateCalendar fills it again.
			isOwnerWithException = new Dictionary<string, bool>();
			if (SelectedSPSCodes != null)
			{
				foreach (decimal sps in SelectedSPSCodes)
				{
					if (modalitySpsList.Contains(sps))
						AddSPStoOwners(sps);
				}
			}
			UpdateCalendar();
			availabilityIndicators1.Enabled = true;
			gbxCalendar.Enabled = true;
		}

		/// <summary>
		/// Adds an owner keyed by the SPS code as a string, which UpdateOwner and okButton_Click
		/// parse back to a decimal, captioned "code - description". When the code has an exception
		/// for the current selectors, its header gets a fixed tint.
		/// </summary>
		private void AddSPStoOwners(decimal sps)
		{
			Owner o = ultraCalendarInfo1.Owners.Add(sps.ToString(), sps + " - " + GetSPSName(dsSpsCodes, sps));
			DataRow[] rows = dsScheduleException.SCHEDULE_EXCEPTION.Select(String.Format(
				"modality = '{0}' and (schedule_group_key = '{1}' or schedule_group_key is null) and SCHEDULE_SCHEME_KEY = {2} and EXCEPTION_DATE = '{3}' and SPS_CODE_KEY = {4}",
			cbxModality.SelectedValue,
			cbxGroup.SelectedValue,
			cbxSchema.SelectedValue,
			dateTimePicker.DateTime.Date,
			sps));

			if (rows.Length != 0)
			{
				o.HeaderAppearance.BackColor = Color.FromArgb(203, 169, 171);
				o.HeaderAppearance.BorderColor = Color.FromArgb(203, 169, 171);
			}
		}

		/// <summary>
		/// Returns the description of the first SPS_CODE row with that key; a code with no row
		/// makes the [0] index throw.
		/// </summary>
		private string GetSPSName(SPSCodes dsSpsCodes, decimal sps)
		{
			SPSCodes.SPS_CODERow[] row = (SPSCodes.SPS_CODERow[])dsSpsCodes.SPS_CODE.Select(dsSpsCodes.SPS_CODE.SPS_CODE_KEYColumn.ColumnName + "=" + sps.ToString());
			return row[0].DESCRIPTION;
		}
		/// <summary>
		/// Every move is cancelled, so blocks can only be drawn, resized or converted by delete.
		/// </summary>
		private void ultraDayView1_BeforeAppointmentsMoved(object sender, CancelableAppointmentsEventArgs e)
		{
			e.Cancel = true;
		}
		/// <summary>
		/// Records the original bounds for AdjustAppointments and checks shrinking resizes against
		/// the minimum span. A span shorter than the interval minus one minute asks whether to
		/// remove the block: Yes applies the new bounds, reconciles and removes the block without
		/// setting mbResize; No cancels. With a 15-minute interval, a new span of 10 minutes (10
		/// &lt; 14) triggers the prompt.
		/// </summary>
		private void ultraDayView1_BeforeAppointmentResized(object sender, BeforeAppointmentResizedEventArgs e)
		{
			Appointment currentApp = e.Appointment;
			mtmpStartDT = currentApp.StartDateTime;
			mtmpEndDT = currentApp.EndDateTime;
			if ((mtmpEndDT > e.NewEndTime) || (mtmpStartDT < e.NewStartTime))
			{
				TimeSpan TSpan = e.NewEndTime.Subtract(e.NewStartTime);
				// The span counts hours and minutes only, so whole days in it are ignored.
				if (TSpan.Hours * 60 + TSpan.Minutes < GUIConfiguration.getInstance().CalendarIncrementBarInterval - 1)
				{
					if (MessageBoxCS.Show("The minium availability time span is " + GUIConfiguration.getInstance().CalendarIncrementBarInterval + " min. Are you trying to remove this block? ",
					"Vue RIS", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						e.Appointment.StartDateTime = e.NewStartTime;
						e.Appointment.EndDateTime = e.NewEndTime;
						AdjustAppointments(e.Appointment);
						ultraCalendarInfo1.Appointments.Remove(e.Appointment);
						return;
					}
					else
					{
						e.Cancel = true;
						return;
					}
				}

			}
			mbResize = true;
		}

		/// <summary>
		/// Closes without writing anything; exception rows are only written by OK and by removing
		/// an exception.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// For each owner whose blocks differ from what was loaded, deletes its stored exception
		/// for the exact group with its items, then either stops there when the blocks equal the
		/// template, or writes a new exception with one item per block. Each write is followed by a
		/// reload of the exception table. The form closes with DialogResult OK.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			DateTime date = dateTimePicker.DateTime.Date;
			decimal modality = (decimal)cbxModality.SelectedValue;
			decimal scheme = (decimal)cbxSchema.SelectedValue;
			decimal groupKey = (decimal)cbxGroup.SelectedValue;

			foreach (Owner owner in this.ultraDayView1.CalendarInfo.Owners)
			{
				string key = owner.Key;

				// The existing comment below applies; skipping this key also keeps decimal.Parse
				// from receiving a non-numeric key.
				if (key == "{unassigned_owner}")
				{
					// this is the dummy owner added by the control for dataservice binding
					continue;
				}

				if (!this.OwnerHasChanges(owner, date, modality, scheme, groupKey, decimal.Parse(key)))
				{
					continue;
				}

				// Unlike the other filters, this one matches the group key exactly and does not
				// include exceptions saved without a group.
				DataRow[] rows = dsScheduleException.SCHEDULE_EXCEPTION.Select(
					String.Format("MODALITY = {0} and EXCEPTION_DATE = '{1}' and SCHEDULE_SCHEME_KEY = {2} and SCHEDULE_GROUP_KEY = {3} and SPS_CODE_KEY = {4}", 
					modality,
					date,
					scheme,
					groupKey,
					key));
				foreach (ScheduleException.SCHEDULE_EXCEPTIONRow row in rows)
				{
					foreach (ScheduleException.SCHEDULE_EXCEPTION_ITEMRow itemRow in dsScheduleException.SCHEDULE_EXCEPTION_ITEM.Select(String.Format("SCHEDULE_EXCEPTION_KEY = {0}", row.SCHEDULE_EXCEPTION_KEY)))
					{
						itemRow.Delete();
					}
					row.Delete();
				}

				// When the owner's blocks match its template again, only the deletions are
				// written, so that owner falls back to the template.
				if (this.TemplateRestored(owner, date, modality, scheme, groupKey, decimal.Parse(key)))
				{
					RISDataStore.getInstance().updateLookupTable(dsScheduleException);
					RISDataStore.getInstance().loadLookupTable(dsScheduleException);
					continue;
				}

				ScheduleException.SCHEDULE_EXCEPTIONRow scheduleExRow =
					dsScheduleException.SCHEDULE_EXCEPTION.NewSCHEDULE_EXCEPTIONRow();
				scheduleExRow.MODALITY = modality;
				scheduleExRow.SCHEDULE_GROUP_KEY = groupKey;
				scheduleExRow.SCHEDULE_SCHEME_KEY = scheme;
				scheduleExRow.EXCEPTION_DATE = date;
				scheduleExRow.SPS_CODE_KEY = decimal.Parse(owner.Key);
				dsScheduleException.SCHEDULE_EXCEPTION.AddSCHEDULE_EXCEPTIONRow(scheduleExRow);

				RISDataStore.getInstance().updateLookupTable(dsScheduleException);
				RISDataStore.getInstance().loadLookupTable(dsScheduleException);

				// The new exception row is looked up again in the reloaded table, so the items
				// reference the key of the row as it now stands there.
				scheduleExRow = (ScheduleException.SCHEDULE_EXCEPTIONRow)dsScheduleException.SCHEDULE_EXCEPTION.Select(
					String.Format("MODALITY = {0} and EXCEPTION_DATE = '{1}' and SCHEDULE_SCHEME_KEY = {2} and SCHEDULE_GROUP_KEY = {3} and SPS_CODE_KEY = {4}",
					modality,
					date,
					scheme,
					groupKey,
					key))[0];

				foreach (Appointment a in ultraCalendarInfo1.Appointments)
				{
					if (a.OwnerKey != owner.Key)
						continue;

					ScheduleException.SCHEDULE_EXCEPTION_ITEMRow scheduleExItemRow =
						dsScheduleException.SCHEDULE_EXCEPTION_ITEM.NewSCHEDULE_EXCEPTION_ITEMRow();
					scheduleExItemRow.SCHEDULE_EXCEPTION_KEY = scheduleExRow.SCHEDULE_EXCEPTION_KEY;
					// Item times carry today's date, on which the blocks were built; only their
					// time of day matches the slots read back by getIndicatorList.
					scheduleExItemRow.FROM_TIME = a.StartDateTime;
					scheduleExItemRow.TO_TIME = a.EndDateTime;
					scheduleExItemRow.AVAILABILITY_INDICATOR_KEY = (int)a.Tag;
					dsScheduleException.SCHEDULE_EXCEPTION_ITEM.AddSCHEDULE_EXCEPTION_ITEMRow(scheduleExItemRow);
				}

				RISDataStore.getInstance().updateLookupTable(dsScheduleException);
				RISDataStore.getInstance().loadLookupTable(dsScheduleException);
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Returns true when an owner that was loaded from an exception now holds only blocks that
		/// each match a template slot by start time of day, end time of day and indicator. Only
		/// blocks are checked against slots, not slots against blocks; an owner with no blocks
		/// returns true. Owners without an exception always return false.
		/// </summary>
		private bool TemplateRestored(Owner owner, DateTime date, decimal modalityKey, decimal scheduleSchemeKey,
			decimal schedulingGroupKey, decimal spsCodeKey)
		{
			if (isOwnerWithException[owner.Key])
			{
				List<ScheduleAvailibiltyIndicator> slots = getTemplateIndicatorList(date, modalityKey, scheduleSchemeKey, schedulingGroupKey, spsCodeKey);
				foreach (Appointment a in ultraCalendarInfo1.Appointments)
				{
					if (a.Owner == owner)
					{
						bool matched = false;
						foreach (ScheduleAvailibiltyIndicator item in slots)
						{
							if (a.StartDateTime.TimeOfDay.Equals(item.StartTime.TimeOfDay) &&
								a.EndDateTime.TimeOfDay.Equals(item.EndTime.TimeOfDay) &&
								item.Availibility_Indicator == (int)a.Tag)
							{
								matched = true;
								break;
							}
						}
						if (!matched)
							return false;
					}
				}
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Returns true as soon as one of the owner's blocks has no slot with the same start and
		/// end time of day and indicator among the slots it was loaded from (exception items or
		/// template). getIndicatorList also sets the owner's entry in isOwnerWithException again as
		/// it reads.
		/// </summary>
		private bool OwnerHasChanges(Owner owner, DateTime date, decimal modalityKey, decimal scheduleSchemeKey,
			decimal groupKey, decimal spsCodeKey)
		{
			List<ScheduleAvailibiltyIndicator> slots = isOwnerWithException[owner.Key] ? 
				getIndicatorList(owner, date, modalityKey, scheduleSchemeKey, groupKey, spsCodeKey) :
				getTemplateIndicatorList(date, modalityKey, scheduleSchemeKey, groupKey, spsCodeKey);
			foreach (Appointment a in ultraCalendarInfo1.Appointments)
			{
				if (a.Owner == owner)
				{
					bool matched = false;
					foreach (ScheduleAvailibiltyIndicator item in slots)
					{
						if (a.StartDateTime.TimeOfDay.Equals(item.StartTime.TimeOfDay) &&
							a.EndDateTime.TimeOfDay.Equals(item.EndTime.TimeOfDay) &&
							item.Availibility_Indicator == (int)a.Tag)
						{
							matched = true;
							break;
						}
					}
					if (!matched)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Snaps the resized block to the slot grid, reconciles the neighbouring blocks, then
		/// clears mbResize and selects the block; the selection makes MouseCaptureChanged skip
		/// creating a block on the same release.
		/// </summary>
		private void ultraDayView1_AfterAppointmentResized(object sender, AppointmentEventArgs e)
		{
			try
			{
				// The end is stepped back while its minute is a multiple of the interval, so with
				// 15-minute slots an end of 10:30 becomes 10:29, and 10:29 stays as it is.
				while (e.Appointment.EndDateTime.Minute % GUIConfiguration.getInstance().CalendarIncrementBarInterval == 0)
				{
					e.Appointment.EndDateTime = e.Appointment.EndDateTime.AddMinutes(-1);
				}
				// The start moves to a multiple of the interval: forward when its minute is above
				// 5, back otherwise. With 15-minute slots, 10:07 moves forward to 10:15 and 10:03
				// moves back to 10:00.
				while (e.Appointment.StartDateTime.Minute % GUIConfiguration.getInstance().CalendarIncrementBarInterval != 0)
				{
					if (e.Appointment.StartDateTime.Minute > 5)
					{
						e.Appointment.StartDateTime = e.Appointment.StartDateTime.AddMinutes(1);
					}
					else
					{
						e.Appointment.StartDateTime = e.Appointment.StartDateTime.AddMinutes(-1);
					}
				}
				AdjustAppointments(e.Appointment);

			}
			finally
			{
				mbResize = false;
				ultraCalendarInfo1.SelectedAppointments.Add(e.Appointment);
			}
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			Logger.Log(101452);
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, sets their layout and wires their events; this wiring connects the
		/// handlers above, such as the day view's resize, move, delete, click and mouse-capture
		/// events and the calendar info's appointment-added events.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleExceptionEditor));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			this.gbxTemplate = new Infragistics.Win.Misc.UltraGroupBox();
			this.lblModality = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.cbxModality = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
			this.cbxSchema = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
			this.lblScheme = new System.Windows.Forms.Label();
			this.btnSPSPicker = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.removeAvailavilityExceptionStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.availabilityIndicators1 = new AvailabilityIndicators();
			this.gbxCalendar = new Infragistics.Win.Misc.UltraGroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.ultraDayView1 = new Infragistics.Win.UltraWinSchedule.UltraDayView();
			this.ultraCalendarInfo1 = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
			this.ultraCalendarLook1 = new Infragistics.Win.UltraWinSchedule.UltraCalendarLook(this.components);
			this.cmsBlank = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ultraPopupControlContainer1 = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
			this.popupAvailabilityIndicators = new AvailabilityIndicators();
			this.lblGroup = new System.Windows.Forms.Label();
			this.dateTimePicker = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
			this.cbxGroup = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gbxTemplate)).BeginInit();
			this.gbxTemplate.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbxCalendar)).BeginInit();
			this.gbxCalendar.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraDayView1)).BeginInit();
			this.SuspendLayout();
			// 
			// gbxTemplate
			// 
			this.gbxTemplate.Controls.Add(this.lblModality);
			this.gbxTemplate.Controls.Add(this.cbxModality);
			this.gbxTemplate.Controls.Add(this.cbxSchema);
			this.gbxTemplate.Controls.Add(this.lblScheme);
			this.gbxTemplate.Controls.Add(this.lblGroup);
			this.gbxTemplate.Controls.Add(this.cbxGroup);
			this.gbxTemplate.Controls.Add(this.dateTimePicker);
			this.gbxTemplate.Controls.Add(this.availabilityIndicators1);
			this.gbxTemplate.Controls.Add(this.btnSPSPicker);
			this.gbxTemplate.Dock = System.Windows.Forms.DockStyle.Left;
			this.gbxTemplate.Location = new System.Drawing.Point(0, 0);
			this.gbxTemplate.Name = "gbxTemplate";
			this.gbxTemplate.Size = new System.Drawing.Size(250, 575);
			this.gbxTemplate.TabIndex = 1;
			// 
			// lblModality
			// 
			this.lblModality.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblModality.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblModality.Location = new System.Drawing.Point(0, 13);
			this.lblModality.Name = "lblModality";
			this.lblModality.Size = new System.Drawing.Size(78, 13);
			this.lblModality.TabIndex = 1;
			this.lblModality.Text = "Modality";
			this.lblModality.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbxModality
			// 
			this.cbxModality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxModality.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbxModality.FormattingEnabled = true;
			this.cbxModality.Location = new System.Drawing.Point(84, 10);
			this.cbxModality.Name = "cbxTemplates";
			this.cbxModality.Size = new System.Drawing.Size(157, 21);
			this.cbxModality.TabIndex = 0;
			this.cbxModality.SelectionChangeCommitted += new System.EventHandler(this.cbxModality_SelectionChangeCommitted);
			// 
			// lblGroup
			// 
			this.lblGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGroup.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblGroup.Location = new System.Drawing.Point(0, 73);
			this.lblGroup.Name = "lblGroup";
			this.lblGroup.Size = new System.Drawing.Size(78, 13);
			this.lblGroup.TabIndex = 1;
			this.lblGroup.Text = "Group";
			this.lblGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbxGroup
			// 
			this.cbxGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbxGroup.FormattingEnabled = true;
			this.cbxGroup.Location = new System.Drawing.Point(84, 70);
			this.cbxGroup.Name = "cbxGroup";
			this.cbxGroup.Size = new System.Drawing.Size(157, 21);
			this.cbxGroup.TabIndex = 0;
			this.cbxGroup.SelectionChangeCommitted += new System.EventHandler(this.cbxGroup_SelectionChangeCommitted);
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Location = new System.Drawing.Point(20, 103);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.Size = new System.Drawing.Size(220, 20);
			this.dateTimePicker.TabIndex = 5;
			this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
			// 
			// btnSPSPicker
			// 
			this.btnSPSPicker.Location = new System.Drawing.Point(20, 133);
			this.btnSPSPicker.Name = "btnSPSPicker";
			this.btnSPSPicker.Text = "Select SPS";
			this.btnSPSPicker.Size = new System.Drawing.Size(220, 23);
			this.btnSPSPicker.TabIndex = 6;
			this.btnSPSPicker.Click += new System.EventHandler(this.btnSPSPicker_Click);
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(380, 523);
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Name = "okButton";
			this.okButton.Text = "OK";
			this.okButton.Size = new System.Drawing.Size(60, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(450, 523);
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Size = new System.Drawing.Size(60, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// cbxSchema
			// 
			this.cbxSchema.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxSchema.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbxSchema.FormattingEnabled = true;
			this.cbxSchema.Location = new System.Drawing.Point(84, 40);
			this.cbxSchema.Name = "cbxSchema";
			this.cbxSchema.Size = new System.Drawing.Size(157, 21);
			this.cbxSchema.TabIndex = 3;
			this.cbxSchema.SelectionChangeCommitted += new System.EventHandler(this.cbxSchema_SelectionChangeCommitted);
			// 
			// lblScheme
			// 
			this.lblScheme.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblScheme.Location = new System.Drawing.Point(0, 43);
			this.lblScheme.Name = "lblScheme";
			this.lblScheme.Size = new System.Drawing.Size(78, 13);
			this.lblScheme.TabIndex = 4;
			this.lblScheme.Text = "Scheme";
			this.lblScheme.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.Location = new System.Drawing.Point(6, 29);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.ShowItemToolTips = true;
			this.listView1.Size = new System.Drawing.Size(229, 132);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.removeAvailavilityExceptionStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(117, 76);
			// 
			// removeAvailavilityExceptionStripMenuItem
			// 
			this.removeAvailavilityExceptionStripMenuItem.Name = "removeAvailabilityException";
			this.removeAvailavilityExceptionStripMenuItem.Size = new System.Drawing.Size(116, 22);
			this.removeAvailavilityExceptionStripMenuItem.Text = "Remove Availability Exception";
			this.removeAvailavilityExceptionStripMenuItem.Click += new System.EventHandler(this.removeAvailavilityExceptionStripMenuItem_Click);
			// 
			// availabilityIndicators1
			// 
			this.availabilityIndicators1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.availabilityIndicators1.Location = new System.Drawing.Point(6, 170);
			this.availabilityIndicators1.Name = "availabilityIndicators1";
			this.availabilityIndicators1.SelectedRB = new decimal(new int[] {
			1,
			0,
			0,
			-2147483648});
			this.availabilityIndicators1.Size = new System.Drawing.Size(238, 400);
			this.availabilityIndicators1.TabIndex = 5;
			this.availabilityIndicators1.RadioButtonChanged += new System.EventHandler(this.availabilityIndicators1_RadioButtonChanged);
			// 
			// gbxCalendar
			// 
			this.gbxCalendar.Controls.Add(this.panel1);
			this.gbxCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbxCalendar.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopInsideBorder;
			this.gbxCalendar.Location = new System.Drawing.Point(250, 0);
			this.gbxCalendar.Name = "gbxCalendar";
			this.gbxCalendar.Size = new System.Drawing.Size(523, 575);
			this.gbxCalendar.TabIndex = 2;
			this.gbxCalendar.Tag = "{1} template:  '{0}'";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.panel1.Controls.Add(this.ultraDayView1);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(3, 21);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(517, 551);
			this.panel1.TabIndex = 1;
			// 
			// ultraDayView1
			// 
			this.ultraDayView1.AllowAppointmentResizing = true;
			this.ultraDayView1.AllowColumnResizing = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDayView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraDayView1.AutoAppointmentCreate = true;
			this.ultraDayView1.AutoAppointmentDialog = false;
			this.ultraDayView1.AutoSizeTimeSlotHeigth = true;
			this.ultraDayView1.CalendarInfo = this.ultraCalendarInfo1;
			this.ultraDayView1.CalendarLook = this.ultraCalendarLook1;
			this.ultraDayView1.ContextMenuStrip = this.cmsBlank;
			this.ultraDayView1.CurrentTimeIndicatorVisible = Infragistics.Win.DefaultableBoolean.True;
			this.ultraDayView1.GroupingStyle = Infragistics.Win.UltraWinSchedule.DayViewGroupingStyle.OwnerWithinDate;
			this.ultraDayView1.Location = new System.Drawing.Point(0, 0);
			this.ultraDayView1.Name = "ultraDayView1";
			appearance1.BackColor = System.Drawing.Color.White;
			this.ultraDayView1.NonWorkingHourTimeSlotAppearance = appearance1;
			this.ultraDayView1.ShowClickToAddIndicator = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDayView1.ShowOwnerHeader = Infragistics.Win.DefaultableBoolean.True;
			this.ultraDayView1.Size = new System.Drawing.Size(517, 520);
			this.ultraDayView1.TabIndex = 0;
			this.ultraDayView1.Text = "ultraDayView1";
			appearance2.BackColor = System.Drawing.SystemColors.Control;
			this.ultraDayView1.TimeSlotDescriptorAppearance = appearance2;
			this.ultraDayView1.TimeSlotDescriptorLabelStyle = Infragistics.Win.UltraWinSchedule.TimeSlotDescriptorLabelStyle.Normal;
			this.ultraDayView1.TimeSlotInterval = Infragistics.Win.UltraWinSchedule.TimeSlotInterval.ThirtyMinutes;
			appearance3.BackColor = System.Drawing.Color.White;
			this.ultraDayView1.WorkingHourTimeSlotAppearance = appearance3;
			this.ultraDayView1.BeforeAppointmentsMoved += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentsMovedEventHandler(this.ultraDayView1_BeforeAppointmentsMoved);
			this.ultraDayView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ultraDayView1_MouseClick);
			this.ultraDayView1.AfterAppointmentsMoved += new Infragistics.Win.UltraWinSchedule.AfterAppointmentsMovedEventHandler(this.ultraDayView1_AfterAppointmentsMoved);
			this.ultraDayView1.BeforeAppointmentResized += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentResizedEventHandler(this.ultraDayView1_BeforeAppointmentResized);
			this.ultraDayView1.BeforeAppointmentsDeleted += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentsDeletedEventHandler(this.ultraDayView1_BeforeAppointmentsDeleted);
			this.ultraDayView1.MouseCaptureChanged += new System.EventHandler(this.ultraDayView1_MouseCaptureChanged);
			this.ultraDayView1.AfterAppointmentResized += new Infragistics.Win.UltraWinSchedule.AfterAppointmentResizedEventHandler(this.ultraDayView1_AfterAppointmentResized);
			// 
			// ultraCalendarInfo1
			// 
			this.ultraCalendarInfo1.AllowAllDayEvents = false;
			this.ultraCalendarInfo1.AlternateSelectTypeDay = Infragistics.Win.UltraWinSchedule.SelectType.Single;
			this.ultraCalendarInfo1.DataBindingsForAppointments.BindingContextControl = this;
			this.ultraCalendarInfo1.DataBindingsForOwners.BindingContextControl = this;
			this.ultraCalendarInfo1.SelectTypeActivity = Infragistics.Win.UltraWinSchedule.SelectType.Single;
			this.ultraCalendarInfo1.SelectTypeDay = Infragistics.Win.UltraWinSchedule.SelectType.Single;
			this.ultraCalendarInfo1.BeforeAppointmentAdded += new Infragistics.Win.UltraWinSchedule.CancelableAppointmentEventHandler(this.ultraCalendarInfo1_BeforeAppointmentAdded);
			this.ultraCalendarInfo1.AfterAppointmentAdded += new Infragistics.Win.UltraWinSchedule.AppointmentEventHandler(this.ultraCalendarInfo1_AfterAppointmentAdded);
			// 
			// ultraCalendarLook1
			// 
			appearance4.FontData.UnderlineAsString = "False";
			this.ultraCalendarLook1.DayHeaderAppearance = appearance4;
			// 
			// cmsBlank
			// 
			this.cmsBlank.Name = "cmsBlank";
			this.cmsBlank.Size = new System.Drawing.Size(61, 4);
			// 
			// ultraPopupControlContainer1
			// 
			this.ultraPopupControlContainer1.PopupControl = this.popupAvailabilityIndicators;
			// 
			// popupAvailabilityIndicators
			// 
			this.popupAvailabilityIndicators.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.popupAvailabilityIndicators.Location = new System.Drawing.Point(500, 241);
			this.popupAvailabilityIndicators.Name = "popupAvailabilityIndicators";
			this.popupAvailabilityIndicators.SelectedRB = new decimal(new int[] {
			1,
			0,
			0,
			-2147483648});
			this.popupAvailabilityIndicators.Size = new System.Drawing.Size(207, 250);
			this.popupAvailabilityIndicators.TabIndex = 6;
			this.popupAvailabilityIndicators.Visible = false;
			this.popupAvailabilityIndicators.RadioButtonChanged += new System.EventHandler(this.popupAvailabilityIndicators_RadioButtonChanged);
			// 
			// ScheduleExceptionEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.popupAvailabilityIndicators);
			this.Controls.Add(this.gbxCalendar);
			this.Controls.Add(this.gbxTemplate);
			this.Name = "ScheduleExceptionEditor";
			this.Text = "Daily Availability Exception Editor";
			this.Size = new System.Drawing.Size(773, 575);
			this.Load += new System.EventHandler(this.ScheduleTemplateGUI_Load);
			((System.ComponentModel.ISupportInitialize)(this.gbxTemplate)).EndInit();
			this.gbxTemplate.ResumeLayout(false);
			this.gbxTemplate.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbxCalendar)).EndInit();
			this.gbxCalendar.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraDayView1)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private Infragistics.Win.Misc.UltraGroupBox gbxTemplate;
		private Infragistics.Win.Misc.UltraGroupBox gbxCalendar;
		private System.Windows.Forms.ListView listView1;
		/// <summary>
		/// Bound to the MODALITY table; the template and version handlers also use its
		/// SelectedValue as a SCHEDULE_TEMPLATE_KEY.
		/// </summary>
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cbxModality;
		private System.Windows.Forms.Label lblModality;
		private Infragistics.Win.UltraWinSchedule.UltraDayView ultraDayView1;
		/// <summary>
		/// Holds the owners and appointments that the day view draws and that every block operation
		/// reads and changes.
		/// </summary>
		private Infragistics.Win.UltraWinSchedule.UltraCalendarInfo ultraCalendarInfo1;
		private Infragistics.Win.UltraWinSchedule.UltraCalendarLook ultraCalendarLook1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem removeAvailavilityExceptionStripMenuItem;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblScheme;
		private System.Windows.Forms.Button btnSPSPicker;
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cbxSchema;
		private System.Windows.Forms.Label lblGroup;
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker dateTimePicker;
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cbxGroup;
		private AvailabilityIndicators availabilityIndicators1;
		/// <summary>
		/// Hosts popupAvailabilityIndicators as the popup opened by a right click in the day body.
		/// </summary>
		private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainer1;
		/// <summary>
		/// Empty menu assigned as the day view's context menu; right clicks are handled in
		/// ultraDayView1_MouseClick instead.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip cmsBlank;
		private AvailabilityIndicators popupAvailabilityIndicators;
		private System.Windows.Forms.ToolTip toolTip1;

		#endregion
	}

}
