namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    partial class ContextAwareEditBatchMammoSched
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareEditBatchMammoSched));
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
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance43 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
            this.splitWindowControls = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ultraGroupPatientsAvailable = new Infragistics.Win.Misc.UltraGroupBox();
            this.ugPatientsAvailable = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraGroupPatientsInBatch = new Infragistics.Win.Misc.UltraGroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ugPatientsInBatch = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.removeOnePatientFromBatch = new System.Windows.Forms.Button();
            this.removeAllPatientsFromBatch = new System.Windows.Forms.Button();
            this.addOnePatientToBatch = new System.Windows.Forms.Button();
            this.addAllPatientsToBatch = new System.Windows.Forms.Button();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnRemovePatient = new System.Windows.Forms.Button();
            this.nudNumOfPatients = new System.Windows.Forms.NumericUpDown();
            this.btnSelectFirstX = new System.Windows.Forms.Button();
            this.btnSchedule = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnPrintLetters = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.ultraGroupMammoGroup = new Infragistics.Win.Misc.UltraGroupBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.ugGroups = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnNewGroup = new System.Windows.Forms.Button();
            this.btnDeleteGroup = new System.Windows.Forms.Button();
            this.ultraGroupMammoBatch = new Infragistics.Win.Misc.UltraGroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.ugBatches = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraBatchActions = new Infragistics.Win.Misc.UltraGroupBox();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitWindowControls)).BeginInit();
            this.splitWindowControls.Panel1.SuspendLayout();
            this.splitWindowControls.Panel2.SuspendLayout();
            this.splitWindowControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupPatientsAvailable)).BeginInit();
            this.ultraGroupPatientsAvailable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugPatientsAvailable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupPatientsInBatch)).BeginInit();
            this.ultraGroupPatientsInBatch.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugPatientsInBatch)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumOfPatients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupMammoGroup)).BeginInit();
            this.ultraGroupMammoGroup.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).BeginInit();
            this.ultraGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupMammoBatch)).BeginInit();
            this.ultraGroupMammoBatch.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugBatches)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraBatchActions)).BeginInit();
            this.ultraBatchActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 523);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(749, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(749, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(749, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 523);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 523);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(749, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(749, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(749, 95);
            // 
            // splitWindowControls
            // 
            this.splitWindowControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitWindowControls.Location = new System.Drawing.Point(0, 0);
            this.splitWindowControls.Name = "splitWindowControls";
            this.splitWindowControls.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitWindowControls.Panel1
            // 
            this.splitWindowControls.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitWindowControls.Panel2
            // 
            this.splitWindowControls.Panel2.Controls.Add(this.btnRemovePatient);
            this.splitWindowControls.Panel2.Controls.Add(this.nudNumOfPatients);
            this.splitWindowControls.Panel2.Controls.Add(this.btnSelectFirstX);
            this.splitWindowControls.Panel2.Controls.Add(this.btnSchedule);
            this.splitWindowControls.Panel2.Controls.Add(this.btnClose);
            this.splitWindowControls.Size = new System.Drawing.Size(749, 273);
            this.splitWindowControls.SplitterDistance = 244;
            this.splitWindowControls.TabIndex = 4;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ultraGroupPatientsAvailable);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ultraGroupPatientsInBatch);
            this.splitContainer1.Size = new System.Drawing.Size(749, 244);
            this.splitContainer1.SplitterDistance = 364;
            this.splitContainer1.TabIndex = 0;
            // 
            // ultraGroupPatientsAvailable
            // 
            this.ultraGroupPatientsAvailable.AccessibleName = "JustTranslate";
            this.ultraGroupPatientsAvailable.Controls.Add(this.ugPatientsAvailable);
            this.ultraGroupPatientsAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupPatientsAvailable.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupPatientsAvailable.Name = "ultraGroupPatientsAvailable";
            this.ultraGroupPatientsAvailable.Size = new System.Drawing.Size(364, 244);
            this.ultraGroupPatientsAvailable.TabIndex = 1;
            this.ultraGroupPatientsAvailable.Text = "Patients Available";
            // 
            // ugPatientsAvailable
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugPatientsAvailable.DisplayLayout.Appearance = appearance1;
            this.ugPatientsAvailable.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugPatientsAvailable.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatientsAvailable.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatientsAvailable.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugPatientsAvailable.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatientsAvailable.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugPatientsAvailable.DisplayLayout.MaxColScrollRegions = 1;
            this.ugPatientsAvailable.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugPatientsAvailable.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugPatientsAvailable.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugPatientsAvailable.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugPatientsAvailable.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugPatientsAvailable.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugPatientsAvailable.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugPatientsAvailable.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugPatientsAvailable.DisplayLayout.Override.CellPadding = 0;
            this.ugPatientsAvailable.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatientsAvailable.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugPatientsAvailable.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugPatientsAvailable.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugPatientsAvailable.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugPatientsAvailable.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugPatientsAvailable.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugPatientsAvailable.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugPatientsAvailable.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugPatientsAvailable.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugPatientsAvailable.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ugPatientsAvailable.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugPatientsAvailable.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugPatientsAvailable.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugPatientsAvailable.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugPatientsAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugPatientsAvailable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugPatientsAvailable.Location = new System.Drawing.Point(3, 16);
            this.ugPatientsAvailable.Name = "ugPatientsAvailable";
            this.ugPatientsAvailable.Size = new System.Drawing.Size(358, 225);
            this.ugPatientsAvailable.TabIndex = 0;
            this.ugPatientsAvailable.Text = "ultraGrid1";
            this.ugPatientsAvailable.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.UgPatientsAvailableAfterSelectChange);
            // 
            // ultraGroupPatientsInBatch
            // 
            this.ultraGroupPatientsInBatch.AccessibleName = "JustTranslate";
            this.ultraGroupPatientsInBatch.Controls.Add(this.panel2);
            this.ultraGroupPatientsInBatch.Controls.Add(this.panel1);
            this.ultraGroupPatientsInBatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupPatientsInBatch.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupPatientsInBatch.Name = "ultraGroupPatientsInBatch";
            this.ultraGroupPatientsInBatch.Size = new System.Drawing.Size(381, 244);
            this.ultraGroupPatientsInBatch.TabIndex = 0;
            this.ultraGroupPatientsInBatch.Text = "Patients in Batch";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ugPatientsInBatch);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(37, 16);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(341, 225);
            this.panel2.TabIndex = 7;
            // 
            // ugPatientsInBatch
            // 
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugPatientsInBatch.DisplayLayout.Appearance = appearance13;
            this.ugPatientsInBatch.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugPatientsInBatch.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatientsInBatch.DisplayLayout.GroupByBox.Appearance = appearance14;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatientsInBatch.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
            this.ugPatientsInBatch.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance16.BackColor2 = System.Drawing.SystemColors.Control;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatientsInBatch.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
            this.ugPatientsInBatch.DisplayLayout.MaxColScrollRegions = 1;
            this.ugPatientsInBatch.DisplayLayout.MaxRowScrollRegions = 1;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugPatientsInBatch.DisplayLayout.Override.ActiveCellAppearance = appearance17;
            appearance18.BackColor = System.Drawing.SystemColors.Highlight;
            appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugPatientsInBatch.DisplayLayout.Override.ActiveRowAppearance = appearance18;
            this.ugPatientsInBatch.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugPatientsInBatch.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            this.ugPatientsInBatch.DisplayLayout.Override.CardAreaAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugPatientsInBatch.DisplayLayout.Override.CellAppearance = appearance20;
            this.ugPatientsInBatch.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugPatientsInBatch.DisplayLayout.Override.CellPadding = 0;
            this.ugPatientsInBatch.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance21.BackColor = System.Drawing.SystemColors.Control;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatientsInBatch.DisplayLayout.Override.GroupByRowAppearance = appearance21;
            appearance22.TextHAlignAsString = "Left";
            this.ugPatientsInBatch.DisplayLayout.Override.HeaderAppearance = appearance22;
            this.ugPatientsInBatch.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugPatientsInBatch.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.Color.Silver;
            this.ugPatientsInBatch.DisplayLayout.Override.RowAppearance = appearance23;
            this.ugPatientsInBatch.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugPatientsInBatch.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugPatientsInBatch.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugPatientsInBatch.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugPatientsInBatch.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ugPatientsInBatch.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugPatientsInBatch.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.ugPatientsInBatch.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugPatientsInBatch.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugPatientsInBatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugPatientsInBatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugPatientsInBatch.Location = new System.Drawing.Point(0, 0);
            this.ugPatientsInBatch.Name = "ugPatientsInBatch";
            this.ugPatientsInBatch.Size = new System.Drawing.Size(341, 225);
            this.ugPatientsInBatch.TabIndex = 0;
            this.ugPatientsInBatch.Text = "ultraGrid1";
            this.ugPatientsInBatch.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ugPatientsInBatch_AfterRowInsert);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.removeOnePatientFromBatch);
            this.panel1.Controls.Add(this.removeAllPatientsFromBatch);
            this.panel1.Controls.Add(this.addOnePatientToBatch);
            this.panel1.Controls.Add(this.addAllPatientsToBatch);
            this.panel1.Controls.Add(this.ultraGroupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(34, 225);
            this.panel1.TabIndex = 6;
            // 
            // removeOnePatientFromBatch
            // 
            this.removeOnePatientFromBatch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.removeOnePatientFromBatch.Location = new System.Drawing.Point(2, 137);
            this.removeOnePatientFromBatch.Name = "removeOnePatientFromBatch";
            this.removeOnePatientFromBatch.Size = new System.Drawing.Size(30, 23);
            this.removeOnePatientFromBatch.TabIndex = 4;
            this.removeOnePatientFromBatch.Text = "<";
            this.removeOnePatientFromBatch.UseVisualStyleBackColor = true;
            this.removeOnePatientFromBatch.Click += new System.EventHandler(this.RemoveOnePatientFromBatchClick);
            // 
            // removeAllPatientsFromBatch
            // 
            this.removeAllPatientsFromBatch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.removeAllPatientsFromBatch.Location = new System.Drawing.Point(2, 166);
            this.removeAllPatientsFromBatch.Name = "removeAllPatientsFromBatch";
            this.removeAllPatientsFromBatch.Size = new System.Drawing.Size(30, 23);
            this.removeAllPatientsFromBatch.TabIndex = 5;
            this.removeAllPatientsFromBatch.Text = "<<";
            this.removeAllPatientsFromBatch.UseVisualStyleBackColor = true;
            this.removeAllPatientsFromBatch.Click += new System.EventHandler(this.RemoveAllPatientsFromBatchClick);
            // 
            // addOnePatientToBatch
            // 
            this.addOnePatientToBatch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.addOnePatientToBatch.Location = new System.Drawing.Point(2, 34);
            this.addOnePatientToBatch.Name = "addOnePatientToBatch";
            this.addOnePatientToBatch.Size = new System.Drawing.Size(30, 23);
            this.addOnePatientToBatch.TabIndex = 3;
            this.addOnePatientToBatch.Text = ">";
            this.addOnePatientToBatch.UseVisualStyleBackColor = true;
            this.addOnePatientToBatch.Click += new System.EventHandler(this.AddOnePatientToBatchClick);
            // 
            // addAllPatientsToBatch
            // 
            this.addAllPatientsToBatch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.addAllPatientsToBatch.Location = new System.Drawing.Point(2, 5);
            this.addAllPatientsToBatch.Name = "addAllPatientsToBatch";
            this.addAllPatientsToBatch.Size = new System.Drawing.Size(30, 23);
            this.addAllPatientsToBatch.TabIndex = 2;
            this.addAllPatientsToBatch.Text = ">>";
            this.addAllPatientsToBatch.UseVisualStyleBackColor = true;
            this.addAllPatientsToBatch.Click += new System.EventHandler(this.AddAllPatientsToBatchClick);
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupBox1.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(34, 225);
            this.ultraGroupBox1.TabIndex = 6;
            // 
            // btnRemovePatient
            // 
            this.btnRemovePatient.AccessibleName = "JustTranslate";
            this.btnRemovePatient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemovePatient.Enabled = false;
            this.btnRemovePatient.Location = new System.Drawing.Point(3, 0);
            this.btnRemovePatient.Name = "btnRemovePatient";
            this.btnRemovePatient.Size = new System.Drawing.Size(160, 23);
            this.btnRemovePatient.TabIndex = 19;
            this.btnRemovePatient.Text = "Remove Patient From Group";
            this.btnRemovePatient.UseVisualStyleBackColor = true;
            this.btnRemovePatient.Click += new System.EventHandler(this.btnRemovePatient_Click);
            // 
            // nudNumOfPatients
            // 
            this.nudNumOfPatients.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nudNumOfPatients.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudNumOfPatients.Location = new System.Drawing.Point(303, 1);
            this.nudNumOfPatients.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.nudNumOfPatients.Name = "nudNumOfPatients";
            this.nudNumOfPatients.Size = new System.Drawing.Size(54, 20);
            this.nudNumOfPatients.TabIndex = 18;
            this.nudNumOfPatients.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // btnSelectFirstX
            // 
            this.btnSelectFirstX.AccessibleName = "JustTranslate";
            this.btnSelectFirstX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelectFirstX.Enabled = false;
            this.btnSelectFirstX.Location = new System.Drawing.Point(174, 0);
            this.btnSelectFirstX.Name = "btnSelectFirstX";
            this.btnSelectFirstX.Size = new System.Drawing.Size(124, 23);
            this.btnSelectFirstX.TabIndex = 17;
            this.btnSelectFirstX.Text = "Move First X Patients";
            this.btnSelectFirstX.UseVisualStyleBackColor = true;
            this.btnSelectFirstX.Click += new System.EventHandler(this.btnSelectFirstX_Click);
            // 
            // btnSchedule
            // 
            this.btnSchedule.AccessibleName = "UI.BatchScheduling.ScheduleGroup.Buttons.Schedule";
            this.btnSchedule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSchedule.Enabled = false;
            this.btnSchedule.Location = new System.Drawing.Point(586, -1);
            this.btnSchedule.Name = "btnSchedule";
            this.btnSchedule.Size = new System.Drawing.Size(75, 23);
            this.btnSchedule.TabIndex = 1;
            this.btnSchedule.Text = "Schedule";
            this.btnSchedule.UseVisualStyleBackColor = true;
            this.btnSchedule.Click += new System.EventHandler(this.btnSchedule_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "JustTranslate";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(667, -1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 16;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // btnPrintLetters
            // 
            this.btnPrintLetters.AccessibleName = "UI.BatchScheduling.ScheduleGroup.Buttons.Print";
            this.btnPrintLetters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrintLetters.Enabled = false;
            this.btnPrintLetters.Location = new System.Drawing.Point(285, 3);
            this.btnPrintLetters.Name = "btnPrintLetters";
            this.btnPrintLetters.Size = new System.Drawing.Size(85, 23);
            this.btnPrintLetters.TabIndex = 3;
            this.btnPrintLetters.Text = "Print Letters";
            this.btnPrintLetters.UseVisualStyleBackColor = true;
            this.btnPrintLetters.Click += new System.EventHandler(this.BtnPrintLettersClick);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 100);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitWindowControls);
            this.splitContainer2.Size = new System.Drawing.Size(749, 423);
            this.splitContainer2.SplitterDistance = 146;
            this.splitContainer2.TabIndex = 5;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.ultraGroupMammoGroup);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.ultraGroupMammoBatch);
            this.splitContainer3.Size = new System.Drawing.Size(749, 146);
            this.splitContainer3.SplitterDistance = 365;
            this.splitContainer3.TabIndex = 6;
            // 
            // ultraGroupMammoGroup
            // 
            this.ultraGroupMammoGroup.AccessibleName = "JustTranslate";
            this.ultraGroupMammoGroup.Controls.Add(this.panel5);
            this.ultraGroupMammoGroup.Controls.Add(this.ultraGroupBox2);
            this.ultraGroupMammoGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupMammoGroup.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupMammoGroup.Name = "ultraGroupMammoGroup";
            this.ultraGroupMammoGroup.Size = new System.Drawing.Size(365, 146);
            this.ultraGroupMammoGroup.TabIndex = 0;
            this.ultraGroupMammoGroup.Text = "Group";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.ugGroups);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(3, 16);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(359, 98);
            this.panel5.TabIndex = 6;
            // 
            // ugGroups
            // 
            appearance25.BackColor = System.Drawing.SystemColors.Window;
            appearance25.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugGroups.DisplayLayout.Appearance = appearance25;
            this.ugGroups.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugGroups.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance26.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance26.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance26.BorderColor = System.Drawing.SystemColors.Window;
            this.ugGroups.DisplayLayout.GroupByBox.Appearance = appearance26;
            appearance27.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugGroups.DisplayLayout.GroupByBox.BandLabelAppearance = appearance27;
            this.ugGroups.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance28.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance28.BackColor2 = System.Drawing.SystemColors.Control;
            appearance28.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance28.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugGroups.DisplayLayout.GroupByBox.PromptAppearance = appearance28;
            this.ugGroups.DisplayLayout.MaxColScrollRegions = 1;
            this.ugGroups.DisplayLayout.MaxRowScrollRegions = 1;
            appearance29.BackColor = System.Drawing.SystemColors.Window;
            appearance29.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugGroups.DisplayLayout.Override.ActiveCellAppearance = appearance29;
            appearance30.BackColor = System.Drawing.SystemColors.Highlight;
            appearance30.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugGroups.DisplayLayout.Override.ActiveRowAppearance = appearance30;
            this.ugGroups.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugGroups.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance31.BackColor = System.Drawing.SystemColors.Window;
            this.ugGroups.DisplayLayout.Override.CardAreaAppearance = appearance31;
            appearance32.BorderColor = System.Drawing.Color.Silver;
            appearance32.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugGroups.DisplayLayout.Override.CellAppearance = appearance32;
            this.ugGroups.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugGroups.DisplayLayout.Override.CellPadding = 0;
            this.ugGroups.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance33.BackColor = System.Drawing.SystemColors.Control;
            appearance33.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance33.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance33.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance33.BorderColor = System.Drawing.SystemColors.Window;
            this.ugGroups.DisplayLayout.Override.GroupByRowAppearance = appearance33;
            appearance34.TextHAlignAsString = "Left";
            this.ugGroups.DisplayLayout.Override.HeaderAppearance = appearance34;
            this.ugGroups.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugGroups.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance35.BackColor = System.Drawing.SystemColors.Window;
            appearance35.BorderColor = System.Drawing.Color.Silver;
            this.ugGroups.DisplayLayout.Override.RowAppearance = appearance35;
            this.ugGroups.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugGroups.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugGroups.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugGroups.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugGroups.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugGroups.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance36.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugGroups.DisplayLayout.Override.TemplateAddRowAppearance = appearance36;
            this.ugGroups.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugGroups.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugGroups.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugGroups.Location = new System.Drawing.Point(0, 0);
            this.ugGroups.Name = "ugGroups";
            this.ugGroups.Size = new System.Drawing.Size(359, 98);
            this.ugGroups.TabIndex = 1;
            this.ugGroups.Text = "ultraGrid1";
            this.ugGroups.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.UgGroupsAfterSelectChange);
            // 
            // ultraGroupBox2
            // 
            this.ultraGroupBox2.Controls.Add(this.btnNewGroup);
            this.ultraGroupBox2.Controls.Add(this.btnDeleteGroup);
            this.ultraGroupBox2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ultraGroupBox2.Location = new System.Drawing.Point(3, 114);
            this.ultraGroupBox2.Name = "ultraGroupBox2";
            this.ultraGroupBox2.Size = new System.Drawing.Size(359, 29);
            this.ultraGroupBox2.TabIndex = 5;
            // 
            // btnNewGroup
            // 
            this.btnNewGroup.AccessibleName = "JustTranslate";
            this.btnNewGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNewGroup.Location = new System.Drawing.Point(90, 3);
            this.btnNewGroup.Name = "btnNewGroup";
            this.btnNewGroup.Size = new System.Drawing.Size(75, 23);
            this.btnNewGroup.TabIndex = 4;
            this.btnNewGroup.Text = "New";
            this.btnNewGroup.UseVisualStyleBackColor = true;
            this.btnNewGroup.Click += new System.EventHandler(this.btnNewGroup_Click);
            // 
            // btnDeleteGroup
            // 
            this.btnDeleteGroup.AccessibleName = "UI.BatchScheduling.ScheduleGroup.Buttons.Delete";
            this.btnDeleteGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteGroup.Enabled = false;
            this.btnDeleteGroup.Location = new System.Drawing.Point(9, 3);
            this.btnDeleteGroup.Name = "btnDeleteGroup";
            this.btnDeleteGroup.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteGroup.TabIndex = 3;
            this.btnDeleteGroup.Text = "Delete";
            this.btnDeleteGroup.UseVisualStyleBackColor = true;
            this.btnDeleteGroup.Click += new System.EventHandler(this.btnDeleteGroup_Click);
            // 
            // ultraGroupMammoBatch
            // 
            this.ultraGroupMammoBatch.AccessibleName = "JustTranslate";
            this.ultraGroupMammoBatch.Controls.Add(this.panel3);
            this.ultraGroupMammoBatch.Controls.Add(this.ultraBatchActions);
            this.ultraGroupMammoBatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupMammoBatch.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupMammoBatch.Name = "ultraGroupMammoBatch";
            this.ultraGroupMammoBatch.Size = new System.Drawing.Size(380, 146);
            this.ultraGroupMammoBatch.TabIndex = 0;
            this.ultraGroupMammoBatch.Text = "Batch";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.ugBatches);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 16);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(374, 98);
            this.panel3.TabIndex = 5;
            // 
            // ugBatches
            // 
            appearance37.BackColor = System.Drawing.SystemColors.Window;
            appearance37.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugBatches.DisplayLayout.Appearance = appearance37;
            this.ugBatches.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugBatches.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance38.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance38.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance38.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance38.BorderColor = System.Drawing.SystemColors.Window;
            this.ugBatches.DisplayLayout.GroupByBox.Appearance = appearance38;
            appearance39.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugBatches.DisplayLayout.GroupByBox.BandLabelAppearance = appearance39;
            this.ugBatches.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance40.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance40.BackColor2 = System.Drawing.SystemColors.Control;
            appearance40.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance40.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugBatches.DisplayLayout.GroupByBox.PromptAppearance = appearance40;
            this.ugBatches.DisplayLayout.MaxColScrollRegions = 1;
            this.ugBatches.DisplayLayout.MaxRowScrollRegions = 1;
            appearance41.BackColor = System.Drawing.SystemColors.Window;
            appearance41.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugBatches.DisplayLayout.Override.ActiveCellAppearance = appearance41;
            appearance42.BackColor = System.Drawing.SystemColors.Highlight;
            appearance42.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugBatches.DisplayLayout.Override.ActiveRowAppearance = appearance42;
            this.ugBatches.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugBatches.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance43.BackColor = System.Drawing.SystemColors.Window;
            this.ugBatches.DisplayLayout.Override.CardAreaAppearance = appearance43;
            appearance44.BorderColor = System.Drawing.Color.Silver;
            appearance44.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugBatches.DisplayLayout.Override.CellAppearance = appearance44;
            this.ugBatches.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugBatches.DisplayLayout.Override.CellPadding = 0;
            this.ugBatches.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance45.BackColor = System.Drawing.SystemColors.Control;
            appearance45.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance45.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance45.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance45.BorderColor = System.Drawing.SystemColors.Window;
            this.ugBatches.DisplayLayout.Override.GroupByRowAppearance = appearance45;
            appearance46.TextHAlignAsString = "Left";
            this.ugBatches.DisplayLayout.Override.HeaderAppearance = appearance46;
            this.ugBatches.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugBatches.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance47.BackColor = System.Drawing.SystemColors.Window;
            appearance47.BorderColor = System.Drawing.Color.Silver;
            this.ugBatches.DisplayLayout.Override.RowAppearance = appearance47;
            this.ugBatches.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugBatches.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugBatches.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugBatches.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugBatches.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugBatches.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance48.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugBatches.DisplayLayout.Override.TemplateAddRowAppearance = appearance48;
            this.ugBatches.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugBatches.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugBatches.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugBatches.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugBatches.Location = new System.Drawing.Point(0, 0);
            this.ugBatches.Name = "ugBatches";
            this.ugBatches.Size = new System.Drawing.Size(374, 98);
            this.ugBatches.TabIndex = 0;
            this.ugBatches.Text = "ultraGrid1";
            this.ugBatches.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.UgBatchesAfterSelectChange);
            // 
            // ultraBatchActions
            // 
            this.ultraBatchActions.Controls.Add(this.btnPrintLetters);
            this.ultraBatchActions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ultraBatchActions.Location = new System.Drawing.Point(3, 114);
            this.ultraBatchActions.Name = "ultraBatchActions";
            this.ultraBatchActions.Size = new System.Drawing.Size(374, 29);
            this.ultraBatchActions.TabIndex = 4;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // ContextAwareEditBatchMammoSched
            // 
            this.AccessibleName = "UI.BatchScheduling.ScheduleGroup.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(749, 523);
            this.Controls.Add(this.splitContainer2);
            this.Name = "ContextAwareEditBatchMammoSched";
            this.Text = "ContextAwareEditBatchMammoSched";
            this.WebServiceMethod = "getSiteMammoScreeningGroupSchema";
            this.Activated += new System.EventHandler(this.ContextAwareEditBatchMammoSched_Activated);
            this.Deactivate += new System.EventHandler(this.ContextAwareEditBatchMammoSched_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ContextAwareEditBatchMammoSched_FormClosed);
            this.Load += new System.EventHandler(this.ContextAwareEditBatchMammoSchedLoad);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ContextAwareEditBatchMammoSchedLayout);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.splitContainer2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.splitWindowControls.Panel1.ResumeLayout(false);
            this.splitWindowControls.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitWindowControls)).EndInit();
            this.splitWindowControls.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupPatientsAvailable)).EndInit();
            this.ultraGroupPatientsAvailable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugPatientsAvailable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupPatientsInBatch)).EndInit();
            this.ultraGroupPatientsInBatch.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugPatientsInBatch)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumOfPatients)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupMammoGroup)).EndInit();
            this.ultraGroupMammoGroup.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugGroups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).EndInit();
            this.ultraGroupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupMammoBatch)).EndInit();
            this.ultraGroupMammoBatch.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugBatches)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraBatchActions)).EndInit();
            this.ultraBatchActions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitWindowControls;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugPatientsInBatch;
        private System.Windows.Forms.Button btnSchedule;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugGroups;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugBatches;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupMammoGroup;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupMammoBatch;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupPatientsInBatch;
        private System.Windows.Forms.Button btnPrintLetters;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupPatientsAvailable;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugPatientsAvailable;
        private System.Windows.Forms.Button removeAllPatientsFromBatch;
        private System.Windows.Forms.Button removeOnePatientFromBatch;
        private System.Windows.Forms.Button addOnePatientToBatch;
        private System.Windows.Forms.Button addAllPatientsToBatch;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private Infragistics.Win.Misc.UltraGroupBox ultraBatchActions;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox2;
        private System.Windows.Forms.Button btnNewGroup;
        private System.Windows.Forms.Button btnDeleteGroup;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btnSelectFirstX;
        private System.Windows.Forms.NumericUpDown nudNumOfPatients;
        private System.Windows.Forms.Button btnRemovePatient;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
