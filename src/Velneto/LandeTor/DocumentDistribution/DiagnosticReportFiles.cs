namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// The files a report version was written to for previewing: the document and its field map.
    /// </summary>
    public class DiagnosticReportFiles
    {
        public string FileName { get; set; }

        public string MapName { get; set; }
    }
}
