/*
 * Collects who a patient's folders or exams are lent to, when they are due back and any comments,
 * and turns that into a new LOAN row. The constructor fills the header, sets the due date two
 * weeks ahead and loads the resource list. OK validates, adds the row to a copy of the given
 * PatientFolderDetail and exposes it twice: alone in LoanData, and inside the copy through DSC.
 * Both properties stay null unless OK succeeds.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    /// <summary>
    /// Asks the details of a loan of folders and/or exams of one patient: the resource they are lent
    /// to, the expected return date and comments. After OK:
    /// LoanData holds the new LOAN row (on loan, lent now by the signed-in user), ready for
    /// loanFolder/loanExam; DSC.patientFolderDetail is a copy of the patient's folders whose LOAN
    /// table also holds that row.
    /// </summary>
    public class LoanForm : Form
    {
        private PatientFolderDetail mFolderDS;
        private string mPatientID;
        private decimal mFolderNumber;
        private bool mLoanFolders;
        private LoanDetail mLoanData;
        private DataSetContainer mDSC;

        private Label lblPatient;
        private Label lblResource;
        private ComboBox cmbResource;
        private Label lblExpectedReturn;
        private DateTimePicker dtpExpectedReturn;
        private Label lblComments;
        private TextBox txtComments;
        private Button btnOK;
        private Button btnCancel;

        /// <param name="folderDS">The patient's folders, exams and loans.</param>
        /// <param name="patientID">Shown in the dialog.</param>
        /// <param name="folderNumber">The folder number of the first selected item.</param>
        /// <param name="loanFolders">True when whole folders are part of the loan.</param>
        public LoanForm(PatientFolderDetail folderDS, string patientID, decimal folderNumber, bool loanFolders)
        {
            mFolderDS = folderDS;
            mPatientID = patientID;
            mFolderNumber = folderNumber;
            mLoanFolders = loanFolders;
            InitializeComponent();
            lblPatient.Text = GUIIntercept.ApplyTranslation("Patient ID:") + " " + patientID + "   "
                + GUIIntercept.ApplyTranslation(loanFolders ? "Folder:" : "Exams of folder:") + " " + folderNumber;
            // Example: opened on the 3rd, the picker proposes the 17th.
            dtpExpectedReturn.Value = DateTime.Today.AddDays(14);
            LoadResources();
        }

        /// <summary>The loan to store (one LOAN row).</summary>
        public LoanDetail LoanData
        {
            get { return mLoanData; }
        }

        /// <summary>The container whose patientFolderDetail holds the patient's folders and the new loan row.</summary>
        public DataSetContainer DSC
        {
            get { return mDSC; }
        }

        private void LoadResources()
        {
            // A separate two-column table (KEY, NAME) backs the combo so each entry can show a
            // composed name.
            DataTable resources = new DataTable();
            resources.Columns.Add("KEY", typeof(decimal));
            resources.Columns.Add("NAME", typeof(string));
            PersonResource dsPersonResource = RISDataStore.getInstance().getLookupTable(new PersonResource().DataSetName) as PersonResource;
            if (dsPersonResource != null)
            {
                foreach (PersonResource.RESOURCE_IDRow row in dsPersonResource.RESOURCE_ID.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    // Each entry is the resource ID. When the PERSON row is found, " - " and the
                    // person's name follow.
                    string name = row.IsRESOURCE_IDNull() ? string.Empty : row.RESOURCE_ID;
                    PersonResource.PERSONRow person = dsPersonResource.PERSON.FindByPERSON_KEY(row.PERSON_KEY);
                    if (person != null)
                    {
                        string last = person.IsLAST_NAMENull() ? string.Empty : person.LAST_NAME;
                        string first = person.IsFIRST_NAMENull() ? string.Empty : person.FIRST_NAME;
                        // Trimming commas and spaces removes the separator when a name part is
                        // empty. A last name "L" with no first name gives "L, ", then "L", so the
                        // entry reads "R1 - L". With both parts empty, only "R1 - " remains.
                        name += " - " + (last + ", " + first).Trim(',', ' ');
                    }
                    resources.Rows.Add(row.RESOURCE_ID_KEY, name);
                }
            }
            resources.DefaultView.Sort = "NAME";
            cmbResource.DisplayMember = "NAME";
            cmbResource.ValueMember = "KEY";
            cmbResource.DataSource = resources.DefaultView;
            // Binding a data source selects the first entry. Clearing the selection makes the user
            // choose, and SelectedValue stays null until they do.
            cmbResource.SelectedIndex = -1;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cmbResource.SelectedValue == null)
            {
                MessageBoxCS.Show("Please select who the items are loaned to.");
                return;
            }
            // Only dates are compared, so today is accepted whatever the time of day.
            if (dtpExpectedReturn.Value.Date < DateTime.Today)
            {
                MessageBoxCS.Show("The expected return date cannot be in the past.");
                return;
            }

            // Works on a copy, so the caller's dataset is unchanged if the user cancels. Without a
            // dataset an empty one is used, and DSC then holds only the loan.
            PatientFolderDetail folders = mFolderDS != null ? (PatientFolderDetail)mFolderDS.Copy() : new PatientFolderDetail();
            PatientFolderDetail.LOANRow loanRow = folders.LOAN.NewLOANRow();
            loanRow.LOAN_KEY = -1;
            // LOAN_DATE is the moment OK is pressed, time included. The expected return is stored
            // as a date only.
            loanRow.LOAN_DATE = DateTime.Now;
            loanRow.EXPECTED_RETURN_DATE = dtpExpectedReturn.Value.Date;
            loanRow.LOAN_TO_RESOURCE_ID_KEY = Convert.ToDecimal(cmbResource.SelectedValue);
            loanRow.LOAN_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
            loanRow.LOAN_STATUS_KEY = GUIConfiguration.getInstance().FilmLoanOnLoan;
            loanRow.COMMENTS = txtComments.Text;
            folders.LOAN.AddLOANRow(loanRow);

            // the loan sent to the server holds only the new row
            DataTable newLoan = folders.LOAN.Clone();
            // ImportRow keeps the row's Added state, so the merged LoanDetail holds it as a
            // pending insert.
            newLoan.ImportRow(loanRow);
            mLoanData = new LoanDetail();
            mLoanData.Merge(newLoan);

            mDSC = new DataSetContainer();
            mDSC.patientFolderDetail = folders;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblPatient = new Label();
            this.lblResource = new Label();
            this.cmbResource = new ComboBox();
            this.lblExpectedReturn = new Label();
            this.dtpExpectedReturn = new DateTimePicker();
            this.lblComments = new Label();
            this.txtComments = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblPatient.Location = new Point(12, 9);
            this.lblPatient.Size = new Size(330, 20);
            this.lblPatient.Name = "lblPatient";

            this.lblResource.Text = GUIIntercept.ApplyTranslation("Loan To:");
            this.lblResource.Location = new Point(12, 38);
            this.lblResource.AutoSize = true;
            this.cmbResource.Name = "cmbResource";
            this.cmbResource.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbResource.Location = new Point(120, 35);
            this.cmbResource.Size = new Size(222, 21);

            this.lblExpectedReturn.Text = GUIIntercept.ApplyTranslation("Expected Return:");
            this.lblExpectedReturn.Location = new Point(12, 68);
            this.lblExpectedReturn.AutoSize = true;
            this.dtpExpectedReturn.Name = "dtpExpectedReturn";
            this.dtpExpectedReturn.Format = DateTimePickerFormat.Short;
            // Mono draws the drop-down calendar's days only where a line of its font fits a day's cell, as 8 pt does.
            this.dtpExpectedReturn.CalendarFont = new Font(this.Font.FontFamily, 8f);
            this.dtpExpectedReturn.Location = new Point(120, 65);
            this.dtpExpectedReturn.Size = new Size(120, 21);

            this.lblComments.Text = GUIIntercept.ApplyTranslation("Comments:");
            this.lblComments.Location = new Point(12, 98);
            this.lblComments.AutoSize = true;
            this.txtComments.Name = "txtComments";
            this.txtComments.Multiline = true;
            this.txtComments.MaxLength = 255;
            this.txtComments.Location = new Point(120, 95);
            this.txtComments.Size = new Size(222, 60);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(176, 168);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(262, 168);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblPatient);
            this.Controls.Add(this.lblResource);
            this.Controls.Add(this.cmbResource);
            this.Controls.Add(this.lblExpectedReturn);
            this.Controls.Add(this.dtpExpectedReturn);
            this.Controls.Add(this.lblComments);
            this.Controls.Add(this.txtComments);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 204);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "LoanForm";
            this.Text = GUIIntercept.ApplyTranslation("Loan");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
