using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using CacheImplementation;

namespace Velneto.LandeTor.Datastore
{
    /// <summary>
    /// Imports a portable cache (a zip of cache entries, one file per key) into the local cache, so
    /// that a workstation starts with the data that another one has cached.
    /// </summary>
    public class PortableCacheInstaller
    {
        /// <summary>
        /// Puts every entry of the zip into the cache under its file name; entries that cannot be
        /// read are listed in aValidationErrors (empty when all went in).
        /// </summary>
        public void InsertPortableCacheToLocalCache(SimpleCache aCache, string aPortableCachePath, out string aValidationErrors)
        {
            StringBuilder errors = new StringBuilder();
            if (!File.Exists(aPortableCachePath))
            {
                aValidationErrors = "Portable cache not found: " + aPortableCachePath;
                return;
            }
            using (ZipArchive zip = ZipFile.OpenRead(aPortableCachePath))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (entry.FullName.EndsWith("/"))
                        continue;
                    try
                    {
                        using (Stream s = entry.Open())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            aCache[Path.GetFileNameWithoutExtension(entry.FullName)] = ms.ToArray();
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.AppendLine(entry.FullName + ": " + ex.Message);
                    }
                }
            }
            aValidationErrors = errors.ToString();
        }
    }
}
