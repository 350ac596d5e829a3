namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    partial class RenameGroupChatForm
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAddNewGroupChat = new System.Windows.Forms.Button();
            this.lblNameTheNewGroup = new System.Windows.Forms.Label();
            this.txtBoxTypeGroupName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "JustTranslate";
            this.btnCancel.Location = new System.Drawing.Point(280, 80);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 26);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAddNewGroupChat
            // 
            this.btnAddNewGroupChat.AccessibleName = "JustTranslate";
            this.btnAddNewGroupChat.Location = new System.Drawing.Point(195, 80);
            this.btnAddNewGroupChat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAddNewGroupChat.Name = "btnAddNewGroupChat";
            this.btnAddNewGroupChat.Size = new System.Drawing.Size(76, 26);
            this.btnAddNewGroupChat.TabIndex = 11;
            this.btnAddNewGroupChat.Text = "OK";
            this.btnAddNewGroupChat.UseVisualStyleBackColor = true;
            this.btnAddNewGroupChat.Click += new System.EventHandler(this.btnRenameGroupChat_Click);
            // 
            // lblNameTheNewGroup
            // 
            this.lblNameTheNewGroup.AccessibleName = "JustTranslate";
            this.lblNameTheNewGroup.AutoSize = true;
            this.lblNameTheNewGroup.Location = new System.Drawing.Point(14, 10);
            this.lblNameTheNewGroup.Name = "lblNameTheNewGroup";
            this.lblNameTheNewGroup.Size = new System.Drawing.Size(172, 15);
            this.lblNameTheNewGroup.TabIndex = 10;
            this.lblNameTheNewGroup.Text = "Please type the group subject:";
            // 
            // txtBoxTypeGroupName
            // 
            this.txtBoxTypeGroupName.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxTypeGroupName.Location = new System.Drawing.Point(16, 40);
            this.txtBoxTypeGroupName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtBoxTypeGroupName.MaxLength = 40;
            this.txtBoxTypeGroupName.Name = "txtBoxTypeGroupName";
            this.txtBoxTypeGroupName.Size = new System.Drawing.Size(339, 21);
            this.txtBoxTypeGroupName.TabIndex = 9;
            this.txtBoxTypeGroupName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBoxTypeGroupName_KeyDown);
            this.txtBoxTypeGroupName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxTypeGroupName_KeyPress);
            // 
            // RenameGroupChatForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(367, 118);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAddNewGroupChat);
            this.Controls.Add(this.lblNameTheNewGroup);
            this.Controls.Add(this.txtBoxTypeGroupName);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameGroupChatForm";
            this.Text = "Rename Group Chat";
            this.risFormExtender1.SetUseGroupStyle(this, false);
            this.Load += new System.EventHandler(this.RenameGroupChatForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnAddNewGroupChat;
        private System.Windows.Forms.Label lblNameTheNewGroup;
        private System.Windows.Forms.TextBox txtBoxTypeGroupName;
    }
}
