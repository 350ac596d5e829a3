// Part of the Infragistics stand-in: what a tool tip shows for an element, filled by IToolTipItem.
using System.Drawing;

namespace Infragistics.Win
{
    public enum ToolTipImage { Default, None, Error, Info, Warning, Custom }

    public class ToolTipInfo
    {
        public ToolTipInfo()
        {
        }

        public ToolTipInfo(string toolTipText)
        {
            ToolTipText = toolTipText;
        }

        public string ToolTipText { get; set; }
        public string Title { get; set; }
        public Image CustomToolTipImage { get; set; }
        public ToolTipImage ToolTipImage { get; set; }
        public Font Font { get; set; }
        public Point Location { get; set; }
        public DefaultableBoolean Enabled { get; set; }
    }

    public interface IToolTipItem
    {
        ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault);
    }
}
