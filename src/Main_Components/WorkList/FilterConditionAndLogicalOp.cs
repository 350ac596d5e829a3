using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinExplorerBar;

using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    /// <summary>
    /// Represents a Filter Condition with Logical Operator
    /// </summary>
    public class FilterConditionAndLogicalOp
    {
        // Private Data Members

        // If any filter columns refer to the same column, then this list will have current filter for all those columns.
        private List<FilterCondition> filters;
        // If any filter columns refer to the same column, then this will be their common Operator. Else it will be nonspecific for the group.
        private FilterLogicalOperator op;
        /// <summary>
        /// Type of the filter conditions held in Filters. Nothing in this class sets or checks it;
        /// callers fill it in.
        /// </summary>
        private Type filterConditionType;

        #region Properties
        // Properties
        public List<FilterCondition> Filters
        {
            get
            {
                return filters;
            }
            set
            {
                filters = value;
            }
        }

        /// <summary>
        /// For a group of filters on the same column, this is their shared operator. For anything
        /// else it has no specific meaning.
        /// </summary>
        public FilterLogicalOperator Operator
        {
            get
            {
                return op;
            }
            set
            {
                op = value;
            }
        }

        /// <summary>
        /// Plain setter with no validation. It can stay null when the caller does not supply it.
        /// </summary>
        public Type FilterConditionType
        {
            get
            {
                return filterConditionType;
            }
            set
            {
                filterConditionType = value;
            }
        }
        #endregion
    }
}
