using CentralManagement.Common.Enums;

namespace CentralManagement.CommonLogic
{
    /// <summary>
    /// Who this process is: its role and the machine it runs on, set once at start.
    /// </summary>
    public class ComponentIdentity
    {
        private static readonly ComponentIdentity mInstance = new ComponentIdentity();

        private ComponentIdentity()
        {
            ComponentRole = ComponentRolesEnum.Unknown;
            MachineName = System.Environment.MachineName;
        }

        public static ComponentIdentity getInstance()
        {
            return mInstance;
        }

        public ComponentRolesEnum ComponentRole { get; set; }

        public string MachineName { get; set; }
    }
}
