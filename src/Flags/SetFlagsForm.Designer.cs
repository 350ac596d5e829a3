using System;

namespace Velneto.LandeTor.UI.Flags
{
	partial class SetFlagsForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose (bool disposing)
		{
            Logging.Logger.Log(100648);

			if (disposing && (components != null)) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.ultraTree2 = new Infragistics.Win.UltraWinTree.UltraTree();
			this.lblFlagDescription = new System.Windows.Forms.Label();
			this.lblFlagType = new System.Windows.Forms.Label();
			this.txtComments = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
            this.lblComments = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ultraTree2)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.AccessibleName = "UI.Misc.Flags.SetFlags.OpenForm";
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(133, 124);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// ultraTree2
			// 
			this.ultraTree2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTree2.Location = new System.Drawing.Point(0, 0);
			this.ultraTree2.Name = "ultraTree2";
			this.ultraTree2.Size = new System.Drawing.Size(294, 315);
			this.ultraTree2.TabIndex = 4;
			this.ultraTree2.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.ultraTree2_AfterSelect);
            this.ultraTree2.DoubleClick += new EventHandler(this.ultraTree2_DoubleClick);
			// 
			// lblFlagDescription
			// 
			this.lblFlagDescription.AutoSize = true;
			this.lblFlagDescription.Location = new System.Drawing.Point(76, 16);
			this.lblFlagDescription.Name = "lblFlagDescription";
			this.lblFlagDescription.Size = new System.Drawing.Size(60, 13);
			this.lblFlagDescription.TabIndex = 5;
			this.lblFlagDescription.Text = "Description";
			// 
			// lblFlagType
			// 
			this.lblFlagType.AutoSize = true;
			this.lblFlagType.Location = new System.Drawing.Point(76, 33);
			this.lblFlagType.Name = "lblFlagType";
			this.lblFlagType.Size = new System.Drawing.Size(31, 13);
			this.lblFlagType.TabIndex = 5;
			this.lblFlagType.Text = "Type";
			// 
			// txtComments
			// 
			this.txtComments.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.txtComments.Enabled = false;
			this.txtComments.Location = new System.Drawing.Point(6, 67);
			this.txtComments.Multiline = true;
			this.txtComments.Name = "txtComments";
			this.txtComments.Size = new System.Drawing.Size(283, 51);
			this.txtComments.TabIndex = 6;
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleName = "UI.Misc.Flags.SetFlags.OpenForm";
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.btnCancel);
			this.groupBox1.Controls.Add(this.txtComments);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.lblFlagType);
			this.groupBox1.Controls.Add(this.lblComments);
			this.groupBox1.Controls.Add(this.lblFlagDescription);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox1.Location = new System.Drawing.Point(0, 315);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(294, 153);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Flag Details";
			// 
			// label2
			// 
			this.label2.AccessibleName = "UI.Misc.Flags.SetFlags.OpenForm";
            this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(66, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "Description :";
			// 
			// label3
			// 
			this.label3.AccessibleName = "UI.Misc.Flags.SetFlags.OpenForm";
            this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(37, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "Type :";
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleName = "UI.Misc.Flags.SetFlags.OpenForm";
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(214, 124);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblComments
			// 
			this.lblComments.AccessibleName = "UI.Misc.Flags.SetFlags.OpenForm";
			this.lblComments.AutoSize = true;
			this.lblComments.Location = new System.Drawing.Point(6, 50);
			this.lblComments.Name = "lblComments";
			this.lblComments.Size = new System.Drawing.Size(62, 13);
			this.lblComments.TabIndex = 5;
			this.lblComments.Text = "Comments :";
			// 
			// SetFlagsForm
			// 
			this.AccessibleName = "UI.Misc.Flags.SetFlags.OpenForm";
			this.AcceptButton = this.button1;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(294, 468);
			this.ControlBox = false;
			this.Controls.Add(this.ultraTree2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "SetFlagsForm";
			this.ShowInTaskbar = false;
			this.Text = "Set Manual Flags";
			this.Load += new System.EventHandler(this.FlagViewer_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.SetFlagsForm_Layout);
			((System.ComponentModel.ISupportInitialize)(this.ultraTree2)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
