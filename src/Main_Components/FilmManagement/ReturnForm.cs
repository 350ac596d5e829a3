/*
 * Asks when loaned items came back and, optionally, where folders go. The constructor hides the
 * location row. SetLocationDropDown, called before the dialog is shown, loads the lookup, binds
 * the combo and shows it. On OK, the combo's visibility decides whether a location is required and
 * looked up, and the picked date and time are copied into ReturnDate.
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
    /// Asks the return date of loaned folders or exams. When folders are returned, the caller calls
    /// SetLocationDropDown so the dialog also asks the location they go back to (LocationRow).
    /// </summary>
    public class ReturnForm : Form
    {
        private PatientFolderLocation mLocations;
        private PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow mLocationRow;
        /// <summary>
        /// Holds the time the form was built until OK copies the picker's value, so after Cancel
        /// ReturnDate is not the user's choice.
        /// </summary>
        private DateTime mReturnDate = DateTime.Now;

        private Label lblMessage;
        private Label lblReturnDate;
        private DateTimePicker dtpReturnDate;
        private Label lblLocation;
        private ComboBox cmbLocation;
        private Button btnOK;
        private Button btnCancel;

        /// <param name="message">Text shown at the top of the dialog (may be empty).</param>
        public ReturnForm(string message)
        {
            InitializeComponent();
            // Null is shown as empty, and the text goes through translation like the fixed
            // captions.
            lblMessage.Text = GUIIntercept.ApplyTranslation(message ?? string.Empty);
            dtpReturnDate.Value = DateTime.Now;
            lblLocation.Visible = false;
            cmbLocation.Visible = false;
        }

        public DateTime ReturnDate
        {
            get { return mReturnDate; }
        }

        /// <summary>The location chosen for the returned folders (null when no location was asked).</summary>
        public PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow LocationRow
        {
            get { return mLocationRow; }
        }

        /// <summary>Shows the location drop-down with the active locations, the given one selected.</summary>
        public void SetLocationDropDown(PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow defaultLocation)
        {
            mLocations = new PatientFolderLocation();
            RISDataStore.getInstance().loadLookupTable(mLocations);
            PatientFolderLocation.PATIENT_FOLDER_LOCATIONDataTable table = mLocations.PATIENT_FOLDER_LOCATION;
            // Example: with a default location of key 4, the filter also admits row 4, so an
            // inactive default still shows and can be preselected. Without a default, only active
            // rows appear.
            string filter = table.ACTIVEColumn.ColumnName + " IS NULL OR " + table.ACTIVEColumn.ColumnName + " = 'Y'";
            if (defaultLocation != null)
            {
                filter += " OR " + table.PATIENT_FOLDER_LOCATION_KEYColumn.ColumnName + " = " + defaultLocation.PATIENT_FOLDER_LOCATION_KEY;
            }
            cmbLocation.DisplayMember = table.DESCRIPTIONColumn.ColumnName;
            cmbLocation.ValueMember = table.PATIENT_FOLDER_LOCATION_KEYColumn.ColumnName;
            cmbLocation.DataSource = new DataView(table, filter, table.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            if (defaultLocation != null)
            {
                cmbLocation.SelectedValue = defaultLocation.PATIENT_FOLDER_LOCATION_KEY;
            }
            lblLocation.Visible = true;
            cmbLocation.Visible = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only SetLocationDropDown makes the combo visible, and it also fills mLocations, so
            // the lookup below never runs on a null dataset.
            if (cmbLocation.Visible)
            {
                if (cmbLocation.SelectedValue == null)
                {
                    MessageBoxCS.Show("Please select a location.");
                    return;
                }
                mLocationRow = mLocations.PATIENT_FOLDER_LOCATION.FindByPATIENT_FOLDER_LOCATION_KEY(Convert.ToDecimal(cmbLocation.SelectedValue));
            }
            // The full value is taken, not just the date, because the custom format lets the user
            // set hours and minutes.
            mReturnDate = dtpReturnDate.Value;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.lblReturnDate = new Label();
            this.dtpReturnDate = new DateTimePicker();
            this.lblLocation = new Label();
            this.cmbLocation = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblMessage.Location = new Point(12, 9);
            this.lblMessage.Size = new Size(310, 20);
            this.lblMessage.Name = "lblMessage";

            this.lblReturnDate.Text = GUIIntercept.ApplyTranslation("Return Date:");
            this.lblReturnDate.Location = new Point(12, 38);
            this.lblReturnDate.AutoSize = true;
            this.dtpReturnDate.Name = "dtpReturnDate";
            this.dtpReturnDate.Format = DateTimePickerFormat.Custom;
            this.dtpReturnDate.CustomFormat = "MM/dd/yyyy HH:mm";
            // Mono draws the drop-down calendar's days only where a line of its font fits a day's cell, as 8 pt does.
            this.dtpReturnDate.CalendarFont = new Font(this.Font.FontFamily, 8f);
            this.dtpReturnDate.Location = new Point(100, 35);
            this.dtpReturnDate.Size = new Size(220, 21);

            this.lblLocation.Text = GUIIntercept.ApplyTranslation("Location:");
            this.lblLocation.Location = new Point(12, 68);
            this.lblLocation.AutoSize = true;
            this.cmbLocation.Name = "cmbLocation";
            this.cmbLocation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLocation.Location = new Point(100, 65);
            this.cmbLocation.Size = new Size(220, 21);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(154, 100);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(240, 100);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblReturnDate);
            this.Controls.Add(this.dtpReturnDate);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.cmbLocation);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(334, 136);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ReturnForm";
            this.Text = GUIIntercept.ApplyTranslation("Return");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
