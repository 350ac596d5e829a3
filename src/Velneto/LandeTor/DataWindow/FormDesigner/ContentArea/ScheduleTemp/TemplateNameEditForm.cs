/*
 * A small fixed-size dialog with one text box and OK and Cancel buttons. Enter presses OK and Esc
 * presses Cancel. The caller reads the public textBox1.Text after ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ScheduleTemp
{
    /// <summary>
    /// Asks for the name of a schedule template; OK is offered only for a name that is not blank.
    /// </summary>
    public class TemplateNameEditForm : Form
    {
        public TextBox textBox1 = new TextBox();
        private readonly Button mOK = new Button();

        public TemplateNameEditForm()
        {
            ClientSize = new Size(320, 72);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            textBox1.Location = new Point(8, 10);
            textBox1.Width = 304;
            mOK.Text = "OK";
            mOK.DialogResult = DialogResult.OK;
            mOK.Location = new Point(156, 40);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 40) };
            // A name made only of spaces counts as blank, because Trim runs before the length
            // test.
            textBox1.TextChanged += delegate { mOK.Enabled = textBox1.Text.Trim().Length > 0; };
            Controls.AddRange(new Control[] { textBox1, mOK, cancel });
            AcceptButton = mOK;
            CancelButton = cancel;
            // OK starts disabled, and only the TextChanged handler turns it on. A caller that
            // fills textBox1.Text after construction therefore enables OK when the text is not
            // blank.
            mOK.Enabled = false;
        }
    }
}
