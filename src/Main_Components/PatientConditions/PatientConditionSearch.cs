/*
 * Lets a user pick one patient search criterion from a lookup table, runs the matching condition
 * query on a BackgroundWorker and lists the returned patients, one row per record, in a ten-column
 * ListView. The constructor builds the controls, binds the criteria list and then adds the result
 * columns. The search button is enabled only while a criterion is selected, is disabled while a
 * search runs, and is turned back on when the worker completes. Double-clicking a result loads
 * that patient's details on a second worker and opens them in an edit-patient tab through the
 * shell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.PatientConditions
{
    public class PatientConditionSearch : RISForm
    {
        private System.Windows.Forms.ListBox lstSearchCriteria;
        private System.Windows.Forms.ListView lstResults;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblSummary;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PatientConditionSearch()
        {
            InitializeComponent();

            // InitializeComponent must run first, because both loaders below use lstSearchCriteria
            // and lstResults, which it creates.
            LoadQueryList();

            InitializeResultsList();
        }

        private void InitializeResultsList()
        {
            // The column order here must match the SubItems order in FillResultsList, which fills
            // cells by position and not by header text. Widths are in pixels.
            lstResults.Columns.Add("Patient ID", 200, HorizontalAlignment.Left);
            lstResults.Columns.Add("Last Name", 200, HorizontalAlignment.Left);
            lstResults.Columns.Add("First Name", 200, HorizontalAlignment.Left);
            lstResults.Columns.Add("Birth Date", 100, HorizontalAlignment.Left);
            lstResults.Columns.Add("Lab Result Type", 100, HorizontalAlignment.Left);
            lstResults.Columns.Add("Lab Result Value", 100, HorizontalAlignment.Left);
            lstResults.Columns.Add("Lab Result Code", 100, HorizontalAlignment.Left);
            lstResults.Columns.Add("Medication Type", 100, HorizontalAlignment.Left);
            lstResults.Columns.Add("Problem Type", 100, HorizontalAlignment.Left);
            lstResults.Columns.Add("Problem Code", 100, HorizontalAlignment.Left);
        }

        private void LoadQueryList()
        {
            PatientSearchCriteria lNewSearchCriteria = new PatientSearchCriteria();

            // The new instance serves only to supply DataSetName. It is replaced by the lookup
            // data set the data store returns for that name, cast back to the typed
            // PatientSearchCriteria.
            lNewSearchCriteria = (PatientSearchCriteria)RISDataStore.getInstance().getLookupTable(lNewSearchCriteria.DataSetName);

            // The list is bound to the DefaultViewManager, so DisplayMember and ValueMember below
            // need the "TABLE.COLUMN" form.
            // The table's own view with plain member names: Mono's list controls do not follow a
            // "TABLE.COLUMN" member path through a DataViewManager.
            lstSearchCriteria.DataSource = lNewSearchCriteria.PATIENT_SEARCH_CRITERIA.DefaultView;
            lstSearchCriteria.DisplayMember = "DESCRIPTION";
            // SelectedValue therefore yields the row's PATIENT_SEARCH_CRITERIA_KEY, which
            // btnSearch_Click passes to the worker and worker_DoWork parses as a decimal.
            lstSearchCriteria.ValueMember = "PATIENT_SEARCH_CRITERIA_KEY";
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            BackgroundWorker lBW = new BackgroundWorker();
            lBW.DoWork += new DoWorkEventHandler(worker_DoWork);
            lBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            
            // The button is disabled before the work starts so a second click cannot start another
            // search while one runs. worker_RunWorkerCompleted turns it back on whether the search
            // succeeded or failed.
            btnSearch.Enabled = false;
            lblSummary.Text = "Searching...";

            if (lstSearchCriteria.SelectedIndex > -1)
            {
                lBW.RunWorkerAsync(lstSearchCriteria.SelectedValue);    
            }
            else
            {
                MessageBoxCS.Show("Please choose a correct value.");
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the form's UI thread, so controls can be touched here
        /// directly. An exception thrown in worker_DoWork arrives as e.Error. e.Result is read only
        /// when there is no error, because reading it after an error throws.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBoxCS.ShowException(e.Error);
            }
            else
            {
                // The as cast turns a result of any other type into null, which FillResultsList
                // reports as no results.
                FillResultsList(e.Result as PatientListContainer);
            }
            btnSearch.Enabled = true;
        }

        private void FillResultsList(PatientListContainer patientListContainer)
        {
            if (patientListContainer == null)
            {
                lblSummary.Text = "No results were found";
            }
            else
            {
                // The count shown is the container's TotalCount, not a count of the rows added to
                // the list below.
                lblSummary.Text = string.Format("A total of {0} record(s) were found.", patientListContainer.TotalCount);

                lstResults.Items.Clear();

                //Fill Results
                //Col 1  - Patient ID
                //Col 2 - Last Name
                //Col 3 - First Name
                //Col 4 - Birth Date
                //Col 5 - Lab Result Type
                //Col 6 - Lab Result Value
                //Col 7 - Lab Result Code
                //Col 8 - Medication Type
                //Col 9 - Problem Type
                //Col 10 - Problem Code
                if (patientListContainer.PatientList.Tables.Count > 0)
                {
                    // Only the first table of the returned data set is shown. Any further tables
                    // are ignored.
                    DataTable lTable = patientListContainer.PatientList.Tables[0];
                    for (int i = 0; i < lTable.Rows.Count; i++)
                    {
                        DataRow lRow = lTable.Rows[i];

                        // Rows marked Deleted are skipped, because reading their current field
                        // values throws DeletedRowInaccessibleException.
                        if (lRow.RowState != DataRowState.Deleted)
                        {
                            ListViewItem lItem = new ListViewItem(lRow["PATIENT_ID"].ToString());
                            lItem.SubItems.Add(lRow["LAST_NAME"].ToString());
                            lItem.SubItems.Add(lRow["FIRST_NAME"].ToString());
                            lItem.SubItems.Add(lRow["BIRTH_DATE"].ToString());
                            lItem.SubItems.Add(lRow["LAB_TYPE"].ToString());
                            lItem.SubItems.Add(lRow["LAB_VALUE"].ToString());
                            lItem.SubItems.Add(lRow["LAB_CODE"].ToString());
                            lItem.SubItems.Add(lRow["MEDICATION_TYPE"].ToString());
                            lItem.SubItems.Add(lRow["PROBLEM_TYPE"].ToString());
                            lItem.SubItems.Add(lRow["PROBLEM_CODE"].ToString());

                            lstResults.Items.Add(lItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it must not touch controls. The argument is the
        /// SelectedValue passed by btnSearch_Click. decimal.Parse throws on text that is not a
        /// number, and that exception, like one from the service call, reaches
        /// worker_RunWorkerCompleted as e.Error.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            decimal lPatientisConditionKey = decimal.Parse(e.Argument.ToString());
            ServiceWse lService = RISDataStore.getInstance();

            PatientListContainer patientList = lService.getConditionList(lPatientisConditionKey, -1);
            
            e.Result = patientList;          
        }

        /// <summary>
        /// Keeps the search button usable only while a criterion is selected. The designer starts
        /// the button disabled.
        /// </summary>
        private void lstSearchCriteria_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstSearchCriteria.SelectedIndex != -1)
            {
                btnSearch.Enabled = true;
            }
            else
            {
                btnSearch.Enabled = false;
            }
        }

        #region Windows Form Designer generated code

        //Open Patient by search criteria
        private void lstResults_DoubleClick(object sender, EventArgs e)
        {
            // The context is created outside the worker so the DoWork lambda can fill it and the
            // RunWorkerCompleted lambda can hand the same instance to the shell action.
            var lContext = new DataWindowViewers.RISContext();
            var worker = new BackgroundWorker();

            // The summary text is saved so the completion handler can restore it after the fetch,
            // whether or not it failed.
            string textBackup = this.lblSummary.Text;

            if (lstResults.SelectedItems.Count > 0)
            {
                string Pat_ID = string.Empty;
                // If several rows are selected, the loop keeps the ID of the last one. The first
                // cell holds the Patient ID column.
                foreach (ListViewItem lItem in lstResults.SelectedItems)
                {
                    Pat_ID = lItem.SubItems[0].Text;
                }          
                
                // Runs off the UI thread. It receives Pat_ID as its argument and stores the
                // fetched patient detail on lContext.DSC.
                worker.DoWork += (sender2, e2) =>
                {
                    // load in the record based on the patient's id
                    lContext.DSC = RISDataStore.getInstance().getPatientDetailByPrimaryPatientID(e2.Argument.ToString());
                };

                worker.RunWorkerCompleted += (sender3, e3) =>
                {
                    if (e3.Error != null)
                    {
                        MessageBoxCS.ShowException(e3.Error);
                    }
                    else
                    {
                        // Focuses or creates a tab for the loaded context. The arguments from
                        // FillArguments select the EditPatient tab and tell the action not to take
                        // its context from the shell.
                        var mOpen = new RISShell.ShellActions.TabFocusOrCreate(lContext);
                        Dictionary<string, string> lTempProperties  = FillArguments();
                        mOpen.Initialize(lTempProperties);
                        mOpen.DoAction();
                    }
                    lblSummary.Text = textBackup;
                };

                // A blank ID starts no fetch, and the summary label keeps its text.
                if (!Pat_ID.Trim().Equals(String.Empty))
                {
                    lblSummary.Text = "Please wait while fetching patient information...";
                    worker.RunWorkerAsync(Pat_ID);
                }
            }
        }

        private Dictionary<string, string> FillArguments()
        {
            Dictionary<string, string> lParameters = new Dictionary<string, string>();
            lParameters.Add("Tab", "EditPatient");
            lParameters.Add("PullContextFromShell", "false");
            return lParameters;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose call, not from a
            // finalizer, as the standard disposing pattern requires.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstSearchCriteria = new System.Windows.Forms.ListBox();
            this.lstResults = new System.Windows.Forms.ListView();
            this.btnSearch = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSummary = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lstSearchCriteria
            // 
            this.lstSearchCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstSearchCriteria.FormattingEnabled = true;
            this.lstSearchCriteria.Location = new System.Drawing.Point(12, 28);
            this.lstSearchCriteria.Name = "lstSearchCriteria";
            this.lstSearchCriteria.Size = new System.Drawing.Size(749, 121);
            this.lstSearchCriteria.TabIndex = 0;
            this.lstSearchCriteria.SelectedIndexChanged += new System.EventHandler(this.lstSearchCriteria_SelectedIndexChanged);
            // 
            // lstResults
            // 
            this.lstResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstResults.FullRowSelect = true;
            this.lstResults.Location = new System.Drawing.Point(12, 207);
            this.lstResults.Name = "lstResults";
            this.lstResults.Size = new System.Drawing.Size(749, 357);
            this.lstResults.TabIndex = 1;
            this.lstResults.UseCompatibleStateImageBehavior = false;
            this.lstResults.View = System.Windows.Forms.View.Details;
            this.lstResults.DoubleClick += new System.EventHandler(this.lstResults_DoubleClick);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Enabled = false;
            this.btnSearch.Location = new System.Drawing.Point(686, 152);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.Text = "&Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 162);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Search Results";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Selection Criteria";
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSummary.BackColor = System.Drawing.Color.CornflowerBlue;
            this.lblSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold,
                    System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSummary.Location = new System.Drawing.Point(12, 180);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(749, 24);
            this.lblSummary.TabIndex = 5;
            // 
            // PatientConditionSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(773, 576);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.lstResults);
            this.Controls.Add(this.lstSearchCriteria);
            this.Name = "PatientConditionSearch";
            this.Text = "Patient Condition Search";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
