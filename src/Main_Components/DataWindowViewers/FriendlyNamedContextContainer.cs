/*
 * Declares the ContextChanged delegate, which passes a RISContext, and the three SaveState
 * choices.
 */
using Infragistics.Win.UltraWinToolbars;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	public delegate void ContextChanged(RISContext aContext);

	public enum SaveState	{
		Remain,
		Advance,
		Sign
	}
}
