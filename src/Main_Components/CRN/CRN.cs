/*
 * Declares CRNVersions, a void delegate whose handlers get no arguments and return nothing.
 */
namespace Velneto.LandeTor.UI.Main_Components.CRN
{
	public delegate void CRNVersions();
}
