using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// A date picker whose date may be left out: with CheckedEnabled it carries a check box, and
    /// while that is cleared its Text is empty. It takes BackDisabledColor when disabled.
    /// </summary>
    public class DateTimeSlicker : DateTimePicker
    {
        private Color mEnabledBackColor = SystemColors.Window;

        public DateTimeSlicker()
        {
            BackDisabledColor = SystemColors.Control;
            CalendarFont = new Font(Font.FontFamily, 8f);
        }

        public Color BackDisabledColor { get; set; }

        public Color FontColor
        {
            get { return ForeColor; }
            set { ForeColor = value; CalendarForeColor = value; }
        }

        public bool CheckedEnabled
        {
            get { return ShowCheckBox; }
            set { ShowCheckBox = value; }
        }

        public override string Text
        {
            get { return ShowCheckBox && !Checked ? string.Empty : base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Mono draws the drop-down calendar's days only where a line of its font fits a day's cell, as 8 pt
        /// does, and gives the calendar the picker's font at each font change (a screen's font reaches it so).
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            CalendarFont = new Font(Font.FontFamily, 8f);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!Enabled)
            {
                mEnabledBackColor = BackColor;
            }
            BackColor = Enabled ? mEnabledBackColor : BackDisabledColor;
            base.OnEnabledChanged(e);
        }
    }
}
