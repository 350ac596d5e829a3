 namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    partial class NameGroupChatForm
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
            this.lblInformation = new System.Windows.Forms.Label();
            this.txtBoxTypeGroupName = new System.Windows.Forms.TextBox();
            this.lblNameTheNewGroup = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAddNewGroupChat = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInformation
            // 
            this.lblInformation.AccessibleName = "JustTranslate";
            this.lblInformation.AutoSize = true;
            this.lblInformation.Location = new System.Drawing.Point(13, 11);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new System.Drawing.Size(322, 15);
            this.lblInformation.TabIndex = 3;
            this.lblInformation.Text = "Adding third participant to the chat will turn it to group chat.";
            // 
            // txtBoxTypeGroupName
            // 
            this.txtBoxTypeGroupName.Location = new System.Drawing.Point(16, 63);
            this.txtBoxTypeGroupName.MaxLength = 25;
            this.txtBoxTypeGroupName.Name = "txtBoxTypeGroupName";
            this.txtBoxTypeGroupName.Size = new System.Drawing.Size(339, 21);
            this.txtBoxTypeGroupName.TabIndex = 2;
            this.txtBoxTypeGroupName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxTypeGroupName_KeyPress);
            this.txtBoxTypeGroupName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtBoxTypeGroupName_KeyUp);
            // 
            // lblNameTheNewGroup
            // 
            this.lblNameTheNewGroup.AccessibleName = "JustTranslate";
            this.lblNameTheNewGroup.AutoSize = true;
            this.lblNameTheNewGroup.Location = new System.Drawing.Point(14, 33);
            this.lblNameTheNewGroup.Name = "lblNameTheNewGroup";
            this.lblNameTheNewGroup.Size = new System.Drawing.Size(172, 15);
            this.lblNameTheNewGroup.TabIndex = 4;
            this.lblNameTheNewGroup.Text = "Please type the group subject:";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "JustTranslate";
            this.btnCancel.Location = new System.Drawing.Point(280, 103);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 27);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAddNewGroupChat
            // 
            this.btnAddNewGroupChat.AccessibleName = "JustTranslate";
            this.btnAddNewGroupChat.Location = new System.Drawing.Point(125, 103);
            this.btnAddNewGroupChat.Name = "btnAddNewGroupChat";
            this.btnAddNewGroupChat.Size = new System.Drawing.Size(152, 27);
            this.btnAddNewGroupChat.TabIndex = 7;
            this.btnAddNewGroupChat.Text = "Create Group Chat";
            this.btnAddNewGroupChat.UseVisualStyleBackColor = true;
            this.btnAddNewGroupChat.Click += new System.EventHandler(this.btnAddNewGroupChat_Click);
            // 
            // NameGroupChatForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(371, 144);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAddNewGroupChat);
            this.Controls.Add(this.lblNameTheNewGroup);
            this.Controls.Add(this.lblInformation);
            this.Controls.Add(this.txtBoxTypeGroupName);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NameGroupChatForm";
            this.Text = "Create New Group";
            this.risFormExtender1.SetUseGroupStyle(this, false);
            this.Load += new System.EventHandler(this.NameGroupChatForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblInformation;
        private System.Windows.Forms.TextBox txtBoxTypeGroupName;
        private System.Windows.Forms.Label lblNameTheNewGroup;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnAddNewGroupChat;
    }
}
