/*
 * Lists the procedure codes that may be offered for the PPS in the active context, limited to the
 * current user's modality schedule group. The three lookup tables come from the shared data store.
 * The first PPS row's modality and the user's group select schedule rows, and each schedule's SPS
 * code selects active SPS plans. Each plan's procedure code key then selects a procedure code row,
 * whose CODE is kept when active. A missing context, DSC or PPS rows give an empty list.
 */
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Velneto.LandeTor.UI.Main_Components.DynamicFilters
{
    /// <summary>
    /// Dynamic filter class for returning SPS Codes for CODE dropdown based on available Modalities
    /// specified in the Modality Schedule Group 
    /// </summary>
    class CurrentSPSCode : DynamicFilter
    {
        public static string Identifier = "CurrentSPSCode";
        public override List<string> Relations
        {
            get
            {
                return new List<string>() { "CODE" };
            }
        }

        protected override IEnumerable<string> GetValues()
        {
            RISForm activeForm = Views.RISShellView.getInstance().getActiveTabPage();
            List<string> returnList = new List<string>();

            // These instances exist only to supply DataSetName for the cached lookup tables
            // assigned over them below.
            ProcedurePlan procPlan = new ProcedurePlan();
            ProcedureCodes procCodes = new ProcedureCodes();
            ModalityScheduleGroup modSchedGrp = new ModalityScheduleGroup();

            procPlan = (ProcedurePlan)RISDataStore.getInstance().getLookupTable(procPlan.DataSetName);
            procCodes = (ProcedureCodes)RISDataStore.getInstance().getLookupTable(procCodes.DataSetName);
            modSchedGrp = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable(modSchedGrp.DataSetName);

            if (activeForm is Main_Components.DataWindowViewers.ContextAwareForm)
            {
                // A form without a current context yields no DSC and so an empty list.
                var currentContext = (activeForm as Main_Components.DataWindowViewers.ContextAwareForm).CurrentContext;
                DataSetContainer dsc = currentContext != null ? currentContext.DSC : null;

                if (dsc != null)
                {
                    if (dsc.ppsDetail != null)
                    {
                        if (dsc.ppsDetail.PPS != null)
                        {
                            if (dsc.ppsDetail.PPS.Count > 0)
                            {
                                // Only the first PPS row's modality is used, however many PPS rows
                                // there are.
                                decimal ppsModalityKey = dsc.ppsDetail.PPS[0].MODALITY_KEY;
                                decimal currentModSchedGrp = UserContext.getInstance().ModalityScheduleGroupKey;

                                // Both keys are quoted in the filter string, so for modality 5 and
                                // group 2 it reads "modality column = '5' and group column = '2'".
                                DataRow[] modSchedGrpRow = modSchedGrp.MODALITY_SCHEDULE.Select(modSchedGrp.MODALITY_SCHEDULE.MODALITY_KEYColumn.ColumnName + " = '" + ppsModalityKey + "'" +
                                    " and " + modSchedGrp.MODALITY_SCHEDULE.MODALITY_SCHEDULE_GROUP_KEYColumn.ColumnName + " = '" + currentModSchedGrp + "'");

                                foreach (DataRow row in modSchedGrpRow)
                                {
                                    ModalityScheduleGroup.MODALITY_SCHEDULERow spsCodeKeyRow = (ModalityScheduleGroup.MODALITY_SCHEDULERow)row;

                                    if (spsCodeKeyRow != null)
                                    {
                                        DataRow[] spsPlan = procPlan.SPS_PLAN.Select(procPlan.SPS_PLAN.SPS_CODE_KEYColumn.ColumnName + " = " + "'" + spsCodeKeyRow.SPS_CODE_KEY + "'" +
                                            " and " + procPlan.SPS_PLAN.ACTIVEColumn.ColumnName + " = " + "'" + "Y" + "'");

                                        foreach (DataRow spsPlanRow in spsPlan)
                                        {
                                            // A missing procedure code key arrives as DBNull
                                            // rather than decimal, so that plan row is skipped.
                                            if (spsPlanRow[procPlan.SPS_PLAN.PROCEDURE_CODE_KEYColumn.ColumnName] is decimal)
                                            {
                                                decimal procCodeKey = (decimal)spsPlanRow[procPlan.SPS_PLAN.PROCEDURE_CODE_KEYColumn.ColumnName];
                                                // The typed FindBy method searches by the table's
                                                // primary key and returns null for an unknown key.
                                                ProcedureCodes.PROCEDURE_CODERow procCodeRow = procCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(procCodeKey);
                                                if (procCodeRow != null)
                                                {
                                                    if (procCodeRow.ACTIVE == "Y")
                                                    {
                                                        string procCode = procCodeRow.CODE.ToString();
                                                        // Codes are appended without de-duplication, so a
                                                        // code reached through several schedules or plans
                                                        // appears more than once.
                                                        returnList.Add(procCode);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return returnList;
        }
    }
}
