/*
 * Filter for a 'Between' panel. The panel must contain exactly two controls, and the filter counts
 * as used only when both controls hold a non-null, non-empty value. Reading and writing the values
 * in tab order is inherited from MultiTextSearchFilter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.Exceptions;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch.Filters
{
	/// <summary>
	/// filter implementation for Between Panel
	/// </summary>
	class BetweenTextSearchFilter : MultiTextSearchFilter
	{
		protected override bool IsFilterUsed(List<Control> controls)
		{
			return controls.Select(control => ControlHelper.GetValueFromControl(control)).All(o => o != null && o.ToString() != "");

		}
		protected override void CheckValidity(List<Control> controls)
		{
			if (controls.Count != 2)
				throw new DataWindowConfigurationException("'Between' panel must contain exactly two controls");
		}
	}
}
