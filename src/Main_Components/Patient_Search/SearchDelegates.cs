/*
 * Declares delegates for patient search: one for a selected DataSetContainer, and callbacks for an
 * engine exception or result. These share names with the MammoScreening delegates but take
 * BasePatientSearchEngine and PatientSearchResult.
 */
using System;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Patient_Search {
	//create a delegate for the evtPatientSelected Event
	public delegate void DataSetContainerDelegate( object sender, DataSetContainer aContext );

  public delegate void SearchEngineExceptionHandler(BasePatientSearchEngine sender, Exception e);

  public delegate void SearchReturnedHandler(BasePatientSearchEngine sender, PatientSearchResult aResult);
}
