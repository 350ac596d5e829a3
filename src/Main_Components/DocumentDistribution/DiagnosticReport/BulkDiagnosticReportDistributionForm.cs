/*
 * Shows a bulk report distribution: a read-only grid bound to the caller's table, a progress label
 * and bar, and Start, Pause and Close buttons that only raise events. A user close is cancelled
 * and turned into OnClose. The window closes for real only when ExternallyClosing is set or the
 * close has another reason. UpdateProgress may be called from worker threads and also redraws the
 * grid.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
    /// <summary>
    /// The window of a bulk diagnostic report distribution: the reports being distributed (one row
    /// each, kept up to date by the controller), the progress, and Start / Pause buttons.
    /// Closing it by the user only raises OnClose; the controller asks for confirmation and closes
    /// it itself with ExternallyClosing set.
    /// </summary>
    public class BulkDiagnosticReportDistributionForm : Form
    {
        public event EventHandler OnStart;
        public event EventHandler OnPause;
        public event EventHandler OnClose;

        /// <summary>
        /// When true, FormClosing lets every close through.
        /// </summary>
        private bool mExternallyClosing;

        private DataGridView dgvReports;
        private Label lblProgress;
        private ProgressBar pbProgress;
        private Button btnStart;
        private Button btnPause;
        private Button btnClose;

        public BulkDiagnosticReportDistributionForm(DataTable distributionTable)
        {
            InitializeComponent();
            dgvReports.DataSource = distributionTable;
            this.FormClosing += new FormClosingEventHandler(BulkDiagnosticReportDistributionForm_FormClosing);
        }

        /// <summary>Set by the controller before it closes the window, so the close is not turned into OnClose.</summary>
        public bool ExternallyClosing
        {
            get { return mExternallyClosing; }
            set { mExternallyClosing = value; }
        }

        /// <summary>Shows how many reports were processed (and failed) out of the total; may be called from any thread.</summary>
        public void UpdateProgress(int processed, int total, int failed)
        {
            // A disposed window is left alone, so late progress from a worker does nothing.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread without waiting for it.
                BeginInvoke(new Action(() => UpdateProgress(processed, total, failed)));
                return;
            }
            lblProgress.Text = string.Format(GUIIntercept.ApplyTranslation("Processed {0} of {1}, failed {2}"), processed, total, failed);
            // Maximum is at least 1, so a total of 0 still gives a valid bar.
            pbProgress.Maximum = Math.Max(total, 1);
            // Value is clamped into 0..Maximum, so processed 12 of total 10 shows a full bar
            // instead of throwing.
            pbProgress.Value = Math.Max(0, Math.Min(processed, pbProgress.Maximum));
            // Repaints the grid so the bound rows show their current values.
            dgvReports.Refresh();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Start and Pause swap, so only one of them is enabled at a time.
            btnStart.Enabled = false;
            btnPause.Enabled = true;
            if (OnStart != null)
            {
                OnStart(this, EventArgs.Empty);
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            btnPause.Enabled = false;
            btnStart.Enabled = true;
            if (OnPause != null)
            {
                OnPause(this, EventArgs.Empty);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (OnClose != null)
            {
                OnClose(this, EventArgs.Empty);
            }
        }

        private void BulkDiagnosticReportDistributionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes for any reason other than UserClosing, such as application exit, are never
            // cancelled.
            if (mExternallyClosing || e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }
            // the controller decides whether the distribution may stop
            e.Cancel = true;
            if (OnClose != null)
            {
                OnClose(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            this.dgvReports = new DataGridView();
            this.lblProgress = new Label();
            this.pbProgress = new ProgressBar();
            this.btnStart = new Button();
            this.btnPause = new Button();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReports)).BeginInit();
            this.SuspendLayout();

            this.dgvReports.Name = "dgvReports";
            this.dgvReports.ReadOnly = true;
            this.dgvReports.AllowUserToAddRows = false;
            this.dgvReports.AllowUserToDeleteRows = false;
            this.dgvReports.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvReports.Location = new Point(8, 8);
            this.dgvReports.Size = new Size(684, 360);
            this.dgvReports.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Location = new Point(8, 378);
            this.lblProgress.Size = new Size(300, 20);
            this.lblProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Location = new Point(8, 400);
            this.pbProgress.Size = new Size(400, 20);
            this.pbProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnStart.Name = "btnStart";
            this.btnStart.Text = GUIIntercept.ApplyTranslation("Start");
            this.btnStart.Location = new Point(436, 398);
            this.btnStart.Size = new Size(80, 25);
            this.btnStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnStart.Enabled = false;
            this.btnStart.Click += new EventHandler(btnStart_Click);
            this.btnPause.Name = "btnPause";
            this.btnPause.Text = GUIIntercept.ApplyTranslation("Pause");
            this.btnPause.Location = new Point(524, 398);
            this.btnPause.Size = new Size(80, 25);
            this.btnPause.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnPause.Click += new EventHandler(btnPause_Click);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            this.btnClose.Location = new Point(612, 398);
            this.btnClose.Size = new Size(80, 25);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Click += new EventHandler(btnClose_Click);

            this.Controls.Add(this.dgvReports);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnClose);
            this.ClientSize = new Size(700, 432);
            this.Name = "BulkDiagnosticReportDistributionForm";
            this.Text = GUIIntercept.ApplyTranslation("Bulk Diagnostic Report Distribution");
            this.StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.dgvReports)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
