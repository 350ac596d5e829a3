using System;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// A control or form whose edits are validated and written into the form's
    /// DataSetContainer when the form saves; every saveable also loads from it.
    /// </summary>
    public interface ISaveable : ILoadable
    {
        bool HasChanges { get; set; }
        List<String> ValidateData();
        bool Save(DataSetContainer aDSC);
    }
}
