namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    using System;
    using System.Runtime.Serialization;
    using Infragistics.Win.UltraWinGrid;

    /// <summary>
    /// Worklist filter condition class.
    /// </summary>
    [System.Serializable]
    public class WorklistFilterCondition : FilterCondition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorklistFilterCondition"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public WorklistFilterCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorklistFilterCondition"/> class.
        /// </summary>
        /// <param name="column">The ultra grid column.</param>
        /// <param name="key">The key text.</param>
        public WorklistFilterCondition(UltraGridColumn column, string key)
            : base(column, FilterComparisionOperator.Custom, null)
        {
            // The compare value is set after the base constructor so the Custom operator carries
            // the key text.
            base.CompareValue = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorklistFilterCondition"/> class.
        /// </summary>
        /// <param name="column">The ultra grid column.</param>
        /// <param name="comparisionOperator">The comparison operator for the filter.</param>
        /// <param name="compareValue">The object value of the value to compare it to.</param>
        public WorklistFilterCondition(UltraGridColumn column, FilterComparisionOperator comparisionOperator, object compareValue)
            : base(column, comparisionOperator, compareValue)
    {
    }

        /// <summary>
        /// A row passes only when its cell text equals the compare value's text exactly, so "5" and
        /// "5.0" do not match.
        /// </summary>
        public override bool MeetsCriteria(UltraGridRow row)
        {   
            var v = row.GetCellValue(base.Column);
            
            try
            {
                // A null cell or null compare value throws here; the catch then lets the row
                // through rather than hiding it.
                var s = v.ToString();
                return s == base.CompareValue.ToString();
            }
            catch (Exception)
            {
                // Any failure during comparison keeps the row visible instead of filtering it out.
                return true;
            }
        }
    
    }
}
