using System;

namespace Qualerex.CompositeUI.Common
{
    /// <summary>
    /// A window of a composite application that knows when it is activated and closing.
    /// </summary>
    public interface ICompositElement
    {
        /// <summary>
        /// What to do when the element is activated.
        /// </summary>
        Action ElementActivatedAction { get; set; }

        bool IsElementActivated { get; set; }

        bool IsElementClosing { get; set; }
    }
}
