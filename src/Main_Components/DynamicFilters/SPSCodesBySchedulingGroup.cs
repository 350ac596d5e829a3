/*
 * Lists the active SPS codes scheduled in the current user's modality schedule group. Each
 * schedule row of that group supplies an SPS code key. That key is looked up in the SPS code table
 * together with an active flag of "Y", and the CODE of the first match is kept.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DynamicFilters
{
    class SPSCodesBySchedulingGroup : DynamicFilter
    {
        public static string Identifier = "SPSCodesBySchedulingGroup";

        public override List<string> Relations
        {
            get
            {
                return new List<string>() { "CODE" };
            }
        }

        protected override IEnumerable<string> GetValues()
        {
            decimal schedGrpKey = UserContext.getInstance().ModalityScheduleGroupKey;
            List<string> modScheduleSPSCode = new List<string>();

            ModalityScheduleGroup dataSet = new ModalityScheduleGroup();
            dataSet = (ModalityScheduleGroup)(Datastore.RISDataStore.getInstance().getLookupTable(dataSet.DataSetName));

            SPSCodes spsCodes = new SPSCodes();
            spsCodes = (SPSCodes)(Datastore.RISDataStore.getInstance().getLookupTable(spsCodes.DataSetName));

            // The group key is concatenated without quotes, giving a numeric comparison such as
            // "group column = 4".
            DataRow[] dr = dataSet.MODALITY_SCHEDULE.Select(dataSet.MODALITY_SCHEDULE.MODALITY_SCHEDULE_GROUP_KEYColumn + " = " + schedGrpKey);

            foreach (DataRow row in dr)
            {
                var singleRow = (ModalityScheduleGroup.MODALITY_SCHEDULERow)row;

                var codeRow = spsCodes.SPS_CODE.Select(spsCodes.SPS_CODE.SPS_CODE_KEYColumn.ColumnName + " = " + singleRow.SPS_CODE_KEY + " and " + spsCodes.SPS_CODE.ACTIVEColumn + "='Y'");

                // Schedule rows whose code is inactive or absent add nothing, while codes repeated
                // across schedule rows are kept each time.
                if (codeRow.Length > 0)
                {
                    modScheduleSPSCode.Add(codeRow[0][spsCodes.SPS_CODE.CODEColumn.ColumnName].ToString());
                }
            }

            return modScheduleSPSCode;
        }
    }
}
