// Part of the Infragistics stand-in: the load states an appointment can carry (Appointment.ErrorLevel); the program's AppointmentManager names them as its own.
namespace Infragistics.Win.UltraWinSchedule
{
    public class AppointmentErrorLevels
    {
        protected AppointmentErrorLevels()
        {
        }

        /// <summary>What went wrong when a study was loaded as an appointment.</summary>
        public enum OnLoadAppErrorLevel
        {
            OK,
            SPSCodeNotFound,
            ModalityNotFound
        }
    }
}
