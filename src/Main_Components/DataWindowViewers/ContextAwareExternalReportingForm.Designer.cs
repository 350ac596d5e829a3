namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    partial class ContextAwareExternalReportingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer contextAwareDWContainer1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemReporting;
        private System.Windows.Forms.ToolStripMenuItem criticalResultToolStripMenuItem;
        
        Infragistics.Win.UltraWinToolbars.ButtonTool ribbonToolCriticalResult;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public Velneto.LandeTor.UI.Main_Components.WorkItems.HoldCheckBox holdCheckBox1;
        private System.Windows.Forms.CheckBox chkPresented;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterEvent(this, "OnContextChanged", new Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextChanged(ContextAwareExternallyControlledForm_OnContextChanged));
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterEvent(this, "OnDataRetrieved", new System.EventHandler(ContextAwareExternallyControlledForm_OnDataRetrieved));
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterEvent(this, "Load", new System.EventHandler(ContextAwareExternallyControlledForm_Load));
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterEvent(this, "AfterContextChanged", new System.EventHandler(this.ContextAwareExternalReportingForm_AfterContextChanged));

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareExternalReportingForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemReporting = new System.Windows.Forms.ToolStripMenuItem();
            this.criticalResultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkPresented = new System.Windows.Forms.CheckBox();
            this.holdCheckBox1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.HoldCheckBox();
            this.contextAwareDWContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 460);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(799, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(799, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(799, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 460);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 460);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(799, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(799, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(799, 95);
            this.dockableWindow1.TabIndex = 14;
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 432);
            this.windowDockingArea3.Size = new System.Drawing.Size(799, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(799, 23);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(799, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 360);
            this.windowDockingArea2.Size = new System.Drawing.Size(799, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(799, 95);
            this.dockableWindow2.TabIndex = 16;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(799, 23);
            this.dockableWindow3.TabIndex = 15;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemReporting});
            this.menuStrip1.Location = new System.Drawing.Point(268, 25);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(270, 24);
            this.menuStrip1.TabIndex = 20;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // toolStripMenuItemReporting
            // 
            this.toolStripMenuItemReporting.AccessibleName = "UI.PPS.ReportingMenu";
            this.toolStripMenuItemReporting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.criticalResultToolStripMenuItem});
            this.toolStripMenuItemReporting.Name = "toolStripMenuItemReporting";
            this.toolStripMenuItemReporting.Size = new System.Drawing.Size(71, 20);
            this.toolStripMenuItemReporting.Text = "Reporting";
            // 
            // criticalResultToolStripMenuItem
            // 
            this.criticalResultToolStripMenuItem.AccessibleName = "UI.CriticalResults.CriticalResultsCreate";
            this.criticalResultToolStripMenuItem.Name = "criticalResultToolStripMenuItem";
            this.criticalResultToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.criticalResultToolStripMenuItem.Text = "Critical Result";
            this.criticalResultToolStripMenuItem.Click += new System.EventHandler(this.criticalResultToolStripMenuItem_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.flowLayoutPanel1.Controls.Add(this.chkPresented);
            this.flowLayoutPanel1.Controls.Add(this.holdCheckBox1);
            this.flowLayoutPanel1.Controls.Add(this.menuStrip1);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 204);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(500, 25);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(799, 25);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // chkPresented
            // 
            this.chkPresented.AccessibleName = "UI.PPS.VueReporting.Presentation.Presented";
            this.chkPresented.AutoSize = true;
            this.chkPresented.Location = new System.Drawing.Point(3, 3);
            this.chkPresented.Name = "chkPresented";
            this.chkPresented.Size = new System.Drawing.Size(74, 17);
            this.chkPresented.TabIndex = 21;
            this.chkPresented.Text = "Presented";
            this.chkPresented.UseVisualStyleBackColor = true;
            this.chkPresented.Visible = false;
            this.chkPresented.CheckedChanged += new System.EventHandler(this.chkPresented_CheckedChanged);
            // 
            // holdCheckBox1
            // 
            this.holdCheckBox1.AccessibleName = "UI.PPS.VueReporting.OnHold";
            this.holdCheckBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.holdCheckBox1.AutoSize = true;
            this.holdCheckBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.holdCheckBox1.Checked = false;
            this.holdCheckBox1.DisplayText = "On Hold";
            this.holdCheckBox1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.holdCheckBox1.Location = new System.Drawing.Point(83, 3);
            this.holdCheckBox1.Name = "holdCheckBox1";
            this.holdCheckBox1.ParentContextForm = null;
            this.holdCheckBox1.ParentControl = null;
            this.holdCheckBox1.Size = new System.Drawing.Size(74, 19);
            this.holdCheckBox1.TabIndex = 18;
            // 
            // contextAwareDWContainer1
            // 
            this.contextAwareDWContainer1.DataWindowName = "ExternalReportingRadiologist";
            this.contextAwareDWContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextAwareDWContainer1.HasChanges = false;
            this.contextAwareDWContainer1.Location = new System.Drawing.Point(0, 0);
            this.contextAwareDWContainer1.Name = "contextAwareDWContainer1";
            this.contextAwareDWContainer1.Size = new System.Drawing.Size(799, 360);
            this.contextAwareDWContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.contextAwareDWContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(799, 360);
            this.panel1.TabIndex = 13;
            // 
            // ContextAwareExternalReportingForm
            // 
            this.AccessibleName = "UI.PPS.VueReporting.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(799, 460);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.panel1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ContextAwareExternalReportingForm";
            this.Text = "ContextAwareExternallyControlledForm";
            this.WebServiceMethod = "getDictationAndReport";
            this.BeforeDataSaved += new System.EventHandler(this.ContextAwareExternalReportingForm_BeforeDataSaved);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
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
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
