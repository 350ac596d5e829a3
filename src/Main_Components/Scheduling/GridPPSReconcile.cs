using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.Scheduling
{
    /// <summary>
    /// Grid of the PPS reconciliation screen listing the performed procedure steps that are not yet reconciled with an order (PPS table).
    /// </summary>
    public class GridPPSReconcile : UserControl
    {
        private UltraGrid mGrid;

        public GridPPSReconcile()
        {
            mGrid = new UltraGrid();
            mGrid.Dock = DockStyle.Fill;
            mGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            mGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            Controls.Add(mGrid);
            Name = "GridPPSReconcile";
        }

        public UltraGrid getGrid()
        {
            return mGrid;
        }

        /// <summary>
        /// (Re)loads the grid from the server.
        /// </summary>
        public void loadGrid(decimal aKey)
        {
            if (r2Common.Utils.DesignTime.Check)
            {
                return;
            }
            DataSet data = RISDataStore.getInstance().getUnreconciledPPSList();
            mGrid.DataSource = data == null ? null : data.Tables["PPS"];
            UtilsLib.ModifyGridHeaders(ref mGrid);
        }
    }
}
