namespace Velneto.LandeTor.UI.Main_Components
{
    /// <summary>
    /// How a PagedUltraGrid shows one column of one band: its position, whether it is hidden and whether
    /// the user may filter or sort on it. Formats for bands or columns that are not present are skipped.
    /// </summary>
    public class ColumnDisplayFormat
    {
        private string mColumnName;
        private string mBand;
        private int mPosition;
        private bool mHidden;
        private bool mAllowFilter;
        private bool mAllowSort;

        public ColumnDisplayFormat(string columnName, string band, int position, bool hidden, bool allowFilter, bool allowSort)
        {
            mColumnName = columnName;
            mBand = band;
            mPosition = position;
            mHidden = hidden;
            mAllowFilter = allowFilter;
            mAllowSort = allowSort;
        }

        public string ColumnName
        {
            get { return mColumnName; }
            set { mColumnName = value; }
        }

        public string Band
        {
            get { return mBand; }
            set { mBand = value; }
        }

        public int Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        public bool Hidden
        {
            get { return mHidden; }
            set { mHidden = value; }
        }

        public bool AllowFilter
        {
            get { return mAllowFilter; }
            set { mAllowFilter = value; }
        }

        public bool AllowSort
        {
            get { return mAllowSort; }
            set { mAllowSort = value; }
        }
    }
}
