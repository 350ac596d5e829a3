namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    partial class SearchContactForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAdd = new System.Windows.Forms.Button();
            this.txtSearchUserPanel = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.cmboBoxListOfGroups = new System.Windows.Forms.ComboBox();
            this.lblAddToGroup = new System.Windows.Forms.Label();
            this.lblNewContact = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleName = "JustTranslate";
            this.btnAdd.Location = new System.Drawing.Point(331, 15);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(58, 27);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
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
            this.txtSearchUserPanel.Location = new System.Drawing.Point(132, 15);
            this.txtSearchUserPanel.Name = "txtSearchUserPanel";
            this.txtSearchUserPanel.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.PanelDataWindow;
            this.txtSearchUserPanel.SearchControl = null;
            this.txtSearchUserPanel.SearchPanel = "IMFindContact";
            this.txtSearchUserPanel.Size = new System.Drawing.Size(192, 22);
            this.txtSearchUserPanel.SpecialKeyHandling = null;
            this.txtSearchUserPanel.TabIndex = 44;
            this.txtSearchUserPanel.TouchScreenEnhanced = false;
            this.txtSearchUserPanel.TypeAheadEnabled = true;
            // 
            // cmboBoxListOfGroups
            // 
            this.cmboBoxListOfGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboBoxListOfGroups.FormattingEnabled = true;
            this.cmboBoxListOfGroups.Location = new System.Drawing.Point(131, 54);
            this.cmboBoxListOfGroups.Name = "cmboBoxListOfGroups";
            this.cmboBoxListOfGroups.Size = new System.Drawing.Size(192, 23);
            this.cmboBoxListOfGroups.TabIndex = 46;
            // 
            // lblAddToGroup
            // 
            this.lblAddToGroup.AccessibleName = "JustTranslate";
            this.lblAddToGroup.AutoSize = true;
            this.lblAddToGroup.Location = new System.Drawing.Point(5, 59);
            this.lblAddToGroup.Name = "lblAddToGroup";
            this.lblAddToGroup.Size = new System.Drawing.Size(84, 15);
            this.lblAddToGroup.TabIndex = 45;
            this.lblAddToGroup.Text = "Add To Group:";
            // 
            // lblNewContact
            // 
            this.lblNewContact.AccessibleName = "JustTranslate";
            this.lblNewContact.AutoSize = true;
            this.lblNewContact.Location = new System.Drawing.Point(5, 20);
            this.lblNewContact.Name = "lblNewContact";
            this.lblNewContact.Size = new System.Drawing.Size(94, 15);
            this.lblNewContact.TabIndex = 47;
            this.lblNewContact.Text = "Search Contact:";
            // 
            // SearchContactForm
            // 
            this.AccessibleName = "JustTranslate";
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 88);
            this.Controls.Add(this.lblNewContact);
            this.Controls.Add(this.cmboBoxListOfGroups);
            this.Controls.Add(this.lblAddToGroup);
            this.Controls.Add(this.txtSearchUserPanel);
            this.Controls.Add(this.btnAdd);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchContactForm";
            this.Text = "Find Contact";
            this.risFormExtender1.SetUseGroupStyle(this, false);
            this.Load += new System.EventHandler(this.SearchContactForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
