namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA
{
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.Lib;
    using Velneto.LandeTor.Lib.LogHelper;
    using log4net;
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Contains common code used by QA Config popups to connect the popup with RIS context as well as handle Save operation.
    /// </summary>
    public abstract class ContextAwareQABasicForm : ContextAwareForm
    {
        /// <summary>
        /// Lookup dataset cache for QA audit config lookups.
        /// </summary>
        protected Velneto.LandeTor.Datastore.WebReference.QAAuditConfig mdsQAConfig = (QAAuditConfig)Velneto.LandeTor.Datastore.RISDataStore.getInstance().getLookupTable("QAAuditConfig");

        /// <summary>
        /// The logger for a base config form.
        /// </summary>
        public static ILog mLoggerBasicForm = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("QualityAssurance.QABasicForm");

        /// <summary>
        /// Check if debug is enabled for the QA Basic Form logger.
        /// </summary>
        private static readonly bool mbIsDebugEnabled = mLoggerBasicForm.IsDebugEnabled;

        #region constructors

        public ContextAwareQABasicForm()
        {
            // The accept step runs on OnReady rather than in the constructor, since CurrentContext
            // and its DSC are only read once the form is ready.
            OnReady += new EventHandler(ContextAwareQABasicForm_OnReady);
        }

        #endregion

        /// <summary>
        /// Uses the shared DSC provided by the framework to accept any changes made to the datasets. 
        /// Works around the fact that accessing the same DSC from multiple pages causes RIS to display dialog box: 
        /// "Data has changed. Do you want to overwrite?" after saving.
        /// </summary>
        private void ContextAwareQABasicForm_OnReady(object sender, EventArgs e)
        {
            if (mLoggerBasicForm.IsDebugEnabled)
                mLoggerBasicForm.LogMethodCall((Arguments)null, "ContextAwareQABasicForm_OnReady");

            // Every dataset in the shared DSC may be null when the popup was opened without that
            // part of the context loaded, so each one is checked before AcceptChanges.
            if (CurrentContext.DSC.patientDetail != null)
                CurrentContext.DSC.patientDetail.AcceptChanges();
            if (CurrentContext.DSC.visitDetail != null)
                CurrentContext.DSC.visitDetail.AcceptChanges();
            if (CurrentContext.DSC.orderDetail != null)
                CurrentContext.DSC.orderDetail.AcceptChanges();
            if (CurrentContext.DSC.spsDetail != null)
                CurrentContext.DSC.spsDetail.AcceptChanges();
            if (CurrentContext.DSC.reportDetail != null)
                CurrentContext.DSC.reportDetail.AcceptChanges();
            if (CurrentContext.DSC.orderRulesDetail != null)
                CurrentContext.DSC.orderRulesDetail.AcceptChanges();
            if (CurrentContext.DSC.pathologyDetail != null)
                CurrentContext.DSC.pathologyDetail.AcceptChanges();
            if (CurrentContext.DSC.findingDetail != null)
                CurrentContext.DSC.findingDetail.AcceptChanges();
            if (CurrentContext.DSC.dictationDetail != null)
                CurrentContext.DSC.dictationDetail.AcceptChanges();
            if (CurrentContext.DSC.patientFolderDetail != null)
                CurrentContext.DSC.patientFolderDetail.AcceptChanges();
            if (CurrentContext.DSC.messageDetail != null)
                CurrentContext.DSC.messageDetail.AcceptChanges();
            if (CurrentContext.DSC.mammoGroup != null)
                CurrentContext.DSC.mammoGroup.AcceptChanges();
            if (CurrentContext.DSC.mammoMass != null)
                CurrentContext.DSC.mammoMass.AcceptChanges();
            if (CurrentContext.DSC.scanDocumentList != null)
                CurrentContext.DSC.scanDocumentList.AcceptChanges();
            if (CurrentContext.DSC.scanDocumentDetail != null)
                CurrentContext.DSC.scanDocumentDetail.AcceptChanges();

            // For PPSDetail, we don't accept changes on the QA related tables, because it may be used to save the changes later.
            // For other dataset, the changes are accepted.
            if (CurrentContext.DSC.ppsDetail != null)
            {
                // Each table of ppsDetail is accepted one by one, rather than the whole dataset at
                // once, so the audit tables keep their pending rows for the later save.
                foreach (DataTable dsInPPS in CurrentContext.DSC.ppsDetail.Tables)
                {
                    // These three tables are also the ones IsDirty skips; a table added to one
                    // list and not the other would either be wiped on load or reported as a
                    // non-audit change on save.
                    if (!(dsInPPS is PPSDetail.QA_STUDY_GENERAL_AUDITDataTable ||
                          dsInPPS is PPSDetail.QA_STUDY_INDIVIDUAL_AUDITDataTable ||
                          dsInPPS is PPSDetail.QA_CAF2DW_COMMUNICATION_HELPERDataTable))
                    {
                        dsInPPS.AcceptChanges();
                    }
                }
            }

            if (mLoggerBasicForm.IsDebugEnabled)
                mLoggerBasicForm.Debug("Accepted changes on all tables in DSC except for radiographer QA tables.");
        }

        /// <summary>
        /// Callback for save event from QA Stuff controls.
        /// Detects changes in the patient/exam datasets
        /// and warns the user that those changes will be discarded.
        /// </summary>
        public override bool Save(DataSetContainer aDSC, MethodInfo aMethodInfo, bool blnForceSave, bool blnAyncSave, params object[] aAdditionalArgs)
        {
            // The warning is only informational; the base save still runs either way, so non-audit
            // changes are not blocked here.
            if (IsDirty(aDSC))
            {
                if (mLoggerBasicForm.IsDebugEnabled)
                    mLoggerBasicForm.Debug("Found changes in tables not related to radiographer QA while saving.");

                r2Common.Controls.MessageBoxCS.Show("Warning: Only changes related to the audit process will be saved. " +
                                                    "Changes to the patient/exam information will be discarded.",
                                                    "Vue RIS",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Exclamation);
            }

            // Whatever the user answers, control always reaches the base save with the same
            // arguments.
            return base.Save(aDSC, aMethodInfo, blnForceSave, blnAyncSave, aAdditionalArgs);
        }

        /// <summary>
        /// Checks the DSC for any changes in datatables not related to QA audit itself.
        /// 
        /// Note that this implementation returns false if only audit-related tables have changes.
        /// It explicitly SKIPS the check for QA audit related tables in the PPS dataset.
        /// </summary>
        /// <returns>True if changes exist in any other table than the QA audit ones.</returns>
        private bool IsDirty(DataSetContainer aDSC)
        {
            // ppsDetail is in this list as well; its audit tables are filtered out per table
            // further down, not by leaving the dataset out.
            DataSet[] dataSets = new DataSet[] {
                aDSC.visitDetail, aDSC.orderDetail, aDSC.patientDetail, aDSC.spsDetail, aDSC.ppsDetail,
                aDSC.patientFolderDetail, aDSC.reportDetail, aDSC.orderRulesDetail, aDSC.findingDetail,
                aDSC.pathologyDetail, aDSC.dictationDetail, aDSC.scanDocumentDetail, aDSC.scanDocumentList,
                aDSC.messageDetail, aDSC.mammoGroup, aDSC.mammoMass
            };

            foreach (DataSet dataSet in dataSets)
            {
                // HasChanges is a cheap first pass; a dataset with no pending rows is skipped
                // without walking its tables.
                if (dataSet != null && dataSet.HasChanges())
                {
                    // Ignore audit-related changes.
                    foreach (DataTable dataTable in dataSet.Tables)
                    {
                        DataTable changesInTable = dataTable.GetChanges();
                        if (changesInTable != null)
                        {
                            // The DataSet check keeps the skip limited to the audit tables inside
                            // the PPS dataset.
                            if (dataTable.DataSet is PPSDetail &&
                                (dataTable is PPSDetail.QA_STUDY_GENERAL_AUDITDataTable ||
                                 dataTable is PPSDetail.QA_CAF2DW_COMMUNICATION_HELPERDataTable ||
                                 dataTable is PPSDetail.QA_STUDY_INDIVIDUAL_AUDITDataTable))
                            {
                                continue;
                            }

                            // Check columns for PPS_ITEM, we may have descriptive text in the dataset, so we need to ignore it.
                            if (dataTable.DataSet is PPSDetail && dataTable is PPSDetail.PPS_ITEMDataTable)
                            {
                                foreach (DataRow changedRow in changesInTable.Rows)
                                {
                                    // A Modified row can still hold values equal to the originals,
                                    // so each column is compared and only a real difference
                                    // counts.
                                    if (changedRow.RowState == DataRowState.Modified)
                                    {
                                        foreach (DataColumn colInTable in changedRow.Table.Columns)
                                        {
                                            // The column name constant comes from the SPS_ITEM
                                            // table type but is compared against PPS_ITEM columns.
                                            if (colInTable.ColumnName != SPSDetail.SPS_ITEMDataTable.TmpDescCol &&
                                                !changedRow[colInTable].Equals(changedRow[colInTable, DataRowVersion.Original]))
                                            {
                                                if (mbIsDebugEnabled)
                                                    mLoggerBasicForm.Debug(String.Format("Found change in {0}.{1}.{2} - it was '{3}' and is now '{4}'.",
                                                                           dataSet.DataSetName,
                                                                           dataTable.TableName,
                                                                           colInTable.ColumnName,
                                                                           changedRow[colInTable, DataRowVersion.Original],
                                                                           changedRow[colInTable]));

                                                return true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (mbIsDebugEnabled)
                                            mLoggerBasicForm.Debug(String.Format("Found added/deleted table row in {0}.{1}.", dataSet.DataSetName, dataTable.TableName));

                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                // Same column-by-column check as above, but with no column
                                // excluded.
                                foreach (DataRow changedRow in changesInTable.Rows)
                                {
                                    if (changedRow.RowState == DataRowState.Modified)
                                    {
                                        foreach (DataColumn colInTable in changedRow.Table.Columns)
                                        {
                                            if (!changedRow[colInTable].Equals(changedRow[colInTable, DataRowVersion.Original]))
                                            {
                                                if (mbIsDebugEnabled)
                                                    mLoggerBasicForm.Debug(String.Format("Found change in {0}.{1}.{2} - it was '{3}' and is now '{4}'.",
                                                                                         dataSet.DataSetName,
                                                                                         dataTable.TableName,
                                                                                         colInTable.ColumnName,
                                                                                         changedRow[colInTable, DataRowVersion.Original],
                                                                                         changedRow[colInTable]));

                                                return true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (mbIsDebugEnabled)
                                            mLoggerBasicForm.Debug(String.Format("Found added/deleted table row in {0}.{1}.", dataSet.DataSetName, dataTable.TableName));

                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No unexpected changes found.
            return false;
        }

        /// <summary>
        /// Common behavior when an audit is already locked/completed
        /// </summary>
        protected virtual void SetAuditAsReadOnly(DataSetContainer dscData)
        {
            // Marking the container read-only is done before the lock is given up.
            dscData.ReadOnly = true;

            // The GUI lock is released and then disposed; the field itself is not cleared, so a
            // second call disposes the same instance again.
            if (mGuiLockManager != null)
            {
                mGuiLockManager.ReleaseLock();
                mGuiLockManager.Dispose();
            }
        }
    }
}
