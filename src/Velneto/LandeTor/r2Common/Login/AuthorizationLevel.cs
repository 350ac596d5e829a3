namespace Velneto.LandeTor.r2Common.Login
{
    /// <summary>
    /// Names of the full access level as some screens compare it.
    /// </summary>
    public static class AuthorizationLevel
    {
        public const AuthLevelEnum None = AuthLevelEnum.NotAvailable;
        public const AuthLevelEnum Full = AuthLevelEnum.AuthLevel_RW;
        public const AuthLevelEnum Full_Access = AuthLevelEnum.AuthLevel_RW;
        public const AuthLevelEnum Authorized = AuthLevelEnum.AuthLevel_RW;
    }
}
