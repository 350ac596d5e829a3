/*
 * Shows a modal three-choice question (document with the current window, document in a new window,
 * or no) and returns it as a NewStudyDialogResult. The constructor sets the choice texts, with
 * plural wording when more than one study is involved. Show puts the message in the label, re-lays
 * out the controls around its height and shows the dialog. Only the OK and Cancel buttons set dr,
 * so closing the window any other way returns CANCEL.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
    public partial class NewStudyMessageBox : FormCS
    {
        /// <summary>
        /// Stays DialogResult.None unless OK or Cancel is clicked.
        /// </summary>
        private DialogResult dr;
        private const int PADDING = 10;

        public NewStudyMessageBox(decimal dStudiesCount)
        {
            InitializeComponent();
            if (dStudiesCount > 1)
            {
                rbYesWithCurrent.Text = GUIIntercept.ApplyTranslation("Yes, And add to the current window studies from the same group. \n Note: Studies from other groups will automaticly opened in a new window.");
                rbYesNotWithCurrent.Text = GUIIntercept.ApplyTranslation("Yes, And open all studies in new window.");
            }
            else
            {
                rbYesWithCurrent.Text = GUIIntercept.ApplyTranslation("Yes, And add the study to the current window.");
                rbYesNotWithCurrent.Text = GUIIntercept.ApplyTranslation("Yes, And open study in new window.");
            }
            rbNo.Text = GUIIntercept.ApplyTranslation("No.");
            btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.Text = @"Vue RIS";
        }

        /// <summary>
        /// Returns the widest radio button's width, or -1 if there are none; the buttons auto-size,
        /// so their widths follow their texts.
        /// </summary>
        private int GetMaxRadionButtonWidth()
        {
            int maxSize = -1;
            foreach (Control c in base.Controls)
            {
                if ((c is System.Windows.Forms.RadioButton) == false)
                {
                    continue;
                }
                if (c.Size.Width > maxSize)
                {
                    maxSize = c.Size.Width;
                }
            }
            return maxSize;
        }

        private void FixSizeAndLocation()
        {
            // Example: with the widest radio at 300 the form is 400 wide, Cancel sits at x 275
            // (400-75-50) and OK at 190 (275-75-10).
            int maxWidthRadioButton = GetMaxRadionButtonWidth() + 100;

            // Each radio button is stacked PADDING below the one above, starting from the label's
            // bottom, so a multi-line message pushes them down.
            rbYesWithCurrent.Location = new Point(rbYesWithCurrent.Location.X, lblMessage.Location.Y + lblMessage.Height + PADDING);
            rbYesNotWithCurrent.Location = new Point(rbYesNotWithCurrent.Location.X, rbYesWithCurrent.Location.Y + rbYesWithCurrent.Height + PADDING);
            rbNo.Location = new Point(rbNo.Location.X, rbYesNotWithCurrent.Location.Y + rbYesNotWithCurrent.Height + PADDING);

            btnCancel.Location = new Point(maxWidthRadioButton - btnCancel.Width - 50, rbNo.Location.Y + rbNo.Height + PADDING);
            btnOK.Location = new Point(btnCancel.Location.X - btnOK.Width - PADDING, rbNo.Location.Y + rbNo.Height + PADDING);

            this.Size = new Size(maxWidthRadioButton, btnOK.Location.Y + btnOK.Height + 50);
        }

        public NewStudyDialogResult Show(string text)
        {
            lblMessage.Text = text;

            // Must run after the label text is set, because the layout depends on the label's
            // height.
            FixSizeAndLocation();

            base.ShowDialog();
            if (dr == DialogResult.OK)
            {
                return this.ReturnResult();
            }
            else
            {
                return NewStudyDialogResult.CANCEL;
            }
        }

        private NewStudyDialogResult ReturnResult()
        {
            // If no option is checked, CANCEL is returned even after OK.
            if (rbYesWithCurrent.Checked)
            {
                return NewStudyDialogResult.DOCUMENT_WITH_CURRENT;
            }
            else if (rbYesNotWithCurrent.Checked)
            {
                return NewStudyDialogResult.DONT_DOCUMENT_WITH_CURRENT;
            }
            else if (rbNo.Checked)
            {
                return NewStudyDialogResult.NO;
            }
            else
            {
                return NewStudyDialogResult.CANCEL;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            dr = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            dr = DialogResult.Cancel;
            this.Close();
        }
    }
}
