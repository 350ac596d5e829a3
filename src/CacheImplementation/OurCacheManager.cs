using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Velneto.LandeTor.Lib.util;

namespace CacheImplementation
{
    /// <summary>
    /// The local caches on this workstation: one folder per server the program connects to, all
    /// under the user's "Cache" folder.
    /// </summary>
    public class OurCacheManager
    {
        private static readonly Dictionary<string, OurCacheManager> mInstances = new Dictionary<string, OurCacheManager>(StringComparer.OrdinalIgnoreCase);

        private OurCacheManager(string aFolder)
        {
            CacheFolder = aFolder;
        }

        /// <summary>
        /// The folder that holds this server's cache files.
        /// </summary>
        public string CacheFolder { get; private set; }

        public static string CacheRoot
        {
            get { return Path.Combine(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.localappdata), "Cache"); }
        }

        public static OurCacheManager GetInstance(string aConfigURL)
        {
            string wName = FolderName(aConfigURL);
            lock (mInstances)
            {
                OurCacheManager wManager;
                if (!mInstances.TryGetValue(wName, out wManager))
                {
                    wManager = new OurCacheManager(Path.Combine(CacheRoot, wName));
                    mInstances[wName] = wManager;
                }
                return wManager;
            }
        }

        /// <summary>
        /// Deletes every server's cache, on disk and in memory.
        /// </summary>
        public static void ClearAllCache()
        {
            SimpleCache.Reset();
            if (Directory.Exists(CacheRoot))
            {
                Directory.Delete(CacheRoot, true);
            }
        }

        internal static string FolderName(string aConfigURL)
        {
            if (string.IsNullOrEmpty(aConfigURL))
            {
                return "default";
            }
            StringBuilder wName = new StringBuilder();
            foreach (char c in aConfigURL.Trim())
            {
                wName.Append(char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_');
            }
            return wName.ToString();
        }
    }
}
