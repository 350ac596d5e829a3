namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Outcome of a distribution step: done, nothing to do for this item, or failed.
    /// </summary>
    public enum ResultType
    {
        Successful,
        ErrorNoResult,
        ErrorWithResult,
        FAIL
    }
}
