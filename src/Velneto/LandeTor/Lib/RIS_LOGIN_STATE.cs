namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// The login states the RIS reports to the image viewer.
    /// </summary>
    public static class RIS_LOGIN_STATE
    {
        public const long LOGIN_FAILED = 0;
    }
}
