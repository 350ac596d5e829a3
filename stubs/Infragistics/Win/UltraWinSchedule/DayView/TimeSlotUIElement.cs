// Part of the Infragistics stand-in: the element of one time slot of a day view column.
using System;

namespace Infragistics.Win.UltraWinSchedule.DayView
{
    /// <summary>The element of one time slot of a day view column.</summary>
    public class TimeSlotUIElement : UIElement
    {
        internal TimeSlotUIElement(UIElement parent, TimeSlot slot) : base(parent, slot) { }

        public TimeSlot TimeSlot { get { return (TimeSlot)Context; } }
        public DateTime StartTime { get { return TimeSlot.StartTime; } }
        public DateTime EndTime { get { return TimeSlot.EndTime; } }
    }
}
