/*
 * Shows a small fixed-size dialog that asks for a description and accepts OK only when there is
 * non-blank text. The caller sets Mode before showing it and reads GroupDescription after a
 * DialogResult of OK. Cancel closes the dialog through the button's own DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    /// <summary>
    /// Asks the description of a new mammography screening group (or batch). After OK a group's text is
    /// in GroupDescription; an empty description is not accepted.
    /// </summary>
    public class BatchNameModal : Form
    {
        public enum DescriptionMode
        {
            Group,
            Batch
        }

        private DescriptionMode mMode = DescriptionMode.Group;

        private Label lblDescription;
        private TextBox txtDescription;
        private Button btnOK;
        private Button btnCancel;

        public BatchNameModal()
        {
            InitializeComponent();
        }

        /// <summary>Whether a group or a batch is named.</summary>
        public DescriptionMode Mode
        {
            get { return mMode; }
            set { mMode = value; }
        }

        public string WindowTitle
        {
            get { return this.Text; }
            // The title is passed through the translation layer when set, so the getter returns
            // the translated text rather than the value given.
            set { this.Text = GUIIntercept.ApplyTranslation(value); }
        }

        public string GroupDescription
        {
            // Returns the trimmed text only in Group mode; in Batch mode it is always an empty
            // string, whatever was typed.
            get { return mMode == DescriptionMode.Group ? txtDescription.Text.Trim() : string.Empty; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty, and returning without setting DialogResult
            // keeps the dialog open for another try.
            if (txtDescription.Text.Trim().Length == 0)
            {
                MessageBoxCS.Show("Please enter a description.");
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            this.txtDescription = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblDescription.Text = GUIIntercept.ApplyTranslation("Description:");
            this.lblDescription.Location = new Point(12, 18);
            this.lblDescription.AutoSize = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.MaxLength = 255;
            this.txtDescription.Location = new Point(100, 15);
            this.txtDescription.Size = new Size(240, 21);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(174, 52);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(260, 52);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 88);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "BatchNameModal";
            this.Text = GUIIntercept.ApplyTranslation("Description");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
