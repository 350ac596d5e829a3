/*
 * Supplies the dashboard's pictures, each drawn in code the first time its property is read and
 * then kept in a static field. Later reads return that same Bitmap. Draw creates the bitmap, turns
 * on antialiasing and runs the given drawing step. The two funnel icons share DrawFunnel; the lock
 * version paints a padlock over the funnel's lower right.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Velneto.LandeTor.r2Dashboard.Properties
{
    /// <summary>
    /// The dashboard's texts and pictures (the pictures are drawn once, on first use).
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Each field stays null until its property is first read. Every caller gets the same
        /// instance, so disposing one would break later readers.
        /// </summary>
        private static Bitmap mErrorLoadingWidget, mNoDataToShow, mFunnelLock, mFunnel;

        /// <summary>
        /// The worklist a drill-down opens when the tile names none: the one the KPIs count.
        /// </summary>
        public static string DrillDownDefaultWorklistName
        {
            get { return DashboardDataSource.SourceWorklistName; }
        }

        public static Bitmap ErrorLoadingWidget
        {
            // An 80-pixel red disc at offset 8, centered in 96, with a white cross running from 32
            // to 64 on both axes.
            get { return mErrorLoadingWidget ?? (mErrorLoadingWidget = Draw(96, 96, g =>
            {
                g.FillEllipse(Brushes.IndianRed, 8, 8, 80, 80);
                using (Pen wPen = new Pen(Color.White, 10) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                {
                    g.DrawLine(wPen, 32, 32, 64, 64);
                    g.DrawLine(wPen, 64, 32, 32, 64);
                }
            })); }
        }

        public static Bitmap NoDataToShow
        {
            // Draws two axes and three dashed bars of heights 30, 46 and 20, all ending at y 80,
            // just above the x axis at 82.
            get { return mNoDataToShow ?? (mNoDataToShow = Draw(96, 96, g =>
            {
                using (Pen wAxis = new Pen(Color.Silver, 4))
                {
                    g.DrawLine(wAxis, 14, 10, 14, 82);
                    g.DrawLine(wAxis, 14, 82, 86, 82);
                }
                using (Pen wBar = new Pen(Color.Gainsboro, 3) { DashStyle = DashStyle.Dash })
                {
                    g.DrawRectangle(wBar, 26, 50, 12, 30);
                    g.DrawRectangle(wBar, 46, 34, 12, 46);
                    g.DrawRectangle(wBar, 66, 60, 12, 20);
                }
            })); }
        }

        public static Bitmap funnel_24
        {
            get { return mFunnel ?? (mFunnel = Draw(24, 24, g => DrawFunnel(g))); }
        }

        public static Bitmap FunnelLock_24
        {
            get { return mFunnelLock ?? (mFunnelLock = Draw(24, 24, g =>
            {
                DrawFunnel(g);
                // The padlock body spans 13 to 23 across and 14 to 22 down, in the icon's
                // bottom-right corner. The arc below sweeps the upper half of an ellipse to form
                // the shackle above it.
                g.FillRectangle(Brushes.Goldenrod, 13, 14, 10, 8);
                using (Pen wShackle = new Pen(Color.Goldenrod, 2))
                {
                    g.DrawArc(wShackle, 15, 9, 6, 8, 180, 180);
                }
            })); }
        }

        private static void DrawFunnel(Graphics g)
        {
            // A wide rim from x 2 to 20 at y 3 narrows to a stem between x 9 and 13 that reaches
            // down to y 21.
            g.FillPolygon(Brushes.DimGray, new[] { new Point(2, 3), new Point(20, 3), new Point(13, 12), new Point(13, 21), new Point(9, 18), new Point(9, 12) });
        }

        private static Bitmap Draw(int aWidth, int aHeight, Action<Graphics> aDraw)
        {
            // A new Bitmap of this size is 32-bit ARGB, so pixels the drawing step leaves
            // untouched stay transparent.
            Bitmap wBitmap = new Bitmap(aWidth, aHeight);
            using (Graphics g = Graphics.FromImage(wBitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                aDraw(g);
            }
            return wBitmap;
        }
    }
}
