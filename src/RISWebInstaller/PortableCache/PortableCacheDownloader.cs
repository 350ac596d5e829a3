using CacheImplementation;

namespace RISWebInstaller.PortableCache
{
    /// <summary>
    /// Where the portable cache of a server is kept on this workstation.
    /// </summary>
    public class PortableCacheDownloader
    {
        /// <summary>
        /// The folder name for the server's web service address ("http://srv:80/RIS" gives
        /// "http___srv_80_RIS"); the same name the local cache folder of that server has.
        /// </summary>
        public string GetWebServiceStringForDir(string aWebServiceURL)
        {
            return OurCacheManager.FolderName(aWebServiceURL);
        }
    }
}
