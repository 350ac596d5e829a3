/*
 * Declares delegates for BatchPatientSearchEngine outcomes, which pass the engine with either an
 * exception or a result.
 */
using System;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
	public delegate void SearchEngineExceptionHandler(BatchPatientSearchEngine sender, Exception e);

	public delegate void SearchReturnedHandler
		( BatchPatientSearchEngine sender, BatchMammoSearchResult aResult );
}
