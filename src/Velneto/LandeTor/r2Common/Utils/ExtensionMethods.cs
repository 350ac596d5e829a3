namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Small helpers on the framework's types.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Whether the text is null, empty or only white space.
        /// </summary>
        public static bool IsNullEmptyOrSpaces(this string aText)
        {
            return string.IsNullOrWhiteSpace(aText);
        }
    }
}
