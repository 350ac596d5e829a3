using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Dashboard.Controls
{
    /// <summary>
    /// One line of legend entries: a colour square and the series name each.
    /// </summary>
    public class ChartLegend : UserControl
    {
        private readonly FlowLayoutPanel mItems = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = false, Margin = Padding.Empty };

        public ChartLegend()
        {
            Controls.Add(mItems);
        }

        public void PopulateLegend(IEnumerable<KeyValuePair<string, Color>> aItems)
        {
            ClearLegendItems(true);
            if (aItems == null)
            {
                return;
            }
            foreach (KeyValuePair<string, Color> wItem in aItems)
            {
                mItems.Controls.Add(new Panel { BackColor = wItem.Value, Size = new Size(10, 10), Margin = new Padding(4, 5, 2, 0) });
                mItems.Controls.Add(new Label { Text = wItem.Key, AutoSize = true, Margin = new Padding(0, 3, 6, 0) });
            }
        }

        /// <summary>
        /// Removes the entries; with aDispose their controls are disposed as well.
        /// </summary>
        public void ClearLegendItems(bool aDispose)
        {
            List<Control> wOld = new List<Control>();
            foreach (Control wControl in mItems.Controls)
            {
                wOld.Add(wControl);
            }
            mItems.Controls.Clear();
            if (aDispose)
            {
                foreach (Control wControl in wOld)
                {
                    wControl.Dispose();
                }
            }
        }
    }
}
