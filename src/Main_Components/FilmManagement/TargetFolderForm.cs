/*
 * Shows a modal picker of a patient's film folders so exams can be moved into one of them. The
 * constructor fills the list from the folder dataset, sorted by folder number, skips the excluded
 * key and folder number 0, and preselects the first entry. The OK button, the Enter key and a
 * double-click all run btnOK_Click, which copies the chosen key into retFolderKey and closes with
 * OK. Cancel leaves retFolderKey at 0.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    /// <summary>
    /// Asks the folder exams are moved to: the patient's film folders by number, except the excluded one.
    /// After OK, retFolderKey is the chosen PATIENT_FOLDER_KEY (0 when none).
    /// </summary>
    public class TargetFolderForm : Form
    {
        /// <summary>The chosen folder (PATIENT_FOLDER_KEY), 0 until OK.</summary>
        public decimal retFolderKey;

        private Label lblFolder;
        private ListBox lstFolders;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// List entry that pairs a folder key with its display text. The ListBox shows ToString, so
        /// Text is what the user sees, e.g. "Folder 3".
        /// </summary>
        private class FolderItem
        {
            public decimal Key;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <param name="folderDS">The patient's folders.</param>
        /// <param name="excludedFolderKey">A folder not offered (0 offers all).</param>
        public TargetFolderForm(PatientFolderDetail folderDS, decimal excludedFolderKey)
        {
            InitializeComponent();
            // With no dataset the list stays empty, so OK only shows the select-a-folder message.
            if (folderDS == null)
            {
                return;
            }
            // The empty filter selects every row, and the sort argument orders them by
            // FOLDER_NUMBER ascending.
            DataRow[] rows = folderDS.PATIENT_FOLDER.Select("", folderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName);
            foreach (PatientFolderDetail.PATIENT_FOLDERRow row in rows)
            {
                // the digital (PACS) folder, number 0, takes no films
                if (row.PATIENT_FOLDER_KEY == excludedFolderKey || (!row.IsFOLDER_NUMBERNull() && row.FOLDER_NUMBER == 0))
                {
                    continue;
                }
                FolderItem item = new FolderItem();
                item.Key = row.PATIENT_FOLDER_KEY;
                item.Text = GUIIntercept.ApplyTranslation("Folder") + " " + row.FOLDER_NUMBER;
                lstFolders.Items.Add(item);
            }
            // Preselecting the first folder lets Enter accept at once. With nothing left to offer,
            // SelectedItem stays null.
            if (lstFolders.Items.Count > 0)
            {
                lstFolders.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            FolderItem item = lstFolders.SelectedItem as FolderItem;
            if (item == null)
            {
                MessageBoxCS.Show("Please select a folder.");
                return;
            }
            retFolderKey = item.Key;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblFolder = new Label();
            this.lstFolders = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblFolder.Text = GUIIntercept.ApplyTranslation("Move the exams to folder:");
            this.lblFolder.Location = new Point(12, 9);
            this.lblFolder.AutoSize = true;
            this.lstFolders.Name = "lstFolders";
            this.lstFolders.Location = new Point(12, 30);
            this.lstFolders.Size = new Size(250, 150);
            this.lstFolders.DoubleClick += new EventHandler(btnOK_Click);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(96, 190);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(182, 190);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.lstFolders);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(274, 226);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "TargetFolderForm";
            this.Text = GUIIntercept.ApplyTranslation("Target Folder");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
