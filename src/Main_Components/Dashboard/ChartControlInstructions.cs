/*
 * Builds a help panel in the tooltip background colour that lists four mouse hints for dashboard
 * chart tiles. Each hint is translated and shown as one bulleted label, and the labels are stacked
 * top to bottom in a panel that sizes itself to its text.
 */
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    /// <summary>
    /// The "Chart Controls" hint of the dashboard's information icon: how a KPI tile's chart is
    /// used with the mouse.
    /// </summary>
    public class ChartControlInstructions : UserControl
    {
        private static readonly string[] INSTRUCTIONS =
        {
            "Right-click an item of a chart to drill down into it, to open its worklist, or to copy or paste the KPI.",
            "Back returns to the previous level of the drill-down.",
            "The filter button of a tile changes the filters of its KPI.",
            "Click an empty tile to add a KPI to it."
        };

        public ChartControlInstructions()
        {
            this.AutoSize = true;
            // GrowAndShrink lets the control both grow and shrink to fit the panel, so the hint
            // box is exactly as large as its text.
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = SystemColors.Info;
            FlowLayoutPanel lines = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(6)
            };
            foreach (string instruction in INSTRUCTIONS)
            {
                // MaximumSize of 360 by 0 caps the width at 360 pixels and leaves the height
                // unbounded, so a long hint wraps onto more lines instead of widening the box. The
                // bullet is added after translation, so it is never passed to the translator.
                lines.Controls.Add(new Label { Text = "\u2022 " + GUIIntercept.ApplyTranslation(instruction), AutoSize = true, MaximumSize = new Size(360, 0) });
            }
            this.Controls.Add(lines);
        }
    }
}
