using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// The standard column sizing of the program's data grids: columns may be sized freely, are
    /// not stretched to the grid's width, and are sized to their content (header included).
    /// </summary>
    public static class StandardUltraGridLayout
    {
        /// <summary>Sets the standard sizing properties on the grid's layout.</summary>
        public static void ApplyGridColumnResizeProperties(UltraGrid aGrid)
        {
            if (aGrid == null)
            {
                return;
            }
            aGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.None;
            aGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            aGrid.DisplayLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
        }

        /// <summary>Sizes every column of the grid to its content and header.</summary>
        public static void PerformColumnAutoResize(UltraGrid aGrid)
        {
            if (aGrid == null)
            {
                return;
            }
            aGrid.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.AllRowsInBand, true);
        }
    }
}
