using Velneto.LandeTor.r2Common.Login;

namespace Velneto.LandeTor.r2Common.Authorization
{
    /// <summary>
    /// Access level names as the flag screens compare them.
    /// </summary>
    public static class AuthLevel
    {
        public const AuthLevelEnum NONE = AuthLevelEnum.NotAvailable;
        public const AuthLevelEnum READ = AuthLevelEnum.AuthLevel_R;
        public const AuthLevelEnum FULL = AuthLevelEnum.AuthLevel_RW;
    }
}
