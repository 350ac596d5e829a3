using System.Drawing;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers
{
    /// <summary>
    /// The colours DataWindows and the forms around them use for labels, required fields and the
    /// field being worked on.
    /// </summary>
    public static class StyleManager
    {
        public static Color SE_Label_ForeColor = SystemColors.ControlText;
        public static Color SE_DataMappedLabel_ForeColor = Color.Navy;
        public static Color SE_ToolStrip_ForeColor = SystemColors.ControlText;
        public static Color RequiredBackColor = Color.FromArgb(255, 255, 225);
        public static Color ActiveBackColor = Color.FromArgb(255, 236, 160);

        /// <summary>
        /// Sets the colours again for the user's group after a role change: text colours follow
        /// the current colour scheme.
        /// </summary>
        public static void InitColorsFromGroupEditor()
        {
            SE_Label_ForeColor = SystemColors.ControlText;
            SE_ToolStrip_ForeColor = SystemColors.ControlText;
            SE_DataMappedLabel_ForeColor = Color.Navy;
        }
    }
}
