namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    partial class DashboardTilePanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.utpTilePanel = new Infragistics.Win.Misc.UltraTilePanel();
            this.ultraTile1 = new Infragistics.Win.Misc.UltraTile();
            this.cmsDrillDown = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsTitleSeperatorTop = new System.Windows.Forms.ToolStripSeparator();
            this.tstbContextDrillDownTitle = new System.Windows.Forms.ToolStripTextBox();
            this.tsTitleSeperatorBottom = new System.Windows.Forms.ToolStripSeparator();
            this.openWorklistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.utpTilePanel)).BeginInit();
            this.utpTilePanel.SuspendLayout();
            this.cmsDrillDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // utpTilePanel
            // 
            this.utpTilePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.utpTilePanel.Location = new System.Drawing.Point(0, 0);
            this.utpTilePanel.MaximumColumns = 100;
            this.utpTilePanel.MaximumRows = 100;
            this.utpTilePanel.MinimumColumns = 4;
            this.utpTilePanel.MinimumRows = 2;
            this.utpTilePanel.Name = "utpTilePanel";
            this.utpTilePanel.NormalModeDimensions = new System.Drawing.Size(0, 0);
            this.utpTilePanel.Size = new System.Drawing.Size(396, 312);
            this.utpTilePanel.StyleSetName = "Dashboard";
            this.utpTilePanel.TabIndex = 0;
            this.utpTilePanel.TileSettings.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance1.FontData.BoldAsString = "True";
            appearance1.FontData.SizeInPoints = 12F;
            appearance1.TextHAlignAsString = "Center";
            appearance1.TextVAlignAsString = "Middle";
            this.utpTilePanel.TileSettings.HeaderAppearance = appearance1;
            this.utpTilePanel.TileSettings.ShowTileShadow = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ultraTile1
            // 
            this.ultraTile1.Name = "ultraTile1";
            this.ultraTile1.TabIndex = 0;
            // 
            // cmsDrillDown
            // 
            this.cmsDrillDown.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openWorklistToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.tsTitleSeperatorTop,
            this.tstbContextDrillDownTitle,
            this.tsTitleSeperatorBottom});
            this.cmsDrillDown.Name = "contextMenuStrip1";
            this.cmsDrillDown.Size = new System.Drawing.Size(201, 122);
            this.cmsDrillDown.Opening += new System.ComponentModel.CancelEventHandler(this.cmsDrillDown_Opening);
            // 
            // tsTitleSeperatorTop
            // 
            this.tsTitleSeperatorTop.Name = "tsTitleSeperatorTop";
            this.tsTitleSeperatorTop.Size = new System.Drawing.Size(197, 6);
            // 
            // tstbContextDrillDownTitle
            // 
            this.tstbContextDrillDownTitle.BackColor = System.Drawing.SystemColors.Info;
            this.tstbContextDrillDownTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tstbContextDrillDownTitle.Enabled = false;
            this.tstbContextDrillDownTitle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tstbContextDrillDownTitle.Name = "tstbContextDrillDownTitle";
            this.tstbContextDrillDownTitle.ReadOnly = true;
            this.tstbContextDrillDownTitle.Size = new System.Drawing.Size(140, 16);
            this.tstbContextDrillDownTitle.Text = "CONTEXT TITLE";
            this.tstbContextDrillDownTitle.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tsTitleSeperatorBottom
            // 
            this.tsTitleSeperatorBottom.Name = "tsTitleSeperatorBottom";
            this.tsTitleSeperatorBottom.Size = new System.Drawing.Size(197, 6);
            // 
            // openWorklistToolStripMenuItem
            // 
            this.openWorklistToolStripMenuItem.Name = "openWorklistToolStripMenuItem";
            this.openWorklistToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.openWorklistToolStripMenuItem.Text = "Open Worklist";
            this.openWorklistToolStripMenuItem.Click += new System.EventHandler(this.openWorklistToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.copyToolStripMenuItem.Text = "Copy KPI";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.pasteToolStripMenuItem.Text = "Paste KPI";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // DashboardTilePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.utpTilePanel);
            this.Name = "DashboardTilePanel";
            this.Size = new System.Drawing.Size(396, 312);
            ((System.ComponentModel.ISupportInitialize)(this.utpTilePanel)).EndInit();
            this.utpTilePanel.ResumeLayout(false);
            this.cmsDrillDown.ResumeLayout(false);
            this.cmsDrillDown.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraTilePanel utpTilePanel;
        private Infragistics.Win.Misc.UltraTile ultraTile1;
        private System.Windows.Forms.ContextMenuStrip cmsDrillDown;
        private System.Windows.Forms.ToolStripMenuItem openWorklistToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator tsTitleSeperatorTop;
        private System.Windows.Forms.ToolStripTextBox tstbContextDrillDownTitle;
        private System.Windows.Forms.ToolStripSeparator tsTitleSeperatorBottom;
    }
}
