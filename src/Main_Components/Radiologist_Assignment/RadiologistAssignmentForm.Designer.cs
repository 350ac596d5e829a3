namespace Velneto.LandeTor.UI.Main_Components.Radiologist_Assignment
{
    partial class RadiologistAssignmentForm
    {
        private System.Windows.Forms.Label lblAssignStudyTo;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.Button btnSave;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch txtSearchRadiologist;
        private System.Windows.Forms.Label lblCurrentAssignment;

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
            this.lblAssignStudyTo = new System.Windows.Forms.Label();
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtSearchRadiologist = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.lblCurrentAssignment = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblAssignStudyTo
            // 
            this.lblAssignStudyTo.AccessibleName = "JustTranslate";
            this.lblAssignStudyTo.AutoSize = true;
            this.lblAssignStudyTo.Location = new System.Drawing.Point(2, 32);
            this.lblAssignStudyTo.Name = "lblAssignStudyTo";
            this.lblAssignStudyTo.Size = new System.Drawing.Size(81, 13);
            this.lblAssignStudyTo.TabIndex = 0;
            this.lblAssignStudyTo.Text = "Assign study to:";
            // 
            // btnCancle
            // 
            this.btnCancle.AccessibleName = "JustTranslate";
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(275, 98);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 25);
            this.btnCancle.TabIndex = 3;
            this.btnCancle.Text = "Cancel";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnSave
            // 
            this.btnSave.AccessibleName = "UI.PPS.AssignToRadiologist.Save";
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(194, 98);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtSearchRadiologist
            // 
            this.txtSearchRadiologist.AllowDefaultsToAddInactiveItems = true;
            this.txtSearchRadiologist.AlternateWidth = 0;
            this.txtSearchRadiologist.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearchRadiologist.AuthorizationForAddition = null;
            this.txtSearchRadiologist.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtSearchRadiologist.CriteriaFilter = "txtLastName";
            this.txtSearchRadiologist.DataSetName = "";
            this.txtSearchRadiologist.DataWindowContainerForAddition = null;
            this.txtSearchRadiologist.DisableSearch = false;
            this.txtSearchRadiologist.DisplayFormat = "{0}";
            this.txtSearchRadiologist.FilterByPersonReferenceTypeKey = false;
            this.txtSearchRadiologist.Font = new System.Drawing.Font("Tahoma", 8.75F);
            this.txtSearchRadiologist.Location = new System.Drawing.Point(5, 58);
            this.txtSearchRadiologist.Name = "txtSearchRadiologist";
            this.txtSearchRadiologist.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.BottomLeft;
            this.txtSearchRadiologist.SearchControl = null;
            this.txtSearchRadiologist.SearchPanel = "";
            this.txtSearchRadiologist.Size = new System.Drawing.Size(345, 22);
            this.txtSearchRadiologist.SpecialKeyHandling = null;
            this.txtSearchRadiologist.TabIndex = 1;
            this.txtSearchRadiologist.TouchScreenEnhanced = false;
            this.txtSearchRadiologist.TypeAheadEnabled = true;
            // 
            // lblCurrentAssignment
            // 
            this.lblCurrentAssignment.AutoSize = true;
            this.lblCurrentAssignment.Location = new System.Drawing.Point(2, 9);
            this.lblCurrentAssignment.Name = "lblCurrentAssignment";
            this.lblCurrentAssignment.Size = new System.Drawing.Size(71, 13);
            this.lblCurrentAssignment.TabIndex = 50;
            this.lblCurrentAssignment.Text = "current status";
            // 
            // RadiologistAssignmentForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(362, 132);
            this.Controls.Add(this.lblCurrentAssignment);
            this.Controls.Add(this.lblAssignStudyTo);
            this.Controls.Add(this.txtSearchRadiologist);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancle);
            this.Name = "RadiologistAssignmentForm";
            this.Text = "Radiologist Assignment";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RadiologistAssignmentForm_FormClosed);
            this.Load += new System.EventHandler(this.RadiologistAssignmentForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
