using System;

namespace SchedulingDataModel.DataModel
{
    /// <summary>
    /// One appointment as the scheduler sees it: when it starts, how long it lasts, which
    /// procedure code it books on which modality, and how many of them.
    /// </summary>
    public class ScheduleAptItem
    {
        public ScheduleAptItem(DateTime aStartDateTime, int aDuration, string aDescription, decimal aSPSCodeKey, decimal aModalityKey, int aCount)
        {
            StartDateTime = aStartDateTime;
            Duration = aDuration;
            Description = aDescription;
            SPSCodeKey = aSPSCodeKey;
            ModalityKey = aModalityKey;
            Count = aCount;
        }

        /// <summary>Start of the appointment (DateTime.MinValue when not booked yet).</summary>
        public DateTime StartDateTime { get; private set; }

        /// <summary>Length in minutes (-1 when unknown).</summary>
        public int Duration { get; private set; }

        public string Description { get; private set; }

        /// <summary>Procedure code booked (-1 when none).</summary>
        public decimal SPSCodeKey { get; private set; }

        /// <summary>Modality booked (-1 when none).</summary>
        public decimal ModalityKey { get; private set; }

        public int Count { get; private set; }
    }
}
