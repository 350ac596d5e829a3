/*
 * Shows a dialog that lists documents in several tabbed grids and prints, emails or delivers the
 * selected ones by patient preference. The public constructors work out an order key and then call
 * DocumentPickerDialogStart. That method checks the Aspose license, stores the mode flags, checks
 * the user's authorization and wires the grids' row-activation handler. ExportDocuments then takes
 * one of two paths: it either outputs the single preset document in sDocKey, or it loads,
 * finalizes and sends every selected row across the visible tabs. Completion is tracked in shared
 * hashtables and sets, and the dialog closes once every expected document has been printed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using r2ReportingController;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Reporting;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using r2AsposeProxy;
using System.Net.Mail;
using System.Linq;
using System.Collections.Generic;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Infragistics.Win;
using WordProxyInf;

namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog: RISForm 
    {
        /// <summary>
        /// Constructor
        /// </summary>
        private DocumentPickerDialog()
        {
            // The checkbox gets its value from configuration before its CheckedChanged handler is
            // attached, so setting the initial value does not run the handler.
            InitializeComponent();
            btnCancel.Text = GUIIntercept.ApplyTranslation("&Close");
            StartPosition = FormStartPosition.CenterParent;
            chkIgnoreOtherStudiesInDocumentPopulation.Checked = ((SystemConfiguration)GUIConfiguration.getInstance()).IgnoreOtherStudiesInDocumentPopulation;
            chkIgnoreOtherStudiesInDocumentPopulation.CheckedChanged += new EventHandler(chkIgnoreOtherStudiesInDocumentPopulation_CheckedChanged);
        }

        /// <summary>
        /// The typical constructor for DocumentPickerDialog.
        /// </summary>
        /// <param name="aDSC">A Datastore.WebReference.DataSetContainer as used by R2.</param>
        /// <param name="aDocumentTypeFilter">Any document type filter defined in r2Common and used by r2Print's Order Filler.
        ///     Pass empty string "" if you don't want a filter. </param>
        /// <param name="aManualUploading"></param>
        /// <param name="bSinglePatient"> </param>
        public DocumentPickerDialog(DataSetContainer aDSC, string aDocumentTypeFilter, bool aManualUploading, bool bSinglePatient)
            : this()
        {
            // The order key comes from the first ORDERS row when orderDetail exists and has a
            // non-null first row; otherwise it is -1. For example, a container whose orderDetail
            // is null gives -1.
            orderKeyForManualUploading = aDSC.orderDetail != null && aDSC.orderDetail.ORDERS.Count > 0 && aDSC.orderDetail.ORDERS[0] != null ? aDSC.orderDetail.ORDERS[0].ORDER_KEY : -1;
            // This overload always starts in non-batch mode with no RISContext.
            DocumentPickerDialogStart(aDSC, aDocumentTypeFilter, aManualUploading, false, null, bSinglePatient);
        }

        /// <summary>
        /// Overload for batch printing, which also stores the caller's RISContext as
        /// CurrentContext.
        /// </summary>
        public DocumentPickerDialog(DataSetContainer aDSC, string aDocumentTypeFilter, bool aManualUploading, bool Batch, RISContext wContext, bool bSinglePatient)
            : this()
        {
            orderKeyForManualUploading = aDSC.orderDetail != null && aDSC.orderDetail.ORDERS.Count > 0 && aDSC.orderDetail.ORDERS[0] != null ? aDSC.orderDetail.ORDERS[0].ORDER_KEY : -1;
            DocumentPickerDialogStart(aDSC, aDocumentTypeFilter, aManualUploading, Batch, wContext, bSinglePatient);
        }

        /// <summary>
        /// Here the caller supplies the order key directly, so the ORDERS lookup used by the other
        /// overloads is skipped. This overload also sets the automatic prep-letter flag before
        /// start-up runs.
        /// </summary>
        public DocumentPickerDialog(DataSetContainer aDSC, string aDocumentTypeFilter, bool aManualUploading, bool bSinglePatient, decimal orderKeyForManualUpload, bool bAutomaticPrepLetterPrinting)
            : this()
        {
            orderKeyForManualUploading = orderKeyForManualUpload;
            automaticPrepLettersPrinting = bAutomaticPrepLetterPrinting;
            DocumentPickerDialogStart(aDSC, aDocumentTypeFilter, aManualUploading, false, null, bSinglePatient);
        }

        /// <summary>
        /// Shared start-up for all public constructors. If the Aspose license fails to load, it
        /// disables Print and Preview and calls PrepareTables, then returns. In that case the
        /// FormClosing handler, the mode fields, the authorization check and the grid handlers are
        /// all left unset.
        /// </summary>
        private void DocumentPickerDialogStart(DataSetContainer aDSC, string aDocumentTypeFilter, bool aManualUploading, bool Batch, RISContext wContext, bool bSinglePatient)
        {
            // Check aspose license before doing anything
            if (!AsposeProxy.LoadLicense())
            {
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("The letter cannot be displayed because of an error related to the Aspose license. \r\n Please contact your system administrator.");
                Logger.Log(124865, "loadDocument: couldn't load Aspose word license.");
                btnPrint.Enabled = false;
                chkPreview.Enabled = false;
                PrepareTables();
                return;
            }
            // FormClosing is registered only once the license has loaded, which is the only way
            // execution reaches this line.
            EventHelper.RegisterEvent(this, "FormClosing", new FormClosingEventHandler(f_FormClosing));
            _UploadDocument = aManualUploading;
            _DocumentTypeFilter = aDocumentTypeFilter;
            CurrentContext = wContext;
            sBatchPrint = Batch;
            sSinglePatient = bSinglePatient;
            // In batch mode, or when the filter equals the configured lay-letter document type,
            // all five grids are limited to single-row selection.
            if ((sBatchPrint) || (_DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter))
            {
                ugPSCDocs.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
                ugSeriesDocs.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
                ugRequestedProcedures.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
                ugPrintedDocs.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
                ugLetterStreamDocs.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            }

            // CID 480534
            // AuthLevel can either be NONE or READ or EDIT, based on the users role authorization.
            if (AuthorizationManager.GetAuthLevel(this.AccessibleName, UserContext.getInstance().userPersonKey) != AuthorizationLevels.NONE)
            {
                // Grids are filled from the container only when the user's authorization level for
                // this form is READ or EDIT, not NONE.
                InitializeDocumentPickerDialog(aDSC);
            }
            else
            {
                // Without access, the static StartedPrinting flag is cleared and the form is
                // closed. Execution still continues below, so the printer reset and the handler
                // registration run on the closing form.
                StartedPrinting = false;
                this.Close();
            }

            // A batch run keeps the printer, copy count and document selection already set; any
            // other run resets them to their defaults.
            if (!sBatchPrint)
            {
                ResetPrinterSelection();
            }

            // All five grids share one AfterRowActivate handler.
            EventHelper.RegisterEvent(this.ugPrintedDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
            EventHelper.RegisterEvent(this.ugPSCDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
            EventHelper.RegisterEvent(this.ugRequestedProcedures, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
            EventHelper.RegisterEvent(this.ugSeriesDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));
            EventHelper.RegisterEvent(this.ugLetterStreamDocs, "AfterRowActivate", new EventHandler(grid_AfterRowActivate));

        }

        /// <summary>
        /// Returns true when the first PERSON row's language key differs from sDocLanguageKey, with
        /// a null key compared as -1. With a lay-letter filter, the check runs only when
        /// PatientLanguageLayLetters is enabled; otherwise it returns false. Example: a null key
        /// with sDocLanguageKey 3 gives true, and a null key with -1 gives false. A container with
        /// no patientDetail always gives false.
        /// </summary>
        public bool LanguageChange(DataSetContainer dsc)
        {
            if (dsc.patientDetail != null)
            {
                if (_DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter)
                {
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).PatientLanguageLayLetters)
                    {
                        if (dsc.patientDetail.PERSON[0].IsLANGUAGE_KEYNull())
                        {
                            if (sDocLanguageKey != (-1))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // LANGUAGE_KEY is converted through its string form into a decimal
                            // before it is compared.
                            if (decimal.Parse(dsc.patientDetail.PERSON[0].LANGUAGE_KEY.ToString()) != sDocLanguageKey)
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    if (dsc.patientDetail.PERSON[0].IsLANGUAGE_KEYNull())
                    {
                        if (sDocLanguageKey != (-1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (decimal.Parse(dsc.patientDetail.PERSON[0].LANGUAGE_KEY.ToString()) != sDocLanguageKey)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Static, so any caller can ask whether a dialog is currently printing without holding an
        /// instance.
        /// </summary>
        public static bool IsPrinting()
        {
            return StartedPrinting;
        }

        #region Private controls, members and methods

        /// <summary>
        /// Compared with the configured lay-letter document type to switch on single selection and
        /// the lay-letter language rule.
        /// </summary>
        public string _DocumentTypeFilter;

        public DataTable _FlatPSCDocuments;
        private DataTable _FlatSeriesDocuments;
        private DataTable _FlatStoredDocuments;
        private DataTable _FlatRPCodeDocuments;
        private DataTable _FlatLetterStreamDocuments;

        private const string DUPLICATE_HIDDEN_TYPE = "D";
        private const string STATUS_HIDDEN_TYPE = "S";

        private bool mBulkAndApprove;

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.Button btnPrint;
        public System.Windows.Forms.Button btnEmail;
        public System.Windows.Forms.Button btnPatientPreference;
        public System.Windows.Forms.CheckBox chkPreview;
        private Combobox cmbPrinters;
        private System.Windows.Forms.NumericUpDown nudNumCopies;
        private Velneto.LandeTor.r2Transcription.ReportingSystemViewerContainer viewer;
        public System.Windows.Forms.Panel panel1;
        private UltraGrid ugPSCDocs;
        private UltraGrid ugPrintedDocs;
        private UltraGrid ugRequestedProcedures;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelPrinter;
        private System.Windows.Forms.Label labelEmailAddress;
        private System.Windows.Forms.Button btn_Save;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelPrint;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanelEmail;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanelPatientPreference;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl ultraTabPageControl1;
        private UltraTabPageControl ultraTabPageControl2;
        private UltraTabPageControl ultraTabPageControl3;
        private UltraTabPageControl ultraTabPageControl5;
        private UltraGrid ugSeriesDocs;
        private System.Windows.Forms.TextBox txtEmailAddress;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private UltraTabPageControl ultraTabPageControl6;
        private UltraGrid ugLetterStreamDocs;
        private System.Windows.Forms.CheckBox chkIgnoreOtherStudiesInDocumentPopulation;
        private System.Windows.Forms.CheckBox cbShowHiddenStatuses;
        private System.Windows.Forms.CheckBox cbHideDuplicate;
        private System.Windows.Forms.CheckBox cbShowAllOrgs;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelCheckboxes;
        private System.Windows.Forms.Button btnDeselectRows;
        private System.Windows.Forms.ToolTip ttDeselectButton;
        public UltraTabControl ultraTabControl1;

        private PrintState mPauseMode = PrintState.Start;

        /// <summary>
        /// manual bounded Var
        /// </summary>
        private bool mBlnPrintWithCC = true;

        /// <summary>
        /// _UploadDocument
        /// </summary>
        private bool _UploadDocument = false;

        /// <summary>
        /// BuildDocumentOnPrint
        /// </summary>
        private bool _BuildDocumentOnPrint = true;

        /// <summary>
        /// PrintPending
        /// </summary>
        private bool _PrintPending = false;
        /// <summary>
        /// CloseAfterPrintedAll
        /// </summary>
        public bool _CloseAfterPrintedAll = false;
        /// <summary>
        /// PrintDirectlyToDefaultPrinterAndClose
        /// </summary>
        public bool _PrintDirectlyToDefaultPrinterAndClose = false;
        /// <summary>
        /// DSC
        /// </summary>
        private DataSetContainer _DSC = null;
        /// <summary>
        /// DWC
        /// </summary>
        private DWContainer _DWC = null;
        /// <summary>
        /// ReportsPrinted
        /// </summary>
        private ArrayList _ReportsPrinted = null;

        /// <summary>
        /// PersonResource
        /// </summary>
        private PersonResource mPersonResource = null;

        private Status mStatus = null;

        /// <summary>
        /// DocumentTypesDS
        /// </summary>
        private DocumentType _DocumentTypesDS = new DocumentType();

        /// <summary>
        /// DeliveryMethodDS
        /// </summary>
        private DeliveryMethod _DeliveryMethodDS = new DeliveryMethod();

        private AsposeHelper asposeHelper = new AsposeHelper();

        /// <summary>
        /// SPSCodesDS
        /// </summary>
        private SPSCodes _SPSCodesDS = new SPSCodes();
        /// <summary>
        /// StudySeriesDS
        /// </summary>
        private StudySeries _StudySeriesDS = new StudySeries();
        /// <summary>
        /// RPCodesSD
        /// </summary>
        private RPCodes _RPCodesSD = new RPCodes();
        /// <summary>
        /// DocumentsDS
        /// </summary>
        private Document _DocumentsDS = null;

        private Language _LanguageDS = new Language();

        /// <summary>
        /// DocumentArchiveDS
        /// </summary>
        private DocumentArchive _DocumentArchiveDS = null;

        /// <summary>
        /// ModalityDS
        /// </summary>
        private Modality _ModalityDS = null;

        private bool BulkPrinting = false;
        private DeliveryEnum preferredDeliveryMethod = DeliveryEnum.Print;

        /// <summary>
        /// totalDocuments and printedDocuments map a document key to a count, and ExportDocuments
        /// compares those counts as integers. The two HashSets hold archived document keys,
        /// expected and printed; all are used to decide when every document is done.
        /// </summary>
        private Hashtable totalDocuments = new Hashtable();
        private HashSet<decimal> totalNewArchivedDocuments = new HashSet<decimal>();
        private Hashtable printedDocuments = new Hashtable();
        private HashSet<decimal> printedNewArchivedDocuments = new HashSet<decimal>();

        private System.Windows.Forms.ToolTip cmbPrintersToolTip = new System.Windows.Forms.ToolTip();
        /// <summary>
        /// Each time a document is sent, AddControlWordSaviorForm adds the current editor or PDF
        /// control to this form.
        /// </summary>
        private Form wWordSaviorForm = new Form();

        /// <summary>
        /// Key fields here start at -1, the value this class uses for "none chosen".
        /// </summary>
        private decimal sPersonLanguageKey = -1;

        private RISContext CurrentContext = null;

        private decimal SelectedSpsID = -1;

        private decimal SelectedRequestedProcedureID = -1;

        private decimal SelectedSeriesKey = -1;

        private decimal m_decSelectedOrgStructureKey = -1;
        private string m_strSelectedDescription = string.Empty;
        private decimal m_decSelectedLanguageKey = -1;
        /// <summary>
        /// Format string where {0} is a column name and {1} a comma-separated key list. For
        /// example, format(col, "4,7") yields "col is null or col in (4,7)", so rows with no value
        /// also pass.
        /// </summary>
        private string m_strOrgStructureRowFilter = "{0} is null or {0} in ({1})";

        private List<decimal> m_lstHideSPSIDs = null;

        private bool m_bShowingHiddenStatusEnabled = false;

        private bool m_bAllowShowHiddenStatuses = true;
        /// <summary>
        /// The setter also shows or hides the hidden-status checkbox, but only once the control
        /// exists.
        /// </summary>
        public bool AllowShowingHiddenStatuses
        {
            get { return m_bAllowShowHiddenStatuses; }
            set
            {
                m_bAllowShowHiddenStatuses = value;

                //Only show this when the Use Hidden status option is applicable
                if (cbShowHiddenStatuses != null)
                {
                    cbShowHiddenStatuses.Visible = m_bAllowShowHiddenStatuses;
                }
            }
        }


        /// <summary>
        /// Set by the constructors; -1 when no order could be found.
        /// </summary>
        private decimal orderKeyForManualUploading = -1;

        private bool automaticPrepLettersPrinting = false;

        #endregion

        /// <summary>
        /// Returns false only when no printer is selected, or when there is no preset document and
        /// no row is selected. Every other path returns true, whether or not the dialog closes.
        /// </summary>
        public bool ExportDocuments()
        {
            if (cmbPrinters.SelectedItem == null || string.IsNullOrEmpty(cmbPrinters.SelectedItem.ToString()))
            {
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("No printer selected.");
                return false;
            }

            // Assumes the first control on each tab page is its UltraGrid; the same assumption is
            // made for every tab below.
            var grid = ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid;

            // If the active engine (Word when installed, otherwise PDF) has no document loaded,
            // the flag forces the document to be rebuilt before it is output.
            if ((RISShellView.getInstance().IsWordInstalled && (viewer == null || viewer.ReportingSystem == null || viewer.ReportingSystem.Document == null)) ||
                (!RISShellView.getInstance().IsWordInstalled && (viewer == null || viewer.PDFsystem == null)))
            {
                _BuildDocumentOnPrint = true;
            }


            // Selections are gathered from visible tabs only, and they are used just to reject an
            // empty selection when there is no preset document.
            ArrayList arrSelectedRows = new ArrayList();
            foreach (UltraTab tab in ultraTabControl1.Tabs)
            {
                if (tab.Visible)
                    arrSelectedRows.AddRange(((UltraGrid)tab.TabPage.Controls[0]).Selected.Rows);
            }

            // sDocKey 0 means no preset document, so the output is driven by the grid selection.
            if (sDocKey == 0)
            {
                if (arrSelectedRows.Count == 0)
                {
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this,
                        "Please select a row before printing.",
                        "No row selected", MessageBoxButtons.OK);
                    return false;
                }
            }

            // The active row is used only if it is also one of the selected rows.
            UltraGridRow activeRow = null;
            if (grid.Selected.Rows.Count > 0)
            {
                if (grid.Selected.Rows.Contains(grid.ActiveRow))
                    activeRow = grid.ActiveRow;
            }
            // Preset-document path. The document is built once: it is reloaded from the grid when
            // the patient's language differs, otherwise from sDocKey. It is then finalized and
            // sent with the active row, or the first selected row, or null. The dialog closes here
            // unless direct-print mode is on.
            if (sDocKey != 0)
            {
                if (_BuildDocumentOnPrint)
                {
                    if (LanguageChange(_DSC))
                        LoadDocument(grid);
                    else
                        loadDocument(sDocKey);
                    _BuildDocumentOnPrint = false;
                }

                FinilizeDocumentAsDoc();
                _PrintPending = true;
                if (grid.Selected.Rows.Count > 0 && grid.ActiveRow != null)
                    activeRow = grid.ActiveRow;
                else if (grid.Selected.Rows.Count > 0)
                    activeRow = grid.Selected.Rows[0];

                sendRowToPrinter(activeRow);
                if (!_UploadDocument)
                    AddControlWordSaviorForm();

                if (!_PrintDirectlyToDefaultPrinterAndClose)
                {
                    DialogResult = DialogResult.OK;
                    StartedPrinting = false;
                    Close();
                }

                return true;
            }

            // If the viewer already holds the built document, the active row is sent without
            // reloading. Otherwise activeRow is cleared so that the loop below loads and sends it
            // like any other selected row.
            if (activeRow != null)
            {
                if (!_BuildDocumentOnPrint)
                {
                    FinilizeDocumentAsDoc();
                    _PrintPending = true;
                    sendRowToPrinter(activeRow);
                    if (RISShellView.getInstance().IsWordInstalled && !WordProxyFactory.UseAdobeInsteadOfWord)
                        viewer.closeDocument();
                    if (!_UploadDocument)
                        AddControlWordSaviorForm();
                }
                else activeRow = null;
            }
            // Each selected row in each visible grid, except the one already sent above, is
            // loaded, finalized and sent in turn. With Word the viewer document is closed after
            // each one, so the next load starts empty.
            if (sDocKey == 0)
            {
                foreach (UltraTab tab in ultraTabControl1.Tabs)
                {
                    if (tab.Visible)
                    {
                        var mGrid = tab.TabPage.Controls[0] as UltraGrid;
                        if (mGrid != null)
                        {
                            foreach (UltraGridRow row in mGrid.Selected.Rows)
                            {
                                if (row != activeRow)
                                {
                                    LoadDocument(row);
                                    FinilizeDocumentAsDoc();
                                    _PrintPending = true;
                                    sendRowToPrinter(row);
                                    if (RISShellView.getInstance().IsWordInstalled && !WordProxyFactory.UseAdobeInsteadOfWord)
                                        viewer.closeDocument();
                                }
                            }
                        }
                    }
                }
                if (!_UploadDocument)
                    AddControlWordSaviorForm();

                // The dialog closes only when every key in totalDocuments has the same count in
                // printedDocuments and no expected archived key is left unprinted. Example: total
                // {5:2} with printed {5:1} keeps it open.
                HashSet<decimal> setNewArchivedDocumentsInPrintJobCopy = new HashSet<decimal>(totalNewArchivedDocuments);
                bool bAllPscDocsPrinted = true;
                foreach (decimal docKey in totalDocuments.Keys)
                {
                    if (!(printedDocuments.ContainsKey(docKey)) ||
                        int.Parse(totalDocuments[docKey].ToString()) != int.Parse(printedDocuments[docKey].ToString()))
                    {
                        bAllPscDocsPrinted = false;
                        break;
                    }
                }
                // The set difference is taken on a copy, so totalNewArchivedDocuments keeps its
                // contents for later checks.
                setNewArchivedDocumentsInPrintJobCopy.ExceptWith(printedNewArchivedDocuments);
                bool bAllArchivedDocsPrinted = setNewArchivedDocumentsInPrintJobCopy.Count == 0;
                if (bAllPscDocsPrinted && bAllArchivedDocsPrinted)
                {
                    DialogResult = DialogResult.OK;
                    StartedPrinting = false;
                    Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the reporting system only when the viewer holds a Word or PDF document.
        /// </summary>
        public void viewerclose()
        {
            if ((viewer.ReportingSystem != null) || (viewer.PDFsystem != null))
            {
                ClearReportingSystem();
            }

        }

        /// <summary>
        /// The delivery method has to be set before ExportDocuments, because
        /// DistributePendingDocument reads it to choose between printing and email.
        /// </summary>
        public void btnEmail_Click(object sender, EventArgs e)
        {
            deliveryMethod = DeliveryEnum.Email;
            ExportDocuments();
            ClearReportingSystem();
        }

        /// <summary>
        /// Patient-preference delivery; preferredDeliveryMethod then decides whether the pending
        /// output is printed or emailed.
        /// </summary>
        public void btnUserPreference_Click(object sender, EventArgs e)
        {
            deliveryMethod = DeliveryEnum.PatientPreference;
            ExportDocuments();
            ClearReportingSystem();
        }

        /// <summary>
        /// BulkAndApprove
        /// </summary>
        public bool BulkAndApprove
        {
            get { return mBulkAndApprove; }
            set { mBulkAndApprove = value; }
        }

        static public string sSelectedPrinter
        {
            get { return SelectedPrinter; }
            set { SelectedPrinter = value; }
        }
        static public string PatientEmailAddress
        {
            get { return sPatientEmailAddress; }
            set { sPatientEmailAddress = value; }
        }

        private System.ComponentModel.IContainer components = null;

        #region Document Loading

        /// <summary>
        /// Does nothing on a disposed form or when nothing is pending. Since &amp;&amp; binds
        /// tighter than ||, the first test reads Print or (PatientPreference with a preferred
        /// Print). On the email branch, an empty stored address closes the dialog.
        /// </summary>
        public void DistributePendingDocument()
        {
            if (!IsDisposed)
            {
                if (_PrintPending)
                {
                    if (deliveryMethod == DeliveryEnum.Print || deliveryMethod == DeliveryEnum.PatientPreference && preferredDeliveryMethod == DeliveryEnum.Print)
                    {
                        // Prints to the selected printer item using the copy count from the
                        // numeric box.
                        PrintPendingDocument(cmbPrinters.SelectedItem.ToString(), (int)nudNumCopies.Value);
                    }
                    else if (deliveryMethod == DeliveryEnum.Email || deliveryMethod == DeliveryEnum.PatientPreference && preferredDeliveryMethod == DeliveryEnum.Email)
                    {
                        if (sPatientEmailAddress == "")
                        {
                            StartedPrinting = false;
                            this.Close();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// EmailPendingDoc
        /// </summary>
        /// <param name="aLetter">aLetter</param>
        public void EmailPendingDocument(DocumentArchive.DOCUMENT_ARCHIVERow aLetter)
        {
            // A failure while clearing the reporting system is logged and swallowed, so the
            // pending flag is still cleared afterwards.
            if (_PrintPending)
            {
                if (!_UploadDocument)
                {
                    try
                    {
                        ClearReportingSystem();
                    }
                    catch (Exception e)
                    {
                        Logger.Log(124865, "viewer.ReportingSystem.Close exception: " + e);
                    }
                }

                // The letter row's values are copied through ItemArray into a new DocumentArchive,
                // so the new table does not share the caller's row.
                DocumentArchive letterToEmail = new DocumentArchive();
                ((DataTable)((DocumentArchive)letterToEmail).DOCUMENT_ARCHIVE).Rows.Add(((DataRow)aLetter).ItemArray);

                _PrintPending = false;
            }
        }

        /// <summary>
        /// Drops the pending output without printing or emailing it.
        /// </summary>
        public void AbortPendingDocument()
        {
            _PrintPending = false;
        }
        #endregion

        #region default selections



        /// <summary>
        /// Defaults: no printer, patient-preference delivery, one copy, no preset document (key 0,
        /// type 0) and language -1.
        /// </summary>
        public void ResetPrinterSelection()
        {

            sSelectedPrinter = "";
            deliveryMethod = DeliveryEnum.PatientPreference;
            sNumCopies = 1;
            sDocKey = 0;
            sDocTypeKey = 0;
            sDocLanguageKey = -1;
        }
        #endregion

        /// <summary>
        /// Always outputs the first PSC row, even when another row is selected; row 0 is added to
        /// the selection only when nothing is selected. Its key and language cells must hold
        /// decimals. Returns false when there are no rows or no printer.
        /// </summary>
        public bool PrintFirstPSCDoc()
        {
            if (ugPSCDocs.Rows.Count > 0)
            {
                if (ugPSCDocs.Selected.Rows.Count == 0)
                {
                    ugPSCDocs.Selected.Rows.Add(ugPSCDocs.Rows[0]);
                }

                sDocKey = (decimal)ugPSCDocs.Rows[0].Cells[DocumentKeyColName].Value;
                sDocLanguageKey = (decimal)ugPSCDocs.Rows[0].Cells[DocumentLanguageKeyColName].Value;
            }

            else
            {
                return false;
            }

            if (cmbPrinters.SelectedItem == null || String.IsNullOrEmpty(cmbPrinters.SelectedItem.ToString()))
            {
                return false;
            }
            else
            {
                sSelectedPrinter = cmbPrinters.SelectedItem.ToString();
                // Direct-print mode makes ExportDocuments skip its own close on the
                // preset-document path, so this method can carry on and reset the state
                // afterwards.
                _PrintDirectlyToDefaultPrinterAndClose = true;
                _CloseAfterPrintedAll = true;
                _PrintPending = true;
                ExportDocuments();
                ClearReportingSystem();

                // these are needed if there are more than 1 PSC doc and we are printing them all
                sSelectedPrinter = "";
                sDocKey = 0;
                sDocTypeKey = 0;
                sDocLanguageKey = -1;
            }

            return true;
        }

        // Select the first visible row in the currently visible grid
        public void SelectFirtVisibleRowInActiveGrid()
        {
            // The selection handler is detached while the selection is rebuilt, so these
            // programmatic changes do not fire it, and it is attached again afterwards. The grid
            // is refreshed in every case, even with no rows.
            UltraGrid theGrid = ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid;
            if (theGrid.Rows.Count > 0 && theGrid.Selected.Rows.Count > 0)
            {
                theGrid.AfterSelectChange -= new AfterSelectChangeEventHandler(ultraGridDocuments_AfterSelectChange);

                UltraGridRow theSelctedRowInNonGroupedMode = theGrid.Selected.Rows[0];

                // If the row is hidden (by filter or by being collapsed in a parent row), select the first row in NonGroupByRows...
                if (theGrid.Selected.Rows[0].Hidden)
                {
                    // When no filtered-in row exists, the hidden selected row is kept.
                    UltraGridRow[] theFilteredNonHiddenRows = theGrid.Rows.GetFilteredInNonGroupByRows();
                    if (theFilteredNonHiddenRows.Length > 0)
                    {
                        theSelctedRowInNonGroupedMode = theFilteredNonHiddenRows[0];
                    }
                }

                //   Set the row to bring into view...
                theGrid.Selected.Rows.Clear();
                // The active row is cleared before the new row is selected, then set to that row
                // so the grid scrolls it into view.
                theGrid.ActiveRow = null;
                theGrid.Selected.Rows.Add(theSelctedRowInNonGroupedMode);
                theGrid.ActiveRow = theSelctedRowInNonGroupedMode;
                theGrid.AfterSelectChange += new AfterSelectChangeEventHandler(ultraGridDocuments_AfterSelectChange);
            }
            theGrid.Refresh();
        }

        /// <summary>
        /// With Word in use, the report is finalized and saved through the viewer. Otherwise the
        /// Aspose document is saved to its own file name and its document map is finalized. This
        /// matches the engine test in AddControlWordSaviorForm.
        /// </summary>
        private void FinilizeDocumentAsDoc()
        {
            if (RISShellView.getInstance().IsWordInstalled && !WordProxyFactory.UseAdobeInsteadOfWord)
            {
                viewer.ReportingSystem.FinalizeReport();
                viewer.ReportingSystem.Save();
            }
            else
            {
                asposeHelper.SaveAsDoc(asposeHelper.FileName);
                asposeHelper.DocumentMap.FinalizeMap();
            }
        }

        /// <summary>
        /// Adds the Word editor control or the PDF control to wWordSaviorForm, using the same
        /// engine test as FinilizeDocumentAsDoc.
        /// </summary>
        private void AddControlWordSaviorForm()
        {
            if (RISShellView.getInstance().IsWordInstalled && !WordProxyFactory.UseAdobeInsteadOfWord)
            {
                wWordSaviorForm.Controls.Add(viewer.ReportingSystem.ProvideEditorControl());
            }
            else
            {
                wWordSaviorForm.Controls.Add(viewer.PDFsystem.GetControl());
            }
        }
    }
}
