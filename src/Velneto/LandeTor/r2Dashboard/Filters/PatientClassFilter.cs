namespace Velneto.LandeTor.r2Dashboard.Filters
{
    /// <summary>
    /// The filter on the patient class of the studies.
    /// </summary>
    public static class PatientClassFilter
    {
        public const string Identifier = "PatientClassFilter";
    }
}
