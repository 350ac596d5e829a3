using System;
using System.Collections.Generic;

namespace Qualerex.RulesEngine
{
    /// <summary>
    /// The rule set repositories of the program: rules over a study's whole data
    /// ("FullDataSetContainer") and rules over the worklist context only
    /// ("LimitedContextContainer").
    /// </summary>
    public static class _RuleSetMain
    {
        public static readonly Dictionary<string, RuleSetRepositoryDefinition> RuleSetRepositoryDefinitions =
            new Dictionary<string, RuleSetRepositoryDefinition>(StringComparer.OrdinalIgnoreCase)
            {
                { "FullDataSetContainer", new RuleSetRepositoryDefinition("FullDataSetContainer") },
                { "LimitedContextContainer", new RuleSetRepositoryDefinition("LimitedContextContainer") }
            };
    }
}
