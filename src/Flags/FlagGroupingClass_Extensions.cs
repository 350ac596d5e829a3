using System;
using System.Collections;

using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Flags
{

    /// <summary>
    /// Orders cells, or group rows by their first child, by the numeric signature; rows without a
    /// bitmap sort first.
    /// </summary>
    public class FlagComparer : IComparer
    {

        /// <summary>
        /// Implementation of the IComparer method
        /// </summary>
        public int Compare(object lhs, object rhs)
        {
            // Same reference, including both null, short-cuts to equal before any cast.
            if(lhs == rhs) return 0;

            System.Drawing.Bitmap lvalue, rvalue;
            if(lhs is UltraGridGroupByRow)
            {
                try
                {
                    lvalue = ((UltraGridGroupByRow)lhs).Rows[0].Cells["flags"].Value as System.Drawing.Bitmap;
                    rvalue = ((UltraGridGroupByRow)rhs).Rows[0].Cells["flags"].Value as System.Drawing.Bitmap;
                }
                catch (Exception ex)
                {
                    Logger.Log(100528, "R2UI - ContextAwareForm: ContextMember - Message:" + ex.Message);
                    Logger.Log(101566, "R2UI - ContextAwareForm: ContextMember - Stack Trace:" + ex.StackTrace);
                    // An empty group or a non-group right side lands here and is ordered before
                    // the other row.
                    return -1;
                }
            }
            else
            {
                lvalue = ((UltraGridCell)lhs).Value as System.Drawing.Bitmap;
                rvalue = ((UltraGridCell)rhs).Value as System.Drawing.Bitmap;
            }
                
            if(lvalue == null && rvalue == null) return 0;
            if(lvalue == null) return -1;
            if(rvalue == null) return 1;
            
            // Signatures are parsed as decimal so the full ulong range compares numerically rather
            // than as text.
            return decimal.Parse(lvalue.Tag.ToString()).CompareTo(decimal.Parse(rvalue.Tag.ToString()));
        }
    }

    /// <summary>
    /// Groups rows by their exact signature, so rows with identical flag sets share a group.
    /// </summary>
    public class FlagEvaluator : IGroupByEvaluator
    {
        /// <summary>
        /// Returns whether a row falls within a particular group
        /// </summary>
        /// <param name="groupByRow">The group to check against.</param>
        /// <param name="row">The row in question.</param>
        public bool DoesGroupContainRow(UltraGridGroupByRow groupByRow, UltraGridRow row)
        {
            decimal flags = 0;
            if (row.Cells[groupByRow.Column].Value != null)
            {
                flags = decimal.Parse(((System.Drawing.Bitmap)row.Cells[groupByRow.Column].Value).Tag.ToString());
            }
            // Group values come from GetGroupByValue as boxed decimals, so this unboxing cast
            // needs that exact type.
            decimal groupByValue = (decimal)groupByRow.Value;
            return flags.Equals(groupByValue);
        }

        /// <summary>
        /// Returns the group value of a row.  Zero represents the group for blank values.
        /// </summary>
        /// <param name="groupByRow">The group by row whose criteria to check against.</param>
        /// <param name="row">The row in question.</param>
        public object GetGroupByValue(UltraGridGroupByRow groupByRow, UltraGridRow row)
        {
            // Reads the bitmap from the group row's value; a null value maps to 0, the blank
            // group.
            decimal flags = groupByRow.Value == null ? 0 : decimal.Parse(((System.Drawing.Bitmap)groupByRow.Value).Tag.ToString());

            return flags;
        }
    }
}
