// Stand-in for CAB's CommandStatus.
namespace Microsoft.Practices.CompositeUI.Commands
{
    public enum CommandStatus
    {
        Enabled,
        Disabled,
        Unavailable
    }
}
