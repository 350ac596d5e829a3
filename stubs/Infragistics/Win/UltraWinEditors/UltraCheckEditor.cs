// Part of the Infragistics stand-in: a check box editor whose Appearance is applied to a WinForms CheckBox.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraCheckEditor : CheckBox, System.ComponentModel.ISupportInitialize
    {
        private readonly AppearanceHolder mAppearance;

        public UltraCheckEditor()
        {
            mAppearance = new AppearanceHolder(() => { if (mAppearance.ValueOrNull != null) mAppearance.ValueOrNull.ApplyTo(this); });
        }

        public new Appearance Appearance { get { return mAppearance.Value; } set { mAppearance.Value = value; } }
        /// <summary>
        /// UseAppStyling, StyleSetName and UseOsThemes are only stored here and never change the
        /// drawing, unlike Infragistics, which styles the editor by them.
        /// </summary>
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public GlyphStyle GlyphStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public enum GlyphStyle { Default, Standard, Office2007 }
}
