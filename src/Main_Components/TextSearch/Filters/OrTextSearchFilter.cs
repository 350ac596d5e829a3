/*
 * Filter for an 'Or' panel. The panel needs at least one control, and the filter counts as used
 * when any control holds a non-null, non-empty value. Reading and writing the values in tab order
 * is inherited from MultiTextSearchFilter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.Exceptions;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch.Filters
{
	/// <summary>
	/// Filter implementation for the Or Panel
	/// </summary>
	class OrTextSearchFilter : MultiTextSearchFilter
	{
		protected override bool IsFilterUsed(List<Control> controls)
		{
			return controls.Select(control => ControlHelper.GetValueFromControl(control)).Any(o => o != null && o.ToString() != "");
		}
		protected override void CheckValidity(List<Control> controls)
		{
			if (controls.Count == 0)
				throw new DataWindowConfigurationException("'Or' panel must contain at least one control");
		}
	}
}
