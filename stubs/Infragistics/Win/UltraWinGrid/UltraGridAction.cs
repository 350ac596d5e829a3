// Part of the Infragistics stand-in: the actions a grid performs through PerformAction.
namespace Infragistics.Win.UltraWinGrid
{
    public enum UltraGridAction
    {
        EnterEditMode, ExitEditMode, CommitRow, UndoCell, UndoRow, NextRow, PrevRow, FirstRowInGrid, LastRowInGrid,
        NextCell, PrevCell, AboveCell, BelowCell, ToggleRowSel, ToggleCellSel, ExpandRow, CollapseRow, DeleteRows,
        ToggleFiltering, ActivateCell, DeactivateCell, EnterEditModeAndDropdown, CloseDropdown
    }
}
