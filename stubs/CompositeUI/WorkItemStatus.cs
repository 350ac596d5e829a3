// Stand-in for CAB's WorkItemStatus.
namespace Microsoft.Practices.CompositeUI
{
    public enum WorkItemStatus
    {
        Inactive,
        Active,
        Terminated
    }
}
