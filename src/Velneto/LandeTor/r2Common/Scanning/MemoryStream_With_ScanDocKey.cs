using System.IO;

namespace Velneto.LandeTor.r2Common.Scanning
{
    /// <summary>
    /// The contents of one scanned document, with the key of the document they belong to (below
    /// zero while the document is not saved yet). The contents are copied, so the stream they came
    /// from may be closed.
    /// </summary>
    public class MemoryStream_With_ScanDocKey : MemoryStream
    {
        public MemoryStream_With_ScanDocKey(decimal aScanDocKey, MemoryStream aContents)
            : base(aContents.ToArray())
        {
            ScanDocKey = aScanDocKey;
        }

        public decimal ScanDocKey { get; private set; }
    }
}
