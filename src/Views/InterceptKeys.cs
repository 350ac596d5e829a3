using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Views
{
    /// <summary>
    /// Application-wide keyboard hook of the shell: once InitHook has run, every key pressed or
    /// released in any window of the program raises GlobalKeyPress / GlobalKeyUp (before the focused
    /// control sees it), so shortcuts work whatever control has the focus. DisposeHook stops it.
    /// Built on a message filter of the application's message loop.
    /// </summary>
    public static class InterceptKeys
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;

        public static event KeyEventHandler GlobalKeyPress;
        public static event KeyEventHandler GlobalKeyUp;

        private static KeyMessageFilter mFilter;

        public static bool IsHooked
        {
            get { return mFilter != null; }
        }

        public static void InitHook()
        {
            if (mFilter != null)
            {
                return;
            }
            mFilter = new KeyMessageFilter();
            Application.AddMessageFilter(mFilter);
        }

        public static void DisposeHook()
        {
            if (mFilter == null)
            {
                return;
            }
            Application.RemoveMessageFilter(mFilter);
            mFilter = null;
        }

        /// <summary>Raises the event for a key message; true when a handler marked it handled.</summary>
        internal static bool RaiseKey(bool keyUp, Keys keyData)
        {
            KeyEventHandler handlers = keyUp ? GlobalKeyUp : GlobalKeyPress;
            if (handlers == null)
            {
                return false;
            }
            KeyEventArgs args = new KeyEventArgs(keyData);
            handlers(null, args);
            return args.Handled || args.SuppressKeyPress;
        }

        /// <summary>
        /// A key whose press a handler took (a shortcut such as F5) is taken whole: its release is
        /// not passed on either (where it would count as typed, as scanner input).
        /// </summary>
        private class KeyMessageFilter : IMessageFilter
        {
            private readonly HashSet<Keys> mTaken = new HashSet<Keys>();

            public bool PreFilterMessage(ref Message m)
            {
                bool keyDown = m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN;
                bool keyUp = m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP;
                if (!keyDown && !keyUp)
                {
                    return false;
                }
                Keys keyCode = (Keys)((int)(long)m.WParam & (int)Keys.KeyCode);
                if (keyUp && mTaken.Remove(keyCode))
                {
                    return true;
                }
                bool handled = RaiseKey(keyUp, keyCode | Control.ModifierKeys);
                if (keyDown && handled)
                {
                    mTaken.Add(keyCode);
                }
                return handled;
            }
        }
    }
}
