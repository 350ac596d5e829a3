namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
    partial class NewStudyMessageBox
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
            this.rbYesWithCurrent = new System.Windows.Forms.RadioButton();
            this.rbYesNotWithCurrent = new System.Windows.Forms.RadioButton();
            this.rbNo = new System.Windows.Forms.RadioButton();
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rbYesWithCurrent
            // 
            this.rbYesWithCurrent.AutoSize = true;
            this.rbYesWithCurrent.Location = new System.Drawing.Point(32, 64);
            this.rbYesWithCurrent.Name = "rbYesWithCurrent";
            this.rbYesWithCurrent.Size = new System.Drawing.Size(85, 17);
            this.rbYesWithCurrent.TabIndex = 0;
            this.rbYesWithCurrent.TabStop = true;
            this.rbYesWithCurrent.Text = "radioButton1";
            this.rbYesWithCurrent.UseVisualStyleBackColor = true;
            // 
            // rbYesNotWithCurrent
            // 
            this.rbYesNotWithCurrent.AutoSize = true;
            this.rbYesNotWithCurrent.Location = new System.Drawing.Point(32, 88);
            this.rbYesNotWithCurrent.Name = "rbYesNotWithCurrent";
            this.rbYesNotWithCurrent.Size = new System.Drawing.Size(85, 17);
            this.rbYesNotWithCurrent.TabIndex = 1;
            this.rbYesNotWithCurrent.TabStop = true;
            this.rbYesNotWithCurrent.Text = "radioButton2";
            this.rbYesNotWithCurrent.UseVisualStyleBackColor = true;
            // 
            // rbNo
            // 
            this.rbNo.AutoSize = true;
            this.rbNo.Location = new System.Drawing.Point(32, 111);
            this.rbNo.Name = "rbNo";
            this.rbNo.Size = new System.Drawing.Size(85, 17);
            this.rbNo.TabIndex = 2;
            this.rbNo.TabStop = true;
            this.rbNo.Text = "radioButton3";
            this.rbNo.UseVisualStyleBackColor = true;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new System.Drawing.Point(27, 19);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(50, 13);
            this.lblMessage.TabIndex = 4;
            this.lblMessage.Text = "Message";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(94, 141);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(187, 141);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // NewStudyMessageBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 188);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.rbNo);
            this.Controls.Add(this.rbYesNotWithCurrent);
            this.Controls.Add(this.rbYesWithCurrent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "NewStudyMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NewStudyMessageBox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton rbYesWithCurrent;
        private System.Windows.Forms.RadioButton rbYesNotWithCurrent;
        private System.Windows.Forms.RadioButton rbNo;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
