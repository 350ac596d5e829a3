using System.ServiceModel;

namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// The image viewer's side of the RIS and viewer integration (a duplex WCF channel): the RIS
    /// asks the viewer to run a method.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IRisExternalCommunicationCallback))]
    public interface IRisExternalCommunication
    {
        /// <summary>
        /// Opens the session; from then on the viewer can call back into the RIS.
        /// </summary>
        [OperationContract]
        void Connect();

        [OperationContract]
        object DoExternalAction(ref RisExternalMessage aMessage);
    }
}
