using System;
using System.IO;
using System.Security.Cryptography;
using Velneto.LandeTor.Lib.util;

namespace CentralManagement.CommonLogic
{
    /// <summary>
    /// Secures the local cache: the cache is encrypted with a key of its own, kept in a key file
    /// in the workstation's config folder and protected for the current Windows user. The first
    /// start makes the key; later starts import it.
    /// </summary>
    public class CacheKeyFileImporter
    {
        private const string KeyFileName = "cache.key";

        /// <summary>
        /// The cache key once ApplicationSecured succeeded, else null.
        /// </summary>
        public static byte[] CacheKey { get; private set; }

        /// <summary>
        /// Loads or makes the cache key for the application; false when it can be neither read
        /// nor made.
        /// </summary>
        public bool ApplicationSecured(string aExecutablePath)
        {
            try
            {
                byte[] wEntropy = System.Text.Encoding.UTF8.GetBytes(Path.GetFileNameWithoutExtension(aExecutablePath ?? string.Empty).ToUpperInvariant());
                string wKeyFile = Path.Combine(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.config), KeyFileName);
                if (File.Exists(wKeyFile))
                {
                    try
                    {
                        CacheKey = ProtectedData.Unprotect(File.ReadAllBytes(wKeyFile), wEntropy, DataProtectionScope.CurrentUser);
                        return true;
                    }
                    catch (CryptographicException)
                    {
                        // written for another user or program: the cache it protected is
                        // unreadable anyway, so a new key replaces it
                    }
                }
                byte[] wKey = new byte[32];
                using (RandomNumberGenerator wRandom = RandomNumberGenerator.Create())
                {
                    wRandom.GetBytes(wKey);
                }
                File.WriteAllBytes(wKeyFile, ProtectedData.Protect(wKey, wEntropy, DataProtectionScope.CurrentUser));
                CacheKey = wKey;
                return true;
            }
            catch (Exception)
            {
                CacheKey = null;
                return false;
            }
        }
    }
}
