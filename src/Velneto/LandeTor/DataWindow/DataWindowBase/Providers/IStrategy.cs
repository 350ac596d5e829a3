using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers
{
    /// <summary>
    /// Behaviour a DataWindow layout attaches to its fields by name. The window hands the
    /// strategy its parameter controls, then calls PerformStrategy when the data is loaded and
    /// whenever one of those controls is clicked or changed by the user.
    /// </summary>
    public interface IStrategy
    {
        void PerformStrategy(DataWindow dw, Control sender);

        void LoadParameters(Dictionary<string, Control> parameters);
    }
}
