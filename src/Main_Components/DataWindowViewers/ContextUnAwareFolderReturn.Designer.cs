namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    partial class ContextUnAwareFolderReturn
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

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
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            this.ugLoans = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.btnReturn = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ugbLoanData = new Infragistics.Win.Misc.UltraGroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox1 = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.dtsReturnDate = new Velneto.LandeTor.r2Common.Controls.DateTimeSlicker();
            this.lblReturnDate = new System.Windows.Forms.Label();
            this.rbPatient = new System.Windows.Forms.RadioButton();
            this.ubAdd = new Infragistics.Win.Misc.UltraButton();
            this.ubDelete = new Infragistics.Win.Misc.UltraButton();
            this.ultraTabSharedControlsPage2 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ugbMode = new Infragistics.Win.Misc.UltraGroupBox();
            this.rbExams = new System.Windows.Forms.RadioButton();
            this.rbFolders = new System.Windows.Forms.RadioButton();
            this.lblMessages = new System.Windows.Forms.Label();
            this.ubClear = new Infragistics.Win.Misc.UltraButton();
            this.ugbReturnedRows = new Infragistics.Win.Misc.UltraGroupBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.ugExams = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ugLoans)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbLoanData)).BeginInit();
            this.ugbLoanData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbMode)).BeginInit();
            this.ugbMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbReturnedRows)).BeginInit();
            this.ugbReturnedRows.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugExams)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ugLoans
            // 
            this.ugLoans.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.ugLoans.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugLoans.DisplayLayout.Appearance = appearance1;
            this.ugLoans.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugLoans.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugLoans.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugLoans.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugLoans.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugLoans.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugLoans.DisplayLayout.MaxColScrollRegions = 1;
            this.ugLoans.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugLoans.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugLoans.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugLoans.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugLoans.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugLoans.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugLoans.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugLoans.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugLoans.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugLoans.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugLoans.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugLoans.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugLoans.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugLoans.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugLoans.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.ugLoans.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugLoans.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugLoans.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugLoans.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugLoans.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugLoans.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugLoans.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugLoans.Location = new System.Drawing.Point(3, 30);
            this.ugLoans.Name = "ugLoans";
            this.ugLoans.Size = new System.Drawing.Size(659, 130);
            this.ugLoans.TabIndex = 1;
            this.ugLoans.Text = "ultraGrid1";
            this.ugLoans.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugLoans_InitializeLayout);
            this.ugLoans.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ugLoans_InitializeRow);
            this.ugLoans.AfterRowActivate += new System.EventHandler(this.ugLoans_AfterRowActivate);
            this.ugLoans.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this.ugLoans_Error);
            this.ugLoans.Click += new System.EventHandler(this.ugLoans_Click);
            this.ugLoans.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ugLoans_KeyDown);
            this.ugLoans.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ugLoans_KeyUp);
            this.ugLoans.Leave += new System.EventHandler(this.ugLoans_Leave);
            // 
            // btnReturn
            // 
            this.btnReturn.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Return";
            this.btnReturn.ActionSucceeded = true;
            this.btnReturn.AsyncSave = false;
            this.btnReturn.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnReturn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnReturn.DisplayText = "&Return";
            this.btnReturn.ForceSave = false;
            this.btnReturn.Location = new System.Drawing.Point(511, 3);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.ParentContextForm = null;
            this.btnReturn.ParentControl = null;
            this.btnReturn.Size = new System.Drawing.Size(75, 25);
            this.btnReturn.TabIndex = 13;
            this.btnReturn.WebServiceMethod = "updatePatientFolder";
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.Location = new System.Drawing.Point(592, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 12;
            // 
            // ugbLoanData
            // 
            this.ugbLoanData.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.ugbLoanData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ugbLoanData.Controls.Add(this.label2);
            this.ugbLoanData.Controls.Add(this.comboBox1);
            this.ugbLoanData.Controls.Add(this.dtsReturnDate);
            this.ugbLoanData.Controls.Add(this.lblReturnDate);
            this.ugbLoanData.Location = new System.Drawing.Point(0, 221);
            this.ugbLoanData.Name = "ugbLoanData";
            this.ugbLoanData.Size = new System.Drawing.Size(670, 69);
            this.ugbLoanData.TabIndex = 20;
            this.ugbLoanData.Text = "Return Information";
            // 
            // label2
            // 
            this.label2.AccessibleName = "UI.FilmManagement.OpenForm";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(213, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Return to Location:";
            // 
            // comboBox1
            // 
            this.comboBox1.AllowDefaultsToAddInactiveItems = true;
            this.comboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(328, 33);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(200, 21);
            this.comboBox1.TabIndex = 6;
            // 
            // dtsReturnDate
            // 
            this.dtsReturnDate.BackDisabledColor = System.Drawing.Color.LightGray;
            this.dtsReturnDate.CheckedEnabled = true;
            this.dtsReturnDate.FontColor = System.Drawing.Color.Black;
            this.dtsReturnDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtsReturnDate.Location = new System.Drawing.Point(91, 32);
            this.dtsReturnDate.Name = "dtsReturnDate";
            this.dtsReturnDate.Size = new System.Drawing.Size(98, 20);
            this.dtsReturnDate.TabIndex = 4;
            this.dtsReturnDate.Value = new System.DateTime(2008, 12, 19, 15, 46, 25, 718);
            // 
            // lblReturnDate
            // 
            this.lblReturnDate.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.lblReturnDate.AutoSize = true;
            this.lblReturnDate.Location = new System.Drawing.Point(11, 36);
            this.lblReturnDate.Name = "lblReturnDate";
            this.lblReturnDate.Size = new System.Drawing.Size(65, 13);
            this.lblReturnDate.TabIndex = 2;
            this.lblReturnDate.Text = "Return Date";
            // 
            // rbPatient
            // 
            this.rbPatient.AutoSize = true;
            this.rbPatient.Location = new System.Drawing.Point(10, 5);
            this.rbPatient.Name = "rbPatient";
            this.rbPatient.Size = new System.Drawing.Size(59, 17);
            this.rbPatient.TabIndex = 4;
            this.rbPatient.TabStop = true;
            this.rbPatient.Text = "Folders";
            this.rbPatient.UseVisualStyleBackColor = true;
            // 
            // ubAdd
            // 
            this.ubAdd.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Add";
            this.ubAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ubAdd.Location = new System.Drawing.Point(19, 3);
            this.ubAdd.Name = "ubAdd";
            this.ubAdd.Size = new System.Drawing.Size(75, 25);
            this.ubAdd.TabIndex = 1;
            this.ubAdd.Text = "&Add";
            this.ubAdd.Click += new System.EventHandler(this.ubAdd_Click);
            // 
            // ubDelete
            // 
            this.ubDelete.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Remove";
            this.ubDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ubDelete.Location = new System.Drawing.Point(100, 3);
            this.ubDelete.Name = "ubDelete";
            this.ubDelete.Size = new System.Drawing.Size(75, 25);
            this.ubDelete.TabIndex = 22;
            this.ubDelete.Text = "&Remove";
            this.ubDelete.Click += new System.EventHandler(this.ubDelete_Click);
            // 
            // ultraTabSharedControlsPage2
            // 
            this.ultraTabSharedControlsPage2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage2.Name = "ultraTabSharedControlsPage2";
            this.ultraTabSharedControlsPage2.Size = new System.Drawing.Size(555, 160);
            // 
            // ugbMode
            // 
            this.ugbMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ugbMode.Controls.Add(this.rbExams);
            this.ugbMode.Controls.Add(this.rbFolders);
            this.ugbMode.Location = new System.Drawing.Point(3, 182);
            this.ugbMode.Name = "ugbMode";
            this.ugbMode.Size = new System.Drawing.Size(245, 28);
            this.ugbMode.TabIndex = 23;
            // 
            // rbExams
            // 
            this.rbExams.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.rbExams.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbExams.AutoSize = true;
            this.rbExams.Location = new System.Drawing.Point(121, 5);
            this.rbExams.Name = "rbExams";
            this.rbExams.Size = new System.Drawing.Size(56, 17);
            this.rbExams.TabIndex = 5;
            this.rbExams.Text = "Exams";
            this.rbExams.UseVisualStyleBackColor = true;
            this.rbExams.Click += new System.EventHandler(this.rbExams_Click);
            // 
            // rbFolders
            // 
            this.rbFolders.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.rbFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbFolders.AutoSize = true;
            this.rbFolders.Checked = true;
            this.rbFolders.Location = new System.Drawing.Point(6, 5);
            this.rbFolders.Name = "rbFolders";
            this.rbFolders.Size = new System.Drawing.Size(59, 17);
            this.rbFolders.TabIndex = 4;
            this.rbFolders.TabStop = true;
            this.rbFolders.Text = "Folders";
            this.rbFolders.UseVisualStyleBackColor = true;
            this.rbFolders.Click += new System.EventHandler(this.rbFolders_Click);
            // 
            // lblMessages
            // 
            this.lblMessages.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.lblMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMessages.AutoSize = true;
            this.lblMessages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessages.ForeColor = System.Drawing.Color.Red;
            this.lblMessages.Location = new System.Drawing.Point(3, 164);
            this.lblMessages.Name = "lblMessages";
            this.lblMessages.Size = new System.Drawing.Size(55, 13);
            this.lblMessages.TabIndex = 24;
            this.lblMessages.Text = "Messages";
            // 
            // ubClear
            // 
            this.ubClear.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Clear";
            this.ubClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ubClear.Location = new System.Drawing.Point(181, 3);
            this.ubClear.Name = "ubClear";
            this.ubClear.Size = new System.Drawing.Size(75, 25);
            this.ubClear.TabIndex = 25;
            this.ubClear.Text = "&Clear All";
            this.ubClear.Click += new System.EventHandler(this.ubClear_Click);
            // 
            // ugbReturnedRows
            // 
            this.ugbReturnedRows.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.ugbReturnedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ugbReturnedRows.ContextMenuStrip = this.contextMenuStrip1;
            this.ugbReturnedRows.Controls.Add(this.flowLayoutPanel2);
            this.ugbReturnedRows.Controls.Add(this.ugLoans);
            this.ugbReturnedRows.Controls.Add(this.ugExams);
            this.ugbReturnedRows.Controls.Add(this.lblMessages);
            this.ugbReturnedRows.Controls.Add(this.ugbMode);
            this.ugbReturnedRows.Location = new System.Drawing.Point(0, 1);
            this.ugbReturnedRows.Name = "ugbReturnedRows";
            this.ugbReturnedRows.Size = new System.Drawing.Size(670, 214);
            this.ugbReturnedRows.TabIndex = 26;
            this.ugbReturnedRows.Text = "Folders / Exams to Return";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.clearToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(119, 70);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Add";
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Remove";
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderReturn.Buttons.Clear";
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.clearToolStripMenuItem.Text = "Clear All";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.Controls.Add(this.ubClear);
            this.flowLayoutPanel2.Controls.Add(this.ubDelete);
            this.flowLayoutPanel2.Controls.Add(this.ubAdd);
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(403, 177);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(259, 32);
            this.flowLayoutPanel2.TabIndex = 27;
            // 
            // ugExams
            // 
            this.ugExams.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.ugExams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugExams.DisplayLayout.Appearance = appearance13;
            this.ugExams.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugExams.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            this.ugExams.DisplayLayout.GroupByBox.Appearance = appearance14;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugExams.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
            this.ugExams.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance16.BackColor2 = System.Drawing.SystemColors.Control;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugExams.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
            this.ugExams.DisplayLayout.MaxColScrollRegions = 1;
            this.ugExams.DisplayLayout.MaxRowScrollRegions = 1;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugExams.DisplayLayout.Override.ActiveCellAppearance = appearance17;
            appearance18.BackColor = System.Drawing.SystemColors.Highlight;
            appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugExams.DisplayLayout.Override.ActiveRowAppearance = appearance18;
            this.ugExams.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.ugExams.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugExams.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            this.ugExams.DisplayLayout.Override.CardAreaAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugExams.DisplayLayout.Override.CellAppearance = appearance20;
            this.ugExams.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugExams.DisplayLayout.Override.CellPadding = 0;
            appearance21.BackColor = System.Drawing.SystemColors.Control;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            this.ugExams.DisplayLayout.Override.GroupByRowAppearance = appearance21;
            appearance22.TextHAlignAsString = "Left";
            this.ugExams.DisplayLayout.Override.HeaderAppearance = appearance22;
            this.ugExams.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugExams.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.Color.Silver;
            this.ugExams.DisplayLayout.Override.RowAppearance = appearance23;
            this.ugExams.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ExtendFirstColumn;
            this.ugExams.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugExams.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugExams.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugExams.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugExams.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.ugExams.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugExams.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugExams.Location = new System.Drawing.Point(3, 30);
            this.ugExams.Name = "ugExams";
            this.ugExams.Size = new System.Drawing.Size(659, 130);
            this.ugExams.TabIndex = 26;
            this.ugExams.Text = "ultraGrid1";
            this.ugExams.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugExams_InitializeLayout);
            this.ugExams.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ugExams_InitializeRow);
            this.ugExams.AfterRowActivate += new System.EventHandler(this.ugExams_AfterRowActivate);
            this.ugExams.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this.ugExams_Error);
            this.ugExams.Click += new System.EventHandler(this.ugExams_Click);
            this.ugExams.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ugExams_KeyDown);
            this.ugExams.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ugExams_KeyUp);
            this.ugExams.Leave += new System.EventHandler(this.ugExams_Leave);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.btnReturn);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 296);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(670, 30);
            this.flowLayoutPanel1.TabIndex = 27;
            // 
            // ContextUnAwareFolderReturn
            // 
            this.AccessibleName = "UI.FilmManagement.FolderReturn.OpenForm";
            this.ClientSize = new System.Drawing.Size(670, 326);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.ugbReturnedRows);
            this.Controls.Add(this.ugbLoanData);
            this.Name = "ContextUnAwareFolderReturn";
            this.Text = "Batch Folder Return";
            this.WebServiceMethod = "getPatientFolderByPatientKey";
            this.Activated += new System.EventHandler(this.ContextUnAwareFolderReturn_Activated);
            this.Deactivate += new System.EventHandler(this.ContextUnAwareFolderReturn_Deactivate);
            this.Load += new System.EventHandler(this.ContextAwareFolderReturn_Load);
            this.Shown += new System.EventHandler(this.ContextAwareFolderReturn_Shown);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ContextAwareFolderReturn_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.ugLoans)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbLoanData)).EndInit();
            this.ugbLoanData.ResumeLayout(false);
            this.ugbLoanData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbMode)).EndInit();
            this.ugbMode.ResumeLayout(false);
            this.ugbMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbReturnedRows)).EndInit();
            this.ugbReturnedRows.ResumeLayout(false);
            this.ugbReturnedRows.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugExams)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
        private Infragistics.Win.Misc.UltraGroupBox ugbLoanData;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugLoans;
        private System.Windows.Forms.RadioButton rbPatient;
        private Infragistics.Win.Misc.UltraButton ubDelete;
        private Infragistics.Win.Misc.UltraButton ubAdd;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage2;
        private Infragistics.Win.Misc.UltraGroupBox ugbMode;
        private System.Windows.Forms.RadioButton rbExams;
        private System.Windows.Forms.RadioButton rbFolders;
        private System.Windows.Forms.Label lblMessages;
        private Infragistics.Win.Misc.UltraButton ubClear;
        private Infragistics.Win.Misc.UltraGroupBox ugbReturnedRows;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private System.Windows.Forms.Label lblReturnDate;
        private Velneto.LandeTor.r2Common.Controls.DateTimeSlicker dtsReturnDate;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugExams;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnReturn;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Label label2;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox comboBox1;
    }
}
