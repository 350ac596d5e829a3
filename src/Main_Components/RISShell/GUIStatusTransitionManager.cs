using System.Collections.Generic;
using System.Data;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;

namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    /// <summary>
    /// Answers, from the server's status rules (lookup table StatusRule), which statuses a study
    /// may move to from its status and which GUI actions are allowed in that status.
    /// A rule (STATUS_X_STUDY row) applies to its status for every procedure unless it names an
    /// RP_CODE_KEY or PPS_CODE_KEY, in which case it applies only to that procedure.
    /// </summary>
    public class GUIStatusTransitionManager
    {
        private static GUIStatusTransitionManager mInstance = null;
        private static readonly object mLock = new object();

        protected GUIStatusTransitionManager()
        {
        }

        public static GUIStatusTransitionManager Instance
        {
            get
            {
                lock (mLock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new GUIStatusTransitionManager();
                    }
                    return mInstance;
                }
            }
        }

        private static StatusRule Rules
        {
            get { return (StatusRule)RISDataStore.getInstance().getLookupTable("StatusRule"); }
        }

        /// <summary>
        /// The rules of the status that apply to the given procedure codes (null: any).
        /// </summary>
        private static List<StatusRule.STATUS_X_STUDYRow> RulesFor(StatusRule aRules, decimal aStatusKey, decimal? aRPCodeKey, decimal? aPPSCodeKey)
        {
            List<StatusRule.STATUS_X_STUDYRow> rules = new List<StatusRule.STATUS_X_STUDYRow>();
            foreach (StatusRule.STATUS_X_STUDYRow row in aRules.STATUS_X_STUDY.Select(aRules.STATUS_X_STUDY.STATUS_KEYColumn.ColumnName + " = " + aStatusKey))
            {
                if (aRPCodeKey.HasValue && !row.IsRP_CODE_KEYNull() && row.RP_CODE_KEY != aRPCodeKey.Value)
                {
                    continue;
                }
                if (aPPSCodeKey.HasValue && !row.IsPPS_CODE_KEYNull() && row.PPS_CODE_KEY != aPPSCodeKey.Value)
                {
                    continue;
                }
                rules.Add(row);
            }
            return rules;
        }

        /// <summary>
        /// The GUI_ACTION_KEYs of the active actions allowed in the status.
        /// </summary>
        public List<decimal> GetAllowedActions(decimal aStatusKey, decimal? aRPCodeKey, decimal? aPPSCodeKey)
        {
            StatusRule rules = Rules;
            List<decimal> actions = new List<decimal>();
            foreach (StatusRule.STATUS_X_STUDYRow rule in RulesFor(rules, aStatusKey, aRPCodeKey, aPPSCodeKey))
            {
                foreach (StatusRule.STATUS_STUDY_ACTIONRow action in rules.STATUS_STUDY_ACTION.Select(
                    rules.STATUS_STUDY_ACTION.STATUS_X_STUDY_KEYColumn.ColumnName + " = " + rule.STATUS_X_STUDY_KEY + " and " +
                    rules.STATUS_STUDY_ACTION.ACTIVEColumn.ColumnName + " = 'Y'"))
                {
                    if (!actions.Contains(action.GUI_ACTION_KEY))
                    {
                        actions.Add(action.GUI_ACTION_KEY);
                    }
                }
            }
            return actions;
        }

        /// <summary>
        /// True when the action is limited to some statuses (some active rule lists it); an
        /// action that no rule lists may run in any status.
        /// </summary>
        public bool IsStatusDependant(decimal aGUIActionKey)
        {
            StatusRule rules = Rules;
            return rules.STATUS_STUDY_ACTION.Select(
                rules.STATUS_STUDY_ACTION.GUI_ACTION_KEYColumn.ColumnName + " = " + aGUIActionKey + " and " +
                rules.STATUS_STUDY_ACTION.ACTIVEColumn.ColumnName + " = 'Y'").Length > 0;
        }

        /// <summary>
        /// The statuses offered (in the worklist's status menu) from the status.
        /// </summary>
        public Dictionary<decimal, StatusInfo> GetAllowedStatuses(decimal aStatusKey)
        {
            return GetTransitions(aStatusKey, null, null, true);
        }

        /// <summary>
        /// Every status the study may move to from the status, menu or not.
        /// </summary>
        public Dictionary<decimal, StatusInfo> GetAllowedStatusesButIgnoreContextMenuCheck(decimal aStatusKey)
        {
            return GetTransitions(aStatusKey, null, null, false);
        }

        public Dictionary<decimal, StatusInfo> GetAllowedStatusesButIgnoreContextMenuCheck(decimal aStatusKey, decimal? aRPCodeKey, decimal? aPPSCodeKey)
        {
            return GetTransitions(aStatusKey, aRPCodeKey, aPPSCodeKey, false);
        }

        private Dictionary<decimal, StatusInfo> GetTransitions(decimal aStatusKey, decimal? aRPCodeKey, decimal? aPPSCodeKey, bool aMenuOnly)
        {
            StatusRule rules = Rules;
            Status statuses = (Status)RISDataStore.getInstance().getLookupTable("Status");
            Dictionary<decimal, StatusInfo> result = new Dictionary<decimal, StatusInfo>();
            foreach (StatusRule.STATUS_X_STUDYRow rule in RulesFor(rules, aStatusKey, aRPCodeKey, aPPSCodeKey))
            {
                foreach (StatusRule.STATUS_TRANSITIONRow transition in rules.STATUS_TRANSITION.Select(
                    rules.STATUS_TRANSITION.STATUS_X_STUDY_KEYColumn.ColumnName + " = " + rule.STATUS_X_STUDY_KEY))
                {
                    if (aMenuOnly && (transition.IsCONTEXT_MENUNull() || transition.CONTEXT_MENU != "Y"))
                    {
                        continue;
                    }
                    if (result.ContainsKey(transition.TO_STATUS_KEY))
                    {
                        continue;
                    }
                    Status.STATUSRow status = statuses == null ? null : statuses.STATUS.FindBySTATUS_KEY(transition.TO_STATUS_KEY);
                    result.Add(transition.TO_STATUS_KEY, new StatusInfo(transition.TO_STATUS_KEY, status == null ? transition.TO_STATUS_KEY.ToString() : status.NAME));
                }
            }
            return result;
        }
    }
}
