// Part of the Infragistics stand-in: per-layout / per-band behaviour and appearance settings of the grid; Default values fall back to the layout's override.
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridOverride
    {
        private Appearance mActiveCellAppearance, mActiveRowAppearance, mAddRowAppearance, mCardAreaAppearance, mCellAppearance,
            mFilterClearButtonAppearance, mFilterRowAppearance, mGroupByRowAppearance, mHeaderAppearance, mRowAppearance,
            mSelectedRowAppearance, mTemplateAddRowAppearance;

        public DefaultableBoolean AllowUpdate { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public AllowAddNew AllowAddNew { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public DefaultableBoolean AllowGroupBy { get; set; }
        public DefaultableBoolean AllowGroupCollapsing { get; set; }
        public AllowColMoving AllowColMoving { get; set; }
        public AllowColSizing AllowColSizing { get; set; }
        public AllowColSwapping AllowColSwapping { get; set; }
        public Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing AllowRowLayoutCellSpanSizing { get; set; }
        public Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing AllowRowLayoutLabelSpanSizing { get; set; }
        public RowLayoutSizing AllowRowLayoutCellSizing { get; set; }
        public RowLayoutSizing AllowRowLayoutLabelSizing { get; set; }
        public Infragistics.Win.Layout.GridBagLayoutAllowMoving AllowRowLayoutColMoving { get; set; }
        public DefaultableBoolean AutoEditMode { get; set; }
        public AutoResizeColumnWidthOptions AutoResizeColumnWidthOptions { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public int CellPadding { get; set; } = -1;
        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
        public TextOrientationInfo ColumnHeaderTextOrientation { get; set; }
        public ColumnSizingArea ColumnSizingArea { get; set; }
        public ShowExpansionIndicator ExpansionIndicator { get; set; }
        public FilterClearButtonLocation FilterClearButtonLocation { get; set; }
        public FilterEvaluationTrigger FilterEvaluationTrigger { get; set; }
        public FilterOperandStyle FilterOperandStyle { get; set; }
        public FilterOperatorDefaultValue FilterOperatorDefaultValue { get; set; }
        public FilterOperatorDropDownItems FilterOperatorDropDownItems { get; set; }
        public FilterOperatorLocation FilterOperatorLocation { get; set; }
        public FilterUIType FilterUIType { get; set; }
        public DefaultableBoolean GroupByColumnsHidden { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderPlacement HeaderPlacement { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public InvalidValueBehavior InvalidValueBehavior { get; set; }
        public int MinRowHeight { get; set; }
        public DefaultableBoolean NoRowsInDataSourceMessageEnabled { get; set; }
        public string NoRowsInDataSourceMessageText { get; set; }
        public RowFilterAction RowFilterAction { get; set; }
        public RowFilterMode RowFilterMode { get; set; }
        public RowSelectorHeaderStyle RowSelectorHeaderStyle { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public RowSizing RowSizing { get; set; }
        public RowSizingArea RowSizingArea { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeGroupByRow { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }
        public DefaultableBoolean ReserveCheckBoxSpace { get; set; }
        public GroupByRowExpansionStyle GroupByRowExpansionStyle { get; set; }

        public Appearance ActiveCellAppearance { get { return Get(ref mActiveCellAppearance); } set { mActiveCellAppearance = value; } }
        public Appearance ActiveRowAppearance { get { return Get(ref mActiveRowAppearance); } set { mActiveRowAppearance = value; } }
        public Appearance AddRowAppearance { get { return Get(ref mAddRowAppearance); } set { mAddRowAppearance = value; } }
        public Appearance CardAreaAppearance { get { return Get(ref mCardAreaAppearance); } set { mCardAreaAppearance = value; } }
        public Appearance CellAppearance { get { return Get(ref mCellAppearance); } set { mCellAppearance = value; } }
        public Appearance FilterClearButtonAppearance { get { return Get(ref mFilterClearButtonAppearance); } set { mFilterClearButtonAppearance = value; } }
        public Appearance FilterRowAppearance { get { return Get(ref mFilterRowAppearance); } set { mFilterRowAppearance = value; } }
        public Appearance GroupByRowAppearance { get { return Get(ref mGroupByRowAppearance); } set { mGroupByRowAppearance = value; } }
        public Appearance HeaderAppearance { get { return Get(ref mHeaderAppearance); } set { mHeaderAppearance = value; } }
        public Appearance RowAppearance { get { return Get(ref mRowAppearance); } set { mRowAppearance = value; } }
        public Appearance SelectedRowAppearance { get { return Get(ref mSelectedRowAppearance); } set { mSelectedRowAppearance = value; } }
        public Appearance TemplateAddRowAppearance { get { return Get(ref mTemplateAddRowAppearance); } set { mTemplateAddRowAppearance = value; } }

        internal bool HasActiveRowAppearance { get { return mActiveRowAppearance != null && mActiveRowAppearance.HasSettings; } }
        internal bool HasSelectedRowAppearance { get { return mSelectedRowAppearance != null && mSelectedRowAppearance.HasSettings; } }
        internal Appearance RowAppearanceOrNull { get { return mRowAppearance; } }
        internal Appearance CellAppearanceOrNull { get { return mCellAppearance; } }
        internal Appearance GroupByRowAppearanceOrNull { get { return mGroupByRowAppearance; } }
        internal Appearance HeaderAppearanceOrNull { get { return mHeaderAppearance; } }
        internal Appearance FilterRowAppearanceOrNull { get { return mFilterRowAppearance; } }

        public void ResetActiveRowAppearance() { mActiveRowAppearance = null; }

        internal void CopyFrom(UltraGridOverride source)
        {
            foreach (System.Reflection.PropertyInfo p in typeof(UltraGridOverride).GetProperties())
            {
                if (p.CanRead && p.CanWrite && p.PropertyType != typeof(Appearance)) p.SetValue(this, p.GetValue(source, null), null);
            }
        }

        private static Appearance Get(ref Appearance field)
        {
            return field ?? (field = new Appearance());
        }
    }

    public enum FilterOperatorLocation { Default, WithOperand, AboveOperand, Hidden }

    public enum HeaderPlacement { Default, RepeatOnBreak, FixedOnTop, OncePerGroupedRowIsland, OncePerRowIsland }
}
