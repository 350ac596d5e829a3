using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using log4net;
using Qualerex.RulesEngine.Client;
using Velneto.LandeTor.Datastore;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace Qualerex.RulesEngine
{
    /// <summary>
    /// Runs named rule sets on a piece of data. The rules are kept on the server in the lookup
    /// table RuleSets (table RULE: RULESET_NAME, CONDITION, MESSAGE); a condition is an XPath
    /// expression over the data as the serializer writes it. A rule set fires when one of its
    /// conditions holds, and ExecuteRuleSets says whether any of the rule sets fired.
    /// </summary>
    public class RuleSetExecutionWorker<T>
    {
        public const string RulesLookup = "RuleSets";

        private static readonly ILog mLog = LogManager.GetCachedLogger("RIS.RulesEngine");

        private readonly RuleSetRepositoryDefinition mRepository;
        private readonly RuleSetSerializer mSerializer;

        public RuleSetExecutionWorker(RuleSetRepositoryDefinition aRepository, RuleSetSerializer aSerializer)
        {
            mRepository = aRepository;
            mSerializer = aSerializer;
        }

        /// <summary>
        /// The messages of the rules that fired in the last run.
        /// </summary>
        public List<string> Messages { get; private set; }

        /// <summary>
        /// Runs the rule sets named in the comma separated list.
        /// </summary>
        public bool ExecuteRuleSets(string aRuleSetNames, T aData)
        {
            return ExecuteRuleSets((aRuleSetNames ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), aData);
        }

        public bool ExecuteRuleSets(string[] aRuleSetNames, T aData)
        {
            Messages = new List<string>();
            HashSet<string> wNames = new HashSet<string>(aRuleSetNames.Select(n => n.Trim()).Where(n => n.Length > 0), StringComparer.OrdinalIgnoreCase);
            if (wNames.Count == 0)
            {
                return false;
            }
            DataSet wRules = RISDataStore.getInstance().getLookupTable(RulesLookup);
            DataTable wRuleTable = wRules == null ? null : wRules.Tables["RULE"];
            if (wRuleTable == null)
            {
                return false;
            }
            XmlDocument wData = mSerializer.Serialize(aData, mRepository.Name);
            bool wFired = false;
            foreach (DataRow wRule in wRuleTable.Rows)
            {
                if (wRule.RowState == DataRowState.Deleted || !wNames.Contains(Convert.ToString(wRule["RULESET_NAME"])))
                {
                    continue;
                }
                string wCondition = Convert.ToString(wRule["CONDITION"]);
                try
                {
                    object wResult = wData.CreateNavigator().Evaluate(wCondition);
                    bool wHolds = wResult is bool ? (bool)wResult : wResult is double ? (double)wResult != 0 : wResult is System.Xml.XPath.XPathNodeIterator ? ((System.Xml.XPath.XPathNodeIterator)wResult).Count > 0 : !string.IsNullOrEmpty(Convert.ToString(wResult));
                    if (wHolds)
                    {
                        wFired = true;
                        if (wRule.Table.Columns.Contains("MESSAGE") && wRule["MESSAGE"] != DBNull.Value)
                        {
                            Messages.Add(Convert.ToString(wRule["MESSAGE"]));
                        }
                    }
                }
                catch (System.Xml.XPath.XPathException ex)
                {
                    mLog.Error(string.Format("Rule set {0}: condition '{1}' is not valid", wRule["RULESET_NAME"], wCondition), ex);
                }
            }
            return wFired;
        }
    }
}
