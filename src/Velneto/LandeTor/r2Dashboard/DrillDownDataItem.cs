using System.Drawing;

namespace Velneto.LandeTor.r2Dashboard
{
    /// <summary>
    /// A chart item the pointer is on: the category it stands for and the colour of its series.
    /// </summary>
    public class DrillDownDataItem
    {
        public DrillDownDataItem(string aItemName, Color aItemColor)
        {
            ItemName = aItemName;
            ItemColor = aItemColor;
        }

        public string ItemName { get; private set; }

        public Color ItemColor { get; private set; }
    }
}
