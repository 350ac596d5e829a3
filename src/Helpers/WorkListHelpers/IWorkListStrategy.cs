using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Helpers.WorkListHelpers
{
    /// <summary>
    /// A worklist or search strategy: loads its rows and reports a signature of its current filter.
    /// </summary>
    public interface IWorkListStrategy
    {
        /// <summary>
        /// A worklist strategy at a minimum will have a bindingsource for its results and a method to load them. The
        /// rest of this class may be overridden, for custom columns or buttons, etc.
        /// </summary>
        /// <returns>the results from carrying out a search for this WL's task</returns>
        BindingSource Retrieve();

        /// <summary>
        /// Text describing the current filter, so two strategies with equal signatures can be
        /// treated as showing the same filter.
        /// </summary>
        string GetFilterSignature();

        /// <summary>
        /// Name of the strategy type, as text.
        /// </summary>
        string myType();
    }
}
