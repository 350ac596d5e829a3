using System.Collections.Generic;

namespace Velneto.LandeTor.r2Common.Interfaces
{
    /// <summary>
    /// A screen opened by a shell action, with the parameters of that action.
    /// </summary>
    public interface IRisActionParams
    {
        Dictionary<string, string> RisActionParams { get; set; }
    }
}
