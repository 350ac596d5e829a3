// Part of the Infragistics stand-in: MouseEnterElement / MouseLeaveElement arguments.
using System;

namespace Infragistics.Win
{
    public class UIElementEventArgs : EventArgs
    {
        public UIElementEventArgs(UIElement element)
        {
            Element = element;
        }

        public UIElement Element { get; private set; }
    }

    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);
}
