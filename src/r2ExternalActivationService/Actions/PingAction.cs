/*
 * Implements IAction with an empty Execute, so a ping request changes nothing.
 */
using Velneto.LandeTor.Datastore.WebReference;
using SerializationTools;

namespace r2ExternalActivationService.Actions
{
    internal class PingAction : IAction
    {
        public void Execute(DataSetContainer data, SerializableDictionary<string, string> options)
        {
            // Do nothing. 
        }
    }
}
