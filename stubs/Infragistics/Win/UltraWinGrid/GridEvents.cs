// Part of the Infragistics stand-in: the grid's event arguments and handler delegates.
using System;
using System.ComponentModel;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout) { Layout = layout; }
        public UltraGridLayout Layout { get; private set; }
    }

    public class InitializeRowEventArgs : EventArgs
    {
        public InitializeRowEventArgs(UltraGridRow row, bool reInitialize) { Row = row; ReInitialize = reInitialize; }
        public UltraGridRow Row { get; private set; }
        public bool ReInitialize { get; private set; }
    }

    public class InitializeGroupByRowEventArgs : EventArgs
    {
        public InitializeGroupByRowEventArgs(UltraGridGroupByRow row, bool reInitialize) { Row = row; ReInitialize = reInitialize; }
        public UltraGridGroupByRow Row { get; private set; }
        public bool ReInitialize { get; private set; }
    }

    public class InitializeRowsCollectionEventArgs : EventArgs
    {
        public InitializeRowsCollectionEventArgs(RowsCollection rows) { Rows = rows; }
        public RowsCollection Rows { get; private set; }
    }

    public class AfterSelectChangeEventArgs : EventArgs
    {
        public AfterSelectChangeEventArgs(Type type) { Type = type; }
        public Type Type { get; private set; }
    }

    public class BeforeSelectChangeEventArgs : CancelEventArgs
    {
        public BeforeSelectChangeEventArgs(Type type, Selected newSelections) { Type = type; NewSelections = newSelections; }
        public Type Type { get; private set; }
        public Selected NewSelections { get; private set; }
    }

    public enum RowArea { Unknown, Cell, RowSelectorArea, RowPreview }

    public class DoubleClickRowEventArgs : EventArgs
    {
        public DoubleClickRowEventArgs(UltraGridRow row, RowArea rowArea) { Row = row; RowArea = rowArea; }
        public UltraGridRow Row { get; private set; }
        public RowArea RowArea { get; private set; }
    }

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; private set; }
    }

    public class CancelableRowEventArgs : CancelEventArgs
    {
        public CancelableRowEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; private set; }
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; private set; }
    }

    public class ClickCellEventArgs : CellEventArgs
    {
        public ClickCellEventArgs(UltraGridCell cell) : base(cell) { }
    }

    public class DoubleClickCellEventArgs : CellEventArgs
    {
        public DoubleClickCellEventArgs(UltraGridCell cell) : base(cell) { }
    }

    public class CancelableCellEventArgs : CancelEventArgs
    {
        public CancelableCellEventArgs(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; private set; }
    }

    public class BeforeCellUpdateEventArgs : CancelEventArgs
    {
        public BeforeCellUpdateEventArgs(UltraGridCell cell, object newValue) { Cell = cell; NewValue = newValue; }
        public UltraGridCell Cell { get; private set; }
        public object NewValue { get; private set; }
    }

    public class BandEventArgs : EventArgs
    {
        public BandEventArgs(UltraGridBand band) { Band = band; }
        public UltraGridBand Band { get; private set; }
    }

    public enum ErrorType { Generic, Data, MaskInput, Printing }

    public class DataErrorInfo
    {
        public DataErrorInfo(Exception exception, object invalidValue, UltraGridRow row, UltraGridCell cell, string errorText)
        {
            Exception = exception; InvalidValue = invalidValue; Row = row; Cell = cell; ErrorText = errorText;
        }

        public Exception Exception { get; private set; }
        public object InvalidValue { get; private set; }
        public UltraGridRow Row { get; private set; }
        public UltraGridCell Cell { get; private set; }
        public string ErrorText { get; private set; }
    }

    public class ErrorEventArgs : CancelEventArgs
    {
        /// <summary>
        /// ErrorType is always Data in this stub, whatever the error, whereas in UltraWinGrid it
        /// names the kind of error being reported (data, mask input, printing or generic).
        /// </summary>
        public ErrorEventArgs(DataErrorInfo info, string errorText) { DataErrorInfo = info; ErrorText = errorText; ErrorType = ErrorType.Data; }
        public DataErrorInfo DataErrorInfo { get; private set; }
        public string ErrorText { get; set; }
        public ErrorType ErrorType { get; private set; }
    }

    public class CellDataErrorEventArgs : EventArgs
    {
        public CellDataErrorEventArgs(bool forceExit) { ForceExit = forceExit; RaiseErrorEvent = true; RestoreOriginalValue = true; StayInEditMode = true; }
        public bool ForceExit { get; private set; }
        public bool RaiseErrorEvent { get; set; }
        public bool RestoreOriginalValue { get; set; }
        public bool StayInEditMode { get; set; }
    }

    public class BeforeRowsDeletedEventArgs : CancelEventArgs
    {
        public BeforeRowsDeletedEventArgs(UltraGridRow[] rows, bool displayPromptMsg) { Rows = rows; DisplayPromptMsg = displayPromptMsg; }
        public UltraGridRow[] Rows { get; private set; }
        public bool DisplayPromptMsg { get; set; }
    }

    public class FilterCellValueChangedEventArgs : EventArgs
    {
        public FilterCellValueChangedEventArgs(UltraGridFilterCell filterCell) { FilterCell = filterCell; }
        public FilterCellValueChangedEventArgs(UltraGridFilterCell filterCell, bool handled) { FilterCell = filterCell; Handled = handled; }
        public UltraGridFilterCell FilterCell { get; private set; }
        public bool Handled { get; set; }
    }

    public class AfterRowFilterChangedEventArgs : EventArgs
    {
        public AfterRowFilterChangedEventArgs(UltraGridColumn column, ColumnFilter newColumnFilter) { Column = column; NewColumnFilter = newColumnFilter; }
        public UltraGridColumn Column { get; private set; }
        public ColumnFilter NewColumnFilter { get; private set; }
    }

    public class BeforeRowFilterChangedEventArgs : CancelEventArgs
    {
        public BeforeRowFilterChangedEventArgs(UltraGridColumn column, ColumnFilter newColumnFilter) { Column = column; NewColumnFilter = newColumnFilter; }
        public UltraGridColumn Column { get; private set; }
        public ColumnFilter NewColumnFilter { get; private set; }
    }

    public class BeforeRowFilterDropDownEventArgs : CancelEventArgs
    {
        public BeforeRowFilterDropDownEventArgs(UltraGridColumn column, ValueList valueList, RowsCollection rows) { Column = column; ValueList = valueList; Rows = rows; }
        public UltraGridColumn Column { get; private set; }
        public ValueList ValueList { get; private set; }
        public RowsCollection Rows { get; private set; }
    }

    public class AfterRowFilterDropDownPopulateEventArgs : EventArgs
    {
        public AfterRowFilterDropDownPopulateEventArgs(UltraGridColumn column, ValueList valueList, RowsCollection rows) { Column = column; ValueList = valueList; Rows = rows; }
        public UltraGridColumn Column { get; private set; }
        public ValueList ValueList { get; private set; }
        public RowsCollection Rows { get; private set; }
        public bool Handled { get; set; }
    }

    public class BeforeCustomRowFilterDialogEventArgs : CancelEventArgs
    {
        public BeforeCustomRowFilterDialogEventArgs(UltraGridColumn column, RowsCollection rows) { Column = column; Rows = rows; }
        public UltraGridColumn Column { get; private set; }
        public RowsCollection Rows { get; private set; }
    }

    public class BeforeUltraGridPerformActionEventArgs : CancelEventArgs
    {
        public BeforeUltraGridPerformActionEventArgs(UltraGridAction action) { UltraGridAction = action; }
        public UltraGridAction UltraGridAction { get; private set; }
    }

    public class BeforeColumnChooserDisplayedEventArgs : CancelEventArgs
    {
    }

    public class AfterColPosChangedEventArgs : EventArgs
    {
        public AfterColPosChangedEventArgs(PosChanged posChanged, ColumnHeader[] columnHeaders) { PosChanged = posChanged; ColumnHeaders = columnHeaders; }
        public PosChanged PosChanged { get; private set; }
        public ColumnHeader[] ColumnHeaders { get; private set; }
    }

    public enum PosChanged { Moved, Swapped, Sized }

    public class RowScrollRegionEventArgs : EventArgs
    {
        public RowScrollRegionEventArgs(RowScrollRegion region) { RowScrollRegion = region; }
        public RowScrollRegion RowScrollRegion { get; private set; }
    }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);
    public delegate void InitializeGroupByRowEventHandler(object sender, InitializeGroupByRowEventArgs e);
    public delegate void InitializeRowsCollectionEventHandler(object sender, InitializeRowsCollectionEventArgs e);
    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);
    public delegate void BeforeSelectChangeEventHandler(object sender, BeforeSelectChangeEventArgs e);
    public delegate void DoubleClickRowEventHandler(object sender, DoubleClickRowEventArgs e);
    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public delegate void CancelableRowEventHandler(object sender, CancelableRowEventArgs e);
    public delegate void CellEventHandler(object sender, CellEventArgs e);
    public delegate void ClickCellEventHandler(object sender, ClickCellEventArgs e);
    public delegate void DoubleClickCellEventHandler(object sender, DoubleClickCellEventArgs e);
    public delegate void CancelableCellEventHandler(object sender, CancelableCellEventArgs e);
    public delegate void BeforeCellUpdateEventHandler(object sender, BeforeCellUpdateEventArgs e);
    public delegate void BandEventHandler(object sender, BandEventArgs e);
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
    public delegate void CellDataErrorEventHandler(object sender, CellDataErrorEventArgs e);
    public delegate void BeforeRowsDeletedEventHandler(object sender, BeforeRowsDeletedEventArgs e);
    public delegate void FilterCellValueChangedEventHandler(object sender, FilterCellValueChangedEventArgs e);
    public delegate void AfterRowFilterChangedEventHandler(object sender, AfterRowFilterChangedEventArgs e);
    public delegate void BeforeRowFilterChangedEventHandler(object sender, BeforeRowFilterChangedEventArgs e);
    public delegate void BeforeRowFilterDropDownEventHandler(object sender, BeforeRowFilterDropDownEventArgs e);
    public delegate void AfterRowFilterDropDownPopulateEventHandler(object sender, AfterRowFilterDropDownPopulateEventArgs e);
    public delegate void BeforeCustomRowFilterDialogEventHandler(object sender, BeforeCustomRowFilterDialogEventArgs e);
    public delegate void BeforeUltraGridPerformActionEventHandler(object sender, BeforeUltraGridPerformActionEventArgs e);
    public delegate void BeforeColumnChooserDisplayedEventHandler(object sender, BeforeColumnChooserDisplayedEventArgs e);
    public delegate void AfterColPosChangedEventHandler(object sender, AfterColPosChangedEventArgs e);
    public delegate void RowScrollRegionEventHandler(object sender, RowScrollRegionEventArgs e);
}
