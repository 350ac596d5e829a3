using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// A counter (numeric up-down) that tells each change of its count with CountChanged.
    /// </summary>
    public class CustomNumericUpDown : NumericUpDown
    {
        public event EventHandler CountChanged;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            EventHandler handlers = CountChanged;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }
    }
}
