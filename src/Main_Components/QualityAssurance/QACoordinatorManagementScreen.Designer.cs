namespace Velneto.LandeTor.UI.Main_Components.QualityAssurance
{
    partial class QACoordinatorManagementScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            this.sptAll = new System.Windows.Forms.SplitContainer();
            this.sptTop = new System.Windows.Forms.SplitContainer();
            this.gbFilterQALists = new Infragistics.Win.Misc.UltraGroupBox();
            this.lblFilterByOrg = new System.Windows.Forms.Label();
            this.cmbFilterOrganization = new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.OrgStructureCombobox();
            this.lblOrgError = new System.Windows.Forms.Label();
            this.sptListCriteria = new System.Windows.Forms.SplitContainer();
            this.gbSavedSearches = new Infragistics.Win.Misc.UltraGroupBox();
            this.ugQAWorklistConfig = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.fpnlSavedSearchButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnNewSearch = new System.Windows.Forms.Button();
            this.btnEditRunSearch = new System.Windows.Forms.Button();
            this.btnDeleteSearch = new System.Windows.Forms.Button();
            this.btnEditSchedule = new System.Windows.Forms.Button();
            this.btnDeleteSchedule = new System.Windows.Forms.Button();
            this.gbParameters = new Infragistics.Win.Misc.UltraGroupBox();
            this.lblOwnerOrg = new System.Windows.Forms.Label();
            this.cmbOwnerOrganization = new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.OrgStructureCombobox();
            this.lblCriteriaNotification = new System.Windows.Forms.Label();
            this.fpnlCriteriaButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancelEdit = new System.Windows.Forms.Button();
            this.btnSaveSearchCriteria = new System.Windows.Forms.Button();
            this.btnRunWorklist = new System.Windows.Forms.Button();
            this.lblListDescription = new System.Windows.Forms.Label();
            this.txtListDescription = new System.Windows.Forms.TextBox();
            this.pnlCriteriaControl = new System.Windows.Forms.Panel();
            this.ctlQASerachCriteria = new Velneto.LandeTor.UI.Main_Components.QA.QASearchCriteria();
            this.stpBottom = new System.Windows.Forms.SplitContainer();
            this.gbActiveQALists = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnRefesh = new System.Windows.Forms.Button();
            this.pnlActiveQALists = new System.Windows.Forms.Panel();
            this.prgLoadingMsg = new Owf.Controls.OwfProgressControl(this.components);
            this.ugActiveQAList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.fpnlActiveListButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOpenQAList = new System.Windows.Forms.Button();
            this.btnDeleteQAList = new System.Windows.Forms.Button();
            this.fpnlCloseBtn = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.prgProgressMsg = new Owf.Controls.OwfProgressControl(this.components);
            this.errDescriptionValidation = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.sptAll)).BeginInit();
            this.sptAll.Panel1.SuspendLayout();
            this.sptAll.Panel2.SuspendLayout();
            this.sptAll.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sptTop)).BeginInit();
            this.sptTop.Panel1.SuspendLayout();
            this.sptTop.Panel2.SuspendLayout();
            this.sptTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbFilterQALists)).BeginInit();
            this.gbFilterQALists.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sptListCriteria)).BeginInit();
            this.sptListCriteria.Panel1.SuspendLayout();
            this.sptListCriteria.Panel2.SuspendLayout();
            this.sptListCriteria.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbSavedSearches)).BeginInit();
            this.gbSavedSearches.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugQAWorklistConfig)).BeginInit();
            this.fpnlSavedSearchButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbParameters)).BeginInit();
            this.gbParameters.SuspendLayout();
            this.fpnlCriteriaButtons.SuspendLayout();
            this.pnlCriteriaControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stpBottom)).BeginInit();
            this.stpBottom.Panel1.SuspendLayout();
            this.stpBottom.Panel2.SuspendLayout();
            this.stpBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbActiveQALists)).BeginInit();
            this.gbActiveQALists.SuspendLayout();
            this.pnlActiveQALists.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugActiveQAList)).BeginInit();
            this.fpnlActiveListButtons.SuspendLayout();
            this.fpnlCloseBtn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errDescriptionValidation)).BeginInit();
            this.SuspendLayout();
            // 
            // sptAll
            // 
            this.sptAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptAll.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.sptAll.Location = new System.Drawing.Point(10, 10);
            this.sptAll.Name = "sptAll";
            this.sptAll.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // sptAll.Panel1
            // 
            this.sptAll.Panel1.AutoScroll = true;
            this.sptAll.Panel1.Controls.Add(this.sptTop);
            // 
            // sptAll.Panel2
            // 
            this.sptAll.Panel2.AutoScroll = true;
            this.sptAll.Panel2.Controls.Add(this.stpBottom);
            this.sptAll.Size = new System.Drawing.Size(1667, 738);
            this.sptAll.SplitterDistance = 529;
            this.sptAll.TabIndex = 1;
            // 
            // sptTop
            // 
            this.sptTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptTop.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.sptTop.IsSplitterFixed = true;
            this.sptTop.Location = new System.Drawing.Point(0, 0);
            this.sptTop.Name = "sptTop";
            this.sptTop.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // sptTop.Panel1
            // 
            this.sptTop.Panel1.Controls.Add(this.gbFilterQALists);
            // 
            // sptTop.Panel2
            // 
            this.sptTop.Panel2.AutoScroll = true;
            this.sptTop.Panel2.Controls.Add(this.sptListCriteria);
            this.sptTop.Size = new System.Drawing.Size(1667, 529);
            this.sptTop.SplitterDistance = 51;
            this.sptTop.TabIndex = 6;
            // 
            // gbFilterQALists
            // 
            this.gbFilterQALists.AccessibleName = "JustTranslate";
            this.gbFilterQALists.Controls.Add(this.lblFilterByOrg);
            this.gbFilterQALists.Controls.Add(this.cmbFilterOrganization);
            this.gbFilterQALists.Controls.Add(this.lblOrgError);
            this.gbFilterQALists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbFilterQALists.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.gbFilterQALists.Location = new System.Drawing.Point(0, 0);
            this.gbFilterQALists.Name = "gbFilterQALists";
            this.gbFilterQALists.Size = new System.Drawing.Size(1667, 51);
            this.gbFilterQALists.TabIndex = 6;
            // 
            // lblFilterByOrg
            // 
            this.lblFilterByOrg.AccessibleName = "JustTranslate";
            this.lblFilterByOrg.AutoSize = true;
            this.lblFilterByOrg.Location = new System.Drawing.Point(12, 16);
            this.lblFilterByOrg.Name = "lblFilterByOrg";
            this.lblFilterByOrg.Size = new System.Drawing.Size(177, 16);
            this.lblFilterByOrg.TabIndex = 1;
            this.lblFilterByOrg.Text = "Filter by Owner Organization:";
            // 
            // cmbFilterOrganization
            // 
            this.cmbFilterOrganization.BackColor = System.Drawing.SystemColors.HighlightText;
            this.cmbFilterOrganization.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.cmbFilterOrganization.Location = new System.Drawing.Point(203, 14);
            this.cmbFilterOrganization.Name = "cmbFilterOrganization";
            this.cmbFilterOrganization.Padding = new System.Windows.Forms.Padding(1);
            this.cmbFilterOrganization.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cmbFilterOrganization.SelectedOrgKey = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.cmbFilterOrganization.Size = new System.Drawing.Size(369, 21);
            this.cmbFilterOrganization.TabIndex = 0;
            this.cmbFilterOrganization.SelectedOrgChanged += new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.OrgStructureCombobox.SelectedOrgChangedEventHandler(this.cmbFilterOrganization_SelectedOrgChanged);
            // 
            // lblOrgError
            // 
            this.lblOrgError.AccessibleName = "JustTranslate";
            this.lblOrgError.AutoSize = true;
            this.lblOrgError.Location = new System.Drawing.Point(12, 16);
            this.lblOrgError.Name = "lblOrgError";
            this.lblOrgError.Size = new System.Drawing.Size(454, 16);
            this.lblOrgError.TabIndex = 2;
            this.lblOrgError.Text = "** Could not load orgnization structure properly. Functionaly might be limited.";
            this.lblOrgError.Visible = false;
            // 
            // sptListCriteria
            // 
            this.sptListCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptListCriteria.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.sptListCriteria.IsSplitterFixed = true;
            this.sptListCriteria.Location = new System.Drawing.Point(0, 0);
            this.sptListCriteria.Name = "sptListCriteria";
            // 
            // sptListCriteria.Panel1
            // 
            this.sptListCriteria.Panel1.Controls.Add(this.gbSavedSearches);
            // 
            // sptListCriteria.Panel2
            // 
            this.sptListCriteria.Panel2.Controls.Add(this.gbParameters);
            this.sptListCriteria.Size = new System.Drawing.Size(1667, 474);
            this.sptListCriteria.SplitterDistance = 922;
            this.sptListCriteria.TabIndex = 0;
            // 
            // gbSavedSearches
            // 
            this.gbSavedSearches.AccessibleName = "JustTranslate";
            this.gbSavedSearches.Controls.Add(this.ugQAWorklistConfig);
            this.gbSavedSearches.Controls.Add(this.fpnlSavedSearchButtons);
            this.gbSavedSearches.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbSavedSearches.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.gbSavedSearches.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbSavedSearches.Location = new System.Drawing.Point(0, 0);
            this.gbSavedSearches.Name = "gbSavedSearches";
            this.gbSavedSearches.Size = new System.Drawing.Size(922, 474);
            this.gbSavedSearches.TabIndex = 0;
            this.gbSavedSearches.Text = "Worklist Search Criteria";
            // 
            // ugQAWorklistConfig
            // 
            this.ugQAWorklistConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugQAWorklistConfig.DisplayLayout.Appearance = appearance2;
            this.ugQAWorklistConfig.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.ugQAWorklistConfig.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugQAWorklistConfig.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ugQAWorklistConfig.DisplayLayout.ColumnChooserEnabled = Infragistics.Win.DefaultableBoolean.True;
            appearance3.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance3.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance3.BorderColor = System.Drawing.SystemColors.Window;
            this.ugQAWorklistConfig.DisplayLayout.GroupByBox.Appearance = appearance3;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugQAWorklistConfig.DisplayLayout.GroupByBox.BandLabelAppearance = appearance4;
            this.ugQAWorklistConfig.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugQAWorklistConfig.DisplayLayout.GroupByBox.Hidden = true;
            appearance5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance5.BackColor2 = System.Drawing.SystemColors.Control;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugQAWorklistConfig.DisplayLayout.GroupByBox.PromptAppearance = appearance5;
            this.ugQAWorklistConfig.DisplayLayout.MaxColScrollRegions = 1;
            this.ugQAWorklistConfig.DisplayLayout.MaxRowScrollRegions = 1;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugQAWorklistConfig.DisplayLayout.Override.ActiveCellAppearance = appearance6;
            appearance7.BackColor = System.Drawing.SystemColors.Highlight;
            appearance7.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugQAWorklistConfig.DisplayLayout.Override.AddRowAppearance = appearance7;
            this.ugQAWorklistConfig.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugQAWorklistConfig.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugQAWorklistConfig.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugQAWorklistConfig.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugQAWorklistConfig.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugQAWorklistConfig.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            this.ugQAWorklistConfig.DisplayLayout.Override.CardAreaAppearance = appearance8;
            appearance10.BorderColor = System.Drawing.Color.Silver;
            appearance10.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugQAWorklistConfig.DisplayLayout.Override.CellAppearance = appearance10;
            this.ugQAWorklistConfig.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugQAWorklistConfig.DisplayLayout.Override.CellPadding = 0;
            this.ugQAWorklistConfig.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.VisibleRows;
            this.ugQAWorklistConfig.DisplayLayout.Override.FilterOperandStyle = Infragistics.Win.UltraWinGrid.FilterOperandStyle.Combo;
            this.ugQAWorklistConfig.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance14.BackColor = System.Drawing.SystemColors.Control;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            this.ugQAWorklistConfig.DisplayLayout.Override.GroupByRowAppearance = appearance14;
            appearance15.ForeColorDisabled = System.Drawing.Color.Silver;
            appearance15.TextHAlignAsString = "Left";
            this.ugQAWorklistConfig.DisplayLayout.Override.HeaderAppearance = appearance15;
            this.ugQAWorklistConfig.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugQAWorklistConfig.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance16.BackColor = System.Drawing.SystemColors.Window;
            appearance16.BorderColor = System.Drawing.Color.Silver;
            this.ugQAWorklistConfig.DisplayLayout.Override.RowAppearance = appearance16;
            this.ugQAWorklistConfig.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.ugQAWorklistConfig.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugQAWorklistConfig.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugQAWorklistConfig.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugQAWorklistConfig.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance17.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugQAWorklistConfig.DisplayLayout.Override.TemplateAddRowAppearance = appearance17;
            this.ugQAWorklistConfig.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugQAWorklistConfig.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugQAWorklistConfig.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ugQAWorklistConfig.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ugQAWorklistConfig.Location = new System.Drawing.Point(15, 30);
            this.ugQAWorklistConfig.Name = "ugQAWorklistConfig";
            this.ugQAWorklistConfig.Size = new System.Drawing.Size(753, 436);
            this.ugQAWorklistConfig.TabIndex = 0;
            this.ugQAWorklistConfig.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugSavedCriteria_AfterSelectChange);
            // 
            // fpnlSavedSearchButtons
            // 
            this.fpnlSavedSearchButtons.BackColor = System.Drawing.Color.Transparent;
            this.fpnlSavedSearchButtons.Controls.Add(this.btnNewSearch);
            this.fpnlSavedSearchButtons.Controls.Add(this.btnEditRunSearch);
            this.fpnlSavedSearchButtons.Controls.Add(this.btnDeleteSearch);
            this.fpnlSavedSearchButtons.Controls.Add(this.btnEditSchedule);
            this.fpnlSavedSearchButtons.Controls.Add(this.btnDeleteSchedule);
            this.fpnlSavedSearchButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.fpnlSavedSearchButtons.Location = new System.Drawing.Point(779, 19);
            this.fpnlSavedSearchButtons.Name = "fpnlSavedSearchButtons";
            this.fpnlSavedSearchButtons.Size = new System.Drawing.Size(140, 452);
            this.fpnlSavedSearchButtons.TabIndex = 2;
            // 
            // btnNewSearch
            // 
            this.btnNewSearch.AccessibleName = "UI.QA.Management.NewSearch";
            this.btnNewSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnNewSearch.Location = new System.Drawing.Point(3, 3);
            this.btnNewSearch.Name = "btnNewSearch";
            this.btnNewSearch.Size = new System.Drawing.Size(134, 25);
            this.btnNewSearch.TabIndex = 3;
            this.btnNewSearch.Text = "New Search";
            this.btnNewSearch.UseMnemonic = false;
            this.btnNewSearch.UseVisualStyleBackColor = true;
            this.btnNewSearch.Click += new System.EventHandler(this.btnNewSearch_Click);
            // 
            // btnEditRunSearch
            // 
            this.btnEditRunSearch.AccessibleName = "UI.QA.Management.EditSearch";
            this.btnEditRunSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnEditRunSearch.Location = new System.Drawing.Point(3, 34);
            this.btnEditRunSearch.Name = "btnEditRunSearch";
            this.btnEditRunSearch.Size = new System.Drawing.Size(134, 25);
            this.btnEditRunSearch.TabIndex = 4;
            this.btnEditRunSearch.Text = "Edit/Run Search";
            this.btnEditRunSearch.UseVisualStyleBackColor = true;
            this.btnEditRunSearch.Click += new System.EventHandler(this.btnEditRunSearch_Click);
            // 
            // btnDeleteSearch
            // 
            this.btnDeleteSearch.AccessibleName = "UI.QA.Management.DeleteSearch";
            this.btnDeleteSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnDeleteSearch.Location = new System.Drawing.Point(3, 65);
            this.btnDeleteSearch.Name = "btnDeleteSearch";
            this.btnDeleteSearch.Size = new System.Drawing.Size(134, 25);
            this.btnDeleteSearch.TabIndex = 6;
            this.btnDeleteSearch.Text = "Delete";
            this.btnDeleteSearch.UseVisualStyleBackColor = true;
            this.btnDeleteSearch.Click += new System.EventHandler(this.btnDeleteSearch_Click);
            // 
            // btnEditSchedule
            // 
            this.btnEditSchedule.AccessibleName = "UI.QA.Management.EditSchedule";
            this.btnEditSchedule.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnEditSchedule.Location = new System.Drawing.Point(3, 96);
            this.btnEditSchedule.Name = "btnEditSchedule";
            this.btnEditSchedule.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnEditSchedule.Size = new System.Drawing.Size(134, 25);
            this.btnEditSchedule.TabIndex = 7;
            this.btnEditSchedule.Text = "Create/Edit Schedule";
            this.btnEditSchedule.UseVisualStyleBackColor = true;
            this.btnEditSchedule.Click += new System.EventHandler(this.btnEditSchedule_Click);
            // 
            // btnDeleteSchedule
            // 
            this.btnDeleteSchedule.AccessibleName = "UI.QA.Management.DeleteSchedule";
            this.btnDeleteSchedule.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnDeleteSchedule.Location = new System.Drawing.Point(3, 127);
            this.btnDeleteSchedule.Name = "btnDeleteSchedule";
            this.btnDeleteSchedule.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnDeleteSchedule.Size = new System.Drawing.Size(134, 25);
            this.btnDeleteSchedule.TabIndex = 8;
            this.btnDeleteSchedule.Text = "Delete Schedule";
            this.btnDeleteSchedule.UseVisualStyleBackColor = true;
            this.btnDeleteSchedule.Click += new System.EventHandler(this.btnDeleteSchedule_Click);
            // 
            // gbParameters
            // 
            this.gbParameters.AccessibleName = "JustTranslate";
            this.gbParameters.Controls.Add(this.lblOwnerOrg);
            this.gbParameters.Controls.Add(this.cmbOwnerOrganization);
            this.gbParameters.Controls.Add(this.lblCriteriaNotification);
            this.gbParameters.Controls.Add(this.fpnlCriteriaButtons);
            this.gbParameters.Controls.Add(this.lblListDescription);
            this.gbParameters.Controls.Add(this.txtListDescription);
            this.gbParameters.Controls.Add(this.pnlCriteriaControl);
            this.gbParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbParameters.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.gbParameters.Location = new System.Drawing.Point(0, 0);
            this.gbParameters.Name = "gbParameters";
            this.gbParameters.Size = new System.Drawing.Size(741, 474);
            this.gbParameters.TabIndex = 8;
            this.gbParameters.Text = "Parameters";
            // 
            // lblOwnerOrg
            // 
            this.lblOwnerOrg.AccessibleName = "JustTranslate";
            this.lblOwnerOrg.AutoSize = true;
            this.lblOwnerOrg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblOwnerOrg.Location = new System.Drawing.Point(8, 52);
            this.lblOwnerOrg.Name = "lblOwnerOrg";
            this.lblOwnerOrg.Size = new System.Drawing.Size(100, 13);
            this.lblOwnerOrg.TabIndex = 22;
            this.lblOwnerOrg.Text = "Owner Oganization:";
            // 
            // cmbOwnerOrganization
            // 
            this.cmbOwnerOrganization.BackColor = System.Drawing.SystemColors.HighlightText;
            this.cmbOwnerOrganization.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.cmbOwnerOrganization.Location = new System.Drawing.Point(120, 48);
            this.cmbOwnerOrganization.Name = "cmbOwnerOrganization";
            this.cmbOwnerOrganization.Padding = new System.Windows.Forms.Padding(1);
            this.cmbOwnerOrganization.SelectedOrgKey = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.cmbOwnerOrganization.Size = new System.Drawing.Size(411, 21);
            this.cmbOwnerOrganization.TabIndex = 21;
            this.cmbOwnerOrganization.SelectedOrgChanged += new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.OrgStructureCombobox.SelectedOrgChangedEventHandler(this.cmbOwnerOrganization_SelectedOrgChanged);
            // 
            // lblCriteriaNotification
            // 
            this.lblCriteriaNotification.AccessibleName = "JustTranslate";
            this.lblCriteriaNotification.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCriteriaNotification.AutoSize = true;
            this.lblCriteriaNotification.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCriteriaNotification.Location = new System.Drawing.Point(6, 415);
            this.lblCriteriaNotification.Name = "lblCriteriaNotification";
            this.lblCriteriaNotification.Size = new System.Drawing.Size(115, 13);
            this.lblCriteriaNotification.TabIndex = 7;
            this.lblCriteriaNotification.Text = "Criteria Notification: {0}";
            this.lblCriteriaNotification.Visible = false;
            // 
            // fpnlCriteriaButtons
            // 
            this.fpnlCriteriaButtons.Controls.Add(this.btnCancelEdit);
            this.fpnlCriteriaButtons.Controls.Add(this.btnSaveSearchCriteria);
            this.fpnlCriteriaButtons.Controls.Add(this.btnRunWorklist);
            this.fpnlCriteriaButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.fpnlCriteriaButtons.Location = new System.Drawing.Point(3, 441);
            this.fpnlCriteriaButtons.Name = "fpnlCriteriaButtons";
            this.fpnlCriteriaButtons.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.fpnlCriteriaButtons.Size = new System.Drawing.Size(735, 30);
            this.fpnlCriteriaButtons.TabIndex = 19;
            // 
            // btnCancelEdit
            // 
            this.btnCancelEdit.AccessibleName = "JustTranslate";
            this.btnCancelEdit.Enabled = false;
            this.btnCancelEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnCancelEdit.Location = new System.Drawing.Point(633, 3);
            this.btnCancelEdit.Name = "btnCancelEdit";
            this.btnCancelEdit.Size = new System.Drawing.Size(99, 25);
            this.btnCancelEdit.TabIndex = 17;
            this.btnCancelEdit.Text = "Cancel";
            this.btnCancelEdit.UseVisualStyleBackColor = true;
            this.btnCancelEdit.Click += new System.EventHandler(this.btnCancelEdit_Click);
            // 
            // btnSaveSearchCriteria
            // 
            this.btnSaveSearchCriteria.AccessibleName = "UI.QA.Management.SaveEditSearch";
            this.btnSaveSearchCriteria.Enabled = false;
            this.btnSaveSearchCriteria.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnSaveSearchCriteria.Location = new System.Drawing.Point(528, 3);
            this.btnSaveSearchCriteria.Name = "btnSaveSearchCriteria";
            this.btnSaveSearchCriteria.Size = new System.Drawing.Size(99, 25);
            this.btnSaveSearchCriteria.TabIndex = 14;
            this.btnSaveSearchCriteria.Text = "Save";
            this.btnSaveSearchCriteria.UseVisualStyleBackColor = true;
            this.btnSaveSearchCriteria.Click += new System.EventHandler(this.btnSaveSearchCriteria_Click);
            // 
            // btnRunWorklist
            // 
            this.btnRunWorklist.AccessibleName = "UI.QA.Management.RunSearch";
            this.btnRunWorklist.Enabled = false;
            this.btnRunWorklist.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnRunWorklist.Location = new System.Drawing.Point(423, 3);
            this.btnRunWorklist.Name = "btnRunWorklist";
            this.btnRunWorklist.Size = new System.Drawing.Size(99, 25);
            this.btnRunWorklist.TabIndex = 16;
            this.btnRunWorklist.Text = "Run";
            this.btnRunWorklist.UseVisualStyleBackColor = true;
            this.btnRunWorklist.Click += new System.EventHandler(this.btnRunWorklist_Click);
            // 
            // lblListDescription
            // 
            this.lblListDescription.AccessibleName = "JustTranslate";
            this.lblListDescription.AutoSize = true;
            this.lblListDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblListDescription.Location = new System.Drawing.Point(8, 25);
            this.lblListDescription.Name = "lblListDescription";
            this.lblListDescription.Size = new System.Drawing.Size(100, 13);
            this.lblListDescription.TabIndex = 5;
            this.lblListDescription.Text = "Search Description:";
            // 
            // txtListDescription
            // 
            this.txtListDescription.Enabled = false;
            this.txtListDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.txtListDescription.Location = new System.Drawing.Point(120, 22);
            this.txtListDescription.MaxLength = 200;
            this.txtListDescription.Name = "txtListDescription";
            this.txtListDescription.Size = new System.Drawing.Size(411, 20);
            this.txtListDescription.TabIndex = 18;
            this.txtListDescription.Leave += new System.EventHandler(this.txtListDescription_Leave);
            // 
            // pnlCriteriaControl
            // 
            this.pnlCriteriaControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlCriteriaControl.AutoScroll = true;
            this.pnlCriteriaControl.BackColor = System.Drawing.Color.Transparent;
            this.pnlCriteriaControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlCriteriaControl.Controls.Add(this.ctlQASerachCriteria);
            this.pnlCriteriaControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.pnlCriteriaControl.Location = new System.Drawing.Point(7, 74);
            this.pnlCriteriaControl.Name = "pnlCriteriaControl";
            this.pnlCriteriaControl.Size = new System.Drawing.Size(726, 338);
            this.pnlCriteriaControl.TabIndex = 0;
            // 
            // ctlQASerachCriteria
            // 
            this.ctlQASerachCriteria.AutoScroll = true;
            this.ctlQASerachCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlQASerachCriteria.DuringChangesInTheCode = false;
            this.ctlQASerachCriteria.Location = new System.Drawing.Point(0, 0);
            this.ctlQASerachCriteria.Margin = new System.Windows.Forms.Padding(0);
            this.ctlQASerachCriteria.Name = "ctlQASerachCriteria";
            this.ctlQASerachCriteria.Size = new System.Drawing.Size(724, 336);
            this.ctlQASerachCriteria.TabIndex = 0;
            // 
            // stpBottom
            // 
            this.stpBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stpBottom.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.stpBottom.IsSplitterFixed = true;
            this.stpBottom.Location = new System.Drawing.Point(0, 0);
            this.stpBottom.Name = "stpBottom";
            this.stpBottom.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // stpBottom.Panel1
            // 
            this.stpBottom.Panel1.AutoScroll = true;
            this.stpBottom.Panel1.Controls.Add(this.gbActiveQALists);
            // 
            // stpBottom.Panel2
            // 
            this.stpBottom.Panel2.Controls.Add(this.fpnlCloseBtn);
            this.stpBottom.Size = new System.Drawing.Size(1667, 205);
            this.stpBottom.SplitterDistance = 162;
            this.stpBottom.TabIndex = 19;
            // 
            // gbActiveQALists
            // 
            this.gbActiveQALists.AccessibleName = "";
            this.gbActiveQALists.Controls.Add(this.btnRefesh);
            this.gbActiveQALists.Controls.Add(this.pnlActiveQALists);
            this.gbActiveQALists.Controls.Add(this.fpnlActiveListButtons);
            this.gbActiveQALists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbActiveQALists.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.gbActiveQALists.Location = new System.Drawing.Point(0, 0);
            this.gbActiveQALists.Name = "gbActiveQALists";
            this.gbActiveQALists.Size = new System.Drawing.Size(1667, 162);
            this.gbActiveQALists.TabIndex = 8;
            this.gbActiveQALists.Text = "Active Quality Assurance Worklists";
            // 
            // btnRefesh
            // 
            this.btnRefesh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefesh.Image = global::Velneto.LandeTor.UI.Properties.Resources.invent_refresh_16;
            this.btnRefesh.Location = new System.Drawing.Point(1505, 2);
            this.btnRefesh.Name = "btnRefesh";
            this.btnRefesh.Size = new System.Drawing.Size(23, 23);
            this.btnRefesh.TabIndex = 15;
            this.btnRefesh.UseVisualStyleBackColor = true;
            this.btnRefesh.Click += new System.EventHandler(this.btnRefesh_Click);
            // 
            // pnlActiveQALists
            // 
            this.pnlActiveQALists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlActiveQALists.AutoScroll = true;
            this.pnlActiveQALists.Controls.Add(this.prgLoadingMsg);
            this.pnlActiveQALists.Controls.Add(this.ugActiveQAList);
            this.pnlActiveQALists.Location = new System.Drawing.Point(3, 19);
            this.pnlActiveQALists.Name = "pnlActiveQALists";
            this.pnlActiveQALists.Padding = new System.Windows.Forms.Padding(8);
            this.pnlActiveQALists.Size = new System.Drawing.Size(1532, 140);
            this.pnlActiveQALists.TabIndex = 12;
            // 
            // prgLoadingMsg
            // 
            this.prgLoadingMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.prgLoadingMsg.AnimationSpeed = ((short)(75));
            this.prgLoadingMsg.BackColor = System.Drawing.Color.Transparent;
            this.prgLoadingMsg.CirclesColor = System.Drawing.Color.Black;
            this.prgLoadingMsg.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.prgLoadingMsg.ForeColor = System.Drawing.Color.Black;
            this.prgLoadingMsg.Location = new System.Drawing.Point(713, 34);
            this.prgLoadingMsg.Name = "prgLoadingMsg";
            this.prgLoadingMsg.NoOfCircles = 3;
            this.prgLoadingMsg.Size = new System.Drawing.Size(180, 55);
            this.prgLoadingMsg.TabIndex = 41;
            this.prgLoadingMsg.TabStop = false;
            this.prgLoadingMsg.Tag = " ";
            this.prgLoadingMsg.TitileText = "   Loading...";
            this.prgLoadingMsg.Visible = false;
            // 
            // ugActiveQAList
            // 
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            appearance19.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugActiveQAList.DisplayLayout.Appearance = appearance19;
            this.ugActiveQAList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.ugActiveQAList.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugActiveQAList.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ugActiveQAList.DisplayLayout.ColumnChooserEnabled = Infragistics.Win.DefaultableBoolean.True;
            appearance20.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance20.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance20.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance20.BorderColor = System.Drawing.SystemColors.Window;
            this.ugActiveQAList.DisplayLayout.GroupByBox.Appearance = appearance20;
            appearance21.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugActiveQAList.DisplayLayout.GroupByBox.BandLabelAppearance = appearance21;
            this.ugActiveQAList.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugActiveQAList.DisplayLayout.GroupByBox.Hidden = true;
            appearance22.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance22.BackColor2 = System.Drawing.SystemColors.Control;
            appearance22.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance22.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugActiveQAList.DisplayLayout.GroupByBox.PromptAppearance = appearance22;
            this.ugActiveQAList.DisplayLayout.MaxColScrollRegions = 1;
            this.ugActiveQAList.DisplayLayout.MaxRowScrollRegions = 1;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugActiveQAList.DisplayLayout.Override.ActiveCellAppearance = appearance23;
            appearance24.BackColor = System.Drawing.SystemColors.Highlight;
            appearance24.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugActiveQAList.DisplayLayout.Override.AddRowAppearance = appearance24;
            this.ugActiveQAList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugActiveQAList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugActiveQAList.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugActiveQAList.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugActiveQAList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugActiveQAList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance26.BackColor = System.Drawing.SystemColors.Window;
            this.ugActiveQAList.DisplayLayout.Override.CardAreaAppearance = appearance26;
            appearance27.BorderColor = System.Drawing.Color.Silver;
            appearance27.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugActiveQAList.DisplayLayout.Override.CellAppearance = appearance27;
            this.ugActiveQAList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugActiveQAList.DisplayLayout.Override.CellPadding = 0;
            this.ugActiveQAList.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.VisibleRows;
            this.ugActiveQAList.DisplayLayout.Override.FilterOperandStyle = Infragistics.Win.UltraWinGrid.FilterOperandStyle.Combo;
            this.ugActiveQAList.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance31.BackColor = System.Drawing.SystemColors.Control;
            appearance31.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance31.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance31.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance31.BorderColor = System.Drawing.SystemColors.Window;
            this.ugActiveQAList.DisplayLayout.Override.GroupByRowAppearance = appearance31;
            appearance34.TextHAlignAsString = "Left";
            this.ugActiveQAList.DisplayLayout.Override.HeaderAppearance = appearance34;
            this.ugActiveQAList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugActiveQAList.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance38.BackColor = System.Drawing.SystemColors.Window;
            appearance38.BorderColor = System.Drawing.Color.Silver;
            this.ugActiveQAList.DisplayLayout.Override.RowAppearance = appearance38;
            this.ugActiveQAList.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.ugActiveQAList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugActiveQAList.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugActiveQAList.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugActiveQAList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance39.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugActiveQAList.DisplayLayout.Override.TemplateAddRowAppearance = appearance39;
            this.ugActiveQAList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugActiveQAList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugActiveQAList.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ugActiveQAList.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ugActiveQAList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugActiveQAList.Location = new System.Drawing.Point(8, 8);
            this.ugActiveQAList.Name = "ugActiveQAList";
            this.ugActiveQAList.Size = new System.Drawing.Size(1516, 124);
            this.ugActiveQAList.TabIndex = 0;
            this.ugActiveQAList.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugActiveQAList_AfterSelectChange);
            this.ugActiveQAList.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ugActiveQAList_DoubleClickRow);
            // 
            // fpnlActiveListButtons
            // 
            this.fpnlActiveListButtons.BackColor = System.Drawing.Color.Transparent;
            this.fpnlActiveListButtons.Controls.Add(this.btnOpenQAList);
            this.fpnlActiveListButtons.Controls.Add(this.btnDeleteQAList);
            this.fpnlActiveListButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.fpnlActiveListButtons.Location = new System.Drawing.Point(1558, 19);
            this.fpnlActiveListButtons.Name = "fpnlActiveListButtons";
            this.fpnlActiveListButtons.Size = new System.Drawing.Size(106, 140);
            this.fpnlActiveListButtons.TabIndex = 11;
            // 
            // btnOpenQAList
            // 
            this.btnOpenQAList.AccessibleName = "UI.QA.Management.OpenActiveList";
            this.btnOpenQAList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnOpenQAList.Location = new System.Drawing.Point(3, 3);
            this.btnOpenQAList.Name = "btnOpenQAList";
            this.btnOpenQAList.Size = new System.Drawing.Size(99, 25);
            this.btnOpenQAList.TabIndex = 13;
            this.btnOpenQAList.Text = "Open";
            this.btnOpenQAList.UseVisualStyleBackColor = true;
            this.btnOpenQAList.Click += new System.EventHandler(this.btnOpenQAList_Click);
            // 
            // btnDeleteQAList
            // 
            this.btnDeleteQAList.AccessibleName = "UI.QA.Management.DeleteActiveList";
            this.btnDeleteQAList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnDeleteQAList.Location = new System.Drawing.Point(3, 34);
            this.btnDeleteQAList.Name = "btnDeleteQAList";
            this.btnDeleteQAList.Size = new System.Drawing.Size(99, 25);
            this.btnDeleteQAList.TabIndex = 14;
            this.btnDeleteQAList.Text = "Delete";
            this.btnDeleteQAList.UseVisualStyleBackColor = true;
            this.btnDeleteQAList.Click += new System.EventHandler(this.btnDeleteQAList_Click);
            // 
            // fpnlCloseBtn
            // 
            this.fpnlCloseBtn.Controls.Add(this.btnClose);
            this.fpnlCloseBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpnlCloseBtn.Location = new System.Drawing.Point(0, 0);
            this.fpnlCloseBtn.Name = "fpnlCloseBtn";
            this.fpnlCloseBtn.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.fpnlCloseBtn.Size = new System.Drawing.Size(1667, 39);
            this.fpnlCloseBtn.TabIndex = 18;
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "JustTranslate";
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnClose.Location = new System.Drawing.Point(1565, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(99, 25);
            this.btnClose.TabIndex = 16;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // prgProgressMsg
            // 
            this.prgProgressMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.prgProgressMsg.AnimationSpeed = ((short)(75));
            this.prgProgressMsg.BackColor = System.Drawing.Color.Transparent;
            this.prgProgressMsg.CirclesColor = System.Drawing.Color.Black;
            this.prgProgressMsg.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.prgProgressMsg.ForeColor = System.Drawing.Color.Black;
            this.prgProgressMsg.Location = new System.Drawing.Point(570, 335);
            this.prgProgressMsg.Name = "prgProgressMsg";
            this.prgProgressMsg.NoOfCircles = 3;
            this.prgProgressMsg.Size = new System.Drawing.Size(180, 55);
            this.prgProgressMsg.TabIndex = 40;
            this.prgProgressMsg.TabStop = false;
            this.prgProgressMsg.Tag = " ";
            this.prgProgressMsg.TitileText = "   Executing...";
            this.prgProgressMsg.Visible = false;
            // 
            // errDescriptionValidation
            // 
            this.errDescriptionValidation.ContainerControl = this;
            // 
            // QACoordinatorManagementScreen
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1687, 758);
            this.Controls.Add(this.prgProgressMsg);
            this.Controls.Add(this.sptAll);
            this.Name = "QACoordinatorManagementScreen";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "Quality Assurance Coordinator Management";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QACoordinatorManagementScreen_FormClosing);
            this.Load += new System.EventHandler(this.QACoordinatorManagementScreen_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.QACoordinatorManagementScreen_Layout);
            this.sptAll.Panel1.ResumeLayout(false);
            this.sptAll.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sptAll)).EndInit();
            this.sptAll.ResumeLayout(false);
            this.sptTop.Panel1.ResumeLayout(false);
            this.sptTop.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sptTop)).EndInit();
            this.sptTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbFilterQALists)).EndInit();
            this.gbFilterQALists.ResumeLayout(false);
            this.gbFilterQALists.PerformLayout();
            this.sptListCriteria.Panel1.ResumeLayout(false);
            this.sptListCriteria.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sptListCriteria)).EndInit();
            this.sptListCriteria.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbSavedSearches)).EndInit();
            this.gbSavedSearches.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugQAWorklistConfig)).EndInit();
            this.fpnlSavedSearchButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbParameters)).EndInit();
            this.gbParameters.ResumeLayout(false);
            this.gbParameters.PerformLayout();
            this.fpnlCriteriaButtons.ResumeLayout(false);
            this.pnlCriteriaControl.ResumeLayout(false);
            this.stpBottom.Panel1.ResumeLayout(false);
            this.stpBottom.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stpBottom)).EndInit();
            this.stpBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbActiveQALists)).EndInit();
            this.gbActiveQALists.ResumeLayout(false);
            this.pnlActiveQALists.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugActiveQAList)).EndInit();
            this.fpnlActiveListButtons.ResumeLayout(false);
            this.fpnlCloseBtn.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errDescriptionValidation)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
