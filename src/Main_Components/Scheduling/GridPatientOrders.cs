using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.Scheduling
{
    /// <summary>
    /// Grid of the PPS reconciliation screen listing the orders of one patient (ORDERS table); loadGrid takes the patient's person key.
    /// </summary>
    public class GridPatientOrders : UserControl
    {
        private UltraGrid mGrid;

        public GridPatientOrders()
        {
            mGrid = new UltraGrid();
            mGrid.Dock = DockStyle.Fill;
            mGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            mGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            Controls.Add(mGrid);
            Name = "GridPatientOrders";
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
            DataSet data = RISDataStore.getInstance().getOrdersByPatient(aKey);
            mGrid.DataSource = data == null ? null : data.Tables["ORDERS"];
            UtilsLib.ModifyGridHeaders(ref mGrid);
        }
    }
}
