namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// What the start-up learns before the first sign-in: the master server's address from the
    /// workstation configuration file, and whether the login dialog was already set up.
    /// </summary>
    public static class FirstTimeLoginInfo
    {
        public static string ConfigurationURL { get; set; }

        public static bool DidIInitializeLoginScreen { get; set; }
    }
}
