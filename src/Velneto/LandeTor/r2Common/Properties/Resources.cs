namespace Velneto.LandeTor.r2Common.Properties
{
    /// <summary>
    /// Shared values of the r2Common parts.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// An e-mail address: local part, "@", and a domain with at least one dot.
        /// </summary>
        public static string EmailValidationRegex
        {
            get { return @"^[A-Za-z0-9._%+'-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)*\.[A-Za-z]{2,}$"; }
        }
    }
}
