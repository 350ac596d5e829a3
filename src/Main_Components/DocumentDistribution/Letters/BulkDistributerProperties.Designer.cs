namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.Letters
{
    partial class BulkDistributerProperties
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

        private void InitializeComponent()
        {
            this.msddPrinters = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.MultiselectionPicker.MultiSelectDropDown();
            this.lblDeliveryMethod = new System.Windows.Forms.Label();
            this.lblDetals = new System.Windows.Forms.Label();
            this.cbDistributionMethod = new System.Windows.Forms.ComboBox();
            this.lblPrinter = new System.Windows.Forms.Label();
            this.lblCopies = new System.Windows.Forms.Label();
            this.upCopies = new System.Windows.Forms.NumericUpDown();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.upCopies)).BeginInit();
            this.SuspendLayout();
            // 
            // msddPrinters
            // 
            this.msddPrinters.FormattingEnabled = true;
            this.msddPrinters.Items.AddRange(new object[] {
            "Print",
            "Email",
            "User Preference"});
            this.msddPrinters.Location = new System.Drawing.Point(68, 91);
            this.msddPrinters.Name = "msddPrinters";
            this.msddPrinters.Size = new System.Drawing.Size(182, 21);
            this.msddPrinters.TabIndex = 3;
            // 
            // lblDeliveryMethod
            // 
            this.lblDeliveryMethod.AutoSize = true;
            this.lblDeliveryMethod.Location = new System.Drawing.Point(22, 56);
            this.lblDeliveryMethod.Name = "lblDeliveryMethod";
            this.lblDeliveryMethod.Size = new System.Drawing.Size(101, 13);
            this.lblDeliveryMethod.TabIndex = 2;
            this.lblDeliveryMethod.Text = "Distribution Method:";
            // 
            // lblDetals
            // 
            this.lblDetals.AutoSize = true;
            this.lblDetals.Location = new System.Drawing.Point(22, 22);
            this.lblDetals.Name = "lblDetals";
            this.lblDetals.Size = new System.Drawing.Size(35, 13);
            this.lblDetals.TabIndex = 4;
            this.lblDetals.Text = "label2";
            // 
            // cbDistributionMethod
            // 
            this.cbDistributionMethod.FormattingEnabled = true;
            this.cbDistributionMethod.Location = new System.Drawing.Point(126, 53);
            this.cbDistributionMethod.Name = "cbDistributionMethod";
            this.cbDistributionMethod.Size = new System.Drawing.Size(232, 21);
            this.cbDistributionMethod.TabIndex = 9;
            this.cbDistributionMethod.SelectedIndexChanged += new System.EventHandler(this.cbDistributionMethod_SelectedIndexChanged);
            // 
            // lblPrinter
            // 
            this.lblPrinter.AutoSize = true;
            this.lblPrinter.Location = new System.Drawing.Point(22, 94);
            this.lblPrinter.Name = "lblPrinter";
            this.lblPrinter.Size = new System.Drawing.Size(40, 13);
            this.lblPrinter.TabIndex = 8;
            this.lblPrinter.Text = "Printer:";
            // 
            // lblCopies
            // 
            this.lblCopies.AutoSize = true;
            this.lblCopies.Location = new System.Drawing.Point(256, 94);
            this.lblCopies.Name = "lblCopies";
            this.lblCopies.Size = new System.Drawing.Size(42, 13);
            this.lblCopies.TabIndex = 10;
            this.lblCopies.Text = "Copies:";
            // 
            // upCopies
            // 
            this.upCopies.Location = new System.Drawing.Point(305, 92);
            this.upCopies.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.upCopies.Name = "upCopies";
            this.upCopies.Size = new System.Drawing.Size(53, 20);
            this.upCopies.TabIndex = 11;
            this.upCopies.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(198, 136);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(117, 136);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 24);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // BulkDistributerProperties
            // 
            this.AccessibleName = "UI.Misc.BulkPrinting.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 172);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.upCopies);
            this.Controls.Add(this.lblCopies);
            this.Controls.Add(this.cbDistributionMethod);
            this.Controls.Add(this.lblPrinter);
            this.Controls.Add(this.lblDetals);
            this.Controls.Add(this.msddPrinters);
            this.Controls.Add(this.lblDeliveryMethod);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.BulkDistributerProperties_Layout);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BulkDistributerProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BulkDistributerProperties_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.upCopies)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.MultiselectionPicker.MultiSelectDropDown msddPrinters;
        private System.Windows.Forms.Label lblDeliveryMethod;
        private System.Windows.Forms.Label lblDetals;
        private System.Windows.Forms.ComboBox cbDistributionMethod;
        private System.Windows.Forms.Label lblPrinter;
        private System.Windows.Forms.Label lblCopies;
        private System.Windows.Forms.NumericUpDown upCopies;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
    }
}
