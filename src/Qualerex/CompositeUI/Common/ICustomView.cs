namespace Qualerex.CompositeUI.Common
{
    /// <summary>
    /// A view of a composite application whose data the shell refreshes.
    /// </summary>
    public interface ICustomView
    {
        void RefreshData();
    }
}
