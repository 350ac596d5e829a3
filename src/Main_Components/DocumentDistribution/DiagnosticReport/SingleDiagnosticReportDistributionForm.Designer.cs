namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
    partial class SingleDiagnosticReportDistributionForm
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            this.grbBottom = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbxPreview = new System.Windows.Forms.CheckBox();
            this.btnDistribute = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cbxSetApproved = new System.Windows.Forms.CheckBox();
            this.grbOptions = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.rdbPrint = new System.Windows.Forms.RadioButton();
            this.rdbEmail = new System.Windows.Forms.RadioButton();
            this.rdbFax = new System.Windows.Forms.RadioButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ugDistributionList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.grbBottom.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugDistributionList)).BeginInit();
            this.SuspendLayout();
            // 
            // grbBottom
            // 
            this.grbBottom.BackColor = System.Drawing.Color.Transparent;
            this.grbBottom.Controls.Add(this.flowLayoutPanel2);
            this.grbBottom.Controls.Add(this.cbxSetApproved);
            this.grbBottom.Controls.Add(this.grbOptions);
            this.grbBottom.Controls.Add(this.flowLayoutPanel1);
            this.grbBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grbBottom.Location = new System.Drawing.Point(0, 197);
            this.grbBottom.Name = "grbBottom";
            this.grbBottom.Size = new System.Drawing.Size(778, 178);
            this.grbBottom.TabIndex = 10;
            this.grbBottom.TabStop = false;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.flowLayoutPanel2.Controls.Add(this.cbxPreview);
            this.flowLayoutPanel2.Controls.Add(this.btnDistribute);
            this.flowLayoutPanel2.Controls.Add(this.btnClose);
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(673, 48);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(103, 111);
            this.flowLayoutPanel2.TabIndex = 6;
            // 
            // cbxPreview
            // 
            this.cbxPreview.AccessibleName = "UI.Misc.DocumentPicker.PreviewEdit";
            this.cbxPreview.AutoSize = true;
            this.cbxPreview.Location = new System.Drawing.Point(3, 3);
            this.cbxPreview.Name = "cbxPreview";
            this.cbxPreview.Size = new System.Drawing.Size(64, 17);
            this.cbxPreview.TabIndex = 8;
            this.cbxPreview.Text = "Preview";
            this.cbxPreview.UseVisualStyleBackColor = true;
            this.cbxPreview.CheckedChanged += new System.EventHandler(this.chkPreview_CheckedChanged);
            // 
            // btnDistribute
            // 
            this.btnDistribute.AccessibleName = "UI.Misc.DocumentPicker.Buttons.Print";
            this.btnDistribute.Location = new System.Drawing.Point(3, 26);
            this.btnDistribute.Name = "btnDistribute";
            this.btnDistribute.Size = new System.Drawing.Size(75, 23);
            this.btnDistribute.TabIndex = 6;
            this.btnDistribute.Text = "Distribute";
            this.btnDistribute.UseVisualStyleBackColor = true;
            this.btnDistribute.Click += new System.EventHandler(this.btnDistribute_Click);
            // 
            // btnClose
            // 
            this.btnClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnClose.Location = new System.Drawing.Point(3, 55);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cbxSetApproved
            // 
            this.cbxSetApproved.AccessibleName = "UI.PPS.Report.ApproveAndPrint";
            this.cbxSetApproved.AutoSize = true;
            this.cbxSetApproved.Location = new System.Drawing.Point(36, 152);
            this.cbxSetApproved.Name = "cbxSetApproved";
            this.cbxSetApproved.Size = new System.Drawing.Size(138, 17);
            this.cbxSetApproved.TabIndex = 9;
            this.cbxSetApproved.Text = "Set Report to Approved";
            this.cbxSetApproved.UseVisualStyleBackColor = true;
            // 
            // grbOptions
            // 
            this.grbOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.grbOptions.Location = new System.Drawing.Point(23, 33);
            this.grbOptions.Name = "grbOptions";
            this.grbOptions.Padding = new System.Windows.Forms.Padding(8, 7, 8, 3);
            this.grbOptions.Size = new System.Drawing.Size(580, 112);
            this.grbOptions.TabIndex = 7;
            this.grbOptions.TabStop = false;
            this.grbOptions.Text = "Distribution Details";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.rdbPrint);
            this.flowLayoutPanel1.Controls.Add(this.rdbEmail);
            this.flowLayoutPanel1.Controls.Add(this.rdbFax);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(26, 8);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(7, 0, 0, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(637, 30);
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // rdbPrint
            // 
            this.rdbPrint.AutoSize = true;
            this.rdbPrint.Location = new System.Drawing.Point(10, 3);
            this.rdbPrint.Name = "rdbPrint";
            this.rdbPrint.Size = new System.Drawing.Size(46, 17);
            this.rdbPrint.TabIndex = 2;
            this.rdbPrint.Text = "Print";
            this.rdbPrint.UseVisualStyleBackColor = true;
            // 
            // rdbEmail
            // 
            this.rdbEmail.AutoSize = true;
            this.rdbEmail.Location = new System.Drawing.Point(62, 3);
            this.rdbEmail.Name = "rdbEmail";
            this.rdbEmail.Size = new System.Drawing.Size(50, 17);
            this.rdbEmail.TabIndex = 3;
            this.rdbEmail.Text = "Email";
            this.rdbEmail.UseVisualStyleBackColor = true;
            // 
            // rdbFax
            // 
            this.rdbFax.AutoSize = true;
            this.rdbFax.Location = new System.Drawing.Point(118, 3);
            this.rdbFax.Name = "rdbFax";
            this.rdbFax.Size = new System.Drawing.Size(42, 17);
            this.rdbFax.TabIndex = 4;
            this.rdbFax.Text = "Fax";
            this.rdbFax.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ugDistributionList);
            this.splitContainer1.Panel1MinSize = 40;
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(778, 197);
            this.splitContainer1.SplitterDistance = 116;
            this.splitContainer1.TabIndex = 11;
            // 
            // ugDistributionList
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugDistributionList.DisplayLayout.Appearance = appearance1;
            this.ugDistributionList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.ugDistributionList.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugDistributionList.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance3.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance3.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance3.BorderColor = System.Drawing.SystemColors.Window;
            this.ugDistributionList.DisplayLayout.GroupByBox.Appearance = appearance3;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugDistributionList.DisplayLayout.GroupByBox.BandLabelAppearance = appearance4;
            this.ugDistributionList.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugDistributionList.DisplayLayout.GroupByBox.Hidden = true;
            appearance5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance5.BackColor2 = System.Drawing.SystemColors.Control;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugDistributionList.DisplayLayout.GroupByBox.PromptAppearance = appearance5;
            this.ugDistributionList.DisplayLayout.MaxColScrollRegions = 1;
            this.ugDistributionList.DisplayLayout.MaxRowScrollRegions = 1;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugDistributionList.DisplayLayout.Override.ActiveCellAppearance = appearance6;
            appearance7.BackColor = System.Drawing.SystemColors.Highlight;
            appearance7.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugDistributionList.DisplayLayout.Override.ActiveRowAppearance = appearance7;
            this.ugDistributionList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugDistributionList.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.ugDistributionList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugDistributionList.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugDistributionList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugDistributionList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            this.ugDistributionList.DisplayLayout.Override.CardAreaAppearance = appearance8;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            appearance9.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugDistributionList.DisplayLayout.Override.CellAppearance = appearance9;
            this.ugDistributionList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugDistributionList.DisplayLayout.Override.CellPadding = 0;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.ugDistributionList.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            appearance11.TextHAlignAsString = "Left";
            this.ugDistributionList.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.ugDistributionList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugDistributionList.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance15.BackColor = System.Drawing.SystemColors.Window;
            appearance15.BorderColor = System.Drawing.Color.Silver;
            this.ugDistributionList.DisplayLayout.Override.RowAppearance = appearance15;
            this.ugDistributionList.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugDistributionList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugDistributionList.DisplayLayout.Override.TemplateAddRowAppearance = appearance16;
            this.ugDistributionList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugDistributionList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugDistributionList.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ugDistributionList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugDistributionList.Location = new System.Drawing.Point(0, 0);
            this.ugDistributionList.Name = "ugDistributionList";
            this.ugDistributionList.Size = new System.Drawing.Size(778, 197);
            this.ugDistributionList.TabIndex = 0;
            this.ugDistributionList.Text = "ultraGrid1";
            this.ugDistributionList.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridDocuments_AfterSelectChange);
            // 
            // SingleDiagnosticReportDistributionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(778, 375);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.grbBottom);
            this.MinimumSize = new System.Drawing.Size(794, 413);
            this.Name = "SingleDiagnosticReportDistributionForm";
            this.Text = "Single Diagnostic Report Distribution";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.SingleDiagnosticReportDistributionForm_Layout);
            this.grbBottom.ResumeLayout(false);
            this.grbBottom.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugDistributionList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grbBottom;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.CheckBox cbxPreview;
        private System.Windows.Forms.Button btnDistribute;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.CheckBox cbxSetApproved;
        private System.Windows.Forms.GroupBox grbOptions;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.RadioButton rdbPrint;
        private System.Windows.Forms.RadioButton rdbEmail;
        private System.Windows.Forms.RadioButton rdbFax;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugDistributionList;
    }
}
