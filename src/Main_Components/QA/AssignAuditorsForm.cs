/*
 * Shows a dialog where the user picks up to three auditors by person key and turns the picks into
 * a new AuditorAssignment. The constructor fills the search boxes from the current assignment and
 * ticks the slot checkboxes from its auditor count. It also captures each original slot's status
 * code and description and then applies the caller's locks. After that, the text and key events on
 * each search box redraw that slot's status label by matching the chosen key against the original
 * auditors. btnAssign_Click runs the checks in a fixed order: duplicates, missing keys, unchanged
 * assignment, blocked statuses and the discard warning. It then reorders slots 1 and 2 and closes
 * with OK, leaving the result in the public AuditorAssignment property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.QA.Assignment;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using log4net;
using Skybound.AutoComplete;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.LogHelper;
using LogWriter = Velneto.LandeTor.Lib.LogWriter;

namespace Velneto.LandeTor.UI.Main_Components.QA
{
    public partial class AssignAuditorsForm : RISForm
    {
        /// <summary>
        /// Shared static logger; the constructor only uses it for method-call logging when debug
        /// output is on.
        /// </summary>
        public static ILog mLoggerAssignAuditors = LogWriter.LogManager.GetCachedLogger("QualityAssurance.AssignAuditsAction");

        //Cached Logger variables to prevent method calls
        static readonly bool mbIsDebugEnabled = mLoggerAssignAuditors.IsDebugEnabled;

        /// <summary>
        /// Loop bound for SetupAuditorSearchPanelFunctionality over mAuditorSearchBoxes, so it must
        /// match the length of that three-element array.
        /// </summary>
        private const int MAX_AUDITORS = 3;

        /// <summary>
        /// Filled only by btnAssign_Click. The keys are written before the unchanged, status and
        /// discard checks run, so after one of those early returns they can already hold the
        /// requested values even though DialogResult was not set.
        /// </summary>
        public AuditorAssignment AuditorAssignment { get; private set; } = new AuditorAssignment();

        /// <summary>
        /// The assignment passed in. It is the baseline for the unchanged check, the status-label
        /// matching, the discard warning and the final slot reorder.
        /// </summary>
        private AuditorAssignment mCurrentAuditorAssignment;
        /// <summary>
        /// Loaded when the field is initialised, which happens before the constructor body runs;
        /// GetIndividualStatusDescription reads its QA_INDIVIDUAL_AUDIT_STATUS rows.
        /// </summary>
        private QAAuditConfig mdsQAConfig = (QAAuditConfig)RISDataStore.getInstance().getLookupTable("QAAuditConfig"); 

        /// <summary>
        /// Code/description pair for one original slot, captured once in the constructor and copied
        /// into whichever status label later holds that auditor's key.
        /// </summary>
        private struct AuditorStatus
        {
            public string Code;
            public string Description;
        }
        /// <summary>
        /// Indexed by the auditor's original slot, not by the search box that currently shows them.
        /// </summary>
        private AuditorStatus mCurAuditor1Status;
        private AuditorStatus mCurAuditor2Status;
        private AuditorStatus mCurAuditor3Status;

        /// <summary>
        /// Search boxes in slot order 1, 2, 3, so index i is slot i + 1.
        /// </summary>
        private TextBoxSearch[] mAuditorSearchBoxes;

        /// <summary>
        /// Caller-supplied codes. btnAssign_Click matches them against the status labels' Tag
        /// values, which follow whichever original auditor each box now holds.
        /// </summary>
        private List<string> mlstStatusCodesNotAllowedInAssignment;
        /// <summary>
        /// Caller-supplied codes. Unlike the list above, these are matched against the captured
        /// original codes and not against the labels.
        /// </summary>
        private List<string> mlstStatusCodesCausingWarningIfDiscarded;

        /// <summary>
        /// currentAuditorAssignment and both lists are read with no null check, in the debug
        /// logging and later in the constructor and btnAssign_Click.
        /// </summary>
        public AssignAuditorsForm(AuditorAssignment currentAuditorAssignment,
            string auditor1StatusCode, string auditor2StatusCode, string auditor3StatusCode,
            List<string> lstStatusCodesNotAllowedInAssignment, List<string> lstStatusCodesCausingWarningIfDiscarded,
            bool bLockAuditor1, bool bLockAuditor2, bool bLockAuditor3)
        {
            // The argument list is only built when debug logging is on, so the join and ToString
            // calls cost nothing otherwise.
            if (mbIsDebugEnabled)
            {
                Arguments args = new Arguments();
                args.Add(nameof(currentAuditorAssignment), currentAuditorAssignment.ToString());
                args.Add(nameof(auditor1StatusCode), auditor1StatusCode);
                args.Add(nameof(auditor2StatusCode), auditor2StatusCode);
                args.Add(nameof(auditor3StatusCode), auditor3StatusCode);
                args.Add(nameof(lstStatusCodesNotAllowedInAssignment), string.Join(",", lstStatusCodesNotAllowedInAssignment));
                args.Add(nameof(lstStatusCodesCausingWarningIfDiscarded), string.Join(",", lstStatusCodesCausingWarningIfDiscarded));
                args.Add(nameof(bLockAuditor1), bLockAuditor1.ToString());
                args.Add(nameof(bLockAuditor2), bLockAuditor2.ToString());
                args.Add(nameof(bLockAuditor3), bLockAuditor3.ToString());    
                
                mLoggerAssignAuditors.LogMethodCall(args);
            }

            // Must run first: the search boxes, checkboxes and labels used below are created here.
            this.InitializeComponent();
            this.mCurrentAuditorAssignment = currentAuditorAssignment;

            // setup search panels
            this.mAuditorSearchBoxes = new TextBoxSearch[] { this.txtAuditor1Search, this.txtAuditor2Search, this.txtAuditor3Search };

            // Relies on mAuditorSearchBoxes already being filled on the previous line.
            this.SetupAuditorSearchPanelFunctionality();

            //Prefill auditor PersonKeys
            if (currentAuditorAssignment.Auditor1PersonKey.HasValue)
            {
                // Each slot is prefilled only when the current assignment has a key for it;
                // otherwise the box stays empty.
                this.txtAuditor1Search.SelectedKeyResolved = currentAuditorAssignment.Auditor1PersonKey;
            }
            if (currentAuditorAssignment.Auditor2PersonKey.HasValue)
            {
                this.txtAuditor2Search.SelectedKeyResolved = currentAuditorAssignment.Auditor2PersonKey;
            }
            if (currentAuditorAssignment.Auditor3PersonKey.HasValue)
            {
                this.txtAuditor3Search.SelectedKeyResolved = currentAuditorAssignment.Auditor3PersonKey;
            }

            // Decides which checkboxes start ticked; None falls back to the configured default
            // count.
            QAAuditorCountType auditorCountAssigned = currentAuditorAssignment.AuditorCount;

            // Set default amount of auditors to show the first time the form is loaded.
            if (auditorCountAssigned == QAAuditorCountType.None)
            {
                // When an audit exam is selected, we can't use the "Populated" info so we'll get the number from the config file.
                auditorCountAssigned = GUIConfiguration.getInstance().QADefaultAuditorCount.NumberToAuditorCountType();
            }
            // Set Auditors enabled based on the number of Auditors already assigned to the audit.
            switch (auditorCountAssigned)
            {
                // Setting Checked raises CheckedChanged, which enables the matching search box;
                // slot 2's box starts disabled in the designer.
                case QAAuditorCountType.One:
                    this.cbAuditor1Enabled.Checked = true;
                    break;

                case QAAuditorCountType.Two:
                    this.cbAuditor1Enabled.Checked = true;
                    this.cbAuditor2Enabled.Checked = true;
                    break;
                //Any other count ticks both slots.
                default:
                    this.cbAuditor1Enabled.Checked = true;
                    this.cbAuditor2Enabled.Checked = true;
                    break;
            }


            // The chained assignment stores the code in both the field and the label's Tag. An
            // empty code skips the lookup and gives an empty description; any other code goes
            // through GetIndividualStatusDescription, which may throw QAAssignmentException.
            this.lblAuditor1Status.Tag = this.mCurAuditor1Status.Code = auditor1StatusCode;
            this.lblAuditor1Status.Text = (this.mCurAuditor1Status.Description = (auditor1StatusCode != "")? GetIndividualStatusDescription(auditor1StatusCode) : "");
            this.lblAuditor2Status.Tag = this.mCurAuditor2Status.Code = auditor2StatusCode;
            this.lblAuditor2Status.Text = (this.mCurAuditor2Status.Description = (auditor2StatusCode != "") ? GetIndividualStatusDescription(auditor2StatusCode) : "");
            this.lblAuditor3Status.Tag = this.mCurAuditor3Status.Code = auditor3StatusCode;
            this.lblAuditor3Status.Text = (this.mCurAuditor3Status.Description = (auditor3StatusCode != "") ? GetIndividualStatusDescription(auditor3StatusCode) : "");

            // Kept by reference; the form never changes the lists.
            this.mlstStatusCodesNotAllowedInAssignment = lstStatusCodesNotAllowedInAssignment;
            this.mlstStatusCodesCausingWarningIfDiscarded = lstStatusCodesCausingWarningIfDiscarded;

            // Runs last so a lock overrides the enabled state that the checkbox ticks above just
            // set on slots 1 and 2.
            this.LockChangesToAssignedAuditors(bLockAuditor1, bLockAuditor2, bLockAuditor3);
        }

        private void SetupAuditorSearchPanelFunctionality()
        {
            if (this.components == null)
            {
                this.components = new System.ComponentModel.Container();
            }

            for (int i = 0; i < MAX_AUDITORS; i++)
            {
                TextBoxSearch auditorSearchBox = this.mAuditorSearchBoxes[i];

                // Every slot uses the same search panel, named in the GUI configuration.
                auditorSearchBox.SearchPanel = GUIConfiguration.getInstance().QATechnologistSearchPanelName;
                auditorSearchBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
                auditorSearchBox.SpecialKeyHandling = "PERSON_KEY";
            }
        }

        private void LockChangesToAssignedAuditors(bool bLockAuditor1, bool bLockAuditor2, bool bLockAuditor3)
        {
            // A locked slot disables both its checkbox and its search box, so the user can change
            // neither whether it is used nor who is in it.
            if (bLockAuditor1)
            {
                this.cbAuditor1Enabled.Enabled = false;
                this.txtAuditor1Search.Enabled = false;
            }
            if (bLockAuditor2)
            {
                this.cbAuditor2Enabled.Enabled = false;
                this.txtAuditor2Search.Enabled = false;
            }
            // Slot 3 has no checkbox; btnAssign_Click treats it as in use when its search box
            // holds a key or text. It is set both ways here, while slots 1 and 2 are only ever
            // disabled.
            this.txtAuditor3Search.Enabled = !bLockAuditor3;
        }

        /// <summary>
        /// Looks up the description for one individual audit status code in the lookup table.
        /// SingleOrDefault returns null when no row matches and throws only when more than one
        /// does, so only duplicate codes reach the catch.
        /// </summary>
        private string GetIndividualStatusDescription(string sIndividualStatusCode)
        {
            string sIndividualStatusDescription;

            try
            {
                sIndividualStatusDescription = (from curIndAuditStatusRow in this.mdsQAConfig.QA_INDIVIDUAL_AUDIT_STATUS.Cast<QAAuditConfig.QA_INDIVIDUAL_AUDIT_STATUSRow>()
                                                where curIndAuditStatusRow.CODE == sIndividualStatusCode
                                                select curIndAuditStatusRow.DESCRIPTION).SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                // The template is translated before the table name and code are put into it, so
                // the translated text must keep both placeholders.
                string errorMessage = String.Format(GUIIntercept.ApplyTranslation("Could not find a single row in lookup table {0} for individual QA audit status code {1}."), this.mdsQAConfig.QA_INDIVIDUAL_AUDIT_STATUS.TableName, sIndividualStatusCode);
                if (mLoggerAssignAuditors.IsErrorEnabled) mLoggerAssignAuditors.Error(errorMessage);
                throw new QAAssignmentException(errorMessage);
            }

            return sIndividualStatusDescription;
        }

        /// <summary>
        /// Each failed check shows a message and returns without setting DialogResult, so the
        /// dialog stays open for correction. The checks run in order, and only the first failure is
        /// reported.
        /// </summary>
        private void btnAssign_Click(object sender, EventArgs e)
        {
            // Each pair of slots is compared only when both slots are in use and both hold a key.
            // Slots 1 and 2 count as in use when their checkbox is ticked. Slot 3 has no checkbox,
            // so it counts when its search box holds a key or text. Casting both sides to decimal? compares
            // the key values.
            if (cbAuditor1Enabled.Checked && cbAuditor2Enabled.Checked
                && this.txtAuditor1Search.SelectedKeyResolved != null && this.txtAuditor2Search.SelectedKeyResolved != null
                && (decimal?)this.txtAuditor1Search.SelectedKeyResolved == (decimal?)this.txtAuditor2Search.SelectedKeyResolved
                ||
                cbAuditor2Enabled.Checked && this.IsAuditor3InUse()
                && this.txtAuditor2Search.SelectedKeyResolved != null && this.txtAuditor3Search.SelectedKeyResolved != null
                && (decimal?)this.txtAuditor2Search.SelectedKeyResolved == (decimal?)this.txtAuditor3Search.SelectedKeyResolved
                ||
                this.IsAuditor3InUse() && cbAuditor1Enabled.Checked
                && this.txtAuditor3Search.SelectedKeyResolved != null && this.txtAuditor1Search.SelectedKeyResolved != null
                && (decimal?)this.txtAuditor3Search.SelectedKeyResolved == (decimal?)this.txtAuditor1Search.SelectedKeyResolved)
            {
                // Raised for any pair of in-use slots holding equal keys, e.g. slot 1 and slot 3
                // both set to key 42 while slot 2 is unticked.
                MessageBoxCS.Show(
                    "Same auditor selected more than once. Select different auditors.",
                    useCsMessage: true);
                return;
            }

            // Auditor 1
            if (cbAuditor1Enabled.Checked && this.txtAuditor1Search.SelectedKeyResolved == null)
            {
                // A ticked slot needs a resolved key, not just text; typing a name without
                // choosing a match leaves SelectedKeyResolved null.
                MessageBoxCS.Show(
                    String.Format(GUIIntercept.ApplyTranslation("Auditor {0} not set."), 1),
                    useCsMessage: false);
                return;
            }

            // Auditor 2
            if (cbAuditor2Enabled.Checked && this.txtAuditor2Search.SelectedKeyResolved == null)
            {
                MessageBoxCS.Show(
                    String.Format(GUIIntercept.ApplyTranslation("Auditor {0} not set."), 2),
                    useCsMessage: false);
                return;
            }

            // Auditor 3
            if (this.IsAuditor3InUse() && this.txtAuditor3Search.SelectedKeyResolved == null)
            {
                // Slot 3 can fail here when text was typed but no key was resolved, because
                // IsAuditor3InUse counts text alone.
                MessageBoxCS.Show(
                    String.Format(GUIIntercept.ApplyTranslation("Auditor {0} not set."), 3),
                    useCsMessage: false);
                return;
            }

            #region Actually set Auditors

            // The click handlers keep at least one checkbox ticked, so an unticked slot 1 means
            // slot 2 is ticked and already has a key. That key moves to position 1, and slot 3 is
            // dropped even if its box holds a value.
            if (!cbAuditor1Enabled.Checked)
            {
                this.AuditorAssignment.Auditor1PersonKey = (decimal)this.txtAuditor2Search.SelectedKeyResolved;
                this.AuditorAssignment.Auditor2PersonKey = null;
                this.AuditorAssignment.Auditor3PersonKey = null;
            }
            else
            {
                // Slot 1 is ticked here, and the checks above guarantee it has a key, so the
                // non-nullable cast succeeds. Slots 2 and 3 are null when not in use.
                this.AuditorAssignment.Auditor1PersonKey = (decimal)this.txtAuditor1Search.SelectedKeyResolved;
                this.AuditorAssignment.Auditor2PersonKey = cbAuditor2Enabled.Checked ? (decimal?)this.txtAuditor2Search.SelectedKeyResolved : null;
                this.AuditorAssignment.Auditor3PersonKey = this.IsAuditor3InUse() ? (decimal?)this.txtAuditor3Search.SelectedKeyResolved : null;
            }

            #endregion

            // Returning here leaves the dialog open so the user can change the selection or
            // cancel.
            if (this.AuditorAssignment.AreAuditorsTheSame(this.mCurrentAuditorAssignment, false))
            {
                MessageBoxCS.Show(
                    "Requested auditor assignment does not change assigned auditors.",
                    useCsMessage: true);
                return;
            }

            #region Validate against status codes that aren't valid for assigning changes

            // Only the first in-use slot whose label Tag is in the blocked list is reported, and
            // the message uses that label's description text.
            string tagStatusNameOfAssignmentDenial = null;
            if (cbAuditor1Enabled.Checked && this.mlstStatusCodesNotAllowedInAssignment.Contains(this.lblAuditor1Status.Tag))
            {
                tagStatusNameOfAssignmentDenial = this.lblAuditor1Status.Text;
            }
            else if (cbAuditor2Enabled.Checked && this.mlstStatusCodesNotAllowedInAssignment.Contains(this.lblAuditor2Status.Tag))
            {
                tagStatusNameOfAssignmentDenial = this.lblAuditor2Status.Text;
            }
            else if (this.IsAuditor3InUse() && this.mlstStatusCodesNotAllowedInAssignment.Contains(this.lblAuditor3Status.Tag))
            {
                tagStatusNameOfAssignmentDenial = this.lblAuditor3Status.Text;
            }

            if (tagStatusNameOfAssignmentDenial != null)
            {
                MessageBoxCS.Show(
                    String.Format(GUIIntercept.ApplyTranslation("Audits with '{0}' status must be reassigned."), tagStatusNameOfAssignmentDenial),
                    useCsMessage: false);
                return;
            }

            #endregion

            #region Validate against status codes that result in a discarded audit

            // Warns when an original auditor whose captured status is in the warning list is
            // missing from the new assignment. It reads that original slot's key with .Value, so a
            // slot whose code is in the list is expected to have had a key.
            if ((this.mlstStatusCodesCausingWarningIfDiscarded.Contains(this.mCurAuditor1Status.Code) && !this.AuditorAssignment.IsAuditorAssigned(this.mCurrentAuditorAssignment.Auditor1PersonKey.Value)) ||
                (this.mlstStatusCodesCausingWarningIfDiscarded.Contains(this.mCurAuditor2Status.Code) && !this.AuditorAssignment.IsAuditorAssigned(this.mCurrentAuditorAssignment.Auditor2PersonKey.Value)) ||
                (this.mlstStatusCodesCausingWarningIfDiscarded.Contains(this.mCurAuditor3Status.Code) && !this.AuditorAssignment.IsAuditorAssigned(this.mCurrentAuditorAssignment.Auditor3PersonKey.Value)))
            {
                DialogResult confirmUserAnswer = MessageBoxCS.Show(
                    "This will discard a partially completed audit. Do you wish to continue?",
                    "Vue RIS",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    useCsMessage: true);

                // Answering No keeps the dialog open and leaves the requested keys in
                // AuditorAssignment.
                if (confirmUserAnswer == DialogResult.No)
                {
                    return;
                }
            }

            #endregion

            // For the case where the user is only assigning a single Auditor, we want to make sure the first Auditor is the one assigned.
            if ((this.AuditorAssignment.Auditor2PersonKey != null)
                && ((this.AuditorAssignment.Auditor1PersonKey == this.mCurrentAuditorAssignment.Auditor2PersonKey)
                    || ((this.AuditorAssignment.Auditor2PersonKey == this.mCurrentAuditorAssignment.Auditor1PersonKey))))
            {
                // Example: original {A, B}, requested {C, A}. The new slot 2 (A) equals the
                // original slot 1, so the swap gives {A, C} and keeps A in first position.
                Swap(ref this.AuditorAssignment.Auditor1PersonKey, ref this.AuditorAssignment.Auditor2PersonKey);
            }

            // Setting DialogResult on a modal form closes it, and the caller sees OK.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Slot 3 has no checkbox, so any resolved key or any typed text puts it in use; clearing
        /// the box is the only way to drop it.
        /// </summary>
        private bool IsAuditor3InUse()
        {
            return this.txtAuditor3Search.SelectedKeyResolved != null || !String.IsNullOrEmpty(this.txtAuditor3Search.Text);
        }

        /// <summary>
        /// Exchanges the two values through the references; used on the assignment's slot 1 and
        /// slot 2 keys.
        /// </summary>
        private static void Swap<T>(ref T first, ref T second)
        {
            T temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// btnCancel also has DialogResult.Cancel in the designer and is the form's CancelButton,
        /// so Escape has the same effect.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// AutoCheck is off in the designer, so clicks toggle nothing on their own. This handler
        /// toggles slot 1 only while slot 2 is ticked, so the last ticked box cannot be cleared:
        /// with only slot 1 ticked, clicking it does nothing.
        /// </summary>
        private void cbAuditor1Enabled_Click(object sender, EventArgs e)
        {
            if (cbAuditor2Enabled.Checked)
            {
                cbAuditor1Enabled.Checked = !cbAuditor1Enabled.Checked;
            }
        }

        /// <summary>
        /// Mirror of the slot 1 rule: slot 2 toggles only while slot 1 is ticked.
        /// </summary>
        private void cbAuditor2Enabled_Click(object sender, EventArgs e)
        {
            if (cbAuditor1Enabled.Checked)
            {
                cbAuditor2Enabled.Checked = !cbAuditor2Enabled.Checked;
            }
        }

        /// <summary>
        /// Also fires when the constructor sets Checked, which enables the box during setup;
        /// LockChangesToAssignedAuditors runs afterwards and can disable it again.
        /// </summary>
        private void cbAuditor1Enabled_CheckedChanged(object sender, EventArgs e)
        {
            this.txtAuditor1Search.Enabled = cbAuditor1Enabled.Checked;
        }

        private void cbAuditor2Enabled_CheckedChanged(object sender, EventArgs e)
        {
            this.txtAuditor2Search.Enabled = cbAuditor2Enabled.Checked;
        }

        /// <summary>
        /// Both TextChanged and SelectedKeyChanged refresh the label, so it follows typing as well
        /// as a match being chosen.
        /// </summary>
        private void txtAuditor1Search_TextChanged(object sender, EventArgs e)
        {
            this.UpdateStatusLabel((decimal?)this.txtAuditor1Search.SelectedKeyResolved, this.lblAuditor1Status);
        }
        private void txtAuditor2Search_TextChanged(object sender, EventArgs e)
        {
            this.UpdateStatusLabel((decimal?)this.txtAuditor2Search.SelectedKeyResolved, this.lblAuditor2Status);
        }
        private void txtAuditor3Search_TextChanged(object sender, EventArgs e)
        {
            this.UpdateStatusLabel((decimal?)this.txtAuditor3Search.SelectedKeyResolved, this.lblAuditor3Status);
        }

        private void txtAuditor1Search_SelectedKeyChanged(object sender, EventArgs e)
        {
            this.UpdateStatusLabel((decimal?)this.txtAuditor1Search.SelectedKeyResolved, this.lblAuditor1Status);
        }
        private void txtAuditor2Search_SelectedKeyChanged(object sender, EventArgs e)
        {
            this.UpdateStatusLabel((decimal?)this.txtAuditor2Search.SelectedKeyResolved, this.lblAuditor2Status);
        }
        private void txtAuditor3Search_SelectedKeyChanged(object sender, EventArgs e)
        {
            this.UpdateStatusLabel((decimal?)this.txtAuditor3Search.SelectedKeyResolved, this.lblAuditor3Status);
        }

        /// <summary>
        /// Clears and hides the label, then checks the key against original slots 1, 2 and 3 in
        /// that order. On the first match it shows that auditor's captured status and puts the code
        /// in Tag. Example: if original auditor 2 (key 42) is moved into box 1, label 1 shows
        /// auditor 2's status, and the blocked-status check then reads that code from label 1.
        /// </summary>
        private void UpdateStatusLabel(decimal? dAuditorPersonKey, Label lblStatusToUpdate)
        {
            lblStatusToUpdate.Text = "";
            lblStatusToUpdate.Tag = "";
            lblStatusToUpdate.Visible = false;
            
            if (dAuditorPersonKey != null)
            {
                if (dAuditorPersonKey == this.mCurrentAuditorAssignment.Auditor1PersonKey)
                {
                    lblStatusToUpdate.Text = this.mCurAuditor1Status.Description;
                    lblStatusToUpdate.Tag = this.mCurAuditor1Status.Code;
                    lblStatusToUpdate.Visible = true;
                }
                else if (dAuditorPersonKey == this.mCurrentAuditorAssignment.Auditor2PersonKey)
                {
                    lblStatusToUpdate.Text = this.mCurAuditor2Status.Description;
                    lblStatusToUpdate.Tag = this.mCurAuditor2Status.Code;
                    lblStatusToUpdate.Visible = true;
                }
                else if (dAuditorPersonKey == this.mCurrentAuditorAssignment.Auditor3PersonKey)
                {
                    lblStatusToUpdate.Text = this.mCurAuditor3Status.Description;
                    lblStatusToUpdate.Tag = this.mCurAuditor3Status.Code;
                    lblStatusToUpdate.Visible = true;
                }
            }
        }

        /// <summary>
        /// Registration happens on Load, after the constructor has built and locked the controls.
        /// </summary>
        private void AssignAuditorsForm_Load(object sender, EventArgs e)
        {
            AuthorizationManager.Register(this);
        }
    }
}
