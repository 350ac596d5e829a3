// Part of the Infragistics stand-in: a button part of a control (state flags for draw filters), and the themed toolbar-button painter they call.
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Infragistics.Win
{
    public class ButtonUIElementBase : UIElement
    {
        public ButtonUIElementBase(UIElement parent) : base(parent)
        {
        }

        public bool IsMouseOver { get; set; }
        public bool IsMouseDown { get; set; }

        public UIElementButtonState ButtonState
        {
            get
            {
                UIElementButtonState s = UIElementButtonState.Default;
                if (IsMouseOver) s |= UIElementButtonState.MouseOver;
                if (IsMouseDown) s |= UIElementButtonState.MouseDown;
                return s;
            }
        }
    }

    public static class XPThemes
    {
        public static class ToolBar
        {
            /// <summary>Paints a toolbar-style button face for the given state into the element's rectangle.</summary>
            public static void DrawToolbarButton(bool splitButton, bool dropDownPart, UIElementButtonState state, ref UIElementDrawParams drawParams, Rectangle rect, Rectangle invalidRect)
            {
                Graphics g = drawParams.Graphics;
                if (g == null) return;
                PushButtonState ps = (state & UIElementButtonState.MouseDown) != 0 ? PushButtonState.Pressed
                    : (state & UIElementButtonState.MouseOver) != 0 ? PushButtonState.Hot : PushButtonState.Normal;
                ButtonRenderer.DrawButton(g, rect, ps);
            }
        }
    }
}
