using Microsoft.Practices.CompositeUI;

namespace Qualerex.CompositeUI.Common
{
    /// <summary>
    /// The root work item of a composite application of the program.
    /// </summary>
    public class CustomRootWorkItem : WorkItem
    {
    }
}
