/*
 * Runs the link manager window, where the user links or unlinks worklist studies of one patient
 * with a chosen current study. OpenLinkForm takes the active tab page into frmActive, picks CAF or
 * Independent mode from its type, loads the patient's candidates into dsLinkCandidates, builds a
 * GroupContextSelector around the current study, drops invalid candidates and shows LinkForm. Each
 * grid check click re-fetches the candidates, adds a context to that selector or removes one, and
 * rebuilds the list through RefreshCandidatesList, which uses dtCandidatesHelper to decide whether
 * a row that is no longer valid is disabled or deleted. Save walks the form's checked values,
 * calls LinkValidationHelper to link or unlink each study, closes the form and raises
 * AfterLinkStudiesEvent. A context switch, a role group change or the host form closing all go
 * through CloseLinkForm, which closes the window without saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.ValidationRulesHandle;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.LinkStudies
{
    /// <summary>
    /// A single shared instance holds the state of one link manager at a time: the form, its host
    /// tab page, the current context, the group selector and the candidate data all sit in fields
    /// that are overwritten each time the form is opened.
    /// </summary>
    public class LinkController
    {
        #region Members

        /// <summary>
        /// Lock object used only by getInstance to guard creation of the single instance.
        /// </summary>
        private static object objSaftyLockCtor = new object();
        /// <summary>
        /// Lock object used by LinkController_PostContextChanged around the second liveness check
        /// of the form and the decision to close it.
        /// </summary>
        private static object objSaftyLockContext = new object();
        /// <summary>
        /// The one instance handed out by getInstance; it is created on the first call and kept for
        /// the rest of the process.
        /// </summary>
        private static LinkController lcInstance = null;
        /// <summary>
        /// Candidate studies of the current patient, stored in the SITE_WORKLIST table of this
        /// container. It is replaced by a fresh service call on open, on every grid check and in
        /// RefreshAll, and each fresh copy gets a DISABLED column added before the grid reads it.
        /// </summary>
        private GridDataContainer dsLinkCandidates = null;
        /// <summary>
        /// Copy of the candidate table taken right after the first validation pass in OpenLinkForm,
        /// keyed on SITE_WORKLIST_KEY. RefreshCandidatesList adds rows to it as they become valid,
        /// and uses it to choose between disabling an invalid row that is present here and deleting
        /// one that is not.
        /// </summary>
        private DataTable dtCandidatesHelper = new DataTable();
        private LinkForm frmLinkForm;
        /// <summary>
        /// Tab page that was active when the form opened; static, so it is shared by every use of
        /// the class. It decides the mode, it is the grid source for the flag cells in
        /// CreateContextFromRow, and its FormClosing and OnContextChanged events are subscribed
        /// while the form is open.
        /// </summary>
        private static RISForm frmActive;
        /// <summary>
        /// Context of the study the links are made to, as passed to OpenLinkForm; its PatientPK
        /// drives every candidate fetch and its DSC holds the LINKED_REPORT rows read on show and
        /// on save.
        /// </summary>
        private RISContext rctCurrentContext = null;
        /// <summary>
        /// Group selector built from the current study's row; AddContext and RemoveContext track
        /// which studies are checked, and its Count and PrimaryStudy feed the validation and
        /// disabling rules.
        /// </summary>
        private GroupContextSelector gcsCurrentContext = null;
        /// <summary>
        /// Chosen in OpenLinkForm from the type of frmActive and read by save, lock handling, close
        /// and the disable rule for the current study.
        /// </summary>
        private FormMode fmMode;
        /// <summary>
        /// Set when the user unchecks the current study itself to take it out of its group. While
        /// set, every other row is disabled and Save calls UnlinkCurrentFromGroup; checking the
        /// current study again or closing the form clears it.
        /// </summary>
        private bool bUnlinkCurrentFromGroup = false;
        /// <summary>
        /// Re-entry guard for CloseLinkForm, held true from the message box until the form is
        /// closed.
        /// </summary>
        private bool bIsFormClosing = false;
        /// <summary>
        /// Name of the candidate table inside dsLinkCandidates and of the grid band that
        /// CreateContextFromRow searches for flag cells.
        /// </summary>
        private const string SITE_WL_TABLE_NAME = "SITE_WORKLIST";

        /// <summary>
        /// CAF is chosen when the active tab page is a ContextAwareForm, Independent for any other
        /// tab page.
        /// </summary>
        public enum FormMode
        {
            CAF = 1,
            Independent = 2
        }

        #endregion
        #region Properties

        /// <summary>
        /// Raised by LinkFormClosed at the end of frmLinkForm_FormClosed, after the controller has
        /// cleared its own state, with the form's original event arguments.
        /// </summary>
        public event FormClosedEventHandler FormClosed;
        public LinkForm LinkForm { get { return frmLinkForm; } }
        public FormMode LinkFormMode { get { return fmMode; } }

        #endregion
        #region Constructor

        /// <summary>
        /// Private so that getInstance is the only way to obtain the controller.
        /// </summary>
        private LinkController() { }

        #endregion
        #region Public Static Methods

        /// <summary>
        /// The outer null check lets later calls skip the lock; the inner one stops two threads
        /// that both passed the outer check from each creating an instance.
        /// </summary>
        public static LinkController getInstance()
        {
            if (lcInstance == null)
            {
                lock (objSaftyLockCtor)
                {
                    if (lcInstance == null)
                    {
                        lcInstance = new LinkController();
                    }
                }
            }
            
            return lcInstance;
        }

        #endregion
        #region Protected Virtual Methods

        /// <summary>
        /// Copies nothing and raises FormClosed only when at least one handler is attached, so a
        /// close with no listeners is just logged.
        /// </summary>
        protected virtual void LinkFormClosed(FormClosedEventArgs e)
        {
            Logger.Log(125515, "FormClosed raised");
            if (FormClosed != null)
                FormClosed(this, e);
        }

        #endregion
        #region Events

        /// <summary>
        /// Carries the contexts that were linked successfully during one Save; unlinked studies are
        /// not part of the list.
        /// </summary>
        public delegate void AfterLinkStudiesEventHandler(object sender, List<RISContext> risContext);
        public event AfterLinkStudiesEventHandler AfterLinkStudiesEvent;

        #endregion
        #region Event Handlers

        /// <summary>
        /// LinkedColumnValues pairs each SITE_WORKLIST_KEY, as a string, with its checked state.
        /// For each key found in the candidate table, a study whose PPS already has a LINKED_REPORT
        /// row is treated as linked, so only an unchecked value acts on it, by unlinking. Any other
        /// study is acted on only when checked, by linking. The first failure shows a message and
        /// returns with the form still open; pairs handled before it in this loop are not rolled
        /// back here.
        /// </summary>
        private void frmLinkForm_SaveClicked(object sender, EventArgs e)
        {
            Logger.Log(125515, "frmLinkForm_SaveClicked started");

            string sValidationResult = string.Empty;
            List<RISContext> linkedStudies = new List<RISContext>();

            foreach (KeyValuePair<string, bool> studyPair in frmLinkForm.LinkedColumnValues)
            {
                // The key is put into the filter text unquoted, so it has to be numeric; a key
                // with no matching row is skipped without any message.
                DataRow[] drNeeded = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Select("SITE_WORKLIST_KEY = " + studyPair.Key, "", DataViewRowState.CurrentRows);

                if (drNeeded.Length > 0)
                {
                    // Only the first match is used, since SITE_WORKLIST_KEY is the table's row key
                    // in this form.
                    DataRow drSelected = drNeeded[0];
                    // A match means the study's PPS already appears among the current study's
                    // linked reports, which is what separates the unlink branch from the link
                    // branch below.
                    Datastore.WebReference.PPSDetail.LINKED_REPORTRow[] linkedReports 
                        = (Datastore.WebReference.PPSDetail.LINKED_REPORTRow[]) rctCurrentContext.DSC.ppsDetail.LINKED_REPORT.Select("PPS_KEY = " + drSelected["PPS_KEY"]);
                    // The context is built before the branches because both Unlink and Link need
                    // it.
                    RISContext rcContext = CreateContextFromRow(drSelected);

                    //In case we have a linked-report (which has a unique way to unlik) or we need to unlink current studies from the existing group
                    //we skipp validation of unlink regular way because we won't get any row back from the master-detail relation (we need to know what to unlink -
                    //it could be more than one study)

                    if (linkedReports.Length > 0)
                    {
                        if (!studyPair.Value) 
                        {
                            // The current study's own pair acts only when the user has removed it
                            // from the group; then the whole current study leaves its group
                            // through UnlinkCurrentFromGroup instead of a per-study unlink.
                            if (studyPair.Key.Equals(gcsCurrentContext.PrimaryStudy.SiteWorklistKey.ToString()) && bUnlinkCurrentFromGroup)
                            {
                                Logger.Log(125515, "frmLinkForm_SaveClicked, Unlinking current study from the group");

                                if (!LinkValidationHelper.UnlinkCurrentFromGroup(rctCurrentContext, out sValidationResult))
                                {
                                    Logger.Log(125516, sValidationResult);

                                    MessageBoxCS.Show(sValidationResult, "Error Unlinking", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                                    // Returning here skips the mode handling, the close and the
                                    // event, leaving the user on the form to correct the choice.
                                    return;
                                }
                            }
                            else if (!studyPair.Key.Equals(gcsCurrentContext.PrimaryStudy.SiteWorklistKey.ToString()))
                            {
                                // Another study that is now unchecked is detached from the current
                                // one.
                                Logger.Log(125515, "frmLinkForm_SaveClicked, Unlinking study");

                                if (!LinkValidationHelper.Unlink(rctCurrentContext, rcContext, out sValidationResult))
                                {
                                    Logger.Log(125516, sValidationResult);

                                    MessageBoxCS.Show(sValidationResult, "Error Unlinking", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The parse only checks that the key is numeric; the parsed value is not
                        // used afterwards.
                        decimal linkedID = -1;

                        // Three conditions: the row is checked, the key is numeric, and it is not
                        // the current study, which is the link target rather than a candidate.
                        if(studyPair.Value && decimal.TryParse(studyPair.Key, out linkedID) 
                            && !studyPair.Key.Equals(gcsCurrentContext.PrimaryStudy.SiteWorklistKey.ToString()))
                        {
                            Logger.Log(125515, "frmLinkForm_SaveClicked, Linking study");

                            // A successful link adds the context to linkedStudies; a failed one
                            // stops the whole save with the form still open.
                            if (!LinkValidationHelper.Link(rctCurrentContext, rcContext, out sValidationResult))
                            {
                                Logger.Log(125516, sValidationResult);

                                MessageBoxCS.Show(sValidationResult, "Error Linking", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
                                return;
                            }
                            else
                            {
                                // Only studies linked during this save are collected, so a save
                                // that only unlinks raises no event.
                                linkedStudies.Add(rcContext);
                            }
                        }
                    }
                }
            }

            //This is probably not relevant case in RIS
            if (fmMode == FormMode.Independent)
            {
                // In Independent mode no host form saves the study, so the changes held in DSC are
                // pushed here with studyUpdated. HandleValidationRulesInvokation receives two
                // actions that differ only in the ValidationRulesOverrideType set on DSC before
                // the same studyUpdated call.
                try
                {
                    ValidationRulesHandler vrhSendToTransactionsFolder = new ValidationRulesHandler();

                    Logger.Log(125515, "frmLinkForm_SaveClicked, Independent mode - calling pps updated");

                    vrhSendToTransactionsFolder.HandleValidationRulesInvokation(
                        new Action(() =>
                            {
                                rctCurrentContext.DSC.ValidationRulesOverrideType = RulesValidationOverride.Override;
                                RISDataStore.getInstance().studyUpdated(rctCurrentContext.DSC);
                            }),
                        new Action( () =>
                            {
                                rctCurrentContext.DSC.ValidationRulesOverrideType = RulesValidationOverride.NoRules;
                                RISDataStore.getInstance().studyUpdated(rctCurrentContext.DSC);
                            }));
                }
                catch(Exception ex)
                {
                    Logger.Log(125516, ex);
                    MessageBoxCS.ShowException(ex);
                    
                    return;
                }
            }

            // Closing runs frmLinkForm_FormClosed, which clears the form reference, removes the
            // shell and host subscriptions and raises FormClosed, all before AfterLinkStudiesEvent
            // fires.
            if (frmLinkForm != null)
            {
                frmLinkForm.Close();
            }

            // The event fires only with a non-empty list; any exception from a subscriber is
            // caught here so the save still ends normally.
            try 
            {
                if (AfterLinkStudiesEvent != null && linkedStudies.Count > 0) 
                {
                    AfterLinkStudiesEvent(this, linkedStudies);
                }
            }
            catch (Exception) { }

            Logger.Log(125515, "frmLinkForm_SaveClicked ended");
        }

        /// <summary>
        /// The cell value is the state before the click: false means the user is trying to link the
        /// row, true means trying to unlink it. The candidate list is re-fetched first, and every
        /// branch that changes the group ends by resetting DataSource and then re-applying linked
        /// marks, disabled rows and the current study marker, in that order.
        /// </summary>
        void frmLinkForm_GridCellChecked(object sender, ClickCellEventArgs e)
        {
            Logger.Log(125515, "frmLinkForm_GridCellChecked started");

            // The key is read from the grid cell before the data is replaced, so it still refers
            // to the row that was clicked.
            decimal dSiteWLKey = Convert.ToDecimal(e.Cell.Row.Cells["SITE_WORKLIST_KEY"].Value);
            RISExtendedContext rcContext;
            string sValidationResult = string.Empty;
            
            //We are refreshing the PI to avoid scenario the user decide to split or link studies inside the current group after the link manager was opened
            dsLinkCandidates = RISDataStore.getInstance().GetLinkCandidates(rctCurrentContext.PatientPK);

            //Adding a disabled column to be used to disable the current study
            dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Columns.Add(new DataColumn("DISABLED", typeof(bool)));

            // Every row of the fresh data gets a DISABLED value: while the current study is being
            // removed from its group, all rows except the current study are disabled; otherwise
            // all rows are enabled.
            foreach (DataRow dr in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
            {
                if (bUnlinkCurrentFromGroup && !dr["SITE_WORKLIST_KEY"].Equals(gcsCurrentContext.PrimaryStudy.SiteWorklistKey))
                {
                    dr["DISABLED"] = true;
                }
                else
                {
                    dr["DISABLED"] = false;
                }
            }

            // The clicked row is looked up again in the fresh data; if it is no longer returned
            // for this patient, the else branch at the end reports it and nothing changes.
            DataRow[] drNeeded = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Select("SITE_WORKLIST_KEY = " + dSiteWLKey, "", DataViewRowState.CurrentRows);
        
            if (drNeeded.Length > 0)
            {
                rcContext = CreateContextFromRow(drNeeded[0]);

                if (!(bool)e.Cell.Value)    //The cell is currently unchecked, we'll try to link to candidate
                {
                    Logger.Log(125515, "frmLinkForm_GridCellChecked cell is currently unchecked");

                    try
                    {
                        // Clicking the unchecked current study undoes an earlier removal from the
                        // group: all rows are enabled, the current study is checked again and the
                        // flag is cleared. When the flag is not set this branch does nothing.
                        if (gcsCurrentContext.PrimaryStudy.SiteWorklistKey == rcContext.SiteWorklistKey)
                        {
                            if (bUnlinkCurrentFromGroup)
                            {
                                foreach (DataRow dr in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
                                {
                                    dr["DISABLED"] = false;
                                }

                                frmLinkForm.CheckUncheckLink(true, gcsCurrentContext.PrimaryStudy.SiteWorklistKey.ToString());
                                bUnlinkCurrentFromGroup = false;
                                // DataSource is reset before the marks are re-applied, since the
                                // re-applied marks belong to the newly bound rows.
                                frmLinkForm.DataSource = RefreshCandidatesList();
                                frmLinkForm.CheckLinkedToCurrent("LINKED_ID");
                                frmLinkForm.DisableEnableRows("DISABLED");
                                frmLinkForm.MarkCurrentStudy();
                            }
                        }
                        else
                        {
                            Logger.Log(125515, "frmLinkForm_GridCellChecked trying to lock candidate");

                            // The candidate is locked together with the current study before
                            // anything is added to the group.
                            LockResult lockCandidate = RISDataStore.getInstance().JoinLock(dSiteWLKey, rctCurrentContext.SiteWorklistKey,
                                -1, LockRowsType.DEPENDENT);

                            // The link goes ahead when the lock was obtained now or is already
                            // held by the same user, for example from an earlier click on the same
                            // candidate.
                            if (lockCandidate.WasLockObtained || lockCandidate.LockedByPersonKey == UserContext.getInstance().userPersonKey)
                            {
                                decimal currentGuiLockedKey = rctCurrentContext.LinkedID;

                                // A GUILockManager is created only when the lock's most specific
                                // key differs from the current study's LinkedID. In CAF mode it is
                                // tied to the host form, in Independent mode to the link form.
                                if (lockCandidate.MostSpecificKey != currentGuiLockedKey)
                                {
                                    if (fmMode == FormMode.CAF)
                                        new GUILockManager(dSiteWLKey, (ContextAwareForm)frmActive, lockCandidate.MostSpecificKey);
                                    else
                                        new GUILockManager(dSiteWLKey, frmLinkForm, lockCandidate.MostSpecificKey);
                                }

                                Logger.Log(125515, "frmLinkForm_GridCellChecked validating candidate");

                                // The candidate must pass IsStudyValidForLink against the whole
                                // group gathered so far, not just the current study; a failure
                                // only shows the reason and changes nothing in the selector.
                                if (LinkValidationHelper.IsStudyValidForLink(gcsCurrentContext, rcContext, true, out sValidationResult))
                                {
                                    // A failure to add the context closes the whole form, ending
                                    // the session, rather than just rejecting this one click.
                                    if(!gcsCurrentContext.AddContext(drNeeded[0], out sValidationResult))
                                    {
                                        Logger.Log(125516, sValidationResult);

                                        MessageBoxCS.Show(sValidationResult, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                                        frmLinkForm.Close();
                                        return;
                                    }

                                    Logger.Log(125515, "frmLinkForm_GridCellChecked checking as linked");

                                    //We check the cell as linked since we got a green signal
                                    frmLinkForm.CheckUncheckLink(true, dSiteWLKey.ToString());
                                    // The current study is checked as well, because it belongs to
                                    // any group it forms; the unlink branch unchecks it again once
                                    // fewer than two contexts remain.
                                    frmLinkForm.CheckUncheckLink(true, gcsCurrentContext.PrimaryStudy.SiteWorklistKey.ToString());

                                    //If the study is linked or in the same clientuserstudylock2 we'll also check the rest of the group - fill the group selector workflow
                                    if (rcContext.LinkedID != 0 && rcContext.LinkedID != -1)
                                    {
                                        DataRow[] linkedStudies = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Select("LINKED_ID = " + rcContext.LinkedID);

                                        foreach (DataRow dataRow in linkedStudies)
                                        {
                                            frmLinkForm.CheckUncheckLink(true, dataRow["SITE_WORKLIST_KEY"].ToString());

                                            if (!gcsCurrentContext.AddContext(dataRow, out sValidationResult))
                                            {
                                                Logger.Log(125516, sValidationResult);

                                                MessageBoxCS.Show(sValidationResult, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                                                frmLinkForm.Close();
                                                return;
                                            }
                                        }
                                    }

                                    frmLinkForm.DataSource = RefreshCandidatesList();
                                    frmLinkForm.CheckLinkedToCurrent("LINKED_ID");
                                    frmLinkForm.DisableEnableRows("DISABLED");
                                    frmLinkForm.MarkCurrentStudy();
                                }
                                else
                                {
                                    // Validation text comes from IsStudyValidForLink; the row
                                    // stays unchecked.
                                    MessageBoxCS.Show(sValidationResult, "Validation Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                                }
                            }
                            else
                            {
                                // Reached when another user holds the lock, so the candidate
                                // cannot join.
                                MessageBoxCS.Show("Cannot link because study is locked by another user", "Lock Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any exception during locking or validation is logged and shown; checks
                        // and contexts set before it stay as they are.
                        Logger.Log(125516, ex);

                        MessageBoxCS.ShowException(ex);
                    }

                }
                else    //The cell is currently checked, we'll try to unlink from candidate
                {
                    Logger.Log(125515, "frmLinkForm_GridCellChecked cell is currently checked");

                    try
                    {
                        Logger.Log(125515, "frmLinkForm_GridCellChecked validating candidate");

                        // Unchecking the current study itself starts removing it from its group:
                        // every other row is disabled so nothing else can change meanwhile, the
                        // flag is set, and Save later performs the unlink.
                        if (gcsCurrentContext.PrimaryStudy.SiteWorklistKey == rcContext.SiteWorklistKey)
                        {
                            foreach (DataRow dr in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
                            {
                                if (!dr["SITE_WORKLIST_KEY"].Equals(gcsCurrentContext.PrimaryStudy.SiteWorklistKey))
                                {
                                    dr["DISABLED"] = true;
                                }
                            }

                            frmLinkForm.CheckUncheckLink(false, gcsCurrentContext.PrimaryStudy.SiteWorklistKey.ToString());
                            bUnlinkCurrentFromGroup = true;
                            frmLinkForm.DataSource = RefreshCandidatesList();
                            frmLinkForm.CheckLinkedToCurrent("LINKED_ID");
                            frmLinkForm.DisableEnableRows("DISABLED");
                            frmLinkForm.MarkCurrentStudy();
                        }
                        else if (LinkValidationHelper.IsStudyValidForUnlink(gcsCurrentContext, rcContext, out sValidationResult))
                        {
                            Logger.Log(125515, "frmLinkForm_GridCellChecked checking as unlinked");

                            // The context leaves the selector before the grid is updated, so the
                            // Count checked below already reflects the removal.
                            gcsCurrentContext.RemoveContext(dSiteWLKey);

                            frmLinkForm.CheckUncheckLink(false, dSiteWLKey.ToString());

                            // Example: a group of the current study and one candidate has Count 2;
                            // after removing the candidate Count is 1, so the current study is
                            // unchecked too and no group is left on screen.
                            if (gcsCurrentContext.Count < 2)
                            {
                                frmLinkForm.CheckUncheckLink(false, gcsCurrentContext.PrimaryStudy.SiteWorklistKey.ToString());
                            }

                            frmLinkForm.DataSource = RefreshCandidatesList();
                            frmLinkForm.CheckLinkedToCurrent("LINKED_ID");
                            frmLinkForm.DisableEnableRows("DISABLED");
                            frmLinkForm.MarkCurrentStudy();
                        }
                        else
                        {
                            MessageBoxCS.Show(sValidationResult, "Validation Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                        }
                    }
                    catch (Exception ex)
                    {
                       Logger.Log(125516, ex);

                       MessageBoxCS.ShowException(ex);
                    }
                }
            }
            else
            {
                // The clicked row vanished between the grid showing it and the re-fetch, so
                // nothing is linked or unlinked.
                Logger.Log(125516, "Selected candidate could not be found in SITE_WORKLIST table");

                MessageBoxCS.Show("Selected candidate could not be found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
            }

            Logger.Log(125515, "frmLinkForm_GridCellChecked ended");
        }

        /// <summary>
        /// CheckLinkedToCurrent checks rows sharing the current LINKED_ID and returns their keys.
        /// That list is then adjusted by unsaved LINKED_REPORT changes in the current DSC, each
        /// listed row is added to the group selector, and the grid is initialised with RefreshAll
        /// as its reload method.
        /// </summary>
        private void frmLinkForm_Shown(object sender, EventArgs e)
        {
            Logger.Log(125515, "frmLinkForm_Shown started");

            List<string> linkedStudies = frmLinkForm.CheckLinkedToCurrent("LINKED_ID");
            string sValidationResult = string.Empty;

            //this loop handles a scenario where the link manager was opened after the user added a new stusy to the link
            //that stusy (joined link) will be marked as linked as well if it is a part of the candidates
            if (rctCurrentContext.DSC != null && rctCurrentContext.DSC.ppsDetail != null && rctCurrentContext.DSC.ppsDetail.LINKED_REPORT != null)
            {
                foreach (DataRow linkedReportsRow in rctCurrentContext.DSC.ppsDetail.LINKED_REPORT.Rows)
                {
                    foreach (DataRow siteWorkListRow in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
                    {
                        decimal linkedReportsPPSkey = -1;

                        // For rows that are not newly added the original PPS_KEY is read, because
                        // a row in the Deleted state throws when its current version is read;
                        // Added rows have only a current version.
                        if (linkedReportsRow.RowState != DataRowState.Added)
                        {
                            linkedReportsPPSkey = Convert.ToDecimal(linkedReportsRow["PPS_KEY", DataRowVersion.Original]);
                        }
                        else
                        {
                            linkedReportsPPSkey = Convert.ToDecimal(linkedReportsRow["PPS_KEY"]);
                        }

                        // decimal.Equals with an object matches only when the PPS_KEY cell holds a
                        // decimal of the same value.
                        if (linkedReportsPPSkey.Equals(siteWorkListRow["PPS_KEY"]))
                        {
                            // A match not yet listed is added and checked, covering a study joined
                            // in DSC before the manager opened; a listed match whose report row is
                            // Deleted is removed and unchecked, covering an unsaved removal.
                            if (!linkedStudies.Contains(siteWorkListRow["SITE_WORKLIST_KEY"].ToString()))
                            {
                                linkedStudies.Add(siteWorkListRow["SITE_WORKLIST_KEY"].ToString());
                                frmLinkForm.CheckUncheckLink(true, siteWorkListRow["SITE_WORKLIST_KEY"].ToString());
                            }
                            else if (linkedStudies.Contains(siteWorkListRow["SITE_WORKLIST_KEY"].ToString()) && linkedReportsRow.RowState == DataRowState.Deleted)
                            {
                                linkedStudies.Remove(siteWorkListRow["SITE_WORKLIST_KEY"].ToString());
                                frmLinkForm.CheckUncheckLink(false, siteWorkListRow["SITE_WORKLIST_KEY"].ToString());
                            }
                        }
                    }
                }
            }

            // Each listed key's live row is added to the selector, so the group starts out holding
            // every study shown as checked; a failure closes the form at once.
            foreach (string studyKey in linkedStudies)
            {
                foreach (System.Data.DataRow siteWorkListRow in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
                {
                    if (siteWorkListRow.RowState != DataRowState.Deleted && siteWorkListRow["SITE_WORKLIST_KEY"].ToString() == studyKey)
                    {
                        if (!gcsCurrentContext.AddContext(siteWorkListRow, out sValidationResult))
                        {
                            Logger.Log(125516, sValidationResult);

                            MessageBoxCS.Show(sValidationResult, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                            frmLinkForm.Close();
                            return;
                        }
                    }
                }
            }

            frmLinkForm.MarkCurrentStudy();

            // RefreshAll is handed over as the method the grid calls to reload its data.
            frmLinkForm.InitGrid(RefreshAll);

            Logger.Log(125515, "frmLinkForm_Shown ended");
        }

        /// <summary>
        /// Runs whenever the link form closes, whether from Save, the user, CloseLinkForm or an
        /// error path. Clearing frmLinkForm first makes every other method see that no form is open
        /// before the rest of the cleanup runs.
        /// </summary>
        void frmLinkForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Logger.Log(125515, "frmLinkForm_FormClosed started");

            frmLinkForm = null;

            // Removes the handlers from the shell and the host form so that later context changes
            // in them no longer reach this controller.
            EventHelper.UnRegisterEvent(RISShellView.getInstance(), "PostContextChanged", new EventHandler(LinkController_PostContextChanged));
            EventHelper.UnRegisterEvent(frmActive, "OnContextChanged", new ContextChanged(LinkController_OnContextChanged));
            EventHelper.UnRegisterEvent(frmActive, "FormClosing", new FormClosingEventHandler(LinkController_FormClosing));

            // Tells the host form that the link manager is no longer open; only a ContextAwareForm
            // host carries this flag.
            if (fmMode == FormMode.CAF)
            {
                ((ContextAwareForm)frmActive).IsLinkManagerOpened = false;
            }

            // Clears the group-removal state so the next opening starts with it unset, then raises
            // FormClosed for outside listeners.
            bUnlinkCurrentFromGroup = false;
            LinkFormClosed(e);

            Logger.Log(125515, "frmLinkForm_FormClosed ended");
        }

        /// <summary>
        /// Runs after each grid reload: the marks are re-applied to the new rows, and with fewer
        /// than two rows there is no candidate besides the current study, so the empty banner shows
        /// and Save is disabled.
        /// </summary>
        void frmLinkForm_AfterGridRefreshed(object sender, EventArgs e)
        {
            frmLinkForm.CheckLinkedToCurrent("LINKED_ID");
            frmLinkForm.DisableEnableRows("DISABLED");
            frmLinkForm.MarkCurrentStudy();

            if (dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows.Count < 2)
            {
                Logger.Log(125515, "OpenLinkForm, No valid candidates found");
                frmLinkForm.ShowNoRows();
                frmLinkForm.DisableEnableSaveButton(false);
            }
            else
            {
                // Only the banner is hidden here; the Save button is left in whatever state an
                // earlier call set.
                frmLinkForm.HideNoRows();
            }
        }

        /// <summary>
        /// The form is checked once outside the lock and again inside it, because it may be closed
        /// or disposed in between. When the shell has a worklist context its key is compared with
        /// the current study; otherwise the active tab page's context is compared.
        /// </summary>
        void LinkController_PostContextChanged(object sender, EventArgs e)
        {
            if (frmLinkForm != null && !frmLinkForm.Disposing && !frmLinkForm.IsDisposed)
            {
                lock (objSaftyLockContext)
                {
                    if (frmLinkForm != null && !frmLinkForm.Disposing && !frmLinkForm.IsDisposed)
                    {
                        if (RISShellView.getInstance().CurrentContext != null)
                        {
                            Logger.Log(125515, "LinkController_PostContextChanged started - WL context changed");

                            // Keys 0 and -1 mean no study is selected, so the form stays open.
                            // Example: current study 120 and the worklist selects 130, so the form
                            // closes; the worklist selects nothing (key 0), so it stays.
                            if (rctCurrentContext != null && RISShellView.getInstance().CurrentContext.SiteWorklistKey != 0 &&
                                RISShellView.getInstance().CurrentContext.SiteWorklistKey != -1 && RISShellView.getInstance().CurrentContext.SiteWorklistKey != decimal.MinusOne
                                && rctCurrentContext.SiteWorklistKey != RISShellView.getInstance().CurrentContext.SiteWorklistKey)
                            {
                                Logger.Log(125515, "LinkController_PostContextChanged, context changed - closing form");

                                CloseLinkForm();
                            }

                            Logger.Log(125515, "LinkController_PostContextChanged ended");
                        }
                        else
                        {
                            Logger.Log(125515, "LinkController_PostContextChanged started - CAF context changed");

                            // No worklist context, so the active tab page is read; only a
                            // ContextAwareForm carries a context to compare.
                            RISForm risSFormCurrent = RISShellView.getInstance().getActiveTabPage();

                            if (risSFormCurrent is ContextAwareForm)
                            {
                                ContextAwareForm caform = (risSFormCurrent as ContextAwareForm);
                                RISContext rcCurrentContext = caform.CurrentContext;

                                // Selecting a different study in the host form ends the session
                                // without saving.
                                if (rctCurrentContext != null && rctCurrentContext.SiteWorklistKey != rcCurrentContext.SiteWorklistKey)
                                {
                                    Logger.Log(125515, "LinkController_PostContextChanged, context changed - closing form");

                                    CloseLinkForm();
                                }
                            }

                            Logger.Log(125515, "LinkController_PostContextChanged ended");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the reference to the link form; the form itself is left as it is.
        /// </summary>
        private void LinkController_FormClosing(object sender, FormClosingEventArgs e)
        {
            frmLinkForm = null;
        }

        /// <summary>
        /// Raised by the host ContextAwareForm when it moves to another study, which makes the open
        /// link session stale.
        /// </summary>
        void LinkController_OnContextChanged(RISContext aContext)
        {
            Logger.Log(125515, "LinkController_OnContextChanged - CAF context changed (next\\prev), closing form");

            CloseLinkForm();
        }

        /// <summary>
        /// When the host tab page starts closing, the link form is closed with it.
        /// </summary>
        void frmActive_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseLinkForm();
        }

        /// <summary>
        /// A role group change closes the link form, since the session was opened under the
        /// previous role group.
        /// </summary>
        void Instance_OnRoleGroupChanged(object sender, EventArgs e)
        {
            CloseLinkForm();
        }

        #endregion
        #region Public Methods

        //This function will open the LinkForm based on the RISContext it is given
        //It should be used by the CAFs themselves (using Context changed or any other event)
        public void OpenLinkForm(bool bLoadPatientHistory, RISContext rcContext)
        {
            // If a live form exists the user chooses between keeping it, which returns at once,
            // and replacing it. Then the mode is set from frmActive, the open is validated, the
            // current study is locked in Independent mode, candidates are loaded and filtered, the
            // grid columns are chosen and the form is shown. Any exception closes a half-built
            // form and clears the host's open flag.
            Logger.Log(125515, "OpenLinkForm started");

            // Replacing an open form runs its FormClosed handler, which removes the old
            // subscriptions, and frmActive is then re-read from the tab page active now.
            if (frmLinkForm != null && !frmLinkForm.Disposing && !frmLinkForm.IsDisposed)
            {
                frmLinkForm.Focus();
                Logger.Log(125515, "OpenLinkForm, the form is already open");

                if (MessageBoxCS.Show("Link Manager is already open, would you like to close the current and open a new one?", "Link Manager already open", MessageBoxButtons.YesNo, MessageBoxIcon.Question, true) == DialogResult.Yes)
                {
                    Logger.Log(125515, "OpenLinkForm, the form is already open - user decided to close and reopen");
                    frmLinkForm.Close();
                    frmLinkForm = null;
                  
                    frmActive = RISShellView.getInstance().getActiveTabPage();   // this fix the CAF indentification lateron
                }
                else
                {
                    Logger.Log(125515, "OpenLinkForm, the form is already open - user decided to remain the current");
                    return;
                }
            }
            else
            {
                frmActive = RISShellView.getInstance().getActiveTabPage();
            }

            string sValidationResult = string.Empty;

            // Stored before validation so that every later step and handler works on the context
            // passed in.
            rctCurrentContext = rcContext;

            // In CAF mode the host's study navigation is watched so the link session closes when
            // the host moves to another study.
            if (frmActive is ContextAwareForm)
            {
                Logger.Log(125515, "OpenLinkForm, CAF Mode");

                fmMode = FormMode.CAF;

                EventHelper.RegisterEvent((ContextAwareForm)frmActive, "OnContextChanged", new ContextChanged(LinkController_OnContextChanged));

                UltraGrid uGrid = null;

                if (frmActive is ContextAwareDiagnose)
                {
                    uGrid = (frmActive as ContextAwareDiagnose).PatientHistoryControl.baseWorkListControl.ultraGrid1;
                }
                else if (frmActive is ContextAwareDocumentation)
                {
                    uGrid = (frmActive as ContextAwareDocumentation).PatientHistoryControl.baseWorkListControl.ultraGrid1;
                }
                else if (frmActive is ContextAwareDocumentationTogether)
                {
                    uGrid = (frmActive as ContextAwareDocumentationTogether).PatientHistoryControl.baseWorkListControl.ultraGrid1;
                }
                else if (frmActive is ContextAwareCreateEditReport)
                {
                    uGrid = (frmActive as ContextAwareCreateEditReport).PatientHistoryControl.baseWorkListControl.ultraGrid1;
                }
                else if (frmActive is ContextAwareExternalReportingForm)
                {
                    uGrid = (frmActive as ContextAwareExternalReportingForm).PatientHistoryControl.baseWorkListControl.ultraGrid1;
                }
                // Selection and active row in the host's patient history grid are cleared while
                // the link manager is open.
                uGrid.Selected.Rows.Clear();
                uGrid.ActiveRow = null;
            }
            else
            {
                Logger.Log(125515, "OpenLinkForm, Independent Mode");

                fmMode = FormMode.Independent;
            }

            try
            {
                // If the current study fails the opening checks, only a message is shown and no
                // form is created.
                if (!LinkValidationHelper.PreOpenVlidation(frmActive, rctCurrentContext, out sValidationResult))
                {
                    Logger.Log(125515, "OpenLinkForm, Current study is not valid for link - form will not open");

                    MessageBoxCS.Show(sValidationResult, "Link Manager", MessageBoxButtons.OK, true);
                }
                else
                {
                    LockResult guiLockResult = null;

                    // Independent mode has no host that already holds the lock, so the current
                    // study is locked here; in CAF mode guiLockResult stays null.
                    if (fmMode == FormMode.Independent)         // we will lock the current study (on CAF this is already done) 
                    {
                        Logger.Log(125515, "OpenLinkForm, Trying to lock the main current study");

                        guiLockResult = RISDataStore.getInstance().LockWLData(rctCurrentContext.SiteWorklistKey, rctCurrentContext.StatusKey, LockRowsType.DEPENDENT,
                                                                                       RISDataStore.LockStatusType.NOT_PENDING);
                    }

                    // Only a failed Independent lock can stop the opening, because in CAF mode
                    // guiLockResult is null.
                    if (guiLockResult != null && !guiLockResult.WasLockObtained)     // if we didnt get the lock over the current study then we wont allow opening the form
                    {
                        Logger.Log(125515, "OpenLinkForm, Study is loked by another user - form will not open");

                        MessageBoxCS.Show("Study is locked by another user");
                    }
                    else
                    {
                        // The form exists from here on; every later failure path closes it and
                        // clears the reference.
                        frmLinkForm = new LinkForm();

                        if (fmMode == FormMode.Independent && guiLockResult != null)
                        {
                            // The lock on the current study is tied to the link form in
                            // Independent mode.
                            new GUILockManager(rctCurrentContext.SiteWorklistKey, frmLinkForm, guiLockResult.MostSpecificKey);
                        }

                        //Subscribing to UI Events
                        EventHelper.RegisterEvent(frmLinkForm, "GridCellChecked", new ClickCellEventHandler(frmLinkForm_GridCellChecked));
                        // The form's own events drive the whole session: cell checks, save, first
                        // show, closing and grid reloads.
                        EventHelper.RegisterEvent(frmLinkForm, "SaveClicked", new EventHandler(frmLinkForm_SaveClicked));
                        EventHelper.RegisterEvent(frmLinkForm, "Shown", new EventHandler(frmLinkForm_Shown));
                        EventHelper.RegisterEvent(frmLinkForm, "FormClosed", new FormClosedEventHandler(frmLinkForm_FormClosed));
                        EventHelper.RegisterEvent(frmLinkForm, "AfterGridRefreshed", new EventHandler(frmLinkForm_AfterGridRefreshed));

                        //Subscribing to Form events, in order to keep the data relevant
                        EventHelper.RegisterEvent(frmActive, "FormClosing", new FormClosingEventHandler(frmActive_FormClosing));
                        // Host closing and role group changes both lead to CloseLinkForm.
                        EventHelper.RegisterEvent(RoleGroupManager.Instance, "OnRoleGroupChanged", new EventHandler(Instance_OnRoleGroupChanged));

                        frmLinkForm.LoadPatientHistory = bLoadPatientHistory;
                        // Candidates are fetched for the patient of the current study.
                        dsLinkCandidates = RISDataStore.getInstance().GetLinkCandidates(rctCurrentContext.PatientPK);

                        // The current study must be among the returned candidates; if it is not,
                        // its status rules out linking and the else branch closes the form with a
                        // message.
                        DataRow[] drSelectedRows = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Select("SITE_WORKLIST_KEY = " + rctCurrentContext.SiteWorklistKey.ToString());

                        if (drSelectedRows.Length > 0)
                        {
                            //Adding a disabled column to be used to disable the current study
                            dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Columns.Add(new DataColumn("DISABLED", typeof(bool)));

                            // The new DISABLED column starts false on every row before any rule
                            // sets it.
                            foreach (DataRow dr in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
                            {
                                dr["DISABLED"] = false;
                            }

                            //We create a group context selector based on the current study
                            DataRow drCurrent = drSelectedRows[0];
                            // The selector starts with just the current study's row and grows as
                            // group members are added below.
                            gcsCurrentContext = new GroupContextSelector(rctCurrentContext.PPSKEY, rctCurrentContext.DSC,
                                rctCurrentContext.WorklistRow, new DataRow[] { drCurrent });

                            //Next we validate the candidate list, studies with not candidate status (gcsCurrent) will be deleted, studies which are not valid for link, will be deleted
                            foreach (DataRow drRow in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
                            {
                                //This part is for the groups (AKA campsite lines) - we need them to be checked by default
                                if (!drRow["LINKED_ID"].ToString().IsNullEmptyOrSpaces() && !drCurrent["LINKED_ID"].ToString().IsNullEmptyOrSpaces() 
                                    && drRow["LINKED_ID"].ToString().Equals(drCurrent["LINKED_ID"].ToString()))
                                {
                                    // Rows sharing a non-blank LINKED_ID with the current study
                                    // are added so the existing group starts checked. Example:
                                    // current LINKED_ID "57" adds every row with "57"; a blank
                                    // LINKED_ID on either side never matches.
                                    if (!gcsCurrentContext.AddContext(drRow, out sValidationResult))
                                    {
                                        Logger.Log(125516, sValidationResult);

                                        MessageBoxCS.Show(sValidationResult, "Error Opening Candidates List", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                                        frmLinkForm.Close();
                                        return;
                                    }
                                }
                            }

                            Logger.Log(125515, "OpenLinkForm, Validating candidates");

                            // Walking backwards keeps the index valid even when Delete removes a
                            // row outright, as it does for a row in the Added state; rows already
                            // marked Deleted are skipped.
                            for (int iRow = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows.Count - 1; iRow >= 0; iRow--)
                            {
                                if (dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow].RowState != DataRowState.Deleted)
                                {
                                    // The current row is disabled unless, in Independent mode, the
                                    // group holds more than two contexts and the current study has
                                    // linked reports. Example: CAF mode always disables it;
                                    // Independent with Count 3 and two linked reports leaves it
                                    // enabled; Independent with Count 2 disables it.
                                    if (dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow]["SITE_WORKLIST_KEY"].ToString().Equals(rctCurrentContext.SiteWorklistKey.ToString())
                                        && (!(gcsCurrentContext.Count > 2 && fmMode != FormMode.CAF) || rctCurrentContext.DSC.ppsDetail.LINKED_REPORT.Count < 1))
                                    {
                                        //Disabled the current study cell we're clearing the group
                                        dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow]["DISABLED"] = true;
                                    }

                                    RISExtendedContext rcLineContext = CreateContextFromRow(dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow]);
                                    string sStatus = string.Empty;

                                    // Every other row that fails IsStudyValidForLink against the
                                    // group is deleted; the current study's row is never deleted
                                    // here.
                                    if (rcLineContext.SiteWorklistKey != rctCurrentContext.SiteWorklistKey && !LinkValidationHelper.IsStudyValidForLink(gcsCurrentContext, rcLineContext,
                                        true, out sStatus))
                                    {
                                        dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow].Delete();
                                    }
                                }
                            }

                            dsLinkCandidates.DataSet.AcceptChanges();        //Save changes because of the deleted columns, otherwise the helper table won't be a valid copy of the candidates list

                            //Create a helper table to be used to rebuild the candidates list while disabling\deleting rows
                            dtCandidatesHelper = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Copy();
                            // The primary key is what lets RefreshCandidatesList use Rows.Contains
                            // with a SITE_WORKLIST_KEY.
                            dtCandidatesHelper.PrimaryKey = new DataColumn[] { dtCandidatesHelper.Columns["SITE_WORKLIST_KEY"] };

                            // Maps each grid column name to its position; the fixed columns take
                            // positions 2 to 11.
                            Dictionary<string, int> linkManagerColumns = new Dictionary<string, int>();
                            linkManagerColumns.Add("LINKED_ID", 2);
                            linkManagerColumns.Add("PERFORMED_DATE", 3);
                            linkManagerColumns.Add("MODALITY_LOCATION", 4);
                            linkManagerColumns.Add("STATUS", 5);
                            linkManagerColumns.Add("PROCEDURE_DESCRIPTION", 6);
                            linkManagerColumns.Add("MODALITY_TYPE", 7);
                            linkManagerColumns.Add("PERFORMING_TECH", 8);
                            linkManagerColumns.Add("REPORT_KEY", 9);
                            linkManagerColumns.Add("VISIT_NUMBER", 10);
                            linkManagerColumns.Add("PACS_ACCESSION_NUMBER", 11);

                            // Configured extra columns start right after the fixed ones.
                            int iStartIndex = 12;
                            string sLinkManagerColumns = GUIConfiguration.getInstance().LinkManagerAddedWorklistColumns;

                            if (!sLinkManagerColumns.IsNullEmptyOrSpaces())
                            {
                                // The setting is a semicolon-separated list. Example:
                                // "ACCESSION;LINKED_ID;;NOTES" gives ACCESSION 12 and NOTES 13,
                                // while the blank entry and LINKED_ID, which already has a
                                // position, are skipped without using a number.
                                string[] sColumns = sLinkManagerColumns.Trim().Split(new Char[] { ';' });

                                foreach (string sColumn in sColumns)
                                {
                                    if (!sColumn.IsNullEmptyOrSpaces() && !linkManagerColumns.ContainsKey(sColumn.Trim()))
                                    {
                                        linkManagerColumns.Add(sColumn.Trim(), iStartIndex);
                                        iStartIndex++;
                                    }
                                }
                            }

                            // Fewer than two rows means no candidate remains besides the current
                            // study; the form still opens, showing the empty banner with Save
                            // disabled.
                            if (dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows.Count < 2)
                            {
                                Logger.Log(125515, "OpenLinkForm, No valid candidates found");
                                frmLinkForm.ShowNoRows();
                                frmLinkForm.DisableEnableSaveButton(false);
                            }

                            // All properties are set before Show, and DataSource before
                            // DisableEnableRows, so the disabled state applies to the bound rows.
                            frmLinkForm.DataPrimaryKeyColumn = "SITE_WORKLIST_KEY";
                            frmLinkForm.CurrentContext = rctCurrentContext;
                            frmLinkForm.DataSource = dsLinkCandidates;
                            frmLinkForm.ShowmColumns = linkManagerColumns;
                            frmLinkForm.DisableEnableRows("DISABLED");

                            // The shell subscription is added only once the form is ready;
                            // frmLinkForm_FormClosed removes it.
                            EventHelper.RegisterEvent(RISShellView.getInstance(), "PostContextChanged", new EventHandler(LinkController_PostContextChanged));
                            // Shown, and with it frmLinkForm_Shown, follows when the form is first
                            // displayed.
                            frmLinkForm.Show();

                            // The host learns that the link manager is open;
                            // frmLinkForm_FormClosed and the catch below set it back to false.
                            if (frmActive is ContextAwareForm)
                            {
                                (frmActive as ContextAwareForm).IsLinkManagerOpened = true;
                            }
                            frmLinkForm.Focus();
                        }
                        else
                        {
                            // Reached when the current study is not among the returned candidates.
                            Logger.Log(125516, "This study's status does not allow link\\unlink");

                            MessageBoxCS.Show("The current study was not found in the query results - This study's status does not allow link\\unlink", "Error Opening Candidates List", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);

                            if (frmLinkForm != null)
                            {
                                frmLinkForm.Close();
                                frmLinkForm = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during opening is shown, a half-built form is closed and the
                // host's open flag is cleared.
                Logger.Log(125516, ex);
                MessageBoxCS.ShowException(ex);

                if (frmLinkForm != null && !frmLinkForm.Disposing && !frmLinkForm.IsDisposed)
                {
                    frmLinkForm.Close();
                    frmLinkForm = null;
                }

                if (frmActive is ContextAwareForm)
                {
                    ((ContextAwareForm)frmActive).IsLinkManagerOpened = false;        // the link manager canot be opened,
                }

            }

            Logger.Log(125515, "OpenLinkForm ended");
        }

        public void OpenLinkForm(bool bLoadPatientHistory)
        {
            // Finds a context and hands it to the other overload. The already-open prompt is the
            // same as there, but because frmLinkForm is null after a replace, the inner call
            // re-reads frmActive without asking again.
            Logger.Log(125515, "OpenLinkForm started");

            if (frmLinkForm != null && !frmLinkForm.Disposing && !frmLinkForm.IsDisposed)
            {
                frmLinkForm.Focus();
                Logger.Log(125515, "OpenLinkForm, the form is already open");

                if (MessageBoxCS.Show("Link Manager is already open, would you like to close the current and open a new one?", "Link Manager already open", MessageBoxButtons.YesNo, MessageBoxIcon.Question, true) == DialogResult.Yes)
                {
                    Logger.Log(125515, "OpenLinkForm, the form is already open - user decided to close and reopen");
                    frmLinkForm.Close();
                    frmLinkForm = null;
                  
                    frmActive = RISShellView.getInstance().getActiveTabPage();   // this fix the CAF indentification lateron
                }
                else
                {
                    Logger.Log(125515, "OpenLinkForm, the form is already open - user decided to remain the current");
                    return;
                }
            }
            else
            {
                frmActive = RISShellView.getInstance().getActiveTabPage();
            }
            
            // This object is replaced in both branches below.
            RISContext rcContext = new RISContext();            //We create the context to pass to OpenLinkForm

            if (frmActive is ContextAwareForm)
            {
                Logger.Log(125515, "OpenLinkForm, Getting context from CAF");

                // A ContextAwareForm host supplies its own context, already carrying its DSC.
                rcContext = (frmActive as ContextAwareForm).CurrentContext;
            }
            else
            {
                rcContext = RISShellView.getInstance().CurrentContext;
                
                // Keys 0 and -1 mean no single worklist row is selected, so nothing opens.
                if (rcContext != null && rcContext.SiteWorklistKey != -1 && rcContext.SiteWorklistKey != 0 && rcContext.SiteWorklistKey != decimal.MinusOne)
                {
                    //The worklist context does not hold the main DSC, so we fetch it here
                    Logger.Log(125515, "OpenLinkForm, Getting context from WL");
                    // The worklist context arrives without DSC, so it is fetched by PPSKEY before
                    // the link form needs its LINKED_REPORT rows.
                    rcContext.DSC = RISDataStore.getInstance().getDictationAndReport(rcContext.PPSKEY);
                }
                else
                {
                    MessageBoxCS.Show("Please select a single valid row from the Worklist", "No row selected", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                    return;
                }
            }

            OpenLinkForm(bLoadPatientHistory, rcContext);

            Logger.Log(125515, "OpenLinkForm ended");
        }

        /// <summary>
        /// Returns true when a form is open and the given context is its study (same PPSKEY),
        /// shares its real group (same LinkedID other than 0 and -1), or is checked in its grid.
        /// Example: form opened on a study with LinkedID 57; a context with LinkedID 57 returns
        /// true, one with LinkedID 0 returns true only if its key is checked.
        /// </summary>
        public bool LinkManagerIsOpenWithContext(RISContext rcContext)
        {
            bool bIsOpened = false;

            if (frmLinkForm != null && rcContext != null && (frmLinkForm.CurrentContext.PPSKEY == rcContext.PPSKEY || (frmLinkForm.CurrentContext.LinkedID == rcContext.LinkedID && rcContext.LinkedID != 0 && rcContext.LinkedID != -1)))
            {
                bIsOpened = true;
            }
            else if (frmLinkForm != null && rcContext != null && frmLinkForm.LinkedColumnValues.Count > 0)
            {
                // The checked-state scan runs only when neither key matched above, and stops at
                // the first checked entry for this SITE_WORKLIST_KEY.
                foreach (KeyValuePair<string, bool> studyPair in frmLinkForm.LinkedColumnValues)
                {
                    if (studyPair.Key.Equals(rcContext.SiteWorklistKey.ToString()) && studyPair.Value)
                    {
                        bIsOpened = true;
                        break;
                    }
                }
            }

            return bIsOpened;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Copies the keys of one worklist row into a new context; a missing column or DBNull gives
        /// 0, or an empty string for ADDENDUM. The flag signatures come from the host grid row with
        /// the same SITE_WORKLIST_KEY, and the source row is kept as WorklistRow.
        /// </summary>
        private RISExtendedContext CreateContextFromRow(DataRow drSiteWorklistRow)
        {
            Logger.Log(125515, "CreateContextFromRow started");

            RISExtendedContext rcContext = new RISExtendedContext();

            if (drSiteWorklistRow.Table.Columns.Contains("STATUS_KEY") && !drSiteWorklistRow.IsNull("STATUS_KEY"))
            {
                rcContext.StatusKey = Convert.ToDecimal(drSiteWorklistRow["STATUS_KEY"]);
            }
            else
            {
                rcContext.StatusKey = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("DICTATION_KEY") && !drSiteWorklistRow.IsNull("DICTATION_KEY"))
            {
                rcContext.DictationKey = Convert.ToDecimal(drSiteWorklistRow["DICTATION_KEY"]);
            }
            else
            {
                rcContext.DictationKey = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("LINKED_ID") && !drSiteWorklistRow.IsNull("LINKED_ID"))
            {
                rcContext.LinkedID = Convert.ToDecimal(drSiteWorklistRow["LINKED_ID"]);
            }
            else
            {
                rcContext.LinkedID = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("ORDER_KEY") && !drSiteWorklistRow.IsNull("ORDER_KEY"))
            {
                rcContext.OrderID = Convert.ToDecimal(drSiteWorklistRow["ORDER_KEY"]);
            }
            else
            {
                rcContext.OrderID = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("PATIENT_PERSON_KEY") && !drSiteWorklistRow.IsNull("PATIENT_PERSON_KEY"))
            {
                rcContext.PatientPK = Convert.ToDecimal(drSiteWorklistRow["PATIENT_PERSON_KEY"]);
            }
            else
            {
                rcContext.PatientPK = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("PPS_KEY") && !drSiteWorklistRow.IsNull("PPS_KEY"))
            {
                rcContext.PPSKEY = Convert.ToDecimal(drSiteWorklistRow["PPS_KEY"]);
            }
            else
            {
                rcContext.PPSKEY = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("MESSAGE_CR_KEY") && !drSiteWorklistRow.IsNull("MESSAGE_CR_KEY"))
            {
                rcContext.CRMessageKey = Convert.ToDecimal(drSiteWorklistRow["MESSAGE_CR_KEY"]);
            }
            else
            {
                rcContext.CRMessageKey = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("REPORT_KEY") && !drSiteWorklistRow.IsNull("REPORT_KEY"))
            {
                rcContext.ReportKey = Convert.ToDecimal(drSiteWorklistRow["REPORT_KEY"]);
            }
            else
            {
                rcContext.ReportKey = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("REQUESTED_PROCEDURE_ID") && !drSiteWorklistRow.IsNull("REQUESTED_PROCEDURE_ID"))
            {
                rcContext.RequestedProcID = Convert.ToDecimal(drSiteWorklistRow["REQUESTED_PROCEDURE_ID"]);
            }
            else
            {
                rcContext.RequestedProcID = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("SITE_WORKLIST_KEY") && !drSiteWorklistRow.IsNull("SITE_WORKLIST_KEY"))
            {
                rcContext.SiteWorklistKey = Convert.ToDecimal(drSiteWorklistRow["SITE_WORKLIST_KEY"]);
            }
            else
            {
                rcContext.SiteWorklistKey = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("SPS_ID") && !drSiteWorklistRow.IsNull("SPS_ID"))
            {
                rcContext.SPSID = Convert.ToDecimal(drSiteWorklistRow["SPS_ID"]);
            }
            else
            {
                rcContext.SPSID = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("ADDENDUM") && !drSiteWorklistRow.IsNull("ADDENDUM"))
            {
                rcContext.Addendum = Convert.ToString(drSiteWorklistRow["ADDENDUM"]);
            }
            else
            {
                rcContext.Addendum = string.Empty;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("VERIFIED1_BY_RESOURCE_ID_KEY") && !drSiteWorklistRow.IsNull("VERIFIED1_BY_RESOURCE_ID_KEY"))
            {
                rcContext.Verified1ByResourceIDKey = Convert.ToDecimal(drSiteWorklistRow["VERIFIED1_BY_RESOURCE_ID_KEY"]);
            }
            else
            {
                rcContext.Verified1ByResourceIDKey = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("VERIFIED2_BY_RESOURCE_ID_KEY") && !drSiteWorklistRow.IsNull("VERIFIED2_BY_RESOURCE_ID_KEY"))
            {
                rcContext.Verified2ByResourceIDKey = Convert.ToDecimal(drSiteWorklistRow["VERIFIED2_BY_RESOURCE_ID_KEY"]);
            }
            else
            {
                rcContext.Verified2ByResourceIDKey = 0;
            }

            if (drSiteWorklistRow.Table.Columns.Contains("VERIFIED3_BY_RESOURCE_ID_KEY") && !drSiteWorklistRow.IsNull("VERIFIED3_BY_RESOURCE_ID_KEY"))
            {
                rcContext.Verified3ByResourceIDKey = Convert.ToDecimal(drSiteWorklistRow["VERIFIED3_BY_RESOURCE_ID_KEY"]);
            }
            else
            {
                rcContext.Verified3ByResourceIDKey = 0;
            }

            //Those fields should be taken either from main CAF components or worklist - we will figure it runtime

            UltraGrid uGrid = null;

            // The grid is looked up from frmActive, which here may also be a worklist form, so the
            // flags can come from the worklist grid in Independent mode.
            if(frmActive is ContextAwareDiagnose)
            {
                uGrid = (frmActive as ContextAwareDiagnose).PatientHistoryControl.baseWorkListControl.ultraGrid1;
            }
            else if(frmActive is ContextAwareDocumentation)
            {
                uGrid = (frmActive as ContextAwareDocumentation).PatientHistoryControl.baseWorkListControl.ultraGrid1;
            }
            else if (frmActive is ContextAwareDocumentationTogether)
            {
                uGrid = (frmActive as ContextAwareDocumentationTogether).PatientHistoryControl.baseWorkListControl.ultraGrid1;
            }
            else if (frmActive is BaseWorkListForm)
            {
                uGrid = (frmActive as BaseWorkListForm).WorkListControl.ultraGrid1;
            }
            
            else if(frmActive is ContextAwareCreateEditReport)
            {
                uGrid = (frmActive as ContextAwareCreateEditReport).PatientHistoryControl.baseWorkListControl.ultraGrid1;
            }
            else if (frmActive is ContextAwareExternalReportingForm)
            {
                uGrid = (frmActive as ContextAwareExternalReportingForm).PatientHistoryControl.baseWorkListControl.ultraGrid1;
            }

            // All three columns must exist in the first band; otherwise the flag signatures are
            // left unset.
            if (uGrid != null && uGrid.DisplayLayout.Bands[0].Columns.Exists("SITE_WORKLIST_KEY") && 
                uGrid.DisplayLayout.Bands[0].Columns.Exists("INCLUSIONS_FLAGSET") &&
                uGrid.DisplayLayout.Bands[0].Columns.Exists("EXCLUSIONS_FLAGSET"))
            {
                // The enumerator goes through data rows of all bands, so the band key check below
                // limits the search to the SITE_WORKLIST band.
                System.Collections.IEnumerable rows = uGrid.Rows.GetRowEnumerator(GridRowType.DataRow, null, null);

                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow uGridRow in rows)
                {
                    if (uGridRow.Band.Key == SITE_WL_TABLE_NAME && uGridRow.Cells["SITE_WORKLIST_KEY"].Value.ToString().Equals(rcContext.SiteWorklistKey.ToString()))
                    {
                        // The grid cell objects themselves are stored, not their values; the first
                        // matching row is used.
                        rcContext.InclusionFlagsSignature = uGridRow.Cells["INCLUSIONS_FLAGSET"];
                        rcContext.ExclusionFlagsSignature = uGridRow.Cells["EXCLUSIONS_FLAGSET"];

                        break;
                    }
                }
            }

            // The source row is kept on the context so AddContext and validation can read it
            // later.
            rcContext.WorklistRow = drSiteWorklistRow;

            Logger.Log(125515, "CreateContextFromRow ended");

            return rcContext;
        }

        /// <summary>
        /// Works over the rows of dsLinkCandidates in place, from last to first. A row that fails
        /// IsStudyValidForLink, is not checked in the form and is not the current study is disabled
        /// when dtCandidatesHelper holds it and deleted otherwise; a valid row is copied into the
        /// helper table. The current study's row is then disabled by the same rule as in
        /// OpenLinkForm, except while it is being removed from its group.
        /// </summary>
        private GridDataContainer RefreshCandidatesList()
        {
            Logger.Log(125515, "RefreshCandidatesList started");

            string sValidationResult = string.Empty;
      
            for (int iRow = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows.Count - 1; iRow >= 0; iRow--)
            {
                // Checked on every pass so that a form closed meanwhile stops the rebuild and
                // returns null.
                if (frmLinkForm == null)
                {
                    return null;
                }

                if (dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow].RowState != DataRowState.Deleted)
                {
                    RISExtendedContext rcNew = CreateContextFromRow(dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow]);

                    //We are deleting\disabling studies after successfully linking and unlinking, otherwise we will be calling the services again to get the candidates lists
                    //after each operation.
                    if (!LinkValidationHelper.IsStudyValidForLink(gcsCurrentContext, rcNew, true, out sValidationResult) && frmLinkForm != null
                                                                        && !frmLinkForm.IsMarkedAsLinked(rcNew.SiteWorklistKey.ToString())
                                                                        && rcNew.SiteWorklistKey != rctCurrentContext.SiteWorklistKey)
                    {
                        // A row in the helper table was valid at open or became valid later, so it
                        // stays visible but disabled. Example: a study valid at open that fails
                        // after another link is disabled; a newly fetched study that fails is
                        // deleted.
                        if (dtCandidatesHelper.Rows.Contains(rcNew.SiteWorklistKey))
                        {
                            dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow]["DISABLED"] = true;
                        }
                        else
                        {
                            dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow].Delete();
                        }
                    }
                    else
                    {
                        // Valid rows missing from the helper table are copied into it column by
                        // column, so a later failure disables them instead of deleting them.
                        if (!dtCandidatesHelper.Rows.Contains(rcNew.SiteWorklistKey))
                        {
                            DataRow drHelper = dtCandidatesHelper.NewRow();

                            foreach (DataColumn dc in dtCandidatesHelper.Columns)
                            {
                                drHelper[dc.ColumnName] = dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow][dc.ColumnName];
                            }

                            dtCandidatesHelper.Rows.Add(drHelper);
                        }
                    }

                    //Disabling link\unlink current for groups (and not valid candidates)
                    if (rcNew.SiteWorklistKey == rctCurrentContext.SiteWorklistKey && !bUnlinkCurrentFromGroup 
                            && (!(gcsCurrentContext.Count > 2 && fmMode != FormMode.CAF) || rctCurrentContext.DSC.ppsDetail.LINKED_REPORT.Rows.Count < 1))
                    {
                        dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows[iRow]["DISABLED"] = true;
                    }
                }
            }

            Logger.Log(125515, "RefreshCandidatesList ended");

            return dsLinkCandidates;
        }

        private void CloseLinkForm()
        {
            // Does nothing when there is no live form or when a close is already running. The
            // guard matters because the modal message box keeps handling events, and another
            // context change arriving meanwhile would call this method again.
            if (frmLinkForm != null && !frmLinkForm.Disposing && !frmLinkForm.IsDisposed && !bIsFormClosing)
            {
                bIsFormClosing = true;

                Logger.Log(125515, "CloseLinkForm started");

                // The user is told first, then the form closes, which runs frmLinkForm_FormClosed;
                // no save is attempted.
                MessageBoxCS.Show("Due to context switch, link manager will close and changes will not be saved", "Link Manager closing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                frmLinkForm.Close();
                frmLinkForm = null;

                Logger.Log(125515, "CloseLinkForm ended");

                bIsFormClosing = false;
            }
        }

        /// <summary>
        /// Reload method handed to the grid in frmLinkForm_Shown. It re-fetches the patient's
        /// candidates, adds and resets the DISABLED column, and re-applies the validation rules
        /// through RefreshCandidatesList; with no form open it returns null and fetches nothing.
        /// </summary>
        private GridDataContainer RefreshAll(List<PagedFilter> pfFilters, List<PagedSort> psSorts)
        {
            if (frmLinkForm != null)
            {
                dsLinkCandidates = RISDataStore.getInstance().GetLinkCandidates(rctCurrentContext.PatientPK);

                //Adding a disabled column to be used to disable the current study
                dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Columns.Add(new DataColumn("DISABLED", typeof(bool)));

                foreach (DataRow dr in dsLinkCandidates.DataSet.Tables[SITE_WL_TABLE_NAME].Rows)
                {
                    dr["DISABLED"] = false;
                }

                // The result is stored back in dsLinkCandidates, so it becomes null if the form
                // was closed during the rebuild.
                dsLinkCandidates = RefreshCandidatesList();

                return dsLinkCandidates;
            }

            return null;
        }
        #endregion
    }
}
