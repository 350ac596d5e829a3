// Stand-in: the program's proxy to the Aspose document library. Aspose and its licence file are not
// available here, so loading the licence always refuses and the callers take their no-licence path.
namespace r2AsposeProxy
{
    /// <summary>
    /// Loads the Aspose licence before Aspose is used for letters and reports.
    /// </summary>
    public static class AsposeProxy
    {
        /// <summary>
        /// True when the Aspose licence is loaded. Always false: there is no licence to load.
        /// </summary>
        public static bool LoadLicense()
        {
            return false;
        }
    }
}
