// Part of the Infragistics stand-in: the application style library: keeps the loaded style file (its bytes) and tells listeners when it changes.
using System;
using System.IO;

namespace Infragistics.Win.AppStyling
{
    public static class StyleManager
    {
        private static byte[] sStyleLibrary;

        /// <summary>Raised after a style library is loaded or reset.</summary>
        public static event EventHandler StyleChanged;

        public static void Load(Stream stream)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                sStyleLibrary = copy.ToArray();
            }
            OnChanged();
        }

        public static void Load(string fileName)
        {
            sStyleLibrary = File.ReadAllBytes(fileName);
            OnChanged();
        }

        public static void Reset()
        {
            sStyleLibrary = null;
            OnChanged();
        }

        private static void OnChanged()
        {
            if (StyleChanged != null) StyleChanged(null, EventArgs.Empty);
        }
    }
}
