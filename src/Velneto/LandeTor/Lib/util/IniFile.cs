using System;
using System.IO;

namespace Velneto.LandeTor.Lib.util
{
    /// <summary>
    /// Reads a Windows style .ini file: [Section] headers and Key=Value lines, ';' or '#'
    /// comments. Section and key names ignore case.
    /// </summary>
    public class IniFile
    {
        private readonly string mPath;

        public IniFile(string aPath)
        {
            mPath = aPath;
        }

        /// <summary>
        /// The key's value, or an empty string when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string aSection, string aKey)
        {
            if (!File.Exists(mPath))
            {
                return string.Empty;
            }
            bool wInSection = false;
            foreach (string wRawLine in File.ReadAllLines(mPath))
            {
                string wLine = wRawLine.Trim();
                if (wLine.Length == 0 || wLine[0] == ';' || wLine[0] == '#')
                {
                    continue;
                }
                if (wLine[0] == '[' && wLine.EndsWith("]"))
                {
                    wInSection = string.Equals(wLine.Substring(1, wLine.Length - 2).Trim(), aSection, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int wEq = wLine.IndexOf('=');
                if (wInSection && wEq > 0 && string.Equals(wLine.Substring(0, wEq).Trim(), aKey, StringComparison.OrdinalIgnoreCase))
                {
                    return wLine.Substring(wEq + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}
