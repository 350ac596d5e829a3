using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch.Filters
{
	/// <summary>
	/// Filter implementation for tab panels that may contain more than one control and need to preserve the order of the controls (Or and Between)
	/// </summary>
	abstract class MultiTextSearchFilter : BaseTextSearchFilter
	{
		/// <summary>
		/// Values are ordered by TabIndex, so the first and second controls in tab order map to the
		/// first and second values. Empty values are dropped, so positions shift when an earlier
		/// control is blank.
		/// </summary>
		protected override List<object> GetMyFilter(List<Control> controls)
		{
			return controls.OrderBy(ctrl => ctrl.TabIndex).Select(ctrl => ControlHelper.GetValueFromControl(ctrl)).Where(p => p != null && p.ToString() != "").ToList();
		}
		protected override string SetMyFilter(List<Control> controls, List<object> values)
		{
			int i = 0;
			var sorted = controls.OrderBy(ctrl => ctrl.TabIndex);
			// Extra controls keep their current values, and extra values are dropped with an error
			// message.
			foreach (var control in sorted)
			{
				if (i < values.Count)
					ControlHelper.SetValue(control, values[i++]);
			}
			string errormsg = controls.Count < values.Count ? "Not all values where put into the controls" : null;
			return errormsg;
		}
	}
}
