using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Forms.DocumentTogether
{
    /// <summary>
    /// Asks which study a study-level scanned document belongs to. The studies are the rows of a
    /// table with SPS_ID and DESCRIPTION (the order's SPS rows, or the imported or reviewed studies
    /// of the grid the document is linked to); SelectedStudy is the chosen row, at first the linked
    /// row or else the first one, so that with a single study no question is needed.
    /// </summary>
    public class ScanDocStudySelectionForm : Form
    {
        private readonly UltraGrid mStudies = new UltraGrid { Dock = DockStyle.Fill };

        public ScanDocStudySelectionForm(DataTable aStudies, DataRow aSelectedRow)
        {
            Text = GUIIntercept.ApplyTranslation("Select the Study");
            Size = new Size(460, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Button ok = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, AutoSize = true };
            Button cancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, AutoSize = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(mStudies);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            DataView studies = new DataView(aStudies) { RowStateFilter = DataViewRowState.CurrentRows };
            mStudies.DataSource = studies;
            mStudies.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            mStudies.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            foreach (UltraGridColumn column in mStudies.DisplayLayout.Bands[0].Columns)
            {
                column.Hidden = column.Key != "SPS_ID" && column.Key != "DESCRIPTION";
            }
            foreach (UltraGridRow row in mStudies.Rows)
            {
                DataRowView view = row.ListObject as DataRowView;
                if (SelectedStudy == null || (view != null && aSelectedRow != null && view.Row == aSelectedRow))
                {
                    SelectedStudy = row;
                }
            }
            mStudies.ActiveRow = SelectedStudy;
            mStudies.DoubleClickRow += (s, e) => { DialogResult = DialogResult.OK; };
        }

        /// <summary>The chosen study's grid row (cells SPS_ID and DESCRIPTION).</summary>
        public UltraGridRow SelectedStudy { get; private set; }

        /// <summary>Shows the question; true when a study was chosen.</summary>
        public bool PrimaryStudySelected()
        {
            if (ShowDialog() != DialogResult.OK || mStudies.ActiveRow == null)
            {
                return false;
            }
            SelectedStudy = mStudies.ActiveRow;
            return true;
        }
    }
}
