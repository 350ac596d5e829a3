/*
 * Declares a patient search control contract: search by a field name and a value, clear results or
 * criteria, and report selection or cancellation through events.
 */
using System;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Patient_Search
{
	public interface IPatientSearchControl
	{
		event DataSetContainerDelegate PatientSelected;
		event EventHandler CancelClicked;
		event DataSetContainerDelegate NewPatientSelected;
		void Search(string aFieldname, string aValue);
		void ClearResults();
		void ClearSearchCriteria();
	}
}
