/*
 * Declares a contract for types that take a RISContext through LoadContext.
 */
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    public interface IContextLoadable
    {
        void LoadContext( RISContext aContext );
    }
}
