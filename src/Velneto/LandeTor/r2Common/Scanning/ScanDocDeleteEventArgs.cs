using System;

namespace Velneto.LandeTor.r2Common.Scanning
{
    /// <summary>
    /// A scanned document the user deleted in a viewer.
    /// </summary>
    public class ScanDocDeleteEventArgs : EventArgs
    {
        public ScanDocDeleteEventArgs(ScanDocViewer aViewerInitiator, decimal aScanDocumentPrimaryKey)
        {
            ViewerInitiator = aViewerInitiator;
            ScanDocumentPrimaryKey = aScanDocumentPrimaryKey;
        }

        public ScanDocViewer ViewerInitiator { get; private set; }

        public decimal ScanDocumentPrimaryKey { get; private set; }
    }
}
