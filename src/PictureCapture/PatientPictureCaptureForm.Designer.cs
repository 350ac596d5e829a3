namespace Velneto.LandeTor.UI.PictureCapture
{
    partial class PatientPictureCaptureForm 
    {
        private System.Windows.Forms.Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCapture = new System.Windows.Forms.Button();
            this.videoPicBox = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.videoPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCapture
            // 
            this.btnCapture.AccessibleName = "JustTranslate";
            this.btnCapture.Location = new System.Drawing.Point(12, 323);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new System.Drawing.Size(75, 23);
            this.btnCapture.TabIndex = 0;
            this.btnCapture.Text = "Capture";
            this.btnCapture.UseVisualStyleBackColor = true;
            this.btnCapture.Click += new System.EventHandler(this.captureBtnClick);
            // 
            // videoPicBox
            // 
            this.videoPicBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.videoPicBox.Location = new System.Drawing.Point(12, 8);
            this.videoPicBox.Name = "videoPicBox";
            this.videoPicBox.Size = new System.Drawing.Size(317, 309);
            this.videoPicBox.TabIndex = 2;
            this.videoPicBox.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "JustTranslate";
            this.btnCancel.Location = new System.Drawing.Point(254, 323);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click); 
            // 
            // PatientPictureCaptureForm
            // 
            this.AccessibleName = "JustTranslate";
            this.ClientSize = new System.Drawing.Size(344, 352);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.videoPicBox);
            this.Controls.Add(this.btnCapture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(350, 380);
            this.Name = "PatientPictureCaptureForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Patient Picture";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.PatientPictureCaptureForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.videoPicBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    
    }
}
