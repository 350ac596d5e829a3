/*
 * Builds a small modal input dialog in code, with a label, a masked text box, OK and Cancel
 * buttons and a hidden temporary-ID button. The caller sets the mask, may make ubtnGenTempID
 * visible, shows the dialog and reads Value after an OK result. Enter and Escape act as OK and
 * Cancel through AcceptButton and CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput
{
    /// <summary>
    /// Asks for one value through a masked text box. The temporary-ID button (hidden unless the
    /// caller shows it) fills in a generated temporary ID and closes the dialog with OK.
    /// </summary>
    public class SimpleInput : Form
    {
        public MaskedTextBox txtInput = new MaskedTextBox();
        public Button ubtnGenTempID = new Button();
        private readonly Label mLabel = new Label();
        private readonly Button mOK = new Button();
        private readonly Button mCancel = new Button();

        public SimpleInput(string aLabel, string aTitle, string aMask, char aPromptChar)
        {
            Text = aTitle;
            ClientSize = new Size(300, 80);
            StartPosition = FormStartPosition.CenterParent;
            mLabel.Text = aLabel;
            mLabel.Location = new Point(8, 12);
            mLabel.AutoSize = true;
            txtInput.Location = new Point(90, 9);
            txtInput.Width = 120;
            txtInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // With a null or empty mask the box takes plain text and the prompt character is not
            // used.
            if (!string.IsNullOrEmpty(aMask))
            {
                txtInput.Mask = aMask;
                txtInput.PromptChar = aPromptChar;
            }
            ubtnGenTempID.Name = "ubtnGenTempID";
            ubtnGenTempID.Text = "&Tmp ID";
            ubtnGenTempID.Location = new Point(216, 8);
            ubtnGenTempID.Size = new Size(75, 23);
            ubtnGenTempID.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ubtnGenTempID.Visible = false;
            ubtnGenTempID.Click += delegate
            {
                // The mask is cleared first so the generated text is kept as it is rather than
                // fitted into the mask's positions.
                txtInput.Mask = "";
                // The ID is "T" followed by twelve digits from the local clock: two-digit year,
                // month, day, hour, minute and second.
                txtInput.Text = "T" + DateTime.Now.ToString("yyMMddHHmmss");
                // Setting DialogResult closes the modal dialog with OK, so the caller receives the
                // ID without pressing OK.
                DialogResult = DialogResult.OK;
            };
            mOK.Text = "OK";
            mOK.DialogResult = DialogResult.OK;
            mOK.Location = new Point(134, 46);
            mCancel.Text = "Cancel";
            mCancel.DialogResult = DialogResult.Cancel;
            mCancel.Location = new Point(216, 46);
            mOK.Anchor = mCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { mLabel, txtInput, ubtnGenTempID, mOK, mCancel });
            AcceptButton = mOK;
            CancelButton = mCancel;
            // Focus moves to the box once the form is shown, so the user can type at once.
            Shown += delegate { txtInput.Focus(); };
        }

        /// <summary>
        /// The value entered, without the mask's prompt characters.
        /// </summary>
        public string Value
        {
            get
            {
                // With a full mask or no mask the text is only trimmed; a partly filled mask first
                // has any prompt characters removed.
                return txtInput.MaskFull || txtInput.Mask == "" ? txtInput.Text.Trim() : txtInput.Text.Replace(txtInput.PromptChar.ToString(), "").Trim();
            }
            // Null is stored as an empty string.
            set { txtInput.Text = value ?? ""; }
        }
    }
}
