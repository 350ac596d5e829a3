using Microsoft.Practices.CompositeUI.WinForms;

namespace Qualerex.MassScheduling
{
    partial class MassSchedulingShell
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
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MainWorkspace = new Microsoft.Practices.CompositeUI.WinForms.TabWorkspace();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(284, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // MainWorkspace
            // 
            this.MainWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainWorkspace.Location = new System.Drawing.Point(0, 0);
            this.MainWorkspace.Name = "MainWorkspace";
            this.MainWorkspace.SelectedIndex = 0;
            this.MainWorkspace.Size = new System.Drawing.Size(284, 262);
            this.MainWorkspace.TabIndex = 1;
            // 
            // refreshTimer
            // 
            this.refreshTimer.Enabled = true;
            this.refreshTimer.Interval = 300000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // MassSchedulingShell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.MainWorkspace);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MassSchedulingShell";
            this.Text = "Mass Scheduling";
            this.Activated += new System.EventHandler(this.MassSchedulingShell_Activated);
            this.Deactivate += new System.EventHandler(this.MassSchedulingShell_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MassSchedulingShell_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private TabWorkspace MainWorkspace;
        private System.Windows.Forms.Timer refreshTimer;
    }
}
