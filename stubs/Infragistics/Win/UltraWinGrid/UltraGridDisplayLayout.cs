// Part of the Infragistics stand-in: a detached display layout (bands and column settings read from a saved layout, with no grid behind it).
namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridDisplayLayout : UltraGridLayout
    {
    }
}
