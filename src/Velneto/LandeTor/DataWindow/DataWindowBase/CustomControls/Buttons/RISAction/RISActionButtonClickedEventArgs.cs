using System;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Buttons.RISAction
{
    /// <summary>
    /// The shell action, and its parameters, of the GUI action a RIS action button stands for.
    /// </summary>
    public class RISActionButtonClickedEventArgs : EventArgs
    {
        public RISActionButtonClickedEventArgs(string aShellAction, string aActionParams)
        {
            SHELL_ACTION = aShellAction;
            ACTION_PARAMS = aActionParams;
        }

        public string SHELL_ACTION { get; private set; }

        public string ACTION_PARAMS { get; private set; }
    }
}
