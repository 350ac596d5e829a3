using System;
using System.Collections.Generic;
using System.Data;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Which rule sets run when a form raises a trigger. A rule set configuration (the form's
    /// RSCName action parameter) is kept in the lookup table RuleSetEventContainers: table
    /// RULESET_EVENT_CONTAINER (CONFIGURATION_NAME, TRIGGER_NAME, CONTAINER_TYPE, RULESET_KEY)
    /// with the rule set names in RULESET_DATA (RULESET_KEY, RULESET_NAME).
    /// </summary>
    public static class RuleSetConfiguration
    {
        /// <summary>
        /// The trigger a web method raises: named after the method.
        /// </summary>
        public static string MapWebMethodToTriggerName(string aWebMethodName)
        {
            return aWebMethodName;
        }

        /// <summary>
        /// The names of the rule sets the configuration runs on the trigger; aContainerType
        /// receives the data they run on ("FullDataSetContainer" or "LimitedContextContainer").
        /// </summary>
        public static string[] GetRuleSetNamesForEvent(string aConfigurationName, string aTriggerName, ref string aContainerType)
        {
            List<string> names = new List<string>();
            System.Data.DataSet containers = RISDataStore.getInstance().getLookupTable("RuleSetEventContainers");
            if (containers == null || !containers.Tables.Contains("RULESET_EVENT_CONTAINER") || !containers.Tables.Contains("RULESET_DATA"))
            {
                return names.ToArray();
            }
            DataTable rulesets = containers.Tables["RULESET_DATA"];
            foreach (DataRow row in containers.Tables["RULESET_EVENT_CONTAINER"].Rows)
            {
                if (!string.Equals(Convert.ToString(row["CONFIGURATION_NAME"]), aConfigurationName, StringComparison.OrdinalIgnoreCase)
                    || !string.Equals(Convert.ToString(row["TRIGGER_NAME"]), aTriggerName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                aContainerType = Convert.ToString(row["CONTAINER_TYPE"]);
                foreach (DataRow ruleset in rulesets.Select("RULESET_KEY = " + Convert.ToDecimal(row["RULESET_KEY"]).ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    names.Add(Convert.ToString(ruleset["RULESET_NAME"]));
                }
            }
            return names.ToArray();
        }
    }
}
