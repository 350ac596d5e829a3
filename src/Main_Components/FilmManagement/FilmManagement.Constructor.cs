/*
 * Builds the film and folder management window and checks the fields of the grid's active row. The
 * constructor does the setup: it sets captions and builds the grid's right-click menu, with every
 * item carrying a tag string. It also places the Patient_Film_Management data window in the first
 * panel of splitContainer1, creates the warning-marker picture boxes and reads the patient ID mask
 * and the loan status keys from configuration. DoCellValidation tests seven fields of the active
 * row and hands each result to addToValidationList. It then walks the editable children of each
 * group-by row and moves the matching marker beside every invalid, visible cell, returning the
 * number of matches. The constructor must run first, because DoCellValidation hides, moves and
 * shows the markers it creates. LoadFilmManager without a folder key forwards to the fuller
 * overload with -1.
 */
namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinGrid;
    using log4net;
    using Velneto.LandeTor.Lib.util;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.DataWindow.DataWindowBase;
    using Velneto.LandeTor.r2Common.Utils;
    using Datastore.WebReference;
    using System.Configuration;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Infragistics.Win;

    /// <summary>
    /// Film Manager
    /// </summary>
    public partial class FilmManagement : RISForm
    {
        /// <summary>
        /// The Film/Folder Management dw
        /// </summary>
        public Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow FilManagementDW = null;
        /// <summary>
        /// decimal
        /// </summary>
        private decimal folderNewLocationKey_Default = 0;
        /// <summary>
        /// boolean
        /// </summary>
        private bool IsReadyToCommit = false;
        /// <summary>
        /// Used in saving and restoring the expanded state of the rows.
        /// </summary>
        private List<UltraGridGroupByRow> ExpandedRows = new List<UltraGridGroupByRow>();
        /// <summary>
        /// boolean
        /// </summary>
        private bool ultraGridIsInEditMode = false;
        /// <summary>
        /// PatientFolderLocation
        /// </summary>
        private PatientFolderLocation locationsTable = null;

        /// <summary>
        /// Rows of a multi-row selection.
        /// </summary>
        private List<UltraGridRow> validRowMultiSelectList = new List<UltraGridRow>();

        private bool ControlKeyPressed = false;
        private bool selectedRowFromRightClick = false;
        private bool IsNewRow = false;
        private bool ShiftKeyPress = false;
        /// <summary>
        /// Used for multi-cell select to track the first cell/row selected
        /// from which to start the subsequent cells/rows selected.
        /// </summary>
        private UltraGridRow FirstMultiSelectRow = null;
        /// <summary>
        /// Picture Box that contains the image used as the warning marker
        /// </summary>
        List<PictureBox> TipList = new List<PictureBox>();
        /// <summary>
        /// Used to keep track of which picture box needs to be tied to which text box
        /// </summary>
        List<ValidationList> validationList = new List<ValidationList>();
        /// <summary>
        /// Used to to prevent user from accessing the right click properties menu
        /// You can only access the menu when a cell is selected, not a row
        /// </summary>
        bool bIsHeaderSelected = false;
        /// <summary>
        /// int
        /// </summary>
        private int OnLoanStatusKey = 0;
        /// <summary>
        /// int
        /// </summary>
        private int ReturnedStatusKey = 0;
        /// <summary>
        /// Dictionary
        /// </summary>
        private Dictionary<int, string> _pcCodes = new Dictionary<int, string>();

        #region Resources
        /// <summary>
        /// These captions serve as button and menu text and as grid column header captions.
        /// DoCellValidation compares header captions with MODALITY, EXAM_DATE, EXAM_NUMBER,
        /// REQ_PROC, CINE_NUMBER, PATIENT_CLASS and ORDERING_ORGANIZATION, and a marker appears
        /// only beside a column whose header caption equals one of these strings. Changing one of
        /// those texts therefore changes which column gets validated.
        /// </summary>
        string ARCHIVE = "New Archive";        
        string CINE_NUMBER = "Cine Number";
        string CURRENT_LOCATION = "Current Location";
        string DELETE = "Delete";
        string DESCRIPTION = "Description";
        string DIGITAL_PATIENT_FOLDER = "Digital Patient Folder";
        string EDIT = "Edit";
        string EDITSAVE = "Save Edit";
        string EXAM_DATE = "Exam Date";
        string PACS_SPS_ID = "Accession Number";
        /// <summary>
        /// EXAM_NUMBER is the caption matched for the ARCHIVED_EXAMINATION_NUMBER column in
        /// DoCellValidation, while PACS_SPS_ID carries a different caption.
        /// </summary>
        string EXAM_NUMBER = "Archived Exam Number";
        string EXAM_STATUS = "Exam Status";
        string FILM_TYPE = "Film Type";
        string FOLDER_NUMBER = "Folder Number";
        string HOMELOCATION = "HomeLocation";
        string HOME_LOCATION = "Home Location";
        string INVALID_PATIENT_ID = "Invalid Patient ID";
        string ITEM = "item";
        string ITEMS = "items";
        string LOAN = "Loan";
        string MODALITY = "Modality";
        string MOVE_EXAM = "Move Exam";
        string NEW___ = "New...";
        string ORDERING_ORGANIZATION = "Ordering Organization";
        string PACS = "PACS";
        string PATIENT_CLASS = "Patient Class";
        string PATIENT_FOLDER = "Patient Folder";
        /// <summary>
        /// PPS_CODE and DESCRIPTION hold the same text, so a caption comparison cannot tell them
        /// apart.
        /// </summary>
        string PPS_CODE = "Description";
        string RELOCATE = "Relocate";
        string REQ_PROC = "Req Proc";
        string RETURN = "Return";
        string FOLDER = "New Folder";
        string PATIENT_ID = "Patient ID:";
        string CLOSE = "Close";
        string NEW = "New";
        string FILM_AND_FOLDER_MANAGEMENT = "Film and Folder Management";
        string LOAN_BY_PERSON_KEY = "Loaned by Person";
        string LOAN_DATE = "Loan Date";
        string LOAN_STATUS_KEY = "Loan Status";
        string LOAN_TO_ORGANIZATION_KEY = "Loaned to Organization";
        string EXPECTED_RETURN_DATE = "Expected Return Date";
        string LOAN_COMMENTS = "Loan Comments";
        string LOAN_TO_RESOURCE_ID_KEY = "Loan to Resource";
        #endregion

        /// <summary>
        /// Database schema specific. New folders may only be submitted while the current
        /// folder is still active. If a folder is INACTIVE, all property fields are read only,
        /// and no new folders can be added.
        /// </summary>
        private bool NewFoldersAllowed = true;
        /// <summary>
        /// boolean
        /// </summary>
        private bool ArchiveMode_EditOrNew = false;

        /// <summary>
        /// boolean
        /// </summary>
        private bool mbCancelEdit = false;

        private System.ComponentModel.IContainer components = null;

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public FilmManagement()
        {
            // Two logging calls, the second carrying the current time, run before any control is
            // created.
            Velneto.LandeTor.Logging.Logger.Log(102560);
            Velneto.LandeTor.Logging.Logger.Log(102562, DateTime.Now);
            // The caption fields are set here to the same text as their initializers. Every use
            // further down (button text, menu item text and validation captions) reads these
            // fields.
            this.ARCHIVE = "New Archive";            
            this.CINE_NUMBER = "Cine Number";
            this.CURRENT_LOCATION = "Current Location";
            this.DELETE = "Delete";
            this.DESCRIPTION = "Description";
            this.DIGITAL_PATIENT_FOLDER = "Digital Patient Folder";
            this.EDIT = "Edit";
            this.EDITSAVE = "Save Edit";
            this.EXAM_DATE = "Exam Date";
            this.PACS_SPS_ID = "Accession Number";
            this.EXAM_NUMBER = "Archived Exam Number";
            this.EXAM_STATUS = "Exam Status";
            this.FILM_TYPE = "Film Type";
            this.FOLDER_NUMBER = "Folder Number";
            this.HOMELOCATION = "HomeLocation";
            this.HOME_LOCATION = "Home Location";
            this.INVALID_PATIENT_ID = "Invalid Patient ID";
            this.ITEM = "item";
            this.ITEMS = "items";
            this.LOAN = "Loan";
            this.MODALITY = "Modality";
            this.MOVE_EXAM = "Move Exam";
            this.NEW___ = "New...";
            this.ORDERING_ORGANIZATION = "Ordering Organization";
            this.PACS = "PACS";
            this.PATIENT_CLASS = "Patient Class";
            this.PATIENT_FOLDER = "Patient Folder";
            this.PPS_CODE = "Description";
            this.RELOCATE = "Relocate";
            this.REQ_PROC = "Req Proc";
            this.RETURN = "Return";
            this.FOLDER = "New Folder";
            this.PATIENT_ID = "Patient ID:";
            this.CLOSE = "Close";
            this.NEW = "New";
            this.FILM_AND_FOLDER_MANAGEMENT = "Film and Folder Management";
            this.LOAN_BY_PERSON_KEY = "Loaned by Person";
            this.LOAN_DATE = "Loan Date";
            this.LOAN_STATUS_KEY = "Loan Status";
            this.LOAN_TO_ORGANIZATION_KEY = "Loaned to Organization";
            this.EXPECTED_RETURN_DATE = "Expected Return Date";
            this.LOAN_COMMENTS = "Loan Comments";
            this.LOAN_TO_RESOURCE_ID_KEY = "Loan to Resource";

            // Must come before the code below, which sets text on the designer controls and
            // attaches handlers to them.
            InitializeComponent();

            // Button texts come from the same caption fields as the matching context menu items,
            // so a button and its menu item show the same wording.
            ubtnEdit.Text = EDIT;
            ubtnDelete.Text = DELETE;
            ubtnLoan.Text = LOAN;
            ubtnReturn.Text = RETURN;
            ubtnRelocate.Text = RELOCATE;
            ubtnNewArchive.Text = ARCHIVE;
            ubtnMoveExam.Text = MOVE_EXAM;
            ubtnNewFolder.Text = FOLDER;
            label1.Text = PATIENT_ID;
            ubtnClose.Text = CLOSE;
            this.Text = FILM_AND_FOLDER_MANAGEMENT;
            // Attaching cmstripGB makes it the grid's right-click menu; its Opening handler can
            // still cancel it.
            ultraGrid1.ContextMenuStrip = cmstripGB;

            cmstripGB.Opening += new System.ComponentModel.CancelEventHandler(cmstripGB_Opening);
            // The top-level "New..." entry is only a parent for the folder and archive items and
            // gets no Click handler of its own. Its children raise their clicks from its
            // drop-down, not from cmstripGB.
            tsmiNew = new AuthorizedToolStripMenuItem(NEW___, "JustTranslate");
            cmstripGB.Items.Add(tsmiNew);

            tsmiNewFolder = new AuthorizedToolStripMenuItem(FOLDER, "UI.FilmManagement.Buttons.Folder");
            tsmiNewFolder.Click += new EventHandler(tsmiNewFolder_Click);
            tsmiNew.DropDownItems.Add(tsmiNewFolder);
            tsmiNewArchive = new AuthorizedToolStripMenuItem(ARCHIVE, "UI.FilmManagement.Buttons.Archive");
            tsmiNewArchive.Click += new EventHandler(tsmiNewArchive_Click);
            tsmiNew.DropDownItems.Add(tsmiNewArchive);

            tsmiEdit = new AuthorizedToolStripMenuItem(EDIT, "UI.FilmManagement.Buttons.Edit");
            tsmiEdit.Click += new EventHandler(tsmiEdit_Click);
            cmstripGB.Items.Add(tsmiEdit);
            // Edit and Save Edit are both added with the same tag string, each with its own Click
            // handler.
            tsmiEditSave = new AuthorizedToolStripMenuItem(EDITSAVE, "UI.FilmManagement.Buttons.Edit");
            tsmiEditSave.Click += new EventHandler(tsmiEditSave_Click);
            cmstripGB.Items.Add(tsmiEditSave);
            tsmiDelete = new AuthorizedToolStripMenuItem(DELETE, "UI.FilmManagement.Buttons.Delete");
            tsmiDelete.Click += new EventHandler(tsmiDelete_Click);
            cmstripGB.Items.Add(tsmiDelete);
            tsmiMoveExam = new AuthorizedToolStripMenuItem(MOVE_EXAM, "UI.FilmManagement.Buttons.MoveExam");
            tsmiMoveExam.Click += new EventHandler(tsmiMoveExam_Click);
            cmstripGB.Items.Add(tsmiMoveExam);
            // A "-" text entry in a context menu becomes a separator. It divides the new, edit,
            // delete and move actions from the loan, return, relocate, notes and future loan
            // actions.
            cmstripGB.Items.Add("-");
            tsmiLoan = new AuthorizedToolStripMenuItem(LOAN, "UI.FilmManagement.Buttons.Loan");
            tsmiLoan.Click += new EventHandler(tsmiLoan_Click);
            cmstripGB.Items.Add(tsmiLoan);
            tsmiReturn = new AuthorizedToolStripMenuItem(RETURN, "UI.FilmManagement.Buttons.Return");
            tsmiReturn.Click += new EventHandler(tsmiReturn_Click);
            cmstripGB.Items.Add(tsmiReturn);
            tsmiRelocate = new AuthorizedToolStripMenuItem(RELOCATE, "UI.FilmManagement.Buttons.Relocate");
            tsmiRelocate.Click += new EventHandler(tsmiRelocate_Click);
            cmstripGB.Items.Add(tsmiRelocate);

            // Folder Notes and Future Loan use literal captions rather than fields from the
            // Resources region.
            tsmiFolderNotes = new AuthorizedToolStripMenuItem("Folder Notes", "UI.FilmManagement.Buttons.FolderNotes");
            tsmiFolderNotes.Click += new EventHandler(tsmiFolderNotes_Click);
            cmstripGB.Items.Add(tsmiFolderNotes);

            tsmiFutureLoan = new AuthorizedToolStripMenuItem("Future Loan", "UI.FilmManagement.Buttons.FutureLoan");
            tsmiFutureLoan.Click += new EventHandler(tsmiFutureLoan_Click);
            cmstripGB.Items.Add(tsmiFutureLoan);

            // ItemClicked fires for clicks on items placed directly in cmstripGB, in addition to
            // those items' own Click handlers.
            cmstripGB.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip1_ItemClicked);

            // The Activated handler is attached through EventHelper rather than by a direct +=
            // subscription.
            EventHelper.RegisterEvent(this, "Activated", new EventHandler(FilmManagement_Activated));

            // The shared configuration object is cast to SystemConfiguration for the mask and the
            // prompt character; if it is any other type, the cast throws InvalidCastException.
            this.txtPatientID.Mask = ((Velneto.LandeTor.Configuration.SystemConfiguration)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance()).IDMaskFormat;
            this.txtPatientID.PromptChar = ((Velneto.LandeTor.Configuration.SystemConfiguration)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance()).MaskPromptChar;
            // A new Appearance is given to the layout so the disabled fore color set below applies
            // to this grid. Disabled cells then draw their text in black.
            Infragistics.Win.Appearance ap = new Infragistics.Win.Appearance();
            ultraGrid1.DisplayLayout.Appearance = ap;

            ultraGrid1.UseAppStyling = true;
            ultraGrid1.DisplayLayout.Appearance.ForeColorDisabled = System.Drawing.Color.Black;

            // Load the Patient_Film_Management data window
            FilManagementDW = CachableDWContainer.GetSingleDWInstance("DataWindow.dll", "DataWindow.dw.Patient_Film_Management");
            // Fill docking lets the data window take the whole first panel of splitContainer1.
            FilManagementDW.Dock = DockStyle.Fill;

            // Add the datawindow to the panel
            splitContainer1.Panel1.Controls.Add(this.FilManagementDW);

            // Initialize our ultra grid as well as tag the
            //data as necessary
            ultraGrid1.InitializeRowsCollection += new InitializeRowsCollectionEventHandler(ultraGrid1_InitializeRowsCollection);
            // Both grid handlers are attached in the constructor, before any LoadFilmManager call
            // fills the grid.
            ultraGrid1.InitializeGroupByRow += new InitializeGroupByRowEventHandler(ultraGrid1_InitializeGroupByRow);

            //Initialized picture boxes to be images and added them to the TipList which stores all of them
            ModalityTip = new PictureBox();
            ExamNumberTip = new PictureBox();
            ReqProcTip = new PictureBox();
            CineNumberTip = new PictureBox();
            PatClassTip = new PictureBox();
            OrderOrgTip = new PictureBox();
            DateTip = new PictureBox();

            // TipList holds all seven markers so DoCellValidation can hide them in one loop. A new
            // marker must also be added here, or it stays shown between validations.
            TipList.Add(ModalityTip);
            TipList.Add(ExamNumberTip);
            TipList.Add(ReqProcTip);
            TipList.Add(CineNumberTip);
            TipList.Add(PatClassTip);
            TipList.Add(OrderOrgTip);
            TipList.Add(DateTip);

            //iterate through the TipList and initialize pictureboxes to 
            //have the properties of the marker image
            foreach (PictureBox pb in TipList)
            {
                // Every marker uses the image at index 10 of imageList1, and its box is 3 pixels
                // shorter than that image, so a 16x16 image gives a 16x13 box.
                pb.Image = imageList1.Images[10];
                pb.Size = new System.Drawing.Size(imageList1.Images[10].Size.Width,
                    imageList1.Images[10].Size.Height - 3);
                pb.BackColor = System.Drawing.Color.Transparent;
                pb.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                pb.BorderStyle = BorderStyle.None;
                // The markers are children of the form, not of the grid, so the Location set in
                // DoCellValidation is in form client coordinates. A PictureBox is visible by
                // default, so each marker shows until DoCellValidation hides it.
                this.Controls.Add(pb);
            }

            // The on-loan and returned status keys are read from configuration once, when the form
            // is built.
            OnLoanStatusKey = ((Velneto.LandeTor.Configuration.SystemConfiguration) GUIConfiguration.getInstance()).FilmLoanOnLoan;
            ReturnedStatusKey = ((Velneto.LandeTor.Configuration.SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned;

            //****** make rows enabled and visible, or opposite ******
            SetButtonStatesForRowEdit();
        }

        /// <summary>
        /// Cancels the opening of the grid's context menu while bIsHeaderSelected is set, so
        /// right-clicking a header shows no menu; otherwise the menu opens normally.
        /// </summary>
        void cmstripGB_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // we don't want the context menu to open when header is selected
            if (bIsHeaderSelected)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Validates the cells of the active row and shows a warning marker beside each invalid cell.
        /// </summary>
        /// <param name="CheckTouched"></param>
        /// <returns>The number of invalid cells.</returns>
        private int DoCellValidation(bool CheckTouched)
        {
            // Hides the markers from any earlier run, so only the invalid cells found in this run
            // are marked.
            foreach (PictureBox pb in TipList)
            {
                if (pb.Visible == true)
                {
                    pb.Hide();
                }
            }

            // Validity is computed from the active row only. That row must not be null, because
            // its cells are read directly.
            UltraGridRow currentRow = ultraGrid1.ActiveRow;

            bool validDate = true;
            DateTime checkDate;

            // A START_DATETIME value that does not parse as a date makes the exam date invalid;
            // for example, an empty string fails TryParse.
            if (!DateTime.TryParse(currentRow.Cells["START_DATETIME"].Value.ToString(), out checkDate))
            {
                validDate = false;
            }

            // The third argument is True for exam date and modality and Default for the other five
            // fields. The loop below marks an entry whose Touched is not True only when
            // CheckTouched is true.
            addToValidationList(new ValidationList(EXAM_DATE, validDate, DefaultableBoolean.True));

            //validity of regular decimal columns can be handled by a for
            //loop, but parsing of inidividual columns is still ncecessary
            decimal d = new decimal();

            // Modality is invalid if its value does not parse as a decimal, parses to 0, or
            // displays as a single space. For example, the value 0 parses but still fails; an
            // unparsable value leaves d at 0 and fails too.
            bool isValidDecimal = decimal.TryParse(currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName].Value.ToString(), out d);
            if (d == 0 || currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName].Text == " ")
            {
                isValidDecimal = false;
            }


            addToValidationList(new ValidationList(MODALITY, isValidDecimal, DefaultableBoolean.True));

            bool examNumberIsUnique = true;
            string acc_num = currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Text.ToString();
            // archivedFilmKey becomes -1 when the key cell's text is empty and takes the parsed
            // key when the text parses. It stays decimal.MinValue when text is present but is not
            // a decimal.
            decimal archivedFilmKey = decimal.MinValue;
            if (!string.IsNullOrEmpty(currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Text.ToString()))
            {
                decimal filmKey = decimal.MinValue;
                bool filmKeyParsedSuccessfully = decimal.TryParse(currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Text, out filmKey);
                if (filmKeyParsedSuccessfully)
                {
                    archivedFilmKey = filmKey;
                }
            }
            else
            {
                archivedFilmKey = -1;
            }
            // The exam number fails if its text is "0" or empty. Because the conditions
            // short-circuit, ExamNumberUnique is called with the text and the key above only when
            // neither of those holds.
            if (currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Text.ToString() == "0" || currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Text.ToString() == "" || !this.ExamNumberUnique(acc_num, archivedFilmKey))
            {
                examNumberIsUnique = false;
            }

            addToValidationList(new ValidationList(EXAM_NUMBER, examNumberIsUnique, DefaultableBoolean.Default));

            decimal rpCode = new decimal();
            // The requested procedure follows the modality rule: an unparsable value, 0, or a
            // single-space display text is invalid.
            bool isValidReqProc = decimal.TryParse(currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Value.ToString(), out rpCode);
            if (rpCode == 0 || currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Text == " ")
            {
                isValidReqProc = false;
            }

            addToValidationList(new ValidationList(REQ_PROC, isValidReqProc, DefaultableBoolean.Default));

            decimal cineCode = new decimal();
            // Cine number is optional: any value that parses as a decimal passes, 0 included. A
            // value that does not parse passes only if its string is empty, so "" passes and "12a"
            // fails.
            bool isValidCNum = decimal.TryParse(currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value.ToString(), out cineCode);
            if (cineCode == 0 && isValidCNum == false)
            {
                if (currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value.ToString() == string.Empty)
                {
                    isValidCNum = true;
                }
                else
                {
                    isValidCNum = false;
                }
            }


        addToValidationList(new ValidationList(CINE_NUMBER, isValidCNum, DefaultableBoolean.Default));

            decimal pcCode = new decimal();
            // Patient class uses the cine number rule, but it tests the cell's displayed Text, not
            // its value, for emptiness.
            bool isValidPClass = decimal.TryParse(currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value.ToString(), out pcCode);
            if (pcCode == 0 && isValidPClass == false)
            {
                if (currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Text == string.Empty)
                {
                    isValidPClass = true;
                }
                else
                {
                    isValidPClass = false;
                }
            }

            addToValidationList(new ValidationList(PATIENT_CLASS, isValidPClass, DefaultableBoolean.Default));

            decimal orderOrgKey = new decimal();
            // Ordering organization uses the patient class rule, including the test on displayed
            // Text.
            bool isValidOrderOrg = decimal.TryParse(currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Value.ToString(), out orderOrgKey);
            if (orderOrgKey == 0 && isValidOrderOrg == false)
            {
                if (currentRow.Cells[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Text == string.Empty)
                {
                    isValidOrderOrg = true;
                }
                else
                {
                    isValidOrderOrg = false;
                }
            }

            addToValidationList(new ValidationList(ORDERING_ORGANIZATION, isValidOrderOrg, DefaultableBoolean.Default));

            // The count is of matches, not rows. Each visible cell whose caption matches an
            // invalid entry adds 1, in every editable child of every group-by row. If
            // validationList holds a caption twice, that cell adds 2.
            int numInvalidCells = 0;

            // Top-level rows that are not group-by rows are skipped, so markers are placed only
            // while the grid is grouped.
            foreach (UltraGridRow currRow in ultraGrid1.Rows.All)
            {
                //Check if row is a groupby
                if (currRow.IsGroupByRow)
                {
                    // Children whose Activation is NoEdit are skipped. In the match test below, |
                    // binds tighter than &&, so a cell matches when it is not hidden, its caption
                    // equals the entry's, the entry is invalid, and either Touched is True or
                    // CheckTouched is true.
                    UltraGridGroupByRow currGroupByRow = (UltraGridGroupByRow)currRow;

                    //loop through each row of current groupby row
                    foreach (UltraGridRow childRow in currGroupByRow.Rows.All)
                    {
                        //skip rows that are irrelevant
                        if (childRow.Activation != Activation.NoEdit)
                        {
                            //iterate through each cell in current row
                            foreach (UltraGridCell currCell in childRow.Cells.All)
                            {
                                //check the current cell's caption against the various strings in the validation list, if we find a string we're looking for
                                //check the bool in the validatlist, also, if that is false, we know that the current row is invalid
                                //now set the X to appear on the same row as the invalid cell
                                foreach (ValidationList boardMeeting in validationList)
                                {
                                    //validation check for current cell
                                    //this second or leg represents the current cell is untouched, but we want to force validation check on all cells, 
                                    if (!currCell.Hidden && currCell.Column.Header.Caption == boardMeeting.ColumnCaption && boardMeeting.IsValid == false
                                        && boardMeeting.Touched == DefaultableBoolean.True | CheckTouched == true)
                                    {
                                        //get the rectangle (upper right corner coordinates and 
                                        //width, height of the current cell in current row
                                        System.Drawing.Rectangle RectCurrentCell = ((Infragistics.Win.UltraWinGrid.UltraGridCell)currCell).GetUIElement().Rect;

                                        //store location of where current cell should be in client coordinate system
                                        System.Drawing.Point CenterRightPoint = new System.Drawing.Point(RectCurrentCell.X + RectCurrentCell.Width - 220,
                                            RectCurrentCell.Y + 202);

                                        //the markers are children of the form, so keep it in client coordinates
                                        System.Drawing.Point ScreenPointOne = CenterRightPoint;

                                        // The second anchor sits 15 pixels to the right of the
                                        // first (-205 against -220) and is used for the exam
                                        // number and cine number markers. For a cell at X 400, Y
                                        // 50, width 120, the first anchor is (300, 252) and the
                                        // second is (315, 252).
                                        System.Drawing.Point OneXLeftPoint = new System.Drawing.Point(RectCurrentCell.X + RectCurrentCell.Width - 205,
                                            RectCurrentCell.Y + 202);

                                        System.Drawing.Point ScreenPointTwo = OneXLeftPoint;

                                        //Find which cell has invalid data, activate the X right there
                                        if (currCell.Column.Header.Caption == MODALITY)
                                        {
                                            // Each caption has a single marker. With several
                                            // matching rows the same box is moved each time, so
                                            // the last row visited decides where it shows.
                                            ModalityTip.Location = ScreenPointOne;
                                            ModalityTip.Show();
                                            ModalityTip.BringToFront();
                                        }
                                        else if (currCell.Column.Header.Caption == EXAM_DATE)
                                        {
                                            DateTip.Location = ScreenPointOne;
                                            DateTip.Show();
                                            DateTip.BringToFront();
                                        }
                                        else if (currCell.Column.Header.Caption == EXAM_NUMBER)
                                        {
                                            ExamNumberTip.Location = ScreenPointTwo;
                                            ExamNumberTip.Show();
                                            ExamNumberTip.BringToFront();
                                        }
                                        else if (currCell.Column.Header.Caption == REQ_PROC)
                                        {
                                            ReqProcTip.Location = ScreenPointOne;
                                            ReqProcTip.Show();
                                            ReqProcTip.BringToFront();
                                        }
                                        else if (currCell.Column.Header.Caption == CINE_NUMBER)
                                        {
                                            CineNumberTip.Location = ScreenPointTwo;
                                            CineNumberTip.Show();
                                            CineNumberTip.BringToFront();
                                        }
                                        else if (currCell.Column.Header.Caption == PATIENT_CLASS)
                                        {
                                            PatClassTip.Location = ScreenPointOne;
                                            PatClassTip.Show();
                                            PatClassTip.BringToFront();
                                        }
                                        else if (currCell.Column.Header.Caption == ORDERING_ORGANIZATION)
                                        {
                                            OrderOrgTip.Location = ScreenPointOne;
                                            OrderOrgTip.Show();
                                            OrderOrgTip.BringToFront();
                                        }
                                        // Counted for every match, even when an earlier row has
                                        // already shown the same marker.
                                        numInvalidCells++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Returns 0 when nothing matched: for example, when the grid is not grouped, or when
            // only Default-touched entries are invalid and CheckTouched is false.
            return numInvalidCells;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// LoadFilmManager - using a default folderKey (-1)
        /// </summary>
        /// <param name="aPatientID"></param>		
        /// <param name="retrieveFromDataBase"></param>
        /// <param name="KeepExpandedGroupsList"></param>
        public void LoadFilmManager(string aPatientID, bool retrieveFromDataBase, DefaultableBoolean KeepExpandedGroupsList)
        {
            // Forwards with -1 as the folder key, passing the patient ID, the retrieve flag and
            // the expanded-groups setting unchanged.
            LoadFilmManager(aPatientID, -1, retrieveFromDataBase, KeepExpandedGroupsList);
        }
        #endregion
    }
}
