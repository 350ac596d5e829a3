using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.UI.Views
{
    /// <summary>
    /// A grid layout that is not attached to a grid: the worklist loads a saved view into it to
    /// find out which columns the view shows before the grid has any columns.
    /// </summary>
    public class UltraGridDisplayLayout : UltraGridLayout
    {
    }
}
