using System;
using System.Data;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Container
{
    /// <summary>
    /// What an acquire-scan button asks for: the document type and description, whether to show
    /// the scanning dialog and a preview, and the grid table (and row) the scan belongs to.
    /// </summary>
    public class AquireScanButtonClickedEventArgs : EventArgs
    {
        public string ScanDocType { get; set; }
        public string ScanDocDescription { get; set; }
        public bool ShowDialog { get; set; }
        public bool ShowPreview { get; set; }
        public DataTable LinkedToGrid { get; set; }
        public DataRow LinkedToGridRow { get; set; }
    }
}
