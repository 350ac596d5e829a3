using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Loads each study with its patient, order and scheduling data, which letters are filled
    /// with.
    /// </summary>
    public class LetterLoader : StudyLoader
    {
        protected override DataSetContainer Load(RISContext aContext)
        {
            if (aContext.PPSKEY > 0)
            {
                return RISDataStore.getInstance().getPPSDetailsAsDSC(aContext.PPSKEY);
            }
            // A study not yet performed has no performed step: its letters are archived on the order.
            DataSetContainer wDSC = RISDataStore.getInstance().getSPSDetails(aContext.SPSID);
            if (wDSC.ppsDetail != null && wDSC.ppsDetail.PPS.Count == 0)
            {
                wDSC.ppsDetail = null;
            }
            return wDSC;
        }
    }
}
