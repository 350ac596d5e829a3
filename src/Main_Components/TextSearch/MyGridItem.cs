using System;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch
{
	/// <summary>
	/// Test function consumed by test consumer
	/// </summary>
	class MyGridItem
	{
		/// <summary>
		/// The third argument is stored in Status, not in a property of its own name.
		/// </summary>
		public MyGridItem (Decimal id, String name, String lastResultsDate)
		{
			Id = id;
			Name = name;
			Status = lastResultsDate;
		}
		public Decimal Id { get; set; }
		public String Name { get; set; }
		public string Status { get; set; }	// this peroperty stands for lastResultsDatetime

	}
}
