/*
 * Lets the user pick a new location for a patient's folders. The constructor loads the location
 * lookup into a dataset the form keeps, binds the combo to the active rows plus the current
 * location, and preselects the current one. OK looks up the chosen key in that same dataset and
 * exposes the row as SelectedLocation. That property stays null unless OK succeeds.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    /// <summary>
    /// Asks the location folders are moved to. It opens on the folders' current location and
    /// lists the active locations of the PatientFolderLocation lookup; after OK, SelectedLocation
    /// is the chosen row.
    /// </summary>
    public class RelocateForm : Form
    {
        /// <summary>
        /// Kept for the form's lifetime because btnOK looks up the chosen row here, so the returned
        /// row belongs to this dataset.
        /// </summary>
        private PatientFolderLocation mLocations = new PatientFolderLocation();
        private PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow mSelectedLocation;

        private Label lblLocation;
        private ComboBox cmbLocation;
        private Button btnOK;
        private Button btnCancel;

        public RelocateForm(decimal currentLocationKey)
        {
            InitializeComponent();
            RISDataStore.getInstance().loadLookupTable(mLocations);
            PatientFolderLocation.PATIENT_FOLDER_LOCATIONDataTable table = mLocations.PATIENT_FOLDER_LOCATION;
            // The current location is added by key even when it is inactive, so the preselection
            // below can find it. Example: an inactive current location with key 7 is still listed,
            // and it is the only inactive row offered.
            string filter = "(" + table.ACTIVEColumn.ColumnName + " IS NULL OR " + table.ACTIVEColumn.ColumnName + " = 'Y') OR "
                + table.PATIENT_FOLDER_LOCATION_KEYColumn.ColumnName + " = " + currentLocationKey;
            DataView dv = new DataView(table, filter, table.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            cmbLocation.DisplayMember = table.DESCRIPTIONColumn.ColumnName;
            cmbLocation.ValueMember = table.PATIENT_FOLDER_LOCATION_KEYColumn.ColumnName;
            cmbLocation.DataSource = dv;
            cmbLocation.SelectedValue = currentLocationKey;
        }

        /// <summary>The chosen location.</summary>
        public PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow SelectedLocation
        {
            get { return mSelectedLocation; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cmbLocation.SelectedValue == null)
            {
                MessageBoxCS.Show("Please select a location.");
                return;
            }
            mSelectedLocation = mLocations.PATIENT_FOLDER_LOCATION.FindByPATIENT_FOLDER_LOCATION_KEY(Convert.ToDecimal(cmbLocation.SelectedValue));
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblLocation = new Label();
            this.cmbLocation = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblLocation.Text = GUIIntercept.ApplyTranslation("Location:");
            this.lblLocation.Location = new Point(12, 18);
            this.lblLocation.AutoSize = true;
            this.cmbLocation.Name = "cmbLocation";
            this.cmbLocation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLocation.Location = new Point(100, 15);
            this.cmbLocation.Size = new Size(220, 21);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(154, 52);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(240, 52);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.cmbLocation);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(334, 88);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "RelocateForm";
            this.Text = GUIIntercept.ApplyTranslation("Relocate Folder");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
