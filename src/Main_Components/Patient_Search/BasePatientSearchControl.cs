/*
 * Collects patient criteria from four text boxes, builds them into a one-row dataset and hands a
 * copy to a search engine. The engine's SearchReturned and SearchExceptioned events then fill the
 * grid, the paging state and the summary line. mCriteria, mResults, mPage and mPageCount are
 * shared between the button handlers and the engine callbacks. UpdateButtons must run after any of
 * them change so that Select and the paging arrows stay in step. A chosen row is turned into
 * patient details by the engine and raised as PatientSelected. New Patient raises
 * NewPatientSelected and keeps the current criteria in DSToNewOrder.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Patient_Search
{
    /// <summary>
    /// The patient search panel: criteria (last name, first name, patient ID, birth date; '*'
    /// as a wildcard), a result list with paging, and Select / New Patient / Cancel. The search
    /// itself runs through the internal search engine (the server's patient list).
    /// </summary>
    public class BasePatientSearchControl : UserControl, IPatientSearchControl
    {
        public const string CriteriaTableName = "SITE_PATIENT_LIST";

        public event DataSetContainerDelegate PatientSelected;
        public event EventHandler CancelClicked;
        public event DataSetContainerDelegate NewPatientSelected;

        public Button btnSearch;
        private Button btnSelect;
        private Button btnNewPatient;
        private Button btnCancel;
        private Button btnPrevious;
        private Button btnNext;
        private Button btnClear;
        private TextBox txtLastName;
        private TextBox txtFirstName;
        private TextBox txtPatientID;
        private TextBox txtBirthDate;
        private DataGridView grdResults;
        private Label lblSummary;

        private BasePatientSearchEngine mEngine = new InternalPatientSearchEngine();
        /// <summary>
        /// Criteria of the last accepted search or New Patient click; null until then, which also
        /// blocks the paging buttons.
        /// </summary>
        private DataSet mCriteria = null;
        /// <summary>
        /// The table shown in the grid, or null when there are no results.
        /// </summary>
        private DataTable mResults = null;
        /// <summary>
        /// Current page (1-based) and page count as reported by the last result; both are kept at
        /// least 1.
        /// </summary>
        private int mPage = 1;
        private int mPageCount = 1;

        public BasePatientSearchControl()
        {
            InitializeComponent();
            mEngine.SearchReturned += Engine_SearchReturned;
            mEngine.SearchExceptioned += Engine_SearchExceptioned;
        }

        #region Properties

        /// <summary>Shows the Cancel button.</summary>
        public bool CancelButton
        {
            get { return btnCancel.Visible; }
            set { btnCancel.Visible = value; }
        }

        /// <summary>Shows the New Patient button.</summary>
        public bool NewPatientButton
        {
            get { return btnNewPatient.Visible; }
            set { btnNewPatient.Visible = value; }
        }

        /// <summary>
        /// Whether the host accepts a selected person that is not yet a patient (it then adds
        /// the patient itself).
        /// </summary>
        public bool AllowPersonAsPatient { get; set; }

        /// <summary>
        /// The criteria of the last search (table SITE_PATIENT_LIST: LAST_NAME, FIRST_NAME,
        /// PATIENT_ID, BIRTH_DATE), which a new patient or order starts from.
        /// </summary>
        public DataSet DSToNewOrder
        {
            get { return mCriteria; }
        }

        #endregion

        #region IPatientSearchControl

        /// <summary>
        /// Puts aValue into the criterion named by aFieldname (a column name such as LAST_NAME or
        /// PATIENT_ID) and searches when it is not empty.
        /// </summary>
        public void Search(string aFieldname, string aValue)
        {
            TextBox box = CriterionBox(aFieldname);
            // Only the named box changes; the other boxes keep their text, so their criteria join
            // the search.
            box.Text = aValue ?? string.Empty;
            // An empty or null value just clears the box and does not search.
            if (!string.IsNullOrEmpty(aValue))
            {
                RunSearch(1);
            }
        }

        public void ClearResults()
        {
            // Page state goes back to 1 of 1, so UpdateButtons disables both arrows as well as
            // Select.
            mResults = null;
            grdResults.DataSource = null;
            lblSummary.Text = string.Empty;
            mPage = 1;
            mPageCount = 1;
            UpdateButtons();
        }

        public void ClearSearchCriteria()
        {
            txtLastName.Text = string.Empty;
            txtFirstName.Text = string.Empty;
            txtPatientID.Text = string.Empty;
            txtBirthDate.Text = string.Empty;
        }

        #endregion

        /// <summary>
        /// Stops a running search when the hosting form closes.
        /// </summary>
        public void BasePatientSearchControl_FormClosed(object sender, EventArgs e)
        {
            // Meant to be attached to the host form's closing event; only a search still in
            // progress is cancelled.
            if (mEngine.IsSearching)
            {
                mEngine.CancelSearch();
            }
        }

        #region Searching

        private TextBox CriterionBox(string aFieldname)
        {
            // The name is matched case-insensitively. MRN is an alias for the patient ID box, and
            // any other name, including null, falls back to the last name box.
            switch ((aFieldname ?? string.Empty).ToUpper())
            {
                case "FIRST_NAME":
                    return txtFirstName;
                case "PATIENT_ID":
                case "MRN":
                    return txtPatientID;
                case "BIRTH_DATE":
                    return txtBirthDate;
                default:
                    return txtLastName;
            }
        }

        private DataSet BuildCriteria()
        {
            DataSet criteria = new DataSet("PatientSearch");
            DataTable table = criteria.Tables.Add(CriteriaTableName);
            table.Columns.Add("LAST_NAME", typeof(string));
            table.Columns.Add("FIRST_NAME", typeof(string));
            table.Columns.Add("PATIENT_ID", typeof(string));
            table.Columns.Add("BIRTH_DATE", typeof(DateTime));
            DataRow row = table.NewRow();
            row["LAST_NAME"] = txtLastName.Text.Trim();
            row["FIRST_NAME"] = txtFirstName.Text.Trim();
            row["PATIENT_ID"] = txtPatientID.Text.Trim();
            DateTime birth;
            // Birth date uses the current culture's date formats. Text that does not parse leaves
            // BIRTH_DATE as DBNull, so an unreadable date is simply no criterion.
            if (DateTime.TryParse(txtBirthDate.Text.Trim(), out birth))
            {
                row["BIRTH_DATE"] = birth.Date;
            }
            table.Rows.Add(row);
            return criteria;
        }

        /// <summary>
        /// Each call rebuilds the criteria from the text boxes as they are now, so the paging
        /// arrows search with whatever the boxes hold at click time rather than with mCriteria.
        /// </summary>
        private void RunSearch(int aPage)
        {
            DataSet criteria = BuildCriteria();
            DataRow row = criteria.Tables[0].Rows[0];
            // An all-empty search is refused before it reaches the engine, and mCriteria keeps the
            // previous search.
            if (row["LAST_NAME"].ToString() == string.Empty && row["FIRST_NAME"].ToString() == string.Empty &&
                row["PATIENT_ID"].ToString() == string.Empty && row.IsNull("BIRTH_DATE"))
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please enter at least one search criterion."));
                return;
            }
            // Stored before the engine runs, so DSToNewOrder and the paging buttons refer to this
            // search even if it fails.
            mCriteria = criteria;
            Cursor = Cursors.WaitCursor;
            try
            {
                // The engine rewrites the criteria it is given, so it gets its own copy.
                mEngine.StartSearch(criteria.Copy(), aPage);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void Engine_SearchReturned(BasePatientSearchEngine sender, PatientSearchResult aResult)
        {
            mResults = null;
            if (aResult.PatientList != null && aResult.PatientList.Tables.Count > 0)
            {
                // The result's named table is preferred; when the name is missing or unknown, the
                // first table is shown.
                mResults = aResult.TableName != null && aResult.PatientList.Tables.Contains(aResult.TableName)
                    ? aResult.PatientList.Tables[aResult.TableName]
                    : aResult.PatientList.Tables[0];
            }
            grdResults.DataSource = mResults;
            mPage = Math.Max(aResult.PageNum, 1);
            // Ceiling division: 45 patients at 20 per page gives (45 + 19) / 20 = 3 pages. Zero
            // patients still gives 1 page, and a non-positive page size means a single page.
            mPageCount = aResult.RowsPerPage > 0 ? Math.Max(1, (aResult.TotalCount + aResult.RowsPerPage - 1) / aResult.RowsPerPage) : 1;
            lblSummary.Text = aResult.TotalCount == 0
                ? GUIIntercept.ApplyTranslation("No patients found.")
                : string.Format(GUIIntercept.ApplyTranslation("{0} patients found (page {1} of {2})"), aResult.TotalCount, mPage, mPageCount);
            UpdateButtons();
        }

        private void Engine_SearchExceptioned(BasePatientSearchEngine sender, Exception e)
        {
            MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The patient search failed: ") + e.Message);
        }

        private void SelectCurrent()
        {
            if (grdResults.CurrentRow == null || mResults == null)
            {
                return;
            }
            DataRowView view = grdResults.CurrentRow.DataBoundItem as DataRowView;
            if (view == null)
            {
                return;
            }
            // The engine turns the bound row into patient details; a null result raises nothing.
            DataSetContainer dsc = mEngine.convertRowToPatientDetail(view.Row);
            if (dsc != null && PatientSelected != null)
            {
                PatientSelected(this, dsc);
            }
        }

        private void UpdateButtons()
        {
            btnSelect.Enabled = mResults != null && mResults.Rows.Count > 0;
            btnPrevious.Enabled = mPage > 1;
            btnNext.Enabled = mPage < mPageCount;
        }

        #endregion

        /// <summary>
        /// The grid is added first because WinForms docks the last-added control first, so the top
        /// and bottom panels claim their edges and the Fill grid takes the rest. New Patient stores
        /// the current criteria without RunSearch's empty check and raises its event with no
        /// patient. A double click on the header row (index -1) selects nothing.
        /// </summary>
        private void InitializeComponent()
        {
            txtLastName = new TextBox { Name = "txtLastName", Width = 150 };
            txtFirstName = new TextBox { Name = "txtFirstName", Width = 150 };
            txtPatientID = new TextBox { Name = "txtPatientID", Width = 150 };
            txtBirthDate = new TextBox { Name = "txtBirthDate", Width = 150 };
            btnSearch = new Button { Name = "btnSearch", Text = GUIIntercept.ApplyTranslation("&Search") };
            btnClear = new Button { Name = "btnClear", Text = GUIIntercept.ApplyTranslation("C&lear") };

            FlowLayoutPanel criteria = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Name = "pnlCriteria" };
            criteria.Controls.AddRange(new Control[]
            {
                new Label { Text = GUIIntercept.ApplyTranslation("Last name"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, txtLastName,
                new Label { Text = GUIIntercept.ApplyTranslation("First name"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, txtFirstName,
                new Label { Text = GUIIntercept.ApplyTranslation("Patient ID"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, txtPatientID,
                new Label { Text = GUIIntercept.ApplyTranslation("Birth date"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, txtBirthDate,
                btnSearch, btnClear
            });

            grdResults = new DataGridView
            {
                Name = "grdResults",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells
            };

            btnSelect = new Button { Name = "btnSelect", Text = GUIIntercept.ApplyTranslation("Se&lect"), Enabled = false };
            btnNewPatient = new Button { Name = "btnNewPatient", Text = GUIIntercept.ApplyTranslation("&New Patient"), AutoSize = true, Visible = false };
            btnCancel = new Button { Name = "btnCancel", Text = GUIIntercept.ApplyTranslation("&Cancel"), Visible = false };
            btnPrevious = new Button { Name = "btnPrevious", Text = "<", Width = 30, Enabled = false };
            btnNext = new Button { Name = "btnNext", Text = ">", Width = 30, Enabled = false };
            lblSummary = new Label { Name = "lblSummary", AutoSize = true, Margin = new Padding(3, 7, 3, 3) };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, Name = "pnlButtons" };
            buttons.Controls.AddRange(new Control[] { btnPrevious, btnNext, lblSummary, btnSelect, btnNewPatient, btnCancel });

            btnSearch.Click += delegate { RunSearch(1); };
            btnClear.Click += delegate { ClearSearchCriteria(); ClearResults(); };
            btnSelect.Click += delegate { SelectCurrent(); };
            grdResults.CellDoubleClick += delegate (object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) { SelectCurrent(); } };
            btnPrevious.Click += delegate { if (mCriteria != null && mPage > 1) { RunSearch(mPage - 1); } };
            btnNext.Click += delegate { if (mCriteria != null && mPage < mPageCount) { RunSearch(mPage + 1); } };
            btnNewPatient.Click += delegate
            {
                mCriteria = BuildCriteria();
                if (NewPatientSelected != null)
                {
                    NewPatientSelected(this, null);
                }
            };
            btnCancel.Click += delegate
            {
                if (CancelClicked != null)
                {
                    CancelClicked(this, EventArgs.Empty);
                }
            };

            Controls.Add(grdResults);
            Controls.Add(buttons);
            Controls.Add(criteria);
            Name = "BasePatientSearchControl";
            AccessibleName = "UI.PatientSearch";
            Size = new Size(760, 420);
        }
    }
}
