using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Reporting
{
    /// <summary>
    /// The layout of the document picker: the document lists by kind on tabs at the left (each
    /// tab's first control is its grid), the document shown at the right, and the print, e-mail
    /// and patient-preference delivery below.
    /// </summary>
    public partial class DocumentPickerDialog
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabPageControl5 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl6 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ugSeriesDocs = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ugPSCDocs = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ugRequestedProcedures = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ugLetterStreamDocs = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ugPrintedDocs = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.flowLayoutPanelCheckboxes = new System.Windows.Forms.FlowLayoutPanel();
            this.chkIgnoreOtherStudiesInDocumentPopulation = new System.Windows.Forms.CheckBox();
            this.cbShowHiddenStatuses = new System.Windows.Forms.CheckBox();
            this.cbHideDuplicate = new System.Windows.Forms.CheckBox();
            this.cbShowAllOrgs = new System.Windows.Forms.CheckBox();
            this.btnDeselectRows = new System.Windows.Forms.Button();
            this.ttDeselectButton = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.viewer = new Velneto.LandeTor.r2Transcription.ReportingSystemViewerContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanelPrint = new System.Windows.Forms.FlowLayoutPanel();
            this.labelPrinter = new System.Windows.Forms.Label();
            this.cmbPrinters = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.label2 = new System.Windows.Forms.Label();
            this.nudNumCopies = new System.Windows.Forms.NumericUpDown();
            this.btnPrint = new System.Windows.Forms.Button();
            this.flowLayoutPanelEmail = new System.Windows.Forms.FlowLayoutPanel();
            this.labelEmailAddress = new System.Windows.Forms.Label();
            this.txtEmailAddress = new System.Windows.Forms.TextBox();
            this.btnEmail = new System.Windows.Forms.Button();
            this.flowLayoutPanelPatientPreference = new System.Windows.Forms.FlowLayoutPanel();
            this.btnPatientPreference = new System.Windows.Forms.Button();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.btn_Save = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ultraTabControl1
            // 
            this.ultraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTabControl1.Name = "ultraTabControl1";
            this.ultraTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ugSeriesDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugSeriesDocs.Name = "ugSeriesDocs";
            this.ugSeriesDocs.AfterRowActivate += new System.EventHandler(this.grid_AfterRowActivate);
            this.ugSeriesDocs.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridDocuments_AfterSelectChange);
            this.ugSeriesDocs.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.UltraGrid_BeforeSelectChange);
            this.ultraTabPageControl5.Controls.Add(this.ugSeriesDocs);
            this.ultraTabControl1.Tabs.Add("tab0", "Series").TabPage = this.ultraTabPageControl5;
            this.ugPSCDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugPSCDocs.Name = "ugPSCDocs";
            this.ugPSCDocs.AfterRowActivate += new System.EventHandler(this.grid_AfterRowActivate);
            this.ugPSCDocs.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridDocuments_AfterSelectChange);
            this.ugPSCDocs.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.UltraGrid_BeforeSelectChange);
            this.ultraTabPageControl1.Controls.Add(this.ugPSCDocs);
            this.ultraTabControl1.Tabs.Add("tab1", "Procedure Step Codes").TabPage = this.ultraTabPageControl1;
            this.ugRequestedProcedures.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugRequestedProcedures.Name = "ugRequestedProcedures";
            this.ugRequestedProcedures.AfterRowActivate += new System.EventHandler(this.grid_AfterRowActivate);
            this.ugRequestedProcedures.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridDocuments_AfterSelectChange);
            this.ugRequestedProcedures.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.UltraGrid_BeforeSelectChange);
            this.ultraTabPageControl3.Controls.Add(this.ugRequestedProcedures);
            this.ultraTabControl1.Tabs.Add("tab2", "Requested Procedures").TabPage = this.ultraTabPageControl3;
            this.ugLetterStreamDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugLetterStreamDocs.Name = "ugLetterStreamDocs";
            this.ugLetterStreamDocs.AfterRowActivate += new System.EventHandler(this.grid_AfterRowActivate);
            this.ugLetterStreamDocs.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridDocuments_AfterSelectChange);
            this.ugLetterStreamDocs.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.UltraGrid_BeforeSelectChange);
            this.ultraTabPageControl6.Controls.Add(this.ugLetterStreamDocs);
            this.ultraTabControl1.Tabs.Add("tab3", "Letter Stream").TabPage = this.ultraTabPageControl6;
            this.ugPrintedDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugPrintedDocs.Name = "ugPrintedDocs";
            this.ugPrintedDocs.AfterRowActivate += new System.EventHandler(this.grid_AfterRowActivate);
            this.ugPrintedDocs.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridDocuments_AfterSelectChange);
            this.ugPrintedDocs.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.UltraGrid_BeforeSelectChange);
            this.ultraTabPageControl2.Controls.Add(this.ugPrintedDocs);
            this.ultraTabControl1.Tabs.Add("tab4", "Stored").TabPage = this.ultraTabPageControl2;
            this.ultraTabControl1.SelectedTabChanging += new Infragistics.Win.UltraWinTabControl.SelectedTabChangingEventHandler(this.ultraTabControl1_SelectedTabChanging);
            this.ultraTabControl1.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.ultraTabControl1_SelectedTabChanged);
            // 
            // flowLayoutPanelCheckboxes
            // 
            this.flowLayoutPanelCheckboxes.AutoSize = true;
            this.flowLayoutPanelCheckboxes.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkIgnoreOtherStudiesInDocumentPopulation.AutoSize = true;
            this.chkIgnoreOtherStudiesInDocumentPopulation.Text = "Ignore other studies";
            this.cbShowHiddenStatuses.AutoSize = true;
            this.cbShowHiddenStatuses.Text = "Show hidden statuses";
            this.cbShowHiddenStatuses.CheckedChanged += new System.EventHandler(this.cbShowHiddenStatuses_CheckedChanged);
            this.cbHideDuplicate.AutoSize = true;
            this.cbHideDuplicate.Text = "Hide duplicates";
            this.cbHideDuplicate.CheckedChanged += new System.EventHandler(this.cbHideDuplicate_CheckedChanged);
            this.cbShowAllOrgs.AutoSize = true;
            this.cbShowAllOrgs.Text = "Show all organizations";
            this.cbShowAllOrgs.CheckedChanged += new System.EventHandler(this.cbShowAllOrgs_CheckedChanged);
            this.btnDeselectRows.AutoSize = true;
            this.btnDeselectRows.Text = "Deselect";
            this.btnDeselectRows.Click += new System.EventHandler(this.btnDeselectRows_Click);
            this.ttDeselectButton.SetToolTip(this.btnDeselectRows, "Clears the selection of the list shown");
            this.flowLayoutPanelCheckboxes.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkIgnoreOtherStudiesInDocumentPopulation, this.cbShowHiddenStatuses, this.cbHideDuplicate, this.cbShowAllOrgs, this.btnDeselectRows });
            // 
            // panel1 (the document shown)
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.viewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewer.Name = "viewer";
            this.panel1.Controls.Add(this.viewer);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.ultraTabControl1);
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanelCheckboxes);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.SplitterDistance = 450;
            // 
            // delivery: print
            // 
            this.flowLayoutPanelPrint.AutoSize = true;
            this.labelPrinter.AutoSize = true;
            this.labelPrinter.Text = "Printer:";
            this.labelPrinter.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.cmbPrinters.Width = 220;
            this.cmbPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrinters.DropDown += new System.EventHandler(this.cmbPrinters_DropDown);
            this.cmbPrinters.MouseHover += new System.EventHandler(this.cmbPrinters_MouseHover);
            this.label2.AutoSize = true;
            this.label2.Text = "Copies:";
            this.label2.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.nudNumCopies.Width = 50;
            this.nudNumCopies.Minimum = 1;
            this.nudNumCopies.Maximum = 99;
            this.nudNumCopies.Value = 1;
            this.nudNumCopies.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nudNumCopies_KeyDown);
            this.nudNumCopies.Validating += new System.ComponentModel.CancelEventHandler(this.nudNumCopies_Validating);
            this.btnPrint.AutoSize = true;
            this.btnPrint.Text = "&Print";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            this.flowLayoutPanelPrint.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelPrinter, this.cmbPrinters, this.label2, this.nudNumCopies, this.btnPrint });
            // 
            // delivery: e-mail
            // 
            this.flowLayoutPanelEmail.AutoSize = true;
            this.labelEmailAddress.AutoSize = true;
            this.labelEmailAddress.Text = "E-mail:";
            this.labelEmailAddress.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.txtEmailAddress.Width = 220;
            this.txtEmailAddress.TextChanged += new System.EventHandler(this.txtEmailAddress_TextChanged);
            this.btnEmail.AutoSize = true;
            this.btnEmail.Text = "&E-mail";
            this.btnEmail.Click += new System.EventHandler(this.btnEmail_Click);
            this.flowLayoutPanelEmail.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelEmailAddress, this.txtEmailAddress, this.btnEmail });
            // 
            // delivery: patient preference
            // 
            this.flowLayoutPanelPatientPreference.AutoSize = true;
            this.btnPatientPreference.AutoSize = true;
            this.btnPatientPreference.Text = "Patient Preference";
            this.btnPatientPreference.Click += new System.EventHandler(this.btnUserPreference_Click);
            this.flowLayoutPanelPatientPreference.Controls.Add(this.btnPatientPreference);
            // 
            // flowLayoutPanel1 (delivery, preview, save, close)
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkPreview.AutoSize = true;
            this.chkPreview.Text = "Preview";
            this.chkPreview.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.chkPreview.CheckedChanged += new System.EventHandler(this.chkPreview_CheckedChanged);
            this.btn_Save.AutoSize = true;
            this.btn_Save.Text = "&Save";
            this.btn_Save.Click += new System.EventHandler(this.button1_Click);
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Text = "&Close";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.flowLayoutPanel1.Controls.AddRange(new System.Windows.Forms.Control[] { this.flowLayoutPanelPrint, this.flowLayoutPanelEmail, this.flowLayoutPanelPatientPreference, this.chkPreview, this.btn_Save, this.btnCancel });
            // 
            // DocumentPickerDialog
            // 
            this.ClientSize = new System.Drawing.Size(1100, 720);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.CancelButton = this.btnCancel;
            this.Name = "DocumentPickerDialog";
            this.Text = "Documents";
            this.Load += new System.EventHandler(this.DocumentPickerDialog_Load);
            this.Activated += new System.EventHandler(this.DocumentPickerDialog_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocumentPickerDialog_FormClosing);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.DocumentPickerDialog_Layout);
            this.ResumeLayout(true);
        }
    }
}
