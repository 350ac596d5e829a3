// Part of the Infragistics stand-in: prints a grid's shown rows and columns as a table, scaled to FitWidthToPages.
using System;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Win.Printing;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridPrintDocument : UltraPrintDocument
    {
        private List<UltraGridColumn> mColumns;
        private List<UltraGridRow> mRows;
        private int mNextRow;

        public UltraGrid Grid { get; set; }
        public int FitWidthToPages { get; set; }
        public UltraGridLayout PrintLayout { get; set; }

        protected override void BeginDocument()
        {
            mNextRow = 0;
            mColumns = new List<UltraGridColumn>();
            mRows = new List<UltraGridRow>();
            if (Grid == null) return;
            UltraGridBand band = Grid.DisplayLayout.Bands[0];
            foreach (UltraGridColumn c in band.Columns.InVisibleOrder())
            {
                if (!c.Hidden) mColumns.Add(c);
            }
            int i = 0;
            for (UltraGridRow r = Grid.Rows.GetRowAtVisibleIndex(0); r != null; r = Grid.Rows.GetRowAtVisibleIndex(++i)) mRows.Add(r);
        }

        /// <summary>
        /// Only first-band data rows and group-by rows reach the page, because any other row is
        /// skipped by the continue below. Infragistics also prints the rows of child bands.
        /// PrintLayout is never read here.
        /// </summary>
        protected override bool PrintBody(Graphics g, Rectangle bounds, int page)
        {
            if (mColumns == null || mColumns.Count == 0) return false;
            int total = 0;
            foreach (UltraGridColumn c in mColumns) total += Math.Max(c.Width, 10);
            // Any positive FitWidthToPages shrinks the table to one page width, and columns never
            // spill onto further pages. In Infragistics, the value is the number of pages the
            // width may span.
            float scale = FitWidthToPages > 0 && total > bounds.Width ? bounds.Width / (float)total : 1f;
            using (Font font = new Font(Grid.Font.FontFamily, Math.Max(4f, Grid.Font.SizeInPoints * scale)))
            using (Font bold = new Font(font, FontStyle.Bold))
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center })
            {
                int rowHeight = (int)font.GetHeight(g) + 4;
                float y = bounds.Top;
                DrawLine(g, bold, sf, bounds.Left, y, rowHeight, scale, c => c.Header.Caption, Brushes.Gainsboro);
                y += rowHeight;
                while (mNextRow < mRows.Count && y + rowHeight <= bounds.Bottom)
                {
                    UltraGridRow r = mRows[mNextRow++];
                    UltraGridGroupByRow gr = r as UltraGridGroupByRow;
                    if (gr != null)
                    {
                        g.FillRectangle(Brushes.WhiteSmoke, bounds.Left, y, total * scale, rowHeight);
                        g.DrawString(gr.Description, bold, Brushes.Black, new RectangleF(bounds.Left + 2, y, total * scale, rowHeight), sf);
                    }
                    else if (r.Band == Grid.DisplayLayout.Bands[0])
                    {
                        DrawLine(g, font, sf, bounds.Left, y, rowHeight, scale, c => r.Cells[c].Text, null);
                    }
                    else
                    {
                        continue;
                    }
                    y += rowHeight;
                }
            }
            return mNextRow < mRows.Count;
        }

        private void DrawLine(Graphics g, Font font, StringFormat sf, float left, float y, int height, float scale, Func<UltraGridColumn, string> text, Brush back)
        {
            float x = left;
            foreach (UltraGridColumn c in mColumns)
            {
                float w = Math.Max(c.Width, 10) * scale;
                RectangleF cell = new RectangleF(x, y, w, height);
                if (back != null) g.FillRectangle(back, cell);
                g.DrawRectangle(Pens.Silver, x, y, w, height);
                g.DrawString(text(c) ?? string.Empty, font, Brushes.Black, new RectangleF(x + 2, y, w - 4, height), sf);
                x += w;
            }
        }
    }
}
