// Part of the Infragistics stand-in: a push button whose Appearance (colours, image, alignment) is applied to a WinForms Button.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// In this stub UltraButton derives from the WinForms Button, unlike Infragistics, whose
    /// UltraButton is not a WinForms Button.
    /// </summary>
    public class UltraButton : Button
    {
        private readonly AppearanceHolder mAppearance;
        private readonly AppearanceHolder mPressedAppearance;
        private UIElementButtonStyle mButtonStyle;

        public UltraButton()
        {
            mAppearance = new AppearanceHolder(ApplyAppearance);
            // In this stub PressedAppearance is stored but never applied. Infragistics shows it
            // while the button is pressed.
            mPressedAppearance = new AppearanceHolder(delegate { });
        }

        public Appearance Appearance { get { return mAppearance.Value; } set { mAppearance.Value = value; } }
        public Appearance PressedAppearance { get { return mPressedAppearance.Value; } set { mPressedAppearance.Value = value; } }
        public DefaultableBoolean UseHotTracking { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseFlatMode { get; set; }
        public bool ShowFocusRect { get; set; } = true;
        public bool ShowOutline { get; set; } = true;
        public bool SupportsZooming { get; set; }
        public string StyleSetName { get; set; }
        public Size ImageSize { get; set; }
        /// <summary>
        /// ShapeImage is only stored here. Infragistics gives the button the outline of this image.
        /// </summary>
        public Image ShapeImage { get; set; }
        public Color ImageTransparentColor { get; set; }
        public HAlign BackgroundImageHAlign { get; set; }
        public bool WrapText { get; set; } = true;
        public string DisplayText { get { return Text; } }

        public UIElementButtonStyle ButtonStyle
        {
            get { return mButtonStyle; }
            set
            {
                mButtonStyle = value;
                bool flat = value == UIElementButtonStyle.Flat || value == UIElementButtonStyle.Borderless || value == UIElementButtonStyle.PopupSoftBorderless;
                FlatStyle = flat ? FlatStyle.Flat : FlatStyle.Standard;
                if (flat) FlatAppearance.BorderSize = value == UIElementButtonStyle.Flat ? 1 : 0;
            }
        }

        public bool FitWidthToText
        {
            get { return AutoSize; }
            set { AutoSize = value; }
        }

        private void ApplyAppearance()
        {
            Appearance a = mAppearance.ValueOrNull;
            if (a == null) return;
            a.ApplyTo(this);
            if (!a.BackColor.IsEmpty) UseVisualStyleBackColor = false;
            Image image = a.GetImage(ImageList);
            if (image != null) Image = image;
            if (a.ImageBackground != null)
            {
                BackgroundImage = a.ImageBackground;
                BackgroundImageLayout = a.ImageBackgroundStyle == ImageBackgroundStyle.Stretched ? ImageLayout.Stretch
                    : a.ImageBackgroundStyle == ImageBackgroundStyle.Tiled ? ImageLayout.Tile : ImageLayout.Center;
            }
            TextAlign = Appearance.ToContentAlignment(a.TextHAlign, a.TextVAlign, TextAlign);
            ImageAlign = Appearance.ToContentAlignment(a.ImageHAlign, a.ImageVAlign, ImageAlign);
            if (image != null && a.TextHAlign == HAlign.Default && Text.Length > 0) TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }
}
