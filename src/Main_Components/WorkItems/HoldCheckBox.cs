using System;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// The "On Hold" check box of reporting forms. HoldHelper reads it when a button acts, to
    /// carry the hold on the worklist row into the next status.
    /// </summary>
    public class HoldCheckBox : ContextAwareCheckBox
    {
        public HoldCheckBox()
            : base()
        {
            Name = "HoldCheckBox";
        }

        /// <summary>
        /// Raised when the box is checked or cleared.
        /// </summary>
        public event EventHandler CheckChanged
        {
            add { CheckedChanged += value; }
            remove { CheckedChanged -= value; }
        }
    }
}
