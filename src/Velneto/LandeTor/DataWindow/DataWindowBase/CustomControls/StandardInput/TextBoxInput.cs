using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput
{
    /// <summary>
    /// Asks for a line of text; the window's Text is the question. Cancel is offered only when
    /// ShowCancel is set.
    /// </summary>
    public class TextBoxInput : Form
    {
        public TextBox textBox1 = new TextBox();
        private readonly Button mOK = new Button();
        private readonly Button mCancel = new Button();

        public TextBoxInput()
        {
            ClientSize = new Size(320, 72);
            textBox1.Location = new Point(8, 10);
            textBox1.Width = 304;
            mOK.Text = "OK";
            mOK.DialogResult = DialogResult.OK;
            mOK.Location = new Point(156, 40);
            mCancel.Text = "Cancel";
            mCancel.DialogResult = DialogResult.Cancel;
            mCancel.Location = new Point(237, 40);
            mCancel.Visible = false;
            mCancel.Click += delegate { CancelPressed = true; };
            Controls.AddRange(new Control[] { textBox1, mOK, mCancel });
            AcceptButton = mOK;
        }

        public bool ShowCancel
        {
            get { return mCancel.Visible; }
            set
            {
                mCancel.Visible = value;
                CancelButton = value ? mCancel : null;
            }
        }

        /// <summary>True when the dialog was left with Cancel.</summary>
        public bool CancelPressed { get; private set; }

        public string GetText()
        {
            return textBox1.Text;
        }
    }
}
