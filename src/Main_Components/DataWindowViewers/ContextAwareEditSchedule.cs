/*
 * Provides the edit-schedule viewer for an existing scheduled procedure step. It loads appointment
 * details through the base viewer, then forces every multi-resource assignment row to manual
 * selection and titles the window with the patient identifier. Before the OK action saves, it
 * compares each SPS row's current values against its original values. This decides whether a
 * reschedule message is needed and bumps the study update count. After OK or Arrive completes, the
 * appointment calendar is told the schedule changed. Scheduling settings are rebuilt from an
 * optional data set container: it supplies the selected studies and stamps the modality schedule
 * group key on each row.
 */
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Utils.DataSet;
using Velneto.LandeTor.UI.Main_Components;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareEditSchedule : ContextAwareEditSchduleByOrder
    {
        public static readonly string FactoryIdentifier = "UpdateSchedule";

        public ContextAwareEditSchedule()
        {
            Logger.Log(100572, "Loading Started:" + DateTime.Now.TimeOfDay);
            Logger.Log(100572, "Loading Finished:" + DateTime.Now.TimeOfDay);

            // OK and Arrive post to different web service methods, while the viewer itself reads
            // through getAppointmentDetails keyed by the SPSID context member.
            ok1.WebServiceMethod = "studyUpdated";
            Arrive1.WebServiceMethod = "studyUpdatedArrived";
            WebServiceMethod = "getAppointmentDetails";
            ContextMember = "SPSID";
            NavBarTag = "Scheduling";

            // Only OK gets the pre-action, so the reschedule indicators are computed on OK and not
            // on Arrive; both share the same post-action.
            ok1.PreAction += ok1_PreAction;
            ok1.PostAction += ok1_PostAction;
            this.Arrive1.PostAction += ok1_PostAction;
            this.Load += new EventHandler(this.ContextAwareEditSchedule_Load);
        }

        private void ContextAwareEditSchedule_Load(object sender, EventArgs e)
        {
        }

        //Getting Data from WBS
        public override void getData()
        {
            Logger.Log(100573);
            base.getData();
            // Stops if the form was closed while the base load ran, before the data sets and the
            // window title are touched.
            if (this.IsDisposed || this.Disposing)
                return;
            ChangeResourceSelectionToManual();
            //Use GUIIntercept.ApplyTranslation method when assigning values to the UI controls
            string strTranslate = GUIIntercept.ApplyTranslation("Edit Schedule: {0}");
            this.Text = string.Format(strTranslate, CurrentContext.PatientIdentifier);
        }

        private void ChangeResourceSelectionToManual()
        {
            // Walks every data set in the container and, in each SPSDetail that has the
            // multi-resource table, overwrites the selection text of all its rows with Manual.
            System.Collections.ICollection coll = dataWindowContainer1.mDWCC.DataWindowGetDataSets();
            foreach (object item in coll)
            {
                if (item is SPSDetail)
                {
                    SPSDetail spsDetail = (SPSDetail)item;
                    if (spsDetail.Tables[TableMultiResourceAssignments.TableName] != null)
                    {
                        DataTable tMR = spsDetail.Tables[TableMultiResourceAssignments.TableName];
                        foreach (DataRow itm in tMR.Rows)
                        {
                            itm[TableMultiResourceAssignments.ColName_SELECTION_TEXT] = global::Scheduling.DataModel.SearchDM.ResourceSelectionType.Manual;
                        }

                    }
                }
            }

        }

        private void ok1_PreAction(object sender, EventArgs e)
        {
            // on Reschedule if any relevant SPS column changed, indicate that.
            HandleRescheduleReminderIndicators();
        }

        private void HandleRescheduleReminderIndicators()
        {
            bool updated = false;
            SPSDetail spsDS = CurrentContext.DSC.spsDetail;
            SPSDetail.SPSDataTable tSPS = spsDS.SPS;
            List<string> _ignoreColumnList = ((SystemConfiguration)GUIConfiguration.getInstance()).SPSColumnsCausingReminderSendingUponScheduleChange;

            // The row edits below are made with DSCustomView syncing switched off; it is switched
            // back on once every row has been processed.
            DSCustomView.EnableSync = false;
            foreach (SPSDetail.SPSRow spsRow in tSPS)
            {
                // Added rows have no Original version and deleted rows have no Current version, so
                // only rows present in both states are compared.
                if ((spsRow.HasVersion(DataRowVersion.Current)) &&
                    (spsRow.HasVersion(DataRowVersion.Original)))
                {
                    // Stops at the first configured column whose current value differs from its
                    // original, since one difference is enough to flag the row.
                    for (int i=0; i < _ignoreColumnList.Count && !updated; i++)
                    {
                        string colName = _ignoreColumnList[i];
                        if (!spsRow[colName].Equals(spsRow[colName, DataRowVersion.Original]))
                            updated = true;
                    }
                    if (!updated)
                    {
                        decimal curModKey = spsRow.MODALITY_KEY;
                        // A modality change alone does not count: keys 10 and 12 under the same
                        // parent facility leave the row unflagged, but it is flagged if their
                        // parent facilities differ.
                        decimal origModKey = (decimal)spsRow[spsDS.SPS.MODALITY_KEYColumn.ColumnName, DataRowVersion.Original];
                        if (curModKey != origModKey &&
                            ModalityLocation.GetParentFacilityKey(curModKey) != ModalityLocation.GetParentFacilityKey(origModKey))
                            updated = true;
                    }
                    if (!updated)
                    {
                        spsRow.RESCHEDULE_MESSAGE_REQUIRED = "N";
                    }
                    else
                    {
                        // A null or zero count becomes 1; a count of 3 becomes 4.
                        spsRow.STUDY_UPDATE_COUNT = (spsRow.IsSTUDY_UPDATE_COUNTNull() || (spsRow.STUDY_UPDATE_COUNT == decimal.Zero)) ? decimal.One : spsRow.STUDY_UPDATE_COUNT + 1;
                        spsRow.RESCHEDULE_MESSAGE_REQUIRED = "Y";
                        // Reset so the next row's check starts from unflagged.
                        updated = false;
                    }
                }
            }
            DSCustomView.EnableSync = true;
        }

        private void ok1_PostAction(object sender, EventArgs e)
        {
            // Fire Schedule Changed event to update Appointment Calendar's notion of it.
            AppointmentCalendarCtr.FireScheduleChanged();
        }

        /// <summary>
        /// The base is always initialised without a container; dsc is used only below, for the
        /// group key, protocoling and the selected studies.
        /// </summary>
        public override void InitSchedulingSettingsState(DataSetContainer dsc = null)
        {
            //dsc is always needs to be null while initializing SchedulingSettingsState from here.
            base.InitSchedulingSettingsState(null);

            //base modality scheduling group
            SchedulingSettingsState.ModalityScheduleGroupKey = SchedulingSettingsState.GetModalitySchedulingGroupKey(dsc);
            //default mode
            SchedulingSettingsState.FilterMode = FilterModeEnum.BySchedulingGroup;

            // With a container, protocoling uses its SPS, order and protocol details; without one,
            // protocoling is initialised with no SPS data.
            if (dsc != null)
            {
                //Protocoling details
                SchedulingSettingsState.InitProtocoling(dsc.spsDetail, dsc.orderDetail, dsc.protocolDetail, this);

                // populate the Group Scheduling structures with initial data

                if (dsc.spsDetail != null)
                {
                    // do not include Deleted SPS in initial Selected list, and update SPS_CODE_KEY only
                    SchedulingSettingsState.SelectedStudies = dsc.spsDetail.SPS.AsEnumerable()
                                .Cast<SPSDetail.SPSRow>()
                                .Where(spsRow => (spsRow.RowState != DataRowState.Deleted) &&
                                                 (spsRow.RowState != DataRowState.Detached))        // also exclude Detached rows
                                .Select(spsRow => spsRow.SPS_CODE_KEY).ToList();        // make sure it's not IQueryable

                    // Every row in the table that is not deleted gets the group key.
                    foreach (SPSDetail.SPSRow spsRow in dsc.spsDetail.SPS.Rows)
                    {
                        // Deleted rows are skipped because assigning a field on a deleted DataRow
                        // throws.
                        if (spsRow.RowState == DataRowState.Deleted)
                            continue;
                        spsRow.MODALITY_SCHEDULE_GROUP_KEY = SchedulingSettingsState.ModalityScheduleGroupKey;
                    }
                }
            }
            else
            {
                SchedulingSettingsState.InitProtocoling(null, this);
            }

            // Runs last, after the group key, filter mode and protocoling are set.
            SchedulingSettingsState.ComputeListOfValidModalities(SchedulingSettingsState);
        }

    }
}
