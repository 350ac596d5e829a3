namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    public partial class DashboardContainerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The tab control holding the dashboard tabs.
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl1;

        /// <summary>
        /// The shared controls page of the tab control.
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage tabControlDashboard;

        /// <summary>
        /// Context menu shown on the tabs.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip tabContextMenu;

        /// <summary>
        /// Rename menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;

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
            this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.tabControlDashboard = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.tabContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
            this.ultraTabControl1.SuspendLayout();
            this.tabContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabControl1
            // 
            this.ultraTabControl1.AllowTabMoving = true;
            this.ultraTabControl1.CloseButtonLocation = Infragistics.Win.UltraWinTabs.TabCloseButtonLocation.Tab;
            this.ultraTabControl1.Controls.Add(this.tabControlDashboard);
            this.ultraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.ultraTabControl1.Name = "ultraTabControl1";
            this.ultraTabControl1.StyleSetName = "Dashboard";
            this.ultraTabControl1.NewTabButtonLocation = Infragistics.Win.UltraWinTabs.NewTabButtonLocation.AfterLastTab;
            this.ultraTabControl1.SharedControlsPage = this.tabControlDashboard;
            this.ultraTabControl1.ShowNewTabButtonWithoutTabs = true;
            this.ultraTabControl1.Size = new System.Drawing.Size(977, 541);
            this.ultraTabControl1.TabCloseButtonVisibility = Infragistics.Win.UltraWinTabs.TabCloseButtonVisibility.WhenSelected;
            this.ultraTabControl1.TabIndex = 0;
            this.ultraTabControl1.TabClosing += new Infragistics.Win.UltraWinTabControl.TabClosingEventHandler(this.ultraTabControl1_TabClosing);
            this.ultraTabControl1.AfterNewTabButtonClicked += new Infragistics.Win.UltraWinTabControl.AfterNewTabButtonClickedEventHandler(this.ultraTabControl1_AfterNewTabButtonClicked);
            // 
            // tabControlDashboard
            // 
            this.tabControlDashboard.Location = new System.Drawing.Point(1, 20);
            this.tabControlDashboard.Name = "tabControlDashboard";
            this.tabControlDashboard.Size = new System.Drawing.Size(973, 518);
            // 
            // tabContextMenu
            // 
            this.tabContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renameToolStripMenuItem});
            this.tabContextMenu.Name = "tabContextMenu";
            this.tabContextMenu.Size = new System.Drawing.Size(118, 26);
            this.tabContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.tabContextMenu_Opening);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // DashboardContainerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(977, 541);
            this.Controls.Add(this.ultraTabControl1);
            this.Name = "DashboardContainerForm";
            this.Text = "Dashboard";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DashboardContainerForm_FormClosed);
            this.Load += new System.EventHandler(this.DashboardFormContainer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
            this.ultraTabControl1.ResumeLayout(false);
            this.tabContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
