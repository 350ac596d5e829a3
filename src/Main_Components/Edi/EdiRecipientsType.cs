/*
 * Enumerates the two Edi recipient kinds: Resources and Organizations.
 */
namespace Velneto.LandeTor.UI.Main_Components.Edi
{
    public enum EdiRecipientsType
    {
        Resources,
        Organizations
    }
}
