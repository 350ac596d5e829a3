using System;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.ControlIntercept
{
    /// <summary>
    /// Translates the text shown in the user interface. Each text is looked up in the language
    /// table of the signed-in user's language; a text with no translation is shown as it is.
    /// </summary>
    public static class GUIIntercept
    {
        /// <summary>
        /// Status bar text shown while the application server cannot be reached.
        /// </summary>
        public static string ServerIsOffLineMsg
        {
            get { return ApplyTranslation("The server is off line. Trying to reconnect..."); }
        }

        public static string ApplyTranslation(this string aText)
        {
            return ApplyTranslation(aText, false);
        }

        /// <summary>
        /// Returns the translation of aText. The lookup uses the text without its surrounding
        /// white space; with aKeepWhiteSpace the leading and trailing white space of aText is
        /// put back around the translation.
        /// </summary>
        public static string ApplyTranslation(string aText, bool aKeepWhiteSpace)
        {
            if (string.IsNullOrEmpty(aText) || DesignTime.Check)
            {
                return aText;
            }
            string key = aText.Trim();
            if (key.Length == 0)
            {
                return aText;
            }
            string translated = null;
            try
            {
                translated = RISDataStore.getInstance().GetTranslation(key);
            }
            catch (Exception)
            {
                // No language table yet (before login or while off line): the text stands.
                translated = null;
            }
            if (string.IsNullOrEmpty(translated))
            {
                return aText;
            }
            if (!aKeepWhiteSpace)
            {
                return translated;
            }
            int start = aText.IndexOf(key, StringComparison.Ordinal);
            return aText.Substring(0, start) + translated + aText.Substring(start + key.Length);
        }
    }
}
