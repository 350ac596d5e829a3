namespace Velneto.LandeTor.UI.Main_Components.Login
{
    partial class LdapDropDownBox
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboDomainLDAP = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cboDomainLDAP
            // 
            this.cboDomainLDAP.AccessibleName = "Data";
            this.cboDomainLDAP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cboDomainLDAP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDomainLDAP.FormattingEnabled = true;
            this.cboDomainLDAP.Location = new System.Drawing.Point(0, 0);
            this.cboDomainLDAP.Name = "cboDomainLDAP";
            this.cboDomainLDAP.Size = new System.Drawing.Size(142, 21);
            this.cboDomainLDAP.TabIndex = 13;
            // 
            // LdapDropDownBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboDomainLDAP);
            this.Name = "LdapDropDownBox";
            this.Size = new System.Drawing.Size(142, 24);
            this.Load += new System.EventHandler(this.LdapDropDownBox_Load);
            this.ResumeLayout(false);
        }

        #endregion

        internal System.Windows.Forms.ComboBox cboDomainLDAP;
    }
}
