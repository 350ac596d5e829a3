/*
 * Keeps a case-insensitive dictionary of unsigned numbers by name, parsed from one preference text
 * of semicolon separated name=value pairs and written back by ToString. Names are escaped with
 * percent codes so they may contain ';', '=' or '%'. A value of 0 is never stored, so a missing
 * name and a name set to 0 read the same.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Velneto.LandeTor.r2Common.User_Preferences
{
    /// <summary>
    /// A dictionary of numbers by name kept in one preference text ("name=value;name=value"),
    /// e.g. the flags the user excludes per worklist.
    /// </summary>
    public class UserPrefDictionaryHelper
    {
        public static readonly UserPrefDictionaryHelper Empty = new UserPrefDictionaryHelper(string.Empty);

        private readonly Dictionary<string, ulong> mValues = new Dictionary<string, ulong>(StringComparer.OrdinalIgnoreCase);

        public UserPrefDictionaryHelper(string aText)
        {
            foreach (string pair in (aText ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Escaped names never contain '=', so the last '=' separates name from value.
                // equals > 0 rejects an empty name, and a value that is not an unsigned integer,
                // such as 'x=-1' or 'x=abc', drops the pair. When a name repeats, the later value
                // wins.
                int equals = pair.LastIndexOf('=');
                ulong value;
                if (equals > 0 && ulong.TryParse(pair.Substring(equals + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    mValues[Unescape(pair.Substring(0, equals))] = value;
                }
            }
        }

        /// <summary>
        /// The value of the name; 0 when it has none.
        /// </summary>
        public ulong GetValueFromKey(string aKey)
        {
            ulong value;
            return aKey != null && mValues.TryGetValue(aKey, out value) ? value : 0;
        }

        public void SetKeyValuePair(string aKey, ulong aValue)
        {
            // Setting 0 removes the name, so it disappears from ToString as well.
            if (aValue == 0)
            {
                mValues.Remove(aKey);
            }
            else
            {
                mValues[aKey] = aValue;
            }
        }

        public override string ToString()
        {
            return string.Join(";", mValues.Select(p => Escape(p.Key) + "=" + p.Value.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        private static string Escape(string aKey)
        {
            // '%' is escaped first so the codes added for ';' and '=' are not escaped again. For
            // example, 'a;b' becomes 'a%3Bb'.
            return aKey.Replace("%", "%25").Replace(";", "%3B").Replace("=", "%3D");
        }

        private static string Unescape(string aKey)
        {
            // '%25' is undone last so an escaped literal survives. For example, the name '%3B' is
            // written as '%253B' and read back as '%3B', not ';'.
            return aKey.Replace("%3D", "=").Replace("%3B", ";").Replace("%25", "%");
        }
    }
}
