using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Velneto.LandeTor.UI.Main_Components.PeerReview
{
	public partial class SettingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelIncludeAddendums;
		private System.Windows.Forms.Label labelAnonymize;
		private System.Windows.Forms.CheckBox checkBoxIncludeAddendums;
		private System.Windows.Forms.CheckBox checkBoxAnonymize;
		private System.Windows.Forms.Label labelReduceBasedOnPreviouslyPeerReviewed;
		private System.Windows.Forms.Label labListComprisesAllLinkedStudies;
		private System.Windows.Forms.CheckBox checkBoxReduceBasedOnPreviouslyPeerReviewed;
		private System.Windows.Forms.CheckBox checkBoxListComprisesAllLinkedStudies;
		protected Button btnCancel;
		protected Button btnOK;
		protected Button btnSetAsDefaultForNewSearches;

		private System.ComponentModel.IContainer components = null;
		protected override void Dispose(bool disposing)
		{//dispose the designer generated components
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}




		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingForm));
			this.labelIncludeAddendums = new System.Windows.Forms.Label();
			this.labelAnonymize = new System.Windows.Forms.Label();
			this.checkBoxIncludeAddendums = new System.Windows.Forms.CheckBox();
			this.checkBoxAnonymize = new System.Windows.Forms.CheckBox();
			this.labelReduceBasedOnPreviouslyPeerReviewed = new System.Windows.Forms.Label();
			this.labListComprisesAllLinkedStudies = new System.Windows.Forms.Label();
			this.checkBoxReduceBasedOnPreviouslyPeerReviewed = new System.Windows.Forms.CheckBox();
			this.checkBoxListComprisesAllLinkedStudies = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnSetAsDefaultForNewSearches = new System.Windows.Forms.Button();
			this.SuspendLayout();

			// 
			// labelIncludeAddendums
			// 
			this.labelIncludeAddendums.AutoEllipsis = true;
			this.labelIncludeAddendums.Location = new System.Drawing.Point(23, 47);
			this.labelIncludeAddendums.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.labelIncludeAddendums.Name = "labelIncludeAddendums";
			this.labelIncludeAddendums.Size = new System.Drawing.Size(902, 14);
			this.labelIncludeAddendums.TabIndex = 12;
			this.labelIncludeAddendums.Text = "Include addendums";
			this.labelIncludeAddendums.Click += new System.EventHandler(this.labelIncludeAddendums_Click);
			// 
			// labelAnonymize
			// 
			this.labelAnonymize.AutoEllipsis = true;
			this.labelAnonymize.Location = new System.Drawing.Point(23, 28);
			this.labelAnonymize.Margin = new System.Windows.Forms.Padding(3);
			this.labelAnonymize.Name = "labelAnonymize";
			this.labelAnonymize.Size = new System.Drawing.Size(902, 14);
			this.labelAnonymize.TabIndex = 11;
			this.labelAnonymize.Text = "Anonymize reports";
			this.labelAnonymize.Click += new System.EventHandler(this.labelAnonymize_Click);
			// 
			// checkBoxIncludeAddendums
			// 
			this.checkBoxIncludeAddendums.AutoSize = true;
			this.checkBoxIncludeAddendums.Location = new System.Drawing.Point(5, 47);
			this.checkBoxIncludeAddendums.Name = "checkBoxIncludeAddendums";
			this.checkBoxIncludeAddendums.Size = new System.Drawing.Size(15, 14);
			this.checkBoxIncludeAddendums.TabIndex = 10;
			this.checkBoxIncludeAddendums.UseVisualStyleBackColor = true;
			// 
			// checkBoxAnonymize
			// 
			this.checkBoxAnonymize.AutoSize = true;
			this.checkBoxAnonymize.Location = new System.Drawing.Point(5, 28);
			this.checkBoxAnonymize.Name = "checkBoxAnonymize";
			this.checkBoxAnonymize.Size = new System.Drawing.Size(15, 14);
			this.checkBoxAnonymize.TabIndex = 7;
			this.checkBoxAnonymize.UseVisualStyleBackColor = true;
			// 
			// labelReduceBasedOnPreviouslyPeerReviewed
			// 
			this.labelReduceBasedOnPreviouslyPeerReviewed.AutoEllipsis = true;
			this.labelReduceBasedOnPreviouslyPeerReviewed.Location = new System.Drawing.Point(23, 8);
			this.labelReduceBasedOnPreviouslyPeerReviewed.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.labelReduceBasedOnPreviouslyPeerReviewed.Name = "labelReduceBasedOnPreviouslyPeerReviewed";
			this.labelReduceBasedOnPreviouslyPeerReviewed.Size = new System.Drawing.Size(902, 14);
			this.labelReduceBasedOnPreviouslyPeerReviewed.TabIndex = 8;
			this.labelReduceBasedOnPreviouslyPeerReviewed.Text = "Reduce list based on previously peer reviewed reports";
			this.labelReduceBasedOnPreviouslyPeerReviewed.Click += new System.EventHandler(this.labelReduceBasedOnPreviouslyPeerReviewed_Click);
			// 
			// labListComprisesAllLinkedStudies
			// 
			this.labListComprisesAllLinkedStudies.AutoEllipsis = true;
			this.labListComprisesAllLinkedStudies.Location = new System.Drawing.Point(23, 66);
			this.labListComprisesAllLinkedStudies.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.labListComprisesAllLinkedStudies.Name = "labListComprisesAllLinkedStudies";
			this.labListComprisesAllLinkedStudies.Size = new System.Drawing.Size(902, 13);
			this.labListComprisesAllLinkedStudies.TabIndex = 9;
			this.labListComprisesAllLinkedStudies.Text = "List comprises all linked studies, including studies that do not match the filter " +
    "parameters";
			this.labListComprisesAllLinkedStudies.Click += new System.EventHandler(this.labListComprisesAllLinkedStudies_Click);
			// 
			// checkBoxReduceBasedOnPreviouslyPeerReviewed
			// 
			this.checkBoxReduceBasedOnPreviouslyPeerReviewed.AutoSize = true;
			this.checkBoxReduceBasedOnPreviouslyPeerReviewed.Location = new System.Drawing.Point(5, 8);
			this.checkBoxReduceBasedOnPreviouslyPeerReviewed.Name = "checkBoxReduceBasedOnPreviouslyPeerReviewed";
			this.checkBoxReduceBasedOnPreviouslyPeerReviewed.Size = new System.Drawing.Size(15, 14);
			this.checkBoxReduceBasedOnPreviouslyPeerReviewed.TabIndex = 5;
			this.checkBoxReduceBasedOnPreviouslyPeerReviewed.UseVisualStyleBackColor = true;
			// 
			// checkBoxListComprisesAllLinkedStudies
			// 
			this.checkBoxListComprisesAllLinkedStudies.AutoSize = true;
			this.checkBoxListComprisesAllLinkedStudies.Location = new System.Drawing.Point(5, 66);
			this.checkBoxListComprisesAllLinkedStudies.Name = "checkBoxListComprisesAllLinkedStudies";
			this.checkBoxListComprisesAllLinkedStudies.Size = new System.Drawing.Size(15, 14);
			this.checkBoxListComprisesAllLinkedStudies.TabIndex = 6;
			this.checkBoxListComprisesAllLinkedStudies.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(859, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 29;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(778, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 28;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
			// btnSetAsDefaultForNewSearches
			// 
			this.btnSetAsDefaultForNewSearches.Location = new System.Drawing.Point(5, 88);
			this.btnSetAsDefaultForNewSearches.Name = "btnSetAsDefaultForNewSearches";
			this.btnSetAsDefaultForNewSearches.Size = new System.Drawing.Size(214, 23);
			this.btnSetAsDefaultForNewSearches.TabIndex = 30;
			this.btnSetAsDefaultForNewSearches.Text = "Set as default for new search";
			this.btnSetAsDefaultForNewSearches.UseVisualStyleBackColor = true;
			this.btnSetAsDefaultForNewSearches.Click += new System.EventHandler(this.btnSetAsDefaultForNewSearches_Click);
			// 
			// SettingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(934, 113);
			this.Controls.Add(this.btnSetAsDefaultForNewSearches);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.labelIncludeAddendums);
			this.Controls.Add(this.labelAnonymize);
			this.Controls.Add(this.checkBoxIncludeAddendums);
			this.Controls.Add(this.checkBoxAnonymize);
			this.Controls.Add(this.labelReduceBasedOnPreviouslyPeerReviewed);
			this.Controls.Add(this.labListComprisesAllLinkedStudies);
			this.Controls.Add(this.checkBoxReduceBasedOnPreviouslyPeerReviewed);
			this.Controls.Add(this.checkBoxListComprisesAllLinkedStudies);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
