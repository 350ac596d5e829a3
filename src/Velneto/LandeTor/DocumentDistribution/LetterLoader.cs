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
            return RISDataStore.getInstance().getSPSDetails(aContext.SPSID);
        }
    }
}
