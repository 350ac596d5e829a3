/*
 * Lets the user attach a scanned or file-based document to a patient, order or study by picking a
 * source (the "File System" entry or a scanner), a document type, a level and a description, then
 * hands the job to the ScanningController singleton. Load settles the context, then fills the
 * device, level and type combos in that order, because selecting a type reads the levelToItem map
 * built by the level step. Choosing a type drives the level, color format, description, crop
 * options and DPI. Choosing the study level makes the user pick which study (SPS id) to use. Scan
 * and Browse copy the chosen order key and SPS id into the controller and listen for ScanAccepted,
 * which saves through the active data window or worklist and sets DialogResult to OK.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib.Scanning;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Forms.DocumentTogether;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;

#endregion

namespace Velneto.LandeTor.UI.Scanning
{
    public partial class ScanningForm : Main_Components.Base.RISForm
    {

        #region Constructors
      
        /// <summary>
        /// Parameterless constructor: MyContext stays null here, so Load has to take the context
        /// from the active MDI child instead.
        /// </summary>
        public ScanningForm()
        {
            
            // InitializeComponent runs inside CommonConstructor, so every control exists before
            // Load fills the combos.
            CommonConstructor();
        }

        /// <summary>
        /// The linked grid and row are kept only when a table is passed, the active MDI child is an
        /// import or edit-import study form, and the table is an imported or reviewed study table.
        /// In every other case they stay null, and the level and study code fall back to the DSC or
        /// to the context.
        /// </summary>
        public ScanningForm(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext aContext, DataTable linkedToGrid = null, DataRow linkedToGridRow = null)
        {
            // aContext is dereferenced on the next line, so this constructor needs a non-null
            // context.
            MyContext = aContext;//we can have a context aware forms without dsc loaded, ex: in the ContextAwareImport. 
            if (aContext.DSC != null)
            {
                // _dsc is what the level and type population and the order-key fallbacks read.
                // When the context has no DSC, _dsc stays null and those paths use
                // MyContext.OrderID and MyContext.SPSID instead.
                _dsc = aContext.DSC;
            }

            //seen when the image is embedded in the study or report - used by imported, dictated, read studies and reports
            if (linkedToGrid != null && (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is ContextAwareImportStudy
                                             || Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is ContextAwareEditImportStudy)
                                         && (
                                              (linkedToGrid is Velneto.LandeTor.Datastore.WebReference.OrderDetail.IMPORTED_STUDYDataTable

                                              ) || (linkedToGrid is Velneto.LandeTor.Datastore.WebReference.OrderDetail.REVIEWED_STUDYDataTable)


                                        ))            {
                // With these set, PopulateDocTypeLevelComboBox builds the level set from this
                // grid, and the study level asks the user to pick one of its rows.
                this.linkedToGrid = linkedToGrid;
                this.linkedToGridRow = linkedToGridRow;
            }

            CommonConstructor();
        }

        /// <summary>
        /// Chains to the context constructor with no linked grid, then records an order key chosen
        /// by the caller.
        /// </summary>
        public ScanningForm(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext aContext, decimal aSelectedOrderKey)
            : this(aContext)
        {
            // A key above zero adds the order level to the level combo. Order-level scans and
            // uploads then prefer this key over the DSC's first order.
            _selectedOrderKey = aSelectedOrderKey;
        }

        #endregion



        #region Event Handlers


        #region ScanningForm event handlers

        private void ScanningForm_Load(object sender, EventArgs e)
        {
            // Fallback for the parameterless constructor: the context is copied from the active
            // ContextAwareForm or BaseWorkListForm. The rest of Load reads MyContext.DSC, so one
            // of these must apply.
            if (MyContext == null)
            {
                if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm)
                {
                    MyContext = (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild as Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm).CurrentContext;
                }
                else if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.WorkList.BaseWorkListForm)
                {
                    MyContext = (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild as Velneto.LandeTor.UI.Main_Components.WorkList.BaseWorkListForm).CurrentContext;
                }
            }

            //Same treatment that we have in the Work List and ContextAware form (ContextAware get at Load_Finished, that's because the 
            //Work List call it here
            if (MyContext.DSC == null)
            {
                // Loads the full patient details by PatientPK when the context arrives without
                // them. _dsc is not reassigned here, so the level and type lists still see only
                // the constructor's DSC.
                MyContext.DSC = RISDataStore.getInstance().getPatientDetails(MyContext.PatientPK);
            }

            // Listens for the document viewer closing. Its handler either re-enables Scan or
            // closes this form, depending on the viewer's dialog result.
            EventHelper.RegisterEvent(typeof(NewScanDocViewerWPF), "NewScanDocViewerClosing", new NewScanDocViewerClosingEventHandler(NewScanDocViewer_ScanDocViewerClosing));
            // With mOptions true, btnOptions_Click takes its narrowing branch: it sets the width
            // to 300 and centres the form, so the option controls placed beyond x=300 start out of
            // view.
            mOptions = true;
            btnOptions_Click(null, null);

            // Resolves the preset type name to its ScanDocType. Find returns null when no entry
            // has that NAME, and ScanDoc then stays null until a type is selected.
            List<ScanDocType> documentTypeList = ScanningController.getInstance().DocumentTypeList;
            string wsDocType = ScanDocType;
            ScanDoc = documentTypeList.Find(delegate(ScanDocType d) { return d.NAME == wsDocType; });

            // Devices come first so cmbSource already holds its items when type selection reads
            // them. Levels come before types because PopulateDocTypeComboBox selects a type, which
            // raises cmbScanDocType_SelectedIndexChanged and looks up levelToItem.
            PopulateDevicesComboBox();
            PopulateDocTypeLevelComboBox();
            PopulateDocTypeComboBox();

            if (!String.IsNullOrEmpty(ScanDocType))
            {
                // The preset name is not among the offered types, for example because its level is
                // unavailable here. PopulateDocTypeComboBox has already selected index 0 in that
                // case, which is why the message names Items[0] as the default.
                if (cmbScanDocType.Items.IndexOf(ScanDocType) == -1)	// If the selected item is not in the cmbScanDocType
                {
                    MessageBoxCS.Show(String.Format(
                        "Scan Doc Type {0} does not exist or its level is not possible in this context/form. Default scan document type ({1}) will be set",
                        ScanDocType, cmbScanDocType.Items[0].ToString()));
                }
                else
                {
                    // choose the specific scan doc type
                    cmbScanDocType.SelectedIndex = cmbScanDocType.Items.IndexOf(ScanDocType);
                }
            }

            // The preview checkbox starts from the caller-supplied flag, and its Checked state is
            // what Aquire and the file display calls receive.
            chkPreview.Checked = ShowPreview;

            // Scan and Cancel are enabled here only when a type is selected, preview is requested
            // and DPI is non-zero. With no type, Scan is forced off. Any other combination keeps
            // whatever the combo handlers already set.
            if (cmbScanDocType.SelectedItem != null && (ShowPreview && DPI != 0))
            {
                btnScan.Enabled = true;
                btnCancel.Enabled = true;

            }
            else if (cmbScanDocType.SelectedItem == null)
            {
                btnScan.Enabled = false;
            }
            // Pairs with the start-time entry logged in CommonConstructor, so the two timestamps
            // bracket form loading.
            Velneto.LandeTor.Logging.Logger.Log(new decimal(101344), "Loading Finished:" + DateTime.Now.TimeOfDay);
        }


        /// <summary>
        /// Subscribed only by the -=/+= pairs around DPISectionByDefault, and also called directly
        /// after a device's DPI list is refilled. It disables both buttons when either the DPI or
        /// the type combo has nothing selected.
        /// </summary>
        private void cmbDPI_TextChanged(object sender, EventArgs e)
        {
            if (cmbDPI.SelectedItem == null || cmbScanDocType.SelectedItem == null)
            {
                btnScan.Enabled = false;
                btnBrowse.Enabled = false;
            }
            else
            {
                // Stores the chosen resolution. Both buttons are enabled only when the DPI is
                // non-zero and the ScanDocDescription and ScanDocType properties, not the textbox,
                // are non-empty.
                this.DPI = float.Parse(cmbDPI.Text.ToString());
                if (this.DPI != 0 && ScanDocDescription != "" && ScanDocType != "")
                {
                    btnScan.Enabled = true;
                    btnBrowse.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Handles the viewer registered in Load closing, with the viewer passed as sender.
        /// </summary>
        private void NewScanDocViewer_ScanDocViewerClosing(object sender, EventArgs e)
        {
            NewScanDocViewerWPF newScanDocViewerWPF = sender as NewScanDocViewerWPF;
            // WPF's DialogResult is a nullable bool. Only an explicit false (cancelled) re-enables
            // Scan, and only outside file-system mode. True or null closes this form.
            if (newScanDocViewerWPF.DialogResult == false)
            {
                if (!this.btnBrowse.Enabled)
                {
                    this.btnScan.Enabled = true;
                }
            }
            else
            {
                this.Close();
            }

        }


        /// <summary>
        /// DSC captured from the constructor's context. Null means the order and SPS fallbacks use
        /// MyContext.
        /// </summary>
        private Velneto.LandeTor.Datastore.WebReference.DataSetContainer _dsc = null;
        /// <summary>
        /// Backing field for MyContext; it is set by the constructors or by the fallbacks in Load
        /// and btnScan_Click.
        /// </summary>
        private Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext mContext = null;

        // These are rows and tables of the gird that is linked with images 
        // eg - dictated, imported or copied in the edit import mode 
        private DataRow linkedToGridRow = null;
        /// <summary>
        /// Both stay null unless the import-form test in the context constructor passes.
        /// </summary>
        private DataTable linkedToGrid = null;
        /// <summary>
        /// Zero means no order was picked by the caller. A non-zero value wins for order-level
        /// scans and uploads and adds the order level.
        /// </summary>
        private decimal _selectedOrderKey = 0;
        /// <summary>
        /// Set only when the study level resolves a study. It is sent as the SPS id for study-level
        /// work whenever _dsc is non-null.
        /// </summary>
        private decimal _selectedSPSID = 0;
        
        /// <summary>
        /// While true, btnScan_Click rebuilds ScanDoc from the option controls before acquiring. It
        /// also decides which branch btnOptions_Click takes.
        /// </summary>
        private bool mOptions = true;

        /// <summary>
        /// Becomes true at the user's first edit of the description. From then on, type changes
        /// stop replacing the text with the type name.
        /// </summary>
        private bool _UserInputedDescription = false;
        /// <summary>
        /// Raised while code writes txtDescription, so that write is not taken as user input.
        /// </summary>
        private bool _IgnoreDescriptionChange = false;
        /// <summary>
        /// Raised while the level handler puts the type combo back. The type handler then ignores
        /// that programmatic change.
        /// </summary>
        private bool _IgnoreScanDocTypeChangeChange = false;
        /// <summary>
        /// Raised while the level combo index is restored, so the level handler does not run again
        /// and re-prompt for a study.
        /// </summary>
        private bool _IgnoreScanDocLvlChange = false;

        /// <summary>
        /// Maps each offered level key to its position in cmbLevel. For example, with only patient
        /// and study offered the map is {patient: 0, study: 1}, and type selection uses it to jump
        /// to a type's default level.
        /// </summary>
        Dictionary<Decimal, int> levelToItem = new Dictionary<decimal, int>();
        /// <summary>
        /// Scan document type and level lookup tables, fetched when the field initialises, before
        /// any constructor body runs.
        /// </summary>
        Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail scanDocTypeLookup = (Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail)
        RISDataStore.getInstance().getLookupTable("ScanDocTypeDetail");

        /// <summary>
        /// Translated "File System" text, set in CommonConstructor. PopulateDevicesComboBox adds it
        /// as the first cmbSource item, so more than one item means at least one real device.
        /// </summary>
        private string FILESYSTEM_CBX_ENTRY = "";

        private string contextStudyDescription;

        /// <summary>
        /// Timing log for scan acceptance. Messages are written only when info level is enabled.
        /// </summary>
        public static readonly log4net.ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");
        #endregion

        /// <summary>
        /// Preset document type name supplied by the caller. Load selects it when offered, and
        /// cmbDPI_TextChanged requires it to be non-empty.
        /// </summary>
        public string ScanDocType
        {
            get { return _scanDocType; }
            set { _scanDocType = value; }
        }
        private string _scanDocType;

        /// <summary>
        /// Caller-supplied description, checked only by cmbDPI_TextChanged. The text actually sent
        /// with a scan comes from txtDescription.
        /// </summary>
        public string ScanDocDescription
        {
            get { return _scanDocDescription; }
            set { _scanDocDescription = value; }
        }
        private string _scanDocDescription;


        /// <summary>
        /// Initial state for chkPreview. Load also requires it, together with a non-zero DPI,
        /// before enabling Scan.
        /// </summary>
        public bool ShowPreview
        {
            get { return _showPreview; }
            set { _showPreview = value; }
        }
        private bool _showPreview;

        public RISContext MyContext
        {
            get { return mContext; }
            set { mContext = value; }
        }


        /// <summary>
        /// Type object used for scanning and for DPI defaults. Load sets it from the preset name,
        /// each type selection replaces it, and btnScan_Click rebuilds it from the option controls.
        /// </summary>
        public ScanDocType ScanDoc
        {
            get { return _scanDoc; }
            set { _scanDoc = value; }
        }
        private ScanDocType _scanDoc;



        /// <summary>
        /// Resolution parsed from cmbDPI. Load treats zero as "not chosen" when deciding whether
        /// Scan can start enabled.
        /// </summary>
        public float DPI
        {
            get { return mDPI; }
            set { mDPI = value; }
        }
        private float mDPI;

        /// <summary>
        /// Devices reported by the controller. cmbSource_SelectedValueChanged searches it by
        /// DeviceName to fill the DPI list.
        /// </summary>
        public List<ScanDevice> ScanDevices
        {
            get { return _ScanDevices; }
            set { _ScanDevices = value; }
        }
        private List<ScanDevice> _ScanDevices;

        /// <summary>
        /// Called from the constructor
        /// </summary>
        private void CommonConstructor()
        {
            // Shared by both constructors; the log entry here and the one at the end of Load time
            // form loading.
            Logger.Log(new decimal(101344), "Loading Started:" + DateTime.Now.TimeOfDay);
            // Required for Windows Form Designer support
            InitializeComponent();

            // Translated here so the source combo and its handlers compare against the same text.
            FILESYSTEM_CBX_ENTRY = GUIIntercept.ApplyTranslation("File System");
            // Focus leaving the source combo brings this form back to the front.
            this.cmbSource.LostFocus += new EventHandler(cmbSource_LostFocus);
        }

        /// <summary>
        /// Index of the last type fully applied, or -1 before the first one. The level handler
        /// restores it when the user cancels a study choice.
        /// </summary>
        private int selectedScanDocTypeIndex = -1;
        /// <summary>
        /// Level index saved after each handled level change, so a cancelled study choice can go
        /// back to it.
        /// </summary>
        private int selectedScanDocTypeLevelIndex = -1;
        /// <summary>
        /// Enabled state of cmbLevel after the last type selection, restored together with the
        /// index on a cancelled study choice.
        /// </summary>
        private bool levelEnabled = true;

        private void cmbSource_LostFocus(object sender, EventArgs e)
        {
            this.BringToFront();
        }


        #region ComboBox event handlers

        private bool wlContext = false;
        #endregion

        #region Misc event handlers

        /// <summary>
        /// Only changes made while _IgnoreDescriptionChange is false count as user input.
        /// </summary>
        private void txtDescription_TextChanged(object sender, EventArgs e)
        {
            if (!_IgnoreDescriptionChange)
            {
                _UserInputedDescription = true;
            }
        }

        /// <summary>
        /// When different scan level is selected, the patient/order/study displayed must change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            //update the selected order key variable. 
            if (!_IgnoreScanDocLvlChange)
            {
                // Set when the user closes a study picker without choosing a primary study. The
                // type, level and enabled state are then put back.
                Boolean abort = false;      // Abort changing to level/type because primary study was not selected

                // update display of the textbox.
                if (((ComboItem)cmbLevel.SelectedItem).mKey == ScanDocTypeHelper.studyDocLevel)
                {
                    // imported mode, no new order is in the DSC to select. we need to allow the combobox to use the 
                    // already imported order and let them is another study of the same order. 
                    // Shouldn't check based on DSC - rather any patient in an ImportStudy context
                    if (linkedToGrid != null)
                    {
                        // Imported or reviewed study grid: the picker is built over the linked
                        // grid and its current row.
                        ScanDocStudySelectionForm dctf = new ScanDocStudySelectionForm(linkedToGrid, linkedToGridRow);
                        // if there is only 1 row in the datatable, return the row since there is only 
                        // one option to select.
                        if (linkedToGrid.Rows.Count > 1)
                        {

                            // With several rows the user must choose. PrimaryStudySelected
                            // returning false means nothing was chosen, which aborts the change.
                            if (dctf.PrimaryStudySelected())
                            {
                                // The cell text is parsed as a decimal, so the SPS_ID cell must
                                // hold a number.
                                _selectedSPSID = decimal.Parse(dctf.SelectedStudy.Cells["SPS_ID"].Value.ToString());
                                
                                // SPS Code may differ from selected unit to ones sent from selectinig unit, therefore we need to 
                                // get the description based on the selected unit since this will be associated with the selected sps key (Case 920324)
                                lblStudy.Text = dctf.SelectedStudy.Cells["DESCRIPTION"].Value.ToString();
                            }
                            else
                            {
                                abort = true;
                            }
                        }
                        else
                        {
                            // With a single row there is nothing to choose, so the picker's
                            // preselected study supplies the SPS id without prompting.
                            _selectedSPSID = decimal.Parse(dctf.SelectedStudy.Cells["SPS_ID"].Value.ToString());
                        }
                    }
                    else if (_dsc != null && _dsc.spsDetail != null)      // 730419 Scanning level change crash
                    {
                        // No linked grid, but the DSC carries SPS rows: the same picker runs over
                        // the DSC's SPS table, with no current row.
                        ScanDocStudySelectionForm DSCDctf = new ScanDocStudySelectionForm((System.Data.DataTable)_dsc.spsDetail.SPS, null);
                        if (_dsc.spsDetail.SPS.Count > 1)
                        {
                            if (DSCDctf.PrimaryStudySelected())
                            {
                                _selectedSPSID = decimal.Parse(DSCDctf.SelectedStudy.Cells["SPS_ID"].Value.ToString());
                                
                                // SPS Code may differ from selected unit to ones sent from selectinig unit, therefore we need to 
                                // get the description based on the selected unit since this will be associated with the selected sps key (Case 920324)
                                lblStudy.Text = DSCDctf.SelectedStudy.Cells["DESCRIPTION"].Value.ToString();
                            }
                            else
                            {
                                abort = true;
                            }
                        }
                        else
                        {
                            selectedScanDocTypeLevelIndex = cmbLevel.SelectedIndex;//cur level is saved;

                            // SPS Code may differ from selected unit to ones sent from selectinig unit, therefore we need to 
                            // get the description based on the selected unit since this will be associated with the selected sps key (Case 920324)
                            _selectedSPSID = decimal.Parse(DSCDctf.SelectedStudy.Cells["SPS_ID"].Value.ToString());
                            lblStudy.Text = DSCDctf.SelectedStudy.Cells["DESCRIPTION"].Value.ToString();
                        }
                        
                    }                  
                    
                    else
                    {
                        // No linked grid and no SPS rows: the order and SPS come straight from the
                        // context.
                        _selectedOrderKey = MyContext.OrderID;
                        _selectedSPSID = MyContext.SPSID;

                        // 903565 : Get the SPS Code Description
                        decimal spsCodeKeySelectedFromList = decimal.Parse(MyContext.SelectedRow["SPS_CODE_KEY"].ToString());

                        // The new SPSCodes instance only provides its DataSetName as the lookup
                        // key. The cached lookup table fetched with that key replaces it.
                        Velneto.LandeTor.Datastore.WebReference.SPSCodes studyCodeFromSchedulerResponse = new Velneto.LandeTor.Datastore.WebReference.SPSCodes();
                        studyCodeFromSchedulerResponse = (Velneto.LandeTor.Datastore.WebReference.SPSCodes)RISDataStore.getInstance().getLookupTable((studyCodeFromSchedulerResponse).DataSetName); //using system config and SPSRow.SPS_CODE_KEY, get study code from Scheduler
                        // FindBySPS_CODE_KEY returns the row whose primary key matches the
                        // selected code key.
                        Velneto.LandeTor.Datastore.WebReference.SPSCodes.SPS_CODERow spsCodeRow = studyCodeFromSchedulerResponse.SPS_CODE.FindBySPS_CODE_KEY(spsCodeKeySelectedFromList);

                        // Get the description from scheduler
                        lblStudy.Text = spsCodeRow.DESCRIPTION;
                    }
                }
                else
                {
                    // Patient and order levels have no study, so the label shows N/A.
                    lblStudy.Text = "N/A";
                }


                // Example: with Patient at index 0, the user picks Study and cancels the picker.
                // selectedScanDocTypeLevelIndex is still 0, so the level goes back to Patient and
                // the type goes back to its last applied index, with the ignore flags stopping
                // both handlers from running again.
                if (abort)       // revert back to level selected in the combobox (if primary study not selected)
                {
                    // Snapshots of the saved index and enabled state are taken before any combo is
                    // touched.
                    int tempIndex = selectedScanDocTypeLevelIndex;
                    bool tempStatus = levelEnabled;

                    // The type combo is reset only if this level change came from a new type
                    // selection that has not been applied yet.
                    if (cmbScanDocType.SelectedIndex != selectedScanDocTypeIndex)
                    {
                        _IgnoreScanDocTypeChangeChange = true;
                        cmbScanDocType.SelectedIndex = selectedScanDocTypeIndex;
                        _IgnoreScanDocTypeChangeChange = false;
                    }

                    cmbLevel.Enabled = tempStatus;
                    // The index is restored only on an enabled combo. A disabled level combo keeps
                    // whatever the type selection chose.
                    if (cmbLevel.Enabled)       // set only if cmbLevel is enabled (if cmbLevel was changed by setting cmbScanDocType and the cmbLevel remains disabled we don't even want change the index)
                    {
                        _IgnoreScanDocLvlChange = true;
                        cmbLevel.SelectedIndex = tempIndex;
                        _IgnoreScanDocLvlChange = false;
                    }
                }
                //save current levels
                selectedScanDocTypeLevelIndex = cmbLevel.SelectedIndex;


            }
        }
        #endregion

        #region ScanningController event handlers
        #endregion

        #region btnScan Event Handlers

        /// <summary>
        /// Sets the level, color format, options and description based on the document type selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbScanDocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while the level handler restores the type index after a cancelled study
            // choice.
            if (!_IgnoreScanDocTypeChangeChange)
            {
                ScanDocType sdc = null;
                // Clearing the type disables both buttons. It also empties the description unless
                // the user typed it.
                if (cmbScanDocType.SelectedItem == null)
                {
                    this.btnScan.Enabled = false;
                    this.btnBrowse.Enabled = false;

                    if (!_UserInputedDescription)
                    {
                        // must ignore the event across multiple functions
                        _IgnoreDescriptionChange = true;
                        txtDescription.Text = string.Empty;
                        _IgnoreDescriptionChange = false;
                    }
                }
                else
                {
                    // Resolves the selected name to its ScanDocType and to its lookup row, keyed
                    // by the type's Key.
                    sdc = ScanningController.getInstance().DocumentTypeList.Find(delegate(ScanDocType d) { return d.NAME == cmbScanDocType.SelectedItem.ToString(); });
                    Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail.SCAN_DOC_TYPESRow scanDocRow = scanDocTypeLookup.SCAN_DOC_TYPES.FindBySCAN_DOC_TYPE_KEY(sdc.Key);

                    // The type's default level is offered here, so the level combo jumps to it. If
                    // the level actually changes, this raises CmbLevel_SelectedIndexChanged, which
                    // may prompt for a study.
                    if (levelToItem.ContainsKey(sdc.DocLevel))
                    {
                        cmbLevel.SelectedIndex = levelToItem[sdc.DocLevel];// set the internal level and trigger the construction of dll and order lists.
                        // If the index stayed where it was set (no cancelled study choice), the
                        // level combo is enabled only when ALL_LEVELS_ALLOWED is "Y".
                        if (cmbLevel.SelectedIndex == levelToItem[sdc.DocLevel])
                        {
                            // added empty space condition due to jira 674865
                            // reverted it because of 730623
                            cmbLevel.Enabled = !(scanDocRow.IsALL_LEVELS_ALLOWEDNull()) && scanDocRow.ALL_LEVELS_ALLOWED == "Y";
                        }
                        // After a cancelled study choice, the level handler puts this combo back
                        // to the last applied index, so this test matches. The method returns, and
                        // the previous type's palette, description and options stay in place.
                        if (cmbScanDocType.SelectedIndex == selectedScanDocTypeIndex)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // messagebox explaining the scandoc not supported in this context and will use the allowable level
                        string defaultLevelDescr = scanDocTypeLookup.SCAN_DOC_LEVEL.FindBySCAN_DOC_LEVEL_KEY(sdc.DocLevel).DESCRIPTION;
                        // The default level is not offered here, so the last offered level is
                        // used, which is the deepest present in the fixed order patient, order,
                        // study. For example, with {patient, study} offered the level becomes
                        // study (index 1).
                        if (cmbLevel.Items.Count > 0)
                        {
                            string lastLevel = cmbLevel.Items[cmbLevel.Items.Count - 1].ToString();
                            MessageBoxCS.Show(string.Format("The default scan document level ({0}) for the {1} scan document type is not supported in this context/form. The scan document level will be set to {2}", defaultLevelDescr, cmbScanDocType.SelectedItem.ToString(), lastLevel));
                            cmbLevel.SelectedIndex = cmbLevel.Items.Count - 1;
                        }


                        if (cmbLevel.Items.Count > 0 && cmbLevel.SelectedIndex == cmbLevel.Items.Count - 1)  // not very nice hack to enable level combobox when in jira 674865 the category is other than patient
                        {
                            // The type row is looked up by name. Single quotes are doubled so the
                            // name stays valid inside the DataTable filter string.
                            Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail.SCAN_DOC_TYPESRow selectedType = (Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail.SCAN_DOC_TYPESRow)scanDocTypeLookup.SCAN_DOC_TYPES.Select("SCAN_DOC_TYPE_NAME = '" + cmbScanDocType.SelectedItem.ToString().Replace("'", "''") + "'")[0];
                            cmbLevel.Enabled = !(selectedType.IsALL_LEVELS_ALLOWEDNull()) && selectedType.ALL_LEVELS_ALLOWED.Equals("Y");
                        }

                    }
                    // The palette value is used directly as the color format index, which gives 0
                    // Color, 1 Grayscale and 2 Black and White in the order the items were added.
                    decimal palette = sdc.PALETTE;
                    cmbColorFormat.SelectedIndex = (int)palette;

                    // Saved so a later cancelled study choice can restore this enabled state.
                    levelEnabled = cmbLevel.Enabled;

                    // _IgnoreDescriptionChange stays raised until after the DPI step below, so
                    // writing the type name here is not counted as user input.
                    if (!_UserInputedDescription)
                    {
                        // must ignore the event across multiple functions
                        _IgnoreDescriptionChange = true;
                        txtDescription.Text = sdc.NAME;       
                    }

                    // The chosen type becomes current, and its page area and crop area are copied
                    // into the option controls.
                    this.ScanDoc = sdc;
                    SetOptionsControls(this.ScanDoc);
                    // Only when at least one real device follows the file system entry: the
                    // default DPI is chosen with TextChanged detached, so this choice does not
                    // toggle the buttons.
                    if (cmbSource.Items.Count > 1)
                    {
                        cmbDPI.TextChanged -= new EventHandler(cmbDPI_TextChanged);
                        DPISectionByDefault();
                        cmbDPI.TextChanged += new EventHandler(cmbDPI_TextChanged);
                    }
                    if (!_UserInputedDescription)
                    {
                        _IgnoreDescriptionChange = false;

                    }

                    // Scan needs at least one offered level and one real device. A file-system
                    // source then overrides this: Browse on, Scan and color format off.
                    if (cmbLevel.Items.Count > 0 && cmbSource.Items.Count > 1)
                    {
                        this.btnScan.Enabled = true;
                    }
                    else
                    {
                        this.btnScan.Enabled = false;
                    }

                    if (cmbSource.SelectedItem == FILESYSTEM_CBX_ENTRY)
                    {
                        this.btnBrowse.Enabled = true;
                        this.btnScan.Enabled = cmbColorFormat.Enabled = false;
                    }
                    else
                    {
                        this.btnBrowse.Enabled = false;
                    }
                    // Marks this type as fully applied. The early return above and the level
                    // handler's restore both rely on it.
                    selectedScanDocTypeIndex = cmbScanDocType.SelectedIndex;
                }
                
            }
        }

        /// <summary>
        /// Populates the level combobox with the scan document levels available in this context
        /// </summary>
        private void PopulateDocTypeLevelComboBox()
        {
            // This method and PopulateDocTypeComboBox write the same log code at entry.
            Logger.Log(new decimal(101348));
            HashSet<decimal> levels = null;
            // Context-aware windows derive the levels from the DSC or the linked grid. Any other
            // window derives them from MyContext.
            if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm)
            {
                // ctx aware means it could be a patient datawindow or an order data window or a studydata window

                // for all other context aware form other than import/edit import form (such as demog/order/study), 
                // _dsc will always be the entire patients info.
                // for import and editform, we will hit the db in the scan doc widget (patientlabel + studyCbx) and cache those ids into _dsc.spsDetail.SPS

                // however to figure out the levels supported, we will need to say no order/patient was selected in import mode to avoid giving the end user
                // the option to select patient/order level stuff for a scan document that was intended to be pinned against a study. 

                // so we will check the actual effective DataTable and see whether to move forward with patient/order levels. 

                /****************** only used for imported based scenario right now *******************/
                if ((Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareImportStudy
                    || Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareEditImportStudy)
                    && linkedToGrid != null)
                {

                    //1) add patient info
                    levels = new HashSet<decimal>();
                    // Import and edit-import forms with a linked grid: patient always, order only
                    // if the DSC holds orders, study only if the grid has rows.
                    levels.Add(ScanDocTypeHelper.patientDocLevel);

                    if (_dsc != null && _dsc.orderDetail != null && _dsc.orderDetail.ORDERS.Count > 0)
                    {
                        //2) add order info
                        levels.Add(ScanDocTypeHelper.orderDocLevel);
                    }

                    if (linkedToGrid.Rows.Count > 0)
                    {
                        //3) add study info
                        levels.Add(ScanDocTypeHelper.studyDocLevel);
                    }


                }

                else
                {

                    // Levels supported by the loaded DSC. An order key supplied by the caller adds
                    // the order level even when the DSC alone would not.
                    levels = ScanDocTypeHelper.GetAvailableScanDocLevelsByDSC(_dsc);
                    // The order picked in the scanned-document explorer may take the scan.
                    if (_selectedOrderKey > 0)
                    {
                        levels.Add(ScanDocTypeHelper.orderDocLevel);
                    }

                }
            }
            else
            {
                // Non-context-aware windows, such as worklists, get their levels from the context.
                levels = ScanDocTypeHelper.GetAvailableScanDocLevelsByContext(MyContext);
            }


            // Fixes the display order patient, order, study, whatever order the set was built in.
            string[] orderedLevelCodesToShow = new string[] {
                     "PA", "OR", "ST" }; //order of the drop down list box
            int count = 0;

            foreach (string levelCode in orderedLevelCodesToShow)

            {
                Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail.SCAN_DOC_LEVELRow sdlRow = null;
                // Each level code is looked up in the SCAN_DOC_LEVEL table, and the first matching
                // row is used.
                DataRow[] sdlRows = scanDocTypeLookup.SCAN_DOC_LEVEL.Select(String.Format("CODE='{0}'", levelCode));
                sdlRow = sdlRows.Length > 0 ? (Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail.SCAN_DOC_LEVELRow)sdlRows[0] : null;
                // A level is shown only if its row exists, is active and is in the available set.
                // count is therefore the combo position, which keeps levelToItem in step with
                // cmbLevel.
                if (sdlRow != null && sdlRow.ACTIVE == "Y" && levels.Contains(sdlRow.SCAN_DOC_LEVEL_KEY))
                {
                    ComboItem item = new ComboItem(sdlRow.DESCRIPTION, sdlRow.SCAN_DOC_LEVEL_KEY);
                    this.cmbLevel.Items.Add(item);
                    levelToItem.Add(sdlRow.SCAN_DOC_LEVEL_KEY, count);
                    count++;
                }
            }
        }




        private void PopulateDocTypeComboBox()
        {
            Logger.Log(new decimal(101348));
            List<ScanDocType> availableTypes = null;
            if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm)
            {

                // Types allowed by the DSC in context-aware windows. Otherwise the types allowed
                // by the context.
                availableTypes = ScanDocTypeHelper.GetAvailableScanDocTypesByDSC(_dsc);
            }
            else
            {
                availableTypes = ScanDocTypeHelper.GetAvailableScanDocTypesByContext(MyContext);
            }
            foreach (ScanDocType sdt in availableTypes)
            {
                // Names are added in the helper's list order, and selection elsewhere finds types
                // by these names.
                this.cmbScanDocType.Items.Add(sdt.NAME);
            }
            //the cmbScanDocType.SelectedItem triggers the Level loading
            if (string.IsNullOrEmpty(ScanDocType))
            {
                // No preset name: the system-configured default type is selected if it is offered.
                // If it is configured but not offered, nothing is selected and Load leaves Scan
                // disabled.
                int defaultTypeKey = ((SystemConfiguration)GUIConfiguration.getInstance()).ScanDocDefaultTypeToScan;
                Velneto.LandeTor.Datastore.WebReference.ScanDocTypeDetail.SCAN_DOC_TYPESRow scanDocTypeRow = scanDocTypeLookup.SCAN_DOC_TYPES.FindBySCAN_DOC_TYPE_KEY(defaultTypeKey);
                if (scanDocTypeRow != null)
                {
                    int defaultscanDocTypeindex = cmbScanDocType.Items.IndexOf(scanDocTypeRow.SCAN_DOC_TYPE_NAME);
                    if (defaultscanDocTypeindex >= 0)
                    {
                        this.cmbScanDocType.SelectedIndex = defaultscanDocTypeindex;
                    }
                }
                else
                {
                    // something is wrong please dont bother.
                    this.cmbScanDocType.SelectedIndex = 0;
                }

            }
            else
            {
                // With a preset name, the first type is selected here. Load then switches to the
                // preset itself when it is present.
                this.cmbScanDocType.SelectedIndex = 0;
            }
        }

        private List<ScanDevice> CheckDeviceAvailability()
        {
            // The device list comes from the controller's GetDeviceNames_FAST call.
            return ScanningController.getInstance().GetDeviceNames_FAST(); ;
        }

        private void PopulateDevicesComboBox()
        {
            Logger.Log(new decimal(101347));
            ScanDevices = CheckDeviceAvailability();
            // The file system entry always goes first, so real devices start at index 1.
            cmbSource.Items.Add(FILESYSTEM_CBX_ENTRY);

            // No devices found: the file system entry is the only item, and the next branch
            // selects it.
            if (_ScanDevices.Count < 1)
            {
                this.SuspendLayout();
                if (cmbSource.Items.Count < 1)
                {
                    chkPreview.Visible = false;
                    this.cmbSource.Enabled = false;
                }
                else if (cmbSource.Items.Count == 1)
                {
                    // Selecting it raises cmbSource_SelectedValueChanged, which records that the
                    // file system is the last-used source.
                    cmbSource.SelectedItem = FILESYSTEM_CBX_ENTRY;
                }
            }
            else
            {
                foreach (ScanDevice SD in ScanDevices)
                {
                    cmbSource.Items.Add(SD.DeviceName);
                }
                if (cmbSource.Items.Count > 1)
                {
                    // The flag on main keeps the last source choice;
                    // cmbSource_SelectedValueChanged writes it on every change. A previous
                    // file-system choice is restored with Browse enabled.
                    if (main.WasFileSystemLastSelectedInScanningForm)
                    {
                        cmbSource.SelectedItem = FILESYSTEM_CBX_ENTRY;
                        btnBrowse.Enabled = true;
                        btnScan.Enabled = cmbColorFormat.Enabled = false;
                    }
                    else
                    {
                        // Otherwise the controller's default device is selected, which fills the
                        // DPI list. IndexOf gives -1 when the default is not listed, leaving no
                        // source selected.
                        cmbSource.SelectedIndex = cmbSource.Items.IndexOf(ScanningController.getInstance().DefaultDevice);
                        btnBrowse.Enabled = false;
                        btnScan.Enabled = cmbColorFormat.Enabled = true;
                    }

                    // The default DPI is chosen with the handler detached. Adding it back
                    // afterwards is the first point where cmbDPI_TextChanged is subscribed.
                    cmbDPI.TextChanged -= new EventHandler(cmbDPI_TextChanged);
                    if (ScanDoc == null)
                    {
                        DPISectionByDefault();
                    }
                    else
                        DPISectionByDefault();
                    cmbDPI.TextChanged += new EventHandler(cmbDPI_TextChanged);
                }
                else
                {
                    btnBrowse.Enabled = true;
                    btnScan.Enabled = cmbColorFormat.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Picks a starting resolution for the controller's default device. If the default device
        /// is not in cmbSource, index 0 (the file system entry) is selected and the first real
        /// device is used for the resolution lookup.
        /// </summary>
        private void DPISectionByDefault()
        {
            bool defaultDeviceFound = false;
            string defaultDevice = ScanningController.getInstance().DefaultDevice;
            foreach (string str in cmbSource.Items)
            {
                if (str == defaultDevice)
                {
                    defaultDeviceFound = true;
                    break;
                }
            }
            if (!defaultDeviceFound)
            {
                cmbSource.SelectedIndex = 0;
                // Example: for items [File System, ScannerA] with a missing default, the
                // resolution is looked up for ScannerA, at index 1.
                if (cmbSource.Items[0].ToString() == GUIIntercept.ApplyTranslation("File System"))
                {
                    defaultDevice = cmbSource.Items[1].ToString();
                }
                else
                {
                    defaultDevice = cmbSource.Items[0].ToString();
                }
            }

            if (ScanDoc != null)
            {
                // Selects the device resolution closest to the type's DPI, or to the device
                // default when no type is set. IndexOf gives -1 (no selection) when that value is
                // not in cmbDPI.
                cmbDPI.SelectedIndex = cmbDPI.Items.IndexOf(ScanningController.getInstance().GetClosestResolution(ScanDoc.DPI, defaultDevice));
            }
            else
                cmbDPI.SelectedIndex = cmbDPI.Items.IndexOf(ScanningController.getInstance().GetClosestResolution(ScanningController.getInstance().GetDefaultResolution(defaultDevice), defaultDevice));
        }


        /// <summary>
        /// Switching source changes which buttons apply. The file system means Browse; a device
        /// means Scan, with that device's DPI list.
        /// </summary>
        private void cmbSource_SelectedValueChanged(object sender, EventArgs e)
        {
            if ((sender as ComboBox).SelectedItem == FILESYSTEM_CBX_ENTRY)
            {
                if (cmbScanDocType.SelectedItem != null)
                {
                    // These buttons are changed only once a type is chosen, so picking a source
                    // alone never enables them.
                    btnScan.Enabled = cmbColorFormat.Enabled = false;
                    btnBrowse.Enabled = true;
                }
                main.WasFileSystemLastSelectedInScanningForm = true;              
            }
            else
            {
                //Change dpi listbox
                cmbDPI.Items.Clear();
                string deviceName = this.cmbSource.Text;
                foreach (ScanDevice SD in ScanDevices)
                {
                    if (SD.DeviceName == deviceName)
                    {
                        //Add new ListButtons
                        for (int index = 0; index < SD.SupportedDPIs.Count; index++)
                        {
                            cmbDPI.Items.Add(SD.SupportedDPIs[index]);
                        }
                        if (cmbDPI.Items.Count > 0)
                        {
                            string currentDefaultDevice = ScanningController.getInstance().DefaultDevice;
                            // The controller switches devices only when the selection differs from
                            // its current default.
                            if (currentDefaultDevice != SD.DeviceName)
                            {
                                ScanningController.getInstance().SetSourceDevice(SD.DeviceName);
                            }
                            // Without a type, the device's default resolution is used; otherwise
                            // the supported resolution closest to the type's DPI.
                            if (ScanDoc == null)
                            {
                                cmbDPI.SelectedIndex = cmbDPI.Items.IndexOf(ScanningController.getInstance().GetDefaultResolution(SD.DeviceName));
                            }
                            else
                                cmbDPI.SelectedIndex = cmbDPI.Items.IndexOf(ScanningController.getInstance().GetClosestResolution(ScanDoc.DPI, SD.DeviceName)); //929897, 884085, 933438, 921672
                            // Called directly, so DPI and button state refresh even though the
                            // handler may not be subscribed yet.
                            cmbDPI_TextChanged(sender, e);
                        }
                        main.WasFileSystemLastSelectedInScanningForm = false;
                        break;
                    }
                }
                // Device mode with a type chosen: Scan and color format enabled, Browse disabled.
                if (cmbScanDocType.SelectedItem != null)
                {
                    btnBrowse.Enabled = false;
                    btnScan.Enabled = cmbColorFormat.Enabled = true;
                }
            }
        }


        private void BtnScan_EnabledChanged(object sender, EventArgs e)
        {
            // Whatever path turns Scan on, it is forced back off while no level is offered. The
            // handler is detached around the write so it does not run again for its own change.
            if (btnScan.Enabled && cmbLevel.Items.Count == 0)    // if btnScan enabled - turn it back to false due to GUI change case 876654.
            {
                btnScan.EnabledChanged -= new EventHandler(BtnScan_EnabledChanged);
                btnScan.Enabled = false;
                btnScan.EnabledChanged += new EventHandler(BtnScan_EnabledChanged);
            }
        }


        /// <summary>
        /// Called when the scan button is clicked.
        /// Calls scanningController's scanning acquire method.
        /// </summary>
        private void btnScan_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Log(new decimal(103385));
                // Rebuilds ScanDoc with the area and crop values currently in the option controls.
                if (mOptions)
                {
                    ScanDoc = GetOptionsSettings();
                }
                // Nothing happens unless both a source and a type are selected.
                if (this.cmbSource.SelectedIndex >= 0
                    && this.cmbScanDocType.SelectedIndex >= 0)
                {

                    // Fallback context taken from the active context-aware window, mirroring Load.
                    if (MyContext == null)
                    {
                        MyContext = (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild as Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm).CurrentContext;
                    }

                    if (MyContext.DSC == null)
                    {
                        MyContext.DSC = (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild as Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm).CurrentContext.DSC;
                    }

                    // Used when GetOptionsSettings did not run or found no type by that name.
                    if (this.ScanDoc == null)
                    {
                        this.ScanDoc = ScanningController.getInstance().DocumentTypeList.Find(delegate(ScanDocType d) { return d.NAME == cmbScanDocType.SelectedItem.ToString(); });
                    }

                    // this event must be subscribed after all active mdi child events have been invkoed.


                    ScanningController.getInstance().ScanAccepted -= new EventHandler(ScanningForm_ScanAccepted);
                    // Removing before adding keeps one subscription per handler across repeated
                    // clicks. -= removes a delegate with the same target and method.
                    ScanningController.getInstance().ScanFailed -= new EventHandler(ScanningForm_ScanFailed);
                    ScanningController.getInstance().ScanAccepted += new EventHandler(ScanningForm_ScanAccepted);
                    ScanningController.getInstance().ScanFailed += new EventHandler(ScanningForm_ScanFailed);
                    // Scan stays disabled while acquisition runs. ScanFailed, ScanAccepted, a
                    // cancelled viewer or an exception turns it back on, except in file-system
                    // mode.
                    if (!this.btnBrowse.Enabled)
                    {
                        this.btnScan.Enabled = false;
                    }
                    // This is implicitly used for scanning, so no "new study" pick list option is needed. 
                    decimal aOrderKey = 0;
                    decimal aSpsId = 0;

                    // Study level: the DSC's first order, or the context's order, plus the chosen
                    // SPS id. Order level: the caller's key first. Patient level: both stay 0.
                    if (((ComboItem)cmbLevel.SelectedItem).mKey == ScanDocTypeHelper.studyDocLevel)
                    {
                        aOrderKey = _dsc != null ? _dsc.orderDetail.ORDERS[0].ORDER_KEY : MyContext.OrderID;
                        aSpsId = _dsc != null ? _selectedSPSID : MyContext.SPSID;
                    }

                    else if (((ComboItem)cmbLevel.SelectedItem).mKey == ScanDocTypeHelper.orderDocLevel)
                    {
                        aOrderKey = _selectedOrderKey != 0 ? _selectedOrderKey : (_dsc != null ? _dsc.orderDetail.ORDERS[0].ORDER_KEY : MyContext.OrderID); // _selectedOrderKey != 0  When switching back and forth 
                    }
                    // The color format index is passed as the palette value, the same mapping that
                    // type selection used to set it.
                    ScanningController.getInstance().Aquire(ScanDoc, this.txtDescription.Text, this.cmbSource.SelectedItem.ToString(), this.chkPreview.Checked, MyContext.DSC, aOrderKey, (decimal)cmbColorFormat.SelectedIndex, aSpsId);
                }
            }
            catch (Exception ex)
            {
                // The error is shown and Scan restored, so the user can retry.
                MessageBoxCS.ShowException(ex);
                if (!this.btnBrowse.Enabled)
                {
                    this.btnScan.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Unsubscribe events when scanning failed. (mostly redundant with unsubscribing event in ScanningForm_ScanAccepted, but still need to have for 
        /// stopping multiple subscribes).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScanningForm_ScanFailed(object sender, EventArgs e)
        {
            // Scan is restored after a failure, except in file-system mode.
            if (!this.btnBrowse.Enabled)
            {
                this.btnScan.Enabled = true;
            }

            // Both handlers are dropped so the next attempt starts with a single subscription.
            ScanningController.getInstance().ScanAccepted -= new EventHandler(ScanningForm_ScanAccepted);
            ScanningController.getInstance().ScanFailed -= new EventHandler(ScanningForm_ScanFailed);

        }


        /// <summary>
        /// Fired by scanning controller when the scanning subsystem sends us a bitmap.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        void ScanningForm_ScanAccepted(object sender, EventArgs e)
        {
            // Start tick for the elapsed time written at the end.
            int tickCount = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - Start scan accepted,0");

            // Scan is re-enabled before saving, except in file-system mode.
            if (!this.btnBrowse.Enabled)
            {
                this.btnScan.Enabled = true;
            }
            
            ScanningHelper sh = new ScanningHelper();
            try
            {
                // In a context-aware window, the helper marks the active data window as changed.
                // In a worklist, the scan is saved through the context and a worklist refresh is
                // raised.
                if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareForm)
                {
                    sh.FireChangesMadeOnActiveDataWindow();
                }
                else if (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is Velneto.LandeTor.UI.Main_Components.WorkList.BaseWorkListForm)
                {
                    BaseWorkListForm bW = (Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild as Velneto.LandeTor.UI.Main_Components.WorkList.BaseWorkListForm);

                    int tickCount1 = System.Environment.TickCount;

                    if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - Before saving scand to DB via worklist,0");
                    // The worklist save is timed separately, for example ticks 5000 then 5400 log
                    // 400.
                    sh.SaveScanToDataBaseViaWorklist(MyContext);
                    int tickCount2 = System.Environment.TickCount;

                    if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - After saving scand to DB via worklist," + (tickCount2 - tickCount1));


                    NavItemLauncher.Instance.Launch("FireEvent", "EventName=DoRefreshWorklist");
                }
                Logger.Log(new decimal(103385), "Finished saving scan doc to the DW.");
            }
            finally
            {
                // Runs even if saving throws. Both handlers are dropped, and DialogResult is set
                // to OK, which hides a form shown with ShowDialog.
                ScanningController.getInstance().ScanAccepted -= new EventHandler(ScanningForm_ScanAccepted);
                ScanningController.getInstance().ScanFailed -= new EventHandler(ScanningForm_ScanFailed);
                DialogResult = DialogResult.OK;
            }

            int tickCount3 = System.Environment.TickCount;
            // Total milliseconds from start to end, for example 1000 then 1850 logs 850.
            if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - End scan accepted," + (tickCount3 - tickCount));
        }

        #endregion

        private void btnOptions_Click(object sender, EventArgs e)
        {
            // A false mOptions widens the form to 600 so the option controls show, and sets the
            // flag. Otherwise the form is narrowed to 300. Both cases re-centre.
            if (!mOptions)
            {
                this.Size = new Size(600, this.Size.Height);
                mOptions = true;
            }
            else
            {                
                this.Size = new Size(300, this.Size.Height);
            }
            
            this.CenterToScreen();
        }

        private void ScanningForm_Shown(object sender, EventArgs e)
        {
            // After showing, the form is put back to the narrow width and focus starts on the
            // source.
            this.Size = new Size(300, this.Size.Height);
            this.cmbSource.Focus();
            this.CenterToScreen();
        }


        private void SetOptionsControls(ScanDocType aDocType)
        {
            // Area and crop values go straight into the NumericUpDown controls. Their range is 0
            // to 10000 (default minimum, designer maximum), and the Value setter throws outside
            // it.
            numHeight.Value = Convert.ToDecimal(aDocType.AREA.Height);
            numWidth.Value = Convert.ToDecimal(aDocType.AREA.Width);
            numX.Value = Convert.ToDecimal(aDocType.CROP_AREA.X);
            numY.Value = Convert.ToDecimal(aDocType.CROP_AREA.Y);
            numCropHeight.Value = Convert.ToDecimal(aDocType.CROP_AREA.Height);
            numCropWidth.Value = Convert.ToDecimal(aDocType.CROP_AREA.Width);
        }

        private ScanDocType GetOptionsSettings()
        {
            // Starts from the list entry for the selected type name and overwrites its area and
            // crop with the control values.
            ScanDocType sDT = ScanningController.getInstance().DocumentTypeList.Find(delegate(ScanDocType d) { return d.NAME == cmbScanDocType.SelectedItem.ToString(); });

            bool good1, good2;
            float w1 = 0, h1 = 0, x2 = 0, y2 = 0, w2 = 0, h2 = 0;
            int rez1 = 0;

            // Each decimal value is formatted and parsed back as float, for example 8.5 becomes
            // 8.5f. The area is written only if both width and height parse, the crop only if all
            // four parse.
            good1 = float.TryParse(this.numWidth.Value.ToString(), out w1);
            if (good1) good1 = float.TryParse(this.numHeight.Value.ToString(), out h1);

            good2 = float.TryParse(this.numX.Value.ToString(), out x2);
            if (good2) good2 = float.TryParse(this.numY.Value.ToString(), out y2);
            if (good2) good2 = float.TryParse(this.numCropWidth.Value.ToString(), out w2);
            if (good2) good2 = float.TryParse(this.numCropHeight.Value.ToString(), out h2);

            rez1 = Convert.ToInt32(this.numResolution.Value.ToString());

            if (good1) sDT.AREA = new RectangleF(0, 0, w1, h1);
            if (good2) sDT.CROP_AREA = new RectangleF(x2, y2, w2, h2);

            return sDT;
        }
        private void BtnBrowse_EnabledChanged(object sender, EventArgs e)
        {
            // Same guard as for Scan: Browse is forced back off while no level is offered.
            if (btnBrowse.Enabled && cmbLevel.Items.Count == 0)    // if btnBrowse enabled - turn it back to false due to GUI change case 876654.
            {
                btnBrowse.EnabledChanged -= new EventHandler(BtnBrowse_EnabledChanged);
                btnBrowse.Enabled = false;
                btnBrowse.EnabledChanged += new EventHandler(BtnBrowse_EnabledChanged);
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {

            OpenFileDialog ofdFindFile = new OpenFileDialog();

            ofdFindFile.Title = "Find Scanned Document File";
            // Several files may be picked. They must all be images or a single PDF.
            ofdFindFile.Multiselect = true;

            ofdFindFile.Filter = "Valid Documents (*.gif, *.jpeg, *.jpg, *.pdf, *.png, *.tif, *.tiff)|*.gif;*.jpeg;*.jpg;*.pdf;*.png;*.tif;*.tiff|GIF Files (*.gif)|*.gif|JPeg Files (*.jpg, *.jpeg)|*.jpg;*.jpeg|PDF Files (*.pdf)|*.pdf|PNG files (*.png)|*.png|Tiff Files (*.tif, *.tiff)|*.tif;*.tiff|All Files (*.*)|*.*";

            if (ofdFindFile.ShowDialog(this) == DialogResult.OK)
            {
                string[] filenames = ofdFindFile.FileNames;
                // Every file's MIME type is checked before any is loaded. The first unsupported
                // file cancels the whole selection.
                foreach (string filename in filenames)
                {
                    string mimeType = MimeTypeDetector.GetMimeType(filename);
                    // the handling for mime-type is different for scanned documents saving, PNG type is not recognized 
                    // as the write type from DocumentScanDeviceSelection.DisplayImageFromFile
                    if (mimeType != "application/pdf" && mimeType != "image/jpeg" && mimeType != "image/png" && mimeType != "image/tiff" && mimeType != "image/gif" && mimeType != "image/bmp")
                    {
                        MessageBoxCS.Show(new Form { TopMost = true }, "Invalid file type", "Invalid File Type");
                        return;
                    }
                }

                List<Bitmap> images = new List<Bitmap>();
                byte[] pdf = null;


                // we need to set the ACE cache settings so that scanning procedure properly figures out the order it should attach new 
                // document against.

                ScanningController scanControl = ScanningController.getInstance();

                // The controller receives the DSC, type name, type object, keys and description
                // before the display call, so the document is attached to the right record.
                scanControl.mContext = this.MyContext.DSC;

                scanControl.msDocType = cmbScanDocType.SelectedItem.ToString().Trim();

                scanControl.msdtScanType =
                   ScanningController.getInstance().DocumentTypeList.Find(delegate(ScanDocType d) { return d.NAME == cmbScanDocType.SelectedItem.ToString().Trim(); });

                // Reset to 0 first, so a patient-level upload sends no order or SPS. The study and
                // order rules match btnScan_Click.
                scanControl.OrderKey = 0;
                scanControl.SPSID = 0;
                if (((ComboItem)cmbLevel.SelectedItem).mKey == ScanDocTypeHelper.studyDocLevel)
                {
                    scanControl.OrderKey = _dsc != null ? _dsc.orderDetail.ORDERS[0].ORDER_KEY : MyContext.OrderID;
                    scanControl.SPSID = _dsc != null ? this._selectedSPSID : MyContext.SPSID;
                }
                else if (((ComboItem)cmbLevel.SelectedItem).mKey == ScanDocTypeHelper.orderDocLevel)
                {
                    scanControl.OrderKey = _selectedOrderKey != 0 ? _selectedOrderKey : (_dsc != null ? _dsc.orderDetail.ORDERS[0].ORDER_KEY : MyContext.OrderID); // _selectedOrderKey != 0  when switching back and forth
                }

                scanControl.msDocumentDescription = txtDescription.Text;

                // Only ScanAccepted is subscribed here, with the same remove-then-add pattern to
                // keep one subscription.
                ScanningController.getInstance().ScanAccepted -= new EventHandler(ScanningForm_ScanAccepted);
                ScanningController.getInstance().ScanAccepted += new EventHandler(ScanningForm_ScanAccepted);
                // These flags record which kind of file has been seen, so a mix of types, or a
                // second PDF, can be rejected.
                bool _inages = false;
                bool _pdf = false;

                foreach (string filename in filenames)
                {
                    // Load image from the file and attach to preview picturebox
                    string extension = filename.ToLower().Trim();
                    // The extension comes after the last dot, for example "page1.TIF" gives "tif".
                    // The controller keeps the extension of the last file processed.
                    int last_occ = extension.LastIndexOf('.') + 1;
                    extension = extension.Substring(last_occ);
                    scanControl.msDocExtension = extension;

                    // A PDF is rejected if images came earlier or a PDF was already read.
                    // Otherwise the whole file is read into memory.
                    if (extension.ToUpper() == "PDF")
                    {
                        if (_inages)
                        {
                            MessageBoxCS.Show("Files selected are from different types. Multiple selection is only available within same file type (image, pdf).",
                                 "Vue RIS", MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Error, true);
                            return; // MultiFile only support for the Same Type: both images or both pdfs, not both images and pdf
                        }
                        else if (_pdf)
                        {
                            MessageBoxCS.Show("Multiple selection is not supported for pdf files. Please scan/upload each file separately."
                              , "Vue RIS", MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Error, true);
                            return; // MultiFile only support for the Same Type: both images or both pdfs 
                        }
                        else
                        {
                            _pdf = true;
                            try
                            {
                                // FileShare.ReadWrite lets the file open even while another
                                // process holds it open for writing.
                                using (FileStream _file = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                {
                                    byte[] r = new byte[_file.Length];
                                    _file.Read(r, 0, System.Convert.ToInt32(_file.Length));
                                    _file.Close();
                                    pdf = r;
                                }
                            }
                            catch (IOException ex)
                            {
                                MessageBoxCS.ShowException(ex);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // An image after a PDF is rejected. Otherwise each image is loaded as a
                        // Bitmap and collected for one display call.
                        if (_pdf)
                        {
                            MessageBoxCS.Show("Files selected are from different types. Multiple selection is only available within same file type (image, pdf).",
                                        "Vue RIS", MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Error, true);
                            return;  // MultiFile only support for the Same Type: both images or both pdfs, not both images and pdf
                        }
                        else
                        {
                            _inages = true;

                            Bitmap bmp = new Bitmap(filename);

                            images.Add(bmp);
                        }

                    }
                }

                // Images go to DisplayImageFromFile and a PDF to DisplayPDFFromFile, each with the
                // preview checkbox state.
                if (_inages)
                {
                    scanControl.DisplayImageFromFile(images, this.chkPreview.Checked);
                }
                else if (_pdf)
                {
                    scanControl.DisplayPDFFromFile(pdf, this.chkPreview.Checked);
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion
        private void ScanningForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        private void cmbSource_Click(object sender, EventArgs e)
        {
            // Holding Ctrl and right Shift while clicking the source combo opens a modal dialog
            // listing the selected device's DPIs. Nothing opens while the file system entry is
            // selected.
            if (Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_CONTROL) && Keyboard.IsKeyPressed(Keyboard.VirtualKeyStates.VK_RSHIFT))
            {
                if (cmbSource.SelectedItem.ToString() != FILESYSTEM_CBX_ENTRY)
                {
                    Main_Components.Scanning.ScanDeviceDPIForm sDD = new Main_Components.Scanning.ScanDeviceDPIForm();
                    sDD.DPIs = ScanningController.getInstance().GetDeviceDPIs(cmbSource.SelectedItem.ToString());
                    sDD.DeviceName = cmbSource.SelectedItem.ToString();
                    sDD.StartPosition = FormStartPosition.CenterParent;
                    sDD.ShowDialog();
                    // ShowDialog does not dispose the dialog when it closes, so it is disposed
                    // here.
                    sDD.Dispose();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Log(new decimal(101345));
            // Components and the viewer-closing registration made in Load are released only when
            // disposing and only when components is non-null.
            if (disposing && (components != null))
            {
                components.Dispose();
                EventHelper.UnRegisterEvent(typeof(NewScanDocViewerWPF), "NewScanDocViewerClosing", new NewScanDocViewerClosingEventHandler(NewScanDocViewer_ScanDocViewerClosing));
            }
            base.Dispose(disposing);
        }
    }
}
