/*
 * Merges two "Key=Value;" parameter strings into one: the base entries are read into an ordered
 * list, then the override entries either replace an entry with a matching key in place or are
 * appended, and the list is written back out.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Velneto.LandeTor.Lib.util
{
    public static class UtilMethods
    {
        /// <summary>
        /// Merges a GUI action's parameters ("Key=Value;Key=Value") with the site's override of
        /// them: an override entry replaces the entry of the same key, or is added. System and
        /// site-made actions merge alike.
        /// </summary>
        public static string mergeGUIActionsParams(string aActionParams, string aActionParamsOverride, string aSystem)
        {
            // A list, not a dictionary, so entries keep their first-seen order; e.g. "A=1;B=2"
            // with "b=3;C=4" gives "A=1;b=3;C=4;".
            List<KeyValuePair<string, string>> wMerged = new List<KeyValuePair<string, string>>();
            AddPairs(wMerged, aActionParams);
            AddPairs(wMerged, aActionParamsOverride);
            StringBuilder wResult = new StringBuilder();
            foreach (KeyValuePair<string, string> wPair in wMerged)
            {
                // Every entry ends with ';', so the result has a trailing ';' and is empty when
                // neither input has a valid entry.
                wResult.Append(wPair.Key).Append('=').Append(wPair.Value).Append(';');
            }
            return wResult.ToString();
        }

        private static void AddPairs(List<KeyValuePair<string, string>> aPairs, string aParams)
        {
            if (string.IsNullOrEmpty(aParams))
            {
                return;
            }
            foreach (string wEntry in aParams.Split(';'))
            {
                int wEq = wEntry.IndexOf('=');
                // Skips pieces with no '=' or with '=' as the first character, such as the empty
                // piece after a trailing ';'.
                if (wEq <= 0)
                {
                    continue;
                }
                string wKey = wEntry.Substring(0, wEq).Trim();
                KeyValuePair<string, string> wPair = new KeyValuePair<string, string>(wKey, wEntry.Substring(wEq + 1));
                // Keys match ignoring case. The replacing pair brings its own key spelling, and a
                // key repeated within one string keeps only its last value.
                int wIndex = aPairs.FindIndex(p => string.Equals(p.Key, wKey, StringComparison.OrdinalIgnoreCase));
                if (wIndex >= 0)
                {
                    aPairs[wIndex] = wPair;
                }
                else
                {
                    aPairs.Add(wPair);
                }
            }
        }
    }
}
