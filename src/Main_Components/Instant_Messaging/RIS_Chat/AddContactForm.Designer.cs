namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.RIS_Chat
{
    partial class AddContactForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.cmboBoxListOfGroups = new System.Windows.Forms.ComboBox();
            this.txtSearchUserPanel = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.btnAdd = new System.Windows.Forms.Button();
            this.radioButtonContact = new System.Windows.Forms.RadioButton();
            this.radioButtonGroup = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // cmboBoxListOfGroups
            // 
            this.cmboBoxListOfGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboBoxListOfGroups.Enabled = false;
            this.cmboBoxListOfGroups.FormattingEnabled = true;
            this.cmboBoxListOfGroups.Location = new System.Drawing.Point(16, 103);
            this.cmboBoxListOfGroups.Name = "cmboBoxListOfGroups";
            this.cmboBoxListOfGroups.Size = new System.Drawing.Size(208, 23);
            this.cmboBoxListOfGroups.TabIndex = 51;
            // 
            // txtSearchUserPanel
            // 
            this.txtSearchUserPanel.AllowDefaultsToAddInactiveItems = true;
            this.txtSearchUserPanel.AlternateWidth = 0;
            this.txtSearchUserPanel.AuthorizationForAddition = null;
            this.txtSearchUserPanel.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtSearchUserPanel.CriteriaFilter = "txtLastName";
            this.txtSearchUserPanel.DataSetName = "";
            this.txtSearchUserPanel.DataWindowContainerForAddition = null;
            this.txtSearchUserPanel.DisableSearch = false;
            this.txtSearchUserPanel.DisplayFormat = "{0}";
            this.txtSearchUserPanel.FilterByPersonReferenceTypeKey = false;
            this.txtSearchUserPanel.Font = new System.Drawing.Font("Tahoma", 8.75F);
            this.txtSearchUserPanel.Location = new System.Drawing.Point(16, 43);
            this.txtSearchUserPanel.Name = "txtSearchUserPanel";
            this.txtSearchUserPanel.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.Bottom;
            this.txtSearchUserPanel.SearchControl = null;
            this.txtSearchUserPanel.SearchPanel = "IMFindContact";
            this.txtSearchUserPanel.Size = new System.Drawing.Size(208, 22);
            this.txtSearchUserPanel.SpecialKeyHandling = null;
            this.txtSearchUserPanel.TabIndex = 49;
            this.txtSearchUserPanel.TouchScreenEnhanced = false;
            this.txtSearchUserPanel.TypeAheadEnabled = true;
            this.txtSearchUserPanel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyPressEvent);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleName = "JustTranslate";
            this.btnAdd.AutoSize = true;
            this.btnAdd.Location = new System.Drawing.Point(166, 155);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(58, 27);
            this.btnAdd.TabIndex = 48;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // radioButtonContact
            // 
            this.radioButtonContact.AccessibleName = "JustTranslate";
            this.radioButtonContact.AutoSize = true;
            this.radioButtonContact.Checked = true;
            this.radioButtonContact.Location = new System.Drawing.Point(15, 15);
            this.radioButtonContact.Name = "radioButtonContact";
            this.radioButtonContact.Size = new System.Drawing.Size(67, 19);
            this.radioButtonContact.TabIndex = 53;
            this.radioButtonContact.TabStop = true;
            this.radioButtonContact.Text = "Contact";
            this.radioButtonContact.UseVisualStyleBackColor = true;
            this.radioButtonContact.CheckedChanged += new System.EventHandler(this.radioButtonContact_CheckedChanged);
            // 
            // radioButtonGroup
            // 
            this.radioButtonGroup.AccessibleName = "JustTranslate";
            this.radioButtonGroup.AutoSize = true;
            this.radioButtonGroup.Location = new System.Drawing.Point(15, 76);
            this.radioButtonGroup.Name = "radioButtonGroup";
            this.radioButtonGroup.Size = new System.Drawing.Size(59, 19);
            this.radioButtonGroup.TabIndex = 54;
            this.radioButtonGroup.Text = "Group";
            this.radioButtonGroup.UseVisualStyleBackColor = true;
            this.radioButtonGroup.CheckedChanged += new System.EventHandler(this.radioButtonGroup_CheckedChanged);
            // 
            // AddContactForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(234, 187);
            this.Controls.Add(this.radioButtonGroup);
            this.Controls.Add(this.radioButtonContact);
            this.Controls.Add(this.cmboBoxListOfGroups);
            this.Controls.Add(this.txtSearchUserPanel);
            this.Controls.Add(this.btnAdd);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AddContactForm";
            this.ShowInTaskbar = false;
            this.Text = "Add Contact";
            this.Load += new System.EventHandler(this.AddContactForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox cmboBoxListOfGroups;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch txtSearchUserPanel;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.RadioButton radioButtonContact;
        private System.Windows.Forms.RadioButton radioButtonGroup;
    }
}
