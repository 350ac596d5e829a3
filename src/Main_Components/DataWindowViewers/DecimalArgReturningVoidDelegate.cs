namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// A method taking one decimal (an SPS id) and returning nothing; used to marshal such a call
    /// onto the UI thread.
    /// </summary>
    public delegate void DecimalArgReturningVoidDelegate(decimal aValue);
}
