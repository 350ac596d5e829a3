using System;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// A message for the shell's status bar ("StatusBarUpdate" event): panel 2 is the reporting
    /// thread message; any other panel (1, 3 for the last recognised command) the status message.
    /// </summary>
    public class StatusBarMessageArgs : EventArgs
    {
        public StatusBarMessageArgs(int aPanel, string aMessage)
        {
            Panel = aPanel;
            if (aPanel == 2)
            {
                ThreadMessage = aMessage;
            }
            else
            {
                StatusMessage = aMessage;
            }
        }

        public int Panel { get; private set; }

        public string StatusMessage { get; private set; }

        public string ThreadMessage { get; private set; }
    }
}
