namespace Velneto.LandeTor.Configuration
{
    /// <summary>
    /// Kind of access a configured feature grants.
    /// </summary>
    public enum AccessType
    {
    }
}
