namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    using System;
    using System.Windows.Forms;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinDock;
    using Infragistics.Win.UltraWinEditors;
    using Lib.LogWriter;

    // Summary:
    //      Represents a control that contains the dashboard tab and the master filter bar
    partial class DashboardControl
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

        #region Component Designer generated code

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DashboardControl));
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedTop, new System.Guid("012215bc-0ee0-48e1-8e12-389cbd568edc"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("5b9c7bbd-034d-41cb-b73c-9ed7c6066674"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("012215bc-0ee0-48e1-8e12-389cbd568edc"), -1);
            this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ugbOrgStr = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnOrgStr = new System.Windows.Forms.Button();
            this.ugbDate = new Infragistics.Win.Misc.UltraGroupBox();
            this.dateFilter1 = new Velneto.LandeTor.r2Dashboard.Filters.DateFilter();
            this.ugbPatientClass = new Infragistics.Win.Misc.UltraGroupBox();
            this.ucPatientClass = new Infragistics.Win.UltraWinGrid.UltraCombo();
            this.ugbDashboardSize = new Infragistics.Win.Misc.UltraGroupBox();
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.label2 = new Infragistics.Win.Misc.UltraLabel();
            this.label1 = new Infragistics.Win.Misc.UltraLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnRefresh = new Infragistics.Win.Misc.UltraButton();
            this.btnImport = new Infragistics.Win.Misc.UltraButton();
            this.btnExport = new Infragistics.Win.Misc.UltraButton();
            this.pcbInformation = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._RISFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.ultraPanel2 = new Infragistics.Win.Misc.UltraPanel();
            this.ultraPeekPopup1 = new Velneto.LandeTor.r2Common.Controls.PeekPopupControl(this);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ultraPanel1.ClientArea.SuspendLayout();
            this.ultraPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbOrgStr)).BeginInit();
            this.ugbOrgStr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbDate)).BeginInit();
            this.ugbDate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientClass)).BeginInit();
            this.ugbPatientClass.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPatientClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbDashboardSize)).BeginInit();
            this.ugbDashboardSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraPeekPopup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.ultraPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraPanel1
            // 
            // 
            // ultraPanel1.ClientArea
            // 
            this.ultraPanel1.ClientArea.Controls.Add(this.tableLayoutPanel1);
            this.ultraPanel1.Location = new System.Drawing.Point(0, 18);
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraPanel1.Size = new System.Drawing.Size(1508, 91);
            this.ultraPanel1.StyleSetName = "Dashboard";
            this.ultraPanel1.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 206F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 386F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 277F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 233F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ugbOrgStr, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ugbDate, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.ugbPatientClass, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.ugbDashboardSize, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 4, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1508, 91);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // ugbOrgStr
            // 
            this.ugbOrgStr.Controls.Add(this.btnOrgStr);
            this.ugbOrgStr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbOrgStr.Location = new System.Drawing.Point(3, 3);
            this.ugbOrgStr.Name = "ugbOrgStr";
            this.ugbOrgStr.Size = new System.Drawing.Size(200, 85);
            this.ugbOrgStr.StyleSetName = "Dashboard";
            this.ugbOrgStr.TabIndex = 0;
            this.ugbOrgStr.Text = "ultraGroupBox1";
            // 
            // btnOrgStr
            // 
            this.btnOrgStr.Image = global::Velneto.LandeTor.UI.Properties.Resources.org_chart;
            this.btnOrgStr.Location = new System.Drawing.Point(59, 26);
            this.btnOrgStr.Name = "btnOrgStr";
            this.btnOrgStr.Size = new System.Drawing.Size(42, 34);
            this.btnOrgStr.TabIndex = 0;
            this.btnOrgStr.UseVisualStyleBackColor = true;
            this.btnOrgStr.Click += new System.EventHandler(this.btnOrgStr_Click);
            // 
            // ugbDate
            // 
            this.ugbDate.Controls.Add(this.dateFilter1);
            this.ugbDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbDate.Location = new System.Drawing.Point(209, 3);
            this.ugbDate.Name = "ugbDate";
            this.ugbDate.Size = new System.Drawing.Size(380, 85);
            this.ugbDate.StyleSetName = "Dashboard";
            this.ugbDate.TabIndex = 1;
            this.ugbDate.Text = "ultraGroupBox2";
            // 
            // dateFilter1
            // 
            this.dateFilter1.Location = new System.Drawing.Point(6, 18);
            this.dateFilter1.Name = "dateFilter1";
            this.dateFilter1.Size = new System.Drawing.Size(357, 54);
            this.dateFilter1.TabIndex = 0;
            // 
            // ugbPatientClass
            // 
            this.ugbPatientClass.Controls.Add(this.ucPatientClass);
            this.ugbPatientClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbPatientClass.Location = new System.Drawing.Point(595, 3);
            this.ugbPatientClass.Name = "ugbPatientClass";
            this.ugbPatientClass.Size = new System.Drawing.Size(271, 85);
            this.ugbPatientClass.StyleSetName = "Dashboard";
            this.ugbPatientClass.TabIndex = 2;
            this.ugbPatientClass.Text = "ultraGroupBox3";
            // 
            // ucPatientClass
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ucPatientClass.DisplayLayout.Appearance = appearance1;
            this.ucPatientClass.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ucPatientClass.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ucPatientClass.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ucPatientClass.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ucPatientClass.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ucPatientClass.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ucPatientClass.DisplayLayout.MaxColScrollRegions = 1;
            this.ucPatientClass.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ucPatientClass.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ucPatientClass.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ucPatientClass.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ucPatientClass.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ucPatientClass.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ucPatientClass.DisplayLayout.Override.CellAppearance = appearance8;
            this.ucPatientClass.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ucPatientClass.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ucPatientClass.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ucPatientClass.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ucPatientClass.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ucPatientClass.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ucPatientClass.DisplayLayout.Override.RowAppearance = appearance11;
            this.ucPatientClass.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ucPatientClass.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ucPatientClass.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ucPatientClass.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ucPatientClass.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ucPatientClass.Location = new System.Drawing.Point(6, 41);
            this.ucPatientClass.Name = "ucPatientClass";
            this.ucPatientClass.Size = new System.Drawing.Size(241, 22);
            this.ucPatientClass.StyleSetName = "Dashboard";
            this.ucPatientClass.TabIndex = 1;
            this.ucPatientClass.AfterCloseUp += new System.EventHandler(this.ucPatientClass_AfterCloseUp);
            // 
            // ugbDashboardSize
            // 
            this.ugbDashboardSize.Controls.Add(this.numHeight);
            this.ugbDashboardSize.Controls.Add(this.numWidth);
            this.ugbDashboardSize.Controls.Add(this.label2);
            this.ugbDashboardSize.Controls.Add(this.label1);
            this.ugbDashboardSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbDashboardSize.Location = new System.Drawing.Point(872, 3);
            this.ugbDashboardSize.Name = "ugbDashboardSize";
            this.ugbDashboardSize.Size = new System.Drawing.Size(227, 85);
            this.ugbDashboardSize.StyleSetName = "Dashboard";
            this.ugbDashboardSize.TabIndex = 3;
            this.ugbDashboardSize.Text = "ultraGroupBox4";
            // 
            // numHeight
            // 
            this.numHeight.Location = new System.Drawing.Point(167, 43);
            this.numHeight.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numHeight.Name = "numHeight";
            this.numHeight.Size = new System.Drawing.Size(41, 20);
            this.numHeight.TabIndex = 3;
            this.numHeight.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numHeight.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(66, 43);
            this.numWidth.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(41, 20);
            this.numWidth.TabIndex = 2;
            this.numWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numWidth.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(117, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 14);
            this.label2.StyleSetName = "Dashboard";
            this.label2.TabIndex = 1;
            this.label2.Text = "Height:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 14);
            this.label1.StyleSetName = "Dashboard";
            this.label1.TabIndex = 0;
            this.label1.Text = "Width:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnImport);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.btnRefresh);
            this.panel1.Controls.Add(this.pcbInformation);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1105, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 85);
            this.panel1.TabIndex = 4;
            // 
            // btnRefresh
            // 
            appearance13.Image = ((object)(resources.GetObject("appearance13.Image")));
            appearance13.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance13.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnRefresh.Appearance = appearance13;
            this.btnRefresh.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRefresh.ImageSize = new System.Drawing.Size(32, 32);
            this.btnRefresh.Location = new System.Drawing.Point(181, 0);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.ShowFocusRect = false;
            this.btnRefresh.ShowOutline = false;
            this.btnRefresh.Size = new System.Drawing.Size(73, 85);
            this.btnRefresh.StyleSetName = "Dashboard";
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnImport
            // 
            appearance14.Image = global::Velneto.LandeTor.UI.Properties.Resources.ImportNew;
            appearance14.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance14.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnImport.Appearance = appearance14;
            this.btnImport.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnImport.ImageSize = new System.Drawing.Size(35, 35);
            this.btnImport.Location = new System.Drawing.Point(254, 0);
            this.btnImport.Name = "btnImport";
            this.btnImport.ShowFocusRect = false;
            this.btnImport.ShowOutline = false;
            this.btnImport.Size = new System.Drawing.Size(73, 85);
            this.btnImport.StyleSetName = "Dashboard";
            this.btnImport.TabIndex = 3;
            this.btnImport.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExport
            // 
            appearance15.Image = global::Velneto.LandeTor.UI.Properties.Resources.ExportNew;
            appearance15.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance15.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnExport.Appearance = appearance15;
            this.btnExport.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnExport.ImageSize = new System.Drawing.Size(35, 35);
            this.btnExport.Location = new System.Drawing.Point(327, 0);
            this.btnExport.Name = "btnExport";
            this.btnExport.ShowFocusRect = false;
            this.btnExport.ShowOutline = false;
            this.btnExport.Size = new System.Drawing.Size(73, 85);
            this.btnExport.StyleSetName = "Dashboard";
            this.btnExport.TabIndex = 4;
            this.btnExport.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // pcbInformation
            // 
            this.pcbInformation.BorderShadowColor = System.Drawing.Color.Empty;
            this.pcbInformation.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.pcbInformation.Image = ((object)(resources.GetObject("pcbInformation.Image")));
            this.pcbInformation.Location = new System.Drawing.Point(0, 18);
            this.pcbInformation.Name = "pcbInformation";
            this.pcbInformation.Size = new System.Drawing.Size(32, 32);
            this.pcbInformation.TabIndex = 1;
            this.pcbInformation.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.pcbInformation_MouseEnterElement);
            this.pcbInformation.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.pcbInformation_MouseLeaveElement);
            // 
            // ultraPeekPopup1
            // 
            this.ultraPeekPopup1.AutoPopDelay = 10000;
            this.ultraPeekPopup1.Caption = null;
            this.ultraPeekPopup1.InitialDelay = 500;
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.CompressUnpinnedTabs = false;
            dockableControlPane1.Control = this.ultraPanel1;
            dockableControlPane1.FlyoutSize = new System.Drawing.Size(-1, 110);
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(188, 21, 200, 100);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "Master Filters";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(1508, 109);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.ShowCloseButton = false;
            this.ultraDockManager1.ShowMenuButton = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.StyleSetName = "Dashboard";
            this.ultraDockManager1.UseDefaultContextMenus = false;
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._RISFormUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._RISFormUnpinnedTabAreaLeft.Name = "_RISFormUnpinnedTabAreaLeft";
            this._RISFormUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 606);
            this._RISFormUnpinnedTabAreaLeft.TabIndex = 2;
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._RISFormUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(1508, 0);
            this._RISFormUnpinnedTabAreaRight.Name = "_RISFormUnpinnedTabAreaRight";
            this._RISFormUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 606);
            this._RISFormUnpinnedTabAreaRight.TabIndex = 3;
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._RISFormUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._RISFormUnpinnedTabAreaTop.Name = "_RISFormUnpinnedTabAreaTop";
            this._RISFormUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(1508, 0);
            this._RISFormUnpinnedTabAreaTop.TabIndex = 4;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._RISFormUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 606);
            this._RISFormUnpinnedTabAreaBottom.Name = "_RISFormUnpinnedTabAreaBottom";
            this._RISFormUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1508, 0);
            this._RISFormUnpinnedTabAreaBottom.TabIndex = 5;
            // 
            // _RISFormAutoHideControl
            // 
            this._RISFormAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._RISFormAutoHideControl.Name = "_RISFormAutoHideControl";
            this._RISFormAutoHideControl.Owner = this.ultraDockManager1;
            this._RISFormAutoHideControl.Size = new System.Drawing.Size(1071, 606);
            this._RISFormAutoHideControl.TabIndex = 6;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.ultraPanel1);
            this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.ultraDockManager1;
            this.dockableWindow1.Size = new System.Drawing.Size(1508, 109);
            this.dockableWindow1.TabIndex = 9;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Top;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.windowDockingArea1.Location = new System.Drawing.Point(0, 0);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.ultraDockManager1;
            this.windowDockingArea1.Size = new System.Drawing.Size(1508, 114);
            this.windowDockingArea1.TabIndex = 7;
            // 
            // ultraPanel2
            // 
            this.ultraPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraPanel2.Location = new System.Drawing.Point(0, 114);
            this.ultraPanel2.Name = "ultraPanel2";
            this.ultraPanel2.Size = new System.Drawing.Size(1508, 492);
            this.ultraPanel2.StyleSetName = "Dashboard";
            this.ultraPanel2.TabIndex = 8;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // DashboardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._RISFormAutoHideControl);
            this.Controls.Add(this.ultraPanel2);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._RISFormUnpinnedTabAreaTop);
            this.Controls.Add(this._RISFormUnpinnedTabAreaBottom);
            this.Controls.Add(this._RISFormUnpinnedTabAreaLeft);
            this.Controls.Add(this._RISFormUnpinnedTabAreaRight);
            this.Name = "DashboardControl";
            this.Size = new System.Drawing.Size(1508, 606);
            this.ultraPanel1.ClientArea.ResumeLayout(false);
            this.ultraPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbOrgStr)).EndInit();
            this.ugbOrgStr.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbDate)).EndInit();
            this.ugbDate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientClass)).EndInit();
            this.ugbPatientClass.ResumeLayout(false);
            this.ugbPatientClass.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucPatientClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbDashboardSize)).EndInit();
            this.ugbDashboardSize.ResumeLayout(false);
            this.ugbDashboardSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraPeekPopup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.dockableWindow1.ResumeLayout(false);
            this.windowDockingArea1.ResumeLayout(false);
            this.ultraPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        Infragistics.Win.UltraWinDock.UnpinnedTabArea _RISFormUnpinnedTabAreaLeft;
        Infragistics.Win.UltraWinDock.UnpinnedTabArea _RISFormUnpinnedTabAreaRight;
        Infragistics.Win.UltraWinDock.UnpinnedTabArea _RISFormUnpinnedTabAreaTop;
        Infragistics.Win.UltraWinDock.UnpinnedTabArea _RISFormUnpinnedTabAreaBottom;
        Infragistics.Win.UltraWinDock.AutoHideControl _RISFormAutoHideControl;
        Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private DashboardTilePanel dashboardTilePanel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private TableLayoutPanel tableLayoutPanel1;
        private UltraGroupBox ugbOrgStr;
        private UltraGroupBox ugbDate;
        private UltraGroupBox ugbPatientClass;
        private UltraGroupBox ugbDashboardSize;
        private Button btnOrgStr;
        private UltraLabel label2;
        private UltraLabel label1;
        private NumericUpDown numWidth;
        private NumericUpDown numHeight;
        private Panel panel1;
        private UltraButton btnRefresh;
        private UltraCombo ucPatientClass;
        private Velneto.LandeTor.r2Dashboard.Filters.DateFilter dateFilter1;

        // Summary:
        //      Fetch all orgStrs whose indent is checked
        public MasterFilterData SelectedMasterFilterData { get { return mMasterFilter; } }

        #region private properties

        readonly String mIncorrectFileMsg = "Incorrect file format selected";
        readonly String mIncorrectFileTitle = "Tab Import Failed";
        readonly String mErrorImportMsg = "An error occured while importing the tab";

        private MasterFilterData mMasterFilter = new MasterFilterData();
        
        #endregion private properties

        #region public static properties
        public static readonly string FactoryIdentifier = typeof(DashboardControl).Name;

        public static readonly log4net.ILog Logger = LogManager.GetCachedLogger("r2ui.Dashboard");

        // Summary:
        //      The value for a special patient class that when checked indicates that all patient classes will
        //      be considered in aggregations.
        private static readonly decimal PATIENT_CLASS_KEY_FOR_ALL = -1m;

        #endregion public static properties

        private UltraPanel ultraPanel1;
        private UltraDockManager ultraDockManager1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private UltraPictureBox pcbInformation;
        private Velneto.LandeTor.r2Common.Controls.PeekPopupControl ultraPeekPopup1;
        private UltraPanel ultraPanel2;
        private UltraButton btnImport;
        private UltraButton btnExport;

        private ChartControlInstructions instructionsContent = new ChartControlInstructions();
    }
}
