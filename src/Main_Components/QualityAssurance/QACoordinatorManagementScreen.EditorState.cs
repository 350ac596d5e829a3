using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.QualityAssurance
{
    public partial class QACoordinatorManagementScreen : Velneto.LandeTor.UI.Main_Components.Base.RISForm
    {

        /// <summary>
        /// On filter organization change, filter the grids by the selected org structure
        /// </summary>
        /// <param name="sender">cmbFilterOrganization instance</param>
        /// <param name="e">Event args (not used)</param>
        private void cmbFilterOrganization_SelectedOrgChanged(object sender, Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.SelectedOrgChangedEventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("cmbFilterOrganization_SelectedOrgChanged Started");

            //If no data to filter, nothing to do
            if (m_dsQAWLConfig != null && m_dsQAWorklistView != null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("cmbFilterOrganization_SelectedOrgChanged Org structure filter was changed by the user, update the grids' filters");
                // Captured before the filters are applied, because applying a row filter can drop
                // the selected row and the later branch needs to know whether a selection existed.
                bool bKeepSelection = false;
                if (ugActiveQAList.Selected.Rows.Count > 0)
                {
                    //We have a selected row in the Active QA Lists grid, memorize
                    //the selection so we can try and keep the row selected after
                    //we change the datasource
                    bKeepSelection = true;
                }

                //Filter the QA Worklist configs grid - in addition to the org structure filter, we filter rows with key
                //  equal 0 (system "new" row) so it is not included in the selection range when picking the top row after the filter
                m_dsQAWLConfig.QA_WORKLIST_CONFIG.DefaultView.RowFilter = string.Format("{0} > 0 and {1} in ({2})",
                                    m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName,
                                    m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName,
                                    Velneto.LandeTor.r2Common.Utils.OrganizationStructureHelper.GetOrgHeirarchyFromParent(cmbFilterOrganization.SelectedOrgKey));

                //Filter the Active QA Lists grid
                m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.RowFilter = string.Format("{0} in ({1})",
                                    QA_WL_ORG_STRUCT_COL_NAME,
                                    Velneto.LandeTor.r2Common.Utils.OrganizationStructureHelper.GetOrgHeirarchyFromParent(cmbFilterOrganization.SelectedOrgKey));

                //Show the org structure column in the QA Worklist Configs grid (after the row changed we need to re-autosize the columns)
                //  once per select
                if (ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName))
                {
                    // Unhiding a column changes the layout, so the columns are auto-resized right
                    // after; the Exists check skips both steps when the grid has no such column.
                    ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName].Hidden = false;
                    ugQAWorklistConfig.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.None);
                }

                if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("ORG_STRUCTURE"))
                {
                    ugActiveQAList.DisplayLayout.Bands[0].Columns["ORG_STRUCTURE"].Hidden = false;
                    ugActiveQAList.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.None);
                }

                //Update the WL Config params to the selected row
                SelectWLConfigFirstRow();
                // Called with a null event argument so the editor reloads from the first row
                // picked by SelectWLConfigFirstRow; any handler logic that reads the argument
                // would fail here.
                ugSavedCriteria_AfterSelectChange(this, null);
                if (Logger.IsDebugEnabled) Logger.Debug("cmbFilterOrganization_SelectedOrgChanged Grids are filtered to show only current scheduling group");

                // The row filter replaces the grid's rows, so an earlier selection cannot be
                // carried over by identity; only the first visible row is reselected, and only
                // when there was a selection before and rows remain.
                if (bKeepSelection && ugActiveQAList.Rows.Count > 0 && ugActiveQAList.Selected.Rows.Count < 1)
                {
                    //Active QA Lists grid had selected row, it is not currently selected and rows are available, select
                    //the first row in the grid
                    ugActiveQAList.Selected.Rows.Add(ugActiveQAList.Rows[0]);
                }
                else if (!bKeepSelection || ugActiveQAList.Rows.Count < 1)
                {
                    //Force clear the selection (didn't have selected row before or no data rows are left)
                    ugActiveQAList.Selected.Rows.Clear();
                    ugActiveQAList.ActiveRow = null;
                    btnOpenQAList.Enabled = false;
                    btnDeleteQAList.Enabled = false;
                }

                //Scroll to view the selected row
                ScrollActiveListSelectionToView();

                //Active list groupbox count
                string sGroupBoxCounter = rgxReplaceCount.Match(gbActiveQALists.Text).Groups[1].Value;
                // The counter is replaced only when the group box caption holds a match for
                // rgxReplaceCount; with an empty match, Replace would throw on an empty search
                // string.
                if (!sGroupBoxCounter.IsNullEmptyOrSpaces())
                {
                    // The count comes from the filtered DefaultView, so it shows visible rows; for
                    // example, 12 lists with 5 in the chosen organization gives 5.
                    gbActiveQALists.Text = gbActiveQALists.Text.Replace(sGroupBoxCounter, m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.Count.ToString());
                }   //end if label found
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug("cmbFilterOrganization_SelectedOrgChanged No data is available yet, can't filter grids");
            }

            if (Logger.IsDebugEnabled) Logger.Debug("cmbFilterOrganization_SelectedOrgChanged Ended");
        }

        /// <summary>
        /// On owner organization change, update the criteria control and the current worklist config
        /// </summary>
        /// <param name="sender">cmbOwnerOrganization instance</param>
        /// <param name="e">Event args (new org key, used to cancel the change)</param>
        private void cmbOwnerOrganization_SelectedOrgChanged(object sender, Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.SelectedOrgChangedEventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("cmbOwnerOrganization_SelectedOrgChanged Started");

            if (m_bIsEditMode)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("cmbOwnerOrganization_SelectedOrgChanged In edit mode, trying to update the data");

                //Attempt to change the criteria org structure
                bool bChanged = ctlQASerachCriteria.ChangeOwnerOrganization(e.NewOrgKey, true);
                if (bChanged)
                {
                    //If successful and the current row's org structure differs from the new one - change it
                    if (m_drCurrWLRow != null && m_drCurrWLRow.ORG_STRUCTURE_KEY != e.NewOrgKey)
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("cmbOwnerOrganization_SelectedOrgChanged criteria control updated, updating the dataset");

                        //Update the worklist config org struct key manually if needed
                        m_drCurrWLRow.ORG_STRUCTURE_KEY = e.NewOrgKey;
                    }
                }
                else
                {
                    //If not successful (user said "no" to popup) abort the orgstructure change
                    if (Logger.IsDebugEnabled) Logger.Debug("cmbOwnerOrganization_SelectedOrgChanged criteria control was not updated, aborting the change");
                    e.Cancel = true;
                }
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug("cmbOwnerOrganization_SelectedOrgChanged Not in edit mode, no data to update");
            }   //End else not in edit mode

            if (Logger.IsDebugEnabled) Logger.Debug("cmbOwnerOrganization_SelectedOrgChanged Ended");
        }

        /// <summary>
        /// On form close prompt to save changes if any are detected and save user preferences (default org structure)
        /// </summary>
        /// <param name="sender">QA Coordinator screen</param>
        /// <param name="e">Form closing event args (used to cancel the close event if user does not wish to continue for some reason)</param>
        private void QACoordinatorManagementScreen_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("QACoordinatorManagementScreen_FormClosing started");

            int iTick1 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("QACoordinatorManagementScreen_FormClosing started");

            //Prompt the user to save if data has changed in the current dataset configs OR if the criteria control has changes compared to the
            //  current selected row detected

            if (m_drCurrWLRow != null && m_drCurrWLRow.RowState != DataRowState.Detached && ctlQASerachCriteria.Enabled)
            {
                // Criteria edits live only in the control until saved, so the dataset alone cannot
                // show them; both sources are checked.
                if (m_dsQAWLConfig.HasChanges() || CriteriaControlHasChanges())
                {
                    DialogResult diaResult = Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(Velneto.LandeTor.UI.Views.RISShellView.getInstance(),
                                                            "Do you want to save the changes?", "Save Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (Logger.IsDebugEnabled) Logger.Debug("QACoordinatorManagementScreen_FormClosing Changes were detected in the QA Worklist config dataset");

                    if (diaResult == DialogResult.Yes)
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("QACoordinatorManagementScreen_FormClosing User chose to save changes. Saving");
                        // A failed save keeps the form open so unsaved changes are not lost, but
                        // preferences are still saved below because there is no return.
                        if (!SaveData())
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (diaResult == DialogResult.No)
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("QACoordinatorManagementScreen_FormClosing User chose NOT to save the changes. Rejecting changes");
                        m_dsQAWLConfig.RejectChanges();
                    }
                    else if (diaResult == DialogResult.Cancel)
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("QACoordinatorManagementScreen_FormClosing User chose to cancel the window closing operation. Form will not close");
                        e.Cancel = true;
                        // Return skips the preference save, so the default organization is stored
                        // only when the close goes ahead.
                        return;
                    }
                }   //end if changes detected
            }   //end if can save (row not detached and criteria control editable)

            int iTick2 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("QACoordinatorManagementScreen_FormClosing saving user preferences");
            try
            {
                //Save the default organization in the user preferences
                Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().QACoordinatorDefaultOrganization = cmbFilterOrganization.SelectedOrgKey;
                Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().saveUserPreferences(true);
            }
            catch (System.Data.DBConcurrencyException)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("QACoordinatorManagementScreen_FormClosing User preferences failed to save due to a Concurrency exception. Trying to save again.");
                Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().QACoordinatorDefaultOrganization = cmbFilterOrganization.SelectedOrgKey;
                Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().saveUserPreferences(true);
            }
            int iTick3 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("QACoordinatorManagementScreen_FormClosing done saving user preferences: {0} (ms)", iTick3 - iTick2));

            if (Logger.IsDebugEnabled) Logger.Debug(string.Format("QACoordinatorManagementScreen_FormClosing Default organization saved in user preferences. User: {0}, Organization Key: {1}",
                                                                    Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().userID, cmbFilterOrganization.SelectedOrgKey));

            int iTick4 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("QACoordinatorManagementScreen_FormClosing ended: {0} (ms)", iTick4 - iTick1));

            if (Logger.IsDebugEnabled) Logger.Debug("QACoordinatorManagementScreen_FormClosing Ended");
        }

        /// <summary>
        /// Locks/unlocks the editor part of the screen (useful for when deleting/selecting)
        /// </summary>
        /// <param name="bIsLocked">True=lock for deleting or no edit allowed, false=unlock for editing</param>
        private void LockUnlockEditor(bool bIsLocked)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("LockUnlockEditor (handles parameters section) Started, IsLocked=" + bIsLocked);

            txtListDescription.Enabled = !bIsLocked;
            cmbOwnerOrganization.Enabled = !bIsLocked;
            btnSaveSearchCriteria.Enabled = !bIsLocked;
            btnRunWorklist.Enabled = !bIsLocked;
            btnCancelEdit.Enabled = !bIsLocked;
            ctlQASerachCriteria.Enabled = !bIsLocked;

            if (Logger.IsDebugEnabled) Logger.Debug("LockUnlockEditor Ended");
        }

        /// <summary>
        /// Disables/Enables the various dialog buttons and optionally the grid
        /// </summary>
        /// <param name="bEnabled">Enabled yes/no</param>
        /// <param name="bIncludeGrid">Include the grid? (does not need to be included or added after deleting a row so it can be included in the "new added" selection)</param>
        private void EnableDisableForEdit(bool bEnabled, bool bIncludeGrid)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("EnableDisableForEdit (handles buttons and grid) Started. Enabled=" + bEnabled);

            btnEditRunSearch.Enabled = bEnabled;
            btnDeleteSearch.Enabled = bEnabled;
            btnEditSchedule.Enabled = bEnabled;

            //The delete schedule button follows the toggle only for a current, non deleted/detached
            //  row that is scheduled, otherwise it is disabled
            if (m_drCurrWLRow != null && m_drCurrWLRow.RowState != DataRowState.Deleted && m_drCurrWLRow.RowState != DataRowState.Detached && m_drCurrWLRow.SCHEDULED != "N")
            {
                btnDeleteSchedule.Enabled = bEnabled;
            }
            else
            {
                btnDeleteSchedule.Enabled = false;
            }

            // Callers leave the grid and filter combo alone when a row was just deleted, so the
            // grid can take part in selecting the newly added row.
            if (bIncludeGrid)
            {
                ugQAWorklistConfig.Enabled = bEnabled;
                cmbFilterOrganization.Enabled = bEnabled;
            }

            if (Logger.IsDebugEnabled) Logger.Debug("EnableDisableForEdit Ended");
        }

        /// <summary>
        /// Update the Active worklist grid with the updated data
        /// </summary>
        private void UpdateActiveQAList()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateActiveQAList Started");

            int iTick1 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("UpdateActiveQAList started");

            if (Logger.IsDebugEnabled) Logger.Debug("UpdateActiveQAList Getting the Active QA Worklist with the updated data");

            //Memorize whether there is a need to preserve selection after the refresh or not
            bool bKeepSelection = false;
            if (ugActiveQAList.Selected.Rows.Count > 0)
            {
                //We have a selected row in the Active QA Lists grid, memorize
                //the selection so we can try and keep the row selected after
                //we change the datasource
                bKeepSelection = true;
            }

            // The view dataset is fetched fresh each time, so any earlier RowFilter and Sort are
            // lost and are reapplied below.
            m_dsQAWorklistView = Velneto.LandeTor.Datastore.RISDataStore.getInstance().getQAWorklistView();

            //If filtering by org structure, filter the grid
            if (m_bFilterByOrgStructure && cmbFilterOrganization.SelectedOrgKey > 0)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("UpdateActiveQAList Org structure filter is required, filter the grid accordingly");
                m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.RowFilter = string.Format("{0} in ({1})",
                                                                                            QA_WL_ORG_STRUCT_COL_NAME,
                                                                                            Velneto.LandeTor.r2Common.Utils.OrganizationStructureHelper.GetOrgHeirarchyFromParent(cmbFilterOrganization.SelectedOrgKey));
            }   //end if need to filter by current org structure

            // Newest runs are listed first, so the first row reselected below is the most recent
            // one.
            m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.Sort = "DATE_RUN DESC";

            ugActiveQAList.DataSource = m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView;

            if (bKeepSelection && ugActiveQAList.Rows.Count > 0 && ugActiveQAList.Selected.Rows.Count < 1)
            {
                //Active QA Lists grid had selected row, it is not currently selected and rows are available, select
                //the first row in the grid
                ugActiveQAList.Selected.Rows.Add(ugActiveQAList.Rows[0]);
            }
            else if (!bKeepSelection || ugActiveQAList.Rows.Count < 1)
            {
                //Force clear the selection (didn't have selected row before or no data rows are left)
                ugActiveQAList.Selected.Rows.Clear();
                ugActiveQAList.ActiveRow = null;
                btnOpenQAList.Enabled = false;
                btnDeleteQAList.Enabled = false;
            }

            //Scroll to view the selected row
            ScrollActiveListSelectionToView();

            string sGroupBoxCounter = rgxReplaceCount.Match(gbActiveQALists.Text).Groups[1].Value;
            // As in the filter-change handler, the counter is replaced only when the caption
            // holds a match.
            if (!sGroupBoxCounter.IsNullEmptyOrSpaces())
                gbActiveQALists.Text = gbActiveQALists.Text.Replace(sGroupBoxCounter, m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.Count.ToString());
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateActiveQAList Update the grid's data source with the fresh data");

            int iTick2 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("UpdateActiveQAList ended: {0} (ms)", iTick2 - iTick1));

            if (Logger.IsDebugEnabled) Logger.Debug("UpdateActiveQAList Ended");
        }

        /// <summary>
        /// Enable/Disable the Active List buttons
        /// </summary>
        /// <param name="bEnabled">true=enable, false=disable</param>
        private void EnableDisableActiveListButtons(bool bEnabled)
        {
            btnOpenQAList.Enabled = bEnabled;
            btnDeleteQAList.Enabled = bEnabled;
        }

        /// <summary>
        /// Clears all serach parameters
        /// </summary>
        private void ClearParameters()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("ClearParameters Started");

            int iTick1 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("ClearParameters started");

            txtListDescription.Text = string.Empty;
            ctlQASerachCriteria.ClearValues();
            lblCriteriaNotification.Visible = false;

            //Clear the current WL row reference as we reuse the row in SaveSearchCriteria
            //  so if we exit the editor the data is disposed. Only the Delete... function
            //  needs it to handle deleting of new/existing rows differently
            if (m_drCurrWLRow != null && m_drCurrWLRow.RowState != DataRowState.Added)
            {
                m_drCurrWLRow = null;
            }   //end if existing row or no row, clear the reference

            //Reset the owner organization to the filter organization
            cmbOwnerOrganization.SelectedOrgKey = cmbFilterOrganization.SelectedOrgKey;

            int iTick2 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("ClearParameters ended: {0} (ms)", iTick2 - iTick1));

            if (Logger.IsDebugEnabled) Logger.Debug("ClearParameters Ended");
        }   //end ClearParameters

        /// <summary>
        /// Select the top row in the WL Configs grid and make it the current worklist config (if any rows are available)
        /// </summary>
        private void SelectWLConfigFirstRow()
        {
            // Cleared first, so an empty filtered grid leaves no selection; m_drCurrWLRow then
            // keeps its old value.
            ugQAWorklistConfig.Selected.Rows.Clear();
            if (ugQAWorklistConfig.Rows.Count > 0 && ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName))
            {
                ugQAWorklistConfig.Selected.Rows.Add(ugQAWorklistConfig.Rows[0]);
                ugQAWorklistConfig.Rows[0].Activate();
                // The key cell value is cast to decimal to match the typed Find method; a key
                // missing from the table returns null.
                m_drCurrWLRow = m_dsQAWLConfig.QA_WORKLIST_CONFIG.FindByQA_WORKLIST_CONFIG_KEY((decimal)ugQAWorklistConfig.Selected.Rows[0].Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName].Value);
            }   //end if row available and has cell values

        }   //end SelectWLConfigFirstRow

        /// <summary>
        /// Update the definition group with the data from the currently selected worklist configuration
        /// </summary>
        private void UpdateControlsFromRow()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("UpdateControlsFromRow Started");

            int iTick1 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("UpdateControlsFromRow started");

            if (m_drCurrWLRow != null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("UpdateControlsFromRow Updating the parameters section with selected QA WL Config data: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY);

                // DBNull fields throw in the typed accessors, so each one is checked with IsNull
                // before it is read; a null description leaves the text box as it was.
                if (!m_drCurrWLRow.IsNull("DESCRIPTION"))
                {
                    txtListDescription.Text = m_drCurrWLRow.DESCRIPTION;
                }

                if (!m_drCurrWLRow.IsNull(QA_WL_ORG_STRUCT_COL_NAME))
                {
                    cmbOwnerOrganization.SelectedOrgKey = m_drCurrWLRow.ORG_STRUCTURE_KEY;
                }

                //If the selected row has saved criteria, update the criteria controls
                if (!m_drCurrWLRow.IsNull("SEARCH_CRITERIA_VALUES") && !m_drCurrWLRow.SEARCH_CRITERIA_VALUES.IsNullEmptyOrSpaces())
                {
                    int iTick2 = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info("UpdateControlsFromRow loading criteria control");
                    // The row's organization is passed with the XML so the criteria are loaded in
                    // the context of that organization.
                    ctlQASerachCriteria.LoadFromXML(m_drCurrWLRow.SEARCH_CRITERIA_VALUES, m_drCurrWLRow.ORG_STRUCTURE_KEY);
                    int iTick3 = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("UpdateControlsFromRow criteria control loaded: {0} (ms)", iTick3 - iTick2));

                    //Display notification text
                    if (ctlQASerachCriteria.Notification != string.Empty)
                    {
                        lblCriteriaNotification.Text = string.Format(Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Criteria Notification: {0}"), ctlQASerachCriteria.Notification);
                        lblCriteriaNotification.Visible = true;
                    }
                    else
                    {
                        lblCriteriaNotification.Visible = false;
                    }
                }
                else
                {
                    // A row without saved criteria, such as a new row, clears the control so
                    // values from the previous row do not stay on screen.
                    lblCriteriaNotification.Visible = false;

                    //We don't have criteria for the current row (probably a new empty row), reset
                    //  the criteria control
                    ctlQASerachCriteria.ClearValues();
                }   //end if row has saved searching criteria or no
            }   //end if current WL Config row available
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug("UpdateControlsFromRow No current selected QA WL Config row found");
            }   //end if current WL Config row available

            int iTick4 = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("UpdateControlsFromRow ended: {0} (ms)", iTick4 - iTick1));

            if (Logger.IsDebugEnabled) Logger.Debug("UpdateControlsFromRow Ended");
        }

        /// <summary>
        /// Detect if any changes were made to the criteria control
        /// </summary>
        /// <returns>True=changes detected, false=no changes found</returns>
        private bool CriteriaControlHasChanges()
        {
            bool bHasChanges = false;

            //Check if we have changes in the criteria values, rely on string comparison (all serialization engines are the same
            //  so props sequence will be identical)
            if (m_drCurrWLRow != null && m_drCurrWLRow.RowState != DataRowState.Detached)
            {
                //Serialize the current control values
                string sCritValues = ctlQASerachCriteria.SerializeValues();

                //Compare to the current worklist config values
                if (!sCritValues.Equals(m_drCurrWLRow.IsNull("SEARCH_CRITERIA_VALUES") ? string.Empty : m_drCurrWLRow.SEARCH_CRITERIA_VALUES))
                {
                    bHasChanges = true;
                }   //end if criteria has changed
            }   //end if current wl config row found

            return bHasChanges;
        }   //end CriteriaControlHasChanges
    }   //end class QACoordinatorManagementScreen
}
