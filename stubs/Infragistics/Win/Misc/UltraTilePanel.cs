// Part of the Infragistics stand-in: a panel that arranges its tiles in a grid of MinimumColumns x MinimumRows (one tile fills it when maximized).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraTilePanel : Panel, ISupportInitialize
    {
        private readonly TilesCollection mTiles;
        private readonly TileSettings mTileSettings = new TileSettings();
        private int mMinimumColumns = 1, mMinimumRows = 1;

        public UltraTilePanel()
        {
            mTiles = new TilesCollection(this);
            mTileSettings.Changed += delegate { foreach (UltraTile t in mTiles) ApplySettings(t); };
        }

        public TilesCollection Tiles { get { return mTiles; } }
        public TileSettings TileSettings { get { return mTileSettings; } }
        public int MinimumColumns { get { return mMinimumColumns; } set { mMinimumColumns = System.Math.Max(1, value); PerformLayout(); } }
        public int MinimumRows { get { return mMinimumRows; } set { mMinimumRows = System.Math.Max(1, value); PerformLayout(); } }
        public int MaximumColumns { get; set; }
        public int MaximumRows { get; set; }
        public Size NormalModeDimensions { get; set; }
        public string StyleSetName { get; set; }
        public bool UseAppStyling { get; set; } = true;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            PerformLayout();
        }

        internal void ApplySettings(UltraTile tile)
        {
            if (mTileSettings.ShowCloseButton != DefaultableBoolean.Default && tile.Settings.ShowCloseButton == DefaultableBoolean.Default) tile.Settings.ShowCloseButton = mTileSettings.ShowCloseButton;
        }

        /// <summary>The first free cell of the grid, row by row.</summary>
        internal Point FreePosition()
        {
            for (int row = 0; row < 100; row++)
            {
                for (int col = 0; col < mMinimumColumns; col++)
                {
                    Point p = new Point(col, row);
                    bool used = false;
                    foreach (UltraTile t in mTiles)
                    {
                        if (t.PositionInNormalMode == p) { used = true; break; }
                    }
                    if (!used) return p;
                }
            }
            return Point.Empty;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Rectangle area = DisplayRectangle;
            UltraTile maximized = null;
            foreach (UltraTile t in mTiles)
            {
                if (t.State == TileState.Maximized) maximized = t;
            }
            int rows = mMinimumRows;
            foreach (UltraTile t in mTiles) rows = System.Math.Max(rows, t.PositionInNormalMode.Y + 1);
            int w = area.Width / mMinimumColumns, h = area.Height / rows;
            foreach (UltraTile t in mTiles)
            {
                if (maximized != null)
                {
                    // While one tile is maximized, this stub hides every other tile and gives the
                    // maximized one the whole display area. Infragistics keeps the other tiles
                    // visible in a strip beside the maximized tile.
                    t.Visible = t == maximized;
                    if (t == maximized) t.Bounds = area;
                    continue;
                }
                t.Visible = true;
                t.Bounds = new Rectangle(area.Left + t.PositionInNormalMode.X * w + 2, area.Top + t.PositionInNormalMode.Y * h + 2, w - 4, h - 4);
            }
        }
    }

    public class TilesCollection : IEnumerable<UltraTile>
    {
        private readonly UltraTilePanel mPanel;
        private readonly List<UltraTile> mTiles = new List<UltraTile>();

        internal TilesCollection(UltraTilePanel panel)
        {
            mPanel = panel;
        }

        public int Count { get { return mTiles.Count; } }
        public UltraTile this[int index] { get { return mTiles[index]; } }

        public UltraTile Add(UltraTile tile)
        {
            tile.PositionInNormalMode = mPanel.FreePosition();
            tile.Panel = mPanel;
            mPanel.ApplySettings(tile);
            mTiles.Add(tile);
            mPanel.Controls.Add(tile);
            mPanel.PerformLayout();
            return tile;
        }

        public UltraTile Add(string caption)
        {
            return Add(new UltraTile(caption));
        }

        public void Remove(UltraTile tile)
        {
            if (!mTiles.Remove(tile)) return;
            tile.Panel = null;
            mPanel.Controls.Remove(tile);
            mPanel.PerformLayout();
        }

        public bool Contains(UltraTile tile)
        {
            return mTiles.Contains(tile);
        }

        public IEnumerator<UltraTile> GetEnumerator()
        {
            return new List<UltraTile>(mTiles).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
