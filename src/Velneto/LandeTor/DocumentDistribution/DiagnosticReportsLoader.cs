/*
 * Fetches a study's dictation and report with one call keyed by the context's PPSKEY. Unlike the
 * history loader, it returns only the current report.
 */
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Loads each study with its current report.
    /// </summary>
    public class DiagnosticReportsLoader : StudyLoader
    {
        protected override DataSetContainer Load(RISContext aContext)
        {
            return RISDataStore.getInstance().getDictationAndReport(aContext.PPSKEY);
        }
    }
}
