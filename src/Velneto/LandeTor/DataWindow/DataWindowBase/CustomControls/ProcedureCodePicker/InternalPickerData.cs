using System.Data;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodePicker
{
    /// <summary>
    /// What a procedure code picker holds: the procedures chosen so far (OrderSelection, one row
    /// per chosen procedure) and the studies they make. The picker passes it as the sender of
    /// its SelectionChanged event.
    /// </summary>
    public class InternalPickerData
    {
        public InternalPickerData(DataTable aOrderSelection)
        {
            OrderSelection = aOrderSelection;
        }

        public DataTable OrderSelection { get; private set; }

        /// <summary>The studies made from the chosen procedures.</summary>
        public DataSet SPSDetail { get; set; }
    }
}
