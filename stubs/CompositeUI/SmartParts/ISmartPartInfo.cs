// Stand-in for CAB's ISmartPartInfo: how a workspace presents a smart part.
namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public interface ISmartPartInfo
    {
        string Title { get; set; }

        string Description { get; set; }
    }
}
