/*
 * Declares a contract for types that load their data from a DataSetContainer.
 */
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    public interface ILoadable
    {
        void LoadData(DataSetContainer aDSC);
    }
}
