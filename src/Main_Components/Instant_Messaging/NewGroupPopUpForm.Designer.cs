namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    partial class NewGroupPopUpForm
    {
        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.txtBoxTypeGroupName = new System.Windows.Forms.TextBox();
            this.lblNewGroupName = new System.Windows.Forms.Label();
            this.lblSubGroupOf = new System.Windows.Forms.Label();
            this.cmboBoxListOfGroups = new System.Windows.Forms.ComboBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtBoxTypeGroupName
            // 
            this.txtBoxTypeGroupName.Location = new System.Drawing.Point(150, 18);
            this.txtBoxTypeGroupName.MaxLength = 50;
            this.txtBoxTypeGroupName.Name = "txtBoxTypeGroupName";
            this.txtBoxTypeGroupName.Size = new System.Drawing.Size(166, 21);
            this.txtBoxTypeGroupName.TabIndex = 0;
            this.txtBoxTypeGroupName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBoxTypeGroupName_KeyDown);
            // 
            // lblNewGroupName
            // 
            this.lblNewGroupName.AccessibleName = "JustTranslate";
            this.lblNewGroupName.AutoSize = true;
            this.lblNewGroupName.Location = new System.Drawing.Point(9, 22);
            this.lblNewGroupName.Name = "lblNewGroupName";
            this.lblNewGroupName.Size = new System.Drawing.Size(109, 15);
            this.lblNewGroupName.TabIndex = 1;
            this.lblNewGroupName.Text = "New Group Name:";
            // 
            // lblSubGroupOf
            // 
            this.lblSubGroupOf.AccessibleName = "JustTranslate";
            this.lblSubGroupOf.AutoSize = true;
            this.lblSubGroupOf.Location = new System.Drawing.Point(10, 57);
            this.lblSubGroupOf.Name = "lblSubGroupOf";
            this.lblSubGroupOf.Size = new System.Drawing.Size(84, 15);
            this.lblSubGroupOf.TabIndex = 2;
            this.lblSubGroupOf.Text = "Sub Group Of:";
            // 
            // cmboBoxListOfGroups
            // 
            this.cmboBoxListOfGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboBoxListOfGroups.FormattingEnabled = true;
            this.cmboBoxListOfGroups.Location = new System.Drawing.Point(150, 52);
            this.cmboBoxListOfGroups.Name = "cmboBoxListOfGroups";
            this.cmboBoxListOfGroups.Size = new System.Drawing.Size(166, 23);
            this.cmboBoxListOfGroups.TabIndex = 3;
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleName = "JustTranslate";
            this.btnAdd.Location = new System.Drawing.Point(149, 91);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(76, 27);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "JustTranslate";
            this.btnCancel.Location = new System.Drawing.Point(241, 91);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 27);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // NewGroupPopUpForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(331, 132);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.cmboBoxListOfGroups);
            this.Controls.Add(this.lblSubGroupOf);
            this.Controls.Add(this.lblNewGroupName);
            this.Controls.Add(this.txtBoxTypeGroupName);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewGroupPopUpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Group Addition";
            this.risFormExtender1.SetUseGroupStyle(this, false);
            this.Load += new System.EventHandler(this.NewGroupPopUpForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtBoxTypeGroupName;
        private System.Windows.Forms.Label lblNewGroupName;
        private System.Windows.Forms.Label lblSubGroupOf;
        private System.Windows.Forms.ComboBox cmboBoxListOfGroups;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnCancel;
    }
}
