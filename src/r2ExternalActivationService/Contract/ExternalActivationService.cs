using System;
using System.ServiceModel;
using r2ExternalActivationService.Actions;
using Velneto.LandeTor.Datastore.WebReference;
using SerializationTools;

namespace r2ExternalActivationService.Contract
{
    /// <summary>
    /// The external activation service: finds the action class named after the request
    /// ("&lt;name&gt;Action" in r2ExternalActivationService.Actions) and runs it. Its endpoint is
    /// in the application's config file (on this machine only, over TCP).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ExternalActivationService : IExternalActivationService
    {
        public void ExecuteAction(string actionName, DataSetContainer data, SerializableDictionary<string, string> options)
        {
            Type wType = string.IsNullOrEmpty(actionName) ? null : typeof(IAction).Assembly.GetType(typeof(IAction).Namespace + "." + actionName + "Action");
            if (wType == null || wType.IsAbstract || !typeof(IAction).IsAssignableFrom(wType))
            {
                throw new FaultException("Unknown action: " + actionName);
            }
            IAction wAction = (IAction)Activator.CreateInstance(wType, true);
            try
            {
                wAction.Execute(data, options);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }
    }
}
