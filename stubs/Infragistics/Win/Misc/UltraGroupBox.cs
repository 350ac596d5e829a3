// Part of the Infragistics stand-in: a group box with a caption header; header position and alignment and the Appearance are honoured.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// In this stub UltraGroupBox derives from the WinForms GroupBox, unlike Infragistics, whose
    /// UltraGroupBox is not a WinForms GroupBox.
    /// </summary>
    public class UltraGroupBox : GroupBox, System.ComponentModel.ISupportInitialize
    {
        private readonly AppearanceHolder mAppearance;
        private readonly AppearanceHolder mHeaderAppearance;

        public UltraGroupBox()
        {
            mAppearance = new AppearanceHolder(ApplyAppearance);
            mHeaderAppearance = new AppearanceHolder(Invalidate);
        }

        public Appearance Appearance { get { return mAppearance.Value; } set { mAppearance.Value = value; } }
        public Appearance HeaderAppearance { get { return mHeaderAppearance.Value; } set { mHeaderAppearance.Value = value; } }
        /// <summary>
        /// Of the HeaderPosition values, only TopRight has an effect here, moving the caption to
        /// the right, and the caption is always drawn at the top. Infragistics can put the header
        /// at the bottom or on either side.
        /// </summary>
        public GroupBoxHeaderPosition HeaderPosition { get; set; }
        public GroupBoxCaptionAlignment CaptionAlignment { get; set; }
        public GroupBoxBorderStyle BorderStyle { get; set; }
        public GroupBoxViewStyle ViewStyle { get; set; }
        public UIElementBorderStyle HeaderBorderStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public string StyleSetName { get; set; }
        public bool WrapText { get; set; }
        public TextRenderingMode TextRenderingMode { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void ApplyAppearance()
        {
            if (mAppearance.ValueOrNull != null) mAppearance.ValueOrNull.ApplyTo(this);
            Invalidate();
        }

        /// <summary>Draws the border (none for BorderStyle None) and the caption where HeaderPosition and CaptionAlignment put it.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            Size text = TextRenderer.MeasureText(Text, Font);
            bool hasText = Text.Length > 0;
            int headerH = hasText ? text.Height : 0;
            Rectangle border = new Rectangle(0, headerH / 2, Width - 1, Height - headerH / 2 - 1);
            Color borderColor = mAppearance.ValueOrNull != null && !mAppearance.ValueOrNull.BorderColor.IsEmpty ? mAppearance.ValueOrNull.BorderColor : SystemColors.ControlDark;
            if (BorderStyle != GroupBoxBorderStyle.None)
            {
                using (Pen p = new Pen(borderColor))
                {
                    if (BorderStyle == GroupBoxBorderStyle.Header || BorderStyle == GroupBoxBorderStyle.HeaderSolid) e.Graphics.DrawLine(p, 0, border.Top, Width, border.Top);
                    else e.Graphics.DrawRectangle(p, border);
                }
            }
            if (!hasText) return;
            int x = 8;
            if (CaptionAlignment == GroupBoxCaptionAlignment.Center) x = (Width - text.Width) / 2;
            else if (CaptionAlignment == GroupBoxCaptionAlignment.Far || HeaderPosition == GroupBoxHeaderPosition.TopRight) x = Width - text.Width - 8;
            else if (CaptionAlignment == GroupBoxCaptionAlignment.Leftmost) x = 0;
            Appearance h = mHeaderAppearance.ValueOrNull;
            Color fore = h != null && !h.ForeColor.IsEmpty ? h.ForeColor : ForeColor;
            Font font = h != null ? h.FontData.CreateFont(Font) : Font;
            Rectangle caption = new Rectangle(x, 0, text.Width + 2, text.Height);
            using (Brush b = new SolidBrush(h != null && !h.BackColor.IsEmpty ? h.BackColor : BackColor)) e.Graphics.FillRectangle(b, caption);
            TextRenderer.DrawText(e.Graphics, Text, font, caption, Enabled ? fore : SystemColors.GrayText);
        }
    }

    /// <summary>The header part of a group box (creation filters move it).</summary>
    public class GroupBoxHeaderUIElement : UIElement
    {
        public GroupBoxHeaderUIElement(UIElement parent) : base(parent)
        {
        }
    }
}
