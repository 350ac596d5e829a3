// Part of the Infragistics stand-in: the grid control the forms place (UltraGridBase plus printing).
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGrid : UltraGridBase
    {
        public UltraGrid()
        {
        }

        /// <summary>Prints the shown rows on the default printer.</summary>
        public void Print()
        {
            using (UltraGridPrintDocument doc = new UltraGridPrintDocument { Grid = this, FitWidthToPages = 1 })
            {
                doc.Print();
            }
        }

        public void Print(UltraGridLayout layout)
        {
            using (UltraGridPrintDocument doc = new UltraGridPrintDocument { Grid = this, FitWidthToPages = 1, PrintLayout = layout })
            {
                if (layout != null) doc.DefaultPageSettings.Landscape = true;
                doc.Print();
            }
        }

        public void PrintPreview()
        {
            PrintPreview(null);
        }

        public void PrintPreview(UltraGridLayout layout)
        {
            using (UltraGridPrintDocument doc = new UltraGridPrintDocument { Grid = this, FitWidthToPages = 1, PrintLayout = layout })
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = doc })
            {
                dialog.ShowDialog(this);
            }
        }

        /// <summary>The grid row a print row stands for (printing here works on the grid's own rows).</summary>
        public UltraGridRow GetRowFromPrintRow(UltraGridRow printRow)
        {
            return printRow;
        }
    }
}
