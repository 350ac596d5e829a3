using System.ServiceModel;

namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// The RIS side of the integration: the viewer asks the RIS to run a method.
    /// </summary>
    public interface IRisExternalCommunicationCallback
    {
        [OperationContract]
        object DoRisAction(ref RisExternalMessage msg);
    }
}
