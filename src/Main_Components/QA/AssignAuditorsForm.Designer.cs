namespace Velneto.LandeTor.UI.Main_Components.QA
{
    partial class AssignAuditorsForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtAuditor1Search = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.autoCompleteManager = new Skybound.AutoComplete.AutoCompleteManager(this.components);
            this.lblAuditor1 = new System.Windows.Forms.Label();
            this.lblAuditor2 = new System.Windows.Forms.Label();
            this.txtAuditor2Search = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.lblAuditor3 = new System.Windows.Forms.Label();
            this.txtAuditor3Search = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.btnAssign = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbAuditor1Enabled = new System.Windows.Forms.CheckBox();
            this.cbAuditor2Enabled = new System.Windows.Forms.CheckBox();
            this.lblAuditor1Status = new System.Windows.Forms.Label();
            this.lblAuditor2Status = new System.Windows.Forms.Label();
            this.lblAuditor3Status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtAuditor1Search
            // 
            this.txtAuditor1Search.AllowDefaultsToAddInactiveItems = true;
            this.txtAuditor1Search.AlternateWidth = 0;
            this.txtAuditor1Search.AuthorizationForAddition = "";
            this.txtAuditor1Search.CriteriaFilter = "txtLastName";
            this.txtAuditor1Search.DataSetName = "";
            this.txtAuditor1Search.DataWindowContainerForAddition = "";
            this.txtAuditor1Search.DisableSearch = false;
            this.txtAuditor1Search.DisplayFormat = "{0}, {1}";
            this.txtAuditor1Search.Location = new System.Drawing.Point(122, 9);
            this.txtAuditor1Search.Name = "txtAuditor1Search";
            this.txtAuditor1Search.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.BottomLeft;
            this.txtAuditor1Search.SearchControl = null;
            this.txtAuditor1Search.SearchPanel = "";
            this.txtAuditor1Search.Size = new System.Drawing.Size(177, 20);
            this.txtAuditor1Search.SpecialKeyHandling = "";
            this.txtAuditor1Search.TabIndex = 10;
            this.txtAuditor1Search.TouchScreenEnhanced = false;
            this.txtAuditor1Search.TypeAheadEnabled = true;
            this.txtAuditor1Search.SelectedKeyChanged += new System.EventHandler(this.txtAuditor1Search_SelectedKeyChanged);
            this.txtAuditor1Search.TextChanged += new System.EventHandler(this.txtAuditor1Search_TextChanged);
            // 
            // lblAuditor1
            // 
            this.lblAuditor1.AccessibleName = "JustTranslate";
            this.lblAuditor1.AutoSize = true;
            this.lblAuditor1.Location = new System.Drawing.Point(33, 12);
            this.lblAuditor1.Name = "lblAuditor1";
            this.lblAuditor1.Size = new System.Drawing.Size(52, 13);
            this.lblAuditor1.TabIndex = 11;
            this.lblAuditor1.Text = "Auditor 1:";
            // 
            // lblAuditor2
            // 
            this.lblAuditor2.AccessibleName = "JustTranslate";
            this.lblAuditor2.AutoSize = true;
            this.lblAuditor2.Location = new System.Drawing.Point(33, 39);
            this.lblAuditor2.Name = "lblAuditor2";
            this.lblAuditor2.Size = new System.Drawing.Size(52, 13);
            this.lblAuditor2.TabIndex = 13;
            this.lblAuditor2.Text = "Auditor 2:";
            // 
            // txtAuditor2Search
            // 
            this.txtAuditor2Search.AllowDefaultsToAddInactiveItems = true;
            this.txtAuditor2Search.AlternateWidth = 0;
            this.txtAuditor2Search.AuthorizationForAddition = "";
            this.txtAuditor2Search.CriteriaFilter = "txtLastName";
            this.txtAuditor2Search.DataSetName = "";
            this.txtAuditor2Search.DataWindowContainerForAddition = "";
            this.txtAuditor2Search.DisableSearch = false;
            this.txtAuditor2Search.DisplayFormat = "{0}, {1}";
            this.txtAuditor2Search.Enabled = false;
            this.txtAuditor2Search.Location = new System.Drawing.Point(122, 36);
            this.txtAuditor2Search.Name = "txtAuditor2Search";
            this.txtAuditor2Search.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.BottomLeft;
            this.txtAuditor2Search.SearchControl = null;
            this.txtAuditor2Search.SearchPanel = "";
            this.txtAuditor2Search.Size = new System.Drawing.Size(177, 20);
            this.txtAuditor2Search.SpecialKeyHandling = "";
            this.txtAuditor2Search.TabIndex = 12;
            this.txtAuditor2Search.TouchScreenEnhanced = false;
            this.txtAuditor2Search.TypeAheadEnabled = true;
            this.txtAuditor2Search.SelectedKeyChanged += new System.EventHandler(this.txtAuditor2Search_SelectedKeyChanged);
            this.txtAuditor2Search.TextChanged += new System.EventHandler(this.txtAuditor2Search_TextChanged);
            // 
            // lblAuditor3
            // 
            this.lblAuditor3.AccessibleName = "JustTranslate";
            this.lblAuditor3.AutoSize = true;
            this.lblAuditor3.Location = new System.Drawing.Point(33, 66);
            this.lblAuditor3.Name = "lblAuditor3";
            this.lblAuditor3.Size = new System.Drawing.Size(52, 13);
            this.lblAuditor3.TabIndex = 15;
            this.lblAuditor3.Text = "Auditor 3:";
            // 
            // txtAuditor3Search
            // 
            this.txtAuditor3Search.AllowDefaultsToAddInactiveItems = true;
            this.txtAuditor3Search.AlternateWidth = 0;
            this.txtAuditor3Search.AuthorizationForAddition = "";
            this.txtAuditor3Search.CriteriaFilter = "txtLastName";
            this.txtAuditor3Search.DataSetName = "";
            this.txtAuditor3Search.DataWindowContainerForAddition = "";
            this.txtAuditor3Search.DisableSearch = false;
            this.txtAuditor3Search.DisplayFormat = "{0}, {1}";
            this.txtAuditor3Search.Enabled = false;
            this.txtAuditor3Search.Location = new System.Drawing.Point(122, 63);
            this.txtAuditor3Search.Name = "txtAuditor3Search";
            this.txtAuditor3Search.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.BottomLeft;
            this.txtAuditor3Search.SearchControl = null;
            this.txtAuditor3Search.SearchPanel = "";
            this.txtAuditor3Search.Size = new System.Drawing.Size(177, 20);
            this.txtAuditor3Search.SpecialKeyHandling = "";
            this.txtAuditor3Search.TabIndex = 14;
            this.txtAuditor3Search.TouchScreenEnhanced = false;
            this.txtAuditor3Search.TypeAheadEnabled = true;
            this.txtAuditor3Search.SelectedKeyChanged += new System.EventHandler(this.txtAuditor3Search_SelectedKeyChanged);
            this.txtAuditor3Search.TextChanged += new System.EventHandler(this.txtAuditor3Search_TextChanged);
            // 
            // btnAssign
            // 
            this.btnAssign.AccessibleName = "UI.QA.AssignAuditors.Buttons.Assign";
            this.btnAssign.Location = new System.Drawing.Point(143, 93);
            this.btnAssign.Name = "btnAssign";
            this.btnAssign.Size = new System.Drawing.Size(75, 23);
            this.btnAssign.TabIndex = 19;
            this.btnAssign.Text = "&Assign";
            this.btnAssign.UseVisualStyleBackColor = true;
            this.btnAssign.Click += new System.EventHandler(this.btnAssign_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.QA.AssignAuditors.Buttons.Cancel";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(224, 93);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 20;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cbAuditor1Enabled
            // 
            this.cbAuditor1Enabled.AccessibleName = "UI.QA.AssignAuditors.Checkboxes.Auditor1";
            this.cbAuditor1Enabled.AutoCheck = false;
            this.cbAuditor1Enabled.AutoSize = true;
            this.cbAuditor1Enabled.Location = new System.Drawing.Point(12, 12);
            this.cbAuditor1Enabled.Name = "cbAuditor1Enabled";
            this.cbAuditor1Enabled.Size = new System.Drawing.Size(15, 14);
            this.cbAuditor1Enabled.TabIndex = 21;
            this.cbAuditor1Enabled.UseVisualStyleBackColor = true;
            this.cbAuditor1Enabled.CheckedChanged += new System.EventHandler(this.cbAuditor1Enabled_CheckedChanged);
            this.cbAuditor1Enabled.Click += new System.EventHandler(this.cbAuditor1Enabled_Click);
            // 
            // cbAuditor2Enabled
            // 
            this.cbAuditor2Enabled.AccessibleName = "UI.QA.AssignAuditors.Checkboxes.Auditor2";
            this.cbAuditor2Enabled.AutoCheck = false;
            this.cbAuditor2Enabled.AutoSize = true;
            this.cbAuditor2Enabled.Location = new System.Drawing.Point(12, 39);
            this.cbAuditor2Enabled.Name = "cbAuditor2Enabled";
            this.cbAuditor2Enabled.Size = new System.Drawing.Size(15, 14);
            this.cbAuditor2Enabled.TabIndex = 22;
            this.cbAuditor2Enabled.UseVisualStyleBackColor = true;
            this.cbAuditor2Enabled.CheckedChanged += new System.EventHandler(this.cbAuditor2Enabled_CheckedChanged);
            this.cbAuditor2Enabled.Click += new System.EventHandler(this.cbAuditor2Enabled_Click);
            // 
            // lblAuditor1Status
            // 
            this.lblAuditor1Status.AutoSize = true;
            this.lblAuditor1Status.Location = new System.Drawing.Point(305, 12);
            this.lblAuditor1Status.Name = "lblAuditor1Status";
            this.lblAuditor1Status.Size = new System.Drawing.Size(0, 13);
            this.lblAuditor1Status.TabIndex = 23;
            // 
            // lblAuditor2Status
            // 
            this.lblAuditor2Status.AutoSize = true;
            this.lblAuditor2Status.Location = new System.Drawing.Point(305, 39);
            this.lblAuditor2Status.Name = "lblAuditor2Status";
            this.lblAuditor2Status.Size = new System.Drawing.Size(0, 13);
            this.lblAuditor2Status.TabIndex = 24;
            // 
            // lblAuditor3Status
            // 
            this.lblAuditor3Status.AutoSize = true;
            this.lblAuditor3Status.Location = new System.Drawing.Point(305, 66);
            this.lblAuditor3Status.Name = "lblAuditor3Status";
            this.lblAuditor3Status.Size = new System.Drawing.Size(0, 13);
            this.lblAuditor3Status.TabIndex = 25;
            // 
            // AssignAuditorsForm
            // 
            this.AccessibleName = "UI.QA.AssignAuditors.OpenForm";
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(311, 128);
            this.Controls.Add(this.lblAuditor3Status);
            this.Controls.Add(this.lblAuditor2Status);
            this.Controls.Add(this.lblAuditor1Status);
            this.Controls.Add(this.cbAuditor2Enabled);
            this.Controls.Add(this.cbAuditor1Enabled);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAssign);
            this.Controls.Add(this.lblAuditor3);
            this.Controls.Add(this.txtAuditor3Search);
            this.Controls.Add(this.lblAuditor2);
            this.Controls.Add(this.txtAuditor2Search);
            this.Controls.Add(this.lblAuditor1);
            this.Controls.Add(this.txtAuditor1Search);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LoadPatientHistory = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AssignAuditorsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Auditor Assignment";
            this.Load += new System.EventHandler(this.AssignAuditorsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch txtAuditor1Search;
        private Skybound.AutoComplete.AutoCompleteManager autoCompleteManager;
        private System.Windows.Forms.Label lblAuditor1;
        private System.Windows.Forms.Label lblAuditor2;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch txtAuditor2Search;
        private System.Windows.Forms.Label lblAuditor3;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch txtAuditor3Search;
        private System.Windows.Forms.Button btnAssign;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox cbAuditor1Enabled;
        private System.Windows.Forms.CheckBox cbAuditor2Enabled;
        private System.Windows.Forms.Label lblAuditor1Status;
        private System.Windows.Forms.Label lblAuditor2Status;
        private System.Windows.Forms.Label lblAuditor3Status;
    }
}
