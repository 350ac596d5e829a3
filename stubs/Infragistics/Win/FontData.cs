// Part of the Infragistics stand-in: font settings of an Appearance, turned into a real Font on demand.
using System;
using System.Drawing;

namespace Infragistics.Win
{
    public class FontData
    {
        private DefaultableBoolean mBold, mItalic, mUnderline, mStrikeout;
        private float mSizeInPoints;
        private string mName;

        internal event EventHandler Changed;

        public DefaultableBoolean Bold { get { return mBold; } set { mBold = value; OnChanged(); } }
        public DefaultableBoolean Italic { get { return mItalic; } set { mItalic = value; OnChanged(); } }
        public DefaultableBoolean Underline { get { return mUnderline; } set { mUnderline = value; OnChanged(); } }
        public DefaultableBoolean Strikeout { get { return mStrikeout; } set { mStrikeout = value; OnChanged(); } }
        public float SizeInPoints { get { return mSizeInPoints; } set { mSizeInPoints = value; OnChanged(); } }
        public string Name { get { return mName; } set { mName = value; OnChanged(); } }

        public string BoldAsString { get { return mBold.ToString(); } set { Bold = Parse(value); } }
        public string ItalicAsString { get { return mItalic.ToString(); } set { Italic = Parse(value); } }
        public string UnderlineAsString { get { return mUnderline.ToString(); } set { Underline = Parse(value); } }

        public bool ShouldSerialize()
        {
            return mBold != DefaultableBoolean.Default || mItalic != DefaultableBoolean.Default || mUnderline != DefaultableBoolean.Default
                || mStrikeout != DefaultableBoolean.Default || mSizeInPoints > 0 || !string.IsNullOrEmpty(mName);
        }

        public void Reset()
        {
            mBold = mItalic = mUnderline = mStrikeout = DefaultableBoolean.Default;
            mSizeInPoints = 0;
            mName = null;
            OnChanged();
        }

        internal void CopyFrom(FontData source)
        {
            mBold = source.mBold; mItalic = source.mItalic; mUnderline = source.mUnderline; mStrikeout = source.mStrikeout;
            mSizeInPoints = source.mSizeInPoints; mName = source.mName;
            OnChanged();
        }

        /// <summary>Builds the font these settings give over a base font, or returns the base font when nothing is set.</summary>
        public Font CreateFont(Font baseFont)
        {
            if (baseFont == null || !ShouldSerialize())
            {
                return baseFont;
            }
            FontStyle style = baseFont.Style;
            style = Apply(style, FontStyle.Bold, mBold);
            style = Apply(style, FontStyle.Italic, mItalic);
            style = Apply(style, FontStyle.Underline, mUnderline);
            style = Apply(style, FontStyle.Strikeout, mStrikeout);
            return new Font(string.IsNullOrEmpty(mName) ? baseFont.FontFamily.Name : mName,
                mSizeInPoints > 0 ? mSizeInPoints : baseFont.SizeInPoints, style, GraphicsUnit.Point);
        }

        private static FontStyle Apply(FontStyle style, FontStyle flag, DefaultableBoolean value)
        {
            if (value == DefaultableBoolean.True) return style | flag;
            if (value == DefaultableBoolean.False) return style & ~flag;
            return style;
        }

        private static DefaultableBoolean Parse(string value)
        {
            DefaultableBoolean result;
            return Enum.TryParse(value, true, out result) ? result : DefaultableBoolean.Default;
        }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }
}
