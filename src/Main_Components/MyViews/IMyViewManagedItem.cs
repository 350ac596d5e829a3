namespace Velneto.LandeTor.UI.Main_Components.MyViews
{
    /// <summary>
    /// A custom view item whose state is saved as bytes; Deserialize must accept whatever Serialize
    /// produced.
    /// </summary>
    public interface IMyViewManagedItem
    {
        // these methods control the behavior of custom view items
        byte[] Serialize();
        void Deserialize(byte[] data);
        void ClearFilters();
        void LoadSystemDefault();
    }
}
