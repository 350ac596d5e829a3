/*
 * Filter for a panel with a single control. The panel is valid only with exactly one control, and
 * the filter is used when that control's value is non-null and non-empty. GetMyFilter returns that
 * one value, and SetMyFilter writes the first value back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.Exceptions;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch.Filters
{
	/// <summary>
	/// Filter for text boxes and other single rendering controls
	/// </summary>
	class RegularTextSearchFilter : BaseTextSearchFilter
	{
		protected override bool IsFilterUsed(List<Control> controls)
		{
			var value = ControlHelper.GetValueFromControl(controls[0]);
			return value != null && value.ToString() != "";
		}

		protected override void CheckValidity(List<Control> controls)
		{
			if (controls.Count != 1)
				throw new DataWindowConfigurationException("too many controls in the panel");
		}
		protected override List<object> GetMyFilter(List<Control> controls)
		{
			if (controls[0] is TextBox)
			{
				TextBox txtbox = controls[0] as TextBox;
				// Through EventHelper, every call hooks the text box's TextChanged event to a
				// handler that only writes the sender and event args to debug output.
				EventHelper.RegisterEvent(txtbox, "TextChanged", new EventHandler(Button_OnParentFound));
			}
			return new List<object> { ControlHelper.GetValueFromControl(controls[0]) };
		}
		private void Button_OnParentFound (object sender, EventArgs e)
		{
			Debug.WriteLine(sender);
			Debug.WriteLine(e);
		}
		protected override string SetMyFilter(List<Control> controls, List<object> values)
		{
			if(controls.Count>0 && values.Count>0)
				ControlHelper.SetValue(controls[0], values[0]);
			// Returns null only when there is exactly one control and exactly one value. With two
			// values, the first is still set, but the message is returned.
			return controls.Count == values.Count && controls.Count == 1 ? null : "Not all values where put into the controls";
		}
	}
}
