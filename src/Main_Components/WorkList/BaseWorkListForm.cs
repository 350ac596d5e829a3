using System;
using Velneto.LandeTor.UI.Main_Components.Base;
using Infragistics.Win.UltraWinGrid;


namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    /// <summary>
    /// Base work list class. This class exposes the context selection
    /// and a few other events allowing the shell to communicate
    /// with the worklist form.
    /// </summary>
    public partial class BaseWorkListForm : RISForm, r2Common.Controls.IComponents
    {
        #region Properties
        #endregion
    }


    public class UltraGridComparer : System.Collections.IComparer
    {

        #region IComparer Members

        /// <summary>
        /// Internal constructor, so only this assembly can create the comparer.
        /// </summary>
        internal UltraGridComparer()
        {

        }


        /// <summary>
        /// Compares 2 ultra grid cells.
        /// </summary>
        /// <param name="x">UltraGridCell</param>
        /// <param name="y">UltraGridCell</param>
        int System.Collections.IComparer.Compare(object x, object y)
        {
            // Casts fail if the grid hands in anything but cells; both arguments must be
            // UltraGridCell.
            UltraGridCell xCell = (UltraGridCell)x;
            UltraGridCell yCell = (UltraGridCell)y;

            //special in case of strings that are empty
            if (xCell.Column.DataType == typeof(String))
            {
                // Empty strings sort after non-empty ones, so blank cells fall to the end in
                // ascending order.
                string xstr = xCell.Value.ToString();
                string ystr = yCell.Value.ToString();
                if (String.IsNullOrEmpty(xstr) && String.IsNullOrEmpty(ystr))
                    return 0;
                if (String.IsNullOrEmpty(xstr))
                    return 1;
                if (String.IsNullOrEmpty(ystr))
                    return -1;

            }
            else
            {
                // Reference equality catches the case where both values are the same boxed object
                // or both are the DBNull.Value singleton.
                var xVal = xCell.Value;
                var yVal = yCell.Value;
                //check for null equal
                if (xVal == yVal) return 0;
                //check for Dbnull
                if (xVal is DBNull) return 1;
                // DBNull sorts last, matching the empty-string rule above.
                if (yVal is DBNull) return -1;
            }
            //compare valid objects only.
            System.IComparable comparableVal = (System.IComparable)xCell.Value;
            // Reaching here needs a value that implements IComparable and a CompareTo that accepts
            // the other cell's value type.
            return comparableVal.CompareTo(yCell.Value);
        }

        #endregion IComparer Members
    }


    public class RefreshWorklistEventArgs : EventArgs
    {
        public RefreshWorklistEventArgs(bool pIsAutomaticRefresh)
        {
            IsAutomaticRefresh = pIsAutomaticRefresh;
        }
        public bool IsAutomaticRefresh { get; private set; }
    }


}
