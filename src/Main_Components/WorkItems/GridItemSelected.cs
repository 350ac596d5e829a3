namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Raised by PatientHistoryGrid when an exam of the history is selected: the caller's message,
    /// the requested procedure ID and the accession number of the selected row.
    /// </summary>
    public delegate void GridItemSelected(string aMessage, string aRequestedProcedureID, string aAccessionNumber);
}
