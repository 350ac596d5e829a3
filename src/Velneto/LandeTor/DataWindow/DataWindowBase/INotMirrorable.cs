namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// A control that keeps its left-to-right layout when a form is mirrored for right-to-left
    /// languages; the mirroring code passes over it and what it holds.
    /// </summary>
    public interface INotMirrorable
    {
    }
}
