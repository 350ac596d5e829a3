using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.EAMER
{
		/// <summary>
		/// Interface for other EAMER rules, this is used by the command 
		/// class EAMERAutomaticResolution to apply the circuitous logic
		/// </summary>
		public interface IAutomaticResolution
		{
				/// <summary>
				/// Each method resolves interpretation data for a given count of interpretation
				/// rows; callers choose the method by that count.
				/// </summary>
				ResolvedInterpretationData getResolutionForOneInterpretationRow(DataSetContainer aDSC);

				ResolvedInterpretationData getResolutionForTwoInterpretationRows(DataSetContainer aDSC);

				ResolvedInterpretationData getResolutionForThreeInterpretationRows(DataSetContainer aDSC);
		}
}
