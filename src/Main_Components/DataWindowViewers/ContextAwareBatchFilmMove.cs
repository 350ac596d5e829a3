/*
 * Builds a list of patient folders in a grid and moves all of them to one destination folder
 * location in a single call. The user types a patient ID, and an issuer when that option is
 * configured, into the last grid row. Enter or Tab in ugFolders_KeyUp passes the input to
 * ScannedText. ScannedText resolves the person key with FindPatientID, picks a folder number with
 * FindFolderID according to the All, Single or Latest radio button, fetches the patient's folders
 * and hands them to AddGridRow, which fills rows of the wdtFolders table bound to ugFolders. Save
 * gathers the PATIENT_FOLDER_KEY of each grid row whose key parses and passes those keys, with the
 * location chosen in the combo box, to moveFolder, then resets the grid. Fields such as
 * mdsPatient, mdRowToAdd, messages and ScanIntoList are overwritten by each lookup and read by the
 * next step, so these methods depend on running in that order.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Utils;


namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareBatchFilmMove : ContextAwareForm
    {
#pragma warning restore
        #region private Members

        public static readonly string FactoryIdentifier = "FolderMove";
        /// <summary>
        /// Grid column keys that are not named by the typed data set. PopulateFolders adds them to
        /// wdtFolders. PATIENT_ID and PATIENT_NAME are looked up by name throughout the form.
        /// PATIENT_ISSUER exists only when UseAllPatientIDsOnBatchPatientFolderSearch is on.
        /// </summary>
        private static string msPatientIDColumnName = "PATIENT_ID";
        private static string msPatientNameColumnName = "PATIENT_NAME";
        private static string msFolderTypeColumnName = "FOLDER_TYPE";
        private static string msFutureLoanColumnName = "FUTURE_LOAN";
        private static string msPatientIssuerColumnName = "PATIENT_ISSUER";

        /// <summary>
        /// Receives from getData a data set holding one placeholder PERSON row, one PATIENT row and
        /// one PATIENT_FOLDER row.
        /// </summary>
        DataSetContainer mdscSource = new DataSetContainer();

        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;

        private Infragistics.Win.Misc.UltraGroupBox ugbSelection;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnAdd;

        private Infragistics.Win.Misc.UltraGroupBox ugbFolderMode;
        private System.Windows.Forms.RadioButton rbNewestFolder;
        private System.Windows.Forms.RadioButton rbOneFolder;
        private System.Windows.Forms.RadioButton rbAllFolders;


		private WebServiceActionButton ok1;
        private Cancel cancel1;

        private Combobox cbxPatientFolderLocation;
        /// <summary>
        /// Merged into the save container's data set at the start of Save. SetBatchMoveRows refills
        /// it from the server, and PopulateFolders recreates it when it is null.
        /// </summary>
        PatientFolderDetail LoaderDS = new PatientFolderDetail();

        /// <summary>
        /// Location lookup loaded in the Load handler and used as the data source of the
        /// destination combo box; btnCancel_Click sets it back to null.
        /// </summary>
        PatientFolderLocation dsPatient = null;  // DropDown list Loader
        /// <summary>
        /// Holds the folder data set of the patient most recently looked up; FindFolderID and
        /// ScannedText both replace it. cancel1_PreAction sets HasChanges from its PATIENT_FOLDER
        /// row count, and btnReset_Click clears it.
        /// </summary>
        PatientFolderDetail mdsPatient = new PatientFolderDetail();  // Patent specific folders Data

        private ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToolStripMenuItem;
        /// <summary>
        /// Replaced in the constructor by the cached lookup table of the same data set name. It
        /// supplies the folder-type descriptions and the location list used by the home and current
        /// location columns.
        /// </summary>
        private PatientFolderLocation mLocations = new PatientFolderLocation();
        /// <summary>
        /// The table bound to ugFolders. PopulateFolders adds its columns in this order:
        /// PATIENT_ID, then PATIENT_ISSUER only when configured, then PATIENT_PERSON_KEY,
        /// PATIENT_FOLDER_KEY, FOLDER_NUMBER, FOLDER_TYPE, PATIENT_NAME and the two location keys.
        /// ScannedText and SetBatchMoveRows read ItemArray by position, so their reads depend on
        /// this order.
        /// </summary>
        DataTable wdtFolders = new DataTable(DSDetails.PatientFolderDetail.PATIENT_FOLDER.TableName);
        private Infragistics.Win.UltraWinGrid.UltraGrid ugFolders;
        /// <summary>
        /// Replaced by FindPatientID with the result of each patient-ID lookup.
        /// </summary>
        PatientDetail patientDetailDS = new PatientDetail();
        /// <summary>
        /// Issuer lookup. It feeds the issuer drop-down and is searched by DISPLAY_NAME when
        /// ScannedText needs an issuer key.
        /// </summary>
        AssigningAuthority mAssigningAuthority = new AssigningAuthority();
        /// <summary>
        /// Read in ugFolders_KeyUp to find a default issuer for the first row.
        /// </summary>
        PersonResource mPersonResource = new PersonResource();

        /// <summary>
        /// Key of the column the user edits to choose a folder in Single mode. It is FOLDER_TYPE
        /// when both FilmBatchActionsByFolderType and UseUniqueFolderType are on, and FOLDER_NUMBER
        /// otherwise.
        /// </summary>
        private string mFolderId = (GUIConfiguration.getInstance().FilmBatchActionsByFolderType && GUIConfiguration.getInstance().UseUniqueFolderType) ? ContextAwareBatchFilmMove.msFolderTypeColumnName : DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName;
        /// <summary>
        /// Always the other of the two folder columns; PopulateFolders hides it, so exactly one of
        /// FOLDER_TYPE and FOLDER_NUMBER is visible.
        /// </summary>
        private string mDisabledFolderId = !(GUIConfiguration.getInstance().FilmBatchActionsByFolderType && GUIConfiguration.getInstance().UseUniqueFolderType) ? msFolderTypeColumnName : DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName;

        private int mLastMode = -1;
        /// <summary>
        /// Last status text; it is copied into toolStripStatusLabel1 wherever it is set.
        /// </summary>
        private string messages = "";
        /// <summary>
        /// ScannedText takes its remove-from-list branch only when this equals "RemoveFromList";
        /// btnReset_Click sets it back to empty.
        /// </summary>
        private string ScanIntoList = "";
        /// <summary>
        /// SetBatchMoveRows sets it to "STOP" when the grid has no usable first row; Save resets it
        /// and compares it with "STOP".
        /// </summary>
        private string killApp = "";
        /// <summary>
        /// AddGridRow sets it to 0 on entry and to 1 once it writes at least one new grid row. In
        /// All mode, ScannedText reads a 0 as meaning every folder of the patient was already
        /// listed.
        /// </summary>
        private decimal mdRowToAdd = 0;

        /// <summary>
        /// Closest film room for the current organization. A value of 0 means none was found, and
        /// the constructor then disposes the form.
        /// </summary>
        private decimal DefaultFolderLocationKey = 0;

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.ComponentModel.IContainer components = null;
        #endregion


        /// <summary>
        /// Order matters here. The organization structure is loaded if needed, the default location
        /// is resolved, and only then are the controls built. When no default location exists, the
        /// form warns, disposes itself and returns before InitializeComponent, so that instance
        /// never gets controls or button hooks.
        /// </summary>
        public ContextAwareBatchFilmMove()
            : base(true)
        {
            // os is filled by loadLookupTable only when the shared OrganizationStructure has no
            // tables; otherwise it is passed on to DetermineClosestFilmRoom exactly as created.
            OrganizationStructure os = new OrganizationStructure();
            //Section lookup table needed to find what folder location is the default folder location.
            if (DoDetermineClosestFilmRoom.Instance.OrganizationStructure.Tables.Count == 0)
            {
                RISDataStore.getInstance().loadLookupTable(os);
            }

            // The new instance assigned in the field initializer only supplies DataSetName; the
            // cached lookup table replaces it here.
            mLocations = (PatientFolderLocation)RISDataStore.getInstance().getLookupTable(mLocations.DataSetName);

            DefaultFolderLocationKey = DoDetermineClosestFilmRoom.Instance.DetermineClosestFilmRoom(UserContext.getInstance().CurrentOrganization, os);

            // Disposing the form leaves IsDisposed true, and getData checks that flag before doing
            // any work.
            if (DefaultFolderLocationKey == 0)
            {
                MessageBoxCS.Show("Could not find a Default Folder Location for the currently selected Section.", "Invalid Configuration.",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.Dispose(true);
                return;
            }



            // Same pattern as the locations lookup: each field's DataSetName selects the cached
            // table that replaces it.
            mAssigningAuthority = (AssigningAuthority)RISDataStore.getInstance().getLookupTable(mAssigningAuthority.DataSetName);
            mPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(mPersonResource.DataSetName);

            // Must run before the PreAction and PostAction hooks below, because ok1 and cancel1
            // are created inside it.
            InitializeComponent();

            //Hook up our button events since they are removed from the direct control of this control
            this.ok1.PreAction += new EventHandler(ok1_PreAction);
            this.cancel1.PreAction += new EventHandler(cancel1_PreAction);
            this.cancel1.PostAction += new EventHandler(cancel1_PostAction);

            this.NavBarTag = "Film Management";

            // Runs after InitializeComponent because it sets the window text and calls
            // PopulateFolders, which binds ugFolders.
            getData();
            allowPatientIdentification = false;


        }

        /// <summary>
        /// Closes the form after the Close button's action unless HasChanges is true at that point.
        /// cancel1_PreAction sets HasChanges just before from the row count of mdsPatient.
        /// </summary>
        void cancel1_PostAction(object sender, EventArgs e)
        {
            if (HasChanges == false)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Marks the form as changed before the Relocate button runs its web-service action; Save
        /// sets HasChanges back to false once the move is done.
        /// </summary>
        void ok1_PreAction(object sender, EventArgs e)
        {
            HasChanges = true;
        }

        /// <summary>
        /// HasChanges is true only when the last looked-up patient's data set still holds
        /// PATIENT_FOLDER rows.
        /// </summary>
        void cancel1_PreAction(object sender, EventArgs e)
        {
            if (mdsPatient.PATIENT_FOLDER.Rows.Count > 0)
            {
                HasChanges = true;
            }
            else
            {
                HasChanges = false;
            }

        }

        /// <summary>
        /// Sets the translated title and the grid columns, then stores a new data set holding one
        /// blank person, one patient and one folder row in mdscSource. The folder row is number 1,
        /// with home and current location both set to the default location.
        /// </summary>
        public override void getData()

        {
            // True after the constructor's no-default-location path, and then nothing else is
            // touched.
            if (IsDisposed == true)
                return;

            this.Text = GUIIntercept.ApplyTranslation("Folder Move");
            PopulateFolders();
            PatientFolderDetail ds = new PatientFolderDetail();

            PatientFolderDetail.PERSONRow personDetailRow = ds.PERSON.NewPERSONRow();
            personDetailRow.LAST_NAME = "";
            personDetailRow.GENDER_KEY = 1;
            personDetailRow.LAST_UPDATED = DateTime.Now;
            ds.PERSON.AddPERSONRow(personDetailRow);
            DataTableHelper.SetDefaultValueFlag(personDetailRow, null, true);
            PatientFolderDetail.PATIENTRow patientDetailRow = ds.PATIENT.NewPATIENTRow();
            ds.PATIENT.AddPATIENTRow(patientDetailRow);
            DataTableHelper.SetDefaultValueFlag(patientDetailRow, null, true);

            // The folder row points at the person row just added through that row's PERSON_KEY.
            PatientFolderDetail.PATIENT_FOLDERRow patientFolder = ds.PATIENT_FOLDER.NewPATIENT_FOLDERRow();
            patientFolder.FOLDER_NUMBER = 1;
            patientFolder.PATIENT_PERSON_KEY = personDetailRow.PERSON_KEY;
            // Both locations start at the closest film room resolved in the constructor.
            patientFolder.HOME_LOCATION_KEY = patientFolder.CURRENT_LOCATION_KEY = DefaultFolderLocationKey;
            ds.PATIENT_FOLDER.AddPATIENT_FOLDERRow(patientFolder);
            DataTableHelper.SetDefaultValueFlag(patientFolder, null, true);



            // Reads PERSON[0] of the current user's details, so at least one PERSON row must come
            // back, or the indexer throws.
            ApplicationUser u = new ApplicationUser();
            UserContext uC = UserContext.getInstance();
            u = RISDataStore.getInstance().getUserDetailByUserID(uC.userID);
            decimal userKey = Convert.ToDecimal(u.PERSON[0].PERSON_KEY);

            // The container receives the whole three-row placeholder data set.
            this.mdscSource.patientFolderDetail = ds;

        }
        /// <summary>
        /// Forwards to the full overload with no method info, no forced save, no asynchronous save
        /// and no extra arguments.
        /// </summary>
        public override bool Save(DataSetContainer aDSC)
        {
            return this.Save(aDSC, null, false, false, null);
        }
        /// <summary>
        /// Ensures a container and a PatientFolderDetail exist, empties them, merges LoaderDS and
        /// builds the key list from the grid. It then calls moveFolder once for all keys, reverts
        /// pending row changes, resets the grid and finally calls base.Save with the container.
        /// </summary>
        public override bool Save(DataSetContainer aDSC, System.Reflection.MethodInfo aMethodInfo, bool blnForceSave, bool blnAyncSave, params object[] aAdditionalArgs)
        {

            // A null container or a null data set is replaced with an empty one, so the Clear and
            // Merge calls below always have a target.
            if (aDSC == null)
            {
                aDSC = new DataSetContainer();
            }

            if (aDSC.patientFolderDetail == null)
            {
                PatientFolderDetail DSofBatch = new PatientFolderDetail();
                aDSC.patientFolderDetail = DSofBatch;
            }

            // Removes any rows the caller passed in, so only LoaderDS content is merged.
            aDSC.patientFolderDetail.Clear();
            killApp = "";

            if (killApp == "STOP")
            {

                messages = GUIIntercept.ApplyTranslation("There are no patient folders selected to be moved.");
                toolStripStatusLabel1.Text = messages;
                System.Console.Beep();
                return false;
            }
            else
            {

                // Copies whatever SetBatchMoveRows last loaded into the container's data set.
                aDSC.patientFolderDetail.Merge(this.LoaderDS);


                decimal locKey = new decimal();
                // SelectedValue holds the PATIENT_FOLDER_LOCATION_KEY bound in the Load handler.
                // With no selection, SelectedValue is null and ToString throws; a non-numeric
                // value makes decimal.Parse throw.
                locKey = decimal.Parse(this.cbxPatientFolderLocation.SelectedValue.ToString());

                List<decimal> patientFolderKeys = new List<decimal>();
                // Rows whose key cell is empty or not a number, such as the blank entry row, are
                // skipped. For example, grid keys "101", "" and "102" give the list {101, 102}.
                foreach (UltraGridRow row in this.ugFolders.Rows)
                {
                    decimal key = 0;
                    string s = row.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString();
                    if (decimal.TryParse(s, out key))
                    {
                        patientFolderKeys.Add(key);
                    }

                }

                // Every collected folder goes to the same destination in one call.
                RISDataStore.getInstance().moveFolder(locKey, patientFolderKeys.ToArray());

                // RejectChanges drops added rows and restores modified ones, so the merged rows
                // carry no pending edits into base.Save; the move itself was already made by
                // moveFolder.
                foreach (System.Data.DataTable t in aDSC.patientFolderDetail.Tables)
                {
                    t.RejectChanges();
                }

                // Empties the grid and opens a fresh blank entry row for the next batch.
                this.btnReset_Click(null, null);
                this.HasChanges = false;
                return base.Save(aDSC);
            }
        }
        #region Events
        /// <summary>
        /// Loads a fresh location lookup for the destination combo box and binds it: DESCRIPTION is
        /// displayed and PATIENT_FOLDER_LOCATION_KEY is the value that Save parses.
        /// </summary>
        private void ContextAwareBatchFilmMove_Load(object sender, EventArgs e)
        {
            this.toolStripStatusLabel1.Text = messages; //sets the message text
            dsPatient = new PatientFolderLocation();
            RISDataStore.getInstance().loadLookupTable(dsPatient);
            ugFolders.DisplayLayout.MaxRowScrollRegions = 1;
            ugFolders.DisplayLayout.MaxColScrollRegions = 1;


            // DataSource is set before DisplayMember and ValueMember, as the binding below
            // expects.
            this.cbxPatientFolderLocation.DataSource = dsPatient.PATIENT_FOLDER_LOCATION;
            this.cbxPatientFolderLocation.DisplayMember = dsPatient.PATIENT_FOLDER_LOCATION.DESCRIPTIONColumn.ColumnName;
            this.cbxPatientFolderLocation.ValueMember = dsPatient.PATIENT_FOLDER_LOCATION.PATIENT_FOLDER_LOCATION_KEYColumn.ColumnName;

            // The second call after getData adds no columns, because each column is added only
            // when missing; it only rebinds and reformats the grid.
            PopulateFolders();
        }

        /// <summary>
        /// Setting DialogResult to Cancel closes the form when it was shown modally; the combo
        /// box's lookup data set is dropped first.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            dsPatient = null;
            this.DialogResult = DialogResult.Cancel;
        }


        /// <summary>
        /// Reuses the last grid row when its PATIENT_NAME is empty, meaning no patient has been
        /// filled in yet. Otherwise it appends a new row. It then selects only that row, focuses
        /// its PATIENT_ID cell and enters edit mode so the next scan lands there.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            this.messages = "";
            this.toolStripStatusLabel1.Text = messages;
            UltraGridRow dsBlankRow = null;
            if (ugFolders.Rows.Count > 0)
            {
                dsBlankRow = ugFolders.Rows[ugFolders.Rows.Count - 1];
                // A new band row holds DBNull, whose ToString is empty, so an unfilled row counts
                // as blank. For example, a last row named "Doe, J" makes AddNew run, while a blank
                // last row is reused.
                if (dsBlankRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                {
                    dsBlankRow = ugFolders.DisplayLayout.Bands[0].AddNew();
                }
            }
            else
            {
                dsBlankRow = ugFolders.DisplayLayout.Bands[0].AddNew();
            }

            ugFolders.Selected.Rows.Clear();
            ugFolders.Selected.Rows.Add(dsBlankRow);
            dsBlankRow.Activate();
            dsBlankRow.Cells[msPatientIDColumnName].Activate();
            ugFolders.Select();
            ugFolders.PerformAction(UltraGridAction.EnterEditMode, false, false);
        }

        /// <summary>
        /// Deletes every grid row without the grid's confirmation prompt and clears mdsPatient,
        /// ScanIntoList and the status text. It then opens a new blank entry row, clears HasChanges
        /// and calls fireOnReady.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            foreach (UltraGridRow dr in ugFolders.Rows.All)
            {
                dr.Delete(false);
            }
            mdsPatient.Clear();
            ScanIntoList = "";
            messages = "";
            toolStripStatusLabel1.Text = messages;
            this.btnAdd_Click(null, null);
            this.HasChanges = false;
            this.fireOnReady();
        }


        /// <summary>
        /// Confirms with the user and then deletes the selected grid rows. The active row joins the
        /// selection only when its first cell holds a value.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            this.messages = "";
            this.toolStripStatusLabel1.Text = messages;


            // Cells[0] is PATIENT_ID, because PopulateFolders adds that column first; a blank
            // entry row is therefore not added to the selection.
            if (ugFolders.ActiveCell != null && !string.IsNullOrEmpty(ugFolders.ActiveCell.Row.Cells[0].Value.ToString()))
            {
                ugFolders.Selected.Rows.Add(ugFolders.ActiveRow);
            }



            // One selected row uses the singular wording and more than one uses the plural;
            // answering No leaves every row in place. With nothing selected, no prompt appears.
            if (ugFolders.Selected.Rows.Count == 1)
            {
                string DialogString = GUIIntercept.ApplyTranslation("You have selected {0} row to be removed.  Choose Yes to remove the row or No to exit.");

                var ans = MessageBoxCS.Show(String.Format(DialogString, this.ugFolders.Selected.Rows.Count), "Remove Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
                if (ans == DialogResult.No)
                {
                    return;
                }
            }
            else if (ugFolders.Selected.Rows.Count > 0)
            {
                string DialogString = GUIIntercept.ApplyTranslation("You have selected {0} rows to be removed.  Choose Yes to remove the rows or No to exit.");

                var ans = MessageBoxCS.Show(String.Format(DialogString, this.ugFolders.Selected.Rows.Count), "Remove Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
                if (ans == DialogResult.No)
                {

                    return;
                }
            }

            // Passing false suppresses the grid's own confirmation, since the prompt above already
            // asked.
            ugFolders.DeleteSelectedRows(false);
            // ugFolders_InitializeRow disables Add while fewer than two rows exist, so Add is
            // enabled again here once the grid is empty.
            if (ugFolders.Rows.Count < 1)
            {
                btnAdd.Enabled = true;
            }
        }

        /// <summary>
        /// Treats the literal text "APPLY" as a scanned patient ID with no issuer and folder key 0.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            this.messages = "";
            this.toolStripStatusLabel1.Text = messages;
            ScannedText("APPLY", "");


        }
        #endregion
        #region Functions
        /// <summary>
        /// Adds any missing columns to wdtFolders, rebinds the grid and formats its columns.
        /// Location columns get derived captions, mDisabledFolderId is hidden, and the issuer
        /// column becomes a drop-down list. The method is safe to repeat because every column add
        /// is guarded by Contains.
        /// </summary>
        private void PopulateFolders()
        {
            if (this.LoaderDS == null)
            {
                LoaderDS = new PatientFolderDetail();
            }
            ugFolders.DataSource = null;
            // Column order matters: positional ItemArray reads in ScannedText and SetBatchMoveRows
            // assume this sequence.
            if (!this.wdtFolders.Columns.Contains(DSDetails.PatientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.ColumnName))
                this.wdtFolders.Columns.Add(DSDetails.PatientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.ColumnName, DSDetails.PatientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.DataType);

            if (GUIConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch)
            {
                if (!this.wdtFolders.Columns.Contains(msPatientIssuerColumnName))
                    this.wdtFolders.Columns.Add(msPatientIssuerColumnName, typeof(string));
            }

            if (!this.wdtFolders.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName))
                this.wdtFolders.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.DataType);

            if (!this.wdtFolders.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName))
                this.wdtFolders.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.DataType);

            if (!this.wdtFolders.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName))
                this.wdtFolders.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.DataType);

            // Added without a type, so it becomes a string column holding the folder-type
            // DESCRIPTION.
            if (!this.wdtFolders.Columns.Contains(ContextAwareBatchFilmMove.msFolderTypeColumnName))
                this.wdtFolders.Columns.Add(ContextAwareBatchFilmMove.msFolderTypeColumnName);

            if (!this.wdtFolders.Columns.Contains(ContextAwareBatchFilmMove.msPatientNameColumnName))
                this.wdtFolders.Columns.Add(ContextAwareBatchFilmMove.msPatientNameColumnName, typeof(string));
            if (!this.wdtFolders.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName))
                this.wdtFolders.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.DataType);
            if (!this.wdtFolders.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName))
                this.wdtFolders.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.DataType);


            // Binding after every column exists lets the grid build its band from the full column
            // set; ugFolders_InitializeLayout then sets up value lists and masks for it.
            ugFolders.DataSource = null;
            ugFolders.DataSource = wdtFolders;

            UtilsLib.ModifyGridHeaders(ref ugFolders);
            for (int i = 0; i < ugFolders.DisplayLayout.Bands[0].Columns.Count; i++)
            {
                ugFolders.DisplayLayout.Bands[0].Columns[i].Width = 150;
                // Caption for the location columns: "HOME_LOCATION_KEY" is cut before "_KEY" to
                // "HOME_LOCATION", then passed through ChangeCase and translation.
                if (ugFolders.DisplayLayout.Bands[0].Columns[i].Key == "HOME_LOCATION_KEY"
                    || ugFolders.DisplayLayout.Bands[0].Columns[i].Key == "CURRENT_LOCATION_KEY")
                {
                    string s = ugFolders.DisplayLayout.Bands[0].Columns[i].Key;
                    s = s.Substring(0, s.IndexOf("_KEY"));
                    s = UtilsLib.ChangeCase(s, false);
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Header.Caption = GUIIntercept.ApplyTranslation(s);
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Hidden = false;
                }
                else if (ugFolders.DisplayLayout.Bands[0].Columns[i].Key == mDisabledFolderId)
                {
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Hidden = true;
                }
                else if (GUIConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch
                    && ugFolders.DisplayLayout.Bands[0].Columns[i].Key == msPatientIssuerColumnName)
                {
                    // The style check means the issuer value list is built only on the first pass;
                    // later calls leave the existing list alone.
                    if (ugFolders.DisplayLayout.Bands[0].Columns[i].Style != Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList)
                    {
                        BindableValueList bvl = new BindableValueList();
                        // Issuers are listed and shown by DISPLAY_NAME; ScannedText later turns
                        // the chosen display name back into ASSIGNING_AUTHORITY_KEY.
                        DataView DV = new DataView(this.mAssigningAuthority.ASSIGNING_AUTHORITY, "",
                            this.mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn.ColumnName, DataViewRowState.CurrentRows);

                        bvl.DataSource = DV;
                        bvl.DisplayMember = this.mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn.ColumnName;
                        bvl.BindingContext = this.BindingContext;
                        ugFolders.DisplayLayout.Bands[0].Columns[i].ValueList = bvl;
                        ugFolders.DisplayLayout.Bands[0].Columns[i].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
                    }
                }
            }

        }


        /// <summary>
        /// Writes one grid row for each folder of the patient that is not yet listed. It looks up
        /// the primary patient ID, narrows the folder set when a folder number applies and skips
        /// folders already in the grid. It also records in mdRowToAdd whether anything new was
        /// written.
        /// </summary>
        private void AddGridRow(PatientFolderDetail aGridRow, string aIssuer, decimal asFolderNum)
        {
            string personName = "";
            this.mdRowToAdd = 0;


            // Uses the first PERSON row of the folder data set to fetch the patient's details.
            PatientDetail ds = RISDataStore.getInstance().getPatientDetails(aGridRow.PERSON[0].PERSON_KEY).patientDetail;
            // Takes the first PATIENT_ID_LIST row with PRIMARY = 'Y'; if the patient has none,
            // IDS[0] throws.
            PatientDetail.PATIENT_ID_LISTRow[] IDS = (PatientDetail.PATIENT_ID_LISTRow[])ds.PATIENT_ID_LIST.Select(DSDetails.PatientDetail.PATIENT_ID_LIST.PRIMARYColumn.ColumnName + " = 'Y'");
            string ptID = IDS[0].PATIENT_ID;



            // A negative folder number returns after the lookups, with mdRowToAdd still 0.
            if (asFolderNum < 0)
            {
                return;
            }

            // In Latest mode the number rises to the highest FOLDER_NUMBER. For example, a start
            // of 0 with folders 1, 2 and 4 gives 4.
            if (rbNewestFolder.Checked)
            {
                foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in aGridRow.PATIENT_FOLDER.Rows)
                {
                    if (dr.FOLDER_NUMBER > asFolderNum)
                    {
                        asFolderNum = dr.FOLDER_NUMBER;
                    }
                }
            }
            // 0 keeps every folder, which is the All mode case, because ScannedText resets
            // filterFolderId to 0. Any positive number cuts the data set down to that one folder.
            if (asFolderNum > 0)
                FilterFolderNumbers(aGridRow, asFolderNum);
            foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in aGridRow.PATIENT_FOLDER.Rows)
            {

                bool foundRecord = false;
                // A folder counts as already listed when some grid row has the same person key and
                // folder number, compared as strings.
                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow gridRow in ugFolders.Rows)
                {
                    if ((dr.PATIENT_PERSON_KEY.ToString() == gridRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value.ToString())
                        && (dr.FOLDER_NUMBER.ToString() == gridRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value.ToString()))
                    {
                        foundRecord = true;
                        break;
                    }
                }
                if (foundRecord)
                {
                    continue;
                }

                this.mdRowToAdd = 1;
                // The name is written as "LAST, FIRST". When no PERSON row matches, personName
                // keeps its earlier value, which starts as empty.
                PatientFolderDetail.PERSONRow[] people = (PatientFolderDetail.PERSONRow[])aGridRow.PERSON.Select(DSDetails.PatientFolderDetail.PERSON.PERSON_KEYColumn.ColumnName + " = " + dr.PATIENT_PERSON_KEY);
                if (people.Length != 0)
                {
                    personName = people[0].LAST_NAME + ", " + people[0].FIRST_NAME;
                }

                // Same blank-row reuse rule as btnAdd_Click: the last row is filled if
                // PATIENT_NAME is empty, and otherwise a new row is added.
                Infragistics.Win.UltraWinGrid.UltraGridRow dsBlankRow = null;
                if (ugFolders.Rows.Count > 0)
                {
                    dsBlankRow = ugFolders.Rows[ugFolders.Rows.Count - 1];
                    if (dsBlankRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                    {
                        dsBlankRow = ugFolders.DisplayLayout.Bands[0].AddNew();
                    }
                }
                else
                {
                    dsBlankRow = ugFolders.DisplayLayout.Bands[0].AddNew();
                }
                dsBlankRow.Cells[ContextAwareBatchFilmMove.msPatientIDColumnName].Value = ptID;

                dsBlankRow.Cells[ContextAwareBatchFilmMove.msPatientNameColumnName].Value = personName;
                if (!dr.IsNull(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName))
                    dsBlankRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value = dr.PATIENT_FOLDER_KEY;
                if (!dr.IsNull(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName))
                    dsBlankRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value = dr.PATIENT_PERSON_KEY;
                if (!dr.IsNull(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName))
                    dsBlankRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value = dr.FOLDER_NUMBER;
                if (!dr.IsNull(DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName))
                    dsBlankRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].Value = dr.HOME_LOCATION_KEY;
                if (!dr.IsNull(DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName))
                    dsBlankRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].Value = dr.CURRENT_LOCATION_KEY;
                // The folder-type key must exist in mLocations.PATIENT_FOLDER_TYPE; otherwise Find
                // returns null and reading DESCRIPTION throws.
                if (!dr.IsNull(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName))
                    dsBlankRow.Cells[ContextAwareBatchFilmMove.msFolderTypeColumnName].Value = this.mLocations.PATIENT_FOLDER_TYPE.FindByPATIENT_FOLDER_TYPE_KEY(dr.FOLDER_TYPE_KEY).DESCRIPTION;

                // The issuer cell exists only when the issuer option is on, so it is written only
                // then.
                if (GUIConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch)
                {
                    dsBlankRow.Cells[msPatientIssuerColumnName].Value = aIssuer;
                }

                // Activating the last row raises ugFolders_AfterRowActivate, which locks the cells
                // of a filled row.
                ugFolders.ActiveRow = ugFolders.Rows[ugFolders.Rows.Count - 1];
            }


        }

        /// <summary>
        /// Cuts the data set down to the PATIENT_FOLDER rows with number adFolder. It also keeps
        /// the ARCHIVED_FILM, LOAN, PPS and SITE_PROT* rows whose PATIENT_FOLDER_KEY equals the
        /// first matching folder's key.
        /// </summary>
        private void FilterFolderNumbers(PatientFolderDetail aGridRow, decimal adFolder)
        {
            // Constraints stay off while parent and child tables are cleared and refilled; turning
            // them back on at the end checks the rebuilt set.
            aGridRow.EnforceConstraints = false;


            decimal parentKey = 0;
            // At least one folder with this number must exist, or tDRow[0] throws. For example,
            // with folders 1, 2 and 3 and adFolder 2, folder 2's key K is kept along with every
            // child row whose key is K.
            PatientFolderDetail.PATIENT_FOLDERRow[] tDRow = (PatientFolderDetail.PATIENT_FOLDERRow[])aGridRow.PATIENT_FOLDER.Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName + " = " + adFolder);
            parentKey = tDRow[0].PATIENT_FOLDER_KEY;


            // Kept rows are copied into standalone tables with ImportRow before the source tables
            // are cleared, then merged back in.
            PatientFolderDetail.PATIENT_FOLDERDataTable dt = new PatientFolderDetail.PATIENT_FOLDERDataTable();

            foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in tDRow)
                dt.ImportRow(dr);

            //now that we have a parent row
            //find all rows with the same pk as i found above.
            PatientFolderDetail.ARCHIVED_FILMDataTable dtArchivedFilm = new PatientFolderDetail.ARCHIVED_FILMDataTable();
            PatientFolderDetail.LOANDataTable dtLoan = new PatientFolderDetail.LOANDataTable();
            PatientFolderDetail.PPSDataTable dtPPS = new PatientFolderDetail.PPSDataTable();

            PatientFolderDetail.ARCHIVED_FILMRow[] fdArchiveDataRows =
                (PatientFolderDetail.ARCHIVED_FILMRow[])aGridRow.ARCHIVED_FILM.Select(DSDetails.PatientFolderDetail.ARCHIVED_FILM.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + parentKey.ToString());
            foreach (PatientFolderDetail.ARCHIVED_FILMRow dr in fdArchiveDataRows)
                dtArchivedFilm.ImportRow(dr);
            PatientFolderDetail.LOANRow[] fdLoanRows =
                (PatientFolderDetail.LOANRow[])aGridRow.LOAN.Select(DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + parentKey.ToString());
            foreach (PatientFolderDetail.LOANRow dr in fdLoanRows)
                dtLoan.ImportRow(dr);
            PatientFolderDetail.PPSRow[] fdPPSRows =
                (PatientFolderDetail.PPSRow[])aGridRow.PPS.Select(DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + parentKey.ToString());
            foreach (PatientFolderDetail.PPSRow dr in fdPPSRows)
                dtPPS.ImportRow(dr);


            // Each table is emptied and refilled with only the copies kept above.
            aGridRow.PATIENT_FOLDER.Clear();
            aGridRow.PATIENT_FOLDER.Merge(dt);


            aGridRow.ARCHIVED_FILM.Clear();
            aGridRow.ARCHIVED_FILM.Merge(dtArchivedFilm);

            aGridRow.LOAN.Clear();
            aGridRow.LOAN.Merge(dtLoan);

            aGridRow.PPS.Clear();
            // DataSet.Merge of the PPS table puts its rows into the same-named PPS table of
            // aGridRow.
            aGridRow.Merge(dtPPS);

            foreach (DataTable tbl in aGridRow.Tables)
            {
                // Every SITE_PROT table that has a PATIENT_FOLDER_KEY column is filtered to
                // parentKey in the same way; the matching rows are selected before Clear and
                // imported back afterwards.
                if (tbl.TableName.StartsWith("SITE_PROT") && tbl.Columns.Contains(DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.ColumnName))
                {
                    DataRow[] drs = tbl.Select(DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + parentKey.ToString());
                    tbl.Clear();
                    foreach (DataRow dr in drs)
                        tbl.ImportRow(dr);
                }
            }


            // Re-enabling constraints validates the cut-down data set.
            aGridRow.EnforceConstraints = true;

        }

        /// <summary>
        /// Shorthand with folder key 0, meaning no folder chosen yet.
        /// </summary>
        private void ScannedText(string asActiveText, string aIssuer)
        {
            ScannedText(asActiveText, aIssuer, 0);
        }

        /// <summary>
        /// Resolves a typed patient ID, and optionally an issuer and a folder, to grid rows. It
        /// finds the person key, checks the folder against the current mode and then either removes
        /// that patient's rows or loads and adds the patient's folders. Each failure writes a
        /// status message, beeps and selects the active cell's text so the user can retype.
        /// </summary>
        private void ScannedText(string asActiveText, string aIssuer, decimal folderIdKey, bool keyIsFolderNumber = false, string folderDesc = "")
        {
            // When the key is a folder number, its text is what messages show; a folder-type key
            // keeps the description passed in.
            if (keyIsFolderNumber)
            {
                folderDesc = folderIdKey.ToString();
            }

            decimal personId = 0;
            decimal filterFolderId = 0;
            string mFirstTime = "Y";

            string formattedPid = MaskTextHelper.ApplyMask(GUIConfiguration.getInstance().IDMaskFormat, asActiveText);

            // -1 is passed to the ID lookup when no issuer is used or no issuer display name
            // matches.
            decimal decisuerKey = -1;

            if (GUIConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch)
            {
                // Single quotes in the issuer name are doubled so that the name stays a valid
                // string literal inside the filter expression.
                AssigningAuthority.ASSIGNING_AUTHORITYRow[] temparr = this.mAssigningAuthority.ASSIGNING_AUTHORITY.Select(this.mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn + " = '" + (aIssuer ?? "").Replace("'", "''") + "'") as AssigningAuthority.ASSIGNING_AUTHORITYRow[];
                if (temparr.Length > 0)
                {
                    decisuerKey = temparr[0].ASSIGNING_AUTHORITY_KEY;
                }


                // 0 means no patient ID row matched; see FindPatientID.
                personId = FindPatientID(asActiveText, decisuerKey);
                if (personId == 0)
                {
                    messages = string.Format(GUIIntercept.ApplyTranslation("No patient information for Patient ID: {0} Issuer: {1} was found."), formattedPid, aIssuer);

                    toolStripStatusLabel1.Text = messages;
                    System.Console.Beep();
                    ugFolders.ActiveCell.SelectAll();
                    return;
                }

            }
            else
            {
                personId = FindPatientID(asActiveText, decisuerKey);
                if (personId == 0)
                {
                    messages = string.Format(GUIIntercept.ApplyTranslation("No patient information for Patient ID: {0} was found."), formattedPid);
                    toolStripStatusLabel1.Text = messages;
                    System.Console.Beep();
                    ugFolders.ActiveCell.SelectAll();
                    return;
                }
            }

            // Skipped only in Single mode before a folder is chosen; in that case the branch
            // further down offers the patient's folders to pick from.
            if (!(rbOneFolder.Checked && folderIdKey == 0))
            {
                filterFolderId = FindFolderID(personId, folderIdKey, keyIsFolderNumber);

                // 999 is FindFolderID's marker for "no folder matched" in Single mode.
                if (filterFolderId == 999)
                {
                    messages = string.Format(GUIIntercept.ApplyTranslation("Folder Number: {0} could not be found for Patient ID: {1}."), folderDesc, formattedPid);

                    toolStripStatusLabel1.Text = messages;
                    System.Console.Beep();
                    ugFolders.ActiveCell.SelectAll();
                    return;
                }

                // Shows the resolved folder number in the row when the user did not type a number
                // and the mode is not All. Examples are the newest number in Latest mode or the
                // number found for a folder type.
                if (!keyIsFolderNumber && !this.rbAllFolders.Checked)
                {
                    this.ugFolders.ActiveRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value = filterFolderId;
                }
            }
            // In All mode FindFolderID returns 100 only so that the 999 check passes; resetting to
            // 0 makes AddGridRow keep every folder.
            if (rbAllFolders.Checked)
            {
                filterFolderId = 0;
            }

            #region Scanning

            // Remove branch: every grid row of this person is deleted when the person is already
            // listed.
            if (ScanIntoList == "RemoveFromList")
            {
                mdsPatient = RISDataStore.getInstance().getPatientFolderByPatientKey(personId).patientFolderDetail;
                if (mdsPatient.PATIENT_FOLDER.Count < 1)
                {
                     messages = string.Format(GUIIntercept.ApplyTranslation("No patient information for Patient ID: {0} was found."), formattedPid);

                    toolStripStatusLabel1.Text = messages;
                    System.Console.Beep();
                    ugFolders.ActiveCell.SelectAll();
                    return;
                }

                // ItemArray[1] is the second column in PopulateFolders' order, and its value is
                // compared with the person key.
                foreach (DataRow dr in this.wdtFolders.Rows)
                {
                    decimal testp = 0;
                    if (decimal.TryParse(dr.ItemArray[1].ToString(), out testp))
                    {
                        if (testp == personId)
                        {
                            messages = string.Format(GUIIntercept.ApplyTranslation("Patient ID: {0} has been removed from the list."), formattedPid);
                            toolStripStatusLabel1.Text = messages;

                            mFirstTime = "N";
                            //Delete Patient
                            for (int i = this.ugFolders.Rows.Count - 1; i >= 0; i--)
                            {
                                UltraGridRow dsBlankRow = this.ugFolders.Rows[i];

                                bool t = decimal.TryParse(dsBlankRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value.ToString(), out testp);
                                if (testp == personId)
                                {
                                    dsBlankRow.Delete(false);
                                }
                            }

                            this.ugFolders.ActiveCell.SelectAll();


                            return;
                        }
                    }
                }
                // Still "Y" here means no listed row matched this person.
                if (mFirstTime == "Y")
                {
                    messages = string.Format(GUIIntercept.ApplyTranslation("Patient ID: {0} is not in the list."), formattedPid);
                    toolStripStatusLabel1.Text = messages;
                    System.Console.Beep();
                    ugFolders.ActiveCell.SelectAll();
                    return;
                }
            }
            else
            {
                // Add branch: fetches the patient's folders and rebuilds PATIENT_FOLDER in
                // FOLDER_NUMBER order by sorting with Select, clearing and merging back.
                // Constraints are off while the parent rows are briefly gone.
                mdsPatient = RISDataStore.getInstance().getPatientFolderByPatientKey(personId).patientFolderDetail;
                mdsPatient.EnforceConstraints = false;
                PatientFolderDetail.PATIENT_FOLDERDataTable dt = new PatientFolderDetail.PATIENT_FOLDERDataTable();
                PatientFolderDetail.PATIENT_FOLDERRow[] tDRow = (PatientFolderDetail.PATIENT_FOLDERRow[])mdsPatient.PATIENT_FOLDER.Select("", DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName);
                foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in tDRow)
                    dt.ImportRow(dr);

                mdsPatient.PATIENT_FOLDER.Clear();
                mdsPatient.PATIENT_FOLDER.Merge(dt);
                mdsPatient.EnforceConstraints = true;

                // Outside Single mode, folder number 0 and all of its child rows are dropped.
                // ugFolders_KeyUp also refuses 0, as an archive folder that can not be moved.
                if (!rbOneFolder.Checked)
                {
                    FilterOutFolderDSFolderNumber(mdsPatient, 0);
                }


                // No PATIENT rows means no patient; otherwise no PATIENT_FOLDER rows means a
                // patient without folders. Each case gets its own message.
                if (mdsPatient.PATIENT.Count < 1)
                {
                    messages = string.Format(GUIIntercept.ApplyTranslation("There was no patient found for Patient ID {0}"), formattedPid);

                    toolStripStatusLabel1.Text = messages;
                    System.Console.Beep();
                    ugFolders.ActiveCell.SelectAll();
                }
                else if (mdsPatient.PATIENT_FOLDER.Count < 1)
                {
                    messages = string.Format(GUIIntercept.ApplyTranslation("Patient ID: {0} does not have any patient folders associated with it"), formattedPid);

                    toolStripStatusLabel1.Text = messages;
                    System.Console.Beep();
                }
                else
                {
                    // Single mode with no folder yet: the user picks or types the folder in the
                    // mFolderId cell, and Enter or Tab there calls back in with the folder key.
                    if (rbOneFolder.Checked && filterFolderId == 0)
                    {
                        //Selected single mode, not selected a folder id to filter on.
                        //Create a valuelist of available folders for selected pid
                        //Allow editing on grid cell
                        CreatePatientFolderTypesList(ugFolders, ugFolders.ActiveRow.Cells[mFolderId], mdsPatient);
                    }
                    else
                    {
                        // Stops when the grid already holds this person with this folder number,
                        // comparing ItemArray[1] and ItemArray[3]. For example, a listed person 55
                        // with folder 2 blocks a new scan of person 55 for folder 2.
                        foreach (DataRow dr in this.wdtFolders.Rows)
                        {
                            decimal ptt = 0;
                            decimal fnn = 0;

                            if (decimal.TryParse(dr.ItemArray[1].ToString(), out ptt))
                                decimal.TryParse(dr.ItemArray[3].ToString(), out fnn);
                            if ((ptt == personId) && (filterFolderId == fnn))
                            {
                                messages = string.Format(GUIIntercept.ApplyTranslation("The Patient ID: {0} and Folder Number {1} already exists."), formattedPid, folderDesc);

                                toolStripStatusLabel1.Text = messages;
                                System.Console.Beep();
                                this.ugFolders.ActiveCell.SelectAll();
                                return;
                            }
                        }

                        // In All mode filterFolderId is 0 here, so every remaining folder is
                        // offered to AddGridRow.
                        AddGridRow(mdsPatient, aIssuer, filterFolderId);

                        // All mode with no new row written means every folder of the patient was
                        // already listed.
                        if (mdRowToAdd == 0 && this.rbAllFolders.Checked == true)
                        {
                             messages = string.Format(GUIIntercept.ApplyTranslation("All folders for Patient ID: {0} have already been added to the to be moved list."), formattedPid);
                            toolStripStatusLabel1.Text = messages;
                            System.Console.Beep();
                            ugFolders.ActiveCell.SelectAll();
                        }
                        else if (!ugFolders.ActiveCell.IsInEditMode)
                        {
                            // Returns the cell to edit mode when the row was written but editing
                            // had ended.
                            ugFolders.PerformAction(UltraGridAction.EnterEditMode, false, false);
                        }
                        else
                        {
                            // While still in edit mode, the status text is cleared and a new blank
                            // entry row opens for the next scan.
                            ugFolders.ActiveCell.SelectAll();
                            messages = "";
                            toolStripStatusLabel1.Text = messages;
                            btnAdd_Click(null, null);
                        }
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Makes the mFolderId column editable. In folder-type mode it also attaches a list of this
        /// patient's folder-type descriptions to the given cell. In folder-number mode no list is
        /// built, and the user types the number.
        /// </summary>
        private void CreatePatientFolderTypesList(UltraGrid ug, UltraGridCell cell, PatientFolderDetail pfd)
        {
            // Only folders with a FOLDER_TYPE_KEY contribute, and types missing from mLocations
            // are skipped.
            if (this.mFolderId == msFolderTypeColumnName)
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("DESCRIPTION");
                foreach (PatientFolderDetail.PATIENT_FOLDERRow pfr in (DataRow[])pfd.PATIENT_FOLDER.Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName + " IS NOT NULL"))
                {
                    PatientFolderLocation.PATIENT_FOLDER_TYPERow pf = this.mLocations.PATIENT_FOLDER_TYPE.FindByPATIENT_FOLDER_TYPE_KEY(pfr.FOLDER_TYPE_KEY);
                    if (pf != null)
                    {
                        dt.Rows.Add(pf.DESCRIPTION);
                    }
                }

                BindableValueList bvl;

                bvl = new BindableValueList();
                // The sort and display column are named through
                // PATIENT_FOLDER_TYPE.DESCRIPTIONColumn, so that name must match the "DESCRIPTION"
                // column created above.
                DataView DV = new DataView(dt, "",
                    this.mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);

                bvl.DataSource = DV;
                bvl.DisplayMember = this.mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName;
                bvl.BindingContext = this.BindingContext;
                cell.ValueList = bvl;
                cell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownValidate;
            }

            // CellActivation is set per column, so ugFolders_AfterRowActivate resets it on the
            // next row change.
            foreach (UltraGridColumn ugc in ugFolders.DisplayLayout.Bands[0].Columns)
            {
                if (ugc.Key == mFolderId)
                {
                    ugc.CellActivation = Activation.AllowEdit;
                }
            }
        }
        private void txtScanPatientPersonKey_KeyUp(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Opens a blank entry row as soon as the form appears, so that scanning can start right
        /// away.
        /// </summary>
        private void ContextAwareBatchFilmMove_Shown(object sender, EventArgs e)
        {
            this.btnAdd_Click(null, null);


        }

        /// <summary>
        /// Flags "STOP" when the grid is empty or its first cell is empty. Otherwise it reloads
        /// LoaderDS by merging the folder data set of each listed person.
        /// </summary>
        private void SetBatchMoveRows(DataSetContainer aDSC)
        {
            // Rows[0][0] is the PATIENT_ID of the first row.
            if (wdtFolders.Rows.Count == 0 ||
                wdtFolders.Rows[0][0].ToString() == "")
            {
                killApp = "STOP";
            }
            else
            {
                DataSet ds = new DataSet();
                LoaderDS.Clear();
                // ItemArray[1] is read as the person key; when it does not parse, ds keeps the
                // previous row's data set and that data set is merged again.
                foreach (DataRow dr in wdtFolders.Rows)
                {
                    decimal ptKey = 0;
                    if (decimal.TryParse(dr.ItemArray[1].ToString(), out ptKey))
                    {
                        ds = RISDataStore.getInstance().getPatientFolderByPatientKey(ptKey).patientFolderDetail;
                    }
                    LoaderDS.Merge(ds);
                }
            }

        }

        /// <summary>
        /// Returns the PATIENT_PERSON_KEY for a typed ID, or 0 when the text is empty or no ID row
        /// matches exactly.
        /// </summary>
        private decimal FindPatientID(string wdPatientKey, decimal wdIssuerKey)
        {
            // Empty input never reaches the server.
            if (wdPatientKey.Length < 1)
                return 0;

            // The mask is removed and the text is trimmed and upper-cased, so the comparison below
            // ignores case and mask literals.
            string formattedPID = MaskTextHelper.RemoveMask(GUIConfiguration.getInstance().IDMaskFormat, wdPatientKey.Trim().ToUpper());

            patientDetailDS = RISDataStore.getInstance().getPatientDetailByPatientID(formattedPID, wdIssuerKey).patientDetail;

            // The server may return several ID rows; only one whose upper-cased ID equals the
            // cleaned input counts.
            foreach (PatientDetail.PATIENT_ID_LISTRow dr in patientDetailDS.PATIENT_ID_LIST.Rows)
            {
                if (dr.PATIENT_ID.ToString().ToUpper() == formattedPID)
                {
                    return dr.PATIENT_PERSON_KEY;
                }
            }


            return 0;
        }

        /// <summary>
        /// Maps the current mode to a folder number for ScannedText. Latest mode returns the
        /// highest number. All mode returns the fixed marker 100. Single mode returns the number of
        /// the folder matching a number or a type key, or 999 when none matches.
        /// </summary>
        private decimal FindFolderID(decimal wdPatientKey, decimal folderIdKey, bool keyIsFolderNum = true)
        {
            // A numeric key is the starting floor. For example, folders 1 and 3 with key 2 give 3;
            // with a type key the floor is 0, so the result is 3.
            if (rbNewestFolder.Checked)
            {
                mdsPatient = RISDataStore.getInstance().getPatientFolderByPatientKey(wdPatientKey).patientFolderDetail;
                decimal t = 0;
                if (keyIsFolderNum)
                {
                    t = folderIdKey;
                }
                foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in mdsPatient.PATIENT_FOLDER.Rows)
                {
                    if (dr.FOLDER_NUMBER > t)
                    {
                        t = dr.FOLDER_NUMBER;
                    }
                }
                return t;
            }
            else if (rbAllFolders.Checked)
            {
                // 100 only needs to differ from 999; ScannedText replaces it with 0 right after.
                return 100;
            }
            else
            {
                // Reloads mdsPatient, which the caller reloads again in its add branch.
                mdsPatient = RISDataStore.getInstance().getPatientFolderByPatientKey(wdPatientKey).patientFolderDetail;

                foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in mdsPatient.PATIENT_FOLDER.Rows)
                {
                    if ((keyIsFolderNum && dr.FOLDER_NUMBER == folderIdKey) ||
                        (!keyIsFolderNum && dr.FOLDER_TYPE_KEY == folderIdKey))
                    {
                        return dr.FOLDER_NUMBER;
                    }
                }

                // Marker read by ScannedText as "folder not found".
                return 999;
            }
        }

        /// <summary>
        /// Runs when the grid binds. It gives both location columns one shared drop-down of active
        /// locations, applies the configured ID mask to PATIENT_ID and leaves only PATIENT_ID and
        /// PATIENT_ISSUER editable.
        /// </summary>
        private void ugFolders_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            //Setup ValueLists Once for Home Location and CurrentLocation
            BindableValueList bvl = new BindableValueList();
            DataView DV = new DataView(this.mLocations.PATIENT_FOLDER_LOCATION, "",
                mLocations.PATIENT_FOLDER_LOCATION.NAMEColumn.ColumnName, DataViewRowState.CurrentRows);
            // Inactive locations are left out of the list.
            DV.RowFilter = "ACTIVE = 'Y'";

            bvl.DataSource = DV;
            bvl.DisplayMember = this.mLocations.PATIENT_FOLDER_LOCATION.DESCRIPTIONColumn.ColumnName;
            bvl.BindingContext = this.BindingContext;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].ValueList = bvl;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].ValueList = bvl;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;


            e.Layout.Bands[0].Columns[ContextAwareBatchFilmMove.msPatientIDColumnName].MaskInput = GUIConfiguration.getInstance().IDMaskFormat;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].PromptChar = GUIConfiguration.getInstance().MaskPromptChar;
            // Literals stay in the displayed text and the clipboard text; ugFolders_KeyUp removes
            // the mask again before any lookup.
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskClipMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;
            // Every other column, including the folder columns, starts read-only;
            // CreatePatientFolderTypesList opens the folder column when needed.
            foreach (UltraGridColumn ugc in e.Layout.Bands[0].Columns)
            {
                if (ugc.Key == msPatientIDColumnName || ugc.Key == msPatientIssuerColumnName)
                {
                    ugc.CellActivation = Activation.AllowEdit;
                }
                else
                {
                    ugc.CellActivation = Activation.Disabled;
                }
            }
        }

        /// <summary>
        /// Replaces the grid's error handling. A PATIENT_ID value that fails the mask is stored
        /// raw. The editor's invalid-value error is silenced. Bad person-key or folder-number
        /// values become a status message.
        /// </summary>
        private void ugFolders_Error(object sender, ErrorEventArgs e)
        {
            if (e.DataErrorInfo != null)
            {
                // Clearing the mask lets the invalid text be stored, and restoring it afterwards
                // keeps the mask for later input; cancelling suppresses the grid's message.
                if (e.DataErrorInfo.Cell.Column.Key == msPatientIDColumnName)
                {
                    e.DataErrorInfo.Cell.Column.MaskInput = "";
                    e.DataErrorInfo.Cell.Value = e.DataErrorInfo.InvalidValue;
                    e.DataErrorInfo.Cell.Column.MaskInput = GUIConfiguration.getInstance().IDMaskFormat;
                    e.Cancel = true;
                }
                else
                {
                    try
                    {
                        // Matches the grid's English error text exactly.
                        if (e.DataErrorInfo.ErrorText == "Unable to update the data value: Value in the editor is not valid.")
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    catch
                    {
                    }

                    // Any exception in this block falls through to the catch, which reports only
                    // mask-input errors.
                    UltraGrid g = sender as UltraGrid;
                    try
                    {
                        if (e.DataErrorInfo.Cell.Column.Key == DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName
                            || e.DataErrorInfo.Cell.Column.Key == DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName)
                        {
                            // Beeps only when the same message is not already shown, so repeated
                            // errors beep once.
                            if (toolStripStatusLabel1.Text != (GUIIntercept.ApplyTranslation("Folder Number is not a valid value.")))
                            {
                                System.Console.Beep();
                            }
                            messages = GUIIntercept.ApplyTranslation("Folder Number is not a valid value.");
                            this.toolStripStatusLabel1.Text = messages;
                            g.ActiveCell.SelectAll();
                            e.Cancel = true;
                        }
                    }
                    catch
                    {
                        if (e.ErrorType == ErrorType.MaskInput)
                        {
                            if (e.ErrorText == "Invalid character typed.")
                            {
                                messages = GUIIntercept.ApplyTranslation("Invalid Character Typed.");
                                this.toolStripStatusLabel1.Text = messages;

                            }
                        }

                    }
                }

            }

        }

        /// <summary>
        /// Runs for each initialized row. With fewer than two rows, only the entry row exists, so
        /// Add, Remove, Clear All and Relocate are disabled. For example, 1 row disables them and 2
        /// rows enable them. The row's PATIENT_ID cell is then focused in edit mode with its text
        /// selected.
        /// </summary>
        private void ugFolders_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (ugFolders.Rows.Count < 2)
            {
                btnAdd.Enabled = false;
                btnRemove.Enabled = false;
                btnClear.Enabled = false;
                ok1.Enabled = false;
            }
            else
            {
                btnAdd.Enabled = true;
                btnRemove.Enabled = true;
                btnClear.Enabled = true;
                ok1.Enabled = true;
            }
            // Focus moves to whichever row was initialized last.
            UltraGrid v = (UltraGrid)sender;
            e.Row.Activate();
            UltraGridCell dsBlankCell = e.Row.Cells[ContextAwareBatchFilmMove.msPatientIDColumnName];
            v.ActiveCell = dsBlankCell;
            v.PerformAction(UltraGridAction.EnterEditMode, false, false);

            if (v.ActiveCell != null)
            {
                if (v.ActiveCell.IsInEditMode)
                {
                    if (v.ActiveCell.Editor != null)
                    {
                        v.ActiveCell.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// On Enter or Tab without modifiers, pads the typed ID, fills in a missing issuer and
        /// sends the row to ScannedText. Which column has focus and which mode is checked decide
        /// whether the lookup runs now or focus moves on first.
        /// </summary>
        private void ugFolders_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                if (!e.Alt && !e.Control && !e.Shift)
                {
                    UltraGrid ug = sender as UltraGrid;
                    UltraGridRow ugr = ugFolders.ActiveRow;
                    decimal dFolderIDColumn = 0;

                    // Falls back to the row's first cell, PATIENT_ID, when no cell is active.
                    if (ug.ActiveCell == null)
                        ug.ActiveCell = ugr.Cells[0];

                    UltraGridCell ugc = ug.ActiveCell;

                    // Unmasked ID used for every lookup below.
                    string formattedPatientID = MaskTextHelper.RemoveMask(GUIConfiguration.getInstance().IDMaskFormat, ugr.Cells[msPatientIDColumnName].Text.Trim().ToUpper());

                    if (!formattedPatientID.IsNullEmptyOrSpaces())
                    {
                        // Short IDs are left-padded with zeros and written back masked. For
                        // example, a pad length of 8 turns "1234" into "00001234".
                        if (formattedPatientID.Length < GUIConfiguration.getInstance().FilmBatchActionsPadPID)
                        {
                            formattedPatientID = formattedPatientID.PadLeft(GUIConfiguration.getInstance().FilmBatchActionsPadPID, '0');
                            ugr.Cells[ContextAwareBatchFilmMove.msPatientIDColumnName].Value = MaskTextHelper.ApplyMask(GUIConfiguration.getInstance().IDMaskFormat,
                                formattedPatientID);
                        }
                    }

                    // The issuer is taken from the cell's displayed Text first, then from its
                    // Value.
                    string PatientIssuer = string.Empty;
                    if (GUIConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch)
                    {
                        if (!string.IsNullOrEmpty(ugr.Cells[msPatientIssuerColumnName].Text))
                        {
                            PatientIssuer = ugr.Cells[msPatientIssuerColumnName].Text;
                        }
                        else if (!string.IsNullOrEmpty(ugr.Cells[msPatientIssuerColumnName].Value.ToString()))
                        {
                            PatientIssuer = ugr.Cells[msPatientIssuerColumnName].Value.ToString();
                        }

                        // With no issuer, the first key press only fills in a default issuer and
                        // moves to the issuer cell; a second press there runs the lookup.
                        if (string.IsNullOrEmpty(PatientIssuer) && ugc.Column.Key == ContextAwareBatchFilmMove.msPatientIDColumnName)
                        {
                            //Do not want to dump focus into new cell, allow user to tab when valid data
                            if (ug.Rows.Count == 1)
                            {
                                // For the first row, the default is the ASSIGNING_AUTHORITY of the
                                // resource row keyed by ActiveUser. Its DISPLAY_NAME is written
                                // because the issuer list shows display names, and the key must
                                // exist or Find returns null.
                                PersonResource.RESOURCE_IDRow wdDefaultIssuerkey = this.mPersonResource.RESOURCE_ID.FindByRESOURCE_ID_KEY(ActiveUser);
                                if (wdDefaultIssuerkey != null && !wdDefaultIssuerkey.IsASSIGNING_AUTHORITYNull())
                                {
                                    decimal tryKey = 0;
                                    if (decimal.TryParse(wdDefaultIssuerkey.ASSIGNING_AUTHORITY, out tryKey))
                                    {
                                        ugr.Cells[ContextAwareBatchFilmMove.msPatientIssuerColumnName].Value = this.mAssigningAuthority.ASSIGNING_AUTHORITY.FindByASSIGNING_AUTHORITY_KEY(tryKey).DISPLAY_NAME;
                                    }
                                }
                            }
                            else
                            {
                                //Use Issuer from 1st row of same type column
                                ugr.Cells[ContextAwareBatchFilmMove.msPatientIssuerColumnName].Value = ug.Rows[0].Cells[ContextAwareBatchFilmMove.msPatientIssuerColumnName].Value;
                            }
                            // Handled stops the grid from moving focus itself.
                            e.Handled = true;
                            ugr.Cells[ContextAwareBatchFilmMove.msPatientIssuerColumnName].Activate();
                            ug.PerformAction(UltraGridAction.EnterEditMode, false, false);
                            return;
                        }
                        else if (string.IsNullOrEmpty(PatientIssuer) && ugc.Column.Key == ContextAwareBatchFilmMove.msPatientIssuerColumnName)
                        {
                            e.Handled = true;
                            return;
                        }
                    }


                    // Outside Single mode, Enter on the ID or issuer cell looks up the patient and
                    // adds the folders at once.
                    if ((ugc.Column.Key == ContextAwareBatchFilmMove.msPatientIDColumnName || ugc.Column.Key == ContextAwareBatchFilmMove.msPatientIssuerColumnName) && rbOneFolder.Checked == false)
                    {
                        ScannedText(formattedPatientID, PatientIssuer);

                    }
                    else if (ugc.Column.Key == ContextAwareBatchFilmMove.msPatientIDColumnName || ugc.Column.Key == ContextAwareBatchFilmMove.msPatientIssuerColumnName)
                    {
                        // In Single mode, the patient is checked and focus then moves to the
                        // folder cell for the folder choice.
                        ScannedText(formattedPatientID, PatientIssuer);
                        e.Handled = true;
                        ugr.Cells[mFolderId].Activate();
                        ug.PerformAction(UltraGridAction.EnterEditMode, false, false);
                    }
                    else if (ugc.Column.Key == mFolderId)
                    {
                        // Folder cell: the folder choice is checked and turned into a key before
                        // ScannedText runs.
                        e.Handled = true;
                        string displayText = ugc.Text;
                        if (mFolderId == msFolderTypeColumnName)
                        {
                            // Folder type: the description is matched with quotes doubled, and no
                            // match is reported with the blank message.
                            DataRow[] drPFL = mLocations.PATIENT_FOLDER_TYPE.Select(this.mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName + "='" + (ugc.Text ?? "").Replace("'", "''") + "'");
                            if (drPFL.Length < 1)
                            {
                                toolStripStatusLabel1.Text = GUIIntercept.ApplyTranslation("Folder Type can not be blank.");
                                System.Console.Beep();
                                return;
                            }
                            dFolderIDColumn = (decimal)drPFL[0][mLocations.PATIENT_FOLDER_TYPE.PATIENT_FOLDER_TYPE_KEYColumn.ColumnName];
                        }
                        else
                        {
                            // TryParse leaves 0 on failure. A literal "0" is refused as an archive
                            // folder, and any other text that yields 0, such as "abc" or "00", is
                            // refused as invalid.
                            decimal.TryParse(ugc.Text, out dFolderIDColumn);

                            if (ugc.Text.Trim().Length < 1)
                            {
                                toolStripStatusLabel1.Text = GUIIntercept.ApplyTranslation("Folder Number can not be blank.");
                                System.Console.Beep();
                                return;
                            }
                            if (dFolderIDColumn == 0 && ugc.Text == "0")
                            {
                                string dialogString = GUIIntercept.ApplyTranslation("Folder Number: {0} is a PACS Archieve Folder and can not be moved.");

                                toolStripStatusLabel1.Text = String.Format(dialogString, ugc.Text);
                                System.Console.Beep();
                                return;
                            }
                            else if (dFolderIDColumn == 0)
                            {
                                toolStripStatusLabel1.Text = GUIIntercept.ApplyTranslation("Folder Number is not a valid value.");
                                System.Console.Beep();
                                return;
                            }
                        }

                        // keyIsFolderNumber is true in folder-number mode, and displayText is what
                        // messages show.
                        ScannedText(formattedPatientID, PatientIssuer, dFolderIDColumn, this.mFolderId != msFolderTypeColumnName, displayText);
                    }
                }
            }
        }

        /// <summary>
        /// Returns focus to the last row's PATIENT_ID cell after a mode change; the mode itself is
        /// read from the radio buttons on each scan.
        /// </summary>
        private void rb_Mode_Folder_Click(object sender, EventArgs e)
        {
            if (this.ugFolders.Rows.Count > 0)
            {
                ugFolders.Rows[ugFolders.Rows.Count - 1].Activate();
                ugFolders.Rows[ugFolders.Rows.Count - 1].Cells[msPatientIDColumnName].Activate();
                ugFolders.Select();
                ugFolders.PerformAction(UltraGridAction.EnterEditMode, false, false);

            }
        }

        /// <summary>
        /// Ends any cell edit when focus leaves the grid.
        /// </summary>
        private void ugFolders_Leave(object sender, EventArgs e)
        {
            UltraGrid ug = sender as UltraGrid;
            ug.PerformAction(UltraGridAction.ExitEditMode, false, false);
        }

        private void ultraDropDownButton1_Click(object sender, EventArgs e)
        {

        }

        private void ok1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A row with a patient name is fully locked. A blank row allows editing only of PATIENT_ID
        /// and PATIENT_ISSUER and focuses PATIENT_ID. Because activation is per column, the lock
        /// follows whichever row is active.
        /// </summary>
        private void ugFolders_AfterRowActivate(object sender, EventArgs e)
        {
            UltraGrid ug = sender as UltraGrid;

            if (ug.ActiveRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
            {
                foreach (UltraGridColumn ugc in ug.DisplayLayout.Bands[0].Columns)
                {
                    ugc.CellActivation = Activation.Disabled;
                }
            }
            else
            {
                foreach (UltraGridColumn ugc in ug.DisplayLayout.Bands[0].Columns)
                {
                    if (ugc.Key == msPatientIDColumnName || ugc.Key == msPatientIssuerColumnName)
                    {
                        ugc.CellActivation = Activation.AllowEdit;
                    }
                    else
                    {
                        ugc.CellActivation = Activation.Disabled;
                    }
                }

                ug.ActiveRow.Cells[msPatientIDColumnName].Activate();
            }

        }

        #region Context Menu

        /// <summary>
        /// Each context-menu item calls the matching button handler.
        /// </summary>
        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btnAdd_Click(null, null);
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btnRemove_Click(null, null);
        }

        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btnReset_Click(null, null);
        }

        #endregion

        /// <summary>
        /// Checks the radio button stored as the user's FolderSelectionMode, with All as the
        /// fallback for any unknown value. This runs on every Layout event, so the check is
        /// reapplied whenever the form lays out again.
        /// </summary>
        private void ContextAwareBatchFilmMove_Layout(object sender, LayoutEventArgs e)
        {
            string strSelectedFolderMode = UserPreferenceContainer.getInstance(RISDataStore.getInstance().UserName).FolderSelectionMode;
            if (strSelectedFolderMode == FOLDER_SELECTION_MODE.ALLFOLDERS.ToString())
                rbAllFolders.Checked = true;
            else if (strSelectedFolderMode == FOLDER_SELECTION_MODE.NEWESTFOLDER.ToString())
                rbNewestFolder.Checked = true;
            else if (strSelectedFolderMode == FOLDER_SELECTION_MODE.SINGLE.ToString())
                rbOneFolder.Checked = true;
            else
                rbAllFolders.Checked = true;
        }

        /// <summary>
        /// Both overloads answer false for any criteria.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria)
        {
            return false;
        }
        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            return false;
        }

        /// <summary>
        /// Added a event handler to prevent resizing the columns when using keyboard to navigate
        /// while holding CTRL ALT SHIFT. This caused sizing issues.
        /// </summary>
        private void ugFolders_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking Enter and Tab handled at key-down stops the grid's own navigation, so that
            // ugFolders_KeyUp decides where focus goes.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                if (!e.Alt && !e.Control && !e.Shift)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Removes from every table that has a PATIENT_FOLDER_KEY column the rows carrying that
        /// key. Rows.Remove detaches the rows outright instead of marking them deleted. Always
        /// returns true.
        /// </summary>
        private bool FilterFolderDSFilterOutFolderKey(PatientFolderDetail adsSourceRows, decimal wdFolderKey)
        {
            PatientFolderDetail keepRowsDS = new PatientFolderDetail();
            // Constraints are off so that parent folder rows can be removed before or after their
            // children.
            adsSourceRows.EnforceConstraints = false;

            foreach (DataTable dt in adsSourceRows.Tables)
            {
                if (dt.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName))
                {
                    DataRow[] tDRow = dt.Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + wdFolderKey.ToString());
                    // Tables without matching rows are left untouched.
                    if (tDRow.Length != 0)
                    {
                        foreach (DataRow dr in tDRow)
                            dt.Rows.Remove(dr);
                    }
                }
            }

            adsSourceRows.EnforceConstraints = true;


            return true;
        }

        /// <summary>
        /// Removes each PATIENT_FOLDER row with the given number, together with all of its child
        /// rows, and always returns true. For example, folder number 0 with key 17 removes every
        /// row keyed 17 from every table.
        /// </summary>
        private bool FilterOutFolderDSFolderNumber(PatientFolderDetail adsSourceRows, int aiFolderNumber)
        {
            bool success = true;

            // The number is placed straight into the filter expression as an integer.
            PatientFolderDetail.PATIENT_FOLDERRow[] dr = (PatientFolderDetail.PATIENT_FOLDERRow[])adsSourceRows.PATIENT_FOLDER.Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName + " = " + aiFolderNumber.ToString());
            foreach (PatientFolderDetail.PATIENT_FOLDERRow PFrow in dr)
            {
                // Rows whose key is 0 or less are skipped.
                if (PFrow.PATIENT_FOLDER_KEY > (decimal)0)
                    FilterFolderDSFilterOutFolderKey(adsSourceRows, PFrow.PATIENT_FOLDER_KEY);
            }
            return success;
        }

        private void cbxPatientFolderLocation_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container before the base class cleanup.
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.cbxPatientFolderLocation = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.ugbSelection = new Infragistics.Win.Misc.UltraGroupBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ugFolders = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ugbFolderMode = new Infragistics.Win.Misc.UltraGroupBox();
            this.rbNewestFolder = new System.Windows.Forms.RadioButton();
            this.rbOneFolder = new System.Windows.Forms.RadioButton();
            this.rbAllFolders = new System.Windows.Forms.RadioButton();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbSelection)).BeginInit();
            this.ugbSelection.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugFolders)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbFolderMode)).BeginInit();
            this.ugbFolderMode.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.ultraGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.ultraGroupBox1.Controls.Add(this.cbxPatientFolderLocation);
            this.ultraGroupBox1.Location = new System.Drawing.Point(3, 274);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(884, 147);
            this.ultraGroupBox1.TabIndex = 25;
            this.ultraGroupBox1.Text = "Destination for folders";
            // 
            // cbxPatientFolderLocation
            // 
            this.cbxPatientFolderLocation.AllowDefaultsToAddInactiveItems = true;
            this.cbxPatientFolderLocation.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbxPatientFolderLocation.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxPatientFolderLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPatientFolderLocation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxPatientFolderLocation.FormattingEnabled = true;
            this.cbxPatientFolderLocation.Location = new System.Drawing.Point(12, 28);
            this.cbxPatientFolderLocation.MaxDropDownItems = 20;
            this.cbxPatientFolderLocation.Name = "cbxPatientFolderLocation";
            this.cbxPatientFolderLocation.Size = new System.Drawing.Size(295, 21);
            this.cbxPatientFolderLocation.TabIndex = 8;
            this.cbxPatientFolderLocation.Click += new System.EventHandler(this.cbxPatientFolderLocation_Click);
            // 
            // ugbSelection
            // 
            this.ugbSelection.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.ugbSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ugbSelection.ContextMenuStrip = this.contextMenuStrip1;
            this.ugbSelection.Controls.Add(this.statusStrip1);
            this.ugbSelection.Controls.Add(this.ugFolders);
            this.ugbSelection.Controls.Add(this.ugbFolderMode);
            this.ugbSelection.Controls.Add(this.btnRemove);
            this.ugbSelection.Controls.Add(this.btnAdd);
            this.ugbSelection.Controls.Add(this.btnClear);
            this.ugbSelection.Location = new System.Drawing.Point(3, 12);
            this.ugbSelection.Name = "ugbSelection";
            this.ugbSelection.Size = new System.Drawing.Size(884, 256);
            this.ugbSelection.TabIndex = 24;
            this.ugbSelection.Text = "Folders to be moved";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.resetToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(119, 70);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.resetToolStripMenuItem.Text = "Clear All";
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(3, 231);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(878, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 26;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.toolStripStatusLabel1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusLabel1.ForeColor = System.Drawing.Color.Red;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(129, 17);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // ugFolders
            // 
            this.ugFolders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugFolders.DisplayLayout.Appearance = appearance1;
            this.ugFolders.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugFolders.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugFolders.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugFolders.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugFolders.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugFolders.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugFolders.DisplayLayout.MaxColScrollRegions = 1;
            this.ugFolders.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugFolders.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugFolders.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugFolders.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugFolders.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugFolders.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugFolders.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugFolders.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugFolders.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugFolders.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugFolders.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugFolders.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.ugFolders.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugFolders.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugFolders.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.ugFolders.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugFolders.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugFolders.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugFolders.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugFolders.Location = new System.Drawing.Point(12, 30);
            this.ugFolders.Name = "ugFolders";
            this.ugFolders.Size = new System.Drawing.Size(863, 164);
            this.ugFolders.TabIndex = 25;
            this.ugFolders.Text = "ultraGrid1";
            this.ugFolders.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugFolders_InitializeLayout);
            this.ugFolders.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ugFolders_InitializeRow);
            this.ugFolders.AfterRowActivate += new System.EventHandler(this.ugFolders_AfterRowActivate);
            this.ugFolders.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this.ugFolders_Error);
            this.ugFolders.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ugFolders_KeyDown);
            this.ugFolders.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ugFolders_KeyUp);
            this.ugFolders.Leave += new System.EventHandler(this.ugFolders_Leave);
            // 
            // ugbFolderMode
            // 
            this.ugbFolderMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ugbFolderMode.Controls.Add(this.rbNewestFolder);
            this.ugbFolderMode.Controls.Add(this.rbOneFolder);
            this.ugbFolderMode.Controls.Add(this.rbAllFolders);
            this.ugbFolderMode.Location = new System.Drawing.Point(12, 200);
            this.ugbFolderMode.Name = "ugbFolderMode";
            this.ugbFolderMode.Size = new System.Drawing.Size(371, 28);
            this.ugbFolderMode.TabIndex = 24;
            // 
            // rbNewestFolder
            // 
            this.rbNewestFolder.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.rbNewestFolder.AutoSize = true;
            this.rbNewestFolder.Location = new System.Drawing.Point(262, 5);
            this.rbNewestFolder.Name = "rbNewestFolder";
            this.rbNewestFolder.Size = new System.Drawing.Size(83, 17);
            this.rbNewestFolder.TabIndex = 6;
            this.rbNewestFolder.Text = "Latest folder";
            this.rbNewestFolder.UseVisualStyleBackColor = true;
            this.rbNewestFolder.Click += new System.EventHandler(this.rb_Mode_Folder_Click);
            // 
            // rbOneFolder
            // 
            this.rbOneFolder.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.rbOneFolder.AutoSize = true;
            this.rbOneFolder.Location = new System.Drawing.Point(132, 5);
            this.rbOneFolder.Name = "rbOneFolder";
            this.rbOneFolder.Size = new System.Drawing.Size(83, 17);
            this.rbOneFolder.TabIndex = 5;
            this.rbOneFolder.Text = "Single folder";
            this.rbOneFolder.UseVisualStyleBackColor = true;
            this.rbOneFolder.Click += new System.EventHandler(this.rb_Mode_Folder_Click);
            // 
            // rbAllFolders
            // 
            this.rbAllFolders.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.rbAllFolders.AutoSize = true;
            this.rbAllFolders.Checked = true;
            this.rbAllFolders.Location = new System.Drawing.Point(6, 5);
            this.rbAllFolders.Name = "rbAllFolders";
            this.rbAllFolders.Size = new System.Drawing.Size(70, 17);
            this.rbAllFolders.TabIndex = 4;
            this.rbAllFolders.TabStop = true;
            this.rbAllFolders.Text = "All folders";
            this.rbAllFolders.UseVisualStyleBackColor = true;
            this.rbAllFolders.Click += new System.EventHandler(this.rb_Mode_Folder_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleName = "UI.FilmManagement.FolderMove.Buttons.Remove";
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Location = new System.Drawing.Point(720, 203);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 25);
            this.btnRemove.TabIndex = 21;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleName = "UI.FilmManagement.FolderMove.Buttons.Add";
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(639, 203);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 25);
            this.btnAdd.TabIndex = 16;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnClear
            // 
            this.btnClear.AccessibleName = "UI.FilmManagement.FolderMove.Buttons.Clear";
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.Location = new System.Drawing.Point(800, 203);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 25);
            this.btnClear.TabIndex = 20;
            this.btnClear.Text = "Clear All";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.FilmManagement.FolderMove.Buttons.Relocate";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "Relocate";
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(733, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 0;
            this.ok1.WebServiceMethod = "updatePatientFolder";
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.FilmManagement.FolderMove.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "Close";
            this.cancel1.Location = new System.Drawing.Point(814, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 434);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(892, 32);
            this.flowLayoutPanel1.TabIndex = 26;
            // 
            // ContextAwareBatchFilmMove
            // 
            this.AccessibleName = "UI.FilmManagement.FolderMove.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(892, 466);
            this.ContextMember = "PatientPK";
            this.Controls.Add(this.ugbSelection);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.ultraGroupBox1);
            this.GetDataOnLoad = false;
            this.Name = "ContextAwareBatchFilmMove";
            this.Text = "ContextAwareBatchFilmMove";
            this.WebServiceMethod = "getPatientFolderByPatientKey";
            this.Load += new System.EventHandler(this.ContextAwareBatchFilmMove_Load);
            this.Shown += new System.EventHandler(this.ContextAwareBatchFilmMove_Shown);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ContextAwareBatchFilmMove_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbSelection)).EndInit();
            this.ugbSelection.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugFolders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbFolderMode)).EndInit();
            this.ugbFolderMode.ResumeLayout(false);
            this.ugbFolderMode.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
