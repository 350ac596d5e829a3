// Stand-in for CAB's SmartPartInfo: title and description of a shown smart part.
namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public class SmartPartInfo : ISmartPartInfo
    {
        public SmartPartInfo()
        {
        }

        public SmartPartInfo(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; set; }

        public string Description { get; set; }
    }
}
