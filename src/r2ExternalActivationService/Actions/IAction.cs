/*
 * Declares an external activation action that runs on a DataSetContainer with string options.
 */
using Velneto.LandeTor.Datastore.WebReference;
using SerializationTools;

namespace r2ExternalActivationService.Actions
{
    interface IAction
    {
        void Execute( DataSetContainer data, SerializableDictionary<string, string> options );
    }
}
