/*
 * Implements a dashboard chart widget that paints itself. LoadData turns the studies into
 * ChartData through the subclass's BuildChartData. Every paint and mouse move then derives the
 * visible category range from WindowRect, the value scale from MaxValue and the plot rectangle
 * from the client size, and passes all three to the subclass's PaintSeries or HitTest. Because
 * painting and hit testing recompute the same geometry from the same state, a subclass must use
 * identical formulas in both. Mouse tracking keeps the hovered item and its category/series key,
 * so enter and leave events fire once per change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.DataVisualization;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.r2Dashboard.Filters;
using Velneto.LandeTor.r2Dashboard.Settings;

namespace Velneto.LandeTor.r2Dashboard.BaseWidgets
{
    /// <summary>
    /// A KPI drawn as a chart of counts: ChartData has the category in its first column and one
    /// count column per series. The mouse wheel zooms into the categories (WindowRect), a double
    /// click shows them all again; the pointer on an item raises SeriesMouseEnter/Leave with a
    /// DrillDownDataItem, a click raises SelectedItemChanging.
    /// </summary>
    public abstract class DataChartBase : UserControl, IWidget
    {
        /// <summary>
        /// Colours are assigned by series position, not by name, so a series changes colour if the
        /// column order changes.
        /// </summary>
        protected static readonly Color[] Palette =
        {
            Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick, Color.MediumPurple,
            Color.SaddleBrown, Color.HotPink, Color.Gray, Color.Olive, Color.DarkCyan
        };

        private readonly ToolTip mToolTip = new ToolTip();
        /// <summary>
        /// Readers copy this field into a local first, so each paint or mouse move works against
        /// one table throughout even if LoadData replaces it.
        /// </summary>
        private DataTable mChartData;
        /// <summary>
        /// Holds the DrillDownDataItem under the pointer, or null. mHotKey stores the matching
        /// "category/series" text and is used to detect when the pointer reaches a different item.
        /// </summary>
        private object mHotItem;
        private string mHotKey;

        public event ChartMouseEventHandler SeriesMouseEnter;
        public event ChartMouseEventHandler SeriesMouseLeave;
        public event SelectedItemChangingEventHandler SelectedItemChanging;

        protected DataChartBase(bool aDrillDownToWorklist)
        {
            // The whole chart is drawn in OnPaint, so the control uses double-buffered user
            // painting and redraws on resize.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            WindowRect = new Infragistics.Win.DataVisualization.Rectangle(0, 0, 1, 1);
            WidgetCompoundSQL = new WidgetCompoundSQL(aDrillDownToWorklist);
            // The filter list starts with a date filter covering today only.
            FilterData = new List<WidgetFilterData>
            {
                new WidgetFilterData(DashboardFilterSource.DateFilterIdentifier, WidgetFilterType.Date, new List<object> { DateTime.Today, DateTime.Today }, true, null)
            };
            if (!DesignMode)
            {
                // Outside design mode, the organization, patient class, modality and status
                // filters are appended in this order after the date filter.
                foreach (string wId in new[] { OrganizationStructureFilter.Identifier, PatientClassFilter.Identifier, DashboardFilterSource.ModalityFilterIdentifier, DashboardFilterSource.StatusFilterIdentifier })
                {
                    FilterData.Add(DashboardFilterSource.Find(wId).NewFilter());
                }
            }
            // Both options default to on. Subclasses may append further properties, as the line
            // chart does.
            WidgetProperties = new List<WidgetProperty>
            {
                new WidgetProperty(WidgetPropertyIdentifier.ShowValues, "Show values", true),
                new WidgetProperty(WidgetPropertyIdentifier.ShowGridLines, "Show grid lines", true)
            };
        }

        #region IWidget

        public abstract string WidgetName { get; }

        public abstract string LocationInTree { get; }

        public List<WidgetFilterData> FilterData { get; private set; }

        public List<WidgetProperty> WidgetProperties { get; private set; }

        public WidgetCompoundSQL WidgetCompoundSQL { get; private set; }

        public virtual string GroupByRelevantFilter
        {
            get { return string.Empty; }
        }

        public virtual int DrillDownDepth
        {
            // Drill-down is one level deep exactly when a subclass names a group-by filter.
            get { return string.IsNullOrEmpty(GroupByRelevantFilter) ? 0 : 1; }
        }

        /// <summary>
        /// Builds and stores the new table at once, then returns false if there is nothing to draw:
        /// no rows, or only the category column.
        /// </summary>
        public bool LoadData(DataRow[] aStudies)
        {
            DataTable wData = BuildChartData(aStudies);
            mChartData = wData;
            if (IsHandleCreated)
            {
                // When the control has a window, the zoom reset and repaint are queued on its
                // thread. Without a handle they are skipped, and the first paint after creation
                // shows the new table with whatever window was set.
                BeginInvoke(new Action(() =>
                {
                    WindowRect = new Infragistics.Win.DataVisualization.Rectangle(0, 0, 1, 1);
                    Invalidate();
                }));
            }
            return wData.Rows.Count > 0 && wData.Columns.Count > 1;
        }

        #endregion

        /// <summary>
        /// The shown figures (null before the first load).
        /// </summary>
        public DataTable ChartData
        {
            get { return mChartData; }
        }

        /// <summary>
        /// The visible part of the chart in relative units; (0, 0, 1, 1) is all of it.
        /// </summary>
        public Infragistics.Win.DataVisualization.Rectangle WindowRect { get; set; }

        /// <summary>
        /// The series with their colours, for the legend.
        /// </summary>
        public List<KeyValuePair<string, Color>> LegendItems
        {
            get
            {
                DataTable wData = mChartData;
                // The category column is skipped, so the i-th series gets the same colour
                // PaintSeries uses for it.
                return wData == null
                    ? new List<KeyValuePair<string, Color>>()
                    : wData.Columns.Cast<DataColumn>().Skip(1).Select((c, i) => new KeyValuePair<string, Color>(c.ColumnName, SeriesColor(i))).ToList();
            }
        }

        protected abstract DataTable BuildChartData(DataRow[] aStudies);

        /// <summary>
        /// Draws the series into the plot area for the categories aFirst..aLast.
        /// </summary>
        protected abstract void PaintSeries(Graphics aGraphics, System.Drawing.Rectangle aPlot, DataTable aData, int aFirst, int aLast, double aMax);

        /// <summary>
        /// The category and series under the point, or false.
        /// </summary>
        protected abstract bool HitTest(Point aPoint, System.Drawing.Rectangle aPlot, DataTable aData, int aFirst, int aLast, double aMax, out int aCategory, out int aSeries);

        /// <summary>
        /// The index wraps around the palette: series 11 gets DarkOrange, like series 1.
        /// </summary>
        protected static Color SeriesColor(int aSeries)
        {
            return Palette[aSeries % Palette.Length];
        }

        protected bool PropertyIsOn(WidgetPropertyIdentifier aIdentifier)
        {
            WidgetProperty wProperty = WidgetProperties.FirstOrDefault(p => p.Identifier == aIdentifier);
            // A missing property or a non-boolean value counts as on; only a stored false turns
            // the option off.
            return wProperty == null || !(wProperty.Value is bool) || (bool)wProperty.Value;
        }

        protected double PropertyNumber(WidgetPropertyIdentifier aIdentifier, double aDefault)
        {
            WidgetProperty wProperty = WidgetProperties.FirstOrDefault(p => p.Identifier == aIdentifier);
            // Only a value stored as a double is used; any other type, including an integer,
            // yields aDefault.
            return wProperty != null && wProperty.Value is double ? (double)wProperty.Value : aDefault;
        }

        /// <summary>
        /// Counts the studies per category (rows, in aCategories order) and series (columns).
        /// </summary>
        protected static DataTable CountBy(DataRow[] aStudies, IEnumerable<string> aCategories, Func<DataRow, string> aCategoryOf, Func<DataRow, string> aSeriesOf)
        {
            DataTable wData = new DataTable("CHART_DATA");
            wData.Columns.Add("Category", typeof(string));
            List<string> wCategories = aCategories.ToList();
            foreach (DataRow wStudy in aStudies)
            {
                string wCategory = aCategoryOf(wStudy);
                string wSeries = aSeriesOf(wStudy);
                // Studies whose category or series is null are left out of the counts.
                if (wCategory == null || wSeries == null)
                {
                    continue;
                }
                if (!wData.Columns.Contains(wSeries))
                {
                    DataColumn wColumn = wData.Columns.Add(wSeries, typeof(double));
                    // Rows added later get 0 from DefaultValue, and the loop zeroes rows that
                    // already exist. Every cell is therefore a number, and the increment below
                    // never reads DBNull.
                    wColumn.DefaultValue = 0d;
                    foreach (DataRow wExisting in wData.Rows)
                    {
                        wExisting[wColumn] = 0d;
                    }
                }
                // Categories missing from aCategories are appended in order of first appearance,
                // after the given ones.
                if (!wCategories.Contains(wCategory))
                {
                    wCategories.Add(wCategory);
                }
                // Searches the rows linearly by category text; the first study of a category adds
                // its row. Example: two CT studies on "Mon" leave cell Mon/CT at 2.
                DataRow wRow = wData.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r[0] == wCategory) ?? wData.Rows.Add(wCategory);
                wRow[wSeries] = (double)wRow[wSeries] + 1;
            }
            // With no series column there is nothing to count, so a table without rows is returned
            // even when categories were given.
            if (wData.Columns.Count == 1)
            {
                return wData;
            }
            // Clone copies the columns and their zero defaults but no rows. A given category
            // without studies therefore becomes a row of zeros in the position aCategories gives
            // it.
            DataTable wOrdered = wData.Clone();
            foreach (string wCategory in wCategories)
            {
                DataRow wRow = wData.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r[0] == wCategory);
                if (wRow != null)
                {
                    wOrdered.ImportRow(wRow);
                }
                else
                {
                    wOrdered.Rows.Add(wCategory);
                }
            }
            return wOrdered;
        }

        /// <summary>
        /// Drops the categories without any study.
        /// </summary>
        protected static DataTable WithoutEmptyCategories(DataTable aData)
        {
            // Modifies and returns the same table. Rows are collected into a list first, because
            // removing rows while enumerating the collection would fail. A table with only the
            // category column loses every row, since All is true on an empty sequence.
            foreach (DataRow wEmpty in aData.Rows.Cast<DataRow>().Where(r => r.ItemArray.Skip(1).All(v => Convert.ToDouble(v) == 0)).ToList())
            {
                aData.Rows.Remove(wEmpty);
            }
            return aData;
        }

        /// <summary>
        /// The name a study has in a key filter's lookup.
        /// </summary>
        protected static Func<DataRow, string> NameIn(string aFilterIdentifier)
        {
            // The lookup is loaded once, when the function is created, and each call only reads
            // it. A study from a table without the filter's worklist column yields null, which
            // CountBy skips.
            DashboardFilterSource wSource = DashboardFilterSource.Find(aFilterIdentifier);
            Dictionary<object, string> wNames = wSource.GetValuesAndNames();
            return r => r.Table.Columns.Contains(wSource.WorklistColumn) ? wSource.DisplayName(r[wSource.WorklistColumn], wNames) : null;
        }

        #region Drawing and mouse

        private void VisibleRange(DataTable aData, out int aFirst, out int aLast)
        {
            int wCount = aData.Rows.Count;
            Infragistics.Win.DataVisualization.Rectangle wWindow = WindowRect;
            // Maps the relative window to row indices. Example: 10 rows and a window from 0.25 to
            // 0.6 give first = floor(2.5) = 2 and last = ceil(6) - 1 = 5. Last is raised to first
            // when the window is narrower than one category.
            aFirst = Math.Max(0, (int)Math.Floor(wWindow.Left * wCount));
            aLast = Math.Min(wCount - 1, Math.Max(aFirst, (int)Math.Ceiling(wWindow.Right * wCount) - 1));
        }

        private System.Drawing.Rectangle PlotArea()
        {
            // Fixed margins: 40 pixels on the left for value labels, 8 at the top, 10 on the right
            // and 26 at the bottom for category labels. Width and height never fall below 10.
            return new System.Drawing.Rectangle(40, 8, Math.Max(10, ClientSize.Width - 50), Math.Max(10, ClientSize.Height - 34));
        }

        private static double MaxValue(DataTable aData, int aFirst, int aLast)
        {
            double wMax = 0;
            for (int i = aFirst; i <= aLast; i++)
            {
                for (int c = 1; c < aData.Columns.Count; c++)
                {
                    wMax = Math.Max(wMax, Convert.ToDouble(aData.Rows[i][c]));
                }
            }
            // Adds 10% headroom above the tallest visible value, so a peak of 20 gives a scale of
            // 22. An all-zero range gives 1, so the subclasses never divide by zero.
            return wMax <= 0 ? 1 : wMax * 1.1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DataTable wData = mChartData;
            if (wData == null || wData.Rows.Count == 0 || wData.Columns.Count < 2)
            {
                return;
            }
            int wFirst, wLast;
            VisibleRange(wData, out wFirst, out wLast);
            double wMax = MaxValue(wData, wFirst, wLast);
            System.Drawing.Rectangle wPlot = PlotArea();
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Draws five levels at 0, 25, 50, 75 and 100% of the scale. The value labels are drawn
            // even when grid lines are off.
            for (int i = 0; i <= 4; i++)
            {
                int y = wPlot.Bottom - wPlot.Height * i / 4;
                if (PropertyIsOn(WidgetPropertyIdentifier.ShowGridLines))
                {
                    g.DrawLine(Pens.Gainsboro, wPlot.Left, y, wPlot.Right, y);
                }
                TextRenderer.DrawText(g, (wMax * i / 4).ToString("0.#", CultureInfo.CurrentCulture), Font, new System.Drawing.Rectangle(0, y - 8, wPlot.Left - 4, 16), ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
            g.DrawLine(Pens.Gray, wPlot.Left, wPlot.Bottom, wPlot.Right, wPlot.Bottom);
            g.DrawLine(Pens.Gray, wPlot.Left, wPlot.Top, wPlot.Left, wPlot.Bottom);
            int wCount = wLast - wFirst + 1;
            // Thins the category labels so each gets about 70 pixels. Example: 30 categories on a
            // 700-pixel plot give a step of 3, so every third label is drawn.
            int wLabelStep = Math.Max(1, (int)Math.Ceiling(wCount * 70.0 / wPlot.Width));
            for (int i = wFirst; i <= wLast; i += wLabelStep)
            {
                int wWidth = wPlot.Width / wCount;
                // The label box spans wLabelStep slots and is centred on its own category's slot.
                System.Drawing.Rectangle wLabel = new System.Drawing.Rectangle(wPlot.Left + (i - wFirst) * wWidth - wWidth * (wLabelStep - 1) / 2, wPlot.Bottom + 2, wWidth * wLabelStep, 20);
                TextRenderer.DrawText(g, Convert.ToString(wData.Rows[i][0]), Font, wLabel, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            }
            // Series are drawn last, on top of the grid lines and axes.
            PaintSeries(g, wPlot, wData, wFirst, wLast, wMax);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            DataTable wData = mChartData;
            int wCategory = -1, wSeries = -1;
            bool wHit = false;
            if (wData != null && wData.Rows.Count > 0 && wData.Columns.Count > 1)
            {
                int wFirst, wLast;
                VisibleRange(wData, out wFirst, out wLast);
                // Uses the same range, scale and plot area as OnPaint, so a hit matches what is on
                // screen.
                wHit = HitTest(e.Location, PlotArea(), wData, wFirst, wLast, MaxValue(wData, wFirst, wLast), out wCategory, out wSeries);
            }
            string wKey = wHit ? wCategory + "/" + wSeries : null;
            // An unchanged key means the pointer is still on the same item or still on none, so no
            // events fire and the tooltip is not reset.
            if (wKey == mHotKey)
            {
                return;
            }
            // Leave is raised for the old item before the state is replaced, and enter is raised
            // afterwards for the new one.
            if (mHotItem != null && SeriesMouseLeave != null)
            {
                SeriesMouseLeave(this, new ChartMouseEventArgs(mHotItem, null, e.Location));
            }
            mHotKey = wKey;
            mHotItem = null;
            mToolTip.SetToolTip(this, null);
            if (wHit)
            {
                string wSeriesName = wData.Columns[wSeries + 1].ColumnName;
                // The item carries only the category label and the series colour; the series name
                // is passed in the enter event's arguments.
                mHotItem = new DrillDownDataItem(Convert.ToString(wData.Rows[wCategory][0]), SeriesColor(wSeries));
                // The tooltip reads, for example, "Mon - CT: 2".
                mToolTip.SetToolTip(this, wData.Rows[wCategory][0] + " - " + wSeriesName + ": " + wData.Rows[wCategory][wSeries + 1]);
                if (SeriesMouseEnter != null)
                {
                    SeriesMouseEnter(this, new ChartMouseEventArgs(mHotItem, wSeriesName, e.Location));
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (mHotItem != null && SeriesMouseLeave != null)
            {
                SeriesMouseLeave(this, new ChartMouseEventArgs(mHotItem, null, Point.Empty));
            }
            mHotItem = null;
            // Clearing the key as well means that re-entering over the same item raises
            // SeriesMouseEnter again.
            mHotKey = null;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && SelectedItemChanging != null)
            {
                // Raised for every left click. The hovered item, or null when the pointer is over
                // no item, is passed as the second argument.
                SelectedItemChanging(this, new SelectedItemChangedEventArgs(null, mHotItem));
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Infragistics.Win.DataVisualization.Rectangle wWindow = WindowRect;
            System.Drawing.Rectangle wPlot = PlotArea();
            // Zooms around the point under the pointer; positions outside the plot are clamped to
            // its edges.
            double wAt = wWindow.Left + wWindow.Width * Math.Max(0, Math.Min(1, (e.X - wPlot.Left) / (double)wPlot.Width));
            // Scrolling up narrows the window to 80% of its width; scrolling down widens it by
            // 1/0.8. The width stays between 5% and 100% of the data.
            double wWidth = Math.Max(0.05, Math.Min(1, e.Delta > 0 ? wWindow.Width * 0.8 : wWindow.Width / 0.8));
            // Keeps the relative point under the pointer in place, then keeps the window inside
            // 0..1. Example: full window, pointer at the middle, wheel up: at = 0.5, width = 0.8,
            // left = 0.5 - 0.5 * 0.8 = 0.1.
            double wLeft = Math.Max(0, Math.Min(1 - wWidth, wAt - (wAt - wWindow.Left) * wWidth / wWindow.Width));
            WindowRect = new Infragistics.Win.DataVisualization.Rectangle(wLeft, 0, wWidth, 1);
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Shows all categories again; the data itself is unchanged.
            WindowRect = new Infragistics.Win.DataVisualization.Rectangle(0, 0, 1, 1);
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Wheel messages go to the focused control, so without taking focus the wheel zoom
            // would not react.
            Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mToolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
