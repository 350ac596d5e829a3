// Part of the Infragistics stand-in: an appointment of a calendar (start, end, subject, owner, look).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win.UltraWinSchedule
{
    public class Appointment
    {
        private DateTime mStart, mEnd;
        private string mOwnerKey;
        private Owner mOwner;
        private Appearance mAppearance;
        internal UltraCalendarInfo mInfo;

        public Appointment()
        {
        }

        public Appointment(DateTime startDateTime, DateTime endDateTime)
        {
            mStart = startDateTime;
            mEnd = endDateTime < startDateTime ? startDateTime : endDateTime;
        }

        public DateTime StartDateTime { get { return mStart; } set { mStart = value; Changed(); } }
        public DateTime EndDateTime { get { return mEnd; } set { mEnd = value; Changed(); } }
        public TimeSpan Duration { get { return mEnd - mStart; } }
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public object Tag { get; set; }
        public object DataKey { get; set; }
        public bool Locked { get; set; }
        public bool Visible { get; set; } = true;

        /// <summary>Colour of the bar at the appointment's left edge (and of its peek caption).</summary>
        public Color BarColor { get; set; }
        public Color barColor { get { return BarColor; } set { BarColor = value; } }

        /// <summary>Background colour of the appointment (its appearance's back colour).</summary>
        public Color BGColor { get { return Appearance.BackColor; } set { Appearance.BackColor = value; } }

        /// <summary>Id of the procedure step the appointment stands for (0 when none).</summary>
        public decimal SPS_ID { get; set; }

        /// <summary>Keys of the study codes booked in the appointment.</summary>
        public List<decimal> StudyKeys { get; set; } = new List<decimal>();

        /// <summary>What went wrong when the program loaded the appointment's study (OK unless it says otherwise).</summary>
        public AppointmentErrorLevels.OnLoadAppErrorLevel ErrorLevel { get; set; }

        public Appearance Appearance
        {
            get { return mAppearance ?? (mAppearance = new Appearance()); }
            set { mAppearance = value; Changed(); }
        }

        internal Appearance AppearanceOrNull { get { return mAppearance; } }

        /// <summary>The owner (resolved by OwnerKey through the calendar when set by key).</summary>
        public Owner Owner
        {
            get
            {
                if (mOwner == null && mOwnerKey != null && mInfo != null) mOwner = mInfo.Owners[mOwnerKey];
                return mOwner;
            }
            set { mOwner = value; mOwnerKey = value == null ? null : value.Key; Changed(); }
        }

        public string OwnerKey
        {
            get { return mOwner != null ? mOwner.Key : mOwnerKey; }
            set { mOwnerKey = value; mOwner = null; Changed(); }
        }

        public UltraCalendarInfo CalendarInfo { get { return mInfo; } }

        public bool Selected
        {
            get { return mInfo != null && mInfo.SelectedAppointments.Contains(this); }
            set
            {
                if (mInfo == null) return;
                if (value) mInfo.SelectedAppointments.Add(this);
                else mInfo.SelectedAppointments.Remove(this);
            }
        }

        /// <summary>True when the appointment overlaps the span.</summary>
        public bool IsInRange(DateTime start, DateTime end)
        {
            return mStart < end && mEnd > start || (mStart == mEnd && mStart >= start && mStart < end);
        }

        private void Changed()
        {
            if (mInfo != null) mInfo.OnChanged();
        }

        public override string ToString()
        {
            return Subject ?? string.Empty;
        }
    }
}
