/*
 * Lists the decimal trace codes 101700 to 101714, one for each named tab, worklist, status bar or
 * timer event of the shell.
 */
namespace Velneto.LandeTor.Logging.KnownLogCodeRegistry
{
    /// <summary>
    /// Trace codes of the shell's tab handling.
    /// </summary>
    public static class RisTraceCodes
    {
        /// <summary>
        /// The values are consecutive and distinct; two names with one value could not be told
        /// apart in a log.
        /// </summary>
        public const decimal CloseAllTabsAuthorized = 101700m;
        public const decimal BringTabToForeground = 101701m;
        public const decimal GetActiveTabPage = 101702m;
        public const decimal TabExists = 101703m;
        public const decimal TabAlreadyExists = 101704m;
        public const decimal TabExistsInvalidCast = 101705m;
        public const decimal ShellDSConfigExcep = 101706m;
        public const decimal TabDoesNotExist = 101707m;
        public const decimal ShowWorklistTabAuthorized = 101708m;
        public const decimal ControllerName = 101709m;
        public const decimal WorklistTabExists = 101710m;
        public const decimal CreateWorklistTab = 101711m;
        public const decimal AllowTabPageToClose = 101712m;
        public const decimal StatusBarUpdate = 101713m;
        public const decimal TimerRefreshStoped = 101714m;
    }
}
