using System;

namespace Velneto.LandeTor.UI.Main_Components.PatientHistory
{
    /// <summary>
    /// use to store some helpful info for moving away and back to
    /// the individual Ultragrids pertaining to patient / order / exam
    /// </summary>
    public class UltraGridRowKeyAndPosition : object
    {
        /// <summary>
        /// The key is a Decimal so it can hold the grid row's database key as stored; Index is the
        /// row's position in the grid.
        /// </summary>
        private Decimal mRowKey;
        private int mCurrentGridPosition;

        public UltraGridRowKeyAndPosition(Decimal key, int position)
        {
            mRowKey = key;
            mCurrentGridPosition = position;
        }
        public Decimal Key
        {
            get { return mRowKey; }
            set { mRowKey = value; }
        }
        public int Index
        {
            get { return mCurrentGridPosition; }
            set { mCurrentGridPosition = value; }
        }
    }
}
