/*
 * The stages a widget load reports: Started, then one of three endings.
 */
namespace Velneto.LandeTor.r2Dashboard
{
    public enum WidgetDataRetrivalState
    {
        Started,
        EndedWithData,
        EndedWithoutData,
        EndedWithError
    }
}
