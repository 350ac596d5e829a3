namespace Velneto.LandeTor.UI.Main_Components.QualityAssurance
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Threading;
    using System.Windows.Forms;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinGrid;
    using log4net;
    using Owf.Controls;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Utils;



    /// <summary>
    /// Screen for managing the QA worklist configurations and the active QA lists.
    /// </summary>
    public partial class QACoordinatorManagementScreen : RISForm
    {
        #region Log File


        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Method that saves the data ...
        /// </summary>
        /// <returns>True that the data has been saved successfully or False otherwise .. </returns>
        private bool SaveData()
        {
            if (Logger.IsDebugEnabled)
            {
                // A deleted row throws when its current values are read, so its key is taken from
                // the Original version instead.
                if (m_drCurrWLRow.RowState == DataRowState.Deleted)
                {
                    Logger.Debug("SaveData Started for QA Worklist config key: "
                      + m_drCurrWLRow[m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName, DataRowVersion.Original]);
                }
                else
                {
                    Logger.Debug("SaveData Started for QA Worklist config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY);
                }


            }

            // Elapsed times in the perf log are TickCount differences in milliseconds.
            int startTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("SaveData started");

            //Dataset will be saved only if current row is not deleted
            if (m_drCurrWLRow.RowState != DataRowState.Deleted && m_drCurrWLRow.RowState != DataRowState.Detached)
            {
                //get criteria values serialized in an XML string
                string xmlValues = ctlQASerachCriteria.SerializeValues();


                //check if the worklist description has been kept empty
                if (!(txtListDescription.Text.IsNullEmptyOrSpaces()))
                {
                    //check if the worklist description is unique within the organization
                    if (
                        m_dsQAWLConfig.QA_WORKLIST_CONFIG.Select(
                            string.Format(
                                "{0} = '{1}' and {2} = {3} and {4} <> {5}",
                                m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName,
                                UtilsLib.EscapeChars(txtListDescription.Text),
                                m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName,
                                m_drCurrWLRow.ORG_STRUCTURE_KEY,
                                m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName,
                                m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY)).Length > 0)
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("SaveData Description uniqueness validation failed. Data will not be saved: " + ctlQASerachCriteria.ValidationString);

                        MessageBoxCS.Show(this, "Worklist description must be unique within the organization", "Validation Failed",
                                       MessageBoxButtons.OK, MessageBoxIcon.Warning, true);

                        errDescriptionValidation.SetError(txtListDescription, ("Worklist description must be unique within the organization").ApplyTranslation());

                        return false;
                    }


                }
                else
                {

                    if (Logger.IsDebugEnabled) Logger.Debug("SaveData Description validation failed. Data will not be saved: " + ctlQASerachCriteria.ValidationString);
                    MessageBoxCS.Show(this, "Worklist descrption cannot be empty", "Validation Failed",
                                      MessageBoxButtons.OK, MessageBoxIcon.Warning, true);

                    errDescriptionValidation.SetError(txtListDescription, ("Worklist descrption cannot be empty").ApplyTranslation());

                    return false;

                }


                //Validation ok or not is taken care inside the ValidationString property...
                if (ctlQASerachCriteria.ValidationString != string.Empty)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("SaveData Crateia values validation failed. Data will not be saved: " + ctlQASerachCriteria.ValidationString);
                    // The description passed its checks, so any earlier description error is
                    // cleared before the criteria message is shown.
                    errDescriptionValidation.SetError(txtListDescription, string.Empty);
                    MessageBoxCS.Show(this, ctlQASerachCriteria.ValidationString,
                        "Criteria Validation Failed".ApplyTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                    return false;
                }

                if (Logger.IsDebugEnabled) Logger.Debug("SaveData Crateia values validation passed");
                errDescriptionValidation.SetError(txtListDescription, string.Empty);

                //if criteria values were changed, save them now to dataset in the current row
                if (!xmlValues.Equals(m_drCurrWLRow.IsNull("SEARCH_CRITERIA_VALUES") ? string.Empty : m_drCurrWLRow.SEARCH_CRITERIA_VALUES))
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("SaveData Criteria values were changed, saving them to the dataset. XML: " + xmlValues);
                    m_drCurrWLRow.SEARCH_CRITERIA_VALUES = xmlValues;
                }
                else
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("SaveData Criteria values were NOT changed, NOT saving them to the dataset. XML: " + xmlValues);
                }
            }
            //ds will only be updatyes, not deletes
            Decimal decOrgKey = Decimal.MinValue;
            String strDescription = String.Empty;
            // Capture the description and organization now, because the reload below replaces the
            // rows. The empty string and Decimal.MinValue stay as markers when the row is deleted
            // or detached, and they skip the reselect step.
            if (m_drCurrWLRow.RowState != DataRowState.Deleted && m_drCurrWLRow.RowState != DataRowState.Detached)
            {
                strDescription = m_drCurrWLRow.DESCRIPTION;
                decOrgKey = m_drCurrWLRow.ORG_STRUCTURE_KEY;

            }
            //save and load
            try
            {
                // With no pending changes, nothing is sent to the server, but the grid reselect
                // and edit-mode reset below still run.
                if (m_dsQAWLConfig.HasChanges())
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("SaveData QA Worklist config has changes, saving to DB");

                    int startIntTime = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info("SaveData calling Update web method and reloading the data");

                    //Assign the ds last modified person key...
                    if (m_drCurrWLRow.RowState != DataRowState.Deleted && m_drCurrWLRow.RowState != DataRowState.Detached)
                    {
                        m_drCurrWLRow.LAST_MODIFIED_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
                    }

                    //save
                    RISDataStore.getInstance().updateLookupTable(m_dsQAWLConfig);
                    //to get all modifdied fields, reload from db after they are saved
                    RISDataStore.getInstance().loadLookupTable(m_dsQAWLConfig);

                    int endTime = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("SaveData data is saved and retrieved: {0} (ms)", (endTime - startIntTime)));

                    if (Logger.IsDebugEnabled) Logger.Debug("SaveData QA Worklist saved to DB and reloaded");
                }
                else
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("SaveData QA Worklist config does not have changes, nothing to save");
                }
                //if the data was for a particular row, we need to take care to return to that row after reloading
                if (strDescription != String.Empty && decOrgKey != Decimal.MinValue)
                {
                    // Look cells up by name only after checking the grid has all three columns.
                    if (ugQAWorklistConfig.Rows.Count > 0 && ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName)
                        && ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName)
                        && ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName))
                    {
                        //select the list that was last selected before saving
                        ugQAWorklistConfig.Selected.Rows.Clear();
                        foreach (UltraGridRow loopRow in ugQAWorklistConfig.Rows)
                        {
                            // The description and organization pair is kept unique by the
                            // validation above, so the first match is the saved list. Value.Equals
                            // only matches when the cell holds a boxed decimal equal to decOrgKey.
                            if (loopRow.Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value.Equals(strDescription) &&
                                loopRow.Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName].Value.Equals(decOrgKey))
                            {
                                ugQAWorklistConfig.Selected.Rows.Add(loopRow);
                                //need to activate or the fromcontrols are not triggered
                                loopRow.Activate();
                                //also have to set the current row correctly
                                m_drCurrWLRow = m_dsQAWLConfig.QA_WORKLIST_CONFIG.FindByQA_WORKLIST_CONFIG_KEY((Decimal)loopRow.Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName].Value);
                                break;
                            }
                        }
                    }
                }

                //change focus off the lock or unlock so it could not be pressed again, to avoid uneditable unlocked controls
                LockUnlockEditor(true);

                //always re-enable the WL edit
                ugQAWorklistConfig.Enabled = true;
                //always re-enable the organization filter
                cmbFilterOrganization.Enabled = true;
                //enable/disable as edit mode was finished
                EnableDisableForEdit(true, false);

                //enable the new search
                btnNewSearch.Enabled = true;

                m_bIsEditMode = false;

                //select the first row in the grid if results are coming and no row is selected
                if (!(strDescription != String.Empty && decOrgKey != Decimal.MinValue) || ugQAWorklistConfig.Selected.Rows.Count < 1)
                {
                    SelectWLConfigFirstRow();
                    //disable controls if there are no rows in the grid
                    if (ugQAWorklistConfig.Selected.Rows.Count < 1)
                    {
                        EnableDisableForEdit(false, false);
                    }
                }

                if (Logger.IsDebugEnabled) Logger.Debug("SaveData QA Worklist Config criteria and parameters set and fixed after save");

            }
            catch (Exception err)
            {
                // An exception here is logged and shown, but the method still returns true. Only
                // the validation checks above return false, and they leave the dataset unsaved and
                // edit mode on.
                if (Logger.IsErrorEnabled) Logger.Error("SaveData An error occured while saving and loading the QA Worklist config: " + err.ToString());
                MessageBoxCS.Show(this, "An error ocurred while trying to save the data");
            }


            int endDispTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("SaveData ended: {0} (ms)", (endDispTime - startTime)));
            if (Logger.IsDebugEnabled) Logger.Debug("SaveData Ended");
            return true;
        }

        /// <summary>
        /// This method scrolls the active list screen so that the selected worklist is visible.
        /// </summary>
        private void ScrollActiveListSelectionToView()
        {
            // Guard against an empty selection before indexing the first selected row.
            if (ugActiveQAList.Selected.Rows.Count > 0)
            {
                ugActiveQAList.ActiveRowScrollRegion.ScrollRowIntoView(ugActiveQAList.Selected.Rows[0]);
            }
        }


        /// <summary>
        /// Thread to fetch the lists...
        /// </summary>
        private void GetActiveListsView()
        {
            // Only one fetch runs at a time. A call while the thread is still alive does nothing.
            if (m_trdGetView == null || !m_trdGetView.IsAlive)
            {
                m_trdGetView = new Thread(delegate()
                {
                    // The fetch and filter run on the worker thread. The sort, grid binding, layout
                    // and ShowActiveListsMethod are marshaled to the UI thread.
                    try
                    {
                    m_dsQAWorklistView = RISDataStore.getInstance().getQAWorklistView();
                    //need to filter here because dataset is cached, cannot filter by agency / readingphysician
                    if ((m_bFilterByOrgStructure) && (m_decDefaultOrgKey > 0))
                    {
                        // The view data is cached and shared, so the organization restriction is
                        // applied as a RowFilter on this view. The helper's result goes inside an
                        // IN list, so it must be a key list that RowFilter syntax accepts. A
                        // default organization key of zero or less leaves the view unfiltered.
                        m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.RowFilter = string.Format("{0} in ({1})", QA_WL_ORG_STRUCT_COL_NAME, OrganizationStructureHelper.GetOrgHeirarchyFromParent(m_decDefaultOrgKey));
                    }
                    // Invoke blocks the worker until the grid, caption and selection updates finish
                    // on the UI thread.
                    this.Invoke(new Action(() =>
                    {
                    // Newest runs first.
                    m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.Sort = "DATE_RUN DESC";
                    //bind to the active qa lists grid
                    ugActiveQAList.DataSource = m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView;
                    //format the date run column
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists(m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].Columns["DATE_RUN"].ColumnName))
                    {
                        // Combine the current culture's short date and short time patterns. In
                        // en-US this gives M/d/yyyy h:mm tt.
                        ugActiveQAList.DisplayLayout.Bands[0].Columns[m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].Columns["DATE_RUN"].ColumnName].Format =
                            System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                            System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                    }
                    //need to take care of positions manually
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("NAME"))
                    {
                        // Each position is set only if the column exists, so a view without a
                        // column does not throw.
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["NAME"].Header.VisiblePosition = 1;
                    }
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("ORG_STRUCTURE"))
                    {
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["ORG_STRUCTURE"].Header.VisiblePosition = 2;
                        // Shown only when the lists are filtered by org structure; Load may run before this binding.
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["ORG_STRUCTURE"].Hidden = !m_bFilterByOrgStructure;
                    }
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("DATE_RUN"))
                    {
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["DATE_RUN"].Header.VisiblePosition = 3;
                    }
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("# Studies"))
                    {
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["# Studies"].Header.VisiblePosition = 4;
                    }
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("# Assigned"))
                    {
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["# Assigned"].Header.VisiblePosition = 5;
                    }
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("# Confirmed"))
                    {
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["# Confirmed"].Header.VisiblePosition = 6;
                    }
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("# Completed"))
                    {
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["# Completed"].Header.VisiblePosition = 7;
                    }
                    if (ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("Created By"))
                    {
                        ugActiveQAList.DisplayLayout.Bands[0].Columns["Created By"].Header.VisiblePosition = 9;
                    }
                        ShowActiveListsMethod();
                    }));
                    }
                    catch (Exception err)
                    {
                        if (Logger.IsErrorEnabled) Logger.Error("GetActiveListsView An error occured while loading the active QA lists: " + err.ToString());
                    }
                });
                m_trdGetView.Start();
            }
        }

        /// <summary>
        /// Method to show the active lists
        /// </summary>
        private void ShowActiveListsMethod()
        {
            this.gbActiveQALists.Text = this.gbActiveQALists.Text.ApplyTranslation();
            // Append the visible row count, taken after the filter, to the translated caption. For
            // example, five filtered lists give a caption ending in (5).
            this.gbActiveQALists.Text = string.Format("{0} ({1})", this.gbActiveQALists.Text, m_dsQAWorklistView.Tables[QA_WL_VIEW_NAME].DefaultView.Count.ToString());
            // Clear the selection and active row, then call the selection handler with null
            // arguments so dependent controls reflect an empty selection.
            ugActiveQAList.Selected.Rows.Clear();
            ugActiveQAList.ActiveRow = null;
            ugActiveQAList_AfterSelectChange(this, null);
            UtilsLib.ModifyGridHeaders(ref this.ugActiveQAList);
            // In right-to-left layouts the caption moves to the bottom and is centered.
            if (this.RightToLeftLayout)
            {
                this.gbActiveQALists.RightToLeft = RightToLeft.Yes;
                this.gbActiveQALists.HeaderPosition = GroupBoxHeaderPosition.BottomInsideBorder;
                this.gbActiveQALists.CaptionAlignment = GroupBoxCaptionAlignment.Center;
            }
            this.prgLoadingMsg.Visible = false;
            this.ugActiveQAList.ResumeLayout();
            this.gbActiveQALists.ResumeLayout();

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion PRIVATE METHODS

    }
}
