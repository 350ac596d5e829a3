using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    partial class ContextAwareDocumentation
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Logger.Log(100566m);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareDocumentation));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.mDWC = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.btnComplete = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnStart = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnDiscontinue = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.StartDiscontinueFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ContextAwareForm_Fill_Panel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlCompleteButton = new System.Windows.Forms.Panel();
            this.btnCompleteOnly = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.uddbComplete = new Infragistics.Win.Misc.UltraDropDownButton();
            this.upccStartCompleteDisc = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.btnAddUnscheduled = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.btnChangeStudy = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.btnPaste = new Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton();
            this.infoProvider = new Velneto.LandeTor.r2Common.Controls.ErrorProviderFixed(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.StartDiscontinueFlowPanel.SuspendLayout();
            this.ContextAwareForm_Fill_Panel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlCompleteButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoProvider)).BeginInit();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 416);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(765, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(765, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(765, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 416);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 416);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(765, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(765, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(765, 95);
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 388);
            this.windowDockingArea3.Size = new System.Drawing.Size(765, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(765, 23);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(765, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 288);
            this.windowDockingArea2.Size = new System.Drawing.Size(765, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(765, 95);
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(765, 23);
            // 
            // mDWC
            // 
            this.mDWC.DataWindowName = "Documentation";
            this.mDWC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDWC.HasChanges = false;
            this.mDWC.Location = new System.Drawing.Point(0, 0);
            this.mDWC.Name = "mDWC";
            this.mDWC.Size = new System.Drawing.Size(765, 188);
            this.mDWC.TabIndex = 0;
            // 
            // btnComplete
            // 
            this.btnComplete.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.btnComplete.ActionSucceeded = true;
            this.btnComplete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnComplete.AsyncSave = false;
            this.btnComplete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnComplete.BackgroundImage")));
            this.btnComplete.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnComplete.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnComplete.DisplayText = "";
            this.btnComplete.FitWidthToText = false;
            this.btnComplete.ForceSave = true;
            this.btnComplete.Location = new System.Drawing.Point(577, 3);
            this.btnComplete.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.ParentContextForm = this;
            this.btnComplete.ParentControl = this;
            this.btnComplete.Size = new System.Drawing.Size(23, 25);
            this.btnComplete.TabIndex = 16;
            this.btnComplete.WebServiceMethod = "PPSCompleted";
            this.btnComplete.PreAction += new System.EventHandler(this.btnComplete_PreAction_1);
            this.btnComplete.PostAction += new System.EventHandler(this.btnComplete_PostAction);
            this.btnComplete.Load += new System.EventHandler(this.btnComplete_Load);
            // 
            // btnStart
            // 
            this.btnStart.AccessibleName = "UI.SPS.Documentation.Buttons.Start";
            this.btnStart.ActionSucceeded = true;
            this.btnStart.AsyncSave = false;
            this.btnStart.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnStart.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnStart.DisplayText = "Start";
            this.btnStart.FitWidthToText = false;
            this.btnStart.ForceSave = true;
            this.btnStart.Location = new System.Drawing.Point(0, 27);
            this.btnStart.Margin = new System.Windows.Forms.Padding(0);
            this.btnStart.Name = "btnStart";
            this.btnStart.ParentContextForm = this;
            this.btnStart.ParentControl = this;
            this.btnStart.Size = new System.Drawing.Size(75, 25);
            this.btnStart.TabIndex = 18;
            this.btnStart.WebServiceMethod = "PPSStarted";
            this.btnStart.VisibleChanged += new System.EventHandler(this.btnStart_VisibleChanged);
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.SPS.Documentation.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(687, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 23;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.SPS.Documentation.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(606, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 20;
            this.ok1.WebServiceMethod = "PPSUpdated";
            // 
            // btnDiscontinue
            // 
            this.btnDiscontinue.AccessibleName = "UI.SPS.Documentation.Buttons.Discontinue";
            this.btnDiscontinue.ActionSucceeded = true;
            this.btnDiscontinue.AsyncSave = false;
            this.btnDiscontinue.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnDiscontinue.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnDiscontinue.DisplayText = "Discontinue";
            this.btnDiscontinue.FitWidthToText = false;
            this.btnDiscontinue.ForceSave = true;
            this.btnDiscontinue.Location = new System.Drawing.Point(0, 2);
            this.btnDiscontinue.Margin = new System.Windows.Forms.Padding(0);
            this.btnDiscontinue.Name = "btnDiscontinue";
            this.btnDiscontinue.ParentContextForm = this;
            this.btnDiscontinue.ParentControl = this;
            this.btnDiscontinue.Size = new System.Drawing.Size(75, 25);
            this.btnDiscontinue.TabIndex = 19;
            this.btnDiscontinue.WebServiceMethod = "PPSDiscontinued";
            this.btnDiscontinue.VisibleChanged += new System.EventHandler(this.btnDiscontinue_VisibleChanged);
            // 
            // StartDiscontinueFlowPanel
            // 
            this.StartDiscontinueFlowPanel.Controls.Add(this.btnStart);
            this.StartDiscontinueFlowPanel.Controls.Add(this.btnDiscontinue);
            this.StartDiscontinueFlowPanel.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
            this.StartDiscontinueFlowPanel.Location = new System.Drawing.Point(237, 76);
            this.StartDiscontinueFlowPanel.Name = "StartDiscontinueFlowPanel";
            this.StartDiscontinueFlowPanel.Size = new System.Drawing.Size(76, 52);
            this.StartDiscontinueFlowPanel.TabIndex = 24;
            this.StartDiscontinueFlowPanel.Visible = false;
            // 
            // ContextAwareForm_Fill_Panel
            // 
            this.ContextAwareForm_Fill_Panel.Controls.Add(this.panel1);
            this.ContextAwareForm_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.ContextAwareForm_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContextAwareForm_Fill_Panel.Location = new System.Drawing.Point(0, 100);
            this.ContextAwareForm_Fill_Panel.Name = "ContextAwareForm_Fill_Panel";
            this.ContextAwareForm_Fill_Panel.Size = new System.Drawing.Size(765, 188);
            this.ContextAwareForm_Fill_Panel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.mDWC);
            this.panel1.Controls.Add(this.StartDiscontinueFlowPanel);
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(765, 188);
            this.panel1.TabIndex = 26;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.btnComplete);
            this.flowLayoutPanel1.Controls.Add(this.pnlCompleteButton);
            this.flowLayoutPanel1.Controls.Add(this.btnAddUnscheduled);
            this.flowLayoutPanel1.Controls.Add(this.btnChangeStudy);
            this.flowLayoutPanel1.Controls.Add(this.btnPaste);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 153);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(765, 29);
            this.flowLayoutPanel1.TabIndex = 25;
            // 
            // pnlCompleteButton
            // 
            this.pnlCompleteButton.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.pnlCompleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCompleteButton.Controls.Add(this.btnCompleteOnly);
            this.pnlCompleteButton.Controls.Add(this.uddbComplete);
            this.pnlCompleteButton.Location = new System.Drawing.Point(454, 3);
            this.pnlCompleteButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.pnlCompleteButton.Name = "pnlCompleteButton";
            this.pnlCompleteButton.Size = new System.Drawing.Size(123, 25);
            this.pnlCompleteButton.TabIndex = 24;
            // 
            // btnCompleteOnly
            // 
            this.btnCompleteOnly.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.btnCompleteOnly.ActionSucceeded = true;
            this.btnCompleteOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCompleteOnly.AsyncSave = false;
            this.btnCompleteOnly.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnCompleteOnly.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCompleteOnly.DisplayText = "Complete";
            this.btnCompleteOnly.FitWidthToText = false;
            this.btnCompleteOnly.ForceSave = true;
            this.btnCompleteOnly.Location = new System.Drawing.Point(15, 0);
            this.btnCompleteOnly.Margin = new System.Windows.Forms.Padding(0);
            this.btnCompleteOnly.Name = "btnCompleteOnly";
            this.btnCompleteOnly.ParentContextForm = this;
            this.btnCompleteOnly.ParentControl = this;
            this.btnCompleteOnly.Size = new System.Drawing.Size(83, 25);
            this.btnCompleteOnly.TabIndex = 19;
            this.btnCompleteOnly.WebServiceMethod = "PPSCompleted";
            this.btnCompleteOnly.VisibleChanged += new System.EventHandler(this.btnCompleteOnly_VisibleChanged);
            // 
            // uddbComplete
            // 
            this.uddbComplete.AccessibleName = "UI.SPS.Documentation.Buttons.Complete";
            this.uddbComplete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(222)))), ((int)(((byte)(238)))));
            this.uddbComplete.Appearance = appearance1;
            this.uddbComplete.Location = new System.Drawing.Point(15, 0);
            this.uddbComplete.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.uddbComplete.Name = "uddbComplete";
            this.uddbComplete.PopupItemKey = "ugbStartDiscontinue";
            this.uddbComplete.PopupItemProvider = this.upccStartCompleteDisc;
            this.uddbComplete.Size = new System.Drawing.Size(102, 25);
            this.uddbComplete.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
            this.uddbComplete.TabIndex = 18;
            // 
            // upccStartCompleteDisc
            // 
            this.upccStartCompleteDisc.PopupControl = this.StartDiscontinueFlowPanel;
            // 
            // btnAddUnscheduled
            // 
            this.btnAddUnscheduled.AccessibleName = "UI.SPS.Documentation.Buttons.AddUnscheduled";
            this.btnAddUnscheduled.ActionSucceeded = true;
            this.btnAddUnscheduled.AsyncSave = false;
            this.btnAddUnscheduled.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnAddUnscheduled.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAddUnscheduled.DisplayText = "New Study";
            this.btnAddUnscheduled.FitWidthToText = false;
            this.btnAddUnscheduled.Location = new System.Drawing.Point(344, 3);
            this.btnAddUnscheduled.Name = "btnAddUnscheduled";
            this.btnAddUnscheduled.ParentContextForm = null;
            this.btnAddUnscheduled.ParentControl = null;
            this.btnAddUnscheduled.Size = new System.Drawing.Size(104, 25);
            this.btnAddUnscheduled.TabIndex = 25;
            this.btnAddUnscheduled.OnAction += new System.EventHandler(this.btnAddUnscheduled_Click);
            // 
            // btnChangeStudy
            // 
            this.btnChangeStudy.AccessibleName = "UI.SPS.Documentation.Buttons.ChangeStudy";
            this.btnChangeStudy.ActionSucceeded = true;
            this.btnChangeStudy.AsyncSave = false;
            this.btnChangeStudy.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnChangeStudy.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnChangeStudy.DisplayText = "Change Study";
            this.btnChangeStudy.FitWidthToText = false;
            this.btnChangeStudy.Location = new System.Drawing.Point(222, 3);
            this.btnChangeStudy.Name = "btnChangeStudy";
            this.btnChangeStudy.ParentContextForm = null;
            this.btnChangeStudy.ParentControl = null;
            this.btnChangeStudy.Size = new System.Drawing.Size(116, 25);
            this.btnChangeStudy.TabIndex = 26;
            this.btnChangeStudy.OnAction += new System.EventHandler(this.btnChangeStudy_OnAction_ExecuteRuleSets);
            // 
            // btnPaste
            // 
            this.btnPaste.AccessibleName = "UI.SPS.Documentation.Buttons.PasteFromPrevious";
            this.btnPaste.ActionSucceeded = true;
            this.btnPaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPaste.AsyncSave = false;
            this.btnPaste.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPaste.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPaste.DisplayText = "Paste";
            this.btnPaste.FitWidthToText = false;
            this.btnPaste.Location = new System.Drawing.Point(141, 3);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.ParentContextForm = null;
            this.btnPaste.ParentControl = null;
            this.btnPaste.Size = new System.Drawing.Size(75, 25);
            this.btnPaste.TabIndex = 26;
            this.toolTip1.SetToolTip(this.btnPaste, "Paste from previous documentation.");
            this.btnPaste.OnAction += new System.EventHandler(this.btnPaste_Click);
            // 
            // infoProvider
            // 
            this.infoProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.infoProvider.ContainerControl = this;
            this.infoProvider.Icon = ((System.Drawing.Icon)(resources.GetObject("infoProvider.Icon")));
            this.infoProvider.RightToLeft = true;
            // 
            // ContextAwareDocumentation
            // 
            this.AccessibleName = "UI.SPS.Documentation.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(765, 416);
            this.ContextMember = "SPSID";
            this.Controls.Add(this.ContextAwareForm_Fill_Panel);
            this.Name = "ContextAwareDocumentation";
            this.PopulatePPS = true;
            this.Text = "ContextAwareDocumentation";
            this.WebServiceMethod = "getSPSDetails";
            this.OnDataClosed += new System.EventHandler(this.ContextAwareDocumentation_OnDataClosed);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ContextAwareDocumentation_FormClosed);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.ContextAwareForm_Fill_Panel, 0);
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
            this.StartDiscontinueFlowPanel.ResumeLayout(false);
            this.ContextAwareForm_Fill_Panel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.pnlCompleteButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.infoProvider)).EndInit();
            this.ResumeLayout(false);

        }

        private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer mDWC;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnComplete;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnStart;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.OK ok1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnDiscontinue;
        private System.Windows.Forms.Panel ContextAwareForm_Fill_Panel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel StartDiscontinueFlowPanel;
        private System.Windows.Forms.Panel pnlCompleteButton;
        private Velneto.LandeTor.r2Common.Controls.ErrorProviderFixed infoProvider;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton btnAddUnscheduled;
        private Infragistics.Win.Misc.UltraPopupControlContainer upccStartCompleteDisc;
        private Infragistics.Win.Misc.UltraDropDownButton uddbComplete;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton btnPaste;
        private System.Windows.Forms.ToolTip toolTip1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnCompleteOnly;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton btnChangeStudy;
        private System.Windows.Forms.Panel panel1;
    }
}
