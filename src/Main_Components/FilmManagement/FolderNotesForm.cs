/*
 * Shows a read-only, resizable notes box for one folder. The constructor fills the header and the
 * text from its arguments, and the dialog does nothing but close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    /// <summary>
    /// Shows the notes of a patient folder: the patient, the folder number and the folder's
    /// description line from the film management grid (locations, type, loan state).
    /// </summary>
    public class FolderNotesForm : Form
    {
        private Label lblFolder;
        private TextBox txtNotes;
        private Button btnClose;

        public FolderNotesForm(string patientID, decimal folderNumber, string description)
        {
            InitializeComponent();
            lblFolder.Text = GUIIntercept.ApplyTranslation("Patient ID:") + " " + patientID + "   "
                + GUIIntercept.ApplyTranslation("Folder:") + " " + folderNumber;
            // A null description is shown as an empty box.
            txtNotes.Text = description ?? string.Empty;
        }

        /// <summary>
        /// The single Close button is both AcceptButton and CancelButton and returns OK, so Enter,
        /// Esc and a click all close the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFolder = new Label();
            this.txtNotes = new TextBox();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.lblFolder.Location = new Point(12, 9);
            this.lblFolder.Size = new Size(360, 20);
            this.lblFolder.Name = "lblFolder";
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.Multiline = true;
            this.txtNotes.ReadOnly = true;
            this.txtNotes.ScrollBars = ScrollBars.Vertical;
            this.txtNotes.Location = new Point(12, 32);
            this.txtNotes.Size = new Size(360, 150);
            this.txtNotes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnClose.Name = "btnClose";
            this.btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            this.btnClose.Location = new Point(292, 192);
            this.btnClose.Size = new Size(80, 25);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.OK;

            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.txtNotes);
            this.Controls.Add(this.btnClose);
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(384, 228);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FolderNotesForm";
            this.Text = GUIIntercept.ApplyTranslation("Folder Notes");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
