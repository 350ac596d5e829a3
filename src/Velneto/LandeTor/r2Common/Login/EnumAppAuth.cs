namespace Velneto.LandeTor.r2Common.Login
{
    /// <summary>
    /// Access level names as the reporting screens compare them.
    /// </summary>
    public static class EnumAppAuth
    {
        public const AuthLevelEnum FullAccess = AuthLevelEnum.AuthLevel_RW;
    }
}
