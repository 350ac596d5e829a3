/*
 * A borderless window holding a progress bar and a status label, both set by callers through
 * UpdateProgress.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    public class ProgressBarWindow : Form
    {
        private ProgressBar mProgressBar;
        private Label lblProgressLabel;
        private System.ComponentModel.IContainer components = null;

        public ProgressBarWindow()
        {
            this.InitializeComponent();
        }

        public void UpdateProgress(string countText, int processed, int total)
        {
            // Layout is suspended so the auto-sized label and the bar are laid out once, after
            // both updates.
            this.SuspendLayout();

            this.lblProgressLabel.Text = countText;
            // Maximum is set before Value so a larger total is in place first; ProgressBar throws
            // ArgumentOutOfRangeException when Value falls outside Minimum..Maximum, for example
            // processed 150 against an old maximum of 100.
            this.mProgressBar.Maximum = total;
            this.mProgressBar.Value = processed;

            this.ResumeLayout();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mProgressBar = new System.Windows.Forms.ProgressBar();
            this.lblProgressLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mProgressBar
            // 
            this.mProgressBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.mProgressBar.Location = new System.Drawing.Point(0, 0);
            this.mProgressBar.Name = "mProgressBar";
            this.mProgressBar.Size = new System.Drawing.Size(500, 30);
            this.mProgressBar.Step = 1;
            this.mProgressBar.TabIndex = 0;
            // 
            // lblProgressLabel
            // 
            this.lblProgressLabel.AutoSize = true;
            this.lblProgressLabel.Location = new System.Drawing.Point(7, 33);
            this.lblProgressLabel.Name = "lblProgressLabel";
            this.lblProgressLabel.Size = new System.Drawing.Size(0, 13);
            this.lblProgressLabel.TabIndex = 1;
            // 
            // ProgressBarWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 54);
            this.Controls.Add(this.lblProgressLabel);
            this.Controls.Add(this.mProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ProgressBarWindow";
            this.Text = "ProgressBarWindow";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
