using System;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ScheduleTemp
{
    /// <summary>
    /// A time span of a schedule with its availability indicator (AVAILABILITY_INDICATOR_KEY).
    /// </summary>
    public class ScheduleAvailibiltyIndicator
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int Availibility_Indicator { get; set; }
    }
}
