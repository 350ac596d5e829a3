/*
 * Opens the link manager, either with no study or for the worklist row behind a given context.
 * Initialize reads the "LoadPatientHistory" argument into a flag that both working DoAction
 * overloads pass to LinkController. Each path first requires the current user to be Authorized for
 * the link-manager permission, and otherwise shows an error box and logs. The context path queries
 * the data store by site worklist key to rebuild a worklist context, attaches dictation and report
 * data, and opens the form only when the blind-read workflow check returns false. The list and
 * bool overloads throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.LinkStudies;

using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Data;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class OpenLinkForm : IShellAction
    {
        /// <summary>
        /// Defaults to true, so patient history is loaded unless Initialize reads "N".
        /// </summary>
        private bool bLoadPH = true;

        #region IShellAction Members

        public void Initialize(Dictionary<string, string> aArgs)
        {
            Logger.Log(125510m, "Initialize started");

            //read whether to load Patient History or not
            if (aArgs.ContainsKey("LoadPatientHistory"))
            {
                // Only an exact, case-sensitive "Y" or "N" changes the flag; any other value or a
                // missing key leaves it unchanged.
                if (aArgs["LoadPatientHistory"] == "Y")
                {
                    bLoadPH = true;
                }
                else if (aArgs["LoadPatientHistory"] == "N")
                {
                    bLoadPH = false;
                }
            }
             
            Logger.Log(125510m, "Initialize ended");
        }

        public void DoAction()
        {
            Logger.Log(125510m, "DoAction started, no context");
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Patient.History.Actions.OpenLinkManager") == AuthLevelEnum.Authorized)
            {
                // No study is passed, so the form opens without a starting context.
                LinkController.getInstance().OpenLinkForm(bLoadPH);
            }
            else
            {
                MessageBoxCS.Show("You don't have sufficient permissions to open Link Manager", "No permission", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
                Logger.Log(125509m, "A gui action was launched with insufficient permissions");
            }
            Logger.Log(125510m, "DoAction ended, no context");
        }

        public void DoAction(bool bDoGetData)
        {
            throw new NotSupportedException();
        }

        public void DoAction(List<RISContext> contexts)
        {
            throw new NotSupportedException();
        }

        public void DoAction(RISContext context)
        {
            Logger.Log(125510m, "DoAction started, with context");
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Patient.History.Actions.OpenLinkManager") == AuthLevelEnum.Authorized)
            {
                // A site worklist key of decimal.MinValue, 0 or -1 counts as no selection, as does
                // a null context; each gives the warning below.
                if (context != null && context.SiteWorklistKey != decimal.MinValue && context.SiteWorklistKey != 0 && context.SiteWorklistKey != -1)
                {
                    // The cast throws InvalidCastException if the data store instance is not a
                    // ServiceWse.
                    ServiceWse webService = (ServiceWse)RISDataStore.getInstance();
                    DataSet siteWLQueryds = webService.getSiteWorklistBySiteWLKey(context.SiteWorklistKey);

                    Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext sendingContext = null;
                    //this is formatted context for studies in the worklist.
                    if (siteWLQueryds.Tables.Count > 0 && siteWLQueryds.Tables[0].Rows.Count > 0)
                    {
                        sendingContext = RISContext.CreateContextFromWLRow(siteWLQueryds.Tables[0].Rows[0]);
                    }
                    if (sendingContext != null && sendingContext.PPSKEY != 0)
                    {
                        // The dictation and report are set on the context before the check so the
                        // link form receives them.
                        sendingContext.DSC = RISDataStore.getInstance().getDictationAndReport(sendingContext.PPSKEY);
                        string validationMessage = string.Empty;
                        // The form opens only when the helper returns false for the row's
                        // SPS_CODE_KEY; when it returns true, nothing is opened.
                        if (!LinkValidationHelper.StudiesInBlindReadWorkflow(Convert.ToDecimal(sendingContext.WorklistRow["SPS_CODE_KEY"]),
                            Convert.ToDecimal(sendingContext.WorklistRow["SPS_CODE_KEY"]), out validationMessage))
                        {
                            LinkController.getInstance().OpenLinkForm(bLoadPH, sendingContext);
                        }
                    }
                    else if (sendingContext == null)
                    {
                        MessageBoxCS.Show("An error has occurred while retriving the current context", "Error retriving context", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
                        Logger.Log(125509m, "Site WL key could no be found (context is null)");
                    }
                }
                else
                {
                    MessageBoxCS.Show("Please select a single valid row from the Worklist", "No row selected", MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
                    Logger.Log(125509m, "No WL row was selected (context is null)");
                }
            }
            else
            {
                MessageBoxCS.Show("You don't have sufficient permissions to open Link Manager", "No permission", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
                Logger.Log(125509m, "A gui action was launched with insufficient permissions");
            }

            Logger.Log(125510m, "DoAction ended, with context");
        }

        #endregion
    }

}
