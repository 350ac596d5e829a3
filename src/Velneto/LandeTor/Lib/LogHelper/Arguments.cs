using System.Collections.Generic;

namespace Velneto.LandeTor.Lib.LogHelper
{
    /// <summary>
    /// The arguments of a method call to log, by name, in the order they were added.
    /// </summary>
    public class Arguments : List<KeyValuePair<string, string>>
    {
        public void Add(string aName, string aValue)
        {
            Add(new KeyValuePair<string, string>(aName, aValue));
        }
    }
}
