namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// The shell's working data that code away from the shell reads: the section (organization)
    /// the user works in, kept by SectionManager.
    /// </summary>
    public static class RISShellViewDataElements
    {
        public static decimal SectionCode { get; set; }
    }
}
