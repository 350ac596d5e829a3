/*
 * Hosts any picker control in a 520 by 480 modal dialog with OK and Cancel; the caller reads the
 * choice from Picker after ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Controls.MultiSelect
{
    /// <summary>
    /// A dialog around a picker control, with OK and Cancel.
    /// </summary>
    public class MultiSelectForm : Form
    {
        private readonly Button mOk = new Button { DialogResult = DialogResult.OK, AutoSize = true };
        private readonly Button mCancel = new Button { DialogResult = DialogResult.Cancel, AutoSize = true };

        public MultiSelectForm(Control aPicker)
        {
            Picker = aPicker;
            Size = new Size(520, 480);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = MaximizeBox = false;
            mOk.Text = GUIIntercept.ApplyTranslation("OK");
            mCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            // In a right-to-left flow the first control added sits rightmost, so Cancel is at the
            // right edge and OK is to its left.
            buttons.Controls.AddRange(new Control[] { mCancel, mOk });
            aPicker.Dock = DockStyle.Fill;
            // The picker, forced to fill, is added before the bottom-docked buttons, so the
            // buttons take their edge first and the picker fills the rest.
            Controls.Add(aPicker);
            Controls.Add(buttons);
            // Enter presses OK and Escape presses Cancel; each button's DialogResult closes the
            // dialog with that result.
            AcceptButton = mOk;
            CancelButton = mCancel;
        }

        public Control Picker { get; private set; }
    }
}
