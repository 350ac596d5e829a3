// Part of the Infragistics stand-in: the calendar's appointments, owners, selected appointments and selected date ranges.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinSchedule
{
    public class AppointmentsCollection : IList, IEnumerable<Appointment>
    {
        private readonly UltraCalendarInfo mInfo;
        private readonly List<Appointment> mItems = new List<Appointment>();

        internal AppointmentsCollection(UltraCalendarInfo info)
        {
            mInfo = info;
        }

        public int Count { get { return mItems.Count; } }
        public Appointment this[int index] { get { return mItems[index]; } }

        /// <summary>Adds an appointment (after BeforeAppointmentAdded, which may cancel).</summary>
        public int Add(Appointment appointment)
        {
            if (!mInfo.OnBeforeAppointmentAdded(appointment)) return -1;
            appointment.mInfo = mInfo;
            mItems.Add(appointment);
            mInfo.OnChanged();
            mInfo.OnAfterAppointmentAdded(appointment);
            return mItems.Count - 1;
        }

        public Appointment Add(DateTime start, string subject)
        {
            return Add(start, start, subject);
        }

        public Appointment Add(DateTime start, DateTime end, string subject)
        {
            Appointment a = new Appointment(start, end) { Subject = subject };
            Add(a);
            return a;
        }

        public void Remove(Appointment appointment)
        {
            if (!mItems.Remove(appointment)) return;
            mInfo.SelectedAppointments.Remove(appointment);
            appointment.mInfo = null;
            mInfo.OnChanged();
        }

        public void RemoveAt(int index)
        {
            Remove(mItems[index]);
        }

        public void Clear()
        {
            foreach (Appointment a in mItems) a.mInfo = null;
            mItems.Clear();
            mInfo.SelectedAppointments.Clear();
            mInfo.OnChanged();
        }

        public bool Contains(Appointment appointment)
        {
            return mItems.Contains(appointment);
        }

        public int IndexOf(Appointment appointment)
        {
            return mItems.IndexOf(appointment);
        }

        public IEnumerator<Appointment> GetEnumerator()
        {
            return new List<Appointment>(mItems).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        object IList.this[int index] { get { return mItems[index]; } set { mItems[index] = (Appointment)value; mInfo.OnChanged(); } }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { return Add((Appointment)value); }
        bool IList.Contains(object value) { return mItems.Contains(value as Appointment); }
        int IList.IndexOf(object value) { return mItems.IndexOf(value as Appointment); }
        void IList.Insert(int index, object value) { Appointment a = (Appointment)value; a.mInfo = mInfo; mItems.Insert(index, a); mInfo.OnChanged(); }
        void IList.Remove(object value) { Remove(value as Appointment); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)mItems).CopyTo(array, index); }
    }

    /// <summary>A read-only list of appointments (range queries, selection).</summary>
    public class AppointmentsSubsetCollection : IEnumerable<Appointment>
    {
        protected readonly List<Appointment> mItems = new List<Appointment>();

        internal AppointmentsSubsetCollection()
        {
        }

        private readonly bool mLive;

        internal AppointmentsSubsetCollection(IEnumerable<Appointment> items)
        {
            mItems.AddRange(items);
        }

        /// <summary>A live subset (a range of the calendar): an appointment removed from the calendar leaves it.</summary>
        internal AppointmentsSubsetCollection(IEnumerable<Appointment> items, bool live) : this(items)
        {
            mLive = live;
        }

        private List<Appointment> Items
        {
            get
            {
                if (mLive) mItems.RemoveAll(a => a.mInfo == null);
                return mItems;
            }
        }

        public int Count { get { return Items.Count; } }
        public Appointment this[int index] { get { return Items[index]; } }

        public bool Contains(Appointment a)
        {
            return mItems.Contains(a);
        }

        public IEnumerator<Appointment> GetEnumerator()
        {
            return new List<Appointment>(Items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SelectedAppointmentsCollection : AppointmentsSubsetCollection
    {
        private readonly UltraCalendarInfo mInfo;

        internal SelectedAppointmentsCollection(UltraCalendarInfo info)
        {
            mInfo = info;
        }

        public void Add(Appointment a)
        {
            if (a == null || mItems.Contains(a)) return;
            mItems.Add(a);
            mInfo.OnSelectionChanged();
        }

        public void Remove(Appointment a)
        {
            if (mItems.Remove(a)) mInfo.OnSelectionChanged();
        }

        public void Clear()
        {
            if (mItems.Count == 0) return;
            mItems.Clear();
            mInfo.OnSelectionChanged();
        }
    }

    public class OwnersCollection : IEnumerable<Owner>, IList
    {
        private readonly UltraCalendarInfo mInfo;
        private readonly List<Owner> mItems = new List<Owner>();
        private readonly Owner mUnassigned;

        internal OwnersCollection(UltraCalendarInfo info)
        {
            mInfo = info;
            mUnassigned = new Owner(string.Empty, "(Unassigned)") { IsUnassigned = true, mInfo = info };
        }

        /// <summary>The owner of appointments that have none.</summary>
        public Owner UnassignedOwner { get { return mUnassigned; } }
        public int Count { get { return mItems.Count; } }
        public Owner this[int index] { get { return mItems[index]; } }

        public Owner this[string key]
        {
            get { return key == null ? null : key.Length == 0 ? mUnassigned : mItems.Find(o => o.Key == key); }
        }

        public Owner Add(string key)
        {
            return Add(key, key);
        }

        public Owner Add(string key, string name)
        {
            Owner o = this[key];
            if (o != null && !o.IsUnassigned) return o;
            o = new Owner(key, name) { mInfo = mInfo };
            mItems.Add(o);
            mInfo.OnChanged();
            return o;
        }

        public bool Exists(string key)
        {
            return mItems.Exists(o => o.Key == key);
        }

        public int IndexOf(Owner owner)
        {
            return mItems.IndexOf(owner);
        }

        /// <summary>Removes the owner and its appointments.</summary>
        public void Remove(Owner owner)
        {
            if (!mItems.Remove(owner)) return;
            RemoveAppointmentsOf(new List<Owner> { owner });
            mInfo.OnChanged();
        }

        /// <summary>Removes every owner and their appointments.</summary>
        public void Clear()
        {
            List<Owner> removed = new List<Owner>(mItems);
            mItems.Clear();
            RemoveAppointmentsOf(removed);
            mInfo.OnChanged();
        }

        private void RemoveAppointmentsOf(List<Owner> owners)
        {
            foreach (Appointment a in mInfo.Appointments)
            {
                if (a.OwnerKey != null && owners.Exists(o => o.Key == a.OwnerKey)) mInfo.Appointments.Remove(a);
            }
        }

        public void RemoveAt(int index)
        {
            Remove(mItems[index]);
        }

        /// <summary>Forgets the time slot colours of every owner.</summary>
        public void ClearTimeColourCache()
        {
            foreach (Owner o in mItems) o.ListOfColorsByTimeSlot.Clear();
            mUnassigned.ListOfColorsByTimeSlot.Clear();
        }

        public IEnumerator<Owner> GetEnumerator()
        {
            return new List<Owner>(mItems).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object IList.this[int index] { get { return mItems[index]; } set { throw new NotSupportedException("Owners are added by key."); } }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { Owner o = (Owner)value; o.mInfo = mInfo; mItems.Add(o); mInfo.OnChanged(); return mItems.Count - 1; }
        bool IList.Contains(object value) { return mItems.Contains(value as Owner); }
        int IList.IndexOf(object value) { return mItems.IndexOf(value as Owner); }
        void IList.Insert(int index, object value) { Owner o = (Owner)value; o.mInfo = mInfo; mItems.Insert(index, o); mInfo.OnChanged(); }
        void IList.Remove(object value) { Remove(value as Owner); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)mItems).CopyTo(array, index); }
    }

    public class Day
    {
        internal Day(DateTime date)
        {
            Date = date.Date;
        }

        public DateTime Date { get; private set; }
        public DayOfWeek DayOfWeek { get { return Date.DayOfWeek; } }

        /// <summary>A caption the views may show for the day.</summary>
        public string Text { get; set; }

        public override bool Equals(object obj)
        {
            Day d = obj as Day;
            return d != null && d.Date == Date;
        }

        public override int GetHashCode()
        {
            return Date.GetHashCode();
        }
    }

    public class DateRange
    {
        internal DateRange(DateTime start, DateTime end)
        {
            StartDate = start.Date;
            EndDate = end.Date < start.Date ? start.Date : end.Date;
        }

        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
        public Day FirstDay { get { return new Day(StartDate); } }
    }

    public class SelectedDateRanges : IEnumerable<DateRange>
    {
        private readonly UltraCalendarInfo mInfo;
        private readonly List<DateRange> mRanges = new List<DateRange>();

        internal SelectedDateRanges(UltraCalendarInfo info)
        {
            mInfo = info;
        }

        public int Count { get { return mRanges.Count; } }
        public DateRange this[int index] { get { return mRanges[index]; } }

        public DateRange Add(DateTime date)
        {
            return Add(date, date);
        }

        public DateRange Add(DateTime start, DateTime end)
        {
            DateRange r = new DateRange(start, end);
            mRanges.Add(r);
            mInfo.OnSelectedDateRangesChanged();
            return r;
        }

        public void Clear()
        {
            if (mRanges.Count == 0) return;
            mRanges.Clear();
            mInfo.OnSelectedDateRangesChanged();
        }

        internal void Set(DateTime start, DateTime end)
        {
            mRanges.Clear();
            mRanges.Add(new DateRange(start, end));
            mInfo.OnSelectedDateRangesChanged();
        }

        /// <summary>Every selected day, in order.</summary>
        internal List<DateTime> Days
        {
            get
            {
                SortedSet<DateTime> days = new SortedSet<DateTime>();
                foreach (DateRange r in mRanges)
                {
                    for (DateTime d = r.StartDate; d <= r.EndDate && days.Count < 400; d = d.AddDays(1)) days.Add(d);
                }
                return new List<DateTime>(days);
            }
        }

        public IEnumerator<DateRange> GetEnumerator()
        {
            return new List<DateRange>(mRanges).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
