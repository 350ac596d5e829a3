using System;

namespace Qualerex.MassScheduling.Common
{
    /// <summary>
    /// Asks the program to run a shell action ("Action=...;Key=Value...").
    /// </summary>
    public class ShellActionEventArgs : EventArgs
    {
        public string ActionParameters { get; set; }
    }
}
