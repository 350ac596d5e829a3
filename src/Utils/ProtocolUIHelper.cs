/*
 * Supports opening protocol-related forms for a set of RIS contexts. addLinkedByProtocolIDContexts
 * looks up worklist rows related to the contexts' SPS IDs and appends a new context for each one.
 * A row is only appended if the requested action is allowed for its status and the status passes
 * ProtocolHelper's check. StatusValidation scans the PPS rows of a container for the
 * needs-verification and required protocol statuses and lists any hits in a dialog. It returns
 * true only when there are no hits or when a user with unlimited authorization picks Override.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Data;
using Velneto.LandeTor.Datastore.WebReference;
using System.Linq;
using System.Text;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.r2Common.Login;

namespace Velneto.LandeTor.UI.Utils
{
    internal static class ProtocolUIHelper
    {
        /// <summary>
        /// Changes the passed list in place by appending related contexts. Each appended context
        /// starts with a fresh, empty DataSetContainer.
        /// </summary>
        public static void addLinkedByProtocolIDContexts(List<RISContext> contexts, decimal dInitialRISActionCalled)
        {
            // The SPS IDs are collected before any context is appended, so contexts added below
            // are not used for the lookup.
            List<decimal> contextSPS = new List<decimal>();
            foreach (RISContext context in contexts)
                contextSPS.Add(context.SPSID);

            DataSet worklistResult = RISDataStore.getInstance().getRelatedProtocolsBySpsIDs(contextSPS.ToArray());
            ProtocolDetail ds = new ProtocolDetail(); //just to have the row instance

            // Related contexts are added only when the result has exactly one table; otherwise the
            // list is left unchanged.
            if (worklistResult.Tables.Count == 1)
            {
                foreach (DataRow row in worklistResult.Tables[0].Rows)
                {
                    //Create new context to be added
                    RISContext relatedContext = RISContext.CreateContextFromWLRow(row);
                    //Add the context to the context list
                    relatedContext.DSC = new DataSetContainer();
                    // The allowed actions depend only on the worklist row's STATUS_KEY. A context
                    // qualifies only if dInitialRISActionCalled is among them.
                    List<decimal> allowedActions = GUIStatusTransitionManager.Instance.GetAllowedActions((decimal)relatedContext.WorklistRow["STATUS_KEY"], null, null);
                    bool isDiagnoseActionAllowed = allowedActions.Contains(dInitialRISActionCalled);
                    // The non-short-circuit & evaluates both checks every time, and both must be
                    // true for the context to be appended.
                    if (ProtocolHelper.AreContextsOfValidStatuses(new List<RISContext>() { relatedContext }) & isDiagnoseActionAllowed)
                        contexts.Add(relatedContext);
                }
            }
        }
        /// <summary>
        /// A null container, or one without PPS rows, passes with true and shows no dialog.
        /// </summary>
        public static bool StatusValidation(DataSetContainer dsc)
        {
            List<KeyValuePair<decimal, decimal>> offendingList = new List<KeyValuePair<decimal, decimal>>();
            bool returnVal = true;
            if (dsc != null && dsc.ppsDetail != null && dsc.ppsDetail.PPS != null)
            {
                foreach (PPSDetail.PPSRow row in dsc.ppsDetail.PPS.Rows)
                {
                    // Rows with a null protocol status are skipped. For example, a row whose
                    // status equals the configured NeedsVerificationStatusKey is listed, while any
                    // other status is not.
                    if (!row.IsPROTOCOL_STATUS_KEYNull()
                            && (row.PROTOCOL_STATUS_KEY == GUIConfiguration.getInstance().NeedsVerificationStatusKey //PROTOCOL_STATUS = NEEDS_VERIFICATION
                            || row.PROTOCOL_STATUS_KEY == GUIConfiguration.getInstance().RequiredStatusKey)) //PROTOCOL_STATUS = REQUIRED
                    {
                        // Each hit keeps its PPS code key and status key so both can be turned
                        // into descriptions below.
                        offendingList.Add(new KeyValuePair<decimal, decimal>(row.PPS_CODE_KEY, row.PROTOCOL_STATUS_KEY));
                    }
                }
            }
            if (offendingList.Count > 0)
            {
                global::Utils.MessageBoxExLib.MessageBoxEx mb = global::Utils.MessageBoxExLib.MessageBoxExManager.CreateMessageBox("");
                mb.Caption = GUIIntercept.ApplyTranslation("Studies with protocol status");
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(GUIIntercept.ApplyTranslation("Cannot open form since some of the selected studies are having protocol status:"));
                SPSCodes spsCode = new SPSCodes();
                spsCode = (SPSCodes)RISDataStore.getInstance().getLookupTable(spsCode.DataSetName);
                Protocol protocolStatuses = new Protocol();
                protocolStatuses = (Protocol)RISDataStore.getInstance().getLookupTable(protocolStatuses.DataSetName);
                foreach (KeyValuePair<decimal, decimal> o in offendingList)
                {
                    // Both lookups expect the keys to exist in the cached lookup tables. Each hit
                    // adds one "code description - status description" line.
                    SPSCodes.SPS_CODERow spsCodeRow = spsCode.SPS_CODE.FindBySPS_CODE_KEY(o.Key);
                    Protocol.PROTOCOL_STATUSRow protocolStatus = protocolStatuses.PROTOCOL_STATUS.FindByPROTOCOL_STATUS_KEY(o.Value);
                    builder.AppendLine(spsCodeRow.DESCRIPTION + " - " + protocolStatus.DESCRIPTION);
                }
                // Only users at the Unlimited level for this permission see the Override choice;
                // everyone else gets a single OK button.
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.SPS.Protocoling.OverrideStatusOnDocumentationTogether") == AuthLevelEnum.Unlimited)
                {
                    builder.AppendLine();
                    builder.AppendLine(GUIIntercept.ApplyTranslation("How would you like to proceed?"));
                    global::Utils.MessageBoxExLib.MessageBoxExCustomButton overrideButton = new global::Utils.MessageBoxExLib.MessageBoxExCustomButton();
                    overrideButton.Text = GUIIntercept.ApplyTranslation("Override");
                    overrideButton.Value = "Override";
                    overrideButton.HelpText = GUIIntercept.ApplyTranslation("Override the protocol status on studies.");
                    mb.AddButton(overrideButton);
                    global::Utils.MessageBoxExLib.MessageBoxExCustomButton cancelButton = new global::Utils.MessageBoxExLib.MessageBoxExCustomButton();
                    cancelButton.Text = GUIIntercept.ApplyTranslation("Cancel");
                    cancelButton.Value = "Cancel";
                    cancelButton.HelpText = GUIIntercept.ApplyTranslation("Cancels the open of this study.");
                    // Cancel is marked as the cancel button, so dismissing the dialog is treated
                    // like choosing Cancel.
                    cancelButton.IsCancelButton = true;
                    mb.AddButton(cancelButton);
                }
                else
                {
                    global::Utils.MessageBoxExLib.MessageBoxExCustomButton okButton = new global::Utils.MessageBoxExLib.MessageBoxExCustomButton();
                    okButton.Text = GUIIntercept.ApplyTranslation("OK");
                    okButton.Value = "OK";
                    okButton.HelpText = GUIIntercept.ApplyTranslation("Cancels the open of this study.");
                    // The OK button is also a cancel button, so users without the permission can
                    // only end with false.
                    okButton.IsCancelButton = true;
                    mb.AddButton(okButton);
                }
                mb.Text = builder.ToString();
                string messageBoxCloseValue = mb.Show();
                // Any close value other than "Override", including Cancel, OK or dismissal, makes
                // the validation fail.
                if (messageBoxCloseValue == "Override")
                {
                    returnVal = true;
                }
                else
                {
                    returnVal = false;
                }
            }
            return returnVal;
        }
    }
}
