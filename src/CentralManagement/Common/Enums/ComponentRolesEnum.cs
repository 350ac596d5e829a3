namespace CentralManagement.Common.Enums
{
    /// <summary>
    /// The role a running program plays towards central management.
    /// </summary>
    public enum ComponentRolesEnum
    {
        Unknown,
        R2UserInterface
    }
}
