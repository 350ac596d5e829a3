using System.ComponentModel;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// A control or form that hands out its designer container, so that items it hosts can add
    /// their own components to it.
    /// </summary>
    public interface IComponents
    {
        IContainer Components { get; }
    }
}
