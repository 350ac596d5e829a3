namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ManagementReports1
{
    /// <summary>
    /// What the PROCEDURE_STEP_KEY of a management report's auto-print procedure row names: a
    /// scheduled procedure step code (SPS) or a procedure code (PROCEDURE). Stored by name.
    /// </summary>
    public enum ProcedureStepType
    {
        SPS,
        PROCEDURE
    }
}
