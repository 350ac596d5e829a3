/*
 * Shows a bulk letter distribution: a read-only grid bound to the caller's table, a status strip
 * with the current action and the counts, and Start, Pause and Close buttons that only raise
 * events. The controller drives the buttons through SetProcessing and can swap the grid's source.
 * A user close is cancelled and turned into OnClose. The window closes for real only through this
 * class's Close or for a reason other than UserClosing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.Letters
{
    /// <summary>
    /// The window of a bulk letter distribution: the letters (one row each), a status bar with the
    /// current action and the counts, and Start / Pause buttons. A close by the user only raises
    /// OnClose (the controller confirms and then calls Close).
    /// </summary>
    public class BulkDistributerDialog : Form
    {
        public event EventHandler OnStart;
        public event EventHandler OnPause;
        public event EventHandler OnClose;

        /// <summary>
        /// Set by Close so FormClosing lets the close through; it is never reset.
        /// </summary>
        private bool mClosingByOwner;

        private DataGridView dgvLetters;
        private StatusStrip ssStatus;
        private ToolStripStatusLabel tsslAction;
        private ToolStripStatusLabel tsslCount;
        private Button btnStart;
        private Button btnPause;
        private Button btnClose;

        public BulkDistributerDialog(DataTable distributionTable)
        {
            InitializeComponent();
            dgvLetters.DataSource = distributionTable;
            this.FormClosing += new FormClosingEventHandler(BulkDistributerDialog_FormClosing);
        }

        /// <summary>The rows shown (the controller detaches the table while it removes rows).</summary>
        public object GridDataSource
        {
            get { return dgvLetters.DataSource; }
            set { dgvLetters.DataSource = value; }
        }

        /// <summary>Closes the window for good (a close by the user raises OnClose instead).</summary>
        public new void Close()
        {
            // Close hides Form.Close instead of overriding it, so the flag is set only when it is
            // called through a BulkDistributerDialog reference.
            mClosingByOwner = true;
            base.Close();
        }

        public void UpdateStatusBarAction(string action)
        {
            // A null action shows as empty text.
            tsslAction.Text = GUIIntercept.ApplyTranslation(action ?? string.Empty);
        }

        public void UpdateStatusBarCount(int total, int processed, int failed)
        {
            tsslCount.Text = string.Format(GUIIntercept.ApplyTranslation("Total: {0}  Processed: {1}  Failed: {2}"), total, processed, failed);
        }

        /// <summary>
        /// While processing only Pause is available; afterwards Start is available again unless
        /// everything was distributed.
        /// </summary>
        public void SetProcessing(bool processing, bool finished = false)
        {
            // Processing false with finished true disables both buttons, so a finished run cannot
            // be started again.
            btnPause.Enabled = processing;
            btnStart.Enabled = !processing && !finished;
        }

        public void SetScroll(RowScrollAction action)
        {
            // An empty grid has no row to scroll to, so nothing happens.
            if (dgvLetters.Rows.Count == 0)
            {
                return;
            }
            dgvLetters.FirstDisplayedScrollingRowIndex = action == RowScrollAction.Top ? 0 : dgvLetters.Rows.Count - 1;
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Pause is not enabled here; it stays disabled until SetProcessing(true) enables it.
            btnStart.Enabled = false;
            if (OnStart != null)
            {
                OnStart(this, EventArgs.Empty);
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // Start stays disabled until SetProcessing enables it.
            btnPause.Enabled = false;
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

        private void BulkDistributerDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (mClosingByOwner || e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }
            e.Cancel = true;
            if (OnClose != null)
            {
                OnClose(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            this.dgvLetters = new DataGridView();
            this.ssStatus = new StatusStrip();
            this.tsslAction = new ToolStripStatusLabel();
            this.tsslCount = new ToolStripStatusLabel();
            this.btnStart = new Button();
            this.btnPause = new Button();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLetters)).BeginInit();
            this.SuspendLayout();

            this.dgvLetters.Name = "dgvLetters";
            this.dgvLetters.ReadOnly = true;
            this.dgvLetters.AllowUserToAddRows = false;
            this.dgvLetters.AllowUserToDeleteRows = false;
            this.dgvLetters.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvLetters.Location = new Point(8, 8);
            this.dgvLetters.Size = new Size(684, 360);
            this.dgvLetters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.tsslAction.Name = "tsslAction";
            this.tsslAction.Spring = true;
            this.tsslAction.TextAlign = ContentAlignment.MiddleLeft;
            this.tsslCount.Name = "tsslCount";
            this.ssStatus.Items.AddRange(new ToolStripItem[] { this.tsslAction, this.tsslCount });
            this.ssStatus.Name = "ssStatus";

            this.btnStart.Name = "btnStart";
            this.btnStart.Text = GUIIntercept.ApplyTranslation("Start");
            this.btnStart.Location = new Point(436, 376);
            this.btnStart.Size = new Size(80, 25);
            this.btnStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnStart.Enabled = false;
            this.btnStart.Click += new EventHandler(btnStart_Click);
            this.btnPause.Name = "btnPause";
            this.btnPause.Text = GUIIntercept.ApplyTranslation("Pause");
            this.btnPause.Location = new Point(524, 376);
            this.btnPause.Size = new Size(80, 25);
            this.btnPause.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnPause.Enabled = false;
            this.btnPause.Click += new EventHandler(btnPause_Click);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            this.btnClose.Location = new Point(612, 376);
            this.btnClose.Size = new Size(80, 25);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Click += new EventHandler(btnClose_Click);

            this.Controls.Add(this.dgvLetters);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.ssStatus);
            this.ClientSize = new Size(700, 432);
            this.Name = "BulkDistributerDialog";
            this.Text = GUIIntercept.ApplyTranslation("Bulk Letters Distribution");
            this.StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.dgvLetters)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
