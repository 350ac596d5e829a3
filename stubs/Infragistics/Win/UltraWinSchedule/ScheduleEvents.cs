// Part of the Infragistics stand-in: the schedule controls' event arguments and delegates.
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinSchedule
{
    public class AppointmentEventArgs : EventArgs
    {
        public AppointmentEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; private set; }
    }

    public class CancelableAppointmentEventArgs : CancelEventArgs
    {
        public CancelableAppointmentEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; private set; }
    }

    public class AppointmentsEventArgs : EventArgs
    {
        public AppointmentsEventArgs(AppointmentsSubsetCollection appointments) { Appointments = appointments; }
        public AppointmentsSubsetCollection Appointments { get; private set; }
    }

    public class CancelableAppointmentsEventArgs : CancelEventArgs
    {
        public CancelableAppointmentsEventArgs(AppointmentsSubsetCollection appointments) { Appointments = appointments; }
        public AppointmentsSubsetCollection Appointments { get; private set; }
    }

    public class BeforeAppointmentsMovedEventArgs : CancelableAppointmentsEventArgs
    {
        public BeforeAppointmentsMovedEventArgs(AppointmentsSubsetCollection appointments, TimeSpan offset, Owner newOwner) : base(appointments) { Offset = offset; NewOwner = newOwner; }
        public TimeSpan Offset { get; private set; }
        public Owner NewOwner { get; private set; }
    }

    public class AfterAppointmentsMovedEventArgs : AppointmentsEventArgs
    {
        public AfterAppointmentsMovedEventArgs(AppointmentsSubsetCollection appointments) : base(appointments) { }
    }

    public class BeforeAppointmentsDeletedEventArgs : CancelableAppointmentsEventArgs
    {
        public BeforeAppointmentsDeletedEventArgs(AppointmentsSubsetCollection appointments) : base(appointments) { DisplayPromptMsg = true; }
        public bool DisplayPromptMsg { get; set; }
    }

    public class BeforeAppointmentResizedEventArgs : CancelableAppointmentEventArgs
    {
        public BeforeAppointmentResizedEventArgs(Appointment appointment, DateTime newStart, DateTime newEnd) : base(appointment) { NewStartTime = newStart; NewEndTime = newEnd; }
        public DateTime NewStartTime { get; set; }
        public DateTime NewEndTime { get; set; }
    }

    public class AfterAppointmentResizedEventArgs : AppointmentEventArgs
    {
        public AfterAppointmentResizedEventArgs(Appointment appointment) : base(appointment) { }
    }

    public class BeforeAppointmentToolTipDisplayedEventArgs : CancelableAppointmentEventArgs
    {
        public BeforeAppointmentToolTipDisplayedEventArgs(Appointment appointment, ToolTipInfo info) : base(appointment) { ToolTipInfo = info; }
        public ToolTipInfo ToolTipInfo { get; private set; }
    }

    public class DisplayAppointmentDialogEventArgs : CancelableAppointmentEventArgs
    {
        public DisplayAppointmentDialogEventArgs(Appointment appointment) : base(appointment) { }
    }

    public delegate void AppointmentEventHandler(object sender, AppointmentEventArgs e);
    public delegate void CancelableAppointmentEventHandler(object sender, CancelableAppointmentEventArgs e);
    public delegate void BeforeAppointmentsMovedEventHandler(object sender, BeforeAppointmentsMovedEventArgs e);
    public delegate void AfterAppointmentsMovedEventHandler(object sender, AfterAppointmentsMovedEventArgs e);
    public delegate void BeforeAppointmentsDeletedEventHandler(object sender, BeforeAppointmentsDeletedEventArgs e);
    public delegate void BeforeAppointmentResizedEventHandler(object sender, BeforeAppointmentResizedEventArgs e);
    public delegate void AfterAppointmentResizedEventHandler(object sender, AfterAppointmentResizedEventArgs e);
    public delegate void BeforeAppointmentToolTipDisplayedEventHandler(object sender, BeforeAppointmentToolTipDisplayedEventArgs e);
    public delegate void DisplayAppointmentDialogEventHandler(object sender, DisplayAppointmentDialogEventArgs e);

    /// <summary>Asks the program for the tool tip text of the item with this id.</summary>
    public delegate string ToolTipRequest(decimal id);
    public delegate System.Drawing.Color SetupBackgroundColorHandler(object sender, string OwnerInfo, DateTime time);
}
