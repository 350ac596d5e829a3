using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RIS.Tests.Support
{
    /// <summary>
    /// What a window manager does that Xvfb, which runs none, does not: it names the active window
    /// (the root window's _NET_ACTIVE_WINDOW), so the program sees a window as the active one and its
    /// tabs are activated as they open.
    /// </summary>
    public static class WindowManager
    {
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr aName);

        [DllImport("libX11")]
        private static extern IntPtr XDefaultRootWindow(IntPtr aDisplay);

        [DllImport("libX11")]
        private static extern IntPtr XInternAtom(IntPtr aDisplay, string aName, bool aOnlyIfExists);

        [DllImport("libX11")]
        private static extern int XChangeProperty(IntPtr aDisplay, IntPtr aWindow, IntPtr aProperty, IntPtr aType, int aFormat, int aMode, ref IntPtr aData, int aCount);

        [DllImport("libX11")]
        private static extern int XDeleteProperty(IntPtr aDisplay, IntPtr aWindow, IntPtr aProperty);

        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr aDisplay);

        /// <summary>
        /// Marks the window as the active one, as a window manager does (Xvfb runs none); a null
        /// window marks none.
        /// </summary>
        public static void Activate(Control aWindow)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            IntPtr root = XDefaultRootWindow(display);
            IntPtr property = XInternAtom(display, "_NET_ACTIVE_WINDOW", false);
            if (aWindow == null)
            {
                XDeleteProperty(display, root, property);
            }
            else
            {
                IntPtr window = aWindow.Handle;
                // XA_WINDOW, 32-bit items, PropModeReplace.
                XChangeProperty(display, root, property, new IntPtr(33), 32, 0, ref window, 1);
            }
            XCloseDisplay(display);
        }
    }
}
