using System.Drawing;

namespace Velneto.LandeTor.Lib.Scanning
{
    /// <summary>
    /// A kind of scanned document, as the scan document type lookup describes it: its name, the
    /// level (patient, order, study) it is filed at, and how it is scanned (resolution, palette,
    /// page area and crop area in inches).
    /// </summary>
    public class ScanDocType
    {
        public decimal Key { get; set; }

        public string NAME { get; set; }

        /// <summary>
        /// Key of the scan document level the document is filed at.
        /// </summary>
        public decimal DocLevel { get; set; }

        public int DPI { get; set; }

        public decimal PALETTE { get; set; }

        public RectangleF AREA { get; set; }

        public RectangleF CROP_AREA { get; set; }

        public override string ToString()
        {
            return NAME;
        }
    }
}
