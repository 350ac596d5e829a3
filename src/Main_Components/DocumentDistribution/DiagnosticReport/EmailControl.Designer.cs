using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
	public class EmailControl : System.Windows.Forms.UserControl
	{
		private RadioButton rdbReferringPhysician;
		private TextBox txtReferringPhysician;
		private RadioButton rdbSearch;
		private TextBoxSearch tbsEmail;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private string mRefferringPhysician = string.Empty;
		private string mSearchedEmail = string.Empty;

		private System.ComponentModel.IContainer components = null;

        public EmailControl(bool hideReferring = false)
		{
			this.InitializeComponent();

			this.rdbReferringPhysician.Text = GUIIntercept.ApplyTranslation("Referring Physician");
			this.rdbSearch.Text = GUIIntercept.ApplyTranslation("Search");
            
            if (hideReferring)
            {
                rdbReferringPhysician.Visible = false;
                rdbReferringPhysician.Enabled = false;
                txtReferringPhysician.Visible = false;
                txtReferringPhysician.Enabled = false;
                rdbSearch.Checked = true;
            }

            try
            {
                tbsEmail.SearchPanel = ((SystemConfiguration)GUIConfiguration.getInstance()).EmailAddressSearchPanelName;
            }
            catch (Exception)
            {
                tbsEmail.Enabled = false;
            }
		}

		public string ReferringPhysician
		{
			get { return mRefferringPhysician; }
			set 
			{
                mRefferringPhysician = value;
                if (!String.IsNullOrEmpty(mRefferringPhysician) && this.rdbReferringPhysician.Checked)
                {
				    this.txtReferringPhysician.Text = value;
                }
                else
                {
                    rdbSearch.Checked = true;
                }
			}
		}

		public bool isReferringPhysicianSelected
		{
			get { return this.rdbReferringPhysician.Checked; }
		}

		public string SearchedEmail
		{
			get { return this.tbsEmail.Text; }
		}

		private void tbsEmail_Enter(object sender, EventArgs e)
		{
			if (!this.rdbSearch.Checked) this.rdbSearch.Checked = true;
		}

		private void rdbSearch_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rdbSearch.Checked)
			{
				this.txtReferringPhysician.Text = string.Empty;
				this.tbsEmail.Text = mSearchedEmail;
			}
			else
			{
				this.txtReferringPhysician.Text = mRefferringPhysician;
				mSearchedEmail = this.tbsEmail.Text;
				this.tbsEmail.Text = string.Empty;
			}
		}

		private void txtReferringPhysician_Click(object sender, EventArgs e)
		{
			if (!this.rdbReferringPhysician.Checked) this.rdbReferringPhysician.Checked = true;
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
            this.rdbReferringPhysician = new System.Windows.Forms.RadioButton();
            this.txtReferringPhysician = new System.Windows.Forms.TextBox();
            this.rdbSearch = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tbsEmail = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdbReferringPhysician
            // 
            this.rdbReferringPhysician.AutoSize = true;
            this.rdbReferringPhysician.Checked = true;
            this.rdbReferringPhysician.Location = new System.Drawing.Point(3, 3);
            this.rdbReferringPhysician.Name = "rdbReferringPhysician";
            this.rdbReferringPhysician.Size = new System.Drawing.Size(116, 17);
            this.rdbReferringPhysician.TabIndex = 8;
            this.rdbReferringPhysician.TabStop = true;
            this.rdbReferringPhysician.Text = "Referring Physician";
            this.rdbReferringPhysician.UseVisualStyleBackColor = true;
            // 
            // txtReferringPhysician
            // 
            this.txtReferringPhysician.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtReferringPhysician.Location = new System.Drawing.Point(3, 3);
            this.txtReferringPhysician.Name = "txtReferringPhysician";
            this.txtReferringPhysician.ReadOnly = true;
            this.txtReferringPhysician.Size = new System.Drawing.Size(184, 20);
            this.txtReferringPhysician.TabIndex = 10;
            this.txtReferringPhysician.Click += new System.EventHandler(this.txtReferringPhysician_Click);
            // 
            // rdbSearch
            // 
            this.rdbSearch.AutoSize = true;
            this.rdbSearch.Location = new System.Drawing.Point(3, 26);
            this.rdbSearch.Name = "rdbSearch";
            this.rdbSearch.Size = new System.Drawing.Size(59, 17);
            this.rdbSearch.TabIndex = 12;
            this.rdbSearch.Text = "Search";
            this.rdbSearch.UseVisualStyleBackColor = true;
            this.rdbSearch.CheckedChanged += new System.EventHandler(this.rdbSearch_CheckedChanged);
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel3.Controls.Add(this.flowLayoutPanel1);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(0, -4);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(355, 58);
            this.flowLayoutPanel3.TabIndex = 21;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.rdbReferringPhysician);
            this.flowLayoutPanel2.Controls.Add(this.rdbSearch);
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(132, 50);
            this.flowLayoutPanel2.TabIndex = 17;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.txtReferringPhysician);
            this.flowLayoutPanel1.Controls.Add(this.tbsEmail);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(141, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(208, 55);
            this.flowLayoutPanel1.TabIndex = 22;
            // 
            // tbsEmail
            // 
            this.tbsEmail.AllowDefaultsToAddInactiveItems = true;
            this.tbsEmail.AlternateWidth = 0;
            this.tbsEmail.AuthorizationForAddition = "";
            this.tbsEmail.CriteriaFilter = "txtLastName";
            this.tbsEmail.DataSetName = "";
            this.tbsEmail.DataWindowContainerForAddition = "";
            this.tbsEmail.DisableSearch = false;
            this.tbsEmail.DisplayFormat = "{0}, {1}";
            this.tbsEmail.Location = new System.Drawing.Point(3, 29);
            this.tbsEmail.Name = "tbsEmail";
            this.tbsEmail.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.alignBottomLeft;
            this.tbsEmail.SearchControl = null;
            this.tbsEmail.SearchPanel = "";
            this.tbsEmail.Size = new System.Drawing.Size(184, 20);
            this.tbsEmail.SpecialKeyHandling = "";
            this.tbsEmail.TabIndex = 13;
            this.tbsEmail.TouchScreenEnhanced = false;
            this.tbsEmail.TypeAheadEnabled = true;
            this.tbsEmail.Enter += new System.EventHandler(this.tbsEmail_Enter);
            // 
            // EmailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel3);
            this.Name = "EmailControl";
            this.Size = new System.Drawing.Size(353, 58);
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
