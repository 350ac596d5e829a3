namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Where a distribution grid scrolls to.
    /// </summary>
    public enum RowScrollAction
    {
        Top,
        Bottom
    }
}
