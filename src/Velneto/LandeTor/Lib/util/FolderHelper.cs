/*
 * Maps each RISFolders value to a path and makes sure the folder exists before returning it. Most
 * values are fixed subfolders of the per-user root. The temp folder sits under the system temp
 * path instead, and the program's own folder is returned without any check.
 */
using System;
using System.IO;

namespace Velneto.LandeTor.Lib.util
{
    /// <summary>
    /// Where the program keeps its files on this workstation. Everything except the program's own
    /// folder lives under the user's local application data, in "RIS".
    /// </summary>
    public static class FolderHelper
    {
        public enum RISFolders
        {
            appdomain,
            localappdata,
            config,
            ConfigurationFiles,
            portablecache,
            LogFolder,
            UI,
            Reports,
            CUSTOMERDATA,
            NETWORKWRITABLETEMP,
            RIS_CremoteFolder
        }

        /// <summary>
        /// Returns the folder's path, creating the folder when it does not exist yet.
        /// </summary>
        public static string getRISDirectoryPath(RISFolders aFolder)
        {
            string wRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RIS");
            string wPath;
            switch (aFolder)
            {
                case RISFolders.appdomain:
                    // Returns the base directory with trailing separators removed, and never
                    // creates it.
                    return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
                case RISFolders.localappdata:
                    wPath = wRoot;
                    break;
                // Both values name the same "config" folder.
                case RISFolders.config:
                case RISFolders.ConfigurationFiles:
                    wPath = Path.Combine(wRoot, "config");
                    break;
                case RISFolders.portablecache:
                    wPath = Path.Combine(wRoot, "PortableCache");
                    break;
                case RISFolders.LogFolder:
                    wPath = Path.Combine(wRoot, "Logs");
                    break;
                case RISFolders.UI:
                    wPath = Path.Combine(wRoot, "UI");
                    break;
                case RISFolders.Reports:
                    wPath = Path.Combine(wRoot, "Reports");
                    break;
                case RISFolders.CUSTOMERDATA:
                    wPath = Path.Combine(wRoot, "CustomerData");
                    break;
                case RISFolders.NETWORKWRITABLETEMP:
                    // Lies under the temp path, not under the per-user root.
                    wPath = Path.Combine(Path.GetTempPath(), "RIS");
                    break;
                // A value without its own case, such as RIS_CremoteFolder, uses its enum name as
                // the subfolder name under the root.
                default:
                    wPath = Path.Combine(wRoot, aFolder.ToString());
                    break;
            }
            // CreateDirectory also creates the RIS root and any missing parent folders, so the
            // first call for any folder builds the whole chain.
            if (!Directory.Exists(wPath))
            {
                Directory.CreateDirectory(wPath);
            }
            return wPath;
        }
    }
}
