/*
 * Decides whether the current user may sign a PPS, by checking the PPS, visit and order data held
 * in a DataSetContainer against the criteria of the approval rule linked to that user. The single
 * static method first reads the sign level from the GUI configuration and checks the user's
 * authorization for the matching sign button. It then pulls the approval rule, modality and
 * ruleset tables from the RISDataStore lookup tables. Each criterion holds a comma-separated list
 * of keys, and the first failing criterion stops the evaluation. Every step is logged under the
 * same log id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Lib.Reporting;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Qualerex.RulesEngine;
using Qualerex.RulesEngine.Client;
using System.Data;
using Velneto.LandeTor.Datastore.WebReference;
using static Velneto.LandeTor.Datastore.WebReference.ApprovalRule;
using static Velneto.LandeTor.Datastore.WebReference.RuleSetEventContainers;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Main_Components.ApprovalRules
{
    /// <summary>
    /// Holds no fields, so every call rereads configuration, authorization and lookup tables.
    /// </summary>
    public class ApprovalRuleHelper
    {
        /// <summary>
        /// The result starts as true and is only ever set to false, never back to true, so any
        /// failed check is final for the call.
        /// </summary>
        public static bool ValidApprovalRuleExist(DataSetContainer dscCurrentContext)
        {
            // All three detail sets are read by the criteria below, so a missing one denies
            // signing up front.
            if (dscCurrentContext == null || dscCurrentContext.ppsDetail == null || dscCurrentContext.orderDetail == null || dscCurrentContext.visitDetail == null)
            {
                return false;
            }

            // A user can sign PPS without having rules defined
            var signLevel = string.Empty;
            // Maps the configured sign level to the suffix of the authorization key. Signed2 gives
            // Sign2 and Signed3 gives Sign3. Any other level leaves the suffix empty, so the key
            // without a number is checked.
            if (r2Common.Utils.GUIConfiguration.getInstance().SignLevel == r2Common.Utils.GUIConfiguration.getInstance().Signed2StatusKey)
            {
                signLevel = "2";
            }
            else if (r2Common.Utils.GUIConfiguration.getInstance().SignLevel == r2Common.Utils.GUIConfiguration.getInstance().Signed3StatusKey)
            {
                signLevel = "3";
            }

            // Starts as granted. If the authorization check below is not entered, the method
            // returns this true value unchanged.
            var hasRuleBasedSigningPermissions = true;

            // Rules are only evaluated for users who hold any authorization other than None on the
            // sign button for this level, or who are external reporting users.
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Diagnose.Buttons.Sign" + signLevel) != AuthLevelEnum.None || ReportingModeHelper.ExternalReportingUser())
            {
                Logger.Log(100542,
                             string.Format("Starting approval rules validation for person key: {0}", UserContext.getInstance().userPersonKey));

                var appRule = new ApprovalRule();
                // Replaces the empty instance with the lookup table of the same data set name; the
                // new instance only supplies that DataSetName.
                appRule = (ApprovalRule)RISDataStore.getInstance().getLookupTable(appRule.DataSetName);

                // Only its DataSetName is used, until a Custom criterion replaces it with the
                // lookup table.
                var rulesetEventContainers = new RuleSetEventContainers();

                // Only its DataSetName is used, until an org structure or modality type criterion
                // replaces it with the lookup table.
                var modalityTable = new Modality();


                // DataTable.Select filter on the current user's person key and an ACTIVE flag of
                // 'Y'. For person key 42 it reads APP_USER_PERSON_KEY = 42 and ACTIVE = 'Y'.
                // Several rows may match, but only the first one is evaluated.
                var appRuleXersAppUser = (APRV_RULE_X_APP_USERRow[])appRule.APRV_RULE_X_APP_USER.Select(
                    string.Format(@"{0} = {1} and {2} = 'Y'", appRule.APRV_RULE_X_APP_USER.APP_USER_PERSON_KEYColumn.ColumnName, UserContext.getInstance().userPersonKey,
                    appRule.APRV_RULE_X_APP_USER.ACTIVEColumn.ColumnName));

                // No active link row means no rule applies to this user, so signing is denied.
                if (appRuleXersAppUser.Length < 1)
                {
                    hasRuleBasedSigningPermissions = false;
                    Logger.Log(100542,
                             string.Format("No active rule found for person key: {0}", UserContext.getInstance().userPersonKey));
                }
                // use the first rule
                else if (appRuleXersAppUser.Length >= 1)
                {
                    Logger.Log(100542,
                             string.Format("Validating rule key: {0}", appRuleXersAppUser[0].APPROVAL_RULE_KEY));

                    // Resolves the rule row through the key on the first link row.
                    var appRules = appRule.APPROVAL_RULE.FindByAPPROVAL_RULE_KEY(appRuleXersAppUser[0].APPROVAL_RULE_KEY);

                    // Only the exact value N marks the rule inactive. The method does not return
                    // here. The criteria still run and are logged, but the result stays false, and
                    // the loop exits after the first criterion it actually evaluates.
                    if (appRules.ACTIVE == "N")
                    {
                        hasRuleBasedSigningPermissions = false;
                        Logger.Log(100542,
                             string.Format("The approval rule key: {0} is not active", appRuleXersAppUser[0].APPROVAL_RULE_KEY));
                    }

                    var appRuleCriterias = appRules.GetAPPROVAL_RULE_CRITERIARows();

                    // A rule with no criteria denies signing rather than allowing everything.
                    if (appRuleCriterias.Length < 1)
                    {
                        hasRuleBasedSigningPermissions = false;
                        Logger.Log(100542,
                             string.Format("Validating rule key: {0}, no criterias defined for rule", appRuleXersAppUser[0].APPROVAL_RULE_KEY));
                    }
                    else
                    {
                        // Reassigned for each criterion. It holds the parsed keys of the current
                        // one.
                        List<string> criteriaValues = null;

                        foreach (var appRuleCritiria in appRuleCriterias)
                        {
                            Logger.Log(100542,
                            string.Format("Validating rule key: {0} criteria: {1}", appRuleXersAppUser[0].APPROVAL_RULE_KEY, appRuleCritiria.CRITERIA_TYPE));

                            // A criterion with an empty or blank value is skipped entirely. It
                            // neither passes nor fails, and it also bypasses the early-exit check
                            // at the end of the loop.
                            if (appRuleCritiria.CRITERIA_VALUE.IsNullEmptyOrSpaces())
                            {
                                Logger.Log(100542,
                               string.Format("Validating rule key: {0} criteria type: {1} empty value", appRuleXersAppUser[0].APPROVAL_RULE_KEY, appRuleCritiria.CRITERIA_TYPE));
                                continue;
                            }

                            Logger.Log(100542,
                               string.Format("Validating rule key: {0} criteria type: {1} value: {2}", appRuleXersAppUser[0].APPROVAL_RULE_KEY, appRuleCritiria.CRITERIA_TYPE, appRuleCritiria.CRITERIA_VALUE));

                            // Strips all spaces and splits on commas, so "12, 15,20" becomes 12,
                            // 15 and 20. Matching is an exact string comparison against each key's
                            // ToString(), so the stored keys must be written the same way.
                            criteriaValues = appRuleCritiria.CRITERIA_VALUE.Replace(" ","").Split(',').ToList();

                            // Criteria types are compared with the enum member names as strings. A
                            // type that matches none of the branches below changes nothing and
                            // counts as passed.
                            if (appRuleCritiria.CRITERIA_TYPE == ApprovalRuleCriteria.SPS_Code.ToString())
                            {
                                // Every PPS row's code key must appear in the list. With list
                                // 12,15 and PPS codes 12 and 20, the second row fails. An empty
                                // PPS table passes.
                                foreach (PPSDetail.PPSRow pps in dscCurrentContext.ppsDetail.PPS.Rows)
                                {
                                    Logger.Log(100542,
                                     string.Format("Validating SPS code criteria, PPS_CODE_KEY in DSC: {0}", pps.PPS_CODE_KEY.ToString()));

                                    if (!criteriaValues.Contains(pps.PPS_CODE_KEY.ToString()))
                                    {
                                        hasRuleBasedSigningPermissions = false;

                                        Logger.Log(100542,
                                     string.Format("Validation failed for SPS code key: {0}", pps.PPS_CODE_KEY.ToString()));
                                        // all SPS must be in approval rule SPS values, break if first is not
                                        break;
                                    }
                                    else
                                    {
                                        Logger.Log(100542,
                                     string.Format("Validation passed for SPS code key: {0}", pps.PPS_CODE_KEY.ToString()));
                                    }
                                }
                            }
                            else if (appRuleCritiria.CRITERIA_TYPE == ApprovalRuleCriteria.Patient_Class.ToString())
                            {
                                // Applies the same rule to the visit rows: every patient class key
                                // must be listed.
                                foreach (VisitDetail.VISITRow visit in dscCurrentContext.visitDetail.VISIT.Rows)
                                {
                                    Logger.Log(100542,
                                    string.Format("Validating patient class criteria, PATIENT_CLASS_KEY in DSC: {0}", visit.PATIENT_CLASS_KEY.ToString()));

                                    if (!criteriaValues.Contains(visit.PATIENT_CLASS_KEY.ToString()))
                                    {
                                        hasRuleBasedSigningPermissions = false;

                                        Logger.Log(100542,
                                     string.Format("Validation failed for patient class key: {0}", visit.PATIENT_CLASS_KEY.ToString()));
                                        // all PATIENT CLASS must be in approval rule PATIENT CLASS values, break if first is not
                                        break;
                                    }
                                    else
                                    {
                                        Logger.Log(100542,
                                     string.Format("Validation passed for patient class key: {0}", visit.PATIENT_CLASS_KEY.ToString()));
                                    }
                                }
                            }
                            else if (appRuleCritiria.CRITERIA_TYPE == ApprovalRuleCriteria.Org_Structure.ToString())
                            {
                                // Loads the modality lookup table so each PPS row's MODALITY_KEY
                                // resolves to its modality row. That row's org structure key is
                                // what gets compared.
                                modalityTable = (Modality)RISDataStore.getInstance().getLookupTable(modalityTable.DataSetName);

                                foreach (PPSDetail.PPSRow pps in dscCurrentContext.ppsDetail.PPS.Rows)
                                {
                                    Logger.Log(100542,
                                        string.Format("Validating org structure criteria, ORG_STRUCTURE_KEY in DSC: {0}", modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).ORG_STRUCTURE_KEY.ToString()));

                                    if (!criteriaValues.Contains(modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).ORG_STRUCTURE_KEY.ToString()))
                                    {
                                        hasRuleBasedSigningPermissions = false;

                                        Logger.Log(100542,
                                     string.Format("Validation failed for org structure key: {0}", modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).ORG_STRUCTURE_KEY.ToString()));
                                        // all ORG STRUCTURE must be in approval rule ORG STRUCTURE values, break if first is not
                                        break;
                                    }
                                    else
                                    {
                                        Logger.Log(100542,
                                     string.Format("Validation passed for org structure key: {0}", modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).ORG_STRUCTURE_KEY.ToString()));
                                    }
                                }
                            }
                            else if (appRuleCritiria.CRITERIA_TYPE == ApprovalRuleCriteria.Modality_Type.ToString())
                            {
                                // Resolves each PPS row's modality the same way, but here the
                                // modality type key is compared.
                                modalityTable = (Modality)RISDataStore.getInstance().getLookupTable(modalityTable.DataSetName);
                                foreach (PPSDetail.PPSRow pps in dscCurrentContext.ppsDetail.PPS.Rows)
                                {
                                    Logger.Log(100542,
                                        string.Format("Validating modality type criteria, MODALITY_TYPE_KEY in DSC: {0}", modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).MODALITY_TYPE_KEY.ToString()));

                                    if (!criteriaValues.Contains(modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).MODALITY_TYPE_KEY.ToString()))
                                    {
                                        hasRuleBasedSigningPermissions = false;

                                        Logger.Log(100542,
                                     string.Format("Validation failed for modality type key: {0}", modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).MODALITY_TYPE_KEY.ToString()));
                                        // all MODALITY TYPE must be in approval rule MODALITY TYPE values, break if first is not
                                        break;
                                    }
                                    else
                                    {
                                        Logger.Log(100542,
                                     string.Format("Validation passed for modality type key: {0}", modalityTable.MODALITY.FindByMODALITY_KEY(pps.MODALITY_KEY).MODALITY_TYPE_KEY.ToString()));
                                    }
                                }
                            }
                            else if (appRuleCritiria.CRITERIA_TYPE == ApprovalRuleCriteria.Ordering_Organization.ToString())
                            {
                                // Every order row's ordering organization key must be in the list.
                                // An empty order table passes.
                                foreach (OrderDetail.ORDERSRow order in dscCurrentContext.orderDetail.ORDERS.Rows)
                                {
                                    Logger.Log(100542,
                                        string.Format("Validating ordering organization criteria, ORDERING_ORGANIZATION_KEY in DSC: {0}", order.ORDERING_ORGANIZATION_KEY.ToString()));

                                    if (!criteriaValues.Contains(order.ORDERING_ORGANIZATION_KEY.ToString()))
                                    {
                                        hasRuleBasedSigningPermissions = false;

                                        Logger.Log(100542,
                                     string.Format("Validation failed for ordering organization key: {0}", order.ORDERING_ORGANIZATION_KEY.ToString()));
                                        // all ordering organization must be in approval rule values, break if first is not
                                        break;
                                    }
                                    else
                                    {
                                        Logger.Log(100542,
                                     string.Format("Validation passed for ordering organization key: {0}", order.ORDERING_ORGANIZATION_KEY.ToString()));
                                    }
                                }
                            }
                            else if (appRuleCritiria.CRITERIA_TYPE == ApprovalRuleCriteria.Custom.ToString())
                            {
                                // Custom criteria hold ruleset keys, and the ruleset data lookup
                                // table supplies the names that the rules engine runs by.
                                rulesetEventContainers = (RuleSetEventContainers)RISDataStore.getInstance().getLookupTable(rulesetEventContainers.DataSetName);

                                var passed = false;
                                // Builds an IN filter from the raw criteria value rather than the
                                // space-stripped list. With value 3,7 it selects the rulesets
                                // keyed 3 or 7.
                                var customRulesets = (RULESET_DATARow[])rulesetEventContainers.RULESET_DATA.Select(
                                    string.Format(@"{0} in ({1})", rulesetEventContainers.RULESET_DATA.RULESET_KEYColumn, appRuleCritiria.CRITERIA_VALUE));

                                // If no ruleset matches the keys, this criterion changes nothing
                                // and counts as passed.
                                if (customRulesets.Length > 0)
                                {

                                    var customRulesetNames = new StringBuilder();
                                    foreach (var customRulset in customRulesets)
                                    {

                                        customRulesetNames.Append(customRulset.RULESET_NAME);
                                        customRulesetNames.Append(",");

                                    }

                                    // Drops the trailing comma so the later Split yields no empty
                                    // name. Names A and B give "A,B".
                                    if (customRulesetNames.ToString().EndsWith(","))
                                    {
                                        customRulesetNames.Remove(customRulesetNames.Length - 1, 1);
                                    }

                                    Logger.Log(100542, string.Format("Validating custom ruleset, ruleset names: {0}", customRulesetNames.ToString()));
                                    // Runs the named rulesets against the whole DataSetContainer
                                    // through the FullDataSetContainer repository definition,
                                    // using a new worker for each Custom criterion.
                                    var customRulesetRunner = new RuleSetExecutionWorker<DataSetContainer>(_RuleSetMain.RuleSetRepositoryDefinitions["FullDataSetContainer"], new RuleSetSerializer());
                                    passed = customRulesetRunner.ExecuteRuleSets(customRulesetNames.ToString().Split(','), dscCurrentContext);

                                    // The sense is inverted here. A true result from the rulesets
                                    // denies signing, and false lets this criterion pass.
                                    if (passed)
                                    {
                                        hasRuleBasedSigningPermissions = false;

                                        Logger.Log(100542,
                                     string.Format("Validation failed for ruleset names: {0}", customRulesetNames.ToString()));
                                    }
                                    else
                                    {
                                        Logger.Log(100542,
                                     string.Format("Validation passed for ruleset names: {0}", customRulesetNames.ToString()));
                                    }
                                }
                            }

                            // if previous was not passed break            
                            if (!hasRuleBasedSigningPermissions)
                            {
                                Logger.Log(100542,
                                               string.Format("At least one criteria validation failed in rule key: {0}, approval permissions will not be granted", appRuleXersAppUser[0].APPROVAL_RULE_KEY));
                                // Stops at the first failed criterion, so later criteria are
                                // neither evaluated nor logged.
                                break;
                            }
                        }
                    }
                }
            }

            // True either when the rule checks were not run at all or when every evaluated
            // criterion passed.
            return hasRuleBasedSigningPermissions;
        }
    }
}
