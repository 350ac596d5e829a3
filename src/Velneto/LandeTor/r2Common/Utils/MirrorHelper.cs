using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Lays containers out right to left: the controls in a container change sides (their
    /// distance from the right edge becomes their distance from the left, and left and right
    /// anchors swap), and grids show their columns in reverse order.
    /// </summary>
    public static class MirrorHelper
    {
        public static void MirrorContainerList(ArrayList aContainers)
        {
            foreach (object container in aContainers)
            {
                Control control = container as Control;
                if (control != null)
                {
                    Mirror(control);
                }
            }
        }

        /// <summary>
        /// Mirrors the places of the container's own controls (docked ones keep their place).
        /// </summary>
        public static void Mirror(Control aContainer)
        {
            int width = aContainer.ClientSize.Width;
            aContainer.SuspendLayout();
            foreach (Control child in aContainer.Controls)
            {
                if (child.Dock != DockStyle.None)
                {
                    continue;
                }
                AnchorStyles anchor = child.Anchor;
                bool left = (anchor & AnchorStyles.Left) != 0, right = (anchor & AnchorStyles.Right) != 0;
                if (left != right)
                {
                    anchor = (anchor & ~(AnchorStyles.Left | AnchorStyles.Right)) | (left ? AnchorStyles.Right : AnchorStyles.Left);
                }
                child.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                child.Left = width - child.Right;
                child.Anchor = anchor;
            }
            aContainer.ResumeLayout(true);
        }

        /// <summary>
        /// Turns the group box and what it holds right to left.
        /// </summary>
        public static void UltraExpandableGroupBoxRightToLeft(UltraExpandableGroupBox aGroupBox)
        {
            aGroupBox.RightToLeft = RightToLeft.Yes;
            foreach (Control child in aGroupBox.Controls)
            {
                child.RightToLeft = RightToLeft.Yes;
            }
        }

        /// <summary>
        /// Shows the grid's columns (of every band) in reverse order.
        /// </summary>
        public static void UltraGridRightToLeftChange(UltraGrid aGrid)
        {
            foreach (UltraGridBand band in aGrid.DisplayLayout.Bands)
            {
                UltraGridColumn[] columns = band.Columns.Cast<UltraGridColumn>().OrderBy(c => c.Header.VisiblePosition).ToArray();
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].Header.VisiblePosition = columns.Length - 1 - i;
                }
            }
        }
    }
}
