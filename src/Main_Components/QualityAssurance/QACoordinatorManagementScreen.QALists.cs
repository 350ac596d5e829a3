/*
 * Handles the QA coordinator screen's buttons and grid events for two grids: the active QA
 * worklist grid (ugActiveQAList) and the saved worklist config grid (ugQAWorklistConfig). Opening
 * an active worklist builds a key=value action string and runs it as a shell action. Deleting a
 * worklist goes through RISDataStore after the user confirms. Config edits live in m_dsQAWLConfig,
 * with m_drCurrWLRow pointing at the config row that is currently selected; selection changes
 * reset that pointer, cancelling rejects pending edits but keeps a changed last run date, and
 * deleting a config also removes its app server schedule when exactly one QAWorklistTask exists.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;

using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Utils.ApplicationServer;
using Velneto.LandeTor.DataWindow;

using log4net;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

namespace Velneto.LandeTor.UI.Main_Components.QualityAssurance
{
	public partial class QACoordinatorManagementScreen : Velneto.LandeTor.UI.Main_Components.Base.RISForm
	{

        /// <summary>
        /// Opens the first selected active worklist, and only when that row has a non-null key
        /// cell. It is also reached from a row double-click through PerformClick, so both paths
        /// share these checks.
        /// </summary>
        private void btnOpenQAList_Click(object sender, System.EventArgs e)
        {
            const String METHOD_NAME = "btnOpenQAList_Click ";
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Started");
            
            // TickCount is in milliseconds, so stop minus start gives the elapsed time logged at
            // the end.
            int start = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + "started");

            // The order of these checks matters: the row count is tested before Rows[0] is
            // indexed, Exists before the cell indexer, and null before ToString; short-circuit &&
            // keeps each later test from throwing.
            if (ugActiveQAList.Selected.Rows.Count > 0 && ugActiveQAList.Selected.Rows[0].Cells.Exists(m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName) && ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName].Value != null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Opening QA Worklist key: " + ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName].Value.ToString());
                // For key 42 this builds
                // "Action=OpenWorkList;QAWorklistKey=42;NavBar=QA_Coordinator_WL", which
                // ShellActionFactory turns into an action object.
                string strActionParameters = "Action"
                    + "=" + "OpenWorkList"
                    + ";"
                    + "QAWorklistKey" + "="
                    + ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName].Value.ToString()
                    + ";"
                    + "NavBar" + "=" + "QA_Coordinator_WL";

                IShellAction shellAction = ShellActionFactory.getAction(strActionParameters);
                shellAction.DoAction();
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "OpenWorklist GUI action was called with parameters: " + strActionParameters);
            }
            else
            {
                // Nothing is shown to the user here; the click only leaves a debug log entry.
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "QA Worklist was not found in the list, could not open the list");
            }
            int stop = Environment.TickCount; if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + string.Format("ended: {0} (ms)", stop - start));
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Ended");
        }

        /// <summary>
        /// Deletes the first selected active worklist after confirmation. The key, NAME and
        /// DATE_RUN cells must all exist and be non-null, because the prompt shows the name and run
        /// date and the key is sent to the data store.
        /// </summary>
        private void btnDeleteQAList_Click(object sender, System.EventArgs e)
        {
            const String METHOD_NAME = "btnDeleteQAList_Click ";

            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Started");

            int start = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + "started");

            if (ugActiveQAList.Selected.Rows.Count > 0 &&
                ugActiveQAList.Selected.Rows[0].Cells.Exists(m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName) &&
                ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName].Value != null &&
                ugActiveQAList.Selected.Rows[0].Cells.Exists(m_dsQAWorklist.QA_WORKLIST.NAMEColumn.ColumnName) &&
                ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.NAMEColumn.ColumnName].Value != null &&
                ugActiveQAList.Selected.Rows[0].Cells.Exists(m_dsQAWorklist.QA_WORKLIST.DATE_RUNColumn.ColumnName) &&
                ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.DATE_RUNColumn.ColumnName].Value != null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Making sure the user realy wants to delete QA Worklist key: " + ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName].Value.ToString());
                // The prompt shows the name, a hyphen and the run date in the current culture's
                // short date format; Convert.ToDateTime throws if the DATE_RUN value is not
                // convertible.
                string sMessage = string.Format(GUIIntercept.ApplyTranslation("Are you sure you want to delete '{0}-{1}' Quality Assurance Worklist?"), ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.NAMEColumn.ColumnName].Value, Convert.ToDateTime(ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.DATE_RUNColumn.ColumnName].Value).ToShortDateString());

                // Only a Yes answer deletes; No just logs and leaves the list as it is.
                if (MessageBoxCS.Show(this, sMessage, GUIIntercept.ApplyTranslation("Delete Worklist"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, false) == DialogResult.Yes)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "User chose to delete QA Worklist key: " + ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName].Value.ToString());
                    int saveStart = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + "saving");
                    // deleteQAWorklist takes the key as a decimal and reports success as a bool.
                    // On true the active list is reloaded so the deleted row disappears; on false
                    // the list is left untouched and the user is warned that studies are in
                    // advanced audit.
                    if (RISDataStore.getInstance().deleteQAWorklist(Convert.ToDecimal(ugActiveQAList.Selected.Rows[0].Cells[m_dsQAWorklist.QA_WORKLIST.QA_WORKLIST_KEYColumn.ColumnName].Value)))
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Saved QA WL dataset an removed all exiting audit processes");
                        // update avtive QA WL list
                        UpdateActiveQAList();
                    }
                    else
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Advanced audit process was found for some studies in the QA WL. Cannot delete QA WL.");
                        MessageBoxCS.Show(this, "Some studies in the selected list are in advanced audit process. List cannot be deleted", "Delete Worklist", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // This timer covers only the delete call and the list refresh or warning, not
                    // the confirmation dialog.
                    int saveStop = Environment.TickCount; if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + string.Format("done saving: {0} (ms)", saveStop - saveStart));
                }
                else
                {
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "User chose not to delete");
                }
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "QA Worklist was not found in the list, could not delete the list");
            }
            int stop = Environment.TickCount; if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + string.Format("ended: {0} (ms)", stop - start));

            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Ended");

        }

        /// <summary>
        /// Discards edits to the current config and restores the non-edit layout. With pending
        /// dataset or criteria changes the user is asked first: Yes saves through SaveData and
        /// returns at once, Cancel returns with nothing changed, and No falls through to discard.
        /// </summary>
        private void btnCancelEdit_Click(object sender, System.EventArgs e)
        {
            const String METHOD_NAME = "btnCancelEdit_Click ";
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + string.Format("Started for QA Worklist config: '{0}', Key: {1}", m_drCurrWLRow.DESCRIPTION, m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY));

            int start = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + "started");

            if (m_dsQAWLConfig.HasChanges() || CriteriaControlHasChanges())
            {
                // changes were made - prompt user to save changes
                DialogResult result = MessageBoxCS.Show(this, "Do you want to save the changes?", "Save Changes",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (Logger.IsDebugEnabled) Logger.Debug("btnClose_Click " + "Changes were detected in the QA Worklist config dataset");
                if (result == DialogResult.Yes)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("btnClose_Click " + "User chose to save changes. Saving");
                    SaveData();
                    return;
                }
                else if (result == DialogResult.Cancel)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("btnClose_Click " + "User chose to cancel the window closing operation. Form will not close");
                    return;
                }
            };

            // Clears any validation error left on the description box by the discarded edit.
            errDescriptionValidation.SetError(txtListDescription, string.Empty);
            // These sentinels mean "nothing to keep": MinValue means no run date to restore, while
            // -1 and the empty description match no grid row when reselecting.
            DateTime oLastRunDate = DateTime.MinValue;
            decimal decOrgKey = -1;
            string strTeamDescription = string.Empty;

            int cancelStart = Environment.TickCount;

            try
            {
                if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + "saving run date");
                // if changes were made to the currently saved config, cancel them, and reselect the current saved config.
                if (m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY > 0)
                {
                    // reject the changes that were made. BUT, if the process of the audit was loaded, the last run date was changed. keep it
                    if (!m_drCurrWLRow.IsLAST_RUN_DATENull() && !m_drCurrWLRow.LAST_RUN_DATE.Equals(m_drCurrWLRow["LAST_RUN_DATE", DataRowVersion.Original]))
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Last run date was changed, we will save it even though the user chose not to save changes in the QA Worklist Config");
                        oLastRunDate = m_drCurrWLRow.LAST_RUN_DATE;
                    }
                }
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Rejecting changes made in the dataset");
                // RejectChanges reverts every table in the dataset: modified rows return to their
                // original values, deleted rows come back, and added rows are removed and become
                // Detached.
                m_dsQAWLConfig.RejectChanges();
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Dataset changes rejected");
                // currently selected QA WL config row
                if (m_drCurrWLRow.RowState != DataRowState.Deleted && m_drCurrWLRow.RowState != DataRowState.Detached)
                {
                    strTeamDescription = m_drCurrWLRow.DESCRIPTION;
                    decOrgKey = m_drCurrWLRow.ORG_STRUCTURE_KEY;
                }
                else
                {
                    this.m_drCurrWLRow = null;
                }

                // update QA WL config last run date, if changed
                if (m_drCurrWLRow != null && oLastRunDate != DateTime.MinValue)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Saving last run date back to the dataset. and then to the DB");
                    m_drCurrWLRow.LAST_RUN_DATE = oLastRunDate;
                    RISDataStore.getInstance().updateLookupTable(m_dsQAWLConfig);
                    RISDataStore.getInstance().loadLookupTable(m_dsQAWLConfig);
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "QA Worklist config saved to DB and reloaded");
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "QA Worklist config saved with updated last run date:" + m_drCurrWLRow.LAST_RUN_DATE.ToString());
                }
            }
            catch (Exception ex)
            {
                // On failure the user sees a generic message, but the finally block and the layout
                // reset below still run.
                if (Logger.IsErrorEnabled) Logger.Error(METHOD_NAME + "An error occured while saving and loading the QA Worklist config: " + ex.ToString());
                MessageBoxCS.Show(this, "An error ocurred while trying to save the data");
            }
            finally
            {
                // Reselection runs whether or not the save succeeded; it needs rows and the key,
                // description and org key columns in the grid.
                if (ugQAWorklistConfig.Rows.Count > 0 &&
                    ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName) &&
                    ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName) &&
                    ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName))
                {
                    // reselect config row in grid
                    ugQAWorklistConfig.AfterSelectChange -= new AfterSelectChangeEventHandler(this.ugSavedCriteria_AfterSelectChange);
                    ugQAWorklistConfig.Selected.Rows.Clear();
                    foreach (UltraGridRow row in ugQAWorklistConfig.Rows)
                    {
                        // A row matches on both description and org key, and the first match wins.
                        // With the sentinels (empty text, -1) no row matches, so nothing is
                        // selected and m_drCurrWLRow keeps its value from the try block.
                        if ((row.Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value).Equals(strTeamDescription) && (row.Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName].Value).Equals(decOrgKey))
                        {
                            ugQAWorklistConfig.Selected.Rows.Add(row);
                            row.Activate();
                            // current saved criteria row pointer
                            m_drCurrWLRow = m_dsQAWLConfig.QA_WORKLIST_CONFIG.FindByQA_WORKLIST_CONFIG_KEY((decimal)row.Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName].Value);
                            break;
                        }
                    }
                    ugQAWorklistConfig.AfterSelectChange += new AfterSelectChangeEventHandler(this.ugSavedCriteria_AfterSelectChange);
                }

                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "QA Worklist Config criteria and parameters set and fixed after save");

                int cancelStop = Environment.TickCount; if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + string.Format("done saving run date: {0} (ms)", cancelStop - cancelStart));
            }
            // Leaves edit mode, then calls the selection handler with null arguments so the
            // controls are refilled from the selected row, or cleared when nothing is selected.
            m_bIsEditMode = false;
            // force saved criteria grid UI changes to take place
            ugSavedCriteria_AfterSelectChange(this, null);

            // lock user editor, to make the results grid show the columns and not the editor
            LockUnlockEditor(true);

            // With a selected config the form returns to its display layout for that config.
            if (ugQAWorklistConfig.Selected.Rows.Count > 0 && 
                ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName))
            {
                // set form layout according to the criteria type
                EnableDisableForEdit(true, true);
            }
            else
            {   
                // With no selection everything is disabled except the config grid and the
                // organization filter, so the user can still pick another config.
                EnableDisableForEdit(false, false);
                ugQAWorklistConfig.Enabled = true;
                cmbFilterOrganization.Enabled = true;
            }
            // enable new search button
            btnNewSearch.Enabled = true;

            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "QA Worklist Config criteria and parameters layout set and fixed");

            int stop = Environment.TickCount; if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + string.Format("ended: {0} (ms)", stop - start));
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Ended");

        }

		/// <summary>
		/// Deletes the selected saved config and, when one exists, its app server execution
		/// schedule. The dialog warns about the schedule before the user confirms.
		/// </summary>
		private void btnDeleteSearch_Click(object sender, System.EventArgs e)
		{
			const String METHOD_NAME = "btnDeleteSearch_Click ";
			if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME+"Started");

            int start = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + "started");

			// The grid's key column is addressed through m_strQAWoLConfigColName, while the lookup
			// further on uses the dataset's own column name.
			if (ugQAWorklistConfig.Selected.Rows.Count > 0 && 
                ugQAWorklistConfig.Selected.Rows[0].Cells.Exists(m_strQAWoLConfigColName) &&
                ugQAWorklistConfig.Selected.Rows[0].Cells[m_strQAWoLConfigColName].Value != null &&
                ugQAWorklistConfig.Selected.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName) &&
                ugQAWorklistConfig.Selected.Rows[0].Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value != null)
		    {
				if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME+"Making sure the user realy wants to delete QA Worklist config key: " + ugQAWorklistConfig.Selected.Rows[0].Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value.ToString());
				string strMessage = string.Format(GUIIntercept.ApplyTranslation("Are you sure you want to delete '{0}' Quality Assurance Worklist search criteria?"), ugQAWorklistConfig.Selected.Rows[0].Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value);

                // see if schedule for this worklistconifg exists. if so, delete it as well
                Velneto.LandeTor.Datastore.WebReference.ApplicationServer.APP_SERV_TASK_SCHEDULERow[] curSchedules = null;
                // The app server dataset is loaded on first use and cached in m_dsAppServer for
                // later deletions; it is reloaded after a schedule is deleted.
                if (this.m_dsAppServer == null)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Retrieving application server data");
                    this.m_dsAppServer = new Velneto.LandeTor.Datastore.WebReference.ApplicationServer();
                    RISDataStore.getInstance().loadLookupTable(m_dsAppServer);
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Application server data retrieved");
                }
                // The schedule check runs only when exactly one task is named QAWorklistTask; with
                // zero or several, no schedule is looked up, mentioned in the prompt or deleted.
                Velneto.LandeTor.Datastore.WebReference.ApplicationServer.APP_SERV_TASKRow[] rows = 
                    (Velneto.LandeTor.Datastore.WebReference.ApplicationServer.APP_SERV_TASKRow[])m_dsAppServer.APP_SERV_TASK.Select(m_dsAppServer.APP_SERV_TASK.NAMEColumn.ColumnName 
                    + " = 'QAWorklistTask'");

                if (rows.Length == 1)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Application server task QAWorklistTask found, getting existing schedules for QA Worklist Config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());
                    if (this.m_frmScheduler == null)
                    {
                        this.m_frmScheduler = new AppServerSchedulerForm();
                    }
                    // The schedule is matched by text inside PARAMETERS, using a LIKE on
                    // "QAWorklistConfigKey=<key>". The key comes from m_drCurrWLRow, not from the
                    // selected grid row, so the two have to agree. Matches where the key is
                    // followed by further digits, such as key 50 for key 5, are then dropped.
                    curSchedules = (Velneto.LandeTor.Datastore.WebReference.ApplicationServer.APP_SERV_TASK_SCHEDULERow[])this.m_dsAppServer.APP_SERV_TASK_SCHEDULE.Select(
                        string.Format("{0} = {1} and {2} like '%{3}{4}%'",
                        this.m_dsAppServer.APP_SERV_TASK_SCHEDULE.TASK_KEYColumn.ColumnName,
                        rows[0].TASK_KEY,
                        this.m_dsAppServer.APP_SERV_TASK_SCHEDULE.PARAMETERSColumn.ColumnName,
                        "QAWorklistConfigKey=",
                        this.m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString()));
                    // The LIKE filter above also matches longer keys, for example key 5 inside
                    // "QAWorklistConfigKey=50", so HasExactConfigKey drops any match where a digit
                    // follows the key.
                    string strKeyToken = "QAWorklistConfigKey=" + this.m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString();
                    curSchedules = Array.FindAll(curSchedules, delegate(Velneto.LandeTor.Datastore.WebReference.ApplicationServer.APP_SERV_TASK_SCHEDULERow s) { return HasExactConfigKey(s.PARAMETERS, strKeyToken); });
                    
                    // The schedule notice is appended only when at least one schedule survives the
                    // exact-key filter.
                    if (curSchedules.Length > 0)
                    {
                        strMessage += "\n" + GUIIntercept.ApplyTranslation("Notice that this search has an execution schedule defined, which will be deleted as well.");
                    }
                }

                if (MessageBoxCS.Show(this, strMessage, GUIIntercept.ApplyTranslation("Delete Worklist Criteria"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, false) == DialogResult.Yes)
				{
					if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME+"User chose to delete QA Worklist config key: " + ugQAWorklistConfig.Selected.Rows[0].Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Value.ToString());
					// The config row is found by the key from the selected grid row, converted to
					// decimal.
					Velneto.LandeTor.Datastore.WebReference.QAWorklistConfig.QA_WORKLIST_CONFIGRow dr = m_dsQAWLConfig.QA_WORKLIST_CONFIG.FindByQA_WORKLIST_CONFIG_KEY(Convert.ToDecimal(ugQAWorklistConfig.Selected.Rows[0].Cells[m_strQAWoLConfigColName].Value));

                    // delete the schedule if found
                    if (curSchedules != null && curSchedules.Length > 0)
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click " + "Updating application server lookup");
                        // Only the first matching schedule is deleted, even when several match.
                        curSchedules[0].Delete();
                        // GetChanges is taken before updateLookupTable, so the deleted schedule
                        // row is still pending and reaches EnDeQueueScheduleTask; the lookup table
                        // is then saved and reloaded.
                        Velneto.LandeTor.Datastore.WebReference.ApplicationServer.APP_SERV_TASK_SCHEDULEDataTable dt =
                            (Velneto.LandeTor.Datastore.WebReference.ApplicationServer.APP_SERV_TASK_SCHEDULEDataTable)m_dsAppServer.APP_SERV_TASK_SCHEDULE.GetChanges();
                        RISDataStore.getInstance().EnDeQueueScheduleTask(dt);
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click " + "Application server schedule task denqueued");
                        // Update the datastore.
                        RISDataStore.getInstance().updateLookupTable(m_dsAppServer);
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click " + "Application server lookup updated");
                        // refresh the dataset.
                        RISDataStore.getInstance().loadLookupTable(m_dsAppServer);
                    }

                    if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Deleting the QA WLConfig");
					// Delete only marks the config row as deleted; SaveData then writes that
					// change to the store.
					dr.Delete();

					if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Saving QA WL Config dataset");
					SaveData();
					if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Saved QA WL Config dataset");
				}
				else
				{
					if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME+"User chose not to delete");
				}
			}
			else
			{
				if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME+"QA Worklist Config was not found in the list, could not delete the Worklist Config");
			}
            int stop = Environment.TickCount; if (perfLogger.IsInfoEnabled) perfLogger.Info(METHOD_NAME + string.Format("ended: {0} (ms)", stop - start));

			if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME+"Ended");
		}

		/// <summary>
		/// Copies the description text box into the current config row when focus leaves the box,
		/// which makes the dataset report changes to the cancel prompt. When no config row is
		/// current the text is not stored.
		/// </summary>
		private void txtListDescription_Leave(object sender, System.EventArgs e)
		{
            const String METHOD_NAME = "txtListDescription_Leave ";
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Started");
            if (m_drCurrWLRow != null)
            {
                m_drCurrWLRow.DESCRIPTION = this.txtListDescription.Text;
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Updated the dataset with the updated QA Worklist Config name: " +
                    m_drCurrWLRow.DESCRIPTION);
            }
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Ended");
		}

		/// <summary>
		/// Points m_drCurrWLRow at the selected config and fills the form from it, or clears the
		/// form when nothing valid is selected. btnCancelEdit_Click also calls it directly with
		/// null arguments, which is fine because neither sender nor e is read.
		/// </summary>
		private void ugSavedCriteria_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
            const String METHOD_NAME = "ugSavedCriteria_AfterSelectChange ";
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Started");
            // The column check is done on Rows[0] rather than on the selected row, and only
            // confirms the grid is bound to the config table.
            if (ugQAWorklistConfig.Rows.Count > 0 && ugQAWorklistConfig.Selected.Rows.Count > 0 && 
                ugQAWorklistConfig.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName))	
			{
                // get the currently selected QA WL config row
                m_drCurrWLRow = m_dsQAWLConfig.QA_WORKLIST_CONFIG.FindByQA_WORKLIST_CONFIG_KEY((decimal)ugQAWorklistConfig.Selected.Rows[0].Cells[m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName].Value);
                // The (decimal) cast needs the cell to hold a boxed decimal; FindBy then returns
                // the matching row of m_dsQAWLConfig.
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Selected QA Worklist Config was changed to: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());
                // update control from selected WL config row
				UpdateControlsFromRow();

                // lock user editor, to make the results grid show the columns and not the editor
                LockUnlockEditor( true );
                // Display layout: the editor is locked first so the results grid shows its
                // columns, then the form is set for viewing rather than editing.
                EnableDisableForEdit(true, false);

                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Set form layout to display QA Worklist config data");
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "The selected row is not a valid QA Worklist Config row, Clear the form");
                // With no valid selection the parameters are cleared and the edit controls are
                // disabled.
                ClearParameters();
                EnableDisableForEdit(false, false);
            }
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Ended");
		}

        /// <summary>
        /// Enables the active-list buttons when any row is selected and disables them otherwise;
        /// the open and delete handlers still check the key cells themselves.
        /// </summary>
        private void ugActiveQAList_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            const String METHOD_NAME = "ugActiveQAList_AfterSelectChange ";
            if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "Started");
            if (ugActiveQAList.Rows.Count > 0 && ugActiveQAList.Selected.Rows.Count > 0)
            {
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "A valid Active QA Worklist was selected, enable buttons");
                // one valid row is selected
                EnableDisableActiveListButtons(true);
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug(METHOD_NAME + "No valiid Active QA Worklist row was selected, disable buttons");
                // no row is actually selected
                EnableDisableActiveListButtons(false);
            }
        }

        private void ugActiveQAList_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // Routed through the open button so a double-click uses the same checks and logging as
            // the button.
            btnOpenQAList.PerformClick();
        }

        private void btnRefesh_Click(object sender, System.EventArgs e)
        {
            // Reloads the active QA worklist grid from the store.
            UpdateActiveQAList();
        }

        /// <summary>
        /// Returns true when token occurs in parameters, ignoring case, and is either at the end of
        /// the string or followed by a non-digit. With token "QAWorklistConfigKey=5" (21
        /// characters), "QAWorklistConfigKey=5;A" is accepted because index 21 holds ';', while
        /// "QAWorklistConfigKey=50" is rejected because index 21 holds '0'.
        /// </summary>
        private static bool HasExactConfigKey(string parameters, string token)
        {
            int idx = parameters.IndexOf(token, StringComparison.OrdinalIgnoreCase);
            while (idx >= 0)
            {
                // end is the index just past the token; reaching the string's length means the key
                // ends the parameters, which counts as an exact match.
                int end = idx + token.Length;
                if (end >= parameters.Length || !char.IsDigit(parameters[end]))
                {
                    return true;
                }
                // The next search starts one character after the last hit so every occurrence is
                // tried; when none is left IndexOf returns -1 and the loop ends with false.
                idx = parameters.IndexOf(token, idx + 1, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
	}
}
