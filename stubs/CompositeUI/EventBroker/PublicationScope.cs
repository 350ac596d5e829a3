// Stand-in for CAB's PublicationScope: which work items' subscribers receive a published event.
namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum PublicationScope
    {
        Global,
        WorkItem,
        Descendants
    }
}
