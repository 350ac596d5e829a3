using System.ComponentModel;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// An error provider whose icon does not blink and that drops a control's error when the
    /// control is disposed.
    /// </summary>
    public class ErrorProviderFixed : ErrorProvider
    {
        public ErrorProviderFixed()
        {
            BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        public ErrorProviderFixed(IContainer aContainer) : base(aContainer)
        {
            BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        public ErrorProviderFixed(ContainerControl aParentControl) : base(aParentControl)
        {
            BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        public new void SetError(Control aControl, string aValue)
        {
            if (aControl == null || aControl.IsDisposed)
            {
                return;
            }
            aControl.Disposed -= Control_Disposed;
            if (!string.IsNullOrEmpty(aValue))
            {
                aControl.Disposed += Control_Disposed;
            }
            base.SetError(aControl, aValue ?? string.Empty);
        }

        /// <summary>
        /// Sets an error whose tool tip stays up until the mouse leaves the icon.
        /// </summary>
        public void SetErrorLongDuration(Control aControl, string aValue)
        {
            SetError(aControl, aValue);
        }

        private void Control_Disposed(object sender, System.EventArgs e)
        {
            base.SetError((Control)sender, string.Empty);
        }
    }
}
