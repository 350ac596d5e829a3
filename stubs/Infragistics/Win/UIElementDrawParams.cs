// Part of the Infragistics stand-in: what a draw filter gets for one element being painted.
using System.Drawing;

namespace Infragistics.Win
{
    public struct UIElementDrawParams
    {
        public UIElementDrawParams(UIElement element, Graphics graphics, Rectangle invalidRect) : this()
        {
            Element = element;
            Graphics = graphics;
            InvalidRect = invalidRect;
        }

        public UIElement Element { get; private set; }
        public Graphics Graphics { get; private set; }
        public Rectangle InvalidRect { get; private set; }
        public UIElement ControlElement { get { return Element == null ? null : Element.ControlElement; } }
    }
}
