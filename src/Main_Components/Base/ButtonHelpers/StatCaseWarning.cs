/*
 * Fixed-size modal dialog whose three buttons close it with OK, Cancel or Ignore for the caller to
 * read. SetMessage fills the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    /// <summary>
    /// Asks whether to review an available STAT case before the next exam:
    /// OK = review the STAT case now, Cancel = go on with the worklist, Ignore = go on and do not
    /// ask again in this session.
    /// </summary>
    public class StatCaseWarning : Form
    {
        private PictureBox picIcon;
        private Label lblMessage;
        private Button btnReview;
        private Button btnNotNow;
        private Button btnIgnore;

        public StatCaseWarning()
        {
            InitializeComponent();
        }

        public void SetMessage(string message)
        {
            lblMessage.Text = message;
        }

        /// <summary>
        /// AcceptButton maps Enter to Review (OK) and CancelButton maps Escape to Not Now (Cancel).
        /// </summary>
        private void InitializeComponent()
        {
            this.picIcon = new PictureBox();
            this.lblMessage = new Label();
            this.btnReview = new Button();
            this.btnNotNow = new Button();
            this.btnIgnore = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();

            this.picIcon.Image = SystemIcons.Warning.ToBitmap();
            this.picIcon.Location = new Point(12, 12);
            this.picIcon.Size = new Size(32, 32);
            this.picIcon.SizeMode = PictureBoxSizeMode.StretchImage;

            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Location = new Point(56, 12);
            this.lblMessage.Size = new Size(300, 60);

            this.btnReview.Name = "btnReview";
            this.btnReview.Text = GUIIntercept.ApplyTranslation("Review STAT");
            this.btnReview.Location = new Point(96, 84);
            this.btnReview.Size = new Size(84, 25);
            this.btnReview.DialogResult = DialogResult.OK;

            this.btnNotNow.Name = "btnNotNow";
            this.btnNotNow.Text = GUIIntercept.ApplyTranslation("Not Now");
            this.btnNotNow.Location = new Point(186, 84);
            this.btnNotNow.Size = new Size(84, 25);
            this.btnNotNow.DialogResult = DialogResult.Cancel;

            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Text = GUIIntercept.ApplyTranslation("Ignore");
            this.btnIgnore.Location = new Point(276, 84);
            this.btnIgnore.Size = new Size(84, 25);
            this.btnIgnore.DialogResult = DialogResult.Ignore;

            this.Controls.Add(this.picIcon);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnReview);
            this.Controls.Add(this.btnNotNow);
            this.Controls.Add(this.btnIgnore);
            this.AcceptButton = this.btnReview;
            this.CancelButton = this.btnNotNow;
            this.ClientSize = new Size(372, 120);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "StatCaseWarning";
            this.Text = GUIIntercept.ApplyTranslation("Stat Case");
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
