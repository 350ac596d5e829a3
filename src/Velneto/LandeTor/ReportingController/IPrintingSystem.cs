namespace Velneto.LandeTor.ReportingController
{
    /// <summary>
    /// A reporting system whose open document can be printed: the print engine prints its file.
    /// </summary>
    public interface IPrintingSystem
    {
        string FileName { get; }
    }
}
