using System;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
	/// <summary>
	/// Names a filtered field whose value is skipped when a document is copied; as a struct it is
	/// copied on assignment.
	/// </summary>
	public struct FilteredFieldToSkipCopy
	{
		/// <summary>
		/// Example: "SobTypelookup".
		/// </summary>
		public String filterField;

		/// <summary>
		/// Example: "M". This field is not really required.
		/// </summary>
		public String filterValue;

		/// <summary>
		/// Most likely this value will be the same as filterField (Example: "SobTypelookup"), but might be different if multiple fields are filtered (Example: "InterpretationTypelookup" and "FindingCode").
		/// </summary>
		public String filterLookup;		
	}
}
