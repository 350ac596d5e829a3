using System;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// How far the RIS takes part in device integration.
    /// </summary>
    internal enum IntegrationMode
    {
        // RIS plays no role in integration with e.g. the printer
        None,
        // used for Printer integration, when new study comes in from plate reader, RisOrder is re-written manually
        Manual,
        // used for DROI, select order, it is re-written without user dialogs
        Auto,
        // used in a case like Mammo's CapturePrep() where an RIS Action opens a RIS window to be used as part of the procedure
        RISActionDriven,
    }
}
