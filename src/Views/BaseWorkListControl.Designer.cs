namespace Velneto.LandeTor.UI.Views
{
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Properties;
    using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
    using Velneto.LandeTor.r2Common.Controls;
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Drawing;
    using Appearance = Infragistics.Win.Appearance;

    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
    {
        #region Methods

        private void InitializeComponent() {
            this.components = new Container();
            Appearance appearance1 = new Appearance();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseWorkListControl));
            Appearance appearance2 = new Appearance();
            UltraGridBand band0 = new UltraGridBand("", -1);
            Appearance appearance27 = new Appearance();
            Appearance appearance166 = new Appearance();
            Appearance appearance167 = new Appearance();
            Appearance appearance168 = new Appearance();
            Appearance appearance169 = new Appearance();
            Appearance appearance170 = new Appearance();
            Appearance appearance171 = new Appearance();
            Appearance appearance172 = new Appearance();
            Appearance appearance173 = new Appearance();
            Appearance appearance174 = new Appearance();
            Appearance appearance175 = new Appearance();
            Appearance appearance176 = new Appearance();
            Appearance appearance177 = new Appearance();
            Appearance appearance178 = new Appearance();
            this.WorklistBindingSource = new BindingSource(this.components);
            this.pictureBox1 = new PictureBox();
            this.uegbPatientSummary = new Infragistics.Win.Misc.UltraExpandableGroupBox();
            this.ultraExpandableGroupBoxPanel1 = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
            this.ugbPatientSummary = new Infragistics.Win.Misc.UltraGroupBox();
            this.contextMenuStripNavBar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lbl_NoResultsIndicator = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pnl_WLExceedsMaxRows = new System.Windows.Forms.Panel();
            this.lb_WLExceedsMaxRows = new System.Windows.Forms.Label();
            this.pnlRetrievingWorklist = new System.Windows.Forms.Panel();
            this.retrievingWorklistCtrl = new Owf.Controls.OwfProgressControl(this.components);
            this.tsMyViewToolStrip = new System.Windows.Forms.ToolStrip();
            this.tslCaption = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbNextPage = new System.Windows.Forms.ToolStripButton();
            this.tsbPreviousPage = new System.Windows.Forms.ToolStripButton();
            this.tsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbLoadPatientHistory = new System.Windows.Forms.ToolStripButton();
            this.tsbClearFilters = new System.Windows.Forms.ToolStripButton();
            this.tsbRevealFilters = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.pnl_NoResultsIndicator = new System.Windows.Forms.Panel();
            this.ultraGrid1 = new UltraGrid();
            this.myViewsContextStripNewView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.myViewsNewContextMenuItemAddMyView = new System.Windows.Forms.ToolStripMenuItem();
            this.systemDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bindingSource1 = new BindingSource(this.components);
            this.contextStripMyViews = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuUpdateMyView = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSetDefaultMyView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuDeleteMyView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuUnSetAsDefaultMyView = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripGridHeader = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.itmColumnPicker = new System.Windows.Forms.ToolStripMenuItem();
            this.itmGroupBy = new System.Windows.Forms.ToolStripMenuItem();
            this.removeSortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.itmPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuFilterRow = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearAllFiltersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remmoveCustomFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripGroupViews = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuUpdateGroupView = new System.Windows.Forms.ToolStripMenuItem();
            this.renameGroupViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteFromGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsGroupDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFromMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alwaysShowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            if (!DesignTime.Check)
            {
                this.ultraGridExcelExporter1 = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter(this.components);
            }
            ((System.ComponentModel.ISupportInitialize)(this.WorklistBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uegbPatientSummary)).BeginInit();
            this.uegbPatientSummary.SuspendLayout();
            this.ultraExpandableGroupBoxPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientSummary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.pnl_WLExceedsMaxRows.SuspendLayout();
            this.pnlRetrievingWorklist.SuspendLayout();
            this.tsMyViewToolStrip.SuspendLayout();
            this.pnl_NoResultsIndicator.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).BeginInit();
            this.myViewsContextStripNewView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.contextStripMyViews.SuspendLayout();
            this.contextMenuStripGridHeader.SuspendLayout();
            this.contextMenuFilterRow.SuspendLayout();
            this.contextMenuStripGroupViews.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 56);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 18;
            this.pictureBox1.TabStop = false;
            // 
            // uegbPatientSummary
            // 
            this.uegbPatientSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.FontData.BoldAsString = "True";
            appearance1.FontData.ItalicAsString = "True";
            this.uegbPatientSummary.Appearance = appearance1;
            this.uegbPatientSummary.Controls.Add(this.ultraExpandableGroupBoxPanel1);
            this.uegbPatientSummary.ExpandedSize = new System.Drawing.Size(839, 82);
            this.uegbPatientSummary.Font = new Font("Arial", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);      
            this.uegbPatientSummary.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopOnBorder;
            this.uegbPatientSummary.Location = new System.Drawing.Point(0, 0);
            this.uegbPatientSummary.Name = "uegbPatientSummary";
            this.uegbPatientSummary.Size = new System.Drawing.Size(839, 82);
            this.uegbPatientSummary.TabIndex = 35;
            this.uegbPatientSummary.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
            this.uegbPatientSummary.UseAppStyling = true;
            this.uegbPatientSummary.StyleSetName = "PatientSummary";
            this.uegbPatientSummary.ExpandedStateChanged += new System.EventHandler(this.GroupBoxesExpandedChanged);
          
            // 
            // ultraExpandableGroupBoxPanel1
            // 
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.ugbPatientSummary);
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.pictureBox1);
            this.ultraExpandableGroupBoxPanel1.Cursor = System.Windows.Forms.Cursors.Default;
            this.ultraExpandableGroupBoxPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraExpandableGroupBoxPanel1.Location = new System.Drawing.Point(3, 22);
            this.ultraExpandableGroupBoxPanel1.Name = "ultraExpandableGroupBoxPanel1";
            this.ultraExpandableGroupBoxPanel1.Size = new System.Drawing.Size(833, 57);
            this.ultraExpandableGroupBoxPanel1.VisibleChanged += new System.EventHandler(this.UltraExpandableGroupBoxPanel1_VisibleChanged);
            this.ultraExpandableGroupBoxPanel1.TabIndex = 0;
            // 
            // ugbPatientSummary
            // 
            this.ugbPatientSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ugbPatientSummary.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RectangleSolid;
            this.ugbPatientSummary.Location = new System.Drawing.Point(72, 0);
            this.ugbPatientSummary.Name = "ugbPatientSummary";
            this.ugbPatientSummary.Size = new System.Drawing.Size(758, 56);
            this.ugbPatientSummary.TabIndex = 19;
            this.uegbPatientSummary.UseAppStyling = true;
            this.uegbPatientSummary.StyleSetName = "PatientSummary";
            // 
            // contextMenuStripNavBar
            // 
            this.contextMenuStripNavBar.Name = "contextMenuStrip1";
            this.contextMenuStripNavBar.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStripNavBar.Text = "Reception";                                                                                              
			this.contextMenuStripNavBar.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            this.contextMenuStripNavBar.Opened += new System.EventHandler(this.contextMenuStripNavBar_Opened);

            //
            // lbl_NoResultsIndicator
            //
            this.lbl_NoResultsIndicator.BackColor = System.Drawing.Color.Transparent;
            this.lbl_NoResultsIndicator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_NoResultsIndicator.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_NoResultsIndicator.Location = new System.Drawing.Point(0, 0);
            this.lbl_NoResultsIndicator.Name = "lbl_NoResultsIndicator";
            this.lbl_NoResultsIndicator.Size = new System.Drawing.Size(447, 37);
            this.lbl_NoResultsIndicator.TabIndex = 33;
            this.lbl_NoResultsIndicator.Text = "There are no rows to display at this time";
            this.lbl_NoResultsIndicator.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;

            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.uegbPatientSummary);
            this.splitContainer1.Panel1MinSize = 20;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pnl_WLExceedsMaxRows);
            this.splitContainer1.Panel2.Controls.Add(this.pnlRetrievingWorklist);
            this.splitContainer1.Panel2.Controls.Add(this.tsMyViewToolStrip);
            this.splitContainer1.Panel2.Controls.Add(this.pnl_NoResultsIndicator);
            this.splitContainer1.Panel2.Controls.Add(this.ultraGrid1);
            this.splitContainer1.Size = new System.Drawing.Size(839, 455);
            this.splitContainer1.SplitterDistance = 81;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 36;
            // 
            // pnl_WLExceedsMaxRows
            // 
            this.pnl_WLExceedsMaxRows.AutoSize = true;
            this.pnl_WLExceedsMaxRows.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_WLExceedsMaxRows.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnl_WLExceedsMaxRows.Controls.Add(this.lb_WLExceedsMaxRows);
            this.pnl_WLExceedsMaxRows.Location = new System.Drawing.Point(200, 210);
            this.pnl_WLExceedsMaxRows.Name = "pnl_WLExceedsMaxRows";
            this.pnl_WLExceedsMaxRows.Size = new System.Drawing.Size(1363, 25);
            this.pnl_WLExceedsMaxRows.TabIndex = 41;
            this.pnl_WLExceedsMaxRows.Visible = false;
            // 
            // lb_WLExceedsMaxRows
            // 
            this.lb_WLExceedsMaxRows.AutoSize = true;
            this.lb_WLExceedsMaxRows.BackColor = System.Drawing.Color.Transparent;
            this.lb_WLExceedsMaxRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lb_WLExceedsMaxRows.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_WLExceedsMaxRows.Location = new System.Drawing.Point(0, 0);
            this.lb_WLExceedsMaxRows.Name = "lb_WLExceedsMaxRows";
            this.lb_WLExceedsMaxRows.Size = new System.Drawing.Size(1361, 23);
            this.lb_WLExceedsMaxRows.TabIndex = 33;
            this.lb_WLExceedsMaxRows.Text = "Worklist row count exceeds maximum row count of {0}.  Please refine worklist criteria or select a more specific organization structure from the main RIS window.";
            this.lb_WLExceedsMaxRows.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlRetrievingWorklist
            // 
            this.pnlRetrievingWorklist.BackColor = System.Drawing.Color.DimGray;
            this.pnlRetrievingWorklist.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlRetrievingWorklist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRetrievingWorklist.Controls.Add(this.retrievingWorklistCtrl);
            this.pnlRetrievingWorklist.Font = new Font("Arial", 12F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point,((byte)(177)));        
            this.pnlRetrievingWorklist.ForeColor = System.Drawing.Color.White;
            this.pnlRetrievingWorklist.Location = new System.Drawing.Point(320, 147);
            this.pnlRetrievingWorklist.Name = "pnlRetrievingWorklist";
            this.pnlRetrievingWorklist.Size = new System.Drawing.Size(182, 57);
            this.pnlRetrievingWorklist.TabIndex = 40;
            // 
            // retrievingWorklistCtrl
            // 
            this.retrievingWorklistCtrl.AnimationSpeed = ((short)(75));
            this.retrievingWorklistCtrl.BackColor = System.Drawing.Color.Transparent;
            this.retrievingWorklistCtrl.CirclesColor = System.Drawing.Color.White;
            this.retrievingWorklistCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.retrievingWorklistCtrl.Location = new System.Drawing.Point(0, 0);
            this.retrievingWorklistCtrl.Name = "retrievingWorklistCtrl";
            this.retrievingWorklistCtrl.NoOfCircles = 3;
            this.retrievingWorklistCtrl.Size = new System.Drawing.Size(180, 55);
            this.retrievingWorklistCtrl.TabIndex = 39;
            this.retrievingWorklistCtrl.TabStop = false;
            this.retrievingWorklistCtrl.Tag = " ";
            this.retrievingWorklistCtrl.TitileText = "   Loading...";            
            // 
            // tsMyViewToolStrip
            // 
            this.tsMyViewToolStrip.AllowDrop = true;
            this.tsMyViewToolStrip.BackColor = System.Drawing.Color.Transparent;
            this.tsMyViewToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslCaption,
            this.toolStripSeparator1,
            this.tsbNextPage,
            this.tsbPreviousPage,
            this.tsSeparator2,
            this.tsbLoadPatientHistory,
            this.tsbClearFilters,
            this.tsbRevealFilters,
            this.toolStripButton1});
            this.tsMyViewToolStrip.Location = new System.Drawing.Point(0, 0);
            this.tsMyViewToolStrip.Name = "tsMyViewToolStrip";
            this.tsMyViewToolStrip.Size = new System.Drawing.Size(839, 25);
            this.tsMyViewToolStrip.TabIndex = 38;
            this.tsMyViewToolStrip.Text = "toolStrip1";
            this.tsMyViewToolStrip.MouseDown += new System.Windows.Forms.MouseEventHandler(this.toolStrip1_MouseDown);
            // 
            // tslCaption
            // 
            this.tslCaption.Font = new Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);           
            this.tslCaption.Name = "tslCaption";
            this.tslCaption.Size = new System.Drawing.Size(0, 22);
            this.tslCaption.Visible = false;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator1.Visible = false;
            // 
            // tsbNextPage
            // 
            this.tsbNextPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNextPage.Image = global::Velneto.LandeTor.UI.Properties.Resources.down;
            this.tsbNextPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbNextPage.Name = "tsbNextPage";
            this.tsbNextPage.Size = new System.Drawing.Size(23, 22);
            this.tsbNextPage.Text = "Next Page";
            this.tsbNextPage.ToolTipText = "Next Page";
            this.tsbNextPage.Visible = false;
            this.tsbNextPage.Click += new System.EventHandler(this.PagingWL_Navigation);
            // 
            // tsbPreviousPage
            // 
            this.tsbPreviousPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbPreviousPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPreviousPage.Image = global::Velneto.LandeTor.UI.Properties.Resources.up;
            this.tsbPreviousPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbPreviousPage.Name = "tsbPreviousPage";
            this.tsbPreviousPage.Size = new System.Drawing.Size(23, 22);
            this.tsbPreviousPage.Text = "Previous Page";
            this.tsbPreviousPage.Visible = false;
            this.tsbPreviousPage.Click += new System.EventHandler(this.PagingWL_Navigation);
            // 
            // tsSeparator2
            // 
            this.tsSeparator2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsSeparator2.Name = "tsSeparator2";
            this.tsSeparator2.Size = new System.Drawing.Size(6, 25);
            this.tsSeparator2.Visible = false;
            // 
            // tsbLoadPatientHistory
            // 
            this.tsbLoadPatientHistory.AccessibleName = "UI.WorkList.Refresh";
            this.tsbLoadPatientHistory.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbLoadPatientHistory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLoadPatientHistory.Image = global::Velneto.LandeTor.UI.Properties.Resources.invent_refresh;
            this.tsbLoadPatientHistory.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.tsbLoadPatientHistory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbLoadPatientHistory.Name = "tsbLoadPatientHistory";
            this.tsbLoadPatientHistory.Size = new System.Drawing.Size(23, 22);
            this.tsbLoadPatientHistory.Text = "Refresh";
            this.tsbLoadPatientHistory.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.tsbLoadPatientHistory.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.tsbLoadPatientHistory.Click += new System.EventHandler(this.tsbLoadPatientHistory_Click);
            // 
            // tsbClearFilters
            // 
            this.tsbClearFilters.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbClearFilters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbClearFilters.Image = global::Velneto.LandeTor.UI.Properties.Resources.NewClearFilter;
            this.tsbClearFilters.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClearFilters.Name = "tsbClearFilters";
            this.tsbClearFilters.Size = new System.Drawing.Size(23, 22);
            this.tsbClearFilters.Text = "Clear Filters";
            this.tsbClearFilters.Visible = false;
            this.tsbClearFilters.Click += new System.EventHandler(this.ClearAllFilters);
            // 
            // tsbRevealFilters
            // 
            this.tsbRevealFilters.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbRevealFilters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRevealFilters.Image = global::Velneto.LandeTor.UI.Properties.Resources.NewRevealFilter;
            this.tsbRevealFilters.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRevealFilters.Name = "tsbRevealFilters";
            this.tsbRevealFilters.Size = new System.Drawing.Size(23, 22);
            this.tsbRevealFilters.Visible = false;
            this.tsbRevealFilters.Click += new System.EventHandler(this.tsbRevealFilters_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "toolStripButton1";
            // 
            // pnl_NoResultsIndicator
            // 
            this.pnl_NoResultsIndicator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnl_NoResultsIndicator.Controls.Add(this.lbl_NoResultsIndicator);
            this.pnl_NoResultsIndicator.Location = new System.Drawing.Point(200, 210);
            this.pnl_NoResultsIndicator.Name = "pnl_NoResultsIndicator";
            this.pnl_NoResultsIndicator.Size = new System.Drawing.Size(449, 39);
            this.pnl_NoResultsIndicator.TabIndex = 36;
            this.pnl_NoResultsIndicator.Visible = false;
            // 
            // ultraGrid1
            // 
            this.ultraGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraGrid1.ContextMenuStrip = contextMenuStripNavBar;
            appearance166.BackColor = System.Drawing.SystemColors.Window;
            appearance166.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ultraGrid1.DisplayLayout.Appearance = appearance166;
            band0.RowLayoutStyle = Infragistics.Win.UltraWinGrid.RowLayoutStyle.ColumnLayout;
            this.ultraGrid1.DisplayLayout.BandsSerializer.Add(band0);
            this.ultraGrid1.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance167.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance167.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance167.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance167.BorderColor = System.Drawing.SystemColors.Window;
            this.ultraGrid1.DisplayLayout.GroupByBox.Appearance = appearance167;
            appearance168.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ultraGrid1.DisplayLayout.GroupByBox.BandLabelAppearance = appearance168;
            this.ultraGrid1.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance169.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance169.BackColor2 = System.Drawing.SystemColors.Control;
            appearance169.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance169.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ultraGrid1.DisplayLayout.GroupByBox.PromptAppearance = appearance169;
            this.ultraGrid1.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.ultraGrid1.DisplayLayout.MaxColScrollRegions = 2;
            this.ultraGrid1.DisplayLayout.MaxRowScrollRegions = 2;
            appearance170.BackColor = System.Drawing.SystemColors.Window;
            appearance170.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ultraGrid1.DisplayLayout.Override.ActiveCellAppearance = appearance170;
            appearance171.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ultraGrid1.DisplayLayout.Override.ActiveRowAppearance = appearance171;
            this.ultraGrid1.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.ultraGrid1.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ultraGrid1.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid1.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ultraGrid1.DisplayLayout.Override.AllowRowLayoutCellSizing = RowLayoutSizing.None;
            this.ultraGrid1.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ultraGrid1.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
            this.ultraGrid1.DisplayLayout.Override.AllowRowLayoutLabelSizing = RowLayoutSizing.Both;
            this.ultraGrid1.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.ultraGrid1.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance172.BackColor = System.Drawing.SystemColors.Window;
            this.ultraGrid1.DisplayLayout.Override.CardAreaAppearance = appearance172;
            appearance173.BorderColor = System.Drawing.Color.Silver;
            appearance173.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.ultraGrid1.DisplayLayout.Override.CellAppearance = appearance173;
            this.ultraGrid1.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ultraGrid1.DisplayLayout.Override.CellPadding = 0;
            this.ultraGrid1.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.HeadersOnly;
            appearance174.Image = global::Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
            this.ultraGrid1.DisplayLayout.Override.FilterClearButtonAppearance = appearance174;
            this.ultraGrid1.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.Row;
            this.ultraGrid1.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance175.BackColor = System.Drawing.SystemColors.Control;
            appearance175.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance175.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance175.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance175.BorderColor = System.Drawing.SystemColors.Window;
            this.ultraGrid1.DisplayLayout.Override.GroupByRowAppearance = appearance175;
            appearance176.TextHAlignAsString = "Left";
            this.ultraGrid1.DisplayLayout.Override.HeaderAppearance = appearance176;
            this.ultraGrid1.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ultraGrid1.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance177.BackColor = System.Drawing.SystemColors.Window;
            appearance177.BorderColor = System.Drawing.Color.Silver;
            this.ultraGrid1.DisplayLayout.Override.RowAppearance = appearance177;
            this.ultraGrid1.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.ultraGrid1.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid1.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            appearance178.BackColor = System.Drawing.Color.RoyalBlue;
            appearance178.BorderColor = System.Drawing.Color.Fuchsia;
            appearance178.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            appearance178.BorderColor3DBase = System.Drawing.Color.Fuchsia;
            appearance178.Cursor = Cursors.Hand;
            this.ultraGrid1.DisplayLayout.Override.SelectedRowAppearance = appearance178;
            this.ultraGrid1.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGrid1.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGrid1.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance27.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ultraGrid1.DisplayLayout.Override.TemplateAddRowAppearance = appearance27;
            this.ultraGrid1.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.ultraGrid1.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ultraGrid1.Location = new System.Drawing.Point(0, 22);
            this.ultraGrid1.Name = "ultraGrid1";
            this.ultraGrid1.Size = new System.Drawing.Size(839, 348);
            this.ultraGrid1.TabIndex = 37;
            this.ultraGrid1.Text = "ultraGrid1";
            this.ultraGrid1.UseWaitCursor = true;
            this.ultraGrid1.Visible = false;
            this.ultraGrid1.InitializeGroupByRow += new Infragistics.Win.UltraWinGrid.InitializeGroupByRowEventHandler(this.ultraGrid1_InitializeGroupByRow);
            this.ultraGrid1.CellDataError += new Infragistics.Win.UltraWinGrid.CellDataErrorEventHandler(this.ultraGrid1_CellDataError);
            this.ultraGrid1.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ultraGrid1_DoubleClickRow_1);
            this.ultraGrid1.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.ultraGrid1_AfterSortChange);
            this.ultraGrid1.AfterColPosChanged += new Infragistics.Win.UltraWinGrid.AfterColPosChangedEventHandler(this.ultraGrid1_AfterColPosChanged);
            this.ultraGrid1.AfterRowFilterChanged += new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(this.ultraGrid1_AfterRowFilterChanged);            
            this.ultraGrid1.BeforeColumnChooserDisplayed += new Infragistics.Win.UltraWinGrid.BeforeColumnChooserDisplayedEventHandler(this.ultraGrid1_BeforeColumnChooserDisplayed);
            this.ultraGrid1.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ultraGrid1_MouseEnterElement);
            this.ultraGrid1.BackColorChanged += new System.EventHandler(this.ultraGrid1_BackColorChanged);
            this.ultraGrid1.RightToLeftChanged += new System.EventHandler(this.ultraGrid1_RightToLeftChanged);
            this.ultraGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultraGrid1_KeyDown);
            this.ultraGrid1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ultraGrid1_KeyPress);
            this.ultraGrid1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ultraGrid1_MouseDown);
            this.ultraGrid1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ultraGrid1_MouseUp);
            // 
            // myViewsContextStripNewView
            // 
            this.myViewsContextStripNewView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.myViewsNewContextMenuItemAddMyView,
            this.systemDefaultToolStripMenuItem});
            this.myViewsContextStripNewView.Name = "contextMenuStrip1";
            this.myViewsContextStripNewView.Size = new System.Drawing.Size(154, 48);
            this.myViewsContextStripNewView.Text = "Reception";				
            this.myViewsContextStripNewView.Opened += new System.EventHandler(this.myViewsContextStripNewView_Opened);
            // 
            // myViewsNewContextMenuItemAddMyView
            // 
            this.myViewsNewContextMenuItemAddMyView.AccessibleName = "UI";
            this.myViewsNewContextMenuItemAddMyView.Name = "myViewsNewContextMenuItemAddMyView";
            this.myViewsNewContextMenuItemAddMyView.Size = new System.Drawing.Size(153, 22);
            this.myViewsNewContextMenuItemAddMyView.Text = "Add MyView...";
            this.myViewsNewContextMenuItemAddMyView.Click += new System.EventHandler(this.myViewsNewContextMenuItemAddMyView_Click);
            // 
            // systemDefaultToolStripMenuItem
            // 
            this.systemDefaultToolStripMenuItem.AccessibleName = "UI";
            this.systemDefaultToolStripMenuItem.Name = "systemDefaultToolStripMenuItem";
            this.systemDefaultToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.systemDefaultToolStripMenuItem.Text = "System Default";
            this.systemDefaultToolStripMenuItem.Click += new System.EventHandler(this.systemDefaultToolStripMenuItem_Click);
            // 
            // contextStripMyViews
            // 
            this.contextStripMyViews.AccessibleName = "UI.Misc.MyViews";
            this.contextStripMyViews.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuUpdateMyView,
            this.renameToolStripMenuItem,
            this.toolStripMenuItemSetDefaultMyView,
            this.toolStripMenuUnSetAsDefaultMyView,
            this.toolStripMenuDeleteMyView});
            this.contextStripMyViews.Name = "contextMenuStrip1";
            this.contextStripMyViews.Size = new System.Drawing.Size(163, 92);
            this.contextStripMyViews.Text = "Reception";						
            this.contextStripMyViews.Opened += new System.EventHandler(this.contextStripMyViews_Opened);
            // 
            // toolStripMenuUpdateMyView
            // 
            this.toolStripMenuUpdateMyView.AccessibleName = "UI.Misc.MyViews";
            this.toolStripMenuUpdateMyView.Name = "toolStripMenuUpdateMyView";
            this.toolStripMenuUpdateMyView.Size = new System.Drawing.Size(162, 22);
            this.toolStripMenuUpdateMyView.Text = "Save to this View";
            this.toolStripMenuUpdateMyView.Click += new System.EventHandler(this.toolStripMenuUpdateMyView_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.AccessibleName = "UI.Misc.MyViews";
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameMyViewToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSetDefaultMyView
            // 
            this.toolStripMenuItemSetDefaultMyView.AccessibleName = "UI.Misc.MyViews.SetAsDefault";
            this.toolStripMenuItemSetDefaultMyView.Name = "toolStripMenuItemSetDefaultMyView";
            this.toolStripMenuItemSetDefaultMyView.Size = new System.Drawing.Size(162, 22);
            this.toolStripMenuItemSetDefaultMyView.Text = "Set as Default";
            this.toolStripMenuItemSetDefaultMyView.Click += new System.EventHandler(this.toolStripMenuItemSetDefaultMyView_Click);
            // 
            // toolStripMenuDeleteMyView
            // 
            this.toolStripMenuDeleteMyView.AccessibleName = "UI.Misc.MyViews";
            this.toolStripMenuDeleteMyView.Name = "toolStripMenuDeleteMyView";
            this.toolStripMenuDeleteMyView.Size = new System.Drawing.Size(162, 22);
            this.toolStripMenuDeleteMyView.Text = "Delete";
            this.toolStripMenuDeleteMyView.Click += new System.EventHandler(this.toolStripMenuDeleteMyView_Click);
            // 
            // toolStripMenuUnSetAsDefaultMyView
            // 
            this.toolStripMenuUnSetAsDefaultMyView.AccessibleName = "UI.Misc.MyViews.SetAsDefault";
            this.toolStripMenuUnSetAsDefaultMyView.Name = "toolStripMenuUnSetAsDefaultMyView";
            this.toolStripMenuUnSetAsDefaultMyView.Size = new System.Drawing.Size(162, 22);
            this.toolStripMenuUnSetAsDefaultMyView.Text = "Unset default myView";
            this.toolStripMenuUnSetAsDefaultMyView.Click += new System.EventHandler(this.toolStripMenuUnSetAsDefaultMyView_Click);
            // 
            // contextMenuStripGridHeader
            // 
            this.contextMenuStripGridHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itmColumnPicker,
            this.itmGroupBy,
            this.removeSortToolStripMenuItem,
            this.itmPrint,
            this.exportToExcelToolStripMenuItem});
            this.contextMenuStripGridHeader.Name = "contextMenuStrip2";
            this.contextMenuStripGridHeader.Size = new System.Drawing.Size(163, 136);
            this.contextMenuStripGridHeader.Opened += new System.EventHandler(this.contextMenuStripGridHeader_Opened);
            // 
            // itmColumnPicker
            // 
            this.itmColumnPicker.AccessibleName = "UI";
            this.itmColumnPicker.Name = "itmColumnPicker";
            this.itmColumnPicker.Size = new System.Drawing.Size(162, 22);
            this.itmColumnPicker.Text = "Column Selector";
            this.itmColumnPicker.Click += new System.EventHandler(this.itmColumnPicker_Click);
            // 
            // itmGroupBy
            // 
            this.itmGroupBy.AccessibleName = "UI";
            this.itmGroupBy.Name = "itmGroupBy";
            this.itmGroupBy.Size = new System.Drawing.Size(162, 22);
            this.itmGroupBy.Text = "Group by";
            this.itmGroupBy.Click += new System.EventHandler(this.itmGroupBy_Click);
            // 
            // removeSortToolStripMenuItem
            // 
            this.removeSortToolStripMenuItem.Name = "removeSortToolStripMenuItem";
            this.removeSortToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.removeSortToolStripMenuItem.Text = "Remove sort";
            this.removeSortToolStripMenuItem.Click += new System.EventHandler(this.removeSortToolStripMenuItem_Click);
            // 
            // itmPrint
            // 
            this.itmPrint.AccessibleName = "UI.Misc.WLPrint";
            this.itmPrint.Name = "itmPrint";
            this.itmPrint.Size = new System.Drawing.Size(162, 22);
            this.itmPrint.Text = "Print WL";
            this.itmPrint.Click += new System.EventHandler(this.itmPrint_Click);
            // 
            // exportToExcelToolStripMenuItem
            // 
            this.exportToExcelToolStripMenuItem.AccessibleName = "UI.Misc.WLExport";
            this.exportToExcelToolStripMenuItem.Name = "exportToExcelToolStripMenuItem";
            this.exportToExcelToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.exportToExcelToolStripMenuItem.Text = "Export to Excel";
            this.exportToExcelToolStripMenuItem.Click += new System.EventHandler(this.exportToExcelToolStripMenuItem_Click);
            // 
            // contextMenuFilterRow
            // 
            this.contextMenuFilterRow.AccessibleName = "UI.WorkList.Filters.CustomFilters";
            this.contextMenuFilterRow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearAllFiltersToolStripMenuItem,
            this.customFilterToolStripMenuItem,
            this.remmoveCustomFilterToolStripMenuItem});
            this.contextMenuFilterRow.Name = "contextMenuFilterRow";
            this.contextMenuFilterRow.Size = new System.Drawing.Size(192, 70);
            this.contextMenuFilterRow.Opened += new System.EventHandler(this.contextMenuFilterRow_Opened);
            // 
            // clearAllFiltersToolStripMenuItem
            // 
            this.clearAllFiltersToolStripMenuItem.AccessibleName = "UI";
            this.clearAllFiltersToolStripMenuItem.Name = "clearAllFiltersToolStripMenuItem";
            this.clearAllFiltersToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.clearAllFiltersToolStripMenuItem.Text = "Clear All Filters";
            this.clearAllFiltersToolStripMenuItem.Click += new System.EventHandler(this.ClearAllFilters);
            // 
            // customFilterToolStripMenuItem
            // 
            this.customFilterToolStripMenuItem.AccessibleName = "UI.WorkLists.Filters.CustomFilters";
            this.customFilterToolStripMenuItem.Name = "customFilterToolStripMenuItem";
            this.customFilterToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.customFilterToolStripMenuItem.Text = "Edit Custom Filter";
            this.customFilterToolStripMenuItem.Click += new System.EventHandler(this.customFilterToolStripMenuItem_Click);
            // 
            // remmoveCustomFilterToolStripMenuItem
            // 
            this.remmoveCustomFilterToolStripMenuItem.AccessibleName = "UI.WorkLists.Filters.CustomFilters";
            this.remmoveCustomFilterToolStripMenuItem.Name = "remmoveCustomFilterToolStripMenuItem";
            this.remmoveCustomFilterToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.remmoveCustomFilterToolStripMenuItem.Text = "Remove Custom Filter";
            this.remmoveCustomFilterToolStripMenuItem.Click += new System.EventHandler(this.remmoveCustomFilterToolStripMenuItem_Click);
            // 
            // contextMenuStripGroupViews
            // 
            this.contextMenuStripGroupViews.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.contextMenuStripGroupViews.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuUpdateGroupView,
            this.renameGroupViewToolStripMenuItem,
            this.deleteFromGroupToolStripMenuItem,
            this.setAsGroupDefaultToolStripMenuItem,
            this.removeFromMenuToolStripMenuItem,
            this.alwaysShowToolStripMenuItem});
            this.contextMenuStripGroupViews.Name = "contextMenuStrip1";
            this.contextMenuStripGroupViews.Size = new System.Drawing.Size(183, 136);
            this.contextMenuStripGroupViews.Text = "Reception";			
            this.contextMenuStripGroupViews.Opened += new System.EventHandler(this.contextMenuStripGroupViews_Opened);
            // 
            // toolStripMenuUpdateGroupView
            // 
            this.toolStripMenuUpdateGroupView.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.toolStripMenuUpdateGroupView.Name = "toolStripMenuUpdateGroupView";
            this.toolStripMenuUpdateGroupView.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuUpdateGroupView.Text = "Save to this View";
            this.toolStripMenuUpdateGroupView.Click += new System.EventHandler(this.toolStripMenuUpdateGroupView_Click);
            // 
            // renameGroupViewToolStripMenuItem
            // 
            this.renameGroupViewToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.renameGroupViewToolStripMenuItem.Name = "renameGroupViewToolStripMenuItem";
            this.renameGroupViewToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.renameGroupViewToolStripMenuItem.Text = "Rename";
            this.renameGroupViewToolStripMenuItem.Click += new System.EventHandler(this.renameGroupViewToolStripMenuItem_Click);
            // 
            // deleteFromGroupToolStripMenuItem
            // 
            this.deleteFromGroupToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.deleteFromGroupToolStripMenuItem.Name = "deleteFromGroupToolStripMenuItem";
            this.deleteFromGroupToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.deleteFromGroupToolStripMenuItem.Text = "Delete from Group";
            this.deleteFromGroupToolStripMenuItem.Click += new System.EventHandler(this.deleteFromGroupToolStripMenuItem_Click);
            // 
            // setAsGroupDefaultToolStripMenuItem
            // 
            this.setAsGroupDefaultToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.setAsGroupDefaultToolStripMenuItem.Name = "setAsGroupDefaultToolStripMenuItem";
            this.setAsGroupDefaultToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.setAsGroupDefaultToolStripMenuItem.Text = "Set as Group Default";
            this.setAsGroupDefaultToolStripMenuItem.Click += new System.EventHandler(this.setAsGroupDefaultToolStripMenuItem_Click);
            // 
            // removeFromMenuToolStripMenuItem
            // 
            this.removeFromMenuToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.removeFromMenuToolStripMenuItem.Name = "removeFromMenuToolStripMenuItem";
            this.removeFromMenuToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.removeFromMenuToolStripMenuItem.Text = "Do not Always Show";
            this.removeFromMenuToolStripMenuItem.Click += new System.EventHandler(this.removeFromMenuToolStripMenuItem_Click);
            // 
            // alwaysShowToolStripMenuItem
            // 
            this.alwaysShowToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            this.alwaysShowToolStripMenuItem.Name = "alwaysShowToolStripMenuItem";
            this.alwaysShowToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.alwaysShowToolStripMenuItem.Text = "Always Show";
            this.alwaysShowToolStripMenuItem.Click += new System.EventHandler(this.alwaysShowToolStripMenuItem_Click);
            // 
            // BaseWorkListControl
            // 
            this.AccessibleName = "UI.WorkList.Open";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.splitContainer1);
            this.Name = "BaseWorkListControl";
            this.Size = new System.Drawing.Size(839, 455);
            this.Load += new System.EventHandler(this.WorkListViewControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.WorklistBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uegbPatientSummary)).EndInit();
            this.uegbPatientSummary.ResumeLayout(false);
            this.ultraExpandableGroupBoxPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientSummary)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.pnl_WLExceedsMaxRows.ResumeLayout(false);
            this.pnl_WLExceedsMaxRows.PerformLayout();
            this.pnlRetrievingWorklist.ResumeLayout(false);
            this.tsMyViewToolStrip.ResumeLayout(false);
            this.tsMyViewToolStrip.PerformLayout();
            this.pnl_NoResultsIndicator.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).EndInit();
            this.myViewsContextStripNewView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.contextStripMyViews.ResumeLayout(false);
            this.contextMenuStripGridHeader.ResumeLayout(false);
            this.contextMenuFilterRow.ResumeLayout(false);
            this.contextMenuStripGroupViews.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
