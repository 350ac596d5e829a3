using System;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.RIS_Chat
{
    partial class AdminLeaveChat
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
            this.radioButtonReplaceAdmin = new System.Windows.Forms.RadioButton();
            this.radioButtonRemoveAllParticipants = new System.Windows.Forms.RadioButton();
            this.btnLeaveGroup = new System.Windows.Forms.Button();
            this.btnDoNotLeave = new System.Windows.Forms.Button();
            this.labelDoYouWishTo = new System.Windows.Forms.Label();
            this.comboBoxParticipants = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // radioButtonReplaceAdmin
            // 
            this.radioButtonReplaceAdmin.AutoSize = true;
            this.radioButtonReplaceAdmin.Location = new System.Drawing.Point(17, 57);
            this.radioButtonReplaceAdmin.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.radioButtonReplaceAdmin.Name = "radioButtonReplaceAdmin";
            this.radioButtonReplaceAdmin.Size = new System.Drawing.Size(295, 19);
            this.radioButtonReplaceAdmin.TabIndex = 0;
            this.radioButtonReplaceAdmin.TabStop = true;
            this.radioButtonReplaceAdmin.Text = "Appoint a replacement administrator as you leave";
            this.radioButtonReplaceAdmin.UseVisualStyleBackColor = true;
            this.radioButtonReplaceAdmin.CheckedChanged += new System.EventHandler(this.radioButtonReplaceAdmin_CheckedChanged);
            // 
            // radioButtonRemoveAllParticipants
            // 
            this.radioButtonRemoveAllParticipants.AutoSize = true;
            this.radioButtonRemoveAllParticipants.Location = new System.Drawing.Point(16, 120);
            this.radioButtonRemoveAllParticipants.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.radioButtonRemoveAllParticipants.Name = "radioButtonRemoveAllParticipants";
            this.radioButtonRemoveAllParticipants.Size = new System.Drawing.Size(337, 19);
            this.radioButtonRemoveAllParticipants.TabIndex = 1;
            this.radioButtonRemoveAllParticipants.TabStop = true;
            this.radioButtonRemoveAllParticipants.Text = "Remove all participants and close the group as you leave";
            this.radioButtonRemoveAllParticipants.UseVisualStyleBackColor = true;
            this.radioButtonRemoveAllParticipants.CheckedChanged += new System.EventHandler(this.radioButtonRemoveAllParticipants_CheckedChanged);
            // 
            // btnLeaveGroup
            // 
            this.btnLeaveGroup.Location = new System.Drawing.Point(350, 189);
            this.btnLeaveGroup.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnLeaveGroup.Name = "btnLeaveGroup";
            this.btnLeaveGroup.Size = new System.Drawing.Size(175, 27);
            this.btnLeaveGroup.TabIndex = 2;
            this.btnLeaveGroup.Text = "Leave Group";
            this.btnLeaveGroup.UseVisualStyleBackColor = true;
            this.btnLeaveGroup.Click += new System.EventHandler(this.btnLeaveGroup_Click);
            // 
            // btnDoNotLeave
            // 
            this.btnDoNotLeave.Location = new System.Drawing.Point(534, 189);
            this.btnDoNotLeave.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnDoNotLeave.Name = "btnDoNotLeave";
            this.btnDoNotLeave.Size = new System.Drawing.Size(175, 27);
            this.btnDoNotLeave.TabIndex = 3;
            this.btnDoNotLeave.Text = "Do Not Leave";
            this.btnDoNotLeave.UseVisualStyleBackColor = true;
            this.btnDoNotLeave.Click += new System.EventHandler(this.btnDoNotLeave_Click);
            // 
            // labelDoYouWishTo
            // 
            this.labelDoYouWishTo.AutoSize = true;
            this.labelDoYouWishTo.Location = new System.Drawing.Point(14, 20);
            this.labelDoYouWishTo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDoYouWishTo.Name = "labelDoYouWishTo";
            this.labelDoYouWishTo.Size = new System.Drawing.Size(90, 15);
            this.labelDoYouWishTo.TabIndex = 4;
            this.labelDoYouWishTo.Text = "Do you wish to:";
            // 
            // comboBoxParticipants
            // 
            this.comboBoxParticipants.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxParticipants.FormattingEnabled = true;
            this.comboBoxParticipants.Location = new System.Drawing.Point(350, 56);
            this.comboBoxParticipants.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.comboBoxParticipants.Name = "comboBoxParticipants";
            this.comboBoxParticipants.Size = new System.Drawing.Size(242, 23);
            this.comboBoxParticipants.TabIndex = 5;
            // 
            // AdminLeaveChat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(723, 228);
            this.Controls.Add(this.comboBoxParticipants);
            this.Controls.Add(this.labelDoYouWishTo);
            this.Controls.Add(this.btnDoNotLeave);
            this.Controls.Add(this.btnLeaveGroup);
            this.Controls.Add(this.radioButtonRemoveAllParticipants);
            this.Controls.Add(this.radioButtonReplaceAdmin);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "AdminLeaveChat";
            this.Text = "Admin Leave Chat";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonReplaceAdmin;
        private System.Windows.Forms.RadioButton radioButtonRemoveAllParticipants;
        private System.Windows.Forms.Button btnLeaveGroup;
        private System.Windows.Forms.Button btnDoNotLeave;
        private System.Windows.Forms.Label labelDoYouWishTo;
        private System.Windows.Forms.ComboBox comboBoxParticipants;
    }
}
