// Part of the Infragistics stand-in: the calendar data shared by the schedule views: appointments, owners, the active day and selections.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    public class UltraCalendarInfo : Component, ISupportInitialize
    {
        private readonly AppointmentsCollection mAppointments;
        private readonly OwnersCollection mOwners;
        private readonly SelectedAppointmentsCollection mSelectedAppointments;
        private readonly SelectedDateRanges mSelectedDateRanges;
        private Day mActiveDay = new Day(DateTime.Today);

        public UltraCalendarInfo()
        {
            mAppointments = new AppointmentsCollection(this);
            mOwners = new OwnersCollection(this);
            mSelectedAppointments = new SelectedAppointmentsCollection(this);
            mSelectedDateRanges = new SelectedDateRanges(this);
            DataBindingsForAppointments = new CalendarInfoDataBindings();
            // Binding the owners to data puts the control's own dummy owner first in the list.
            DataBindingsForOwners = new CalendarInfoDataBindings(delegate { if (!mOwners.Exists("{unassigned_owner}")) mOwners.Add("{unassigned_owner}").IsUnassigned = true; });
        }

        public UltraCalendarInfo(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        /// <summary>Raised when appointments, owners or their settings change (views repaint).</summary>
        public event EventHandler Changed;
        public event EventHandler AfterSelectedDateRangeChange;
        public event EventHandler AfterSelectedAppointmentsChange;
        public event EventHandler AfterActiveDayChanged;
        public event CancelableAppointmentEventHandler BeforeAppointmentAdded;
        public event AppointmentEventHandler AfterAppointmentAdded;
        public event DisplayAppointmentDialogEventHandler BeforeDisplayAppointmentDialog;

        public AppointmentsCollection Appointments { get { return mAppointments; } }
        public OwnersCollection Owners { get { return mOwners; } }
        public SelectedAppointmentsCollection SelectedAppointments { get { return mSelectedAppointments; } }
        public SelectedDateRanges SelectedDateRanges { get { return mSelectedDateRanges; } }
        public CalendarInfoDataBindings DataBindingsForAppointments { get; private set; }
        public CalendarInfoDataBindings DataBindingsForOwners { get; private set; }
        public bool AllowAllDayEvents { get; set; } = true;
        public bool AppointmentActionsEnabled { get; set; } = true;
        public SelectType SelectTypeDay { get; set; }
        public SelectType AlternateSelectTypeDay { get; set; }
        public SelectType SelectTypeActivity { get; set; }
        public DateTime MinDate { get; set; } = new DateTime(1900, 1, 1);
        public DateTime MaxDate { get; set; } = new DateTime(2999, 12, 31);

        /// <summary>Owners shown in the views: all visible ones, or the unassigned owner when there are none.</summary>
        public List<Owner> VisibleOwners
        {
            get
            {
                List<Owner> list = new List<Owner>();
                foreach (Owner o in mOwners)
                {
                    if (o.Visible) list.Add(o);
                }
                if (mOwners.UnassignedOwner.Visible && (list.Count == 0 || mAppointments.Count > 0 && HasUnassigned())) list.Insert(0, mOwners.UnassignedOwner);
                return list;
            }
        }

        private bool HasUnassigned()
        {
            foreach (Appointment a in mAppointments)
            {
                if (string.IsNullOrEmpty(a.OwnerKey)) return true;
            }
            return false;
        }

        public Day ActiveDay
        {
            get { return mActiveDay; }
            set
            {
                if (value == null || value.Equals(mActiveDay)) return;
                mActiveDay = value;
                OnChanged();
                if (AfterActiveDayChanged != null) AfterActiveDayChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The create argument is ignored, and each call builds a new Day that equals other Day
        /// objects only by date. Infragistics returns the calendar's own Day object for that date
        /// instead.
        /// </summary>
        public Day GetDay(DateTime date, bool create)
        {
            return new Day(date);
        }

        /// <summary>The appointments overlapping the span (ending at its end), in the order they start.</summary>
        public AppointmentsSubsetCollection GetAppointmentsInRange(DateTime start, DateTime end)
        {
            List<Appointment> list = new List<Appointment>();
            foreach (Appointment a in mAppointments)
            {
                if (a.IsInRange(start, end) || (a.StartDateTime >= start && a.StartDateTime <= end)) list.Add(a);
            }
            return new AppointmentsSubsetCollection(list.OrderBy(a => a.StartDateTime).ToList(), true);
        }

        /// <summary>
        /// includeAllDayEvents is ignored, so all-day appointments are always in the result. In
        /// Infragistics, passing false leaves them out.
        /// </summary>
        public AppointmentsSubsetCollection GetAppointmentsInRange(DateTime start, DateTime end, bool includeAllDayEvents)
        {
            return GetAppointmentsInRange(start, end);
        }

        public AppointmentsSubsetCollection GetAppointmentsInRange(DateTime start, DateTime end, Owner owner)
        {
            List<Appointment> list = new List<Appointment>();
            foreach (Appointment a in GetAppointmentsInRange(start, end))
            {
                if (owner == null || a.OwnerKey == owner.Key || (owner.IsUnassigned && string.IsNullOrEmpty(a.OwnerKey))) list.Add(a);
            }
            return new AppointmentsSubsetCollection(list, true);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal bool OnBeforeAppointmentAdded(Appointment a)
        {
            if (BeforeAppointmentAdded == null) return true;
            CancelableAppointmentEventArgs e = new CancelableAppointmentEventArgs(a);
            BeforeAppointmentAdded(this, e);
            return !e.Cancel;
        }

        internal void OnAfterAppointmentAdded(Appointment a)
        {
            if (AfterAppointmentAdded != null) AfterAppointmentAdded(this, new AppointmentEventArgs(a));
        }

        internal bool OnBeforeDisplayAppointmentDialog(Appointment a)
        {
            if (BeforeDisplayAppointmentDialog == null) return true;
            DisplayAppointmentDialogEventArgs e = new DisplayAppointmentDialogEventArgs(a);
            BeforeDisplayAppointmentDialog(this, e);
            return !e.Cancel;
        }

        internal void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        internal void OnSelectionChanged()
        {
            OnChanged();
            if (AfterSelectedAppointmentsChange != null) AfterSelectedAppointmentsChange(this, EventArgs.Empty);
        }

        internal void OnSelectedDateRangesChanged()
        {
            OnChanged();
            if (AfterSelectedDateRangeChange != null) AfterSelectedDateRangeChange(this, EventArgs.Empty);
        }
    }

    /// <summary>Binding settings of a calendar to a data source (the program fills the calendar in code; only the binding context is kept).</summary>
    public class CalendarInfoDataBindings
    {
        private readonly Action mBound;
        private Control mBindingContextControl;

        public CalendarInfoDataBindings(Action aBound = null)
        {
            mBound = aBound;
        }

        public Control BindingContextControl
        {
            get { return mBindingContextControl; }
            set { mBindingContextControl = value; if (value != null && mBound != null) mBound(); }
        }
        /// <summary>
        /// DataSource and DataMember are only stored, and nothing here reads them. In Infragistics,
        /// a bound data source is what fills the calendar's appointments or owners.
        /// </summary>
        public object DataSource { get; set; }
        public string DataMember { get; set; }
    }

    /// <summary>The look of schedule views: header appearances and style.</summary>
    public class UltraCalendarLook : Component
    {
        private Appearance mDayHeaderAppearance, mOwnerHeaderAppearance;

        public UltraCalendarLook()
        {
        }

        public UltraCalendarLook(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public ViewStyle ViewStyle { get; set; }
        public DaysOfYearLook DaysOfYearLook { get; } = new DaysOfYearLook();
        private Appearance mDayAppearance, mDayOfWeekHeaderAppearance;
        public Appearance DayAppearance { get { return mDayAppearance ?? (mDayAppearance = new Appearance()); } set { mDayAppearance = value; } }
        public Appearance DayOfWeekHeaderAppearance { get { return mDayOfWeekHeaderAppearance ?? (mDayOfWeekHeaderAppearance = new Appearance()); } set { mDayOfWeekHeaderAppearance = value; } }
        public Appearance DayHeaderAppearance { get { return mDayHeaderAppearance ?? (mDayHeaderAppearance = new Appearance()); } set { mDayHeaderAppearance = value; } }
        public Appearance OwnerHeaderAppearance { get { return mOwnerHeaderAppearance ?? (mOwnerHeaderAppearance = new Appearance()); } set { mOwnerHeaderAppearance = value; } }
        internal Appearance DayHeaderAppearanceOrNull { get { return mDayHeaderAppearance; } }
        internal Appearance OwnerHeaderAppearanceOrNull { get { return mOwnerHeaderAppearance; } }
    }

    /// <summary>Looks of days of the year, by month and day (any year).</summary>
    public class DaysOfYearLook
    {
        private readonly System.Collections.Generic.Dictionary<int, DayOfYearLook> mLooks = new System.Collections.Generic.Dictionary<int, DayOfYearLook>();

        public DayOfYearLook this[int month, int day]
        {
            get
            {
                DayOfYearLook look;
                if (!mLooks.TryGetValue(month * 100 + day, out look)) mLooks[month * 100 + day] = look = new DayOfYearLook();
                return look;
            }
        }

        internal Appearance Find(DateTime date)
        {
            DayOfYearLook look;
            return mLooks.TryGetValue(date.Month * 100 + date.Day, out look) ? look.AppearanceOrNull : null;
        }
    }

    public class DayOfYearLook
    {
        private Appearance mAppearance;

        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        internal Appearance AppearanceOrNull { get { return mAppearance; } }
    }
}
