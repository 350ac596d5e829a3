/*
 * Declares patient history worklist delegates for a row click, which carries OrderKeyEventArgs,
 * and for a finished retrieve.
 */
using System;
using Velneto.LandeTor.r2Common;

namespace Velneto.LandeTor.UI.Main_Components.PatientHistory
{
	public delegate void PatientHistoryWorklistRowClicked( OrderKeyEventArgs e );

	public delegate void PatientHistoryWorklistRetriveFinished( object sender, EventArgs e );
}
