/*
 * Declares the event delegate types for diagnostic report distribution. Each takes the sender
 * first. GenericEventHandler<T> lets one shape carry a payload of any type, while the others pass
 * a decimal version, a DistributionType, a delivery method string, or the full distribution
 * details.
 */
using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Datastore.WebReference;
using System.Drawing.Printing;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
	public delegate void GenericEventHandler<T>(object sender, T value);

	public delegate void RowSelectionEventHandler(object sender, decimal version);

	public delegate void PrintingTypeEventHandler(object sender, DistributionType distributionType);

	public delegate void DistributionDeliveryMethodEventHandler(object sender, string deliveryMethod, DistributionType distType);

	public delegate void SingleDistributeEventHandler(object sender, DocumentDistributionDetails distributionDetails, decimal versions, List<int> selectedCCs);
}
