using System;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.Datastore
{
    /// <summary>The program's data store: the RIS server's web-service proxy, as the program's code sees it.</summary>
    public class DataStore : ServiceWse
    {
    }
}
