using System.ServiceModel;
using Velneto.LandeTor.Datastore.WebReference;
using SerializationTools;

namespace r2ExternalActivationService.Contract
{
    /// <summary>
    /// What another program on the workstation may ask the running client to do.
    /// </summary>
    [ServiceContract(Namespace = "urn:r2ExternalActivationService")]
    public interface IExternalActivationService
    {
        /// <summary>
        /// Runs the named action ("Ping", "PatientSearch") with the data and options given.
        /// </summary>
        [OperationContract]
        void ExecuteAction(string actionName, DataSetContainer data, SerializableDictionary<string, string> options);
    }
}
