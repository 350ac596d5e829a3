/*
 * Modal dialog that collects the user name and password for the secure mail account. The caller
 * reads UserName and Password after it closes, and both buttons close it through their
 * DialogResult without checking the fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.Inbox
{
    /// <summary>
    /// Asks the user name and password of the user's account at the secure mail (HISP) provider.
    /// </summary>
    public class DataMotionLogInForm : Form
    {
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;

        public DataMotionLogInForm()
        {
            InitializeComponent();
        }

        public string UserName
        {
            get { return txtUserName.Text; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
        }

        private void InitializeComponent()
        {
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblUserName.Text = GUIIntercept.ApplyTranslation("User Name:");
            this.lblUserName.Location = new Point(12, 18);
            this.lblUserName.AutoSize = true;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Location = new Point(100, 15);
            this.txtUserName.Size = new Size(200, 21);

            this.lblPassword.Text = GUIIntercept.ApplyTranslation("Password:");
            this.lblPassword.Location = new Point(12, 48);
            this.lblPassword.AutoSize = true;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Location = new Point(100, 45);
            this.txtPassword.Size = new Size(200, 21);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(134, 82);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(220, 82);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(314, 118);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "DataMotionLogInForm";
            this.Text = GUIIntercept.ApplyTranslation("Secure Mail Login");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
