/*
 * Dialog that lists an order's current studies and copies a patient-history exam's SPS_ID onto the
 * one the user picks. LoadStudies fills the list from the reviewed-study rows that are not deleted
 * and have an SPS_CODE_KEY. Each entry is labelled from the SPS code lookup table. OK, Enter or a
 * double-click writes the SPS_ID straight into the caller's table and closes with DialogResult.OK.
 * Cancel closes without touching any row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Lets the user associate an exam of the patient history with one of the current studies of
    /// an imported-study order (its REVIEWED_STUDY rows that have a procedure code). OK puts the
    /// exam's SPS_ID on the chosen current study; the order is saved with the screen.
    /// </summary>
    public class AssociateToCurrentStudyPopup : Form
    {
        private OrderDetail.REVIEWED_STUDYDataTable mReviewedStudies;
        private DataRow mHistoryRow;
        private DataRow mAssociatedStudy;

        private Label lblInfo;
        private ListBox lstStudies;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Pairs a reviewed-study row with its label. ListBox shows an item by calling ToString, so
        /// Text is what the user sees.
        /// </summary>
        private class StudyItem
        {
            public DataRow Row;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <param name="reviewedStudies">The current studies of the order.</param>
        /// <param name="historyRow">The patient history row (with SPS_ID) to associate.</param>
        public AssociateToCurrentStudyPopup(OrderDetail.REVIEWED_STUDYDataTable reviewedStudies, DataRow historyRow)
        {
            mReviewedStudies = reviewedStudies;
            mHistoryRow = historyRow;
            InitializeComponent();
            LoadStudies();
        }

        private void LoadStudies()
        {
            if (mReviewedStudies == null)
            {
                return;
            }
            // The 'as' cast yields null when the lookup is missing or of another type. Each label
            // then falls back to the bare key, so key 42 shows as "42".
            SPSCodes spsCodes = RISDataStore.getInstance().getLookupTable(new SPSCodes().DataSetName) as SPSCodes;
            foreach (DataRow row in mReviewedStudies.Rows)
            {
                // A deleted DataRow throws when its fields are read, so deleted rows must be
                // skipped before SPS_CODE_KEY is read. Rows without a code key are never offered.
                if (row.RowState == DataRowState.Deleted || row.IsNull("SPS_CODE_KEY"))
                {
                    continue;
                }
                decimal codeKey = Convert.ToDecimal(row["SPS_CODE_KEY"]);
                string text = codeKey.ToString();
                SPSCodes.SPS_CODERow codeRow = spsCodes == null ? null : spsCodes.SPS_CODE.FindBySPS_CODE_KEY(codeKey);
                if (codeRow != null)
                {
                    text = codeRow.CODE + " - " + codeRow.DESCRIPTION;
                }
                StudyItem item = new StudyItem();
                item.Row = row;
                item.Text = text;
                lstStudies.Items.Add(item);
            }
            if (lstStudies.Items.Count > 0)
            {
                // The first study is preselected, so OK works at once. When no study qualifies,
                // the list stays empty and OK only shows the "select" message.
                lstStudies.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            StudyItem item = lstStudies.SelectedItem as StudyItem;
            if (item == null)
            {
                MessageBoxCS.Show("Please select a current study.");
                return;
            }
            mAssociatedStudy = item.Row;
            // The value is written straight into the caller's REVIEWED_STUDY row, and no copy of
            // the row is made. Because the form closes right after, the write stays in the
            // caller's table.
            mAssociatedStudy["SPS_ID"] = mHistoryRow["SPS_ID"];
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.lstStudies = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblInfo.Text = GUIIntercept.ApplyTranslation("Associate the selected exam to the current study:");
            this.lblInfo.Location = new Point(12, 9);
            this.lblInfo.AutoSize = true;
            this.lstStudies.Name = "lstStudies";
            this.lstStudies.Location = new Point(12, 30);
            this.lstStudies.Size = new Size(330, 150);
            this.lstStudies.DoubleClick += new EventHandler(btnOK_Click);

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(176, 190);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(262, 190);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.lstStudies);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 226);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AssociateToCurrentStudyPopup";
            this.Text = GUIIntercept.ApplyTranslation("Associate to Current Study");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
