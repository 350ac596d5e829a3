using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>How a save treats the server's validation rules.</summary>
    public enum RulesValidationOverride
    {
        NoRules,
        DoNotAllowOverride,
        UseHardConstraint,
        AcceptWarnings,
        Override,
        RulesOverride,
        OverrideAll,
    }
}
