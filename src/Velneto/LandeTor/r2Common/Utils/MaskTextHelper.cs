using System.ComponentModel;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Puts an ID into the site's display mask (IDMaskFormat, a MaskedTextBox mask such as
    /// "000-000-000") and takes it out again. Without a mask the text stays as it is.
    /// </summary>
    public static class MaskTextHelper
    {
        public static string ApplyMask(string aMask, string aText)
        {
            if (string.IsNullOrEmpty(aMask) || string.IsNullOrEmpty(aText))
            {
                return aText;
            }
            MaskedTextProvider provider = new MaskedTextProvider(aMask);
            if (!provider.Set(RemoveMask(aMask, aText)))
            {
                return aText;
            }
            return provider.ToString(false, true);
        }

        public static string RemoveMask(string aMask, string aText)
        {
            if (string.IsNullOrEmpty(aMask) || string.IsNullOrEmpty(aText))
            {
                return aText;
            }
            MaskedTextProvider provider = new MaskedTextProvider(aMask);
            int hint;
            MaskedTextResultHint result;
            if (provider.Set(aText, out hint, out result))
            {
                return provider.ToString(false, false).Trim();
            }
            return aText;
        }

        /// <summary>
        /// Whether the text fills every required position of the mask.
        /// </summary>
        public static bool FitsMask(string aMask, string aText)
        {
            if (string.IsNullOrEmpty(aMask))
            {
                return true;
            }
            MaskedTextProvider provider = new MaskedTextProvider(aMask);
            return provider.Set(RemoveMask(aMask, aText)) && provider.MaskCompleted;
        }
    }
}
