// Part of the Infragistics stand-in: the enumerator of a rows collection, over a copy of the rows
// taken when it was made (rows may be unselected while it runs).
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class RowEnumerator : IEnumerator<UltraGridRow>
    {
        private readonly List<UltraGridRow> mRows;
        private int mIndex = -1;

        public RowEnumerator(IEnumerable<UltraGridRow> rows)
        {
            mRows = new List<UltraGridRow>(rows);
        }

        public UltraGridRow Current
        {
            get { return mIndex >= 0 && mIndex < mRows.Count ? mRows[mIndex] : null; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return ++mIndex < mRows.Count;
        }

        public void Reset()
        {
            mIndex = -1;
        }

        public void Dispose()
        {
        }
    }
}
