using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
	public class FaxControl : System.Windows.Forms.UserControl
	{
		private RadioButton rdbReferringPhysician;
		private RadioButton rdbSearch;
		private TextBox txtReferringPhysician;
		private FlowLayoutPanel flowLayoutPanel1;
		private FlowLayoutPanel flowLayoutPanel2;
		private FlowLayoutPanel flowLayoutPanel3;
		private Panel panel1;
		private TextBoxSearch txtPhoneSearch;
		private MaskedTextBox txtPhone;
		private string mRefferringPhysician = string.Empty;
		private string mSearchedFax = string.Empty;

		private System.ComponentModel.IContainer components = null;

		public FaxControl(bool hideReferring = false)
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
                this.txtPhone.Mask = ((SystemConfiguration)GUIConfiguration.getInstance()).FaxNumberMask;
            }
            catch (Exception)
            {
            }

            try
            {
                this.txtPhoneSearch.SearchPanel = ((SystemConfiguration)GUIConfiguration.getInstance()).FaxNumberSearchPanelName;
            }
            catch (Exception)
            {
                this.txtPhoneSearch.Enabled = false;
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

		public string SearchedFax
		{
			get { return this.txtPhone.Text; }
		}

		private void rdbSearch_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rdbSearch.Checked)
			{
				this.txtReferringPhysician.Text = string.Empty;
				this.txtPhone.Text = mSearchedFax;
			}
			else
			{
				this.txtReferringPhysician.Text = mRefferringPhysician;
				mSearchedFax = this.txtPhone.Text;
				this.txtPhone.Text = string.Empty;
			}
		}

		private void txtReferringPhysician_Click(object sender, EventArgs e)
		{
			if (!this.rdbReferringPhysician.Checked) this.rdbReferringPhysician.Checked = true;
		}

		private void txtPhone_Click(object sender, EventArgs e)
		{
			if (!this.rdbSearch.Checked) this.rdbSearch.Checked = true;
		}

		private void txtPhoneSearch_SelectedKeyChanged(object sender, EventArgs e)
		{
			txtPhone.Text = txtPhoneSearch.Text;
		}

		private void txtPhoneSearch_Enter(object sender, EventArgs e)
		{
			if (!this.rdbSearch.Checked) this.rdbSearch.Checked = true;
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
            this.rdbSearch = new System.Windows.Forms.RadioButton();
            this.txtReferringPhysician = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtPhoneSearch = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.TextBoxSearch();
            this.txtPhone = new System.Windows.Forms.MaskedTextBox();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdbReferringPhysician
            // 
            this.rdbReferringPhysician.AutoSize = true;
            this.rdbReferringPhysician.Checked = true;
            this.rdbReferringPhysician.Location = new System.Drawing.Point(3, 3);
            this.rdbReferringPhysician.Name = "rdbReferringPhysician";
            this.rdbReferringPhysician.Size = new System.Drawing.Size(116, 17);
            this.rdbReferringPhysician.TabIndex = 9;
            this.rdbReferringPhysician.TabStop = true;
            this.rdbReferringPhysician.Text = "Referring Physician";
            this.rdbReferringPhysician.UseVisualStyleBackColor = true;
            // 
            // rdbSearch
            // 
            this.rdbSearch.AutoSize = true;
            this.rdbSearch.Location = new System.Drawing.Point(3, 26);
            this.rdbSearch.Name = "rdbSearch";
            this.rdbSearch.Size = new System.Drawing.Size(59, 17);
            this.rdbSearch.TabIndex = 13;
            this.rdbSearch.Text = "Search";
            this.rdbSearch.UseVisualStyleBackColor = true;
            this.rdbSearch.CheckedChanged += new System.EventHandler(this.rdbSearch_CheckedChanged);
            // 
            // txtReferringPhysician
            // 
            this.txtReferringPhysician.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReferringPhysician.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtReferringPhysician.Location = new System.Drawing.Point(3, 3);
            this.txtReferringPhysician.Name = "txtReferringPhysician";
            this.txtReferringPhysician.ReadOnly = true;
            this.txtReferringPhysician.Size = new System.Drawing.Size(184, 20);
            this.txtReferringPhysician.TabIndex = 15;
            this.txtReferringPhysician.Click += new System.EventHandler(this.txtReferringPhysician_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.rdbReferringPhysician);
            this.flowLayoutPanel1.Controls.Add(this.rdbSearch);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(132, 50);
            this.flowLayoutPanel1.TabIndex = 17;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.txtReferringPhysician);
            this.flowLayoutPanel2.Controls.Add(this.panel1);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(141, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(208, 55);
            this.flowLayoutPanel2.TabIndex = 18;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtPhoneSearch);
            this.panel1.Controls.Add(this.txtPhone);
            this.panel1.Location = new System.Drawing.Point(3, 29);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(184, 21);
            this.panel1.TabIndex = 16;
            // 
            // txtPhoneSearch
            // 
            this.txtPhoneSearch.AllowDefaultsToAddInactiveItems = true;
            this.txtPhoneSearch.AlternateWidth = 0;
            this.txtPhoneSearch.AuthorizationForAddition = "";
            this.txtPhoneSearch.CriteriaFilter = "txtLastName";
            this.txtPhoneSearch.DataSetName = "";
            this.txtPhoneSearch.DataWindowContainerForAddition = "";
            this.txtPhoneSearch.DisableSearch = false;
            this.txtPhoneSearch.DisplayFormat = "{0}, {1}";
            this.txtPhoneSearch.Location = new System.Drawing.Point(163, 0);
            this.txtPhoneSearch.Name = "txtPhoneSearch";
            this.txtPhoneSearch.PopupPlacement = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup.ePlacement.alignBottomLeft;
            this.txtPhoneSearch.SearchControl = null;
            this.txtPhoneSearch.SearchPanel = "";
            this.txtPhoneSearch.Size = new System.Drawing.Size(20, 20);
            this.txtPhoneSearch.SpecialKeyHandling = "";
            this.txtPhoneSearch.TabIndex = 10;
            this.txtPhoneSearch.TouchScreenEnhanced = false;
            this.txtPhoneSearch.TypeAheadEnabled = true;
            this.txtPhoneSearch.SelectedKeyChanged += new System.EventHandler(this.txtPhoneSearch_SelectedKeyChanged);
            this.txtPhoneSearch.Enter += new System.EventHandler(this.txtPhoneSearch_Enter);
            // 
            // txtPhone
            // 
            this.txtPhone.Location = new System.Drawing.Point(0, 0);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new System.Drawing.Size(165, 20);
            this.txtPhone.TabIndex = 9;
            this.txtPhone.Click += new System.EventHandler(this.txtPhone_Click);
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.flowLayoutPanel1);
            this.flowLayoutPanel3.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(0, -4);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(355, 58);
            this.flowLayoutPanel3.TabIndex = 19;
            // 
            // FaxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel3);
            this.Name = "FaxControl";
            this.Size = new System.Drawing.Size(353, 58);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
	}
}
