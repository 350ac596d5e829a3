using System;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// Tells which field control was changed and which DataSet, table and column it maps to.
    /// </summary>
    public class ChangesMadeEventArgs : EventArgs
    {
        public ChangesMadeEventArgs(object aSender, FieldMapping aControlMapping)
        {
            Sender = aSender;
            ControlMapping = aControlMapping;
        }

        public object Sender { get; private set; }

        public FieldMapping ControlMapping { get; private set; }
    }
}
