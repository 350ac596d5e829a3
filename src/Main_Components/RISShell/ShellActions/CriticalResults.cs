/*
 * Runs the worklist shell actions for CRN messages, choosing among create, external create,
 * distribute, edit, accept and retry by the form name given to Initialize. The editing actions
 * build a DataWindowDialogCRN over copies of the study's data sets, adding a template
 * MessagingDetail row when none exists, and after OK merge the dialog's changed messaging data
 * back into the live sets. The dialog's create-new and view-prior buttons call back into
 * createNewCRN and viewPriorCRN, which share mCRNDialog with DoAction. The prior viewer keeps its
 * position in the mCurrentPriorShowed and mMaxPriorVersion fields, which its previous and next
 * handlers move between 1 and the newest prior version.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.CRN;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.Configuration;

#endregion
namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary> 
    /// This class handles text information for the Critical Results.
    /// </summary>
    class CriticalResults : WorklistRelatedShellActionBase
    {
        #region fields

        /// <summary>
        /// Set only by Initialize; selects the switch branch in DoAction, and while it stays empty
        /// DoAction shows the select-row message instead of acting.
        /// </summary>
        String mFormName = String.Empty;
        /// <summary>
        /// The active MDI child captured by the "Create" branch; its data window container supplies
        /// the data sets that are edited.
        /// </summary>
        ContextAwareForm mContextAwareForm = null;
        /// <summary>
        /// Rebuilt on each Retry run; collects the worklist keys that could not be locked or have
        /// no message key, so they can be reselected.
        /// </summary>
        List<decimal> FailedAction = null;
        /// <summary>
        /// Shared with the createNewCRN and viewPriorCRN handlers, which read and change its mData
        /// while the dialog is open.
        /// </summary>
        DataWindowDialogCRN mCRNDialog = null;
        /// <summary>
        /// The prior version shown in the priors dialog; kept between 1 and mMaxPriorVersion by
        /// showPreviousCRN and showNextCRN.
        /// </summary>
        private int mCurrentPriorShowed = 0;
        /// <summary>
        /// The newest prior version, one less than the current message version, set when the priors
        /// dialog opens.
        /// </summary>
        private decimal mMaxPriorVersion = 0;
        /// <summary>
        /// All prior versions fetched by message key; displayRequiredCRNversion copies one version
        /// at a time out of it.
        /// </summary>
        private MessagingDetail mPriorsMessagingDetail = null;
        /// <summary>
        /// The read-only priors dialog whose previous and next buttons drive showPreviousCRN and
        /// showNextCRN.
        /// </summary>
        private DataWindowDialogCRN mPriorsDW = null;

        #endregion

        #region Overrides

        /// <summary>
        /// Only the "FormName" argument is read; other keys are ignored, and a missing key leaves
        /// mFormName empty.
        /// </summary>
        public override void Initialize(Dictionary<string, string> aArgs)
        {
            if (aArgs.ContainsKey("FormName"))
            {
                mFormName = aArgs["FormName"];
            }

        }

        public override void DoAction()
        {
            // Every action needs a form name, a current context and exactly one selected worklist
            // row; otherwise the select-row message is shown.
            if (mFormName != String.Empty && RISShellView.getInstance().CurrentContext != null && RISShellView.getInstance().CurrentContexts.Count == 1)
            {
                switch (mFormName)
                {
                    case "Create":
                        // The create path edits the data already loaded in the active form rather
                        // than reloading from the store, and needs full access.
                        if (AuthorizationManager.GetAuthLevel("UI.CriticalResults.CriticalResultsCreate", UserContext.getInstance().userPersonKey) == AuthLevelEnum.FullAccess)
                        {
                            // Only a ContextAwareForm carries the data window container used
                            // below, so any other active child ends the action silently.
                            if (!(RISShellView.getInstance().ActiveMdiChild is ContextAwareForm))
                                break;
                            mContextAwareForm = (ContextAwareForm)RISShellView.getInstance().ActiveMdiChild;
                            bool hasPressedCreate = false;
                            try
                            {
                                // The flag is raised only while the helper is running and is
                                // lowered again in the finally block, even when the dialog throws.
                                if (RisPacsCommunicationHelper.Instance.HelperStarted())
                                {
                                    RisPacsCommunicationHelper.Instance.IsCRNWindowOpened = true;
                                }

                                var dwc = ControlHelper.FindDWC(mContextAwareForm);

                                mCRNDialog = new DataWindowDialogCRN();
                                mCRNDialog.createNew += new CRNVersions(createNewCRN);
                                mCRNDialog.viewPrior += new CRNVersions(viewPriorCRN);
                                mCRNDialog.DataWindowName = GUIConfiguration.getInstance().DataWindowsForCriticalResult;
                                var mCopiedData = new List<DataSet>();
                                bool hasCRN = false;

                                bool orginalContextHasChanges = mContextAwareForm.HasChanges;
                                // The active sets are added by reference, not copied, so later
                                // merges into mCopiedData change the form's live data.
                                foreach (DataSet ds in dwc.GetActiveSets())
                                {
                                    mCopiedData.Add(ds);
                                }
                                mCRNDialog.LinkedToGrid = false;

                                bool isCRNPopulated = false;

                                mCRNDialog.mData = new List<DataSet>();
                                decimal crnVersion = 0;
                                decimal crnKey = 0;
                                // Records whether a MessagingDetail set exists and, if it has a
                                // message row, its version and key; the dialog gets its own
                                // copies.
                                foreach (DataSet ds in mCopiedData)
                                {
                                    if (ds is MessagingDetail)
                                    {
                                        hasCRN = true;
                                        MessagingDetail tempMD = (MessagingDetail)ds;
                                        if (tempMD.MESSAGE.Rows.Count > 0)
                                        {
                                            isCRNPopulated = true;
                                            crnVersion = tempMD.MESSAGE[0].VERSION;
                                            crnKey = tempMD.MESSAGE[0].MESSAGE_KEY;
                                        }
                                    }
                                    mCRNDialog.mData.Add(ds.Copy());
                                    // Accepting changes on each copy makes the dialog start from a
                                    // clean baseline, so only edits made inside the dialog show as
                                    // changes.
                                    mCRNDialog.mData[mCRNDialog.mData.Count - 1].AcceptChanges();
                                }

                                // A template message is built when there is no MessagingDetail set
                                // or when that set has no message row.
                                if (!hasCRN || (hasCRN && !isCRNPopulated))
                                {
                                    MessagingDetail md = new MessagingDetail();
                                    MessagingDetail.MESSAGERow nmr = md.MESSAGE.NewMESSAGERow();

                                    MessagePriority mp = new MessagePriority();
                                    RISDataStore.getInstance().loadLookupTable(mp);

                                    Modality md1 = new Modality();
                                    md1 = (Modality)RISDataStore.getInstance().getLookupTable(md1.DataSetName);
                                    string Heirarchy = "null";
                                    // The organization hierarchy comes from the modality of the
                                    // first SPS row; without a match, Heirarchy stays the text
                                    // null so the filter expression below still parses.
                                    if (mContextAwareForm.CurrentContext.DSC.spsDetail.SPS.Count > 0 && md1.MODALITY.Select("MODALITY_KEY = " + mContextAwareForm.CurrentContext.DSC.spsDetail.SPS[0].MODALITY_KEY).Length > 0)
                                    {
                                        decimal ORG_STRUCTURE_KEY = ((Modality.MODALITYRow)md1.MODALITY.Select("MODALITY_KEY = " + mContextAwareForm.CurrentContext.DSC.spsDetail.SPS[0].MODALITY_KEY)[0]).ORG_STRUCTURE_KEY;
                                        Heirarchy = OrganizationStructureHelper.GetOrgHeirarchyFromSon(ORG_STRUCTURE_KEY);
                                    }

                                    // Filtering and sorting a copy leaves the loaded lookup
                                    // table's own default view untouched.
                                    var fullMP = (MessagePriority.MESSAGE_PRIORITYDataTable)mp.MESSAGE_PRIORITY.Copy();
                                    fullMP.DefaultView.RowFilter = string.Format("ORG_STRUCTURE_KEY is null or ORG_STRUCTURE_KEY in ({0})", Heirarchy);
                                    fullMP.DefaultView.Sort = "SEQUENCE_ID ASC";
                                    // The default priority is the lowest SEQUENCE_ID among
                                    // priorities that are global or belong to the hierarchy; with
                                    // none left, the key is not set.
                                    if (fullMP.DefaultView.Count > 0)
                                    {
                                        nmr.MESSAGE_PRIORITY_KEY = (decimal)fullMP.DefaultView[0]["MESSAGE_PRIORITY_KEY"];
                                    }
                                    nmr.CREATED_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
                                    nmr.CREATED_DATE = DateTime.Now;
                                    nmr.RETRY = 0;
                                    if (crnVersion != 0)
                                    {
                                        nmr.VERSION = crnVersion;
                                    }
                                    else
                                    {
                                        nmr.VERSION = 1; // this is just a template of CRN - it will never be saved by user, but saved by CRN Dialog - version will set up by it
                                    }


                                    // The row stays in the Added state and md.Copy keeps that
                                    // state, so the dialog treats the template as a new message.
                                    md.MESSAGE.AddMESSAGERow(nmr);
                                    DataTableHelper.SetDefaultValueFlag(nmr, null, true);
                                    // Assigning the template to the context's messageDetail lets
                                    // the read-only check below read it, and keeps it in the live
                                    // data once merged.
                                    mContextAwareForm.CurrentContext.DSC.messageDetail = md;
                                    mCopiedData.Add(md);
                                    mCRNDialog.mData.Add(md.Copy());
                                }


                                mCRNDialog.Text = "Critical Results";

                                mCRNDialog.blnManageRowStates = true;
                                // An accepted message opens read-only; a new version may be
                                // created only when the acceptance is in the original row and the
                                // version is unchanged since load.
                                if (mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE.Count > 0
                                    && !mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE[0].IsACCEPTED_BY_PERSON_KEYNull())
                                {
                                    mCRNDialog.ReadOnly = true;
                                    mCRNDialog.EnableCreateNewBtn();
                                    if (!(mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE.Select(String.Empty, String.Empty, DataViewRowState.OriginalRows).Length > 0
                                       &&
                                       mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE[0][mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE.ACCEPTED_BY_PERSON_KEYColumn.ColumnName, DataRowVersion.Original] != DBNull.Value
                                       &&
                                       mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE[0][mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE.VERSIONColumn.ColumnName, DataRowVersion.Original].ToString() == mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE[0][mContextAwareForm.CurrentContext.DSC.messageDetail.MESSAGE.VERSIONColumn.ColumnName, DataRowVersion.Current].ToString()
                                       ))
                                        mCRNDialog.DisableCreateNewBtn();
                                }
                                else
                                    mCRNDialog.DisableCreateNewBtn();

                                // Version 0 (no message) or 1 has no earlier version, so view
                                // prior is disabled; for example version 3 leaves it enabled.
                                if (crnVersion < 2) mCRNDialog.DisableViewPriorBtn();

                                mCRNDialog.InitDW();

                                mCRNDialog.MakeSureContainerHasNoChangesAfterLoad = null;
                                // The form's container is passed to the dialog only when the form
                                // had no pending changes before the dialog opened.
                                if (!orginalContextHasChanges) mCRNDialog.MakeSureContainerHasNoChangesAfterLoad = dwc;

                                if (mCRNDialog.ShowDialog(RISShellView.getInstance()) == DialogResult.OK)
                                {
                                    // The form is marked changed on OK so the merged messaging
                                    // data is picked up by the form's own save.
                                    mContextAwareForm.HasChanges = true;
                                    foreach (DataSet dataS in mCRNDialog.mData)
                                    {
                                        if (dataS.DataSetName == "MessagingDetail")
                                        {
                                            if (dataS.HasChanges())
                                            {

                                                //We have to update the CRN Version of mCopiedData
                                                //This is needed,
                                                //Because, after creating a CRN with version 1, they clicked the CRN button again and creates a 2nd CRN with version 2
                                                //We didn't set the mCopiedData to the 2nd CRNs newly generated by the user
                                                //We will first clear away every data for that particular DataSet because its not correct, we then merges the mData to mCopiedData
                                                MessagingDetail tmpData = dataS as MessagingDetail;
                                                foreach (DataSet tmpDs in mCopiedData)
                                                {
                                                    if (tmpDs.DataSetName == "MessagingDetail")
                                                    {
                                                        MessagingDetail tmpMd = tmpDs as MessagingDetail;
                                                        // If the dialog now holds a different version (for
                                                        // example 3 after createNewCRN on version 2), the
                                                        // old version's tables are cleared so the merge
                                                        // leaves only the new rows.
                                                        if (tmpMd.MESSAGE.Count > 0 && tmpData.MESSAGE.Count > 0 && tmpMd.MESSAGE[0].VERSION != tmpData.MESSAGE[0].VERSION)
                                                        {
                                                            foreach (DataTable dt in tmpDs.Tables)
                                                            {
                                                                dt.Clear();
                                                            }
                                                        }
                                                    }
                                                    // Only sets named MessagingDetail reach this point,
                                                    // so the changes merge into the matching set in
                                                    // mCopiedData.
                                                    if (dataS.DataSetName == tmpDs.DataSetName)
                                                    {
                                                        tmpDs.Merge(dataS.GetChanges());
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    MessagingDetail oldMD = null;
                                    foreach (DataSet dsa in mCopiedData)
                                    {
                                        if (dsa is MessagingDetail)
                                        {
                                            // A newly added message gets the creator and creation
                                            // time of this confirmation rather than of the moment
                                            // the template was built.
                                            if (((MessagingDetail)dsa).MESSAGE[0].RowState == DataRowState.Added)
                                            {
                                                ((MessagingDetail)dsa).MESSAGE[0].CREATED_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
                                                ((MessagingDetail)dsa).MESSAGE[0].CREATED_DATE = DateTime.Now;

                                            }
                                            // For an accepted message, the first recipient row
                                            // whose person key matches the acceptor gets the
                                            // configured accept status.
                                            if (!((MessagingDetail)dsa).MESSAGE[0].IsACCEPTED_BY_PERSON_KEYNull())
                                            {
                                                MessagingDetail.MESSAGE_RECIPIENTSRow[] recps = (MessagingDetail.MESSAGE_RECIPIENTSRow[])((MessagingDetail)dsa).MESSAGE_RECIPIENTS.Select(
                                                    ((MessagingDetail)dsa).MESSAGE_RECIPIENTS.RECIPIENT_PERSON_KEYColumn.ColumnName
                                                    + " = " + ((MessagingDetail)dsa).MESSAGE[0].ACCEPTED_BY_PERSON_KEY);
                                                if (recps.Length > 0)
                                                    recps[0].MESSAGE_STATUS_KEY = GUIConfiguration.getInstance().MessageAcceptStatus;
                                            }
                                            // The modified date is stamped only when HasChanges
                                            // finds a real value difference, not just a row state
                                            // change.
                                            if (HasChanges((MessagingDetail)dsa)) ((MessagingDetail)dsa).MESSAGE[0].LAST_MODIFIED_DATE = DateTime.Now;
                                            // Every current (non-deleted) recipient row is given
                                            // the message version, so recipients stay in step
                                            // after createNewCRN bumped it.
                                            crnVersion = ((MessagingDetail)dsa).MESSAGE[0].VERSION;
                                            foreach (MessagingDetail.MESSAGE_RECIPIENTSRow mrr in ((MessagingDetail)dsa).MESSAGE_RECIPIENTS.Select(String.Empty, String.Empty, DataViewRowState.CurrentRows))
                                            {
                                                mrr.VERSION = crnVersion;
                                            }
                                        }
                                    }
                                }
                                // The dialog data is cleared whether the user pressed OK or
                                // cancelled.
                                mCRNDialog.Clear();
                            }
                            finally
                            {
                                if (RisPacsCommunicationHelper.Instance.HelperStarted())
                                {
                                    RisPacsCommunicationHelper.Instance.IsCRNWindowOpened = false;
                                }
                            }
                        }
                        else
                        {
                            // Shown when the user lacks full access to the create action.
                            MessageBoxCS.Show("User is not allowed to create critical result notification.");
                        }
                        break;
                    // These three actions reload the study's data from the store by PPS key
                    // instead of using the open form, and save through the store themselves.
                    case "CreateExternal":
                    case "Distribute":
                    case "Edit":
                        // Declared outside try so the finally block can release the lock only when
                        // one was obtained.
                        LockResult lr = null;
                        try
                        {
                            if (RISShellView.getInstance().CurrentContext == null)
                            {
                                MessageBoxCS.Show("Please select a study from the worklist.");
                                return;
                            }
                            if (mFormName == "CreateExternal")
                            {
                                // An external create with no message key needs the external create
                                // right; when a message already exists it needs the distribute
                                // right instead.
                                if (RISShellView.getInstance().CurrentContext.CRMessageKey == 0 && AuthorizationManager.GetAuthLevel("UI.CriticalResults.CriticalResultsCreateExternal", UserContext.getInstance().userPersonKey) != AuthLevelEnum.FullAccess)
                                {
                                    MessageBoxCS.Show("User is not allowed to create critical result notification.");
                                    return;
                                }
                                else if (RISShellView.getInstance().CurrentContext.CRMessageKey != 0 && AuthorizationManager.GetAuthLevel("UI.CriticalResults.CriticalResultsDistribute", UserContext.getInstance().userPersonKey) != AuthLevelEnum.FullAccess)
                                {
                                    MessageBoxCS.Show("User is not allowed to distribute critical result notification.");
                                    return;
                                }
                            }
                            // Distribute and Edit both need an existing message key plus their own
                            // right; each failed check returns, and the finally block still
                            // refreshes the worklist.
                            if (mFormName == "Distribute")
                            {
                                if (RISShellView.getInstance().CurrentContext.CRMessageKey == 0)
                                {
                                    MessageBoxCS.Show("Critical result notification does not exist.");
                                    return;
                                }
                                else
                                {
                                    if (AuthorizationManager.GetAuthLevel("UI.CriticalResults.CriticalResultsDistribute", UserContext.getInstance().userPersonKey) != AuthLevelEnum.FullAccess)
                                    {
                                        MessageBoxCS.Show("User is not allowed to distribute critical result notification.");
                                        return;
                                    }
                                }
                            }
                            if (mFormName == "Edit")
                            {
                                if (RISShellView.getInstance().CurrentContext.CRMessageKey == 0)
                                {
                                    MessageBoxCS.Show("Critical result notification does not exist.");
                                    return;
                                }
                                else
                                {
                                    if (AuthorizationManager.GetAuthLevel("UI.CriticalResults.CriticalResultsEdit", UserContext.getInstance().userPersonKey) != AuthLevelEnum.FullAccess)
                                    {
                                        MessageBoxCS.Show("User is not allowed to edit critical result notification.");
                                        return;
                                    }
                                }
                            }
                            // The whole patient-related worklist data is locked before loading, so
                            // no other user edits it while the dialog is open.
                            lr = RISDataStore.getInstance().LockWLData(RISShellView.getInstance().CurrentContext.SiteWorklistKey, -1, LockRowsType.AllRelaredToPatientLogic, RISDataStore.LockStatusType.Locked);
                            if (!lr.WasLockObtained)
                            {
                                MessageBoxCS.Show("Study is locked by another user");
                                return;
                            }
                            // Fresh data from the store; its sets make up the working list, and
                            // null entries are skipped.
                            DataSetContainer dsContainer = RISDataStore.getInstance().getDictationAndReport(RISShellView.getInstance().CurrentContext.PPSKEY);

                            mCRNDialog = new DataWindowDialogCRN();
                            mCRNDialog.createNew += new CRNVersions(createNewCRN);
                            mCRNDialog.viewPrior += new CRNVersions(viewPriorCRN);
                            mCRNDialog.DataWindowName = GUIConfiguration.getInstance().DataWindowsForCriticalResult;
                            var mCopiedData = new List<DataSet>();
                            bool hasCRN = false;

                            foreach (DataSet ds in dsContainer.toDataSetArrayList())
                            {
                                if (ds != null) mCopiedData.Add(ds);
                            }
                            mCRNDialog.LinkedToGrid = false;

                            bool isCRNPopulated = false;

                            mCRNDialog.mData = new List<DataSet>();
                            decimal crnVersion = 0;
                            decimal crnKey = 0;
                            // Same scan as the create path: note version and key of an existing
                            // message and give the dialog clean copies.
                            foreach (DataSet ds in mCopiedData)
                            {
                                if (ds is MessagingDetail)
                                {
                                    hasCRN = true;
                                    MessagingDetail tempMD = (MessagingDetail)ds;
                                    if (tempMD.MESSAGE.Rows.Count > 0)
                                    {
                                        isCRNPopulated = true;
                                        crnVersion = tempMD.MESSAGE[0].VERSION;
                                        crnKey = tempMD.MESSAGE[0].MESSAGE_KEY;
                                    }
                                }
                                mCRNDialog.mData.Add(ds.Copy());
                                mCRNDialog.mData[mCRNDialog.mData.Count - 1].AcceptChanges();
                            }

                            // Template built as in the create path, with the modality taken from
                            // the loaded container instead of the form's context.
                            if (!hasCRN || (hasCRN && !isCRNPopulated))
                            {
                                MessagingDetail md = new MessagingDetail();
                                MessagingDetail.MESSAGERow nmr = md.MESSAGE.NewMESSAGERow();

                                MessagePriority mp = new MessagePriority();
                                RISDataStore.getInstance().loadLookupTable(mp);
                                Modality md1 = new Modality();
                                md1 = (Modality)RISDataStore.getInstance().getLookupTable(md1.DataSetName);
                                string Heirarchy = "null";
                                if (dsContainer.spsDetail.SPS.Count > 0 && md1.MODALITY.Select("MODALITY_KEY = " + dsContainer.spsDetail.SPS[0].MODALITY_KEY).Length > 0)
                                {
                                    decimal ORG_STRUCTURE_KEY = ((Modality.MODALITYRow)md1.MODALITY.Select("MODALITY_KEY = " + dsContainer.spsDetail.SPS[0].MODALITY_KEY)[0]).ORG_STRUCTURE_KEY;
                                    Heirarchy = OrganizationStructureHelper.GetOrgHeirarchyFromSon(ORG_STRUCTURE_KEY);
                                }

                                var fullMP = (MessagePriority.MESSAGE_PRIORITYDataTable)mp.MESSAGE_PRIORITY.Copy();
                                fullMP.DefaultView.RowFilter = string.Format("ORG_STRUCTURE_KEY is null or ORG_STRUCTURE_KEY in ({0})", Heirarchy);
                                fullMP.DefaultView.Sort = "SEQUENCE_ID ASC";
                                if (fullMP.DefaultView.Count > 0)
                                    nmr.MESSAGE_PRIORITY_KEY = (decimal)fullMP.DefaultView[0]["MESSAGE_PRIORITY_KEY"];
                                nmr.CREATED_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
                                nmr.CREATED_DATE = DateTime.Now;
                                nmr.RETRY = 0;
                                if (crnVersion != 0)
                                {
                                    nmr.VERSION = crnVersion;
                                }
                                else
                                {
                                    nmr.VERSION = 1; // this is just a template of CRN - it will never be saved by user, but saved by CRN Dialog - version will set up by it
                                }
                                
                                md.MESSAGE.AddMESSAGERow(nmr);
                                DataTableHelper.SetDefaultValueFlag(nmr, null, true);
                                // The template goes into the container so that UpdateCRNMessage
                                // below saves it together with the rest of the container.
                                dsContainer.messageDetail = md;
                                mCopiedData.Add(md);
                                mCRNDialog.mData.Add(md.Copy());
                            }

                            // The dialog title follows the action chosen.
                            if (mFormName == "CreateExternal")
                                mCRNDialog.Text = "Create Critical Results";
                            else if (mFormName == "Distribute")
                                mCRNDialog.Text = "Distribute Critical Results";
                            else if (mFormName == "Edit")
                                mCRNDialog.Text = "Edit Critical Results";
                            else
                                mCRNDialog.Text = "Critical Results";

                            mCRNDialog.blnManageRowStates = true;
                            // Here acceptance alone enables create new, with no check of the
                            // original row or version as in the create path.
                            if (dsContainer.messageDetail.MESSAGE.Count > 0
                                && !dsContainer.messageDetail.MESSAGE[0].IsACCEPTED_BY_PERSON_KEYNull())
                            {
                                mCRNDialog.ReadOnly = true;
                                mCRNDialog.EnableCreateNewBtn();
                            }
                            else
                                mCRNDialog.DisableCreateNewBtn();

                            if (crnVersion < 2) mCRNDialog.DisableViewPriorBtn();

                            mCRNDialog.InitDW();
                            // No form container is involved in this path, so none is passed to the
                            // dialog.
                            mCRNDialog.MakeSureContainerHasNoChangesAfterLoad = null;

                            if (mCRNDialog.ShowDialog(RISShellView.getInstance()) == DialogResult.OK)
                            {
                                //We have to update the CRN Version of mCopiedData
                                //This is needed,
                                //Because, after creating a CRN with version 1, they clicked the CRN button again and creates a 2nd CRN with version 2
                                //We didn't set the mCopiedData to the 2nd CRNs newly generated by the user
                                //We will first clear away every data for that particular DataSet because its not correct, we then merges the mData to mCopiedData
                                foreach (DataSet ds in mCRNDialog.mData)
                                {
                                    if (ds.DataSetName == "MessagingDetail")
                                    {
                                        if (ds.HasChanges())
                                        {
                                            MessagingDetail tmpData = ds as MessagingDetail;
                                            foreach (DataSet tmpDs in mCopiedData)
                                            {
                                                if (tmpDs.DataSetName == "MessagingDetail")
                                                {
                                                    MessagingDetail tmpMd = tmpDs as MessagingDetail;
                                                    if (tmpMd.MESSAGE.Count > 0 && tmpData.MESSAGE.Count > 0 && tmpMd.MESSAGE[0].VERSION != tmpData.MESSAGE[0].VERSION)
                                                    {
                                                        foreach (DataTable dt in tmpDs.Tables)
                                                        {
                                                            dt.Clear();
                                                        }
                                                    }
                                                }
                                                if (ds.DataSetName == tmpDs.DataSetName)
                                                {
                                                    tmpDs.Merge(ds.GetChanges());
                                                }
                                            }
                                        }
                                    }
                                }

                                MessagingDetail oldMD = null;
                                // Same post-processing as the create path: stamp new rows, set the
                                // acceptor's recipient status, stamp the modified date and align
                                // recipient versions.
                                foreach (DataSet ds in mCopiedData)
                                {
                                    if (ds is MessagingDetail)
                                    {
                                        if (((MessagingDetail)ds).MESSAGE[0].RowState == DataRowState.Added)
                                        {
                                            ((MessagingDetail)ds).MESSAGE[0].CREATED_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
                                            ((MessagingDetail)ds).MESSAGE[0].CREATED_DATE = DateTime.Now;

                                        }
                                        if (!((MessagingDetail)ds).MESSAGE[0].IsACCEPTED_BY_PERSON_KEYNull())
                                        {
                                            MessagingDetail.MESSAGE_RECIPIENTSRow[] recps = (MessagingDetail.MESSAGE_RECIPIENTSRow[])((MessagingDetail)ds).MESSAGE_RECIPIENTS.Select(
                                                ((MessagingDetail)ds).MESSAGE_RECIPIENTS.RECIPIENT_PERSON_KEYColumn.ColumnName
                                                + " = " + ((MessagingDetail)ds).MESSAGE[0].ACCEPTED_BY_PERSON_KEY);
                                            if (recps.Length > 0)
                                                recps[0].MESSAGE_STATUS_KEY = GUIConfiguration.getInstance().MessageAcceptStatus;
                                        }
                                        if (HasChanges((MessagingDetail)ds)) ((MessagingDetail)ds).MESSAGE[0].LAST_MODIFIED_DATE = DateTime.Now;
                                        crnVersion = ((MessagingDetail)ds).MESSAGE[0].VERSION;
                                        foreach (MessagingDetail.MESSAGE_RECIPIENTSRow mrr in ((MessagingDetail)ds).MESSAGE_RECIPIENTS.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                                        {
                                            mrr.VERSION = crnVersion;
                                        }
                                    }
                                }

                                // Distribution and saving happen only when the active form is not
                                // a ContextAwareDiagnose.
                                if (Form.ActiveForm is ContextAwareDiagnose == false)
                                {
                                    // Only external create and distribute send the message out;
                                    // edit only saves.
                                    if (mFormName == "CreateExternal" || mFormName == "Distribute")
                                        CRNHelper.DistributeCRN(dsContainer);
                                    // The break keeps the save to one call even if several
                                    // MessagingDetail sets are present.
                                    foreach (DataSet ds in mCopiedData)
                                    {
                                        if (ds is MessagingDetail)
                                        {
                                            RISDataStore.getInstance().UpdateCRNMessage(dsContainer);
                                            break;
                                        }
                                    }
                                }
                            }
                            // The dialog data is cleared whether the user pressed OK or cancelled.
                            mCRNDialog.Clear();
                        }
                        finally
                        {
                            // Runs on every exit, including the early permission returns: the lock
                            // is released only if it was obtained, and the worklist is always
                            // refreshed.
                            if (lr != null && lr.WasLockObtained)
                                RISDataStore.getInstance().UnlockWLData(RISShellView.getInstance().CurrentContext.SiteWorklistKey);
                            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                        }
                        break;
                    case "Accept":
                        // Accept needs full access; without it the case ends without any message.
                        if (AuthorizationManager.GetAuthLevel("UI.CriticalResults.CriticalResultsAccept", UserContext.getInstance().userPersonKey) == AuthLevelEnum.FullAccess)
                        {
                            LockResult lr1 = RISDataStore.getInstance().LockWLData(RISShellView.getInstance().CurrentContext.SiteWorklistKey, -1, LockRowsType.AllRelaredToPatientLogic, RISDataStore.LockStatusType.Locked);
                            // The store data is touched only with the lock held, and the unlock in
                            // finally runs even if loading or accepting throws.
                            if (lr1.WasLockObtained)
                            {
                                try
                                {
                                    DataSetContainer dsContainer = RISDataStore.getInstance().getDictationAndReport(RISShellView.getInstance().CurrentContext.PPSKEY);
                                    if (dsContainer.messageDetail.MESSAGE.Count > 0)
                                    {
                                        // The current user must be a recipient with
                                        // ALLOWED_TO_ACCEPT equal to "Y"; only the first matching
                                        // recipient row is checked.
                                        MessagingDetail.MESSAGE_RECIPIENTSRow[] mr = (dsContainer.messageDetail.MESSAGE_RECIPIENTS.Select(
                                            dsContainer.messageDetail.MESSAGE_RECIPIENTS.RECIPIENT_PERSON_KEYColumn.ColumnName + " = " + UserContext.getInstance().userPersonKey) as MessagingDetail.MESSAGE_RECIPIENTSRow[]);
                                        if (mr.Length > 0 && mr[0].ALLOWED_TO_ACCEPT == "Y")
                                            RISDataStore.getInstance().setMessageAccepted(RISShellView.getInstance().CurrentContext.CRMessageKey);
                                        else
                                        {
                                            MessageBoxCS.Show("Current user is not allowed to accept this CRN.");
                                        }
                                    }
                                    else
                                    {
                                        MessageBoxCS.Show("CRN does not exist for the study.");
                                    }
                                }
                                finally
                                {
                                    RISDataStore.getInstance().UnlockWLData(RISShellView.getInstance().CurrentContext.SiteWorklistKey);
                                }
                            }
                            else
                            {
                                MessageBoxCS.Show("Study is locked by another user");
                            }
                            // The worklist is refreshed whether or not the lock was obtained.
                            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                        }
                        break;
                    case "Retry":
                        // Retry goes through the selected contexts, locking each one on its own
                        // and releasing it in finally.
                        if (AuthorizationManager.GetAuthLevel("UI.CriticalResults.CriticalResultsRetry", UserContext.getInstance().userPersonKey) == AuthLevelEnum.FullAccess)
                        {

                            FailedAction = new List<decimal>();

                            foreach (RISContext rc in RISShellView.getInstance().CurrentContexts)
                            {
                                LockResult lr2 = RISDataStore.getInstance().LockWLData(rc.SiteWorklistKey, -1, LockRowsType.AllRelaredToPatientLogic, RISDataStore.LockStatusType.Locked);
                                if (lr2.WasLockObtained)
                                {
                                    try
                                    {
                                        // Only rows with a message key can be retried; rows
                                        // without one, and rows whose lock failed, are recorded as
                                        // failed.
                                        if (rc.CRMessageKey != 0)
                                        {
                                            RISDataStore.getInstance().setMessageRetry(rc.CRMessageKey); 
                                        }
                                        else
                                        {
                                            FailedAction.Add(rc.SiteWorklistKey);
                                        }
                                    }
                                    finally
                                    {
                                        RISDataStore.getInstance().UnlockWLData(rc.SiteWorklistKey);
                                    }
                                }
                                else
                                {
                                    FailedAction.Add(rc.SiteWorklistKey);
                                }
                            }



                            // Failed rows are reselected in the worklist with one shared message.
                            if (FailedAction.Count > 0)
                            {
                                RISShellView.getInstance().WorklistReselectFailedItems(FailedAction, "The selected items could not be retried.");
                            }

                            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Shown whenever the form name is empty, no context is current, or more or fewer
                // than one row is selected.
                MessageBoxCS.Show("Please select a single valid row from the worklist", "Selece row", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Returns true on any added or deleted row; a modified row counts only if some column's
        /// original text differs from its current text, so a value set back to its original does
        /// not count.
        /// </summary>
        bool HasChanges(MessagingDetail md)
        {
            foreach (System.Data.DataTable dt in md.Tables)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr.RowState == DataRowState.Added || dr.RowState == DataRowState.Deleted) return true;
                    if (dr.RowState == DataRowState.Modified)
                    {
                        foreach (DataColumn dc in dt.Columns)
                        {
                            // Values are compared as strings, so DBNull and an empty string
                            // compare as equal.
                            if (dr[dc.ColumnName, DataRowVersion.Original].ToString() != dr[dc.ColumnName].ToString())
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Opens a read-only viewer on earlier versions of the message shown in mCRNDialog,
        /// starting at the version just before the current one.
        /// </summary>
        private void viewPriorCRN()
        {

            foreach (DataSet ds in mCRNDialog.mData)
            {
                if (ds is MessagingDetail)
                {
                    MessagingDetail tempMD = (MessagingDetail)ds;
                    if (tempMD.MESSAGE.Rows.Count > 0)
                    {
                        // For current version 4, the viewer starts at version 3, and 3 is also the
                        // highest version next can reach.
                        mCurrentPriorShowed = (int)tempMD.MESSAGE[0].VERSION -1 ; // will show the one before CURRENT
                        mMaxPriorVersion = mCurrentPriorShowed;
                        mPriorsMessagingDetail = RISDataStore.getInstance().getPriorsByMessageKey(tempMD.MESSAGE[0].MESSAGE_KEY);
                        break;
                    }
                }
            }

            // A separate dialog whose previous and next buttons call back into this class to move
            // between prior versions.
            mPriorsDW = new DataWindowDialogCRN();
            mPriorsDW.handlerViewPriors = true;
            mPriorsDW.DataWindowName = GUIConfiguration.getInstance().DataWindowsForCriticalResult;
            mPriorsDW.showPrevious += new CRNVersions(showPreviousCRN);
            mPriorsDW.showNext += new CRNVersions(showNextCRN);
            mPriorsDW.mData = new List<DataSet>();
            // Non-messaging sets are copied as they are; the MessagingDetail set is replaced by a
            // copy holding a single version.
            foreach (DataSet ds in mCRNDialog.mData)
            {
                if (ds is MessagingDetail) // we need to select only one version of MESSAGINGDETAIL
                {
                    MessagingDetail copyDataSetWithOneVersion = new MessagingDetail();
                    // With a current version of 1 there is no prior, so the method returns without
                    // showing the dialog.
                    if (mCurrentPriorShowed < 1)
                        return;

                    // Prior message rows are read by position: version n is taken from row n - 1
                    // of the fetched priors, so version 3 uses row 2.
                    copyDataSetWithOneVersion.MESSAGE.Rows.Add(mPriorsMessagingDetail.MESSAGE[mCurrentPriorShowed - 1].ItemArray); // the latest version
                    // Recipients are picked by their VERSION column, so only the recipients of the
                    // shown version are copied.
                    MessagingDetail.MESSAGE_RECIPIENTSRow[] mr = (MessagingDetail.MESSAGE_RECIPIENTSRow[])
                        mPriorsMessagingDetail.MESSAGE_RECIPIENTS.Select(((MessagingDetail)ds).MESSAGE_RECIPIENTS.VERSIONColumn.ColumnName + " = " + mCurrentPriorShowed);
                    for (int i = 0; i < mr.Length; i++)
                    {
                        copyDataSetWithOneVersion.MESSAGE_RECIPIENTS.Rows.Add(mr[i].ItemArray);
                    }
                    mPriorsDW.mData.Add(copyDataSetWithOneVersion);
                }
                else
                {
                    mPriorsDW.mData.Add(ds.Copy());
                }
            }

            this.EnableDisableNextAndPreviousBtn();

            mPriorsDW.Text = "View Priors";
            mPriorsDW.ReadOnly = true;
            mPriorsDW.InitDW();
            mPriorsDW.BtnCancel.Text = "Close";
            mPriorsDW.ShowDialog(RISShellView.getInstance());
        }


        /// <summary>
        /// Rebuilds the priors dialog's messaging set in place for mCurrentPriorShowed, then
        /// updates the buttons and reloads the data window.
        /// </summary>
        private void displayRequiredCRNversion()
        {
            foreach (DataSet ds in mPriorsDW.mData)
            {
                if (ds is MessagingDetail)
                {
                    MessagingDetail copyDataSetWithOneVersion = ds as MessagingDetail;
                    // ds and copyDataSetWithOneVersion are the same object, so clearing ds empties
                    // the tables that are refilled just below.
                    ds.Clear();

                    copyDataSetWithOneVersion.MESSAGE.Rows.Add(mPriorsMessagingDetail.MESSAGE[mCurrentPriorShowed - 1].ItemArray);

                    MessagingDetail.MESSAGE_RECIPIENTSRow[] mr = (MessagingDetail.MESSAGE_RECIPIENTSRow[])
                        mPriorsMessagingDetail.MESSAGE_RECIPIENTS.Select(((MessagingDetail)ds).MESSAGE_RECIPIENTS.VERSIONColumn.ColumnName + " = " + mCurrentPriorShowed);
                    for (int i = 0; i < mr.Length; i++)
                    {
                        copyDataSetWithOneVersion.MESSAGE_RECIPIENTS.Rows.Add(mr[i].ItemArray);
                    }
                }
            }

            this.EnableDisableNextAndPreviousBtn();

            // Reloading the data window makes the dialog show the refilled rows.
            mPriorsDW.mDw.LoadData(null);
            mPriorsDW.Refresh();
        }

        /// <summary>
        /// Steps back one version, stopping at version 1.
        /// </summary>
        private void showPreviousCRN()
        {
            if (mCurrentPriorShowed > 1)
            {
                mCurrentPriorShowed--;
                this.displayRequiredCRNversion();
            }
        }

        /// <summary>
        /// Steps forward one version, stopping at mMaxPriorVersion.
        /// </summary>
        private void showNextCRN()
        {
            if (mCurrentPriorShowed < mMaxPriorVersion)
            {
                mCurrentPriorShowed++;
                this.displayRequiredCRNversion();
            }
        }

        /// <summary>
        /// Previous is off at version 1 and next is off at the newest prior; with a max of 3,
        /// position 1 enables only next and position 3 only previous.
        /// </summary>
        private void EnableDisableNextAndPreviousBtn()
        {
            if (mCurrentPriorShowed == 1)
            {
                mPriorsDW.DisablePrevious();
            }
            else
            {
                mPriorsDW.EnablePrevious();
            }

            if (mCurrentPriorShowed >= mMaxPriorVersion)
            {
                mPriorsDW.DisableNext();
            }
            else
            {
                mPriorsDW.EnableNext();
            }
        }

        /// <summary>
        /// After a confirmation, turns the dialog's current message into a new unsaved version that
        /// the user then edits and saves.
        /// </summary>
        private void createNewCRN()
        {
            if (DialogResult.Yes == MessageBoxCS.Show(RISShellView.getInstance(), "Are you sure you want to create new CRN?", "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
            {
                // Only the first MessagingDetail set is changed; the break ends the loop after it.
                foreach (DataSet ds in mCRNDialog.mData)
                {
                    if (ds is MessagingDetail)
                    {
                        MessagingDetail templateMessagingDetail = (MessagingDetail)ds;
                        foreach (DataTable dt in templateMessagingDetail.Tables)
                        {
                            // AcceptChanges puts every row in the Unchanged state first, which
                            // SetAdded requires, so that every row is then inserted as new.
                            dt.AcceptChanges();
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                dt.Rows[i].SetAdded();
                            }
                        }


                        // The new version starts unaccepted and undistributed.
                        if (!((MessagingDetail)ds).MESSAGE[0].IsACCEPTED_BY_PERSON_KEYNull())
                        {
                            templateMessagingDetail.MESSAGE[0].SetACCEPTED_BY_PERSON_KEYNull();
                            templateMessagingDetail.MESSAGE[0].SetACCEPTED_DATENull();
                        }

                        templateMessagingDetail.MESSAGE[0].SetDISTRIBUTION_DATENull();
                        // The version goes up by one, for example from 2 to 3, and the creation
                        // time is reset to now.
                        decimal newVersion = templateMessagingDetail.MESSAGE[0].VERSION + 1;
                        templateMessagingDetail.MESSAGE[0].VERSION = newVersion;
                        templateMessagingDetail.MESSAGE[0].CREATED_DATE = DateTime.Now;

                        ((MessagingDetail)ds).MESSAGE_RECIPIENTS.RECIPIENT_KEYColumn.ReadOnly = false;
                        // RECIPIENT_KEY is made writable for the loop and read-only again after
                        // it; recipients get temporary keys -1, -2, -3 for three rows, take the
                        // new version and lose their status.
                        decimal numberOfRecipients = ((MessagingDetail)ds).MESSAGE_RECIPIENTS.Count;
                        for (int i = 0; i < numberOfRecipients; i++)
                        {
                            ((MessagingDetail)ds).MESSAGE_RECIPIENTS[i].RECIPIENT_KEY = (decimal)((i + 1) * -1);
                            ((MessagingDetail)ds).MESSAGE_RECIPIENTS[i].VERSION = newVersion;
                            ((MessagingDetail)ds).MESSAGE_RECIPIENTS[i].SetMESSAGE_STATUS_KEYNull();
                        }
                        ((MessagingDetail)ds).MESSAGE_RECIPIENTS.RECIPIENT_KEYColumn.ReadOnly = true;
                        break;
                    }
                }

                // The dialog becomes editable and is reloaded; create new is disabled so only one
                // new version is made per opening, and view prior is enabled because the new
                // version is at least 2.
                mCRNDialog.ReadOnly = false;
                mCRNDialog.mDw.LoadData(null);
                mCRNDialog.Refresh();
                mCRNDialog.DisableCreateNewBtn();
                mCRNDialog.EnableViewPriorBtn();
            }
        }

        #endregion


    }
}
