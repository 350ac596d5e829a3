/*
 * Puts a full-size panel with a translated "Loading..." label over a control, and later removes
 * and disposes it. Both calls first move to the control's UI thread. The shared dictionary is
 * touched only under its lock, so each control carries at most one panel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Covers a control with a "Loading..." panel while it fills itself, and takes the panel away
    /// again.
    /// </summary>
    public static class GuiHelper
    {
        /// <summary>
        /// An entry means the panel is up: repeat hide calls find it and return, and removal uses
        /// it to find the panel.
        /// </summary>
        private static readonly Dictionary<Control, Control> mLoadingScreens = new Dictionary<Control, Control>();

        public static void HideWithLoadingScreen(this Control aControl)
        {
            if (aControl == null || aControl.IsDisposed || DesignTime.Check)
            {
                return;
            }
            if (aControl.InvokeRequired)
            {
                // Runs again on the UI thread without waiting, so the panel may appear after this
                // call returns.
                aControl.BeginInvoke(new MethodInvoker(() => HideWithLoadingScreen(aControl)));
                return;
            }
            lock (mLoadingScreens)
            {
                if (mLoadingScreens.ContainsKey(aControl))
                {
                    return;
                }
                Panel screen = new Panel { Dock = DockStyle.Fill, BackColor = aControl.BackColor };
                Label label = new Label
                {
                    Text = GUIIntercept.ApplyTranslation("Loading..."),
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font = new Font(aControl.Font.FontFamily, 12f, FontStyle.Bold)
                };
                screen.Controls.Add(label);
                aControl.Controls.Add(screen);
                screen.BringToFront();
                mLoadingScreens[aControl] = screen;
                // Clears the entry on disposal. Hiding again after a removal adds one more
                // handler, and the surplus ones find no entry and return.
                aControl.Disposed += (s, e) => RemoveLoadingScreen(aControl);
            }
        }

        public static void RemoveLoadingScreen(this Control aControl)
        {
            if (aControl == null)
            {
                return;
            }
            // A disposed control can no longer marshal, so the removal then runs on the calling
            // thread and only disposes the panel.
            if (aControl.InvokeRequired && !aControl.IsDisposed)
            {
                aControl.BeginInvoke(new MethodInvoker(() => RemoveLoadingScreen(aControl)));
                return;
            }
            Control screen;
            lock (mLoadingScreens)
            {
                if (!mLoadingScreens.TryGetValue(aControl, out screen))
                {
                    return;
                }
                mLoadingScreens.Remove(aControl);
            }
            if (!aControl.IsDisposed)
            {
                aControl.Controls.Remove(screen);
            }
            screen.Dispose();
        }
    }
}
