using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common
{
    /// <summary>
    /// A screen that can open the protocol details of its studies.
    /// </summary>
    public interface IProtocoling
    {
        void OpenProtocolDetailForm(DataSetContainer aDSC, ProtocolHoldAnswer aProtHoldAnswer);
    }
}
