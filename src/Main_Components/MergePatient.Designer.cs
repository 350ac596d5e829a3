using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Main_Components
{
    partial class MergePatient
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Logger.Log(101065);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.txtSrcPID = new System.Windows.Forms.MaskedTextBox();
            this.txtDestPID = new System.Windows.Forms.MaskedTextBox();
            this.srcPatIDLabel = new System.Windows.Forms.Label();
            this.destPatIDLabel = new System.Windows.Forms.Label();
            this.srcMainPanel = new System.Windows.Forms.Panel();
            this.btnSrcPatientSearch = new Infragistics.Win.Misc.UltraButton();
            this.srcDWPanel = new System.Windows.Forms.Panel();
            this.destMainPanel = new System.Windows.Forms.Panel();
            this.btnDestPatientSearch = new Infragistics.Win.Misc.UltraButton();
            this.destDWPanel = new System.Windows.Forms.Panel();
            this.errorProviderFixed1 = new Velneto.LandeTor.r2Common.Controls.ErrorProviderFixed(this.components);
            this.ultraGroupBox1Dest = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnMergePatient = new Infragistics.Win.Misc.UltraButton();
            this.ultraGroupBox1Source = new Infragistics.Win.Misc.UltraGroupBox();
            this.MergePatientToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnClose = new Infragistics.Win.Misc.UltraButton();
            this.panelPatSearch = new Infragistics.Win.Misc.UltraGroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.srcMainPanel.SuspendLayout();
            this.destMainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderFixed1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1Dest)).BeginInit();
            this.ultraGroupBox1Dest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1Source)).BeginInit();
            this.ultraGroupBox1Source.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelPatSearch)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSrcPID
            // 
            this.txtSrcPID.Location = new System.Drawing.Point(20, 44);
            this.txtSrcPID.Name = "txtSrcPID";
            this.txtSrcPID.Size = new System.Drawing.Size(96, 20);
            this.txtSrcPID.TabIndex = 0;
            this.txtSrcPID.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.txtSrcPID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPID_KeyDown);
            this.txtSrcPID.Leave += new System.EventHandler(this.txtPID_Leave);
            this.txtSrcPID.Enter += new System.EventHandler(this.txtSrcPID_Enter);
            // 
            // txtDestPID
            // 
            this.txtDestPID.Location = new System.Drawing.Point(18, 52);
            this.txtDestPID.Name = "txtDestPID";
            this.txtDestPID.Size = new System.Drawing.Size(96, 20);
            this.txtDestPID.TabIndex = 0;
            this.txtDestPID.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.txtDestPID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPID_KeyDown);
            this.txtDestPID.Leave += new System.EventHandler(this.txtPID_Leave);
            this.txtDestPID.Enter += new System.EventHandler(this.txtDestPID_Enter);
            // 
            // srcPatIDLabel
            // 
            this.srcPatIDLabel.AccessibleName = "UI.Patient.Merge.OpenForm";
            this.srcPatIDLabel.AutoSize = true;
            this.srcPatIDLabel.Location = new System.Drawing.Point(17, 28);
            this.srcPatIDLabel.Name = "srcPatIDLabel";
            this.srcPatIDLabel.Size = new System.Drawing.Size(57, 13);
            this.srcPatIDLabel.TabIndex = 666;
            this.srcPatIDLabel.Text = "Patient ID:";
            // 
            // destPatIDLabel
            // 
            this.destPatIDLabel.AccessibleName = "UI.Patient.Merge.OpenForm";
            this.destPatIDLabel.AutoSize = true;
            this.destPatIDLabel.Location = new System.Drawing.Point(15, 36);
            this.destPatIDLabel.Name = "destPatIDLabel";
            this.destPatIDLabel.Size = new System.Drawing.Size(57, 13);
            this.destPatIDLabel.TabIndex = 666;
            this.destPatIDLabel.Text = "Patient ID:";
            // 
            // srcMainPanel
            // 
            this.srcMainPanel.Controls.Add(this.btnSrcPatientSearch);
            this.srcMainPanel.Controls.Add(this.txtSrcPID);
            this.srcMainPanel.Controls.Add(this.srcPatIDLabel);
            this.srcMainPanel.Location = new System.Drawing.Point(6, 31);
            this.srcMainPanel.Name = "srcMainPanel";
            this.srcMainPanel.Size = new System.Drawing.Size(506, 131);
            this.srcMainPanel.TabIndex = 666;
            this.srcMainPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.srcMainPanel_Paint);
            // 
            // btnSrcPatientSearch
            // 
            this.btnSrcPatientSearch.AccessibleName = "UI.Patient.Merge.Buttons.PatientSearch";
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnSrcPatientSearch.Appearance = appearance1;
            this.btnSrcPatientSearch.Location = new System.Drawing.Point(140, 44);
            this.btnSrcPatientSearch.Name = "btnSrcPatientSearch";
            this.btnSrcPatientSearch.Size = new System.Drawing.Size(75, 25);
            this.btnSrcPatientSearch.TabIndex = 1;
            this.btnSrcPatientSearch.Text = "Search";
            this.MergePatientToolTip.SetToolTip(this.btnSrcPatientSearch, "Patient Search");
            this.btnSrcPatientSearch.Click += new System.EventHandler(this.btnSrcPatientSearch_Click);
            // 
            // srcDWPanel
            // 
            this.srcDWPanel.Location = new System.Drawing.Point(242, 31);
            this.srcDWPanel.Name = "srcDWPanel";
            this.srcDWPanel.Size = new System.Drawing.Size(270, 131);
            this.srcDWPanel.TabIndex = 0;
            // 
            // destMainPanel
            // 
            this.destMainPanel.Controls.Add(this.btnDestPatientSearch);
            this.destMainPanel.Controls.Add(this.destPatIDLabel);
            this.destMainPanel.Controls.Add(this.txtDestPID);
            this.destMainPanel.Location = new System.Drawing.Point(8, 28);
            this.destMainPanel.Name = "destMainPanel";
            this.destMainPanel.Size = new System.Drawing.Size(506, 131);
            this.destMainPanel.TabIndex = 666;
            // 
            // btnDestPatientSearch
            // 
            this.btnDestPatientSearch.AccessibleName = "UI.Patient.Merge.Buttons.PatientSearch";
            appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance2.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnDestPatientSearch.Appearance = appearance2;
            this.btnDestPatientSearch.Location = new System.Drawing.Point(138, 50);
            this.btnDestPatientSearch.Name = "btnDestPatientSearch";
            this.btnDestPatientSearch.Size = new System.Drawing.Size(75, 25);
            this.btnDestPatientSearch.TabIndex = 1;
            this.btnDestPatientSearch.Text = "Search";
            this.MergePatientToolTip.SetToolTip(this.btnDestPatientSearch, "Patient Search");
            this.btnDestPatientSearch.Click += new System.EventHandler(this.btnDestPatientSearch_Click);
            // 
            // destDWPanel
            // 
            this.destDWPanel.Location = new System.Drawing.Point(242, 28);
            this.destDWPanel.Name = "destDWPanel";
            this.destDWPanel.Size = new System.Drawing.Size(271, 131);
            this.destDWPanel.TabIndex = 0;
            // 
            // errorProviderFixed1
            // 
            this.errorProviderFixed1.ContainerControl = this;
            // 
            // ultraGroupBox1Dest
            // 
            this.ultraGroupBox1Dest.AccessibleName = "UI.Patient.Merge.OpenForm";
            this.ultraGroupBox1Dest.Controls.Add(this.destDWPanel);
            this.ultraGroupBox1Dest.Controls.Add(this.destMainPanel);
            this.ultraGroupBox1Dest.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopOnBorder;
            this.ultraGroupBox1Dest.Location = new System.Drawing.Point(0, 181);
            this.ultraGroupBox1Dest.Name = "ultraGroupBox1Dest";
            this.ultraGroupBox1Dest.Size = new System.Drawing.Size(530, 168);
            this.ultraGroupBox1Dest.TabIndex = 0;
            this.ultraGroupBox1Dest.Text = "Destination Patient";
            // 
            // btnMergePatient
            // 
            this.btnMergePatient.AccessibleName = "UI.Patient.Merge.Buttons.Merge";
            this.btnMergePatient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMergePatient.Location = new System.Drawing.Point(391, 3);
            this.btnMergePatient.Name = "btnMergePatient";
            this.btnMergePatient.Size = new System.Drawing.Size(75, 25);
            this.btnMergePatient.TabIndex = 0;
            this.btnMergePatient.Text = "Merge";
            this.MergePatientToolTip.SetToolTip(this.btnMergePatient, "Merge Patient");
            this.btnMergePatient.Click += new System.EventHandler(this.btnMergePatient_Click);
            // 
            // ultraGroupBox1Source
            // 
            this.ultraGroupBox1Source.AccessibleName = "UI.Patient.Merge.OpenForm";
            this.ultraGroupBox1Source.Controls.Add(this.srcDWPanel);
            this.ultraGroupBox1Source.Controls.Add(this.srcMainPanel);
            this.ultraGroupBox1Source.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopOnBorder;
            this.ultraGroupBox1Source.Location = new System.Drawing.Point(0, 7);
            this.ultraGroupBox1Source.Name = "ultraGroupBox1Source";
            this.ultraGroupBox1Source.Size = new System.Drawing.Size(530, 168);
            this.ultraGroupBox1Source.TabIndex = 0;
            this.ultraGroupBox1Source.Text = "Source Patient";
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(472, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.MergePatientToolTip.SetToolTip(this.btnClose, "Merge Patient");
            this.btnClose.Click += new System.EventHandler(this.ultraButton1_Click);
            // 
            // panelPatSearch
            // 
            this.panelPatSearch.Location = new System.Drawing.Point(49, 369);
            this.panelPatSearch.Name = "panelPatSearch";
            this.panelPatSearch.Size = new System.Drawing.Size(200, 67);
            this.panelPatSearch.TabIndex = 2;
            this.panelPatSearch.Text = "ultraGroupBox1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Controls.Add(this.btnMergePatient);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 432);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(550, 32);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // MergePatient
            // 
            this.AccessibleName = "UI.Patient.Merge.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(550, 464);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.panelPatSearch);
            this.Controls.Add(this.ultraGroupBox1Dest);
            this.Controls.Add(this.ultraGroupBox1Source);
            this.MinimumSize = new System.Drawing.Size(558, 498);
            this.Name = "MergePatient";
            this.Text = "Merge Patient";
            this.Load += new System.EventHandler(this.MergePatient_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.MergePatient_Layout);
            this.srcMainPanel.ResumeLayout(false);
            this.srcMainPanel.PerformLayout();
            this.destMainPanel.ResumeLayout(false);
            this.destMainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderFixed1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1Dest)).EndInit();
            this.ultraGroupBox1Dest.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1Source)).EndInit();
            this.ultraGroupBox1Source.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelPatSearch)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MaskedTextBox txtSrcPID;
        private System.Windows.Forms.MaskedTextBox txtDestPID;
        private System.Windows.Forms.Label srcPatIDLabel;
        private System.Windows.Forms.Label destPatIDLabel;
        private System.Windows.Forms.Panel srcMainPanel;
        private System.Windows.Forms.Panel destMainPanel;
        private Velneto.LandeTor.r2Common.Controls.ErrorProviderFixed errorProviderFixed1;
        private Infragistics.Win.Misc.UltraButton btnSrcPatientSearch;
        private Infragistics.Win.Misc.UltraButton btnDestPatientSearch;
        private System.Windows.Forms.Panel srcDWPanel;
        private System.Windows.Forms.Panel destDWPanel;
        private Infragistics.Win.Misc.UltraButton btnMergePatient;
        private System.Windows.Forms.ToolTip MergePatientToolTip;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1Dest;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1Source;
        private Infragistics.Win.Misc.UltraGroupBox panelPatSearch;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Infragistics.Win.Misc.UltraButton btnClose;
    }
}
