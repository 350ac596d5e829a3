/*
 * Lets the signed-in user set a new password. btnOK_Click checks the new password against the
 * password rules, its confirmation and the old password, then asks the data store to change it for
 * the user id in UserContext. Only when that succeeds is UserContext updated and the dialog closed
 * with OK. A false result is reported as a wrong current password, and an exception shows its
 * message while the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.Login
{
    /// <summary>
    /// Changes the signed-in user's password on the application server: the current password,
    /// then the new one twice. When the password has expired the dialog says so.
    /// </summary>
    public class PasswordChange : Form
    {
        private TextBox txtOldPassword;
        private TextBox txtNewPassword;
        private TextBox txtConfirmPassword;
        private Label lblInfo;
        private Button btnOK;
        private Button btnCancel;

        public PasswordChange()
            : this(false)
        {
        }

        public PasswordChange(bool expired)
        {
            InitializeComponent();
            // When expired, the label asks for a new password; otherwise it names the user id.
            lblInfo.Text = expired
                ? GUIIntercept.ApplyTranslation("Your password has expired. Please choose a new password.")
                : string.Format(GUIIntercept.ApplyTranslation("Change the password of {0}."), UserContext.getInstance().userID);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // CheckNewPassword returns null when the password is accepted; otherwise its text is
            // shown to the user.
            string ruleBroken = PasswordTools.CheckNewPassword(txtNewPassword.Text);
            if (ruleBroken != null)
            {
                MessageBoxCS.Show(ruleBroken);
                return;
            }
            if (txtNewPassword.Text != txtConfirmPassword.Text)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The new password and its confirmation differ."));
                return;
            }
            // Compared as typed, so a new password equal to the one entered as current is refused
            // before the server is asked.
            if (txtNewPassword.Text == txtOldPassword.Text)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The new password must differ from the current one."));
                return;
            }
            try
            {
                if (!RISDataStore.getInstance().changePassword(UserContext.getInstance().userID, txtOldPassword.Text, txtNewPassword.Text))
                {
                    MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The current password is not correct."));
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The password could not be changed: ") + ex.Message);
                return;
            }
            // The in-memory password changes only after the server has accepted the change.
            UserContext.getInstance().password = txtNewPassword.Text;
            MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Your password has been changed."));
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Builds the fixed-size layout by hand. Enter presses OK and Escape presses Cancel through
        /// AcceptButton and CancelButton, and TopMost keeps the dialog above other windows.
        /// </summary>
        private void InitializeComponent()
        {
            lblInfo = new Label { Location = new Point(12, 12), Size = new Size(330, 30), Name = "lblInfo" };
            Label lblOld = new Label { Text = GUIIntercept.ApplyTranslation("Current password"), Location = new Point(12, 52), AutoSize = true };
            txtOldPassword = new TextBox { Location = new Point(150, 49), Width = 190, UseSystemPasswordChar = true, Name = "txtOldPassword" };
            Label lblNew = new Label { Text = GUIIntercept.ApplyTranslation("New password"), Location = new Point(12, 82), AutoSize = true };
            txtNewPassword = new TextBox { Location = new Point(150, 79), Width = 190, UseSystemPasswordChar = true, Name = "txtNewPassword" };
            Label lblConfirm = new Label { Text = GUIIntercept.ApplyTranslation("Confirm password"), Location = new Point(12, 112), AutoSize = true };
            txtConfirmPassword = new TextBox { Location = new Point(150, 109), Width = 190, UseSystemPasswordChar = true, Name = "txtConfirmPassword" };
            btnOK = new Button { Text = GUIIntercept.ApplyTranslation("OK"), Location = new Point(184, 146) };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(265, 146) };
            btnOK.Click += btnOK_Click;
            Text = GUIIntercept.ApplyTranslation("Change Password");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            ClientSize = new Size(354, 181);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblInfo, lblOld, txtOldPassword, lblNew, txtNewPassword, lblConfirm, txtConfirmPassword, btnOK, btnCancel });
        }
    }
}
