using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.Login
{
    /// <summary>
    /// Settings this workstation remembers between sessions, such as the directory domain the
    /// last user signed in to; kept as Name=Value lines of the [LocalConfig] section of
    /// LocalConfig.ini in the RIS config folder.
    /// </summary>
    public static class LocalConfigRepository
    {
        public enum ConfigurationType
        {
            LastDomainUsed
        }

        private const string Section = "LocalConfig";
        private static readonly object mLock = new object();

        private static string FilePath
        {
            get { return Path.Combine(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.config), "LocalConfig.ini"); }
        }

        /// <summary>
        /// The remembered value, or an empty string.
        /// </summary>
        public static string GetLocalConfig(ConfigurationType aType)
        {
            lock (mLock)
            {
                return new IniFile(FilePath).IniReadValue(Section, aType.ToString());
            }
        }

        public static void SetLocalConfig(ConfigurationType aType, string aValue)
        {
            lock (mLock)
            {
                Dictionary<string, string> values = Enum.GetValues(typeof(ConfigurationType)).Cast<ConfigurationType>()
                    .ToDictionary(t => t.ToString(), t => GetLocalConfig(t));
                values[aType.ToString()] = (aValue ?? string.Empty).Replace(Environment.NewLine, " ");
                List<string> lines = new List<string> { "[" + Section + "]" };
                lines.AddRange(values.Where(v => v.Value.Length > 0).Select(v => v.Key + "=" + v.Value));
                File.WriteAllLines(FilePath, lines.ToArray());
            }
        }
    }
}
