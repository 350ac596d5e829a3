/*
 * Infragistics draw filter that asks to be called only in the phase after each element draws.
 */
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
	public class NoFocusRect: Infragistics.Win.IUIElementDrawFilter         
	{
		public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams) 	
		{
			return true;  
		}

		public DrawPhase GetPhasesToFilter( ref UIElementDrawParams drawParams)
		{
			return DrawPhase.AfterDrawElement;  
		}
	}
}
