/*
 * Handles the QA coordinator screen's buttons for running a saved QA worklist search, entering
 * edit mode, closing the form, and creating, changing or deleting the worklist's
 * application-server schedule. Every handler works on the config row held in m_drCurrWLRow. The
 * two schedule handlers share the cached m_dsAppServer dataset, which is loaded on first use, and
 * the m_frmScheduler dialog. Each schedule change is written with updateLookupTable and passed to
 * EnDeQueueScheduleTask. The worklist's SCHEDULED flag is then set and SaveData is called. The
 * flag is "Y" for an active schedule, "X" for an inactive one and "N" after deletion.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Shared;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.QualityAssurance
{
	public partial class QACoordinatorManagementScreen : Velneto.LandeTor.UI.Main_Components.Base.RISForm
    {
		#region Logger
		#endregion

        #region Event Handlers

        /// <summary>
        /// Validates the description and search criteria, then calls runQAWorklistConfig
        /// synchronously to build a QA worklist from the serialized criteria. The whole run, and
        /// the web call alone, are timed in milliseconds with Environment.TickCount for perfLogger.
        /// On success it refreshes the active list grid and reports how many studies came back. Any
        /// exception is logged and shown rather than rethrown.
        /// </summary>
        private void btnRunWorklist_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Started");
            int iStartTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("btnRunWorklist_Click started. Executing a QA serach");
            // Captured before anything is disabled, so the finally block re-enables Open and
            // Delete only if they were enabled when the click began; if both were disabled because
            // no list was selected, they stay disabled.
            bool bEnableOpenDelButton = btnOpenQAList.Enabled;
            try
            {
                // Serialized before validation so that the same XML string is logged and later
                // sent to runQAWorklistConfig unchanged.
                string sSearchValue = ctlQASerachCriteria.SerializeValues();
                if (Logger.IsDebugEnabled) Logger.Debug(string.Format("btnRunWorklist_Click XML to be executed: {0}", sSearchValue));

                //Description empty check
                if (txtListDescription.Text.IsNullEmptyOrSpaces())
                {
                    // Catches empty text and text made only of spaces; the error provider marks
                    // the description box so the user can see which field failed.
                    if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Description validation failed. Data will not be saved: " + ctlQASerachCriteria.ValidationString);
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, "Worklist descrption cannot be empty", "Validation Failed",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
                    errDescriptionValidation.SetError(txtListDescription,
                    Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Worklist descrption cannot be empty"));
                    // Returning from inside try still runs the finally block, so every control it
                    // touches is set enabled even on this early exit.
                    return;
                }

                //Description uniqueness check
                if (m_dsQAWLConfig.QA_WORKLIST_CONFIG.Select(
                    string.Format("{0} = '{1}' and {2} = {3} and {4} <> {5}",
                                m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName,
                                UI.Utils.UtilsLib.EscapeChars(txtListDescription.Text),
                                m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName,
                                m_drCurrWLRow.ORG_STRUCTURE_KEY,
                                m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName,
                                m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY)
                              ).Length > 0)
                {
                    // The filter finds rows with the same description in the same organization but
                    // a different config key, so the row being edited never conflicts with itself.
                    // For example, if config 12 and config 15 are both in org 3 and both named
                    // "Chest CT", config 12 is rejected; the same name under org 4 is allowed. The
                    // text passes through UtilsLib.EscapeChars before it goes inside the quoted
                    // filter literal.
                    if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Description uniqueness validation failed. Data will not be saved: " + ctlQASerachCriteria.ValidationString);
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, "Worklist description must be unique within the organization", "Validation Failed",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
                    errDescriptionValidation.SetError(txtListDescription,
                                                        Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Worklist description must be unique within the organization"));
                    return;
                }
            
                // Validate the validate the serach criteria
                if (ctlQASerachCriteria.ValidationString != string.Empty)
                {
                    // Any non-empty ValidationString from the criteria control blocks the run, and
                    // that string itself is shown as the message body.
                    if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Crateia values validation failed. Worklist will not run: " + ctlQASerachCriteria.ValidationString);
                    // The description passed its own checks, so any earlier description error
                    // marker is cleared even though the criteria failed.
                    errDescriptionValidation.SetError(txtListDescription, string.Empty);
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, ctlQASerachCriteria.ValidationString, Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Criteria Validation Failed"), MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                    return;
                }
                if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Crateia values validation passed");

                //Validation succeeded - EXECUTE SERACH
                if (Logger.IsDebugEnabled) Logger.Debug(
                    string.Format("btnRunWorklist_Click Running the QA Worklist config '{0}' - Create a new QA worklist and fill it with studies (asynchronous)", m_drCurrWLRow.DESCRIPTION));
                // Clears any description error left over from an earlier failed attempt before the
                // run starts.
                errDescriptionValidation.SetError(txtListDescription, string.Empty);

                // The progress indicator is shown and the editing controls are disabled while the
                // web method blocks. This stops the user from changing the criteria, the owner
                // organization or the grid in mid-run.
                prgProgressMsg.Visible = true;

                btnCancelEdit.Enabled = false;
                btnRunWorklist.Enabled = false;
                btnSaveSearchCriteria.Enabled = false;
                ugActiveQAList.Enabled = false;
                ctlQASerachCriteria.Enabled = false;
                txtListDescription.Enabled = false;
                cmbOwnerOrganization.Enabled = false;
                // Open and Delete are only touched when they started enabled, which lets the
                // restore steps below put back the exact state they had.
                if (bEnableOpenDelButton)
                {
                    btnOpenQAList.Enabled = false;
                    btnDeleteQAList.Enabled = false;
                }

                if (perfLogger.IsInfoEnabled) perfLogger.Info("btnRunWorklist_Click - Executing runQAWorklistConfig web method");
                int iStartTimeWebMethod = Environment.TickCount;
                // Sends the serialized criteria, the description and the owning organization key;
                // the returned decimal is the number of studies placed in the new worklist and
                // drives the branch below.
                decimal iWLRows = ((ServiceWse)RISDataStore.getInstance()).runQAWorklistConfig(sSearchValue, m_drCurrWLRow.DESCRIPTION, m_drCurrWLRow.ORG_STRUCTURE_KEY);
                int iEndTimeWebMethod = Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnRunWorklist_Click - runQAWorklistConfig web method executed: {0} (ms)", iEndTimeWebMethod - iStartTimeWebMethod));
                
                if (Logger.IsDebugEnabled) Logger.Debug(string.Format("btnRunWorklist_Click Web method completed - QA Worklist {0} was created and saved", m_drCurrWLRow.DESCRIPTION));
                // Only the in-memory config row gets the new run time; nothing in this method
                // saves it.
                m_drCurrWLRow.LAST_RUN_DATE = DateTime.Now;
                if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Updated QA Worklist config LAST_RUN_DATE to now (not saved to the DB yet): " + m_drCurrWLRow.LAST_RUN_DATE.ToString());

                if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Updating the data for display");
                // Controls are restored here, before UpdateActiveQAList and the result message, so
                // the grid is live again when it is refreshed. The finally block repeats the same
                // settings for the failure path.
                prgProgressMsg.Visible = false;
                btnCancelEdit.Enabled = true;
                btnRunWorklist.Enabled = true;
                btnSaveSearchCriteria.Enabled = true;
                ugActiveQAList.Enabled = true;
                ctlQASerachCriteria.Enabled = true;
                txtListDescription.Enabled = true;
                cmbOwnerOrganization.Enabled = true;
                if (bEnableOpenDelButton)
                {
                    btnOpenQAList.Enabled = true;
                    btnDeleteQAList.Enabled = true;
                }

                //Refresh the grid and select this worklist
                if (iWLRows > 0)
                {
                    // Only a positive count refreshes the active lists grid; a count of zero or
                    // less skips the refresh and goes to the no-results message.
                    if (Logger.IsDebugEnabled) Logger.Debug(string.Format("btnRunWorklist_Click Execution returned {0} studies into the QA WL", iWLRows));
                    if (perfLogger.IsInfoEnabled) perfLogger.Info("btnRunWorklist_Click - updating QA active lists");
                    int iUpdateStartTime = Environment.TickCount;
                    UpdateActiveQAList();
                    int iUpdateEndTime = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnRunWorklist_Click - updated QA active lists: {0} (ms)", iUpdateEndTime - iUpdateStartTime));
                    
                    //Display message
                    string sMessage = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("{0} was executed succesfully, returned {1} studies");
                    // The template is translated before formatting, so the translation must keep
                    // both placeholders. For example, "Chest CT" with 25 studies gives "Chest CT
                    // was executed succesfully, returned 25 studies".
                    sMessage = string.Format(sMessage, m_drCurrWLRow.DESCRIPTION, iWLRows);
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, sMessage, Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Run Search"), MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                }
                else
                {
                    // Reached for a zero or negative count; the active list grid is left as it
                    // was.
                    if (Logger.IsDebugEnabled) Logger.Debug(string.Format("btnRunWorklist_Click execution completed - No results returned"));
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, "Search execution returned no results", "Run Search", MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                }
            }
            catch (Exception exc)
            {
                // Covers failures from the validation query, the web call and the grid refresh
                // alike; the user sees the exception dialog and the finally block restores the
                // controls.
                if (Logger.IsErrorEnabled) Logger.Error("btnRunWorklist_Click An error occured: " + exc.ToString());
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.ShowException(exc);
            }
            finally
            {
                // Runs on every exit path, including the validation returns and exceptions, so the
                // progress indicator is always hidden and the editing controls always end up
                // enabled.
                prgProgressMsg.Visible = false;
                btnCancelEdit.Enabled = true;
                btnRunWorklist.Enabled = true;
                btnSaveSearchCriteria.Enabled = true;
                ugActiveQAList.Enabled = true;
                ctlQASerachCriteria.Enabled = true;
                txtListDescription.Enabled = true;
                cmbOwnerOrganization.Enabled = true;
                if (bEnableOpenDelButton)
                {
                    btnOpenQAList.Enabled = true;
                    btnDeleteQAList.Enabled = true;
                }
                // Elapsed time for the whole click, covering validation, the web call, the refresh
                // and the time the user spends on message boxes.
                int iEndTime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnRunWorklist_Click ended: {0} (ms)", iEndTime - iStartTime));
                if (Logger.IsDebugEnabled) Logger.Debug("btnRunWorklist_Click Ended");
            }
        }

        /// <summary>
        /// Switches the screen into edit mode for the selected worklist config, but only when a
        /// selected row exists and carries the config key cell.
        /// </summary>
        private void btnEditRunSearch_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("btnEditRunSearch_Click Started");

            // There is no point in setting the layout of the search parameters if there is no row selected (will happwn if there are no worklists in the list)
            if (ugQAWorklistConfig.Selected.Rows.Count > 0 && ugQAWorklistConfig.Selected.Rows[0].Cells.Exists(m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName))
            {
                // LockUnlockEditor and EnableDisableForEdit are called only when the guard above
                // holds; with an empty worklist list nothing is changed and only the debug log
                // records it.
                LockUnlockEditor(false);
                EnableDisableForEdit(false, true);
                btnNewSearch.Enabled = false;
                // Records that the screen is in edit mode; btnNewSearch stays disabled while this
                // mode is active.
                m_bIsEditMode = true;
                if (Logger.IsDebugEnabled) Logger.Debug("btnEditRunSearch_Click Layout set and fixed for Edit\\Run");
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug("btnEditRunSearch_Click There is no selected row, so no need to fix the layout");
            }
            if (Logger.IsDebugEnabled) Logger.Debug("btnEditRunSearch_Click Ended");
        }
        /// <summary>
        /// Closes the form; the log line after Close still runs because Close returns to this
        /// handler.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("btnClose_Click Started");
            if (Logger.IsDebugEnabled) Logger.Debug("btnClose_Click Closing the form");
            this.Close();
            if (Logger.IsDebugEnabled) Logger.Debug("btnClose_Click Ended");
        }
        /// <summary>
        /// Opens the scheduler dialog for the current worklist config and stores the result as an
        /// application-server task schedule. It either updates the existing schedule row or adds a
        /// new one, commits the lookup table, queues the change through EnDeQueueScheduleTask, and
        /// saves the worklist's SCHEDULED flag.
        /// </summary>
        private void btnEditSchedule_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Started");
            if (perfLogger.IsInfoEnabled) perfLogger.Info("btnEditSchedule_Click started");
            int iStartTime = Environment.TickCount;
            // Both a grid selection and a current config row are required, because the schedule is
            // looked up and written using m_drCurrWLRow's key and description.
            if (ugQAWorklistConfig.Selected.Rows.Count > 0 && m_drCurrWLRow != null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Started for QA Worklist Config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());
                // The application-server dataset is loaded once and kept in m_dsAppServer, and the
                // delete handler reuses it. Later changes are made to this cached copy and then
                // reloaded.
                if (m_dsAppServer == null)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Retrieving application server data");
                    m_dsAppServer = new ApplicationServer();
                    RISDataStore.getInstance().loadLookupTable(m_dsAppServer);
                    if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server data retrieved");
                }

                // Finds the task definition by its fixed name; its TASK_KEY links every QA
                // worklist schedule row to that task.
                ApplicationServer.APP_SERV_TASKRow[] dr = (ApplicationServer.APP_SERV_TASKRow[])m_dsAppServer.APP_SERV_TASK.Select(m_dsAppServer.APP_SERV_TASK.NAMEColumn.ColumnName + " = 'QAWorklistTask'");
                // Exactly one matching task is required; zero matches or several matches both lead
                // to the missing-task error below.
                if (dr.Length == 1) // We need to check this since this environment might not have this serives (perhaps it's an RS dedicate environment) 
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server task QAWorklistTask found, getting existing schedules for QA Worklist Config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());
                    // The dialog is created only when no instance is held; it is discarded again
                    // after use further down.
                    if (m_frmScheduler == null)
                    {
                        m_frmScheduler = new UI.Utils.ApplicationServer.AppServerSchedulerForm();
                    }

                    // Locate existing schedule (if there's one)
                    ApplicationServer.APP_SERV_TASK_SCHEDULERow[] drSchedule = (ApplicationServer.APP_SERV_TASK_SCHEDULERow[])m_dsAppServer.APP_SERV_TASK_SCHEDULE
                        .Select(string.Format("{0} = {1} and {2} like '%{3}{4}%'", m_dsAppServer.APP_SERV_TASK_SCHEDULE.TASK_KEYColumn.ColumnName,
                                                                            dr[0].TASK_KEY,
                                                                            m_dsAppServer.APP_SERV_TASK_SCHEDULE.PARAMETERSColumn.ColumnName,
                                                                            "QAWorklistConfigKey=", m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY));
                    // The LIKE filter alone would match config 5 against a PARAMETERS value of
                    // "QAWorklistConfigKey=51", so the rows are passed through HasExactConfigKey
                    // with the full key text before drSchedule[0] is used.
                    drSchedule = Array.FindAll(drSchedule, s => HasExactConfigKey(s.PARAMETERS, "QAWorklistConfigKey=" + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY));
                    if (drSchedule.Length > 0)
                    {
                        // Preloads the dialog with the existing schedule so the user edits it; for
                        // a new schedule TaskScheduleRow is not set.
                        m_frmScheduler.TaskScheduleRow = drSchedule[0];
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server schedule was found for the QA Worklist Config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());
                    }
                    else
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server schedule was NOT found for the QA Worklist Config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());
                    }

                    if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Opening application server schedule form");
                    // Remembered before the dialog opens so that only a Delete button that was
                    // already enabled gets re-enabled afterwards.
                    bool bEnableDelButton = btnDeleteSchedule.Enabled;
                    if (m_frmScheduler.ShowDialog() == DialogResult.OK)
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server schedule form closed and returned result: OK. We will save changes");
                        int iStartTimeSaveSchedule = Environment.TickCount;
                        if (perfLogger.IsInfoEnabled) perfLogger.Info("btnEditSchedule_Click saving schedule data");

                        // Both schedule buttons are disabled during the save and are restored
                        // after the dialog is discarded, whichever branch ran.
                        btnEditSchedule.Enabled = false;
                        btnDeleteSchedule.Enabled = false;
                        if (drSchedule.Length > 0)
                        {
                            // Modify trigger
                            ((drSchedule)[0] as ApplicationServer.APP_SERV_TASK_SCHEDULERow).TRIGGER_DATA = m_frmScheduler.TriggerData;
                            ((drSchedule)[0] as ApplicationServer.APP_SERV_TASK_SCHEDULERow).ACTIVE = m_frmScheduler.IsActive ? "Y" : "N";
                            // An active schedule marks the worklist "Y" and an inactive one "X";
                            // "N" is used only after deletion, by the delete handler.
                            m_drCurrWLRow.SCHEDULED = m_frmScheduler.IsActive ? "Y" : "X";
                            if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Updating existing app server schedule trigger to: " + ((drSchedule)[0] as ApplicationServer.APP_SERV_TASK_SCHEDULERow).TRIGGER_DATA);
                        }
                        else
                        {
                            // Insert a new row
                            if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Creating a new app server schedule row");
                            // New schedules allow one concurrent run, take their trigger and
                            // active state from the dialog, and are tied to the QA worklist task
                            // through TASK_KEY.
                            ApplicationServer.APP_SERV_TASK_SCHEDULERow drScheduleNew = m_dsAppServer.APP_SERV_TASK_SCHEDULE.NewAPP_SERV_TASK_SCHEDULERow();
                            drScheduleNew.ACTIVE = m_frmScheduler.IsActive ? "Y" : "N";
                            drScheduleNew.MAX_CONCURRENT_TASKS = 1;
                            drScheduleNew.NAME = "Execute QA worklist: " + m_drCurrWLRow.DESCRIPTION;
                            // Uses the same "QAWorklistConfigKey=" plus key text that the LIKE
                            // search and HasExactConfigKey look for, so later edits and deletes
                            // find this row. For config 12 the value is "QAWorklistConfigKey=12".
                            drScheduleNew.PARAMETERS = "QAWorklistConfigKey=" + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY;
                            drScheduleNew.RETRIES_ALLOWED = -1;
                            drScheduleNew.RETRIES_IDLE = -1;
                            drScheduleNew.TASK_KEY = dr[0].TASK_KEY;
                            drScheduleNew.TRIGGER_DATA = m_frmScheduler.TriggerData;
                            m_dsAppServer.APP_SERV_TASK_SCHEDULE.AddAPP_SERV_TASK_SCHEDULERow(drScheduleNew);
                            if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click App server schedule row added to the dataset. Trigger data: " + drScheduleNew.TRIGGER_DATA);
                        }

                        //Save changes to lookup table to ccommit the changes in the environment lookup and resolve PK
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Updating application server lookup");
                        // Commits the added or modified schedule row to the environment lookup
                        // before the change is queued.
                        RISDataStore.getInstance().updateLookupTable(m_dsAppServer);
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server lookup updated");

                        //Call the service to queue a messagae regarding the schedule change
                        ApplicationServer.APP_SERV_TASK_SCHEDULEDataTable appServTaskSchedule = (ApplicationServer.APP_SERV_TASK_SCHEDULEDataTable)m_dsAppServer.APP_SERV_TASK_SCHEDULE.GetChanges();
                        // The changed rows are copied with GetChanges before this reload replaces
                        // the cached data, so the queued message still describes the edited row.
                        RISDataStore.getInstance().loadLookupTable(m_dsAppServer);
                        // GetChanges returns null when the table holds no pending changes, and in
                        // that case nothing is queued.
                        if (appServTaskSchedule != null)
                        {
                            // A negative key on the captured row is replaced with the largest
                            // TASK_SCHEDULE_KEY in the reloaded table, so the queued row carries a
                            // stored key.
                            if (appServTaskSchedule[0].TASK_SCHEDULE_KEY < 0)
                            {
                                // The key column is read-only, so it is unlocked just long enough
                                // to assign the key and then locked again.
                                appServTaskSchedule.TASK_SCHEDULE_KEYColumn.ReadOnly = false;
                                appServTaskSchedule[0].TASK_SCHEDULE_KEY = m_dsAppServer.APP_SERV_TASK_SCHEDULE.Select().Cast<ApplicationServer.APP_SERV_TASK_SCHEDULERow>()
                                                    .Max(drScheduleRow => drScheduleRow.TASK_SCHEDULE_KEY);
                                appServTaskSchedule.TASK_SCHEDULE_KEYColumn.ReadOnly = true;
                            }
                            ((ServiceWse)RISDataStore.getInstance()).EnDeQueueScheduleTask(appServTaskSchedule);
                        }
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server schedule task enqueued");

                        // Set worklist as scheduled and save changes (prevent modification for scheduled worklist)
                        if (Logger.IsDebugEnabled) Logger.Debug(string.Format("btnEditSchedule_Click Set QA Worklist config key: {0} as scheduled", m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString()));
                        // Set again here so the new-row branch also gets the flag; for an existing
                        // schedule it writes the same value as before.
                        m_drCurrWLRow.SCHEDULED = m_frmScheduler.IsActive ? "Y" : "X";
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Saving QA Worklist Config data");
                        // Called after the schedule is committed and queued, so the worklist's
                        // SCHEDULED flag is saved only once the schedule change has gone through.
                        SaveData();
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click QA Worklist Config data saved");
                        
                        int iEndTimeSaveSchedule = Environment.TickCount;
                        if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnEditSchedule_Click done saving schedule data: {0} (ms)", iEndTimeSaveSchedule - iStartTimeSaveSchedule));
                    }
                    else
                    {
                        if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Application server schedule form closed and returned result: Cancel. We will NOT save changes");
                    }

                    // Get rid of the scheduler instance (for the changes to take effect)
                    if (m_frmScheduler != null)
                    {
                        // Closed and released whether the user chose OK or Cancel, so the next
                        // call builds a fresh dialog instead of one still holding this worklist's
                        // schedule row.
                        m_frmScheduler.Close();
                        m_frmScheduler = null;
                    }

                    // The Edit button always comes back. The Delete button is re-enabled only if
                    // it was enabled before the dialog; otherwise it stays as it was.
                    btnEditSchedule.Enabled = true;
                    if (bEnableDelButton)
                    {
                        btnDeleteSchedule.Enabled = bEnableDelButton;
                    }
                }
                else // App server task is missing
                {
                    // Logged as an error and shown to the user, because no schedule can be created
                    // without the task row.
                    if (Logger.IsErrorEnabled) Logger.Error("btnEditSchedule_Click Application server task QAWorklistTask was not found in the environment, can't schedule the serach execution");
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, "Cannot schedule the worklist execution since the task is missing.\\nPlease contact your system administrator.", "Missing Task", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
                }
            }
            else // No row was selected
            {
                // Without a selected row and current config there is no key to look up, so the
                // handler only logs and falls through to the timing lines.
                if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click There is no selected row, can't edit schedule");
            }
            // Elapsed time for the whole click, including the time the scheduler dialog stayed
            // open.
            int iEndTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnEditSchedule_Click ended: {0} (ms)", iEndTime - iStartTime));
            if (Logger.IsDebugEnabled) Logger.Debug("btnEditSchedule_Click Ended");
        }
        /// <summary>
        /// Deletes the current worklist's application-server schedule after the user confirms. It
        /// queues the deletion through EnDeQueueScheduleTask, commits it to the lookup table, and
        /// marks the worklist config as not scheduled.
        /// </summary>
        private void btnDeleteSchedule_Click(object sender, System.EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Started");
            int iStartTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("btnDeleteSchedule_Click started");
            // The same selection and current-row guard as the edit handler, since the schedule is
            // found through m_drCurrWLRow's config key.
            if (ugQAWorklistConfig.Selected.Rows.Count > 0 && m_drCurrWLRow != null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Started for QA Worklist Config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());

                // Ask the user if he's sure he wants to delete the schedule
                string sMessage = string.Format(Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Are you sure you want to delete the execution schedule of the worklis: {0}"), m_drCurrWLRow.DESCRIPTION);
                // Any answer other than Yes leaves everything unchanged; this early return skips
                // the timing log at the end of the method.
                if (Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, sMessage, Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Delete Schedule"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, false) != DialogResult.Yes)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click User chose not to delete the schedule");
                    if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Ended");
                    return;
                }

                int iStartTimeSaveSchedule = Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info("btnDeleteSchedule_Click saving schedule data - delete");

                // The same lazy load as the edit handler; whichever handler runs first fills
                // m_dsAppServer for both.
                if (m_dsAppServer == null)
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Retrieving application server data");
                    m_dsAppServer = new ApplicationServer();
                    RISDataStore.getInstance().loadLookupTable(m_dsAppServer);
                    if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Application server data retrieved");
                }

                ApplicationServer.APP_SERV_TASKRow[] dr = (ApplicationServer.APP_SERV_TASKRow[])m_dsAppServer.APP_SERV_TASK.Select(m_dsAppServer.APP_SERV_TASK.NAMEColumn.ColumnName + " = 'QAWorklistTask'");
                // As in the edit handler, exactly one QAWorklistTask row must exist; otherwise the
                // missing-task message is shown.
                if (dr.Length == 1) // We need to check this since this environment might not have this serives (perhaps it's an RS dedicate environment) 
                {
                    if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Application server task QAWorklistTask found, getting existing schedules for QA Worklist Config key: " + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString());
                    if (m_frmScheduler == null)
                    {
                        m_frmScheduler = new UI.Utils.ApplicationServer.AppServerSchedulerForm();
                    }

                    // Locate existing schedule (if there's one)
                    ApplicationServer.APP_SERV_TASK_SCHEDULERow[] drSchedule = (ApplicationServer.APP_SERV_TASK_SCHEDULERow[])m_dsAppServer.APP_SERV_TASK_SCHEDULE
                        .Select(string.Format("{0} = {1} and {2} like '%{3}{4}%'", m_dsAppServer.APP_SERV_TASK_SCHEDULE.TASK_KEYColumn.ColumnName,
                                                                            dr[0].TASK_KEY,
                                                                            m_dsAppServer.APP_SERV_TASK_SCHEDULE.PARAMETERSColumn.ColumnName,
                                                                            "QAWorklistConfigKey=", m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY));
                    // Narrowed with HasExactConfigKey as in the edit handler, so a key that only
                    // contains the current key as a prefix is not deleted by mistake.
                    drSchedule = Array.FindAll(drSchedule, s => HasExactConfigKey(s.PARAMETERS, "QAWorklistConfigKey=" + m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY));
                    // If this worklist has no schedule row, nothing is deleted, queued or saved
                    // and no message is shown; only the timing is logged.
                    if (drSchedule.Length > 0)
                    {
                        // Delete the schedule
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Updating application server lookup");
                        // Delete marks the row as deleted in the cached table, so GetChanges on
                        // the next step returns it as a pending deletion.
                        drSchedule[0].Delete();

                        //Call the service to queue a messagae regarding the schedule change
                        ApplicationServer.APP_SERV_TASK_SCHEDULEDataTable appServTaskSchedule = (ApplicationServer.APP_SERV_TASK_SCHEDULEDataTable)m_dsAppServer.APP_SERV_TASK_SCHEDULE.GetChanges();
                        ((ServiceWse)RISDataStore.getInstance()).EnDeQueueScheduleTask(appServTaskSchedule);
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Application server schedule task denqueued");
                        
                        // The deletion is queued before the lookup table is committed, while the
                        // deleted row is still pending in the dataset; the reload then refreshes
                        // the cache from the environment.
                        RISDataStore.getInstance().updateLookupTable(m_dsAppServer);
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Application server lookup updated");
                        RISDataStore.getInstance().loadLookupTable(m_dsAppServer);

                        // Set worklist as NOT scheduled and save changes (allow modification for scheduled worklist)
                        if (Logger.IsDebugEnabled) Logger.Debug(string.Format("btnDeleteSchedule_Click Set QA Worklist config key: {0} as not scheduled", m_drCurrWLRow.QA_WORKLIST_CONFIG_KEY.ToString()));
                        // "N" marks the worklist as having no schedule, unlike the "Y" and "X"
                        // values the edit handler sets.
                        m_drCurrWLRow.SCHEDULED = "N";
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Saving QA Worklist Config data");
                        SaveData();
                        if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click QA Worklist Config data saved");
                    }

                    // Measures the time from after the confirmation to here, including the case
                    // where no schedule row was found.
                    int iEndTimeSaveSchedule = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnDeleteSchedule_Click done saving schedule data: {0} (ms)", iEndTimeSaveSchedule - iStartTimeSaveSchedule));
                }
                else // App server task is missing
                {
                    // Shown when the QAWorklistTask row is missing or duplicated; m_frmScheduler
                    // is only created on the path where the task is found.
                    if (Logger.IsErrorEnabled) Logger.Error("btnDeleteSchedule_Click Application server task QAWorklistTask was not found in the environment, can't delete the search execution schedule");
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, "Cannot delete the worklist scheduled execution since the task is missing.\\nPlease contact your system administrator.", "Missing Task", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
                }
            }
            else // No row was selected
            {
                // Nothing to delete without a selected config row; the handler logs and goes
                // straight to the final timing.
                if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click There is no selected row, can't edit schedule");
            }
            int iEndTime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("btnDeleteSchedule_Click ended: {0} (ms)", iEndTime - iStartTime));
            if (Logger.IsDebugEnabled) Logger.Debug("btnDeleteSchedule_Click Ended");
        }
        #endregion Event Handlers
    }
}
