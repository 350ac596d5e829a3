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
    }
}
