/*
 * Lets the user pick a folder type for a patient in a modal dialog. The constructor stores the
 * person key, builds the controls, then binds the combo to the folder-type lookup sorted by
 * description. OK copies the chosen key into SelectedType, which the caller reads once ShowDialog
 * has returned OK.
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
    /// Asks the type of a new patient folder (PATIENT_FOLDER_TYPE rows of the PatientFolderLocation
    /// lookup). After OK, SelectedType holds the chosen PATIENT_FOLDER_TYPE_KEY.
    /// </summary>
    public class FolderTypeForm : Form
    {
        private decimal mPersonKey;
        /// <summary>
        /// Stays 0 unless OK passes its check, so it is only meaningful after DialogResult.OK.
        /// </summary>
        private decimal mSelectedType;

        private Label lblType;
        private ComboBox cmbFolderType;
        private Button btnOK;
        private Button btnCancel;

        public FolderTypeForm(decimal personKey)
        {
            mPersonKey = personKey;
            InitializeComponent();
            // Must run after InitializeComponent, which creates the combo this binds.
            LoadFolderTypes();
        }

        /// <summary>The patient (PERSON_KEY) the new folder is for.</summary>
        public decimal PersonKey
        {
            get { return mPersonKey; }
        }

        /// <summary>The chosen PATIENT_FOLDER_TYPE_KEY.</summary>
        public decimal SelectedType
        {
            get { return mSelectedType; }
        }

        private void LoadFolderTypes()
        {
            PatientFolderLocation lookup = new PatientFolderLocation();
            RISDataStore.getInstance().loadLookupTable(lookup);
            // No row filter is used, so every current folder-type row is offered, in description
            // order.
            DataView dv = new DataView(lookup.PATIENT_FOLDER_TYPE, "", lookup.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            cmbFolderType.DisplayMember = lookup.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName;
            cmbFolderType.ValueMember = lookup.PATIENT_FOLDER_TYPE.PATIENT_FOLDER_TYPE_KEYColumn.ColumnName;
            cmbFolderType.DataSource = dv;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Null when nothing is selected, for example when the lookup holds no rows.
            if (cmbFolderType.SelectedValue == null)
            {
                MessageBoxCS.Show("Please select a folder type.");
                return;
            }
            mSelectedType = Convert.ToDecimal(cmbFolderType.SelectedValue);
            // The OK button has no DialogResult of its own. The dialog therefore closes with OK
            // only after this check passes, also when Enter triggers it through AcceptButton.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblType = new Label();
            this.cmbFolderType = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblType.Text = GUIIntercept.ApplyTranslation("Folder Type:");
            this.lblType.Location = new Point(12, 18);
            this.lblType.AutoSize = true;
            this.cmbFolderType.Name = "cmbFolderType";
            this.cmbFolderType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFolderType.Location = new Point(100, 15);
            this.cmbFolderType.Size = new Size(200, 21);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(134, 52);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(220, 52);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblType);
            this.Controls.Add(this.cmbFolderType);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(314, 88);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FolderTypeForm";
            this.Text = GUIIntercept.ApplyTranslation("New Folder");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
