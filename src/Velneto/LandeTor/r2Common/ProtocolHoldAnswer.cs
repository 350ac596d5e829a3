namespace Velneto.LandeTor.r2Common
{
    /// <summary>
    /// What the user answered when a study is on protocol hold: go on (Yes) or not (No), cancel,
    /// override or remove the hold, open read only, open without the held studies, load only the
    /// protocol; None when no question was asked.
    /// </summary>
    public enum ProtocolHoldAnswer
    {
        None,
        Yes,
        No,
        Cancel,
        Override,
        RemoveProtocolHold,
        ReadOnly,
        OpenReadOnly,
        OpenWithoutAll,
        LoadOnlyProtocol
    }
}
