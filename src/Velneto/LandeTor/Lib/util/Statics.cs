namespace Velneto.LandeTor.Lib.util
{
    /// <summary>
    /// Process-wide display settings.
    /// </summary>
    public static class Statics
    {
        /// <summary>
        /// Set once the user's preferences ask for a right-to-left layout.
        /// </summary>
        public static bool RightToLeft = false;
    }
}
