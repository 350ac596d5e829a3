// Stand-in for CAB's ThreadOption: the thread an event subscription runs on.
namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum ThreadOption
    {
        Publisher,
        UserInterface,
        Background
    }
}
