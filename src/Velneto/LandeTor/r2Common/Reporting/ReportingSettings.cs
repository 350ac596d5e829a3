using System.IO;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.r2Common.Reporting
{
    /// <summary>
    /// The local folders reporting works in: report and dictation files, speech grammars and
    /// auto texts. Each path ends with a directory separator and exists.
    /// </summary>
    public static class ReportingSettings
    {
        public static string ReportingPath
        {
            get { return Folder(string.Empty); }
        }

        public static string ReportingGrammarPath
        {
            get { return Folder("Grammars"); }
        }

        public static string ReportingAutoTextPath
        {
            get { return Folder("AutoText"); }
        }

        private static string Folder(string aSubFolder)
        {
            string path = Path.Combine(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.Reports), aSubFolder);
            Directory.CreateDirectory(path);
            return path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }
    }
}
