using System;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers
{
    /// <summary>
    /// A DataWindow layout that does not fit what the code needs of it (a missing layout, control
    /// or strategy parameter).
    /// </summary>
    public class DataWindowConfigurationException : Exception
    {
        public DataWindowConfigurationException(string aMessage) : base(aMessage)
        {
        }
    }
}
