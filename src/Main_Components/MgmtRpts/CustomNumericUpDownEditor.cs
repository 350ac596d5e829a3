/*
 * Hosts a CustomNumericUpDown as a grid cell editor, with one instance drawing cells and a
 * separate one editing, both docked to fill the cell. The editor's Value follows the editing
 * control through its CountChanged event, which explicit IDisposable disposal detaches.
 */
using Infragistics.Win.UltraWinEditors;
using Velneto.LandeTor.r2Common.Controls;
using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.MgmtRpts
{
	public class CustomNumericUpDownEditor : Infragistics.Win.ControlContainerEditor, IDisposable
	{
		// Constructor
		public CustomNumericUpDownEditor()
		{
			EditingControl = new CustomNumericUpDown();
			RenderingControl = new CustomNumericUpDown();
			// A single click both enters edit mode and is passed on to the control.
			EnterEditModeMouseBehavior = EnterEditModeMouseBehavior.EnterEditModeAndClick;
			RenderingControl.Dock = DockStyle.Fill;
			EditingControl.Dock = DockStyle.Fill;
			((CustomNumericUpDown)EditingControl).CountChanged += new EventHandler(NumericUpDownEditor_CountChanged);
		}

		private void NumericUpDownEditor_CountChanged(object sender, EventArgs e)
		{
			Value = ((CustomNumericUpDown)EditingControl).Value;
		}

		void IDisposable.Dispose()
		{
			((CustomNumericUpDown)EditingControl).CountChanged -= new EventHandler(NumericUpDownEditor_CountChanged);
			((CustomNumericUpDown)EditingControl).Dispose();
		}
	}
}
