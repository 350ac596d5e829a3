// Part of the Infragistics stand-in: an owner (resource column) of a calendar.
using System;
using System.Drawing;

namespace Infragistics.Win.UltraWinSchedule
{
    public class Owner
    {
        private string mName;
        private bool mVisible = true;
        private Appearance mHeaderAppearance, mDayAppearance;
        internal UltraCalendarInfo mInfo;

        internal Owner(string key, string name)
        {
            Key = key;
            mName = name;
        }

        public string Key { get; private set; }
        public object Tag { get; set; }
        public string ToolTip { get; set; }
        public object SourceControl { get; set; }

        /// <summary>Colour of each time slot of the owner's column (as the program paints availability).</summary>
        public System.Collections.Generic.List<Color> ListOfColorsByTimeSlot { get; } = new System.Collections.Generic.List<Color>();
        public bool IsUnassigned { get; internal set; }
        public int Index { get { return mInfo == null ? -1 : mInfo.Owners.IndexOf(this); } }
        public string Name { get { return mName ?? Key; } set { mName = value; Changed(); } }
        public bool Visible { get { return mVisible; } set { mVisible = value; Changed(); } }
        public Appearance HeaderAppearance { get { return mHeaderAppearance ?? (mHeaderAppearance = new Appearance()); } set { mHeaderAppearance = value; Changed(); } }
        public Appearance DayAppearance { get { return mDayAppearance ?? (mDayAppearance = new Appearance()); } set { mDayAppearance = value; Changed(); } }
        internal Appearance HeaderAppearanceOrNull { get { return mHeaderAppearance; } }
        internal Appearance DayAppearanceOrNull { get { return mDayAppearance; } }

        private void Changed()
        {
            if (mInfo != null) mInfo.OnChanged();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
