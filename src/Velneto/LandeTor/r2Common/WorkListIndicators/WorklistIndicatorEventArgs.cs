using System;

namespace Velneto.LandeTor.r2Common.WorkListIndicators
{
    /// <summary>
    /// The indicator clicked: the shell action that opens its worklist and the action's
    /// parameters.
    /// </summary>
    public class WorklistIndicatorEventArgs : EventArgs
    {
        public WorklistIndicatorEventArgs(string aShellAction, string aActionParams)
        {
            RisAction = new[] { aShellAction, aActionParams };
        }

        public string[] RisAction { get; private set; }
    }
}
