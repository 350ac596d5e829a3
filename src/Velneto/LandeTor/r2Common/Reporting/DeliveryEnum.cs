/*
 * Enumerates report delivery choices: print, email, or patient preference.
 */
namespace Velneto.LandeTor.r2Common.Reporting
{
    public enum DeliveryEnum
    {
        Print,
        Email,
        PatientPreference
    }
}
