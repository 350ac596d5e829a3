namespace Velneto.LandeTor.UI.Scanning
{
    partial class ScanningForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.btnScan = new System.Windows.Forms.Button();
            this.cmbSource = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.cmbScanDocType = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblDevice = new System.Windows.Forms.Label();
            this.lblScanDocType = new System.Windows.Forms.Label();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.btnOptions = new System.Windows.Forms.Button();
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblDPI = new System.Windows.Forms.Label();
            this.numResolution = new System.Windows.Forms.NumericUpDown();
            this.lblPalette = new System.Windows.Forms.Label();
            this.cmbPalette = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.gbCrop = new System.Windows.Forms.GroupBox();
            this.lblCropWidth = new System.Windows.Forms.Label();
            this.lblCropHeight = new System.Windows.Forms.Label();
            this.numCropWidth = new System.Windows.Forms.NumericUpDown();
            this.numCropHeight = new System.Windows.Forms.NumericUpDown();
            this.lblY = new System.Windows.Forms.Label();
            this.numY = new System.Windows.Forms.NumericUpDown();
            this.lblX = new System.Windows.Forms.Label();
            this.lblOrigin = new System.Windows.Forms.Label();
            this.numX = new System.Windows.Forms.NumericUpDown();
            this.lblColorDepth = new System.Windows.Forms.Label();
            this.cmbColorDepth = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.cbxDeskew = new System.Windows.Forms.CheckBox();
            this.cbxRemoveNoise = new System.Windows.Forms.CheckBox();
            this.lblFileType = new System.Windows.Forms.Label();
            this.cmbFileType = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbDPI = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.cmbColorFormat = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.lblColorFormat = new System.Windows.Forms.Label();
            this.lblLevel = new System.Windows.Forms.Label();
            this.cmbLevel = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.lblStudyLabel = new System.Windows.Forms.Label();
            this.lblStudy = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numResolution)).BeginInit();
            this.gbCrop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCropWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCropHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numX)).BeginInit();
            this.SuspendLayout();
            // 
            // btnScan
            // 
            this.btnScan.AccessibleName = "UI.Misc.Scanning.ScanningForm.Buttons.Scan";
            this.btnScan.Enabled = false;
            this.btnScan.Location = new System.Drawing.Point(8, 266);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(75, 23);
            this.btnScan.TabIndex = 0;
            this.btnScan.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Scan");
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            this.btnScan.EnabledChanged += new System.EventHandler(this.BtnScan_EnabledChanged);
            // 
            // cmbSource
            // 
            this.cmbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSource.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbSource.FormattingEnabled = true;
            this.cmbSource.Location = new System.Drawing.Point(97, 12);
            this.cmbSource.Name = "cmbSource";
            this.cmbSource.Size = new System.Drawing.Size(184, 21);
            this.cmbSource.TabIndex = 1;
            this.cmbSource.SelectedValueChanged += new System.EventHandler(this.cmbSource_SelectedValueChanged);
            this.cmbSource.Click += new System.EventHandler(this.cmbSource_Click);
            // 
            // cmbScanDocType
            // 
            this.cmbScanDocType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbScanDocType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbScanDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScanDocType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbScanDocType.FormattingEnabled = true;
            this.cmbScanDocType.Location = new System.Drawing.Point(97, 41);
            this.cmbScanDocType.Name = "cmbScanDocType";
            this.cmbScanDocType.Size = new System.Drawing.Size(184, 21);
            this.cmbScanDocType.TabIndex = 2;
            this.cmbScanDocType.SelectedIndexChanged += new System.EventHandler(this.cmbScanDocType_SelectedIndexChanged);
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(8, 158);
            this.txtDescription.MaxLength = 255;
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(273, 75);
            this.txtDescription.TabIndex = 3;
            this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
            // 
            // lblDescription
            // 
            this.lblDescription.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(6, 132);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(63, 13);
            this.lblDescription.TabIndex = 4;
            this.lblDescription.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Description") + ":";
            // 
            // lblDevice
            // 
            this.lblDevice.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblDevice.AutoSize = true;
            this.lblDevice.Location = new System.Drawing.Point(5, 15);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(44, 13);
            this.lblDevice.TabIndex = 6;
            this.lblDevice.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Source") + ":";
            // 
            // lblScanDocType
            // 
            this.lblScanDocType.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblScanDocType.AutoSize = true;
            this.lblScanDocType.Location = new System.Drawing.Point(5, 44);
            this.lblScanDocType.Name = "lblScanDocType";
            this.lblScanDocType.Size = new System.Drawing.Size(86, 13);
            this.lblScanDocType.TabIndex = 7;
            this.lblScanDocType.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Document Type") + ":";
            // 
            // chkPreview
            // 
            this.chkPreview.AccessibleName = "UI.Misc.Scanning.ScanningForm.ShowPreview";
            this.chkPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(8, 239);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(94, 17);
            this.chkPreview.TabIndex = 8;
            this.chkPreview.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Show Preview");
            this.chkPreview.UseVisualStyleBackColor = true;
            // 
            // btnOptions
            // 
            this.btnOptions.AccessibleName = "UI.Misc.Scanning.ScanningForm.Buttons.Options";
            this.btnOptions.Location = new System.Drawing.Point(285, 37);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(30, 23);
            this.btnOptions.TabIndex = 9;
            this.btnOptions.Text = "...";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Visible = false;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // numHeight
            // 
            this.numHeight.Location = new System.Drawing.Point(376, 13);
            this.numHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numHeight.Name = "numHeight";
            this.numHeight.Size = new System.Drawing.Size(71, 20);
            this.numHeight.TabIndex = 10;
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(509, 13);
            this.numWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(71, 20);
            this.numWidth.TabIndex = 11;
            // 
            // lblHeight
            // 
            this.lblHeight.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(310, 15);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(38, 13);
            this.lblHeight.TabIndex = 12;
            this.lblHeight.Text = "Height";
            // 
            // lblWidth
            // 
            this.lblWidth.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(453, 15);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(35, 13);
            this.lblWidth.TabIndex = 13;
            this.lblWidth.Text = "Width";
            // 
            // lblDPI
            // 
            this.lblDPI.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblDPI.AutoSize = true;
            this.lblDPI.Location = new System.Drawing.Point(310, 42);
            this.lblDPI.Name = "lblDPI";
            this.lblDPI.Size = new System.Drawing.Size(57, 13);
            this.lblDPI.TabIndex = 15;
            this.lblDPI.Text = "Resolution";
            // 
            // numResolution
            // 
            this.numResolution.Location = new System.Drawing.Point(376, 39);
            this.numResolution.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numResolution.Name = "numResolution";
            this.numResolution.Size = new System.Drawing.Size(71, 20);
            this.numResolution.TabIndex = 14;
            // 
            // lblPalette
            // 
            this.lblPalette.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblPalette.AutoSize = true;
            this.lblPalette.Location = new System.Drawing.Point(453, 42);
            this.lblPalette.Name = "lblPalette";
            this.lblPalette.Size = new System.Drawing.Size(40, 13);
            this.lblPalette.TabIndex = 17;
            this.lblPalette.Text = "Palette";
            // 
            // cmbPalette
            // 
            this.cmbPalette.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbPalette.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbPalette.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbPalette.FormattingEnabled = true;
            this.cmbPalette.Location = new System.Drawing.Point(509, 39);
            this.cmbPalette.Name = "cmbPalette";
            this.cmbPalette.Size = new System.Drawing.Size(71, 21);
            this.cmbPalette.TabIndex = 16;
            // 
            // gbCrop
            // 
            this.gbCrop.AccessibleName = "UI.Misc.Scanning.ScanningForm.Crop";
            this.gbCrop.Controls.Add(this.lblCropWidth);
            this.gbCrop.Controls.Add(this.lblCropHeight);
            this.gbCrop.Controls.Add(this.numCropWidth);
            this.gbCrop.Controls.Add(this.numCropHeight);
            this.gbCrop.Controls.Add(this.lblY);
            this.gbCrop.Controls.Add(this.numY);
            this.gbCrop.Controls.Add(this.lblX);
            this.gbCrop.Controls.Add(this.lblOrigin);
            this.gbCrop.Controls.Add(this.numX);
            this.gbCrop.Location = new System.Drawing.Point(313, 109);
            this.gbCrop.Name = "gbCrop";
            this.gbCrop.Size = new System.Drawing.Size(269, 85);
            this.gbCrop.TabIndex = 18;
            this.gbCrop.TabStop = false;
            this.gbCrop.Text = "Crop";
            // 
            // lblCropWidth
            // 
            this.lblCropWidth.AccessibleName = "UI.Misc.Scanning.ScanningForm.Crop";
            this.lblCropWidth.AutoSize = true;
            this.lblCropWidth.Location = new System.Drawing.Point(140, 58);
            this.lblCropWidth.Name = "lblCropWidth";
            this.lblCropWidth.Size = new System.Drawing.Size(35, 13);
            this.lblCropWidth.TabIndex = 21;
            this.lblCropWidth.Text = "Width";
            // 
            // lblCropHeight
            // 
            this.lblCropHeight.AccessibleName = "UI.Misc.Scanning.ScanningForm.Crop";
            this.lblCropHeight.AutoSize = true;
            this.lblCropHeight.Location = new System.Drawing.Point(6, 58);
            this.lblCropHeight.Name = "lblCropHeight";
            this.lblCropHeight.Size = new System.Drawing.Size(38, 13);
            this.lblCropHeight.TabIndex = 20;
            this.lblCropHeight.Text = "Height";
            // 
            // numCropWidth
            // 
            this.numCropWidth.Location = new System.Drawing.Point(189, 56);
            this.numCropWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numCropWidth.Name = "numCropWidth";
            this.numCropWidth.Size = new System.Drawing.Size(69, 20);
            this.numCropWidth.TabIndex = 19;
            // 
            // numCropHeight
            // 
            this.numCropHeight.Location = new System.Drawing.Point(66, 56);
            this.numCropHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numCropHeight.Name = "numCropHeight";
            this.numCropHeight.Size = new System.Drawing.Size(66, 20);
            this.numCropHeight.TabIndex = 18;
            // 
            // lblY
            // 
            this.lblY.AutoSize = true;
            this.lblY.Location = new System.Drawing.Point(140, 32);
            this.lblY.Name = "lblY";
            this.lblY.Size = new System.Drawing.Size(14, 13);
            this.lblY.TabIndex = 17;
            this.lblY.Text = "Y";
            // 
            // numY
            // 
            this.numY.Location = new System.Drawing.Point(189, 32);
            this.numY.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numY.Name = "numY";
            this.numY.Size = new System.Drawing.Size(69, 20);
            this.numY.TabIndex = 16;
            // 
            // lblX
            // 
            this.lblX.AccessibleName = "";
            this.lblX.AutoSize = true;
            this.lblX.Location = new System.Drawing.Point(46, 32);
            this.lblX.Name = "lblX";
            this.lblX.Size = new System.Drawing.Size(14, 13);
            this.lblX.TabIndex = 15;
            this.lblX.Text = "X";
            // 
            // lblOrigin
            // 
            this.lblOrigin.AccessibleName = "UI.Misc.Scanning.ScanningForm.Crop";
            this.lblOrigin.AutoSize = true;
            this.lblOrigin.Location = new System.Drawing.Point(6, 32);
            this.lblOrigin.Name = "lblOrigin";
            this.lblOrigin.Size = new System.Drawing.Size(34, 13);
            this.lblOrigin.TabIndex = 14;
            this.lblOrigin.Text = "Origin";
            // 
            // numX
            // 
            this.numX.Location = new System.Drawing.Point(66, 32);
            this.numX.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numX.Name = "numX";
            this.numX.Size = new System.Drawing.Size(66, 20);
            this.numX.TabIndex = 13;
            // 
            // lblColorDepth
            // 
            this.lblColorDepth.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblColorDepth.AutoSize = true;
            this.lblColorDepth.Location = new System.Drawing.Point(310, 69);
            this.lblColorDepth.Name = "lblColorDepth";
            this.lblColorDepth.Size = new System.Drawing.Size(63, 13);
            this.lblColorDepth.TabIndex = 20;
            this.lblColorDepth.Text = "Color Depth";
            // 
            // cmbColorDepth
            // 
            this.cmbColorDepth.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbColorDepth.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbColorDepth.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbColorDepth.FormattingEnabled = true;
            this.cmbColorDepth.Location = new System.Drawing.Point(376, 66);
            this.cmbColorDepth.Name = "cmbColorDepth";
            this.cmbColorDepth.Size = new System.Drawing.Size(71, 21);
            this.cmbColorDepth.TabIndex = 19;
            // 
            // cbxDeskew
            // 
            this.cbxDeskew.AccessibleName = "UI.Misc.Scanning.ScanningForm.AutoDeskew";
            this.cbxDeskew.AutoSize = true;
            this.cbxDeskew.Location = new System.Drawing.Point(376, 93);
            this.cbxDeskew.Name = "cbxDeskew";
            this.cbxDeskew.Size = new System.Drawing.Size(90, 17);
            this.cbxDeskew.TabIndex = 21;
            this.cbxDeskew.Text = "Auto Deskew";
            this.cbxDeskew.UseVisualStyleBackColor = true;
            // 
            // cbxRemoveNoise
            // 
            this.cbxRemoveNoise.AccessibleName = "UI.Misc.Scanning.ScanningForm.RemoveNoise";
            this.cbxRemoveNoise.AutoSize = true;
            this.cbxRemoveNoise.Location = new System.Drawing.Point(492, 93);
            this.cbxRemoveNoise.Name = "cbxRemoveNoise";
            this.cbxRemoveNoise.Size = new System.Drawing.Size(96, 17);
            this.cbxRemoveNoise.TabIndex = 22;
            this.cbxRemoveNoise.Text = "Remove Noise";
            this.cbxRemoveNoise.UseVisualStyleBackColor = true;
            // 
            // lblFileType
            // 
            this.lblFileType.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblFileType.AutoSize = true;
            this.lblFileType.Location = new System.Drawing.Point(453, 69);
            this.lblFileType.Name = "lblFileType";
            this.lblFileType.Size = new System.Drawing.Size(50, 13);
            this.lblFileType.TabIndex = 24;
            this.lblFileType.Text = "File Type";
            // 
            // cmbFileType
            // 
            this.cmbFileType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbFileType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbFileType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbFileType.FormattingEnabled = true;
            this.cmbFileType.Location = new System.Drawing.Point(509, 66);
            this.cmbFileType.Name = "cmbFileType";
            this.cmbFileType.Size = new System.Drawing.Size(71, 21);
            this.cmbFileType.TabIndex = 23;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleName = "UI.Misc.Scanning.ScanningForm.Buttons.Browse";
            this.btnBrowse.Enabled = false;
            this.btnBrowse.Location = new System.Drawing.Point(89, 266);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 25;
            this.btnBrowse.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Browse");
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            this.btnBrowse.EnabledChanged += new System.EventHandler(this.BtnBrowse_EnabledChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "";
            this.btnCancel.Location = new System.Drawing.Point(170, 266);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 26;
            this.btnCancel.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 134);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Resolution (DPI)";
            this.label1.Visible = false;
            // 
            // cmbDPI
            // 
            this.cmbDPI.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbDPI.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDPI.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbDPI.FormattingEnabled = true;
            this.cmbDPI.Location = new System.Drawing.Point(97, 129);
            this.cmbDPI.Name = "cmbDPI";
            this.cmbDPI.Size = new System.Drawing.Size(183, 21);
            this.cmbDPI.TabIndex = 27;
            this.cmbDPI.Visible = false;
            // 
            // cmbColorFormat
            // 
            this.cmbColorFormat.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbColorFormat.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbColorFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbColorFormat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbColorFormat.FormattingEnabled = true;
            this.cmbColorFormat.Items.AddRange(new object[] {
            "Color",
            "Grayscale",
            "Black and White"});
            this.cmbColorFormat.Location = new System.Drawing.Point(97, 100);
            this.cmbColorFormat.Name = "cmbColorFormat";
            this.cmbColorFormat.Size = new System.Drawing.Size(184, 21);
            this.cmbColorFormat.TabIndex = 29;
            // 
            // lblColorFormat
            // 
            this.lblColorFormat.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblColorFormat.AutoSize = true;
            this.lblColorFormat.Location = new System.Drawing.Point(5, 103);
            this.lblColorFormat.Name = "lblColorFormat";
            this.lblColorFormat.Size = new System.Drawing.Size(69, 13);
            this.lblColorFormat.TabIndex = 30;
            this.lblColorFormat.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Color Format") + ":";
            // 
            // lblLevel
            // 
            this.lblLevel.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblLevel.AutoSize = true;
            this.lblLevel.Location = new System.Drawing.Point(5, 73);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new System.Drawing.Size(64, 13);
            this.lblLevel.TabIndex = 31;
            this.lblLevel.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Scan Level") + ":";
            // 
            // cmbLevel
            // 
            this.cmbLevel.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbLevel.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLevel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbLevel.FormattingEnabled = true;
            this.cmbLevel.Location = new System.Drawing.Point(97, 70);
            this.cmbLevel.Name = "cmbLevel";
            this.cmbLevel.Size = new System.Drawing.Size(184, 21);
            this.cmbLevel.TabIndex = 32;
            this.cmbLevel.SelectedIndexChanged += new System.EventHandler(this.CmbLevel_SelectedIndexChanged);
            // 
            // lblStudyLabel
            // 
            this.lblStudyLabel.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblStudyLabel.AutoSize = true;
            this.lblStudyLabel.Location = new System.Drawing.Point(6, 102);
            this.lblStudyLabel.Name = "lblStudyLabel";
            this.lblStudyLabel.Size = new System.Drawing.Size(37, 13);
            this.lblStudyLabel.TabIndex = 33;
            this.lblStudyLabel.Text = "Study:";
            // 
            // lblStudy
            // 
            this.lblStudy.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.lblStudy.AutoSize = true;
            this.lblStudy.Location = new System.Drawing.Point(94, 102);
            this.lblStudy.Name = "lblStudy";
            this.lblStudy.Size = new System.Drawing.Size(27, 13);
            this.lblStudy.TabIndex = 34;
            this.lblStudy.Text = "N/A";
            // 
            // ScanningForm
            // 
            this.AccessibleName = "UI.Misc.Scanning.ScanningForm.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(284, 295);
            this.Controls.Add(this.lblColorFormat);
            this.Controls.Add(this.cmbColorFormat);
            this.Controls.Add(this.lblStudy);
            this.Controls.Add(this.lblStudyLabel);
            this.Controls.Add(this.cmbLevel);
            this.Controls.Add(this.lblLevel);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.cmbDPI);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblFileType);
            this.Controls.Add(this.cmbFileType);
            this.Controls.Add(this.cbxRemoveNoise);
            this.Controls.Add(this.cbxDeskew);
            this.Controls.Add(this.lblColorDepth);
            this.Controls.Add(this.cmbColorDepth);
            this.Controls.Add(this.gbCrop);
            this.Controls.Add(this.lblPalette);
            this.Controls.Add(this.cmbPalette);
            this.Controls.Add(this.lblDPI);
            this.Controls.Add(this.numResolution);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.numWidth);
            this.Controls.Add(this.numHeight);
            this.Controls.Add(this.btnOptions);
            this.Controls.Add(this.lblScanDocType);
            this.Controls.Add(this.lblDevice);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.cmbScanDocType);
            this.Controls.Add(this.cmbSource);
            this.Controls.Add(this.btnScan);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 333);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 333);
            this.Name = "ScanningForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Capture Form";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScanningForm_FormClosing);
            this.Load += new System.EventHandler(this.ScanningForm_Load);
            this.Shown += new System.EventHandler(this.ScanningForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numResolution)).EndInit();
            this.gbCrop.ResumeLayout(false);
            this.gbCrop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCropWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCropHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numX)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnScan;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbSource;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbScanDocType;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.Label lblScanDocType;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.NumericUpDown numHeight;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblDPI;
        private System.Windows.Forms.NumericUpDown numResolution;
        private System.Windows.Forms.Label lblPalette;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbPalette;
        private System.Windows.Forms.GroupBox gbCrop;
        private System.Windows.Forms.Label lblX;
        private System.Windows.Forms.Label lblOrigin;
        private System.Windows.Forms.NumericUpDown numX;
        private System.Windows.Forms.Label lblCropWidth;
        private System.Windows.Forms.Label lblCropHeight;
        private System.Windows.Forms.NumericUpDown numCropWidth;
        private System.Windows.Forms.NumericUpDown numCropHeight;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.NumericUpDown numY;
        private System.Windows.Forms.Label lblColorDepth;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbColorDepth;
        private System.Windows.Forms.CheckBox cbxDeskew;
        private System.Windows.Forms.CheckBox cbxRemoveNoise;
        private System.Windows.Forms.Label lblFileType;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbFileType;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbDPI;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbColorFormat;
        private System.Windows.Forms.Label lblColorFormat;
        private System.Windows.Forms.Label lblLevel;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cmbLevel;
        private System.Windows.Forms.Label lblStudyLabel;
        private System.Windows.Forms.Label lblStudy;
    }
}
