/*
 * Draws each series as a line through one point per visible category, with a dot and an optional
 * value label at each point. Hit testing uses the distance to those same points. Point places each
 * value at the centre of its category slot. The line thickness property added in the constructor
 * is read and clamped at paint time.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.r2Dashboard.Settings;

namespace Velneto.LandeTor.r2Dashboard.BaseWidgets
{
    /// <summary>
    /// A chart with one line per series through its values at the categories.
    /// </summary>
    public abstract class LineDataChartBase : DataChartBase
    {
        protected LineDataChartBase(bool aDrillDownToWorklist) : base(aDrillDownToWorklist)
        {
            // The default is stored as a double, because PropertyNumber only accepts doubles.
            WidgetProperties.Add(new WidgetProperty(WidgetPropertyIdentifier.LineThickness, "Line thickness", 2d));
        }

        private static PointF Point(System.Drawing.Rectangle aPlot, int aCount, int aIndex, double aValue, double aMax)
        {
            float wStep = aPlot.Width / (float)aCount;
            // Example: a plot at Left 40 that is 300 wide, 3 categories and index 1 give x = 40 +
            // 100 * 1.5 = 190. A value of 5 on a scale of 10, on a plot 200 high with bottom 208,
            // gives y = 208 - 100 = 108.
            return new PointF(aPlot.Left + wStep * (aIndex + 0.5f), (float)(aPlot.Bottom - aPlot.Height * aValue / aMax));
        }

        protected override void PaintSeries(Graphics aGraphics, System.Drawing.Rectangle aPlot, DataTable aData, int aFirst, int aLast, double aMax)
        {
            int wCount = aLast - aFirst + 1;
            bool wShowValues = PropertyIsOn(WidgetPropertyIdentifier.ShowValues);
            // The thickness is limited to 1..10 pixels whatever value is stored.
            float wThickness = (float)Math.Max(1, Math.Min(10, PropertyNumber(WidgetPropertyIdentifier.LineThickness, 2)));
            for (int s = 0; s < aData.Columns.Count - 1; s++)
            {
                PointF[] wPoints = Enumerable.Range(aFirst, wCount).Select(i => Point(aPlot, wCount, i - aFirst, Convert.ToDouble(aData.Rows[i][s + 1]), aMax)).ToArray();
                using (Pen wPen = new Pen(SeriesColor(s), wThickness))
                using (Brush wBrush = new SolidBrush(SeriesColor(s)))
                {
                    // DrawLines needs at least two points, so a single visible category shows only
                    // its dot.
                    if (wPoints.Length > 1)
                    {
                        aGraphics.DrawLines(wPen, wPoints);
                    }
                    for (int i = 0; i < wPoints.Length; i++)
                    {
                        // The dot is 6 pixels wide and centred on the point.
                        aGraphics.FillEllipse(wBrush, wPoints[i].X - 3, wPoints[i].Y - 3, 6, 6);
                        if (wShowValues)
                        {
                            // Unlike the column chart, zero values are labelled too. The label
                            // sits above and to the right of the dot.
                            TextRenderer.DrawText(aGraphics, Convert.ToDouble(aData.Rows[aFirst + i][s + 1]).ToString("0.#", CultureInfo.CurrentCulture), Font,
                                new System.Drawing.Point((int)wPoints[i].X + 3, (int)wPoints[i].Y - 16), ForeColor);
                        }
                    }
                }
            }
        }

        protected override bool HitTest(System.Drawing.Point aPoint, System.Drawing.Rectangle aPlot, DataTable aData, int aFirst, int aLast, double aMax, out int aCategory, out int aSeries)
        {
            int wCount = aLast - aFirst + 1;
            for (int s = 0; s < aData.Columns.Count - 1; s++)
            {
                for (int i = aFirst; i <= aLast; i++)
                {
                    PointF wPoint = Point(aPlot, wCount, i - aFirst, Convert.ToDouble(aData.Rows[i][s + 1]), aMax);
                    // A hit counts within a 5-pixel square around each point, a little larger than
                    // the dot. Series are searched in order, so where points of two series overlap
                    // the lower-index series wins.
                    if (Math.Abs(wPoint.X - aPoint.X) <= 5 && Math.Abs(wPoint.Y - aPoint.Y) <= 5)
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
