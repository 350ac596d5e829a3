namespace Velneto.LandeTor.r2Common.Utils.BackgroundThreadAdapter
{
    /// <summary>
    /// Work a form loaded for a background thread runs once it is shown (marks the thread's
    /// progress as done).
    /// </summary>
    public delegate void HandleUpdateDataAfterAsync();
}
