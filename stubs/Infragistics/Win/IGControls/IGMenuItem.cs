// Part of the Infragistics stand-in: a context menu item (a WinForms MenuItem).
using System;
using System.Windows.Forms;

namespace Infragistics.Win.IGControls
{
    public class IGMenuItem : MenuItem
    {
        public IGMenuItem()
        {
        }

        public IGMenuItem(string text) : base(text)
        {
            Name = text;
        }

        public IGMenuItem(string text, EventHandler onClick) : base(text, onClick)
        {
            Name = text;
        }
    }
}
