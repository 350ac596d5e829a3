/*
 * Runs the double-click action configured for the active worklist. The user's preference string
 * holds an XML list mapping worklist names to actions. DoAction finds the entry for the active
 * worklist, reads the requested-procedure and SPS code keys from the selected row, and asks the
 * status transition manager whether the action is allowed. It then hands the action to the
 * navigation launcher, with or without the context. Both DoAction overloads first move onto the
 * shell's UI thread, and both stop when no valid row is selected or the active tab is not a base
 * worklist form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor;
using Velneto.LandeTor.Datastore;
using static Velneto.LandeTor.Datastore.DSDetails.SPSDetail;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Interfaces;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// This class will implement retriving the Worklist's Attributes to handle the Double Click.
    /// Based on the Attributes for the Double click action setting, it call's the destination actions
    /// </summary>
    public class HandleBaseWorklistDoubleClick : WorklistRelatedShellActionBase
    {
        /// <summary>
        /// No arguments are read; everything the action needs comes from the shell and the user
        /// preferences at run time.
        /// </summary>
        public override void Initialize(Dictionary<String, String> aArgs)
        {
        }

        /// <summary>
        /// Created once and shared by all instances, so every call to getDblClickMappings reuses
        /// the same serializer.
        /// </summary>
        private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<DblClickWLMapping>));

        public delegate void DoActionDelegate();

        public override void DoAction()
        {
            // When called off the UI thread, the call is queued onto the shell's thread with
            // BeginInvoke and this call returns at once, without waiting for the result.
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(new DoActionDelegate(DoAction));
                return;
            }

            // other than being valid row should be checked
            // Added due to OW issue -709
            if (!IsValidRowSelected())
            {
                return;
            }

            List<DblClickWLMapping> dblClickWLMappings = getDblClickMappings();

            RISForm wWFForm = RISShellView.getInstance().getActiveTabPage();
            BaseWorkListControl wWL = getBaseWorkListControl(wWFForm);

            if (wWL == null)
            {
                return;
            }
            // By default the controller's ToString is the name matched against the mappings.
            // Conference controllers replace it with their WLName below; if both casts succeed,
            // the scheduled conference name wins because it is assigned last.
            string currentWorklist = wWL.Controller.ToString(); 
            // Lets check whether the worklist is a conference worklist
            decimal dblClickAction = 0;
           
            WorklistViewControllerForConference cfconferenceWorklist = wWL.Controller as WorklistViewControllerForConference;
            WorklistViewControllerForConferenceScheduled scheduledconferenceWorklist = wWL.Controller as WorklistViewControllerForConferenceScheduled;
            if (cfconferenceWorklist != null)
            {
                currentWorklist = cfconferenceWorklist.WLName;
            }
            if (scheduledconferenceWorklist != null)
            {
                currentWorklist = scheduledconferenceWorklist.WLName;
            }

            // The first mapping whose WLName equals the current name is used. An action of zero,
            // whether from no match or from a mapping set to 0, means nothing is configured.
            // Example: mappings ("A", 5) and ("B", 7) with current name "B" give action 7.
            foreach (DblClickWLMapping mapping in dblClickWLMappings)
            {
                if (mapping.WLName == currentWorklist)
                {
                    dblClickAction = mapping.DblClickAction;
                    break;
                }
            }

            if (dblClickAction != 0)
            {
                decimal? rpCodeKey = null;
                decimal? spsCodeKey = null;

                RISContext rCon = RISShellView.getInstance().CurrentContext;

                // Each key stays null when the row lacks its column or holds DBNull, and
                // GetAllowedActions then receives that null.
                if (rCon.WorklistRow != null)
                {

                    if (rCon.WorklistRow.Table.Columns.Contains(SPS.SPS_CODE_KEYColumn.ColumnName))
                    {
                        if (!rCon.WorklistRow.IsNull(SPS.SPS_CODE_KEYColumn.ColumnName))
                        {
                            spsCodeKey = Convert.ToDecimal(rCon.WorklistRow[SPS.SPS_CODE_KEYColumn.ColumnName]);
                        }
                    }

                    if (rCon.WorklistRow.Table.Columns.Contains(REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName))
                    {
                        if (!rCon.WorklistRow.IsNull(REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName))
                        {
                            rpCodeKey = Convert.ToDecimal(rCon.WorklistRow[REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName]);
                        }
                    }
                }

                // The action runs when it does not depend on status at all, or when it is among
                // the actions allowed for the context's status and the two keys. Otherwise the
                // user is told it is not allowed.
                if (!GUIStatusTransitionManager.Instance.IsStatusDependant(dblClickAction) || (GUIStatusTransitionManager.Instance.GetAllowedActions(rCon.StatusKey, rpCodeKey, spsCodeKey).Contains(dblClickAction)))
                {
                    // The context is passed to the launcher only for TabFocusOrCreate actions
                    // whose parameters set PullContextFromShell to true. All other actions are
                    // launched by key alone.
                    if (IsKeyBelongToAction(dblClickAction, "TabFocusOrCreate") && IsActionPullContextFromShell(dblClickAction))
                    {
                        NavItemLauncher.Instance.Launch(dblClickAction, rCon);
                    }
                    else
                    {
                        NavItemLauncher.Instance.Launch(dblClickAction);
                    }
                }
                else
                {
                    MessageBoxCS.Show("This double click action isn't allowed on items in this status", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBoxCS.Show("There is no double click action configured for this worklist.");
            }
        }

        public delegate void DoActionDelegateContext(RISContext context);

        /// <summary>
        /// Performs the action when we are doing this action from Studylaunch or Hotkeys from shell
        /// </summary>
        /// <param name="aContext"></param>
        public override void DoAction(RISContext aContext)
        {
            // Same marshalling as the parameterless overload, with the context passed along as the
            // invoke argument.
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(new DoActionDelegateContext(DoAction), new object[] { aContext });
                return;
            }

            // other than being valid row should be checked
            // Added due to OW issue -709
            if (!IsValidRowSelected())
            {
                return;
            }

            List<DblClickWLMapping> dblClickWLMappings = getDblClickMappings();

            RISForm wWFForm = RISShellView.getInstance().getActiveTabPage();
            BaseWorkListControl wWL = getBaseWorkListControl(wWFForm);

            if (wWL == null)
            {
                return;
            }
            string currentWorklist = wWL.Controller.ToString();
            // Lets check whether the worklist is a conference worklist
            decimal dblClickAction = 0;
            WorklistViewControllerForConference cfconferenceWorklist = wWL.Controller as WorklistViewControllerForConference;
            WorklistViewControllerForConferenceScheduled scheduledconferenceWorklist = wWL.Controller as WorklistViewControllerForConferenceScheduled;
            if (cfconferenceWorklist != null)
            {
                currentWorklist = cfconferenceWorklist.WLName;
            }
            if(scheduledconferenceWorklist !=null)
            {
                currentWorklist = scheduledconferenceWorklist.WLName;
            }
            
            foreach (DblClickWLMapping mapping in dblClickWLMappings)
            {
                if (mapping.WLName == currentWorklist)
                {
                    dblClickAction = mapping.DblClickAction;
                    break;
                }
            }

            if (dblClickAction != 0)
            {
                decimal? rpCodeKey = null;
                decimal? spsCodeKey = null;

                // Unlike the parameterless overload, status and keys come from the supplied
                // context. Row validity and the worklist name still come from the shell's active
                // tab.
                RISContext rCon = aContext;

                if (rCon.WorklistRow != null)
                {
                    if (rCon.WorklistRow.Table.Columns.Contains(SPS.SPS_CODE_KEYColumn.ColumnName))
                    {
                        if (!rCon.WorklistRow.IsNull(SPS.SPS_CODE_KEYColumn.ColumnName))
                        {
                            spsCodeKey = Convert.ToDecimal(rCon.WorklistRow[SPS.SPS_CODE_KEYColumn.ColumnName]);
                        }
                    }

                    if (rCon.WorklistRow.Table.Columns.Contains(REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName))
                    {
                        if (!rCon.WorklistRow.IsNull(REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName))
                        {
                            rpCodeKey = Convert.ToDecimal(rCon.WorklistRow[REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName]);
                        }
                    }
                }

                if (!GUIStatusTransitionManager.Instance.IsStatusDependant(dblClickAction) || (GUIStatusTransitionManager.Instance.GetAllowedActions(rCon.StatusKey, rpCodeKey, spsCodeKey).Contains(dblClickAction)))
                {
                    if (IsKeyBelongToAction(dblClickAction, "TabFocusOrCreate") && IsActionPullContextFromShell(dblClickAction))
                    {
                        NavItemLauncher.Instance.Launch(dblClickAction, rCon);
                    }
                    else
                    {
                        NavItemLauncher.Instance.Launch(dblClickAction);
                    }
                }
                else
                {
                    MessageBoxCS.Show("This double click action isn't allowed on items in this status", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBoxCS.Show("There is no double click action configured for this worklist.");
            }
        }

        /// <summary>
        /// Is the action needs the data to be gathered again for the nav action
        /// </summary>
        /// <param name="guiActionKey"></param>
        /// <returns></returns>
        private bool IsActionPullContextFromShell(Decimal guiActionKey)
        {
            // Looks up the action row in the GuiScreenDetail lookup table, and an unknown key
            // throws. For rows marked SYSTEM "Y", a non-null ACTION_PARAMS_OVERRIDE takes priority
            // over ACTION_PARAMS; other rows always use ACTION_PARAMS. The result is true only
            // when the parsed parameters hold PullContextFromShell with a value equal to "true"
            // ignoring case, so "True" also counts.
            try
            {
                String shellActionParamsOverride = String.Empty;
                GuiScreenDetail guiScreenDetailOverride = new GuiScreenDetail();
                guiScreenDetailOverride = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(guiScreenDetailOverride.DataSetName);

                GuiScreenDetail.GUI_ACTIONRow guiActionRow = guiScreenDetailOverride.GUI_ACTION.FindByGUI_ACTION_KEY(guiActionKey);

                if (guiActionRow == null)
                {
                    throw new Exception(string.Format("GUI Action Key = {0} not found in the GUIScreenDetail lookup.", guiActionKey));
                }

                if (guiActionRow.SYSTEM == "Y")
                {
                    if (!guiActionRow.IsACTION_PARAMS_OVERRIDENull())
                    {
                        shellActionParamsOverride = guiActionRow.ACTION_PARAMS_OVERRIDE;
                    }
                    else
                    {
                        shellActionParamsOverride = guiActionRow.ACTION_PARAMS;
                    }
                }
                else
                {
                    shellActionParamsOverride = guiActionRow.ACTION_PARAMS;
                }

                Dictionary<String, String> guiParsedActionArgs = ShellActionFactory.parseActionParameters(shellActionParamsOverride);
                return (guiParsedActionArgs.ContainsKey("PullContextFromShell") && guiParsedActionArgs["PullContextFromShell"].ToLower() == "true");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Check the target action is belong to the shell action name
        /// </summary>
        /// <param name="GUIActionKey"></param>
        /// <param name="ShellActionName"></param>
        /// <returns></returns>
        private bool IsKeyBelongToAction(decimal GUIActionKey, string ShellActionName)
        {
            // Compares the row's SHELL_ACTION with the given name ignoring case. A missing row, or
            // any exception while reading the lookup, gives false rather than an error.
            try
            {
                GuiScreenDetail guiScreenDetail = new GuiScreenDetail();
                guiScreenDetail = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(guiScreenDetail.DataSetName);
                GuiScreenDetail.GUI_ACTIONRow guiActionRow = guiScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(GUIActionKey);

                if (guiActionRow != null)
                {
                    return ShellActionName.ToLower().Equals(guiActionRow.SHELL_ACTION.ToLower());
                }
            }
            catch (Exception)
            {

                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the Double Click mapping loaded from the user preferences
        /// </summary>
        /// <returns></returns>
        public List<DblClickWLMapping> getDblClickMappings()
        {
            // The trimmed preference is read as XML only when it starts with "<". Any other text,
            // including an empty string, yields an empty list, which makes DoAction report that no
            // action is configured. Malformed XML makes Deserialize throw to the caller. DTDs are
            // rejected and no external resources are resolved while reading.
            string dblClickSettings = UserPreferenceContainer.getInstance().DoubleClickAction.Trim();
            List<DblClickWLMapping> dblClickWLMappings = null;

            Boolean createNew = dblClickSettings.StartsWith("<");
            if (createNew)
            {
                using (StringReader strReader = new StringReader(dblClickSettings))
                using (XmlReader xmlReader = XmlReader.Create(strReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    dblClickWLMappings = (List<DblClickWLMapping>)xmlSerializer.Deserialize(xmlReader);
                    strReader.Close();
                }
            }
            else
            {
                dblClickWLMappings = new List<DblClickWLMapping>();
            }

            return dblClickWLMappings;
        }

        /// <summary>
        /// Returns the base worklist control if the RISform is base worklist form
        /// </summary>
        /// <param name="wForm"></param>
        /// <returns></returns>
        private BaseWorkListControl getBaseWorkListControl(RISForm wForm)
        {
            // Any form other than a BaseWorkListForm, including null, yields null, which makes
            // both DoAction overloads return without doing anything.
            if (wForm is BaseWorkListForm)
                return ((BaseWorkListForm)wForm).WorkListControl;
            else
                return null;
        }
    }
}
