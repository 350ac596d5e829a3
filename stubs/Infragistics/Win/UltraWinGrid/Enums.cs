// Part of the Infragistics stand-in: the grid's setting enums (most are stored; the grid acts on activation, selection, sorting, filtering and sizing ones).
namespace Infragistics.Win.UltraWinGrid
{
    public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }

    public enum AllowAddNew { Default, No, Yes, FixedAddRowOnTop, FixedAddRowOnBottom, TemplateOnBottom, TemplateOnTop, TemplateOnTopWithTabRepeat }

    public enum AllowColMoving { Default, NotAllowed, WithinBand, WithinGroup }

    public enum AllowColSizing { Default, None, Free, Synchronized }

    public enum AllowColSwapping { Default, NotAllowed, WithinBand, WithinGroup }

    public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }

    [System.Flags]
    public enum AutoResizeColumnWidthOptions { Default = 0, IncludeCells = 1, IncludeHeader = 2, IncludeFilterRow = 4, All = 7 }

    public enum CellClickAction { Default, Edit, RowSelect, CellSelect, EditAndSelectText }

    public enum ColumnAutoSizeMode { Default, None, VisibleRows, SiblingRowsOnly, AllRowsInBand }

    public enum ColumnSizingArea { Default, HeadersOnly, CellsOnly, EntireColumn }

    public enum ColumnStyle { Default, Edit, EditButton, CheckBox, TriStateCheckBox, DropDown, DropDownList, DropDownValidate, Button, DropDownCalendar, Date, DateTime, Time, Image, Integer, Double, Currency, FormattedText, URL, Color, Font }

    public enum ExcludeFromColumnChooser { Default, True, False }

    public enum FilterClearButtonLocation { Default, Row, Cell, RowAndCell, RowAndCellActive, RowAndBand, FilterCell, RowBottom, CellRowTrailingEdge, Hidden }

    public enum FilterEvaluationTrigger { Default, OnCellValueChange, OnLeaveCell, OnLeaveRow, OnEnterKey, OnEnterKeyOrLeaveCell, OnEnterKeyOrLeaveRow }

    public enum FilterOperandStyle { Default, None, Disabled, Edit, Combo, DropDownList, UseColumnEditor }

    [System.Flags]
    public enum FilterOperatorDropDownItems
    {
        None = 0, Equals = 1, NotEquals = 2, LessThan = 4, LessThanOrEqualTo = 8, GreaterThan = 16, GreaterThanOrEqualTo = 32,
        Like = 64, NotLike = 128, Match = 256, DoesNotMatch = 512, StartsWith = 1024, DoesNotStartWith = 2048, EndsWith = 4096,
        DoesNotEndWith = 8192, Contains = 16384, DoesNotContain = 32768, Default = 65536,
        AllRelationalOperators = Equals | NotEquals | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,
        All = 65535
    }

    public enum FilterOperatorDefaultValue { Default, Equals, NotEquals, LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo, Like, Match, StartsWith, EndsWith, Contains, DoesNotContain }

    public enum FilterUIType { Default, HeaderIcons, FilterRow }

    public enum GroupByBoxStyle { Default, Full, Compact }

    public enum HeaderClickAction { Default, Select, SortSingle, SortMulti, ExternalSortSingle, ExternalSortMulti }

    public enum PerformAutoSizeType { None, VisibleRows, AllRowsInBand }

    public enum PropertyCategories { None = 0, AppearanceCollection = 1, Bands = 2, General = 4, Groups = 8, ColumnFilters = 16, SortedColumns = 32, ValueLists = 64, All = 127 }

    public enum RowConnectorStyle { Default, None, Dotted, Dashed, Solid, Inset, Raised }

    public enum RowFilterAction { Default, HideFilteredOutRows, DisableFilteredOutRows, AppearancesOnly }

    public enum RowFilterMode { Default, AllRowsInBand, SiblingRowsOnly }

    public enum RowLayoutSizing { None, Horizontal, Vertical, Both, VerticalAndHorizontal }

    public enum RowLayoutStyle { None, ColumnLayout, GroupLayout }

    public enum RowSelectorHeaderStyle { Default, None, SeparateElement, ExtendFirstColumn, ColumnChooserButton, ColumnChooserButtonFixedSize }

    public enum RowSizing { Default, Fixed, Free, Sychronized, AutoFixed, AutoFree }

    public enum RowSizingArea { Default, RowSelectorsOnly, RowBordersOnly, EntireRow }

    public enum ScrollBounds { ScrollToLastItem, ScrollToFill, MaximumAreaWithSettings }

    public enum ScrollStyle { Deferred, Immediate }

    public enum SelectType { Default, None, Single, Extended, SingleAutoDrag, ExtendedAutoDrag }

    public enum ShowExpansionIndicator { Default, Always, Never, CheckOnExpand, CheckOnDisplay }

    public enum SortIndicator { Default, None, Ascending, Descending, Disabled }

    public enum SupportDataErrorInfo { Default, None, RowsOnly, CellsOnly, RowsAndCells }

    public enum TabNavigation { NextCell, NextControl, NextControlOnLastCell }

    public enum ViewStyle { SingleBand, MultiBand }

    public enum ViewStyleBand { Vertical, Horizontal, OutlookGroupBy }

    public enum GroupByRowExpansionStyle { Default, Disabled, DoubleClick, ExpansionIndicator, ExpansionIndicatorAndDoubleClick }

    public enum InvalidValueBehavior { Default, RetainValueAndFocus, RevertValue, RevertValueAndRetainFocus }
}
