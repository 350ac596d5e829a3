using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Tells when the RIS sends the PACS viewer a request. Mono's duplex client reads the viewer's
    /// requests and the replies to the RIS's own requests on one thread, and reads nothing more
    /// until the request it runs is answered (it reads neither ConcurrencyMode nor
    /// UseSynchronizationContext of a CallbackBehavior): a viewer request whose work calls the
    /// viewer must be answered once that call is sent, or the call waits for its timeout.
    /// </summary>
    public class PacsCallWatch : IEndpointBehavior, IClientMessageInspector
    {
        /// <summary>Set when a request to the viewer is sent; whoever waits on it resets it first.</summary>
        public static readonly ManualResetEvent Calling = new ManualResetEvent(false);

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            Calling.Set();
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
