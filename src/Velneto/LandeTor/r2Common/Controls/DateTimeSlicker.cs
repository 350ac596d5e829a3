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
