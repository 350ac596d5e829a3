using System.Collections.Generic;
using System.Globalization;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.Model
{
    /// <summary>
    /// The scanned documents of one order, or of one study (SPS) of it; order 0 holds the
    /// patient's own documents.
    /// </summary>
    public class StudyScanGroup
    {
        public StudyScanGroup(decimal aOrderKey, decimal? aSPSID)
        {
            ORDER_KEY = aOrderKey;
            SPS_ID = aSPSID;
            Documents = new List<ScanDocumentList.SCAN_DOCUMENTRow>();
        }

        public decimal ORDER_KEY { get; private set; }

        public decimal? SPS_ID { get; private set; }

        public List<ScanDocumentList.SCAN_DOCUMENTRow> Documents { get; private set; }

        /// <summary>Whether the document is filed at this order (and study, for a study group).</summary>
        public bool Holds(ScanDocumentList.SCAN_DOCUMENTRow aDocument)
        {
            decimal order = aDocument.IsORDER_KEYNull() ? 0 : aDocument.ORDER_KEY;
            decimal? sps = SPSOf(aDocument);
            return order == ORDER_KEY && sps == SPS_ID;
        }

        /// <summary>The study (SPS) a document is filed at; null for an order or patient document.</summary>
        public static decimal? SPSOf(ScanDocumentList.SCAN_DOCUMENTRow aDocument)
        {
            decimal sps;
            return !aDocument.IsSPS_IDNull() && decimal.TryParse(aDocument.SPS_ID, NumberStyles.Number, CultureInfo.InvariantCulture, out sps) && sps > 0 ? sps : (decimal?)null;
        }
    }
}
