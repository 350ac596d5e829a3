using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    /// <summary>
    /// A worklist source that fetches only the columns it is told: the worklist sets the columns
    /// of its view (plus the always-retrieved ones) before it retrieves rows.
    /// </summary>
    public interface IWorklistViewControllerColumnsSpecified
    {
        RequestedColumn[] RequestedColumns { get; set; }
    }
}
