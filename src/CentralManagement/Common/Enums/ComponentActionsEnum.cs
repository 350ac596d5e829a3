namespace CentralManagement.Common.Enums
{
    /// <summary>
    /// State changes a client reports to central management.
    /// </summary>
    public enum ComponentActionsEnum
    {
        UserLogout,
        Logout,
        Stop
    }
}
