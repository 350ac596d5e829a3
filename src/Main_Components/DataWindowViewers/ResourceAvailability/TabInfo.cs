using System;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    /// <summary>
    /// The filters of one tab of the resource availability viewer, kept in the tab's Tag: the
    /// resource (RESOURCE_ID_KEY), the study code (-1 for no study) and the date range.
    /// </summary>
    public class TabInfo
    {
        private decimal mResIDKey;
        private decimal mStudyCode;
        private DateTime mStartDate;
        private DateTime mEndDate;

        public TabInfo(decimal resIDKey, decimal studyCode, DateTime startDate, DateTime endDate)
        {
            mResIDKey = resIDKey;
            mStudyCode = studyCode;
            mStartDate = startDate;
            mEndDate = endDate;
        }

        public decimal ResIDKey
        {
            get { return mResIDKey; }
            set { mResIDKey = value; }
        }

        public decimal StudyCode
        {
            get { return mStudyCode; }
            set { mStudyCode = value; }
        }

        public DateTime StartDate
        {
            get { return mStartDate; }
            set { mStartDate = value; }
        }

        public DateTime EndDate
        {
            get { return mEndDate; }
            set { mEndDate = value; }
        }
    }
}
