/*
 * Collects a patient's new primary ID and the issuers of the old and new IDs. The caller sets
 * mPatientPK, mSourcePatientID and mPatientName before the form is shown, because the Load handler
 * reads them. On Load, both combo boxes are filled with the same AssigningAuthority lookup rows
 * and preselected on the current ID's issuer, or on the first row if it is not found. OK checks
 * the input, copies the choices into the public destination fields and closes with
 * DialogResult.OK. Cancel leaves those fields at their defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Asks for the new primary ID of a patient (and the assigning authorities of the old and
    /// new ID); the ChangePatientID action sends the change to the server.
    /// </summary>
    public class ChangePatientIDDialog : Form
    {
        /// <summary>
        /// Zero means no patient record; SourceAuthorityKey then returns -1 without asking the
        /// datastore.
        /// </summary>
        public decimal mPatientPK = 0;
        public string mSourcePatientID = string.Empty;
        public string mPatientName = string.Empty;
        /// <summary>
        /// -1 means no issuer. Both key fields keep -1 until OK succeeds, and OK writes -1 again
        /// when a combo has nothing selected.
        /// </summary>
        public decimal mSourceAssigningAuthorityKey = -1;
        public string mDestinationPatientID = string.Empty;
        public decimal mDestinationAssigningAuthorityKey = -1;

        private Label lblPatient;
        private ComboBox cboSourceAuthority;
        private ComboBox cboDestinationAuthority;
        private TextBox txtDestinationID;
        private Button btnOK;
        private Button btnCancel;

        public ChangePatientIDDialog()
        {
            InitializeComponent();
            // The handler runs when the form is first shown, not here, so fields set after
            // construction are still picked up.
            Load += ChangePatientIDDialog_Load;
        }

        private void ChangePatientIDDialog_Load(object sender, EventArgs e)
        {
            lblPatient.Text = string.Format(GUIIntercept.ApplyTranslation("Patient: {0}   Current ID: {1}"), mPatientName, mSourcePatientID);
            AssigningAuthority authorities = (AssigningAuthority)RISDataStore.getInstance().getLookupTable(new AssigningAuthority().DataSetName);
            foreach (AssigningAuthority.ASSIGNING_AUTHORITYRow row in authorities.ASSIGNING_AUTHORITY.Rows)
            {
                cboSourceAuthority.Items.Add(row);
                cboDestinationAuthority.Items.Add(row);
            }
            // The current ID's authority is preselected from the patient's ID list.
            decimal sourceAuthority = SourceAuthorityKey();
            // Both combos start on the same issuer, so the user only has to type a new ID if the
            // issuer stays the same.
            foreach (AssigningAuthority.ASSIGNING_AUTHORITYRow row in authorities.ASSIGNING_AUTHORITY.Rows)
            {
                if (row.ASSIGNING_AUTHORITY_KEY == sourceAuthority)
                {
                    cboSourceAuthority.SelectedItem = row;
                    cboDestinationAuthority.SelectedItem = row;
                }
            }
            // This covers a key of -1 and a key missing from the table, so OK does not start with
            // an empty selection when rows exist.
            if (cboSourceAuthority.SelectedItem == null && cboSourceAuthority.Items.Count > 0)
            {
                cboSourceAuthority.SelectedIndex = 0;
                cboDestinationAuthority.SelectedIndex = 0;
            }
        }

        private decimal SourceAuthorityKey()
        {
            if (mPatientPK == 0)
            {
                return -1;
            }
            DataSetContainer dsc = RISDataStore.getInstance().getPatientDetails(mPatientPK);
            if (dsc == null || dsc.patientDetail == null)
            {
                return -1;
            }
            foreach (PatientDetail.PATIENT_ID_LISTRow row in dsc.patientDetail.PATIENT_ID_LIST.Rows)
            {
                // The column is looked up by name and checked for presence, so patient data
                // without it just yields -1. The first row carrying the current ID wins.
                if (row.PATIENT_ID == mSourcePatientID && row.Table.Columns.Contains("ISSUER_OF_PATIENT_ID_KEY") && !row.IsNull("ISSUER_OF_PATIENT_ID_KEY"))
                {
                    return Convert.ToDecimal(row["ISSUER_OF_PATIENT_ID_KEY"]);
                }
            }
            return -1;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string newId = txtDestinationID.Text.Trim();
            if (newId.Length == 0)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please enter the new patient ID."));
                return;
            }
            AssigningAuthority.ASSIGNING_AUTHORITYRow source = cboSourceAuthority.SelectedItem as AssigningAuthority.ASSIGNING_AUTHORITYRow;
            AssigningAuthority.ASSIGNING_AUTHORITYRow destination = cboDestinationAuthority.SelectedItem as AssigningAuthority.ASSIGNING_AUTHORITYRow;
            // The same ID under a different issuer still counts as a change. This compares row
            // references, which works because both combos hold the same row objects.
            if (newId == mSourcePatientID && source == destination)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The new patient ID is the same as the current one."));
                return;
            }
            mDestinationPatientID = newId;
            mSourceAssigningAuthorityKey = source == null ? -1 : source.ASSIGNING_AUTHORITY_KEY;
            mDestinationAssigningAuthorityKey = destination == null ? -1 : destination.ASSIGNING_AUTHORITY_KEY;
            // Setting DialogResult closes the modal dialog. The early returns above leave it
            // unset, so the dialog stays open for correction.
            DialogResult = DialogResult.OK;
        }

        private static void FormatAuthority(object sender, ListControlConvertEventArgs e)
        {
            // An issuer shows by its display name, else by its namespace.
            AssigningAuthority.ASSIGNING_AUTHORITYRow row = e.ListItem as AssigningAuthority.ASSIGNING_AUTHORITYRow;
            if (row != null)
            {
                // If both DISPLAY_NAME and NAMESPACE are null, the key itself is shown, for
                // example 12 as "12".
                e.Value = !row.IsDISPLAY_NAMENull() ? row.DISPLAY_NAME : !row.IsNAMESPACENull() ? row.NAMESPACE : row.ASSIGNING_AUTHORITY_KEY.ToString();
            }
        }

        private void InitializeComponent()
        {
            lblPatient = new Label { Location = new Point(12, 12), AutoSize = true, Name = "lblPatient" };
            Label lblSource = new Label { Text = GUIIntercept.ApplyTranslation("Current ID issuer"), Location = new Point(12, 42), AutoSize = true };
            cboSourceAuthority = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true, Location = new Point(150, 39), Width = 220, Name = "cboSourceAuthority" };
            Label lblNewId = new Label { Text = GUIIntercept.ApplyTranslation("New patient ID"), Location = new Point(12, 74), AutoSize = true };
            txtDestinationID = new TextBox { Location = new Point(150, 71), Width = 220, Name = "txtDestinationID" };
            Label lblDestination = new Label { Text = GUIIntercept.ApplyTranslation("New ID issuer"), Location = new Point(12, 106), AutoSize = true };
            cboDestinationAuthority = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true, Location = new Point(150, 103), Width = 220, Name = "cboDestinationAuthority" };
            cboSourceAuthority.Format += FormatAuthority;
            cboDestinationAuthority.Format += FormatAuthority;
            btnOK = new Button { Text = GUIIntercept.ApplyTranslation("OK"), Location = new Point(214, 140) };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(295, 140) };
            btnOK.Click += btnOK_Click;

            Text = GUIIntercept.ApplyTranslation("Change Patient ID");
            AccessibleName = "UI.Patient.ChangePatientID";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(382, 175);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblPatient, lblSource, cboSourceAuthority, lblNewId, txtDestinationID, lblDestination, cboDestinationAuthority, btnOK, btnCancel });
        }
    }
}
