using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A worklist page whose rows are in the table SITE_WORKLIST.</summary>
    [Serializable]
    public partial class SITE_WORKLIST : WorklistContainer
    {
    }
}
