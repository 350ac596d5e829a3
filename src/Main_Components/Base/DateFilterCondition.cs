/*
 * Lets an Infragistics grid filter compare dates by calendar day, ignoring the time of day. The
 * constructors either copy the column, operator and compare value from an existing condition or
 * take them directly, and may also set bConsiderTime. MeetsCriteria hands the row to the base
 * class unless the compare value is a DateTime and time is ignored. In that case it compares only
 * the Date parts of the cell value and the compare value, for the six ordering, equality and
 * not-equals operators.
 */
using System;
using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    internal class DateFilterCondition : FilterCondition
    {
         /// <summary>
         /// Defaults to true, so only the constructors given false switch on date-only comparison;
         /// while true, MeetsCriteria behaves exactly as the base condition.
         /// </summary>
         bool bConsiderTime = true;

        //constructors (4)
         public DateFilterCondition(FilterCondition originalFilterCondition)
             : base(originalFilterCondition.Column, originalFilterCondition.ComparisionOperator, originalFilterCondition.CompareValue)
        {          
        }

         /// <summary>
         /// Same copy of column, operator and compare value as the first constructor, plus the
         /// choice of whether the time part takes part in comparisons.
         /// </summary>
         public DateFilterCondition(FilterCondition originalFilterCondition,bool bConsiderTime)
             : base(originalFilterCondition.Column, originalFilterCondition.ComparisionOperator, originalFilterCondition.CompareValue)
         {
             this.bConsiderTime = bConsiderTime;
         }


        public DateFilterCondition(UltraGridColumn ugColumn, FilterComparisionOperator coOperator, object oCompareValue)
            : base(ugColumn, coOperator, oCompareValue)
        {
        }
        
        public DateFilterCondition(UltraGridColumn ugColumn, FilterComparisionOperator coOperator, object oCompareValue,bool bConsiderTime)
            : base(ugColumn, coOperator, oCompareValue)
        {
            this.bConsiderTime = bConsiderTime;
        }



        //methods (1)
        public override bool MeetsCriteria(UltraGridRow row)
        {

            // Manually check dates only without TIME. If user wants to use the TIME part, then it will not be checked.
            if (! ( this.CompareValue is DateTime) || this.bConsiderTime)
            {
                // Non-date compare values and time-aware comparisons keep the base filtering
                // rules.
                return base.MeetsCriteria(row);
            }

            DateTime dtUserRequestedDate = (DateTime)this.CompareValue;
        
            // Starts false, so any operator not given a result below rejects the row.
            bool bMeetsCriteria = false;
            DateTime dtCellValue = default(DateTime);

            // The cell value is turned to text and parsed first; a value that does not parse as a
            // date leaves the result false and the row is filtered out.
            if (DateTime.TryParse(Convert.ToString(row.Cells[this.Column].Value), out dtCellValue))
            {
                // Only the ordering, equality and not-equals operators are handled; any other
                // operator, including the text operators, leaves the result false, so the row is
                // filtered out.
                switch (this.ComparisionOperator)
                {
                    case FilterComparisionOperator.DoesNotEndWith:
                        break;
                    case FilterComparisionOperator.DoesNotContain:
                        break;
                    case FilterComparisionOperator.Contains:
                        break;
                    case FilterComparisionOperator.EndsWith:
                        break;
                    case FilterComparisionOperator.DoesNotMatch:
                        break;
                    case FilterComparisionOperator.StartsWith:
                        break;
                    case FilterComparisionOperator.DoesNotStartWith:
                        break;
                    
                    // All other comparison operator with some modification to the base
                    // implementation.
                    case FilterComparisionOperator.Equals:                        
                        // Both sides are cut to midnight of their day, so a compare value of 5 PM
                        // and a cell value of 8 AM on the same day count as equal.
                        bMeetsCriteria = dtUserRequestedDate.Date == ((DateTime)row.Cells[this.Column].Value).Date;                       
                        break;
                    case FilterComparisionOperator.LessThan:
                        // A cell at 11 PM on the day before the requested day passes, but an
                        // earlier hour on the requested day itself does not, because both reduce
                        // to the same day.
                        bMeetsCriteria = ((DateTime)row.Cells[this.Column].Value).Date < dtUserRequestedDate.Date;                       
                        break;
                    case FilterComparisionOperator.LessThanOrEqualTo:
                        bMeetsCriteria = ((DateTime)row.Cells[this.Column].Value).Date <= dtUserRequestedDate.Date;                       
                        break;
                    case FilterComparisionOperator.GreaterThan:
                        // A cell later on the requested day does not pass, since the two dates are
                        // equal once the time is removed.
                        bMeetsCriteria = ((DateTime)row.Cells[this.Column].Value).Date > dtUserRequestedDate.Date;                       
                        break;
                    case FilterComparisionOperator.GreaterThanOrEqualTo:
                        bMeetsCriteria = ((DateTime)row.Cells[this.Column].Value).Date >= dtUserRequestedDate.Date;                       
                        break;
                    
                    case FilterComparisionOperator.Like:
                        break;
                    case FilterComparisionOperator.Match:
                        break;
                    case FilterComparisionOperator.NotEquals:
                        // True only when the cell falls on a different calendar day, whatever the
                        // hours.
                        bMeetsCriteria = dtUserRequestedDate.Date != ((DateTime)row.Cells[this.Column].Value).Date;
                        break;
                   case FilterComparisionOperator.NotLike:
                        break;
                    case FilterComparisionOperator.Custom:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                bMeetsCriteria = false;
            }

            // False unless one of the date cases above matched.
            return bMeetsCriteria;
        }

    }

    
}
