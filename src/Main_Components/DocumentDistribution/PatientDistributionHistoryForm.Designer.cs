namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution
{
    partial class PatientDistributionHistoryForm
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
            this.rdbOrderRequisitions = new System.Windows.Forms.RadioButton();
            this.rdbPatientLetters = new System.Windows.Forms.RadioButton();
            this.rdbDiagnosticReports = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.grbOutput = new System.Windows.Forms.GroupBox();
            this.txtOutput = new System.Windows.Forms.RichTextBox();
            this.spltGrid = new System.Windows.Forms.SplitContainer();
            this.btnClose = new System.Windows.Forms.Button();
            this.cbxShowAll = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.stbStatusBar = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.flowLayoutPanel1.SuspendLayout();
            this.grbOutput.SuspendLayout();
            this.spltGrid.Panel2.SuspendLayout();
            this.spltGrid.SuspendLayout();
            this.panel1.SuspendLayout();
            this.stbStatusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdbOrderRequisitions
            // 
            this.rdbOrderRequisitions.AutoSize = true;
            this.rdbOrderRequisitions.Location = new System.Drawing.Point(238, 13);
            this.rdbOrderRequisitions.Name = "rdbOrderRequisitions";
            this.rdbOrderRequisitions.Size = new System.Drawing.Size(111, 17);
            this.rdbOrderRequisitions.TabIndex = 2;
            this.rdbOrderRequisitions.Text = "Order Requisitions";
            this.rdbOrderRequisitions.UseVisualStyleBackColor = true;
            // 
            // rdbPatientLetters
            // 
            this.rdbPatientLetters.AutoSize = true;
            this.rdbPatientLetters.Location = new System.Drawing.Point(139, 13);
            this.rdbPatientLetters.Name = "rdbPatientLetters";
            this.rdbPatientLetters.Size = new System.Drawing.Size(93, 17);
            this.rdbPatientLetters.TabIndex = 1;
            this.rdbPatientLetters.Text = "Patient Letters";
            this.rdbPatientLetters.UseVisualStyleBackColor = true;
            // 
            // rdbDiagnosticReports
            // 
            this.rdbDiagnosticReports.AutoSize = true;
            this.rdbDiagnosticReports.Location = new System.Drawing.Point(18, 13);
            this.rdbDiagnosticReports.Name = "rdbDiagnosticReports";
            this.rdbDiagnosticReports.Size = new System.Drawing.Size(115, 17);
            this.rdbDiagnosticReports.TabIndex = 0;
            this.rdbDiagnosticReports.Text = "Diagnostic Reports";
            this.rdbDiagnosticReports.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flowLayoutPanel1.Controls.Add(this.rdbDiagnosticReports);
            this.flowLayoutPanel1.Controls.Add(this.rdbPatientLetters);
            this.flowLayoutPanel1.Controls.Add(this.rdbOrderRequisitions);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(15, 10, 10, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1038, 43);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // grbOutput
            // 
            this.grbOutput.Controls.Add(this.txtOutput);
            this.grbOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grbOutput.Location = new System.Drawing.Point(10, 0);
            this.grbOutput.Name = "grbOutput";
            this.grbOutput.Size = new System.Drawing.Size(1018, 75);
            this.grbOutput.TabIndex = 0;
            this.grbOutput.TabStop = false;
            this.grbOutput.Text = "Output";
            // 
            // txtOutput
            // 
            this.txtOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtOutput.Location = new System.Drawing.Point(3, 16);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            this.txtOutput.Size = new System.Drawing.Size(1012, 56);
            this.txtOutput.TabIndex = 1;
            this.txtOutput.Text = "";
            // 
            // spltGrid
            // 
            this.spltGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spltGrid.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.spltGrid.Location = new System.Drawing.Point(0, 43);
            this.spltGrid.Name = "spltGrid";
            this.spltGrid.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spltGrid.Panel2
            // 
            this.spltGrid.Panel2.Controls.Add(this.grbOutput);
            this.spltGrid.Panel2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 5);
            this.spltGrid.Panel2MinSize = 80;
            this.spltGrid.Size = new System.Drawing.Size(1038, 342);
            this.spltGrid.SplitterDistance = 258;
            this.spltGrid.TabIndex = 3;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(949, 7);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cbxShowAll
            // 
            this.cbxShowAll.AutoSize = true;
            this.cbxShowAll.Location = new System.Drawing.Point(16, 8);
            this.cbxShowAll.Name = "cbxShowAll";
            this.cbxShowAll.Size = new System.Drawing.Size(166, 17);
            this.cbxShowAll.TabIndex = 2;
            this.cbxShowAll.Text = "Show all patient\'s distributions";
            this.cbxShowAll.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbxShowAll);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 385);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1038, 36);
            this.panel1.TabIndex = 2;
            // 
            // stbStatusBar
            // 
            this.stbStatusBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.stbStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.stbStatusBar.Location = new System.Drawing.Point(0, 421);
            this.stbStatusBar.Name = "stbStatusBar";
            this.stbStatusBar.Size = new System.Drawing.Size(1038, 24);
            this.stbStatusBar.TabIndex = 4;
            this.stbStatusBar.Text = "statusStrip1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Top;
            this.toolStripStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(992, 19);
            this.toolStripStatusLabel.Spring = true;
            this.toolStripStatusLabel.Text = "toolStripStatusLabel1";
            // 
            // PatientDistributionHistoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 445);
            this.Controls.Add(this.spltGrid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.stbStatusBar);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(800, 400);
            this.Name = "PatientDistributionHistoryForm";
            this.Text = "Patient Distribution History";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PatientDistributionHistoryForm_FormClosing);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.grbOutput.ResumeLayout(false);
            this.spltGrid.Panel2.ResumeLayout(false);
            this.spltGrid.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.stbStatusBar.ResumeLayout(false);
            this.stbStatusBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rdbOrderRequisitions;
        private System.Windows.Forms.RadioButton rdbPatientLetters;
        private System.Windows.Forms.RadioButton rdbDiagnosticReports;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.GroupBox grbOutput;
        private System.Windows.Forms.RichTextBox txtOutput;
        private System.Windows.Forms.SplitContainer spltGrid;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.CheckBox cbxShowAll;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.StatusStrip stbStatusBar;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
    }
}
