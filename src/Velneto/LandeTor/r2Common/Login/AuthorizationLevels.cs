namespace Velneto.LandeTor.r2Common.Login
{
    /// <summary>
    /// Names of the access levels as document screens compare them (NONE, READ, EDIT).
    /// </summary>
    public static class AuthorizationLevels
    {
        public const AuthLevelEnum NONE = AuthLevelEnum.NotAvailable;
        public const AuthLevelEnum READ = AuthLevelEnum.AuthLevel_R;
        public const AuthLevelEnum EDIT = AuthLevelEnum.AuthLevel_RW;
    }
}
