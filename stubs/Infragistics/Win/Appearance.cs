// Part of the Infragistics stand-in: a set of colours, font, image and alignment that controls and grid parts apply when painting.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class Appearance : ICloneable
    {
        private Color mBackColor = Color.Empty, mBackColor2 = Color.Empty, mForeColor = Color.Empty, mBorderColor = Color.Empty;
        private object mImage;
        private HAlign mTextHAlign;
        private VAlign mTextVAlign;
        private readonly FontData mFontData = new FontData();

        public Appearance()
        {
            mFontData.Changed += delegate { OnChanged(); };
        }

        public Appearance(string key) : this()
        {
            Key = key;
        }

        /// <summary>Raised when any setting changes, so that the owner repaints.</summary>
        public event EventHandler PropertyChanged;

        public string Key { get; set; }
        public object Tag { get; set; }

        public Color BackColor { get { return mBackColor; } set { mBackColor = value; OnChanged(); } }
        public Color BackColor2 { get { return mBackColor2; } set { mBackColor2 = value; OnChanged(); } }
        public Color ForeColor { get { return mForeColor; } set { mForeColor = value; OnChanged(); } }
        public Color BorderColor { get { return mBorderColor; } set { mBorderColor = value; OnChanged(); } }
        /// <summary>
        /// The setters from here on raise no PropertyChanged in this stub, unlike Infragistics,
        /// where every appearance setting notifies its owner.
        /// </summary>
        public Color BorderColor3DBase { get; set; }
        public Color BorderColor2 { get; set; }
        public Color ForeColorDisabled { get; set; }
        public Color BackColorDisabled { get; set; }
        public Color MouseOverBackColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public Alpha BorderAlpha { get; set; }
        public Alpha ForegroundAlpha { get; set; }
        public Alpha ImageAlpha { get; set; }
        public Alpha ThemedElementAlpha { get; set; }
        public int BorderSize { get; set; }
        public Cursor Cursor { get; set; }
        public TextTrimming TextTrimming { get; set; }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public Image ImageBackground { get; set; }
        public ImageBackgroundStyle ImageBackgroundStyle { get; set; }
        public ImageBackgroundOrigin ImageBackgroundOrigin { get; set; }
        public FontData FontData { get { return mFontData; } }

        /// <summary>An Image, or an index/key into the owner's image list.</summary>
        public object Image { get { return mImage; } set { mImage = value; OnChanged(); } }

        public HAlign TextHAlign { get { return mTextHAlign; } set { mTextHAlign = value; OnChanged(); } }
        public VAlign TextVAlign { get { return mTextVAlign; } set { mTextVAlign = value; OnChanged(); } }

        public string TextHAlignAsString { get { return mTextHAlign.ToString(); } set { TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value, true); } }
        public string TextVAlignAsString { get { return mTextVAlign.ToString(); } set { TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value, true); } }

        public void ResetForeColor() { ForeColor = Color.Empty; }

        public void Reset()
        {
            // Only these settings return to their defaults in this stub, and every other property
            // keeps its value, unlike Infragistics, where Reset clears them all.
            mBackColor = mBackColor2 = mForeColor = mBorderColor = Color.Empty;
            mImage = null;
            mTextHAlign = HAlign.Default;
            mTextVAlign = VAlign.Default;
            mFontData.Reset();
            OnChanged();
        }

        public bool HasSettings
        {
            // Here only back colour, fore colour, image, horizontal text alignment and font count,
            // so an appearance with just a border colour or vertical alignment reports no
            // settings, unlike Infragistics.
            get { return !mBackColor.IsEmpty || !mForeColor.IsEmpty || mImage != null || mTextHAlign != HAlign.Default || mFontData.ShouldSerialize(); }
        }

        public object Clone()
        {
            // MemberwiseClone leaves the copy sharing this appearance's FontData, so a font change
            // on either shows on both and raises PropertyChanged only on the original; in
            // Infragistics a cloned appearance has its own settings.
            Appearance copy = (Appearance)MemberwiseClone();
            copy.PropertyChanged = null;
            return copy;
        }

        /// <summary>Resolves Image to a real picture, looking an index or key up in the given image list.</summary>
        public Image GetImage(ImageList images)
        {
            if (mImage is Image) return (Image)mImage;
            if (images != null && mImage is int && (int)mImage >= 0 && (int)mImage < images.Images.Count) return images.Images[(int)mImage];
            if (images != null && mImage is string && images.Images.ContainsKey((string)mImage)) return images.Images[(string)mImage];
            return null;
        }

        /// <summary>Puts the colours and font of this appearance on a WinForms control.</summary>
        public void ApplyTo(Control control)
        {
            if (control == null) return;
            if (!mBackColor.IsEmpty && mBackColor.A == 255) control.BackColor = mBackColor;
            if (!mForeColor.IsEmpty) control.ForeColor = mForeColor;
            if (mFontData.ShouldSerialize()) control.Font = mFontData.CreateFont(control.Font);
        }

        /// <summary>Puts this appearance on a grid cell style.</summary>
        public void ApplyTo(DataGridViewCellStyle style, Font baseFont)
        {
            if (!mBackColor.IsEmpty && mBackColor.A == 255) style.BackColor = mBackColor;
            if (!mForeColor.IsEmpty) style.ForeColor = mForeColor;
            if (mFontData.ShouldSerialize()) style.Font = mFontData.CreateFont(style.Font ?? baseFont);
            if (mTextHAlign != HAlign.Default)
            {
                style.Alignment = mTextHAlign == HAlign.Center ? DataGridViewContentAlignment.MiddleCenter
                    : mTextHAlign == HAlign.Right ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
            }
        }

        public static ContentAlignment ToContentAlignment(HAlign h, VAlign v, ContentAlignment fallback)
        {
            if (h == HAlign.Default && v == VAlign.Default) return fallback;
            int col = h == HAlign.Center ? 1 : h == HAlign.Right ? 2 : h == HAlign.Left ? 0
                : (fallback == ContentAlignment.TopCenter || fallback == ContentAlignment.MiddleCenter || fallback == ContentAlignment.BottomCenter) ? 1
                : (fallback == ContentAlignment.TopRight || fallback == ContentAlignment.MiddleRight || fallback == ContentAlignment.BottomRight) ? 2 : 0;
            int row = v == VAlign.Top ? 0 : v == VAlign.Bottom ? 2 : 1;
            return (ContentAlignment)(1 << (row * 4 + col));
        }

        protected virtual void OnChanged()
        {
            if (PropertyChanged != null) PropertyChanged(this, EventArgs.Empty);
        }
    }
}
