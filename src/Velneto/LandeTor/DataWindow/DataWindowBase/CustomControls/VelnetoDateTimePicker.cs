using System;
using Infragistics.Win.UltraWinEditors;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// The date (and time) editor of DataWindows and forms; an empty value is null.
    /// </summary>
    public class VelnetoDateTimePicker : UltraDateTimeEditor
    {
        public VelnetoDateTimePicker()
        {
            Value = null;
        }

        /// <summary>
        /// Shows the time as well as the date.
        /// </summary>
        public bool ShowTime
        {
            get { return MaskInput != null && MaskInput.Contains("{time}"); }
            set { MaskInput = value ? "{date} {time}" : "{date}"; }
        }
    }
}
