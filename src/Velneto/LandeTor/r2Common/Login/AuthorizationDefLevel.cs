namespace Velneto.LandeTor.r2Common.Login
{
    /// <summary>
    /// Access level names as the signing buttons compare them: above Blocked the button shows.
    /// </summary>
    public static class AuthorizationDefLevel
    {
        public const AuthLevelEnum Blocked = AuthLevelEnum.NotAvailable;
    }
}
