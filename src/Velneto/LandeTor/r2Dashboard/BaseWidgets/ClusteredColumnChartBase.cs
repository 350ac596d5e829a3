/*
 * Supplies the column geometry for the base chart. Column maps a category, a series and a value to
 * a pixel rectangle. PaintSeries and HitTest call it with the same arguments, so the area the
 * mouse can hit is exactly what was drawn. Data column 0 holds the category label and columns 1..n
 * hold the series values.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Velneto.LandeTor.r2Dashboard.Settings;

namespace Velneto.LandeTor.r2Dashboard.BaseWidgets
{
    /// <summary>
    /// A chart with one group of columns per category, one column per series.
    /// </summary>
    public abstract class ClusteredColumnChartBase : DataChartBase
    {
        protected ClusteredColumnChartBase(bool aDrillDownToWorklist) : base(aDrillDownToWorklist)
        {
        }

        /// <summary>
        /// Each category gets an equal slot of the plot width, with 10% padding on each side and
        /// the remaining 80% split among the series. Example: a plot 400 wide with 4 categories and
        /// 2 series gives slots of 100 and columns of 40, so series 1 of category 2 starts 200 + 10
        /// + 40 = 250 pixels from the plot's left edge. Height is the value's share of aMax,
        /// measured up from the bottom.
        /// </summary>
        private static System.Drawing.Rectangle Column(System.Drawing.Rectangle aPlot, int aCount, int aSeriesCount, int aIndex, int aSeries, double aValue, double aMax)
        {
            float wGroup = aPlot.Width / (float)aCount;
            float wColumn = wGroup * 0.8f / aSeriesCount;
            int wHeight = (int)(aPlot.Height * aValue / aMax);
            int x = (int)(aPlot.Left + aIndex * wGroup + wGroup * 0.1f + aSeries * wColumn);
            // Width loses one pixel to leave a gap between neighbouring columns, but never drops
            // below 1.
            return new System.Drawing.Rectangle(x, aPlot.Bottom - wHeight, Math.Max(1, (int)wColumn - 1), wHeight);
        }

        protected override void PaintSeries(Graphics aGraphics, System.Drawing.Rectangle aPlot, DataTable aData, int aFirst, int aLast, double aMax)
        {
            int wSeriesCount = aData.Columns.Count - 1;
            bool wShowValues = PropertyIsOn(WidgetPropertyIdentifier.ShowValues);
            for (int i = aFirst; i <= aLast; i++)
            {
                for (int s = 0; s < wSeriesCount; s++)
                {
                    double wValue = Convert.ToDouble(aData.Rows[i][s + 1]);
                    System.Drawing.Rectangle wColumn = Column(aPlot, aLast - aFirst + 1, wSeriesCount, i - aFirst, s, wValue, aMax);
                    using (Brush wBrush = new SolidBrush(SeriesColor(s)))
                    {
                        aGraphics.FillRectangle(wBrush, wColumn);
                    }
                    // Zero values get no label. The label box is 20 pixels wider than the column
                    // and sits directly above it.
                    if (wShowValues && wValue > 0)
                    {
                        TextRenderer.DrawText(aGraphics, wValue.ToString("0.#", CultureInfo.CurrentCulture), Font,
                            new System.Drawing.Rectangle(wColumn.X - 10, wColumn.Y - 16, wColumn.Width + 20, 16), ForeColor, TextFormatFlags.HorizontalCenter);
                    }
                }
            }
        }

        protected override bool HitTest(Point aPoint, System.Drawing.Rectangle aPlot, DataTable aData, int aFirst, int aLast, double aMax, out int aCategory, out int aSeries)
        {
            int wSeriesCount = aData.Columns.Count - 1;
            for (int i = aFirst; i <= aLast; i++)
            {
                for (int s = 0; s < wSeriesCount; s++)
                {
                    // A zero value gives a zero-height rectangle, which Contains never matches.
                    // The first column found wins.
                    if (Column(aPlot, aLast - aFirst + 1, wSeriesCount, i - aFirst, s, Convert.ToDouble(aData.Rows[i][s + 1]), aMax).Contains(aPoint))
                    {
                        aCategory = i;
                        aSeries = s;
                        return true;
                    }
                }
            }
            aCategory = aSeries = -1;
            return false;
        }
    }
}
