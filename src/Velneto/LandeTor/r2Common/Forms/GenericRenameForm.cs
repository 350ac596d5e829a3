/*
 * Asks for a new name in an auto-sized dialog: a translated label beside a text box prefilled with
 * the current name, and OK and Cancel below. OK is enabled only while the trimmed text is not
 * empty, re-checked on every text change, and SelectedText returns the trimmed text.
 */
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Forms
{
    /// <summary>
    /// Asks for a new name: a labelled text box holding the current one. OK is possible only
    /// with a name that is not blank; SelectedText is the name entered.
    /// </summary>
    public class GenericRenameForm : Form
    {
        private readonly TextBox mText = new TextBox { Width = 260 };
        private readonly Button mOk = new Button { DialogResult = DialogResult.OK, AutoSize = true };

        public GenericRenameForm(string aLabel, string aCurrentText)
        {
            Text = GUIIntercept.ApplyTranslation("Rename");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            AutoSize = true;
            // The form grows or shrinks to fit the layout.
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(8);
            // A null current name starts the box empty.
            mText.Text = aCurrentText ?? string.Empty;
            mOk.Text = GUIIntercept.ApplyTranslation("OK");
            Button cancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, AutoSize = true };
            TableLayoutPanel layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            // The label text is translated before display.
            layout.Controls.Add(new Label { Text = GUIIntercept.ApplyTranslation(aLabel), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(mText, 1, 0);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { cancel, mOk });
            layout.Controls.Add(buttons, 0, 1);
            // The button row spans both columns, beneath the label and the box.
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            AcceptButton = mOk;
            CancelButton = cancel;
            mText.TextChanged += (s, e) => mOk.Enabled = mText.Text.Trim().Length > 0;
            // The starting state is set by hand because the text was filled in before the handler
            // was attached.
            mOk.Enabled = mText.Text.Trim().Length > 0;
        }

        public string SelectedText
        {
            // Surrounding blanks are dropped: " Ward 2 " gives "Ward 2".
            get { return mText.Text.Trim(); }
        }
    }
}
