namespace Velneto.RIS
{
    /// <summary>
    /// How far a report's document has been finalized (REPORT.FINALIZATION_STATE).
    /// </summary>
    public enum ReportFinalizationState
    {
        None = 0,
        SpeechFormattingRemoved = 1,
        DocumentTextFinalized = 2,
        Finalized = 3
    }
}
