// Part of the Infragistics stand-in: a label whose Appearance (colours, font, image, alignment) is applied to a WinForms Label.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// In this stub UltraLabel derives from the WinForms Label, unlike Infragistics, whose
    /// UltraLabel is not a WinForms Label.
    /// </summary>
    public class UltraLabel : Label
    {
        private readonly AppearanceHolder mAppearance;

        public UltraLabel()
        {
            mAppearance = new AppearanceHolder(ApplyAppearance);
        }

        public Appearance Appearance { get { return mAppearance.Value; } set { mAppearance.Value = value; } }
        public DefaultableBoolean UseHotTracking { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public string StyleSetName { get; set; }
        public bool WrapText { get; set; } = true;
        public Size ImageSize { get; set; }

        private void ApplyAppearance()
        {
            Appearance a = mAppearance.ValueOrNull;
            if (a == null) return;
            a.ApplyTo(this);
            Image image = a.GetImage(ImageList);
            if (image != null) Image = image;
            if (a.ImageBackground != null) BackgroundImage = a.ImageBackground;
            TextAlign = Appearance.ToContentAlignment(a.TextHAlign, a.TextVAlign, TextAlign);
            ImageAlign = Appearance.ToContentAlignment(a.ImageHAlign, a.ImageVAlign, ImageAlign);
        }
    }
}
