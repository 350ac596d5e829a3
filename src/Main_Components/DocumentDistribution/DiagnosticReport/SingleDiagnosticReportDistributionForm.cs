/*
 * Shows a grid of report versions and lets the user send the selected version by print, email or
 * fax, with an optional PDF preview below the grid. Initialize must be called before anything
 * else, because it builds the print, email, fax and carbon-copy option controls and the preview
 * container that the other members use. The form does no distributing or previewing on its own:
 * radio changes, row selection, preview toggling and the Distribute button are turned into events
 * carrying a delivery-method code or the Version value of the selected row. Subscribers then call
 * back into ShowControl, SetPrinters, ShowPreview, HidePreview and ClosePDF to update the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.UI.Main_Components.Base;

using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Transcription;
using WordProxyInf;
using r2ReportingController;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
    public partial class SingleDiagnosticReportDistributionForm : RISForm
    {
        #region Events
        /// <summary>
        /// Raised with the delivery code "E", "F" or "P" and a distribution type each time a radio
        /// button becomes checked, including the first selection made in Initialize.
        /// </summary>
        public event DistributionDeliveryMethodEventHandler DeliveryMethodChanged;
        public event PrintingTypeEventHandler PrintingTypeChanged;
        /// <summary>
        /// Raised by the Distribute button with the collected distribution details, the Version
        /// value of the selected row and the chosen carbon-copy indexes, or null when carbon copies
        /// do not apply.
        /// </summary>
        public event SingleDistributeEventHandler DistributeClicked;
        /// <summary>
        /// Raised when Preview is either checked or unchecked, so handlers read isPreviewChecked to
        /// tell which.
        /// </summary>
        public event RowSelectionEventHandler PreviewCheckedChanged;
        public event RowSelectionEventHandler RowSelectionChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Returns null until Initialize has created the viewer container, and the setter needs
        /// that container to exist.
        /// </summary>
        public IReportingSystem PreviewReportingSystem
        {
            get
            {
                if (mReportingSystemViewerContainer != null)
                {
                    return mReportingSystemViewerContainer.ReportingSystem;
                }

                return null;
            }
            set
            {
                mReportingSystemViewerContainer.ReportingSystem = value;
            }
        }

        public AsposeHelper AsposeHelper
        {
            get
            {
                if (mAsposeHelper != null)
                {
                    return mAsposeHelper;
                }

                return null;
            }
            set
            {
                mAsposeHelper = value;
            }
        }

        public bool isPreviewChecked
        {
            get
            {
                return cbxPreview.Checked;
            }
        }
        #endregion

        #region Fields
        private bool mIsHistory;
        private bool mCloseAfterDistribute;
        private AsposeHelper mAsposeHelper;
        #endregion

        #region Constructor
        public SingleDiagnosticReportDistributionForm()
        {
            InitializeComponent();

            this.BackColor = ColourManager.getInstance().BackColour;
            grbBottom.BackColor = ColourManager.getInstance().BackColour;
            rdbPrint.Text = GUIIntercept.ApplyTranslation("Print");
            rdbEmail.Text = GUIIntercept.ApplyTranslation("Email");
            rdbFax.Text = GUIIntercept.ApplyTranslation("Fax");
            cbxPreview.Text = GUIIntercept.ApplyTranslation("Preview");
            cbxSetApproved.Text = GUIIntercept.ApplyTranslation("Set Report to Approved");
            btnDistribute.Text = GUIIntercept.ApplyTranslation("Distribute");
            btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            grbOptions.Text = GUIIntercept.ApplyTranslation("Distribution Details");
            this.Text = GUIIntercept.ApplyTranslation("Single Diagnostic Report Distribution");

            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                this.RightToLeft = RightToLeft.Yes;
                this.RightToLeftLayout = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The order here matters: the radio CheckedChanged handlers are attached before a radio is
        /// checked, so the initial selection already raises DeliveryMethodChanged, and ctrlPrint
        /// gets its distribution type first so that event reports the right type for print.
        /// </summary>
        public void Initialize(DataTable data, bool previewChecked, bool showCarbonCopy, bool setApproved, bool showSetApproved, bool closeAfterDistribute,
                                DocumentDistributionDetails distributionDetails, DistributionType defaultPrintDistributionType, string[] availableDeliveryMethodsCodes, List<string> lstCCs)
        {
            ctrlEmail = new EmailControl(false);
            ctrlFax = new FaxControl(false);
            // The carbon-copy list is only created when there are names to show, and it starts
            // visible only if the stored details ask for carbon copies.
            ctrlPrint = new PrintControl(showCarbonCopy, distributionDetails.PrintCarbonCopy);
            if(lstCCs != null && lstCCs.Count > 0)
            {
                ctrlCCs = new CheckboxesListControl(lstCCs, true)
                {
                    Visible = distributionDetails.PrintCarbonCopy
                };
            }
            ctrlPrint.PrintingTypeChanged += new PrintingTypeEventHandler(ctrlPrint_PrintingTypeChanged);
            //Added to WR 27775
            ctrlPrint.PrintCarbonCopiesChanged += new GenericEventHandler<bool>(ctrlPrint_PrintCarbonCopiesChanged);

            // For a stored print delivery the saved distributer is kept; any other method starts
            // the print control on the default type, so switching to Print later shows a sensible
            // choice.
            string deliveryMethodCode = DistributionUtils.DeliveryMethodKeyToCodeTransalator(distributionDetails.DeliveryMethod);
            if (deliveryMethodCode != "P")
            {
                ctrlPrint.PrinterDistributionType = defaultPrintDistributionType;
            }
            else
            {
                ctrlPrint.PrinterDistributionType = distributionDetails.Distributer;
            }

            #region radio buttons visibility and selection
            // A null or empty list of codes leaves all three radio buttons visible.
            if (availableDeliveryMethodsCodes != null && availableDeliveryMethodsCodes.Length > 0)
            {
                rdbPrint.Visible = availableDeliveryMethodsCodes.Contains("P");
                rdbEmail.Visible = availableDeliveryMethodsCodes.Contains("E");
                rdbFax.Visible = availableDeliveryMethodsCodes.Contains("F");
            }
            RadioButton[] radioButtons = new RadioButton[] { rdbEmail, rdbFax, rdbPrint };
            foreach (RadioButton radioButton in radioButtons)
            {
                radioButton.CheckedChanged += new EventHandler(DistributionMethodChanged);
            }

            switch (deliveryMethodCode)
            {
                case "E":
                    rdbEmail.Checked = true;
                    break;
                case "F":
                    rdbFax.Checked = true;
                    break;
                // Any unknown code falls back to print, matching the defaults in ShowControl and
                // DistributionMethodChanged, or to email or fax when print is not offered.
                default:
                    bool printHidden = availableDeliveryMethodsCodes != null && availableDeliveryMethodsCodes.Length > 0 && !availableDeliveryMethodsCodes.Contains("P");
                    if (printHidden && availableDeliveryMethodsCodes.Contains("E"))
                        rdbEmail.Checked = true;
                    else if (printHidden && availableDeliveryMethodsCodes.Contains("F"))
                        rdbFax.Checked = true;
                    else
                        rdbPrint.Checked = true;
                    break;
            }
            #endregion

            // SetData selects the first, newest row; the viewer container goes into the collapsed
            // second panel, and checking Preview here raises PreviewCheckedChanged for that row.
            SetData(data);
            mReportingSystemViewerContainer = new ReportingSystemViewerContainer();
            this.splitContainer1.Panel2.Controls.Add(mReportingSystemViewerContainer);
            mReportingSystemViewerContainer.Dock = DockStyle.Fill;
            cbxPreview.Checked = previewChecked;
            cbxSetApproved.Checked = setApproved;
            cbxSetApproved.Visible = showSetApproved;
            mCloseAfterDistribute = closeAfterDistribute;
        }

        /// <summary>
        /// A blank selectedPrinter picks the first entry; otherwise the match is made ignoring
        /// case, and if no name matches, FindIndex yields -1, which is passed to the print control
        /// unchanged.
        /// </summary>
        public void SetPrinters(List<string> printers, string selectedPrinter)
        {
            if (printers != null)
            {
                ctrlPrint.PrintersList = printers.ToArray();
                if (string.IsNullOrEmpty(selectedPrinter))
                {
                    ctrlPrint.SelectedPrinterIndex = 0;
                }
                else
                {
                    ctrlPrint.SelectedPrinterIndex = Array.FindIndex(printers.ToArray(), t => t.Equals(selectedPrinter, StringComparison.InvariantCultureIgnoreCase));
                }
            }
            else
            {
                ctrlPrint.PrintersList = null;
            }
        }

        /// <summary>
        /// Swaps the options shown inside the Distribution Details box; email and fax get sendTo as
        /// the referring physician, and every other code shows the print control, with the
        /// carbon-copy list ahead of it when one exists.
        /// </summary>
        public void ShowControl(string deliveryMethod, string sendTo)
        {
            grbOptions.Controls.Clear();
            switch (deliveryMethod)
            {
                case "E":
                    grbOptions.Controls.Add(ctrlEmail);
                    ctrlEmail.ReferringPhysician = sendTo;
                    break;
                case "F":
                    grbOptions.Controls.Add(ctrlFax);
                    ctrlFax.ReferringPhysician = sendTo;
                    break;
                default:
                    if(ctrlCCs != null)
                    {
                        grbOptions.Controls.Add(ctrlCCs);
                    }
                    grbOptions.Controls.Add(ctrlPrint);
                    break;
            }
            // The carbon-copy list fills whatever space is left, while the last control added
            // (print, email or fax) is docked to the left, or to the right under a right-to-left
            // layout.
            if(ctrlCCs != null)
            {
                ctrlCCs.Dock = DockStyle.Fill;
            }
            grbOptions.Controls[grbOptions.Controls.Count - 1].Dock = this.RightToLeft == RightToLeft.Yes ? DockStyle.Right : DockStyle.Left;
        }

        /// <summary>
        /// A maximized window is not saved, so the stored size stays the one to use when the form
        /// opens in normal state.
        /// </summary>
        public void SavePreferedFormSizeAndLocation()
        {
            if (WindowState != FormWindowState.Maximized)
            {
                UserPreferenceContainer.getInstance().SingleDistributionFormLocationX = this.Location.X;
                UserPreferenceContainer.getInstance().SingleDistributionFormLocationY = this.Location.Y;
                UserPreferenceContainer.getInstance().SingleDistributionFormWidth = this.Width;
                UserPreferenceContainer.getInstance().SingleDistributionFormHeight = this.Height;
            }
        }

        /// <summary>
        /// A saved point counts only if it lies strictly inside one screen's bounds; for example,
        /// (-100, 50) is accepted when a second monitor spans x from -1920 to 0, while the unset
        /// (0,0) point is always rejected and the form is centred on its parent instead.
        /// </summary>
        public void SetPrefferedFormSizeAndLocation()
        {
            Point point = new Point(UserPreferenceContainer.getInstance().SingleDistributionFormLocationX, UserPreferenceContainer.getInstance().SingleDistributionFormLocationY);
            bool formIsInsideScreen = false;
            foreach (Screen screen in Screen.AllScreens)
            {
                if (point != default(Point) && point.X < screen.Bounds.Right && point.X > screen.Bounds.Left && point.Y > screen.Bounds.Top && point.Y < screen.Bounds.Bottom)
                {
                    StartPosition = FormStartPosition.Manual;
                    Location = point;
                    formIsInsideScreen = true;
                }
            }

            if (formIsInsideScreen == false)
            {
                StartPosition = FormStartPosition.CenterParent;
            }

            // The saved size is applied whether or not the saved location was used.
            this.Size = new Size(UserPreferenceContainer.getInstance().SingleDistributionFormWidth, UserPreferenceContainer.getInstance().SingleDistributionFormHeight);
        }

        /// <summary>
        /// When a document is loaded, a new PDF viewer opens that file name with ".pdf" appended
        /// (so "report" opens "report.pdf") and its control is added to the preview container.
        /// </summary>
        public void ShowPreview()
        {
            if (mAsposeHelper != null)
            {
                mReportingSystemViewerContainer.PDFsystem = PDFViewerFactory.GetPDFViewer();
                mReportingSystemViewerContainer.PDFsystem.Open(mAsposeHelper.FileName + ".pdf");
                mReportingSystemViewerContainer.Controls.Add(mReportingSystemViewerContainer.PDFsystem.GetControl());
            }

            // Expanding only happens the first time; later calls just load another document into
            // the open panel.
            if (splitContainer1.Panel2Collapsed == true)
            {
                splitContainer1.Panel2Collapsed = false;
                // Clears any dialog result already set, so a modal form is not ended while the
                // preview is being shown.
                this.DialogResult = DialogResult.None;
                if (WindowState != FormWindowState.Maximized)
                {
                    WindowState = FormWindowState.Maximized;
                }
                // Shrinks the grid to its 40-pixel minimum so that the preview gets nearly all of
                // the maximized window.
                splitContainer1.SplitterDistance = splitContainer1.Panel1MinSize;
            }
        }

        /// <summary>
        /// Collapses the preview panel and returns a maximized window to normal size; the PDF
        /// itself stays open until ClosePDF is called.
        /// </summary>
        public void HidePreview()
        {
            splitContainer1.Panel2Collapsed = true;
            if (WindowState != FormWindowState.Normal)
            {
                WindowState = FormWindowState.Normal;
            }
        }
        #endregion

        #region Inherited
        /// <summary>
        /// The translated word "Version" is used as the grid's column name for sorting and for
        /// reading the selected row, so the data table's column must carry that translated text.
        /// </summary>
        private string strVersion = GUIIntercept.ApplyTranslation("Version");

        /// <summary>
        /// The handler removes itself, so the form is registered with AuthorizationManager just
        /// once, on its first layout pass.
        /// </summary>
        private void SingleDiagnosticReportDistributionForm_Layout(object sender, LayoutEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= new LayoutEventHandler(this.SingleDiagnosticReportDistributionForm_Layout);
                AuthorizationManager.Register(form);
            }
        }

        #region Events
        private void ctrlPrint_PrintingTypeChanged(object sender, DistributionType distributionType)
        {
            if (PrintingTypeChanged != null)
            {
                PrintingTypeChanged(sender, distributionType);
            }
        }

        //Added to WR 27775
        private void ctrlPrint_PrintCarbonCopiesChanged(object sender, bool checkboxValue)
        {
            // Shows the carbon-copy list while the print control's carbon-copy box is checked and
            // hides it otherwise.
            if (ctrlCCs != null)
            {
                ctrlCCs.Visible = checkboxValue;
            }
        }

        /// <summary>
        /// Each click fires this for the button being unchecked and the one being checked, and only
        /// the checked one raises DeliveryMethodChanged; email and fax report Printer as a type
        /// they do not use.
        /// </summary>
        private void DistributionMethodChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                string deliveryMethodCode = string.Empty;
                DistributionType distributionType = DistributionType.Printer;
                RadioButton chkradio = sender as RadioButton;
                if (chkradio.Checked == true)
                {
                    switch (chkradio.Name)
                    {
                        case "rdbEmail":
                            deliveryMethodCode = "E";
                            distributionType = DistributionType.Printer;
                            break;
                        case "rdbFax":
                            deliveryMethodCode = "F";
                            distributionType = DistributionType.Printer;
                            break;
                        default:
                            deliveryMethodCode = "P";
                            distributionType = ctrlPrint.PrinterDistributionType;
                            break;
                    }

                    if (DeliveryMethodChanged != null)
                    {
                        DeliveryMethodChanged(sender, deliveryMethodCode, distributionType);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is raised when no row is selected or its Version value does not parse.
        /// </summary>
        private void btnDistribute_Click(object sender, EventArgs e)
        {
            DocumentDistributionDetails distributionDetails = getDocumentDistributionDetails();
            decimal accessionNumber = getSelectedRow();
            if (accessionNumber != -1 && DistributeClicked != null)
            {
                List<int> ccIndexes = null;
   
                // Carbon-copy indexes are only gathered for print with carbon copies on and a list
                // on screen; in every other case subscribers receive null.
                if (rdbPrint.Checked && distributionDetails.PrintCarbonCopy && ctrlCCs != null)
                {
                    ccIndexes = ctrlCCs.GetSelectedIndexes();
                }

                DistributeClicked(sender, distributionDetails, accessionNumber, ccIndexes);
            }
        }

        /// <summary>
        /// Row changes are forwarded only while Preview is checked, so the preview can follow the
        /// selected version.
        /// </summary>
        private void ultraGridDocuments_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            UltraGrid uGrid = sender as UltraGrid;
            decimal accessionNumber = getSelectedRow();
            if (accessionNumber != -1 && this.RowSelectionChanged != null && cbxPreview.Checked)
            {
                RowSelectionChanged(sender, accessionNumber);
            }
        }
        
        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            DocumentDistributionDetails distributionDetails = getDocumentDistributionDetails(); // Needed only if we add a distribute button by double click.
            decimal rowNumber = getSelectedRow();
            if (rowNumber != -1 && PreviewCheckedChanged != null)
            {
                PreviewCheckedChanged(sender, rowNumber);
            }
        }

        /// <summary>
        /// The viewer control is taken out of the container before the viewer is closed, and the
        /// reference is cleared so a second call does nothing and the next ShowPreview starts a new
        /// viewer.
        /// </summary>
        public void ClosePDF()
        {
            if (mReportingSystemViewerContainer.PDFsystem != null)
            {
                mReportingSystemViewerContainer.Controls.Remove(mReportingSystemViewerContainer.PDFsystem.GetControl());
                mReportingSystemViewerContainer.PDFsystem.Close();
                mReportingSystemViewerContainer.PDFsystem = null;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ClosePDF();
            Close();
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the details from whichever radio button is checked, and Email is tested before
        /// Fax, so Fax is the fall-back when neither Print nor Email is checked.
        /// </summary>
        private DocumentDistributionDetails getDocumentDistributionDetails()
        {
            DocumentDistributionDetails documentDistributionDetails = new DocumentDistributionDetails();

            if (rdbPrint.Checked)
            {
                documentDistributionDetails.Copies = (int)ctrlPrint.Copies;
                // The delivery method is stored as the key taken from the GUI configuration, not
                // the one-letter code used by the events.
                documentDistributionDetails.DeliveryMethod = (decimal)GUIConfiguration.getInstance().PrintDeliveryMethodKey;
                documentDistributionDetails.Distributer = ctrlPrint.PrinterDistributionType;
                documentDistributionDetails.PrintCarbonCopy = ctrlPrint.PrintCarbonCopy;
                documentDistributionDetails.SendTo = ctrlPrint.Printer;
            }
            else
            {
                if (rdbEmail.Checked)
                {
                    documentDistributionDetails.DeliveryMethod = (decimal)GUIConfiguration.getInstance().EmailDeliveryMethodKey;
                    // The email and fax targets are the referring physician when that option is
                    // selected, otherwise the address or number the user searched for.
                    if (ctrlEmail.isReferringPhysicianSelected)
                    {
                        documentDistributionDetails.SendTo = ctrlEmail.ReferringPhysician;
                    }
                    else
                    {
                        documentDistributionDetails.SendTo = ctrlEmail.SearchedEmail;
                    }
                }
                else
                {
                    documentDistributionDetails.DeliveryMethod = (decimal)GUIConfiguration.getInstance().FaxDeliveryMethodKey;
                    if (ctrlFax.isReferringPhysicianSelected)
                    {
                        documentDistributionDetails.SendTo = ctrlFax.ReferringPhysician;
                    }
                    else
                    {
                        documentDistributionDetails.SendTo = ctrlFax.SearchedFax;
                    }
                }
                documentDistributionDetails.Distributer = DistributionType.Printer; // Not used when faxing OR emailing.
                documentDistributionDetails.Copies = 1; // Doesn't matter, this information is used only when printing.
            }

            // The approve flag is taken for every delivery method, not only for print.
            documentDistributionDetails.ChangeStatusToApproved = cbxSetApproved.Checked;

            return documentDistributionDetails;
        }

        private ReportingSystemViewerContainer mReportingSystemViewerContainer;
        private PrintControl ctrlPrint;
        private EmailControl ctrlEmail;
        private FaxControl ctrlFax;
        //Added to WR 27775
        private CheckboxesListControl ctrlCCs;

        /// <summary>
        /// Sorting the view by Version descending and copying it with ToTable gives the grid rows
        /// already in that order; for versions 1, 2 and 3, the row for 3 is listed first and
        /// selected.
        /// </summary>
        private void SetData(DataTable data)
        {
            DataView view = new DataView(data);
            view.Sort = string.Format("{0} desc", strVersion);
            this.ugDistributionList.DataSource = view.ToTable();
            ugDistributionList.Selected.Rows.Add(ugDistributionList.Rows[0]);
            // Columns are sized to fit their contents once the data is bound.
            ugDistributionList.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.None, true);

        }

        private decimal getSelectedRow()
        {
            decimal row;
            // Reads the Version column of the first selected row, not a row index, and returns -1
            // when no row is selected or that value does not parse as a decimal.
            if (ugDistributionList.Selected.Rows.Count == 0)
            {
                return -1;
            }
            // The cell value goes through ToString before parsing, so a number stored as text or
            // as a numeric type both give the same decimal.
            if (decimal.TryParse(((DataRowView)ugDistributionList.Selected.Rows[0].ListObject).Row[strVersion].ToString(), out row))
            {
                return row;
            }

            return -1;
        }

        #endregion
        #endregion
    }
}
