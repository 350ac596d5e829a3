/*
 * Holds up to three nullable auditor keys in fixed slots and answers counting, membership and
 * comparison questions about them. An empty slot is null. Slots may be filled in any pattern, such
 * as 1 and 3 with slot 2 empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Velneto.LandeTor.Lib.QA.Assignment
{
    /// <summary>
    /// The auditors (person keys) assigned to an audit, up to three.
    /// </summary>
    public class AuditorAssignment
    {
        public AuditorAssignment()
        {
        }

        public AuditorAssignment(decimal? aAuditor1PersonKey, decimal? aAuditor2PersonKey, decimal? aAuditor3PersonKey)
        {
            Auditor1PersonKey = aAuditor1PersonKey;
            Auditor2PersonKey = aAuditor2PersonKey;
            Auditor3PersonKey = aAuditor3PersonKey;
        }

        public decimal? Auditor1PersonKey;

        public decimal? Auditor2PersonKey;

        public decimal? Auditor3PersonKey;

        /// <summary>
        /// The number of auditors assigned.
        /// </summary>
        public QAAuditorCountType AuditorCount
        {
            get
            {
                // Counts filled slots wherever they are: slots 1 and 3 filled give 2. The count, 0
                // to 3, is cast straight to the enum.
                int wCount = (Auditor1PersonKey.HasValue ? 1 : 0) + (Auditor2PersonKey.HasValue ? 1 : 0) + (Auditor3PersonKey.HasValue ? 1 : 0);
                return (QAAuditorCountType)wCount;
            }
        }

        /// <summary>
        /// Whether the person is one of the assigned auditors.
        /// </summary>
        public bool IsAuditorAssigned(decimal aPersonKey)
        {
            // Nullable comparison: an empty slot never equals a key.
            return Auditor1PersonKey == aPersonKey || Auditor2PersonKey == aPersonKey || Auditor3PersonKey == aPersonKey;
        }

        /// <summary>
        /// Whether both assignments name the same auditors: slot by slot with aOrderMatters,
        /// otherwise in any order.
        /// </summary>
        public bool AreAuditorsTheSame(AuditorAssignment aOther, bool aOrderMatters)
        {
            if (aOther == null)
            {
                return false;
            }
            if (aOrderMatters)
            {
                // Empty slots are compared too: (5, empty, empty) and (empty, 5, empty) differ
                // here but are equal when order does not matter.
                return Auditor1PersonKey == aOther.Auditor1PersonKey && Auditor2PersonKey == aOther.Auditor2PersonKey && Auditor3PersonKey == aOther.Auditor3PersonKey;
            }
            // Empty slots are dropped and the keys sorted, so order and gaps don't matter but
            // repeats do: (5, 5, empty) and (5, empty, empty) differ.
            List<decimal> wMine = Keys();
            List<decimal> wTheirs = aOther.Keys();
            wMine.Sort();
            wTheirs.Sort();
            return wMine.SequenceEqual(wTheirs);
        }

        private List<decimal> Keys()
        {
            List<decimal> wKeys = new List<decimal>();
            foreach (decimal? wKey in new[] { Auditor1PersonKey, Auditor2PersonKey, Auditor3PersonKey })
            {
                if (wKey.HasValue)
                {
                    wKeys.Add(wKey.Value);
                }
            }
            return wKeys;
        }

        public override string ToString()
        {
            return string.Format("Auditor1={0}, Auditor2={1}, Auditor3={2}", Auditor1PersonKey, Auditor2PersonKey, Auditor3PersonKey);
        }
    }
}
