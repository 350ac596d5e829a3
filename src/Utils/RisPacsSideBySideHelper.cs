/*
 * Decides whether a reporting tab may open for the current worklist study in a hybrid RIS/PACS
 * setup, using the row's AVAILABLE_FOR_REP_SYSTEM value, the study's SPS code override lookup and
 * the current user's permission. IsReortingSystemValid stores its message flag and redirect action
 * code in instance fields, sorts the tab type into a RIS form or a PACS form, and sends the case
 * to one of three validators. The validators may call AutoRedirectToRISReporting, which builds
 * action parameters from the GuiScreenDetail lookup and runs a TabFocusOrCreate action, and
 * DisplayErrorMessage, which shows a message box only when the flag is set. Because those fields
 * live on the one shared instance, each validation call overwrites them before the private methods
 * read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Utils.MessageBoxExLib;
using Velneto.LandeTor.Lib.LogWriter;
using log4net;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// This class is used to handle reporting system activity for the purpous of hybrid side by side environment.
    /// It is meant to be a singleton, to use please call GetInstance and then work with the object.
    /// </summary>
    public class RisPacsSideBySideHelper
    {
        /// <summary>
        /// Gets the single instance of the side by side helper to work with.
        /// </summary>
        /// <returns>An instance of RisPacsSideBySideHelper</returns>
        public static RisPacsSideBySideHelper GetInstance()
        {
            // The instance is created on the first call and the same object is returned on every
            // later call.
            if(mInstance == null)
            {
                mInstance = new RisPacsSideBySideHelper();
            }

            return mInstance;
        }

        /// <summary>
        /// Returns true when context or its row is null, when the row lacks the
        /// AVAILABLE_FOR_REP_SYSTEM column, when the tab is not one of the listed reporting forms,
        /// or when the value is not "V", "B" or "R". An autoRedirectAction of "NextHelper" or
        /// "PreviousHelper" suppresses redirection, and an empty one is reported as a missing
        /// parameter.
        /// </summary>
        public bool IsReortingSystemValid(string tabType, RISContext context, bool isShowErrMsg, string autoRedirectAction)
        {
            try
            {
                SideBySideLogger.Debug("IsReortingSystemValid: Started to validate the reporting system of the current study in hybrid side by side environment.");
                // These are kept in fields, not passed down, because DisplayErrorMessage and
                // AutoRedirectToRISReporting read them, so they must be set before any validator
                // runs.
                this.isShowErrMsg = isShowErrMsg;
                this.autoRedirectAction = autoRedirectAction;

                if (context?.WorklistRow != null &&
                    context.WorklistRow.Table.Columns.Contains("AVAILABLE_FOR_REP_SYSTEM"))
                {
                    // A tab counts as a RIS form when it matches either a form's FactoryIdentifier
                    // or the literal name listed beside it.
                    bool isCAFRisReporting = new string[]
                    {
                        ContextAwarePresentation.FactoryIdentifier, "ContextAwarePresentation",
                        ContextAwareCreateEditReport.FactoryIdentifier, "ContextAwareCreateEditReport",
                        ContextAwareDiagnose.FactoryIdentifier, "ContextAwareDiagnose"
                    }.Contains(tabType);
                    // A null tabType throws here, and the general catch below turns that into a
                    // false result with the generic message.
                    bool isCAFPacsReporting = tabType.Equals(ContextAwareExternalReportingForm.FactoryIdentifier);
                    SideBySideLogger.Debug($"IsReortingSystemValid: isCAFRisReporting = {isCAFRisReporting}");
                    SideBySideLogger.Debug($"IsReortingSystemValid: isCAFPacsReporting = {isCAFPacsReporting}");

                    // Tabs that are neither RIS nor PACS reporting forms are not governed by the
                    // reporting system value.
                    if (!isCAFRisReporting && !isCAFPacsReporting)
                    {
                        return true;
                    }

                    // A DBNull value becomes an empty string, which matches none of the three
                    // codes, so the method ends up returning true.
                    string reportingSystemValue = context.WorklistRow["AVAILABLE_FOR_REP_SYSTEM"].ToString();
                    SideBySideLogger.Debug($"IsReortingSystemValid: AVAILABLE_FOR_REP_SYSTEM = {reportingSystemValue}");

                    // Comparisons are exact and case-sensitive, so "v" falls through to the final
                    // true.
                    if (reportingSystemValue.Equals("V"))
                    {
                        return ValidateForVueReporting(isCAFRisReporting);
                    }

                    if (reportingSystemValue.Equals("B"))
                    {
                        return ValidateForBothReporting(isCAFPacsReporting, isCAFRisReporting, context);
                    }

                    if (reportingSystemValue.Equals("R"))
                    {
                        return ValidateForRISReporting(isCAFPacsReporting, isCAFRisReporting, context);
                    }
                }

                return true;
            }
            catch (MissingFieldException ex)
            {
                SideBySideLogger.Error($"IsReortingSystemValid failed: {ex}");
                DisplayErrorMessage(ex.Message);
                return false;
            }
            catch (Exception exp)
            {
                SideBySideLogger.Error($"IsReortingSystemValid failed: {exp}");
                DisplayErrorMessage("An error occurred while opening the report");
                return false;
            }
        }

        /// <summary>
        /// For "V", only RIS forms are blocked; a PACS form is allowed.
        /// </summary>
        private bool ValidateForVueReporting(bool isCAFRisReporting)
        {
            if (isCAFRisReporting)
            {
                SideBySideLogger.Debug("ValidateForVueReporting return false: Tried to open RIS form with study marked as 'V'.");
                DisplayErrorMessage("This action is not available in RIS reporting");
                return false;
            }

            return true;
        }

        /// <summary>
        /// For "B": override with a PACS form redirects and returns false; no override with a RIS
        /// form is refused; override with a RIS form and no override with a PACS form both return
        /// true.
        /// </summary>
        private bool ValidateForBothReporting(bool isCAFPacsReporting, bool isCAFRisReporting, RISContext context)
        {
            // An exception from the lookup is rethrown and reaches the general catch in
            // IsReortingSystemValid, which returns false.
            bool isCurrentStudySpsVueReportingOverride = IsSpsCodeVueReportingOverrideBySPSid(context.SPSID);

            if (isCurrentStudySpsVueReportingOverride && isCAFPacsReporting)
            {
                AutoRedirectToRISReporting(context);
                return false;
            }

            if (!isCurrentStudySpsVueReportingOverride && isCAFRisReporting)
            {
                SideBySideLogger.Debug("ValidateForBothReporting return false: Tried to open RIS form with study marked as 'B' which is not include in SPSVueReportingOverride lookup.");
                DisplayErrorMessage("This action is not available in RIS reporting");
                return false;
            }

            return true;
        }

        /// <summary>
        /// For "R", a PACS form is always redirected and refused. A RIS form is allowed when the
        /// SPS code has an active override or the user has full access to the redirect permission.
        /// </summary>
        private bool ValidateForRISReporting(bool isCAFPacsReporting, bool isCAFRisReporting, RISContext context)
        {
            if (isCAFPacsReporting)
            {
                AutoRedirectToRISReporting(context);
                return false;
            }
            else if (isCAFRisReporting)
            {
                bool isCurrentStudySpsVueReportingOverride = IsSpsCodeVueReportingOverrideBySPSid(context.SPSID);
                if (!isCurrentStudySpsVueReportingOverride)
                {
                    // Any authorization level other than FullAccess counts as no permission.
                    bool userPermission = AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.VueReporting.AutoRedirectToRISReporting") == AuthLevelEnum.FullAccess;
                    if (!userPermission)
                    {
                        SideBySideLogger.Debug("ValidateForRISReporting return false: " +
                            "Try to open RIS form with study marked as 'R' that is not SPS code Vue reporting override " +
                            "and user has no permission 'AutoRedirectToRISReporting'");
                        DisplayErrorMessage("This action is not available in RIS reporting");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns nothing, and its callers return false whether or not a redirect happened. With
        /// "NextHelper" or "PreviousHelper" it only logs and shows no message; otherwise it needs
        /// full permission and a non-empty action code whose parameters can be resolved.
        /// </summary>
        private void AutoRedirectToRISReporting(RISContext context)
        {
            if(autoRedirectAction.Equals("NextHelper") || autoRedirectAction.Equals("PreviousHelper"))
            {
                SideBySideLogger.Debug("AutoRedirectToRISReporting: Should not perform auto redirect to RIS reporting in next or previous actions.");
            }
            else if(AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.VueReporting.AutoRedirectToRISReporting") == AuthLevelEnum.FullAccess )
            {
                if(autoRedirectAction.Equals(string.Empty))
                {
                    SideBySideLogger.Error("AutoRedirectToRISReporting failed. Missing 'AutoRedirectAction' parameter in the GUI action parameters. Need to add the parameter to the current GUI action.");
                    DisplayErrorMessage("This action is not available in Vue Reporting");
                }
                else
                {
                    SideBySideLogger.Debug("AutoRedirectToRISReporting: Get the action parameters to invoke RIS reporting.");
                    string actionParams = GetAutoDirectRISActionParams();
                    if (actionParams.Equals(string.Empty))
                    {
                        SideBySideLogger.Error("AutoRedirectToRISReporting failed. Could not get autoDirectRISAction parameters.");
                        DisplayErrorMessage("This action is not available in Vue Reporting");
                    }
                    else
                    {
                        // Initialize must receive the parsed parameters before DoAction focuses or
                        // creates the RIS tab.
                        TabFocusOrCreate tabFocusOrCreat = new TabFocusOrCreate(context);
                        Dictionary<string, string> paramDictionary = ShellActionFactory.parseActionParameters(actionParams);
                        tabFocusOrCreat.Initialize(paramDictionary);
                        tabFocusOrCreat.DoAction();
                    }
                }
            }
            else
            {
                SideBySideLogger.Info("AutoRedirectToRISReporting failed. User has no permission 'UI.PPS.VueReporting.AutoRedirectToRISReporting' to redirect to RIS reporting.");
                DisplayErrorMessage("This action is not available in Vue Reporting");
            }
        }

        /// <summary>
        /// Finds the GUI_ACTION row whose CODE equals autoRedirectAction and merges its
        /// ACTION_PARAMS, its ACTION_PARAMS_OVERRIDE (null when the column is DB null) and its
        /// SYSTEM through mergeGUIActionsParams. Any failure yields an empty string, which the
        /// caller treats as failure.
        /// </summary>
        private string GetAutoDirectRISActionParams()
        {
            SideBySideLogger.Debug("GetAutoDirectRISActionParams started.");

            string actionParams = string.Empty;
            try
            {
                GuiScreenDetail lookupTable = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable("GuiScreenDetail");
                // The filter is built by inserting the code between single quotes, and Single
                // throws InvalidOperationException when zero or several rows match.
                string gActionParams = ((GuiScreenDetail.GUI_ACTIONRow)lookupTable.GUI_ACTION.Select(string.Format("{0}='{1}'",
                    lookupTable.GUI_ACTION.CODEColumn.ColumnName, autoRedirectAction)).Single()).ACTION_PARAMS;
                GuiScreenDetail.GUI_ACTIONRow actionItem = (GuiScreenDetail.GUI_ACTIONRow)lookupTable.GUI_ACTION.Select(string.Format("{0}='{1}'",
                    lookupTable.GUI_ACTION.CODEColumn.ColumnName, autoRedirectAction)).Single();
                string gActionParamsOverride = actionItem.IsACTION_PARAMS_OVERRIDENull() ? null : actionItem.ACTION_PARAMS_OVERRIDE;
                string system = ((GuiScreenDetail.GUI_ACTIONRow)lookupTable.GUI_ACTION.Select(string.Format("{0}='{1}'",
                    lookupTable.GUI_ACTION.CODEColumn.ColumnName, autoRedirectAction)).Single()).SYSTEM;
                actionParams = Lib.util.UtilMethods.mergeGUIActionsParams(gActionParams, gActionParamsOverride, system);
            }
            catch (System.InvalidOperationException)
            {
                // This message covers both the no-match and the several-matches case.
                string strMsg = $"Could not find a one and only RIS action with the code {autoRedirectAction}.";
                SideBySideLogger.Error($"GetAutoDirectRISActionParams failed. {strMsg}");
                return string.Empty;
            }
            catch (Exception ex)
            {
                SideBySideLogger.Error($"GetAutoDirectRISActionParams failed. {ex}");
                return string.Empty;
            }
            finally
            {
                // Runs on every path, including the early empty-string returns.
                SideBySideLogger.Debug("GetAutoDirectRISActionParams ended.");
            }

            return actionParams;
        }

        /// <summary>
        /// When isShowErrMsg is false nothing is logged or shown, yet callers still return false.
        /// </summary>
        private void DisplayErrorMessage(string errMsg)
        {
            if(isShowErrMsg)
            {
                SideBySideLogger.Error($"Validate reporting system return false with the client message: {errMsg}");
                MessageBoxCS.Show(errMsg,
                "Action not available", MessageBoxButtons.OK, MessageBoxExIcon.Error);
            }
        }

        /// <summary>
        /// Resolves the SPS id to its SPS_CODE_KEY from the first SPS row of the SPS details, then
        /// reports true only if the override table has an active row for that code. Exceptions are
        /// logged and rethrown to the caller.
        /// </summary>
        private bool IsSpsCodeVueReportingOverrideBySPSid(decimal spsId)
        {
            try
            {
                SPSVueReportingOverride spsVueReportingOverrideTable = new SPSVueReportingOverride();
                // A lookup that is missing or of another type leaves this null, and the null check
                // below then returns false.
                spsVueReportingOverrideTable = RISDataStore.getInstance().getLookupTable(spsVueReportingOverrideTable.DataSetName) as SPSVueReportingOverride;
                DataSetContainer spsDetails = RISDataStore.getInstance().getSPSDetails(spsId);
                // An SPS table with no rows throws at index 0, and that exception is logged and
                // rethrown.
                decimal? spsCode = spsDetails?.spsDetail.SPS[0].SPS_CODE_KEY;

                // Only rows with ACTIVE equal to 'Y' count; for example code 42 builds the filter
                // "SPS_CODE_KEY = 42 and ACTIVE = 'Y'".
                var query = spsVueReportingOverrideTable?.SPS_VUE_REPORTING_OVERRIDE.Select($@"SPS_CODE_KEY = {spsCode} and ACTIVE = 'Y'");
                if (query == null || query.Count() < 1)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                SideBySideLogger.Error("IsSpsCodeVueReportingOverride failed " + ex);
                throw;
            }
        }

        /// <summary>
        /// Same check as IsSpsCodeVueReportingOverrideBySPSid, but it takes the SPS code directly
        /// and skips the SPS details lookup.
        /// </summary>
        public bool IsSpsCodeVueReportingOverrideBySPSCode(decimal spsCode)
        {
            try
            {
                SPSVueReportingOverride spsVueReportingOverrideTable = new SPSVueReportingOverride();
                spsVueReportingOverrideTable = RISDataStore.getInstance().getLookupTable(spsVueReportingOverrideTable.DataSetName) as SPSVueReportingOverride;

                var query = spsVueReportingOverrideTable?.SPS_VUE_REPORTING_OVERRIDE.Select($@"SPS_CODE_KEY = {spsCode} and ACTIVE = 'Y'");
                if (query == null || query.Count() < 1)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                SideBySideLogger.Error("IsSpsCodeVueReportingOverride failed " + ex);
                throw;
            }
        }

        static public RisPacsSideBySideHelper mInstance = null;
        /// <summary>
        /// Starts empty, so the redirect path reports a missing action parameter until a validation
        /// call sets it.
        /// </summary>
        private string autoRedirectAction = string.Empty;
        /// <summary>
        /// The private constructor leaves GetInstance as the only way to obtain an instance.
        /// </summary>
        private RisPacsSideBySideHelper() { }
        /// <summary>
        /// Starts false, so no message box is shown unless a validation call asks for one.
        /// </summary>
        private bool isShowErrMsg = false;
        private static ILog SideBySideLogger = Lib.LogWriter.LogManager.GetCachedLogger("RisPacsIntegration.HybridSideBySide");
    }
}
