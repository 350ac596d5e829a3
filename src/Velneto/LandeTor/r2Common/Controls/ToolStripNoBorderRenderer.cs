using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// Draws a tool strip like the system renderer, without the border line under it.
    /// </summary>
    public class ToolStripNoBorderRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        /// <summary>
        /// Fills the strip with its back colour (Mono's system renderer clears it: a transparent strip turns black, hiding black text).
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (SolidBrush wBrush = new SolidBrush(e.BackColor))
            {
                e.Graphics.FillRectangle(wBrush, e.AffectedBounds);
            }
        }
    }
}
