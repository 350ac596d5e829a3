namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    partial class FilterConditionPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Button btnRemove;
        protected System.Windows.Forms.CheckBox readonlyCheckbox;
        protected System.Windows.Forms.CheckBox visibleCheckbox;
        protected System.Windows.Forms.Label fieldLabel;
        protected System.Windows.Forms.Panel seperatorPanel;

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
            this.btnRemove = new System.Windows.Forms.Button();
            this.readonlyCheckbox = new System.Windows.Forms.CheckBox();
            this.visibleCheckbox = new System.Windows.Forms.CheckBox();
            this.fieldLabel = new System.Windows.Forms.Label();
            this.seperatorPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(230, 82);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 8;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // readonlyCheckbox
            // 
            this.readonlyCheckbox.AutoSize = true;
            this.readonlyCheckbox.Location = new System.Drawing.Point(6, 86);
            this.readonlyCheckbox.Name = "readonlyCheckbox";
            this.readonlyCheckbox.Size = new System.Drawing.Size(76, 17);
            this.readonlyCheckbox.TabIndex = 7;
            this.readonlyCheckbox.Text = "Read Only";
            this.readonlyCheckbox.UseVisualStyleBackColor = true;
            this.readonlyCheckbox.CheckedChanged += new System.EventHandler(this.readonlyCheckbox_CheckedChanged);
            // 
            // visibleCheckbox
            // 
            this.visibleCheckbox.AutoSize = true;
            this.visibleCheckbox.Checked = true;
            this.visibleCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.visibleCheckbox.Location = new System.Drawing.Point(6, 64);
            this.visibleCheckbox.Name = "visibleCheckbox";
            this.visibleCheckbox.Size = new System.Drawing.Size(56, 17);
            this.visibleCheckbox.TabIndex = 6;
            this.visibleCheckbox.Text = "Visible";
            this.visibleCheckbox.UseVisualStyleBackColor = true;
            this.visibleCheckbox.CheckedChanged += new System.EventHandler(this.visibleCheckbox_CheckedChanged);
            // 
            // fieldLabel
            // 
            this.fieldLabel.AutoSize = true;
            this.fieldLabel.Location = new System.Drawing.Point(3, 9);
            this.fieldLabel.Name = "fieldLabel";
            this.fieldLabel.Size = new System.Drawing.Size(74, 13);
            this.fieldLabel.TabIndex = 9;
            this.fieldLabel.Text = "FIELD_NAME";
            // 
            // seperatorPanel
            // 
            this.seperatorPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.seperatorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.seperatorPanel.Location = new System.Drawing.Point(0, 114);
            this.seperatorPanel.Name = "seperatorPanel";
            this.seperatorPanel.Size = new System.Drawing.Size(332, 1);
            this.seperatorPanel.TabIndex = 10;
            // 
            // FilterConditionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.seperatorPanel);
            this.Controls.Add(this.fieldLabel);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.readonlyCheckbox);
            this.Controls.Add(this.visibleCheckbox);
            this.Name = "FilterConditionPanel";
            this.Size = new System.Drawing.Size(332, 116);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
