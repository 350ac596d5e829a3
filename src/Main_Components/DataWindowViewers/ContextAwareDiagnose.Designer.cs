namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareDiagnose));
            this.btnSign = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnSign2 = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnOk = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnCancel = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ultraPopupControlContainer1 = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnSign2Next = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnSignNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.reportingHelperDataWindowProxy1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ReportingHelperDataWindowProxy();
            this.contextAwareReportViewer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareReportViewer();
            this.contextAwareSoundPlayer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareSoundPlayer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnApply = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.btnSign3Next = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnSign3 = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnDictateNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnDictate = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnAddendum = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.holdCheckBox1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.HoldCheckBox();
            this.chkPrint = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareCheckBox();
            this.chkNote2Rad = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareCheckBox();
            this.chkSavePresentationChanges = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareCheckBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemDiagnosticReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemReporting = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemReporintHelper = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemReject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDictation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemResetExamDone = new System.Windows.Forms.ToolStripMenuItem();
            this.conferenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changePPSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeCredentialsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.criticalResultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageCaptureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.speechAccuracyTrainerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.speechPersonalLexiconManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.toolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.toolTips = new Velneto.LandeTor.r2Common.Controls.UltraToolTipR2(this.toolTipMgr);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).BeginInit();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 449);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(816, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(816, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(816, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 449);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 449);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(816, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(816, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(816, 95);
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Size = new System.Drawing.Size(716, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(816, 23);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(816, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Size = new System.Drawing.Size(100, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(95, 449);
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(716, 79);
            // 
            // btnSign
            // 
            this.btnSign.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign";
            this.btnSign.ActionSucceeded = true;
            this.btnSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSign.AsyncSave = false;
            this.btnSign.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnSign.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSign.DisplayText = "Sign 1";
            this.btnSign.FitWidthToText = false;
            this.btnSign.ForceSave = true;
            this.btnSign.Location = new System.Drawing.Point(114, 0);
            this.btnSign.Margin = new System.Windows.Forms.Padding(0);
            this.btnSign.Name = "btnSign";
            this.btnSign.ParentContextForm = this;
            this.btnSign.ParentControl = this;
            this.btnSign.Size = new System.Drawing.Size(75, 25);
            this.btnSign.TabIndex = 5;
            this.btnSign.WebServiceMethod = "reportSigned1";
            this.btnSign.PreAction += new System.EventHandler(this.btnSign_PreAction);

            // 
            // btnSign2
            // 
            this.btnSign2.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign2";
            this.btnSign2.ActionSucceeded = true;
            this.btnSign2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSign2.AsyncSave = false;
            this.btnSign2.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnSign2.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSign2.DisplayText = "Sign 2";
            this.btnSign2.FitWidthToText = false;
            this.btnSign2.ForceSave = true;
            this.btnSign2.Location = new System.Drawing.Point(213, 0);
            this.btnSign2.Margin = new System.Windows.Forms.Padding(0);
            this.btnSign2.Name = "btnSign2";
            this.btnSign2.ParentContextForm = this;
            this.btnSign2.ParentControl = this;
            this.btnSign2.Size = new System.Drawing.Size(75, 25);
            this.btnSign2.TabIndex = 5;
            this.btnSign2.WebServiceMethod = "reportSigned2";
            this.btnSign2.PreAction += new System.EventHandler(this.btnSign2_PreAction);
            // 
            // btnOk
            // 
            this.btnOk.AccessibleName = "UI.PPS.Diagnose.Buttons.OK";
            this.btnOk.ActionSucceeded = true;
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.AsyncSave = false;
            this.btnOk.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.DisplayText = "&Save";
            this.btnOk.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("btnOk.ExtraSaveArgs")));
            this.btnOk.FitWidthToText = false;
            this.btnOk.ForceSave = false;
            this.btnOk.Location = new System.Drawing.Point(666, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(0);
            this.btnOk.Name = "btnOk";
            this.btnOk.ParentContextForm = this;
            this.btnOk.ParentControl = this;
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 6;
            this.btnOk.WebServiceMethod = "studyUpdated";
            this.btnOk.PreAction += new System.EventHandler(this.btnOk_PreAction);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.PPS.Diagnose.Buttons.Close";
            this.btnCancel.ActionSucceeded = true;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.AsyncSave = false;
            this.btnCancel.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.DisplayText = "&Close";
            this.btnCancel.FitWidthToText = false;
            this.btnCancel.Location = new System.Drawing.Point(741, 0);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ParentContextForm = this;
            this.btnCancel.ParentControl = this;
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 7;
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.PPS.Diagnose.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(411, 0);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 5;
            this.btnPrevious.WebServiceMethod = "studyUpdated";
            // 
            // btnSign2Next
            // 
            this.btnSign2Next.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign2";
            this.btnSign2Next.ActionSucceeded = true;
            this.btnSign2Next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSign2Next.AsyncSave = true;
            this.btnSign2Next.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSign2Next.BackgroundImage")));
            this.btnSign2Next.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnSign2Next.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSign2Next.DisplayText = "Sign2 Next";
            this.btnSign2Next.FitWidthToText = false;
            this.btnSign2Next.ForceSave = true;
            this.btnSign2Next.Location = new System.Drawing.Point(288, 0);
            this.btnSign2Next.Margin = new System.Windows.Forms.Padding(0);
            this.btnSign2Next.Name = "btnSign2Next";
            this.btnSign2Next.ParentContextForm = this;
            this.btnSign2Next.ParentControl = this;
            this.btnSign2Next.Size = new System.Drawing.Size(24, 25);
            this.btnSign2Next.TabIndex = 5;
            this.btnSign2Next.WebServiceMethod = "reportSigned2";
            this.btnSign2Next.PreAction += new System.EventHandler(this.btnSign2_PreAction);
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.PPS.Diagnose.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(491, 0);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 5;
            this.btnNext.WebServiceMethod = "studyUpdated";
            // 
            // btnSignNext
            // 
            this.btnSignNext.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign";
            this.btnSignNext.ActionSucceeded = true;
            this.btnSignNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSignNext.AsyncSave = true;
            this.btnSignNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSignNext.BackgroundImage")));
            this.btnSignNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnSignNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSignNext.DisplayText = "Sign Next";
            this.btnSignNext.FitWidthToText = false;
            this.btnSignNext.ForceSave = true;
            this.btnSignNext.Location = new System.Drawing.Point(189, 0);
            this.btnSignNext.Margin = new System.Windows.Forms.Padding(0);
            this.btnSignNext.Name = "btnSignNext";
            this.btnSignNext.ParentContextForm = this;
            this.btnSignNext.ParentControl = this;
            this.btnSignNext.Size = new System.Drawing.Size(24, 25);
            this.btnSignNext.TabIndex = 5;
            this.btnSignNext.WebServiceMethod = "reportSigned1";
            this.btnSignNext.PreAction += new System.EventHandler(this.btnSign_PreAction);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 100);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataWindowContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.reportingHelperDataWindowProxy1);
            this.splitContainer2.Panel2.Controls.Add(this.contextAwareReportViewer1);
            this.splitContainer2.Panel2.Controls.Add(this.contextAwareSoundPlayer1);
            this.splitContainer2.Panel2MinSize = 0;
            this.splitContainer2.Size = new System.Drawing.Size(816, 290);
            this.splitContainer2.SplitterDistance = 133;
            this.splitContainer2.TabIndex = 11;
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            this.splitContainer2.Resize += new System.EventHandler(this.splitContainer2_Resize);
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "Radiologist";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(816, 133);
            this.dataWindowContainer1.TabIndex = 2;
            // 
            // reportingHelperDataWindowProxy1
            // 
            this.reportingHelperDataWindowProxy1.DataWindowName = "";
            this.reportingHelperDataWindowProxy1.HasChanges = false;
            this.reportingHelperDataWindowProxy1.Location = new System.Drawing.Point(337, 3);
            this.reportingHelperDataWindowProxy1.MaximumSize = new System.Drawing.Size(117, 19);
            this.reportingHelperDataWindowProxy1.MinimumSize = new System.Drawing.Size(117, 19);
            this.reportingHelperDataWindowProxy1.Name = "reportingHelperDataWindowProxy1";
            this.reportingHelperDataWindowProxy1.Size = new System.Drawing.Size(117, 19);
            this.reportingHelperDataWindowProxy1.TabIndex = 3;
            this.reportingHelperDataWindowProxy1.Target = null;
            this.reportingHelperDataWindowProxy1.Visible = false;
            // 
            // contextAwareReportViewer1
            // 
            this.contextAwareReportViewer1.CharCount = 0;
            this.contextAwareReportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextAwareReportViewer1.LineCount = 0;
            this.contextAwareReportViewer1.Location = new System.Drawing.Point(0, 0);
            this.contextAwareReportViewer1.Name = "contextAwareReportViewer1";
            this.contextAwareReportViewer1.ParentContextForm = this;
            this.contextAwareReportViewer1.ParentControl = this;
            this.contextAwareReportViewer1.ReadOnly = false;
            this.contextAwareReportViewer1.reportingMode = Velneto.LandeTor.ReportingController.ReportingDirector.ReportingMode.PPS;
            this.contextAwareReportViewer1.SavedSpeechData = true;
            this.contextAwareReportViewer1.Size = new System.Drawing.Size(816, 153);
            this.contextAwareReportViewer1.TabIndex = 0;
            this.contextAwareReportViewer1.WordCount = 0;
            // 
            // contextAwareSoundPlayer1
            // 
            this.contextAwareSoundPlayer1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.contextAwareSoundPlayer1.AutoSize = true;
            this.contextAwareSoundPlayer1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contextAwareSoundPlayer1.InteractiveEnabled = true;
            this.contextAwareSoundPlayer1.Location = new System.Drawing.Point(863, -4);
            this.contextAwareSoundPlayer1.Name = "contextAwareSoundPlayer1";
            this.contextAwareSoundPlayer1.ParentContextForm = this;
            this.contextAwareSoundPlayer1.ParentControl = this;
            this.contextAwareSoundPlayer1.Size = new System.Drawing.Size(280, 90);
            this.contextAwareSoundPlayer1.TabIndex = 12;
            this.contextAwareSoundPlayer1.Visible = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnOk);
            this.flowLayoutPanel1.Controls.Add(this.btnApply);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Controls.Add(this.btnSign3Next);
            this.flowLayoutPanel1.Controls.Add(this.btnSign3);
            this.flowLayoutPanel1.Controls.Add(this.btnSign2Next);
            this.flowLayoutPanel1.Controls.Add(this.btnSign2);
            this.flowLayoutPanel1.Controls.Add(this.btnSignNext);
            this.flowLayoutPanel1.Controls.Add(this.btnSign);
            this.flowLayoutPanel1.Controls.Add(this.btnDictateNext);
            this.flowLayoutPanel1.Controls.Add(this.btnDictate);
            this.flowLayoutPanel1.Controls.Add(this.btnAddendum);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.holdCheckBox1);
            this.flowLayoutPanel1.Controls.Add(this.chkPrint);
            this.flowLayoutPanel1.Controls.Add(this.chkNote2Rad);
            this.flowLayoutPanel1.Controls.Add(this.chkSavePresentationChanges);
            this.flowLayoutPanel1.Controls.Add(this.menuStrip1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 390);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(500, 39);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(816, 59);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // btnApply
            // 
            this.btnApply.AccessibleName = "UI.PPS.Diagnose.Buttons.Apply";
            this.btnApply.ActionSucceeded = true;
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.AsyncSave = false;
            this.btnApply.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnApply.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnApply.DisplayText = "Apply";
            this.btnApply.FitWidthToText = false;
            this.btnApply.Location = new System.Drawing.Point(591, 0);
            this.btnApply.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.btnApply.Name = "btnApply";
            this.btnApply.ParentContextForm = this;
            this.btnApply.ParentControl = this;
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 16;
            this.btnApply.OnAction += new System.EventHandler(this.btnApply_Click);
            // 
            // btnSign3Next
            // 
            this.btnSign3Next.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign3";
            this.btnSign3Next.ActionSucceeded = true;
            this.btnSign3Next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSign3Next.AsyncSave = true;
            this.btnSign3Next.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSign3Next.BackgroundImage")));
            this.btnSign3Next.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnSign3Next.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSign3Next.DisplayText = "Sign3 Next";
            this.btnSign3Next.FitWidthToText = false;
            this.btnSign3Next.ForceSave = true;
            this.btnSign3Next.Location = new System.Drawing.Point(387, 0);
            this.btnSign3Next.Margin = new System.Windows.Forms.Padding(0);
            this.btnSign3Next.Name = "btnSign3Next";
            this.btnSign3Next.ParentContextForm = this;
            this.btnSign3Next.ParentControl = this;
            this.btnSign3Next.Size = new System.Drawing.Size(24, 25);
            this.btnSign3Next.TabIndex = 15;
            this.btnSign3Next.WebServiceMethod = "reportSigned3";
            this.btnSign3Next.PreAction += new System.EventHandler(this.btnSign3_PreAction);
            // 
            // btnSign3
            // 
            this.btnSign3.AccessibleName = "UI.PPS.Diagnose.Buttons.Sign3";
            this.btnSign3.ActionSucceeded = true;
            this.btnSign3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSign3.AsyncSave = false;
            this.btnSign3.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnSign3.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSign3.DisplayText = "Sign 3";
            this.btnSign3.FitWidthToText = false;
            this.btnSign3.ForceSave = true;
            this.btnSign3.Location = new System.Drawing.Point(312, 0);
            this.btnSign3.Margin = new System.Windows.Forms.Padding(0);
            this.btnSign3.Name = "btnSign3";
            this.btnSign3.ParentContextForm = this;
            this.btnSign3.ParentControl = this;
            this.btnSign3.Size = new System.Drawing.Size(75, 25);
            this.btnSign3.TabIndex = 14;
            this.btnSign3.WebServiceMethod = "reportSigned3";
            this.btnSign3.PreAction += new System.EventHandler(this.btnSign3_PreAction);
            // 
            // btnDictateNext
            // 
            this.btnDictateNext.AccessibleName = "UI.PPS.Diagnose.Buttons.Dictated";
            this.btnDictateNext.ActionSucceeded = true;
            this.btnDictateNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDictateNext.AsyncSave = true;
            this.btnDictateNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDictateNext.BackgroundImage")));
            this.btnDictateNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnDictateNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnDictateNext.DisplayText = "Dictate Next";
            this.btnDictateNext.FitWidthToText = false;
            this.btnDictateNext.ForceSave = true;
            this.btnDictateNext.Location = new System.Drawing.Point(90, 0);
            this.btnDictateNext.Margin = new System.Windows.Forms.Padding(0);
            this.btnDictateNext.Name = "btnDictateNext";
            this.btnDictateNext.ParentContextForm = this;
            this.btnDictateNext.ParentControl = this;
            this.btnDictateNext.Size = new System.Drawing.Size(24, 25);
            this.btnDictateNext.TabIndex = 6;
            this.btnDictateNext.WebServiceMethod = "reportDictated";
            this.btnDictateNext.PreAction += new System.EventHandler(this.btnDictate_PreAction);
            // 
            // btnDictate
            // 
            this.btnDictate.AccessibleName = "UI.PPS.Diagnose.Buttons.Dictated";
            this.btnDictate.ActionSucceeded = true;
            this.btnDictate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDictate.AsyncSave = false;
            this.btnDictate.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnDictate.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnDictate.DisplayText = "Dictated";
            this.btnDictate.FitWidthToText = false;
            this.btnDictate.ForceSave = true;
            this.btnDictate.Location = new System.Drawing.Point(15, 0);
            this.btnDictate.Margin = new System.Windows.Forms.Padding(0);
            this.btnDictate.Name = "btnDictate";
            this.btnDictate.ParentContextForm = this;
            this.btnDictate.ParentControl = this;
            this.btnDictate.Size = new System.Drawing.Size(75, 25);
            this.btnDictate.TabIndex = 7;
            this.btnDictate.WebServiceMethod = "reportDictated";
            this.btnDictate.PreAction += new System.EventHandler(this.btnDictate_PreAction);
            // 
            // btnAddendum
            // 
            this.btnAddendum.AccessibleName = "UI.PPS.Diagnose.Buttons.Addendum";
            this.btnAddendum.ActionSucceeded = true;
            this.btnAddendum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddendum.AsyncSave = false;
            this.btnAddendum.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnAddendum.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAddendum.DisplayText = "Addendum";
            this.btnAddendum.FitWidthToText = false;
            this.btnAddendum.Location = new System.Drawing.Point(736, 25);
            this.btnAddendum.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnAddendum.Name = "btnAddendum";
            this.btnAddendum.ParentContextForm = this;
            this.btnAddendum.ParentControl = this;
            this.btnAddendum.Size = new System.Drawing.Size(75, 25);
            this.btnAddendum.TabIndex = 16;
            this.btnAddendum.OnAction += new System.EventHandler(this.btnAddendum_Click);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Location = new System.Drawing.Point(733, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 19;
            // 
            // holdCheckBox1
            // 
            this.holdCheckBox1.AccessibleName = "UI.PPS.Diagnose.OnHold";
            this.holdCheckBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.holdCheckBox1.AutoSize = true;
            this.holdCheckBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.holdCheckBox1.Checked = false;
            this.holdCheckBox1.DisplayText = "On Hold";
            this.holdCheckBox1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.holdCheckBox1.Location = new System.Drawing.Point(653, 28);
            this.holdCheckBox1.Name = "holdCheckBox1";
            this.holdCheckBox1.ParentContextForm = null;
            this.holdCheckBox1.ParentControl = null;
            this.holdCheckBox1.Size = new System.Drawing.Size(74, 19);
            this.holdCheckBox1.TabIndex = 18;
            this.holdCheckBox1.Load += new System.EventHandler(this.holdCheckBox1_Load);
            this.holdCheckBox1.CheckChanged += new System.EventHandler(this.holdCheckBox1_CheckChanged);
            // 
            // chkPrint
            // 
            this.chkPrint.AccessibleName = "UI.PPS.Diagnose.PrintRules";
            this.chkPrint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkPrint.AutoSize = true;
            this.chkPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.chkPrint.Checked = false;
            this.chkPrint.DisplayText = "Print rules";
            this.chkPrint.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.chkPrint.Location = new System.Drawing.Point(569, 31);
            this.chkPrint.Name = "chkPrint";
            this.chkPrint.ParentContextForm = null;
            this.chkPrint.ParentControl = null;
            this.chkPrint.Size = new System.Drawing.Size(78, 13);
            this.chkPrint.TabIndex = 22;
            this.chkPrint.CheckedChanged += new System.EventHandler(this.chkPrint_CheckedChanged);
            // 
            // chkNote2Rad
            // 
            this.chkNote2Rad.AccessibleName = "UI.PPS.Diagnose.RadiologistNote";
            this.chkNote2Rad.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkNote2Rad.AutoSize = true;
            this.chkNote2Rad.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.chkNote2Rad.Checked = false;
            this.chkNote2Rad.DisplayText = "Radiologist note";
            this.chkNote2Rad.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.chkNote2Rad.Location = new System.Drawing.Point(455, 31);
            this.chkNote2Rad.Name = "chkNote2Rad";
            this.chkNote2Rad.ParentContextForm = null;
            this.chkNote2Rad.ParentControl = null;
            this.chkNote2Rad.Size = new System.Drawing.Size(108, 13);
            this.chkNote2Rad.TabIndex = 24;
            this.chkNote2Rad.CheckedChanged += new System.EventHandler(this.chkNote2Rad_CheckedChanged);
            // 
            // chkSavePresentationChanges
            // 
            this.chkSavePresentationChanges.AccessibleName = "UI.PPS.Presentation.OpenForm";
            this.chkSavePresentationChanges.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkSavePresentationChanges.AutoSize = true;
            this.chkSavePresentationChanges.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.chkSavePresentationChanges.Checked = false;
            this.chkSavePresentationChanges.DisplayText = "Save PACS Presentation";
            this.chkSavePresentationChanges.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.chkSavePresentationChanges.Location = new System.Drawing.Point(299, 31);
            this.chkSavePresentationChanges.Name = "chkSavePresentationChanges";
            this.chkSavePresentationChanges.ParentContextForm = null;
            this.chkSavePresentationChanges.ParentControl = null;
            this.chkSavePresentationChanges.Size = new System.Drawing.Size(150, 13);
            this.chkSavePresentationChanges.TabIndex = 25;
            this.chkSavePresentationChanges.Visible = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDiagnosticReport,
            this.toolStripMenuItemReporting});
            this.menuStrip1.Location = new System.Drawing.Point(268, 25);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(270, 24);
            this.menuStrip1.TabIndex = 20;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // toolStripMenuItemDiagnosticReport
            // 
            this.toolStripMenuItemDiagnosticReport.AccessibleName = "UI.Navigation.MenuItems.Print.DiagnosticReport";
            this.toolStripMenuItemDiagnosticReport.Name = "toolStripMenuItemDiagnosticReport";
            this.toolStripMenuItemDiagnosticReport.Size = new System.Drawing.Size(113, 20);
            this.toolStripMenuItemDiagnosticReport.Text = "Diagnostic Report";
            this.toolStripMenuItemDiagnosticReport.Click += new System.EventHandler(this.toolStripMenuItemDiagnosticReport_Click);
            // 
            // toolStripMenuItemReporting
            // 
            this.toolStripMenuItemReporting.AccessibleName = "UI.PPS.ReportingMenu";
            this.toolStripMenuItemReporting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemReporintHelper,
            this.toolStripMenuItemReject,
            this.conferenceToolStripMenuItem,
            this.changePPSToolStripMenuItem,
            this.changeCredentialsToolStripMenuItem,
            this.criticalResultToolStripMenuItem,
            this.imageCaptureToolStripMenuItem,
            this.speechAccuracyTrainerMenuItem,
            this.speechPersonalLexiconManagerMenuItem});
            this.toolStripMenuItemReporting.Name = "toolStripMenuItemReporting";
            this.toolStripMenuItemReporting.Size = new System.Drawing.Size(71, 20);
            this.toolStripMenuItemReporting.Text = "Reporting";
            // 
            // toolStripMenuItemReporintHelper
            // 
            this.toolStripMenuItemReporintHelper.AccessibleName = "UI.PPS.ReportingMenu.ReportHelper";
            this.toolStripMenuItemReporintHelper.Name = "toolStripMenuItemReporintHelper";
            this.toolStripMenuItemReporintHelper.Size = new System.Drawing.Size(212, 22);
            this.toolStripMenuItemReporintHelper.Text = "Reporting Helper";
            this.toolStripMenuItemReporintHelper.Click += new System.EventHandler(this.toolStripMenuItemReporintHelper_Click);
            // 
            // toolStripMenuItemReject
            // 
            this.toolStripMenuItemReject.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu";
            this.toolStripMenuItemReject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDictation,
            this.toolStripMenuItemReport,
            this.toolStripMenuItemResetExamDone});
            this.toolStripMenuItemReject.Name = "toolStripMenuItemReject";
            this.toolStripMenuItemReject.Size = new System.Drawing.Size(212, 22);
            this.toolStripMenuItemReject.Text = "Reject/Reset";
            // 
            // toolStripMenuItemDictation
            // 
            this.toolStripMenuItemDictation.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu.Dictation";
            this.toolStripMenuItemDictation.Name = "toolStripMenuItemDictation";
            this.toolStripMenuItemDictation.Size = new System.Drawing.Size(216, 22);
            this.toolStripMenuItemDictation.Text = "Dictation";
            this.toolStripMenuItemDictation.ToolTipText = "Resets the dicatation removes in db.";
            this.toolStripMenuItemDictation.Click += new System.EventHandler(this.toolStripMenuItemDictation_Click);
            // 
            // toolStripMenuItemReport
            // 
            this.toolStripMenuItemReport.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu.ReportText";
            this.toolStripMenuItemReport.Name = "toolStripMenuItemReport";
            this.toolStripMenuItemReport.Size = new System.Drawing.Size(216, 22);
            this.toolStripMenuItemReport.Text = "Report Text";
            this.toolStripMenuItemReport.Click += new System.EventHandler(this.toolStripMenuItemReport_Click);
            // 
            // toolStripMenuItemResetExamDone
            // 
            this.toolStripMenuItemResetExamDone.AccessibleName = "UI.PPS.ReportingMenu.RejectMenu.RejectComplete";
            this.toolStripMenuItemResetExamDone.Name = "toolStripMenuItemResetExamDone";
            this.toolStripMenuItemResetExamDone.Size = new System.Drawing.Size(216, 22);
            this.toolStripMenuItemResetExamDone.Text = "Reset Report to Exam Done";
            this.toolStripMenuItemResetExamDone.Click += new System.EventHandler(this.toolStripMenuItemResetExamDone_Click);
            // 
            // conferenceToolStripMenuItem
            // 
            this.conferenceToolStripMenuItem.AccessibleName = "UI.PPS.ReportingMenu.Conferences";
            this.conferenceToolStripMenuItem.Name = "conferenceToolStripMenuItem";
            this.conferenceToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.conferenceToolStripMenuItem.Text = "Conferences";
            this.conferenceToolStripMenuItem.Click += new System.EventHandler(this.conferenceToolStripMenuItem_Click);
            // 
            // changePPSToolStripMenuItem
            // 
            this.changePPSToolStripMenuItem.AccessibleName = "UI.PPS.ReportingMenu.ChangePPS";
            this.changePPSToolStripMenuItem.Name = "changePPSToolStripMenuItem";
            this.changePPSToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.changePPSToolStripMenuItem.Text = "Change PPS";
            this.changePPSToolStripMenuItem.Click += new System.EventHandler(this.changePPSToolStripMenuItem_Click);
            // 
            // changeCredentialsToolStripMenuItem
            // 
            this.changeCredentialsToolStripMenuItem.AccessibleName = "UI.PPS.ReportingMenu.ChangeCredentials";
            this.changeCredentialsToolStripMenuItem.Name = "changeCredentialsToolStripMenuItem";
            this.changeCredentialsToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.changeCredentialsToolStripMenuItem.Text = "Change Credentials";
            this.changeCredentialsToolStripMenuItem.Click += new System.EventHandler(this.changeCredentialsToolStripMenuItem_Click);
            // 
            // criticalResultToolStripMenuItem
            // 
            this.criticalResultToolStripMenuItem.AccessibleName = "UI.CriticalResults.CriticalResultsCreate";
            this.criticalResultToolStripMenuItem.Name = "criticalResultToolStripMenuItem";
            this.criticalResultToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.criticalResultToolStripMenuItem.Text = "Critical Result";
            this.criticalResultToolStripMenuItem.Click += new System.EventHandler(this.criticalResultToolStripMenuItem_Click);
            // 
            // imageCaptureToolStripMenuItem
            // 
            this.imageCaptureToolStripMenuItem.AccessibleName = "UI.PPS.ReportingMenu.CLIC";
            this.imageCaptureToolStripMenuItem.Name = "imageCaptureToolStripMenuItem";
            this.imageCaptureToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.imageCaptureToolStripMenuItem.Text = "Toggle C.L.I.C. Tool";
            this.imageCaptureToolStripMenuItem.Click += new System.EventHandler(this.imageCaptureToolStripMenuItem_Click_1);
            // 
            // speechAccuracyTrainerMenuItem
            // 
            this.speechAccuracyTrainerMenuItem.AccessibleName = "JustTranslate";
            this.speechAccuracyTrainerMenuItem.Name = "speechAccuracyTrainerMenuItem";
            this.speechAccuracyTrainerMenuItem.Size = new System.Drawing.Size(212, 22);
            this.speechAccuracyTrainerMenuItem.Text = "Speech Accuracy Trainer";
            this.speechAccuracyTrainerMenuItem.Click += new System.EventHandler(this.speechAccuracyTrainer_Click);
            // 
            // speechPersonalLexiconManagerMenuItem
            // 
            this.speechPersonalLexiconManagerMenuItem.AccessibleName = "JustTranslate";
            this.speechPersonalLexiconManagerMenuItem.Name = "speechPersonalLexiconManagerMenuItem";
            this.speechPersonalLexiconManagerMenuItem.Size = new System.Drawing.Size(212, 22);
            this.speechPersonalLexiconManagerMenuItem.Text = "Personal Lexicon Manager";
            this.speechPersonalLexiconManagerMenuItem.Click += new System.EventHandler(this.speecPersonalLexiconManager_Click);
            // 
            // toolTipMgr
            // 
            this.toolTipMgr.ContainingControl = this;
            this.toolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Office2007;
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ContextAwareDiagnose
            // 
            this.AccessibleName = "UI.PPS.Diagnose.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(816, 449);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.IsDictationRequired = true;
            this.IsWordRequired = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ContextAwareDiagnose";
            this.Text = "ContextAwareDiagnose";
            this.WebServiceMethod = "getDictationAndReport";
            this.OnDataRetrieved += new System.EventHandler(this.ContextAwareDiagnose_OnDataRetrieved);
            this.BeforeDataCommitted += new System.EventHandler(this.ContextAwareDiagnose_BeforeDataCommitted);
            this.BeforeDataSaved += new System.EventHandler(this.ContextAwareDiagnose_BeforeDataSaved);
            this.Activated += new System.EventHandler(this.ContextAwareDiagnose_Activated);
            this.Deactivate += new System.EventHandler(this.ContextAwareDiagnose_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ContextAwareDiagnose_FormClosing);
            this.Load += new System.EventHandler(this.ContextAwareDiagnose_Load);
            this.Shown += new System.EventHandler(this.ContextAwareDiagnose_Shown);
            this.Enter += new System.EventHandler(this.Form_Enter);
            this.Leave += new System.EventHandler(this.Form_Leave);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.splitContainer2, 0);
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
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
