// Plain stand-in for the content control of the WPF scanned-documents viewer (WPF does not run
// here): it carries the view model it shows.
namespace Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View
{
    public class NewScanDocViewerUC_WPF
    {
        public object DataContext { get; set; }
    }
}
