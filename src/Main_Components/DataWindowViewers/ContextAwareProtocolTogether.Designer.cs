namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    partial class ContextAwareProtocolTogether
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
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("82715aeb-c3d8-406d-9585-0379d6dc3e28"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("541e1c5e-57e1-412b-85d9-4a650be181f4"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("82715aeb-c3d8-406d-9585-0379d6dc3e28"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedTop, new System.Guid("60527a8c-f76e-43e5-b0dd-d1ddf6459079"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("20c6aaa6-4092-4ea8-bc8f-ac39756a9196"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("60527a8c-f76e-43e5-b0dd-d1ddf6459079"), -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareProtocolTogether));
            this.panel1 = new System.Windows.Forms.Panel();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblProtocolOrg = new System.Windows.Forms.Label();
            this.protocolingOrgStructurePickerButton1 = new global::Velneto.LandeTor.r2Common.Controls.ProtocolingOrgStructurePicker.ProtocolingOrgStructurePickerButton();
            this.chkShowOnlyFavorites = new System.Windows.Forms.CheckBox();
            this.ugProtocols = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.cmsProtocolsGridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showFavoritesByDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnAssignAll = new Infragistics.Win.Misc.UltraButton();
            this.btnAssignSelected = new Infragistics.Win.Misc.UltraButton();
            this.btnNotRequired = new Infragistics.Win.Misc.UltraButton();
            this.contextAwareDWContainer2 = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.btnChangeExistingProtocol = new Infragistics.Win.Misc.UltraButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ugProtocolList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.windowDockingArea4 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow4 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea5 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow5 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel1 = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ok1 = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnCompleteNext = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnComplete = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnNeedsVerificationNext = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnNeedsVerification = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnRequestChangeNext = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnRequestChange = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnReviewedNext = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnReviewed = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnNext = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnPrevious = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.contextAwareDWContainer1 = new global::Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.panel5 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)this.ultraDockManager1).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugProtocols)).BeginInit();
            this.cmsProtocolsGridContextMenu.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugProtocolList)).BeginInit();
            this.windowDockingArea4.SuspendLayout();
            this.dockableWindow4.SuspendLayout();
            this.windowDockingArea5.SuspendLayout();
            this.dockableWindow5.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane1.DockedBefore = new System.Guid("60527a8c-f76e-43e5-b0dd-d1ddf6459079");
            dockableControlPane1.Control = this.panel1;
            dockableControlPane1.Key = PanelIdProtocolData;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 18, 300, 583);
            dockableControlPane1.Size = new System.Drawing.Size(200, 100);
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(300, 615);
            dockableControlPane2.Control = this.panel2;
            dockableControlPane2.Key = PanelIdProtocolList;
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(351, 239, 200, 100);
            dockableControlPane2.Size = new System.Drawing.Size(100, 100);
            dockableControlPane2.TextTab = "";
            dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane2});
            dockAreaPane2.Size = new System.Drawing.Size(1383, 150);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2});
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 739);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1688, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(1688, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(1688, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 739);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 739);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(1688, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(1688, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(1688, 95);
            this.dockableWindow1.TabIndex = 15;
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 711);
            this.windowDockingArea3.Size = new System.Drawing.Size(1688, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(1688, 23);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(1688, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 611);
            this.windowDockingArea2.Size = new System.Drawing.Size(1688, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(1688, 95);
            this.dockableWindow2.TabIndex = 17;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(1688, 23);
            this.dockableWindow3.TabIndex = 16;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ultraGroupBox1);
            this.panel1.Controls.Add(this.btnChangeExistingProtocol);
            this.panel1.Location = new System.Drawing.Point(0, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 493);
            this.panel1.TabIndex = 7;
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.AccessibleName = "JustTranslate";
            this.ultraGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraGroupBox1.Controls.Add(this.splitContainer2);
            this.ultraGroupBox1.Location = new System.Drawing.Point(3, 32);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(294, 457);
            this.ultraGroupBox1.TabIndex = 2;
            this.ultraGroupBox1.Text = "Protocol Selection";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(3, 16);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.panel4);
            this.splitContainer2.Panel1.Controls.Add(this.panel3);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.contextAwareDWContainer2);
            this.splitContainer2.Size = new System.Drawing.Size(288, 438);
            this.splitContainer2.SplitterDistance = 286;
            this.splitContainer2.TabIndex = 0;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lblProtocolOrg);
            this.panel4.Controls.Add(this.protocolingOrgStructurePickerButton1);
            this.panel4.Controls.Add(this.chkShowOnlyFavorites);
            this.panel4.Controls.Add(this.ugProtocols);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 31);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(288, 255);
            this.panel4.TabIndex = 6;
            // 
            // lblProtocolOrg
            // 
            this.lblProtocolOrg.AccessibleName = "";
            this.lblProtocolOrg.AutoSize = true;
            this.lblProtocolOrg.Location = new System.Drawing.Point(39, 12);
            this.lblProtocolOrg.Name = "lblProtocolOrg";
            this.lblProtocolOrg.Size = new System.Drawing.Size(73, 13);
            this.lblProtocolOrg.TabIndex = 6;
            this.lblProtocolOrg.Text = "lblProtocolOrg";
            // 
            // protocolingOrgStructurePickerButton1
            // 
            this.protocolingOrgStructurePickerButton1.AccessibleName = "UI.SPS.Protocoling.Buttons.ProtocolOrgPicker";
            this.protocolingOrgStructurePickerButton1.Location = new System.Drawing.Point(6, 12);
            this.protocolingOrgStructurePickerButton1.Name = "protocolingOrgStructurePickerButton1";
            this.protocolingOrgStructurePickerButton1.SetAsDefaultVisible = false;
            this.protocolingOrgStructurePickerButton1.Size = new System.Drawing.Size(27, 24);
            this.protocolingOrgStructurePickerButton1.TabIndex = 5;
            this.protocolingOrgStructurePickerButton1.OnOrgStructureSelected += new global::Velneto.LandeTor.r2Common.Controls.ProtocolingOrgStructurePicker.ProtocolingOrgStructurePickerButton.OrgStructureSelected(this.protocolingOrgStructurePickerButton1_OnOrgStructureSelected);
            // 
            // chkShowOnlyFavorites
            // 
            this.chkShowOnlyFavorites.AccessibleName = "JustTranslate";
            this.chkShowOnlyFavorites.AutoSize = true;
            this.chkShowOnlyFavorites.Location = new System.Drawing.Point(6, 51);
            this.chkShowOnlyFavorites.Name = "chkShowOnlyFavorites";
            this.chkShowOnlyFavorites.Size = new System.Drawing.Size(121, 17);
            this.chkShowOnlyFavorites.TabIndex = 4;
            this.chkShowOnlyFavorites.Text = "Show only Favorites";
            this.chkShowOnlyFavorites.UseVisualStyleBackColor = true;
            this.chkShowOnlyFavorites.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // ugProtocols
            // 
            this.ugProtocols.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ugProtocols.ContextMenuStrip = this.cmsProtocolsGridContextMenu;
            this.ugProtocols.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.ugProtocols.Location = new System.Drawing.Point(0, 74);
            this.ugProtocols.Name = "ugProtocols";
            this.ugProtocols.Size = new System.Drawing.Size(285, 178);
            this.ugProtocols.TabIndex = 3;
            this.ugProtocols.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugProtocols_InitializeLayout);
            this.ugProtocols.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ugProtocols_CellChange);
            this.ugProtocols.ClickCell += new Infragistics.Win.UltraWinGrid.ClickCellEventHandler(this.ugProtocols_ClickCell);
            // 
            // cmsProtocolsGridContextMenu
            // 
            this.cmsProtocolsGridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showFavoritesByDefaultToolStripMenuItem});
            this.cmsProtocolsGridContextMenu.Name = "contextMenuStrip1";
            this.cmsProtocolsGridContextMenu.Size = new System.Drawing.Size(68, 26);
            // 
            // showFavoritesByDefaultToolStripMenuItem
            // 
            this.showFavoritesByDefaultToolStripMenuItem.Name = "showFavoritesByDefaultToolStripMenuItem";
            this.showFavoritesByDefaultToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.showFavoritesByDefaultToolStripMenuItem.Click += new System.EventHandler(this.showFavoritesByDefaultToolStripMenuItem_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnAssignAll);
            this.panel3.Controls.Add(this.btnAssignSelected);
            this.panel3.Controls.Add(this.btnNotRequired);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(288, 31);
            this.panel3.TabIndex = 5;
            // 
            // btnAssignAll
            // 
            this.btnAssignAll.AccessibleName = "UI.SPS.Protocoling.Buttons.AssignAll";
            this.btnAssignAll.Location = new System.Drawing.Point(3, 5);
            this.btnAssignAll.Name = "btnAssignAll";
            this.btnAssignAll.Size = new System.Drawing.Size(79, 23);
            this.btnAssignAll.TabIndex = 0;
            this.btnAssignAll.Text = "Assign to All";
            this.btnAssignAll.Click += new System.EventHandler(this.btnAssignAll_Click);
            // 
            // btnAssignSelected
            // 
            this.btnAssignSelected.AccessibleName = "UI.SPS.Protocoling.Buttons.AssignSelected";
            this.btnAssignSelected.Location = new System.Drawing.Point(83, 5);
            this.btnAssignSelected.Name = "btnAssignSelected";
            this.btnAssignSelected.Size = new System.Drawing.Size(111, 23);
            this.btnAssignSelected.TabIndex = 1;
            this.btnAssignSelected.Text = "Assign to Selected";
            this.btnAssignSelected.Click += new System.EventHandler(this.btnAssignSelected_Click);
            // 
            // btnNotRequired
            // 
            this.btnNotRequired.AccessibleName = "UI.SPS.Protocoling.Buttons.NotRequired";
            this.btnNotRequired.Location = new System.Drawing.Point(195, 5);
            this.btnNotRequired.Name = "btnNotRequired";
            this.btnNotRequired.Size = new System.Drawing.Size(83, 23);
            this.btnNotRequired.TabIndex = 2;
            this.btnNotRequired.Text = "Not Required";
            this.btnNotRequired.Click += new System.EventHandler(this.btnNotRequired_Click);
            // 
            // contextAwareDWContainer2
            // 
            this.contextAwareDWContainer2.DataWindowName = "";
            this.contextAwareDWContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextAwareDWContainer2.HasChanges = false;
            this.contextAwareDWContainer2.Location = new System.Drawing.Point(0, 0);
            this.contextAwareDWContainer2.Name = "contextAwareDWContainer2";
            this.contextAwareDWContainer2.Size = new System.Drawing.Size(288, 148);
            this.contextAwareDWContainer2.TabIndex = 0;
            // 
            // btnChangeExistingProtocol
            // 
            this.btnChangeExistingProtocol.AccessibleName = "UI.SPS.Protocoling.Buttons.ChangeExistingProtocol";
            this.btnChangeExistingProtocol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeExistingProtocol.Location = new System.Drawing.Point(156, 3);
            this.btnChangeExistingProtocol.Name = "btnChangeExistingProtocol";
            this.btnChangeExistingProtocol.Size = new System.Drawing.Size(141, 23);
            this.btnChangeExistingProtocol.TabIndex = 1;
            this.btnChangeExistingProtocol.Text = "Change Existing Protocol";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ugProtocolList);
            this.panel2.Location = new System.Drawing.Point(0, 18);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1383, 132);
            this.panel2.TabIndex = 9;
            // 
            // ugProtocolList
            // 
            this.ugProtocolList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugProtocolList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugProtocolList.Location = new System.Drawing.Point(0, 0);
            this.ugProtocolList.Name = "ugProtocolList";
            this.ugProtocolList.Size = new System.Drawing.Size(1383, 132);
            this.ugProtocolList.StyleSetName = "ProtocolTogetherGrid";
            this.ugProtocolList.TabIndex = 0;
            this.ugProtocolList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugProtocolList_InitializeLayout);
            this.ugProtocolList.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ugProtocolList_CellChange);
            this.ugProtocolList.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.ugProtocolList_BeforeCellActivate);
            this.ugProtocolList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ugProtocolList_KeyUp);
            this.ugProtocolList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ugProtocolList_MouseDown);
            // 
            // windowDockingArea4
            // 
            this.windowDockingArea4.Controls.Add(this.dockableWindow4);
            this.windowDockingArea4.Dock = System.Windows.Forms.DockStyle.Left;
            this.windowDockingArea4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.windowDockingArea4.Location = new System.Drawing.Point(0, 100);
            this.windowDockingArea4.Name = "windowDockingArea4";
            this.windowDockingArea4.Owner = this.ultraDockManager1;
            this.windowDockingArea4.Size = new System.Drawing.Size(305, 511);
            this.windowDockingArea4.TabIndex = 8;
            // 
            // dockableWindow4
            // 
            this.dockableWindow4.Controls.Add(this.panel1);
            this.dockableWindow4.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow4.Name = "dockableWindow4";
            this.dockableWindow4.Owner = this.ultraDockManager1;
            this.dockableWindow4.Size = new System.Drawing.Size(300, 511);
            this.dockableWindow4.TabIndex = 18;
            // 
            // windowDockingArea5
            // 
            this.windowDockingArea5.Controls.Add(this.dockableWindow5);
            this.windowDockingArea5.Dock = System.Windows.Forms.DockStyle.Top;
            this.windowDockingArea5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.windowDockingArea5.Location = new System.Drawing.Point(305, 100);
            this.windowDockingArea5.Name = "windowDockingArea5";
            this.windowDockingArea5.Owner = this.ultraDockManager1;
            this.windowDockingArea5.Size = new System.Drawing.Size(1383, 155);
            this.windowDockingArea5.TabIndex = 10;
            // 
            // dockableWindow5
            // 
            this.dockableWindow5.Controls.Add(this.panel2);
            this.dockableWindow5.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow5.Name = "dockableWindow5";
            this.dockableWindow5.Owner = this.ultraDockManager1;
            this.dockableWindow5.Size = new System.Drawing.Size(1383, 150);
            this.dockableWindow5.TabIndex = 19;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.btnCompleteNext);
            this.flowLayoutPanel1.Controls.Add(this.btnComplete);
            this.flowLayoutPanel1.Controls.Add(this.btnNeedsVerificationNext);
            this.flowLayoutPanel1.Controls.Add(this.btnNeedsVerification);
            this.flowLayoutPanel1.Controls.Add(this.btnRequestChangeNext);
            this.flowLayoutPanel1.Controls.Add(this.btnRequestChange);
            this.flowLayoutPanel1.Controls.Add(this.btnReviewedNext);
            this.flowLayoutPanel1.Controls.Add(this.btnReviewed);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(6, 42);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1068, 31);
            this.flowLayoutPanel1.TabIndex = 11;
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.SPS.Protocoling.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(990, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = null;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 10;
            this.cancel1.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.SPS.Protocoling.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "ProtocolOKBtn";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(909, 3);
            this.ok1.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 11;
            this.ok1.WebServiceMethod = "ProtocolUpdated";
            this.ok1.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.ok1.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnCompleteNext
            // 
            this.btnCompleteNext.AccessibleName = "UI.SPS.Protocoling.Buttons.CompleteNext";
            this.btnCompleteNext.ActionSucceeded = true;
            this.btnCompleteNext.AsyncSave = false;
            this.btnCompleteNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCompleteNext.BackgroundImage")));
            this.btnCompleteNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnCompleteNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCompleteNext.DisplayText = "Complete Next";
            this.btnCompleteNext.FitWidthToText = false;
            this.btnCompleteNext.ForceSave = false;
            this.btnCompleteNext.Location = new System.Drawing.Point(865, 3);
            this.btnCompleteNext.Margin = new System.Windows.Forms.Padding(0, 3, 10, 3);
            this.btnCompleteNext.Name = "btnCompleteNext";
            this.btnCompleteNext.ParentContextForm = null;
            this.btnCompleteNext.ParentControl = null;
            this.btnCompleteNext.Size = new System.Drawing.Size(24, 25);
            this.btnCompleteNext.TabIndex = 6;
            this.btnCompleteNext.WebServiceMethod = "ProtocolUpdated";
            this.btnCompleteNext.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnCompleteNext.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnComplete
            // 
            this.btnComplete.AccessibleName = "UI.SPS.Protocoling.Buttons.Complete";
            this.btnComplete.ActionSucceeded = true;
            this.btnComplete.AsyncSave = false;
            this.btnComplete.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnComplete.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnComplete.DisplayText = "Complete";
            this.btnComplete.FitWidthToText = false;
            this.btnComplete.ForceSave = false;
            this.btnComplete.Location = new System.Drawing.Point(787, 3);
            this.btnComplete.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.ParentContextForm = null;
            this.btnComplete.ParentControl = null;
            this.btnComplete.Size = new System.Drawing.Size(75, 25);
            this.btnComplete.TabIndex = 5;
            this.btnComplete.WebServiceMethod = "ProtocolUpdated";
            this.btnComplete.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnComplete.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnNeedsVerificationNext
            // 
            this.btnNeedsVerificationNext.AccessibleName = "UI.SPS.Protocoling.Buttons.NeedsVerificationNext";
            this.btnNeedsVerificationNext.ActionSucceeded = true;
            this.btnNeedsVerificationNext.AsyncSave = false;
            this.btnNeedsVerificationNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNeedsVerificationNext.BackgroundImage")));
            this.btnNeedsVerificationNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNeedsVerificationNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNeedsVerificationNext.DisplayText = "Needs Verification Next";
            this.btnNeedsVerificationNext.FitWidthToText = false;
            this.btnNeedsVerificationNext.ForceSave = false;
            this.btnNeedsVerificationNext.Location = new System.Drawing.Point(743, 3);
            this.btnNeedsVerificationNext.Margin = new System.Windows.Forms.Padding(0, 3, 10, 3);
            this.btnNeedsVerificationNext.Name = "btnNeedsVerificationNext";
            this.btnNeedsVerificationNext.ParentContextForm = null;
            this.btnNeedsVerificationNext.ParentControl = null;
            this.btnNeedsVerificationNext.Size = new System.Drawing.Size(24, 25);
            this.btnNeedsVerificationNext.TabIndex = 4;
            this.btnNeedsVerificationNext.WebServiceMethod = "ProtocolUpdated";
            this.btnNeedsVerificationNext.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnNeedsVerificationNext.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnNeedsVerification
            // 
            this.btnNeedsVerification.AccessibleName = "UI.SPS.Protocoling.Buttons.NeedsVerification";
            this.btnNeedsVerification.ActionSucceeded = true;
            this.btnNeedsVerification.AsyncSave = false;
            this.btnNeedsVerification.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNeedsVerification.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNeedsVerification.DisplayText = "Needs Verification";
            this.btnNeedsVerification.FitWidthToText = false;
            this.btnNeedsVerification.ForceSave = false;
            this.btnNeedsVerification.Location = new System.Drawing.Point(626, 3);
            this.btnNeedsVerification.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.btnNeedsVerification.Name = "btnNeedsVerification";
            this.btnNeedsVerification.ParentContextForm = null;
            this.btnNeedsVerification.ParentControl = null;
            this.btnNeedsVerification.Size = new System.Drawing.Size(114, 25);
            this.btnNeedsVerification.TabIndex = 3;
            this.btnNeedsVerification.WebServiceMethod = "ProtocolUpdated";
            this.btnNeedsVerification.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnNeedsVerification.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnRequestChangeNext
            // 
            this.btnRequestChangeNext.AccessibleName = "UI.SPS.Protocoling.Buttons.RequestChangeNext";
            this.btnRequestChangeNext.ActionSucceeded = true;
            this.btnRequestChangeNext.AsyncSave = false;
            this.btnRequestChangeNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRequestChangeNext.BackgroundImage")));
            this.btnRequestChangeNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnRequestChangeNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRequestChangeNext.DisplayText = "Request Change Next";
            this.btnRequestChangeNext.FitWidthToText = false;
            this.btnRequestChangeNext.ForceSave = false;
            this.btnRequestChangeNext.Location = new System.Drawing.Point(582, 3);
            this.btnRequestChangeNext.Margin = new System.Windows.Forms.Padding(0, 3, 10, 3);
            this.btnRequestChangeNext.Name = "btnRequestChangeNext";
            this.btnRequestChangeNext.ParentContextForm = null;
            this.btnRequestChangeNext.ParentControl = null;
            this.btnRequestChangeNext.Size = new System.Drawing.Size(24, 25);
            this.btnRequestChangeNext.TabIndex = 13;
            this.btnRequestChangeNext.WebServiceMethod = "ProtocolUpdated";
            this.btnRequestChangeNext.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnRequestChangeNext.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnRequestChange
            // 
            this.btnRequestChange.AccessibleName = "UI.SPS.Protocoling.Buttons.RequestChange";
            this.btnRequestChange.ActionSucceeded = true;
            this.btnRequestChange.AsyncSave = false;
            this.btnRequestChange.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnRequestChange.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRequestChange.DisplayText = "Request Change";
            this.btnRequestChange.FitWidthToText = false;
            this.btnRequestChange.ForceSave = false;
            this.btnRequestChange.Location = new System.Drawing.Point(475, 3);
            this.btnRequestChange.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.btnRequestChange.Name = "btnRequestChange";
            this.btnRequestChange.ParentContextForm = null;
            this.btnRequestChange.ParentControl = null;
            this.btnRequestChange.Size = new System.Drawing.Size(104, 25);
            this.btnRequestChange.TabIndex = 12;
            this.btnRequestChange.WebServiceMethod = "ProtocolUpdated";
            this.btnRequestChange.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnRequestChange.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnReviewedNext
            // 
            this.btnReviewedNext.AccessibleName = "UI.SPS.Protocoling.Buttons.ReviewedNext";
            this.btnReviewedNext.ActionSucceeded = true;
            this.btnReviewedNext.AsyncSave = false;
            this.btnReviewedNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnReviewedNext.BackgroundImage")));
            this.btnReviewedNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnReviewedNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnReviewedNext.DisplayText = "Reviewed Next";
            this.btnReviewedNext.FitWidthToText = false;
            this.btnReviewedNext.ForceSave = false;
            this.btnReviewedNext.Location = new System.Drawing.Point(431, 3);
            this.btnReviewedNext.Margin = new System.Windows.Forms.Padding(0, 3, 10, 3);
            this.btnReviewedNext.Name = "btnReviewedNext";
            this.btnReviewedNext.ParentContextForm = null;
            this.btnReviewedNext.ParentControl = null;
            this.btnReviewedNext.Size = new System.Drawing.Size(24, 25);
            this.btnReviewedNext.TabIndex = 15;
            this.btnReviewedNext.WebServiceMethod = "ProtocolUpdated";
            this.btnReviewedNext.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnReviewedNext.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnReviewed
            // 
            this.btnReviewed.AccessibleName = "UI.SPS.Protocoling.Buttons.Reviewed";
            this.btnReviewed.ActionSucceeded = true;
            this.btnReviewed.AsyncSave = false;
            this.btnReviewed.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnReviewed.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnReviewed.DisplayText = "Reviewed";
            this.btnReviewed.FitWidthToText = false;
            this.btnReviewed.ForceSave = false;
            this.btnReviewed.Location = new System.Drawing.Point(360, 3);
            this.btnReviewed.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.btnReviewed.Name = "btnReviewed";
            this.btnReviewed.ParentContextForm = null;
            this.btnReviewed.ParentControl = null;
            this.btnReviewed.Size = new System.Drawing.Size(68, 25);
            this.btnReviewed.TabIndex = 14;
            this.btnReviewed.WebServiceMethod = "ProtocolUpdated";
            this.btnReviewed.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnReviewed.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.SPS.Protocoling.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.right_black;
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Right;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next Study on Worklist";
            this.btnNext.FitWidthToText = true;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(175, 3);
            this.btnNext.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = null;
            this.btnNext.ParentControl = null;
            this.btnNext.Size = new System.Drawing.Size(165, 25);
            this.btnNext.TabIndex = 9;
            this.btnNext.WebServiceMethod = "ProtocolUpdated";
            this.btnNext.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnNext.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.SPS.Protocoling.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.left_black;
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous Study on Worklist";
            this.btnPrevious.FitWidthToText = true;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(4, 3);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = null;
            this.btnPrevious.ParentControl = null;
            this.btnPrevious.Size = new System.Drawing.Size(165, 25);
            this.btnPrevious.TabIndex = 8;
            this.btnPrevious.WebServiceMethod = "ProtocolUpdated";
            this.btnPrevious.PreAction += new System.EventHandler(this.CheckAnyLinkedStudiesOnHold);
            this.btnPrevious.SizeChanged += new System.EventHandler(this.cancel1_SizeChanged);
            // 
            // contextAwareDWContainer1
            // 
            this.contextAwareDWContainer1.DataWindowName = "";
            this.contextAwareDWContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextAwareDWContainer1.HasChanges = false;
            this.contextAwareDWContainer1.Location = new System.Drawing.Point(0, 0);
            this.contextAwareDWContainer1.Name = "contextAwareDWContainer1";
            this.contextAwareDWContainer1.Size = new System.Drawing.Size(1383, 356);
            this.contextAwareDWContainer1.TabIndex = 0;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.flowLayoutPanel1);
            this.panel5.Controls.Add(this.contextAwareDWContainer1);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(305, 255);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(1383, 356);
            this.panel5.TabIndex = 14;
            // 
            // ContextAwareProtocolTogether
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1688, 739);
            this.ContextMember = "SPSID";
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.windowDockingArea5);
            this.Controls.Add(this.windowDockingArea4);
            this.Name = "ContextAwareProtocolTogether";
            this.Text = "ContextAwareProtocolTogether";
            this.WebServiceMethod = "getSPSDetails";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ContextAwareProtocolTogether_FormClosing);
            this.Load += new System.EventHandler(this.ContextAwareProtocolTogether_Load);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea4, 0);
            this.Controls.SetChildIndex(this.windowDockingArea5, 0);
            this.Controls.SetChildIndex(this.panel5, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)this.ultraDockManager1).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugProtocols)).EndInit();
            this.cmsProtocolsGridContextMenu.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugProtocolList)).EndInit();
            this.windowDockingArea4.ResumeLayout(false);
            this.dockableWindow4.ResumeLayout(false);
            this.windowDockingArea5.ResumeLayout(false);
            this.dockableWindow5.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
