/*
 * Compares scan document rows by SCANNED_DATE in reverse, so a sort with this comparer puts the
 * newest rows first. Rows with equal dates compare as 0.
 */
using System.Collections.Generic;
using System.Data;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Scanning
{
	/// <summary>
	/// Orders scan document rows by scanned date, newest first.
	/// </summary>
	internal class DataRowComparer : IComparer<ScanDocumentList.SCAN_DOCUMENTRow>
	{
		#region IComparer<ScanDocumentList.SCAN_DOCUMENTRow> Members

		public int Compare(ScanDocumentList.SCAN_DOCUMENTRow x, ScanDocumentList.SCAN_DOCUMENTRow y)
		{
			// If x is later than y, the result is -1, so x sorts ahead of y.
			if (x.SCANNED_DATE > y.SCANNED_DATE)
				return -1;
			else if (x.SCANNED_DATE < y.SCANNED_DATE)
				return 1;
			else if (x.SCANNED_DATE == y.SCANNED_DATE)
				return 0;
			return 0;
		}

		#endregion
	}
}
