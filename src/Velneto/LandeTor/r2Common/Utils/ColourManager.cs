using System;
using System.Drawing;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// The background colours of data windows (a gradient from BackColour to BackColour2), from
    /// the site's GUI settings DataWindowBackColour and DataWindowBackColour2 (HTML colours).
    /// </summary>
    public class ColourManager
    {
        private static ColourManager mInstance;

        public Color BackColour { get; private set; }

        public Color BackColour2 { get; private set; }

        private ColourManager()
        {
            BackColour = SystemColors.Control;
            BackColour2 = SystemColors.Control;
        }

        public static ColourManager getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new ColourManager();
                mInstance.Initialize();
            }
            return mInstance;
        }

        /// <summary>
        /// Reads the colours again (after a theme change).
        /// </summary>
        public void Initialize()
        {
            BackColour = ReadColour("DataWindowBackColour", SystemColors.Control);
            BackColour2 = ReadColour("DataWindowBackColour2", BackColour);
        }

        private static Color ReadColour(string aCode, Color aDefault)
        {
            string value = GUIConfiguration.getInstance().getString(aCode);
            if (string.IsNullOrEmpty(value))
            {
                return aDefault;
            }
            try
            {
                return ColorTranslator.FromHtml(value.Trim());
            }
            catch (Exception)
            {
                return aDefault;
            }
        }
    }
}
