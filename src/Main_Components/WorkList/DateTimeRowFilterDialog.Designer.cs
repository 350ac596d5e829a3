namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    partial class DateTimeRowFilterDialog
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.cbxOp1 = new System.Windows.Forms.ComboBox();
            this.nudAdd1 = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbxUnit1 = new System.Windows.Forms.ComboBox();
            this.cbxDate1 = new System.Windows.Forms.ComboBox();
            this.cbxDate2 = new System.Windows.Forms.ComboBox();
            this.cbxUnit2 = new System.Windows.Forms.ComboBox();
            this.nudAdd2 = new System.Windows.Forms.NumericUpDown();
            this.cbxOp2 = new System.Windows.Forms.ComboBox();
            this.chkAnd2 = new System.Windows.Forms.CheckBox();
            this.chkAnd3 = new System.Windows.Forms.CheckBox();
            this.cbxDate3 = new System.Windows.Forms.ComboBox();
            this.cbxUnit3 = new System.Windows.Forms.ComboBox();
            this.nudAdd3 = new System.Windows.Forms.NumericUpDown();
            this.cbxOp3 = new System.Windows.Forms.ComboBox();
            this.txtRes1 = new System.Windows.Forms.TextBox();
            this.txtRes2 = new System.Windows.Forms.TextBox();
            this.txtRes3 = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblObsolete = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudAdd1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAdd2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAdd3)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(543, 135);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.AccessibleName = "UI";
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(462, 135);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // cbxOp1
            // 
            this.cbxOp1.FormattingEnabled = true;
            this.cbxOp1.Location = new System.Drawing.Point(67, 35);
            this.cbxOp1.Name = "cbxOp1";
            this.cbxOp1.Size = new System.Drawing.Size(75, 21);
            this.cbxOp1.TabIndex = 2;
            // 
            // nudAdd1
            // 
            this.nudAdd1.Location = new System.Drawing.Point(291, 36);
            this.nudAdd1.Name = "nudAdd1";
            this.nudAdd1.Size = new System.Drawing.Size(75, 20);
            this.nudAdd1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(64, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Operator";
            // 
            // label2
            // 
            this.label2.AccessibleName = "UI";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(155, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Date";
            // 
            // label3
            // 
            this.label3.AccessibleName = "UI";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(288, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Add (+/-)";
            // 
            // label5
            // 
            this.label5.AccessibleName = "UI";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(369, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Unit:";
            // 
            // cbxUnit1
            // 
            this.cbxUnit1.FormattingEnabled = true;
            this.cbxUnit1.Location = new System.Drawing.Point(372, 35);
            this.cbxUnit1.Name = "cbxUnit1";
            this.cbxUnit1.Size = new System.Drawing.Size(75, 21);
            this.cbxUnit1.TabIndex = 8;
            // 
            // cbxDate1
            // 
            this.cbxDate1.FormattingEnabled = true;
            this.cbxDate1.Location = new System.Drawing.Point(148, 35);
            this.cbxDate1.Name = "cbxDate1";
            this.cbxDate1.Size = new System.Drawing.Size(137, 21);
            this.cbxDate1.TabIndex = 10;
            // 
            // cbxDate2
            // 
            this.cbxDate2.Enabled = false;
            this.cbxDate2.FormattingEnabled = true;
            this.cbxDate2.Location = new System.Drawing.Point(148, 62);
            this.cbxDate2.Name = "cbxDate2";
            this.cbxDate2.Size = new System.Drawing.Size(137, 21);
            this.cbxDate2.TabIndex = 18;
            // 
            // cbxUnit2
            // 
            this.cbxUnit2.Enabled = false;
            this.cbxUnit2.FormattingEnabled = true;
            this.cbxUnit2.Location = new System.Drawing.Point(372, 62);
            this.cbxUnit2.Name = "cbxUnit2";
            this.cbxUnit2.Size = new System.Drawing.Size(75, 21);
            this.cbxUnit2.TabIndex = 16;
            // 
            // nudAdd2
            // 
            this.nudAdd2.Enabled = false;
            this.nudAdd2.Location = new System.Drawing.Point(291, 63);
            this.nudAdd2.Name = "nudAdd2";
            this.nudAdd2.Size = new System.Drawing.Size(75, 20);
            this.nudAdd2.TabIndex = 12;
            // 
            // cbxOp2
            // 
            this.cbxOp2.Enabled = false;
            this.cbxOp2.FormattingEnabled = true;
            this.cbxOp2.Location = new System.Drawing.Point(67, 62);
            this.cbxOp2.Name = "cbxOp2";
            this.cbxOp2.Size = new System.Drawing.Size(75, 21);
            this.cbxOp2.TabIndex = 11;
            // 
            // chkAnd2
            // 
            this.chkAnd2.AccessibleName = "UI";
            this.chkAnd2.AutoSize = true;
            this.chkAnd2.Enabled = false;
            this.chkAnd2.Location = new System.Drawing.Point(12, 64);
            this.chkAnd2.Name = "chkAnd2";
            this.chkAnd2.Size = new System.Drawing.Size(45, 17);
            this.chkAnd2.TabIndex = 19;
            this.chkAnd2.Text = "And";
            this.chkAnd2.UseVisualStyleBackColor = true;
            this.chkAnd2.CheckedChanged += new System.EventHandler(this.chkAnd2_CheckedChanged);
            // 
            // chkAnd3
            // 
            this.chkAnd3.AccessibleName = "UI";
            this.chkAnd3.AutoSize = true;
            this.chkAnd3.Enabled = false;
            this.chkAnd3.Location = new System.Drawing.Point(12, 91);
            this.chkAnd3.Name = "chkAnd3";
            this.chkAnd3.Size = new System.Drawing.Size(45, 17);
            this.chkAnd3.TabIndex = 24;
            this.chkAnd3.Text = "And";
            this.chkAnd3.UseVisualStyleBackColor = true;
            this.chkAnd3.CheckedChanged += new System.EventHandler(this.chkAnd3_CheckedChanged);
            // 
            // cbxDate3
            // 
            this.cbxDate3.Enabled = false;
            this.cbxDate3.FormattingEnabled = true;
            this.cbxDate3.Location = new System.Drawing.Point(148, 89);
            this.cbxDate3.Name = "cbxDate3";
            this.cbxDate3.Size = new System.Drawing.Size(137, 21);
            this.cbxDate3.TabIndex = 23;
            // 
            // cbxUnit3
            // 
            this.cbxUnit3.Enabled = false;
            this.cbxUnit3.FormattingEnabled = true;
            this.cbxUnit3.Location = new System.Drawing.Point(372, 89);
            this.cbxUnit3.Name = "cbxUnit3";
            this.cbxUnit3.Size = new System.Drawing.Size(75, 21);
            this.cbxUnit3.TabIndex = 22;
            // 
            // nudAdd3
            // 
            this.nudAdd3.Enabled = false;
            this.nudAdd3.Location = new System.Drawing.Point(291, 90);
            this.nudAdd3.Name = "nudAdd3";
            this.nudAdd3.Size = new System.Drawing.Size(75, 20);
            this.nudAdd3.TabIndex = 21;
            // 
            // cbxOp3
            // 
            this.cbxOp3.Enabled = false;
            this.cbxOp3.FormattingEnabled = true;
            this.cbxOp3.Location = new System.Drawing.Point(67, 89);
            this.cbxOp3.Name = "cbxOp3";
            this.cbxOp3.Size = new System.Drawing.Size(75, 21);
            this.cbxOp3.TabIndex = 20;
            // 
            // txtRes1
            // 
            this.txtRes1.Location = new System.Drawing.Point(462, 35);
            this.txtRes1.Name = "txtRes1";
            this.txtRes1.ReadOnly = true;
            this.txtRes1.Size = new System.Drawing.Size(156, 20);
            this.txtRes1.TabIndex = 25;
            this.txtRes1.TextChanged += new System.EventHandler(this.txtRes1_TextChanged);
            // 
            // txtRes2
            // 
            this.txtRes2.Location = new System.Drawing.Point(462, 62);
            this.txtRes2.Name = "txtRes2";
            this.txtRes2.ReadOnly = true;
            this.txtRes2.Size = new System.Drawing.Size(156, 20);
            this.txtRes2.TabIndex = 26;
            this.txtRes2.TextChanged += new System.EventHandler(this.txtRes1_TextChanged);
            // 
            // txtRes3
            // 
            this.txtRes3.Location = new System.Drawing.Point(462, 90);
            this.txtRes3.Name = "txtRes3";
            this.txtRes3.ReadOnly = true;
            this.txtRes3.Size = new System.Drawing.Size(156, 20);
            this.txtRes3.TabIndex = 27;
            this.txtRes3.TextChanged += new System.EventHandler(this.txtRes1_TextChanged);
            // 
            // lblObsolete
            // 
            this.lblObsolete.AutoSize = true;
            this.lblObsolete.Location = new System.Drawing.Point(67, 117);
            this.lblObsolete.Name = "lblObsolete";
            this.lblObsolete.Size = new System.Drawing.Size(95, 13);
            this.lblObsolete.TabIndex = 28;
            this.lblObsolete.Text = "ObsoleteDateForm";
            // 
            // DateTimeRowFilterDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AccessibleName = "UI";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(630, 170);
            this.Controls.Add(this.lblObsolete);
            this.Controls.Add(this.txtRes3);
            this.Controls.Add(this.txtRes2);
            this.Controls.Add(this.txtRes1);
            this.Controls.Add(this.chkAnd3);
            this.Controls.Add(this.cbxDate3);
            this.Controls.Add(this.cbxUnit3);
            this.Controls.Add(this.nudAdd3);
            this.Controls.Add(this.cbxOp3);
            this.Controls.Add(this.chkAnd2);
            this.Controls.Add(this.cbxDate2);
            this.Controls.Add(this.cbxUnit2);
            this.Controls.Add(this.nudAdd2);
            this.Controls.Add(this.cbxOp2);
            this.Controls.Add(this.cbxDate1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbxUnit1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nudAdd1);
            this.Controls.Add(this.cbxOp1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DateTimeRowFilterDialog";
            this.ShowInTaskbar = false;
            this.Text = "Edit Custom DateFilter";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.DateTimeRowFilterDialog_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.nudAdd1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAdd2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAdd3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.ComboBox cbxOp1;
        private System.Windows.Forms.NumericUpDown nudAdd1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbxUnit1;
        private System.Windows.Forms.ComboBox cbxDate1;
        private System.Windows.Forms.ComboBox cbxDate2;
        private System.Windows.Forms.ComboBox cbxUnit2;
        private System.Windows.Forms.NumericUpDown nudAdd2;
        private System.Windows.Forms.ComboBox cbxOp2;
        private System.Windows.Forms.CheckBox chkAnd2;
        private System.Windows.Forms.CheckBox chkAnd3;
        private System.Windows.Forms.ComboBox cbxDate3;
        private System.Windows.Forms.ComboBox cbxUnit3;
        private System.Windows.Forms.NumericUpDown nudAdd3;
        private System.Windows.Forms.ComboBox cbxOp3;
        private System.Windows.Forms.TextBox txtRes1;
        private System.Windows.Forms.TextBox txtRes2;
        private System.Windows.Forms.TextBox txtRes3;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblObsolete;
    }
}
