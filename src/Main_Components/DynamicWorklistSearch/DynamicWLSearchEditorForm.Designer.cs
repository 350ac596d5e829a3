namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    public partial class DynamicWLSearchEditorForm 
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicWLSearchEditorForm));
            this.imglistGroupSearches = new System.Windows.Forms.ImageList(this.components);
            this.SearchesContainer = new System.Windows.Forms.SplitContainer();
            this.personalSearchesContainer = new System.Windows.Forms.SplitContainer();
            this.personalSearchesLabel = new System.Windows.Forms.Label();
            this.PersonalTreeView = new System.Windows.Forms.TreeView();
            this.personalSearchButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.newButton_personalSearches = new System.Windows.Forms.Button();
            this.editButton_personalSearches = new System.Windows.Forms.Button();
            this.openButton_personalSearches = new System.Windows.Forms.Button();
            this.deleteButton_personalSearches = new System.Windows.Forms.Button();
            this.sharedButton_personalSearches = new System.Windows.Forms.Button();
            this.groupSearchesContainer = new System.Windows.Forms.SplitContainer();
            this.groupSearchesLabel = new System.Windows.Forms.Label();
            this.groupTreeView = new System.Windows.Forms.TreeView();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.newButton_groupSearches = new System.Windows.Forms.Button();
            this.editButton_groupSearches = new System.Windows.Forms.Button();
            this.openButton_groupSearches = new System.Windows.Forms.Button();
            this.deleteButton_groupSearches = new System.Windows.Forms.Button();
            this.searchDefinitionContainer = new System.Windows.Forms.SplitContainer();
            this.splitSearchesAndDefinitions = new System.Windows.Forms.SplitContainer();
            this.seachDefinitionLabel = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnSharedPersonal = new System.Windows.Forms.Button();
            this.ugbSearchDefinition = new Infragistics.Win.Misc.UltraGroupBox();
            this.screenSplitContainer = new System.Windows.Forms.SplitContainer();
            this.splitSearchDefFromGroupAndPersonal = new System.Windows.Forms.SplitContainer();
            this.gbGroupSearches = new Infragistics.Win.Misc.UltraGroupBox();
            this.trvGroupSearch = new System.Windows.Forms.TreeView();
            this.pnlGroupSearchButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.panelBtnOpenGroup = new System.Windows.Forms.Panel();
            this.btnOpenGroup = new System.Windows.Forms.Button();
            this.btnNewGroup = new System.Windows.Forms.Button();
            this.btnEditGroup = new System.Windows.Forms.Button();
            this.btnDeleteGroup = new System.Windows.Forms.Button();
            this.btnOrgSectionPicker = new System.Windows.Forms.Button();
            this.gbPersonalSearches = new Infragistics.Win.Misc.UltraGroupBox();
            this.trvPersonalSearch = new System.Windows.Forms.TreeView();
            this.pnlPersonalSearchButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.panelBtnOpenPersonal = new System.Windows.Forms.Panel();
            this.btnOpenPersonal = new System.Windows.Forms.Button();
            this.btnNewPersonal = new System.Windows.Forms.Button();
            this.btnEditPersonal = new System.Windows.Forms.Button();
            this.btnDeletePersonal = new System.Windows.Forms.Button();
            this.splitDefinitionsAndTabControl = new System.Windows.Forms.SplitContainer();
            this.lbDescription = new System.Windows.Forms.Label();
            this.txtBoxDescription = new System.Windows.Forms.TextBox();
            this.lblAutomaticWorklistRefresh = new System.Windows.Forms.Label();
            this.lblShared = new System.Windows.Forms.Label();
            this.btnNewCategory = new System.Windows.Forms.Button();
            this.lblTabDisplayName = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.Label();
            this.comboBoxCategory = new System.Windows.Forms.ComboBox();
            this.comboBoxSelectWLForResults = new System.Windows.Forms.ComboBox();
            this.chkAutomaticWorklistRefresh = new System.Windows.Forms.CheckBox();
            this.chkShared = new System.Windows.Forms.CheckBox();
            this.gbOrganizationInSearchDef = new System.Windows.Forms.GroupBox();
            this.lblSelect = new System.Windows.Forms.Label();
            this.lblUseMain = new System.Windows.Forms.Label();
            this.btnSelectOrganization = new System.Windows.Forms.Button();
            this.radioBtnSelectChoice = new System.Windows.Forms.RadioButton();
            this.radioBtnUseMainChoice = new System.Windows.Forms.RadioButton();
            this.lblSelectNavBarForResults = new System.Windows.Forms.Label();
            this.lblSelectWLForResults = new System.Windows.Forms.Label();
            this.gbWorklistTypeInSearchDef = new System.Windows.Forms.GroupBox();
            this.lblGroup = new System.Windows.Forms.Label();
            this.lblPersonal = new System.Windows.Forms.Label();
            this.btnSelectGroupWLType = new System.Windows.Forms.Button();
            this.radioBtnGroupChoice = new System.Windows.Forms.RadioButton();
            this.radioBtnPersonalChoice = new System.Windows.Forms.RadioButton();
            this.comboBoxSelectNavigationBar = new System.Windows.Forms.ComboBox();
            this.txtBoxTabDisplayName = new System.Windows.Forms.TextBox();
            this.spliterSaveAndCancle = new System.Windows.Forms.SplitContainer();
            this.tabbedControlSearchQuery = new r2DynamicSearch.DynamicSearchTabControl();
            this.pnlOfButtons = new System.Windows.Forms.Panel();
            this.btExplainPlan = new System.Windows.Forms.Button();
            this.btnSQL = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.SearchesContainer)).BeginInit();
            this.SearchesContainer.Panel1.SuspendLayout();
            this.SearchesContainer.Panel2.SuspendLayout();
            this.SearchesContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.personalSearchesContainer)).BeginInit();
            this.personalSearchesContainer.Panel1.SuspendLayout();
            this.personalSearchesContainer.Panel2.SuspendLayout();
            this.personalSearchesContainer.SuspendLayout();
            this.personalSearchButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupSearchesContainer)).BeginInit();
            this.groupSearchesContainer.Panel1.SuspendLayout();
            this.groupSearchesContainer.Panel2.SuspendLayout();
            this.groupSearchesContainer.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchDefinitionContainer)).BeginInit();
            this.searchDefinitionContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitSearchesAndDefinitions)).BeginInit();
            this.splitSearchesAndDefinitions.Panel1.SuspendLayout();
            this.splitSearchesAndDefinitions.Panel2.SuspendLayout();
            this.splitSearchesAndDefinitions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbSearchDefinition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenSplitContainer)).BeginInit();
            this.screenSplitContainer.Panel1.SuspendLayout();
            this.screenSplitContainer.Panel2.SuspendLayout();
            this.screenSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitSearchDefFromGroupAndPersonal)).BeginInit();
            this.splitSearchDefFromGroupAndPersonal.Panel1.SuspendLayout();
            this.splitSearchDefFromGroupAndPersonal.Panel2.SuspendLayout();
            this.splitSearchDefFromGroupAndPersonal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbGroupSearches)).BeginInit();
            this.gbGroupSearches.SuspendLayout();
            this.pnlGroupSearchButtons.SuspendLayout();
            this.panelBtnOpenGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbPersonalSearches)).BeginInit();
            this.gbPersonalSearches.SuspendLayout();
            this.pnlPersonalSearchButtons.SuspendLayout();
            this.panelBtnOpenPersonal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitDefinitionsAndTabControl)).BeginInit();
            this.splitDefinitionsAndTabControl.Panel1.SuspendLayout();
            this.splitDefinitionsAndTabControl.Panel2.SuspendLayout();
            this.splitDefinitionsAndTabControl.SuspendLayout();
            this.gbOrganizationInSearchDef.SuspendLayout();
            this.gbWorklistTypeInSearchDef.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spliterSaveAndCancle)).BeginInit();
            this.spliterSaveAndCancle.Panel1.SuspendLayout();
            this.spliterSaveAndCancle.Panel2.SuspendLayout();
            this.spliterSaveAndCancle.SuspendLayout();
            this.pnlOfButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // imglistGroupSearches
            // 
            this.imglistGroupSearches.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglistGroupSearches.ImageStream")));
            this.imglistGroupSearches.TransparentColor = System.Drawing.Color.Transparent;
            this.imglistGroupSearches.Images.SetKeyName(0, "OrgChart.png");
            this.imglistGroupSearches.Images.SetKeyName(1, "Folder.ico");
            this.imglistGroupSearches.Images.SetKeyName(2, "TableSelectColumn.png");
            // 
            // SearchesContainer
            // 
            this.SearchesContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchesContainer.Location = new System.Drawing.Point(0, 0);
            this.SearchesContainer.Name = "SearchesContainer";
            this.SearchesContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SearchesContainer.Panel1
            // 
            this.SearchesContainer.Panel1.Controls.Add(this.personalSearchesContainer);
            // 
            // SearchesContainer.Panel2
            // 
            this.SearchesContainer.Panel2.Controls.Add(this.groupSearchesContainer);
            this.SearchesContainer.Size = new System.Drawing.Size(701, 25);
            this.SearchesContainer.SplitterDistance = 25;
            this.SearchesContainer.TabIndex = 0;
            // 
            // personalSearchesContainer
            // 
            this.personalSearchesContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.personalSearchesContainer.Location = new System.Drawing.Point(0, 0);
            this.personalSearchesContainer.Name = "personalSearchesContainer";
            // 
            // personalSearchesContainer.Panel1
            // 
            this.personalSearchesContainer.Panel1.Controls.Add(this.personalSearchesLabel);
            this.personalSearchesContainer.Panel1.Controls.Add(this.PersonalTreeView);
            // 
            // personalSearchesContainer.Panel2
            // 
            this.personalSearchesContainer.Panel2.Controls.Add(this.personalSearchButtons);
            this.personalSearchesContainer.Panel2.Font = new System.Drawing.Font("Microsoft New Tai Lue", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.personalSearchesContainer.Size = new System.Drawing.Size(701, 25);
            this.personalSearchesContainer.SplitterDistance = 542;
            this.personalSearchesContainer.TabIndex = 0;
            // 
            // personalSearchesLabel
            // 
            this.personalSearchesLabel.AutoSize = true;
            this.personalSearchesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.personalSearchesLabel.Location = new System.Drawing.Point(3, 4);
            this.personalSearchesLabel.Name = "personalSearchesLabel";
            this.personalSearchesLabel.Size = new System.Drawing.Size(128, 17);
            this.personalSearchesLabel.TabIndex = 1;
            this.personalSearchesLabel.Text = "Personal Searches";
            // 
            // PersonalTreeView
            // 
            this.PersonalTreeView.Location = new System.Drawing.Point(0, 29);
            this.PersonalTreeView.Name = "PersonalTreeView";
            this.PersonalTreeView.Size = new System.Drawing.Size(327, 335);
            this.PersonalTreeView.TabIndex = 0;
            // 
            // personalSearchButtons
            // 
            this.personalSearchButtons.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.personalSearchButtons.Controls.Add(this.newButton_personalSearches);
            this.personalSearchButtons.Controls.Add(this.editButton_personalSearches);
            this.personalSearchButtons.Controls.Add(this.openButton_personalSearches);
            this.personalSearchButtons.Controls.Add(this.deleteButton_personalSearches);
            this.personalSearchButtons.Controls.Add(this.sharedButton_personalSearches);
            this.personalSearchButtons.Location = new System.Drawing.Point(35, 31);
            this.personalSearchButtons.Name = "personalSearchButtons";
            this.personalSearchButtons.Size = new System.Drawing.Size(86, 332);
            this.personalSearchButtons.TabIndex = 1;
            // 
            // newButton_personalSearches
            // 
            this.newButton_personalSearches.Location = new System.Drawing.Point(3, 3);
            this.newButton_personalSearches.Name = "newButton_personalSearches";
            this.newButton_personalSearches.Size = new System.Drawing.Size(80, 23);
            this.newButton_personalSearches.TabIndex = 0;
            this.newButton_personalSearches.Text = "New";
            this.newButton_personalSearches.UseMnemonic = false;
            this.newButton_personalSearches.UseVisualStyleBackColor = true;
            // 
            // editButton_personalSearches
            // 
            this.editButton_personalSearches.Location = new System.Drawing.Point(3, 32);
            this.editButton_personalSearches.Name = "editButton_personalSearches";
            this.editButton_personalSearches.Size = new System.Drawing.Size(80, 23);
            this.editButton_personalSearches.TabIndex = 1;
            this.editButton_personalSearches.Text = "Edit";
            this.editButton_personalSearches.UseVisualStyleBackColor = true;
            // 
            // openButton_personalSearches
            // 
            this.openButton_personalSearches.Location = new System.Drawing.Point(3, 61);
            this.openButton_personalSearches.Name = "openButton_personalSearches";
            this.openButton_personalSearches.Size = new System.Drawing.Size(80, 23);
            this.openButton_personalSearches.TabIndex = 2;
            this.openButton_personalSearches.Text = "Open";
            this.openButton_personalSearches.UseVisualStyleBackColor = true;
            // 
            // deleteButton_personalSearches
            // 
            this.deleteButton_personalSearches.Location = new System.Drawing.Point(3, 90);
            this.deleteButton_personalSearches.Name = "deleteButton_personalSearches";
            this.deleteButton_personalSearches.Size = new System.Drawing.Size(80, 23);
            this.deleteButton_personalSearches.TabIndex = 3;
            this.deleteButton_personalSearches.Text = "Delete";
            this.deleteButton_personalSearches.UseVisualStyleBackColor = true;
            // 
            // sharedButton_personalSearches
            // 
            this.sharedButton_personalSearches.Location = new System.Drawing.Point(3, 119);
            this.sharedButton_personalSearches.Name = "sharedButton_personalSearches";
            this.sharedButton_personalSearches.Size = new System.Drawing.Size(80, 23);
            this.sharedButton_personalSearches.TabIndex = 4;
            this.sharedButton_personalSearches.Text = "Shared";
            this.sharedButton_personalSearches.UseVisualStyleBackColor = true;
            // 
            // groupSearchesContainer
            // 
            this.groupSearchesContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupSearchesContainer.Location = new System.Drawing.Point(0, 0);
            this.groupSearchesContainer.Name = "groupSearchesContainer";
            // 
            // groupSearchesContainer.Panel1
            // 
            this.groupSearchesContainer.Panel1.Controls.Add(this.groupSearchesLabel);
            this.groupSearchesContainer.Panel1.Controls.Add(this.groupTreeView);
            // 
            // groupSearchesContainer.Panel2
            // 
            this.groupSearchesContainer.Panel2.Controls.Add(this.flowLayoutPanel1);
            this.groupSearchesContainer.Size = new System.Drawing.Size(701, 25);
            this.groupSearchesContainer.SplitterDistance = 547;
            this.groupSearchesContainer.TabIndex = 0;
            // 
            // groupSearchesLabel
            // 
            this.groupSearchesLabel.AutoSize = true;
            this.groupSearchesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupSearchesLabel.Image = global::Velneto.LandeTor.UI.Properties.Resources.org_chart;
            this.groupSearchesLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.groupSearchesLabel.Location = new System.Drawing.Point(3, 7);
            this.groupSearchesLabel.Name = "groupSearchesLabel";
            this.groupSearchesLabel.Size = new System.Drawing.Size(128, 17);
            this.groupSearchesLabel.TabIndex = 1;
            this.groupSearchesLabel.Text = "    Group Searches";
            this.groupSearchesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupTreeView
            // 
            this.groupTreeView.Location = new System.Drawing.Point(0, 30);
            this.groupTreeView.Name = "groupTreeView";
            this.groupTreeView.Size = new System.Drawing.Size(328, 340);
            this.groupTreeView.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.newButton_groupSearches);
            this.flowLayoutPanel1.Controls.Add(this.editButton_groupSearches);
            this.flowLayoutPanel1.Controls.Add(this.openButton_groupSearches);
            this.flowLayoutPanel1.Controls.Add(this.deleteButton_groupSearches);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(150, 25);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // newButton_groupSearches
            // 
            this.newButton_groupSearches.Location = new System.Drawing.Point(3, 3);
            this.newButton_groupSearches.Name = "newButton_groupSearches";
            this.newButton_groupSearches.Size = new System.Drawing.Size(80, 23);
            this.newButton_groupSearches.TabIndex = 0;
            this.newButton_groupSearches.Text = "New";
            this.newButton_groupSearches.UseMnemonic = false;
            this.newButton_groupSearches.UseVisualStyleBackColor = true;
            // 
            // editButton_groupSearches
            // 
            this.editButton_groupSearches.Location = new System.Drawing.Point(3, 32);
            this.editButton_groupSearches.Name = "editButton_groupSearches";
            this.editButton_groupSearches.Size = new System.Drawing.Size(80, 23);
            this.editButton_groupSearches.TabIndex = 1;
            this.editButton_groupSearches.Text = "Edit";
            this.editButton_groupSearches.UseVisualStyleBackColor = true;
            // 
            // openButton_groupSearches
            // 
            this.openButton_groupSearches.Location = new System.Drawing.Point(3, 61);
            this.openButton_groupSearches.Name = "openButton_groupSearches";
            this.openButton_groupSearches.Size = new System.Drawing.Size(80, 23);
            this.openButton_groupSearches.TabIndex = 2;
            this.openButton_groupSearches.Text = "Open";
            this.openButton_groupSearches.UseVisualStyleBackColor = true;
            // 
            // deleteButton_groupSearches
            // 
            this.deleteButton_groupSearches.Location = new System.Drawing.Point(3, 90);
            this.deleteButton_groupSearches.Name = "deleteButton_groupSearches";
            this.deleteButton_groupSearches.Size = new System.Drawing.Size(80, 23);
            this.deleteButton_groupSearches.TabIndex = 3;
            this.deleteButton_groupSearches.Text = "Delete";
            this.deleteButton_groupSearches.UseVisualStyleBackColor = true;
            // 
            // searchDefinitionContainer
            // 
            this.searchDefinitionContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchDefinitionContainer.Location = new System.Drawing.Point(0, 0);
            this.searchDefinitionContainer.Name = "searchDefinitionContainer";
            this.searchDefinitionContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.searchDefinitionContainer.Size = new System.Drawing.Size(701, 292);
            this.searchDefinitionContainer.SplitterDistance = 263;
            this.searchDefinitionContainer.TabIndex = 0;
            // 
            // splitSearchesAndDefinitions
            // 
            this.splitSearchesAndDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitSearchesAndDefinitions.Location = new System.Drawing.Point(0, 0);
            this.splitSearchesAndDefinitions.Name = "splitSearchesAndDefinitions";
            this.splitSearchesAndDefinitions.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitSearchesAndDefinitions.Panel1
            // 
            this.splitSearchesAndDefinitions.Panel1.Controls.Add(this.SearchesContainer);
            this.splitSearchesAndDefinitions.Panel1.Controls.Add(this.seachDefinitionLabel);
            // 
            // splitSearchesAndDefinitions.Panel2
            // 
            this.splitSearchesAndDefinitions.Panel2.Controls.Add(this.searchDefinitionContainer);
            this.splitSearchesAndDefinitions.Size = new System.Drawing.Size(701, 321);
            this.splitSearchesAndDefinitions.SplitterDistance = 25;
            this.splitSearchesAndDefinitions.TabIndex = 0;
            // 
            // seachDefinitionLabel
            // 
            this.seachDefinitionLabel.AutoSize = true;
            this.seachDefinitionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.seachDefinitionLabel.Location = new System.Drawing.Point(3, 4);
            this.seachDefinitionLabel.Name = "seachDefinitionLabel";
            this.seachDefinitionLabel.Size = new System.Drawing.Size(116, 17);
            this.seachDefinitionLabel.TabIndex = 0;
            this.seachDefinitionLabel.Text = "Search Definition";
            // 
            // btnSharedPersonal
            // 
            this.btnSharedPersonal.AccessibleName = "UI.DynamicWL.Editor.Personal.Shared";
            this.btnSharedPersonal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnSharedPersonal.Location = new System.Drawing.Point(3, 149);
            this.btnSharedPersonal.Name = "btnSharedPersonal";
            this.btnSharedPersonal.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnSharedPersonal.Size = new System.Drawing.Size(75, 25);
            this.btnSharedPersonal.TabIndex = 7;
            this.btnSharedPersonal.Text = "Shared...";
            this.toolTip1.SetToolTip(this.btnSharedPersonal, "Click to select a worklist definition from a list of shared worklist definitions");
            this.btnSharedPersonal.UseVisualStyleBackColor = true;
            this.btnSharedPersonal.Click += new System.EventHandler(this.btnSharedPersonal_Click);
            // 
            // ugbSearchDefinition
            // 
            this.ugbSearchDefinition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbSearchDefinition.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.ugbSearchDefinition.Location = new System.Drawing.Point(0, 3);
            this.ugbSearchDefinition.Name = "ugbSearchDefinition";
            this.ugbSearchDefinition.Size = new System.Drawing.Size(200, 110);
            this.ugbSearchDefinition.TabIndex = 0;
            this.ugbSearchDefinition.Text = "Search Definition";
            // 
            // screenSplitContainer
            // 
            this.screenSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.screenSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.screenSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.screenSplitContainer.Name = "screenSplitContainer";
            // 
            // screenSplitContainer.Panel1
            // 
            this.screenSplitContainer.Panel1.Controls.Add(this.splitSearchDefFromGroupAndPersonal);
            // 
            // screenSplitContainer.Panel2
            // 
            this.screenSplitContainer.Panel2.Controls.Add(this.splitDefinitionsAndTabControl);
            this.screenSplitContainer.Size = new System.Drawing.Size(1346, 737);
            this.screenSplitContainer.SplitterDistance = 500;
            this.screenSplitContainer.TabIndex = 0;
            // 
            // splitSearchDefFromGroupAndPersonal
            // 
            this.splitSearchDefFromGroupAndPersonal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitSearchDefFromGroupAndPersonal.Location = new System.Drawing.Point(0, 0);
            this.splitSearchDefFromGroupAndPersonal.Name = "splitSearchDefFromGroupAndPersonal";
            this.splitSearchDefFromGroupAndPersonal.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitSearchDefFromGroupAndPersonal.Panel1
            // 
            this.splitSearchDefFromGroupAndPersonal.Panel1.Controls.Add(this.gbGroupSearches);
            // 
            // splitSearchDefFromGroupAndPersonal.Panel2
            // 
            this.splitSearchDefFromGroupAndPersonal.Panel2.Controls.Add(this.gbPersonalSearches);
            this.splitSearchDefFromGroupAndPersonal.Size = new System.Drawing.Size(500, 737);
            this.splitSearchDefFromGroupAndPersonal.SplitterDistance = 366;
            this.splitSearchDefFromGroupAndPersonal.TabIndex = 0;
            // 
            // gbGroupSearches
            // 
            this.gbGroupSearches.Controls.Add(this.trvGroupSearch);
            this.gbGroupSearches.Controls.Add(this.pnlGroupSearchButtons);
            this.gbGroupSearches.Controls.Add(this.btnOrgSectionPicker);
            this.gbGroupSearches.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbGroupSearches.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.gbGroupSearches.Location = new System.Drawing.Point(0, 0);
            this.gbGroupSearches.Name = "gbGroupSearches";
            this.gbGroupSearches.Size = new System.Drawing.Size(500, 366);
            this.gbGroupSearches.TabIndex = 9;
            this.gbGroupSearches.Text = "      Group Worklists";
            // 
            // trvGroupSearch
            // 
            this.trvGroupSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trvGroupSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.trvGroupSearch.ImageIndex = 0;
            this.trvGroupSearch.ImageList = this.imglistGroupSearches;
            this.trvGroupSearch.Location = new System.Drawing.Point(3, 24);
            this.trvGroupSearch.Margin = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.trvGroupSearch.Name = "trvGroupSearch";
            this.trvGroupSearch.SelectedImageIndex = 0;
            this.trvGroupSearch.ShowNodeToolTips = true;
            this.trvGroupSearch.Size = new System.Drawing.Size(409, 340);
            this.trvGroupSearch.TabIndex = 13;
            this.trvGroupSearch.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.trvGroupSearch_AfterExpand);
            this.trvGroupSearch.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.beforeSelectFromTrv);
            this.trvGroupSearch.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterSelectFromTrv);
            // 
            // pnlGroupSearchButtons
            // 
            this.pnlGroupSearchButtons.Controls.Add(this.panelBtnOpenGroup);
            this.pnlGroupSearchButtons.Controls.Add(this.btnNewGroup);
            this.pnlGroupSearchButtons.Controls.Add(this.btnEditGroup);
            this.pnlGroupSearchButtons.Controls.Add(this.btnDeleteGroup);
            this.pnlGroupSearchButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlGroupSearchButtons.Location = new System.Drawing.Point(418, 19);
            this.pnlGroupSearchButtons.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.pnlGroupSearchButtons.Name = "pnlGroupSearchButtons";
            this.pnlGroupSearchButtons.Size = new System.Drawing.Size(79, 344);
            this.pnlGroupSearchButtons.TabIndex = 12;
            // 
            // panelBtnOpenGroup
            // 
            this.panelBtnOpenGroup.Controls.Add(this.btnOpenGroup);
            this.panelBtnOpenGroup.Location = new System.Drawing.Point(3, 0);
            this.panelBtnOpenGroup.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.panelBtnOpenGroup.Name = "panelBtnOpenGroup";
            this.panelBtnOpenGroup.Size = new System.Drawing.Size(75, 50);
            this.panelBtnOpenGroup.TabIndex = 16;
            // 
            // btnOpenGroup
            // 
            this.btnOpenGroup.AccessibleName = "UI.DynamicWL.Editor.Group.Open";
            this.btnOpenGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnOpenGroup.Location = new System.Drawing.Point(0, 3);
            this.btnOpenGroup.Margin = new System.Windows.Forms.Padding(0);
            this.btnOpenGroup.Name = "btnOpenGroup";
            this.btnOpenGroup.Size = new System.Drawing.Size(75, 25);
            this.btnOpenGroup.TabIndex = 15;
            this.btnOpenGroup.Text = "Open";
            this.btnOpenGroup.UseVisualStyleBackColor = true;
            this.btnOpenGroup.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnNewGroup
            // 
            this.btnNewGroup.AccessibleName = "UI.DynamicWL.Editor.Group.New";
            this.btnNewGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnNewGroup.Location = new System.Drawing.Point(3, 56);
            this.btnNewGroup.Name = "btnNewGroup";
            this.btnNewGroup.Size = new System.Drawing.Size(75, 25);
            this.btnNewGroup.TabIndex = 11;
            this.btnNewGroup.Text = "New";
            this.btnNewGroup.UseMnemonic = false;
            this.btnNewGroup.UseVisualStyleBackColor = true;
            this.btnNewGroup.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEditGroup
            // 
            this.btnEditGroup.AccessibleName = "UI.DynamicWL.Editor.Group.Edit";
            this.btnEditGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnEditGroup.Location = new System.Drawing.Point(3, 87);
            this.btnEditGroup.Name = "btnEditGroup";
            this.btnEditGroup.Size = new System.Drawing.Size(75, 25);
            this.btnEditGroup.TabIndex = 12;
            this.btnEditGroup.Text = "Edit";
            this.btnEditGroup.UseVisualStyleBackColor = true;
            this.btnEditGroup.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDeleteGroup
            // 
            this.btnDeleteGroup.AccessibleName = "UI.DynamicWL.Editor.Group.Delete";
            this.btnDeleteGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnDeleteGroup.Location = new System.Drawing.Point(3, 118);
            this.btnDeleteGroup.Name = "btnDeleteGroup";
            this.btnDeleteGroup.Size = new System.Drawing.Size(75, 25);
            this.btnDeleteGroup.TabIndex = 14;
            this.btnDeleteGroup.Text = "Delete";
            this.btnDeleteGroup.UseVisualStyleBackColor = true;
            this.btnDeleteGroup.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnOrgSectionPicker
            // 
            this.btnOrgSectionPicker.Image = global::Velneto.LandeTor.UI.Properties.Resources.org_chart;
            this.btnOrgSectionPicker.Location = new System.Drawing.Point(3, 1);
            this.btnOrgSectionPicker.Name = "btnOrgSectionPicker";
            this.btnOrgSectionPicker.Size = new System.Drawing.Size(22, 22);
            this.btnOrgSectionPicker.TabIndex = 9;
            this.btnOrgSectionPicker.UseVisualStyleBackColor = true;
            this.btnOrgSectionPicker.Click += new System.EventHandler(this.btnOrgSectionPicker_Click);
            // 
            // gbPersonalSearches
            // 
            this.gbPersonalSearches.Controls.Add(this.trvPersonalSearch);
            this.gbPersonalSearches.Controls.Add(this.pnlPersonalSearchButtons);
            this.gbPersonalSearches.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbPersonalSearches.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.gbPersonalSearches.Location = new System.Drawing.Point(0, 0);
            this.gbPersonalSearches.Name = "gbPersonalSearches";
            this.gbPersonalSearches.Size = new System.Drawing.Size(500, 367);
            this.gbPersonalSearches.TabIndex = 10;
            this.gbPersonalSearches.Text = "Personal Worklists";
            // 
            // trvPersonalSearch
            // 
            this.trvPersonalSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trvPersonalSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.trvPersonalSearch.Location = new System.Drawing.Point(3, 24);
            this.trvPersonalSearch.Margin = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.trvPersonalSearch.Name = "trvPersonalSearch";
            this.trvPersonalSearch.ShowNodeToolTips = true;
            this.trvPersonalSearch.Size = new System.Drawing.Size(408, 340);
            this.trvPersonalSearch.TabIndex = 1;
            this.trvPersonalSearch.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.trvPersonalSearch_AfterExpand);
            this.trvPersonalSearch.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.beforeSelectFromTrv);
            this.trvPersonalSearch.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterSelectFromTrv);
            // 
            // pnlPersonalSearchButtons
            // 
            this.pnlPersonalSearchButtons.Controls.Add(this.panelBtnOpenPersonal);
            this.pnlPersonalSearchButtons.Controls.Add(this.btnNewPersonal);
            this.pnlPersonalSearchButtons.Controls.Add(this.btnEditPersonal);
            this.pnlPersonalSearchButtons.Controls.Add(this.btnDeletePersonal);
            this.pnlPersonalSearchButtons.Controls.Add(this.btnSharedPersonal);
            this.pnlPersonalSearchButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlPersonalSearchButtons.Location = new System.Drawing.Point(417, 19);
            this.pnlPersonalSearchButtons.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.pnlPersonalSearchButtons.Name = "pnlPersonalSearchButtons";
            this.pnlPersonalSearchButtons.Size = new System.Drawing.Size(80, 345);
            this.pnlPersonalSearchButtons.TabIndex = 3;
            // 
            // panelBtnOpenPersonal
            // 
            this.panelBtnOpenPersonal.Controls.Add(this.btnOpenPersonal);
            this.panelBtnOpenPersonal.Location = new System.Drawing.Point(3, 0);
            this.panelBtnOpenPersonal.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.panelBtnOpenPersonal.Name = "panelBtnOpenPersonal";
            this.panelBtnOpenPersonal.Size = new System.Drawing.Size(75, 50);
            this.panelBtnOpenPersonal.TabIndex = 17;
            // 
            // btnOpenPersonal
            // 
            this.btnOpenPersonal.AccessibleName = "UI.DynamicWL.Editor.Personal.Open";
            this.btnOpenPersonal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnOpenPersonal.Location = new System.Drawing.Point(0, 3);
            this.btnOpenPersonal.Margin = new System.Windows.Forms.Padding(0);
            this.btnOpenPersonal.Name = "btnOpenPersonal";
            this.btnOpenPersonal.Size = new System.Drawing.Size(75, 25);
            this.btnOpenPersonal.TabIndex = 5;
            this.btnOpenPersonal.Text = "Open";
            this.btnOpenPersonal.UseVisualStyleBackColor = true;
            this.btnOpenPersonal.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnNewPersonal
            // 
            this.btnNewPersonal.AccessibleName = "UI.DynamicWL.Editor.Personal.New";
            this.btnNewPersonal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnNewPersonal.Location = new System.Drawing.Point(3, 56);
            this.btnNewPersonal.Name = "btnNewPersonal";
            this.btnNewPersonal.Size = new System.Drawing.Size(75, 25);
            this.btnNewPersonal.TabIndex = 3;
            this.btnNewPersonal.Text = "New";
            this.btnNewPersonal.UseMnemonic = false;
            this.btnNewPersonal.UseVisualStyleBackColor = true;
            this.btnNewPersonal.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEditPersonal
            // 
            this.btnEditPersonal.AccessibleName = "UI.DynamicWL.Editor.Personal.Edit";
            this.btnEditPersonal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnEditPersonal.Location = new System.Drawing.Point(3, 87);
            this.btnEditPersonal.Name = "btnEditPersonal";
            this.btnEditPersonal.Size = new System.Drawing.Size(75, 25);
            this.btnEditPersonal.TabIndex = 4;
            this.btnEditPersonal.Text = "Edit";
            this.btnEditPersonal.UseVisualStyleBackColor = true;
            this.btnEditPersonal.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDeletePersonal
            // 
            this.btnDeletePersonal.AccessibleName = "UI.DynamicWL.Editor.Personal.Delete";
            this.btnDeletePersonal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeletePersonal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnDeletePersonal.Location = new System.Drawing.Point(3, 118);
            this.btnDeletePersonal.Name = "btnDeletePersonal";
            this.btnDeletePersonal.Size = new System.Drawing.Size(75, 25);
            this.btnDeletePersonal.TabIndex = 6;
            this.btnDeletePersonal.Text = "Delete";
            this.btnDeletePersonal.UseVisualStyleBackColor = true;
            this.btnDeletePersonal.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // splitDefinitionsAndTabControl
            // 
            this.splitDefinitionsAndTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitDefinitionsAndTabControl.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitDefinitionsAndTabControl.Location = new System.Drawing.Point(0, 0);
            this.splitDefinitionsAndTabControl.Name = "splitDefinitionsAndTabControl";
            this.splitDefinitionsAndTabControl.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitDefinitionsAndTabControl.Panel1
            // 
            this.splitDefinitionsAndTabControl.Panel1.AutoScroll = true;
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.lbDescription);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.txtBoxDescription);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.lblAutomaticWorklistRefresh);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.lblShared);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.btnNewCategory);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.lblTabDisplayName);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.lblCategory);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.comboBoxCategory);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.comboBoxSelectWLForResults);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.chkAutomaticWorklistRefresh);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.chkShared);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.gbOrganizationInSearchDef);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.lblSelectNavBarForResults);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.lblSelectWLForResults);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.gbWorklistTypeInSearchDef);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.comboBoxSelectNavigationBar);
            this.splitDefinitionsAndTabControl.Panel1.Controls.Add(this.txtBoxTabDisplayName);
            this.splitDefinitionsAndTabControl.Panel2.Controls.Add(this.spliterSaveAndCancle);
            this.splitDefinitionsAndTabControl.Size = new System.Drawing.Size(842, 737);
            this.splitDefinitionsAndTabControl.SplitterDistance = 286;
            this.splitDefinitionsAndTabControl.TabIndex = 0;
            // 
            // lbDescription
            // 
            this.lbDescription.AccessibleName = "JustTranslate";
            this.lbDescription.AutoSize = true;
            this.lbDescription.BackColor = System.Drawing.Color.Transparent;
            this.lbDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lbDescription.Location = new System.Drawing.Point(13, 59);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(63, 13);
            this.lbDescription.TabIndex = 29;
            this.lbDescription.Text = "Description:";
            this.lbDescription.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            // 
            // txtBoxDescription
            // 
            this.txtBoxDescription.Location = new System.Drawing.Point(240, 56);
            this.txtBoxDescription.MaxLength = 1000;
            this.txtBoxDescription.Multiline = true;
            this.txtBoxDescription.Name = "txtBoxDescription";
            this.txtBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBoxDescription.Size = new System.Drawing.Size(476, 65);
            this.txtBoxDescription.TabIndex = 28;
            // 
            // lblAutomaticWorklistRefresh
            // 
            this.lblAutomaticWorklistRefresh.AccessibleName = "UI.DynamicWL.Editor.SearchDefinition.checkBoxAutoRefresh";
            this.lblAutomaticWorklistRefresh.AutoSize = true;
            this.lblAutomaticWorklistRefresh.BackColor = System.Drawing.Color.Transparent;
            this.lblAutomaticWorklistRefresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblAutomaticWorklistRefresh.Location = new System.Drawing.Point(35, 250);
            this.lblAutomaticWorklistRefresh.Name = "lblAutomaticWorklistRefresh";
            this.lblAutomaticWorklistRefresh.Size = new System.Drawing.Size(135, 13);
            this.lblAutomaticWorklistRefresh.TabIndex = 22;
            this.lblAutomaticWorklistRefresh.Text = "Automatic Worklist Refresh";
            this.lblAutomaticWorklistRefresh.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            this.lblAutomaticWorklistRefresh.Click += new System.EventHandler(this.lblAutomaticWorklistRefresh_Click);
            // 
            // lblShared
            // 
            this.lblShared.AccessibleName = "UI.DynamicWL.Editor.SearchDefinition.checkBoxShared";
            this.lblShared.AutoSize = true;
            this.lblShared.BackColor = System.Drawing.Color.Transparent;
            this.lblShared.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblShared.Location = new System.Drawing.Point(35, 230);
            this.lblShared.Name = "lblShared";
            this.lblShared.Size = new System.Drawing.Size(41, 13);
            this.lblShared.TabIndex = 21;
            this.lblShared.Text = "Shared";
            this.lblShared.TextChanged += new System.EventHandler(this.lblShared_TextChanged);
            this.lblShared.Click += new System.EventHandler(this.lblShared_Click);
            // 
            // btnNewCategory
            // 
            this.btnNewCategory.AccessibleName = "JustTranslate";
            this.btnNewCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnNewCategory.Location = new System.Drawing.Point(650, 127);
            this.btnNewCategory.Name = "btnNewCategory";
            this.btnNewCategory.Size = new System.Drawing.Size(66, 23);
            this.btnNewCategory.TabIndex = 18;
            this.btnNewCategory.Text = "New";
            this.btnNewCategory.UseVisualStyleBackColor = true;
            this.btnNewCategory.Click += new System.EventHandler(this.btnNewCategory_Click);
            // 
            // lblTabDisplayName
            // 
            this.lblTabDisplayName.AccessibleName = "JustTranslate";
            this.lblTabDisplayName.AutoSize = true;
            this.lblTabDisplayName.BackColor = System.Drawing.Color.Transparent;
            this.lblTabDisplayName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblTabDisplayName.Location = new System.Drawing.Point(13, 33);
            this.lblTabDisplayName.Name = "lblTabDisplayName";
            this.lblTabDisplayName.Size = new System.Drawing.Size(97, 13);
            this.lblTabDisplayName.TabIndex = 16;
            this.lblTabDisplayName.Text = "Tab Display Name:";
            this.lblTabDisplayName.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            // 
            // lblCategory
            // 
            this.lblCategory.AccessibleName = "JustTranslate";
            this.lblCategory.AutoSize = true;
            this.lblCategory.BackColor = System.Drawing.Color.Transparent;
            this.lblCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCategory.Location = new System.Drawing.Point(13, 132);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(52, 13);
            this.lblCategory.TabIndex = 17;
            this.lblCategory.Text = "Category:";
            this.lblCategory.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            // 
            // comboBoxCategory
            // 
            this.comboBoxCategory.AccessibleName = "JustTranslate";
            this.comboBoxCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.comboBoxCategory.FormattingEnabled = true;
            this.comboBoxCategory.Location = new System.Drawing.Point(240, 129);
            this.comboBoxCategory.Name = "comboBoxCategory";
            this.comboBoxCategory.Size = new System.Drawing.Size(404, 21);
            this.comboBoxCategory.TabIndex = 17;
            this.comboBoxCategory.SelectionChangeCommitted += new System.EventHandler(this.comboBoxCategory_SelectionChangeCommitted);
            this.comboBoxCategory.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxCategory_KeyPress);
            // 
            // comboBoxSelectWLForResults
            // 
            this.comboBoxSelectWLForResults.AccessibleName = "JustTranslate";
            this.comboBoxSelectWLForResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.comboBoxSelectWLForResults.FormattingEnabled = true;
            this.comboBoxSelectWLForResults.Location = new System.Drawing.Point(240, 155);
            this.comboBoxSelectWLForResults.Name = "comboBoxSelectWLForResults";
            this.comboBoxSelectWLForResults.Size = new System.Drawing.Size(404, 21);
            this.comboBoxSelectWLForResults.TabIndex = 19;
            this.comboBoxSelectWLForResults.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectWLForResults_SelectedIndexChanged);
            this.comboBoxSelectWLForResults.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxCategory_KeyPress);
            // 
            // chkAutomaticWorklistRefresh
            // 
            this.chkAutomaticWorklistRefresh.AccessibleName = "UI.DynamicWL.Editor.SearchDefinition.checkBoxAutoRefresh";
            this.chkAutomaticWorklistRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.chkAutomaticWorklistRefresh.AutoSize = true;
            this.chkAutomaticWorklistRefresh.BackColor = System.Drawing.Color.Transparent;
            this.chkAutomaticWorklistRefresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.chkAutomaticWorklistRefresh.Location = new System.Drawing.Point(16, 250);
            this.chkAutomaticWorklistRefresh.Name = "chkAutomaticWorklistRefresh";
            this.chkAutomaticWorklistRefresh.Size = new System.Drawing.Size(15, 14);
            this.chkAutomaticWorklistRefresh.TabIndex = 22;
            this.chkAutomaticWorklistRefresh.UseVisualStyleBackColor = false;
            // 
            // chkShared
            // 
            this.chkShared.AccessibleName = "UI.DynamicWL.Editor.SearchDefinition.checkBoxShared";
            this.chkShared.AutoSize = true;
            this.chkShared.BackColor = System.Drawing.Color.Transparent;
            this.chkShared.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.chkShared.Location = new System.Drawing.Point(16, 230);
            this.chkShared.Name = "chkShared";
            this.chkShared.Size = new System.Drawing.Size(15, 14);
            this.chkShared.TabIndex = 21;
            this.chkShared.UseVisualStyleBackColor = false;
            // 
            // gbOrganizationInSearchDef
            // 
            this.gbOrganizationInSearchDef.AccessibleName = "JustTranslate";
            this.gbOrganizationInSearchDef.BackColor = System.Drawing.Color.Transparent;
            this.gbOrganizationInSearchDef.Controls.Add(this.lblSelect);
            this.gbOrganizationInSearchDef.Controls.Add(this.lblUseMain);
            this.gbOrganizationInSearchDef.Controls.Add(this.btnSelectOrganization);
            this.gbOrganizationInSearchDef.Controls.Add(this.radioBtnSelectChoice);
            this.gbOrganizationInSearchDef.Controls.Add(this.radioBtnUseMainChoice);
            this.gbOrganizationInSearchDef.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.gbOrganizationInSearchDef.Location = new System.Drawing.Point(466, 208);
            this.gbOrganizationInSearchDef.Name = "gbOrganizationInSearchDef";
            this.gbOrganizationInSearchDef.Size = new System.Drawing.Size(177, 69);
            this.gbOrganizationInSearchDef.TabIndex = 27;
            this.gbOrganizationInSearchDef.TabStop = false;
            this.gbOrganizationInSearchDef.Text = "Organization Filter:";
            // 
            // lblSelect
            // 
            this.lblSelect.AccessibleName = "JustTranslate";
            this.lblSelect.AutoSize = true;
            this.lblSelect.BackColor = System.Drawing.Color.Transparent;
            this.lblSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSelect.Location = new System.Drawing.Point(24, 44);
            this.lblSelect.Name = "lblSelect";
            this.lblSelect.Size = new System.Drawing.Size(37, 13);
            this.lblSelect.TabIndex = 29;
            this.lblSelect.Text = "Select";
            this.lblSelect.Click += new System.EventHandler(this.lblSelect_Click);
            // 
            // lblUseMain
            // 
            this.lblUseMain.AccessibleName = "JustTranslate";
            this.lblUseMain.AutoEllipsis = true;
            this.lblUseMain.BackColor = System.Drawing.Color.Transparent;
            this.lblUseMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblUseMain.Location = new System.Drawing.Point(24, 22);
            this.lblUseMain.Name = "lblUseMain";
            this.lblUseMain.Size = new System.Drawing.Size(51, 13);
            this.lblUseMain.TabIndex = 28;
            this.lblUseMain.Text = "Use main";
            this.lblUseMain.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            this.lblUseMain.Click += new System.EventHandler(this.lblUseMain_Click);
            // 
            // btnSelectOrganization
            // 
            this.btnSelectOrganization.Enabled = false;
            this.btnSelectOrganization.Image = global::Velneto.LandeTor.UI.Properties.Resources.org_chart;
            this.btnSelectOrganization.Location = new System.Drawing.Point(83, 42);
            this.btnSelectOrganization.Name = "btnSelectOrganization";
            this.btnSelectOrganization.Size = new System.Drawing.Size(25, 22);
            this.btnSelectOrganization.TabIndex = 30;
            this.btnSelectOrganization.UseVisualStyleBackColor = true;
            this.btnSelectOrganization.Click += new System.EventHandler(this.btnSelectOrganization_Click);
            // 
            // radioBtnSelectChoice
            // 
            this.radioBtnSelectChoice.AccessibleName = "JustTranslate";
            this.radioBtnSelectChoice.AutoSize = true;
            this.radioBtnSelectChoice.BackColor = System.Drawing.Color.Transparent;
            this.radioBtnSelectChoice.Location = new System.Drawing.Point(9, 44);
            this.radioBtnSelectChoice.Name = "radioBtnSelectChoice";
            this.radioBtnSelectChoice.Size = new System.Drawing.Size(14, 13);
            this.radioBtnSelectChoice.TabIndex = 29;
            this.radioBtnSelectChoice.TabStop = true;
            this.radioBtnSelectChoice.UseVisualStyleBackColor = false;
            this.radioBtnSelectChoice.CheckedChanged += new System.EventHandler(this.radioBtnSelectChoice_CheckedChanged);
            // 
            // radioBtnUseMainChoice
            // 
            this.radioBtnUseMainChoice.AccessibleName = "JustTranslate";
            this.radioBtnUseMainChoice.AutoSize = true;
            this.radioBtnUseMainChoice.BackColor = System.Drawing.Color.Transparent;
            this.radioBtnUseMainChoice.Checked = true;
            this.radioBtnUseMainChoice.Location = new System.Drawing.Point(9, 22);
            this.radioBtnUseMainChoice.Name = "radioBtnUseMainChoice";
            this.radioBtnUseMainChoice.Size = new System.Drawing.Size(14, 13);
            this.radioBtnUseMainChoice.TabIndex = 28;
            this.radioBtnUseMainChoice.TabStop = true;
            this.radioBtnUseMainChoice.UseVisualStyleBackColor = false;
            this.radioBtnUseMainChoice.CheckedChanged += new System.EventHandler(this.radioBtnUseMainChoice_CheckedChanged);
            // 
            // lblSelectNavBarForResults
            // 
            this.lblSelectNavBarForResults.AccessibleName = "JustTranslate";
            this.lblSelectNavBarForResults.AutoSize = true;
            this.lblSelectNavBarForResults.BackColor = System.Drawing.Color.Transparent;
            this.lblSelectNavBarForResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSelectNavBarForResults.Location = new System.Drawing.Point(13, 184);
            this.lblSelectNavBarForResults.Name = "lblSelectNavBarForResults";
            this.lblSelectNavBarForResults.Size = new System.Drawing.Size(136, 13);
            this.lblSelectNavBarForResults.TabIndex = 20;
            this.lblSelectNavBarForResults.Text = "Navigation Bar For Results:";
            this.lblSelectNavBarForResults.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            // 
            // lblSelectWLForResults
            // 
            this.lblSelectWLForResults.AccessibleName = "JustTranslate";
            this.lblSelectWLForResults.AutoSize = true;
            this.lblSelectWLForResults.BackColor = System.Drawing.Color.Transparent;
            this.lblSelectWLForResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSelectWLForResults.Location = new System.Drawing.Point(13, 158);
            this.lblSelectWLForResults.Name = "lblSelectWLForResults";
            this.lblSelectWLForResults.Size = new System.Drawing.Size(104, 13);
            this.lblSelectWLForResults.TabIndex = 19;
            this.lblSelectWLForResults.Text = "Worklist For Results:";
            this.lblSelectWLForResults.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            // 
            // gbWorklistTypeInSearchDef
            // 
            this.gbWorklistTypeInSearchDef.AccessibleName = "JustTranslate";
            this.gbWorklistTypeInSearchDef.BackColor = System.Drawing.Color.Transparent;
            this.gbWorklistTypeInSearchDef.Controls.Add(this.lblGroup);
            this.gbWorklistTypeInSearchDef.Controls.Add(this.lblPersonal);
            this.gbWorklistTypeInSearchDef.Controls.Add(this.btnSelectGroupWLType);
            this.gbWorklistTypeInSearchDef.Controls.Add(this.radioBtnGroupChoice);
            this.gbWorklistTypeInSearchDef.Controls.Add(this.radioBtnPersonalChoice);
            this.gbWorklistTypeInSearchDef.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.gbWorklistTypeInSearchDef.Location = new System.Drawing.Point(285, 208);
            this.gbWorklistTypeInSearchDef.Name = "gbWorklistTypeInSearchDef";
            this.gbWorklistTypeInSearchDef.Size = new System.Drawing.Size(177, 69);
            this.gbWorklistTypeInSearchDef.TabIndex = 23;
            this.gbWorklistTypeInSearchDef.TabStop = false;
            this.gbWorklistTypeInSearchDef.Text = "Worklist Type:";
            // 
            // lblGroup
            // 
            this.lblGroup.AccessibleName = "JustTranslate";
            this.lblGroup.AutoSize = true;
            this.lblGroup.BackColor = System.Drawing.Color.Transparent;
            this.lblGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblGroup.Location = new System.Drawing.Point(24, 44);
            this.lblGroup.Name = "lblGroup";
            this.lblGroup.Size = new System.Drawing.Size(36, 13);
            this.lblGroup.TabIndex = 25;
            this.lblGroup.Text = "Group";
            this.lblGroup.Click += new System.EventHandler(this.lblGroup_Click);
            // 
            // lblPersonal
            // 
            this.lblPersonal.AccessibleName = "JustTranslate";
            this.lblPersonal.AutoSize = true;
            this.lblPersonal.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblPersonal.Location = new System.Drawing.Point(24, 22);
            this.lblPersonal.Name = "lblPersonal";
            this.lblPersonal.Size = new System.Drawing.Size(48, 13);
            this.lblPersonal.TabIndex = 24;
            this.lblPersonal.Text = "Personal";
            this.lblPersonal.TextChanged += new System.EventHandler(this.lblUseMain_TextChanged);
            this.lblPersonal.Click += new System.EventHandler(this.lblPersonal_Click);
            // 
            // btnSelectGroupWLType
            // 
            this.btnSelectGroupWLType.Image = global::Velneto.LandeTor.UI.Properties.Resources.org_chart;
            this.btnSelectGroupWLType.Location = new System.Drawing.Point(82, 42);
            this.btnSelectGroupWLType.Name = "btnSelectGroupWLType";
            this.btnSelectGroupWLType.Size = new System.Drawing.Size(25, 22);
            this.btnSelectGroupWLType.TabIndex = 26;
            this.btnSelectGroupWLType.UseVisualStyleBackColor = true;
            this.btnSelectGroupWLType.Click += new System.EventHandler(this.btnGroupWLTypePicker_Click);
            // 
            // radioBtnGroupChoice
            // 
            this.radioBtnGroupChoice.AccessibleName = "JustTranslate";
            this.radioBtnGroupChoice.AutoSize = true;
            this.radioBtnGroupChoice.BackColor = System.Drawing.Color.Transparent;
            this.radioBtnGroupChoice.Location = new System.Drawing.Point(10, 44);
            this.radioBtnGroupChoice.Name = "radioBtnGroupChoice";
            this.radioBtnGroupChoice.Size = new System.Drawing.Size(14, 13);
            this.radioBtnGroupChoice.TabIndex = 25;
            this.radioBtnGroupChoice.TabStop = true;
            this.radioBtnGroupChoice.UseVisualStyleBackColor = false;
            this.radioBtnGroupChoice.CheckedChanged += new System.EventHandler(this.radioBtnGroupChoice_CheckedChanged);
            // 
            // radioBtnPersonalChoice
            // 
            this.radioBtnPersonalChoice.AccessibleName = "JustTranslate";
            this.radioBtnPersonalChoice.AutoSize = true;
            this.radioBtnPersonalChoice.BackColor = System.Drawing.Color.Transparent;
            this.radioBtnPersonalChoice.Location = new System.Drawing.Point(9, 22);
            this.radioBtnPersonalChoice.Name = "radioBtnPersonalChoice";
            this.radioBtnPersonalChoice.Size = new System.Drawing.Size(14, 13);
            this.radioBtnPersonalChoice.TabIndex = 24;
            this.radioBtnPersonalChoice.TabStop = true;
            this.radioBtnPersonalChoice.UseVisualStyleBackColor = false;
            this.radioBtnPersonalChoice.CheckedChanged += new System.EventHandler(this.radioBtnPersonalChoice_CheckedChanged);
            // 
            // comboBoxSelectNavigationBar
            // 
            this.comboBoxSelectNavigationBar.AccessibleName = "JustTranslate";
            this.comboBoxSelectNavigationBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.comboBoxSelectNavigationBar.FormattingEnabled = true;
            this.comboBoxSelectNavigationBar.Location = new System.Drawing.Point(240, 181);
            this.comboBoxSelectNavigationBar.Name = "comboBoxSelectNavigationBar";
            this.comboBoxSelectNavigationBar.Size = new System.Drawing.Size(404, 21);
            this.comboBoxSelectNavigationBar.TabIndex = 20;
            this.comboBoxSelectNavigationBar.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectNavigationBar_SelectedIndexChanged);
            this.comboBoxSelectNavigationBar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxCategory_KeyPress);
            // 
            // txtBoxTabDisplayName
            // 
            this.txtBoxTabDisplayName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.txtBoxTabDisplayName.Location = new System.Drawing.Point(240, 30);
            this.txtBoxTabDisplayName.MaxLength = 60;
            this.txtBoxTabDisplayName.Name = "txtBoxTabDisplayName";
            this.txtBoxTabDisplayName.Size = new System.Drawing.Size(476, 20);
            this.txtBoxTabDisplayName.TabIndex = 16;
            this.txtBoxTabDisplayName.TextChanged += new System.EventHandler(this.txtBoxTabDisplayName_TextChanged);
            // 
            // spliterSaveAndCancle
            // 
            this.spliterSaveAndCancle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spliterSaveAndCancle.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.spliterSaveAndCancle.IsSplitterFixed = true;
            this.spliterSaveAndCancle.Location = new System.Drawing.Point(0, 0);
            this.spliterSaveAndCancle.Name = "spliterSaveAndCancle";
            this.spliterSaveAndCancle.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spliterSaveAndCancle.Panel1
            // 
            this.spliterSaveAndCancle.Panel1.Controls.Add(this.tabbedControlSearchQuery);
            // 
            // spliterSaveAndCancle.Panel2
            // 
            this.spliterSaveAndCancle.Panel2.Controls.Add(this.pnlOfButtons);
            this.spliterSaveAndCancle.Size = new System.Drawing.Size(842, 447);
            this.spliterSaveAndCancle.SplitterDistance = 416;
            this.spliterSaveAndCancle.TabIndex = 0;
            // 
            // tabbedControlSearchQuery
            // 
            this.tabbedControlSearchQuery.AutoSize = true;
            this.tabbedControlSearchQuery.BackColor = System.Drawing.Color.Transparent;
            this.tabbedControlSearchQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabbedControlSearchQuery.Enabled = false;
            this.tabbedControlSearchQuery.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tabbedControlSearchQuery.Location = new System.Drawing.Point(0, 0);
            this.tabbedControlSearchQuery.Name = "tabbedControlSearchQuery";
            this.tabbedControlSearchQuery.Size = new System.Drawing.Size(842, 416);
            this.tabbedControlSearchQuery.TabIndex = 31;
            // 
            // pnlOfButtons
            // 
            this.pnlOfButtons.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.pnlOfButtons.Controls.Add(this.btExplainPlan);
            this.pnlOfButtons.Controls.Add(this.btnSQL);
            this.pnlOfButtons.Controls.Add(this.btnSave);
            this.pnlOfButtons.Controls.Add(this.btnClose);
            this.pnlOfButtons.Location = new System.Drawing.Point(365, 0);
            this.pnlOfButtons.Name = "pnlOfButtons";
            this.pnlOfButtons.Size = new System.Drawing.Size(477, 38);
            this.pnlOfButtons.TabIndex = 2;
            // 
            // btExplainPlan
            // 
            this.btExplainPlan.AccessibleName = "UI.DynamicWL.Editor.SQL";
            this.btExplainPlan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.None)));
            this.btExplainPlan.Location = new System.Drawing.Point(109, 1);
            this.btExplainPlan.Name = "btExplainPlan";
            this.btExplainPlan.Size = new System.Drawing.Size(100, 25);
            this.btExplainPlan.TabIndex = 34;
            this.btExplainPlan.Text = "Explain Plan";
            this.btExplainPlan.UseVisualStyleBackColor = true;
            this.btExplainPlan.Click += new System.EventHandler(this.btExplainPlan_Click);
            // 
            // btnSQL
            // 
            this.btnSQL.AccessibleName = "UI.DynamicWL.Editor.SQL";
            this.btnSQL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.None)));
            this.btnSQL.Location = new System.Drawing.Point(215, 1);
            this.btnSQL.Name = "btnSQL";
            this.btnSQL.Size = new System.Drawing.Size(100, 25);
            this.btnSQL.TabIndex = 35;
            this.btnSQL.Text = "Worklist SQL";
            this.btnSQL.UseVisualStyleBackColor = true;
            this.btnSQL.Click += new System.EventHandler(this.btnSQL_Click);
            // 
            // btnSave
            // 
            this.btnSave.AccessibleName = "UI.DynamicWL.Editor.Save";
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.None)));
            this.btnSave.Location = new System.Drawing.Point(321, 1);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.TabIndex = 32;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "UI.DynamicWL.Editor.Close";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.None)));
            this.btnClose.Location = new System.Drawing.Point(402, 1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 33;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // DynamicWLSearchEditorForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1346, 737);
            this.Controls.Add(this.screenSplitContainer);
            this.Name = "DynamicWLSearchEditorForm";
            this.Text = "Dynamic Worklist Editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DynamicWLSearchEditorForm_FormClosing);
            this.Load += new System.EventHandler(this.form_Load);
            this.Shown += new System.EventHandler(this.DynamicWLSearchEditorForm_Shown);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.dynamicWLSearchAddForm_Layout);
            this.SearchesContainer.Panel1.ResumeLayout(false);
            this.SearchesContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SearchesContainer)).EndInit();
            this.SearchesContainer.ResumeLayout(false);
            this.personalSearchesContainer.Panel1.ResumeLayout(false);
            this.personalSearchesContainer.Panel1.PerformLayout();
            this.personalSearchesContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.personalSearchesContainer)).EndInit();
            this.personalSearchesContainer.ResumeLayout(false);
            this.personalSearchButtons.ResumeLayout(false);
            this.groupSearchesContainer.Panel1.ResumeLayout(false);
            this.groupSearchesContainer.Panel1.PerformLayout();
            this.groupSearchesContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupSearchesContainer)).EndInit();
            this.groupSearchesContainer.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchDefinitionContainer)).EndInit();
            this.searchDefinitionContainer.ResumeLayout(false);
            this.splitSearchesAndDefinitions.Panel1.ResumeLayout(false);
            this.splitSearchesAndDefinitions.Panel1.PerformLayout();
            this.splitSearchesAndDefinitions.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitSearchesAndDefinitions)).EndInit();
            this.splitSearchesAndDefinitions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbSearchDefinition)).EndInit();
            this.screenSplitContainer.Panel1.ResumeLayout(false);
            this.screenSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.screenSplitContainer)).EndInit();
            this.screenSplitContainer.ResumeLayout(false);
            this.splitSearchDefFromGroupAndPersonal.Panel1.ResumeLayout(false);
            this.splitSearchDefFromGroupAndPersonal.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitSearchDefFromGroupAndPersonal)).EndInit();
            this.splitSearchDefFromGroupAndPersonal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbGroupSearches)).EndInit();
            this.gbGroupSearches.ResumeLayout(false);
            this.pnlGroupSearchButtons.ResumeLayout(false);
            this.panelBtnOpenGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbPersonalSearches)).EndInit();
            this.gbPersonalSearches.ResumeLayout(false);
            this.pnlPersonalSearchButtons.ResumeLayout(false);
            this.panelBtnOpenPersonal.ResumeLayout(false);
            this.splitDefinitionsAndTabControl.Panel1.ResumeLayout(false);
            this.splitDefinitionsAndTabControl.Panel1.PerformLayout();
            this.splitDefinitionsAndTabControl.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitDefinitionsAndTabControl)).EndInit();
            this.splitDefinitionsAndTabControl.ResumeLayout(false);
            this.gbOrganizationInSearchDef.ResumeLayout(false);
            this.gbOrganizationInSearchDef.PerformLayout();
            this.gbWorklistTypeInSearchDef.ResumeLayout(false);
            this.gbWorklistTypeInSearchDef.PerformLayout();
            this.spliterSaveAndCancle.Panel1.ResumeLayout(false);
            this.spliterSaveAndCancle.Panel1.PerformLayout();
            this.spliterSaveAndCancle.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spliterSaveAndCancle)).EndInit();
            this.spliterSaveAndCancle.ResumeLayout(false);
            this.pnlOfButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
