using System;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    /// <summary>
    /// Creation filter of the resource availability day views (on screen and printed): the text of
    /// an appointment shows its subject (the study) and, on a second line, its Location, which
    /// holds "modality@location".
    /// </summary>
    public class CreationFilter_CustomAppointmentText : IUIElementCreationFilter
    {
        private UltraDayView mDayView;

        public CreationFilter_CustomAppointmentText(UltraDayView dayView)
        {
            mDayView = dayView;
        }

        /// <summary>The day view this filter was made for.</summary>
        public UltraDayView DayView
        {
            get { return mDayView; }
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
            if (parent == null)
            {
                return;
            }
            foreach (UIElement child in parent.ChildElements)
            {
                EditorWithTextDisplayTextUIElement textElement = child as EditorWithTextDisplayTextUIElement;
                if (textElement == null)
                {
                    continue;
                }
                Appointment appointment = textElement.SelectableItem as Appointment;
                if (appointment != null)
                {
                    textElement.Text = GetAppointmentText(appointment);
                }
            }
        }

        /// <summary>The text drawn for an appointment.</summary>
        public static string GetAppointmentText(Appointment appointment)
        {
            string text = appointment.Subject ?? string.Empty;
            if (!string.IsNullOrEmpty(appointment.Location))
            {
                text += Environment.NewLine + appointment.Location;
            }
            return text;
        }
    }
}
