namespace Scheduling.DataModel
{
    /// <summary>
    /// The scheduler's search data model.
    /// </summary>
    public class SearchDM
    {
        /// <summary>
        /// How the resources of a booking were chosen (the text of a multi-resource assignment's
        /// SELECTION_TEXT column).
        /// </summary>
        public enum ResourceSelectionType
        {
            Automatic,
            Manual
        }
    }
}
