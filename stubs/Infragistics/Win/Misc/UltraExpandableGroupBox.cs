// Part of the Infragistics stand-in: a group box whose header button collapses it to the header and expands it back to ExpandedSize.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// In this stub the group box derives from the WinForms Panel, unlike Infragistics, whose
    /// UltraExpandableGroupBox is not a WinForms Panel.
    /// </summary>
    public class UltraExpandableGroupBox : Panel, ISupportInitialize
    {
        private readonly AppearanceHolder mAppearance;
        private readonly AppearanceHolder mHeaderAppearance;
        private bool mExpanded = true;
        private Size mExpandedSize;
        private int mInit;

        public UltraExpandableGroupBox()
        {
            mAppearance = new AppearanceHolder(() => { if (mAppearance.ValueOrNull != null) mAppearance.ValueOrNull.ApplyTo(this); Invalidate(); });
            mHeaderAppearance = new AppearanceHolder(Invalidate);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Padding = new Padding(2, HeaderHeight, 2, 2);
        }

        public event CancelEventHandler ExpandedStateChanging;
        public event EventHandler ExpandedStateChanged;

        public Appearance Appearance { get { return mAppearance.Value; } set { mAppearance.Value = value; } }
        public Appearance HeaderAppearance { get { return mHeaderAppearance.Value; } set { mHeaderAppearance.Value = value; } }
        /// <summary>
        /// HeaderPosition is only stored here, and the header is always drawn along the top.
        /// Infragistics places the header on whichever side the value names.
        /// </summary>
        public GroupBoxHeaderPosition HeaderPosition { get; set; }
        public GroupBoxHeaderClickAction HeaderClickAction { get; set; }
        public GroupBoxExpansionIndicator ExpansionIndicator { get; set; }
        public GroupBoxCaptionAlignment CaptionAlignment { get; set; }
        /// <summary>
        /// ViewStyle, BorderStyle and HeaderBorderStyle are only stored, and this stub always draws
        /// plain rectangles. Infragistics draws the box and its header in the styles these values
        /// name.
        /// </summary>
        public GroupBoxViewStyle ViewStyle { get; set; }
        public new GroupBoxBorderStyle BorderStyle { get; set; }
        public UIElementBorderStyle HeaderBorderStyle { get; set; }
        public Image ExpansionIndicatorCollapsed { get; set; }
        public Image ExpansionIndicatorExpanded { get; set; }
        public TextRenderingMode TextRenderingMode { get; set; }
        public bool ShowFocus { get; set; }
        public bool WrapText { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseHotTracking { get; set; }
        public string StyleSetName { get; set; }

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        /// <summary>The size to return to when expanded (the current size while expanded).</summary>
        public Size ExpandedSize
        {
            get { return mExpanded ? Size : mExpandedSize; }
            set { mExpandedSize = value; if (mExpanded && mInit == 0) Size = value; }
        }

        public bool Expanded
        {
            get { return mExpanded; }
            set
            {
                if (mExpanded == value) return;
                CancelEventArgs e = new CancelEventArgs();
                if (ExpandedStateChanging != null) ExpandedStateChanging(this, e);
                if (e.Cancel) return;
                if (!value) mExpandedSize = Size;
                mExpanded = value;
                foreach (Control c in Controls) c.Visible = value;
                if (value)
                {
                    // Anchored on both sides, the box keeps the width it was given while collapsed.
                    bool stretched = (Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == (AnchorStyles.Left | AnchorStyles.Right);
                    if (!mExpandedSize.IsEmpty) Size = new Size(stretched ? Width : mExpandedSize.Width, mExpandedSize.Height);
                }
                else
                {
                    Height = HeaderHeight + 2;
                }
                Invalidate();
                if (ExpandedStateChanged != null) ExpandedStateChanged(this, EventArgs.Empty);
            }
        }

        private int HeaderHeight { get { return Font.Height + 6; } }

        public void BeginInit()
        {
            mInit++;
        }

        public void EndInit()
        {
            if (mInit > 0) mInit--;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Padding = new Padding(2, HeaderHeight, 2, 2);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Y < HeaderHeight && HeaderClickAction != GroupBoxHeaderClickAction.None) Expanded = !Expanded;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Collapsed, the header fills the height the box was given (a header of several lines).
            int headerHeight = mExpanded ? HeaderHeight : Math.Max(Height, HeaderHeight);
            Rectangle header = new Rectangle(0, 0, Width - 1, headerHeight - 1);
            Appearance h = mHeaderAppearance.ValueOrNull;
            using (Brush b = new SolidBrush(h != null && !h.BackColor.IsEmpty ? h.BackColor : SystemColors.ControlLight)) e.Graphics.FillRectangle(b, header);
            using (Pen p = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawRectangle(p, header);
                if (mExpanded) e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }
            int x = 4;
            Image indicator = mExpanded ? ExpansionIndicatorExpanded : ExpansionIndicatorCollapsed;
            if (ExpansionIndicator != GroupBoxExpansionIndicator.None)
            {
                if (indicator != null)
                {
                    e.Graphics.DrawImage(indicator, x, (HeaderHeight - 16) / 2, 16, 16);
                    x += 20;
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, mExpanded ? "\u25B2" : "\u25BC", Font, new Point(ExpansionIndicator == GroupBoxExpansionIndicator.Far ? Width - 18 : x, 3), ForeColor);
                    if (ExpansionIndicator != GroupBoxExpansionIndicator.Far) x += 16;
                }
            }
            Font font = h != null ? h.FontData.CreateFont(Font) : Font;
            Color fore = h != null && !h.ForeColor.IsEmpty ? h.ForeColor : ForeColor;
            TextRenderer.DrawText(e.Graphics, Text, font, new Rectangle(x, 0, Width - x - 20, headerHeight), fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    public class UltraExpandableGroupBoxPanel : Panel
    {
        public UltraExpandableGroupBoxPanel()
        {
            Dock = DockStyle.Fill;
        }
    }
}
